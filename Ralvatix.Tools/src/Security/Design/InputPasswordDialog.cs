/*
 * A modal password prompt. The constructor can hide the confirmation box and its label and can
 * replace the prompt text, and the OK button checks the input before closing with DialogResult.OK.
 * Callers read Password after ShowDialog returns OK. Cancel works through the button's
 * DialogResult and the form's CancelButton, both set in InitializeComponent. The Help button and
 * the help provider share one topic id.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Security.Design
{
	public class InputPasswordDialog : Form
	{
		private const string HelpTopicId = "InputPasswordWindow";

		private IContainer components = null;
		private TextBox m_tbPassword;
		private Label label4;
		private Label label2;
		private Button m_btnCancel;
		private Button m_btnOk;
		private Label label1;
		private PictureBox m_pbPicture;
		private TextBox m_tbConfirmPassword;
		private Label label3;
		private Button m_btnHelp;
		private HelpProvider helpProvider1;

		#region Constructors.
		public InputPasswordDialog()
			: this(true)
		{

		}

		public InputPasswordDialog(bool showConfirmation)
			: this(showConfirmation, string.Empty)
		{
			
		}

		/// <summary>
		/// Read by the OK handler: when false, the two boxes are not compared at all.
		/// </summary>
		private bool m_showConfirmation = true;

		public InputPasswordDialog(bool showConfirmation, string message)
		{
			//
			// Required for Windows Form Designer support.
			//
			InitializeComponent();

            // Must run after InitializeComponent, because helpProvider1 is created there.
            Ralvatix.Tools.Utilities.HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

			m_showConfirmation = showConfirmation;
			m_tbConfirmPassword.Visible = m_showConfirmation;
			label3.Visible = m_showConfirmation;

			// A null or empty message keeps the label text loaded from resources.
			if (!string.IsNullOrEmpty(message))
			{
				label1.Text = message;
			}

			
		}
		#endregion

		#region Public methods and properties.
		public string Password
		{
			// Returns the typed text even after Cancel, so check the dialog result first.
			get { return m_tbPassword.Text; }
		}		
		#endregion

		#region Event handlers.
		private void m_btnOk_Click(object sender, EventArgs e)
		{
			string message = string.Empty;
			// Checks run in order: an empty password is reported before a mismatch, and a mismatch
			// counts only while confirmation is shown. For example, "abc" against an empty
			// confirmation passes when the box is hidden.
			if(string.IsNullOrEmpty(this.m_tbPassword.Text))
			{
				message = Resources.Strings.PasswordCannotBeEmpty;
			}
			else if(this.m_tbPassword.Text != this.m_tbConfirmPassword.Text && m_showConfirmation)
			{
                message = Resources.Strings.PasswordConfirmError;
			}

			// On a warning, DialogResult stays unset and the form stays open so the user can try
			// again.
			if(!string.IsNullOrEmpty(message))
			{
                MessageBox.Show(message, Resources.Strings.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			} 

			DialogResult = DialogResult.OK;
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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(InputPasswordDialog));
			this.m_tbPassword = new TextBox();
			this.label4 = new Label();
			this.label2 = new Label();
			this.m_btnCancel = new Button();
			this.m_btnOk = new Button();
			this.label1 = new Label();
			this.m_pbPicture = new PictureBox();
			this.m_tbConfirmPassword = new TextBox();
			this.label3 = new Label();
			this.m_btnHelp = new Button();
			this.helpProvider1 = new HelpProvider();
			((ISupportInitialize)(this.m_pbPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// m_tbPassword
			// 
			resources.ApplyResources(this.m_tbPassword, "m_tbPassword");
			this.m_tbPassword.Name = "m_tbPassword";
			this.m_tbPassword.UseSystemPasswordChar = true;
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.BorderStyle = BorderStyle.Fixed3D;
			this.label2.Name = "label2";
			// 
			// m_btnCancel
			// 
			resources.ApplyResources(this.m_btnCancel, "m_btnCancel");
			this.m_btnCancel.DialogResult = DialogResult.Cancel;
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_btnOk
			// 
			resources.ApplyResources(this.m_btnOk, "m_btnOk");
			this.m_btnOk.Name = "m_btnOk";
			this.m_btnOk.UseVisualStyleBackColor = true;
			this.m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// m_pbPicture
			// 
			resources.ApplyResources(this.m_pbPicture, "m_pbPicture");
			this.m_pbPicture.Name = "m_pbPicture";
			this.m_pbPicture.TabStop = false;
			// 
			// m_tbConfirmPassword
			// 
			resources.ApplyResources(this.m_tbConfirmPassword, "m_tbConfirmPassword");
			this.m_tbConfirmPassword.Name = "m_tbConfirmPassword";
			this.m_tbConfirmPassword.UseSystemPasswordChar = true;
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// m_btnHelp
			// 
			resources.ApplyResources(this.m_btnHelp, "m_btnHelp");
			this.m_btnHelp.Name = "m_btnHelp";
			this.m_btnHelp.UseVisualStyleBackColor = true;
			this.m_btnHelp.Click += new EventHandler(this.m_btnHelp_Click);
			// 
			// InputPasswordDialog
			// 
			this.AcceptButton = this.m_btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.m_btnCancel;
			this.Controls.Add(this.m_btnHelp);
			this.Controls.Add(this.m_tbConfirmPassword);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.m_tbPassword);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.m_pbPicture);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.helpProvider1.SetHelpNavigator(this, ((HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InputPasswordDialog";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			((ISupportInitialize)(this.m_pbPicture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
