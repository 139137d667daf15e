/*
 * First page of DataSourceWizard when no data source exists yet. Its control lists the report's
 * current data source names and lets the user choose a registered wizard and type a name. On Next,
 * the name is copied to every registered wizard and to the owner, and NextPage continues with the
 * chosen wizard's first page. The chosen wizard's name is kept in m_selectedWizardName, so when
 * the control loads again the same wizard is reselected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.Wizards
{
    [Obsolete("Класс устарел и скоро будет удален!!!")]
    internal class SelectDataWizardPage : IWizardPage, IDisposable
    {
        public const String Name = "SelectDataWizardPage";
        public event SetDirtyDelegate SetDirtyEvent;

        private readonly DataSourceWizard m_owner;
        private readonly Report m_report;
        /// <summary>
        /// This first control is replaced by Initialize, so until CreatePage has run, Control
        /// returns an instance with no event handlers attached.
        /// </summary>
        private SelectDataWizardControl m_control = new SelectDataWizardControl();
        /// <summary>
        /// Empty until the user applies a wizard or presses Next; ControlLoad reselects a wizard
        /// only when this field is non-empty.
        /// </summary>
        private string m_selectedWizardName;

        public SelectDataWizardPage(Report report, DataSourceWizard owner)
        {
            m_owner = owner;
            m_report = report;
            m_selectedWizardName = string.Empty;
        }

        public Control Control
        {
            get { return m_control; }
        }

        public WizardBase.PageInfo GetPageInfo()
        {
            return new WizardBase.PageInfo(
                    Name,
                    new WizardBase.CreatePageDelegate(CreatePage),
                    new WizardBase.NextPageDelegate(NextPage),
                    new WizardBase.ButtonsStateDelegate(GetButtonState),
                    new WizardBase.ApplyChangesDelegate(ApplyChanges));
        }

        public void ApplyChanges(IWizardPage page, WizardAction action)
        {
            // Only Next copies the control's choices into the wizards and the owner; any other
            // action leaves them unchanged.
            if (action == WizardAction.Next)
            {
                foreach(ReportDataSourceWizard wizard in ReportDataSourceWizard.GetWizards())
                {
                    // Every registered wizard gets the name, not only the one that was selected.
                    wizard.DataSourceName = m_control.DataName;
                }
                m_selectedWizardName = m_control.SelectedWizard.Name;
                m_owner.DataSourceName = m_control.DataName;
            }
        }

        public WizardBase.ButtonsState GetButtonState(IWizardPage page)
        {
            WizardBase.ButtonStateEnum state = WizardBase.ButtonStateEnum.Enabled;
            // A data error in the control disables only the second button slot; the first slot is
            // always hidden, the third always disabled and the fourth always enabled.
            if (m_control.IsDataError)
            {
                state = WizardBase.ButtonStateEnum.Disabled;
            }
            return new WizardBase.ButtonsState(WizardBase.ButtonStateEnum.Hide, state, WizardBase.ButtonStateEnum.Disabled, WizardBase.ButtonStateEnum.Enabled);
        }

        public IWizardPage CreatePage()
        {
            Initialize();
            return this;
        }

        /// <summary>
        /// The next page is whichever page the selected data source wizard names as its first.
        /// </summary>
        public String NextPage(IWizardPage page)
        {
            return m_control.SelectedWizard.FirstPage();
        }

        public bool Verify(WizardAction action)
        {
            return true;
        }

        protected void OnSetDirtyEvent()
        {
            if (this.SetDirtyEvent != null)
            {
                this.SetDirtyEvent();
            }
        }

        private void Initialize()
        {
            // Each call builds a new control, loads it with the existing names so the user can see
            // which are taken, and attaches the handlers that Dispose later removes.
            m_control = new SelectDataWizardControl();
            m_control.DataSourceNames = GetDataSourceNames();
            m_control.DataStateChanged += new EventHandler(DataStateChanged);
            m_control.WizardApplied += new EventHandler(WizardApplied);
            m_control.Load += new EventHandler(ControlLoad);
        }

        private void ControlLoad(object sender, EventArgs e)
        {
            if (m_selectedWizardName.Length > 0)
            {
                m_control.SelectWizard(m_selectedWizardName);
            }
            // The owner's name is empty on a fresh start because DataSourceWizard.Init clears it.
            // In that case the report's data source collection creates a new name based on
            // "DataSource"; otherwise the name entered earlier is restored.
            if (m_owner.DataSourceName.Length > 0)
            {
                m_control.DataName = m_owner.DataSourceName;
            }
            else
            {
                m_control.DataName = m_report.DataSources.CreateNewName("DataSource");
            }
        }

        private List<String> GetDataSourceNames()
        {
            List<string> names = new List<string>();
            foreach (ReportDataSource dataSource in m_report.DataSources)
            {
                names.Add(dataSource.Name);
            }
            return names;
        }

        /// <summary>
        /// Records the choice and asks the owner to show the next page, without waiting for the
        /// user to press Next.
        /// </summary>
        void WizardApplied(object sender, EventArgs e)
        {
            m_selectedWizardName = m_control.SelectedWizard.Name;
            m_owner.ShowNextPage();
        }

        void DataStateChanged(object sender, EventArgs e)
        {
            OnSetDirtyEvent();
        }

        /// <summary>
        /// Removing a newly created EventHandler works, because delegates count as equal when they
        /// have the same target and method.
        /// </summary>
        public virtual void Dispose()
        {
            m_control.DataStateChanged -= new EventHandler(DataStateChanged);
            m_control.WizardApplied -= new EventHandler(WizardApplied);
            m_control.Load -= new EventHandler(ControlLoad);
        }
    }
}
