using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Ralvatix.Tools.ViewControllers.Trees;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>An object's script as a user edits it in DevEnv: typed in its editor, saved with the project and opened again.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvScriptsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvscripts-" + Guid.NewGuid().ToString("N"));

        public DevEnvScriptsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ScriptTypedInItsEditorIsAskedForOnClose_VerifyListsItsCompileError_ItsFixOpensTheScript_SaveAllKeepsItForTheNextOpen()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvScriptsRunner>(runner => runner.TypeScript(folder)));

            Assert.Equal("asked=1 trouble=ScriptDescriptorScriptNoCompileTrouble fix=ScriptTextEditorView:True code=this is not valid code start=int started = 1;",
                DevEnvTests.Describe(facts, "asked", "trouble", "fix", "code", "start"));
        }

        [Fact]
        public void ProjectWithAnObjectScriptSavesAndReopensWithIt()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvScriptsRunner>(runner => runner.SaveScript(folder)));

            Assert.Equal("scripts=S1 code=x = 1;", DevEnvTests.Describe(facts, "scripts", "code"));
        }

        // The arguments window, opened with the script's editor already open, follows the script; its "Add an argument
        // bound to a tag attribute" dialog has the Attribute tab, where the object's tag and its Value are picked; in Play the
        // script's start code reads and writes the tag through the argument; the script's editor, open before, checks its text reading it.
        [Fact]
        public void ArgumentBoundToATagAttributeInItsDialogIsReadAndWrittenByTheScriptInPlay()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvScriptsRunner>(runner => runner.BindArgument(folder)));

            Assert.Equal("title=Arguments - Obj1.S1 tab=True binding=AttributeBinder:Value check=? errors=0 value=7 box=? error=?",
                DevEnvTests.Describe(facts, "title", "tab", "binding", "check", "errors", "value", "box", "error"));
        }

        // 047's binder factory of "scheme is open" was registered with no factory list, so the window refused the scheme.
        [Fact]
        public void SchemeDroppedOnTheArgumentsWindowBecomesItsSchemeIsOpenArgument()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvScriptsRunner>(runner => runner.DropScheme(folder)));

            Assert.Equal("effect=Copy argument=Panel:Boolean:OpenedPresentationBinder", DevEnvTests.Describe(facts, "effect", "argument"));
        }

        // The notification filler was not registered, so the binding dialog's Attribute tab never listed a notification.
        [Fact]
        public void ArgumentsBindingDialogListsTheObjectsNotificationAndBindsItsProperty()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvScriptsRunner>(runner => runner.BindNotification(folder)));

            Assert.Equal("properties=Notification enabled,Notify on return to normal binding=NotificationPropertyBinder", DevEnvTests.Describe(facts, "properties", "binding"));
        }

        // The editor's Check compiled only the Script tab's text; a line naming nothing in the Constructor tab gave no error.
        [Fact]
        public void CheckInTheScriptEditorListsAnErrorOfItsConstructorTab()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvScriptsRunner>(runner => runner.CheckConstructor(folder)));

            Assert.Equal("errors=CS0103 The name `Missing_Arg' does not exist in the current context", DevEnvTests.Describe(facts, "errors"));
        }

        // The editor took only the font of View > Settings... > Script editor; Show line numbers changed nothing.
        // A click in its breakpoint margin was not reported to the editor (the margin was not clickable), so it set no breakpoint.
        [Fact]
        public void ShowLineNumbersOfTheScriptEditorSettingsGivesTheObjectsScriptEditorItsNumbersMargin_AClickInItsBreakpointMarginSetsABreakpoint()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvScriptsRunner>(runner => runner.LineNumbers(folder)));

            Assert.Equal("True=30 False=0 breakpoints=1", DevEnvTests.Describe(facts, "True", "False", "breakpoints"));
        }
    }

    public class DevEnvScriptsRunner : DevEnvHostRunner
    {
        private Guid m_nodeId, m_itemId;

        private TaggedObject AddObject()
        {
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var taggedObject = TaggedObject.Create();
            m_nodeId = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Obj1", taggedObject).Id;
            m_itemId = item.Id;
            return taggedObject;
        }

        /// <summary>As in the program's config, the assemblies scripts use are vital and found in the local settings folder (as in DevEnvAlarmManagerTests).</summary>
        private static void UseScriptAssemblies()
        {
            string[] vital = { "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmServiceInterfaces",
                "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.WebServicesInterfaces", "Ralvatix.ObjectModel.NotificationServiceInterfaces" };
            System.Reflection.FieldInfo vitalField = typeof(HostConfiguration).GetField("_vitalAssemblies", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            vitalField.SetValue(HostConfiguration.Instance, ((string[])vitalField.GetValue(HostConfiguration.Instance)).Concat(vital).Distinct().ToArray());
            Directory.CreateDirectory(HostConfiguration.Instance.LocalSettingsPath);
            foreach (string name in vital)
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll"), Path.Combine(HostConfiguration.Instance.LocalSettingsPath, name + ".dll"), true);
        }

        /// <summary>The object's scripts, with their user code, in the project as a new open reads it.</summary>
        private void Reopen(string file)
        {
            Project.Open(file);
            var taggedObject = (TaggedObject)((ITaggedObjectTreeNode)Project.Instance.ProjectItems[m_itemId].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[m_nodeId]).PeekObject();
            var scripts = taggedObject.ScriptDescriptors.Cast<ScriptDescriptor>().ToList();
            Fact("scripts", string.Join(",", scripts.Select(script => script.Name)));
            Fact("code", string.Join(",", scripts.Select(script => ((BoundValueBasedScriptModule)script.ScriptModule).UserCode)));
            Fact("start", string.Join(",", scripts.Select(script => script.ScriptModule.ConstructorUser)));
            Project.Instance.Dispose();
        }

        /// <summary>Create / script opens the script's editor; the text typed in its script and start tabs, the tab closed (Yes to its question), Verify
        /// (scripts compiled), its first error's Fix, and Save all, exit; the project opened again.</summary>
        public string[] TypeScript(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var taggedObject = AddObject();
                new Ralvatix.ObjectModel.Wizards.NewScriptDescriptorWizard().Activate("S1", taggedObject);
                var script = taggedObject.ScriptDescriptors.Cast<ScriptDescriptor>().Single();
                var window = Shell.Instance.GetWnd(script);
                var editor = (Ralvatix.ObjectModel.ScriptManaging.Design.ScriptTextEditorView)window.Editor;
                // The text boxes of the script and start (Constructor) tabs, typed into as the user types.
                var tabs = AllControls(editor.EditorControl).OfType<TabControl>().First();
                foreach (var typed in new[] { new { Tab = 0, Text = "this is not valid code" }, new { Tab = 2, Text = "int started = 1;" } })
                {
                    tabs.SelectedIndex = typed.Tab;
                    var box = tabs.TabPages[typed.Tab].Controls.Cast<Control>().SelectMany(AllControls).OfType<TextBox>().First();
                    box.Focus();
                    box.SelectedText = typed.Text;
                }
                Fact("asked", ModalDriver.Run(() => window.Close(), ModalDriver.Answer(DialogResult.Yes)));

                VerifyCompilingScripts(script);
                var troubles = Ralvatix.Tools.VerificationServices.VerificationManager.Instance.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                    .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).ToList();
                Fact("trouble", string.Join(",", troubles.Select(trouble => trouble.GetType().Name).Distinct()));
                // The Verification window's Fix of the first error, with the script's editor closed.
                troubles.First(trouble => trouble.IsHasFix).Fix();
                Application.DoEvents();
                window = Shell.Instance.GetWnd(script);
                Fact("fix", window == null ? "none" : window.Editor.GetType().Name + ":" + window.IsOpen);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            }, Reopen);
        }

        /// <summary>An object with a tag of a library type; its script's editor, then View / Arguments; the window's add-with-binding
        /// button, the dialog's Attribute tab: the tag in the browser, Value in its list, OK; start code adding 7 to the argument; Play.</summary>
        public string[] BindArgument(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var taggedObject = AddObject();
                var typeNode = new TagDescriptorTypeTreeNode("Analog", new TagDescriptorType());
                Project.Instance.ProjectItems.Cast<IProjectItem>().Single(i => i.Name == "Lib").GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
                typeNode.StoredObject.AttributeDescriptors.Add(new Ralvatix.ObjectModel.AttributeManaging.AttributeDescriptor("Value", Ralvatix.Tools.AttributeValue.TypeCode.Single));
                var tag = new TagDescriptor("T", typeNode.StoredObject);
                taggedObject.TagDescriptors.Add(tag);
                new Ralvatix.ObjectModel.Wizards.NewScriptDescriptorWizard().Activate("S1", taggedObject);
                var script = taggedObject.ScriptDescriptors.Cast<ScriptDescriptor>().Single();
                Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewCreateArgumentWindowCommandId);
                var arguments = ModalDriver.Field<Control>(Ralvatix.ObjectModel.Views.ArgumentsView.Instance, "m_argumentsControl");
                ModalDriver.PumpUntil(() => arguments.Parent != null && arguments.Parent.Text.Contains(" - "));
                Fact("title", arguments.Parent.Text);

                ModalDriver.Run(() => ModalDriver.Field<ToolStripButton>(arguments, "_addArgumentWithBindingButton").PerformClick(),
                    ModalDriver.On<ObjectBinderEditorForm>(form =>
                    {
                        var tabs = ModalDriver.Field<TabControl>(form, "m_tabControl");
                        TabPage page = tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Controls[0] is AttributeBinderEditorControl);
                        Fact("tab", page != null);
                        tabs.SelectedTab = page;
                        var editor = page.Controls[0];
                        // The user's click on the tag in the browser's list, then on its Value.
                        ModalDriver.Field<ProjectBrowserControl>(editor, "m_projectViewerControl").SelectedNode = tag;
                        Application.DoEvents();
                        ListView list = ModalDriver.Field<AttributeSelectorControl>(editor, "m_attributeSelectorControl").AttributeListView;
                        list.Items.Cast<ListViewItem>().Single(item => item.Text == "Value").Selected = true;
                        ModalDriver.Click(ModalDriver.Field<Button>(form, "m_OKButton"));
                    }),
                    ModalDriver.Answer(DialogResult.Yes));
                var argument = script.ScriptModule.ArgumentEngine.Arguments.Cast<Ralvatix.Tools.Scripting.Arguments.Argument>().Single();
                Fact("binding", argument.ObjectBinder == null ? "-" : argument.ObjectBinder.GetType().Name + ":" + argument.ObjectBinder.Locator.GetName(taggedObject.Owner));
                script.ScriptModule.ConstructorUser = argument.NameForScript + " = " + argument.NameForScript + " + 7;";
                UseScriptAssemblies();
                // The editor, open since before the argument was added: its script tab reads the argument, its Check compiles it.
                var editor = (Ralvatix.ObjectModel.ScriptManaging.Design.ScriptTextEditorView)Shell.Instance.GetWnd(script).Editor;
                var scriptBox = AllControls(editor.EditorControl).OfType<TabControl>().First().TabPages[0].Controls.Cast<Control>().SelectMany(AllControls).OfType<TextBox>().First();
                scriptBox.Focus();
                scriptBox.SelectedText = "object read = " + argument.NameForScript + ";";
                ModalDriver.Run(() => AllControls(editor.EditorControl).OfType<ToolStrip>().First().Items.Cast<ToolStripItem>().Single(item => item.Text == "Check").PerformClick(),
                    ModalDriver.On("MessageBoxForm", form => { Fact("check", ModalDriver.Field<string>(form, "msgbox_text")); form.DialogResult = DialogResult.OK; }));
                Fact("errors", AllControls(editor.EditorControl).OfType<ListView>().First().Items.Count);
                ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugPlayCommandId), ModalDriver.On("MessageBoxForm", form => { Fact("box", ModalDriver.Field<string>(form, "msgbox_text").Replace("=", ":")); form.DialogResult = DialogResult.Yes; }));
                var node = (ITaggedObjectTreeNode)taggedObject.Owner;
                ModalDriver.PumpUntil(() => node.DataAccess.GetValue("T", "Value").AsSingle == 7);
                Fact("value", node.DataAccess.GetValue("T", "Value").AsSingle);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.DebugStopCommandId);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            });
        }

        /// <summary>An object with a scheme and a script in its editor, View / Arguments; the scheme's row dragged from the project window's list
        /// (its data object, as the list packs it) over the window's grid and dropped there.</summary>
        public string[] DropScheme(string folder)
        {
            return InArgumentsWindow(folder, taggedObject => Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards(Ralvatix.ObjectModel.Wizards.NewPresentationWizard.WizardCategory)
                .OfType<Ralvatix.ObjectModel.Wizards.NewPresentationWizard>().First(w => w.GetType().Name == "NewMnemoschemeWizard").AddItem("Panel", taggedObject), (scheme, script, arguments) =>
            {
                var grid = ModalDriver.Field<DataGridView>(arguments, "m_dataGridView");
                var dragged = new ClipboardBoundObjectCollection();
                dragged.Add((IClipboardBoundObject)scheme);
                var args = new DragEventArgs(ClipboardBoundObjectFactory.Pack(dragged), 0, 10, 10, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link, DragDropEffects.None);
                Action<string> send = name => typeof(Control).GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(grid, new object[] { args });
                send("OnDragOver");
                Fact("effect", args.Effect);
                send("OnDragDrop");
                Fact("argument", string.Join(",", script.ScriptModule.ArgumentEngine.Arguments.Cast<Ralvatix.Tools.Scripting.Arguments.Argument>()
                    .Select(argument => argument.Name + ":" + argument.TypeCode + ":" + (argument.ObjectBinder == null ? "-" : argument.ObjectBinder.GetType().Name))));
            });
        }

        /// <summary>An object with an e-mail notification and a script; View / Arguments, the add-with-binding button, the dialog's Attribute
        /// tab: the notification in the browser, its first property, OK.</summary>
        public string[] BindNotification(string folder)
        {
            return InArgumentsWindow(folder, taggedObject => new Ralvatix.ObjectModel.Wizards.NewNotificationEmailWizard().AddItem("N1", taggedObject), (notification, script, arguments) =>
            {
                ModalDriver.Run(() => ModalDriver.Field<ToolStripButton>(arguments, "_addArgumentWithBindingButton").PerformClick(),
                    ModalDriver.On<ObjectBinderEditorForm>(form =>
                    {
                        var tabs = ModalDriver.Field<TabControl>(form, "m_tabControl");
                        TabPage page = tabs.TabPages.Cast<TabPage>().First(p => p.Controls[0] is AttributeBinderEditorControl);
                        tabs.SelectedTab = page;
                        var editor = page.Controls[0];
                        // The user's click on the notification in the browser.
                        ModalDriver.Field<ProjectBrowserControl>(editor, "m_projectViewerControl").SelectedNode = notification;
                        Application.DoEvents();
                        ListView list = ModalDriver.Field<AttributeSelectorControl>(editor, "m_attributeSelectorControl").AttributeListView;
                        Fact("properties", string.Join(",", list.Items.Cast<ListViewItem>().Select(item => item.Text)));
                        list.Items[0].Selected = true;
                        ModalDriver.Click(ModalDriver.Field<Button>(form, "m_OKButton"));
                    }),
                    ModalDriver.Answer(DialogResult.Yes));
                var argument = script.ScriptModule.ArgumentEngine.Arguments.Cast<Ralvatix.Tools.Scripting.Arguments.Argument>().Single();
                Fact("binding", argument.ObjectBinder == null ? "-" : argument.ObjectBinder.GetType().Name);
            });
        }

        /// <summary>The project opened, an object with what <paramref name="add"/> makes and a script, View / Arguments showing the script's
        /// arguments; <paramref name="work"/> is handed what was made, the script and the window's control; then Save all.</summary>
        private string[] InArgumentsWindow(string folder, Func<TaggedObject, object> add, Action<object, ScriptDescriptor, Control> work)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var taggedObject = AddObject();
                object added = add(taggedObject);
                new Ralvatix.ObjectModel.Wizards.NewScriptDescriptorWizard().Activate("S1", taggedObject);
                var script = taggedObject.ScriptDescriptors.Cast<ScriptDescriptor>().Single();
                Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewCreateArgumentWindowCommandId);
                var arguments = ModalDriver.Field<Control>(Ralvatix.ObjectModel.Views.ArgumentsView.Instance, "m_argumentsControl");
                ModalDriver.PumpUntil(() => arguments.Parent != null && arguments.Parent.Text.Contains(" - "));
                work(added, script, arguments);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            });
        }

        /// <summary>Create / script opens the script's editor; a line naming nothing typed in its start (Constructor) tab, the editor's Check.</summary>
        public string[] CheckConstructor(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                UseScriptAssemblies();
                var taggedObject = AddObject();
                new Ralvatix.ObjectModel.Wizards.NewScriptDescriptorWizard().Activate("S1", taggedObject);
                var editor = (Ralvatix.ObjectModel.ScriptManaging.Design.ScriptTextEditorView)Shell.Instance.GetWnd(taggedObject.ScriptDescriptors.Cast<ScriptDescriptor>().Single()).Editor;
                var tabs = AllControls(editor.EditorControl).OfType<TabControl>().First();
                tabs.SelectedIndex = 2;
                var box = tabs.TabPages[2].Controls.Cast<Control>().SelectMany(AllControls).OfType<TextBox>().First();
                box.Focus();
                box.SelectedText = "Missing_Arg = 5;";
                ModalDriver.Run(() => AllControls(editor.EditorControl).OfType<ToolStrip>().First().Items.Cast<ToolStripItem>().Single(item => item.Text == "Check").PerformClick(),
                    ModalDriver.On("MessageBoxForm", form => form.DialogResult = DialogResult.OK));
                Fact("errors", string.Join(",", AllControls(editor.EditorControl).OfType<ListView>().First().Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text + " " + item.SubItems[2].Text)));
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            });
        }

        /// <summary>Show line numbers set on the script editor's settings page, Yes then No; each time a new script of the object opened by Create / script.
        /// In the last editor, once laid out, a click in the breakpoint margin beside the first line, then Save all.</summary>
        public string[] LineNumbers(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var taggedObject = AddObject();
                var settings = (Ralvatix.Tools.Scripting.ScriptEditorSettings.ScriptEditorGlobalConfigurationItem)GlobalConfiguration.GetItem(typeof(Ralvatix.Tools.Scripting.ScriptEditorSettings.ScriptEditorGlobalConfigurationItem));
                Control margin = null;
                foreach (bool show in new[] { true, false })
                {
                    settings.ShowLineNumbers = show;
                    new Ralvatix.ObjectModel.Wizards.NewScriptDescriptorWizard().Activate("S" + show, taggedObject);
                    var editor = (Ralvatix.ObjectModel.ScriptManaging.Design.ScriptTextEditorView)Shell.Instance.GetWnd(taggedObject.ScriptDescriptors.Cast<ScriptDescriptor>().Single(script => script.Name == "S" + show)).Editor;
                    Fact(show.ToString(), AllControls(editor.EditorControl).OfType<ScintillaNET.Scintilla>().First().Margins.Margin0.Width);
                    margin = AllControls(editor.EditorControl).First(control => control.GetType().Name == "MarginPanel");
                }
                Application.DoEvents();
                typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(margin, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                Fact("breakpoints", taggedObject.ScriptDescriptors.Cast<ScriptDescriptor>().Single(script => script.Name == "SFalse").ScriptModule.Breakpoints.Count(breakpoint => breakpoint.LineNumber == 1));
            });
        }

        /// <summary>An object with a script whose code is set, Save all, exit; the project opened again.</summary>
        public string[] SaveScript(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var taggedObject = AddObject();
                var script = (ScriptDescriptor)new Ralvatix.ObjectModel.Wizards.NewScriptDescriptorWizard().AddItem("S1", taggedObject);
                ((BoundValueBasedScriptModule)script.ScriptModule).UserCode = "x = 1;";
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            }, Reopen);
        }
    }
}
