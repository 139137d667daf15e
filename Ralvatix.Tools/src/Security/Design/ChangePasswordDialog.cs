/*
 * Modal form that takes a new password and its confirmation, plus the current password when one
 * exists, and checks that current password against a stored hash. The caller passes the stored
 * hash (empty when there is none) and a help command, and reads Password and OldPassword after
 * ShowDialog returns OK. OKButton_Click does all validation and keeps the form open on any failure
 * by setting DialogResult back to None, because the OK button itself carries DialogResult.OK.
 * m_oldPasswordNoInput ties together the Enter handler, the OldPassword getter and the validation,
 * so the old-password box counts as empty until it first gets focus.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security.Design
{
    public class ChangePasswordDialog : System.Windows.Forms.Form
    {
        private System.ComponentModel.Container components = null;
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
        /// Stored hash of the current password. It must not be null, and an empty array means no
        /// password is set yet.
        /// </summary>
        private readonly byte[] m_oldPasswordHash = null;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private readonly string m_helpCommand = string.Empty;

        /// <summary>
        /// Stays true until the old-password box first gets focus, so whatever text the box starts
        /// with is never taken as typed input.
        /// </summary>
        private bool m_oldPasswordNoInput = true;

        public ChangePasswordDialog(byte[] oldPasswordHash, string helpCommand)
        {
            m_oldPasswordHash = oldPasswordHash;
            m_helpCommand = helpCommand;
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, m_helpCommand);

            //no old password
            if (m_oldPasswordHash.Length == 0)
            {
                // With no current password there is nothing to verify, so OKButton_Click skips the
                // old-password checks as well.
                m_oldPasswordTextBox.Enabled = false;
            }
        }
        /// <summary>
        /// Gets password
        /// </summary>
        public string Password
        {
            get
            {
                // Returns the box text as typed. It only matches the confirmation when the dialog
                // closed through a successful OK.
                return m_newPasswordTextBox.Text;
            }
        }
        /// <summary>
        /// Gets old password.
        /// </summary>
        public string OldPassword
        {
            get
            {
                // Returns an empty string until the user has entered the box, even if it shows
                // text.
                if (m_oldPasswordNoInput)
                {
                    return "";
                }
                else
                {
                    return m_oldPasswordTextBox.Text;
                }
            }
        }
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        private void InputNewPasswordDialog_Load(object sender, System.EventArgs e)
        {
            //fix minimum size and maximum size
            MaximumSize = new System.Drawing.Size(int.MaxValue, this.Size.Height);

        }

        private void OldPasswordTextBox_Enter(object sender, System.EventArgs e)
        {
            if (m_oldPasswordNoInput)
            {
                // Clears only on the first entry, so text typed earlier survives when focus
                // returns to the box.
                m_oldPasswordTextBox.Text = string.Empty;
            }
            m_oldPasswordNoInput = false;
        }

        private void OKButton_Click(object sender, System.EventArgs e)
        {
            //old password exist
            if (m_oldPasswordHash.Length != 0)
            {
                if (m_oldPasswordNoInput)
                {
                    // Setting DialogResult to None below cancels the close that the OK button's
                    // own DialogResult would otherwise cause.
                    MessageBox.Show(this, Strings.Input_old_password, Strings.Input_password,
                        MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(sender));
                    this.DialogResult = DialogResult.None;
                    return;
                }
                else
                {
                    // The typed text is hashed the same way and compared byte by byte with
                    // SequenceEqual. A one-byte difference rejects the old password.
                    byte[] oldPasswordHash = SecurityHelper.HashPassword(m_oldPasswordTextBox.Text.ToCharArray());
                    if (!oldPasswordHash.SequenceEqual(m_oldPasswordHash))
                    {
                        MessageBox.Show(this, Strings.Invalid_old_password, Strings.Input_password,
                            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(sender));
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                }
            }
            // Runs before the blank check, so two empty boxes count as matching and go on to the
            // blank-password prompt.
            if (!(m_newPasswordTextBox.Text.Equals(m_confirmPasswordTextBox.Text)))
            {
                MessageBox.Show(this, Strings.NotComfirm_password, Strings.Input_password,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(sender));
                this.DialogResult = DialogResult.None;
                return;
            }
            if (m_newPasswordTextBox.Text.Length == 0)
            {
                // "Yes" leaves DialogResult as OK and closes with an empty password. "No" keeps
                // the dialog open.
                DialogResult dr = MessageBox.Show(this, Strings.Blank_password, Strings.Input_password,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(sender));
                if (dr == DialogResult.No)
                {
                    this.DialogResult = DialogResult.None;
                }
            }
        }

        private void m_helpButton_Click(object sender, System.EventArgs e)
        {
            HelpUtilities.ShowTopic(this, m_helpCommand);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangePasswordDialog));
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
            // InputNewPasswordDialog
            // 
            this.AcceptButton = this.m_OKButton;
            resources.ApplyResources(this, "$this");
            this.CancelButton = this.m_cancelButton;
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
