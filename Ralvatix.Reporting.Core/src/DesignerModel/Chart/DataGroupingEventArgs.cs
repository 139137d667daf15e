using System;

namespace Ralvatix.Reporting.Core.DesignerModel.Chart
{
	public class DataGroupingEventArgs<T> : EventArgs where T : DataGrouping
	{
		private readonly T _grouping;

		private readonly int _orderIdx;

		public DataGroupingEventArgs(T grouping, int orderIdx)
		{
			_grouping = grouping;
			_orderIdx = orderIdx;
		}

		public T Grouping
		{
			get { return _grouping; }
		}

		/// <summary>
		/// Position of the grouping in the chart's collection.
		/// </summary>
		public int OrderIdx
		{
			get { return _orderIdx; }
		}
	}
}
