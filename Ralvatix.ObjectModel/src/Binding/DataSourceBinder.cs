/*
 * Builds and tracks bound values for a data source named by the binder's
 * DataSourceDescriptorLocator. ConnectToBindManager asks the overridable CreateBoundValue for a
 * value, activates it and records it against the context. DisconnectFromBindManager deactivates
 * and drops each record for that context. CreateBoundValue adapts the context through the locator.
 * It prefers a runtime provider that already holds data sources and falls back to a descriptors
 * provider. The three constructors serve direct creation, standard serialization and the custom
 * deserializer used by Create.
 */
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Context and bound value pairs in connect order. A context may appear several times, and
        /// disconnect matches it with object.Equals.
        /// </summary>
        private readonly List<KeyValuePair<object, BoundValue>> m_savedValues = new List<KeyValuePair<object, BoundValue>>();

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
            // Every bound value is kept with its context (a table and its script engine connect
            // the same binder at once), so disconnecting deactivates each value of that context.
            BoundValue newValue = this.CreateBoundValue(context);
            newValue.Activate();
            m_savedValues.Add(new KeyValuePair<object, BoundValue>(context, newValue));

            return newValue;
        }

        public override void DisconnectFromBindManager(object context)
        {
            // FindAll returns a separate list, so removing from m_savedValues inside the loop does
            // not disturb the enumeration. A context with no records leaves the list unchanged.
            foreach (KeyValuePair<object, BoundValue> savedValue in m_savedValues.FindAll(pair => Equals(pair.Key, context)))
            {
                savedValue.Value.Deactivate();
                m_savedValues.Remove(savedValue);
            }
        }

        /// <summary>
        /// Factory that builds the binder from the custom deserializer through the matching
        /// constructor.
        /// </summary>
        public static object Create(ICustomDeserializer deserializer)
        {
            return new DataSourceBinder(deserializer);
        }

        protected virtual BoundValue CreateBoundValue(object context)
        {
            // The cast throws InvalidCastException if the locator is any other Locator type.
            Guid dataSourceDescriptorId = ((DataSourceDescriptorLocator)this.Locator).DataSourceDescriptorId;

            object newContext = Locator.AdjustContext(typeof(IDataSourcesAndParametersRuntimeProvider), context);
            IDataSourcesAndParametersRuntimeProvider dataSourcesAndParametersRuntimeProvider =
                newContext as IDataSourcesAndParametersRuntimeProvider;

            if (dataSourcesAndParametersRuntimeProvider != null)
            {
                IDataSourcesCollection dataSources = dataSourcesAndParametersRuntimeProvider.GetDataSources();
                // A runtime provider whose collection is null or has Count 0 is not used. Control
                // then falls through to the descriptors provider.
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

            // Reached only when the context adapts to neither provider; the message is formatted
            // with the original, unadapted context.
            throw new ArgumentException(string.Format(Strings.DataSourcesProviderNotFound, context));
        }
    }
}
