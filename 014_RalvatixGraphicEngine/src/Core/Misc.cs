// Missing from the first commit: hit testing, manipulators, hosts and small engine types, written from
// their callers in 014.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.GraphicEngine
{
	/// <summary>
	/// Parts of a primitive a hit test can find.
	/// </summary>
	public enum PrimitiveElements
	{
		None,
		Self,
		BlankSpace,
		ScaleHandle,
		RotateHandle,
		RotateCenterHandle,
		EditFormHandle
	}

	/// <summary>
	/// Result of a hit test on a primitive.
	/// </summary>
	public class HitTestInfo
	{
		public HitTestInfo(Primitive primitive)
		{
			Primitive = primitive;
			Element = primitive == null ? PrimitiveElements.None : PrimitiveElements.Self;
		}

		public HitTestInfo(Primitive primitive, int handle, int part, bool hit)
			: this(hit ? primitive : null)
		{
		}

		public HitTestInfo(Primitive primitive, PrimitiveElements element, int handleId)
		{
			Primitive = primitive;
			Element = element;
			HandleId = handleId;
		}

		/// <summary>The manipulator's handle that was hit (<see cref="Defines.InvalidHandleId"/> when none).</summary>
		public int HandleId { get; set; } = Defines.InvalidHandleId;

		/// <summary>A new empty result (callers fill it in).</summary>
		public static HitTestInfo Empty
		{
			get { return new HitTestInfo(null); }
		}

		public Primitive Primitive { get; set; }

		public PrimitiveElements Element { get; set; }

		/// <summary>True when only the outline (not the inside) was hit.</summary>
		public bool IsOutline { get; set; }

		public bool IsEmpty
		{
			get { return Primitive == null; }
		}
	}

	/// <summary>
	/// How a primitive moves in the drawing order of its container.
	/// </summary>
	public enum ZOrderChanges
	{
		Forward,
		Backward,
		ToFront,
		ToBack
	}

	/// <summary>
	/// How <see cref="HostOnControlDesign.Select(Primitive, SelectModes)"/> changes the selection.
	/// </summary>
	public enum SelectModes
	{
		New,
		Add,
		Remove,
		ChangeSelected
	}

	/// <summary>
	/// Geometry and visibility helpers of the engine.
	/// </summary>
	public static class Helpers
	{
		/// <summary>The rectangle with a non-negative width and height covering the same area.</summary>
		public static RectangleF NormalizeRect(RectangleF rect)
		{
			if (rect.Width < 0)
			{
				rect.X += rect.Width;
				rect.Width = -rect.Width;
			}
			if (rect.Height < 0)
			{
				rect.Y += rect.Height;
				rect.Height = -rect.Height;
			}
			return rect;
		}

		/// <summary>True when the primitive's visibility mask holds the blink phase <paramref name="phase"/> (0..3).</summary>
		public static bool IsPrimitiveVisibleInPhase(Primitive primitive, int phase)
		{
			return (primitive.Visible & (1 << (phase & 3))) != 0;
		}
	}

	/// <summary>
	/// Edits a primitive on the mimic in the designer.
	/// </summary>
	public abstract class Manipulator
	{
		private readonly Primitive m_primitive;
		private PrimitiveBoundsCache m_cacheBounds;

		protected Manipulator(Primitive primitive)
		{
			m_primitive = primitive;
		}

		public Primitive Primitive
		{
			get { return m_primitive; }
		}

		public PrimitiveBoundsCache CacheBounds
		{
			get { return m_cacheBounds ?? (m_cacheBounds = new PrimitiveBoundsCache(m_primitive)); }
		}

		public float X
		{
			get { return m_primitive.X; }
		}

		public float Y
		{
			get { return m_primitive.Y; }
		}

		public float Width
		{
			get { return m_primitive.Width; }
		}

		public float Height
		{
			get { return m_primitive.Height; }
		}

		/// <summary>Draws the edited primitive's frame in its own coordinates.</summary>
		protected virtual void OnDraw(Graphics g, Primitive oEditLevel)
		{
			g.DrawRectangle(Pens.Black, 0, 0, Width, Height);
		}

		/// <summary>Draws the handles at the corners of the primitive, scaled by <paramref name="zoom"/>.</summary>
		protected virtual void DrawScaleHandles(Graphics g, float zoom)
		{
			const float size = 6f;
			RectangleF rect = Helpers.NormalizeRect(new RectangleF(X * zoom, Y * zoom, Width * zoom, Height * zoom));
			foreach (PointF corner in new[] { rect.Location, new PointF(rect.Right, rect.Top), new PointF(rect.Left, rect.Bottom), new PointF(rect.Right, rect.Bottom) })
			{
				g.FillRectangle(Brushes.White, corner.X - size / 2, corner.Y - size / 2, size, size);
				g.DrawRectangle(Pens.Black, corner.X - size / 2, corner.Y - size / 2, size, size);
			}
		}

		public void Draw(Graphics g, Primitive editLevel, float zoom)
		{
			OnDraw(g, editLevel);
			DrawScaleHandles(g, zoom);
		}
	}

	/// <summary>
	/// A primitive whose editing in the designer is restricted.
	/// </summary>
	public interface IEditConstraint
	{
		bool CanDelete { get; }
		bool CanGroupUngroup { get; }
		bool CanForwardBackward { get; }
	}

	/// <summary>
	/// Called for each primitive that is loaded.
	/// </summary>
	public delegate void LoadPrimitiveCallback(Primitive primitive);

	/// <summary>
	/// What a mimic is shown on: zoom and the mapping of mimic coordinates to the screen.
	/// </summary>
	public abstract class HostBase
	{
		private readonly Mnemoscheme m_mnemoscheme;
		private float m_zoomX = 1f;
		private float m_zoomY = 1f;

		protected HostBase(Mnemoscheme mnemoscheme)
		{
			m_mnemoscheme = mnemoscheme;
		}

		public Mnemoscheme Mnemoscheme
		{
			get { return m_mnemoscheme; }
		}

		public virtual bool DesignMode
		{
			get { return false; }
		}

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
			foreach (Primitive primitive in m_mnemoscheme.GetAllPrimitives())
			{
				primitive.OnZoomChanged();
			}
		}

		/// <summary>Mimic coordinates in the host's client coordinates.</summary>
		public RectangleF HostToScreen(RectangleF rect)
		{
			return new RectangleF(rect.X * m_zoomX, rect.Y * m_zoomY, rect.Width * m_zoomX, rect.Height * m_zoomY);
		}
	}

	/// <summary>
	/// A mimic shown on a WinForms control (the run-time view).
	/// </summary>
	public class HostOnControl : HostBase
	{
		private readonly Control m_control;

		public HostOnControl(Mnemoscheme mnemoscheme, Control control)
			: base(mnemoscheme)
		{
			m_control = control;
		}

		public Control Control
		{
			get { return m_control; }
		}

		/// <summary>How far the control is scrolled.</summary>
		public Point ScrollPosition
		{
			get
			{
				ScrollableControl scrollable = m_control as ScrollableControl;
				return scrollable == null ? Point.Empty : new Point(-scrollable.AutoScrollPosition.X, -scrollable.AutoScrollPosition.Y);
			}
		}
	}

	/// <summary>
	/// The designer's view of a mimic: selection of primitives.
	/// </summary>
	public class HostOnControlDesign : HostOnControl
	{
		private readonly SelectionManipulators m_selection = new SelectionManipulators();

		public HostOnControlDesign(Mnemoscheme mnemoscheme, Control control)
			: base(mnemoscheme, control)
		{
		}

		public override bool DesignMode
		{
			get { return true; }
		}

		public SelectionManipulators Selection
		{
			get { return m_selection; }
		}

		/// <summary>The primitive selected last (the one the property grid shows).</summary>
		public Primitive SubSelected { get; private set; }

		public void Select(Primitive primitive, SelectModes mode)
		{
			Select(primitive, mode, false);
		}

		/// <summary>Changes the selection by <paramref name="mode"/>; a null primitive with <see cref="SelectModes.New"/> clears it.</summary>
		public void Select(Primitive primitive, SelectModes mode, bool update)
		{
			List<Manipulator> items = m_selection.Items;
			Manipulator manipulator = primitive == null ? null : primitive.Manipulator;
			switch (mode)
			{
				case SelectModes.New:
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
				case SelectModes.Remove:
					items.Remove(manipulator);
					if (SubSelected == primitive)
					{
						SubSelected = items.Count > 0 ? items[items.Count - 1].Primitive : null;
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

		/// <summary>True while the children of a selected group are edited in place.</summary>
		public bool IsSelectionEdit { get; private set; }

		public void Selection_SetEdit(bool edit)
		{
			IsSelectionEdit = edit;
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
	}

	/// <summary>
	/// A list of primitives handed to the host's commands.
	/// </summary>
	public class PrimitiveList : List<Primitive>
	{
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

		internal void OnSelectionChanged()
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, EventArgs.Empty);
			}
		}
	}
}

namespace Ralvatix.GraphicEngine.Algorithms
{
	/// <summary>
	/// An algorithm with a tuning control for its editor.
	/// </summary>
	public interface ITuningControlHolder
	{
	}
}
