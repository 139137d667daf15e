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
        private static readonly string Source = Path.GetFullPath(Path.Combine(Bin, "..", "Ralvatix.SCADA.WebControl.Site", "src"));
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
                    AppDomain.Unload(site.Stop());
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

        /// <summary>
        /// Signs a session in where 053 would: under Mono the server cannot see its worker's named mutex from another process
        /// (WebClientSession waits for it), so this page of the test holds, for its session, the worker started for that session
        /// and signs the user in there, as the server's session does; the site's own pages then run as in a signed-in session.
        /// </summary>
        private const string SessionPage = @"<%@ Page Language=""C#"" %>
<script runat=""server"">
protected void Page_Load(object sender, EventArgs e)
{
    if (Request[""User""] != null)
        System.Web.Security.FormsAuthentication.SetAuthCookie(Request[""User""], false);
    if (Request[""Worker""] != null)
    {
        var worker = (Ralvatix.SCADA.WebControl.Lib.IApplicationServerProcess)System.Runtime.Remoting.RemotingServices.Connect(
            typeof(Ralvatix.SCADA.WebControl.Lib.IApplicationServerProcess), Request[""Worker""]);
        for (int i = 0; !Started(worker) && i < 120; i++)
            System.Threading.Thread.Sleep(500);
        worker.Login(Ralvatix.SCADA.WebControl.Site.Code.WebControlApplication.ClientId, User.Identity.Name, ""127.0.0.1"", """");
        Session[""ServerProcess_Plant""] = worker;
    }
    Session[""Test""] = true;
    Response.Write(""session="" + Session.SessionID);
}
private static bool Started(Ralvatix.SCADA.WebControl.Lib.IApplicationServerProcess worker)
{
    try { return worker.IsInitializationComplete; } catch (Exception) { return false; }
}
</script>";

        private static Process StartWorker(string folder, string serverUrl, int port, string sessionId)
        {
            string arguments = string.Format("/ProcessURI=\"DataRateWebControlProcess.rem\" /ProcessPort=\"{0}\" /ServerURL=\"{1}\" /DataExchangePeriod=\"1000\"" +
                " /UserSessionLeasingTime=\"60000\" /WebRemoteControl=\"True\" /ProjectName=\"Plant\" /SessionId=\"{2}\" /CollectUnusedViews=\"False\"" +
                " /RegistrationInfo=\"\" /RegistrationKey=\"\" /IsProtect=\"False\" /IsTrial=\"True\"", port, serverUrl, sessionId);
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "Ralvatix.SCADA.WebControlProcess.exe") + "\" " + arguments) { UseShellExecute = false, WorkingDirectory = Bin };
            info.EnvironmentVariables["HOME"] = folder;
            return Process.Start(info);
        }

        /// <summary>The deployed site with the session page of the test, which anyone may open.</summary>
        private string DeploySessionSite()
        {
            string root = DeploySite();
            File.WriteAllText(Path.Combine(root, "TestSession.aspx"), SessionPage);
            string config = Path.Combine(root, "web.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("</configuration>",
                "<location path=\"TestSession.aspx\"><system.web><authorization><allow users=\"*\" /></authorization></system.web></location></configuration>"));
            return root;
        }

        /// <summary>Runs the requests of a session signed in on its worker; the query of the served object's views is handed in.</summary>
        private void SignedIn(Action<SiteRunner, string, string> requests)
        {
            string root = DeploySessionSite();
            using (var served = new SiteProject(folder))
            {
                var site = (SiteRunner)ApplicationHost.CreateApplicationHost(typeof(SiteRunner), "/", root);
                string sessionId = site.Get("TestSession.aspx", "User=operator").Split('=')[1];
                int port = ServedProject.FreePort();
                using (Process worker = StartWorker(folder, served.ServerUrl, port, sessionId))
                {
                    try
                    {
                        Assert.Equal("session=" + sessionId, site.Get("TestSession.aspx", "Worker=tcp://localhost:" + port + "/DataRateWebControlProcess.rem"));
                        requests(site, sessionId, string.Format("ProjectName=Plant&ProjectItemId={0}&TreeId={1}&ObjectId={2}&DesktopId={3}&ValueParameters=",
                            served.ItemId, Ralvatix.ObjectModel.Trees.TaggedObjectPrimaryTree.TreeId, served.ObjectId, Guid.Empty));
                    }
                    finally
                    {
                        AppDomain.Unload(site.Stop());
                        if (!worker.HasExited)
                        {
                            worker.Kill();
                            worker.WaitForExit();
                        }
                    }
                }
            }
        }

        /// <summary>Width and height of a PNG (its header), read without GDI+.</summary>
        private static string PngSize(string base64)
        {
            byte[] png = Convert.FromBase64String(base64);
            Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
            return ((png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]) + "x" + ((png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
        }

        [Fact]
        public void SignedInSessionGetsTheLiveSchemeImageAndTheAnalyticalChartFromItsWorker()
        {
            SignedIn((site, sessionId, view) =>
            {
                // The worker's live image of S1, as the page's image map loads it.
                string image = site.Get("Mnemoscheme.ashx", view + "&Type=631377FA-CC97-40e4-9FE9-281785311CF2&Name=S1");
                Assert.Equal("200 image/png", site.Status);
                Assert.Equal("640x480", PngSize(image.Split(' ')[2]));
                // The chart's frameset names its chart page, which draws C1's trend through the worker's trend manager.
                string frameset = site.Get("AnalyticalChartPresentation.ashx", view + "&Type=6BCB5F8F-FE12-40fe-9981-530C41CE01AD&Name=C1");
                string chartUrl = System.Text.RegularExpressions.Regex.Match(frameset, "src=\"(AnalyticalChart\\.aspx\\?[^\"]*)\"").Groups[1].Value;
                Assert.Contains("Name=C1", HttpUtility.UrlDecode(chartUrl));
                string chart = site.Get("AnalyticalChart.aspx", HttpUtility.HtmlDecode(chartUrl.Substring(chartUrl.IndexOf('?') + 1)));
                Assert.Matches("<title>\\s*C1\\s*</title>", chart);
                string drawn = System.Text.RegularExpressions.Regex.Match(chart, "<img [^>]*src=\"data:image/png;base64,([^\"]*)\"").Groups[1].Value;
                Assert.Equal("800x500", PngSize(drawn));
            });
        }

        [Fact]
        public void SignedInSessionShowsAReportWithItsSnapshot_TheCommandsFrame_AndTheErrorPageOfAFailedRequest()
        {
            SignedIn((site, sessionId, view) =>
            {
                // The report page loads Rep1's definition through the worker, lists its one snapshot date and shows the
                // viewer with the report's name.
                string report = site.Get("Report.aspx", view + "&Type=CA22175B-C019-47C5-97A9-7C78F1F7BD9B&Name=Rep1");
                Assert.Matches("<title>\\s*Rep1 - Report\\s*</title>", report);
                Assert.Matches("id=\"m_historyTreeView_0_0_txt\"[^>]*>\\d", report);
                Assert.DoesNotContain("m_historyTreeView_0_1_txt", report);
                Assert.Matches("<h3>\\s*Obj1.Rep1\\s*</h3>", report);
                Assert.Contains("<th>FullName</th><td>Obj1.Rep1</td>", report);
                // The commands frame shows the data source the session keeps (WebControl.aspx) and the signed-in user.
                site.Get("WebControl.aspx", "DataSource=Plant");
                string commands = site.Get("CommandsPage.aspx", "");
                Assert.Contains("<span id=\"DataSource\">Plant</span>", commands);
                Assert.Contains("<span id=\"LoginName\">operator</span>", commands);
                // A request that fails on the worker (a desktop it does not have) ends on the error page: the worker's message
                // and a mail to the support address of the site's settings.
                Guid unknown = Guid.NewGuid();
                string error = site.Get("Desktop.ashx", "DataSource=Plant&DesktopId=" + unknown);
                Assert.Contains("Desktop &#39;" + unknown + "&#39; not found.", error);
                Assert.Contains("mailto:support@localhost?subject=", error);
            });
        }

        [Fact]
        public void LogoutSignsTheUserOutWhenTheApplicationServerCannotEndItsSession()
        {
            string root = DeploySessionSite();
            var site = (SiteRunner)ApplicationHost.CreateApplicationHost(typeof(SiteRunner), "/", root);
            try
            {
                site.Get("TestSession.aspx", "User=operator");
                string commands = site.Get("CommandsPage.aspx", "DataSource=Plant");
                Assert.Contains("<span id=\"LoginName\">operator</span>", commands);
                // No application server listens, so ending the user's server session fails; the sign-out goes on.
                site.Post("CommandsPage.aspx", "DataSource=Plant", commands, "LogoutButton.x=1&LogoutButton.y=1");
                Assert.StartsWith("302 ", site.Status);
                site.Get("CommandsPage.aspx", "DataSource=Plant");
                Assert.StartsWith("302 ", site.Status);
            }
            finally
            {
                AppDomain.Unload(site.Stop());
            }
        }

        [Fact]
        public void SignedInSessionShowsTheActiveAlarmsTheEventJournalAndSoundsOfItsWorker()
        {
            SignedIn((site, sessionId, view) =>
            {
                // The source tree (root node selected) and the worker's alarm columns to choose from; the grid is built
                // from the selection with the default columns (it threw when the grid came before the column lists).
                string alarms = site.Get("ActiveAlarms.aspx", view);
                Assert.Contains("Active alarms\r\n</title>", alarms.Replace("\r\n", "\n").Replace("\n", "\r\n"));
                Assert.Contains("id=\"AlarmTreeView_0_txt\"", alarms);
                Assert.Contains("<option value=\"Acknowledged\">", alarms);
                // The event journal with the worker's event columns.
                string events = site.Get("EventProtocol.aspx", view);
                Assert.Contains("Event journal\r\n</title>", events.Replace("\r\n", "\n").Replace("\n", "\r\n"));
                Assert.Contains("<option value=\"Event type\">", events);
                // The alarm sound of the session (no alarm: an empty wav); a session the worker does not serve: 503.
                site.Get("Sound.ashx", view + "&UserName=operator&SessionId=" + sessionId);
                Assert.Equal("200 audio/wav", site.Status);
                site.Get("Sound.ashx", view + "&UserName=operator&SessionId=other");
                Assert.StartsWith("503 ", site.Status);
            });
        }
    }

    /// <summary>Runs requests of the site in the ASP.NET application domain, as one browser: the cookies it is sent
    /// (session, sign-in) go with the next requests.</summary>
    public class SiteRunner : MarshalByRefObject
    {
        private readonly Dictionary<string, string> m_cookies = new Dictionary<string, string>();

        public string Get(string page, string query)
        {
            var writer = new StringWriter();
            var request = new BrowserRequest(page, query, writer, m_cookies);
            HttpRuntime.ProcessRequest(request);
            Status = request.Status + " " + request.ContentType;
            return request.Body.Length > 0 ? request.ContentType + " " + request.Body.Length + " " + Convert.ToBase64String(request.Body.ToArray()) : writer.ToString();
        }

        /// <summary>
        /// Posts the form of a page got before back to it, with the fields of the control that posts. The request runs on a
        /// thread of its own: a redirect ends it by aborting its thread, and Mono ties that abort to this domain, so a later
        /// abort on the same thread in the next test's site fails.
        /// </summary>
        public string Post(string page, string query, string form, string fields)
        {
            foreach (System.Text.RegularExpressions.Match field in System.Text.RegularExpressions.Regex.Matches(form, "<input type=\"hidden\" name=\"([^\"]*)\"[^>]* value=\"([^\"]*)\""))
                fields += "&" + field.Groups[1].Value + "=" + HttpUtility.UrlEncode(HttpUtility.HtmlDecode(field.Groups[2].Value));
            var writer = new StringWriter();
            var request = new BrowserRequest(page, query, writer, m_cookies) { Form = System.Text.Encoding.ASCII.GetBytes(fields) };
            var thread = new System.Threading.Thread(() => HttpRuntime.ProcessRequest(request));
            thread.Start();
            thread.Join();
            Status = request.Status + " " + request.ContentType;
            return writer.ToString();
        }

        /// <summary>Status code and content type of the last answer.</summary>
        public string Status { get; private set; }

        private class BrowserRequest : SimpleWorkerRequest
        {
            public int Status = 200;

            public override void SendStatus(int statusCode, string statusDescription)
            {
                Status = statusCode;
                base.SendStatus(statusCode, statusDescription);
            }

            private readonly Dictionary<string, string> m_cookies;

            public BrowserRequest(string page, string query, TextWriter output, Dictionary<string, string> cookies) : base(page, query, output)
            {
                m_cookies = cookies;
            }

            public MemoryStream Body = new MemoryStream();

            public string ContentType;

            /// <summary>The body of a post, url-encoded; null for a get.</summary>
            public byte[] Form;

            public override string GetHttpVerbName()
            {
                return Form != null ? "POST" : base.GetHttpVerbName();
            }

            public override byte[] GetPreloadedEntityBody()
            {
                return Form;
            }

            public override bool IsEntireEntityBodyIsPreloaded()
            {
                return Form != null;
            }

            public override string GetKnownRequestHeader(int index)
            {
                if (Form != null && index == HeaderContentType)
                    return "application/x-www-form-urlencoded";
                if (Form != null && index == HeaderContentLength)
                    return Form.Length.ToString();
                return index == HeaderCookie ? string.Join("; ", m_cookies.Select(cookie => cookie.Key + "=" + cookie.Value)) : base.GetKnownRequestHeader(index);
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                if (index == HeaderSetCookie)
                    SetCookie(value);
                if (index == HeaderContentType)
                    ContentType = value;
                base.SendKnownResponseHeader(index, value);
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (name == "Set-Cookie")
                    SetCookie(value);
                if (name == "Content-Type")
                    ContentType = value;
                base.SendUnknownResponseHeader(name, value);
            }

            private void SetCookie(string value)
            {
                string[] pair = value.Split(';')[0].Split(new[] { '=' }, 2);
                m_cookies[pair[0].Trim()] = pair[1];
            }

            /// <summary>Images and sounds come as bytes.</summary>
            public override void SendResponseFromMemory(byte[] data, int length)
            {
                if (ContentType != null && !ContentType.StartsWith("text/"))
                    Body.Write(data, 0, length);
                else
                    base.SendResponseFromMemory(data, length);
            }
        }

        /// <summary>
        /// Ends the ASP.NET application before the test removes its folder. Its domain is unloaded by the caller, at once:
        /// HttpRuntime.UnloadAppDomain would unload it later on a pool thread, finalizing the drawing objects the pages left
        /// (the chart's fonts) while the next test draws; libgdiplus is not safe for that.
        /// </summary>
        public AppDomain Stop()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return AppDomain.CurrentDomain;
        }
    }
}
