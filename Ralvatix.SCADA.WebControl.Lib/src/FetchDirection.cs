namespace Ralvatix.SCADA.WebControl.Lib
{
	/// <summary>
	/// The direction to fetch the rows.
	/// </summary>
	/// <filterpriority>1</filterpriority>
	public enum FetchDirection
	{
		/// <summary>
		/// In the direction of the subsequently following rows.
		/// </summary>
		/// <filterpriority>1</filterpriority>
		ToFuture = 0,

		/// <summary>
		/// In the direction of the previous rows.
		/// </summary>
		/// <filterpriority>1</filterpriority>
		ToPast = 1
	}
}
