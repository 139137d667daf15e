/*
 * Declares a read-write Active flag that callers can both query and switch.
 */
namespace Ralvatix.ObjectModel.SortingFiltering
{
	public interface IActionState
	{
		bool Active { get; set; }
	}
}
