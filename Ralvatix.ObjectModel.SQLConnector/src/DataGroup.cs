using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using System.Security;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector.DataAccess;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.ObjectModel.SQLConnector.TypeConverters;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

using StringUtilities = Ralvatix.Tools.Utilities.StringUtilities;
using Ralvatix.Tools;
using System.Runtime.CompilerServices;

namespace Ralvatix.ObjectModel.SQLConnector
{
	/// <summary>
	/// 	A call packet class which represents call packet item.
	/// </summary>
	[Serializable]
	public class DataGroup : TaggedObject, IDataTableProvider, ISqlConnectorCommand, IReadOnlyState, IEditableObject
	{
		#region Constants

		private bool m_isEdited;
		private IDictionary m_backupData;

		/// <summary>
		/// 	The minimum polling period.
		/// </summary>
		public const int MinPoolingPeriod = 100;
		/// <summary>
		/// 	The maximum pooling period.
		/// </summary>
		public const int MaxPoolingPeriod = 100000;

		/// <summary>
		/// 	The name of the connection string property.
		/// </summary>
		public const string ConnectionStringProperty = "ConnectionString";
		/// <summary>
		/// 	The name of the insert command text property.
		/// </summary>
		public const string InsertCommandTextProperty = "InsertCommandText";
		/// <summary>
		/// 	The name of the delete command text property.
		/// </summary>
		public const string DeleteCommandTextProperty = "DeleteCommandText";
		/// <summary>
		/// 	The name of the select command text property.
		/// </summary>
		public const string SelectCommandTextProperty = "SelectCommandText";
		/// <summary>
		/// 	The name of the update command text property.
		/// </summary>
		public const string UpdateCommandTextProperty = "UpdateCommandText";
		/// <summary>
		/// 	The name of the polling period property.
		/// </summary>
		public const string PoolingPeriodProperty = "PoolingPeriod";
		/// <summary>
		/// 	The name of the data flow direction property.
		/// </summary>
		public const string DataFlowDirectionProperty = "DataFlowDirection";
		/// <summary>
		/// 	The name of the date time kind property.
		/// </summary>
		public const string DateTimeKindProperty = "DateTimeKind";

		/// <summary>
		/// 	The tag name template.
		/// </summary>
		public static readonly string TagNameTemplate = Strings.Tag + "# ";
		/// <summary>
		/// The name of the system tag.
		/// </summary>
		public static readonly string SystemTagName = "System";
		/// <summary>
		/// 	The connection string attribute name.
		/// </summary>
		public static readonly string ConnectionStringAttributeName = "ConnectionString";
		/// <summary>
		/// 	The is refresh enabled attribute name.
		/// </summary>
		public static readonly string IsRefreshEnabledAttributeName = "IsRefreshEnabled";
		/// <summary>
		/// 	The select command text attribute name.
		/// </summary>
		public static readonly string SelectCommandTextAttributeName = "SelectCommandText";
		/// <summary>
		/// 	The update command text attribute name.
		/// </summary>
		public static readonly string UpdateCommandTextAttributeName = "UpdateCommandText";
		/// <summary>
		/// 	The polling period attribute name.
		/// </summary>
		public static readonly string PoolingPeriodAttributeName = "PoolingPeriod";
		/// <summary>
		/// 	The select error attribute name.
		/// </summary>
		public static readonly string SelectErrorAttributeName = "SelecteError";
		/// <summary>
		/// 	The update error attribute name.
		/// </summary>
		public static readonly string UpdateErrorAttributeName = "UpdateError";
		/// <summary>
		/// 	The row count attribute name.
		/// </summary>
		public static readonly string RowCountAttributeName = "RowCount";
		/// <summary>
		/// 	The column count attribute name.
		/// </summary>
		public static readonly string ColumnCountAttributeName = "ColumnCount";
		/// <summary>
		/// 	The version of the serialization.
		/// </summary>
		private const int Version = 2;

		#endregion // Constants		

		#region Fields

		private System.Guid m_id = System.Guid.NewGuid();

		private int m_poolingPeriod = 250;
		private string m_selectCommandText = string.Empty;
		private string m_updateCommandText = string.Empty;
		private CommandType m_selectCommandType = CommandType.Text;
		private CommandType m_updateCommandType = CommandType.Text;

		DataFlowDirection m_dataFlowDirection = DataFlowDirection.ReadAndWrite;
		private List<IDataParameter> m_selectCommandParameters;
		private List<IDataParameter> m_updateCommandParameters;

		private SQLConnector m_connector;
		// Стиль времени.
		private DateTimeSpecify _dateTimeKind;
		#endregion // Fields

		#region Events

