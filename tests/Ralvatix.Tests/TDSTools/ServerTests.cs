using System;
using System.Collections;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;
using System.Xml;
using OBRETIX.Tools.DataExchange;
using Ralvatix.TDS.Tools;
using Ralvatix.Tools.ControlCommands;
using Ralvatix.WT.Tools;
using WideTrackServer;
using Xunit;

namespace Ralvatix.Tests.TDSTools
{
    // The parts of Ralvatix.TDS.Tools that run between the clients and the
    // WideTrack server, against the server stand-in of stubs/WideTrackServer.
    public class ServerTests
    {
        /// <summary>
        /// Module and Command only have to match between Host and Ask; the module echoes the
        /// command, and Ask compares it with Command.
        /// </summary>
        private const int Module = 5000;
        private const int Command = 33;

        // A module of the server: answers each query with its command and the name it was sent.
        private static ServerHost Host()
        {
            var host = new ServerHost();
            // The handler copies attribute 70 back and appends the first four hex digits of the
            // session GUID to the name, so session abcd0000-… turns "tag" into "tag@abcd".
            host.RegisterModule(Module, (session, query, answer) =>
            {
                int command; string name;
                query.GetAttribute(70, out command);
                query.GetAttribute(EDefault.sName, out name);
                answer.WriteAttribute(70, command);
                answer.WriteElementString(EDefault.sName, name + "@" + session.ToString("N").Substring(0, 4));
            });
            return host;
        }

        private static string Ask(IWideTrackServers servers, Guid? project)
        {
            // PrepareRquest builds the request for the module and command, and the callback adds
            // the name "tag".
            ISavedData request = ClientQueryTools.PrepareRquest(servers, Module, Command, saver => saver.WriteAttribute(EDefault.sName, "tag"));
            string reply = null;
            int seen = 0;
            // The counter checks that DoRequest calls the reader exactly once for a single-answer
            // request.
            DoRequestDelegete read = answer =>
            {
                int command;
                Assert.True(answer.GetAttribute(70, out command));
                Assert.Equal(Command, command);
                Assert.True(answer.GetTags(EDefault.sName).Single().GetValue(out reply));
                seen++;
            };
            // With a project id, the request goes to the DataServer registered for that project;
            // otherwise it goes to the main one.
            if (project.HasValue)
                ClientQueryTools.DoRequest(servers, project.Value, request, read);
            else
                ClientQueryTools.DoRequest(servers, request, read);
            Assert.Equal(1, seen);
            return reply;
        }

        [Fact]
        public void ClientRequestsReachTheModuleThroughTheServerAndProjectServers()
        {
            ServerHost host = Host();
            // The GUIDs are fixed so that the expected reply suffixes are known in advance.
            Guid session = new Guid("abcd0000-0000-0000-0000-000000000000");
            var servers = new WideTrackServers(new DataServer(host, session), "admin");
            Guid project = Guid.NewGuid();
            // The project server shares the same host but uses a different session, which is the
            // only thing that tells its replies apart.
            servers.AddProjectServer(project, new DataServer(host, new Guid("12340000-0000-0000-0000-000000000000")));

            Assert.Equal("tag@abcd", Ask(servers, null));
            Assert.Equal("tag@1234", Ask(servers, project));

            // WTDataExchange answers in the format of the request.
            ISavedData xml;
            // The request is written in XML, so RequestData must answer with an XMLDataLoader.
            using (IDataSaver saver = WTDataExchange.CreateSaver(out xml, ESavedDataType.XMLData))
            using (new WTSTag(saver, EDefault.Query))
                saver.WriteAttribute(104, Module);
            using (IDataLoader answer = WTDataExchange.Instanсe.RequestData(host, session, xml))
                Assert.IsType<XMLDataLoader>(answer);
            // A root with no Query produces an answer whose root has no tags.
            using (IDataLoader answer = WTDataExchange.Instanсe.RequestData(host, session, new XMLSavedData("<RootEntry/>")))
                Assert.Empty(answer.RootTag.Tags);
        }

