/*
 * Page that builds a TreeView of project branches, tagged objects and their presentations for the
 * data source stored in session. On first load it reads that name and calls Connect, which checks
 * the session and the user before LoadProjectTree queries the application server level by level. A
 * SecurityException signs the user out. Other failures are added to the context and transferred to
 * the error page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ralvatix.SCADA.WebControl.Site.Code;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;

namespace Ralvatix.SCADA.WebControl.Site
{
	/// <summary>
	/// Отображает дерево проекта
	/// </summary>
	public class ProjectTree : System.Web.UI.Page
	{
		#region Reference controls

		protected HtmlForm ProjectTreeForm;
		protected TreeView ProjectTreeView;

		#endregion

		#region Event handlers

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
				try
				{
						// Convert.ToString gives an empty string when no data source was stored,
						// so nothing is loaded and the tree stays empty.
						string dataSourceName = System.Convert.ToString(Session[WebControlApplication.DataSourceSection]);
						if (!string.IsNullOrEmpty(dataSourceName))
						{
							Connect(dataSourceName);
						}
				}
				catch (SecurityException)
				{
					// Here the user is signed out rather than sent to the error page.
					// WebControlException is caught before the general handler, so it reaches
					// Error.aspx without being traced.
					LoginPage.Logout();
				}
				catch (WebControlException ex)
				{
					Context.AddError(ex);
					Server.Transfer("~/Error.aspx");
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.TraceError(ex.ToString());
					Context.AddError(ex);
					Server.Transfer("~/Error.aspx");
				}
			}
		}

		#endregion
		/// <summary>
		/// Each failed check transfers, or redirects and returns; so later lines
		/// run only when every check has passed.
		/// </summary>
		private void Connect(string projectName)
		{
			if (string.IsNullOrEmpty(projectName))
			{
				HttpContext.Current.AddError(
					new WebControlException(Strings.IncorrectDataSourceEntryFormat));
				Server.Transfer("~/Error.aspx");
			}

			if (Context.Session == null || string.IsNullOrEmpty(Context.Session.SessionID))
			{
				HttpContext.Current.AddError(
					new WebControlException(Strings.ThereIsNoUserSessionInformation));
				Server.Transfer("~/Error.aspx");
			}

			// RedirectToLoginPage does not end the response, so the explicit return is what keeps
			// the tree from loading.
			if (Context.User == null || Context.User.Identity == null)
			{
				FormsAuthentication.RedirectToLoginPage();
				return;
			}

			string sessionId = Context.Session.SessionID;
			string userName = Context.User.Identity.Name;

			// Загружаем дерево проекта
			LoadProjectTree(projectName, sessionId, userName);
		}
		private void LoadProjectTree(string projectName, string sessionId, string userName)
		{
			// Only Branch items become top-level nodes; the default case skips every other item
			// type.
			foreach (var item in WebControlApplication.ApplicationServer.ListProjectItems(userName, sessionId, projectName))
			{
				switch (item.ProjectItemType)
				{
					case WebProjectItemType.Branch:
						// Branch nodes only expand when clicked, and the empty NavigateUrl keeps
						// them from navigating.
						var projectBranchNode = new TreeNode(item.Name);
						projectBranchNode.ImageUrl = PresentationHandler.ProjectItemImageUrl;
						projectBranchNode.NavigateUrl = string.Empty;
						projectBranchNode.SelectAction = TreeNodeSelectAction.Expand;

						foreach (var element in WebControlApplication.ApplicationServer.ListProjectItemTreeNodes(userName, sessionId, projectName, item.Id, item.TreeId))
						{
							// Folder entries add no node. A non-folder element becomes an object
							// node only if it has at least one presentation.
							if (!element.IsFolder)
							{
								var presentations = WebControlApplication.ApplicationServer.ListPresentations(userName, sessionId, projectName, item.Id, item.TreeId, element.Id);
								if (presentations.Length > 0)
								{
									var taggedObjectNode = new TreeNode(element.Name);
									taggedObjectNode.ImageUrl = PresentationHandler.TaggedObjectImageUrl;
									taggedObjectNode.NavigateUrl = string.Empty;
									taggedObjectNode.SelectAction = TreeNodeSelectAction.Expand;

									foreach (var presentation in presentations)
									{
										// A presentation gets no node when Create returns null for
										// its type code.
										var presentationHandler = PresentationHandler.Create(presentation.TypeCode, presentation.Name, projectName, item.Id, item.TreeId, element.Id);
										if (presentationHandler != null)
										{
											var presentationNode = new TreeNode(presentation.Name);
											presentationNode.ImageUrl = presentationHandler.ImageUrl;
											presentationNode.NavigateUrl = presentationHandler.NavigateUrl;
											// The link opens in the frame or window named
											// "presentation".
											presentationNode.Target = "presentation";
											taggedObjectNode.ChildNodes.Add(presentationNode);
										}
									}

									// An object is dropped when none of its presentations produced
									// a handler. For example, three presentations that all return
									// null leave zero children, so the node is not added.
									if (taggedObjectNode.ChildNodes.Count > 0)
									{
										projectBranchNode.ChildNodes.Add(taggedObjectNode);
									}
								}
							}
						}

						// The branch is added even when no object qualified, so a branch can
						// appear with no children.
						ProjectTreeView.Nodes.Add(projectBranchNode);
						break;
					default:
						break;
				}
			}
		}
	}
}
