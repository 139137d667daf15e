using System.Collections.Generic;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.VerificationServices
{
    /// <summary>
    /// Этот класс представляет собой правило проверки верности привязок объекта <see cref="Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend"/>.
    /// </summary>
    /// <remarks>
    ///  Правило состоит из того, что верными должны быть источники данных привязаные к перам объекта тренд.
    /// </remarks>
    class TrendPensShouldBeValidRule : Rule
    {
        /// <summary>
        /// Проверяет верность привязок атрибутов вывода объекта Трендов.
        /// </summary>
        protected override void Check(object target, TroubleGroup group)
        {
            // Collects every pen with a bad source binding or bad limit attribute bindings into
            // one trouble per trend.
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");

            // Получим объект тренда.
            Trend trend = (Trend)target;

            List<Pen> errorPens = new List<Pen>();
            // Просмотрим все перы на корректность привязок.
            foreach (Pen pen in trend.Pens)
            {
                // Pens without a binding holder are skipped entirely, including their limit
                // checks.
                if (pen.PenBind != null)
                {
                    // Получаем сам наследованный от ITrendSourceBinding объект, для того чтобы его могли проверить.
                    Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding.ITrendSourceBinding binding = pen.PenBind.Binding;
                    // Only an active binding is validated, so an unbound source is not reported as
                    // an error.
                    if (binding.IsBinding)
                    {
                        // Проверка на корректность привязки.
                        if (binding.Check(trend.Owner.Owner) == false)
                        {
                            errorPens.Add(pen);
                        }
                    }

                    // Limit bindings exist only on PenTrend. In attribute limit mode both the high
                    // and the low binder must exist and be valid.
                    if (pen is Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.PenTrend)
                    {
                        PenTrend penTrend = pen as PenTrend;
                        if (penTrend.LimitModeCustomization == LimitModeCustomization.Attribute)
                        {
                            if (penTrend.HiLimitBinderToAttribute == null
                                || !penTrend.HiLimitBinderToAttribute.Locator.CheckValid(trend.Owner.Owner)
                                || penTrend.LoLimitBinderToAttribute == null
                                || !penTrend.LoLimitBinderToAttribute.Locator.CheckValid(trend.Owner.Owner))
                            {
                                // A pen that fails both the source check and the limit check is
                                // listed only once.
                                if (!errorPens.Contains(pen))
                                    errorPens.Add(pen);
                            }
                        }
                    }
                }
            }

            // No trouble is created when no pen failed.
            if (errorPens.Count > 0)
            {
                // Если объект не пустой, то добавляем проблему в группу.
                group.Troubles.Add(
                  new TrendPenInvalidTrouble(
                          string.Format(Strings.TroubleName_InvalidTrendPens, trend.Owner.Owner.Owner.Name + "." + trend.Name),
                          Strings.TroubleDescription_InvalidTrendPens,
                          trend, errorPens.ToArray()));
            }
        }
    }
}
