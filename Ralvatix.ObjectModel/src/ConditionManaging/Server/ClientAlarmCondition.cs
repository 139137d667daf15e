/*
 * Keeps a client-side copy of an alarm condition, taken from a live condition or read back from a
 * binary stream, and lets a user acknowledge it. Acknowledging changes the local state and then
 * registers an acknowledge event through the alarm manager service found on the owner tree node.
 * Write and Read form a matched pair, with the nested sub-condition serialized inline between
 * them, so their field orders must change together. Clone copies the sub-conditions too, so a
 * clone's acknowledgement does not touch the sub-condition objects of the source.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Scripting;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ConditionManaging.Server
{
    /// <summary>
    /// Carries both the alarm state and the log extension fields, so one instance can be handed to
    /// Write, which needs both interfaces on the same object.
    /// </summary>
    sealed class ClientAlarmCondition : IAlarmCondition, ICloneable, IAlarmLogExtention
    {
        #region Конструкторы

        /// <summary>
        /// Sets every property from the arguments; used by the public copy constructor and by Read.
        /// </summary>
        ClientAlarmCondition
            (
            ObjectTreeNode ownerNode,
            string tagName,
            string name,
            bool active,
            bool enabled,
            bool acked,
            IAlarmSubCondition subCond,
            int quality,
            DateTime lastAckTime,
            DateTime lastInactive,
            DateTime subCondLastActive,
            DateTime condLastActive,
            string acknowledgerID,
            string comment,
            DateTime lastChangingTime,
            string message,
            bool acknowledgeRequired,
            string sourceId,
            int categoryId,
            int groupId,
            AttributeValue alarmParameterValue,
            string conditionTypeName
            )
        {
            Name = name;
            Active = active;
            Enabled = enabled;
            Acked = acked;
            ActiveSubCondition = subCond;
            Quality = quality;
            LastAckTime = lastAckTime;
            LastInactive = lastInactive;
            SubCondLastActive = subCondLastActive;
            CondLastActive = condLastActive;
            AcknowledgerID = acknowledgerID;
            Comment = comment;
            LastChangingTime = lastChangingTime;
            AcknowledgeRequired = acknowledgeRequired;
            // The last active sub-condition starts as the same object as the active one, so
            // AckCondition has a severity and group to report even before anything else assigns
            // it.
            LastActiveSubCondition = ActiveSubCondition;
            Message = message;
            OwnerTreeNode = ownerNode;
            TagName = tagName;
            SourceId = sourceId;
            CategoryId = categoryId;
            GroupId = groupId;
            AlarmParameterValue = alarmParameterValue;
            ConditionTypeName = conditionTypeName;
        }

        /// <summary>
        /// Takes the alarm state from condition and the log fields from serverCondition; both must
        /// be non-null, since every member is read from them.
        /// </summary>
        public ClientAlarmCondition
            (
            ObjectTreeNode ownerNode,
            string tagName,
            IAlarmCondition condition,
            IAlarmLogExtention serverCondition
            )
            : this
            (
            ownerNode,
            tagName,
            condition.Name,
            condition.Active,
            condition.Enabled,
            condition.Acked,
            condition.ActiveSubCondition,
            condition.Quality,
            condition.LastAckTime,
            condition.LastInactive,
            condition.SubCondLastActive,
            condition.CondLastActive,
            condition.AcknowledgerID,
            condition.Comment,
            condition.LastChangingTime,
            condition.Message,
            condition.AcknowledgeRequired,
            serverCondition.SourceId,
            serverCondition.CategoryId,
            serverCondition.GroupId,
            serverCondition.AlarmParameterValue,
            serverCondition.ConditionTypeName
            )
        {
        }

        #endregion // Конструкторы

        #region Реализация IAlarmCondition

        /// <summary>
        /// Название
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// Признак активности
        /// </summary>
        public bool Active
        {
            get;
            private set;
        }

        /// <summary>
        /// Признак разрешенности
        /// </summary>
        public bool Enabled
        {
            get;
            set;
        }

        /// <summary>
        /// Квитированность
        /// </summary>
        public bool Acked
        {
            get;
            set;
        }

        /// <summary>
        /// Активная подусловие
        /// </summary>
        public IAlarmSubCondition ActiveSubCondition
        {
            get;
            private set;
        }

        /// <summary>
        /// Качество
        /// </summary>
        public int Quality
        {
            get;
            private set;
        }

        /// <summary>
        /// Время последнего квитирования
        /// </summary>
        public DateTime LastAckTime
        {
            get;
            set;
        }

        /// <summary>
        /// Время последней выдачи состояния неактивности
        /// </summary>
        public DateTime LastInactive
        {
            get;
            private set;
        }

        /// <summary>
        /// Время последнего перехода в активное состояние последнего активного подусловия
        /// </summary>
        public DateTime SubCondLastActive
        {
            get;
            private set;
        }

        /// <summary>
        /// Время последнего перехода условия в активное состояние
        /// </summary>
        public DateTime CondLastActive
        {
            get;
            private set;
        }

        /// <summary>
        /// ID сотрудника, квитировавшего условие
        /// </summary>
        public string AcknowledgerID
        {
            get;
            set;
        }

        /// <summary>
        /// Комментарий ответственного
        /// </summary>
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// Отображаемое сообщение
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Время последней смены активного подусловия
        /// </summary>
        public DateTime LastChangingTime
        {
            get;
            private set;
        }

        /// <summary>
        /// Серьезность активного подусловия
        /// </summary>
        public int ActiveSubCondSeverity
        {
            // Gives -1 when there is no active sub-condition, so callers can tell "none" apart
            // from any real severity.
            get { return (ActiveSubCondition != null) ? ActiveSubCondition.Severity : -1; }
        }

        /// <summary>
        /// Квитирование без комментария.
        /// </summary>
        /// <param name="acknowledgerID">Id пользователя, выполняющего квитирование</param>
        public void AckCondition(string acknowledgerID)
        {
            AckCondition(acknowledgerID, String.Empty);
        }

        /// <summary>
        /// Квитирование.
        /// <param name="acknowledgerID">Id пользователя, выполняющего квитирование</param>
        /// <param name="comment">Комментарий</param>
        /// </summary>
        public void AckCondition(string acknowledgerID, string comment)
        {
            // A second acknowledgement changes nothing and only writes a warning to the trace.
            if (Acked == false)
            {
                // State is updated before the event is registered, so the event already carries
                // the new acknowledger.
                Acked = true;
                AcknowledgerID = acknowledgerID;
                Comment = comment;
                LastAckTime = DateTime.UtcNow;
                string subconditionName = String.Empty;
                // Defaults used when no sub-condition was ever active: empty name, severity 1,
                // group 0.
                int severity = 1;
                int groupId = 0;
                if (LastActiveSubCondition != null)
                {
                    subconditionName = LastActiveSubCondition.Name;
                    severity = LastActiveSubCondition.Severity;
                    groupId = LastActiveSubCondition.GroupId;
                }
                // A null category makes SetConditionNotification send -1 as the category id.
                SetConditionNotification(
                    null,
                    severity,
                    groupId,
                    String.Format(Resources.Strings.ClientActiveAlarmConditionAcked, Name, acknowledgerID, comment, Environment.MachineName),
                    subconditionName,
                    ChangeMask.Acknowledge,
                    NewState.Acked);
            }
            else
            {
                ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                    String.Format(Resources.Strings.TrySecondAlarmConditionAcked, acknowledgerID, Name));
            }
        }

        /// <summary>
        /// Требуется ли квитирование
        /// </summary>
        public bool AcknowledgeRequired
        {
            get;
            private set;
        }

        #endregion // Реализация IAlarmCondition

        /// <summary>
        /// MemberwiseClone shares every reference, so both sub-conditions are cloned by hand; each
        /// must implement ICloneable or the cast throws. When both point to one object, the clone
        /// gets two separate copies.
        /// </summary>
        public object Clone()
        {
            ClientAlarmCondition other = (ClientAlarmCondition)this.MemberwiseClone();
            other.ActiveSubCondition = ActiveSubCondition != null ? (IAlarmSubCondition)((ICloneable)ActiveSubCondition).Clone() : null;
            other.LastActiveSubCondition = LastActiveSubCondition != null ? (IAlarmSubCondition)((ICloneable)LastActiveSubCondition).Clone() : null;
            return other;
        }

        /// <summary>
        /// Ссылка на узел, из которого условия были выгружены
        /// </summary>
        public ObjectTreeNode OwnerTreeNode
        {
            get;
            set;
        }

        /// <summary>
        /// Тэг, из которого были выгружены условия
        /// </summary>
        public string TagName
        {
            get;
            set;
        }

        /// <summary>
        /// Последнее активное под-условие
        /// </summary>
        public IAlarmSubCondition LastActiveSubCondition
        {
            get;
            set;
        }

        /// <summary>
        /// Finds the manager first, which throws when no owner node or service is set, then
        /// registers one condition event stamped with the current UTC time. A null registrator
        /// skips the event without error, and the using block disposes it after the call.
        /// </summary>
        private void SetConditionNotification(SubConditionEventCategory category, int severity, int groupId, string message,
            string activeSubCondition, ChangeMask mask, NewState state)
        {
            IAlarmManager manager = GetAlarmManager();
            // Only a given category is looked up; null gives -1.
            int categoryId = (category != null) ? GetCategoryId(manager, category) : -1;
            using (IEventRegistrator eventRegistrator = manager.GetEventRegistrator())
            {
                if (eventRegistrator != null)
                {
                    // The source id here is built from the tree node each time, not taken from the
                    // SourceId property.
                    eventRegistrator.RegisterConditionEvent(
                        GetSourceId(),
                        DateTime.UtcNow,
                        categoryId, severity, groupId, message, Name, activeSubCondition,
                        mask, state, Quality, true, SubCondLastActive, 0, AcknowledgerID
                        );
                }
            }
        }

        /// <summary>
        /// Throws ObjectModelException when the owner node is not set or provides no IAlarmManager,
        /// so every notification needs a node with that service.
        /// </summary>
        private IAlarmManager GetAlarmManager()
        {
            if (OwnerTreeNode == null)
            {
                throw new ObjectModelException(String.Format(Resources.Strings.OwnerTreeNodeNotSet, Name));
            }
            IAlarmManager manager = (IAlarmManager)OwnerTreeNode.GetService(typeof(IAlarmManager));
            if (manager == null)
            {
                throw new ObjectModelException(String.Format(Resources.Strings.ServiceNotFound, "IAlarmManager"));
            }
            return manager;
        }

        /// <summary>
        /// A category that already has a dictionary id of zero or more returns it as is. With an id
        /// of -1 and a name, the manager's type dictionary is scanned and the key of the first type
        /// with an equal name wins. A category with no name returns its own id unchanged.
        /// </summary>
        private static int GetCategoryId(IAlarmManager manager, SubConditionEventCategory category)
        {
            if (category.DictionaryId > -1 || String.IsNullOrEmpty(category.Name))
            {
                return category.DictionaryId;
            }
            foreach (KeyValuePair<int, AlarmServiceInterfaces.EventType> pair in manager.TypesDictionary.Types)
            {
                if (pair.Value.Name == category.Name)
                {
                    return pair.Key;
                }
            }
            // No type matched the name: a warning is traced and -1 is returned, the same value as
            // for a missing category.
            ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
                String.Format(Resources.Strings.CategoryNotFound, category.Name));
            return -1;
        }

        /// <summary>
        /// The machine name comes first, then project, node, tag and condition name joined by dots.
        /// For example machine M, project P, node N, tag T and condition C give "M:P.N.T.C". Needs
        /// OwnerTreeNode and its ProjectItem to be set.
        /// </summary>
        private string GetSourceId()
        {
            return String.Format("{4}:{0}.{1}.{2}.{3}",
                OwnerTreeNode.ProjectItem.Name, OwnerTreeNode.FullName, TagName, Name,
                Environment.MachineName
                );
        }

        #region IAlarmLogExtention Members

        public string SourceId
        {
            get;
            private set;
        }

        public int CategoryId
        {
            get;
            private set;
        }

        public int GroupId
        {
            get;
            private set;
        }

        public AttributeValue AlarmParameterValue
        {
            get;
            private set;
        }

        public string ConditionTypeName
        {
            get;
            private set;
        }

        #endregion

        /// <summary>
        /// The field order here is the stream format that Read expects. Name, SourceId and
        /// ConditionTypeName are written without a null check, so BinaryWriter throws if any is
        /// null; the optional strings are written as empty. condition must also implement
        /// IAlarmLogExtention or the cast throws.
        /// </summary>
        public static void Write(System.IO.BinaryWriter writer, IAlarmCondition condition)
        {
            writer.Write(condition.Name);
            writer.Write(condition.Enabled);
            writer.Write(condition.Active);
            writer.Write(condition.Acked);
            writer.Write(condition.Quality);
            // Only ticks are written, so DateTimeKind is lost; Read marks every time as UTC.
            writer.Write(condition.LastAckTime.Ticks);
            writer.Write(condition.LastInactive.Ticks);
            writer.Write(condition.SubCondLastActive.Ticks);
            writer.Write(condition.CondLastActive.Ticks);
            writer.Write(condition.AcknowledgerID ?? String.Empty);
            writer.Write(condition.Comment ?? String.Empty);
            writer.Write(condition.LastChangingTime.Ticks);
            writer.Write(condition.AcknowledgeRequired);
            // A presence flag comes before the sub-condition, so Read knows whether a
            // sub-condition record follows.
            writer.Write(condition.ActiveSubCondition != null);
            if (condition.ActiveSubCondition != null)
            {
                ClientSubCondition.Write(writer, condition.ActiveSubCondition);
            }
            writer.Write(condition.Message ?? String.Empty);
            IAlarmLogExtention extention = (IAlarmLogExtention)condition;
            writer.Write(extention.SourceId);
            writer.Write(extention.CategoryId);
            writer.Write(extention.GroupId);
            // A string parameter value is written as 0, and every other type as its double value,
            // so the stream always holds one double at this position.
            if (extention.AlarmParameterValue.ValueType == AttributeValue.TypeCode.String)
            {
                writer.Write(0D);
            }
            else
            {
                writer.Write(extention.AlarmParameterValue.AsDouble);
            }
            writer.Write(extention.ConditionTypeName);
        }

        /// <summary>
        /// Reads the fields in the same order as Write. The result has no owner node and an empty
        /// tag name, so OwnerTreeNode must be set before AckCondition can register its event.
        /// </summary>
        public static ClientAlarmCondition Read(System.IO.BinaryReader reader)
        {
            string conditionName = reader.ReadString();
            // Write puts Enabled before Active, so the local named active holds the Enabled flag
            // and enabled holds the Active flag; the swapped argument order in the constructor
            // call below puts each value back in its own property.
            bool active = reader.ReadBoolean();
            bool enabled = reader.ReadBoolean();
            bool acked = reader.ReadBoolean();
            int quality = reader.ReadInt32();
            DateTime lastAckTime = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
            DateTime lastInactive = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
            DateTime subCondLastActive = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
            DateTime condLastActive = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
            string acknowledgerId = reader.ReadString();
            string comment = reader.ReadString();
            DateTime lastChangingTime = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
            bool acknowledgeRequired = reader.ReadBoolean();
            IAlarmSubCondition subCondition = null;
            if (reader.ReadBoolean())
            {
                subCondition = ClientSubCondition.Read(reader);
            }
            string message = reader.ReadString();
            string sourceId = reader.ReadString();
            int categoryId = reader.ReadInt32();
            int groupId = reader.ReadInt32();
            // Always rebuilt as a double, so a string value written by Write comes back as the
            // number 0.
            AttributeValue alarmParameterValue = new AttributeValue(reader.ReadDouble());
            string conditionTypeName = reader.ReadString();

            return new ClientAlarmCondition(
                null, String.Empty, conditionName, enabled, active, acked, subCondition, quality, lastAckTime, lastInactive, 
                subCondLastActive, condLastActive, acknowledgerId, comment, lastChangingTime, message, 
                acknowledgeRequired, sourceId, categoryId, groupId, alarmParameterValue, conditionTypeName
                );
        }

        /// <summary>
        /// Sub-condition rebuilt from the stream, holding only the values that its Write stores.
        /// </summary>
        sealed class ClientSubCondition : IAlarmSubCondition, ICloneable
        {
            #region IAlarmSubCondition Members

            ClientSubCondition(string name, string definition, int severity, string description, bool enabled, int groupId)
            {
                Name = name;
                Definition = definition;
                Severity = severity;
                Description = description;
                Enabled = enabled;
                GroupId = groupId;
            }

            public string Name
            {
                get;
                private set;
            }

            public string Definition
            {
                get;
                private set;
            }

            public int Severity
            {
                get;
                private set;
            }

            public string Description
            {
                get;
                private set;
            }

            public bool Enabled
            {
                get;
                set;
            }

            public int GroupId
            {
                get;
                set;
            }

            /// <summary>
            /// Returns the group id as text, for example group 3 gives "3".
            /// </summary>
            public string GetGroupName()
            {
                return GroupId.ToString();
            }

            #endregion // IAlarmSubCondition Members

            /// <summary>
            /// Record layout matched by Read: name, enabled flag, definition, description,
            /// severity, group. A null definition or description is written as empty, while a null
            /// name makes BinaryWriter throw.
            /// </summary>
            public static void Write(System.IO.BinaryWriter writer, IAlarmSubCondition condition)
            {
                writer.Write(condition.Name);
                writer.Write(condition.Enabled);
                writer.Write(condition.Definition ?? String.Empty);
                writer.Write(condition.Description ?? String.Empty);
                writer.Write(condition.Severity);
                writer.Write(condition.GroupId);
            }

            /// <summary>
            /// Null definition and description from the source come back as empty strings.
            /// </summary>
            public static IAlarmSubCondition Read(System.IO.BinaryReader reader)
            {
                string name = reader.ReadString();
                bool isEnabled = reader.ReadBoolean();
                string definition = reader.ReadString();
                string description = reader.ReadString();
                int severity = reader.ReadInt32();
                int groupId = reader.ReadInt32();

                return new ClientSubCondition(name, definition, severity, description, isEnabled, groupId);
            }

            #region ICloneable Members

            /// <summary>
            /// A shallow copy is enough here because every member is a string or a value type.
            /// </summary>
            public object Clone()
            {
                return this.MemberwiseClone();
            }

            #endregion
        }
    }
}
