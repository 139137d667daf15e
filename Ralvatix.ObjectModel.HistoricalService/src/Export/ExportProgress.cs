/*
 * Shows an export progress window on the main frame's UI thread and forwards progress updates to
 * it from worker threads. The constructor only queues creation of the form, so updates that arrive
 * before the form exists are dropped. The lock guards the form reference and the stop flag
 * together. This lets a StopProgress call that runs before the queued creation still close the
 * form once it appears.
 */
using System;
using Ralvatix.InterfaceProvider;
using Ralvatix.Tools;

namespace Ralvatix.ObjectModel.HistoricalService.Export
{
    internal sealed class ExportProgress
    {
        private ExportProgressForm m_form;
        private bool m_isStopped;
        private readonly object m_sync = new object();

        public ExportProgress(ExportState state)
        {
            Shell.Instance.MainFrame.BeginInvoke((SimpleAction) delegate
            {
                var form = new ExportProgressForm(state);
                form.Show(Shell.Instance.MainFrame);
                bool isStopped;
                lock (m_sync)
                {
                    isStopped = m_isStopped;
                    // If StopProgress ran first, the new form is never published and is closed
                    // right away instead.
                    if(!isStopped)
                        m_form = form;
                }
                if (isStopped)
                {
                    if(!form.IsDisposed)
                        form.Close();
                }
            });
        }


        private ExportProgressForm Form
        {
            get { lock (m_sync) return m_form; }
        }


        public void SetOperationName(string name, int maxSteps)
        {
            // A null form means the window is not created yet or has been stopped, and the update
            // is silently dropped.
            ExportProgressForm form = Form;
            if (form == null)
                return;
            form.BeginInvoke((SimpleAction) (()=>form.SetOperationName(name, maxSteps)));
        }

        public void CorrectSteps(int maxSteps)
        {
            ExportProgressForm form = Form;
            if (form == null)
                return;
            form.BeginInvoke((SimpleAction) (() => form.CorrectSteps(maxSteps)));
        }

        public void Progress(int steps)
        {
            ExportProgressForm form = Form;
            if (form == null)
                return;
            form.BeginInvoke((SimpleAction) (() => form.Progress(steps)));
        }

        public void StopProgress()
        {
            ExportProgressForm form;
            lock (m_sync)
            {
                form = m_form;
                // Clearing the field turns later updates into no-ops. Setting the flag tells a
                // still-pending constructor delegate to close its form.
                m_form = null;
                m_isStopped = true;
            }
            if (form == null)
                return;
            form.BeginInvoke((SimpleAction) (() =>
            {
                if (!form.IsDisposed)
                    form.Close();
            }));
        }
    }
}
