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

        /// <summary>
        /// The form of that type name once it is the top one (no window open over it, a wait window neither):
        /// for a dialog met again after one it opened has closed, or one that loads behind a wait window;
        /// <paramref name="ready"/>, if given, must hold too (e.g. its list is filled).
        /// </summary>
        public static Step OnTop(string typeName, Action<Form> act, Func<Form, bool> ready = null)
        {
            return new Step
            {
                Find = () => Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible) is Form top && top.GetType().Name == typeName && (ready == null || ready(top)) ? top : null,
                Act = act,
            };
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
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return (T)field.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }

        /// <summary>The first control of that type name under <paramref name="root"/> (itself included).</summary>
        public static Control Find(Control root, string typeName)
        {
            if (root.GetType().Name == typeName)
                return root;
            return root.Controls.Cast<Control>().Select(child => Find(child, typeName)).FirstOrDefault(found => found != null);
        }

        /// <summary>Runs the UI thread's messages until the condition holds (10 s at most), e.g. inside a step's act.</summary>
        public static void PumpUntil(Func<bool> done)
        {
            for (DateTime end = DateTime.UtcNow.AddSeconds(10); !done() && DateTime.UtcNow < end; System.Threading.Thread.Sleep(20))
                Application.DoEvents();
        }
    }
}
