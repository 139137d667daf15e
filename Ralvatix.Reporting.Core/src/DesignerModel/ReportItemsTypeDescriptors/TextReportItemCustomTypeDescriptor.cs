using System;
using System.ComponentModel;

namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
{
	/// <summary>
	/// Defines a custom type descriptor for the <see cref="TextReportItem"/> class.
	/// </summary>
	internal class TextReportItemCustomTypeDescriptor : CustomTypeDescriptor
	{
		#region members
		private readonly TextReportItem instance;
		/// <summary>
		/// Built once on the first call and then returned by both overloads, so whichever overload
		/// runs first decides the contents for the lifetime of this descriptor.
		/// </summary>
		private PropertyDescriptorCollection collection;
		#endregion

		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="TextReportItemCustomTypeDescriptor"/> class.
		/// </summary>
		/// <param name="descriptor">The parent type descriptor.</param>
		/// <param name="instance">The report item of this type descriptor instance.</param>
		public TextReportItemCustomTypeDescriptor(ICustomTypeDescriptor descriptor, TextReportItem instance)
			:
			base(descriptor)
		{
			this.instance = instance;
		}
		#endregion

		#region implementation
		public override PropertyDescriptorCollection GetProperties()
		{
			if (instance != null && collection == null)
			{
				// The stock set is copied into a new, non read-only collection because style
				// properties are added to it below.
				var stock = base.GetProperties();
				var properties = new PropertyDescriptor[stock.Count];
				stock.CopyTo(properties, 0);
				collection = new PropertyDescriptorCollection(properties, false);

				var it = instance.ReportStyle;
				//add the report style properties
				foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(it))
				{
					// Each style property is wrapped so that reads and writes go to the report
					// style object rather than to the text item.
					NestedItemPropertyDescriptorWrapper ppd = new NestedItemPropertyDescriptorWrapper(pd, it, false);
					//remove the background gradient coloring properties
					if (ppd.Name == "BackgroundGradientType" || ppd.Name == "BackgroundGradientEndColor")
						continue;
					collection.Add(ppd);

				}
			}

			return collection ?? base.GetProperties();
		}
		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// If the parameterless overload already filled the cache, its style properties are
			// returned here too and the attributes filter is never applied.
			if (instance != null && collection == null)
			{
				var ppp = TypeDescriptor.GetProperties(instance);
				var stock = ppp;
				var properties = new PropertyDescriptor[stock.Count];
				stock.CopyTo(properties, 0);
				collection = new PropertyDescriptorCollection(properties, false);
			}

			return collection ?? base.GetProperties(attributes);
		}
		#endregion

	} //eof TextReportItemCustomTypeDescriptor
} //eof namespace Ralvatix.Reporting.Core.DesignerModel.ReportItemsTypeDescriptors
