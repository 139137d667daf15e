/*
 * Reads one HDA item record from native memory: three 32-bit fields (ClientId, Aggregate, Count)
 * followed by pointers to a FILETIME array, a quality array and a VARIANT array, each Count
 * entries long. The constructor copies every value into managed arrays and hands the three array
 * pointers and the VARIANT addresses back to its caller for freeing. Error starts at 0 and is set
 * afterwards from the per-item error array.
 */
using System;
using System.Runtime.InteropServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCHDAClient
{
	public struct OPCHDAItem : IEquatable<OPCHDAItem>
	{
		#region Readonly fields

		public readonly int	ClientId;
		
		public readonly int Aggregate;
		
		public readonly int Count;

		public readonly DateTime[] Times;
	
		public readonly int[] Qualities;

		public readonly object[] DataValues;

		#endregion


		#region Public fields

		public int Error;

		#endregion






		#region Initialization

		/// <summary>
		/// Advances position by 12 + 3 × IntPtr.Size bytes, e.g. 36 in a 64-bit process. With Count
		/// 0 the arrays are empty, but the pointers are still read and returned.
		/// </summary>
		internal OPCHDAItem(
			IntPtr pointer, 
			ref int position, 
			out IntPtr timesToClear, 
			out IntPtr qualitiesToClear,
			out IntPtr valuesToClear,
			out IntPtr[] variantsToClear)
		{
			ClientId = Marshal.ReadInt32(pointer, position);
			position += 4;

			Aggregate = Marshal.ReadInt32(pointer, position);
			position += 4;

			Count = Marshal.ReadInt32(pointer, position);
			position += 4;

			Times = new DateTime[Count];
			timesToClear = Marshal.ReadIntPtr(pointer, position);

			for (int i = 0; i < Count; i++)
			{
				// Times are 8-byte FILETIMEs stored back to back, so entry 2 is at offset 16.
				Times[i] = DateTime.FromFileTimeUtc(Marshal.ReadInt64(timesToClear, i * 8));
			}
			
			position += IntPtr.Size;

			Qualities = new int[Count];
			qualitiesToClear = Marshal.ReadIntPtr(pointer, position);

			for (int i = 0; i < Count; i++)
			{
                Qualities[i] = Marshal.ReadInt32(qualitiesToClear, i * sizeof(int));
			}
			
			position += IntPtr.Size;

			DataValues = new object[Count];
			variantsToClear = new IntPtr[Count];
			valuesToClear = Marshal.ReadIntPtr(pointer, position);
			
			for (int i = 0; i < Count; i++)
			{
				// Values are taken as 16 bytes apart, so value 2 starts at valuesToClear + 32.
				variantsToClear[i] = new IntPtr(valuesToClear.ToInt64() + i * 16);
				DataValues[i] = Marshal.GetObjectForNativeVariant(variantsToClear[i]);
			}
			
			position += IntPtr.Size;
			Error = 0;
		}

		#endregion






		#region Members

		public override bool Equals(object obj)
		{
			return obj is OPCHDAItem && Equals((OPCHDAItem)obj);
		}


		public override int GetHashCode()
		{
			return ClientId.GetHashCode() ^ Aggregate.GetHashCode() ^ Count.GetHashCode();
		}


		/// <summary>
		/// Equality ignores Times, Qualities, DataValues and Error, so items that differ only in
		/// their data compare equal.
		/// </summary>
		public static bool operator ==(OPCHDAItem left, OPCHDAItem right)
		{
			return left.ClientId == right.ClientId 
				&& left.Aggregate == right.Aggregate
				&& left.Count == right.Count;
		}


		public static bool operator !=(OPCHDAItem left, OPCHDAItem right)
		{
			return !(left == right);
		}


		public bool Equals(OPCHDAItem other)
		{
			return this == other;
		}

		#endregion
	}
}
