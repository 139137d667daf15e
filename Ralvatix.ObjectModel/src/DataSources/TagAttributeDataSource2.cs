/*
 * Builds the result from the descriptor's cached schema: a copy of its columns plus one row. Each
 * cell is read by tag name and column caption from the data access of the tag's owning tree node.
 */
using System;
using System.Data;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;

namespace Ralvatix.ObjectModel.DataSources
{
	/// <summary>
	/// Runtime data source of a <see cref="TagAttributeDataSource2Descriptor"/>: one row with the
	/// current values of the chosen attributes.
	/// </summary>
	internal sealed class TagAttributeDataSource2 : DataSource
	{
		public TagAttributeDataSource2(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
			: base(dataSourceDescriptor, dataRuntimeProvider)
		{
		}

		protected override DataTable QueryData(ParameterValuesCollection parameters)
		{
			var descriptor = (TagAttributeDataSource2Descriptor)DataSourceDescriptor;
			// Clone copies the columns but no rows, so the cached schema itself stays empty.
			DataTable table = descriptor.QuerySchema().Clone();
			TagDescriptor tag = descriptor.FindTag();
			if (tag == null)
			{
				// With no tag found, the result has columns but no row.
				return table;
			}

			ITaggedObjectDataAccess access = ((ITaggedObjectTreeNode)tag.Owner.Owner).DataAccess;
			var row = new object[table.Columns.Count];
			for (int i = 0; i < table.Columns.Count; i++)
			{
				// Each value is converted to the column's type, and a null result is stored as
				// DBNull.Value.
				row[i] = access.GetValue(tag.Name, table.Columns[i].Caption).GetValue(table.Columns[i].DataType) ?? DBNull.Value;
			}
			table.Rows.Add(row);
			return table;
		}
	}
}
