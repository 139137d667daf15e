/*
 * Turns AttributeValue objects into display strings, showing a localized placeholder for values of
 * undefined type and the value's own AsString text otherwise; other values and target types fall
 * through to the base TypeConverter.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using Ralvatix.Tools;
using System.Drawing.Design;
using Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField;
using Ralvatix.Tools.Scripting;
using System.Drawing.Design;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Resources;


namespace Ralvatix.GraphicEngine.Algorithms.AlgorithmInputField
{
    public class AttributeValueConverter : TypeConverter
    {



        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reporting string as a supported target lets callers such as a property browser ask
            // ConvertTo below for display text.
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && value is AttributeValue)
            {
                AttributeValue lValue = (AttributeValue)value;
                // Undefined values are caught first, so they show the resource text instead of
                // their AsString.
                if (lValue.ValueType == AttributeValue.TypeCode.Undefined)
                    return Strings.AttributeValueConverter_Undefined;

                return ((AttributeValue)value).AsString;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }



    }
}
