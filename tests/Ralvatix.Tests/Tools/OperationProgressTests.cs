/*
 * Runs three operations through WaitAsyncOperationWithDialog on a UI thread. One takes a step and
 * returns true, one throws and has its exception rethrown to the caller with its message, and one
 * loops until cancelled. For the last, a WinForms timer on the same thread finds the topmost
 * visible form and clicks the progress dialog's cancel once. It then answers the message boxes
 * that follow, so the call returns false.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.Tools.CancelableOperations;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Progress: an operation run behind the progress dialog ends with true, its error comes back to
    // the caller, and Cancel (confirmed) stops it and gives false.
    public class OperationProgressTests
    {
        [Fact]
        public void OperationEndsOrFailsOrIsCancelledFromTheDialog()
        {
            UiThread.Run(delegate
            {
                int steps = 0;
                // steps shows that the body ran exactly once before the call returned.
                Action<OperationProgress> done = progress => { progress.BeginStep("step"); steps++; };
                Assert.True(done.WaitAsyncOperationWithDialog("Export", null));
                Assert.Equal(1, steps);

                Action<OperationProgress> failing = progress => { throw new InvalidOperationException("no disk"); };
                // The exception thrown inside the operation arrives at the caller with the same
                // type and message.
                Assert.Equal("no disk", Assert.Throws<InvalidOperationException>(() => failing.WaitAsyncOperationWithDialog("Export", null)).Message);

                bool stopped = false;
                Action<OperationProgress> endless = progress =>
                {
                    // Polls Cancel every 20 ms; stopped is set only once the body has seen it.
                    while (!progress.Cancel)
                        Thread.Sleep(20);
                    stopped = true;
                };
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                bool cancelled = false;
                timer.Tick += delegate
                {
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
                    // cancelled keeps the cancel click to one, even while the dialog stays open
                    // behind the confirmation.
                    if (top is OperationProgressDialog && !cancelled)
                    {
                        cancelled = true;
                        top.BeginInvoke((Action)((Button)top.Controls.Find("m_cancel", true)[0]).PerformClick);
                    }
                    else if (top != null && top.GetType().Name == "MessageBoxForm")
                    {
                        // "Cancel the operation?" Yes, then "cancelled by the user" OK.
                        Button answer = top.Controls.OfType<Button>().First(button => button.Text == "Yes" || button.Text == "OK");
                        top.BeginInvoke((Action)answer.PerformClick);
                    }
                };
                timer.Start();
                Assert.False(endless.WaitAsyncOperationWithDialog("Export", null));
                timer.Stop();
                // Waits up to 100 × 20 ms, about 2 s, for the body to notice Cancel and set
                // stopped.
                for (int i = 0; i < 100 && !stopped; i++)
                    Thread.Sleep(20);
                Assert.True(stopped);
            });
        }
    }
}
