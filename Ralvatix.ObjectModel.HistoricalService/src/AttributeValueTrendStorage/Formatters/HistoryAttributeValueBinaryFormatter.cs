using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Tools;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage.Formatters
{
	#region Utilities

	/// <summary>
	/// Extension helpers that check attribute type codes before a formatter is chosen for them.
	/// </summary>
	static class AttributeTypeUtils
	{
		/// <summary>
		/// Throws InvalidEnumArgumentException unless the code is zero or a declared member of
		/// AttributeValue.TypeCode.
		/// </summary>
		public static void CheckAttributeTypeValid(this AttributeValue.TypeCode attributeType)
		{
			// Zero passes even if the enum declares no member with that value.
			if (attributeType == 0)
			{
				return;
			}

			// Checks the declared values one by one, so a combined or out-of-range code is
			// rejected.
			foreach (object obj in Enum.GetValues(typeof (AttributeValue.TypeCode)))
			{
				if ((AttributeValue.TypeCode)obj == attributeType)
				{
					return;
				}
			}

			throw new InvalidEnumArgumentException("attributeType", (int)attributeType, typeof(AttributeValue.TypeCode));
		}
	}

	#endregion

	#region Old round-parameters pen sample

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Int32.
	/// Используется устаревшим форматом описания блока пера, поэтому не имеет метода записи.</summary>
	sealed class OldTrendValueIntFormatter : AttributeValueBinaryFormatter<int>
	{
		/// <summary>
		/// Old record layout: value first, then the ticks, with no quality field. For Int32 that is
		/// 4 + 8 = 12 bytes.
		/// </summary>
		const int entrySize = sizeof(Int32) + sizeof(Int64);

		public override TrendValue<int> Read(System.IO.BinaryReader reader)
		{
			// The value comes before the timestamp here, the reverse of the standard layout. The
			// read order must match the stored bytes.
			int value = reader.ReadInt32();
			var dt = reader.ReadInt64();
			// Old records carry no quality, so every point read from them is marked Good (192).
			const int quality = (int) OPCQuality.Good;
			return new TrendValue<int>(dt, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<int> value)
		{
			// The old layout is read-only. New data always goes through the standard formatters.
			throw new NotSupportedException("Старый форматтер трендов не поддерживает запись данных");
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Int16.
	/// Используется устаревшим форматом описания блока пера, поэтому не имеет метода записи.</summary>
	sealed class OldTrendValueShortFormatter : AttributeValueBinaryFormatter<Int16>
	{
		/// <summary>
		/// 2 + 8 = 10 bytes per record.
		/// </summary>
		const int entrySize = sizeof(Int16) + sizeof(Int64);

		public override TrendValue<Int16> Read(System.IO.BinaryReader reader)
		{
			Int16 value = reader.ReadInt16();
			var dt = reader.ReadInt64();
			const int quality = (int) OPCQuality.Good;
			return new TrendValue<Int16>(dt, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Int16> value)
		{
			throw new NotSupportedException("Старый форматтер трендов не поддерживает запись данных");
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Int64.
	/// Используется устаревшим форматом описания блока пера, поэтому не имеет метода записи.</summary>
	sealed class OldTrendValueLongFormatter : AttributeValueBinaryFormatter<Int64>
	{
		/// <summary>
		/// 8 + 8 = 16 bytes per record.
		/// </summary>
		const int entrySize = sizeof(Int64) + sizeof(Int64);

		public override TrendValue<Int64> Read(System.IO.BinaryReader reader)
		{
			Int64 value = reader.ReadInt64();
			var dt = reader.ReadInt64();
			const int quality = (int) OPCQuality.Good;
			return new TrendValue<Int64>(dt, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Int64> value)
		{
			throw new NotSupportedException("Старый форматтер трендов не поддерживает запись данных");
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Byte.
	/// Используется устаревшим форматом описания блока пера, поэтому не имеет метода записи.</summary>
	sealed class OldTrendValueByteFormatter : AttributeValueBinaryFormatter<byte>
	{
		/// <summary>
		/// 1 + 8 = 9 bytes per record. The getter below returns the same sum.
		/// </summary>
		const int entrySize = sizeof(Byte) + sizeof(Int64);

		public override TrendValue<byte> Read(System.IO.BinaryReader reader)
		{
			byte value = reader.ReadByte();
			var dt = reader.ReadInt64();
			const int quality = (int) OPCQuality.Good;
			return new TrendValue<byte>(dt, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<byte> value)
		{
			throw new NotSupportedException("Старый форматтер трендов не поддерживает запись данных");
		}

		public override int EntrySize
		{
			get { return 1 + sizeof(Int64); }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Double.
	/// Используется устаревшим форматом описания блока пера, поэтому не имеет метода записи.</summary>
	sealed class OldTrendValueDoubleFormatter : AttributeValueBinaryFormatter<Double>
	{
		/// <summary>
		/// 8 + 8 = 16 bytes per record.
		/// </summary>
		const int entrySize = sizeof(Double) + sizeof(Int64);

		public override TrendValue<Double> Read(System.IO.BinaryReader reader)
		{
			Double value = reader.ReadDouble();
			var dt = reader.ReadInt64();
			const int quality = (int) OPCQuality.Good;
			return new TrendValue<Double>(dt, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Double> value)
		{
			throw new NotSupportedException("Старый форматтер трендов не поддерживает запись данных");
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Decimal.
	/// Используется устаревшим форматом описания блока пера, поэтому не имеет метода записи.</summary>
	sealed class OldTrendValueDecimalFormatter : AttributeValueBinaryFormatter<Decimal>
	{
		/// <summary>
		/// A decimal takes 16 bytes in BinaryReader, so a record is 16 + 8 = 24 bytes.
		/// </summary>
		const int entrySize = 16 + sizeof(Int64);

		public override TrendValue<Decimal> Read(System.IO.BinaryReader reader)
		{
			Decimal value = reader.ReadDecimal();
			var dt = reader.ReadInt64();
			const int quality = (int) OPCQuality.Good;
			return new TrendValue<Decimal>(dt, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Decimal> value)
		{
			throw new NotSupportedException("Старый форматтер трендов не поддерживает запись данных");
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Single.
	/// Используется устаревшим форматом описания блока пера, поэтому не имеет метода записи.</summary>
	sealed class OldTrendValueSingleFormatter : AttributeValueBinaryFormatter<Single>
	{
		/// <summary>
		/// 4 + 8 = 12 bytes per record.
		/// </summary>
		const int entrySize = sizeof(Single) + sizeof(Int64);

		public override TrendValue<Single> Read(System.IO.BinaryReader reader)
		{
			Single value = reader.ReadSingle();
			var dt = reader.ReadInt64();
			const int quality = (int) OPCQuality.Good;
			return new TrendValue<Single>(dt, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Single> value)
		{
			throw new NotSupportedException("Старый форматтер трендов не поддерживает запись данных");
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа String.
	/// Используется устаревшим форматом описания блока пера, поэтому не имеет метода записи.</summary>
	/// <remarks>
	/// Этот форматтер имеет недостаток: отбрасывает часть длинных строк.
	/// Данный недостаток оставлен, так как форматтер используется только для обратной совместимости и чтения старых файлов.
	/// Указанный недостаток устранен в новом формате трендов.
	/// </remarks>
	sealed class OldTrendValueStringFormatter : AttributeValueBinaryFormatter<String>
	{
		/// <summary>
		/// Each record reserves a fixed-size slot for the string, so every record has the same
		/// length.
		/// </summary>
		const int MaxStringAttributeLength = 256;
		/// <summary>
		/// Slot size = ceil(log2(256) / 7) + 256 * 2 = ceil(8 / 7) + 512 = 2 + 512 = 514 bytes. A
		/// record is 514 + 8 = 522 bytes.
		/// </summary>
		static readonly int StringAttributeSize = DetermineStringAttributeSize(MaxStringAttributeLength);
		readonly int entrySize = sizeof(Int64) + DetermineStringAttributeSize(MaxStringAttributeLength);

		public override TrendValue<String> Read(System.IO.BinaryReader reader)
		{
			// The string slot precedes the ticks. The reader must end at the slot's end before the
			// ticks are read.
			string value = ReadStringAttributeValue(reader);
			var dt = reader.ReadInt64();
			const int quality = (int) OPCQuality.Good;
			return new TrendValue<string>(dt, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<String> value)
		{
			throw new NotSupportedException("Старый форматтер трендов не поддерживает запись данных");
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}

		/// <summary>
		/// Reads a length-prefixed string, then skips the rest of its fixed slot so the stream
		/// lands on the ticks.
		/// </summary>
		static string ReadStringAttributeValue(System.IO.BinaryReader reader)
		{
			long startPosition = reader.BaseStream.Position;
			string value = reader.ReadString();

			long endPosition = reader.BaseStream.Position;
			// Unused slot bytes. For example, a 10-byte string with a 1-byte prefix leaves 514 -
			// 11 = 503 bytes to skip.
			long remainSize = StringAttributeSize - (endPosition - startPosition);

			reader.BaseStream.Position += remainSize;

			return value;
		}

		/// <summary>
		/// The first term counts the 7-bit length prefix bytes for the largest length. The second
		/// term allows 2 bytes per char.
		/// </summary>
		static int DetermineStringAttributeSize(int maxStringAttributeLength)
		{
			const int MaxCharBytesCount = 2;

			return (int)Math.Ceiling(Math.Log(maxStringAttributeLength, 2) / 7) + (maxStringAttributeLength * MaxCharBytesCount);
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Boolean.
	/// Используется устаревшим форматом описания блока пера, поэтому не имеет метода записи.</summary>
	sealed class OldTrendValueBoolFormatter : AttributeValueBinaryFormatter<Boolean>
	{
		/// <summary>
		/// A bool takes 1 byte, so a record is 1 + 8 = 9 bytes.
		/// </summary>
		const int entrySize = sizeof(Boolean) + sizeof(Int64);

		public override TrendValue<Boolean> Read(System.IO.BinaryReader reader)
		{
			Boolean value = reader.ReadBoolean();
			var dt = reader.ReadInt64();
			const int quality = (int) OPCQuality.Good;
			return new TrendValue<Boolean>(dt, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Boolean> value)
		{
			throw new NotSupportedException("Старый форматтер трендов не поддерживает запись данных");
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Object.
	/// Используется устаревшим форматом описания блока пера, поэтому не имеет методов чтения и записи.</summary>
	/// <remarks>Данный форматтер был разработан для удобства и имеет следующий недостаток: при чтении точки
	/// тренда возвращается текущее время и значение null.</remarks>
	sealed class OldTrendValueObjectFormatter : AttributeValueBinaryFormatter<Object>
	{
		/// <summary>
		/// The record takes no bytes, so reading consumes nothing from the stream.
		/// </summary>
		const int entrySize = 0;

		public override TrendValue<Object> Read(System.IO.BinaryReader reader)
		{
			// The stream is not touched. Each call returns the current UTC time, Uncertain quality
			// and a null value.
			return new TrendValue<Object>(DateTime.UtcNow.Ticks, (int) OPCQuality.Uncertain, null);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Object> value)
		{}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	#endregion

	#region Standard trend

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Int32</summary>
	sealed class TrendValueIntFormatter : AttributeValueBinaryFormatter<Int32>
	{
		/// <summary>
		/// Standard layout: ticks (8), quality (4), value. For Int32 that is 8 + 4 + 4 = 16 bytes.
		/// </summary>
		const int entrySize = sizeof(Int64) + sizeof(Int32) + sizeof(Int32);

		public override TrendValue<int> Read(System.IO.BinaryReader reader)
		{
			// Read order must mirror Write: ticks, quality, value.
			long ticks = reader.ReadInt64();
			var quality = reader.ReadInt32();
            var value = reader.ReadInt32();
			return new TrendValue<int>(ticks, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Int32> value)
		{
			// Field order here defines the stored layout that Read expects.
			writer.Write(value.TimeStamp.Ticks);
            writer.Write(value.Quality);
			writer.Write(value.Value);
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Int16</summary>
	sealed class TrendValueShortFormatter : AttributeValueBinaryFormatter<Int16>
	{
		/// <summary>
		/// 8 + 4 + 2 = 14 bytes per record.
		/// </summary>
		const int entrySize = sizeof(Int64) + sizeof(Int32) + sizeof(Int16);

		public override TrendValue<Int16> Read(System.IO.BinaryReader reader)
		{
			var ticks = reader.ReadInt64();
			var quality = reader.ReadInt32();
            var value = reader.ReadInt16();
			return new TrendValue<Int16>(ticks, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Int16> value)
		{
			writer.Write(value.TimeStamp.Ticks);
            writer.Write(value.Quality);
			writer.Write(value.Value);
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Int64</summary>
	sealed class TrendValueLongFormatter : AttributeValueBinaryFormatter<long>
	{
		/// <summary>
		/// 8 + 4 + 8 = 20 bytes per record.
		/// </summary>
		const int entrySize = sizeof(Int64) + sizeof(Int32) + sizeof(long);

		public override TrendValue<long> Read(System.IO.BinaryReader reader)
		{
			var ticks = reader.ReadInt64();
			var quality = reader.ReadInt32();
            var value = reader.ReadInt64();
			return new TrendValue<long>(ticks, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<long> value)
		{
			writer.Write(value.TimeStamp.Ticks);
            writer.Write(value.Quality);
			writer.Write(value.Value);
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Byte</summary>
	sealed class TrendValueByteFormatter : AttributeValueBinaryFormatter<Byte>
	{
		/// <summary>
		/// 8 + 4 + 1 = 13 bytes per record.
		/// </summary>
		const int entrySize = sizeof(Int64) + sizeof(Int32) + sizeof(Byte);

		public override TrendValue<byte> Read(System.IO.BinaryReader reader)
		{
			var ticks = reader.ReadInt64();
			var quality = reader.ReadInt32();
            var value = reader.ReadByte();
			return new TrendValue<byte>(ticks, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Byte> value)
		{
			writer.Write(value.TimeStamp.Ticks);
            writer.Write(value.Quality);
			writer.Write(value.Value);
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Double</summary>
	sealed class TrendValueDoubleFormatter : AttributeValueBinaryFormatter<Double>
	{
		/// <summary>
		/// 8 + 4 + 8 = 20 bytes per record.
		/// </summary>
		const int entrySize = sizeof(Int64) + sizeof(Int32) + sizeof(Double);

		public override TrendValue<double> Read(System.IO.BinaryReader reader)
		{
			var ticks = reader.ReadInt64();
			var quality = reader.ReadInt32();
            var value = reader.ReadDouble();
			return new TrendValue<double>(ticks, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Double> value)
		{
			writer.Write(value.TimeStamp.Ticks);
            writer.Write(value.Quality);
			writer.Write(value.Value);
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Decimal</summary>
	sealed class TrendValueDecimalFormatter : AttributeValueBinaryFormatter<Decimal>
	{
		/// <summary>
		/// 8 + 4 + 16 = 28 bytes per record.
		/// </summary>
		const int entrySize = sizeof(Int64) + sizeof(Int32) + sizeof(Decimal);

		public override TrendValue<decimal> Read(System.IO.BinaryReader reader)
		{
			var ticks = reader.ReadInt64();
			var quality = reader.ReadInt32();
            var value = reader.ReadDecimal();
			return new TrendValue<decimal>(ticks, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Decimal> value)
		{
			writer.Write(value.TimeStamp.Ticks);
            writer.Write(value.Quality);
			writer.Write(value.Value);
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Single</summary>
	sealed class TrendValueSingleFormatter : AttributeValueBinaryFormatter<Single>
	{
		/// <summary>
		/// 8 + 4 + 4 = 16 bytes per record.
		/// </summary>
		const int entrySize = sizeof(Int64) + sizeof(Int32) + sizeof(Single);

		public override TrendValue<float> Read(System.IO.BinaryReader reader)
		{
			var ticks = reader.ReadInt64();
			var quality = reader.ReadInt32();
            var value = reader.ReadSingle();
			return new TrendValue<float>(ticks, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Single> value)
		{
			writer.Write(value.TimeStamp.Ticks);
            writer.Write(value.Quality);
			writer.Write(value.Value);
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа String</summary>
	/// <remarks>
	/// Строки обязательно нормализуются в пределах ограничения сразу при записи, чтобы не было перезаписи блоков тренда.
	/// Т.е. если строка длинная, мы её нормализуем (обрезаем), чтобы она поместилась в размер атрибута.
	/// </remarks>
	sealed class TrendValueStringFormatter : AttributeValueBinaryFormatter<String>
	{
		/// <summary>
		/// The maximum number of chars kept per value. Longer strings are cut to this length when
		/// written.
		/// </summary>
		const int StringAttributeSize = 256;
		/// <summary>
		/// Ticks + quality + char count + 256 chars: 8 + 4 + 4 + 256 * 2 = 528.
		/// </summary>
		const int entrySize = sizeof(Int64) + sizeof(Int32) + sizeof(Int32) + StringAttributeSize * sizeof(char);

		public override TrendValue<string> Read(System.IO.BinaryReader reader)
		{
			var ticks = reader.ReadInt64();
			var quality = reader.ReadInt32();
            var value = ReadStringAttributeValue(reader);
			return new TrendValue<string>(ticks, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<String> value)
		{
			writer.Write(value.TimeStamp.Ticks);
            writer.Write(value.Quality);
			WriteStringAttributeValue(writer, value.Value);
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}

		static string ReadStringAttributeValue(System.IO.BinaryReader reader)
		{
			// The stored count says how many of the buffered chars belong to the value. The rest
			// is padding.
			int charCount = reader.ReadInt32();
			// The whole slot is always read, so the next record starts in the right place.
			var buffer = reader.ReadChars(StringAttributeSize);
			// Drops the padding chars beyond the stored count.
			Array.Resize(ref buffer, charCount);
			return new string(buffer);
		}

		static void WriteStringAttributeValue(System.IO.BinaryWriter writer, string stringValue)
		{
			// A full-size buffer is always written, so every record has the same slot regardless
			// of string length.
			var buffer = new char[StringAttributeSize];
			// For example, a 300-char string keeps 256 chars and a 5-char string keeps 5.
			var charCountToCopy = Math.Min(stringValue.Length, StringAttributeSize);
			stringValue.CopyTo(0, buffer, 0, charCountToCopy);

			// The count precedes the buffer, matching the read order.
			writer.Write(charCountToCopy);
			writer.Write(buffer);
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа DateTime</summary>
	sealed class TrendValueDateTimeFormatter : AttributeValueBinaryFormatter<DateTime>
	{
		/// <summary>
		/// 8 + 4 + 8 = 20 bytes. The value is stored as its ticks.
		/// </summary>
		const int entrySize = sizeof(Int64) + sizeof(Int32) + sizeof(Int64);

		public override TrendValue<DateTime> Read(System.IO.BinaryReader reader)
		{
			var ticks = reader.ReadInt64();
			var quality = reader.ReadInt32();
            // The value is rebuilt as UTC whatever its kind was when written.
            var value = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
			return new TrendValue<DateTime>(ticks, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<DateTime> value)
		{
			writer.Write(value.TimeStamp.Ticks);
            writer.Write(value.Quality);
			writer.Write(value.Value.Ticks);
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Boolean</summary>
	sealed class TrendValueBoolFormatter : AttributeValueBinaryFormatter<Boolean>
	{
		const int entrySize = sizeof(Int64) + sizeof(Int32) + sizeof(Boolean);

		public override TrendValue<bool> Read(System.IO.BinaryReader reader)
		{
			var ticks = reader.ReadInt64();
			var quality = reader.ReadInt32();
            var value = reader.ReadBoolean();
			return new TrendValue<bool>(ticks, quality, value);
		}

		public override void Write(System.IO.BinaryWriter writer, TrendValue<Boolean> value)
		{
			writer.Write(value.TimeStamp.Ticks);
            writer.Write(value.Quality);
			writer.Write(value.Value);
		}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	/// <summary>Форматтер описывающий запись значения тренда для свойства типа Object</summary>
	/// <remarks>
	/// Форматтер был разработан для удобства и имеет следующий недостаток: при чтении точки
	/// тренда возвращается текущее время и значение null.
	/// По существу при чтении или записи происходит "ничего неделание".
	/// </remarks>
	sealed class TrendValueObjectFormatter : AttributeValueBinaryFormatter<Object>
	{
		/// <summary>
		/// The record takes no bytes, so reading and writing leave the stream position unchanged.
		/// </summary>
		const int entrySize = 0;

		public override TrendValue<Object> Read(System.IO.BinaryReader reader)
		{
			// The stream is not touched. Each call returns the current UTC time, Uncertain quality
			// and a null value.
			return new TrendValue<Object>(DateTime.UtcNow.Ticks, (int) OPCQuality.Uncertain, null);
		}

		/// <summary>
		/// Writes nothing, consistent with the zero entry size.
		/// </summary>
		public override void Write(System.IO.BinaryWriter writer, TrendValue<Object> value)
		{}

		public override int EntrySize
		{
			get { return entrySize; }
		}
	}

	#endregion
}
