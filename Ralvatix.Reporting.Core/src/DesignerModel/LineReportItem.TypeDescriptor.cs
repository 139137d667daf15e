/*
 * Supplies the designer's property list for line report items, hiding the size properties that do
 * not apply to the line's orientation. The provider wraps the default descriptor of each
 * LineReportItem in a LineReportItemTypeDescriptor. That descriptor builds a filtered
 * PropertyDescriptorCollection on first request and reuses it afterward. Both GetProperties
 * overloads fill and return the same cached field, so whichever runs first decides the collection
 * the other one returns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Reporting.Core.DesignerModel.Utils;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	internal class LineReportItemDescriptorProvider : TypeDescriptionProvider
	{
		private readonly TypeDescriptionProvider m_baseProvider;

		public LineReportItemDescriptorProvider()
		{
			// Captures the provider already in place for LineReportItem, so descriptors are built
			// on its default metadata and then filtered.
			m_baseProvider = TypeDescriptor.GetProvider(typeof(LineReportItem));
		}

		public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance)
		{
			// Matches LineReportItem and any subclass; other types fall back to the base provider.
			// The instance is cast directly, so a null instance passes through and yields the
			// unfiltered base properties.
			if (typeof(LineReportItem).IsAssignableFrom(objectType))
			{
				return new LineReportItemTypeDescriptor(m_baseProvider.GetTypeDescriptor(objectType, instance), (LineReportItem)instance);
			}

			return base.GetTypeDescriptor(objectType, instance);
		}
	}

	internal class LineReportItemTypeDescriptor : CustomTypeDescriptor
	{
		#region Private fields
		private PropertyDescriptorCollection collection;
		private readonly LineReportItem instance;
		#endregion

		#region Constructors
		public LineReportItemTypeDescriptor(ICustomTypeDescriptor descriptor, LineReportItem instance) : base(descriptor)
		{
			this.instance = instance;
		}
		#endregion

		public override PropertyDescriptorCollection GetProperties()
		{
			// Computed once per descriptor and cached, so a later orientation change is not
			// reflected. With no instance, the base properties are returned.
			if (instance != null && collection == null)
			{
				PropertyDescriptorCollection orgProps = base.GetProperties();
				PropertyDescriptor[] headingProps = GetFilteredPropertiesDescriptorsArray(orgProps);

				// create a new collection
				collection = new PropertyDescriptorCollection(headingProps, false);
			}
			return collection ?? base.GetProperties();
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			if (instance != null && collection == null)
			{
				// Reads the properties through TypeDescriptor for the instance instead of the
				// wrapped descriptor, then copies them into a fresh collection for the cache.
				PropertyDescriptorCollection orgProps = TypeDescriptor.GetProperties(instance);
				var properties = new PropertyDescriptor[orgProps.Count];
				orgProps.CopyTo(properties, 0);

				collection = new PropertyDescriptorCollection(properties, false);
			}
			return collection ?? base.GetProperties(attributes);
		}

		/// <summary>
		/// For a horizontal line, Size and LineHeight are dropped and LineWidth is kept. For a
		/// vertical line, Size and LineWidth are dropped and LineHeight is kept. Any other
		/// orientation value keeps every property.
		/// </summary>
		private PropertyDescriptor[] GetFilteredPropertiesDescriptorsArray(PropertyDescriptorCollection properties)
		{
			var isHorizontal = instance.Orientation == LineOrientation.Horizontal;
			var filteredList = new List<PropertyDescriptor>(properties.Count);
			foreach (PropertyDescriptor pdesc in properties)
			{
				if (pdesc.Name == "Size" && isHorizontal)
					continue;
				if (pdesc.Name == "Size" && instance.Orientation == LineOrientation.Vertical)
					continue;
				if (pdesc.Name == "LineWidth" && instance.Orientation == LineOrientation.Vertical)
					continue;
				if (pdesc.Name == "LineHeight" && isHorizontal)
					continue;
				filteredList.Add(pdesc);
			}
			return filteredList.ToArray();
		}
	}
}
