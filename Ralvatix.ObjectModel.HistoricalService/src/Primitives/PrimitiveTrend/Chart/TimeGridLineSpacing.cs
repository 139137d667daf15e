using System;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart
{
	/// <summary>
	/// Picks a grid step of the form coefficient × 10^k that is at least the requested space.
	/// </summary>
	internal class NumericGridLineSpacing : IGridLineSpacing<double>
	{
		private static readonly int[] DefaultGridLineSpaceCoefs = new int[] { 1, 2, 5 };
		private int[] m_gridLineSpaceCoefs;

        public NumericGridLineSpacing()
        {
            m_gridLineSpaceCoefs = DefaultGridLineSpaceCoefs;
        }

		public NumericGridLineSpacing(int[] gridLineSpaceCoefs)
		{
			m_gridLineSpaceCoefs = gridLineSpaceCoefs;
		}

		public double CalcOptimalSpace(double baseSpace)
		{
			// A zero space has no logarithm, so it falls back to the first coefficient with a
			// scale of 1.
			if (baseSpace == 0)
			{
				return m_gridLineSpaceCoefs[0];
			}

			// A negative space gives NaN from Log10; the cast to int then gives no meaningful
			// rank.
			int iBaseSpaceRank = (int)Math.Floor(Math.Log10(baseSpace));
			int iMaxRank = (int)Math.Floor(Math.Log10(m_gridLineSpaceCoefs[m_gridLineSpaceCoefs.Length - 1]));

			// The rank is divided by the number of decimal digits of the largest coefficient.
			// Example with {1, 2, 5}: base 37 → rank 1, scale 10, result 50. With coefficients up
			// to 30 (two digits), base 37 → rank 0, scale 1, result 1 × 1 × 100 = 100.
			int iResultRank = iBaseSpaceRank / (iMaxRank + 1);

			double resultBaseSpace = Math.Pow(10d, iResultRank);

			for (int i = 0; i < m_gridLineSpaceCoefs.Length; i++)
			{
				double optimalSpace = m_gridLineSpaceCoefs[i] * resultBaseSpace;
				if (optimalSpace >= baseSpace)
				{
					return optimalSpace;
				}
			}
			// When no coefficient is large enough, the first coefficient is taken one decade block
			// higher.
			return m_gridLineSpaceCoefs[0] * resultBaseSpace * Math.Pow(10d, iMaxRank + 1);
		}

		public double CalcOffsetForSpace(double origin, double space)
		{
			// The remainder is moved into [0, space), so the offset lies in (0, space] and equals
			// space when origin is already on a grid line.
			double r = origin % space;
			if (r < 0)
			{
				r += space;
			}

			return space - r;
		}
	}

	internal class TimeGridLineSpacing : IGridLineSpacing<long>
	{
		private enum TimeUnit
		{
			Microseconds,
			Milliseconds,
			Seconds,
			Minutes,
			Hours,
			Days
		}

		/// <summary>
		/// TimeUnitLimits[i] is how many units of type i make one unit of type i + 1; days have no
		/// upper unit. Its order must match the TimeUnit enum.
		/// </summary>
		private static readonly int[] TimeUnitLimits = new int[] { 1000, 1000, 60, 60, 24, int.MaxValue };

		private static readonly int[] SplitSecGridLineSpaceCoefs = new int[] { 1, 2, 5 };
		private static readonly int[] MinSecGridLineSpaceCoefs = new int[] { 1, 2, 5, 10, 15, 30 };
		private static readonly int[] HourGridLineSpaceCoefs = new int[] { 1, 2, 4, 6, 12 };
		/// <summary>
		/// Coefficients are counts of the chosen unit; the base sets carry values beyond the unit
		/// limit, which move the step up to the next unit.
		/// </summary>
		private static readonly int[] DayGridLineSpaceCoefs = new int[] { 1, 2, 5, 10, 30, 90, 365 };

		private bool m_considerDaylightSavingTime;
		private NumericGridLineSpacing m_splitSecGridLineSpacing;
		private NumericGridLineSpacing m_minSecGridLineSpacing;
		private NumericGridLineSpacing m_hourGridLineSpacing;
		private NumericGridLineSpacing m_dayGridLineSpacing;

		public TimeGridLineSpacing() : this(false)
		{
		}
        
		public TimeGridLineSpacing(bool considerDaylightSavingTime)
		{
			m_considerDaylightSavingTime = considerDaylightSavingTime;
			m_splitSecGridLineSpacing = new NumericGridLineSpacing(SplitSecGridLineSpaceCoefs);
			m_minSecGridLineSpacing = new NumericGridLineSpacing(MinSecGridLineSpaceCoefs);
			m_hourGridLineSpacing = new NumericGridLineSpacing(HourGridLineSpaceCoefs);
			m_dayGridLineSpacing = new NumericGridLineSpacing(DayGridLineSpaceCoefs);
		}

		public long CalcOptimalSpace(long baseSpace)
		{
			TimeUnit baseUnit;
			int baseSpaceUnits;

			DetermineTimeUnit(baseSpace, out baseUnit, out baseSpaceUnits);

			TimeUnit optimalUnit;
			int optimalSpaceUnits;

			CalcOptimalSpaceForTimeUnit(baseUnit, baseSpaceUnits, out optimalUnit, out optimalSpaceUnits);

			return CalculateTicks(optimalUnit, optimalSpaceUnits);
		}

		public long CalcOffsetForSpace(long origin, long space)
		{
			// Учет летнего и зимнего времени
			if (m_considerDaylightSavingTime)
			{
				// here we analyze whether DST is on (at origin)
				DateTime dt = new DateTime(origin, DateTimeKind.Utc);
				// Without DST the origin is moved back one hour, so time grid lines line up with
				// local hour marks. The UTC origin is converted to local time before the check.
				if (!dt.ToLocalTime().IsDaylightSavingTime())
				{
					origin -= TimeSpan.FromHours(1).Ticks;
				}
			}
			long r = origin % space;

			if (r < 0)
			{
				r += space;
			}

			return space - r;
		}

		/// <summary>
		/// Устанавливает единицу измерения времени (мкс, мс, с, мин, ч, сут) и определяет
		/// количество единиц измерения за данный период времени
		/// </summary>
		/// <param name="timespace">Величина периода (в тиках)</param>
		/// <param name="timeUnit">Относительно какой величины количество единиц измерения за данный период</param>
		/// <param name="totalTimeUnits">Сколько времени указанной единицы измерения содержится в данном интервале</param>
		private static void DetermineTimeUnit(long timespace, out TimeUnit timeUnit, out int totalTimeUnits)
		{
		    const int subTicks = 10;
            
            // Ticks are 100 ns each, so dividing by 10 gives microseconds.
            timespace /= subTicks;
            
            // Цикл действует до того момента, пока не будет получена наибольшая оправданная единица
			// измерения времени для разметки оси координат
			for (int i = 0; i < Enum.GetValues(typeof(TimeUnit)).Length; i++)
			{
				// Если попало, смотрим сколько этого времени получается, и выходим
				if (timespace < TimeUnitLimits[i])
				{
					timeUnit = (TimeUnit)i;
					totalTimeUnits = (int)timespace;
					return;
				}

				// Если не попало, то смотрим, сколько получается следующей единицы измерения в данном промежутке
				timespace = (long)Math.Ceiling((double)timespace / TimeUnitLimits[i]);
			}
			timeUnit = TimeUnit.Days;
			totalTimeUnits = (int)timespace;
		}

		/// <summary>
		/// Вычисление оптимального интервала разметки для заданной единицы измерения
		/// </summary>
		/// <param name="baseUnit">Базовая единица измерения времени</param>
		/// <param name="baseSpace">Количество единиц измерения, размечаемого интервала</param>
		/// <param name="optimalUnit">Выбирается единица измерения, 
		/// которой удобнее размечать график в данном интервале</param>
		/// <param name="optimalSpace">Интервал времени</param>
		private void CalcOptimalSpaceForTimeUnit(TimeUnit baseUnit, int baseSpace, out TimeUnit optimalUnit, out int optimalSpace)
		{
			// Определяем лист коэффециентов относительно которого будем вычислять оптимальный интервал
			NumericGridLineSpacing gridSpacing;
			switch (baseUnit)
			{
				case TimeUnit.Microseconds:
				case TimeUnit.Milliseconds:
					gridSpacing = m_splitSecGridLineSpacing;
					break;
				case TimeUnit.Seconds:
				case TimeUnit.Minutes:
					gridSpacing = m_minSecGridLineSpacing;
					break;
				case TimeUnit.Hours:
					gridSpacing = m_hourGridLineSpacing;
					break;
				default:
				case TimeUnit.Days:
					gridSpacing = m_dayGridLineSpacing;
					break;
			}

			double optSpace = gridSpacing.CalcOptimalSpace(baseSpace);

			// Если получился результат больше размерности базовой единицы измерения, пересчитываем количество единиц
			// и переходим к следующей единице измерения
			if (optSpace > TimeUnitLimits[(int)baseUnit])
			{
				baseSpace = baseSpace / TimeUnitLimits[(int)baseUnit];
				baseUnit = baseUnit + 1;
				CalcOptimalSpaceForTimeUnit(baseUnit, baseSpace, out optimalUnit, out optimalSpace);
				return;
			}

			// В противном случае, сохраняем полученный результат
			optimalUnit = baseUnit;
			optimalSpace = (int)optSpace;
		}

		/// <summary>
		/// Конвертирует единицы измерения в Ticks
		/// </summary>
		/// <param name="unit">Единица измерения работы со временем</param>
		/// <param name="totalTimeUnits">Количество единиц измерения</param>
		/// <returns>Число тиков</returns>
		private static long CalculateTicks(TimeUnit unit, int totalTimeUnits)
		{
			// Инициализируем минимальное значение 1 микросекунду = 10 Tick-ов
			long t = 10;

			// Последовательно увеличиваем результат до нужной величины результата
			foreach (TimeUnit tu in Enum.GetValues(typeof(TimeUnit)))
			{
				// Пока не вычислим нужную величину, увеличиваем полученный результат 
				// на величину, определенную в листе лимитов
				if (tu == unit)
				{
					// Multiplies in long: t is a long, so the int count is widened first. Example:
					// 2 hours = 2 × 10 × 1000 × 1000 × 60 × 60 ticks.
					return totalTimeUnits * t;
				}
				t *= TimeUnitLimits[(int)tu];
			}

			return 0;
		}
	}
}
