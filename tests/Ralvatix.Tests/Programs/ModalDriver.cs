using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// Answers the modal dialogs a program opens, from a WinForms timer on the UI thread: each step
    /// waits for its form and acts on it once. Past 20 s every open modal form is cancelled, so no
    /// dialog stays open.
    /// </summary>
    internal static class ModalDriver
    {
        public sealed class Step
        {
            public Func<Form> Find;
            public Action<Form> Act;
        }

        /// <summary>Runs <paramref name="open"/> (which shows the dialogs) and returns how many steps were taken.</summary>
        public static int Run(Action open, params Step[] steps)
        {
            int next = 0;
            DateTime deadline = DateTime.UtcNow.AddSeconds(20);
            using (var timer = new Timer { Interval = 150 })
            {
                timer.Tick += delegate
                {
                    if (DateTime.UtcNow > deadline)
                    {
                        foreach (Form modal in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                            modal.DialogResult = DialogResult.Cancel;
                        return;
                    }
                    Form found = next < steps.Length ? steps[next].Find() : null;
                    if (found != null)
                    {
                        // Advanced before acting: the act may open a nested modal loop whose ticks take the next step.
                        steps[next++].Act(found);
                    }
                };
                timer.Start();
                open();
            }
            return next;
        }

        /// <summary>The last open form of type <typeparamref name="T"/> (by name when the type is not public).</summary>
        public static Step On<T>(Action<T> act) where T : Form
        {
            return new Step { Find = () => Application.OpenForms.OfType<T>().LastOrDefault(), Act = form => act((T)form) };
        }

        public static Step On(string typeName, Action<Form> act)
        {
            return new Step { Find = () => Application.OpenForms.Cast<Form>().LastOrDefault(form => form.GetType().Name == typeName), Act = act };
        }

        /// <summary>Answers Mono's MessageBox (a MessageBoxForm).</summary>
        public static Step Answer(DialogResult result)
        {
            return On("MessageBoxForm", form => form.DialogResult = result);
        }

        /// <summary>
        /// Clicks a button from the message loop rather than inside the timer's tick: Mono raises no tick while
        /// one runs, so a box the click opens could not be answered.
        /// </summary>
        public static void Click(Button button)
        {
            button.BeginInvoke(new Action(button.PerformClick));
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }
    }
}
