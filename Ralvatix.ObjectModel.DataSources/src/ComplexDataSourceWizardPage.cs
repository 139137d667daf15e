using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.DataSources.Design;
using Ralvatix.ObjectModel.DataSources.Resources;
using Ralvatix.Reporting.Core.Wizards;
using Ralvatix.Tools;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools.UIBlocks.Wizard;
using Ralvatix.Tools.Utilities;
using Constraints=Ralvatix.Tools.Utilities.Constraints;

namespace Ralvatix.ObjectModel.DataSources
{
	/// <summary>
	///Provides the complex data source's wizard page.
	/// </summary>
	class ComplexDataSourceWizardPage : DataSourceWizardPage
	{
		/// <summary>
		/// The complex data source's wizard page name constant.
		/// </summary>
		public const string WizardPageName = "ComplexDataSourceWizardPageWizardPage";
		
		private readonly ComplexDataSourceWizard m_owner;
		private readonly bool m_canBack;
		private ComplexDataSourceControl m_control;
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public ComplexDataSourceWizardPage(ComplexDataSourceWizard owner, Report report, bool canBack) : base(report, WizardPageName)
		{
			m_owner = owner;
			m_canBack = canBack;
		}

		/// <summary>
		/// Gets whether the page's control if visible or not.
		/// </summary>
		public override Control Control
		{
			get { return m_control; }
		}

		/// <summary>
		/// Applies new data.
		/// </summary>
		/// <param name="page">The calling page.</param>
		/// <param name="action">Its an enum that define the concrete actions e.g. move forward.</param>
		public override void ApplyChanges(IWizardPage page, WizardAction action)
		{
			// Nothing is written while the user moves between pages; the model changes only on
			// Finish.
			if(action != WizardAction.Finished)
				return;

			ComplexDataSource ds = m_owner.GroupDataSource;
			if(ds != null)
			{
				// Editing an existing source runs in its own undo transaction, so the column
				// change can be undone as one named step.
				object transactionSequence = m_report.UndoPolicy.BeginTransactionSequence(StringUtilities.Format(Strings.ComplexDataSourceChanged, m_owner.GroupDataSource.Name));
				try
				{
					// Any exception here is swallowed after the rollback, so a failed assignment
					// leaves the source unchanged and reports nothing to the caller.
					ds.Columns = m_control.Columns;

					if (m_report.UndoPolicy.CanUndo())
						m_report.UndoPolicy.CommitTransactionSequence(transactionSequence);
				}
				catch
				{
					if (m_report.UndoPolicy.CanUndo())
						m_report.UndoPolicy.RollbackTransactionSequence(transactionSequence);
				}
			}
			else
			{
				// A new source is stored on the owner wizard first, then added to the report, and
				// is not wrapped in an undo transaction.
				m_owner.GroupDataSource = new ComplexDataSource(m_owner.DataSourceName) { Columns = m_control.Columns };
				m_report.DataSources.Add(m_owner.GroupDataSource);
			}

		}

		/// <summary>
		/// Gets whether the controls are valid for the "Next" page or not.
		/// </summary>
		/// <param name="action">The wizard action.</param>
		/// <returns>true if valid, else false.</returns>
		public override bool Verify(WizardAction action)
		{
			return m_control.Verify(true);
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
			// An existing source's columns seed the control; a new source starts from an empty
			// array rather than null.
			m_control = new ComplexDataSourceControl()
							{
								Report		= m_report,
								Context		= m_report.GetService(typeof(IObjectProvider)),
								Columns		= m_owner.GroupDataSource != null ? m_owner.GroupDataSource.Columns : new ColumnSettings[0]
							};

			m_control.DataChanged += new EventHandler(OnDataChanged);
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public override void Dispose()
		{
			// Dispose assumes Initialize has already run, since m_control is created only there.
			m_control.DataChanged -= new EventHandler(OnDataChanged);
		}

		/// <summary>
		/// Gets the buttons state.
		/// </summary>
		/// <returns></returns>
		protected override WizardBase.ButtonsState GetButtonState()
		{
			WizardBase.ButtonStateEnum nextOld	= WizardBase.ButtonStateEnum.Disabled;
			WizardBase.ButtonStateEnum nextNew	= WizardBase.ButtonStateEnum.Disabled;
			WizardBase.ButtonStateEnum backOld	= WizardBase.ButtonStateEnum.Disabled;
			WizardBase.ButtonStateEnum backNew	= WizardBase.ButtonStateEnum.Enabled;
			// The ...Old values are the inverse of the resulting state: Next counts as disabled
			// when the columns fail a silent check, and Back when m_canBack is false.
			if(m_control.Verify(false) == false)
				nextOld = WizardBase.ButtonStateEnum.Enabled;

			if (m_canBack == false)
				backOld = WizardBase.ButtonStateEnum.Enabled;

			return new WizardBase.ButtonsState(backOld, backNew, nextOld, nextNew);
		}

		/// <summary>
		/// Events handler.
		/// </summary>
		private void OnDataChanged(object sender, EventArgs e)
		{
			OnSetDirtyEvent();
		}
	}
}
