using System;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
	/// <summary>Отражает метод выгрузки.</summary>
	[Serializable]
	public enum ExporterFetchingTechnique
	{
		/// <summary>По интервалу.</summary>
		[LDisplayName("ExporterFetchingTechnique_Interval")]
		Interval,

		/// <summary>По изменениям данных в блоке Hda тренда.</summary>
		[LDisplayName("ExporterFetchingTechnique_Changing")]
		Changing
	}
}
