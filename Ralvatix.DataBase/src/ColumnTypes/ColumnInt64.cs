/*
 * Stores one 64-bit integer per table row in a list, optionally paired with a dictionary from
 * value to row that keeps the values unique, and tracks changed 512-row sections so saves can
 * rewrite only those. Each Set overload converts its argument to a long and writes it through
 * SetStripValue, which keeps map, cell and dirty section in step. A DateTime is stored as its
 * Ticks count and read back with the DateTime tick constructor, so dates round-trip through this
 * column. Loading reads one Int64 per row and saving writes them back, all rows or only dirty
 * sections.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using Ralvatix.DataBase.DataTypes;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.DataBase.Resources;
using Convert = System.Convert;
using Q=Ralvatix.DataBase.Utilities;

namespace Ralvatix.DataBase.ColumnTypes
{
    /// <summary>
    /// Column of Int64 cells, one per table row; it also serves as date storage through Ticks.
    /// </summary>
    public class ColumnInt64 : Column
    {
        /// <summary>
        /// Cell storage, where element i holds row i; its Count sets the bounds for resizing,
        /// saving and section math.
        /// </summary>
        List<Int64> m_strip;

        //for each data column we need one DescriptorDirtySections to store info there were cells changed.
        //we will save only those areas that were modified.
        //when we need to save changes data column, we take in mind sections indexes from DescriptorDirtySections descriptor.
        DescriptorDirtySections m_descSections;

        /// <summary>
        /// Exists only when the description asks for an index; maps each stored value to its single
        /// row, and AddKeyValue throws when a second row would take the same value.
        /// </summary>
        Dictionary<Int64, Int32> m_valueToIndexMap;

        /// <summary>
        /// Sizes the strip, descriptor and optional map from Table.Rows, then fills every existing
        /// row with defaultValue.
        /// </summary>
        public ColumnInt64(Table table, ColumnDescription description, Int64 defaultValue)
            : base(table, description)
        {
            m_strip = new List<Int64>(Table.Rows);
            m_descSections = new DescriptorDirtySections(Table.Rows);

            if (description.IsCreateIndex)
                m_valueToIndexMap = new Dictionary<Int64, Int32>(Table.Rows);

            for (var i = 0; i < Table.Rows; i++)
                m_strip.Add(defaultValue);
        }

        public List<Int64> Strip => m_strip;

        /// <summary>
        /// Добавляет строку в колонку
        /// </summary>
        public override void AddCell()
        {
            // A new row starts at 0L and is not added to the value map.
            m_strip.Add(new Int64());
            IsDirty = true;
            m_descSections.AddCellToColumn();
        }

        /// <summary>
        /// Grows the strip by appending zero cells or shrinks it by cutting rows off the end; an
        /// unchanged size returns at once.
        /// </summary>
        public override void ChangeRows(int value)
        {
            if (value == m_strip.Count)
            {
                return;
            }
            if (value > m_strip.Count)
            {
                for (var i = m_strip.Count; i < value; i++)
                {
                    m_strip.Add(new Int64());
                }
            }
            else if (value < m_strip.Count)
            {
                m_strip.RemoveRange(value, m_strip.Count - value);
                // Removing rows can leave stale map entries, so the map is rebuilt from the
                // remaining cells.
                BuildValueToIndexMap();
            }

            // The descriptor is reinitialised for the new number of rows and sections.
            m_descSections.Init(m_strip.Count);
            IsDirty = true;
        }

        /// <summary>
        /// Builds (or rebuilds) the value-to-index hash table from scratch by 
        /// scanning the whole strip array and filling the hash table as needed.
        /// </summary>
        void BuildValueToIndexMap()
        {
            //Do nothing if column is not indexed
            if (m_valueToIndexMap == null)
                return;

            //Store array's length in local variable for faster access
            var numValues = m_strip.Count;

            //Remove all entries from hash table
            m_valueToIndexMap.Clear();

            // A value repeated in the strip makes AddKeyValue throw at its second row, leaving the
            // map partly filled.
            for (var i = 0; i < numValues; i++)
            {
                AddKeyValue(m_strip[i], i);
            }
        }

        /// <summary>
        /// Stores 1 or 0; every Set overload returns true when the cell was written and false when
        /// it already held the value.
        /// </summary>
        public override bool Set(int index, bool value)
        {
            var tempValue = value ? 1L : 0L;

            // A value absent from the map of an indexed column cannot be the current cell, so it
            // is written without comparing.
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }
            
            if (m_strip[index] != tempValue)
            {
                SetStripValue(tempValue, index);
                return true;
            }

            return false;
        }

        public override bool GetBoolean(int index) => m_strip[index] != 0L;

        public override bool Set(int index, DateTime value)
        {
            // Ticks count 100-nanosecond intervals from 0001-01-01, so DateTime.MinValue is stored
            // as 0; the Kind of the date is not kept.
            var tempValue = value.Ticks;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }
            if (m_strip[index] != tempValue)
            {
                SetStripValue(tempValue, index);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The tick constructor gives a DateTime of Kind Unspecified, whatever Kind was passed to
        /// Set.
        /// </summary>
        public override DateTime GetDateTime(int index) => new DateTime(m_strip[index]);

        public override bool Set(int index, decimal value)
        {
            // Truncates toward zero, so 9.99m becomes 9; decimals outside the long range throw
            // OverflowException.
            var tempValue = (long) value;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }
            if (m_strip[index] != tempValue)
            {
                SetStripValue(tempValue, index);
                return true;
            }
            return false;
        }

        public override decimal GetDecimal(int index) => m_strip[index];

        public override bool Set(int index, double value)
        {
            // Truncates toward zero, so -3.5 becomes -3.
            var tempValue = (long) value;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }
            if (m_strip[index] != tempValue)
            {
                SetStripValue(tempValue, index);
                return true;
            }
            return false;
        }

        public override double GetDouble(int index) => m_strip[index];

        public override bool Set(int index, Guid value)
        {
            // Guids are not converted; any Guid stores 0.
            const long tempValue = 0L;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            if (m_strip[index] != tempValue)
            {
                SetStripValue(tempValue, index);
                return true;
            }

            return false;
        }

        public override Guid GetGuid(int index) => Guid.Empty;

        public override bool Set(int index, int value)
        {
            var tempValue = (long) value;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }
            if (m_strip[index] != tempValue)
            {
                SetStripValue(tempValue, index);
                return true;
            }
            return false;
        }

        /// <summary>
        /// In an unchecked context the cast keeps the low 32 bits, so a stored 4294967297 reads as
        /// 1.
        /// </summary>
        public override int GetInt32(int index) => (int) m_strip[index];

        public override bool Set(int index, long value)
        {
            var tempValue = value;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }
            if (m_strip[index] != tempValue)
            {
                SetStripValue(tempValue, index);
                return true;
            }
            return false;
        }

        public override long GetInt64(int index) => m_strip[index];

        public override bool Set(int index, string value)
        {
            // An unparsable or null string gives 0 through the out value, and that 0 is stored;
            // NumberStyles.Any also accepts thousands separators and surrounding spaces.
            Int64.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var tempStr);
            
            var tempValue = tempStr;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }
            if (m_strip[index] != tempValue)
            {
                SetStripValue(tempValue, index);
                return true;
            }
            return false;
        }

        public override string GetString(int index) => m_strip[index].ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Converts an arbitrary object with IConvertible.ToInt64, storing 0 when the object is
        /// null, not convertible, or fails conversion.
        /// </summary>
        public override bool Set(int index, object value)
        {
            var temp = 0L;

            if (value is IConvertible iConvValue)
            {
                try
                {
                    // Floating values are rounded here, not truncated, so (object)2.7 stores 3
                    // whereas Set(i, 2.7) stores 2; failures are logged as warnings and leave 0.
                    temp = iConvValue.ToInt64 (CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    DataBaseLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
                    //swallow the exception, will use 0L
                }
            }

            // Zero means conversion gave 0, failed or never ran; only then is the object tested
            // for a boxed long.
            if (temp == 0L)  //if object is not convertible to Int64, let's check type explicitly
            {
                if (value is long)
                    temp = (long)value;
            }


            // Written through SetStripValue, which keeps the value-to-row map in step.
            if (m_strip[index] != temp)
            {
                SetStripValue(temp, index);
                return true;
            }
            return false;
        }

        public override object GetObject(int index) => m_strip[index];

        /// <summary>
        /// Produces a copy of the column for a save: the base returns the copied object, its strip
        /// is rebuilt from m_strip and deleteStates, its descriptor is cloned, and this column's
        /// own sections are reset.
        /// </summary>
        public override Column CloneChanges(List<bool> deleteStates)
        {
            var columnInt64 = (ColumnInt64) base.CloneChanges(deleteStates);
            //now we have backup of object attributes
            var oldNumStripRows = columnInt64.m_strip.Count;
            columnInt64.m_strip = Utilities.CloneStrip(m_strip, deleteStates);
            
            //We do the same with DescriptorDirtySections object
            columnInt64.m_descSections = columnInt64.m_descSections.Clone();   
            
            //Table.Save sets column IsDirty = true, but we need to set flags here to reset DescriptorDirtySections
            //later we will need to restore this flag from backup in RestoreChanges
            m_descSections.Reset();

            //Reinitialize stored descriptor with number of strips in the column
            if (columnInt64.m_strip.Count != oldNumStripRows)
                columnInt64.m_descSections.Init(columnInt64.m_strip.Count);

            if (m_valueToIndexMap != null)
            {
                // The copy's map is new and rebuilt from its own strip, so row numbers match the
                // copy and not this column.
                columnInt64.m_valueToIndexMap = new Dictionary<long, int>(columnInt64.m_strip.Count);
                columnInt64.BuildValueToIndexMap();
            }

            return columnInt64;
        }

        /// <summary>
        /// Replaces the cells with a copy of another ColumnInt64's cells; any other column type
        /// throws ArgumentException.
        /// </summary>
        public override void ImportData(Column sourceColumn)
        {
            if (!(sourceColumn is ColumnInt64 importColumn))
            {
                throw new ArgumentException(StringUtilities.Format(Ralvatix.DataBase.Resources.Strings.SourceMustBeValidColumnType, GetType().FullName), nameof(sourceColumn));
            }

            m_strip = new List<Int64>(importColumn.m_strip);
            m_descSections.Init(m_strip.Count);
            // Throws on an indexed column if the imported values repeat.
            BuildValueToIndexMap();
        }

        protected override void LoadDataImpl(BinaryReader reader, int version)
        {
            // The row count comes from the table, so the stream must hold exactly Table.Rows
            // 8-byte integers here.
            var rows = Table.Rows;
            m_strip = new List<Int64>(rows);

            for (var i = 0; i < rows; i++)
            {
                m_strip.Add(reader.ReadInt64());
                BuildValueToIndexMap();
                m_descSections.Init(rows);
                m_descSections.Reset();
            }
        }

        /// <summary>
        /// Writes the strip at the writer's position, either every row or only the dirty sections,
        /// the latter relying on the stream already holding this column's previous data at the same
        /// offsets.
        /// </summary>
        protected override void SaveDataImpl(BinaryWriter writer)
        {
            if (m_descSections.AllDirty)
            {
                for (var i = 0; i < m_strip.Count; ++i)
                    writer.Write(m_strip[i]);
            }
            else
            {
                // Seeking over clean sections keeps every dirty section at the same offset it had
                // in the last full write.
                for (var i = 0; i < m_descSections.SectionCount; ++i)
                {
                    if (m_descSections.IsDirtySection(i))
                        WriteSection(writer, i);
                    else
                        SeekToNextSection(writer, i);
                }
            }
            // Resets the descriptor so only later edits count as dirty.
            m_descSections.Reset();
            Debug.Assert(false == IsDirty, "false == IsDirty");
        }

        /// <summary>
        /// Single write path for a cell: adds the new key, removes the old one when it pointed at
        /// this row, stores the value and marks the section and column dirty.
        /// </summary>
        [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
        void SetStripValue(Int64 value, int index)
        {
            // Done before any change, so a duplicate-key exception leaves cell and map unchanged.
            AddKeyValue(value, index);
            var oldValue = m_strip[index];
            // The old entry is removed only when it points at this row, so another row's entry for
            // that value survives.
            if (m_valueToIndexMap != null && oldValue != value && m_valueToIndexMap.TryGetValue(oldValue, out var oldRow) && oldRow == index)
                m_valueToIndexMap.Remove(oldValue);
            m_strip[index] = value;
            m_descSections.SetSectionDirtyByCellIndex(index);
            IsDirty = true;
        }

        /// <summary>
        /// Writes one 512-row section; with 2000 rows, section 3 starts at row 1536 and writes 464
        /// rows.
        /// </summary>
        void WriteSection(BinaryWriter writer, int index)
        {
            var startElem = index * 512;
            var elRemainCount = m_strip.Count - startElem;    //how much elements remain after start elem till strip end
            var elToWriteCount = Math.Min(512, elRemainCount);

            for (var i = 0; i < elToWriteCount; ++i)
            {
                var elementIndex = startElem + i;
                writer.Write(m_strip[elementIndex]);
            }
        }

        /// <summary>
        /// Skips a clean section by moving the stream forward DataType.Size bytes per row it
        /// covers, the same rows WriteSection would write.
        /// </summary>
        void SeekToNextSection(BinaryWriter writer, int index)
        {
            var startElem = index * 512;
            var elRemainCount = m_strip.Count - startElem;    //how much elements remain after start elem till strip end
            var elCurSectionCount = Math.Min(512, elRemainCount);

            var seekSize = DataType.Size * elCurSectionCount; 
            writer.Seek(seekSize, SeekOrigin.Current);
        }

        /// <summary>
        /// Enters key for row index in an indexed column's map, throwing DataBaseException when
        /// another row already owns the key; the same key for the same row is simply overwritten.
        /// </summary>
        [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        void AddKeyValue(Int64 key, int index)
        {
            if (m_valueToIndexMap != null)
            {
                if (m_valueToIndexMap.TryGetValue(key, out var existingValRow) && existingValRow != index)
                {
                    throw new DataBaseException(Utilities.PrepareColumnTraceEvent(this, Strings.NotUniqKeyAdded));
                }
                m_valueToIndexMap[key] = index;
            }
        }

        /// <summary>
        /// Returns the row whose cell equals value, or -1; throws InvalidOperationException for an
        /// unindexed column.
        /// </summary>
        public int FindIndexByValue(Int64 value)
        {
            if (m_valueToIndexMap == null)  //index is not created at all
                throw new InvalidOperationException(Strings.ColumnIsNotIndexed);

            return m_valueToIndexMap.TryGetValue(value, out var indexFound) ? indexFound : -1;
        }

        /// <summary>
        /// Returns false whenever the column has no map.
        /// </summary>
        bool ValueExistInHashTable(Int64 value) => m_valueToIndexMap != null && m_valueToIndexMap.ContainsKey(value);
    }
}
