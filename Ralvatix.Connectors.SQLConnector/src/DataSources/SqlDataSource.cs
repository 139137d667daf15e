using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

using SqlResources = Ralvatix.Connectors.SQLConnector.Resources;

namespace Ralvatix.Connectors.SQLConnector.DataSources
{
	/// <summary>
	/// Defines a data source based on object tree node and corresponding wizard page.
	/// </summary>
	[Serializable]
	internal class SqlDataSource : ReportDataSource
	{
		private ObjectTreeNodeLocator m_objectLocator;
		[NonSerialized]
		private DataTable m_cachedTableSchema;

		/// <summary>
		/// Initializes a new instance of the <see cref="SqlDataSource"/> class.
		/// </summary>
		/// <param name="name">The name of this data source.</param>
		/// <param name="objectLocator">The <see cref="ObjectTreeNodeLocator"/> to object tree node, which are defined a data source structure.</param>
		public SqlDataSource(string name, ObjectTreeNodeLocator objectLocator)
			: base(name)
		{
			// A locator is required; GetTable dereferences it without another check.
			Constraints.CheckNotNull(objectLocator, "objectLocator");
			m_objectLocator = objectLocator;
			m_cachedTableSchema = null;
		}

		/// <summary>
		/// Gets or sets valid locator to object tree node, which are defined a data source structure.
		/// </summary>
		/// <value>
		/// The <see cref="ObjectTreeNodeLocator"/> value to object tree node, which are defined a data source structure.
		/// </value>
		public ObjectTreeNodeLocator TreeNodeLocator
		{
			get
			{
				return m_objectLocator;
			}
			set
			{
				// Setting an equal locator does nothing and records no undo step.
				if (m_objectLocator == null || !m_objectLocator.Equals(value))
				{
					// The old locator is captured in the transaction so undo can restore it.
					using (Transaction transaction = PropertyCommand<ObjectTreeNodeLocator>.CreateTransaction(
						this.UndoPolicy, 
						SqlResources.Strings.TreeNodeGroupLocatorChanged,
						this, "TreeNodeLocator", m_objectLocator))
					{
						m_objectLocator = value;
						if (Owner != null)
						{
							Owner.IsDirty = true;
						}
						OnPropertyChanged(this, new PropertyChangedEventArgs("TreeNodeLocator"));
						if (transaction != null)
						{
							transaction.Commit();
						}
						// The schema cache is cleared after the change so the next QuerySchema
						// reflects the new group.
						m_cachedTableSchema = null;
					}
				}
			}
		}

		/// <summary>
		/// Returns a <see cref="DataTable"/> of specified data source appropriately.
		/// </summary>
		/// <remarks>
		/// Returned <see cref="DataTable"/> ready to use in report. Column names of <see cref="DataTable"/> are unique and CLS-compliant.
		/// </remarks>
		/// <param name="parameters">Report parameters, passed to processor that requests this data source</param>
		/// <returns><see cref="DataTable"/> of specified data source.</returns>
		/// <exception cref="ReportDataAccessException">Cannot get <see cref="DataTable"/> of specified Sql data item.</exception>
		public override DataTable QueryTable(params ReportParameter[] parameters)
		{
			// Works on a copy so renaming columns never alters the runtime table shared with the
			// group.
			DataTable table = GetTable().Copy();
			table.TableName = base.Name;

			// rename ColumnName to unique and CLS-compliant name
			List<string> newNames = new List<string>(table.Columns.Count);
			foreach (DataColumn column in table.Columns)
			{
				// Each name is made unique against those already taken, so two columns that clash
				// get distinct names.
				String colName = StringUtilities.MakeUniqueCLSCompliantName(column.ColumnName, newNames);
				newNames.Add(colName);
				column.ColumnName = colName;
			}

			return table;
		}

		/// <summary>
		/// Returns a <see cref="DataTable"/> schema for specified Data source.
		/// </summary>
		/// <remarks>
		/// <see cref="QueryTable"></see> with <see langword="null"/> arguments returns more accurate object. 
		/// </remarks>
		/// <returns><see cref="DataTable"/> schema for design-time use of specified Data source.</returns>
		public override DataTable QuerySchema()
		{
			// The schema is built once from a clone, which keeps the columns but none of the rows.
			if (m_cachedTableSchema == null)
			{
				m_cachedTableSchema = base.QueryTable().Clone();
			}
			return m_cachedTableSchema;
		}

		public override Ralvatix.Tools.DataSources.DataSourceDescriptor ToDataSourceDescriptor()
		{
			Ralvatix.ObjectModel.SQLConnector.DataSources.SqlDataGroupDataSourceDescriptor dataSource =
				new Ralvatix.ObjectModel.SQLConnector.DataSources.SqlDataGroupDataSourceDescriptor(Name, Owner, IsReadOnly);
			dataSource.DataGroupLocator = TreeNodeLocator;
			return dataSource;
		}

		/// <summary>
		/// Clears the cache of this report data source.
		/// </summary>
		/// <remarks>
		/// <c>SqlDataSource</c> caches its schema, and this method reset this cache.
		/// <para>This method is called when <see cref="ReportDataSource.Owner"/>'s conncetion to project changing
		/// or <see cref="TreeNodeLocator"/> changed.</para>
		/// </remarks>
		public override void ClearCache()
		{
			if (m_cachedTableSchema != null)
			{
				m_cachedTableSchema = null;
				// Raises the change only when a cache actually existed.
				OnPropertyChanged(this, new PropertyChangedEventArgs("TreeNodeLocator"));
			}
		}

		private DataTable GetTable()
		{
			ITaggedObjectTreeNode treeNode = m_objectLocator.Find(base.Owner.GetService(typeof(IObjectProvider))) as ITaggedObjectTreeNode;
			if (treeNode == null)
			{
				throw new ReportDataAccessException(SqlResources.Strings.TreeNodeNotFoundException);
			}

			DataGroup dataGroup = null;
			// At design time no runtime exists, so the table comes from the DataGroup itself.
			DataGroupRuntime dataGroupRuntime = treeNode.DataAccess as DataGroupRuntime;
			// verify condition: the data group is in design mode, rutnime component is not created yet
			if (dataGroupRuntime == null)
			{
				dataGroup = ((ITreeNode)treeNode).StoredObject as DataGroup;
				if (dataGroup == null)
				{
					throw new ReportDataAccessException(SqlResources.Strings.NotFounDataGroupException);
				}
			}

			try
			{
				return dataGroupRuntime != null ? dataGroupRuntime.DataTable : dataGroup.DataTable;
			}
			catch (Exception ex)
			{
				// Any failure reading the table is wrapped so callers only handle
				// ReportDataAccessException.
				throw new ReportDataAccessException(string.Format(SqlResources.Strings.DataAccessError, ((ITreeNode)treeNode).StoredObject.Name), ex);
			}
		}
	}
}
