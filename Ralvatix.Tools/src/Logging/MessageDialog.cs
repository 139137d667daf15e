/*
 * Shows an error or text message in a modal window whose toolbar copies it, opens details, shows
 * help or sends it to support. Each constructor checks its input, builds the controls, creates an
 * ExceptionDialogHelper from the exception or strings, fills the message label and enables the
 * help button from the helper. The toolbar handler only forwards clicks to that helper. For an
 * ArgumentException, GetMessage strips the runtime's parameter-name text so the user sees only the
 * message itself.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

#endregion
namespace Ralvatix.Tools.Logging
{
    /// <summary>
    ///   Класс, реализующий диалог, который позволяет показать сообщение и мгновенно его скопировать в буфер обмена, увидеть детальное описание сообщения, посмотреть подсказку по возможной причине данной ошибки или отправить штатными средствами системы запрос в службу поддержки.
    /// </summary>
    public class MessageDialog : Form
    {
        /// <summary>
        /// Set once in each constructor, after InitializeComponent. Supplies the additional
        /// messages and the help flag, and carries out every toolbar command.
        /// </summary>
        private readonly ExceptionDialogHelper m_helper; // Вспомогательный класс для реализации функций, вызываемых из диалогового окна

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="exception">Ошибка</param>
        public MessageDialog(Exception exception)
        {
            // Rejected before any controls are created, so no half-built form is left on bad
            // input.
            Constraints.CheckNotNull(exception, nameof(exception));

            InitializeComponent();
            m_helper = new ExceptionDialogHelper(exception, this, false);
            SetMessage(GetMessage(exception), m_helper.AdditionalMessages);
            m_helpToolBarButton.Enabled = m_helper.IsHelpPresent;
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="exception">Ошибка</param>
        public MessageDialog(Exception exception, bool visibleAddMessages)
        {
            Constraints.CheckNotNull(exception, nameof(exception));

            InitializeComponent();
            m_helper = new ExceptionDialogHelper(exception, this, false);
            // When false, the helper is still created from the exception, but the label gets no
            // additional lines.
            if (visibleAddMessages) 
            {
                SetMessage(GetMessage(exception), m_helper.AdditionalMessages);
            }
            else
            {
                SetMessage(GetMessage(exception), Array.Empty<string>());
            }
            m_helpToolBarButton.Enabled = m_helper.IsHelpPresent;
        }
        /// <summary>
        ///   Конструктор
        /// </summary>
        /// <param name="message">Сообщение, выдаваемое на экран</param>
        public MessageDialog(string message)
            : this( message, String.Empty, String.Empty )
        {
        }       
        /// <summary>
        ///   Конструктор
        /// </summary>
        /// <param name="message">Сообщение, выдаваемое на экран</param>
        /// <param name="additionalMessage">Дополнительное сообщение</param>        
        public MessageDialog(string message, string additionalMessage) : this( message, additionalMessage, String.Empty )
        {
        }
        /// <summary>
        ///   Конструктор
        /// </summary>
        /// <param name="message">Сообщение, выдаваемое на экран</param>
        /// <param name="additionalMessage">Дополнительное сообщение</param>        
        /// <param name="helpTopic">Раздел, в котором искать ключевое слово</param>
        public MessageDialog(string message, string additionalMessage, string helpTopic)
        {
            // The message must be non-empty, while additionalMessage and helpTopic may be empty;
            // the shorter constructors pass String.Empty for both.
            Constraints.CheckNotNullOrEmpty(message, nameof(message));

            InitializeComponent();
            m_helper = new ExceptionDialogHelper(message, additionalMessage, helpTopic, this);
            SetMessage(message, m_helper.AdditionalMessages);
            m_helpToolBarButton.Enabled = m_helper.IsHelpPresent;
            // No exception exists here, so there are no details to open.
            m_infoToolBarButton.Enabled = false;
        }
        #region Обработчики событий

        /// <summary>
        ///   Обработчик события открытия окна
        /// </summary>
        private void OnLoad( object sender, EventArgs e )
        {
            // Appends the host name to the caption that was loaded from resources in
            // InitializeComponent.
            Text = Text + " - " + HostConfiguration.Instance.Name;
        }
        /// <summary>
        ///   Обработчик нажатия на кнопку панели инструментов
        /// </summary>
        private void OnCommandsToolBarButton( object sender, ToolBarButtonClickEventArgs e )
        {
            // Кнопка "Помощь"
            if ( e.Button == m_helpToolBarButton )
            {
                // Passes the point at the button's bottom-left corner in the toolbar's
                // coordinates, so the menu opens just under the help button.
                m_helper.ShowHelp( m_commandsToolBar, m_toolbarMenu, m_defaultMenuItem, new Point( m_helpToolBarButton.Rectangle.Left, m_helpToolBarButton.Rectangle.Bottom ) );
            }
            // Кнопка "Скопировать"
            if ( e.Button == m_copyToolBarButton )
            {
                m_helper.CopyMessageToClipboard();
                return;
            }
            // Кнопка "Детальное описание"
            if ( e.Button == m_infoToolBarButton )
            {
                m_helper.ShowExceptionDetailsDialog();
                return;
            }
            // Кнопка "Отправить разработчику"
            if ( e.Button == m_sendToolBarButton )
            {
                m_helper.SendInformationToSupport();
            }
        }
        #endregion

        /// <summary>
        /// Задать сообщения, которые выводятся в диалоговом окне.
        /// </summary>
        /// <param name="message">Сообщение, которое выводится первым.</param>
        /// <param name="additionalMessages">Дополнительные сообщения, которые выводятся ниже первого.</param>
        private void SetMessage(string message, params string[] additionalMessages)
        {
            // Sets the text and the extra lines in one layout pass; finally restores layout even
            // if a setter throws, and true applies the pending layout at once.
            SuspendLayout();
            try
            {
                m_messageLabel.Text = message;
                m_messageLabel.AdditionalMessages = additionalMessages;
            } 
            finally
            {
                ResumeLayout( true );
            }
        }

        /// <summary>
        /// Returns exception.Message, except for an ArgumentException whose message contains the
        /// runtime's parameter-name prefix; that part is then cut out.
        /// </summary>
        private static string GetMessage(Exception exception)
        {
            if (exception is ArgumentException)
            {
                // Gets the current culture's wording by letting the runtime format an empty
                // message for a parameter called "exception". Everything before that name is kept
                // as the prefix to search for.
                var argumentException = new ArgumentException(string.Empty, "exception");
                var expected = argumentException.Message;
                expected = expected.Remove(expected.IndexOf("exception"));

                var actual = exception.Message;
                int startPosition = actual.IndexOf(expected);
                // Example: actual is 30 chars and the prefix is found at 12 with no newline after
                // 13, so Remove(12) keeps the first 12 chars. If a newline follows at 25, only
                // chars 12–24 are removed and the rest stays.
                if (startPosition != -1 && actual.Length > startPosition + 1)
                {
                    var endPosition = actual.IndexOf(Environment.NewLine, startPosition + 1);
                    actual = endPosition != -1 ? actual.Remove(startPosition, endPosition - startPosition) : actual.Remove(startPosition);
                    return actual;
                }
            }
            return exception.Message;
        }

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the toolbar image list created with it, so the list is freed here
            // along with the form.
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageDialog));
            this.m_warningPictureBox = new System.Windows.Forms.PictureBox();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_commandsToolBar = new System.Windows.Forms.ToolBar();
            this.m_helpToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_copyToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_infoToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_sendToolBarButton = new System.Windows.Forms.ToolBarButton();
            this.m_toolbarImageList = new System.Windows.Forms.ImageList(this.components);
            this.m_toolbarMenu = new System.Windows.Forms.ContextMenu();
            this.m_defaultMenuItem = new System.Windows.Forms.MenuItem();
            this.m_panel = new System.Windows.Forms.Panel();
            this.m_messageLabel = new Ralvatix.Tools.UIBlocks.MultipleMessagesLabel();
            ((System.ComponentModel.ISupportInitialize)(this.m_warningPictureBox)).BeginInit();
            this.m_panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_warningPictureBox
            // 
            this.m_warningPictureBox.AccessibleDescription = null;
            this.m_warningPictureBox.AccessibleName = null;
            resources.ApplyResources(this.m_warningPictureBox, "m_warningPictureBox");
            this.m_warningPictureBox.BackgroundImage = null;
            this.m_warningPictureBox.Font = null;
            this.m_warningPictureBox.ImageLocation = null;
            this.m_warningPictureBox.Name = "m_warningPictureBox";
            this.m_warningPictureBox.TabStop = false;
            // 
            // m_bottomLabel
            // 
            this.m_bottomLabel.AccessibleDescription = null;
            this.m_bottomLabel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Font = null;
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_OKButton
            // 
            this.m_OKButton.AccessibleDescription = null;
            this.m_OKButton.AccessibleName = null;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.BackgroundImage = null;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Font = null;
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.UseVisualStyleBackColor = true;
            // 
            // m_commandsToolBar
            // 
            this.m_commandsToolBar.AccessibleDescription = null;
            this.m_commandsToolBar.AccessibleName = null;
            resources.ApplyResources(this.m_commandsToolBar, "m_commandsToolBar");
            this.m_commandsToolBar.BackgroundImage = null;
            this.m_commandsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.m_helpToolBarButton,
            this.m_copyToolBarButton,
            this.m_infoToolBarButton,
            this.m_sendToolBarButton});
            this.m_commandsToolBar.Divider = false;
            this.m_commandsToolBar.Font = null;
            this.m_commandsToolBar.ImageList = this.m_toolbarImageList;
            this.m_commandsToolBar.Name = "m_commandsToolBar";
            this.m_commandsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnCommandsToolBarButton);
            // 
            // m_helpToolBarButton
            // 
            resources.ApplyResources(this.m_helpToolBarButton, "m_helpToolBarButton");
            // 
            // m_copyToolBarButton
            // 
            resources.ApplyResources(this.m_copyToolBarButton, "m_copyToolBarButton");
            // 
            // m_infoToolBarButton
            // 
            resources.ApplyResources(this.m_infoToolBarButton, "m_infoToolBarButton");
            // 
            // m_sendToolBarButton
            // 
            resources.ApplyResources(this.m_sendToolBarButton, "m_sendToolBarButton");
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
            resources.ApplyResources(this.m_toolbarMenu, "m_toolbarMenu");
            // 
            // m_defaultMenuItem
            // 
            resources.ApplyResources(this.m_defaultMenuItem, "m_defaultMenuItem");
            this.m_defaultMenuItem.Index = 0;
            // 
            // m_panel
            // 
            this.m_panel.AccessibleDescription = null;
            this.m_panel.AccessibleName = null;
            resources.ApplyResources(this.m_panel, "m_panel");
            this.m_panel.BackgroundImage = null;
            this.m_panel.Controls.Add(this.m_messageLabel);
            this.m_panel.Font = null;
            this.m_panel.Name = "m_panel";
            // 
            // m_messageLabel
            // 
            this.m_messageLabel.AccessibleDescription = null;
            this.m_messageLabel.AccessibleName = null;
            this.m_messageLabel.AdditionalMessages = new string[0];
            resources.ApplyResources(this.m_messageLabel, "m_messageLabel");
            this.m_messageLabel.BackgroundImage = null;
            this.m_messageLabel.Font = null;
            this.m_messageLabel.Name = "m_messageLabel";
            // 
            // MessageDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_panel);
            this.Controls.Add(this.m_commandsToolBar);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_bottomLabel);
            this.Controls.Add(this.m_warningPictureBox);
            this.Font = null;
            this.MinimizeBox = false;
            this.Name = "MessageDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.OnLoad);
            ((System.ComponentModel.ISupportInitialize)(this.m_warningPictureBox)).EndInit();
            this.m_panel.ResumeLayout(false);
            this.m_panel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        /// <summary>
        /// Container for non-control components, used to dispose them together.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox m_warningPictureBox;
        private System.Windows.Forms.Label m_bottomLabel;
        private System.Windows.Forms.Button m_OKButton;
        /// <summary>
        /// Its ButtonClick event is wired to OnCommandsToolBarButton; the buttons are told apart by
        /// reference, not by index.
        /// </summary>
        private System.Windows.Forms.ToolBar m_commandsToolBar;
        private System.Windows.Forms.ImageList m_toolbarImageList;
        private System.Windows.Forms.ToolBarButton m_helpToolBarButton;
        private System.Windows.Forms.ToolBarButton m_copyToolBarButton;
        private System.Windows.Forms.ToolBarButton m_infoToolBarButton;
        private System.Windows.Forms.ToolBarButton m_sendToolBarButton;
        /// <summary>
        /// Passed with m_defaultMenuItem to the helper when help is shown from the toolbar.
        /// </summary>
        private System.Windows.Forms.ContextMenu m_toolbarMenu;
        private System.Windows.Forms.MenuItem m_defaultMenuItem;
        private System.Windows.Forms.Panel m_panel;
        private MultipleMessagesLabel m_messageLabel;
    }
}
