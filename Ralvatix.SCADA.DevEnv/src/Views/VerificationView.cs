/*
 * Shows verification results in a shell window built around one troubles viewer control that the
 * instance owns. Show describes the window with a fixed id, bottom docking and hide-only closing,
 * then asks the shell for it, and Dispose frees the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.SCADA.Devenv.Resources;

namespace Ralvatix.SCADA.Devenv.Views
{
	/// <summary>
	/// Single shared verification results window; the control lives for the whole instance and
	/// survives the window being closed.
	/// </summary>
	public class VerificationView : IDisposable
	{
		private readonly TroublesViewerControl m_troublesViewerControl = new TroublesViewerControl ();

		#region Construction

		public VerificationView()
		{
		}

		#endregion

		#region Public Methods

		public void Show()
		{
			m_troublesViewerControl.Dock = DockStyle.Fill;
			// The cookie is the shared Instance rather than this object, even when Show runs on
			// another instance.
			WindowInfo windowInfo = new WindowInfo
			{
				Id = new System.Guid("{5C2B32E4-E9AE-4275-9073-7FAFA64EAAD5}"),
				Text = Strings.Verification_window,
				Control = m_troublesViewerControl,
				Cookie = Instance,
				DoNotDisposeControl = true,
				CloseAction = CloseAction.HideOnly,
				DockState = DockState.DockBottom,
				WindowType = WindowType.Float,
				Icon = LR.GetIcon ("Verify.ico").ToBitmap ()
			};

			IWnd window = Shell.Instance.CreateWnd(windowInfo);
			// A window that is already open is not shown again.
			if (!window.IsOpen)
			{
				window.Show();
			}
		}

		public void Dispose()
		{
			if (m_troublesViewerControl != null)
			{
				m_troublesViewerControl.Dispose();
			}
		}

		#endregion

		#region Properties
		public static readonly VerificationView Instance = new VerificationView();
		#endregion
	}
}
