// Missing from the first commit: the base shapes of the mimic (rotable primitive, figure with a line,
// closed figure with a fill), the property interfaces their manipulators share with them, and the
// manipulators' handles, written from their callers in 014, 015 and 016.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools.Colors;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.GraphicEngine
{
	/// <summary>Geometry a primitive is drawn from (the primitive itself or its manipulator while editing).</summary>
	public interface IPrimitiveProperty
	{
		string Name { get; }
		float X { get; set; }
		float Y { get; set; }
		float Width { get; set; }
		float Height { get; set; }
	}

	/// <summary>Geometry of a primitive that can be rotated.</summary>
	public interface IRotablePrimitiveProperty : IPrimitiveProperty
	{
		float RotationAngle { get; set; }
		float RotationCenterX { get; set; }
		float RotationCenterY { get; set; }
	}

	/// <summary>Geometry of a figure: its outline.</summary>
	public interface IFigureProperty : IRotablePrimitiveProperty
	{
		GraphicsPath Shape { get; }
	}

	/// <summary>Geometry of a closed figure (its outline can be filled).</summary>
	public interface IClosedFigureProperty : IFigureProperty
	{
	}

	/// <summary>A primitive with a transparency (percent) of its own.</summary>
	public interface ITransparentable
	{
		float Transparency { get; set; }
	}

	/// <summary>A primitive that names itself after its content when that changes.</summary>
	public interface IRenamedPrimitive
	{
	}

	/// <summary>Which parts of a figure a hit test finds.</summary>
	public enum HitTestModes
	{
		Default,
		OutlineOnly
	}

	/// <summary>The edit modes of the designer (<see cref="HostOnControlDesign.EditMode"/>).</summary>
	public static class EditModes
	{
		public const int ScaleEditMode = 0;
		public const int RotateEditMode = 1;
		public const int FormEditMode = 2;
	}

	/// <summary>Sizes and ids of the manipulators' handles.</summary>
	public static class Defines
	{
		public const int InvalidHandleId = -1;
		public const int RotateHandleId = -2;
		public const int RotateCenterHandleId = -3;
		public const float HandleSize = 6f;
	}

	/// <summary>One handle of a manipulator, in the primitive's own coordinates.</summary>
	public class Handle
	{
		public Handle(int id)
		{
			Id = id;
		}

		public int Id { get; set; }
		public float X { get; set; }
		public float Y { get; set; }

		public PointF Point
		{
			get { return new PointF(X, Y); }
		}

		public bool Contains(PointF point, float size)
		{
			return Math.Abs(point.X - X) <= size / 2 && Math.Abs(point.Y - Y) <= size / 2;
		}
	}

	/// <summary>The handles of one edit mode.</summary>
	public class HandleList : List<Handle>
	{
		public HandleList()
		{
		}

		public HandleList(int capacity)
			: base(capacity)
		{
		}
	}

	/// <summary>
	/// A primitive drawn under a rotation (angle about a relative centre) and a mirror.
	/// </summary>
	[Serializable]
	public abstract class RotablePrimitive : DynamicPrimitive, IRotablePrimitiveProperty
	{
		protected float m_fRotationAngle;
		protected float m_fRotationCenterX = 0.5f;
		protected float m_fRotationCenterY = 0.5f;

		protected RotablePrimitive()
		{
		}

		protected RotablePrimitive(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_fRotationAngle = info.GetSingle("RotationAngle");
			m_fRotationCenterX = info.GetSingle("RotationCenterX");
			m_fRotationCenterY = info.GetSingle("RotationCenterY");
		}

		protected RotablePrimitive(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			m_fRotationAngle = deserializer.ReadSingle();
			m_fRotationCenterX = deserializer.ReadSingle();
			m_fRotationCenterY = deserializer.ReadSingle();
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("RotationAngle", m_fRotationAngle);
			info.AddValue("RotationCenterX", m_fRotationCenterX);
			info.AddValue("RotationCenterY", m_fRotationCenterY);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(m_fRotationAngle);
			serializer.Write(m_fRotationCenterX);
			serializer.Write(m_fRotationCenterY);
		}

		[LCategory("Primitive")]
		[LDisplayName("Property_RotationAngle")]
		[Transform]
		[DefaultValue(0f)]
		public virtual float RotationAngle
		{
			get { return m_fRotationAngle; }
			set { SetPrimitiveProperty("RotationAngle", ref m_fRotationAngle, value); }
		}

		[Browsable(false)]
		public virtual float RotationCenterX
		{
			get { return m_fRotationCenterX; }
			set { SetPrimitiveProperty("RotationCenterX", ref m_fRotationCenterX, value); }
		}

		[Browsable(false)]
		public virtual float RotationCenterY
		{
			get { return m_fRotationCenterY; }
			set { SetPrimitiveProperty("RotationCenterY", ref m_fRotationCenterY, value); }
		}

		/// <summary>The rotation about the centre, in the primitive's own coordinates.</summary>
		public Matrix GetRotationMatrix()
		{
			Matrix matrix = new Matrix();
			if (m_fRotationAngle != 0f)
			{
				matrix.RotateAt(m_fRotationAngle, new PointF(m_fRotationCenterX * Width, m_fRotationCenterY * Height));
			}
			return matrix;
		}

		/// <summary>Draws under the rotation.</summary>
		public override void Draw(Graphics g, Region clipRegion)
		{
			if (m_fRotationAngle == 0f)
			{
				base.Draw(g, clipRegion);
				return;
			}
			GraphicsState state = g.Save();
			using (Matrix matrix = GetRotationMatrix())
			{
				g.MultiplyTransform(matrix);
			}
			base.Draw(g, clipRegion);
			g.Restore(state);
		}

		protected override HitTestInfo HitTest(PointF localPoint)
		{
			if (m_fRotationAngle != 0f)
			{
				using (Matrix matrix = GetRotationMatrix())
				{
					matrix.Invert();
					PointF[] points = { localPoint };
					matrix.TransformPoints(points);
					localPoint = points[0];
				}
			}
			return base.HitTest(localPoint);
		}
	}

	/// <summary>
	/// A shape drawn from its outline (<see cref="Shape"/>) with a pen.
	/// </summary>
	[Serializable]
	public abstract class Figure : RotablePrimitive, IFigureProperty
	{
		protected float m_LineWidth = 1f;
		private DashStyle m_lineStyle = DashStyle.Solid;
		private Color m_lineColor = Color.Black;
		private LineJoin m_lineJoin = LineJoin.Miter;
		private HitTestModes m_hitTestMode = HitTestModes.Default;
		private bool m_nullSizes;
		[NonSerialized]
		private GraphicsPath m_shape;

		protected Figure()
		{
			m_fWidth = 100;
			m_fHeight = 100;
		}

		protected Figure(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_LineWidth = info.GetSingle("LineWidth");
			m_lineStyle = (DashStyle) info.GetValue("LineStyle", typeof(DashStyle));
			m_lineColor = (Color) info.GetValue("LineColor", typeof(Color));
			m_lineJoin = (LineJoin) info.GetValue("LineJoin", typeof(LineJoin));
			m_hitTestMode = (HitTestModes) info.GetValue("HitTestMode", typeof(HitTestModes));
			m_nullSizes = info.GetBoolean("NullSizes");
		}

		protected Figure(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			m_LineWidth = deserializer.ReadSingle();
			m_lineStyle = (DashStyle) deserializer.ReadInt32();
			m_lineColor = Color.FromArgb(deserializer.ReadInt32());
			m_lineJoin = (LineJoin) deserializer.ReadInt32();
			m_hitTestMode = (HitTestModes) deserializer.ReadInt32();
			m_nullSizes = deserializer.ReadBoolean();
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("LineWidth", m_LineWidth);
			info.AddValue("LineStyle", m_lineStyle);
			info.AddValue("LineColor", m_lineColor);
			info.AddValue("LineJoin", m_lineJoin);
			info.AddValue("HitTestMode", m_hitTestMode);
			info.AddValue("NullSizes", m_nullSizes);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(m_LineWidth);
			serializer.Write((int) m_lineStyle);
			serializer.Write(m_lineColor.ToArgb());
			serializer.Write((int) m_lineJoin);
			serializer.Write((int) m_hitTestMode);
			serializer.Write(m_nullSizes);
		}

		public override void OnDeserialization(object sender)
		{
			base.OnDeserialization(sender);
			GenerateFigure(this);
		}

		public override object Clone()
		{
			Figure clone = (Figure) base.Clone();
			clone.m_shape = null;
			clone.GenerateFigure(clone);
			return clone;
		}

		/// <summary>The outline in the primitive's own coordinates.</summary>
		[Browsable(false)]
		public GraphicsPath Shape
		{
			get
			{
				if (m_shape == null)
				{
					m_shape = new GraphicsPath();
					GenerateFigure(this);
				}
				return m_shape;
			}
		}

		/// <summary>True when the figure may have a zero width or height (a line).</summary>
		[Browsable(false)]
		public bool NullSizes
		{
			get { return m_nullSizes; }
			set { m_nullSizes = value; }
		}

		[Browsable(false)]
		public HitTestModes HitTestMode
		{
			get { return m_hitTestMode; }
			set { m_hitTestMode = value; }
		}

		[LCategory("Figure")]
		[LDisplayName("Property_LineWidth")]
		[Editor(typeof(UILineWidthTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[Transform]
		[DefaultValue(1f)]
		public virtual float LineWidth
		{
			get { return m_LineWidth; }
			set { SetPrimitiveProperty("LineWidth", ref m_LineWidth, value); }
		}

		[LCategory("Figure")]
		[LDisplayName("Property_LineStyle")]
		[Editor(typeof(UIDashStyleTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(DashStyleTypeConverter))]
		[Transform]
		[DefaultValue(DashStyle.Solid)]
		public virtual DashStyle LineStyle
		{
			get { return m_lineStyle; }
			set { SetPrimitiveProperty("LineStyle", ref m_lineStyle, value); }
		}

		[LCategory("Figure")]
		[LDisplayName("Property_LineColor")]
		[Transform]
		public virtual Color LineColor
		{
			get { return m_lineColor; }
			set { SetPrimitiveProperty("LineColor", ref m_lineColor, value); }
		}

		[Browsable(false)]
		public virtual LineJoin LineJoin
		{
			get { return m_lineJoin; }
			set { m_lineJoin = value; }
		}

		/// <summary>A new pen of the line's width, style and colour (the caller disposes it).</summary>
		[Browsable(false)]
		public virtual Pen LinePen
		{
			get
			{
				Pen pen = new Pen(LineColor, LineWidth);
				pen.DashStyle = LineStyle;
				pen.LineJoin = LineJoin;
				return pen;
			}
		}

		protected override Manipulator CreateManipulator()
		{
			return new FigureManipulator(this);
		}

		/// <summary>Each figure builds its outline from <paramref name="primitiveProperty"/> in its override; the base is
		/// called on the finished outline (TextString's glyphs) or on a property of no known shape, and leaves the
		/// outline as it is.</summary>
		public virtual void GenerateFigure(IPrimitiveProperty primitiveProperty)
		{
		}

		/// <summary>A change of size, or of what the outline is made of (a text's string or font), rebuilds the
		/// outline.</summary>
		protected override void OnBoundsChanged()
		{
			base.OnBoundsChanged();
			if (m_shape != null && !IsLockUpdate)
			{
				GenerateFigure(this);
			}
		}

		/// <summary>Bounds of the outline with the line's width.</summary>
		public override RectangleF GetBounds(bool isOutlined, bool allLevels)
		{
			RectangleF bounds = Shape.GetBounds();
			if (isOutlined)
			{
				bounds.Inflate(LineWidth / 2, LineWidth / 2);
			}
			return LocalToHost(bounds, allLevels);
		}

		protected override void OnDraw(Graphics g, Region clipRegion)
		{
			if (LineWidth > 0 && LineColor.A != 0)
			{
				using (Pen pen = LinePen)
				{
					g.DrawPath(pen, Shape);
				}
			}
		}

		protected override HitTestInfo HitTest(PointF localPoint)
		{
			bool hit;
			using (Pen pen = new Pen(Color.Black, Math.Max(LineWidth, Defines.HandleSize)))
			{
				hit = Shape.IsOutlineVisible(localPoint, pen);
			}
			if (!hit && HitTestMode != HitTestModes.OutlineOnly && this is IClosedFigureProperty)
			{
				hit = Shape.IsVisible(localPoint);
			}
			return hit ? new HitTestInfo(this, PrimitiveElements.Self, Defines.InvalidHandleId) : HitTestInfo.Empty;
		}

		public override void Dispose()
		{
			if (m_shape != null)
			{
				m_shape.Dispose();
				m_shape = null;
			}
			base.Dispose();
		}
	}

	/// <summary>
	/// A figure whose outline is filled with a brush (in part, by <see cref="FillDirectionInfo"/>).
	/// </summary>
	[Serializable]
	public abstract class ClosedFigure : Figure, IClosedFigureProperty
	{
		protected BrushX m_oFillBrush = BrushX.CreateSolid(Color.White);
		protected FillDirectionInfo m_fillDirectionInfo = new FillDirectionInfo { FillPercentX = 100, FillPercentY = 100 };
		protected bool m_isFilling = true;
		/// <summary>True when the derived figure fills itself in its OnDraw.</summary>
		[NonSerialized]
		protected bool m_isUseCustomFillDraw;

		protected ClosedFigure()
		{
		}

		protected ClosedFigure(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			m_oFillBrush = (BrushX) info.GetValue("FillBrush", typeof(BrushX));
			m_fillDirectionInfo = (FillDirectionInfo) info.GetValue("FillDirectionInfo", typeof(FillDirectionInfo));
		}

		protected ClosedFigure(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			m_oFillBrush = deserializer.ReadObject<BrushX>();
			m_fillDirectionInfo.FillOrientationX = (FillOrientationX) deserializer.ReadInt32();
			m_fillDirectionInfo.FillPercentX = deserializer.ReadSingle();
			m_fillDirectionInfo.FillOrientationY = (FillOrientationY) deserializer.ReadInt32();
			m_fillDirectionInfo.FillPercentY = deserializer.ReadSingle();
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("FillBrush", m_oFillBrush);
			info.AddValue("FillDirectionInfo", m_fillDirectionInfo);
		}

		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
			serializer.Write(m_oFillBrush);
			serializer.Write((int) m_fillDirectionInfo.FillOrientationX);
			serializer.Write(m_fillDirectionInfo.FillPercentX);
			serializer.Write((int) m_fillDirectionInfo.FillOrientationY);
			serializer.Write(m_fillDirectionInfo.FillPercentY);
		}

		public override object Clone()
		{
			ClosedFigure clone = (ClosedFigure) base.Clone();
			clone.m_oFillBrush = m_oFillBrush == null ? null : (BrushX) m_oFillBrush.Clone();
			return clone;
		}

		[LCategory("Figure")]
		[LDisplayName("Property_FillBrush")]
		[Transform]
		public virtual BrushX FillBrush
		{
			get { return m_oFillBrush; }
			set { SetPrimitiveProperty("FillBrush", ref m_oFillBrush, value); }
		}

		[LCategory("Figure")]
		[LDisplayName("Property_FillDirectionInfo")]
		[Editor(typeof(UIFillDirectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(FillDirectionInfoTypeConverter))]
		[Transform]
		public virtual FillDirectionInfo FillDirectionInfo
		{
			get { return m_fillDirectionInfo; }
			set { SetPrimitiveProperty("FillDirectionInfo", ref m_fillDirectionInfo, value); }
		}

		protected override Manipulator CreateManipulator()
		{
			return new ClosedFigureManipulator(this);
		}

		/// <summary>The fill brush as it is drawn (the transparency of a transparentable figure applied).</summary>
		[Browsable(false)]
		public virtual BrushX DrawingFillBrush
		{
			get { return m_oFillBrush; }
		}

		protected override void OnDraw(Graphics g, Region clipRegion)
		{
			if (!m_isUseCustomFillDraw && m_isFilling && FillBrush != null && FillBrush.BrushXType != BrushXTypes.None)
			{
				RectangleF bounds = Helpers.NormalizeRect(new RectangleF(0, 0, Width, Height));
				using (Brush brush = DrawingFillBrush.GetBrush(bounds))
				{
					g.FillPath(brush, Shape);
				}
			}
			base.OnDraw(g, clipRegion);
		}
	}

	/// <summary>
	/// Edits a rotable primitive: its rotation besides the scale and form handles.
	/// </summary>
	public abstract class RotableManipulator : Manipulator, IRotablePrimitiveProperty
	{
		protected Handle m_oRotateHandle = new Handle(Defines.RotateHandleId);
		protected Handle m_oRotateCenterHandle = new Handle(Defines.RotateCenterHandleId);
		protected float m_fRotationAngle;
		protected float m_fRotationCenterX = 0.5f;
		protected float m_fRotationCenterY = 0.5f;
		protected bool m_bReflectable = true;

		protected RotableManipulator(Primitive primitive)
			: base(primitive)
		{
			for (int i = 0; i < 8; i++)
			{
				m_oRotationHandles.Add(new Handle(i));
			}
			RotablePrimitive rotable = primitive as RotablePrimitive;
			if (rotable != null)
			{
				m_fRotationAngle = rotable.RotationAngle;
				m_fRotationCenterX = rotable.RotationCenterX;
				m_fRotationCenterY = rotable.RotationCenterY;
			}
		}

		public float RotationAngle
		{
			get { return m_fRotationAngle; }
			set { m_fRotationAngle = value; }
		}

		public float RotationCenterX
		{
			get { return m_fRotationCenterX; }
			set { m_fRotationCenterX = value; }
		}

		public float RotationCenterY
		{
			get { return m_fRotationCenterY; }
			set { m_fRotationCenterY = value; }
		}

		/// <summary>True when the primitive may be mirrored.</summary>
		public bool Reflectable
		{
			get { return m_bReflectable; }
		}

		protected override void GetPrimitiveProperties()
		{
			RotablePrimitive rotable = m_oPrimitive as RotablePrimitive;
			if (rotable != null)
			{
				m_fRotationAngle = rotable.RotationAngle;
				m_fRotationCenterX = rotable.RotationCenterX;
				m_fRotationCenterY = rotable.RotationCenterY;
			}
			base.GetPrimitiveProperties();
		}

		protected override void UpdateRotationHandles()
		{
			base.UpdateRotationHandles();
			m_oRotateCenterHandle.X = m_fRotationCenterX * Width;
			m_oRotateCenterHandle.Y = m_fRotationCenterY * Height;
		}

		protected override void OnStopChange(bool bCommit)
		{
			base.OnStopChange(bCommit);
			RotablePrimitive rotable = m_oPrimitive as RotablePrimitive;
			if (bCommit && rotable != null && rotable.RotationAngle != m_fRotationAngle)
			{
				rotable.RotationAngle = m_fRotationAngle;
			}
		}

		protected virtual void HitTestRotateCenterHandle(PointF ptLocal, int nEditMode, float handleSize, float fZoom, ref HitTestInfo ht)
		{
			if (Focused && nEditMode == EditModes.RotateEditMode && m_oRotateCenterHandle.Contains(ptLocal, handleSize))
			{
				ht.Primitive = m_oPrimitive;
				ht.Element = PrimitiveElements.RotateCenterHandle;
				ht.HandleId = Defines.RotateCenterHandleId;
			}
		}

		public override HitTestInfo HitTestHandles(PointF ptLocal, int nEditMode, float fZoom)
		{
			HitTestInfo ht = HitTestInfo.Empty;
			HitTestRotateCenterHandle(ptLocal, nEditMode, Defines.HandleSize / (fZoom == 0 ? 1 : fZoom), fZoom, ref ht);
			return ht.IsEmpty ? base.HitTestHandles(ptLocal, nEditMode, fZoom) : ht;
		}
	}

	/// <summary>
	/// Edits a figure: its outline is regenerated from the manipulator's copy of the geometry.
	/// </summary>
	public class FigureManipulator : RotableManipulator, IFigureProperty
	{
		private readonly GraphicsPath m_shape = new GraphicsPath();

		public FigureManipulator(Figure primitive)
			: base(primitive)
		{
		}

		public GraphicsPath Shape
		{
			get { return m_shape; }
		}

		protected override void OnManipulatorChanged()
		{
			base.OnManipulatorChanged();
			((Figure) m_oPrimitive).GenerateFigure(this);
		}

		protected override void GetPrimitiveProperties()
		{
			base.GetPrimitiveProperties();
			Figure figure = m_oPrimitive as Figure;
			if (figure != null && m_shape != null)
			{
				figure.GenerateFigure(this);
			}
		}

		protected override void OnDraw(Graphics g, Primitive oEditLevel)
		{
			((Figure) m_oPrimitive).GenerateFigure(this);
			using (Pen pen = new Pen(Color.Black) { DashStyle = DashStyle.Dot })
			{
				g.DrawPath(pen, m_shape);
			}
		}
	}

	/// <summary>
	/// Edits a closed figure.
	/// </summary>
	public class ClosedFigureManipulator : FigureManipulator, IClosedFigureProperty
	{
		public ClosedFigureManipulator(ClosedFigure primitive)
			: base(primitive)
		{
		}
	}
}

namespace Ralvatix.GraphicEngine.UndoCommands
{
	using Ralvatix.Tools.UndoServices;

	/// <summary>
	/// Undo step of one property of a primitive: sets the old value back and tells the primitive.
	/// </summary>
	public class SimplePrimitiveUndoCommand : SimpleUndoCommand
	{
		public SimplePrimitiveUndoCommand(string name, Primitive primitive, string propertyName, object oldValue)
			: base(name, primitive, propertyName, oldValue)
		{
		}

		protected override UndoCommand CreateReversed()
		{
			SimpleUndoCommand reversed = (SimpleUndoCommand) base.CreateReversed();
			return new SimplePrimitiveUndoCommand(Name, (Primitive) Target, reversed.ValueName, reversed.Value);
		}
	}
}

namespace Ralvatix.GraphicEngine.Algorithms
{
	/// <summary>
	/// An algorithm that works on its own while the mimic runs (connects its arguments when the
	/// mimic leaves design mode).
	/// </summary>
	public interface IActiveAlgorithm
	{
	}
}
