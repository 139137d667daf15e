/*
 * Supplies the property-grid text for a web service collection. When a non-null value is converted
 * to a string, the WebService items are counted by enumeration and the count is formatted into a
 * resource string. Every other conversion is left to GenerateListConverter's base behaviour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Globalization;
using Ralvatix.Tools.TypeConverters;
using System.Drawing.Design;
using Ralvatix.ObjectModel.ProjectManaging.WebServices;
using Ralvatix.DataBase;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors
{
    /// <summary>
    /// Converter for web service collections
    /// </summary>
    internal class WebServicesConverter : GenericListConverter
    {
        /// <summary>
        /// Convert to string: the formatted count of web services in the collection
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, 
            Type destinationType)
        {
            // Null values and non-string targets fall through to the base list converter.
            if (value != null && destinationType == typeof(String))
            {
                int count = 0;
                // A value that is not an IEnumerable<WebService> still gets text, with a count of
                // 0.
                var ws = value as IEnumerable<WebService>;
                if (ws != null)
                {
                    // The whole sequence is walked once, so three services give a count of 3.
                    foreach (var service in ws)
                    {
                        count += 1;
                    }
                }
                return StringUtilities.FormatString(Strings.TotalWebServices, count);
            }
            else
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
