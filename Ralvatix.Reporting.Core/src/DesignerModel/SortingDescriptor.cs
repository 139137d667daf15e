using System.Collections.Generic;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	/// <summary>
	/// The sort keys of a data region, a group or a chart grouping (RDL Sorting of SortBy).
	/// </summary>
	public class SortingDescriptor : XmlSerializableOwnedItemsCollection<ModelItem, SortByDescriptor, Ralvatix.Tools.Synchronization.SingleThreadSynchronizer>
	{
		public SortingDescriptor()
		{
		}

		public SortingDescriptor(ModelItem owner)
			: base(owner)
		{
		}

		public SortingDescriptor(ModelItem owner, IList<SortByDescriptor> items)
			: base(owner, items)
		{
		}
	}
}
