/*
 * Carries the report item an event concerns; the constructor checks it with
 * Constraints.CheckNotNull and it cannot be replaced afterwards.
 */
using System;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Reporting.Core.DesignerModel
{
	public class ReportItemEventArgs : EventArgs
	{
		private readonly ReportItem _reportItem;

		public ReportItemEventArgs(ReportItem reportItem)
		{
			Constraints.CheckNotNull(reportItem, "reportItem");
			_reportItem = reportItem;
		}

		public ReportItem ReportItem
		{
			get { return _reportItem; }
		}
	}
}
