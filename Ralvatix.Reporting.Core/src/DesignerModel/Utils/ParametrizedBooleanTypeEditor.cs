/*
 * Edits boolean properties that may also hold an expression, offering True and False as fixed
 * choices alongside expression editing.
 */
#region using directives

using System.ComponentModel;
using Ralvatix.Reporting.Core.DesignerModel.ExpressionEditor;
using Ralvatix.Reporting.Core.Resources;

#endregion

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	internal class ParametrizedBooleanTypeEditor : ExpressionTypeEditor
	{
		protected override object GetSelectedValue(TypeConverter converter, object value)
		{
			// Plain bools and string text are both wrapped as ParametrizeableValue<bool>; other
			// values go to the base editor unchanged.
			if (value is bool)
			{
				return new ParametrizeableValue<bool>((bool) value);
			}
			if (value is string)
			{
				return new ParametrizeableValue<bool>((string) value);
			}
			return base.GetSelectedValue(converter, value);
		}

		protected override ExtendExpressionPart[] ExpressionParts
		{
			get
			{
				return new ExtendExpressionPart[]
					   {
					   	new ExtendExpressionPart(Strings.TrueValue, "True", Strings.TrueValue, false),
					   	new ExtendExpressionPart(Strings.FalseValue, "False", Strings.FalseValue, false)
					   };
			}
		}
	}
}
