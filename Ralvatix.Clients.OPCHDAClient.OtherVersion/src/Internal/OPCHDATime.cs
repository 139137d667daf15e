/*
 * Converts a DateTime to and from a native record made of a 32-bit field, a pointer-sized field
 * and a 64-bit UTC FILETIME. Write and Read both advance a caller's position by Size, so records
 * can sit back to back. Equality and hashing consider only Time.
 */
using System;
using System.Runtime.InteropServices;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
	internal struct OPCHDATime : IEquatable<OPCHDATime>
	{
		#region Public fields
		
		/// <summary>
		/// Record size in bytes: 4 + 8 + 8 = 20 in a 64-bit process, 4 + 4 + 8 = 16 in a 32-bit
		/// one.
		/// </summary>
		public static readonly int Size = sizeof (Int32) + IntPtr.Size + sizeof (Int64);

		public DateTime Time;

		#endregion

		#region Initialization

		public OPCHDATime(DateTime time)
		{
			Time = time;
		}

		#endregion






		#region Members

		internal void Write(IntPtr pointer, ref int position)
		{
			// The first two fields are written as zero and null, so only the time carries data.
			Marshal.WriteInt32(pointer, position, 0);
			position += 4;

			Marshal.WriteIntPtr(pointer, position, IntPtr.Zero);
			position += IntPtr.Size;

			Marshal.WriteInt64(pointer, position, Time.ToFileTimeUtc());
			position += 8;
		}

		internal void Read(IntPtr pointer, ref int position)
		{
			// Read skips the first two fields without checking them.
			position += 4;
			position += IntPtr.Size;

			Time = DateTime.FromFileTimeUtc(Marshal.ReadInt64(pointer, position));
			position += 8;
		}


		public override bool Equals(object obj)
		{
			return obj is OPCHDATime && Equals((OPCHDATime)obj);
		}


		public override int GetHashCode()
		{
			return Time.GetHashCode();
		}


		public static bool operator ==(OPCHDATime left, OPCHDATime right)
		{
			return left.Time == right.Time;
		}


		public static bool operator !=(OPCHDATime left, OPCHDATime right)
		{
			return !(left == right);
		}


		public bool Equals(OPCHDATime other)
		{
			return this == other;
		}

		#endregion
	}
}
