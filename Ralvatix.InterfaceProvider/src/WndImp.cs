/*
 * Binds a SandDock DockControl to a WindowInfo and implements IWnd on top of it. The constructor
 * copies id, text and icon onto the dock control and embeds the info's control as its only child.
 * It hooks the dock control's Closed, Closing and Load events and, if requested, creates a
 * bar-manager context menu. Those events are relayed as the IWnd events of the same names, and the
 * Closed handler unhooks everything and disposes the menu. The context menu is rebuilt from the
 * command sinks each time it pops up.
 */
namespace Ralvatix.InterfaceProvider
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using TD.SandBar;
    using TD.SandDock;

    using Interfaces;

    internal class WndImp: IWnd, IWndRaise
    {
        private readonly WindowInfo _windowInfo;
        private readonly DockControl _dockControl;
        private readonly ICommandSender _commandSender;

        /// <summary>
        /// Stays null unless WindowInfo.IsCreateContextMenu is set, which is why the Closed handler
        /// checks it.
        /// </summary>
        private readonly MenuBarItem _contextMenuX;

        private Control _childControl;

        /// <summary>
        /// Set by Close(bool) before closing starts, so Closing and Closed handlers can read it
        /// through IsForce.
        /// </summary>
        private bool _isForce = false;

        private string _panelTextBuffer = "";
        public WndImp(DockControl dockControl, WindowInfo windowInfo)
        {
            _dockControl = dockControl;
            _dockControl.Guid = windowInfo.Id;
            _windowInfo = windowInfo;
            _dockControl.Name = windowInfo.Text;
            _dockControl.Text = windowInfo.Text;

            if (windowInfo.Icon != null)
            {
                _dockControl.TabImage = windowInfo.Icon;
            }

            _dockControl.TabIndex = 0;
            // Dispose is the default; TabbedWnd._show may switch it to HideOnly before opening.
            _dockControl.CloseAction = DockControlCloseAction.Dispose;
            if (windowInfo.Control != null)
            {
                _dockControl.Size = windowInfo.Control.Size;

                Form form = windowInfo.Control as Form;
                if (form != null)
                {
                    // A Form cannot be placed inside another control while it is top-level, so it
                    // becomes a borderless child shown as tab content.
                    form.TopLevel = false;
                    form.FormBorderStyle = FormBorderStyle.None;
                }

                // An empty info text falls back to the control's caption; for example, Text ""
                // with a control titled "Log" gives the tab "Log". WindowInfo.Text must not be
                // null here, because Length is read.
                _dockControl.Text = windowInfo.Text.Length == 0 ? windowInfo.Control.Text: windowInfo.Text;
                // Keeps the tab caption in step with the child's caption; this handler is removed
                // again in OnDockControl_Closed.
                windowInfo.Control.TextChanged += OnChildControlTextChanged;

                _ChildControl = windowInfo.Control;
                windowInfo.Control.Show();
            }

            _commandSender = new CommandSenderImp();

            _dockControl.Closed += OnDockControl_Closed;
            _dockControl.Closing += OnDockControl_Closing;
            _dockControl.Load += OnDockControl_Load;
            _dockControl.AutoScroll = true;
            _dockControl.AutoScrollMinSize = new Size(0, 0);

            if (windowInfo.IsCreateContextMenu)
            {
                _contextMenuX = Shell.Instance.BarManager.CreateContextMenu(_dockControl);
                _contextMenuX.BeforePopup += _contextMenuX_BeforePopup;
            }
        }

        /// <summary>
        /// Replacing a child clears every control of the dock control before adding the new one;
        /// null only clears.
        /// </summary>
        private Control _ChildControl
        {
            set
            {
                if (_childControl != null)
                {
                    _dockControl.Controls.Clear();
                }

                _childControl = value;
                if (_childControl != null)
                {
                    _dockControl.Controls.Add(_childControl);
                }
            }
        }

        public string PanelTextBuffer
        {
            get => _panelTextBuffer;
            set => _panelTextBuffer = value;
        }

        /// <summary>
        /// Rebuilds the menu on each popup from an empty item list. The cursor is turned into
        /// client coordinates: with the client area at screen (200,150) and the cursor at
        /// (260,190), sinks receive (60,40).
        /// </summary>
        private void _contextMenuX_BeforePopup(object sender, MenuPopupEventArgs e)
        {
            MenuBarItem menu = (MenuBarItem) sender;

            menu.Items.Clear();

            Rectangle clientRect = _dockControl.RectangleToScreen(_dockControl.ClientRectangle);

            int x = Cursor.Position.X;
            int y = Cursor.Position.Y;

            Point position = new Point(x - clientRect.Left, y - clientRect.Top);

            ContextMenuInfo contextMenuInfo = new ContextMenuInfo(menu);

            bool anyAdded = false;
            // Every sink is asked, even after one has returned true.
            foreach (ICommandSink sink in _commandSender.Sinks)
            {
                if (sink.OnInitContextMenu(position, contextMenuInfo))
                {
                    anyAdded = true;
                }
            }

            // The property command is added, as a new group, only when at least one sink reported
            // adding items.
            if (!anyAdded)
            {
                return;
            }

            MenuItemBase propertyMenu = BarManager.AddMenuItem(menu, Shell.PropertyCommand);
            propertyMenu.BeginGroup = true;
        }

        private void OnChildControlTextChanged(object sender, EventArgs e)
        {
            Control control = (Control) sender;
            Text = control.Text;
        }

        /// <summary>
        /// Unhooks the child and dock control handlers and the context menu first, then raises
        /// Closed with the dock control's sender.
        /// </summary>
        private void OnDockControl_Closed(object sender, EventArgs e)
        {
            if (_windowInfo.Control != null)
            {
                _windowInfo.Control.TextChanged -= OnChildControlTextChanged;
            }

            _dockControl.Closed -= OnDockControl_Closed;
            _dockControl.Closing -= OnDockControl_Closing;
            _dockControl.Load -= OnDockControl_Load;

            if (_contextMenuX != null)
            {
                _contextMenuX.BeforePopup -= _contextMenuX_BeforePopup;

                // Removed from the bar manager before disposal so the manager no longer refers to
                // a disposed menu.
                Shell.Instance.BarManager.RemoveContextMenu(_dockControl, _contextMenuX);

                _contextMenuX.Dispose();
            }

            if (Closed != null)
            {
                Closed(sender, e);
            }
        }

        private void OnDockControl_Closing(object sender, DockControlClosingEventArgs e)
        {
            // The CancelEventArgs starts from the current cancel state; if any handler sets
            // Cancel, it is copied back and the dock control stays open.
            CancelEventArgs ce = new CancelEventArgs();
            ce.Cancel = e.Cancel;
            if (Closing != null)
            {
                Closing(sender, ce);
            }

            e.Cancel = ce.Cancel;
        }

        private void OnDockControl_Load(object sender, EventArgs e)
        {
            if (Load != null)
            {
                Load(sender, e);
            }
        }

        #region IWnd Members

        public void Activate()
        {
            _dockControl.Activate();
        }

        public event System.EventHandler Activated;

        public bool AutoScroll
        {
            get => _dockControl.AutoScroll;
            set => _dockControl.AutoScroll = value;
        }

        public Size AutoScrollMinSize
        {
            get => _dockControl.AutoScrollMinSize;
            set => _dockControl.AutoScrollMinSize = value;
        }

        public Point AutoScrollPosition
        {
            get => _dockControl.AutoScrollPosition;
            set => _dockControl.AutoScrollPosition = value;
        }

        public void Close()
        {
            _dockControl.Close();
        }

        public void Close(bool isForce)
        {
            _isForce = isForce;
            Close();
        }

        public event EventHandler Closed;

        public event CancelEventHandler Closing;

        public ICommandSender CommandSender => _commandSender;

        /// <summary>
        /// Returns the dock control itself, not the embedded child.
        /// </summary>
        public Control Control => _dockControl;

        public bool DoubleBuffer
        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }

        public IEditor Editor => _windowInfo.Editor;

        public void HideView()
        {
            _dockControl.Hide();
        }

        public bool IsForce => _isForce;

        /// <summary>
        /// A window hidden by HideView has Visible false and counts as closed; a collapsed window
        /// that is still visible counts as open.
        /// </summary>
        public bool IsOpen => _dockControl.Visible && (_dockControl.IsOpen || _dockControl.Collapsed);

        public Image Icon
        {
            get => _dockControl.TabImage;
            set => _dockControl.TabImage = value;
        }

        public event EventHandler Load;

        public void Show()
        {
            
        }

        public void Show(DockState dockState)
        {
            
        }

        public string Text
        {
            get => _dockControl.Text;
            set => _dockControl.Text = value;
        }

        public WindowType WindowType => _windowInfo.WindowType;

        #endregion

        #region IWndRaise Members

        /// <summary>
        /// These raise the IWnd events with this object as sender, whereas the dock control relays
        /// pass on the dock control's sender.
        /// </summary>
        void IWndRaise.OnWindowActivated()
        {
            if (Activated != null)
            {
                Activated(this, EventArgs.Empty);
            }
        }

        void IWndRaise.OnWindowClosed()
        {
            if (Closed != null)
            {
                Closed(this, EventArgs.Empty);
            }
        }
        void IWndRaise.OnWindowKeyDown(KeyEventArgs e)
        {
        }

        void IWndRaise.OnWindowKeyPress(KeyPressEventArgs e)
        {
        }

        void IWndRaise.OnWindowKeyUp(KeyEventArgs e)
        {
        }

        void IWndRaise.OnWindowLoad()
        {
            if (Load != null)
            {
                Load(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
