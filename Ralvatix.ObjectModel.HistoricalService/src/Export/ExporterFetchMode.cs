using System;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
	/// <summary>Отражает настройки получения данных для выгрузки.</summary>
	[Serializable]
	public enum ExporterFetchMode
	{
		/// <summary>Последние значения.</summary>
		[LDisplayName("ExporterFetchMode_RealTime")]
		RealTime,
		/// <summary>Выборка по времени.</summary>
		[LDisplayName("ExporterFetchMode_PresetTime")]
		PresetTime
	}
}
