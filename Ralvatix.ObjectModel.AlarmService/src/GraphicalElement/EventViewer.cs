/*
 * Shows the most recent alarm events in a fixed-size table primitive and keeps that table's
 * layout, colors and filter settings. The settings are saved and restored in two ways:
 * ISerializable with named keys, and a versioned custom stream. When the scheme leaves design
 * mode, RuntimeModeStarted opens an EventsSource and loads the event dictionaries.
 * UpdateFilterConditions then turns the enabled filters, after role filtering, into one combined
 * condition. On later phase changes, once the refresh interval has passed, FillTable pulls events
 * from the source and writes one event per row, colored by its type. Returning to design mode
 * disposes the source and blanks every row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Security.Permissions;
using System.Runtime.Serialization;

using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Alarms;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UndoServices;

using Ralvatix.ObjectModel.AlarmService.Filtration;
using Ralvatix.ObjectModel.AlarmService.GraphicalElement.Primitive;
using Ralvatix.ObjectModel.AlarmService.Resources;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using EventType = Ralvatix.ObjectModel.AlarmServiceInterfaces.EventType;

namespace Ralvatix.ObjectModel.AlarmService.GraphicalElement
{
  /// <summary>
  /// Примитив протокола событий.
  /// </summary>
  [Serializable]
  [TypeDescriptionProvider(typeof(EventViewerTypeDescriptionProvider))]
  public class EventViewer : Ralvatix.GraphicEngine.Primitives.PrimitiveTable.Table
  {
    #region Constants

    /// <summary>
    /// Версия примитива.
    /// </summary>
    private const int Version = 6;

    #region Private Constants

    /// <summary>
    /// Значение по умолчанию частоты обновления вьювера событий в миллисекундах.
    /// </summary>
    private const int DefaultRefreshRate = 1000;

    /// <summary>
    /// Used when stored data carries no async flag: a missing "IsAsync" key, or a custom stream
    /// older than version 3.
    /// </summary>
    private const bool DefaultIsAsync = true;

    #endregion Private Constants

    #endregion Constants

    #region NonSerialize Fields

    /// <summary>
    /// Менеджер сигнализации.
    /// </summary>
    [field: NonSerialized]
    private IAlarmManager m_manager;

    /// <summary>
    /// Text color for blank rows and for events whose type is not found in the types dictionary.
    /// </summary>
    private Color m_defaultTextColor;

    /// <summary>
    /// Fill color for blank rows and for events whose type is not found; the DefaultFoneColor
    /// property exposes it.
    /// </summary>
    private Color m_defaultForeColor;

    /// <summary>
    /// Created in RuntimeModeStarted and disposed in RuntimeModeStopped, so it is null in design
    /// mode. UpdateFilterConditions and FillTable dereference it without a check, so they rely on
    /// runtime having started.
    /// </summary>
    [NonSerialized]
    private EventsSource m_eventsSource = null;

    #region Private NonSerialize Fields

    /// <summary>
    /// The three dictionaries are filled from the alarm manager when runtime starts, or replaced by
    /// empty ones if that request throws. SetColorForString reads the types dictionary for every
    /// shown event.
    /// </summary>
    [NonSerialized]
    private ITypesDictionary m_typesDictionary;

    [NonSerialized]
    private IGroupsDictionary m_groupsDictionary;

    [NonSerialized]
    private ISeverityDictionary m_severityDictionary;

    [NonSerialized]
    //время последнего обновления событий
    private DateTime m_lastRefreshTimeTicks;

    #endregion Private NonSerialize Fields

    #endregion NonSerialize Fields

    #region Fields

    /// <summary>
    /// Флаг вывода событий 
    /// </summary>
    protected bool m_bUpToDown = true;

    /// <summary>
    /// Частота обновления данных.
    /// </summary>
    private int m_refreshRate;
    /// <summary>
    /// Флаг синхронности источника данных.
    /// </summary>
    private bool m_isAsync;
    /// <summary>
    /// Настройки фильтров.
    /// </summary>
    private List<FilterInfo> m_filters;
    /// <summary>
    /// Признак объединения настроек из профиля пользователя с настройками протокола.
    /// </summary>
    private bool m_unification;

    #region Private Fields
    /// <summary>
    /// Either null, which means no events are requested, or a one-element list holding the
    /// ComplexFilterCondition built by UpdateFilterConditions.
    /// </summary>
    [NonSerialized]
    private List<IFilterCondition> m_filterConditions;
    /// <summary>
    /// Параметры фильтров.
    /// </summary>
    private IList<FilterParametersInfo> m_filterParameters;
    /// <summary>
    /// The last filter option list read from the alarm manager by GetFilters; IsConditionsChanged
    /// and GetEnabledFilterConditionsOptions compare against it.
    /// </summary>
    [NonSerialized]
    private List<IEventsProtocolFilterOptions> m_allFilterOptions;
    /// <summary>
    /// Scheme parameter values seen at the last rebuild of the conditions. FillTable compares fresh
    /// values with these, and UpdateFilterConditions pushes them into new conditions.
    /// </summary>
    [NonSerialized]
    private Ralvatix.Tools.Parameters.ParameterValue[] m_oldValues;

    #endregion Private Fields

    #endregion Fields

    #region Constructor

    /// <summary>
    /// Создает новый экземпляр класса EventViewer.
    /// </summary>
    public EventViewer()
    {
      Initialize();
    }

    /// <summary>
    /// Создает экземпляр копии объекта из десериализатора
    /// </summary>
    /// <param name="deserializer">десериализтор</param>
    /// <returns>сериализуемый объект</returns>
    public static object Create(ICustomDeserializer deserializer)
    {
      // The custom constructor only reads fields. OnDeserialization is invoked by hand here so
      // that the base handling runs and the table is blanked, just as after ISerializable
      // deserialization.
      EventViewer view = new EventViewer(deserializer);

      // сгенерировать событие OnDeserialization
      view.OnDeserialization(null);

      return view;
    }

    /// <summary>
    /// Создание нового экземпляра класса при десериализации.
    /// </summary>
    /// <param name="info">Класс SerializationInfo, который хранит данные объекта.</param>
    /// <param name="context">Класс StreamingContext, в котором хранится контекст сериализации.</param>
    protected EventViewer(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      // These three keys are read unconditionally, so they must be present. The keys below are
      // optional and fall back to defaults, which lets data saved without them still load.
      m_bUpToDown = info.GetBoolean("m_bUpToDown");

      m_defaultForeColor = (Color) info.GetValue("m_defaultForeColor", typeof (Color));
      m_defaultTextColor = (Color) info.GetValue("m_defaultTextColor", typeof (Color));

      // For example, data without "RefreshRate" loads with 1000 ms, and data without "Filters" or
      // "FilterParameters" gets empty lists instead of null.
      m_refreshRate = SerializationUtilities.IsValueExists("RefreshRate", info) 
        ? info.GetInt32("RefreshRate") 
        : DefaultRefreshRate;
      m_isAsync = SerializationUtilities.IsValueExists("IsAsync", info) 
        ? info.GetBoolean("IsAsync") 
        : DefaultIsAsync;
      m_filters = SerializationUtilities.IsValueExists("Filters", info) 
        ? (List<FilterInfo>) info.GetValue("Filters", typeof (List<FilterInfo>)) 
        : new List<FilterInfo>();
      m_unification = SerializationUtilities.IsValueExists("Unification", info) 
        ? (bool) info.GetValue("Unification", typeof(bool)) 
        : false;
      m_filterParameters = SerializationUtilities.IsValueExists("FilterParameters", info) 
        ? (IList<FilterParametersInfo>) info.GetValue("FilterParameters", typeof(IList<FilterParametersInfo>)) 
        : new List<FilterParametersInfo>();
    }

    /// <summary>
    /// Заполнения экземпляра класса для сериализации.
    /// </summary>
    /// <param name="info">Класс SerializationInfo, который хранит данные объекта.</param>
    /// <param name="context">Класс StreamingContext, в котором хранится контекст сериализации.</param>
    [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);

      info.AddValue("m_bUpToDown", m_bUpToDown);
      info.AddValue("m_defaultForeColor", m_defaultForeColor);
      info.AddValue("m_defaultTextColor", m_defaultTextColor);

      info.AddValue("RefreshRate", m_refreshRate);
      info.AddValue("IsAsync", m_isAsync);
      info.AddValue("Filters", m_filters);
      info.AddValue("Unification", m_unification);
      info.AddValue("FilterParameters", m_filterParameters);
    }

    /// <summary>
    /// десериализация
    /// </summary>
    /// <param name="deserializer">наследник ICustomDeserializer</param>
    protected EventViewer(ICustomDeserializer deserializer)
      : base(deserializer)
    {
      // Reads follow the order written by Serialize: the base data, then the version, async flag,
      // refresh rate, direction flag, two colors, filters, unification and parameters. Each field
      // is read only from the version that introduced it.
      int version = deserializer.ReadInt32();
      Constraints.CheckVersion(version, Version);

      // The short-circuit skips the read for versions 1 and 2, which stored no flag, and yields
      // true; from version 3 the stored boolean is read.
      m_isAsync = version < 3 || deserializer.ReadBoolean();
      // Version 1 stored no refresh rate, so the default is used without consuming any bytes.
      m_refreshRate = version == 1 ? DefaultRefreshRate : deserializer.ReadInt32();

      m_bUpToDown = deserializer.ReadBoolean();

      m_defaultForeColor = CustomSerializerHelper.ReadColor(deserializer);
      m_defaultTextColor = CustomSerializerHelper.ReadColor(deserializer);

      // Versions 1 to 3 stored no filters and leave the list empty and unification false. Before
      // version 5, m_filterParameters stays null here; Serialize replaces it with an empty list
      // later.
      m_filters = new List<FilterInfo>();
      if (version >= 4)
      {
        CustomSerializerHelper.ReadCollection<FilterInfo>(deserializer, m_filters);
        m_unification = deserializer.ReadBoolean();
      }
      // Version 5 stored its parameters as raw byte arrays. They are read only to move the stream
      // past them and are then dropped in favor of an empty list.
      if (version == 5)
      {
        List<byte[]> parameters = new List<byte[]>();
        int iCount = deserializer.ReadInt32();
        for (int i = 0; i < iCount; i++)
        {
          parameters.Add(deserializer.ReadBytes());
        }
        //Предыдущий вариант не работает. Заполняем пустыми параметрами.
        m_filterParameters = new List<FilterParametersInfo>();
      }
      // Version 6 stores the parameters as a collection in the same format that Serialize writes.
      if (version >= 6)
      {
        m_filterParameters = new List<FilterParametersInfo>();
        CustomSerializerHelper.ReadCollection(deserializer, m_filterParameters);
      }
    }

    #endregion Constructor

    #region Serialization

    /// <summary>
    /// Сериализация объекта
    /// </summary>
    /// <param name="serializer">сериализатор</param>
    public override void Serialize(ICustomSerializer serializer)
    {
      // The version number is written after the base data, which is where the deserializing
      // constructor expects it. Any new field must be appended at the end and given a higher
      // Version, with a matching version check on the read side.
      base.Serialize(serializer);

      serializer.Write(Version);
      serializer.Write(m_isAsync);

      serializer.Write(m_refreshRate);

      serializer.Write(m_bUpToDown);

      CustomSerializerHelper.WriteColor(serializer, m_defaultForeColor);
      CustomSerializerHelper.WriteColor(serializer, m_defaultTextColor);

      // Null collections are swapped for empty ones before writing. Readers of version 4 and above
      // therefore always find a count to read.
      if (m_filters == null)
        m_filters = new List<FilterInfo>();
      CustomSerializerHelper.WriteCollection<FilterInfo>(serializer, m_filters);

      serializer.Write(m_unification);

      if (m_filterParameters == null)
        m_filterParameters = new List<FilterParametersInfo>();
      CustomSerializerHelper.WriteCollection(serializer, m_filterParameters);
    }

    /// <summary>
    /// десериализация объекта
    /// </summary>
    /// <param name="deserializer">десериализатор</param>
    public override void Deserialize(ICustomDeserializer deserializer)
    {
      // Custom deserialization for this type happens only through the protected constructor
      // reached from Create; this member overload is not used for it.
      throw new NotSupportedException();
    }

    #endregion

    /// <summary>
    /// После десериализации
    /// </summary>
    public override void OnDeserialization(object sender)
    {
      // Blanks every row using the restored default colors, so no stored cell text shows until
      // real events are filled in.
      base.OnDeserialization(sender);
      ClearTable();
    }

    #region Public Properties

    #region Protected NonSerialize Properties

    /// <summary>
    /// Словарь типов событий в системе.
    /// </summary>
    [Browsable(false)]
    public ITypesDictionary TypesDictionary
    {
      get { return m_typesDictionary; }
    }

    /// <summary>
    /// Словарь групп событий в системе.
    /// </summary>
    [Browsable(false)]
    public IGroupsDictionary GroupsDictionary
    {
      get { return m_groupsDictionary; }
    }

    /// <summary>
    /// Словарь категорий событий в системе.
    /// </summary>
    [Browsable(false)]
    public ISeverityDictionary SeverityDictionary
    {
      get { return m_severityDictionary; }
    }

    /// <summary>
    /// менеджер сигнализации
    /// </summary>
    [Browsable(false)]
    public IAlarmManager AlarmManager
    {
      get
      {
        // Looked up lazily through the owner as a service provider and cached once found. While
        // the owner provides none, the property returns null and the lookup is tried again on the
        // next access.
        if (m_manager == null)
        {
          IServiceProvider sp = OwnerObject as IServiceProvider;

          if (sp != null)
            m_manager = (IAlarmManager)sp.GetService(typeof(IAlarmManager));
        }

        return m_manager;
      }
    }

    #endregion

    #region Overriding Properties

    /// <summary>
    /// Признак того, что доступно редактирование дочерних приммитивов
    /// </summary>
    [Browsable(false)]
    public override bool IsChildenEditable
    {
      // запретим редактирование поскольку строки и колонки зависят от текста 
      // и могут быть перезаписаны в таблице
      get { return false; }
    }

    #region Columns

    /// <summary>
    /// Столбцы таблицы.
    /// </summary>
    [Editor(typeof(EventViewerColumnEditor), typeof(UITypeEditor))]
    public override TableItemCollection Columns
    {
      get { return base.Columns; }
    }

    #endregion Columns

    #region Headers

    /// <summary>
    /// Заголовки таблицы.
    /// </summary>
    [Browsable(false)]
    [Transform(false)]
    public override TableItemCollection Headers
    {
      get { return base.Headers; }
    }

    #endregion Headers

    #region Icon

    /// <summary>
    /// иконка для примитива
    /// </summary>
    public override Icon Icon
    {
      get { return LR.GetIcon("Rolling.ico"); }
    }

    #endregion Icon

    #region Rows

    /// <summary>
    /// Строки таблицы.
    /// </summary>
    [Browsable(false)]
    [Transform(false)]
    public override TableItemCollection Rows
    {
      get { return base.Rows; }
    }

    #endregion Rows

    #region RowHeaders

    /// <summary>
    /// Заголовки строк таблицы.
    /// </summary>
    [Browsable(false)]
    [Transform(false)]
    public override TableItemCollection RowHeaders
    {
      get { return base.RowHeaders; }
    }

    #endregion RowHeaders

    #region Footers

    /// <summary>
    /// Заголовки нижних строк таблицы.
    /// </summary>
    [Browsable(false)]
    [Transform(false)]
    public override TableItemCollection Footers
    {
      get { return base.Footers; }
    }

    #endregion Footers

    #region DataSource

    /// <summary>
    /// Таблица-источник данных для строк таблицы.
    /// </summary>
    [Browsable(false)]
    public override string DataSource
    {
      // Rows are filled from the events source in FillTable, not from a data source table. For
      // that reason the data source related overrides return fixed values, ignore assignments and
      // are hidden from the property grid.
      get { return null; }
      set { }
    }

    #endregion DataSource

    #region DataSourceRowsCount

    /// <summary>
    /// Количество записей в наборе данных.
    /// </summary>
    [Browsable(false)]
    public override int DataSourceRowsCount
    {
      get { return -1; }
    }

    #endregion DataSourceRowsCount

    #region DataSourceRecordIndex

    /// <summary>
    /// Текущая запись в наборе данных.
    /// </summary>
    [Browsable(false)]
    public override int DataSourceRecordIndex
    {
      get { return -1; }
      set { }
    }

    #endregion DataSourceRecordIndex

    #region SelectedRowNumber

    /// <summary>
    /// Номер выделенной строки.
    /// </summary>
    [Browsable(false)]
    public override int SelectedRowNumber
    {
      // A constant outside any valid row index, with the setter ignored, so no row is ever
      // reported as selected.
      get { return Int32.MinValue; }
      set { }
    }

    #endregion SelectedRowNumber

    #region HighlightColor

    /// <summary>
    /// Устанавливает цвет текста выделенных ячеек.
    /// </summary>
    [Browsable(false)]
    public override Color HighlightColor
    {
      get { return Color.Transparent; }
      set { }
    }

    #endregion HighlightColor

    #region HighlightBackColor

    /// <summary>
    /// Устанавливает цвет фона выделенных ячеек.
    /// </summary>
    [Browsable(false)]
    public override Color HighlightBackColor
    {
      get { return Color.Transparent; }
      set { }
    }

    #endregion HighlightBackColor

    #endregion Overriding Properties

    #endregion Public Properties

    #region Primitive Properties

    #region RowsCount

    /// <summary>
    /// Количество строк.
    /// </summary>
    [Transform]
    [SortIndex(1)]
    [LCategory("EventViewer")]
    [LDescription("EventViewer_RowCountDescription")]
    [LDisplayName("EventViewer_RowCount")]
    public int RowsCount
    {
      get { return Rows.Count; }
      set
      {
        // Clamps the requested count to the range 1 to 100. For example, 0 becomes 1 and 150
        // becomes 100.
        if (value < 1)
        {
          value = 1;
        }

        if (value > 100)
          value = 100;

        // An unchanged count returns early and opens no collection edit. Otherwise rows are added
        // or removed at the end between BeginCollectionEdit and CommitCollectionEdit, so the whole
        // resize forms one edit.
        if (Rows.Count == value)
          return;

        BeginCollectionEdit(Strings.EventViewer_RowCount, Rows);

        // New rows take the current RowHeight. Removal always starts from the last row, which
        // keeps existing rows at their indexes.
        while (Rows.Count < value)
        {
          TableRow tableRow = new TableRow(this)
                                  {
                                    Height = RowHeight
                                  };
          Rows.Add(tableRow);
        }
        while (Rows.Count > value)
        {
          // удалим
          Rows.RemoveAt(Rows.Count - 1);
        }

        CommitCollectionEdit(Rows);

        Update();
      }
    }

    #endregion RowsCount

    #region IsUpToDown

    /// <summary>
    /// Свойство, определяющее необходимость вывладения событий в обратном порядке.
    /// </summary>
    [Transform]
    [SortIndex(2)]
    [LCategory("EventViewer")]
    [LDescription("EventViewer_IsUpToDownDescription")]
    [LDisplayName("EventViewer_IsUpToDown")]
    public virtual bool IsUpToDown
    {
      get { return m_bUpToDown; }
      set
      {
        if (m_bUpToDown == value)
          return;

        // The old value is recorded before assignment, so undoing restores the previous direction
        // through the IsUpToDown property.
        MakeUndoCommand("IsUpToDown", Strings.EventViewer_IsUpToDownUndo, m_bUpToDown);

        m_bUpToDown = value;
        PropertyAfterChange("IsUpToDown");
      }
    }

    #endregion IsUpToDown

    #region DefaultTextColor

    /// <summary>
    /// Цвет по умолчанию для текста ячеек
    /// </summary>
    [Transform]
    [SortIndex(3)]
    [LCategory("EventViewer")]
    [LDescription("EventViewer_DefaultTextColorDescription")]
    [LDisplayName("EventViewer_DefaultTextColor")]
    public virtual Color DefaultTextColor
    {
      get
      {
        return m_defaultTextColor;
      }
      set
      {
        if (m_defaultTextColor == value)
          return;

        MakeUndoCommand("DefaultTextColor", Strings.EventViewer_DefaultTextColorUndo, DefaultTextColor);

        m_defaultTextColor = value;
        PropertyAfterChange("DefaultTextColor");

        // Blank rows are repainted at once with the new default color; filled rows pick up the
        // defaults again on the next ClearRow.
        ClearTable();
      }
    }

    #endregion DefaultTextColor

    #region DefaultFoneColor

    /// <summary>
    /// Фоновый цвет под таблицей по умолчанию
    /// </summary>
    [Transform]
    [SortIndex(4)]
    [LCategory("EventViewer")]
    [LDescription("EventViewer_DefaultFoneColorDescription")]
    [LDisplayName("EventViewer_DefaultFoneColor")]
    public virtual Color DefaultFoneColor
    {
      get
      {
        return m_defaultForeColor;
      }
      set
      {
        if (m_defaultForeColor == value)
          return;

        MakeUndoCommand("DefaultFoneColor", Strings.EventViewer_DefaultFoneColorUndo, DefaultFoneColor);

        m_defaultForeColor = value;
        PropertyAfterChange("DefaultFoneColor");

        ClearTable();
      }
    }

    #endregion DefaultFoneColor

    #region RefreshRate

    /// <summary>
    /// Частота обновления данных в таблице протокола аварий.
    /// </summary>
    [LCategory("General")]
    [LDisplayName("Property_EventViewer_RefreshRate")]
    [LDescription("Description_EventViewer_RefreshRate")]
    [SortIndex(5)]
    [DefaultValue(DefaultRefreshRate)]
    public int RefreshRate
    {
      get { return m_refreshRate; }
      set
      {
        // Negative values are ignored. Zero is accepted, which makes OnPhaseChanged refresh on
        // every runtime phase change.
        if (value < 0)
          return;

        MakeUndoCommand("RefreshRate", Strings.EventViewer_RefreshRate, RefreshRate);

        m_refreshRate = value;
      }
    }

    #endregion RefreshRate

    #region IsAsync

    /// <summary>
    /// Флаг синхронности получения данных.
    /// </summary>
    [LCategory("General")]
    [LDisplayName("Property_EventViewer_IsAsync")]
    [LDescription("Description_EventViewer_IsAsync")]
    [SortIndex(6)]
    [DefaultValue(DefaultIsAsync)]
    public bool IsAsync
    {
      get { return m_isAsync; }
      set
      {
        // Records the previous flag for undo. The new value takes effect only when the next
        // EventsSource is created at runtime start.
        MakeUndoCommand("IsAsync", Strings.EventViewer_RefreshRate, IsAsync);

        m_isAsync = value;
      }
    }

    #endregion IsAsync

    #region Filters

    /// <summary>
    /// Настройки фильтров.
    /// </summary>
    [Browsable(true)]
    [LCategory("General")]
    [SortIndex(7)]
    [LDisplayName("Property_EventViewer_Filters")]
    [LDescription("Description_EventViewer_Filters")]
    [Editor(typeof (FilterSettingsEditor), typeof (UITypeEditor))]
    public virtual List<FilterInfo> Filters
    {
      get
      {
        // Merges the stored filter settings with the options the alarm manager currently offers,
        // read without applying parameters, and stores the merged list back into m_filters.
        m_filters = FilterParametrizationHelper.GetFilterInfo(m_filters, GetFilters(false));
        return m_filters;
      }
    }

    /// <summary>
    /// Признак объединения настроек.
    /// </summary>
    [Browsable(true)]
    [LCategory("General")]
    [SortIndex(8)]
    [LDisplayName("Property_EventViewer_Unification")]
    [LDescription("Description_EventViewer_Unification")]
    public virtual bool Unification
    {
      get { return m_unification; }
      // Unlike the other setters, this one records no undo step; it only marks the primitive
      // dirty. UpdateFilterConditions passes the flag into the combined condition, and
      // IsConditionsChanged notices when it differs from the built one.
      set { m_unification = value; MarkDirty(); }
    }

    /// <summary>
    /// Получить информацию о настройках фильтров из интерфейса AlarmManager.
    /// </summary>
    /// <returns>Параметризованные настройки фильтров.</returns>
    public List<IEventsProtocolFilterOptions> GetFilters()
    {
      return GetFilters(true);
    }

    /// <summary>
    /// Параметры фильтров.
    /// </summary>
    /// <returns>Параметры фильтров.</returns>
    public IList<FilterParametersInfo> GetFilterParameters()
    {
      return m_filterParameters;
    }

    /// <summary>
    /// Получить информацию о настройках фильтров из интерфейса AlarmManager.
    /// </summary>
    /// <param name="refresh">Признак необходимости обновления данных.</param>
    /// <returns>Параметризованные настройки фильтров.</returns>
    public List<IEventsProtocolFilterOptions> GetFilters(Boolean refresh)
    {
      IAlarmManager manager = AlarmManager;

      // Without an alarm manager, nothing is requested and the list from the previous call is
      // returned, which is null if none has succeeded yet.
      if (manager != null)
      {
        m_allFilterOptions = manager.FilterSettings.GetAllFilterOptions();

        // With refresh, the scheme's current parameter values and the stored filter parameters are
        // applied to the options. The manager returns a new option list, which replaces the raw
        // one.
        if (refresh)
        {
          var parameters = FilterParametrizationHelper.GetParameterValues(Mnemoscheme);
          Boolean modified;
          m_allFilterOptions = manager.SetParametersToFilterOptions(m_filterParameters, parameters, out modified);

          // Only in design mode are the applied parameters written back to m_filterParameters, so
          // that they are saved with the scheme.
          if (DesignMode)
            SaveParameters(m_allFilterOptions);
        }
      }

      return m_allFilterOptions;
    }

    /// <summary>
    /// Сохранить параметры фильтров.
    /// </summary>
    /// <param name="filters">Фильтры.</param>
    public void SaveParameters(List<IEventsProtocolFilterOptions> filters)
    {
      // A null or empty list leaves the stored parameters as they were.
      if (filters != null && filters.Count > 0)
      {
        m_filterParameters = FilterParametrizationHelper.GetParameters(filters);
      }
    }

    #endregion Filters
    #endregion Primitive Properties

    #region Methods

    #region Overriding Public Methods

    /// <summary>
    /// Строковое описание примитива.
    /// </summary>
    /// <returns>Строковое описание примитива.</returns>
    public override string ToString()
    {
      return Strings.EventViewer;
    }

    #endregion Overriding Public Methods

    /// <summary>
    /// Создать идентичный, но независимый клон примитива.
    /// </summary>
    /// <returns></returns>
    public override object Clone()
    {
      // After base.Clone, the direction flag and both default colors are set on the copy
      // explicitly.
      EventViewer view = (EventViewer) base.Clone();

      view.m_bUpToDown = m_bUpToDown;

      view.m_defaultForeColor = m_defaultForeColor;
      view.m_defaultTextColor = m_defaultTextColor;

      return view;
    }

    #endregion Methods

    #region Protected Methods

    #region Overriding Protected Methods

    /// <summary>
    /// Проверка попадания точки в примитив.
    /// </summary>
    /// <param name="ptLocal">точка</param>
    /// <returns>Информация о попадании</returns>
    protected override HitTestInfo HitTest(PointF ptLocal)
    {
      // The rectangle is normalized so that a negative width or height still yields an area that
      // can contain points. Any point inside hits the primitive itself with no handle; points
      // outside hit nothing.
      var orig = new RectangleF(0, 0, Width, Height);
      orig = Ralvatix.GraphicEngine.Helpers.NormalizeRect(orig);

      if (!orig.Contains(ptLocal))
        return new HitTestInfo(null, PrimitiveElements.None, Defines.InvalidHandleId, false);

      return new HitTestInfo(this, PrimitiveElements.Self, Defines.InvalidHandleId, false);
    }

    /// <summary>
    /// Создание нового объекта манипулятора.
    /// </summary>
    /// <returns>Созданный манипулятор.</returns>
    protected override Manipulator CreateManipulator()
    {
      return new EventViewerManipulator(this);
    }

    /// <summary>
    /// Информирует примитив об изменении фазы выполнения программы (проект/исполнение)
    /// </summary>
    protected override void OnPhaseChanged()
    {
      // Only at runtime, and at most once per refresh interval. The first refresh happens at once
      // because the timestamp starts at its default value. With 1000 ms and calls at 0, 400 and
      // 1100 ms after a refresh, the 400 ms call is skipped and the 1100 ms call refreshes.
      // Math.Abs also triggers a refresh if the clock moves backwards by at least the interval.
      if (!DesignMode)
      {
        if (Math.Abs((DateTime.UtcNow - m_lastRefreshTimeTicks).TotalMilliseconds) >= m_refreshRate)
        {
          RefreshTable();
          m_lastRefreshTimeTicks = DateTime.UtcNow;
        }
      }

      base.OnPhaseChanged();
    }

    /// <summary>
    /// Обработка события изменения режима дизайна элемента.
    /// </summary>
    protected override void OnDesignModeChanged()
    {
      base.OnDesignModeChanged();

      // The owner is cast without a check and the login service is used without a null test, so
      // this method needs an owner that provides ILoginUser.
      IServiceProvider serviceProvider = (IServiceProvider)OwnerObject;
      Ralvatix.Tools.Security.ILoginUser loginUser = (Ralvatix.Tools.Security.ILoginUser)serviceProvider.GetService(typeof(Ralvatix.Tools.Security.ILoginUser));

      if (!DesignMode)
      {
        // The events source must exist before UpdateFilterConditions runs, because that method
        // clears the source's cache.
        RuntimeModeStarted();

        UpdateFilterConditions(this, EventArgs.Empty);
        // From here on, a change of logged-in user rebuilds the conditions, so role-based
        // filtering follows the current user. The handler is detached when design mode returns.
        loginUser.LoginUserChanged += UpdateFilterConditions;
      }
      else
      {
        loginUser.LoginUserChanged -= UpdateFilterConditions;
        RuntimeModeStopped();
      }
    }

    #endregion Overriding Protected Methods

    private void RuntimeModeStarted()
    {
      // The source is sized to the current row count and opened against the alarm manager before
      // the dictionaries are requested.
      m_eventsSource = new EventsSource(m_isAsync, RowsCount);
      m_eventsSource.Open(AlarmManager);

      try
      {
        #region dictionaries requests

        // The getter is used again, so a missing manager causes an exception here, and that lands
        // in the fallback below.
        IAlarmManager alarmManager = AlarmManager;
        m_typesDictionary = alarmManager.TypesDictionary;
        m_severityDictionary = alarmManager.SeverityDictionary;
        m_groupsDictionary = alarmManager.GroupsDictionary;

        #endregion
      }
      catch (Exception ex)
      {
        AlarmServiceLog.Trace.TraceData(TraceEventType.Warning, 0, "Возникла ошибка запроса данных примитива Протокол событий.", ex);
        //По крайней мере словари не должны быть null.
        m_typesDictionary = new Ralvatix.ObjectModel.AlarmServiceInterfaces.TypesDictionary();
        m_severityDictionary = new SeverityDictionary();
        m_groupsDictionary = new GroupsDictionary();
      }
    }

    private void RuntimeModeStopped()
    {
      // The editor puts a scheme back in design mode when it closes, also one that never ran:
      // then m_eventsSource is still null.
      m_eventsSource?.Dispose();
      ClearTable();
    }

    #endregion Protected Methods

    #region Internal Methods

    /// <summary>
    /// Records a SimpleUndoCommand carrying the member name and the old value, and marks the
    /// primitive dirty only when the undo policy allows undo.
    /// </summary>
    internal bool MakeUndoCommand(String method, String text, object value)
    {
      Object undoHandle = null;
      if (UndoPolicy.CanUndo())
      {
        SimpleUndoCommand command = new SimpleUndoCommand(text, this, method, value);

        undoHandle = UndoPolicy.BeginTransaction(command);
        MarkDirty();
      }

      // When undo is not allowed, the transaction is committed with a null handle.
      UndoPolicy.CommitTransaction(undoHandle);

      // The result is always true.
      return true;
    }
    #endregion Internal Methods

    #region Private Methods

    private void RefreshTable()
    {
      FillTable();

      Update();
    }

    private void UpdateFilterConditions(Object sender, EventArgs eventArgs)
    {
      // The enabled saved filters are matched by name against freshly parameterized options from
      // the alarm manager. Saved filters with no current option of the same name are dropped, and
      // the result keeps the order of the saved list.
      var filtersChecked = new List<IEventsProtocolFilterOptions>();
      // When m_filters is null, the Filters property builds and stores the merged list first.
      var filtersAutoref = (m_filters ?? Filters).FindAll(delegate (FilterInfo filter) { return filter.Enabled; });
      var filtersCurrent = GetFilters(true);
      if (filtersCurrent != null)
      {
        foreach (var filter in filtersAutoref)
        {
          var filterName = filter.Name;
          var filterCurrent = filtersCurrent.Find(delegate (IEventsProtocolFilterOptions filterCurr) { return filterCurr.Name == filterName; });
          if (filterCurrent != null)
          {
            filtersChecked.Add(filterCurrent);
          }
        }
      }
      // Cached events are cleared before the conditions are replaced, so the next read uses the
      // new filtering.
      m_eventsSource.ClearCache();

      // Role filtering for the current user may replace the list. When it returns null, the
      // conditions are set to null, and FillTable then requests no events.
      List<IEventsProtocolFilterOptions> enabledFiltersOptions = UserFiltrationHelper.GetRolesFilters(OwnerObject, filtersChecked);
      if (enabledFiltersOptions == null)
      {
        m_filterConditions = null;
        return;
      }

      var innerConditions = new List<IFilterCondition>();

      // The conditions of all remaining options are flattened into one array and wrapped in a
      // single complex condition that carries the Unification flag.
      enabledFiltersOptions.ForEach(delegate (IEventsProtocolFilterOptions f) { innerConditions.AddRange(f.Conditions.ToArray()); });

      m_filterConditions = new List<IFilterCondition>() { new ComplexFilterCondition(innerConditions.ToArray(), Unification) };

      // The parameter values seen by FillTable are applied to the new condition. On the first
      // build from OnDesignModeChanged they are still null and this step is skipped.
      if (m_oldValues != null)
      {
        m_filterConditions.ForEach(filterCondition => filterCondition.SetValueParameters(m_oldValues));
      }
    }

    private static bool Compare(Ralvatix.Tools.Parameters.ParameterValue[] values1, Ralvatix.Tools.Parameters.ParameterValue[] values2)
    {
      // Two null arrays count as equal, and exactly one null counts as different.
      if (values1 == null && values2 == null)
        return true;

      if (values1 == null || values2 == null)
        return false;

      int count = values1.Length;
      if (count != values2.Length)
        return false;

      for (int i = 0; i < count; i++)
      {
        Ralvatix.Tools.Parameters.ParameterValue val1 = values1[i];
        Ralvatix.Tools.Parameters.ParameterValue val2 = values2[i];

        // Elements are compared pairwise by position on Value, Name and Id, so the same values in
        // a different order count as a change.
        if (Object.Equals(val1.Value, val2.Value) &&
          Object.Equals(val1.Name, val2.Name) &&
          val1.Id.Equals(val2.Id))
          continue;

        return false;
      }

      return true;
    }

    private void FillTable()
    {
      // Runs on each throttled runtime refresh. It first rebuilds the conditions when the scheme
      // parameters or the filter setup have changed, then asks the source for events and writes
      // them into the rows.
      var newValues = FilterParametrizationHelper.GetParameterValues(this.Mnemoscheme);

      Boolean changedParameters = !Compare(newValues, m_oldValues);

      Boolean changedConditions = IsConditionsChanged();

      Boolean isCleared = false;

      // After a rebuild, isCleared is true, which tells the source that the conditions are new.
      if (changedParameters || changedConditions)
      {
        m_oldValues = newValues;

        UpdateFilterConditions(this, EventArgs.Empty);
        
        isCleared = true;
      }

      // With no conditions, an empty array is used. That array falls through both branches below
      // and leaves the row contents as they are.
      var events = m_filterConditions != null ? m_eventsSource.GetEvents(m_filterConditions.ToArray(), isCleared) : new IEventNotification[] { };

      if (events != null)
      {
        // An empty event array changes nothing; only a null result blanks the rows.
        if (events.Length != 0)
        {
          // Every row is visited. GetEvent decides which event, if any, belongs to each row
          // according to the direction flag.
          for (int i = 0; i < RowsCount; i++)
          {
            var currentRow = (TableRow)Rows[i];

            IEventNotification oneEvent = GetEvent(events, i);
            if (oneEvent != null)
            {
              // The row colors are set from the event type first, and then copied into each cell
              // after the column writes its value.
              SetColorForString(oneEvent.EventCategory, currentRow);

              for (int j = 0; j < Columns.Count; j++)
              {
                ((EventPrimitiveColumn)Columns[j]).SetValue(oneEvent, currentRow.Cells[j]);

                currentRow.Cells[j].FillColor = currentRow.FillColor;
                currentRow.Cells[j].TextColor = currentRow.TextColor;
              }
            }
            else
            {
              ClearRow(currentRow);
            }
          }
        }
      }
      else
      {
        // A null result from the source blanks every row using the default colors.
        for (int i = 0; i < RowsCount; i++)
        {
          var currentRow = (TableRow)Rows[i];
          ClearRow(currentRow);
        }
      }
    }

    /// <summary>
    /// Проверка, изменились ли параметры фильтрации.
    /// </summary>
    /// <returns>true, если изменились</returns>
    private Boolean IsConditionsChanged()
    {
      // Before any conditions have been built, or before filters and options are known, this
      // reports no change and leaves the decision to the parameter comparison.
      if (m_filterConditions == null)
        return false;

      var complex = m_filterConditions.OfType<ComplexFilterCondition>().FirstOrDefault();
      if (complex == null) return false;

      if (m_filters == null || m_allFilterOptions == null) return false;


      // Gathers all conditions of the current options whose names belong to an enabled saved
      // filter, using the same selection as GetEnabledFilterConditionsOptions.
      var conditions = m_allFilterOptions.Where(
        delegate (IEventsProtocolFilterOptions opt)
        {
          return m_filters.Any(delegate (FilterInfo flt) { return flt.Name == opt.Name && flt.Enabled; });
        })
        .SelectMany(opt => FilterParametrizationHelper.GetAllFilterConditions(opt.Conditions)).ToArray();

      var innerConditions = FilterParametrizationHelper
          .GetAllFilterConditions(complex.InnerFilterConditions).ToArray();

      // Reports a change when the unification flag differs, the counts differ, or any current
      // condition has no built counterpart with both the same Attribute and the same Description.
      // For example, three current conditions against two built ones count as a change.
      return complex.Unification != m_unification ||
        conditions.Length != innerConditions.Length ||
        conditions.Any(cnd => innerConditions.All(fltcnd => fltcnd.Attribute != cnd.Attribute || fltcnd.Description != cnd.Description));
    }

    /// <summary>
    /// Получить список параметров фильтров.
    /// </summary>
    /// <returns>Список параметров фильтров.</returns>
    public List<IFilterCondition> GetEnabledFilterConditionsOptions()
    {
      // Returns null until both the saved filters and the manager's options are known; otherwise
      // it returns the flattened conditions of the enabled filters.
      if (m_filters != null && m_allFilterOptions != null)
      {
        return m_allFilterOptions.Where(
            delegate(IEventsProtocolFilterOptions opt)
            {
              return m_filters.Any(
                  delegate(FilterInfo flt) { return flt.Name == opt.Name && flt.Enabled; });
            })
            .SelectMany(opt => FilterParametrizationHelper.GetAllFilterConditions(opt.Conditions))
            .ToList();
      }

      return null;
    }

    private void ClearTable()
    {
      // Blanks every row and then redraws once.
      foreach (TableRow row in Rows)
      {
        ClearRow(row);
      }
      
      Update();
    }

    private void ClearRow(TableRow currentRow)
    {
      // Empties the text of each cell and resets its fill and text colors to the defaults. The
      // row's own colors are left as they are.
      for (int j = 0; j < Columns.Count; j++)
      {
        currentRow.Cells[j].Text = String.Empty;
        currentRow.Cells[j].FillColor = m_defaultForeColor;
        currentRow.Cells[j].TextColor = m_defaultTextColor;
      }
    }

    private void SetColorForString(int eventTypeId, TableItem currentRow)
    {
      // The dictionary is filled at runtime start. If the event type is not found, the defaults
      // are used instead.
      EventType eventType = m_typesDictionary.GetType(eventTypeId);
      if (eventType != null)
      {
        currentRow.FillColor = eventType.BackColor;
        currentRow.TextColor = eventType.TextColor;
      }
      else
      {
        currentRow.FillColor = m_defaultForeColor;
        currentRow.TextColor = m_defaultTextColor;
      }
    }

    #endregion Private Methods

    #region Private Services Methods

    /// <summary>
    /// With IsUpToDown, row 0 shows the last event in the array. For example, with 3 events and 5
    /// rows, rows 0 to 2 show events 2, 1 and 0, and rows 3 and 4 stay empty.
    /// </summary>
    private IEventNotification GetEvent(IEventNotification[] events, int rowIndex)
    {
      // Otherwise the events fill the bottom rows in array order. With 3 events and 5 rows, rows 2
      // to 4 show events 0, 1 and 2, and rows 0 and 1 stay empty.
      if (IsUpToDown)
      {
        if (rowIndex <= events.Length - 1)
          return events[events.Length - 1 - rowIndex];
        else
          return null;
      }
      else if (rowIndex >= RowsCount - events.Length)
      {
        // When there are more events than rows, for example 6 events and 4 rows, every row
        // qualifies: row 0 shows event 2 and row 3 shows event 5, so only the last RowsCount
        // events are shown.
        return events[events.Length - (RowsCount - rowIndex)];
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Called only from the public constructor. The deserializing constructors restore these values
    /// from the stream instead.
    /// </summary>
    private void Initialize()
    {
      m_sName = Strings.EventsProtocol;

      // Undo is off while the default columns and rows are built, and is switched back on
      // afterwards.
      UndoEnabled = false;

      // заполнение столбцов

      Columns.Clear();

      // The six columns, in this order, define the cell indexes that FillTable and ClearRow walk.
      // Each column writes its part of an event through SetValue.
      Columns.Add(new EventPrimitiveColumnTime(this));
      Columns.Add(new EventPrimitiveColumnEventType(this));
      Columns.Add(new EventPrimitiveColumnMessage(this));
      Columns.Add(new EventPrimitiveColumnSeverity(this));
      Columns.Add(new EventPrimitiveColumnSeverityName(this));
      Columns.Add(new EventPrimitiveColumnSourceID(this));
      // инициализация строк, по одной на запись
      Rows.Add(new TableRow(this));
      Rows.Add(new TableRow(this));
      Rows.Add(new TableRow(this));
      Rows.Add(new TableRow(this));

      // Four default rows are created above; the table size is recomputed after columns and rows
      // are in place.
      UpdateTableSize();

      UndoEnabled = true;

      // The defaults are black text on white. The refresh rate and an empty parameter list match
      // what the ISerializable constructor uses when these keys are missing.
      m_defaultTextColor = Color.Black;
      m_defaultForeColor = Color.White;
      m_refreshRate = DefaultRefreshRate;
      m_filterParameters = new List<FilterParametersInfo>();
    }

    #endregion Private Services Methods
  }
}
