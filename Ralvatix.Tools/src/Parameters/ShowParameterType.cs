/*
 * Three ways to show a parameter, implicitly valued 0 to 2.
 */
namespace Ralvatix.Tools.Parameters
{
	public enum ShowParameterType
	{
		SingleValue,
		ListedValue,
		MultiValue
	}
}
