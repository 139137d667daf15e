/*
 * Describes one window to be opened: what it shows (a control, an editor, a view controller, title
 * text and icon), where it docks, its floating position and size, how closing is handled, and an
 * id and a free cookie object. Every member is a plain get/set property over a backing field, with
 * no checks and no links between properties, so whatever reads the object decides what each value
 * means.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.InterfaceProvider.Interfaces
{
    public class WindowInfo
    {
        /// <summary>
        /// The four floating geometry fields start at -1 and keep that value until the matching
        /// property is set; nothing here checks that they are positive or that they fit on a
        /// screen.
        /// </summary>
        private int _FloatingWidth = -1;
        private int _FloatingHeight = -1;
        private int _FloatingTop = -1;
        private int _FloatingLeft = -1;

        /// <summary>
        /// No initializer, so CloseAction holds the enum's default (zero) value until it is
        /// assigned.
        /// </summary>
        private CloseAction _closeAction;
        /// <summary>
        /// False by default, so DoNotDisposeControl is off unless a caller turns it on.
        /// </summary>
        private bool _notDisposeControl = false;
        private string _text = string.Empty;
        /// <summary>
        /// A new WindowInfo is a Document window docked left, with empty text and no editor, view
        /// controller or control.
        /// </summary>
        private WindowType _windowType = WindowType.Document;
        private IEditor _editor = null;
        private ViewController _viewController = null;
        private Control _control = null;
        private DockState _dockState = DockState.DockLeft;
        /// <summary>
        /// Stays Guid.Empty until assigned; the class never generates an id itself.
        /// </summary>
        private Guid _id = Guid.Empty;
        /// <summary>
        /// Context menu creation is on by default and must be switched off explicitly.
        /// </summary>
        private bool m_IsCreateContextMenu = true;
        /// <summary>
        /// Cookie is an untyped slot that this class only stores and returns.
        /// </summary>
        private object _cookie = null;
        private Image m_icon = null;
        /// <summary>
        /// Connected editor
        /// </summary>
        public IEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        /// <summary>
        /// Text of window in tab or titlebar
        /// </summary>
        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        /// <summary>
        /// Connected view controller
        /// </summary>
        public ViewController ViewController
        {
            get { return _viewController; }
            set { _viewController = value; }
        }
        /// <summary>
        /// Control to display
        /// </summary>
        public Control Control
        {
            get { return _control; }
            set { _control = value; }
        }

        /// <summary>
        /// Type of window
        /// </summary>
        public WindowType WindowType
        {
            get { return _windowType; }
            set { _windowType = value; }
        }

        /// <summary>
        /// State of view when it's open
        /// </summary>
        public DockState DockState
        {
            get { return _dockState; }
            set { _dockState = value; }
        }

        public object Cookie
        {
            get { return _cookie; }
            set { _cookie = value; }
        }
        public bool DoNotDisposeControl
        {
            get { return _notDisposeControl; }
            set { _notDisposeControl = value; }
        }

        public int FloatingWidth
        {
            get { return _FloatingWidth; }
            set { _FloatingWidth = value; }
        }
        public int FloatingHeight
        {
            get { return _FloatingHeight; }
            set { _FloatingHeight = value; }
        }
        public int FloatingTop
        {
            get { return _FloatingTop; }
            set { _FloatingTop = value; }
        }
        public int FloatingLeft
        {
            get { return _FloatingLeft; }
            set { _FloatingLeft = value; }
        }
        public CloseAction CloseAction
        {
            get { return _closeAction; }
            set { _closeAction = value; }
        }
        public Guid Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public bool IsCreateContextMenu
        {
            get { return m_IsCreateContextMenu; }
            set { m_IsCreateContextMenu = value; }
        }

        public Image Icon
        {
            get { return m_icon; }
            set { m_icon = value; }
        }
    }
}
