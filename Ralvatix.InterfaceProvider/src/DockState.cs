namespace Ralvatix.InterfaceProvider {
	/// <summary>
	/// Стандартное перечисление компонента TD.SandDock, определяет состояние закрепления окна.
	/// </summary>
	public enum DockState {
		/// <summary>
		/// Order matters if values are cast to or from the SandDock enum by number; Unknown is the
		/// default.
		/// </summary>
		Unknown,
		Float,
		DockTopAutoHide,
		DockLeftAutoHide,
		DockBottomAutoHide,
		DockRightAutoHide,
		Document,
		DockTop,
		DockLeft,
		DockBottom,
		DockRight,
		Hidden
	} ;
}
