/*
 * Abstract base for one page of a data source wizard. Subclasses supply the control, the setup in
 * Initialize, the button states and ApplyChanges. GetPageInfo packs CreatePage, NextPage,
 * GetButtonState and ApplyChanges into the delegate bundle that WizardBase uses. CreatePage runs
 * Initialize and returns the page itself. By default NextPage returns an empty string and Verify
 * accepts every action.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.Wizards
{
    [Obsolete("Класс устарел и скоро будет удален!!!")]
    public abstract class DataSourceWizardPage : IWizardPage, IDisposable
    {
        protected readonly Report m_report;
        private readonly String m_pageName;

        /// <summary>
        /// Raised through OnSetDirtyEvent, and only when at least one handler is attached.
        /// </summary>
        public event SetDirtyDelegate SetDirtyEvent;
       
        protected abstract void Initialize();
        protected abstract WizardBase.ButtonsState GetButtonState();
        public abstract Control Control { get; }
        public abstract void ApplyChanges(IWizardPage page, WizardAction action);

        protected DataSourceWizardPage(Report report, String pageName)
        {
            Constraints.CheckNotNull(report, "report");
            m_report = report;
            m_pageName = pageName;
        }

        protected String PageName
        {
            get { return m_pageName; }
        }

        public WizardBase.PageInfo GetPageInfo()
        {
            return new WizardBase.PageInfo(
                    PageName,
                    new WizardBase.CreatePageDelegate(CreatePage),
                    new WizardBase.NextPageDelegate(NextPage),
                    new WizardBase.ButtonsStateDelegate(GetButtonState),
                    new WizardBase.ApplyChangesDelegate(ApplyChanges));
        }

        /// <summary>
        /// The null check keeps a page with no subscribers from throwing when a subclass reports a
        /// change.
        /// </summary>
        protected void OnSetDirtyEvent()
        {
            if (SetDirtyEvent != null)
            {
                SetDirtyEvent();
            }
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Ignores the page argument and uses the subclass's parameterless GetButtonState, which
        /// lets that method serve as the delegate target.
        /// </summary>
        public WizardBase.ButtonsState GetButtonState(IWizardPage page)
        {
            return GetButtonState();
        }

        public virtual string NextPage(IWizardPage page)
        {
            return String.Empty;
        }

        public virtual bool Verify(WizardAction action)
        {
            return true;
        }

        /// <summary>
        /// Initialize runs on every call, so a subclass should expect to be set up again each time
        /// the page is created.
        /// </summary>
        public IWizardPage CreatePage()
        {
            Initialize();
            return this;
        }
    }
}
