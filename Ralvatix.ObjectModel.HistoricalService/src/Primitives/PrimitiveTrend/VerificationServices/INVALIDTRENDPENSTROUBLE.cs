using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.VerificationServices {
  // Класс, описывающий проблему использования некорректных перьев в трендовых графиках.
  internal class InvalidTrendPensTrouble : Trouble {

    /// <summary>
    /// Трендовый график.
    /// </summary>
    private readonly Trend m_trend;
    /// <summary>
    /// Список некорректных перьев.
    /// </summary>
    private readonly IList<TrendPenInfo> m_invalidPens;

    // Конструктор.
    public InvalidTrendPensTrouble(string name,
                                   string description,
                                   Trend trend,
                                   IList<TrendPenInfo> invalidPens)
      : base(name, description) {
      if (trend == null) {
        throw new ArgumentNullException("trend");
      }
      if (invalidPens == null) {
        throw new ArgumentNullException("invalidPens");
      }
      m_trend = trend;
      m_invalidPens = invalidPens;

      // Подписываемся на событие удаления примитива.
      ((ProjectManaging.IProjectItemBoundObject)m_trend.Mnemoscheme.OwnerObject).Unregistered += new EventHandler(OnInvalidTrendPensTrouble_Unregistered);
    }

    // Флаг, определяющий, имеет ли проблема решение.
    public override bool IsHasFix {
      get { return true; }
    }

    // Реализация интерфейса IDisposable.
    public override void Dispose() {
      base.Dispose();
      // Отписываемся от события удаления примитива.
      ((ProjectManaging.IProjectItemBoundObject)m_trend.Mnemoscheme.OwnerObject).Unregistered -= new EventHandler(OnInvalidTrendPensTrouble_Unregistered);
    }

    // Обработчик события удаления примитива.
    private void OnInvalidTrendPensTrouble_Unregistered(object sender, EventArgs e) {
      Owner.Troubles.Remove(this);
    }

    // Исправление проблемы.
    public override void Fix() {
      using (FixInvalidTrendPensTroubleDialog dialog = new FixInvalidTrendPensTroubleDialog(m_trend, m_invalidPens)) {
        if (dialog.ShowDialog() == DialogResult.OK) {
          IsFixed = true;
        }
      }
    }
  }
}
