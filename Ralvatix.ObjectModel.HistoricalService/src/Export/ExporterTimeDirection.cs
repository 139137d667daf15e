using System;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
	/// <summary>Отражает направление выгрузки.</summary>
	[Serializable]
	public enum ExporterTimeDirection
	{
		/// <summary>От более старых к более свежим.</summary>
		[LDisplayName("ExporterTimeDirection_ToFuture")]
		ToFuture,

		/// <summary>От более свежих к более старым.</summary>
		[LDisplayName("ExporterTimeDirection_ToPast")]
		ToPast
	}
}
