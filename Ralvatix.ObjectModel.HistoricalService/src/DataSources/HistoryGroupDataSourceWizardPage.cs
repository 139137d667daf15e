/*
 * One wizard page that edits a history group data source through a HistoryGroupDataSourceControl.
 * Initialize builds the control from the owner wizard's current data source, or from nulls when
 * there is none, and the control's DataChanged event marks the page dirty so the wizard re-reads
 * the button state. On Ok, ApplyChanges copies the interval, history group, end-time parameter and
 * interval parameter either into the existing source inside an undo transaction or into a new
 * source that is added to the report.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.ObjectModel.HistoricalService.DataSources.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.HistoricalService.DataSources
{

	internal class HistoryGroupDataSourceWizardPage : DataSourceWizardPage
	{
		#region Fields

		public const string WizardPageName = "HistoryGroupDataSourceWizardPage";

		/// <summary>
		/// Fixed at construction; the owner wizard passes true only when it has no data source yet,
		/// that is, when creating one.
		/// </summary>
		private readonly bool m_canBack;
		private readonly HistoryGroupDataSourceWizard m_owner;
		private HistoryGroupDataSourceControl m_control;

		#endregion

        #region Properties

        /// <summary>
        /// ”правл€ющий контрол
        /// </summary>
        public override Control Control
        {
            get { return m_control; }
        }
		#endregion

		#region Members

		/// <summary>
		/// —оздает элемент страницы управлени€.
		/// </summary>
		/// <param name="owner"> ласс владелец</param>
		/// <param name="report">—сылка на объект отчета</param>
		/// <param name="canBack"> нопка"ЌазadТ будет доступна</param>
		public HistoryGroupDataSourceWizardPage(HistoryGroupDataSourceWizard owner,
		                                        Report report,
		                                        bool canBack) :
		                                        	base(report, WizardPageName)
		{
			m_owner = owner;
			m_canBack = canBack;
		}

		/// <summary>
		/// ѕроисходит после применени€ изменений
		/// </summary>
		public override void ApplyChanges(IWizardPage page, WizardAction action)
		{
			// Only Ok writes anything; every other action leaves the report and the data source
			// untouched.
			if (action != WizardAction.Ok)
				return;

			var hgDataSource = m_owner.GroupDataSource;
			if (hgDataSource != null)
			{
				// The transaction is named from the data source's name and wraps all four property
				// assignments so they undo as one step.
				var transaction = m_report.UndoPolicy.BeginTransactionSequence(StringUtilities.Format(Strings.HistoryGroupDataSourceChanged, m_owner.GroupDataSource.Name));
				try
				{
					hgDataSource.Interval = m_control.Interval;
					hgDataSource.HistoryGroup = m_control.HistoryGroup;
					hgDataSource.EndTimeParameter = m_control.EndTimeParameter;
					hgDataSource.IntervalParameter = m_control.IntervalParameter;

					// Commit and rollback both run only when the undo policy reports it can undo.
					if (m_report.UndoPolicy.CanUndo())
						m_report.UndoPolicy.CommitTransactionSequence(transaction);
				}
				catch
				{
					if (m_report.UndoPolicy.CanUndo())
						m_report.UndoPolicy.RollbackTransactionSequence(transaction);
				}
			}
			else
			{
				// A new source takes the owner's DataSourceName and is stored on the owner before
				// being added to the report's DataSources, so the owner and the report hold the
				// same instance.
				m_owner.GroupDataSource = new HistoryGroupDataSource(m_owner.DataSourceName)
				                          	{
				                          		Interval = m_control.Interval,
				                          		HistoryGroup = m_control.HistoryGroup,
				                          		EndTimeParameter = m_control.EndTimeParameter,
				                          		IntervalParameter = m_control.IntervalParameter
				                          	};
				m_report.DataSources.Add(m_owner.GroupDataSource);
			}
		}
		/// <summary>
		/// ¬ызываетс€ по нажатию кнопки Verity
		/// </summary>
		/// <returns>”казатель на удачное проведение проверки</returns>
		public override bool Verify(WizardAction action)
		{
			// Passes true, whereas GetButtonState calls the same check with false when it only
			// needs to enable or disable buttons.
			return m_control.Verify(true);
		}

        protected override void Initialize()
        {
            // With no existing group data source every field starts null, which is the state a new
            // data source begins from.
            m_control = new HistoryGroupDataSourceControl
                               	{
                               		Report = m_report,
                               		Context = m_report.GetService(typeof(IObjectProvider)),
                               		Interval = m_owner.GroupDataSource == null ? null : m_owner.GroupDataSource.Interval,
                               		HistoryGroup = m_owner.GroupDataSource == null ? null : m_owner.GroupDataSource.HistoryGroup,
                               		EndTimeParameter = m_owner.GroupDataSource == null ? null : m_owner.GroupDataSource.EndTimeParameter,
                               		IntervalParameter = m_owner.GroupDataSource == null ? null : m_owner.GroupDataSource.IntervalParameter
                               	};
            m_control.DataChanged += OnDataChanged;
        }

        /// <summary>
        /// Relies on Initialize having run, since m_control is only created there.
        /// </summary>
        public override void Dispose()
        {
            m_control.DataChanged -= OnDataChanged;
        }

        protected override WizardBase.ButtonsState GetButtonState()
        {
            var forwardState = WizardBase.ButtonStateEnum.Enabled;
            var backState = WizardBase.ButtonStateEnum.Enabled;

            // The third button slot follows the control's verification and the first follows
            // m_canBack; the second slot is always disabled and the fourth always enabled.
            if (!m_control.Verify(false))
                forwardState = WizardBase.ButtonStateEnum.Disabled;
            if (!m_canBack)
                backState = WizardBase.ButtonStateEnum.Disabled;

            return new WizardBase.ButtonsState(backState, WizardBase.ButtonStateEnum.Disabled, forwardState, WizardBase.ButtonStateEnum.Enabled);
        }

        /// <summary>
		/// ћетод обрабатывающий событие DataChanged
		/// </summary>
		/// <param name="sender">ќбъект отправитель запроса</param>
		/// <param name="e">—писок  экземпл€ров EventArgs посылаемых дочерним объектам</param>
		private void OnDataChanged(object sender, EventArgs e)
		{
			OnSetDirtyEvent();
		}


		#endregion
	}
}
