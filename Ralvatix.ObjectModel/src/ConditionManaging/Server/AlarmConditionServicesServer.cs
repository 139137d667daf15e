/*
 * Serves remote clients with alarm acknowledgement and with queries about active and
 * unacknowledged alarm conditions, working from Guid identifiers of a project item, an object tree
 * and a tree node. Each public entry point first applies the host language to the calling thread,
 * then resolves the node or presentation through ProjectStructure and passes the work to services
 * that the project item or node returns from GetService. Acknowledgement reads each condition
 * straight from its tree node through GetConditionsDirectly, acknowledges it and writes it back
 * with SetCondition. Inactive, still unacknowledged alarms go either through the node's
 * ConditionsAccess, with an optional event-log entry, or through the acknowledgement service of
 * the project item that owns the alarm manager. Alarm lists cross the boundary as byte arrays: a
 * count followed by the items, written by the static *ToBytesArray methods and read back by their
 * BytesArrayTo* counterparts.
 */
namespace Ralvatix.ObjectModel.ConditionManaging.Server
{
    #region Using derictives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using Ralvatix.ObjectModel.AlarmServiceInterfaces;
    using Ralvatix.ObjectModel.Binding;
    using Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions;
    using Ralvatix.ObjectModel.DataBase;
    using Ralvatix.ObjectModel.ProjectManaging;
    using Ralvatix.ObjectModel.Resources;
    using Ralvatix.ObjectModel.Server;
    using Ralvatix.ObjectModel.Trees;
    using Ralvatix.Tools;
    using Ralvatix.Tools.Alarms;
    using Ralvatix.Tools.HostFramework;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.ObjectModel.PresentationManaging;
    using Ralvatix.Tools.Security;
    using Strings = Ralvatix.ObjectModel.Resources.Strings;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;

    #endregion

    /// <summary>
    /// Сервер сервисов подтверждения сигналов. 
    /// </summary>
    internal class AlarmConditionServicesServer : MarshalByRefObject
    {
        #region IAcknowledgementService Members

        /// <summary>
        /// Подтвердить сигнал.
        /// </summary>
        /// <param name="projectItemId">Идентификатор пункта проекта.</param>
        /// <param name="treeId">Идентификатор дерева объектов.</param>
        /// <param name="nodeId">Идентификатор узла дерева объектов.</param>
        /// <param name="tagName">Имя тега.</param>
        /// <param name="conditionName">Условие.</param>
        /// <param name="acknowledgerID">Идентификатор управляющего.</param>
        /// <param name="comment">Коментарий управляющего.</param>
        public void AckCondition(Guid projectItemId, Guid treeId, Guid nodeId, string tagName, string conditionName,
            string acknowledgerID, string comment)
        {
            // Applies the host's configured language to the thread serving this call, so that
            // Strings resource texts used in exceptions and log messages match it; every public
            // method in the class starts this way before doing anything else.
            HostConfiguration.Instance.ApplyLanguageToThread();

            // The as-cast gives null both when no node matches the three ids and when the node
            // found cannot give direct access to conditions, so both cases end in the same
            // TreeNodeNotFound exception.
            IDirectConditionsAccessTreeNode node = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, nodeId)
                as IDirectConditionsAccessTreeNode;

            if (node == null)
                throw new ArgumentEmptyException(Strings.TreeNodeNotFoundException);

            // A node that has no stored object is rejected before any condition lookup is
            // attempted.
            if (node.StoredObject == null)
                throw new ArgumentEmptyException(Strings.TreeObjectNotFound);

            // Reads the live condition by tag and condition name; the ParameterNotNull check stops
            // the call here when no such condition exists, so nothing is acknowledged or written.
            IAlarmCondition condition = node.DirectConditionsAccess.GetCondition(tagName, conditionName);

            Constraints.ParameterNotNull(condition, "condition");

            // The acknowledgement is applied to the fetched condition object and then stored back
            // for the same tag with SetCondition, in the same way that AckConditions handles each
            // condition it acknowledges.
            condition.AckCondition(acknowledgerID, comment);

            node.DirectConditionsAccess.SetCondition(tagName, condition);
        }

        /// <summary>
        /// Подтверждает сигнал.
        /// </summary>
        /// <param name="projectItemId">Идентификатор элемента проекта.</param>
        /// <param name="treeId">Идентификатор дерева.</param>
        /// <param name="nodeId">Идентификатор узла.</param>
        /// <param name="tagName">Имя тега.</param>
        /// <param name="conditionName">Имя условия.</param>
        /// <param name="alarmLogItemId">Идентификатор элемента лога сигналов.</param>
        /// <param name="lastChangingTime">Время возникновения сигнала.</param>
        /// <param name="acknowledgerID">Идентификатор управляющего.</param>
        /// <param name="comment">Коментарий управляющего.</param>
        public void AckCondition(Guid projectItemId, Guid treeId, Guid nodeId, string tagName, string conditionName,
            Guid alarmLogItemId, DateTime lastChangingTime, string acknowledgerID, string comment)
        {
            // Acknowledges a condition that has already been written to the alarm log, identified
            // by alarmLogItemId, rather than the live condition that the other overload
            // acknowledges.
            HostConfiguration.Instance.ApplyLanguageToThread();

            IDirectConditionsAccessTreeNode node = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, nodeId)
                as IDirectConditionsAccessTreeNode;

