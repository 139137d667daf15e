/*
 * Writes one typed value into a FastMemoryStream as a one-byte type code followed by its data;
 * BinTag calls these for attribute and tag values. The compiler picks an overload, and so the
 * code, from the argument's static type, while the typed Write picks it from a BinValueTypes given
 * at run time. Any other object is serialized with BinaryFormatter and stored as a byte array.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Ralvatix.WT.Tools.BinaryLoadAndSave
{
	///	Формат хранения:
	///		[BinValue] = [byte = BinValueTypes] + [данные значения]
	///
	///	Замечания
	///		String и byte[] - с префиксом длины (int), object - сериализованный byte[]
	internal static class BinValue
	{
		/// <summary>
		/// Type byte that precedes every stored value; BINLoadTag checks it before reading.
		/// </summary>
		internal enum BinValueTypes : byte
		{
			/// <summary>
			/// No method here writes Unknown: each overload writes one of the other codes, and
			/// unmatched objects end up as ByteArray.
			/// </summary>
			Unknown = 0,
			String = 1,
			Boolean = 2,
			DateTime = 3,
			Decimal = 4,
			Double = 5,
			Float = 6,
			Int32 = 7,
			Int64 = 8,
			Guid = 9,
			/// <summary>
			/// Shared by whole arrays, array slices, streams and serialized objects, so the stored
			/// bytes alone do not tell them apart.
			/// </summary>
			ByteArray = 10,
			Byte = 11,
			Int16 = 12,
			TimeSpan = 13
		}

		/// <summary>
		/// Every overload writes the code byte before the data, so a reader can check the type
		/// before reading the value.
		/// </summary>
		internal static void Write(FastMemoryStream pStream, string value) { pStream.Write((byte)BinValueTypes.String); pStream.Write(value); }
		internal static void Write(FastMemoryStream pStream, bool value) { pStream.Write((byte)BinValueTypes.Boolean); pStream.Write(value); }
		internal static void Write(FastMemoryStream pStream, DateTime value) { pStream.Write((byte)BinValueTypes.DateTime); pStream.Write(value); }
		internal static void Write(FastMemoryStream pStream, decimal value) { pStream.Write((byte)BinValueTypes.Decimal); pStream.Write(value); }
		internal static void Write(FastMemoryStream pStream, double value) { pStream.Write((byte)BinValueTypes.Double); pStream.Write(value); }
		internal static void Write(FastMemoryStream pStream, float value) { pStream.Write((byte)BinValueTypes.Float); pStream.Write(value); }
		internal static void Write(FastMemoryStream pStream, int value) { pStream.Write((byte)BinValueTypes.Int32); pStream.Write(value); }
		internal static void Write(FastMemoryStream pStream, long value) { pStream.Write((byte)BinValueTypes.Int64); pStream.Write(value); }
		internal static void Write(FastMemoryStream pStream, Guid value) { pStream.Write((byte)BinValueTypes.Guid); pStream.Write(value); }
		internal static void Write(FastMemoryStream pStream, byte[] value) { pStream.Write((byte)BinValueTypes.ByteArray); pStream.Write(value); }
		internal static void Write(FastMemoryStream pStream, byte value) { pStream.Write((byte)BinValueTypes.Byte); pStream.Write(value); }
		internal static void Write(FastMemoryStream pStream, short value) { pStream.Write((byte)BinValueTypes.Int16); pStream.Write(value); }
		/// <summary>
		/// Stored as the Ticks long; for example, one second is 10,000,000 ticks.
		/// </summary>
		internal static void Write(FastMemoryStream pStream, TimeSpan value) { pStream.Write((byte)BinValueTypes.TimeSpan); pStream.Write(value.Ticks); }

		internal static void Write(FastMemoryStream pStream, byte[] buffer, int index, int count)
		{
			pStream.Write((byte)BinValueTypes.ByteArray);
			pStream.WriteBytesArray(buffer, index, count);
		}

		/// <summary>
		/// The stream is stored from its start as a byte array, which the loader reads back as a
		/// stream.
		/// </summary>
		internal static void Write(FastMemoryStream pStream, Stream value)
		{
			pStream.Write((byte)BinValueTypes.ByteArray);
			// The length prefix covers the whole stream, which matches the copy below because it
			// starts from position 0 whatever the current position was.
			pStream.Write((int)value.Length);
			// The rewind matters for the object overload: after Serialize the MemoryStream is at
			// its end, so Read would return 0 and only the length would be stored. Setting
			// Position needs a seekable stream.
			value.Position = 0;
			// Copies in 8192-byte chunks; a 20,000-byte stream is read as 8192, 8192 and 3616
			// bytes, and then a read of 0 ends the loop.
			byte[] pBytes = new byte[8192];
			int nRead;
			while ((nRead = value.Read(pBytes, 0, pBytes.Length)) > 0)
				pStream.Write(pBytes, 0, nRead);
		}

		/// <summary>
		/// Any other object is stored serialized; the loader's object getter deserializes it.
		/// </summary>
		internal static void Write(FastMemoryStream pStream, object value)
		{
			using (MemoryStream pTemp = new MemoryStream())
			{
				// Serialized into a temporary buffer first, because the length prefix must be
				// known before the bytes are written.
				new BinaryFormatter().Serialize(pTemp, value);
				Write(pStream, (Stream)pTemp);
			}
		}

		/// <summary>
		/// Writes the value as the given stored type, as read back by BINLoadTag's typed getters.
		/// </summary>
		internal static void Write(FastMemoryStream pStream, object value, BinValueTypes type)
		{
			// Each case unboxes with a cast, so the boxed value must be exactly the named type. A
			// boxed int 5 passed with Int64 throws InvalidCastException instead of widening.
			switch (type)
			{
				case BinValueTypes.String: Write(pStream, (string)value); break;
				case BinValueTypes.Boolean: Write(pStream, (bool)value); break;
				case BinValueTypes.DateTime: Write(pStream, (DateTime)value); break;
				case BinValueTypes.Decimal: Write(pStream, (decimal)value); break;
				case BinValueTypes.Double: Write(pStream, (double)value); break;
				case BinValueTypes.Float: Write(pStream, (float)value); break;
				case BinValueTypes.Int32: Write(pStream, (int)value); break;
				case BinValueTypes.Int64: Write(pStream, (long)value); break;
				case BinValueTypes.Guid: Write(pStream, (Guid)value); break;
				case BinValueTypes.ByteArray: Write(pStream, (byte[])value); break;
				case BinValueTypes.Byte: Write(pStream, (byte)value); break;
				case BinValueTypes.Int16: Write(pStream, (short)value); break;
				case BinValueTypes.TimeSpan: Write(pStream, (TimeSpan)value); break;
				// Unknown and any unlisted code fall back to serialization.
				default: Write(pStream, value); break;
			}
		}
	}
}
