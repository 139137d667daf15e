#region using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Ralvatix.Reporting.Core.Resources;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// Keys are the enum member names and values are display names. The map is filled lazily on
	/// first use and is never refreshed afterwards.
	/// </summary>
	internal abstract class EnumPropertiesConverter : StringListConverter
	{
		/// <summary>
		/// A dictionary that holds the enum value names and their corresponding display names.
		/// </summary>
		private readonly Dictionary<string, string> m_valuesMap =
			new Dictionary<string, string>();

		/// <summary>
		/// Initializes the type.
		/// </summary>
		protected EnumPropertiesConverter()
		{
		}

		/// <summary>
		/// Gets the enum type that this converter is supposed to handle.
		/// </summary>
		protected abstract Type EnumType { get; }

		protected abstract string DefaultValue { get; }

		/// <summary>
		/// Gets a collection of standard enum values that can be selected from a drop-down list.
		/// </summary>
		/// <param name="context">A type descriptor through which additional context can be provided.</param>
		/// <returns>
		/// A collection of standard values (<see cref="StandardValuesCollection"></see>) for the data type this type converter is designed for.
		/// </returns>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The map is filled here or in ConvertTo. IsValid and ConvertFrom only read it, so
			// before either fill they find no match.
			if (m_valuesMap.Count < 1)
			{
				FillMap();
			}

			return new StandardValuesCollection(m_valuesMap.Values);
		}

		/// <summary>
		/// Blank values and expressions starting with '=' always pass. Other values are checked
		/// against member names, not display names.
		/// </summary>
		public override bool IsValid(ITypeDescriptorContext context, object value)
		{
			string propertyValue = value as string;

			// Null and empty are fine.
			if (propertyValue == null || propertyValue.Trim().Length < 1)
			{
				return true;
			}

			// Properties that contain the expression symbol must be validated upon evaluation.
			if (propertyValue.Length > 0
				&& propertyValue[0] == '=')
			{
				return true;
			}

			return m_valuesMap.ContainsKey(propertyValue);
		}

		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
		/// <param name="culture">A <see cref="T:System.Globalization.CultureInfo"></see>. If null is passed, the current culture is assumed.</param>
		/// <param name="value">The <see cref="T:System.Object"></see> to convert.</param>
		/// <param name="destinationType">The <see cref="T:System.Type"></see> to convert the value parameter to.</param>
		/// <returns>
		/// An <see cref="T:System.Object"></see> that represents the converted value.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException">
		/// The destinationType parameter is null.</exception>
		/// <exception cref="T:System.NotSupportedException">
		/// The conversion cannot be performed.</exception>
		public override object ConvertTo(
			ITypeDescriptorContext context,
			CultureInfo culture,
			object value,
			Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException(string.Format(Strings.ArgumentNull, "destinationType"));
			}

            // If not given as string, try to cast as is.
			string propertyValue = value as string;
			// Only string to string goes through the display-name path. Anything else, including
			// null, goes to the base converter.
			if (destinationType != typeof (string)
				|| propertyValue == null)
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}

			// Expressions must passed through untouched.
            if (propertyValue.Length > 0
				&& propertyValue[0] == '=')
            {
                return propertyValue;
            }

			// An empty string gives DefaultValue. A string of only spaces is not trimmed here, so
			// it reaches GetDisplayName.
			if (propertyValue.Length == 0)
			{
				return DefaultValue;
			}

			// Update the map, if needed.
			if (m_valuesMap.Count < 1)
			{
				FillMap();
			}

			return GetDisplayName(propertyValue);
		}

		/// <summary>
		/// Converts the given value <see cref="Object"/>
		/// to the type of this converter, using the specified context and culture information.
		/// </summary>
		/// <param name="context">
		/// An <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.
		/// </param>
		/// <param name="culture">
		/// A <see cref="T:System.Globalization.CultureInfo"/>. 
		/// If null is passed, the current culture is assumed.
		/// </param>
		/// <param name="value">The <see cref="T:System.Object"/> to convert.</param>
		/// <returns>
		/// An <see cref="Object"/> that represents the converted value.
		/// </returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// A null value is not a string, so it goes to the base converter.
			string propertyValue = value as string;

            // If not given as string, try to cast as is.
            if (propertyValue == null)
            {
                return base.ConvertFrom(context, culture, value);
            }

			// Trim the property value.
			propertyValue = propertyValue.Trim();

			// Likewise for empty values.
			if (propertyValue.Length < 1)
			{
				return DefaultValue;
			}

			// There is no need to replace names (FillMap initializes display names
			// with valid enum values so propertyValue must contain a display name here).
			foreach (KeyValuePair<string, string> pair in m_valuesMap)
			{
				if (propertyValue == pair.Value)
				{
					return pair.Key;
				}
			}

            // No matches were found return the original value.
			return value;
		}

		/// <summary>
		/// Throws if a display name cannot be found, since GetDisplayName wraps that failure.
		/// </summary>
		private void FillMap()
		{
			// Fill in the names of the enum members into the standard table,
			// then translate all of them to their respective display names.
			foreach (string enumName in Enum.GetNames(EnumType))
			{
				m_valuesMap.Add(enumName, GetDisplayName(enumName));
			}
		}

		/// <summary>
		/// A display name is returned as it is, so calling this twice on the same value gives the
		/// same result. Otherwise the text is parsed as a member name; a failed parse is thrown
		/// again with a message meant for the user.
		/// </summary>
		private string GetDisplayName(string textDecoration)
		{
			// The provided string is already a display name?
			if (TypeUtilities.GetEnumValueByDisplayName(textDecoration, EnumType) != null)
			{
				return textDecoration;
			}

            // Try to get textdecoration display name cleanly.
            try
            {
                return TypeUtilities.GetEnumValueDisplayName(Enum.Parse(EnumType, textDecoration), EnumType);
            }
            catch (ArgumentException exc)
            {
                throw new ArgumentException(Strings.NotValidValueEnter, exc);
            }
		}
	}
}
