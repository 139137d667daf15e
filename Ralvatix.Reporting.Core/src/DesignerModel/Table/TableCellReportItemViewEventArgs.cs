namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
	/// <summary>
	/// Defines the event args for table cell events.
	/// </summary>
	public class TableCellReportItemViewEventArgs : TableCellEventArgs
	{
		#region members

		/// <summary>
		/// Stored as given; a null view is not rejected.
		/// </summary>
		private readonly IReportItemView _reportItemView;

		#endregion

		#region	constructors
		/// <summary>
		/// Initializes a new instance of TableCellReportItemViewEventArgs class.
		/// </summary>
		public TableCellReportItemViewEventArgs(int row, int col, IReportItemView view)
			:
			base( row, col)
		{
			_reportItemView = view;
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets the report item view.
		/// </summary>
		public IReportItemView View
		{
			get { return _reportItemView; }
		}
		#endregion
	}
}
