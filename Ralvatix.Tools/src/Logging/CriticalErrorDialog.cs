/*
 * Shows an error window built either from an exception or from message text, with toolbar commands
 * for help, copying the text, technical details and sending information to support. Each
 * constructor validates its input, builds the controls, sets up F1 help and then creates an
 * ExceptionDialogHelper, whose additional messages and help availability fill the label and the
 * help button. Every toolbar command is handed to that helper. The OK and Cancel buttons set
 * DialogResult to OK or Cancel, and the window title gets a suffix when the form loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Logging
{
    /// <summary>
    /// Окно ошибки приложения.
    /// </summary>
    public class CriticalErrorDialog : Form
    {
        /// <summary>
        /// Created once in whichever constructor runs and used by every toolbar command. The helper
        /// is given this form, so it must be created only after InitializeComponent.
        /// </summary>
        private readonly ExceptionDialogHelper m_helper;
        private const string HelpTopicId = "About";
        private IContainer components;
        private Panel m_panel;
        private MultipleMessagesLabel m_messageLabel;
        private ToolBar m_commandsToolBar;
        private ToolBarButton m_helpToolBarButton;
        private ToolBarButton m_copyToolBarButton;
        private ToolBarButton m_infoToolBarButton;
        private ToolBarButton m_sendToolBarButton;
        private Button m_OKButton;
        private Label m_bottomLabel;
        private PictureBox m_warningPictureBox;
        private ImageList m_toolbarImageList;
        private ContextMenu m_toolbarMenu;
        private MenuItem m_defaultMenuItem;
        private Label m_criticalMessageLabel;
        private Button m_cancelButton;
        private HelpProvider helpProvider1;
        /// <summary>
        /// Инициализация новой инстанции класса <see cref="CriticalErrorDialog"/>.
        /// </summary>
        public CriticalErrorDialog(Exception exception)
        {
            // The exception must not be null; its Message becomes the main text of the dialog.
            Constraints.CheckNotNull(exception, "exception");

            // Must come first, because the help provider, the label and the toolbar buttons used
            // below are all created here.
            InitializeComponent();
            // helpProvider1 is passed by ref, so this call may assign the field itself.
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            m_helper = new ExceptionDialogHelper(exception, this, true);

            // The helper's AdditionalMessages array goes straight into the params parameter as the
            // label's secondary lines.
            SetMessage(exception.Message, m_helper.AdditionalMessages);
            // The help button works only when the helper reports that help is available.
            m_helpToolBarButton.Enabled = m_helper.IsHelpPresent;
        }
        /// <summary>
        /// Инициализация новой инстанции класса <see cref="CriticalErrorDialog"/>.
        /// </summary>
        public CriticalErrorDialog(string message)
            : this(message, string.Empty, string.Empty)
        {
        }
        /// <summary>
        /// Инициализация новой инстанции класса <see cref="CriticalErrorDialog"/>.
        /// </summary>
        public CriticalErrorDialog(string message, string additionalMessage)
            : this(message, additionalMessage, string.Empty)
        {
        }
        /// <summary>
        /// Инициализация новой инстанции класса <see cref="CriticalErrorDialog"/>.
        /// </summary>
        public CriticalErrorDialog(string message, string additionalMessage, string helpTopic)
        {
            // The message must be non-empty; the additional message and help topic may be empty,
            // as the shorter constructors pass string.Empty.
            Constraints.CheckNotNullOrEmpty(message, "message");

            InitializeComponent();
            // The form's F1 help always opens the "About" topic; the helpTopic argument goes only
            // to the helper's help button.
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

            // Unlike the exception constructor, this passes the caller's help topic, so help
            // availability depends on that topic.
            m_helper = new ExceptionDialogHelper(message, additionalMessage, helpTopic, this);

            SetMessage(message, m_helper.AdditionalMessages);
            m_helpToolBarButton.Enabled = m_helper.IsHelpPresent;

            // A dialog built from text alone has no exception, so the technical-details button is
            // disabled.
            m_infoToolBarButton.Enabled = false;
        }

        /// <summary>
        /// Wired to Load in InitializeComponent.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            // The suffix is added on Load rather than in the constructor, so the title shows the
            // host name and the local time when the window is shown, formatted in the current UI
            // culture.
            Text = Text + @" - " + HostConfiguration.Instance.Name + @" (" + DateTime.Now.ToString(System.Globalization.CultureInfo.CurrentUICulture) + @")";
        }
        /// <summary>
        /// Only one branch can match a click, because e.Button is a single button.
        /// </summary>
        private void OnCommandsToolBarButton(object sender, ToolBarButtonClickEventArgs e)
        {
            // The help menu pops up at the help button's bottom-left corner, taken from its
            // toolbar rectangle. This branch has no return, but the checks after it cannot match
            // this button.
            if (e.Button == m_helpToolBarButton)
                m_helper.ShowHelp(m_commandsToolBar, m_toolbarMenu, m_defaultMenuItem, new Point(m_helpToolBarButton.Rectangle.Left, m_helpToolBarButton.Rectangle.Bottom));
            if (e.Button == m_copyToolBarButton)
            {
                m_helper.CopyMessageToClipboard();
                return;
            }
            if (e.Button == m_infoToolBarButton)
            {
                m_helper.ShowExceptionDetailsDialog();
                return;
            }
            if (e.Button == m_sendToolBarButton)
                m_helper.SendInformationToSupport();
        }
        /// <summary>
        /// The params array is stored as given. A call with no additional messages stores an empty
        /// array, which is also the label's designer default.
        /// </summary>
        private void SetMessage(string message, params string[] additionalMessages)
        {
            // Text and additional messages are set in one layout pass; the finally block resumes
            // layout even if a setter throws.
            this.SuspendLayout();

            try
            {
                m_messageLabel.Text = message;
                m_messageLabel.AdditionalMessages = additionalMessages;
            }
            finally
            {
                // Passing true forces an immediate layout, so the label is arranged for the new
                // text before the form is shown.
                this.ResumeLayout(true);
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose. The container holds the
            // toolbar image list, which was created with it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // The base Form disposes its child controls, including the toolbar and the label.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CriticalErrorDialog));
            this.m_panel = new System.Windows.Forms.Panel();
            this.m_messageLabel = new Ralvatix.Tools.UIBlocks.MultipleMessagesLabel();
            this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
            this.m_helpToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_infoToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_sendToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_warningPictureBox = new System.Windows.Forms.PictureBox();
            this.m_toolbarMenu = new System.Windows.Forms.ContextMenu();
            this.m_defaultMenuItem = new System.Windows.Forms.MenuItem();
            this.m_criticalMessageLabel = new System.Windows.Forms.Label();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_warningPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_panel
            // 
            resources.ApplyResources(this.m_panel, "m_panel");
            this.m_panel.Controls.Add(this.m_messageLabel);
            this.m_panel.Name = "m_panel";
            // 
            // m_messageLabel
            // 
            this.m_messageLabel.AdditionalMessages = new string[0];
            resources.ApplyResources(this.m_messageLabel, "m_messageLabel");
            this.m_messageLabel.Name = "m_messageLabel";
            // 
            // m_commandsToolBar
            // 
            resources.ApplyResources(this.m_commandsToolBar, "m_commandsToolBar");
            this.m_commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_helpToolBarButton,
            this.m_copyToolBarButton,
            this.m_infoToolBarButton,
            this.m_sendToolBarButton});
            this.m_commandsToolBar.Divider = false;
            this.m_commandsToolBar.ImageList = this.m_toolbarImageList;
            this.m_commandsToolBar.Name = "m_commandsToolBar";
            this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBarButton);
            // 
            // m_helpToolBarButton
            // 
            resources.ApplyResources(this.m_helpToolBarButton, "m_helpToolBarButton");
            this.m_helpToolBarButton.Name = "m_helpToolBarButton";
            // 
            // m_copyToolBarButton
            // 
            resources.ApplyResources(this.m_copyToolBarButton, "m_copyToolBarButton");
            this.m_copyToolBarButton.Name = "m_copyToolBarButton";
            // 
            // m_infoToolBarButton
            // 
            resources.ApplyResources(this.m_infoToolBarButton, "m_infoToolBarButton");
            this.m_infoToolBarButton.Name = "m_infoToolBarButton";
            // 
            // m_sendToolBarButton
            // 
            resources.ApplyResources(this.m_sendToolBarButton, "m_sendToolBarButton");
            this.m_sendToolBarButton.Name = "m_sendToolBarButton";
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
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_warningPictureBox
            // 
            resources.ApplyResources(this.m_warningPictureBox, "m_warningPictureBox");
            this.m_warningPictureBox.Name = "m_warningPictureBox";
            this.m_warningPictureBox.TabStop = false;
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
            // m_criticalMessageLabel
            // 
            resources.ApplyResources(this.m_criticalMessageLabel, "m_criticalMessageLabel");
            this.m_criticalMessageLabel.Name = "m_criticalMessageLabel";
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            // 
            // CriticalErrorDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_criticalMessageLabel);
            this.Controls.Add(this.m_panel);
            this.Controls.Add(this.m_commandsToolBar);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_warningPictureBox);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimizeBox = false;
            this.Name = "CriticalErrorDialog";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.OnLoad);
            this.m_panel.ResumeLayout(false);
            this.m_panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_warningPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
