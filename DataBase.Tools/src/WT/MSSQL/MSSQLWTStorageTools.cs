/*
 * Formats DateTime values as quoted SQL Server literals in the fixed "yyyyMMdd HH:mm:ss.fff"
 * invariant form and keeps them inside the SqlDateTime range. GetSQLServerTime clamps a value into
 * that range and CheckDateTimeValue only tests it.
 */
using System;
using System.Data.SqlTypes;
using System.Globalization;


namespace DataBase.Tools.WT.MSSQL
{
    class MSSQLWTStorageTools : IWTStorageTools
    {
        const string DateTimeFormat = "yyyyMMdd HH:mm:ss.fff";
        public const int StorageProcedureNotFoundError = 62;
        #region IWTStorageTools Members

        /// <summary>
        /// Clamping comes first, so DateTime.MinValue turns into the SqlDateTime minimum; a time
        /// with 7 milliseconds ends in ".007'".
        /// </summary>
        public string ConvertDateTimeToString(DateTime dateTime)
        {
            dateTime = GetSQLServerTime(dateTime);
            return "'" + dateTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture) + "'";
        }

        #endregion

        /// <summary>
        /// Accepts only the exact unquoted form, so the quotes ConvertDateTimeToString adds make
        /// parsing fail.
        /// </summary>
        public static bool TryParse(object value, out DateTime dateTime)
        {
            return DateTime.TryParseExact(value.ToString(), DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out dateTime);
        }

        public static DateTime GetSQLServerTime(DateTime dateTime)
        {
            DateTime minTime = GetMinTime();
            DateTime maxTime = GetMaxTime();

            return (dateTime < minTime) ? minTime : ((dateTime > maxTime) ? maxTime : dateTime);
        }

        public static bool CheckDateTimeValue(DateTime value)
        {
            return GetMinTime() <= value && value <= GetMaxTime();
        }

        public static DateTime GetMinTime() { return SqlDateTime.MinValue.Value; }
        public static DateTime GetMaxTime() { return SqlDateTime.MaxValue.Value; }
    }
}
