/*
 * Reads a table from a data group found in the object tree and exposes it as a report data source.
 * QueryTable copies that table and renames its columns, QuerySchema caches a row-less clone of the
 * result, and setting the locator or calling ClearCache drops the cache. ToDataSourceDescriptor
 * converts this source into a SqlDataGroupDataSourceDescriptor that points at the same locator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Reporting.Core;
using Ralvatix.Reporting.Core.Model;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.SQLConnector.DataSources
{
	[Serializable]
	[Obsolete( "Класс устарел и используется только для поднятия проектов предыдущих версий!!!" )]
	class SqlDataSource : ReportDataSource
	{
		private ObjectTreeNodeLocator m_objectLocator;
		/// <summary>
		/// Not serialized, so a deserialized instance starts without a cache and rebuilds it on the
		/// first QuerySchema.
		/// </summary>
		[NonSerialized]
		private DataTable m_cachedTableSchema = null;

		public SqlDataSource( string name, ObjectTreeNodeLocator objectLocator )
			: base( name )
		{
			Constraints.CheckNotNull( objectLocator, "objectLocator" );

			m_objectLocator = objectLocator;
		}

		public ObjectTreeNodeLocator TreeNodeLocator
		{
			get { return m_objectLocator; }
			set
			{
				if (m_objectLocator != null && m_objectLocator.Equals(value))
					return;

				using (var transaction = Ralvatix.Tools.UndoServices.PropertyCommand<ObjectTreeNodeLocator>.CreateTransaction(UndoPolicy, Strings.TreeNodeGroupLocatorChanged, this,
					"TreeNodeLocator", m_objectLocator))
				{
					m_objectLocator = value;

					if (Owner != null)
						Owner.IsDirty = true;
					
					OnPropertyChanged(this, new PropertyChangedEventArgs("TreeNodeLocator"));
					if (transaction != null)
						transaction.Commit();

					// Cleared after the commit, so the next QuerySchema reads through the new
					// locator.
					m_cachedTableSchema = null;
				}
			}
		}
		public override DataTable QueryTable( ReportParameter[] parameters )
		{
			// Working on a copy leaves the data group's own table untouched; each new name is made
			// unique against the names chosen before it.
			DataTable dataTable = GetTable().Copy();
			dataTable.TableName = Name;
			List<string> columnNames = new List<string>( dataTable.Columns.Count );
			foreach (DataColumn column in dataTable.Columns)
			{
				string name = StringUtilities.MakeUniqueCLSCompliantName( column.ColumnName, columnNames );
				columnNames.Add( name );
				column.ColumnName = name;
			}
			return dataTable;
		}
		public override DataTable QuerySchema()
		{
			if (m_cachedTableSchema == null)
				m_cachedTableSchema = QueryTable().Clone();

			return m_cachedTableSchema;
		}

		public override Ralvatix.Tools.DataSources.DataSourceDescriptor ToDataSourceDescriptor()
		{
			SqlDataGroupDataSourceDescriptor dataSource = new SqlDataGroupDataSourceDescriptor(Name, Owner, IsReadOnly);
			dataSource.DataGroupLocator = TreeNodeLocator;
			return dataSource;
		}

		public override void ClearCache()
		{
			if (m_cachedTableSchema != null)
			{
				m_cachedTableSchema = null;
				// The change notification is raised only when a cached schema was actually
				// dropped.
				OnPropertyChanged(this, new PropertyChangedEventArgs("TreeNodeLocator"));
			}
		}

		private DataTable GetTable()
		{
			// Owner must be set; the locator is searched through the Owner's IObjectProvider
			// service.
			ITaggedObjectTreeNode objectNode = m_objectLocator.Find( Owner.GetService( typeof( IObjectProvider ) ) ) as ITaggedObjectTreeNode;
			if (objectNode == null)
				throw new ReportDataAccessException( Strings.TreeNodeNotFoundException );
			DataGroup dataGroup = null;
			// The runtime data access is preferred and the stored DataGroup is the fallback; a
			// node that has neither causes an exception.
			DataGroupRuntime dataGroupRuntime = objectNode.DataAccess as DataGroupRuntime;
			if (dataGroupRuntime == null)
			{
				dataGroup = objectNode.StoredObject as DataGroup;
				if (dataGroup == null)
					throw new ReportDataAccessException( Strings.NotFounDataGroupException );
			}
			try
			{
				return dataGroupRuntime != null ? dataGroupRuntime.DataTable : dataGroup.DataTable;
			}
			catch (Exception e)
			{
				// Any failure while reading the table is wrapped together with the stored object's
				// name.
				throw new ReportDataAccessException( string.Format( Strings.DataAccessError, objectNode.StoredObject.Name ), e );
			}
		}
	}
}
