using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // Unhandled exceptions: an exception a window's handler lets through reaches the host, which logs it as
    // critical and shows the critical error dialog; closing that dialog with Cancel makes the program exit. Own
    // process, as OptionsDialogTests (the host's handlers are process-wide).
    public class CriticalErrorTests
    {
        [Fact]
        public void ExceptionOnTheWindowThreadOpensTheCriticalDialog_CancelExits()
        {
            string folder = Path.Combine(Path.GetTempPath(), "critical" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string bin = Path.GetDirectoryName(typeof(CriticalErrorRunner).Assembly.Location);
                string exe = ChildProgram.Compile(folder, "class P { [System.STAThread] static void Main(string[] a) { Ralvatix.Tests.Tools.CriticalErrorRunner.Main(a[0]); } }",
                    Path.Combine(bin, "Ralvatix.Tests.dll"));
                File.Copy(Path.Combine(bin, "Ralvatix.Tests.dll.config"), exe + ".config");

                string[] facts = ChildProgram.Run(exe, "\"" + folder + "\"", bin).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);

                Assert.Equal(new[] { "init=True", "dialog=pump driver stopped", "exit=True" }, facts);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }

    public class CriticalErrorRunner : HostRunner
    {
        public static void Main(string folder)
        {
            Console.WriteLine("init=" + StartHost(folder, "Critical", "Ralvatix.Tools"));
            // The programs' configurations enable the UI (HostRunner's test configuration does not).
            HostConfiguration.Instance.IsUIEnabled = true;
            using (var window = new Form())
            using (var answer = new Timer { Interval = 100 })
            {
                answer.Tick += delegate
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.GetType().Name == "CriticalErrorDialog" && form.Visible);
                    if (dialog == null)
                        return;
                    answer.Stop();
                    Console.WriteLine("dialog=" + dialog.Controls.Find("m_messageLabel", true)[0].Text);
                    dialog.BeginInvoke((Action)((Button)dialog.Controls.Find("m_cancelButton", true)[0]).PerformClick);
                    window.BeginInvoke((Action)window.Close);
                };
                window.Shown += delegate
                {
                    answer.Start();
                    // A handler of a window message (here the next paint) that lets an exception through.
                    bool thrown = false;
                    window.Paint += delegate
                    {
                        if (thrown)
                            return;
                        thrown = true;
                        throw new InvalidOperationException("pump driver stopped");
                    };
                    window.Invalidate();
                };
                window.ShowDialog();
            }
            Console.WriteLine("exit=" + ApplicationHost.Instance.IsExitWhenCriticalException);
        }
    }
}
