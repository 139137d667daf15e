using System;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
	/// <summary>Отражает порядок построения записей выгрузки.</summary>
	[Serializable]
	public enum ExporterOutputDirection
	{
		/// <summary>Сверху вниз.</summary>
		[LDisplayName("ExporterOutputDirection_TopDown")]
		TopDown,

		/// <summary>Снизу вверх.</summary>
		[LDisplayName("ExporterOutputDirection_BottomUp")]
		BottomUp
	}
}
