/*
 * Passes an events query through to an injected source, for use as a paged select/count pair. Each
 * call reads the current columns, filters and from-time/count filter from the injected config and
 * forwards them. Both properties must be set before either method is called.
 */
using System.Collections.Generic;
using System.Data;
using System.Collections;
using Ralvatix.SCADA.WebControl.Lib.Events;
using Ralvatix.SCADA.WebControl.Site.Code;
using System.Web.UI;
using System.Web;

namespace Ralvatix.SCADA.WebControl.Site.DataSources
{
    public class EventsDataSource
    {
        public IEventsDataSourceConfig DataSourceConfig { private get; set; }
        public IEventsDataSource DataSource { private get; set; }
        public DataTable SelectEvents(int startRowIndex, int maximumRows)
        {
            IEnumerable<string> columns = DataSourceConfig.GetSelectedColumns();
            IEnumerable<EventFilterDescriptor> filters = DataSourceConfig.GetSelectedFilters();
            EventFilterConditionDescriptorFromTimeCount timeFilter = DataSourceConfig.GetFromCountFilter();
            return DataSource.SelectEvents(columns, filters, timeFilter, startRowIndex, maximumRows);
        }

        /// <summary>
        /// Uses the same filters and time filter as SelectEvents, without columns, so the count
        /// covers the same rows that paging walks through.
        /// </summary>
        public int GetEventsCount()
        {
            IEnumerable<EventFilterDescriptor> filters = DataSourceConfig.GetSelectedFilters();
            EventFilterConditionDescriptorFromTimeCount timeFilter = DataSourceConfig.GetFromCountFilter();
            return DataSource.GetEventsCount(filters, timeFilter);
        }
    }
}
