using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;

using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Design;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.HostFramework;

namespace Ralvatix.ObjectModel.ProjectManaging.WebServices.Editors
{
    /// <summary>
    /// Доработанный конвертер СкриптМодуля
    /// </summary>
    internal sealed class WebServiceScriptModuleConverter : TypeConverter
    {
        /// <summary>
        /// Возможность конвертировать в требуемый тип
        /// </summary>
        /// <param name="context">Provides a format context that can be used to extract additional information
        /// about the environment from which this converter is invoked.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>
        /// true if this converter can perform the conversion; otherwise, false.
        /// </returns>
        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
        {
            // Only conversion to string is offered; the module is shown as a label, not as
            // editable text.
            return destinationType == typeof(String);
        }

        /// <summary>
        /// Конвертирование в требуемый тип
        /// </summary>
        /// <param name="context">Provides a format context that can be used to extract additional information
        /// about the environment from which this converter is invoked.</param>
        /// <param name="culture">A CultureInfo, if specified.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to</param>
        /// <returns>
        /// An Object that represents the converted value.
        /// </returns>
        public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, 
            Type destinationType)
        {
            if (destinationType.Equals(typeof(String)))
            {
                if (value != null)
                {
                    // Any assigned module is shown as an edit prompt, not its contents; a null
                    // module shows the none text.
                    return Strings.EditScript;
                }
                return Strings.none;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