        [Fact]
        public void RemotingEntryObjectPassesCallsToTheServer()
        {
            // Port 0 lets the system choose a free port, and binding to loopback with remote
            // requests rejected keeps the channel on this machine; the channel name must not
            // already be registered in the app domain.
            IDictionary properties = new Hashtable { { "name", "tdstools" }, { "port", 0 }, { "bindTo", "127.0.0.1" }, { "rejectRemoteRequests", true } };
            // Streams travel by reference (FastMemoryStream is a MarshalByRefObject), as the server host allows.
            var channel = new TcpChannel(properties, new BinaryClientFormatterSinkProvider(),
                new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full });
            // The false argument registers the channel without transport security.
            ChannelServices.RegisterChannel(channel, false);
            try
            {
                var entry = new Server(Host());
                RemotingServices.Marshal(entry, "WideTrack.rem");
                // A null lifetime service means the marshalled object has no lease, so it stays
                // reachable while proxies use it.
                Assert.Null(RemotingServices.GetLifetimeService(entry));
                // The port is chosen at registration, so the URI is read back from the channel
                // data rather than built by hand.
                string uri = ((ChannelDataStore)channel.ChannelData).ChannelUris[0] + "/WideTrack.rem";
                // Activator.GetObject only creates the proxy, and Ping is the first call that
                // crosses the channel.
                var proxy = (IServer)Activator.GetObject(typeof(IServer), uri);
                Assert.True(RemotingServices.IsTransparentProxy(proxy));
                Assert.True(proxy.Ping());

                // A DataServer built over the proxy behaves like one built over the host, giving
                // the "feed" suffix.
                var servers = new WideTrackServers(new DataServer(proxy, new Guid("feed0000-0000-0000-0000-000000000000")), "admin");
                Assert.Equal("tag@feed", Ask(servers, null));
            }
            finally
            {
                // Unregistering in finally frees the channel name and port even when an assertion
                // fails.
                ChannelServices.UnregisterChannel(channel);
            }
        }

        /// <summary>
        /// Execute writes nothing, which is why the reply for "Echo" below has empty text.
        /// </summary>
        private sealed class EchoCommand : IControlCommand
        {
            public string Name { get { return "Echo"; } }
            public string Help { get { return "echo"; } }
            public void GetStaticInfo(Guid vSessionID, IDataSaver iSaver) { }
            public void Execute(Guid vSessionID, IDataSaver iSaver, IDataLoadTag iLoader) { }
        }

        [Fact]
        public void CommandRouterRunsQueuedCommandsAndAnswersControlCommands()
        {
            var router = new ServerCommandRouter();
            router.RegisterCommand(new EchoCommand());
            var done = new System.Collections.Generic.List<string>();
            // Three kinds of command are queued before the router starts, and they run in the
            // order they were posted.
            router.PostMessage(new ServerCommandSimple(() => done.Add("simple")));
            Guid user = Guid.NewGuid();
            router.PostMessage(new ServerCommandFromUser(id => done.Add(id == user ? "user" : "?"), user));
            // The last command appends "ipc" plus 2 and stops the router from inside, so
            // CommandRouterStart returns and the thread ends.
            router.PostMessage(new ServerCommandFromServer((id, ipc, n) => { done.Add(ipc + n); router.CommandRouterStop(); }, Guid.Empty, "ipc", 2));
            var thread = new Thread(router.CommandRouterStart);
            thread.Start();
            // The five-second Join makes a router that never stops fail the test instead of
            // hanging it.
            Assert.True(thread.Join(5000));
            Assert.Equal(new[] { "simple", "user", "ipc2" }, done.ToArray());

            var list = new XmlDocument();
            // An empty request returns the list of registered commands as Command elements with
            // m_name, plus an Execute element.
            list.LoadXml(router.ExecuteControlCommands(Guid.Empty, string.Empty));
            Assert.Equal("Echo", list.SelectSingleNode("/RootEntry/Command/@m_name").Value);
            Assert.NotNull(list.SelectSingleNode("/RootEntry/Execute"));

            var reply = new XmlDocument();
            // Each requested command gets one Command result, in order: the registered Echo
            // answers with empty text and the unknown "Nope" with "ERROR".
            reply.LoadXml(router.ExecuteControlCommands(Guid.Empty,
                "<RootEntry><Execute><Command m_name=\"Echo\"/><Command m_name=\"Nope\"/></Execute></RootEntry>"));
            XmlNodeList commands = reply.SelectNodes("/RootEntry/Command");
            Assert.Equal(2, commands.Count);
            Assert.Equal("", commands[0].InnerText);
            Assert.Equal("ERROR", commands[1].InnerText);
        }

