/*
 * Internal enums for time units and the two trend query kinds.
 */
namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{
	internal enum TimeUnitMode
	{
		Seconds, Minutes, Hours, Days, Month, Year
	}

	internal enum TrendDataQueryType
	{
		OnChanging, Interval
	}
}
