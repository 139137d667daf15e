namespace Ralvatix.Reporting.Core.DesignerModel.Table
{
	/// <summary>
	/// Defines event args for an item with a row/col ordinal number and an associated dimension
	/// </summary>
	public class TableRowColDimensionEventArgs : TableRowColEventArgs
	{
		#region Fields (1) 

		/// <summary>
		/// Holds a row height or a column width, depending on the event.
		/// </summary>
		private readonly Dimension _width;

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// Initializes a new instance of the TableRowColDimensionEventArgs class
		/// </summary>
		/// <param name="columnOrdNum">The row or column ordinal number</param>
		/// <param name="width">The associated dimension</param>
		public TableRowColDimensionEventArgs(int columnOrdNum, Dimension width) : base(columnOrdNum)
		{
			// Stored as given; no validation happens here.
			this._width = width;
		}

		#endregion Constructors 

		#region Properties (1) 

		/// <summary>
		/// Gets the associated dimension
		/// </summary>
		public Dimension Dimension
		{
			get
			{
				return this._width;
			}
		}

		#endregion Properties 
	}
}
