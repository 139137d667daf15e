/*
 * Holds one alarm log record as settable properties and converts it to and from a binary stream.
 * The full constructor stores every value and sets both timestamps to UTC kind. Write emits the
 * fields in a fixed order, and Read reads them back in that same order. Read then passes them
 * through the full constructor, so records loaded from a stream get the same timestamp handling.
 * The parameterless constructor leaves every property at its default.
 */
using System;
using System.ComponentModel;
using System.IO;

using Ralvatix.Tools;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataBase
{
    /// <summary>
    /// Runtime serialization through this attribute is separate from the Write/Read byte format
    /// below, which ignores it.
    /// </summary>
    [Serializable]
    public class AlarmLogItem : IAlarmLogItem
    {
        #region Constructors
        /// <summary>
        /// Parameter order differs from the stream's field order, so Read matches values to
        /// parameters by position in this list.
        /// </summary>
        public AlarmLogItem(AttributeValue alarmParameterValue, DateTime lastChangingTime, DateTime lastAckTime,
            string sourceId, string message, bool active, bool acked, int category, int severity, int groupId, 
            string acknowledgerId, string comment, string tagName, Guid id, string treeNodeId,
            string activeSubCondition, string conditionTypeName)
        {
            this.AlarmParameterValue = alarmParameterValue;
            // Unspecified kinds are taken as UTC; a Local time is converted to UTC.
            if (lastChangingTime.Kind == DateTimeKind.Unspecified)
            {
                this.LastChangingTime = DateTime.SpecifyKind(lastChangingTime, DateTimeKind.Utc);
            }
            // The three checks cannot overlap because DateTimeKind has exactly these three
            // members, so each time is assigned once. For example, a Local 10:00 at UTC+2 is
            // stored as 08:00 Utc.
            if (lastChangingTime.Kind == DateTimeKind.Utc)
            {
                this.LastChangingTime = lastChangingTime;
            }
            if (lastChangingTime.Kind == DateTimeKind.Local)
            {
                this.LastChangingTime = lastChangingTime.ToUniversalTime();
            }
            if (lastAckTime.Kind == DateTimeKind.Unspecified)
            {
                this.LastAckTime = DateTime.SpecifyKind(lastAckTime, DateTimeKind.Utc);
            }
            if (lastAckTime.Kind == DateTimeKind.Utc)
            {
                this.LastAckTime = lastAckTime;
            }
            if (lastAckTime.Kind == DateTimeKind.Local)
            {
                this.LastAckTime = lastAckTime.ToUniversalTime();
            }
            this.SourceId = sourceId;
            this.Message = message;
            this.Active = active;
            this.Acked = acked;
            this.Category = category;
            this.Severity = severity;
            this.GroupId = groupId;
            this.AcknowledgerId = acknowledgerId;
            this.Comment = comment;
            this.TagName = tagName;
            this.Id = id;
            this.TreeNodeId = treeNodeId;
            this.ActiveSubCondition = activeSubCondition;
            this.ConditionTypeName = conditionTypeName;
        }

        /// <summary>
        /// Before Write is called, the strings and AlarmParameterValue must be set, because Write
        /// reads all of them.
        /// </summary>
        public AlarmLogItem()
        {

        }
        #endregion

        #region Properties

        public AttributeValue AlarmParameterValue { get; set; }

        /// <summary>
        /// The setter does not normalize the kind; only the full constructor converts to UTC.
        /// </summary>
        public DateTime LastChangingTime { get; set; }

        public DateTime LastAckTime { get; set; }

        public string SourceId { get; set; }

        public string Message { get; set; }

        public bool Active { get; set; }

        public bool Acked { get; set; }

        public int Category { get; set; }

        public int Severity { get; set; }

        public int GroupId { get; set; }

        public string AcknowledgerId { get; set; }

        public string Comment { get; set; }

        public string TagName { get; set; }

        public Guid Id { get; set; }

        public string TreeNodeId { get; set; }

        public string ActiveSubCondition { get; set; }

        public string ConditionTypeName { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Field order here must match Read exactly; the format has no version marker, so adding,
        /// removing or reordering a field breaks existing data.
        /// </summary>
        public static void Write(BinaryWriter writer, AlarmLogItem alarm)
        {
            // Read must call ReadGuid at this same first position, since nothing in the stream
            // marks where one field ends.
            StreamUtilities.Write(writer, alarm.Id);
            // BinaryWriter.Write(string) throws on null, so every string field must be non-null
            // before writing.
            writer.Write(alarm.TreeNodeId);
            writer.Write(alarm.TagName);
            // Booleans take one byte and ints four, while strings are length-prefixed, so a type
            // change here shifts every later field.
            writer.Write(alarm.Acked);
            writer.Write(alarm.AcknowledgerId);
            writer.Write(alarm.Active);
            writer.Write(alarm.ActiveSubCondition);
            // Only the double value is stored, so the parameter's original type is lost; Read
            // always rebuilds it as a double.
            writer.Write(alarm.AlarmParameterValue.AsDouble);
            writer.Write(alarm.Category);
            writer.Write(alarm.ConditionTypeName);
            writer.Write(alarm.GroupId);
            // LastAckTime comes before LastChangingTime here, the reverse of the constructor's
            // parameter order; Read follows this order.
            StreamUtilities.Write(writer, alarm.LastAckTime);
            StreamUtilities.Write(writer, alarm.LastChangingTime);
            writer.Write(alarm.Message);
            writer.Write(alarm.Severity);
            writer.Write(alarm.SourceId);
            writer.Write(alarm.Comment);
        }

        public static AlarmLogItem Read(BinaryReader reader)
        {
            Guid guid = StreamUtilities.ReadGuid(reader);
            string treeNodeId = reader.ReadString();
            string tagName = reader.ReadString();
            bool acked = reader.ReadBoolean();
            string acknowledgerId = reader.ReadString();
            bool active = reader.ReadBoolean();
            string activeSubCondition = reader.ReadString();
            // The double is wrapped again, so any non-double value written earlier returns as its
            // AsDouble result.
            AttributeValue alarmParameterValue = new AttributeValue(reader.ReadDouble());
            int category = reader.ReadInt32();
            string conditionTypeName = reader.ReadString();
            int groupId = reader.ReadInt32();
            // Only Unspecified is handled here; a Local kind returned by ReadDateTime is still
            // converted to UTC by the constructor.
            DateTime lastAckTime = StreamUtilities.ReadDateTime(reader);
            // Times read back with no kind are treated as UTC, as in the constructor.
            if (lastAckTime.Kind == DateTimeKind.Unspecified)
            {
                lastAckTime = DateTime.SpecifyKind(lastAckTime, DateTimeKind.Utc);
            }
            DateTime lastChangingTime = StreamUtilities.ReadDateTime(reader);
            if (lastChangingTime.Kind == DateTimeKind.Unspecified)
            {
                lastChangingTime = DateTime.SpecifyKind(lastChangingTime, DateTimeKind.Utc);
            }
            string message = reader.ReadString();
            int severity = reader.ReadInt32();
            string sourceId = reader.ReadString();
            string comment = reader.ReadString();
            // Arguments are rearranged from read order into constructor order, e.g. sourceId was
            // read third from last but goes fourth.
            return new AlarmLogItem(alarmParameterValue, lastChangingTime, lastAckTime, sourceId, message, active, acked, category,
                severity, groupId, acknowledgerId, comment, tagName, guid, treeNodeId, activeSubCondition, conditionTypeName);
        }

        #endregion
    }
}
