/*
 * Supplies the expression editor for a report item's background gradient type with a fixed list of
 * eight choices. Each choice pairs a localized label with the literal gradient name that goes into
 * the expression.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles
{
    using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
    using Ralvatix.Reporting.Core.DesignerModel.Utils;
    using Ralvatix.Reporting.Core.Resources;

    /// <summary>
    /// Represents TypeEditor for BackgroundGradientType property for report item.
    /// </summary>
    internal class BackgroundGradientTypeTypeEditor : ExpressionTypeEditor
    {
        /// <summary>
        /// A new array is built on every read, so changing a returned array does not affect later
        /// reads. The choices appear in the order of this array.
        /// </summary>
        protected override ExtendExpressionPart[] ExpressionParts
        {
            get
            {
                // For each part, the first and third arguments are the same localized resource
                // string. The second is a fixed English name such as "DiagonalLeft", which does
                // not change with the resource language.
                return new[]
                           {
                               new ExtendExpressionPart(Strings.StyleBackgroundGradientTypeNone, "None", Strings.StyleBackgroundGradientTypeNone, false),
                               new ExtendExpressionPart(Strings.StyleBackgroundGradientTypeCenter, "Center", Strings.StyleBackgroundGradientTypeCenter, false),
                               new ExtendExpressionPart(Strings.StyleBackgroundGradientTypeDiagonalLeft, "DiagonalLeft", Strings.StyleBackgroundGradientTypeDiagonalLeft , false),
                               new ExtendExpressionPart(Strings.StyleBackgroundGradientTypeDiagonalRight, "DiagonalRight", Strings.StyleBackgroundGradientTypeDiagonalRight, false),
                               new ExtendExpressionPart(Strings.StyleBackgroundGradientTypeHorizontalCenter, "HorizontalCenter", Strings.StyleBackgroundGradientTypeHorizontalCenter, false),
                               new ExtendExpressionPart(Strings.StyleBackgroundGradientTypeLeftRight, "LeftRight", Strings.StyleBackgroundGradientTypeLeftRight, false),
                               new ExtendExpressionPart(Strings.StyleBackgroundGradientTypeTopBottom, "TopBottom", Strings.StyleBackgroundGradientTypeTopBottom, false),
                               new ExtendExpressionPart(Strings.StyleBackgroundGradientTypeVerticalCenter, "VerticalCenter", Strings.StyleBackgroundGradientTypeVerticalCenter, false),
                           };
            }
        }
    }
}
