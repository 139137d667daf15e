using System;

namespace Ralvatix.TDS.Tools.Time
{
	/// <summary>
	/// Инструменты для корректировки времени
	/// </summary>
	public class TimeCorrectionTools
	{
		private bool _convertFromLocalToUtc;
		private TimeSpan _timeCorrection;

		/// <summary>
		/// Создает экземпляр класса TimeCorrectionTools
		/// </summary>
		/// <param name="convertFromLocalToUtc">Признак необходимости конвертации из местного времени в "гринвическое"</param>
		/// <param name="timeCorrection">Поправка</param>
		public TimeCorrectionTools(bool convertFromLocalToUtc, TimeSpan timeCorrection)
		{
			_convertFromLocalToUtc = convertFromLocalToUtc;
			_timeCorrection = timeCorrection;
		}

		/// <summary>
		/// Корректирует указанное время
		/// </summary>
		/// <param name="time">Исходное время</param>
		/// <returns>Результирующее время</returns>
		public DateTime Correct(DateTime time)
		{
			if (_convertFromLocalToUtc)
			{
				// The tick count is kept and only the kind is replaced, so an incoming value of
				// any kind is read as local time before conversion.
				var localTime = new DateTime(time.Ticks, DateTimeKind.Local);
				time = localTime.ToUniversalTime();
			}
			else
				time = new DateTime(time.Ticks, DateTimeKind.Utc);

			// Only a positive correction is added; a zero or negative span leaves the time
			// unchanged.
			if (_timeCorrection.Ticks > 0)
				time = time + _timeCorrection;

			return time;
		}
	}
}
