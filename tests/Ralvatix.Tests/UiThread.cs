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
        // Each window test runs on its own STA thread, which ends with the test; the windows' own modal
        // loops and the tests' pumping run the messages. (Not Application.Run ended by Application.ExitThread:
        // under Mono that posts WM_QUIT to the foster window of the first thread that used WinForms, so
        // the loop of any later thread never ends.) Mono posts background worker completions to the
        // thread that first made a WinForms synchronization context, so meanwhile it is pointed here.
        public static void Run(Action action, int timeout = 60000)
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
                        postTarget?.SetValue(null, oldTarget);
                    }
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(timeout));
            error?.Throw();
        }
    }
}
