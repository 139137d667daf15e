/*
 * A login dialog that lists user names from an ILoginUser and enables OK only once both a name and
 * a password are entered. On OK it passes the credentials to ILoginUser.LoginUser and closes with
 * OK if no ProjectSecurityException is thrown. Every constructor builds the controls, sets up help
 * and then calls Initialize, which fills the list; the clientId overload runs after that and can
 * lock the selection to the client's current user. Derived forms can override GetUsers and the OK
 * and Cancel handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security.Design
{
	public class LoginUserForm : Form
	{
		#region Fields.

		private const string HelpTopicId = "ProjectUsersLoginWindow";
		/// <summary>
		/// Assigned only in the two-argument constructor. In the OK handler, true selects the
		/// loopback address instead of the local machine address.
		/// </summary>
		protected readonly bool m_isLocal = false;
        protected readonly ILoginUser m_login = null;

		private IContainer components = null;
		private PictureBox m_pbPicture;
		private Label label1;
		private Button m_btnOk;
		private Button m_btnCancel;
		private Label label2;
		private Button m_btnHelp;
		private Label label3;
		private Label label4;
		protected ComboBox m_cbLogin;
		protected TextBox m_tbPassword;
		private HelpProvider helpProvider1;

        #endregion

		#region Public methods and properties.
		public LoginUserForm(ILoginUser login, bool isLocal)
		{
			// Checked before any controls are built, so a null login throws straight away.
			Constraints.CheckNotNull(login, "login");
						
			//
			// Required for Windows Form Designer support.
			//
			InitializeComponent();

            Ralvatix.Tools.Utilities.HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
			
			// Must be stored before Initialize, because Initialize fills the list from m_login.
			this.m_login = login;
			this.m_isLocal = isLocal;

			this.Initialize();
		}
       
        public LoginUserForm(ILoginUser login, bool isLocal, Guid clientId) : this(login, isLocal)
        {
            this.m_ClientId = clientId;
            // The chained constructor has already filled the list here. If the client has a
            // current user, the combo box is disabled and set to that name, or to the first entry
            // when the name is not listed.
            IProjectUser user = login.GetCurrentUserPerClient(clientId);
            if(user != null)
            {
                m_cbLogin.Enabled = false;
                int index = m_cbLogin.Items.IndexOf(user.Name);
                m_cbLogin.SelectedIndex = index >= 0 ? index : 0;
            }
        }
        #endregion

        /// <summary>
        /// Stays Guid.Empty unless the clientId constructor sets it, and is passed to LoginUser
        /// either way.
        /// </summary>
        private Guid m_ClientId = default(Guid);

        #region Constructors.				
        public LoginUserForm()
		{
			//
			// Required for Windows Form Designer support.
			//
			InitializeComponent();

            Ralvatix.Tools.Utilities.HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
			
			this.Initialize();
		}
		#endregion

		#region Private methods.
		private void Initialize()
		{
			this.Icon = Ralvatix.Tools.Resources.LR.GetIcon("LoginUser.ico");
			// OK starts disabled, and the TextChanged handlers below decide when to enable it.
			this.m_btnOk.Enabled = false;
			if (!DesignMode)
			{
				this.m_cbLogin.Items.AddRange(GetUsers(m_login));				
			}
			this.m_cbLogin.TextChanged += NeedUpdateUI;
			this.m_tbPassword.TextChanged += NeedUpdateUI;			
		}

		/// <summary>
		/// Copies ProjectUsers into an array for Items.AddRange; a derived form can override this
		/// to supply a different list.
		/// </summary>
		protected virtual string[] GetUsers(ILoginUser login)
		{
            List<string> result = new List<string>();
			foreach(string s in login.ProjectUsers)
			{
				result.Add(s);
			}
            return result.ToArray();
        }
		
		private void UpdateUI()
		{
			// The combo box is a DropDownList, so its Text is either the selected name or empty.
			this.m_btnOk.Enabled = !string.IsNullOrEmpty(this.m_cbLogin.Text) && !string.IsNullOrEmpty(this.m_tbPassword.Text);
		}
		private void NeedUpdateUI(object sender, EventArgs e)
		{
			this.UpdateUI();
		}
		#endregion

		#region Event handlers.
		protected virtual void m_btnOk_Click(object sender, EventArgs e)
		{
			try
			{
				// The address is passed to LoginUser as the client address.
				string address = m_isLocal ? System.Net.IPAddress.Loopback.ToString() : LocalIpAddress.Get();

				// If no user comes back for the name, nothing happens and the form stays open.
				ProjectUser userToLogIn = (ProjectUser)m_login.GetUser(this.m_cbLogin.Text);
				if(userToLogIn != null)
				{
					// Active Directory users are sent the plain password; all other users are sent
					// SecurityHelper.HashPassword of it.
					bool isAdAuthentiaction = userToLogIn.AuthenticationType == AuthenticationType.ActiveDirectory;
					if(isAdAuthentiaction)
					{
						m_login.LoginUser(m_isLocal, address/*client address*/, m_ClientId, this.m_cbLogin.Text, this.m_tbPassword.Text);
					}
					else
					{
						m_login.LoginUser(m_isLocal, address/*client address*/, m_ClientId, this.m_cbLogin.Text,
                            SecurityHelper.HashPassword(this.m_tbPassword.Text.ToCharArray()));
					}
					// Reached only when LoginUser returns without throwing.
					DialogResult = DialogResult.OK;
					Close();
				}
			}
			catch (ProjectSecurityException ex)
			{
				// Clearing the password fires TextChanged, which disables OK again until a new
				// password is typed.
				m_tbPassword.Text = string.Empty;
				MessageBox.Show(ex.Message, Ralvatix.Tools.Resources.Strings.Error , MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		protected virtual void m_btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void m_btnHelp_Click(object sender, EventArgs e)
		{
			Ralvatix.Tools.Utilities.HelpUtilities.ShowTopic(this, HelpTopicId);
		}
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code.
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(LoginUserForm));
			this.m_pbPicture = new PictureBox();
			this.label1 = new Label();
			this.m_btnOk = new Button();
			this.m_btnCancel = new Button();
			this.label2 = new Label();
			this.m_btnHelp = new Button();
			this.label3 = new Label();
			this.label4 = new Label();
			this.m_cbLogin = new ComboBox();
			this.m_tbPassword = new TextBox();
			this.helpProvider1 = new HelpProvider();
			((ISupportInitialize)(this.m_pbPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// m_pbPicture
			// 
			resources.ApplyResources(this.m_pbPicture, "m_pbPicture");
			this.m_pbPicture.Name = "m_pbPicture";
			this.m_pbPicture.TabStop = false;
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_btnOk
			// 
			resources.ApplyResources(this.m_btnOk, "m_btnOk");
			this.m_btnOk.Name = "m_btnOk";
			this.m_btnOk.UseVisualStyleBackColor = true;
			this.m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.DialogResult = DialogResult.Cancel;
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			this.m_btnCancel.Click += new EventHandler(this.m_btnCancel_Click);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.BorderStyle = BorderStyle.Fixed3D;
			this.label2.Name = "label2";
			// 
			// m_btnHelp
			// 
			resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
			this.m_btnHelp.Name = "m_btnHelp";
			this.m_btnHelp.UseVisualStyleBackColor = true;
			this.m_btnHelp.Click += new EventHandler(this.m_btnHelp_Click);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// m_cbLogin
			// 
			resources.ApplyResources(this.m_cbLogin, "m_cbLogin");
			this.m_cbLogin.DropDownStyle = ComboBoxStyle.DropDownList;
			this.m_cbLogin.FormattingEnabled = true;
			this.m_cbLogin.Name = "m_cbLogin";
			// 
			// m_tbPassword
			// 
			resources.ApplyResources(this.m_tbPassword, "m_tbPassword");
			this.m_tbPassword.Name = "m_tbPassword";
			this.m_tbPassword.UseSystemPasswordChar = true;
			// 
			// LoginUserForm
			// 
			this.AcceptButton = this.m_btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.m_btnCancel;
			this.Controls.Add(this.m_tbPassword);
			this.Controls.Add(this.m_cbLogin);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.m_btnHelp);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_pbPicture);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.helpProvider1.SetHelpNavigator(this, ((HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LoginUserForm";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			((ISupportInitialize)(this.m_pbPicture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
