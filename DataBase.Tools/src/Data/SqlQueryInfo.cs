using System.Collections.Generic;

namespace DataBase.Tools.Data
{
    /// <summary>
    /// Describes a SELECT on one table with a single condition and ordering. AllColumns true means
    /// every column is selected and ColumnsNames is not used.
    /// </summary>
    public sealed class SqlQueryInfo
    {
        #region public ctors

        /// <summary>
        /// The default uses empty strings and an empty list rather than nulls, so consumers can
        /// read the properties without null checks.
        /// </summary>
        public SqlQueryInfo()
            : this(string.Empty, false, new List<string>(), string.Empty, ConditionType.Smaller, string.Empty, string.Empty)
        {
        }

        #endregion

        #region public properties

        /// <summary>
        /// Имя таблицы.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Вся ли таблица.
        /// </summary>
        public bool AllColumns { get; set; }

        /// <summary>
        /// Имена колонок.
        /// </summary>
        public List<string> ColumnsNames { get; set; }

        /// <summary>
        /// Наименование столбца для условия.
        /// </summary>
        public string ContitionColumnName { get; set; }

        /// <summary>
        /// Тип условия.
        /// </summary>
        public ConditionType ConditionOperation { get; set; }

        /// <summary>
        /// Значение условия.
        /// </summary>
        public string ConditionValue { get; set; }

        /// <summary>
        /// Строка для OrderBy.
        /// </summary>
        public string OrderBy { get; set; }

        #endregion
        #region constructor

        /// <summary>
        /// Информация по запросу на Select * из таблицы с упорядочиванием.
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="contitionColumnName">Имя колонки по которой идет условие</param>
        /// <param name="conditionOperation">Тип условия</param>
        /// <param name="conditionValue">Значение условия</param>
        /// <param name="orderBy">Сортировка. Имя колонки</param>
        public SqlQueryInfo(string tableName, string contitionColumnName, ConditionType conditionOperation,
            string conditionValue, string orderBy)
            : this(tableName, true,new List<string>(), contitionColumnName, conditionOperation, conditionValue, orderBy)
        {
        }

        /// <summary>
        /// Информация по запросу на Select из таблицы указанных колонок с упорядочиванием
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="columnsNames">Имена колонок</param>
        /// <param name="contitionColumnName">Имя колонки по которой идет условие</param>
        /// <param name="conditionOperation">Тип условия</param>
        /// <param name="conditionValue">Значение условия</param>
        /// <param name="orderBy">Сортировка. Имя колонки</param>
        public SqlQueryInfo(string tableName, List<string> columnsNames, string contitionColumnName, ConditionType conditionOperation,
            string conditionValue, string orderBy)
            : this(tableName, false, columnsNames, contitionColumnName, conditionOperation, conditionValue, orderBy)
        {
        }
        /// <summary>
        /// Информация по запросу на Select из таблицы указанных колонок с упорядочиванием. При allColumns = false перечислять нужно все столбцы таблицы
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="allColumns">Вся ли таблица</param>
        /// <param name="columnsNames">Имена колонок</param>
        /// <param name="contitionColumnName">Имя колонки по которой идет условие</param>
        /// <param name="conditionOperation">Тип условия</param>
        /// <param name="conditionValue">Значение условия</param>
        /// <param name="orderBy">Сортировка. Имя колонки</param>
        public SqlQueryInfo(string tableName, bool allColumns, List<string> columnsNames, string contitionColumnName, 
            ConditionType conditionOperation, string conditionValue, string orderBy)
        {
            Name = tableName;
            AllColumns = allColumns;
            // The list is stored as given, so later changes by the caller show up in this
            // instance.
            ColumnsNames = columnsNames;
            ContitionColumnName = contitionColumnName;
            ConditionOperation = conditionOperation;
            ConditionValue = conditionValue;
            OrderBy = orderBy;
        }

        #endregion
    }
}
