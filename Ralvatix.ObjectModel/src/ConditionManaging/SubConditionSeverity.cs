/*
 * Holds one alarm sub-condition severity, set through one of the constructors and read-only
 * afterwards, and resolves it against an alarm manager's severity dictionary on request.
 * GetHashCode uses the same order as Equals (id, then Value when unnamed, then Name).
 * GetObjectData writes all four properties. The deserializing constructor reads them back and
 * falls back to false when NeedInitialize is absent, so streams written without that entry still
 * load.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ConditionManaging.TypeConverters;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    /// <summary>
    /// A severity is held in one of three forms: a dictionary id (DictionaryId above -1), a direct
    /// value in 1..1000, or a name; Equals and ToString test the id, then the name when it is set,
    /// then the value; GetSeverity tests the id, then the name.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SubConditionSeverityTypeConverter))]
    public sealed class SubConditionSeverity : IEquatable<SubConditionSeverity>, ISerializable
    {
        public const int MaxValue = 1000;

        public const int MinValue = 1;

        public static SubConditionSeverity Default
        {
            // A new instance on every call, holding MaxValue (1000) as a direct value with no
            // dictionary id or name.
            get { return new SubConditionSeverity(MaxValue, true); }
        }

        public string Name { get; private set; }

        public int DictionaryId { get; private set; }

        public int Value { get; private set; }

        public bool NeedInitialize { get; private set; }

        public SubConditionSeverity()
        {
            Name = string.Empty;
            DictionaryId = -1;
            Value = MinValue;
            // Of the public constructors only this one sets NeedInitialize true; the others set it
            // false.
            NeedInitialize = true;
        }

        public SubConditionSeverity(string name)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");

            Name = name;
            DictionaryId = -1;
            Value = MinValue;
            NeedInitialize = false;
        }

        /// <summary>
        /// The flag picks the form. For example, (800, true) range-checks 800 and stores it as
        /// Value with DictionaryId -1, while (0, false) stores dictionary id 0, which GetSeverity
        /// and Equals treat as an id because it is above -1.
        /// </summary>
        public SubConditionSeverity(int value, bool isValue)
        {
            if (isValue)
            {
                CheckSeverity(value);

                Value = value;
                DictionaryId = -1;
            }
            else
            {
                // Any non-negative id is accepted here, with no range check against the
                // dictionary.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }

                DictionaryId = value;
                Value = MinValue;
            }

            Name = string.Empty;
            NeedInitialize = false;
        }

        private SubConditionSeverity(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            Name = info.GetString("Name");
            DictionaryId = info.GetInt32("DictionaryId");
            Value = info.GetInt32("Value");

            // A missing NeedInitialize entry is read as false rather than throwing.
            if (SerializationUtilities.IsValueExists("NeedInitialize", info))
            {
                NeedInitialize = info.GetBoolean("NeedInitialize");
            }
            else
            {
                NeedInitialize = false;
            }
        }

        public IEventSeverity GetSeverity(IAlarmManager alarmManager)
        {
            Constraints.ParameterNotNull(alarmManager, "alarmManager");

            // The id form delegates straight to the dictionary lookup and ignores Name and Value.
            if (DictionaryId > -1)
            {
                return alarmManager.SeverityDictionary.GetSeverity(DictionaryId);
            }

            if (Name.Length > 0)
            {
                // Linear scan returning the first dictionary entry whose Name matches with
                // case-sensitive ordinal string equality. A direct-value severity, or a name with
                // no match, falls through to null.
                foreach (IEventSeverity severity in alarmManager.SeverityDictionary.Severites.Values)
                {
                    if (severity.Name == Name)
                    {
                        return severity;
                    }
                }
            }

            return null;
        }

        public bool Equals(SubConditionSeverity other)
        {
            if (other == null)
            {
                return false;
            }

            // Value is at least MinValue in every constructor, so for non-dictionary severities
            // a set Name is compared first and Value only when both Names are empty.
            if (DictionaryId != -1)
            {
                return DictionaryId == other.DictionaryId;
            }

            if (Name.Length == 0)
            {
                return other.DictionaryId == -1 && other.Name.Length == 0 && Value == other.Value;
            }

            return Name == other.Name;
        }

        public override int GetHashCode()
        {
            if (DictionaryId != -1)
            {
                return DictionaryId;
            }

            if (Name.Length == 0)
            {
                return Value;
            }

            return Name.GetHashCode();
        }

        public override string ToString()
        {
            if (DictionaryId != -1)
            {
                // The id form renders through a format resource rather than the bare number.
                return string.Format(Strings.IdInSeveritiesDictionary, DictionaryId);
            }

            if (Name.Length == 0)
            {
                return Value.ToString();
            }

            return Name;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            info.AddValue("Name", Name);
            info.AddValue("DictionaryId", DictionaryId);
            info.AddValue("Value", Value);
            info.AddValue("NeedInitialize", NeedInitialize);
        }

        public static void CheckSeverity(int value)
        {
            // Both bounds are inclusive, so 1 and 1000 pass while 0 and 1001 throw with a message
            // naming the value and both limits.
            if (value < MinValue || value > MaxValue)
            {
                throw new ArgumentOutOfRangeException(string.Format(Strings.SeverityOutOfRange, value, MinValue, MaxValue));
            }
        }
    }
}
