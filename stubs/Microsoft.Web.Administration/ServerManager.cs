// Stand-in for ServerManager of IIS 7+'s Microsoft.Web.Administration (IIS is not on these machines): reads
// the sites of an applicationHost.config-shaped file (configuration/system.applicationHost/sites), whose
// path the environment variable IIS_APPLICATIONHOST_CONFIG gives; unset, IIS's own inetsrv\config file.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public class ServerManager : IDisposable
    {
        public ServerManager()
        {
            string path = Environment.GetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"inetsrv\config\applicationHost.config");
            }
            XElement sites = XDocument.Load(path).Root.Element("system.applicationHost").Element("sites");
            this.Sites = new SiteCollection(sites.Elements("site").Select(site => new Site(site)));
        }

        public SiteCollection Sites { get; private set; }

        // The file is read and closed in the constructor: nothing stays open to release.
        public void Dispose()
        {
        }
    }
}
