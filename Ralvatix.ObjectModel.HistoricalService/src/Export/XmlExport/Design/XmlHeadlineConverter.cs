/*
 * Type converters control how headlines and headline lists appear in a property grid.
 * XmlHeadlineConverter shows every headline as one fixed resource caption and expands it into its
 * properties. When the grid property holding the headline is itself read-only, all of those child
 * properties become read-only too. XmlHeadlineCollectionConverter shows a list as a formatted
 * count and leaves other conversions to GenericListConverter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.ObjectModel.HistoricalService.Export.XmlExport.Design
{
    class XmlHeadlineConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (destinationType == null)
                throw new ArgumentNullException("destinationType");


            // Every headline gets the same caption whatever it contains, while other values or
            // target types fall through to the base converter.
            if (destinationType == typeof(string) && value is XmlHeadline)
                return Strings.XmlExporterHeadline;

            return base.ConvertTo(context, culture, value, destinationType);
        }


        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            // Properties are read through a wrapper around the value, so the grid expands whatever
            // set of descriptors that wrapper reports.
            var propertyDescriptorCollection = ((ICustomTypeDescriptor)new CustomTypeDescriptorWrapper(value)).GetProperties(attributes);
            if (context.PropertyDescriptor != null && context.PropertyDescriptor.IsReadOnly)
            {
                // если свойство только для чтения, то и все свойства доступны только для чтения
                PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
                // Each descriptor is wrapped rather than changed in place, so the collection from
                // the wrapper is left as it was, and an empty collection yields an empty read-only
                // one.
                for (int i = 0; i < propertyDescriptorCollection.Count; i++)
                {
                    MyPropertyDescriptor myPd = new MyPropertyDescriptor(propertyDescriptorCollection[i]);
                    myPd.ReadOnly(true);
                    pdc.Add(myPd);
                }
                return pdc;

            }
            return propertyDescriptorCollection;
        }
    }
    class XmlHeadlineCollectionConverter : GenericListConverter
    {
        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            if (destinationType == null)
                throw new ArgumentNullException("destinationType");


            if (destinationType == typeof(string))
            {
                // The direct cast throws InvalidCastException when the value is not an
                // ICollection, and for a list of 3 items the resource format receives 3 as its
                // argument.
                ICollection statusCollection = (ICollection)value;
                return String.Format(CultureInfo.CurrentCulture, Strings.CollectionConverter_Count, statusCollection.Count);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }        

    }
}
