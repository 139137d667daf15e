using System;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
	/// <summary>Отражает тип источника данных для колонки.</summary>
	[Serializable]
	public enum ExporterSourceType
	{
		/// <summary>Значение.</summary>
		[LDisplayName("ExporterSourceType_Value")]
		Value,

		/// <summary>Свойство ХБУ.</summary>
		[LDisplayName("ExporterSourceType_TagAttribute")]
		TagAttribute
	}

	/// <summary>Отражает способ выгрузки отсутствующего значения.</summary>
	[Serializable]
	public enum ExporterNoDataValue
	{
		/// <summary>Строка нулевой длины.</summary>
		[LDisplayName("ExporterNoDataValue_EmptyString")]
		EmptyString,
		/// <summary>Текст "NULL".</summary>
		[LDisplayName("ExporterNoDataValue_Null")]
		Null,
		/// <summary>Пустота</summary>
		[LDisplayName("ExporterNoDataValue_Space")]
		Space,
		/// <summary>Дефис</summary>
		[LDisplayName("ExporterNoDataValue_Hyphen")]
		Hyphen,
		/// <summary>Значение атрибута NoDataString</summary>
		[LDisplayName("ExporterNoDataValue_NoDataString")]
		NoDataString
	}
}
