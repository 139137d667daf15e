/*
 * Type converter for enums that shows and parses the values by their DisplayNameAttribute text. It
 * can also hide one value from the property grid drop-down. The value to hide comes from an
 * EnumExcludeValueAttribute on the edited property.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Tools;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis
{
	public class LEnumExcludeConverter : LEnumTypeConverter
	{
		public LEnumExcludeConverter(Type type)
            : base(type)
		{
        }

        /// <summary>
        /// Expects a context with a PropertyDescriptor. Only the first EnumExcludeValueAttribute is
        /// applied, and only one value is removed from a copy of the base list.
        /// </summary>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			foreach (Attribute attribute in context.PropertyDescriptor.Attributes)
			{
				if (attribute is EnumExcludeValueAttribute)
				{
					object val = ((EnumExcludeValueAttribute)attribute).ExcludeValue;
                    System.Collections.ArrayList objects = new System.Collections.ArrayList(base.GetStandardValues(context));
					objects.Remove(val);
                    return new TypeConverter.StandardValuesCollection(objects);
				}
			}
			return base.GetStandardValues(context);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value != null)
			{
                // A null value gives null rather than a string.
                return TypeUtilities.GetEnumValueDisplayName(value, base.EnumType);
			}
			return null;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		/// <summary>
		/// First looks for an enum field whose display name equals the text exactly. If none
		/// matches, the text is parsed as a member name, so "Solid" still works when its display
		/// name differs. A text that is neither throws from Enum.Parse.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string enumDisplayName = (string)value;
            foreach (System.Reflection.FieldInfo field in base.EnumType.GetFields())
            {
                DisplayNameAttribute displayName = (DisplayNameAttribute)Attribute.GetCustomAttribute(field, typeof(DisplayNameAttribute));
                if (displayName != null && enumDisplayName.Equals(displayName.DisplayName))
                {
                    return Enum.Parse(base.EnumType, field.Name);
                }
            }
            return Enum.Parse(base.EnumType, enumDisplayName);
		}
	}
}
