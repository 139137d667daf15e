using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.CancelableOperations
{
	/// <summary>
	/// Dialog with progress state and cancel button.  Runs operation in background and shows progress.
	/// </summary>
	public partial class OperationProgressDialog : Form
	{
		#region Public Constructors

		/// <summary>
		/// Creates progress dialog to run operation within.
		/// </summary>
		/// <param name="operation">Operation to run.</param>
		/// <param name="caption">Caption for dialog.</param>
		public OperationProgressDialog(Action<OperationProgress> operation, string caption) :
			this(operation, caption, 0)
		{
		}

		/// <summary>
		/// Creates progress dialog to run operation within.
		/// </summary>
		/// <param name="operation">Operation to run.</param>
		/// <param name="caption">Caption for dialog.</param>
		/// <param name="steps">Number of steps measuring progress.</param>
		public OperationProgressDialog(Action<OperationProgress> operation, string caption, int steps)
		{
			Constraints.ParameterNotNull(operation, "operation");
			m_operation= operation;
			m_operationProgress= new OperationProgress(caption, steps);
			m_operationProgress.StepsChanged+= UpdateOperationState;
			m_operationProgress.StepChanged+= UpdateOperationState;
			m_operationProgress.CancelChanged+= OnOperationCancelChanged;
			// Subscribed before the form exists; these events may be raised on the worker thread,
			// so both handlers hand off to the UI thread rather than touching controls.
			InitializeComponent();
			if (!StringUtilities.IsEmpty(caption)) {
				Text= caption;
			}
			m_pictureBox.Image= SystemIcons.Information.ToBitmap();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Reflects the underlying operation's request to cancel operation.
		/// </summary>
		public bool Cancel => m_operationProgress.Cancel;

		/// <summary>
		/// Error occurred in operation running in background.
		/// </summary>
		public Exception Error { get; private set; }

		#endregion

		#region Private Methods

		/// <summary>
		/// On load start background task.
		/// </summary>
		/// <param name="sender"><see cref="control"/></param>
		/// <param name="e">reserved</param>
		private void OnLoad(object sender, EventArgs e)
		{
			// Started on Load so the window handle exists before any ReportProgress or BeginInvoke
			// call needs to reach the UI thread.
			m_backgroundWorker.RunWorkerAsync();
		}

		/// <summary>
		/// On progress timer tick, update progress bar and label.
		/// </summary>
		/// <param name="sender"><see cref="control"/></param>
		/// <param name="e">reserved</param>
		private void OnProgressTimerTick(object sender, EventArgs e)
		{
			// Once a cancel has been requested, the button stays disabled so the user can't be
			// asked to confirm a second time.
			if (m_operationProgress.Cancel) {
				m_cancel.Enabled= false;
			}
			// Steps of 0 keep the indeterminate marquee. The first nonzero Steps switches the bar
			// to continuous, and the maximum follows Steps whenever it changes afterwards.
			if (m_operationProgress.Steps != 0) {
				m_progressBar.Maximum= m_operationProgress.Steps;
				m_progressBar.Style= ProgressBarStyle.Continuous;
			}
			// ProgressBar.Value only accepts values between Minimum and Maximum, so Step must stay
			// within 0..Steps.
			m_progressBar.Value=
				m_progressBar.Step= m_operationProgress.Step;
			if (!StringUtilities.IsEmpty(m_operationProgress.StepDescription)) {
				m_stepLabel.Text= m_operationProgress.StepDescription;
			}
		}

		/// <summary>
		/// Start operation running in background thread.
		/// </summary>
		/// <param name="sender"><see cref="BackgroundWorker"/></param>
		/// <param name="e">reserved</param>
		private void OnDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			m_operation(m_operationProgress);
		}

		/// <summary>
		/// Update progress bar and label.
		/// </summary>
		/// <param name="sender"><see cref="control"/></param>
		/// <param name="e">reserved</param>
		private void OnProgressChanged(
			object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			// Restarting delays the refresh until 300 ms after the latest report, so a burst of
			// reports causes one repaint instead of many.
			m_progressTimer.Stop();
			m_progressTimer.Start();
		}

		/// <summary>
		/// Hide progress on completion of operation.
		/// </summary>
		/// <param name="sender"><see cref="control"/></param>
		/// <param name="e">reserved</param>
		private void OnRunWorkerCompleted(
			object sender,
			System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// Exceptions thrown by the operation end up here instead of propagating, so callers
			// read Error after ShowDialog returns.
			Error= e.Error;
			// A Cancel result means closing was already confirmed by the user, so Close is only
			// called when no result has been set.
			if (DialogResult == DialogResult.None) {
				Close();
			}
		}

		/// <summary>
		/// Report progress update.
		/// </summary>
		/// <param name="sender"><see cref="control"/></param>
		/// <param name="e">reserved</param>
		private void UpdateOperationState(object sender, EventArgs e)
		{
			// ReportProgress raises ProgressChanged on the UI thread, which is why this handler
			// can be called from the worker.
			m_backgroundWorker.ReportProgress(m_operationProgress.Step);
		}

		/// <summary>
		/// Handle cancel request from underlying operation's delegate.
		/// </summary>
		/// <param name="sender"><see cref="control"/></param>
		/// <param name="e">reserved</param>
		private void OnOperationCancelChanged(object sender, EventArgs e)
		{
			// CancelChanged can come from the worker thread, so the refresh is posted to the UI
			// thread.
			BeginInvoke(
				new SimpleAction(
					delegate {
						OnProgressTimerTick(
							this, EventArgs.Empty);
					}));
		}

		/// <summary>
		/// Confirm operation, if necessary.
		/// </summary>
		/// <param name="sender"><see cref="control"/></param>
		/// <param name="e"><see cref="FormClosingEventArgs "/></param>
		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			if (m_backgroundWorker.IsBusy) {
				if (CancelOperationQuestionYes()) {
					// Only the flag is set; the form closes without waiting for the operation to
					// notice it.
					m_operationProgress.Cancel= true;
				}
				else {
					// The message box is modal, so the worker may have finished while it was open.
					// Blocking the close then would leave the dialog open for good.
					if (m_backgroundWorker.IsBusy) {
						// Clearing the result stops ShowDialog from returning and lets completion
						// close the dialog later.
						DialogResult= DialogResult.None;
						e.Cancel= true;
					}
				}
			}
		}

		/// <summary>
		/// Ask a direct question about cancelling
		/// </summary>
		/// <returns></returns>
		private bool CancelOperationQuestionYes()
		{
			return MessageBox.Show(
				!StringUtilities.IsEmpty(m_operationProgress.Caption) ?
				StringUtilities.FormatString(
					Strings.CancelOperationQuestion, m_operationProgress.Caption) :
				Strings.CancelOperationWithoutCaptionQuestion,
				HostConfiguration.Instance.Name, MessageBoxButtons.YesNo,
				MessageBoxIcon.Question) == DialogResult.Yes;
		}
		#endregion

		#region Private Data Members

		private readonly Action<OperationProgress> m_operation;
		private readonly OperationProgress m_operationProgress;

		#endregion
	}
}
