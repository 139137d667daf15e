using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using Ralvatix.SCADA.WebControl;
using Ralvatix.Tests.WebControl;
using Xunit;

namespace Ralvatix.Tests.WebControlSite
{
    /// <summary>
    /// The web site (055) hosted by Mono's ASP.NET runtime in this process (XSP, Debian's mono-xsp4, does not start
    /// under this Mono), talking to the web-control server (053) started as its host program.
    /// </summary>
    [Collection("Ralvatix.Tools.Host")]
    public class SiteTests : IDisposable
    {
        private static readonly string Bin = Path.GetDirectoryName(typeof(SiteTests).Assembly.Location);
        private static readonly string Source = Path.GetFullPath(Path.Combine(Bin, "..", "055_RalvatixSCADAWebControlSite", "src"));
        private readonly string folder = Path.Combine(Path.GetTempPath(), "website-" + Guid.NewGuid().ToString("N"));

        public SiteTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>The site as it is deployed: its markup and web.config, and its assemblies in bin/.</summary>
        private string DeploySite()
        {
            string root = Path.Combine(folder, "site");
            foreach (string file in Directory.GetFiles(Source, "*", SearchOption.AllDirectories).Where(file => !file.EndsWith(".cs") && !file.Contains("App_GlobalResources")))
            {
                string target = Path.Combine(root, file.Substring(Source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Directory.CreateDirectory(Path.Combine(root, "bin"));
            foreach (string assembly in new[] { "Ralvatix.SCADA.WebControl.Site", "Ralvatix.SCADA.WebControl.Lib", "AjaxControlToolkit", "Dundas.Charting.WebControl", "Microsoft.Reporting.WebForms", "Ralvatix.Tests" })
                File.Copy(Path.Combine(Bin, assembly + ".dll"), Path.Combine(root, "bin", assembly + ".dll"));
            return root;
        }

        [Fact]
        public void LoginPageListsTheDataSourcesOfTheApplicationServer_WithoutItSaysSo()
        {
            string root = DeploySite();
            var site = (SiteRunner)ApplicationHost.CreateApplicationHost(typeof(SiteRunner), "/", root);
            // Without the application server the page stays up and says that the server is not reachable.
            Assert.Contains("Web-контроль", site.Get("LoginPage.aspx", ""));
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "Ralvatix.SCADA.WebControlHost.exe") + "\"") { UseShellExecute = false, WorkingDirectory = Bin };
            info.EnvironmentVariables["HOME"] = folder;
            using (Process process = Process.Start(info))
            {
                try
                {
                    IDictionary<string, string> facts = HostRunner.InDomain<WebControlRunner>(runner => runner.AskDataSources("tcp://localhost:8095/" + WebControlApplicationControl.ApplicationServerObjectUri));
                    Assert.Equal("Runtime", facts["sources"]);

                    string page = site.Get("LoginPage.aspx", "");
                    site.Stop();
                    Assert.Contains(">Runtime</option>", page);
                }
                finally
                {
                    if (!process.HasExited)
                    {
                        process.Kill();
                        process.WaitForExit();
                    }
                }
            }
        }
    }

    /// <summary>Runs requests of the site in the ASP.NET application domain.</summary>
    public class SiteRunner : MarshalByRefObject
    {
        public string Get(string page, string query)
        {
            var writer = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, writer));
            return writer.ToString();
        }

        /// <summary>Ends the ASP.NET application before the test removes its folder.</summary>
        public void Stop()
        {
            HttpRuntime.UnloadAppDomain();
        }
    }
}
