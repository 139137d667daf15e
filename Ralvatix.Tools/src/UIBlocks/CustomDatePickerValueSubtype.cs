namespace Ralvatix.Tools.UIBlocks
{
	/// <summary>
	/// Вид значения, выбираемого в поле выбора даты.
	/// </summary>
	public enum CustomDatePickerValueSubtype
	{
		/// <summary>
		/// Today and StartOfHistory name dates by meaning. CustomDate stands for an explicitly
		/// chosen date.
		/// </summary>
		Today,
		StartOfHistory,
		CustomDate
	}
}
