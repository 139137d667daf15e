using System.Collections.Generic;
using System.Globalization;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.VerificationServices {
  // Класс-исполнитель проверки "Корректность перьев трендового графика".
  internal class TrendPensShouldBeValidRule : Rule {

    protected TrendPensShouldBeValidRule() {
    }

    // Регистрация правила в менеджере верификации проектов.
    //
    public static void Register() {
      VerificationManager.RegisterRule(typeof(Trend), new TrendPensShouldBeValidRule());
    }

    // Проверка соответствия правилу.
    protected override void Check(object target, TroubleGroup group) {
      Trend trend = (Trend)target;
      IList<TrendPenInfo> invalidPens = trend.ScanInvalidPens();

      if (invalidPens.Count > 0) {
        string primitiveName = string.Format(CultureInfo.CurrentCulture, "{0}.{1}", trend.Mnemoscheme.Name, trend.Name);
        string troubleName = string.Format(CultureInfo.CurrentCulture, Strings.TroubleName_InvalidTrendPens, primitiveName);
        group.Troubles.Add(new InvalidTrendPensTrouble(troubleName, Strings.TroubleDescription_InvalidTrendPens, trend, invalidPens));
      }
    }
  }
}
