/*
 * A dialog for setting a new password. When an existing password hash is supplied, the user must
 * type the old password, and its SHA-1 hash from StringUtilities must match that hash. The new
 * password is typed twice and must match. The constructor stores the hash and help command, builds
 * the controls, attaches context help, disables the old-password box when there is no hash, and
 * preloads the browsing-protect check box. The designer gives the OK button DialogResult.OK, so
 * OKButton_Click blocks closing by setting DialogResult to None. m_oldPasswordNoInput records
 * whether the old-password box has ever had focus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.UIBlocks
{
	public class InputNewPasswordDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components;
		private System.Windows.Forms.PictureBox m_pictureBox;
		private System.Windows.Forms.Label m_hintLabel;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Button m_helpButton;
		private System.Windows.Forms.Label m_passwordLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox m_oldPasswordTextBox;
		private System.Windows.Forms.TextBox m_newPasswordTextBox;
		private System.Windows.Forms.TextBox m_confirmPasswordTextBox;
		/// <summary>
		/// An empty string means no password is set yet; it must not be null, since its Length is
		/// read in the constructor and on OK.
		/// </summary>
		private readonly string m_oldPasswordHash;
		private readonly string m_helpCommand = "";
		/// <summary>
		/// Stays true until the old-password box first gets focus; until then its text is treated
		/// as a placeholder.
		/// </summary>
		private bool m_oldPasswordNoInput = true;
		private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.CheckBox m_viewProtectCheckBox;

		public InputNewPasswordDialog(
            string oldPasswordHash, bool isBrowsingProtect, string helpCommand)
		{
			this.m_oldPasswordHash = oldPasswordHash;
			m_helpCommand = helpCommand;
			InitializeComponent();

			Ralvatix.Tools.Utilities.HelpUtilities.InitHelpProvider(ref this.helpProvider1, this, m_helpCommand);

			// With no current password there is nothing to verify, so the box is disabled.
			if(m_oldPasswordHash.Length == 0)
				m_oldPasswordTextBox.Enabled = false;

            m_viewProtectCheckBox.Checked = isBrowsingProtect;
		}

		public string Password
		{
			get{ return m_newPasswordTextBox.Text; }
		}

        public bool IsBrowsingProtect
        {
            get { return m_viewProtectCheckBox.Checked; }
        }

		public string OldPassword
		{
			get
			{
				// Returns empty while the box has never been focused, even if it shows text.
				if(m_oldPasswordNoInput)
					return "";
				else
					return m_oldPasswordTextBox.Text;
			}
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

		private void InputNewPasswordDialog_Load(object sender, System.EventArgs e)
		{
			// The form may widen but cannot grow taller than its height at load time.
			this.MaximumSize = new Size(Int32.MaxValue, Size.Height);
		}

		private void OldPasswordTextBox_Enter(object sender, System.EventArgs e)
		{
			// Only the first entry clears the box; later entries keep what the user typed.
			if(m_oldPasswordNoInput)
				m_oldPasswordTextBox.Text = "";
			
			m_oldPasswordNoInput = false;
		}

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			// Check if the old password was correctly entered.
			if(m_oldPasswordHash.Length != 0) // if == 0, we just need to verify the new password input.
			{
				// Old password editbox must not be still 'default'
				if(m_oldPasswordNoInput)
				{
					MessageBox.Show(this,
						Ralvatix.Tools.Resources.Strings.Input_old_password,
						Ralvatix.Tools.Resources.Strings.Input_password,MessageBoxButtons.OK,MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1, Ralvatix.Tools.Utilities.UIUtilities.CreateMessageBoxOptions(sender));
					DialogResult = DialogResult.None;
					return;		
				}
				else // Old password entered; verify if it is valid.
				{
					// Compares the hash string exactly as ComputeSHA1Hash formats it with the
					// stored hash.
					if(!StringUtilities.ComputeSHA1Hash(m_oldPasswordTextBox.Text).Equals(m_oldPasswordHash))
					{
						MessageBox.Show(this,
							Ralvatix.Tools.Resources.Strings.Invalid_old_password,
							Ralvatix.Tools.Resources.Strings.Input_password,MessageBoxButtons.OK,MessageBoxIcon.Exclamation,
                            MessageBoxDefaultButton.Button1, Ralvatix.Tools.Utilities.UIUtilities.CreateMessageBoxOptions(sender));
						DialogResult = DialogResult.None;
						return;
					}
				}
			}
			
			// Compare new password and confirm password are same
			if(!m_newPasswordTextBox.Text.Equals(m_confirmPasswordTextBox.Text))
			{
				MessageBox.Show(this,
					Ralvatix.Tools.Resources.Strings.NotComfirm_password,
					Ralvatix.Tools.Resources.Strings.Input_password,MessageBoxButtons.OK,MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1, Ralvatix.Tools.Utilities.UIUtilities.CreateMessageBoxOptions(sender));
				DialogResult = DialogResult.None;
				return;		
			}

			// Blank password
			if(m_newPasswordTextBox.Text.Length == 0)
			{
				// A blank password is accepted only if the user answers Yes, which keeps the
				// button's OK result; No keeps the dialog open.
				if(MessageBox.Show(this,
					Ralvatix.Tools.Resources.Strings.Blank_password,
					Ralvatix.Tools.Resources.Strings.Input_password,MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1, Ralvatix.Tools.Utilities.UIUtilities.CreateMessageBoxOptions(sender)) ==  DialogResult.No)
					DialogResult = DialogResult.None;
			}
		}

		private void m_helpButton_Click(object sender, System.EventArgs e)
		{
			// Uses the same help command that was given to the help provider in the constructor.
			Ralvatix.Tools.Utilities.HelpUtilities.ShowTopic(this,m_helpCommand);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputNewPasswordDialog));
			this.m_pictureBox = new System.Windows.Forms.PictureBox();
			this.m_hintLabel = new System.Windows.Forms.Label();
			this.m_oldPasswordTextBox = new System.Windows.Forms.TextBox();
			this.m_passwordLabel = new System.Windows.Forms.Label();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_helpButton = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.m_newPasswordTextBox = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.m_confirmPasswordTextBox = new System.Windows.Forms.TextBox();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_viewProtectCheckBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// m_pictureBox
			// 
            resources.ApplyResources(this.m_pictureBox, "m_pictureBox");
			this.m_pictureBox.Name = "m_pictureBox";
            this.helpProvider1.SetShowHelp(this.m_pictureBox, ((bool)(resources.GetObject("m_pictureBox.ShowHelp"))));
			this.m_pictureBox.TabStop = false;
			// 
			// m_hintLabel
			// 
            resources.ApplyResources(this.m_hintLabel, "m_hintLabel");
			this.m_hintLabel.Name = "m_hintLabel";
            this.helpProvider1.SetShowHelp(this.m_hintLabel, ((bool)(resources.GetObject("m_hintLabel.ShowHelp"))));
			// 
			// m_oldPasswordTextBox
			// 
            resources.ApplyResources(this.m_oldPasswordTextBox, "m_oldPasswordTextBox");
			this.m_oldPasswordTextBox.Name = "m_oldPasswordTextBox";
            this.helpProvider1.SetShowHelp(this.m_oldPasswordTextBox, ((bool)(resources.GetObject("m_oldPasswordTextBox.ShowHelp"))));
			this.m_oldPasswordTextBox.Enter += new System.EventHandler(this.OldPasswordTextBox_Enter);
			// 
			// m_passwordLabel
			// 
            resources.ApplyResources(this.m_passwordLabel, "m_passwordLabel");
			this.m_passwordLabel.Name = "m_passwordLabel";
            this.helpProvider1.SetShowHelp(this.m_passwordLabel, ((bool)(resources.GetObject("m_passwordLabel.ShowHelp"))));
			// 
			// m_OKButton
			// 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
            this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
			this.m_OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// m_cancelButton
			// 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
            this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
			// 
			// m_helpButton
			// 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.m_helpButton.Name = "m_helpButton";
            this.helpProvider1.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
			this.m_helpButton.Click += new System.EventHandler(this.m_helpButton_Click);
			// 
			// label1
			// 
            resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
            this.helpProvider1.SetShowHelp(this.label1, ((bool)(resources.GetObject("label1.ShowHelp"))));
			// 
			// m_newPasswordTextBox
			// 
            resources.ApplyResources(this.m_newPasswordTextBox, "m_newPasswordTextBox");
			this.m_newPasswordTextBox.Name = "m_newPasswordTextBox";
            this.helpProvider1.SetShowHelp(this.m_newPasswordTextBox, ((bool)(resources.GetObject("m_newPasswordTextBox.ShowHelp"))));
			// 
			// label2
			// 
            resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
            this.helpProvider1.SetShowHelp(this.label2, ((bool)(resources.GetObject("label2.ShowHelp"))));
			// 
			// m_confirmPasswordTextBox
			// 
            resources.ApplyResources(this.m_confirmPasswordTextBox, "m_confirmPasswordTextBox");
			this.m_confirmPasswordTextBox.Name = "m_confirmPasswordTextBox";
            this.helpProvider1.SetShowHelp(this.m_confirmPasswordTextBox, ((bool)(resources.GetObject("m_confirmPasswordTextBox.ShowHelp"))));
			// 
            // m_viewProtectCheckBox
            // 
            resources.ApplyResources(this.m_viewProtectCheckBox, "m_viewProtectCheckBox");
            this.m_viewProtectCheckBox.Name = "m_viewProtectCheckBox";
            this.helpProvider1.SetShowHelp(this.m_viewProtectCheckBox, ((bool)(resources.GetObject("m_viewProtectCheckBox.ShowHelp"))));
            this.m_viewProtectCheckBox.UseVisualStyleBackColor = true;
            // 
			// InputNewPasswordDialog
			// 
            resources.ApplyResources(this, "$this");
			this.AcceptButton = this.m_OKButton;
			this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_viewProtectCheckBox);
            this.Controls.Add(this.label2);
			this.Controls.Add(this.m_confirmPasswordTextBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_newPasswordTextBox);
			this.Controls.Add(this.m_helpButton);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_passwordLabel);
			this.Controls.Add(this.m_oldPasswordTextBox);
			this.Controls.Add(this.m_hintLabel);
			this.Controls.Add(this.m_pictureBox);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputNewPasswordDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.InputNewPasswordDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


	}
}
