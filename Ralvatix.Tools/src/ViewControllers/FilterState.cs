/*
 * Three filter states: opened, closed, or unsupported by the view.
 */
namespace Ralvatix.Tools.ViewControllers
{
	public enum FilterState
	{
		Opened,
		Closed,
		Unsupported
	}
}
