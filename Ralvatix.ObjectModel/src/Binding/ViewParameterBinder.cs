using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// A binder used to associate a view parameter with the value provided by a parameter provider.
    /// </summary>
    [Serializable]
    public sealed class ViewParameterBinder : ObjectBinder
    {
        /// <summary>
        /// Holds each connected bound value with its context so that disconnect can deactivate the
        /// values of that context. A context has no entry before any connect and after a disconnect.
        /// </summary>
        private readonly List<KeyValuePair<object, BoundValue>> m_savedValues = new List<KeyValuePair<object, BoundValue>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewParameterBinder"/> class.
        /// </summary>
        /// <param name="locator">Locator to locate parameter</param>
        /// <param name="exchangeStrategy">Encapsulates strategy for transforming the value received from the source object into the value to which
        /// the target BoundValue is being bound.</param>
        public ViewParameterBinder(Locator locator, ExchangeStrategy exchangeStrategy)
            : base(locator, exchangeStrategy)
        {
        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        private ViewParameterBinder(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Custom deserialization constructor
        /// </summary>
        /// <param name="deserializer"></param>
        private ViewParameterBinder(ICustomDeserializer deserializer)
            : base(deserializer)
        {
        }

        /// <summary>
        /// Connects the specified context to bind manager.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns></returns>
        public override BoundValue ConnectToBindManager(object context)
        {
            // The value is activated before it is returned, so the caller always receives a live
            // value. A repeated connect keeps the earlier value too, for its own disconnect.
            BoundValue newValue = CreateBoundValue(context);
            newValue.Activate();
            m_savedValues.Add(new KeyValuePair<object, BoundValue>(context, newValue));

            return newValue;
        }

        /// <summary>
        /// Disconnects from bind manager.
        /// </summary>
        /// <param name="context">The context.</param>
        public override void DisconnectFromBindManager(object context)
        {
            // Disconnect is harmless before any connect. Removing the entries means a second
            // disconnect never deactivates the same value twice.
            foreach (KeyValuePair<object, BoundValue> savedValue in m_savedValues.FindAll(pair => Equals(pair.Key, context)))
            {
                savedValue.Value.Deactivate();
                m_savedValues.Remove(savedValue);
            }
        }

        #region serialization

        /// <summary>
        /// Create method used to construct a ViewParameterBinder using reflection
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        /// <returns>The freshly created ViewParameterBinder</returns>
        public static object Create(ICustomDeserializer deserializer)
        {
            return new ViewParameterBinder(deserializer);
        }

        #endregion

        /// <summary>
        /// Creates the bound value using the specified context and the binder's Locator
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>The new bound value</returns>
        /// <exception cref="ArgumentException">If no parameter provider was found for the context</exception>
        private BoundValue CreateBoundValue(object context)
        {
            // The cast requires the locator to be a ViewParameterLocator. Any other locator throws
            // InvalidCastException here.
            Guid parameterId = ((ViewParameterLocator)Locator).ParameterId;

            object providerContext = Locator.AdjustContext(typeof(IDataSourcesAndParametersRuntimeProvider), context);
            IDataSourcesAndParametersRuntimeProvider runTimeProvider = providerContext as IDataSourcesAndParametersRuntimeProvider;

            // The runtime provider wins only when it also returns non-null runtime parameters.
            // Otherwise the design-time descriptors are tried, even if a runtime provider was
            // found.
            if (runTimeProvider != null && runTimeProvider.GetRuntimeParameters() != null)
            {
                return new ViewParameterBoundValue(this, parameterId, runTimeProvider);
            }

            // The context is adjusted again from the original context, not from the result of the
            // runtime lookup.
            providerContext = Locator.AdjustContext(typeof(IDataSourcesAndParametersDescriptorsProvider), context);
            IDataSourcesAndParametersDescriptorsProvider designTimeProvider =
                providerContext as IDataSourcesAndParametersDescriptorsProvider;

            if (designTimeProvider != null)
            {
                return new ViewParameterDescriptorBoundValue(this, parameterId, designTimeProvider);
            }

            // Reached only when neither a usable runtime provider nor a descriptor provider can be
            // found for the context.
            throw new ArgumentException(string.Format(Strings.ParameterProviderNotFound, context));

        }


    }
}
