/*
 * Event data carrying the report item view an event concerns; the constructor rejects null, so
 * ReportItem is never null.
 */
using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public class ReportItemViewEventArgs : EventArgs
	{
		private readonly IReportItemView _reportItemView;

		public ReportItemViewEventArgs(IReportItemView reportItemView)
		{
			Constraints.CheckNotNull(reportItemView, "reportItemView");
			_reportItemView = reportItemView;
		}

		public IReportItemView ReportItem
		{
			get { return _reportItemView; }
		}
	}
}
