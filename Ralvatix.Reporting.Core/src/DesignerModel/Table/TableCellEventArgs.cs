using System;

namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
	/// <summary>
	/// Defines the base class for all table cell related events.
	/// </summary>
	public class TableCellEventArgs : EventArgs
	{
		#region members

		/// <summary>
		/// Both indexes are stored as given, without any bounds check, so handlers must validate
		/// them against the table.
		/// </summary>
		private readonly int _row;
		private readonly int _col;

		#endregion


		#region	constructors
		/// <summary>
		/// Initializes a new instance of TableCellEventArgs class.
		/// </summary>
		/// <param name="row">The row index of changed cell.</param>
		/// <param name="col">The column index of changed cell.</param>
		public TableCellEventArgs(int row, int col)
		{
			_row = row;
			_col = col;
		}
		#endregion
		
		#region properties

		/// <summary>
		/// Gets the row index of the cell.
		/// </summary>
		public int Row
		{
			get { return _row; }
		}

		/// <summary>
		/// Gets the column index of the cell.
		/// </summary>
		public int Col
		{
			get { return _col; }
		}
		#endregion
	}
}