        [Fact]
        public void RegInfoReadsThroughTheLicenceSourceOnce()
        {
            // RegInfo is process-wide: this test is the only one that sets it.
            RegInfo.Init(new RefusedRegInfo());
            // A second Init throws ApplicationException, so the licence source can be set only
            // once per process.
            Assert.Throws<ApplicationException>(() => RegInfo.Init(new RefusedRegInfo()));
            // A refused licence source yields zero points and stopped projects.
            Assert.Equal(0, RegInfo.Instance.Points);
            Assert.True(RegInfo.Instance.IsProjectsStopped);

            ISavedData data;
            using (IDataSaver saver = WTDataExchange.CreateSaver(out data, ESavedDataType.XMLData))
                RegInfo.Instance.SaveData(saver);
            using (IDataLoader loader = WTDataExchange.CreateLoader(data))
            {
                IDataLoadTag tag = loader.RootTag.GetTags(TagName.RegInfo).Single();
                bool fail; DateTime expiry;
                // The saved RegInfo tag reports a hardware key failure and DateTime.MinValue as
                // the key expiry.
                Assert.True(tag.GetAttribute(TagName.IsHardwareKeyFail, out fail));
                Assert.True(fail);
                Assert.True(tag.GetAttribute(TagName.KeyExpirationDate, out expiry));
                Assert.Equal(DateTime.MinValue, expiry);
            }
        }

        [Fact]
        public void ModuleRegistryKeepsTheFirstRegistration()
        {
            Guid id = Guid.NewGuid();
            // The registries are static and shared across tests, so a fresh GUID keeps this test's
            // entries apart.
            RegistratorModules.RegisterWideTrackServerModule(id, "Server.dll", "Server.Module");
            // The second registration with the same id is ignored, and the name asserted below is
            // still "Server.Module".
            RegistratorModules.RegisterWideTrackServerModule(id, "Other.dll", "Other.Module");
            // Client modules are kept in a separate list, so the same id can appear in both.
            RegistratorModules.RegisterClientModule(id, "Client.dll", "Client.Module");
            Assert.Equal("Server.Module", RegistratorModules.GetWtServerModules.Single(m => m.GuidAssembly == id).NameObject);
            Assert.Equal("Client.dll", RegistratorModules.GetClientModules.Single(m => m.GuidAssembly == id).NameAssembly);
            // FindLoadedAssembly finds an already loaded assembly by its simple name.
            Assert.Same(typeof(RegInfo).Assembly, RegistratorModules.FindLoadedAssembly(typeof(RegInfo).Assembly.GetName().Name));

            Guid oldId = Guid.NewGuid(), newId = Guid.NewGuid();
            // The new id is registered as the replacement for the old one, so CheckGuidComponent
            // maps oldId to newId and returns an unregistered id unchanged.
            Ralvatix.TDS.Tools.UpdateCheck.RegistratorGuidComponent.RegisterUpdateGuidComponent(newId, oldId);
            Assert.Equal(newId, Ralvatix.TDS.Tools.UpdateCheck.RegistratorGuidComponent.CheckGuidComponent(oldId));
            Assert.Equal(id, Ralvatix.TDS.Tools.UpdateCheck.RegistratorGuidComponent.CheckGuidComponent(id));
        }
    }
}
