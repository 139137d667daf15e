/*
 * Shows one shared macro explorer control in a shell window docked on the right, and keeps that
 * control alive across closes until this instance is disposed.
 */
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.SCADA.Devenv.Resources;
using System;

namespace Ralvatix.SCADA.Devenv.Views
{
    class MacroExplorerView : IDisposable
    {
        public static readonly MacroExplorerView Instance = new MacroExplorerView();
        /// <summary>
        /// Created once with the single instance, so every call to Show hands the shell the same
        /// control.
        /// </summary>
        readonly MacroExplorerControl m_macroExplorerControl = new MacroExplorerControl();
        public void Show()
        {
            m_macroExplorerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            var windowInfo = new WindowInfo
            {
                Id = new Guid("{5E9E5D31-8811-4ce4-BE73-EE1BC32C3B54}"),
                Text = Strings.Macros,
                Control = m_macroExplorerControl,
                Editor = m_macroExplorerControl,
                Cookie = Instance,
                DoNotDisposeControl = true,
                CloseAction = CloseAction.HideOnly,
                DockState = DockState.DockRight,
                WindowType = WindowType.Document,
                Icon = Resources.LR.GetIcon("MacroExplorer.ico").ToBitmap()
            };
            var window = Shell.Instance.CreateWnd(windowInfo);
            // Show is called only when the returned window is not already open.
            if (!window.IsOpen)
                window.Show();
        }

        /// <summary>
        /// The control is released here, since the window settings leave its disposal to this
        /// owner.
        /// </summary>
        public void Dispose()
        {
            if (m_macroExplorerControl != null)
                m_macroExplorerControl.Dispose();
        }
    }
}
