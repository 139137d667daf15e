using System;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	/// <summary>
	/// Округления шкалы в тренде
	/// </summary>
	public static class RoundHelper
	{
		/// <summary>
		/// Стандартный отступ для максимума/минимума шкалы 5%
		/// </summary>
		private const float MinLimitIndent = 0.05f;

		/// <summary>
		/// Округление верхней и нижней границы шкалы
		/// </summary>
		/// <param name="maxValue">Максимум шкалы</param>
		/// <param name="minValue">Минимум шкалы</param>
		/// <param name="useHalf">Флаг использования округления с точкой</param>
		/// <param name="newMax">Округленный максимум</param>
		/// <param name="newMin">Округленный минимум</param>
		public static void Round(double maxValue, double minValue, bool useHalf, out double newMax, out double newMin)
		{
			// Absolute span, so swapped bounds still give a positive span. A zero span is not
			// handled by the steps below.
			var diff = Math.Abs(maxValue - minValue);
			var roundStep = Math.Log10(diff);
			// Worked example: max 15, min 0 gives diff 15, log10 ≈ 1.18, ceiling 2, step 1, indent
			// 10.
			roundStep = Math.Ceiling(roundStep);
			// A ceiling of 0 (diff in (0.1, 1]) keeps step 0 and indent 1. Otherwise the step
			// drops one decade below the span's order of magnitude.
			if (roundStep != 0) // иначе будет работать округление по единицам
				roundStep = roundStep - 1;
			// Indent is both the rounding unit and the extra margin. Bounds always land on
			// multiples of it, or on halves when useHalf is set.
			double indent = Math.Pow(10, roundStep); // отступ = огругляющему числу (пример:  для 15 -> 10; для 109 -> 100)

			// на какую часть округляющего числа уходит остаток макимума
			var remainder = Math.IEEERemainder(maxValue, indent);
			// все сводим к округлению вверх
			if (remainder < 0) remainder = remainder + indent;
			// округление вверх (пример: для 15 -> 20; для 109 -> 200)
			newMax = maxValue + indent - remainder;
			// если после округления максимум оказался не больше 5% наибольшего прыжка то добавляем еще один индент
			if (Math.Abs(maxValue - newMax) < diff * MinLimitIndent) newMax = newMax + indent;

			// на какую часть округляющего числа уходит остаток минимума
			remainder = Math.IEEERemainder(minValue, indent);
			// все сводим к округлению вниз
			if (remainder <= 0) remainder = remainder + indent;
			// округление вниз
			newMin = minValue - remainder;
			// если после округления минимум оказался не больше 5% наибольшего прыжка то добавляем еще один индент
			if (Math.Abs(minValue - newMin) < diff * MinLimitIndent) newMin = newMin - indent;

			// вычисление шага половины деления
			if (useHalf)
			{
				// Each bound is pulled back by half an indent only if it still overshoots by more
				// than a half and keeps the 5% margin. Example 15..0: newMax 20 minus 5 is 15,
				// which has no margin, so 20 stays.
				var half = indent / 2;

				// если вычитание не выходит за половину индента и относительно диаграммы все еще 5%
				if (Math.Abs(newMax - maxValue) > half && Math.Abs(maxValue - (newMax - half)) >= diff * MinLimitIndent)
					newMax = newMax - half;

				// если прибавление не выходит за половину индента и относительно диаграммы все еще 5%
				if (Math.Abs(newMin - minValue) > half && Math.Abs(minValue - (newMin + half)) >= diff * MinLimitIndent)
					newMin = newMin + half;
			}
		}
	}
}
