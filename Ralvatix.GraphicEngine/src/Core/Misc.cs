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

		public HitTestInfo(Primitive primitive, PrimitiveElements element, int handleId, bool isOutline)
			: this(primitive, element, handleId)
		{
			IsOutline = isOutline;
		}

		/// <summary>The manipulator's handle that was hit (<see cref="Defines.InvalidHandleId"/> when none).</summary>
		public int HandleId { get; set; } = Defines.InvalidHandleId;

		public HitTestInfo()
			: this(null)
		{
		}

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
		ToBack,
		SendForward = Forward,
		SendBackward = Backward,
		BringToFront = ToFront,
		SendToBack = ToBack
	}

	/// <summary>
	/// How <see cref="HostOnControlDesign.Select(Primitive, SelectModes)"/> changes the selection.
	/// </summary>
	public enum SelectModes
	{
		New,
		Add,
		Remove,
		ChangeSelected,
		/// <summary>Toggles the primitive in the selection.</summary>
		Switch,
		/// <summary>Toggles the primitive and makes it the focused one.</summary>
		SwitchAndFocusedMove,
		/// <summary>Selects only the primitive, focused (null clears the selection).</summary>
		ResetAndFocusedMove,
		/// <summary>Selects only the primitive: the new selection under the name the editor reads.</summary>
		Reset = New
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

		/// <summary>A region without bounds (invalidates a whole control).</summary>
		public static Region InfiniteRegion
		{
			get { return new Region(); }
		}

		/// <summary>A black pen (the caller disposes it).</summary>
		public static Pen PenBlack
		{
			get { return new Pen(Color.Black); }
		}

		/// <summary>The colour with the transparency of the primitive and of every transparentable container above it.</summary>
		public static Color RecursiveGetTransparencyValue(Primitive primitive, Color color)
		{
			float alpha = color.A;
			for (Primitive item = primitive; item != null; item = item.Parent)
			{
				ITransparentable transparentable = item as ITransparentable;
				if (transparentable != null)
				{
					alpha *= (100f - Math.Max(0f, Math.Min(100f, transparentable.Transparency))) / 100f;
				}
			}
			return Color.FromArgb((int) alpha, color);
		}

		/// <summary>The primitive's name, or its name with the first free number, so that no other item of the collection has it.</summary>
		public static string GetUniquePrimitiveNameInCollection(Primitive primitive, PrimitiveCollection collection)
		{
			string baseName = string.IsNullOrEmpty(primitive.Name) ? primitive.ToString() : primitive.Name;
			string name = baseName;
			for (int i = 1; IsNameUsed(name, primitive, collection); i++)
			{
				name = baseName + i.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}
			return name;
		}

		private static bool IsNameUsed(string name, Primitive primitive, PrimitiveCollection collection)
		{
			foreach (Primitive item in collection)
			{
				if (item != primitive && item.Name == name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>True when the primitive's visibility mask holds the blink phase <paramref name="phase"/> (0..3).</summary>
		public static bool IsPrimitiveVisibleInPhase(Primitive primitive, int phase)
		{
			return (primitive.Visible & (1 << (phase & 3))) != 0;
		}
	}

	/// <summary>
	/// Edits a primitive on the mimic in the designer: its handles, and the copy of its geometry the
	/// rubber band is drawn from while a change is made (<see cref="BeginChange"/> .. <see cref="StopChange"/>).
	/// </summary>
	public abstract class Manipulator
	{
		protected Primitive m_oPrimitive;
		private ManipulatorBoundsCache m_cacheBounds;
		protected HandleList m_oScaleHandles = new HandleList();
		protected HandleList m_oRotationHandles = new HandleList();
		protected HandleList m_oEditFormHandles = new HandleList();
		protected float m_fX;
		protected float m_fY;
		protected float m_fWidth;
		protected float m_fHeight;
		private bool m_isChanging;

		/// <summary>The name of the primitive handled.</summary>
		public string Name
		{
			get { return m_oPrimitive == null ? null : m_oPrimitive.Name; }
		}

		protected Manipulator(Primitive primitive)
		{
			m_oPrimitive = primitive;
			for (int i = 0; i < 8; i++)
			{
				m_oScaleHandles.Add(new Handle(i));
			}
			m_fX = primitive.X;
			m_fY = primitive.Y;
			m_fWidth = primitive.Width;
			m_fHeight = primitive.Height;
		}

		public Primitive Primitive
		{
			get { return m_oPrimitive; }
		}

		public ManipulatorBoundsCache CacheBounds
		{
			get { return m_cacheBounds ?? (m_cacheBounds = new ManipulatorBoundsCache()); }
		}

		/// <summary>The geometry: the edited copy during a change, the primitive's otherwise.</summary>
		public virtual float X
		{
			get { return m_isChanging ? m_fX : m_oPrimitive.X; }
			set { m_fX = value; }
		}

		public virtual float Y
		{
			get { return m_isChanging ? m_fY : m_oPrimitive.Y; }
			set { m_fY = value; }
		}

		public virtual float Width
		{
			get { return m_isChanging ? m_fWidth : m_oPrimitive.Width; }
			set { m_fWidth = value; }
		}

		public virtual float Height
		{
			get { return m_isChanging ? m_fHeight : m_oPrimitive.Height; }
			set { m_fHeight = value; }
		}

		/// <summary>True between <see cref="BeginChange"/> and <see cref="StopChange"/>.</summary>
		public bool IsChanging
		{
			get { return m_isChanging; }
		}

		/// <summary>True when the primitive is the focused one of the selection.</summary>
		public bool Focused { get; set; }

		/// <summary>Id of the handle being dragged (<see cref="Defines.InvalidHandleId"/> when none).</summary>
		public int SelectedHandle { get; set; } = Defines.InvalidHandleId;

		/// <summary>Copies the primitive's geometry into the manipulator.</summary>
		protected virtual void GetPrimitiveProperties()
		{
			m_fX = m_oPrimitive.X;
			m_fY = m_oPrimitive.Y;
			m_fWidth = m_oPrimitive.Width;
			m_fHeight = m_oPrimitive.Height;
			UpdateHandles();
		}

		/// <summary>Starts a change: the manipulator takes a fresh copy of the primitive's geometry.</summary>
		public void BeginChange()
		{
			m_isChanging = true;
			GetPrimitiveProperties();
		}

		/// <summary>Ends a change: commits the copy to the primitive (one undo step) or drops it.</summary>
		public void StopChange(bool commit)
		{
			if (!m_isChanging)
			{
				return;
			}
			OnStopChange(commit);
			m_isChanging = false;
			GetPrimitiveProperties();
		}

		/// <summary>Writes the copy to the primitive (<paramref name="bCommit"/>) or forgets it.</summary>
		protected virtual void OnStopChange(bool bCommit)
		{
			if (bCommit)
			{
				m_oPrimitive.SetBounds(new RectangleF(m_fX, m_fY, m_fWidth, m_fHeight));
			}
		}

		public void UpdateHandles()
		{
			UpdateScaleHandles();
			UpdateRotationHandles();
			UpdateEditFormHandles();
		}

		/// <summary>The eight scale handles, clockwise from the top left corner (0) to the middle of the left side (7).</summary>
		protected virtual void UpdateScaleHandles()
		{
			PlaceBoxHandles(m_oScaleHandles);
		}

		protected virtual void UpdateRotationHandles()
		{
			PlaceBoxHandles(m_oRotationHandles);
		}

		protected virtual void UpdateEditFormHandles()
		{
		}

		protected void PlaceBoxHandles(HandleList handles)
		{
			if (handles.Count != 8)
			{
				return;
			}
			float width = Width;
			float height = Height;
			float[] xs = { 0, width / 2, width, width, width, width / 2, 0, 0 };
			float[] ys = { 0, 0, 0, height / 2, height, height, height, height / 2 };
			for (int i = 0; i < 8; i++)
			{
				handles[i].X = xs[i];
				handles[i].Y = ys[i];
			}
		}

		/// <summary>The handles of the edit mode.</summary>
		public HandleList GetHandles(int editMode)
		{
			switch (editMode)
			{
				case EditModes.RotateEditMode: return m_oRotationHandles;
				case EditModes.FormEditMode: return m_oEditFormHandles;
				default: return m_oScaleHandles;
			}
		}

		/// <summary>Moves the form handle <paramref name="handleId"/> to a point of the primitive; true when the form changed.</summary>
		protected virtual bool SetEditFormHandle(int handleId, PointF ptLocal)
		{
			return false;
		}

		public bool MoveEditFormHandle(int handleId, PointF ptLocal)
		{
			return SetEditFormHandle(handleId, ptLocal);
		}

		/// <summary>Moves and sizes the copy of the geometry.</summary>
		public void SetBounds(RectangleF bounds)
		{
			if (bounds.Width != m_fWidth || bounds.Height != m_fHeight)
			{
				OnChangeSizes(m_fWidth, m_fHeight, bounds.Width, bounds.Height);
			}
			m_fX = bounds.X;
			m_fY = bounds.Y;
			m_fWidth = bounds.Width;
			m_fHeight = bounds.Height;
			OnManipulatorChanged();
		}

		/// <summary>Called before the copy of the geometry is sized anew.</summary>
		protected virtual void OnChangeSizes(float fOldWidth, float fOldHeight, float fNewWidth, float fNewHeight)
		{
		}

		/// <summary>Called whenever the manipulator's copy changed: rebuilds the handles.</summary>
		protected virtual void OnManipulatorChanged()
		{
			UpdateHandles();
			CacheBounds.Reset();
		}

		/// <summary>The name of the undo step of a drag of <paramref name="handleId"/> in <paramref name="nEditMode"/>.</summary>
		public virtual string GetUndoNames(int handleId, int nEditMode)
		{
			return Ralvatix.GraphicEngine.Resources.Strings.UndoCommand_Change_Figure;
		}

		/// <summary>The handle of <paramref name="nEditMode"/> under a point in the primitive's coordinates.</summary>
		public virtual HitTestInfo HitTestHandles(PointF ptLocal, int nEditMode, float fZoom)
		{
			float size = Defines.HandleSize / (fZoom == 0 ? 1 : fZoom);
			HitTestInfo ht = HitTestInfo.Empty;
			foreach (Handle handle in GetHandles(nEditMode))
			{
				if (handle.Id != Defines.InvalidHandleId && handle.Contains(ptLocal, size))
				{
					ht.Primitive = m_oPrimitive;
					ht.HandleId = handle.Id;
					ht.Element = nEditMode == EditModes.FormEditMode ? PrimitiveElements.EditFormHandle :
						nEditMode == EditModes.RotateEditMode ? PrimitiveElements.RotateHandle : PrimitiveElements.ScaleHandle;
					return ht;
				}
			}
			return ht;
		}

		/// <summary>The bounds of the (edited) geometry in the container's or, with <paramref name="allLevels"/>, the mimic's coordinates.</summary>
		public virtual RectangleF GetBoundRect(bool isOutlined, bool allLevels, bool includeHandles)
		{
			RectangleF rect = Helpers.NormalizeRect(new RectangleF(X, Y, Width, Height));
			if (allLevels && m_oPrimitive.Parent != null)
			{
				rect = m_oPrimitive.Parent.LocalToHost(rect, true);
			}
			if (includeHandles)
			{
				rect.Inflate(Defines.HandleSize, Defines.HandleSize);
			}
			return rect;
		}

		/// <summary>Points in the edited primitive's own coordinates in its container's (<paramref name="allLevels"/>: the mimic's), in place.</summary>
		public void LocalToHost(PointF[] points, bool allLevels)
		{
			PointF origin = m_oPrimitive.Parent == null || !allLevels ? PointF.Empty : m_oPrimitive.Parent.LocalToHost(PointF.Empty, true);
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = new PointF(points[i].X + X + origin.X, points[i].Y + Y + origin.Y);
			}
		}

		/// <summary>Draws the edited primitive's frame in its own coordinates.</summary>
		protected virtual void OnDraw(Graphics g, Primitive oEditLevel)
		{
			using (Pen pen = new Pen(Color.Black) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
			{
				RectangleF rect = Helpers.NormalizeRect(new RectangleF(0, 0, Width, Height));
				g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
			}
		}

		/// <summary>Draws the handles of the frame (in the container's coordinates), scaled by <paramref name="zoom"/>.</summary>
		protected virtual void DrawScaleHandles(Graphics g, float zoom)
		{
			float size = Defines.HandleSize;
			foreach (Handle handle in m_oScaleHandles)
			{
				float x = (X + handle.X) * zoom;
				float y = (Y + handle.Y) * zoom;
				g.FillRectangle(Focused ? Brushes.White : Brushes.LightGray, x - size / 2, y - size / 2, size, size);
				g.DrawRectangle(Pens.Black, x - size / 2, y - size / 2, size, size);
			}
		}

		/// <summary>Draws the frame of the (edited) primitive; the graphics is in the primitive's coordinates.</summary>
		public void DrawFrame(Graphics g, Primitive editLevel)
		{
			UpdateHandles();
			OnDraw(g, editLevel);
		}

		/// <summary>Draws the handles; the graphics is in the container's coordinates, on the screen's scale.</summary>
		public void DrawHandles(Graphics g, float zoom)
		{
			DrawScaleHandles(g, zoom);
		}
	}

	/// <summary>
	/// Bounds a manipulator worked out, one per combination of its flags.
	/// </summary>
	public class ManipulatorBoundsCache
	{
		private readonly Dictionary<int, RectangleF> m_cache = new Dictionary<int, RectangleF>();

		private static int Key(bool isOutlined, bool allLevels, bool includeHandles)
		{
			return (isOutlined ? 1 : 0) | (allLevels ? 2 : 0) | (includeHandles ? 4 : 0);
		}

		/// <summary>The cached bounds, or an empty rectangle.</summary>
		public RectangleF GetCachedValue(bool isOutlined, bool allLevels, bool includeHandles)
		{
			RectangleF rect;
			return m_cache.TryGetValue(Key(isOutlined, allLevels, includeHandles), out rect) ? rect : RectangleF.Empty;
		}

		public void UpdateCache(bool isOutlined, bool allLevels, bool includeHandles, RectangleF bounds)
		{
			m_cache[Key(isOutlined, allLevels, includeHandles)] = bounds;
		}

		public void Reset()
		{
			m_cache.Clear();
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
	public delegate object LoadPrimitiveCallback(Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer);

	/// <summary>How much of the visual effects the mimics draw.</summary>
	public enum VisualEffects
	{
		Minimal,
		Full
	}

	/// <summary>Settings shared by all mimics of the project.</summary>
	public class MnemoschemeGlobalConfiguration
	{
		public VisualEffects Perfomance { get; set; } = VisualEffects.Full;
	}

	/// <summary>
	/// A list of primitives handed to the host's commands.
	/// </summary>
	public class PrimitiveList : List<Primitive>
	{
		public PrimitiveList()
		{
		}

		public PrimitiveList(int capacity)
			: base(capacity)
		{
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
