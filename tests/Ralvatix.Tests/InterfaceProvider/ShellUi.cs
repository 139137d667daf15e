using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Xunit;

namespace Ralvatix.Tests.InterfaceProvider
{
    // The shell is one per process and owns WinForms controls: every test runs its body on one UI
    // thread with a running message loop, and the main frame is built and shown once, as 049 does.
    internal static class ShellUi
    {
        private static Control s_marshal;
        private static Thread s_thread;
        private static volatile bool s_stop;
        private static Form s_frame;

        public static readonly TestComponent Component = new TestComponent();

        public static Form Frame
        {
            get
            {
                if (s_frame == null)
                {
                    // The host creates the log before any program part runs.
                    Ralvatix.Tools.Logging.Log.Create();
                    Shell.Instance.Advise(Component);
                    s_frame = Shell.Instance.CreateMainFrame("Ralvatix test");
                    s_frame.Show();
                    Application.DoEvents();
                }
                return s_frame;
            }
        }

        public static void Run(Action action)
        {
            lock (typeof(ShellUi))
            {
                if (s_marshal == null)
                {
                    ManualResetEvent ready = new ManualResetEvent(false);
                    Thread thread = s_thread = new Thread(delegate()
                    {
                        s_marshal = new Control();
                        s_marshal.CreateControl();
                        ready.Set();
                        // Pumped by hand, not Application.Run: under Mono ExitThread ends only the first
                        // WinForms thread's loop, and a loop left running crashes later window tests.
                        while (!s_stop)
                        {
                            Application.DoEvents();
                            Thread.Sleep(10);
                        }
                    });
                    thread.IsBackground = true;
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                    ready.WaitOne();
                }
            }
            ExceptionDispatchInfo error = null;
            s_marshal.Invoke((MethodInvoker)delegate
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    error = ExceptionDispatchInfo.Capture(exception);
                }
            });
            if (error != null)
            {
                error.Throw();
            }
        }

        // Ends the UI thread's message loop once the tests are done, so the test domain can unload.
        public static void Stop()
        {
            if (s_thread != null)
            {
                s_stop = true;
                s_thread.Join(10000);
            }
        }

        public static Command CreateCommand(GroupCommand group, ToolBarButtonStyle style)
        {
            return Shell.Instance.CreateCommand(group, new CommandInfo { GUID = Guid.NewGuid(), Text = "Command", Style = style });
        }

        public static GroupCommand CreateGroup()
        {
            return Shell.Instance.CreateGroupCommand(new GroupCommandInfo { GUID = Guid.NewGuid(), Name = "Group" });
        }

        public class TestComponent : IShellComponent
        {
            public bool Loaded;
            public readonly List<object> BarItemsAtLoad = new List<object>();

            // The shell has built its bars by then.
            public void OnLoad()
            {
                Loaded = true;
                foreach (TD.SandBar.ToolBar bar in Shell.Instance.BarManager.GetToolBars())
                {
                    foreach (TD.SandBar.ToolbarItemBase item in bar.Items)
                    {
                        BarItemsAtLoad.Add(item.Tag);
                    }
                }
            }
            public void OnDisplayProperty(object o) { }
            public void OnWndActivated(IWnd wnd) { }
            public void OnWndClosed(IWnd wnd) { }
        }
    }

    [CollectionDefinition("Shell", DisableParallelization = true)]
    public class ShellCollection : ICollectionFixture<ShellCollection.UiThread>
    {
        public class UiThread : IDisposable
        {
            public void Dispose()
            {
                ShellUi.Stop();
            }
        }
    }

    // A plug-in's command handler: takes the commands it knows, keeps them enabled.
    internal class RecordingSink : ICommandSink
    {
        private readonly Command[] m_commands;
        public readonly List<Command> Received = new List<Command>();

        public RecordingSink(params Command[] commands) { m_commands = commands; }

        public virtual void OnCommand(Command cmd) { Received.Add(cmd); }
        public bool CheckCommand(Command cmd) { return Array.IndexOf(m_commands, cmd) >= 0; }
        public void OnUIUpdate(Command cmd) { cmd.Enabled = true; }
        public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo) { return false; }
    }

    // An editor whose selection is fixed; undo goes through the policy the shell gives it.
    internal class TestEditor : IEditor
    {
        public ComplexObject[] Selection = new ComplexObject[0];

        public event EventHandler SelectedItemChanging;
        public event EventHandler SelectedItemChanged;

        public object GetSelectedItem(object context) { return Selection.Length > 0 ? Selection[0].Objects[0] : null; }
        public ComplexObject[] GetSelectedItems(object context) { return Selection; }
        public UndoPolicy SpecialUndoPolicy { get { return null; } }
        public void Save() { }
    }

    // A model object whose setter records an undo step, as the object model's setters do.
    public class UndoableItem
    {
        private int m_value;

        public int Value
        {
            get { return m_value; }
            set
            {
                Transaction transaction = SimpleUndoCommand.CreateTransaction(UndoPolicy.Current, "Value", this, "Value", m_value);
                m_value = value;
                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
        }
    }
}
