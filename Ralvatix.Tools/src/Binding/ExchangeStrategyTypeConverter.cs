using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.Tools.Binding
{
    /// <summary>
    /// Shows an exchange strategy in the property grid by the display name of its class, with its
    /// settings expandable below.
    /// </summary>
    public class ExchangeStrategyTypeConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (value is ExchangeStrategy && destinationType == typeof(string))
            {
                var attribute = (DisplayNameAttribute)TypeDescriptor.GetAttributes(value)[typeof(DisplayNameAttribute)];
                return attribute != null && attribute.DisplayName.Length > 0 ? attribute.DisplayName : value.GetType().Name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
