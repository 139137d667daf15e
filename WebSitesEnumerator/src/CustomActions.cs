/*
 * Windows Installer custom actions that list the IIS web sites on this machine into temporary
 * ComboBox and AvailableWebSites rows, then copy the chosen site's details into session properties
 * and check whether a target virtual directory or folder already exists. Each step has two forms:
 * one reads the IIS metabase through ADSI with DirectoryEntry, and the "60" form reads it through
 * ServerManager. The WEBSITE property links them: enumeration sets it to the first listed site,
 * the combo box can change it, and UpdatePropertiesWithSelectedWebSite looks that value up to fill
 * WEBSITE_NAME, WEBSITE_DESCRIPTION and INSTALL_PATH. The Find actions read those properties, so
 * they must run after that lookup.
 */
using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Web.Administration;
using System.DirectoryServices;

namespace WebSitesEnumerator
{
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult EnumerateWebSites(Session session)
        {
            try
            {
                // Rows are added with InsertTemporary, so they exist only for this installer
                // session and are not written back into the package.
                using (View comboBoxView = session.Database.OpenView("select * from ComboBox"))
                using (View availableWebSitesView = session.Database.OpenView("select * from AvailableWebSites"))
                using (DirectoryEntry W3Svc = new DirectoryEntry("IIS://localhost/W3SVC"))
                {
                // The counter rises only for sites that pass the filter, so the combo order has no
                // gaps and the first kept site gets order 1.
                int i = 1;
                foreach (DirectoryEntry currentWebSite in W3Svc.Children)
                {
                    // Each child entry is disposed after its test. Only children of schema class
                    // IIsWebServer are kept, and the site whose ServerComment is "Administration
                    // Web Site" is skipped; both checks ignore case through ToLower.
                    using (currentWebSite)
                    if (currentWebSite.SchemaClassName.ToLower() == "iiswebserver" && Convert.ToString(currentWebSite.Properties["ServerComment"].Value).ToLower() != "administration web site")
                    {
                        StoreWebSiteDataInComboBoxTable(currentWebSite, i, comboBoxView);
                        StoreWebSiteDataInAvailableWebSitesTable(currentWebSite, availableWebSitesView);
                        if (i == 1)
                        {
                    	// The metabase key is also the combo value written in record[3], so the
                    	// default selection matches a real combo item.
                    	session["WEBSITE"] = currentWebSite.Name; // Setting Default combobox item when combo box is fill up
                        }
                        i++;
                    }
                }
                }
            }
            catch (Exception ex)
            {
                session.Log("CustomActionException: " + ex.ToString());
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult EnumerateWebSites60(Session session)
        {
            try
            {
                using (View comboBoxView = session.Database.OpenView("select * from ComboBox"))
                using (View availableWebSitesView = session.Database.OpenView("select * from AvailableWebSites"))

                using (ServerManager serverManager = new ServerManager())
                {
                SiteCollection sites = serverManager.Sites;
                // Here the 1-based position is both the combo value and the AvailableWebSites key,
                // so sites are identified by position, not by IIS site id; the third site gets
                // value 3 and key "3".
                int k = 1;
                foreach (Site currentWebSite in sites)
                {
                    StoreWebSiteDataInComboBoxTable(currentWebSite, k, comboBoxView);
                    StoreWebSiteDataInAvailableWebSitesTable(currentWebSite, k, availableWebSitesView);
                    if (k.Equals(1))
                    {
                        session["WEBSITE"] = k.ToString(); // Setting Default combobox item when combo box is fill up
                    }
                    k++;
                }
                }
            }
            catch (Exception e)
            {
                session.Log("CustomActionException: " + e);
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }



        /// <summary>
        /// The ComboBox fields are property, order, value and shown text. The value is the metabase
        /// key and the text is the ServerComment.
        /// </summary>
        private static void StoreWebSiteDataInComboBoxTable(DirectoryEntry webSite, int order, View comboBoxView)
        {
            Record record = new Record(4);
            record[1] = "WEBSITE";
            record[2] = order;
            record[3] = webSite.Name;
            record[4] = webSite.Properties["ServerComment"].Value;
            comboBoxView.Modify(ViewModifyMode.InsertTemporary, record);
        }

        private static void StoreWebSiteDataInComboBoxTable(Site webSite, int order, View comboBoxView)
        {
            Record record = new Record(4);
            record[1] = "WEBSITE";
            record[2] = order;
            // The value is the order so that it matches the key the Site form of the
            // AvailableWebSites writer stores.
            record[3] = order;
            record[4] = webSite.Name;
            comboBoxView.Modify(ViewModifyMode.InsertTemporary, record);
        }

        private static void StoreWebSiteDataInAvailableWebSitesTable(DirectoryEntry webSite, View availableWebSitesView)
        {
            // Only the first ServerBindings entry is read, in the form IP:Port:Host; ":80:" splits
            // into "", "80" and "", leaving the IP and the header empty.
            string webSiteBindings = (string)webSite.Properties["ServerBindings"][0];
            string[] binding = webSiteBindings.Split(':');
            string webSiteIpAddress = binding[0];
            string webSitePort = binding[1];
            string webSiteHeader = binding[2];
            Record record = new Record(6);
            record[1] = webSite.Name;
            record[2] = webSite.Properties["ServerComment"].Value;
            record[3] = webSitePort;
            record[4] = webSiteIpAddress;
            record[5] = webSiteHeader;
            // The physical folder comes from the site's ROOT virtual directory and fills the last
            // field.
            using (DirectoryEntry root = webSite.Children.Find("ROOT", "IIsWebVirtualDir"))
                record[6] = (string)root.Properties["Path"].Value;
            availableWebSitesView.Modify(ViewModifyMode.InsertTemporary, record);
        }

        private static void StoreWebSiteDataInAvailableWebSitesTable(Site webSite, int order, View availableWebSitesView)
        {
        	// The first binding is the fallback when no binding uses http; for a site bound to
        	// https then http, the loop picks the http one.
        	Binding binding = webSite.Bindings[0]; //default binding

        	foreach(Binding bind in webSite.Bindings) //looping through all site bindings.
        	{
        		if(bind.Protocol.Equals("http")) //if binding is http, take this one.
        		{
        			binding = bind;
        			break;
        		}
        	}

            Record record = new Record(6);
            record[1] = order.ToString();
            record[2] = webSite.Name;
            record[3] = binding.EndPoint.Port;
            string ip = binding.EndPoint.Address.ToString();
            if (ip.Equals("0.0.0.0"))
            {
                ip = string.Empty;
            }

            record[4] = ip;
            record[5] = binding.Host;
            // The path is taken from the first virtual directory of the root application "/".
            string physicalPath = webSite.Applications["/"].VirtualDirectories[0].PhysicalPath;
            // Environment variables in the stored path, such as %SystemDrive%, are expanded for
            // this machine before the path is stored in INSTALL_PATH.
            physicalPath = Environment.ExpandEnvironmentVariables(physicalPath);
            record[6] = physicalPath;
            availableWebSitesView.Modify(ViewModifyMode.InsertTemporary, record);
        }

        [CustomAction]
        public static ActionResult UpdatePropertiesWithSelectedWebSite(Session session)
        {
            try
            {
                string webSiteId = session["WEBSITE"];
                session.Log("CA: Found web site id: " + webSiteId);
                Record webSiterecord;
                // WEBSITE must be numeric: int.Parse throws on other text, and the catch turns
                // that into Failure.
                using (View availableWebSitesView = session.Database.OpenView("select * from AvailableWebSites where WebSiteNo=" + int.Parse(webSiteId)))
                {
                    availableWebSitesView.Execute();
                    webSiterecord = availableWebSitesView.Fetch();
                }
                // If no row matches, Fetch returns null and the indexing below throws into the
                // catch. The string check also fails when WEBSITE is written differently: "01"
                // parses to 1, but the row key "1" differs, so no properties are set.
                if (webSiterecord[1].ToString() == webSiteId)
                {
                    session["WEBSITE_NAME"] = webSiterecord[1].ToString();
                    session["WEBSITE_DESCRIPTION"] = (string)webSiterecord[2];
                    session["WEBSITE_PORT"] = (string)webSiterecord[3];
                    session["WEBSITE_IP"] = (string)webSiterecord[4];
                    session["WEBSITE_HEADER"] = (string)webSiterecord[5];
                    // For example, a root of C:\inetpub\wwwroot and a TARGETVDIR of MyApp give
                    // C:\inetpub\wwwroot\MyApp; a rooted TARGETVDIR would replace the root, as
                    // Path.Combine does.
                    session["INSTALL_PATH"] = Path.Combine((string)webSiterecord[6], session["TARGETVDIR"]);
                }
            }
            catch (Exception ex)
            {
                session.Log("CustomActionException: " + ex.ToString());
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult UpdatePropertiesWithSelectedWebSitePath(Session session)
        {
            try
            {
                // The folder given in TARGETIISEVDIR becomes the install path as is, with no site
                // lookup.
                session["INSTALL_PATH"] = session["TARGETIISEVDIR"];
            }
            catch (Exception ex)
            {
                session.Log("CustomActionException: " + ex.ToString());
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult FindVirtualDirectory(Session session)
        {
            try
            {
                // The ADSI form writes the metabase key into WEBSITE_NAME, so this path names the
                // site's ROOT node.
                using (DirectoryEntry directoryEntry = new DirectoryEntry(string.Format("IIS://localhost/W3SVC/{0}/ROOT", session["WEBSITE_NAME"])))
                {
                // The flag is cleared first so a value from an earlier call does not survive when
                // nothing matches.
                session["VIRTUALDIRFOUND"] = null;
                // Only direct children of ROOT are checked, with a case-sensitive name match, and
                // the loop stops at the first hit.
                foreach (DirectoryEntry dir in directoryEntry.Children)
                {
                    using (dir)
                    if (dir.Name == session["TARGETVDIR"])
                    {
                        session["VIRTUALDIRFOUND"] = "1";
                        break;
                    }
                }
                }
            }
            catch (Exception ex)
            {
                session.Log("CustomActionException: " + ex.ToString());
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult FindVirtualDirectory60(Session session)
        {
            try
            {
                using (ServerManager serverManager = new ServerManager())
                {
                // In the ServerManager form, WEBSITE_DESCRIPTION holds the site name, so it is the
                // key for this lookup.
                Site webSiteName = serverManager.Sites[session["WEBSITE_DESCRIPTION"]];

                session["VIRTUALDIRFOUND"] = null;
                // Only applications are checked, not plain virtual directories inside them, and
                // the match is case-sensitive: TARGETVDIR "myapp" does not match an application at
                // "/MyApp".
                foreach (Application vDir in webSiteName.Applications)
                {
                    // Application paths start with a slash, so one is put before TARGETVDIR when
                    // it has none.
                    if (vDir.Path == "/" + session["TARGETVDIR"].TrimStart('/'))
                    {
                        session["VIRTUALDIRFOUND"] = "1";
                        break;
                    }
                }
                }
            }
            catch (Exception ex)
            {
                session.Log("CustomActionException: " + ex.ToString());
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult FindIISEVirtualDirectory(Session session)
        {
            try
            {
                session["VIRTUALDIRFOUND"] = null;
                // Directory.Exists gives false for an empty or invalid path rather than throwing,
                // so the flag then stays cleared.
                if (Directory.Exists(session["TARGETIISEVDIR"]))
                {
                    session["VIRTUALDIRFOUND"] = "1";
                }
            }
            catch (Exception ex)
            {
                session.Log(string.Format("CustomActionException: {0}", ex));
                return ActionResult.Failure;
            }
            return ActionResult.Success;
        }
    }
}
