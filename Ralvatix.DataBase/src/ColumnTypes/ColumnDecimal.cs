/*
 * Stores one decimal per table row in a list and converts every typed Set and Get call to and from
 * it. A bool becomes 1 or 0; int, long, double, string and IConvertible values are converted; and
 * the DateTime and Guid setters store zero, while their getters return fixed defaults. Each setter
 * routes changes through SetStripValue, which keeps the optional value-to-row index unique, marks
 * the cell's 512-cell section dirty and sets IsDirty. SaveDataImpl writes each cell as a 16-byte
 * decimal, either the full strip or only the dirty sections. LoadDataImpl reads Table.Rows cells
 * back and rebuilds the index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.DataBase.ColumnTypes
{
    using Resources = Ralvatix.DataBase.Resources.Strings;
    public class ColumnDecimal : Column
    {
        /// <summary>
        /// Decimal equality ignores trailing zeros, so 1.0m and 1.00m count as the same cell value
        /// and the same index key.
        /// </summary>
        private List<decimal> m_strip;
        private DescriptorDirtySections m_descSections;
        /// <summary>
        /// Null unless the description asks for an index; the constructor's defaults are not
        /// entered into it.
        /// </summary>
        private Dictionary<decimal, int> m_valueToIndexMap;

        public ColumnDecimal(Table table, ColumnDescription description, decimal defaultValue) : base(table, description)
        {
            m_strip = new List<decimal>(Table.Rows);
            m_descSections = new DescriptorDirtySections(Table.Rows);
            if (description.IsCreateIndex)
                m_valueToIndexMap = new Dictionary<decimal, int>(Table.Rows);

            for (int i = 0; i < Table.Rows; i++)
            {
                m_strip.Add(defaultValue);
            }
        }

        /// <summary>
        /// The live list; writing through it bypasses the index, the sections and IsDirty.
        /// </summary>
        public List<decimal> Strip
        {
            get { return m_strip; }
        }

        public override void AddCell()
        {
            // Appends zero rather than the constructor's defaultValue, without adding it to the
            // index.
            m_strip.Add(decimal.Zero);
            IsDirty = true;
            m_descSections.AddCellToColumn();
        }

        /// <summary>
        /// Grows by padding with zero or shrinks by cutting the tail, then re-initialises the
        /// sections for the new count. An equal count returns without marking the column dirty.
        /// </summary>
        public override void ChangeRows(int value)
        {
            if (value == m_strip.Count)
                return;

            if (value > m_strip.Count)
            {
                for (int i = m_strip.Count; i < value; i++)
                    m_strip.Add(decimal.Zero);
            }
            else if (value < m_strip.Count)
            {
                m_strip.RemoveRange(value, m_strip.Count - value);
                // Keys of removed rows are dropped by rebuilding the index from the remaining
                // cells.
                BuildValueToIndexMap();
            }
            m_descSections.Init(m_strip.Count);
            IsDirty = true;
        }

        /// <summary>
        /// Re-adds each cell with its row number after clearing; two rows with equal values make
        /// AddKeyValue throw DataBaseException.
        /// </summary>
        void BuildValueToIndexMap()
        {
            if (m_valueToIndexMap == null)
                return;

            int rows = m_strip.Count;
            m_valueToIndexMap.Clear();
            for (int nRow = 0; nRow < rows; nRow++)
                AddKeyValue(m_strip[nRow], nRow);
        }

        #region Set value

        public override bool Set(int index, bool value)
        {
            // With an index, setting true on a second row throws, because 1 is already a key for
            // the first row.
            decimal val = value ? 1 : 0;

            // A value not yet in the index is written straight away. Otherwise the write happens
            // only when the cell differs, and SetStripValue throws if the value belongs to another
            // row.
            if (m_valueToIndexMap != null && !ValueExistInHashtable(val))
            {
                SetStripValue(val, index);
                return true;
            }
            if (m_strip[index] != val)
            {
                SetStripValue(val, index);
                return true;
            }
            return false;
        }

        public override bool GetBoolean(int index)
        {
            // Any nonzero value reads as true, so 0.5m gives true.
            return m_strip[index] != decimal.Zero;
        }

        public override bool Set(int index, DateTime value)
        {
            // A DateTime has no decimal form here, so zero is stored.
            decimal val = default(decimal);

            if (m_valueToIndexMap != null && !ValueExistInHashtable(val))
            {
                SetStripValue(val, index);
                return true;
            }
            if (m_strip[index] != val)
            {
                SetStripValue(val, index);
                return true;
            }
            return false;
        }

        public override DateTime GetDateTime(int index)
        {
            return (DateTime.MinValue);
        }

        public override bool Set(int index, decimal value)
        {
            decimal val = value;

            if (m_valueToIndexMap != null && !ValueExistInHashtable(val))
            {
                SetStripValue(val, index);
                return true;
            }
            // Since 1.0m != 1.00m is false, setting 1.00m over a stored 1.0m returns false and
            // keeps the stored scale.
            if (m_strip[index] != val)
            {
                SetStripValue(val, index);
                return true;
            }
            return false;
        }

        public override decimal GetDecimal(int index)
        {
            return m_strip[index];
        }

        public override bool Set(int index, double value)
        {
            decimal val = default(decimal);
            // The explicit cast throws OverflowException for NaN, infinities and magnitudes beyond
            // the decimal range. That is logged as an error, and zero is stored instead.
            try
            {
                val = (decimal) value;
            }
            catch (Exception ex)
            {
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }

            if (m_valueToIndexMap != null && !ValueExistInHashtable(val))
            {
                SetStripValue(val, index);
                return true;
            }
            if (m_strip[index] != val)
            {
                SetStripValue(val, index);
                return true;
            }
            return false;
        }

        public override double GetDouble(int index)
        {
            // Digits beyond double precision are rounded away.
            return (Double)m_strip[index];
        }

        public override bool Set(int index, Guid value)
        {
            decimal val = default(decimal);

            if (m_valueToIndexMap != null && !ValueExistInHashtable(val))
            {
                SetStripValue(val, index);
                return true;
            }
            if (m_strip[index] != val)
            {
                SetStripValue(val, index);
                return true;
            }
            return false;
        }

        public override Guid GetGuid(int index)
        {
            return (Guid.Empty);
        }

        public override bool Set(int index, int value)
        {
            decimal val = value;

            if (m_valueToIndexMap != null && !ValueExistInHashtable(val))
            {
                SetStripValue(val, index);
                return true;
            }
            if (m_strip[index] != val)
            {
                SetStripValue(val, index);
                return true;
            }
            return false;
        }

        public override int GetInt32(int index)
        {
            // Truncates toward zero, so 2.9m gives 2 and -2.9m gives -2; values outside the int
            // range throw OverflowException.
            return (int) m_strip[index];
        }

        public override bool Set(int index, long value)
        {
            decimal val = value;

            if (m_valueToIndexMap != null && !ValueExistInHashtable(val))
            {
                SetStripValue(val, index);
                return true;
            }
            if (m_strip[index] != val)
            {
                SetStripValue(val, index);
                return true;
            }
            return false;
        }

        public override long GetInt64(int index)
        {
            // Truncates like GetInt32 and throws OverflowException outside the long range.
            return (long) m_strip[index];
        }

        public override bool Set(int index, string value)
        {
            // NumberStyles.Any with the invariant culture accepts group separators, parentheses
            // and an exponent, so "(1,234.50)" parses as -1234.50. An unparsable string stores 0.
            decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var val);
            if (m_valueToIndexMap != null && !ValueExistInHashtable(val))
            {
                SetStripValue(val, index);
                return true;
            }
            if (m_strip[index] != val)
            {
                SetStripValue(val, index);
                return true;
            }
            return false;
        }

        public override string GetString(int index)
        {
            // Uses '.' and no group separators, so Set(string) reads the text back as an equal
            // value.
            return m_strip[index].ToString(CultureInfo.InvariantCulture);
        }

        public override bool Set(int index, object value)
        {
            // This overload writes through SetStripValue like the others, so the index and
            // uniqueness are kept.
            decimal val = default;
            // A bool converts to 1 or 0, and a string is parsed with the invariant culture.
            // Conversion failures are logged as warnings and leave zero, and null also leaves
            // zero.
            if (value is IConvertible convertible)
            {
                try
                {
                    val = convertible.ToDecimal(CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    DataBaseLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
                }
            }
            if (val == decimal.Zero && value is decimal)
                val = (decimal) value;

            if (m_valueToIndexMap != null && !ValueExistInHashtable(val))
            {
                SetStripValue(val, index);
                return true;
            }
            if (m_strip[index] != val)
            {
                SetStripValue(val, index);
                return true;
            }
            return false;
        }

        public override object GetObject(int index)
        {
            return m_strip[index];
        }

        #endregion

        public override Column CloneChanges(List<bool> deleteStates)
        {
            ColumnDecimal column = (ColumnDecimal)base.CloneChanges(deleteStates);
            int rows = column.m_strip.Count;
            // rows holds the clone's count before this replacement, and it decides whether the
            // clone's sections must be re-initialised.
            column.m_strip = Utilities.CloneStrip(m_strip, deleteStates);
            column.m_descSections = column.m_descSections.Clone();
            // The original's sections are Reset after being copied to the clone.
            m_descSections.Reset();
            if (column.m_strip.Count != rows)
                column.m_descSections.Init(column.m_strip.Count);

            // The clone's index is rebuilt from the compacted strip so it maps to the new row numbers.
            if (m_valueToIndexMap != null)
            {
                column.m_valueToIndexMap = new Dictionary<decimal, int>(column.m_strip.Count);
                column.BuildValueToIndexMap();
            }
            return column;
        }

        public override void ImportData(Column sourceColumn)
        {
            // Rejects any column that is not a ColumnDecimal.
            if (!(sourceColumn is ColumnDecimal srcCol))
                throw new ArgumentException(StringUtilities.Format(Resources.SourceMustBeValidColumnType,
                    GetType().FullName), nameof(sourceColumn));

            // A separate copy of the source cells, so the two columns do not share a list.
            m_strip = new List<decimal>(srcCol.m_strip);
            m_descSections.Init(m_strip.Count);

            // Throws DataBaseException if the imported cells repeat a value and this column is
            // indexed.
            BuildValueToIndexMap();
        }

        protected override void LoadDataImpl(BinaryReader reader, int version)
        {
            int rows = Table.Rows;
            m_strip = new List<decimal>(rows);
            for (int i = 0; i < rows; i++)
            {
                // ReadDecimal consumes 16 bytes per cell, matching what SaveDataImpl writes.
                m_strip.Add(reader.ReadDecimal());
            }
            BuildValueToIndexMap();
            // Sections are sized to the loaded rows and then Reset, as SaveDataImpl does after a
            // write.
            m_descSections.Init(rows);
            m_descSections.Reset();
        }

        protected override void SaveDataImpl(BinaryWriter writer)
        {
            // A dirty-only save relies on relative seeks, so the writer must start at this
            // column's first cell in an existing stream with the same layout.
            if (m_descSections.AllDirty)
            {
                for (int i = 0; i < m_strip.Count; i++)
                    writer.Write(m_strip[i]);
            }
            else
            {
                for (int i = 0; i < m_descSections.SectionCount; i++)
                {
                    if (m_descSections.IsDirtySection(i))
                        WriteSection(writer, i);
                    else
                        SeekToNextSection(writer, i);
                }
            }
            m_descSections.Reset();
        }

        /// <summary>
        /// The index is checked and updated before the cell changes, so a duplicate throws with
        /// nothing modified.
        /// </summary>
        void SetStripValue(decimal value, int index)
        {
            AddKeyValue(value, index);
            m_strip[index] = value;
            m_descSections.SetSectionDirtyByCellIndex(index);
            IsDirty = true;
        }

        void WriteSection(BinaryWriter writer, int index)
        {
            // With 600 cells, section 1 covers cells 512 to 599 and writes 88 values.
            int startpos = index * 512;
            int restSize = m_strip.Count - startpos;
            int writeSize = Math.Min(512, restSize);
            for (int i = 0; i < writeSize; i++)
            {
                int k = startpos + i;
                writer.Write(m_strip[k]);
            }
        }

        void SeekToNextSection(BinaryWriter writer, int index)
        {
            int startpos = index * 512;
            int restSize = m_strip.Count - startpos;
            int used = Math.Min(512, restSize);
            // Each decimal cell takes 16 bytes on disk, so DataType.Size must match that for
            // skipped sections to line up.
            int seekTo = DataType.Size*used;
            writer.Seek(seekTo, SeekOrigin.Current);
        }

        /// <summary>
        /// Throws when key belongs to another row. When the row's current value differs from key
        /// and still maps to this row, that old key is removed. Then key is mapped to index. The
        /// row's old value is read from the strip, so this must run before the cell is overwritten.
        /// </summary>
        void AddKeyValue(decimal key, int index)
        {
            if (m_valueToIndexMap != null)
            {
                if (m_valueToIndexMap.TryGetValue(key, out var i))
                {
                    if (i != index)
                        throw new DataBaseException(Utilities.PrepareColumnTraceEvent(this, Resources.NotUniqKeyAdded));
                }
                // The old key for this row is removed, so a replaced value no longer maps to
                // this row.
                if (m_strip[index] != key && m_valueToIndexMap.TryGetValue(m_strip[index], out var old) && old == index)
                    m_valueToIndexMap.Remove(m_strip[index]);
                m_valueToIndexMap[key] = index;
            }
        }

        /// <summary>
        /// Returns the owning row or -1; throws InvalidOperationException for an unindexed column.
        /// </summary>
        public int FindIndexByValue(decimal value)
        {
            if (m_valueToIndexMap == null)
                throw new InvalidOperationException(Resources.ColumnIsNotIndexed);
            if (!m_valueToIndexMap.TryGetValue(value, out var index))
                return -1;

            return index;
        }

        /// <summary>
        /// An unindexed column reports false for every value.
        /// </summary>
        bool ValueExistInHashtable(decimal value)
        {
            bool exist = false;
            if (m_valueToIndexMap == null)
                return exist;
            exist = m_valueToIndexMap.ContainsKey(value);            
            return exist;
        }
    }
}
