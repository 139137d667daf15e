using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;

namespace Ralvatix.ObjectModel.Binding
{
    [Serializable]
    public class DataSourceBinder : ObjectBinder
    {
        private BoundValue m_savedValue;

        public DataSourceBinder(Locator locator, ExchangeStrategy exchangeStrategy) :
            base(locator, exchangeStrategy)
        {
        }

        public DataSourceBinder(SerializationInfo info, StreamingContext context) :
            base(info, context)
        {
        }

        public DataSourceBinder(ICustomDeserializer deserializer) :
            base(deserializer)
        {
        }

        public override BoundValue ConnectToBindManager(object context)
        {
            // Only the most recent bound value is kept, and disconnecting deactivates just that
            // one.
            m_savedValue = this.CreateBoundValue(context);
            m_savedValue.Activate();

            return m_savedValue;
        }

        public override void DisconnectFromBindManager(object context)
        {
            // Disconnecting twice, or without a connect, does nothing.
            if (m_savedValue != null)
            {
                m_savedValue.Deactivate();
                m_savedValue = null;
            }
        }

        public static object Create(ICustomDeserializer deserializer)
        {
            return new DataSourceBinder(deserializer);
        }

        /// <summary>
        /// Prefers live data sources and falls back to design-time descriptors. Throws
        /// ArgumentException when the context provides neither.
        /// </summary>
        protected virtual BoundValue CreateBoundValue(object context)
        {
            // The cast runs before any context lookup, so a locator that is not a
            // DataSourceDescriptorLocator always throws InvalidCastException.
            Guid dataSourceDescriptorId = ((DataSourceDescriptorLocator)this.Locator).DataSourceDescriptorId;

            object newContext = Locator.AdjustContext(typeof(IDataSourcesAndParametersRuntimeProvider), context);
            IDataSourcesAndParametersRuntimeProvider dataSourcesAndParametersRuntimeProvider =
                newContext as IDataSourcesAndParametersRuntimeProvider;

            if (dataSourcesAndParametersRuntimeProvider != null)
            {
                IDataSourcesCollection dataSources = dataSourcesAndParametersRuntimeProvider.GetDataSources();
                // A runtime provider with a null or empty collection counts as absent, so binding
                // falls through to the descriptor provider.
                if (dataSources != null && dataSources.Count > 0)
                {
                    return new DataSourceBoundValue(this, dataSourceDescriptorId,
                                                    dataSourcesAndParametersRuntimeProvider, null);
                }
            }

            newContext = Locator.AdjustContext(typeof(IDataSourcesAndParametersDescriptorsProvider), context);
            IDataSourcesAndParametersDescriptorsProvider dataSourcesAndParametersDescriptorsProvider =
                newContext as IDataSourcesAndParametersDescriptorsProvider;

            if (dataSourcesAndParametersDescriptorsProvider != null)
            {
                return new DataSourceDescriptorBoundValue(this, dataSourceDescriptorId,
                                                          dataSourcesAndParametersDescriptorsProvider);
            }

            throw new ArgumentException(string.Format(Strings.DataSourcesProviderNotFound, context));
        }
    }
}
