/*
 * Tests for how AlarmTableHelper keeps an alarm table and its selection table in step. The steps
 * covered are marking, merging after a refresh, unmarking and selecting everything. A selection
 * row matches an alarm by project item name together with alarm index. Tables that lack a needed
 * column are refused with ArgumentException.
 */
using System;
using System.Data;
using Ralvatix.SCADA.WebControl.Lib.Alarms;
using Xunit;

namespace Ralvatix.Tests.WebControlLib
{
    // The active-alarms page keeps the active table and the selection table in step through AlarmTableHelper.
    public class AlarmTableHelperTests
    {
        /// <summary>
        /// The arguments alternate between item name and alarm index, so an odd count would overrun
        /// the array on the last pair.
        /// </summary>
        private static DataTable Alarms(params object[] pairs)
        {
            DataTable table = AlarmTableHelper.CreateAlarmTable();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                DataRow row = table.NewRow();
                row[AlarmTableHelper.ProjectItemNameColumnName] = pairs[i];
                row[AlarmTableHelper.AlarmIndexColumnName] = pairs[i + 1];
                table.Rows.Add(row);
            }
            return table;
        }

        [Fact]
        public void MarkMergeAndSelectAll()
        {
            DataTable alarms = Alarms("Boiler", 1, "Pump", 2);
            DataTable selected = AlarmTableHelper.CreateSelectedTable();
            // CreateAlarmTable numbers the Key column by row order, starting from 0. The Mark
            // column starts false and has the caption "Selected".
            Assert.Equal(new object[] { 0, 1 }, new[] { alarms.Rows[0]["Key"], alarms.Rows[1]["Key"] });
            Assert.Equal(false, alarms.Rows[0][AlarmTableHelper.MarkColumnName]);
            Assert.Equal("Selected", alarms.Columns[AlarmTableHelper.MarkColumnName].Caption);

            AlarmTableHelper.UpdateMark(alarms, selected, 1, true);
            // Marking the same row twice still leaves a single selection row.
            AlarmTableHelper.UpdateMark(alarms, selected, 1, true);
            Assert.Single(selected.Rows);
            Assert.Equal("Pump", selected.Rows[0][AlarmTableHelper.ProjectItemNameColumnName]);
            Assert.Equal(true, alarms.Rows[1][AlarmTableHelper.MarkColumnName]);

            // After a refresh the alarm "Pump" 2 is still active, "Valve" 9 is gone.
            DataRow stale = selected.NewRow();
            stale[AlarmTableHelper.ProjectItemNameColumnName] = "Valve";
            stale[AlarmTableHelper.AlarmIndexColumnName] = 9;
            selected.Rows.Add(stale);
            DataTable refreshed = Alarms("Pump", 2, "Boiler", 1);
            // MergeTables removes selection rows whose alarm is missing from the refreshed table,
            // here Valve 9. It also sets Mark on refreshed rows that are still selected, here Pump
            // 2 at row 0.
            AlarmTableHelper.MergeTables(selected, refreshed);
            Assert.Single(selected.Rows);
            Assert.Equal(true, refreshed.Rows[0][AlarmTableHelper.MarkColumnName]);
            Assert.Equal(false, refreshed.Rows[1][AlarmTableHelper.MarkColumnName]);

            // Unmarking a row removes its entry from the selection and clears its Mark.
            AlarmTableHelper.UpdateMark(refreshed, selected, 0, false);
            Assert.Empty(selected.Rows);
            Assert.Equal(false, refreshed.Rows[0][AlarmTableHelper.MarkColumnName]);

            AlarmTableHelper.CreateSelectedAllAlarms(refreshed, selected);
            Assert.Equal(2, selected.Rows.Count);
            // CreateSelectedAllAlarms copies the rows in table order, so row 1 of the selection is
            // Boiler, with index 1.
            Assert.Equal(1, selected.Rows[1][AlarmTableHelper.AlarmIndexColumnName]);
        }

        [Fact]
        public void TableWithoutNeededColumnIsRefused()
        {
            DataTable alarms = Alarms("Boiler", 1);
            DataTable notSelection = new DataTable();
            notSelection.Columns.Add(AlarmTableHelper.ProjectItemNameColumnName, typeof(string));

            // MergeTables checks the selection table's columns first, and the exception message
            // names the missing column.
            var error = Assert.Throws<ArgumentException>(() => AlarmTableHelper.MergeTables(notSelection, alarms));
            Assert.Equal("The table must have the column AlarmIndex", error.Message);

            // An index outside the table is ignored before any check.
            AlarmTableHelper.UpdateMark(alarms, notSelection, -1, true);
            AlarmTableHelper.UpdateMark(alarms, notSelection, 5, true);
            // Index 0 is inside the table, so the column check runs and refuses the selection
            // table that has no AlarmIndex column.
            Assert.Throws<ArgumentException>(() => AlarmTableHelper.UpdateMark(alarms, notSelection, 0, true));
        }
    }
}
