using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>Определяет способ обработки ситуации, когда по интервалу значений не получено.</summary>
	/// <remarks>Возможные варианты соответствуют значениям свойства Hda point filter type none.</remarks>
	public enum PointInIntervalIfNone
	{
		/// <summary>Вернуть ничего.</summary>
        [LDisplayName("PointInIntervalIfNoneNone")]
		None,
		/// <summary>Последнее значение до начала интервала.</summary>
        [LDisplayName("PointInIntervalIfNonePreviuos")]
		Previuos
	}
}
