/*
 * Holds a connection string and a data provider name, exposes them as editable, undoable
 * properties, and saves them through two serialization paths. Each setter rejects writes when
 * read-only and rejects null, ignores unchanged values, then changes the field inside an undo
 * transaction, marks the object dirty and raises a change event. Changing the provider outside
 * undo or redo also clears the connection string and rebuilds the cached DataProvider. Standard
 * serialization stores both values under named keys, while custom serialization writes a version
 * and then the two strings in a fixed order that the private constructor reads back.
 */
using System;
using System.ComponentModel;
using Ralvatix.Connectors.SQLConnector.Resources;

namespace Ralvatix.Connectors.SQLConnector {
	using System.ComponentModel.Design.Serialization;
	using System.Diagnostics;
	using System.Drawing.Design;
	using System.Runtime.Serialization;
	using System.Security.Permissions;

	using Ralvatix.Connectors.SQLConnector.DataAccess;
	using Ralvatix.ObjectModel;
	using Ralvatix.Tools;
	using Ralvatix.Tools.CustomSerialize;
	using Ralvatix.Tools.Logging;
	using Ralvatix.Tools.UndoServices;
	using Ralvatix.Tools.Utilities;

	#region SQLConnector

	[Serializable]
	[LDisplayName("SQLConnectorName")]
	public class SQLConnector : TaggedObject {
		#region fields

		/// <summary>
		/// Written first by Serialize and compared by the deserializing constructor with the value
		/// read back.
		/// </summary>
		const int Version = 1;

		/// <summary>
		/// These names serve as serialization keys and as the property names given to undo commands
		/// and change events, so renaming them stops existing serialized data from loading.
		/// </summary>
		const string ConnectionStringProperty = "ConnectionString";
		const string DataProviderProperty     = "DataProviderName";

		static readonly object s_sync = new object();

		static TraceSource s_trace;

		string m_connectionString;
		string m_dataProviderName;
		/// <summary>
		/// Filled on first use by DataProvider and replaced in OnDataProviderChanged.
		/// </summary>
		DataProviderBase m_dataProvider;

		#endregion

		#region ctors

		#region protected

		/// <summary>
		/// A new connector starts with an empty connection string and the OleDb provider.
		/// </summary>
		protected SQLConnector() {
			m_connectionString = string.Empty;
			m_dataProviderName =
				OleDbDataProvider.OleDbDataProviderName;
		}

		/// <summary>
		/// Missing keys fall back to empty strings. The provider name then ends up empty rather
		/// than the OleDb default, so IsConnectionStringEditable returns false.
		/// </summary>
		protected SQLConnector(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			if (info == null) {
				throw new ArgumentNullException("info",
				                                Strings.ArgumentNull);
			}

			m_connectionString = !SerializationUtilities.IsValueExists(
			                     	ConnectionStringProperty, info)
			                     	? string.Empty
			                     	: info.GetString(ConnectionStringProperty);
			m_dataProviderName = SerializationUtilities.IsValueExists(
			                     	DataProviderProperty, info)
			                     	? info.GetString(DataProviderProperty)
			                     	: string.Empty;
		}

		#endregion

		#region private

		/// <summary>
		/// The read order must match Serialize: version, connection string, provider name.
		/// </summary>
		private SQLConnector(ICustomDeserializer deserializer) : base(deserializer) {
			Int32 version = deserializer.ReadInt32();
			Constraints.CheckVersion(version, Version);

			m_connectionString = deserializer.ReadString();
			m_dataProviderName = deserializer.ReadString();
		}

		#endregion

		#endregion

		#region properties

		#region public

		[Browsable(true)]
		[Editor(typeof(ConnectionStringEditor), typeof(UITypeEditor))]
		[LDisplayName("ConnectionString")]
		[LCategory("Basic")]
		[LDescription("ConnectionStringDescription")]
		public string ConnectionString {
			get { return m_connectionString; }
			set {
				if (IsReadOnly) {
					throw new InvalidOperationException(
						Strings.NotSupported_ReadOnly);
				}

				if (value == null) {
					throw new ArgumentNullException(
						Strings.ConnectionString,
						Strings.ArgumentNull);
				}

				// An equal value returns before any transaction is created, so it adds no undo
				// entry, sets no dirty flag and raises no event.
				if (m_connectionString.Equals(value)) {
					return;
				}

				// The old value goes to the command so undo can restore it. The transaction may be
				// null, so Commit is guarded.
				using (Transaction transaction =
					PropertyCommand<string>.CreateTransaction(
						UndoPolicy,
						Strings.ConnectionString_changed,
						this,
						ConnectionStringProperty,
						m_connectionString)) {
					m_connectionString = value;
					IsDirty            = true;

					OnConnectionStringChanged();

					if (transaction != null) transaction.Commit();
				}
			}
		}

