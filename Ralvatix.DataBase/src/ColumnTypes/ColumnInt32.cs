/*
 * Stores one 32-bit integer per table row in a list, optionally paired with a dictionary from
 * value to row that keeps the values unique, and tracks changed 512-row sections so a save can
 * rewrite only those. Each Set overload converts its argument to an int, mostly by truncation or
 * parsing, and hands it to SetStripValue, which updates the map, the cell and the dirty section as
 * one step. Getters widen the stored int to long, double and decimal, while the date and Guid
 * getters return fixed defaults. Loading reads one Int32 per row and saving writes them back,
 * either all rows or only the dirty sections.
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
    /// Column of Int32 cells indexed by table row number.
    /// </summary>
    public class ColumnInt32 : Column
    {
        /// <summary>
        /// Cell storage, where element i holds row i; its Count drives resizing, saving and section
        /// math.
        /// </summary>
        List<Int32> m_strip;

        //for each data column we need one DescriptorDirtySections to store info there were cells changed.
        //we will save only those areas that were modified.
        //when we need to save changes data column, we take in mind sections indexes from DescriptorDirtySections descriptor.
        DescriptorDirtySections m_descSections;

        /// <summary>
        /// Created only when the description requests an index; maps each stored value to the
        /// single row that holds it, and AddKeyValue throws on a second row with the same value.
        /// </summary>
        Dictionary<Int32, Int32> m_valueToIndexMap;

        /// <summary>
        /// Sizes the strip, dirty-section descriptor and optional map from Table.Rows, then gives
        /// every existing row defaultValue.
        /// </summary>
        public ColumnInt32(Table table, ColumnDescription description, Int32 defaultValue)
            : base(table, description)
        {
            m_strip = new List<Int32>(Table.Rows);
            m_descSections = new DescriptorDirtySections(Table.Rows);

            // The map starts empty; BuildValueToIndexMap is what fills it from the strip.
            if (description.IsCreateIndex)
                m_valueToIndexMap = new Dictionary<Int32, Int32>(Table.Rows);

            for (var i = 0; i < Table.Rows; i++)
                m_strip.Add(defaultValue);
        }

        public List<Int32> Strip => m_strip;
        
        /// <summary>
        /// Добавляет строку в колонку
        /// </summary>
        public override void AddCell()
        {
            // new Int32() is 0, so the appended row starts at zero and is not entered into the
            // value map.
            m_strip.Add(new Int32());
            IsDirty = true;
            m_descSections.AddCellToColumn();
        }

        /// <summary>
        /// Resizes the strip to value rows, appending zero cells or cutting rows from the end, and
        /// returns early when the size already matches.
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
                    m_strip.Add(new Int32());
                }
            }
            else if (value < m_strip.Count)
            {
                m_strip.RemoveRange(value, m_strip.Count - value);
                // Truncation can leave map entries for rows that no longer exist, so the map is
                // rebuilt from the remaining cells.
                BuildValueToIndexMap();
            }

            // The section descriptor is reinitialised for the new row count.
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

            // Rows are added in order, so a repeated value makes AddKeyValue throw at its second
            // occurrence, with the map only partly filled.
            for (var i = 0; i < numValues; i++)
            {
                AddKeyValue(m_strip[i], i);
            }
        }

        /// <summary>
        /// Stores true as 1 and false as 0; like every Set overload it returns true when the cell
        /// was written and false when it already held that value.
        /// </summary>
        public override bool Set(int index, bool value)
        {
            var tempValue = value ? 1 : 0;

            // On an indexed column, a value missing from the map cannot be the current cell, so
            // the write happens without comparing.
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }
            
            // Otherwise an unchanged cell is left alone, so no section is marked dirty.
            if (m_strip[index] != tempValue)
            {
                SetStripValue(tempValue, index);
                return true;
            }
            

            return false;
        }

        /// <summary>
        /// Any nonzero value reads as true, so -5 and 1 both give true.
        /// </summary>
        public override bool GetBoolean(int index) => m_strip[index] != 0;

        public override bool Set(int index, DateTime value)
        {
            // Dates are not converted; every DateTime stores 0.
            const int tempValue = default(int);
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

        public override DateTime GetDateTime(int index) => DateTime.MinValue;

        /// <summary>
        /// The decimal cast truncates toward zero, so 7.9m becomes 7 and -7.9m becomes -7; a value
        /// outside the int range throws OverflowException.
        /// </summary>
        public override bool Set(int index, decimal value)
        {
            var tempValue = (int)value;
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
            // The double cast truncates toward zero, so 2.7 becomes 2.
            var tempValue = (int)value;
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
            // Guids are not converted; every Guid stores 0.
            const int tempValue = default(int);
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

        public override int GetInt32(int index) => m_strip[index];

        public override bool Set(int index, long value)
        {
            // In an unchecked context the cast keeps the low 32 bits, so 4294967297L becomes 1.
            var tempValue = (int) value;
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
            // A null or unparsable string makes TryParse return false with the out value 0, which
            // is then stored; NumberStyles.Any also accepts forms like "1,234" or " -12 ".
            Int32.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var tempStr);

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

        /// <summary>
        /// Invariant culture keeps the text free of culture-specific signs, so -1234 becomes
        /// "-1234".
        /// </summary>
        public override string GetString(int index) => m_strip[index].ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Converts an arbitrary object with IConvertible.ToInt32, storing 0 when the object is
        /// null, not convertible, or fails conversion.
        /// </summary>
        public override bool Set(int index, object value)
        {
            var temp = default(int);

            if (value is IConvertible iConvValue)
            {
                try
                {
                    // This rounds rather than truncates for floating values, so Set(i,
                    // (object)2.7) stores 3 while Set(i, 2.7) stores 2; out-of-range or unparsable
                    // input throws, is logged as a warning and leaves 0.
                    temp = iConvValue.ToInt32 (CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    DataBaseLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
                    //swallow the exception, will use default(Int32)
                }
            }

            // A zero here means the conversion produced 0, failed, or never ran; only in that case
            // is the object tested directly for a boxed int.
            if (temp == 0)  //if object is not convertible to Int32, let's check type explicitly
            {
                if (value is int)
                    temp = (int)value;
            }

            // This path writes the cell and updates the value-to-row map.
            if (m_strip[index] != temp)
            {
                SetStripValue(temp, index);
                return true;
            }
            return false;
        }

        public override object GetObject(int index) => m_strip[index];

        /// <summary>
        /// Produces a copy of the column for a save: base.CloneChanges returns the copied object,
        /// its strip is rebuilt from m_strip and deleteStates, its section descriptor is cloned,
        /// and this column's own sections are reset.
        /// </summary>
        public override Column CloneChanges(List<bool> deleteStates)
        {
            var columnInt32 = (ColumnInt32) base.CloneChanges(deleteStates);
            //now we have backup of object attributes
            var oldNumStripRows = columnInt32.m_strip.Count;
            columnInt32.m_strip = Utilities.CloneStrip(m_strip, deleteStates);
            
            //We do the same with DescriptorDirtySections object
            columnInt32.m_descSections = columnInt32.m_descSections.Clone();   
            
            //Table.Save sets column IsDirty = true, but we need to set flags here to reset DescriptorDirtySections
            //later we will need to restore this flag from backup in RestoreChanges
            m_descSections.Reset();

            //Reinitialize stored descriptor with number of strips in the column
            if (columnInt32.m_strip.Count != oldNumStripRows)
                columnInt32.m_descSections.Init(columnInt32.m_strip.Count);

            // A separate dictionary, rebuilt from the compacted strip so it maps to the new row numbers.
            if (m_valueToIndexMap != null)
            {
                // The copy gets its own dictionary sized to its row count, so edits to either
                // column never touch the other's map.
                columnInt32.m_valueToIndexMap = new Dictionary<int, int>(columnInt32.m_strip.Count);
                columnInt32.BuildValueToIndexMap();
            }

            return columnInt32;
        }

        /// <summary>
        /// Replaces the cells with a copy of another ColumnInt32's cells, throwing
        /// ArgumentException for any other column type.
        /// </summary>
        public override void ImportData(Column sourceColumn)
        {
            if (!(sourceColumn is ColumnInt32 importColumn))
            {
                throw new ArgumentException(StringUtilities.Format(Ralvatix.DataBase.Resources.Strings.SourceMustBeValidColumnType, GetType().FullName), nameof(sourceColumn));
            }

            m_strip = new List<Int32>(importColumn.m_strip);
            m_descSections.Init(m_strip.Count);
            // On an indexed column this throws if the imported values contain duplicates.
            BuildValueToIndexMap();
        }

        protected override void LoadDataImpl(BinaryReader reader, int version)
        {
            // The row count comes from the table, so the stream must hold exactly Table.Rows
            // 4-byte integers for this column.
            var rows = Table.Rows;
            m_strip = new List<Int32>(rows);

            for (var i = 0; i < rows; i++)
            {
                m_strip.Add(reader.ReadInt32());
                BuildValueToIndexMap();
                m_descSections.Init(rows);
                m_descSections.Reset();
            }
        }

        /// <summary>
        /// Writes the strip at the writer's current position, either every row or only the dirty
        /// sections; in the second case it depends on the stream already holding this column's
        /// earlier data at the same offsets.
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
                // Clean sections are seeked over, keeping each dirty section at its original byte
                // offset.
                for (var i = 0; i < m_descSections.SectionCount; ++i)
                {
                    if (m_descSections.IsDirtySection(i))
                        WriteSection(writer, i);
                    else
                        SeekToNextSection(writer, i);
                }
            }
            // After this the descriptor starts clean, so the next save writes only later changes.
            m_descSections.Reset();
            Debug.Assert(false == IsDirty, "false == IsDirty");
        }

        /// <summary>
        /// Single write path for a cell: registers the new value, removes the old value's entry if
        /// it pointed at this row, stores the value and marks the section and column dirty.
        /// </summary>
        [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
        void SetStripValue(Int32 value, int index)
        {
            // Runs before the cell changes, so a duplicate-key exception leaves the cell and map
            // as they were.
            AddKeyValue(value, index);
            var oldValue = m_strip[index];
            // The old entry is removed only when it still points at this row; an entry held by
            // another row stays.
            if (m_valueToIndexMap != null && oldValue != value && m_valueToIndexMap.TryGetValue(oldValue, out var oldRow) && oldRow == index)
                m_valueToIndexMap.Remove(oldValue);
            m_strip[index] = value;
            m_descSections.SetSectionDirtyByCellIndex(index);
            IsDirty = true;
        }

        /// <summary>
        /// Writes one 512-row section; with 600 rows, section 1 starts at row 512 and writes the
        /// remaining 88 rows.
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
        /// Skips one clean section by moving the stream forward DataType.Size bytes per row in that
        /// section, matching the rows WriteSection would have written.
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
        /// Enters key for row index in the map of an indexed column, throwing DataBaseException
        /// when a different row already holds the key; a key already mapped to this same row is
        /// simply overwritten.
        /// </summary>
        [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        void AddKeyValue(Int32 key, int index)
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
        /// Returns the row holding value, or -1 if none does; throws InvalidOperationException when
        /// the column has no index.
        /// </summary>
        public int FindIndexByValue(Int32 value)
        {
            if (m_valueToIndexMap == null)  //index is not created at all
                throw new InvalidOperationException(Strings.ColumnIsNotIndexed);

            return m_valueToIndexMap.TryGetValue(value, out var indexFound) ? indexFound : -1;
        }

        /// <summary>
        /// Always false when the column has no map.
        /// </summary>
        bool ValueExistInHashTable(int value) => m_valueToIndexMap != null && m_valueToIndexMap.ContainsKey(value);
    }
}
