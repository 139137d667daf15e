/*
 * Offers the four background image repeat modes as fixed choices in the expression editor. Each
 * entry passes the same localized string as its first and third arguments, the enum member's name
 * as its second, and show set to false.
 */
namespace Ralvatix.Reporting.Core.DesignerModel.Styles;

using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
using Ralvatix.Reporting.Core.DesignerModel.Utils;
using Ralvatix.Reporting.Core.Resources;

internal class BackgroundImageRepeatTypeEditor : ExpressionTypeEditor
{
	protected override ExtendExpressionPart[] ExpressionParts
	{
		get
		{
			// A new array of parts is built on every read of the property, so each caller gets its
			// own instances.
			return new ExtendExpressionPart[4]
			{
				new ExtendExpressionPart(Strings.StyleBackgroundImageRepeat, BackgroundImageRepeatEnum.Repeat.ToString(), Strings.StyleBackgroundImageRepeat, show: false),
				new ExtendExpressionPart(Strings.StyleBackgroundImageNoRepeat, BackgroundImageRepeatEnum.NoRepeat.ToString(), Strings.StyleBackgroundImageNoRepeat, show: false),
				new ExtendExpressionPart(Strings.StyleBackgroundImageRepeatX, BackgroundImageRepeatEnum.RepeatX.ToString(), Strings.StyleBackgroundImageRepeatX, show: false),
				new ExtendExpressionPart(Strings.StyleBackgroundImageRepeatY, BackgroundImageRepeatEnum.RepeatY.ToString(), Strings.StyleBackgroundImageRepeatY, show: false)
			};
		}
	}
}
