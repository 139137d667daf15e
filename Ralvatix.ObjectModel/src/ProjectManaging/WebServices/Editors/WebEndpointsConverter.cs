using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors
{
	/// <summary>
	/// Конвертер для отображения коллекции конечных подключений в виде строки
	/// </summary>
    internal class WebEndpointsConverter : GenericListConverter
	{
		#region Инструментарий конвертации из переданного типа в другой

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to.</param>
        /// <returns>An Object that represents the converted value.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
            // Only string conversion is customized, so the grid shows the endpoint count instead
            // of the list contents; null values and other target types go to the base converter.
            if ((value != null) && (destinationType == typeof(string)))
            {
                ICollection modelDescriptions = (ICollection)value;
                // The value is cast to ICollection without a check, so a non-collection value
                // throws here.
                return StringUtilities.FormatString(Ralvatix.ObjectModel.Resources.Strings.TotalWebEndpoints, modelDescriptions.Count);

            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

		#endregion Инструментарий конвертации из переданного типа в другой
	}
}
