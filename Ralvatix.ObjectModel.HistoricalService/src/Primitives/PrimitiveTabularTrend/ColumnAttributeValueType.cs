using System;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend
{
	/// <summary>Указывает, какое свойство останется привязанным к колонке на плоскости экрана.</summary>
	/// <remarks>Возможные значения соответствуют свойствам значения в тренде (точке).</remarks>
	[Serializable]
	public enum ColumnAttributeValueType
	{
		/// <summary>
		/// Members are numbered by position and the enum is serializable, so reordering changes the
		/// stored values.
		/// </summary>
		[LDisplayName("TimeStamp")]
		TimeStamp,
		[LDisplayName("Value")]
		Value,
		[LDisplayName("Quality")]
		Quality
	}
}
