using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.SCADA.Devenv;
using Ralvatix.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>Tag types, alarms and trends as the DevEnv's main frame makes and shows them.</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class DevEnvAlarmsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "devenvalarms-" + Guid.NewGuid().ToString("N"));

        public DevEnvAlarmsTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void NewSimpleTagTypeInALibraryIsAddedAndOpensInItsEditor()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAlarmsRunner>(runner => runner.NewTagType(folder)));

            Assert.Equal("types=Level editor=True", DevEnvTests.Describe(facts, "types", "editor"));
        }

        [Fact]
        public void SaveAllLeavesTheUnchangedSharedSystemLibraryAsItIs()
        {
            IDictionary<string, string> facts = null;
            UiThread.Run(() => facts = HostRunner.InDomain<DevEnvAlarmsRunner>(runner => runner.SaveWithSharedLibrary(folder)));

            Assert.Equal("library=System library41 rewritten=False", DevEnvTests.Describe(facts, "library", "rewritten"));
        }
    }

    public class DevEnvAlarmsRunner : DevEnvHostRunner
    {
        /// <summary>Tag types / Create / New tag / Simple tag in a library: the wizard adds the type and opens its editor (its default verb).</summary>
        public string[] NewTagType(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                var library = LocalProjectItem.Create("Lib", ProjectItemType.Library);
                Project.Instance.ProjectItems.Add(library);
                var root = library.GetTreeByTreeId(TagDescriptorTypeTree.TreeId).RootNode;
                new NewSimpleTagDescriptorTypeWizard().Activate("Level", root);
                Fact("types", string.Join(",", root.Nodes.Cast<ObjectTreeNode>().Select(node => node.Name)));
                var type = root.Nodes.Cast<TagDescriptorTypeTreeNode>().Select(node => node.StoredObject).FirstOrDefault();
                Fact("editor", type != null && Shell.Instance.GetWnd(type) != null);
                Project.Instance.Save();
            });
        }

        /// <summary>A project with the shared system library (as a blank project takes it), an item and an object added, Save all: as in the first commit only changed items are saved, so the library file is not written.</summary>
        public string[] SaveWithSharedLibrary(string folder)
        {
            return RunInMainFrame(folder, file =>
            {
                string shared = Path.Combine(HostConfiguration.Instance.GlobalSettingsPath, "SharedProjectItems");
                Directory.CreateDirectory(shared);
                string library = Path.Combine(shared, "System library41.kritem");
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(Project).Assembly.Location), "SharedProjectItems", "System library41.kritem"), library);
                DevEnvApplication.Instance.ProcessCommandLine(new[] { "Ralvatix.SCADA.DevEnvHost.exe", file });
                // As the blank project's wizard adds it.
                Project.Instance.ProjectItems.Add("%SharedProjectItems%System library41.kritem");
                // An item with an object: the project and the item change, the library does not.
                var normal = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(normal);
                normal.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Tank", TaggedObject.Create());
                Fact("library", Project.Instance.ProjectItems.Single(item => item.ProjectItemType == ProjectItemType.Library).Name);
                DateTime written = File.GetLastWriteTimeUtc(library);
                System.Threading.Thread.Sleep(1100);
                Shell.Instance.InvokeCommand(UICommandsRegistrator.FileSaveAllCommandId);
                Fact("rewritten", File.GetLastWriteTimeUtc(library) != written);
            });
        }
    }
}
