/*
 * Builds a runtime parameter from a parameter descriptor by wrapping its default and available
 * values in common-value objects and choosing a strategy for them. A value is bound to a data
 * source through BindedToDataSourceValue when its value type is Binded and it is a
 * ParameterBinderValue; otherwise it is a constant, or it is absent. Multi-value parameters get a
 * MultiValueStrategy over two tables. Other parameters get a SingleValueStrategy, and a bound
 * default for these is read from the first row of its table. Each strategy re-raises its parts'
 * ValueChanged as its own change, disposes its parts with itself, and replaces a bound default
 * with a constant when a value is set.
 */
using System;
using System.Data;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Parameters
{
    /// <summary>
    /// Makes the runtime parameter of a parameter descriptor: its default and available values are
    /// constants or follow a data source through a <see cref="ParameterBinderValue"/>, and its
    /// value is single, chosen from a list, or multiple.
    /// </summary>
    public static class RuntimeParameterStrategyFactory
    {
        /// <param name="descriptor">The parameter's descriptor.</param>
        /// <param name="dataRuntimeProvider">Provider of the data sources; the binding context when no other is given.</param>
        /// <param name="context">Context the bound values are looked up from.</param>
        public static IRuntimeParameter CreateRuntimeParameter(IParameterDescriptor descriptor,
            IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider, object context)
        {
            Constraints.ParameterNotNull(descriptor, "descriptor");
            // An explicit context takes precedence and the provider is only the fallback, so when
            // both are null the bindings get a null context.
            object bindingContext = context ?? dataRuntimeProvider;

            // Both kinds of parameter build the available table the same way. Null here means
            // there is no list: the type is Nullable, or the value is neither a binder nor a
            // DataTable.
            ICommonValue<DataTable> available = CreateTable(descriptor.AvailableValue, descriptor.AvailableValueType,
                descriptor.Name + "_Available", bindingContext);
            if (descriptor.MultiValue)
            {
                // The multi-value default is never left null. A missing table becomes a constant
                // holding null, because ValueStrategy subscribes to Default.ValueChanged at
                // construction.
                ICommonValue<DataTable> defaults = CreateTable(descriptor.DefaultValue, descriptor.DefaultValueType,
                    descriptor.Name + "_Default", bindingContext) ?? new ConstValue<DataTable>(null);
                return new RuntimeParameter<DataTable, DataTable>(descriptor, new MultiValueStrategy(descriptor, defaults, available));
            }

            ICommonValue<object> value;
            ParameterBinderValue binderValue = descriptor.DefaultValue as ParameterBinderValue;
            // A Binded type whose value is not a ParameterBinderValue falls through to the
            // constant branch and keeps the raw value. A Nullable type forces a null default
            // whatever DefaultValue holds.
            if (descriptor.DefaultValueType == ParameterValueType.Binded && binderValue != null)
                value = new FirstRowValue(new BindedToDataSourceValue(binderValue, descriptor.Name + "_Default", bindingContext));
            else
                value = new ConstValue<object>(descriptor.DefaultValueType == ParameterValueType.Nullable ? null : descriptor.DefaultValue);
            // When the available value yields a table, SingleValueStrategy offers that table as a
            // list to choose from.
            return new RuntimeParameter<object, DataTable>(descriptor, new SingleValueStrategy(descriptor, value, available));
        }

        /// <summary>
        /// A table of values (Value and Label columns): a constant table, a bound one, or none.
        /// </summary>
        private static ICommonValue<DataTable> CreateTable(object value, ParameterValueType type, string tableName, object context)
        {
            ParameterBinderValue binderValue = value as ParameterBinderValue;
            // Examples: Binded with a binder gives a bound table; Const with a DataTable gives a
            // constant table; Const with a string, or Nullable with any value, gives null.
            if (type == ParameterValueType.Binded && binderValue != null)
                return new BindedToDataSourceValue(binderValue, tableName, context);
            DataTable table = value as DataTable;
            return type == ParameterValueType.Nullable || table == null ? null : new ConstValue<DataTable>(table);
        }

        /// <summary>
        /// The Value of the first row of a bound table.
        /// </summary>
        private sealed class FirstRowValue : ICommonValue<object>
        {
            /// <summary>
            /// The bound table this value reads from. It is disposed together with this value.
            /// </summary>
            private readonly ICommonValue<DataTable> m_table;

            public FirstRowValue(ICommonValue<DataTable> table)
            {
                m_table = table;
                // Forwards a refresh of the bound table as a change of this value, with this value
                // as the sender, so the strategy sees the default change.
                m_table.ValueChanged += (sender, e) => ValueChanged?.Invoke(this, EventArgs.Empty);
            }

            public event EventHandler ValueChanged;

            public object GetValue()
            {
                DataTable table = m_table.GetValue();
                // A missing or empty table gives null. Otherwise the value is the Value column of
                // row 0; for example, first row Value=5 gives 5.
                return table != null && table.Rows.Count > 0 ? table.Rows[0]["Value"] : null;
            }

            public void SetValue(object value)
            {
                // The value is read-only. SetDefault never calls this, because a FirstRowValue is
                // not a ConstValue and is replaced instead.
                throw new NotSupportedException();
            }

            public void Dispose()
            {
                m_table.Dispose();
            }
        }

        /// <summary>
        /// Common part of the strategies: the two values and the change notification.
        /// </summary>
        private abstract class ValueStrategy<TDefault> : RuntimeParameterStrategy<TDefault, DataTable>
        {
            protected readonly IParameterDescriptor Descriptor;
            /// <summary>
            /// This field is not readonly because SetDefault swaps a bound default for a constant
            /// one.
            /// </summary>
            protected ICommonValue<TDefault> Default;
            /// <summary>
            /// May be null when the parameter has no list of available values; every use checks for
            /// that.
            /// </summary>
            protected readonly ICommonValue<DataTable> Available;

            protected ValueStrategy(IParameterDescriptor descriptor, ICommonValue<TDefault> defaultValue, ICommonValue<DataTable> available)
            {
                Descriptor = descriptor;
                Default = defaultValue;
                Available = available;
                // Any change of either part is reported as a single change of the strategy.
                Default.ValueChanged += OnPartChanged;
                if (Available != null)
                    Available.ValueChanged += OnPartChanged;
            }

            private void OnPartChanged(object sender, EventArgs e)
            {
                RaiseValueChanged();
            }

            /// <summary>
            /// A value set by the user replaces a bound default with a constant one.
            /// </summary>
            protected void SetDefault(TDefault value)
            {
                // For a bound default, the handler is removed before disposal so later events from
                // the old value no longer reach this strategy. The change is then raised once
                // explicitly, because the new constant raises nothing on creation. For a constant
                // default, notification depends on that constant's own ValueChanged.
                if (!(Default is ConstValue<TDefault>))
                {
                    Default.ValueChanged -= OnPartChanged;
                    Default.Dispose();
                    Default = new ConstValue<TDefault>(value);
                    Default.ValueChanged += OnPartChanged;
                    RaiseValueChanged();
                }
                else
                {
                    Default.SetValue(value);
                }
            }

            public override void Dispose()
            {
                // Default is always the current part here; a bound default that was replaced has
                // already been disposed in SetDefault.
                Default.Dispose();
                if (Available != null)
                    Available.Dispose();
            }
        }

        private sealed class SingleValueStrategy : ValueStrategy<object>
        {
            public SingleValueStrategy(IParameterDescriptor descriptor, ICommonValue<object> defaultValue, ICommonValue<DataTable> available)
                : base(descriptor, defaultValue, available)
            {
            }

            public override IRuntimeParameterValue GetValue()
            {
                // Each call builds a new value object from the current state of the parts. With a
                // table the result is a ListedRuntimeValue that pairs the list with the current
                // default; without one it is a plain SingleRuntimeValue.
                DataTable table = Available != null ? Available.GetValue() : null;
                if (table != null)
                    return new ListedRuntimeValue(table, Default.GetValue(), Descriptor.Name, Descriptor.ParameterID, Descriptor.DataType);
                return new SingleRuntimeValue(Default.GetValue(), Descriptor.Name, Descriptor.ParameterID, Descriptor.DataType);
            }

            public override void SetValue(object value)
            {
                SetDefault(value);
            }
        }

        private sealed class MultiValueStrategy : ValueStrategy<DataTable>
        {
            public MultiValueStrategy(IParameterDescriptor descriptor, ICommonValue<DataTable> defaultValue, ICommonValue<DataTable> available)
                : base(descriptor, defaultValue, available)
            {
            }

            public override IRuntimeParameterValue GetValue()
            {
                // The result is always a MultiRuntimeValue, even when there is no available table
                // (null is passed).
                return new MultiRuntimeValue(Available != null ? Available.GetValue() : null, Default.GetValue(),
                    Descriptor.Name, Descriptor.ParameterID, Descriptor.DataType);
            }

            public override void SetValue(object value)
            {
                // Anything that is not a DataTable arrives as null and becomes the default table.
                SetDefault(value as DataTable);
            }
        }
    }
}
