using System;
using System.ComponentModel;
using System.Globalization;

namespace Ralvatix.Tools.TypeConverters
{
    /// <summary>
    /// String property that holds an address: an entered text is taken only when it is empty or an
    /// absolute URI.
    /// </summary>
    public class UriStringConverter : StringConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = value as string;
            if (!string.IsNullOrEmpty(text) && !Uri.IsWellFormedUriString(text, UriKind.Absolute))
                throw new FormatException(text);
            return base.ConvertFrom(context, culture, value);
        }
    }
}
