namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
	using System;

	/// <summary>
	/// Defines event args for an item with a row/col ordinal number
	/// </summary>
	public class TableRowColEventArgs : EventArgs
	{
		#region Fields (1) 

		/// <summary>
		/// Holds either a row or a column number, whichever the event refers to, despite the field
		/// name.
		/// </summary>
		private readonly int _columnOrdNum;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the TableRowColEventArgs class
		/// </summary>
		/// <param name="columnOrdNum">The row or column ordinal number</param>
		public TableRowColEventArgs(int columnOrdNum) 
		{
			// The value is stored unchecked; no range is enforced here.
			this._columnOrdNum = columnOrdNum;
		}

		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// Gets the row or column ordinal number
		/// </summary>
		public int RowColOrdNum
		{
			get
			{
				return this._columnOrdNum;
			}
		}

		#endregion Properties 
	}
}
