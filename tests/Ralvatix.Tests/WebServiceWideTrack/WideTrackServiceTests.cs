using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using Ralvatix.Clients.WebServiceClient.Metadata.Import;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Runtime;
using Ralvatix.Tools;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.HostFramework;
using WideTrackWebService;
using Xunit;

namespace Ralvatix.Tests.WebServiceWideTrack
{
    /// <summary>
    /// The WideTrack web-service stand-in (stubs/WideTrackWebService) served on loopback for one test, with its client proxy
    /// and configuration written into the test's folder for the project's import.
    /// </summary>
    public abstract class WideTrackStandInTests : IDisposable
    {
        /// <summary>
        /// Unique per-test folder holding the proxy, config, level.txt and the project files;
        /// Dispose deletes it recursively.
        /// </summary>
        protected readonly string folder;
        protected readonly WideTrackService service = new WideTrackService();
        private readonly ServiceHost host;

        protected WideTrackStandInTests(string prefix)
        {
            // The "N" format gives 32 hex digits without hyphens, so each test gets a distinct
            // folder under the prefix.
            folder = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // The port comes from FreePort, so the address is only known at run time and has to be
            // baked into the client files written below.
            string address = "http://127.0.0.1:" + WideTrackHostRunner.FreePort() + "/WideTrack";
            host = WideTrackService.Open(service, address);
            // Import reads these two files, so the proxy and config must exist before any scenario
            // runs.
            WideTrackService.WriteClientFiles(Path.Combine(folder, "WideTrack.cs"), Path.Combine(folder, "WideTrack.config"), address);
        }

        public void Dispose()
        {
            // The host is closed before the folder is deleted.
            host.Close();
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// A WideTrack service of the project's Web Services manager against the WideTrack web-service stand-in on loopback
    /// (stubs/WideTrackWebService): imported from the stand-in's client proxy and browsed.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WideTrackServiceTests : WideTrackStandInTests
    {
        public WideTrackServiceTests()
            : base("wtsvc-")
        {
        }

        [Fact]
        public void ImportedServiceChecksAndBrowsesTheWideTrackService()
        {
            // The scenario receives only the folder and scenario name, so the seeded tag id
            // travels through level.txt.
            Guid level = service.AddPoint("Area1\\Level", "Value", new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc), 1.5);
            File.WriteAllText(Path.Combine(folder, "level.txt"), level.ToString());

            // The keys of facts are the names the scenario passes to Fact; Call turns failures
            // into "Type:Message" values instead of aborting the run.
            IDictionary<string, string> facts = HostRunner.InDomain<WideTrackHostRunner>(runner => runner.Run(folder, "ImportAndUse"));

            Assert.Equal("IConfigureService,IReadService,IRefreshService,IWriteService,IWTWebServiceBrowse,IWTWebServiceRuntime", facts["contracts"]);
            Assert.Equal("WideTrack browse: 3 tags", facts["browseCheck"]);
            Assert.Equal("WideTrack runtime|Plant", facts["runtimeCheck"]);
            // The tree, a node's tags with their attributes, attributes by tag, verification; failures.
            Assert.Equal("0:Plant[Area1(2)]", facts["root"]);
            Assert.Equal("0:Area1[Line1(1)]{Flow,Level}", facts["node"]);
            Assert.Equal("0:Level(Value:Double:rw,Description:String:ro)", facts["nodeTags"]);
            // Codes line up with the request order {level, unknown}: the known tag returns 0, and
            // only level's attribute names follow the colon.
            Assert.Equal("0,-536805363:Value,Description", facts["attributes"]);
            // The unknown tag is reported with an empty FullId after its code, which is why the
            // text ends in a colon.
            Assert.Equal("0:Plant.Area1.Level|-536805363:", facts["verify"]);
            // GetNode on a fresh random id leaves the node null, so Node prints only the return
            // code and "null".
            Assert.Equal("-536805364:null", facts["unknownNode"]);
        }

        [Fact]
        public void RuntimeClientWritesReadsHistoryAndCarriesTheHoldingTime()
        {
            Guid level = service.AddPoint("Area1\\Level", "Value", new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc), 1.5);
            // The second point is half an hour after the first. A current read therefore sees 2.5,
            // while the sync reader's window in Runtime stops before this point.
            service.AddPoint("Area1\\Level", "Value", new DateTime(2026, 1, 1, 10, 30, 0, DateTimeKind.Utc), 2.5);
            File.WriteAllText(Path.Combine(folder, "level.txt"), level.ToString());

            IDictionary<string, string> facts = HostRunner.InDomain<WideTrackHostRunner>(runner => runner.Run(folder, "Runtime"));

            // The operative and historical endpoints, Begin/End with its callback, the history sync reader.
            Assert.Equal("0:2.5", facts["read"]);
            Assert.Equal("0|0:7.25", facts["write"]);
            Assert.Equal("0:7.25|True", facts["asyncRead"]);
            Assert.Equal("0:1.5,2.5", facts["interval"]);
            Assert.Equal("1.5", facts["syncReader"]);
            // Each request on the operative/historical endpoints, and the script API's, carries the holding time.
            Assert.Equal("WideTrack runtime|Plant", facts["script"]);
            // Distinct keeps first-seen order, so requests made with the endpoints' -90 second
            // holding must be recorded before the script call that passes ProjectHoldingTime 30.
            Assert.Equal(new[] { "900000000", "300000000" }, service.HoldingTimes.Distinct());
        }
    }

