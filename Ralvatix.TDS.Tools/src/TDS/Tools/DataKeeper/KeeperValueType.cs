namespace Ralvatix.TDS.Tools.DataKeeper
{
	/// <summary>
	/// Типы значений
	/// </summary>
	public enum KeeperValueType
	{
		/// <summary>
		/// Целочисленное значение
		/// </summary>
		Int,

		/// <summary>
		/// Вещественное значение
		/// </summary>
		Float,

		/// <summary>
		/// Строковое значение
		/// </summary>
		String,

		/// <summary>
		/// Значение, предсавляющее дату/время
		/// </summary>
		DateTime
	}
}
