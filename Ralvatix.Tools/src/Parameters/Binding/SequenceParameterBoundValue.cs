/*
 * Produces a string attribute value by putting runtime parameter values into a format string held
 * by a SequenceParameterBinder. AdviseToDataSource must run before GetValue. It looks up every
 * parameter name the binder lists, subscribes to each one's DataChanged and stores them in
 * m_parameters, which GetValue then reads. Any parameter change is passed on as this value's
 * change notification. UnadviseFromDataSource detaches the handlers and empties the stored
 * collection. SetValue does nothing, so writes through the binding have no effect.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Parameters.Binding
{
    /// <summary>
    /// SequenceParameterBoundValue.
    /// </summary>
    public sealed class SequenceParameterBoundValue : BoundValue
    {       
        /// <summary>
        /// Set once in the constructor after a non-null check.
        /// </summary>
        private readonly IDataSourcesAndParametersRuntimeProvider m_dataRuntimeProvider;
        /// <summary>
        /// Holds only the parameters the binder names. It stays null until AdviseToDataSource runs.
        /// </summary>
        private IRuntimeParametersCollection m_parameters;

        /// <summary>
        /// Initializes new instance of <see cref="SequenceParameterBoundValue"/> class.
        /// </summary>
        /// <param name="binder"> 
        /// The <see cref="T:Ralvatix.Tools.Binding.ObjectBinder"/> associated with the <see cref="SequenceParameterBoundValue"/>.
        /// </param>
        /// <param name="dataRuntimeProvider">The <see cref="IDataSourcesAndParametersRuntimeProvider"/>.</param>
        public SequenceParameterBoundValue(ObjectBinder binder, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider) : base(binder)
        {
            Constraints.ParameterNotNull(dataRuntimeProvider, "dataRuntimeProvider");

            m_dataRuntimeProvider = dataRuntimeProvider;
        }

        /// <summary>
        /// Sets the given value.
        /// </summary>
        /// <param name="value">The value.</param>
        public override void SetValue(AttributeValue value)
        {
        }

        /// <summary>
        /// Gets the value from source.
        /// </summary>
        /// <returns><see cref="AttributeValue"/>.</returns>
        public override AttributeValue GetValue()
        {
            // Assumes Binder is a SequenceParameterBinder; any other binder type makes the cast
            // throw.
            SequenceParameterBinder binder = (SequenceParameterBinder) Binder;
	    
            // Each placeholder is a name wrapped in '#'. For example, format "Lot-#N#" with N
            // valued 7 yields "Lot-7", and every occurrence of the placeholder is replaced.
            StringBuilder sb = new StringBuilder(binder.Format);
                
            foreach(string name in binder.GetParameters())
            {
                IRuntimeParameter param = (IRuntimeParameter) m_parameters[name];
                // A null lookup result raises an exception naming the missing parameter.
                if(param == null)
                    throw new Exception(string.Format(Strings.RuntimeParameterNotFound, name));

                // The replacement text is the ToString of the parameter's ResultValue.
                ParameterValue value = param.Value.ResultValue;
                sb.Replace( string.Format("{0}{1}{0}", '#', name), value.ToString() );
            }

            return new AttributeValue(sb.ToString());
        }

        /// <summary>
        /// Subscribe on value change
        /// </summary>
        protected internal override void AdviseToDataSource()
        {
            // Every named parameter must exist; a missing one throws before any is
            // subscribed.
            SequenceParameterBinder binder = (SequenceParameterBinder) Binder;            
            // The collection is fetched from the provider on each advise.
            IRuntimeParametersCollection parameters = m_dataRuntimeProvider.GetRuntimeParameters();
            
            List<IRuntimeParameter> targetParams = new List<IRuntimeParameter>();
            
            foreach(string name in binder.GetParameters())
            {
                IRuntimeParameter param = (IRuntimeParameter) parameters[name];
                if(param == null)
                    throw new Exception(string.Format(Strings.RuntimeParameterNotFound, name));

                targetParams.Add(param);
            }

            foreach(IRuntimeParameter param in targetParams)
                param.DataChanged += new EventHandler<EventArgs>(OnDataChanged);

            // Stores exactly the subscribed parameters, so GetValue reads them and
            // UnadviseFromDataSource detaches the same set.
            m_parameters = new RuntimeParametersCollection(targetParams);
        }

        /// <summary>
        /// Unsubscribe from value change.
        /// </summary>
        protected internal override void UnadviseFromDataSource()
        {
            // A new delegate still removes the earlier handler, because delegate equality compares
            // the target and method.
            foreach(IRuntimeParameter param in m_parameters)
                param.DataChanged -= new EventHandler<EventArgs>(OnDataChanged);            
            
            // Empties the collection built by AdviseToDataSource; a later advise replaces it with
            // a new one.
            m_parameters.Clear();
        }

        private void OnDataChanged(object sender, EventArgs e)
        {
            // The changed parameter is passed as sender, so listeners can tell which input fired.
            OnValueChanged(sender);
	}
    }
}
