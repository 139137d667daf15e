/*
 * Rewrites each RNaN(expr, value) in the text as an IIf expression. For example, "RNaN(a, 0)"
 * becomes "IIf(Double.IsNaN(a),0,a * 1.0)".
 */
using System;
using System.Text.RegularExpressions;

namespace Ralvatix.Tools
{
	public static class ReplaceTextHelper
	{
		/// <summary>
		/// Neither group allows commas or parentheses, so nested calls stay unchanged.
		/// </summary>
		private const string RNaNpattern = @"RNaN\s*\(\s*(?<Expression>[\w\.!\^\s\+\-\*\\\/\>\<\=\&]+),\s*(?<NewValue>[\w\.!\^\s\+\-\*\\\/\>\<\=\&]+)\s*\)";
		public static string ReplaceRNaNWithIIf(string text)
		{
			Regex regex = new Regex(RNaNpattern);
			string result =
				regex.Replace(text,
				match =>
				{
					string expr = match.Groups["Expression"].Value;
					string newvalue = match.Groups["NewValue"].Value;
					//	Multiplication by 1.0 needs for (xxx != null) is clearly handled.
					return String.Format(@"IIf(Double.IsNaN({0}),{1},{0} * 1.0)", expr, newvalue);
				});
			return result;
		}
	}
}
