/*
 * Reads one modified-item record in which all arrays lie inline after a ClientId and a Count, in
 * this order: FILETIMEs, qualities, VARIANTs, modification FILETIMEs, edit types and user strings.
 * Each array has Count entries, and position moves past every field in turn. Only the VARIANT
 * addresses are returned, because the rest of the data sits inside the caller's block.
 */
using System;
using System.Runtime.InteropServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.OPCHDAClient
{
	public struct OPCHDAModifiedItem : IEquatable<OPCHDAModifiedItem>
	{
		#region Public fields
		
		public int ClientId;

		public int Count;

		public DateTime[] Times;
	
		public int[] Qualities;

		public object[] DataValues;

		public DateTime[] ModificationTimes;

		public OPCHDAEditType[] EditTypes;

		public string[] Users;

		#endregion






		#region Initialization

		internal OPCHDAModifiedItem(
			IntPtr pointer, 
			ref int position, 
			out IntPtr[] variantsToClear)
		{
			ClientId = Marshal.ReadInt32(pointer, position);
			position += 4;

			Count = Marshal.ReadInt32(pointer, position);
			position += 4;

			Times = new DateTime[Count];

			for (int i = 0; i < Count; i++)
			{
				// With Count 2, the header plus times, qualities, variants, modification times and
				// edit types take 8 + 16 + 8 + 32 + 16 + 8 = 88 bytes before the first user
				// string.
				Times[i] = DateTime.FromFileTimeUtc(Marshal.ReadInt64(pointer, position));
				position += 8;
			}

			Qualities = new int[Count];

			for (int i = 0; i < Count; i++)
			{
                Qualities[i] = Marshal.ReadInt32(pointer, position);
				position += 4;
			}

			DataValues = new object[Count];
			variantsToClear = new IntPtr[Count];
			
			for (int i = 0; i < Count; i++)
			{
				// These addresses point into the record itself, so the caller must clear them
				// before freeing the block.
				variantsToClear[i] = new IntPtr(pointer.ToInt64() + position);
				DataValues[i] = Marshal.GetObjectForNativeVariant(variantsToClear[i]);
				position += 16;
			}

			ModificationTimes = new DateTime[Count];

			for (int i = 0; i < Count; i++)
			{
				ModificationTimes[i] = DateTime.FromFileTimeUtc(Marshal.ReadInt64(pointer, position));
				position += 8;
			}

			EditTypes = new OPCHDAEditType[Count];

			for (int i = 0; i < Count; i++)
			{
				EditTypes[i] = (OPCHDAEditType)Marshal.ReadInt32(pointer, position);
				position += 4;
			}

			Users = new string [Count];

            for (int i = 0; i < Count; i++)
            {
				// Each string follows the previous one; ReadString receives position by reference
				// for each.
				Users[i] = MemoryUtilities.ReadString(pointer, ref position);
            }
		}

		#endregion






		#region Members

		public override bool Equals(object obj)
		{
			return obj is OPCHDAModifiedItem && Equals((OPCHDAModifiedItem)obj);
		}


		public override int GetHashCode()
		{
			return ClientId.GetHashCode() ^ Count.GetHashCode();
		}


		/// <summary>
		/// Only ClientId and Count are compared; the array contents play no part in equality or
		/// hashing.
		/// </summary>
		public static bool operator ==(OPCHDAModifiedItem left, OPCHDAModifiedItem right)
		{
			return left.ClientId == right.ClientId
				&& left.Count == right.Count;
		}


		public static bool operator !=(OPCHDAModifiedItem left, OPCHDAModifiedItem right)
		{
			return !(left == right);
		}


		public bool Equals(OPCHDAModifiedItem other)
		{
			return this == other;
		}

		#endregion
	}
}
