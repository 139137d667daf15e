// Stand-in for TD.SandDock's DockControl, DockableWindow and TabbedDocument (Divelements SandDock,
// not served by any registry): a window that lives as a tab in a DockContainer (tool windows at the
// edges, documents in the DocumentContainer) or floats in a small form of its own.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandDock
{
	[ToolboxItem(false)]
	public abstract class DockControl : UserControl
	{
		private Guid m_guid = Guid.NewGuid();
		private Image m_tabImage;
		private string m_toolTipText = string.Empty;
		private DockControlCloseAction m_closeAction = DockControlCloseAction.HideOnly;
		private bool m_allowClose = true;
		private bool m_allowCollapse = true;
		private bool m_allowDockCenter = true;
		private SandDockManager m_manager;
		private ControlLayoutSystem m_layoutSystem;
		private string m_tabText;
		private Point m_floatingLocation = new Point(100, 100);
		private Size m_floatingSize = new Size(250, 400);
		private FloatingForm m_floatingForm;

		public event DockControlClosingEventHandler Closing;

		public event EventHandler Closed;

		public Guid Guid
		{
			get { return m_guid; }
			set { m_guid = value; }
		}

		[Localizable(true)]
		public Image TabImage
		{
			get { return m_tabImage; }
			set
			{
				m_tabImage = value;
				RepaintHost();
			}
		}

		[Localizable(true)]
		public string ToolTipText
		{
			get { return m_toolTipText; }
			set { m_toolTipText = value ?? string.Empty; }
		}

		public DockControlCloseAction CloseAction
		{
			get { return m_closeAction; }
			set { m_closeAction = value; }
		}

		[DefaultValue(true)]
		public bool AllowClose
		{
			get { return m_allowClose; }
			set { m_allowClose = value; }
		}

		[DefaultValue(true)]
		public bool AllowCollapse
		{
			get { return m_allowCollapse; }
			set { m_allowCollapse = value; }
		}

		[DefaultValue(true)]
		public bool AllowDockCenter
		{
			get { return m_allowDockCenter; }
			set { m_allowDockCenter = value; }
		}

		public SandDockManager Manager
		{
			get { return m_manager ?? (Host != null ? Host.Manager : null); }
			set
			{
				m_manager = value;
				if (value != null)
				{
					value.Register(this);
				}
			}
		}

		/// <summary>The layout system the window is in, if any.</summary>
		internal ControlLayoutSystem CurrentLayoutSystem
		{
			get { return m_layoutSystem; }
			set { m_layoutSystem = value; }
		}

		/// <summary>The layout system that holds the window; a new one of its own if it is in none.</summary>
		public ControlLayoutSystem LayoutSystem
		{
			get
			{
				if (m_layoutSystem == null)
				{
					new ControlLayoutSystem(Width, Height, new DockControl[] { this }, this);
				}
				return m_layoutSystem;
			}
		}

		/// <summary>Whether the window is collapsed to its tab at the edge (auto-hide).</summary>
		public bool Collapsed
		{
			get { return m_layoutSystem != null && m_layoutSystem.Collapsed; }
			set { LayoutSystem.Collapsed = value; }
		}

		/// <summary>The text of the window's tab; the window's Text unless set.</summary>
		[Localizable(true)]
		public string TabText
		{
			get { return string.IsNullOrEmpty(m_tabText) ? Text : m_tabText; }
			set
			{
				m_tabText = value;
				RepaintHost();
			}
		}

		/// <summary>Moves the window into the layout system of another window, just after it.</summary>
		public void DockNextTo(DockControl control)
		{
			ControlLayoutSystem layout = control.CurrentLayoutSystem;
			if (layout == null || control == this)
			{
				return;
			}
			layout.Controls.Insert(layout.Controls.IndexOf(control) + 1, this);
			if (Host != null)
			{
				Host.Invalidate();
			}
		}

		/// <summary>Whether the window is shown in a container or floating.</summary>
		public bool IsOpen
		{
			get { return Host != null || (m_floatingForm != null && m_floatingForm.Visible); }
		}

		internal bool IsFloating
		{
			get { return m_floatingForm != null && m_floatingForm.Visible; }
		}

		public Point FloatingLocation
		{
			get { return m_floatingLocation; }
			set { m_floatingLocation = value; }
		}

		public Size FloatingSize
		{
			get { return m_floatingSize; }
			set { m_floatingSize = value; }
		}

		/// <summary>The container that shows the window as one of its tabs.</summary>
		internal DockContainer Host
		{
			get { return Parent as DockContainer; }
		}

		public override string Text
		{
			get { return base.Text; }
			set
			{
				base.Text = value;
				RepaintHost();
				if (m_floatingForm != null)
				{
					m_floatingForm.Text = value;
				}
			}
		}

		/// <summary>Shows and activates the window.</summary>
		public void Open()
		{
			Open(WindowOpenMethod.OnScreenActivate);
		}

		/// <summary>Shows the window where it belongs: in its last container, or the default one.</summary>
		public virtual void Open(WindowOpenMethod openMethod)
		{
			if (!IsOpen)
			{
				SandDockManager manager = Manager;
				if (manager == null)
				{
					throw new InvalidOperationException("The window has no SandDockManager.");
				}
				DockContainer container = DefaultContainer(manager);
				if (container == null)
				{
					OpenFloating(new Rectangle(m_floatingLocation, m_floatingSize), openMethod);
					return;
				}
				container.AddDockControl(this);
			}
			Visible = true;
			ShowOpened(openMethod);
		}

		/// <summary>The container Open uses when the window is not yet in one.</summary>
		internal abstract DockContainer DefaultContainer(SandDockManager manager);

		/// <summary>Shows the window alone in a small tool form at the given screen bounds.</summary>
		public void OpenFloating(Rectangle bounds, WindowOpenMethod openMethod)
		{
			if (Host != null)
			{
				Host.RemoveDockControl(this);
			}
			m_floatingLocation = bounds.Location;
			m_floatingSize = bounds.Size;
			if (m_floatingForm == null || m_floatingForm.IsDisposed)
			{
				m_floatingForm = new FloatingForm(this);
			}
			m_floatingForm.Bounds = bounds;
			if (!m_floatingForm.Controls.Contains(this))
			{
				Dock = DockStyle.Fill;
				m_floatingForm.Controls.Add(this);
			}
			SandDockManager manager = Manager;
			if (manager != null && manager.OwnerForm != null && m_floatingForm.Owner == null)
			{
				m_floatingForm.Owner = manager.OwnerForm;
			}
			Visible = true;
			m_floatingForm.Show();
			ShowOpened(openMethod);
		}

		private void ShowOpened(WindowOpenMethod openMethod)
		{
			if (Host != null)
			{
				Host.SelectedControl = this;
			}
			if (openMethod == WindowOpenMethod.OnScreenActivate)
			{
				Activate();
			}
		}

		/// <summary>Brings the window to the front of its container and gives it the focus.</summary>
		public void Activate()
		{
			if (Host != null)
			{
				if (Collapsed)
				{
					Collapsed = false;
				}
				Host.SelectedControl = this;
			}
			else if (m_floatingForm != null && m_floatingForm.Visible)
			{
				m_floatingForm.Activate();
			}
			Focus();
			SandDockManager manager = Manager;
			if (manager != null)
			{
				manager.OnDockControlActivated(new DockControlEventArgs(this));
			}
		}

		/// <summary>The focus going into the window (a click in it) makes it the active window, as in SandDock.</summary>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			SandDockManager manager = Manager;
			if (manager != null)
			{
				manager.OnDockControlActivated(new DockControlEventArgs(this));
			}
		}

		/// <summary>
		/// Closes the window unless a Closing handler cancels; then hides or disposes it by CloseAction.
		/// </summary>
		public void Close()
		{
			DockControlClosingEventArgs e = new DockControlClosingEventArgs(this, false);
			OnClosing(e);
			if (e.Cancel)
			{
				return;
			}
			SandDockManager manager = Manager;
			if (Host != null)
			{
				Host.RemoveDockControl(this);
			}
			if (m_floatingForm != null)
			{
				m_floatingForm.Controls.Remove(this);
				m_floatingForm.Hide();
			}
			// Hidden until it is opened again (the shell shows a window only while it is not displayed).
			Visible = false;
			OnClosed(EventArgs.Empty);
			if (manager != null)
			{
				manager.OnDockControlRemoved(new DockControlEventArgs(this));
			}
			if (m_closeAction == DockControlCloseAction.Dispose)
			{
				if (manager != null)
				{
					manager.Unregister(this);
				}
				if (m_floatingForm != null)
				{
					m_floatingForm.Dispose();
					m_floatingForm = null;
				}
				// The hosted control is the shell's to dispose (WindowInfo.DoNotDisposeControl), not the window's.
				Controls.Clear();
				Dispose();
			}
		}

		protected virtual void OnClosing(DockControlClosingEventArgs e)
		{
			if (Closing != null)
			{
				Closing(this, e);
			}
		}

		protected virtual void OnClosed(EventArgs e)
		{
			if (Closed != null)
			{
				Closed(this, e);
			}
		}

		private void RepaintHost()
		{
			if (Host != null)
			{
				Host.Invalidate();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_manager != null)
			{
				m_manager.Unregister(this);
			}
			base.Dispose(disposing);
		}

		/// <summary>The form a floating window stands in; closing it closes the window.</summary>
		private class FloatingForm : Form
		{
			private readonly DockControl m_owner;

			public FloatingForm(DockControl owner)
			{
				m_owner = owner;
				FormBorderStyle = FormBorderStyle.SizableToolWindow;
				ShowInTaskbar = false;
				StartPosition = FormStartPosition.Manual;
				Text = owner.Text;
			}

			protected override void OnFormClosing(FormClosingEventArgs e)
			{
				if (e.CloseReason == CloseReason.UserClosing && Controls.Contains(m_owner))
				{
					// Closed once the close is handled: Mono's title bar repaints the form after its close button's click.
					e.Cancel = true;
					BeginInvoke(new MethodInvoker(m_owner.Close));
				}
				base.OnFormClosing(e);
			}

			protected override void OnMove(EventArgs e)
			{
				base.OnMove(e);
				m_owner.m_floatingLocation = Location;
			}

			protected override void OnResize(EventArgs e)
			{
				base.OnResize(e);
				m_owner.m_floatingSize = Size;
			}
		}
	}

	/// <summary>A tool window: opens docked at an edge of the dock system.</summary>
	public class DockableWindow : DockControl
	{
		internal override DockContainer DefaultContainer(SandDockManager manager)
		{
			DockContainer container = manager.FindDockContainer(ContainerDockLocation.Right);
			return container ?? manager.CreateNewDockContainer(ContainerDockLocation.Right, ContainerDockEdge.Inside);
		}
	}

	/// <summary>A document: opens as a tab of the manager's DocumentContainer.</summary>
	public class TabbedDocument : DockControl
	{
		public TabbedDocument()
		{
			CloseAction = DockControlCloseAction.Dispose;
		}

		internal override DockContainer DefaultContainer(SandDockManager manager)
		{
			return manager.DocumentContainer;
		}
	}
}
