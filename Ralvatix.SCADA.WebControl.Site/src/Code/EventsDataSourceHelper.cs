/*
 * Turns a sequence of filter settings into an EventsFilters DataTable with a boolean Checked
 * column and a string Name column, one row per setting.
 */
using System.Collections.Generic;
using Ralvatix.SCADA.WebControl.Lib.Events;
using System.Data;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
    public static class EventsDataSourceHelper
    {
        /// <summary>
        /// An empty sequence gives a table with both columns and no rows. AcceptChanges marks the
        /// loaded rows Unchanged, so later edits can be told apart by their row state.
        /// </summary>
        public static DataTable GetFiltersTable(IEnumerable<FilterSettings> filterSettings)
        {
            var table = CreateTable();
            foreach (FilterSettings filterSetting in filterSettings)
            {
                LoadRow(table, filterSetting);
            }

            table.AcceptChanges();

            return table;
        }

        /// <summary>
        /// Only Name is set; Checked is left as DBNull.
        /// </summary>
        private static void LoadRow(DataTable table, FilterSettings filterSettings)
        {
            var row = table.NewRow();

            row[EventsFiltersNameKey] = filterSettings.Name;

            table.Rows.Add(row);
        }

        public const string EventsFiltersTableName = "EventsFilters";
        public const string EventsFiltersCheckedKey = "Checked";
        public const string EventsFiltersNameKey = "Name";

        private static DataTable CreateTable()
        {
            var table = new DataTable(EventsFiltersTableName) { Columns = 
                { 
                    new DataColumn(EventsFiltersCheckedKey, typeof(bool)),
                    new DataColumn(EventsFiltersNameKey, typeof(string)),        
                }};

            table.AcceptChanges();

            return table;
        }
    }
}
