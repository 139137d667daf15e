/*
 * Starts the web worker executable under mono with a full command line, pointed at a project
 * served on loopback by ServedProject, then runs a WorkerClient method through HostRunner.InDomain
 * to talk to the worker over .NET Remoting. The facts come back as a string dictionary, and the
 * worker is killed in finally if it is still running. WorkerClient.Connect registers a TCP client
 * channel and polls until the worker has started; Initialized checks the scheme handler, a login
 * and the scheme's image, and Reached checks which of the machine's addresses accept the worker's
 * port.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using Ralvatix.SCADA.WebControl.Lib;
using Xunit;

namespace Ralvatix.Tests.WebControl
{
    /// <summary>
    /// The per-session web worker (056) started as a process with the command line 053's WebClientSession gives it,
    /// against a project served on loopback; the test talks to it as the web server does.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebControlProcessTests : IDisposable
    {
        /// <summary>
        /// The test assembly's folder, where the worker executable is run from and used as its
        /// working directory.
        /// </summary>
        private static readonly string Bin = Path.GetDirectoryName(typeof(WebControlProcessTests).Assembly.Location);
        /// <summary>
        /// One folder per test instance; it also serves as the worker's HOME and is deleted in
        /// Dispose.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webworker-" + Guid.NewGuid().ToString("N"));

        public WebControlProcessTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>Starts the worker for the project server and returns the facts the work found over its service.</summary>
        internal static IDictionary<string, string> WithWorker(string folder, string serverUrl, Func<WorkerClient, string, string, string[]> work)
        {
            return WithWorker<WorkerClient>(folder, serverUrl, work);
        }

        /// <summary>
        /// Generic so a WorkerClient subclass with other work methods can be run; InDomain creates
        /// TClient.
        /// </summary>
        internal static IDictionary<string, string> WithWorker<TClient>(string folder, string serverUrl, Func<TClient, string, string, string[]> work) where TClient : WorkerClient
        {
            // The worker is told to listen on this port and the client connects to the same one.
            int port = ServedProject.FreePort();
            // The same session id goes on the command line and into the work, so the client's
            // requests name the worker's session.
            string sessionId = Guid.NewGuid().ToString();
            // Only the port, the server URL and the session id vary between runs; every other
            // switch is fixed.
            string arguments = string.Format("/ProcessURI=\"DataRateWebControlProcess.rem\" /ProcessPort=\"{0}\" /ServerURL=\"{1}\" /DataExchangePeriod=\"1000\"" +
                " /UserSessionLeasingTime=\"60000\" /WebRemoteControl=\"True\" /ProjectName=\"Plant\" /SessionId=\"{2}\" /CollectUnusedViews=\"False\"" +
                " /RegistrationInfo=\"\" /RegistrationKey=\"\" /IsProtect=\"False\" /IsTrial=\"True\"", port, serverUrl, sessionId);
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "Ralvatix.SCADA.WebControlProcess.exe") + "\" " + arguments) { UseShellExecute = false, WorkingDirectory = Bin };
            // Any files the worker writes under its home then land in the test folder.
            info.EnvironmentVariables["HOME"] = folder;
            using (Process process = Process.Start(info))
            {
                try
                {
                    // The URI repeats ProcessPort and ProcessURI from the command line.
                    return HostRunner.InDomain<TClient>(client => work(client, "tcp://localhost:" + port + "/DataRateWebControlProcess.rem", sessionId));
                }
                finally
                {
                    // Kill on an exited process throws, hence the check; WaitForExit makes sure
                    // the process is gone before the folder is deleted.
                    if (!process.HasExited)
                    {
                        process.Kill();
                        process.WaitForExit();
                    }
                }
            }
        }

        [Fact]
        public void WorkerConnectsToTheProjectServer_SignsTheUserIn_DrawsTheScheme()
        {
            using (var served = new ServedProject(folder))
            {
                // The lambda passes the served item and object Ids on to the worker.
                IDictionary<string, string> facts = WithWorker(folder, served.ServerUrl, (client, uri, sessionId) => client.Initialized(uri, sessionId, served.ItemId, served.ObjectId));
                Assert.Equal("True", facts["initialized"]);
                Assert.Equal("MnemoschemePresentationHandler", facts["mnemoschemeHandler"]);
                // The served project has no users: its security admits every name.
                Assert.Equal("logged in", facts["anyUser"]);
                Assert.Equal("640x480", facts["image"]);
            }
        }

        [Fact]
        public void WorkerServiceAnswersOnLocalhost_NotOnTheMachinesOtherAddresses()
        {
            using (var served = new ServedProject(folder))
            {
                IDictionary<string, string> facts = WithWorker(folder, served.ServerUrl, (client, uri, sessionId) => client.Reached(uri));
                Assert.Equal("True", facts["localhost"]);
                // With no other IPv4 addresses the fact is empty and the check still holds.
                Assert.DoesNotContain("accepted", facts["otherAddresses"]);
            }
        }
    }

    public class WorkerClient : HostRunner
    {
        /// <summary>
        /// Kept so later calls go through the same proxy.
        /// </summary>
        private IApplicationServerProcess m_worker;

        /// <summary>Connects as 053's WebClientSession does, once the worker answers and has ended its start.</summary>
        protected IApplicationServerProcess Connect(string uri)
        {
            ChannelServices.RegisterChannel(new TcpClientChannel(), false);
            m_worker = (IApplicationServerProcess)RemotingServices.Connect(typeof(IApplicationServerProcess), uri);
            Exception last = null;
            // Up to 120 tries with 500 ms sleeps, about 60 s; the loop goes on while the worker
            // answers false or is not yet listening.
            for (int i = 0; i < 120; i++, Thread.Sleep(500))
            {
                try
                {
                    if (m_worker.IsInitializationComplete)
                        return m_worker;
                }
                catch (RemotingException e)
                {
                    // The last connection error becomes the inner exception of the timeout.
                    last = e;
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    last = e;
                }
            }
            throw new TimeoutException("The worker did not end its start.", last);
        }

        /// <summary>Connects through localhost as the site does, then tries the worker's port on this machine's other IPv4 addresses.</summary>
        public string[] Reached(string uri)
        {
            Fact("localhost", Connect(uri).IsInitializationComplete);
            // Every IPv4 unicast address of every interface except loopback; the lazy Select tries
            // each connection only when Join enumerates it.
            var others = NetworkInterface.GetAllNetworkInterfaces().SelectMany(i => i.GetIPProperties().UnicastAddresses).Select(a => a.Address)
                .Where(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a)).Select(address =>
                {
                    using (var tcp = new TcpClient())
                    {
                        try
                        {
                            // The port is taken from the worker's URI.
                            tcp.Connect(address, new Uri(uri).Port);
                            return address + " accepted";
                        }
                        catch (SocketException)
                        {
                            return address + " refused";
                        }
                    }
                });
            Fact("otherAddresses", string.Join("|", others));
            return Facts;
        }

        public string[] Initialized(string uri, string sessionId, Guid itemId, Guid objectId)
        {
            IApplicationServerProcess worker = Connect(uri);
            Fact("initialized", worker.IsInitializationComplete);
            // The handlers its initializer registers, by the presentation type code the site asks for.
            Guid mnemoscheme = new Guid("631377FA-CC97-40e4-9FE9-281785311CF2");
            Fact("mnemoschemeHandler", worker.GetServiceHandler(mnemoscheme).GetType().Name);
            try
            {
                // A failed login is recorded as its exception type rather than failing here, so
                // the assertion shows which error came.
                worker.Login(Guid.NewGuid(), "operator", "127.0.0.1", "secret");
                Fact("anyUser", "logged in");
            }
            catch (Exception e)
            {
                Fact("anyUser", e.GetType().FullName);
            }
            // The live image of the object's scheme, as the site's Mnemoscheme.ashx asks for it.
            var handler = (IServerMnemoschemePresentationHandler)worker.GetServiceHandler(mnemoscheme);
            // The returned bytes are decoded as an image, whose size must match the 640x480 scheme
            // S1.
            byte[] png = handler.GetMnemosheme(new RequestParams { UserName = "operator", SessionId = sessionId, ProjectName = "Plant", ProjectItemId = itemId,
                TreeId = Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId, ObjectId = objectId, PresentationName = "S1" });
            using (var image = System.Drawing.Image.FromStream(new MemoryStream(png)))
                Fact("image", image.Width + "x" + image.Height);
            return Facts;
        }
    }
}
