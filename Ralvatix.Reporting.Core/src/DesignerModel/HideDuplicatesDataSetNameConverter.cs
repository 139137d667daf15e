using System.ComponentModel;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.PropertyGridCustomize;

using System.Collections.Generic;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// Supports a list of dataset names in HideDuplicates 
	/// (Design-time a designer that shows a combo-box where you can select a dataset name)
	/// </summary>
	public class HideDuplicatesDataSetNameConverter : StringConverter
	{
		/// <summary>
		/// Returning true makes the property grid show a dropdown for HideDuplicates.
		/// </summary>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true; //If this method returns false, you can still select values outside of the list.
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if (context != null)
			{
				// A list is built only when the text box's direct owner is a DataRegion and that
				// region supplies the provider service.
				TextReportItem ri = (TextReportItem)TypeDescriptorContextHelpers.GetPropertyOwner(context);
				if (ri != null)
				{
					DataRegion dataRegion = ri.Owner as DataRegion;
					if (dataRegion != null)
					{
						IDataSourcesAndParametersDescriptorsProvider provider =
							(IDataSourcesAndParametersDescriptorsProvider)dataRegion.ExternalServices.GetService(typeof(IDataSourcesAndParametersDescriptorsProvider));
						if (provider != null)
						{
							// The names are listed in the order the provider returns them.
							return new StandardValuesCollection(new List<Ralvatix.Tools.DataSources.DataSourceDescriptor>(provider.DataSourceDescriptors).ConvertAll(item => item.Name));
						}
					}
				}
			}
			// Used whenever any of the conditions above is not met.
			return base.GetStandardValues(context);
		}
	}
}
