using System;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.Binding
{
    [Serializable]
    public sealed class LastLoginUserBinder : ObjectBinder
    {
        BoundValue _savedValue;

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

        public static object Create(ICustomDeserializer deserializer)
        {
            return new LastLoginUserBinder(deserializer);
        }

        public override BoundValue ConnectToBindManager(object context)
        {
            // The bound value does not use the context and is built from the binder alone.
            _savedValue = new LastLoginUserBoundValue(this);
            _savedValue.Activate();
            return _savedValue;
        }

        public override void DisconnectFromBindManager(object context)
        {
            // Disconnecting twice, or without a connect, does nothing.
            if (_savedValue != null)
            {
                _savedValue.Deactivate();
                _savedValue = null;
            }
        }
    }
}
