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
using Ralvatix.Tools.Security;
using Xunit;

namespace Ralvatix.Tests.WebServiceConnector
{
    /// <summary>
    /// The web service connector (038) as the host loads it: its initializer registers the wizard and the
    /// connector as a licensed tag source (job 1), and a connector with a child group keeps its service,
    /// endpoint and contract ids and the group's call settings through the project's save and reopen (job 7).
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebServiceConnectorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "websvc-" + Guid.NewGuid().ToString("N"));

        public WebServiceConnectorTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario, string registration, bool isTrial)
        {
            return HostRunner.InDomain<WebServiceConnectorHostRunner>(runner => runner.Run(folder, scenario, registration, isTrial));
        }

        [Fact]
        public void HostRegistersPlugIn_ConnectorAndGroupSettingsSurviveSaveAndReopen()
        {
            IDictionary<string, string> facts = Run("SaveAndReopen", "", true);

            Assert.Equal("1", facts["wizards"]);
            Assert.Equal("WebService.Client", facts["tagSource"]);
            Assert.Equal(WebServiceConnectorHostRunner.ServiceId.ToString(), facts["service"]);
            Assert.Equal(WebServiceConnectorHostRunner.EndpointId.ToString(), facts["endpoint"]);
            Assert.Equal(WebServiceConnectorHostRunner.ContractId.ToString(), facts["contract"]);
            Assert.Equal("False", facts["enabled"]);
            Assert.Equal("True", facts["async"]);
        }

        [Fact]
        public void TrialIsLicensed_ARegistrationWithoutWebServiceClientRefusesAProjectWithAConnector()
        {
            IDictionary<string, string> trial = Run("Licence", "", true);
            Assert.Equal("True", trial["isLicenced"]);
            Assert.Equal("ok", trial["check"]);

            IDictionary<string, string> registered = Run("Licence", "Name=Plant", false);
            Assert.Equal("False", registered["isLicenced"]);
            Assert.Equal("ok", registered["checkWithoutConnector"]);
            Assert.Equal("LicenseException", registered["check"]);
        }
    }

    public class WebServiceConnectorHostRunner : HostRunner
    {
        private const string Namespace = "Ralvatix.ObjectModel.WebServiceConnector.";
        public static readonly Guid ServiceId = new Guid("0b4c3a1e-7f6d-4a41-9f1e-2d5a6c7b8e91");
        public static readonly Guid EndpointId = new Guid("1c5d4b2f-806e-4b52-a02f-3e6b7d8c9fa2");
        public static readonly Guid ContractId = new Guid("2d6e5c30-917f-4c63-b130-4f7c8e9da0b3");

        private static object Get(object target, string property) => target.GetType().GetProperty(property).GetValue(target);

        private static void Set(object target, string property, object value) => target.GetType().GetProperty(property).SetValue(target, value);

        private Assembly assembly;

        public string[] Run(string folder, string scenario, string registration, bool isTrial)
        {
            StartHost(folder, "WebSvc", registration, isTrial, "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.WebServiceConnector");
            assembly = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.WebServiceConnector");
            return RunScenario(folder, scenario);
        }

        private void Licence(string file)
        {
            Type connectorType = assembly.GetType(Namespace + "WebServiceConnectorObject");
            Fact("isLicenced", Get(TagsSourceRegistrator.GetTypesList()[connectorType], "IsLicenced"));
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            Fact("checkWithoutConnector", Check());
            item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Ws1", (TaggedObject)connectorType.GetMethod("Create").Invoke(null, null));
            Fact("check", Check());
        }

        private static string Check()
        {
            try
            {
                LicenseManager.CheckLicense();
                return "ok";
            }
            catch (LicenseException e)
            {
                return e.GetType().Name;
            }
        }

        private void SaveAndReopen(string file)
        {
            Fact("wizards", WizardBase.GetWizards("NewTaggedObjectWizard").Count(w => w.GetType().Name == "NewWebServiceConnectorWizard"));

            Type connectorType = assembly.GetType(Namespace + "WebServiceConnectorObject");
            Fact("tagSource", ((LicenseBase)TagsSourceRegistrator.GetTypesList()[connectorType]).ComponentName);

            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var tree = (TaggedObjectTree)root.Tree;

            object connector = connectorType.GetMethod("Create").Invoke(null, null);
            ObjectTreeNode connectorNode = tree.CreateNode("Conn1", (ProjectItemBoundObject)connector);
            root.Nodes.Add(connectorNode);
            Set(connector, "WebServiceId", ServiceId);
            Set(connector, "EndPointId", EndpointId);
            Set(connector, "ContractId", ContractId);

            object group = assembly.GetType(Namespace + "WebServiceGroup").GetMethod("Create").Invoke(null, null);
            ObjectTreeNode groupNode = tree.CreateNode("G1", (ProjectItemBoundObject)group);
            connectorNode.Nodes.Add(groupNode);
            Set(group, "Enabled", false);
            Set(group, "RunAsynchronously", true);

            Guid connectorId = connectorNode.Id, groupId = groupNode.Id;
            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            ObjectTree reopenedTree = Project.Instance.ProjectItems[item.Id].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            object reopened = ((ITaggedObjectTreeNode)reopenedTree.NodeMap[connectorId]).PeekObject();
            object reopenedGroup = ((ITaggedObjectTreeNode)reopenedTree.NodeMap[groupId]).PeekObject();
            Fact("service", Get(reopened, "WebServiceId"));
            Fact("endpoint", Get(reopened, "EndPointId"));
            Fact("contract", Get(reopened, "ContractId"));
            Fact("enabled", Get(reopenedGroup, "Enabled"));
            Fact("async", Get(reopenedGroup, "RunAsynchronously"));
        }
    }
}
