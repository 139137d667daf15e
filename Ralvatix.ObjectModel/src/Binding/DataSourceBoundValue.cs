/*
 * Binds an attribute value to a data source identified by a Guid. Reads return the live table from
 * the runtime source, or the descriptor's schema when no runtime source can be found. Writes push
 * a DataTable into the runtime source. The runtime source is looked up lazily and cached, and
 * after AdviseToDataSource subscribes, its DataChanged events are forwarded through
 * OnValueChanged.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Utilities;
using Strings=Ralvatix.ObjectModel.Resources.Strings;
namespace Ralvatix.ObjectModel.Binding
{
    public class DataSourceBoundValue:BoundValue
    {
        /// <summary>
        /// Supplies the live data sources and may be null; without it GetValue can only fall back
        /// to the descriptor schema, and SetValue only logs an error.
        /// </summary>
        protected readonly IDataSourcesAndParametersRuntimeProvider m_dataRuntimeProvider;
        /// <summary>
        /// Supplies design-time descriptors for the schema fallback and may be null when a runtime
        /// provider is given.
        /// </summary>
        protected readonly IDataSourcesAndParametersDescriptorsProvider m_descriptorsProvider;
        /// <summary>
        /// Key used to look up both the runtime data source and its descriptor.
        /// </summary>
        protected readonly Guid m_id;
        /// <summary>
        /// Cache filled by GetDataSource; once a source is found it is never looked up again, while
        /// a null result is retried on the next call.
        /// </summary>
        private DataSource m_dataSource;
        
        public DataSourceBoundValue(ObjectBinder binder, Guid id, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider, IDataSourcesAndParametersDescriptorsProvider descriptorsProvider)
            :base(binder)
        {
            // At least one provider is required; either one alone is accepted.
            if(dataRuntimeProvider==null&&descriptorsProvider==null)
            {
                throw new ArgumentException();
            }
            this.m_id=id;
            this.m_dataRuntimeProvider=dataRuntimeProvider;
            this.m_descriptorsProvider=descriptorsProvider;
        }
        public override void SetValue(AttributeValue value)
        {
            // Writing needs the live source; a descriptor alone cannot take data, so the write is
            // logged and dropped.
            DataSource dataSource = GetDataSource();
            if (dataSource == null)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.DataSourceNotFound, m_id));

                return;
            }
            // Any value that does not hold a DataTable, including an empty one, is ignored without
            // a log entry.
            DataTable table = value.AsObject as DataTable;
            if (table != null)
            {
                dataSource.UpdateTable(table);
            }
        }
        
        public override AttributeValue GetValue()
        {
            // Lookup order: live table first, then descriptor schema, then an empty AttributeValue
            // with an error logged.
            DataSource dataSource = GetDataSource();
            if (dataSource != null)
            {
                return new AttributeValue(dataSource.QueryTable());
            }
            DataSourceDescriptor dsd = GetDataSourceDescriptor();
            if (dsd != null)
            {
                return new AttributeValue(dsd.QuerySchema());
            }
            ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.DataSourceNotFound, m_id));
            return new AttributeValue();
        }

        protected DataSource GetDataSource()
        {
            // Both the null cache and a present runtime provider must hold before the provider is
            // queried, so a descriptors-only binding always returns null here.
            if (m_dataSource == null && m_dataRuntimeProvider != null)
            {
                IDataSourcesCollection dataSourcesCollection = m_dataRuntimeProvider.GetDataSources();
                if (dataSourcesCollection != null)
                {
                    // If the id is not in the collection, the cache stays null and the lookup
                    // repeats on the next call.
                    m_dataSource = dataSourcesCollection[m_id];
                }
            }
            return m_dataSource;
        }
        protected DataSourceDescriptor GetDataSourceDescriptor()
        {
            if (m_descriptorsProvider == null)
            {
                return null;
            }
            return m_descriptorsProvider.DataSourceDescriptors[m_id];
        }
        /// <summary>
        /// If no source is found at this moment, no subscription is made and later changes are not
        /// forwarded.
        /// </summary>
        protected override void AdviseToDataSource()
        {
            DataSource dataSource=GetDataSource();
            if(dataSource!=null)
            {
                dataSource.DataChanged+=new EventHandler(OnDataChanged);
            }

        }

        protected override void UnadviseFromDataSource()
        {
            DataSource dataSource = GetDataSource();
            if (dataSource != null)
            {
                // A new delegate to the same method on the same instance compares equal, so this
                // removes the handler added in AdviseToDataSource.
                dataSource.DataChanged -= new EventHandler(OnDataChanged);
            }
        }

        /// <summary>
        /// Forwards the original sender so listeners see the data source that raised the change.
        /// </summary>
        private void OnDataChanged(object sender,EventArgs e)
        {
            OnValueChanged(sender);
        }
        
    }
}
