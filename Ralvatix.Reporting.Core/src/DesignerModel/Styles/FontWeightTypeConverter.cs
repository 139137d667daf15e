/*
 * Adapts the shared EnumPropertiesConverter to font weights by overriding its two hooks:
 * FontWeightEnum as the enum type and the layout default font weight as the default text.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    using System;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;

    /// <summary>
    /// Represents FontWeightTypeConverter for TextStyle property for report item.
    /// </summary>
    internal class FontWeightTypeConverter : EnumPropertiesConverter
    {
        protected override Type EnumType
        {
            get
            {
                return typeof(FontWeightEnum);
            }
        }

        /// <summary>
        /// Read from ReportLayoutConstants on each call, so no copy of the default is kept here.
        /// </summary>
        protected override String DefaultValue
        {
            get
            {
                return ReportLayoutConstants.DefaultFontWeight;
            }
        }
    }
}
