/*
 * Drives the password dialog from inside its own modal loop. A WinForms timer, started before
 * ShowDialog, ticks every 100 ms and steps through three states. First it types two different
 * passwords and clicks OK. Then it notes the caption of the message box that appears and dismisses
 * it. Last, it corrects the confirmation and clicks OK again, after which ShowDialog returns and
 * the asserts run.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.Security.Design;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // The password dialog of the users editor: a confirmation that differs is refused with a warning and the
    // dialog stays; the same password twice closes it with OK and gives the password back.
    public class PasswordDialogTests
    {
        [Fact]
        public void MismatchedConfirmationIsRefused_MatchingOneIsReturned()
        {
            UiThread.Run(delegate
            {
                using (var dialog = new InputPasswordDialog())
                using (var timer = new Timer { Interval = 100 })
                {
                    int step = 0;
                    string warning = null;
                    timer.Tick += delegate
                    {
                        // The last visible form in OpenForms stands for the topmost one: the
                        // dialog itself, or the message box shown over it.
                        Form top = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
                        // Requiring the dialog on top keeps the step from running before the
                        // dialog is shown.
                        if (step == 0 && top == dialog)
                        {
                            step = 1;
                            dialog.Controls.Find("m_tbPassword", true)[0].Text = "pump-7";
                            dialog.Controls.Find("m_tbConfirmPassword", true)[0].Text = "pump-8";
                            // The click is posted rather than performed here, so this tick handler
                            // returns before the warning opens a nested modal loop.
                            dialog.BeginInvoke((Action)((Button)dialog.Controls.Find("m_btnOk", true)[0]).PerformClick);
                        }
                        else if (step == 1 && top != null && top.GetType().Name == "MessageBoxForm")
                        {
                            step = 2;
                            warning = top.Text;
                            // Clicking the message box's first button closes it and gives control
                            // back to the dialog for the next step.
                            top.BeginInvoke((Action)top.Controls.OfType<Button>().First().PerformClick);
                        }
                        else if (step == 2 && top == dialog)
                        {
                            step = 3;
                            dialog.Controls.Find("m_tbConfirmPassword", true)[0].Text = "pump-7";
                            dialog.BeginInvoke((Action)((Button)dialog.Controls.Find("m_btnOk", true)[0]).PerformClick);
                        }
                    };
                    timer.Start();
                    // ShowDialog returns only after the step-2 click closes the dialog with OK.
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                    Assert.Equal("Warning", warning);
                    Assert.Equal("pump-7", dialog.Password);
                }
            });
        }
    }
}
