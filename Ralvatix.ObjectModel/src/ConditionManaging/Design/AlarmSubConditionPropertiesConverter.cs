/*
 * Shows a sub-condition's expandable properties with empty summary text, so only the child rows
 * carry values. A null destination type throws, and any other conversion goes to the base
 * converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
	sealed class AlarmSubConditionPropertiesConverter : ExpandablePropertiesConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			if (destinationType == typeof(string))
			{
				return string.Empty;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
