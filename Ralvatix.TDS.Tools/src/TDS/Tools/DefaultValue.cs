/*
 * Treats -1 as the undefined int; IsDefaultValue tests for it.
 */
namespace Ralvatix.TDS.Tools
{
	public static class DefaultValue
	{
		public const int UndefainedInt = -1;
		public static bool IsDefaultValue(this int value)
		{
			return value.Equals(UndefainedInt);
		}
	}
}
