/*
 * Holds the parts of a select query as plain data: the table name, either all columns or a named
 * column list, one condition made of a column name, a comparison kind and a value kept as a
 * string, and a sort column. Nothing here builds SQL text. The three constructors differ only in
 * how they set the column choice, and every property reads and writes its field with no checks, so
 * AllColumns and ColumnsNames can be set to disagree.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Utilities;

namespace DataBase.Tools
{
    public class SqlQueryInfo
    {
        //Название таблицы
        private String _tableName;
        
        /// <summary>
        /// Only the constructor that takes no column list sets this true; the default and
        /// column-list constructors leave it false.
        /// </summary>
        private Boolean _allColumns;
        //Имена колонок
        private List<String> _columnsNames;
        
        
        //Имя колнки-условия
        private String _contitionColumnName;

        /// <summary>
        /// Comparison kind for the condition; Smaller is the first member and so also the enum's
        /// default value.
        /// </summary>
        public enum ConditionType
        {
            Smaller,
            Larger,
            SmallerOrEqual,
            LargerOrEqual,
            Equal,
            NotEqual
        }
        //Значение условия
        private ConditionType _conditionOperation;
        //Значение-параметр для операции
        private String _conditionValue;
        
        //Колнка для сортировки
        private String _orderBy;

        /// <summary>
        /// Strings start empty, not null, and AllColumns is false with no column list, so a default
        /// instance selects neither all columns nor named ones until a property is set.
        /// </summary>
        public SqlQueryInfo()
        {
            _tableName = String.Empty;
            _columnsNames = null;
            _allColumns = false;
            _contitionColumnName = String.Empty;
            _conditionOperation = ConditionType.Smaller;
            _conditionValue = String.Empty;
            _orderBy = String.Empty;
        }

        /// <summary>
        /// For an all-columns query the column list stays null, so readers should check AllColumns
        /// before using ColumnsNames.
        /// </summary>
        public SqlQueryInfo(String tableName,
            String contitionColumnName,
            ConditionType conditionOperation,
            String conditionValue,
            String orderBy)
        {
            _tableName = tableName;
            _columnsNames = null;
            _allColumns = true;
            _contitionColumnName = contitionColumnName;
            _conditionOperation = conditionOperation;
            _conditionValue = conditionValue;
            _orderBy = orderBy;
        }

        /// <summary>
        /// The caller's list is stored by reference, not copied, so later changes to it show up in
        /// ColumnsNames.
        /// </summary>
        public SqlQueryInfo(String tableName,
            List<String> columnsNames,
            String contitionColumnName,
            ConditionType conditionOperation,
            String conditionValue,
            String orderBy)
        {
            _tableName = tableName;
            _columnsNames = columnsNames;
            _allColumns = false;
            _contitionColumnName = contitionColumnName;
            _conditionOperation = conditionOperation;
            _conditionValue = conditionValue;
            _orderBy = orderBy;
        }

        public String TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                _tableName = value;
            }
        }

        public Boolean AllColumns
        {
            get
            {
                return _allColumns;
            }
            set
            {
                _allColumns = value;
            }
        }

        /// <summary>
        /// Returns the stored list itself, which is null unless the column-list constructor or this
        /// setter supplied one.
        /// </summary>
        public List<String> ColumnsNames
        {
            get
            {
                return _columnsNames;
            }
            set
            {
                _columnsNames = value;
            }
        }

        public String ContitionColumnName
        {
            get
            {
                return _contitionColumnName;
            }
            set
            {
                _contitionColumnName = value;
            }
        }

        public SqlQueryInfo.ConditionType ConditionOperation
        {
            get
            {
                return _conditionOperation;
            }
            set
            {
                _conditionOperation = value;
            }
        }

        /// <summary>
        /// Kept as text whatever the condition column's type.
        /// </summary>
        public String ConditionValue
        {
            get
            {
                return _conditionValue;
            }
            set
            {
                _conditionValue = value;
            }
        }

        public String OrderBy
        {
            get
            {
                return _orderBy;
            }
            set
            {
                _orderBy = value;
            }
        }
    }
}
