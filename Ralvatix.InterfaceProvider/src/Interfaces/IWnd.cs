/*
 * A window created and tracked by the shell: it exposes its hosted control, its editor, its window
 * type and open state, and the command sender used to route commands to subscribers. It raises
 * Load, Activated, Closing and Closed; because Closing uses a CancelEventHandler, a handler can
 * cancel the close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider.Interfaces;

namespace Ralvatix.InterfaceProvider.Interfaces {
    /// <summary>
    /// Окно 
    /// </summary>
    public interface IWnd {
        event EventHandler Activated;

        event EventHandler Closed;

        event CancelEventHandler Closing;

        event EventHandler Load;
        
        /// <summary>
        /// May be null; SelectObjectInEditorHelper checks for that and then tests whether the
        /// editor supports IEditorWithSelect.
        /// </summary>
        IEditor Editor { get; }
        
        WindowType WindowType { get; }

		string Text { get; set; }
		
		bool AutoScroll { get; set; }

		Size AutoScrollMinSize { get; set; }

		Point AutoScrollPosition { get; set; }

		Control Control { get; }

		bool DoubleBuffer { get; set; }

		bool IsOpen { get; }
		
        ICommandSender CommandSender { get; }

        void Show();

        void HideView();

        void Show(DockState dockState);
		
        void Activate();
		
        void Close();

        void Close(bool isForce);

        bool IsForce { get; }

        /// <summary>
		/// Gets or sets the Image associated with the view.
		/// </summary>
		Image Icon { get; set; }

    }
}
