/*
 * Shows a script module property as a label instead of its contents: the none string when no
 * module is set, otherwise Edit. Only conversion to string is offered; any other target type goes
 * to the base converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.ObjectModel.Reports.Resources;

namespace Ralvatix.ObjectModel.Reports.Design
{
	internal sealed class ReportScriptModuleConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				return value == null ? Strings.none : Strings.Edit;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
