using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.SCADA.Devenv;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>Exporters and the project tree as the DevEnv's main frame shows and runs them.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvExportersTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvexporters-" + Guid.NewGuid().ToString("N"));

        public DevEnvExportersTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void FirstExporterAddedToAnObjectShowsInTheProjectTree_AfterReopeningItsPlusOpensItsChildren()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvExportersRunner>(runner => runner.ObjectChildrenInTree(folder)));

            Assert.Equal("added=Obj1:Csv1 reopened=Obj1:Csv1", DevEnvTests.Describe(facts, "added", "reopened"));
        }
    }

    public class DevEnvExportersRunner : DevEnvHostRunner
    {
        /// <summary>Loads plug-ins of DevEnv's host configuration after the start, running their initializers as ApplicationHost does.</summary>
        private static void PlugIn(params string[] names)
        {
            FieldInfo vital = typeof(HostConfiguration).GetField("_vitalAssemblies", BindingFlags.NonPublic | BindingFlags.Instance);
            vital.SetValue(HostConfiguration.Instance, ((string[])vital.GetValue(HostConfiguration.Instance)).Concat(names).ToArray());
            foreach (string name in names)
            {
                Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll"));
                foreach (AssemblyInitializerAttribute attribute in assembly.GetCustomAttributes(typeof(AssemblyInitializerAttribute), false))
                    ((Ralvatix.Tools.IInitializable)assembly.CreateInstance(attribute.FactoryType)).Initialize();
            }
        }

        private static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(node => new[] { node }.Concat(All(node.Nodes)));
        }

        /// <summary>The object's nodes of the project window's tree, each with its children's names.</summary>
        private static string ObjectNodes()
        {
            var tree = AllControls(ProjectWindow().Control).OfType<TreeView>().First();
            return string.Join(",", All(tree.Nodes).Where(node => node.Text == "Obj1").Select(node => node.Text + ":" + string.Join("|", node.Nodes.Cast<TreeNode>().Select(child => child.Text))));
        }

        /// <summary>Expands the project window's tree down to the objects' nodes, as their "+" does.</summary>
        private static void ExpandAll()
        {
            var tree = AllControls(ProjectWindow().Control).OfType<TreeView>().First();
            for (int level = 0; level < 4; level++)
                All(tree.Nodes).ToList().ForEach(node => node.Expand());
        }

        /// <summary>An object, then a CSV exporter added under it by its wizard (as the object's Create / New object dialog does);
        /// the project saved and opened again, the object's node expanded as its "+" does.</summary>
        public string[] ObjectChildrenInTree(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                PlugIn("Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.HistoricalService");
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                var item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var obj = ObjectModelBuilder.AddTaggedObject(item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode, "Obj1", TaggedObject.Create());
                ExpandAll();
                Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewTaggedObjectWizard").OfType<Ralvatix.ObjectModel.Wizards.NewTaggedObjectWizard>()
                    .First(wizard => wizard.GetType().Name == "CsvExporterWizard").AddItem("Csv1", obj);
                Fact("added", ObjectNodes());
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileCloseCommandId);
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                ExpandAll();
                Fact("reopened", ObjectNodes());
            });
        }
    }
}
