/*
 * Acknowledges alarm conditions on tree nodes: a single condition on one tag, every condition an
 * acknowledgement area resolves to within a presentation, or the inactive but unacknowledged
 * alarms left behind by conditions that have fired. Area-based calls first turn the area into
 * condition locators; an empty list is logged as a warning and ends the call. The actual state
 * changes go to AckConditionsServiceHelper or to the node's ConditionsAccess. Inactive
 * acknowledgements are also written to the event log through the node's alarm manager. When the
 * project runs with reservation and this server is master, each acknowledgement is also saved
 * through the ReservationManager so the other server can repeat it.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools.Alarms;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.Resources;
using System.Diagnostics;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    /// <summary>
    /// Сервис квитирования условий.
    /// </summary>
    public sealed class AlarmConditionServices : IAlarmAcknowledgementService, ICombinedConditionService, ILocalAlarmAcknowledgementService
    {
        /// <summary>
        /// Квитировать активное условие отдельного тега.
        /// </summary>
        /// <param name="node">
        /// Элемент дерева, на котором размещён тег.
        /// </param>
        /// <param name="tagName">
        /// Имя тега, на котором размещено условие.
        /// </param>
        /// <param name="condition">
        /// Квитируемое условие.
        /// </param>
        /// <param name="acknowledgerId">
        /// Идентификатор квитирования.
        /// </param>
        /// <param name="comment">
        /// Комментарий квитирования.
        /// </param>
        public void AckCondition(ITaggedObjectTreeNode node, string tagName, IAlarmCondition condition, string acknowledgerId, string comment)
        {
            Constraints.ParameterNotNull(node, "node");
            Constraints.ParameterNotNullOrEmpty(tagName, "tagName");
            Constraints.ParameterNotNull(condition, "condition");
            Constraints.ParameterNotNull(node.ConditionsAccess, "ConditionsAccess");

            // The permission check uses the condition's name and runs before anything is changed,
            // so the condition and the node stay as they were if the check stops the call.
            AckConditionsServiceHelper.CheckPremission(node, tagName, condition.Name);
            // The time is taken before acknowledging and is passed on to the reservation save as
            // the server-side acknowledgement time.
            DateTime currentTime = DateTime.Now;
            condition.AckCondition(acknowledgerId, comment);

            // The acknowledged condition is written back through ConditionsAccess so the node's
            // stored copy matches the object the caller changed; the reservation save only follows
            // once this has succeeded.
            node.ConditionsAccess.SetCondition(tagName, condition);
            SaveAckActiveCondition(node, tagName, condition, acknowledgerId, comment, currentTime);
        }

        /// <summary>
        /// Квитировать множество условий, которые могут находиться на разных тегах аннотации Presentation.
        /// </summary>
        /// <param name="ownerPresentation">Представление. 
        /// </param>
        /// <param name="area">Область квитирования.</param>
        /// <param name="acknowledgerId">
        /// Идентификатор квитирования.
        /// </param>
        /// <param name="comment">
        /// Комментарий.
        /// </param>
        public void AckConditions(IPresentation ownerPresentation, IAcknowledgementArea area, string acknowledgerId, string comment)
        {
            // Получаем список локаторов
            IList<AlarmConditionLocator> conditionLocators = GetConditionLocators(area, ownerPresentation);
            // An empty list also covers an area whose lookup threw, because GetConditionLocators
            // logs the exception and returns an empty array; neither the acknowledgement nor the
            // reservation save happens then.
            if (conditionLocators.Count < 1)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                    string.Format(Strings.AcknowledgementAreaNotFound, area.DisplayName));
                return;
            }
            DateTime currentTime = DateTime.UtcNow;
            // The helper acknowledges every located condition, and only after that is the
            // area-level acknowledgement recorded for reservation, stamped with the time taken
            // just before.
            AckConditionsServiceHelper.AckConditions(conditionLocators, ownerPresentation, acknowledgerId, comment);
            SaveAckConditionsForReserve(ownerPresentation, area, acknowledgerId, comment, currentTime);
        }

        /// <summary>
        /// Квитировать неактивный сигнал
        /// </summary>
        /// <param name="ownerPresentation">Представление</param>
        /// <param name="acknowledgementArea">Область квитирования</param>
        /// <param name="acknowledgerId">Оператор</param>
        /// <param name="comment">Коментарий</param>
        public void AckWithUnactiveConditions(IPresentation ownerPresentation, IAcknowledgementArea acknowledgementArea, string acknowledgerId, string comment)
        {
            // Same locator resolution as AckConditions: an unresolvable or empty area ends the
            // call with a warning and nothing is acknowledged.
            IList<AlarmConditionLocator> conditionLocators = GetConditionLocators(acknowledgementArea, ownerPresentation);
            if (conditionLocators.Count < 1)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                    string.Format(Strings.AcknowledgementAreaNotFound, acknowledgementArea.DisplayName));
                return;
            }
            // Active conditions are acknowledged first, so the counts read in the loop below
            // reflect the state after that step.
            AckConditionsServiceHelper.AckConditions(conditionLocators, ownerPresentation, acknowledgerId, comment);

            IAlarmManager alarmManager = null;

            // На всякий пожарный, сработанные квитированные АС + сработанные несквитированные = общее кол-во сработанных несквитированных
            // один из методов выше должен были сквитировать все квит-АС, остаётся квитировать неактивные несквитированные сигналы
            DateTime currentTime = DateTime.UtcNow;
            // Each locator is handled on its own; nodes that cannot be found, or are not tagged
            // nodes, are skipped without error.
            foreach (AlarmConditionLocator loc in conditionLocators)
            {
                ITaggedObjectTreeNode currentNode = loc.ObjectLocator.Find(ownerPresentation) as ITaggedObjectTreeNode;
                if (currentNode == null)
                    continue;
                // The count of inactive unacknowledged alarms is the difference of the two helper
                // counts, e.g. 5 from GetFullUnAckedAlarmsCount and 3 from GetActiveAlarmsCount
                // give 2, so this tag still has two alarms to acknowledge; zero or less means
                // nothing to do.
                int active = ActiveAlarmConditions.ActiveAlarmHelper.GetFullUnAckedAlarmsCount((ObjectTreeNode)currentNode, loc.TagDescriptorName);
                int unactive = ActiveAlarmConditions.ActiveAlarmHelper.GetActiveAlarmsCount((ObjectTreeNode)currentNode, loc.TagDescriptorName);
                int unactiveUnAcked = active - unactive;
                if (unactiveUnAcked > 0)
                {
                    // The alarm manager is looked up from the first node that has inactive
                    // alarms and yields one, and reused for every later locator in the area.
                    if (alarmManager == null)
                    {
                        alarmManager = GetAlarmManager(currentNode);
                    }
                    // When no manager was found the locator is skipped, and because the variable
                    // stays null the next locator with inactive alarms tries the lookup again.
                    if (alarmManager == null)
                        continue;
                    // The project singleton is required here; without it the whole call throws,
                    // even if earlier locators were already acknowledged.
                    Project project = Project.Instance;
                    if (project == null)
                        throw new Exception(Strings.ProjectNotFound);
                    // The alarm manager must also implement IProjectItemBoundObject, otherwise
                    // this cast throws; its project item Id is what links it to a project item.
                    Guid guid = ((IProjectItemBoundObject)alarmManager).ProjectItem.Id;
                    IProjectItem projectItem = null;
                    // Linear search of the project's items for the one with the same Id; the first
                    // match is used.
                    foreach (IProjectItem item in project.ProjectItems)
                    {
                        if (guid == item.Id)
                        {
                            projectItem = item;
                            break;
                        }
                    }
                    // If no project item matches the Id, this locator is passed over silently.
                    if (projectItem != null)
                    {
                        // Если служба не установлена появлялась ошибка. Нужно сообщать об этом при квитировании.
                        IAlarmAcknowledgementService acknowledgmentService = (IAlarmAcknowledgementService)projectItem.GetService(typeof(IAlarmAcknowledgementService));
                        if (acknowledgmentService == null)
                        {
                            throw new Exception(String.Format(Strings.AcknowledgementServiceNotFound, projectItem.Name));
                        }
                        try
                        {
                            // The acknowledgement is delegated to the project item's own service;
                            // the locator's alarm condition name is passed as the condition type
                            // name argument of AckUnActiveConditions.
                            acknowledgmentService.AckUnActiveConditions(currentNode, loc.TagDescriptorName, loc.AlarmConditionName, acknowledgerId, comment);
                        }
                        catch (Exception e)
                        {
                            throw e;
                        }
                    }
                }
            }
            // The reservation record is written once for the whole area after all locators, using
            // the time taken before the loop; an exception from any locator skips it.
            SaveAckConditionsForReserve(ownerPresentation, acknowledgementArea, acknowledgerId, comment, currentTime);
        }

        /// <summary>
        /// Проверяет, есть ли условия, требующие квитирования.
        /// </summary>
        /// <param name="ownerPresentation">Представление.
        /// </param>
        /// <param name="area">Область квитирования.</param>
        /// <returns>
        /// true, если есть условия, требующий квитирования.
        /// </returns>
        public bool NeedAckConditions(IPresentation ownerPresentation, IAcknowledgementArea area)
        {
            IList<AlarmConditionLocator> conditionLocators = GetConditionLocators(area, ownerPresentation);
            // Returns false both for an area with no conditions and for an area whose lookup
            // failed, logging a warning in either case.
            if (conditionLocators.Count == 0)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                    string.Format(Strings.AcknowledgementAreaNotFound, area.DisplayName));
                return false;
            }
            return AckConditionsServiceHelper.NeedAckConditions(conditionLocators, ownerPresentation);
        }

        /// <summary>
        /// Проверяет, есть ли неактивные  и несквитированные сигналы
        /// </summary>
        /// <param name="ownedPresentation">Представление</param>
        /// <param name="acknowledgementArea">Область квитирования</param>
        /// <returns>true - есть есть неактивные  и несквитированные сигналы</returns>
        public bool NeedAckWithUnactiveConditions(IPresentation ownedPresentation, IAcknowledgementArea acknowledgementArea)
        {
            IList<AlarmConditionLocator> conditionLocators = GetConditionLocators(acknowledgementArea, ownedPresentation);
            if (conditionLocators.Count == 0)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                    string.Format(Strings.AcknowledgementAreaNotFound, acknowledgementArea.DisplayName));
                return false;
            }

            // Both helpers are always evaluated because the result is combined with the
            // non-short-circuit operator below.
            bool needActiveConditions = AckConditionsServiceHelper.NeedAckConditions(conditionLocators, ownedPresentation);
            bool needUnActiveConditions = AckConditionsServiceHelper.NeedAckUnactiveConditions(conditionLocators, ownedPresentation);
            return needActiveConditions | needUnActiveConditions;
        }

        public void LocalAckWithUnactiveConditions(IPresentation ownerPresentation, IAcknowledgementArea area, string acknowledgerID, string comment)
        {
            // Takes the same path as AckWithUnactiveConditions, reservation save included.
            AckWithUnactiveConditions(ownerPresentation, area, acknowledgerID, comment);
        }

        /// <summary>
        /// Квитировать неактивное условие сработавшего сигнала
        /// </summary>
        /// <param name="node">Объект</param>
        /// <param name="tagName">Тег</param>
        /// <param name="alarmLogItem">Условие</param>
        /// <param name="acknowledgerId">Идентификатор квитирования</param>
        /// <param name="comment">Коментарий</param>
        public void AckCondition(ITaggedObjectTreeNode node, string tagName, IAlarmLogItem alarmLogItem, string acknowledgerId, string comment)
        {
            Constraints.ParameterNotNull(node, "node");
            Constraints.ParameterNotNullOrEmpty(tagName, "tagName");
            Constraints.ParameterNotNull(alarmLogItem, "condition");
            Constraints.ParameterNotNull(node.ConditionsAccess, "ConditionsAccess");

            // The permission check here uses the log item's SourceId rather than a condition name.
            AckConditionsServiceHelper.CheckPremission(node, tagName, alarmLogItem.SourceId);

            string conditionTypeName = alarmLogItem.ConditionTypeName;
            AlarmConditionType conditionType;
            // The condition type is looked up by the log item's type name and may come back null;
            // the acknowledgement below still happens in that case.
            node.ConditionsAccess.GetConditionType(tagName, conditionTypeName, out conditionType);

            // для регистрации квитирования в журнале событий
            IAlarmManager manager = GetAlarmManager(node);

            DateTime currentTime = DateTime.Now;
            // The item is acknowledged before the event is registered, so a failure while
            // registering leaves the acknowledgement in place.
            node.ConditionsAccess.AckUnActiveUnAckedAlarm(tagName, alarmLogItem, acknowledgerId, comment);
            // Event-log registration and the reservation save both require a known condition type
            // and an alarm manager; otherwise the acknowledgement stays local and unrecorded.
            if (conditionType != null && manager != null)
            {
                RegisterConditionToEventLog(node, tagName, alarmLogItem, acknowledgerId, comment, manager, conditionType);
                SaveAckUnActiveCondition(node, tagName, alarmLogItem, acknowledgerId, comment, currentTime);
            }
        }

        /// <summary>
        /// Квитируем событие по внешнему условию
        /// </summary>
        /// <param name="node"></param>
        /// <param name="tagName"></param>
        /// <param name="conditionTypeName"></param>
        /// <param name="acknowledgerId"></param>
        /// <param name="comment"></param>
        public void AckUnActiveConditions(ITaggedObjectTreeNode node, string tagName, string conditionTypeName, string acknowledgerId, string comment)
        {
            Constraints.ParameterNotNull(node, "node");
            Constraints.ParameterNotNullOrEmpty(tagName, "tagName");
            Constraints.ParameterNotNull(node.ConditionsAccess, "ConditionsAccess");

            ITaggedObjectConditionsAccess conditions = node.ConditionsAccess;
            AlarmConditionType conditionType;
            // A null condition type here only disables event-log registration; the alarms are
            // still acknowledged.
            conditions.GetConditionType(tagName, conditionTypeName, out conditionType);

            IAlarmManager manager = GetAlarmManager(node);

            // Collects every inactive unacknowledged alarm of this condition type on the tag; a
            // null or empty result makes the call do nothing.
            List<IAlarmLogItem> unActiveUnskedAlarms = conditions.GetUnActiveUnAckedAlarms(node, tagName, conditionTypeName);

            if (unActiveUnskedAlarms != null && unActiveUnskedAlarms.Count > 0)
            {
                // Permission is checked once, against the SourceId of the first alarm, and that
                // check covers the whole batch acknowledged next.
                string sourceId = unActiveUnskedAlarms[0].SourceId;
                AckConditionsServiceHelper.CheckPremission(node, tagName, sourceId);
                // All collected alarms are acknowledged in one call before any of them is
                // registered in the event log.
                conditions.AckUnActiveUnAckedAlarms(tagName, unActiveUnskedAlarms, acknowledgerId, comment);

                // One event-log entry is registered per acknowledged alarm, each with that alarm's
                // own source and last change time.
                foreach (IAlarmLogItem alarmLogItem in unActiveUnskedAlarms)
                {
                    if (conditionType != null && manager != null)
                    {
                        RegisterConditionToEventLog(node, tagName, alarmLogItem, acknowledgerId, comment, manager, conditionType);
                    }
                }
            }
        }

        /// <summary>
        /// Функция регистрации события, для квитирования выбранных сигналов
        /// </summary>
        /// <param name="node">Объект</param>
        /// <param name="tagName">Источник</param>
        /// <param name="alarmLogItem">Сигнал</param>
        /// <param name="acknowledgerID">Оператор</param>
        /// <param name="comment">Комментарий</param>
        private void RegisterConditionToEventLog(ITaggedObjectTreeNode node, string tagName, IAlarmLogItem alarmLogItem, string acknowledgerID, string comment, IAlarmManager manager,
            AlarmConditionType conditionType)
        {
            string activeSubCondition = alarmLogItem.ActiveSubCondition;

            // Defaults for the event: severity 1, category 0 and the alarm's own group; only the
            // dictionary branch replaces them.
            int severity = 1, type = 0, group = alarmLogItem.GroupId;
            // Ищем в словаре, если нет словного сообщения, то берем из условия

            string message;

            if (conditionType.AckedMessage != null)
            {
                // The dictionary message is used only when the condition has no inline text and a
                // positive dictionary id; otherwise the inline text, which may be empty, is used.
                if (string.IsNullOrEmpty(conditionType.AckedMessage.MessageText) && conditionType.AckedMessage.DictionaryId > 0)
                {
                    DictionaryEvent de = conditionType.AckedMessage.GetEventMessage(manager);
                    severity = de.Severity;
                    type = de.Type;
                    group = de.Group;

                    // Argument values are read from the node's tag in the order the condition
                    // lists them and passed as positional format arguments to the dictionary
                    // message.
                    Dictionary<string, string> argsValues = GetArgsValues(conditionType.AckedMessage.Arguments, node, tagName);
                    string[] argsValue = new List<string>(argsValues.Values).ToArray();

                    // The success flag is ignored; on a bad format string the message becomes
                    // empty and the error is traced by GetFormatedMessage.
                    GetFormatedMessage(de.Message, argsValue, out message);
                }
                else
                {
                    Dictionary<string, string> argsValues = GetArgsValues(conditionType.AckedMessage.Arguments, node, tagName);
                    string messageText = conditionType.AckedMessage.MessageText;

                    // Inline text uses named placeholders: with text "Level {L} acked" and
                    // argument L whose tag value reads "42", the result is "Level 42 acked".
                    foreach (var variablePair in argsValues)
                    {
                        messageText = messageText.Replace("{" + variablePair.Key + "}", variablePair.Value);
                    }

                    message = messageText;
                }
            }
            else
            {
                // Without an acknowledgement message the text is built from resource strings with
                // the condition type name and acknowledger, and the comment is added only when it
                // is not empty.
                message = string.IsNullOrEmpty(comment) ? String.Format(Strings.ActiveAlarmConditionAcked, conditionType.Name, acknowledgerID)
                                                     : String.Format(Strings.ActiveAlarmConditionAckedWithComment, conditionType.Name, acknowledgerID, comment);
            }

            // The message is still built when SendEvents is off, but nothing is registered.
            if (conditionType.SendEvents)
            {
                this.SetConditionNotification(type, severity, group, message, activeSubCondition,
                    ChangeMask.Acknowledged, NewState.OffState,
                    manager, acknowledgerID, alarmLogItem.SourceId, conditionType.Name, alarmLogItem.LastChangingTime);
            }
        }

        /// <summary>
        /// Отправка события в EventLog
        /// </summary>
        /// <param name="categoryId">Категория</param>
        /// <param name="severity">Серьезность</param>
        /// <param name="groupId">Группв</param>
        /// <param name="message">Сообщение</param>
        /// <param name="mask">AlarmServiceInterfaces.ChangeMask</param>
        /// <param name="state">AlarmServiceInterfaces.NewState</param>
        /// <param name="manager">AlarmServiceInterfaces.IAlarmManager</param>
        /// <param name="sourceId">Источник</param>
        /// <param name="conditionTypeName">Тип условия</param>
        private void SetConditionNotification(int categoryId, int severity,
            int groupId, string message, string activeSubCondition, ChangeMask mask, NewState state,
            IAlarmManager manager, string acknowledgerID, string sourceId, string conditionTypeName, DateTime lastChangingTime)
        {
            // The registrator is disposed after a single registration; a null registrator means
            // nothing is recorded and no error is raised.
            using (IEventRegistrator registrator = manager.GetEventRegistrator())
            {
                if (registrator != null)
                {
                    // The event time is the current UTC time, while the alarm's own last change
                    // time is passed separately.
                    registrator.RegisterConditionEvent(sourceId, DateTime.UtcNow, categoryId, severity, groupId, message, conditionTypeName, activeSubCondition,
                        mask, state, 192, true, lastChangingTime, 0, acknowledgerID);
                }
            }
        }

        /// <summary>
        /// Formats with StringUtilities; on FormatException it traces the bad pattern, outputs an
        /// empty string and returns false instead of throwing.
        /// </summary>
        private static bool GetFormatedMessage(string message, string[] objects, out string outMessage)
        {
            try
            {
                outMessage = StringUtilities.Format(message, objects);
            }
            catch (FormatException)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0,
                    string.Format(Strings.FormatMessageError, message));
                outMessage = string.Empty;
                return false;
            }

            return true;
        }

        private Dictionary<string, string> GetArgsValues(List<string> arguments, ITaggedObjectTreeNode node, string tagName)
        {
            // Values are read from the browser's node, not directly from the node given; a
            // duplicate argument name makes Dictionary.Add throw ArgumentException.
            ObjectModelBrowser browser = new ObjectModelBrowser((ObjectTreeNode)node);
            ITaggedObjectTreeNode currentNode = (ITaggedObjectTreeNode)browser.Node;
            Dictionary<string, string> argsValues = new Dictionary<string, string>();

            foreach (string variable in arguments)
            {
                string variableValue = currentNode.DataAccess.GetValue(tagName, variable).AsString;
                argsValues.Add(variable, variableValue);
            }

            return argsValues;
        }

        private IAlarmManager GetAlarmManager(ITaggedObjectTreeNode node)
        {
            // Returns whatever the node's service lookup yields, so callers must handle null.
            IAlarmManager alarmManager = (IAlarmManager)node.GetService(typeof(IAlarmManager));
            if (alarmManager != null)
            {
                return alarmManager;
            }
            return null;
        }

        /// <summary>
        /// Any exception from the area is traced and turned into an empty array, which callers
        /// report as an area that was not found.
        /// </summary>
        private static IList<AlarmConditionLocator> GetConditionLocators(IAcknowledgementArea area, IPresentation presentation)
        {
            try
            {
                return area.GetConditionLocators(presentation);
            }
            catch (Exception exception)
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Error, 0, exception);
            }
            return new AlarmConditionLocator[0];
        }

        /// <summary>
        /// Возвращает список локаторов для данной области комбинированных условий 
        /// </summary>
        /// <param name="combinedLocator">Область комбинированных условия
        /// </param>
        /// <param name="treeNode">Дерево, на котором находится область</param>
        /// <returns></returns>
        public System.Collections.Generic.IList<AlarmConditionLocator> GetConditionLocators(ObjectTreeNode treeNode, CombinedConditionLocator combinedLocator)
        {
            Constraints.CheckNotNull(treeNode, "treeNode");
            Constraints.CheckNotNull(combinedLocator, "combinedLocator");
            // No presentation is passed to the combined locator here, only the tree node.
            return combinedLocator.GetConditionLocators(treeNode, null);
        }

        #region ILocalAlarmAcknowledgementService Members

        /// <summary>
        /// Локально квитирует активное условие.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="tagName"></param>
        /// <param name="condition"></param>
        /// <param name="acknowledgerID"></param>
        /// <param name="comment"></param>
        public void LocalAckCondition(ITaggedObjectTreeNode node, string tagName, IAlarmCondition condition, string acknowledgerID, string comment)
        {
            // Local acknowledgement goes through the same path as AckCondition, including the
            // permission check and reservation save.
            AckCondition(node, tagName, condition, acknowledgerID, comment);
        }

        /// <summary>
        /// Локально квитирует активные условия.
        /// </summary>
        /// <param name="ownerPresentation"></param>
        /// <param name="area"></param>
        /// <param name="acknowledgerID"></param>
        /// <param name="comment"></param>
        public void LocalAckConditions(IPresentation ownerPresentation, IAcknowledgementArea area, string acknowledgerID, string comment)
        {
            // Same as AckConditions, including the reservation save.
            AckConditions(ownerPresentation, area, acknowledgerID, comment);
        }

        #endregion

        #region резервирование
        /// <summary>
        /// Runs after the acknowledgement itself, so a missing acknowledgerId or a null comment
        /// makes these checks throw even though the conditions have already been acknowledged.
        /// </summary>
        private static void SaveAckConditionsForReserve(IPresentation ownerPresentation, IAcknowledgementArea acknowledgementArea, string acknowledgerId, string comment, DateTime ackServerTime)
        {
            Constraints.CheckNotNull(ownerPresentation, "ownerPresentation");
            Constraints.CheckNotNull(acknowledgementArea, "acknowledgementArea");
            Constraints.CheckNotNullOrEmpty(acknowledgerId, "acknowledgerId");
            Constraints.CheckNotNull(comment, "comment");
            Constraints.CheckNotNull(ackServerTime, "ackServerTime");

            IProjectItem projectItem = ownerPresentation.ProjectItem;

            ReservationManager reservationManager = (ReservationManager)projectItem.GetService(typeof(ReservationManager));
            // Saved only when a ReservationManager exists, reservation is enabled and this server
            // holds master status; a standby server or a project without reservation records
            // nothing.
            if (reservationManager != null && reservationManager.IsReservation && reservationManager.IsServerStatusMaster)
            {
                reservationManager.SaveAckConditions(ownerPresentation.FullName, acknowledgementArea, acknowledgerId, comment, true, ackServerTime);
            }
        }

        /// <summary>
        /// Called at the end of AckCondition with the time taken before the acknowledgement; the
        /// same master-only rule decides whether anything is saved.
        /// </summary>
        private static void SaveAckActiveCondition(ITaggedObjectTreeNode node, string tagName, IAlarmCondition condition, string acknowledgerId, string comment, DateTime ackServerTime)
        {
            Constraints.CheckNotNull(node, "node");
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNull(condition, "condition");
            Constraints.CheckNotNullOrEmpty(acknowledgerId, "acknowledgerId");
            Constraints.CheckNotNull(comment, "comment");

            IProjectItem projectItem = node.ProjectItem;

            ReservationManager reservationManager = (ReservationManager)projectItem.GetService(typeof(ReservationManager));
            if (reservationManager != null && reservationManager.IsReservation && reservationManager.IsServerStatusMaster)
            {
                // The object's full name, not the tree node, identifies where the tag lives in the
                // saved record.
                ITaggedObject obj = node.PeekObject();
                reservationManager.SaveAckCondition(obj.FullName, tagName, condition, acknowledgerId, comment, ackServerTime);
            }
        }

        /// <summary>
        /// Called only when the condition type and the alarm manager were both found; the record is
        /// keyed by the object's full name plus the tag, as for active conditions.
        /// </summary>
        private void SaveAckUnActiveCondition(ITaggedObjectTreeNode node, string tagName, IAlarmLogItem alarmLogItem, string acknowledgerId, string comment, DateTime ackServerTime)
        {
            Constraints.CheckNotNull(node, "node");
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNull(alarmLogItem, "alarmLogItem");
            Constraints.CheckNotNullOrEmpty(acknowledgerId, "acknowledgerId");
            Constraints.CheckNotNull(comment, "comment");
            Constraints.CheckNotNull(ackServerTime, "ackServerTime");

            IProjectItem projectItem = node.ProjectItem;

            ReservationManager reservationManager = (ReservationManager)projectItem.GetService(typeof(ReservationManager));
            // Same guard as the other reservation saves: nothing is written unless reservation is
            // on and this server is master.
            if (reservationManager != null && reservationManager.IsReservation && reservationManager.IsServerStatusMaster)
            {
                ITaggedObject obj = node.PeekObject();
                reservationManager.SaveAckUnActiveCondition(obj.FullName, tagName, alarmLogItem, acknowledgerId, comment, ackServerTime);
            }
        }
        #endregion
    }
}
