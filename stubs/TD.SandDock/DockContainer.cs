// Stand-in for TD.SandDock's DockContainer and DocumentContainer (Divelements SandDock, not served
// by any registry): a panel at an edge of the dock system (or filling it, for documents) that holds
// its windows as child controls, shows the selected one and draws a strip of tabs to pick another.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TD.SandDock
{
	/// <summary>
	/// Keeps its windows as child controls, tracked in the control layout systems of its split
	/// layout system: a window added to Controls outside those systems joins the last one (one is
	/// created if there is none), and each added window becomes the selected one, which hides every
	/// other window. Padding reserves a 22-pixel tab strip at the bottom, or at the top for
	/// documents, where OnPaint draws one tab per window, sized from its text and image, plus a
	/// close mark when the selected window may close. A left-button drag past the system drag size
	/// raises DockingStarted; releasing over another window's tab inserts the dragged window at
	/// that tab's place in its layout system, and DockingFinished is raised at the end of the drag.
	/// While every window is collapsed, a non-document container shrinks to 24 pixels and later
	/// regains its saved size.
	/// </summary>
	[ToolboxItem(false)]
	public class DockContainer : ContainerControl
	{
		private const int StripHeight = 22;
		private const int CollapsedSize = StripHeight + 2;

		private SandDockManager m_manager;
		private SplitLayoutSystem m_layoutSystem;
		private DockControl m_selectedControl;
		private Size m_expandedSize;
		private bool m_collapsed;
		private readonly ToolTip m_toolTip = new ToolTip();
		private DockControl m_dragged;
		private Point m_dragStart;
		private bool m_docking;

		/// <summary>Raised when the user starts to drag a tab to another place.</summary>
		public event EventHandler DockingStarted;

		/// <summary>Raised when the user drops a dragged tab.</summary>
		public event EventHandler DockingFinished;

		public DockContainer()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
			m_layoutSystem = new SplitLayoutSystem();
			m_layoutSystem.Attach(this);
			UpdatePadding();
		}

		/// <summary>Documents show their tabs on top; tool windows at the bottom.</summary>
		protected virtual bool TabsOnTop
		{
			get { return false; }
		}

		public SandDockManager Manager
		{
			get { return m_manager; }
			set
			{
				if (m_manager != null)
				{
					m_manager.UnregisterContainer(this);
				}
				m_manager = value;
				if (value != null)
				{
					value.RegisterContainer(this);
				}
			}
		}

		/// <summary>The edge the container sits on.</summary>
		internal ContainerDockLocation DockLocation { get; set; }

		public SplitLayoutSystem LayoutSystem
		{
			get { return m_layoutSystem; }
			set
			{
				m_layoutSystem = value ?? new SplitLayoutSystem();
				m_layoutSystem.Attach(this);
			}
		}

		/// <summary>The windows of the container, in tab order.</summary>
		internal DockControl[] DockControls
		{
			get { return m_controls.ToArray(); }
		}

		/// <summary>The windows of all the container's layout systems, in order.</summary>
		private List<DockControl> m_controls
		{
			get
			{
				List<DockControl> result = new List<DockControl>();
				foreach (ControlLayoutSystem layout in m_layoutSystem.ControlLayoutSystems)
				{
					result.AddRange(layout.Controls);
				}
				return result;
			}
		}

		/// <summary>The layout system that takes windows added straight to Controls.</summary>
		private ControlLayoutSystem DefaultLayoutSystem
		{
			get
			{
				ControlLayoutSystem last = null;
				foreach (ControlLayoutSystem layout in m_layoutSystem.ControlLayoutSystems)
				{
					last = layout;
				}
				if (last == null)
				{
					last = this is DocumentContainer ? new DocumentLayoutSystem() : new ControlLayoutSystem();
					m_layoutSystem.LayoutSystems.Add(last);
				}
				return last;
			}
		}

		public ControlLayoutSystem CreateNewLayoutSystem(DockControl control)
		{
			return new ControlLayoutSystem(control.Width, control.Height, new DockControl[] { control }, control);
		}

		/// <summary>The window shown; the others wait behind their tabs.</summary>
		public DockControl SelectedControl
		{
			get { return m_selectedControl; }
			set
			{
				if (value != null && value.Parent != this)
				{
					AddDockControl(value);
				}
				m_selectedControl = value;
				foreach (DockControl control in m_controls)
				{
					control.Visible = control == value;
				}
				if (value != null)
				{
					value.BringToFront();
					if (value.CurrentLayoutSystem != null && value.CurrentLayoutSystem.SelectedControl != value)
					{
						value.CurrentLayoutSystem.SelectedControl = value;
					}
				}
				Invalidate();
				OnSelectedControlChanged(EventArgs.Empty);
			}
		}

		protected virtual void OnSelectedControlChanged(EventArgs e)
		{
		}

		internal void AddDockControl(DockControl control)
		{
			if (control.Parent != this)
			{
				Controls.Add(control);
			}
		}

		internal void RemoveDockControl(DockControl control)
		{
			Controls.Remove(control);
		}

		/// <summary>Shows a window that joined one of the container's layout systems.</summary>
		internal void Adopt(DockControl control)
		{
			if (control.Parent != this)
			{
				Controls.Add(control);
			}
			Invalidate();
		}

		/// <summary>Takes away a window that left the container's layout systems.</summary>
		internal void Release(DockControl control)
		{
			if (control.Parent == this)
			{
				Controls.Remove(control);
			}
			Invalidate();
		}

		private bool Holds(ControlLayoutSystem layout)
		{
			foreach (ControlLayoutSystem own in m_layoutSystem.ControlLayoutSystems)
			{
				if (own == layout)
				{
					return true;
				}
			}
			return false;
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			DockControl control = e.Control as DockControl;
			if (control == null)
			{
				return;
			}
			if (control.CurrentLayoutSystem == null || !Holds(control.CurrentLayoutSystem))
			{
				DefaultLayoutSystem.Controls.Add(control);
			}
			control.Dock = DockStyle.Fill;
			if (m_manager != null && control.Manager == null)
			{
				control.Manager = m_manager;
			}
			SelectedControl = control;
			Visible = true;
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			DockControl control = e.Control as DockControl;
			if (control == null)
			{
				return;
			}
			if (control.CurrentLayoutSystem != null && Holds(control.CurrentLayoutSystem))
			{
				control.CurrentLayoutSystem.Controls.Remove(control);
			}
			List<DockControl> controls = m_controls;
			if (m_selectedControl == control)
			{
				SelectedControl = controls.Count > 0 ? controls[controls.Count - 1] : null;
			}
			Invalidate();
			if (controls.Count == 0 && !(this is DocumentContainer))
			{
				Visible = false;
			}
		}

		/// <summary>Shrinks the container to its tab strip while all its windows are collapsed.</summary>
		internal void UpdateCollapsed()
		{
			bool collapsed = m_controls.Count > 0 && !(this is DocumentContainer);
			foreach (DockControl control in m_controls)
			{
				collapsed &= control.Collapsed;
			}
			if (collapsed == m_collapsed)
			{
				return;
			}
			m_collapsed = collapsed;
			if (collapsed)
			{
				m_expandedSize = Size;
				if (Dock == DockStyle.Left || Dock == DockStyle.Right)
				{
					Width = CollapsedSize;
				}
				else
				{
					Height = CollapsedSize;
				}
			}
			else if (!m_expandedSize.IsEmpty)
			{
				Size = m_expandedSize;
			}
			Invalidate();
		}

		private void UpdatePadding()
		{
			Padding = TabsOnTop ? new Padding(0, StripHeight, 0, 0) : new Padding(0, 0, 0, StripHeight);
		}

		private Rectangle StripBounds
		{
			get
			{
				return TabsOnTop
					? new Rectangle(0, 0, Width, StripHeight)
					: new Rectangle(0, Height - StripHeight, Width, StripHeight);
			}
		}

		/// <summary>The bounds of each tab, in order, sized by text and image.</summary>
		private List<Rectangle> TabBounds(Graphics g)
		{
			List<Rectangle> result = new List<Rectangle>();
			Rectangle strip = StripBounds;
			int x = strip.Left + 2;
			foreach (DockControl control in m_controls)
			{
				int width = TextRenderer.MeasureText(g, control.TabText ?? string.Empty, Font).Width + 12;
				if (control.TabImage != null)
				{
					width += 18;
				}
				result.Add(new Rectangle(x, strip.Top + 2, width, strip.Height - 4));
				x += width + 1;
			}
			return result;
		}

		private Rectangle CloseBounds
		{
			get
			{
				Rectangle strip = StripBounds;
				return new Rectangle(strip.Right - 18, strip.Top + 4, 14, strip.Height - 8);
			}
		}

		private bool CanCloseSelected
		{
			get { return m_selectedControl != null && m_selectedControl.AllowClose; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Rendering.RendererBase renderer = m_manager != null ? m_manager.Renderer : Rendering.RendererBase.Default;
			Rectangle strip = StripBounds;
			using (Brush back = new SolidBrush(renderer.StripBackColor))
			{
				e.Graphics.FillRectangle(back, strip);
			}
			List<Rectangle> bounds = TabBounds(e.Graphics);
			List<DockControl> controls = m_controls;
			for (int i = 0; i < controls.Count; i++)
			{
				DockControl control = controls[i];
				renderer.DrawTab(e.Graphics, bounds[i], control.TabText, control.TabImage, control == m_selectedControl, Font);
			}
			if (CanCloseSelected)
			{
				Rectangle close = CloseBounds;
				using (Pen pen = new Pen(ForeColor, 1.5f))
				{
					e.Graphics.DrawLine(pen, close.Left + 3, close.Top + 3, close.Right - 3, close.Bottom - 3);
					e.Graphics.DrawLine(pen, close.Left + 3, close.Bottom - 3, close.Right - 3, close.Top + 3);
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (!StripBounds.Contains(e.Location))
			{
				return;
			}
			if (CanCloseSelected && CloseBounds.Contains(e.Location))
			{
				m_selectedControl.Close();
				return;
			}
			using (Graphics g = CreateGraphics())
			{
				List<Rectangle> bounds = TabBounds(g);
				for (int i = 0; i < bounds.Count; i++)
				{
					if (bounds[i].Contains(e.Location))
					{
						DockControl control = m_controls[i];
						if (e.Button == MouseButtons.Middle && control.AllowClose)
						{
							control.Close();
						}
						else
						{
							control.Activate();
							m_dragged = control;
							m_dragStart = e.Location;
						}
						return;
					}
				}
			}
		}

		/// <summary>Drops a dragged tab at the tab under the mouse.</summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			DockControl dragged = m_dragged;
			m_dragged = null;
			if (!m_docking)
			{
				return;
			}
			m_docking = false;
			using (Graphics g = CreateGraphics())
			{
				List<Rectangle> bounds = TabBounds(g);
				List<DockControl> controls = m_controls;
				for (int i = 0; i < bounds.Count; i++)
				{
					if (bounds[i].Contains(e.Location) && controls[i] != dragged && controls[i].CurrentLayoutSystem != null)
					{
						ControlLayoutSystem layout = controls[i].CurrentLayoutSystem;
						int index = layout.Controls.IndexOf(controls[i]);
						int from = layout.Controls.IndexOf(dragged);
						layout.Controls.Insert(from >= 0 && from < index ? index + 1 : index, dragged);
						SelectedControl = dragged;
						break;
					}
				}
			}
			if (DockingFinished != null)
			{
				DockingFinished(this, EventArgs.Empty);
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_dragged != null && !m_docking && e.Button == MouseButtons.Left
				&& (Math.Abs(e.X - m_dragStart.X) > SystemInformation.DragSize.Width || Math.Abs(e.Y - m_dragStart.Y) > SystemInformation.DragSize.Height))
			{
				m_docking = true;
				if (DockingStarted != null)
				{
					DockingStarted(this, EventArgs.Empty);
				}
			}
			string tip = null;
			using (Graphics g = CreateGraphics())
			{
				List<Rectangle> bounds = TabBounds(g);
				for (int i = 0; i < bounds.Count; i++)
				{
					if (bounds[i].Contains(e.Location))
					{
						tip = m_controls[i].ToolTipText;
					}
				}
			}
			if (m_toolTip.GetToolTip(this) != (tip ?? string.Empty))
			{
				m_toolTip.SetToolTip(this, tip);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Manager = null;
				m_toolTip.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>The container of the documents; fills the middle of the dock system.</summary>
	public class DocumentContainer : DockContainer
	{
		public DocumentContainer()
		{
			DockLocation = ContainerDockLocation.Center;
			Dock = DockStyle.Fill;
		}

		protected override bool TabsOnTop
		{
			get { return true; }
		}

		public DockControl ActiveDocument
		{
			get { return SelectedControl; }
			set
			{
				if (value != null)
				{
					SelectedControl = value;
					value.Activate();
				}
			}
		}
	}
}
