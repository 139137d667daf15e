using System;

namespace DataBase.Tools.Data
{
    /// <summary>
    /// Описание колонки: имя и тип данных.
    /// </summary>
    public class ColumnInfo
    {
        public ColumnInfo(String columnName, Type dataType)
        {
            Name = columnName;
            DataType = dataType;
        }

        public String Name { get; private set; }

        public Type DataType { get; private set; }
    }
}
