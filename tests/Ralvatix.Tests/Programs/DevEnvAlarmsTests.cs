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
    }
}
