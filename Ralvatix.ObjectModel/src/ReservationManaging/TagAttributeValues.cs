/*
 * Holds a tag's name with five attribute values (error code, two quality values, time and value)
 * and the UTC time the holder was created. The constructor checks every argument and stamps that
 * time. Equality and hashing then cover all seven fields, timestamp included, so two holders built
 * from the same inputs at different moments are not equal. All properties can be changed after
 * construction, and none of them updates the timestamp.
 */
using System;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    [Serializable]
    public class TagAttributeValues
    {
        private DateTime m_lastChangingTime;

        private string m_tagName;

        private AttributeValue m_errCode;

        private AttributeValue m_qualityAttributeValue;

        private AttributeValue m_qualityNAttributeValue;

        private AttributeValue m_timeAttributeValue;

        private AttributeValue m_value;

        public TagAttributeValues(string tagName, AttributeValue errCode, AttributeValue qualityAttributeValue, AttributeValue qualityNAttributeValue, AttributeValue timeAttributeValue, AttributeValue value)
        {
            Constraints.CheckNotNullOrEmpty(tagName, "tagName");
            Constraints.CheckNotNull(errCode, "errCode");
            Constraints.CheckNotNull(qualityAttributeValue, "qualityAttributeValue");
            Constraints.CheckNotNull(qualityNAttributeValue, "qualityNAttributeValue");
            Constraints.CheckNotNull(timeAttributeValue, "timeAttributeValue");
            Constraints.CheckNotNull(value, "value");
            m_tagName = tagName ?? throw new ArgumentNullException("m_tagName");
            m_errCode = errCode;
            m_qualityAttributeValue = qualityAttributeValue;
            m_qualityNAttributeValue = qualityNAttributeValue;
            m_timeAttributeValue = timeAttributeValue;
            m_value = value;
            // The timestamp is taken after every argument check, so only a holder that passed them
            // gets a creation time.
            m_lastChangingTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Assumes every AttributeValue field on this instance is non-null, as the constructor
        /// ensures. The setters don't check, so a null assigned through them makes this comparison
        /// throw when it reaches that field.
        /// </summary>
        protected bool Equals(TagAttributeValues other)
        {
            // The tag names are compared with string.Equals(a, b), which is ordinal,
            // case-sensitive and accepts nulls, so two null names count as equal.
            return m_lastChangingTime.Equals(other.m_lastChangingTime) && string.Equals(m_tagName, other.m_tagName) && m_errCode.Equals(other.m_errCode) && m_qualityAttributeValue.Equals(other.m_qualityAttributeValue) && m_qualityNAttributeValue.Equals(other.m_qualityNAttributeValue) && m_timeAttributeValue.Equals(other.m_timeAttributeValue) && m_value.Equals(other.m_value);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Exact runtime types must match, so an instance of a derived class is never equal to
            // a plain TagAttributeValues with the same fields.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((TagAttributeValues)obj);
        }

        /// <summary>
        /// Folds each field in with multiply-by-397-then-XOR. For example, a running value of 1 and
        /// a next hash of 5 give (1*397)^5 = 392. A null tag name contributes 0. Every field has a
        /// public setter, so changing one changes the hash, and an instance should not be changed
        /// while it sits in a hash-based collection.
        /// </summary>
        public override int GetHashCode()
        {
            var num = m_lastChangingTime.GetHashCode();
            num = (num * 397) ^ ((m_tagName != null) ? m_tagName.GetHashCode() : 0);
            num = (num * 397) ^ m_errCode.GetHashCode();
            num = (num * 397) ^ m_qualityAttributeValue.GetHashCode();
            num = (num * 397) ^ m_qualityNAttributeValue.GetHashCode();
            num = (num * 397) ^ m_timeAttributeValue.GetHashCode();
            return (num * 397) ^ m_value.GetHashCode();
        }
       
        /// <summary>
        /// Assigning any other property leaves this time as it was.
        /// </summary>
        public DateTime LastChangingTime
        {
            get
            {
                return m_lastChangingTime;
            }
            set
            {
                m_lastChangingTime = value;
            }
        }

        public string TagName
        {
            get
            {
                return m_tagName;
            }
            set
            {
                m_tagName = value;
            }
        }

        public AttributeValue ErrCode
        {
            get
            {
                return m_errCode;
            }
            set
            {
                m_errCode = value;
            }
        }

        public AttributeValue QualityAttributeValue
        {
            get
            {
                return m_qualityAttributeValue;
            }
            set
            {
                m_qualityAttributeValue = value;
            }
        }

        public AttributeValue QualityNAttributeValue
        {
            get
            {
                return m_qualityNAttributeValue;
            }
            set
            {
                m_qualityNAttributeValue = value;
            }
        }

        public AttributeValue TimeAttributeValue
        {
            get
            {
                return m_timeAttributeValue;
            }
            set
            {
                m_timeAttributeValue = value;
            }
        }

        public AttributeValue Value
        {
            get
            {
                return m_value;
            }
            set
            {
                m_value = value;
            }
        }
    }
}
