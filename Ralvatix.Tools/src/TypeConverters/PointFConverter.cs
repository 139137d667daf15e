using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace Ralvatix.Tools.TypeConverters
{
    /// <summary>
    /// PointFConverter is a class that can be used to convert
    /// PointF from one data type to another.  Access this
    /// class through the TypeDescriptor.
    /// </summary>
    public class PointFConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// CanConvertFrom
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, 
            Type sourceType)
        {
            //we only convert from strings, not from other data types
            if (sourceType == typeof(string)) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// CanConvertTo
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, 
            Type destinationType)
        {
            //we can convert to a string
            if (destinationType == typeof(string)) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ConvertFrom
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, 
            CultureInfo culture, object value)
        {
            //to convert from a string, the string must contain a single ","
            string xyString = (string) value;
            // The text is split on the current culture's separator, not the culture passed in, so
            // it must be exactly "x<sep>y".
            string[] xyParts = xyString.Split(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator[0]);
            //if the length is more than 2, then too many ","s were specified
            //if it's smaller than two, then there either needs to be one or
            //no ","s
            if (( xyParts.Length > 2 ) | ( xyParts.Length < 2 ))
            {
                throw new ArgumentException();
            }

            //now create a pointF
            string   xPart  = xyParts[0].Trim(new char[]{' '});
            string   yPart  = xyParts[1].Trim(new char[]{' '});
            // float.Parse uses the current culture, so the decimal separator must match the UI
            // culture.
            return new PointF(float.Parse(xPart), 
                              float.Parse(yPart));
        }

        /// <summary>
        /// ConvertTo
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, 
            CultureInfo culture, object value, Type destinationType)
        {
            //check the destination type
            if (value is PointF && destinationType == typeof(string)) 
            {
                // The separator written here is the same one ConvertFrom splits on, so the text
                // converts back.
                return string.Format("{0}" + System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator[0].ToString() + "{1}", ((PointF) value).X, ((PointF) value).Y);
            }
            // Only PointF to string is supported here.
            throw new Exception("Invalid type to convert to!");
        }
    }
}
