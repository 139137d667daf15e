/*
 * Binds an attribute to a runtime view parameter found by id in the runtime provider. Reads return
 * the parameter's current result value, and writes push a value into it. Advising subscribes to
 * the parameter's DataChanged event, so each change is re-raised as OnValueChanged. A missing
 * parameter is traced as an error; reads then return an empty AttributeValue and writes do
 * nothing.
 */
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using System.Diagnostics;
using Ralvatix.ObjectModel.Resources;
using System;

namespace Ralvatix.ObjectModel.Binding
{
    public sealed class ViewParameterBoundValue : BoundValue
    {
        #region Fields

        private readonly IDataSourcesAndParametersRuntimeProvider m_dataRuntimeProvider;

        private readonly Guid m_id;

        private IRuntimeParameter m_parameter;

        #endregion

        #region Constructors

        public ViewParameterBoundValue(
            ObjectBinder binder, Guid id,
            IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
            : base(binder)
        {
            Constraints.ParameterNotNull(dataRuntimeProvider, "dataRuntimeProvider");

            m_id = id;
            m_dataRuntimeProvider = dataRuntimeProvider;
        }

        #endregion

        #region BoundValue Members

        public override void SetValue(AttributeValue value)
        {
            IRuntimeParameter parameter = GetParameterValue();
            if (parameter == null)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.DataSourceNotFound, m_id));
                return;
            }

            // A null value is dropped, leaving the parameter unchanged.
            if (value.AsObject != null)
            {
                // A Local or Unspecified DateTime is passed through ToUniversalTime. A UTC
                // DateTime is passed unchanged.
                if (value.AsObject is DateTime && (((DateTime)value.AsObject).Kind == DateTimeKind.Local || ((DateTime)value.AsObject).Kind == DateTimeKind.Unspecified))
                {
                    // ToUniversalTime treats Unspecified as local time: 10:00 Unspecified on a
                    // UTC+2 machine is stored as 08:00 UTC.
                    parameter.SetValue(((DateTime)value.AsObject).ToUniversalTime());
                }
                else
                {
                    parameter.SetValue(value.AsObject);
                }
            }
        }

        public override AttributeValue GetValue()
        {
            IRuntimeParameter parameter = GetParameterValue();
            if (parameter == null)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.DataSourceNotFound, m_id));
                return new AttributeValue();
            }

            // Unwraps the parameter's Value.ResultValue.Value; an empty value is returned only
            // when the parameter is missing.
            return new AttributeValue(parameter.Value.ResultValue.Value);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Re-reads the provider on each call; if the provider returns no collection, the parameter
        /// from the last successful read is returned.
        /// </summary>
        public IRuntimeParameter GetParameterValue()
        {
            var parameters = m_dataRuntimeProvider.GetRuntimeParameters();
            if (parameters != null)
                m_parameter = parameters[m_id];

            return m_parameter;
        }

        public Guid GetParameterID()
        {
            return m_id;
        }
        #endregion

        #region BoundValue overrides

        protected override void AdviseToDataSource()
        {
            IRuntimeParameter parameter = GetParameterValue();
            if (parameter != null)
                parameter.DataChanged += OnDataChanged;
        }

        protected override void UnadviseFromDataSource()
        {
            // Looked up again, so the handler is removed from whichever instance the provider
            // returns now.
            IRuntimeParameter parameter = GetParameterValue();
            if (parameter != null)
                parameter.DataChanged -= OnDataChanged;
        }

        private void OnDataChanged(object sender, EventArgs e)
        {
            // The parameter that raised the event is passed on as the sender.
            OnValueChanged(sender);
        }

        #endregion
    }
}
