/*
 * Two serializable enums: TrendRequestType picks real-time or interval data, and TrendTimeFormat
 * lists the time formats, each member labelled by a localized display-name key.
 */
using System;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend
{
	/// <summary>Характеристика каждой записи объекта "Тренд" на диаграмме.</summary>
	[Serializable]
	public enum TrendRequestType
	{
		/// <summary>Данные с момента запроса.</summary>
		Real,
		/// <summary>Данные за указанный интервал времени.</summary>
		Interval
	}

	/// <summary>
	/// Формат времени.
	/// </summary>
	[Serializable]
	public enum TrendTimeFormat
	{
		/// <summary>
		/// Members carry no explicit numbers, so each takes its declaration index starting at
		/// LongDateTime = 0; since the type is serializable, inserting or reordering members shifts
		/// the values of all later ones.
		/// </summary>
		[Resources.LDisplayName("TrendTimeFormat_LongDateTime")]
		LongDateTime,

		[Resources.LDisplayName("TrendTimeFormat_ShortDateTime")]
		ShortDateTime,

		[Resources.LDisplayName("TrendTimeFormat_LongDate")]
		LongDate,

		[Resources.LDisplayName("TrendTimeFormat_MediumDate")]
		MediumDate,

		[Resources.LDisplayName("TrendTimeFormat_ShortDate")]
		ShortDate,

		[Resources.LDisplayName("TrendTimeFormat_Day")]
		Day,

		[Resources.LDisplayName("TrendTimeFormat_ShortMonth")]
		ShortMonth,

		[Resources.LDisplayName("TrendTimeFormat_ShortYear")]
		ShortYear,

		[Resources.LDisplayName("TrendTimeFormat_DayMonth")]
		DayMonth,

		[Resources.LDisplayName("TrendTimeFormat_LongMonth")]
		LongMonth,

		[Resources.LDisplayName("TrendTimeFormat_LongYear")]
		LongYear,

		[Resources.LDisplayName("TrendTimeFormat_Hour")]
		Hour,

		[Resources.LDisplayName("TrendTimeFormat_Minute")]
		Minute,

		[Resources.LDisplayName("TrendTimeFormat_Second")]
		Second,

		[Resources.LDisplayName("TrendTimeFormat_ShortTime")]
		ShortTime,

		[Resources.LDisplayName("TrendTimeFormat_LongTime")]
		LongTime,

		[Resources.LDisplayName("TrendTimeFormat_MinuteSecond")]
		MinuteSecond,

		/// <summary>
		/// The two extended formats sit at indexes 17 and 18.
		/// </summary>
		[Resources.LDisplayName("TrendTimeFormat_ExtendedLongDateTime")]
		ExtendedLongDateTime,

		[Resources.LDisplayName("TrendTimeFormat_ExtendedRULongDateTime")]
		ExtendedRULongDateTime,

		[Resources.LDisplayName("TrendTimeFormat_LongTimeWithMsek")]
		LongTimeWithMsek,

		/// <summary>
		/// Empty is the last member, index 20, after LongTimeWithMsek at 19.
		/// </summary>
		[Resources.LDisplayName("TrendTimeFormat_Empty")]
		Empty
	}
}
