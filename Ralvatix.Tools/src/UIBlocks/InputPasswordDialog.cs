/*
 * A dialog that asks for one password and, when a stored hash is given, closes with OK only if the
 * SHA-1 hash of the typed text matches that hash. The constructor stores the hash and help
 * command, builds the controls and attaches context help. Caption replaces the hint text. The
 * designer gives the OK button DialogResult.OK, so OKButton_Click blocks closing by setting
 * DialogResult to None. An empty stored hash skips verification, and a blank entry then needs the
 * user's confirmation.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks
{
	public class InputPasswordDialog : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components;
		private System.Windows.Forms.PictureBox m_pictureBox;
		private System.Windows.Forms.Label m_hintLabel;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Button m_helpButton;
		private System.Windows.Forms.TextBox m_newPasswordTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.HelpProvider helpProvider1;
		/// <summary>
		/// An empty string turns off verification; it must not be null, since its Length is read on
		/// OK.
		/// </summary>
		private readonly string m_passwordHash;
		private readonly string m_helpCommand = "";

		public InputPasswordDialog(string oldPasswordHash, string helpCommand)
		{
			this.m_passwordHash = oldPasswordHash;
			m_helpCommand = helpCommand;
			InitializeComponent();

            Ralvatix.Tools.Utilities.HelpUtilities.InitHelpProvider(ref this.helpProvider1, this, m_helpCommand);

		}

		public string Caption
		{
			get{ return m_hintLabel.Text; }
			// A null caption is shown as empty text.
			set{ m_hintLabel.Text = value == null ? string.Empty : value; }
		}

		public string Password
		{
			get{ return m_newPasswordTextBox.Text; }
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

		private void InputPasswordDialog_Load(object sender, System.EventArgs e)
		{
			this.MaximumSize = new Size(Int32.MaxValue, Size.Height);
		}

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			// if password.Length == 0, we just need to verify the new password input.
			if(m_passwordHash.Length != 0) 
			{
				// verify if it is valid.
				if(!StringUtilities.ComputeSHA1Hash( Password ).Equals(m_passwordHash))
				{
					MessageBox.Show(this,
						Ralvatix.Tools.Resources.Strings.Invalid_password,
						Ralvatix.Tools.Resources.Strings.Input_password,MessageBoxButtons.OK,MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1, Ralvatix.Tools.Utilities.UIUtilities.CreateMessageBoxOptions(sender));
					// None cancels the close that the OK button's DialogResult would otherwise
					// cause.
					DialogResult = DialogResult.None;
					return;
				}
			}
			
			// Blank password
			if(m_newPasswordTextBox.Text.Length == 0)
			{
				// Answering Yes keeps the OK result and closes; No keeps the dialog open.
				if(MessageBox.Show(this,
					Ralvatix.Tools.Resources.Strings.Blank_password,
					Ralvatix.Tools.Resources.Strings.Input_password,MessageBoxButtons.YesNo,MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1, Ralvatix.Tools.Utilities.UIUtilities.CreateMessageBoxOptions(sender)) ==  DialogResult.No)
					DialogResult = DialogResult.None;
			}

		}

		private void m_helpButton_Click(object sender, System.EventArgs e)
		{
			HelpUtilities.ShowTopic(this,m_helpCommand);
		}


		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputPasswordDialog));
			this.m_pictureBox = new System.Windows.Forms.PictureBox();
			this.m_hintLabel = new System.Windows.Forms.Label();
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_helpButton = new System.Windows.Forms.Button();
			this.m_newPasswordTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// m_pictureBox
			// 
            resources.ApplyResources(this.m_pictureBox, "m_pictureBox");
			this.m_pictureBox.Name = "m_pictureBox";
			this.m_pictureBox.TabStop = false;
			// 
			// m_hintLabel
			// 
            resources.ApplyResources(this.m_hintLabel, "m_hintLabel");
			this.m_hintLabel.Name = "m_hintLabel";
			// 
			// m_OKButton
			// 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// m_cancelButton
			// 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			// 
			// m_helpButton
			// 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.m_helpButton.Name = "m_helpButton";
			this.m_helpButton.Click += new System.EventHandler(this.m_helpButton_Click);
			// 
			// m_newPasswordTextBox
			// 
            resources.ApplyResources(this.m_newPasswordTextBox, "m_newPasswordTextBox");
			this.m_newPasswordTextBox.Name = "m_newPasswordTextBox";
			// 
			// label1
			// 
            resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// InputPasswordDialog
			// 
            resources.ApplyResources(this, "$this");
			this.AcceptButton = this.m_OKButton;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_newPasswordTextBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_helpButton);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_OKButton);
			this.Controls.Add(this.m_hintLabel);
			this.Controls.Add(this.m_pictureBox);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputPasswordDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Load += new System.EventHandler(this.InputPasswordDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_pictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		
	}
}
