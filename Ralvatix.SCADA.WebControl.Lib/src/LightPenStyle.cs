namespace Ralvatix.SCADA.WebControl.Lib
{
	using Ralvatix.SCADA.WebControl.Lib.Resources;

	/// <summary>
	/// Стиль карандашного инструмента.
	/// </summary>
	public enum LightPenStyle
	{
		/// <summary>
		/// Перекрестие.
		/// </summary>
		[LDisplayName("LightPenStyle_Crosshair")]
		Crosshair = 0,

		/// <summary>
		/// Линия.
		/// </summary>
		[LDisplayName("LightPenStyle_Line")]
		Line = 1
	}
}
