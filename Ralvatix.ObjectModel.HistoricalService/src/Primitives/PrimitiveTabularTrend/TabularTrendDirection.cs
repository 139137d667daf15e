/*
 * Serializable two-value enum; TopDown is 0 and the type's default, BottomUp is 1, each labelled
 * by a localized display-name key.
 */
using System;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend
{
	/// <summary>Указывает направление заполнения Tabular Trend данными.</summary>
	[Serializable]
	public enum TabularTrendDirection
	{
		[LDisplayName("TabularTrendDirection_TopDown")]
		TopDown,
		[LDisplayName("TabularTrendDirection_BottomUp")]
		BottomUp
	}
}
