/*
 * Opens a document window in the shell that shows the image library for the host's current
 * language, through one shared instance.
 */
using System.IO;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.HostFramework;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.SCADA.Devenv.Resources;

namespace Ralvatix.SCADA.Devenv.Views
{
    public class ImageLibraryView
    {
        private ImageViewerControl _control;
        private readonly WindowInfo m_windowInfo = new WindowInfo();
        private IWnd _window;
        /// <summary>
        /// Created once when the type is initialized; callers reach it through Instance.
        /// </summary>
        private static readonly ImageLibraryView s_instance = new ImageLibraryView();

        public static ImageLibraryView Instance
        {
            get { return s_instance; }
        }

        public void Show()
        {
            // With settings path "S" and language "en", this gives "S\ImageLibrary\en".
            var directory = Path.Combine(
                Path.Combine(HostConfiguration.Instance.GlobalSettingsPath, Path.Combine("ImageLibrary", HostConfiguration.Instance.Language)));

            // Each Show call makes a new control and window, replacing the earlier references in
            // these fields.
            _control = new ImageViewerControl(directory)
                 {
                     Dock = System.Windows.Forms.DockStyle.Fill
                 };

            m_windowInfo.Control = _control;
            // The shell disposes the control of a window it registers, that is one with a cookie.
            m_windowInfo.Cookie = _control;
            m_windowInfo.DoNotDisposeControl = false;
            m_windowInfo.DockState = DockState.Document;
            m_windowInfo.WindowType = WindowType.Document;
            m_windowInfo.Text = Strings.ImageLibrary;

            // The shell builds the window from the settings on the shared m_windowInfo, so they
            // must all be set before this call.
            _window = Shell.Instance.CreateWnd(m_windowInfo);
            _window.Show();
        }
    }
}
