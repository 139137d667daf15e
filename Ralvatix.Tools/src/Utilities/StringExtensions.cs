using System;

namespace Ralvatix.Tools.Utilities
{
	/// <summary>
	/// Extension methods of the <see cref="String"/> class.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// True for null, empty or white-space text, as <see cref="StringUtilities.IsEmpty"/>.
		/// </summary>
		public static Boolean IsEmpty(this String value)
		{
			return StringUtilities.IsEmpty(value);
		}
	}
}
