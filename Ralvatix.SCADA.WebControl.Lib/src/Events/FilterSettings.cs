namespace Ralvatix.SCADA.WebControl.Lib.Events
{
	using System;

	/// <summary>
	/// Класс обертка для представления фильтров событий.
	/// </summary>
	[Serializable]
	public class FilterSettings
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="name">Имя фильтра.</param>
		/// <param name="description">Описание фильтра.</param>
		public FilterSettings(string name, string description)
		{
			// Both values are stored as given, without validation, so null is accepted.
			Name = name;
			Description = description;
		}

		/// <summary>
		/// Имя фильтра.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Описание фильтра.
		/// </summary>
		public string Description { get; set; }
	}
}
