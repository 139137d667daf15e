using System;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging
{
	#region Перечисления
	/// <summary>
	/// Типы атрибутов тегов.
	/// </summary>
	public enum TagAttributeType
	{
		/// <summary>
		/// Целый тип.
		/// </summary>
        Integer = 0,

        /// <summary>
        /// Вещественный тип.
        /// </summary>
        Float = 1,

		/// <summary>
		/// Строковый тип.
		/// </summary>
		String = 2,

        /// <summary>
        /// Тип даты.
        /// </summary>
		DateTime = 3
	}
	#endregion Перечисления
}
