/*
 * Describes one exported pen and reads its history. ExporterPenInfo holds the pen's settings:
 * name, aperture, number format, source binding and point-in-interval options. It is saved either
 * through SerializationInfo or through the custom serializer, and the custom serializer's
 * versioned field order must match between Serialize and the private loading constructor. For each
 * read, a pen creates a new ExporterPenDataSource, opens it on its binding, reads, and closes it
 * in the same call, so no reader outlives one update. Values that pass the aperture filter are
 * appended to the trend list that ExportState hands out for the pen, and ExporterPenBindingEditor
 * lets the property grid change the binding through a modal wizard.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Runtime.Serialization;
using System.Text;
using System.Diagnostics;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend.TrendData;
using Ralvatix.GraphicEngine;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalService.Export.Design;
using System.ComponentModel;

namespace Ralvatix.ObjectModel.HistoricalService.Export {
  /// <summary>
  /// Редактор для <see cref="ExporterPenInfo.Source"/>.
  /// </summary>
  class ExporterPenBindingEditor : UITypeEditor {
    /// <summary>
    /// Возвращает стиль редактора - модальный.
    /// </summary>
    public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
      return UITypeEditorEditStyle.Modal;
    }

    /// <summary>
    /// Предоставляет редактирование значения свойства.
    /// Вызывает диалоговое окно <see cref="ExportPenBindingWizard"/>.
    /// </summary>
    /// <returns>
    /// Возвращает копию новой привязки, если она была изменена. Иначе - результат базового редактора.
    /// </returns>
    public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
      if (context == null) {
        throw new ArgumentNullException("context");
      }

      // The grid passes the pen either directly as the wrapper's owner or inside a
      // CustomTypeDescriptorWrapper, so both shapes are unwrapped to the same ExporterPenInfo.
      PropertyDescriptorWrapper wrapper = context.PropertyDescriptor as PropertyDescriptorWrapper;
      if (wrapper != null) {
        ExporterPenInfo penInfo = null;
        if (wrapper.Owner is ExporterPenInfo) {
          penInfo = (ExporterPenInfo)wrapper.Owner;
        }
        if (wrapper.Owner is CustomTypeDescriptorWrapper) {
          penInfo = (ExporterPenInfo)((CustomTypeDescriptorWrapper)wrapper.Owner).Unwrap;
        }

        PenSourceInfo penSource = penInfo.Source;
        // The wizard edits penSource by reference; only when it reports a change is a clone
        // returned, so the grid receives a new object rather than the instance the pen already
        // holds.
        if (ExportPenBindingWizard.ChangeBinding(penInfo, ref penSource)) {
          return penSource.Clone();
        }
      }
      // With no change, the base editor's result is returned, which leaves the property value as
      // it was.
      return base.EditValue(context, provider, value);
    }
  }

  /// <summary>
  /// Источник с данными для пера. Представляет собой обертку над <see cref="IHistorySyncReader"/>.
  /// </summary>
  [Serializable]
  class ExporterPenDataSource {
    /// <summary>
    /// Null until Open succeeds and again after Close; every read method checks it and returns an
    /// empty result while it is null.
    /// </summary>
    private IHistorySyncReader m_penReader;
    private readonly ExporterBase m_owner;
    /// <summary>
    /// Kept only for the hint path written to the read-timing trace.
    /// </summary>
    private ITrendSourceBinding m_binding;

    public ExporterPenDataSource(ExporterBase owner) {
      m_owner = owner;
    }

    public bool Open(PenSourceInfo penSource) {
      // The binding is stored before validation, so it is recorded even when Open then fails and
      // returns false.
      m_binding = penSource.Binding;

      if (CheckBindingSource(penSource.Binding)) {
        m_penReader = Primitives.CommonTrend.TrendData.TrendPenData.TrendPenDataFactory.OpenSyncReader(m_owner.HistoricalManager, m_owner, penSource.Binding);
        return true;
      }

      // A failed check leaves no reader and logs a warning naming the source and the owning
      // exporter; OpenDataSource then treats the pen as having no data.
      m_penReader = null;
      HistoricalServiceLog.Trace.TraceData(TraceEventType.Warning, 0,
                                           String.Format(Strings.ExporterPenBindingToPenNotValid, penSource, m_owner.FullName));
      return false;
    }

    /// <summary>
    /// Accepts a binding only when its own Check passes for the owner, it is a BindingToAttribute,
    /// a settings group with its group name exists, and some history source in that group matches
    /// its attribute, node hint path and tag. Any other binding type ends at false.
    /// </summary>
    private bool CheckBindingSource(ITrendSourceBinding penSourceBinding) {
      if(penSourceBinding.Check(m_owner)) {
        if(penSourceBinding is BindingToAttribute) {
          BindingToAttribute bindingToAttibute = penSourceBinding as BindingToAttribute;
          Guid settingsGroupId = Guid.Empty;

          // The loop does not stop on a match, so if several groups share the name, the id of the
          // last one is used.
          foreach(IHistorySettingsGroup settingsGroup in m_owner.HistoricalManager.HistorySettingsGroups) {
            if(settingsGroup.Name.Equals(bindingToAttibute.HistorySettingsGroupName)) {
              settingsGroupId = settingsGroup.Id;
            }
          }

          if(!settingsGroupId.Equals(Guid.Empty)) {
            TagDescriptorLocator attributeLocator = (TagDescriptorLocator)bindingToAttibute.AttributeLocator;
            foreach(IHistorySource historySource in m_owner.HistoricalManager.HistorySources) {
              // All four parts must match the same history source; a source in the right group but
              // on another node or tag is not enough.
              if(historySource.SettingsGroupId.Equals(settingsGroupId) &&
                 historySource.Attribute.Equals(bindingToAttibute.Attribute) &&
                 ((Locator)historySource.Node).SavedHintPath.Equals(((Locator)attributeLocator.ObjectLocator).SavedHintPath) &&
                 historySource.Tag.Equals(attributeLocator.TagDescriptorName)) {
                return true;
              }
            }
          } else {
            return false;
          }
        }
      }
      return false;
    }

    public AttributeValue[] ReadRealData(DateTime lowerTime, DateTime upperTime, int count) {
      try {
        if(m_penReader == null) {
          return new AttributeValue[0];
        }

        // The time spent in each ReadRaw call is traced together with the binding's hint path.
        Stopwatch sw = new Stopwatch();
        sw.Reset();
        sw.Start();
        AttributeValue[] values;
        m_penReader.ReadRaw(lowerTime, upperTime, count, false, out values); 
        sw.Stop();
        ExportersHistoryLog.Trace.TraceData(TraceEventType.Information, 0, "Чтение истории:" + m_binding.HintPath + "  " + sw.ElapsedMilliseconds + "мс");

        return values;
      } catch(Exception exc) {
        throw new HistoryOperationException("ReadRealDataError", exc);
      }
    }

    public void Close() {
      // Setting the reader to null after disposing makes a second Close do nothing.
      if(m_penReader != null) {
        ((IDisposable)m_penReader).Dispose();
        m_penReader = null;
      }
    }

    /// <summary>
    /// Reads the interval in one ReadRaw call without a count limit and copies the result into a
    /// new list; a null or empty result gives an empty list.
    /// </summary>
    public System.Collections.Generic.ICollection<AttributeValue> ReadPointsByFullInterval(DateTime lowerTime, DateTime upperTime) {
      if(m_penReader == null) {
        return new AttributeValue[0] ;
      }

      var ret = new List<AttributeValue>();
      AttributeValue[] values = new AttributeValue[0];

      if(m_penReader != null) {
        m_penReader.ReadRaw(lowerTime, upperTime, true, out values);
      }

      if(values != null && values.Length != 0) {
        ret.AddRange(values);
      }

      return ret;
    }

    public AttributeValue[] ReadIntervalTrends(ExportState state, DateTime lowerTime, DateTime upperTime, long timeStep) {
      if (m_penReader == null) {
        return new AttributeValue[0];
      }

      List<AttributeValue> ret = new List<AttributeValue>();

      AttributeValue[] points = new AttributeValue[0];
      if (m_penReader != null) {
        m_penReader.ReadRaw(lowerTime, upperTime, true, out points);
      }

      return ret.ToArray();
    }

    /// <summary>
    /// Estimates the point count as interval length divided by a step in ticks. Example: one hour
    /// is 36,000,000,000 ticks; with a 60-second step of 600,000,000 ticks the result is 60. The
    /// division is done in float and truncated to int.
    /// </summary>
    public int ExpectedFetchCount(DateTime lowerTime, DateTime upperTime, float timeStep) {
      long lowerTicks = lowerTime.Ticks;
      return (int)((upperTime.Ticks - lowerTicks) / timeStep);
    }
  }


  /// <summary>
  /// Информация о пере.
  /// </summary>
  [Serializable]
  public sealed class ExporterPenInfo : ISerializable, ICustomSerializable, INamed {
    /// <summary>
    /// Written first by Serialize and checked by the loading constructor. Version 1 stored no name,
    /// version 2 added the name, and version 3 added the two point-in-interval values.
    /// </summary>
    private const Int32 Version = 3;

    private ExporterPenInfoCollection m_owner;
    private String m_name;
    private Double m_aperture;
    private String m_format;
    private PenSourceInfo m_penSource;
    private PointInIntervalIfMany m_pointInIntervalIfMany;
    private PointInIntervalIfNone m_pointInIntervalIfNone;

    /// <summary>
    /// Создание и инициализация экземпляра.
    /// </summary>
    /// <param name="owner">Владелец коллекции. Должен быть не пустым.</param>
    public ExporterPenInfo(ExporterPenInfoCollection owner) {
      // The owner is required because Name checks uniqueness against it and FullName reads its
      // exporter.
      Constraints.CheckNotNull(owner, "owner");
      m_owner = owner;

      m_aperture = 0d;

      m_format = String.Empty;
      m_penSource = new PenSourceInfo();
      // Every new pen gets the same resource name; the collection's IList.Add renames it when that
      // name is already taken.
      m_name = Strings.ExporterPenInfo;
      m_pointInIntervalIfMany = PointInIntervalIfMany.Last;
      m_pointInIntervalIfNone = PointInIntervalIfNone.None;
    }

    /// <summary>
    /// Создание и инициализация экземпляра.
    /// </summary>
    private ExporterPenInfo(SerializationInfo info, StreamingContext context) {
      // The owner is stored as the exporter, not the collection, so the pen is reattached to that
      // exporter's Pens. The point-in-interval settings are not part of this format and keep their
      // type defaults.
      ExporterBase owner = (ExporterBase)info.GetValue("Owner", typeof(ExporterBase));
      m_owner = owner.Pens;
      m_aperture = info.GetDouble("Aperture");
      m_format = info.GetString("Format");
      m_penSource = (PenSourceInfo)info.GetValue("PenSource", typeof(PenSourceInfo));
      m_name = SerializationUtilities.IsValueExists("Name", info) ? info.GetString("Name") : Strings.ExporterPenInfo;
    }

    private ExporterPenInfo(ICustomDeserializer deserializer, ExporterPenInfoCollection owner) {
      Constraints.CheckNotNull(owner, "owner");

      m_owner = owner;

      // Fields are read in exactly the order Serialize writes them; changing one side without the
      // other misreads every later field.
      int deserializedVersion = deserializer.ReadInt32();
      Constraints.CheckVersion(deserializedVersion, Version);

      m_aperture = deserializer.ReadDouble();
      m_format = deserializer.ReadString();
      m_penSource = new PenSourceInfo(deserializer);
      m_name = deserializedVersion > 1 ? deserializer.ReadString() : Strings.ExporterPenInfo;
      // Example: a version-2 stream yields its stored name, but the pen gets the Last and None
      // defaults.
      if(deserializedVersion < 3) {
        m_pointInIntervalIfMany = PointInIntervalIfMany.Last;
        m_pointInIntervalIfNone = PointInIntervalIfNone.None;
      } else {
        m_pointInIntervalIfMany = (PointInIntervalIfMany)deserializer.ReadInt16();
        m_pointInIntervalIfNone = (PointInIntervalIfNone)deserializer.ReadInt16();
      }
    }

    /// <summary>
    /// При чтении коллекции перьев используется <see cref="ExporterPenInfoCollection.Load(ICustomDeserializer, ExporterBase)"/>.
    /// </summary>
    public static Object Load(ICustomDeserializer deserializer, ExporterPenInfoCollection owner) {
      return new ExporterPenInfo(deserializer, owner);
    }

    /// <summary>
    /// Записывает экземпляр в специальный объект сериализации.
    /// </summary>
    /// <param name="info">Объект, который сохраняет все данные, требуемые для сериализации экземпляра.</param>
    /// <param name="context">Адресат сериализации.</param>
    public void GetObjectData(SerializationInfo info, StreamingContext context) {
      // Only the exporter is saved as owner; the loading constructor finds the collection again
      // through its Pens.
      info.AddValue("Owner", m_owner.Owner);
      info.AddValue("Aperture", m_aperture);
      info.AddValue("Format", m_format);
      info.AddValue("PenSource", m_penSource);
      info.AddValue("Name", m_name);
    }

    /// <summary>
    /// Сохраняет экземпляр в <see cref="ICustomSerializer"/>.
    /// </summary>
    public void Serialize(ICustomSerializer serializer) {
      serializer.Write(Version);

      serializer.Write(m_aperture);
      serializer.Write(m_format);
      m_penSource.Serialize(serializer);
      serializer.Write(m_name);
      serializer.Write((Int16)m_pointInIntervalIfMany);
      serializer.Write((Int16)m_pointInIntervalIfNone);
    }

    /// <summary>
    /// Не реализован. Чтобы преобразования корректно работали - используйте <see cref="ExporterPenInfo.Load(ICustomDeserializer, ExporterPenInfoCollection)"/>.
    /// </summary>
    public void Deserialize(ICustomDeserializer deserializer) {
      // A pen is built only through Load, because its owner collection must be known at
      // construction.
      throw new NotSupportedException();
    }

    /// <summary>
    /// Имя пера. Должно быть уникальным в коллекции владельца.
    /// </summary>
    [LCategory("General")]
    [LDisplayName("Property_Name")]
    [LDescription("Property_Name_Description")]
    [Transform(true)]
    [SortIndex(0)]
    public String Name {
      get {
        return m_name;
      }
      set {
        // Assigning the current name returns early, so the uniqueness loop below does not reject
        // the pen for matching itself.
        if(value == m_name) {
          return;
        }
        if(!PathUtilities.IsValidNameForOpcPathPart(value)) {
          throw new Exception(Strings.NameInvalid);
        }
        // Compared against every pen in the owning collection; an exact, case-sensitive match
        // throws.
        foreach(ExporterPenInfo pen in m_owner) {
          if(value == pen.Name) {
            throw new Exception(Strings.NameExists);
          }
        }
        m_name = value;
      }
    }

    /// <summary>
    /// Полное имя пера: полное имя экспортера-владельца (если он есть) и <see cref="Name"/>.
    /// </summary>
    [Browsable(false)]
    public String FullName {
      get {
        StringBuilder sb = new StringBuilder();

        // The exporter's full name and the pen name are joined with no separator added here.
        if(m_owner.Owner != null) {
          sb.Append(m_owner.Owner.FullName);
        }

        sb.Append(m_name);

        return sb.ToString();
      }
    }

    /// <summary>
    /// Реализует <see cref="INamed.IsVisibleName"/>. Всегда <see langword="true"/>.
    /// </summary>
    [Browsable(false)]
    public bool IsVisibleName {
      get {
        return true;
      }
    }

    /// <summary>
    /// Возвращает владельца.
    /// </summary>
    [Browsable(false)]
    public ExporterPenInfoCollection Owner {
      get {
        return m_owner;
      }
    }

    /// <summary>
    /// Апертура. См. описание алгоритма.
    /// </summary>
    [LCategory("General")]
    [LDisplayName("Property_ExporterPenInfo_Aperture")]
    [LDescription("Description_ExporterPenInfo_Aperture")]
    [Transform(true)]
    [SortIndex(1)]
    public Double Aperture {
      get {
        return m_aperture;
      }
      set {
        m_aperture = value;
      }
    }

    /// <summary>
    /// Строковый формат чисел.
    /// </summary>
    [LCategory("General")]
    [LDisplayName("Property_ExporterPenInfo_Format")]
    [LDescription("Description_ExporterPenInfo_Format")]
    [Transform(true)]
    [SortIndex(2)]
    public String Format {
      get {
        return m_format;
      }
      set {
        m_format = value;
      }
    }

    /// <summary>
    /// Информация о привязке пера к свойству Экземпляра.
    /// </summary>
    [LCategory("Pen")]
    [LDisplayName("Property_ExporterPenInfo_Binding")]
    [LDescription("Description_ExporterPenInfo_Binding")]
    [Transform(true)]
    [SortIndex(0)]
    [Editor(typeof(ExporterPenBindingEditor), typeof(UITypeEditor))]
    public PenSourceInfo Source {
      get {
        return m_penSource;
      }
      set {
        m_penSource = value;
      }
    }

    /// <summary>
    /// В данный момент параметр неактивен.
    /// </summary>
    [Browsable(false)]
    public PointInIntervalIfMany PointInIntervalIfMany {
      get { return m_pointInIntervalIfMany; }
      set { m_pointInIntervalIfMany = value; }
    }

    /// <summary>
    /// В данный момент параметр неактивен.
    /// </summary>
    [Browsable(false)]
    public PointInIntervalIfNone PointInIntervalIfNone {
      get { return m_pointInIntervalIfNone; }
      set { m_pointInIntervalIfNone = value; }
    }

    /// <summary>
    /// Обновляет реальные данные для пера.
    /// </summary>
    /// <param name="direction">
    /// Указывает направление чтения истории пера.
    /// </param>
    /// <param name="lowerTime">Меньшее значение относительно времени.</param>
    /// <param name="upperTime">Большее значение относительно времени.</param>
    /// <param name="state">Передается для проверки флага отмены, выставленного пользователем.</param>
    /// <remarks>
    /// При возникновении ошибки, выбрасывает исключения типа <see cref="HistoryOperationException"/>.
    /// </remarks>
    public void UpdateRealData(ExportState state, ExporterTimeDirection direction, DateTime lowerTime, DateTime upperTime, int count) {
      try {
        // OpenDataSource returns null when the binding is unset or fails validation; the update
        // then adds nothing.
        ExporterPenDataSource dataSource = OpenDataSource();
        if(dataSource == null) {
          return;
        }
        // A read error from any step is wrapped in HistoryOperationException. On a failure the
        // data source is still closed here.
        try {
          // Only a non-empty result reaches AddPoints, so GetTrendValues is not called for a pen
          // with no points.
          AttributeValue[] realValues = ReadRealData(dataSource, direction, lowerTime, upperTime, count, state);
          if(realValues != null && realValues.Length != 0) {
            AddPoints(state, realValues);
          }
        } finally {
          dataSource.Close();
        }
      } catch (Exception exc) {
        throw new HistoryOperationException("UpdateRealDataError", exc);
      }
    }

    /// <summary>
    /// Читает все точки истории пера за интервал.
    /// </summary>
    /// <param name="direction">
    /// Указывает направление чтения истории пера.
    /// </param>
    /// <param name="lowerTime">Меньшее значение времени для чтения истории пера.</param>
    /// <param name="upperTime">Большее значение времени для чтения истории пера.</param>
    /// <returns>Возвращает прочитанные значения или null, если источник данных не открыт.</returns>
    public System.Collections.Generic.ICollection<AttributeValue> UpdateIntervalData(ExporterTimeDirection direction, DateTime lowerTime, DateTime upperTime) {
      // Returns null, not an empty collection, when the source cannot be opened; an opened source
      // with no points gives an empty collection.
      ExporterPenDataSource dataSource = OpenDataSource();

      if(dataSource == null) {
        return null;
      }

      System.Collections.Generic.ICollection<AttributeValue> values;
      try {
        values = dataSource.ReadPointsByFullInterval(lowerTime, upperTime);
      } finally {
        // The reader is closed even when the read throws; unlike UpdateRealData, the exception is
        // not wrapped here.
        dataSource.Close();
      }

      return values;
    }

    public override string ToString() {
      return m_penSource.ToString();
    }

    /// <summary>
    /// Копирует себя, при этом указывается другой владелец.
    /// </summary>
    /// <param name="owner">В качестве клона будет предложена эта коллекция. Не может быть пустой.</param>
    public Object Clone(ExporterPenInfoCollection owner) {
      Constraints.CheckNotNull(owner, "owner");

      // MemberwiseClone copies fields shallowly, so the clone shares the same PenSourceInfo
      // instance until Source is assigned; only the owner is replaced.
      ExporterPenInfo clone = (ExporterPenInfo)MemberwiseClone();
      clone.m_owner = owner;

      return clone;
    }

    /// <summary>
    /// Возвращает количество точек, которые должны быть получены для документа.
    /// Используется для более точного выставления индикатора загрузки.
    /// </summary>
    /// <param name="lowerTime">Низшая граница временного диапазона в UTC.</param>
    /// <param name="upperTime">Высшая граница временного диапазона в UTC.</param>
    /// <param name="fetchStepInSeconds">Шаг измерения в секундах.</param>
    /// <returns>Возвращает количество точек для пера.</returns>
    public int ExpectedFetchCount(DateTime lowerTime, DateTime upperTime, float fetchStepInSeconds) {
      if(!m_penSource.Binding.IsBinding) {
        return 0;
      }

      ExporterPenDataSource dataSource = new ExporterPenDataSource(m_owner.Owner);

      // The source is opened only to validate the binding; the count itself comes from the
      // interval and the step. An invalid binding gives 0 and logs the warning from Open.
      if(dataSource.Open(m_penSource)) {
        int fetchCount = dataSource.ExpectedFetchCount(lowerTime, upperTime, TimeStep(fetchStepInSeconds));
        dataSource.Close();
        return fetchCount;
      } else {
        return 0;
      }
    }


    private ExporterPenDataSource OpenDataSource() {
      if(!m_penSource.Binding.IsBinding) {
        return null;
      }

      var dataSource = new ExporterPenDataSource(m_owner.Owner);

      if(dataSource.Open(m_penSource)) {
        return dataSource;
      }

      return null;
    }

    /// <summary>
    /// Вызывает <see cref="ExportState.GetTrendValues"/>, чтобы получить список трендов, и добавляет в него
    /// переданные значения.
    /// </summary>
    /// <param name="state">Контейнер для состояния экспортера.</param>
    /// <param name="newValues">Новые значения.</param>
    private void AddPoints(ExportState state, ICollection<AttributeValue> newValues) {
      // The count lets the state prepare the pen's list for the number of values about to be
      // added.
      IList<TrendValue> trendValues = state.GetTrendValues(this, newValues.Count);

      // Заполняем коллекцию точек значениями из values.
      foreach(AttributeValue v in newValues) {
        // LastChangingTime is taken as ticks and marked UTC for the trend point.
        trendValues.Add(new TrendValue(new DateTime(v.LastChangingTime, DateTimeKind.Utc), v));
      }
    }

    /// <summary>
    /// Функция перевода из секунд в тики.
    /// </summary>
    private static float TimeStep(float fetchStepInSeconds) {
      // 10,000 ticks per millisecond times 1000 gives 10,000,000 per second, so a 0.5-second step
      // becomes 5,000,000 ticks.
      const long TicksPerSecond = TimeSpan.TicksPerMillisecond * 1000;
      return TicksPerSecond * fetchStepInSeconds;
    }

    private AttributeValue[] ReadRealData(ExporterPenDataSource dataSource, ExporterTimeDirection direction, DateTime time,
                                          DateTime upperTime, Int32 count, ExportState state) {

      // Определяем направление чтения истории.
      DateTime from = new DateTime();
      DateTime to = new DateTime();
      // For ToPast the read runs from the upper time back to the lower one, and for ToFuture from
      // lower to upper. Any other direction leaves both at the DateTime default.
      if(ExporterTimeDirection.ToPast == direction) {
        from = upperTime;
        to = time;
      }
      if(ExporterTimeDirection.ToFuture == direction) {
        from = time;
        to = upperTime;
      }
      
      if(state.IsCancel) {
        return new AttributeValue[0];
      }

      List<AttributeValue> points;

      // With zero aperture, the reader's result of up to count points is returned without
      // filtering.
      if(m_aperture == 0.0) {
        points = new List<AttributeValue>(dataSource.ReadRealData(from, to, count));

        if(points.Count < 1) {
          return new AttributeValue[0];
        }

        return points.ToArray();
      }
    
      // With an aperture, history is read in chunks of ten times the wanted count, since many raw
      // points may be filtered out.
      int c = 10 * count;

      List<AttributeValue> apertMas = new List<AttributeValue>();
      DateTime temp = from;
      // The reference value for the deadband; it is replaced by the first point of the first chunk
      // before any filtering.
      AttributeValue start2 = new AttributeValue();
      int q = 0;

      while(true) {

        if(state.IsCancel) {
          return new AttributeValue[0];
        }

        // Stops once the cursor reaches or passes the end time in the reading direction.
        if((temp >= to && direction == ExporterTimeDirection.ToFuture) || (temp <= to && direction == ExporterTimeDirection.ToPast)) {
          break;
        }

        List<AttributeValue> values = new List<AttributeValue>(dataSource.ReadRealData(temp, to, c));

        if(values.Count < 1) {
          break;
        }

        // The first point of the first non-empty chunk is always kept and becomes the deadband
        // reference.
        if(values.Count > 0 && apertMas.Count == 0 && !apertMas.Contains(values[0])) {
          apertMas.Add(values[0]);
          start2 = values[0];
        }

        // Example: count 3, aperture 1.0 and a chunk of 10, 10.5, 11.2, 11.8, 12.3. Point 10 is
        // already kept, so 2 more are needed. Filtering from 10 keeps 11.2 (difference 1.2), then
        // 12.3 (1.1 from 11.2), giving 10, 11.2, 12.3 and ending the loop.
        int needCounM = count - apertMas.Count;
        List<AttributeValue> list = GetAperturedValues(start2, values, needCounM);
        if(list.Count > 0) {
          foreach(var s in list) {
            // Each chunk starts at the previous chunk's last timestamp, so a boundary point can be
            // read again; Contains keeps it from being added twice.
            if(!apertMas.Contains(s)) {
              apertMas.Add(s);
            }
          }
        }

        if(apertMas.Count == count) {
          break;
        }

        // If the chunk's last timestamp equals the cursor, the next read would start at the same
        // place, so the loop ends instead of repeating.
        if(temp == values[values.Count - 1].LastChangingDateTime) {
          break;
        }

        temp = values[values.Count - 1].LastChangingDateTime;
        // The deadband continues from the last kept point rather than from the start of the new
        // chunk.
        if(apertMas.Count > 0 && apertMas.Count < count) {
          start2 = apertMas[apertMas.Count - 1];
        } else {
          if(q == 0) {
            start2 = values[0];
          }
        }
        q++;
      }

      return apertMas.ToArray();
    }

    private List<AttributeValue> GetAperturedValues(AttributeValue startValue, IList<AttributeValue> values, Int32 needCount) {
      AttributeValue start;
      // When the reference has no value, the first point of the list is used; that point differs
      // from itself by 0, so with a positive aperture it is not returned.
      if(startValue.AsObject != null) {
        start = startValue;
      } else {
        start = values[0];
      }

      List<AttributeValue> aperturedValues = new List<AttributeValue>();

      for(int i = 0; i < values.Count; i++) {
        // A point is kept when it differs from the last kept point by at least the aperture; a
        // difference exactly equal to the aperture counts as a change.
        if(Math.Abs((start.FastPeekAsDouble) - values[i].FastPeekAsDouble) >= m_aperture) {
          start = values[i];
          aperturedValues.Add(start);

          // Stops as soon as enough points are collected, so the rest of the chunk is not scanned.
          if(aperturedValues.Count == needCount) {
            return aperturedValues;
          }
        }
      }

      return aperturedValues;
    }
  }
}
