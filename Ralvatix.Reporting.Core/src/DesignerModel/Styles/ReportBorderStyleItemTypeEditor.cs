/*
 * Offers the ten border styles as fixed choices in the expression editor, including None and
 * WindowInset alongside the line styles. Each entry passes the same localized string as its first
 * and third arguments, and a literal style name such as "Dashed" as its second, with show set to
 * false.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles;

using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.Resources;

internal class ReportBorderStyleItemTypeEditor : ExpressionTypeEditor
{
	protected override ExtendExpressionPart[] ExpressionParts
	{
		get
		{
			// The second argument of each entry is the literal style name, while the first and
			// third are localized display text.
			return new ExtendExpressionPart[10]
			{
				new ExtendExpressionPart(Strings.StyleBorderStyleNone, "None", Strings.StyleBorderStyleNone, show: false),
				new ExtendExpressionPart(Strings.StyleBorderStyleDashed, "Dashed", Strings.StyleBorderStyleDashed, show: false),
				new ExtendExpressionPart(Strings.StyleBorderStyleDotted, "Dotted", Strings.StyleBorderStyleDotted, show: false),
				new ExtendExpressionPart(Strings.StyleBorderStyleDouble, "Double", Strings.StyleBorderStyleDouble, show: false),
				new ExtendExpressionPart(Strings.StyleBorderStyleGroove, "Groove", Strings.StyleBorderStyleGroove, show: false),
				new ExtendExpressionPart(Strings.StyleBorderStyleInset, "Inset", Strings.StyleBorderStyleInset, show: false),
				new ExtendExpressionPart(Strings.StyleBorderStyleOutset, "Outset", Strings.StyleBorderStyleOutset, show: false),
				new ExtendExpressionPart(Strings.StyleBorderStyleRidge, "Ridge", Strings.StyleBorderStyleRidge, show: false),
				new ExtendExpressionPart(Strings.StyleBorderStyleSolid, "Solid", Strings.StyleBorderStyleSolid, show: false),
				new ExtendExpressionPart(Strings.StyleBorderStyleWindowInset, "WindowInset", Strings.StyleBorderStyleWindowInset, show: false)
			};
		}
	}
}
