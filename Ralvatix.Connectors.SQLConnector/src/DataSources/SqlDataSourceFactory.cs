using System.Collections.Generic;

using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Reporting.Core.Model;

namespace Ralvatix.Connectors.SQLConnector.DataSources
{
	/// <summary>
	/// The factory class to create instances of the <see cref="SqlDataSource"/> class.
	/// </summary>
	internal partial class SqlDataSourceFactory : ReportDataSourceFactory
	{
		#region Implementation of ReportDataSourceFactory
		/// <summary>
		/// Creates a new set of new instances of the <see cref="SqlDataSource"/> class.
		/// </summary>
		/// <param name="dataSourceTarget">An input argument that could be interpreted by this factory as holder of data source.</param>
		/// <param name="context">An input argument that could be interpreted by this factory as Report context.</param>
		/// <returns>A new array of new instances of the <see cref="SqlDataSource"/> class.</returns>
		public override ReportDataSource[] CreateDataSources(object dataSourceTarget, object context)
		{
			// A null list means the target is not a data group holder; the factory then returns an
			// empty array.
			IList<ObjectTreeNode> dataGroups = GetDataGroups(dataSourceTarget, context);
			if (dataGroups == null)
			{
				return new ReportDataSource[0];
			}

			// One data source per data group, named after its tree node.
			ReportDataSource[] dataSources = new ReportDataSource[dataGroups.Count];
			for (int i = 0; i < dataGroups.Count; i++)
			{
				ObjectTreeNodeLocator objectLocator = ObjectTreeNodeLocator.Create(dataGroups[i], context, ObjectTreeNodeLocator.GetPreferredPathType(dataGroups[i], context));
				dataSources[i] = new SqlDataSource(dataGroups[i].Name, objectLocator);
			}
			return dataSources;
		}

		/// <summary>
		/// Checks if specified <paramref name="dataSourceTarget"/> object is recognized as valid data source for this
		/// factory.
		/// </summary>
		/// <param name="dataSourceTarget">Data source target object</param>
		/// <param name="context">Report context in scope of which check is performed.</param>
		/// <returns><see langword="true"/> if <paramref name="dataSourceTarget"/> can be interpreted as valid data source.</returns>
		protected override bool IsValidDataSourceTarget(object dataSourceTarget, object context)
		{
			IList<ObjectTreeNode> dataGroups = GetDataGroups(dataSourceTarget, context);
			// Validity uses the same lookup as creation, so a valid target always yields a
			// non-null list.
			return dataGroups != null;
		}
		#endregion
	}
}
