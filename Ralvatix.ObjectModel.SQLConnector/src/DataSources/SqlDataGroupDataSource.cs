/*
 * Runtime data source that returns a renamed copy of a data group's table, found through its
 * descriptor's DataGroupLocator and Owner.
 */
using System;
using System.Data;

using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.ObjectModel.SQLConnector.DataSources
{
	sealed class SqlDataGroupDataSource : DataSource
	{
		public SqlDataGroupDataSource(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
			: base(dataSourceDescriptor, dataRuntimeProvider) { }

		protected override DataTable QueryData(ParameterValuesCollection parameters)
		{
			SqlDataGroupDataSourceDescriptor descriptor = (SqlDataGroupDataSourceDescriptor)DataSourceDescriptor;
			try {
				return SqlDataGroupDataSourceDescriptor.GetDataGroupTable(descriptor.DataGroupLocator, descriptor.TableName, descriptor.Owner);
			}
			catch (Exception ex) {
				SQLConnector.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, ex);
				// Failures in the lookup or in data access are traced as errors and produce null
				// instead of an exception.
				return null;
			}
		}
	}
}
