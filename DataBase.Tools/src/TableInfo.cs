/*
 * Describes a table as its name, its row count and a list of columns, each pairing a column name
 * with a .NET Type. Values are fixed by the constructors and exposed through get-only properties.
 * The column list, though, is stored and returned as the same instance, so its contents can still
 * change.
 */
using System;
using System.Collections.Generic;

namespace DataBase.Tools
{
    /// <summary>
    /// Информация о таблице.
    /// </summary>
    public class TableInfo
    {
        /// <summary>
        /// Name and .NET type of one column, both set once by the constructor.
        /// </summary>
        public class ColumnInfo
        {
            private String _columnName;
            private Type _dataType;

            public ColumnInfo(String columnName, Type dataType)
            {
                _columnName = columnName;
                _dataType = dataType;
            }

            public String ColumnName
            {
                get
                {
                    return _columnName;
                }
            }

            public Type DataType
            {
                get
                {
                    return _dataType;
                }
            }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="columns"></param>
        /// <param name="rowsCount"></param>
        public TableInfo(String tableName, List<ColumnInfo> columns, Int32 rowsCount)
        {
            // Nothing is checked: null names or lists and any row count, including a negative one,
            // are stored as given.
            _tableName = tableName;
            _columns = columns;
            _rowsCount = rowsCount;
        }

        /// <summary>
        /// Название таблицы.
        /// </summary>
        private String _tableName;

        public String TableName
        {
            get
            {
                return _tableName;
            }
        }

        /// <summary>
        /// Количество строк.
        /// </summary>
        private Int32 _rowsCount;

        public Int32 RowsCount
        {
            get
            {
                return _rowsCount;
            }
        }

        /// <summary>
        /// Информация о колонках.
        /// </summary>
        private List<ColumnInfo> _columns;

        /// <summary>
        /// Returns the list passed to the constructor, not a copy.
        /// </summary>
        public List<ColumnInfo> Columns
        {
            get
            {
                return _columns;
            }
        }
    }
}
