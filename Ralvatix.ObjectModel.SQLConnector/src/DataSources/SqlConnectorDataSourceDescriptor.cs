/*
 * Describes a data source backed by an SQLConnector found in the project's object tree. It stores
 * select and update command text, command types and parameter lists, a data flow direction, a
 * locator for the connector and an optional write-argument binder. Each property setter checks the
 * read-only flag, wraps the change in an undo transaction and marks the object dirty; most setters
 * also drop the cached schema table, so the next QuerySchema rebuilds it by running the select
 * command through an adapter from SqlConnectorCommandHelper. Serialize and the deserializing
 * constructor must keep the same field order, and CreateDataSource hands this descriptor to a
 * SqlConnectorDataSource for runtime use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Text;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.ObjectModel.SQLConnector.TypeConverters;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SQLConnector.DataSources
{
	[TrendSupport]	
	[Serializable]
	internal sealed class SqlConnectorDataSourceDescriptor : DataSourceDescriptor, ISqlConnectorCommand, IReadOnlyState, IEditableObject
	{
		/// <summary>
		/// Streams of version 2 carry a presence flag and an optional binder at the end; the
		/// deserializing constructor still reads version 1 streams, which lack them.
		/// </summary>
		private const int Version = 2;

		/// <summary>
		/// Cached schema returned by QuerySchema; null means it must be rebuilt, and every setter
		/// except InitWriteArgumentBinding sets it to null.
		/// </summary>
		private DataTable m_dataTable;
		/// <summary>
		/// Filled lazily by the Connector getter from m_connectorLocator and reset whenever the
		/// locator changes.
		/// </summary>
		private SQLConnector m_connector = null;	// объект источника данных (служит для выполнения команд обновления и выборки )
		private ObjectTreeNodeLocator m_connectorLocator; // путь до объекта-источника в дереве объеджтов
		private DataFlowDirection m_dataFlowDirection;

		private CommandType m_updateCommandType;
		private CommandType m_selectCommandType;
		private List<IDataParameter> m_selectCommandParameters;
		private List<IDataParameter> m_updateCommandParameters;
		private string m_selectCommandText = string.Empty;
		private string m_updateCommandText = string.Empty;
		/// <summary>
		/// Optional binder; when null, only a false flag is serialized for it.
		/// </summary>
		private ObjectBinder m_writeArgumentBuiding; 


		public SqlConnectorDataSourceDescriptor( string name, object owner )
			: this(name, owner, false)
		{
			
		}

		public SqlConnectorDataSourceDescriptor( string name, object owner, bool isReadOnly )
			: base( name, isReadOnly )
		{
			// The command-type setters set the cache to null, so the table below must be created
			// after them to survive.
			SelectCommandType = CommandType.Text;
			UpdateCommandType = CommandType.Text;
			Owner = owner;
			// Starting with an empty table means QuerySchema without fullRefresh returns this
			// empty table until a setter clears the cache.
			m_dataTable = new DataTable( TableName );
		}

		[Browsable(false)]
		public ObjectTreeNodeLocator ConnectorLocator
		{
			get
			{
				return m_connectorLocator;
			}
			set
			{
				// Read-only descriptors and a null locator are rejected; an equal locator is a
				// no-op, so it produces no undo step and no change event.
				Constraints.CheckNotIsReadOnly( IsReadOnly, "ConnectorLocator" );
				Constraints.ParameterNotNull( value, "ConnectorLocator" );

				if (m_connectorLocator != null && m_connectorLocator.Equals( value ))
					return;

				// The transaction records the old locator for undo; Commit is called only when a
				// transaction was actually returned.
				using (Transaction transaction = PropertyCommand<ObjectTreeNodeLocator>.CreateTransaction( UndoPolicy, StringUtilities.Format( Strings.SqlDataSourceConnectorLocatorChanged, Name ), this, "ConnectorLocator", m_connectorLocator ))
				{
					m_connectorLocator = value;
					// Clearing these makes Connector resolve again through the new locator and
					// makes QuerySchema query again.
					m_connector = null;
					m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged( "ConnectorLocator" );
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[Browsable( false )]
		public ObjectBinder InitWriteArgumentBinding
		{
			get { return m_writeArgumentBuiding; }
			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly, "InitWriteArgumentBinding" );

				// Compared by reference; unlike the command setters, this one leaves the cached
				// schema in place.
				if (m_writeArgumentBuiding == value)
					return;

				using (Transaction transaction = PropertyCommand<ObjectBinder>.CreateTransaction( UndoPolicy, StringUtilities.Format( Strings.SqlDataSourceInitWriteArgumentBindingChanged, Name ), this, "InitWriteArgumentBinding", m_writeArgumentBuiding ))
				{
					m_writeArgumentBuiding = value;
					IsDirty = true;
					OnPropertyChanged( "InitWriteArgumentBinding" );
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		public SqlConnectorDataSourceDescriptor( ICustomDeserializer deserializer )
			: base( deserializer )
		{
			// Fields are read in exactly the order Serialize writes them after the base data;
			// changing one side alone breaks loading of saved data.
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion( version, Version);
			m_selectCommandText = deserializer.ReadString();
			m_selectCommandType = (CommandType)deserializer.ReadInt32();
			m_selectCommandParameters = (List<IDataParameter>)CustomSerializerHelper.ReadWithBinaryFormatter( deserializer );
			m_updateCommandText = deserializer.ReadString();
			m_updateCommandType = (CommandType)deserializer.ReadInt32();
			m_updateCommandParameters = (List<IDataParameter>)CustomSerializerHelper.ReadWithBinaryFormatter( deserializer );
			m_dataFlowDirection = (DataFlowDirection)deserializer.ReadInt32();
			m_connectorLocator = deserializer.ReadRegisteregObject<ObjectTreeNodeLocator>();
			// Version 1 streams end after the locator, so the binder is read only for later
			// versions, guarded by the boolean flag Serialize writes.
			if(version > 1)
			{
				m_writeArgumentBuiding = deserializer.ReadBoolean() ? deserializer.ReadRegisteregObject<ObjectBinder>() : null;
			}
			else
			{
				m_writeArgumentBuiding = null;
			}
		}

		public override void Serialize( ICustomSerializer serializer )
		{
			base.Serialize( serializer );
			serializer.Write( Version );
			serializer.Write( m_selectCommandText );
			serializer.Write( (int)m_selectCommandType );
			CustomSerializerHelper.WriteWithBinaryFormatter( serializer, m_selectCommandParameters );
			serializer.Write( m_updateCommandText );
			serializer.Write( (int)m_updateCommandType );
			CustomSerializerHelper.WriteWithBinaryFormatter( serializer, m_updateCommandParameters );
			serializer.Write( (int)m_dataFlowDirection );
			serializer.Write( m_connectorLocator );
			// The flag tells the reader whether a binder object follows.
			serializer.Write( m_writeArgumentBuiding != null );
			if (m_writeArgumentBuiding != null)
				serializer.Write( m_writeArgumentBuiding );
		}

		public override object Owner { get; set; }

		public override DataSource CreateDataSource( IDataSourcesAndParametersRuntimeProvider dataSourcesProvider )
		{
			return new SqlConnectorDataSource( this, dataSourcesProvider );
		}

		public override string[] GetExplotableParameters()
		{
			// Base names come first, then those found in the select command, then those in the
			// update command; names used by both are not merged here.
			List<string> list = new List<string>(base.GetExplotableParameters());
			list.AddRange(SqlConnectorCommandHelper.GetParamsForCommand(m_selectCommandText, m_selectCommandParameters));
			list.AddRange(SqlConnectorCommandHelper.GetParamsForCommand(m_updateCommandText, m_updateCommandParameters));
			return list.ToArray();
		}

		protected override DataTable QuerySchema( ParameterValuesCollection parameters, bool fullRefresh )
		{
			// Rebuilds only when the cache is empty or a full refresh is requested; otherwise the
			// cached table is returned, which may be the empty one from the constructor.
			if (m_dataTable == null || fullRefresh)
			{
				try
				{
					using (DbDataAdapter adapter = SqlConnectorCommandHelper.CreateAdapter( this ))
					{
						// Computed even when the caller passes values; if Owner is not a
						// parameters provider this throws, the catch below traces it, and the
						// previous cache value is returned.
						ParameterValuesCollection parameterList = GetRuntimeParameterValues( this );
						// Values passed by the caller take priority over those computed from the
						// Owner.
						SqlConnectorCommandHelper.CreateCommandRuntime( adapter.SelectCommand, SelectCommandParameters, (parameters != null) ? parameters : parameterList );
						// The adapter is first asked for the schema only; if that fails, the full
						// select runs and its rows are cleared so only columns remain. If both
						// fail, m_dataTable holds the empty table the last attempt created.
						if (!TryQuerySchema( adapter, out m_dataTable ))
							if (TryQueryTable( adapter, out m_dataTable ))
								m_dataTable.Clear();
					}
				}
				catch (Exception e)
				{
					// Errors are traced, not rethrown, so callers get whatever m_dataTable holds
					// at this point.
					SQLConnector.Trace.TraceData( TraceEventType.Error, 0, e );
				}
			}
			return m_dataTable;
		}

		public override string GetInfoExportToExcel()
		{
			// For a table Orders with columns Id and Total, the result is Orders, Id and Total,
			// each followed by a newline; a null schema gives an empty string.
			DataTable table = QuerySchema();
			StringBuilder info = new StringBuilder();
			if (table == null)
				return info.ToString();
			info.Append( table.TableName );
			info.Append( Environment.NewLine );
			for (int i = 0; i < table.Columns.Count; i++)
			{
				info.Append( table.Columns[i].ColumnName );
				info.Append( Environment.NewLine );
			}
			return info.ToString();
		}

		public override void AcceptVisitor( Visitor visitor )
		{
			visitor.Visit( this, null );
		}

		public override object Clone()
		{
			// The parameter lists are replaced with ArrayUtilities.DeepClone results instead of
			// being shared; Owner, cache and connector are cleared so the copy resolves its
			// connector through its own future owner.
			SqlConnectorDataSourceDescriptor connector = (SqlConnectorDataSourceDescriptor)base.Clone();

			if (m_selectCommandParameters != null)
				connector.m_selectCommandParameters = ArrayUtilities.DeepClone( m_selectCommandParameters );
			
			if(m_updateCommandParameters != null)
				connector.m_updateCommandParameters = ArrayUtilities.DeepClone( m_updateCommandParameters );
			
			connector.Owner = null;
			connector.m_dataTable = null;
			connector.m_connector = null;
			return connector;
		}

		#region IEditableObject

		public void BeginEdit()
		{
			
		}

		public void EndEdit()
		{
			
		}

		public void CancelEdit()
		{
			
		}

		#endregion

		#region Properties

		[LDisplayName( "SelectCommandText" )]
		[LCategory( "Basic" )]
		[LDescription( "SelectCommandTextDescription" )]
		public string SelectCommandText
		{
			get { return m_selectCommandText; }
			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly, "SelectCommandText" );

				// Ordinal string comparison; a real change also drops the cached schema, because
				// the select text defines its columns.
				if (m_selectCommandText == value)
					return;

				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.SqlDataSourceSelectCommandTextChanged, Name),
					this, "SelectCommandText", m_selectCommandText))
				{
					m_selectCommandText = value;
					m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged("SelectCommandText");
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[LDisplayName( "UpdateCommandText" )]
		[LCategory( "Basic" )]
		[LDescription( "UpdateCommandTextDescription" )]
		public string UpdateCommandText
		{
			get { return m_updateCommandText; }
			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly, "UpdateCommandText" );
				// Follows the same steps as SelectCommandText: read-only check, no-op on an equal
				// value, undo transaction, then cache cleared.
				if ( m_updateCommandText == value)
					return;
				using (Transaction transaction = PropertyCommand<string>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.SqlDataSourceUpdateCommandTextChanged, Name),
					this, "UpdateCommandText", m_updateCommandText))
				{
					m_updateCommandText = value;
					m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged("UpdateCommandText");
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[LDisplayName( "DataFlowDirection" )]
		[LCategory( "Basic" )]
		[LDescription( "DataFlowDirectionDescription" )]
		public DataFlowDirection DataFlowDirection
		{
			get { return m_dataFlowDirection; }
			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly, "DataFlowDirection" );
				if (m_dataFlowDirection == value)
					return;
				using (Transaction transaction = PropertyCommand<DataFlowDirection>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.SqlDataSourceDataFlowDirectionChanged, Name),
					this, "DataFlowDirection", m_dataFlowDirection))
				{
					m_dataFlowDirection = value;
					m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged("DataFlowDirection");
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[Browsable(false)]
		[TypeConverter(typeof (CommandTypeTypeConverter))]
		public CommandType UpdateCommandType
		{
			get
			{
				return m_updateCommandType;
			}
			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly, "UpdateCommandType" );
				if (m_updateCommandType == value)
					return;
				using (Transaction transaction = PropertyCommand<CommandType>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.SqlDataSourceUpdateCommandTypeChanged, Name),
					this, "UpdateCommandType", m_updateCommandType))
				{
					m_updateCommandType = value;
					m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged("UpdateCommandType");
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[Browsable(false)]
		[TypeConverter(typeof (CommandTypeTypeConverter))]
		public CommandType SelectCommandType
		{
			get
			{
				return m_selectCommandType;
			}
			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly, "SelectCommandType" );
				if (m_selectCommandType == value)
					return;
				using (Transaction transaction = PropertyCommand<CommandType>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.SqlDataSourceSelectCommandTypeChanged, Name),
					this, "SelectCommandType", m_selectCommandType))
				{
					m_selectCommandType = value;
					m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged("SelectCommandType");
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[Browsable( false )]
		public List<IDataParameter> SelectCommandParameters
		{
			get
			{
				// Created on first read so callers can add parameters without a null check; the
				// setter can still store null, which the next read replaces with an empty list.
				if (m_selectCommandParameters == null)
					m_selectCommandParameters = new List<IDataParameter>();
				return m_selectCommandParameters;
			}
			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly, "SelectCommandParameters" );
				// Skips only when both lists are non-null and hold the same parameter objects in
				// the same order; assigning null always records a change.
				if (m_selectCommandParameters != null && value != null && Equals( m_selectCommandParameters, value ))
					return;
				using (Transaction transaction = PropertyCommand<List<IDataParameter>>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.SqlDataSourceSelectCommandParametersChanged, Name),
					this, "SelectCommandParameters", m_selectCommandParameters))
				{
					m_selectCommandParameters = value;
					m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged("SelectCommandParameters");
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[Browsable(false)]
		public List<IDataParameter> UpdateCommandParameters
		{
			get
			{
				if (m_updateCommandParameters == null)
					m_updateCommandParameters = new List<IDataParameter>();
				return m_updateCommandParameters;
			}
			set
			{
				Constraints.CheckNotIsReadOnly( IsReadOnly, "UpdateCommandParameters" );
				if (m_updateCommandParameters != null && value != null && Equals( m_updateCommandParameters, value ))
					return;
				using (Transaction transaction = PropertyCommand<List<IDataParameter>>.CreateTransaction(UndoPolicy, StringUtilities.Format(Strings.SqlDataSourceUpdateCommandParametersChanged, Name),
					this, "UpdateCommandParameters", m_updateCommandParameters))
				{
					m_updateCommandParameters = value;
					m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged("UpdateCommandParameters");
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		[Browsable( false )]
		public SQLConnector Connector
		{
			get
			{
				// Returns null, and retries on the next read, when Owner is not a Presentation, no
				// locator is set, the node is not found in the project taken from
				// presentation.Owner.Owner, or the node's stored object is not an SQLConnector.
				if (m_connector == null)
				{
					Presentation presentation = Owner as Presentation;
					ProjectItemBoundObject project = presentation != null ? presentation.Owner.Owner : null;
					ITaggedObjectTreeNode objectNode = m_connectorLocator != null ? m_connectorLocator.Find( project ) as ITaggedObjectTreeNode : null;
					m_connector = objectNode != null ? objectNode.StoredObject as SQLConnector : null;
				}

				return m_connector;
			}
		}

		#endregion
		
		#region Methods

		public static SqlConnectorDataSourceDescriptor Load( ICustomDeserializer deserializer )
		{
			SqlConnectorDataSourceDescriptor descriptor = new SqlConnectorDataSourceDescriptor( deserializer );
			// Runs the deserialization callback with a null sender once all fields have been read.
			descriptor.OnDeserialization( null );
			return descriptor;
		}

		public static ParameterValuesCollection GetRuntimeParameterValues( SqlConnectorDataSourceDescriptor descriptor )
		{
			// The Owner supplies the parameter descriptors; an owner that does not implement the
			// provider interface causes an exception.
			IDataSourcesAndParametersDescriptorsProvider provider = descriptor.Owner as IDataSourcesAndParametersDescriptorsProvider;
			if (provider == null)
				throw new Exception( Strings.ParametersProviderNotFound );
			return SqlConnectorCommandHelper.GetRuntimeParameterValues(descriptor.GetExplotableParameters(), provider.ParameterDescriptors, descriptor.Owner);
		}

		/// <summary>
		/// Takes the descriptors directly, so the Owner is used only as the context passed to the
		/// helper.
		/// </summary>
		public static ParameterValuesCollection GetRuntimeParameterValues( SqlConnectorDataSourceDescriptor dataSource, IParameterDescriptorsCollection paramDescriptors )
		{
			return SqlConnectorCommandHelper.GetRuntimeParameterValues(dataSource.GetExplotableParameters(), paramDescriptors, dataSource.Owner);
		}

		private bool TryQuerySchema( DbDataAdapter adapter, out DataTable table )
		{
			table = new DataTable( TableName );
			try
			{
				// SchemaType.Mapped applies the adapter's table mappings to the schema; any
				// failure is traced and returns false, leaving table as the new empty table.
				adapter.FillSchema( table, SchemaType.Mapped );
				return true;
			}
			catch (Exception e)
			{
				SQLConnector.Trace.TraceData( TraceEventType.Error, 0, e );
				return false;
			}
		}

		private bool TryQueryTable( DbDataAdapter adapter, out DataTable table )
		{
			table = new DataTable( TableName );
			try
			{
				// Fallback that runs the whole select; QuerySchema clears the rows afterwards.
				adapter.Fill( table );
				return true;
			}
			catch (Exception e)
			{
				SQLConnector.Trace.TraceData( TraceEventType.Error, 0, e );
				return false;
			}
		}

		/// <summary>
		/// Uses reference inequality item by item, so equal but distinct parameter objects count as
		/// different; two lists of two items holding the same objects in the same order return
		/// true. Both lists must be non-null.
		/// </summary>
		private bool Equals( List<IDataParameter> list1, List<IDataParameter> list2 )
		{
			if (list1 == null)
				throw new ArgumentNullException( "list1" );
			if (list2 == null)
				throw new ArgumentNullException( "list2" );
			if (list1.Count != list2.Count)
				return false;
			if (list1.Count == 0)
				return true;
			for (int i = 0; i < list1.Count; i++)
			{
				if (list1[i] != list2[i])
					return false;
			}
			return true;
		}
		#endregion
	}
}
