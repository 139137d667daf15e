namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
	/// <summary>
	/// Defines the event args for table cell report item events.
	/// </summary>
	public class TableCellReportItemEventArgs : TableCellEventArgs
	{
		#region members

		/// <summary>
		/// May be null, because the constructor stores whatever it is given.
		/// </summary>
		private readonly ReportItem _reportItem;

		#endregion

		#region	constructors
		/// <summary>
		/// Initializes a new instance of TableCellReportItemEventArgs class.
		/// </summary>
		public TableCellReportItemEventArgs(int row, int col, ReportItem reportItem)
			:
			base( row, col)
		{
			_reportItem = reportItem;
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets the report item.
		/// </summary>
		public ReportItem ReportItem
		{
			get { return _reportItem; }
		}
		#endregion
	}
}
