using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ConditionManaging;

namespace Ralvatix.ObjectModel.Binding
{
	/// <summary>
	/// Привязанное значение для сводного  сигнального состояния, реализует интерфейс сигнализации
	/// </summary>
	public class CombinedConditionBoundValue : BoundValue, IConditionChangedCallback
	{
		#region Fields
        /// <summary>
        /// Узел владелец
        /// </summary>
        private readonly ITaggedObjectTreeNode m_ownerNode;

        /// <summary>
        /// Узел контекста
        /// </summary>
        private readonly ITaggedObjectTreeNode m_contextNode;

        /// <summary>
        /// Массив локаторов на сигризации
        /// </summary>
        private readonly IList<AlarmConditionLocator> m_conditionLocators;
        #endregion

		#region Constructors

        /// <summary>
        /// Создает привязанное значение для сводного сигнального состояния
        /// </summary>
        /// <param name="binder">Привязка сводного сигнального состояния</param>
        /// <param name="ownerNode">Узел владелец</param>
        /// <param name="contextNode">Контекст</param>
        /// <param name="conditionLocators">Массив локаторов на сигнализации</param>
        public CombinedConditionBoundValue(ObjectBinder binder, ITaggedObjectTreeNode ownerNode, ITaggedObjectTreeNode contextNode,
            IList<AlarmConditionLocator> conditionLocators)
            : base(binder)
		{
            // All three references are required; the locator list is kept as given, not copied.
            Constraints.CheckNotNull(ownerNode, "ownerNode");
            Constraints.CheckNotNull(contextNode, "contextNode");
            Constraints.CheckNotNull(conditionLocators, "conditionLocators");

            m_ownerNode = ownerNode;
            m_contextNode = contextNode;
            m_conditionLocators = conditionLocators;
        }
		#endregion

		#region Methods

        /// <summary>
        /// Узел владелец
        /// </summary>
        public ITaggedObjectTreeNode OwnerNode
        {
            get { return m_ownerNode; }
        }

        /// <summary>
        /// Узел контекста
        /// </summary>
        public ITaggedObjectTreeNode ContextNode
        {
            get { return m_contextNode; }
        }

        /// <summary>
        /// Производит попытку регистрации <see cref="BoundValue"/> в источнике данных
        /// </summary>
        protected override void AdviseToDataSource()
        {
            // Инициализируем сводное значение
            CombinedCondition = new CombinedAlaramCondition(((INamed)((ITreeNode)OwnerNode).StoredObject).Name, ContextNode, m_conditionLocators);

            // Регистрируем ивент
            CombinedCondition.Advise(this);
        }

        /// <summary>
        /// Производит попытку отмены регистрации или отключения <see cref="BoundValue"/> 
        /// от источника данных
        /// </summary>
        protected override void UnadviseFromDataSource()
        {
            // Регистрируем ивент
            CombinedCondition.Unadvise(this);
            // The condition is disposed and cleared, so GetValue between unadvise and the next
            // advise returns an empty value.
            CombinedCondition.Dispose();
            CombinedCondition = null;
        }

        /// <summary>
        /// Производит запись значения в <see cref="BoundValue"/>
        /// </summary>
        public override void SetValue(AttributeValue value)
        {
            // Как-так не обрабатывается
            IAlarmCondition condition = value.AsObject as IAlarmCondition;
            // Values that are not an IAlarmCondition are ignored silently; others only log a
            // NotSupportedException and never throw to the caller.
            if (condition == null)
            {
                return;
            }

            try
            {
                throw new NotSupportedException("Метод SetValue для сводного сигнального состояния не поддерживается !!!");
            }
            catch (Exception ex)
            {
                ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
            }
        }

        /// <summary>
        /// Производит чтение значения из привязанного реквизита
        /// </summary>
        /// <returns>Привязанное значение <see cref="AttributeValue"/>(AttributeValueType.Object)</returns>
        public override AttributeValue GetValue()
        {
            try
            {
                // A clone is returned so callers never hold the live condition.
                return new AttributeValue(CombinedCondition.Clone());
            }
            catch (Exception ex)
            {
                ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
            }
            return new AttributeValue();
        }

        /// <summary>
        /// Производит проверку того является ли значение сигналом
        /// </summary>
        /// <param name="alarmCondition">Значение для проверки</param>
        /// <returns>True - Если значение является сигналом, иначе - false</returns>
        protected Boolean IsValidTagAndCondition(String alarmCondition)
        {
            // The condition argument is compared with the combined condition's name by ordinal
            // string equality.
            return CombinedCondition != null && alarmCondition == CombinedCondition.Name;
        }
		#endregion

        #region Properties (1)

        /// <summary>
        /// Реализация привзяки у сводного
        /// </summary>
        protected CombinedAlaramCondition CombinedCondition
        { get; set; }

        #endregion


        #region IConditionChangedCallback Members

        public virtual void OnConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag,
            string condition, ChangeMask changeMask)
        {
            // Notifications for any other condition name, or those arriving while not advised, are
            // dropped.
            if (!IsValidTagAndCondition(condition))
            {
                return;
            }

            OnValueChanged(sender);
        }

        public void OnSavedConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag)
        {
            // Throws for any caller that reports a saved-state change.
            throw new NotSupportedException();
        }

        #endregion
    }
}
