#region Using Directives

using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;


using Ralvatix.Tools;
using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.WebServiceClient.Metadata;
using Ralvatix.Clients.WebServiceClient.Metadata.Import;
using Ralvatix.Clients.WebServiceClient.Resources;

#endregion

namespace Ralvatix.Clients.WebServiceClient.Design
{
    /// <summary>
    /// Представляет элемент управления предоставляющий механизм формирования класса прокси сервиса по файлу прокси.
    /// </summary>
    public partial class ProxyFileBuilderControl : UserControl, ISheet
    {
        #region Private Fields

        /// <summary>
        /// This field is static, so setting HelpTopic changes the topic for every instance of this
        /// control.
        /// </summary>
        static private string _helpTopicId = "WebServiceProxyFileGeneration_Sheet";

        private IProxyFileBuilderController m_Controller;
        private BindingSource m_CodePagesSource = new BindingSource();
        /// <summary>
        /// Stays true until OnLoad has finished its default setup, so the text and encoding changes
        /// made while loading do not report data changes to the controller.
        /// </summary>
        private Boolean m_IsLoad = true; // штатная загрузка

        #endregion Private Fields

        #region Construction and Destruction

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="ProxyFileBuilderControl"/>.
        /// </summary>
        /// <param name="controller">Контроллер.</param>
        /// <exception cref="ArgumentNullException"/>
        public ProxyFileBuilderControl(IProxyFileBuilderController controller)
        {
            // A null controller throws ArgumentNullException, because every check and generation
            // request goes through it.
            Constraints.CheckNotNull(controller, "controller");

            m_Controller = controller;

            InitializeComponent();
        }

        private void InitializeControls()
        {
            // выравнивание иконки красной восклицательной точки на 20px левее, иначае она загоняется под кнопку поиска
            cmpt_ErrorProvider.SetIconPadding(ctrl_ProxyFileTextBox, -20);

            InitEncoding();
            ResetUI();
        }
        private void InitEncoding()
        {
            // The anonymous type's property names must match the ValueMember and DisplayMember
            // strings below. Renaming one of them silently breaks the binding. Each item reads as
            // "name (display name)", e.g. "utf-8 (Unicode (UTF-8))". Mono's EncodingInfo.DisplayName
            // gives its resource key ("Globalization.cp_65001"); the encoding's own name is that text.
            m_CodePagesSource.DataSource = Encoding.GetEncodings().Select(i => new
            {
                Id = i.CodePage,
                Name = String.Format("{0} ({1})", i.Name, i.GetEncoding().EncodingName)
            })
                .ToList();

            ctrl_EncodingComboBox.DataSource = m_CodePagesSource;
            ctrl_EncodingComboBox.ValueMember = "Id";
            ctrl_EncodingComboBox.DisplayMember = "Name";
        }

        /// <summary>
        /// Вызывается при создании элемента управления.
        /// </summary>
        /// <param name="e">Параметры события.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            InitializeControls();

            // ResetUI has left the selection at -1. UTF-8 is the default until SetMetadata applies
            // a stored code page.
            ctrl_EncodingComboBox.SelectedValue = Encoding.UTF8.CodePage;
            // This must come after the UTF-8 default is selected. If it came earlier, that
            // selection would reach the controller as a user change.
            m_IsLoad = false; // первичная загрузка завершена

            UpdateUI();
        }

        /// <summary>
        /// Освобождает ресурсы (managed и unmanaged), используемые элементом управления.
        /// </summary>
        /// <param name="disposing">`true` для освобождения managed и unmanaged ресурсов;
        /// `false` только для освобождения unmanaged ресурсов.</param>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                FinalEncoding();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        private void FinalEncoding()
        {
            // The field is nulled after disposal, so a second Dispose call does nothing here.
            if (m_CodePagesSource != null)
            {
                // The combo box is detached first so that it never reads from the binding source
                // after that source is disposed.
                ctrl_EncodingComboBox.DataSource = null;
                m_CodePagesSource.DataSource = null;
                m_CodePagesSource.Dispose();
                m_CodePagesSource = null;
            }
        }

