/*
 * Adapts the shared EnumPropertiesConverter to font styles by overriding its two hooks:
 * FontStyleEnum as the enum type and the layout default font style as the default text.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    using System;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;

    /// <summary>
    /// Represents FontStyleTypeConverter for TextStyle property for report item.
    /// </summary>
    internal class FontStyleTypeConverter : EnumPropertiesConverter
    {
        protected override Type EnumType
        {
            get
            {
                return typeof(FontStyleEnum);
            }
        }

        /// <summary>
        /// Read from ReportLayoutConstants on each call, so no copy of the default is kept here.
        /// </summary>
        protected override String DefaultValue
        {
            get
            {
                return ReportLayoutConstants.DefaultFontStyle;
            }
        }
    }
}
