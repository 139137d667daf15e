using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging.Design;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Devenv;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>DevEnv's Play, Stop, Save all and File / Exit with editors open and runtime parts that run threads.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvPlayAndExitTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvplay-" + Guid.NewGuid().ToString("N"));

        public DevEnvPlayAndExitTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void PlayWithTheTypesAttributeGridInEditStarts_StopAndPlayAgainWork_OneExitEnds()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.PlayWithTypeEditor(folder)));

            Assert.Equal("inEdit=True play=True again=True boxes= exited=True closed=True", DevEnvTests.Describe(facts, "inEdit", "play", "again", "boxes", "exited", "closed"));
        }

        [Fact]
        public void ExitAfterPlayAndStopEndsTheOpcAeConnectorsTimerThread()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.ExitAfterPlayWithConnector(folder)));

            Assert.Equal("timer=True exited=True timerAlive=False", DevEnvTests.Describe(facts, "timer", "exited", "timerAlive"));
        }

        [Fact]
        public void ASavedColumnWidthBelowTheMinimumOpensTheViewsTabAtTheMinimum()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.NarrowSavedColumn(folder)));

            Assert.Equal("boxes= width=True", DevEnvTests.Describe(facts, "boxes", "width"));
        }

        [Fact]
        public void SaveAllLeavesNothingChanged_ANewLibraryAndAfterPlay()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.SaveAllThenExit(folder)));

            Assert.Equal("afterLibrary=False afterPlay=False boxes= exited=True", DevEnvTests.Describe(facts, "afterLibrary", "afterPlay", "boxes", "exited"));
        }

        [Fact]
        public void SaveAllLeavesNothingChanged_ANewBlankProjectWithAnObjectScriptInItsEditor()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvPlayAndExitRunner>(runner => runner.SaveAllBlankProjectThenExit(folder)));

            Assert.Equal("afterSave=False boxes= exited=True", DevEnvTests.Describe(facts, "afterSave", "boxes", "exited"));
        }
    }

    public class DevEnvPlayAndExitRunner : DevEnvHostRunner
    {
        private readonly List<string> m_boxes = new List<string>();

        /// <summary>Answers each modal box (an error box or a save question) with OK and notes its texts.</summary>
        private Timer AnswerBoxes()
        {
            var timer = new Timer { Interval = 150 };
            timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                {
                    m_boxes.Add(string.Join("|", AllControls(box).Select(c => c.Text).Where(t => t.Length > 0)).Replace("=", ":"));
                    box.DialogResult = DialogResult.OK;
                }
            };
            timer.Start();
            return timer;
        }

        private static void Invoke(Guid command)
        {
            Shell.Instance.InvokeCommand(command);
            Pump(300);
        }

        /// <summary>A library tag type made by its wizard opens in its editor; a new attribute typed into its grid stays in edit; Debug / Play, Stop, Play, Stop; File / Exit with the editor open.</summary>
        public string[] PlayWithTypeEditor(string folder)
        {
            Timer timer = null;
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                new NewSimpleTagDescriptorTypeWizard().Activate("Level", library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode);
                Project.Instance.Save();
                timer = AnswerBoxes();
                Pump(500);
                var type = library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Cast<TagDescriptorTypeTreeNode>().Single().StoredObject;
                var grid = AllControls(AllControls((Control)Shell.Instance.GetWnd(type).Editor).OfType<AttributeDescriptorCollectionEditorControl>().First())
                    .OfType<DataGridView>().First();
                grid.CurrentCell = grid[1, grid.RowCount - 1];
                grid.BeginEdit(true);
                grid.EditingControl.Text = "Level2";
                grid.NotifyCurrentCellDirty(true);
                Pump(300);
                Fact("inEdit", grid.IsCurrentCellInEditMode);
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                Fact("play", !Project.Instance.IsDesignMode);
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                Fact("again", !Project.Instance.IsDesignMode);
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                Project.Instance.Save();
            }, file =>
            {
                timer.Stop();
                Fact("boxes", string.Join(",", m_boxes));
            });
        }

        /// <summary>An OPC AE connector whose server cannot be had: Play starts its server-check timer thread; Stop, then File / Exit.</summary>
        public string[] ExitAfterPlayWithConnector(string folder)
        {
            System.Threading.Thread worker = null;
            return RunInMainFrame(folder, file =>
            {
                PlugIn("Ralvatix.ObjectModel.OPCAEConnector");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
                var connector = (TaggedObject)AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.OPCAEConnector")
                    .GetType("Ralvatix.ObjectModel.OPCAEConnector.OPCAEConnectorObject").GetMethod("Create").Invoke(null, new object[] { "Conn1", Guid.Empty, "Plant.AE.1", "Plant AE server", "" });
                connector.GetType().GetProperty("Attributes").GetSetMethod(true).Invoke(connector, new object[] { new Dictionary<int, IList<Ralvatix.Tools.Alarms.EventAttribute>>() });
                var node = (ITaggedObjectTreeNode)((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
                root.Nodes.Add((ObjectTreeNode)node);
                Project.Instance.Save();
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                var timerThread = node.DataAccess.GetType().GetField("m_checkOPCServerStatusTimer", flags).GetValue(node.DataAccess);
                worker = timerThread == null ? null : (System.Threading.Thread)timerThread.GetType().GetField("m_workerThread", flags).GetValue(timerThread);
                Fact("timer", worker != null && worker.IsAlive);
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                Project.Instance.Save();
            }, file => Fact("timerAlive", worker != null && worker.IsAlive));
        }

        /// <summary>An object's Views tab after its list's per-user column settings hold a width below a column's minimum.</summary>
        public string[] NarrowSavedColumn(string folder)
        {
            Timer timer = null;
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", TaggedObject.Create());
                Project.Instance.Save();
                timer = AnswerBoxes();
                var window = ProjectWindow();
                var tree = AllControls(window.Control).OfType<TreeView>().First();
                ModalDriver.PumpUntil(() => { tree.ExpandAll(); return AllNodes(tree.Nodes).Any(n => n.Text == "Tank"); });
                tree.SelectedNode = AllNodes(tree.Nodes).First(n => n.Text == "Tank");
                Pump(1000);
                var editor = AllControls(window.Control).First(control => control.GetType().Name == "CollectionEditorControl");
                var list = AllControls(editor).OfType<Ralvatix.ObjectModel.Trees.Design.CollectionEditorDataGridView>().First();
                var tabs = ModalDriver.Field<TD.SandDock.TabControl>(editor, "m_tabControl");
                Func<Type, TD.SandDock.TabPage> page = filter => tabs.TabPages.OfType<TD.SandDock.TabPage>().First(p => filter.IsInstanceOfType(p.Tag));
                tabs.SelectedPage = page(typeof(Ralvatix.ObjectModel.ViewControllers.PresentationFilter));
                Pump(500);
                // The Views list's columns (the number column aside) narrowed below their minimum; the Tags tab saves their settings, the Views tab loads them.
                foreach (DataGridViewColumn column in list.Columns.Cast<DataGridViewColumn>().Skip(1))
                {
                    column.MinimumWidth = 2;
                    column.Width = 2;
                }
                tabs.SelectedPage = page(typeof(Ralvatix.ObjectModel.ViewControllers.TagDescriptorFilter));
                Pump(500);
                tabs.SelectedPage = page(typeof(Ralvatix.ObjectModel.ViewControllers.PresentationFilter));
                Pump(500);
                Fact("width", list.Columns.Count > 0 && list.Columns.Cast<DataGridViewColumn>().Skip(1).All(column => column.Width >= column.MinimumWidth && column.MinimumWidth > 2));
            }, file =>
            {
                timer.Stop();
                Fact("boxes", string.Join(",", m_boxes));
            });
        }

        /// <summary>A new library item, Save all; Play, Stop, Save all; File / Exit at once asks nothing.</summary>
        public string[] SaveAllThenExit(string folder)
        {
            Timer timer = null;
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", TaggedObject.Create());
                Invoke(UICommandsRegistrator.FileSaveAllCommandId);
                Fact("afterLibrary", Project.Instance.IsDirty + Dirt());
                Invoke(UICommandsRegistrator.DebugPlayCommandId);
                Invoke(UICommandsRegistrator.DebugStopCommandId);
                Invoke(UICommandsRegistrator.FileSaveAllCommandId);
                Fact("afterPlay", Project.Instance.IsDirty + Dirt());
                timer = AnswerBoxes();
            }, file =>
            {
                timer.Stop();
                Fact("boxes", string.Join(",", m_boxes));
            });
        }

        /// <summary>File / New blank project (with the shared system library), a new item with an object, Create / New script (its editor opens; the save first compiles the item's script assembly), Save all; File / Exit at once asks nothing.</summary>
        public string[] SaveAllBlankProjectThenExit(string folder)
        {
            Timer timer = null;
            return RunInMainFrame(folder, file =>
            {
                string shared = Path.Combine(Ralvatix.Tools.HostFramework.HostConfiguration.Instance.GlobalSettingsPath, "SharedProjectItems");
                Directory.CreateDirectory(shared);
                foreach (string sharedItem in Directory.GetFiles(Path.Combine(Path.GetDirectoryName(typeof(Project).Assembly.Location), "SharedProjectItems")))
                    File.Copy(sharedItem, Path.Combine(shared, Path.GetFileName(sharedItem)));
                NewBlankProjectDialog(folder, dialog => ModalDriver.Click(ModalDriver.Field<Button>(dialog, "m_OKButton")));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var taggedObject = TaggedObject.Create();
                ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Obj1", taggedObject);
                new NewScriptDescriptorWizard().Activate("S1", taggedObject);
                Pump(300);
                Invoke(UICommandsRegistrator.FileSaveAllCommandId);
                Fact("afterSave", Project.Instance.IsDirty + Dirt());
                timer = AnswerBoxes();
            }, file =>
            {
                timer.Stop();
                Fact("boxes", string.Join(",", m_boxes));
            });
        }

        private static string Dirt()
        {
            return string.Join("", Project.Instance.ProjectItems.Cast<IProjectItem>()
                .Where(item => ((Ralvatix.Tools.IPersistenceService)item.GetService(typeof(Ralvatix.Tools.IPersistenceService)))?.IsDirty == true)
                .Select(item => " " + item.Name));
        }
    }
}
