using System.Collections.Generic;
using Ralvatix.Tools.Synchronization;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
	/// <summary>
	/// The values of a chart data point (RDL DataValues).
	/// </summary>
	public class DataValuesCollection : XmlSerializableOwnedItemsCollection<DataPoint, DataValue, SingleThreadSynchronizer>
	{
		public DataValuesCollection(DataPoint owner)
			: base(owner)
		{
		}

		public DataValuesCollection(DataPoint owner, IList<DataValue> items)
			: base(owner, items)
		{
		}
	}
}
