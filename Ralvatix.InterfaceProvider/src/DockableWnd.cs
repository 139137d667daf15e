/*
 * Hosts a tool window in a SandDock docking layout and exposes it through IWnd and IWndRaise.
 * Events, text, icon, scrolling, closing and the raise notifications are all passed to a WndImp
 * built from the same WindowInfo. Only double buffering and placement are handled here. The
 * constructor places the window at once. _show reads the WindowInfo dock state and attaches the
 * window to the main frame's SandDockManager, then either adds it to an edge container (creating
 * one if needed) or opens it floating, and collapses it for the AutoHide states. WndProc puts the
 * status-bar prompt back when a menu loop ends.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Ralvatix.InterfaceProvider.Interfaces;
using System.Security.Permissions;
using TD.SandDock;

namespace Ralvatix.InterfaceProvider {
    internal class DockableWnd : DockableWindow, IWnd, IWndRaise {
        /// <summary>
        /// Shared with the WndImp and reused by every later Show, so a dock state set by
        /// Show(DockState) stays on this object.
        /// </summary>
        private readonly WindowInfo _windowInfo;
        private readonly WndImp _wndImp;

        /// <summary>
        /// The window is placed and shown during construction, so MinimumSize is applied only after
        /// it is already attached to the manager.
        /// </summary>
        public DockableWnd(WindowInfo windowInfo) {
            _windowInfo = windowInfo;
            _wndImp = new WndImp(this, windowInfo);
            _show(windowInfo);
            MinimumSize = new Size(100, 100);
        }

        #region IWnd Members

        void IWnd.Activate() {
            _wndImp.Activate();
        }

        event EventHandler IWnd.Activated {
            add { _wndImp.Activated += value; }
            remove { _wndImp.Activated -= value; }
        }

        /// <summary>
        /// gets or sets whether scrolling is currently enabled
        /// </summary>
        bool IWnd.AutoScroll {
            get { return _wndImp.AutoScroll; }
            set { _wndImp.AutoScroll = value; }
        }

        /// <summary>
        /// gets or sets the minimum size of the
        /// auto-scroll window
        /// </summary>
        Size IWnd.AutoScrollMinSize {
            get { return _wndImp.AutoScrollMinSize; }
            set { _wndImp.AutoScrollMinSize = value; }
        }

        /// <summary>
        /// gets or sets the current autoscroll position
        /// </summary>
        Point IWnd.AutoScrollPosition {
            get { return _wndImp.AutoScrollPosition; }
            set { _wndImp.AutoScrollPosition = value; }
        }

        void IWnd.Close() {
            _wndImp.Close();
        }

        void IWnd.Close(bool isForce) {
            _wndImp.Close(isForce);
        }

        /// <summary>
        /// Hides the base Icon with `new`, so the value lives in WndImp only when reached through
        /// this type or IWnd.
        /// </summary>
        public new Image Icon {
            get { return _wndImp.Icon; }
            set { _wndImp.Icon = value; }
        }

        event EventHandler IWnd.Closed {
            add { _wndImp.Closed += value; }
            remove { _wndImp.Closed -= value; }
        }

        event CancelEventHandler IWnd.Closing {
            add { _wndImp.Closing += value; }
            remove { _wndImp.Closing -= value; }
        }

        ICommandSender IWnd.CommandSender {
            get { return _wndImp.CommandSender; }
        }

        Control IWnd.Control {
            get { return _wndImp.Control; }
        }

        /// <summary>
        /// Gets/Sets DoubleBuffer flag
        /// </summary>
        bool IWnd.DoubleBuffer {
            // GetStyle returns true only when all three flags are set, so a partly set mask reads
            // as false.
            get { return GetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer); }
            // All three styles are always set or cleared together, and UpdateStyles applies the
            // change to the live control.
            set {
                if (value) {
                    SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
                    UpdateStyles();
                }

                if (!value) {
                    SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, false);
                    UpdateStyles();
                }
            }
        }

        IEditor IWnd.Editor { get { return _wndImp.Editor; } }

        void IWnd.HideView() {
            _wndImp.HideView();
        }

        bool IWnd.IsForce {
            get { return _wndImp.IsForce; }
        }

        bool IWnd.IsOpen {
            get { return _wndImp.IsOpen; }
        }

        event EventHandler IWnd.Load {
            add { _wndImp.Load += value; }
            remove { _wndImp.Load -= value; }
        }

        void IWnd.Show() {
            // Does nothing if the window is already open, because _show returns early on IsOpen.
            _show(_windowInfo);
        }

        void IWnd.Show(DockState dockState) {
            // Writes the new state into the shared WindowInfo before placing the window, so the
            // choice persists for later Show calls.
            _windowInfo.DockState = dockState;
            _show(_windowInfo);
        }

        string IWnd.Text {
            get { return _wndImp.Text; }
            set { _wndImp.Text = value; }
        }

        WindowType IWnd.WindowType {
            get { return _wndImp.WindowType; }
        }

        #endregion

        #region IWndRaise Members

        /// <summary>
        /// Each raise method passes the notification to WndImp, where the matching IWnd events are
        /// fired for subscribers.
        /// </summary>
        void IWndRaise.OnWindowActivated() {
            ((IWndRaise) _wndImp).OnWindowActivated();
        }

        void IWndRaise.OnWindowClosed() {
            ((IWndRaise) _wndImp).OnWindowClosed();
        }

        void IWndRaise.OnWindowKeyDown(KeyEventArgs e) {
            ((IWndRaise) _wndImp).OnWindowKeyDown(e);
        }

        void IWndRaise.OnWindowKeyPress(KeyPressEventArgs e) {
            ((IWndRaise) _wndImp).OnWindowKeyPress(e);
        }

        void IWndRaise.OnWindowKeyUp(KeyEventArgs e) {
            ((IWndRaise) _wndImp).OnWindowKeyUp(e);
        }

        void IWndRaise.OnWindowLoad() {
            ((IWndRaise) _wndImp).OnWindowLoad();
        }

        #endregion

        /// <summary>
        /// Lays out the window from WindowInfo. Each edge branch, or the floating branch, runs for
        /// a given dock state, plus the AutoHide collapse. A state matching no branch only gets
        /// size, manager and close action.
        /// </summary>
        private void _show(WindowInfo windowInfo) {
            if (IsOpen) { return; }
            var dockState = windowInfo.DockState;
            // With no Control, the fallback size is 250x293.
            Location = new Point(4, 18);
            if (windowInfo.Control != null) { Size = windowInfo.Control.Size; }
            else { Size = new Size(250, 293); }
            Manager = Shared.MainFrame.SandDockManager;
            // Closing disposes the window by default. HideOnly keeps it alive so it can be shown
            // again.
            CloseAction = DockControlCloseAction.Dispose;
            if (windowInfo.CloseAction == Interfaces.CloseAction.HideOnly) {
                CloseAction = DockControlCloseAction.HideOnly;
            }

            // Each edge case reuses the manager's existing container for that edge when there is
            // one, and creates it only if it is missing. The window is then added as a new layout
            // system beside any windows already there.
            if (dockState == DockState.DockLeft || dockState == DockState.DockLeftAutoHide) {
                var dockContainer = Manager.FindDockContainer(ContainerDockLocation.Left);
                if (dockContainer == null) {
                    dockContainer = Manager.CreateNewDockContainer(
                        ContainerDockLocation.Left, ContainerDockEdge.Inside);
                }

                dockContainer.LayoutSystem.LayoutSystems.Add(
                    dockContainer.CreateNewLayoutSystem(this));
            }

            if (dockState == DockState.DockRight || dockState == DockState.DockRightAutoHide) {
                var dockContainer =
                    Manager.FindDockContainer(ContainerDockLocation.Right);
                if (dockContainer == null) {
                    dockContainer =
                        Manager.CreateNewDockContainer
                            (ContainerDockLocation.Right, ContainerDockEdge.Inside);
                }

                dockContainer.LayoutSystem.LayoutSystems.Add
                    (dockContainer.CreateNewLayoutSystem(this));
            }

            if (dockState == DockState.DockTop || dockState == DockState.DockTopAutoHide) {
                var dockContainer = Manager.FindDockContainer
                    (ContainerDockLocation.Top);
                if (dockContainer == null) {
                    dockContainer = Manager.CreateNewDockContainer
                        (ContainerDockLocation.Top, ContainerDockEdge.Inside);
                }

                dockContainer.LayoutSystem.LayoutSystems.Add
                    (dockContainer.CreateNewLayoutSystem(this));
            }

            if (dockState == DockState.DockBottom || dockState == DockState.DockBottomAutoHide) {
                var dockContainer = Manager.FindDockContainer
                    (ContainerDockLocation.Bottom);
                if (dockContainer == null) {
                    dockContainer = Manager.CreateNewDockContainer
                        (ContainerDockLocation.Bottom, ContainerDockEdge.Inside);
                }

                dockContainer.LayoutSystem.LayoutSystems.Add
                    (dockContainer.CreateNewLayoutSystem(this));
            }

            if (dockState == DockState.Float) {
                var floatingLeft = windowInfo.FloatingLeft;
                var floatingTop = windowInfo.FloatingTop;
                var floatingWidth = windowInfo.FloatingWidth;
                var floatingHeight = windowInfo.FloatingHeight;
                // One negative value among the four resets all four to screen defaults. For a
                // 1920x1080 primary screen: width 480, height 540, left 1920-480-50=1390, top 50.
                if (floatingLeft < 0 || floatingTop < 0 || floatingWidth < 0 || floatingHeight < 0) {
                    floatingWidth =
                        Convert.ToInt32(Screen.PrimaryScreen.Bounds.Width * 0.25);
                    floatingHeight =
                        Convert.ToInt32(Screen.PrimaryScreen.Bounds.Height * 0.5);
                    floatingLeft =
                        Convert.ToInt32
                            (Screen.PrimaryScreen.Bounds.Width - floatingWidth - 50);
                    floatingTop = 50;
                }

                FloatingLocation = new Point(floatingLeft, floatingTop);
                FloatingSize = new Size(floatingWidth, floatingHeight);
                // The same rectangle is stored in FloatingLocation/FloatingSize and used to open,
                // so reopening uses matching bounds.
                OpenFloating(
                    new Rectangle(floatingLeft, floatingTop, floatingWidth, floatingHeight),
                    WindowOpenMethod.OnScreenSelect
                );
            }

            // AutoHide states first dock like their plain edge, then collapse the window's layout
            // system.
            if (dockState == DockState.DockLeftAutoHide ||
                dockState == DockState.DockRightAutoHide ||
                dockState == DockState.DockTopAutoHide ||
                dockState == DockState.DockBottomAutoHide) {
                LayoutSystem.Collapsed = true;
            }
        }

        [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message msg) {
            // When a menu loop exits, the prompt panel is reset to the text WndImp buffered, and
            // then normal processing continues through base.WndProc.
            switch (msg.Msg) {
                case WinAPI.NativeMethods.WM_EXITMENULOOP:
                    Shared.ShellStatusBar.PanelPrompt.Text = _wndImp.PanelTextBuffer;
                    break;
            }

            base.WndProc(ref msg);
        }
    }
}
