/*
 * Lets a window pass on its activation, closing, loading and keyboard events, with one method for
 * each event.
 */
using System.Windows.Forms;

namespace Ralvatix.InterfaceProvider.Interfaces {
    /// <summary>
    /// Позволяет окну передавать свои события.
    /// </summary>
    public interface IWndRaise {
        void OnWindowActivated();
        void OnWindowClosed();
        void OnWindowLoad();
        void OnWindowKeyDown(KeyEventArgs e);
        void OnWindowKeyUp(KeyEventArgs e);
        void OnWindowKeyPress(KeyPressEventArgs e);
    }
}
