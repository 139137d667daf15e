/*
 * Shows one shared debugging control in a floating shell window. Every call reuses the same
 * control instance, and the control is released only when the view itself is disposed.
 */
using System;

using Ralvatix.Tools.Logging;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;

using CR = Ralvatix.SCADA.Core.Resources.LR;
using ADGVS = Ralvatix.SCADA.Core.Resources.Strings;

namespace Ralvatix.SCADA.Core.Views
{
	/// <summary>
	/// Представление дебаггера для приложения.
	/// </summary>
	public class DebugView : IDisposable
	{
		private readonly DebugControl m_debugControl = new DebugControl();
		public static readonly DebugView Instance = new DebugView();

		/// <summary>
		/// Показать окно дебаггера.
		/// </summary>
		public void Show()
		{
		    m_debugControl.Dock = System.Windows.Forms.DockStyle.Fill;

		    var info = new WindowInfo();
		    info.Id = new Guid("{EA9C4520-3820-4a35-8016-4172820E4876}");
			info.Text = ADGVS.Debugging;
		    info.Control = m_debugControl;
			info.Cookie = Instance;
			// The shell must not dispose the control on close, because the same field is handed to
			// every later Show call and is disposed only in Dispose below.
			info.DoNotDisposeControl = true;
			info.CloseAction = CloseAction.Dispose;
			info.DockState = DockState.Float;
			info.WindowType = WindowType.Float;
			info.Icon = (CR.GetIcon("Output.ico")).ToBitmap();

			var wnd = Shell.Instance.CreateWnd(info);
			if (!wnd.IsOpen) wnd.Show();
		}

		#region IDisposable Members

		public void Dispose()
		{
			if (m_debugControl != null)
				m_debugControl.Dispose();
		}

		#endregion IDisposable Members
	}
}
