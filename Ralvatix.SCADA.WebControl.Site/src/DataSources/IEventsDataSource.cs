/*
 * Contract for reading events: one method returns a page of rows as a DataTable, and the other
 * returns an int count taking the same two filter arguments.
 */
using System.Collections.Generic;
using System.Data;
using Ralvatix.SCADA.WebControl.Lib.Events;

namespace Ralvatix.SCADA.WebControl.Site.DataSources
{
    public interface IEventsDataSource
    {
        /// <summary>
        /// The page is chosen by a start index and a requested row count.
        /// </summary>
        DataTable SelectEvents(
            IEnumerable<string> columns,
            IEnumerable<EventFilterDescriptor> filters,
            EventFilterConditionDescriptorFromTimeCount filter,
            int startIndex,
            int requestRowsCount);

        int GetEventsCount(
            IEnumerable<EventFilterDescriptor> filters,
            EventFilterConditionDescriptorFromTimeCount filter);
    }
}
