/*
 * Code-behind for a page that shows the current data source name from session and handles logout.
 * On first load it points the show/hide button at a client script function and fills the data
 * source label. On logout it ends the user's session on the application server for that data
 * source, then signs out. Errors from either step are traced rather than passed to the page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Ralvatix.SCADA.WebControl.Site.Code;
using System.Web.Configuration;
using Ralvatix.SCADA.WebControl.Lib;
using System.Diagnostics;

namespace Ralvatix.SCADA.WebControl.Site
{
	public class CommandsPage : System.Web.UI.Page
	{
		protected HtmlForm DataSourceListForm;
		protected Label DataSource;
		protected Button RefreshButton;
		protected Button ShowHideButton;
		protected LoginName LoginName;
		protected HyperLink ExitHyperLink;

		protected void Page_Load(object sender, EventArgs e)
		{
			// Registered on every request; the ShowHideButton client handler below
			// depends on this script.
			Page.ClientScript.RegisterClientScriptInclude("ScriptsLibrary", "Scripts/Scripts.js");
			if (!IsPostBack)
			{
				ShowHideButton.OnClientClick = "return ShowHideProjectTree();";

				// Convert.ToString turns a missing session entry into an empty string, so the
				// label keeps its markup text when nothing is stored.
				var DataSrc = System.Convert.ToString(Session[WebControlApplication.DataSourceSection]);
				if (!string.IsNullOrEmpty(DataSrc))
				{
					DataSource.Text = DataSrc;
				}
			}
		}
		protected void LogoutLink_Click(object sender, ImageClickEventArgs e)
		{
			try
			{
				// The server-side session is ended only when a data source name and a user
				// identity are both present; otherwise the code goes straight to logout.
				string dataSourceName = GetDataSource();
				if (!string.IsNullOrEmpty(dataSourceName)
						&& Context.User != null
						&& Context.User.Identity != null)
				{
					string userName = Context.User.Identity.Name;
					// The inner catch lets LoginPage.Logout still run when ending the server
					// session throws.
					try
					{
						WebControlApplication.ApplicationServer.EndUserSession(dataSourceName, userName,
								Context.Session.SessionID);
					}
					catch (Exception ex)
					{
						System.Diagnostics.Trace.TraceError(ex.ToString());
					}
				}

				LoginPage.Logout();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError(ex.ToString());
			}
		}

		protected void RefreshButton_Click(object sender, EventArgs e)
		{
		}

		#region Private methods

		private string GetDataSource()
		{
			// The query string wins; the session value is used only when the query has no
			// non-empty entry for the key.
			string dataSource = Request.QueryString[WebControlApplication.DataSourceSection];
			if (string.IsNullOrEmpty(dataSource))
			{
				dataSource = Session[WebControlApplication.DataSourceSection] as string;
			}

			return dataSource;
		}

		#endregion
	}
}
