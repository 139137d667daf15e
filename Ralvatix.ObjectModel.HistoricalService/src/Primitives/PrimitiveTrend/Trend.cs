/*
 * Implements a trend primitive that draws one or more historical value pens on a time/value chart
 * inside a mnemoscheme. Its visual settings live in a serializable TrendStyle, and pens live in a
 * TrendPenCollection whose Add and Remove call back into the owning Trend. The Trend then keeps a
 * TrendChart plot and a TrendPenProperties child primitive in step with each pen, at matching
 * indexes. At runtime, leaving design mode opens pen data sources, and each phase change re-reads
 * pens for the window ending at the drawing time, throttled by RefreshRate. A light pen cursor can
 * be placed by mouse or property to show the nearest recorded point. InitializePrimitive must run
 * before any pen is attached, because attaching needs the chart and the properties list it
 * creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.GraphicEngine;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Chart;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design;
using Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.StyleParams;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.TypeConverters;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;



namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	/// <summary>
	/// Inherits rotation and drawing from RotablePrimitive, exposes its helper child primitives
	/// through IPrimitiveContainer, and reports query settings through ITrendQueryState. Most
	/// public properties are thin wrappers over m_style and route every change through
	/// SetUndoHoldProperty so that edits can be undone.
	/// </summary>
	[Serializable]
	public class Trend : RotablePrimitive, IPrimitiveContainer, ITrendQueryState
	{
		#region Constant

		/// <summary>
		/// Refresh interval in milliseconds, since OnPhaseChanged compares RefreshRate with
		/// TotalMilliseconds; 1000 means at most one pen read per second.
		/// </summary>
		private const int DefaultRefreshRate = 1000;
		private const bool DefaultIsAsync = true;

		#endregion

		#region Fields
		/// <summary>
		/// Minimum milliseconds between two pen reads in OnPhaseChanged; 0 lets every phase change
		/// read.
		/// </summary>
		private int m_refreshRate;

		/// <summary>
		/// Resolved lazily by the HistoricalManager property and cached once found; not serialized,
		/// so it is looked up again after loading.
		/// </summary>
		[NonSerialized]
		private IHistoricalManager m_historicalMgr;
		/// <summary>
		/// Lazy wrapper around InternalItems built by Items; Clone resets it to null so the copy
		/// builds its own wrapper.
		/// </summary>
		[NonSerialized]
		private PrimitiveCollection m_childPrimitives;

		#region Misc properties
		/// <summary>
		/// One TrendPenProperties per pen, kept at the same index as the pen in m_pens;
		/// DoAttachingPen appends and DoDetachingPen removes at the pen's index.
		/// </summary>
		[NonSerialized]
		private List<TrendPenProperties> m_penPropertiesList;
		#endregion

		#region Limit styles
		/// <summary>
		/// Editable wrappers over m_style.Limits, created in InitializePrimitive and registered as
		/// child primitives.
		/// </summary>
		[NonSerialized]
		private LimitStylePropertiesSet m_limitStylePropertiesSet;
		#endregion

		#region Point style
		/// <summary>
		/// Editable wrapper over the point style part of m_style, created in InitializePrimitive.
		/// </summary>
		[NonSerialized]
		private PointStyleProperties m_pointStyleProperties;
		#endregion

		#region Trend pens

		private bool m_isAsync;
		/// <summary>
		/// The pen list; it is not marked NonSerialized, yet GetObjectData writes it as a plain
		/// array and both deserializing constructors rebuild it in OnDeserialization.
		/// </summary>
		private TrendPenCollection m_pens;
		/// <summary>
		/// Holds pens read by a deserializing constructor until OnDeserialization attaches them to
		/// a fresh collection, after which it is set back to null.
		/// </summary>
		[NonSerialized]
		private TrendPenInfo[] m_deserializedPens;

		#endregion

		#region Trend style
		/// <summary>
		/// All persisted appearance and axis settings; the chart, the limit and point style
		/// wrappers and the pens all read from this one instance.
		/// </summary>
		private TrendStyle m_style;
		#endregion

		/// <summary>
		/// Created in InitializePrimitive with the current size and m_style; it owns one plot per
		/// attached pen.
		/// </summary>
		[NonSerialized]
		private TrendChart m_trendChart;

		#region Runtime status
		/// <summary>
		/// Actual light pen position in UTC, changed only by the ChangeLightPenPosition overloads
		/// after their window check passes.
		/// </summary>
		[NonSerialized]
		private DateTime m_lightPenDrawingTime;
		/// <summary>
		/// Position last requested through LightPenDrawingTime; the setter copies
		/// m_lightPenDrawingTime back into it, so a rejected request falls back to the real
		/// position.
		/// </summary>
		[NonSerialized]
		private DateTime m_lightPenSavedDrawingTime;
		/// <summary>
		/// Tells whether m_nearestToLightPenPoint holds a point found at the current light pen
		/// position; the read-only nearest-point properties return empty text while it is false.
		/// </summary>
		[NonSerialized]
		private bool m_isNearestToLightPenPointSet;
		[NonSerialized]
		private AttributeValue m_nearestToLightPenPoint;
		/// <summary>
		/// Time of the last pen read in UTC; DateTime.MinValue and DateTime.MaxValue act as markers
		/// in OnPhaseChanged for a read that must happen at once.
		/// </summary>
		[NonSerialized]
		private DateTime m_lastRefreshTimeTicks;
		#endregion

		private TrendVerbs m_verbs;

		#endregion
		#region Nested types

		/// <summary>
		/// Operation run inside DoUndoHoldPensProcessOperation; DoAttachingPen and DoDetachingPen
		/// match it.
		/// </summary>
		private delegate void ProcessPen(TrendPenInfo processedPen);

		/// <summary>
		/// Undo command for adding or removing a pen. ValueName holds the operation to perform when
		/// undoing, so undoing an add carries "remove".
		/// </summary>
		private class PensProcessUndoCommand : SimpleUndoCommand
		{
			public const string AddPenOperation = "add";
			public const string RemovePenOperation = "remove";

			public PensProcessUndoCommand(string name, object target, string valueName, object value
										  )
				: base(name, target, valueName, value)
			{
			}

			/// <summary>
			/// Goes through m_pens, so the collection's Add or Remove in turn attaches or detaches
			/// the chart plot and properties child for the pen.
			/// </summary>
			protected override void DoUndo()
			{
				Trend target = (Trend)Target;
				TrendPenInfo value = (TrendPenInfo)Value;
				if (ValueName.Equals(AddPenOperation))
				{
					target.m_pens.Add(value);
				}
				else if (ValueName.Equals(RemovePenOperation))
				{
					target.m_pens.Remove(value);
				}
			}

			/// <summary>
			/// Redo is the same command with add and remove swapped, keeping the target and the
			/// pen.
			/// </summary>
			protected override UndoCommand CreateReversed()
			{
				string reversedOperationName = ValueName.Equals(AddPenOperation) ? RemovePenOperation : AddPenOperation;
				return new PensProcessUndoCommand(Name, Target, reversedOperationName, Value);
			}
		}
		#endregion

        #region Custom attributes

		/// <summary>
		/// Hidden flag that always reads true; it carries the Transform attribute and has no
		/// setter.
		/// </summary>
		[LDisplayName("Property_Trend_TrendValues")]
		[Transform]
		[Browsable(false)]
		public bool UpdateData
		{
			get { return true; }
		}

		#region General

		/// <summary>
		/// Negative values are ignored; 0 and above are stored through the undo system.
		/// </summary>
		[LCategory("General")]
		[LDisplayName("Property_Trend_RefreshRate")]
		[LDescription("Description_Trend_RefreshRate")]
		[SortIndex(7)]
		public int RefreshRate
		{
			get { return m_refreshRate; }
			set
			{
				if (0 <= value)
				{
					SetUndoHoldProperty("RefreshRate", Strings.Property_Trend_RefreshRate, RefreshRate, value,
										v => m_refreshRate = v);
				}
			}
		}
		#endregion

		#region Pens
		/// <summary>
		/// Chooses whether light pen lookups use every visible pen or only the pen at
		/// ShownPenIndex.
		/// </summary>
		[LCategory("Trend_Pens")]
		[LDisplayName("Property_Trend_PenShowMode")]
		[LDescription("Description_Trend_PenShowMode")]
		[DefaultValue(PenShowMode.AllPens)]
		[SortIndex(1)]
		public PenShowMode PenShowMode
		{
			get { return m_style.PenShowMode; }
			set
			{
				SetUndoHoldProperty("PenShowMode", Strings.Property_Trend_PenShowMode, PenShowMode, value, v => m_style.PenShowMode = v);

			}
		}
		/// <summary>
		/// Values outside 0..pen count-1 and unchanged values are ignored. When the light pen is
		/// on, it re-runs the lookup at the current light pen time so the nearest point comes from
		/// the newly shown pen.
		/// </summary>
		[LCategory("Trend_Pens")]
		[LDisplayName("Property_Trend_ShownPenIndex")]
		[LDescription("Description_Trend_ShownPenIndex")]
		[SortIndex(2)]
		public int ShownPenIndex
		{
			get { return m_style.ShownPenIndex; }
			set
			{
				if (value < 0 || value >= m_pens.Count)
					return;
				if (value != m_style.ShownPenIndex)
				{
					SetUndoHoldProperty("ShownPenIndex", Strings.Property_Trend_ShownPenIndex, ShownPenIndex, value, v => m_style.ShownPenIndex = v);
					if (IsLightPenSet)
						ChangeLightPenPosition(m_lightPenDrawingTime.Ticks);
				}
			}
		}
		/// <summary>
		/// Exposes the live properties list for the property grid and pen editor; adding or
		/// removing pens goes through PenCollection rather than this list.
		/// </summary>
		[LCategory("Trend_Pens")]
		[LDisplayName("Property_Trend_Pens")]
		[LDescription("Description_Trend_Pens")]
		[TypeConverter(typeof(TrendPensConverter))]
		[Editor(typeof(TrendPensEditor), typeof(UITypeEditor))]
		[SortIndex(3)]
		public IList<TrendPenProperties> Pens
		{
			get { return m_penPropertiesList; }
		}
		#endregion

		#region Limit styles
		/// <summary>
		/// The setter discards the value; the set is edited in place, and its items relay changes
		/// through OnLimitStylePropertyChanging and OnLimitStylePropertyChanged.
		/// </summary>
		[LCategory("Trend_Pens")]
		[LDisplayName("Property_Trend_LimitStyles")]
		[LDescription("Description_Trend_LimitStyles")]
		[SortIndex(4)]
		public LimitStylePropertiesSet LimitStyles
		{
			get { return m_limitStylePropertiesSet; }
			set { }
		}
		#endregion

		#region Point style
		/// <summary>
		/// The setter discards the value; edits are made on the returned object and relayed as
		/// PointStyle changes.
		/// </summary>
		[LCategory("Trend_Pens")]
		[LDisplayName("Property_Trend_PointStyle")]
		[LDescription("Description_Trend_PointStyle")]
		[SortIndex(5)]
		public PointStyleProperties PointStyle
		{
			get { return m_pointStyleProperties; }
			set { }
		}
		#endregion

		#region Light pen
		/// <summary>
		/// Switching the light pen tells each pen's properties of the new mode and the time of the
		/// last nearest point. Turning it off also moves DrawingTime to now, which clears caches
		/// and re-reads pens at runtime; LightPenDrawingTime is then refreshed because its value
		/// depends on this flag.
		/// </summary>
		[LCategory("Trend_LightPen")]
		[LDisplayName("Property_Trend_IsLightPenSet")]
		[LDescription("Description_Trend_IsLightPenSet")]
		[DefaultValue(false)]
		[SortIndex(1)]
		[Transform]
		public bool IsLightPenSet
		{
			get { return m_style.IsLightPenSet; }
			set
			{
				SetUndoHoldProperty("IsLightPenSet", Strings.Property_Trend_IsLightPenSet, IsLightPenSet, value, it =>
					{
						m_style.IsLightPenSet = it;
						foreach (TrendPenProperties p in m_penPropertiesList)
							p.LightPenModeSwitched(value, new DateTime(m_nearestToLightPenPoint.LastChangingTime, DateTimeKind.Utc));
					});
				if (!value)
					DrawingTime = DateTime.UtcNow;
				UpdateReadOnlyProperty("LightPenDrawingTime");
			}
		}

		/// <summary>
		/// Stored in UTC in m_style and shown in local time. Any change clears every pen cache,
		/// because cached points belong to the old window, and re-reads pens outside design mode.
		/// </summary>
		[LCategory("Trend_LightPen")]
		[LDisplayName("Property_Trend_DrawingTime")]
		[LDescription("Description_Trend_DrawingTime")]
		[SortIndex(2)]
		public DateTime DrawingTime
		{
			get { return m_style.DrawingTime.ToLocalTime(); }
			set
			{
				SetUndoHoldProperty("DrawingTime", Strings.Property_Trend_DrawingTime, DrawingTime, value, v => m_style.DrawingTime = v.ToUniversalTime());

				ClearCache();
				if (!DesignMode)
				{
					ReadPens();
				}
			}
		}

		/// <summary>
		/// Local-time text of the nearest point, or an empty string when the light pen is off or no
		/// point was found.
		/// </summary>
		[LCategory("Trend_LightPen")]
		[LDisplayName("Property_Trend_NearestToLightPenPointTime")]
		[LDescription("Description_Trend_NearestToLightPenPointTime")]
		[SortIndex(3)]
		public string NearestToLightPenPointTime
		{
			get
			{
				if (!m_style.IsLightPenSet || !m_isNearestToLightPenPointSet)
					return string.Empty;
				DateTime t = m_nearestToLightPenPoint.LastChangingDateTime.ToLocalTime();
				return t.ToString(CultureInfo.CurrentCulture);
			}
		}

		/// <summary>
		/// Reads DateTime.MinValue while the light pen is off.
		/// </summary>
		[LCategory("Trend_LightPen")]
		[LDisplayName("Property_Trend_LightPenDrawingTime")]
		[LDescription("Description_Trend_LightPenDrawingTime")]
		[SortIndex(8)]
		public DateTime LightPenDrawingTime
		{
			get
			{
				return m_style.IsLightPenSet
						   ? m_lightPenSavedDrawingTime.ToLocalTime()
						   : DateTime.MinValue;
			}
			// Ignored while the light pen is off. A new time is converted to UTC and applied
			// through ChangeLightPenPosition; afterwards the saved value is set to the position
			// actually in effect. For example, with DrawingTime 12:00:00 and a 120 s window, a
			// request for 11:50:00 is rejected and the saved time reverts to the current position.
			set
			{
				if (!m_style.IsLightPenSet)
					return;

				Constraints.CheckNotNullOrMinMax(value, "Value");

				DateTime localizedNewValue = value.ToUniversalTime();
				m_lightPenSavedDrawingTime = localizedNewValue;
				// This equality test also stops the recursion when ChangeLightPenPosition(long)
				// assigns this property with the time it has just set.
				if (!DateTime.Equals(localizedNewValue, m_lightPenDrawingTime))
				{
					ChangeLightPenPosition(localizedNewValue);
					m_lightPenSavedDrawingTime = m_lightPenDrawingTime;
				}
			}
		}

		[LCategory("Trend_LightPen")]
		[LDisplayName("Property_Trend_NearestToLightPenPointValue")]
		[LDescription("Description_Trend_NearestToLightPenPointValue")]
		[SortIndex(4)]
		public string NearestToLightPenPointValue
		{
			get
			{
				if (!m_style.IsLightPenSet || !m_isNearestToLightPenPointSet)
					return string.Empty;
				return m_nearestToLightPenPoint.AsStringCurrentLocale;
			}
		}

		[LCategory("Trend_LightPen")]
		[LDisplayName("Property_Trend_LightPenColor")]
		[LDescription("Description_Trend_LightPenColor")]
		[Transform]
		[SortIndex(5)]
		public Color LightPenColor
		{
			get { return m_style.LightPen.Color; }
			set
			{
				SetUndoHoldProperty("LightPenColor", Strings.Property_Trend_LightPenColor, LightPenColor, value, v => m_style.LightPen.Color = v);
			}
		}

		/// <summary>
		/// At design time the value goes through Constraints.CheckBounds for 0..500; at runtime a
		/// value outside that range is dropped silently.
		/// </summary>
		[LCategory("Trend_LightPen")]
		[LDisplayName("Property_Trend_LightPenWidth")]
		[LDescription("Description_Trend_LightPenWidth")]
		[Transform]
		[Editor(typeof(UILineWidthTypeEditor), typeof(UITypeEditor))]
		[SortIndex(6)]
		public float LightPenWidth
		{
			get { return m_style.LightPen.Width; }
			set
			{
				if (DesignMode)
				{
					Constraints.CheckBounds((double)value, 0.0, 500.0, "ValueAxisLabelCount");
				}
				else if (0.0f > value || 500.0f < value)
				{
					return;
				}

				SetUndoHoldProperty("LightPenWidth", Strings.Property_Trend_LightPenWidth, LightPenWidth, value, v => m_style.LightPen.Width = v);
			}
		}

		[LCategory("Trend_LightPen")]
		[LDisplayName("Property_Trend_LightPenDashStyle")]
		[LDescription("Description_Trend_LightPenDashStyle")]
		[Transform]
		[Editor(typeof(UIDashStyleTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(DashStyleTypeConverter))]
		[SortIndex(7)]
		public DashStyle LightPenDashStyle
		{
			get { return m_style.LightPen.DashStyle; }
			set
			{
				SetUndoHoldProperty("LightPenDashStyle", Strings.Property_Trend_LightPenDashStyle, LightPenDashStyle, value, v => m_style.LightPen.DashStyle = v);
			}
		}
		#endregion

		#region Grid
		/// <summary>
		/// Design time checks 0..100 through Constraints.CheckBounds, while at runtime only values
		/// in (0, 100] are stored and others are dropped.
		/// </summary>
		[LCategory("Trend_CoordGrid")]
		[LDisplayName("Property_Trend_GridBorderWidth")]
		[LDescription("Description_Trend_GridBorderWidth")]
		[Transform]
		[Editor(typeof(UILineWidthTypeEditor), typeof(UITypeEditor))]
		[SortIndex(1)]
		public float GridBorderWidth
		{
			get { return m_style.GridBorderWidth; }
			set
			{
				if (DesignMode)
				{
					Constraints.CheckBounds((double)value, 0.0, 100.0, "GridBorderWidth");
				}
				else if (0.0f >= value || 100.0 < value)
				{
					return;
				}

				SetUndoHoldProperty("GridBorderWidth", Strings.Property_Trend_GridBorderWidth, GridBorderWidth, value, v => m_style.GridBorderWidth = v);
			}
		}

		[LCategory("Trend_CoordGrid")]
		[LDisplayName("Property_Trend_GridBorderColor")]
		[LDescription("Description_Trend_GridBorderColor")]
		[Transform]
		[SortIndex(2)]
		public Color GridBorderColor
		{
			get { return m_style.GridBorderColor; }
			set
			{
				SetUndoHoldProperty("GridBorderColor", Strings.Property_Trend_GridBorderColor, GridBorderColor, value, v => m_style.GridBorderColor = v);
			}
		}

		[LCategory("Trend_CoordGrid")]
		[LDisplayName("Property_Trend_GridBackColor")]
		[LDescription("Description_Trend_GridBackColor")]
		[Transform]
		[SortIndex(3)]
		public Color GridBackColor
		{
			get { return m_style.GridBackColor; }
			set
			{
				SetUndoHoldProperty("GridBackColor", Strings.Property_Trend_GridBackColor, GridBackColor, value, v => m_style.GridBackColor = v);
			}
		}

		/// <summary>
		/// Same rule as GridBorderWidth: design time checks 0..100, runtime keeps only (0, 100].
		/// </summary>
		[LCategory("Trend_CoordGrid")]
		[LDisplayName("Property_Trend_GridLineWidth")]
		[LDescription("Description_Trend_GridLineWidth")]
		[Transform]
		[Editor(typeof(UILineWidthTypeEditor), typeof(UITypeEditor))]
		[SortIndex(4)]
		public float GridlineWidth
		{
			get { return m_style.GridLine.Width; }
			set
			{
				if (DesignMode)
				{
					Constraints.CheckBounds((double)value, 0.0f, 100.0f, "GridlineWidth");
				}
				else if (0.0f >= value || 100.0 < value)
				{
					return;
				}

				SetUndoHoldProperty("GridlineWidth", Strings.Property_Trend_GridLineWidth, GridlineWidth, value, v => m_style.GridLine.Width = v);
			}
		}

		[LCategory("Trend_CoordGrid")]
		[LDisplayName("Property_Trend_GridLineColor")]
		[LDescription("Description_Trend_GridLineColor")]
		[Transform]
		[SortIndex(5)]
		public Color GridlineColor
		{
			get { return m_style.GridLine.Color; }
			set
			{
				SetUndoHoldProperty("GridlineColor", Strings.Property_Trend_GridLineColor, GridlineColor, value, v => m_style.GridLine.Color = v);
			}
		}

		[LCategory("Trend_CoordGrid")]
		[LDisplayName("Property_Trend_GridLineDashStyle")]
		[LDescription("Description_Trend_GridLineDashStyle")]
		[Transform]
		[Editor(typeof(UIDashStyleTypeEditor), typeof(UITypeEditor))]
		[TypeConverter(typeof(DashStyleTypeConverter))]
		[SortIndex(6)]
		public DashStyle GridlineDashStyle
		{
			get { return m_style.GridLine.DashStyle; }
			set
			{
				SetUndoHoldProperty("GridlineDashStyle", Strings.Property_Trend_GridLineDashStyle, GridlineDashStyle, value, v => m_style.GridLine.DashStyle = v);
			}
		}
		#endregion

		#region Time axis
		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_TimeAxisScaleAdjustment")]
		[LDescription("Description_Trend_TimeAxisScaleAdjustment")]
		[DefaultValue(AxisScaleAdjustment.Manual)]
		[SortIndex(1)]
		public AxisScaleAdjustment TimeAxisScaleAdjustment
		{
			get { return m_style.TimeAxisScaleAdjustment; }
			set
			{
				SetUndoHoldProperty("TimeAxisScaleAdjustment", Strings.Property_Trend_TimeAxisScaleAdjustment, TimeAxisScaleAdjustment, value, v => m_style.TimeAxisScaleAdjustment = v);
			}
		}

		/// <summary>
		/// Width of the time window counted in TimeUnitType units; design time checks 1..10000,
		/// runtime drops values outside 1..10000.
		/// </summary>
		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_TimeWindowWidthInSeconds")]
		[LDescription("Description_Trend_TimeWindowWidthInSeconds")]
		[DefaultValue(120L)]
		[SortIndex(2)]
		public long TimeWindowWidthInUnit
		{
			get { return m_style.TimeWindowWidthInUnit; }
			set
			{
				if (DesignMode)
				{
					Constraints.CheckBounds(value, 1, 10000, "TimeWindowWidthInUnit");
				}
				else if (0 >= value || 10000 < value)
				{
					return;
				}

				// Widening the window clears pen caches before storing, since the cached points
				// only cover the narrower range; narrowing keeps them. Pens are then re-read at
				// runtime.
				SetUndoHoldProperty("TimeWindowWidthInUnit", Strings.Property_Trend_TimeWindowWidthInSeconds, TimeWindowWidthInUnit, value, v =>
					{
						if (value > m_style.TimeWindowWidthInUnit)
							ClearCache();
						m_style.TimeWindowWidthInUnit = v;
					});
				if (!DesignMode)
				{
					ReadPens();
				}
			}
		}

		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_TimeTypeMode")]
		[LDescription("Description_Trend_TimeTypeMode")]
		[DefaultValue(TimeTypeMode.Seconds)]
		[SortIndex(3)]
		public TimeTypeMode TimeUnitType
		{
			get { return m_style.TimeTypeMode; }
			set
			{
				SetUndoHoldProperty("TimeUnitType", Strings.Property_Trend_TimeTypeMode, TimeUnitType, value, v => m_style.TimeTypeMode = v);
			}
		}

		/// <summary>
		/// Read-only span computed by TrendStyle, presumably from TimeWindowWidthInUnit and
		/// TimeUnitType; ReadPens and the light pen window check use it.
		/// </summary>
		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_TimeWindowWidth")]
		[LDescription("Description_Trend_TimeWindowWidth")]
		[SortIndex(4)]
		public TimeSpan TimeWindowWidth
		{
			get { return m_style.TimeWindowWidth; }
		}

		/// <summary>
		/// Only runtime assignments are range-checked (0..100); a stored value is pushed to every
		/// pen through OnPenCommonStyleChanged.
		/// </summary>
		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_TimeOffset")]
		[LDescription("Description_Trend_TimeOffset")]
		[SortIndex(5)]
		public int TimeOffset
		{
			get { return m_style.TimeOffset; }
			set
			{
				if (!DesignMode &&
					(0 > value || 100 < value))
				{
					return;
				}

				SetUndoHoldProperty("TimeOffset", Strings.Property_Trend_TimeOffset, TimeOffset, value, v =>
					{
						m_style.TimeOffset = v;
						OnPenCommonStyleChanged();
					});
			}
		}

		/// <summary>
		/// A stored value is pushed to every pen through OnPenCommonStyleChanged, like TimeOffset.
		/// </summary>
		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_ReferencePointCount")]
		[LDescription("Description_Trend_ReferencePointCount")]
		[DefaultValue(80)]
		[SortIndex(6)]
		public int ReferencePointCount
		{
			get { return m_style.ReferencePointCount; }
			set
			{
				if (DesignMode)
				{
					Constraints.CheckBounds((double)value, 1.0, 100.0, "ReferencePointCount");
				}
				else if (0 >= value || 10000 < value)
				{
					return;
				}

				SetUndoHoldProperty("ReferencePointCount", Strings.Property_Trend_ReferencePointCount, ReferencePointCount, value, v =>
					{
						m_style.ReferencePointCount = v;
						OnPenCommonStyleChanged();
					});
			}
		}

		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_VerticalGridlineCount")]
		[LDescription("Description_Trend_VerticalGridlineCount")]
		[SortIndex(7)]
		public int VerticalGridlineCount
		{
			get { return m_style.VerticalGridlineCount; }
			set
			{
				if (DesignMode)
				{
					Constraints.CheckBounds((double)value, 0.0, 100.0, "VerticalGridlineCount");
				}
				else if (0 > value || DefaultRefreshRate < value)
				{
					return;
				}

				SetUndoHoldProperty("VerticalGridlineCount", Strings.Property_Trend_VerticalGridlineCount, VerticalGridlineCount, value, v => m_style.VerticalGridlineCount = v);
			}
		}

		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_TimeAxisLabelCount")]
		[LDescription("Description_Trend_TimeAxisLabelCount")]
		[SortIndex(8)]
		public int TimeAxisLabelCount
		{
			get { return m_style.TimeAxisLabelCount; }
			set
			{
				if (DesignMode)
				{
					Constraints.CheckBounds((double)value, 0.0, 1000.0, "TimeAxisLabelCount");
				}
				else if (0 > value || DefaultRefreshRate < value)
				{
					return;
				}

				SetUndoHoldProperty("TimeAxisLabelCount", Strings.Property_Trend_TimeAxisLabelCount, TimeAxisLabelCount, value, v => m_style.TimeAxisLabelCount = v);
			}
		}

		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_TimeAxisLabelColor")]
		[LDescription("Description_Trend_TimeAxisLabelColor")]
		[SortIndex(9)]
		public Color TimeAxisLabelColor
		{
			get { return m_style.TimeAxisLabelColor; }
			set
			{
				SetUndoHoldProperty("TimeAxisLabelColor", Strings.Property_Trend_TimeAxisLabelColor, TimeAxisLabelColor, value, v => m_style.TimeAxisLabelColor = v);
			}
		}

		/// <summary>
		/// Rejects a null font and throws through CheckFontSize when the point size is outside
		/// 0..1000.
		/// </summary>
		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_TimeAxisLabelFont")]
		[LDescription("Description_Trend_TimeAxisLabelFont")]
		[TypeConverter(typeof(LFontConverter))]
		[SortIndex(10)]
		public Font TimeAxisLabelFont
		{
			get { return m_style.TimeAxisLabelFont; }
			set
			{
				Constraints.CheckNotNull(value, "TimeAxisLabelFont");
				CheckFontSize(value.SizeInPoints);

				SetUndoHoldProperty("TimeAxisLabelFont", Strings.Property_Trend_TimeAxisLabelFont, TimeAxisLabelFont, value, v => m_style.TimeAxisLabelFont = v);
			}
		}


		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_TimeAxisLabelAlignment")]
		[LDescription("Description_Trend_TimeAxisLabelAlignment")]
		[DefaultValue(AxisLabelAlignments.SingleSidedA)]
		[SortIndex(11)]
		public AxisLabelAlignments TimeAxisLabelAlignment
		{
			get { return m_style.TimeAxisLabelAlignment; }
			set
			{
				SetUndoHoldProperty("TimeAxisLabelAlignment", Strings.Property_Trend_TimeAxisLabelAlignment, TimeAxisLabelAlignment, value, v => m_style.TimeAxisLabelAlignment = v);
			}
		}


		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_TimeFormat1")]
		[LDescription("Description_Trend_TimeFormat1")]
		[DefaultValue(TrendTimeFormat.LongTime)]
		[SortIndex(12)]
		public TrendTimeFormat TimeFormat1
		{
			get { return m_style.TimeFormat1; }
			set
			{
				SetUndoHoldProperty("TimeFormat1", Strings.Property_Trend_TimeFormat1, TimeFormat1, value, v => m_style.TimeFormat1 = v);
			}
		}


		[LCategory("Trend_TimeAxis")]
		[LDisplayName("Property_Trend_TimeFormat2")]
		[LDescription("Description_Trend_TimeFormat2")]
		[DefaultValue(TrendTimeFormat.DayMonth)]
		[SortIndex(13)]
		public TrendTimeFormat TimeFormat2
		{
			get { return m_style.TimeFormat2; }
			set
			{
				SetUndoHoldProperty("TimeFormat2", Strings.Property_Trend_TimeFormat2, TimeFormat2, value, v => m_style.TimeFormat2 = v);
			}
		}
		#endregion

		#region Value axis
		[LCategory("Trend_ValueAxis")]
		[LDisplayName("Property_Trend_ValueAxisScaleAdjustment")]
		[LDescription("Description_Trend_ValueAxisScaleAdjustment")]
		[DefaultValue(AxisScaleAdjustment.Manual)]
		[SortIndex(1)]
		public AxisScaleAdjustment ValueAxisScaleAdjustment
		{
			get { return m_style.ValueAxisScaleAdjustment; }
			set
			{
				SetUndoHoldProperty("ValueAxisScaleAdjustment", Strings.Property_Trend_ValueAxisScaleAdjustment, ValueAxisScaleAdjustment, value, v => m_style.ValueAxisScaleAdjustment = v);
			}
		}

		[LCategory("Trend_ValueAxis")]
		[LDisplayName("Property_Trend_ValueFormat")]
		[LDescription("Description_Trend_ValueFormat")]
		[DefaultValue(AxisScaleAdjustment.Manual)]
		[SortIndex(5)]
		public string ValueFormat
		{
			get { return m_style.ValueFormat; }
			set
			{
				SetUndoHoldProperty("ValueFormat", Strings.Property_Trend_ValueFormat, ValueFormat, value, v => m_style.ValueFormat = v);
			}
		}

		[LCategory("Trend_ValueAxis")]
		[LDisplayName("Property_Trend_ValueAxisAutoScale")]
		[LDescription("Description_Trend_ValueAxisAutoScale")]
		[DefaultValue(false)]
		[SortIndex(2)]
		public bool AutoScale
		{
			get { return m_style.AutoScale; }
			set
			{
				SetUndoHoldProperty("AutoScale", Strings.Property_Trend_ValueAxisAutoScale, AutoScale, value, v => m_style.AutoScale = v);
			}
		}

		/// <summary>
		/// After the range check, a new upper bound below LowerValue first drags LowerValue down to
		/// it, keeping LowerValue &lt;= UpperValue. For example, with range 0..10, setting
		/// UpperValue to -5 sets LowerValue to -5 and then UpperValue to -5.
		/// </summary>
		[LCategory("Trend_ValueAxis")]
		[LDisplayName("Property_Trend_UpperValue")]
		[LDescription("Description_Trend_UpperValue")]
		[Transform]
		[SortIndex(3)]
		public double UpperValue
		{
			get { return m_style.UpperValue; }
			set
			{
				if (double.MaxValue < value || double.MinValue > value)
					throw new ArgumentOutOfRangeException(Strings.Property_Trend_UpperValue,
					                                      String.Format(Strings.TrendUpperValueError,
					                                                    double.MinValue, double.MaxValue));
				// The nested LowerValue assignment is a separate undoable property change made
				// inside this one.
				SetUndoHoldProperty("UpperValue", Strings.Property_Trend_UpperValue, UpperValue, value, v =>
					{
						if (v < m_style.LowerValue)
							LowerValue = v;
						m_style.UpperValue = v;
					});

			}
		}

		/// <summary>
		/// Mirrors UpperValue: a new lower bound above UpperValue first raises UpperValue to it, so
		/// the bounds never cross.
		/// </summary>
		[LCategory("Trend_ValueAxis")]
		[LDisplayName("Property_Trend_LowerValue")]
		[LDescription("Description_Trend_LowerValue")]
		[Transform]
		[SortIndex(4)]
		public double LowerValue
		{
			get { return m_style.LowerValue; }
			set
			{
				if (double.MaxValue < value || double.MinValue > value)
					throw new ArgumentOutOfRangeException(Strings.Property_Trend_LowerValue,
					                                      String.Format(Strings.TrendLowerValueError,
					                                                    double.MinValue, double.MaxValue));
				SetUndoHoldProperty("LowerValue", Strings.Property_Trend_LowerValue, LowerValue, value, v =>
					{
						if (v > m_style.UpperValue)
							UpperValue = v;
						m_style.LowerValue = v;
					});
			}
		}

		[LCategory("Trend_ValueAxis")]
		[LDisplayName("Property_Trend_HorizontalGridlineCount")]
		[LDescription("Description_Trend_HorizontalGridlineCount")]
		[SortIndex(6)]
		public int HorizontalGridlineCount
		{
			get { return m_style.HorizontalGridlineCount; }
			set
			{
				if (DesignMode)
				{
					Constraints.CheckBounds((double)value, 0.0, 1000.0, "HorizontalGridlineCount");
				}
				else if (0 > value || DefaultRefreshRate < value)
				{
					return;
				}

				SetUndoHoldProperty("HorizontalGridlineCount", Strings.Property_Trend_HorizontalGridlineCount, HorizontalGridlineCount, value, v => m_style.HorizontalGridlineCount = v);
			}
		}

		[LCategory("Trend_ValueAxis")]
		[LDisplayName("Property_Trend_ValueAxisLabelCount")]
		[LDescription("Description_Trend_ValueAxisLabelCount")]
		[SortIndex(7)]
		public int ValueAxisLabelCount
		{
			get { return m_style.ValueAxisLabelCount; }
			set
			{
				if (DesignMode)
				{
					Constraints.CheckBounds((double)value, 0.0, 1000.0, "ValueAxisLabelCount");
				}
				else if (0 > value || DefaultRefreshRate < value)
				{
					return;
				}

				SetUndoHoldProperty("ValueAxisLabelCount", Strings.Property_Trend_ValueAxisLabelCount, ValueAxisLabelCount, value, v => m_style.ValueAxisLabelCount = v);
			}
		}

		[LCategory("Trend_ValueAxis")]
		[LDisplayName("Property_Trend_ValueAxisLabelColor")]
		[LDescription("Description_Trend_ValueAxisLabelColor")]
		[SortIndex(8)]
		public Color ValueAxisLabelColor
		{
			get { return m_style.ValueAxisLabelColor; }
			set
			{
				SetUndoHoldProperty("ValueAxisLabelColor", Strings.Property_Trend_ValueAxisLabelColor, ValueAxisLabelColor, value, v => m_style.ValueAxisLabelColor = v);
			}
		}

		/// <summary>
		/// Same null and font size checks as TimeAxisLabelFont.
		/// </summary>
		[LCategory("Trend_ValueAxis")]
		[LDisplayName("Property_Trend_ValueAxisLabelFont")]
		[LDescription("Description_Trend_ValueAxisLabelFont")]
		[TypeConverter(typeof(LFontConverter))]
		[SortIndex(9)]
		public Font ValueAxisLabelFont
		{
			get { return m_style.ValueAxisLabelFont; }
			set
			{
				Constraints.CheckNotNull(value, "TimeAxisLabelFont");
				CheckFontSize(value.SizeInPoints);

				SetUndoHoldProperty("ValueAxisLabelFont", Strings.Property_Trend_ValueAxisLabelFont, ValueAxisLabelFont, value, v => m_style.ValueAxisLabelFont = v);
			}
		}

		[LCategory("Trend_ValueAxis")]
		[LDisplayName("Property_Trend_ValueAxisLabelAlignment")]
		[LDescription("Description_Trend_ValueAxisLabelAlignment")]
		[DefaultValue(AxisLabelAlignments.SingleSidedA)]
		[SortIndex(10)]
		public AxisLabelAlignments ValueAxisLabelAlignment
		{
			get { return m_style.ValueAxisLabelAlignment; }
			set
			{
				SetUndoHoldProperty("ValueAxisLabelAlignment", Strings.Property_Trend_ValueAxisLabelAlignment, ValueAxisLabelAlignment, value, v => m_style.ValueAxisLabelAlignment = v);
			}
		}

		/// <summary>
		/// Persisted with the trend and defaults to true; no shown code in this class reads it
		/// apart from serialization.
		/// </summary>
		[LCategory("General")]
		[LDisplayName("Property_Trend_IsAsync")]
		[LDescription("Description_Trend_IsAsync")]
		[DefaultValue(DefaultIsAsync)]
		[SortIndex(8)]
		public bool IsAsync
		{
			get { return m_isAsync; }
			set
			{
				SetUndoHoldProperty("IsAsync", Strings.Property_Trend_IsAsync, IsAsync, value, v => m_isAsync = v);
			}
		}
		#endregion

		#endregion

		internal TrendChart Chart
		{
			get { return m_trendChart; }
		}

		/// <summary>
		/// Raised by OnDraw after the chart is drawn, while the flip transforms are still applied
		/// to the Graphics object; Clone clears subscribers on the copy.
		/// </summary>
		internal event EventHandler<System.Windows.Forms.PaintEventArgs> Draw;

		/// <summary>
		/// Stores the found point and refreshes the three read-only light pen properties so the
		/// property grid shows the new values.
		/// </summary>
		private void SetNearestToLightPenPoint(AttributeValue value)
		{
			m_isNearestToLightPenPointSet = true;
			m_nearestToLightPenPoint = value;
			UpdateReadOnlyProperty("NearestToLightPenPointTime");
			UpdateReadOnlyProperty("NearestToLightPenPointValue");
			UpdateReadOnlyProperty("LightPenDrawingTime");
		}

		/// <summary>
		/// Keeps the old point but marks it as not set, so the nearest-point properties return
		/// empty text.
		/// </summary>
		private void UnsetNearestToLightPenPoint()
		{
			m_isNearestToLightPenPointSet = false;
			UpdateReadOnlyProperty("NearestToLightPenPointTime");
			UpdateReadOnlyProperty("NearestToLightPenPointValue");
			UpdateReadOnlyProperty("LightPenDrawingTime");
		}

		/// <summary>
		/// Raises the full change notification sequence without changing a value, forcing views to
		/// re-read a computed property.
		/// </summary>
		private void UpdateReadOnlyProperty(string propertyName)
		{
			OnPrimitiveChanging();
			PropertyBeforeChange(propertyName);
			PropertyAfterChange(propertyName);
			OnPrimitiveChanged();
		}

		/// <summary>
		/// Asks each pen to drop cached points; used when DrawingTime changes or the time window
		/// widens.
		/// </summary>
		private void ClearCache()
		{
			foreach (TrendPenInfo pen in m_pens)
				pen.ClearCache();
		}

		/// <summary>
		/// Throws ArgumentOutOfRangeException for sizes below 0 or above 1000 points; 0 and 1000
		/// are accepted.
		/// </summary>
		private static void CheckFontSize(float points)
		{
			if (0.0f > points || 1000.0f < points)
			{
				throw new ArgumentOutOfRangeException("",
											  String.Format(Strings.FontSizeOutOfRange, 0, DefaultRefreshRate));
			}
		}

		/// <summary>
		/// Runs an attach or detach of a pen inside change notifications and, when undo is enabled,
		/// an undo transaction holding a PensProcessUndoCommand. If the operation throws, the
		/// transaction is rolled back and the exception rethrown; OnPrimitiveChanged runs in every
		/// case, and the commit happens only after success.
		/// </summary>
		private void DoUndoHoldPensProcessOperation(
			string operationDisplayName,
			string operationName,
			TrendPenInfo processedPen,
			ProcessPen processPen)
		{
			OnPrimitiveChanging();
			PropertyBeforeChange("Pens");

			object tran = null;
			if (CanUndo())
			{
				PensProcessUndoCommand cmd = new PensProcessUndoCommand(operationDisplayName, this, operationName, processedPen);
				tran = UndoPolicy.BeginTransaction(cmd);
			}

			try
			{
				processPen(processedPen);
				PropertyAfterChange("Pens");
			}
			catch
			{
				if (CanUndo())
				{
					UndoPolicy.RollbackTransaction(tran);
				}
				throw;
			}
			finally
			{
				OnPrimitiveChanged();
			}

			if (CanUndo())
			{
				UndoPolicy.CommitTransaction(tran);
			}
		}

		/// <summary>
		/// Creates an empty trend with default style, refresh rate and async flag.
		/// InitializePrimitive runs after the empty pen collection exists, so later pen additions
		/// find the chart and properties list ready.
		/// </summary>
		public Trend()
		{
			m_sName = Strings.Trend;
			InternalItems = new List<Primitive>();

			m_style = new TrendStyle();
			m_pens = new TrendPenCollection(this);
			m_refreshRate = DefaultRefreshRate;
			m_isAsync = DefaultIsAsync;
			m_verbs = new TrendVerbs(this);

			InitializePrimitive();
		}

		// for deserialization
		protected Trend(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Binary deserialization constructor; it only restores data, and pens are attached
			// later in OnDeserialization once the chart has been built.
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			m_style = (TrendStyle)info.GetValue("Style", typeof(TrendStyle));
			m_deserializedPens = (TrendPenInfo[])info.GetValue("Pens", typeof(TrendPenInfo[]));

			// RefreshRate and IsAsync may be absent in older streams, so defaults are used when
			// they are missing.
			m_refreshRate = SerializationUtilities.IsValueExists("RefreshRate", info) ? info.GetInt32("RefreshRate") : DefaultRefreshRate;
			m_isAsync = DefaultIsAsync;
			if (SerializationUtilities.IsValueExists("IsAsync", info))
				m_isAsync = info.GetBoolean("IsAsync");
			m_verbs = new TrendVerbs(this);
		}

		// for custom deserialization
		protected Trend(ICustomDeserializer deserializer) : base(deserializer)
		{
			// Custom-format constructor; it reads fields in the order written by Serialize.
			if (deserializer == null)
			{
				throw new ArgumentNullException("deserializer");
			}

			// Streams newer than version 3 are refused. Version 3 holds IsAsync, version 2 and
			// later hold RefreshRate, and older streams fall back to the defaults for whatever
			// they lack.
			int serializeTrendVersion = deserializer.ReadInt32();
			if (serializeTrendVersion > 3)
			{
				throw new NotSupportedException();
			}

			m_isAsync = serializeTrendVersion < 3 ? DefaultIsAsync : deserializer.ReadBoolean();
			m_refreshRate = serializeTrendVersion < 2 ? DefaultRefreshRate : deserializer.ReadInt32();

			m_style = new TrendStyle(deserializer);

			int pensCount = deserializer.ReadInt32();
			m_deserializedPens = new TrendPenInfo[pensCount];
			for (int i = 0; i < pensCount; ++i)
				m_deserializedPens[i] = new TrendPenInfo(deserializer);
			m_verbs = new TrendVerbs(this);
		}

		/// <summary>
		/// The custom constructor leaves m_pens, the chart and the helper children unset, so
		/// OnDeserialization is called here to finish the object before it is returned.
		/// </summary>
		public static object Create(ICustomDeserializer deserializer)
		{
			Trend temp = new Trend(deserializer);
			temp.OnDeserialization(null);
			return temp;
		}

		/// <summary>
		/// Order matters: InitializePrimitive creates the chart and properties list, and only then
		/// are the saved pens added, since each Add attaches a plot and a properties child. Adding
		/// pens raises change events, so the owning mnemoscheme's dirty flag is cleared afterwards
		/// when there is one.
		/// </summary>
		public override void OnDeserialization(object sender)
		{
			base.OnDeserialization(sender);

			InitializePrimitive();

			m_pens = new TrendPenCollection(this);
			foreach (var pen in m_deserializedPens)
			{
				m_pens.Add(pen);
			}
			m_deserializedPens = null;

			Mnemoscheme?.ResetDirty();
		}

		/// <summary>
		/// Populates a SerializationInfo with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The SerializationInfo to populate with data.</param>
		/// <param name="context">The destination (see StreamingContext) for this serialization.</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			// Pens are stored as a plain TrendPenInfo array, which the binary constructor reads
			// back into m_deserializedPens.
			info.AddValue("Style", m_style);

			TrendPenInfo[] pens = new TrendPenInfo[m_pens.Count];
			m_pens.CopyTo(pens, 0);
			info.AddValue("Pens", pens);
			info.AddValue("RefreshRate", m_refreshRate);
			info.AddValue("IsAsync", m_isAsync);

			base.GetObjectData(info, context);
		}

		/// <summary>
		/// The child primitives (pen properties, limit and point style wrappers) are rebuilt from
		/// the style and pens on load, so InternalItems is swapped for an empty list while the base
		/// class writes, then restored.
		/// </summary>
		public override void Serialize(ICustomSerializer serializer)
		{
			IList<Primitive> temp = InternalItems;

			//Clear the Items
			InternalItems = new List<Primitive>();

			base.Serialize(serializer);

			// Format version read back by the custom constructor; the next fields must stay in
			// this order: async flag, refresh rate, style, pen count, pens.
			serializer.Write(3); //Serializing.

			serializer.Write(m_isAsync);
			serializer.Write(m_refreshRate);

			m_style.Serialize(serializer);

			serializer.Write(m_pens.Count);
			foreach (var pen in m_pens)
			{
				pen.Serialize(serializer);
			}

			InternalItems = temp;
		}

		/// <summary>
		/// Builds an independent copy: the style is cloned, the helper children and chart are
		/// rebuilt for the copy's style by InitializePrimitive, and each pen is cloned and attached
		/// to a new collection owned by the copy. Draw subscribers are dropped and new verbs point
		/// at the copy.
		/// </summary>
		public override object Clone()
		{
			Trend trend = (Trend)base.Clone();
			trend.InternalItems = new List<Primitive>();
			trend.m_childPrimitives = null;

			trend.m_style = (TrendStyle)m_style.Clone();

			trend.InitializePrimitive();

			trend.m_pens = new TrendPenCollection(trend);
			foreach (var pen in m_pens)
				trend.m_pens.Add((TrendPenInfo)pen.Clone());

			trend.Draw = null;
			trend.m_verbs = new TrendVerbs(trend);
			return trend;
		}

		#region Public properties

		[Browsable(false)]
		public override PrimitiveVerbs Verbs {get { return m_verbs; }}

		public override System.Drawing.Icon Icon
		{
			get
			{
				return Properties.Resources.PrimitiveTrend;
			}
		}

		internal IPenCommonStyle PenCommonStyle
		{
			get { return m_style; }
		}

		internal TrendPenCollection PenCollection
		{
			get { return m_pens; }
		}

		/// <summary>
		/// Returns null when InternalItems is null; otherwise a PrimitiveCollection over
		/// InternalItems is created on first use and reused afterwards.
		/// </summary>
		[Browsable(false)]
		public override PrimitiveCollection Items
		{
			get
			{
				if (InternalItems == null)
				{
					return null;
				}
				return m_childPrimitives ?? (m_childPrimitives = new PrimitiveCollection(this, InternalItems));
			}
		}

		#region IPrimitiveContainer specific
		/// <summary>
		/// Fetched from OwnerObject when it is an IServiceProvider. A null result is not cached, so
		/// the lookup is tried again on the next access.
		/// </summary>
		[Browsable(false)]
		internal IHistoricalManager HistoricalManager
		{
			get
			{
				if (m_historicalMgr == null)
				{
					var serviceProvider = OwnerObject as IServiceProvider;
					if (serviceProvider != null)
					{
						m_historicalMgr = (IHistoricalManager)serviceProvider.GetService(typeof(IHistoricalManager));
					}
				}
				return m_historicalMgr;
			}
		}

		/// <summary>
		/// Depth-first search over Items and any nested containers; the first primitive with a
		/// matching Id is returned, or null when none matches.
		/// </summary>
		public Primitive GetPrimitive(Guid id)
		{
			foreach (Primitive prim in Items)
			{
				if (prim.Id == id)
				{
					return prim;
				}

				var container = prim as IPrimitiveContainer;
				if (container != null)
				{
					Primitive p = container.GetPrimitive(id);
					if (p != null)
					{
						return p;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Same depth-first search as the Guid overload, matching on Name; with duplicate names the
		/// first one reached wins.
		/// </summary>
		public Primitive GetPrimitive(string name)
		{
			foreach (Primitive prim in Items)
			{
				if (prim.Name == name)
				{
					return prim;
				}

				var container = prim as IPrimitiveContainer;
				if (container != null)
				{
					Primitive p = container.GetPrimitive(name);
					if (p != null)
					{
						return p;
					}
				}
			}

			return null;
		}
		#endregion IPrimitiveContainer specific
		#endregion

		#region Initialization

		/// <summary>
		/// Creates every non-serialized helper from m_style: an empty pen properties list, one
		/// wrapper per limit style, the point style wrapper and the chart. The wrappers are added
		/// as child primitives and their change events are relayed as Trend property changes. The
		/// light pen start time is taken from the style's DrawingTime and passed to the chart only
		/// when the light pen is on.
		/// </summary>
		private void InitializePrimitive()
		{
			m_penPropertiesList = new List<TrendPenProperties>();

			#region LimitStyleProperties initialization
			m_limitStylePropertiesSet = new LimitStylePropertiesSet(m_style.Limits);
			foreach (LimitStyleProperties limitStyleProps in m_limitStylePropertiesSet)
			{
				limitStyleProps.PrimitiveChanged += OnEmbeddedPrimitiveChanged;
				limitStyleProps.PropertyChanging += OnLimitStylePropertyChanging;
				limitStyleProps.PropertyChanged += OnLimitStylePropertyChanged;
				AddChildPrimitive(limitStyleProps);
			}
			#endregion LimitStyleProperties initialization

			#region PointStyleProperties initialization
			m_pointStyleProperties = new PointStyleProperties(m_style);
			m_pointStyleProperties.PrimitiveChanged += OnEmbeddedPrimitiveChanged;
			m_pointStyleProperties.PropertyChanging += OnPointStylePropertyChanging;
			m_pointStyleProperties.PropertyChanged += OnPointStylePropertyChanged;
			AddChildPrimitive(m_pointStyleProperties);
			#endregion PointStyleProperties initialization

			m_lightPenDrawingTime = m_style.DrawingTime;
			#region TrendChart initialization
			m_trendChart = new TrendChart(new SizeF(m_fWidth, m_fHeight), m_style, this);
			if (m_style.IsLightPenSet)
				m_trendChart.LightPenDrawingTime = m_lightPenDrawingTime.Ticks;
			#endregion TrendChart initialization
		}
		#endregion

		#region IDisposable implementation
		/// <summary>
		/// Realizes the release of all primitive resources
		/// </summary>
		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		/// <summary>
		/// Release all allocated resource without destroy object
		/// </summary>
		/// <param name="disposing">Disposing the local resource.</param>
		protected virtual void Dispose(bool disposing)
		{
			// The fields are nulled and the base class is disposed in the finally block, so they
			// are released even if unhooking a child throws.
			try
			{
				if (disposing)
				{
					if (m_limitStylePropertiesSet != null)
					{
						foreach (LimitStyleProperties limitStyleProps in m_limitStylePropertiesSet)
						{
							limitStyleProps.PropertyChanging -= OnLimitStylePropertyChanging;
							limitStyleProps.PropertyChanged -= OnLimitStylePropertyChanged;
							RemoveChildPrimitive(limitStyleProps);
						}
						m_limitStylePropertiesSet.Dispose();
					}

					if (m_pointStyleProperties != null)
					{
						m_pointStyleProperties.PrimitiveChanged -= OnEmbeddedPrimitiveChanged;
						m_pointStyleProperties.PropertyChanging -= OnPointStylePropertyChanging;
						m_pointStyleProperties.PropertyChanged -= OnPointStylePropertyChanged;
						RemoveChildPrimitive(m_pointStyleProperties);
						m_pointStyleProperties.Dispose();
					}
				}
			}
			finally
			{
				m_limitStylePropertiesSet = null;
				m_pointStyleProperties = null;
				base.Dispose();
			}
		}
		#endregion IDisposable implementation

		/// <summary>
		/// Matches by reference on each properties object's Source, returning null when the pen has
		/// no properties object.
		/// </summary>
		public TrendPenProperties GetPenProperties(TrendPenInfo pen)
		{
			return m_penPropertiesList.FirstOrDefault(penProps => ReferenceEquals(penProps.Source, pen));
		}

		public override string ToString()
		{
			return Strings.Trend;
		}

		/// <summary>
		/// Adds the trend's own verbs when the point falls inside the bounds; the rectangle is
		/// normalized so a negative width or height still gives a valid area.
		/// </summary>
		protected override void GetVerbByPointHelper(PointF ptLocal, ArrayList list)
		{
			base.GetVerbByPointHelper(ptLocal, list);

			RectangleF rect = new RectangleF(0, 0, Width, Height);
			rect = Helpers.NormalizeRect(rect);
			if (rect.Contains(ptLocal))
			{
				foreach (var v in m_verbs.Verbs)
				{
					list.Add(v);
				}
			}
		}

		protected override Manipulator CreateManipulator()
		{
			return new TrendManipulator(this);
		}

		/// <summary>
		/// Reports a hit on the trend itself anywhere inside its normalized bounds and no handle;
		/// outside, a HitTestInfo with no primitive is returned.
		/// </summary>
		protected override HitTestInfo HitTest(PointF ptLocal)
		{
			RectangleF rect = new RectangleF(0, 0, Width, Height);
			rect = Helpers.NormalizeRect(rect);
			return rect.Contains(ptLocal) 
				? new HitTestInfo(this, PrimitiveElements.Self, Defines.InvalidHandleId, false) 
				: new HitTestInfo(null, PrimitiveElements.None, Defines.InvalidHandleId, false);
		}

		/// <summary>
		/// A negative width or height means the trend was dragged past its origin: the graphics are
		/// mirrored on that axis and the chart is given the positive size, so it draws the same way
		/// as for positive sizes. The saved graphics state is restored at the end so the flips do
		/// not leak to later primitives.
		/// </summary>
		protected override void OnDraw(Graphics g, Region clipRegion)
		{
			GraphicsState state = g.Save();

			if (Width < 0) // Flip left-right when width is negative
			{
				g.ScaleTransform(-1, 1);
				m_trendChart.Size = new SizeF(-Width, m_trendChart.Size.Height);
			}

			if (Height < 0) // Flip top-down when height is negative
			{
				g.ScaleTransform(1, -1);
				m_trendChart.Size = new SizeF(m_trendChart.Size.Width, -Height);
			}

			m_trendChart.Draw(g);

			// The handler list is copied to a local before the null check so it cannot become null
			// between the check and the call.
			EventHandler<System.Windows.Forms.PaintEventArgs> handlers = Draw;
			if (handlers != null)
			{
				handlers(this, new System.Windows.Forms.PaintEventArgs(g, new Rectangle(new Point((int)Location.X, (int)Location.Y), new Size((int)Size.Width, (int)Size.Height))));
			}

			g.Restore(state);
		}

		/// <summary>
		/// Passes the raw new size, which can be negative; OnDraw corrects the chart size before
		/// drawing.
		/// </summary>
		protected override void OnChangeSizes(float oldWidth, float oldHeight, float newWidth, float newHeight)
		{
			m_trendChart.Size = new SizeF(newWidth, newHeight);
		}

		/// <summary>
		/// Leaving design mode opens pen data sources, sets the refresh marker to MinValue so the
		/// next phase reads at once, and connects coefficient bindings. Returning to design mode
		/// closes the sources.
		/// </summary>
		protected override void OnDesignModeChanged()
		{
			if (!DesignMode)
			{
				OpenPenReaders();
				m_lastRefreshTimeTicks = DateTime.MinValue;

				SetPensCoefficientsBoundValue();
			}
			else
			{
				ClosePenReaders();
			}
			base.OnDesignModeChanged();
		}

		/// <summary>
		/// For each pen whose coefficient is bound to an attribute that resolves to a tag
		/// descriptor in the scheme owner, a binder is built and its bound value stored on the pen.
		/// </summary>
		private void SetPensCoefficientsBoundValue()
		{
			for (int i = 0; i < m_pens.Count; ++i)
			{
				TrendPenInfo pen = m_pens[i];
				if (CoefficientBindedValueMode.Binding == pen.CoefficientBindingMode
					&& pen.CoefficientBinding.Binding.IsBinding
					&& pen.CoefficientBinding.Binding is BindingToAttribute)
				{
					BindingToAttribute binding = pen.CoefficientBinding.Binding as BindingToAttribute;
					if (binding.AttributeLocator.Find(Mnemoscheme.OwnerObject) is Ralvatix.ObjectModel.TagManaging.TagDescriptor)
					{
						ObjectBinder ob = new AttributeBinderBuilder(
							new AttributeBinder(binding.AttributeLocator, new ExchangeStrategy())).Create();
						pen.CoefficientBoundValue = ob.ConnectToBindManager(this);
					}
				}
			}
		}

		/// <summary>
		/// Reads pens when the marker says so or when at least RefreshRate ms have passed. After
		/// leaving design mode the marker is MinValue: the first phase reads and sets it to
		/// MaxValue, the second reads again and stores the real time, and later reads are
		/// throttled. With RefreshRate 1000 and a phase every 250 ms, a read happens on about every
		/// fourth phase.
		/// </summary>
		protected override void OnPhaseChanged()
		{
			base.OnPhaseChanged();

			if (!DesignMode)
			{
				if (m_lastRefreshTimeTicks == DateTime.MaxValue || Math.Abs((DateTime.UtcNow - m_lastRefreshTimeTicks).TotalMilliseconds) >= RefreshRate)
				{
					// Need to update time only when we havent light pen set
					if (!m_style.IsLightPenSet)
						m_style.UpdateDrawingTime(DateTime.UtcNow);
					ReadPens();

					bool isReset = m_lastRefreshTimeTicks == DateTime.MinValue;
					m_lastRefreshTimeTicks = DateTime.UtcNow;
					if (isReset)
						m_lastRefreshTimeTicks = DateTime.MaxValue;
				}
			}

			// With AutoScale on, the value axis bounds are recalculated from the pen data on each
			// runtime phase.
			if (!DesignMode && m_style.AutoScale)
			{
				SetBounds();
			}
		}

		/// <summary>
		/// A left click moves the light pen to the clicked time after the base handling.
		/// </summary>
		public override void RaiseMouseLeftButtonDown(PointF ptHost)
		{
			base.RaiseMouseLeftButtonDown(ptHost);
			ChangeLightPenPosition(ptHost);
		}

		/// <summary>
		/// Remote clicks move the light pen without the base class handling.
		/// </summary>
		public override void RaiseRemoteMouseLeftButtonDown(PointF ptHost)
		{
			ChangeLightPenPosition(ptHost);
		}

		/// <summary>
		/// Yields every pen in collection order; PenShowMode is not applied here.
		/// </summary>
		private IEnumerable<TrendPenInfo> EnumShownPens()
		{
			foreach (TrendPenInfo pen in m_pens)
				yield return pen;
		}

		/// <summary>
		/// Demo points are cleared on every pen, but only pens with a bound source get a data
		/// source opened through HistoricalManager.
		/// </summary>
		private void OpenPenReaders()
		{
			foreach (TrendPenInfo pen in EnumShownPens())
			{
				pen.ClearDemoPoints(); //After deserialization we must use IsBinding, because only there property is tracked.
				if (pen.Source.Binding.IsBinding)
					pen.OpenDataSource(this, HistoricalManager);
			}
		}

		/// <summary>
		/// Reads each open, visible pen for the window that ends at DrawingTime. The point limit is
		/// ten per chart pixel, capped at 10000: a 300-pixel chart asks for 3000 points, a
		/// 1500-pixel one for 10000. Update is called once after all pens are read.
		/// </summary>
		private void ReadPens()
		{
			DateTime fromTime = m_style.DrawingTime - m_style.TimeWindowWidth;
			DateTime toTime = m_style.DrawingTime;
			foreach (TrendPenInfo pen in m_pens)
				if (pen.IsDataSourceOpen && pen.Style.Visible)
					pen.Read(fromTime, toTime, Math.Min((int)(Chart.Size.Width * 10), 10000));
			Update();
		}

		/// <summary>
		/// Fits the value axis to all open, visible pens with points. Pens with NaN or infinite
		/// limits are skipped, and nothing changes when no pen qualifies. A flat line at value v is
		/// widened by half its magnitude, so 10 becomes 5..15 before rounding, and a flat line at 0
		/// is set directly to -1..1.
		/// </summary>
		private void SetBounds()
		{
			double minValue = double.MaxValue;
			double maxValue = double.MinValue;

			bool temp = false;
			foreach (TrendPenInfo pen in m_pens)
			{
				if (pen.IsDataSourceOpen && pen.Style.Visible && pen.PointCount > 0)
				{
					double minY, maxY;
					GetLimits(pen, out minY, out maxY);

					if (!Double.IsNaN(minY) && !Double.IsInfinity(minY) && !Double.IsNaN(maxY) && !Double.IsInfinity(maxY))
					{
						minValue = Math.Min(minValue, minY);
						maxValue = Math.Max(maxValue, maxY);
						temp = true;
					}
				}
			}

			if (!temp) return;

			if (minValue == maxValue)
			{
				if (minValue != 0)
				{
					double diff = Math.Abs(maxValue) / 2;
					maxValue += diff;
					minValue -= diff;
				}
				else
				{
					LowerValue = -1;
					UpperValue = 1;
					return;
				}
			}
			
			double newMin, newMax;
			// RoundHelper.Round turns the raw extremes into rounded bounds; the results are
			// assigned lower first, and the LowerValue setter lifts UpperValue if needed so the
			// bounds never cross midway.
			RoundHelper.Round(maxValue, minValue, true, out newMax, out newMin);

			LowerValue = newMin;
			UpperValue = newMax;
		}

		/// <summary>
		/// Scans every point's Y for the extremes, then scales both by the pen's coefficient when
		/// the data is a TrendPenInfo. For example, points 2..8 with coefficient 10 give 20..80.
		/// With no points the results stay at MaxValue and MinValue, which is why SetBounds
		/// requires PointCount &gt; 0.
		/// </summary>
		private void GetLimits(ITrendPenData penData, out double min, out double max)
		{
			min = double.MaxValue;
			max = double.MinValue;

			// get the min and max from the points
			for (int pointIndex = 0; pointIndex < penData.PointCount; ++pointIndex)
			{
				double y = penData.GetPointAt(pointIndex).Y;

				min = Math.Min(min, y);
				max = Math.Max(max, y);
			}

			// check for trend pen info - we have to update our bounds with respect to coefficient
			TrendPenInfo penInfo = penData as TrendPenInfo;
			double coeff = 1;
			if (penInfo != null)
				coeff = penInfo.GetCoefficient(Mnemoscheme.OwnerObject);

			min *= coeff;
			max *= coeff;
		}

		/// <summary>
		/// Looks up the nearest point for the pen at penIndex. An index past the end, a closed
		/// source, a hidden pen or a failed read all return false with a default AttributeValue.
		/// </summary>
		private bool ReadNearestPointForSinglePen(long timestamp, int penIndex, out AttributeValue value)
		{

			DateTime currentLightPenDrawingTime = new DateTime(timestamp, DateTimeKind.Utc);

			TrendPenInfo shownPen = penIndex < m_pens.Count ? m_pens[penIndex] : null;

			if ((shownPen != null) &&
				shownPen.IsDataSourceOpen &&
				shownPen.Style.Visible &&
				shownPen.ReadNearestPoint(currentLightPenDrawingTime, out value)
				)
				return true;

			value = new AttributeValue();
			return false;
		}

		/// <summary>
		/// Collects the nearest point of each open, visible pen and returns the one with the latest
		/// LastChangingTime. On a tie the earlier pen in the list wins; false is returned when no
		/// pen yields a point.
		/// </summary>
		private bool ReadNearestPointForAllPen(long timestamp, out AttributeValue value)
		{
			List<AttributeValue> penPoints = new List<AttributeValue>();

			DateTime currentLightPenDrawingTime = new DateTime(timestamp, DateTimeKind.Utc);
			foreach (TrendPenInfo pen in m_pens)
			{
				AttributeValue temp;
				if (pen.IsDataSourceOpen && pen.Style.Visible && pen.ReadNearestPoint(currentLightPenDrawingTime, out temp))
					penPoints.Add(temp);
			}

			if (penPoints.Count > 0)
			{
				AttributeValue last = penPoints[0];
				for (int i = 1; i < penPoints.Count; i++)
				{
					if (penPoints[i].LastChangingTime > last.LastChangingTime)
						last = penPoints[i];
				}
				value = last;
				return true;
			}

			value = new AttributeValue();
			return false;
		}

		/// <summary>
		/// Closes only the data sources that are open, so it can be called whether or not
		/// OpenPenReaders ran.
		/// </summary>
		private void ClosePenReaders()
		{
			foreach (TrendPenInfo pen in m_pens)
			{
				if (pen.IsDataSourceOpen)
					pen.CloseDataSource();
			}
		}

		/// <summary>
		/// Returns the pens whose bound source fails its binding check; unbound pens count as
		/// valid.
		/// </summary>
		internal IList<TrendPenInfo> ScanInvalidPens()
		{
			List<TrendPenInfo> invalidPens = new List<TrendPenInfo>();
			foreach (TrendPenInfo p in m_pens)
			{
				if (!CheckValidPen(p))
					invalidPens.Add(p);
			}
			return invalidPens;
		}

		private bool CheckValidPen(TrendPenInfo pen)
		{
			if (!pen.Source.Binding.IsBinding)
				return true;
			return pen.Source.Binding.Check(this);
		}

		/// <summary>
		/// Wires the child to this trend and its mnemoscheme before adding it, then announces the
		/// addition through RaisePrimitivesChanged.
		/// </summary>
		private void AddChildPrimitive(Primitive child)
		{
			child.Parent = this;
			child.Mnemoscheme = this.Mnemoscheme;
			InternalItems.Add(child);

			RaisePrimitivesChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, child));
		}

		private void RemoveChildPrimitive(Primitive child)
		{
			InternalItems.Remove(child);
			RaisePrimitivesChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, child));
		}

		/// <summary>
		/// The undo command carries the remove operation because undoing an added pen means
		/// removing it.
		/// </summary>
		private void AttachPen(TrendPenInfo pen)
		{
			DoUndoHoldPensProcessOperation(Strings.UndoCommand_Trend_AddPen,
				PensProcessUndoCommand.RemovePenOperation,
				pen,
				DoAttachingPen);
		}

		/// <summary>
		/// Called after the pen is already in the inner list, so the plot and the properties object
		/// are appended at the pen's own index.
		/// </summary>
		private void DoAttachingPen(TrendPenInfo pen)
		{
			m_trendChart.AddPlot(pen.Style, m_style.TrendPointStyle, m_style.Limits, pen);

			TrendPenProperties penProps = new TrendPenProperties(pen, this);
			penProps.PrimitiveChanged += OnEmbeddedPrimitiveChanged;
			penProps.PropertyChanging += OnPenPropertyChanging;
			penProps.PropertyChanged += OnPenPropertyChanged;
			AddChildPrimitive(penProps);

			m_penPropertiesList.Add(penProps);
		}

		/// <summary>
		/// The undo command carries the add operation, since undoing a removal means adding the pen
		/// back.
		/// </summary>
		private void DetachPen(TrendPenInfo pen)
		{
			DoUndoHoldPensProcessOperation(Strings.UndoCommand_Trend_RemovePen,
				PensProcessUndoCommand.AddPenOperation,
				pen,
				DoDetachingPen);
		}

		/// <summary>
		/// Runs before the pen leaves the inner list, so IndexOf still finds it and the matching
		/// plot and properties entry can be removed at the same index.
		/// </summary>
		private void DoDetachingPen(TrendPenInfo pen)
		{
			int index = m_pens.IndexOf(pen);
			m_trendChart.RemovePlot(index);

			var props = m_penPropertiesList.ElementAtOrDefault(index);
			if (props != null)
			{
				props.PrimitiveChanged -= OnEmbeddedPrimitiveChanged;
				props.PropertyChanging -= OnPenPropertyChanging;
				props.PropertyChanged -= OnPenPropertyChanged;
				RemoveChildPrimitive(props);
				props.Dispose();
				m_penPropertiesList.RemoveAt(index);
			}
		}

		/// <summary>
		/// Appends a counter starting at 0 and returns the first name not used by any pen's
		/// properties. For example, with "Pen 0" and "Pen 1" taken, "Pen 2" is returned. The bare
		/// template name is never returned.
		/// </summary>
		internal string GetUniquePenName(string templatePenName)
		{
			int i = 0;
			string name = templatePenName;
			bool nameFound = true;
			while (nameFound)
			{
				name = String.Format(CultureInfo.CurrentCulture, "{0} {1}", templatePenName, i++);
				string name1 = name;
				nameFound = m_penPropertiesList.Any(penProps => penProps.Name == name1);
			}
			return name;
		}

		/// <summary>
		/// Works only with the light pen on and the trend visible. The host point is converted to
		/// the parent's local space, made relative to the trend's left edge, and mapped to a time
		/// in ticks by the style's coordinate map.
		/// </summary>
		private void ChangeLightPenPosition(PointF ptHost)
		{
			if (m_style.IsLightPenSet && Visible != 0)
			{
				ptHost = Parent.HostToLocal(ptHost, true);
				long lightPenDrawingTime = m_style.CoordMap.ViewportToWindowXcoord(ptHost.X - m_fX);
				ChangeLightPenPosition(lightPenDrawingTime);
			}
		}

		/// <summary>
		/// Accepts only times inside the visible window [DrawingTime - TimeWindowWidth,
		/// DrawingTime], compared in ticks, so callers should pass UTC. Unlike the long overload,
		/// it does not update the saved position; the LightPenDrawingTime setter does that itself
		/// after calling this.
		/// </summary>
		public void ChangeLightPenPosition(DateTime lightPenDrawingTime)
		{
			long totalSeconds = m_style.TimeWindowWidth.Ticks;
			if (lightPenDrawingTime.Ticks < (m_style.DrawingTime.Ticks - totalSeconds) ||
				lightPenDrawingTime.Ticks > m_style.DrawingTime.Ticks)
				return;

			m_lightPenDrawingTime = lightPenDrawingTime;
			m_trendChart.LightPenDrawingTime = lightPenDrawingTime.Ticks;
			AttributeValue nearestPoint;
			// AllPens mode searches every visible pen for the latest nearest point; otherwise only
			// the pen at ShownPenIndex is used.
			if (PenShowMode == PenShowMode.AllPens
				? ReadNearestPointForAllPen(lightPenDrawingTime.Ticks, out nearestPoint)
				: ReadNearestPointForSinglePen(lightPenDrawingTime.Ticks, ShownPenIndex, out nearestPoint))
			{
				SetNearestToLightPenPoint(nearestPoint);
			}
			else
			{
				UnsetNearestToLightPenPoint();
			}

			// Each pen's properties object then reads its own nearest point for the new position.
			foreach (TrendPenProperties pen in m_penPropertiesList)
				pen.ReadNearestToLightPenPoint(m_lightPenDrawingTime);
		}

		/// <summary>
		/// Used for clicks and for ShownPenIndex changes. Out-of-window times are ignored; for
		/// example, with DrawingTime 12:00:00 and a 120 s window, only 11:58:00 to 12:00:00 is
		/// accepted.
		/// </summary>
		private void ChangeLightPenPosition(long lightPenDrawingTime)
		{
			long totalSeconds = m_style.TimeWindowWidth.Ticks;
			if (lightPenDrawingTime < (m_style.DrawingTime.Ticks - totalSeconds) || 
				lightPenDrawingTime > m_style.DrawingTime.Ticks)
				return;
			
			m_lightPenDrawingTime = new DateTime(lightPenDrawingTime, DateTimeKind.Utc);

			m_trendChart.LightPenDrawingTime = lightPenDrawingTime;
			// Updates the saved position through the property setter; since the value equals the
			// new m_lightPenDrawingTime, the setter does not call back here.
			LightPenDrawingTime = m_lightPenDrawingTime;
			AttributeValue nearestPoint;
			if (PenShowMode == PenShowMode.AllPens
				? ReadNearestPointForAllPen(lightPenDrawingTime, out nearestPoint)
				: ReadNearestPointForSinglePen(lightPenDrawingTime, ShownPenIndex, out nearestPoint))
			{
				SetNearestToLightPenPoint(nearestPoint);
			}
			else
			{
				UnsetNearestToLightPenPoint();
			}

			foreach (TrendPenProperties pen in m_penPropertiesList)
				pen.ReadNearestToLightPenPoint(m_lightPenDrawingTime);
		}
		#region PenStyle change handlers
		/// <summary>
		/// Passes the shared style to every pen after TimeOffset or ReferencePointCount changes.
		/// </summary>
		private void OnPenCommonStyleChanged()
		{
			foreach (var tmp in m_pens)
			{
				tmp.CommonStyleChanged(m_style);
			}
		}
		#endregion PenStyle change handlers

		#region PrimitiveChanged/PropertyChanging/PropertyChanged propagation
		/// <summary>
		/// Any change inside a child wrapper is reported as a change of the trend itself.
		/// </summary>
		private void OnEmbeddedPrimitiveChanged(object sender, EventArgs e)
		{
			OnPrimitiveChanged();
		}

		/// <summary>
		/// Property changes inside wrapper children are relayed under the Trend property that
		/// exposes them, so views refresh LimitStyles, PointStyle or Pens.
		/// </summary>
		private void OnLimitStylePropertyChanging(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanging("LimitStyles");
		}

		private void OnLimitStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("LimitStyles");
		}

		private void OnPointStylePropertyChanging(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanging("PointStyle");
		}

		private void OnPointStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("PointStyle");
		}

		private void OnPenPropertyChanging(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanging("Pens");
		}

		private void OnPenPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("Pens");
		}
		#endregion PrimitiveChanged/PropertyChanging/PropertyChanged propagation

		/// <summary>
		/// Opens the pen editor only in design mode; the id, point and tag arguments are not used.
		/// </summary>
		public void EditPens(Guid id, PointF localPoint, object tag)
		{
			if (!DesignMode)
				return;
			EditPensHelper.EditTrendPens(this);
		}
		#region TrendPenCollection
		/// <summary>
		/// Pen list that reports additions and removals to its owning Trend so the chart plots and
		/// properties children stay aligned by index. Insert and the indexer setter throw
		/// NotSupportedException, so pens can only be appended or removed, which keeps those
		/// indexes aligned.
		/// </summary>
		public class TrendPenCollection : IList<TrendPenInfo>
		{
			private readonly Trend m_owner;

			private List<TrendPenInfo> m_innerPenList;

			public TrendPenCollection(Trend owner)
			{
				m_owner = owner;
				m_innerPenList = new List<TrendPenInfo>();
			}

			public Trend Owner
			{
				get { return m_owner; }
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return m_innerPenList.GetEnumerator();
			}

			public IEnumerator<TrendPenInfo> GetEnumerator()
			{
				return m_innerPenList.GetEnumerator();
			}

			#region ICollection<TrendPenInfo> Members

			public int Count
			{
				get { return m_innerPenList.Count; }
			}

			public bool IsReadOnly
			{
				get { return false; }
			}

			/// <summary>
			/// The pen is stored before the owner attaches it, because attaching relies on the pen
			/// already being at the end of the list.
			/// </summary>
			public void Add(TrendPenInfo item)
			{
				m_innerPenList.Add(item);
				OnPenAdded(item);
			}

			/// <summary>
			/// Detaches from the last pen to the first so that each removal at the highest index
			/// leaves the lower plot and properties indexes unchanged; the inner list is emptied
			/// afterwards.
			/// </summary>
			public void Clear()
			{
				for (int i = m_innerPenList.Count - 1; i >= 0; --i)
				{
					OnPenRemoving(m_innerPenList[i]);
				}

				m_innerPenList.Clear();
			}

			public bool Contains(TrendPenInfo pen)
			{
				return m_innerPenList.Contains(pen);
			}

			public void CopyTo(TrendPenInfo[] array, int arrayIndex)
			{
				m_innerPenList.CopyTo(array, arrayIndex);
			}

			/// <summary>
			/// Only a pen that is actually in the list is detached; the return value still comes
			/// from List.Remove.
			/// </summary>
			public bool Remove(TrendPenInfo pen)
			{
				if(m_innerPenList.Contains(pen))
					OnPenRemoving(pen);
				return m_innerPenList.Remove(pen);
			}

			#endregion

			#region IList<TrendPenInfo> Members

			public int IndexOf(TrendPenInfo pen)
			{
				return m_innerPenList.IndexOf(pen);
			}

			public void Insert(int index, TrendPenInfo item)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Detaches only for a valid index; an invalid index reaches List.RemoveAt, which
			/// throws ArgumentOutOfRangeException.
			/// </summary>
			public void RemoveAt(int index)
			{
				if (0 <= index && m_innerPenList.Count > index)
					OnPenRemoving(m_innerPenList[index]);

				m_innerPenList.RemoveAt(index);
			}

			public TrendPenInfo this[int index]
			{
				get
				{
					return m_innerPenList[index];
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			#endregion

			#region Event handlers
			private void OnPenAdded(TrendPenInfo pen)
			{
				m_owner.AttachPen(pen);
			}

			private void OnPenRemoving(TrendPenInfo pen)
			{
				m_owner.DetachPen(pen);
			}
			#endregion Event handlers
		}
		#endregion TrendPenCollection
	}
}
