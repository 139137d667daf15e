/*
 * Models a table cell and the list of cells that belongs to a row, a column or a row header, plus
 * the manipulator that outlines a table while it is edited. A TableItem keeps its size, colors,
 * font, text, alignment, borders, decimal digits and data-source column name, and sends every real
 * change through an undo transaction on its owning Table. A cell is saved in two ways: as
 * name/value pairs for the runtime formatter, and through a custom serializer as a versioned,
 * ordered stream. TableItemCollection keeps its cells in a typed list, records inserts, removals
 * and moves as undo commands and raises an event for each. The collection's Table and Owner
 * setters pass the table and the collection itself on to every cell, and the cells need both
 * before they can draw or find their row and column.
 */
using Ralvatix.GraphicEngine.BasePrimitives;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
    #region Item

    /// <summary>
    /// представляет ячейку таблицы
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TableItemConverter))]
    public class TableItem : ReducedPrimitive, ITableBoundsEditorCallback
    {
        #region fields
        /// <summary>
        /// Written after the base data by Serialize. Deserialize reads the decimal digit count and
        /// the column name only when the stream's version equals 2, so a version 1 stream stops
        /// after the text alignment.
        /// </summary>
        private const int Version = 2;
    #region size
        /// <summary>
        /// Минимальная ширина ячейки
        /// </summary>
        public const float WidthMin = 4;

        /// <summary>
        /// Максимальная ширина ячейки
        /// </summary>
        public const float WidthMax = 10000;

        /// <summary>
        /// Минимальная высота ячейки
        /// </summary>
        public const float HeightMin = 4;

        /// <summary>
        /// Максимальная высота ячейки
        /// </summary>
        public const float HeightMax = 10000;
        #endregion
        #region свойства - Text Properties
        /// <summary>
        /// Шрифт текста
        /// </summary>
        private Font m_textFont;

        /// <summary>
        /// Объект текстореалайн хранит выравнивание текста элемента таблицы
        /// </summary>
        private TextAlign m_textAlign;

        /// <summary>
        /// Количество цифр после запятой
        /// </summary>
        private int m_decimalNumericCount;
        #endregion
        #region для хранения родительских объектов
        /// <summary>
        /// Переменная для хранения родительской Table
        /// </summary>
        [NonSerialized]
        private Table m_table;

        /// <summary>
        /// Ссылка на владелец коллекции
        /// </summary>
        [NonSerialized]
        private TableItemCollection _owner;

        /// <summary>
        /// Высота строки
        /// </summary>
        private float m_height = 14f;

        /// <summary>
        /// Ширина строки
        /// </summary>
        private float m_width = 40f;

        /// <summary>
        /// Цвет заливки
        /// </summary>
        private Color m_fillColor = Color.Transparent;

        /// <summary>
        /// Цвет текста
        /// </summary>
        private Color m_textColor = Color.Black;

        /// <summary>
        /// Текст
        /// </summary>
        private string m_text = string.Empty;

        /// <summary>
        /// Границы ячейки
        /// </summary>
        private TableBounds m_bounds = new TableBounds();

        /// <summary>
        /// Название столбца
        /// </summary>
        private string m_columnName = string.Empty;

        #endregion
        #endregion

        #region ctors
        /// <summary>
        /// Leaves the table, the alignment and the font null and every other field at its
        /// initializer value. A caller must set Table before running any property setter, because
        /// BeginTransaction reads Table without a null check.
        /// </summary>
        protected TableItem()
        {
        }

        /// <summary>
        /// Конструктор создающий ячейку для переданной таблицы
        /// </summary>
        /// <param name="table"></param>
        public TableItem(Table table)
        {
            // Every setter and the drawing methods go through this reference to reach undo,
            // selection highlighting and the data source.
            m_table = table;
            // The cell's name starts as the base class's ToString result.
            m_sName = base.ToString();
            m_textAlign = new TextAlign();
            // Any in-place change to the alignment object now produces an undo entry through
            // OnAlignChanging.
            m_textAlign.AlignChanging += OnAlignChanging;
        }

        /// <summary>
        /// Конструктор десериализации
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected TableItem(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Stored sizes are clamped into the allowed range rather than rejected. A saved height
            // of 2 loads as 4, and a width of 25000 loads as 10000.
            var h = info.GetSingle(@"Height2");
            var w = info.GetSingle(@"Width2");
            m_height = Math.Min(Math.Max(h, HeightMin), HeightMax);
            m_width = Math.Min(Math.Max(w, WidthMin), WidthMax);

            // These keys are required: GetValue throws a SerializationException when a key is
            // missing from the info.
            m_fillColor = (Color)info.GetValue(@"FillColor", typeof(Color));
            m_textFont = (Font)info.GetValue(@"TextFont", typeof (Font));
            m_textColor = (Color)info.GetValue(@"TextColor", typeof(Color));
            m_text = (string)info.GetValue(@"Text", typeof(string));

            m_bounds = (TableBounds) info.GetValue(@"Bounds", typeof (TableBounds));
            // Alignment, decimal digits and column name are optional keys. Data saved without them
            // loads with a new TextAlign, 0 digits and an empty column name.
            if (SerializationUtilities.IsValueExists(@"TextAlign", info))
                m_textAlign = (TextAlign) info.GetValue(@"TextAlign", typeof (TextAlign));
            else
                m_textAlign = new TextAlign();
            if (SerializationUtilities.IsValueExists(@"DecimalNumericCount", info))
                m_decimalNumericCount = (int) info.GetValue(@"DecimalNumericCount", typeof (int));
            else
                m_decimalNumericCount = 0;
            if (SerializationUtilities.IsValueExists(@"ColumnName", info))
                m_columnName = (string) info.GetValue(@"ColumnName", typeof (string));
            else
                m_columnName = String.Empty;
        }


        /// <summary>
        /// The deserialization constructor assigns the alignment without subscribing to it, so the
        /// AlignChanging handler is attached here once the object graph is complete.
        /// </summary>
        public override void OnDeserialization(Object sender)
        {
            base.OnDeserialization(sender);
            TextAlign.AlignChanging += OnAlignChanging;
        }

        /// <summary>
        /// Метод сериализирует объект путем занесения его свойств в объект типа SerializationInfo
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The key names must match exactly the ones read by the deserialization constructor,
            // including the "2" suffix on Height and Width.
            info.AddValue(@"Height2", Height);
            info.AddValue(@"Width2", Width);
            info.AddValue(@"FillColor", FillColor);
            info.AddValue(@"TextFont", TextFont);
            info.AddValue(@"TextColor", TextColor);
            info.AddValue(@"Text", Text);
            info.AddValue(@"Bounds", Bounds);
            info.AddValue(@"TextAlign", TextAlign);
            info.AddValue(@"DecimalNumericCount", DecimalNumericCount);
            info.AddValue(@"ColumnName", ColumnName);

            // The base class adds its own values after the cell's values, in the same info.
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// The order of writes is the stream format, and Deserialize reads the fields back in
        /// exactly this order. Base data comes first, then the version, sizes, fill color, a
        /// font-present flag, the font if present, text color, text, borders, alignment, digit
        /// count and column name.
        /// </summary>
        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            serializer.Write(Height);
            serializer.Write(Width);
            CustomSerializerHelper.WriteColor(serializer, FillColor);
            // The boolean flag lets a null font round-trip: Deserialize reads a font only when the
            // flag is true.
            serializer.Write(TextFont != null);
            if (TextFont != null)
                CustomSerializerHelper.WriteFont(serializer, TextFont);
            CustomSerializerHelper.WriteColor(serializer, TextColor);
            serializer.Write(Text);
            CustomSerializerHelper.WriteObject(serializer, Bounds);
            CustomSerializerHelper.WriteObject(serializer, TextAlign);
            serializer.Write(DecimalNumericCount);
            serializer.Write(ColumnName);
        }

        public override void Deserialize(ICustomDeserializer deserializer)
        {
            base.Deserialize(deserializer);
            // The version is read before any cell field because it decides whether the last two
            // fields exist in the stream.
            int version = deserializer.ReadInt32();
            Constraints.CheckVersion(version, Version);
            var h = deserializer.ReadSingle();
            var w = deserializer.ReadSingle();
            // Clamped as in the deserialization constructor, so a stream cannot load a size
            // outside 4 to 10000.
            m_height = Math.Min(Math.Max(h, HeightMin), HeightMax);
            m_width = Math.Min(Math.Max(w, WidthMin), WidthMax);
            m_fillColor = CustomSerializerHelper.ReadColor(deserializer);
            // A font that fails to read does not abort the load. The item falls back to
            // Ralvatix.Tools.FontHelper.DefaultFont and a warning naming the item is traced.
            try
            {
                // A false flag loads a null font, the same as a cell that never had one.
                m_textFont = deserializer.ReadBoolean() ? CustomSerializerHelper.ReadFont(deserializer) : null;
            }
            catch (Exception ex)
            {
                m_textFont = Ralvatix.Tools.FontHelper.DefaultFont;
                // The format puts the item name ({1}) before the exception message ({0}).
                GraphicEngineLog.Trace.TraceData(TraceEventType.Warning, 0, string.Format("Ошибка чтения при десериализации: {1} {0}", ex.Message, m_sName));
            }
            m_textColor = CustomSerializerHelper.ReadColor(deserializer);
            m_text = deserializer.ReadString();
            // Borders and alignment are new instances filled in place by ReadObject, so they share
            // nothing with values the cell held before.
            m_bounds = new TableBounds();
            CustomSerializerHelper.ReadObject(deserializer, m_bounds);
            // The new alignment is not subscribed to AlignChanging on this path.
            m_textAlign = new TextAlign();
            CustomSerializerHelper.ReadObject(deserializer, m_textAlign);
            // For a version 1 stream the digit count and column name are not read and keep
            // whatever values the object already holds.
            if (version == 2)
            {
                m_decimalNumericCount = deserializer.ReadInt32();
                m_columnName = deserializer.ReadString();
            }
        }

        /// <summary>
        /// The font, borders and alignment are copied with their own Clone calls so the copy does
        /// not share them with this cell. The copy is detached from any table, so its Table must be
        /// set before any of its setters run.
        /// </summary>
        public override object Clone()
        {
            TableItem item = (TableItem)base.Clone();
            if (m_textFont == null)
                item.m_textFont = null;
            else
                item.m_textFont = (Font)m_textFont.Clone();
            item.m_bounds = (TableBounds)m_bounds.Clone();
            item.m_table = null;
            item.m_textAlign = (TextAlign)item.m_textAlign.Clone();
            return item;
        }

        /// <summary>
        /// Passes the cell itself to the owning table, which must already be set.
        /// </summary>
        TableBoundsState ITableBoundsEditorCallback.GetTableBoundsState()
        {
            return m_table.GetTableBoundsState(this);
        }
        #endregion

        #region properties
        /// <summary>
        /// Высоты ячейки
        /// </summary>
        [Browsable(true)]
        [SortIndex(1)]
        [LDisplayName(@"Property_Table_Height")]
        [LDescription(@"Description_Table_Height")]
        [DefaultValue(14f)]
        [Transform(true)]
        public override float Height
        {
            get
            {
                return m_height;
            }
            set
            {
                // An out-of-range height throws only while the owning table is in design mode.
                // Otherwise it is clamped: 2 becomes 4, and 12000 becomes 10000.
                if (value < HeightMin || value > HeightMax)
                {
                    if (Table != null && Table.DesignMode)
                        throw new ArgumentOutOfRangeException(Strings.Property_Table_Height,
                                                              string.Format(Strings.ArgumentOutOfRange,
                                                                            Strings.Property_Table_Height, value,
                                                                            HeightMin, HeightMax));
                    value = value > HeightMax ? HeightMax : HeightMin;
                }
                // Assigning the current value opens no transaction. The old height is handed to
                // BeginTransaction before the field changes, so undo can restore it.
                if (m_height != value)
                {
                    object transaction = BeginTransaction(Strings.Property_Table_Height, @"Height", m_height);
                    m_height = value;
                    CommitTransaction(transaction);
                }
            }
        }

        /// <summary>
        /// Ширина ячейки
        /// </summary>
        [Browsable(true)]
        [SortIndex(2)]
        [LDisplayName(@"Property_Table_Width")]
        [LDescription(@"Description_Table_Width")]
        [DefaultValue(40f)]
        [Transform(true)]
        public override float Width
        {
            get
            {
                return m_width;
            }
            set
            {
                // Same rule as Height: design mode throws, otherwise the value is clamped into 4
                // to 10000. For example, 1 becomes 4.
                if (value < WidthMin || value > WidthMax)
                {
                    if (Table != null && Table.DesignMode)
                        throw new ArgumentOutOfRangeException(Strings.Property_Table_Width,
                                                              string.Format(Strings.ArgumentOutOfRange,
                                                                            Strings.Property_Table_Width, value,
                                                                            WidthMin, WidthMax));
                    value = value > WidthMax ? WidthMax : WidthMin;
                }
                // Unchanged widths add no undo entry, and the old width is captured before
                // assignment.
                if (m_width != value)
                {
                    object transaction = BeginTransaction(Strings.Property_Table_Width, @"Width", m_width);
                    m_width = value;
                    CommitTransaction(transaction);
                }
            }
        }

        /// <summary>
        /// Цвет заливки
        /// </summary>
        [Browsable(true)]
        [LCategory(@"General")]
        [SortIndex(3)]
        [LDisplayName(@"Property_Table_FillColor")]
        [LDescription(@"Description_Table_FillColor")]
        [DefaultValue(typeof(Color), @"Transparent")]
        [Transform(true)]
        public virtual Color FillColor
        {
            get
            {
                return m_fillColor;
            }
            set
            {
                // Color's equality compares the color's state as well as its ARGB value, so a
                // named color and an unnamed color with the same ARGB count as a change.
                if (m_fillColor != value)
                {
                    object transaction = BeginTransaction(Strings.Property_Table_FillColor, @"FillColor", m_fillColor);
                    m_fillColor = value;
                    CommitTransaction(transaction);
                }
            }
        }
		
		/// <summary>
		/// Шрифт
		/// </summary>
        [Browsable(true)]
        [LCategory(@"General")]
        [SortIndex(4)]
        [LDisplayName(@"Property_Table_TextFont")]
        [LDescription(@"Description_Table_TextFont")]
		[TypeConverter(typeof(TableFontConverter))]
		[DefaultValue(null)]
        [Transform(true)]
        public virtual Font TextFont
        {
            get
            {
                return m_textFont;
            }
            set
            {
                // Font does not overload ==, so this compares references. Assigning a different
                // Font instance with the same settings still opens a transaction.
                if (m_textFont != value)
                {
                    object transaction = BeginTransaction(Strings.Property_Table_TextFont, @"TextFont", m_textFont);                
                    m_textFont = value;
                    CommitTransaction(transaction);
                }
            }
        }

        /// <summary>
        /// Цвет текста
        /// </summary>
        [Browsable(true)]
        [LCategory(@"General")]
        [SortIndex(5)]
        [LDisplayName(@"Property_Table_TextColor")]
        [LDescription(@"Description_Table_TextColor")]
        [DefaultValue(typeof(Color), @"Black")]
        [Transform(true)]
        public virtual Color TextColor
        {
            get
            {
                return m_textColor;
            }
            set
            {
                if (m_textColor != value)
                {
                    object transaction = BeginTransaction(Strings.Property_Table_TextColor, @"TextColor", m_textColor);
                    m_textColor = value;
                    CommitTransaction(transaction);
                }
            }
        }
        /// <summary>
        /// Текст
        /// </summary>
        [Browsable(true)]
        [LCategory(@"General")]
        [SortIndex(6)]
        [LDisplayName(@"Property_Table_Text")]
        [LDescription(@"Description_Table_Text")]
        [Transform(true)]
        public virtual string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                // String comparison is by value, so assigning equal text opens no transaction.
                if (m_text != value)
                {
                    object transaction = BeginTransaction(Strings.Property_Table_Text, @"Text", m_text);
                    m_text = value;
                    CommitTransaction(transaction);
                }
            }
        }

        /// <summary>
        /// Выравнивание текста элемента таблицы
        /// </summary>
        [Browsable(true)]
        [LCategory(@"General")]
        [SortIndex(7)]
        [LDisplayName(@"Property_Table_TextAlign")]
        [LDescription(@"Description_Table_TextAlign")]
        [Transform(true)]
        public virtual TextAlign TextAlign
        {
            get
            {
                return m_textAlign;
            }
            set
            {
                // The object casts force a reference comparison, so only a different instance
                // counts as a change.
                if ((object)m_textAlign != (object)value)
                {
                    object transaction = BeginTransaction(Strings.Property_Table_TextAlign, @"TextAlign", m_textAlign);
                    // The handler moves from the old alignment to the new one, so only the current
                    // alignment's in-place edits are recorded for undo.
                    if (m_textAlign != null)
                        m_textAlign.AlignChanging -= OnAlignChanging;
                    m_textAlign = value;
                    if (m_textAlign != null)
                        m_textAlign.AlignChanging += OnAlignChanging;
                    CommitTransaction(transaction);
                }
            }
        }

        /// <summary>
        /// Границы
        /// </summary>
        [Browsable(true)]
        [LCategory(@"General")]
        [SortIndex(8)]
        [LDisplayName(@"Property_Table_Bounds")]
        [LDescription(@"Description_Table_Bounds")]
        [Transform(true)]
        public virtual TableBounds Bounds
        {
            get
            {
                return m_bounds;
            }
            set
            {
                // A reference comparison: assigning the same TableBounds instance does nothing,
                // even if its contents were edited.
                if ((object)m_bounds != (object)value)
                {
                    object transaction = BeginTransaction(Strings.Property_Table_Bounds, @"Bounds", m_bounds);
                    TableBounds old = m_bounds;
                    m_bounds = value;
                    // The table receives both the cell and its previous borders inside the open
                    // transaction, before it is committed. A cell with no table only stores the
                    // value.
                    if (Table != null)
                        Table.ChangeBounds(this, old);
                    CommitTransaction(transaction);
                }
            }
        }

        /// <summary>
        /// Количество цифр после запятой.
        /// </summary>
        [Browsable(true)]
        [LCategory(@"General")]
        [SortIndex(9)]
        [LDisplayName(@"Property_Table_DecimalNumericCount")]
        [LDescription(@"Property_Table_DecimalNumericCount")]
        [Transform(true)]
        public virtual int DecimalNumericCount
        {
            get { return m_decimalNumericCount; }
            set
            {
                // Negative counts become 0, so -3 stores 0.
                int data = value;
                if (data < 0)
                    data = 0;
                if (m_decimalNumericCount != data)
                {
                    object transaction = BeginTransaction(Strings.Property_Table_DecimalNumericCount, @"DecimalNumericCount", m_decimalNumericCount);
                    m_decimalNumericCount = data;
                    CommitTransaction(transaction);
                }
                // Propagation runs even when this object's own value did not change. Setting it on
                // a row pushes the count into every cell the row holds.
                TableRow row = this as TableRow;
                if (row != null)
                    foreach (TableItem item in row.InternalItems)
                    {
                        item.DecimalNumericCount = data;
                    }
                // For a column, the column's position in Table.Columns picks the matching cell in
                // every row. A column at position 2 set to 3 sets cell [2] of each row to 3. This
                // needs Table to be set and every row to have a cell at that position.
                TableColumn column = this as TableColumn;
                if (column != null)
                {
                    int index = Table.Columns.InnerList.IndexOf(column);
                    foreach (TableItem rowItem in Table.Rows)
                    {
                        TableItem item = (TableItem) rowItem.InternalItems[index];
                        item.DecimalNumericCount = data;
                    }
                }
            }
        }

        /// <summary>
        /// Название столбца источника данных
        /// </summary>
        [Browsable(false)]
        [LCategory(@"General")]
        [SortIndex(10)]
        [LDisplayName(@"Property_Table_ColumnName")]
        [LDescription(@"Description_Table_ColumnName")]
        [Transform(true)]
        public virtual string ColumnName
        {
            get
            {
                return m_columnName;
            }
            set
            {
                if (m_columnName != value)
                {
                    object transaction = BeginTransaction(Strings.Property_Table_ColumnName, @"ColumnName", m_columnName);
                    m_columnName = value;
                    CommitTransaction(transaction);
                }
            }
        }

        /// <summary>
        /// Ссылка на владельца
        /// </summary>
        [Browsable(false)]
        public virtual Table Table
        {
            get
            {
                return m_table;
            }
            set
            {
                m_table = value;
            }
        }

        /// <summary>
        /// Ссылка на владелец коллекции
        /// </summary>
        [Browsable(false)]
        public virtual TableItemCollection Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }

        /// <summary>
        /// Imlements override ReducedPrimitive.Name
        /// </summary>
        [Browsable(false)]
        public override string Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }

        /// <summary>
        /// Номер столбца
        /// </summary>
        [Browsable(false)]
        public int ColumnIndex
        {
            get
            {
                // -1 means not found. The lookup is repeated on every call, and cells whose
                // collection belongs to a TableRowHeader stay at -1.
                int columnIndex = -1;
                // Owner must be set: with a null collection this loop throws.
                for (int i = 0; i < Owner.Count; i++)
                    if (!(Owner.Owner is TableRowHeader) && Owner[i] == this)
                    {
                        columnIndex = i;
                        break;
                    }
                return columnIndex;
            }
        }

        /// <summary>
        /// Номер строки
        /// </summary>
        [Browsable(false)]
        public int RowIndex
        {
            get
            {
                // The row is found by locating the owning TableRow among m_table.Rows. Cells not
                // owned by a row stay at -1, and the lookup is repeated on every call.
                int rowIndex = -1;
                // When the table has no rows the loop body never runs, so -1 is returned without
                // reading Owner.
                for (int i = 0; i < m_table.Rows.Count; i++)
                {
                    TableRow row = Owner.Owner as TableRow;
                    if (row != null && m_table.Rows[i] == row)
                    {
                        rowIndex = i;
                        break;
                    }
                }
                return rowIndex;
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Рисуем содержимое.
        /// </summary>
        public virtual void Draw(Graphics g)
        {
            // The background is filled first so the text is painted over it. Both use the cell's
            // local coordinates starting at (0,0).
            DrawBkGround(g, FillColor);
            DrawText(g, TextColor, TextFont, TextAlign);
        }

        /// <summary>
        /// Метод рисования фона элемента
        /// </summary>
        /// <param name="g"></param>
        /// <param name="fillColor"></param>
        public virtual void DrawBkGround(Graphics g, Color fillColor)
        {
            Color backColor = fillColor;
            // The selection highlight applies only when this cell's row is the table's selected
            // row. The RowIndex check stops cells outside any row (index -1) from matching a
            // selected row number of -1.
            if (m_table.SelectedRowNumber == RowIndex && RowIndex != -1)
            {
                // Comparing ARGB values means only a highlight color whose ARGB equals
                // Transparent's leaves the cell's own fill in place.
                if (m_table.HighlightBackColor.ToArgb() != Color.Transparent.ToArgb())
                    backColor = m_table.HighlightBackColor;
            }
            // A transparent background paints nothing, which leaves whatever is underneath
            // visible.
            if (backColor != Color.Transparent)
                using (Brush brush = new SolidBrush(backColor))
                {
                    g.FillRectangle(brush, 0, 0, Width, Height);
                }
        }

        /// <summary>
        /// Turns a data-source value into display text. Null gives back the cell's own Text. A
        /// double, decimal or float is formatted with DecimalNumericCount fixed digits in the
        /// current culture, so 3.14159 with 2 digits gives "3.14". Any other value uses its
        /// ToString.
        /// </summary>
        public string ConvertObject(Object obj)
        {
            string resusltObject = Text;
            if (obj != null)
            {
                if (obj is double)
                    resusltObject = ((double)obj).ToString(@"F" + DecimalNumericCount);
                else if (obj is decimal)
                    resusltObject = ((decimal)obj).ToString(@"F" + DecimalNumericCount);
                else if (obj is float)
                    resusltObject = ((float)obj).ToString(@"F" + DecimalNumericCount);
                else resusltObject = obj.ToString();
            }
                
            return resusltObject;
        }

        /// <summary>
        /// Метод рисования тескта элемента
        /// </summary>
        /// <param name="g"></param>
        /// <param name="textColor"></param>
        /// <param name="textFont"></param>
        /// <param name="textAlign"></param>
        public virtual void DrawText(Graphics g, Color textColor, Font textFont, TextAlign textAlign)
        {
            // A cell's own non-empty Text always wins. Only an empty cell asks the table's data
            // source for the value at this cell's row and column. A null value then gives back the
            // empty Text, and nothing is drawn.
            string text = string.IsNullOrEmpty(Text) ? ConvertObject(m_table.GetObjectFromDataSource(RowIndex, ColumnIndex))
                : Text;
            if (!String.IsNullOrEmpty(text))
            {
                // Same selection rule as the background: the highlight text color replaces the
                // cell's color only on the selected row, and only when it is not transparent.
                if (m_table.SelectedRowNumber == RowIndex && RowIndex != -1)
                {
                    if (m_table.HighlightColor.ToArgb() != Color.Transparent.ToArgb())
                        textColor = m_table.HighlightColor;
                }
                using (Brush brush = new SolidBrush(textColor))
                using (StringFormat format = new StringFormat())
                {
                    // The alignment values are cast straight to StringAlignment, so TextAlign's
                    // horizontal and vertical values must match StringAlignment's numeric values.
                    format.Alignment = (StringAlignment) textAlign.HorizontalAlign;
                    format.LineAlignment = (StringAlignment) textAlign.VerticalAlign;
                    // With NoWrap, long text stays on one line inside the cell rectangle instead
                    // of wrapping onto further lines.
                    format.FormatFlags |= StringFormatFlags.NoWrap;
                    g.DrawString(text, textFont, brush, new RectangleF(0, 0, Width, Height), format);
                }
            }
        }

        /// <summary>
        /// Runs when the subscribed alignment object raises AlignChanging. The transaction is
        /// opened and committed at once to record a snapshot of the alignment.
        /// </summary>
        private void OnAlignChanging(object sender, EventArgs args)
        {
            // The alignment is cloned because the same instance is edited in place afterwards, and
            // an uncloned reference would make the stored undo value change with it.
            object cookie = BeginTransaction(Strings.Property_Table_TextAlign, @"TextAlign", m_textAlign.Clone());
            CommitTransaction(cookie);
        }

        /// <summary>
        /// Метод начала транзакции
        /// </summary>
        /// <param name="propertyDescription"></param>
        /// <param name="valueName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        protected object BeginTransaction(string propertyDescription, string valueName, object value)
        {
            // The cookie stays null when undo is off or the table cannot undo. CommitTransaction
            // checks the same condition, so the two calls pair up. Table must not be null here.
            object cookie = null;
            if (Table.UndoEnabled && Table.CanUndo())
                cookie = Table.UndoPolicy.BeginTransaction(new SimpleUndoCommand(string.Format(CultureInfo.InvariantCulture, Strings.UndoCommand_Primitive_Property, propertyDescription),
                    this, valueName, value));
            return cookie;
        }

        /// <summary>
        /// метод коммита транзакции
        /// </summary>
        /// <param name="transaction"></param>
        protected void CommitTransaction(object transaction)
        {
            if (Table.UndoEnabled && Table.CanUndo())
                Table.UndoPolicy.CommitTransaction(transaction);
        }
        #endregion
    }

    #endregion

    #region ItemCollection

    /// <summary>
    /// Коллекция ячеек таблицы 
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(TableItemCollectionConverter))]
    [Editor(typeof(TableItemCollectionEditor), typeof(UITypeEditor))]
    public class TableItemCollection : ICloneable, System.Collections.IEnumerable, ISerializable, ICustomSerializable, IDeserializationCallback
    {
        /// <summary>
        /// Переменная для хранения родительской Table
        /// </summary>
        [NonSerialized]
        private Table m_table;

        /// <summary>
        /// Ссылка на владельца коллекции
        /// </summary>
        [NonSerialized]
        private object _owner;

        /// <summary>
        /// фейковое поле для сохранения коллекции типизированное в интерфейс System.Collections.ArrayList
        /// </summary>
        private ArrayList m_innerListForDeserialization;

        /// <summary>
        /// Типизированное поле для сохранения коллекции в интерфейс
        /// </summary>
        private System.Collections.Generic.IList<Primitive> m_innerList = new System.Collections.Generic.List<Primitive>();
        #region events/delegates
        /// <summary>
        /// Обработчик делегата для события вставки элемента в коллекцию
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public delegate void CollectionEventHandler(object sender, CollectionEventArgs args);

        /// <summary>
        /// Событие вставки элемента в коллекцию
        /// </summary>
        public event CollectionEventHandler InsertEvent;

        /// <summary>
        /// Событие удаления элемента из коллекцию
        /// </summary>
        public event CollectionEventHandler RemoveEvent;

        /// <summary>
        /// Событие перемещения элемента вверх
        /// </summary>
        public event CollectionEventHandler MoveUpEvent;

        /// <summary>
        /// Событие перемещения элемента вниз
        /// </summary>
        public event CollectionEventHandler MoveDownEvent;
        #endregion

        #region ctors
        /// <summary>
        /// The table is stored without being passed to any cells, since a new collection holds
        /// none.
        /// </summary>
        public TableItemCollection(Table table)
        {
            m_table = table;
        }

        /// <summary>
        /// Both keys are optional. Data with "InnerListTyped" replaces the list outright. Data with
        /// only the older "InnerList" key keeps an empty list here, and OnDeserialization copies
        /// that key's items in later.
        /// </summary>
        protected TableItemCollection(SerializationInfo info, StreamingContext context)
        {
            if (SerializationUtilities.IsValueExists(@"InnerList", info))
                m_innerListForDeserialization = (ArrayList) info.GetValue(@"InnerList", typeof (ArrayList));
            if (SerializationUtilities.IsValueExists(@"InnerListTyped", info))
                m_innerList = (System.Collections.Generic.IList<Primitive>) info.GetValue(@"InnerListTyped", typeof (System.Collections.Generic.IList<Primitive>));
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Only the typed key is written, so "InnerList" is only ever read.
            info.AddValue(@"InnerListTyped", m_innerList);
        }

        public void Serialize(ICustomSerializer serializer)
        {
            // The collection stream starts with format version 1, and Deserialize rejects any
            // other version with NotSupportedException.
            serializer.Write(1);
            CustomSerializerHelper.WriteCollection(serializer, m_innerList);
        }

        public void Deserialize(ICustomDeserializer deserializer)
        {
            int version = deserializer.ReadInt32();
            if (version == 1)
            {
                // Reading replaces the list, so any cells held before are dropped and not merged
                // with the loaded ones.
                m_innerList = new System.Collections.Generic.List<Primitive>();
                CustomSerializerHelper.ReadCollection(deserializer, m_innerList, false);
            }
            else
                throw new NotSupportedException();
        }

        /// <summary>
        /// MemberwiseClone shares the list and the event handlers with the original, so both are
        /// reset before copying. A new list is made, subscribers are cleared so the copy does not
        /// notify the original's listeners, and the table is cleared so the Add calls below record
        /// no undo steps. _owner still points to the original's owner until it is reassigned.
        /// </summary>
        public virtual Object Clone()
        {
            TableItemCollection coll = (TableItemCollection)this.MemberwiseClone();
            coll.m_table = null;
            coll.m_innerList = new System.Collections.Generic.List<Primitive>();
            coll.InsertEvent = null;
            coll.RemoveEvent = null;
            coll.MoveUpEvent = null;
            coll.MoveDownEvent = null;
            // Clear does nothing on the new empty list.
            coll.Clear();
            for (int i = 0; i < Count; i++)
            {
                // Each cell is deep-cloned, and Add sets the copy collection as the cell's Owner.
                coll.Add((TableItem)((Primitive)this[i]).Clone());
            }
            return coll;
        }

        #endregion
        #region properties/indexers

        /// <summary>
        /// The getter casts, so an element that is not a TableItem throws InvalidCastException. The
        /// setter replaces an element without setting Owner, recording undo or raising events.
        /// </summary>
        public TableItem this[int index]
        {
            get
            {
                return (TableItem)m_innerList[index];
            }
            set
            {
                m_innerList[index] = value;
            }
        }

        /// <summary>
        /// Добавление элемента в конец коллекции
        /// </summary>
        /// <param name="value"></param>
        public void Add(TableItem value)
        {
            // The undo command records the index the item will occupy, which is the current Count,
            // before the list changes.
            object transaction = BeginTransaction(@"TableItemCollection_Add", m_innerList.Count, value,
                                                  TableItemCollectionAction.Insert);
            // Owner is set before the item joins the list, so InsertEvent handlers can already use
            // the cell's ColumnIndex and RowIndex.
            value.Owner = this;
            m_innerList.Add(value);
            if (InsertEvent != null)
                InsertEvent(this, new CollectionEventArgs(m_innerList.Count - 1, value));
            CommitTransaction(transaction);
        }

        /// <summary>
        /// A plain append: it does not set Owner, record an undo step or raise InsertEvent.
        /// </summary>
        public void AddRange(TableItem[] c)
        {
            foreach (TableItem t in c)
            {
                m_innerList.Add(t);
            }
        }

        /// <summary>
        /// Вставка элемента по индексу
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        public void Insert(int index, TableItem value)
        {
            // Same sequence as Add, at an explicit index: undo command first, then Owner,
            // insertion, event and commit.
            object transaction = BeginTransaction(@"TableItemCollection_Insert", index, value,
                                                  TableItemCollectionAction.Insert);
            value.Owner = this;
            m_innerList.Insert(index, value);
            if (InsertEvent != null)
                InsertEvent(this, new CollectionEventArgs(index, value));
            CommitTransaction(transaction);
        }

        /// <summary>
        /// Удаление элемента по индексу
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            // The indexer read throws for an index out of range before anything changes. The
            // removed cell keeps its Owner reference.
            object transaction = BeginTransaction(@"TableItemCollection_RemoveAt", index, this[index],
                                                  TableItemCollectionAction.Remove);
            TableItem item = (TableItem)m_innerList[index];
            m_innerList.RemoveAt(index);
            if (RemoveEvent != null)
                RemoveEvent(this, new CollectionEventArgs(index, item));
            CommitTransaction(transaction);
        }

        /// <summary>
        /// Удаляет элементы из коллекции
        /// </summary>
        public void Clear()
        {
            // Removing from the front one by one raises RemoveEvent with index 0 and records a
            // separate undo step for each cell.
            while (m_innerList.Count > 0)
                RemoveAt(0);
        }

        /// <summary>
        /// Перемещает выбранный элемент вверх
        /// </summary>
        /// <param name="index"></param>
        public void MoveUp(int index)
        {
            // Swaps the item at index with the one at index + 1, so index + 1 must be less than
            // Count. [A,B,C] with MoveUp(0) becomes [B,A,C]. The event reports index 0 with the
            // moved item A, now at position 1.
            object transaction = BeginTransaction(@"TableItemCollection_MoveUp", index, this[index],
                                                  TableItemCollectionAction.MoveUp);
            Primitive itemMoved = m_innerList[index + 1];
            m_innerList[index + 1] = m_innerList[index];
            m_innerList[index] = itemMoved;
            if (MoveUpEvent != null)
                MoveUpEvent(this, new CollectionEventArgs(index, this[index + 1]));
            CommitTransaction(transaction);
        }

        /// <summary>
        /// Перемещает выбранный элемент вниз
        /// </summary>
        /// <param name="index"></param>
        public void MoveDown(int index)
        {
            // Swaps the item at index with the one at index - 1, so index must be at least 1.
            // [A,B,C] with MoveDown(2) becomes [A,C,B]. The event reports index 2 with the moved
            // item C, now at position 1.
            object transaction = BeginTransaction(@"TableItemCollection_MoveDown", index, this[index],
                                                  TableItemCollectionAction.MoveDown);
            Primitive itemMoved = m_innerList[index - 1];
            m_innerList[index - 1] = m_innerList[index];
            m_innerList[index] = itemMoved;
            if (MoveDownEvent != null)
                MoveDownEvent(this, new CollectionEventArgs(index, this[index - 1]));
            CommitTransaction(transaction);
        }

        #region Реализация IEnumerable
        /// <summary>
        /// Количество элементов в коллекции
        /// </summary>
        public int Count
        {
            get
            {
                return m_innerList.Count;
            }
        }

        /// <summary>
        /// Ссылка на владельца
        /// </summary>
        public virtual Table Table
        {
            // A plain read. The setter below also passes the table to every cell.
            get
            {
                return m_table;
            }
            set
            {
                // Every cell's Table is replaced too, which sets the table reference that cell
                // setters and drawing depend on.
                m_table = value;
                for (int i = 0; i < Count; i++)
                {
                    TableItem item = (TableItem)m_innerList[i];
                    item.Table = value;
                }
            }
        }

        /// <summary>
        /// Ссылка на владелец коллекции
        /// </summary>
        public virtual object Owner
        {
            get
            {
                return _owner;
            }
            // Each cell's Owner is set to this collection, not to value. This relinks cells after
            // loading or cloning so that ColumnIndex and RowIndex can find their collection again.
            set
            {
                _owner = value;
                for (int i = 0; i < Count; i++)
                {
                    TableItem item = (TableItem)m_innerList[i];
                    item.Owner = this;
                }
            }
        }

        /// <summary>
        /// Реализация интерфейса IEnumerable
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            // Enumerates the live list, so the list must not be changed while it is being
            // enumerated.
            return m_innerList.GetEnumerator();
        }

        /// <summary>
        /// Типизированное поле для сохранения коллекции в интерфейс
        /// </summary>
        public System.Collections.Generic.IList<Primitive> InnerList
        {
            // Returns the live list. Changes made through it bypass Owner assignment, undo and
            // events.
            get { return m_innerList; }
        }
        #endregion
        #endregion

        #region Undo/Redo methods
        /// <summary>
        /// Начало транзакции
        /// </summary>
        /// <param name="name"></param>
        /// <param name="index"></param>
        /// <param name="item"></param>
        /// <param name="action"></param>
        /// <returns></returns>
        private object BeginTransaction(string name, int index, TableItem item, TableItemCollectionAction action)
        {
            object transaction = null;
            // Unlike TableItem's version, a null Table is allowed here and simply records nothing
            // for undo.
            if (Table != null && Table.UndoEnabled && Table.CanUndo())
                transaction = Table.UndoPolicy.BeginTransaction(
                                    new TableItemCollectionUndoCommand(name, this, index, item, action));
            return transaction;
        }

        /// <summary>
        /// Коммит транзакции
        /// </summary>
        /// <param name="transaction"></param>
        private void CommitTransaction(object transaction)
        {
            if (Table != null && Table.UndoEnabled && Table.CanUndo())
                Table.UndoPolicy.CommitTransaction(transaction);
        }
        #endregion

        /// <summary>
        /// Copies cells read from the older "InnerList" key into the typed list. They are appended
        /// after any items it already holds, and each element is cast to TableItem.
        /// </summary>
        public void OnDeserialization(object sender)
        {
            if (m_innerListForDeserialization != null)
            {
                foreach (TableItem item in m_innerListForDeserialization)
                {
                    m_innerList.Add(item);
                }
            }
        }

        /// <summary>
        /// Класс аргументов обработчика делегатов
        /// </summary>
        public class CollectionEventArgs : EventArgs
        {
            private int m_index;
            private TableItem m_item;

            /// <summary>
            /// Carries the position involved and the affected cell. For moves, this is the original
            /// index and the moved item.
            /// </summary>
            public CollectionEventArgs(int index, TableItem item)
            {
                m_index = index;
                m_item = item;
            }

            public int Index
            {
                get
                {
                    return m_index;
                }
            }

            public TableItem Item
            {
                get
                {
                    return m_item;
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Менеджер для таблицы
    /// </summary>
    public class TableManipulator : RotableManipulator
    {
        /// <summary>
        /// Clears the base class's m_bReflectable flag for every table manipulator.
        /// </summary>
        public TableManipulator(Table oPrimitive) : base(oPrimitive)
        {
            m_bReflectable = false;
        }

        /// <summary>
        /// Outlines the manipulator's Width by Height rectangle from its local origin. The
        /// rectangle passes through Helpers.NormalizeRect, and Rectangle.Ceiling then rounds each
        /// value up to a whole pixel, so a width of 40.2 draws as 41.
        /// </summary>
        protected override void OnDraw(Graphics g, Primitive editLevel)
        {
            var innerRect = new System.Drawing.RectangleF(0, 0, Width, Height);
            innerRect = Helpers.NormalizeRect(innerRect);
            using (var pen = Helpers.PenBlack)
            {
                g.DrawRectangle(pen, System.Drawing.Rectangle.Ceiling(innerRect));
            }
        }
    }
}
