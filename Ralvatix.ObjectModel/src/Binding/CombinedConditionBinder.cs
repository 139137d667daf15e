/*
 * Connects this binder to a combined-condition bind service and later disconnects it. The service
 * is looked up on the project item of the tree node that the Locator resolves from the binding
 * context. ConnectToBindManager registers the binder and returns the service's BoundValue, and
 * DisconnectFromBindManager unregisters it. Both methods trace a warning and stop early when the
 * node or the service cannot be obtained. The class adds no fields to ObjectBinder, so custom
 * serialization writes one integer after the base data, and the deserializing constructor reads it
 * back in the same order.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;


namespace Ralvatix.ObjectModel.Binding
{
	/// <summary>
	/// Marked serializable and given a SerializationInfo constructor so standard .NET formatters
	/// work alongside the custom ICustomSerializer path.
	/// </summary>
	[Serializable]
	public class CombinedConditionBinder : ObjectBinder, IAlarmConditionBinder
	{
        #region Constructor
        public CombinedConditionBinder(Locator locator, ExchangeStrategy exchangeStrategy)
			:base(locator,exchangeStrategy)
		{
		}
        #endregion Constructor

        #region Serialization
        /// <summary>
        /// Used by the .NET formatter during deserialization; the base constructor restores all
        /// state, since GetObjectData adds nothing of its own.
        /// </summary>
        internal CombinedConditionBinder(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
        internal CombinedConditionBinder(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");
            // The integer that Serialize writes after the base data is read and discarded here;
            // leaving out this read would misalign whatever the deserializer reads next.
            deserializer.ReadInt32();
        }
        #endregion Serialization

        #region ObjectBinder Members

        /// <summary>
        /// Осуществляет подключение к менеджеру связывания.
        /// </summary>
        /// <param name="context">Контекст, с которым осуществляется связывание.</param>
        /// <returns>Связанное значение.</returns>
        public override BoundValue ConnectToBindManager(object context)
        {
            //Получаем контекст через класс Locator. см. Поле Locator свойствами Path и Hintpath
            ITaggedObjectTreeNode taggedNode = (ITaggedObjectTreeNode)Locator.AdjustContext(context);
            // A null node is an expected outcome: a warning is traced only when the trace switch
            // allows warnings, and null is returned instead of a BoundValue, so callers must
            // handle null.
            if (taggedNode == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить контекст у локатора \"{0}\"", Locator.SavedHintPath));
                return null;
            }
            // The service is requested from the node's ProjectItem rather than from the node
            // itself, the same lookup path that DisconnectFromBindManager uses.
            ICombinedConditionBindServiceBase service = (ICombinedConditionBindServiceBase)taggedNode.ProjectItem.GetService(typeof(ICombinedConditionBindServiceBase));
            if (service == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить интерфейс ICombinedConditionBindServiceBase у контекста локатора \"{0}\"", Locator.SavedHintPath));
                return null;
            }
            //Регистрируем этот Binder в объекте - службе ICombinedConditionBindServiceBase
            BoundValue bindedValue = service.RegisterBinder(this, context, null);
            // The service receives the original context, not the adjusted node, and whatever it
            // returns, null included, goes back to the caller unchanged.
            return bindedValue;
        }

        /// <summary>
        /// Осуществляет отключение от менеджера связывания.
        /// </summary>
        /// <param name="context">Контекст, с которым осуществлено связывание.</param>
        public override void DisconnectFromBindManager(object context)
        {
            // Disconnecting casts the adjusted context to ObjectTreeNode, and only its ProjectItem
            // is used for the service lookup.
            ObjectTreeNode node = (ObjectTreeNode)Locator.AdjustContext(context);
            if (node == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить контекст у локатора \"{0}\"", Locator.SavedHintPath));
                return;
            }
            ICombinedConditionBindServiceBase service = (ICombinedConditionBindServiceBase)node.ProjectItem.GetService(typeof(ICombinedConditionBindServiceBase));
            if (service == null)
            {
                if (ObjectModelLog.Trace.Switch.ShouldTrace(System.Diagnostics.TraceEventType.Warning))
                    ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, StringUtilities.Format("Не удалось получить интерфейс ICombinedConditionBindServiceBase у контекста локатора \"{0}\"", Locator.SavedHintPath));
                // With no node or no service, disconnecting does nothing beyond the traced
                // warning.
                return;
            }
            //Отписываем этот Binder от объекта - службы.
            service.UnregisterBinder(this);
        }

        /// <summary>
        /// Заполняет serializationInfo информацией, необходимой для сериализации текущих
        /// параметров переменной связи.
        /// </summary>
        /// <param name="info">Объект SerializationInfo, в который помещается информация.</param>
        /// <param name="context">Информация о контекстах потоков поточных процессов сериализации.</param>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // No extra entries are added, so the formatter payload is exactly the base class's.
            base.GetObjectData(info, context);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            #region Проверка безопасности и неизменности состояния
            Constraints.CheckNotNull(serializer, "serializer");
            #endregion

            base.Serialize(serializer);

            // A constant 1 follows the base data; the ICustomDeserializer constructor reads
            // exactly one Int32 after the base data to stay in step with this.
            serializer.Write(1);
        }

        /// <summary>
        /// The factory for the custom deserialization path; it wraps the internal constructor so
        /// code outside the assembly can build an instance from a deserializer.
        /// </summary>
        public static object Load(ICustomDeserializer deserializer)
        {
            CombinedConditionBinder result = new CombinedConditionBinder(deserializer);
            return result;
        }

        #endregion ObjectBinder Members
    }
}
