// Stand-in for TD.SandDock's enums and event types (Divelements SandDock, not served by any
// registry); only the values the Ralvatix code uses.
using System;
using System.ComponentModel;

namespace TD.SandDock
{
	/// <summary>What closing a window does with it.</summary>
	public enum DockControlCloseAction
	{
		HideOnly,
		Dispose
	}

	/// <summary>How a window opens: shown in its place, and whether it also takes the focus.</summary>
	public enum WindowOpenMethod
	{
		OnScreen,
		OnScreenSelect,
		OnScreenActivate
	}

	/// <summary>The edge of the dock system a container sits on.</summary>
	public enum ContainerDockLocation
	{
		Left,
		Right,
		Top,
		Bottom,
		Center
	}

	/// <summary>Whether a new container goes inside or outside the containers already there.</summary>
	public enum ContainerDockEdge
	{
		Inside,
		Outside
	}

	public class DockControlEventArgs : EventArgs
	{
		private readonly DockControl m_dockControl;

		public DockControlEventArgs(DockControl dockControl)
		{
			m_dockControl = dockControl;
		}

		public DockControl DockControl
		{
			get { return m_dockControl; }
		}
	}

	public delegate void DockControlEventHandler(object sender, DockControlEventArgs e);

	public class DockControlClosingEventArgs : CancelEventArgs
	{
		private readonly DockControl m_dockControl;

		public DockControlClosingEventArgs(DockControl dockControl, bool cancel)
			: base(cancel)
		{
			m_dockControl = dockControl;
		}

		public DockControl DockControl
		{
			get { return m_dockControl; }
		}
	}

	public delegate void DockControlClosingEventHandler(object sender, DockControlClosingEventArgs e);
}
