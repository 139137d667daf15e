using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector;
using Ralvatix.ObjectModel.SQLConnector.DataAccess;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.ViewControllers;
using Xunit;

namespace Ralvatix.Tests.ObjectModelSQLConnector
{
    /// <summary>
    /// The SQL connector plug-in as the host loads it: each scenario runs the real ApplicationHost in an AppDomain of
    /// its own with the initializers of Ralvatix.Tools, Ralvatix.ObjectModel and Ralvatix.ObjectModel.SQLConnector.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class SQLConnectorTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sqlconnector-" + Guid.NewGuid().ToString("N"));

        public SQLConnectorTests() { Directory.CreateDirectory(folder); }
        public void Dispose() { Directory.Delete(folder, true); }

        private IDictionary<string, string> Run(string scenario, string registration, bool isTrial)
        {
            AppDomain domain = AppDomain.CreateDomain(scenario, null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var runner = (SQLConnectorHostRunner)domain.CreateInstanceAndUnwrap(
                    typeof(SQLConnectorHostRunner).Assembly.FullName, typeof(SQLConnectorHostRunner).FullName);
                return runner.Run(folder, scenario, registration, isTrial).Select(line => line.Split(new[] { '=' }, 2))
                    .ToDictionary(pair => pair[0], pair => pair[1]);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void InitializerRegistersWizardsProvidersControllersLicenceAndLoaders()
        {
            IDictionary<string, string> facts = Run("Registration", "", true);

            Assert.Equal("True", facts["init"]);
            Assert.Equal("True", facts["connectorWizard"]);
            Assert.Equal("SqlConnectorDataSourceWizard;SqlDataGroupDataSourceWizard", facts["dataSourceWizards"]);
            Assert.Equal("MS SQL;ODBC;OLEDB;ORACLE", facts["providers"]);
            Assert.Equal("SQLConnectorViewController", facts["controller"]);
            Assert.Equal("True", facts["loader"]);
            Assert.Equal("OLEDB", facts["defaultProvider"]);
        }

        [Fact]
        public void TrialDemoValueEnablesTheLicence_ARegistrationWithoutItRefusesAProjectWithAConnector()
        {
            IDictionary<string, string> trial = Run("Licence", "", true);
            Assert.Equal("ok", trial["check"]);

            IDictionary<string, string> registered = Run("Licence", "Name=Plant", false);
            Assert.Equal("LicenseException", registered["check"]);
            Assert.Equal("ok", registered["checkWithoutConnector"]);
        }
    }

    public class SQLConnectorHostRunner : MarshalByRefObject
    {
        private readonly List<string> m_facts = new List<string>();

        private void Fact(string name, object value)
        {
            m_facts.Add(name + "=" + value);
        }

        public string[] Run(string folder, string scenario, string registration, bool isTrial)
        {
            string config = Path.Combine(folder, scenario + ".config");
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""hostConfiguration"" type=""Ralvatix.Tools.HostFramework.HostConfigurationSection, Ralvatix.Tools"" />
  </configSections>
  <hostConfiguration groupName=""SQLConnectorTest"" groupNameFull=""SQL connector test"" settingsPath=""" + Path.Combine(folder, "settings") + @"""
      isUIEnable=""false"" CLRVersion=""v4.0"" CLRType=""wks"" initialLanguage=""en-US""
      startupType=""Ralvatix.Tests.ObjectModel.ObjectModelHostControl, Ralvatix.Tests"">
    <assemblies>
      <add name=""Ralvatix.Tools"" />
      <add name=""Ralvatix.DataBase"" />
      <add name=""Ralvatix.ObjectModel"" />
      <add name=""Ralvatix.ObjectModel.SQLConnector"" />
    </assemblies>
  </hostConfiguration>
</configuration>");
            Ralvatix.Tests.ObjectModel.ObjectModelHostControl.InstanceName = "Ralvatix.Tests.SQLConnector." + Guid.NewGuid().ToString("N");
            HostConfiguration.Create(config);
            var host = new ApplicationHost(registration, "", isTrial, 30, 30, "", false);
            Fact("init", host.Init());

            string dir = Path.Combine(folder, "project");
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "P.krproj");
            try
            {
                GetType().GetMethod(scenario, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(this, new object[] { file });
            }
            finally
            {
                if (Project.Instance != null)
                    Project.Instance.Dispose();
            }
            return m_facts.ToArray();
        }

        private static ObjectTreeNode CreateProjectWithConnector(string file, out LocalProjectItem item)
        {
            Project.Create(file);
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            ObjectTree tree = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId);
            return tree.RootNode.AddTaggedObject("Sql1", SQLConnector.Create());
        }

        private void Registration(string file)
        {
            Fact("connectorWizard", Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("NewTaggedObjectWizard")
                .Any(wizard => wizard.GetType().Name == "SQLConnectorWizard"));
            Fact("dataSourceWizards", string.Join(";", Ralvatix.ObjectModel.Wizards.WizardBase.GetWizards("DataSourceDescriptorWizard")
                .Select(wizard => wizard.GetType().Name).Where(name => name.StartsWith("Sql")).OrderBy(name => name)));
            Fact("providers", string.Join(";", DataProviderBase.InstalledPoviders.OrderBy(name => name)));
            LocalProjectItem item;
            ObjectTreeNode node = CreateProjectWithConnector(file, out item);
            var connector = (SQLConnector)((ITreeNode)node).StoredObject;
            Fact("controller", ViewController.GetViewController(connector).GetType().Name);
            Fact("loader", ObjectFactory.GetIdFromType(typeof(SQLConnector)) != null);
            Fact("defaultProvider", connector.DataProviderName);
        }

        private void Licence(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            Fact("checkWithoutConnector", Check());
            item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode.AddTaggedObject("Sql1", SQLConnector.Create());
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
    }
}
