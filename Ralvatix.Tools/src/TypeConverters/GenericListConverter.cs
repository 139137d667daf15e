/*
 * Turns any IList into an expandable property-grid node whose sub-properties are read-only views
 * of its elements, one descriptor per index, and falls back to the base converter for values that
 * are not lists.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.Tools.TypeConverters
{
    /// <summary>
    /// Expands a list in a property grid: each element becomes one sub-property, named by
    /// <see cref="GetArrayElementName"/>.
    /// </summary>
    public class GenericListConverter : TypeConverter
    {
        /// <summary>
        /// Name shown for the element at the index; "[index]" unless a subclass names it.
        /// </summary>
        public virtual string GetArrayElementName(int index, IList list)
        {
            // Invariant culture keeps the digits plain: index 12 gives "[12]".
            return string.Format(CultureInfo.InvariantCulture, "[{0}]", index);
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            IList list = value as IList;
            if (list == null)
            {
                return base.GetProperties(context, value, attributes);
            }

            // Descriptors are built for the element count at the moment of the call.
            PropertyDescriptor[] properties = new PropertyDescriptor[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                properties[i] = new ListElementPropertyDescriptor(list, i, GetArrayElementName(i, list));
            }
            return new PropertyDescriptorCollection(properties);
        }

        private sealed class ListElementPropertyDescriptor : SimplePropertyDescriptor
        {
            private readonly int m_index;

            /// <summary>
            /// The property type is the element's runtime type, so the grid uses that type's
            /// converter and editor for it; a null element is typed as object.
            /// </summary>
            public ListElementPropertyDescriptor(IList list, int index, string name)
                : base(list.GetType(), name, list[index] == null ? typeof(object) : list[index].GetType())
            {
                m_index = index;
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override object GetValue(object component)
            {
                IList list = (IList)component;
                // The list may have shrunk since the descriptors were built; an index beyond its
                // end yields null rather than an exception.
                return m_index < list.Count ? list[m_index] : null;
            }

            public override void SetValue(object component, object value)
            {
                // IsReadOnly is true, so the grid offers no editing that would reach here.
                throw new NotSupportedException();
            }
        }
    }
}