    /// <summary>
    /// Starts a host with the web-service plug-ins and runs the scenario methods ImportAndUse and
    /// Runtime, whose names match the strings the tests pass to Run.
    /// </summary>
    public class WideTrackHostRunner : HostRunner
    {
        /// <summary>The plug-ins after the web-service base; a derived runner adds its own.</summary>
        protected virtual string[] PlugIns
        {
            get { return new[] { "Ralvatix.ObjectModel.WebServiceWideTrack", "Ralvatix.ObjectModel.WebServices" }; }
        }

        public string[] Run(string folder, string scenario)
        {
            string[] vital = { "Ralvatix.ObjectModel.AlarmServiceInterfaces", "Ralvatix.ObjectModel.HistoricalServiceInterfaces",
                "Ralvatix.ObjectModel.NotificationServiceInterfaces", "Ralvatix.ObjectModel.WebServicesInterfaces" };
            // The list goes base libraries, then the four vital interface libraries, then alarm
            // service and web-service base, then PlugIns. The vital entries get text appended
            // after the name that closes the quote and adds vital="true".
            StartHost(folder, "WideTrackSvc", new[] { "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.Tools.Scripting" }
                .Concat(vital.Select(name => name + "\" vital=\"true")).Concat(new[] { "Ralvatix.ObjectModel.AlarmService", "Ralvatix.ObjectModel.WebServiceBase" }).Concat(PlugIns).ToArray());
            // The script compiler finds the Ralvatix libraries beside the program's exe or in the local settings folder.
            string settings = HostConfiguration.Instance.LocalSettingsPath;
            Directory.CreateDirectory(settings);
            // Overwrite is true, so a settings folder left over from an earlier run does not make
            // the copy fail. The sources are taken from the folder of the assembly that defines
            // ServiceDescriptor.
            foreach (string name in vital.Concat(new[] { "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.ObjectModel.WebServiceBase" }))
                File.Copy(Path.Combine(Path.GetDirectoryName(typeof(ServiceDescriptor).Assembly.Location), name + ".dll"), Path.Combine(settings, name + ".dll"), true);
            return RunScenario(folder, scenario);
        }

