namespace Ralvatix.SCADA.WebControl.Lib
{
	using Ralvatix.SCADA.WebControl.Lib.Resources;
	
	/// <summary>
	/// Описывает режим настройки уставок.
	/// </summary>
	public enum LimitMode
	{
		/// <summary>
		/// Автоматический.
		/// </summary>
		[LDisplayName("LimitKind_Automatic")]
		Automatic = 0,

		/// <summary>
		/// Пользовательский.
		/// </summary>
		[LDisplayName("LimitKind_Customize")]
		Customize = 1
	}
}
