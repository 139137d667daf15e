/*
 * Describes a Table to the property grid with its data-source and progress properties hidden. The
 * parameterless GetProperties filters the wrapped descriptor's properties by name. The attribute
 * overload instead copies every property TypeDescriptor reports for the instance, unfiltered. Both
 * fill one cached field, so whichever runs first decides what both return afterwards.
 */
#region Using Directives
using System;
using System.ComponentModel;
using System.Linq;

#endregion

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable {
    public class TableHideDataSourcePropertiesTypeDescriptor : CustomTypeDescriptor {
        private PropertyDescriptorCollection collection;
        /// <summary>
        /// When null, no collection is built and both GetProperties overloads return null.
        /// </summary>
        protected readonly Table instance;

        public TableHideDataSourcePropertiesTypeDescriptor(ICustomTypeDescriptor descriptor, Table instance)
            : base(descriptor) {
            this.instance = instance;
        }

        public override PropertyDescriptorCollection GetProperties() {
            if (instance != null && collection == null) {
                PropertyDescriptorCollection filteredDescriptors = base.GetProperties();
                PropertyDescriptor[] array = GetFilteredPropertiesDescriptorsArray(filteredDescriptors);
                // Cached here; later calls return this collection without filtering again.
                collection = new PropertyDescriptorCollection(array, false);
            }
            return collection;
        }

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
            if (instance != null && collection == null) {
                // Built from TypeDescriptor for the instance itself rather than from the wrapped
                // descriptor, and no names are removed.
                var filteredDescriptors = TypeDescriptor.GetProperties(instance);
                var array = new PropertyDescriptor[filteredDescriptors.Count];
                filteredDescriptors.CopyTo(array, 0);
                collection = new PropertyDescriptorCollection(array, false);
            }
            return collection;
        }


        /// <summary>
        /// Excludes six properties by exact, case-sensitive name; derived classes can override this
        /// to change the filter.
        /// </summary>
        protected virtual PropertyDescriptor[] GetFilteredPropertiesDescriptorsArray(
            PropertyDescriptorCollection properties) {
            return
                properties.Cast<PropertyDescriptor>().
                    Where(
                        propertyDescriptor =>
                            propertyDescriptor.Name != "DataSource" &&
                            propertyDescriptor.Name != "DataSourceRowsCount" &&
                            propertyDescriptor.Name != "DataSourceRecordIndex" &&
                            propertyDescriptor.Name != "ShowProgress" &&
                            propertyDescriptor.Name != "ProgressOpacity" &&
                            propertyDescriptor.Name != "ProgressColor").ToArray();
        }
    }
}