        public static int FreePort()
        {
            // Port 0 lets the OS pick an unused loopback port; the listener is stopped right after
            // reading it, so only the number is kept.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        protected static string Call(Func<object> call)
        {
            try
            {
                // Convert.ToString gives an empty string for a null result rather than throwing.
                return Convert.ToString(call());
            }
            catch (Exception e)
            {
                // The exception's type name and message become the fact value, so a failed call
                // shows up in an assertion message instead of ending the scenario.
                return e.GetType().Name + ":" + e.Message;
            }
        }

        private static string Node(int rc, WtNodeItem node)
        {
            // Formats "rc:Name[child(TagsCount),...]{sorted tags}", e.g.
            // "0:Area1[Line1(1)]{Flow,Level}". The braces are dropped when the node has no tags.
            // The whole text after "null" sits in the conditional's false branch, so a null node
            // never reaches node.Tags.
            return rc + ":" + (node == null ? "null" : node.Name + "[" + string.Join(",", node.Children.Select(c => c.Name + "(" + c.TagsCount + ")")) + "]"
                + (node.Tags.Count > 0 ? "{" + string.Join(",", node.Tags.Select(t => t.Tag.TagName).OrderBy(n => n)) + "}" : ""));
        }

        /// <summary>The import as the create-service wizard runs it (NewWtWebServiceWizard.AddItem) from the proxy file.</summary>
        protected static IWebSvcService Import(string folder, WebSvcManager manager)
        {
            Assembly wideTrack = typeof(IWtWebServiceConfiguration).Assembly;
            // WtServiceDescriptor is reached by reflection, including non-public constructors, and
            // is created with an owner stub over the manager and the name "WT". It only seeds the
            // metadata provider.
            object seed = Activator.CreateInstance(wideTrack.GetType("Ralvatix.ObjectModel.WebServiceWideTrack.WtServiceDescriptor"),
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { new ModelItemOwnerStub(manager), "WT" }, null);
            Type providerType = wideTrack.GetType("Ralvatix.ObjectModel.WebServiceWideTrack.Metadata.WtWebServiceMetadataProvider");
            // The provider's constructor is matched among non-public instance constructors only.
            object provider = Activator.CreateInstance(providerType, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { seed }, null);
            ((IProxyFileImportSupport)provider).Import(Path.Combine(folder, "WideTrack.cs"), Path.Combine(folder, "WideTrack.config"), Encoding.UTF8);
            // The provider's CurrentWebService is cloned into the manager with FullClone, and the
            // clone is what gets added and returned.
            var imported = (ServiceDescriptor)providerType.GetProperty("CurrentWebService").GetValue(provider, null);
            IWebSvcService service = imported.FullClone(manager);
            manager.ServicesCollection.Add(service);
            return service;
        }

        private void ImportAndUse(string folder, string file)
        {
            // The path parts give the tag its display path, which VerifyTags reports as
            // Plant.Area1.Level.
            var level = new WtTagItem(new Guid(File.ReadAllText(Path.Combine(folder, "level.txt"))), new[] { "Plant", "Area1", "Level" });
            var unknown = new WtTagItem(Guid.NewGuid(), new[] { "Plant", "Area1", "Gone" });
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // The web-services manager is taken from the normal project item, which is then passed
            // to Import and owns the service.
            var manager = (WebSvcManager)item.GetService(typeof(IWebSvcManager));
            IWebSvcService service = Import(folder, manager);
            Fact("contracts", string.Join(",", service.Contracts.Select(c => c.NativeName).OrderBy(n => n)));

            using (var configuration = (IWtWebServiceConfiguration)((ServiceDescriptor)service).GetService(typeof(IWtWebServiceConfiguration)))
            {
                Guid browseId = configuration.GetBrowseEndpoints().Single().Id;
                Guid runtimeId = configuration.GetOperativeEndpoints().Single().Id;
                Fact("browseCheck", Call(() => configuration.DoBrowseCheckConnection(browseId)));
                Fact("runtimeCheck", Call(() => string.Join("|", configuration.DoRuntimeCheckConnection(runtimeId))));

                using (IWtWebSvcRuntimeEndpointConfig config = configuration.RuntimeDescriptor.QueryAsyncEndpointById_ConfigData(browseId, runtimeId))
                {
                    IWTWebServiceBrowseContractConfig browse = config.BrowseContractConfig;
                    WtNodeItem root, area, missing;
                    Fact("root", Node(browse.GetRootNode(out root), root));
                    // root.Children[0] is Area1, the only child the root fact shows.
                    Fact("node", Node(browse.GetNode(root.Children[0].Id, null, false, true, out area), area));
                    WtTagItemWithAttributes[] tags;
                    // The "Lev*" filter leaves only Level of Area1's Flow and Level tags. The tags
                    // array is reassigned by GetTagsAttributes below.
                    int rc = browse.GetNodeTags(area.Id, "Lev*", out tags);
                    Fact("nodeTags", rc + ":" + string.Join(",", tags.Select(t => t.Tag.TagName + "(" + string.Join(",", t.Attributes.Select(a =>
                        a.Name + ":" + a.TypeCode + ":" + (a.IsReadOnly ? "ro" : "rw"))) + ")")));
                    int[] codes = browse.GetTagsAttributes(new[] { level, unknown }, out tags);
                    // Single picks level's entry by id, which fails if the known tag is missing or
                    // returned twice.
                    Fact("attributes", string.Join(",", codes) + ":" + string.Join(",", tags.Single(t => t.Tag.Id == level.Id).Attributes.Select(a => a.Name)));
                    Fact("verify", string.Join("|", browse.VerifyTags(new[] { level, unknown }).Select(r => r.ErrorCode + ":" + r.Item.FullId)));
                    Fact("unknownNode", Node(browse.GetNode(Guid.NewGuid(), null, true, true, out missing), missing));
                }
            }
        }

        private void Runtime(string folder, string file)
        {
            var level = new WtTagItem(new Guid(File.ReadAllText(Path.Combine(folder, "level.txt"))), new[] { "Plant", "Area1", "Level" });
            Project.Create(file);
            Project.Instance.ProjectItems.Add(LocalProjectItem.Create("Lib", ProjectItemType.Library));
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            var manager = (WebSvcManager)item.GetService(typeof(IWebSvcManager));
            IWebSvcService service = Import(folder, manager);
            var start = new DateTime(2026, 1, 1, 9, 0, 0, DateTimeKind.Utc);
            var end = new DateTime(2026, 1, 1, 10, 45, 0, DateTimeKind.Utc);
            using (var configuration = (IWtWebServiceConfiguration)((ServiceDescriptor)service).GetService(typeof(IWtWebServiceConfiguration)))
            {
                Guid runtimeId = configuration.GetOperativeEndpoints().Single().Id;
                TimeSpan holding = TimeSpan.FromSeconds(-90);
                using (IWtWebSvcRuntimeEndpointOperative operative = configuration.RuntimeDescriptor.QueryAsyncEndpointById_OperativeData(runtimeId, holding))
                {
                    Fact("read", Call(() => Values(operative.OperativeContract.ReadSourceDataWithAttribute(level, "Value", false).AttributeValues)));
                    var written = new WtTagValue(level, new WtTagAttributeValue("Value", new List<AttributeValue> { new AttributeValue(7.25) }, 0));
                    // The written value is read back through the same contract, so the fact
                    // "0|0:7.25" pairs the write code with the new value.
                    int rc = operative.OperativeContract.WriteSourceDataWithAttribute(ref written);
                    Fact("write", rc + "|" + Values(operative.OperativeContract.ReadSourceDataWithAttribute(level, "Value", false).AttributeValues));
                    using (var done = new ManualResetEvent(false))
                    {
                        IWtWebSvcAsyncResult pending = operative.BeginReadSourceDataWithAttributes(new Dictionary<WtTagItem, string[]> { { level, new[] { "Value" } } },
                            false, result => done.Set(), null);
                        // The callback sets done, so waiting here up to 30 seconds shows the
                        // callback fired (True) before End collects the result.
                        bool called = done.WaitOne(30000);
                        Fact("asyncRead", Values(operative.EndReadSourceDataWithAttributes(pending).Single().AttributesValues.Single()) + "|" + called);
                    }
                }
                using (IWtWebSvcRuntimeEndpointHistorical historical = configuration.RuntimeDescriptor.QueryAsyncEndpointById_HistoricalData(runtimeId, holding))
                    Fact("interval", Call(() => Values(historical.HistoricalContract.ReadSourceDataWithAttributeByInterval(level, "Value", start, end, true, 0, false).AttributeValues)));
                using (IHistorySyncReader reader = configuration.RuntimeDescriptor.QueryEndpointHistoricalSyncReader(runtimeId, level, "Value", false, holding))
                {
                    AttributeValue[] points;
                    // start plus 1.25 hours ends fifteen minutes after the first point and before
                    // the second, so only 1.5 is returned.
                    reader.ReadRaw(start, start.AddHours(1.25), false, out points);
                    Fact("syncReader", string.Join(",", points.Select(p => Convert.ToString(p.AsObject, System.Globalization.CultureInfo.InvariantCulture))));
                }
            }

            // A user script's call of the WideTrack script API while the project runs.
            Project.Instance.IsDesignMode = false;
            try
            {
                // The operation's result is cast to string[] and joined with "|", so it matches
                // the shape of the DoRuntimeCheckConnection fact in ImportAndUse.
                Fact("script", Call(() => string.Join("|", (string[])WtWebServiceRuntimeHelper.ExecuteOperation(item, null, service.Name, "WSHttpBinding_IWTWebServiceRuntime",
                    "CheckConnectionWebServiceRuntime", new Dictionary<string, object>(), new Dictionary<WtExtensionParam, object> { { WtExtensionParam.ProjectHoldingTime, 30 } }))));
            }
            finally
            {
                Project.Instance.IsDesignMode = true;
            }
        }

        protected static string Values(WtTagAttributeValue value)
        {
            // Invariant culture keeps decimals such as 7.25 written with a dot whatever the host
            // culture; the error code comes before the colon.
            return value.ErrorCode + ":" + string.Join(",", value.Values.Select(v => Convert.ToString(v.AsObject, System.Globalization.CultureInfo.InvariantCulture)));
        }
    }
}
