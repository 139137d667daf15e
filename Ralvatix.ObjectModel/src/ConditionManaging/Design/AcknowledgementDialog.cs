/*
 * Shows a fixed-size dialog that asks for the acknowledging user and a comment. The constructor
 * fills the user box: in a protected project with logged-in users, it becomes a pick-only list of
 * them; otherwise it holds just the given name and is disabled. Every user or comment change
 * reruns the OK check, and the caller reads the result through UserName and Comment.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging.Design
{
    /// <summary>
    /// Asks who acknowledges the alarms and with what comment: in a protected project the operator
    /// picks one of the logged-in users, otherwise the given name stands; the comment is required
    /// when the acknowledgement asks for one.
    /// </summary>
    public class AcknowledgementDialog : Form
    {
        private readonly bool m_needComment;

        public AcknowledgementDialog(ILoginUser loginService, string userName, bool needComment)
        {
            Constraints.CheckNotNull(loginService, "loginService");

            InitializeComponent();
            // Must be set before the selection below, because selecting an item raises
            // SelectedIndexChanged, and UpdateOkButton then reads this flag.
            m_needComment = needComment;
            if (loginService.IsProtected && loginService.LoginUsers.Length > 0)
            {
                m_userName.Items.AddRange(loginService.LoginUsers);
                m_userName.DropDownStyle = ComboBoxStyle.DropDownList;
                // With users "a" and "b" and a userName of "c", "c" is not found, so "a" is
                // preselected.
                m_userName.SelectedItem = Array.IndexOf(loginService.LoginUsers, userName) >= 0 ? userName : loginService.LoginUsers[0];
            }
            else
            {
                m_userName.Items.Add(userName);
                m_userName.SelectedIndex = 0;
                m_userName.Enabled = false;
            }
            UpdateOkButton();
        }

        /// <summary>
        /// The user who acknowledges.
        /// </summary>
        public string UserName
        {
            get { return (string)m_userName.SelectedItem; }
        }

        /// <summary>
        /// The acknowledgement comment; empty when none was typed.
        /// </summary>
        public string Comment
        {
            get { return m_comment.Text; }
        }

        private void UpdateOkButton()
        {
            // The trim means a comment of only spaces counts as empty, so OK stays disabled when a
            // comment is required.
            m_okButton.Enabled = m_userName.SelectedItem != null && (!m_needComment || m_comment.Text.Trim().Length > 0);
        }

        private void OnChanged(object sender, EventArgs e)
        {
            UpdateOkButton();
        }

        private void InitializeComponent()
        {
            this.m_userLabel = new System.Windows.Forms.Label();
            this.m_userName = new System.Windows.Forms.ComboBox();
            this.m_commentLabel = new System.Windows.Forms.Label();
            this.m_comment = new System.Windows.Forms.TextBox();
            this.m_okButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_userLabel
            // 
            this.m_userLabel.AutoSize = true;
            this.m_userLabel.Location = new System.Drawing.Point(12, 15);
            this.m_userLabel.Name = "m_userLabel";
            this.m_userLabel.Text = "User:";
            // 
            // m_userName
            // 
            this.m_userName.Location = new System.Drawing.Point(90, 12);
            this.m_userName.Name = "m_userName";
            this.m_userName.Size = new System.Drawing.Size(232, 21);
            this.m_userName.SelectedIndexChanged += new System.EventHandler(this.OnChanged);
            // 
            // m_commentLabel
            // 
            this.m_commentLabel.AutoSize = true;
            this.m_commentLabel.Location = new System.Drawing.Point(12, 45);
            this.m_commentLabel.Name = "m_commentLabel";
            this.m_commentLabel.Text = "Comment:";
            // 
            // m_comment
            // 
            this.m_comment.Location = new System.Drawing.Point(12, 63);
            this.m_comment.Multiline = true;
            this.m_comment.Name = "m_comment";
            this.m_comment.Size = new System.Drawing.Size(310, 60);
            this.m_comment.TextChanged += new System.EventHandler(this.OnChanged);
            // 
            // m_okButton
            // 
            this.m_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_okButton.Location = new System.Drawing.Point(166, 133);
            this.m_okButton.Name = "m_okButton";
            this.m_okButton.Size = new System.Drawing.Size(75, 23);
            this.m_okButton.Text = "OK";
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Location = new System.Drawing.Point(247, 133);
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Size = new System.Drawing.Size(75, 23);
            this.m_cancelButton.Text = "Cancel";
            // 
            // AcknowledgementDialog
            // 
            this.AcceptButton = this.m_okButton;
            this.CancelButton = this.m_cancelButton;
            this.ClientSize = new System.Drawing.Size(334, 168);
            this.Controls.Add(this.m_userLabel);
            this.Controls.Add(this.m_userName);
            this.Controls.Add(this.m_commentLabel);
            this.Controls.Add(this.m_comment);
            this.Controls.Add(this.m_okButton);
            this.Controls.Add(this.m_cancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AcknowledgementDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Acknowledgement";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label m_userLabel;
        private System.Windows.Forms.ComboBox m_userName;
        private System.Windows.Forms.Label m_commentLabel;
        private System.Windows.Forms.TextBox m_comment;
        private System.Windows.Forms.Button m_okButton;
        private System.Windows.Forms.Button m_cancelButton;
    }
}
