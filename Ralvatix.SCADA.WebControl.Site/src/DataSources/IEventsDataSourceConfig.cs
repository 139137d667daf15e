/*
 * Supplies the column list and both filter arguments that IEventsDataSource.SelectEvents takes,
 * each from its own method.
 */
using System.Collections.Generic;
using Ralvatix.SCADA.WebControl.Lib.Events;

namespace Ralvatix.SCADA.WebControl.Site.DataSources
{
    public interface IEventsDataSourceConfig
    {
        IEnumerable<string> GetSelectedColumns();

        IEnumerable<EventFilterDescriptor> GetSelectedFilters();

        EventFilterConditionDescriptorFromTimeCount GetFromCountFilter();
    }
}
