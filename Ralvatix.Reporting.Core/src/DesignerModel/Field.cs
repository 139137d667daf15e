/*
 * Models a report field: a name, the source column it reads, an optional type name and an optional
 * expression that makes it calculated. IsNumeric is derived lazily from TypeName and cached, and
 * assigning TypeName clears the cache so the next read re-evaluates. IsCalculated and IsNumeric
 * are excluded from XML serialization because both are derived.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    public sealed class Field
    {
        private string m_collation;
        private string m_dataField;
        private bool m_isNumeric;
        private string m_name;
        /// <summary>
        /// Cache flag for m_isNumeric; false means IsNumeric must recompute.
        /// </summary>
        private bool m_typeChecked;
        private string m_typeName;
        private Expression m_value;

        /// <summary>
        /// Leaves Name null, since the Name setter's empty check runs only on assignment.
        /// </summary>
        public Field()
        {
        }

        /// <summary>
        /// A null source gives a field with every member unset. Otherwise Name, DataField, TypeName
        /// and Value are taken over, but Collation is not.
        /// </summary>
        public Field(Field field)
        {
            if (field != null)
            {
                Name = field.Name;
                DataField = field.DataField;
                TypeName = field.TypeName;
                Value = field.Value;
            }
        }

        /// <summary>
        /// DataField defaults to the field's own name.
        /// </summary>
        public Field(string name)
        {
            Name = name;
            DataField = name;
        }

        public Field(string name, string typeName)
        {
            Name = name;
            DataField = name;
            TypeName = typeName;
        }

        public string Collation
        {
            get { return m_collation; }
            set { m_collation = value; }
        }

        public string DataField
        {
            get { return m_dataField; }
            set { m_dataField = value; }
        }

        [XmlIgnore]
        public bool IsCalculated
        {
            get { return m_value != null; }
        }

        [XmlIgnore]
        public bool IsNumeric
        {
            get
            {
                // No TypeName counts as numeric. "System.Int32" or "System.Decimal" give true,
                // while "System.Boolean", "System.String" or a name Type.GetType cannot resolve
                // give false. Any primitive except Boolean counts, Char included.
                if (!m_typeChecked)
                {
                    m_typeChecked = true;
                    m_isNumeric = true;
                    if (m_typeName != null)
                    {
                        m_isNumeric = false;
                        Type type = Type.GetType(m_typeName, false);
                        if (type != null)
                        {
                            if ((type != typeof(Boolean) && type.IsPrimitive) || (type == typeof(decimal)))
                            {
                                m_isNumeric = true;
                            }
                        }
                    }
                }
                return m_isNumeric;
            }
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                // Rejects null and empty names with an ArgumentException formatted from the
                // InvalidIdentifier resource.
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentException(string.Format(Strings.InvalidIdentifier, value));
                }
                m_name = value;
            }
        }

        [DefaultValue("")]
        [DesignOnly(true)]
        public string TypeName
        {
            get { return m_typeName; }
            set
            {
                // Clears the IsNumeric cache so a changed type name is re-evaluated.
                m_typeChecked = false;
                m_typeName = value;
            }
        }

        public Expression Value
        {
            get { return m_value; }
            set { m_value = value; }
        }
    }
}
