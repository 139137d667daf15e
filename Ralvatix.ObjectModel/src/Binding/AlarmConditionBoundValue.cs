/*
 * Binds one named alarm condition of one tag on a tagged tree node as a BoundValue, reading and
 * writing it through the node's ConditionsAccess. AdviseToDataSource and UnadviseFromDataSource
 * register this object as the callback for the tag/condition pair, and OnConditionStateChanged
 * forwards only notifications for that exact pair to OnValueChanged. Security exceptions during
 * get and set are traced at Information level instead of propagated.
 */
using System.Diagnostics;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Resources;
using System;

namespace Ralvatix.ObjectModel.Binding
{
    /// <summary>
    /// Привязанное рег состояние.
    /// </summary>
    public class AlarmConditionBoundValue : BoundValue, IConditionChangedCallback
    {
        private readonly string m_tagName;
        private readonly string m_conditionName;
        private readonly ITaggedObjectTreeNode m_node;

        /// <summary>
        /// Метод вызывается при изменении статуса рег состояния.
        /// </summary>
        /// <param name="tag">Имя тэга, котрый был изменен.</param>
        /// <param name="condition">Имя рег состояния, которое было изменено.</param>
        /// <param name="changeMask">Маска изменений.</param>
        public virtual void OnConditionStateChanged(
            ITaggedObjectConditionsAccess sender, 
            string tag, 
            string condition, 
            ChangeMask changeMask)
        {
            // Names are compared with ordinal, case-sensitive string equality: with tag "T1" and
            // condition "Hi", a callback for "T1" and "HI" is ignored.
            if (IsValidTagAndCondition(tag, condition))
            {
                OnValueChanged(sender);
            }
        }

        public void OnSavedConditionStateChanged(ITaggedObjectConditionsAccess sender, string tag)
        {
            throw new NotImplementedException();
        }
        
        public AlarmConditionBoundValue(ObjectBinder binder, string tagName, string alarmConditionName, ITaggedObjectTreeNode node) : base(binder)
        {
            // All four arguments are required, and empty tag or condition names are rejected as
            // well as null ones.
            Constraints.CheckNotNull(binder, "binder");
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNullOrEmpty(alarmConditionName, "alarmConditionName");
            Constraints.CheckNotNull(node, "node");
            m_tagName = tagName;
            m_conditionName = alarmConditionName;
            m_node = node;
        }
        public string TagName
        {
            get { return m_tagName; }
        }
        public string AlarmConditionName
        {
            get { return m_conditionName; }
        }
        public ITaggedObjectTreeNode Node
        {
            get { return m_node; }
        }

        /// <summary>
        /// Устанавливает рег состояние для тага.
        /// </summary>
        /// <param name="value">AlarmCondition as Object.</param>
        public override void SetValue(AttributeValue value)
        {

            // Values that do not carry an IAlarmCondition object are ignored without error.
            var alarmCondition = value.AsObject as IAlarmCondition;
            if (alarmCondition == null)
            {
                return;
            }
            
            try
            {
                ITaggedObjectConditionsAccess ap = m_node.ConditionsAccess;
                
                // Only the tag name is passed, so the condition is identified by the
                // alarmCondition object itself rather than by m_conditionName.
                ap.SetCondition(m_tagName, alarmCondition);
            }
            catch (ProjectSecurityException ex)
            {
                // A denied write leaves the condition unchanged and is only traced.
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
        }

        /// <summary>
        /// Получить оценку значимости от тэга.
        /// </summary>
        /// <returns>Значимость(AlarmCondition as Object).</returns>
        public override AttributeValue GetValue()
        {
            try
            {
                ITaggedObjectConditionsAccess ap = m_node.ConditionsAccess;

                return new AttributeValue(ap.GetCondition(m_tagName, m_conditionName));
            }
            catch (ProjectSecurityException ex)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
            // Reached only after a security exception; the caller then gets a default
            // AttributeValue.
            return new AttributeValue();
        }

        protected override void AdviseToDataSource()
        {
            // Registers this object for change callbacks of exactly this tag/condition pair;
            // UnadviseFromDataSource removes it with the same pair.
            m_node.ConditionsAccess.Advise(m_tagName, m_conditionName, this);
        }

        protected override void UnadviseFromDataSource()
        {
            m_node.ConditionsAccess.Unadvise(m_tagName, m_conditionName, this);
        }
        protected bool IsValidTagAndCondition(string tag, string alarmCondition)
        {
            // True only when both the tag and the condition name match this value's names exactly.
            var condi = (tag == m_tagName && m_conditionName == alarmCondition);
            return condi;
        }
    }
}
