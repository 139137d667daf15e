/*
 * Shows alarm events from an IAlarmManager in a virtual-mode list, with a toolbar for severity and
 * type filters, freezing, column setup, printing and help, and a status strip with the total and
 * filtered counts. An EventsWindowController is built each time a non-null manager is assigned.
 * Filters are registered at once, or retried once a second by a timer until the manager's types
 * dictionary can be read, and only then are the filter and freeze buttons enabled. The list asks
 * for each visible row through RetrieveVirtualItem, which turns the controller's event into cells
 * according to the configured column types. Controller callbacks go through UpdateControl, which
 * moves work onto the UI thread when needed. Column layout and the host form's size and position
 * are read from and written to one per-user configuration section, each time under a FileSync with
 * the same fixed identifier.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using TD.SandBar;

using Ralvatix.Tools;
using Ralvatix.Tools.Controls;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.Synchronization;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;

using Ralvatix.ObjectModel.AlarmService.GraphicalElement.Settings;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement.Editors;
using Ralvatix.ObjectModel.AlarmService.Printing.Design;
using Ralvatix.ObjectModel.AlarmService.Printing;
using Ralvatix.ObjectModel.AlarmService.Resources;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement
{
	/// <summary>
	/// Контрол отображения списка событий.
    /// </summary>
    internal class EventsWindow : System.Windows.Forms.UserControl, IEventsSource
    {
        #region Константы

        /// <summary>
        /// Константа фильтра событий по важности.
        /// </summary>
        private const string SEVERITY_FILTER = "SeverityFilter";

        /// <summary>
        /// Константа фильтра событий по типу.
        /// </summary>
        private const string TYPE_FILTER = "TypeFilter";

        /// <summary>
        /// Имя темы справки, отвечающей за окно событий проекта.
        /// </summary>
        internal const string HelpTopicId = "ProjectElementEventsWindow";

        #endregion        

        #region Поля

        /// <summary>
        /// <see cref="IAlarmManager"/>
        /// </summary>
        private IAlarmManager m_manager;

        /// <summary>
        /// <see cref="EventsWindowController"/>
        /// </summary>
        private EventsWindowController m_eventsController;

        /// <summary>
        /// Словарь типов событий.
        /// </summary>
        private ITypesDictionary m_typesDictionary;

        /// <summary>
        /// Панель инструментов.
        /// </summary>
        private TD.SandBar.ToolBar m_toolBar;

        /// <summary>
        /// Таймер повторной регистрации фильтров.
        /// </summary>
        private System.Windows.Forms.Timer m_startTimer;

        /// <summary>
        /// Параметры печати протокола событий.
        /// </summary>
        private EventsProtocolPrintOptions m_printOptions;

        /// <summary>
        /// Параметры выборки событий для печати.
        /// </summary>
        private EventSelectionSettings m_selectionSettings;

        /// <summary>
        /// Кнопка фильтра по важности.
        /// </summary>
        private DropDownMenuItem m_tbtnSeverityFilter;

        /// <summary>
        /// Кнопка фильтра по типу.
        /// </summary>
        private DropDownMenuItem m_tbtnTypeFilter;

        /// <summary>
        /// Кнопка сброса фильтров.
        /// </summary>
        private ButtonItem m_tbtnResetFilters;

        /// <summary>
        /// Кнопка настройки колонок.
        /// </summary>
        private ButtonItem m_tbtnSettings;

        /// <summary>
        /// Кнопка справки.
        /// </summary>
        private ButtonItem m_tbtnHelp;

        /// <summary>
        /// Кнопка заморозки списка событий.
        /// </summary>
        private ButtonItem m_tbtnFreeze;

        /// <summary>
        /// Кнопка печати.
        /// </summary>
        private ButtonItem m_tbtnPrint;

        /// <summary>
        /// Контейнер компонентов.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        #region Методы Runtime

        /// <summary>
        /// Получить список событий, которые будут отображаться в окне событий.
        /// </summary>
        /// <returns>Массив событий.</returns>
        public UserEvent[] GetEvents()
        {
            // Returns an empty array, not null, when the list has no visible top row or holds no
            // items at all.
            if (m_eventsList.TopItem == null || m_eventsList.VirtualListSize < 1)
            {
                return new UserEvent[0];
            }
            
            // The rows that fit between the top item's upper edge and the bottom of the client
            // area are treated as visible. For example, a client height of 400, an item top of 20
            // and an item height of 19 give (400 - 20) / 19 = 20 rows.
            int topItemIndex = m_eventsList.TopItem.Index;
            
            Rectangle itemRectangle = m_eventsList.GetItemRect(topItemIndex);
            
            int countItems = 
                (m_eventsList.ClientRectangle.Height - itemRectangle.Top) / itemRectangle.Height;
            
            // Caps the row count at the list size, so a 20-row window over only 5 events asks for
            // at most 5.
            if(countItems > m_eventsList.VirtualListSize) 
            { 
                countItems = m_eventsList.VirtualListSize; 
            }

            // The list is sized for the full window but may end up shorter, because null events
            // are skipped.
            System.Collections.Generic.List<UserEvent> events = 
                new System.Collections.Generic.List<UserEvent>(countItems);
            for (int i = 0; i < countItems; i++)
            {
                // Indexes are counted from the top item, so the result follows the scrolled
                // position rather than starting at the first event. The print dialog receives this
                // window as its EventSource and can read events through this method.
                UserEvent evt = m_eventsController.GetEvent(topItemIndex + i);
                if(evt != null)
                {
                    events.Add(evt);
                }                
            }

            return events.ToArray();
        }
        #endregion

        #region Конструкторы
        /// <summary>
        /// Конструктор.
        /// </summary>
        public EventsWindow() : this(null) { }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="manager">Менеджер событий.</param>
        public EventsWindow(IAlarmManager manager)
        {
            // Must run before Initialize, which configures the list and status labels that
            // InitializeComponent creates.
            InitializeComponent();

            Initialize();

            // Goes through the property setter, which builds a controller whenever the manager is
            // non-null.
            this.AlarmManager = manager;

            if (manager != null)
            {
                InitializeController();
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Saves the column layout first and then the form's position and size. Each step opens,
        /// changes and saves the configuration on its own under the same lock.
        /// </summary>
        public void SaveState()
        {
            SaveColumns();
            SaveWindowState();
        }
        #endregion

        #region Initialize
         
        /// <summary>
        /// Зарегистрировать фильтры.
        /// </summary>
        /// <param name="sender">Таймер, проинициализировавший событием.</param>
        /// <param name="e">Аргументы события.</param>
        private void RegisterFilters(object sender, System.EventArgs e)
        {
            // Timer tick handler. It keeps firing until registration succeeds, then stops and
            // disposes the timer, so filters are registered exactly once per successful attempt.
            if (TryRegisterFilters())
            {
                m_startTimer.Stop();
                m_startTimer.Dispose();
            }
        }

        /// <summary>
        /// Зарегистрировать фильтры.
        /// </summary>
        /// <returns>False если не получилось.</returns>
        private bool TryRegisterFilters()
        {
            // Reading the manager's types dictionary can throw while its data is unavailable. The
            // error is logged as a warning and false is returned, which makes InitializeController
            // start the retry timer or makes the timer try again on its next tick.
            try
            {
                m_typesDictionary = m_manager.TypesDictionary;
            }
            catch (Exception ex)
            {
                AlarmServiceLog.Trace.TraceData(
                    TraceEventType.Warning, 0,
                    "Возникла ошибка запроса данных окна событий проекта.", ex);

                return false;
            }

            // The severity filter starts with the range 0 to 1000, and the type filter starts with
            // every type id known to the dictionary. Registering a filter here does not turn it
            // on; the toolbar and editors switch filters on and off through SetFilter and
            // ResetFilter.
            m_eventsController.RegisterFilter(
                SEVERITY_FILTER, new SeverityEventFilter(0, 1000));
            m_eventsController.RegisterFilter(
                TYPE_FILTER, new TypeEventFilter(
                    new System.Collections.Generic.List<int>(m_typesDictionary.Types.Keys)));

            // These three buttons start disabled in Initialize. They are enabled only after both
            // filters exist, because their handlers fetch the registered filters. The reset button
            // is left to UpdateUI.
            m_tbtnSeverityFilter.Enabled = true;
            m_tbtnTypeFilter.Enabled = true;
            m_tbtnFreeze.Enabled = true;

            return true;
        }

        /// <summary>
        /// Менеджер событий.
        /// </summary>
        public IAlarmManager AlarmManager
        {
            get
            {
                return m_manager;
            }
            set
            {
                // A non-null value disposes any previous controller and builds a new one.
                // Assigning null only clears the field and leaves the current controller in place.
                m_manager = value;
                if (value != null)
                {
                    InitializeController();
                }
            }
        }

        /// <summary>
        /// Restores the host form's size and location from the saved section when the control is
        /// loaded.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Uses the same lock identifier as every other configuration read and write in this
            // class, so these accesses are serialized.
            using(FileSync sync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                Configuration config = HostConfiguration.Instance.OpenAssemblyConfiguration(
                    "Ralvatix.ObjectModel.AlarmService", ConfigurationUserLevel.PerUserRoamingAndLocal);

                ColumnsCollectionConfigurationSection section = 
                    (ColumnsCollectionConfigurationSection)config.GetSection(
                        "ColumnsCollectionSection");

                if (section != null)
                {
                    // Restoring only happens when this control sits directly on a Form. Empty
                    // stored values leave the form's own size or location unchanged.
                    Form form = Parent as Form;
                    if (form != null)
                    {
                        if (!section.WindowSize.IsEmpty)
                        {
                            form.Size = section.WindowSize;
                        }

                        if (!section.WindowLocation.IsEmpty)
                        {
                            form.Location = section.WindowLocation;
                        }
                    }
                }
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Обработчик события всплытия для кнопок активизации фильтров.
        /// </summary>
        /// <param name="sender">Кнопка, вызвавщая событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void Before_Popup(object sender, MenuPopupEventArgs e)
        {
            // Both filter drop-downs share this handler, and the sender decides which editor
            // opens.
            ToolbarItemBase button = (ToolbarItemBase)sender;
            if (button == m_tbtnSeverityFilter)
            {
                SeverityFilterSettings(button);
                return;
            }
            if (button == m_tbtnTypeFilter)
            {
                TypeFilterSettings(button);
            }
        }

        /// <summary>
        /// Обработчик нажатия на кнопки панели управления.
        /// </summary>
        /// <param name="sender">Класс нажавший кнопку.</param>
        /// <param name="e">Аргументы события.</param>
        private void ToolBarButton_Click(object sender, ToolBarItemEventArgs e)
        {
            // A plain click toggles the severity filter on or off with its current settings. Its
            // values are edited through the drop-down part instead.
            if (e.Item == m_tbtnSeverityFilter)
            {
                if (m_eventsController.IsFilterActive(SEVERITY_FILTER))
                {
                    m_eventsController.ResetFilter(SEVERITY_FILTER);
                }
                else
                {
                    m_eventsController.SetFilter(SEVERITY_FILTER);
                }
                UpdateUI();
                return;
            }
            if (e.Item == m_tbtnTypeFilter)
            {
                TypeEventFilter filter = (TypeEventFilter)m_eventsController.GetFilter(TYPE_FILTER);
                // When no types are selected, the click is ignored, so an empty type filter is
                // never switched on from here.
                if (filter.Types.Count < 1)
                {
                    return;
                }
                
                if(m_eventsController.IsFilterActive(TYPE_FILTER))
                {                                                
                    m_eventsController.ResetFilter(TYPE_FILTER);
                }
                else
                {                    
                    m_eventsController.SetFilter(TYPE_FILTER);
                }
                UpdateUI();
                return;
            }
            if (e.Item == m_tbtnResetFilters)
            {
                // Switches off every filter; UpdateUI then hides the filtered-count labels and
                // disables this button.
                m_eventsController.ResetAllFilters();
                UpdateUI();
                return;
            }

            if (e.Item == m_tbtnFreeze)
            {
                // The button's checked state is the freeze flag. Freezing shows the freeze message
                // in the filter label through the UpdateUI overload. Unfreezing runs the full
                // UpdateUI, which puts back the filters on/off text.
                m_tbtnFreeze.Checked = !m_tbtnFreeze.Checked;
                if (m_tbtnFreeze.Checked)
                {                    
                    m_eventsController.Freeze();
                    UpdateUI(m_tbtnFreeze);
                    return;
                }
                m_eventsController.UnFreeze();
                UpdateUI();
                return;
            }
            if (e.Item == m_tbtnSettings)
            {
                // The editor works directly on the list's column collection, and the layout is
                // saved to configuration only when the dialog closes with OK.
                EventsWindowColumnEditor settingsEditor =
                    new EventsWindowColumnEditor(m_eventsList);

                if (settingsEditor.ShowDialog(this) == DialogResult.OK)
                {
                    SaveColumns();
                }

                return;
            }
            if(e.Item == m_tbtnHelp)
            {
                // Opens the help topic named by HelpTopicId, relative to this control.
                HelpUtilities.ShowTopic(this, HelpTopicId);
                return;
            }
            if(e.Item == m_tbtnPrint)
            {
                PrintEvents();
            }
        }

        /// <summary>
        /// Обработчик получения данных на представление списка событий для
        /// последующего отображения.
        /// </summary>
        /// <param name="sender">Список, вызвавший событие.</param>
        /// <param name="e">Аргументы события.</param>
        private void m_eventsList_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
        {
            // In virtual mode the list asks for each row by index. The controller's event for that
            // index, which may be null, is converted here into the row that gets drawn.
            e.Item = GetItemFromEvent(m_eventsController.GetEvent(e.ItemIndex));
        }
        #endregion

        /// <summary>
        /// Начальная инициализация панели инструментов и списка событий.
        /// </summary>                                
        private void Initialize()
        {
            // The order in which images are added fixes their indexes: 0 severity, 1 type, 2
            // reset, 3 settings, 4 help, 5 freeze, 6 printer. The ImageIndex values below depend
            // on this order.
            ImageList imageList = new System.Windows.Forms.ImageList();
            imageList.Images.Add(LR.GetIcon("EventSeverityFilter.ico"));
            imageList.Images.Add(LR.GetIcon("EventTypeFilter.ico"));
            imageList.Images.Add(LR.GetIcon("ResetFilters.ico"));
            imageList.Images.Add(LR.GetIcon("Settings.ico"));
            imageList.Images.Add(LR.GetIcon("Help.ico"));            
            imageList.Images.Add(LR.GetIcon("FreezeEvents.ico"));
            imageList.Images.Add(LR.GetIcon("printer.ico"));

            m_tbtnSeverityFilter = new DropDownMenuItem();
            m_tbtnSeverityFilter.ImageIndex = 0;
            // Starts disabled until TryRegisterFilters succeeds.
            m_tbtnSeverityFilter.Enabled = false;
            m_tbtnSeverityFilter.ToolTipText = AlarmService.Resources.Strings.SeverityFilterTooltip;                                                
            m_tbtnSeverityFilter.BeforePopup += new MenuItemBase.BeforePopupEventHandler(Before_Popup);

            m_tbtnTypeFilter = new DropDownMenuItem();
            m_tbtnTypeFilter.ImageIndex = 1;
            m_tbtnTypeFilter.Enabled = false;
            m_tbtnTypeFilter.ToolTipText = AlarmService.Resources.Strings.TypeFilterTooltip;                                                
            m_tbtnTypeFilter.BeforePopup += new MenuItemBase.BeforePopupEventHandler(Before_Popup);

            m_tbtnResetFilters = new ButtonItem();
            m_tbtnResetFilters.ImageIndex = 2;            
            m_tbtnResetFilters.ToolTipText = AlarmService.Resources.Strings.ResetFiltersTooltip;                                                
            // Stays disabled until UpdateUI finds at least one active filter.
            m_tbtnResetFilters.Enabled = false;

            m_tbtnFreeze = new ButtonItem();
            m_tbtnFreeze.ImageIndex = 5;
            m_tbtnFreeze.Enabled = false;
            // BeginGroup draws a separator before the item. The bar ends up in four groups:
            // filters and reset, freeze, settings and print, and help.
            m_tbtnFreeze.BeginGroup = true;            
            m_tbtnFreeze.ToolTipText = AlarmService.Resources.Strings.FreezeButtonTooltip;    

            m_tbtnSettings = new ButtonItem();
            m_tbtnSettings.ImageIndex = 3;
            m_tbtnSettings.BeginGroup = true;            
            m_tbtnSettings.ToolTipText = AlarmService.Resources.Strings.SettingsButtonTooltip;

            m_tbtnPrint = new ButtonItem();
            m_tbtnPrint.ImageIndex = 6;
            m_tbtnPrint.BeginGroup = false;
            m_tbtnPrint.ToolTipText = AlarmService.Resources.Strings.PrintButtonTooltip;

            m_tbtnHelp = new ButtonItem();
            m_tbtnHelp.ImageIndex = 4;
            m_tbtnHelp.BeginGroup = true;
            m_tbtnHelp.ToolTipText = Resources.Strings.HelpButtonTooltip;

            m_toolBar = new TD.SandBar.ToolBar();
            m_toolBar.ImageList = imageList;
            // The order in this array is the display order on the toolbar, which differs from the
            // image order.
            m_toolBar.Items.AddRange(
                new ToolbarItemBase[]
                    {
                        m_tbtnSeverityFilter,
                        m_tbtnTypeFilter,
                        m_tbtnResetFilters,
                        m_tbtnFreeze,
                        m_tbtnSettings,
                        m_tbtnPrint,
                        m_tbtnHelp
                    });
            
            Controls.Add(m_toolBar);
            m_toolBar.ButtonClick += new TD.SandBar.ToolBar.ButtonClickEventHandler(ToolBarButton_Click);
            m_toolBar.Renderer = new WhidbeyRenderer();
            
            // Columns are built from saved settings before any manager is attached, so rows can be
            // drawn as soon as events arrive.
            InitGridColumns();
            m_slblUsingFilters.Text = Strings.FiltersOff;

            m_slblFilterEventsCountText.Text = Strings.FilterEventsCount;
            m_slblFilterEventsCountText.Visible = false;
            m_slblFilterEventsCount.Visible = false;
            m_pbFilteredEvents.Visible = false;

            // Default selection settings, which the first print dialog receives as a clone.
            m_selectionSettings = new EventSelectionSettings();
        }

        #region Work with settings

		/// <summary>
		/// Builds the visible columns from the saved section, or falls back to the defaults when no
		/// section exists. If a section exists but marks every column hidden, the list is left with
		/// no columns.
		/// </summary>
		private void InitGridColumns()
		{
            Configuration config;
            // Only opening the configuration is done under the lock; the section is read after the
            // lock is released.
            using (FileSync sync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}"))
            {
                config = HostConfiguration.Instance.OpenAssemblyConfiguration(
                    "Ralvatix.ObjectModel.AlarmService", ConfigurationUserLevel.PerUserRoamingAndLocal);
            }

            ColumnsCollectionConfigurationSection section =
                (ColumnsCollectionConfigurationSection)config.GetSection(
                    "ColumnsCollectionSection");
            
            if (section != null)
            {
                // Slots are sized to the number of ColumnType values, and each visible column goes
                // into the slot named by its stored index. For example, Message stored at 0 and
                // Number stored at 1 are added as Message, then Number, and empty slots are
                // skipped. If two visible columns share an index, the one enumerated later keeps
                // the slot.
                EventsListViewColumn[] columns = new EventsListViewColumn[(int)Enum.GetValues(typeof(ColumnType)).Length];
                foreach (ColumnType type in Enum.GetValues(typeof(ColumnType)))
                {
                    ColumnsConfigurationElement config1 = section.Columns[type.ToString()];
                    if (config1 != null && config1.VisibleColumn)
                    {
                        EventsListViewColumn column = new EventsListViewColumn(type);                        
                        column.Width = config1.ColumnWidth;
                        columns[config1.IndexColumn] = column;
                    }
                }
                for (int i = 0; i < columns.Length; i++)
                {
                    if (columns[i] != null)
                    {
                        m_eventsList.Columns.Add(columns[i]);
                    }
                }
            }
            else
            {
                CreateDefaultColumns();                
            }            
		}

        /// <summary>
        /// Default layout: Number 100, TimeStamp 120, Message 150 and Severity 100 pixels wide. The
        /// other column types are hidden until they are enabled in the column editor.
        /// </summary>
        private void CreateDefaultColumns()
        {
            EventsListViewColumn number = new EventsListViewColumn(ColumnType.evnColumnNumber);
            number.Width = 100;
            m_eventsList.Columns.Add(number);

            EventsListViewColumn date = new EventsListViewColumn(ColumnType.evnColumnTimeStamp);
            date.Width = 120;
            m_eventsList.Columns.Add(date);

            EventsListViewColumn message = new EventsListViewColumn(ColumnType.evnColumnMessage);
            message.Width = 150;
            m_eventsList.Columns.Add(message);

            EventsListViewColumn severity = new EventsListViewColumn(ColumnType.evnColumnSeverity);
            severity.Width = 100;
            m_eventsList.Columns.Add(severity);
        }

		/// <summary>
		/// Writes one record for every ColumnType value, creating the section and any missing
		/// records. A column not currently in the list is stored with VisibleColumn false and with
		/// index and width -1, so InitGridColumns skips it on the next load.
		/// </summary>
		private void SaveColumns()
		{
			FileSync sync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}");
			try
			{
				Configuration config = HostConfiguration.Instance.OpenAssemblyConfiguration(
					"Ralvatix.ObjectModel.AlarmService", ConfigurationUserLevel.PerUserRoamingAndLocal);

                ColumnsCollectionConfigurationSection section =
                    (ColumnsCollectionConfigurationSection)config.GetSection(
                        "ColumnsCollectionSection");
                
                if(section == null)
                {
                    section = new ColumnsCollectionConfigurationSection();
                    config.Sections.Add("ColumnsCollectionSection", section);
                }

                foreach (ColumnType type in Enum.GetValues(typeof(ColumnType)))
                {
                    ColumnsConfigurationElement config1 = section.Columns[type.ToString()];
                    if (config1 == null)
                    {
                        config1 = new ColumnsConfigurationElement();
                        config1.ColumnName = type.ToString();
                        section.Columns.Add(config1);
                    }

                    EventsListViewColumn column = GetColumn(type);

                    // Example: a Message column shown second and 150 pixels wide is stored as
                    // visible, index 1, width 150.
                    config1.VisibleColumn = column != null;
                    config1.IndexColumn = column != null ? column.Index : -1;
                    config1.ColumnWidth = column != null ? column.Width : -1;
                }

				try
				{
					// A failed save is logged and not rethrown, so closing the window or
					// confirming the column editor does not fail because of it. The finally block
					// below always releases the lock.
					config.Save();
				}
				catch (Exception ex)
				{
					Log.TraceError(AlarmServiceLog.Trace, ex, this);
				}
			}
			finally
			{
				sync.Dispose();
			}
		}

		/// <summary>
		/// Stores the host form's location and size in the same section that holds the column
		/// layout.
		/// </summary>
		private void SaveWindowState()
		{
            FileSync sync = new FileSync("{FA63EFAF-288C-43e5-BE29-C0125CAC2982}");
			try
			{
				Configuration config = HostConfiguration.Instance.OpenAssemblyConfiguration(
					"Ralvatix.ObjectModel.AlarmService", ConfigurationUserLevel.PerUserRoamingAndLocal);

                ColumnsCollectionConfigurationSection section =
                    (ColumnsCollectionConfigurationSection)config.GetSection(
                        "ColumnsCollectionSection");

                if (section == null)
                {
                    section = new ColumnsCollectionConfigurationSection();
                    config.Sections.Add("ColumnsCollectionSection", section);
                }

                // Without a Form parent nothing is changed, but the configuration is still saved.
                Form form = Parent as Form;
                if (form != null)
                {
                    section.WindowLocation = form.Location;
                    section.WindowSize = form.Size;
                }

				try
				{
					config.Save();
				}
				catch (Exception ex)
				{
					Log.TraceError(AlarmServiceLog.Trace, ex, this);
				}
			}
			finally
			{
				sync.Dispose();
			}
		}

		/// <summary>
		/// Linear search by column type. Null means that type is not shown; SaveColumns relies on
		/// this to mark a column hidden.
		/// </summary>
		private EventsListViewColumn GetColumn(ColumnType type)
		{
			foreach (EventsListViewColumn column in m_eventsList.Columns)
			{
				if (column.ColumnType == type)
				{
					return column;
				}
			}

			return null;
		}

		#endregion

		/// <summary>
        /// Создать контроллер.
        /// </summary>
        private void InitializeController()
        {                
            // The old controller's events are unsubscribed before it is disposed, so its callbacks
            // no longer reach this window.
            if(m_eventsController != null)
            {
                m_eventsController.EventsCountChanged -=  EventsCountChanged;
                m_eventsController.FilterBlockComplete -= FilterBlockComplete;
                m_eventsController.Dispose();
            }

            // A pending retry timer is stopped, because on its ticks it would register filters on
            // whatever controller the field holds. A new timer is started below if registration
            // fails again.
            if (m_startTimer != null)
            {
                m_startTimer.Stop();
                m_startTimer.Dispose();
                m_startTimer = null;
            }

            // Handlers are attached before filters are registered, so count and filtering
            // notifications from the new controller are received from the start.
            m_eventsController = new EventsWindowController(m_manager);
            m_eventsController.EventsCountChanged += EventsCountChanged;
            m_eventsController.FilterBlockComplete += FilterBlockComplete;
            
            // Регистрация фильтров.
            if (!TryRegisterFilters())
            {
                // Retries filter registration every 1000 ms through RegisterFilters until it
                // succeeds.
                m_startTimer = new Timer();
                m_startTimer.Interval = 1000;

                m_startTimer.Tick += RegisterFilters;
                m_startTimer.Start();             
            }
            
            // Sets the initial list size and total-count label from the new controller, before any
            // change notification arrives.
            m_eventsList.VirtualListSize = m_eventsController.EventsCount;
            m_slblEventsCount.Text = m_eventsController.EventsCount.ToString();            
        }                
        
    	#region UI Methods

        /// <summary>
        /// Обработчик событий панели отображения фильтра по важности, которая всплыла
        /// перед отображением окна.
        /// </summary>
        /// <param name="_item">
        /// Элемент меню, для которого был вызван обработчик.
        /// </param>
        private void SeverityFilterSettings(ToolbarItemBase _item)
        {
            // The editor receives the registered severity filter object itself. The drop-down is
            // placed at the button's bounds, and the accept flag is read before the editor is
            // disposed.
            bool isAccept;
            using (DropDownHolder holder = new DropDownHolder(_item.ToolBar))
            {
                using(SeverityFilterEditor frm = new SeverityFilterEditor(
                    (SeverityEventFilter)m_eventsController.GetFilter(SEVERITY_FILTER)))
                {
                    holder.DropDownControlLeft(frm, _item.ButtonBounds, false);

                    isAccept = frm.IsAccept;
                }    
            }
            
            // Only an accepted edit switches the filter on. Closing the editor without accepting
            // leaves the filter's active state unchanged.
            if (isAccept)
            {
                m_eventsController.SetFilter(SEVERITY_FILTER);
                UpdateUI();
            }
        }

        /// <summary>
        /// Обработчик событий панели отображения фильтра по типу события, которая всплыла
        /// перед отображением панели.
        /// </summary>
        /// <param name="_item">
        /// Элемент панели, для которого был вызван всплывающий обработчик.
        /// </param>
        private void TypeFilterSettings(ToolbarItemBase _item)
        {            
            // The editor is given every dictionary type as the available items and the filter's
            // current type ids as the selected items. Each selected id is looked up in the
            // dictionary to get its display value.
            TypeEventFilter filter = (TypeEventFilter)m_eventsController.GetFilter(TYPE_FILTER);
            
            System.Collections.Generic.List<CollectionObject> slaveItems =
                new System.Collections.Generic.List<CollectionObject>();
            foreach (int id in m_typesDictionary.Types.Keys)
            {
                slaveItems.Add(new CollectionObject(id, m_typesDictionary.Types[id]));
            }

            System.Collections.Generic.List<CollectionObject> masterItems =
                new System.Collections.Generic.List<CollectionObject>();
            foreach (int id in filter.Types)
            {
                masterItems.Add(new CollectionObject(id, m_typesDictionary.Types[id]));
            }

            using (DropDownHolder holder = new DropDownHolder(_item.ToolBar))
            {
                using (TypeFilterEditor frm = new TypeFilterEditor(slaveItems, masterItems))
                {
                    holder.DropDownControlLeft(frm, _item.ButtonBounds, false);
                    // The editor's selection replaces the filter's type list. It must be a List of
                    // int, because it is cast to that type.
                    filter.Types = (System.Collections.Generic.List<int>)frm.SelectedItemsId;
                }
            }
            
            // Unlike the severity editor, this always switches the type filter on after the
            // drop-down closes, whatever the user did.
            m_eventsController.SetFilter(TYPE_FILTER);
            UpdateUI();
        }

        #endregion

        #region RetrieveVirtualItem Methods

        /// <summary>
        /// Получить объект просмотра из объекта события пользователя.
        /// </summary>
        /// <param name="userEvent">Событие пользователя.</param>        
        /// <returns>Объект просмотра.</returns>
        private ListViewItem GetItemFromEvent(UserEvent userEvent)
        {
            // With no columns configured, the row is a bare item with nothing to fill.
            if (m_eventsList.Columns.Count < 1)
            {
                return new ListViewItem();
            }

            // A null event, or a dictionary that has not been read yet, gives a blank row with one
            // empty sub-item per column. This keeps the list drawable while registration is still
            // being retried.
            if (userEvent == null || m_typesDictionary == null)
            {
                ListViewItem emptyItem = new ListViewItem();
                for (int i = 0; i < m_eventsList.Columns.Count; i++)
                {
                    emptyItem.SubItems.Add(string.Empty);
                }
                return emptyItem;
            }

            ListViewItem item = new ListViewItem();
            // Text and background colours come from the event's type in the dictionary. When the
            // type is unknown, the list's default colours stay.
            EventType type = m_typesDictionary.GetType(userEvent.DictionaryEvent.Type);

            if (type != null)
            {
                item.ForeColor = type.TextColor;
                item.BackColor = type.BackColor;
            }

            // The first column's value goes into the item's Text, and the remaining columns become
            // sub-items in the list's column order.
            item.Text = GetValue(((EventsListViewColumn)m_eventsList.Columns[0]).ColumnType, 
                userEvent, type);

            for (int i = 1; i < m_eventsList.Columns.Count; i++)
            {
                item.SubItems.Add(GetValue(((EventsListViewColumn)m_eventsList.Columns[i]).ColumnType,
                                           userEvent, type));
            }

            return item;
        }

        /// <summary>
        /// Converts one field of an event into cell text. Timestamps are shown in local time. The
        /// type column shows the dictionary name, or the numeric type id when the type is unknown.
        /// A ColumnType value with no case here throws, so any new column type needs a case added
        /// here.
        /// </summary>
        private static string GetValue(ColumnType columnType, UserEvent userEvent, EventType eventType)
        {            
            switch (columnType)
            {
                case ColumnType.evnColumnNumber:
                    return userEvent.Number.ToString();
                case ColumnType.evnColumnTimeStamp:
                    return userEvent.TimeStamp.ToLocalTime().ToString();
                case ColumnType.evnColumnMessage:
                    return userEvent.DictionaryEvent.Message;
                case ColumnType.evnColumnSeverity:
                    return userEvent.DictionaryEvent.Severity.ToString();
                case ColumnType.evnColumnType:
                    if (eventType != null) { return eventType.Name; }
                    return userEvent.DictionaryEvent.Type.ToString();
                case ColumnType.evnColumnSender:
                    return userEvent.Sender;
                case ColumnType.evnColumnAttributeNameTag:
                    return userEvent.AttributeName;
                case ColumnType.evnColumnTagName:
                    return userEvent.TagName;
                default:
                    throw new ArgumentOutOfRangeException("columnType",
                                                          Strings
                                                              .UnknownGridColumnType);
            }
        }

        #endregion

        #region Printing

        /// <summary>
        /// Print options are created on the first print from the current column widths and kept
        /// after that. Later column changes therefore do not change the print widths.
        /// </summary>
        private void PrintEvents()
        {
            if (m_printOptions == null)
            {
                m_printOptions = new EventsProtocolPrintOptions();
                m_printOptions.ColumnsSettings = GetColumnsSettings();
            }
            // The dialog works on clones. Its options and selection settings replace the stored
            // ones only on OK, and Cancel leaves them untouched.
            using (var dialog = new PrintEventsDialog())
            {
                dialog.ProjectItemFullName = GetProjectItemFullName();
                dialog.PrintOptions = (EventsProtocolPrintOptions) m_printOptions.Clone();
                dialog.SelectionSettings = (EventSelectionSettings) m_selectionSettings.Clone();
                dialog.AlarmManager = AlarmManager;
                dialog.EventSource = this;
                // The dialog receives the controller's filters together with this window as the
                // event source and the manager.
                dialog.Filters = m_eventsController.GetAllFilters();
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    m_printOptions = dialog.PrintOptions;
                    m_selectionSettings = dialog.SelectionSettings;
                }
            }
        }

        /// <summary>
        /// Converts column widths into print percentages that always add up to 100. Each column
        /// except the last gets its share rounded down, and the last gets the rest. For example,
        /// widths 100, 120, 150 and 100 (total 470) give 21, 25, 31 and 100 - 77 = 23.
        /// </summary>
        private ColumnPrintSettings[] GetColumnsSettings()
        {
            int totalWidth = 0;
            foreach (EventsListViewColumn column in m_eventsList.Columns)
            {
                totalWidth += column.Width;
            }

            System.Collections.Generic.List<ColumnPrintSettings> result = 
                new System.Collections.Generic.List<ColumnPrintSettings>();
            int totalPerc = 0;
            for (int i = 0; i < m_eventsList.Columns.Count - 1; i++)
            {
                EventsListViewColumn column = (EventsListViewColumn)m_eventsList.Columns[i];
                int percent = (column.Width * 100) / totalWidth;

                ColumnPrintSettings settings = CreateColumnPrintSettings(percent, column.ColumnType);
                result.Add(settings);

                totalPerc += percent;
            }
            EventsListViewColumn lastColumn = (EventsListViewColumn)
                m_eventsList.Columns[m_eventsList.Columns.Count - 1];
            ColumnPrintSettings lastSettings = CreateColumnPrintSettings(100 - totalPerc, lastColumn.ColumnType);
            result.Add(lastSettings);

            return result.ToArray();
        }

        /// <summary>
        /// Every printed column gets the same alignment; only the type and the percentage differ.
        /// </summary>
        private static ColumnPrintSettings CreateColumnPrintSettings(int percent, ColumnType type)
        {
            return new ColumnPrintSettings
                       {
                           ColumnType = type,
                           Alignment = StringPrintingAlignment.CenterToWrapLeftAndRight,
                           Percentage = percent
                       };
        }

        /// <summary>
        /// Gives "project name. project item name" for the print header, taking the item through
        /// ProjectItemBoundObject. The result is an empty string when there is no manager or no
        /// current project.
        /// </summary>
        private string GetProjectItemFullName()
        {
            Project project = Project.Instance;
            if (AlarmManager != null && project != null)
            {
                return project.Name + ". " + ((ProjectItemBoundObject)AlarmManager).ProjectItem.Name;
            }
            return string.Empty;
        }

        #endregion

        #region Update display

        /// <summary>
        /// Обновить состояние кнопок фильтров.
        /// </summary>        
        private void UpdateUI()
        {
            // Syncs the filter buttons' checked state and the status strip with the controller's
            // filters. It runs after every filter change.
            m_tbtnSeverityFilter.Checked = 
                m_eventsController.IsFilterActive(SEVERITY_FILTER);
            m_tbtnTypeFilter.Checked = 
                m_eventsController.IsFilterActive(TYPE_FILTER);
            
            // The filtered-count labels are shown only while at least one filter is active.
            // EventsCountChanged reads their visibility to decide whether to update the count.
            if (m_eventsController.IsFiltersActive)
            {
                m_slblUsingFilters.Text = Strings.FiltersOn;
                m_slblFilterEventsCountText.Visible = true;
                m_slblFilterEventsCount.Visible = true;
                
                m_tbtnResetFilters.Enabled = true;
            }
            else
            {
                m_slblUsingFilters.Text = Strings.FiltersOff;                
                m_slblFilterEventsCountText.Visible = false;
                m_slblFilterEventsCount.Visible = false;
                
                m_tbtnResetFilters.Enabled = false;
            }

            // Any filter change also ends a freeze: the button is unchecked and the controller is
            // unfrozen.
            if (m_tbtnFreeze.Checked)
            {
                m_tbtnFreeze.Checked = false;
                m_eventsController.UnFreeze();
            }
        }

        /// <summary>
        /// Shows the freeze message only when the passed button is checked. Otherwise it changes
        /// nothing.
        /// </summary>
        private void UpdateUI(ButtonItemBase freeze)
        {
            if(freeze.Checked)
            {
                m_slblUsingFilters.Text = Strings.FreezeMessage;
            }
        }

        #endregion

        #region InvokeControl

        /// <summary>
        /// Безопасно вызвать метод у контрола.
        /// </summary>
        /// <param name="control"><see cref="Control"/></param>
        /// <param name="callback">Метод для вызова.</param>
        private static void UpdateControl(Control control, MethodInvoker callback)
        {
            // BeginInvoke queues the callback on the control's UI thread and returns at once, so
            // from a worker thread the update happens later. On the UI thread the callback runs
            // right away.
            if (control.InvokeRequired)
            {
                control.BeginInvoke(callback);
                return;
            }
            callback();
        }

        #endregion

        #region Обработчики событий

        /// <summary>
        /// Обработчик события завершения фильтрации текущих событий.
        /// </summary>
        /// <param name="e">
        /// Параметры события.
        /// </param>        
        private void FilterBlockComplete(FilterBlockCompleteEventArgs e)
        {
            // Reports filtering progress. The list size becomes the filtered count, and the
            // progress bar shows how many events have been filtered so far out of the total. For
            // example, 2000 of 5000 fills it to 40%, and it is hidden once IsCompleted is true.
            UpdateControl(this, delegate()
            {
                // A control with no parent, for example after its window has closed, is skipped,
                // so late callbacks do not update removed controls.
                if (Parent != null)
                {
                    try
                    {
                        // An ArgumentException from setting the list size is swallowed, and the
                        // labels and progress bar are still updated.
                        m_eventsList.VirtualListSize = e.FilterEventsCount;
                    }
                    catch (ArgumentException) { }
                    
                    m_slblEventsCount.Text = e.TotalEventsCount.ToString();
                    m_slblFilterEventsCount.Text = e.FilterEventsCount.ToString();
                    
                    m_pbFilteredEvents.Maximum = e.TotalEventsCount;
                    m_pbFilteredEvents.Value = e.AlreadyFilterEventsCount;
                    m_pbFilteredEvents.Visible = !e.IsCompleted;
                }
            }
            );
        }

        /// <summary>
        /// Обработчик события завершения обновления состояния.
        /// </summary>
        /// <param name="e">
        /// Параметры события.
        /// </param>        
        private void EventsCountChanged(UpdateDataEventArgs e)
        {
            // Called when the controller's event count changes. It resizes the list, clears the
            // selection and redraws.
            UpdateControl(this, delegate()
            {
                if (Parent != null)
                {
                    try
                    {
                        m_eventsList.VirtualListSize = e.EventsCount;
                    }
                    catch (ArgumentException) { }
                                                        
                    // Selection and focus are cleared, because after the count changes the same
                    // index can point to a different event.
                    foreach (int index in m_eventsList.SelectedIndices)
                    {
                        m_eventsList.Items[index].Selected = false;
                        m_eventsList.Items[index].Focused = false;
                    }

                    // Forces a redraw so visible rows are fetched again through
                    // RetrieveVirtualItem.
                    m_eventsList.Invalidate();
                    m_slblEventsCount.Text = e.TotalEventsCount.ToString();

                    // The filtered count is updated only while its label is visible, which
                    // UpdateUI allows only when filters are active.
                    if (m_slblFilterEventsCount.Visible)
                    {
                        m_slblFilterEventsCount.Text = e.EventsCount.ToString();
                    }
                }
            }
            );
        }                
        #endregion                

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes designer components and the retry timer only on explicit disposal. The
            // controller is disposed in either case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing && m_startTimer != null)
            {
                m_startTimer.Stop();
                m_startTimer.Dispose();
                m_startTimer = null;
            }
            
            if (m_eventsController != null)
            {
                m_eventsController.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventsWindow));
            this.m_statusPanel = new System.Windows.Forms.StatusStrip();
            this.m_slblUsingFilters = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_slblEventsCountText = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_slblEventsCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_slblFilterEventsCountText = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_slblFilterEventsCount = new System.Windows.Forms.ToolStripStatusLabel();
            this.m_pbFilteredEvents = new System.Windows.Forms.ToolStripProgressBar();
            this.m_eventsList = new Ralvatix.ObjectModel.AlarmService.GraphicalElement.Window.EventsListView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_statusPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_statusPanel
            // 
            this.m_statusPanel.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_slblUsingFilters,
            this.m_slblEventsCountText,
            this.m_slblEventsCount,
            this.m_slblFilterEventsCountText,
            this.m_slblFilterEventsCount,
            this.m_pbFilteredEvents});
            resources.ApplyResources(this.m_statusPanel, "m_statusPanel");
            this.m_statusPanel.Name = "m_statusPanel";
            // 
            // m_slblUsingFilters
            // 
            this.m_slblUsingFilters.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Right | System.Windows.Forms.ToolStripStatusLabelBorderSides.None)));
            this.m_slblUsingFilters.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            this.m_slblUsingFilters.Name = "m_slblUsingFilters";
            resources.ApplyResources(this.m_slblUsingFilters, "m_slblUsingFilters");
            // 
            // m_slblEventsCountText
            // 
            this.m_slblEventsCountText.Name = "m_slblEventsCountText";
            resources.ApplyResources(this.m_slblEventsCountText, "m_slblEventsCountText");
            // 
            // m_slblEventsCount
            // 
            this.m_slblEventsCount.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Right | System.Windows.Forms.ToolStripStatusLabelBorderSides.None)));
            this.m_slblEventsCount.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            this.m_slblEventsCount.Name = "m_slblEventsCount";
            resources.ApplyResources(this.m_slblEventsCount, "m_slblEventsCount");
            // 
            // m_slblFilterEventsCountText
            // 
            this.m_slblFilterEventsCountText.Name = "m_slblFilterEventsCountText";
            resources.ApplyResources(this.m_slblFilterEventsCountText, "m_slblFilterEventsCountText");
            // 
            // m_slblFilterEventsCount
            // 
            this.m_slblFilterEventsCount.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Right | System.Windows.Forms.ToolStripStatusLabelBorderSides.None)));
            this.m_slblFilterEventsCount.BorderStyle = System.Windows.Forms.Border3DStyle.RaisedInner;
            this.m_slblFilterEventsCount.Name = "m_slblFilterEventsCount";
            resources.ApplyResources(this.m_slblFilterEventsCount, "m_slblFilterEventsCount");
            // 
            // m_pbFilteredEvents
            // 
            this.m_pbFilteredEvents.Name = "m_pbFilteredEvents";
            resources.ApplyResources(this.m_pbFilteredEvents, "m_pbFilteredEvents");
            // 
            // m_eventsList
            // 
            this.m_eventsList.AutoArrange = false;
            this.m_eventsList.CausesValidation = false;
            resources.ApplyResources(this.m_eventsList, "m_eventsList");
            this.m_eventsList.DoubleBuffered = true;
            this.m_eventsList.FullRowSelect = true;
            this.m_eventsList.HideSelection = false;
            this.m_eventsList.MultiSelect = false;
            this.m_eventsList.Name = "m_eventsList";
            this.m_eventsList.ShowGroups = false;
            this.m_eventsList.ShowItemToolTips = true;
            this.m_eventsList.UseCompatibleStateImageBehavior = false;
            this.m_eventsList.View = System.Windows.Forms.View.Details;
            this.m_eventsList.VirtualMode = true;
            this.m_eventsList.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.m_eventsList_RetrieveVirtualItem);
            // 
            // dataGridViewTextBoxColumn1
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn4
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn4, "dataGridViewTextBoxColumn4");
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_eventsList);
            this.Controls.Add(this.m_statusPanel);
            this.Name = "EventsWindow";
            this.m_statusPanel.ResumeLayout(false);
            this.m_statusPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Fields

        /// <summary>
        /// Компонент состояния окна.
        /// </summary>
        private System.Windows.Forms.StatusStrip m_statusPanel;

        /// <summary>
        /// Контрол "использование фильтров".
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel m_slblUsingFilters;

        /// <summary>
        /// Контрол с общим количеством событий.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel m_slblEventsCount;                

        /// <summary>
        /// Контрол с количеством событий, которые удовлетворяют фильтрам.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel m_slblFilterEventsCount;

        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;

        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;        

        /// <summary>
        /// Контрол отображения текста о количестве событий, которые удовлетворяют фильтрам.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel m_slblFilterEventsCountText;
        
        /// <summary>
        /// Контрол отображения текста о общем количестве событий.
        /// </summary>
        private System.Windows.Forms.ToolStripStatusLabel m_slblEventsCountText;        

        /// <summary>
        /// Контрол выполнения фильтрации.
        /// </summary>
        private System.Windows.Forms.ToolStripProgressBar m_pbFilteredEvents;        

        /// <summary>
        /// Список событий.
        /// </summary>
        private EventsListView m_eventsList;

    	#endregion
    }
}
