using System;
using System.Globalization;

namespace DataBase.Tools.WT.Oracle
{
    /// <summary>
    /// Средства хранилища WT на Oracle: дата в тексте запроса.
    /// </summary>
    internal class OracleWTStorageTools : IWTStorageTools
    {
        public string ConvertDateTimeToString(DateTime dateTime)
        {
            return "TO_DATE('" + dateTime.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "', 'DD.MM.YYYY HH24:MI:SS')";
        }
    }
}
