/*
 * Holds the form's fields and its constructor. The constructor rejects a null mnemoscheme, builds
 * the designer controls and only then runs Initialize, because Initialize writes into the text
 * boxes and sets up m_helpProvider, all of which InitializeComponent creates.
 */
using Ralvatix.Tools.Printing;

namespace Ralvatix.SCADA.Core.Printing
{
	public partial class MnemoschemePrintSettingsForm
	{
		/// <summary>
		/// Stays null when the mnemoscheme owner is not project-bound; each button handler and
		/// Dispose checks for that.
		/// </summary>
		private MnemoschemePrintDocument m_printDocument;
		private const string HelpTopicId = "MnemoschemePrintSettings";
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button m_cancrlButton;
		private System.Windows.Forms.CheckBox m_useBackGroundCheckBox;
		private System.Windows.Forms.Button m_okButton;
		private System.Windows.Forms.Label m_printerLabel;
		private System.Windows.Forms.TextBox m_printerTextBox;
		private System.Windows.Forms.Button m_previewButton;
		private System.Windows.Forms.Button m_setupPrinterButton;
		private System.Windows.Forms.Button m_pageSetupButton;
		private System.Windows.Forms.TextBox m_viewTextBox;
		private System.Windows.Forms.Label m_viewLabel;
		private System.Windows.Forms.Button m_helpButton;
		private System.Windows.Forms.HelpProvider m_helpProvider;
		private System.Windows.Forms.CheckBox m_printFooterCheckBox;
		public MnemoschemePrintSettingsForm(GraphicEngine.Mnemoscheme mnemoscheme)
		{
			Tools.Utilities.Constraints.CheckNotNull(mnemoscheme, "mnemoscheme");
			this.InitializeComponent();
			this.Initialize(mnemoscheme);
		}
	}
}
