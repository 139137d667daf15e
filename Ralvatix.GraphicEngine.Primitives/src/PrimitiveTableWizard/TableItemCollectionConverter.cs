/*
 * Type converters that present a TableItemCollection in a property grid. The base converter shows
 * the collection as a text label followed by its count. The tree variant also expands it into one
 * child property per item, each named after the item and typed by the item's runtime type. Reads
 * and writes through those child properties go straight to the collection by index.
 */
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.TypeConverters;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms.Design;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard
{
    /// <summary>
    /// Конвертер для <see cref="TableItemCollection"/>
    /// </summary>
    public class TableItemCollectionConverter : CollectionConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is TableItemCollection)
            {
                // Example: a collection of 3 items shows the count label followed by a space and
                // 3.
                return Strings.Table_Collection_Count + " " + ((value as TableItemCollection).Count.ToString());
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Конвертер преобразует коллекцию <see cref="TableItemCollection"/> которая отображается на property grid в виде списка в коллекцию элементов.
    /// </summary>
    public class TableItemCollectionConverterAsTree : TableItemCollectionConverter
    {
        /// <summary>
        /// Describes one collection slot. It is bound to an index, not to an item, so it reads and
        /// writes whatever item sits at that position when asked.
        /// </summary>
        protected class Property : SimplePropertyDescriptor
        {
            int m_index;
            bool m_readOnly;
            public Property(int index, string text, Type type) : base(typeof(TableItemCollection), text, type)
            {
                m_index = index;
            }

            public override object GetValue(object component)
            {
                // Returns null for any component that is not a TableItemCollection.
                if (component is TableItemCollection)
                {
                    var col = (TableItemCollection)component;
                    return col[m_index];
                }
                return null;
            }

            public override void SetValue(object component, object value)
            {
                if (component is TableItemCollection)
                {
                    var col = (TableItemCollection)component;
                    // Replaces the item in the slot; the cast means a value that is not a
                    // TableItem throws InvalidCastException.
                    col[m_index] = (TableItem)value;
                }
            }

            public override bool IsReadOnly
            {
                get
                {
                    return m_readOnly;
                }
            }
            /// <summary>
            /// Set by GetProperties after construction, because the constructor takes no read-only
            /// flag; IsReadOnly reports this value to the grid.
            /// </summary>
            public virtual bool ReadOnly
            {
                get
                {
                    return m_readOnly;
                }
                set
                {
                    m_readOnly = value;
                }
            }
        }
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Builds descriptors in collection order, so the grid's child i shows collection[i], and
        /// each one inherits read-only from the property that holds the collection. Any other value
        /// falls back to the base CollectionConverter.
        /// </summary>
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            if (value is TableItemCollection)
            {
                var collection = (TableItemCollection)value;
                var propertyDescriptors = new PropertyDescriptor[collection.Count];
                for (int index = 0; index < collection.Count; index++)
                {
                    var property = new Property(index, collection[index].Name, collection[index].GetType());
                    property.ReadOnly = context.PropertyDescriptor.IsReadOnly;
                    propertyDescriptors[index] = property;
                }
                return new PropertyDescriptorCollection(propertyDescriptors);
            }
            return base.GetProperties(context, value, attributes);
        }
    }
}
