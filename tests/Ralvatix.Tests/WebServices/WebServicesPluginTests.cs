using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Bindings;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.Wizards;
using Xunit;

namespace Ralvatix.Tests.WebServices
{
    /// <summary>
    /// The Web Services manager plug-in (039) as the host loads it: its initializer's registrations
    /// (job 1), and the manager of a project item with its services, common bindings and behaviors
    /// through the project's save and reopen (jobs 2 and 5).
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebServicesPluginTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "websvcs-" + Guid.NewGuid().ToString("N"));

        public WebServicesPluginTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            return HostRunner.InDomain<WebServicesHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void InitializerRegistersFactoriesWizardsAndScriptHelper()
        {
            IDictionary<string, string> facts = Run("Registration");

            Assert.Equal("BindingConfigurationFactory", facts["managerBindings"]);
            Assert.Equal("BindingFactory", facts["serviceBindings"]);
            Assert.Equal("BehaviorConfigurationFactory", facts["managerBehaviors"]);
            Assert.Equal("BehaviorFactory", facts["serviceBehaviors"]);
            Assert.Equal("BehaviorElementFactory", facts["elements"]);
            Assert.Equal("NewWebServiceWizard", facts["serviceWizards"]);
            Assert.Equal("NewWebBasicHttpBindingWizard,NewWebNetTcpBindingWizard,NewWebWsHttpBindingWizard", facts["bindingWizards"]);
            Assert.Equal("NewWebCustomBehaviorWizard", facts["behaviorWizards"]);
        }

        [Fact]
        public void ManagerKeepsServicesBindingsAndBehaviorsThroughSaveAndReopen()
        {
            IDictionary<string, string> facts = Run("SaveAndReopen");

            Assert.Equal("WebSvcManager", facts["manager"]);
            Assert.Equal("1", facts["servicesChanged"]);
            Assert.Equal("BasicHttpSystemBindingDescriptor:b", facts["binding"]);
            Assert.Equal("NetTcpSystemBindingDescriptor:binding", facts["noNativeName"]);
            Assert.Equal("Svc1", facts["reopenedServices"]);
            Assert.Equal("BasicHttpSystemBindingDescriptor:b", facts["reopenedBindings"]);
            Assert.Equal("1", facts["reopenedBehaviors"]);
        }
    }

    public class WebServicesHostRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            Fact("hostInit", StartHost(folder, "WebSvcs", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.Tools.Scripting", "Ralvatix.ObjectModel.WebServices"));
            return RunScenario(folder, scenario);
        }

        private static string Names(string category)
        {
            return string.Join(",", WizardBase.GetWizards(category).Select(w => w.GetType().Name).OrderBy(n => n));
        }

        private void Registration(string file)
        {
            Fact("managerBindings", BaseBindingFactory.GetFactory(typeof(IWebSvcManager)).GetType().Name);
            Fact("serviceBindings", BaseBindingFactory.GetFactory(typeof(ServiceDescriptor)).GetType().Name);
            Fact("managerBehaviors", BaseBehaviorFactory.GetFactory(typeof(IWebSvcManager)).GetType().Name);
            Fact("serviceBehaviors", BaseBehaviorFactory.GetFactory(typeof(ServiceDescriptor)).GetType().Name);
            Fact("elements", BaseBehaviorElementFactory.GetFactory(typeof(ServiceDescriptor)).GetType().Name);
            Fact("serviceWizards", Names("NewWebServiceWizard"));
            Fact("bindingWizards", Names("NewWebBindingWizard"));
            Fact("behaviorWizards", Names("NewWebBehaviorWizard"));
        }

        private void SaveAndReopen(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var manager = (WebSvcManager)item.GetService(typeof(IWebSvcManager));
            Fact("manager", manager.GetType().Name);

            int changed = 0;
            manager.ServicesCollectionChanged += (sender, e) => changed++;
            manager.ServicesCollection.Add(new ServiceDescriptor(manager, "Svc1"));
            Fact("servicesChanged", changed);

            IBindingDescriptorFactory bindings = BaseBindingFactory.GetFactory(typeof(IWebSvcManager));
            IWebSvcBindingDescriptor binding = bindings.Create(new BasicHttpBinding(), manager, "b");
            Fact("binding", binding.GetType().Name + ":" + binding.Name);
            IWebSvcBindingDescriptor nameless = bindings.Create(typeof(NetTcpSystemBindingDescriptor).GUID, manager);
            Fact("noNativeName", nameless.GetType().Name + ":" + nameless.Name);
            manager.CommonBindingsCollection.Add(binding);
            manager.CommonBehaviorsCollection.Add(BaseBehaviorFactory.GetFactory(typeof(IWebSvcManager)).Create(typeof(BehaviorDescriptor).GUID, manager));

            Project.Instance.Save();
            Project.Instance.Dispose();
            Project.Open(file);
            var reopened = (WebSvcManager)Project.Instance.ProjectItems[item.Id].GetService(typeof(IWebSvcManager));
            Fact("reopenedServices", string.Join(",", reopened.ServicesCollection.Select(s => s.Name)));
            Fact("reopenedBindings", string.Join(",", reopened.CommonBindingsCollection.Select(b => b.GetType().Name + ":" + b.Name)));
            Fact("reopenedBehaviors", reopened.CommonBehaviorsCollection.Count);
        }
    }
}
