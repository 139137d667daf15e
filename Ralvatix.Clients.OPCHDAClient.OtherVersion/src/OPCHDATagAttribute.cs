/*
 * Decodes one attribute read result from native memory. The constructor reads a client id, a value
 * count and an attribute id, then follows two pointers to that many FILETIME timestamps and
 * VARIANT values. It returns those pointers so the caller can clear them.
 */
namespace Ralvatix.Clients.OPCHDAClient
{
	using System;
	using System.Runtime.InteropServices;
	
	public struct OPCHDATagAttribute
	{
		public readonly Int32 Id;
		public readonly Int32 ClientId;
		public readonly DateTime[] Times;
		public readonly Object[] DataValues;

		/// <summary>
		/// position advances by 12 bytes plus two pointer sizes, which is 28 bytes in a 64-bit
		/// process and 20 in a 32-bit one.
		/// </summary>
		internal OPCHDATagAttribute(IntPtr pointer, ref int position, out IntPtr timesToClear, out IntPtr valuesToClear, out IntPtr[] variantsToClear)
		{
			this.ClientId = Marshal.ReadInt32(pointer, position);
			position += 4;
			Int32 valuesCount = Marshal.ReadInt32(pointer, position);
			position += 4;
			this.Id = Marshal.ReadInt32(pointer, position);
			position += 4;

			this.Times = new DateTime[valuesCount];
			timesToClear = Marshal.ReadIntPtr(pointer, position);
			for (var i = 0; i < valuesCount; i++)
			{
				Times[i] = DateTime.FromFileTimeUtc(Marshal.ReadInt64(timesToClear, i * 8));
			}
			position += IntPtr.Size;

			DataValues = new object[valuesCount];
			variantsToClear = new IntPtr[valuesCount];
			valuesToClear = Marshal.ReadIntPtr(pointer, position);
			for (var i = 0; i < valuesCount; i++)
			{
				// Variants are read 16 bytes apart, so i = 2 is at offset 32; each address is also
				// kept for clearing.
				variantsToClear[i] = new IntPtr(valuesToClear.ToInt64() + (i * 16));
				DataValues[i] = Marshal.GetObjectForNativeVariant(variantsToClear[i]);
			}
			position += IntPtr.Size;
		}
	}
}
