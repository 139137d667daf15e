/*
 * Checks that the options dialog's log page saves a folder and size on OK and that Cancel drops an
 * edit. The test compiles a small program that calls OptionsRunner.Main, copies the test
 * assembly's config next to it, runs it, and splits its console output into name=value lines.
 * OptionsRunner starts a host and opens the dialog twice through ShowAndAnswer, whose timer edits
 * and confirms it. It then reads the saved settings back through GlobalConfiguration and Log.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // The options dialog with the log page that Ralvatix.Tools' initializer registers. It runs in a process of
    // its own: Mono fails to unload an AppDomain that has shown these dialogs.
    public class OptionsDialogTests
    {
        [Fact]
        public void LogPageEditedAndSavedWithOkIsReadByLogCreate()
        {
            string folder = Path.Combine(Path.GetTempPath(), "options" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // bin is the test assembly's folder: the compiled program references the assembly
                // there, and Run receives the folder too.
                string bin = Path.GetDirectoryName(typeof(OptionsRunner).Assembly.Location);
                string exe = ChildProgram.Compile(folder, "class P { [System.STAThread] static void Main(string[] a) { Ralvatix.Tests.Tools.OptionsRunner.Main(a[0]); } }",
                    Path.Combine(bin, "Ralvatix.Tests.dll"));
                // The child reads its settings from the file named after it plus .config, so the
                // test assembly's config is copied to that name.
                File.Copy(Path.Combine(bin, "Ralvatix.Tests.dll.config"), exe + ".config");
                string logs = Path.Combine(folder, "logs");

                // The folder is quoted so that a path with spaces stays one argument; empty lines
                // are dropped.
                string[] facts = ChildProgram.Run(exe, "\"" + folder + "\"", bin).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

                // The 2048 KB set in the dialog reads back as 2097152, that is 2048 × 1024, and
                // afterCancel shows that the 4096 edit was not kept.
                Assert.Equal(new[] { "init=True", "page=Debug", "saved=True", "folder=" + logs, "size=2097152", "afterCancel=2097152" }, facts);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }

    public class OptionsRunner : HostRunner
    {
        public static void Main(string folder)
        {
            Console.WriteLine("init=" + StartHost(folder, "Options", "Ralvatix.Tools"));
            string logs = Path.Combine(folder, "logs");
            ShowAndAnswer(dialog =>
            {
                // The log page: a folder and 2048 KB, then OK and "Save the changes?" Yes.
                Console.WriteLine("page=" + (dialog.Controls.Find("m_logFolderText", true).Length == 1 ? "Debug" : "none"));
                dialog.Controls.Find("m_logFolderText", true)[0].Text = logs;
                ((NumericUpDown)dialog.Controls.Find("m_maxLogFileSizeUpDown", true)[0]).Value = 2048;
            }, "m_OKButton");

            GlobalConfiguration.ResetChanges();
            var item = (LogGlobalConfigurationItem)GlobalConfiguration.GetItem(typeof(LogGlobalConfigurationItem));
            // saved is True when the configuration item holds the folder that was typed in.
            Console.WriteLine("saved=" + (item.LogFileFolder == logs));
            // Log.Create takes up the saved settings, so LogFileFolder then reports the logs
            // folder.
            Log.Create();
            Console.WriteLine("folder=" + Log.LogFileFolder);
            Console.WriteLine("size=" + item.MaxLogFileSize);

            // Cancel drops an edit: the saved size stays.
            ShowAndAnswer(dialog => ((NumericUpDown)dialog.Controls.Find("m_maxLogFileSizeUpDown", true)[0]).Value = 4096, "m_cancelButton");
            // An item made fresh by Create reads the stored size, still 2097152.
            Console.WriteLine("afterCancel=" + LogGlobalConfigurationItem.Create().MaxLogFileSize);
        }

        // Opens the options dialog as the hosts' "Options" command does; once it shows, edits it and presses the button.
        private static void ShowAndAnswer(Action<Form> edit, string button)
        {
            // edited limits the edit and the button press to the first tick; later ticks only
            // answer a message box with Yes.
            bool edited = false;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
                    if (!edited && top != null)
                    {
                        edited = true;
                        edit(top);
                        // BeginInvoke runs the click after the tick returns, from the dialog's own
                        // message loop.
                        top.BeginInvoke((Action)((Button)top.Controls.Find(button, true)[0]).PerformClick);
                    }
                    else if (edited && top != null && top.GetType().Name == "MessageBoxForm")
                    {
                        Button yes = top.Controls.OfType<Button>().First(b => b.Text == "Yes");
                        top.BeginInvoke((Action)yes.PerformClick);
                    }
                };
                timer.Start();
                // ShowDialog blocks and pumps the timer's ticks until the dialog closes.
                GlobalConfiguration.ShowDialog();
            }
        }
    }
}
