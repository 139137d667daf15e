/*
 * Holds one DateTime per table row in a list (the strip) and maps every typed Set and Get call
 * onto it. DateTime, long (as ticks), string and IConvertible values are converted, while the
 * bool, decimal, double, Guid and int setters store DateTime.MinValue and their getters return
 * fixed defaults. Each Set overload writes through SetStripValue, which updates the optional
 * value-to-row index, marks the cell's 512-cell section dirty and sets IsDirty. SaveDataImpl
 * writes cells as Int64 ticks, either all of them or only the dirty sections, and LoadDataImpl
 * reads the same layout back. When the column is indexed, a Set that would give a second row a
 * value already mapped to another row throws DataBaseException.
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
    public class ColumnDateTime : Column
    {
        /// <summary>
        /// One cell per row, addressed by row number; its Count sets how many cells are saved,
        /// resized and split into sections.
        /// </summary>
        private List<DateTime> m_strip;
        /// <summary>
        /// Records which 512-cell sections changed, so SaveDataImpl can write those and seek past
        /// the rest.
        /// </summary>
        private DescriptorDirtySections m_descSections;
        /// <summary>
        /// Value-to-row map, null unless the column description asks for an index; each member
        /// checks for null before touching it.
        /// </summary>
        private Dictionary<DateTime, int> m_valueToIndexMap;

        public ColumnDateTime(Table table, ColumnDescription description, DateTime defaultValue) : base(table, description)
        {
            m_strip = new List<DateTime>(Table.Rows);
            m_descSections = new DescriptorDirtySections(Table.Rows);
            // The map starts empty, and the defaults added by the loop below are not entered into
            // it.
            if (description.IsCreateIndex)
                m_valueToIndexMap = new Dictionary<DateTime, int>(Table.Rows);

            for (int i = 0; i < Table.Rows; i++)
            {
                m_strip.Add(defaultValue);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy; writes made through it skip the index, the dirty
        /// sections and IsDirty.
        /// </summary>
        public List<DateTime> Strip
        {
            get { return m_strip; }
        }

        public override void AddCell()
        {
            // A new row starts at DateTime.MinValue rather than the constructor's defaultValue,
            // and it is not entered into the index.
            m_strip.Add(DateTime.MinValue);
            IsDirty = true;
            m_descSections.AddCellToColumn();
        }

        /// <summary>
        /// Resizes the strip to value rows. Growing pads with DateTime.MinValue, and shrinking
        /// drops the tail, so going from 10 rows to 4 removes cells 4 to 9. In both cases the
        /// sections are re-initialised for the new count.
        /// </summary>
        public override void ChangeRows(int value)
        {
            if (value == m_strip.Count)
                return;

            if (value > m_strip.Count)
            {
                for (int i = m_strip.Count; i < value; i++)
                    m_strip.Add(DateTime.MinValue);
            }
            else if (value < m_strip.Count)
            {
                m_strip.RemoveRange(value, m_strip.Count - value);
                // Dropped rows may still own keys, so the index is rebuilt; without this,
                // FindIndexByValue could return a row that no longer exists.
                BuildValueToIndexMap();
            }
            m_descSections.Init(m_strip.Count);
            IsDirty = true;
        }

        /// <summary>
        /// Clears the index and re-adds each cell with its row number. A value found in two rows
        /// makes AddKeyValue throw DataBaseException. Does nothing for an unindexed column.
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

        /// <summary>
        /// A bool cannot become a DateTime here, so DateTime.MinValue is stored; the decimal,
        /// double, Guid and int setters do the same.
        /// </summary>
        public override bool Set(int index, bool value)
        {
            DateTime val = DateTime.MinValue;

            // For an indexed column, a value that is not yet a key is written without comparing it
            // to the cell. Otherwise the value is written only if the cell differs, and
            // AddKeyValue throws if another row owns it. Returns true only when a write happened.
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

        /// <summary>
        /// Like the other non-DateTime getters, this ignores the cell and returns a fixed default.
        /// </summary>
        public override bool GetBoolean(int index)
        {
            return false;
        }

        public override bool Set(int index, DateTime value)
        {
            DateTime val = value;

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
            return m_strip[index];
        }

        public override bool Set(int index, decimal value)
        {
            DateTime val = DateTime.MinValue;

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

        public override decimal GetDecimal(int index)
        {
            return decimal.Zero;
        }

        public override bool Set(int index, double value)
        {
            DateTime val = DateTime.MinValue;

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
            return 0;
        }

        public override bool Set(int index, Guid value)
        {
            DateTime val = DateTime.MinValue;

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
            return Guid.Empty;
        }

        public override bool Set(int index, int value)
        {
            DateTime val = DateTime.MinValue;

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
            return 0;
        }

        public override bool Set(int index, long value)
        {
            // new DateTime(long) throws ArgumentOutOfRangeException for ticks below zero or above
            // DateTime.MaxValue.Ticks.
            DateTime val = new DateTime(value);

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
            // Inverse of Set(int, long): passing the returned ticks back in leaves the cell
            // unchanged, because DateTime comparison looks only at ticks.
            return m_strip[index].Ticks;
        }

        public override bool Set(int index, string value)
        {
            // The result of TryParse is ignored, so an unparsable string leaves val at
            // default(DateTime), which is DateTime.MinValue, and that value is stored.
            DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var val);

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
            // The invariant general format shows whole seconds only, so sub-second ticks are lost
            // in a GetString then Set(string) round trip.
            return m_strip[index].ToString(CultureInfo.InvariantCulture);
        }

        public override bool Set(int index, object value)
        {
            // This overload writes through SetStripValue, so the index and uniqueness are kept
            // when the value changes.
            DateTime val = default;
            // A DateTime or a string converts through ToDateTime. Failures such as
            // InvalidCastException for numbers or FormatException for bad text are logged as
            // warnings and leave DateTime.MinValue. Null is not IConvertible and also gives
            // DateTime.MinValue.
            if (value is IConvertible convertible)
            {
                try
                {
                    val = convertible.ToDateTime(CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    DataBaseLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
                }
            }
            if (val == default(DateTime) && value is DateTime)
                val = (DateTime) value;

            // This overload has no early write for a new key; the cell is written only when it
            // differs.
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
            ColumnDateTime column = (ColumnDateTime)base.CloneChanges(deleteStates);
            // This is the clone's count before its strip is replaced below, and it decides whether
            // the clone's sections must be re-initialised.
            int rows = column.m_strip.Count;
            column.m_strip = Utilities.CloneStrip(m_strip, deleteStates);
            column.m_descSections = column.m_descSections.Clone();
            // This column's own sections are Reset only after their state has been copied to the
            // clone.
            m_descSections.Reset();
            if (column.m_strip.Count != rows)
                column.m_descSections.Init(column.m_strip.Count);

            // The clone's index is rebuilt from the compacted strip so it maps to the new row numbers.
            if (m_valueToIndexMap != null)
            {
                column.m_valueToIndexMap = new Dictionary<DateTime, int>(column.m_strip.Count);
                column.BuildValueToIndexMap();
            }
            return column;
        }

        public override void ImportData(Column sourceColumn)
        {
            // Only another ColumnDateTime is accepted; any other column throws ArgumentException.
            if (!(sourceColumn is ColumnDateTime srcCol))
                throw new ArgumentException(StringUtilities.Format(Resources.SourceMustBeValidColumnType, GetType().FullName), nameof(sourceColumn));

            // Copies the source list, so later edits to either column stay separate.
            m_strip = new List<DateTime>(srcCol.m_strip);
            m_descSections.Init(m_strip.Count);

            // Throws DataBaseException if the source holds a value in two rows and this column is
            // indexed.
            BuildValueToIndexMap();
        }

        protected override void LoadDataImpl(BinaryReader reader, int version)
        {
            int rows = Table.Rows;
            m_strip = new List<DateTime>(rows);
            for (int i = 0; i < rows; i++)
            {
                long ticks = reader.ReadInt64();
                // Only ticks strictly inside the DateTime range are kept. Any other stored value,
                // including DateTime.MaxValue.Ticks, loads as DateTime.MinValue.
                if (DateTime.MinValue.Ticks < ticks && ticks < DateTime.MaxValue.Ticks)
                    m_strip.Add(new DateTime(ticks));
                else
                    m_strip.Add(DateTime.MinValue);
            }
            BuildValueToIndexMap();
            // Sections are sized to the loaded rows and then Reset, the same call SaveDataImpl
            // makes after writing.
            m_descSections.Init(rows);
            m_descSections.Reset();
        }

        protected override void SaveDataImpl(BinaryWriter writer)
        {
            // When every section is dirty, the whole strip is written in order. Otherwise dirty
            // sections are written and clean ones skipped by relative seeks. That assumes the
            // writer sits at this column's first cell, in a stream already holding this column in
            // the same layout.
            if (m_descSections.AllDirty)
            {
                for (int i = 0; i < m_strip.Count; i++)
                    writer.Write((Int64)m_strip[i].Ticks);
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
        /// The index is updated first, so a duplicate throws before the cell, the sections or
        /// IsDirty change. AddKeyValue also reads the old cell value, so it must run before the
        /// assignment.
        /// </summary>
        void SetStripValue(DateTime value, int index)
        {
            AddKeyValue(value, index);
            m_strip[index] = value;
            m_descSections.SetSectionDirtyByCellIndex(index);
            IsDirty = true;
        }

        void WriteSection(BinaryWriter writer, int index)
        {
            // Section i covers cells i*512 through i*512+511, and the last section may be short.
            // For example, with 1300 cells, section 2 starts at 1024 and writes 276.
            int startpos = index * 512;
            int restSize = m_strip.Count - startpos;
            int writeSize = Math.Min(512, restSize);
            for (int i = 0; i < writeSize; i++)
            {
                int k = startpos + i;
                writer.Write((Int64)(m_strip[k].Ticks));
            }
        }

        void SeekToNextSection(BinaryWriter writer, int index)
        {
            int startpos = index * 512;
            int restSize = m_strip.Count - startpos;
            int used = Math.Min(512, restSize);
            // Skips as many bytes as WriteSection would write, so DataType.Size has to be the 8
            // bytes of an Int64 cell for later sections to land in place.
            int seekTo = DataType.Size * used;
            writer.Seek(seekTo, SeekOrigin.Current);
        }

        /// <summary>
        /// Throws if another row already owns key. Otherwise it drops the row's previous key when
        /// that key still points at this row, then maps key to index.
        /// </summary>
        void AddKeyValue(DateTime key, int index)
        {
            if (m_valueToIndexMap != null)
            {
                if (m_valueToIndexMap.TryGetValue(key, out var i))
                {
                    if (i != index)
                        throw new DataBaseException(Utilities.PrepareColumnTraceEvent(this, Resources.NotUniqKeyAdded));
                }
                // The old key for this row is removed, so a replaced value no longer maps to it.
                if (m_valueToIndexMap.TryGetValue(m_strip[index], out var old) && old == index)
                    m_valueToIndexMap.Remove(m_strip[index]);
                m_valueToIndexMap[key] = index;
            }
        }

        /// <summary>
        /// Returns the row holding value, or -1 if none; throws InvalidOperationException when the
        /// column has no index.
        /// </summary>
        public int FindIndexByValue(DateTime value)
        {
            if (m_valueToIndexMap == null)
                throw new InvalidOperationException(Resources.ColumnIsNotIndexed);
            if (!m_valueToIndexMap.TryGetValue(value, out var index))
                return -1;

            return index;
        }

        /// <summary>
        /// Always false for an unindexed column, which makes the setters fall through to the
        /// compare-then-write path.
        /// </summary>
        bool ValueExistInHashtable(DateTime value)
        {
            bool exist = false;
            if (m_valueToIndexMap == null)
                return exist;
            exist = m_valueToIndexMap.ContainsKey(value);
            return exist;
        }
    }
}
