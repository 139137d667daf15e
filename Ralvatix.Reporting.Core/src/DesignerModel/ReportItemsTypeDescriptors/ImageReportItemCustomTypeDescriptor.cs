/*
 * Extends an image item's designer property list with four of its ReportStyle properties, the
 * three border ones and Padding. They are wrapped so their values are read from and written to the
 * style object rather than the image item. The list is cached per descriptor on first use with a
 * non-null instance, and both overloads share that cache.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	class ImageReportItemCustomTypeDescriptor : CustomTypeDescriptor
	{
		private PropertyDescriptorCollection collection;
		private ImageReportItem instance;
		public ImageReportItemCustomTypeDescriptor(ICustomTypeDescriptor descriptor, ImageReportItem instance)
			: base(descriptor)
		{
			this.instance = instance;
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			if (instance != null && collection == null)
			{
				PropertyDescriptorCollection baseProperties = base.GetProperties();
				PropertyDescriptor[] baseCollection = new PropertyDescriptor[baseProperties.Count];
				baseProperties.CopyTo(baseCollection, 0);

				// The base properties are copied into a collection made with readOnly false, so
				// the style wrappers can be appended.
				collection = new PropertyDescriptorCollection(baseCollection, false);

				// obtain ReportStyle properties.
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(instance.ReportStyle);

				foreach (PropertyDescriptor desc in props)
				{
					var d = new NestedItemPropertyDescriptorWrapper(desc, instance.ReportStyle, false);
					if (d.Name == "BorderColor" ||
						d.Name == "BorderStyle" ||
						d.Name == "BorderWidth" ||
						d.Name == "Padding")
					{
						collection.Add(d);
					}
				}
			}
			return collection ?? base.GetProperties();
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// With a null instance nothing is cached and the parent's properties are returned on
			// every call.
			if (instance != null && collection == null)
			{
				PropertyDescriptorCollection baseProperties = TypeDescriptor.GetProperties(instance);
				PropertyDescriptor[] baseCollection = new PropertyDescriptor[baseProperties.Count];
				baseProperties.CopyTo(baseCollection, 0);
				collection = new PropertyDescriptorCollection(baseCollection, false);
			}
			return collection ?? base.GetProperties(attributes);
		}

	}
}
