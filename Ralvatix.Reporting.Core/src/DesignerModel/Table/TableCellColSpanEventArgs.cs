namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
	/// <summary>
	/// Defines the event args for table cell column span events.
	/// </summary>
	public class TableCellColSpanEventArgs : TableCellEventArgs
	{
		#region members

		/// <summary>
		/// Holds the span exactly as it was passed in; no range is checked.
		/// </summary>
		private readonly int _colSpan;

		#endregion


		#region	constructors
		/// <summary>
		/// Initializes a new instance of TableCellColSpanEventArgs class.
		/// </summary>
		/// <param name="row">The row index of changed cell.</param>
		/// <param name="col">The column index of changed cell.</param>
		/// <param name="colSpan">The current col span.</param>
		public TableCellColSpanEventArgs(int row, int col, int colSpan)
			:
			base( row, col)
		{
			_colSpan = colSpan;
		}
		#endregion

		#region properties


		/// <summary>
		///Gets the current col span
		/// </summary>
		public int ColSpan
		{
			get { return _colSpan; }
		}
		#endregion
	}
}
