using System;
using System.Data;
using System.Web.UI.WebControls;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    /// <summary>
    /// The class contains helper methods for the data table with alarms.
    /// </summary>
    public static class AlarmDataTableHelper
    {
        /// <summary>
        /// The method replaces the values of the AlarmType column with paths to the alarm type images.
        /// </summary>
        /// <param name="table">Table with information about the alarms.</param>
        /// <returns>The same table with image paths in the AlarmType column.</returns>
        public static DataTable AddImageColumn(DataTable table)
        {
            // The table is changed in place and also returned.
            if (table == null)
                throw new ArgumentNullException("table");

            int indexOfAlarmTypeColumn;

            if (!table.Columns.Contains("AlarmType"))
            {
                throw new ArgumentException("Table must consists column with name AlarmType");
            }
            else
            {
                // The index is looked up once so each row access skips the name lookup.
                indexOfAlarmTypeColumn = table.Columns.IndexOf("AlarmType");
            }

            foreach (DataRow row in table.Rows)
            {
                // The column must hold strings, because each type name is replaced with an image
                // path in the same column.
                row[indexOfAlarmTypeColumn] = GetImageByNameType(row[indexOfAlarmTypeColumn].ToString());
            }

            return table;
        }

        private static object GetImageByNameType(string alarmType)
        {
            switch (alarmType)
            {
                case "ActiveAckedAlarm": return "Images/AckCondition.ico";
                case "ActiveAlarm": return "Images/ActiveAlarm.ico";
                case "InactiveAlarm": return "Images/Alarm.ico";
                // Unknown types and DBNull, whose ToString is empty, both become an empty path.
                default: return string.Empty;
            }
        }
        /// <summary>
        /// Gets a header of the column with the specified name.
        /// </summary>
        /// <param name="table">Table with filtered information about the alarms.</param>
        /// <param name="cell">Cell of the table header.</param>
        /// <returns>Header of the column or an empty string.</returns>
        public static string GetColumnHeader(TableCell cell, DataTable table)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            if (cell == null)
                throw new ArgumentNullException("cell");

            // The header cell's text is used as the column name; if it does not match a column, an
            // empty string is returned.
            var column = table.Columns[cell.Text];

            if (column != null)
            {
                return column.Caption;
            }

            return string.Empty;
        }
    }
}