		/// <summary>Наступает при изменении свойства SelectCommandText.</summary>
		[Browsable(false)]
		public event EventHandler SelectCommandTextChanged;
		/// <summary>Наступает при изменении свойства UpdateCommandText.</summary>
		[Browsable(false)]
		public event EventHandler UpdateCommandTextChanged;
		/// <summary>Наступает при изменении свойства PoolingPeriodProperty.</summary>
		[Browsable(false)]
		public event EventHandler PoolingPeriodChanged;
		/// <summary>Наступает при изменении свойства DataFlowDirection.</summary>
		[Browsable(false)]
		public event EventHandler DataFlowDirectionChanged;
		/// <summary>Происходит при изменении свойства <see cref="DateTimeKind"/>.</summary>
		[Browsable(false)]
		public event EventHandler DateTimeKindChanged;

		#endregion // Events

		#region Constructors

		/// <summary>
		/// 	Initializes a new instance of the
		/// 	<see cref="DataGroup" />
		/// 	class.
		/// </summary>
		protected DataGroup()
		{
		}

		/// <summary>
		/// 	Initializes a new instance of the
		/// 	<see cref="DataGroup" />
		/// 	class.
		/// </summary>
		/// <param name="connector">
		/// 	The <see cref="SQLConnector" />.
		/// </param>
		protected DataGroup(SQLConnector connector) : this()
		{
			m_connector = connector;
		}

		/// <summary>
		/// 	Initializes a new instance of the
		/// 	<see cref="DataGroup" />
		/// 	class.
		/// </summary>
		/// <param name="info">
		/// 	The info.
		/// </param>
		/// <param name="context">
		/// 	The context.
		/// </param>
		protected DataGroup(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			if (info == null)
				throw new ArgumentNullException("info", Strings.ArgumentNull);

			if (Ralvatix.Tools.Utilities.SerializationUtilities.IsValueExists("ID", info))
				m_id = (System.Guid)info.GetValue("ID", typeof(System.Guid));
			else
				m_id = System.Guid.NewGuid();

			m_poolingPeriod = info.GetInt32(PoolingPeriodProperty);
			// Проверка загружаемого свойства на допустимость.
			if (m_poolingPeriod < MinPoolingPeriod)
				m_poolingPeriod = MinPoolingPeriod;
			m_selectCommandText = info.GetString("SelectCommand");
			m_updateCommandText = info.GetString("UpdateCommand");
			m_selectCommandType = (CommandType)info.GetValue("SelectCommandType", typeof(CommandType));
			m_updateCommandType = (CommandType)info.GetValue("UpdateCommandType", typeof(CommandType));
			m_selectCommandParameters = (List<IDataParameter>)info.GetValue("SelectCommandParameters", typeof(List<IDataParameter>));
			m_updateCommandParameters = (List<IDataParameter>)info.GetValue("UpdateCommandParameters", typeof(List<IDataParameter>));
			if (Ralvatix.Tools.Utilities.SerializationUtilities.IsValueExists(DataFlowDirectionProperty, info))
				m_dataFlowDirection = (DataFlowDirection)info.GetValue(DataFlowDirectionProperty, typeof(DataFlowDirection));
			else
				m_dataFlowDirection = DataFlowDirection.ReadAndWrite;
			_dateTimeKind = SerializationUtilities.GetValue<DateTimeSpecify>(info, DateTimeKindProperty);
		}

		DataGroup(ICustomDeserializer deserializer)
					: base(deserializer)
		{
			int version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, DataGroup.Version);

			Action ReadOld = new Action(() =>
			{
				m_poolingPeriod = deserializer.ReadInt32();
				// Проверка загружаемого свойства на допустимость.
				if (m_poolingPeriod < MinPoolingPeriod)
					m_poolingPeriod = MinPoolingPeriod;
				m_id = CustomSerializerHelper.ReadGuid(deserializer);
				m_selectCommandText = deserializer.ReadString();
				m_selectCommandType = (CommandType)deserializer.ReadInt32();
				m_selectCommandParameters = (List<IDataParameter>)CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
				m_updateCommandText = deserializer.ReadString();
				m_updateCommandType = (CommandType)deserializer.ReadInt32();
				m_updateCommandParameters = (List<IDataParameter>)CustomSerializerHelper.ReadWithBinaryFormatter(deserializer);
				m_dataFlowDirection = (DataFlowDirection)deserializer.ReadInt32();
			});

			Action ReadNew = new Action(() =>
			{
				_dateTimeKind = (DateTimeSpecify)deserializer.ReadInt32();
			});

			// Чтение версии 1.
			if (version == 1)
				ReadOld();
			// Чтение версии 2, позволяет добавлять свойства, если версия старше, то игнорируется.
			else if (version == 2)
			{
				ReadOld();
				ReadNew();
			}
		}

		#endregion // Constructors

		#region Properties

