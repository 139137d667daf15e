/*
 * Stores a table as a list of parallel columns addressed by row position, with record ids mapped
 * to positions through m_index. Position 0 of m_columns holds a per-row deleted flag that callers
 * never see. GetColumn shifts every caller index by one, so user column 0 is m_columns[1], where
 * AddRow writes each new record id. Rows are never physically removed: deletion only sets the
 * flag. The Select overloads, GetRealRowsCount and the enumerator skip flagged rows, while SetCell
 * and the GetCell methods still reach them. Cell accessors, Select overloads and row operations
 * take the lock from the owning description's Synchronizer before touching columns or the index.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.DataBase.ColumnTypes;
using Ralvatix.DataBase.DataTypes;
using Ralvatix.DataBase.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using CollectionChangeAction = System.ComponentModel.CollectionChangeAction;

#endregion

namespace Ralvatix.DataBase
{
    public partial class Table: IEnumerable<long>
    {
        #region public methods

        /// <summary>
        /// Resolves the record id to a row position through m_index, then writes through the
        /// column's Set and returns its result. An unknown column index or record id returns false
        /// without writing. Soft-deleted rows stay in m_index, so their cells can still be written.
        /// </summary>
        public bool SetCell(long recordId, int columnIndex, bool value)
        {
            // The lock spans both the index lookup and the write, so AddRow or Clear, which take
            // the same lock, cannot change positions in between.
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.Set(index, value);
                }
            }
            // Reached when the column or record id was not found.
            return false;
        }

        /// <summary>
        /// Returns false both for a stored false and when the column or record id is not found, so
        /// the result alone cannot tell a missing row from a false cell.
        /// </summary>
        public bool GetCellBoolean(long recordId, int columnIndex)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.GetBoolean(index);
                }
                return false;
            }
        }

        /// <summary>
        /// Full scan over every position up to Rows. It returns the record ids of live rows whose
        /// value equals key, in row order; an unknown column gives an empty array.
        /// </summary>
        public long[] Select(int columnIndex, bool key)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var result = new List<long>(10);
                    // Rows counts soft-deleted rows too, so the deleted flag in m_columns[0] is
                    // checked for each position.
                    for (int i = 0; i < Rows; i++)
                        if (column.GetBoolean(i) == key && !m_columns[0].GetBoolean(i))
                            result.Add(GetRecordIdByIndex(i));

                    return result.ToArray();
                }
                return new long[0];
            }
        }

        /// <summary>
        /// Returns the first live match, with its record id in id. With no match or an unknown
        /// column, id is 0 and the result is false, although 0 is also the first id AddRow hands
        /// out on an empty table.
        /// </summary>
        public bool Select(int columnIndex, bool key, out long id)
        {
            using (new Lock(Synchronizer))
            {
                // A column of another type makes this cast throw InvalidCastException. An
                // out-of-range index gives null, which passes the cast and leads to false.
                var column = (ColumnBoolean) GetColumn(columnIndex);
                if (column != null)
                {
                    // When the table description asks for an index, the position returned by
                    // FindIndexByValue is tried first. If that row is deleted or missing, the
                    // linear scan below still looks for another live row with the same value.
                    if (column.Owner.IsCreateIndex)
                    {
                        int index = column.FindIndexByValue(key);
                        if (index != -1 && !m_columns[0].GetBoolean(index))
                        {
                            id = GetRecordIdByIndex(index);
                            return true;
                        }
                    }
                    {
                        // This block is not an else branch, so it runs whether or not the indexed
                        // lookup was tried; row order decides which of several matching rows is
                        // returned.
                        for (int i = 0; i < Rows; i++)
                            if (column.GetBoolean(i) == key && !m_columns[0].GetBoolean(i))
                            {
                                id = GetRecordIdByIndex(i);
                                return true;
                            }
                    }
                }
                // Reached for an unknown column or when no live row holds key.
                id = 0;
                return false;
            }
        }

        /// <summary>
        /// Same lookup-then-Set path as the bool overload; false means the column or record id was
        /// not found, or Set reported false.
        /// </summary>
        public bool SetCell(long recordId, int columnIndex, DateTime value)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.Set(index, value);
                }
            }
            return false;
        }

        public DateTime GetCellDateTime(long recordId, int columnIndex)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.GetDateTime(index);
                }
                // An unknown column or record id yields new DateTime(), which equals
                // DateTime.MinValue and cannot be told apart from a stored MinValue.
                return new DateTime();
            }
        }

        /// <summary>
        /// DateTime equality compares ticks only, so a stored value and key with the same ticks but
        /// a different Kind still match.
        /// </summary>
        public long[] Select(int columnIndex, DateTime key)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var result = new List<long>(10);
                    for (int i = 0; i < Rows; i++)
                        if (column.GetDateTime(i) == key && !m_columns[0].GetBoolean(i))
                            result.Add(GetRecordIdByIndex(i));

                    return result.ToArray();
                }
                return new long[0];
            }
        }

        /// <summary>
        /// Here the indexed lookup and the scan exclude each other. When IsCreateIndex is set, only
        /// the position from FindIndexByValue is tried, and a miss or a deleted row there gives
        /// false with id 0, even if another live row holds key.
        /// </summary>
        public bool Select(int columnIndex, DateTime key, out long id)
        {
            using (new Lock(Synchronizer))
            {
                var column = (ColumnDateTime) GetColumn(columnIndex);
                if (column != null)
                {
                    if (column.Owner.IsCreateIndex)
                    {
                        int index = column.FindIndexByValue(key);
                        if (index != -1 && !m_columns[0].GetBoolean(index))
                        {
                            id = GetRecordIdByIndex(index);
                            return true;
                        }
                    }
                    else
                    {
                        // Without an index, this is a first-match linear scan in row order.
                        for (int i = 0; i < Rows; i++)
                            if (column.GetDateTime(i) == key && !m_columns[0].GetBoolean(i))
                            {
                                id = GetRecordIdByIndex(i);
                                return true;
                            }
                    }
                }
                // Reached for an unknown column, an indexed miss, or a scan that found no live
                // match.
                id = 0;
                return false;
            }
        }

        /// <summary>
        /// Decimal overload of the lookup-then-Set path.
        /// </summary>
        public bool SetCell(long recordId, int columnIndex, decimal value)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.Set(index, value);
                }
            }
            return false;
        }

        public decimal GetCellDecimal(long recordId, int columnIndex)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.GetDecimal(index);
                }
                // 0 is returned for an unknown column or id, the same as a stored zero.
                return 0;
            }
        }

        /// <summary>
        /// Decimal == compares numeric value, not scale, so key 1.0m matches a stored 1.00m.
        /// </summary>
        public long[] Select(int columnIndex, decimal key)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var result = new List<long>(10);
                    for (int i = 0; i < Rows; i++)
                        if (column.GetDecimal(i) == key && !m_columns[0].GetBoolean(i))
                            result.Add(GetRecordIdByIndex(i));

                    return result.ToArray();
                }
                return new long[0];
            }
        }

        /// <summary>
        /// Uses the same indexed-or-scan split as the DateTime overload, so with IsCreateIndex set
        /// no scan follows a miss.
        /// </summary>
        public bool Select(int columnIndex, decimal key, out long id)
        {
            using (new Lock(Synchronizer))
            {
                var column = (ColumnDecimal) GetColumn(columnIndex);
                if (column != null)
                {
                    if (column.Owner.IsCreateIndex)
                    {
                        int index = column.FindIndexByValue(key);
                        if (index != -1 && !m_columns[0].GetBoolean(index))
                        {
                            id = GetRecordIdByIndex(index);
                            return true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Rows; i++)
                            if (column.GetDecimal(i) == key && !m_columns[0].GetBoolean(i))
                            {
                                id = GetRecordIdByIndex(i);
                                return true;
                            }
                    }
                }
                id = 0;
                return false;
            }
        }

        public bool SetCell(long recordId, int columnIndex, double value)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.Set(index, value);
                }
            }
            return false;
        }

        public double GetCellDouble(long recordId, int columnIndex)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.GetDouble(index);
                }
                return 0;
            }
        }

        /// <summary>
        /// Uses exact == on doubles. A NaN key matches no row because NaN never equals NaN, and a
        /// key computed as 0.1 + 0.2 does not match a stored 0.3.
        /// </summary>
        public long[] Select(int columnIndex, double key)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var result = new List<long>(10);
                    for (int i = 0; i < Rows; i++)
                        if (column.GetDouble(i) == key && !m_columns[0].GetBoolean(i))
                            result.Add(GetRecordIdByIndex(i));

                    return result.ToArray();
                }
                return new long[0];
            }
        }

        /// <summary>
        /// With IsCreateIndex set, the result depends only on FindIndexByValue; otherwise the first
        /// live exact match is returned.
        /// </summary>
        public bool Select(int columnIndex, double key, out long id)
        {
            using (new Lock(Synchronizer))
            {
                var column = (ColumnDouble) GetColumn(columnIndex);
                if (column != null)
                {
                    if (column.Owner.IsCreateIndex)
                    {
                        int index = column.FindIndexByValue(key);
                        if (index != -1 && !m_columns[0].GetBoolean(index))
                        {
                            id = GetRecordIdByIndex(index);
                            return true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Rows; i++)
                            if (column.GetDouble(i) == key && !m_columns[0].GetBoolean(i))
                            {
                                id = GetRecordIdByIndex(i);
                                return true;
                            }
                    }
                }
                id = 0;
                return false;
            }
        }

        public bool SetCell(long recordId, int columnIndex, Guid value)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.Set(index, value);
                }
            }
            return false;
        }

        public Guid GetCellGuid(long recordId, int columnIndex)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.GetGuid(index);
                }
                // Guid.Empty comes back for an unknown column or id, as well as for a stored empty
                // Guid.
                return new Guid();
            }
        }

        /// <summary>
        /// Guid overload for live rows; SelectDeleted is its counterpart that returns only
        /// soft-deleted rows.
        /// </summary>
        public long[] Select(int columnIndex, Guid key)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var result = new List<long>(10);
                    for (int i = 0; i < Rows; i++)
                        if (column.GetGuid(i) == key && !m_columns[0].GetBoolean(i))
                            result.Add(GetRecordIdByIndex(i));

                    return result.ToArray();
                }
                return new long[0];
            }
        }

        public bool Select(int columnIndex, Guid key, out long id)
        {
            using (new Lock(Synchronizer))
            {
                var column = (ColumnGuid) GetColumn(columnIndex);
                if (column != null)
                {
                    if (column.Owner.IsCreateIndex)
                    {
                        int index = column.FindIndexByValue(key);
                        if (index != -1 && !m_columns[0].GetBoolean(index))
                        {
                            id = GetRecordIdByIndex(index);
                            return true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Rows; i++)
                            if (column.GetGuid(i) == key && !m_columns[0].GetBoolean(i))
                            {
                                id = GetRecordIdByIndex(i);
                                return true;
                            }
                    }
                }
                id = 0;
                return false;
            }
        }

        public bool SetCell(long recordId, int columnIndex, int value)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.Set(index, value);
                }
            }
            return false;
        }

        public int GetCellInt32(long recordId, int columnIndex)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.GetInt32(index);
                }
                return 0;
            }
        }

        /// <summary>
        /// int overload; the column's GetInt32 supplies each compared value.
        /// </summary>
        public long[] Select(int columnIndex, int key)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var result = new List<long>(10);
                    for (int i = 0; i < Rows; i++)
                        if (column.GetInt32(i) == key && !m_columns[0].GetBoolean(i))
                            result.Add(GetRecordIdByIndex(i));

                    return result.ToArray();
                }
                return new long[0];
            }
        }

        public bool Select(int columnIndex, int key, out long id)
        {
            using (new Lock(Synchronizer))
            {
                var column = (ColumnInt32) GetColumn(columnIndex);
                if (column != null)
                {
                    if (column.Owner.IsCreateIndex)
                    {
                        int index = column.FindIndexByValue(key);
                        if (index != -1 && !m_columns[0].GetBoolean(index))
                        {
                            id = GetRecordIdByIndex(index);
                            return true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Rows; i++)
                            if (column.GetInt32(i) == key && !m_columns[0].GetBoolean(i))
                            {
                                id = GetRecordIdByIndex(i);
                                return true;
                            }
                    }
                }
                id = 0;
                return false;
            }
        }

        /// <summary>
        /// User column 0 holds the record id that m_index is keyed by. m_index is only rebuilt by
        /// BuildIndex, so a value written there through this overload is not seen by record id
        /// lookups.
        /// </summary>
        public bool SetCell(long recordId, int columnIndex, long value)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.Set(index, value);
                }
            }
            return false;
        }

        public long GetCellInt64(long recordId, int columnIndex)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.GetInt64(index);
                }
                return 0;
            }
        }

        /// <summary>
        /// With columnIndex 0 this compares against the record id column. For example, Select(0,
        /// 5L) returns {5} if record 5 is live and an empty array if it is deleted.
        /// </summary>
        public long[] Select(int columnIndex, long key)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var result = new List<long>(10);
                    for (int i = 0; i < Rows; i++)
                        if (column.GetInt64(i) == key && !m_columns[0].GetBoolean(i))
                            result.Add(GetRecordIdByIndex(i));

                    return result.ToArray();
                }
                return new long[0];
            }
        }

        public bool Select(int columnIndex, long key, out long id)
        {
            using (new Lock(Synchronizer))
            {
                var column = (ColumnInt64) GetColumn(columnIndex);
                if (column != null)
                {
                    if (column.Owner.IsCreateIndex)
                    {
                        int index = column.FindIndexByValue(key);
                        if (index != -1 && !m_columns[0].GetBoolean(index))
                        {
                            id = GetRecordIdByIndex(index);
                            return true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Rows; i++)
                            if (column.GetInt64(i) == key && !m_columns[0].GetBoolean(i))
                            {
                                id = GetRecordIdByIndex(i);
                                return true;
                            }
                    }
                }
                id = 0;
                return false;
            }
        }

        public bool SetCell(long recordId, int columnIndex, string value)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.Set(index, value);
                }
            }
            return false;
        }

        public string GetCellString(long recordId, int columnIndex)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.GetString(index);
                }
                // null is returned for an unknown column or id, and also when the cell itself
                // holds null.
                return null;
            }
        }

        /// <summary>
        /// Calls Equals on the stored value; a row holding null is skipped. A
        /// null key never matches.
        /// </summary>
        public long[] Select(int columnIndex, string key)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var result = new List<long>(10);
                    for (int i = 0; i < Rows; i++)
                        if (column.GetString(i) != null && column.GetString(i).Equals(key) && !m_columns[0].GetBoolean(i))
                            result.Add(GetRecordIdByIndex(i));

                    return result.ToArray();
                }
                return new long[0];
            }
        }

        /// <summary>
        /// On the indexed path, key is passed straight to FindIndexByValue, null included; on the
        /// scan path a null key never matches.
        /// </summary>
        public bool Select(int columnIndex, string key, out long id)
        {
            using (new Lock(Synchronizer))
            {
                var column = (ColumnString) GetColumn(columnIndex);
                if (column != null)
                {
                    if (column.Owner.IsCreateIndex)
                    {
                        int index = column.FindIndexByValue(key);
                        if (index != -1 && !m_columns[0].GetBoolean(index))
                        {
                            id = GetRecordIdByIndex(index);
                            return true;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Rows; i++)
                            if (column.GetString(i) != null && column.GetString(i).Equals(key) && !m_columns[0].GetBoolean(i))
                            {
                                id = GetRecordIdByIndex(i);
                                return true;
                            }
                    }
                }
                id = 0;
                return false;
            }
        }

        /// <summary>
        /// The value is passed as object to the column's Set, whose result is returned.
        /// </summary>
        public bool SetCell(long recordId, int columnIndex, object value)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.Set(index, value);
                }
            }
            return false;
        }

        public object GetCellObject(long recordId, int columnIndex)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var index = GetIndexByRecordId(recordId);
                    if (index != -1) return column.GetObject(index);
                }
                // null is returned for an unknown column or id, and for a null cell.
                return null;
            }
        }


        /// <summary>
        /// Calls Equals on the stored object; a null cell is skipped. There
        /// is no indexed path for object keys.
        /// </summary>
        public long[] Select(int columnIndex, object key)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var result = new List<long>(10);
                    for (int i = 0; i < Rows; i++)
                        if (column.GetObject(i) != null && column.GetObject(i).Equals(key) && !m_columns[0].GetBoolean(i))
                            result.Add(GetRecordIdByIndex(i));

                    return result.ToArray();
                }
                return new long[0];
            }
        }

        /// <summary>
        /// Выбирает из указанного столбца ид строки по значению в указанном столбце.
        /// </summary>
        /// <param name="columnIndex">Столбец.</param>
        /// <param name="key">Валидное значение в заданном столбце.</param>
        /// <param name="id">Выбранный ид, если таковой нашелся.</param>
        /// <returns>true, если строка найдена.</returns>
        public bool Select(int columnIndex, object key, out long id)
        {
            // Always a linear scan with no IsCreateIndex check, returning the first live row whose
            // stored object Equals key.
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                    for (int i = 0; i < Rows; i++)
                        if (column.GetObject(i) != null && column.GetObject(i).Equals(key) && !m_columns[0].GetBoolean(i))
                        {
                            id = GetRecordIdByIndex(i);
                            return true;
                        }
                id = 0;
                return false;
            }
        }

        #endregion

        #region public properties and constructor

#pragma warning disable 169
        /// <summary>
        /// Starts true, so a new table reports dirty until IsDirty is set to false.
        /// </summary>
        private bool m_isDirty = true;
        private UndoPolicy _undoPolicy = UndoPolicy.Disabled;
#pragma warning restore 169
        private readonly TableDescription m_owner;
        /// <summary>
        /// Number of positions in every column, soft-deleted rows included.
        /// </summary>
        private int m_rows;
        /// <summary>
        /// Next id AddRow hands out. It only grows, except through NullingNextRowId, or through
        /// ImportData, which copies it from another table.
        /// </summary>
        private long m_nextRecordId;

        /// <summary>
        /// Adds the internal deleted-flag column first, then one column per owner description in
        /// order. Description i therefore ends up at m_columns[i + 1], which is what GetColumn(i)
        /// returns.
        /// </summary>
        public Table(TableDescription owner, UndoPolicy undoPolicy)
        {

            Constraints.CheckNotNull(owner, "owner");
            
            m_owner = owner;
            _undoPolicy = undoPolicy;
            m_columns.Add(
                new ColumnBoolean(this, new ColumnDescription("{05272210-8A25-4be2-9E96-C4CBDA690FC1}", new DataTypeBoolean()), false));
            foreach (ColumnDescription columnDescription in owner.ColumnDescriptions)
                m_columns.Add(columnDescription.CreateColumn(this));

            // m_rows is still 0 here, so this only installs an empty dictionary.
            BuildIndex();
        }

        /// <summary>
        /// Passed to the undo transactions created in InsertColumn and RemoveColumn.
        /// </summary>
        public UndoPolicy UndoPolicy
        {
            get { return _undoPolicy; }
            set { _undoPolicy = value; }
        }

        public Guid Id
        {
            get { return m_owner.Id; }
        }

        public TableDescription Owner
        {
            get { return m_owner; }
        }

        public string Name
        {
            get { return m_owner.Name; }
        }

        /// <summary>
        /// Exposes the live dictionary, not a copy. It maps every record id still stored, deleted
        /// ones included, to its position.
        /// </summary>
        public Dictionary<long, int> Index
        {
            get { return m_index; }
        }

        /// <summary>
        /// The getter reports dirty if any column is dirty or the table flag is set. The setter
        /// clears every column's flag only when given false; setting true changes the table flag
        /// alone.
        /// </summary>
        internal bool IsDirty
        {
            get
            {
                using (new Lock(Synchronizer))
                {
                    foreach (Column column in m_columns)
                        if (column.IsDirty) return true;
                }
                return m_isDirty;
            }
            set
            {
                if (!value)
                    using (new Lock(Synchronizer))
                        foreach (Column column in m_columns)
                            column.IsDirty = value;
                m_isDirty = value;
            }
        }

        /// <summary>
        /// Includes soft-deleted rows; GetRealRowsCount counts only live ones.
        /// </summary>
        public int Rows
        {
            get { return m_rows; }
        }

        public ISynchronizer Synchronizer
        {
            get { return m_owner.Synchronizer; }
        }

        #endregion

        #region public methods

        /// <summary>
        /// The predicate receives a row position, not a record id. It is called only for live rows,
        /// while the table lock is held.
        /// </summary>
        public long[] Select(Predicate<int> predicate)
        {
            using (new Lock(Synchronizer))
            {
                var result = new List<long>(10);
                for (int i = 0; i < Rows; i++)
                    if (!m_columns[0].GetBoolean(i))
                        if (predicate.Invoke(i))
                            result.Add(GetRecordIdByIndex(i));
                return result.ToArray();
            }
        }

        /// <summary>
        /// Mirror of the Guid Select that returns only rows whose deleted flag is set.
        /// </summary>
        public long[] SelectDeleted(int columnIndex, Guid key)
        {
            using (new Lock(Synchronizer))
            {
                Column column = GetColumn(columnIndex);
                if (column != null)
                {
                    var result = new List<long>(10);
                    for (int i = 0; i < Rows; i++)
                        if (column.GetGuid(i) == key && m_columns[0].GetBoolean(i))
                            result.Add(GetRecordIdByIndex(i));

                    return result.ToArray();
                }
                return new long[0];
            }
        }

        /// <summary>
        /// Counts rows whose deleted flag is clear. For example, after three AddRow calls and one
        /// RemoveRow, Rows is 3 and this returns 2.
        /// </summary>
        public int GetRealRowsCount()
        {
            var result = 0;

            using (new Lock(Synchronizer))
            {

                for (int i = 0; i < Rows; i++)
                    if (!m_columns[0].GetBoolean(i))
                        result++;

                return result;
            }
        }

        /// <summary>
        /// Takes a row position, not a record id; a negative position reports false.
        /// </summary>
        public bool IsRowDeleted(int index)
        {
            using (new Lock(Synchronizer))
            {
                return index < 0 ? false : m_columns[0].GetBoolean(index);
            }
        }

        /// <summary>
        /// Appends one cell to every column, the deleted flag included, then writes the new id into
        /// the record id column and maps it. On an empty table the first call returns 0: m_rows
        /// becomes 1, m_nextRecordId goes from 0 to 1, and m_index[0] is set to 0.
        /// </summary>
        public long AddRow()
        {
            using (new Lock(Synchronizer))
            {
                m_isDirty = true;
                m_rows++;
                var recordId = m_nextRecordId++;
                foreach (Column column in m_columns)
                    column.AddCell();
                // m_rows was already incremented, so m_rows - 1 is the newly appended last
                // position.
                m_columns[1].Set(m_rows - 1, recordId);
                m_index[recordId] = m_rows - 1;
                return recordId;
            }
        }

        /// <summary>
        /// Soft delete: the rows stay in every column and in m_index, so the flag can be cleared
        /// again later.
        /// </summary>
        public void RemoveRows(long[] recordIds)
        {
            SetFlagDeleted(recordIds, true);
        }

        public void RemoveRow(long recordId)
        {
            SetFlagDeleted(recordId, true);
        }

        /// <summary>
        /// Clears the deleted flag; an id that is not in m_index is ignored.
        /// </summary>
        public void UndoRemoveRow(long recordId)
        {
            SetFlagDeleted(recordId, false);
        }

        /// <summary>
        /// Truncates all columns to zero rows. m_index is emptied; m_nextRecordId is left untouched.
        /// </summary>
        public void Clear()
        {
            // Because ids keep counting after Clear, the next AddRow continues after the last id
            // issued, unless NullingNextRowId is called first.
            using (new Lock(Synchronizer))
            {
                m_isDirty = true;
                m_rows = 0;
                m_index.Clear();
                foreach (Column column in m_columns)
                    column.ChangeRows(0);
            }
        }

        #endregion

        #region private methods
        
        /// <summary>
        /// Sets the table flag dirty even when the id is unknown. When the id is found, every
        /// column is marked dirty too, not only the flag column.
        /// </summary>
        private void SetFlagDeleted(long recordId, bool flagValue)
        {
            using (new Lock(Synchronizer))
            {
                m_isDirty = true;
                var index = GetIndexByRecordId(recordId);
                if (index != -1)
                {
                    m_columns[0].Set(index, flagValue);
                    foreach (Column column in m_columns)
                        column.IsDirty = true;
                }
            }
        }

        private void SetFlagDeleted(long[] recordIds, bool flagValue)
        {
            using (new Lock(Synchronizer))
            {
                m_isDirty = true;
                // Unknown ids are skipped, and the rest of the array is still processed.
                for (int index = 0; index < recordIds.Length; index++)
                {
                    int columnIndex = GetIndexByRecordId(recordIds[index]);
                    if (columnIndex != -1)
                    {
                        m_columns[0].Set(columnIndex, flagValue);
                        foreach (Column column in m_columns)
                            column.IsDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns -1 for an id not in m_index; each caller checks for -1 before touching a column.
        /// </summary>
        private int GetIndexByRecordId(long recordId)
        {
            int index;
            return m_index.TryGetValue(recordId, out index) ? index : -1;
        }

        /// <summary>
        /// Takes no lock and does no range check of its own; the Select methods call it while
        /// already holding the lock.
        /// </summary>
        public long GetRecordIdByIndex(int index)
        {
            return m_columns[1].GetInt64(index);
        }

        /// <summary>
        /// Rebuilds m_index from the record id column. If two positions held the same id, the later
        /// position wins.
        /// </summary>
        private void BuildIndex()
        {
            m_index = new Dictionary<long, int>(m_rows);
            var recordIdColumn = m_columns[1];
            for (int rowIndex = 0; rowIndex < m_rows; rowIndex++)
                m_index[recordIdColumn.GetInt64(rowIndex)] = rowIndex;
        }

        /// <summary>
        /// Resets id numbering to 0 only when no rows exist, soft-deleted ones included, so new
        /// ids cannot repeat ids still held by rows.
        /// </summary>
        public void NullingNextRowId()
        {
            // m_rows still counts soft-deleted rows, so after removing the last live row nothing
            // is reset, while after Clear the counter goes back to 0.
            using (new Lock(Synchronizer))
                if (m_nextRecordId > 0)
                    if (m_rows == 0)
                        m_nextRecordId = 0;
        }

        #endregion
    }
}
