/*
 * Offers three line styles as fixed choices in the expression editor: dashed, dotted and solid.
 * Each entry pairs a localized string with a literal style name. The set is a subset of the ten
 * border styles listed in the border style editor.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles;

using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.Resources;

internal class LineStyleTypeEditor : ExpressionTypeEditor
{
	protected override ExtendExpressionPart[] ExpressionParts
	{
		get
		{
			return new ExtendExpressionPart[3]
			{
				new ExtendExpressionPart(Strings.StyleBorderStyleDashed, "Dashed", Strings.StyleBorderStyleDashed, show: false),
				new ExtendExpressionPart(Strings.StyleBorderStyleDotted, "Dotted", Strings.StyleBorderStyleDotted, show: false),
				new ExtendExpressionPart(Strings.StyleBorderStyleSolid, "Solid", Strings.StyleBorderStyleSolid, show: false)
			};
		}
	}
}
