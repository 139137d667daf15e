using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Export.CsvExport
{
  /// <summary>
  /// Класс - экспортер в CSV-файл
  /// </summary>
  [Serializable]
  [ValidParent(typeof (TaggedObjectPrimaryTree))]
  [ValidParent(typeof (TaggedObjectPrimaryTreeNode))]
  [LDisplayName("CsvExporterName")]
  internal class CsvExporter : FileExporter, IDeserializationCallback
  {
    /// <summary>
    /// Сепаратор по-умолчанию
    /// </summary>
    private const string DefaultSeparator = "";
    /// <summary>
    /// Версия формата сериализации
    /// </summary>
    private const int Version = 2;
    /// <summary>
    /// Отступ по умолчанию от начала строки
    /// </summary>
    private const int DefaultLeftIndent = 1;
    /// <summary>
    /// Отступ по умолчанию от начала файла
    /// </summary>
    private const int DefaultTopOffset = 2;

    /// <summary>
    /// Holds the format version read from the stream; OnDeserialization uses it to decide whether
    /// 0-based positions have to be converted.
    /// </summary>
    private readonly int m_currentVersion;

    /// <summary>Конструктор.
    /// </summary>
    protected CsvExporter()
    {
      m_leftIndent = DefaultLeftIndent;
      m_topOffset = DefaultTopOffset;
      m_headers = new CsvHeadlineCollection(this);
      m_footers = new CsvHeadlineCollection(this);
      m_separator = DefaultSeparator;
      m_currentVersion = Version;
    }

    /// <summary>
    /// Заполнение данных для сериализации.
    /// </summary>
    /// <param name="info">Информация о сохраняемом объекте.</param>
    /// <param name="context">Контекст потока сохранения данных</param>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);

      info.AddValue("LeftIndent", m_leftIndent);
      info.AddValue("TopOffset", m_topOffset);
      info.AddValue("Headers", m_headers);
      info.AddValue("Footers", m_footers);
      info.AddValue("Separator", m_separator);
    }

    /// <summary>Конструктор.
    /// </summary>
    /// <param name="info">Файл сохранения.</param>
    /// <param name="context">Контекст потока, используемого при сериализации.</param>
    protected CsvExporter(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      m_leftIndent = info.GetInt32("LeftIndent");
      m_topOffset = SerializationUtilities.IsValueExists("TopOffset", info) ? info.GetInt32("TopOffset") : 0;

      // A stored zero is raised to 1 because indents are 1-based; a missing TopOffset reads as 0
      // and so also becomes 1.
      if (0 == m_leftIndent)
        ++m_leftIndent;

      if (0 == m_topOffset)
        ++m_topOffset;

      m_headers = (CsvHeadlineCollection)info.GetValue("Headers", typeof(CsvHeadlineCollection));
      m_footers = (CsvHeadlineCollection)info.GetValue("Footers", typeof(CsvHeadlineCollection));
      m_separator = info.GetString("Separator");
      m_currentVersion = Version;
    }
    
    /// <summary>
    /// Загрузка объекта из потока.
    /// </summary>
    /// <param name="deserializer">Устройство чтения.</param>
    /// <returns>Загруженный объект</returns>
    public new static object Load(ICustomDeserializer deserializer)
    {
      CsvExporter exporter = new CsvExporter(deserializer);
      // OnDeserialization is called by hand because this reader path does not go through the
      // IDeserializationCallback mechanism.
      exporter.OnDeserialization(null);
      return exporter;
    }

    /// <summary>Конструктор.
    /// </summary>
    /// <param name="deserializer">Устройство чтения.</param>
    protected CsvExporter(ICustomDeserializer deserializer)
      : base(deserializer)
    {
      // The read order must match Serialize exactly: version, indents, header count and items,
      // footer count and items, then separator.
      m_currentVersion = deserializer.ReadInt32();
      // Version is checked before any other field is read, so an unexpected format is caught
      // before its layout is assumed.
      Constraints.CheckVersion(m_currentVersion, Version);

      m_leftIndent = deserializer.ReadInt32();
      m_topOffset = deserializer.ReadInt32();

      int count = deserializer.ReadInt32();
      m_headers = new CsvHeadlineCollection(this, count);
      for (int i = 0; i < count; i++)
        m_headers.Add(new CsvHeadline(m_headers, deserializer));

      count = deserializer.ReadInt32();
      m_footers = new CsvHeadlineCollection(this, count);
      for (int i = 0; i < count; i++)
        m_footers.Add(new CsvHeadline(m_footers, deserializer));

      m_separator = deserializer.ReadString();
    }

    /// <summary>
    /// Сохранение в произвольный формат сохранения.
    /// </summary>
    /// <param name="serializer">Устройство записи.</param>
    public override void Serialize(ICustomSerializer serializer)
    {
      base.Serialize(serializer);

      serializer.Write(Version);
      
      serializer.Write(m_leftIndent);
      serializer.Write(m_topOffset);

      serializer.Write(m_headers.Count);
      foreach (CsvHeadline headline in m_headers)
        headline.Serialize(serializer);

      serializer.Write(m_footers.Count);
      foreach (CsvHeadline footer in m_footers)
        footer.Serialize(serializer);

      serializer.Write(m_separator);
    }
    
    //========================================================================
    // Property
    //========================================================================
    
    /// <summary>
    /// Сдвиг начала экспортируемых данных
    /// </summary>
    [Browsable(true)]
    [LCategory("CsvExporter_General")]
    [SortIndex(1)]
    [LDisplayName("Property_CsvExporter_StartLine")]
    [LDescription("Description_CsvExporter_StartLine")]
    [DefaultValue(DefaultTopOffset)]
    [Transform(false)]
    public virtual int TopOffset
    {
      get { return m_topOffset; }
      set
      {
        // Unchanged values return early so that no undo step is recorded for them.
        if (m_topOffset == value)
          return;

        SetUndoHoldProperty(
          "TopOffset",
          Strings.Property_CsvExporter_TopOffset, 
          m_topOffset, 
          value, 
          newValue => m_topOffset = newValue);
      }
    }

    /// <summary>
    /// Сдвиг начала данных от начала строки.
    /// </summary>
    [LCategory("CsvExporter_General")]
    [LDisplayName("Property_CsvExporter_LeftIndent")]
    [LDescription("Description_CsvExporter_LeftIndent")]
    [DefaultValue(DefaultLeftIndent)]
    [SortIndex(1)]
    [Transform(false)]
    public int LeftIndent
    {
      get { return m_leftIndent; }
      set
      {
        // Negative values are ignored without an error, while zero is accepted even though loading
        // raises a stored zero to 1.
        if (value < 0)
          return;

        SetUndoHoldProperty(
          "LeftIndent",
          Strings.Property_CsvExporter_LeftIndent, 
          m_leftIndent, 
          value, 
          newValue => m_leftIndent = newValue);
      }
    }

    /// <summary>
    /// Заголовки.
    /// </summary>
    [LCategory("CsvExporter_General")]
    [LDisplayName("Property_CsvExporter_Headers")]
    [LDescription("Description_CsvExporter_Headers")]
    [SortIndex(2)]
    [Transform(false)]
    public CsvHeadlineCollection Headers
    {
      get { return m_headers; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");

        SetUndoHoldProperty(
          "Headers",
          Strings.Property_CsvExporter_Headers,
          m_headers, 
          value, 
          newValue => m_headers = newValue);
      }
    }

    /// <summary>
    /// Колонтитулы.
    /// </summary>
    [LCategory("CsvExporter_General")]
    [LDisplayName("Property_CsvExporter_Footers")]
    [LDescription("Description_CsvExporter_Footers")]
    [SortIndex(3)]
    [Transform(false)]
    public CsvHeadlineCollection Footers
    {
      get { return m_footers; }
      set
      {
        if (value == null)
          throw new ArgumentNullException("value");

        SetUndoHoldProperty(
          "Footers",
          Strings.Property_CsvExporter_Footers, 
          m_footers, 
          value,
          newValue => m_footers = newValue);
      }
    }

    /// <summary>
    /// Строка, которая вставляется между колонками. Может быть пустой.
    /// </summary>
    [LCategory("CsvExporter_General")]
    [LDisplayName("Property_CsvExporter_Separator")]
    [LDescription("Description_CsvExporter_Separator")]
    [DefaultValue(DefaultSeparator)]
    [SortIndex(4)]
    [Transform(false)]
    [TypeConverter(typeof(CsvSeparatorConverter))]
    public string Separator
    {
      get { return m_separator; }
      set
      {
        if (null == value)
          throw new ArgumentNullException("value");

        SetUndoHoldProperty(
          "Separator",
          Strings.Property_CsvExporter_Separator,
          m_separator, 
          value, 
          newValue => m_separator = newValue);
      }
    }

    //========================================================================
    // Fields
    //========================================================================

    /// <summary>
    /// Отступ данных относительно начала каждой строки 
    /// </summary>
    private int m_leftIndent;

    /// <summary>
    /// Отступ данных относительно начала файла
    /// </summary>
    private int m_topOffset;

    /// <summary>
    /// Заголовки в начале
    /// </summary>
    private CsvHeadlineCollection m_headers;
    
    /// <summary>
    /// Заголовки в конце
    /// </summary>
    private CsvHeadlineCollection m_footers;

    /// <summary>
    /// Разделитель
    /// </summary>
    private string m_separator;

    /// <summary>
    /// Кодировка.
    /// </summary>
    [Browsable(false)]
    public int Encoding
    {
      // Code page 1251 is always used for the file, whatever the separator or locale.
      get { return 1251; }
    }

    /// <summary>
    /// Создает новый объект, используя конструктор экземпляра.
    /// </summary>
    /// <remarks>
    /// Это обложка над защищенным конструктором. Она может быть использована
    ///	в типах, которые имеют защищенный конструктор, в случаях, когда код
    /// клиента не может получить доступ к конструктору (CA1013)
    /// </remarks>
    /// <returns> Созданный объект</returns>
    internal static CsvExporter Create()
    {
      CsvExporter exporter = new CsvExporter();
      exporter.AfterCreate();
      return exporter;
    }

    /// <summary>
    /// Создает runtime объект, опираясь на тип.
    /// </summary>
    /// <param name="node"> Узел, в котором будет храниться объект</param>
    /// <returns> Созданный runtime-объект</returns>
    public override TaggedObjectRuntime CreateRuntimeObject(TaggedObjectPrimaryTreeNode node)
    {
      return new CsvExporterRuntime(node);
    }

    /// <summary>
    /// Форматирование аттрибутов источника конфигурации.
    /// </summary>
    /// <param name="type"> Дескриптор типа</param>
    protected override void FillSourceSetupTagWithAttributes(TagDescriptorType type)
    {
      // Inserted at position 0 so the Make attribute comes before the attributes added by the base
      // class.
      type.AttributeDescriptors.Insert(
        0, new AttributeDescriptor(
             MakeAttribute, 
             Strings.Property_ExporterCsv_Make, 
             AttributeValue.TypeCode.Boolean, 
             false, 
             false));

      base.FillSourceSetupTagWithAttributes(type);
    }

    /// <summary>
    /// Возвращает расширение по умолчанию для файла, хранящего результат экспорта.
    /// </summary>
    /// <returns>Расширение по умолчанию</returns>
    internal override string GetDefaultExt()
    {
      return ".csv";
    }

    /// <summary>
    /// Данная функция вызывается при десериализации объекта.
    /// </summary>
    /// <param name="sender">Объект, вызывавший событие.</param>
    public void OnDeserialization(object sender)
    {
      // Data saved before version 2 used 0-based indents and headline positions; everything is
      // shifted by one here to the 1-based scheme.
      if (m_currentVersion < 2)
      {
        //добавляем по единице к отступам, что бы от нуля переползти к единице
        ++m_leftIndent;
        ++m_topOffset;

        //добавляем по одной единице ко всем заголвоком, что бы они тоже стали от 1, а не от нуля
        foreach (CsvHeadline header in m_headers)
        {
          int x = header.Column;
          header.Column = ++x;

          int y = header.Row;
          header.Row = ++y;
        }
        foreach (CsvHeadline footer in m_footers)
        {
          int x = footer.Column;
          footer.Column = ++x;

          int y = footer.Row;
          footer.Row = ++y;
        }
      }
    }

    public override object Clone()
    {
      CsvExporter exporter = (CsvExporter)base.Clone();

      // New collections owned by the clone replace the ones it would otherwise share, so editing
      // the clone's headlines leaves the source unchanged.
      exporter.m_headers = new CsvHeadlineCollection(exporter, m_headers.Count);
      foreach (CsvHeadline header in m_headers)
      {
        var newHeader = (CsvHeadline)header.Clone();
        exporter.m_headers.Add(newHeader);
      }

      exporter.m_footers = new CsvHeadlineCollection(exporter, m_footers.Count);
      foreach (CsvHeadline footer in m_footers)
      {
        var newFooter = (CsvHeadline)footer.Clone();
        exporter.m_footers.Add(newFooter);
      }

      return exporter;
    }
  }

  internal class CsvSeparatorConverter : StringConverter
  {
    public CsvSeparatorConverter()
    {
      var separators = new List<string> { ",", ";" };
      var numDecSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
      var curDecSeparator = System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator;

      // Separators equal to the culture's decimal separators are dropped from the offered list, so
      // numbers written in the current locale are not split apart.
      separators.RemoveAll(sep => string.Equals(sep, numDecSeparator));
      separators.RemoveAll(sep => string.Equals(sep, curDecSeparator));
      
      _separators = separators.ToArray();
    }

    private readonly string[] _separators;
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
    {
      return true;
    }
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
    {
      return new StandardValuesCollection(_separators);
    }
  }

  /// <summary>
  /// Класс runtime объекта csv-файла
  /// </summary>
  internal sealed class CsvExporterRuntime : FileExporterRuntime
  {
    private readonly CsvExporter m_owner;

    private int m_maxRow;

    private int m_maxColumn;

    private CsvHeadline[] m_sortedHeaders;

    private CsvHeadline[] m_sortedFooters;
    
    /// <summary>
    /// Создает новый runtime-объект.
    /// </summary>
    /// <param name="node">Узел дерева, в котором хранится объект.</param>
    public CsvExporterRuntime(TaggedObjectPrimaryTreeNode node)
      : base(node)
    {
      var exporter = ((TaggedObjectHolderTreeNode)node).StoredObject as CsvExporter;

      if (null == exporter)
        throw new ArgumentException(Strings.FailedToGetEporterBase);

      m_owner = exporter;

      SortHeadersAndFooters();
    }
    
    /// <summary>
    /// Сохраняет данные.
    /// </summary>
    /// <param name="state">Текущее состояние.</param>
    /// <param name="stream">Файл для сохранения данных.</param>
    /// <returns>Требуется ли дальние продолжение работы.</returns>
    protected override bool SaveDataCore(ExportState state, FileStream stream)
    {
      // The separator is resolved once per save; an empty setting falls back to the UI culture
      // list separator.
      var separator = GetSeparator();

      using (var writer = new StreamWriter(stream, Encoding.GetEncoding(m_owner.Encoding)))
      {
        var headerIndex = WriteHeaders(writer, separator);

        // The base only continues if true is returned, so a cancel ends the export here.
        if (state.IsCancel)
          return false;

        if (!WriteData(state, writer, separator, headerIndex))
          return false;
      
        WriteFooters(writer, separator);
        // After a full write this returns !state.IsCancel, so it is true unless cancellation came
        // in while the footers were written.
        return !state.IsCancel;
      }
    }

    private string GetSeparator()
    {
      var sep = m_owner.Separator;
      return !string.IsNullOrEmpty(sep)
        ? sep
        : System.Globalization.CultureInfo.CurrentUICulture.TextInfo.ListSeparator;
    }

    /// <summary>
    /// Сортирует заголовки и колонтитулы, попутно выясняя максимальные значения строк и столбцов
    /// </summary>
    private void SortHeadersAndFooters()
    {
      m_maxRow = 0;
      m_maxColumn = 0;

      // сортируем и фиксируем максимумы для заколовков
      m_sortedHeaders = new CsvHeadline[m_owner.Headers.Count];
      for (int i = 0; i < m_owner.Headers.Count; i++)
      {
        CsvHeadline headline = m_owner.Headers[i];

        if (headline.Column > m_maxColumn)
          m_maxColumn = headline.Column;

        m_sortedHeaders[i] = headline;
      }
      // Headlines must be sorted by row, then column, because WriteHeaderOrFooter only ever checks
      // the next one in the array as cells are walked left to right, top to bottom.
      Array.Sort(m_sortedHeaders, new ExporterCsvHeadlinComparer());

      // сортируем и фиксируем максимумы для колонтитулов
      m_sortedFooters = new CsvHeadline[m_owner.Footers.Count];
      for (int i = 0; i < m_owner.Footers.Count; i++)
      {
        CsvHeadline footer = m_owner.Footers[i];

        if (footer.Column > m_maxColumn)
          m_maxColumn = footer.Column;

        // Only footers raise m_maxRow, since footers get rows of their own after the data while
        // headers share the TopOffset area and the data rows.
        if (footer.Row > m_maxRow)
          m_maxRow = footer.Row;

        m_sortedFooters[i] = footer;
      }
      Array.Sort(m_sortedFooters, new ExporterCsvHeadlinComparer());

      // обновляем m_maxColumn в соответствии с указанным отступом столбца, если он оказался больше максимума
      int indent = m_owner.LeftIndent + m_owner.Pens.Count;
      if (indent > m_maxColumn)
        m_maxColumn = indent;
    }

    /// <summary>
    /// Функция производит вывод заголовков в файл.
    /// </summary>
    /// <param name="writer">Куда выводить заголовок</param>
    /// <param name="separator">Сепаратор, вставляемый между колонками</param>
    private int WriteHeaders(TextWriter writer, string separator)
    {
      int headerIndex = 0;

      // пишем в файл заголовки с учетом их расположения и максимального отступа
      for (int row = 0; row < (m_owner.TopOffset - 1); row++)
      {
        for (int column = 0; column < m_maxColumn; column++)
        {
          // Row and column are passed 1-based to match the CsvHeadline coordinates, which
          // OnDeserialization shifts to start at 1.
          WriteHeaderOrFooter(writer, m_sortedHeaders, ref headerIndex, row + 1, column + 1);
          writer.Write(separator);
        }
        
        writer.WriteLine();
      }
      
      return headerIndex;
    }

    /// <summary>
    /// Функция производит вывод колонтитулов в файл.
    /// </summary>
    /// <param name="writer">Куда выводить заголовок</param>
    /// <param name="separator">Сепаратор, вставляемый между колонками</param>
    private void WriteFooters(TextWriter writer, string separator)
    {
      int headerIndex = 0;

      // пишем в файл колонтитулы с учетом их расположения и максимального отступа
      for (int row = 0; row < m_maxRow; row++)
      {
        for (int column = 0; column < m_maxColumn; column++)
        {
          WriteHeaderOrFooter(writer, m_sortedFooters, ref headerIndex, row + 1, column + 1);
          writer.Write(separator);
        }
        writer.WriteLine();
      }
    }

    /// <summary>
    /// Функция производит вывод в файл заголовка или колонтитула.
    /// </summary>
    /// <param name="writer">Куда выводить заголовок</param>
    /// <param name="headlines">Отсортированные по порядку заголовки или колонтитулы</param>
    /// <param name="headerIndex">Текущий номер заголовка или колонтитула</param>
    /// <param name="rowIndex">Текущая строка</param>
    /// <param name="columnIndex">Текущий столбец</param>
    private void WriteHeaderOrFooter(
      TextWriter writer, 
      CsvHeadline[] headlines, 
      ref int headerIndex, 
      int rowIndex,
      int columnIndex)
    {
      if (headerIndex >= headlines.Length)
        return; //Выходим, если доступных для вывода заголовков больше не осталось

      // Only the next headline in sorted order is compared; a headline whose position is never
      // reached, or that shares a cell with another, stops every later headline from being
      // written.
      if (headerIndex < headlines.Length && headlines[headerIndex].Row == rowIndex && headlines[headerIndex].Column == columnIndex)
      {
        if (headlines[headerIndex].SourceType == CsvHeadlineSourceType.StaticValue)
          writer.Write(CheckString(headlines[headerIndex].Value));
        else
        {
          AttributeValue attr = GetValue(headlines[headerIndex].TagAttribute.Tag, headlines[headerIndex].TagAttribute.Attribute);
          writer.Write(CheckString(attr.AsString));
        }
        
        ++headerIndex;
      }
    }

    /// <summary>
    /// Функция производит вывод результата в файл.
    /// </summary>
    /// <param name="state">В каком состоянии идет экспорт.</param>
    /// <param name="writer">Куда выводить данные</param>
    /// <param name="separator">Сепаратор</param>
    /// <param name="headerIndex">Последний записанный заголовок или колонтитул</param>
    private bool WriteData(
      ExportState state, 
      TextWriter writer, 
      string separator,
      int headerIndex)
    {
      var format = m_owner.TimeFormat;
      string formatString = TrendTimeFormatConverter.Default.ConvertToString(format);

      if (FetchingTechnique == ExporterFetchingTechnique.Interval)
      {
        state.SetOperationName(Strings.PrepareSaveData, state.TimeData.Length / 100);
        return WriteDataByInterval(state, writer, separator, headerIndex, formatString, format);
      }

      if (FetchingTechnique == ExporterFetchingTechnique.Changing)
      {
        state.SetOperationName(Strings.PrepareSaveData);
        return WriteDataByChanging(state, writer, separator, headerIndex, formatString, format);
      }

      // Any other fetching technique writes no data and ends the export.
      return false;
    }

    /// <summary>
    /// Имплементация вывода для метода по изменениям
    /// </summary>
    private bool WriteDataByChanging(ExportState state, TextWriter writer, string separator, int headerIndex, string format, TrendTimeFormat timeFormat)
    {
      // набор строк, который будет выведен
      var resultOutput = new List<string>();
      // Every pen contributes exactly MaxFetchRowCount lines; pens with fewer values are padded
      // with the no-data string, so the pen columns stay aligned row by row.
      for (var row = 0; row < MaxFetchRowCount; row++)
        resultOutput.Add(string.Empty);

      // для каждого пера функция ...
      foreach (ExporterPenInfo penInfo in m_owner.Pens)
      {
        if (state.IsCancel)
          return false; //был получен сигнал остановки процесса
        
        // ... получает связанный с ним набор трендов ...
        List<TrendValue> values = state.GetTrendValues(penInfo);

        // ... формирует строку из данных по этому перу ...
        string oneColumn = string.Empty;
        for (var index = 0; index < MaxFetchRowCount; index++)
        {
          TrendValue value;

          // ... формируем строку, которую необходимо вывести в файл.
          if (index < values.Count)
          {
            value = values[index];

            // A null or Null-typed value at this index adds nothing, not even separators, so the
            // columns of later pens on that line shift to the left.
            if (value != null && value.Value.ValueType != AttributeValue.TypeCode.Undefined)
            {
              if (timeFormat == TrendTimeFormat.Empty)
                oneColumn = oneColumn + string.Empty;
              else
              {
                // Times are turned into local time before formatting, so the file shows the
                // machine's local clock.
                string dtString = value.Time.ToLocalTime().ToString(format);
                string dtStringOut = CheckString(dtString);
                if (!string.IsNullOrEmpty(dtStringOut))
                  oneColumn = oneColumn + dtStringOut;
              }

              oneColumn = oneColumn + separator;
              
              if (!string.IsNullOrEmpty(penInfo.Format))
                oneColumn = oneColumn + CheckString(ExporterBase.FormattingValue(penInfo.Format, value.Value));
              else
                oneColumn = oneColumn + CheckString(value.Value.AsStringCurrentLocale);


              // Качество
              if(state.OuttypeQuality)
              {
                oneColumn = oneColumn + separator;
                oneColumn = oneColumn + CheckString(value.Value.Quality.ToString());
              }

              oneColumn = oneColumn + separator;
            }
          }
          else
          {
            var noDataStr = GetNoDataStringValue();
            // The padding cell writes the no-data string twice, once in place of the time and once
            // in place of the value, matching the time/value pair written for a real sample.
            oneColumn = oneColumn + CheckString(noDataStr) + separator
                                  + CheckString(noDataStr) + separator;
            if(state.OuttypeQuality)
            {
              oneColumn = oneColumn + CheckString(noDataStr);
              oneColumn = oneColumn + separator;
            }
          }

          if (state.IsCancel)
            return false;
        
          // ... добавляям его в общий список строк.
          resultOutput[index] = resultOutput[index] + oneColumn;
          oneColumn = string.Empty;
        }
      }
      
      // выводим все "строки" для файла в файл
      foreach (string t in resultOutput)
      {
        writer.Write(t);
        writer.WriteLine();
      }
    
      return true;
    }

    /// <summary>
    /// Имплементация вывода для метода с интерполяцией
    /// </summary>
    private bool WriteDataByInterval(ExportState state, TextWriter writer, string separator, int headerIndex, string format, TrendTimeFormat timeFormat)
    {
      // сдвиг строки данных вниз
      int topOffset = m_owner.TopOffset - 1;

      // Mapping наименования пера в список его значений
      var trendsByFullPenName = new Dictionary<string, List<TrendValue>>(m_owner.Pens.Count);

      // Наполняем коллекцию.
      foreach (ExporterPenInfo penInfo in m_owner.Pens)
      {
        // ... получает связанный с ним набор данных ...
        List<TrendValue> values = state.GetTrendValues(penInfo);
        trendsByFullPenName.Add(penInfo.FullName, values);
      }

      // i runs over file rows below the header block; index = i - topOffset maps it back to
      // TimeData, e.g. TopOffset 3 gives topOffset 2, and row i = 2 reads TimeData[0].
      for (var i = topOffset; i < topOffset + state.TimeData.Length; ++i)
      {
        // Progress is reported every 100 rows, counted from topOffset - 1, which matches the step
        // count of TimeData.Length / 100 given to SetOperationName in WriteData.
        if ((i - (topOffset - 1)) % 100 == 0)
          state.Progress((i - (topOffset - 1)) / 100);

        if (state.IsCancel)
          return false; //был получен сигнал остановки процесса

        // начинаем формировать строку файла, пробегаемся по всем колонкам данных
        for (var j = 0; j < m_owner.LeftIndent - 1; j++)
        {
          // начинаем писать строку файла с учетом горизонтального отступа, проверяя нет перекрытия с заголовками
          WriteHeaderOrFooter(writer, m_sortedHeaders, ref headerIndex, i + 1, j + 1);
          writer.Write(separator);
        }

        // указатель на будущие данные
        int index = i - topOffset;
        DateTime time = state.TimeData[index];
        // вывод времени
        if(timeFormat == TrendTimeFormat.Empty)
        {
          writer.Write(string.Empty);
        }
        else
        {
          string dtString = time.ToLocalTime().ToString(format);
          string dtStringOut = CheckString(dtString);
          if (!string.IsNullOrEmpty(dtStringOut))
            writer.Write(dtStringOut);
        }

        writer.Write(separator);

        // пробегаемся по перьям и получаем то что записать в нужной нам колонке
        foreach (ExporterPenInfo penInfo in m_owner.Pens)
        {
          List<TrendValue> values = trendsByFullPenName[penInfo.FullName];

          // ... ищем значение с тем же временем
          TrendValue value = null;
          foreach (TrendValue registredTrend in values)
          {
            // Matching is by exact DateTime equality, so a sample whose time is off by even one
            // tick from a TimeData entry is written as the no-data string.
            if (registredTrend.Time != time)
              continue;

            value = registredTrend;
            break;
          }

          if (value != null && value.Value.ValueType != AttributeValue.TypeCode.Undefined)
          {
            if (!string.IsNullOrEmpty(penInfo.Format))
              writer.Write(CheckString(ExporterBase.FormattingValue(penInfo.Format, value.Value)));
            else
              writer.Write(CheckString(value.Value.AsStringCurrentLocale));

            // Качество

            if(state.OuttypeQuality)
            {
              writer.Write(separator);
              writer.Write(CheckString(value.Value.Quality.ToString()));
            }

            // The matched value is removed so that later rows search a shorter list and one sample
            // is never written twice; this changes the lists held in trendsByFullPenName for the
            // rest of the export.
            values.Remove(value);
          }
          else
          {
            string noDataStr = GetNoDataStringValue();
            writer.Write(CheckString(noDataStr));
            if(state.OuttypeQuality)
            {
              writer.Write(separator);
              writer.Write(CheckString(noDataStr));
            }
          }

          writer.Write(separator);
        }

        // заполнение отступов до конца 
        for (int j = m_owner.LeftIndent + m_owner.Pens.Count; j < m_maxColumn; j++)
        {
          WriteHeaderOrFooter(writer, m_sortedHeaders, ref headerIndex, i + 1, j + 1);
          writer.Write(separator);
        }

        writer.WriteLine();
      }

      return true;
    }

    #region Checking string with separator

    private static readonly char[] _reservedChars = new char[] { ';', '\"' };
    private string CheckString(string value)
    {
      string separator = GetSeparator();

      // Quoting runs only when the effective separator is non-empty; GetSeparator falls back to
      // the UI culture list separator, so an empty configured separator does not by itself switch
      // quoting off.
      if (string.IsNullOrEmpty(value) ||  string.IsNullOrEmpty(separator))
        return value;

      // Inner double quotes are doubled before the value is wrapped, so a value containing a quote
      // comes out as one quoted field, e.g. a"b becomes "a""b".
      value = value.Replace("\"", "\"\"");

      // A value is wrapped when it contains ';', '"' or the effective separator.
      if (value.IndexOfAny(_reservedChars) > -1 || value.Contains(separator))
        value = string.Format(@"""{0}""", value);

      return value;
    }

    #endregion
  }

  /// <summary>
  /// Класс сравнивает заголовки по строке, затем по столбцу
  /// </summary>
  public class ExporterCsvHeadlinComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      var first = (CsvHeadline)x;
      var second = (CsvHeadline)y;

      if (first.Row < second.Row)
        return -1;
      if (first.Row > second.Row)
        return 1;
      if (first.Column < second.Column)
        return -1;
      if (first.Column > second.Column)
        return 1;

      return 0;
    }
  }
}
