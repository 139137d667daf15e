/*
 * Tracks a verification problem in one data source of a report presentation, and offers a fix that
 * opens that data source for editing. Create is the factory: it builds one only when the view
 * owner is a ReportPresentation and the error object is a ReportDataSource, and returns null
 * otherwise. The constructor subscribes to the report's Unregistered event and Dispose
 * unsubscribes. When the report is unregistered, the trouble removes itself from its owner's
 * trouble list. Fix activates the report's view, shows the data sources view, then opens the
 * wizard preset to the failing data source.
 */
#region Using Directives
using System;

using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.ObjectModel.Reports.Resources;

#endregion

namespace Ralvatix.ObjectModel.Reports.VerificationService
{
    internal class DataSourceTrouble : Trouble
    {
        readonly private ReportPresentation m_reportOwner;
        readonly private ReportDataSource m_datasource;

        public ReportPresentation ReportPresOwner
        {
            get { return m_reportOwner; }
        }

        public ReportDataSource DataSource
        {
            get { return m_datasource; }
        }

        /// <summary>
        /// Chains to the full constructor with String.Empty as details, so troubles built this way
        /// carry no detail text.
        /// </summary>
        public DataSourceTrouble(string name, string description, ReportPresentation report, ReportDataSource dataSource)
            : this(name, description, String.Empty, report, dataSource)
        {
        }

        public DataSourceTrouble(string name, string description, string details, ReportPresentation report, ReportDataSource dataSource)
            : base(name, description, details)
        {
            m_reportOwner = report;
            m_datasource = dataSource;
            // The report must not be null here. Through this handler the report holds a reference
            // to the trouble until Dispose removes it.
            m_reportOwner.Unregistered += OnReportOwner_Unregistered;
        }

        public override void Dispose()
        {
            base.Dispose();
            m_reportOwner.Unregistered -= OnReportOwner_Unregistered;
        }

        public static Trouble Create(string name, string description, string details, object viewOwner, object errorObj)
        {
            ReportPresentation tab = viewOwner as ReportPresentation;
            ReportDataSource bp = errorObj as ReportDataSource;

            // Both casts must succeed. A null result tells the caller that these arguments do not
            // describe a data-source problem.
            if (tab != null && bp != null)
            {
                return new DataSourceTrouble(name, description, details, tab, bp);
            }

            return null;
        }

        #region Trouble Members

        public override bool IsHasFix
        {
            get { return true; }
        }


        public override void Fix()
        {
            if (ReportPresOwner != null && DataSource != null)
            {
                // The view controller is disposed right after its default verb runs, before the
                // data sources view and the wizard are shown.
                using (ViewController vc = ViewController.GetViewController(ReportPresOwner))
                    if (vc != null)
                        vc.DoVerb(vc.DefaultVerb);

                DataSourcesView.Instance.Show();

                DataSourceWizard wd = new DataSourceWizard(Strings.EditDataSourceWizard, ReportPresOwner.Report);
                wd.DataSource = DataSource;
                wd.Show();
            }
        }

        #endregion

        private void OnReportOwner_Unregistered(object sender, EventArgs e)
        {
            // Once its report is gone, the trouble can no longer be fixed, so it takes itself out
            // of the list that holds it.
            Owner.Troubles.Remove(this);
        }
    }
}
