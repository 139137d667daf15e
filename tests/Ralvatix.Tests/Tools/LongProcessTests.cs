/*
 * Drives LongProcessUI on a UI thread inside a host started in its own domain. It reads the
 * progress window's controls by field name and records facts that the tests compare. Run opens a
 * five-step progress, reads the window after the second step, clicks Cancel, and lets the loop
 * stop at its next IsCancelled check. RunNested checks that an inner progress leaves the window
 * with the outer one's steps. Both set IsUIEnabled to true after the host starts and before any
 * progress opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Progress: LongProcessUI as its callers (011, 019, 025, 035, 037) use it: the progress window
    // shows the steps, and its Cancel button stops a loop that checks LongProcessUIStateRegistrator.IsCancelled.
    [Collection("Ralvatix.Tools.Host")]
    public class LongProcessTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance, created by the constructor and removed with its
        /// contents by Dispose.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "longprocess-" + Guid.NewGuid().ToString("N"));

        public LongProcessTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void StepsShowInTheProgressWindow_CancelStopsTheLoopAndIsClearedAfter()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<LongProcessRunner>(runner => runner.Run(folder));

            // The window fact is the title, the current step, bar value/maximum and cancel
            // visibility, taken after two of the five steps.
            Assert.Equal("Import:Item1:2/5:True", facts["window"]);
            // The step at index 2 still runs and counts after the click; then IsCancelled stops
            // the loop before a fourth.
            Assert.Equal("3", facts["stepsDone"]);
            // After the using block the window is disposed, IsCancelled is back to false and
            // LongProcessCompleted has fired.
            Assert.Equal("True:False:True", facts["after"]);
        }

        // A nested progress (a check inside an import) hands the static steps back to the outer one when it ends.
        [Fact]
        public void OuterProgressKeepsItsStepsAfterANestedOne()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<LongProcessRunner>(runner => runner.RunNested(folder));

            // The outer progress of 4 reaches 2 from Item0 and Item1; the inner one-step Check
            // does not count toward it, and the label shows Item1.
            Assert.Equal("Item1:2/4:True", facts["outer"]);
        }
    }

    public class LongProcessRunner : HostRunner
    {
        public string[] Run(string folder)
        {
            StartHost(folder, "LongProcess", "Ralvatix.Tools");
            HostConfiguration.Instance.IsUIEnabled = true;
            UiThread.Run(delegate
            {
                bool completed = false;
                // The handler only sets a local, which is read after the using block ends.
                LongProcessUI.LongProcessCompleted += delegate { completed = true; };
                LongProcessForm form = null;
                int done = 0;
                // Disposing ends the progress; the after fact shows the window disposed and
                // LongProcessCompleted raised.
                using (new LongProcessUI(5, "Import", false))
                {
                    // IsCancelled is checked before each step, so a cancel takes effect only
                    // between steps.
                    for (int i = 0; i < 5 && !LongProcessUIStateRegistrator.IsCancelled; i++)
                    {
                        LongProcessUI.DoStep("Item" + i, false, true);
                        done++;
                        if (i == 1)
                        {
                            // Single also asserts that exactly one progress window is open.
                            form = Application.OpenForms.OfType<LongProcessForm>().Single();
                            var bar = ModalDriver.Field<ProgressBar>(form, "m_progressBar");
                            var cancel = ModalDriver.Field<Button>(form, "cancelButton");
                            Fact("window", form.Text + ":" + ModalDriver.Field<Label>(form, "m_operationLabel").Text + ":" + bar.Value + "/" + bar.Maximum + ":" + cancel.Visible);
                            // Clicked from the message loop, which the next step pumps.
                            ModalDriver.Click(cancel);
                        }
                    }
                }
                Fact("stepsDone", done);
                // form is always set, because i == 1 runs before cancel can stop the loop.
                Fact("after", form.IsDisposed + ":" + LongProcessUIStateRegistrator.IsCancelled + ":" + completed);
            });
            return Facts;
        }

        public string[] RunNested(string folder)
        {
            StartHost(folder, "LongProcess", "Ralvatix.Tools");
            HostConfiguration.Instance.IsUIEnabled = true;
            UiThread.Run(delegate
            {
                using (new LongProcessUI(4, "Import", false))
                {
                    LongProcessUI.DoStep("Item0", true);
                    // The inner progress is disposed right after its one step, before the outer
                    // one takes its next.
                    using (new LongProcessUI(1, "Check", false))
                        LongProcessUI.DoStep("Rule", false);
                    LongProcessUI.DoStep("Item1", true);
                    LongProcessForm form = Application.OpenForms.OfType<LongProcessForm>().Single();
                    var bar = ModalDriver.Field<ProgressBar>(form, "m_progressBar");
                    Fact("outer", ModalDriver.Field<Label>(form, "m_operationLabel").Text + ":" + bar.Value + "/" + bar.Maximum + ":" + LongProcessUI.IsRunAndVisible);
                }
            });
            return Facts;
        }
    }
}
