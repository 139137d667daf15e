/*
 * Exposes a view parameter descriptor's default value as a read-only bound value. The descriptor
 * is looked up by id in the descriptors provider, writes are ignored and no change events are
 * wired.
 */
using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Binding
{
    public sealed class ViewParameterDescriptorBoundValue : BoundValue
    {
        #region Fields

        private readonly IDataSourcesAndParametersDescriptorsProvider m_dataDescriptorsProvider;

        private readonly Guid m_id;

        private IParameterDescriptor m_parameterDescriptor;

        #endregion

        #region Constructors

        public ViewParameterDescriptorBoundValue(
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

        /// <summary>
        /// Writes are ignored; the default value cannot be changed through this binding.
        /// </summary>
        public override void SetValue(AttributeValue value)
        {
        }

        public override AttributeValue GetValue()
        {
            var parameter = GetViewParameter();
            if (parameter == null)
                throw new ArgumentException(string.Format(Strings.DataSourceNotFound, m_id));

            return new AttributeValue(parameter.DefaultValue);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Cached once found. Until then each call retries the lookup; after a hit, later changes
        /// in the provider are not seen.
        /// </summary>
        private IParameterDescriptor GetViewParameter()
        {
            if (m_parameterDescriptor == null)
            {
                var descriptors = m_dataDescriptorsProvider.ParameterDescriptors;
                if (descriptors != null)
                    m_parameterDescriptor = descriptors[m_id];
            }

            return m_parameterDescriptor;
        }

        #endregion

        #region BoundValue overrides

        /// <summary>
        /// No subscription, so changes to DefaultValue are not reported.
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
