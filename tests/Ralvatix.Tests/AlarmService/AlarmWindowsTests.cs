/*
 * Drives the alarm service's windows, tabs and dialogs inside the host. Each xUnit class gives
 * AlarmWindowsRunner a scenario name and a temporary folder that it creates and deletes, then
 * asserts on the string facts that come back. The runner extends AlarmServiceHostRunner, so it
 * reuses that class's project setup and Troubles group. Its scenarios run their UI work through
 * UiThread. Modal dialogs are answered by passing ModalDriver.Run an opening action followed by
 * one handler per expected dialog, in the order the dialogs appear. Private controls and methods
 * of the forms are reached by name, through ModalDriver.Field and reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.ObjectModel.AlarmService;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.AlarmService.Verification;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Xunit;

namespace Ralvatix.Tests.AlarmService
{
    /// <summary>
    /// The events protocol and alarm log windows as a screen reaction or a script opens them through 021's
    /// AlgorithmHelper, with 020's helper installed by the host (Xvfb).
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class AlarmWindowsTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a unique folder, deleted with its contents by Dispose.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "alarmwin-" + Guid.NewGuid().ToString("N"));

        public AlarmWindowsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EventsProtocolWindowShowsTheItemsEventsAndIsReused_AlarmLogWindowOpens()
        {
            // Runs the "Windows" scenario in a separate domain, the same way the alarm service
            // tests do.
            IDictionary<string, string> facts = HostRunner.InDomain<AlarmWindowsRunner>(runner => runner.Run(folder, "Windows"));

            Assert.Equal("True", facts["init"]);
            // The fact reads window type : form type : form title. The title is built from the
            // item name "Item1".
            Assert.Equal("EventsWindow:EventsViewForm:Item1.Event log", facts["eventsWindow"]);
            Assert.Equal("Hello 1;Hello 2;Open project: P", facts["shown"]);
            Assert.Equal("True", facts["reused"]);
            // The alarm log opens in its own form and reads zero alarms.
            Assert.Equal("AlarmLogWindow:AlarmLogFormEx:0", facts["alarmLog"]);
        }
    }

    [Collection("Ralvatix.Tools.Host")]
    public class AlarmTabsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "alarmtabs-" + Guid.NewGuid().ToString("N"));

        public AlarmTabsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>The reactions' tab forms: events protocol and alarm log open as shell documents, and a second open reuses and renames the tab.</summary>
        [Fact]
        public void EventsProtocolAndAlarmLogTabsOpenInTheShellAndAreReusedUnderTheItemsName()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<AlarmWindowsRunner>(runner => runner.Run(folder, "Tabs"));

            // The fact reads window type : whether the second open reused the first control : tab
            // title.
            Assert.Equal("EventsWindow:True:Item1.Event log", facts["eventsTab"]);
            Assert.Equal("AlarmLogWindow:True:Item1.Alarm log", facts["alarmLogTab"]);
        }
    }

    [Collection("Ralvatix.Tools.Host")]
    public class AlarmDictionaryEditTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "alarmdict-" + Guid.NewGuid().ToString("N"));

        public AlarmDictionaryEditTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The Fix of an events-dictionary trouble runs the manager's default verb, whose dialog holds the groups and file export pages; a group
        /// added there reaches the manager on OK (not on Cancel) as one undo step of the editor.
        /// </summary>
        [Fact]
        public void GroupAddedInTheManagersDictionaryEditorIsUndoneInOneStep_CancelLeavesTheGroups()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<AlarmWindowsRunner>(runner => runner.Run(folder, "DictionaryUndo"));

            // The dialog shows exactly these two pages, in this order.
            Assert.Equal("Groups dictionary,File export settings", facts["pages"]);
            // Cancel leaves the groups dictionary as it was.
            Assert.Equal("1:Pumps", facts["afterCancel"]);
            Assert.Equal("1:Pumps,2:Valves", facts["afterOk"]);
            Assert.Equal("Events dictionary:Valve stuck;Groups dictionary:Pumps,Valves", facts["children"]);
            // A single Undo takes away the "Valves" group added in the dialog.
            Assert.Equal("1:Pumps", facts["undone"]);
            Assert.Equal("1:Pumps,2:Valves", facts["redone"]);
        }

        /// <summary>A group's Event type cell is edited in a combo box of the event types (under Mono a text box took its
        /// place, and the typed text failed the page's cast); the type picked there reaches the manager on OK.</summary>
        [Fact]
        public void EventTypePickedInTheGroupsEditorsComboBoxReachesTheManager()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<AlarmWindowsRunner>(runner => runner.Run(folder, "EventTypeEdit"));

            // The choices are listed in combo box order. The scenario picks the third one.
            Assert.Equal("Simple,Tracking,Condition", facts["choices"]);
            // Picking "Condition" stores the group's event type as 4.
            Assert.Equal("1:Pumps:4", facts["groups"]);
        }

        /// <summary>
        /// The dialog's file export page: Add opens the settings form, and the set named there ("Daily", a folder, XML) reaches
        /// the manager on OK, and Edit opens it again ready for OK; the helper's export by that name writes the item's events into
        /// that folder in that format.
        /// </summary>
        [Fact]
        public void ExportSettingsAddedOnTheFileExportPageAreKeptAndExportByTheirName()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<AlarmWindowsRunner>(runner => runner.Run(folder, "ExportSettings"));

            // The fact reads name : folder : output format of the only settings set that was
            // added.
            Assert.Equal("Daily:" + Path.Combine(folder, "exports") + ":Xml", facts["settings"]);
            Assert.Equal("True", facts["editable"]);
            // The export writes one file whose name ends with " Daily.XML file". It holds one
            // Event element containing "Hello".
            Assert.Equal("True:1", facts["exported"]);
        }
    }

    [Collection("Ralvatix.Tools.Host")]
    public class AlarmColumnsEditorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "alarmcols-" + Guid.NewGuid().ToString("N"));

        public AlarmColumnsEditorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>The active alarms window's "Edit the alarm columns": the picked column shows its settings, and a header typed there reaches the window on OK.</summary>
        [Fact]
        public void ColumnsEditorShowsThePickedColumnsSettingsAndChangesItsHeader()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<AlarmWindowsRunner>(runner => runner.Run(folder, "ColumnsEditor"));

            Assert.Equal("Changed", facts["header"]);
            // The column picked in the list and the column whose header changed are compared by
            // their display names.
            Assert.Equal(facts["picked"], facts["changed"]);
        }

        /// <summary>Columns picked in the editor as Message, then Active: the active alarms window, closed and opened again, shows them in that order.</summary>
        [Fact]
        public void ColumnsArrangedInTheEditorKeepTheirOrderWhenTheWindowOpensAgain()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<AlarmWindowsRunner>(runner => runner.Run(folder, "ColumnsOrder"));

            // The state image column stays first even after "unselect all". Message and Active
            // follow it in the order they were picked.
            Assert.Equal("m_colStateImage,Message,Active", facts["arranged"]);
            Assert.Equal(facts["arranged"], facts["reopened"]);
        }
    }

    public class AlarmWindowsRunner : AlarmServiceHostRunner
    {
        /// <summary>
        /// Gives the undo manager an editor of its own. Undo and Redo below then target only the
        /// steps recorded under this editor's id.
        /// </summary>
        private sealed class EditorUndo : IUndoPolicyProvider
        {
            public UndoPolicy UndoPolicy { get; } = new UndoPolicyNormal(Guid.NewGuid());
        }

        private static string Groups(AlarmManager manager)
        {
            // Groups are ordered by key and written as "key:name", joined with commas.
            return string.Join(",", manager.GroupsDictionary.EventGroups.OrderBy(g => g.Key).Select(g => g.Key + ":" + g.Value.Name));
        }

        /// <summary>The trouble's Fix opens the dictionaries dialog; a new row named "Valves" is typed into the groups page, then OK or Cancel.</summary>
        private void EditGroups(Trouble trouble, bool ok)
        {
            // The dialog is WinForms, so it is opened and answered on the UI thread.
            UiThread.Run(delegate
            {
                ModalDriver.Run(trouble.Fix,
                    ModalDriver.On<PropertySheetsDialog>(dialog =>
                    {
                        // The pages are recorded only in the OK run, so the fact is written once.
                        if (ok)
                            Fact("pages", string.Join(",", dialog.PropertySheetContainerControl.PropertySheetTree.Nodes.Cast<TreeNode>().Select(page => page.Text)));
                        var grid = (DataGridView)ModalDriver.Find(dialog, "DataGridView");
                        // The new row gets key 2 and a placeholder name. Its third cell is copied
                        // from row 0 so the new group has a value the page accepts.
                        int row = grid.Rows.Add(2, "New", grid.Rows[0].Cells[2].Value);
                        grid.Rows[row].Cells[1].Value = "Valves";
                        // What leaving the page for a button does: the page validates and shares its groups with the other pages.
                        dialog.ValidateChildren();
                        // Closed after this tick: its closing asks to save in a message box, answered by the next step.
                        dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = ok ? DialogResult.OK : DialogResult.Cancel));
                    }),
                    ok ? ModalDriver.Answer(DialogResult.Yes) : ModalDriver.On<Form>(form => { }));
            });
        }

        private void DictionaryUndo(string file)
        {
            var editor = new EditorUndo();
            // Edits made while this provider is set are recorded under the editor's policy. The
            // finally block clears it.
            UndoPolicy.Provider = editor;
            try
            {
                LocalProjectItem item = CreateProject(file);
                var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
                manager.GroupsDictionary.Add(1, "Pumps", 1);
                // The event's last argument, 0, is not a group key in the dictionary, so the rule
                // reports exactly one trouble, which Single below relies on.
                manager.EventsDictionary.Add(10, "Valve stuck", 1, 800, 0);
                var troubles = new Troubles();
                typeof(Rule).GetMethod("Check", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(new EventsDictionaryGroupsValidRule(), new object[] { manager, troubles });
                Trouble trouble = troubles.Troubles.Cast<Trouble>().Single();

                // Cancel runs first, so the OK run starts from the untouched dictionary.
                EditGroups(trouble, false);
                Fact("afterCancel", Groups(manager));
                EditGroups(trouble, true);
                Fact("afterOk", Groups(manager));
                // The manager's node lists the dictionaries' entries through their own (read-only) controllers.
                var provider = (IChildItemsProvider)ViewController.GetViewController(manager);
                // The types and severity dictionaries are left out. Only the events and groups
                // dictionaries are listed, each with the names of its entries.
                Fact("children", string.Join(";", provider.GetSupportedChildItems().Where(filter => filter.Text != "Types dictionary" && filter.Text != "Severity dictionary")
                    .Select(filter => filter.Text + ":" + string.Join(",", provider.GetChildItems(filter).Cast<object>().Select(entry => ViewController.GetViewController(entry).Name)))));
                // Undo and redo go through the editor's id.
                UndoManager.Instance.Undo(editor.UndoPolicy.EditorId);
                Fact("undone", Groups(manager));
                UndoManager.Instance.Redo(editor.UndoPolicy.EditorId);
                Fact("redone", Groups(manager));
            }
            finally
            {
                UndoPolicy.Provider = null;
            }
        }

        private void EventTypeEdit(string file)
        {
            var manager = (AlarmManager)CreateProject(file).GetService(typeof(IAlarmManager));
            manager.GroupsDictionary.Add(1, "Pumps", 1);
            // The manager's default verb opens the same dictionaries dialog.
            ViewController controller = ViewController.GetViewController(manager);
            UiThread.Run(delegate
            {
                ModalDriver.Run(() => controller.DoVerb(controller.DefaultVerb),
                    ModalDriver.On<PropertySheetsDialog>(dialog =>
                    {
                        var grid = (DataGridView)ModalDriver.Find(dialog, "DataGridView");
                        // The event type cell of the first group row becomes current, so BeginEdit
                        // opens its editing control.
                        grid.CurrentCell = grid.Rows[0].Cells["m_colEventType"];
                        grid.BeginEdit(true);
                        var combo = grid.EditingControl as ComboBox;
                        // When the editing control is not a combo box, its type name is recorded
                        // instead, so the assertion shows what took the combo box's place.
                        Fact("choices", combo == null ? grid.EditingControl.GetType().Name : string.Join(",", combo.Items.Cast<object>()));
                        if (combo != null)
                            combo.SelectedIndex = 2;
                        // Ending the edit commits the picked value to the cell before the page
                        // validates.
                        grid.EndEdit();
                        dialog.ValidateChildren();
                        dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.OK));
                    }),
                    ModalDriver.Answer(DialogResult.Yes));
            });
            Fact("groups", string.Join(",", manager.GroupsDictionary.EventGroups.Select(g => g.Key + ":" + g.Value.Name + ":" + g.Value.EventType)));
        }

        private void ExportSettings(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            manager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            string exports = Path.Combine(folder, "exports");
            ViewController controller = ViewController.GetViewController(manager);
            UiThread.Run(delegate
            {
                ModalDriver.Run(() => controller.DoVerb(controller.DefaultVerb),
                    ModalDriver.On<PropertySheetsDialog>(dialog =>
                    {
                        TreeView pages = dialog.PropertySheetContainerControl.PropertySheetTree;
                        // The second page node is the file export page, as the dialog's page list
                        // shows.
                        pages.SelectedNode = pages.Nodes[1];
                        Control editor = ModalDriver.Find(dialog, "FileExportSettingsEditor");
                        // The click is posted instead of called directly. It opens a modal form,
                        // and the handler for that form is the next step.
                        editor.BeginInvoke(new Action(ModalDriver.Field<ToolStripButton>(editor, "toolStripButtonAdd").PerformClick));
                    }),
                    ModalDriver.On<Ralvatix.ObjectModel.AlarmService.FileExport.Design.FileExportSettingsForm>(form =>
                    {
                        ModalDriver.Field<TextBox>(form, "settingsName").Text = "Daily";
                        ModalDriver.Field<TextBox>(form, "m_folderEdit").Text = exports;
                        ComboBox formats = ModalDriver.Field<ComboBox>(form, "m_cbOutputFormat");
                        // The format is chosen by its displayed text, "XML file".
                        formats.SelectedItem = formats.Items.Cast<object>().Single(format => format.ToString() == "XML file");
                        ModalDriver.Click(ModalDriver.Field<Button>(form, "ok_button"));
                    }),
                    ModalDriver.OnTop("PropertySheetsDialog", dialog =>
                    {
                        Control editor = ModalDriver.Find(dialog, "FileExportSettingsEditor");
                        editor.BeginInvoke(new Action(ModalDriver.Field<ToolStripButton>(editor, "toolStripButtonEdit").PerformClick));
                    }),
                    ModalDriver.On<Ralvatix.ObjectModel.AlarmService.FileExport.Design.FileExportSettingsForm>(form =>
                    {
                        // The OK button must already be enabled when the form opens for editing.
                        // The form is then cancelled so the set stays as entered.
                        Fact("editable", ModalDriver.Field<Button>(form, "ok_button").Enabled);
                        form.BeginInvoke((MethodInvoker)(() => form.DialogResult = DialogResult.Cancel));
                    }),
                    ModalDriver.OnTop("PropertySheetsDialog", dialog => dialog.BeginInvoke((MethodInvoker)(() => dialog.DialogResult = DialogResult.OK))),
                    ModalDriver.Answer(DialogResult.Yes));
            });
            // The fact reads name : folder : format for each set the manager now keeps, joined
            // with commas.
            Fact("settings", string.Join(",", manager.EventsFileExportSettings.Names().Select(name =>
            {
                IEventsProtocolFileExportOptions options = manager.EventsFileExportSettings.GetSettings(name);
                return name + ":" + options.ExportFolder + ":" + options.OutputFormat;
            })));

            // Events are stored only outside design mode.
            Project.Instance.IsDesignMode = false;
            AlarmServiceHelper.SendSimpleEvent(item, "Source1", 1, 500, "Hello");
            manager.Flush();
            // The export is chosen only by the settings name, "Daily". The folder and format come
            // from that set.
            AlarmServiceHelper.ExportEvents(item, "Daily", null);
            Fact("exported", string.Join(",", Directory.GetFiles(exports, "*", SearchOption.AllDirectories).Select(path =>
                Path.GetFileName(path).EndsWith(" Daily.XML file") + ":" + System.Xml.Linq.XDocument.Load(path).Root.Elements("Event").Count(e => e.Value.Contains("Hello")))));
            Project.Instance.IsDesignMode = true;
        }

        /// <summary>Opens a tab twice through <paramref name="open"/>: the second call finds the tab by its id and renames it.</summary>
        private string OpenTabTwice(Func<Control> open, Guid tabId)
        {
            // The tab is looked up by its id after the first open. A missing tab gives "none".
            Control first = open();
            Ralvatix.InterfaceProvider.Interfaces.IWnd tab = Ralvatix.InterfaceProvider.Shell.Instance.GetWnd(tabId);
            // The second open must return the same control that the first one did.
            bool reused = ReferenceEquals(open(), first);
            string text = tab == null ? "none" : first.GetType().Name + ":" + reused + ":" + tab.Text;
            // Closing the tab keeps it from lingering after the scenario.
            tab?.Close();
            return text;
        }

        private void Tabs(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            manager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            Project.Instance.IsDesignMode = false;
            UiThread.Run(delegate
            {
                // Tabs need the shell's main frame. It is shown and its messages are pumped before
                // any tab opens.
                using (Form frame = Ralvatix.InterfaceProvider.Shell.Instance.CreateMainFrame("Alarm test"))
                {
                    frame.Show();
                    Application.DoEvents();
                    Fact("eventsTab", OpenTabTwice(() => AlgorithmHelper.OpenTab(manager), Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmEventsProtocol.AlgorithmEventsProtocol.TabId));
                    Fact("alarmLogTab", OpenTabTwice(() => AlgorithmHelper.OpenAlarmLogTab(manager), Ralvatix.ObjectModel.AlarmService.Algorithms.AlgorithmAlarmLog.AlgorithmAlarmLog.TabId));
                }
            });
            Project.Instance.IsDesignMode = true;
        }

        private void ColumnsEditor(string folder, string file)
        {
            // Only a project is needed. The window is not bound to the item.
            CreateProject(file);
            UiThread.Run(delegate
            {
                using (var form = new Form())
                {
                    // The window is hosted in a plain form so its private tool button handler can
                    // run.
                    var window = new Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design.ActiveAlarmConditionsWindow { Dock = DockStyle.Fill };
                    form.Controls.Add(window);
                    form.Show();
                    Application.DoEvents();
                    // OnToolButton is private, so it is invoked by reflection with the window as
                    // sender. It opens the column editor, which the handler below answers.
                    ModalDriver.Run(() => window.GetType().GetMethod("OnToolButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { window, EventArgs.Empty }),
                        ModalDriver.On("AlarmsWindowColumnEditor", dialog =>
                        {
                            // The property grid shows the settings of the column picked in the
                            // list.
                            object column = ModalDriver.Field<PropertyGrid>(dialog, "m_property").SelectedObject;
                            Fact("picked", ModalDriver.Field<ListBox>(dialog, "m_listSelectedColumns").SelectedItem);
                            // The header is set through the property descriptor, the same way the
                            // grid would set it.
                            System.ComponentModel.TypeDescriptor.GetProperties(column)["ColumnHeaderText"].SetValue(column, "Changed");
                            ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                        }));
                    DataGridViewColumn changed = ModalDriver.Field<DataGridView>(window, "m_dgvActiveAlarms").Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.HeaderText == "Changed");
                    Fact("header", changed == null ? "none" : changed.HeaderText);
                    // The changed column's name is parsed as an ActiveAlarmColumnType and turned
                    // into its display name. That lets it be compared with the item picked in the
                    // list.
                    Fact("changed", changed == null ? "none" : Ralvatix.Tools.Utilities.TypeUtilities.GetEnumValueDisplayName(Enum.Parse(typeof(Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design.ActiveAlarmColumnType), changed.Name), typeof(Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design.ActiveAlarmColumnType)));
                }
            });
        }

        private static string ShownColumns(Form form)
        {
            var window = ModalDriver.Find(form, "ActiveAlarmConditionsWindow");
            // Columns are ordered by DisplayIndex, the order on screen, which can differ from
            // their order in the collection.
            return string.Join(",", ModalDriver.Field<DataGridView>(window, "m_dgvActiveAlarms").Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.Name));
        }

        private void ColumnsOrder(string folder, string file)
        {
            CreateProject(file);
            UiThread.Run(delegate
            {
                using (var form = new Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design.ActiveAlarmsForm())
                {
                    form.Show();
                    Application.DoEvents();
                    var window = ModalDriver.Find(form, "ActiveAlarmConditionsWindow");
                    ModalDriver.Run(() => window.GetType().GetMethod("OnToolButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { window, EventArgs.Empty }),
                        ModalDriver.On("AlarmsWindowColumnEditor", dialog =>
                        {
                            // All columns are unselected first, so only the two picked below are
                            // shown, after any column the editor keeps.
                            ModalDriver.Field<Button>(dialog, "m_btnUnSelectAll").PerformClick();
                            ListBox available = ModalDriver.Field<ListBox>(dialog, "m_listColumns");
                            foreach (string name in new[] { "Message", "Active" })
                            {
                                // The selection is cleared before each pick, so every click of the
                                // select button moves exactly one column.
                                available.ClearSelected();
                                available.SelectedItem = available.Items.Cast<object>().First(item => item.ToString() == name);
                                ModalDriver.Field<Button>(dialog, "m_btnSelect").PerformClick();
                            }
                            ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton"));
                        }));
                    Fact("arranged", ShownColumns(form));
                    // Closing the window saves its columns; the next window reads them back.
                    form.Close();
                }
                // A fresh form reads back the columns that the first form saved when it closed.
                using (var form = new Ralvatix.ObjectModel.ConditionManaging.ActiveAlarmConditions.Design.ActiveAlarmsForm())
                {
                    form.Show();
                    Application.DoEvents();
                    Fact("reopened", ShownColumns(form));
                    form.Close();
                }
            });
        }

        private void Windows(string folder, string file)
        {
            LocalProjectItem item = CreateProject(file);
            var manager = (AlarmManager)item.GetService(typeof(IAlarmManager));
            manager.EventsHistorySettings.FilePath = Path.Combine(folder, "events");
            Project.Instance.IsDesignMode = false;
            AlarmServiceHelper.SendSimpleEvent(item, "Source1", 1, 500, "Hello 1");
            AlarmServiceHelper.SendSimpleEvent(item, "Source2", 1, 700, "Hello 2");
            manager.Flush();
            UiThread.Run(delegate
            {
                // The window is opened from the manager. FindForm gives the form that hosts it.
                Control events = AlgorithmHelper.OpenWindow(manager);
                Form form = events.FindForm();
                Fact("eventsWindow", events.GetType().Name + ":" + form.GetType().Name + ":" + form.Text);
                // GetEvents is reached through reflection. The events it returns are sorted by
                // message to match the stored set.
                var shown = (IEnumerable)events.GetType().GetMethod("GetEvents").Invoke(events, null);
                Fact("shown", string.Join(";", shown.Cast<Ralvatix.Tools.Alarms.IEventNotification>().Select(e => e.Message).OrderBy(m => m)));
                // A second open must return the same window, not build a new one.
                Fact("reused", ReferenceEquals(AlgorithmHelper.OpenWindow(manager), events));

                Control alarms = AlgorithmHelper.OpenAlarmLogWindow(manager);
                Form alarmForm = alarms.FindForm();
                // The Alarms property is read as an Array, and a null value is recorded as "null".
                var read = (Array)alarms.GetType().GetProperty("Alarms").GetValue(alarms);
                Fact("alarmLog", alarms.GetType().Name + ":" + (alarmForm == null ? "none" : alarmForm.GetType().Name) + ":" + (read == null ? "null" : read.Length.ToString()));
                // The alarm log may have no form, which is why it is closed with a null check.
                form.Close();
                alarmForm?.Close();
            });
            Project.Instance.IsDesignMode = true;
        }
    }
}
