using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>A scheme's data sources and a tabular trend as DevEnv's main frame runs them.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvEventsAndDataSourcesTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvevents-" + Guid.NewGuid().ToString("N"));

        public DevEnvEventsAndDataSourcesTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void SchemesDataSourcesOpenWithAnEmptyClipboardAndAfterARestart()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvEventsRunner>(runner => runner.SchemeDataSources(folder)));

            Assert.Equal("clipboard=null canPaste=False parameters=1 reopened=1 removeEnabled=False", DevEnvTests.Describe(facts, "clipboard", "canPaste", "parameters", "reopened", "removeEnabled"));
        }

        [Fact]
        public void DataSourcesEditsLeftInTheirEditorAreSavedAs_AskedForOnExit_SavedOnClosingTheProject()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvEventsRunner>(runner => runner.UnsavedDataSourcesOnSaveAsExitAndClose(folder)));

            Assert.Equal("savedAs=1 exitAsked=1 stillOpen=True closeAsked=1 reopened=2 exited=True", DevEnvTests.Describe(facts, "savedAs", "exitAsked", "stillOpen", "closeAsked", "reopened", "exited"));
        }

        [Fact]
        public void UpOnAParameterNamedAsADataSourceMovesTheParameterPage()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvEventsRunner>(runner => runner.MoveParameterNamedAsADataSource(folder)));

            Assert.Equal("parameters=P2,P1 dataSources=P2", DevEnvTests.Describe(facts, "parameters", "dataSources"));
        }

        [Fact]
        public void TabularTrendIsPlacedOnASchemeByTheCreationTool()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvEventsRunner>(runner => runner.PlaceTabularTrend(folder)));

            Assert.Equal("placed=1 width=200 columns=2 finite=True", DevEnvTests.Describe(facts, "placed", "width", "columns", "finite"));
        }
    }

    public class DevEnvEventsRunner : DevEnvHostRunner
    {
        /// <summary>
        /// A scheme's "Data sources and parameters..." (its view controller's verb) with an empty clipboard: the editor's paste check
        /// (the shell's UI update of Edit / Paste) offers no paste; a data source added and saved; after the project is opened again the
        /// editor opens with it, nothing selected.
        /// </summary>
        public string[] SchemeDataSources(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var scheme = AddScheme("S1");
                scheme.Save();
                Project.Instance.Save();
                Clipboard.Clear();
                Fact("clipboard", Clipboard.GetDataObject() == null ? "null" : "data");
                Func<Ralvatix.ObjectModel.PresentationManaging.Presentation> presentation = SchemeS1;
                Func<Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl> open = OpenDataSources;
                var editor = open();
                var paste = new Ralvatix.InterfaceProvider.Command(new Ralvatix.InterfaceProvider.CommandInfo { CommandId = System.ComponentModel.Design.StandardCommands.Paste });
                editor.OnUIUpdate(paste);
                Fact("canPaste", paste.Enabled);
                // Add on the Parameters node adds a parameter; File / Save all, the editor still open, hands it to the scheme and saves it.
                AddParameter(editor);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                Fact("parameters", presentation().ParameterDescriptors.Count);
                ModalDriver.Run(() => Shell.Instance.GetWnd(presentation().FullName + "DataSourcesAndParametersCollectionsEditor").Close(), ModalDriver.Answer(DialogResult.No));
                Project.Instance.Dispose();
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                editor = open();
                Fact("reopened", AllControls(editor).OfType<TreeView>().First().Nodes[1].Nodes.Count);
                Fact("removeEnabled", AllControls(editor).OfType<ToolStrip>().First(bar => bar.Name == "m_toolBar").Items.Cast<ToolStripItem>().Skip(1).First().Enabled);
            });
        }

        /// <summary>
        /// A parameter added in a scheme's "Data sources and parameters...", the editor left open: File / Save project as (to another folder)
        /// saves it into the copy it opens; another one added there, File / Exit asks and Cancel keeps DevEnv open; File / Close project
        /// asks and Yes saves it (the project opened again holds both).
        /// </summary>
        public string[] UnsavedDataSourcesOnSaveAsExitAndClose(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                AddScheme("S1").Save();
                Project.Instance.Save();
                AddParameter(OpenDataSources());
                string copy = Path.Combine(folder, "copy");
                Directory.CreateDirectory(copy);
                // Mono's folder browser (its tree names its dialog); the copy, marked changed by CopyProjectTo, is closed for the one opened: its save question is answered No.
                ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveProjectAsCommandId),
                    new ModalDriver.Step
                    {
                        Find = () => Application.OpenForms.Cast<Form>().LastOrDefault(form => ModalDriver.Find(form, "FolderBrowserTreeView") != null),
                        Act = form =>
                        {
                            ModalDriver.Field<FolderBrowserDialog>(ModalDriver.Find(form, "FolderBrowserTreeView"), "parentDialog").SelectedPath = copy;
                            form.DialogResult = DialogResult.OK;
                        },
                    }, ModalDriver.Answer(DialogResult.No));
                Fact("savedAs", Project.Instance.FileName.StartsWith(copy) ? SchemeS1().ParameterDescriptors.Count : -1);
                AddParameter(OpenDataSources());
                Fact("exitAsked", ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileExitCommandId), ModalDriver.Answer(DialogResult.Cancel)));
                Fact("stillOpen", Project.Instance != null && Shell.Instance.MainFrame.Visible);
                Fact("closeAsked", ModalDriver.Run(() => Shell.Instance.InvokeCommand(UICommandsRegistrator.FileCloseCommandId), ModalDriver.Answer(DialogResult.Yes)));
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", Path.Combine(copy, Path.GetFileName(file)) });
                Fact("reopened", SchemeS1().ParameterDescriptors.Count);
            });
        }

        /// <summary>
        /// A scheme with parameters P1, P2 and a data source P2: in its "Data sources and parameters..." Up on the parameter P2's page
        /// moves that page under Parameters, the data source's page stays.
        /// </summary>
        public string[] MoveParameterNamedAsADataSource(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var scheme = AddScheme("S1");
                scheme.ParameterDescriptors.Add(new Ralvatix.Tools.Parameters.ViewParameter("P1", typeof(int), 0));
                scheme.ParameterDescriptors.Add(new Ralvatix.Tools.Parameters.ViewParameter("P2", typeof(int), 0));
                WizardBase.GetWizards(Ralvatix.ObjectModel.PresentationManaging.DataSourceDescriptorWizard.WizardCategory).OfType<Ralvatix.ObjectModel.PresentationManaging.DataSourceDescriptorWizard>()
                    .Single(w => w.GetType().Name == "TagGroupDataSource2Wizard").AddItem("P2", scheme.DataSourceDescriptors);
                scheme.Save();
                Project.Instance.Save();
                var editor = OpenDataSources();
                var tree = AllControls(editor).OfType<TreeView>().First();
                tree.SelectedNode = tree.Nodes[1].Nodes[1];
                ModalDriver.Field<ToolStrip>(editor, "m_toolBar").Items.OfType<ToolStripButton>().ElementAt(2).PerformClick();
                Fact("parameters", string.Join(",", tree.Nodes[1].Nodes.Cast<TreeNode>().Select(node => node.Text)));
                Fact("dataSources", string.Join(",", tree.Nodes[0].Nodes.Cast<TreeNode>().Select(node => node.Text)));
                ModalDriver.Run(() => Shell.Instance.GetWnd(SchemeS1().FullName + "DataSourcesAndParametersCollectionsEditor").Close(), ModalDriver.Answer(DialogResult.No));
                Project.Instance.Dispose();
            });
        }

        private static Ralvatix.ObjectModel.PresentationManaging.Presentation SchemeS1()
        {
            return (Ralvatix.ObjectModel.PresentationManaging.Presentation)((TaggedObjectHolderTreeNode)Project.Instance.ProjectItems.Cast<IProjectItem>()
                .First(i => i.Name == "Item1").GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes["Obj1"]).StoredObject.Presentations["S1"];
        }

        /// <summary>The scheme's "Data sources and parameters..." (its view controller's verb) and the editor it opens.</summary>
        private static Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl OpenDataSources()
        {
            Ralvatix.Tools.ViewControllers.ViewController.GetViewController(SchemeS1()).DoVerb(Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditDataSourcesAndParametersVerbId);
            Application.DoEvents();
            return (Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl)Shell.Instance.GetWnd(SchemeS1().FullName + "DataSourcesAndParametersCollectionsEditor").Editor;
        }

        /// <summary>Add on the editor's Parameters node.</summary>
        private static void AddParameter(Control editor)
        {
            AllControls(editor).OfType<TreeView>().First().SelectedNode = AllControls(editor).OfType<TreeView>().First().Nodes[1];
            AllControls(editor).OfType<ToolStrip>().First(bar => bar.Name == "m_toolBar").Items[0].PerformClick();
        }

        /// <summary>The Tabular trend's tool on a scheme open in its editor: a left-button drag on the drawing surface places it, as the design handler creates a primitive.</summary>
        public string[] PlaceTabularTrend(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                PlugIn("Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var scheme = AddScheme("S1");
                scheme.Save();
                Project.Instance.Save();
                var controller = Ralvatix.Tools.ViewControllers.ViewController.GetViewController(scheme);
                controller.DoVerb(controller.DefaultVerb);
                var mnemoscheme = ((Ralvatix.SCADA.Core.Mnemoschemes.MnemoschemePresentationControl)Shell.Instance.GetWnd(scheme).Editor).Mnemoscheme;
                var host = (Ralvatix.GraphicEngine.HostOnControl)mnemoscheme.Host;
                ModalDriver.PumpUntil(() => host.Control.Visible);
                // As the Tabular trend's toolbar button sets the design handler's tool.
                var handler = (Ralvatix.GraphicEngine.DesignHandler)host.Handler;
                handler.CreationType = typeof(Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend.TabularTrend);
                handler.ToolTypes = Ralvatix.GraphicEngine.ToolTypes.CreatePrimitive;
                foreach (var step in new[] { Tuple.Create("OnMouseDown", 20, MouseButtons.Left), Tuple.Create("OnMouseMove", 120, MouseButtons.Left), Tuple.Create("OnMouseMove", 220, MouseButtons.Left), Tuple.Create("OnMouseUp", 220, MouseButtons.Left) })
                {
                    System.Windows.Forms.Cursor.Position = host.Control.PointToScreen(new Point(step.Item2, step.Item2));
                    typeof(Control).GetMethod(step.Item1, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(host.Control, new object[] { new MouseEventArgs(step.Item3, 1, step.Item2, step.Item2, 0) });
                }
                var trends = mnemoscheme.Items.OfType<Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend.TabularTrend>().ToList();
                Fact("placed", trends.Count);
                if (trends.Count == 1)
                {
                    Fact("width", Math.Round(trends[0].Width));
                    Fact("columns", trends[0].Columns.Count);
                    Fact("finite", trends[0].Columns.Cast<Ralvatix.GraphicEngine.Primitives.PrimitiveTable.TableItem>().All(column => !float.IsInfinity(column.Width) && !float.IsNaN(column.Width)));
                }
                ModalDriver.Run(() => Shell.Instance.GetWnd(scheme).Close(), ModalDriver.Answer(DialogResult.No));
            });
        }
    }
}