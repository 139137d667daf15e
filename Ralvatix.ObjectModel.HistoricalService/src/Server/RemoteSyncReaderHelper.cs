/*
 * Converts AttributeValue collections to bytes and back, as the payload exchanged by the remote
 * readers. The layout is an Int32 count, then for each value its Int32 type code, its
 * type-specific data, aggregate, last changing time and quality. Both sides use Unicode encoding,
 * and UnPack must read the fields in the same order Pack writes them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalService.Server
{
	/// <summary>
	/// Provides helper methods to read/write data using HistorySyncReaders
	/// </summary>
	internal static class RemoteSyncReaderHelper
	{
		public static byte[] Pack(this ICollection<AttributeValue> attributeValues)
		{
			MemoryStream s = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(s, Encoding.Unicode);

			bw.Write(attributeValues.Count);
			foreach (AttributeValue v in attributeValues)
			{
				bw.Write((int)v.ValueType);
				v.WriteData(bw);
				bw.Write(v.Aggregate);
				bw.Write(v.LastChangingTime);
				bw.Write(v.Quality);
			}
			bw.Flush();
			s.Flush();

			return s.ToArray();
		}

		public static AttributeValue[] UnPack(this Byte[] attributeValues)
		{
			BinaryReader br = new BinaryReader(new MemoryStream(attributeValues), Encoding.Unicode);
			int count = br.ReadInt32();
			AttributeValue[] result = new AttributeValue[count];
			for (int i = 0; i < count; i++)
			{
				// The value is created with its type before ReadData, since that type decides how
				// the data that follows is read.
				var valueType = (AttributeValue.TypeCode)br.ReadInt32();
				result[i] = new AttributeValue(valueType);
				result[i].ReadData(br);
				result[i].Aggregate = br.ReadInt32();
				result[i].LastChangingTime=br.ReadInt64();
				result[i].Quality = br.ReadInt32();
			}
			return result;
		}
	}
}
