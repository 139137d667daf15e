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
                Func<Ralvatix.ObjectModel.PresentationManaging.Presentation> presentation = () => (Ralvatix.ObjectModel.PresentationManaging.Presentation)((TaggedObjectHolderTreeNode)Project.Instance.ProjectItems.Cast<IProjectItem>()
                    .First(i => i.Name == "Item1").GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.Nodes["Obj1"]).StoredObject.Presentations["S1"];
                Func<Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl> open = () =>
                {
                    Ralvatix.Tools.ViewControllers.ViewController.GetViewController(presentation()).DoVerb(Ralvatix.ObjectModel.ViewControllers.PresentationViewController.EditDataSourcesAndParametersVerbId);
                    Application.DoEvents();
                    return (Ralvatix.ObjectModel.PresentationManaging.Design.DataSourcesAndParametersCollectionsEditorControl)Shell.Instance.GetWnd(presentation().FullName + "DataSourcesAndParametersCollectionsEditor").Editor;
                };
                var editor = open();
                var paste = new Ralvatix.InterfaceProvider.Command(new Ralvatix.InterfaceProvider.CommandInfo { CommandId = System.ComponentModel.Design.StandardCommands.Paste });
                editor.OnUIUpdate(paste);
                Fact("canPaste", paste.Enabled);
                var tree = AllControls(editor).OfType<TreeView>().First();
                // Add on the Parameters node adds a parameter; File / Save all, the editor still open, hands it to the scheme and saves it.
                tree.SelectedNode = tree.Nodes[1];
                AllControls(editor).OfType<ToolStrip>().First(bar => bar.Name == "m_toolBar").Items[0].PerformClick();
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