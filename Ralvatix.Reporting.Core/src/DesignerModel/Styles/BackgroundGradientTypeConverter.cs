namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    using System;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using Ralvatix.Reporting.Core.Resources;

    /// <summary>
    /// Represents the type of background gradient specified for report element displayed in the propertyGrid.
    /// </summary>
    internal class BackgroundGradientTypeConverter : EnumPropertiesConverter
    {
        protected override Type EnumType
        {
            get
            {
                return typeof(GradientTypesEnum);
            }
        }

        protected override String DefaultValue
        {
            get
            {
                return ReportLayoutConstants.DefaultBackgroundGradientType;
            }
        }
    }
}
