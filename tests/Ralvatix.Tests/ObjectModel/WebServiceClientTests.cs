using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Message = System.ServiceModel.Channels.Message;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ProjectManaging.WebServices;
using Ralvatix.ObjectModel.ProjectManaging.WebServices.Design;
using Ralvatix.Tests.Programs;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.ObjectModel
{
    /// <summary>
    /// Web-service clients for scripts: in the endpoints editor of a project item's web service, the search
    /// given the MEX address of a local test service lists its endpoint, and the generated proxy goes into the
    /// service's script module, which compiles.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebServiceClientTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webclient-" + Guid.NewGuid().ToString("N"));

        public WebServiceClientTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void EndpointSearchFindsTheEndpointOfALocalServiceAndGivesItsProxyToTheScript()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<WebServiceClientRunner>(runner => runner.Run(folder, "SearchEndpoints"));

            Assert.Equal("1", facts["found"]);
            Assert.Equal("/calc/svc|ICalc|BasicHttpBinding", facts["endpoint"]);
            Assert.Equal("True", facts["proxyInScript"]);
            Assert.Equal("5", facts["sum"]);
        }
    }

    [ServiceContract]
    public interface ICalc
    {
        [OperationContract]
        int Add(int a, int b);
    }

    /// <summary>
    /// The local test service. It answers its own MEX requests: Mono's metadata endpoint replies with an empty
    /// Metadata element, so the service writes its exported WSDL and schemas into the reply itself.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class CalcService : ICalc, IMetadataExchange
    {
        public MetadataSet Metadata;

        public int Add(int a, int b)
        {
            return a + b;
        }

        public Message Get(Message request)
        {
            return Message.CreateMessage(request.Version, "http://schemas.xmlsoap.org/ws/2004/09/transfer/GetResponse", new MetadataWriter(Metadata));
        }

        public IAsyncResult BeginGet(Message request, AsyncCallback callback, object state)
        {
            throw new NotSupportedException();
        }

        public Message EndGet(IAsyncResult result)
        {
            throw new NotSupportedException();
        }

        private sealed class MetadataWriter : BodyWriter
        {
            private const string Mex = "http://schemas.xmlsoap.org/ws/2004/09/mex";
            private readonly MetadataSet m_metadata;

            public MetadataWriter(MetadataSet metadata) : base(true)
            {
                m_metadata = metadata;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                writer.WriteStartElement("wsx", "Metadata", Mex);
                foreach (MetadataSection section in m_metadata.MetadataSections)
                {
                    writer.WriteStartElement("wsx", "MetadataSection", Mex);
                    writer.WriteAttributeString("Dialect", section.Dialect);
                    if (section.Identifier != null)
                        writer.WriteAttributeString("Identifier", section.Identifier);
                    // A WSDL document or an XML schema: both write themselves with Write(XmlWriter).
                    section.Metadata.GetType().GetMethod("Write", new[] { typeof(XmlWriter) }).Invoke(section.Metadata, new object[] { writer });
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
    }

    public class WebServiceClientRunner : HostRunner
    {
        public string[] Run(string folder, string scenario)
        {
            // As in the IDE's config, the assemblies that scripts use are vital, and they are put where scripts find them (see RuntimeRunner).
            string[] scriptAssemblies =
            {
                "Ralvatix.Tools", "Ralvatix.Tools.Scripting", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.ObjectModel.AlarmServiceInterfaces",
                "Ralvatix.ObjectModel.HistoricalServiceInterfaces", "Ralvatix.ObjectModel.WebServicesInterfaces", "Ralvatix.ObjectModel.NotificationServiceInterfaces"
            };
            StartHost(folder, "WebServiceClient", scriptAssemblies.Select(name => name + "\" vital=\"true").ToArray());
            string settings = HostConfiguration.Instance.LocalSettingsPath;
            Directory.CreateDirectory(settings);
            foreach (string name in scriptAssemblies)
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll"), Path.Combine(settings, name + ".dll"), true);
            return RunScenario(folder, scenario);
        }

        /// <summary>Opens the test service (on a thread of its own: WS-HTTP hosts leave a transaction scope on the opening thread).</summary>
        private static ServiceHost OpenService(out string mexAddress)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = "http://127.0.0.1:" + port + "/calc";
            ServiceHost host = null;
            var opener = new Thread(() =>
            {
                var service = new CalcService();
                host = new ServiceHost(service, new Uri(address));
                ServiceEndpoint endpoint = host.AddServiceEndpoint(typeof(ICalc), new BasicHttpBinding(), "svc");
                host.AddServiceEndpoint(typeof(IMetadataExchange), new WSHttpBinding(SecurityMode.None), "mex");
                var exporter = new WsdlExporter();
                exporter.ExportEndpoint(endpoint);
                service.Metadata = exporter.GetGeneratedMetadata();
                host.Open();
            });
            opener.Start();
            opener.Join();
            mexAddress = address + "/mex";
            return host;
        }

        private void SearchEndpoints(string file)
        {
            string mexAddress;
            ServiceHost host = OpenService(out mexAddress);
            try
            {
                Project.Create(file);
                LocalProjectItem item = LocalProjectItem.Create("Item1", ProjectItemType.Normal);
                Project.Instance.ProjectItems.Add(item);
                var manager = (WebServicesManager)item.GetService(typeof(WebServicesManager));
                // As the web services editor of the item's property grid adds one.
                var service = new WebService(manager);
                manager.WebServices.Add(service);

                UiThread.Run(delegate
                {
                    // The property grid's "..." of the service's endpoints: the endpoints editor, then its search button.
                    var editor = (UITypeEditor)TypeDescriptor.GetEditor(service.EndPoints, typeof(UITypeEditor));
                    var context = new GridContext { Instance = service, PropertyDescriptor = TypeDescriptor.GetProperties(service)["EndPoints"] };
                    ModalDriver.Run(() => editor.EditValue(context, null, service.EndPoints),
                        ModalDriver.On("FormUITypeEditorForm", form =>
                        {
                            Control list = ModalDriver.Find(form, "CollectionUITypeEditorControl");
                            var toolBar = ModalDriver.Field<ToolBar>(list, "m_toolBar");
                            var click = new ToolBarButtonClickEventArgs(toolBar.Buttons[toolBar.Buttons.Count - 1]);
                            MethodInfo handler = list.GetType().GetMethod("ToolBarButtonClick", BindingFlags.NonPublic | BindingFlags.Instance);
                            form.BeginInvoke(new Action(() => handler.Invoke(list, new object[] { toolBar, click })));
                        }),
                        ModalDriver.On<WebEndpointAutoSearchForm>(search =>
                        {
                            ModalDriver.Field<TextBox>(search, "ctrl_TextBoxMetaData").Text = mexAddress;
                            ModalDriver.Field<Button>(search, "ctrl_ButtonSearch").PerformClick();
                            Fact("found", search.ResultList.Count);
                            search.BeginInvoke(new Action(() => search.DialogResult = DialogResult.OK));
                        }),
                        ModalDriver.Answer(DialogResult.Yes),
                        ModalDriver.OnTop("FormUITypeEditorForm", form => form.DialogResult = DialogResult.OK));
                });

                Fact("endpoint", string.Join(";", service.EndPoints.Cast<Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints.WebServiceEndpoint>()
                    .Select(endpoint => new Uri(endpoint.AbsoluteAddress).AbsolutePath + "|" + endpoint.ContractName + "|" + endpoint.BindingType)));
                Fact("proxyInScript", (service.ScriptModule.LocalCodeUser ?? "").Contains("class CalcClient"));
                // The project keeps the service (its script module's framework folders go in as macros, none here).
                Project.Instance.Save();
                // The script's assembly holds the proxy; called on the endpoint that was found, it reaches the service.
                Type client = Assembly.Load(service.CompileScript()).GetTypes().Single(type => type.Name == "CalcClient");
                var address = new EndpointAddress(((Ralvatix.ObjectModel.ProjectManaging.WebServices.Endpoints.WebServiceEndpoint)service.EndPoints[0]).AbsoluteAddress);
                object proxy = Activator.CreateInstance(client, new BasicHttpBinding(), address);
                // Called on a pool thread: this thread has WinForms' synchronization context, where Mono's web request may
                // post its reply to a message loop that the waiting call blocks (the call then times out).
                Fact("sum", Task.Run(() => client.GetMethod("Add").Invoke(proxy, new object[] { 2, 3 })).Result);
                ((ICommunicationObject)proxy).Close();
            }
            finally
            {
                host.Abort();
            }
        }

        /// <summary>The property grid's context as the editor of the service's property receives it.</summary>
        private sealed class GridContext : ITypeDescriptorContext
        {
            public object Instance { get; set; }
            public IContainer Container => null;
            public PropertyDescriptor PropertyDescriptor { get; set; }
            public object GetService(Type serviceType) => null;
            public bool OnComponentChanging() => true;
            public void OnComponentChanged() { }
        }
    }
}
