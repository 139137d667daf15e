// Missing from the first commit (the graphic primitives' text-align converters derive from it).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.Tools.PropertyGridCustomize.PropertyGridEx
{
	/// <summary>
	/// Shows a flags enum by the display names of its set members (comma-separated) and reads them
	/// back; the derived converter names the members and parses one display name.
	/// </summary>
	public abstract class TypedFlagsTypeConverter : TypeConverter
	{
		/// <summary>
		/// Members in the order ConvertTo tries them; the grid also offers them as standard values.
		/// </summary>
		protected abstract Array GetEnumList();

		protected abstract string GetDisplayName(object member);

		/// <summary>
		/// Gets one trimmed display name and returns the matching member. The enum type of the
		/// value ConvertFrom builds is taken from this result.
		/// </summary>
		protected abstract object Parse(string name, CultureInfo cultureInfo);

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType != typeof(string) || value == null || !value.GetType().IsEnum)
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
			long flags = Convert.ToInt64(value, CultureInfo.InvariantCulture);
			List<string> names = new List<string>();
			foreach (object member in GetEnumList())
			{
				long bits = Convert.ToInt64(member, CultureInfo.InvariantCulture);
				// Trace with members A=1, B=2 and AB=3, listed in that order, and value 3. A and B
				// are collected first, then AB equals the value, so only AB's name is returned. A
				// zero member matches only a zero value. With no exact match, the collected names
				// are joined by ", ". If no member matches at all, the result is an empty string.
				if (bits == flags || (bits != 0 && (flags & bits) == bits))
				{
					names.Add(GetDisplayName(member));
					if (bits == flags)
					{
						return GetDisplayName(member);
					}
				}
			}
			return string.Join(", ", names.ToArray());
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
			{
				return base.ConvertFrom(context, culture, value);
			}
			object result = null;
			long flags = 0;
			// Each comma-separated part is parsed and its bits are ORed together, so "Left, Top"
			// becomes Left|Top. An empty part reaches Parse as an empty string.
			foreach (string part in text.Split(','))
			{
				result = Parse(part.Trim(), culture);
				flags |= Convert.ToInt64(result, CultureInfo.InvariantCulture);
			}
			// If Parse returns null for the last part, the result is null. Otherwise the enum type
			// is that of the last parsed member.
			return result == null ? null : Enum.ToObject(result.GetType(), flags);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			// Reporting standard values lets the grid show a drop-down of every member from
			// GetEnumList.
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(GetEnumList());
		}
	}
}
