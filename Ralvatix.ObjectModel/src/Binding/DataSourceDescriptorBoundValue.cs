/*
 * Exposes a data source descriptor's schema as a read-only bound value. GetValue looks the
 * descriptor up by id in the descriptors provider and returns QuerySchema(true), while writes are
 * ignored and no change notifications are wired.
 */
using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.DataSources;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Binding
{
    public class DataSourceDescriptorBoundValue : BoundValue
    {
        #region Fields

        private readonly IDataSourcesAndParametersDescriptorsProvider m_dataDescriptorsProvider;

        private readonly Guid m_id;

        private DataSourceDescriptor m_dataSourceDescriptor;

        #endregion

        #region Constructors

        public DataSourceDescriptorBoundValue(
            ObjectBinder binder, Guid id,
            IDataSourcesAndParametersDescriptorsProvider dataDescriptorsProvider)
            : base(binder)
        {
            Constraints.ParameterNotNull(dataDescriptorsProvider, "dataDescriptorsProvider");

            m_id = id;
            m_dataDescriptorsProvider = dataDescriptorsProvider;
        }

        #endregion

        #region BoundValue Members

        public override void SetValue(AttributeValue value)
        {
        }

        public override AttributeValue GetValue()
        {
            var descriptor = GetDataSourceDescriptor();
            // A missing descriptor throws ArgumentException instead of returning an empty value.
            if(descriptor == null)
                throw new ArgumentException(string.Format(Strings.DataSourceNotFound, m_id));

            return new AttributeValue(descriptor.QuerySchema(true));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The descriptor is cached once found. While the provider has no collection or no entry
        /// for the id, the lookup is retried on each call; after a hit, later changes in the
        /// provider are not seen.
        /// </summary>
        private DataSourceDescriptor GetDataSourceDescriptor()
        {
            if (m_dataSourceDescriptor == null)
            {
                var descriptors = m_dataDescriptorsProvider.DataSourceDescriptors;
                if (descriptors != null)
                    m_dataSourceDescriptor = descriptors[m_id];
            }

            return m_dataSourceDescriptor;
        }

        #endregion

        #region BoundValue overrides

        /// <summary>
        /// No event subscription, so consumers are never told the schema changed.
        /// </summary>
        protected override void AdviseToDataSource()
        {
            // do nothing
        }

        protected override void UnadviseFromDataSource()
        {
            // do nothing
        }

        #endregion
    }
}
