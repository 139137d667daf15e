/*
 * Binds to a LastLoginUserBoundValue built from the binder alone and tracks each activated value
 * against the context it was connected with. Connect activates and records the value, and
 * disconnect deactivates and removes every record for that context. Create and the deserializer
 * constructor support custom deserialization.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.Binding
{
    [Serializable]
    public sealed class LastLoginUserBinder : ObjectBinder
    {
        /// <summary>
        /// Context and bound value pairs, kept so that disconnect can find the values to
        /// deactivate.
        /// </summary>
        readonly List<KeyValuePair<object, BoundValue>> _savedValues = new List<KeyValuePair<object, BoundValue>>();

        public LastLoginUserBinder(Locator locator, ExchangeStrategy exchangeStrategy)
            : base(locator, exchangeStrategy)
        {
        }

        internal LastLoginUserBinder(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        internal LastLoginUserBinder(ICustomDeserializer deserializer)
            : base(deserializer)
        {
        }

        /// <summary>
        /// Factory for custom deserialization that goes through the internal deserializing
        /// constructor.
        /// </summary>
        public static object Create(ICustomDeserializer deserializer)
        {
            return new LastLoginUserBinder(deserializer);
        }

        public override BoundValue ConnectToBindManager(object context)
        {
            // The bound value does not use the context and is built from the binder alone; it is
            // kept with its context so that a repeated connect's values are each disconnected.
            BoundValue newValue = new LastLoginUserBoundValue(this);
            newValue.Activate();
            _savedValues.Add(new KeyValuePair<object, BoundValue>(context, newValue));
            return newValue;
        }

        public override void DisconnectFromBindManager(object context)
        {
            // Iterates the copy returned by FindAll, so removing during the loop is allowed.
            // Matching uses object.Equals, so a null context matches records saved with null.
            foreach (KeyValuePair<object, BoundValue> savedValue in _savedValues.FindAll(pair => Equals(pair.Key, context)))
            {
                savedValue.Value.Deactivate();
                _savedValues.Remove(savedValue);
            }
        }
    }
}
