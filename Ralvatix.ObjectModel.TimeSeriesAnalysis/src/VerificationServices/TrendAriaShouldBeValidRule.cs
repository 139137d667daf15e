/*
 * A verification rule that checks a trend's title binding. Only a trend whose title mode is
 * Attribute is checked. A missing binder, or a locator that fails CheckValid against the trend's
 * second-level owner, adds one TrendAriaInvalidTrouble to the group.
 */
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.VerificationServices
{
    /// <summary>
    ///  Этот класс представляет собой правило проверки верности привязок объекта Ralvatix.ObjectModel.TimeSeriesAnalysis.Model.Trend
    ///  для подстановки в Title.
    ///  Чтобы изуметь более полное представление о правиле проверке привязок прочтите описание 
    ///  Ralvatix.ObjectModel.TimeSeriesAnalysis.VerificationServices.TrendPensShouldBeValidRule.
    /// </summary>
    /// <see cref="Ralvatix.ObjectModel.TimeSeriesAnalysis.VerificationServices.TrendPensShouldBeValidRule"/>
    class TrendAriaShouldBeValidRule : Rule
    {
        protected override void Check(object target, TroubleGroup group)
        {
            // The target is then cast to Trend, so an object of any other type throws
            // InvalidCastException.
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");

            // Получим объект тренда.
            Trend trend = (Trend)target;
            bool hasTrouble = false;

            // Other title modes never produce a trouble.
            if (trend.TrendTitleMode == TrendTitleMode.Attribute)
            {
                // The short-circuit order matters: a null binder is caught before its Locator is
                // read.
                if (trend.TrendTitleBinderToAttribute == null || !trend.TrendTitleBinderToAttribute.Locator.CheckValid(trend.Owner.Owner))
                {
                    hasTrouble = true;
                }
            }

            if (hasTrouble)
            {
                // The name reads as owner name, a dot, then trend name, for example "Doc1.Trend2".
                group.Troubles.Add(
                  new TrendAriaInvalidTrouble(
                          string.Format(Strings.TroubleName_InvalidTrendTitleBinding, trend.Owner.Owner.Owner.Name + "." + trend.Name),
                          Strings.TroubleDescription_InvalidTrendTitleBinding,
                          trend));
            }
        }
    }
}
