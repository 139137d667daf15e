/*
 * Reports trend pens whose data source or limit bindings failed verification, and offers a fix. It
 * keeps the trend and the array of failing pens, and removes itself from its group when the
 * trend's third-level owner is unregistered; it unsubscribes in Dispose. Fix opens the owner's
 * view through its default verb, then shows settings for the single failing pen, or for the whole
 * trend otherwise.
 */
using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.VerificationServices
{
    class TrendPenInvalidTrouble : Trouble
    {
        #region  .ctor

        /// <summary>
        /// Both trend and invalidPens must be non-null; the array may be empty.
        /// </summary>
        public TrendPenInvalidTrouble(string name, string description, Trend trend, Pen[] invalidPens)
            : base(name, description)
        {
            if (trend == null)
            {
                throw new ArgumentNullException("trend");
            }

            if (invalidPens == null)
            {
                throw new ArgumentNullException("invalidPens");
            }

            this.m_trend = trend;
            // The array is stored as given, not copied.
            m_invalidPens = invalidPens;
            this.m_trend.Owner.Owner.Owner.Unregistered += new EventHandler(this.OnTrend_Unregistered);
        }

        #endregion
        #region  Trouble

        public override bool IsHasFix
        {
            get
            {
                return true;
            }
        }

        #endregion
        #region  IDisposable

        public override void Dispose()
        {
            base.Dispose();
            // Delegate equality by target and method lets a new instance remove the original
            // handler.
            this.m_trend.Owner.Owner.Owner.Unregistered -= new EventHandler(this.OnTrend_Unregistered);
        }

        #endregion

        #region  Trouble

        public override void Fix()
        {
            // Для корневого объекта загружаем его, т.к. настройки задаем для документа, чтобы их сохранить.
            // Для остальных объектов про это заботится сервис а надо только недогрузить контролы.
            // Поэтому переопределим метод Fix.
            using (ViewController viewC = ViewController.GetViewController(m_trend.Owner.Owner.Owner))
                if (viewC != null)
                    viewC.DoVerb(viewC.DefaultVerb);

            TrendPropertiesService _settingsService = new TrendPropertiesService();
            // Example: one failing pen opens that pen's settings; two or more, or none, open the
            // trend's settings.
            if (m_invalidPens.Length == 1)
                _settingsService.ShowSettings( m_invalidPens[0] );
            else
                _settingsService.ShowSettings( m_trend );
        }

        #endregion "helpers"
        #region  Enents handlers

        private void OnTrend_Unregistered(object sender, EventArgs e)
        {
            // Removes this trouble from its owning group's list.
            this.Owner.Troubles.Remove(this);
        }

        #endregion
        #region  Fields

        private readonly Trend m_trend;
        private readonly Pen[] m_invalidPens;

        #endregion
    }
}
