namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;

	using Ralvatix.SCADA.WebControl.Lib.Resources;

	/// <summary>
	/// Положение оси Y на графике.
	/// </summary>
	[Flags]
	public enum AxisYOrientation
	{
		/// <summary>
		/// Ось не отображается.
		/// </summary>
		[LDisplayName("AxisOrientation_None")]
		None = 0,

		/// <summary>
		/// Ось отображается слева.
		/// </summary>
		[LDisplayName("AxisOrientation_Left")]
		Left = 1,

		/// <summary>
		/// Ось отображается справа.
		/// </summary>
		[LDisplayName("AxisOrientation_Right")]
		Right = 2,

		/// <summary>
		/// Ось отображается в оба направления относительно базовой оси.
		/// </summary>
		[LDisplayName("AxisOrientation_TwoSides")]
		TwoSides = 3
	}
}
