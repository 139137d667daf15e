/*
 * Defines the ways a set of values can be reduced to one value, with each member carrying an
 * LDisplayName key.
 */
using Ralvatix.ObjectModel.DataSources.Resources;

namespace Ralvatix.ObjectModel.DataSources
{
	public enum AggregateType
	{
		[LDisplayName("AggregateTypeMinimum")]
		Minimum,
		[LDisplayName("AggregateTypeMaximum")]
		Maximum,
		[LDisplayName("AggregateTypeMiddle")]
		Middle,
		[LDisplayName("AggregateTypeFirst")]
		First,
		[LDisplayName("AggregateTypeLast")]
		Last,
		[LDisplayName("AggregateTypeSum")]
		Sum,
	}
}
