/*
 * Stores each row as a string of at most DataType.Size characters and converts other scalar types
 * to and from that text with the invariant culture. Writes go through Set(int, string), which
 * truncates the text and hands off to SetCell. SetCell updates the optional text-to-row index and
 * marks the 512-row section holding the cell dirty in a DescriptorDirtySections. Saving writes
 * fixed-width, NUL-padded records, rewriting dirty sections and seeking past clean ones, then
 * clears the flags. Loading reads the same layout and leaves every section clean.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using Ralvatix.DataBase.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
namespace Ralvatix.DataBase.ColumnTypes
{
	public class ColumnString : Column
	{
		/// <summary>
		/// One dirty flag per 512-row section, which must cover m_values.Count rows, so every
		/// change to the list length reinitialises or extends it.
		/// </summary>
		private DescriptorDirtySections m_descSections;
		/// <summary>
		/// Null unless the description requests an index; maps stored text to its row.
		/// </summary>
		private Dictionary<string, int> m_valueToIndexMap;
		private List<string> m_values;
		public ColumnString(Table table, ColumnDescription description, string defaultValue)
			: base(table, description)
		{
			m_values = new List<string>(table.Rows);
			m_descSections = new DescriptorDirtySections(Table.Rows);
			if (description.IsCreateIndex)
			{
				m_valueToIndexMap = new Dictionary<string, int>(Table.Rows);
			}
			// Initial rows get defaultValue, while rows added later by AddCell or ChangeRows start
			// as the empty string.
			for (int i = 0; i < table.Rows; ++i)
			{
				m_values.Add(defaultValue);
			}
		}
		public override void AddCell()
		{
			m_values.Add(string.Empty);
			IsDirty = true;
			m_descSections.AddCellToColumn();
		}
		/// <summary>
		/// Shrinking rebuilds the index so keys of removed rows disappear. Any size change
		/// reinitialises the dirty flags, which marks every section dirty and forces a full rewrite
		/// on the next save.
		/// </summary>
		public override void ChangeRows(int newRows)
		{
			if (newRows == m_values.Count)
				return;
			if (newRows > m_values.Count)
			{
				for (int i = m_values.Count; i < newRows; i++)
				{
					m_values.Add(string.Empty);
				}
			}
			else if (newRows < m_values.Count)
			{
				m_values.RemoveRange(newRows, m_values.Count - newRows);
				BuildValueToIndexMap();
			}
			m_descSections.Init(newRows);
			IsDirty = true;
		}
		public override bool Set(int index, bool value)
		{
			return Set(index, value ? "true" : "false");
		}
		/// <summary>
		/// Matches only the exact lower-case text "true" written by Set(bool); "True" or "1" yields
		/// false.
		/// </summary>
		public override bool GetBoolean(int index)
		{
			string rtn = GetString(index);
			if ("true".Equals(rtn))
				return true;
			return false;
		}
		public override bool Set(int index, DateTime value)
		{
			return Set(index, value.ToString(CultureInfo.InvariantCulture));
		}
		public override DateTime GetDateTime(int index)
		{
			DateTime rez;
			if (DateTime.TryParse(GetString(index), CultureInfo.InvariantCulture, DateTimeStyles.None, out rez))
				return rez;
			return DateTime.MinValue;
		}
		public override bool Set(int index, decimal value)
		{
			return Set(index, value.ToString(CultureInfo.InvariantCulture));
		}
		public override decimal GetDecimal(int index)
		{
			decimal rez;
			// NumberStyles.Any accepts thousands separators, currency symbols and exponents, e.g.
			// "1,234.5" parses as 1234.5; unparsable text gives 0.
			if (decimal.TryParse(GetString(index), NumberStyles.Any, CultureInfo.InvariantCulture, out rez))
				return rez;
			return 0.0m;
		}
		public override bool Set(int index, double value)
		{
			return Set(index, value.ToString(CultureInfo.InvariantCulture));
		}
		public override double GetDouble(int index)
		{
			double rez;
			if (double.TryParse(GetString(index), NumberStyles.Any, CultureInfo.InvariantCulture, out rez))
				return rez;
			return 0;
		}
		public override bool Set(int index, Guid value)
		{
			return Set(index, value.ToString()); 
		}
		public override Guid GetGuid(int index)
		{
			// An unparsable or empty cell is logged as a warning and yields Guid.Empty. Set(Guid)
			// stores the 36-character form, so the value round-trips only when DataType.Size is at
			// least 36.
			string guidstr = GetString(index);
			try
			{
				return new Guid(guidstr);
			}
			catch(Exception ex)
			{
				DataBaseLog.Trace.TraceData(TraceEventType.Warning,0, ex);
			}
			return Guid.Empty;
		}
		public override bool Set(int index, int value)
		{
			return Set(index, value.ToString(CultureInfo.InvariantCulture));
		}
		public override int GetInt32(int index)
		{
			int rez;
			if (int.TryParse(GetString(index), NumberStyles.Any, CultureInfo.InvariantCulture, out rez))
				return rez;
			return 0;
		}
		public override bool Set(int index, long value)
		{
			return Set(index, value.ToString(CultureInfo.InvariantCulture));
		}
		public override long GetInt64(int index)
		{
			long rez;
			if (long.TryParse(GetString(index), NumberStyles.Any, CultureInfo.InvariantCulture, out rez))
				return rez;
			return 0;
		}
		/// <summary>
		/// With an index, text already present as a key in this or any row is rejected with false.
		/// That check uses the untruncated text, while SetCell stores and keys the truncated text.
		/// Without an index, long text is cut first, e.g. Size 5 turns "abcdefg" into "abcde", and
		/// an unchanged cell returns false.
		/// </summary>
		public override bool Set(int index, string value)
		{
			if (m_valueToIndexMap != null)
			{
				if (!ValueExistInHashtable(value))
				{
					SetCell(value, index);
					return true;
				}
				return false;
			}

			int maxSize = (int)DataType.Size;

			string newValue = value.Length > maxSize
							? value.Substring(0, maxSize)
							: value;

			if (GetString(index).Equals(newValue))
				return false;

			SetCell(newValue, index);
			return true;
		}
		private void SetCell(string value, int index)
		{
			int maxSize = (int)DataType.Size;

			string newValue = value;

			if (value.Length > maxSize) 
				newValue = value.Substring(0, maxSize);

			string oldValue = m_values[index];
			// The key stored is the truncated text kept in the cell.
			AddKeyValue(newValue, index);
			int oldIndex;
			// The old key is dropped only if it differs from the new text and still points to this
			// row, so another row's entry survives.
			if (m_valueToIndexMap != null && oldValue != newValue
				&& m_valueToIndexMap.TryGetValue(oldValue, out oldIndex) && oldIndex == index)
				m_valueToIndexMap.Remove(oldValue);
			m_values[index] = newValue;			

			m_descSections.SetSectionDirtyByCellIndex(index);
			IsDirty = true;
		}
		/// <summary>
		/// Out-of-range indexes, including negative ones, give the empty string rather than
		/// throwing.
		/// </summary>
		public override string GetString(int index)
		{
			if(index >= 0 && index <= m_values.Count - 1)
				return m_values[index];
			return string.Empty;
		}

		public override bool Set(int index, object value)
		{
			return Set(index, value.ToString());
		}
		public override object GetObject(int index)
		{
			return GetString(index); 
		}
		
		/// <summary>
		/// Copies the source's list into a new one, then marks all sections dirty for a full save
		/// and rebuilds the index.
		/// </summary>
		public override void ImportData(Column sourceColumn)
		{
			var importColumn = sourceColumn as ColumnString;
			if (importColumn == null)
				throw new ArgumentException(
					Strings.SourceMustBeValidColumnType.Format(GetType().FullName), "sourceColumn");
			m_values = new List<string>(importColumn.m_values);
			m_descSections.Init(GetRowCount());
			BuildValueToIndexMap();
		}

		/// <summary>
		/// The copy takes this column's dirty flags before they are cleared here, so pending
		/// changes travel with the copy. If the row count changed, the copy is marked entirely
		/// dirty. The copy's index is rebuilt row by row, so a repeated value ends up mapped to its
		/// last row.
		/// </summary>
		public override Column CloneChanges(List<bool> deleteStates)
		{
			var rtn = (ColumnString)base.CloneChanges(deleteStates);
			int parentCount = rtn.m_values.Count;
			rtn.m_values = Utilities.CloneStrip<string>(m_values, deleteStates);
			rtn.m_descSections = rtn.m_descSections.Clone();
			m_descSections.Reset();
			if (rtn.m_values.Count != parentCount)
				rtn.m_descSections.Init(rtn.m_values.Count);
			if (m_valueToIndexMap != null)
			{
				rtn.m_valueToIndexMap = new Dictionary<string, int>(rtn.m_values.Count);
				for (int i = 0; i < rtn.m_values.Count; ++i)
					rtn.m_valueToIndexMap[rtn.m_values[i]] = i;
			}
			return rtn;
		}
		protected override void LoadDataImpl(BinaryReader reader, int version)
		{
			int rows = Table.Rows;
			int maxSize = (int)DataType.Size;
			m_values = new List<string>(rows);
			for (int i = 0; i < rows; ++i)
			{
				// Each row is a fixed block of DataType.Size chars. The text ends at the first
				// NUL, or fills the block when there is none; e.g. "ab\0\0" gives "ab".
				char[] readString = reader.ReadChars(maxSize);
				int stringLength = readString.Length;
				for (int j = 0; j < readString.Length; ++j)
				{
					if (readString[j] == 0)
					{
						stringLength = j;
						break;
					}
				}
				m_values.Add(new string(readString, 0, stringLength));
			}
			// Init followed by Reset leaves every section clean, since memory now matches what was
			// just read.
			BuildValueToIndexMap();
			m_descSections.Init(rows);
			m_descSections.Reset();
		}
		/// <summary>
		/// Walks Table.Rows rows through GetString, so rows beyond m_values read as empty.
		/// Duplicates do not throw here; the last row with a given text wins.
		/// </summary>
		private void BuildValueToIndexMap()
		{
			if (m_valueToIndexMap == null)
				return;
			int rows = Table.Rows;
			m_valueToIndexMap.Clear();
			for(int i = 0; i < rows; ++i)
			{
				var key = GetString(i);
				m_valueToIndexMap[key] = i;
			}
		}
		protected override void SaveDataImpl(BinaryWriter writer)
		{
			// Full-write path: every record is written back to back and padded with NULs to
			// DataType.Size chars.
			if (m_descSections.AllDirty)
			{
				for (int i = 0; i < m_values.Count; ++i)
				{
					var str = m_values[i];
					writer.Write(str.ToCharArray());
					for(int j = str.Length; j < DataType.Size; ++j)
						writer.Write('\0');
				}
			}
			else
			{
				// Sections are visited in order, so each write or seek leaves the writer at the
				// next section's first record.
				for (int i = 0; i < m_descSections.SectionCount; ++i)
				{
					if (m_descSections.IsDirtySection(i))
						WriteSection(writer, i);
					else
						SeekToNextSection(writer, i);
				}
			}

			// Clearing after either path means the next save skips everything until a cell
			// changes.
			m_descSections.Reset();
		}
		/// <summary>
		/// Example: with 1200 rows, section 2 starts at row 1024 and writes the remaining 176
		/// records; bytesToWrite counts strings, not bytes.
		/// </summary>
		private void WriteSection(BinaryWriter writer, int index)
		{
			// Calculating position of the section start in the column 
			int rowNumber = index * DescriptorDirtySections.Interval;
			// Count of strings left in the column
			int stringLeft = m_values.Count - rowNumber;
			// Number of strings that should be written
			int bytesToWrite = Math.Min(DescriptorDirtySections.Interval, stringLeft);


			for (int i = 0; i < bytesToWrite; ++i)
			{
				int rowIndex = rowNumber + i;
				var str = m_values[rowIndex];
				writer.Write(str.ToCharArray());
				for(int j = str.Length; j < DataType.Size; ++j)
				{
					writer.Write('\0');
				}
			}
		}
		private void SeekToNextSection(BinaryWriter writer, int index)
		{
			// Calculating position of the section start in the column 
			int rowNumber = index * DescriptorDirtySections.Interval;
			// Count of strings left in the column
			int stringLeft = GetRowCount() - rowNumber;
			// Number of strings that should be skipped
			int stringsToWrite = Math.Min(DescriptorDirtySections.Interval, stringLeft);
			// Assumes two bytes per stored char; e.g. Size 32 and a full 512-row section skip
			// 32768 bytes.
			int dataSize = (int)DataType.Size * 2;
			int offset = dataSize * stringsToWrite;
			// Seek from the current position
			writer.Seek(offset, SeekOrigin.Current);
		}
		/// <summary>
		/// Rebinding a key to the row that already owns it is allowed; a key owned by another row
		/// throws DataBaseException.
		/// </summary>
		private void AddKeyValue(string key, int index)
		{
			if (m_valueToIndexMap != null)
			{
				int foundIndex;
				if (m_valueToIndexMap.TryGetValue(key, out foundIndex) && foundIndex != index)
					throw new DataBaseException(Utilities.PrepareColumnTraceEvent(this, Strings.NotUniqKeyAdded));
				m_valueToIndexMap[key] = index;
			}
		}

		/// <summary>
		/// Exact, case-sensitive match on the stored and possibly truncated text. Returns -1 when
		/// absent and throws for an unindexed column.
		/// </summary>
		public int FindIndexByValue(string value)
		{
			if (m_valueToIndexMap == null)
				throw new InvalidOperationException(Strings.ColumnIsNotIndexed);
			int resIndex;
			if (!m_valueToIndexMap.TryGetValue(value, out resIndex))
			   return -1;
			return resIndex;
		}
		protected int GetRowCount()
		{
			return m_values.Count;
		}
		private bool ValueExistInHashtable(string value)
		{
			bool rtn = false;
			if (m_valueToIndexMap == null)
				return rtn;
			return m_valueToIndexMap.ContainsKey(value);
		}

	}
}
