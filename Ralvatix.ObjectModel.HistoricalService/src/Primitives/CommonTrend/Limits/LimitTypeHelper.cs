#region using

using System;

#endregion

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.Limits
{
    /// <summary>
    /// Содержит вспомогательные методы для работы с LimitType
    /// <seealso cref="LimitType"/>
    /// </summary>
    public static class LimitTypeHelper
    {
        /// <summary>
        /// Возвращает true, если <paramref name="limitType"/> соответствует одному из значений, перечисленных в LimitType
        /// </summary>
        /// <param name="limitType">Тип предела</param>
        public static bool IsLimitTypeValid(LimitType limitType)
        {
            // Walks every declared enum value, so undefined numbers cast to LimitType return
            // false; a combined flag value would also return false.
            foreach (LimitType lt in Enum.GetValues(typeof(LimitType)))
            {
                if (lt == limitType)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
