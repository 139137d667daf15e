#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ConditionManaging.TypeConverters;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.ConditionManaging
{
    [Serializable]
    [TypeConverter(typeof(SubConditionEventCategoryTypeConverter))]
    [Editor(typeof(SubConditionEventCategoryTypeEditor), typeof(UITypeEditor))]
    public sealed class SubConditionEventCategory : IEquatable<SubConditionEventCategory>, ISerializable
    {
        #region Fields

        /// <summary>
        ///   Used as default name of not defined EventCategory.
        /// </summary>
        private static readonly string s_defaultName = Strings.DefaultEventCategory;

        #endregion

        #region Properties

        /// <summary>
        ///   Gets default EventCategory.
        /// </summary>
        public static SubConditionEventCategory Default
        {
            // A new instance is built on every call, so comparisons with Default must use == or
            // Equals rather than reference identity.
            get
            {
                return new SubConditionEventCategory(s_defaultName);
            }
        }

        /// <summary>
        ///   Category of the normal (planned) state of a condition type, looked up by name.
        /// </summary>
        public static SubConditionEventCategory Plan
        {
            get { return new SubConditionEventCategory(EventCategory.Plan); }
        }

        /// <summary>
        ///   Category of the acknowledged (alarm) state of a condition type, looked up by name.
        /// </summary>
        public static SubConditionEventCategory Avar
        {
            get { return new SubConditionEventCategory(EventCategory.Avar); }
        }

        /// <summary>
        ///   Names of the categories of the low and high limits of the standard change-rate and
        ///   deviation condition types.
        /// </summary>
        public static class KnownEventCategory
        {
            public static readonly string LowLimit = Strings.EventCategoryLowLimit;
            public static readonly string HighLimit = Strings.EventCategoryHighLimit;
        }

        /// <summary>
        /// Gets the name of the SubConditionCategory.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the TypesDictionary ID of the SubConditionCategory.
        /// </summary>
        public int DictionaryId { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        ///   Initializes a new instance of the <see cref="SubConditionEventCategory" /> class.
        /// </summary>
        /// <param name="name">Name of the EventCategory.</param>
        public SubConditionEventCategory(string name)
        {
            Constraints.CheckNotNullOrEmpty(name, "name");

            Name = name;
            DictionaryId = -1;
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="SubConditionEventCategory" /> class.
        /// </summary>
        /// <param name="dictionaryId">TypesDictionary ID of the EventCategory.</param>
        public SubConditionEventCategory(int dictionaryId)
        {
            // Negative ids are rejected because -1 marks a name-based category everywhere else in
            // this class; zero is a valid id.
            if (dictionaryId < 0)
            {
                throw new ArgumentOutOfRangeException("dictionaryId");
            }

            DictionaryId = dictionaryId;
            Name = string.Empty;
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="SubConditionEventCategory" /> class.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        private SubConditionEventCategory(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            // These keys must match the ones written in GetObjectData, or deserialization fails.
            Name = info.GetString("Name");
            DictionaryId = info.GetInt32("DictionaryId");
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets EventType by SubConditionEventCategory.
        /// </summary>
        /// <param name="alarmManager">Alarm manager.</param>
        /// <returns>EventType.</returns>
        public EventType GetEventCategory(IAlarmManager alarmManager)
        {
            Constraints.ParameterNotNull(alarmManager, "alarmManager");

            // The id takes precedence over the name whenever one is set.
            if (DictionaryId > -1)
            {
                return alarmManager.TypesDictionary.GetType(DictionaryId);
            }

            if (Name.Length > 0)
            {
                // Name lookup returns the first type with that exact name, or null if none
                // matches.
                return alarmManager.TypesDictionary.Types.Values.FirstOrDefault(category => category.Name == Name);
            }

            // Reached only when there is neither an id nor a name to look up.
            return null;
        }

        /// <summary>
        /// Determines whether this instance is equal to a specified SubConditionEventCategory.
        /// </summary>
        /// <param name="other">A SubConditionEventCategory to compare with this instance.</param>
        /// <returns>true if the value of the value parameter is the same as the value of this instance; otherwise, false.</returns>
        public bool Equals(SubConditionEventCategory other)
        {
            if (other == null)
            {
                return false;
            }

            // An id of -1 means the category is identified by name. A name-based category never
            // equals an id-based one, even when both resolve to the same EventType.
            if (DictionaryId == -1)
            {
                if (other.DictionaryId != -1)
                {
                    return false;
                }

                return other.Name == Name;
            }

            // For id-based categories only the id is compared and the names are ignored.
            return DictionaryId == other.DictionaryId;
        }

        /// <summary>
        ///   Converts the <see cref="SubConditionEventCategory" /> class to its equivalent string representation.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            if (DictionaryId != -1)
            {
                // Id-based categories have no meaningful name, so the id is shown through the
                // resource format string instead.
                return String.Format(Strings.IdInCategoriesDictionary, DictionaryId);
            }

            return Name;
        }

        /// <summary>
        /// Gets the object data that is needed to serialize the specified object.
        /// </summary>
        /// <param name="info">Serialization information.</param>
        /// <param name="context">Streaming context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            info.AddValue("Name", Name);
            info.AddValue("DictionaryId", DictionaryId);
        }

        /// <summary>
        /// Determines whether the specified SubConditionEventCategory instances are equal.
        /// </summary>
        /// <param name="cat1">The first SubConditionEventCategory.</param>
        /// <param name="cat2">The second SubConditionEventCategory.</param>
        /// <returns>true if the value of cat1 is equal to the value of cat2; otherwise, false.</returns>
        public static bool operator ==(SubConditionEventCategory cat1, SubConditionEventCategory cat2)
        {
            // The static object.Equals handles nulls (two nulls are equal, one null is not) before
            // it calls the virtual Equals, so == never dereferences a null operand.
            return Equals(cat1, cat2);
        }

        /// <summary>
        /// Determines whether the specified SubConditionEventCategory instances are not equal.
        /// </summary>
        /// <param name="cat1">The first SubConditionEventCategory.</param>
        /// <param name="cat2">The second SubConditionEventCategory.</param>
        /// <returns>true if cat1 and cat2 do not represent the same value; otherwise, false.</returns>
        public static bool operator !=(SubConditionEventCategory cat1, SubConditionEventCategory cat2)
        {
            return !(cat1 == cat2);
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Both operands are typed as object here, so this is a reference comparison, not the
            // overloaded == operator, and it cannot recurse back into this method.
            if (this == obj)
            {
                return true;
            }

            // Because the class is sealed, this exact-type test matches every instance that a cast
            // would accept.
            return obj.GetType() == typeof(SubConditionEventCategory) && Equals((SubConditionEventCategory)obj);
        }

        /// <summary>
        /// Gets the hash code of the EventCategory.
        /// </summary>
        /// <returns>An integer hash code.</returns>
        public override int GetHashCode()
        {
            // Unchecked lets the multiplication wrap instead of throwing when overflow checking is
            // enabled.
            unchecked
            {
                return ((Name != null ? Name.GetHashCode() : 0) * 397) ^ DictionaryId;
            }
        }

        #endregion
    }
}
