/*
 * Drives the setup of a single report data source, depending on whether DataSource was set before
 * the wizard starts. When it is null, Init gives every registered ReportDataSourceWizard the
 * chance to add its pages, and then opens on a selection page that lets the user choose one of
 * them. When it is set, Init goes straight to the first page of the wizard registered for that
 * source's runtime type. DataSourceName is the name carried between the pages.
 */
using System;
using System.Collections.Generic;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.Wizards
{
    [Obsolete("Класс устарел и скоро будет удален!!!")]
    public class DataSourceWizard : WizardBase
    {
        protected readonly Report m_report;
        private string m_dataSourceName;
        private ReportDataSource m_dataSource;

        public DataSourceWizard(String wizardName, Report report)
            : base(wizardName)
        {
            Constraints.CheckNotNull(report, "report");

            m_report = report;
            // Turns off the base wizard's confirmation window for this wizard.
            ShowConfirmationWindow = false;
        }

        internal String DataSourceName
        {
            get { return m_dataSourceName; }
            set { m_dataSourceName = value; }
        }

        public ReportDataSource DataSource
        {
            get { return m_dataSource; }
            set { m_dataSource = value; }
        }

        protected override String Init()
        {
            if (m_dataSource == null)
            {
                // Cleared so that SelectDataWizardPage, when its control loads, sees an empty name
                // and generates a fresh one.
                m_dataSourceName = String.Empty;

                foreach (ReportDataSourceWizard wizard in ReportDataSourceWizard.GetWizards())
                {
                    // Every registered wizard is set up before the selection page exists, because
                    // the user may go on to pick any of them. Each is passed a null manager and
                    // this wizard as the UI owner.
                    wizard.Create(null, m_report, this);
                }

                Dictionary<String, PageInfo> pages = new Dictionary<String, PageInfo>();
                pages.Add(SelectDataWizardPage.Name, new SelectDataWizardPage(m_report, this).GetPageInfo());
                AddPages(pages);

                // The name returned here is the page the wizard opens on.
                return SelectDataWizardPage.Name;
            }
            else
            {
                // When editing an existing source, its current name is kept, so the pages start
                // with that name filled in.
                m_dataSourceName = m_dataSource.Name;
                ReportDataSourceWizard wizard = ReportDataSourceWizard.GetWizard(m_dataSource.GetType());

                wizard.Create(null, m_report, this);
                return wizard.FirstPage();
            }
        }
    }
}
