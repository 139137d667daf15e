using Ralvatix.Tools.Resources;
using Ralvatix.Tools.UIManager;

namespace Ralvatix.Tools.UIBlocks.Wizard.Design {
    public partial class SummaryInformationControl : IWizardPageToolStrip {
        public const string WizardCopyClipboardBtnId = "WizardCopyClipboardBtn";
        public const string WizardSendEmailBtnId = "WizardSendEmailBtn";
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RichTextBox m_informRichBox;
        public ToolStripManagerWizardDelegate ToolBarWorker {
            get {
                return WorkWithWizardToolBar;
            }
        } 
        private void WorkWithWizardToolBar(IToolStripUIManager manager, ToolStripWizardAction action) {
            switch(action) {
            case ToolStripWizardAction.Create:
                CreateToolBarOfWizard(manager);
                break;
            case ToolStripWizardAction.Remove:
                DestroyToolBarOfWizard(manager);
                break;
            }
        }
        private void CreateToolBarOfWizard(IToolStripUIManager manager) {
            manager.AddButton(-1, WizardCopyClipboardBtnId, null, LR.GetIcon("Copy.ico").ToBitmap(),
                Strings.CopyToClipboard, false, item => {
                    var b = (System.Windows.Forms.ToolStripButton)item;
                    b.Click += WizardCopyClipboardBtn_Click;
                    item.Enabled = true;
                    item.Visible = true;
                }
            );
            manager.AddButton(-1, WizardSendEmailBtnId, null, LR.GetIcon("Mail.ico").ToBitmap(),
                Strings.SendOnEmail, false, item => {
                    var b = (System.Windows.Forms.ToolStripButton)item;
                    b.Click += WizardSendEmailBtn_Click;
                    item.Enabled = true;
                    item.Visible = true;
                }
            );
        }
        private void DestroyToolBarOfWizard(IToolStripUIManager manager) {
            manager.RemoveItem(WizardSendEmailBtnId, item => {
                var b = (System.Windows.Forms.ToolStripButton)item;
                b.Click -= WizardSendEmailBtn_Click;
            }
            );
            manager.RemoveItem(WizardCopyClipboardBtnId, item => {
                var b = (System.Windows.Forms.ToolStripButton)item;
                b.Click -= WizardCopyClipboardBtn_Click;
            }
            );
        }
        protected override void Dispose(bool disposing) {
            if(disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent() {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SummaryInformationControl));
            m_informRichBox = new System.Windows.Forms.RichTextBox();
            SuspendLayout();
            m_informRichBox.BackColor = System.Drawing.SystemColors.ControlLight;
            resources.ApplyResources(m_informRichBox, "m_informRichBox");
            m_informRichBox.Name = "m_informRichBox";
            m_informRichBox.ReadOnly = true;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(m_informRichBox);
            MinimumSize = new System.Drawing.Size(350, 250);
            Name = "SummaryInformationControl";
            ResumeLayout(false);
        }
    }
}
