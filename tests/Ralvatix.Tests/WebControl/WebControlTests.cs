/*
 * Tests for the web-control application server, checked two ways. The first test starts the host
 * program under mono with HOME pointed at a temporary folder. It then polls the server over TCP
 * remoting for its data sources, and polls the desktop for the server's window. The other tests
 * run WebControlRunner inside a separate AppDomain through HostRunner.InDomain. The runner records
 * string facts with Fact, and the tests assert on them by key. Each test instance gets a fresh
 * folder from the constructor, and Dispose deletes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using Ralvatix.SCADA.WebControl;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tools.HostFramework;
using Xunit;

namespace Ralvatix.Tests.WebControl
{
    /// <summary>
    /// The web-control application server (053): its host program as a process, and the server object behind its
    /// start in an AppDomain of its own with the real ApplicationHost in trial.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebControlTests : IDisposable
    {
        /// <summary>
        /// Directory of the test assembly. The host executable is looked up here, and the first
        /// test also uses it as the process's working directory.
        /// </summary>
        private static readonly string Bin = Path.GetDirectoryName(typeof(WebControlTests).Assembly.Location);
        /// <summary>
        /// The Guid in "N" format (32 hex digits, no dashes) gives each test instance its own
        /// folder, so repeated or concurrent runs never share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webcontrol-" + Guid.NewGuid().ToString("N"));

        public WebControlTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive delete, because the scenarios leave config files and the host's settings
            // and logs inside the folder.
            Directory.Delete(folder, true);
        }

        [Fact]
        public void HostShowsItsWindowAndServesTheConfiguredDataSourcesOverRemoting()
        {
            // The executable path is quoted so a directory with spaces stays one argument.
            // UseShellExecute must be false for the EnvironmentVariables change below to take
            // effect.
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "Ralvatix.SCADA.WebControlHost.exe") + "\"") { UseShellExecute = false, WorkingDirectory = Bin };
            // The per-user settings and logs of the started server go to the test's folder.
            info.EnvironmentVariables["HOME"] = folder;
            using (Process process = Process.Start(info))
            {
                try
                {
                    // AskDataSources retries until the freshly started host answers, so this call
                    // also waits for the server to come up.
                    IDictionary<string, string> facts = HostRunner.InDomain<WebControlRunner>(runner => runner.AskDataSources("tcp://localhost:8095/" + WebControlApplicationControl.ApplicationServerObjectUri));
                    Assert.Equal("Runtime", facts["sources"]);
                    string windows = string.Empty;
                    // The window list is polled at most 60 times, about 30 seconds. The Sleep sits
                    // in the loop's increment, so it runs only after a failed check, never before
                    // the first one.
                    for (int i = 0; i < 60 && !windows.Contains("\"Web-control server\""); i++, Thread.Sleep(500))
                        windows = Programs.HostMonitoringTests.WindowNames();
                    Assert.Contains("\"Web-control server\"", windows);
                }
                finally
                {
                    // The host is killed only if it is still running. WaitForExit makes sure it
                    // has stopped before Dispose deletes the folder it writes into.
                    if (!process.HasExited)
                    {
                        process.Kill();
                        process.WaitForExit();
                    }
                }
            }
        }

        [Fact]
        public void UnknownDataSourceAndSessionAreRefused_BusyAndRecentPortsAreSkipped()
        {
            // The "Server" scenario, like "Licence" below, matches a private method of the same
            // name on WebControlRunner.
            IDictionary<string, string> facts = HostRunner.InDomain<WebControlRunner>(runner => runner.Run(folder, "Server"));

            Assert.Equal("Plant", facts["sources"]);
            // These values echo the userSessionLeasingTime and projectLeasingTime attributes that
            // Server writes into its config, formatted as TimeSpan strings.
            Assert.Equal("00:10:00|00:20:00", facts["leasing"]);
            Assert.Equal("WebControlException: There is no data source named Nowhere in the server configuration.", facts["unknownSource"]);
            Assert.Equal("WebControlSessionExpiredException", facts["unknownSession"]);
            // Server encodes the port outcome as text. "skipped busy" means the first port handed
            // out was port+1, and "skipped recent" means the second was port+2.
            Assert.Equal("skipped busy|skipped recent", facts["ports"]);
        }

        [Fact]
        public void UserSignedInToTheServersViewListsTheProjectItems_AnotherSessionHasExpired()
        {
            // The project is served from an AppDomain of its own and stays up until the using
            // block ends, so Listings can reach it at served.ServerUrl.
            using (var served = new ServedProject(folder, true))
            {
                IDictionary<string, string> facts = HostRunner.InDomain<WebControlRunner>(runner => runner.Listings(folder, served.ServerUrl));

                Assert.Equal("Item1", facts["items"]);
                Assert.Equal("WebControlSessionExpiredException", facts["otherSession"]);
            }
        }

        [Fact]
        public void SessionsLicencePassesWithinTheDemoCountAndRefusesPastIt()
        {
            IDictionary<string, string> facts = HostRunner.InDomain<WebControlRunner>(runner => runner.Run(folder, "Licence"));

            Assert.Equal("passed", facts["first"]);
            // The second check fails because Licence places one session in the server's own
            // session table before running it.
            Assert.Equal("LicenseException", facts["second"]);
        }
    }

    /// <summary>
    /// Methods that run inside the AppDomain HostRunner.InDomain creates. Each one stores its
    /// results with Fact and returns Facts.
    /// </summary>
    public class WebControlRunner : HostRunner
    {
        public string[] AskDataSources(string uri)
        {
            ChannelServices.RegisterChannel(new TcpClientChannel(), false);
            var server = (IApplicationServerManager2)RemotingServices.Connect(typeof(IApplicationServerManager2), uri);
            // The filter "when (i < 120)" lets 120 failures be retried, 500 ms apart, for about 60
            // seconds. The 121st failure, at i == 120, propagates to the test.
            for (int i = 0; ; i++)
            {
                try
                {
                    Fact("sources", string.Join(",", server.GetDataSources()));
                    return Facts;
                }
                catch (Exception) when (i < 120)
                {
                    Thread.Sleep(500);
                }
            }
        }

        public string[] Run(string folder, string scenario)
        {
            StartHost(folder, "WebControl", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.SCADA.WebControl");
            return RunScenario(folder, scenario);
        }

        /// <summary>
        /// The user signs in to the server's own view of the project (RemoteProjectManager's domain) as Authenticate does
        /// before it starts the worker; the worker's part waits for a named mutex Mono does not share.
        /// </summary>
        public string[] Listings(string folder, string serverUrl)
        {
            StartHost(folder, "WebControl", "Ralvatix.Tools", "Ralvatix.DataBase", "Ralvatix.ObjectModel", "Ralvatix.SCADA.WebControl");
            string config = Path.Combine(folder, "server.config");
            // A config with a single data source, Plant, linked to the served project's URL.
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""dataSources"" type=""Ralvatix.SCADA.WebControl.Linking.LinksSection, Ralvatix.SCADA.WebControl"" />
  </configSections>
  <dataSources>
    <links>
      <addLink name=""Plant"" uri=""" + serverUrl + @""" />
    </links>
  </dataSources>
</configuration>");
            // WebControlApplication.Instance is shared by everything in this domain. The finally
            // block below therefore disposes it once the scenario ends.
            WebControlApplication server = WebControlApplication.Instance;
            server.LoadConfiguration(HostConfiguration.OpenCustomConfiguration(config));
            // The project server reads the caller's address from the call context its TCP sink fills; calls between the
            // AppDomains of one process pass by that sink, so the test puts the address there itself (as RemoteDesktopTests).
            System.Runtime.Remoting.Messaging.CallContext.LogicalSetData("ClientIP", "127.0.0.1");
            try
            {
                // Holds the server's private m_syncRoot while it calls the private
                // GetRemoteProjectManager through reflection. Renaming either member makes this
                // line fail only at run time.
                lock (typeof(WebControlApplication).GetField("m_syncRoot", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server))
                {
                    var manager = (RemoteProjectManager)typeof(WebControlApplication).GetMethod("GetRemoteProjectManager", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(server, new object[] { "Plant", "s1" });
                    // Signs in as operator for session s1, so that the listing for s1 below
                    // succeeds.
                    manager.Project.LogIn("operator", "secret", Guid.NewGuid(), "s1");
                }
                Fact("items", string.Join(",", server.ListProjectItems("operator", "s1", "Plant").Select(item => item.Name)));
                try
                {
                    // Session s2 never signed in. The test expects the server to throw
                    // WebControlSessionExpiredException here.
                    server.ListProjectItems("operator", "s2", "Plant");
                    Fact("otherSession", "listed");
                }
                catch (Exception e)
                {
                    Fact("otherSession", e.GetType().Name);
                }
            }
            finally
            {
                // Clears the ClientIP slot and disposes the singleton, so neither carries over
                // past this call.
                System.Runtime.Remoting.Messaging.CallContext.FreeNamedDataSlot("ClientIP");
                server.Dispose();
            }
            return Facts;
        }

        /// <summary>
        /// Finds a block of ports in which port is held busy and port+1 and port+2 are free. It
        /// configures the web-session range as port..port+3, then asks GetNotUsedPort twice. The
        /// expected results are port+1, skipping the busy one, and then port+2, skipping the one
        /// just handed out.
        /// </summary>
        private void Server(string folder, string file)
        {
            // A range below the system's ephemeral ports, so no client connection of another test holds its ports.
            TcpListener busy = null;
            int port = 23000;
            // Candidate blocks advance by 10. The increment also runs after the block that
            // succeeds, so the loop ends 10 past it. For example, 23000 succeeds, the loop leaves
            // port at 23010, and the line after the loop brings it back to 23000.
            for (; busy == null; port += 10)
            {
                try
                {
                    busy = new TcpListener(IPAddress.Loopback, port);
                    busy.Start();
                    // A block counts only if both neighbours can be bound. Otherwise the busy
                    // listener is released and the next block is tried.
                    if (!IsFree(port + 1) || !IsFree(port + 2))
                    {
                        busy.Stop();
                        busy = null;
                    }
                }
                catch (SocketException)
                {
                    busy = null;
                }
            }
            port -= 10;
            string config = Path.Combine(folder, "server.config");
            File.WriteAllText(config, @"<?xml version=""1.0"" encoding=""utf-8""?>
<configuration>
  <configSections>
    <section name=""dataSources"" type=""Ralvatix.SCADA.WebControl.Linking.LinksSection, Ralvatix.SCADA.WebControl"" />
    <section name=""commonSettings"" type=""Ralvatix.SCADA.WebControl.WebControlApplicationCommonSection, Ralvatix.SCADA.WebControl"" />
  </configSections>
  <dataSources>
    <links>
      <addLink name=""Plant"" uri=""tcp://localhost:1/Ralvatix.ObjectModel.ProjectServer.31rem"" />
    </links>
  </dataSources>
  <commonSettings userSessionLeasingTime=""00:10:00"" projectLeasingTime=""00:20:00"" startWebSessionsPort=""" + port + @""" endWebSessionsPort=""" + (port + 3) + @""" />
</configuration>");
            WebControlApplication server = WebControlApplication.Instance;
            server.LoadConfiguration(HostConfiguration.OpenCustomConfiguration(config));
            Fact("sources", string.Join(",", server.GetDataSources()));
            // TimeSpan's default format, for example 00:10:00, is what the test compares against.
            Fact("leasing", server.UserSessionLeasingTime + "|" + server.ProjectLeasingTime);
            try
            {
                // Nowhere is not among the configured data sources. The type and message are
                // recorded together so the test checks both.
                server.Authenticate("Nowhere", "s1", "operator", "127.0.0.1", "");
            }
            catch (Exception e)
            {
                Fact("unknownSource", e.GetType().Name + ": " + e.Message);
            }
            try
            {
                // Nothing has authenticated session s1 for Plant, so the server is asked for the
                // URL of a session it does not know.
                server.GetApplicationServerURL("Plant", "s1");
            }
            catch (Exception e)
            {
                Fact("unknownSession", e.GetType().Name);
            }
            int first = server.GetNotUsedPort();
            int second = server.GetNotUsedPort();
            // The busy listener stays open until both ports have been handed out, so the first
            // call still finds port taken.
            busy.Stop();
            // Worked example with port 23000: first = 23001 gives "skipped busy" and second =
            // 23002 gives "skipped recent". Any other result is shown as "took" plus its offset
            // from port.
            Fact("ports", (first == port + 1 ? "skipped busy" : "took " + (first - port)) + "|" + (second == port + 2 ? "skipped recent" : "took " + (second - port)));
            server.Dispose();
        }

        /// <summary>
        /// Binds and releases the port at once. The answer holds only for that moment.
        /// </summary>
        private static bool IsFree(int port)
        {
            try
            {
                var probe = new TcpListener(IPAddress.Loopback, port);
                probe.Start();
                probe.Stop();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private void Licence(string file)
        {
            WebControlApplication server = WebControlApplication.Instance;
            // The licence class is non-public, so it is created through reflection with nonPublic
            // set to true. Check is then looked up by its single int parameter.
            object licence = Activator.CreateInstance(typeof(WebControlApplication).Assembly.GetType("Ralvatix.SCADA.WebControl.WebControlSessionsLicense"), true);
            MethodInfo check = licence.GetType().GetMethod("Check", new[] { typeof(int) });
            check.Invoke(licence, new object[] { 1 });
            Fact("first", "passed");
            // One session held by the server: a second one is past the demo count.
            var sessions = (IDictionary)typeof(WebControlApplication).GetField("m_webSessions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            sessions.Add("Plants1", null);
            try
            {
                check.Invoke(licence, new object[] { 1 });
                Fact("second", "passed");
            }
            catch (TargetInvocationException e)
            {
                // MethodInfo.Invoke wraps whatever Check throws in TargetInvocationException, so
                // the inner exception's type is recorded instead.
                Fact("second", e.InnerException.GetType().Name);
            }
            // The fake entry is removed before the singleton is disposed.
            sessions.Clear();
            server.Dispose();
        }
    }
}
