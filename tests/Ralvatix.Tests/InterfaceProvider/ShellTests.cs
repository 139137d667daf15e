/*
 * Drives the shell singleton through IShell as programs and plug-ins use it, each test running its
 * body inside ShellUi.Run. The tests cover command and group registration by GUID and dispatch to
 * sinks, changes to sinks during a dispatch, and hot keys and the closing check of the main frame.
 * They also cover document and tool windows and their cookies, and a property grid disposed from
 * another thread. Undo is tested per active editor and for a multi-object edit. The rest loads and
 * saves customize files in the current format, the older data-set format and with malformed rows,
 * and saves from the settings page. All tests share one singleton, and the "Shell" collection
 * keeps them from running at the same time.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.InterfaceProvider.Settings;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using TD.SandBar;
using Xunit;

namespace Ralvatix.Tests.InterfaceProvider
{
    // The shell's jobs, through Shell.Instance as the programs and plug-ins use it (under Xvfb).
    [Collection("Shell")]
    public class ShellTests
    {
        /// <summary>
        /// The Undo command the Edit group creates when the shell loads; tests look it up and
        /// invoke it by this GUID.
        /// </summary>
        private static readonly Guid UndoCommandId = new Guid("E088255E-B248-4EA6-A254-FF15C60F196E");

        private static IShell Shell
        {
            get { return Ralvatix.InterfaceProvider.Shell.Instance; }
        }

        [Fact]
        public void CommandsRegisterByGuidAndGoToTheirGroupsSinks()
        {
            ShellUi.Run(delegate
            {
                GroupCommandInfo groupInfo = new GroupCommandInfo { GUID = Guid.NewGuid(), Name = "Plug-in" };
                GroupCommand group = Shell.CreateGroupCommand(groupInfo);
                // Creating a group with a known GUID returns the group already registered, and
                // GetGroupCommand finds it by that GUID.
                Assert.Same(group, Shell.CreateGroupCommand(groupInfo));
                Assert.Same(group, Shell.GetGroupCommand(groupInfo.GUID));

                CommandInfo info = new CommandInfo { GUID = Guid.NewGuid(), Text = "Run" };
                Command command = Shell.CreateCommand(group, info);
                // Commands behave the same way: a second create returns the first, and GetCommand
                // also accepts the GUID's string form.
                Assert.Same(command, Shell.CreateCommand(group, info));
                Assert.Same(command, Shell.GetCommand(info.GUID.ToString()));
                Assert.Same(group, command.GroupCommand);

                // A group not created by the shell, and a refusing permission check, give no command.
                GroupCommand stranger = new GroupCommand(new GroupCommandInfo { GUID = Guid.NewGuid() });
                Assert.Null(Shell.CreateCommand(stranger, new CommandInfo { GUID = Guid.NewGuid() }));
                // A permission check that refuses makes creation return null; it is reset to null
                // in the finally so later tests create commands normally.
                Shell.SetCreateCommandPermissionFeedBack(delegate { return false; });
                try
                {
                    Assert.Null(Shell.CreateCommand(group, new CommandInfo { GUID = Guid.NewGuid() }));
                }
                finally
                {
                    Shell.SetCreateCommandPermissionFeedBack(null);
                }

                RecordingSink sink = new RecordingSink(command);
                // Sinks are advised on the group's sender, so commands of that group reach this
                // sink.
                group.CommandSender.Advise(sink);
                int completed = 0;
                EventHandler onComplete = delegate { completed++; };
                // The completion handler is removed right after the one invoke so it counts only
                // that dispatch.
                Shell.OnCommandComplete += onComplete;
                Shell.InvokeCommand(info.GUID);
                Shell.OnCommandComplete -= onComplete;
                Assert.Equal(new[] { command }, sink.Received);
                // One invoke gives exactly one delivery and one completion event.
                Assert.Equal(1, completed);

                // The idle update disables a command that no sink updates.
                Command unhandled = ShellUi.CreateCommand(group, ToolBarButtonStyle.PushButton);
                // Runs the update pass at once rather than waiting for idle.
                Shell.ForcedUIUpdate();
                Assert.True(command.Enabled);
                // Both commands are in the sink's group, but only the one the sink was built for
                // stays enabled.
                Assert.False(unhandled.Enabled);
                // Unadvised so the sink does not stay on a group that outlives this test.
                group.CommandSender.UnAdvise(sink);
            });
        }

        [Fact]
        public void SinksAdvisedOrRemovedDuringDispatchChangeOnlyTheNextDispatch()
        {
            ShellUi.Run(delegate
            {
                GroupCommand group = ShellUi.CreateGroup();
                Command command = ShellUi.CreateCommand(group, ToolBarButtonStyle.PushButton);
                // A standalone sender, so only the sinks advised below take part.
                CommandSenderImp sender = new CommandSenderImp();
                RecordingSink late = new RecordingSink(command);
                SelfRemovingSink first = new SelfRemovingSink(sender, late);
                sender.Advise(first);
                // Advised twice, yet first is called once per dispatch below.
                sender.Advise(first);

                sender.OnCommand(command);
                Assert.Equal(1, first.Calls);
                // first swaps itself for late while being called; late does not receive this
                // dispatch.
                Assert.Empty(late.Received);

                sender.OnCommand(command);
                Assert.Equal(1, first.Calls);
                // The second dispatch sees the new list: first is no longer called and late gets
                // the command.
                Assert.Equal(new[] { command }, late.Received);
            });
        }

        /// <summary>
        /// On each command it removes itself from the sender and advises the next sink, both during
        /// a dispatch.
        /// </summary>
        private class SelfRemovingSink : RecordingSink
        {
            private readonly ICommandSender m_sender;
            private readonly ICommandSink m_next;
            /// <summary>
            /// Counts the dispatches this sink actually received.
            /// </summary>
            public int Calls;

            public SelfRemovingSink(ICommandSender sender, ICommandSink next)
            {
                m_sender = sender;
                m_next = next;
            }

            public override void OnCommand(Command cmd)
            {
                Calls++;
                m_sender.UnAdvise(this);
                m_sender.Advise(m_next);
            }
        }

        [Fact]
        public void MainFrameLoadsTheShellAndPassesHotKeysOn()
        {
            ShellUi.Run(delegate
            {
                Form frame = ShellUi.Frame;
                // Asking for the main frame again returns the existing form and only changes its
                // title.
                Assert.Same(frame, Shell.CreateMainFrame("Retitled"));
                Assert.Equal("Retitled", frame.Text);
                Assert.True(ShellUi.Component.Loaded);

                // Load made the Edit group's Undo command and put it on a bar.
                Command undo = Shell.GetCommand(UndoCommandId);
                Assert.NotNull(undo);
                // The Undo command is among the bar items placed at load.
                Assert.Contains(undo, ShellUi.Component.BarItemsAtLoad);

                // A hot key pressed in the frame flips a toggle command and sends it.
                GroupCommand group = ShellUi.CreateGroup();
                Command toggle = ShellUi.CreateCommand(group, ToolBarButtonStyle.ToggleButton);
                // The second flag is Ctrl, so this is Ctrl+F7, the keys pressed below.
                toggle.HotKeys.Add(new HotKeys(false, true, false, Keys.F7));
                RecordingSink sink = new RecordingSink(toggle);
                group.CommandSender.Advise(sink);
                KeyEventArgs keys = new KeyEventArgs(Keys.Control | Keys.F7);
                // OnKeyDown and OnKeyUp are protected, so they are invoked by reflection to
                // simulate the key press on the frame.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(frame, new object[] { keys });
                typeof(Control).GetMethod("OnKeyUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(frame, new object[] { keys });
                Assert.Equal(new[] { toggle }, sink.Received);
                // The toggle is sent once and ends up pushed.
                Assert.True(toggle.Pushed);

                // The host's closing check can keep the frame open.
                MainForm mainForm = (MainForm)frame;
                // The handler cancels the close; it is cleared afterwards so it cannot keep the
                // frame open in later tests.
                mainForm.CheckClosingEventHandler = delegate(object sender, FormClosingEventArgs e) { e.Cancel = true; };
                frame.Close();
                mainForm.CheckClosingEventHandler = null;
                Assert.True(frame.Visible);
                Assert.False(frame.IsDisposed);
            });
        }

        [Fact]
        public void WindowsAreTabsOrDockedOncePerCookieAndDisposedOnClose()
        {
            ShellUi.Run(delegate
            {
                Form frame = ShellUi.Frame;
                UserControl control = new UserControl();
                object cookie = new object();
                WindowInfo info = new WindowInfo { Text = "Document", WindowType = WindowType.Document, Control = control, Cookie = cookie };
                IWnd document = Shell.CreateWnd(info);
                // A document window becomes a tabbed document.
                Assert.IsAssignableFrom<TD.SandDock.TabbedDocument>(document);
                // The same info with the same cookie gives back the window already made, and
                // GetWnd finds it by the cookie.
                Assert.Same(document, Shell.CreateWnd(info));
                Assert.Same(document, Shell.GetWnd(cookie));

                IWnd tool = Shell.CreateWnd("Tool", new Panel(), WindowType.Float, DockState.DockLeft);
                // A floating window docked left becomes a dockable window.
                Assert.IsAssignableFrom<TD.SandDock.DockableWindow>(tool);

                document.Close();
                // Closing finishes only once pending messages run; after that the cookie is
                // forgotten and the hosted control disposed.
                Application.DoEvents();
                Assert.Null(Shell.GetWnd(cookie));
                Assert.True(control.IsDisposed);
                tool.Close();
            });
        }

        [Fact]
        public void PropertyGridFinalizedOnAnotherThreadLeavesItsViewAlone()
        {
            ShellUi.Run(delegate
            {
                var grid = new ShellPropertyGrid();
                ShellUi.Frame.Controls.Add(grid);
                var shown = new Label();
                grid.SelectedObject = shown;
                // What the finalizer thread runs for a grid that was never disposed (at exit).
                var finalizer = new System.Threading.Thread(() =>
                    typeof(ShellPropertyGrid).GetMethod("Dispose", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { false }));
                finalizer.Start();
                finalizer.Join();
                // The grid still shows the same object after that call.
                Assert.Same(shown, grid.SelectedObject);
                ShellUi.Frame.Controls.Remove(grid);
                grid.Dispose();
            });
        }

        [Fact]
        public void ActivatedEditorGetsItsOwnUndoStackThatTheUndoCommandRuns()
        {
            ShellUi.Run(delegate
            {
                Form frame = ShellUi.Frame;
                TestEditor editor = new TestEditor();
                IWnd changedTo = null;
                // Records the editor passed with the change event, checked once activation has
                // run.
                EditorManagerEventHandler onChanged = delegate(object sender, EditorManagerEventArgs e) { changedTo = e.NewEditor; };
                EditorManager.Instance.EditorChanged += onChanged;
                IWnd wnd = Shell.CreateWnd(new WindowInfo { Text = "Editor", WindowType = WindowType.Document, Control = new Panel(), Editor = editor });
                wnd.Activate();
                // Lets the activation messages run so the editor manager sees the new window.
                Application.DoEvents();
                EditorManager.Instance.EditorChanged -= onChanged;
                Assert.Same(wnd, changedTo);
                Assert.Same(wnd, EditorManager.Instance.ActiveDocumentEditor);
                Assert.NotEqual(Guid.Empty, Shell.CurrentEditor);
                // The shell's current editor id is also the id of the current undo stack.
                Assert.Equal(Shell.CurrentEditor, UndoPolicy.Current.EditorId);

                UndoableItem item = new UndoableItem();
                // This change leaves one undo step on that editor's stack.
                item.Value = 5;
                Command undo = Shell.GetCommand(UndoCommandId);
                Shell.ForcedUIUpdate();
                Assert.True(undo.Enabled);
                Shell.InvokeCommand(UndoCommandId);
                Assert.Equal(0, item.Value);
                Shell.ForcedUIUpdate();
                // After undo the value is back to 0 and the stack is empty, so the update pass
                // disables Undo.
                Assert.False(undo.Enabled);
                wnd.Close();
            });
        }

        [Fact]
        public void OneEditOfSeveralSelectedObjectsIsOneUndoStep()
        {
            ShellUi.Run(delegate
            {
                Form frame = ShellUi.Frame;
                IPropertyWindow propertyWindow = Shell.PropertyWindow;
                UndoableItem first = new UndoableItem();
                UndoableItem second = new UndoableItem();
                TestEditor editor = new TestEditor();
                // Two objects in the selection, each wrapping one item.
                editor.Selection = new[] { new ComplexObject(new[] { first }), new ComplexObject(new[] { second }) };
                IWnd wnd = Shell.CreateWnd(new WindowInfo { Text = "Selection", WindowType = WindowType.Document, Control = new Panel(), Editor = editor });
                wnd.Activate();
                Application.DoEvents();

                // What the grid does for a multiple selection: set each object, then report the change.
                PropertyGrid grid = propertyWindow.PropertyGrid;
                Assert.Equal(2, grid.SelectedObjects.Length);
                foreach (object selected in grid.SelectedObjects)
                {
                    // Sets each selected object in turn through its property descriptor.
                    TypeDescriptor.GetProperties(selected)["Value"].SetValue(selected, 7);
                }
                // The grid's protected OnPropertyValueChanged is raised once, as after a multiple
                // edit.
                typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(grid, new object[] { new PropertyValueChangedEventArgs(null, 0) });
                Assert.Equal(7, first.Value);
                Assert.Equal(7, second.Value);

                Shell.InvokeCommand(UndoCommandId);
                Assert.Equal(0, first.Value);
                // A single Undo restores both items, so the two sets formed one step.
                Assert.Equal(0, second.Value);
                wnd.Close();
            });
        }

        [Fact]
        public void CustomizeFileKeepsHotKeysAndToolbarsAndLayoutFileKeepsWindows()
        {
            string folder = Path.Combine(Path.GetTempPath(), "shell-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                ShellUi.Run(delegate
                {
                    Form frame = ShellUi.Frame;
                    GroupCommand group = ShellUi.CreateGroup();
                    Command command = ShellUi.CreateCommand(group, ToolBarButtonStyle.PushButton);
                    Guid barId = Guid.NewGuid();
                    Shell.BarManager.CreateToolBar("Saved bar", barId);
                    Shell.BarManager.AddButtonToBar(barId, command, false);
                    // The first flag is Shift, so this is Shift+F9.
                    command.HotKeys.Add(new HotKeys(true, false, false, Keys.F9));

                    // A missing file changes nothing; loading then saving writes the current state.
                    string file = Path.Combine(folder, "Test.Toolbars.config");
                    // No file exists yet, so the hot key set above stays.
                    Shell.LoadCustomizeSettings(file);
                    Assert.Equal(1, command.HotKeys.Count);
                    File.WriteAllText(file, "");
                    Shell.LoadCustomizeSettings(file);
                    // Saving writes to the file last loaded, capturing the bar and hot key above.
                    Shell.SaveCustomizeSettings();

                    command.HotKeys.Clear();
                    // Clears both so the reload below has to restore them from the file.
                    Shell.BarManager.RemoveAllBars();
                    Shell.LoadCustomizeSettings(file);
                    Assert.Equal(new HotKeys(true, false, false, Keys.F9), command.HotKeys[0]);
                    // Single also checks there is exactly one bar with that id.
                    TD.SandBar.ToolBar bar = Shell.BarManager.GetToolBars().Single(b => b.Guid == barId);
                    Assert.Equal("Saved bar", bar.Name);
                    // The bar's first item carries the command in its Tag.
                    Assert.Same(command, bar.Items[0].Tag);

                    string layout = Path.Combine(folder, "Test.layout");
                    Shell.SaveWindowsLayout(layout);
                    Assert.NotEqual(0, new FileInfo(layout).Length);
                    Shell.LoadWindowsLayout(layout);
                    // Loading a layout that does not exist must not throw.
                    Shell.LoadWindowsLayout(Path.Combine(folder, "missing.layout"));
                });
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void LegacyShellDataSetFileIsImportedAndRewritten()
        {
            string folder = Path.Combine(Path.GetTempPath(), "shell-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                ShellUi.Run(delegate
                {
                    Form frame = ShellUi.Frame;
                    GroupCommand group = ShellUi.CreateGroup();
                    Command command = Shell.CreateCommand(group, new CommandInfo { GUID = Guid.NewGuid(), Text = "Legacy command", Icon = System.Drawing.SystemIcons.Application });
                    Guid barId = Guid.NewGuid();
                    string file = Path.Combine(folder, "Legacy.Toolbars.config");
                    // An older data-set file: a hot key, a user toolbar with one button, and a
                    // main menu whose item 2 hangs under root item 1 through PARENTINDEX.
                    File.WriteAllText(file, string.Format(@"<SHELLDATASET>
  <HOTKEYS><GROUPGUID>{0}</GROUPGUID><COMMANDGUID>{1}</COMMANDGUID><HOTKEY>Ctrl + F11</HOTKEY></HOTKEYS>
  <USERTOOLBARS><TOOLBARGUID>{2}</TOOLBARGUID><NAME>Legacy bar</NAME></USERTOOLBARS>
  <TOOLBARSBTN><TOOLBARGUID>{2}</TOOLBARGUID><GROUPGUID>{0}</GROUPGUID><COMMANDID>{1}</COMMANDID><BTNSTYLE>PushButton</BTNSTYLE></TOOLBARSBTN>
  <MAINMENU><INDEX>1</INDEX><PARENTINDEX>0</PARENTINDEX><TYPE>RootMenu</TYPE><TEXT>Legacy</TEXT><GROUPGUID>0</GROUPGUID><COMMANDID>0</COMMANDID><BEGINGROUP>False</BEGINGROUP></MAINMENU>
  <MAINMENU><INDEX>2</INDEX><PARENTINDEX>1</PARENTINDEX><TYPE>MenuItem</TYPE><TEXT>Run</TEXT><GROUPGUID>{0}</GROUPGUID><COMMANDID>{1}</COMMANDID><BEGINGROUP>False</BEGINGROUP></MAINMENU>
</SHELLDATASET>", group.GUID, command.GUID, barId));

                    Shell.LoadCustomizeSettings(file);

                    // "Ctrl + F11" is parsed into the flags with Ctrl set.
                    Assert.Equal(new HotKeys(false, true, false, Keys.F11), command.HotKeys[0]);
                    TD.SandBar.ToolBar bar = Shell.BarManager.GetToolBars().Single(b => b.Guid == barId);
                    Assert.Same(command, bar.Items[0].Tag);
                    MenuItemBase root = (MenuItemBase)Shell.BarManager.MainMenu.Items[0];
                    Assert.Equal("Legacy", root.Text);
                    // The menu item's MenuTag points back at the command named by its group and
                    // command ids.
                    Assert.Same(command, ((MenuTag)root.Items[0].Tag).Command);
                    string rewritten = File.ReadAllText(file);
                    Assert.Contains("<CustomizeSettings>", rewritten);
                    // After the import the file is rewritten in the newer CustomizeSettings
                    // format.
                    Assert.DoesNotContain("SHELLDATASET", rewritten);
                });
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void MalformedRowsOfACustomizeFileAreSkippedAndTheRestLoads()
        {
            string folder = Path.Combine(Path.GetTempPath(), "shell-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                ShellUi.Run(delegate
                {
                    Form frame = ShellUi.Frame;
                    GroupCommand group = ShellUi.CreateGroup();
                    Command command = Shell.CreateCommand(group, new CommandInfo { GUID = Guid.NewGuid(), Text = "Kept command", Icon = System.Drawing.SystemIcons.Application });
                    Guid barId = Guid.NewGuid();
                    string file = Path.Combine(folder, "Broken.Toolbars.config");
                    // Each section has a row with an invalid GUID before a valid one; only the
                    // valid rows should take effect.
                    File.WriteAllText(file, string.Format(@"<CustomizeSettings>
  <ToolBars><ToolBar Name=""Kept bar"" Id=""{0}"" /></ToolBars>
  <ToolBarsButtons>
    <Button Name=""Broken"" BarId=""not-a-guid"" CommandId=""{1}"" Style=""ToggleButton"" />
    <Button Name=""Kept command"" BarId=""{0}"" CommandId=""{1}"" Style=""ToggleButton"" />
  </ToolBarsButtons>
  <HotKeys>
    <Command Name=""Broken"" CommandId=""not-a-guid""><HotKey>Ctrl + F11</HotKey></Command>
    <Command Name=""Kept command"" CommandId=""{1}""><HotKey>Ctrl + F11</HotKey></Command>
  </HotKeys>
  <MainMenu><Item Text=""Kept menu"" Visible=""True"" /></MainMenu>
</CustomizeSettings>", barId, command.GUID));

                    Shell.LoadCustomizeSettings(file);
                    Assert.Equal(new HotKeys(false, true, false, Keys.F11), command.HotKeys[0]);
                    Assert.Same(command, Shell.BarManager.GetToolBars().Single(b => b.Guid == barId).Items[0].Tag);
                    Assert.Equal("Kept menu", Shell.BarManager.MainMenu.Items[0].Text);

                    // The same rows in the older data-set format.
                    Guid legacyBarId = Guid.NewGuid();
                    // F12 and a new bar id make the asserts below tell this load apart from the
                    // previous one.
                    File.WriteAllText(file, string.Format(@"<SHELLDATASET>
  <HOTKEYS><GROUPGUID>{0}</GROUPGUID><COMMANDGUID>not-a-guid</COMMANDGUID><HOTKEY>Ctrl + F12</HOTKEY></HOTKEYS>
  <HOTKEYS><GROUPGUID>{0}</GROUPGUID><COMMANDGUID>{1}</COMMANDGUID><HOTKEY>Ctrl + F12</HOTKEY></HOTKEYS>
  <USERTOOLBARS><TOOLBARGUID>{2}</TOOLBARGUID><NAME>Legacy bar</NAME></USERTOOLBARS>
  <TOOLBARSBTN><TOOLBARGUID>not-a-guid</TOOLBARGUID><GROUPGUID>{0}</GROUPGUID><COMMANDID>{1}</COMMANDID><BTNSTYLE>PushButton</BTNSTYLE></TOOLBARSBTN>
  <TOOLBARSBTN><TOOLBARGUID>{2}</TOOLBARGUID><GROUPGUID>{0}</GROUPGUID><COMMANDID>{1}</COMMANDID><BTNSTYLE>PushButton</BTNSTYLE></TOOLBARSBTN>
  <MAINMENU><INDEX>1</INDEX><PARENTINDEX>0</PARENTINDEX><TYPE>RootMenu</TYPE><TEXT>Legacy menu</TEXT><GROUPGUID>0</GROUPGUID><COMMANDID>0</COMMANDID><BEGINGROUP>False</BEGINGROUP></MAINMENU>
</SHELLDATASET>", group.GUID, command.GUID, legacyBarId));

                    Shell.LoadCustomizeSettings(file);
                    Assert.Equal(new HotKeys(false, true, false, Keys.F12), command.HotKeys[0]);
                    Assert.Same(command, Shell.BarManager.GetToolBars().Single(b => b.Guid == legacyBarId).Items[0].Tag);
                    Assert.Equal("Legacy menu", Shell.BarManager.MainMenu.Items[0].Text);
                });
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CustomizePageCommitSavesTheFile()
        {
            string folder = Path.Combine(Path.GetTempPath(), "shell-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                ShellUi.Run(delegate
                {
                    Form frame = ShellUi.Frame;
                    string file = Path.Combine(folder, "Page.Toolbars.config");
                    File.WriteAllText(file, "");
                    Shell.LoadCustomizeSettings(file);
                    // Loading an empty file sets the path the shell will save to; deleting it
                    // means any file found later came from a new save.
                    File.Delete(file);

                    ShellSettingsGroup page = ShellSettingsGroup.Create();
                    using (Control editor = page.CreateEditor())
                    {
                        // The page's editor is a ShellSettingsControl; using disposes it.
                        Assert.IsType<ShellSettingsControl>(editor);
                    }
                    // What GlobalConfiguration.ShowDialog raises when the dialog is closed with OK.
                    EventHandler changed = (EventHandler)typeof(GlobalConfiguration)
                        .GetField("ConfigurationChanged", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                    changed(null, EventArgs.Empty);
                    // Raising that event must have saved the customize file again.
                    Assert.True(File.Exists(file));
                });
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
