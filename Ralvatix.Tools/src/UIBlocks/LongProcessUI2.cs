/*
 * Runs a delegate on a thread-pool thread through the delegate's BeginInvoke. Meanwhile the
 * calling UI thread polls every 100 ms, keeping a LongProcessForm painted and pumping messages
 * until the worker reports completion. LongProcessUI2 runs a void delegate, and LongProcessUI3
 * returns the delegate's result. An exception from the delegate is caught on the worker, stored,
 * and thrown again from Execute on the caller's thread after EndInvoke. When UI is enabled, the
 * form is created on the first poll and the window active at construction is disabled; Dispose
 * re-enables and activates that window, closes the form and restores the cursor.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.UIBlocks
{
	public class LongProcessUI2 : DisposableType
	{
		public delegate void ProcessDelegate();
		private delegate void InternalDelegate();
		private readonly string m_operationName;

		private readonly ProcessDelegate m_processDelegate;
		private readonly Form m_lastActiveForm;

		private bool m_complete;
		private LongProcessForm m_form;

		private Exception m_exception;

		#region Constructor/Destructor/Dispose

		public LongProcessUI2(ProcessDelegate processDelegate) : this(string.Empty, processDelegate)
		{ }

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				if (m_form != null)
					m_form.Owner = null;

				if (m_lastActiveForm != null)
				{
					m_lastActiveForm.Enabled = true;
					m_lastActiveForm.Activate();
				}

				if (m_form != null)
				{
					m_form.Close();
					m_form.Dispose();
					m_form = null;
				}

				if (HostConfiguration.Instance.IsUIEnabled)
					Cursor.Current = Cursors.Default;
			}
		}

		public LongProcessUI2(string operationName, ProcessDelegate processDelegate)
		{
			m_operationName = operationName;
			m_processDelegate = processDelegate;

			m_lastActiveForm = Form.ActiveForm;
			
			Cursor.Current = Cursors.WaitCursor;
		}

		#endregion

		#region Execute
		public void Execute()
		{
			// A second call after completion returns at once without running the delegate again.
			if (m_complete)
				return;

			var del = new InternalDelegate(DoExecute);
			var ar = del.BeginInvoke(null, null);

			// DoExecute sets m_complete on the worker thread. The loop sleeps before checking, so
			// a delegate that finishes during the first sleep still causes the form to be created
			// once.
			while (!m_complete)
			{
				Thread.Sleep(100);

				CheckAndCreateForm();

				if (m_form != null)
				{
					m_form.Update();
					Application.DoEvents();
				}
			}

			del.EndInvoke(ar);

			if (m_exception != null)
				throw m_exception;
		}

		#endregion

		#region Execute's Helper Methods
		private void CheckAndCreateForm()
		{
			if (HostConfiguration.Instance.IsUIEnabled)
			{
				if (m_form == null)
				{
					if (m_lastActiveForm != null)
						m_lastActiveForm.Enabled = false;

					m_form = new LongProcessForm(m_operationName)
					{
						Owner = m_lastActiveForm
					};

					m_form.Show();
				}
			}
		}

		private void DoExecute()
		{
			try
			{
				m_processDelegate?.Invoke();
			}
			catch (Exception e)
			{
				m_exception = e;
			}

			// This is set after the catch, so completion is signalled on both success and failure.
			m_complete = true;
		}

		#endregion
	}

	public class LongProcessUI3<TResultType> : DisposableType
	{
		public delegate TResultType ProcessDelegate();
		private delegate TResultType InternalDelegate();
		private readonly string m_operationName;

		private readonly ProcessDelegate m_processDelegate;
		private readonly Form m_lastActiveForm;

		private bool m_complete;
		private LongProcessForm m_form;

		private Exception m_exception;
		private TResultType m_okValue;
		private TResultType m_failedValue;
		#region Constructor/Destructor/Dispose

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				if (m_form != null)
					m_form.Owner = null;

				if (m_lastActiveForm != null)
				{
					m_lastActiveForm.Enabled = true;
					m_lastActiveForm.Activate();
				}

				if (m_form != null)
				{
					m_form.Close();
					m_form.Dispose();
					m_form = null;
				}

				if (HostConfiguration.Instance.IsUIEnabled)
					Cursor.Current = Cursors.Default;
			}
		}

		public LongProcessUI3(string operationName, ProcessDelegate processDelegate, TResultType OkValue, TResultType FailedValue)
		{
			m_operationName = operationName;
			m_processDelegate = processDelegate;

			m_lastActiveForm = Form.ActiveForm;
			
			Cursor.Current = Cursors.WaitCursor;
			m_okValue = OkValue;
			m_failedValue = FailedValue;
		}

		#endregion

		#region Execute
		public TResultType Execute()
		{
			// After completion, a repeat call returns the OK value, not the earlier result.
			if (m_complete)
				return m_okValue;

			var del = new InternalDelegate(DoExecute);
			var ar = del.BeginInvoke(null, null);

			while (!m_complete)
			{
				Thread.Sleep(100);

				CheckAndCreateForm();

				if (m_form != null)
				{
					m_form.Update();
					Application.DoEvents();
				}
			}

			// EndInvoke yields the value DoExecute returned: the delegate's result, or
			// m_failedValue if it threw.
			var rc = del.EndInvoke(ar);

			if (m_exception != null)
			{
				rc = m_failedValue;
				throw m_exception;
			}

			return rc;
		}

		#endregion

		#region Execute's Helper Methods
		private void CheckAndCreateForm()
		{
			if (HostConfiguration.Instance.IsUIEnabled)
			{
				if (m_form == null)
				{
					if (m_lastActiveForm != null)
						m_lastActiveForm.Enabled = false;

					m_form = new LongProcessForm(m_operationName)
					{
						Owner = m_lastActiveForm
					};

					m_form.Show();
				}
			}
		}

		private TResultType DoExecute()
		{
			// Starting from m_okValue means a null delegate yields the OK value.
			var rc = m_okValue;
			try
			{
				if (m_processDelegate != null)
					rc = m_processDelegate();
			}
			catch (Exception e)
			{
				m_exception = e;
				// Completion is flagged here as well, because the early return skips the
				// assignment below.
				m_complete = true;
				return m_failedValue;
			}

			m_complete = true;

			return rc;
		}

		#endregion
	}


}
