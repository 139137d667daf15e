namespace Ralvatix.SCADA.WebControl.Lib
{
	using Ralvatix.SCADA.WebControl.Lib.Resources;

	/// <summary>
	/// Источник цвета события.
	/// </summary>
	public enum ColorSource
	{
		/// <summary>
		/// Шрифта.
		/// </summary>
		[LDisplayName("ColorSource_TextEventColor")]
		TextEventColor = 0,

		/// <summary>
		/// Фона.
		/// </summary>
		[LDisplayName("ColorSource_BackEventColor")]
		BackEventColor = 1
	}
}
