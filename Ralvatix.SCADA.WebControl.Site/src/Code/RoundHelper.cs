using System;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	/// <summary>
	/// Вспомогательные методы для округления.
	/// </summary>
	internal static class RoundHelper
	{
		/// <summary>Округляет макс. и минимальные значения
		/// для нормального отображения в отчете.
		/// </summary>
		/// <param name="maxValue">Максимальное значение.</param>
		/// <param name="minValue">Минимальное значение.</param>
		/// <param name="useHalf">Использовать ли половину деления.</param>
		/// <param name="newMax">Новый максимум.</param>
		/// <param name="newMin">Новый минимум.</param>
		internal static void Round(double maxValue, double minValue, bool useHalf, out double newMax, out double newMin)
		{
			// The step is the power of ten one below the range's order. Example: range 250 gives
			// log10 2.4, ceiling 3, step 100; range 1 gives exponent 0, kept as 0, step 1.
			double range = Math.Abs(maxValue - minValue);
			double rx = Math.Log10(range);
			rx = Math.Ceiling(rx);

			// A zero range gives log10 of negative infinity, so the step becomes zero and the
			// remainders become NaN.
			if (rx != 0)
			{
				rx--;
			}

			double roundTo = Math.Pow(10, rx);

			// Максимум
			double remain = Math.IEEERemainder(maxValue, roundTo);

			if (remain < 0)
			{
				remain += roundTo;
			}
			
			// Max goes up to the next multiple of the step, and even an exact multiple moves up a
			// full step. Example: 230 with step 100 gives 300.
			newMax = maxValue + roundTo - remain;

			// If the new limit is closer than 5% of the range, one more step is added so the curve
			// does not touch the edge.
			if (Math.Abs(maxValue - newMax) < range * MinLimitIndent)
			{
				newMax = newMax + roundTo;
			}

			// Минимум
			remain = Math.IEEERemainder(minValue, roundTo);

			// Using <= here pushes an exact multiple down a full step, matching the max rule.
			if (remain <= 0)
			{
				remain += roundTo;
			}

			newMin = minValue - remain;

			if (Math.Abs(minValue - newMin) < range * MinLimitIndent)
			{
				newMin = newMin - roundTo;
			}

			// Полови
			if (useHalf)
			{
				double half = roundTo / 2;

				// Half a step is taken back when the gap exceeds half a step and the 5% margin
				// still holds. Example: max 230 gives 300, then 250.
				if (Math.Abs(newMax - maxValue) > half && Math.Abs(maxValue - (newMax - half)) >= range * MinLimitIndent)
				{
					newMax = newMax - half;
				}

				if (Math.Abs(newMin - minValue) > half && Math.Abs(minValue - (newMin + half)) >= range * MinLimitIndent)
				{
					newMin = newMin + half;
				}
			}
		}

		#region fields
		/// <summary>Минимальный отступ.
		/// </summary>
		const float MinLimitIndent = 0.05f;
		#endregion
	}
}
