/*
 * Wraps a parameter descriptor and a strategy as a runtime parameter whose value is cached lazily.
 * Reading Value asks the strategy once and keeps the result until the strategy raises
 * OnValueChanged or Value is assigned, either of which clears the cache; a strategy change also
 * raises DataChanged. Dispose unhooks the event, takes a final value from the strategy, then
 * disposes and drops it, so later reads return that snapshot.
 */
using Ralvatix.Tools.Utilities;
using System;
using System.Diagnostics;

namespace Ralvatix.Tools.Parameters
{
    [DebuggerDisplay("RuntimeParameter: {Value}")]
    internal sealed class RuntimeParameter<TDefault, TAvailable> : IRuntimeParameter, IDisposable
    {
        /// <summary>
        /// Cached value; null means the next read of Value fetches it from the strategy.
        /// </summary>
        private IRuntimeParameterValue m_value;
        private readonly IParameterDescriptor m_parameterDescriptor;
        private RuntimeParameterStrategy<TDefault, TAvailable> m_strategy;

        public Guid ParameterID => m_parameterDescriptor.ParameterID;
        public string Name => m_parameterDescriptor.Name;
        public string Prompt => m_parameterDescriptor.Prompt;
        public IRuntimeParameterValue Value
        {
            get
            {
                if (m_value == null)
                {
                    // After Dispose the strategy is null, so an empty cache stays null here.
                    m_value = m_strategy != null ? m_strategy.GetValue() : null;
                }

                return m_value;
            }
            set
            {
                // An empty result value and a null value both reach the strategy as null;
                // otherwise the unwrapped ResultValue.Value is passed.
                SetValue(value != null ? (value.ResultValue.Equals(ParameterValue.Empty) ? null : value.ResultValue.Value) : null);
                // Clearing after SetValue makes the next read return what the strategy now holds,
                // not the assigned object.
                m_value = null;
            }
        }

        public void SetValue(object value)
        {
            if (m_strategy != null)
            {
                m_strategy.SetValue(value);
            }
        }

        public bool IsMultiValue => m_parameterDescriptor.MultiValue;
        public bool Hidden => m_parameterDescriptor.Hidden;
        public bool IsBindedDefaultValue => m_parameterDescriptor.DefaultValueType == ParameterValueType.Binded;
        public bool IsBindedAvailableValue => m_parameterDescriptor.AvailableValueType == ParameterValueType.Binded;

        public event EventHandler<EventArgs> DataChanged;

        public RuntimeParameter(IParameterDescriptor parameterDescriptor, RuntimeParameterStrategy<TDefault, TAvailable> strategy)
        {
            Constraints.ParameterNotNull(parameterDescriptor, nameof(parameterDescriptor));
            Constraints.ParameterNotNull(strategy, nameof(strategy));

            m_parameterDescriptor = parameterDescriptor;

            m_strategy = strategy;
            m_strategy.OnValueChanged += OnValueChanged;
        }

        public void Dispose()
        {
            if (m_strategy != null)
            {
                m_strategy.OnValueChanged -= OnValueChanged;
                // Taken before disposing the strategy so Value still answers afterwards.
                m_value = m_strategy.GetValue();
                m_strategy.Dispose();
                m_strategy = null;
            }
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            m_value = null;
            DataChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
