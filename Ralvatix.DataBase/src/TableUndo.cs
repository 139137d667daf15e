/*
 * Produces change snapshots of the table's columns and inserts or removes user columns. Column
 * changes are wrapped in undo transactions built from the table's UndoPolicy.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ralvatix.DataBase.ColumnTypes;
using Ralvatix.DataBase.Resources;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.DataBase
{
    public partial class Table
    {
        #region Undo

        /// <summary>
        /// MemberwiseClone shares m_index, m_owner and other reference fields with this table. Only
        /// m_columns is replaced, using each column's CloneChanges given the deleted-flag strip.
        /// The clone's row count is its own flag strip length, and only this table's flag is
        /// cleared, not the columns' flags.
        /// </summary>
        internal Table CloneChanges()
        {
            var result = (Table) MemberwiseClone();
            var strip = ((ColumnBoolean) m_columns[0]);
            result.m_columns = new List<Column>(m_columns.Count);
            result.m_columns.Add(m_columns[0].CloneChanges(strip.Strip));
            for (int i = 1; i < m_columns.Count; i++)
            {
                Column column = m_columns[i];
                result.m_columns.Add(column.CloneChanges(strip.Strip));
            }
            result.m_rows = ((ColumnBoolean) result.m_columns[0]).Strip.Count;
            m_isDirty = false;
            return result;
        }

        #endregion

        #region Column

        /// <summary>
        /// index is a user column index, so the column goes to m_columns[index + 1]. If that slot
        /// already holds a column with the same Id, nothing happens. A null transaction still lets
        /// the insert happen, with no undo record.
        /// </summary>
        internal void InsertColumn(ColumnDescription item, int index)
        {
            using (new Lock(Synchronizer))
            {
                if (index + 1 < m_columns.Count)
                    if (m_columns[index + 1].Id == item.Id)
                        return; // column is exist

                var column = item.CreateColumn(this);
                using (
                    Transaction transaction = ColumnCollectionCommand<Column>.CreateTransaction(UndoPolicy, Strings.ColumnAdded,
                        m_columns, index, column, CollectionChangeAction.Add))
                {
                    m_columns.Insert(index + 1, column);
                    if (transaction != null) transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Out-of-range user indexes are ignored. The transaction is built before the removal and
        /// committed after it.
        /// </summary>
        internal void RemoveColumn(int index)
        {
            using (new Lock(Synchronizer))
            {
                if (index + 1 >= m_columns.Count) return;

                Column column = m_columns[index + 1];
                using (
                    Transaction transaction = ColumnCollectionCommand<Column>.CreateTransaction(UndoPolicy, Strings.ColumnRemoved,
                        m_columns, index, column, CollectionChangeAction.Remove))
                {
                    m_columns.RemoveAt(index + 1);
                    if (transaction != null) transaction.Commit();
                }
            }
        }

        #endregion
    }
}
