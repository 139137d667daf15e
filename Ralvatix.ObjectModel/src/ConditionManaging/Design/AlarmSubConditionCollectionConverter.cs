using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
	/// <summary>
	/// The purpose of this class is to provide a more detailed string when 
	/// the AlarmConditionTypeSubConditions are displayed in the properties browser.
	/// The string only contains a label and the number of SubConditions.
	/// </summary>
	sealed class AlarmSubConditionCollectionConverter : GenericListConverter
	{
		/// <summary>
		/// Each list element is cast to AlarmSubConditionType, so the list must hold only
		/// sub-conditions or the cast throws.
		/// </summary>
		public override string GetArrayElementName(int index, IList list)
		{
			return ((AlarmSubConditionType) list[index]).Name;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value != null && destinationType == typeof(string))
			{
				ICollection clientCollection = (ICollection) value;
				return string.Format(CultureInfo.CurrentCulture, "{0}{1}", Strings.TotalSubConditions, clientCollection.Count);
			}
			
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
