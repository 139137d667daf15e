/*
 * Checks that a size lies within an inclusive range and throws ArgumentOutOfRangeException
 * otherwise, with a localized message showing both bounds formatted in the current UI culture.
 */
using System;
using System.Globalization;

using Ralvatix.Reporting.Core.Resources;

namespace Ralvatix.Reporting.Core.DesignerModel
{
    internal static class ReportConstraints
    {
        public static void CheckSizeWithinBounds(string paramName, Dimension value, Dimension min, Dimension max)
        {
            // Both bounds are inclusive, so a value equal to min or max passes.
            if (value < min || value > max)
            {
                throw new ArgumentOutOfRangeException(paramName, string.Format(Strings.SizeParameterMustBeWithinRange, 
                                                                               min.ToString(CultureInfo.CurrentUICulture),
                                                                               max.ToString(CultureInfo.CurrentUICulture)));
            }
        }
    }
}
