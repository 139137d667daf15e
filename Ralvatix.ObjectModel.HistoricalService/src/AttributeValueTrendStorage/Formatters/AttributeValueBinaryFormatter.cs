/*
 * Abstract base for binary formatters of TrendValue<T> entries. Subclasses supply the fixed entry
 * size and how one value is read and written, and every instance reports the same shared UTF-16
 * little-endian encoding, which writes no byte order mark.
 */
using System.IO;
using System.Text;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage.StreamStorage;
using Ralvatix.Tools.HistoryDataStorage.TrendStorage;

namespace Ralvatix.ObjectModel.HistoricalService.AttributeValueTrendStorage.Formatters
{
	abstract class AttributeValueBinaryFormatter<T> : IBinaryFormatter<TrendValue<T>>
	{
		public static readonly Encoding StringEncoding = new System.Text.UnicodeEncoding(false, false);
		#region IBinaryFormatter Members

		public abstract int EntrySize
		{
			get;
		}

		public Encoding Encoding
		{
			get { return StringEncoding; }
		}

		public abstract TrendValue<T> Read(BinaryReader reader);

		public abstract void Write(BinaryWriter writer, TrendValue<T> value);
		#endregion
	}
}
