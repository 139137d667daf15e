using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.DataSources
{
	/// <summary>
	/// Runtime data source of a <see cref="TagGroupDataSource2Descriptor"/>: one row holding the
	/// current value of every attribute of every tag of the group, in the columns of the schema.
	/// </summary>
	internal sealed class TagGroupDataSource2 : DataSource
	{
		public TagGroupDataSource2(DataSourceDescriptor dataSourceDescriptor, IDataSourcesAndParametersRuntimeProvider dataRuntimeProvider)
			: base(dataSourceDescriptor, dataRuntimeProvider)
		{
		}

		private TagGroupDataSource2Descriptor Descriptor
		{
			get { return (TagGroupDataSource2Descriptor)DataSourceDescriptor; }
		}

		protected override DataTable QueryData(ParameterValuesCollection parameters)
		{
			DataTable table = Descriptor.QuerySchema().Clone();
			ObjectTreeNode rootNode = Descriptor.GetOnwnerNode();
			var row = new List<object>(table.Columns.Count);

			// The tags and attributes are walked in the order the schema made its columns, and a
			// tag that is not found is skipped there as here.
			foreach (TagDescriptorLocator locator in Descriptor.TagGroup)
			{
				var tagDescriptor = locator.Find(rootNode) as TagDescriptor;
				if (tagDescriptor == null)
				{
					if (ObjectModelLog.Trace.Switch.ShouldTrace(TraceEventType.Warning))
					{
						ObjectModelLog.Trace.TraceData(TraceEventType.Warning, 0,
							StringUtilities.Format(Strings.DataSourceTagDescriptorNotFound, locator.SavedHintPath));
					}
					continue;
				}

				ITaggedObjectDataAccess access = ((ITaggedObjectTreeNode)tagDescriptor.Owner.Owner).DataAccess;
				foreach (AttributeDescriptor attribute in tagDescriptor.AttributeDescriptors)
				{
					row.Add(access.GetValue(tagDescriptor.Name, attribute.Name).AsObject ?? DBNull.Value);
				}
			}

			if (row.Count == table.Columns.Count)
			{
				table.Rows.Add(row.ToArray());
			}
			return table;
		}
	}
}
