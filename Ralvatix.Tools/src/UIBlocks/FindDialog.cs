/*
 * A find dialog that collects search text, whole-word and match-case choices and a
 * start-or-continue mode for its caller. Find and Find Next both carry DialogResult.OK, so either
 * one closes the dialog. Before it closes, the button's Click handler copies the check box states
 * and sets the mode, so the properties hold the user's choices once ShowDialog returns. Cancel
 * closes with DialogResult.Cancel and leaves the earlier values as they were. Enter acts as Find
 * Next.
 */
namespace Ralvatix.Tools.UIBlocks
{
	#region Using Directives

	using System;
	using System.Resources;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;
	using System.ComponentModel;

	using Ralvatix.Tools.Utilities;

	#endregion

	public class FindDialog : Form
	{
		#region Constructor

		public FindDialog()
		{
			InitializeComponent();
			// Runs after InitializeComponent because helpProvider1 is only created there.
			HelpUtilities.InitHelpProvider( ref helpProvider1, this, HelpTopicId );
		}
		#endregion

		#region Properties

		public string FindText
		{
			get { return m_textBox.Text; }
			set { m_textBox.Text = value; }
		}

		/// <summary>
		/// Updated only by a Find or Find Next click; it is false until the first such click, and
		/// Cancel keeps the previous value.
		/// </summary>
		public bool IsWholeWord
		{
			get { return m_isWholeWord; }
		}

		public bool IsMatchCase
		{
			get { return m_isMatchCase; }
		}

		/// <summary>
		/// Defaults to Start, the enum's zero value, until a button is clicked.
		/// </summary>
		public FindDialog.FindMode Mode
		{
			get
			{
				return m_mode;
			}
		}

		#endregion

		#region Events

		private void OnFindButton(object sender, EventArgs e)
		{
			m_isWholeWord = m_wholeWordCheckBox.Checked;
			m_isMatchCase = m_matchCaseCheckBox.Checked;

			m_mode = FindMode.Start;
		}

		private void OnFindNextButton(object sender, EventArgs e)
		{
			m_isWholeWord = m_wholeWordCheckBox.Checked;
			m_isMatchCase = m_matchCaseCheckBox.Checked;

			// Distinguishes Find Next from Find for the caller; the captured options are identical
			// for both.
			m_mode = FindMode.Next;
		}

		#endregion

		#region Class Overloads

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region enum FindMode

		public enum FindMode
		{
			Start			= 0,
			Next			= 1
		}

		#endregion

		#region Class Private Data
		private const string HelpTopicId = "Debug";

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button m_findButton;
		private System.Windows.Forms.Button m_findNextButton;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.TextBox m_textBox;
		private System.Windows.Forms.Label m_findLabel;
		private System.Windows.Forms.CheckBox m_matchCaseCheckBox;
		private System.Windows.Forms.CheckBox m_wholeWordCheckBox;
		private System.Windows.Forms.HelpProvider helpProvider1;

		private bool m_isWholeWord;
		private bool m_isMatchCase;
		private FindMode m_mode;
		#endregion

		#region InitializeComponent
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof(FindDialog) );
			this.m_findButton = new System.Windows.Forms.Button();
			this.m_findNextButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_textBox = new System.Windows.Forms.TextBox();
			this.m_findLabel = new System.Windows.Forms.Label();
			this.m_matchCaseCheckBox = new System.Windows.Forms.CheckBox();
			this.m_wholeWordCheckBox = new System.Windows.Forms.CheckBox();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.SuspendLayout();
			// 
			// m_findButton
			// 
			resources.ApplyResources( this.m_findButton, "m_findButton" );
			this.m_findButton.Click += new System.EventHandler( this.OnFindButton);
			this.m_findButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_findButton.Name = "m_findButton";
			this.m_findButton.UseVisualStyleBackColor = true;
			// 
			// m_findNextButton
			// 
			resources.ApplyResources( this.m_findNextButton, "m_findNextButton" );
			this.m_findNextButton.Click += new System.EventHandler( this.OnFindNextButton );
			this.m_findNextButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_findNextButton.Name = "m_findNextButton";
			this.m_findNextButton.UseVisualStyleBackColor = true;
			// 
			// m_cancelButton
			// 
			resources.ApplyResources( this.m_cancelButton, "m_cancelButton" );
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_textBox
			// 
			resources.ApplyResources( this.m_textBox, "m_textBox" );
			this.m_textBox.Name = "m_textBox";
			// 
			// m_findLabel
			// 
			resources.ApplyResources( this.m_findLabel, "m_findLabel" );
			this.m_findLabel.Name = "m_findLabel";
			// 
			// m_matchCaseCheckBox
			// 
			resources.ApplyResources( this.m_matchCaseCheckBox, "m_matchCaseCheckBox" );
			this.m_matchCaseCheckBox.Name = "m_matchCaseCheckBox";
			this.m_matchCaseCheckBox.UseVisualStyleBackColor = true;
			// 
			// m_wholeWordCheckBox
			// 
			resources.ApplyResources( this.m_wholeWordCheckBox, "m_wholeWordCheckBox" );
			this.m_wholeWordCheckBox.Name = "m_wholeWordCheckBox";
			this.m_wholeWordCheckBox.UseVisualStyleBackColor = true;
			// 
			// FindDialog
			// 
			this.AcceptButton = this.m_findNextButton;
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add( this.m_wholeWordCheckBox );
			this.Controls.Add( this.m_matchCaseCheckBox );
			this.Controls.Add( this.m_findLabel );
			this.Controls.Add( this.m_textBox );
			this.Controls.Add( this.m_cancelButton );
			this.Controls.Add( this.m_findNextButton );
			this.Controls.Add( this.m_findButton );
			this.helpProvider1.SetHelpNavigator( this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject( "$this.HelpNavigator" ))) );
			this.MinimizeBox = false;
			this.Name = "FindDialog";
			this.helpProvider1.SetShowHelp( this, ((bool)(resources.GetObject( "$this.ShowHelp" ))) );
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.ResumeLayout( false );
			this.PerformLayout();
		}
		#endregion

	}	// class FindDialog
}	// namespace Ralvatix.Tools.UIBlocks
