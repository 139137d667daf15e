using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.StyleParams
{
	/// <summary>
	/// Период оси времени
	/// </summary>
	public enum TimeTypeMode 
	{
		/// <summary>
		/// Секунды
		/// </summary>
		[LDisplayName("TimeTypeMode_Seconds")]						//Seconds
		Seconds = 0,													
		
		/// <summary>
		/// Минуты
		/// </summary>
		[LDisplayName("TimeTypeMode_Minutes")]						//Minutes
		Minutes = 1,

		/// <summary>
		/// Часы
		/// </summary>
		[LDisplayName("TimeTypeMode_Hours")]							//Hours
		Hours = 2,

		/// <summary>
		/// Дни
		/// </summary>
		[LDisplayName("TimeTypeMode_Days")]							//Days
		Days = 3,													
	}


	/// <summary>
	/// Тип сохранения строки
	/// </summary>
	public enum TrendRowDataAlignment
	{														//---Show Row on...
		/// <summary>
		/// Наибольшую
		/// </summary>
		[LDisplayName("TrendAlignmentOnLongestRow")]		// Longest Row
		OnLongestRow = 0,	

		/// <summary>
		/// Наименьшую
		/// </summary>
		[LDisplayName("TrendAlignmentOnShotestRow")]		// Shotest Row
		OnShotestRow = 1,
	}


	/// <summary>
	/// Тип представления тренда
	/// </summary>
	public enum TabularTrendType 
	{
		/// <summary>
		/// Values are set explicitly, so reordering members keeps stored numbers stable.
		/// </summary>
		[LDisplayName("TrendType_Interval")]				//Interval
		Interval = 0,

		/// <summary>
		/// The only other mode; code branching on this type handles just these two values.
		/// </summary>
		[LDisplayName("TrendType_OnChanging")]				//OnChanging
		OnChanging = 1,
	}
}
