/*
 * Gives the expression editor for a report item's font style two fixed choices, Normal and Italic.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using Ralvatix.Reporting.Core.Resources;

    /// <summary>
    /// Represents TypeEditor for FontStyle property for report item.
    /// </summary>
    internal class FontStyleTypeEditor : ExpressionTypeEditor
    {
        protected override ExtendExpressionPart[] ExpressionParts
        {
            get
            {
                // Each part's value is the FontStyleEnum member name from ToString, so renaming a
                // member changes the text supplied. The labels come from localized resources.
                return new[]
                           {
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontStyleNormal, FontStyleEnum.Normal.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontStyleNormal, false),
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontStyleItalic, FontStyleEnum.Italic.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontStyleItalic, false)
                           };
            }
        }
    }
}
