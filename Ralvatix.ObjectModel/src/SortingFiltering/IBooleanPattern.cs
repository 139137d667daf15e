/*
 * Declares a boolean pattern with display names for true and false and a mode that selects either
 * the true value or the false value.
 */
namespace Ralvatix.ObjectModel.SortingFiltering
{
	public enum BoolPatternMode
	{
		TrueValue,
		FalseValue
	}

	public interface IBooleanPattern
	{		
		string TrueName { get; set; }
		string FalseName { get; set; }
		BoolPatternMode PatternMode { get; set; }
	}
}
