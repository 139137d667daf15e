#region

using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using Ralvatix.DataBase.ColumnTypes;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.DataBase.Resources;

#endregion

namespace Ralvatix.DataBase
{
    public partial class Table : IEnumerable<long>
    {
        #region IEnumerable<long>

        /// <summary>
        /// Yields the record ids of live rows. It reads the strips directly, without taking the
        /// lock.
        /// </summary>
        public IEnumerator<long> GetEnumerator()
        {
            var deleteStates = (ColumnBoolean) m_columns[0];
            var recordIdColumn = (ColumnInt64) m_columns[1];
            for (int i = 0; i < deleteStates.Strip.Count; i++)
                if (!deleteStates.Strip[i]) yield return recordIdColumn.Strip[i];
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            var deleteStates = (ColumnBoolean) m_columns[0];
            var recordIdColumn = (ColumnInt64) m_columns[1];
            for (int i = 0; i < deleteStates.Strip.Count; i++)
                if (!deleteStates.Strip[i]) yield return recordIdColumn.Strip[i];
        }

        #endregion

        #region fields and constructors

        internal IList<Column> m_columns = new List<Column>();

        #endregion

        #region public methods

        /// <summary>
        /// User column index i maps to m_columns[i + 1]. Out of range gives null, not an exception.
        /// </summary>
        public Column GetColumn(int columnIndex)
        {
            using (new Lock(Synchronizer))
            {
                // В массиве все колонки на одну больше колонок пользователя, 
                // так как первой колонкой внутреней для таблицы и недоступной пользователю, 
                // является колонка "Удален", помечающая удаленные строки.
                if (columnIndex >= 0 && columnIndex + 1 < m_columns.Count)
                    return m_columns[columnIndex + 1];
                return null;
            }
        }

        /// <summary>
        /// Assumes both tables have the same column layout in the same order, and does not check
        /// it. m_nextRecordId is copied as well.
        /// </summary>
        public void ImportData(Table sourceTable)
        {
            for (int i = 0; i < m_columns.Count; i++)
                m_columns[i].ImportData(sourceTable.m_columns[i]);
            m_rows = sourceTable.m_rows;
            m_nextRecordId = sourceTable.m_nextRecordId;
            BuildIndex();
        }

        #endregion       
    }
}
