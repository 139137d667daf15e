/*
 * Hosts a WCF Calculator on a loopback BasicHttp endpoint, generates a client proxy and config for
 * it, and imports them into a project item's Web Services manager as "Calc" through the metadata
 * provider. The scenarios then exercise that service: its contracts and endpoints, a design-mode
 * connection check, script-API calls before and after leaving design mode, and connector tags in a
 * sync and an async group. The constructor writes the service address to address.txt, which
 * CreateProject reads back inside the host runner. A second test class runs the connector-tag path
 * against an imported WideTrack service.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using System.Threading;
using Microsoft.CSharp;
using Ralvatix.Clients.WebServiceClient.Metadata.Import;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.WebServiceConnector;
using Ralvatix.ObjectModel.WebServiceConnector.TagManaging;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tests.WebServiceClient;
using Ralvatix.Tests.WebServiceWideTrack;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Xunit;

namespace Ralvatix.Tests.WebServices
{
    /// <summary>
    /// A consumed service end to end against a SOAP service on loopback: imported from a proxy file into the project's
    /// Web Services manager (037), checked in design mode (037), then called from the script API once
    /// the project runs (039, 037, 040), and by the tags of a web-service connector bound to it (038).
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebServiceRuntimeTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per instance holds address.txt and the generated proxy and config files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "websvcrt-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Opened in the constructor and closed in Dispose, so the service listens for the whole
        /// test.
        /// </summary>
        private readonly ServiceHost host = new ServiceHost(typeof(Calculator));

        public WebServiceRuntimeTests()
        {
            Directory.CreateDirectory(folder);
            // A BasicHttp host (no transaction flow element) in the test's own domain.
            string address = "http://127.0.0.1:" + WideTrackHostRunner.FreePort() + "/calc";
            // The address uses a port from WideTrackHostRunner.FreePort and is also written into
            // the generated client config.
            host.AddServiceEndpoint(typeof(ICalculator), new BasicHttpBinding(), address);
            host.Open();
            // The host runner gets the address only through this file, which CreateProject reads
            // back.
            File.WriteAllText(Path.Combine(folder, "address.txt"), address);
        }

        public void Dispose()
        {
            host.Close();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ImportedServiceIsCheckedAndCalledFromTheScriptApiOnceTheProjectRuns()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<WebServiceRuntimeHostRunner>(runner => runner.Run(folder, "ScriptApi"));

            // Each contract prints as Name.Operation(parameters); the imported Add carries the
            // result slot _Add_Result ahead of a and b.
            Assert.Equal("ICalculator.Add(_Add_Result,a,b)", facts["contracts"]);
            Assert.Equal("BasicHttpBinding_ICalculator", facts["endpoints"]);
            Assert.Equal("ok", facts["check"]);
            // Before the project runs, the call fails with WebSvcException, whose message is the
            // manager's not-ready resource text that the runner reads by reflection.
            Assert.Equal("WebSvcException:" + facts["notReadyText"], facts["beforeRun"]);
            // 2 + 3 from the parameters dictionary.
            Assert.Equal("5", facts["add"]);
            // The sequence runs Add with 5 and 7 and reports it as operation=result, so 12.
            Assert.Equal("Add=12", facts["sequence"]);
            // Sub is not in the imported contract, so the call fails.
            Assert.StartsWith("WebSvcException", facts["unknownOperation"]);
        }

        [Fact]
        public void ConnectorTagsRunTheirOperationSyncAndAsync()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<WebServiceRuntimeHostRunner>(runner => runner.Run(folder, "ConnectorTags"));

            // RunTag waits until IsExecuting clears, so the sync and async tags end with the same
            // attributes: result 5 from inputs 2 and 3, and no error.
            Assert.Equal("_Add_Result:5,a:2,b:3,IsExecuting:False,IsError:False,ErrorMessage:", facts["tagFalse"]);
            Assert.Equal("_Add_Result:5,a:2,b:3,IsExecuting:False,IsError:False,ErrorMessage:", facts["tagTrue"]);
        }
    }

    /// <summary>The WideTrack stand-in (WSHttp) imported from its proxy file as a plain web service, called by a connector's tag (038).</summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebServiceConnectorWideTrackTests : WideTrackStandInTests
    {
        public WebServiceConnectorWideTrackTests()
            : base("websvcwt-")
        {
        }

        [Fact]
        public void ConnectorTagRunsAnOperationOfAnImportedWSHttpService()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<WebServiceRuntimeHostRunner>(runner => runner.Run(folder, "WideTrackConnectorTag"));

            // RunTag sets no inputs for this tag, and the listed attributes hold only the result
            // and status.
            Assert.Equal("_CheckConnectionWebServiceBrowse_Result:WideTrack browse: 3 tags,IsExecuting:False,IsError:False,ErrorMessage:", facts["tag"]);
        }
    }

    public class WebServiceRuntimeHostRunner : WideTrackHostRunner
    {
        protected override string[] PlugIns
        {
            // Both the manager plug-in and the connector plug-in are loaded, because the connector
            // scenarios build connector objects.
            get { return new[] { "Ralvatix.ObjectModel.WebServices", "Ralvatix.ObjectModel.WebServiceConnector" }; }
        }

        /// <summary>The client proxy of ICalculator as a generator writes it (no namespace) and its client config.</summary>
        private static void WriteProxy(string proxyFile, string configFile, string address)
        {
            // The contract is exported to WSDL for a BasicHttp endpoint at the given address and
            // imported back, so the proxy is generated from metadata rather than from the CLR
            // interface.
            var exporter = new WsdlExporter();
            exporter.ExportEndpoint(new ServiceEndpoint(ContractDescription.GetContract(typeof(ICalculator)), new BasicHttpBinding(), new EndpointAddress(address)));
            var unit = new CodeCompileUnit();
            var generator = new ServiceContractGenerator(unit);
            foreach (ContractDescription contract in new WsdlImporter(exporter.GetGeneratedMetadata()).ImportAllContracts())
                generator.GenerateServiceContractType(contract);
            using (var writer = new StreamWriter(proxyFile))
                new CSharpCodeProvider().GenerateCodeFromCompileUnit(unit, writer, new CodeGeneratorOptions());
            // The binding and the endpoint are both named BasicHttpBinding_ICalculator, the
            // endpoint name that the script calls and the endpoints fact expect.
            File.WriteAllText(configFile, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <system.serviceModel>
    <bindings><basicHttpBinding><binding name=""BasicHttpBinding_ICalculator"" /></basicHttpBinding></bindings>
    <client>
      <endpoint address=""" + address + @""" binding=""basicHttpBinding"" bindingConfiguration=""BasicHttpBinding_ICalculator"" contract=""ICalculator"" name=""BasicHttpBinding_ICalculator"" />
    </client>
  </system.serviceModel>
</configuration>");
        }

        /// <summary>A project item whose manager holds the service "Calc", imported as the create-service wizard runs it (NewWebServiceWizard.AddItem).</summary>
        private static IWebSvcService CreateProject(string folder, string file, out LocalProjectItem item, string proxy = "Calculator")
        {
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var manager = (WebSvcManager)item.GetService(typeof(IWebSvcManager));
            string proxyFile = Path.Combine(folder, proxy + ".cs");
            string configFile = Path.Combine(folder, proxy + ".config");
            // Only the Calculator proxy is generated here; for any other name, the .cs and .config
            // files must already be in the folder.
            if (proxy == "Calculator")
                WriteProxy(proxyFile, configFile, File.ReadAllText(Path.Combine(folder, "address.txt")));
            // The metadata provider and import options types are found by name through reflection
            // and built with non-public constructors.
            Assembly webServiceBase = typeof(ServiceDescriptor).Assembly;
            Type providerType = webServiceBase.GetType("Ralvatix.ObjectModel.WebServiceBase.Metadata.WebServiceMetadataProvider");
            object options = Activator.CreateInstance(webServiceBase.GetType("Ralvatix.ObjectModel.WebServiceBase.Metadata.WebServiceImportOptions"), true);
            // The provider starts from a new descriptor named "Calc" whose owner is a stub around
            // the manager, plus the import options.
            object provider = Activator.CreateInstance(providerType, BindingFlags.Instance | BindingFlags.NonPublic, null,
                new[] { new ServiceDescriptor(new ModelItemOwnerStub(manager), "Calc"), options }, null);
            ((IProxyFileImportSupport)provider).Import(proxyFile, configFile, Encoding.UTF8);
            // CurrentWebService holds the imported descriptor; its FullClone for the manager joins
            // the services collection under the name "Calc" used by every later call.
            IWebSvcService service = ((ServiceDescriptor)providerType.GetProperty("CurrentWebService").GetValue(provider, null)).FullClone(manager);
            manager.ServicesCollection.Add(service);
            return service;
        }

        private void ScriptApi(string folder, string file)
        {
            LocalProjectItem item;
            IWebSvcService service = CreateProject(folder, file, out item);
            // Formats contracts as Name.Operation(p1,p2), joining contracts with ";" and
            // operations and parameters with commas.
            Fact("contracts", string.Join(";", service.Contracts.Select(c => c.NativeName + "." + string.Join(",", c.Operations.Select(o => o.NativeName + "(" + string.Join(",", o.Parameters.Select(p => p.NativeName)) + ")")))));
            Fact("endpoints", string.Join(",", service.Endpoints.Select(e => e.Name)));
            // In design mode the connection check compiles and starts the service's script itself.
            Fact("check", Call(() =>
            {
                // The configuration is disposed after checking the first endpoint, with Guid.Empty
                // as the second argument.
                using (var configuration = (IWebSvcConfiguration)((ServiceDescriptor)service).GetService(typeof(IWebSvcConfiguration)))
                    configuration.DoCheckConnection(service.Endpoints.First().Id, Guid.Empty);
                return "ok";
            }));

            var parameters = new Dictionary<string, object> { { "a", 2 }, { "b", 3 } };
            // The expected text for the not-ready failure comes from the non-public static
            // resource property WebSvcManagerRuntimeNotReady.
            Fact("notReadyText", typeof(ServiceDescriptor).Assembly.GetType("Ralvatix.ObjectModel.WebServiceBase.Resources.Strings")
                .GetProperty("WebSvcManagerRuntimeNotReady", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null, null));
            // The project is still in design mode here, so this call is expected to fail.
            Fact("beforeRun", Call(() => WebServiceRuntimeHelper.ExecuteOperation(item, null, "Calc", "BasicHttpBinding_ICalculator", "Add", parameters)));
            // Leaving design mode makes the operations callable; finally puts the project back in
            // design mode even if a fact throws.
            Project.Instance.IsDesignMode = false;
            try
            {
                Fact("add", Call(() => WebServiceRuntimeHelper.ExecuteOperation(item, null, "Calc", "BasicHttpBinding_ICalculator", "Add", parameters)));
                var sequence = new Dictionary<string, IDictionary<string, object>> { { "Add", new Dictionary<string, object> { { "a", 5 }, { "b", 7 } } } };
                Fact("sequence", Call(() => string.Join(",", WebServiceRuntimeHelper.ExecuteOperationSequence(item, null, "Calc", "BasicHttpBinding_ICalculator", sequence).Select(p => p.Key + "=" + p.Value))));
                // Sub uses the same endpoint and parameters but is not an operation of the
                // contract.
                Fact("unknownOperation", Call(() => WebServiceRuntimeHelper.ExecuteOperation(item, null, "Calc", "BasicHttpBinding_ICalculator", "Sub", parameters)));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>A web-service connector on the service's endpoint with a sync and an async group, each with an "Add" tag.</summary>
        private static WebServiceTagDescriptor[] CreateConnectorTags(LocalProjectItem item, IWebSvcService service, string operation = "Add", string endpointName = null)
        {
            // The connector goes directly under the root of the item's primary tagged-object tree.
            ObjectTreeNode root = item.GetTreeByTreeId(TaggedObjectPrimaryTree.TreeId).RootNode;
            var tree = (TaggedObjectTree)root.Tree;
            WebServiceConnectorObject connector = WebServiceConnectorObject.Create();
            ObjectTreeNode connectorNode = tree.CreateNode("Conn1", connector);
            root.Nodes.Add(connectorNode);
            // A null endpointName takes the first endpoint; a name with no match makes First
            // throw.
            IWebSvcEndpoint endpoint = service.Endpoints.First(e => endpointName == null || e.Name == endpointName);
            // The connector is bound by ids: the service, the endpoint, and that endpoint's
            // contract.
            connector.WebServiceId = service.Id;
            connector.EndPointId = endpoint.Id;
            connector.ContractId = endpoint.Contract.Id;
            // Sync is built first, so index 0 of the result is always the sync tag.
            return new[] { false, true }.Select(isAsync =>
            {
                WebServiceGroup group = WebServiceGroup.Create();
                connectorNode.Nodes.Add(tree.CreateNode(isAsync ? "Async" : "Sync", group));
                group.RunAsynchronously = isAsync;
                // The operation name and its description from the endpoint's contract go into the
                // tag, which is then added to its group.
                WebServiceTagDescriptor tag = WebServiceTagDescriptor.Create(group, operation, isAsync, endpoint.Contract.Operations[operation]);
                group.TagDescriptors.Add(tag);
                return tag;
            }).ToArray();
        }

        /// <summary>The tag's inputs set, its operation run as the first line of its script runs it; the attributes after.</summary>
        private static string RunTag(WebServiceTagDescriptor tag, bool addInputs = true)
        {
            // The runtime is the DataAccess of the connector node, reached through the tag's
            // group; the casts assume the tag was built by CreateConnectorTags.
            var runtime = (TaggedObjectRuntime)((TaggedObjectPrimaryTreeNode)((WebServiceGroup)tag.Owner).Owner).DataAccess;
            if (addInputs)
            {
                // Inputs 2 and 3 make the expected Add result 5.
                runtime.SetValue(tag.Name, "a", new AttributeValue(2));
                runtime.SetValue(tag.Name, "b", new AttributeValue(3));
            }
            WebServiceOperationExecuteHelper.ExecuteOperation(tag);
            // Polls IsExecuting every 50 ms for at most 100 rounds, about 5 seconds, so an async
            // tag can finish; after that the attributes are read as they stand.
            for (int i = 0; i < 100 && (bool)runtime.GetValue(tag.Name, "IsExecuting").AsObject; i++)
                Thread.Sleep(50);
            // Each attribute prints as name:value, in the tag's attribute order.
            return string.Join(",", tag.AttributeDescriptors.Cast<AttributeDescriptor>().Select(a => a.Name + ":" + runtime.GetValue(tag.Name, a.Name).AsObject));
        }

        private void ConnectorTags(string folder, string file)
        {
            LocalProjectItem item;
            IWebSvcService service = CreateProject(folder, file, out item);
            WebServiceTagDescriptor[] tags = CreateConnectorTags(item, service);
            Project.Instance.IsDesignMode = false;
            try
            {
                foreach (WebServiceTagDescriptor tag in tags)
                    Fact("tag" + ((WebServiceGroup)tag.Owner).RunAsynchronously, RunTag(tag));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        /// <summary>A connector's sync tag on the browse endpoint's CheckConnectionWebServiceBrowse, run once the project runs.</summary>
        private void WideTrackConnectorTag(string folder, string file)
        {
            LocalProjectItem item;
            // The "WideTrack" proxy name makes CreateProject import WideTrack.cs and
            // WideTrack.config from the folder instead of generating them.
            IWebSvcService service = CreateProject(folder, file, out item, "WideTrack");
            // Index 0 is the sync tag, bound to the named WSHttp browse endpoint.
            WebServiceTagDescriptor tag = CreateConnectorTags(item, service, "CheckConnectionWebServiceBrowse", "WSHttpBinding_IWTWebServiceBrowse")[0];
            Project.Instance.IsDesignMode = false;
            try
            {
                Fact("tag", RunTag(tag, false));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }
    }
}
