/*
 * Fills a table from history: the rows are evenly spaced moments in a time window that ends at the
 * current time. The time column shows each row's moment, and each pen column shows the sample
 * nearest to that moment. At run time OnPhaseChanged calls Fill at most once per RefreshRate
 * milliseconds. Fill reads each pen column's raw samples once through a TrendPenReader obtained
 * from the owner's IHistoricalManager, then walks the rows. Returning to design mode clears the
 * cells. Window width, time unit, direction and the null text live in a TabularTrendStyle that
 * both serialization formats write.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Primitives.PrimitiveTable;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.StyleParams;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTabularTrend
{
    /// <summary>
    /// Табличный тренд: таблица, строки которой - моменты времени в окне тренда, а колонки -
    /// время (<see cref="TimeColumn"/>) и значения перьев (<see cref="PenColumn"/>).
    /// В режиме исполнения таблица раз в секунду заполняется из истории.
    /// </summary>
    [Serializable]
    public class TabularTrend : Table, ITrendQueryState
    {
        /// <summary>
        /// Written after the base data by Serialize; the custom deserializing constructor rejects
        /// any other number.
        /// </summary>
        private const int Version = 1;
        /// <summary>
        /// Minimum interval in milliseconds between two fills in OnPhaseChanged.
        /// </summary>
        private const int RefreshRate = 1000;

        private TabularTrendStyle m_style;

        [NonSerialized]
        private IHistoricalManager m_historicalMgr;
        /// <summary>
        /// Not serialized, so it starts at DateTime.MinValue and the first run-time phase fills at
        /// once.
        /// </summary>
        [NonSerialized]
        private DateTime m_lastRefreshTime;

        #region Cell strategy

        /// <summary>
        /// Ячейки колонки времени показывают время строки.
        /// </summary>
        [Serializable]
        private sealed class TabularTrendCreateCellStrategy : CreateCellStrategy
        {
            /// <summary>
            /// Only TimeColumn cells become TimeCell; pen columns and any other columns get the
            /// base cell.
            /// </summary>
            public override TableItem CreateCell(Table owner, TableItem column, TableItem row)
            {
                TimeColumn timeColumn = column as TimeColumn;
                if (timeColumn != null)
                {
                    return new TimeCell((TabularTrend)owner, timeColumn);
                }
                return base.CreateCell(owner, column, row);
            }
        }

        #endregion Cell strategy

        #region .ctor

        public TabularTrend()
            : base(false)
        {
            m_style = new TabularTrendStyle();
            // The nested strategy is what makes time-column cells into TimeCell objects, which
            // Fill and OnDesignModeChanged look for.
            TableStateStrategy = new TableStateStrategy(new TabularTrendCreateCellStrategy());

            // Undo is off while the default time column, pen column and DefaultTrendPointCount
            // rows are added, so building the table leaves no undo entries.
            UndoEnabled = false;
            Columns.Add(new TimeColumn(this));
            Columns.Add(new PenColumn(this));
            for (int i = 0; i < TabularTrendStyle.DefaultTrendPointCount; i++)
            {
                Rows.Add(new TableRow(this));
            }
            // As a simple table's layout ends: the size the strategy rescales from is the columns' and rows'.
            UpdateTableSize();
            // Undo is turned back on only after the initial layout is done.
            UndoEnabled = true;
        }

        protected TabularTrend(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The key must match the key used in GetObjectData. The cell strategy is not set here;
            // OnDeserialization sets it.
            m_style = (TabularTrendStyle)info.GetValue("TabularTrendStyle", typeof(TabularTrendStyle));
        }

        protected TabularTrend(ICustomDeserializer deserializer)
            : base(deserializer)
        {
            // The version is read after the base data, which is the same order Serialize writes
            // them in.
            int version = deserializer.ReadInt32();
            if (version != Version)
                throw new NotSupportedException();

            m_style = new TabularTrendStyle(deserializer);
        }

        /// <summary>
        /// Creates a tabular trend from the data written by <see cref="Serialize"/>.
        /// </summary>
        public static new object Create(ICustomDeserializer deserializer)
        {
            // The custom constructor does not install the cell strategy, so OnDeserialization is
            // called explicitly here.
            TabularTrend result = new TabularTrend(deserializer);
            result.OnDeserialization(null);
            return result;
        }

        #endregion .ctor

        #region Serialization

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("TabularTrendStyle", m_style);
        }

        public override void Serialize(ICustomSerializer serializer)
        {
            base.Serialize(serializer);
            serializer.Write(Version);
            m_style.Serialize(serializer);
        }

        public override void OnDeserialization(object sender)
        {
            base.OnDeserialization(sender);
            // Both deserialization paths end here, so the time-cell strategy is rebuilt instead of
            // relying on whatever was restored from the stream.
            TableStateStrategy = new TableStateStrategy(new TabularTrendCreateCellStrategy());
        }

        #endregion Serialization

        #region Properties

        [LCategory("TabularTrend_Time")]
        [LDisplayName("Property_TabularTrend_Direction")]
        [LDescription("Description_TabularTrend_Direction")]
        [SortIndex(1)]
        public TabularTrendDirection Direction
        {
            get { return m_style.Direction; }
            set { SetUndoHoldProperty("Direction", Strings.Property_TabularTrend_Direction, Direction, value, newValue => m_style.Direction = newValue); }
        }

        [LCategory("TabularTrend_Time")]
        [LDisplayName("Property_TabularTrend_TimeTypeMode")]
        [LDescription("Description_TabularTrend_TimeTypeMode")]
        [SortIndex(2)]
        public TimeTypeMode TimeTypeMode
        {
            get { return m_style.TimeTypeMode; }
            set { SetUndoHoldProperty("TimeTypeMode", Strings.Property_TabularTrend_TimeTypeMode, TimeTypeMode, value, newValue => m_style.TimeTypeMode = newValue); }
        }

        [LCategory("TabularTrend_Time")]
        [LDisplayName("Property_TabularTrend_TimeWindowWidth")]
        [LDescription("Description_TabularTrend_TimeWindowWidth")]
        [SortIndex(3)]
        public long TimeWindowWidth
        {
            get { return m_style.TimeWindowWidthInUnits; }
            set
            {
                // Zero and negative widths are ignored without error, so any width set here is
                // positive.
                if (value <= 0)
                    return;
                SetUndoHoldProperty("TimeWindowWidth", Strings.Property_TabularTrend_TimeWindowWidth, TimeWindowWidth, value, newValue => m_style.TimeWindowWidthInUnits = newValue);
            }
        }

        [LCategory("TabularTrend_Time")]
        [LDisplayName("Property_TabularTrend_NullValue")]
        [LDescription("Description_TabularTrend_NullValue")]
        [SortIndex(4)]
        public string NullValue
        {
            get { return m_style.NullValue; }
            set { SetUndoHoldProperty("NullValue", Strings.Property_TabularTrend_NullValue, NullValue, value, newValue => m_style.NullValue = newValue); }
        }

        [Browsable(false)]
        public bool IsAsync
        {
            // Fill reads history synchronously during the phase call, so this trend never reports
            // asynchronous queries.
            get { return false; }
        }

        [Browsable(false)]
        internal IHistoricalManager HistoricalManager
        {
            get
            {
                // The manager is looked up from the owner object only when the cache is empty. If
                // the owner is not a service provider or lacks the service, the result stays null
                // and the lookup is retried on the next access.
                if (m_historicalMgr == null)
                {
                    var serviceProvider = OwnerObject as IServiceProvider;
                    if (serviceProvider != null)
                    {
                        m_historicalMgr = (IHistoricalManager)serviceProvider.GetService(typeof(IHistoricalManager));
                    }
                }
                return m_historicalMgr;
            }
        }

        #endregion Properties

        #region Runtime

        protected override void OnDesignModeChanged()
        {
            // Resetting the time makes the first phase after leaving design mode fill at once
            // instead of waiting up to a second.
            m_lastRefreshTime = DateTime.MinValue;
            if (DesignMode)
            {
                // Back in design mode the rows drop what Play read, as a table drops its data source's rows.
                UndoEnabled = false;
                foreach (TableRow row in Rows)
                {
                    // Bounded by both the row's cell count and the column count, because a row may
                    // hold fewer cells than there are columns.
                    for (int columnIndex = 0; columnIndex < row.Cells.Count && columnIndex < Columns.Count; columnIndex++)
                    {
                        TimeCell timeCell = row.Cells[columnIndex] as TimeCell;
                        if (timeCell != null)
                            timeCell.ResetValue();
                        else if (Columns[columnIndex] is PenColumn)
                            row.Cells[columnIndex].Text = string.Empty;
                    }
                }
                UndoEnabled = true;
            }
            base.OnDesignModeChanged();
        }

        protected override void OnPhaseChanged()
        {
            base.OnPhaseChanged();

            // Math.Abs also triggers a fill if the clock moves back by a second or more. For
            // example, with fills at 10.0 s and 10.6 s, only the first one runs.
            if (!DesignMode && Math.Abs((DateTime.UtcNow - m_lastRefreshTime).TotalMilliseconds) >= RefreshRate)
            {
                m_lastRefreshTime = DateTime.UtcNow;
                Fill(DateTime.UtcNow);
            }
        }

        /// <summary>
        /// Заполняет строки таблицы значениями перьев в моменты времени окна, заканчивающегося в
        /// <paramref name="endTime"/> (UTC).
        /// </summary>
        internal void Fill(DateTime endTime)
        {
            int rowCount = Rows.Count;
            if (rowCount == 0)
                return;

            // Window ticks are the width times the ticks per unit. For example, 60 in Seconds mode
            // gives 600,000,000 ticks, which is 60 s.
            TimeSpan window = TimeSpan.FromTicks(m_style.TimeWindowWidthInUnits * GetTicksCount(m_style.TimeTypeMode));
            DateTime startTime = endTime - window;
            // Rows are spaced so that the first lands on startTime and the last on endTime. With
            // 60 s and 7 rows the step is 10 s. With 8 rows the division leaves a remainder, so
            // the last row falls a few ticks before endTime. A single row gets step 0 and shows
            // startTime.
            long step = rowCount > 1 ? window.Ticks / (rowCount - 1) : 0;

            for (int columnIndex = 0; columnIndex < Columns.Count; columnIndex++)
            {
                // Read once per column before the row loop; the result is null for columns that
                // are not PenColumn, and such cells are left as they are.
                AttributeValue[] values = ReadColumn(Columns[columnIndex] as PenColumn, startTime, endTime);

                for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
                {
                    // TopDown puts the oldest time in the first row, BottomUp the newest.
                    int timeIndex = m_style.Direction == TabularTrendDirection.TopDown ? rowIndex : rowCount - 1 - rowIndex;
                    DateTime rowTime = startTime.AddTicks(step * timeIndex);

                    TableItemCollection cells = ((TableRow)Rows[rowIndex]).Cells;
                    // Rows with too few cells are skipped for this column.
                    if (cells.Count <= columnIndex)
                        continue;

                    TableItem cell = cells[columnIndex];
                    TimeCell timeCell = cell as TimeCell;
                    if (timeCell != null)
                    {
                        // The column is reassigned on every fill, so the cell always formats with
                        // its current column.
                        timeCell.TimeColumn = Columns[columnIndex] as TimeColumn;
                        // Row times are computed in UTC and shown in local time.
                        timeCell.SetValue(rowTime.ToLocalTime());
                    }
                    else if (values != null)
                    {
                        cell.Text = FormatValue((PenColumn)Columns[columnIndex], cell, values, rowTime);
                    }
                }
            }
            // The table is redrawn once, after every column has been filled.
            Update();
        }

        private AttributeValue[] ReadColumn(PenColumn column, DateTime startTime, DateTime endTime)
        {
            if (column == null)
                return null;

            IHistoricalManager manager = HistoricalManager;
            // With no manager, or with an unbound pen, the column gets an empty array, and
            // FormatValue then shows the null text in every row.
            if (manager == null || !column.PenSource.Binding.IsBinding)
                return new AttributeValue[0];

            // The reader is disposed when this block ends, including the early return after a
            // failed Open.
            using (var reader = new CommonTrend.TrendData.TrendPenReader())
            {
                if (!reader.Open(manager, this, column.PenSource))
                    return new AttributeValue[0];

                return reader.ReadRaw(startTime, endTime, 0, true);
            }
        }

        private string FormatValue(PenColumn column, TableItem cell, AttributeValue[] values, DateTime rowTime)
        {
            // A row before the first recorded point has no value (the read holds the point before the
            // window when there is one).
            if (values.Length == 0 || rowTime.Ticks < values[0].LastChangingTime)
                return m_style.NullValue;

            // The nearest sample in time wins, not the last one before the row. For a row at 7 s
            // with samples at 0 s and 10 s, the 10 s sample is used. Rows after the last sample
            // get the last sample.
            AttributeValue value = TrendUtilites.FindNearestPoint(rowTime, values);
            switch (column.ValueType)
            {
                case ColumnAttributeValueType.TimeStamp:
                    // Shows the found sample's own timestamp, which may differ from the row's
                    // time.
                    return value.LastChangingDateTime.ToLocalTime().ToString(CultureInfo.CurrentCulture);
                case ColumnAttributeValueType.Quality:
                    return value.Quality.ToString(CultureInfo.CurrentCulture);
                default:
                    // The value text comes from the cell's own conversion of the sample's object
                    // value.
                    return cell.ConvertObject(value.AsObject);
            }
        }

        /// <summary>
        /// Converts one window unit to ticks. For example, 5 in Minutes mode gives 5 × 600,000,000
        /// ticks.
        /// </summary>
        private static long GetTicksCount(TimeTypeMode mode)
        {
            switch (mode)
            {
                case TimeTypeMode.Seconds:
                    return TimeSpan.TicksPerSecond;
                case TimeTypeMode.Minutes:
                    return TimeSpan.TicksPerMinute;
                case TimeTypeMode.Hours:
                    return TimeSpan.TicksPerHour;
                // Days and any other mode fall through to a day.
                default:
                    return TimeSpan.TicksPerDay;
            }
        }

        #endregion Runtime

        public override string ToString()
        {
            return Strings.TabularTrend;
        }
    }
}
