/*
 * Describes a sub-condition either as literal text or as an id into a message dictionary plus
 * string arguments, with DictionaryId -1 marking the literal form. The type provides equality,
 * display text and custom serialization, and a type converter is attached to it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.ConditionManaging.TypeConverters;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging
{
    [TypeConverter(typeof(SubConditionDescriptionTypeConverter))]
    [Serializable]
    public sealed class SubConditionDescription : IEquatable<SubConditionDescription>, ISerializable
    {
        /// <summary>
        /// Descriptions of the sub-conditions of the standard change-rate and deviation condition
        /// types, given as text (see <see cref="FormatStringParameter"/>).
        /// </summary>
        public static class KnownDescription
        {
            public static readonly string LowChangeRate = Strings.LowChangeRateSubCondition;
            public static readonly string HighChangeRate = Strings.HighChangeRateSubCondition;
            public static readonly string LowDeviation = Strings.LowDeviationSubCondition;
            public static readonly string HighDeviation = Strings.HighDeviationSubCondition;
        }

        /// <summary>
        /// Returns a new literal description with empty text and no arguments on every access.
        /// </summary>
        public static SubConditionDescription Default
        {
            get { return new SubConditionDescription(string.Empty, null); }
        }

        public string Description { get; private set; }
        
        public int DictionaryId { get; private set; }

        public List<string> Arguments { get; private set; }

        /// <summary>
        /// Literal form: the text must not be null, and a null argument list becomes an empty one,
        /// so Arguments is never null.
        /// </summary>
        public SubConditionDescription(string description, List<string> args)
        {
            Constraints.CheckNotNull(description, "description");
            Description = description;
            DictionaryId = -1;
            if (args != null)
                Arguments = args;
            else
                Arguments = new List<string>();
        }

        /// <summary>
        /// Dictionary form: negative ids are rejected, which keeps -1 reserved for the literal
        /// form.
        /// </summary>
        public SubConditionDescription(int dictionaryId, List<string> args)
        {
            if (dictionaryId < 0)
                throw new ArgumentOutOfRangeException("dictionaryId");
            DictionaryId = dictionaryId;
            Description = string.Empty;
            if (args != null)
                Arguments = args;
            else
                Arguments = new List<string>();
        }

        /// <summary>
        /// Arguments is optional in the stored data, so data written without it still loads with an
        /// empty list.
        /// </summary>
        private SubConditionDescription(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");
            Description = info.GetString("Description");
            DictionaryId = info.GetInt32("DictionaryId");
            
            Arguments = SerializationUtilities.IsValueExists(info, "Arguments")
                            ? (List<string>)info.GetValue("Arguments", typeof(List<string>))
                            : (Arguments = new List<string>());
        }

        /// <summary>
        /// Literal descriptions match only other literals with identical text. Dictionary
        /// descriptions match on id alone, so their arguments do not affect equality.
        /// </summary>
        public bool Equals(SubConditionDescription other)
        {
            if (other == null)
                return false;
            
            // Если описание не из словаря, то сравнение осуществляется по самому описанию
            if (DictionaryId == -1)
                return other.DictionaryId == -1 && Description == other.Description;
            
            return DictionaryId == other.DictionaryId;
        }

        public override string ToString()
        {
            // Если это описание не из словаря, то возвращаем его как есть
            if (DictionaryId == -1)
                return Description;

            // Arguments are joined with commas and formatted together with the id. For example, id
            // 12 with arguments "a" and "b" passes "a,b" into the resource format; with no
            // arguments, a different resource format receives only the id.
            if (Arguments.Count > 0)
            {
                var args = string.Empty;
                for (var i = 0; i < Arguments.Count; ++i)
                {
                    args += Arguments[i];
                    if (i != Arguments.Count - 1)
                        args += ",";
                }
                var desc = string.Format(Strings.IdInMessageDictionaryWithArguments, DictionaryId, args);
                return desc;
            }
            else
            {
                var desc = string.Format(Strings.IdInEventDictionary, DictionaryId);
                return desc;
            }
        }

        /// <summary>
        /// Writes all three values under the same names the serialization constructor reads back.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");
            info.AddValue("Description", Description);
            info.AddValue("DictionaryId", DictionaryId);
            info.AddValue("Arguments", Arguments, typeof(List<string>));
        }
    }
}
