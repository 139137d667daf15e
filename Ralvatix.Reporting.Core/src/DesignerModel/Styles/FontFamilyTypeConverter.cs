namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Globalization;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using Ralvatix.Reporting.Core.Resources;

    /// <summary>
    /// Represents the type of fontFamily got specified for report element displayed in the propertyGrid.
    /// </summary>
    public class FontFamilyTypeConverter : StringListConverter
    {
        private StandardValuesCollection m_values;

        /// <summary>
        /// Returns whether the given value object is valid for this type and for the specified context.
        /// </summary>
        /// <param name="context">An <see cref="System.ComponentModel.ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="value">The <see cref="Object"/> to test for validity.</param>
        /// <returns>
        /// <b>true</b> if the specified value is valid for this object; otherwise, <b>false</b>.
        /// </returns>
        public override Boolean IsValid(ITypeDescriptorContext context, Object value)
        {
            var fontFamily = value as String;
            if ((fontFamily == null) ||
                ((fontFamily.Trim().Length < 1)))
            {
                // Blank text counts as valid because ConvertFrom turns it into the default font
                // family.
                return true;
            }

            // Text starting with '=' is an expression, so it is not checked against the installed
            // fonts.
            if ((fontFamily.Length > 0) && (fontFamily[0] == '='))
            {
                return true;
            }

            StandardValuesCollection values = this.GetStandardValues(context);
            if (values == null)
            {
                return true;
            }

            var strs = new String[values.Count];
            values.CopyTo(strs, 0);

            // The match is exact and case-sensitive against the installed family names.
            return Array.Find(strs, str => str == (String)value) != null;
        }

        /// <summary>
        /// Converts given value object to new type.
        /// </summary>
        /// <remarks>
        /// Required to convert Value to String.
        /// </remarks>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The <see cref="Object"/> to convert.</param>
        /// <returns>
        /// An <see cref="Object"/> that represents the converted value.
        /// </returns>
        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
        {
            if (!(value is string))
            {
                return base.ConvertFrom(context, culture, value);
            }

            var fontFamily = ((string)value).Trim();
            if (!String.IsNullOrEmpty(fontFamily))
            {
                return fontFamily;
            }

            // Empty or whitespace-only input becomes the layout default font family.
            return ReportLayoutConstants.DefaultFontFamily;
        }

        /// <summary>
        /// Converts given value object to new type.
        /// </summary>
        /// <remarks>
        /// Required to convert Value to String.
        /// </remarks>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
        /// <param name="value">The <see cref="Object"/> to convert.</param>
        /// <param name="destinationType">The <see cref="Type"/> to convert the value parameter to.</param>
        /// <returns>
        /// An <see cref="Object"/> that represents the converted value.
        /// </returns>
        public override Object ConvertTo(
            ITypeDescriptorContext context,
            CultureInfo culture,
            Object value,
            Type destinationType)
        {
            if ((destinationType == null) || (value == null))
            {
                throw new ArgumentNullException(Strings.ArgumentNull);
            }

            var fontFamily = value as string;
            if (destinationType != typeof(string))
            {
                return base.ConvertTo(context, culture, value, destinationType);
            }

            if (!String.IsNullOrEmpty(fontFamily))
            {
                return fontFamily;
            }

            // An empty or non-string value is shown with the gradient "None" label text.
            return Strings.StyleBackgroundGradientTypeNone;
        }

        /// <summary>
        /// Retrieves available values for property.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
        /// <returns>
        /// <see cref="TypeConverter.StandardValuesCollection"/>
        /// </returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (m_values == null)
            {
                // The font list is read once per converter instance, so fonts installed later do
                // not show up until a new converter is created.
                m_values = new StandardValuesCollection(GetInstalledFonts());
            }

            return m_values;
        }

        public static String[] GetInstalledFonts()
        {
            using (var fonts = new InstalledFontCollection())
            {
                FontFamily[] families = fonts.Families;
                var strFonts = new String[families.Length];
                for (Int32 i = 0; i < families.Length; i++)
                {
                    strFonts[i] = families[i].Name;
                }

                return strFonts;
            }
        }
    }
}
