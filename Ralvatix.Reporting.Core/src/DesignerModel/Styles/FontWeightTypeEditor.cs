/*
 * Gives the expression editor for a report item's font weight a fixed list of eleven choices. Each
 * is built from a FontWeightEnum member and its localized label.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using Ralvatix.Reporting.Core.Resources;

    /// <summary>
    /// Represents TypeEditor for FontWeight property for report item.
    /// </summary>
    internal class FontWeightTypeEditor : ExpressionTypeEditor
    {
        /// <summary>
        /// Builds a new array on every read, so a caller that changes the returned array does not
        /// affect the next read.
        /// </summary>
        protected override ExtendExpressionPart[] ExpressionParts
        {
            get
            {
                // Normal comes first; the other weights follow in alphabetical order of their
                // member names, not in order of thickness. So ExtraLight sits between ExtraBold
                // and Heavy, Lighter follows Light, and Thin is last. The second argument is the
                // member name from ToString, so it follows any renaming of the enum. The first and
                // third arguments are the same localized resource string.
                return new[]
                           {
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightNormal, FontWeightEnum.Normal.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightNormal, false),
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightBold, FontWeightEnum.Bold.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightBold, false),
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightBolder, FontWeightEnum.Bolder.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightBolder, false),
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightExtraBold, FontWeightEnum.ExtraBold.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightExtraBold, false),
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightExtraLight, FontWeightEnum.ExtraLight.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightExtraLight, false),
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightHeavy, FontWeightEnum.Heavy.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightHeavy, false),
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightLight, FontWeightEnum.Light.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightLight, false),
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightLighter, FontWeightEnum.Lighter.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightLighter, false),
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightMedium, FontWeightEnum.Medium.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightMedium, false),
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightSemiBold, FontWeightEnum.SemiBold.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightSemiBold, false),
                               new ExtendExpressionPart(Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightThin, FontWeightEnum.Thin.ToString(), Ralvatix.Reporting.Core.Resources.Strings.StyleFontWeightThin, false),
                           };
            }
        }
    }
}
