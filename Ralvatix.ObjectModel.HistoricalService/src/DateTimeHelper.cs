using System;
namespace Ralvatix.ObjectModel.HistoricalService
{
	/// <summary>
	/// Предоставляет методы для работы с датами и временем.
	/// </summary>
	static class DateTimeHelper
	{
		/// <summary>
		/// Сравнивает два объекта <see cref="System.DateTime"/> по значению с выражением
		/// обоих объектов к одному часовому поясу.
		/// </summary>
		/// <param name="time1">Объект типа <see cref="System.DateTime"/>,
		/// взвлеченный для сравнения.</param>
		/// <param name="time2">Объект типа <see cref="System.DateTime"/>,
		/// с которым производят сравнение первого объекта типа
		/// <see cref="System.DateTime"/>.</param>
		/// <returns>
		/// Со знаком целое, которое указывает, имеет ли первый объект типа
		/// <see cref="System.DateTime"/> такое же значение, как второй
		/// объект типа <see cref="System.DateTime"/>.
		/// </returns>
		public static int CoordinatedCompare(System.DateTime time1, System.DateTime time2)
		{
			// Both sides are converted to UTC first, so a Local and a Utc value for the same
			// instant compare equal. Unspecified kind is treated as local by ToUniversalTime.
			return System.DateTime.Compare(time1.ToUniversalTime(), time2.ToUniversalTime());
		}

		public static DateTime AttributeLastChangingTime(long lastChangingTime)
		{
			// Stored ticks are always read back as UTC.
			return new DateTime(lastChangingTime, DateTimeKind.Utc);
		}

		public static long AttributeLastChangingTime(DateTime lastChangingTime)
		{
			// Local times are converted to UTC ticks; Utc and Unspecified values keep their ticks
			// unchanged.
			return (lastChangingTime.Kind == DateTimeKind.Local) ? lastChangingTime.ToUniversalTime().Ticks : lastChangingTime.Ticks;
		}
	}
}
