/*
 * Plain serializable records that describe a trend chart: fonts, single points, pen settings, a
 * pen's points over a time range, and trend-wide appearance. They hold values only, through public
 * fields or auto-properties, with no logic; DataPointProviderHelper fills DataPointInfo from a
 * PenInfo.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Ralvatix.ObjectModel.HistoricalService.Primitives.CommonTrend;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.TrendDataSource;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart
{
	/// <summary>
	/// A font described by name, size and style as plain values.
	/// </summary>
	[Serializable]
	public class FontInfo
	{
		public string Name;
		public float Size;
		public FontStyle Style;
	}

	[Serializable]
	public class DataPointInfo
	{
		public double XValue;

		/// <summary>
		/// Starts as a one-element array; the helper replaces it with its own one-element array.
		/// </summary>
		public double[] YValues = new double[1];
		public string LabelFormat;
		public string Label;
		public FontInfo Font;
		public Color FontColor;
		/// <summary>
		/// Holds the integer value of a Dundas MarkerStyle as set by the helper, or 0.
		/// </summary>
		public int MarkerStyle;
		public int MarkerSize;
		public Color MarkerColor;
		public string ToolTip;
		public string AxisLabel;
		public Color Color;
	}

	[Serializable]
	public class PenInfo
	{
		public Guid Id;
		public string Name;
		public bool Visible;
		public bool CompleteChart;
		/// <summary>
		/// Multiplier applied to each sample before it is plotted and labeled.
		/// </summary>
		public double Coefficient;
		public Color LineColor;
		public int LineWidth;
		public DashStyle DashStyle;
		public Color FillingColor;
		public bool ShowFilling;
		/// <summary>
		/// With PointStyleShowValue set, each point gets a text label in PointStyleFontLabel; with
		/// PointStyleShowDotes set, it gets a diamond marker of size PointStyleRadius, colored by
		/// sample quality.
		/// </summary>
		public bool PointStyleShowValue;
		public bool PointStyleShowDotes;
		public FontInfo PointStyleFontLabel;
		public Color PointStyleFontLabelColor;
		public int PointStyleRadius;
		public Color PointStyleBadQualityColor;
		public Color PointStyleGoodQualityColor;
		public Color PointStyleUncertainQualityColor;
		public int PenStyle;
		public int LimitMode;
		public int DrawingTimeDrawingStartMode;
		public DateTime DrawingTimeStartTime;
		public bool VisibleLimits;
		public double HiLimitValue;
		public double LoLimitValue;
		public string PenBindBindingHintPath;

		public int VisibleNameMode;
		public string VisibleNameValue;

		public int UseUnitMode;
		public string UnitValue;
	}

	/// <summary>
	/// Bundles one pen's settings with its points, its time window and its Max and Min values.
	/// </summary>
	[Serializable]
	public class PenDataRangeInfo
	{
		public PenInfo PenInfo
		{
			get;
			set;
		}

		public DataPointInfo[] DataPointInfos
		{
			get;
			set;
		}

		public DateTime StartTime
		{
			get;
			set;
		}

		public DateTime EndTime
		{
			get;
			set;
		}

		public double Max
		{
			get;
			set;
		}

		public double Min
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Chart-wide settings: colors, grid, axes, light pen, scrollbar, legend dock and title.
	/// </summary>
	[Serializable()]
	public class TrendInfo
	{
		public Guid Id;
		public string Name;
		public int PeriodRefresh;
		public Color BackColor;
		public Color GridColor;
		public Color GridLineColor;
		public Color AxisTimeLabelsColor;
		public Color AxisValueLabelsColor;
		public Color GridFillingColor;
		public Color LightPenColor;
		public Color LightPenZoomColor;
		public int GridBorderWidth;
		public int GridLineWidth;
		public int LightPenWidth;
		public int AxisTimeLinesCount;
		public int AxisTimeLabelsCount;
		public FontInfo AxisTimeLabelsFont;
		public FontInfo AxisValueLabelsFont;
		public DashStyle GridLineStyle;
		public DashStyle LightPenLineStyle;
		public int AxisTimeOrientation;
		public int AxisValueOrientation;
		public string AxisTimeFormatOne;
		public string AxisTimeFormatTwo;
		/// <summary>
		/// Unlike its neighbors, this member is an auto-property rather than a field.
		/// </summary>
		public string AxisValueFormat
		{
			get;
			set;
		}
		public bool LightPenEnable;
		public bool LightPenZoom;
		public int LightPenStyle;
		public int AxisValueLinesCount;
		public int AxisValueLabelsCount;
		public int LimitMode;
		public double HiLimitValue;
		public double LoLimitValue;
		public bool AxisTimeAlignment;
		public int AxisTimeIntervalsPerShift;
		public int AxisTimeIntervalType;
		public int AxisTimeIntervalValue;
		public int AxisTimeOffset;
		public int ScrollbarSize;
		public Color ScrollbarBackColor;
		public Color ScrollbarButtonsColor;
		public Color ScrollbarLineColor;
		public bool ScrollbarShowResetButton;
		public bool ScrollbarShowSmallScrollButton;
		public bool ScrollbarPositionInside;
		public PenLegendDockStyle PenLegendDock;
		public int TrendTitleMode;
		public FontInfo TrendTitleFont;
		public Color TrendTitleColor;
		public string TrendTitleValue;
	}
}
