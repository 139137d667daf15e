namespace Ralvatix.Reporting.Core.Publishing {
    using System.Windows.Forms;
    using Ralvatix.Tools.Utilities;
    using Ralvatix.Tools.UIBlocks;
    using System.ComponentModel;

    public partial class EmailBodyTextEditorDialog : Form {

        #region Constants
        private const string TextEditorHelpTopicId = "ReportManager_Sendmail";
        #endregion

        /// <summary>
        /// Initializes a new instance of the EmailBodyTextEditorDialog class.
        /// </summary>
        public EmailBodyTextEditorDialog() : this(false) 		
        {}

        /// <summary>
        /// Initializes a new instance of the EmailBodyTextEditorDialog class.
        /// </summary>
        public EmailBodyTextEditorDialog(bool isReadOnly) 
        {
            this.InitializeComponent();
            // Read-only only disables OK; the editor itself is left editable by the designer
            // settings.
            m_OKButton.Enabled = !isReadOnly;

            HelpUtilities.InitHelpProvider(ref m_helpProvider, this, EmailBodyTextEditorDialog.TextEditorHelpTopicId);
            // Map any help topics for child controls
            foreach (Control c in this.Controls) {
                // Only direct children get the topic; controls nested inside them are not mapped.
                HelpUtilities.InitHelpProvider(ref m_helpProvider, c, EmailBodyTextEditorDialog.TextEditorHelpTopicId);
            }
        }

        public TextEditorControl BodyTextEditorControl {
            get { return m_textEditorControl; }
        }

        private void m_OKButton_Click(object sender, System.EventArgs e){}

        /// <summary>
        /// Cancels any text that is in the rich text body.
        /// </summary>
        private void m_cancelButton_Click(object sender, System.EventArgs e) {
            // Clearing on Cancel means a caller reading BodyTextEditorControl afterwards finds an
            // empty body, not the discarded text.
            this.BodyTextEditorControl.ClearText();
        }

        private void m_helpButton_Click(object sender, System.EventArgs e) {
            HelpUtilities.ShowTopic(this, EmailBodyTextEditorDialog.TextEditorHelpTopicId);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
        #endregion
    }
}
