using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Ralvatix.Tests
{
    internal static class UiThread
    {
        // Each window test runs on its own UI thread with a running message loop, as in the programs,
        // and the thread ends with the test: under Mono a thread that keeps pumping X events can take
        // the events that another test's windows wait for. Mono posts background worker completions to
        // the thread that first made a WinForms synchronization context, so meanwhile it is pointed here.
        public static void Run(Action action)
        {
            FieldInfo postTarget = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static);
            ExceptionDispatchInfo error = null;
            Thread thread = new Thread(delegate()
            {
                object oldTarget = postTarget?.GetValue(null);
                using (Control ui = new Control())
                {
                    ui.CreateControl();
                    postTarget?.SetValue(null, ui);
                    ui.BeginInvoke((MethodInvoker)delegate
                    {
                        try
                        {
                            action();
                        }
                        catch (Exception exception)
                        {
                            error = ExceptionDispatchInfo.Capture(exception);
                        }
                        finally
                        {
                            Application.ExitThread();
                        }
                    });
                    Application.Run();
                    postTarget?.SetValue(null, oldTarget);
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(60000));
            error?.Throw();
        }
    }
}