        #endregion

        #region Private Methods

        private void UpdateUI()
        {
            Boolean isValidFile = false;
            String message = Strings.InvalidFileName;

            if (m_Controller.ValidateFilePath(ctrl_ProxyFileTextBox.Text))
            {
                isValidFile = true;
                message = String.Empty;
            }

            cmpt_ErrorProvider.SetError(ctrl_ProxyFileTextBox, message);

            // Generation can be started only while the path passes the controller's check.
            ctrl_ButtonSearch.Enabled = isValidFile;
        }
        private void ResetUI()
        {
            ctrl_EncodingComboBox.SelectedIndex = -1;
            ctrl_ProxyFileTextBox.Text = String.Empty;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Осуществляет блокировку полей диалога перед поиском
        /// </summary>
        public void BeforeGenerate()
        {
            // The inputs stay locked until AfterGenerate, so the path and encoding cannot change
            // while generation runs.
            ctrl_EncodingComboBox.Enabled = false;
            ctrl_LoadFileButton.Enabled = false;
            ctrl_ButtonSearch.Enabled = false;
        }
        /// <summary>
        /// Осуществляет разблокировку полей диалога после поиска
        /// </summary>
        /// <param name="result">Результат поиска</param>
        public void AfterGenerate(Boolean result)
        {
            ctrl_EncodingComboBox.Enabled = true;
            ctrl_LoadFileButton.Enabled = true;
            ctrl_ButtonSearch.Enabled = true;

            UpdateUI();
        }

        /// <summary>
        /// Устанавливает метаданные в элемент управления.
        /// </summary>
        /// <param name="data">Метаданные.</param>
        public void SetMetadata(IProxyFileMetadata data)
        {
            if (data == null)
            {
                return;
            }
            // The fields are cleared first, so a null FileName leaves the path empty instead of
            // keeping the previous value.
            ResetUI();

            ctrl_EncodingComboBox.SelectedValue = data.CodePage;
            ctrl_ProxyFileTextBox.Text = data.FileName ?? String.Empty;

            UpdateUI();
        }
        /// <summary>
        /// Извлекает метаданные из элемента управления.
        /// </summary>
        /// <param name="data">Метаданные.</param>
        public void GetMetadata(IProxyFileMetadata data)
        {
            if (data == null)
            {
                return;
            }
            data.FileName = ctrl_ProxyFileTextBox.Text;
            // SelectedValue is null while SelectedIndex is -1, and then this unboxing throws.
            // Validate rejects that state, so call this only after it succeeds.
            data.CodePage = (Int32)ctrl_EncodingComboBox.SelectedValue;

            // The config file is looked for beside the proxy file under the same base name, e.g.
            // C:\svc\Proxy.cs gives C:\svc\Proxy.config.
            String configFileName = Path.ChangeExtension(data.FileName, "config");

            // The config file is optional. When the path does not validate, the field is left
            // empty instead of holding a name that would not resolve.
            data.ConfigFileName = m_Controller.ValidateFilePath(configFileName) ?
                configFileName : String.Empty;
        }

        #endregion

        #region ISheet Members

        /// <summary>
        /// Возвращает элемент управления предоставляющий интерфейс листа свойств.
        /// </summary>
        [Browsable(false)]
        public System.Windows.Forms.Control SheetControl
        {
            get { return this; }
        }

        #endregion

        #region IValidated Members

        /// <summary>
        /// Валидация метаданных, собранных с элементов управления, перед записью в исходный объект.
        /// </summary>
        /// <param name="message">Сообщение с описанием ошибки, если валидация не успешна.</param>
        /// <returns><c>true</c>, если валидация успешна, иначе <c>false</c>.</returns>
        public Boolean Validate(out String message)
        {
            message = String.Empty;

            if (!m_Controller.ValidateFilePath(ctrl_ProxyFileTextBox.Text))
            {
                message = Strings.InvalidFileName;
            }

            // Both a valid file path and a selected encoding are required. When only the encoding
            // is missing, the result is false and the message stays empty.
            return message.IsEmpty() && (ctrl_EncodingComboBox.SelectedIndex > -1);
        }

        /// <summary>
        /// Внесение изменений из пользовательского интерфейса в объект метаданных.
        /// Если во время внесения изменений произошла ошибка, то поднимается исключение.
        /// На сложные исключения может производиться аггрегирование.
        /// В случае ошибки внесения данных лист свойств должен выделить ошибочные элементы управления
        /// (например, выставить <see cref="ErrorProvider"/>).
        /// </summary>
        /// <param name="ex">Сложное исключение.</param>
        /// <exception cref="Ralvatix.Tools.Logging.CompoundException"/>
        public Boolean ApplyChanges(CompoundException ex)
        {
            return true;
        }

        #endregion

        #region IHelpSupport Members

        /// <summary>
        /// Возвращает признак доступности хелпа.
        /// </summary>
        [Browsable(false)]
        public Boolean IsHelpAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Возвращает имя файла хелпа.
        /// </summary>
        [Browsable(false)]
        public String HelpFile
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Возвращает или устанавливает идентификатор входа в хелп.
        /// </summary>
        [Browsable(false)]
        public String HelpTopic
        {
            get { return _helpTopicId; }
            set { _helpTopicId = value; }
        }

        #endregion

        #region ISupportNextIterator<ISheet> Members

        /// <summary>
        /// Создает новый экземпляр итератора для поддержки цикла обхода векетора следующих объектов.
        /// </summary>
        /// <returns>Новый экземпляр итератора.</returns>
        public INextIterator<ISheet> CreateNextIterator()
        {
            // This sheet has no following sheets.
            return new EmptyNextIterator<ISheet>();
        }

        #endregion

        #region Event Handlers

        private void ctrl_ProxyFileTextBox_TextChanged(object sender, EventArgs e)
        {
            NotifyDataChanged();
            // The text box is read-only, so the text changes only through the file dialog,
            // SetMetadata or ResetUI.
            UpdateUI();
        }
        private void ctrl_EncodingComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            NotifyDataChanged();
        }

