namespace Ralvatix.SCADA.WebControl.Lib.Events
{
	using System;

	/// <summary>
	/// Базовый класс для конкретного описателя условия.
	/// </summary>
	[Serializable]
	public class EventFilterConditionDescriptor
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		public EventFilterConditionDescriptor()
		{
			// Description stays null with this constructor.
			Interactive = false;
		}

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="description">Описание формулировки условия.</param>
		public EventFilterConditionDescriptor(string description)
		{
			// A null or empty description is rejected before anything is stored.
			ConstraintUtilities.NotNullOrEmpty(description, "description");
			Description = description;
		}

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="description">Описание формулировки условия.</param>
		/// <param name="interactive">Возможность настраивать в диалоге.</param>
		public EventFilterConditionDescriptor(string description, bool interactive)
			: this(description)
		{
			Interactive = interactive;
		}

		/// <summary>
		/// Флаг, признак: настраиваемый/не настраиваемый.
		/// </summary>
		public bool Interactive { get; set; }

		/// <summary>
		/// Описание формулировки условия.
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// Возвращает хэш-код передаваемого объекта.
		/// </summary>
		/// <returns>Хэш-код объекта.</returns>
		public override int GetHashCode()
		{
			// A null Description hashes as 0. Example: Interactive true with a null Description
			// gives 1 * 397 = 397, and false gives 0.
			return (Interactive.GetHashCode() * 397) ^ (Description != null ? Description.GetHashCode() : 0);
		}
	}
}
