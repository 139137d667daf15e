/*
 * Checks the consumed-service model inside a host domain where the Web Services plug-in is loaded.
 * The runner builds a service with one contract, one operation with two inputs and a return value,
 * one basic HTTP binding and one endpoint. Describe flattens a service into one string, so the
 * original, a custom-serialized copy and a FullClone can be compared by value. Other scenarios
 * undo a rename under a stub owner, ask the configuration service to check an unknown endpoint,
 * and run the licence check before and after a service exists. The Begin/End contract test runs in
 * the test domain without the host.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.ServiceModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceBase;
using Ralvatix.ObjectModel.WebServiceBase.Behaviors;
using Ralvatix.ObjectModel.WebServiceBase.Contracts;
using Ralvatix.ObjectModel.WebServiceBase.Endpoints;
using Ralvatix.ObjectModel.WebServiceBase.Factory;
using Ralvatix.ObjectModel.WebServiceBase.Metadata;
using Ralvatix.ObjectModel.WebServiceBase.Services;
using Ralvatix.ObjectModel.WebServices;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.Tests.WebServices;
using Ralvatix.Tools.Base;
using Ralvatix.Tools.CustomSerialize;
using LicenseException = Ralvatix.Tools.Security.LicenseException;
using LicenseManager = Ralvatix.Tools.Security.LicenseManager;
using Ralvatix.Tools.UndoServices;
using Xunit;

namespace Ralvatix.Tests.WebServiceBase
{
    /// <summary>
    /// The consumed-service model (037) with the factories the Web Services plug-in registers: a service
    /// with a contract, operation, parameters, binding and endpoint survives the custom serialization and
    /// FullClone and its edits undo; its configuration refuses an unknown endpoint; the
    /// "WebService.Client" licence.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class ServiceModelTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix keeps each instance's project folder apart from every other run.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "websvcbase-" + Guid.NewGuid().ToString("N"));

        public ServiceModelTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Every host scenario runs through here; registration and isTrial go to the host start, so
        /// the default is a trial host with an empty registration.
        /// </summary>
        private IDictionary<string, string> Run(string scenario, string registration = "", bool isTrial = true)
        {
            return HostRunner.InDomain<ServiceModelHostRunner>(runner => runner.Run(folder, scenario, registration, isTrial));
        }

        [Fact]
        public void ServiceSurvivesCustomSerializationAndFullCloneAndItsRenameUndoes()
        {
            IDictionary<string, string> facts = Run("ModelRoundTrip");

            // Describe's format: the name, then contract.operation(parameter:direction, ...), then
            // binding type:name, then endpoint name@address, with | between the groups.
            string expected = "Calc|ICalculator.Add(a:In,b:In,AddResult:Return)|BasicHttpSystemBindingDescriptor:basic|ep@http://localhost:8080/calc";
            Assert.Equal(expected, facts["original"]);
            Assert.Equal(expected, facts["copy"]);
            // The copy keeps the original's Id, so deserialization reproduces the identity and not
            // only the contents.
            Assert.Equal(facts["id"], facts["copyId"]);
            Assert.Equal(expected, facts["clone"]);
            Assert.Equal("Calc2", facts["renamed"]);
            Assert.Equal("Calc", facts["undone"]);
        }

        [ServiceContract]
        public interface IAsyncCalculator
        {
            [OperationContract(AsyncPattern = true)]
            IAsyncResult BeginAdd(int a, int b, AsyncCallback callback, object state);

            int EndAdd(IAsyncResult result);
        }

        [Fact]
        public void ContractDeclaredOnlyByBeginAndEndMethodsBuildsItsOperation()
        {
            var contract = new WebServiceContractInfo(typeof(IAsyncCalculator));

            // Build must return true for a contract whose only operation comes from a Begin/End
            // pair.
            Assert.True(contract.Build());
            WebServiceOperationInfo operation = contract.Operations.Single();
            // Expected: operation Add, both method names kept, and the parameters listed as the
            // result _Add_Result first, then a and b, all Int32.
            Assert.Equal("Add:BeginAdd/EndAdd:_Add_Result=System.Int32,a=System.Int32,b=System.Int32",
                operation.NativeName + ":" + operation.NativeBeginMethodName + "/" + operation.NativeEndMethodName + ":"
                + string.Join(",", operation.Params.Select(p => p.NativeName + "=" + p.FullParamType)));
        }

        [Fact]
        public void CheckConnectionRefusesAnUnknownEndpoint()
        {
            IDictionary<string, string> facts = Run("CheckConnection");

            Assert.Equal("WebSvcConfiguration", facts["configuration"]);
            // A new Guid names no endpoint of the service, so DoCheckConnection is expected to
            // throw WebSvcException rather than return.
            Assert.Equal("WebSvcException", facts["unknownEndpoint"]);
        }

        [Fact]
        public void TrialLicensesWebServices_ARegistrationWithoutThemRefusesAProjectWithAService()
        {
            IDictionary<string, string> trial = Run("Licence");
            Assert.Equal("ok", trial["check"]);

            // A non-trial registration of "Name=Plant": the check passes while there is no service
            // and fails once a service is added.
            IDictionary<string, string> registered = Run("Licence", "Name=Plant", false);
            Assert.Equal("ok", registered["checkWithoutService"]);
            Assert.Equal("LicenseException", registered["check"]);
        }
    }

    public class ServiceModelHostRunner : WebServicesHostRunner
    {
        /// <summary>An edited item whose edits are undoable under the editor id the test undoes.</summary>
        private sealed class UndoOwner : INamelessModelItem
        {
            /// <summary>
            /// Static so that the runner can pass the same id to Undo after the rename.
            /// </summary>
            public static readonly Guid EditorId = Guid.NewGuid();
            public UndoPolicy UndoPolicy { get; } = new UndoPolicyNormal(EditorId);
            public bool IsDirty { get; set; }
            public bool IsReadOnly => false;
            public bool GetPropertyReadOnlyState(string propertyName) => false;
            /// <summary>
            /// The empty accessors mean no handler is ever stored and these events are never
            /// raised.
            /// </summary>
            public event PropertyChangedEventHandler IsReadOnlyChanged { add { } remove { } }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        }

        public string[] Run(string folder, string scenario, string registration, bool isTrial)
        {
            // Records StartHost's result as "hostInit" before the named scenario runs.
            Fact("hostInit", StartHost(folder, "WebSvcBase", registration, isTrial, "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.Tools.Scripting", "Ralvatix.ObjectModel.WebServices"));
            return RunScenario(folder, scenario);
        }

        private static WebSvcManager CreateManager(string file)
        {
            Project.Create(file);
            LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
            Project.Instance.ProjectItems.Add(item);
            // The cast expects a WebSvcManager; any other IWebSvcManager implementation throws
            // InvalidCastException.
            return (WebSvcManager)item.GetService(typeof(IWebSvcManager));
        }

        private static ServiceDescriptor CreateService(IModelItemOwner owner)
        {
            var service = new ServiceDescriptor(owner, "Calc");
            var contract = new ContractDescriptor(service, "ICalculator");
            service.ContractsCollection.Add(contract);
            var operation = new OperationDescriptor(contract, "Add");
            contract.OperationsCollection.Add(operation);
            // The last argument is a position: a and b take 0 and 1, and the return parameter also
            // takes 0.
            operation.ParametersCollection.Add(new ParameterDescriptor(operation, "a", typeof(int).FullName, WebParameterDirection.In, 0));
            operation.ParametersCollection.Add(new ParameterDescriptor(operation, "b", typeof(int).FullName, WebParameterDirection.In, 1));
            operation.ParametersCollection.Add(new ParameterDescriptor(operation, "AddResult", typeof(int).FullName, WebParameterDirection.Return, 0));
            // The factory registered for ServiceDescriptor wraps the platform BasicHttpBinding in
            // a descriptor named "basic"; Describe shows its type as
            // BasicHttpSystemBindingDescriptor.
            IWebSvcBindingDescriptor binding = BaseBindingFactory.GetFactory(typeof(ServiceDescriptor)).Create(new BasicHttpBinding(), service, "basic");
            service.BindingsCollection.Add(binding);
            // The endpoint refers to the contract and the binding by their NativeName, and to the
            // behavior by the default id, instead of holding the objects themselves.
            var endpoint = new EndpointDescriptor(service, "ep")
            {
                ContractId = contract.NativeName,
                BindingId = binding.NativeName,
                BehaviorId = DefaultBehaviorDescriptor.DefaultId,
            };
            endpoint.EndpointAddress.MessageAddress = "http://localhost:8080/calc";
            service.EndpointsCollection.Add(endpoint);
            return service;
        }

        private static string Describe(ServiceDescriptor service)
        {
            // The string follows collection order, so a copy that reorders, drops or renames a
            // parameter, binding or endpoint no longer matches the original.
            return service.Name + "|"
                + string.Join(",", service.ContractsCollection.Cast<ContractDescriptor>().SelectMany(c => c.OperationsCollection.Cast<OperationDescriptor>()
                    .Select(o => c.NativeName + "." + o.NativeName + "(" + string.Join(",", o.ParametersCollection.Cast<ParameterDescriptor>().Select(p => p.NativeName + ":" + p.Direction)) + ")"))) + "|"
                + string.Join(",", service.BindingsCollection.Select(b => b.GetType().Name + ":" + b.Name)) + "|"
                + string.Join(",", service.EndpointsCollection.Cast<EndpointDescriptor>().Select(e => e.Name + "@" + e.EndpointAddress.MessageAddress));
        }

        private void ModelRoundTrip(string file)
        {
            WebSvcManager manager = CreateManager(file);
            ServiceDescriptor service = CreateService(manager);
            Fact("original", Describe(service));
            Fact("id", service.Id);

            var stream = new MemoryStream();
            new CustomSerializer().Serialize(stream, service);
            // Rewinds the stream so that deserialization reads from the first byte written.
            stream.Position = 0;
            var copy = new CustomSerializer().Deserialize<ServiceDescriptor>(stream);
            Fact("copy", Describe(copy));
            Fact("copyId", copy.Id);
            // FullClone receives the same manager as the clone's owner.
            Fact("clone", Describe((ServiceDescriptor)service.FullClone(manager)));

            // The stub owner gives this service UndoOwner's policy, so the rename is recorded
            // under EditorId.
            var edited = new ServiceDescriptor(new ModelItemOwnerStub(new UndoOwner()), "Calc");
            edited.Name = "Calc2";
            Fact("renamed", edited.Name);
            // Undo under EditorId should restore "Calc".
            UndoManager.Instance.Undo(UndoOwner.EditorId);
            Fact("undone", edited.Name);
        }

        private void CheckConnection(string file)
        {
            ServiceDescriptor service = CreateService(CreateManager(file));
            var configuration = (IWebSvcConfiguration)service.GetService(typeof(IWebSvcConfiguration));
            Fact("configuration", configuration.GetType().Name);
            try
            {
                configuration.DoCheckConnection(Guid.NewGuid(), Guid.Empty);
                Fact("unknownEndpoint", "none");
            }
            catch (Exception e)
            {
                // Any exception's type name is recorded, so the test can tell WebSvcException
                // apart from other failures; "none" means the call returned.
                Fact("unknownEndpoint", e.GetType().Name);
            }
        }

        private static string Check()
        {
            try
            {
                // Only LicenseException is caught here; any other exception escapes the scenario.
                LicenseManager.CheckLicense();
                return "ok";
            }
            catch (LicenseException e)
            {
                return e.GetType().Name;
            }
        }

        private void Licence(string file)
        {
            WebSvcManager manager = CreateManager(file);
            // The check runs once before the service is added and once after, so a single run
            // yields both facts.
            Fact("checkWithoutService", Check());
            manager.ServicesCollection.Add(new ServiceDescriptor(manager, "Calc"));
            Fact("check", Check());
        }
    }
}
