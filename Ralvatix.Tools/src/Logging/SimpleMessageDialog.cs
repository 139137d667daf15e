/*
 * Shows a message or an exception in a form with a header, a list of further messages, a footer
 * and up to three buttons set up from a MessageBoxButtons value. Each constructor checks its
 * input, builds the controls, sets up the buttons and creates an ExceptionDialogHelper bound to
 * the form. It then passes the header, the helper's AdditionalMessages and the footer to
 * SetMessage. For exceptions, GetMessage first removes the parameter-name part from
 * ArgumentException messages. The window title gets the host name when the form loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Resources;
using Ralvatix.Tools.Utilities;
using Strings = Ralvatix.Tools.Resources.Strings;

namespace Ralvatix.Tools.Logging {
    public class SimpleMessageDialog : Form {
        private readonly ExceptionDialogHelper m_helper;

        public SimpleMessageDialog(Exception exception)
            : this(exception, string.Empty, MessageBoxButtons.OK) {
        }

        public SimpleMessageDialog(Exception exception, string footerMessage, MessageBoxButtons buttons) {
            Constraints.CheckNotNull(exception, "exception");

            // InitializeComponent must run before InitButtons and SetMessage, since both use
            // controls that only exist after it.
            InitializeComponent();
            InitButtons(buttons);

            m_helper = new ExceptionDialogHelper(exception, this, false);
            SetMessage(GetMessage(exception), m_helper.AdditionalMessages, footerMessage);
        }

        public SimpleMessageDialog(string message)
            : this(message, string.Empty, string.Empty, MessageBoxButtons.OK) {
        }

        public SimpleMessageDialog(string headerMessage, string additionalMessage,
            string footerMessage, MessageBoxButtons buttons) {
            // Only the header has to be non-empty; additionalMessage is passed to the helper
            // without a check.
            Constraints.CheckNotNullOrEmpty(headerMessage, "headerMessage");
            Constraints.CheckNotNull(footerMessage, "footerMessage");

            InitializeComponent();
            InitButtons(buttons);

            m_helper = new ExceptionDialogHelper(headerMessage, additionalMessage, string.Empty, this);
            SetMessage(headerMessage, m_helper.AdditionalMessages, footerMessage);
        }

        /// <summary>
        /// m_btnThird is the rightmost button and is used by every listed case; buttons a case does
        /// not use are hidden. Enter presses AcceptButton and Escape presses CancelButton. A value
        /// not listed here leaves the buttons as the designer set them.
        /// </summary>
        private void InitButtons(MessageBoxButtons buttons) {
            switch (buttons) {
                case MessageBoxButtons.OK:
                    m_btnFirst.Visible = false;
                    m_btnSecond.Visible = false;
                    m_btnThird.DialogResult = DialogResult.OK;
                    m_btnThird.Text = Strings.ButtonOk;
                    AcceptButton = m_btnThird;
                    break;
                case MessageBoxButtons.OKCancel:
                    m_btnFirst.Visible = false;
                    m_btnSecond.DialogResult = DialogResult.OK;
                    m_btnSecond.Text = Strings.ButtonOk;
                    m_btnThird.DialogResult = DialogResult.Cancel;
                    m_btnThird.Text = Strings.ButtonCancel;
                    AcceptButton = m_btnSecond;
                    CancelButton = m_btnThird;
                    break;
                case MessageBoxButtons.YesNo:
                    m_btnFirst.Visible = false;
                    m_btnSecond.DialogResult = DialogResult.Yes;
                    m_btnSecond.Text = Strings.ButtonYes;
                    m_btnThird.DialogResult = DialogResult.No;
                    m_btnThird.Text = Strings.ButtonNo;
                    AcceptButton = m_btnSecond;
                    CancelButton = m_btnThird;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    m_btnFirst.DialogResult = DialogResult.Yes;
                    m_btnFirst.Text = Strings.ButtonYes;
                    m_btnSecond.DialogResult = DialogResult.No;
                    m_btnSecond.Text = Strings.ButtonNo;
                    m_btnThird.DialogResult = DialogResult.Cancel;
                    m_btnThird.Text = Strings.ButtonCancel;
                    AcceptButton = m_btnFirst;
                    CancelButton = m_btnThird;
                    break;
                case MessageBoxButtons.RetryCancel:
                    m_btnFirst.Visible = false;
                    m_btnSecond.DialogResult = DialogResult.Retry;
                    m_btnSecond.Text = Strings.ButtonRetry;
                    m_btnThird.DialogResult = DialogResult.Cancel;
                    m_btnThird.Text = Strings.ButtonCancel;
                    AcceptButton = m_btnSecond;
                    CancelButton = m_btnThird;
                    break;
                // Retry, not Abort, is the Enter default here, and Ignore gets Escape.
                case MessageBoxButtons.AbortRetryIgnore:
                    m_btnFirst.DialogResult = DialogResult.Abort;
                    m_btnFirst.Text = Strings.ButtonAbort;
                    m_btnSecond.DialogResult = DialogResult.Retry;
                    m_btnSecond.Text = Strings.ButtonRetry;
                    m_btnThird.DialogResult = DialogResult.Ignore;
                    m_btnThird.Text = Strings.ButtonIgnore;
                    AcceptButton = m_btnSecond;
                    CancelButton = m_btnThird;
                    break;
            }
        }

        private void OnLoad(object sender, EventArgs e) {
            // This runs at Load, after ApplyResources has set the title from resources, so the
            // host name is added after that text.
            Text = string.Format("{0} - {1}", Text, HostConfiguration.Instance.Name);
        }

        private void SetMessage(string message, string[] additionalMessages, string footerMessage) {
            // Suspending layout lets all four label changes cause a single layout pass; the
            // finally block resumes layout even if a setter throws.
            SuspendLayout();
            try {
                m_lblHeader.Text = message;
                // The text is cleared here and the messages are shown through AdditionalMessages
                // instead.
                m_messageLabel.Text = string.Empty;
                m_messageLabel.AdditionalMessages = additionalMessages;
                m_lblFooter.Text = footerMessage;
            } finally {
                ResumeLayout(true);
            }
        }

        private static string GetMessage(Exception exception) {
            // modify the message string so as not to show the parameter name
            if (exception is ArgumentException) {
                // A throwaway exception with an empty message and the parameter name "exception"
                // gives the framework's own wording in the current culture. Cutting it at the
                // parameter name leaves only the text that comes before a parameter name.
                ArgumentException defaultArgumentException = new ArgumentException(string.Empty, "exception");
                string valueString = defaultArgumentException.Message;
                valueString = valueString.Remove(valueString.IndexOf("exception"));

                String message = exception.Message;
                int i = message.IndexOf(valueString);
                // The part is removed only if that text is found and something follows its first
                // character.
                if (i != -1 && message.Length > i + 1) {
                    // The search starts at i + 1, so a newline at i itself does not end the cut.
                    // For example, with i = 9 and the next newline at 30, characters 9 to 29 are
                    // removed and the rest is kept; with no later newline, everything from i to
                    // the end is removed.
                    int j = message.IndexOf(Environment.NewLine, i + 1);
                    message = j != -1 ? message.Remove(i, j - i) : message.Remove(i);
                    return message;
                }
            }
            // Other exceptions, and ArgumentExceptions without that text, keep their message
            // unchanged.
            return exception.Message;
        }
        #region Designer code
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                // components only holds m_toolbarImageList; child controls are disposed by
                // base.Dispose.
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimpleMessageDialog));
            this.m_warningPictureBox = new System.Windows.Forms.PictureBox();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_btnThird = new System.Windows.Forms.Button();
            this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_toolbarMenu = new System.Windows.Forms.ContextMenu();
            this.m_defaultMenuItem = new System.Windows.Forms.MenuItem();
            this.m_panel = new System.Windows.Forms.Panel();
            this.m_btnSecond = new System.Windows.Forms.Button();
            this.m_btnFirst = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.m_lblHeader = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.m_lblFooter = new System.Windows.Forms.Label();
            this.m_messageLabel = new Ralvatix.Tools.UIBlocks.MultipleMessagesLabel();
            ((System.ComponentModel.ISupportInitialize)(this.m_warningPictureBox)).BeginInit();
            this.m_panel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_warningPictureBox
            // 
            resources.ApplyResources(this.m_warningPictureBox, "m_warningPictureBox");
            this.m_warningPictureBox.Name = "m_warningPictureBox";
            this.m_warningPictureBox.TabStop = false;
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_btnThird
            // 
            resources.ApplyResources(this.m_btnThird, "m_btnThird");
            this.m_btnThird.Name = "m_btnThird";
            this.m_btnThird.UseVisualStyleBackColor = true;
            // 
            // m_toolbarImageList
            // 
            this.m_toolbarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolbarImageList.ImageStream")));
            this.m_toolbarImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_toolbarImageList.Images.SetKeyName(0, "Help.ico");
            this.m_toolbarImageList.Images.SetKeyName(1, "Copy.ico");
            this.m_toolbarImageList.Images.SetKeyName(2, "Properties.ico");
            this.m_toolbarImageList.Images.SetKeyName(3, "Mail.ico");
            // 
            // m_toolbarMenu
            // 
            this.m_toolbarMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_defaultMenuItem});
            // 
            // m_defaultMenuItem
            // 
            resources.ApplyResources(this.m_defaultMenuItem, "m_defaultMenuItem");
            this.m_defaultMenuItem.Index = 0;
            // 
            // m_panel
            // 
            resources.ApplyResources(this.m_panel, "m_panel");
            this.m_panel.Controls.Add(this.m_messageLabel);
            this.m_panel.Name = "m_panel";
            // 
            // m_btnSecond
            // 
            resources.ApplyResources(this.m_btnSecond, "m_btnSecond");
            this.m_btnSecond.Name = "m_btnSecond";
            this.m_btnSecond.UseVisualStyleBackColor = true;
            // 
            // m_btnFirst
            // 
            resources.ApplyResources(this.m_btnFirst, "m_btnFirst");
            this.m_btnFirst.Name = "m_btnFirst";
            this.m_btnFirst.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.m_lblHeader);
            this.panel1.Name = "panel1";
            // 
            // m_lblHeader
            // 
            resources.ApplyResources(this.m_lblHeader, "m_lblHeader");
            this.m_lblHeader.Name = "m_lblHeader";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.m_lblFooter);
            this.panel2.Name = "panel2";
            // 
            // m_lblFooter
            // 
            resources.ApplyResources(this.m_lblFooter, "m_lblFooter");
            this.m_lblFooter.Name = "m_lblFooter";
            // 
            // m_messageLabel
            // 
            this.m_messageLabel.AdditionalMessages = new string[0];
            resources.ApplyResources(this.m_messageLabel, "m_messageLabel");
            this.m_messageLabel.Name = "m_messageLabel";
            // 
            // SimpleMessageDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_btnFirst);
            this.Controls.Add(this.m_btnSecond);
            this.Controls.Add(this.m_panel);
            this.Controls.Add(this.m_btnThird);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_warningPictureBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SimpleMessageDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.m_warningPictureBox)).EndInit();
            this.m_panel.ResumeLayout(false);
            this.m_panel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region Windows Forms Designer generated controls
        /// <summary>
        /// Container created in InitializeComponent; it owns the image list and is disposed in
        /// Dispose.
        /// </summary>
        private IContainer components;
        private PictureBox m_warningPictureBox;
        private Label m_bottomLabel;
        private Button m_btnThird;
        private ImageList m_toolbarImageList;
        private ContextMenu m_toolbarMenu;
        private MenuItem m_defaultMenuItem;
        private Panel m_panel;
        /// <summary>
        /// Shows the helper's additional messages through its AdditionalMessages array, which
        /// starts out empty.
        /// </summary>
        private UIBlocks.MultipleMessagesLabel m_messageLabel;
        private Button m_btnSecond;
        private Button m_btnFirst;
        private Panel panel1;
        private Panel panel2;
        private Label m_lblHeader;
        private Label m_lblFooter;
        #endregion
    }
}
