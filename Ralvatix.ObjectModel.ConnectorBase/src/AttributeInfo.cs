/*
 * Describes one extra attribute that a connector adds to its System tag; ConnectorObject turns
 * each instance into an attribute descriptor. The constructor runs its values through the
 * validating setters and starts UserName equal to Name.
 */
using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConnectorBase
{
    public class AttributeInfo
    {
        public AttributeInfo(String name, Type type)
        {
            Name = name;
            Type = type;
            UserName = name;
        }

        /// <summary>
        /// Must be non-empty and within the shared name length limit; the setter rejects anything
        /// else.
        /// </summary>
        public String Name
        {
            get { return m_name; }
            set
            {
                Constraints.CheckNotNullOrEmpty(value, "value");
                Utilities.CheckNameLengthLessMax(value, "value");
                m_name = value;
            }
        }
        /// <summary>
        /// Display name; it only has to be non-empty and has no length check.
        /// </summary>
        public String UserName
        {
            get { return m_userName; }
            set
            {
                Constraints.CheckNotNullOrEmpty(value, "value");

                m_userName = value;
            }
        }
        public Type Type
        {
            get { return m_type; }
            set
            {
                Constraints.CheckNotNull(value, "value");

                m_type = value;
            }
        }
        /// <summary>
        /// Unchecked, and not read when ConnectorObject builds the System tag type.
        /// </summary>
        public Int32 TypeSize
        {
            get { return m_typeSize; }
            set { m_typeSize = value; }
        }
        public Object DefaultValue
        {
            get { return m_defaultValue; }
            set { m_defaultValue = value; }
        }
        public Boolean IsValueReadOnly
        {
            get { return m_isValueReadOnly; }
            set { m_isValueReadOnly = value; }
        }

        #region fields

        private String m_name;
        private String m_userName;
        private Type m_type;
        private Int32 m_typeSize;
        private Object m_defaultValue;
        private Boolean m_isValueReadOnly;

        #endregion
    }
}
