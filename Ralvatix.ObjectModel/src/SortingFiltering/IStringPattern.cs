/*
 * Declares a string pattern paired with a PatternMode.
 */
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.SortingFiltering
{
	public interface IStringPattern
	{
		PatternMode PatternMode { get; set; }
		string Pattern { get; set; }
	}
}
