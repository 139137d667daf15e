/*
 * Shapes a table item's designer properties. The header options are hidden while the table has no
 * header, and the footer repeat option while it has no footer. Five ReportStyle properties are
 * then appended as wrappers that edit the style object. The result is computed once per descriptor
 * and cached, so changes to HeaderPresent or FooterPresent after that first call do not alter this
 * descriptor's list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.Table;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	class TableReportItemCustomTypeDescriptor : CustomTypeDescriptor
	{
		private PropertyDescriptorCollection collection;
		private readonly TableReportItem instance;

		public TableReportItemCustomTypeDescriptor(ICustomTypeDescriptor descriptor, TableReportItem instance)
			: base(descriptor)
		{
			this.instance = instance;
		}

		public override PropertyDescriptorCollection GetProperties()
		{
			if (instance != null && collection == null)
			{
				PropertyDescriptorCollection baseProperties = base.GetProperties();
				// Filtering happens only in this overload; the attributes overload copies every
				// property.
				PropertyDescriptor[] baseCollection = GetFilteredPropertiesDescriptorsArray(baseProperties);

				collection = new PropertyDescriptorCollection(baseCollection, false);

				// obtain ReportStyle properties.
				PropertyDescriptorCollection props = TypeDescriptor.GetProperties(instance.ReportStyle);

				foreach (PropertyDescriptor desc in props)
				{
					var d = new NestedItemPropertyDescriptorWrapper(desc, instance.ReportStyle, false);
					// These are the same five style names that the rectangle and section
					// descriptors use.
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
				PropertyDescriptorCollection baseProperties = TypeDescriptor.GetProperties(instance);
				PropertyDescriptor[] baseCollection = new PropertyDescriptor[baseProperties.Count];
				baseProperties.CopyTo(baseCollection, 0);
				collection = new PropertyDescriptorCollection(baseCollection, false);
			}
			return collection ?? base.GetProperties(attributes);
		}

		/// <summary>
		/// Example: with HeaderPresent false and FooterPresent true, HeaderRepeatOnNewPage and
		/// FixedHeader are dropped and FooterRepeatOnNewPage is kept; all other names pass through
		/// unchanged.
		/// </summary>
		private PropertyDescriptor[] GetFilteredPropertiesDescriptorsArray(PropertyDescriptorCollection properties)
		{
			var filteredProperties = new List<PropertyDescriptor>(properties.Count);
			foreach (PropertyDescriptor desc in properties)
			{
				if (((desc.Name == "HeaderRepeatOnNewPage") || (desc.Name == "FixedHeader")) && !instance.HeaderPresent)
				{
					continue;
				}
				if ((desc.Name == "FooterRepeatOnNewPage") && !instance.FooterPresent)
				{
					continue;
				}
				filteredProperties.Add(desc);
			}
			return filteredProperties.ToArray();
		}
		
	}
}
