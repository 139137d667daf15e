/*
 * Gives designers a chart's own properties plus six border and background properties of its
 * ReportStyle, wrapped so that edits go to the style object. The list is built once per descriptor
 * and cached in a field that both GetProperties overloads share, so whichever overload runs first
 * decides what both return.
 */
using System;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Chart;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	class ChartReportItemCustomTypeDescriptor: CustomTypeDescriptor
	{
		private PropertyDescriptorCollection collection;
		private ChartReportItem instance;
		public ChartReportItemCustomTypeDescriptor(ICustomTypeDescriptor descriptor, ChartReportItem instance) : base(descriptor)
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

				// A new collection built with readOnly false is what allows the Add calls below.
				collection = new PropertyDescriptorCollection(baseCollection, false);

				// obtain ReportStyle properties.
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(instance.ReportStyle);

				foreach (PropertyDescriptor desc in props)
				{
					var d = new NestedItemPropertyDescriptorWrapper(desc, instance.ReportStyle, false);
					// Only these six style properties are added; others, such as Padding, are left
					// out.
					if(d.Name == "BorderColor" ||
						d.Name == "BorderStyle" ||
						d.Name == "BorderWidth" ||
						d.Name == "BackgroundColor" ||
						d.Name == "BackgroundGradientEndColor" ||
						d.Name == "BackgroundGradientType")
					{
						collection.Add(d); 
					}
				}
			}
			return collection ?? base.GetProperties();
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// Fills the shared cache from the instance's properties alone, with no style
			// properties and no attribute filtering.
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
