/*
 * Checks that the project window's collection list saves its column settings without raising a
 * message box or logging a duplicate-element error. The xUnit test gives each run its own
 * temporary folder and starts the runner on the UI thread. The runner builds a project with a
 * library tag type Analog and an object Tank that holds one tag of that type. It saves the
 * project, then selects tree nodes and opens Properties. Meanwhile a timer closes every modal box
 * and records its text, and a trace listener captures the log. After the run, the recorded boxes
 * and any duplicate-element log become facts that the test compares against empty values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Devenv;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>The project window's collection list keeps its columns' settings in the user's configuration file.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvColumnsSettingsTests : IDisposable
    {
        /// <summary>
        /// A new GUID in "N" form (no hyphens) gives every test instance a separate folder, so
        /// repeated runs never share project or settings files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvcols-" + Guid.NewGuid().ToString("N"));

        public DevEnvColumnsSettingsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ColumnsSettingsAreSavedOnEachSelectionAndOnExitWithoutABox()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvColumnsSettingsRunner>(runner => runner.SelectAndExit(folder)));

            // Empty boxes and errors mean no modal box appeared and no "Duplicate element" text
            // was logged.
            Assert.Equal("boxes= errors= exited=True", DevEnvTests.Describe(facts, "boxes", "errors", "exited"));
        }
    }

    public class DevEnvColumnsSettingsRunner : DevEnvHostRunner
    {
        /// <summary>
        /// The text of each modal box the timer closed, in the order they were closed.
        /// </summary>
        private readonly List<string> m_boxes = new List<string>();

        /// <summary>
        /// Gathers every traced message into one growing string for the errors fact.
        /// </summary>
        private class Listener : System.Diagnostics.TraceListener
        {
            public string Text = "";
            public override void Write(string message) { Text += message; }
            public override void WriteLine(string message) { Text += message + "\n"; }
        }

        /// <summary>
        /// The project node, View / Properties, the object Tank (its tags list), the project node and Tank again, then File / Exit:
        /// each change of the list's filter saves its columns' settings (the test's host maps both user levels to one file).
        /// </summary>
        public string[] SelectAndExit(string folder)
        {
            var listener = new Listener();
            var timer = new Timer { Interval = 150 };
            timer.Tick += delegate
            {
                // ToList copies the open modal forms first, because setting DialogResult closes a
                // box and changes Application.OpenForms during the loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form.Modal).ToList())
                {
                    // Control texts are joined with "|" and empty ones are skipped, so each closed
                    // box appears as one entry.
                    m_boxes.Add(string.Join("|", AllControls(box).Select(c => c.Text).Where(t => t.Length > 0)));
                    box.DialogResult = DialogResult.OK;
                }
            };
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                // The listener is added and the level set to All after the project opens, so every
                // later message reaches Text.
                Ralvatix.Tools.Logging.Log.All.Listeners.Add(listener);
                Ralvatix.Tools.Logging.Log.All.Switch.Level = System.Diagnostics.SourceLevels.All;
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                var typeNode = new TagDescriptorTypeTreeNode("Analog", new TagDescriptorType());
                library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode.Nodes.Add(typeNode);
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var tank = TaggedObject.Create();
                tank.TagDescriptors.Add(new TagDescriptor("T", typeNode.StoredObject));
                ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Tank", tank);
                // The project is saved before the timer starts and the window is used.
                Project.Instance.Save();
                timer.Start();
                var window = ProjectWindow();
                var tree = AllControls(window.Control).OfType<TreeView>().First();
                // The tree is expanded again on each pump until the Tank node exists, because its
                // nodes can appear after the window opens.
                ModalDriver.PumpUntil(() => { tree.ExpandAll(); return AllNodes(tree.Nodes).Any(n => n.Text == "Tank"); });
                tree.SelectedNode = tree.Nodes[0];
                // Each selection is followed by a pump, so every filter change is handled before
                // the next one.
                Pump(1000);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.ViewPROPERTYCommandId);
                Pump(1000);
                tree.SelectedNode = AllNodes(tree.Nodes).First(n => n.Text == "Tank");
                Pump(1000);
                tree.SelectedNode = tree.Nodes[0];
                Pump(1000);
                tree.SelectedNode = AllNodes(tree.Nodes).First(n => n.Text == "Tank");
                Pump(1000);
            }, file =>
            {
                timer.Stop();
                Fact("boxes", string.Join(",", m_boxes));
                // The whole log is kept only if it contains "Duplicate element". Each '=' becomes
                // ':' so the log cannot be read as extra key=value pairs.
                Fact("errors", listener.Text.Contains("Duplicate element") ? listener.Text.Replace("=", ":") : "");
            });
        }
    }
}