            if (node == null)
                throw new ArgumentEmptyException(Strings.TreeNodeNotFoundException);

            if (node.StoredObject == null)
                throw new ArgumentEmptyException(Strings.TreeObjectNotFound);

            // When no saved condition has this id, the method returns without acknowledging
            // anything and without raising an error, unlike the missing-node and missing-object
            // cases above.
            IAlarmLogItem alarmLogItem = node.DirectConditionsAccess.GetSavedConditionById(alarmLogItemId);
            if (alarmLogItem != null)
            {
                // The condition type is looked up by the type name stored in the log item; a null
                // result does not block the acknowledgement and only suppresses the event-log
                // entry below.
                string conditionTypeName = alarmLogItem.ConditionTypeName;
                AlarmConditionType conditionType;
                node.ConditionsAccess.GetConditionType(tagName, conditionTypeName, out conditionType);

                // The alarm manager comes from the node's own services and may be null; it is
                // needed only to register the acknowledgement event, not to acknowledge the log
                // item.
                IAlarmManager manager = GetAlarmManager(node);

                // Acknowledges the inactive, unacknowledged log item through ConditionsAccess for
                // the tag, passing along the acknowledger and comment.
                node.ConditionsAccess.AckUnActiveUnAckedAlarm(tagName, alarmLogItem, acknowledgerID, comment);

                //записываем сигнальные состояния в лог сообщений
                if (conditionType != null && manager != null)
                {
                    // The event is registered after the acknowledgement and only when both the
                    // condition type and the alarm manager were found.
                    RegisterConditionToEventLog(node, tagName, alarmLogItem, acknowledgerID, comment, manager,
                        conditionType);
                }
            }
        }

        /// <summary>
        /// Квитирует не активные неквитированные сигналы.
        /// </summary>
        /// <param name="projectItemId">Идентификатор элемента проекта.</param>
        /// <param name="treeId">Идентификатор дерева.</param>
        /// <param name="nodeId">Идентификатор узла.</param>
        /// <param name="name">Имя представления.</param>
        /// <param name="conditionLocators">Локаторы сигналов, которые присутствуют в представлении на окне.</param>
        /// <param name="acknowledgerId">Идентификатор управляющего.</param>
        /// <param name="comment">Комментарий управляющего.</param>
        public void AckUnActiveConditions(Guid projectItemId, Guid treeId, Guid nodeId, string name,
            IList<AlarmConditionLocator> conditionLocators, string acknowledgerId, string comment)
        {

            // Works in two passes: first it acknowledges every live condition that still needs it,
            // then it hands inactive unacknowledged alarms of each locator to the acknowledgement
            // service of the project item that owns the alarm manager.
            HostConfiguration.Instance.ApplyLanguageToThread();

            ITaggedObject node = ProjectStructure.GetTaggedObject(projectItemId, treeId, nodeId);
            IPresentation presentation = node.Presentations[name];

            // GetConditionsDirectly yields lazily, so each condition is read just before it is
            // acknowledged; locators whose node or condition cannot be read are traced there and
            // skipped.
            foreach (AckConditionsServiceHelper.ConditionInfo conditionInfo in GetConditionsDirectly(conditionLocators, presentation))
            {
                var directAccessTreeNode = conditionInfo.TreeNode as IDirectConditionsAccessTreeNode;

                // Only conditions that the helper reports as needing acknowledgement are
                // acknowledged and written back; the others are left unchanged.
                if (AckConditionsServiceHelper.NeedAckCondition(conditionInfo.Condition))
                {
                    // подтверждаем условие
                    conditionInfo.Condition.AckCondition(acknowledgerId, comment);
                    // записываем в базу
                    directAccessTreeNode.DirectConditionsAccess.SetCondition(conditionInfo.TagName, conditionInfo.Condition);
                }

            }

            // The manager is resolved once, from the first tree node that has inactive
            // unacknowledged alarms, and is reused for all later locators.
            IAlarmManager manager = null;
            foreach (var conditionLocator in conditionLocators)
            {
                // Each locator is resolved again against the presentation; results that are not
                // tagged tree nodes are skipped without any log entry.
                var treeNode = conditionLocator.ObjectLocator.Find(presentation) as ITaggedObjectTreeNode;

                if (treeNode != null)
                {

                    // The number of inactive unacknowledged alarms is derived by subtraction. For
                    // example, 5 unacknowledged alarms of which 2 are still active leave 3, so the
                    // service is called; 2 unacknowledged and 2 active give 0, and this locator is
                    // skipped.
                    int fullUnAckedCount = ActiveAlarmHelper.GetFullUnAckedAlarmsCount((ObjectTreeNode)treeNode, conditionLocator.TagDescriptorName);
                    int activeUnAckedCount = ActiveAlarmHelper.GetActiveAlarmsCount((ObjectTreeNode)treeNode, conditionLocator.TagDescriptorName);

                    int unActiveUnAckedCount = fullUnAckedCount - activeUnAckedCount;

                    // Квитируем неактивные несквитированные сигнальные состояния
                    if (unActiveUnAckedCount > 0)
                    {
                        if (manager == null)
                            manager = GetAlarmManager(treeNode);

                        // A missing project instance is an error that stops the loop, including
                        // any remaining locators.
                        Project project = Project.Instance;
                        if (project == null)
                            throw new Exception(Strings.ProjectNotFound);

                        // Finds the project item that the alarm manager is bound to by a linear
                        // search over the project's items, matching on Id; when none matches, this
                        // locator is skipped silently.
                        Guid projectItemSiredId = ((IProjectItemBoundObject)manager).ProjectItem.Id;
                        IProjectItem projectItemSired = null;

                        foreach (IProjectItem tempProjectItem in project.ProjectItems)
                        {
                            if (projectItemSiredId == tempProjectItem.Id)
                            {
                                projectItemSired = tempProjectItem;
                                break;
                            }
                        }

                        //узел, к которому привязан проигрыватель

                        if (projectItemSired != null)
                        {
                            // The acknowledgement service must exist on that project item; when it
                            // is missing, the exception message names the item.
                            IAlarmAcknowledgementService service =
                                (IAlarmAcknowledgementService)projectItemSired.GetService(typeof(IAlarmAcknowledgementService));

                            if (service == null)
                                throw new Exception(string.Format(Strings.AcknowledgementServiceNotFound,
                                    projectItemSired.Name));

                            // Any error from the service goes on to the caller, and the locators
                            // that follow are not processed.
                            try
                            {
                                service.AckUnActiveConditions(treeNode, conditionLocator.TagDescriptorName,
                                    conditionLocator.AlarmConditionName, acknowledgerId, comment);
                            }
                            catch (Exception ex)
                            {
                                throw ex;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Зарегистрировать подтверждённое сигнальное состояние.
        /// </summary>
        /// <param name="node">Узел, к которому присоединён тег с подтверждённым сигналом.</param>
        /// <param name="tagName">Имя тега.</param>
        /// <param name="alarmLogItem">Сигнальное состояние.</param>
        /// <param name="acknowledgerID">Идентификатор управляющего.</param>
        /// <param name="comment">Коментарий управляющего.</param>
        /// <param name="manager">Сервис для регистрации событий.</param>
        /// <param name="conditionType">Тип сигнала.</param>
        private void RegisterConditionToEventLog(ITaggedObjectTreeNode node, string tagName,
            IAlarmLogItem alarmLogItem, string acknowledgerID, string comment, IAlarmManager manager, AlarmConditionType conditionType)
        {
            // Starts from defaults of severity 1 and category 0, with the group taken from the log
            // item; only the dictionary branch below replaces these three values.
            string subCondition = alarmLogItem.ActiveSubCondition;
            int severity = 1;
            int category = 0;
            int groupId = alarmLogItem.GroupId;
            string message;

            if (conditionType.AckedMessage != null)
            {
                // The dictionary branch is chosen when the acked message has empty text and a
                // positive DictionaryId. Severity, category and group then come from the
                // dictionary event, and the arguments are passed in the order the dictionary
                // enumerates them to fill the event's message template.
                if (string.IsNullOrEmpty(conditionType.AckedMessage.MessageText) && conditionType.AckedMessage.DictionaryId > 0)
                {
                    DictionaryEvent dictionaryEvent = conditionType.AckedMessage.GetEventMessage(manager);
                    severity = dictionaryEvent.Severity;
                    category = dictionaryEvent.Type;
                    groupId = dictionaryEvent.Group;
                    Dictionary<string, string> argValues = GetArgsValues(conditionType.AckedMessage.Arguments, node, tagName);
                    string[] objects = new List<string>(argValues.Values).ToArray();
                    // The boolean result is not checked; if formatting fails, the message is left
                    // as an empty string and the event is still registered with it.
                    GetFormatedMessage(dictionaryEvent.Message, objects, out message);
                }
                else
                {
                    // Otherwise the configured text is used, and every {name} placeholder is
                    // replaced by that argument's value. For example, "Level {Value}" with Value
                    // read as "12.5" becomes "Level 12.5"; placeholders with no matching argument
                    // stay as written.
                    Dictionary<string, string> args = GetArgsValues(conditionType.AckedMessage.Arguments, node, tagName);
                    
                    string currentMessage = conditionType.AckedMessage.MessageText;
                    foreach (KeyValuePair<string, string> argument in args)
                    {
                        currentMessage = currentMessage.Replace("{" + argument.Key + "}", argument.Value);
                    }

                    message = currentMessage;
                }                
            }
            else
            {
                // Without an acked message, a resource template is filled with the condition type
                // name and the acknowledger, and the comment is added only when it is non-empty.
                if (string.IsNullOrEmpty(comment))
                {
                    message = string.Format(Strings.ActiveAlarmConditionAcked, conditionType.Name, acknowledgerID);
                }
                else
                {
                    message = string.Format(Strings.ActiveAlarmConditionAckedWithComment, conditionType.Name,
                        acknowledgerID, comment);
                }
            }

            // The message is always built, but it is sent only when the condition type has
            // SendEvents set.
            if (conditionType.SendEvents)
            {
                // Reports the change as an acknowledgement, with the log item's source id and its
                // original LastChangingTime tying the event to the alarm occurrence being
                // acknowledged.
                SetConditionNotification(
                    category,
                    severity,
                    groupId,
                    message,
                    subCondition,
                    ChangeMask.General,
                    NewState.Acknowledged,
                    manager,
                    acknowledgerID,
                    alarmLogItem.SourceId,
                    conditionType.Name,
                    alarmLogItem.LastChangingTime
                    );
            }
        }

        /// <summary>
        /// Зарегистрировать информацию об активации сигналов в журнале событий.
        /// </summary>
        /// <param name="categoryId">Id события из default.rdb.</param>
        /// <param name="severity">Приоритет.</param>
        /// <param name="groupId">Id группы.</param>
        /// <param name="message">Сообщение.</param>
        /// <param name="activeSubCondition">Активное подусловие.</param>
        /// <param name="mask">Маска.</param>
        /// <param name="state">Состояние.</param>
        /// <param name="manager">Сервис для регистрации событий.</param>
        /// <param name="acknowledgerID">Идентификатор управляющего.</param>
        /// <param name="sourceId">Идентификатор источника.</param>
        /// <param name="conditionTypeName">Имя типа сигнала.</param>
        /// <param name="lastChangingTime">Время возникновения сигнала.</param>
        private void SetConditionNotification(int categoryId, int severity, int groupId, string message,
            string activeSubCondition, ChangeMask mask, NewState state, IAlarmManager manager, string acknowledgerID, 
            string sourceId, string conditionTypeName, DateTime lastChangingTime)
        {
            // A registrator is obtained for each call and disposed by the using block. C# skips
            // Dispose when the value is null, so a null registrator simply means that no event is
            // written.
            using (IEventRegistrator registrator = manager.GetEventRegistrator())
            {
                if (registrator != null)
                {
                    // The registration time is the current UTC time, while lastChangingTime
                    // carries the time of the alarm itself, so the two can differ.
                    registrator.RegisterConditionEvent(
                        sourceId,
                        DateTime.UtcNow,
                        categoryId,
                        severity,
                        groupId,
                        message,
                        conditionTypeName,
                        activeSubCondition,
                        mask,
                        state,
                        192,
                        true,
                        lastChangingTime,
                        0,
                        acknowledgerID);
                }
            }
        }

        /// <summary>
        /// Получить отформатированное сообщение.
        /// </summary>
        private static bool GetFormatedMessage(string message, string[] objects, out string outMessage)
        {
            try
            {
                // Only FormatException is caught, traced and turned into an empty message with a
                // false result; any other exception from the formatter goes up to the caller.
                outMessage = StringUtilities.Format(message, objects);
            }
            catch (FormatException)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0, string.Format(Strings.FormatMessageError, message));
                outMessage = string.Empty;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Получить значения аргументов.
        /// </summary>
        /// <param name="arguments">Имена аргументов.</param>
        /// <param name="node">Узел, к которому присоединён тег.</param>
        /// <param name="tagName">Имя тега.</param>
        /// <returns>Значения аргументов по их именам.</returns>
        private Dictionary<string, string> GetArgsValues(List<string> arguments, ITaggedObjectTreeNode node, string tagName)
        {
            // Argument values are read through the node exposed by an ObjectModelBrowser built on
            // the given node, not from the given node directly.
            ObjectModelBrowser objectModelBrowser = new ObjectModelBrowser((ObjectTreeNode)node);
            ITaggedObjectTreeNode tagObject = (ITaggedObjectTreeNode)objectModelBrowser.Node;

            Dictionary<string, string> argValues = new Dictionary<string, string>();
            // Each argument name becomes a key with its value read as a string from the tag. An
            // empty list gives an empty dictionary, and a repeated name makes Dictionary.Add throw
            // ArgumentException.
            foreach(string arg in arguments)
            {
                string value = tagObject.DataAccess.GetValue(tagName, arg).AsString;
                argValues.Add(arg, value);
            }

            return argValues;

        }

        /// <summary>
        /// Сервис алармов.
        /// </summary>
        /// <param name="node">Node.</param>
        private IAlarmManager GetAlarmManager(ITaggedObjectTreeNode node)
        {
            // Returns whatever the node's service lookup gives, null included; every caller here
            // checks for null or caches the result.
            IAlarmManager alarmManager = (IAlarmManager)node.GetService(typeof (IAlarmManager));

            if (alarmManager != null)
            {
                return alarmManager;
            }
            return null;
        }
        #endregion

        /// <summary>
        /// Returns the condition locators that the combined-condition service of the project item
        /// finds for a tree node and a combined locator; GetCombinedConditionService throws when
        /// that service is missing.
        /// </summary>
        public IList<AlarmConditionLocator> GetConditionLocators(Guid projectItemId, Guid treeId, Guid nodeId, CombinedConditionLocator combinedLocator)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            ObjectTreeNode node = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, nodeId);

            ICombinedConditionService service = GetCombinedConditionService(projectItemId);
            return service.GetConditionLocators(node, combinedLocator);
        }

        /// <summary>
        /// Returns the locators that the acknowledgement area selects from the named presentation
        /// of the tagged object.
        /// </summary>
        public IList<AlarmConditionLocator> GetConditionLocators(Guid projectItemId, Guid treeId, Guid nodeId, string presentationName, IAcknowledgementArea area)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            ITaggedObject node = ProjectStructure.GetTaggedObject(projectItemId, treeId, nodeId);
            IPresentation presentation = node.Presentations[presentationName];

            IList<AlarmConditionLocator> conditionLocators = area.GetConditionLocators(presentation);
            return conditionLocators;
        }

        /// <summary>
        /// Performs only the first pass of AckUnActiveConditions: live conditions that need it are
        /// acknowledged and stored, and inactive log items are not touched.
        /// </summary>
        public void AckConditions(Guid projectItemId, Guid treeId, Guid nodeId, string name, IList<AlarmConditionLocator> conditionLocators, string userName, string comment)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            ITaggedObject node = ProjectStructure.GetTaggedObject(projectItemId, treeId, nodeId);
            IPresentation presentation = node.Presentations[name];

            foreach (AckConditionsServiceHelper.ConditionInfo conditionInfo in GetConditionsDirectly(conditionLocators, presentation))
            {
                var directAccessTreeNode = conditionInfo.TreeNode as IDirectConditionsAccessTreeNode;

                if (AckConditionsServiceHelper.NeedAckCondition(conditionInfo.Condition))
                {
                    // подтверждаем условие
                    conditionInfo.Condition.AckCondition(userName, comment);
                    // записываем в базу
                    directAccessTreeNode.DirectConditionsAccess.SetCondition(conditionInfo.TagName, conditionInfo.Condition);
                }

            }
        }

        /// <summary>
        /// Проверить условия на необходимость подтверждения.
        /// </summary>
        /// <param name="projectItemId">Id проекта.</param>
        /// <param name="treeId">Id дерева.</param>
        /// <param name="nodeId">Id узла.</param>
        /// <param name="name">Идентификатор представления.</param>
        /// <param name="conditionLocators">Локаторы условий.</param>
        /// <returns>Необходимо подтверждение или нет.</returns>
        public bool NeedAckConditions(Guid projectItemId, Guid treeId, Guid nodeId, string name, IList<AlarmConditionLocator> conditionLocators)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            ITaggedObject node = ProjectStructure.GetTaggedObject(projectItemId, treeId, nodeId);
            IPresentation presentation = node.Presentations[name];

            // Any stops at the first condition that needs acknowledgement; because
            // GetConditionsDirectly is lazy, the locators after it are neither read nor traced.
            return GetConditionsDirectly(conditionLocators, presentation).Any(conditionInfo =>
                AckConditionsServiceHelper.NeedAckCondition(conditionInfo.Condition));
        }

        /// <summary>
        /// Проверить алармы на необходимость подтверждения.
        /// </summary>
        /// <param name="projectItemId">Id проекта.</param>
        /// <param name="treeId">Id дерева.</param>
        /// <param name="nodeId">Id узла.</param>
        /// <param name="name">Id представления.</param>
        /// <param name="permitedLocators">Доступные локаторы.</param>
        /// <returns>Необходимость подтверждения.</returns>
        public bool NeedAckWithUnactiveConditions(Guid projectItemId, Guid treeId, Guid nodeId, string name,
            IList<AlarmConditionLocator> permitedLocators)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            ITaggedObject node = ProjectStructure.GetTaggedObject(projectItemId, treeId, nodeId);
            IPresentation presentation = node.Presentations[name];

            // Both checks run before their results are combined, so the inactive-condition check
            // also runs when live conditions already need acknowledgement.
            var needAckC = AckConditionsServiceHelper.NeedAckConditions(permitedLocators, presentation);
            var needAckWU = AckConditionsServiceHelper.NeedAckUnactiveConditions(permitedLocators, presentation);

            return needAckC || needAckWU;
        }

        #region Conditions Utils

        /// <summary>
        /// Turns locators into readable conditions with their tree node and tag name, skipping
        /// instead of failing on unresolved nodes, missing conditions and security refusals, so one
        /// bad locator does not stop the others.
        /// </summary>
        private static IEnumerable<AckConditionsServiceHelper.ConditionInfo> GetConditionsDirectly(IEnumerable<AlarmConditionLocator> conditionLocators, object context)
        {
            foreach (AlarmConditionLocator conditionLocator in conditionLocators)
            {
                var treeNode = conditionLocator.ObjectLocator.Find(context) as IDirectConditionsAccessTreeNode;

                // A node must resolve and must expose ConditionsAccess before any read is made;
                // otherwise a warning names the locator.
                if (treeNode != null && treeNode.ConditionsAccess != null)
                {
                    bool accessDeniedException = false;
                    IAlarmCondition condition = null;
                    //вычитывать напрямую из дерева нам нужно вне зависимости от того, показывается ли он на форме получения сигнальных состояний
                    //или нет. Но в месте обращения в базу нужен catch, так как в ней реплицируется пользователь, а в квитирующем окне нет и происходит
                    //соответсвенное Exception в Tools.
                    try
                    {
                        // The read sits in its own try block and the yield follows it because C#
                        // forbids yield return inside a try block that has a catch clause;
                        // exceptions other than ProjectSecurityException leave the iterator and
                        // end the enumeration.
                        condition = treeNode.DirectConditionsAccess.GetCondition(conditionLocator.TagDescriptorName, conditionLocator.AlarmConditionName);
                    }
                    catch (ProjectSecurityException ex)
                    {
                        // A security refusal is traced only at Information level, and the flag
                        // keeps the warning below from being written for the same locator.
                        ObjectModelLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                        accessDeniedException = true;
                    }

                    if (condition != null)
                    {
                        yield return new AckConditionsServiceHelper.ConditionInfo(
                                treeNode,
                                conditionLocator.TagDescriptorName,
                                condition);

                    }
                    else if (!accessDeniedException)
                    {
                        // A null condition without a security refusal is traced as a warning that
                        // gives the condition name, the tag and the tree node id.
                        ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format("Не удалось получить сигнальное состояние {0} тега {1} объекта {2}",
                            conditionLocator.AlarmConditionName,
                            conditionLocator.TagDescriptorName,
                            conditionLocator.ObjectLocator.TreeNodeId));
                    }
                }
                else
                {
                    ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format("Не удалось найти объект, на который указывает локатор {0}", conditionLocator.ObjectLocator));
                }
            }
        }

        #endregion

        #region IActiveAlarms Members

        /// <summary>
        /// Количество активных сигналов.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <returns>Количество активных сигналов.</returns>
        public int GetActiveCount(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            // This method and the ones after it pass work to the project item's active-alarms
            // manager; GetActiveAlarmsManager throws when the item has none.
            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            return activeAlarmsManager.ActiveCount;
        }

        /// <summary>
        /// Показывать сигнальные состояния.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <returns>Показывать сигнальные состояния.</returns>
        public bool GetShowActiveAlarms(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            return activeAlarmsManager.ShowActiveAlarms;
        }

        /// <summary>
        /// Установить новое активное сигнальное состояние.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <param name="value">Активное сигнальное состояние.</param>
        public void SetNewActiveAlarm(Guid projectItemId, bool value)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            // Stores the flag on the manager of this project item; GetNewActiveAlarm reads it back
            // from the same manager.
            activeAlarmsManager.NewActiveAlarm = value;
        }

        /// <summary>
        /// Получить новое активное сигнальное состояние.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <returns>Активное сигнальное состояние.</returns>
        public bool GetNewActiveAlarm(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            return activeAlarmsManager.NewActiveAlarm;
        }

        /// <summary>
        /// Получить количество сигнальных состояний.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <returns>Количество сигнальных состояний.</returns>
        public int GetActiveAlarmsCount(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            return activeAlarmsManager.GetActiveAlarmsCount();
        }


        /// <summary>
        /// Получить максимальную серьёзность активных сигнальных состояний.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <returns>Серьёзность.</returns>
        public int GetMaxSeverityActiveAlarms(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            return activeAlarmsManager.GetMaxSeverityActiveAlarms();
        }

        /// <summary>
        /// Получить максимальную серьёзность неактивных неквитированных сигнальных состояний.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <returns>Серьёзность.</returns>
        public int GetMaxSeverityUnActiveUnAckedAlarms(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            return activeAlarmsManager.GetMaxSeverityUnActiveUnAckedAlarms();
        }

        /// <summary>
        /// Получить максимальную серьёзность активных сигналов в дереве.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <param name="treeId">ID дерева объектов.</param>
        /// <param name="treeNodeId">ID узла дерева.</param>
        /// <returns>Серьёзность.</returns>
        public int GetMaxSeverityActiveAlarms(Guid projectItemId, Guid treeId, Guid treeNodeId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            // The tree-scoped overloads resolve the tree node from the same project item before
            // querying, so treeId and treeNodeId must belong to that item.
            ObjectTreeNode treeNode = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, treeNodeId);

            return activeAlarmsManager.GetMaxSeverityActiveAlarms(treeNode);
        }

        /// <summary>
        /// Получить максимальную серьёзность активных сигналов в дереве.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <param name="treeId">ID дерева объектов.</param>
        /// <param name="treeNodeId">ID узла дерева.</param>
        /// <param name="tagName">Имя тега.</param>
        /// <returns>Серьёзность.</returns>
        public int GetMaxSeverityActiveAlarms(Guid projectItemId, Guid treeId, Guid treeNodeId, string tagName)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            var activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            var treeNode = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, treeNodeId);

            // Narrows the maximum severity to one tag of the node, unlike the overload above,
            // which covers the whole node.
            return activeAlarmsManager.GetMaxSeverityActiveAlarms(treeNode, tagName);
        }



        /// <summary>
        /// Количество несквитированных сигнальных состояний.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <returns>Количество несквитированных сигнальных состояний.</returns>
        public int GetFullUnAckedAlarmsCount(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            return activeAlarmsManager.GetFullUnAckedAlarmsCount();
        }

        /// <summary>
        /// Количество несквитированых сигнальных состояний в дереве.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <param name="treeId">ID дерева Tag.</param>
        /// <param name="treeNodeId">ID узла дерева.</param>
        /// <returns>Количество несквитированных сигнальных состояний.</returns>
        public int GetFullUnAckedAlarmsCount(Guid projectItemId, Guid treeId, Guid treeNodeId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            ObjectTreeNode treeNode = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, treeNodeId);

            // Counts the unacknowledged alarms for the given node; the tag overload below narrows
            // the count to one tag.
            return activeAlarmsManager.GetFullUnAckedAlarmsCount(treeNode);
        }

        /// <summary>
        /// Количество несквитированных сигнальных состояний для указанного тэга
        /// </summary>
        public int GetFullUnAckedAlarmsCount(Guid projectItemId, Guid treeId, Guid treeNodeId, string tagName)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            ObjectTreeNode treeNode = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, treeNodeId);

            return activeAlarmsManager.GetFullUnAckedAlarmsCount(treeNode, tagName);
        }

        /// <summary>
        /// Количество активных сигнальных состояний в дереве.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <param name="treeId">ID дерева Tag.</param>
        /// <param name="treeNodeId">ID узла дерева.</param>
        /// <returns>Количество активных сигнальных состояний.</returns>
        public int GetActiveAlarmsCount(Guid projectItemId, Guid treeId, Guid treeNodeId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            ObjectTreeNode treeNode = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, treeNodeId);

            return activeAlarmsManager.GetActiveAlarmsCount(treeNode);
        }

        /// <summary>
        /// Количество активных сигнальных состояний для указанного тэга
        /// </summary>
        public int GetActiveAlarmsCount(Guid projectItemId, Guid treeId, Guid treeNodeId, string tagName)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            ObjectTreeNode treeNode = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, treeNodeId);

            return activeAlarmsManager.GetActiveAlarmsCount(treeNode, tagName);
        }

        /// <summary>
        /// Список активных сигнальных состояний.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <returns>Список активных сигналов.</returns>
        public byte[] GetActiveAlarms(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            // The alarms are serialized to a byte array for the caller; BytesArrayToActiveAlarms
            // reverses the format.
            return ActiveAlarmsToBytesArray(activeAlarmsManager.GetActiveAlarms());
        }

        /// <summary>
        /// Список неактивных неквитированных сигнальных состояний.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <returns>Список неактивных неквитированных сигнальных состояний.</returns>
        public byte[] GetUnActiveUnAckedAlarms(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            // Log items are serialized with the log-item format, which clients read back with
            // BytesArrayToAlarmLogItems rather than with the active-alarm reader.
            return AlarmLogItemsToBytesArray(activeAlarmsManager.GetUnActiveUnAckedAlarms());
        }

        /// <summary>
        /// Получить количество неактивных неквитированных сигнальных состояний.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <returns>Количество неактивных неквитированных сигнальных состояний.</returns>
        public int GetUnActiveUnAckedAlarmsCount(Guid projectItemId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            // The count of inactive unacknowledged alarms comes from the manager's
            // GetUnActiveAlarmsCount.
            return activeAlarmsManager.GetUnActiveAlarmsCount();
        }
        
        /// <summary>
        /// Количество неактивных неквитированных сигнальных состояний в дереве.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <param name="treeId">ID дерева Tag.</param>
        /// <param name="treeNodeId">ID узла дерева.</param>
        /// <returns>Количество неактивных неквитированных сигнальных состояний.</returns>
        public int GetUnActiveUnAckedAlarmsCount(Guid projectItemId, Guid treeId, Guid treeNodeId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            ObjectTreeNode treeNode = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, treeNodeId);

            return activeAlarmsManager.GetUnActiveAlarmsCount(treeNode);
        }

        /// <summary>
        /// Количество неактивных несквитированных сигнальных состояний для указанного тэга
        /// </summary>
        public int GetUnActiveUnAckedAlarmsCount(Guid projectItemId, Guid treeId, Guid treeNodeId, string tagName)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            ObjectTreeNode treeNode = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, treeNodeId);

            return activeAlarmsManager.GetUnActiveAlarmsCount(treeNode, tagName);
        }

        /// <summary>
        /// Список активных сигнальных состояний в дереве.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <param name="treeId">ID дерева Tag.</param>
        /// <param name="treeNodeId">ID узла дерева.</param>
        /// <returns>Список активных сигналов.</returns>
        public byte[] GetActiveAlarms(Guid projectItemId, Guid treeId, Guid treeNodeId)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            ObjectTreeNode treeNode = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, treeNodeId);

            return ActiveAlarmsToBytesArray(activeAlarmsManager.GetActiveAlarms(treeNode));
        }


        /// <summary>
        /// Список активных сигнальных состояний для указанного узла и тега
        /// </summary>
        public byte[] GetActiveAlarms(Guid projectItemId, Guid treeId, Guid treeNodeId, string tagName)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            IActiveAlarmsManager activeAlarmsManager = GetActiveAlarmsManager(projectItemId);
            ObjectTreeNode treeNode = ProjectStructure.GetObjectTreeNode(projectItemId, treeId, treeNodeId);

            return ActiveAlarmsToBytesArray(activeAlarmsManager.GetActiveAlarms(treeNode, tagName));
        }

        /// <summary>
        /// Преобразовать список неактивных неквитированных сигнальных состояний в массив байт.
        /// </summary>
        /// <param name="alarms">Список сигнальных состояний.</param>
        /// <returns>Массив байт.</returns>
        public static byte[] AlarmLogItemsToBytesArray(ICollection<AlarmLogItem> alarms)
        {
            // Writes an Int32 item count followed by each item in the collection's enumeration
            // order, using UTF-16 text encoding. For example, an empty collection produces just
            // the 4 bytes of a zero count.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.Unicode))
                {
                    // The count is written first so that the reader can size its array before
                    // reading any item; the reader depends on this order.
                    binaryWriter.Write(alarms.Count);

                    foreach (AlarmLogItem alarm in alarms)
                        AlarmLogItem.Write(binaryWriter, alarm);

                    binaryWriter.Flush();
                }

                memoryStream.Flush();
                // Disposing the BinaryWriter also closes the memory stream, but
                // MemoryStream.ToArray still returns the contents of a closed stream.
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Преобразовать список активных сигнальных состояний в массив байт.
        /// </summary>
        /// <param name="alarms">Список активных сигнальных состояний.</param>
        /// <returns>Массив байт.</returns>
        public static byte[] ActiveAlarmsToBytesArray(ICollection<ActiveAlarm> alarms)
        {
            // Uses the same layout as AlarmLogItemsToBytesArray, an Int32 count and then the
            // items, but each item is written by ActiveAlarm.Write, so the two formats cannot be
            // read with each other's reader.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream, Encoding.Unicode))
                {
                    // The count written here must match the number of items the loop writes,
                    // because the reader trusts it to know how many items to read.
                    binaryWriter.Write(alarms.Count);

                    foreach (ActiveAlarm alarm in alarms)
                        ActiveAlarm.Write(binaryWriter, alarm);

                    binaryWriter.Flush();
                }

                memoryStream.Flush();
                return memoryStream.ToArray();
            }
        }


        /// <summary>
        /// Иницилизировать список неактивных неквитированных сигнальных состояний из массива байт (с сервера).
        /// </summary>
        /// <param name="alarmsAsByteArray">Массив байт.</param>
        /// <returns>Список сигнальных состояний.</returns>
        public static IList<AlarmLogItem> BytesArrayToAlarmLogItems(byte[] alarmsAsByteArray)
        {
            AlarmLogItem[] alarms;
            // Reads the layout written by AlarmLogItemsToBytesArray. The encoding must stay
            // Unicode on both sides, a negative count makes the array allocation throw
            // OverflowException, and a truncated array ends in EndOfStreamException.
            using (MemoryStream memoryStream = new MemoryStream(alarmsAsByteArray))
            {
                using (BinaryReader binaryReader = new BinaryReader(memoryStream, Encoding.Unicode))
                {
                    int count = binaryReader.ReadInt32();
                    alarms = new AlarmLogItem[count];

                    for (int i = 0; i < count; ++i)
                        alarms[i] = AlarmLogItem.Read(binaryReader);
                }
            }
            return alarms;
        }

        /// <summary>
        /// Иницилизировать список активных сигнальных состояний из массива байт.
        /// </summary>
        /// <param name="alarmsAsByteArray">Массив байт.</param>
        /// <returns>Список активных сигнальных состояний.</returns>
        public static IList<ActiveAlarm> BytesArrayToActiveAlarms(byte[] alarmsAsByteArray)
        {
            ActiveAlarm[] alarms;
            using (MemoryStream memoryStream = new MemoryStream(alarmsAsByteArray))
            {
                using (BinaryReader binaryReader = new BinaryReader(memoryStream, Encoding.Unicode))
                {
                    // Reads the Int32 count written by ActiveAlarmsToBytesArray and then exactly
                    // that many items; bytes left after the last item are ignored.
                    int count = binaryReader.ReadInt32();
                    alarms = new ActiveAlarm[count];

                    for (int i = 0; i < count; ++i)
                        alarms[i] = ActiveAlarm.Read(binaryReader);
                }
            }
            return alarms;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Получить менеджер активных сигнальных состояний.
        /// </summary>
        /// <param name="projectItemId">ID ProjectItem.</param>
        /// <returns>Менеджер активных сигнальных состояний.</returns>
        private static IActiveAlarmsManager GetActiveAlarmsManager(Guid projectItemId)
        {
            IProjectItem projectItem = ProjectStructure.GetProjectItem(projectItemId);

            IActiveAlarmsManager manager;
            // The service lookup runs under a lock on the project item, so it is serialized with
            // any other code that locks the same item; a missing manager becomes an
            // ObjectModelServerException that names the interface.
            lock (projectItem)
            {
                manager = (IActiveAlarmsManager)projectItem.GetService(typeof(IActiveAlarmsManager));
            }

            if (manager == null)
                throw new ObjectModelServerException(string.Format(Strings.ServiceNotFound, "IActiveAlarmsManager"));

            return manager;
        }

        private static ICombinedConditionService GetCombinedConditionService(Guid projectItemId)
        {
            IProjectItem projectItem = ProjectStructure.GetProjectItem(projectItemId);

            ICombinedConditionService manager;

            // Looks up the combined-condition service under the same lock on the project item as
            // the active-alarms lookup, and fails in the same way when the service is missing.
            lock (projectItem)
            {
                manager = (ICombinedConditionService) projectItem.GetService(typeof (ICombinedConditionService));
            }

            if (manager == null)
                throw new ObjectModelServerException(string.Format(Strings.ServiceNotFound, "ICombinedConditionService"));

            return manager;
        }
        #endregion
    }
}
