using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.WideTrackConnector
{
    /// <summary>
    /// The WideTrack connector (017) as the host loads it: its initializer registers the wizard, and a connector's
    /// settings, applied through its polling page, survive the project's save and reopen, while an out-of-range polling interval is refused.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WideTrackConnectorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "wt-" + Guid.NewGuid().ToString("N"));

        public WideTrackConnectorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void HostRegistersWizard_ConnectorSettingsSurviveSaveAndReopen()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<WideTrackConnectorHostRunner>(runner => runner.Run(folder));

            Assert.Equal("1", facts["wizards"]);
            Assert.Equal("System", facts["tags"]);
            Assert.Equal("ArgumentException", facts["badInterval"]);
            Assert.Equal("Data Source=wt;Initial Catalog=WT", facts["connectionString"]);
            Assert.Equal("2500", facts["refreshInterval"]);
            Assert.Equal("False", facts["isInquiryEnabled"]);
        }
    }

    public class WideTrackConnectorHostRunner : HostRunner
    {
        private const string Namespace = "Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.";

        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        private static void Set(object target, string property, object value) => target.GetType().GetProperty(property).SetValue(target, value);

        public string[] Run(string folder)
        {
            var facts = new List<string>();
            StartHost(folder, "WideTrack", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector");
            try
            {
                facts.Add("wizards=" + WizardBase.GetWizards("NewTaggedObjectWizard").Count(w => w.GetType().Name == "NewWideTrackConnectorWizard"));

                Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector");
                Directory.CreateDirectory(Path.Combine(folder, "project"));
                Project.Create(Path.Combine(folder, "project", "P.krproj"));
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
                var tree = (TaggedObjectTree)root.Tree;

                object connector = assembly.GetType(Namespace + "WideTrackConnectorObject").GetMethod("Create").Invoke(null, null);
                ObjectTreeNode connectorNode = tree.CreateNode("WT1", (ProjectItemBoundObject)connector);
                root.Nodes.Add(connectorNode);
                facts.Add("tags=" + string.Join(",", ((TaggedObject)connector).TagDescriptors.Cast<Ralvatix.ObjectModel.TagManaging.TagDescriptor>().Select(t => t.Name)));
                Set(connector, "ConnectionString", "Data Source=wt;Initial Catalog=WT");
                // The Edit verb's polling page applies the interval and the polling switch to the connector.
                var page = (System.Windows.Forms.Control)Activator.CreateInstance(assembly.GetType(Namespace + "Design.InquirySettingsControl"),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { connector }, null);
                Type pageType = page.GetType();
                ((System.Windows.Forms.NumericUpDown)pageType.GetField("m_refreshIntervalEdit", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).Value = 2500;
                ((System.Windows.Forms.CheckBox)pageType.GetField("m_enableRefreshCheck", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page)).Checked = false;
                pageType.GetMethod("ApplyChanges").Invoke(page, null);
                page.Dispose();
                try
                {
                    Set(connector, "RefreshInterval", 99);
                    facts.Add("badInterval=none");
                }
                catch (TargetInvocationException e)
                {
                    facts.Add("badInterval=" + e.InnerException.GetType().Name);
                }

                Guid connectorId = connectorNode.Id;
                Project.Instance.Save();
                Project.Instance.Dispose();
                Project.Open(Path.Combine(folder, "project", "P.krproj"));
                ObjectTree reopenedTree = Project.Instance.ProjectItems[item.Id].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
                object reopened = ((ITaggedObjectTreeNode)reopenedTree.NodeMap[connectorId]).PeekObject();
                facts.Add("connectionString=" + Get(reopened, "ConnectionString"));
                facts.Add("refreshInterval=" + Get(reopened, "RefreshInterval"));
                facts.Add("isInquiryEnabled=" + Get(reopened, "IsInquiryEnabled"));
            }
            finally
            {
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            return facts.ToArray();
        }
    }
}