        private void ctrl_ButtonSearch_Click(object sender, EventArgs e)
        {
            m_Controller.GenerateByProxyFile();
        }

        private void ctrl_LoadFileButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog()
            {
                InitialDirectory = String.Empty,
                CheckPathExists = true,
                CheckFileExists = true,
                Multiselect = false,
                Filter = Strings.ProxyFileTemplates,
                FilterIndex = 1
            };

            // The dialog opens in the folder of the current path and preselects the file when that
            // file still exists.
            if (!ctrl_ProxyFileTextBox.Text.IsEmpty())
            {
                String folder = System.IO.Path.GetDirectoryName(ctrl_ProxyFileTextBox.Text);
                if (Directory.Exists(folder))
                {
                    dialog.InitialDirectory = folder;
                }

                if (File.Exists(ctrl_ProxyFileTextBox.Text))
                {
                    dialog.FileName = ctrl_ProxyFileTextBox.Text;
                }
            }

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                ctrl_ProxyFileTextBox.Text = dialog.FileName;
            }
            dialog.Dispose();
            // This also runs when the dialog is cancelled, so the error icon and the search button
            // reflect the current text.
            UpdateUI();
        }


        #endregion

        #region Internal Methods

        /// <summary>
        /// Нотификация о том, что было изменены данные в пользовательском интерфейсе.
        /// </summary>
        private void NotifyDataChanged()
        {
            if (!m_IsLoad)
            {
                // Changes are reported to the controller only after the initial load.
                m_Controller.OnDataProxyFileSheetChanged();
            }
        }

        #endregion
    }
}
