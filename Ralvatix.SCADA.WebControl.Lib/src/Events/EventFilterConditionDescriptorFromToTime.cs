namespace Ralvatix.SCADA.WebControl.Lib.Events
{
	using System;

	/// <summary>
	/// Класс порожденный <see cref="EventFilterConditionDescriptor" />, описывает условие фильтра "От и до интервала времени".
	/// </summary>
	[Serializable]
	public class EventFilterConditionDescriptorFromToTime : EventFilterConditionDescriptor
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="from">Время начала.</param>
		/// <param name="to">Время окончания.</param>
		public EventFilterConditionDescriptorFromToTime(DateTime from, DateTime to)
		{
			// Both times are stored as given; nothing requires From to be earlier than To.
			From = from;
			To = to;
		}

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="from">Время начала.</param>
		/// <param name="to">Время окончания.</param>
		/// <param name="interactive">Возможность настраивать в диалоге.</param>
		public EventFilterConditionDescriptorFromToTime(DateTime from, DateTime to, bool interactive)
			: this(from, to)
		{
			// The hash is inherited from the base class, so it covers only Interactive and
			// Description, not From or To.
			Interactive = interactive;
		}

		/// <summary>
		/// Время начала.
		/// </summary>
		public DateTime From { get; set; }

		/// <summary>
		/// Время окончания.
		/// </summary>
		public DateTime To { get; set; }
	}
}
