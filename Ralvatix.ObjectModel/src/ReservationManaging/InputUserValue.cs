/*
 * Holds a value a user entered for one attribute of a tag on an object node, identified by the
 * node's full name, the tag name and the attribute name. The constructor requires non-empty names
 * and a non-null value, and the fields are not changed afterwards. Equals and GetHashCode are
 * built from the same four values. ToString renders them as a dotted path followed by the value's
 * text.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ReservationManaging
{
    /// <summary>
    /// Значение, введенное пользователем
    /// </summary>
    [Serializable]
    public sealed class InputUserValue
    {
        private String m_objectNodeFullName;
        private String m_tagName;
        private String m_attributeName;
        /// <summary>
        /// Equality and hashing of the whole instance depend on this value's own Equals and
        /// GetHashCode.
        /// </summary>
        private AttributeValue m_attributeValue;

        /// <summary>
        /// Имя объекта
        /// </summary>
        public String ObjectNodeFullName
        {
            get
            {
                return m_objectNodeFullName;
            }
        }

        /// <summary>
        /// Имя тэга
        /// </summary>
        public String TagName
        {
            get
            {
                return m_tagName;
            }
        }

        /// <summary>
        /// Имя атрибута
        /// </summary>
        public String AttributeName
        {
            get
            {
                return m_attributeName;
            }
        }

        /// <summary>
        /// Значение атрибута
        /// </summary>
        public AttributeValue AttributeValue
        {
            get
            {
                return m_attributeValue;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="objectNodeFullName">Полное имя узла объекта</param>
        /// <param name="tagName">Имя тэга</param>
        /// <param name="attributeName">Имя атрибута</param>
        /// <param name="value">Значение атрибута</param>
        public InputUserValue(String objectNodeFullName, String tagName, 
            String attributeName, AttributeValue value)
        {
			// The three names must be non-empty; the value only has to be non-null.
			Constraints.CheckNotNullOrEmpty(objectNodeFullName, "objectNodefullName");
			Constraints.CheckNotNullOrEmpty(tagName, "tagName");
			Constraints.CheckNotNullOrEmpty(attributeName, "attributeName");
			Constraints.CheckNotNull(value, "value");
            m_objectNodeFullName = objectNodeFullName;
            m_tagName = tagName;
            m_attributeName = attributeName;
            m_attributeValue = value;
        }

        /// <summary>
        /// Example: node "Area1.Tank", tag "T1", attribute "Value" with value text "42" give
        /// "Area1.Tank.T1.Value=42". The constructor's null check lets AsString be read without a
        /// guard.
        /// </summary>
        public override string ToString()
        {
            return m_objectNodeFullName + "." + m_tagName + "." + 
                m_attributeName + "=" + m_attributeValue.AsString;
        }

        #region Члены Object

        /// <summary>
        /// Two instances are equal only when both are InputUserValue objects with the same three
        /// names, compared ordinally with ==, and values equal under AttributeValue's Equals. Null
        /// or another type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            InputUserValue other = obj as InputUserValue;
            if(other == null)
                return false;
            return
                ObjectNodeFullName == other.ObjectNodeFullName &&
                TagName == other.TagName &&
                AttributeName == other.AttributeName &&
                EqualityComparer<AttributeValue>.Default.Equals(AttributeValue, other.AttributeValue) &&
                m_objectNodeFullName == other.m_objectNodeFullName &&
                m_tagName == other.m_tagName &&
                m_attributeName == other.m_attributeName &&
                EqualityComparer<AttributeValue>.Default.Equals(m_attributeValue, other.m_attributeValue);
        }

        /// <summary>
        /// Combines the same four values that Equals checks, using a fixed seed and multiplier, so
        /// equal instances always hash alike. Overflow wraps under C#'s default unchecked
        /// arithmetic.
        /// </summary>
        public override int GetHashCode()
        {
            int result = -1100961336;
            result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ObjectNodeFullName);
            result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TagName);
            result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(AttributeName);
            result = result * -1521134295 + EqualityComparer<AttributeValue>.Default.GetHashCode(AttributeValue);
            result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(m_objectNodeFullName);
            result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(m_tagName);
            result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(m_attributeName);
            result = result * -1521134295 + EqualityComparer<AttributeValue>.Default.GetHashCode(m_attributeValue);
            return result;
        }
        #endregion
    }
}
