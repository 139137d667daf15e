/*
 * Adds five of a rectangle item's ReportStyle properties to its own designer properties: border
 * color, style and width, background color and background image. Each is wrapped so its value goes
 * to the style object. The merged list is built on the first call with a non-null instance and
 * cached for both overloads of this descriptor.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	class RectangleReportItemCustomTypeDescriptor : CustomTypeDescriptor
	{
		private PropertyDescriptorCollection collection;
		private RectangleReportItem instance;
		public RectangleReportItemCustomTypeDescriptor(ICustomTypeDescriptor descriptor, RectangleReportItem instance)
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

				// readOnly false matters here, because a read-only collection would reject the Add
				// calls that append the style properties.
				collection = new PropertyDescriptorCollection(baseCollection, false);

				// obtain ReportStyle properties.
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(instance.ReportStyle);

				foreach (PropertyDescriptor desc in props)
				{
					var d = new NestedItemPropertyDescriptorWrapper(desc, instance.ReportStyle, false);
					if (d.Name == "BorderColor" ||
						d.Name == "BorderStyle" ||
						d.Name == "BorderWidth" ||
						d.Name == "BackgroundColor" ||
						d.Name == "BackgroundImage")
					{
						
						collection.Add(d);
					}
				}
			}
			return collection ?? base.GetProperties();
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			if (instance != null && collection == null)
			{
				// Unlike the overload above, this one caches only the instance's properties, so
				// calling it first leaves the style properties out of both results.
				PropertyDescriptorCollection baseProperties = TypeDescriptor.GetProperties(instance);
				PropertyDescriptor[] baseCollection = new PropertyDescriptor[baseProperties.Count];
				baseProperties.CopyTo(baseCollection, 0);
				collection = new PropertyDescriptorCollection(baseCollection, false);
			}
			return collection ?? base.GetProperties(attributes);
		}

	}
}
