/*
 * Entry page that, on first load, copies the data source name from the query string into session,
 * where ProjectTree and CommandsPage read it. An empty or missing value leaves the session entry
 * unchanged.
 */
using System;
using Ralvatix.SCADA.WebControl.Site.Code;

namespace Ralvatix.SCADA.WebControl.Site
{
	public class WebControl : System.Web.UI.Page
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
				var dataSourceName = System.Convert.ToString(Request.QueryString[WebControlApplication.DataSourceSection]);
				if (!string.IsNullOrEmpty(dataSourceName))
				{
					Session[WebControlApplication.DataSourceSection] = dataSourceName;
				}
			}
		}
	}
}
