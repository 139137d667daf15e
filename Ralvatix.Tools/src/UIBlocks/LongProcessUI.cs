/*
 * Keeps a stack of nested progress scopes, and the innermost live instance receives the static
 * DoStep/DoSteps calls made from inside long operations. Each instance records the window that was
 * active at construction and shows a wait cursor. It creates its LongProcessForm only on the first
 * step or Update and disables the owner window while that form is up. Disposing re-enables and
 * activates that window or the registered main window, disposes the form, restores the cursor,
 * raises LongProcessCompleted and falls back to the previous instance. When UI is disabled, no
 * form is created but steps are still counted.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.HostFramework;

namespace Ralvatix.Tools.UIBlocks
{
	public class LongProcessUI : DisposableType
	{
		public static event EventHandler LongProcessCompleted;

		private readonly int m_steps = -1;
		private int m_currentSteps;
		private readonly string m_operationName = string.Empty;

		private readonly Form m_lastActiveForm;
		/// <summary>
		/// Fallback owner, used when no form was active at construction; it is set through
		/// RegisterMainWindow.
		/// </summary>
		private static Form MainWindow;

		private LongProcessForm m_form;
	    private bool m_showalways;
	    private readonly LongProcessUI m_previousInstance;

	    public LongProcessUI() : this(-1, string.Empty)
		{
		}

	    public LongProcessUI(int steps) : this(steps, string.Empty)
		{ }

		public LongProcessUI(string operationName) : this(-1, operationName)
		{ }

		public LongProcessUI(int steps, string operationName)
            : this(steps, operationName, false)
		{ }

        public LongProcessUI(string operationName, bool showform) : this(-1, operationName, showform)
        { }

        public LongProcessUI(int steps, string operationName, bool showform)
		{
		    // Only the innermost live instance receives the static DoStep calls;
		    // constructing a nested one replaces it until that one is disposed.
		    m_previousInstance = s_instance;
		    s_instance = this;
			if (HostConfiguration.Instance.IsUIEnabled)
			{
				m_steps = steps;
                m_showalways = showform;
				m_operationName = operationName;

				m_lastActiveForm = Form.ActiveForm;

				Cursor.Current = Cursors.WaitCursor;
			}
		}

        public static void RegisterMainWindow(Form mainWindow)
		{
			MainWindow = mainWindow;
		}

		~LongProcessUI()
		{
		}

		public static void DoStep()
		{
			DoStep(string.Empty);
		}

		public static void DoSteps(int count)
		{
			DoSteps(count, string.Empty);
		}

		public static void DoStep(string stepName)
		{
			DoSteps(1, stepName);
		}

		public static void DoSteps(int count, string stepName)
		{
			var ui = s_instance;
			// A call made while no instance is live is silently dropped.
			ui?.DoProcessSteps(count, stepName, false, false);
		}

        public static void DoStep(string stepName, bool showform)
        {
            DoStep(stepName, showform, false);
        }

        public static void DoSteps(int count, string stepName, bool showform)
        {
            DoSteps(count, stepName, showform, false);
        }

        public static void DoStep(string stepName, bool showform, bool allowCancel)
        {
            DoSteps(1, stepName, showform, allowCancel);
        }

        public static void DoSteps(int count, string stepName, bool showform, bool allowCancel)
        {
            var ui = s_instance;
            ui?.DoProcessSteps(count, stepName, showform, allowCancel);
        }

        public static void UpdateSteps()
        {
            var ui = s_instance;
            ui?.Update();
        }

		public void DoProcessStep()
		{
			DoProcessStep(string.Empty, false, false);
		}

		public void DoProcessSteps(int count)
		{
			DoProcessSteps(count, string.Empty, false, false);
		}

        public void DoProcessStep(string stepName, bool showform, bool allowCancel)
		{
            DoProcessSteps(1, stepName, showform, allowCancel);
		}

        public void DoProcessSteps(int count, string stepName, bool showform, bool allowCancel)
        {
            // showform can only switch m_showalways on, never off, and IsRunAndVisible reads it.
            if (showform)
                m_showalways = true;

            CheckAndCreateForm(allowCancel);

            if (m_form != null)
                m_form.DoSteps(count, stepName);

            // Steps are counted even before a form exists, so a form created later starts with
            // only the remaining steps.
            m_currentSteps += count;
        }

		public void Update()
		{
		    CheckAndCreateForm();

		    if (m_form != null)
		        m_form.Update();
		}


        private static LongProcessUI s_instance;

        protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (disposing)
			{
				if (m_form != null)
					m_form.Owner = null;

		        var activeForm = m_lastActiveForm ?? MainWindow;

				if (activeForm != null)
				{
					activeForm.Enabled = true;
					activeForm.Activate();
				}

				if (m_form != null)
				{
					m_form.Dispose();
					m_form = null;
				}

				if (HostConfiguration.Instance.IsUIEnabled)
				{
					Cursor.Current = Cursors.Default;
				}

				// The sender is s_instance, which is still this instance when it is the innermost
				// one, because the stack is popped only afterwards.
				if (LongProcessCompleted != null)
					LongProcessCompleted(s_instance, EventArgs.Empty);

				// The stack is popped only when this is the innermost instance; disposing an outer
				// scope first leaves s_instance on the inner one.
				if (s_instance == this)
					s_instance = m_previousInstance;
			}
		}

        public static bool IsRunAndVisible
        {
            get
            {
                return s_instance != null && s_instance.m_showalways;
            }
        }

        private void CheckAndCreateForm(bool allowCancel)
        {
            if (HostConfiguration.Instance.IsUIEnabled)
            {
                if (m_form == null)
                {
                    var activeForm = m_lastActiveForm ?? MainWindow;

                    // The owner is disabled while the progress form is shown, and Dispose enables
                    // it again.
                    if (activeForm != null)
                        activeForm.Enabled = false;

                    // With m_steps 10 and 4 steps already counted, the form gets 6 steps. The
                    // default of -1, or 10 of 10 already done, gives zero or less, which selects
                    // the form's timer mode.
                    m_form = new LongProcessForm(m_steps - m_currentSteps, m_operationName, allowCancel)
                    {
                        Owner = activeForm
                    };

                    m_form.Show();
                }
            }
        }

        private void CheckAndCreateForm()
        {
            CheckAndCreateForm(false);
        }
	}
}
