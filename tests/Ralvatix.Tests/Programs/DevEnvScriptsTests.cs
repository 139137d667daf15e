using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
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
        public void ScriptTypedInItsEditorIsAskedForOnClose_VerifyListsItsCompileError_SaveAllKeepsItForTheNextOpen()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvScriptsRunner>(runner => runner.TypeScript(folder)));

            Assert.Equal("asked=1 trouble=ScriptDescriptorScriptNoCompileTrouble code=this is not valid code start=int started = 1;",
                DevEnvTests.Describe(facts, "asked", "trouble", "code", "start"));
        }

        [Fact]
        public void ProjectWithAnObjectScriptSavesAndReopensWithIt()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvScriptsRunner>(runner => runner.SaveScript(folder)));

            Assert.Equal("scripts=S1 code=x = 1;", DevEnvTests.Describe(facts, "scripts", "code"));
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
        /// (scripts compiled) and Save all, exit; the project opened again.</summary>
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
                Fact("trouble", string.Join(",", Ralvatix.Tools.VerificationServices.VerificationManager.Instance.TroubleGroups.Cast<Ralvatix.Tools.VerificationServices.TroubleGroup>()
                    .SelectMany(group => group.Troubles.Cast<Ralvatix.Tools.VerificationServices.Trouble>()).Select(trouble => trouble.GetType().Name).Distinct()));
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
            }, Reopen);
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
