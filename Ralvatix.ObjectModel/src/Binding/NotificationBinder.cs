/*
 * Delegates binding to an INotificationBindService reached through the context. The locator adapts
 * the context into an IServiceProvider, and that provider is asked for the service.
 * ConnectToBindManager returns whatever bound value the service registers, or null when either
 * lookup fails. DisconnectFromBindManager unregisters the binder from the same service. It keeps
 * no bound values itself. Custom serialization appends one Int32 after the base data, which the
 * deserializing constructor reads back and discards, so the two must stay in step.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.Binding
{
    [Serializable]
    public class NotificationBinder : ObjectBinder, INotificationBinder, IProjectItemBinder
    {
        #region Конструктор

        public NotificationBinder(Locator locator,
                                         ExchangeStrategy exchangeStrategy)
            : base(locator, exchangeStrategy)
        {
        }

        internal NotificationBinder(
            SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The base reads its own data first. The following ReadInt32 consumes the value Serialize
        /// writes after base.Serialize. It must be read even though it is not kept, or any later
        /// reads would be misaligned.
        /// </summary>
        internal NotificationBinder(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");
            
            deserializer.ReadInt32();
        }

        #endregion

        #region Методы

        #region Сериализация

        /// <summary>
        /// Adds nothing to the base data; the extra Int32 exists only on the custom serializer
        /// path.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            Constraints.CheckNotNull(serializer, "serializer");

            base.Serialize(serializer);

            // Written after the base data so the deserializing constructor reads it last; the
            // value 1 is not checked on reading.
            serializer.Write(1);
        }

        public static object Load(ICustomDeserializer deserializer)
        {
            return new NotificationBinder(deserializer);
        }

        #endregion

        private INotificationBindService GetService(object context)
        {
            // The explicit cast throws InvalidCastException if the adapted context is non-null but
            // not an IServiceProvider; a null result is handled below.
            IServiceProvider provider = (IServiceProvider)this.Locator.AdjustContext(context);

            // A missing provider is logged as a warning only when the trace switch allows
            // warnings, and it yields null rather than an exception.
            if (provider == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
                        StringUtilities.Format("Не удалось получить контекст у локатора \"{0}\"",
                            this.Locator.SavedHintPath));
                }

                return null;
            }

            INotificationBindService bindService =
                (INotificationBindService)provider.GetService(typeof(INotificationBindService));
            if (bindService == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                {
                    ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0,
                        StringUtilities.Format("Не удалось получить интерфейс INotificationPropertyBindService у контекста локатора \"{0}\"",
                            this.Locator.SavedHintPath));
                }

                return null;
            }

            return bindService;
        }

        public override BoundValue ConnectToBindManager(object context)
        {
            INotificationBindService bindService = this.GetService(context);

            // Without a service there is nothing to register, so callers get null instead of a
            // bound value.
            if (bindService == null)
            {
                return null;
            }
            return bindService.RegisterBinder(this,
                context);
        }

        public override void DisconnectFromBindManager(object context)
        {
            INotificationBindService bindService = this.GetService(context);
            if (bindService != null)
            {
                // Only the binder is passed, not the context. When no service is found, disconnect
                // does nothing.
                bindService.UnregisterBinder(this);
            }
        }

        #endregion
    }
}
