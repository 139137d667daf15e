/*
 * Provides the single page of the tag-group data source wizard. It hosts a
 * TagGroupDataSourceControl and sets the Back and Next buttons from the control's validity. When
 * the user presses Next, it writes the chosen tag group back. Initialize must run before the other
 * members, since they all use the control it creates. On Next, an existing data source is changed
 * inside an undo transaction; if there is none, a new one is created, named from the owner and
 * added to the report.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.Wizard;

using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.DataSources
{
    internal class TagGroupDataSourceWizardPage : DataSourceWizardPage
    {
        public const string WizardPageName = "TagGroupWizardPagePage";

        /// constructor
        /// @param[in] owner - pointer on own DataSourceWizard
        public TagGroupDataSourceWizardPage(
                TagGroupDataSourceWizard owner, Report report, bool canBack)
            : base(report, WizardPageName)
        {
            m_owner = owner;
            m_canBack = canBack;
        }

        public override Control Control
        {
            get { return m_control; }
        }

        public override void ApplyChanges(IWizardPage page, WizardAction action)
        {
            // Any action other than Next leaves the data source untouched.
            if (action != WizardAction.Next)
                return;

            TagGroupDataSource ds = m_owner.DataSource;

            if (null != ds)
            {
                object commandID = m_report.UndoPolicy.BeginTransactionSequence(
                    StringUtilities.Format(Strings.TagGroupChanged, m_owner.DataSource.Name));
                try
                {
                    //меняем значения.
                    ds.TagGroup = m_control.TagGroup;

                    if (m_report.UndoPolicy.CanUndo())
                        m_report.UndoPolicy.CommitTransactionSequence(commandID);
                }
                catch
                {
                    // A failed assignment is rolled back and the error is passed on to the wizard.
                    if (m_report.UndoPolicy.CanUndo())
                        m_report.UndoPolicy.RollbackTransactionSequence(commandID);
                    throw;
                }
            }
            else
            {
                // In the creation branch the new source is built, given the selected group and
                // stored on the owner before being added to the report, so the owner and the
                // report refer to the same object.
                ds = new TagGroupDataSource(m_owner.DataSourceName);

                ds.TagGroup = m_control.TagGroup;
                m_owner.DataSource = ds;

                m_report.DataSources.Add(m_owner.DataSource);
            }
        }
        public override bool Verify(WizardAction action)
        {
            // The final check before leaving the page passes true; the button refresh in
            // GetButtonState passes false.
            return m_control.Verify(true);
        }

        protected override void Initialize()
        {
            m_control = new TagGroupDataSourceControl();
            m_control.Context = m_report.GetService(typeof(IObjectProvider));
            // Editing preloads the current group; creation starts with no group selected.
            m_control.TagGroup = m_owner.DataSource != null ? m_owner.DataSource.TagGroup : null;
            m_control.DataChanged += new System.EventHandler(OnDataChanged);
        }

        public override void Dispose()
        {
            // A new delegate for the same method and target compares equal, so this removes the
            // handler added in Initialize.
            m_control.DataChanged -= new System.EventHandler(OnDataChanged);
        }
        protected override WizardBase.ButtonsState GetButtonState()
        {
            // Both buttons start as Unchanged, so only the two checks below can disable one.
            WizardBase.ButtonStateEnum backButtonState = WizardBase.ButtonStateEnum.Unchanged;
            WizardBase.ButtonStateEnum nextButtonState = WizardBase.ButtonStateEnum.Unchanged;

            if (!m_control.Verify(false))
                nextButtonState = WizardBase.ButtonStateEnum.Disabled;

            if (!m_canBack)
                backButtonState = WizardBase.ButtonStateEnum.Disabled;

            // The third state is Next's; the second is always disabled, and the fourth is left at
            // Unchanged.
            return new WizardBase.ButtonsState(
                        backButtonState,
                        WizardBase.ButtonStateEnum.Disabled,
                        nextButtonState,
                        WizardBase.ButtonStateEnum.Unchanged);
        }

        void OnDataChanged(object sender, EventArgs e)
        {
            // Every edit in the control marks the page dirty through the base class.
            base.OnSetDirtyEvent();
        }
        #region Private fields

        readonly private TagGroupDataSourceWizard m_owner;
        private TagGroupDataSourceControl m_control;
        /// <summary>
        /// This is true only when the wizard was opened without a data source, so Back is disabled
        /// while an existing one is being edited.
        /// </summary>
        private readonly bool m_canBack;
        #endregion
    }

}