		[Browsable(true)]
		[TypeConverter(typeof(DataProviderTypeConverter))]
		[LCategory("Basic")]
		[LDisplayName("DataProviderName")]
		[LDescription("DataProviderDescription")]
		public string DataProviderName {
			get { return m_dataProviderName; }
			set {
				if (IsReadOnly) {
					throw new InvalidOperationException(
						Strings.NotSupported_ReadOnly);
				}

				// Unlike ConnectionString, this setter rejects an empty value as well as null.
				if (string.IsNullOrEmpty(value)) {
					throw new ArgumentNullException(
						Strings.DataProviderName,
						Strings.ArgumentNull);
				}

				if (m_dataProviderName.Equals(value)) {
					return;
				}

				using (Transaction transaction =
					PropertyCommand<string>.CreateTransaction(
						UndoPolicy,
						Strings.DataProvider_changed,
						this,
						DataProviderProperty,
						m_dataProviderName)) {
					m_dataProviderName = value;

					// Clearing goes through the ConnectionString setter, so it is recorded as its
					// own change during a user edit. During undo or redo it is skipped, leaving
					// the connection string to be restored by that recorded change.
					if (!UndoManager.Instance.IsInOperation) {
						ConnectionString = string.Empty;
					}

					IsDirty = true;

					OnDataProviderChanged();

					if (transaction != null) transaction.Commit();
				}
			}
		}

		#endregion

		#region private

		/// <summary>
		/// Double-checked locking creates the trace source once, on first access, logging at Error
		/// level.
		/// </summary>
		[Browsable(false)]
		public static TraceSource Trace {
			get {
				if (s_trace == null) {
					lock (s_sync) {
						if (s_trace == null) {
							s_trace = Log.CreateTrace(
								"SQLConnector", SourceLevels.Error);
						}
					}
				}

				return s_trace;
			}
		}

		[Browsable(false)]
		public DataProviderBase DataProvider {
			get {
				// Resolved lazily from the stored name. Provider changes replace it in
				// OnDataProviderChanged, which keeps it in step with DataProviderName.
				if (m_dataProvider == null) {
					m_dataProvider =
						DataProviderBase.GetDataProvider(m_dataProviderName);
				}

				return m_dataProvider;
			}
		}

		#endregion

		#endregion

		#region events

		#region public

		[Browsable(false)]
		public event PropertyChangedEventHandler ConnectionStringChanged;

		[Browsable(false)]
		public event PropertyChangedEventHandler DataProviderChanged;

		#endregion

		#region protected

		protected virtual void OnConnectionStringChanged() {
			if (ConnectionStringChanged != null) {
				ConnectionStringChanged(this,
					new PropertyChangedEventArgs(ConnectionStringProperty));
			}
		}

		protected virtual void OnDataProviderChanged() {
			// The provider is rebuilt before the event fires, so handlers see the new provider.
			m_dataProvider =
				DataProviderBase.GetDataProvider(m_dataProviderName);

			if (DataProviderChanged != null) {
				DataProviderChanged(this,
					new PropertyChangedEventArgs(DataProviderProperty));
			}
		}

		#endregion

		#endregion

		#region methods

		#region public

		public static object Load(ICustomDeserializer deserializer) {
			return new SQLConnector(deserializer);
		}

		/// <summary>
		/// AfterCreate runs only for newly created instances. Load builds its instance without
		/// calling it.
		/// </summary>
		public static SQLConnector Create() {
			SQLConnector instance = new SQLConnector();
			instance.AfterCreate();
			return instance;
		}

		/// <summary>
		/// The copy drops subscribers, so handlers attached to the original are not called for
		/// changes to the clone.
		/// </summary>
		public override object Clone() {
			SQLConnector cloned = (SQLConnector) base.Clone();
			cloned.ConnectionStringChanged = null;
			cloned.DataProviderChanged     = null;
			return cloned;
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(
			SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			info.AddValue(ConnectionStringProperty, m_connectionString);
			info.AddValue(DataProviderProperty,     m_dataProviderName);
		}

		public override void Serialize(ICustomSerializer serializer) {
			base.Serialize(serializer);
			serializer.Write(Version);
			serializer.Write(m_connectionString);
			serializer.Write(m_dataProviderName);
		}

		/// <summary>
		/// An empty provider name returns false without resolving a provider.
		/// </summary>
		public bool IsConnectionStringEditable() {
			if (string.IsNullOrEmpty(m_dataProviderName)) {
				return false;
			}

			return DataProvider.IsConnectionStringEditable();
		}

		#endregion

		#endregion
	}

	#endregion
}
