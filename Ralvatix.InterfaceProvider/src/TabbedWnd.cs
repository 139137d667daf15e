/*
 * Hosts a window as a tabbed document in the main frame's SandDock manager and exposes it through
 * IWnd and IWndRaise. Most members forward to a WndImp built over this same control and sharing
 * its WindowInfo; DoubleBuffer and Show are handled here instead. The constructor attaches the
 * document to the manager and opens it at once. Show(DockState) writes the dock state into the
 * shared WindowInfo before opening. WndProc restores the status bar prompt when a menu loop ends.
 */
namespace Ralvatix.InterfaceProvider
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using TD.SandDock;

    using Interfaces;

    internal class TabbedWnd : TabbedDocument, IWnd, IWndRaise
    {
        /// <summary>
        /// Owns the event relays, the embedded child control and the optional context menu for this
        /// window; created once in the constructor.
        /// </summary>
        private readonly WndImp _wndImp;

        /// <summary>
        /// The same instance WndImp holds, so a dock state written by Show(DockState) is visible to
        /// both.
        /// </summary>
        private readonly WindowInfo _windowInfo;


        public TabbedWnd(WindowInfo windowInfo)
        {
            _windowInfo = windowInfo;
            // Built before opening so the tab already carries its guid, text, image and child
            // control when _show opens it below.
            _wndImp = new WndImp(this, windowInfo);

            // Attaches the document to the main frame's dock manager before _show opens it.
            Manager = Shared.MainFrame.SandDockManager;

            _show();

            // Clears the standard Windows Forms context menu; any context menu for this window
            // comes from WndImp through the bar manager.
            ContextMenu = null;
            MinimumSize = new Size(100, 100);
        }

        #region IWnd Members

        void IWnd.Activate()
        {
            _wndImp.Activate();
        }

        public Image Icon
        {
            get => _wndImp.Icon;
            set => _wndImp.Icon = value;
        }

        event EventHandler IWnd.Activated
        {
            add => _wndImp.Activated += value;
            remove => _wndImp.Activated -= value;
        }

        bool IWnd.AutoScroll
        {
            get => _wndImp.AutoScroll;
            set => _wndImp.AutoScroll = value;
        }

        Size IWnd.AutoScrollMinSize
        {
            get => _wndImp.AutoScrollMinSize;
            set => _wndImp.AutoScrollMinSize = value;
        }

        Point IWnd.AutoScrollPosition
        {
            get => _wndImp.AutoScrollPosition;
            set => _wndImp.AutoScrollPosition = value;
        }

        void IWnd.Close()
        {
            _wndImp.Close();
        }

        void IWnd.Close(bool isForce)
        {
            _wndImp.Close(isForce);
        }

        event EventHandler IWnd.Closed
        {
            add => _wndImp.Closed += value;
            remove => _wndImp.Closed -= value;
        }

        event System.ComponentModel.CancelEventHandler IWnd.Closing
        {
            add => _wndImp.Closing += value;
            remove => _wndImp.Closing -= value;
        }

        ICommandSender IWnd.CommandSender => _wndImp.CommandSender;

        Control IWnd.Control => _wndImp.Control;

        bool IWnd.DoubleBuffer
        {
            // GetStyle with combined flags is true only when all three styles are set.
            get => GetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer);
            set
            {
                // The setter sets or clears all three styles together, and UpdateStyles applies
                // the change to the existing window.
                if (value)
                {
                    SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
                    UpdateStyles();
                }

                if (!value)
                {
                    SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, false);
                    UpdateStyles();
                }
            }
        }

        IEditor IWnd.Editor => _wndImp.Editor;

        void IWnd.HideView()
        {
            _wndImp.HideView();
        }

        bool IWnd.IsForce => _wndImp.IsForce;

        bool IWnd.IsOpen => _wndImp.IsOpen;

        event EventHandler IWnd.Load
        {
            add => _wndImp.Load += value;
            remove => _wndImp.Load -= value;
        }

        void IWnd.Show()
        {
            _show();
        }

        /// <summary>
        /// If the window is already open, _show returns at once, so only the stored dock state
        /// changes.
        /// </summary>
        void IWnd.Show(DockState dockState)
        {
            _windowInfo.DockState = dockState;
            _show();
        }

        string IWnd.Text
        {
            get => _wndImp.Text;
            set => _wndImp.Text = value;
        }

        WindowType IWnd.WindowType => _wndImp.WindowType;

        #endregion

        #region IWndRaise Members

        /// <summary>
        /// The cast is required because WndImp implements IWndRaise explicitly; each call is passed
        /// on unchanged.
        /// </summary>
        void IWndRaise.OnWindowActivated()
        {
            ((IWndRaise)_wndImp).OnWindowActivated();
        }

        void IWndRaise.OnWindowClosed()
        {
            ((IWndRaise)_wndImp).OnWindowClosed();
        }

        void IWndRaise.OnWindowKeyDown(KeyEventArgs e)
        {
            ((IWndRaise)_wndImp).OnWindowKeyDown(e);
        }

        void IWndRaise.OnWindowKeyPress(KeyPressEventArgs e)
        {
            ((IWndRaise)_wndImp).OnWindowKeyPress(e);
        }

        void IWndRaise.OnWindowKeyUp(KeyEventArgs e)
        {
            ((IWndRaise)_wndImp).OnWindowKeyUp(e);
        }

        void IWndRaise.OnWindowLoad()
        {
            ((IWndRaise)_wndImp).OnWindowLoad();
        }

        #endregion

        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name="FullTrust")]
        protected override void WndProc(ref Message msg)
        {
            switch (msg.Msg)
            {
                // When a menu loop ends, the prompt panel gets back the text held in WndImp; the
                // message still reaches the base handler.
                case WinAPI.NativeMethods.WM_EXITMENULOOP:
                    Shared.ShellStatusBar.PanelPrompt.Text = _wndImp.PanelTextBuffer;
                    break;
            }

            base.WndProc (ref msg);
        }


        /// <summary>
        /// IsOpen here binds to the SandDock base member, because IWnd.IsOpen is implemented
        /// explicitly; an open window returns untouched.
        /// </summary>
        private void _show()
        {
            if (IsOpen)
            {
                return;
            }

            // Reset on every open, so a change to WindowInfo.CloseAction takes effect the next
            // time the window opens; this also replaces the Dispose value WndImp set.
            CloseAction = DockControlCloseAction.Dispose;
            if (_windowInfo.CloseAction == Interfaces.CloseAction.HideOnly)
            {
                CloseAction = DockControlCloseAction.HideOnly;
            }

            WindowOpenMethod windowOpenMethod = WindowOpenMethod.OnScreenActivate;
            Open(windowOpenMethod);
        }
    }
}
