namespace Ralvatix.SCADA.WebControl.Lib.Events
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Класс описывает фильтр событий.
	/// </summary>
	[Serializable]
	public class EventFilterDescriptor
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public EventFilterDescriptor()
		{
			// Conditions starts empty so GetHashCode can iterate it. If it is set to null,
			// GetHashCode throws.
			Conditions = new List<EventFilterConditionDescriptor>();
		}

		/// <summary>
		/// Имя фильтра.
		/// </summary>
		public string Name { get; set; }

		/// <summary>
		/// Признак: активен/не активен.
		/// </summary>
		public bool Enable { get; set; }

		/// <summary>
		/// Описание фильтра.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Список условий фильтрации событий.
		/// </summary>
		public List<EventFilterConditionDescriptor> Conditions { get; set; }

		/// <summary>
		/// Возвращает хэш-код передаваемого объекта.
		/// </summary>
		/// <returns>Хэш-код объекта.</returns>
		public override int GetHashCode()
		{
			// The hash folds in each field and then each condition in list order, so the same
			// conditions in another order usually hash differently.
			int hash = Enable.GetHashCode();
			hash = hash * 397 ^ (Name != null ? Name.GetHashCode() : 0);
			hash = hash * 397 ^ (Description != null ? Description.GetHashCode() : 0);
			foreach (var condition in Conditions)
			{
				// Each condition contributes through its own GetHashCode override.
				hash = hash * 397 ^ condition.GetHashCode();
			}

			return hash;
		}
	}
}
