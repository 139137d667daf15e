/*
 * Watches every message the application loop dispatches and never blocks one. It records whether
 * the latest message was outside a set of routine input, timer, paint and user messages, and
 * whether a left-button release has been seen.
 */
using System.Windows.Forms;
using System.Security.Permissions;

namespace Ralvatix.InterfaceProvider
{
    public class ShellMessageFilter: IMessageFilter
    {
        /// <summary>
        /// True when the most recent message was none of the kinds listed in PreFilterMessage.
        /// </summary>
        private bool _uiUpdateMessage = false;

        public bool UiUpdateMessage
        {
            get { return _uiUpdateMessage; }
        }

        /// <summary>
        /// Becomes true on a left-button release and stays true until a caller sets it back.
        /// </summary>
        private bool _lButtonUp = false;
        public bool LButtonUp
        {
            get { return _lButtonUp;}
            set{_lButtonUp = value;}
        }

		[SecurityPermissionAttribute( SecurityAction.LinkDemand, UnmanagedCode = true )]
        public bool PreFilterMessage( ref Message m )
        {
            // Starts as true, so any message not listed below counts as a UI update message.
            _uiUpdateMessage = true;
           

            const int WM_KeyDown = 0x0100;
            const int WM_MouseMove = 0x0200;
            const int WM_LButtonUp = 0x0202;
            const int WM_Timer = 0x0113;
            const int WM_SysTimer = 0x0118;
		    const int WM_NCMouseMove = 0x00A0;
            const int WM_SYSKEYDOWN = 0x0104;
            const int WM_PAINT = 0x000F;
            const int WM_User = 0x0400;

		       switch (m.Msg) 
                {
                    case WM_LButtonUp:
                        this._lButtonUp = true;
                        break;
                    case WM_MouseMove:
                    case WM_NCMouseMove:
                    case WM_Timer:
                    case WM_SysTimer:
                    case WM_KeyDown:
                    case WM_SYSKEYDOWN:
                    case WM_PAINT:
                    case WM_User:
                        _uiUpdateMessage = false;
                        break;
                }


			// Returning false lets every message go on to its window.
			return false;
        }




    }
}
