using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace DataBase.Tools.Data
{
    /// <summary>
    /// Описание таблицы
    /// </summary>
    public class TableInfo
    {
        /// <summary>
        /// Наименование таблицы
        /// </summary>
        public string Name { get; private set; }
        
        /// <summary>
        /// Количество строк в таблице
        /// </summary>
        public int RowsCount { get; private set; }

        /// <summary>
        /// Описание колонок
        /// </summary>
        public List<ColumnInfo> Columns { get; private set; }
        
        #region constructor

        /// <summary>
        /// Columns must not be null, but tableName is stored unchecked and may be null or empty.
        /// </summary>
        public TableInfo(string tableName, List<ColumnInfo> columns, int rowsCount)
        {
            Constraints.CheckNotNull(columns, "columns");
            
            Name = tableName;
            // The list is stored by reference; the private setter stops reassignment, not changes
            // to the list's contents.
            Columns = columns;
            RowsCount = rowsCount;
        }

        #endregion
    }
}
