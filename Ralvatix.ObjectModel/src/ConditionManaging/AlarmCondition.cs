/*
 * Tracks the runtime state of one alarm condition on a tag of an object tree node and reports
 * changes as condition or tracking events through the alarm manager's event registrator. That
 * state covers which sub-condition is active, acknowledgement, quality, the enabled flag and
 * timestamps. Callers drive it through the SetActiveSubCondition overloads and AckCondition.
 * Activation resets the acknowledged flag, while returning to normal keeps the last active
 * sub-condition, so later normal and acknowledgement events can still use its group, category and
 * name. The single-argument overload goes through SetActiveState and SetNormalState, which build
 * their own event text; the other overloads go through SwitchSubCondition and then RegisterEvent
 * with a given or formatted message. Every event path first finds the alarm manager on the owner
 * node or else on the condition type, and throws when neither supplies one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;
using IAlarmCondition = Ralvatix.Tools.Alarms.IAlarmCondition;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    /// <summary>
    /// Settable state lives in fields and auto-properties, while the name, acknowledge requirement,
    /// categories and message templates are read from the condition type on each access, so they
    /// follow that type.
    /// </summary>
    [Serializable]
    public sealed class AlarmCondition : IAlarmCondition, ICloneable, IAlarmLogExtention
    {
        #region Fields

        /// <summary>
        /// Backing store for Enabled; the constructor writes it directly, so construction itself
        /// sends no tracking event.
        /// </summary>
        private bool m_enabled;
        /// <summary>
        /// Object tree node that owns the tag; used to find the alarm manager service, to read tag
        /// attribute values and to build the default source id.
        /// </summary>
        private readonly ObjectTreeNode m_ownerTreeNode;
        /// <summary>
        /// Tag name on the owner node; together with an attribute name it addresses the values read
        /// for message arguments and for the source id.
        /// </summary>
        private readonly string m_tagName;

        /// <summary>
        /// Most recent non-null sub-condition, set through the ActiveSubCondition setter and not
        /// cleared when the condition returns to normal. This lets the normal-state and
        /// acknowledgement paths read its group, category and name after the active one is gone.
        /// </summary>
        private IAlarmSubCondition m_lastActiveSubCondition;
        /// <summary>
        /// Currently active sub-condition; null while the condition is in its normal state.
        /// </summary>
        private IAlarmSubCondition m_activeSubCondition;

        // Quality
        private int m_quality;

        /// <summary>
        /// Severity passed by RegisterActiveEvent and RegisterNormalEvent. SwitchSubCondition sets
        /// it to the new sub-condition's severity on activation and to the outgoing one's on
        /// deactivation. Because it is not serialized, it is zero after deserialization until the
        /// next switch.
        /// </summary>
        [NonSerialized]
        private int m_severity;

        #endregion

        #region Constructors

        /// <summary>
        /// Takes the enabled flag from the condition type and starts with quality 0.
        /// </summary>
        internal AlarmCondition(AlarmConditionType conditionType, ObjectTreeNode ownerTreeNode, string tag)
            : this(conditionType, ownerTreeNode, tag, conditionType.Enabled, 0)
        {
        }

        internal AlarmCondition(AlarmConditionType conditionType, ObjectTreeNode ownerTreeNode, string tag, bool enabled,
                                int quality)
        {
            // Rejects a null condition type, a null owner node and a null or empty tag before any
            // field is set.
            Constraints.CheckNotNull(conditionType, "conditionType");
            Constraints.CheckNotNull(ownerTreeNode, "ownerTreeNode");
            Constraints.CheckNotNullOrEmpty(tag, "tag");

            ConditionType = conditionType;
            m_enabled = enabled;
            m_ownerTreeNode = ownerTreeNode;
            m_tagName = tag;
            m_quality = quality;

            // Leaves the condition normal and acknowledged; see SetDefaultValues.
            SetDefaultValues();
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public bool AcknowledgeRequired
        {
            // Read through the condition type each time, so it follows that type's current
            // setting.
            get { return ConditionType.AcknowledgeRequired; }
        }

        [LDisplayName("AlarmConditionName")]
        [SortIndex(1)]
        public string Name
        {
            get { return ConditionType.Name; }
        }

        [LDisplayName("AlarmConditionActive")]
        [SortIndex(5)]
        public bool Active { get; internal set; }

        [LDisplayName("AlarmConditionEnabled")]
        [SortIndex(2)]
        public bool Enabled
        {
            get { return m_enabled; }
            set
            {
                // Setting the same value is a no-op: the timestamp does not change and no event is
                // sent.
                if (m_enabled == value)
                {
                    return;
                }

                LastChangingTime = DateTime.UtcNow;
                m_enabled = value;
                // Sends a tracking event even when the condition type has SendEvents off, with the
                // condition name formatted into the text.
                SendTrackingNotification(
                    string.Format("Изменилась доступность состояния {0}", Name));
            }
        }

        [LDisplayName("AlarmConditionAcked")]
        [SortIndex(11)]
        public bool Acked { get; internal set; }

        [LDisplayName("AlarmConditionActiveSubCondition")]
        [SortIndex(8)]
        public IAlarmSubCondition ActiveSubCondition
        {
            get { return m_activeSubCondition; }
            internal set
            {
                // Assigning null clears only the active sub-condition; a non-null value also
                // becomes the last active one.
                m_activeSubCondition = value;
                if (value != null)
                {
                    m_lastActiveSubCondition = value;
                }
            }
        }

        [LDisplayName("AlarmConditionQuality")]
        [SortIndex(3)]
        public int Quality
        {
            get { return m_quality; }
            set
            {
                // A quality change updates LastChangingTime but sends no event; the new value
                // shows up in the next condition event, which carries Quality.
                if (m_quality == value)
                {
                    return;
                }

                LastChangingTime = DateTime.UtcNow;
                m_quality = value;
            }
        }

        [LDisplayName("AlarmConditionLastAckTime")]
        [SortIndex(12)]
        public DateTime LastAckTime { get; internal set; }

        [LDisplayName("AlarmConditionLastInactive")]
        [SortIndex(7)]
        public DateTime LastInactive { get; internal set; }

        [LDisplayName("AlarmConditionSubCondLastActive")]
        [SortIndex(9)]
        public DateTime SubCondLastActive { get; internal set; }

        [LDisplayName("AlarmConditionCondLastActive")]
        [SortIndex(6)]
        public DateTime CondLastActive { get; internal set; }

        [LDisplayName("AlarmConditionAcknowledgerID")]
        [SortIndex(13)]
        public string AcknowledgerID { get; internal set; }

        [LDisplayName("AlarmConditionComment")]
        [SortIndex(14)]
        public string Comment { get; internal set; }

        [Browsable(false)]
        [LDisplayName("LastChangingTime")]
        [SortIndex(4)]
        public DateTime LastChangingTime { get; internal set; }

        [Browsable(false)]
        [LDisplayName("ActiveSubCondSeverity")]
        [SortIndex(10)]
        public int ActiveSubCondSeverity
        {
            get
            {
                if (ActiveSubCondition == null)
                {
                    // -1 marks that no sub-condition is active.
                    return -1;
                }
                return ActiveSubCondition.Severity;
            }
        }

        [LDisplayName("AlarmConditionMessage")]
        [SortIndex(11)]
        public string Message { get; internal set; }

        #endregion

        #region Methods

        /// <summary>
        /// Acknowledges with an empty comment, which picks the comment-free default text when no
        /// acked message is configured.
        /// </summary>
        public void AckCondition(string acknowledgerID)
        {
            AckCondition(acknowledgerID, string.Empty);
        }

        public void AckCondition(string acknowledgerID, string comment)
        {
            // Only the first acknowledgement after an activation takes effect. Acked starts true
            // and only activation resets it to false, so a condition that was never activated, or
            // is already acked, only logs a warning.
            if (!Acked)
            {
                Acked = true;
                AcknowledgerID = acknowledgerID;
                Comment = comment;
                LastAckTime = DateTime.UtcNow;

                // Fallback event fields: severity 1, category 0, group 0 and no sub-condition
                // name. The last active sub-condition, and after it a dictionary message, can
                // override them.
                var subConditionName = string.Empty;
                var severity = 1;
                var categoryID = 0;
                var groupId = 0;

                if (m_lastActiveSubCondition != null)
                {
                    groupId = m_lastActiveSubCondition.GroupId;
                }

                var lastActiveSubCondition = m_lastActiveSubCondition;
                if (lastActiveSubCondition != null)
                {
                    subConditionName = lastActiveSubCondition.Name;
                    severity = lastActiveSubCondition.Severity;
                    var alarmManager = GetAlarmManager();
                    // Uses the type's acked category unless that is the default, in which case the
                    // category of the last active sub-condition applies.
                    categoryID = GetCategoryId(alarmManager,
                                               GetPreferedCategory(ConditionType.AckedCategory, lastActiveSubCondition));
                }

                string message;
                if (ConditionType.AckedMessage != null)
                {
                    // A configured message with empty text and a positive dictionary id is
                    // resolved from the events dictionary, whose entry also supplies severity,
                    // category and group. Any other configured message uses its own text as a
                    // template with named placeholders.
                    if (string.IsNullOrEmpty(ConditionType.AckedMessage.MessageText) &&
                        ConditionType.AckedMessage.DictionaryId > 0)
                    {
                        var alarmManager = GetAlarmManager();

                        var eventSample = ConditionType.AckedMessage.GetEventMessage(alarmManager);
                        if (eventSample != null)
                        {
                            severity = eventSample.Severity;
                            categoryID = eventSample.Type;
                            groupId = eventSample.Group;

                            var dict = GetArgsValuesForAck(ConditionType.AckedMessage.Arguments, acknowledgerID, comment);
                            // The argument values become positional format arguments in the order
                            // the dictionary yields them, so {0} takes the first argument's value.
                            // For arguments User and Setpoint and a dictionary text "{0} acked at
                            // {1}", the text gets the acknowledger id and the tag's Setpoint
                            // value.
                            var array = new List<string>(dict.Values).ToArray();

                            // On a format error the message becomes an empty string and the error
                            // is logged; the event is still sent with it.
                            GetFormatedMessage(eventSample.Message, array, out message);
                        }
                        else
                        {
                            ObjectModelLog.Trace.TraceData(
                                TraceEventType.Error,
                                0,
                                string.Format(Strings.ConditionNotFoundInEventsDictionary,
                                              ConditionType.AckedMessage.DictionaryId));
                            // Without a dictionary entry the event falls back to severity 1,
                            // category 0, group 1 and a generic acknowledgement text, replacing
                            // any values taken from the last sub-condition.
                            severity = 1;
                            categoryID = 0;
                            groupId = 1;
                            message = Strings.AlarmAcknowledgement;
                        }
                    }
                    else
                    {
                        // Named placeholders are replaced by plain string substitution, so a
                        // placeholder with no matching argument stays in the text. For the text
                        // "Ack of {Level}" and an argument Level reading 12, the message is "Ack
                        // of 12". In this branch, arguments named User or Comment are read from
                        // the tag like any other.
                        var dict = GetArgsValues(ConditionType.AckedMessage.Arguments);
                        var msgTemplate = ConditionType.AckedMessage.MessageText;

                        foreach (var item in dict)
                        {
                            msgTemplate = msgTemplate.Replace("{" + item.Key + "}", item.Value);
                        }

                        message = msgTemplate;
                    }
                }
                else
                {
                    // Without a configured acked message, the default text includes the comment
                    // only when one was given.
                    message = string.IsNullOrEmpty(comment)
                                  ? string.Format(Strings.ActiveAlarmConditionAcked, ConditionType.Name, acknowledgerID)
                                  : string.Format(Strings.ActiveAlarmConditionAckedWithComment, ConditionType.Name,
                                                  acknowledgerID, comment);
                }

                // The acknowledged state is stored either way; only the event depends on
                // SendEvents. The event carries the last sub-condition's name and flags only a
                // state change.
                if (ConditionType.SendEvents)
                {
                    SetConditionNotification(
                        categoryID,
                        severity,
                        groupId,
                        message,
                        subConditionName,
                        ChangeMask.StateChanged,
                        NewState.Acknowledged);
                }
            }
            else
            {
                ObjectModelLog.Trace.TraceData(
                    TraceEventType.Warning,
                    0,
                    string.Format(Strings.TrySecondAlarmConditionAcked, acknowledgerID, Name));
            }
        }

        /// <summary>
        /// Reads each argument name as an attribute of the tag on the owner node and returns the
        /// values keyed by name. A duplicate argument name makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<string, string> GetArgsValues(List<string> arguments)
        {
            // Values are read through the node exposed by an ObjectModelBrowser over the owner,
            // cast to ITaggedObjectTreeNode for its DataAccess.
            var browser = new ObjectModelBrowser(m_ownerTreeNode);
            var owner = (ITaggedObjectTreeNode)browser.Node;

            var dict = new Dictionary<string, string>();

            foreach (var arg in arguments)
            {
                var val = owner.DataAccess.GetValue(m_tagName, arg).AsString;
                dict.Add(arg, val);
            }

            return dict;
        }

        /// <summary>
        /// Works like GetArgsValues, except that the argument names user/User and comment/Comment
        /// take the acknowledger id and comment given to AckCondition instead of tag values. Other
        /// casings, such as USER, are read from the tag.
        /// </summary>
        private Dictionary<string, string> GetArgsValuesForAck(List<string> arguments, string acknowledgerID,
                                                               string comment)
        {
            var browser = new ObjectModelBrowser(m_ownerTreeNode);
            var owner = (ITaggedObjectTreeNode)browser.Node;

            var dict = new Dictionary<string, string>();

            foreach (var arg in arguments)
            {
                if (arg == "user" || arg == "User")
                {
                    dict.Add(arg, acknowledgerID);
                    continue;
                }

                if (arg == "comment" || arg == "Comment")
                {
                    dict.Add(arg, comment);
                    continue;
                }

                var val = owner.DataAccess.GetValue(m_tagName, arg).AsString;
                dict.Add(arg, val);
            }

            return dict;
        }

        /// <summary>
        /// Formats with StringUtilities.Format. A FormatException is logged and yields an empty
        /// message and false instead of propagating.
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

        /// <summary>
        /// Configuration this condition was created from: sub-condition types, categories, message
        /// templates, SendEvents and the source attribute.
        /// </summary>
        internal AlarmConditionType ConditionType { get; private set; }

        /// <summary>
        /// Switches state and sends events built from the sub-condition type itself. Unlike the
        /// other overloads, it treats a disabled sub-condition type as a return to normal and sets
        /// Message from the new sub-condition's description.
        /// </summary>
        public void SetActiveSubCondition(string subConditionName)
        {
            // Applies the host's configured language to the current thread before any localized
            // resource string is formatted.
            HostConfiguration.Instance.ApplyLanguageToThread();

            // Null means a return to normal; when the condition is already normal, nothing happens
            // and no event is sent.
            if (subConditionName == null)
            {
                if (ActiveSubCondition != null)
                {
                    SetNormalState();
                }
                return;
            }

            // Setting the already active sub-condition again is ignored, so repeated calls send no
            // duplicate events and leave Acked as it is.
            if ((ActiveSubCondition != null) && (subConditionName == ActiveSubCondition.Name))
            {
                return;
            }

            // An unknown name is logged and leaves the state untouched.
            var subConditionType = ConditionType.SubConditions[subConditionName];
            if (subConditionType == null)
            {
                ObjectModelLog.Trace.TraceData(
                    TraceEventType.Error,
                    0,
                    StringUtilities.Format(Strings.SubConditionNotFound, subConditionName, Name));
                return;
            }

            // A disabled sub-condition type ends a currently active sub-condition and otherwise
            // does nothing.
            if (subConditionType.Enabled)
            {
                SetActiveState(subConditionType);
            }
            else
            {
                if (ActiveSubCondition != null)
                {
                    SetNormalState();
                }
            }
        }

        /// <summary>
        /// Message is stored before the change check, so it is updated even when the sub-condition
        /// stays the same and no event is sent.
        /// </summary>
        public void SetActiveSubCondition(string subConditionName, string message)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            Message = message;

            var changed = SwitchSubCondition(subConditionName);
            if (!changed)
            {
                return;
            }
            // Events from this overload use the source id computed by GetSourceId.
            RegisterEvent(GetSourceId(), message);
        }

        /// <summary>
        /// Formats the text from the events dictionary entry messageID. If the id is missing or
        /// formatting fails, the state still switches, but no event is registered and Message keeps
        /// its previous value.
        /// </summary>
        public void SetActiveSubCondition(string subConditionName, int messageID, params object[] messageParameters)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            var changed = SwitchSubCondition(subConditionName);
            if (!changed)
            {
                return;
            }

            string message;
            if (TryFormatMessage(messageID, messageParameters, out message))
            {
                RegisterEvent(GetSourceId(), message);
                Message = message;
            }
        }

        /// <summary>
        /// Same as the message overload but with a given source id, and Message is set only when
        /// the sub-condition actually changed.
        /// </summary>
        public void SetActiveSubCondition(string subConditionName, string messageSourceID, string message)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            var changed = SwitchSubCondition(subConditionName);
            if (!changed)
            {
                return;
            }
            RegisterEvent(messageSourceID, message);
            Message = message;
        }

        /// <summary>
        /// Combines a given source id with dictionary formatting; a failed lookup or format still
        /// leaves the switch in place, without an event.
        /// </summary>
        public void SetActiveSubCondition(string subConditionName, string messageSourceID, int messageID,
                                          params object[] messageParameters)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            var changed = SwitchSubCondition(subConditionName);
            if (!changed)
            {
                return;
            }

            string message;
            if (TryFormatMessage(messageID, messageParameters, out message))
            {
                RegisterEvent(messageSourceID, message);
                Message = message;
            }
        }

        /// <summary>
        /// The event text is the condition type's comment when requested. Otherwise it is the new
        /// sub-condition's description, or the localized return-to-normal text when switching to
        /// normal. Message is not changed.
        /// </summary>
        public void SetActiveSubCondition(string subConditionName, bool useCommentOfAlarm)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            var changed = SwitchSubCondition(subConditionName);
            if (!changed)
            {
                return;
            }

            if (useCommentOfAlarm)
            {
                RegisterEvent(GetSourceId(), ConditionType.Comment);
            }
            else
            {
                RegisterEvent(GetSourceId(),
                              ActiveSubCondition != null
                                  ? ActiveSubCondition.Description
                                  : string.Format(Strings.ReturnToNormalState, ConditionType.Name));
            }
        }

        /// <summary>
        /// Same as the previous overload, with a given source id.
        /// </summary>
        public void SetActiveSubCondition(string subConditionName, string messageSourceID, bool useCommentOfAlarm)
        {
            HostConfiguration.Instance.ApplyLanguageToThread();

            var changed = SwitchSubCondition(subConditionName);
            if (!changed)
            {
                return;
            }

            if (useCommentOfAlarm)
            {
                RegisterEvent(messageSourceID, ConditionType.Comment);
            }
            else
            {
                RegisterEvent(messageSourceID,
                              ActiveSubCondition != null
                                  ? ActiveSubCondition.Description
                                  : string.Format(Strings.ReturnToNormalState, ConditionType.Name));
            }
        }

        /// <summary>
        /// Looks messageID up in the alarm manager's events dictionary and formats its text with
        /// the parameters. Returns false with a null message when the id is absent, and false after
        /// logging when formatting fails.
        /// </summary>
        private bool TryFormatMessage(int messageID, object[] messageParameters, out string message)
        {
            message = null;

            var alarmManager = GetAlarmManager();
            DictionaryEvent eventSample;
            if (!alarmManager.EventsDictionary.Events.TryGetValue(messageID, out eventSample))
            {
                return false;
            }
            try
            {
                message = StringUtilities.Format(eventSample.Message, messageParameters);
                return true;
            }
            catch (FormatException)
            {
                AlarmServiceLog.Trace.TraceData(TraceEventType.Error, 0,
                                                string.Format(Strings.FormatMessageError, eventSample.Message));
            }

            return false;
        }

        /// <summary>
        /// Picks the normal or the active event by whether a sub-condition is active after the
        /// switch. Nothing is sent when the type has SendEvents off.
        /// </summary>
        private void RegisterEvent(string messageSourceId, string message)
        {
            if (ConditionType.SendEvents)
            {
                if (ActiveSubCondition == null)
                {
                    RegisterNormalEvent(messageSourceId, message);
                }
                else
                {
                    RegisterActiveEvent(messageSourceId, message);
                }
            }
        }

        /// <summary>
        /// Category comes from the active sub-condition's type and severity from m_severity as set
        /// by SwitchSubCondition. The activation time passed is the current time.
        /// </summary>
        private void RegisterActiveEvent(string messageSourceId, string message)
        {
            var subConditionType = ConditionType.SubConditions[ActiveSubCondition.Name];
            var alarmManager = GetAlarmManager();
            var categoryID = GetCategoryId(alarmManager, subConditionType.EventCategory);
            var conditionType = ConditionType;
            var groupId = ActiveSubCondition.GroupId;
            // The registrator is disposed after the single event; when there is no registrator,
            // the event is skipped without a log entry.
            using (var registrator = alarmManager.GetEventRegistrator())
            {
                if (registrator != null)
                    registrator.RegisterConditionEvent(
                        messageSourceId, DateTime.UtcNow, categoryID, m_severity, groupId,
                        message, conditionType.Name, subConditionType.Name,
                        ChangeMask.EnabledChanged | ChangeMask.StateChanged, NewState.Active,
                        Quality, conditionType.AcknowledgeRequired, DateTime.UtcNow, 0, AcknowledgerID);
            }
        }

        /// <summary>
        /// Category prefers the type's normal category, else the last active sub-condition's. Group
        /// also comes from that last sub-condition, and severity is the outgoing one stored in
        /// m_severity.
        /// </summary>
        private void RegisterNormalEvent(string messageSourceId, string message)
        {
            var alarmManager = GetAlarmManager();
            var categoryID = GetCategoryId(
                alarmManager,
                GetPreferedCategory(ConditionType.NormalCategory, m_lastActiveSubCondition));
            var conditionType = ConditionType;
            var groupId = m_lastActiveSubCondition.GroupId;
            using (var registrator = alarmManager.GetEventRegistrator())
            {
                if (registrator != null)
                    registrator.RegisterConditionEvent(
                        messageSourceId, DateTime.UtcNow, categoryID, m_severity, groupId,
                        message, conditionType.Name, string.Empty,
                        ChangeMask.EnabledChanged | ChangeMask.StateChanged, NewState.Normal,
                        Quality, conditionType.AcknowledgeRequired, DateTime.UtcNow, 0, AcknowledgerID);
            }
        }

        /// <summary>
        /// Applies a state change without sending events and returns whether anything changed, so
        /// callers register an event only for real transitions. Returns false for null to null, for
        /// the same name again and for an unknown name.
        /// </summary>
        private bool SwitchSubCondition(string subConditionName)
        {
            if (((ActiveSubCondition == null) && (subConditionName == null)) ||
                ((ActiveSubCondition != null) && (subConditionName == ActiveSubCondition.Name)))
            {
                return false;
            }

            if (subConditionName == null)
            {
                // Severity and description are read before ActiveSubCondition is cleared, because
                // the normal event that follows has no active sub-condition to take them from.
                m_severity = ActiveSubCondition.Severity;
                LastInactive = DateTime.UtcNow;
                Active = false;
                SubCondLastActiveDescription = ActiveSubCondition.Description;

                ActiveSubCondition = null;
                LastChangingTime = DateTime.UtcNow;
            }
            else
            {
                var subConditionType = ConditionType.SubConditions[subConditionName];
                if (subConditionType == null)
                {
                    ObjectModelLog.Trace.TraceData(
                        TraceEventType.Error,
                        0,
                        StringUtilities.Format(Strings.SubConditionNotFound, subConditionName, Name));
                    return false;
                }

                var alarmManager = GetAlarmManager();

                // CondLastActive marks only entry into the active state from normal. A move
                // between two active sub-conditions keeps it and updates only SubCondLastActive.
                if (ActiveSubCondition == null)
                {
                    CondLastActive = DateTime.UtcNow;
                }

                if (ActiveSubCondition != null)
                    SubCondLastActiveDescription = ActiveSubCondition.Description;

                // Each activation creates a new sub-condition object from its type, the alarm
                // manager and the owner tag.
                ActiveSubCondition = AlarmSubCondition.Create(subConditionType, alarmManager, m_ownerTreeNode,
                                                              m_tagName);
                m_severity = ActiveSubCondition.Severity;

                SubCondLastActive = DateTime.UtcNow;
                Active = true;
                // Every activation, including a move between sub-conditions, needs a new
                // acknowledgement.
                Acked = false;
                LastChangingTime = DateTime.UtcNow;
            }
            return true;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so both sub-condition references are replaced
        /// with their own Clone results. Each must implement ICloneable, or the cast throws
        /// InvalidCastException.
        /// </summary>
        public object Clone()
        {
            var clone = (AlarmCondition)MemberwiseClone();
            clone.m_activeSubCondition = m_activeSubCondition != null
                                             ? (IAlarmSubCondition)((ICloneable)m_activeSubCondition).Clone()
                                             : null;
            clone.m_lastActiveSubCondition = m_lastActiveSubCondition != null
                                                 ? (IAlarmSubCondition)((ICloneable)m_lastActiveSubCondition).Clone()
                                                 : null;
            return clone;
        }

        /// <summary>
        /// Restores sub-condition state without sending events. Apart from the description, it
        /// leaves Active, Acked and the timestamps as they are. A null or empty name only clears
        /// the active sub-condition and keeps the last active one.
        /// </summary>
        internal void SetActiveSubConditionInternal(bool isActive, string name, int severity, bool enabled,
                                                    string description, string definition)
        {
            if (string.IsNullOrEmpty(name))
            {
                ActiveSubCondition = null;
                return;
            }

            var subConditionType = ConditionType.SubConditions[name];
            if (subConditionType != null)
            {
                var alarmManager = GetAlarmManager();

                // When the configured severity still needs initializing, a replacement type is
                // built from the given severity, definition, description and enabled flag, keeping
                // the configured event category.
                if (subConditionType.Severity.NeedInitialize)
                {
                    subConditionType = new AlarmSubConditionType(name,
                                                                 new SubConditionSeverity(severity, true),
                                                                 definition,
                                                                 description,
                                                                 subConditionType.EventCategory,
                                                                 enabled);
                }
                SubCondLastActiveDescription = description;

                // An inactive restore records the sub-condition only as the last active one, so
                // later normal and acknowledgement events can use its group and category.
                if (isActive)
                {
                    ActiveSubCondition = AlarmSubCondition.Create(subConditionType, alarmManager, m_ownerTreeNode,
                                                                  m_tagName);
                }
                else
                {
                    m_lastActiveSubCondition = AlarmSubCondition.Create(subConditionType, alarmManager, m_ownerTreeNode,
                                                                        m_tagName);
                }
            }
            else
            {
                ObjectModelLog.Trace.TraceData(
                    TraceEventType.Error,
                    0,
                    string.Format(Strings.SubConditionNotFound, name, Name));
            }
        }

        /// <summary>
        /// Activates the given sub-condition with the same bookkeeping as SwitchSubCondition. It
        /// then sends an event built from the sub-condition's own severity, description and
        /// category.
        /// </summary>
        private void SetActiveState(AlarmSubConditionType subConditionType)
        {
            var alarmManager = GetAlarmManager();
            if (ActiveSubCondition == null)
            {
                CondLastActive = DateTime.UtcNow;
            }

            if (ActiveSubCondition != null)
                SubCondLastActiveDescription = ActiveSubCondition.Description;

            ActiveSubCondition = AlarmSubCondition.Create(subConditionType, alarmManager, m_ownerTreeNode, m_tagName);

            SubCondLastActive = DateTime.UtcNow;
            Active = true;
            Acked = false;
            LastChangingTime = DateTime.UtcNow;
            Message = ActiveSubCondition.Description;

            if (ConditionType.SendEvents)
            {
                SendConditionNotification(
                    ActiveSubCondition,
                    subConditionType.EventCategory,
                    ChangeMask.EnabledChanged | ChangeMask.StateChanged,
                    NewState.Active);
            }
        }

        /// <summary>
        /// Returns to normal. When SendEvents is on, it sends a normal event whose text is chosen
        /// like the acknowledgement text: a dictionary entry, a named-placeholder template or the
        /// localized default.
        /// </summary>
        private void SetNormalState()
        {
            // Severity and group are taken before ActiveSubCondition is cleared; a dictionary
            // entry may override them below.
            var severity = ActiveSubCondition.Severity;
            var groupId = ActiveSubCondition.GroupId;

            LastInactive = DateTime.UtcNow;
            Active = false;

            if (ActiveSubCondition != null)
                SubCondLastActiveDescription = ActiveSubCondition.Description;

            ActiveSubCondition = null;
            LastChangingTime = DateTime.UtcNow;

            if (ConditionType.SendEvents)
            {
                var alarmManager = GetAlarmManager();
                var categoryID = GetCategoryId(alarmManager,
                                               GetPreferedCategory(ConditionType.NormalCategory, m_lastActiveSubCondition));

                string message;
                if (ConditionType.NormalMessage != null)
                {
                    if (string.IsNullOrEmpty(ConditionType.NormalMessage.MessageText) &&
                        ConditionType.NormalMessage.DictionaryId > 0)
                    {
                        var eventSample = ConditionType.NormalMessage.GetEventMessage(alarmManager);
                        if (eventSample != null)
                        {
                            severity = eventSample.Severity;
                            categoryID = eventSample.Type;
                            groupId = eventSample.Group;

                            var dict = GetArgsValues(ConditionType.NormalMessage.Arguments);
                            var array = new List<string>(dict.Values).ToArray();

                            GetFormatedMessage(eventSample.Message, array, out message);
                        }
                        else
                        {
                            ObjectModelLog.Trace.TraceData(
                                TraceEventType.Error,
                                0,
                                string.Format(Strings.ConditionNotFoundInEventsDictionary,
                                              ConditionType.NormalMessage.DictionaryId));
                            // A missing dictionary entry keeps the severity, group and category
                            // from the outgoing sub-condition and uses the default text.
                            message = string.Format(Strings.ReturnToNormalState, ConditionType.Name);
                        }
                    }
                    else
                    {
                        var dict = GetArgsValues(ConditionType.NormalMessage.Arguments);
                        var msgTemplate = ConditionType.NormalMessage.MessageText;

                        foreach (var item in dict)
                        {
                            msgTemplate = msgTemplate.Replace("{" + item.Key + "}", item.Value);
                        }

                        message = msgTemplate;
                    }
                }
                else
                {
                    message = string.Format(Strings.ReturnToNormalState, ConditionType.Name);
                }

                // Message is updated only when events are sent; with SendEvents off, it keeps the
                // text from the last activation.
                Message = message;

                SetConditionNotification(
                    categoryID,
                    severity,
                    groupId,
                    message,
                    string.Empty,
                    ChangeMask.EnabledChanged | ChangeMask.StateChanged,
                    NewState.Normal);
            }
        }

        /// <summary>
        /// This sends without checking SendEvents, and skips sending when there is no registrator. The
        /// arguments 0 and 1 are passed as given.
        /// </summary>
        private void SendTrackingNotification(string message)
        {
            var alarmManager = GetAlarmManager();
            using (var registrator = alarmManager.GetEventRegistrator())
            {
                if (registrator != null)
                    registrator.RegisterTrackingEvent(
                        GetSourceId(),
                        DateTime.UtcNow,
                        0,
                        1,
                        message,
                        "DataRate");
            }
        }

        /// <summary>
        /// Sends a condition event for the current source id with explicit category, severity and
        /// group. The activation time passed is SubCondLastActive, not the current time.
        /// </summary>
        private void SetConditionNotification(int categoryId, int severity, int groupId, string message,
                                              string activeSubCondition, ChangeMask mask, NewState state)
        {
            var alarmManager = GetAlarmManager();
            using (var registrator = alarmManager.GetEventRegistrator())
            {
                if (registrator != null)
                    registrator.RegisterConditionEvent(
                        GetSourceId(),
                        DateTime.UtcNow,
                        categoryId,
                        severity, groupId,
                        message,
                        ConditionType.Name,
                        activeSubCondition,
                        mask,
                        state,
                        Quality,
                        ConditionType.AcknowledgeRequired,
                        SubCondLastActive,
                        0,
                        AcknowledgerID);
            }
        }

        /// <summary>
        /// Resolves an event category to its numeric id. An id above -1 is returned as is, and so
        /// is any id when the name is empty; otherwise the name is looked up among the manager's
        /// event types. For example, id 5 gives 5, and id -1 with the name "Process" gives the key
        /// of the type named "Process", or -1 with a warning if no type matches.
        /// </summary>
        private static int GetCategoryId(IAlarmManager manager, SubConditionEventCategory category)
        {
            if (category.DictionaryId > -1 || string.IsNullOrEmpty(category.Name))
            {
                return category.DictionaryId;
            }

            // The first type whose name matches wins, in the dictionary's enumeration order.
            foreach (var type in manager.TypesDictionary.Types)
            {
                if (type.Value.Name == category.Name)
                {
                    return type.Key;
                }
            }

            ObjectModelLog.Trace.TraceData(
                TraceEventType.Warning,
                0,
                string.Format(Strings.CategoryNotFound, category.Name));
            return -1;
        }

        /// <summary>
        /// Used by SetActiveState: the event text is the sub-condition's description, and the
        /// activation time is the current time.
        /// </summary>
        private void SendConditionNotification(IAlarmSubCondition condition, SubConditionEventCategory category,
                                               ChangeMask mask, NewState state)
        {
            var alarmManager = GetAlarmManager();
            var categoryID = GetCategoryId(alarmManager, category);
            var groupId = condition.GroupId;
            using (var registrator = alarmManager.GetEventRegistrator())
            {
                if (registrator != null)
                    registrator.RegisterConditionEvent(
                        GetSourceId(),
                        DateTime.UtcNow,
                        categoryID,
                        condition.Severity,
                        groupId,
                        condition.Description,
                        ConditionType.Name,
                        condition.Name,
                        mask,
                        state,
                        Quality,
                        ConditionType.AcknowledgeRequired,
                        DateTime.UtcNow,
                        0,
                        AcknowledgerID);
            }
        }

        /// <summary>
        /// Source id reported with every event. When the type names a source attribute other than
        /// the default marker, the tag's current value of that attribute is used. Otherwise a
        /// dotted path is built: project "Plant", node "Area1.Pump", tag "P1" and condition "Level"
        /// give "Plant.Area1.Pump.P1.Level".
        /// </summary>
        public string GetSourceId()
        {
            if (ConditionType.SourceAttribute != Strings.Default)
            {
                var attributeName = ConditionType.SourceAttribute;

                var browser = new ObjectModelBrowser(m_ownerTreeNode);
                var owner = (ITaggedObjectTreeNode)browser.Node;
                var val = owner.DataAccess.GetValue(m_tagName, attributeName).AsString;

                return val;
            }

            return string.Format("{0}.{1}.{2}.{3}", m_ownerTreeNode.ProjectItem.Name,
                                 m_ownerTreeNode.FullName, m_tagName, ConditionType.Name);
        }

        /// <summary>
        /// Category id of the active sub-condition's type, or -1 when the condition is normal.
        /// </summary>
        public int GetCategoryId()
        {
            var alarmManager = GetAlarmManager();
            if (ActiveSubCondition != null)
            {
                var name = ActiveSubCondition.Name;
                var subConditionType = ConditionType.SubConditions[name];
                var categoryId = GetCategoryId(alarmManager, subConditionType.EventCategory);
                return categoryId;
            }
            return -1;
        }

        /// <summary>
        /// -1 when no sub-condition is active; the last active sub-condition's group is not used
        /// here.
        /// </summary>
        public int GetGroupId()
        {
            if (ActiveSubCondition != null)
            {
                var groupId = ActiveSubCondition.GroupId;
                return groupId;
            }
            return -1;
        }

        /// <summary>
        /// Reads the attribute named by the type's source attribute from the tag. It has no special
        /// case for the default marker, unlike GetSourceId.
        /// </summary>
        public AttributeValue GetAlarmParameterValue()
        {
            var browser = new ObjectModelBrowser(m_ownerTreeNode);
            var owner = (ITaggedObjectTreeNode)browser.Node;

            var name = ConditionType.SourceAttribute;
            return owner.DataAccess.GetValue(m_tagName, name);
        }

        public string GetConditionTypeName()
        {
            return ConditionType.Name;
        }

        /// <summary>
        /// Falls back to the default category when there is no sub-condition or when its name is
        /// not among the type's sub-conditions.
        /// </summary>
        private SubConditionEventCategory GetCategory(IAlarmSubCondition activeSubCond)
        {
            if (activeSubCond == null)
            {
                return SubConditionEventCategory.Default;
            }

            var subConditionType = ConditionType.SubConditions[activeSubCond.Name];
            if (subConditionType == null)
            {
                return SubConditionEventCategory.Default;
            }

            return subConditionType.EventCategory;
        }

        /// <summary>
        /// Prefers the service from the owner node, falls back to the condition type, and throws
        /// ObjectModelException if neither provides IAlarmManager. Every path that sends an event
        /// or resolves a category therefore fails when no manager is available.
        /// </summary>
        private IAlarmManager GetAlarmManager()
        {
            var result = (IAlarmManager)m_ownerTreeNode.GetService(typeof(IAlarmManager));
            if (result != null)
            {
                return result;
            }

            result = (IAlarmManager)ConditionType.GetService(typeof(IAlarmManager));
            if (result == null)
            {
                throw new ObjectModelException(string.Format(Strings.ServiceNotFound, "IAlarmManager"));
            }
            return result;
        }

        /// <summary>
        /// Starting state is normal and acknowledged. MinValue means a timestamp has never been
        /// set, and LastChangingTime is the construction time.
        /// </summary>
        private void SetDefaultValues()
        {
            Active = false;
            Acked = true;
            ActiveSubCondition = null;
            SubCondLastActiveDescription = string.Empty;
            LastAckTime = DateTime.MinValue;
            LastInactive = DateTime.MinValue;
            SubCondLastActive = DateTime.MinValue;
            CondLastActive = DateTime.MinValue;
            AcknowledgerID = null;
            Comment = null;
            LastChangingTime = DateTime.UtcNow;
            Message = string.Empty;
        }

        /// <summary>
        /// A non-default category configured on the type wins; otherwise the given sub-condition's
        /// own event category applies.
        /// </summary>
        private SubConditionEventCategory GetPreferedCategory(SubConditionEventCategory category,
                                                              IAlarmSubCondition activeSubCondition)
        {
            if (category != SubConditionEventCategory.Default)
            {
                return category;
            }
            return GetCategory(activeSubCondition);
        }

        #endregion

        #region IAlarmLogExtention Members

        /// <summary>
        /// These members recompute on every read, so log entries reflect the current state and
        /// configuration.
        /// </summary>
        public string SourceId
        {
            get { return GetSourceId(); }
        }

        public int CategoryId
        {
            get { return GetCategoryId(); }
        }

        public int GroupId
        {
            get { return GetGroupId(); }
        }

        public AttributeValue AlarmParameterValue
        {
            get { return GetAlarmParameterValue(); }
        }

        public string ConditionTypeName
        {
            get { return GetConditionTypeName(); }
        }

        /// <summary>
        /// Description of the sub-condition that was active before the latest transition; set on
        /// each switch away from or between sub-conditions and by internal restores. It is hidden
        /// from the property grid.
        /// </summary>
        [Browsable(false)]
        public string SubCondLastActiveDescription { get; set; }

        #endregion
    }
}