		/// <summary>
		/// Gets the DataTable.
		/// </summary>
		/// <value>The DataTable.</value>
		[Browsable(false)]
		public DataTable DataTable
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get
			{
				DataTable dataTable = new DataTable(this.Name);
				try
				{
					using (DbDataAdapter dataAdapter = SqlConnectorCommandHelper.CreateAdapter(this))
						dataAdapter.Fill(dataTable);
				}
				catch (Exception exception)
				{
					Trace.TraceData(TraceEventType.Warning, 0, exception);
					throw;
				}

				return dataTable;
			}
		}

		/// <summary>
		/// 	Gets the SELECT command text.
		/// </summary>
		/// <value>
		/// 	The SELECT command text.
		/// </value>
		[LDisplayName("SelectCommandText")]
		[LCategory("Basic")]
		[LDescription("SelectCommandTextDescription")]
		public string SelectCommandText
		{
			get { return m_selectCommandText; }
			set
			{
				if (IsReadOnly)
					throw new InvalidOperationException(Strings.NotSupported_ReadOnly);
				if (value == null)
					throw new ArgumentNullException(SelectCommandTextProperty, Strings.ArgumentNull);

				object undoToken = null;
				if (UndoPolicy.CanUndo())
					undoToken = UndoPolicy.BeginTransaction(
						new SimpleUndoCommand(
							String.Format(Ralvatix.ObjectModel.SQLConnector.Resources.Strings.Query_changed, Strings.SelectCommandText),
							this,
							SelectCommandTextProperty,
							m_selectCommandText));
				try
				{
					m_selectCommandText = value;
					IsDirty = true;
					OnSelectCommandTextChanged();
				}
				catch
				{
					UndoPolicy.RollbackTransaction(undoToken);
					throw;
				}
				UndoPolicy.CommitTransaction(undoToken);
			}
		}

		/// <summary>
		/// 	Gets the UPDATE command text.
		/// </summary>
		/// <value>
		/// 	The UPDATE command text.
		/// </value>
		[LDisplayName("UpdateCommandText")]
		[LCategory("Basic")]
		[LDescription("UpdateCommandTextDescription")]
		public string UpdateCommandText
		{
			get { return m_updateCommandText; }
			set
			{
				if (IsReadOnly)
					throw new InvalidOperationException(Strings.NotSupported_ReadOnly);
				if (value == null)
					throw new ArgumentNullException(UpdateCommandTextProperty, Strings.ArgumentNull);

				object undoToken = null;
				if (UndoPolicy.CanUndo())
					undoToken = UndoPolicy.BeginTransaction(
						new SimpleUndoCommand(
							String.Format(Ralvatix.ObjectModel.SQLConnector.Resources.Strings.Query_changed, Strings.UpdateCommandText),
							this,
							UpdateCommandTextProperty,
							m_updateCommandText));
				try
				{
					m_updateCommandText = value;
					IsDirty = true;
					OnUpdateCommandTextChanged();
				}
				catch
				{
					UndoPolicy.RollbackTransaction(undoToken);
					throw;
				}
				UndoPolicy.CommitTransaction(undoToken);
			}
		}

		/// <summary>
		/// Gets the pooling period.
		/// </summary>
		/// <value>The pooling period.</value>
		[Browsable(true)]
		[LDisplayName("PoolingPeriod")]
		[LCategory("Basic")]
		[LDescription("PoolingPeriodDescription")]
		public int PoolingPeriod
		{
			get
			{
				return m_poolingPeriod;
			}
			set
			{
				if (m_poolingPeriod == value)
					return;

				// Если значение не принадлежит требуемому диапазону
				if (value < MinPoolingPeriod || value > MaxPoolingPeriod)
				{
					// Если свойство создано в режиме проектирования, то выбрасывается исключение.
					if (IsDesignMode)
						throw new ArgumentOutOfRangeException(Strings.PoolingPeriod, String.Format(Strings.ArgumentOutOfRange, Strings.PoolingPeriod, value, MinPoolingPeriod, MaxPoolingPeriod));
					// Если свойство загружается, то корректируется значение и код выполняется дальше без исключения..
					value = value < MinPoolingPeriod ? MinPoolingPeriod : MaxPoolingPeriod;
				}

				object undoToken = null;
				if (UndoPolicy.CanUndo())
					undoToken = UndoPolicy.BeginTransaction(
						new SimpleUndoCommand(Strings.PoolingPeriod_changed,
							this, PoolingPeriodProperty, m_poolingPeriod));
				try
				{
					int oldPollingPeriod = m_poolingPeriod;
					m_poolingPeriod = value;
					IsDirty = true;
					OnPoolingPeriodChanged(oldPollingPeriod);
				}
				catch
				{
					UndoPolicy.RollbackTransaction(undoToken);
					throw;
				}
				UndoPolicy.CommitTransaction(undoToken);
			}
		}

		[Browsable(true)]
		[LDisplayName("DataFlowDirection")]
		[LCategory("Basic")]
		[LDescription("DataFlowDirectionDescription")]
		public DataFlowDirection DataFlowDirection
		{
			get
			{
				return m_dataFlowDirection;
			}
			set
			{
				if (IsReadOnly)
					throw new InvalidOperationException(Strings.NotSupported_ReadOnly);

				object undoToken = null;
				if (UndoPolicy.CanUndo())
					undoToken = UndoPolicy.BeginTransaction(
						new SimpleUndoCommand(
							String.Format(Ralvatix.ObjectModel.SQLConnector.Resources.Strings.Query_changed, Strings.DataFlowDirection),
							this,
							DataFlowDirectionProperty,
							m_dataFlowDirection));
				try
				{
					m_dataFlowDirection = value;
					IsDirty = true;
					OnDataFlowDirectionChanged();
				}
				catch
				{
					UndoPolicy.RollbackTransaction(undoToken);
					throw;
				}
				UndoPolicy.CommitTransaction(undoToken);
			}
		}

		/// <summary>
		/// Gets the type of the update command.
		/// </summary>
		/// <value>The type of the update command.</value>
		[TypeConverter(typeof(CommandTypeTypeConverter))]
		[Browsable(false)]
		public CommandType UpdateCommandType
		{
			get { return m_updateCommandType; }
			set { m_updateCommandType = value; }
		}

		/// <summary>
		/// Gets the type of the select command.
		/// </summary>
		/// <value>The type of the select command.</value>
		[TypeConverter(typeof(CommandTypeTypeConverter))]
		[Browsable(false)]
		public CommandType SelectCommandType
		{
			get { return m_selectCommandType; }
			set { m_selectCommandType = value; }
		}

		/// <summary>
		/// Gets or sets the select command parameters.
		/// </summary>
		/// <value>The select command parameters.</value>
		[Browsable(false)]
		public List<IDataParameter> SelectCommandParameters
		{
			get { return m_selectCommandParameters; }
			set { m_selectCommandParameters = value; }
		}

		[Browsable(false)]
		public List<IDataParameter> UpdateCommandParameters
		{
			get { return m_updateCommandParameters; }
			set { m_updateCommandParameters = value; }
		}

		/// <summary>
		/// Gets the trace source.
		/// </summary>
		/// <value>The trace source.</value>
		[Browsable(false)]
		public static TraceSource Trace
		{
			get { return SQLConnector.Trace; }
		}

		/// <summary>
		/// Gets the connector.
		/// </summary>
		/// <value>The connector.</value>
		[Browsable(false)]
		public SQLConnector Connector
		{
			get
			{
				return m_connector;
			}
		}

		/// <summary>
		/// Gets the is refresh enabled.
		/// </summary>
		/// <value>The is refresh enabled.</value>
		[Browsable(false)]
		public bool IsRefreshEnabled
		{
			get { return true; }
		}

		/// <summary>
		/// Определяет, в какой зоне представлено время.
		/// </summary>
		[LDisplayName("DateTimeKind")]
		[LCategory("Basic")]
		[LDescription("DateTimeKindDescription")]
		public DateTimeSpecify DateTimeKind
		{
			get { return _dateTimeKind; }
			set
			{
				if (_dateTimeKind == value)
					return;

				Constraints.CheckNotIsReadOnly(IsReadOnly, Strings.NotSupported_ReadOnly);
				using (Transaction transaction = SimpleUndoCommand.CreateTransaction(
					UndoPolicy,
					Strings.DateTimeKindPropertyChanged,
					this,
					DataGroup.DateTimeKindProperty,
					_dateTimeKind))
				{
					_dateTimeKind = value;
					IsDirty = true;
					OnDateTimeKindChanged();

					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		#endregion // Properties

		#region Methods

		/// <summary>
		/// 	Loads the specified deserializer.
		/// </summary>
		/// <param name="deserializer">
		/// 	The deserializer.
		/// </param>
		/// <returns>
		/// 	The new object.
		/// </returns>
		public static object Load(ICustomDeserializer deserializer)
		{
			return new DataGroup(deserializer);
		}

		/// <summary>
		/// 	Creates the specified connector.
		/// </summary>
		/// <param name="connector">
		/// 	The connector.
		/// </param>
		/// <returns>
		/// 	The new <see cref="DataGroup" />.
		/// </returns>
		public static DataGroup Create(SQLConnector connector)
		{
			DataGroup instance = new DataGroup(connector);
			instance.AfterCreate();
			return instance;
		}

		/// <summary>
		/// 	Returns a new, unreferenced copy of the object.
		/// </summary>
		/// <returns>
		/// 	A new, unreferenced copy of the object.
		/// </returns>
		public override object Clone()
		{
			DataGroup callPacketItem = (DataGroup)base.Clone();
			callPacketItem.SelectCommandTextChanged = null;
			callPacketItem.UpdateCommandTextChanged = null;
			callPacketItem.PoolingPeriodChanged = null;
			callPacketItem.DataFlowDirectionChanged = null;
			callPacketItem.DateTimeKindChanged = null;
			return callPacketItem;
		}

		/// <summary>
		/// 	Creating the run time object.
		/// </summary>
		/// <param name="node">
		/// 	The node.
		/// </param>
		/// <returns>
		/// 	Runtime object.
		/// </returns>
		public override TaggedObjectRuntime CreateRuntimeObject(
			TaggedObjectPrimaryTreeNode node)
		{
			return new DataGroupRuntime(node);
		}

		/// <summary>
		/// Do the clone with context.
		/// </summary>
		/// <param name="context">The context.</param>
		/// <returns></returns>
		protected override TaggedObject CloneWithContext(CloneContext context)
		{
			DataGroup obj = (DataGroup)base.CloneWithContext(context);
			// Generate new connector id.
			obj.m_id = System.Guid.NewGuid();
			obj.m_isEdited = false;
			// Reset connector.
			obj.m_connector = null;
			// Reset backup data.
			obj.m_backupData = null;
			return obj;
		}

		/// <summary>
		/// Определяет, допускается ли изменение указанного свойства.
		/// </summary>
		/// <param name="propertyName"></param>
		/// <returns></returns>
		public override bool GetPropertyReadOnlyState(string propertyName)
		{
			if (propertyName.Equals(ConnectionStringProperty)
				|| propertyName.Equals(SelectCommandTextProperty)
				|| propertyName.Equals(UpdateCommandTextProperty)
				|| propertyName.Equals(DeleteCommandTextProperty)
				|| propertyName.Equals(InsertCommandTextProperty))
				return true;

			return base.GetPropertyReadOnlyState(propertyName);
		}

		/// <summary>
		/// 	When overridden in a derived class, sets the
		///     <see cref="T:System.Runtime.Serialization.SerializationInfo" />
		/// 	 with information about the exception.
		/// </summary>
		/// <param name="info">
		/// 	The <see cref="T:System.Runtime.Serialization.SerializationInfo" /> that holds the serialized object data about the exception being thrown.
		/// </param>
		/// <param name="context">
		/// 	The <see cref="T:System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.
		/// </param>
		/// <exception cref="T:System.Security.SecurityException">
		///     <see href="http://msdn.microsoft.com/en-us/library/4bk8629s(VS.100)" />
		/// 	The caller of this method does not have the required
		/// 	permission.</exception>
		[SecurityPermission(
			SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(
			SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue(PoolingPeriodProperty, m_poolingPeriod);
			info.AddValue("ID", m_id);
			info.AddValue("SelectCommand", m_selectCommandText);
			info.AddValue("SelectCommandType", m_selectCommandType);
			info.AddValue("SelectCommandParameters", m_selectCommandParameters);
			info.AddValue("UpdateCommand", m_updateCommandText);
			info.AddValue("UpdateCommandType", m_updateCommandType);
			info.AddValue("UpdateCommandParameters", m_updateCommandParameters);
			info.AddValue(DataFlowDirectionProperty, m_dataFlowDirection);
			info.AddValue(DateTimeKindProperty, _dateTimeKind);
		}

		/// <summary>
		/// Serializes using the specified serializer.
		/// </summary>
		/// <param name="serializer">The serializer.</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);

			serializer.Write(Version);
			serializer.Write(m_poolingPeriod);
			CustomSerializerHelper.WriteGuid(serializer, m_id);
			serializer.Write(m_selectCommandText);
			serializer.Write((int)m_selectCommandType);
			CustomSerializerHelper.WriteWithBinaryFormatter(
				serializer, m_selectCommandParameters);
			serializer.Write(m_updateCommandText);
			serializer.Write((int)m_updateCommandType);
			CustomSerializerHelper.WriteWithBinaryFormatter(
				serializer, m_updateCommandParameters);
			serializer.Write((int)m_dataFlowDirection);
			// New serizlize property.
			serializer.Write((int)_dateTimeKind);
		}

		#region IEditableObject Members

		public void BeginEdit()
		{
			if (!m_isEdited)
			{
				m_backupData = new Hashtable();
				m_backupData[SelectCommandTextProperty] = m_selectCommandText;
				m_backupData["SelectCommandParameters"] = m_selectCommandParameters;

				m_backupData[UpdateCommandTextProperty] = m_updateCommandText;
				m_backupData["UpdateCommandParameters"] = m_updateCommandParameters;

				m_backupData[PoolingPeriodProperty] = m_poolingPeriod;
				m_backupData["Name"] = Name;

				m_backupData[DataFlowDirectionProperty] = m_dataFlowDirection;
				m_backupData[DateTimeKindProperty] = _dateTimeKind;
				m_backupData["IsDirty"] = IsDirty;
				m_isEdited = true;
			}
		}

		public void EndEdit()
		{
			if (m_isEdited)
			{
				try
				{
					CheckParameters();
					ReBuildTags();
					m_backupData = null;
					m_isEdited = false;
				}
				catch
				{
					(this as IEditableObject).CancelEdit();
					BeginEdit();
					throw;
				}
			}
		}

		private static List<string> GetUserParameters(CommandType commandType, IEnumerable<IDataParameter> dataParameters)
		{
			List<string> parameters = new List<string>();
			foreach (IDataParameter dataParameter in dataParameters)
			{
				// Check Parameters only on stored procedure.
				string directionAndType = string.Empty;
				if (commandType == CommandType.StoredProcedure)
					directionAndType = dataParameter.Direction.ToString() + dataParameter.DbType;
				parameters.Add(dataParameter.ParameterName + directionAndType);
			}
			return parameters;
		}

		private List<string> GetAutoParameters(CommandType commandType, string text)
		{
			List<string> parameters = new List<string>();
			DataProviderBase dataProvider = m_connector.DataProvider;
			if (commandType == CommandType.Text)
				parameters = dataProvider.GetParameters(text);
			else if (commandType == CommandType.StoredProcedure)
			{
				using (IDbConnection connection = dataProvider.CreateConnection())
				{
					connection.ConnectionString = m_connector.ConnectionString;
					using (DbCommand command = (DbCommand)dataProvider.CreateCommand(connection))
					{
						command.CommandText = text;
						command.CommandType = commandType;
						if (command.Connection.State != ConnectionState.Open)
							command.Connection.Open();

						if (command.Connection.State == ConnectionState.Open)
						{
							dataProvider.DeriveParameters(command);

							foreach (DbParameter p in command.Parameters)
								parameters.Add(p.ParameterName + p.Direction + p.DbType);
							command.Connection.Close();
						}
					}
				}
			}
			return parameters;
		}

		private static void CompareLists(bool write, ProviderParametersType parametersType, string text, ICollection<string> list1, ICollection<string> list2)
		{
			if (list1.Count != list2.Count)
				throw new SQLConnectorException(
					string.Format(Strings.QueryParametersError,
						write ? Strings.Writing : Strings.Reading,
						Strings.Count,
						"(" + list1.Count + " <> " + list2.Count + ")",
						text));

			if (parametersType == ProviderParametersType.Named)
			{
				foreach (string parameter in list1)
				{
					if (!list2.Contains(parameter))
						throw new SQLConnectorException(
							string.Format(Strings.QueryParametersError,
								write ? Strings.Writing : Strings.Reading,
								Strings.Names,
								Strings.Different,
								text));
				}
			}
		}

		// Check saved parameters and parameters in SelectCommandText and UpdateCommnadText
		private void CheckParameters()
		{
			if (SelectCommandType != CommandType.TableDirect)
				CompareLists(false, m_connector.DataProvider.ParametersType, SelectCommandText, GetUserParameters(SelectCommandType, this.SelectCommandParameters), GetAutoParameters(SelectCommandType, SelectCommandText));

			if (UpdateCommandType != CommandType.TableDirect)
				CompareLists(true, m_connector.DataProvider.ParametersType, UpdateCommandText, GetUserParameters(UpdateCommandType, this.UpdateCommandParameters), GetAutoParameters(UpdateCommandType, UpdateCommandText));
		}

		public void CancelEdit()
		{
			if (m_isEdited && m_backupData != null)
			{
				m_selectCommandText = (string)m_backupData[SelectCommandTextProperty];
				m_selectCommandParameters = (List<IDataParameter>)m_backupData["SelectCommandParameters"];

				m_updateCommandText = (string)m_backupData[UpdateCommandTextProperty];
				m_updateCommandParameters = (List<IDataParameter>)m_backupData["UpdateCommandParameters"];

				m_poolingPeriod = (int)m_backupData[PoolingPeriodProperty];
				string backUpName = (string)m_backupData["Name"];
				if (!Name.Equals(backUpName) && !string.IsNullOrEmpty(backUpName))
					Name = backUpName;

				m_dataFlowDirection = (DataFlowDirection)m_backupData[DataFlowDirectionProperty];
				_dateTimeKind = (DateTimeSpecify)m_backupData[DateTimeKindProperty];
				IsDirty = (bool)m_backupData["IsDirty"];
				m_backupData = null;
				m_isEdited = false;
			}
		}

		#endregion

		/// <summary>
		///Called when [projectitem changed].
		/// </summary>
		protected override void OnProjectItemChanged()
		{
			base.OnProjectItemChanged();

			if (ProjectItem != null)
			{
				m_connector = (SQLConnector)((Ralvatix.ObjectModel.Trees.ITreeNode)Owner.Owner).StoredObject;

				bool SQLSystemTagDescriptorExists = true;
				foreach (TagDescriptor descriptor in TagDescriptors)
				{
					if (descriptor is SQLSystemTagDescriptor)
					{
						SQLSystemTagDescriptorExists = false;
						break;
					}
				}

				if (SQLSystemTagDescriptorExists)
				{
					CreateSystemTag();
				}
				else
				{
					foreach (TagDescriptor descriptor in TagDescriptors)
					{
						Utilities.UpdateTagDescriptorTypeAfterProjectItemChanged(descriptor, ProjectItem);
					}
				}
			}
		}

		/// <summary>
		/// </summary>
		protected virtual void OnSelectCommandTextChanged()
		{
			if (SelectCommandTextChanged != null)
				SelectCommandTextChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// </summary>
		protected virtual void OnUpdateCommandTextChanged()
		{
			if (UpdateCommandTextChanged != null)
				UpdateCommandTextChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Called when [pooling period changed].
		/// </summary>
		/// <param name="oldPoolingPeriod">The old pooling period.</param>
		protected virtual void OnPoolingPeriodChanged(int oldPoolingPeriod)
		{
			if (PoolingPeriodChanged != null)
				PoolingPeriodChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// Fires the <see cref="DataFlowDirectionChanged"/> event.
		/// </summary>
		protected virtual void OnDataFlowDirectionChanged()
		{
			if (DataFlowDirectionChanged != null)
				DataFlowDirectionChanged(this, EventArgs.Empty);
		}
		/// <summary>
		/// Вызывает событие <see cref="DateTimeKindChanged"/>.
		/// </summary>
		protected virtual void OnDateTimeKindChanged()
		{
			if (DateTimeKindChanged != null)
				DateTimeKindChanged(this, EventArgs.Empty);
		}

		/// <summary>Получает константу DateTimeKind.</summary>
		internal System.DateTimeKind GetDateTimeKind()
		{
			if (_dateTimeKind == DateTimeSpecify.Utc)
				return System.DateTimeKind.Utc;
			return System.DateTimeKind.Local;
		}

		private void CreateSystemTag()
		{
			TagDescriptorType tagType = new TagDescriptorType();
			tagType.AttributeDescriptors.Add(
				new AttributeDescriptor(
					ConnectionStringAttributeName,
					Ralvatix.ObjectModel.SQLConnector.Resources.Strings.ConnectionStringAttributeName,
					Ralvatix.Tools.AttributeValue.TypeCode.String));
			tagType.AttributeDescriptors.Add(
				new AttributeDescriptor(
					SelectCommandTextAttributeName,
					Ralvatix.ObjectModel.SQLConnector.Resources.Strings.SelectCommandTextAttributeName,
					Ralvatix.Tools.AttributeValue.TypeCode.String));
			tagType.AttributeDescriptors.Add(
				new AttributeDescriptor(
					UpdateCommandTextAttributeName,
					Ralvatix.ObjectModel.SQLConnector.Resources.Strings.UpdateCommandTextAttributeName,
					Ralvatix.Tools.AttributeValue.TypeCode.String));
			tagType.AttributeDescriptors.Add(
				new AttributeDescriptor(
					SelectErrorAttributeName,
					Ralvatix.ObjectModel.SQLConnector.Resources.Strings.SelectErrorAttributeName,
					Ralvatix.Tools.AttributeValue.TypeCode.String));
			tagType.AttributeDescriptors.Add(
				new AttributeDescriptor(
					UpdateErrorAttributeName,
					Ralvatix.ObjectModel.SQLConnector.Resources.Strings.UpdateErrorAttributeName,
					Ralvatix.Tools.AttributeValue.TypeCode.String));
			tagType.AttributeDescriptors.Add(
				new AttributeDescriptor(
					RowCountAttributeName,
					Ralvatix.ObjectModel.SQLConnector.Resources.Strings.RowCountAttributeName,
					Ralvatix.Tools.AttributeValue.TypeCode.Int32));
			tagType.AttributeDescriptors.Add(
				new AttributeDescriptor(
					ColumnCountAttributeName,
					Ralvatix.ObjectModel.SQLConnector.Resources.Strings.ColumnCountAttributeName,
					Ralvatix.Tools.AttributeValue.TypeCode.Int32));
			tagType.AttributeDescriptors.Add(
				new AttributeDescriptor(
					PoolingPeriodAttributeName,
					Ralvatix.ObjectModel.SQLConnector.Resources.Strings.PoolingPeriodAttributeName,
					Ralvatix.Tools.AttributeValue.TypeCode.Int32));
			tagType.AttributeDescriptors.Add(
				new AttributeDescriptor(
					IsRefreshEnabledAttributeName,
					Ralvatix.ObjectModel.SQLConnector.Resources.Strings.IsRefreshEnabledAttributeName,
					Ralvatix.Tools.AttributeValue.TypeCode.Boolean));

			IProjectItem projectItem = ProjectItem ?? (Connector != null ? Connector.ProjectItem : null);

			if (projectItem != null)
			{
				tagType = Utilities.EnsureTagDescriptorTypeExistsInLib(
					projectItem, tagType, GetType().FullName.Replace('.', '_'), false);
			}

			if (Connector != null)
				Connector.UndoPolicy.DisableUndo();
			try
			{
				tagType = Utilities.EnsureTagDescriptorTypeExistsInLib(
											ProjectItem, tagType);
				TagDescriptors.Insert(0, new SQLSystemTagDescriptor(SystemTagName, tagType));
			}
			finally
			{
				if (Connector != null)
					Connector.UndoPolicy.EnableUndo();
			}
		}

		private void ReBuildTags()
		{
			using (DataTable dataTable = new DataTable(this.Name))
			{
				using (DbDataAdapter dataAdapter = SqlConnectorCommandHelper.CreateAdapter(this))
					dataAdapter.Fill(dataTable);
				object undoToken = null;
				if (m_connector.UndoPolicy.CanUndo())
					undoToken = m_connector.UndoPolicy.BeginTransactionSequence(Ralvatix.Tools.Utilities.StringUtilities.Format(Ralvatix.ObjectModel.SQLConnector.Resources.Strings.SQLConnectorUpdateTags, Name));

				try
				{
					using (LongProcessUI ru = new LongProcessUI(
						dataTable.Rows.Count * 3 + TagDescriptors.Count, Ralvatix.Tools.Utilities.StringUtilities.Format(Strings.ApplyDataToConnector, Name)))
					{
						RemoveAllDataGroupTagDescriptors();
						AddNewDataGroupTagDescriptors(dataTable);

						if (LongProcessUIStateRegistrator.IsCancelled)
							m_connector.UndoPolicy.RollbackTransactionSequence(undoToken);
						else
							m_connector.UndoPolicy.CommitTransactionSequence(undoToken);
					}
				}
				catch
				{
					m_connector.UndoPolicy.RollbackTransactionSequence(undoToken);
					throw;
				}
			}
		}

		private void RemoveAllDataGroupTagDescriptors()
		{
			string stepText = string.Format(Ralvatix.ObjectModel.SQLConnector.Resources.Strings.Steps, 1, 4);
			while (true)
			{
				TagDescriptor tagDescriptor = null;
				foreach (TagDescriptor descriptor in TagDescriptors)
				{
					if (LongProcessUIStateRegistrator.IsCancelled)
						break;

					if (descriptor is SQLTagDescriptor)
						tagDescriptor = descriptor;
				}

				if (tagDescriptor == null)
					break;

				string text = stepText + ". " + Ralvatix.ObjectModel.SQLConnector.Resources.Strings.Removing + " " + tagDescriptor.Name;
				TagDescriptors.Remove(tagDescriptor);
				LongProcessUI.DoStep(text, false, true);
			}
		}

		private void AddNewDataGroupTagDescriptors(System.Data.DataTable dataTable)
		{
			TagDescriptorType tagType = GetTagDescriptorType(dataTable);
			List<TagDescriptor> tagDescriptors = GetTagDescriptorsAndShowProgress(dataTable, tagType);
			if (LongProcessUIStateRegistrator.IsCancelled)
				return;

			List<string> stepsText = new List<string>();
			string stepText = string.Format(Ralvatix.ObjectModel.SQLConnector.Resources.Strings.Steps, 3, 4);
			stepsText.Add(stepText + ". " + Ralvatix.ObjectModel.SQLConnector.Resources.Strings.Adding);
			stepText = string.Format(Ralvatix.ObjectModel.SQLConnector.Resources.Strings.Steps, 4, 4);
			stepsText.Add(stepText + ". " + Ralvatix.ObjectModel.SQLConnector.Resources.Strings.RefreshingProject);

			TagDescriptors.AddRange(tagDescriptors, false, stepsText);
		}

		private TagDescriptorType GetTagDescriptorType(System.Data.DataTable dataTable)
		{
			TagDescriptorType tagType = new TagDescriptorType();
			foreach (DataColumn column in dataTable.Columns)
			{
				string name = ArrayUtilities.CreateUniqueName(tagType.AttributeDescriptors, column.ColumnName.Replace('.', '_'));
				tagType.AttributeDescriptors.Add(
					new AttributeDescriptor(
						Utilities.CreateNameWithRequireLength(name),
						column.ColumnName,
						Ralvatix.Tools.AttributeValue.GetValueTypeAsTypeCode(column.DataType)));
			}
			tagType = Utilities.EnsureTagDescriptorTypeExistsInLib(m_connector.ProjectItem, tagType, m_id.ToString(), true);
			return tagType;
		}

		private static List<TagDescriptor> GetTagDescriptorsAndShowProgress(System.Data.DataTable dataTable, TagDescriptorType tagType)
		{
			string stepText = string.Format(Ralvatix.ObjectModel.SQLConnector.Resources.Strings.Steps, 2, 4);
			int i = 0;
			List<TagDescriptor> tagDescriptors = new List<TagDescriptor>();
			do
			{
				if (LongProcessUIStateRegistrator.IsCancelled)
					break;

				TagDescriptor tagDescriptor = new SQLTagDescriptor(TagNameTemplate + i, tagType);
				tagDescriptors.Add(tagDescriptor);

				string text = stepText + ". " + Ralvatix.ObjectModel.SQLConnector.Resources.Strings.Creating + " " + tagDescriptor.Name;
				LongProcessUI.DoStep(text, false, true);
				i++;
			} while (i < dataTable.Rows.Count);
			return tagDescriptors;
		}

		#endregion // Methods

		#region Utility Classes

		#endregion // Utility Classes
	}
}
