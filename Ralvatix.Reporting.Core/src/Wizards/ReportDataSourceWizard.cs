/*
 * Abstract base for a wizard that builds one kind of report data source. It also holds a static
 * registry that maps each ReportDataSource type to its wizard. DataSourceWizard uses GetWizards to
 * set up every wizard when starting fresh, and GetWizard to find the one for an existing source.
 * The registry is a plain static Dictionary with no locking.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.Wizards
{
    [Obsolete("Класс устарел и скоро будет удален!!!")]
    public abstract class ReportDataSourceWizard
    {
        private static readonly Dictionary<Type, ReportDataSourceWizard> s_wizards = new Dictionary<Type, ReportDataSourceWizard>();
        public const String WizardCategory = "NewPresentationWizard";

        /// <summary>
        /// Starts empty. SelectDataWizardPage.ApplyChanges sets it on every registered wizard when
        /// the user presses Next.
        /// </summary>
        private string m_dataSourceName = string.Empty;

        protected ReportDataSourceWizard()
        {
        }

        public abstract Icon Icon
        {
            get;
        }

        public abstract string Name
        {
            get;
        }

        public abstract string Description
        {
            get;
        }

        public virtual string DataSourceName
        {
            get { return m_dataSourceName; }
            set { m_dataSourceName = value;}
        }

        public abstract void Create(IReportManager manager, Report template, DataSourceWizard wizardUI);

        public abstract String FirstPage();

        public abstract void EndedPage(String endedPageID);

        public static void Register(ReportDataSourceWizard wizard, Type reportDataSourceType)
        {
            Constraints.CheckNotNull(wizard, "wizard");
            Constraints.CheckNotNull(reportDataSourceType, "reportDataSourceType");

            // Dictionary.Add throws an ArgumentException if the same data source type is
            // registered twice, so each type can have only one wizard.
            s_wizards.Add(reportDataSourceType, wizard);
        }

        public static ReportDataSourceWizard[] GetWizards()
        {
            // Copies the wizards into a new array, so callers can loop over it while the registry
            // changes; the wizard objects themselves are still shared.
            ReportDataSourceWizard[] wizards = new ReportDataSourceWizard[s_wizards.Count];
            s_wizards.Values.CopyTo(wizards, 0);
            return wizards;
        }

        public static ReportDataSourceWizard GetWizard(Type reportDataSourceType)
        {
            // Returns null for a type that was never registered, instead of throwing.
            if (s_wizards.ContainsKey(reportDataSourceType))
            {
                return s_wizards[reportDataSourceType];
            }
            else
            {
                return null;
            }
        }
    }
}
