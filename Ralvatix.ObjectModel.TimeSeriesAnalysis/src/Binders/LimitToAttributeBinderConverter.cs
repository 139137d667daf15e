/*
 * Lets a property grid edit a pen limit's attribute binding as text, with suggested attribute
 * names. The grid's instance must be a CustomTypeDescriptorWrapper around a
 * LimitToAttributeGroupBinder. That binder supplies the list of names and turns a typed name into
 * a locator. Converting to text shows the bound attribute's name, and converting from text builds
 * a new PenLimitBindingInfo.
 */
using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using System.ComponentModel;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Binders
{
	public class LimitToAttributeBinderConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// False allows typing a name that is not in the list; ConvertFrom still builds a locator
		/// for it.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}
		public override StandardValuesCollection GetStandardValues(
			ITypeDescriptorContext context)
		{
			CustomTypeDescriptorWrapper customWrapperDescriptor = context.Instance as CustomTypeDescriptorWrapper;
			if (customWrapperDescriptor != null)
			{
				// The wrapped object is cast directly, so a wrapper around any other type throws
				// here.
				LimitToAttributeGroupBinder customBinder = (LimitToAttributeGroupBinder)customWrapperDescriptor.Unwrap;

				return new StandardValuesCollection(customBinder.GetBindTargetAttributeNames());
			}

			return base.GetStandardValues(context);
		}
		public override object ConvertTo(
			ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			object value,
			Type destinationType)
		{
			// Null is shown as empty text whatever the destination type.
			if (value == null)
				return string.Empty;

			if (destinationType == typeof(string))
			{
				// Text passes through unchanged.
				if (value is string)
					return value;

				// Any other value is cast to PenLimitBindingInfo; only an attribute binding shows
				// a name, and every other binding type shows empty text.
				PenLimitBindingInfo limitBindingInfo = (PenLimitBindingInfo)value;
				if (limitBindingInfo.BindingType == PenLimitBindingType.ToAttribute)
				{
					return limitBindingInfo.BindingToAttribute.Attribute;
				}
				return string.Empty;
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		public override bool CanConvertFrom(
			ITypeDescriptorContext context,
			Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}
		public override object ConvertFrom(
			ITypeDescriptorContext context,
			System.Globalization.CultureInfo culture,
			object value)
		{
			if (value is string)
			{
				string attribute = (string)value;

				// Empty text clears the binding by returning null.
				if (attribute.Length == 0)
					return null;

				CustomTypeDescriptorWrapper customWrapperDescriptor = context.Instance as CustomTypeDescriptorWrapper;
				if (customWrapperDescriptor != null)
				{
					LimitToAttributeGroupBinder customBinder = (LimitToAttributeGroupBinder)customWrapperDescriptor.Unwrap;

					return new PenLimitBindingInfo()
					{
						BindingToAttribute = new BindingToAttributeInfo(customBinder.MakeLocator(attribute)),
					};
				}
			}
			// Without a wrapper instance this falls to StringConverter, which returns the text
			// itself rather than binding info.
			return base.ConvertFrom(context, culture, value);
		}
	}
}
