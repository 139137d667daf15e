using System.Security.Permissions;


namespace Ralvatix.InterfaceProvider.WinAPI {
    using System.Diagnostics.CodeAnalysis;
    using System.Security;

    /// <summary>
    /// The values are Windows message identifiers compared against incoming messages.
    /// </summary>
    [HostProtection(SecurityAction.LinkDemand, MayLeakOnAbort = true)]
    internal static class NativeMethods {

		/// <summary>
		/// Отправляется потоку для определения статуса активации объекта.
		/// </summary>
		public const int WM_NCACTIVATE = 0x0086;
		
		/// <summary>
		/// Posted when the user releases the left mouse button while the cursor is in the client area of a window. 
		/// </summary>
		public const int WM_LBUTTONUP = 0x0202;
		
		/// <summary>
		/// Posted to a window when the cursor moves. 
		/// </summary>
		public const int WM_MOUSEMOVE = 0x200;
		
		/// <summary>
		/// Posted to a window when the cursor is moved within the nonclient area of the window.
		/// </summary>
		public const int WM_NCMOUSEMOVE = 0x00A0;
		
		/// <summary>
		/// Every window that has an update region receives one WM_PAINT message per pass. 
		/// </summary>
		public const int WM_PAINT = 0x000F;
		
		/// <summary>
		/// Undocumented system timer message.
		/// </summary>
		public const int WM_SYSTIMER = 0x0118;
		
		/// <summary>
		/// WM_SYSTIMER and WM_TIMER are distinct codes; a timer filter has to check both.
		/// </summary>
		public const int WM_TIMER = 0x0113;
		
		/// <summary>
		/// Posted to the window with the keyboard focus when a nonsystem key is pressed. 
		/// A nonsystem key is a key that is pressed when the ALT key is not pressed. 
		/// </summary>
		public const int WM_KEYDOWN = 0x0100;
		
		/// <summary>
		/// Posted to the window with the keyboard focus when the user presses the F10 key (which activates the menu bar) or holds down the ALT key and then presses another key. 
		/// </summary>
		public const int WM_SYSKEYDOWN = 0x0104;
		
		/// <summary>
		/// Начало диапазона сообщений, определяемых приложением.
		/// </summary>
		public const int WM_USER = 0x400;
		
		/// <summary>
		/// Из документации MSDN: "Внутренне используется Windows, обработать это сообщение так что бы прервать метод TrackPopupMenu".
		/// </summary>
		public const int WM_EXITMENULOOP = 0x0212;
    }
}
