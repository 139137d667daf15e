/*
 * A WinForms user control that edits the settings of an SMTP server held in an ISMTPServerSettings
 * object. On Load it copies the settings into the text boxes and the check box, disables itself
 * when no settings object is set, and clears IsDirty. Every TextChanged and CheckedChanged handler
 * sets IsDirty again. Validate runs four field checks (server name, port, sender address, reply
 * address), and each check also sets or clears an ErrorProvider icon. ApplyChanges writes the
 * fields back into the settings object; it parses the port with int.Parse, so a successful
 * Validate is expected first. The same checks also run for single fields on their Validating
 * events, but only to update the icons.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Globalization;

using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;

namespace Ralvatix.ObjectModel.NotificationService.Design
{
    /// <summary>
    /// Представляет элемент интерфейса, позоляющий редактировать настройки
    /// SMTP-сервера
    /// </summary>
    public sealed class SmtpServerInfoEditor : UserControl,
        IPropertySheet, IDirtyState, IHelpAvailable
    {
        #region Designer fields
        /// <summary>
        /// Container that owns the ErrorProvider created in InitializeComponent. Dispose disposes
        /// it; the child controls are disposed by the base class.
        /// </summary>
        private IContainer components;
        private Label _labelSmtpServerName;
        private TextBox _textBoxSmtpServerName;
        private Label _labelSmtpServerPort;
        private TextBox _textBoxSmtpServerPort;
        private Label _labelUserName;
        private TextBox _textBoxUserName;
        private Label _labelUserPassword;
        private TextBox _textBoxUserPassword;
        private Label _labelDomain;
        private TextBox _textBoxDomain;
        private CheckBox _checkBoxUseSSL;
        /// <summary>
        /// Shows an error icon next to a field. The Verify methods set its message, and a null
        /// message clears the icon.
        /// </summary>
        private ErrorProvider _errorProvider;
        private Label _labelFromAddress;
        private TextBox _textBoxFromAddress;
        private TextBox _textBoxReplyAddress;
        private Label _labelReplyAddress;
        private Label _label_required;
        #endregion

        #region Constructors
        /// <summary>
        /// Конструктор класса
        /// </summary>
        public SmtpServerInfoEditor()
        {
            InitializeComponent();
            // Fills the host area, so the editor sizes with its parent page instead of keeping a
            // fixed size.
            Dock = DockStyle.Fill;
        }

        /// <summary>
        /// The settings are only stored here. The fields are filled later by the Load handler, so
        /// SmtpServerSettings must be set before the control is first shown.
        /// </summary>
        public SmtpServerInfoEditor(ISMTPServerSettings smtpServerSettings)
            : this()
        {
            SmtpServerSettings = smtpServerSettings;
        }
        #endregion

        #region Public members
        /// <summary>
        /// Признак того, что с момента последней загрузки блок данных был
        /// изменен
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// Признак того, что для элемента интерфейса доступна справка
        /// </summary>
        public bool IsHelpAvailable
        {
            // Always true, so the host may call ShowHelp at any time.
            get { return true; }
        }

        /// <summary>
        /// Выводит справку для элемента интерфейса
        /// </summary>
        public void ShowHelp()
        {
            // Opens a fixed help topic for this control.
            HelpUtilities.ShowTopic(this, "SMTPServerSettings");
        }

        /// <summary>
        /// Осуществляет проверку допустимости значений полей блока данных
        /// </summary>
        /// <param name="message">Сообщение об ошибках проверки</param>
        /// <returns>Признак того, что все значения допустимы</returns>
        public bool Validate(out string message)
        {
            // Runs all four checks instead of stopping at the first failure, so every invalid
            // field gets its error icon in one pass. The out parameter is reused for each check,
            // and only failure texts are collected.
            StringBuilder stringBuilder = new StringBuilder();

            if (!VerifyServerName(out message))
            {
                stringBuilder.AppendLine(message);
            }

            if (!VerifyServerPort(out message))
            {
                stringBuilder.AppendLine(message);
            }

            if (!VerifyFromAddress(out message))
            {
                stringBuilder.AppendLine(message);
            }

            if (!VerifyReplyAddress(out message))
            {
                stringBuilder.AppendLine(message);
            }

            // Each failure adds one line. For example, an empty server name and port "70000" give
            // two lines and a false result. Empty user name, password and domain never fail,
            // because they are not checked.
            message = stringBuilder.ToString();
            // True only when no check appended anything.
            return string.IsNullOrEmpty(message);
        }

        /// <summary>
        /// Осуществляет подтверждение всех изменений, произведенных в блоке
        /// данных. В результате изменения, произведенные в блоке с момента
        /// последнего вызова процедур получения или сохранения данных,
        /// удаляются
        /// </summary>
        public void ApplyChanges()
        {
            // With no settings object nothing is written, and no error is raised.
            if (SmtpServerSettings != null)
            {
                SmtpServerSettings.SmtpServerName = _textBoxSmtpServerName.Text;
                // int.Parse throws on empty, non-numeric or too large text. VerifyServerPort
                // rejects those cases with TryParse, so Validate should return true before this is
                // called.
                SmtpServerSettings.SmtpServerPort = int.Parse(_textBoxSmtpServerPort.Text);
                SmtpServerSettings.SmtpLogin = _textBoxUserName.Text;
                SmtpServerSettings.SmtpPassword = _textBoxUserPassword.Text;
                SmtpServerSettings.Domain = _textBoxDomain.Text;
                SmtpServerSettings.UseSSL = _checkBoxUseSSL.Checked;
                SmtpServerSettings.FromAddress = _textBoxFromAddress.Text;
                SmtpServerSettings.ReplyAddress = _textBoxReplyAddress.Text;
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Настройки SMTP-сервера
        /// </summary>
        public ISMTPServerSettings SmtpServerSettings { get; set; }
        #endregion

        #region Event handlers
        /// <summary>
        /// Обработчик события загрузки элемента интерфейса
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnSmtpServerInfoEditor_Load(object sender, EventArgs e)
        {
            // Runs once, when the control is first loaded. Changing SmtpServerSettings later does
            // not refresh the fields.
            if (SmtpServerSettings != null)
            {
                _textBoxSmtpServerName.Text = SmtpServerSettings.SmtpServerName;
                // Formatted with the current culture. int.Parse and int.TryParse also read with
                // the current culture, so the value round-trips.
                _textBoxSmtpServerPort.Text = SmtpServerSettings.SmtpServerPort.ToString(CultureInfo.CurrentCulture);
                _textBoxUserName.Text = SmtpServerSettings.SmtpLogin;
                _textBoxUserPassword.Text = SmtpServerSettings.SmtpPassword;
                _textBoxDomain.Text = SmtpServerSettings.Domain;
                _checkBoxUseSSL.Checked = SmtpServerSettings.UseSSL;
                _textBoxFromAddress.Text = SmtpServerSettings.FromAddress;
                _textBoxReplyAddress.Text = SmtpServerSettings.ReplyAddress;
            }

            // Without a settings object the whole editor is disabled, and ApplyChanges has nothing
            // to write to.
            Enabled = SmtpServerSettings != null;
            // The assignments above raise the TextChanged and CheckedChanged handlers, which set
            // IsDirty to true. It must be reset after them, or a freshly loaded page would look
            // changed.
            IsDirty = false;
        }
        #endregion

        #region Private members
        /// <summary>
        /// Осуществляет проверку допустимости значения свойства
        /// SmtpServerName
        /// </summary>
        /// <param name="message">Сообщение об ошибках проверки</param>
        private bool VerifyServerName(out string message)
        {
            // Only a null or empty name fails; a name made only of spaces passes.
            message = string.IsNullOrEmpty(_textBoxSmtpServerName.Text)
                ? Ralvatix.ObjectModel.NotificationService.Resources.Strings.SMTPServerSettingsServerNameNotSet
                : null;
            // The same call either shows the message or, with null, removes an icon left by an
            // earlier failed check.
            _errorProvider.SetError(_textBoxSmtpServerName, message);

            return string.IsNullOrEmpty(message);
        }

        /// <summary>
        /// Осуществляет проверку допустимости значения свойства
        /// SmtpServerPort
        /// </summary>
        /// <param name="message">Сообщение об ошибках проверки</param>
        private bool VerifyServerPort(out string message)
        {
            // Empty text gets its own "not set" message. Non-numeric text and an out-of-range
            // number share the "not correct" message.
            if (string.IsNullOrEmpty(_textBoxSmtpServerPort.Text))
            {
                message = Ralvatix.ObjectModel.NotificationService.Resources.Strings.SMTPServerSettingsServerPortNotSet;
            }
            else
            {
                int serverPort;
                // TryParse also fails on values beyond the int range, such as "99999999999", so
                // they take the "not correct" branch instead of overflowing.
                if (!int.TryParse(_textBoxSmtpServerPort.Text, out serverPort))
                {
                    message = Ralvatix.ObjectModel.NotificationService.Resources.Strings.SMTPServerSettingsServerPortNotCorrect;
                }
                else
                {
                    // Accepts 0 to 65535 inclusive. For example, "25" passes, while "65536" and
                    // "-1" fail; 0 is accepted.
                    if ((serverPort < 0) || (serverPort > 65535))
                    {
                        message = Ralvatix.ObjectModel.NotificationService.Resources.Strings.SMTPServerSettingsServerPortNotCorrect;
                    }
                    else
                    {
                        message = null;
                    }
                }
            }

            // Called on every path, so a corrected port also clears its old icon.
            _errorProvider.SetError(_textBoxSmtpServerPort, message);

            return string.IsNullOrEmpty(message);
        }

        /// <summary>
        ///  Осуществляет проверку допустимости значения свойства
        /// ReplyAddress
        /// </summary>
        /// <param name="message">Сообщение об ошибках проверки</param>
        private bool VerifyReplyAddress(out string message)
        {
            // The reply address is optional. Empty text passes, and only non-empty text must
            // satisfy EmailUtilities.VerifyEmail.
            if (!string.IsNullOrEmpty(_textBoxReplyAddress.Text)
                && !EmailUtilities.VerifyEmail(_textBoxReplyAddress.Text))
            {
                message = Ralvatix.ObjectModel.NotificationService.Resources.Strings.NotificationEmailReplayToNotCorrect;
            }
            else
            {
                message = null;
            }
            // Clears the icon when message is null, including for an emptied field.
            _errorProvider.SetError(_textBoxReplyAddress, message);

            return string.IsNullOrEmpty(message);
        }

        /// <summary>
        ///  Осуществляет проверку допустимости значения свойства
        /// FromAddress
        /// </summary>
        /// <param name="message">Сообщение об ошибках проверки</param>
        private bool VerifyFromAddress(out string message)
        {
            // The sender address is required. Empty text and text rejected by
            // EmailUtilities.VerifyEmail get different messages.
            if (string.IsNullOrEmpty(_textBoxFromAddress.Text))
            {
                message = Ralvatix.ObjectModel.NotificationService.Resources.Strings.NotificationEmailFromNotSet;
            }
            else if (!EmailUtilities.VerifyEmail(_textBoxFromAddress.Text))
            {
                message = Ralvatix.ObjectModel.NotificationService.Resources.Strings.NotificationEmailFromNotCorrect;
            }
            else
            {
                message = null;
            }

            _errorProvider.SetError(_textBoxFromAddress, message);

            return string.IsNullOrEmpty(message);
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Обработчик события валидации _textBoxSmtpServerName
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextBoxSmtpServerName_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string message;
            // Used only to update the error icon as focus leaves the field. The result is
            // discarded and e.Cancel is never set, so the user can leave an invalid field;
            // Validate is the real check.
            VerifyServerName(out message);
        }

        /// <summary>
        /// Обработчик события валидации _textBoxSmtpServerPort
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextBoxSmtpServerPort_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string message;
            VerifyServerPort(out message);
        }

        /// <summary>
        /// Обработчик события изменения текста в элементе _textBoxSmtpServerName
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextBoxSmtpServerName_TextChanged(object sender, EventArgs e)
        {
            // Any edit marks the page as changed. Loading also raises this event, which is why the
            // Load handler clears IsDirty afterwards.
            IsDirty = true;
        }

        /// <summary>
        /// Обработчик события изменения текста в элементе _textBoxSmtpServerPort
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextBoxSmtpServerPort_TextChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Обработчик события изменения текста в элементе _textBoxUserName
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextBoxUserName_TextChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Обработчик события изменения текста в элементе _textBoxUserPassword
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextBoxUserPassword_TextChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Обработчик события изменения текста в элементе _textBoxDomain
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextBoxDomain_TextChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Обработчик события изменения состояния элемента _checkBoxUseSSL
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnCheckBoxUseSSL_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling the check box counts as a change, just like text edits.
            IsDirty = true;
        }

        /// <summary>
        /// Обработчик события изменения текста в элементе _textBoxFromAddress
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextBoxFromAddress_TextChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Обработчик события изменения текста в элементе _textBoxReplyAddress
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextBoxReplyAddress_TextChanged(object sender, EventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Обработчик события валидации _textBoxFromAddress
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextBoxFromAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string message;
            // Reports only through the error icon; focus is not held on the field.
            VerifyFromAddress(out message);
        }

        /// <summary>
        /// Обработчик события валидации _textBoxReplyAddress
        /// </summary>
        /// <param name="sender">Объект, инициировавший событие</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextBoxReplyAddress_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string message;
            // Clears the icon when the reply address is emptied, since an empty reply address is
            // valid.
            VerifyReplyAddress(out message);
        }
        #endregion

        #region Designer
        /// <summary>
        /// Освобождает ресурсы, используемые элементом интерфейса
        /// </summary>
        /// <param name="disposing">Признак освобождения управляемых ресурсов</param>
        protected override void Dispose(bool disposing)
        {
            // Only the component container is disposed here; it owns the ErrorProvider. The base
            // call disposes the child controls added to Controls.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Инициализирует элементы интерфейса
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SmtpServerInfoEditor));
            _labelSmtpServerName = new Label();
            _textBoxSmtpServerName = new TextBox();
            _labelSmtpServerPort = new Label();
            _textBoxSmtpServerPort = new TextBox();
            _labelUserName = new Label();
            _textBoxUserName = new TextBox();
            _labelUserPassword = new Label();
            _textBoxUserPassword = new TextBox();
            _labelDomain = new Label();
            _textBoxDomain = new TextBox();
            _checkBoxUseSSL = new CheckBox();
            _errorProvider = new ErrorProvider(components);
            _textBoxFromAddress = new TextBox();
            _textBoxReplyAddress = new TextBox();
            _labelFromAddress = new Label();
            _labelReplyAddress = new Label();
            _label_required = new Label();
            ((ISupportInitialize)_errorProvider).BeginInit();
            SuspendLayout();
            // 
            // _labelSmtpServerName
            // 
            _labelSmtpServerName.AccessibleDescription = null;
            _labelSmtpServerName.AccessibleName = null;
            resources.ApplyResources(_labelSmtpServerName, "_labelSmtpServerName");
            _errorProvider.SetError(_labelSmtpServerName, resources.GetString("_labelSmtpServerName.Error"));
            _errorProvider.SetIconAlignment(_labelSmtpServerName, (ErrorIconAlignment)resources.GetObject("_labelSmtpServerName.IconAlignment"));
            _errorProvider.SetIconPadding(_labelSmtpServerName, (int)resources.GetObject("_labelSmtpServerName.IconPadding"));
            _labelSmtpServerName.Name = "_labelSmtpServerName";
            // 
            // _textBoxSmtpServerName
            // 
            _textBoxSmtpServerName.AccessibleDescription = null;
            _textBoxSmtpServerName.AccessibleName = null;
            resources.ApplyResources(_textBoxSmtpServerName, "_textBoxSmtpServerName");
            _textBoxSmtpServerName.BackgroundImage = null;
            _errorProvider.SetError(_textBoxSmtpServerName, resources.GetString("_textBoxSmtpServerName.Error"));
            _textBoxSmtpServerName.Font = null;
            _errorProvider.SetIconAlignment(_textBoxSmtpServerName, (ErrorIconAlignment)resources.GetObject("_textBoxSmtpServerName.IconAlignment"));
            _errorProvider.SetIconPadding(_textBoxSmtpServerName, (int)resources.GetObject("_textBoxSmtpServerName.IconPadding"));
            _textBoxSmtpServerName.Name = "_textBoxSmtpServerName";
            _textBoxSmtpServerName.TextChanged += OnTextBoxSmtpServerName_TextChanged;
            _textBoxSmtpServerName.Validating += OnTextBoxSmtpServerName_Validating;
            // 
            // _labelSmtpServerPort
            // 
            _labelSmtpServerPort.AccessibleDescription = null;
            _labelSmtpServerPort.AccessibleName = null;
            resources.ApplyResources(_labelSmtpServerPort, "_labelSmtpServerPort");
            _errorProvider.SetError(_labelSmtpServerPort, resources.GetString("_labelSmtpServerPort.Error"));
            _errorProvider.SetIconAlignment(_labelSmtpServerPort, (ErrorIconAlignment)resources.GetObject("_labelSmtpServerPort.IconAlignment"));
            _errorProvider.SetIconPadding(_labelSmtpServerPort, (int)resources.GetObject("_labelSmtpServerPort.IconPadding"));
            _labelSmtpServerPort.Name = "_labelSmtpServerPort";
            // 
            // _textBoxSmtpServerPort
            // 
            _textBoxSmtpServerPort.AccessibleDescription = null;
            _textBoxSmtpServerPort.AccessibleName = null;
            resources.ApplyResources(_textBoxSmtpServerPort, "_textBoxSmtpServerPort");
            _textBoxSmtpServerPort.BackgroundImage = null;
            _errorProvider.SetError(_textBoxSmtpServerPort, resources.GetString("_textBoxSmtpServerPort.Error"));
            _textBoxSmtpServerPort.Font = null;
            _errorProvider.SetIconAlignment(_textBoxSmtpServerPort, (ErrorIconAlignment)resources.GetObject("_textBoxSmtpServerPort.IconAlignment"));
            _errorProvider.SetIconPadding(_textBoxSmtpServerPort, (int)resources.GetObject("_textBoxSmtpServerPort.IconPadding"));
            _textBoxSmtpServerPort.Name = "_textBoxSmtpServerPort";
            _textBoxSmtpServerPort.TextChanged += OnTextBoxSmtpServerPort_TextChanged;
            _textBoxSmtpServerPort.Validating += OnTextBoxSmtpServerPort_Validating;
            // 
            // _labelUserName
            // 
            _labelUserName.AccessibleDescription = null;
            _labelUserName.AccessibleName = null;
            resources.ApplyResources(_labelUserName, "_labelUserName");
            _errorProvider.SetError(_labelUserName, resources.GetString("_labelUserName.Error"));
            _labelUserName.Font = null;
            _errorProvider.SetIconAlignment(_labelUserName, (ErrorIconAlignment)resources.GetObject("_labelUserName.IconAlignment"));
            _errorProvider.SetIconPadding(_labelUserName, (int)resources.GetObject("_labelUserName.IconPadding"));
            _labelUserName.Name = "_labelUserName";
            // 
            // _textBoxUserName
            // 
            _textBoxUserName.AccessibleDescription = null;
            _textBoxUserName.AccessibleName = null;
            resources.ApplyResources(_textBoxUserName, "_textBoxUserName");
            _textBoxUserName.BackgroundImage = null;
            _errorProvider.SetError(_textBoxUserName, resources.GetString("_textBoxUserName.Error"));
            _textBoxUserName.Font = null;
            _errorProvider.SetIconAlignment(_textBoxUserName, (ErrorIconAlignment)resources.GetObject("_textBoxUserName.IconAlignment"));
            _errorProvider.SetIconPadding(_textBoxUserName, (int)resources.GetObject("_textBoxUserName.IconPadding"));
            _textBoxUserName.Name = "_textBoxUserName";
            _textBoxUserName.TextChanged += OnTextBoxUserName_TextChanged;
            // 
            // _labelUserPassword
            // 
            _labelUserPassword.AccessibleDescription = null;
            _labelUserPassword.AccessibleName = null;
            resources.ApplyResources(_labelUserPassword, "_labelUserPassword");
            _errorProvider.SetError(_labelUserPassword, resources.GetString("_labelUserPassword.Error"));
            _labelUserPassword.Font = null;
            _errorProvider.SetIconAlignment(_labelUserPassword, (ErrorIconAlignment)resources.GetObject("_labelUserPassword.IconAlignment"));
            _errorProvider.SetIconPadding(_labelUserPassword, (int)resources.GetObject("_labelUserPassword.IconPadding"));
            _labelUserPassword.Name = "_labelUserPassword";
            // 
            // _textBoxUserPassword
            // 
            _textBoxUserPassword.AccessibleDescription = null;
            _textBoxUserPassword.AccessibleName = null;
            resources.ApplyResources(_textBoxUserPassword, "_textBoxUserPassword");
            _textBoxUserPassword.BackgroundImage = null;
            _errorProvider.SetError(_textBoxUserPassword, resources.GetString("_textBoxUserPassword.Error"));
            _textBoxUserPassword.Font = null;
            _errorProvider.SetIconAlignment(_textBoxUserPassword, (ErrorIconAlignment)resources.GetObject("_textBoxUserPassword.IconAlignment"));
            _errorProvider.SetIconPadding(_textBoxUserPassword, (int)resources.GetObject("_textBoxUserPassword.IconPadding"));
            _textBoxUserPassword.Name = "_textBoxUserPassword";
            _textBoxUserPassword.UseSystemPasswordChar = true;
            _textBoxUserPassword.TextChanged += OnTextBoxUserPassword_TextChanged;
            // 
            // _labelDomain
            // 
            _labelDomain.AccessibleDescription = null;
            _labelDomain.AccessibleName = null;
            resources.ApplyResources(_labelDomain, "_labelDomain");
            _errorProvider.SetError(_labelDomain, resources.GetString("_labelDomain.Error"));
            _labelDomain.Font = null;
            _errorProvider.SetIconAlignment(_labelDomain, (ErrorIconAlignment)resources.GetObject("_labelDomain.IconAlignment"));
            _errorProvider.SetIconPadding(_labelDomain, (int)resources.GetObject("_labelDomain.IconPadding"));
            _labelDomain.Name = "_labelDomain";
            // 
            // _textBoxDomain
            // 
            _textBoxDomain.AccessibleDescription = null;
            _textBoxDomain.AccessibleName = null;
            resources.ApplyResources(_textBoxDomain, "_textBoxDomain");
            _textBoxDomain.BackgroundImage = null;
            _errorProvider.SetError(_textBoxDomain, resources.GetString("_textBoxDomain.Error"));
            _textBoxDomain.Font = null;
            _errorProvider.SetIconAlignment(_textBoxDomain, (ErrorIconAlignment)resources.GetObject("_textBoxDomain.IconAlignment"));
            _errorProvider.SetIconPadding(_textBoxDomain, (int)resources.GetObject("_textBoxDomain.IconPadding"));
            _textBoxDomain.Name = "_textBoxDomain";
            _textBoxDomain.TextChanged += OnTextBoxDomain_TextChanged;
            // 
            // _checkBoxUseSSL
            // 
            _checkBoxUseSSL.AccessibleDescription = null;
            _checkBoxUseSSL.AccessibleName = null;
            resources.ApplyResources(_checkBoxUseSSL, "_checkBoxUseSSL");
            _checkBoxUseSSL.BackgroundImage = null;
            _errorProvider.SetError(_checkBoxUseSSL, resources.GetString("_checkBoxUseSSL.Error"));
            _checkBoxUseSSL.Font = null;
            _errorProvider.SetIconAlignment(_checkBoxUseSSL, (ErrorIconAlignment)resources.GetObject("_checkBoxUseSSL.IconAlignment"));
            _errorProvider.SetIconPadding(_checkBoxUseSSL, (int)resources.GetObject("_checkBoxUseSSL.IconPadding"));
            _checkBoxUseSSL.Name = "_checkBoxUseSSL";
            _checkBoxUseSSL.UseVisualStyleBackColor = true;
            _checkBoxUseSSL.CheckedChanged += OnCheckBoxUseSSL_CheckedChanged;
            // 
            // _errorProvider
            // 
            _errorProvider.ContainerControl = this;
            resources.ApplyResources(_errorProvider, "_errorProvider");
            // 
            // _textBoxFromAddress
            // 
            _textBoxFromAddress.AccessibleDescription = null;
            _textBoxFromAddress.AccessibleName = null;
            resources.ApplyResources(_textBoxFromAddress, "_textBoxFromAddress");
            _textBoxFromAddress.BackgroundImage = null;
            _errorProvider.SetError(_textBoxFromAddress, resources.GetString("_textBoxFromAddress.Error"));
            _textBoxFromAddress.Font = null;
            _errorProvider.SetIconAlignment(_textBoxFromAddress, (ErrorIconAlignment)resources.GetObject("_textBoxFromAddress.IconAlignment"));
            _errorProvider.SetIconPadding(_textBoxFromAddress, (int)resources.GetObject("_textBoxFromAddress.IconPadding"));
            _textBoxFromAddress.Name = "_textBoxFromAddress";
            _textBoxFromAddress.TextChanged += OnTextBoxFromAddress_TextChanged;
            _textBoxFromAddress.Validating += OnTextBoxFromAddress_Validating;
            // 
            // _textBoxReplyAddress
            // 
            _textBoxReplyAddress.AccessibleDescription = null;
            _textBoxReplyAddress.AccessibleName = null;
            resources.ApplyResources(_textBoxReplyAddress, "_textBoxReplyAddress");
            _textBoxReplyAddress.BackgroundImage = null;
            _errorProvider.SetError(_textBoxReplyAddress, resources.GetString("_textBoxReplyAddress.Error"));
            _textBoxReplyAddress.Font = null;
            _errorProvider.SetIconAlignment(_textBoxReplyAddress, (ErrorIconAlignment)resources.GetObject("_textBoxReplyAddress.IconAlignment"));
            _errorProvider.SetIconPadding(_textBoxReplyAddress, (int)resources.GetObject("_textBoxReplyAddress.IconPadding"));
            _textBoxReplyAddress.Name = "_textBoxReplyAddress";
            _textBoxReplyAddress.TextChanged += OnTextBoxReplyAddress_TextChanged;
            _textBoxReplyAddress.Validating += OnTextBoxReplyAddress_Validating;
            // 
            // _labelFromAddress
            // 
            _labelFromAddress.AccessibleDescription = null;
            _labelFromAddress.AccessibleName = null;
            resources.ApplyResources(_labelFromAddress, "_labelFromAddress");
            _errorProvider.SetError(_labelFromAddress, resources.GetString("_labelFromAddress.Error"));
            _errorProvider.SetIconAlignment(_labelFromAddress, (ErrorIconAlignment)resources.GetObject("_labelFromAddress.IconAlignment"));
            _errorProvider.SetIconPadding(_labelFromAddress, (int)resources.GetObject("_labelFromAddress.IconPadding"));
            _labelFromAddress.Name = "_labelFromAddress";
            // 
            // _labelReplyAddress
            // 
            _labelReplyAddress.AccessibleDescription = null;
            _labelReplyAddress.AccessibleName = null;
            resources.ApplyResources(_labelReplyAddress, "_labelReplyAddress");
            _errorProvider.SetError(_labelReplyAddress, resources.GetString("_labelReplyAddress.Error"));
            _labelReplyAddress.Font = null;
            _errorProvider.SetIconAlignment(_labelReplyAddress, (ErrorIconAlignment)resources.GetObject("_labelReplyAddress.IconAlignment"));
            _errorProvider.SetIconPadding(_labelReplyAddress, (int)resources.GetObject("_labelReplyAddress.IconPadding"));
            _labelReplyAddress.Name = "_labelReplyAddress";
            // 
            // _label_required
            // 
            _label_required.AccessibleDescription = null;
            _label_required.AccessibleName = null;
            resources.ApplyResources(_label_required, "_label_required");
            _errorProvider.SetError(_label_required, resources.GetString("_label_required.Error"));
            _errorProvider.SetIconAlignment(_label_required, (ErrorIconAlignment)resources.GetObject("_label_required.IconAlignment"));
            _errorProvider.SetIconPadding(_label_required, (int)resources.GetObject("_label_required.IconPadding"));
            _label_required.Name = "_label_required";
            // 
            // SmtpServerInfoEditor
            // 
            AccessibleDescription = null;
            AccessibleName = null;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = null;
            Controls.Add(_label_required);
            Controls.Add(_textBoxReplyAddress);
            Controls.Add(_labelReplyAddress);
            Controls.Add(_textBoxFromAddress);
            Controls.Add(_labelFromAddress);
            Controls.Add(_checkBoxUseSSL);
            Controls.Add(_labelDomain);
            Controls.Add(_labelUserName);
            Controls.Add(_labelUserPassword);
            Controls.Add(_textBoxDomain);
            Controls.Add(_labelSmtpServerPort);
            Controls.Add(_labelSmtpServerName);
            Controls.Add(_textBoxUserPassword);
            Controls.Add(_textBoxSmtpServerName);
            Controls.Add(_textBoxUserName);
            Controls.Add(_textBoxSmtpServerPort);
            _errorProvider.SetError(this, resources.GetString("$this.Error"));
            Font = null;
            _errorProvider.SetIconAlignment(this, (ErrorIconAlignment)resources.GetObject("$this.IconAlignment"));
            _errorProvider.SetIconPadding(this, (int)resources.GetObject("$this.IconPadding"));
            MinimumSize = new Size(424, 166);
            Name = "SmtpServerInfoEditor";
            Load += OnSmtpServerInfoEditor_Load;
            ((ISupportInitialize)_errorProvider).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
