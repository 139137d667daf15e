// Missing from the first commit: what a mimic is shown on (a control in the designer or at run time,
// or a windowless surface in 053/056) and the designer's selection, written from their callers in
// 014, 015, 016, 047, 053 and 056.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Takes the mouse and keys of the control a mimic is shown on (the designer's or the runtime's).
	/// </summary>
	public interface IHandler
	{
		void OnMouseDown(object sender, MouseEventArgs e);
		void OnMouseMove(object sender, MouseEventArgs e);
		void OnMouseUp(object sender, MouseEventArgs e);
		void OnMouseLeave(object sender, EventArgs e);
		void OnDoubleClick(object sender, EventArgs e);
		void OnKeyDown(object sender, KeyEventArgs e);
		void OnKeyUp(object sender, KeyEventArgs e);
		void OnKeyDownInRuntime(object sender, KeyEventArgs e);
		void OnKeyUpInRuntime(object sender, KeyEventArgs e);
	}

	/// <summary>Ways the selected primitives are lined up (<see cref="HostOnControlDesign.Selection_Align"/>).</summary>
	public enum SelectionAlign
	{
		AlignLeft,
		AlignRight,
		AlignTop,
		AlignBottom,
		AlignCenterX,
		AlignCenterY,
		AlignWidth,
		AlignHeight
	}

	/// <summary>Direction in which the selected primitives are spaced equally.</summary>
	public enum AlignSpaceEqual
	{
		Horizontal,
		Vertical
	}

	public enum RotateDirection
	{
		Left,
		Right
	}

	public enum MirrorDirection
	{
		Horizontal,
		Vertical
	}

	/// <summary>Kinds of selected objects (<see cref="HostOnControlDesign.Selection_Test"/>), as flags.</summary>
	public static class GraphicsObjectTypes
	{
		public const int None = 0;
		public const int Primitive = 1;
		public const int Group = 2;
	}

	/// <summary>
	/// What a mimic is shown on: zoom, scrolling, hit testing and drawing of the mimic.
	/// </summary>
	public abstract class HostBase : IDisposable
	{
		public const float MaxZoom = 10f;
		public const float MinZoom = 0.1f;

		/// <summary>The zoom brought into <see cref="MinZoom"/>..<see cref="MaxZoom"/>.</summary>
		public static float LimitZoom(float zoom)
		{
			return Math.Max(MinZoom, Math.Min(MaxZoom, zoom));
		}

		private Mnemoscheme m_mnemoscheme;
		private readonly Graphics m_graphics;
		private float m_zoomX = 1f;
		private float m_zoomY = 1f;
		private bool m_designMode;
		private Point m_scrollPosition;
		private IHandler m_handler;
		/// <summary>True while drawing is held back (the windowless hosts render only on request).</summary>
		protected bool m_lockUpdate;
		private int m_updateCount;

		protected HostBase()
		{
		}

		/// <summary>A host that draws on <paramref name="g"/> (a windowless surface).</summary>
		protected HostBase(Graphics g)
		{
			m_graphics = g;
		}

		/// <summary>The mimic shown; setting it hands the mimic this host (and takes it from the previous one).</summary>
		public virtual Mnemoscheme Mnemoscheme
		{
			get { return m_mnemoscheme; }
			set
			{
				if (m_mnemoscheme == value)
				{
					return;
				}
				if (m_mnemoscheme != null && m_mnemoscheme.Host == this)
				{
					m_mnemoscheme.Host = null;
				}
				m_mnemoscheme = value;
				if (value != null)
				{
					value.Host = this;
				}
				OnMnemoschemeChanged();
				Refresh();
			}
		}

		protected virtual void OnMnemoschemeChanged()
		{
		}

		public virtual bool DesignMode
		{
			get { return m_designMode; }
			set { m_designMode = value; }
		}

		public IHandler Handler
		{
			get { return m_handler; }
			set { m_handler = value; }
		}

		#region Zoom and coordinates

		public float ZoomX
		{
			get { return m_zoomX; }
		}

		public float ZoomY
		{
			get { return m_zoomY; }
		}

		public float Zoom
		{
			get { return Math.Min(m_zoomX, m_zoomY); }
			set { SetZoom(value, value); }
		}

		public void SetZoom(float zoomX, float zoomY)
		{
			m_zoomX = zoomX;
			m_zoomY = zoomY;
			if (m_mnemoscheme != null)
			{
				foreach (Primitive primitive in m_mnemoscheme.GetAllPrimitives())
				{
					primitive.OnZoomChanged();
				}
			}
			OnZoomChanged();
			Refresh();
		}

		protected virtual void OnZoomChanged()
		{
		}

		/// <summary>How far the view is scrolled, in screen pixels.</summary>
		public virtual Point ScrollPosition
		{
			get { return m_scrollPosition; }
			set
			{
				m_scrollPosition = value;
				Refresh();
			}
		}

		/// <summary>A point of the host's client area in the mimic's coordinates.</summary>
		public PointF ScreenToHost(PointF point)
		{
			return new PointF((point.X + m_scrollPosition.X) / m_zoomX, (point.Y + m_scrollPosition.Y) / m_zoomY);
		}

		/// <summary>Mimic coordinates in the host's (unscrolled) client coordinates.</summary>
		public RectangleF HostToScreen(RectangleF rect)
		{
			return new RectangleF(rect.X * m_zoomX, rect.Y * m_zoomY, rect.Width * m_zoomX, rect.Height * m_zoomY);
		}

		#endregion

		#region Hit testing

		/// <summary>True when the primitive is drawn now (the phase at run time, the shown phases in the designer).</summary>
		public bool IsVisible(Primitive primitive)
		{
			if (m_mnemoscheme == null)
			{
				return false;
			}
			if (DesignMode)
			{
				return (primitive.Visible & m_mnemoscheme.VisibleMask) != 0 || primitive.Visible == VisibleParam.None;
			}
			return Helpers.IsPrimitiveVisibleInPhase(primitive, m_mnemoscheme.Phase);
		}

		/// <summary>The topmost primitive of the mimic (a child of the edited container) under a point.</summary>
		public virtual HitTestInfo HitTest(PointF ptHost)
		{
			HitTestInfo info = m_mnemoscheme == null ? null : HitTestItems(m_mnemoscheme, ptHost, false);
			return info ?? new HitTestInfo(null, PrimitiveElements.BlankSpace, Defines.InvalidHandleId);
		}

		private HitTestInfo HitTestItems(Primitive container, PointF ptHost, bool deep)
		{
			PrimitiveCollection items = container.Items;
			if (items == null)
			{
				return null;
			}
			for (int i = items.Count - 1; i >= 0; i--)
			{
				Primitive primitive = items[i];
				if (!IsVisible(primitive))
				{
					continue;
				}
				if (deep && primitive.IsContainer)
				{
					HitTestInfo child = HitTestItems(primitive, ptHost, true);
					if (child != null)
					{
						return child;
					}
				}
				HitTestInfo info = primitive.DoHitTest(primitive.HostToLocal(ptHost, true));
				if (info != null && info.Primitive != null)
				{
					return info;
				}
			}
			return null;
		}

		/// <summary>The primitives of the mimic under a point, topmost first.</summary>
		public PrimitiveList HitTestCollection(PointF ptHost)
		{
			PrimitiveList list = new PrimitiveList();
			if (m_mnemoscheme != null)
			{
				CollectHits(m_mnemoscheme, ptHost, list, false);
			}
			return list;
		}

		/// <summary>Fills <paramref name="list"/> with the primitives under a point at every level, innermost first.</summary>
		public void HitTestCollection2(PointF ptHost, PrimitiveList list)
		{
			list.Clear();
			if (m_mnemoscheme != null)
			{
				CollectHits(m_mnemoscheme, ptHost, list, true);
			}
		}

		private void CollectHits(Primitive container, PointF ptHost, PrimitiveList list, bool deep)
		{
			PrimitiveCollection items = container.Items;
			if (items == null)
			{
				return;
			}
			for (int i = items.Count - 1; i >= 0; i--)
			{
				Primitive primitive = items[i];
				if (!IsVisible(primitive))
				{
					continue;
				}
				if (deep && primitive.IsContainer)
				{
					CollectHits(primitive, ptHost, list, true);
				}
				HitTestInfo info = primitive.DoHitTest(primitive.HostToLocal(ptHost, true));
				if (info != null && info.Primitive != null && !list.Contains(primitive))
				{
					list.Add(primitive);
				}
			}
		}

		#endregion

		#region Drawing

		/// <summary>A graphics of the host's surface (the one it was made with for a windowless host).</summary>
		public virtual Graphics Graphics
		{
			get { return m_graphics; }
		}

		public void BeginUpdate()
		{
			m_updateCount++;
		}

		public void EndUpdate()
		{
			if (m_updateCount > 0 && --m_updateCount == 0)
			{
				Refresh();
			}
		}

		/// <summary>Redraws the whole mimic.</summary>
		public virtual void Refresh()
		{
			Invalidate(RectangleF.Empty);
		}

		/// <summary>Redraws a rectangle of the mimic (an empty one: all of it).</summary>
		public virtual void Invalidate(RectangleF hostRect)
		{
			if (m_updateCount == 0 && m_graphics != null && !m_lockUpdate)
			{
				Render();
			}
		}

		/// <summary>Draws the mimic on the host's own graphics.</summary>
		protected void Render()
		{
			if (m_graphics != null)
			{
				Draw(m_graphics);
			}
		}

		/// <summary>Draws the mimic, zoomed and scrolled, on <paramref name="g"/>.</summary>
		public virtual void Draw(Graphics g)
		{
			if (m_mnemoscheme == null)
			{
				return;
			}
			GraphicsState state = g.Save();
			g.TranslateTransform(-m_scrollPosition.X, -m_scrollPosition.Y);
			g.ScaleTransform(m_zoomX, m_zoomY);
			g.SmoothingMode = SmoothingMode.AntiAlias;
			m_mnemoscheme.Draw(g, null);
			DrawItems(g, m_mnemoscheme);
			g.Restore(state);
		}

		private void DrawItems(Graphics g, Primitive container)
		{
			PrimitiveCollection items = container.Items;
			if (items == null)
			{
				return;
			}
			foreach (Primitive primitive in items)
			{
				if (!IsVisible(primitive))
				{
					continue;
				}
				GraphicsState state = g.Save();
				g.TranslateTransform(primitive.X, primitive.Y);
				primitive.Draw(g, null);
				if (primitive.IsContainer)
				{
					DrawItems(g, primitive);
				}
				g.Restore(state);
			}
		}

		#endregion

		#region Thread of the host

		/// <summary>True when a call must go to the host's thread.</summary>
		public virtual bool InvokeRequired
		{
			get { return false; }
		}

		public virtual object Invoke(Delegate method, params object[] args)
		{
			return method.DynamicInvoke(args);
		}

		public virtual IAsyncResult BeginInvoke(Delegate method, params object[] args)
		{
			method.DynamicInvoke(args);
			return null;
		}

		public virtual object EndInvoke(IAsyncResult result)
		{
			return null;
		}

		#endregion

		/// <summary>Settings of all mimics (how much of the visual effects is drawn).</summary>
		public MnemoschemeGlobalConfiguration MnemoshemeGlobalConfigurationItem { get; set; } = new MnemoschemeGlobalConfiguration();

		/// <summary>Shows a message to the operator (a windowless host keeps it instead).</summary>
		public virtual DialogResult ShowMessage(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
		{
			return MessageBox.Show(message, caption, buttons, icon);
		}

		public virtual void Dispose()
		{
			Mnemoscheme = null;
		}
	}

	/// <summary>
	/// A mimic shown on a WinForms control: the control's paint, mouse and keys go to the host and its handler.
	/// </summary>
	public class HostOnControl : HostBase
	{
		private readonly Control m_presentationControl;
		private readonly Control m_control;
		private readonly Timer m_phaseTimer = new Timer { Interval = 500 };

		public HostOnControl(Control presentationControl, Control control)
		{
			m_presentationControl = presentationControl;
			m_control = control;
			m_phaseTimer.Tick += OnPhaseTimer;
			m_control.Paint += OnPaint;
			m_control.MouseDown += OnMouseDown;
			m_control.MouseMove += OnMouseMove;
			m_control.MouseUp += OnMouseUp;
			m_control.MouseLeave += OnMouseLeave;
			m_control.DoubleClick += OnDoubleClick;
			m_control.KeyDown += OnKeyDown;
			m_control.KeyUp += OnKeyUp;
		}

		/// <summary>Out of design mode (the runtime, or the designer's Play) the mimic's blink phases advance on a timer.</summary>
		public override bool DesignMode
		{
			get { return base.DesignMode; }
			set
			{
				base.DesignMode = value;
				m_phaseTimer.Enabled = !value;
			}
		}

		private void OnPhaseTimer(object sender, EventArgs e)
		{
			if (Mnemoscheme != null)
			{
				Mnemoscheme.Phase = (Mnemoscheme.Phase + 1) % 4;
				Refresh();
			}
		}

		/// <summary>The control the mimic is drawn on.</summary>
		public Control Control
		{
			get { return m_control; }
		}

		/// <summary>The control of the whole presentation (the drawing surface's parent).</summary>
		public Control PresentationControl
		{
			get { return m_presentationControl; }
		}

		public override bool InvokeRequired
		{
			get { return m_control.InvokeRequired; }
		}

		public override object Invoke(Delegate method, object[] args)
		{
			return m_control.Invoke(method, args);
		}

		public override IAsyncResult BeginInvoke(Delegate method, object[] args)
		{
			return m_control.BeginInvoke(method, args);
		}

		public override object EndInvoke(IAsyncResult result)
		{
			return m_control.EndInvoke(result);
		}

		public override Graphics Graphics
		{
			get { return m_control.CreateGraphics(); }
		}

		protected override void OnMnemoschemeChanged()
		{
			UpdateScrollSize();
		}

		protected override void OnZoomChanged()
		{
			UpdateScrollSize();
		}

		/// <summary>The scroll bars cover the zoomed mimic.</summary>
		private void UpdateScrollSize()
		{
			ScrollableControl scrollable = m_control as ScrollableControl;
			if (scrollable != null && Mnemoscheme != null)
			{
				scrollable.AutoScrollMinSize = new Size((int) (Mnemoscheme.Width * ZoomX), (int) (Mnemoscheme.Height * ZoomY));
			}
		}

		public override void Invalidate(RectangleF hostRect)
		{
			if (hostRect.IsEmpty)
			{
				m_control.Invalidate();
				return;
			}
			RectangleF rect = HostToScreen(hostRect);
			rect.Offset(-ScrollPosition.X, -ScrollPosition.Y);
			rect.Inflate(Defines.HandleSize + 2, Defines.HandleSize + 2);
			m_control.Invalidate(System.Drawing.Rectangle.Ceiling(rect));
		}

		protected virtual void OnPaint(object sender, PaintEventArgs e)
		{
			Draw(e.Graphics);
		}

		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			if (Handler != null)
			{
				Handler.OnMouseDown(sender, e);
			}
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (Handler != null)
			{
				Handler.OnMouseMove(sender, e);
			}
		}

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			if (Handler != null)
			{
				Handler.OnMouseUp(sender, e);
			}
		}

		private void OnMouseLeave(object sender, EventArgs e)
		{
			if (Handler != null)
			{
				Handler.OnMouseLeave(sender, e);
			}
		}

		private void OnDoubleClick(object sender, EventArgs e)
		{
			if (Handler != null)
			{
				Handler.OnDoubleClick(sender, e);
			}
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if (Handler == null)
			{
				return;
			}
			if (DesignMode)
			{
				Handler.OnKeyDown(sender, e);
			}
			else
			{
				Handler.OnKeyDownInRuntime(sender, e);
			}
		}

		private void OnKeyUp(object sender, KeyEventArgs e)
		{
			if (Handler == null)
			{
				return;
			}
			if (DesignMode)
			{
				Handler.OnKeyUp(sender, e);
			}
			else
			{
				Handler.OnKeyUpInRuntime(sender, e);
			}
		}

		public override void Dispose()
		{
			m_control.Paint -= OnPaint;
			m_control.MouseDown -= OnMouseDown;
			m_control.MouseMove -= OnMouseMove;
			m_control.MouseUp -= OnMouseUp;
			m_control.MouseLeave -= OnMouseLeave;
			m_control.DoubleClick -= OnDoubleClick;
			m_control.KeyDown -= OnKeyDown;
			m_control.KeyUp -= OnKeyUp;
			m_phaseTimer.Dispose();
			base.Dispose();
		}
	}

	/// <summary>
	/// The run-time view of a mimic: the blink phases advance on a timer once started.
	/// </summary>
	public class HostOnControlRuntime : HostOnControl
	{
		public HostOnControlRuntime(Control presentationControl, Control control)
			: base(presentationControl, control)
		{
		}

		/// <summary>Starts the run: the mimic leaves design mode and blinks.</summary>
		public void Start()
		{
			DesignMode = false;
			if (Mnemoscheme != null)
			{
				Mnemoscheme.DesignMode = false;
			}
		}
	}

	/// <summary>
	/// The designer's view of a mimic: selection, moving and sizing with the handles, clipboard,
	/// grouping, drawing order, alignment, rotation and mirroring of the selected primitives.
	/// </summary>
	public class HostOnControlDesign : HostOnControl
	{
		private const float GridSize = 8f;
		private static byte[] s_clipboard;
		private readonly SelectionManipulators m_selection = new SelectionManipulators();
		private Primitive m_editLevel;
		private PointF m_dragStart;
		private bool m_isDragging;

		public HostOnControlDesign(Control presentationControl, Control control, bool useGrid)
			: base(presentationControl, control)
		{
			UseGrid = useGrid;
			DesignMode = true;
			m_selection.SelectionChanged += delegate { OnSelectionChanged(); };
		}

		/// <summary>Raised when the selection changed.</summary>
		public event EventHandler SelectionChanged;

		/// <summary>The edit mode of the designer (<see cref="EditModes"/>).</summary>
		public int EditMode { get; set; } = EditModes.ScaleEditMode;

		/// <summary>True when moves and sizes snap to the grid.</summary>
		public bool UseGrid { get; set; }

		/// <summary>True when the creation tool stays armed after a primitive was placed.</summary>
		public bool IsStickyButtons { get; set; }

		/// <summary>Where the mouse was last pressed, in the mimic's coordinates.</summary>
		public PointF LastPointPosition { get; set; }

		public SelectionManipulators Selection
		{
			get { return m_selection; }
		}

		/// <summary>The primitive selected last (the one the property grid shows).</summary>
		public Primitive SubSelected { get; private set; }

		/// <summary>The selected primitive inside a group edited in place, or null.</summary>
		public Primitive SubSelectedOnly
		{
			get { return EditLevel != Mnemoscheme ? Selected : null; }
		}

		/// <summary>Raised before the selection changes.</summary>
		public event EventHandler SelectionChanging;

		/// <summary>The focused selected primitive, or null.</summary>
		public Primitive Selected
		{
			get { return m_selection.Items.Count == 0 ? null : SubSelected; }
		}

		/// <summary>The container whose children are edited (the mimic, or a group edited in place).</summary>
		public Primitive EditLevel
		{
			get { return m_editLevel ?? Mnemoscheme; }
		}

		/// <summary>True while the children of a selected group are edited in place.</summary>
		public bool IsSelectionEdit { get; private set; }

		protected override void OnMnemoschemeChanged()
		{
			base.OnMnemoschemeChanged();
			m_editLevel = null;
			m_selection.Items.Clear();
			SubSelected = null;
			m_selection.OnSelectionChanged();
		}

		private void OnSelectionChanged()
		{
			foreach (Manipulator manipulator in m_selection.Items)
			{
				manipulator.Focused = manipulator.Primitive == SubSelected;
			}
			if (SelectionChanged != null)
			{
				SelectionChanged(this, EventArgs.Empty);
			}
			Refresh();
		}

		#region Selection

		public void Select(Primitive primitive, SelectModes mode)
		{
			Select(primitive, mode, false);
		}

		/// <summary>Changes the selection by <paramref name="mode"/>; a null primitive with New or Reset clears it.</summary>
		public void Select(Primitive primitive, SelectModes mode, bool update)
		{
			if (SelectionChanging != null)
			{
				SelectionChanging(this, EventArgs.Empty);
			}
			List<Manipulator> items = m_selection.Items;
			Manipulator manipulator = primitive == null ? null : primitive.Manipulator;
			switch (mode)
			{
				case SelectModes.New:
				case SelectModes.ResetAndFocusedMove:
					items.Clear();
					if (manipulator != null)
					{
						items.Add(manipulator);
					}
					SubSelected = primitive;
					break;
				case SelectModes.Add:
					if (manipulator != null && !items.Contains(manipulator))
					{
						items.Add(manipulator);
					}
					SubSelected = primitive;
					break;
				case SelectModes.Switch:
				case SelectModes.SwitchAndFocusedMove:
				case SelectModes.Remove:
					if (manipulator != null && items.Contains(manipulator) && (mode == SelectModes.Remove || mode == SelectModes.Switch))
					{
						items.Remove(manipulator);
						if (SubSelected == primitive)
						{
							SubSelected = items.Count > 0 ? items[items.Count - 1].Primitive : null;
						}
					}
					else if (manipulator != null && mode != SelectModes.Remove)
					{
						if (!items.Contains(manipulator))
						{
							items.Add(manipulator);
						}
						if (mode == SelectModes.SwitchAndFocusedMove || SubSelected == null)
						{
							SubSelected = primitive;
						}
					}
					break;
				case SelectModes.ChangeSelected:
					if (manipulator != null && items.Contains(manipulator))
					{
						SubSelected = primitive;
					}
					break;
			}
			m_selection.OnSelectionChanged();
		}

		/// <summary>The edit level's child under a point, or the selected primitive's handle under it.</summary>
		public override HitTestInfo HitTest(PointF ptHost)
		{
			HitTestInfo handle = Selection_HitTest(ptHost);
			if (handle.HandleId != Defines.InvalidHandleId)
			{
				return handle;
			}
			Primitive level = EditLevel;
			if (level == null)
			{
				return new HitTestInfo(null, PrimitiveElements.BlankSpace, Defines.InvalidHandleId);
			}
			PrimitiveCollection items = level.Items;
			for (int i = items.Count - 1; i >= 0; i--)
			{
				Primitive primitive = items[i];
				if (!IsVisible(primitive))
				{
					continue;
				}
				HitTestInfo info = primitive.DoHitTest(primitive.HostToLocal(ptHost, true));
				if (info != null && info.Primitive != null)
				{
					info.Primitive = primitive;
					return info;
				}
			}
			return new HitTestInfo(null, PrimitiveElements.BlankSpace, Defines.InvalidHandleId);
		}

		/// <summary>The handle of a selected primitive under a point (or the selected primitive itself).</summary>
		public HitTestInfo Selection_HitTest(PointF ptHost)
		{
			foreach (Manipulator manipulator in m_selection.Items)
			{
				Primitive primitive = manipulator.Primitive;
				PointF local = primitive.HostToLocal(ptHost, true);
				manipulator.UpdateHandles();
				HitTestInfo handle = manipulator.HitTestHandles(local, EditMode, Zoom);
				if (handle.HandleId != Defines.InvalidHandleId)
				{
					return handle;
				}
			}
			foreach (Manipulator manipulator in m_selection.Items)
			{
				Primitive primitive = manipulator.Primitive;
				HitTestInfo info = primitive.DoHitTest(primitive.HostToLocal(ptHost, true));
				if (info != null && info.Primitive != null)
				{
					return new HitTestInfo(primitive, PrimitiveElements.Self, Defines.InvalidHandleId);
				}
			}
			return new HitTestInfo(null, PrimitiveElements.None, Defines.InvalidHandleId);
		}

		/// <summary>Selects the primitive under a point; <paramref name="nextUnder"/> takes the one under the
		/// selected primitive there instead (a repeated click cycles through the primitives at the point).</summary>
		public HitTestInfo SelectByPoint(PointF ptHost, SelectModes mode, bool nextUnder)
		{
			Primitive level = EditLevel;
			List<Primitive> hits = new List<Primitive>();
			if (level != null)
			{
				PrimitiveCollection items = level.Items;
				for (int i = items.Count - 1; i >= 0; i--)
				{
					Primitive primitive = items[i];
					HitTestInfo info = IsVisible(primitive) ? primitive.DoHitTest(primitive.HostToLocal(ptHost, true)) : null;
					if (info != null && info.Primitive != null)
					{
						hits.Add(primitive);
					}
				}
			}
			if (hits.Count == 0)
			{
				if (mode == SelectModes.Reset || mode == SelectModes.ResetAndFocusedMove)
				{
					Select(null, SelectModes.New);
				}
				return new HitTestInfo(null, PrimitiveElements.BlankSpace, Defines.InvalidHandleId);
			}
			Primitive hit = hits[0];
			if (nextUnder && SubSelected != null)
			{
				int index = hits.IndexOf(SubSelected);
				if (index >= 0)
				{
					hit = hits[(index + 1) % hits.Count];
				}
			}
			Select(hit, mode);
			return new HitTestInfo(hit, PrimitiveElements.Self, Defines.InvalidHandleId);
		}

		/// <summary>Selects the edit level's children inside (<paramref name="fullyInside"/>) or touching a rectangle.</summary>
		public void SelectByRect(RectangleF rectHost, SelectModes mode, bool fullyInside)
		{
			rectHost = Helpers.NormalizeRect(rectHost);
			if (mode == SelectModes.Reset || mode == SelectModes.ResetAndFocusedMove)
			{
				m_selection.Items.Clear();
				SubSelected = null;
			}
			Primitive level = EditLevel;
			if (level != null)
			{
				foreach (Primitive primitive in level.Items)
				{
					RectangleF bounds = primitive.GetBounds(true, true);
					if (IsVisible(primitive) && (fullyInside ? rectHost.Contains(bounds) : rectHost.IntersectsWith(bounds)))
					{
						Manipulator manipulator = primitive.Manipulator;
						if (manipulator == null)
						{
							continue;
						}
						if (mode == SelectModes.Switch && m_selection.Items.Contains(manipulator))
						{
							m_selection.Items.Remove(manipulator);
						}
						else if (!m_selection.Items.Contains(manipulator))
						{
							m_selection.Items.Add(manipulator);
							SubSelected = primitive;
						}
					}
				}
			}
			m_selection.OnSelectionChanged();
		}

		/// <summary>What is selected (<see cref="GraphicsObjectTypes"/> flags).</summary>
		public int Selection_Test()
		{
			int result = GraphicsObjectTypes.None;
			foreach (Manipulator manipulator in m_selection.Items)
			{
				result |= manipulator.Primitive is Group ? GraphicsObjectTypes.Group : GraphicsObjectTypes.Primitive;
			}
			return result;
		}

		private List<Primitive> SelectedPrimitives()
		{
			List<Primitive> result = new List<Primitive>();
			foreach (Manipulator manipulator in m_selection.Items)
			{
				result.Add(manipulator.Primitive);
			}
			return result;
		}

		#endregion

		#region Moving and sizing

		private float Snap(float value, bool useGrid)
		{
			return useGrid ? (float) Math.Round(value / GridSize) * GridSize : value;
		}

		/// <summary>Adds a new primitive to the edited container at a point of the mimic.</summary>
		public void AddToCurrentEditLevel(PointF ptHost, Primitive primitive)
		{
			Primitive level = EditLevel;
			PointF local = level is Mnemoscheme ? ptHost : level.HostToLocal(ptHost, true);
			primitive.X = Snap(local.X, UseGrid);
			primitive.Y = Snap(local.Y, UseGrid);
			level.Items.Add(primitive);
		}

		/// <summary>Moves the selected primitives by a step (in the mimic's units; a grid step with <paramref name="useGrid"/>).</summary>
		public void Selection_Move(float dx, float dy, bool useGrid)
		{
			float step = useGrid ? GridSize : 1f;
			foreach (Primitive primitive in SelectedPrimitives())
			{
				primitive.Location = new PointF(primitive.X + dx * step, primitive.Y + dy * step);
			}
			Refresh();
		}

		/// <summary>Sizes the selected primitives by a step.</summary>
		public void Selection_Resize(float dx, float dy, bool useGrid)
		{
			float step = useGrid ? GridSize : 1f;
			foreach (Primitive primitive in SelectedPrimitives())
			{
				primitive.SetWidthAndHeight(primitive.Width + dx * step, primitive.Height + dy * step);
			}
			Refresh();
		}

		/// <summary>Starts a drag of handles: every selected manipulator takes a copy of its primitive.</summary>
		public void Selection_StartMoveHandle(bool isCreation)
		{
			foreach (Manipulator manipulator in m_selection.Items)
			{
				manipulator.BeginChange();
			}
		}

		/// <summary>Ends a drag of handles: the copies are committed (or dropped).</summary>
		public void Selection_StopMoveHandle(bool commit)
		{
			foreach (Manipulator manipulator in m_selection.Items.ToArray())
			{
				manipulator.StopChange(commit);
			}
			Refresh();
		}

		/// <summary>Moves the handle <paramref name="handleId"/> of the focused manipulator to a point of the control.</summary>
		public void Selection_SetHandlePoint(PointF ptScreen, int handleId)
		{
			Manipulator manipulator = FocusedManipulator();
			if (manipulator == null)
			{
				return;
			}
			PointF ptHost = ScreenToHost(ptScreen);
			MoveHandle(manipulator, handleId, ptHost, UseGrid);
		}

		/// <summary>Moves the handle <paramref name="handleId"/> of the focused manipulator by a step.</summary>
		public void Selection_MoveHandlePoint(float dx, float dy, int handleId, bool useGrid)
		{
			Manipulator manipulator = FocusedManipulator();
			if (manipulator == null)
			{
				return;
			}
			manipulator.UpdateHandles();
			Handle handle = manipulator.GetHandles(EditMode).Find(h => h.Id == handleId);
			if (handle == null)
			{
				return;
			}
			float step = useGrid ? GridSize : 1f;
			PointF ptHost = manipulator.Primitive.LocalToHost(new PointF(handle.X + dx * step, handle.Y + dy * step), true);
			MoveHandle(manipulator, handleId, ptHost, false);
		}

		private Manipulator FocusedManipulator()
		{
			foreach (Manipulator manipulator in m_selection.Items)
			{
				if (manipulator.Focused)
				{
					return manipulator;
				}
			}
			return m_selection.Items.Count > 0 ? m_selection.Items[m_selection.Items.Count - 1] : null;
		}

		private void MoveHandle(Manipulator manipulator, int handleId, PointF ptHost, bool useGrid)
		{
			Primitive primitive = manipulator.Primitive;
			PointF origin = primitive.Parent == null ? PointF.Empty : primitive.Parent.LocalToHost(PointF.Empty, true);
			float x = Snap(ptHost.X - origin.X, useGrid);
			float y = Snap(ptHost.Y - origin.Y, useGrid);
			if (EditMode == EditModes.FormEditMode)
			{
				manipulator.MoveEditFormHandle(handleId, new PointF(x - manipulator.X, y - manipulator.Y));
			}
			else if (EditMode == EditModes.RotateEditMode && manipulator is RotableManipulator)
			{
				RotableManipulator rotable = (RotableManipulator) manipulator;
				PointF center = new PointF(manipulator.X + rotable.RotationCenterX * manipulator.Width,
					manipulator.Y + rotable.RotationCenterY * manipulator.Height);
				rotable.RotationAngle = (float) (Math.Atan2(y - center.Y, x - center.X) * 180 / Math.PI);
			}
			else
			{
				float left = manipulator.X, top = manipulator.Y;
				float right = left + manipulator.Width, bottom = top + manipulator.Height;
				if (handleId == 0 || handleId == 6 || handleId == 7)
				{
					left = x;
				}
				if (handleId == 2 || handleId == 3 || handleId == 4)
				{
					right = x;
				}
				if (handleId == 0 || handleId == 1 || handleId == 2)
				{
					top = y;
				}
				if (handleId == 4 || handleId == 5 || handleId == 6)
				{
					bottom = y;
				}
				float width = right - left;
				float height = bottom - top;
				if (primitive.ProportionalScale && primitive.Width != 0 && primitive.Height != 0)
				{
					float ratio = primitive.Height / primitive.Width;
					height = Math.Abs(width * ratio) * Math.Sign(height == 0 ? 1 : height);
				}
				manipulator.SetBounds(new RectangleF(left, top, width, height));
			}
			Refresh();
		}

		/// <summary>Starts moving the selection with the mouse from a point of the mimic; the move is committed when the button is released.</summary>
		public void DragBegin(PointF ptHost)
		{
			if (m_isDragging || m_selection.Items.Count == 0)
			{
				return;
			}
			m_isDragging = true;
			m_dragStart = ptHost;
			foreach (Manipulator manipulator in m_selection.Items)
			{
				manipulator.BeginChange();
			}
			Control.MouseMove += OnDragMove;
			Control.MouseUp += OnDragEnd;
		}

		private void OnDragMove(object sender, MouseEventArgs e)
		{
			PointF ptHost = ScreenToHost(new PointF(e.X, e.Y));
			float dx = Snap(ptHost.X - m_dragStart.X, UseGrid);
			float dy = Snap(ptHost.Y - m_dragStart.Y, UseGrid);
			foreach (Manipulator manipulator in m_selection.Items)
			{
				Primitive primitive = manipulator.Primitive;
				manipulator.SetBounds(new RectangleF(primitive.X + dx, primitive.Y + dy, primitive.Width, primitive.Height));
			}
			Refresh();
		}

		private void OnDragEnd(object sender, MouseEventArgs e)
		{
			Control.MouseMove -= OnDragMove;
			Control.MouseUp -= OnDragEnd;
			m_isDragging = false;
			Selection_StopMoveHandle(true);
		}

		#endregion

		#region Editing commands

		/// <summary>Deletes the selected primitives.</summary>
		public void Selection_Remove()
		{
			PrimitiveList primitives = new PrimitiveList();
			foreach (Primitive primitive in SelectedPrimitives())
			{
				IEditConstraint constraint = primitive as IEditConstraint;
				if (constraint == null || constraint.CanDelete)
				{
					primitives.Add(primitive);
				}
			}
			RemovePrimitiveCollection(primitives);
			Refresh();
		}

		/// <summary>Copies the selected primitives to the editor's clipboard.</summary>
		public void Selection_Copy()
		{
			List<Primitive> primitives = SelectedPrimitives();
			if (primitives.Count == 0)
			{
				return;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(stream, primitives.ConvertAll(p => (Primitive) p.Clone()).ToArray());
				s_clipboard = stream.ToArray();
			}
		}

		public void Selection_Cut()
		{
			Selection_Copy();
			Selection_Remove();
		}

		public bool CanPaste()
		{
			return s_clipboard != null && EditLevel != null;
		}

		/// <summary>Adds copies of the clipboard's primitives to the edited container and selects them.</summary>
		public void Selection_Paste()
		{
			if (!CanPaste())
			{
				return;
			}
			Primitive[] primitives;
			using (MemoryStream stream = new MemoryStream(s_clipboard))
			{
				primitives = (Primitive[]) new BinaryFormatter().Deserialize(stream);
			}
			Select(null, SelectModes.New);
			foreach (Primitive primitive in primitives)
			{
				primitive.OnDeserialization(null);
				primitive.Name = Helpers.GetUniquePrimitiveNameInCollection(primitive, EditLevel.Items);
				EditLevel.Items.Add(primitive);
				Select(primitive, SelectModes.Add);
			}
			Refresh();
		}

		public bool Selection_CanCreateGroup()
		{
			if (m_selection.Items.Count < 2)
			{
				return false;
			}
			foreach (Primitive primitive in SelectedPrimitives())
			{
				IEditConstraint constraint = primitive as IEditConstraint;
				if (constraint != null && !constraint.CanGroupUngroup)
				{
					return false;
				}
			}
			return true;
		}

		public bool Selection_CanUngroup()
		{
			foreach (Primitive primitive in SelectedPrimitives())
			{
				if (primitive is Group)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Puts the selected primitives into a new group in the edited container.</summary>
		public void Selection_CreateGroup()
		{
			if (!Selection_CanCreateGroup())
			{
				return;
			}
			List<Primitive> primitives = SelectedPrimitives();
			RectangleF bounds = RectangleF.Empty;
			foreach (Primitive primitive in primitives)
			{
				RectangleF rect = Helpers.NormalizeRect(primitive.Bounds);
				bounds = bounds.IsEmpty ? rect : RectangleF.Union(bounds, rect);
			}
			Primitive container = primitives[0].Parent ?? EditLevel;
			Group group = new Group();
			group.Name = Helpers.GetUniquePrimitiveNameInCollection(group, container.Items);
			group.X = bounds.X;
			group.Y = bounds.Y;
			group.SetWidthAndHeight(bounds.Width, bounds.Height);
			int index = container.Items.IndexOf(primitives[primitives.Count - 1]);
			foreach (Primitive primitive in primitives)
			{
				primitive.Parent.Items.Remove(primitive);
				primitive.Location = new PointF(primitive.X - bounds.X, primitive.Y - bounds.Y);
				group.Items.Add(primitive);
			}
			container.Items.Insert(Math.Min(Math.Max(index, 0), container.Items.Count), group);
			Select(group, SelectModes.New);
		}

		/// <summary>Moves the children of the selected groups into the groups' containers.</summary>
		public void Selection_Ungroup()
		{
			List<Primitive> result = new List<Primitive>();
			foreach (Primitive primitive in SelectedPrimitives())
			{
				Group group = primitive as Group;
				if (group == null)
				{
					continue;
				}
				Primitive container = group.Parent ?? EditLevel;
				int index = container.Items.IndexOf(group);
				foreach (Primitive child in new List<Primitive>(group.Items))
				{
					group.Items.Remove(child);
					child.Location = new PointF(child.X + group.X, child.Y + group.Y);
					container.Items.Insert(index++, child);
					result.Add(child);
				}
				container.Items.Remove(group);
			}
			Select(null, SelectModes.New);
			foreach (Primitive primitive in result)
			{
				Select(primitive, SelectModes.Add);
			}
		}

		/// <summary>Moves the selected primitives in the drawing order of their containers.</summary>
		public void Selection_ChangeZOrder(ZOrderChanges change)
		{
			List<Primitive> primitives = SelectedPrimitives();
			if (change == ZOrderChanges.Forward || change == ZOrderChanges.ToFront)
			{
				primitives.Reverse();
			}
			foreach (Primitive primitive in primitives)
			{
				IEditConstraint constraint = primitive as IEditConstraint;
				if (primitive.Parent != null && (constraint == null || constraint.CanForwardBackward))
				{
					primitive.Parent.ChangeZOrder(primitive, change);
				}
			}
			Refresh();
		}

		/// <summary>Lines the selected primitives up with the focused one.</summary>
		public void Selection_Align(SelectionAlign align)
		{
			Primitive anchor = Selected;
			if (anchor == null)
			{
				return;
			}
			RectangleF a = Helpers.NormalizeRect(anchor.Bounds);
			foreach (Primitive primitive in SelectedPrimitives())
			{
				if (primitive == anchor)
				{
					continue;
				}
				RectangleF r = Helpers.NormalizeRect(primitive.Bounds);
				switch (align)
				{
					case SelectionAlign.AlignLeft: primitive.X += a.Left - r.Left; break;
					case SelectionAlign.AlignRight: primitive.X += a.Right - r.Right; break;
					case SelectionAlign.AlignTop: primitive.Y += a.Top - r.Top; break;
					case SelectionAlign.AlignBottom: primitive.Y += a.Bottom - r.Bottom; break;
					case SelectionAlign.AlignCenterX: primitive.X += (a.Left + a.Width / 2) - (r.Left + r.Width / 2); break;
					case SelectionAlign.AlignCenterY: primitive.Y += (a.Top + a.Height / 2) - (r.Top + r.Height / 2); break;
					case SelectionAlign.AlignWidth: primitive.Width = anchor.Width; break;
					case SelectionAlign.AlignHeight: primitive.Height = anchor.Height; break;
				}
			}
			Refresh();
		}

		/// <summary>Spaces the selected primitives equally between the outermost two.</summary>
		public void Selection_AlignSpaceEqual(AlignSpaceEqual direction)
		{
			List<Primitive> primitives = SelectedPrimitives();
			if (primitives.Count < 3)
			{
				return;
			}
			bool horizontal = direction == AlignSpaceEqual.Horizontal;
			primitives.Sort((p, q) => (horizontal ? p.Bounds.Left.CompareTo(q.Bounds.Left) : p.Bounds.Top.CompareTo(q.Bounds.Top)));
			float total = 0;
			foreach (Primitive primitive in primitives)
			{
				total += horizontal ? Math.Abs(primitive.Width) : Math.Abs(primitive.Height);
			}
			RectangleF first = Helpers.NormalizeRect(primitives[0].Bounds);
			RectangleF last = Helpers.NormalizeRect(primitives[primitives.Count - 1].Bounds);
			float gap = ((horizontal ? last.Right - first.Left : last.Bottom - first.Top) - total) / (primitives.Count - 1);
			float position = horizontal ? first.Left : first.Top;
			foreach (Primitive primitive in primitives)
			{
				RectangleF r = Helpers.NormalizeRect(primitive.Bounds);
				if (horizontal)
				{
					primitive.X += position - r.Left;
					position += r.Width + gap;
				}
				else
				{
					primitive.Y += position - r.Top;
					position += r.Height + gap;
				}
			}
			Refresh();
		}

		/// <summary>Turns the selected rotable primitives by a quarter turn.</summary>
		public void Selection_Rotate(RotateDirection direction)
		{
			foreach (Primitive primitive in SelectedPrimitives())
			{
				RotablePrimitive rotable = primitive as RotablePrimitive;
				if (rotable != null)
				{
					float angle = rotable.RotationAngle + (direction == RotateDirection.Right ? 90f : -90f);
					rotable.RotationAngle = angle - (float) Math.Floor(angle / 360f) * 360f;
				}
			}
			Refresh();
		}

		/// <summary>Mirrors the selected reflectable primitives in place (a negative size draws the figure mirrored).</summary>
		public void Selection_Mirror(MirrorDirection direction)
		{
			foreach (Manipulator manipulator in m_selection.Items)
			{
				RotableManipulator rotable = manipulator as RotableManipulator;
				if (rotable == null || !rotable.Reflectable)
				{
					continue;
				}
				Primitive primitive = manipulator.Primitive;
				if (direction == MirrorDirection.Horizontal)
				{
					primitive.X += primitive.Width;
					primitive.Width = -primitive.Width;
				}
				else
				{
					primitive.Y += primitive.Height;
					primitive.Height = -primitive.Height;
				}
			}
			Refresh();
		}

		/// <summary>Moves the selected primitives that lie outside the mimic back into it.</summary>
		public void Selection_MoveToAreaVisiblity()
		{
			if (Mnemoscheme == null)
			{
				return;
			}
			foreach (Primitive primitive in SelectedPrimitives())
			{
				RectangleF r = primitive.GetBounds(false, true);
				float dx = r.Right > Mnemoscheme.Width ? Mnemoscheme.Width - r.Right : 0;
				float dy = r.Bottom > Mnemoscheme.Height ? Mnemoscheme.Height - r.Bottom : 0;
				dx = r.Left + dx < 0 ? -r.Left : dx;
				dy = r.Top + dy < 0 ? -r.Top : dy;
				if (dx != 0 || dy != 0)
				{
					primitive.Location = new PointF(primitive.X + dx, primitive.Y + dy);
				}
			}
			Refresh();
		}

		/// <summary>With <paramref name="edit"/>, the children of the selected group are edited in place; without,
		/// the editing goes back to the mimic.</summary>
		public void Selection_SetEdit(bool edit)
		{
			Group group = edit ? null : Selected as Group;
			if (edit)
			{
				m_editLevel = null;
			}
			else if (group != null)
			{
				m_editLevel = group;
			}
			IsSelectionEdit = m_editLevel != null;
			Refresh();
		}

		/// <summary>Moves <paramref name="primitive"/> from one container to another (null: the mimic).</summary>
		public void MoveFromContainerToContainer(IPrimitiveContainer source, IPrimitiveContainer target, Primitive primitive)
		{
			(source ?? Mnemoscheme).Items.Remove(primitive);
			(target ?? Mnemoscheme).Items.Add(primitive);
		}

		/// <summary>Deletes the primitives from their containers and from the selection.</summary>
		public void RemovePrimitiveCollection(PrimitiveList primitives)
		{
			foreach (Primitive primitive in primitives)
			{
				m_selection.Items.Remove(primitive.Manipulator);
				if (primitive.Parent != null)
				{
					primitive.Parent.Items.Remove(primitive);
				}
				if (SubSelected == primitive)
				{
					SubSelected = null;
				}
			}
			m_selection.OnSelectionChanged();
		}

		/// <summary>Moves the other selected primitives into the selected group.</summary>
		public void Selection_AddSelectionToSelectedGroup()
		{
			Group group = SubSelected as Group;
			if (group == null)
			{
				return;
			}
			foreach (Manipulator manipulator in m_selection.Items.ToArray())
			{
				Primitive primitive = manipulator.Primitive;
				if (primitive != group && primitive.Parent != null && primitive.Parent != group)
				{
					primitive.Parent.Items.Remove(primitive);
					group.Items.Add(primitive);
				}
			}
			Select(group, SelectModes.New);
		}

		/// <summary>Moves <paramref name="primitive"/> out of <paramref name="group"/> into the group's container.</summary>
		public void Selection_RemoveFromGroup(Group group, Primitive primitive)
		{
			Primitive container = group.Parent ?? Mnemoscheme;
			group.Items.Remove(primitive);
			container.Items.Add(primitive);
			Select(primitive, SelectModes.New);
		}

		#endregion

		/// <summary>Draws the mimic and the selected primitives' frames and handles.</summary>
		public override void Draw(Graphics g)
		{
			base.Draw(g);
			if (!DesignMode)
			{
				return;
			}
			foreach (Manipulator manipulator in m_selection.Items)
			{
				Primitive primitive = manipulator.Primitive;
				PointF origin = primitive.Parent == null ? PointF.Empty : primitive.Parent.LocalToHost(PointF.Empty, true);
				GraphicsState state = g.Save();
				g.TranslateTransform(-ScrollPosition.X, -ScrollPosition.Y);
				g.ScaleTransform(ZoomX, ZoomY);
				g.TranslateTransform(origin.X + manipulator.X, origin.Y + manipulator.Y);
				manipulator.DrawFrame(g, EditLevel);
				g.Restore(state);
				state = g.Save();
				g.TranslateTransform(origin.X * ZoomX - ScrollPosition.X, origin.Y * ZoomY - ScrollPosition.Y);
				manipulator.DrawHandles(g, Zoom);
				g.Restore(state);
			}
		}
	}

	/// <summary>
	/// The manipulators of the selected primitives.
	/// </summary>
	public class SelectionManipulators
	{
		private readonly List<Manipulator> m_items = new List<Manipulator>();

		public event EventHandler SelectionChanged;

		public List<Manipulator> Items
		{
			get { return m_items; }
		}

		/// <summary>Empties the selection.</summary>
		public void Clear()
		{
			m_items.Clear();
			OnSelectionChanged();
		}

		/// <summary>The focused manipulator (the last selected when none is focused), or null.</summary>
		public Manipulator Focused
		{
			get { return m_items.Find(m => m.Focused) ?? (m_items.Count == 0 ? null : m_items[m_items.Count - 1]); }
		}

		internal void OnSelectionChanged()
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, EventArgs.Empty);
			}
		}
	}
}
