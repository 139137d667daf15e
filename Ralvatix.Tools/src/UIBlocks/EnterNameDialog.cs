/*
 * A modal dialog that asks for a name, prefilled with the value passed in, and closes with OK only
 * once the name is non-empty and an optional caller-supplied handler accepts it. The constructor
 * stores the name and handler, builds the controls, then shows the help button only for a
 * non-empty help topic. The OK button has no DialogResult of its own, so OKButton_Click sets OK on
 * success or None to keep the form open. The same help topic is exposed through IHelpAvailable,
 * and the help button routes through ShowHelp.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace Ralvatix.Tools.UIBlocks
{
	public class EnterNameDialog : System.Windows.Forms.Form, IHelpAvailable 
	{
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.TextBox m_nameTextBox;
		private System.Windows.Forms.Label m_nameLabel;
		private readonly string m_name;
		private readonly ValidateNameHandler m_validatingHandler;
		private System.Windows.Forms.Button m_helpButton;

		/// <summary>
		/// Passes an empty help topic, so the help button stays hidden and IsHelpAvailable returns
		/// false.
		/// </summary>
		public EnterNameDialog(string name, ValidateNameHandler validatingHandler) : this(name, validatingHandler,""){}

		private string  m_helpTopic = "";
		public EnterNameDialog(string name, ValidateNameHandler validatingHandler,string helpTopic) 
		{
			m_name = name;
			m_validatingHandler = validatingHandler;

			InitializeComponent();

			// A null or empty topic leaves m_helpTopic at its empty initial value.
			if(helpTopic != null && helpTopic.Length != 0)
			{
				m_helpTopic = helpTopic;
				m_helpButton.Visible = true;
			}
			else
				m_helpButton.Visible = false;

			// Must follow InitializeComponent, because the text box does not exist before it.
			m_nameTextBox.Text = m_name;
		}

		public string EnteredName
		{
			get{ return m_nameTextBox.Text; }
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterNameDialog));
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_nameTextBox = new System.Windows.Forms.TextBox();
			this.m_nameLabel = new System.Windows.Forms.Label();
			this.m_helpButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_OKButton
			// 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// m_cancelButton
			// 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			// 
			// m_nameTextBox
			// 
            resources.ApplyResources(this.m_nameTextBox, "m_nameTextBox");
			this.m_nameTextBox.Name = "m_nameTextBox";
			// 
			// m_nameLabel
			// 
            resources.ApplyResources(this.m_nameLabel, "m_nameLabel");
			this.m_nameLabel.Name = "m_nameLabel";
			// 
			// m_helpButton
			// 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.m_helpButton.Name = "m_helpButton";
			this.m_helpButton.Click += new System.EventHandler(this.m_helpButton_Click);
			// 
			// EnterNameDialog
			// 
            resources.ApplyResources(this, "$this");
			this.AcceptButton = this.m_OKButton;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_helpButton);
			this.Controls.Add(this.m_nameLabel);
			this.Controls.Add(this.m_nameTextBox);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_OKButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EnterNameDialog";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.EnterNameDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Private Event Handler

		#region Load event

		private void EnterNameDialog_Load(object sender, System.EventArgs e)
		{
			// The form may widen freely but cannot grow taller than its height at load time.
			this.MaximumSize = new Size(Int32.MaxValue, Size.Height);
		}

		#endregion Load event

		#region Click event

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			// Validate the data entered.
            if (EnteredName.Length == 0)
            {
                MessageBox.Show(Resources.Strings.Name_not_entered, Resources.Strings.Warning,
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,
                    Utilities.UIUtilities.CreateMessageBoxOptions(sender));
                // DialogResult.None keeps the modal form open after the click.
                this.DialogResult = DialogResult.None;
                return;
            }

			// Call the validation handler if it was supplied.
			if(	m_validatingHandler != null )
				if( !m_validatingHandler( EnteredName, Tag ) )
				{
					this.DialogResult = DialogResult.None;
					return;
				}

			// OK.
			this.DialogResult = DialogResult.OK;
		}


		#endregion Click event

        #endregion Private Event Handler

        #region ValidateNameHandler
        /// <summary>
        /// Return true to accept the name and let the dialog close with OK.
        /// </summary>
        public delegate bool ValidateNameHandler(string name, object tag);
		#endregion

		#region IHelpAvailable Members

		public string HelpTopic
		{
			get
			{
				return m_helpTopic;
			}
			// Changing the topic later does not change the help button's visibility, which the
			// constructor fixed.
			set
			{
				m_helpTopic = value;
			}
		}

		public bool IsHelpAvailable
		{
			get
			{
                if (string.IsNullOrEmpty(m_helpTopic))
                    return false;
                else
                    return true;
			}
		}

		public void ShowHelp()
		{
			Utilities.HelpUtilities.ShowTopic(this, m_helpTopic);
		}

		#endregion

		private void m_helpButton_Click(object sender, System.EventArgs e)
		{
			ShowHelp();
		}
	}
}
