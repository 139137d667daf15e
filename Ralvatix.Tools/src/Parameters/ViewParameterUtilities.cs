namespace Ralvatix.Tools.Parameters
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Linq;

    using Ralvatix.Tools.Resources;
    using Ralvatix.Tools.Utilities;

    /// <summary>
    /// Утилитный класс для view параметров.
    /// </summary>
    public static class ViewParameterUtilities
    {
        /// <summary>
        /// Возвращает строковое представление типа данных.
        /// </summary>
        /// <param name="dataType">Тип данных.</param>
        /// <returns>Строковое представление типа данных.</returns>
        public static string DataTypeAsTypeToString(Type dataType)
        {
            // These names must match the cases in DataTypeAsStringToType exactly, or a type saved
            // as text will not read back.
            if (dataType == typeof(Boolean))
            {
                return "Boolean";
            }
            else if (dataType == typeof(DateTime))
            {
                return "DateTime";
            }
            else if (dataType == typeof(Int32))
            {
                return "Integer";
            }
            else if (dataType == typeof(float))
            {
                return "Float";
            }
            else if (dataType == typeof(String))
            {
                return "String";
            }
            else
            {
                // Any type outside the five supported ones, double included, is rejected here.
                throw new Exception(Strings.InvalidParameterType);
            }
        }
        /// <summary>
        /// Возвращает тип данных в соответствии с его строковым представлением.
        /// </summary>
        /// <param name="dataType">Строковое представление типа данных.</param>
        /// <returns>Тип данных.</returns>
        public static Type DataTypeAsStringToType(string dataType)
        {
            // Matching is exact and case-sensitive; "integer" or a null string falls to the
            // exception.
            switch (dataType)
            {
                case "Boolean": return typeof(Boolean);
                case "DateTime": return typeof(DateTime);
                case "Integer": return typeof(Int32);
                case "Float": return typeof(float);
                case "String": return typeof(String);
                default: throw new Exception(Strings.InvalidParameterType);
            }
        }

        /// <summary>
        /// Возвращает локализованное строковое представление типа данных.
        /// </summary>
        /// <param name="dataType">Тип данных.</param>
        /// <returns>Локализованное строковое представление типа данных.</returns>
        public static string DataTypeAsTypeToLocalString(Type dataType)
        {
            // Gives the localized label for display only; the text from DataTypeAsTypeToString is
            // the one that round-trips.
            if (dataType == typeof(Boolean))
            {
                return Strings.BooleanParameter;
            }
            else if (dataType == typeof(DateTime))
            {
                return Strings.DateTimeParameter;
            }
            else if (dataType == typeof(Int32))
            {
                return Strings.IntegerParameter;
            }
            else if (dataType == typeof(float))
            {
                return Strings.FloatParameter;
            }
            else if (dataType == typeof(String))
            {
                return Strings.StringParameter;
            }
            else
            {
                throw new Exception(Strings.InvalidParameterType);
            }
        }

        /// <summary>
        /// Конвертирует значение к указанному типу данных.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="type">Тип данных.</param>
        /// <returns>Сконвертированное значение.</returns>
        public static object ConvertToType(object value, Type type)
        {
            return ConvertToType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Конвертирует значение к указанному типу данных.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="type">Тип данных.</param>
        /// <param name="culture"><see cref="IFormatProvider"/>.</param>
        /// <returns>Сконвертированное значение.</returns>
        public static object ConvertToType(object value, Type type, CultureInfo culture)
        {
            // Null becomes the type's default value, not null, so callers always get something of
            // the requested kind.
            if (value == null)
            {
                return ViewParameter.CreateNewDefaultValue(type);
            }

            // The check is written as value type assignable from target type; for the sealed
            // primitives used here this means the exact type, e.g. an int passed for Int32 comes
            // back as it is.
            if (value.GetType().IsAssignableFrom(type))
            {
                return value;
            }

            var converter = TypeDescriptor.GetConverter(type);

            // The culture parameter is passed to the converter, so parsing from a string uses
            // the given culture. A value with no converter path falls back to
            // the default, not to an exception; a failing ConvertFrom still throws.
            if ((converter != null) && converter.CanConvertFrom(value.GetType()))
            {
                return converter.ConvertFrom(null, culture, value);
            }

            return ViewParameter.CreateNewDefaultValue(type);
        }

        /// <summary>
        /// Конвертирует строковое значение в значения указанного типа.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="type">Тип данных.</param>
        /// <returns>Сконвертированное значение.</returns>
        public static object ConvertToValue(string value, Type type)
        {
            return ConvertToValue(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Конвертирует строковое значение в значения указанного типа.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="type">Тип данных.</param>
        /// <param name="culture"><see cref="IFormatProvider"/>.</param>
        /// <returns>Сконвертированное значение.</returns>
        public static object ConvertToValue(string value, Type type, CultureInfo culture)
        {
            // Null and empty text both give null here, unlike ConvertToType, which gives a default
            // value.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            var converter = TypeDescriptor.GetConverter(type);

            return ((converter != null) && converter.CanConvertFrom(typeof(string)))
                ? converter.ConvertFromString(null, culture, value)
                : null;
        }

        /// <summary>
        /// Конвертирует <see cref="DataTable"/> в <see cref="String"/>.
        /// </summary>
        /// <param name="resString">Выходная строка.</param>
        /// <param name="table">Таблица.</param>
        /// <param name="columnName">Имя столбца.</param>
        public static void ResultDataTableToString(out string resString, DataTable table, string columnName)
        {
            // The string starts empty, so a null table or a missing column yields "" rather than
            // null.
            resString = string.Empty;
            if ((table != null) && table.Columns.Contains(columnName))
            {
                // Rows are joined with ';' and the trailing separator is trimmed, e.g. rows 1,2,3
                // give "1;2;3". A value that itself contains ';' cannot be told apart after
                // joining.
                resString = table.Rows.Cast<DataRow>().Aggregate(
                    resString,
                    (current, row) => current + row[columnName] + ";");
                resString = resString.TrimEnd(';');
            }
        }

        /// <summary>
        /// Конвертирует <see cref="DataTable"/> в <see cref="String"/>.
        /// </summary>
        /// <param name="result">Выходной массив строк.</param>
        /// <param name="table">Таблица.</param>
        /// <param name="columnName">Имя столбца.</param>
        public static void ResultDataTableToString(out string[] result, DataTable table, string columnName)
        {
            var forResult = new System.Collections.Generic.List<string>();

            // A null table gives a null array, while a missing column gives an empty array;
            // callers see two different results.
            if (table != null)
            {
                if (table.Columns.Contains(columnName))
                {
                    forResult.AddRange(
                        table.Rows.Cast<DataRow>().Select(
                            row => row[columnName].ToString()));
                }

                result = forResult.ToArray();
            }
            else
            {
                result = null;
            }
        }

        /// <summary>
        /// Конвертирует таблицу из UTC время в локальное для отображения пользователю.
        /// </summary>
        /// <param name="valueTable">Таблица c UTC временем.</param>
        /// <param name="columnName">Имя столбца таблицы.</param>
        /// <returns>Таблица с конвертированными значениями.</returns>
        public static DataTable ConvertDataTableWithDataTimeValueToUI(DataTable valueTable, string columnName)
        {
            // Works on a copy so the caller's table keeps its UTC values.
            var tableClone = valueTable.Copy();
            // An empty table or a missing column returns the untouched copy.
            if ((tableClone.Rows != null) && (tableClone.Rows.Count > 0) && tableClone.Columns.Contains(columnName))
            {
                foreach (DataRow row in tableClone.Rows)
                {
                    // Any row that is not a DateTime, DBNull included, drops the partial work and
                    // returns the original table unchanged.
                    if (row[columnName].GetType() == typeof(DateTime))
                    {
                        // Times read as UTC are shifted by the current machine's time zone and its
                        // rules for daylight saving.
                        row[columnName] = TimeZone.CurrentTimeZone.ToLocalTime((DateTime)row[columnName]);
                    }
                    else
                    {
                        return valueTable;
                    }
                }
            }

            return tableClone;
        }

        /// <summary>
        /// Конвертирует UTC время в локальное для отображения пользователю.
        /// </summary>
        /// <param name="value">Значение с UTC временем.</param>
        /// <returns>Конвертированное значение.</returns>
        public static object ConvertValueToUI(object value)
        {
            // Only DateTime values are shifted; every other value passes through unchanged.
            if (value is DateTime)
            {
                return TimeZone.CurrentTimeZone.ToLocalTime((DateTime)value);
            }

            return value;
        }

        /// <summary>
        /// Конвертирует локальное время в UTC.
        /// </summary>
        /// <param name="value">Значение с локальным временем.</param>
        /// <returns>Конвертированное значение.</returns>
        public static object ConvertValueFromUI(object value)
        {
            if (value is DateTime)
            {
                // The inverse of ConvertValueToUI, used to store what the user entered back as
                // UTC.
                return TimeZone.CurrentTimeZone.ToUniversalTime((DateTime)value);
            }

            return value;
        }

        /// <summary>
        /// Конвертирует значение в <see cref="String"/>.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="type">Тип конвертирования.</param>
        /// <param name="culture"><see cref="IFormatProvider"/>.</param>
        /// <returns>Строковое представление значения.</returns>
        public static string[] ConvertToArrayString(object value, Type type, CultureInfo culture)
        {
            string[] resArray;

            // Tables are read from their fixed "Value" column and shifted to local time first, so
            // each row becomes one string.
            if (value is System.Data.DataTable)
            {
                var dataTable = value as System.Data.DataTable;
                dataTable = ViewParameterUtilities.ConvertDataTableWithDataTimeValueToUI(dataTable, "Value");
                ResultDataTableToString(out resArray, dataTable, "Value");
            }
            else
            {
                // A single value always gives a one-element array, even when the string is empty.
                var str = ConvertToString(value, type, culture);
                resArray = new string[1];
                resArray[0] = str;
            }

            return resArray;
        }

        /// <summary>
        /// Конвертирует значение в <see cref="String"/>.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="type">Тип конвертирования.</param>
        /// <returns>Строковое представление значения.</returns>
        public static string ConvertToString(object value, Type type)
        {
            return ConvertToString(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Конвертирует значение в <see cref="String"/>.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="type">Тип конвертирования.</param>
        /// <param name="culture"><see cref="IFormatProvider"/>.</param>
        /// <returns>Строковое представление значения.</returns>
        public static string ConvertToString(object value, Type type, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // DateTime values are shifted with DateTime.ToLocalTime, which leaves a value already
            // marked local unchanged, and then formatted with the given culture instead of going
            // through the converter.
            if (value is DateTime)
            {
                var dateTime = (DateTime)value;
                dateTime = dateTime.ToLocalTime();
                return dateTime.ToString(culture);
            }

            // Other values use the converter for the type passed in, not the runtime type of the
            // value; if it cannot produce text, the result is empty.
            var converter = TypeDescriptor.GetConverter(type);

            return ((converter != null) && converter.CanConvertTo(typeof(string)))
                ? converter.ConvertToString(null, culture, value)
                : string.Empty;
        }
    }
}
