/*
 * Callbacks the shell makes to a component subscribed through IShell.Advise: on load, property
 * display, window activation and window close.
 */
namespace Ralvatix.InterfaceProvider.Interfaces {
using Ralvatix.InterfaceProvider.Interfaces;

	//Обработчики событий Shell'a.
	public interface IShellComponent
	{
		void OnLoad();
        void OnDisplayProperty(object o);
        void OnWndActivated(IWnd wnd);
        void OnWndClosed(IWnd wnd);
	}
}
