/*
 * Implements a table primitive that lays out headers, column headers, rows, row headers and
 * footers as child primitives, sizes itself from their widths and heights, draws its grid, and can
 * fill empty cells from a bound DataTable. Six TableItemCollection instances hold the structure,
 * and their insert, remove and move events flow into the Collection_* handlers. Those handlers
 * keep the flat child list in step and forward changes to the table state strategy unless an undo
 * policy is replaying. Property setters share one pattern: check editability, clamp or validate,
 * open an undo transaction, assign between PropertyBeforeChange and PropertyAfterChange, then
 * commit. Data-source binding is switched by DesignMode; reads run on a background thread, and a
 * version counter under a lock lets only the newest result be stored. The two deserialization
 * paths and Clone each rebuild the collections, relink them to their table and rebuild the child
 * list afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives.Algorithms;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTableWizard;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.UIBlocks.OperationProgress;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.GraphicEngine.UndoCommands;

namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable
{
    /// <summary>
    /// Table.
    /// </summary>
    [Serializable]
    public class Table : RotablePrimitive, IPrimitiveContainer, IValueChangedCallback, IObjectProvider
    {
        /// <summary>
        /// Table Position.
        /// </summary>
        public enum Position
        {
            /// <summary>
            /// Top through Right take the ordinals 0 to 3, and Undefined takes 4.
            /// </summary>
            Top = 0,

            Left,

            Bottom,

            Right,

            Undefined
        }

        #region Constants

        // Version information
        private const int Version = 4;

        /// <summary>
        /// Border width limits: the BorderWidth setter throws outside this range in design mode and
        /// clamps to it otherwise.
        /// </summary>
        private const float BorderWidthMin = 0.0f;
        private const float BorderWidthMax = 20f;

        /// <summary>
        /// Grid line width limits, applied by the GridLineWidth setter in the same throw-or-clamp
        /// way as the border width.
        /// </summary>
        private const float GridLineWidthMin = 0.0f;
        private const float GridLineWidthMax = 20f;

        /// <summary>
        /// Row height limits for the RowHeight setter; the minimum equals the 4 units per item that
        /// CalculateMinSize uses.
        /// </summary>
        private const float RowHeightMin = 4f;
        private const float RowHeightMax = 10000f;

        /// <summary>
        /// Column width limits for the ColumnWidth setter, again thrown on in design mode and
        /// clamped otherwise.
        /// </summary>
        private const float ColumnWidthMin = 4f;
        private const float ColumnWidthMax = 10000f;

        #endregion

        #region Fields

        /// <summary>
        /// Border width, designer units.
        /// </summary>
        private float m_borderWidth = 1f;

        /// <summary>
        /// Border color.
        /// </summary>
        private Color m_borderColor = Color.Black;

        /// <summary>
        /// Grid line width, designer units.
        /// </summary>
        private float m_gridLineWidth = 1f;

        /// <summary>
        /// Grid line color.
        /// </summary>
        private Color m_gridLineColor = Color.Black;

        /// <summary>
        /// Fill color.
        /// </summary>
        private Color m_fillColor = Color.Transparent;

        /// <summary>
        /// Row height, designer units.
        /// </summary>
        private float m_rowHeight = 14f;

        /// <summary>
        /// Column width, designer units.
        /// </summary>
        private float m_columnWidth = 40f;

        /// <summary>
        /// Text font.
        /// </summary>
        private Font m_textFont = FontHelper.CreateFont("Arial", 10f);

        /// <summary>
        /// The progress host.
        /// </summary>
        [NonSerialized]
        private TableAsyncReadDataSourceProgressHost m_progressHost;

        /// <summary>
        /// The progress manager.
        /// </summary>
        [NonSerialized]
        private OperationProgressManager m_progressManager;

        /// <summary>
        /// The progress.
        /// </summary>
        [NonSerialized]
        private LinesOnCircleProgress m_progress;

        /// <summary>
        /// Is show progress.
        /// </summary>
        private bool m_showProgress;

        /// <summary>
        /// Progress opacity.
        /// </summary>
        private int m_progressOpacity;

        /// <summary>
        /// Progress delay.
        /// </summary>
        private int m_progressDelay;

        /// <summary>
        /// Progress color.
        /// </summary>
        private Color m_progressColor;

        /// <summary>
        /// The binded value.
        /// </summary>
        [NonSerialized]
        private BoundValue m_bindedValue;

        /// <summary>
        /// The data of data source.
        /// </summary>
        [NonSerialized]
        private DataTable m_dataSourceData;

        /// <summary>
        /// Guards the data of data source.
        /// </summary>
        [NonSerialized]
        private readonly object m_dataSourceSync = new object();

        /// <summary>
        /// Version of the data of data source.
        /// </summary>
        [NonSerialized]
        private int m_dataSourceVersion;

        /// <summary>
        /// Guid of data source.
        /// </summary>
        private Guid m_dataSource;

        /// <summary>
        /// The record index of data source.
        /// </summary>
        private int m_dataSourceRecordIndex;

        /// <summary>
        /// The selected row number.
        /// </summary>
        private int m_selectedRowNumber;

        /// <summary>
        /// The selected column number.
        /// </summary>
        private int m_selectedColumnNumber;

        /// <summary>
        /// Foreground color for highlighting cells.
        /// </summary>
        private Color m_highlightColor = Color.Transparent;

        /// <summary>
        /// Background color for highlighting cells.
        /// </summary>
        private Color m_highlightBackColor = Color.Transparent;

        // Structure

        /// <summary>
        /// Headers.
        /// </summary>
        private TableItemCollection m_headers;

        /// <summary>
        /// Columns.
        /// </summary>
        private TableItemCollection m_columns;

        /// <summary>
        /// Column headers.
        /// </summary>
        private TableItemCollection m_columnHeaders;

        /// <summary>
        /// Rows.
        /// </summary>
        private TableItemCollection m_rows;

        /// <summary>
        /// Row headers.
        /// </summary>
        private TableItemCollection m_rowHeaders;

        /// <summary>
        /// Footers.
        /// </summary>
        private TableItemCollection m_footers;

        /// <summary>
        /// Table state strategy.
        /// </summary>
        private TableStateStrategy m_tableStateStrategy;

        /// <summary>
        /// Change size strategy.
        /// </summary>
        private ChangeSizeStrategy m_changeSizeStrategy;

        /// <summary>
        /// State strategy bounding table.
        /// </summary>
        private BoundsStateStrategy _boundsStateStrategy;

        // Draw context

        /// <summary>
        /// Draw contextual thin pen.
        /// </summary>
        [NonSerialized]
        private Pen m_thinPen;

        /// <summary>
        /// Draw contextual thick pen.
        /// </summary>
        [NonSerialized]
        private Pen m_thickPen;

        // Undo context

        /// <summary>
        /// Indicates undo enabled.
        /// </summary>
        [NonSerialized]
        private bool m_undoEnabled;

        /// <summary>
        /// UndoPolicy transaction context.
        /// </summary>
        [NonSerialized]
        private object m_undoID;

        /// <summary>
        /// Table size min.
        /// </summary>
        [NonSerialized]
        private SizeF m_tableSize;

        /// <summary>
        /// Primitive collection.
        /// </summary>
        [NonSerialized]
        private PrimitiveCollection m_pcWrapper;

        /// <summary>
        /// Flag serialize progress.
        /// </summary>
        internal bool serializeProgress;

        #endregion

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="Table"/> class.
        /// </summary>
        public Table()
        {
            // Minimum sizes start at zero and are raised later by CalculateMinSize, which counts
            // structure items. Undo is switched on before the structure is built, and
            // CreateSimpleTable switches it off again around its own inserts.
            HeightMin = 0f;
            WidthMin = 0f;

            UndoEnabled = true;

            // The flat child list must exist before Initialize, because the collection events
            // wired there call InsertPrimitive, which adds to this list.
            InternalItems = new List<Primitive>();

            // The state strategy is built around a CreateCellStrategy. It receives every
            // structural insert, remove and move through the Collection_* handlers.
            m_tableStateStrategy = new TableStateStrategy(new CreateCellStrategy());
            m_changeSizeStrategy = new ChangeSizeStrategy();
            _boundsStateStrategy = new BoundsStateStrategy(this);

            Initialize();

            // The default instance starts with two columns and two rows.
            CreateSimpleTable();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Table"/> class.
        /// </summary>
        /// <param name="createSimple">if set to <c>true</c> [create simple].</param>
        public Table(bool createSimple)
        {
            HeightMin = 0f;
            WidthMin = 0f;

            UndoEnabled = true;

            InternalItems = new List<Primitive>();

            m_tableStateStrategy = new TableStateStrategy(new CreateCellStrategy());
            m_changeSizeStrategy = new ChangeSizeStrategy();
            _boundsStateStrategy = new BoundsStateStrategy(this);

            Initialize();

            // When createSimple is false the six collections stay empty and UpdateTableSize is not
            // called.
            if (createSimple)
            {
                CreateSimpleTable();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Table"/> class.
        /// </summary>
        /// <param name="o">O.</param>
        public Table(TableStateStrategy o)
        {
            HeightMin = 0f;
            WidthMin = 0f;

            UndoEnabled = true;

            InternalItems = new List<Primitive>();

            // The caller's strategy is used as given, and no simple table is built, so the
            // structure stays empty until items are added.
            m_tableStateStrategy = o;
            m_changeSizeStrategy = new ChangeSizeStrategy();
            _boundsStateStrategy = new BoundsStateStrategy(this);

            Initialize();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // m_sName takes the localized table caption that ToString returns.
            m_sName = ToString();

            // Structure
            m_headers = new TableItemCollection(this);
            // Each collection gets this table both through its constructor and as Owner.
            // OnDeserialization and Clone repeat the Table and Owner assignments after the
            // collections have been replaced.
            m_headers.Owner = this;
            m_columns = new TableItemCollection(this);
            m_columns.Owner = this;
            m_columnHeaders = new TableItemCollection(this);
            m_columnHeaders.Owner = this;
            m_rows = new TableItemCollection(this);
            m_rows.Owner = this;
            m_rowHeaders = new TableItemCollection(this);
            m_rowHeaders.Owner = this;
            m_footers = new TableItemCollection(this);
            m_footers.Owner = this;

            // Event wiring is a separate step because the deserialization and clone paths build
            // their collections elsewhere and need only this part.
            InitializeCollections();
        }

        /// <summary>
        /// Initializes the collections.
        /// </summary>
        private void InitializeCollections()
        {
            // All six collections share the same four handlers, which tell them apart by the
            // sender argument. The method must run once per set of collections, since every call
            // adds another subscription.
            m_headers.InsertEvent += Collection_Insert;
            m_headers.RemoveEvent += Collection_Remove;
            m_headers.MoveUpEvent += Collection_MoveUp;
            m_headers.MoveDownEvent += Collection_MoveDown;

            m_columns.InsertEvent += Collection_Insert;
            m_columns.RemoveEvent += Collection_Remove;
            m_columns.MoveUpEvent += Collection_MoveUp;
            m_columns.MoveDownEvent += Collection_MoveDown;

            m_columnHeaders.InsertEvent += Collection_Insert;
            m_columnHeaders.RemoveEvent += Collection_Remove;
            m_columnHeaders.MoveUpEvent += Collection_MoveUp;
            m_columnHeaders.MoveDownEvent += Collection_MoveDown;

            m_rows.InsertEvent += Collection_Insert;
            m_rows.RemoveEvent += Collection_Remove;
            m_rows.MoveUpEvent += Collection_MoveUp;
            m_rows.MoveDownEvent += Collection_MoveDown;

            m_rowHeaders.InsertEvent += Collection_Insert;
            m_rowHeaders.RemoveEvent += Collection_Remove;
            m_rowHeaders.MoveUpEvent += Collection_MoveUp;
            m_rowHeaders.MoveDownEvent += Collection_MoveDown;

            m_footers.InsertEvent += Collection_Insert;
            m_footers.RemoveEvent += Collection_Remove;
            m_footers.MoveUpEvent += Collection_MoveUp;
            m_footers.MoveDownEvent += Collection_MoveDown;
        }

        /// <summary>
        /// Creates the simple table.
        /// </summary>
        private void CreateSimpleTable()
        {
            // Undo is off while the starter columns and rows are added, so building the default
            // table records nothing. Each Add still raises InsertEvent, which runs
            // Collection_Insert and the state strategy.
            UndoEnabled = false;

            m_columns.Add(new TableColumn(this));
            m_columns.Add(new TableColumn(this));

            m_rows.Add(new TableRow(this));
            m_rows.Add(new TableRow(this));

            // Recomputes the minimum size and assigns Size from the items just added.
            UpdateTableSize();

            UndoEnabled = true;
        }

        #endregion

        #region Serialization

        #region ISerializable Members

        /// <summary>
        /// Initializes a new instance of the <see cref="Table"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected Table(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Key names must match those written by GetObjectData. Mandatory keys throw when
            // absent, while keys checked with IsValueExists fall back to defaults, so streams
            // without them still load.
            HeightMin = 0f;
            WidthMin = 0f;

            m_borderWidth = info.GetSingle("BorderWidth");
            m_borderColor = (Color)info.GetValue("BorderColor", typeof(Color));
            m_gridLineWidth = info.GetSingle("GridLineWidth");
            m_gridLineColor = (Color)info.GetValue("GridLineColor", typeof(Color));
            m_fillColor = (Color)info.GetValue("FillColor", typeof(Color));
            m_rowHeight = info.GetSingle("RowHeight");
            m_columnWidth = info.GetSingle("ColumnWidth");
            m_textFont = (Font)info.GetValue("TextFont", typeof(Font));

            // The structure collections arrive without their owner link. OnDeserialization sets
            // Table and Owner and wires the events once the whole graph exists.
            m_headers = (TableItemCollection)info.GetValue("Headers", typeof(TableItemCollection));
            m_columns = (TableItemCollection)info.GetValue("Columns", typeof(TableItemCollection));
            m_columnHeaders = (TableItemCollection)info.GetValue("ColumnHeaders", typeof(TableItemCollection));
            m_rows = (TableItemCollection)info.GetValue("Rows", typeof(TableItemCollection));
            m_rowHeaders = (TableItemCollection)info.GetValue("RowHeaders", typeof(TableItemCollection));
            m_footers = (TableItemCollection)info.GetValue("Footers", typeof(TableItemCollection));

            // Both strategies read here are replaced by fresh instances in OnDeserialization.
            m_tableStateStrategy = (TableStateStrategy)info.GetValue("TableStateStrategy", typeof(TableStateStrategy));
            m_changeSizeStrategy = (ChangeSizeStrategy)info.GetValue("ChangeSizeStrategy", typeof(ChangeSizeStrategy));

            if (SerializationUtilities.IsValueExists("DataSource", info))
            {
                m_dataSource = (Guid)info.GetValue("DataSource", typeof(Guid));
            }
            else
            {
                m_dataSource = Guid.Empty;
            }

            if (SerializationUtilities.IsValueExists("DataSourceRecordIndex", info))
            {
                m_dataSourceRecordIndex = (int)info.GetValue("DataSourceRecordIndex", typeof(int));
            }
            else
            {
                m_dataSourceRecordIndex = 0;
            }

            if (SerializationUtilities.IsValueExists("SelectedRowNumber", info))
            {
                m_selectedRowNumber = (int)info.GetValue("SelectedRowNumber", typeof(int));
            }
            else
            {
                m_selectedRowNumber = 0;
            }

            if (SerializationUtilities.IsValueExists("HighlightColor", info))
            {
                m_highlightColor = (Color)info.GetValue("HighlightColor", typeof(Color));
            }
            else
            {
                m_highlightColor = Color.Transparent;
            }

            if (SerializationUtilities.IsValueExists("HighlightBackColor", info))
            {
                m_highlightBackColor = (Color)info.GetValue("HighlightBackColor", typeof(Color));
            }
            else
            {
                m_highlightBackColor = Color.Transparent;
            }

            // When the progress keys are missing, progress is hidden, opacity is 50, the colour is
            // the grid line colour and the delay is 3.
            m_showProgress = SerializationUtilities.IsValueExists(info, "ShowProgress") && info.GetBoolean("ShowProgress");
            m_progressOpacity = SerializationUtilities.IsValueExists(info, "ProgressOpacity") ? info.GetInt32("ProgressOpacity") : 50;
            m_progressColor = SerializationUtilities.IsValueExists(info, "ProgressColor") ? (Color)info.GetValue("ProgressColor", typeof(Color)) : m_gridLineColor;

            m_progressDelay = SerializationUtilities.IsValueExists(info, "ProgressDelay") ? info.GetInt32("ProgressDelay") : 3;

            // The minimum size comes from the collection counts read above.
            CalculateMinSize();
        }

        /// <summary>
        /// Checks the table structure.
        /// </summary>
        [Conditional("DEBUG")]
        protected void CheckTableStructure()
        {
            // Compiled only in DEBUG builds. Each typed foreach casts every item, so an item of
            // the wrong type in any of the three collections throws InvalidCastException.
            foreach (TableColumnHeader header in m_columnHeaders)
            {
            }

            foreach (TableRow row in m_rows)
            {
            }

            foreach (TableRowHeader header in m_rowHeaders)
            {
            }
        }

        /// <summary>
        /// Runs when the entire object graph has been deserialized.
        /// </summary>
        /// <param name="sender">The object that initiated the callback. The functionality for this parameter is not currently implemented.</param>
        public override void OnDeserialization( object sender )
        {
            // Strategies are rebuilt rather than taken from the stream. Undo stays off while the
            // collections are relinked, the size is recomputed and the child list is refilled, so
            // none of this becomes an undo step.
            base.OnDeserialization( sender );

            m_tableStateStrategy = new TableStateStrategy(new CreateCellStrategy());
            m_changeSizeStrategy = new ChangeSizeStrategy();
            _boundsStateStrategy = new BoundsStateStrategy(this);

            UndoEnabled = false;

            // Table and Owner must point to this instance before UpdateTableSize and
            // PreparePrimitiveList walk the collections.
            m_headers.Table = this;
            m_columns.Table = this;
            m_columnHeaders.Table = this;
            m_rows.Table = this;
            m_rowHeaders.Table = this;
            m_footers.Table = this;

            m_headers.Owner = this;
            m_columns.Owner = this;
            m_columnHeaders.Owner = this;
            m_rows.Owner = this;
            m_rowHeaders.Owner = this;
            m_footers.Owner = this;

            InitializeCollections();

            UpdateTableSize();

            // InternalItems can be null after deserialization. PreparePrimitiveList clears and
            // refills it, so a list must exist first.
            if (base.InternalItems == null)
            {
                InternalItems = new List<Primitive>();
            }
            PreparePrimitiveList();

            UndoEnabled = true;

            CalculateMinSize();
        }

        /// <summary>
        /// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Key names here are the ones the ISerializable constructor reads, so renaming one
            // side alone breaks loading. The base class data is added last.
            info.AddValue("BorderWidth", BorderWidth);
            info.AddValue("BorderColor", BorderColor);
            info.AddValue("GridLineWidth", GridLineWidth);
            info.AddValue("GridLineColor", GridLineColor);
            info.AddValue("FillColor", FillColor);
            info.AddValue("RowHeight", RowHeight);
            info.AddValue("ColumnWidth", ColumnWidth);
            info.AddValue("TextFont", TextFont);

            info.AddValue("Headers", Headers);
            info.AddValue("Columns", Columns);
            info.AddValue("ColumnHeaders", ColumnHeaders);
            info.AddValue("Rows", Rows);
            info.AddValue("RowHeaders", RowHeaders);
            info.AddValue("Footers", Footers);

            info.AddValue("TableStateStrategy", TableStateStrategy);
            info.AddValue("ChangeSizeStrategy", ChangeSizeStrategy);

            // The data source is stored as the argument's Guid, not as its script name.
            info.AddValue("DataSource", m_dataSource);
            info.AddValue("DataSourceRecordIndex", DataSourceRecordIndex);

            info.AddValue("SelectedRowNumber", SelectedRowNumber);

            info.AddValue("HighlightColor", HighlightColor);
            info.AddValue("HighlightBackColor", HighlightBackColor);

            info.AddValue("ShowProgress", ShowProgress);
            info.AddValue("ProgressColor", ProgressColor);
            info.AddValue("ProgressOpacity", ProgressOpacity);

            info.AddValue("ProgressDelay", ProgressDelay);

            base.GetObjectData( info, context );
        }

        #endregion ISerializable

        #region ICustomSerializable Members

        /// <summary>
        /// Creates a new instance of the type with the data by values.
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        /// <returns>The created instance of the type.</returns>
        public static object Create( ICustomDeserializer deserializer )
        {
            // The constructor only reads fields. OnDeserialization then relinks the collections,
            // wires their events and rebuilds the child list, so instances from the custom
            // deserializer must be created through here.
            Table _result = new Table( deserializer );
            _result.OnDeserialization( null );
            
            return _result;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Table"/> class.
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        protected Table( ICustomDeserializer deserializer )
            : base( deserializer )
        {
            HeightMin = 0f;
            WidthMin = 0f;

            // Accepts versions 0 to 4. Fields added in later versions are read only when the
            // stream version includes them; a version-3 stream, for example, supplies the progress
            // settings but not the delay, which then defaults to 3.
            int version = deserializer.ReadInt32();
            if ( version < 0 || version > Version )
            {
                throw new NotSupportedException( String.Format( "Ralvatix.GraphicEngine.Primitives.PrimitiveTable.Table: Unknown serialize version \"{0}\"", version ) );
            }

            m_borderWidth = deserializer.ReadSingle();

            m_borderColor = CustomSerializerHelper.ReadColor( deserializer );

            m_gridLineWidth = deserializer.ReadSingle();

            m_gridLineColor = CustomSerializerHelper.ReadColor( deserializer );

            m_fillColor = CustomSerializerHelper.ReadColor( deserializer );

            m_rowHeight = deserializer.ReadSingle();

            m_columnWidth = deserializer.ReadSingle();

            // A font that fails to read is replaced by the default font and logged as a warning.
            // Every other read failure propagates.
            try
            {
                m_textFont = CustomSerializerHelper.ReadFont( deserializer );
            }
            catch( Exception e )
            {
                m_textFont = Ralvatix.Tools.FontHelper.DefaultFont;
                if ( GraphicEngineLog.Trace.Switch.ShouldTrace( TraceEventType.Warning ) )
                {
                    GraphicEngineLog.Trace.TraceData( TraceEventType.Warning, 0/*EventID*/, string.Format( "Ошибка чтения при десериализации: {1} {0}", e.Message, m_sName ) );
                }
            }

            // Fresh collections are filled in the same order Serialize writes them: headers,
            // columns, column headers, rows, row headers, footers.
            m_headers = new TableItemCollection( this );
            m_columns = new TableItemCollection( this );
            m_columnHeaders = new TableItemCollection( this );
            m_rows = new TableItemCollection( this );
            m_rowHeaders = new TableItemCollection( this );
            m_footers = new TableItemCollection( this );

            CustomSerializerHelper.ReadObject( deserializer, Headers );
            CustomSerializerHelper.ReadObject( deserializer, Columns );
            CustomSerializerHelper.ReadObject( deserializer, ColumnHeaders );
            CustomSerializerHelper.ReadObject( deserializer, Rows );
            CustomSerializerHelper.ReadObject( deserializer, RowHeaders );
            CustomSerializerHelper.ReadObject( deserializer, Footers );

            // The minimum size is computed right after the structure is read, before the
            // version-dependent fields.
            CalculateMinSize();

            // Version 2 streams and later carry the data source, record index, selected row and
            // both highlight colours. Lower versions get an empty source, zero indices and
            // transparent colours.
            if ( version >= 2 )
            {
                m_dataSource = CustomSerializerHelper.ReadGuid( deserializer );
                m_dataSourceRecordIndex = deserializer.ReadInt32();
                m_selectedRowNumber = deserializer.ReadInt32();
                m_highlightColor = CustomSerializerHelper.ReadColor(deserializer);
                m_highlightBackColor = CustomSerializerHelper.ReadColor(deserializer);
            }
            else
            {
                m_dataSource = Guid.Empty;
                m_dataSourceRecordIndex = 0;
                m_selectedRowNumber = 0;
                m_highlightColor = Color.Transparent;
                m_highlightBackColor = Color.Transparent;
            }

            // Version 3 and later carry the progress flag, opacity and colour. Without them
            // progress is off at opacity 50 in the grid line colour.
            if ( version >= 3 )
            {
                m_showProgress = deserializer.ReadBoolean();
                m_progressOpacity = deserializer.ReadInt32();
                m_progressColor = CustomSerializerHelper.ReadColor( deserializer );
            }
            else
            {
                m_showProgress = false;
                m_progressOpacity = 50;
                m_progressColor = m_gridLineColor;
            }

            m_progressDelay = version >= 4 ? deserializer.ReadInt32() : 3;
        }

        /// <summary>
        /// Serializes data of type via the values.
        /// </summary>
        /// <param name="serializer">The serializer.</param>
        public override void Serialize(ICustomSerializer serializer)
        {
            // The flag hides the child list from the base while it serializes. It is cleared at
            // the end, also when the write throws.
            serializeProgress = true;

            try
            {
            // Base data is written first. During this call the flag makes InternalItems and Items
            // return null, so the child primitives are written only through the six structure
            // collections.
            base.Serialize(serializer);

            // The version number comes before the table fields. The order of every write below
            // must match the reads in the deserializing constructor exactly.
            serializer.Write( Version );

            serializer.Write( BorderWidth );

            CustomSerializerHelper.WriteColor( serializer, BorderColor );

            serializer.Write( GridLineWidth );

            CustomSerializerHelper.WriteColor( serializer, GridLineColor );

            CustomSerializerHelper.WriteColor( serializer, FillColor );

            serializer.Write( RowHeight );

            serializer.Write( ColumnWidth );

            CustomSerializerHelper.WriteFont( serializer, TextFont );

            CustomSerializerHelper.WriteObject( serializer, Headers );
            CustomSerializerHelper.WriteObject( serializer, Columns );
            CustomSerializerHelper.WriteObject( serializer, ColumnHeaders );
            CustomSerializerHelper.WriteObject( serializer, Rows );
            CustomSerializerHelper.WriteObject( serializer, RowHeaders );
            CustomSerializerHelper.WriteObject( serializer, Footers );

            CustomSerializerHelper.WriteGuid(serializer, m_dataSource);
            serializer.Write(m_dataSourceRecordIndex);

            serializer.Write(m_selectedRowNumber);

            CustomSerializerHelper.WriteColor(serializer, m_highlightColor);
            CustomSerializerHelper.WriteColor(serializer, m_highlightBackColor);

            serializer.Write(ShowProgress);
            serializer.Write(ProgressOpacity);
            CustomSerializerHelper.WriteColor(serializer, ProgressColor);

            serializer.Write(ProgressDelay);
            }
            finally
            {
                serializeProgress = false;
            }
        }

        /// <summary>
        /// Deserializes data of type via the values.
        /// </summary>
        /// <param name="deserializer">The deserializer.</param>
        public override void Deserialize(ICustomDeserializer deserializer)
        {
            // Custom deserialization goes through Create and the protected constructor instead, so
            // this override always throws NotSupportedException.
            throw new NotSupportedException();
        }
        #endregion ICustomSerializable

        #endregion Serialization

        #region ICloneable Members

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>An object that is a clone of the current instance.</returns>
        public override object Clone()
        {
            // Each reference-type field below is given a clone or a new instance, so the copy
            // shares no font, collection or strategy with the source.
            Table t = (Table) base.Clone();

            // Undo is off while the copy is assembled. Afterwards the flag and the transaction
            // handle are reset, and undo is switched back on.
            t.UndoEnabled = false;

            t.m_textFont = (Font) m_textFont.Clone();

            t.m_headers = (TableItemCollection) m_headers.Clone();
            t.m_columns = (TableItemCollection) m_columns.Clone();
            t.m_columnHeaders = (TableItemCollection) m_columnHeaders.Clone();
            t.m_rows = (TableItemCollection) m_rows.Clone();
            t.m_rowHeaders = (TableItemCollection) m_rowHeaders.Clone();
            t.m_footers = (TableItemCollection) m_footers.Clone();
            t.m_tableStateStrategy = (TableStateStrategy)m_tableStateStrategy.Clone();
            t.m_changeSizeStrategy = (ChangeSizeStrategy)m_changeSizeStrategy.Clone();
            // The bounds strategy is built new around the clone rather than cloned, since its
            // constructor takes the table it serves.
            t._boundsStateStrategy = new BoundsStateStrategy(t);

            // The cloned collections are pointed at the clone, and then the clone's handlers are
            // subscribed to them.
            t.m_headers.Table = t;
            t.m_columns.Table = t;
            t.m_columnHeaders.Table = t;
            t.m_rows.Table = t;
            t.m_rowHeaders.Table = t;
            t.m_footers.Table = t;

            t.m_headers.Owner = t;
            t.m_columns.Owner = t;
            t.m_columnHeaders.Owner = t;
            t.m_rows.Owner = t;
            t.m_rowHeaders.Owner = t;
            t.m_footers.Owner = t;

            t.InitializeCollections();

            // Pens exist only during OnDraw, so the clone starts without them.
            t.m_thinPen = null;
            t.m_thickPen = null;

            t.m_undoEnabled = false;
            t.m_undoID = null;
            t.UndoEnabled = true;

            // A new child list and a cleared wrapper keep Items from reaching the source's list.
            // PreparePrimitiveList then fills the new list from the cloned collections.
            t.InternalItems = new List<Primitive>();
            t.m_pcWrapper = null;
            t.PreparePrimitiveList();

            t.CalculateMinSize();

            // Handlers subscribed to the source's Draw event are dropped from the clone.
            t.Draw = null;

            return t;
        }

        #endregion

        #region Properties

        ///<summary>
        /// Gets a value indicating whether the childen items can be edited.
        ///</summary>
        [Browsable( false )]
        public override bool IsChildenEditable
        {
            get
            {
                // Contents can be edited via Cells property.
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the border width.
        /// </summary>
        /// <value>The width of the border.</value>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 3 )]
        [LDisplayName( "Property_Table_BorderWidth" )]
        [LDescription( "Description_Table_BorderWidth" )]
        [DefaultValue( 1f )]
        [TypeConverter( typeof( FloatTypeConverter ))]
        [Editor( typeof( UILineWidthTypeEditor ), typeof( UITypeEditor ) )]
        [Transform( true )]
        public virtual float BorderWidth
        {
            get
            {
                return m_borderWidth;
            }
            // This is the setter outline the editable properties share. VerifyEditable throws for
            // a read-only scheme in design mode, and an equal value returns early. An out-of-range
            // value throws in design mode and is clamped otherwise, so 25 becomes 20 and -1
            // becomes 0.
            set
            {
                VerifyEditable();
                if ( m_borderWidth == value )
                {
                    return;
                }

                if ( value < BorderWidthMin || value > BorderWidthMax )
                {
                    if ( DesignMode )
                    {
                        throw new ArgumentOutOfRangeException( Strings.Property_Table_BorderWidth, string.Format( Strings.ArgumentOutOfRange, Strings.Property_Table_BorderWidth, value, BorderWidthMin, BorderWidthMax ) );
                    }
                    else
                    {
                        value = ( value < BorderWidthMin ) ? BorderWidthMin : BorderWidthMax;
                    }
                }

                // OnPrimitiveChanging comes before the transaction, and OnPrimitiveChanged runs in
                // the finally block, so the notifications pair up even when the assignment throws.
                OnPrimitiveChanging();

                // The transaction records the current value, read through the property before
                // assignment. It is null when undo is off, and CommitTransaction and
                // RollbackTransaction then do nothing.
                object transaction = BeginTransaction( Strings.Property_Table_BorderWidth, "BorderWidth", BorderWidth );

                try
                {
                    PropertyBeforeChange( "BorderWidth" );
                    m_borderWidth = value;
                    PropertyAfterChange( "BorderWidth" );
                }
                catch
                {
                    // On failure the transaction is rolled back and the exception rethrown, so
                    // CommitTransaction below runs only after a successful change.
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        /// <value>The color of the border.</value>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 4 )]
        [LDisplayName( "Property_Table_BorderColor" )]
        [LDescription( "Description_Table_BorderColor" )]
        [DefaultValue( typeof( Color ), "Black" )]
        [Transform( true )]
        public virtual Color BorderColor
        {
            get
            {
                return m_borderColor;
            }
            // Colours have no range check; otherwise the same transaction pattern as BorderWidth
            // applies. OnDraw uses this colour for the outer border pen.
            set
            {
                VerifyEditable();
                if ( m_borderColor == value )
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.Property_Table_BorderColor, "BorderColor", BorderColor );

                try
                {
                    PropertyBeforeChange( "BorderColor" );
                    m_borderColor = value;
                    PropertyAfterChange( "BorderColor" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the grid line width.
        /// </summary>
        /// <value>The width of the grid line.</value>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 5 )]
        [LDisplayName( "Property_Table_GridLineWidth" )]
        [LDescription( "Description_Table_GridLineWidth" )]
        [DefaultValue( 1f )]
        [TypeConverter( typeof( FloatTypeConverter ) )]
        [Editor( typeof( UILineWidthTypeEditor ), typeof( UITypeEditor ) )]
        [Transform( true )]
        public virtual float GridLineWidth
        {
            get
            {
                return m_gridLineWidth;
            }
            // The range is 0 to 20, as for BorderWidth. OnDraw derives both grid pens from this
            // width, the thick one being twice the width plus one.
            set
            {
                VerifyEditable();

                if ( m_gridLineWidth == value )
                {
                    return;
                }

                if ( value < GridLineWidthMin || value > GridLineWidthMax )
                {
                    if ( DesignMode )
                    {
                        throw new ArgumentOutOfRangeException( Strings.Property_Table_GridLineWidth, string.Format( Strings.ArgumentOutOfRange, Strings.Property_Table_GridLineWidth, value, GridLineWidthMin, GridLineWidthMax ) );
                    }
                    else
                    {
                        value = ( value < GridLineWidthMin ) ? GridLineWidthMin : GridLineWidthMax;
                    }
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.Property_Table_GridLineWidth, "GridLineWidth", GridLineWidth );

                try
                {
                    PropertyBeforeChange( "GridLineWidth" );
                    m_gridLineWidth = value;
                    PropertyAfterChange( "GridLineWidth" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the color of the grid line.
        /// </summary>
        /// <value>The color of the grid line.</value>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 6 )]
        [LDisplayName( "Property_Table_GridLineColor" )]
        [LDescription( "Description_Table_GridLineColor" )]
        [DefaultValue( typeof( Color ), "Black" )]
        [Transform( true )]
        public virtual Color GridLineColor
        {
            get
            {
                return m_gridLineColor;
            }
            // Both grid pens in OnDraw use this colour. It is also the progress colour when a
            // stream carries none.
            set
            {
                VerifyEditable();
                if ( m_gridLineColor == value )
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.Property_Table_GridLineColor, "GridLineColor", GridLineColor );

                try
                {
                    PropertyBeforeChange( "GridLineColor" );
                    m_gridLineColor = value;
                    PropertyAfterChange( "GridLineColor" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the color of the fill.
        /// </summary>
        /// <value>The color of the fill.</value>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 7 )]
        [LDisplayName( "Property_Table_FillColor" )]
        [LDescription( "Description_Table_FillColor" )]
        [DefaultValue( typeof( Color ), "Transparent" )]
        [Transform( true )]
        public virtual Color FillColor
        {
            get
            {
                return m_fillColor;
            }
            // This colour is painted over the whole table area before any item is drawn.
            set
            {
                VerifyEditable();
                if ( m_fillColor == value )
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.Property_Table_FillColor, "FillColor", FillColor );

                try
                {
                    PropertyBeforeChange( "FillColor" );
                    m_fillColor = value;
                    PropertyAfterChange( "FillColor" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the height of the row.
        /// </summary>
        /// <value>The height of the row.</value>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 8 )]
        [LDisplayName( "Property_Table_RowHeight" )]
        [LDescription( "Description_Table_RowHeight" )]
        [DefaultValue( 14f )]
        [Transform( false )]
        [RefreshProperties( RefreshProperties.All )]
        public virtual float RowHeight
        {
            get
            {
                return m_rowHeight;
            }
            // The range is 4 to 10000; for example, 2 becomes 4 outside design mode. The new
            // height is pushed to every row, and the table is resized inside the same transaction.
            set
            {
                VerifyEditable();
                if ( m_rowHeight == value )
                {
                    return;
                }

                if ( value < RowHeightMin || value > RowHeightMax )
                {
                    if ( DesignMode )
                    {
                        throw new ArgumentOutOfRangeException( Strings.Property_Table_RowHeight, string.Format( Strings.ArgumentOutOfRange, Strings.Property_Table_RowHeight, value, RowHeightMin, RowHeightMax ) );
                    }
                    else
                    {
                        value = ( value < RowHeightMin ) ? RowHeightMin : RowHeightMax;
                    }
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.Property_Table_RowHeight, "RowHeight", RowHeight );

                try
                {
                    PropertyBeforeChange( "RowHeight" );

                    m_rowHeight = value;

                    // Every row takes the common height, which replaces heights set on individual
                    // rows.
                    foreach ( TableRow row in Rows )
                    {
                        row.Height = m_rowHeight;
                    }

                    // Recomputes cell sizes, minimum size and Size from the new row heights.
                    UpdateTableSize();

                    PropertyAfterChange( "RowHeight" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the width of the column.
        /// </summary>
        /// <value>The width of the column.</value>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 9 )]
        [LDisplayName( "Property_Table_ColumnWidth" )]
        [LDescription( "Description_Table_ColumnWidth" )]
        [DefaultValue( 40f )]
        [Transform( false )]
        [RefreshProperties( RefreshProperties.All )]
        public virtual float ColumnWidth
        {
            get
            {
                return m_columnWidth;
            }
            // The range is 4 to 10000, as for RowHeight. Every column takes the new width, which
            // replaces per-column widths, and CalculateTableSize then copies it into the matching
            // cells.
            set
            {
                VerifyEditable();
                if ( m_columnWidth == value )
                {
                    return;
                }

                if ( value < ColumnWidthMin || value > ColumnWidthMax )
                {
                    if ( DesignMode )
                    {
                        throw new ArgumentOutOfRangeException( Strings.Property_Table_ColumnWidth, string.Format( Strings.ArgumentOutOfRange, Strings.Property_Table_ColumnWidth, value, ColumnWidthMin, ColumnWidthMax ) );
                    }
                    else
                    {
                        value = ( value < ColumnWidthMin ) ? ColumnWidthMin : ColumnWidthMax;
                    }
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.Property_Table_ColumnWidth, "ColumnWidth", ColumnWidth );

                try
                {
                    PropertyBeforeChange( "ColumnWidth" );

                    m_columnWidth = value;

                    foreach ( TableColumn column in Columns )
                    {
                        column.Width = m_columnWidth;
                    }

                    UpdateTableSize();

                    PropertyAfterChange( "ColumnWidth" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the text font.
        /// </summary>
        /// <value>The text font.</value>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 10 )]
        [LDisplayName( "Property_Table_TextFont" )]
        [LDescription( "Description_Table_TextFont" )]
        [TypeConverter( typeof( Ralvatix.Tools.TypeConverters.LFontConverter ) )]
        public virtual Font TextFont
        {
            get
            {
                return m_textFont;
            }
            // Fonts are compared by reference, so an equal but distinct Font object still counts
            // as a change. This font is lent to any item whose own TextFont is null while that
            // item draws.
            set
            {
                VerifyEditable();
                if ( m_textFont == value )
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.Property_Table_TextFont, "TextFont", TextFont );

                try
                {
                    PropertyBeforeChange( "TextFont" );
                    m_textFont = value;
                    PropertyAfterChange( "TextFont" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [design mode].
        /// </summary>
        /// <value><c>true</c> if [design mode]; otherwise, <c>false</c>.</value>
        public override bool DesignMode
        {
            get
            {
                return base.DesignMode;
            }
            // Leaving design mode connects the data source binding and entering it disconnects it,
            // so data is read only at run time.
            set
            {
                base.DesignMode = value;
                UpdateDataSourceBinding( !value );
            }
        }

        // Подключить / отключить байндинг DataSource в режиме редактирования
        // Workaround, для корректной перезагрузки подключаемого объекта при Edit->Undo
        /// <summary>
        /// Updates DataSource binding.
        /// </summary>
        /// <param name="isRuntime">if set to <c>true</c> is runtime.</param>
        private void UpdateDataSourceBinding( bool isRuntime )
        {
            // The argument is found by the stored Guid. An unknown Guid, or an argument without a
            // binder, clears the cached data and does nothing else.
            Argument argument = ArgumentEngine.GetArgument( m_dataSource );

            ObjectBinder binder = argument == null ? null : argument.ObjectBinder;

            // Если привязки нет, то очищаем данные
            if ( binder == null )
            {
                m_dataSourceData = null;
                return;
            }

            // Если привязка есть, то подключаемся/отключаемся в зависимости от режима
            if ( isRuntime )
            {
                AdviseDataSourceBinder( binder );
            }
            else
            {
                UnadviseDataSourceBinding( binder );
            }
        }

        /// <summary>
        /// Binds with Data Source.
        /// </summary>
        /// <param name="binder">The binder.</param>
        private void AdviseDataSourceBinder( ObjectBinder binder )
        {
            try
            {
                // ConnectToBindManager can return null, and then nothing is read or advised.
                m_bindedValue = binder.ConnectToBindManager( this );
                if ( m_bindedValue != null )
                {
                    if ( m_showProgress )
                    {
                        CreateProgress();
                    }

                    // The first read runs on a thread-pool thread through the delegate's
                    // BeginInvoke, so the calling thread does not wait for the data.
                    new Action( ReadFromDataSource ).BeginInvoke( null, null );
                    // Advise comes after the read has been started, so a change notification can
                    // arrive while the first read is still running. A read that started before a
                    // newer change or an unbind does not assign the field.
                    m_bindedValue.Advise( this );
                }
            }
            catch ( Exception e )
            {
                // Binding failures are logged with the binder's saved hint path and not rethrown,
                // leaving the table without data.
                GraphicEngineLog.Trace.TraceData( TraceEventType.Error, 0/*EventID*/, string.Format( Strings.DataSourceBindingError, binder.Locator.SavedHintPath ), e );
            }
        }

        /// <summary>
        /// Unbinds from Data Source.
        /// </summary>
        /// <param name="binder">The binder.</param>
        private void UnadviseDataSourceBinding( ObjectBinder binder )
        {
            // DisposeProgress skips the progress objects that CreateProgress has not created.
            if ( m_showProgress )
            {
                DisposeProgress();
            }

            if ( m_bindedValue != null )
            {
                // Change notifications are stopped before the binder disconnects this table.
                m_bindedValue.Unadvise( this );
            }

            binder.DisconnectFromBindManager( this );

            // Bumping the version under the lock makes any read still in flight discard its
            // result, so the cleared data is not overwritten later.
            lock ( m_dataSourceSync )
            {
                m_dataSourceVersion++;
                m_bindedValue = null;
                m_dataSourceData = null;
            }
        }

        /// <summary>
        /// Creates the progress.
        /// </summary>
        private void CreateProgress()
        {
            // The host is built around this table, and the indicator takes the table's Name,
            // ProgressColor and ProgressOpacity. The manager takes ProgressDelay, and later
            // opacity and delay changes are pushed into these objects by their setters.
            m_progressHost = new TableAsyncReadDataSourceProgressHost( this );
            m_progress = new LinesOnCircleProgress( Name, ProgressColor, ProgressOpacity );
            m_progressManager = new OperationProgressManager( m_progressHost, m_progress ) { Delay = ProgressDelay };
        }

        /// <summary>
        /// Disposes the progress.
        /// </summary>
        private void DisposeProgress()
        {
            // Either object can be null when progress was never created.
            if ( m_progressManager != null )
            {
                m_progressManager.Dispose();
            }

            if ( m_progressHost != null )
            {
                m_progressHost.Dispose();
            }
        }

        /// <summary>
        /// Reads data or prepare.
        /// </summary>
        private void ReadFromDataSource()
        {
            // The version and bound value are read together under the lock, and the slow GetValue
            // call runs outside it. Example: a read snapshots version 5, UpdateDataSource stores
            // newer data as version 6, and when the read finishes it sees 6 and drops its older
            // table.
            int version;
            BoundValue boundValue;

            lock ( m_dataSourceSync )
            {
                version = m_dataSourceVersion;
                boundValue = m_bindedValue;
            }

            // There is nothing to read when the binding was removed before this thread started.
            if ( boundValue == null )
            {
                return;
            }

            if ( m_showProgress )
            {
                // ReadData and RecivedData bracket the read. The second call is in finally, so the
                // progress display ends even when GetValue throws.
                m_progressHost.ReadData();
            }

            try
            {
                // A value that is not a DataTable yields null, which is stored like any other
                // result.
                DataTable data = boundValue.GetValue().AsObject as DataTable;

                lock ( m_dataSourceSync )
                {
                    if ( version == m_dataSourceVersion )
                    {
                        m_dataSourceData = data;
                    }
                }
            }
            catch ( Exception e )
            {
                // Read errors are logged and leave the cached data unchanged.
                GraphicEngineLog.Trace.TraceData( TraceEventType.Error, 0/*EventID*/, e );
            }
            finally
            {
                if ( m_showProgress )
                {
                    m_progressHost.RecivedData();
                }
            }
        }

        /// <summary>
        /// Gets or sets the script name the Data Source.
        /// </summary>
        [Browsable( true )]
        [LCategory( "DataSource" )]
        [SortIndex( 1 )]
        [LDisplayName( "DataSourceArgument" )]
        [LDescription( "DataSource_description" )]
        [TypeConverter( typeof( NameForScriptTypeConverter ) )]
        public virtual string DataSource
        {
            get
            {
                Argument a = ArgumentEngine.GetArgument( m_dataSource );

                return ( a == null ) ? string.Empty : a.NameForScript;
            }
            // The script name is looked up in ArgumentEngine.Arguments, and a name with no
            // argument maps to Guid.Empty, which clears the source. The transaction records the
            // previous script name, not the Guid.
            set
            {
                Argument arg = (Argument)( (INamedItemCollection)ArgumentEngine.Arguments )[value];

                Guid guid = ( arg == null ) ? Guid.Empty : arg.Id;

                VerifyEditable();
                if ( m_dataSource == guid )
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.DataSource, "DataSource", DataSource );

                try
                {
                    PropertyBeforeChange( "DataSource" );
                    m_dataSource = guid;
                    PropertyAfterChange( "DataSource" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets the DataSource rows count.
        /// </summary>
        [Browsable( true )]
        [LCategory( "DataSource" )]
        [SortIndex( 2 )]
        [LDisplayName( "DataSourceRowsCount" )]
        [LDescription( "DataSourceRowsCount_description" )]
        public virtual int DataSourceRowsCount
        {
            // Reads the cached table and gives 0 when none is loaded or the binding was cleared.
            get
            {
                if ( m_dataSourceData == null )
                {
                    return 0;
                }

                return m_dataSourceData.Rows.Count;
            }
        }

        /// <summary>
        /// Gets or sets the DataSource record index.
        /// </summary>
        [Browsable( true )]
        [LCategory( "DataSource" )]
        [SortIndex( 3 )]
        [LDisplayName( "DataSourceRecordIndex" )]
        [LDescription( "DataSourceRecordIndex_description" )]
        public virtual int DataSourceRecordIndex
        {
            get
            {
                return m_dataSourceRecordIndex;
            }
            // This offset is added to every row index in GetObjectFromDataSource. No range check
            // is made here; rows out of range simply give null there.
            set
            {
                VerifyEditable();
                if ( m_dataSourceRecordIndex == value )
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.DataSourceRecordIndex, "DataSourceRecordIndex", DataSourceRecordIndex );

                try
                {
                    PropertyBeforeChange( "DataSourceRecordIndex" );
                    m_dataSourceRecordIndex = value;
                    PropertyAfterChange( "DataSourceRecordIndex" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show progress.
        /// </summary>
        [Browsable( true )]
        [LCategory( "DataSource" )]
        [SortIndex( 4 )]
        [LDisplayName( "ShowProgress" )]
        [LDescription( "ShowProgress_description" )]
        public bool ShowProgress
        {
            get
            {
                return m_showProgress;
            }
            // Outside design mode the value is ignored without error, and unlike the other setters
            // there is no VerifyEditable call. The flag takes effect at the next
            // AdviseDataSourceBinder.
            set
            {
                if ( m_showProgress == value || !DesignMode )
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.ShowProgress, "ShowProgress", ShowProgress );

                try
                {
                    PropertyBeforeChange( "ShowProgress" );
                    m_showProgress = value;
                    PropertyAfterChange( "ShowProgress" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the progress opacity.
        /// </summary>
        [LCategory("DataSource")]
        [SortIndex(5)]
        [LDisplayName( "ProgressOpacity" )]
        [LDescription( "ProgressOpacity_description" )]
        public int ProgressOpacity
        {
            get
            {
                return m_progressOpacity;
            }
            // An equal value returns before the bounds check. Any other value must lie between 0
            // and 100, and an existing indicator gets the new opacity.
            set
            {
                if (  m_progressOpacity == value  )
                {
                    return;
                }

                Constraints.CheckBounds(value, 0, 100, "value");

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.ProgressOpacity, "ProgressOpacity", ProgressOpacity );

                try
                {
                    PropertyBeforeChange( "ProgressOpacity" );
                    m_progressOpacity = value;
                    PropertyAfterChange( "ProgressOpacity" );

                    if ( m_progress != null )
                    {
                        m_progress.Opacity = m_progressOpacity;
                    }
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the progress color.
        /// </summary>
        [LCategory("DataSource")]
        [SortIndex(6)]
        [LDisplayName( "ProgressColor" )]
        [LDescription( "ProgressColor_description" )]
        public Color ProgressColor
        {
            get
            {
                return m_progressColor;
            }
            // The colour is read when CreateProgress builds the indicator.
            set
            {
                if ( m_progressColor == value )
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.ProgressColor, "ProgressColor", ProgressColor );

                try
                {
                    PropertyBeforeChange( "ProgressColor" );
                    m_progressColor = value;
                    PropertyAfterChange( "ProgressColor" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the progress delay.
        /// </summary>
        [LCategory("DataSource")]
        [SortIndex(7)]
        [LDisplayName( "ProgressDelay" )]
        [LDescription( "ProgressDelay_description" )]
        public int ProgressDelay
        {
            get
            {
                return m_progressDelay;
            }
            // The delay must lie between 1 and 100000. When a progress manager exists, the new
            // delay is pushed into it.
            set
            {
                if ( m_progressDelay == value )
                {
                    return;
                }

                Constraints.CheckBounds(value, 1, 100000, "value");

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.ProgressDelay, "ProgressDelay", ProgressDelay );

                try
                {
                    PropertyBeforeChange( "ProgressDelay" );
                    m_progressDelay = value;
                    PropertyAfterChange( "ProgressDelay" );

                    if ( m_progressManager != null )
                    {
                        m_progressManager.Delay = m_progressDelay;
                    }
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the selected row number.
        /// </summary>
        /// <value>The selected row number.</value>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 20 )]
        [LDisplayName( "Property_Table_SelectedRowNumber" )]
        [LDescription( "Description_Table_SelectedRowNumber" )]
        public virtual int SelectedRowNumber
        {
            get
            {
                return m_selectedRowNumber;
            }
            // Any int is accepted, and GetCellValue gives null for a row outside Rows. Mouse
            // clicks set this through RaiseMouseLeftButtonDown.
            set
            {
                VerifyEditable();
                if ( m_selectedRowNumber == value )
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.Property_Table_SelectedRowNumber, "SelectedRowNumber", SelectedRowNumber );

                try
                {
                    PropertyBeforeChange( "SelectedRowNumber" );
                    m_selectedRowNumber = value;
                    PropertyAfterChange( "SelectedRowNumber" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the selected column number.
        /// </summary>
        /// <value>The selected column number.</value>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 21 )]
        [LDisplayName( "Property_Table_SelectedColumnNumber" )]
        [LDescription( "Description_Table_SelectedColumnNumber" )]
        public virtual int SelectedColumnNumber
        {
            get
            {
                return m_selectedColumnNumber;
            }
            // Both serializers write SelectedRowNumber but not this column index.
            set
            {
                VerifyEditable();
                if ( m_selectedColumnNumber == value )
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.Property_Table_SelectedColumnNumber, "SelectedColumnNumber", SelectedColumnNumber );

                try
                {
                    PropertyBeforeChange( "SelectedColumnNumber" );
                    m_selectedColumnNumber = value;
                    PropertyAfterChange( "SelectedColumnNumber" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets the selected cell value.
        /// </summary>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 22 )]
        [LDisplayName( "Property_Table_SelectedValue" )]
        [LDescription( "Description_Table_SelectedValue" )]
        public virtual object SelectedValue
        {
            get
            {
                // Cell text wins, and an empty cell falls back to the data source value, as
                // GetCellValue decides.
                return GetCellValue(m_selectedRowNumber, m_selectedColumnNumber);
            }
        }

        /// <summary>
        /// Gets or sets the color for highlighting cells.
        /// </summary>
        /// <value>The Color for highlighting cells.</value>
        [Browsable( true )]
        [LCategory( "Table" )]
        [SortIndex( 23 )]
        [LDisplayName( "Property_Table_HighlightColor" )]
        [LDescription( "Description_Table_HighlightColor" )]
        public virtual Color HighlightColor
        {
            get
            {
                return m_highlightColor;
            }
            // Written by both serializers together with HighlightBackColor, and transparent when a
            // stream carries neither.
            set
            {
                VerifyEditable();
                if ( m_highlightColor == value )
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction( Strings.Property_Table_HighlightColor, "HighlightColor", HighlightColor );

                try
                {
                    PropertyBeforeChange( "HighlightColor" );
                    m_highlightColor = value;
                    PropertyAfterChange( "HighlightColor" );
                }
                catch
                {
                    RollbackTransaction( transaction );
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Gets or sets the color of the background highlighting cells.
        /// </summary>
        /// <value>The color of the background highlighting cells.</value>
        [Browsable(true)]
        [LCategory("Table")]
        [SortIndex(24)]
        [LDisplayName("Property_Table_HighlightBackColor")]
        [LDescription("Description_Table_HighlightBackColor")]
        public virtual Color HighlightBackColor
        {
            get
            {
                return m_highlightBackColor;
            }
            set
            {
                VerifyEditable();
                if (m_highlightBackColor == value)
                {
                    return;
                }

                OnPrimitiveChanging();

                object transaction = BeginTransaction(Strings.Property_Table_HighlightBackColor, "HighlightBackColor", HighlightBackColor);

                try
                {
                    PropertyBeforeChange("HighlightBackColor");
                    m_highlightBackColor = value;
                    PropertyAfterChange("HighlightBackColor");
                }
                catch
                {
                    RollbackTransaction(transaction);
                    throw;
                }
                finally
                {
                    OnPrimitiveChanged();
                }

                CommitTransaction(transaction);
            }
        }

        /// <summary>
        /// Gets or sets the headers.
        /// </summary>
        /// <value>The headers.</value>
        [Browsable( true )]
        [LCategory( "Table_Format" )]
        [SortIndex( 2 )]
        [LDisplayName( "Property_Table_Headers" )]
        [LDescription( "Description_Table_Headers" )]
        [Editor( typeof( TableHeaderCollectionEditor ), typeof( UITypeEditor ) )]
        [Transform( false )]
        [RefreshProperties( RefreshProperties.All )]
        public virtual TableItemCollection Headers
        {
            get
            {
                return m_headers;
            }
            set
            {
                if ( value == null )
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// Gets or sets the columns.
        /// </summary>
        /// <value>The columns.</value>
        [Browsable( true )]
        [LCategory( "Table_Format" )]
        [SortIndex( 3 )]
        [LDisplayName( "Property_Table_Columns" )]
        [LDescription( "Description_Table_Columns" )]
        [Editor( typeof( TableColumnCollectionEditor ), typeof( UITypeEditor ) )]
        [Transform( false )]
        [RefreshProperties( RefreshProperties.All )]
        public virtual TableItemCollection Columns
        {
            get
            {
                return m_columns;
            }
            set
            {
                if ( value == null )
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// Gets or sets the column headers.
        /// </summary>
        /// <value>The column headers.</value>
        [Browsable( true )]
        [LCategory( "Table_Format" )]
        [SortIndex( 4 )]
        [LDisplayName( "Property_Table_ColumnHeaders" )]
        [LDescription( "Description_Table_ColumnHeaders" )]
        [Editor( typeof( TableColumnHeaderCollectionEditor ), typeof( UITypeEditor ) )]
        [Transform( false )]
        [RefreshProperties( RefreshProperties.All )]
        public virtual TableItemCollection ColumnHeaders
        {
            get
            {
                return m_columnHeaders;
            }
            set
            {
                if ( value == null )
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// Gets or sets the rows.
        /// </summary>
        /// <value>The rows.</value>
        [Browsable( true )]
        [LCategory( "Table_Format" )]
        [SortIndex( 5 )]
        [LDisplayName( "Property_Table_Rows" )]
        [LDescription( "Description_Table_Rows" )]
        [Editor( typeof( TableRowCollectionEditor ), typeof( UITypeEditor ) )]
        [Transform( false )]
        [RefreshProperties( RefreshProperties.All )]
        public virtual TableItemCollection Rows
        {
            get
            {
                return m_rows;
            }
            set
            {
                if ( value == null )
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// Gets or sets the row headers.
        /// </summary>
        /// <value>The row headers.</value>
        [Browsable( true )]
        [LCategory( "Table_Format" )]
        [SortIndex( 6 )]
        [LDisplayName( "Property_Table_RowsHeaders" )]
        [LDescription( "Description_Table_RowsHeaders" )]
        [Editor( typeof( TableRowHeaderCollectionEditor ), typeof( UITypeEditor ) )]
        [Transform( false )]
        [RefreshProperties( RefreshProperties.All )]
        public virtual TableItemCollection RowHeaders
        {
            get
            {
                return m_rowHeaders;
            }
            set
            {
                if ( value == null )
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// Gets or sets the footers.
        /// </summary>
        /// <value>The footers.</value>
        [Browsable( true )]
        [LCategory( "Table_Format" )]
        [SortIndex( 8 )]
        [LDisplayName( "Property_Table_Footers" )]
        [LDescription( "Description_Table_Footers" )]
        [Editor( typeof( TableFooterCollectionEditor ), typeof( UITypeEditor ) )]
        [Transform( false )]
        [RefreshProperties( RefreshProperties.All )]
        public virtual TableItemCollection Footers
        {
            get
            {
                return m_footers;
            }
            set
            {
                if ( value == null )
                {
                    throw new ArgumentNullException("value");
                }
            }
        }

        /// <summary>
        /// Gets or sets the cells editing wrapper.
        /// </summary>
        [Browsable( true )]
        [LCategory( "Table_Format" )]
        [SortIndex( 9 )]
        [LDisplayName( "Property_Table_Cells" )]
        [LDescription( "Description_Table_Cells" )]
        [Editor( typeof( TableCellsEditor ), typeof( UITypeEditor ) )]
        [Transform( false )]
        [RefreshProperties( RefreshProperties.All )]
        public TableCellsEditingWrapper Cells
        {
            // A new wrapper is built on every read. Assigning a wrapper back calls its Commit, and
            // null is ignored.
            get
            {
                return new TableCellsEditingWrapper( this );
            }
            set
            {
                if ( value != null )
                {
                    value.Commit();
                }
            }
        }
        #endregion Properties

        #region Undo

        /// <summary>
        /// Gets or sets a value indicating whether [undo enabled].
        /// </summary>
        /// <value><c>true</c> if [undo enabled]; otherwise, <c>false</c>.</value>
        [Browsable( false )]
        public virtual bool UndoEnabled
        {
            get
            {
                return m_undoEnabled;
            }
            set
            {
                // A plain flag with no side effects. Code that turns it off keeps the old value
                // and restores it afterwards, as OnDraw and EndTableLayoutEdit do.
                m_undoEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the table state strategy.
        /// </summary>
        /// <value>The table state strategy.</value>
        [Browsable(false)]
        public virtual TableStateStrategy TableStateStrategy
        {
            get
            {
                return m_tableStateStrategy;
            }
            set
            {
                // Replacing the strategy affects only later collection events, and
                // OnDeserialization overwrites it with a new instance.
                m_tableStateStrategy = value;
            }
        }

        /// <summary>
        /// Gets or sets the change size strategy.
        /// </summary>
        /// <value>The change size strategy.</value>
        [Browsable(false)]
        public virtual ChangeSizeStrategy ChangeSizeStrategy
        {
            get
            {
                return m_changeSizeStrategy;
            }
            set
            {
                m_changeSizeStrategy = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Occurs when [draw].
        /// </summary>
        internal event EventHandler<PaintEventArgs> Draw;

        /// <summary>
        /// Changes the bounds.
        /// </summary>
        /// <param name="tableItem">The table item.</param>
        /// <param name="prevBounds">The prev bounds.</param>
        public virtual void ChangeBounds(TableItem tableItem, TableBounds prevBounds)
        {
            // With no undo policy both branches run. With an inactive policy the change goes to
            // the bounds strategy but no Update follows, and while the policy is active only
            // Update runs.
            if (UndoPolicy == null || !UndoPolicy.IsActive)
            {
                _boundsStateStrategy.Change(tableItem, prevBounds);
            }

            if (UndoPolicy == null || UndoPolicy.IsActive)
            {
                Update();
            }
        }

        /// <summary>
        /// Gets the state of the table bounds.
        /// </summary>
        /// <param name="tableItem">The table item.</param>
        /// <returns>TableBoundsState.</returns>
        public virtual TableBoundsState GetTableBoundsState(TableItem tableItem)
        {
            return _boundsStateStrategy.GetState(tableItem);
        }

        /// <summary>
        /// Maps a table row and column to a DataTable value. A non-negative row gives the cell
        /// value and a negative row gives the source column's name. Null comes back for anything
        /// out of range, or when no data is loaded.
        /// </summary>
        public object GetObjectFromDataSource(int rowIndex, int columnIndex)
        {
            if (m_dataSourceData != null)
            {
                int columnsCount = Columns.Count;

                #region Get columnIndex by column name
                // A table column with a ColumnName is matched to the source column of that name;
                // if none has it, columnIndex becomes -1 and the result is null. Columns without a
                // name, or indices past Columns, are used by position.
                TableColumn column = (columnIndex >= 0 && columnsCount > columnIndex) ? Columns[columnIndex] as TableColumn : null;
                if (column != null)
                {
                    string columnName = column.ColumnName;
                    if (!String.IsNullOrEmpty(columnName))
                    {
                        columnIndex = -1;
                        for (int i = 0; i < m_dataSourceData.Columns.Count; i++)
                        {
                            if (m_dataSourceData.Columns[i].ColumnName == columnName)
                            {
                                columnIndex = i;
                                break;
                            }
                        }
                    }
                }
                #endregion
                
                if (rowIndex >= 0)
                {
                    // The record index shifts the window into the source, so row 2 with
                    // DataSourceRecordIndex 10 reads source row 12.
                    rowIndex += DataSourceRecordIndex;

                    // Add row data
                    if (columnIndex >= 0 && rowIndex >= 0 && m_dataSourceData.Rows.Count > rowIndex && m_dataSourceData.Rows[rowIndex].ItemArray.Length > columnIndex)
                    {
                        // Transform DateTime value to local time
                        if (m_dataSourceData.Rows[rowIndex][columnIndex] is DateTime)
                        {
                            // DateTime values of kind Utc or Unspecified are returned converted to
                            // local time, and Local values are returned unchanged.
                            if (((DateTime)m_dataSourceData.Rows[rowIndex][columnIndex]).Kind == DateTimeKind.Utc || ((DateTime)m_dataSourceData.Rows[rowIndex][columnIndex]).Kind == DateTimeKind.Unspecified)
                            {
                                return ((DateTime)m_dataSourceData.Rows[rowIndex][columnIndex]).ToLocalTime();
                            }
                        }

                        return m_dataSourceData.Rows[rowIndex][columnIndex];
                    }
                }
                else
                {
                    // A negative row index reads the header row, returning the source column's
                    // name.
                    if (columnIndex >= 0 && m_dataSourceData.Columns.Count > columnIndex)
                    {
                        return m_dataSourceData.Columns[columnIndex].ColumnName;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Called when [attribute changed].
        /// </summary>
        /// <param name="boundValue">The bound value.</param>
        public void OnAttributeChanged( BoundValue boundValue )
        {
            // Change notifications can come from another thread. When the host reports
            // InvokeRequired, the update is run through the host's Invoke and this call returns.
            if (Mnemoscheme.Host.InvokeRequired)
            {
                Mnemoscheme.Host.Invoke(new SimpleAction(() =>
                {
                    UpdateDataSource(boundValue);
                }));

                return;
            }

            UpdateDataSource(boundValue);
        }

        /// <summary>
        /// Updates the data source.
        /// </summary>
        /// <param name="boundValue">The bound value.</param>
        private void UpdateDataSource(BoundValue boundValue)
        {
            // The new value is read before the lock. The version bump makes any older background
            // read still running discard its result instead of overwriting this one.
            DataTable data = boundValue.GetValue().AsObject as DataTable;
            lock ( m_dataSourceSync )
            {
                m_dataSourceVersion++;
                m_dataSourceData = data;
            }
            Update();
        }

        #endregion Events

        #region Drawing

        /// <summary>
        /// Called when [draw].
        /// </summary>
        /// <param name="g">Graphics used to paint. The Graphics contains additional view and clip information.</param>
        /// <param name="rg">The region.</param>
        protected override void OnDraw( Graphics g, Region rg )
        {
            // With a negative width or height the origin is moved by that amount, so the table is
            // drawn from its top-left corner using Math.Abs sizes. For example, Width -100 moves
            // the origin 100 units left.
            if ( Width < 0 )
            {
                g.TranslateTransform( Width, 0f );
            }

            if ( Height < 0 )
            {
                g.TranslateTransform( 0f, Height );
            }

            // Fill
            using ( Brush brsFill = new SolidBrush( FillColor ) )
            {
                g.FillRectangle( brsFill, 0f, 0f, Math.Abs( Width ), Math.Abs( Height ) );
            }

            float dx = 0f;  // row header offset
            float dy = 0f;  // column header offset
            float dh = 0f;  // headers offset

            // State gs covers the one-unit shift and all section drawing, so the Draw event and
            // the outer border use the unshifted origin.
            GraphicsState gs = g.Save();

            // Offset for external border Pen width
            g.TranslateTransform( 1f, 0f );

            // The pens are kept in fields only so DrawBounds can reach them, and they are disposed
            // when this block ends. With a grid line width of 1 the thick pen is 3 units wide.
            using ( m_thinPen = new Pen( m_gridLineColor, m_gridLineWidth ) )
            using ( m_thickPen = new Pen( m_gridLineColor, m_gridLineWidth * 2f + 1f ) )
            {

                GraphicsState gs2;

                #region Draw headers
                
                gs2 = g.Save();

                for ( int i = 0; i < Headers.Count; i++ )
                {
                    TableHeader header = (TableHeader) Headers[i];

                    // An item without its own font borrows the table font for the draw call. Undo
                    // is off during the borrow, so setting and clearing TextFont records nothing.
                    if ( header.TextFont == null )
                    {
                        bool save = UndoEnabled;
                        UndoEnabled = false;

                        header.TextFont = TextFont;
                        header.Draw( g );
                        header.TextFont = null;

                        UndoEnabled = save;
                    }
                    else
                    {
                        header.Draw( g );
                    }

                    // Draw borders
                    if ( i > 0 )
                    {
                        // A top border separates each header from the one above; the first
                        // header's top edge is the table border.
                        DrawBounds( g, header.Bounds.Top, 0f, 0f, header.Width - 1f, 0f );
                    }

                    // dh collects the header band height, and every later section starts below it.
                    dh += header.Height;

                    g.TranslateTransform( 0, header.Height );
                }

                g.Restore( gs2 );

                #endregion

                #region Draw column headers

                gs2 = g.Save();

                // Column headers start below the headers.
                g.TranslateTransform( 0, dh );

                for ( int i = 0; i < ColumnHeaders.Count; i++ )
                {
                    TableColumnHeader columnHeader = (TableColumnHeader) ColumnHeaders[i];

                    if ( columnHeader.TextFont == null )
                    {
                        bool save = UndoEnabled;
                        UndoEnabled = false;

                        columnHeader.TextFont = TextFont;
                        columnHeader.Draw( g );
                        columnHeader.TextFont = null;

                        UndoEnabled = save;
                    }
                    else
                    {
                        columnHeader.Draw( g );
                    }

                    // Draw borders
                    if ( columnHeader.HeaderWidth > 0f )
                    {
                        // HeaderWidth is the part of a column header above the row headers. It
                        // gets a top border unless it is in the topmost band, and a right border
                        // when cells follow it.
                        if ( i > 0 || Headers.Count > 0 )
                        {
                            DrawBounds( g, columnHeader.Bounds.Top, 0f, 0f, columnHeader.HeaderWidth - 1f, 0f );
                        }

                        if ( columnHeader.Cells.Count > 0 )
                        {
                            DrawBounds( g, columnHeader.Bounds.Right, columnHeader.HeaderWidth - 1f, 0f, columnHeader.HeaderWidth - 1f, columnHeader.Height - 1f );
                        }
                    }

                    // Cells start after the HeaderWidth part, so they line up with the columns
                    // below.
                    float dx2 = columnHeader.HeaderWidth;

                    for ( int j = 0; j < columnHeader.Cells.Count; j++ )
                    {
                        TableCell cell = (TableCell) columnHeader.Cells[j];

                        // Draw borders
                        if ( i > 0 || Headers.Count > 0 )
                        {
                            DrawBounds( g, cell.Bounds.Top, dx2, 0f, dx2 + cell.Width - 1f, 0f );
                        }

                        // Grid border
                        if ( i == ColumnHeaders.Count - 1 && Rows.Count == 0 && RowHeaders.Count == 0 && Footers.Count > 0 )
                        {
                            // With no rows and no row headers but at least one footer, the last
                            // column header band draws the bottom edge of its cells.
                            DrawBounds( g, cell.Bounds.Bottom, dx2, cell.Height - 1, dx2 + cell.Width - 1f, cell.Height - 1f );
                        }

                        dx2 += cell.Width;

                        if ( j < columnHeader.Cells.Count - 1 )
                        {
                            // A right border is drawn between cells but not after the last one,
                            // where the table border lies.
                            DrawBounds( g, cell.Bounds.Right, dx2 - 1f, 0f, dx2 - 1f, cell.Height - 1f );
                        }
                    }

                    // dy collects the column header heights. Rows add theirs later, and footers
                    // start below the total.
                    dy += ColumnHeaders[i].Height;

                    g.TranslateTransform( 0, ColumnHeaders[i].Height );
                }

                g.Restore( gs2 );

                #endregion

                #region Draw row headers

                gs2 = g.Save();

                // dx is still 0 here, so row headers start at the left edge below the headers and
                // column headers. Each row header is a vertical strip whose cells stack downward.
                g.TranslateTransform( dx, dh + dy );

                for ( int i = 0; i < RowHeaders.Count; i++ )
                {
                    TableRowHeader rowHeader = (TableRowHeader) RowHeaders[i];

                    if ( rowHeader.TextFont == null )
                    {
                        bool save = UndoEnabled;
                        UndoEnabled = false;

                        rowHeader.TextFont = TextFont;
                        rowHeader.Draw( g );
                        rowHeader.TextFont = null;

                        UndoEnabled = save;
                    }
                    else
                    {
                        rowHeader.Draw( g );
                    }

                    float dy2 = 0f;

                    for ( int j = 0; j < rowHeader.Cells.Count; j++ )
                    {
                        TableCell cell = (TableCell) rowHeader.Cells[j];

                        // Draw borders
                        if ( j > 0 || ColumnHeaders.Count > 0 || Headers.Count > 0 )
                        {
                            // A row-header cell gets its top edge except the first one at the very
                            // top of the table.
                            DrawBounds( g, cell.Bounds.Top, 0f, dy2, cell.Width - 1f, dy2 );
                        }

                        if ( i < RowHeaders.Count - 1 || Columns.Count > 0 )
                        {
                            // The right edge is drawn when another row header or any column
                            // follows.
                            DrawBounds( g, cell.Bounds.Right, cell.Width - 1f, dy2, cell.Width - 1f, dy2 + cell.Height - 1f );
                        }

                        // Grid border
                        if ( j == rowHeader.Cells.Count - 1 && Footers.Count > 0 )
                        {
                            // The last cell of each row header draws its bottom edge when footers
                            // follow.
                            DrawBounds( g, cell.Bounds.Bottom, 0f, dy2 + cell.Height - 1f, cell.Width - 1f, dy2 + cell.Height - 1f );
                        }

                        dy2 += cell.Height;
                    }

                    g.TranslateTransform( rowHeader.Width, 0 );

                    // dx collects the row header widths, and rows start to the right of them.
                    dx += rowHeader.Width;
                }

                g.Restore( gs2 );

                #endregion

                #region Draw rows

                gs2 = g.Save();

                // Rows start right of the row headers and below the headers and column headers.
                g.TranslateTransform( dx, dh + dy );

                for ( int i = 0; i < Rows.Count; i++ )
                {
                    TableRow row = (TableRow) Rows[i];

                    if ( row.TextFont == null )
                    {
                        bool save = UndoEnabled;
                        UndoEnabled = false;
                        row.TextFont = TextFont;
                        row.Draw( g );
                        row.TextFont = null;
                        UndoEnabled = save;
                    }
                    else
                    {
                        row.Draw( g );
                    }

                    float dx2 = 0f;

                    for ( int j = 0; j < row.Cells.Count; j++ )
                    {
                        TableCell cell = (TableCell) row.Cells[j];

                        // Draw borders
                        if ( i > 0 || ColumnHeaders.Count > 0 || Headers.Count > 0 )
                        {
                            DrawBounds( g, cell.Bounds.Top, dx2, 0f, dx2 + cell.Width - 1f, 0f );
                        }

                        // Draw Grid border
                        if ( i == Rows.Count - 1 && Footers.Count > 0 )
                        {
                            // The last row draws the bottom edges of its cells when footers
                            // follow.
                            DrawBounds( g, cell.Bounds.Bottom, dx2, cell.Height - 1, dx2 + cell.Width - 1f, cell.Height - 1f );
                        }

                        dx2 += cell.Width;

                        if ( j < row.Cells.Count - 1 )
                        {
                            DrawBounds( g, cell.Bounds.Right, dx2 - 1f, 0f, dx2 - 1f, cell.Height - 1f );
                        }

                    }

                    // Each row moves the origin down by its height, so dy ends as the column
                    // header heights plus the row heights.
                    g.TranslateTransform( 0, row.Height );

                    dy += row.Height;
                }

                g.Restore( gs2 );

                #endregion

                #region Draw footers

                gs2 = g.Save();

                // Footers span from the left edge and start below everything above them.
                g.TranslateTransform( 0, dh + dy );

                for ( int i = 0; i < Footers.Count; i++ )
                {
                    TableFooter footer = (TableFooter) Footers[i];

                    if ( footer.TextFont == null )
                    {
                        bool save = UndoEnabled;
                        UndoEnabled = false;

                        footer.TextFont = TextFont;
                        footer.Draw( g );
                        footer.TextFont = null;

                        UndoEnabled = save;
                    }
                    else
                    {
                        footer.Draw( g );
                    }

                    // The && binds tighter than ||, so every footer after the first gets a top
                    // border. The first footer gets one only when rows, row headers and column
                    // headers are all empty but headers exist.
                    if ( i > 0 || Rows.Count == 0 && RowHeaders.Count == 0 && ColumnHeaders.Count == 0 && Headers.Count > 0 )
                    {
                        DrawBounds( g, footer.Bounds.Top, 0f, 0f, footer.Width - 1f, 0f );
                    }

                    g.TranslateTransform( 0, footer.Height );
                }

                g.Restore( gs2 );

                #endregion Draw footers

            }

            // Restore
            g.Restore( gs );

            // The handler list is copied before the null check. Handlers get the graphics after
            // the one-unit shift is undone, with a rectangle built from Location and Size
            // truncated to int.
            var temp = Draw;

            if ( temp != null )
            {
                temp( this, new PaintEventArgs( g, new System.Drawing.Rectangle( new Point( ( int) Location.X, ( int) Location.Y ), new Size( ( int) Size.Width, (int) Size.Height ) ) ) );
            }

            // Border
            using ( Pen pnBorder = new Pen( m_borderColor, m_borderWidth ) )
            {
                // The outer border is drawn last, over the cells and anything the Draw handlers
                // painted, with its own pen built from BorderColor and BorderWidth.
                g.DrawRectangle( pnBorder, 0f, 0f, Math.Abs( Width ), Math.Abs( Height ) );
            }
        }

        /// <summary>
        /// Draws the bounds.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="bounds">The bounds.</param>
        /// <param name="x1">The x1.</param>
        /// <param name="y1">The y1.</param>
        /// <param name="x2">The x2.</param>
        /// <param name="y2">The y2.</param>
        private void DrawBounds( Graphics g, TableBoundStyle bounds, float x1, float y1, float x2, float y2 )
        {
            // Thin and Thick select the matching pen. Any other style draws nothing, and so does a
            // call made outside OnDraw, while the pens are null.
            if ( bounds == TableBoundStyle.Thin && m_thinPen != null )
            {
                g.DrawLine( m_thinPen, x1, y1, x2, y2 );
            }
            else if ( bounds == TableBoundStyle.Thick && m_thickPen != null )
            {
                g.DrawLine( m_thickPen, x1, y1, x2, y2 );
            }
        }

        #endregion Drawing

        #region Hit Tests

        /// <summary>
        /// Performs test on given point.
        /// </summary>
        /// <param name="ptLocal">The local point.</param>
        /// <returns>The hit test info.</returns>
        protected override HitTestInfo HitTest( PointF ptLocal )
        {
            // The rectangle is normalized, so a table with negative width or height is still hit
            // inside its drawn area. A hit always reports the table itself, never a cell.
            RectangleF rect = new RectangleF(0f, 0f, Width, Height);
            rect = Helpers.NormalizeRect(rect);
            
            if ( rect.Contains( ptLocal ) )
            {
                return new HitTestInfo( this, PrimitiveElements.Self, Defines.InvalidHandleId, false );
            }
            else
            {
                return new HitTestInfo( null, PrimitiveElements.None, Defines.InvalidHandleId, false );
            }
        }

        /// <summary>
        /// Creates the manipulator.
        /// </summary>
        /// <returns>The manipulator.</returns>
        protected override Manipulator CreateManipulator()
        {
            return new TableManipulator( this );
        }
        #endregion Hit Tests

        #region ToString, etc

        #region Utils

        /// <summary>
        /// Converts to string.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Returns the localized table caption, which Initialize also uses as the starting
            // name.
            return Strings.Table;
        }

        /// <summary>
        /// Gets the height offset for cursor.
        /// </summary>
        /// <returns>The height offset.</returns>
        private float GetHeightOffset()
        {
            // Total height of the headers and column headers, which is where the first row starts
            // in table coordinates.
            return Headers.Cast<TableItem>().Sum(_header => _header.Height)
                + ColumnHeaders.Cast<TableItem>().Sum(_header => _header.Height);
        }

        /// <summary>
        /// Gets the width offset for cursor.
        /// </summary>
        /// <returns>The width offset.</returns>
        private float GetWidthOffset()
        {
            // Total width of the row headers, which is where the first column starts.
            return RowHeaders.Cast<TableItem>().Sum(_header => _header.Width);
        }

        /// <summary>
        /// Gets the index of the column.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <returns>Index column.</returns>
        private int GetColumnIndex( float x )
        {
           // Walks the columns adding up widths, and a boundary point belongs to the column on its
           // left. Example with row headers 30 wide and columns 40 and 40: x 20 gives -1, x 70
           // gives 0, x 71 gives 1 and x 111 gives -1.
           float offset = GetWidthOffset();
           if ( x < offset )
           {
               return -1;
           }

           float sum = offset;
           int i = 0;
           foreach ( TableColumn column in Columns )
           {
               sum += column.Width;
               if ( x <= sum )
               {
                   return i;
               }

               ++i;
           }

           return -1;
        }

        /// <summary>
        /// Gets the index of the row.
        /// </summary>
        /// <param name="y">The y.</param>
        /// <returns>Index of row.</returns>
        private int GetRowIndex( float y )
        {
            // The same walk as GetColumnIndex over row heights. Points in the headers, the column
            // headers or below the last row give -1.
            float offset = GetHeightOffset();

            if ( y < offset )
            {
                return -1;
            }

            float sum = offset;
            int i = 0;

            foreach ( TableRow row in Rows )
            {
                sum += row.Height;

                if ( y <= sum )
                {
                    return i;
                }

                ++i;
            }

            return -1;
        }

        /// <summary>
        /// Raises the mouse left button down.
        /// </summary>
        /// <param name="ptHost">The pt host.</param>
        public override void RaiseMouseLeftButtonDown( PointF ptHost )
        {
            // A click selects a cell when the table is visible and the scheme is not both
            // read-only and in design mode. That is exactly the case in which VerifyEditable would
            // throw in the setters below.
            if ( Visible != VisibleParam.None )
            {
                if ( !Mnemoscheme.IsReadOnly || !Mnemoscheme.DesignMode )
                {
                    PointF ptLocal = Parent.HostToLocal( ptHost, true );

                    // Row and column are found from the local point offset by m_fY and m_fX. The
                    // selection changes only when both indices land inside the grid.
                    int rowIndex = GetRowIndex( ptLocal.Y - m_fY );
                    int columnIndex = GetColumnIndex( ptLocal.X - m_fX );

                    if ( rowIndex != -1 && columnIndex != -1 )
                    {
                        SelectedRowNumber = rowIndex;
                        SelectedColumnNumber = columnIndex;
                    }
                }
            }
            // The base handler runs on every click, whether or not a cell was selected.
            base.RaiseMouseLeftButtonDown( ptHost );
        }

        #endregion Utils

        #region Collection routines

        /// <summary>
        /// Event raised after item(s) has/have been inserted into collection.
        /// </summary>
        /// <param name="sender">Collection which triggered the event.</param>
        /// <param name="args">Event parameters.</param>
        public void Collection_Insert( object sender, TableItemCollection.CollectionEventArgs args )
        {
            // While an undo policy is active the item keeps its name and the strategy is not
            // called. In every case the item joins the child list.
            Primitive prim = args.Item;

            if ( UndoPolicy == null || !UndoPolicy.IsActive )
            {
                // The name is made unique with respect to a PrimitiveCollection built over the
                // sender's inner list.
                prim.Name = Helpers.GetUniquePrimitiveNameInCollection( prim, new PrimitiveCollection( this, ( (TableItemCollection)sender ).InnerList ) );
            }

            InsertPrimitive( prim );

            if ( UndoPolicy == null || !UndoPolicy.IsActive )
            {
                // The state strategy receives the sender collection, the index and the item after
                // the child list is updated.
                m_tableStateStrategy.Insert( this, ( TableItemCollection ) sender, args.Index, args.Item );
            }
        }

        /// <summary>
        /// Event raised after item(s) has been removed from collection.
        /// </summary>
        /// <param name="sender">Collection which triggered the event.</param>
        /// <param name="args">Event parameters.</param>
        public void Collection_Remove( object sender, TableItemCollection.CollectionEventArgs args )
        {
            Primitive prim = args.Item;

            // The item leaves the child list even during undo replay; only the strategy call is
            // skipped.
            RemovePrimitive( prim );

            if ( UndoPolicy == null || !UndoPolicy.IsActive )
            {
                m_tableStateStrategy.Remove( this, ( TableItemCollection ) sender, args.Index, args.Item );
            }
        }

        /// <summary>
        /// Event raised after item(s) has been moved up in collection.
        /// </summary>
        /// <param name="sender">Collection which triggered the event.</param>
        /// <param name="args">Event parameters.</param>
        public void Collection_MoveUp( object sender, TableItemCollection.CollectionEventArgs args )
        {
            // Moves do not touch the child list. Only the strategy is told, and not while an undo
            // policy is active.
            if ( UndoPolicy == null || !UndoPolicy.IsActive )
            {
                m_tableStateStrategy.MoveUp( this, ( TableItemCollection ) sender, args.Index, args.Item );
            }
        }

        /// <summary>
        /// Event raised after item(s) has been moved down in collection.
        /// </summary>
        /// <param name="sender">Collection which triggered the event.</param>
        /// <param name="args">Event parameters.</param>
        public void Collection_MoveDown( object sender, TableItemCollection.CollectionEventArgs args )
        {
            if ( UndoPolicy == null || !UndoPolicy.IsActive )
            {
                m_tableStateStrategy.MoveDown( this, ( TableItemCollection ) sender, args.Index, args.Item );
            }
        }

        #region Undo routines

        /// <summary>
        /// Occurs when table cell collection wrap starts.
        /// </summary>
        /// <param name="actionName">Name of action.</param>
        /// <param name="c">Cell collection.</param>
        public virtual void BeginCollectionEdit( string actionName, TableItemCollection c )
        {
            // Opens a transaction sequence when undo is possible and keeps its handle in m_undoID
            // for CommitCollectionEdit or RollbackCollectionEdit. Every Begin must be followed by
            // exactly one of those, which also pairs OnPrimitiveChanging with OnPrimitiveChanged.
            OnPrimitiveChanging();

            if ( UndoEnabled && CanUndo() )
            {
                m_undoID = UndoPolicy.BeginTransactionSequence( actionName );
            }
            else
            {
                m_undoID = null;
            }

            // The BeginEdit marker is recorded inside the sequence just opened.
            BeginTableLayoutEdit();
        }

        /// <summary>
        /// Occurs when table cell collection wrap commit requested.
        /// </summary>
        /// <param name="c">Cell collection.</param>
        public virtual void CommitCollectionEdit( TableItemCollection c )
        {
            // The layout is finished first, so the resize and the EndEdit marker fall inside the
            // sequence before it is committed and m_undoID is cleared.
            EndTableLayoutEdit();

            if ( UndoEnabled && CanUndo() )
            {
                UndoPolicy.CommitTransactionSequence( m_undoID );
                m_undoID = null;
            }

            OnPrimitiveChanged();
        }

        /// <summary>
        /// Occurs when table cell collection wrap rollback requested.
        /// </summary>
        /// <param name="c">Cell collection.</param>
        public virtual void RollbackCollectionEdit( TableItemCollection c )
        {
            // Ends the layout the same way a commit does, and then rolls back the whole sequence.
            EndTableLayoutEdit();

            if ( UndoEnabled && CanUndo() )
            {
                UndoPolicy.RollbackTransactionSequence( m_undoID );
                m_undoID = null;
            }

            OnPrimitiveChanged();
        }

        /// <summary>
        /// Begins the table layout edit.
        /// </summary>
        public void BeginTableLayoutEdit()
        {
            // The marker is recorded only when undo is enabled and an undo policy is present.
            if ( UndoEnabled && UndoPolicy != null )
            {
                // The marker is a transaction of its own and is committed at once.
                object undoID = UndoPolicy.BeginTransaction( new TableUndoCommand( "BeginTableLayoutEdit", this, TableUndoCommandActionEnum.BeginEdit ) );

                UndoPolicy.CommitTransaction( undoID );
            }
        }

        /// <summary>
        /// Ends the table layout edit.
        /// </summary>
        public void EndTableLayoutEdit()
        {
            // Prevent recursion cussed by UpdateTableSize() -> OnChangeSizes( ...
            bool save = UndoEnabled;
            UndoEnabled = false;
            UpdateTableSize();
            UndoEnabled = save;

            if ( UndoEnabled && UndoPolicy != null )
            {
                // The EndEdit marker is recorded after the resize, again as a transaction of its
                // own.
                object undoID = UndoPolicy.BeginTransaction( new TableUndoCommand( "EndTableLayoutEdit", this, TableUndoCommandActionEnum.EndEdit ) );

                UndoPolicy.CommitTransaction( undoID );
            }

            // Update runs in every case, also when there is no undo policy.
            Update();
        }

        #endregion Undo routines

        /// <summary>
        /// Calculates the table size.
        /// </summary>
        /// <returns>New size of table.</returns>
        protected virtual SizeF CalculateTableSize()
        {
            // w and h collect total width and height, w_0 and h_0 hold the column and row sums
            // alone, and hh and hf hold the header and footer heights. Each step also writes sizes
            // back into items and cells, so this method changes the structure as well as measuring
            // it.
            float w = 0f, h = 0f, hh = 0f, hf = 0f;
            float w_0 = 0f, h_0 = 0f;

            foreach ( TableItem column in Columns )
            {
                w += column.Width;
                w_0 += column.Width;
            }

            foreach ( TableItem row in Rows )
            {
                // Cell j of each row takes Columns[j].Width, so a row must have no more cells than
                // there are columns.
                h += row.Height;
                h_0 += row.Height;

                // Set from column
                for ( int j = 0; j < ((TableRow)row).Cells.Count; ++j )
                {
                    ((TableRow)row).Cells[ j ].Width = Columns[ j ].Width;
                    ((TableRow)row).Cells[ j ].Height = row.Height;
                }
            }

            // Row headers are sized only when the rows total at least 4 units. Each takes the full
            // row height, and its cell j takes the height of Rows[j]; for example, rows of 14 and
            // 14 give row headers 28 high.
            if ( h_0 >= 4.0f )
            {
                foreach ( TableItem rowHeader in RowHeaders )
                {
                    w += rowHeader.Width;

                    rowHeader.Height = h_0;

                    // Set from row
                    for ( int j = 0; j < ((TableRowHeader)rowHeader).Cells.Count; ++j )
                    {
                        ((TableRowHeader)rowHeader).Cells[ j ].Width = rowHeader.Width;
                        ((TableRowHeader)rowHeader).Cells[ j ].Height = Rows[ j ].Height;
                    }
                }
            }

            // Column headers count only when the height so far is at least 4. Each spans the full
            // width w, row headers included, and HeaderWidth is w minus w_0; columns 40 and 40
            // plus a row header 30 give width 110 and HeaderWidth 30.
            if ( h >= 4.0f )
            {
                foreach ( TableItem columnHeader in ColumnHeaders )
                {
                    h += columnHeader.Height;

                    columnHeader.Width = w;
                    ((TableColumnHeader)columnHeader).HeaderWidth = w - w_0;

                    // Set from column
                    for ( int j = 0; j < ((TableColumnHeader)columnHeader).Cells.Count; ++j )
                    {
                        ((TableColumnHeader)columnHeader).Cells[ j ].Width = Columns[ j ].Width;
                        ((TableColumnHeader)columnHeader).Cells[ j ].Height = columnHeader.Height;
                    }
                }
            }

            // Headers and footers take the full width and add their heights separately, but only
            // when the width is at least 4.
            if ( w >= 4.0f )
            {
                foreach ( TableItem header in Headers )
                {
                    header.Width = w;
                    hh += header.Height;
                }

                foreach ( TableItem footer in Footers )
                {
                    footer.Width = w;
                    hf += footer.Height;
                }
            }

            // The sign of the current Width and Height is kept. Example: columns 40+40, a row
            // header 30, rows 14+14, a column header 14, a header 20 and a footer 14 give (110,
            // 76); with negative width the result is (-110, 77), one unit more in height.
            if ( Width < 0 && Height < 0 )
            {
                return new SizeF( -1f * ( w + 0f /*row headers*/ + 0f /*row footers*/ ), -1f * ( h + hh + hf + 1f ) );
            }
            else
            {
                if ( Width < 0 )
                {
                    return new SizeF( -1f * ( w + 0f /*row headers*/ + 0f /*row footers*/ ), h + hh + hf + 1f );
                }
                if ( Height < 0 )
                {
                    return new SizeF( w + 0f /*row headers*/ + 0f /*row footers*/, -1f * ( h + hh + hf ) );
                }
                else
                {
                    return new SizeF( w + 0f /*row headers*/ + 0f /*row footers*/, h + hh + hf );
                }
            }
        }

        /// <summary>
        /// Calculates the min size.
        /// </summary>
		protected virtual void CalculateMinSize()
        {
            // Four units per item along each axis. One row header and two columns give WidthMin
            // 12, and two rows alone give HeightMin 8; footers count toward height and row headers
            // toward width.
            WidthMin = (RowHeaders.Count + Columns.Count) * 4f;
            HeightMin = (Headers.Count + ColumnHeaders.Count + Rows.Count + Footers.Count) * 4f;
        }

        /// <summary>
        /// Updates the size of the table.
        /// </summary>
        protected void UpdateTableSize()
        {
            // m_tableSize is stored before Size is assigned, so OnChangeSizes sees matching sizes
            // and does not treat this as an outside resize.
            CalculateMinSize();

            m_tableSize = CalculateTableSize();

            Size = m_tableSize;
        }

        /// <summary>
        /// Called when [change sizes].
        /// </summary>
        /// <param name="oldWidth">Old width.</param>
        /// <param name="oldHeight">Old height.</param>
        /// <param name="newWidth">New width.</param>
        /// <param name="newHeight">New height.</param>
        protected override void OnChangeSizes( float oldWidth, float oldHeight, float newWidth, float newHeight )
        {
            // While an undo policy is active only the base handler runs.
            base.OnChangeSizes( oldWidth, oldHeight, newWidth, newHeight );

            if ( UndoPolicy != null && UndoPolicy.IsActive )
            {
                return;
            }

            // User resize !?
            if ( ChangeSizeStrategy != null )
            {
                // A size that differs from the last computed one counts as an outside resize, and
                // the strategy gets the old and new absolute sizes. The table is then measured
                // again, but Size itself is not reassigned here.
                if ( Math.Abs( m_tableSize.Width ) != Math.Abs( newWidth ) ||
                        Math.Abs( m_tableSize.Height ) != Math.Abs( newHeight ) )
                {
                    ChangeSizeStrategy.OnChangeSize( this, 
                        Math.Abs( m_tableSize.Width ), Math.Abs( m_tableSize.Height ), 
                        Math.Abs( newWidth ), Math.Abs( newHeight ) );

                    // Atleast once we call CalculateTableSize
                    m_tableSize = CalculateTableSize();
                }
            }
        }

        #region IPrimitiveContainer Members

        /// <summary>
        /// Retrieves primitive from container by Id.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <returns>Required primitive or null.</returns>
        public Primitive GetPrimitive( Guid id )
        {
            // Depth-first search: each child is tested before its own descendants, and the first
            // match wins.
            foreach ( Primitive prim in Items )
            {
                if ( prim.Id == id )
                {
                    return prim;
                }

                IPrimitiveContainer container = prim as IPrimitiveContainer;

                if ( container != null )
                {
                    Primitive child = container.GetPrimitive( id );
                    if ( child != null )
                    {
                        return child;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieves primitive from container by name.
        /// </summary>
        /// <param name="name">Primitive name.</param>
        /// <returns>Required primitive or null.</returns>
        public Primitive GetPrimitive( string name )
        {
            // The same depth-first search by name; with duplicate names the first in child-list
            // order is returned.
            foreach ( Primitive prim in Items )
            {
                if ( prim.Name == name )
                {
                    return prim;
                }

                IPrimitiveContainer container = prim as IPrimitiveContainer;

                if ( container != null )
                {
                    Primitive child = container.GetPrimitive( name );
                    if ( child != null )
                    {
                        return child;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// List of primitives, contained in table.
        /// </summary>
        protected override IList<Primitive> InternalItems
        {
            get
            {
                // Returns null while Serialize is running the base writer.
                if ( serializeProgress )
                {
                    return null;
                }
                return base.InternalItems;
            }
            set
            {
                base.InternalItems = value;
            }
        }

        /// <summary>
        /// Gets list of primitives contained in this primitive.
        /// </summary>
        /// <value>Required collection of primitives.</value>
        public override PrimitiveCollection Items
        {
            get
            {
                if ( serializeProgress )
                {
                    return null;
                }

                // With no list there is no wrapper. Otherwise the wrapper is created once and
                // reused until Clone clears it.
                if ( base.InternalItems == null )
                {
                    return null;
                }

                return m_pcWrapper ?? ( m_pcWrapper = new PrimitiveCollection( this, InternalItems ) );
            }
        }

        /// <summary>
        /// Prepares the primitive list.
        /// </summary>
        public virtual void PreparePrimitiveList()
        {
            // Rebuilds the child list in a fixed order: headers, columns, column headers, rows,
            // row headers, footers. Each insert raises a PrimitivesChanged Add event, but unlike
            // Collection_Insert this neither renames items nor calls the strategy.
            InternalItems.Clear();

            foreach ( Primitive header in Headers )
            {
                InsertPrimitive( header );
            }

            foreach ( Primitive column in Columns )
            {
                InsertPrimitive( column );
            }

            foreach ( Primitive columnHeader in ColumnHeaders )
            {
                InsertPrimitive( columnHeader );
            }

            foreach ( Primitive row in Rows )
            {
                InsertPrimitive( row );
            }

            foreach ( Primitive rowHeader in RowHeaders )
            {
                InsertPrimitive( rowHeader );
            }

            foreach ( Primitive footer in Footers )
            {
                InsertPrimitive( footer );
            }
        }

        /// <summary>
        /// Inserts the primitive.
        /// </summary>
        /// <param name="o">The primitive.</param>
        public void InsertPrimitive( Primitive o )
        {
            // Every child gets this table as parent and the table's scheme before it is listed and
            // the change event is raised.
            o.Parent = this;
            o.Mnemoscheme = Mnemoscheme;

            InternalItems.Add( o );

            RaisePrimitivesChanged( new CollectionChangeEventArgs( CollectionChangeAction.Add, o ) );
        }

        /// <summary>
        /// Removes the primitive.
        /// </summary>
        /// <param name="o">The primitive.</param>
        public void RemovePrimitive( Primitive o )
        {
            // The removed item's parent and scheme are left as they are.
            InternalItems.Remove( o );

            RaisePrimitivesChanged( new CollectionChangeEventArgs( CollectionChangeAction.Remove, o ) );
        }
        #endregion IPrimitiveContainer Members

        #endregion Collection routines

        #endregion ToString, etc

        /// <summary>
        /// Verifies the editable.
        /// </summary>
        /// <exception cref="InvalidOperationException">Невозможно изменить параметр - только цчение ReadOnly</exception>
        private void VerifyEditable()
        {
            // Editing is refused only when the scheme is both read-only and in design mode; a
            // read-only scheme at run time still allows changes.
            if ( Mnemoscheme.IsReadOnly && Mnemoscheme.DesignMode )
            {
                throw new InvalidOperationException( Strings.NotSupported_ReadOnly );
            }
        }

        /// <summary>
        /// Begins the transaction.
        /// </summary>
        /// <param name="name">Name of action.</param>
        /// <param name="valueName"></param>
        /// <param name="value">Value to set.</param>
        /// <returns>Transaction handle.</returns>
        private object BeginTransaction( string name, string valueName, object value )
        {
            // Returns null when undo is off or unavailable. The command stores the property name
            // and the value passed in, which callers read before assigning.
            object transaction = null;

            if ( UndoEnabled && CanUndo() )
            {
                transaction = UndoPolicy.BeginTransaction( new SimplePrimitiveUndoCommand( string.Format( CultureInfo.InvariantCulture, Strings.UndoCommand_Primitive_Property, name ), 
                    this, 
                    valueName, value ) );
            }

            return transaction;
        }

        /// <summary>
        /// Commits the transaction.
        /// </summary>
        /// <param name="transaction">Transaction handle.</param>
        private void CommitTransaction( object transaction )
        {
            // Uses the same condition as BeginTransaction, so a null handle is not committed as
            // long as UndoEnabled does not change between the two calls.
            if ( UndoEnabled && CanUndo() )
            {
                UndoPolicy.CommitTransaction( transaction );
            }
        }

        /// <summary>
        /// Rollbacks the transaction.
        /// </summary>
        /// <param name="transaction">Transaction handle.</param>
        private void RollbackTransaction( object transaction )
        {
            if ( UndoEnabled && CanUndo())
            {
                UndoPolicy.RollbackTransaction( transaction );
            }
        }

        #region Overrides of UndoablePrimitive
        public override bool CanUndo()
        {
            // Combines the local flag with the base check, so turning UndoEnabled off stops undo
            // recording for this table.
            return UndoEnabled && base.CanUndo();
        }
        #endregion

        #region IObjectProvider Members

        /// <summary>
        /// Only MouseEventArgs are handled, and any other argument returns null. The mouse point is
        /// offset as in RaiseMouseLeftButtonDown, the data source value is fetched, and the row's
        /// cell converts it.
        /// </summary>
        public object GetObject( object obj )
        {
            if ( obj is MouseEventArgs )
            {
                MouseEventArgs args = obj as MouseEventArgs;

                int rowIndex = GetRowIndex( args.Y - m_fY );
                int columnIndex = GetColumnIndex( args.X - m_fX );

                object valueFromDataSource = GetObjectFromDataSource(rowIndex, columnIndex);

                // GetRowIndex returns either -1 or an index below Rows.Count, so a non-negative
                // index always names an existing row.
                TableRow row = rowIndex >= 0 ? Rows[rowIndex] as TableRow : null;

                if (row != null && columnIndex >= 0 && columnIndex < row.Cells.Count)
                {
                    return row.Cells[columnIndex].ConvertObject(valueFromDataSource);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the cell's value (of the cell).
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="columnIndex">Index of the column.</param>
        /// <returns>The cell value.</returns>
        public object GetCellValue(int rowIndex, int columnIndex)
        {
            // Check for row exists
            if(rowIndex >= 0 && Rows.Count > rowIndex)
            {
                // Cell text takes priority. A cell with text "5" returns that string, while an
                // empty or null text falls back to the data source value at the same position,
                // shifted by DataSourceRecordIndex.
                TableItemCollection cells = ((TableRow)Rows[rowIndex]).Cells;

                // Check for cell exists
                if(columnIndex >= 0 && cells.Count > columnIndex)
                {
                    string cellText = cells[columnIndex].Text;

                    if (String.IsNullOrEmpty(cellText))
                    {
                        return GetObjectFromDataSource(rowIndex, columnIndex);
                    }
                    else
                    {
                        return cellText;
                    }
                   
                }
            }
            return null;
        }

        #endregion
    }
}
