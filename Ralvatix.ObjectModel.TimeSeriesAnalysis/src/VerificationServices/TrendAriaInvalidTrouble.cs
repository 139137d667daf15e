/*
 * Reports an invalid trend title binding in the verification tree and offers a fix. The trouble
 * subscribes to the Unregistered event of the trend's third-level owner, so it removes itself from
 * its group when that object goes away, and it unsubscribes in Dispose. Fix opens the owner's view
 * through its default verb and then shows the trend's settings.
 */
using System;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.VerificationServices
{
    class TrendAriaInvalidTrouble : Trouble
    {
        #region  .ctor

        /// <summary>
        /// Throws ArgumentNullException for a null trend before its owner chain is touched.
        /// </summary>
        public TrendAriaInvalidTrouble(string name, string description, Trend trend)
            : base(name, description)
        {
            if (trend == null)
            {
                throw new ArgumentNullException("trend");
            }

            this.m_trend = trend;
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
            // A new delegate instance removes the original handler, because delegates compare
            // equal by target and method.
            this.m_trend.Owner.Owner.Owner.Unregistered -= new EventHandler(this.OnTrend_Unregistered);
        }

        #endregion

        #region  Trouble

        /// <summary>
        /// The view controller may be null, in which case only the settings are shown.
        /// </summary>
        public override void Fix()
        {
            // Для корневого объекта загружаем его, т.к. настройки задаем для документа, чтобы их сохранить.
            // Для остальных объектов про это заботится сервис а надо только недогрузить контролы.
            // Поэтому переопределим метод Fix.
            using (ViewController viewC = ViewController.GetViewController(m_trend.Owner.Owner.Owner))
                if (viewC != null)
                    viewC.DoVerb(viewC.DefaultVerb);

            TrendPropertiesService _settingsService = new TrendPropertiesService();
            _settingsService.ShowSettings(this.m_trend);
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

        #endregion
    }
}
