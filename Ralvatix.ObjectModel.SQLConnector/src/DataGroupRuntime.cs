/*
 * Keeps an in-memory copy of one data group's query result and exposes each row as a tag whose
 * attributes are that row's columns. The constructor reads once. After that, a TimerThread rereads
 * every PoolingPeriod for groups that read, and it is started and stopped by design-mode phase and
 * by the server's reservation status. Attribute writes land in the matching DataRow, and for
 * groups that write they are sent back with DbDataAdapter.Update. Reads and writes both lock
 * m_syncRoot, which guards the table and the tag-to-row map they share. Status, counts and error
 * messages are reported as attributes of the system tag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ReservationManaging;
using Ralvatix.ObjectModel.SQLConnector.DataAccess;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SQLConnector
{
    /// <summary>
    /// Runtime data group
    /// </summary>
    sealed class DataGroupRuntime : TaggedObjectRuntime
    {
        #region Fields
        /// <summary>
        /// Flag the auto-refresh
        /// </summary>
        bool m_isRefreshEnabled;
        /// <summary>
        /// Flag the stop runtime connector
        /// </summary>
        bool m_isStop;
        /// <summary>
        /// Timer for periodic reading of data
        /// </summary>
        readonly TimerThread m_readTimer;
        /// <summary>
        /// Data group object, used for runtime connection
        /// </summary>
        readonly DataGroup m_dataGroup;
        /// <summary>
        /// DataTaable for test connection and execute query
        /// </summary>
        readonly DataTable m_dataTable;
        /// <summary>
        /// Map table for name tags and index DataTable
        /// </summary>
        readonly Dictionary<string, int> m_tagMap;
        /// <summary>
        /// Sync root object
        /// </summary>
        readonly object m_syncRoot = new object();
        /// <summary>
        /// Kind stamped onto every DateTime cell read from the database. It is taken once from the
        /// data group at construction and is not refreshed later.
        /// </summary>
        readonly DateTimeKind _dateTimeKind;
        #endregion

        #region Constructor
        /// <summary>
        /// Base constructor
        /// </summary>
        /// <param name="node"></param>
        public DataGroupRuntime( TaggedObjectPrimaryTreeNode node )
            : base( node )
        {
            // The node must be non-null and hold a DataGroup. The direct cast throws if the node
            // is another kind of tree node. A stored object of another type becomes null through
            // "as" and raises SQLConnectorException.
            Constraints.CheckNotNull( node, "node" );
            m_dataGroup = ((TaggedObjectHolderTreeNode)node).StoredObject as DataGroup;
            if ( m_dataGroup == null )
            {
                throw new SQLConnectorException( "Failed to get DataGroup!" );
            }
            // The thread name embeds the project item name and the group's full name joined by a
            // dot, e.g. "Plant" and "Area.Group1" give "Plant.Area.Group1" inside the brackets.
            m_readTimer = new TimerThread( StringUtilities.Format( "Ralvatix.Connectors.SQLConnector.DataGroupRuntime[{0}] - Read"
                , m_dataGroup.ProjectItem.Name + "." + m_dataGroup.FullName ) );
            m_isRefreshEnabled = m_dataGroup.IsRefreshEnabled;
            m_tagMap = new Dictionary<string, int>();
            // Only groups that read (OnlyRead or ReadAndWrite) get the tick handler. An OnlyWrite
            // group's timer still exists and can be started, but this class attaches nothing to
            // it.
            if ( m_dataGroup.DataFlowDirection == DataFlowDirection.OnlyRead || m_dataGroup.DataFlowDirection == DataFlowDirection.ReadAndWrite )
            {
                m_readTimer.Tick += OnReadTimer;
            }
            // The date kind and the table must exist before ReadData below, which fills
            // m_dataTable and applies _dateTimeKind to DateTime cells.
            _dateTimeKind = m_dataGroup.GetDateTimeKind();
            m_dataTable = new DataTable( m_dataGroup.Name );
            // The first read runs synchronously, before any timer starts, so the table, tag map
            // and row tags are filled when construction returns. A failed read is caught inside
            // ReadData and only sets SelectError, so construction still succeeds.
            ReadData();
            SetupSystemTag();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Data table
        /// </summary>
        [Browsable( false )]
        public DataTable DataTable
        {
            get
            {
                // Returns the same table instance that ReadData clears and refills, not a snapshot
                // of it.
                return m_dataTable;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Setup system tag for info
        /// </summary>
        void SetupSystemTag()
        {
            // Publishes the group's select and update command text, the connector's connection
            // string and the polling period as attributes of the system tag. These are set once
            // here and are not refreshed on later reads.
            SetValueInternal( DataGroup.SystemTagName, DataGroup.SelectCommandTextAttributeName, new AttributeValue( m_dataGroup.SelectCommandText ), false );
            SetValueInternal( DataGroup.SystemTagName, DataGroup.UpdateCommandTextAttributeName, new AttributeValue( m_dataGroup.UpdateCommandText ), false );
            SetValueInternal( DataGroup.SystemTagName, DataGroup.ConnectionStringAttributeName, new AttributeValue( m_dataGroup.Connector.ConnectionString ), false );
            SetValueInternal( DataGroup.SystemTagName, DataGroup.PoolingPeriodAttributeName, new AttributeValue( m_dataGroup.PoolingPeriod ), false );
        }

        /// <summary>
        /// <see cref="OnDesignModeChanging"/>
        /// </summary>
        /// <param name="phase"></param>
        protected override void OnDesignModeChanging( ProjectItemState phase )
        {
            base.OnDesignModeChanging( phase );
            // On Starting, the reservation-change handler is attached before the initial start
            // decision, so later Master/Slave switches are picked up.
            if ( phase == ProjectItemState.Starting )
            {
                Project project = Project.Instance;
                project.ChangeServerStatus += ChangeServerStatus;
                // Any status but Slave (standby), including no reservation (Undefined), starts
                // polling at load; a later status change then stops a standby server.
                if ( ReservationStatus != ServerStatusEnum.Slave )
                {
                    Start();
                }
            }
            // On Stopping, only a non-Slave server calls Stop; a Slave either never started here
            // or was already stopped by ChangeServerStatus.
            if ( phase == ProjectItemState.Stopping && ReservationStatus != ServerStatusEnum.Slave )
            {
                Stop();
            }
        }

        /// <summary>
        /// Event on Change Server Status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ChangeServerStatus( object sender, EventArgs e )
        {
            // Master starts polling, Slave (standby) stops it; Undefined leaves the timer as it is.
            if ( ReservationStatus == ServerStatusEnum.Master )
            {
                // Start clears m_isStop and reapplies the group's current PoolingPeriod to the
                // timer.
                Start();
            }
            if ( ReservationStatus == ServerStatusEnum.Slave )
            {
                Stop();
            }
        }

        /// <summary>
        /// Check system tag
        /// </summary>
        /// <param name="tagName"></param>
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        void CheckSystemTag( string tagName, string attributeName, AttributeValue value )
        {
            // Runs on every attribute write, outside the lock and before the row lookup, but only
            // acts on the system tag. A PoolingPeriod write updates both the group and the live
            // timer; writing 50 makes each later tick skip its read, because OnReadTimer requires
            // at least 100. An "IsRefreshEnabled" write toggles the flag that OnReadTimer checks.
            if ( tagName.Equals( DataGroup.SystemTagName ) )
            {
                if ( attributeName.Equals( DataGroup.PoolingPeriodAttributeName ) )
                {
                    m_dataGroup.PoolingPeriod = value.AsInt32;
                    m_readTimer.Period = m_dataGroup.PoolingPeriod;
                }
                if ( attributeName.Equals( "IsRefreshEnabled" ) )
                {
                    m_isRefreshEnabled = value.AsBoolean;
                }
            }
        }

        /// <summary>
        /// Check write read access
        /// </summary>
        void CheckAccessWriteRead()
        {
            // Write-back happens on any server but a standby (Slave) and only for groups that allow writing;
            // otherwise edited rows stay in the table until the next read clears them.
            if ( ReservationStatus != ServerStatusEnum.Slave )
            {
                // A fresh adapter is built from the group for each write and disposed afterwards.
                // Update sends rows whose state changed since the last fill or successful update.
                if ( m_dataGroup.DataFlowDirection == DataFlowDirection.OnlyWrite
                    || m_dataGroup.DataFlowDirection == DataFlowDirection.ReadAndWrite )
                {
                    using ( DbDataAdapter adapter = SqlConnectorCommandHelper.CreateAdapter( m_dataGroup ) )
                    {
                        try
                        {
                            // A successful update, of any number of rows, clears UpdateError.
                            adapter.Update( m_dataTable );
                            SetValueInternal( DataGroup.SystemTagName, DataGroup.UpdateErrorAttributeName, new AttributeValue( string.Empty ), false );
                        }
                        catch ( Exception ex )
                        {
                            // The failure is logged as a warning rather than rethrown, so the
                            // attribute write that triggered it still completes, and UpdateError
                            // shows the message.
                            SetValueInternal( DataGroup.SystemTagName, DataGroup.UpdateErrorAttributeName, new AttributeValue( ex.Message ), false );
                            Log.TraceWarning( SQLConnector.Trace, ex );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <see cref="TaggedObjectRuntime.OnAttributeValueSetting" />
        /// </summary>
        /// <param name="tagName" />
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        /// <param name="CollectionNameValueAttributies"></param>
        protected override void OnAttributeValueSetting( string tagName, string attributeName
            , AttributeValue value ,Dictionary<string,AttributeValue> CollectionNameValueAttributies)
        {
            // Applies a batch of column values to one row tag. CheckSystemTag sees only
            // attributeName, while the row receives every key of CollectionNameValueAttributies as
            // a column name.
            Constraints.CheckNotNull( tagName, "tagName" );
            Constraints.CheckNotNull( attributeName, "attributeName" );
            CheckSystemTag( tagName, attributeName, value );
            lock ( m_syncRoot )
            {
                int row;
                if ( m_tagMap.TryGetValue( tagName, out row ) )
                {
                    DataRow _dataRow = m_dataTable.Rows[row];
                    // The try wraps the whole loop. A key that is not a column, or a value the
                    // column rejects, is logged as an error and stops the remaining pairs, while
                    // pairs already assigned stay in the row.
                    try
                    {
                        foreach ( KeyValuePair<string, AttributeValue> pair in CollectionNameValueAttributies )
                        {
                            _dataRow[pair.Key] = pair.Value.AsObject;
                        }
                    }
                    catch ( Exception ex )
                    {
                        Log.TraceError( SQLConnector.Trace, ex );
                    }
                }
                // Runs inside the lock even when the tag is not a row tag (for example a
                // system-tag write), so every write passes through the write-back check.
                CheckAccessWriteRead();
            }
        }
        /// <summary>
        /// <see cref="TaggedObjectRuntime.OnAttributeValueSetting" />
        /// </summary>
        /// <param name="tagName" />
        /// <param name="attributeName"></param>
        /// <param name="value"></param>
        protected override void OnAttributeValueSetting( string tagName, string attributeName
            , AttributeValue value )
        {
            // Same flow as the batch overload for a single attribute: the attribute name is used
            // as the column name. For example, tag TagNameTemplate + "3" writing "Price" sets
            // Rows[3]["Price"].
            Constraints.CheckNotNull( tagName, "tagName" );
            Constraints.CheckNotNull( attributeName, "attributeName" );
            CheckSystemTag( tagName, attributeName, value );
            lock ( m_syncRoot )
            {
                int row;
                if ( m_tagMap.TryGetValue( tagName, out row ) )
                {
                    DataRow _dataRow = m_dataTable.Rows[row];
                    try
                    {
                        // An unknown column or a value the column cannot take is logged, and the
                        // row keeps its previous value.
                        _dataRow[attributeName] = value.AsObject;
                    }
                    catch ( Exception ex )
                    {
                        Log.TraceError( SQLConnector.Trace, ex );
                    }
                }
                CheckAccessWriteRead();
            }
        }
        /// <summary>
        /// Stop runtime connection
        /// </summary>
        void Stop()
        {
            // The flag is set before the timer stops, so any tick that checks it after this point
            // skips its read.
            m_isStop = true;
            StopTimer();
        }
        /// <summary>
        /// Start runtime connection
        /// </summary>
        void Start()
        {
            // Clears the flag and restarts the timer with the group's current PoolingPeriod, which
            // a system-tag write may have changed.
            m_isStop = false;
            StartTimer( m_dataGroup.PoolingPeriod );
        }
        /// <summary>
        /// Start timer
        /// </summary>
        /// <param name="interval"></param>
        void StartTimer( int interval )
        {
            if ( m_readTimer != null )
            {
                // The period is applied before Start so the first interval already uses the new
                // value.
                m_readTimer.Period = interval;
                m_readTimer.Start();
            }
        }
        /// <summary>
        /// Stop timer
        /// </summary>
        void StopTimer()
        {
            if ( m_readTimer != null )
            {
                m_readTimer.Stop();
            }
        }
        /// <summary>
        /// On read timer event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnReadTimer( object sender, EventArgs e )
        {
            // A tick skips reading in three cases: a PoolingPeriod below 100 (50 is skipped, 100
            // reads), refresh switched off through the system tag, or a stopped runtime.
            if ( m_dataGroup.PoolingPeriod < 100 || !m_isRefreshEnabled || m_isStop )
            {
                return;
            }
            ReadData();
        }
        /// <summary>
        /// Read data
        /// </summary>
        void ReadData()
        {
            try
            {
                lock ( m_syncRoot )
                {
                    // The map and table are emptied before Fill, so unsent edits are dropped and
                    // row tags from the previous read disappear. If the last read had 10 rows and
                    // this one has 4, tags for rows 4 to 9 leave the map, and writes to them only
                    // reach the write-back check.
                    m_tagMap.Clear();
                    m_dataTable.Clear();
                    using (DbDataAdapter adapter = SqlConnectorCommandHelper.CreateAdapter( m_dataGroup ))
                    {
                        // The adapter is built from the group for each read and disposed right
                        // after Fill.
                        adapter.Fill( m_dataTable );
                    }
                    for ( int row = 0, rows = m_dataTable.Rows.Count; row < rows; row++ )
                    {
                        DataRow _dataRow = m_dataTable.Rows[row];
                        // A row tag name is TagNameTemplate followed by the zero-based row index,
                        // e.g. the third row is TagNameTemplate + "2". The map lets later writes
                        // find that row again.
                        string tagName = DataGroup.TagNameTemplate + row;
                        m_tagMap.Add( tagName, row );
                        for ( int col = 0, cols = m_dataTable.Columns.Count; col < cols; col++ )
                        {
                            DataColumn column = m_dataTable.Columns[col];
                            // Null cells are skipped, so no value is set for that attribute in
                            // this pass. Non-null cells go through CreateAttributeValue for
                            // DateTime handling.
                            if (!_dataRow.IsNull(column))
                            {
                                SetValueInternal(tagName, column.ColumnName, CreateAttributeValue(_dataRow[column]), false);
                            }
                        }
                    }
                    // A successful read clears SelectError and publishes the counts, e.g. RowCount
                    // 4 and ColumnCount 3 for four rows of three columns.
                    SetValueInternal( DataGroup.SystemTagName, DataGroup.SelectErrorAttributeName, new AttributeValue( string.Empty ), false );
                    SetValueInternal( DataGroup.SystemTagName, DataGroup.RowCountAttributeName, new AttributeValue( m_dataTable.Rows.Count ), false );
                    SetValueInternal( DataGroup.SystemTagName, DataGroup.ColumnCountAttributeName, new AttributeValue( m_dataTable.Columns.Count ), false );
                }
            }
            catch ( Exception ex )
            {
                // Any failure from Fill or from setting values ends up here after the lock is
                // released. The message goes to SelectError, and the map and table may be left
                // empty or partly filled until the next read.
                SetValueInternal( DataGroup.SystemTagName, DataGroup.SelectErrorAttributeName, new AttributeValue( ex.Message ), false );
                Log.TraceWarning( SQLConnector.Trace, ex );
            }
        }

        /// <summary>
        /// Create AttributeValue from value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        AttributeValue CreateAttributeValue( object value )
        {
            if ( value == null || value == DBNull.Value )
            {
                // Null and DBNull become the integer 0 rather than an empty value.
                return new AttributeValue( 0 );
            }
            if ( value is DateTime )
            {
                var dt = (DateTime)value;
                // SpecifyKind relabels the Kind without shifting the clock value, e.g. an
                // Unspecified 08:00 becomes Utc 08:00 when the group's kind is Utc.
                return new AttributeValue( DateTime.SpecifyKind( dt, _dateTimeKind ) );
            }
            return new AttributeValue( value );
        }

        /// <summary>
        /// <see cref="Disposable.Dispose" />
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if ( m_readTimer != null )
            {
                // The Tick handler is removed under the same direction test that added it in the
                // constructor. The timer is disposed next, and the table last.
                if ( m_dataGroup.DataFlowDirection == DataFlowDirection.OnlyRead || m_dataGroup.DataFlowDirection == DataFlowDirection.ReadAndWrite )
                {
                    m_readTimer.Tick -= OnReadTimer;
                }
                m_readTimer.Dispose();
            }
            m_dataTable.Dispose();
        }
        #endregion
    }
}
