/*
 * Holds a pen's display settings: line, drawing mode, point source and point parameters, fill,
 * interpolation, visibility and the data-reading progress indicator. It has two persistence paths.
 * .NET serialization stores fields by name through GetObjectData and the protected constructor.
 * The custom format writes a version number and then fields by position, and only the
 * ICustomDeserializer constructor reads it back. Clone deep-copies the line, the points and the
 * fill brush.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart;
using Ralvatix.Tools.Colors;
using Ralvatix.Tools.CustomSerialize;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	/// <summary>
	/// Стиль отображения пера тренда: линия, заливка, точки и индикатор чтения данных.
	/// </summary>
	[Serializable]
	internal class PenStyle : ISerializable, ICustomSerializable, ICloneable
	{
		/// <summary>
		/// Default progress opacity and delay, set by the parameterless constructor.
		/// </summary>
		public const int DefaultProgressOpacity = 50;
		public const int DefaultProgressDelay = 500;

		private LineStyle m_line;
		private LineDrawingMode m_lineDrawingMode;
		private PenPointStyleType m_penPointStyleType;
		/// <summary>
		/// Has no property setter; callers such as PenPointStyleProperties change it in place.
		/// </summary>
		private PenPointStyle m_points;
		private bool m_isFilled;
		private BrushX m_fillBrush;
		private bool m_isInterpolate;
		private bool m_completeStraightLine;
		private bool m_visible;
		private bool m_showProgress;
		private int m_progressOpacity;
		private int m_progressDelay;

		/// <summary>
		/// m_isFilled and m_completeStraightLine stay false by default.
		/// </summary>
		public PenStyle()
		{
			m_line = new LineStyle();
			m_lineDrawingMode = LineDrawingMode.BrokenLine;
			m_penPointStyleType = PenPointStyleType.TrendStyle;
			m_points = new PenPointStyle();
			m_fillBrush = BrushX.CreateSolid(Color.LightGray);
			m_isInterpolate = true;
			m_visible = true;
			m_showProgress = true;
			m_progressOpacity = DefaultProgressOpacity;
			m_progressDelay = DefaultProgressDelay;
		}

		/// <summary>
		/// Each name must match a name written in GetObjectData; GetValue throws
		/// SerializationException for a name that is missing.
		/// </summary>
		protected PenStyle(SerializationInfo info, StreamingContext context)
		{
			m_line = (LineStyle)info.GetValue("Line", typeof(LineStyle));
			m_lineDrawingMode = (LineDrawingMode)info.GetValue("LineDrawingMode", typeof(LineDrawingMode));
			m_penPointStyleType = (PenPointStyleType)info.GetValue("PenPointStyleType", typeof(PenPointStyleType));
			m_points = (PenPointStyle)info.GetValue("Points", typeof(PenPointStyle));
			m_isFilled = info.GetBoolean("IsFilled");
			m_fillBrush = (BrushX)info.GetValue("FillBrush", typeof(BrushX));
			m_isInterpolate = info.GetBoolean("IsInterpolate");
			m_completeStraightLine = info.GetBoolean("CompleteStraightLine");
			m_visible = info.GetBoolean("Visible");
			m_showProgress = info.GetBoolean("ShowProgress");
			m_progressOpacity = info.GetInt32("ProgressOpacity");
			m_progressDelay = info.GetInt32("ProgressDelay");
		}

		public PenStyle(ICustomDeserializer deserializer)
		{
			// Any version other than 1 throws NotSupportedException before further fields are
			// read.
			int version = deserializer.ReadInt32();
			if (version != 1)
			{
				throw new NotSupportedException();
			}

			// Field order must match Serialize.
			m_line = new LineStyle(deserializer);
			m_lineDrawingMode = (LineDrawingMode)deserializer.ReadInt32();
			m_penPointStyleType = (PenPointStyleType)deserializer.ReadInt32();
			// Points are rebuilt from a color and a float because Serialize writes them as two
			// separate values, not as one object.
			m_points = new PenPointStyle
			{
				PointColor = CustomSerializerHelper.ReadColor(deserializer),
				PointRadius = deserializer.ReadSingle()
			};
			m_isFilled = deserializer.ReadBoolean();
			// Pairs with serializer.Write(m_fillBrush) in Serialize.
			m_fillBrush = deserializer.ReadObject<BrushX>();
			m_isInterpolate = deserializer.ReadBoolean();
			m_completeStraightLine = deserializer.ReadBoolean();
			m_visible = deserializer.ReadBoolean();
			m_showProgress = deserializer.ReadBoolean();
			m_progressOpacity = deserializer.ReadInt32();
			m_progressDelay = deserializer.ReadInt32();
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("Line", m_line);
			info.AddValue("LineDrawingMode", m_lineDrawingMode);
			info.AddValue("PenPointStyleType", m_penPointStyleType);
			info.AddValue("Points", m_points);
			info.AddValue("IsFilled", m_isFilled);
			info.AddValue("FillBrush", m_fillBrush);
			info.AddValue("IsInterpolate", m_isInterpolate);
			info.AddValue("CompleteStraightLine", m_completeStraightLine);
			info.AddValue("Visible", m_visible);
			info.AddValue("ShowProgress", m_showProgress);
			info.AddValue("ProgressOpacity", m_progressOpacity);
			info.AddValue("ProgressDelay", m_progressDelay);
		}

		public void Serialize(ICustomSerializer serializer)
		{
			if (serializer == null)
			{
				throw new ArgumentNullException("serializer");
			}

			// Must equal the value checked in the deserializing constructor; any change to field
			// order or count has to be made on both sides together.
			serializer.Write(1); //version

			m_line.Serialize(serializer);
			serializer.Write((int)m_lineDrawingMode);
			serializer.Write((int)m_penPointStyleType);
			CustomSerializerHelper.WriteColor(serializer, m_points.PointColor);
			serializer.Write(m_points.PointRadius);
			serializer.Write(m_isFilled);
			serializer.Write(m_fillBrush);
			serializer.Write(m_isInterpolate);
			serializer.Write(m_completeStraightLine);
			serializer.Write(m_visible);
			serializer.Write(m_showProgress);
			serializer.Write(m_progressOpacity);
			serializer.Write(m_progressDelay);
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			// Always throws; reading goes through the constructor that takes ICustomDeserializer.
			throw new NotSupportedException();
		}

		public object Clone()
		{
			// MemberwiseClone copies the value fields. The three reference fields are then
			// replaced with their own clones, so edits through the clone never reach this
			// instance. The fill brush may be null because its setter accepts null.
			PenStyle clone = (PenStyle)MemberwiseClone();
			clone.m_line = (LineStyle)m_line.Clone();
			clone.m_points = (PenPointStyle)m_points.Clone();
			clone.m_fillBrush = m_fillBrush == null ? null : (BrushX)m_fillBrush.Clone();
			return clone;
		}

		public LineStyle Line
		{
			get { return m_line; }
		}

		public LineDrawingMode LineDrawingMode
		{
			get { return m_lineDrawingMode; }
			set { m_lineDrawingMode = value; }
		}

		public PenPointStyleType PenPointStyleType
		{
			get { return m_penPointStyleType; }
			set { m_penPointStyleType = value; }
		}

		public PenPointStyle Points
		{
			get { return m_points; }
		}

		public bool IsFilled
		{
			get { return m_isFilled; }
			set { m_isFilled = value; }
		}

		public BrushX FillBrush
		{
			get { return m_fillBrush; }
			set { m_fillBrush = value; }
		}

		public bool IsInterpolate
		{
			get { return m_isInterpolate; }
			set { m_isInterpolate = value; }
		}

		public bool CompleteStraightLine
		{
			get { return m_completeStraightLine; }
			set { m_completeStraightLine = value; }
		}

		public bool Visible
		{
			get { return m_visible; }
			set { m_visible = value; }
		}

		public bool ShowProgress
		{
			get { return m_showProgress; }
			set { m_showProgress = value; }
		}

		public int ProgressOpacity
		{
			get { return m_progressOpacity; }
			set { m_progressOpacity = value; }
		}

		public int ProgressDelay
		{
			get { return m_progressDelay; }
			set { m_progressDelay = value; }
		}
	}
}
