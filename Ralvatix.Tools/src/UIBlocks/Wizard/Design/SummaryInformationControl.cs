/*
 * Shows a read-only block of text on a wizard page and passes that text to a controller, either to
 * copy to the clipboard or to send as technical information. The constructor requires a non-null
 * controller, builds the designer layout, then fills the text box, turning null text into an empty
 * string. Validation and applying changes always succeed, and no help is offered. The toolbar
 * buttons, added through the wizard toolbar delegate, call the two click handlers here.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks.Wizard.Design {
    public partial class SummaryInformationControl : UserControl, ISheet, IValidated, IHelpSupport, ISupportNextIterator<ISheet> {
        private readonly ISummaryInformationSheetController m_Controller;
        public SummaryInformationControl(ISummaryInformationSheetController controller)
            : this(controller, string.Empty) {
        }
        public SummaryInformationControl(ISummaryInformationSheetController controller, string text) {
            Constraints.CheckNotNull(controller, "controller");
            // InitializeComponent must run before SetLogInformation, because it creates the rich
            // text box that SetLogInformation writes into.
            InitializeComponent();
            m_Controller = controller;
            SetLogInformation(text);
        }
        #region ISheet
        [System.ComponentModel.Browsable(false)]
        public Control SheetControl {
            get {
                return this;
            }
        }
        #endregion
        #region IValidated
        /// <summary>
        /// Always passes with an empty message, so this page never stops the wizard.
        /// </summary>
        public bool Validate(out string message) {
            message = string.Empty;
            return true;
        }
        public bool ApplyChanges(CompoundException ex) {
            return true;
        }
        #endregion
        #region IHelpSupport
        [System.ComponentModel.Browsable(false)]
        public bool IsHelpAvailable {
            get {
                return false;
            }
        }
        [System.ComponentModel.Browsable(false)]
        public string HelpFile {
            get {
                return string.Empty;
            }
        }
        [System.ComponentModel.Browsable(false)]
        public string HelpTopic {
            get {
                return string.Empty;
            }
            set {
            }
        }
        #endregion
        #region ISupportNextIterator
        public INextIterator<ISheet> CreateNextIterator() {
            return new EmptyNextIterator<ISheet>();
        }
        #endregion
        #region form processing
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
        }
        public void SetLogInformation(string text) {
            m_informRichBox.Text = (text == null) ? string.Empty : text;
        }
        private void WizardCopyClipboardBtn_Click(object sender, EventArgs e) {
            m_Controller.CopyToClipboard(m_informRichBox.Text);
        }
        private void WizardSendEmailBtn_Click(object sender, EventArgs e) {
            // BeginInvoke queues the send on the control's message loop, so the click handler
            // returns at once; the text is read when the queued action runs, not at the moment of
            // the click.
            BeginInvoke(new SimpleAction(() => {
                m_Controller.SendTechnicalInformation(m_informRichBox.Text);
            }
            )
            );
        }
        #endregion
    }
}
