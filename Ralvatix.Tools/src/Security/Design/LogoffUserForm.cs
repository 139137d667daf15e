/*
 * Shows the users from the given login object in a drop-down list and, on OK, asks that object to
 * log off the chosen user, passing along the local flag and client id given to the constructor.
 * Cancel closes the dialog without calling it.
 */
using System;
using System.Windows.Forms;

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.Tools.Security.Design
{
	public partial class LogoffUserForm : Form
	{
		private const string HelpTopicId = "ProjectUsersLogoffWindow";

		private readonly bool m_isLocal;
		private readonly ILoginUser m_login;
		private string _logoffUser;
		private Guid _clientId;

		public LogoffUserForm(ILoginUser login, bool isLocal, Guid clientId)
		{
			Constraints.CheckNotNull(login, "login");
			InitializeComponent();
			HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
			m_login = login;
			m_isLocal = isLocal;
			_clientId = clientId;
			Initialize();
		}

		private void m_btnHelp_Click(object sender, EventArgs e)
		{
			HelpUtilities.ShowTopic(this, HelpTopicId);
		}

		private void m_btnOk_Click(object sender, EventArgs e)
		{
			// The cast needs the entries added from LoginUsers to be strings.
			_logoffUser = (string)m_cbLogin.SelectedItem;
			m_login.LogoffUser(m_isLocal, _logoffUser, _clientId);
			DialogResult = DialogResult.OK;
			Close();
		}

		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void Initialize()
		{
			Icon = LR.GetIcon("LogoffUser.ico");
			// The entries come straight from LoginUsers, and the first one is preselected so that
			// pressing OK right away acts on a user.
			m_cbLogin.Items.AddRange(m_login.LoginUsers);
			if (m_cbLogin.Items.Count > 0)
			{
				m_cbLogin.SelectedIndex = 0;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
