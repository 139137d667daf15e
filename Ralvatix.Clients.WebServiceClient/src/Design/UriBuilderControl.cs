using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Clients.WebServiceClient.Design.Settings;
using Ralvatix.Clients.WebServiceClient.Metadata;
using Ralvatix.Clients.WebServiceClient.Metadata.Import;
using Ralvatix.Clients.WebServiceClient.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Iterator;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Clients.WebServiceClient.Design
{
    /// <summary>
    /// Элемент управления, выполняющий создание промаркированного URI-адреса.
    /// </summary>
    public class UriBuilderControl : UserControl
        , ISheet
        , IValidated
        , IHelpSupport
        , ISupportNextIterator<ISheet>
    {
        #region Constants

        /// <summary>
        /// Имя секции в конфигурационном файле.
        /// </summary>
        public const string SectionName = "UriMetadataConfigSection";

        /// <summary>
        /// Максимальное количество маркированных URI-адресов, запоминаемых для последующего использования.
        /// </summary>
        private const int MaxCountSavedAddresses = 16;

        #endregion

        #region Constructors

        /// <summary>
        /// Создание нового экземпляра класса <see cref="global::Ralvatix.Clients.WebServiceClient.Design.UriBuilderControl"/>
        /// </summary>
        /// <param name="controller">
        /// Контроллер, на который возложена задача создания обработчика для сбора
        /// метаданных.
        /// </param>
        public UriBuilderControl(IUriBuilderController controller)
        {
            Constraints.CheckNotNull(controller, nameof(controller));

            m_Controller = controller;
            m_Addresses = new List<string>();

            // Инициализация компонентов.
            InitializeComponent();
            InitializeControls();
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Получение имени секции "по-умолчанию".
        /// </summary>
        /// <returns>Имя секции.</returns>
        public static string GetDefaultSectionName()
        {
            return UriBuilderControl.SectionName;
        }

        /// <summary>
        /// Загрузка конфигурации.
        /// </summary>
        /// <returns>Конфигурация приложения.</returns>
        public static Configuration LoadConfiguration()
        {
            Configuration configuration;

            // The lock is keyed by a fixed GUID, so every caller that opens this assembly
            // configuration shares one file-level lock while reading it.
            using (new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                // The per-user roaming and local levels are merged, so recent addresses follow the
                // user and are not shared between users of the machine.
                configuration =
                    HostConfiguration.Instance.OpenAssemblyConfiguration("Ralvatix.ObjectModel.WebServicesWindows", ConfigurationUserLevel.PerUserRoamingAndLocal);
            }

            return configuration;
        }

        /// <summary>
        /// Сохранение состояния.
        /// </summary>
        public void SaveState()
        {
            var configuration = UriBuilderControl.LoadConfiguration();
            var section = GetConfigurationSection(configuration, true);

            // Запись состояния в секцию.
            this.SaveState(section);

            UriBuilderControl.SaveConfiguration(configuration, this);
        }

        /// <summary>
        /// Сохранение конфигурации.
        /// </summary>
        /// <param name="configuration">Конфигурация приложения.</param>
        /// <param name="window">Окно вызова.</param>
        public static void SaveConfiguration(Configuration configuration, System.Windows.Forms.IWin32Window window)
        {
            // A failed save is only logged against the calling window. The in-memory address list
            // stays as it was, so the page keeps working and only persistence is lost for that
            // change.
            try
            {
                configuration.Save();
            }
            catch (Exception ex)
            {
                Log.TraceError(Log.System, ex, window);
            }
        }

        /// <summary>
        /// Получение секции, содержащей настройки окна.
        /// </summary>
        /// <param name="configuration">Конфигурация.</param>
        /// <param name="create">Признак необходимости создания секции.</param>
        /// <param name="sectionName">Имя секции.</param>
        /// <returns>Найденная секция.</returns>
        public static UriMetadataConfigSection GetConfigurationSection(Configuration configuration, bool create, string sectionName)
        {
            // The cast throws if a section of this name exists with another type; a missing
            // section yields null.
            UriMetadataConfigSection result = (UriMetadataConfigSection)configuration.GetSection(sectionName);
            // A section is created only on request, so loading at start-up never adds an empty
            // section, while saving always has one to write into.
            if ((result == null) && create)
            {
                result = new UriMetadataConfigSection();
                configuration.Sections.Add(sectionName, result);
            }

            return result;
        }

        /// <summary>
        /// Получение секции, содержащей настройки окна.
        /// </summary>
        /// <param name="configuration">Конфигурация.</param>
        /// <param name="create">Признак необходимости создания секции.</param>
        /// <returns>Найденная секция.</returns>
        public static UriMetadataConfigSection GetConfigurationSection(Configuration configuration, bool create)
        {
            return UriBuilderControl.GetConfigurationSection(configuration, create, UriBuilderControl.GetDefaultSectionName());
        }

        /// <summary>
        /// Сохранить состояние.
        /// </summary>
        /// <param name="section">Секция с настройками.</param>
        public void SaveState(UriMetadataConfigSection section)
        {
            // The whole list replaces the stored array, so the stored order and the sixteen-entry
            // limit both follow the in-memory list.
            section.UriAddresses = this.Addresses.ToArray();
        }

        /// <summary>
        /// Загрузить состояние.
        /// </summary>
        /// <param name="section">Секция с настройками.</param>
        public void LoadState(UriMetadataConfigSection section)
        {
            // A null section means no saved settings yet, and the list stays empty.
            if (section == null) return;

            if (section.UriAddresses != null)
            {
                // Skipping names already in the list keeps the list free of duplicates, even if
                // the stored array holds repeats.
                foreach (string uri in section.UriAddresses.Where(name => !this.Addresses.Contains(name)))
                {
                    this.Addresses.Add(uri);
                }
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Список стандартных привязок, настроенных для компонента.
        /// </summary>
        private BindingSource m_CommonBindings = new BindingSource();

        /// <summary>
        /// Список стандартных поведений, настроенных для компонента.
        /// </summary>
        private BindingSource m_CommonBehaviors = new BindingSource();

        /// <summary>
        /// Контроллер, на который возложена задача создания обработчика для сбора
        /// метаданных.
        /// </summary>
        private IUriBuilderController m_Controller;

        /// <summary>
        /// Список URI-адреосов.
        /// </summary>
        private List<string> m_Addresses;

        /// <summary>
        /// Флаг "Load".
        /// </summary>
        private bool m_IsLoad = true;

        /// <summary>
        /// Components owned by the designer container are released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ErrorProvider cmpt_ErrorProvider;
        private System.Windows.Forms.CheckBox ctrl_CheckBoxAsync;
        private System.Windows.Forms.ComboBox ctrl_ComboBoxBehavior;
        private System.Windows.Forms.Label ctrl_LabelMetaData;
        private System.Windows.Forms.Label ctrl_LabelCommonBehavior;
        private System.Windows.Forms.Button ctrl_ButtonSearch;
        private System.Windows.Forms.ComboBox ctrl_ComboBoxBinding;
        private System.Windows.Forms.Label ctrl_LabelCommonBinding;
        private System.Windows.Forms.ComboBox ctrl_ComboBoxUri;
        private System.Windows.Forms.Label ctrl_LabelProtocol;
        private System.Windows.Forms.ComboBox ctrl_ComboBoxProtocol;

        #endregion

        #region Properties

        /// <summary>
        /// Видимость компонента запуска асинхронных операций.
        /// </summary>
        public bool IsAsyncVisible
        {
            get { return this.ctrl_CheckBoxAsync.Visible; }
            set { this.ctrl_CheckBoxAsync.Visible = value; }
        }

        #endregion

        #region Addresses

        /// <summary>
        /// Коллекция введённых пользователем маркированных URI-адресов.
        /// </summary>
        private List<string> Addresses
        {
            get { return this.m_Addresses; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Выполняет инициализацию компонентов.
        /// </summary>
        private void InitializeControls()
        {
            // Загрузка списка маркированных URI-адресов.
            this.LoadState(UriBuilderControl.GetConfigurationSection(UriBuilderControl.LoadConfiguration(), false));

            // Suggestions come from the combo box items, so they show only addresses already
            // loaded into the list.
            this.ctrl_ComboBoxUri.AutoCompleteMode = AutoCompleteMode.Suggest;
            this.ctrl_ComboBoxUri.AutoCompleteSource = AutoCompleteSource.ListItems;
            // DropDown style lets the user type a new address as well as pick a saved one.
            this.ctrl_ComboBoxUri.DropDownStyle = ComboBoxStyle.DropDown;
        }

        /// <summary>
        /// Выполняет загрузку компонентов.
        /// </summary>
        private void LoadControls()
        {
            // Each address is inserted at position 0, so walking the list backwards keeps the same
            // order in the combo box. For example, the list [a, b, c] inserts c, then b, then a,
            // which gives a, b, c.
            foreach (string uri in this.m_Addresses.AsEnumerable().Reverse())
            {
                this.AddAddressInComboBox(0, uri);
            }

            foreach (EnumBinder mode in EnumBinder.GetCollection(typeof(MetadataModeUri)))
            {
                this.ctrl_ComboBoxProtocol.Items.Add(mode);
            }

            // The controller's key/value pairs become anonymous items. The key is the value member
            // and the name is the display member, so SelectedValue holds the key and GetMetadata
            // casts it to Guid.
            var bindings = this.m_Controller.GetBindingNames();
            this.m_CommonBindings.DataSource = bindings.Select(i => new { IdBinding = i.Key, NameBinding = i.Value }).ToList();
            this.ctrl_ComboBoxBinding.DataSource = this.m_CommonBindings;
            this.ctrl_ComboBoxBinding.ValueMember = "IdBinding";
            this.ctrl_ComboBoxBinding.DisplayMember = "NameBinding";

            var behaviors = this.m_Controller.GetBehaviorNames();
            this.m_CommonBehaviors.DataSource = behaviors.Select(i => new { IdBehavior = i.Key, NameBehavior = i.Value }).ToList();
            this.ctrl_ComboBoxBehavior.DataSource = this.m_CommonBehaviors;
            this.ctrl_ComboBoxBehavior.ValueMember = "IdBehavior";
            this.ctrl_ComboBoxBehavior.DisplayMember = "NameBehavior";

            // Очистка интерфейса.
            this.ResetUI();
        }

        /// <summary>
        /// Обработчик события "OnLoad".
        /// </summary>
        /// <param name="e">Аргументы события.</param>
        protected override void OnLoad(EventArgs e)
        {
            // Controls are filled in OnLoad, not in the constructor, and m_IsLoad stays true until
            // the defaults are selected. Because of this, the selection changes made while loading
            // do not report a data change to the controller.
            base.OnLoad(e);

            // Инициализация компонентов.
            this.LoadControls();

            // The first entry of each list is only selected when the list is non-empty; an empty
            // list leaves index -1, and Validate then fails.
            if (this.ctrl_ComboBoxProtocol.Items.Count > 0)
            {
                this.ctrl_ComboBoxProtocol.SelectedIndex = 0;
            }

            if (this.ctrl_ComboBoxBinding.Items.Count > 0)
            {
                this.ctrl_ComboBoxBinding.SelectedIndex = 0;
            }

            if (this.ctrl_ComboBoxBehavior.Items.Count > 0)
            {
                this.ctrl_ComboBoxBehavior.SelectedIndex = 0;
            }

            // Clearing the flag before UpdateUI lets later user edits reach the controller.
            this.m_IsLoad = false;
            this.UpdateUI();
        }

        /// <summary>
        /// Освобождение используемых ресурсов.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The data sources are detached before the controls are disposed.
                this.FinalizeControls();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Выполняет освобождение источников данных компонентов.
        /// </summary>
        private void FinalizeControls()
        {
            // The combo box is detached from the BindingSource before the source is cleared and
            // disposed, so it never reads from a disposed source. Setting the field to null makes
            // a second Dispose call skip this block.
            if (this.m_CommonBehaviors != null)
            {
                this.ctrl_ComboBoxBehavior.DataSource = null;

                this.m_CommonBehaviors.DataSource = null;
                this.m_CommonBehaviors.Dispose();
                this.m_CommonBehaviors = null;
            }

            if (this.m_CommonBindings != null)
            {
                this.ctrl_ComboBoxBinding.DataSource = null;

                this.m_CommonBindings.DataSource = null;
                this.m_CommonBindings.Dispose();
                this.m_CommonBindings = null;
            }
        }

        /// <summary>
        /// Поиск позиции маркированного URI-адреса по значению в выпадающем списке URI-адресов.
        /// </summary>
        /// <param name="value">Маркированный URI-адрес.</param>
        /// <returns>Позиция URI-адреса.</returns>
        private int FindAddressIndexFromComboBox(string value)
        {
            // IndexOf compares by item equality, so for strings the match is exact and
            // case-sensitive.
            return this.ctrl_ComboBoxUri.Items.IndexOf(value);
        }

        /// <summary>
        /// Добавление маркированного URI-адреса в выпадающий список.
        /// </summary>
        /// <param name="index">Позиция, где необходимо произвести добавление.</param>
        /// <param name="value">Добавляемый маркированный URI-адрес.</param>
        /// <returns>Истина, если что-либо было добавлено.</returns>
        private bool AddAddressInComboBox(int index, string value)
        {
            bool result = false;

            // An address already in the list is not inserted again; it is only selected.
            int objectIndex = this.FindAddressIndexFromComboBox(value);
            if (objectIndex == -1)
            {
                // An index outside 0..Count appends at the end; Count itself is a valid insert
                // position.
                objectIndex = ((index < 0) || (index > this.ctrl_ComboBoxUri.Items.Count)) ? this.ctrl_ComboBoxUri.Items.Count : index;
                this.ctrl_ComboBoxUri.Items.Insert(objectIndex, value);

                result = true;
            }

            // The address becomes the current one whether it was inserted or already present.
            this.ctrl_ComboBoxUri.SelectedIndex = objectIndex;
            this.ctrl_ComboBoxUri.Text = value;

            return result;
        }

        /// <summary>
        /// Удаление маркированного URI-адреса из выпадающего списка.
        /// </summary>
        /// <param name="index">Позиция удаляемого маркированного URI-адреса.</param>
        /// <param name="value">Удаляемый маркированный URI-адрес.</param>
        private void DeleteAddressFromComboBox(int index, string value)
        {
            // On an empty list there is nothing to remove, and nothing else changes.
            if (this.ctrl_ComboBoxUri.Items.Count < 1) return;

            int objectIndex = ((index < 0) || (index > this.ctrl_ComboBoxUri.Items.Count)) ? (this.ctrl_ComboBoxUri.Items.Count - 1) : index;
            // A non-empty value takes priority over the index. If the value is not found, nothing
            // is removed, even when the index was valid.
            if (!string.IsNullOrEmpty(value))
            {
                objectIndex = this.FindAddressIndexFromComboBox(value);
            }

            if (objectIndex == -1) return;

            this.ctrl_ComboBoxUri.Items.RemoveAt(objectIndex);

            // When the last item is removed, the text and selection are cleared so no stale
            // address stays shown.
            if (this.ctrl_ComboBoxUri.Items.Count <= 0)
            {
                this.ctrl_ComboBoxUri.Text = string.Empty;
                this.ctrl_ComboBoxUri.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Добавление маркированного URI-адреса.
        /// </summary>
        /// <param name="index">Позиция вставки маркированного URI-адреса.</param>
        /// <param name="value">Добавляемый маркированный URI-адрес.</param>
        private void AddAddress(int index, string value)
        {
            // Empty addresses are never stored.
            if (string.IsNullOrEmpty(value)) return;

            bool hasChanges = false;
            if (!this.m_Addresses.Contains(value))
            {
                // The list is capped at MaxCountSavedAddresses. When it is full, the last entry,
                // the oldest when new ones go to position 0, is dropped first. For example, with
                // 16 entries, adding a 17th removes index 15 and then inserts the new one at 0.
                if (m_Addresses.Count >= MaxCountSavedAddresses)
                {
                    this.DeleteAddress(-1, null);
                }

                // An index outside 0..Count appends at the end.
                this.m_Addresses.Insert(((index < 0) || (index > this.m_Addresses.Count)) ? this.m_Addresses.Count : index, value);
                hasChanges = true;
            }

            // The combo box is updated even when the address is already in the list, so it becomes
            // selected. Settings are written only if the list or the combo box actually changed.
            hasChanges |= this.AddAddressInComboBox(index, value);
            if (hasChanges)
            {
                this.SaveState();
            }
        }

        /// <summary>
        /// Удаление маркированного URI-адреса.
        /// </summary>
        /// <param name="index">Позиция удаляемого маркированного URI-адреса.</param>
        /// <param name="value">Удаляемый маркированный URI-адрес.</param>
        private void DeleteAddress(int index, string value)
        {
            if (this.m_Addresses.Count > 0)
            {
                if (string.IsNullOrEmpty(value))
                {
                    // An out-of-range index, or no value, removes the last entry, which is the
                    // oldest.
                    int objectIndex = ((index < 0) || (index > this.m_Addresses.Count)) ? -1 : index;
                    this.m_Addresses.RemoveAt(((objectIndex < 0) ? (this.m_Addresses.Count - 1) : index));
                }
                else
                {
                    this.m_Addresses.Remove(value);
                }
            }

            // The same index and value are passed on, so the combo box loses the same entry as the
            // list.
            this.DeleteAddressFromComboBox(index, value);
        }

        /// <summary>
        /// Обновление состояния элементов управления.
        /// </summary>
        private void UpdateUI()
        {
            bool enabled = false;
            string message = Strings.NeededUriAddress;

            // The search button is enabled and the error mark is cleared only while the controller
            // accepts the typed text as an address.
            if (m_Controller.ValidateUriAddress(this.ctrl_ComboBoxUri.Text) == true)
            {
                enabled = true;
                message = string.Empty;
            }

            this.cmpt_ErrorProvider.SetError(this.ctrl_ComboBoxUri, message);

            this.ctrl_ButtonSearch.Enabled = enabled;
        }

        /// <summary>
        /// Сброс состояния элементов управления.
        /// </summary>
        private void ResetUI()
        {
            this.ctrl_ComboBoxUri.SelectedIndex = -1;
            this.ctrl_ComboBoxUri.Text = string.Empty;
        }

        #endregion

        #region Metadata

        /// <summary>
        /// Запуск построения обработчика.
        /// </summary>
        public void BeforeGenerate()
        {
            // All inputs are disabled while the handler is being built, so the user cannot change
            // the data being used.
            this.ctrl_ComboBoxUri.Enabled = false;
            this.ctrl_CheckBoxAsync.Enabled = false;
            this.ctrl_ComboBoxProtocol.Enabled = false;
            this.ctrl_ComboBoxBinding.Enabled = false;
            this.ctrl_ComboBoxBehavior.Enabled = false;
            this.ctrl_ButtonSearch.Enabled = false;
        }

        /// <summary>
        /// Завершение построения обработчика.
        /// </summary>
        /// <param name="result">Результат построения обработчика.</param>
        public void AfterGenerate(bool result)
        {
            // AfterGenerate re-enables everything whatever the result. UpdateUI then disables the
            // search button again if the address is not valid.
            this.ctrl_ComboBoxUri.Enabled = true;
            this.ctrl_CheckBoxAsync.Enabled = true;
            this.ctrl_ComboBoxProtocol.Enabled = true;
            this.ctrl_ComboBoxBinding.Enabled = true;
            this.ctrl_ComboBoxBehavior.Enabled = true;
            this.ctrl_ButtonSearch.Enabled = true;

            this.UpdateUI();
        }

        /// <summary>
        /// Установка метаданных.
        /// </summary>
        /// <param name="data">Метаданные.</param>
        public void SetMetadata(IUriMetadata data)
        {
            // A null value leaves the page as it is.
            if (data == null) return;

            // Сброс состояния элементов управления.
            this.ResetUI();

            // Установка элементов управления.
            this.AddAddress(0, data.UriAbsoluteAddress);
            this.ctrl_CheckBoxAsync.Checked = data.IsAsync;

            // SelectedItem is matched by equality against the EnumBinder items; if nothing
            // matches, the selection does not change.
            this.ctrl_ComboBoxProtocol.SelectedItem = data.Mode;
            this.ctrl_ComboBoxBinding.SelectedValue = data.BindingId;
            this.ctrl_ComboBoxBehavior.SelectedValue = data.BehaviorId;

            // Обновление состояния компонентов.
            this.UpdateUI();
        }

        /// <summary>
        /// Получение метаданных.
        /// </summary>
        /// <param name="data">Метаданные.</param>
        public void GetMetadata(IUriMetadata data)
        {
            if (data == null) return;

            data.UriAbsoluteAddress = this.ctrl_ComboBoxUri.Text;
            // The casts assume a selection exists in each list. Validate checks this, because a
            // null selection would make the casts throw.
            data.Mode = (MetadataModeUri)((EnumBinder)this.ctrl_ComboBoxProtocol.SelectedItem).Value;
            data.IsAsync = this.ctrl_CheckBoxAsync.Checked;
            // SelectedValue holds the Guid key set as ValueMember in LoadControls.
            data.BindingId = (Guid)this.ctrl_ComboBoxBinding.SelectedValue;
            data.BehaviorId = (Guid)this.ctrl_ComboBoxBehavior.SelectedValue;
        }

        #endregion

        #region ISheet Members

        /// <summary>
        /// Контрол страницы.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Control SheetControl
        {
            get
            {
                return this;
            }
        }

        #endregion

        #region IValidated members

        /// <summary>
        /// Выполнение валидации.
        /// </summary>
        /// <param name="message">Сообщение с результатом валидации.</param>
        /// <returns>Результат валидации.</returns>
        public bool Validate(out string message)
        {
            // An empty message means the address is valid. The result is true only when the
            // address is valid and the protocol, binding and behaviour each have a selection.
            message = string.Empty;

            // Проверка адреса.
            if (!m_Controller.ValidateUriAddress(this.ctrl_ComboBoxUri.Text))
            {
                message = Strings.NeededUriAddress;
            }

            return ((StringUtilities.IsEmpty(message)) && 
                (ctrl_ComboBoxProtocol.SelectedIndex > -1) &&
                (ctrl_ComboBoxBinding.SelectedIndex > -1) &&
                (ctrl_ComboBoxBehavior.SelectedIndex > -1));
        }

        /// <summary>
        /// Применение изменений.
        /// </summary>
        /// <param name="ex">Нажатие пользователем кнопки "Применить" (OK).</param>
        /// <returns>Да, если разработчик сможет применить изменения.</returns>
        public bool ApplyChanges(CompoundException ex)
        {
            // The page keeps nothing to apply. Its data is read through GetMetadata.
            return true;
        }

        #endregion

        #region IHelpSupport members

        /// <summary>
        /// Определяет, доступна ли для объекта справка.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool IsHelpAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Возвращает путь к файлу справки.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string HelpFile
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The field is static, so setting HelpTopic on one instance changes it for every instance.
        /// </summary>
        private static string _helpTopicId = "CreateWebService";

        /// <summary>
        /// Возвращает или задает текущий раздел справки.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public string HelpTopic
        {
            get { return _helpTopicId; }
            set { _helpTopicId = value; }
        }

        #endregion

        #region ISupportNextIterator<ISheet> Members

        /// <summary>
        /// Создать итератора.
        /// </summary>
        /// <returns>Итератор.</returns>
        public INextIterator<ISheet> CreateNextIterator()
        {
            // There is no following sheet after this page.
            return new EmptyNextIterator<ISheet>();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Обработчик события <see cref="Control.TextChanged"/>.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events that occur when the text of <see cref="ComboBox"/> changes.</param>
        private void ctrl_ComboBoxUri_TextChanged(object sender, EventArgs e)
        {
            // Any text edit is reported to the controller (once loading is done), and the button
            // state is rechecked on every keystroke.
            this.NotifyDataChanged();

            // Обновление состояния компонентов.
            this.UpdateUI();
        }

        /// <summary>
        /// Обработчик события <see cref="ComboBox.SelectedIndexChanged"/>.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events that occur when the selected item of <see cref="ComboBox"/> changes.</param>
        private void ctrl_ComboBoxUri_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Обработчик события <see cref="ComboBox.SelectedIndexChanged"/>.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events that occur when the selected item of <see cref="ComboBox"/> changes.</param>
        private void ctrl_ComboBoxBehavior_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.NotifyDataChanged();
        }

        /// <summary>
        /// Обработчик события <see cref="ComboBox.SelectedIndexChanged"/>.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events that occur when the selected item of <see cref="ComboBox"/> changes.</param>
        private void ctrl_ComboBoxBinding_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.NotifyDataChanged();
        }

        /// <summary>
        /// Обработчик события <see cref="ComboBox.SelectedIndexChanged"/>.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events that occur when the selected item of <see cref="ComboBox"/> changes.</param>
        private void ctrl_ComboBoxProtocol_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.NotifyDataChanged();
        }

        /// <summary>
        /// Обработчик события <see cref="CheckBox.CheckedChanged"/>.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events that occur when the <see cref="CheckBox.Checked"/> has changed.</param>
        private void ctrl_CheckBoxAsync_CheckedChanged(object sender, EventArgs e)
        {
            this.NotifyDataChanged();
        }

        /// <summary>
        /// The handle KeyPress event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events that occur when the control has focus and the user presses key.</param>
        private void ctrl_ComboBoxUri_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter is handled; other keys go through unchanged.
            if (e.KeyChar != (char)Keys.Return) return;

            string uri = this.ctrl_ComboBoxUri.Text;

            // Enter replaces the typed text with the controller's normalised address, and the
            // TextChanged handler then revalidates it.
            this.ctrl_ComboBoxUri.Text = m_Controller.ConvertToUriAddress(uri);
            this.ctrl_ComboBoxUri.SelectAll();

            // Prevents the sound of the carriage.
            e.Handled = true;
        }

        /// <summary>
        /// Обработчик события <see cref="Control.Click"/>.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Events that occur when the user clicks the button.</param>
        private void ctrl_ButtonSearch_Click(object sender, EventArgs e)
        {
            // The address is remembered only when generation succeeds. It is inserted at position
            // 0 so it shows first in the recent list.
            if (this.m_Controller.GenerateByUri())
            {
                this.AddAddress(0, this.ctrl_ComboBoxUri.Text);
            }
        }

        /// <summary>
        /// Информирование о новых данных.
        /// </summary>
        private void NotifyDataChanged()
        {
            // While m_IsLoad is true, data changes are not reported; this covers the setup done in
            // OnLoad.
            if (!this.m_IsLoad)
            {
                this.m_Controller.OnDataUriSheetChanged();
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Инициализация элементов управления.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UriBuilderControl));
            this.cmpt_ErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.ctrl_CheckBoxAsync = new System.Windows.Forms.CheckBox();
            this.ctrl_ComboBoxBehavior = new System.Windows.Forms.ComboBox();
            this.ctrl_LabelMetaData = new System.Windows.Forms.Label();
            this.ctrl_LabelCommonBehavior = new System.Windows.Forms.Label();
            this.ctrl_ButtonSearch = new System.Windows.Forms.Button();
            this.ctrl_ComboBoxBinding = new System.Windows.Forms.ComboBox();
            this.ctrl_LabelCommonBinding = new System.Windows.Forms.Label();
            this.ctrl_ComboBoxUri = new System.Windows.Forms.ComboBox();
            this.ctrl_LabelProtocol = new System.Windows.Forms.Label();
            this.ctrl_ComboBoxProtocol = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this.cmpt_ErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // cmpt_ErrorProvider
            // 
            this.cmpt_ErrorProvider.ContainerControl = this;
            // 
            // ctrl_CheckBoxAsync
            // 
            resources.ApplyResources(this.ctrl_CheckBoxAsync, "ctrl_CheckBoxAsync");
            this.ctrl_CheckBoxAsync.Name = "ctrl_CheckBoxAsync";
            this.ctrl_CheckBoxAsync.UseVisualStyleBackColor = true;
            this.ctrl_CheckBoxAsync.CheckedChanged += new System.EventHandler(this.ctrl_CheckBoxAsync_CheckedChanged);
            // 
            // ctrl_ComboBoxBehavior
            // 
            resources.ApplyResources(this.ctrl_ComboBoxBehavior, "ctrl_ComboBoxBehavior");
            this.ctrl_ComboBoxBehavior.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrl_ComboBoxBehavior.FormattingEnabled = true;
            this.ctrl_ComboBoxBehavior.Name = "ctrl_ComboBoxBehavior";
            this.ctrl_ComboBoxBehavior.SelectedIndexChanged += new System.EventHandler(this.ctrl_ComboBoxBehavior_SelectedIndexChanged);
            // 
            // ctrl_LabelMetaData
            // 
            resources.ApplyResources(this.ctrl_LabelMetaData, "ctrl_LabelMetaData");
            this.ctrl_LabelMetaData.Name = "ctrl_LabelMetaData";
            // 
            // ctrl_LabelCommonBehavior
            // 
            resources.ApplyResources(this.ctrl_LabelCommonBehavior, "ctrl_LabelCommonBehavior");
            this.ctrl_LabelCommonBehavior.Name = "ctrl_LabelCommonBehavior";
            // 
            // ctrl_ButtonSearch
            // 
            resources.ApplyResources(this.ctrl_ButtonSearch, "ctrl_ButtonSearch");
            this.ctrl_ButtonSearch.Name = "ctrl_ButtonSearch";
            this.ctrl_ButtonSearch.UseVisualStyleBackColor = true;
            this.ctrl_ButtonSearch.Click += new System.EventHandler(this.ctrl_ButtonSearch_Click);
            // 
            // ctrl_ComboBoxBinding
            // 
            resources.ApplyResources(this.ctrl_ComboBoxBinding, "ctrl_ComboBoxBinding");
            this.ctrl_ComboBoxBinding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrl_ComboBoxBinding.FormattingEnabled = true;
            this.ctrl_ComboBoxBinding.Name = "ctrl_ComboBoxBinding";
            this.ctrl_ComboBoxBinding.SelectedIndexChanged += new System.EventHandler(this.ctrl_ComboBoxBinding_SelectedIndexChanged);
            // 
            // ctrl_LabelCommonBinding
            // 
            resources.ApplyResources(this.ctrl_LabelCommonBinding, "ctrl_LabelCommonBinding");
            this.ctrl_LabelCommonBinding.Name = "ctrl_LabelCommonBinding";
            // 
            // ctrl_ComboBoxUri
            // 
            resources.ApplyResources(this.ctrl_ComboBoxUri, "ctrl_ComboBoxUri");
            this.ctrl_ComboBoxUri.FormattingEnabled = true;
            this.ctrl_ComboBoxUri.Name = "ctrl_ComboBoxUri";
            this.ctrl_ComboBoxUri.SelectedIndexChanged += new System.EventHandler(this.ctrl_ComboBoxUri_SelectedIndexChanged);
            this.ctrl_ComboBoxUri.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ctrl_ComboBoxUri_KeyPress);
            this.ctrl_ComboBoxUri.TextChanged += new System.EventHandler(this.ctrl_ComboBoxUri_TextChanged);
            // 
            // ctrl_LabelProtocol
            // 
            resources.ApplyResources(this.ctrl_LabelProtocol, "ctrl_LabelProtocol");
            this.ctrl_LabelProtocol.Name = "ctrl_LabelProtocol";
            // 
            // ctrl_ComboBoxProtocol
            // 
            resources.ApplyResources(this.ctrl_ComboBoxProtocol, "ctrl_ComboBoxProtocol");
            this.ctrl_ComboBoxProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ctrl_ComboBoxProtocol.FormattingEnabled = true;
            this.ctrl_ComboBoxProtocol.Name = "ctrl_ComboBoxProtocol";
            this.ctrl_ComboBoxProtocol.SelectedIndexChanged += new System.EventHandler(this.ctrl_ComboBoxProtocol_SelectedIndexChanged);
            // 
            // UriBuilderControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ctrl_CheckBoxAsync);
            this.Controls.Add(this.ctrl_ComboBoxBehavior);
            this.Controls.Add(this.ctrl_LabelMetaData);
            this.Controls.Add(this.ctrl_LabelCommonBehavior);
            this.Controls.Add(this.ctrl_ButtonSearch);
            this.Controls.Add(this.ctrl_ComboBoxBinding);
            this.Controls.Add(this.ctrl_LabelCommonBinding);
            this.Controls.Add(this.ctrl_ComboBoxUri);
            this.Controls.Add(this.ctrl_LabelProtocol);
            this.Controls.Add(this.ctrl_ComboBoxProtocol);
            this.Name = "UriBuilderControl";
            ((System.ComponentModel.ISupportInitialize)(this.cmpt_ErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
