/*
 * Declares a single read-write Checked flag that callers can both read and set.
 */
namespace Ralvatix.ObjectModel.SortingFiltering
{
	public interface IChecked
	{
		bool Checked { get; set; }
	}
}
