/*
 * Keeps one Guid per table row in a list, optionally paired with a dictionary from value to row
 * that makes the values unique, and tracks which 512-row sections changed so a save can rewrite
 * only those. Every typed Set overload turns its argument into a Guid and sends the write through
 * SetStripValue, which updates the dictionary, the cell and the dirty section together. Only the
 * Guid, string and object overloads use their argument; the others store Guid.Empty, and the
 * numeric and date getters return fixed defaults. Loading reads one fixed-size record per row, and
 * saving writes them back with ToByteArray, 16 bytes each, either all at once or section by
 * section.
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
    /// Column of Guid cells; each index into the strip is a table row number.
    /// </summary>
    public class ColumnGuid : Column
    {
        /// <summary>
        /// Cell storage, where element i is the value of row i; its Count is the row count used by
        /// saving, resizing and section arithmetic.
        /// </summary>
        List<Guid> m_strip;

        //for each data column we need one DescriptorDirtySections to store info there were cells changed.
        //we will save only those areas that were modified.
        //when we need to save changes data column, we take in mind sections indexes from DescriptorDirtySections descriptor.
        DescriptorDirtySections m_descSections;

        /// <summary>
        /// Null unless the column description asks for an index; when present it maps each stored
        /// value to the one row holding it, and AddKeyValue throws rather than let a second row
        /// hold the same key.
        /// </summary>
        Dictionary<Guid, int> m_valueToIndexMap;

        /// <summary>
        /// Sizes the strip, the dirty-section descriptor and the optional map from Table.Rows, then
        /// fills every existing row with defaultValue.
        /// </summary>
        public ColumnGuid(Table table, ColumnDescription description, Guid defaultValue)
            : base(table, description)
        {
            m_strip = new List<Guid>(Table.Rows);
            m_descSections = new DescriptorDirtySections(Table.Rows);

            // The map starts empty here even though the rows are filled below;
            // BuildValueToIndexMap is what fills it from the strip.
            if (description.IsCreateIndex)
                m_valueToIndexMap = new Dictionary<Guid, int>(Table.Rows);

            for (var i = 0; i < Table.Rows; i++)
                m_strip.Add(defaultValue);
        }

        public List<Guid> Strip => m_strip;

        /// <summary>
        /// Добавляет строку в колонку
        /// </summary>
        public override void AddCell()
        {
            // new Guid() is Guid.Empty, so an appended row starts empty and is not entered into
            // the value map.
            m_strip.Add(new Guid());
            IsDirty = true;
            m_descSections.AddCellToColumn();
        }

        /// <summary>
        /// Resizes the strip to value rows: grows by appending Guid.Empty cells, shrinks by cutting
        /// rows off the end, and does nothing when the count already matches.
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
                    m_strip.Add(new Guid());
                }
            }
            else if (value < m_strip.Count)
            {
                m_strip.RemoveRange(value, m_strip.Count - value);
                // After truncation the map may still hold values of removed rows, so it is rebuilt
                // from what remains.
                BuildValueToIndexMap();
            }

            // The section descriptor is reinitialised for the new length, which re-derives how
            // many 512-row sections exist.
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

            // Rows are added in order, so if two rows share a value AddKeyValue throws at the
            // second one, leaving the map partly filled.
            for (var i = 0; i < numValues; i++)
            {
                AddKeyValue(m_strip[i], i);
            }
        }

        /// <summary>
        /// Like the other Set overloads, returns true when the cell was written and false when it
        /// already held the value; a write that would repeat a value found on another row of an
        /// indexed column throws from AddKeyValue.
        /// </summary>
        public override bool Set(int index, bool value)
        {
            var tempValue = value ? Guid.Empty : Guid.Empty;

            // On an indexed column, a value missing from the map cannot already be in this cell,
            // so the comparison below is skipped.
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            // Unindexed columns, or values already in the map, fall back to comparing with the
            // current cell; an equal value means no write and no dirty flag.
            if (!m_strip[index].Equals(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any Guid other than Guid.Empty reads as true.
        /// </summary>
        public override bool GetBoolean(int index) => !m_strip[index].Equals(Guid.Empty);

        public override bool Set(int index, DateTime value)
        {
            var tempValue = Guid.Empty;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            if (!m_strip[index].Equals(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            return false;
        }

        public override DateTime GetDateTime(int index) => DateTime.MinValue;

        public override bool Set(int index, decimal value)
        {
            var tempValue = Guid.Empty;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            if (!m_strip[index].Equals(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            return false;
        }

        public override decimal GetDecimal(int index) => decimal.Zero;

        public override bool Set(int index, double value)
        {
            var tempValue = Guid.Empty;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            if (!m_strip[index].Equals(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            return false;
        }

        public override double GetDouble(int index) => 0;

        /// <summary>
        /// Stores the argument unchanged; this is the overload whose value reaches the cell as
        /// given.
        /// </summary>
        public override bool Set(int index, Guid value)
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

        public override Guid GetGuid(int index) => m_strip[index];

        public override bool Set(int index, int value)
        {
            var tempValue = Guid.Empty;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            if (!m_strip[index].Equals(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            return false;
        }

        public override int GetInt32(int index) => 0;

        public override bool Set(int index, long value)
        {
            var tempValue = Guid.Empty;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            if (!m_strip[index].Equals(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            return false;
        }

        public override long GetInt64(int index) => 0;

        /// <summary>
        /// Parses the text with the Guid string constructor; a null or badly formatted string
        /// throws inside the try, is logged as an error, and the cell is set to Guid.Empty instead.
        /// </summary>
        public override bool Set(int index, string value)
        {
            var tempGuid = Guid.Empty;

            try
            {
                tempGuid = new Guid(value);
            }
            catch (Exception ex)
            {
                DataBaseLog.Trace.TraceData(TraceEventType.Error, 0, ex);
            }

            var tempValue = tempGuid;
            if (m_valueToIndexMap != null && !ValueExistInHashTable(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            if (!m_strip[index].Equals(tempValue))
            {
                SetStripValue(tempValue, index);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses Guid.ToString() with no format, so the result is 32 hex digits with hyphens, for
        /// example 00000000-0000-0000-0000-000000000000 for an empty cell.
        /// </summary>
        public override string GetString(int index) => m_strip[index].ToString();

        /// <summary>
        /// Converts an arbitrary object to a Guid, using Guid.Empty when no conversion applies,
        /// including for null.
        /// </summary>
        public override bool Set(int index, object value)
        {
            var temp = default(Guid);

            // Strings are IConvertible and are parsed with the Guid constructor; other convertible
            // types go through ToType, which throws for types that cannot become a Guid, and that
            // failure is logged as a warning.
            if (value is IConvertible iConvValue)
            {
                try
                {
                    temp = value is string strValue ? new Guid(strValue) : (Guid)iConvValue.ToType (typeof(Guid), CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    DataBaseLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
                    //swallow the exception, will use default(Guid)
                }
            }

            // A boxed Guid does not implement IConvertible, so it skips the block above and is
            // picked up here by an explicit type test.
            if (temp.Equals(default(Guid))) //if object is not convertible to Guid, let's check type explicitly
            {
                if (value is Guid)
                    temp = (Guid)value;
            }

            // This path writes the cell through SetStripValue, so the map is kept in step.
            if (m_strip[index] != temp)
            {
                SetStripValue(temp, index);
                return true;
            }
            return false;
        }

        public override object GetObject(int index) => m_strip[index];

        /// <summary>
        /// Produces a copy of the column for a save: base.CloneChanges supplies the copied object,
        /// then its strip is rebuilt from m_strip and deleteStates, its section descriptor is
        /// cloned, and this column's sections are reset.
        /// </summary>
        public override Column CloneChanges(List<bool> deleteStates)
        {
            var flags = (ColumnGuid) base.CloneChanges(deleteStates);
            //now we have backup of object attributes
            var oldNumStripRows = flags.m_strip.Count;
            flags.m_strip = Utilities.CloneStrip(m_strip, deleteStates);
            
            //We do the same with DescriptorDirtySections object
            flags.m_descSections = flags.m_descSections.Clone();   
            
            //Table.Save sets column IsDirty = true, but we need to set flags here to reset DescriptorDirtySections
            //later we will need to restore this flag from backup in RestoreChanges
            m_descSections.Reset();

            //Reinitialize stored descriptor with number of strips in the column
            if (flags.m_strip.Count != oldNumStripRows)
                flags.m_descSections.Init(flags.m_strip.Count);

            // The clone gets its own map, rebuilt from the compacted strip so it maps to the new row numbers.
            if (m_valueToIndexMap != null)
            {
                // The clone gets a new dictionary sized to its own row count, so the two columns
                // never share a map.
                flags.m_valueToIndexMap = new Dictionary<Guid, int>(flags.m_strip.Count);
                flags.BuildValueToIndexMap();
            }

            return flags;
        }

        /// <summary>
        /// Replaces this column's cells with a copy of another ColumnGuid's cells; any other column
        /// type throws ArgumentException.
        /// </summary>
        public override void ImportData(Column sourceColumn)
        {
            if (!(sourceColumn is ColumnGuid importColumn))
            {
                throw new ArgumentException(StringUtilities.Format(Ralvatix.DataBase.Resources.Strings.SourceMustBeValidColumnType, GetType().FullName), nameof(sourceColumn));
            }

            // Copying into a new list means later edits to the source column do not show up here.
            m_strip = new List<Guid>(importColumn.m_strip);
            m_descSections.Init(m_strip.Count);
            // Rebuilding the map can throw if the imported values repeat on an indexed column.
            BuildValueToIndexMap();
        }

        protected override void LoadDataImpl(BinaryReader reader, int version)
        {
            // The row count comes from the table, not from the stream, so the reader must hold
            // exactly Table.Rows records for this column.
            var rows = Table.Rows;
            m_strip = new List<Guid>(rows);

            for (var i = 0; i < rows; i++)
            {
                // Each record is DataTypeGuid.TypeSize bytes passed to the Guid byte-array
                // constructor, the reverse of ToByteArray in SaveDataImpl.
                m_strip.Add(new Guid(reader.ReadBytes(DataTypeGuid.TypeSize)));
                BuildValueToIndexMap();
                m_descSections.Init(rows);
                m_descSections.Reset();
            }
        }

        /// <summary>
        /// Writes the strip at the writer's current position, either every row or only the dirty
        /// sections; in the second case it relies on the stream already holding this column's
        /// previous data at the same offsets.
        /// </summary>
        protected override void SaveDataImpl(BinaryWriter writer)
        {
            // When every section is dirty the rows are written back to back, row 0 first.
            if (m_descSections.AllDirty)
            {
                for (var i = 0; i < m_strip.Count; ++i)
                    writer.Write(m_strip[i].ToByteArray());
            }
            else
            {
                // Clean sections are skipped by seeking, so dirty sections land at the same byte
                // offsets they had in the earlier save.
                for (var i = 0; i < m_descSections.SectionCount; ++i)
                {
                    if (m_descSections.IsDirtySection(i))
                        WriteSection(writer, i);
                    else
                        SeekToNextSection(writer, i);
                }
            }
            // Clearing the dirty sections after writing means the next save writes only cells
            // changed from here on.
            m_descSections.Reset();
            Debug.Assert(false == IsDirty, "false == IsDirty");
        }

        /// <summary>
        /// Single write path for a cell: registers the new value in the map, drops the old value's
        /// entry when it pointed at this row, stores the value and marks its section and the column
        /// dirty.
        /// </summary>
        [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
        void SetStripValue(Guid value, int index)
        {
            // The old value is read before the map changes so its entry can be found and removed
            // afterwards.
            var oldValue = m_strip[index];
            // This runs before the strip is written, so a duplicate-key exception leaves both the
            // cell and the map unchanged.
            AddKeyValue(value, index);
            // The old entry is removed only when it still points at this row; an entry owned by
            // another row is kept.
            if (m_valueToIndexMap != null && !oldValue.Equals(value) && m_valueToIndexMap.TryGetValue(oldValue, out var oldRow) && oldRow == index)
                m_valueToIndexMap.Remove(oldValue);
            m_strip[index] = value;
            // The section is derived from the row index, so row 1000 dirties section 1, which
            // covers rows 512 to 1023.
            m_descSections.SetSectionDirtyByCellIndex(index);
            IsDirty = true;
        }

        /// <summary>
        /// Writes the rows of one 512-row section; for example, with 1300 rows, section 2 starts at
        /// row 1024 and writes the remaining 276 rows.
        /// </summary>
        void WriteSection(BinaryWriter writer, int index)
        {
            var startElem = index * 512;
            var elRemainCount = m_strip.Count - startElem;    //how much elements remain after start elem till strip end
            var elToWriteCount = Math.Min(512, elRemainCount);

            for (var i = 0; i < elToWriteCount; ++i)
            {
                var elementIndex = startElem + i;
                writer.Write(m_strip[elementIndex].ToByteArray());
            }
        }

        /// <summary>
        /// Advances the writer over one clean section without writing it, using the same row range
        /// as WriteSection.
        /// </summary>
        void SeekToNextSection(BinaryWriter writer, int index)
        {
            var startElem = index * 512;
            var elRemainCount = m_strip.Count - startElem;    //how much elements remain after start elem till strip end
            var elCurSectionCount = Math.Min(512, elRemainCount);

            // The byte distance is DataType.Size per row; with 1300 rows, section 2 skips 276 rows
            // worth of bytes.
            var seekSize = DataType.Size * elCurSectionCount; 
            writer.Seek(seekSize, SeekOrigin.Current);
        }

        /// <summary>
        /// Enters key for row index in the map of an indexed column and throws DataBaseException
        /// when another row already holds that key; re-adding a key for its own row simply
        /// overwrites it.
        /// </summary>
        [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
        [SuppressMessage("ReSharper", "UnusedParameter.Local")]
        void AddKeyValue(Guid key, int index)
        {
            if (m_valueToIndexMap != null)
            {
                if (m_valueToIndexMap.TryGetValue(key, out var existingValRow) && existingValRow != index)
                {
                    throw new DataBaseException(Utilities.PrepareColumnTraceEvent(this, Strings.NotUniqKeyAdded));
                }
                // The indexer overwrites, so a key already mapped to this same row stays valid.
                m_valueToIndexMap[key] = index;
            }
        }

        /// <summary>
        /// Looks up the row holding value; returns -1 when no row has it and throws
        /// InvalidOperationException if the column has no index.
        /// </summary>
        public int FindIndexByValue(Guid value)
        {
            if (m_valueToIndexMap == null)  //index is not created at all
                throw new InvalidOperationException(Strings.ColumnIsNotIndexed);

            return m_valueToIndexMap.TryGetValue(value, out var indexFound) ? indexFound : -1;
        }

        /// <summary>
        /// Always false for an unindexed column, since there is no map to search.
        /// </summary>
        bool ValueExistInHashTable(Guid value) => m_valueToIndexMap != null && m_valueToIndexMap.ContainsKey(value);
    }
}
