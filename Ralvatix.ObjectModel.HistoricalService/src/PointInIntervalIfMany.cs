using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>Определяет способ выборки значения тренда в интервале.</summary>
	/// <remarks>Возможные варианты соответствуют значениям свойства Hda point filter pane type.</remarks>
	public enum PointInIntervalIfMany
	{
		/// <summary>Среднее.</summary>
        [LDisplayName("PointInIntervalIfManyMiddle")]
		Middle,
		/// <summary>Максимум.</summary>
        [LDisplayName("PointInIntervalIfManyMaximum")]
		Maximum,
		/// <summary>Минимум.</summary>
        [LDisplayName("PointInIntervalIfManyMinimum")]
		Minimum,
		/// <summary>Первое.</summary>
        [LDisplayName("PointInIntervalIfManyFirst")]
		First,
		/// <summary>Последнее.</summary>
        [LDisplayName("PointInIntervalIfManyLast")]
		Last,
		/// <summary>Сумму.</summary>
        [LDisplayName("PointInIntervalIfManySum")]
		Sum
	}
}
