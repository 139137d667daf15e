/*
 * Offers the toggle item names of the report section that owns the item behind a
 * VisibilityDescriptor as drop-down choices, while still allowing any typed name because the list
 * is not exclusive.
 */
#region using directives

using System.Collections;
using System.ComponentModel;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	internal class ToggleItemNameConverter : StringConverter
	{
		public override bool	GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			if(context != null)
			{
				VisibilityDescriptor visibilityDescriptor = context.Instance as VisibilityDescriptor;
				if(visibilityDescriptor != null)
				{
					ReportItem reportItem = visibilityDescriptor.Owner;
					if (reportItem != null)
					{
						ReportSection reportSection = reportItem.OwnerSection;
						if(reportSection != null)
						{
							return new StandardValuesCollection((ICollection) reportSection.ToggleItems);
						}
					}
				}
			}
			
			// Reached when the context, descriptor, owner item or section is missing.
			return base.GetStandardValues(context);
		}
	}
}
