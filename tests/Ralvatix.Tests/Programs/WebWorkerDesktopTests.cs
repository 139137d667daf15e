/*
 * Serves a project with a desktop from a separate AppDomain and asks the web worker for the
 * operator's default desktop. DesktopServedRunner.ServeWithDesktop sets up the served project on a
 * free port, WebControlProcessTests.WithWorker runs WebWorkerDesktopClient.OpenDesktop against the
 * project's tcp URI, and the facts it records are checked against the expected region and title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.Tests.WebControl;
using Xunit;

namespace Ralvatix.Tests.Programs
{
    /// <summary>
    /// The web worker (056) against a served project with a desktop: its DesktopServiceHandler gives the regions of the
    /// user's desktop, as the site's desktop page asks for them.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class WebWorkerDesktopTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance and deleted recursively on dispose.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "webdesktop-" + Guid.NewGuid().ToString("N"));

        public WebWorkerDesktopTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void OpenDesktopGivesTheRegionsOfTheUsersDefaultDesktop()
        {
            int port = ServedProject.FreePort();
            // A separate domain holds the served project's host state and is unloaded in finally.
            AppDomain served = AppDomain.CreateDomain("ServedDesktops", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                var server = (DesktopServedRunner)served.CreateInstanceAndUnwrap(typeof(DesktopServedRunner).Assembly.FullName, typeof(DesktopServedRunner).FullName);
                server.ServeWithDesktop(folder, port);
                IDictionary<string, string> facts = WebControlProcessTests.WithWorker<WebWorkerDesktopClient>(folder, "tcp://localhost:" + port + "/" + Ralvatix.ObjectModel.Server.ProjectServer.RemotingId,
                    (client, uri, sessionId) => client.OpenDesktop(uri, sessionId));

                // The region's locator is named S1 and it has neither a first nor a second
                // sub-region.
                Assert.Equal("S1|no split", facts["region"]);
                // Title as given by the handler for desktop D1 of Item1 in project Plant.
                Assert.Equal("D1 - Project\\Item1(Plant)", facts["title"]);
            }
            finally
            {
                AppDomain.Unload(served);
            }
        }
    }

    public class WebWorkerDesktopClient : WorkerClient
    {
        public string[] OpenDesktop(string uri, string sessionId)
        {
            IApplicationServerProcess worker = Connect(uri);
            worker.Login(Guid.NewGuid(), "operator", "127.0.0.1", Ralvatix.Tools.Security.SecurityHelper.HashPassword("secret".ToCharArray()));
            // The handler is fetched from the worker by its id and cast to the desktop service
            // interface.
            var handler = (IDesktopServiceHandler)worker.GetServiceHandler(new Guid("498C0FBF-1114-4350-98BB-3DF6897011BA"));
            // Guid.Empty as the desktop id, with the test expecting the user's default desktop.
            DesktopRegionInfo region = handler.OpenDesktop("operator", sessionId, "Plant", Guid.Empty);
            // Records "none" when the locator is null, and "no split" only when both sub-regions
            // are null.
            Fact("region", (region.Locator == null ? "none" : region.Locator.Name) + "|" + (region.FirstRegion == null && region.SecondRegion == null ? "no split" : "split"));
            Fact("title", region.Title);
            return Facts;
        }
    }
}
