#region using directives

using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Reporting.Core.DesignerModel.Styles;
using Ralvatix.Reporting.Core.DesignerModel.XmlSerialization;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// Values are wrapped in ParametrizeableValue so a border style can also hold an expression.
	/// </summary>
	internal class ParametrizedBorderStyleTypeConverter : LEnumTypeConverter
	{
		public ParametrizedBorderStyleTypeConverter() : base(typeof (ReportBorderStyleEnum))
		{
		}

		/// <summary>
		/// Returns whether this converter can convert an object of the given type to the type of this converter, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param><param name="sourceType">A <see cref="T:System.Type"></see> that represents the type you want to convert from.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof (string) || sourceType == typeof(ReportBorderStyleEnum);
		}

		/// <summary>
		/// Returns whether this converter can convert the object to the specified type, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
		/// <param name="destinationType">A <see cref="T:System.Type"></see> that represents the type you want to convert to.</param>
		/// <returns>
		/// true if this converter can perform the conversion; otherwise, false.
		/// </returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || destinationType == typeof(ReportBorderStyleEnum);
		}

		public override object ConvertFrom(
			ITypeDescriptorContext context,
			CultureInfo culture,
			object value)
		{
			string stringValue = value as string;
			if (stringValue != null)
			{
				// A string that is not a member name is kept as an expression instead of being
				// rejected, e.g. "=Fields!X.Value".
				try
				{
					return new ParametrizeableValue<ReportBorderStyleEnum>(
						(ReportBorderStyleEnum)base.ConvertFrom(context, culture, value));
				}
				catch (ArgumentException)
				{
					return new ParametrizeableValue<ReportBorderStyleEnum>(stringValue);
				}
			}

            if (value is ReportBorderStyleEnum)
            {
                return new ParametrizeableValue<ReportBorderStyleEnum>((ReportBorderStyleEnum)value);
            }

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(
			ITypeDescriptorContext context,
			CultureInfo culture,
			object value,
			Type destinationType)
		{
			// Stays null for any value that is not parametrized, so that value falls through to
			// the base converter.
			ParametrizeableValue<ReportBorderStyleEnum>? parametrized = null;
			if (value is ParametrizeableValue<ReportBorderStyleEnum>)
			{
				parametrized = (ParametrizeableValue<ReportBorderStyleEnum>)value;
			}

			if (destinationType == typeof(string) && parametrized.HasValue)
			{
				// An expression is written back as its original text; a fixed value is converted
				// through the enum converter.
				return parametrized.Value.IsExpression
					   ? parametrized.Value.Expression
					   : base.ConvertTo(context, culture, parametrized.Value.Value, destinationType);
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool IsValid(ITypeDescriptorContext context, object value)
		{
			Constraints.CheckNotNull(value, "value");

			// Any non-null string counts as valid, because it can always be kept as an expression.
			// A null value throws.
			return  base.IsValid(context, value) || value.GetType() == typeof (string);
		}

		/// <summary>
		/// Return true if the standard values can be exclusive, if false, conversions can occur to
		/// values that are not listed in the standard values list (e.g. typing in a different value manually).
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Not exclusive, so typed expressions are accepted.
			return false;
		}
	}
}
