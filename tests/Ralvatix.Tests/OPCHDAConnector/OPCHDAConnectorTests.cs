using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tests.ObjectModel;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.OPCHDAConnector
{
    /// <summary>
    /// The OPC HDA connector (031) as the host loads it through the added initializer: the wizard is registered,
    /// and a connector keeps its settings through the project's save and reopen.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class OPCHDAConnectorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "opchdaconnector-" + Guid.NewGuid().ToString("N"));

        public OPCHDAConnectorTests()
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
            AppDomain domain = AppDomain.CreateDomain("OPCHDA", null, AppDomain.CurrentDomain.SetupInformation);
            IDictionary<string, string> facts;
            try
            {
                var runner = (OPCHDAConnectorHostRunner)domain.CreateInstanceAndUnwrap(
                    typeof(OPCHDAConnectorHostRunner).Assembly.FullName, typeof(OPCHDAConnectorHostRunner).FullName);
                facts = runner.Run(folder).Select(line => line.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
            }
            finally
            {
                AppDomain.Unload(domain);
            }

            Assert.Equal("1", facts["wizards"]);
            Assert.Equal("Ralvatix.Opc.HdaSim", facts["serverName"]);
            Assert.Equal("5000", facts["checkPeriod"]);
            Assert.Equal("7", facts["attempts"]);
            Assert.Equal("True", facts["renameDialog"]);
        }

    }

    public class OPCHDAConnectorHostRunner : MarshalByRefObject
    {
        public string[] Run(string folder)
        {
            var facts = new List<string>();
            string config = Path.Combine(folder, "host.config");
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfiguration"" type=""Ralvatix.Tools.HostFramework.HostConfigurationSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfiguration groupName=""OPCHDATest"" groupNameFull=""OPCHDA test"" settingsPath=""" + Path.Combine(folder, "settings") + @"""
      isUIEnable=""false"" CLRVersion=""v4.0"" CLRType=""wks"" initialLanguage=""en-US""
      startupType=""Ralvatix.Tests.ObjectModel.ObjectModelHostControl, Ralvatix.Tests"">
    <assemblies>
      <add name=""Ralvatix.Tools"" />
      <add name=""Ralvatix.DataBase"" />
      <add name=""Ralvatix.ObjectModel"" />
      <add name=""Ralvatix.ObjectModel.AlarmService"" />
      <add name=""Ralvatix.ObjectModel.OPCHDAConnector"" />
    </assemblies>
  </hostConfiguration>
</configuration>");
            ObjectModelHostControl.InstanceName = "Ralvatix.Tests.OPCHDAConnector." + Guid.NewGuid().ToString("N");
            HostConfiguration.Create(config);
            new ApplicationHost("", "", true, 30, 30, "", false).Init();
            try
            {
                facts.Add("wizards=" + WizardBase.GetWizards("NewTaggedObjectWizard").Count(w => w.GetType().Name == "NewOPCHDAConnectorWizard"));

                Directory.CreateDirectory(Path.Combine(folder, "project"));
                Project.Create(Path.Combine(folder, "project", "P.krproj"));
                Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;

                var connector = Ralvatix.ObjectModel.OPCHDAConnector.OPCHDAConnectorObject.Create(Guid.Empty, "Ralvatix.Opc.HdaSim", "Simulation", "localhost");
                ObjectTreeNode connectorNode = ((TaggedObjectTree)root.Tree).CreateNode("Conn1", connector);
                root.Nodes.Add(connectorNode);
                connector.CheckServerPeriod = 5000;
                connector.AttemptsToReinitializeServer = 7;
                connector.IsOpenTagNamesChangeDialog = true;

                Guid connectorId = connectorNode.Id;
                Project.Instance.Save();
                Project.Instance.Dispose();
                Project.Open(Path.Combine(folder, "project", "P.krproj"));
                var node = (ITaggedObjectTreeNode)Project.Instance.ProjectItems[item.Id].GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).NodeMap[connectorId];
                var reopened = (Ralvatix.ObjectModel.OPCHDAConnector.OPCHDAConnectorObject)node.PeekObject();
                facts.Add("serverName=" + reopened.ServerName);
                facts.Add("checkPeriod=" + reopened.CheckServerPeriod);
                facts.Add("attempts=" + reopened.AttemptsToReinitializeServer);
                facts.Add("renameDialog=" + reopened.IsOpenTagNamesChangeDialog);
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
