/*
 * Exercises the WideTrack web service plug-in inside a started host, one scenario per test. Each
 * test has a WebServiceWideTrackHostRunner start the host with the web service assemblies and call
 * the private scenario method of the same name, which records string facts the test asserts on.
 * Most plug-in types are internal, so the runner builds them with New, calls them with Call and
 * reads them with Get, all by reflection with any visibility. The scenarios cover the binding
 * factory, descriptor serialization, endpoint configuration, WSDL filtering, the holding time
 * header, error texts, the errors dialog and the data wrappers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Web.Services.Description;
using System.Xml;
using System.Xml.Schema;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.TDS.Tools.WebValue;
using Ralvatix.Tools.CustomSerialize;
using Xunit;

namespace Ralvatix.Tests.WebServiceWideTrack
{
    /// <summary>
    /// The WideTrack web service plug-in (041) as the host loads it: its registrations, the service
    /// descriptor and its configuration, the WSDL filter of the metadata import, the holding-time
    /// header, the error texts, the wrappers that read the service's data objects and the
    /// tag-error dialog.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebServiceWideTrackTests : IDisposable
    {
        /// <summary>
        /// A fresh folder per test instance, given to the host as its working place and deleted
        /// with its contents in Dispose.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "wtweb-" + Guid.NewGuid().ToString("N"));

        public WebServiceWideTrackTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private IDictionary<string, string> Run(string scenario)
        {
            // The runner's facts come back as a dictionary keyed by fact name.
            return HostRunner.InDomain<WebServiceWideTrackHostRunner>(runner => runner.Run(folder, scenario));
        }

        [Fact]
        public void Initializer_BindingFactoryMakesWsHttpWithoutSecurity()
        {
            IDictionary<string, string> facts = Run("Registration");

            Assert.Equal("System.ServiceModel.WSHttpBinding", facts["binding"]);
            Assert.Equal("None", facts["security"]);
            Assert.Equal("utf-8", facts["encoding"]);
            // Open, receive, send and close timeouts, in that order, as TimeSpan strings.
            Assert.Equal("00:05:00|00:50:00|00:50:00|00:01:00", facts["timeouts"]);
            Assert.Equal("True", facts["runtimeHelper"]);
        }

        [Fact]
        public void ServiceDescriptor_WritesItsVersionAfterTheBaseData_ReadsItBackOrRefusesAnother_CloneIsDirty_GivesItsServices()
        {
            IDictionary<string, string> facts = Run("Descriptor");

            // The descriptor's own part is the Int32 1 at the end of the stream.
            Assert.Equal("1", facts["version"]);
            Assert.Equal("WtServiceDescriptor:WT1", facts["readBack"]);
            Assert.Equal("InvalidOperationException", facts["otherVersion"]);
            Assert.Equal("True", facts["cloneDirty"]);
            Assert.Equal("True", facts["errorProvider"]);
            // A new descriptor has no endpoints, so its configuration lists no browse endpoints.
            Assert.Equal("0", facts["browseEndpoints"]);
        }

        [Fact]
        public void Configuration_ListsEndpointsByContractAndRefusesAnEndpointOfAnotherContract()
        {
            IDictionary<string, string> facts = Run("Configuration");

            Assert.Equal("Browse", facts["browse"]);
            // Both the operative and the historical list hold the endpoint whose contract is
            // IWTWebServiceRuntime.
            Assert.Equal("Runtime", facts["operative"]);
            Assert.Equal("Runtime", facts["historical"]);
            Assert.Equal("Endpoint identifier is not valid.", facts["unknownEndpoint"]);
            Assert.Equal("The endpoint does not support the contract 'IWTWebServiceBrowse'.", facts["otherContract"]);
        }

        [Fact]
        public void WsdlImport_DropsMapTagsOnlyWhenAllSixContractsArePresent()
        {
            IDictionary<string, string> facts = Run("Wsdl");

            // With all six contracts and IMapTags present, only IMapTags is dropped from the port
            // types. Each of the six keeps its binding and port.
            Assert.Equal("IConfigureService,IReadService,IRefreshService,IWTWebServiceBrowse,IWTWebServiceRuntime,IWriteService", facts["portTypes"]);
            Assert.Equal("6", facts["bindings"]);
            Assert.Equal("6", facts["ports"]);
            // With IWTWebServiceRuntime missing, no port type at all is left after the import.
            Assert.Equal("0", facts["portTypesWithoutRuntime"]);
        }

        [Fact]
        public void HoldingTimeExtension_EachRequestCarriesTheProjectHoldingTimeHeaderInTicks()
        {
            IDictionary<string, string> facts = Run("HoldingTime");

            // 90 is taken as seconds: 90 × 10,000,000 ticks per second gives 900000000.
            Assert.Equal("900000000", facts["seconds"]);
            // Minus two minutes comes out as the positive 1200000000, the ticks of 120 seconds.
            Assert.Equal("1200000000", facts["negativeTimeSpan"]);
        }

        [Fact]
        public void ErrorsDialog_ListsEachFailedTagWithTheProvidersText()
        {
            IDictionary<string, string> facts = Run("Dialog");

            Assert.Equal("2", facts["rows"]);
            // Columns are tag name, code in hex, the provider's text, the facility name, and the
            // parent path with each part followed by a backslash.
            Assert.Equal("T1|0xE001000D|The tag does not exist in the tag catalogue.|WideTrack IPC request failed.|Area\\", facts["row0"]);
            Assert.Equal("T2|0xE001000C|The node does not exist in the tag catalogue, or access to it is denied.|WideTrack IPC request failed.|Area\\Sub\\", facts["row1"]);
        }

        [Fact]
        public void Errors_KnownCodeHasItsTextAndUnknownCodeTheUnknownErrorText()
        {
            IDictionary<string, string> facts = Run("Errors");

            Assert.Equal("The tag does not exist in the tag catalogue.", facts["tagIdNoExist"]);
            Assert.Equal("Unknown error.", facts["unknown"]);
            // The facility name is derived from the same code that gives the text.
            Assert.Equal("WideTrack IPC request failed.", facts["facility"]);
            Assert.Equal("True", facts["failed"]);
        }

        [Fact]
        public void Wrappers_ReadTheServiceObjectsIntoNodesTagsAndValues()
        {
            IDictionary<string, string> facts = Run("Wrappers");

            // Name and TagsCount of root and child, then the child's tag and its attribute's name,
            // type code and read-only flag. The counts are the ones set on the descriptors.
            Assert.Equal("Root:2|Area:1[T1(Value,Int32,rw)]", facts["node"]);
            Assert.Equal("Area.T1", facts["fullId"]);
            // Attribute name, value 42, quality 192, then the tag value's error code 0, all as
            // given in Wrappers.
            Assert.Equal("Value=42@192,0", facts["values"]);
            // The path parts joined with dots, then the code as a signed Int32.
            Assert.Equal("Area.T9:-536805363", facts["verification"]);
        }
    }

    public class WebServiceWideTrackHostRunner : HostRunner
    {
        private const string Namespace = "Ralvatix.ObjectModel.WebServiceWideTrack.";
        /// <summary>
        /// Static and instance members of any visibility, since the plug-in's types and members are
        /// mostly not public.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private static Assembly Assembly
        {
            // Looked up again on every access, so it finds the plug-in only after StartHost has
            // loaded it.
            get { return AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.WebServiceWideTrack"); }
        }

        private static Assembly BaseAssembly
        {
            get { return AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "Ralvatix.ObjectModel.WebServiceBase"); }
        }

        private static object New(string type, params object[] args)
        {
            // Constructs a plug-in type by its name relative to Namespace, using whatever
            // constructor of any visibility matches the arguments.
            return Activator.CreateInstance(Assembly.GetType(Namespace + type), Any, null, args, null);
        }

        private static object Call(object target, string method, params object[] args)
        {
            // A Type target means a static call on that type; anything else is an instance call on
            // its runtime type.
            Type type = target as Type ?? target.GetType();
            // The first method with the same name and argument count is taken, so overloads that
            // differ only in parameter types are not told apart. Exceptions from the method come
            // back wrapped in TargetInvocationException.
            return type.GetMethods(Any).First(m => m.Name == method && m.GetParameters().Length == args.Length)
                .Invoke(target is Type ? null : target, args);
        }

        private static object Get(object target, string property)
        {
            Type type = target as Type ?? target.GetType();
            // Like Call, a Type target reads a static property, and any other object an instance
            // property.
            return type.GetProperty(property, Any).GetValue(target is Type ? null : target);
        }

        public string[] Run(string folder, string scenario)
        {
            StartHost(folder, "WebServiceWideTrack", "Ralvatix.Tools", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.WebServiceBase",
                "Ralvatix.ObjectModel.WebServiceWideTrack", "Ralvatix.ObjectModel.WebServices");
            // Only private instance methods are searched, so the parameterless Wsdl scenario is
            // found and the static Wsdl builder with the same name is not.
            GetType().GetMethod(scenario, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            return Facts;
        }

        private void Registration()
        {
            Type descriptorType = Assembly.GetType(Namespace + "WtServiceDescriptor");
            Type factoryType = BaseAssembly.GetType("Ralvatix.ObjectModel.WebServiceBase.Factory.BaseBindingFactory");
            // The factory registered for WtServiceDescriptor, which decides what WCF binding its
            // descriptors wrap.
            object factory = Call(factoryType, "GetFactory", descriptorType);
            // The GUID of the WS-HTTP binding descriptor type is the key that Create uses to
            // choose which binding to make.
            Guid wsHttp = BaseAssembly.GetType("Ralvatix.ObjectModel.WebServiceBase.Bindings.WsHttpSystemBindingDescriptor").GUID;
            // Create is picked by its exact parameter types, because Call would match on count
            // alone.
            object descriptor = factory.GetType().GetMethod("Create", new[] { typeof(Guid), typeof(Ralvatix.Tools.Base.IModelItemOwner) })
                .Invoke(factory, new object[] { wsHttp, new Ralvatix.Tools.Base.ModelItemOwnerStub(null) });
            // UnWrap gives the WCF binding itself, whose security, encoding and timeouts are
            // recorded next.
            var binding = (WSHttpBinding)Call(descriptor, "UnWrap");
            Fact("binding", binding.GetType().FullName);
            Fact("security", binding.Security.Mode);
            Fact("encoding", binding.TextEncoding.WebName);
            Fact("timeouts", string.Join("|", binding.OpenTimeout, binding.ReceiveTimeout, binding.SendTimeout, binding.CloseTimeout));
            // The helper registry is a non-public static dictionary keyed by helper interface
            // type, read to see which implementation the plug-in registered.
            var helpers = (System.Collections.IDictionary)typeof(Ralvatix.ObjectModel.WebServicesInterfaces.Registrators.WebSvcHelpers)
                .GetField("TypeToHelperImpl", Any).GetValue(null);
            object helper = helpers[typeof(Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack.WtWebServiceRuntimeHelper)];
            Fact("runtimeHelper", helper != null && helper.GetType().Name == "WtWebServiceRuntimeHelperImpl");
        }

        private void Descriptor()
        {
            object service = New("WtServiceDescriptor", new Ralvatix.Tools.Base.ModelItemOwnerStub(null), "WT1");
            // Serialized into memory so the raw bytes can be read and changed before reading them
            // back.
            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, (ICustomSerializable)service);
            byte[] bytes = stream.ToArray();
            // The descriptor's own part is the last Int32 of the stream, after everything the base wrote.
            Fact("version", BitConverter.ToInt32(bytes, bytes.Length - 4));
            object copy = new CustomSerializer().Deserialize<ICustomSerializable>(new MemoryStream(bytes));
            Fact("readBack", copy.GetType().Name + ":" + Get(copy, "Name"));
            // A stream of another version of the descriptor is refused.
            BitConverter.GetBytes(2).CopyTo(bytes, bytes.Length - 4);
            try
            {
                new CustomSerializer().Deserialize<ICustomSerializable>(new MemoryStream(bytes));
                Fact("otherVersion", "read");
            }
            catch (Exception e)
            {
                // GetBaseException reaches the innermost exception, whatever the serializer or
                // reflection wrapped it in.
                Fact("otherVersion", e.GetBaseException().GetType().Name);
            }
            // The clone must report itself dirty.
            Fact("cloneDirty", Get(Call(service, "Clone"), "IsDirty"));
            // The descriptor must hand out the plug-in's single WtWebSvcErrors instance as its
            // error provider, compared by reference.
            Fact("errorProvider", ReferenceEquals(Call(service, "GetService", typeof(IWebSvcWin32ErrorProvider)),
                Assembly.GetType(Namespace + "Errors.WtWebSvcErrors").GetField("Instance").GetValue(null)));
            Type configurationType = Assembly.GetType(Namespace + "Configuration.IWtWebServiceConfiguration");
            // The configuration is disposable, so it is read inside a using block.
            using (var configuration = (IDisposable)Call(service, "GetService", configurationType))
                Fact("browseEndpoints", ((System.Collections.IEnumerable)Call(configuration, "GetBrowseEndpoints")).Cast<object>().Count());
        }

        private void Configuration()
        {
            // An editable owner, as the metadata import gives the service it fills.
            object service = New("WtServiceDescriptor", new Ralvatix.Tools.Base.ModelItemOwnerEditableStub(null), "WT1");
            Type contractType = BaseAssembly.GetType("Ralvatix.ObjectModel.WebServiceBase.Contracts.ContractDescriptor");
            Type endpointType = BaseAssembly.GetType("Ralvatix.ObjectModel.WebServiceBase.Endpoints.EndpointDescriptor");
            var endpoints = new Dictionary<string, object>();
            // Each pair gives an endpoint name and the contract that endpoint serves; the contract
            // is added to the service before its endpoint.
            foreach (var pair in new[] { new[] { "Browse", "IWTWebServiceBrowse" }, new[] { "Runtime", "IWTWebServiceRuntime" } })
            {
                Call(Get(service, "Contracts"), "Add", Activator.CreateInstance(contractType, service, pair[1]));
                object endpoint = Activator.CreateInstance(endpointType, service, pair[0]);
                // The endpoint names its contract by the contract's name, which is how the
                // configuration sorts endpoints into lists.
                endpointType.GetProperty("ContractId").SetValue(endpoint, pair[1]);
                Call(Get(service, "Endpoints"), "Add", endpoint);
                endpoints[pair[0]] = endpoint;
            }
            Type configurationType = Assembly.GetType(Namespace + "Configuration.IWtWebServiceConfiguration");
            using (var configuration = (IDisposable)Call(service, "GetService", configurationType))
            {
                foreach (string list in new[] { "Browse", "Operative", "Historical" })
                    Fact(list.ToLowerInvariant(), string.Join(",", ((System.Collections.IEnumerable)Call(configuration, "Get" + list + "Endpoints"))
                        .Cast<IWebSvcEndpoint>().Select(e => ((Ralvatix.Tools.INamed)e).Name)));
                // A new random id matches no endpoint, so the browse connection check refuses it.
                Fact("unknownEndpoint", Message(() => Call(configuration, "DoBrowseCheckConnection", Guid.NewGuid())));
                object runtime = Get(configuration, "RuntimeDescriptor");
                Guid runtimeId = ((IWebSvcEndpoint)endpoints["Runtime"]).Id;
                // The Runtime endpoint's id is used on the browse-contract query, which must
                // refuse it. The three nulls fill the query's other parameters.
                Fact("otherContract", Message(() => Call(runtime, "QueryAsyncEndpointByIdOnContract_IWTWebServiceBrowse", runtimeId, null, null, null)));
            }
        }

        private static string Message(Action action)
        {
            try
            {
                // Returns "none" when nothing is thrown, or the message of the exception wrapped
                // by reflection. Other exception types propagate.
                action();
                return "none";
            }
            catch (TargetInvocationException e)
            {
                return e.InnerException.Message;
            }
        }

        private static ServiceDescription Wsdl(params string[] contracts)
        {
            // The target namespace is the one the qualified binding and port-type references below
            // are built in.
            var description = new ServiceDescription { TargetNamespace = "http://WebService.WideTrack/Projects" };
            var service = new Service { Name = "WtWebService" };
            description.Services.Add(service);
            // Each contract gets a port type, a "WSHttpBinding_" binding typed by that port type,
            // and a port on the one service using that binding.
            foreach (string contract in contracts)
            {
                description.PortTypes.Add(new PortType { Name = contract });
                description.Bindings.Add(new System.Web.Services.Description.Binding
                    { Name = "WSHttpBinding_" + contract, Type = new XmlQualifiedName(contract, description.TargetNamespace) });
                service.Ports.Add(new Port { Name = "WSHttpBinding_" + contract, Binding = new XmlQualifiedName("WSHttpBinding_" + contract, description.TargetNamespace) });
            }
            return description;
        }

        private void Wsdl()
        {
            // The import extension is called directly on hand-built descriptions, with no metadata
            // download.
            object extension = New("Metadata.WtWebServiceWsdlDocumentImportExtension");
            var all = new ServiceDescriptionCollection { Wsdl("IReadService", "IRefreshService", "IWriteService", "IConfigureService",
                "IWTWebServiceBrowse", "IWTWebServiceRuntime", "IMapTags") };
            // BeforeImport changes the description in place, so it is read back afterwards from
            // the same collection.
            Call(extension, "BeforeImport", all, new XmlSchemaSet(), new List<XmlElement>());
            // Sorted ordinally so the fact does not depend on the order in which port types
            // remain.
            Fact("portTypes", string.Join(",", all[0].PortTypes.Cast<PortType>().Select(p => p.Name).OrderBy(n => n, StringComparer.Ordinal)));
            Fact("bindings", all[0].Bindings.Count);
            Fact("ports", all[0].Services[0].Ports.Count);
            // Same as above but without IWTWebServiceRuntime, so only five of the six contracts
            // are present.
            var partial = new ServiceDescriptionCollection { Wsdl("IReadService", "IRefreshService", "IWriteService", "IConfigureService",
                "IWTWebServiceBrowse", "IMapTags") };
            Call(extension, "BeforeImport", partial, new XmlSchemaSet(), new List<XmlElement>());
            Fact("portTypesWithoutRuntime", partial[0].PortTypes.Count);
        }

        /// <summary>
        /// A one-operation contract used only to get a client channel from ChannelFactory.
        /// </summary>
        [ServiceContract]
        public interface IProbe
        {
            [OperationContract]
            void Ping();
        }

        private void HoldingTime()
        {
            Type factoryType = Assembly.GetType(Namespace + "Extensions.WtExtensionsFactory");
            // The message inspector is called by hand below, with no call sent to the service.
            object inspector = New("Extensions.WtContextChannelMessageInspector");
            // One int, taken as seconds, and one negative TimeSpan, each recorded under its own
            // key.
            foreach (var value in new Dictionary<string, object> { { "seconds", 90 }, { "negativeTimeSpan", TimeSpan.FromMinutes(-2) } })
            {
                // Nothing is sent to this address; the channel only carries the extension that the
                // inspector reads.
                var factory = new ChannelFactory<IProbe>(new WSHttpBinding(SecurityMode.None), "http://127.0.0.1:1/wt");
                var channel = (IClientChannel)factory.CreateChannel();
                object extension = Call(factoryType, "Create", Ralvatix.ObjectModel.WebServicesInterfaces.WideTrack.WtExtensionParam.ProjectHoldingTime, value.Value);
                // The holding time extension goes on the channel so the inspector can find it from
                // the channel it is given.
                channel.Extensions.Add((IExtension<IContextChannel>)extension);
                // The arguments live in an array because BeforeSendRequest takes the message by
                // reference. The changed message is read from args[0] afterwards.
                var args = new object[] { System.ServiceModel.Channels.Message.CreateMessage(System.ServiceModel.Channels.MessageVersion.Soap12WSAddressing10, "Ping"), channel };
                Call(inspector, "BeforeSendRequest", args);
                var request = (System.ServiceModel.Channels.Message)args[0];
                // The header is looked up by name and the service namespace. A negative index
                // means it was not added.
                int index = request.Headers.FindHeader("ProjectHoldingTime", "http://WebService.WideTrack/Projects");
                Fact(value.Key, index < 0 ? "none" : request.Headers.GetHeader<long>(index).ToString());
                // Aborted rather than closed, because the factory never opened a connection.
                factory.Abort();
            }
        }

        private void Dialog()
        {
            Type resultType = Assembly.GetType(Namespace + "Configuration.WtTagItemVerificationResult");
            // A typed array of the internal result type, since the dialog's constructor takes that
            // array.
            Array errors = Array.CreateInstance(resultType, 2);
            // Each result gets an id, the path parts ending with the tag name, and a code given as
            // a signed Int32.
            errors.SetValue(Activator.CreateInstance(resultType, Guid.NewGuid(), new[] { "Area", "T1" }, unchecked((int)0xE001000D)), 0);
            errors.SetValue(Activator.CreateInstance(resultType, Guid.NewGuid(), new[] { "Area", "Sub", "T2" }, unchecked((int)0xE001000C)), 1);
            object provider = Assembly.GetType(Namespace + "Errors.WtWebSvcErrors").GetField("Instance").GetValue(null);
            UiThread.Run(() =>
            {
                using (var dialog = (System.Windows.Forms.Form)Activator.CreateInstance(Assembly.GetType(Namespace + "Design.ValidateWtTagItemErrorsDialog"), errors, provider))
                {
                    // Shown and pumped once, so the dialog loads and fills its list before it is
                    // read.
                    dialog.Show();
                    System.Windows.Forms.Application.DoEvents();
                    var list = (System.Windows.Forms.ListView)dialog.GetType().GetField("m_ListViewErrors", Any).GetValue(dialog);
                    // The list is virtual: its size is read from VirtualListSize and each row is
                    // obtained through Items[i].
                    Fact("rows", list.VirtualListSize);
                    for (int i = 0; i < list.VirtualListSize; i++)
                        Fact("row" + i, string.Join("|", list.Items[i].SubItems.Cast<System.Windows.Forms.ListViewItem.ListViewSubItem>().Select(c => c.Text)));
                    dialog.Close();
                }
            });
        }

        private void Errors()
        {
            Type errorsType = Assembly.GetType(Namespace + "Errors.WtWebSvcErrors");
            var errors = (IWebSvcWin32ErrorProvider)errorsType.GetField("Instance").GetValue(null);
            // The known code is read from the plug-in's error code constants rather than written
            // out here.
            int tagIdNoExist = (int)Assembly.GetType(Namespace + "Errors.WtWebSvcErrorCode").GetField("WTWS_E_TAGIDNOEXIST").GetValue(null);
            Fact("tagIdNoExist", errors[tagIdNoExist]);
            // A code with no text of its own gets the "Unknown error." text.
            Fact("unknown", errors[unchecked((int)0xE00200FF)]);
            Fact("facility", errors.GetFacilityName(tagIdNoExist));
            Fact("failed", errors.IsFailed(tagIdNoExist));
        }

        private void Wrappers()
        {
            var attribute = new WTWebTagAttributeDescriptor("Value", 3, false);
            var tag = new WTWebTagDescriptor("T1", Guid.NewGuid(), new List<WTWebTagAttributeDescriptor> { attribute }, false);
            var area = new WTWebNodeDescriptor("Area", Guid.NewGuid(), new List<WTWebTagDescriptor> { tag }, new List<WTWebNodeDescriptor>()) { TagsCount = 1 };
            // Root holds no tags of its own but has TagsCount 2. The wrapper keeps the counts as
            // set; it does not recount them.
            var root = new WTWebNodeDescriptor("Root", Guid.NewGuid(), new List<WTWebTagDescriptor>(), new List<WTWebNodeDescriptor> { area }) { TagsCount = 2 };
            // BuildInnerType turns the service's node descriptor into the plug-in's node type,
            // including children, tags and attributes.
            object node = Call(New("Types.WTWebNodeDescriptorWrapper", root), "BuildInnerType");
            object child = ((System.Collections.IList)Get(node, "Children"))[0];
            object withAttributes = ((System.Collections.IList)Get(child, "Tags"))[0];
            object tagItem = Get(withAttributes, "Tag");
            object attributeItem = ((System.Collections.IList)Get(withAttributes, "Attributes"))[0];
            Fact("node", Get(node, "Name") + ":" + Get(node, "TagsCount") + "|" + Get(child, "Name") + ":" + Get(child, "TagsCount") + "[" + Get(tagItem, "TagName")
                + "(" + Get(attributeItem, "Name") + "," + Get(attributeItem, "TypeCode") + "," + ((bool)Get(attributeItem, "IsReadOnly") ? "ro" : "rw") + ")]");
            // The path parts are set by hand before FullId is read, which joins them with dots to
            // give "Area.T1".
            tagItem.GetType().GetProperty("FullIdParts").SetValue(tagItem, new[] { "Area", "T1" });
            Fact("fullId", Get(tagItem, "FullId"));

            // Quality 192 and value 42 come back unchanged in the values fact.
            var value = new WTWebValue(DateTime.UtcNow, 192, 42);
            var tagValue = new WTWebTagValue(tag.Id, new List<WTWebTagAttributeValue> { new WTWebTagAttributeValue("Value", 0, new List<WTWebValue> { value }) }, 0);
            object values = Call(New("Types.WTWebTagValueWrapper", tagValue), "BuildInnerType");
            object attributeValues = ((System.Collections.IList)Get(values, "AttributesValues"))[0];
            var first = (Ralvatix.Tools.AttributeValue)((System.Collections.IList)Get(attributeValues, "Values"))[0];
            Fact("values", Get(attributeValues, "Name") + "=" + first.AsObject + "@" + first.Quality + "," + Get(values, "ErrorCode"));

            // The verification result gives its path parts directly; its FullId and error code
            // come through the wrapper.
            var verification = new WTWebTagVerificationResult(Guid.NewGuid(), unchecked((int)0xE001000D), new List<string> { "Area", "T9" });
            object result = Call(New("Types.WTWebTagVerificationResultWrapper", verification), "BuildInnerType");
            Fact("verification", Get(Get(result, "Item"), "FullId") + ":" + Get(result, "ErrorCode"));
        }
    }
}
