/*
 * Describes a data source whose rows come from a data group that a locator finds in an object
 * tree. After the base fields it serializes a version number and the locator, and it creates
 * SqlDataGroupDataSource instances for runtime queries. Schema requests are served from a cached,
 * row-free copy of the group's table. That cache is dropped whenever the locator changes or a full
 * refresh is requested. GetDataGroupTable, shared with the runtime source, prefers the node's
 * runtime data group and returns a copy whose columns get unique CLS-compliant names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;

using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.TreeWalking;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.SQLConnector.DataSources
{
	[Serializable]
	public sealed class SqlDataGroupDataSourceDescriptor : DataSourceDescriptor
	{
		/// <summary>
		/// Format version, written after the base fields and checked with CheckVersion when
		/// reading.
		/// </summary>
		const int Version = 1;

		DataTable m_dataTable;

		[Browsable(false)]
		public ObjectTreeNodeLocator DataGroupLocator {
			get { return m_dataGroupLocator; }
			set {
				Constraints.CheckNotIsReadOnly(IsReadOnly, "DataGroupLocator");
				Constraints.ParameterNotNull(value, "DataGroupLocator");
				// Setting an equal locator is ignored, so it produces no undo entry or change
				// notification.
				if (m_dataGroupLocator != null && m_dataGroupLocator.Equals(value))
					return;
				using (Transaction transaction = PropertyCommand<ObjectTreeNodeLocator>.CreateTransaction(UndoPolicy,
				               StringUtilities.Format(Resources.Strings.SqlDataGroupLocatorChanged, Name), this, "DataGroupLocator", m_dataGroupLocator)) {
					m_dataGroupLocator = value;
					// The cached schema belongs to the old group, so it is discarded, and the next
					// QuerySchema rebuilds it.
					m_dataTable = null;
					IsDirty = true;
					OnPropertyChanged("DataGroupLocator");
					// CreateTransaction may return null; the change is then applied without a
					// commit.
					if (transaction != null)
						transaction.Commit();
				}
			}
		}

		ObjectTreeNodeLocator m_dataGroupLocator;

		public SqlDataGroupDataSourceDescriptor(String name, object owner)
			: this(name, owner, false) { }

		public SqlDataGroupDataSourceDescriptor(String name, object owner, bool isReadOnly)
			: base(name, isReadOnly)
		{
			Constraints.ParameterNotNullOrEmpty(name, "name");
			Owner = owner;
			m_dataTable = new DataTable(base.TableName);
		}

		public SqlDataGroupDataSourceDescriptor(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			int v = deserializer.ReadInt32();
			Constraints.CheckVersion(v, Version);
			m_dataGroupLocator = deserializer.ReadRegisteregObject<ObjectTreeNodeLocator>();
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(Version);
			serializer.Write(m_dataGroupLocator);
		}

		public override object Owner { get; set; }

		public override DataSource CreateDataSource(IDataSourcesAndParametersRuntimeProvider dataSourcesProvider) { return new SqlDataGroupDataSource(this, dataSourcesProvider); }

		protected override DataTable QuerySchema(ParameterValuesCollection parameters, bool fullRefresh)
		{
			// If GetDataGroupTable throws, the error is traced and the previous cache, possibly
			// null, is returned.
			if (m_dataTable == null || fullRefresh) {
				try {
					m_dataTable = GetDataGroupTable(DataGroupLocator, base.TableName, this.Owner);
					// Clear removes the rows but keeps the columns, so the cache holds schema
					// only.
					m_dataTable.Clear();
				}
				catch (Exception ex) {
					SQLConnector.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
				}
			}
			return m_dataTable;
		}

		public override string GetInfoExportToExcel()
		{
			DataTable dataTable = QuerySchema();
			if (dataTable == null)
				return String.Empty;
			var fields = new StringBuilder();
			fields.Append(dataTable.TableName);
			fields.Append(Environment.NewLine);
			for (int i = 0; i < dataTable.Columns.Count; i++) {
				fields.Append(dataTable.Columns[i].ColumnName);
				fields.Append(Environment.NewLine);
			}
			return fields.ToString();
		}

		public override void AcceptVisitor(Visitor visitor) { visitor.Visit(this, null); }

		public override object Clone()
		{
			SqlDataGroupDataSourceDescriptor clone = (SqlDataGroupDataSourceDescriptor)base.Clone();
			// The clone is detached from the owner and drops the cached table, so it rebuilds its
			// own schema on first use.
			clone.Owner = null;
			clone.m_dataTable = null;
			return clone;
		}

		internal static DataTable GetDataGroupTable(Locator dataGroupLocator, string tableName, object context)
		{
			ITaggedObjectTreeNode node = dataGroupLocator.Find(context) as ITaggedObjectTreeNode;
			if (node == null)
				throw new ArgumentException(Resources.Strings.TreeNodeNotFoundException);
			DataGroup dg = null;
			DataGroupRuntime runtimeDG = node.DataAccess as DataGroupRuntime;
			// A runtime data group on the node takes precedence; the stored DataGroup is used only
			// when there is none.
			if (runtimeDG == null) {
				dg = node.StoredObject as DataGroup;
				if (dg == null)
					throw new ArgumentException(Resources.Strings.NotFounDataGroupException);
			}
			DataTable dataGroupTable;
			try {
				dataGroupTable = runtimeDG != null ? runtimeDG.DataTable : dg.DataTable;
			}
			catch (Exception ex) {
				throw new Exception(String.Format(Resources.Strings.DataAccessError, ((INamed)node.StoredObject).Name), ex);
			}
			// The table is copied so that renaming columns never changes the group's own table.
			var copyOfDataGroupTable = dataGroupTable.Copy();
			copyOfDataGroupTable.TableName = tableName;
			var uniqueColumnNames = new List<string>(copyOfDataGroupTable.Columns.Count);
			foreach (DataColumn column in copyOfDataGroupTable.Columns) {
				// Each name is made unique against the names already chosen, so duplicate or
				// non-compliant names become distinct identifiers.
				string uniqueColumnName = StringUtilities.MakeUniqueCLSCompliantName(column.ColumnName, uniqueColumnNames);
				uniqueColumnNames.Add(uniqueColumnName);
			}
			// Every column first gets a random GUID name, so the final renames cannot collide with
			// a name a later column still holds. For example, renaming column 0 to "B" while
			// column 1 is still "B" would throw.
			foreach (DataColumn column in copyOfDataGroupTable.Columns)
				column.ColumnName = Guid.NewGuid().ToString("N");
			for (int i = 0; i < uniqueColumnNames.Count; i++)
				copyOfDataGroupTable.Columns[i].ColumnName = uniqueColumnNames[i];
			return copyOfDataGroupTable;
		}

		public static SqlDataGroupDataSourceDescriptor Load(ICustomDeserializer deserializer)
		{
			SqlDataGroupDataSourceDescriptor descriptor = new SqlDataGroupDataSourceDescriptor(deserializer);
			descriptor.OnDeserialization(null);
			return descriptor;
		}
	}
}
