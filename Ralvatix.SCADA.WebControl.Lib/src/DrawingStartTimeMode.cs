namespace Ralvatix.SCADA.WebControl.Lib
{
	using Ralvatix.SCADA.WebControl.Lib.Resources;

	/// <summary>
	/// Режима начала рисования тренда.
	/// </summary>
	public enum DrawingStartTimeMode
	{
		/// <summary>
		/// Автоматический.
		/// </summary>
		[LDisplayName("DrawingStartTime_Automatic")]
		Automatic = 0,

		/// <summary>
		/// Пользовательский.
		/// </summary>
		[LDisplayName("DrawingStartTime_Customize")]
		Customize = 1
	}
}
