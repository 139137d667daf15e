/*
 * Collects a wildcard mask and whether it applies to the name or the full name. The OK and Cancel
 * buttons carry DialogResult values, and the caller reads Mask and IsSelectByName after the dialog
 * closes. Passing true to the constructor hides the choice and fixes it at full name.
 */
namespace Ralvatix.Tools.UIBlocks
{
	#region Using Directives

	using System;
	using System.Windows.Forms.VisualStyles;
	using System.ComponentModel;
	using System.Windows.Forms;

	using Ralvatix.Tools.Utilities;

	#endregion

	public class EnterWildCardDialog : System.Windows.Forms.Form
	{
		#region Constructor

		/// <summary>
		/// Offers both choices, with the name button checked as the designer sets it.
		/// </summary>
		public EnterWildCardDialog() : this( false )
		{
		}

		public EnterWildCardDialog( bool isAlwaysByFullName )
		{
			InitializeComponent();
			// Must follow InitializeComponent, which creates helpProvider1. It is passed by ref,
			// so this call may replace it.
			HelpUtilities.InitHelpProvider( ref helpProvider1, this, HelpTopicId );

			// Hides both radio buttons when the caller does not offer the name or full-name
			// choice.
			if( isAlwaysByFullName )
			{
				m_nameRadioButton.Visible = false;
				m_fullNameRadioButton.Visible = false;
				m_nameRadioButton.Checked = false;
				// With full name checked and both buttons hidden, the user cannot change the
				// choice, so IsSelectByName returns false.
				m_fullNameRadioButton.Checked = true;
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Returned as typed. It may be empty, and nothing here checks it.
		/// </summary>
		public string Mask
		{
			get { return m_maskTextBox.Text; }
		}

		/// <summary>
		/// The designer checks the name button, so this is true unless full name was chosen.
		/// </summary>
		public bool IsSelectByName
		{
			get { return m_nameRadioButton.Checked; }
		}

		#endregion

		#region Events

		private void OnHelpButton( object sender, EventArgs e )
		{
			HelpUtilities.ShowTopic( this, HelpTopicId);
		}

		#endregion

		#region Class Overloads

		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		#endregion

		#region Class Private Data
		/// <summary>
		/// Shared by the help provider set up in the constructor and by the help button, so both
		/// open the same topic.
		/// </summary>
		private const string HelpTopicId = "MaskSelectedTag";

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_OKButton;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Label m_maskLabel;
		private System.Windows.Forms.TextBox m_maskTextBox;
		private System.Windows.Forms.RadioButton m_nameRadioButton;
		private System.Windows.Forms.RadioButton m_fullNameRadioButton;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.Button m_helpButton;
		#endregion

		#region InitializeComponent

		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnterWildCardDialog));
			this.m_OKButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_maskLabel = new System.Windows.Forms.Label();
			this.m_maskTextBox = new System.Windows.Forms.TextBox();
			this.m_nameRadioButton = new System.Windows.Forms.RadioButton();
			this.m_fullNameRadioButton = new System.Windows.Forms.RadioButton();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.m_helpButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_OKButton
			// 
			this.m_OKButton.AccessibleDescription = null;
			this.m_OKButton.AccessibleName = null;
			resources.ApplyResources(this.m_OKButton, "m_OKButton");
			this.m_OKButton.BackgroundImage = null;
			this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OKButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_OKButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_OKButton, null);
			this.m_OKButton.Name = "m_OKButton";
			this.m_OKButton.UseVisualStyleBackColor = true;
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.AccessibleDescription = null;
			this.m_cancelButton.AccessibleName = null;
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.BackgroundImage = null;
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_cancelButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_cancelButton, null);
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_maskLabel
			// 
			this.m_maskLabel.AccessibleDescription = null;
			this.m_maskLabel.AccessibleName = null;
			resources.ApplyResources(this.m_maskLabel, "m_maskLabel");
			this.m_maskLabel.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_maskLabel, null);
			this.helpProvider1.SetHelpNavigator(this.m_maskLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_maskLabel.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_maskLabel, null);
			this.m_maskLabel.Name = "m_maskLabel";
			// 
			// m_maskTextBox
			// 
			this.m_maskTextBox.AccessibleDescription = null;
			this.m_maskTextBox.AccessibleName = null;
			resources.ApplyResources(this.m_maskTextBox, "m_maskTextBox");
			this.m_maskTextBox.BackgroundImage = null;
			this.m_maskTextBox.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_maskTextBox, null);
			this.helpProvider1.SetHelpNavigator(this.m_maskTextBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_maskTextBox.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_maskTextBox, null);
			this.m_maskTextBox.Name = "m_maskTextBox";
			// 
			// m_nameRadioButton
			// 
			this.m_nameRadioButton.AccessibleDescription = null;
			this.m_nameRadioButton.AccessibleName = null;
			resources.ApplyResources(this.m_nameRadioButton, "m_nameRadioButton");
			this.m_nameRadioButton.BackgroundImage = null;
			this.m_nameRadioButton.Checked = true;
			this.m_nameRadioButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_nameRadioButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_nameRadioButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_nameRadioButton.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_nameRadioButton, null);
			this.m_nameRadioButton.Name = "m_nameRadioButton";
			this.m_nameRadioButton.TabStop = true;
			this.m_nameRadioButton.UseVisualStyleBackColor = true;
			// 
			// m_fullNameRadioButton
			// 
			this.m_fullNameRadioButton.AccessibleDescription = null;
			this.m_fullNameRadioButton.AccessibleName = null;
			resources.ApplyResources(this.m_fullNameRadioButton, "m_fullNameRadioButton");
			this.m_fullNameRadioButton.BackgroundImage = null;
			this.m_fullNameRadioButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_fullNameRadioButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_fullNameRadioButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_fullNameRadioButton.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_fullNameRadioButton, null);
			this.m_fullNameRadioButton.Name = "m_fullNameRadioButton";
			this.m_fullNameRadioButton.UseVisualStyleBackColor = true;
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = null;
			// 
			// m_helpButton
			// 
			this.m_helpButton.AccessibleDescription = null;
			this.m_helpButton.AccessibleName = null;
			resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.m_helpButton.BackgroundImage = null;
			this.m_helpButton.Font = null;
			this.helpProvider1.SetHelpKeyword(this.m_helpButton, null);
			this.helpProvider1.SetHelpNavigator(this.m_helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this.m_helpButton, null);
			this.m_helpButton.Name = "m_helpButton";
			this.m_helpButton.UseVisualStyleBackColor = true;
			this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
			// 
			// EnterWildCardDialog
			// 
			this.AcceptButton = this.m_OKButton;
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackgroundImage = null;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_helpButton);
			this.Controls.Add(this.m_fullNameRadioButton);
			this.Controls.Add(this.m_nameRadioButton);
			this.Controls.Add(this.m_maskTextBox);
			this.Controls.Add(this.m_maskLabel);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_OKButton);
			this.Font = null;
			this.helpProvider1.SetHelpKeyword(this, null);
			this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
			this.helpProvider1.SetHelpString(this, null);
			this.MinimizeBox = false;
			this.Name = "EnterWildCardDialog";
			this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

	}	// class EnterWildCardDialog
}	// namespace Ralvatix.Tools.UIBlocks
