/*
 * Tests for the event-journal helpers. They check the table layout with its two colour columns and
 * reading those colours back from a row view. They also check looking up filters by name, and that
 * the equality and hash of filter conditions depend on their values and order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using Ralvatix.SCADA.WebControl.Lib.Events;
using Xunit;

namespace Ralvatix.Tests.WebControlLib
{
    // The event journal page builds its table, finds filters by name and compares filter conditions.
    public class EventsTests
    {
        [Fact]
        public void EventTableKeepsRowColours()
        {
            // CreateTable puts the back-colour and fore-colour columns first, then adds each given
            // name as a string column.
            DataTable table = EventDataTableHelper.CreateTable(new[] { "Time", "Message" });
            Assert.Equal(new[] { EventDataTableHelper.BackcolorColumnName, EventDataTableHelper.ForeColorColumnName, "Time", "Message" },
                new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName, table.Columns[2].ColumnName, table.Columns[3].ColumnName });
            Assert.Equal(typeof(string), table.Columns["Time"].DataType);

            // Colours are stored as ARGB integers. The Get methods rebuild a Color from the row
            // view.
            table.Rows.Add(Color.Red.ToArgb(), Color.White.ToArgb(), "12:00", "Pump stopped");
            DataRowView view = table.DefaultView[0];
            Assert.Equal(Color.Red.ToArgb(), EventDataTableHelper.GetRowBackColor(view).ToArgb());
            Assert.Equal(Color.White.ToArgb(), EventDataTableHelper.GetRowForeColor(view).ToArgb());
        }

        [Fact]
        public void FiltersAreFoundByNameAndCompared()
        {
            var first = new EventFilterDescriptor { Name = "Alarms", Description = "first" };
            var second = new EventFilterDescriptor { Name = "Alarms", Description = "second" };
            var filters = new List<EventFilterDescriptor> { new EventFilterDescriptor { Name = "All" }, first, second };
            // When names repeat, the first match wins. The lookup is case-sensitive, so "alarms"
            // finds nothing.
            Assert.Same(first, filters.FindDescriptor("Alarms"));
            Assert.Null(filters.FindDescriptor("alarms"));
            Assert.Throws<ArgumentNullException>(() => filters.FindDescriptor(null));
            // A null name and an empty name are refused with different exception types.
            Assert.Throws<ArgumentOutOfRangeException>(() => filters.FindDescriptor(string.Empty));

            var from = new DateTime(2020, 1, 2, 3, 4, 5);
            var a = new EventFilterConditionDescriptorFromTimeCount(from, 50) { Enable = true };
            var b = new EventFilterConditionDescriptorFromTimeCount(from, 50, true) { Enable = true };
            // The optional third constructor argument does not affect equality or the hash code
            // here.
            Assert.True(a == b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.NotEqual(a, new EventFilterConditionDescriptorFromTimeCount(from, 51) { Enable = true });

            var range = new EventFilterConditionDescriptorFromToTime(from, from.AddHours(1));
            first.Conditions.Add(a);
            first.Conditions.Add(range);
            var swapped = new EventFilterDescriptor { Name = "Alarms", Description = "first" };
            swapped.Conditions.Add(range);
            swapped.Conditions.Add(a);
            // The same conditions added in a different order give a different hash, so the order
            // of conditions counts.
            Assert.NotEqual(first.GetHashCode(), swapped.GetHashCode());

            Assert.Throws<ArgumentOutOfRangeException>(() => new EventFilterConditionDescriptor(string.Empty, true));
        }
    }
}
