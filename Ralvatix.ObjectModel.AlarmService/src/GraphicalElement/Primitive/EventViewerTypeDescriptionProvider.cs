/*
 * Supplies type descriptors for EventViewer that wrap its default descriptor in
 * TableHideDataSourcePropertiesTypeDescriptor. Any other type falls back to the base provider.
 */
using System;

using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement.Primitive
{
    sealed class EventViewerTypeDescriptionProvider : System.ComponentModel.TypeDescriptionProvider
    {
        public EventViewerTypeDescriptionProvider ()
        {
            m_baseProvider = System.ComponentModel.TypeDescriptor.GetProvider(typeof(EventViewer));
        }
        readonly System.ComponentModel.TypeDescriptionProvider m_baseProvider;
        public override System.ComponentModel.ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
        {
            if (objectType == typeof (EventViewer)) {
                // The cast to Table passes a null instance through, but throws for a non-null
                // instance that is not a Table.
                return new TableHideDataSourcePropertiesTypeDescriptor(m_baseProvider.GetTypeDescriptor(objectType, instance), (Table)(instance));
            }
            return base.GetTypeDescriptor(objectType, instance);
        }
    }
}
