using System.Text.RegularExpressions;

namespace Ralvatix.Reporting.Core.DesignerModel.Utils
{
	/// <summary>
	/// Helpers for RDL expressions.
	/// </summary>
	public static class ExpressionUtils
	{
		private static readonly Regex FieldValueExpression = new Regex(@"^\s*=\s*Fields!(?<name>[^.\s]+)\.Value\s*$", RegexOptions.IgnoreCase);

		/// <summary>
		/// The field of an expression like "=Fields!X.Value" (X); any other text is returned as it is.
		/// </summary>
		public static string GetFieldName(string expression)
		{
			if (expression == null)
			{
				return null;
			}
			Match match = FieldValueExpression.Match(expression);
			return match.Success ? match.Groups["name"].Value : expression;
		}
	}
}
