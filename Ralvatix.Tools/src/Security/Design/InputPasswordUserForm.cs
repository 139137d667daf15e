/*
 * Asks for the password of a user chosen in advance and records whether the password was accepted.
 * The constructor locks the user box on the client's current user. The OK handler hashes the typed
 * password, checks it and closes the dialog, or shows a warning if the check throws.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Collections.Generic;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Security.Design
{
	/// <summary>
	/// Summary description for InputPasswordUserForm.
	/// </summary>
	public class InputPasswordUserForm : LoginUserForm
	{
        public InputPasswordUserForm(ILoginUser login, Guid clientId, bool isLocal)
			:base(login, isLocal, clientId)
        {
			m_cbLogin.Enabled = false;
			IProjectUser pU = login.GetCurrentUserPerClient(clientId);
			if (pU != null)
			{
				int index=m_cbLogin.Items.IndexOf(pU.Name);
				// Falls back to the first entry when the current user's name is missing from the
				// list.
				m_cbLogin.SelectedIndex = index>=0? index: 0;
			}
		}

		/// <summary>
		/// False by default and set only in the OK handler.
		/// </summary>
		public bool IsPassOk {get; private set;}

        protected override void m_btnOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Local sessions check against the loopback address, others against this machine's
                // address.
                string ipAdress = m_isLocal ? IPAddress.Loopback.ToString() : LocalIpAddress.Get();
                IsPassOk = m_login.CheckPassword(m_isLocal, ipAdress, m_cbLogin.Text, 
								SecurityHelper.HashPassword(m_tbPassword.Text.ToCharArray()));
				
                // The dialog closes with OK even when the password is rejected, so callers must
                // read IsPassOk.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (ProjectSecurityException ex)
            {
                // The form stays open with the password cleared, so the user can try again.
                m_tbPassword.Text = string.Empty;
                MessageBox.Show(ex.Message, Strings.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

		protected override string[] GetUsers(ILoginUser login)
		{
            List<string> users = new List<string>(login.LoginUsers);
			return users.ToArray();
		}


		#region Components

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		#endregion
	}
}
