/*
 * Builds the designer property list for a report section. It holds the section's own properties
 * plus the border color, style and width, background color and background image of its
 * ReportStyle, wrapped so that edits reach the style object. Both overloads fill one cached
 * collection, and the first to run on a descriptor decides whether the style properties are
 * included.
 */
using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	class ReportSectionCustomTypeDescriptor: CustomTypeDescriptor
	{
		private PropertyDescriptorCollection collection;
		private ReportSection instance;
		public ReportSectionCustomTypeDescriptor(ICustomTypeDescriptor descriptor, ReportSection instance) : base(descriptor)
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

				collection = new PropertyDescriptorCollection(baseCollection, false);

				// Each style property is wrapped with the style as its owner; names outside the
				// five listed are dropped.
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
			// A null instance, as for type-only descriptions, bypasses the cache and returns the
			// parent's properties.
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
