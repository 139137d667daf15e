/*
 * Mobile page that moves a user through three forms: login, data source selection and the
 * MnemoshemeList form. Logging in authenticates against the application server, sets a
 * non-persistent forms cookie and shows the selection form. Choosing a data source checks the
 * selection, session and user, then binds a list and stores it in session. Opening a row takes the
 * handler from that session list and transfers to the mobile diagram page, which reads it through
 * the public PresentationHandler property.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Ralvatix.SCADA.WebControl.Site.Code;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Site.App_GlobalResources;
using System.Web.UI;
using System.Web.UI.MobileControls;
using System.Web.UI.WebControls;
using System.Web.Security;
using System.Collections;

namespace Ralvatix.SCADA.WebControl.Site
{
	public class DataRateMobilePage : System.Web.UI.MobileControls.MobilePage
	{
		/// <summary>
		/// Set only in the item command handler just before Server.Transfer; the target page reads
		/// it in the same request. It is null on every other request.
		/// </summary>
		private PresentationHandler m_info = null;

		protected System.Web.UI.MobileControls.Form LoginForm;
		protected System.Web.UI.MobileControls.Label LoginFormTitleLabel;
		protected System.Web.UI.MobileControls.Label UserNameLabel;
		protected System.Web.UI.MobileControls.TextBox UserNameTextBox;
		protected System.Web.UI.MobileControls.Label PasswordLabel;
		protected System.Web.UI.MobileControls.TextBox PasswordTextBox;
		protected System.Web.UI.MobileControls.Command LogInCommand;
		protected System.Web.UI.MobileControls.Label LoginFormErrorLabel;
		protected System.Web.UI.MobileControls.Form ProjectSelectForm;
		protected System.Web.UI.MobileControls.Label MainMobileFormTitleLabel;
		protected System.Web.UI.MobileControls.Label ProjectList;
		protected System.Web.UI.MobileControls.SelectionList ProjectSelectionList;
		protected System.Web.UI.MobileControls.Command SelectProject;
		protected System.Web.UI.MobileControls.Label SelectProjectErrorLabel;
		protected System.Web.UI.MobileControls.Link Link1;
		protected System.Web.UI.MobileControls.Form MnemoshemeListForm;
		protected System.Web.UI.MobileControls.Label Label1;
		protected System.Web.UI.MobileControls.ObjectList MnemoshemeList;
		protected System.Web.UI.MobileControls.Label MnemoshemeListFormErrorLabel;
		
		protected void Page_Load(object sender, EventArgs e)
		{
		}

		protected void LogInCommand_Click(object sender, EventArgs e)
		{
			// On success the login form gives way to ProjectSelectForm; on failure the login form
			// stays active and shows the localized error.
			if (WebControlApplication.ApplicationServer.Authenticate("", Session.SessionID, UserNameTextBox.Text, Request.UserHostAddress, PasswordTextBox.Text))
			{
				// Authenticated
				LoginFormErrorLabel.Text = string.Empty;
				ActiveForm = ProjectSelectForm;
				ProjectSelectionList.Items.Clear();

				// The cookie is non-persistent, so the forms identity lasts only for the browser
				// session. It applies to later requests and does not change Context.User on this
				// one.
				FormsAuthentication.SetAuthCookie(UserNameTextBox.Text, false);
			}
			else
			{
				// Not authenticated
				LoginFormErrorLabel.Text = Strings.WrongLoginOrPassword;
			}
		}

		protected void SelectProject_Click(object sender, EventArgs e)
		{
			// The error checks below set the label of the list form and return, so the list is
			// built only when all of them pass.
			ActiveForm = MnemoshemeListForm;
			// Selection is null when nothing is picked; that case and an empty item text both stop
			// at the first error.
			var dataSourceName = ProjectSelectionList.Selection != null ? ProjectSelectionList.Selection.Text : null;
			if (string.IsNullOrEmpty(dataSourceName))
			{
				MnemoshemeListFormErrorLabel.Text = "Некорректный формат записи о источнике данных - сервере DataRate.";
				return;
			}

			if (Context.Session == null
					|| string.IsNullOrEmpty(Context.Session.SessionID))
			{
				MnemoshemeListFormErrorLabel.Text = "Нет сведений о сессии пользователя! Проверьте конфигурацию сайта.";
				return;
			}
			
			// This check depends on the forms cookie set at login, because Context.User is filled
			// from that cookie on later requests.
			if (Context.User == null
					|| Context.User.Identity == null
					|| string.IsNullOrEmpty(Context.User.Identity.Name))
			{
				MnemoshemeListFormErrorLabel.Text = "Нет сведений об авторизации пользователя!";
				return;
			}

			string projectName = Context.Session.SessionID;
			string userName = "user";
			Link1.Text = userName;
			IList<PresentationHandler> dataSource = new List<PresentationHandler>();

			// The same list instance is bound and stored in session, so a row index from the
			// ObjectList matches a position in the session list.
			MnemoshemeList.DataSource = dataSource;
			MnemoshemeList.DataBind();

			// The list goes into the user's session, so each user keeps their own list.
			Context.Session["MnemoshemeList"] = dataSource;
		}

		/// <summary>
		/// Looks up the clicked row by index in the session list; the index only matches while the
		/// session holds the same list that was bound.
		/// </summary>
		protected void MnemoshemeList_OnItemCommand(object sender, ObjectListCommandEventArgs e)
		{
			if (e.CommandName == "Open")
			{
				// The list is missing if the session expired or SelectProject_Click never ran in
				// this session, and the error label is shown instead.
				var dataSource = Context.Session != null ? Context.Session["MnemoshemeList"] as IList<PresentationHandler> : null;
				if (dataSource != null)
				{
					// e.ListItem.Index is the row's position in the bound list; for example, index
					// 2 picks the third handler.
					m_info = dataSource[e.ListItem.Index];
					
						// Server.Transfer ends processing of this page, and the target sees this
						// page as PreviousPage.
						Server.Transfer("~/Mobile/Mnemoscheme.aspx");
				}
				else
				{
					MnemoshemeListFormErrorLabel.Text = "Нет сведений о списке мнемосхем!";
				}
			}
		}

		/// <summary>
		/// Read by Mobile_Mnemoscheme through PreviousPage; it is null unless the page was reached
		/// through the transfer in the item command handler.
		/// </summary>
		public PresentationHandler PresentationHandler { get { return m_info; } }
		

		protected void MnemoshemeList_OnItemDataBind(object sender, ObjectListDataBindEventArgs e)
		{
			PresentationHandler dataItem = e.DataItem as PresentationHandler;
		}
	}
}
