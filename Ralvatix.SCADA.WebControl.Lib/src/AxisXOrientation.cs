namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;

	using Ralvatix.SCADA.WebControl.Lib.Resources;

	/// <summary>
	/// Положение оси X на графике.
	/// </summary>
	[Flags]
	public enum AxisXOrientation
	{
		/// <summary>
		/// Ось не отображается.
		/// </summary>
		[LDisplayName("AxisOrientation_None")]
		None = 0,

		/// <summary>
		/// Ось отображается вверху.
		/// </summary>
		[LDisplayName("AxisOrientation_Top")]
		Top = 1,

		/// <summary>
		/// Ось отображается внизу.
		/// </summary>
		[LDisplayName("AxisOrientation_Bottom")]
		Bottom = 2,

		/// <summary>
		/// Ось отображается в оба направления относительно базовой оси.
		/// </summary>
		[LDisplayName("AxisOrientation_TwoSides")]
		TwoSides = 3
	}
}
