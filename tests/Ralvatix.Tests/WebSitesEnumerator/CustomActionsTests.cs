/*
 * Tests the installer's web-site custom actions against a temporary applicationHost.config with
 * two sites, located through the IIS_APPLICATIONHOST_CONFIG variable. Each test gets a fresh
 * Session over a database with the ComboBox and AvailableWebSites tables and a log writer, and
 * Rows reads a table back as pipe-joined text. The IIS 7+ actions fill those tables and the
 * WEBSITE property. The update actions copy the chosen site into properties, the find actions set
 * VIRTUALDIRFOUND, and the metabase actions fail and log. Dispose clears the variable and deletes
 * the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;
using WebSitesEnumerator;
using Xunit;
using Record = Microsoft.Deployment.WindowsInstaller.Record;

namespace Ralvatix.Tests.WebSitesEnumerator
{
    // Each custom action is called as the installer calls it: the static method with a Session over the
    // package's ComboBox and AvailableWebSites tables; the IIS 7+ sites come from an applicationHost.config.
    public class CustomActionsTests : IDisposable
    {
        /// <summary>
        /// Site 1 has two applications and lists its https binding before its http one. Site 7 has
        /// only an https binding, with an IP address and a host header; the port, IP and header
        /// columns are checked against these.
        /// </summary>
        private const string Sites = @"<configuration><system.applicationHost><sites>
  <site name=""Default Web Site"" id=""1"">
    <application path=""/""><virtualDirectory path=""/"" physicalPath=""%SystemDrive%\inetpub\wwwroot"" /></application>
    <application path=""/App""><virtualDirectory path=""/"" physicalPath=""C:\Sites\App"" /></application>
    <bindings><binding protocol=""https"" bindingInformation=""*:443:"" /><binding protocol=""http"" bindingInformation=""*:80:"" /></bindings>
  </site>
  <site name=""Shop"" id=""7"">
    <application path=""/""><virtualDirectory path=""/"" physicalPath=""D:\Shop"" /></application>
    <bindings><binding protocol=""https"" bindingInformation=""127.0.0.1:8443:shop.example"" /></bindings>
  </site>
</sites></system.applicationHost></configuration>";

        /// <summary>
        /// GetTempFileName creates an empty file, which the constructor fills with the site list.
        /// </summary>
        private readonly string config = Path.GetTempFileName();
        private readonly StringWriter log = new StringWriter();
        private readonly Session session;

        public CustomActionsTests()
        {
            File.WriteAllText(this.config, Sites);
            // The variable is process-wide, so Dispose clears it again for other tests.
            Environment.SetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG", this.config);
            Database database = new Database();
            database.AddTable("ComboBox", "Property", "Order", "Value", "Text");
            database.AddTable("AvailableWebSites", "WebSiteNo", "WebSiteDescription", "WebSitePort", "WebSiteIP", "WebSiteHeader", "WebSitePath");
            this.session = new Session(database, this.log);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG", null);
            File.Delete(this.config);
        }

        /// <summary>
        /// Record fields are numbered from 1, so column i of the result is record[i + 1]; each
        /// field is cast to string.
        /// </summary>
        private List<string> Rows(string table, int columns)
        {
            View view = this.session.Database.OpenView("select * from " + table);
            view.Execute();
            List<string> rows = new List<string>();
            for (Record record = view.Fetch(); record != null; record = view.Fetch())
            {
                string[] fields = new string[columns];
                for (int i = 0; i < columns; i++)
                {
                    fields[i] = (string)record[i + 1];
                }
                rows.Add(string.Join("|", fields));
            }
            return rows;
        }

        [Fact]
        public void EnumerateWebSites60_ListsEverySitePreferringItsHttpBinding()
        {
            // Windows installed on drive E: the site's %SystemDrive% folder is read there.
            Environment.SetEnvironmentVariable("SystemDrive", "E:");
            Assert.Equal(ActionResult.Success, CustomActions.EnumerateWebSites60(this.session));
            // The drive variable is cleared right after the call so later tests see no overridden
            // drive.
            Environment.SetEnvironmentVariable("SystemDrive", null);

            // The combo values number the sites 1 and 2 in file order, so Shop is 2 although its
            // site id is 7.
            Assert.Equal(new[] { "WEBSITE|1|1|Default Web Site", "WEBSITE|2|2|Shop" }, this.Rows("ComboBox", 4));
            // Site 1 reports port 80 from its http binding even though the https one comes first,
            // with an empty IP and header from "*:80:". Shop has only https, so it reports 8443,
            // its IP, its host header and its path unchanged.
            Assert.Equal(new[] { @"1|Default Web Site|80|||E:\inetpub\wwwroot", @"2|Shop|8443|127.0.0.1|shop.example|D:\Shop" }, this.Rows("AvailableWebSites", 6));
            // The first site is preselected.
            Assert.Equal("1", this.session["WEBSITE"]);
        }

        [Fact]
        public void UpdatePropertiesWithSelectedWebSite_CopiesTheChosenSite()
        {
            CustomActions.EnumerateWebSites60(this.session);
            // "2" is Shop's combo value as numbered by EnumerateWebSites60.
            this.session["WEBSITE"] = "2";
            this.session["TARGETVDIR"] = "App";

            Assert.Equal(ActionResult.Success, CustomActions.UpdatePropertiesWithSelectedWebSite(this.session));

            Assert.Equal("2", this.session["WEBSITE_NAME"]);
            Assert.Equal("Shop", this.session["WEBSITE_DESCRIPTION"]);
            Assert.Equal("8443", this.session["WEBSITE_PORT"]);
            Assert.Equal("127.0.0.1", this.session["WEBSITE_IP"]);
            Assert.Equal("shop.example", this.session["WEBSITE_HEADER"]);
            // The install path is the site's root folder joined with TARGETVDIR.
            Assert.Equal(Path.Combine(@"D:\Shop", "App"), this.session["INSTALL_PATH"]);
        }

        [Fact]
        public void UpdatePropertiesWithSelectedWebSite_FailsOnANonNumericWebSite()
        {
            this.session["WEBSITE"] = "Default Web Site";

            // A site value that is not a number makes the action return Failure and write the
            // exception to the log instead of throwing.
            Assert.Equal(ActionResult.Failure, CustomActions.UpdatePropertiesWithSelectedWebSite(this.session));
            Assert.Contains("CustomActionException: ", this.log.ToString());
        }

        [Fact]
        public void UpdatePropertiesWithSelectedWebSitePath_TakesTheIISExpressFolder()
        {
            this.session["TARGETIISEVDIR"] = @"C:\Sites\Ralvatix";

            Assert.Equal(ActionResult.Success, CustomActions.UpdatePropertiesWithSelectedWebSitePath(this.session));
            // The folder is copied into INSTALL_PATH exactly as given.
            Assert.Equal(@"C:\Sites\Ralvatix", this.session["INSTALL_PATH"]);
        }

        [Fact]
        public void FindVirtualDirectory60_SetsTheFlagOnlyForAnApplicationOfTheSite()
        {
            this.session["WEBSITE_DESCRIPTION"] = "Default Web Site";
            this.session["TARGETVDIR"] = "/App";
            Assert.Equal(ActionResult.Success, CustomActions.FindVirtualDirectory60(this.session));
            Assert.Equal("1", this.session["VIRTUALDIRFOUND"]);
            // The name as the install folder is joined from it, without the leading slash.
            this.session["TARGETVDIR"] = "App";
            Assert.Equal(ActionResult.Success, CustomActions.FindVirtualDirectory60(this.session));
            Assert.Equal("1", this.session["VIRTUALDIRFOUND"]);

            this.session["WEBSITE_DESCRIPTION"] = "Shop";
            Assert.Equal(ActionResult.Success, CustomActions.FindVirtualDirectory60(this.session));
            // Shop has no application at /App, so the flag reads empty.
            Assert.Equal(string.Empty, this.session["VIRTUALDIRFOUND"]);
        }

        [Fact]
        public void FindIISEVirtualDirectory_SetsTheFlagOnlyForAnExistingFolder()
        {
            this.session["TARGETIISEVDIR"] = Path.GetTempPath();
            Assert.Equal(ActionResult.Success, CustomActions.FindIISEVirtualDirectory(this.session));
            Assert.Equal("1", this.session["VIRTUALDIRFOUND"]);

            // The temporary config file exists, but the same name with ".missing" appended does
            // not.
            this.session["TARGETIISEVDIR"] = this.config + ".missing";
            Assert.Equal(ActionResult.Success, CustomActions.FindIISEVirtualDirectory(this.session));
            Assert.Equal(string.Empty, this.session["VIRTUALDIRFOUND"]);
        }

        // No IIS 6 metabase exists here: reading IIS://localhost/W3SVC fails, as on a machine without IIS 6.
        [Fact]
        public void MetabaseActions_LogTheExceptionAndFailWithoutAMetabase()
        {
            this.session["WEBSITE_NAME"] = "1";

            Assert.Equal(ActionResult.Failure, CustomActions.EnumerateWebSites(this.session));
            Assert.Equal(ActionResult.Failure, CustomActions.FindVirtualDirectory(this.session));
            // Splitting on the marker gives one more piece than there are markers, so 3 pieces
            // mean one logged exception for each action.
            Assert.Equal(2, this.log.ToString().Split(new[] { "CustomActionException: " }, StringSplitOptions.None).Length - 1);
        }
    }
}
