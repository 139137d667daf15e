using System;
using System.Threading;

namespace DataBase.Tools.WT.MSSQL
{
	/// <summary>
	/// Содержит статические методы для более удобной работы с единицами измерения времени для внутреннего использования в классе
	/// </summary>
	internal class UnitTimeTools
	{
		/// <summary>
		/// The Russian abbreviations are returned only when the current thread culture is exactly
		/// ru-RU; every other culture, including other Russian cultures, gets the English names.
		/// </summary>
		private static string[] m_itemsRu = new[] { "ч", "дн", "мес" };
		private static string[] m_itemsDefault = new[] { "hours", "days", "months" };

		/// <summary>
		/// Единицы измерения времени
		/// </summary>
		public static string[] UnitsTime
		{
			get
			{
				if (Thread.CurrentThread.CurrentCulture.Name == "ru-RU")
				{
					return m_itemsRu;
				}
				else
				{
					return m_itemsDefault;
				}
			}
		}

		/// <summary>
		/// Определяет следующее дату относительно другой указанной даты.
		/// </summary>
		/// <param name="id">Идентификатор единицы измерения(0 - часы, 1 - дни, 2 - месяца)</param>
		/// <param name="value">Значение</param>
		/// <param name="oldTime">предыдущая дата</param>
		/// <returns>Следующую дату</returns>
		public static DateTime NextStartDate(int id, int value, DateTime oldTime)
		{
			// Unit ids 0, 1 and 2 mean hours, days and months; an unknown id returns the input
			// date unchanged instead of throwing.
			switch (id)
			{
				case 0:
					{
						return oldTime.AddHours(value);
					}
				case 1:
					{
						return oldTime.AddDays(value);
					}
				case 2:
					{
						// AddMonths clamps to the last day of the target month, so 31 January plus
						// 1 month gives 28 or 29 February.
						return oldTime.AddMonths(value);
					}
				default:
					{
						return oldTime;
					}
			}
		}

		/// <summary>
		/// Получить дату глибины хранения
		/// </summary>
		/// <param name="id">идентификатор единицы измерения</param>
		/// <param name="value">Значения.</param>
		/// <returns>Дата хранения.</returns>
		public static DateTime GetKeepingDepthdate(int id, int value)
		{
			// This is counted back from UTC now, not local time. Example: id 1 and value 7 give
			// the UTC moment seven days ago.
			DateTime time = DateTime.UtcNow;
			// The value is negated so that a positive depth moves into the past; a negative value
			// would give a future date.
			value = -1 * value;
			switch (id)
			{
				case 0:
					{
						return time.AddHours(value);
					}
				case 1:
					{
						return time.AddDays(value);
					}
				case 2:
					{
						return time.AddMonths(value);
					}
				default:
					{
						return time;
					}
			}
		}
	}
}
