/*
 * Supports the polyline vertex list in the property grid. The editor offers no dropdown or dialog.
 * The converter shows the list as the Points caption with its count, and expands it into one child
 * entry per vertex, each read and written by index with a PointFConverter. When the grid rebuilds
 * the value, CreateInstance collects the child values into a new list and assigns it through
 * Polyline.VertexList, so the undo-aware setter runs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.GraphicEngine.Primitives
{
    public class VertexListEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // None means no edit button, so vertices are edited only through the expanded child
            // entries.
            return UITypeEditorEditStyle.None;
        }
    }

    public class VertexListTypeConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }

            if (destinationType == typeof(string) && value is ArrayList)
            {
                // A list of 5 vertices shows as the Points caption followed by ":5".
                return Strings.Points + ":" + ((ArrayList)value).Count;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            PropertyDescriptor[] props = null;
            if (value is ArrayList)
            {
                int nCount = ((ArrayList)value).Count;
                props = new PropertyDescriptor[nCount];
                for (int i = 0; i < nCount; i++)
                {
                    // Each descriptor's name is the Vertex caption plus " [i]", and CreateInstance
                    // looks values up by that name.
                    props[i] = new ArrayListPropertyDescriptor(typeof(ArrayList), typeof(PointF), Strings.Vertex, i);
                }
            }
            return new PropertyDescriptorCollection(props);
        }

        public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the grid call CreateInstance after a child edit.
            return true;
        }
        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // The property owner is cast to Polyline, so this converter is meant only for a
            // polyline's vertex list.
            Polyline vertexList = (Polyline)TypeDescriptorContextHelpers.GetPropertyOwner(context);
            ArrayList array = new ArrayList(propertyValues.Values.Count);
            for (int i = 0; i < propertyValues.Values.Count; ++i)
            {
                // The keys must be built in exactly the same format as the descriptor names.
                array.Add(propertyValues[Strings.Vertex + " [" + i + "]"]);
            }

            // Assigning through the property records undo and raises change notifications.
            vertexList.VertexList = array;
            return vertexList.VertexList;
        }

        // Supports the following kinds of arrays:
        // Name = value[index]
        private class ArrayListPropertyDescriptor : TypeConverter.SimplePropertyDescriptor
        {
            /// <summary>
            /// With index 2, the name is the Vertex caption followed by " [2]".
            /// </summary>
            public ArrayListPropertyDescriptor(Type arrayType, Type elementType, string elementName, int index) : base(arrayType, elementName + " [" + index + "]", elementType)
            {
                m_index = index;
            }

            public override TypeConverter Converter
            {
                get { return m_typeConverter; }
            }

            public override object GetValue(object instance)
            {
                if (instance is ArrayList)
                {
                    ArrayList array = (ArrayList)instance;
                    // An index past the end of the list, after it has shrunk, reads as null.
                    if (array.Count > m_index)
                    {
                        return array[m_index];
                    }
                }

                return null;
            }

            public override void SetValue(object instance, object value)
            {
                try
                {
                    if (instance is ArrayList)
                    {
                        ArrayList array = (ArrayList) instance;
                        if (array.Count > m_index)
                        {
                            // The element is replaced in place; an index past the end is ignored,
                            // but the change event is still raised.
                            array[m_index] = value;
                        }

                        OnValueChanged(instance, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged as warnings and not rethrown, so the grid keeps running.
                    Log.TraceWarning(GraphicEngineLog.Trace, ex, null);
                }
            }

            private readonly int m_index;
            /// <summary>
            /// Each descriptor has its own PointFConverter for showing and parsing one vertex.
            /// </summary>
            private readonly TypeConverter m_typeConverter = new PointFConverter();
        }
    }
}
