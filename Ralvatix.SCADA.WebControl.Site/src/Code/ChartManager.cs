/*
 * Drives a Dundas web chart with two stacked areas: a trend area of pen value lines and an alarm
 * area with one row per alarm pen, both fed by an ITrendManager. UpdateChart is the central path.
 * It lays out both areas, refreshes the trend data provider and rebuilds the trend series, scales
 * trend axes and sub-axes in UpdateChartRulers, then rebuilds the alarm series and places them on
 * rows and time sub-axes in AlarmUpdate. Navigation, title, synchronize and colour methods change
 * the shared current time point or settings and then call UpdateChart, while paint handlers draw
 * the title and limit lines. The series lists, axis entries and default series are rebuilt on each
 * update and read by later steps of the same pass, so the step order matters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using Dundas.Charting.WebControl;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	/// <summary>
	/// Holds event subscriptions on the chart from construction until Dispose; Dispose only removes
	/// those handlers and does not dispose the chart or the services passed in.
	/// </summary>
	public sealed class ChartManager : IDisposable
	{
		#region Constructors

		/// <summary>
		/// The chart must already contain chart areas named "TrendArea" and "AlarmArea". The alarm
		/// area is aligned to the trend area with every alignment type. The current time point
		/// starts at the UTC time of construction. The title is created before ShowTitle is hooked,
		/// so the first paint already finds it.
		/// </summary>
		public ChartManager(Chart chart, ITrendManager trendManager, IPenInfoUpdate penInfoUpdate)
		{
			m_chart = chart;
			m_trendManager = trendManager;
			m_updateService = penInfoUpdate;
			m_currentTimePoint = DateTime.UtcNow;
			m_trendChartArea = chart.ChartAreas["TrendArea"];
			m_alarmChartArea = chart.ChartAreas["AlarmArea"];
			m_alarmChartArea.AlignWithChartArea = m_trendChartArea.Name;
			m_alarmChartArea.AlignType = AreaAlignType.All;
			// ShowLimits runs after each paint and draws limit lines over the finished chart;
			// Dispose removes this handler and the other two added here.
			m_chart.PostPaint += ShowLimits;
			m_chart.AxisViewChanged += Chart_AxisViewChanged;

			InitializeChartTitle();
			m_chart.PostPaint += ShowTitle;
		}

		#endregion Constructors

		#region Private Methods

		/// <summary>
		/// Runs after every paint. Only the Attribute title mode is refreshed here, so a changed
		/// TrendTitleValue shows on the next paint. Constant and None titles are set by
		/// UpdateChartTitle and InitializeChartTitle. Nothing happens when the chart has no title
		/// or the trend manager has no TrendInfo.
		/// </summary>
		private void ShowTitle(object sender, ChartPaintEventArgs e)
		{
			if (m_chart.Titles.Count > 0)
			{
				Title title = m_chart.Titles[0];
				TrendInfo trendInfo = m_trendManager.TrendInfo;
				if (trendInfo != null)
				{
					if (trendInfo.TrendTitleMode == (int)TrendTitleMode.Attribute)
					{
						title.Text = trendInfo.TrendTitleValue;
					} 
				}
			}
		}

		/// <summary>
		/// Reapplies the text, font and colour of the first chart title from TrendInfo. None
		/// empties the text, and Constant and Attribute both take TrendTitleValue. Font and colour
		/// are applied in every mode. UpdateChart then recomputes the title offset and area
		/// positions for the new font size. With no title or a null TrendInfo, only the chart
		/// update runs.
		/// </summary>
		public void UpdateChartTitle()
		{
			if (m_chart.Titles.Count > 0)
			{
				Title title = m_chart.Titles[0];
				TrendInfo trendInfo = m_trendManager.TrendInfo;
				if (trendInfo != null)
				{
					switch ((TrendTitleMode)trendInfo.TrendTitleMode)
					{
						case TrendTitleMode.None:
							title.Text = string.Empty;
							break;
						case TrendTitleMode.Constant:
							title.Text = trendInfo.TrendTitleValue;
							break;
						case TrendTitleMode.Attribute:
							title.Text = trendInfo.TrendTitleValue;
							break;
					}
					title.Font = FontHelper.CreateFont(trendInfo.TrendTitleFont.Name, trendInfo.TrendTitleFont.Size, trendInfo.TrendTitleFont.Style);
					title.Color = trendInfo.TrendTitleColor;
				}
			}
			UpdateChart();
		}

		/// <summary>
		/// Adds the single title the chart uses, named "TitleWeb" and docked at the top, only when
		/// the chart has no title yet, so an existing title is kept. In None mode the text stays
		/// empty and no font or colour is set. TrendInfo is read here directly, so the trend
		/// manager must provide it at construction.
		/// </summary>
		private void InitializeChartTitle()
		{
			if (m_chart.Titles.Count == 0)
			{
				var title = new Title();
				title.Docking = Docking.Top;
				title.Alignment = ContentAlignment.TopCenter;
				title.Name = "TitleWeb";

				TrendInfo trendInfo = m_trendManager.TrendInfo;
				switch ((TrendTitleMode)trendInfo.TrendTitleMode)
				{
                    case TrendTitleMode.Constant:
						title.Text = trendInfo.TrendTitleValue;
						break;
					case TrendTitleMode.Attribute:
						title.Text = trendInfo.TrendTitleValue;
						break;
				}
				if ((TrendTitleMode)trendInfo.TrendTitleMode != TrendTitleMode.None)
				{
					title.Font = FontHelper.CreateFont(trendInfo.TrendTitleFont.Name, trendInfo.TrendTitleFont.Size, trendInfo.TrendTitleFont.Style);
					title.Color = trendInfo.TrendTitleColor;
				}
				m_chart.Titles.Add(title);
			}
		}

		#endregion Private Methods

		#region Fields

		/// <summary>
		/// Title offset that CalcTitleOffset uses for title fonts up to size 20.
		/// </summary>
		private const int ChartTitleOffset = 10;

		#endregion

		#region Methods

		/// <summary>
		/// Detaches exactly the three chart handlers attached in the constructor.
		/// </summary>
		public void Dispose()
		{
			m_chart.PostPaint -= ShowLimits;
			m_chart.AxisViewChanged -= Chart_AxisViewChanged;
			m_chart.PostPaint -= ShowTitle;
		}

		/// <summary>
		/// Returns nameBase if unused. Otherwise it returns nameBase followed by the smallest
		/// positive number that gives an unused name, with the number formatted in the invariant
		/// culture and names compared by ordinal equality. Example: names {"SubAxisX", "SubAxisX1"}
		/// with base "SubAxisX" try "SubAxisX", then "SubAxisX1", then return "SubAxisX2". The loop
		/// ends because names is finite.
		/// </summary>
		private static string CreateUniqueName(IList<string> names, string nameBase)
		{
			var number = 0;
			while (true)
			{
				var equalsName = false;
				string checkingName;
				if (number == 0)
				{
					checkingName = nameBase;
				}
				else
				{
					checkingName = nameBase + number.ToString(CultureInfo.InvariantCulture);
				}
				for (var i = 0; i < names.Count; i++)
				{
					if (checkingName.Equals(names[i]))
					{
						equalsName = true;
						break;
					}
				}
				if (!equalsName)
				{
					return checkingName;
				}
				number++;
			}
		}

		/// <summary>
		/// Call after construction and before the first update. It prepares the alarm area, then
		/// applies every TrendInfo-driven area setting by invoking the property-change handler
		/// directly with null arguments.
		/// </summary>
		public void Initialize()
		{
			ChartAreaHelper.ChartAreaInitialize(m_alarmChartArea);
			Trend_PropertyChanged(null, null);
		}

		/// <summary>
		/// Sends light pen readouts for an axis position to the update service, alarm series first
		/// and trend series second. Each series converts the position to a time on its own area and
		/// axis, since sub-axes can span other time ranges. The trend manager then resolves the pen
		/// text and the time it actually used, and both are sent by pen id.
		/// </summary>
		public void UpdateLightPenValues(double position)
		{
            // Double.Equals treats NaN as equal to NaN, unlike ==, so this test does catch a NaN
            // position.
            if (position.Equals(Double.NaN) || !TrendInfo.LightPenEnable || m_updateService == null)
			{
				return;
			}
			foreach (SeriesInfo series in m_alarmSeries)
			{
				DateTime time = ChartAreaHelper.GetTimeFromAxis(m_alarmChartArea, series.Series, position);
				Guid id = series.PenDataRangeInfo.PenInfo.Id;
				DateTime completedTime;
				string penInfo;
				m_trendManager.UpdateAlarmPenInfo(time, id, out completedTime, out penInfo);
				m_updateService.UpdatePenInfo(id, completedTime, penInfo);
			}
			foreach (SeriesInfo series in m_trendSeries)
			{
				DateTime time = ChartAreaHelper.GetTimeFromAxis(m_trendChartArea, series.Series, position);
				Guid id = series.PenDataRangeInfo.PenInfo.Id;
				DateTime completedTime;
				string penInfo;
				m_trendManager.UpdateTrendPenInfo(time, id, out completedTime, out penInfo);
				m_updateService.UpdatePenInfo(id, completedTime, penInfo);
			}
		}

		/// <summary>
		/// A zoom or scroll of an axis view reruns the alarm layout and the trend rulers on the
		/// existing series without fetching new data.
		/// </summary>
		private void Chart_AxisViewChanged(object sender, ViewEventArgs e)
		{
			AlarmUpdate();
			UpdateChartRulers();
		}

		/// <summary>
		/// Applies TrendInfo to both areas: properties, grid lines and borders to each area,
		/// alarm-specific settings, then light pen style, zoom and axis link on the trend area. The
		/// sender and arguments are not read, which lets Initialize pass null. A disabled light pen
		/// also clears the readouts already sent to the update service.
		/// </summary>
		private void Trend_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (!TrendInfo.LightPenEnable)
			{
				m_updateService.ClearPenInfo();
				ChartAreaHelper.DisableLightPen(m_trendChartArea);
			}

			ChartAreaHelper.UpdateChartProperties(m_alarmChartArea, TrendInfo);
			ChartAreaHelper.UpdateChartProperties(m_trendChartArea, TrendInfo);
			ChartAreaHelper.UpdateGridLines(m_alarmChartArea, TrendInfo);
			ChartAreaHelper.UpdateGridLines(m_trendChartArea, TrendInfo);
			ChartAreaHelper.UpdateBorder(m_alarmChartArea, TrendInfo);
			ChartAreaHelper.UpdateBorder(m_trendChartArea, TrendInfo);
			ChartAreaHelper.ChartAreaUpdate(m_alarmChartArea, TrendInfo);

			ChartAreaHelper.SetXLightPenStyle(m_trendChartArea);
			ChartAreaHelper.SetZoomLightPenProps(m_trendChartArea, TrendInfo);
			ChartAreaHelper.LinkLightPenToAxis(m_trendChartArea);
		}

		/// <summary>
		/// Rebuilds m_alarmSeries from the alarm data provider at the given time. Each visible
		/// alarm pen reuses or creates a chart series keyed by its id in the alarm area and set to
		/// a line type. The series is trimmed through RemoveOldDataPoints with the new start time
		/// and point count, then slot i is filled from data point info i. Hidden pens get no entry,
		/// so later alarm steps never see them.
		/// </summary>
		private void UpdateSeriesAlarm(DateTime point)
		{
			m_alarmSeries.Clear();
			m_trendManager.UpdateAlarmDataProvider(point);
			foreach (PenInfo penInfo in m_trendManager.GetAlarmDataProviderPens())
			{
				if (penInfo.Visible)
				{
					Series series = SeriesHelper.GetChartSeries(m_chart.Series, penInfo.Id.ToString(), m_alarmChartArea.Name);
					DateTime startTime;
					PenDataRangeInfo penDataRangeInfo = m_trendManager.GetAlarmDataProviderData(penInfo, out startTime);
					m_alarmSeries.Add(new SeriesInfo { Series = series, PenDataRangeInfo = penDataRangeInfo });
					series.Name = penInfo.Id.ToString();
					series.Type = SeriesChartType.Line;
					var dataPointsCount = penDataRangeInfo.DataPointInfos.Length;
					SeriesHelper.RemoveOldDataPoints(series, startTime.ToOADate(), dataPointsCount);
					for (var i = 0; i < dataPointsCount; i++)
					{
						DataPointLoaderHelper.FillDataPoint(SeriesHelper.GetSeriesDataPoint(series, i), penDataRangeInfo.DataPointInfos[i]);
					}
				}
			}
		}

		/// <summary>
		/// Lays out the alarm area in a fixed order. It builds axis entries from the trend sub-axes
		/// and alarm pens, drops empty entries, places the remaining pens, keeps the main entry
		/// filled, rebuilds the X sub-axes, sets the ranges and then assigns rows. m_YPosition is
		/// reset here because UpdateYPosition advances it one row per placed pen. Both X axes end
		/// disabled after ranges and series assignments are set.
		/// </summary>
		private void AlarmUpdate()
		{
			m_alarmChartArea.BorderStyle = ChartDashStyle.Solid;
			ChartAreaHelper.UpdateTimeAxisEnable(m_alarmChartArea, TrendInfo, false);
			ChartAreaHelper.UpdateValueAxisEnable(m_alarmChartArea, TrendInfo, false);
			m_YPosition = 0;
			m_alarmChartArea.ReCalc();

			UpdatePensInfo();
			ClearEmptyAxis();
			AddOtherPens();

			SetMainAxis();
			m_alarmChartArea.AxisX.SubAxes.Clear();
			m_alarmChartArea.AxisX2.SubAxes.Clear();

			UpdateSettingsForMainAxis();
			UpdateSettingsForSecondaryAxes();
			UpdateYPosition();
			m_alarmChartArea.AxisX.Enabled = AxisEnabled.False;
			m_alarmChartArea.AxisX2.Enabled = AxisEnabled.False;
		}

		/// <summary>
		/// Keeps entry 0, the main axis, filled when possible. If it has no pens but other entries
		/// exist, the last entry's pens move to entry 0 and that entry is removed. Example: [main:
		/// none, A: p1, B: p2 p3] becomes [main: p2 p3, A: p1].
		/// </summary>
		private void SetMainAxis()
		{
			if (m_axisInfos[0].Pens.Count == 0 && m_axisInfos.Count > 1)
			{
				foreach (PenInfo pens in m_axisInfos[m_axisInfos.Count - 1].Pens)
				{
					m_axisInfos[0].Pens.Add(pens);
				}
				m_axisInfos.Remove(m_axisInfos[m_axisInfos.Count - 1]);
			}
		}

		/// <summary>
		/// Creates one alarm-area X sub-axis for each entry after index 0 and moves the series of
		/// that entry's pens onto it. The range comes from the start and end times of the first
		/// matched series. Series take the secondary X type when X2 is enabled and the primary type
		/// when X is enabled; with both enabled, primary wins because it is set last.
		/// </summary>
		private void UpdateSettingsForSecondaryAxes()
		{
			for (var i = 1; i < m_axisInfos.Count; i++)
			{
				AxisInfo axisInfo = m_axisInfos[i];
				SubAxis subAxis = ChartAreaHelper.AddSubAxis(m_alarmChartArea, axisInfo.Name);
				var seriesForAxisInfo = new List<SeriesInfo>();
				foreach (PenInfo penInfo in axisInfo.Pens)
				{
					foreach (SeriesInfo seriesInfo in m_alarmSeries)
					{
						// Each pen matches at most one alarm series, since the break stops at the
						// first series with the same id.
						if (seriesInfo.PenDataRangeInfo.PenInfo.Id.Equals(penInfo.Id))
						{
							seriesForAxisInfo.Add(seriesInfo);
							break;
						}
					}
				}
				// Skipping here leaves only this axis unprocessed; later axes are still handled.
				if (seriesForAxisInfo.Count <= 0)
				{
					continue;
				}
				subAxis.Minimum = seriesForAxisInfo[0].PenDataRangeInfo.StartTime.ToOADate();
				subAxis.Maximum = seriesForAxisInfo[0].PenDataRangeInfo.EndTime.ToOADate();
				subAxis.LineStyle = ChartDashStyle.Solid;
				subAxis.LineWidth = TrendInfo.GridLineWidth;
				subAxis.LabelStyle.Font = FontHelper.CreateFont(TrendInfo.AxisTimeLabelsFont.Name, TrendInfo.AxisTimeLabelsFont.Size, TrendInfo.AxisTimeLabelsFont.Style);
				subAxis.LabelStyle.FontColor = TrendInfo.AxisTimeLabelsColor;
				subAxis.TitleColor = axisInfo.Color;
				subAxis.Enabled = AxisEnabled.True;

				foreach (SeriesInfo seriesInfo in seriesForAxisInfo)
				{
					seriesInfo.Series.XSubAxisName = subAxis.Name;
				}
				if (m_alarmChartArea.AxisX2.Enabled == AxisEnabled.True)
				{
					foreach (SeriesInfo seriesInfo in seriesForAxisInfo)
					{
						seriesInfo.Series.XAxisType = AxisType.Secondary;
					}
				}
				if (m_alarmChartArea.AxisX.Enabled == AxisEnabled.True)
				{
					foreach (SeriesInfo seriesInfo in seriesForAxisInfo)
					{
						seriesInfo.Series.XAxisType = AxisType.Primary;
					}
				}
				ChartAreaHelper.UpdateAlarmCustomLabels(subAxis, TrendInfo);
			}
		}

		/// <summary>
		/// Sets both alarm X axes to the start and end of the first series matched to entry 0 and
		/// hides their major tick marks. Matched series are put on the secondary or primary X type,
		/// as in the sub-axis step, and primary again wins when both axes are enabled. With no
		/// matched series, the axes keep their previous range.
		/// </summary>
		private void UpdateSettingsForMainAxis()
		{
			var seriesForAxisInfo = new List<SeriesInfo>();
			foreach (PenInfo penInfo in m_axisInfos[0].Pens)
			{
				foreach (SeriesInfo seriesInfo in m_alarmSeries)
				{
					if (seriesInfo.PenDataRangeInfo.PenInfo.Id.Equals(penInfo.Id))
					{
						seriesForAxisInfo.Add(seriesInfo);
						break;
					}
				}
			}
			if (seriesForAxisInfo.Count > 0)
			{
				m_alarmChartArea.AxisX.Minimum = seriesForAxisInfo[0].PenDataRangeInfo.StartTime.ToOADate();
				m_alarmChartArea.AxisX.Maximum = seriesForAxisInfo[0].PenDataRangeInfo.EndTime.ToOADate();
				m_alarmChartArea.AxisX2.Minimum = m_alarmChartArea.AxisX.Minimum;
				m_alarmChartArea.AxisX2.Maximum = m_alarmChartArea.AxisX.Maximum;
				m_alarmChartArea.AxisX.MajorTickMark.Disabled = true;
				m_alarmChartArea.AxisX2.MajorTickMark.Disabled = true;
				ChartAreaHelper.SetLabelsStyle(m_alarmChartArea.AxisX, TrendInfo);
				ChartAreaHelper.SetLabelsStyle(m_alarmChartArea.AxisX2, TrendInfo);

				if (m_alarmChartArea.AxisX2.Enabled == AxisEnabled.True)
				{
					ChartAreaHelper.UpdateAlarmCustomLabels(m_alarmChartArea.AxisX2, TrendInfo);
					foreach (SeriesInfo seriesInfo in seriesForAxisInfo)
					{
						seriesInfo.Series.XAxisType = AxisType.Secondary;
					}
				}

				if (m_alarmChartArea.AxisX.Enabled == AxisEnabled.True)
				{
					ChartAreaHelper.UpdateAlarmCustomLabels(m_alarmChartArea.AxisX, TrendInfo);
					foreach (SeriesInfo seriesInfo in seriesForAxisInfo)
					{
						seriesInfo.Series.XAxisType = AxisType.Primary;
					}
				}
			}
		}

		/// <summary>
		/// Gives each alarm series whose pen sits in an axis entry one band of height 1 on the
		/// value axis. All its points get y = row + 0.5, so the line runs through the middle of the
		/// band, and a custom label spanning [row, row + 1] is added to both Y and Y2. Example:
		/// three placed pens use rows 0, 1 and 2, with points at 0.5, 1.5 and 2.5 on an axis from 0
		/// to 3.
		/// </summary>
		private void UpdateYPosition()
		{
			m_alarmChartArea.ReCalc();
			int numberSeriesAlarm = m_alarmSeries.Count;
			UpdateCustomLabelsYAxis(m_alarmChartArea.AxisY, numberSeriesAlarm);
			UpdateCustomLabelsYAxis(m_alarmChartArea.AxisY2, numberSeriesAlarm);

			foreach (SeriesInfo seriesInfo in m_alarmSeries)
			{
				PenInfo penAlarm = seriesInfo.PenDataRangeInfo.PenInfo;
				AxisInfo axisInfo = m_axisInfos.Find(
					(info) => info.Pens.Exists(
						(penAlarm1) => penAlarm.Id.Equals(penAlarm1.Id)));
				if (axisInfo != null)
				{
					foreach (DataPoint point in seriesInfo.Series.Points)
					{
						point.SetValueY(0, m_YPosition + 0.5f);
					}

					string penCustomName;
					if (!string.IsNullOrEmpty(penAlarm.VisibleNameValue))
					{
						penCustomName = penAlarm.VisibleNameValue;
					}
					else
					{
						penCustomName = penAlarm.Name;
					}
					if (!string.IsNullOrEmpty(penAlarm.UnitValue))
					{
						penCustomName = penCustomName + ", " + penAlarm.UnitValue;
					}

					// Y and Y2 labels were cleared together and are added in the same order, so
					// the index returned for Y also addresses the matching Y2 label.
					int index = m_alarmChartArea.AxisY.CustomLabels.Add(
						m_YPosition, m_YPosition + 1, penCustomName);
					m_alarmChartArea.AxisY2.CustomLabels.Add(m_YPosition, m_YPosition + 1, penCustomName);

					CustomLabel labelAxisY = m_alarmChartArea.AxisY.CustomLabels[index];
					CustomLabel labelAxisY2 = m_alarmChartArea.AxisY2.CustomLabels[index];

					// A label takes the line colour of the trend series bound to the same source
					// path, so an alarm row matches its trend line. Alarm pens without such a
					// trend series are shown in dim grey.
					SeriesInfo seriesInfoTrend = m_trendSeries
						.Find((trendSeriesInfo) =>
							trendSeriesInfo.PenDataRangeInfo.PenInfo.PenBindBindingHintPath
							== penAlarm.PenBindBindingHintPath);
					if (seriesInfoTrend != null) // один пен на графике
					{
						labelAxisY.TextColor = seriesInfoTrend.PenDataRangeInfo.PenInfo.LineColor;
						labelAxisY2.TextColor = seriesInfoTrend.PenDataRangeInfo.PenInfo.LineColor;
					}
					else
					{
						labelAxisY.TextColor = Color.DimGray;
						labelAxisY2.TextColor = Color.DimGray;
					}
					m_YPosition++;
				}
			}
		}

		/// <summary>
		/// Prepares an alarm-area value axis with one band per alarm series. The range is 0 to
		/// count, or 0 to 0.1 when count is zero. Labels and grid lines are spaced by the visible
		/// range divided by the series count; for example, a view from 0 to 4 with 4 series gives
		/// interval 1. A zero or infinite interval, as from dividing by zero series, becomes NaN.
		/// </summary>
		private void UpdateCustomLabelsYAxis(Axis axis, int count)
		{
			axis.Minimum = 0;
			axis.Maximum = count != 0 ? count : 0.1;
			axis.CustomLabels.Clear();
			axis.LabelStyle.Font = 
				FontHelper.CreateFont(TrendInfo.AxisValueLabelsFont.Name,
										TrendInfo.AxisValueLabelsFont.Size,
										TrendInfo.AxisValueLabelsFont.Style);
			axis.LabelStyle.FontColor = axis.TitleColor;
			axis.LabelStyle.Format = TrendInfo.AxisValueFormat;

			double visibleMin = axis.View.GetViewMinimum();
			double visibleMax = axis.View.GetViewMaximum();
			double interval = (visibleMax - visibleMin) / m_alarmSeries.Count;
            if (interval == 0 || Double.IsInfinity(interval))
			{
				interval = Double.NaN;
			}
			axis.Interval = interval;
			axis.IntervalType = DateTimeIntervalType.Number;
			axis.MajorGrid.Interval = interval;
			axis.MajorGrid.IntervalType = DateTimeIntervalType.Number;
		}

		/// <summary>
		/// Places every visible alarm pen that no axis entry holds yet. Each one joins the entry
		/// FindAxis picks, or a new entry is created for it. Already placed pens are matched by id.
		/// The working list is a new list, so the trend manager's AlarmPens is not modified.
		/// </summary>
		private void AddOtherPens()
		{
			List<PenInfo> unallocatedPens = new List<PenInfo>(m_trendManager.AlarmPens)
				.FindAll((pi) => pi.Visible);
			foreach (AxisInfo axisInfo in m_axisInfos)
			{
				foreach (var pens in axisInfo.Pens)
				{
					Guid id = pens.Id;
					PenInfo pen = unallocatedPens.Find((p) => p.Id == id);
					if (pen != null)
					{
						unallocatedPens.Remove(pen);
					}
				}
			}
			foreach (var unallocatedPen in unallocatedPens)
			{
				AxisInfo existingAxisInfo = FindAxis(unallocatedPen);
				if (existingAxisInfo != null)
				{
					existingAxisInfo.Pens.Add(unallocatedPen);
				}
				else
				{
					AddNewAxisWithPen(unallocatedPen);
				}
			}
		}

		/// <summary>
		/// New entries are dim grey and take the first free name in the "SubAxisX" sequence among
		/// existing entry names. That name later becomes the alarm sub-axis name.
		/// </summary>
		private void AddNewAxisWithPen(PenInfo penAlarm)
		{
			var axisInfo = new AxisInfo();
			axisInfo.Pens.Add(penAlarm);
			axisInfo.Color = Color.DimGray;
			axisInfo.Name = GetUniqName();
			m_axisInfos.Add(axisInfo);
		}

		private string GetUniqName()
		{
			var names = new List<string>();
			m_axisInfos.ForEach((axisInfo) => names.Add(axisInfo.Name));
			return CreateUniqueName(names.ToArray(), "SubAxisX");
		}

		/// <summary>
		/// Automatic-start pens belong to the main entry at index 0. Any other pen joins the first
		/// later entry whose first pen has exactly the same drawing start time, or null is
		/// returned. Reading Pens[0] is valid because ClearEmptyAxis removes empty entries before
		/// this runs, and new entries start with one pen.
		/// </summary>
		private AxisInfo FindAxis(PenInfo penInfo)
		{
			if (penInfo.DrawingTimeDrawingStartMode == (int)DrawingStartTimeMode.Automatic)
			{
				return m_axisInfos[0];
			}
			for (var i = 1; i < m_axisInfos.Count; i++)
			{
				if (m_axisInfos[i].Pens[0].DrawingTimeStartTime == penInfo.DrawingTimeStartTime)
				{
					return m_axisInfos[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Drops entries after index 0 that received no alarm pens. Entry 0 is kept even when
		/// empty, so index 0 exists for the steps that follow. Removal happens after the scan so
		/// the loop indices stay valid.
		/// </summary>
		private void ClearEmptyAxis()
		{
			var unsedAxisInfo = new List<AxisInfo>();
			for (var i = 1; i < m_axisInfos.Count; i++)
			{
				if (m_axisInfos[i].Pens.Count == 0)
				{
					unsedAxisInfo.Add(m_axisInfos[i]);
				}
			}
			foreach (AxisInfo info in unsedAxisInfo)
			{
				m_axisInfos.Remove(info);
			}
		}

		/// <summary>
		/// Draws limit lines in the trend area only when exactly one trend pen is visible and that
		/// pen has limit display on. One line is drawn per limit type the trend manager reports.
		/// </summary>
		private void ShowLimits(object sender, ChartPaintEventArgs e)
		{
			PenInfo penInfo = GetVisibleSinglePen();
			if (penInfo == null)
			{
				return;
			}
			if (!penInfo.VisibleLimits)
			{
				return;
			}
			foreach (var limitType in m_trendManager.GetLimitTypes())
			{
				DrawLimit(e.ChartGraphics, penInfo, limitType);
			}
		}

		/// <summary>
		/// Draws one horizontal line for an assigned limit across the current visible X range of
		/// the trend area. The limit value and the two view edges are converted to relative
		/// positions on the trend area's axes, then to absolute points before drawing. Colour,
		/// width and dash style come from the trend manager for this pen and limit type. An
		/// unassigned limit draws nothing.
		/// </summary>
		private void DrawLimit(ChartGraphics chartGraphics, PenInfo pen, int limitType)
		{
			if (!m_trendManager.LimitIsAssigned(pen, limitType))
			{
				return;
			}
			double limitValue = m_trendManager.GetLimitValue(pen, limitType);
			float yPosition = (float)chartGraphics.GetPositionFromAxis(
				m_trendChartArea.Name, AxisName.Y, limitValue);
			float xMinimum = (float)chartGraphics.GetPositionFromAxis(
				m_trendChartArea.Name, AxisName.X, m_trendChartArea.AxisX.View.GetViewMinimum());
			float xMaximum = (float)chartGraphics.GetPositionFromAxis(
				m_trendChartArea.Name, AxisName.X, m_trendChartArea.AxisX.View.GetViewMaximum());
		    float limitWidth;
		    Color limitColor;
		    DashStyle limitDashStyle = m_trendManager.GetLimitLineStyle(pen, limitType, out limitColor, out limitWidth);
			var limitPen = new Pen(limitColor) 
			{ 
				DashStyle = limitDashStyle, 
				Width = limitWidth
			};
			var right = new PointF(xMaximum, yPosition);
			var left = new PointF(xMinimum, yPosition);
			right = chartGraphics.GetAbsolutePoint(right);
			left = chartGraphics.GetAbsolutePoint(left);
			chartGraphics.DrawLine(limitPen, right, left);
			limitPen.Dispose();
		}

		/// <summary>
		/// Returns a pen only when exactly one trend pen is visible and that pen shows limits; zero
		/// or several visible pens give null.
		/// </summary>
		private PenInfo GetVisibleSinglePen()
		{
			var visiblePens = new List<PenInfo>(m_trendManager.TrendPens).FindAll((pi) => pi.Visible);
			if (visiblePens.Count == 1)
			{
				if (visiblePens[0].VisibleLimits)
				{
					return visiblePens[0];
				}
				return null;
			}
			return null;
		}

		/// <summary>
		/// Scales the trend area after new series or a view change. GetSeriesForDefaultProperties
		/// picks the defining series. The first one becomes m_defaultTrendSeries and sets the
		/// primary time range, and the combined min and max of all defining series are rounded to
		/// give the value scale. Sub-axes are then rebuilt and styled, and axis line colours are
		/// set. With no defining series, only default axis colours are applied and
		/// m_defaultTrendSeries keeps its old value.
		/// </summary>
		private void UpdateChartRulers()
		{
			m_trendChartArea.BorderStyle = ChartDashStyle.Solid;
			if (TrendInfo.LightPenStyle == (int)LightPenStyle.Crosshair)
			{
				ChartAreaHelper.SetYLightPenStyle(m_trendChartArea);
			}


			var definingProperties = GetSeriesForDefaultProperties();
			if (definingProperties.Length == 0)
			{
				SetPrimaryAxisDefaultColor();
				return;
			}
			m_defaultTrendSeries = definingProperties[0];

			// Example: defining ranges [2, 40] and [-5, 30] give min -5 and max 40 before
			// rounding.
			double min = double.MaxValue;
			double max = double.MinValue;
			foreach (SeriesInfo trendSeriesInfo in definingProperties)
			{
                if (min > trendSeriesInfo.PenDataRangeInfo.Min)
				{
                    min = trendSeriesInfo.PenDataRangeInfo.Min;
				}
                if (max < trendSeriesInfo.PenDataRangeInfo.Max)
				{
                    max = trendSeriesInfo.PenDataRangeInfo.Max;
				}
			}

			double roundMin;
			double roundMax;
			CalculateRoundingMinMax(max,min,out roundMax,out roundMin);

			SetScalePrimaryAxis(m_defaultTrendSeries, roundMin, roundMax);
			SetScaleSubAxis();
			m_trendChartArea.ReCalc();

			ChartAreaHelper.UpdateCustomLabels(m_trendChartArea.AxisX, TrendInfo);
			ChartAreaHelper.UpdateCustomLabels(m_trendChartArea.AxisX2, TrendInfo);

			ChartAreaHelper.SetAxisYCommonProperties(m_trendChartArea.AxisY, TrendInfo);
			ChartAreaHelper.SetAxisYCommonProperties(m_trendChartArea.AxisY2, TrendInfo);
			BuildSubAxes();
			// Pie and Doughnut defining series are left out of this count. Exactly one other
			// defining series gives the default axis styling; any other count colours each axis by
			// the series drawn on it.
			if (GetUniqueDefaultTrendSeries(definingProperties).Count == 1)
			{
				SetPrimaryAxisDefaultColor();
			}
			else
			{
				SetPrimaryAxisColor();
			}
		}

		/// <summary>
		/// Keeps the defining series in their original order, dropping only Pie and Doughnut types.
		/// </summary>
		private static List<SeriesInfo> GetUniqueDefaultTrendSeries(SeriesInfo[] definingProperties)
		{
			var result = new List<SeriesInfo>();
			foreach (var definingProperty in definingProperties)
			{
				if (definingProperty.Series.Type != SeriesChartType.Pie && definingProperty.Series.Type != SeriesChartType.Doughnut)
				{
					result.Add(definingProperty);
				}
			}
			return result;
		}

		/// <summary>
		/// Passes the larger value first to RoundHelper.Round, so an inverted pair such as max 1
		/// and min 9 is rounded as max 9 and min 1.
		/// </summary>
		private static void CalculateRoundingMinMax(double max, double min, out double roundMax, out double roundMin)
		{
			if (max < min)
			{
				RoundHelper.Round(min, max, true, out roundMax, out roundMin);
			}
			else
			{
				RoundHelper.Round(max, min, true, out roundMax, out roundMin);
			}
		}

		/// <summary>
		/// Applies ChartAreaHelper.UpdateAxisBorder from TrendInfo to all four trend axes.
		/// </summary>
		private void SetPrimaryAxisDefaultColor()
		{
			ChartAreaHelper.UpdateAxisBorder(m_trendChartArea.AxisX, TrendInfo);
			ChartAreaHelper.UpdateAxisBorder(m_trendChartArea.AxisX2, TrendInfo);
			ChartAreaHelper.UpdateAxisBorder(m_trendChartArea.AxisY, TrendInfo);
			ChartAreaHelper.UpdateAxisBorder(m_trendChartArea.AxisY2, TrendInfo);
		}

		/// <summary>
		/// Colours each primary trend axis with the default series' line colour when exactly one
		/// distinct pen lies directly on it, and with the grid colour otherwise.
		/// </summary>
		private void SetPrimaryAxisColor()
		{
			if (GetSriesOnPrimaryAxis(m_trendChartArea.AxisX) == 1)
			{
				m_trendChartArea.AxisX.LineColor = m_defaultTrendSeries.PenDataRangeInfo.PenInfo.LineColor;
			}
			else
			{
				m_trendChartArea.AxisX.LineColor = TrendInfo.GridColor;
			}
			if (GetSriesOnPrimaryAxis(m_trendChartArea.AxisX2) == 1)
			{
				m_trendChartArea.AxisX2.LineColor = m_defaultTrendSeries.PenDataRangeInfo.PenInfo.LineColor;
			}
			else
			{
				m_trendChartArea.AxisX2.LineColor = TrendInfo.GridColor;
			}
			if (GetSriesOnPrimaryAxis(m_trendChartArea.AxisY) == 1)
			{
				m_trendChartArea.AxisY.LineColor = m_defaultTrendSeries.PenDataRangeInfo.PenInfo.LineColor;
			}
			else
			{
				m_trendChartArea.AxisY.LineColor = TrendInfo.GridColor;
			}
			if (GetSriesOnPrimaryAxis(m_trendChartArea.AxisY2) == 1)
			{
				m_trendChartArea.AxisY2.LineColor = m_defaultTrendSeries.PenDataRangeInfo.PenInfo.LineColor;
			}
			else
			{
				m_trendChartArea.AxisY2.LineColor = TrendInfo.GridColor;
			}
		}

		/// <summary>
		/// Counts distinct pen names by keeping the first series of each name, so a copy made for
		/// Pie or Doughnut pens counts once. A series counts when it uses the primary X type and
		/// has an empty sub-axis name. X and X2 check the X sub-axis name, and Y and Y2 check the Y
		/// sub-axis name.
		/// </summary>
		private int GetSriesOnPrimaryAxis(Axis axis)
		{
			var count = 0;
			IEnumerable<SeriesInfo> series = m_trendSeries.GroupBy(seriesInfo => seriesInfo.PenDataRangeInfo.PenInfo.Name).Select(group => group.First());
			foreach (var seriesInfo in series)
			{
				if (axis.Type == AxisName.X && seriesInfo.Series.XAxisType == AxisType.Primary && seriesInfo.Series.XSubAxisName == string.Empty)
				{
					count++;
				}
				else if (axis.Type == AxisName.X2 && seriesInfo.Series.XAxisType == AxisType.Primary && seriesInfo.Series.XSubAxisName == string.Empty)
				{
					count++;
				}
				else if (axis.Type == AxisName.Y && seriesInfo.Series.XAxisType == AxisType.Primary && seriesInfo.Series.YSubAxisName == string.Empty)
				{
					count++;
				}
				else if (axis.Type == AxisName.Y2 && seriesInfo.Series.XAxisType == AxisType.Primary && seriesInfo.Series.YSubAxisName == string.Empty)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Описывает данные о серии
		/// </summary>
		public class SeriesInfo
		{
			public Series Series { get; set; }
			public PenDataRangeInfo PenDataRangeInfo { get; set; }
		}

		private sealed class AxisInfo
		{
			/// <summary>
			/// One alarm-area X axis entry. Entry 0 is the main axis with an empty name; the others
			/// carry a sub-axis name, the colour for its title and the alarm pens drawn against it.
			/// </summary>
			public AxisInfo() { }
			public readonly List<PenInfo> Pens = new List<PenInfo>();
			public Color Color { get; set; }
			public string Name { get; set; }
		}

		/// <summary>
		/// Перераспределяет оси для выбранных перьев 
		/// Принцип действия: ось X или X2 может содержать данные от нескольких перьев? но только тех, которые 
		/// имеют одинаковое начальное время отображения для данной оси.
		/// Начальное время отображения указывается в настройках пера, это время устанавливает перья в одну линию отображения.
		/// Изменение перераспределения осей вызывает изменение границ оси.
		/// Сначала определяется начальное и конечное время шкалы.
		/// Отображение данных реализуется с сохранением начального и конечного времени шкалы. 
		/// </summary>
		private void SetScaleSubAxis()
		{
			// Sub-axes of all four trend axes are cleared first, so each update rebuilds them from
			// scratch, and GetNewAxisName reuses the lowest free names.
			m_trendChartArea.AxisX.SubAxes.Clear();
			m_trendChartArea.AxisX2.SubAxes.Clear();
			m_trendChartArea.AxisY.SubAxes.Clear();
			m_trendChartArea.AxisY2.SubAxes.Clear();

			//Перья с индивидуальными временами отображения и наличием лимитов на графике
			SeriesInfo[] trendSeriesInfos1 = GetWithoutDefaultSeries(GetSeriesWithDifferentStartTimesAndLimits());

			//Ищем минимум и максимум среди всех перьев
			double min = double.MaxValue;
			// Unlike the defining range in UpdateChartRulers, this min and max cover every trend
			// series. GetMinimum and GetMaximum fall back to them for the value range of each
			// sub-axis.
			double max = double.MinValue;
			foreach (SeriesInfo trendSeriesInfo in m_trendSeries)
			{
				if (min > trendSeriesInfo.PenDataRangeInfo.Min)
				{
					min = trendSeriesInfo.PenDataRangeInfo.Min;
				}
				if (max < trendSeriesInfo.PenDataRangeInfo.Max)
				{
					max = trendSeriesInfo.PenDataRangeInfo.Max;
				}
			}

			// X2 is handled before X, and Y2 before Y. When both sides are enabled, the series
			// ends on the primary axis type while its sub-axes exist on both sides.
			foreach (SeriesInfo trendSeriesInfo in trendSeriesInfos1)
			{
				if (m_trendChartArea.AxisX2.Enabled == AxisEnabled.True)
				{
					SetSubAxisX(m_trendChartArea.AxisX2, trendSeriesInfo);
					trendSeriesInfo.Series.XAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisX.Enabled == AxisEnabled.True)
				{
					SetSubAxisX(m_trendChartArea.AxisX, trendSeriesInfo);
					trendSeriesInfo.Series.XAxisType = AxisType.Primary;
				}
				if (m_trendChartArea.AxisY2.Enabled == AxisEnabled.True)
				{
					SetSubAxisY(m_trendChartArea.AxisY2, trendSeriesInfo, min, max);
					trendSeriesInfo.Series.YAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisY.Enabled == AxisEnabled.True)
				{
					SetSubAxisY(m_trendChartArea.AxisY, trendSeriesInfo, min, max);
					trendSeriesInfo.Series.YAxisType = AxisType.Primary;
				}
			}

			//Перья с индивидуальными временами отображения и отсутствием лимитов на графике
			trendSeriesInfos1 = GetWithoutDefaultSeries(GetSeriesWithDifferentStartTimesAndWithoutLimits());
			// Pens with an individual start time and automatic limits get only X sub-axes and
			// share the primary value scale.
			foreach (SeriesInfo trendSeriesInfo in trendSeriesInfos1)
			{
				if (m_trendChartArea.AxisX2.Enabled == AxisEnabled.True)
				{
					SetSubAxisX(m_trendChartArea.AxisX2, trendSeriesInfo);
					trendSeriesInfo.Series.XAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisX.Enabled == AxisEnabled.True)
				{
					SetSubAxisX(m_trendChartArea.AxisX, trendSeriesInfo);
					trendSeriesInfo.Series.XAxisType = AxisType.Primary;
				}
			}

			//Перья с нормальным временем отображения и наличием лимитов на графике
			trendSeriesInfos1 = GetWithoutDefaultSeries(GetSeriesWithLimitsAndWithoutStartTime());
			// Pens with automatic start time and their own limits get only Y sub-axes and share
			// the primary time scale; Y2 is handled for all of them before Y.
			foreach (SeriesInfo trendSeriesInfo in trendSeriesInfos1)
			{
				if (m_trendChartArea.AxisY2.Enabled == AxisEnabled.True)
				{
					SetSubAxisY(m_trendChartArea.AxisY2, trendSeriesInfo, min, max);
					trendSeriesInfo.Series.YAxisType = AxisType.Secondary;
				}
			}
			foreach (SeriesInfo trendSeriesInfo in trendSeriesInfos1)
			{
				if (m_trendChartArea.AxisY.Enabled == AxisEnabled.True)
				{
					SetSubAxisY(m_trendChartArea.AxisY, trendSeriesInfo, min, max);
					trendSeriesInfo.Series.YAxisType = AxisType.Primary;
				}
			}
		}


		/// <summary>
		/// Widens an empty or inverted range by one millionth on each side, swapping the ends when
		/// inverted, so the axis has positive width. Example: min = max = 5 gives 4.999999 to
		/// 5.000001. Min 10 and max 2 give 1.999999 to 10.000001.
		/// </summary>
		private static void CheckAxisMinMaxValues(ref double min, ref double max)
		{
			if (max - min < double.Epsilon)
			{
				double tmp = max - 0.000001;
				max = min + 0.000001;
				min = tmp;
			}
		}

		/// <summary>
		/// Sets all four primary trend axes. X and X2 take the series' start and end times as OLE
		/// Automation dates. Y and Y2 take the range from GetMinimum and GetMaximum, with the
		/// rounded defining range as the fallback. Axis enabling for two-sided orientation is
		/// updated first, because later steps branch on which axes are enabled.
		/// </summary>
		private void SetScalePrimaryAxis(SeriesInfo trendSeriesInfo, double min, double max)
		{
			double xMinimum = trendSeriesInfo.PenDataRangeInfo.StartTime.ToOADate();
			double xMaximum = trendSeriesInfo.PenDataRangeInfo.EndTime.ToOADate();
			double yMinimum = GetMinimum(trendSeriesInfo, min);
			double yMaximum = GetMaximum(trendSeriesInfo, max);

			ChartAreaHelper.UpdateTimeAxisEnable(m_trendChartArea, TrendInfo, TrendInfo.AxisTimeOrientation == (int)AxisXOrientation.TwoSides);
			ChartAreaHelper.UpdateValueAxisEnable(m_trendChartArea, TrendInfo, TrendInfo.AxisValueOrientation == (int)AxisYOrientation.TwoSides);

			CheckAxisMinMaxValues(ref yMinimum, ref yMaximum);

			m_trendChartArea.AxisX.Minimum = xMinimum;
			m_trendChartArea.AxisX.Maximum = xMaximum;
			m_trendChartArea.AxisX2.Minimum = xMinimum;
			m_trendChartArea.AxisX2.Maximum = xMaximum;
			m_trendChartArea.AxisY.Minimum = yMinimum;
			m_trendChartArea.AxisY.Maximum = yMaximum;
			m_trendChartArea.AxisY2.Minimum = yMinimum;
			m_trendChartArea.AxisY2.Maximum = yMaximum;
		}

		/// <summary>
		/// Applies label and style settings to the sub-axes created by SetScaleSubAxis, walking the
		/// same three series groups in the same order, so it must run after SetScaleSubAxis in the
		/// same update.
		/// </summary>
		private void BuildSubAxes()
		{
			foreach (SeriesInfo info in GetWithoutDefaultSeries(GetSeriesWithDifferentStartTimesAndLimits()))
			{
				if (m_trendChartArea.AxisX2.Enabled == AxisEnabled.True)
				{
					BuildSubAxisX(m_trendChartArea.AxisX2, info);
					info.Series.XAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisX.Enabled == AxisEnabled.True)
				{
					BuildSubAxisX(m_trendChartArea.AxisX, info);
					info.Series.XAxisType = AxisType.Primary;
				}
				if (m_trendChartArea.AxisY2.Enabled == AxisEnabled.True)
				{
					BuildSubAxisY(m_trendChartArea.AxisY2, info);
					info.Series.YAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisY.Enabled == AxisEnabled.True)
				{
					BuildSubAxisY(m_trendChartArea.AxisY, info);
					info.Series.YAxisType = AxisType.Primary;
				}
			}
			foreach (SeriesInfo info in GetWithoutDefaultSeries(GetSeriesWithDifferentStartTimesAndWithoutLimits()))
			{
				if (m_trendChartArea.AxisX2.Enabled == AxisEnabled.True)
				{
					BuildSubAxisX(m_trendChartArea.AxisX2, info);
					info.Series.XAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisX.Enabled == AxisEnabled.True)
				{
					BuildSubAxisX(m_trendChartArea.AxisX, info);
					info.Series.XAxisType = AxisType.Primary;
				}
			}
			foreach (SeriesInfo info in GetWithoutDefaultSeries(GetSeriesWithLimitsAndWithoutStartTime()))
			{
				if (m_trendChartArea.AxisY2.Enabled == AxisEnabled.True)
				{
					BuildSubAxisY(m_trendChartArea.AxisY2, info);
					info.Series.YAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisY.Enabled == AxisEnabled.True)
				{
					BuildSubAxisY(m_trendChartArea.AxisY, info);
					info.Series.YAxisType = AxisType.Primary;
				}
			}
		}

		/// <summary>
		/// Puts a series on its own Y sub-axis of mainAxis, or has it share one. If the main axis
		/// already has this series' value range and a copy of the same pen (same name, other id)
		/// names it, the series stays on the primary Y type. Otherwise an enabled sub-axis with the
		/// same range that a copy uses is reused, or a new uniquely named one is added.
		/// </summary>
		private void SetSubAxisY(Axis mainAxis, SeriesInfo info, double min, double max)
		{
			Axis axisY = FindAxisY(mainAxis, info, min, max);
			if (axisY != null)
			{
				if (axisY.Type == mainAxis.Type)
				{
					info.Series.YAxisType = AxisType.Primary;
					return;
				}
				info.Series.YSubAxisName = axisY.Name;
				return;
			}
			SubAxis subAxis = FindSubAxisY(mainAxis, info, min, max);
			if (subAxis == null)
			{
				subAxis = new SubAxis(GetNewAxisName(mainAxis));
				mainAxis.SubAxes.Add(subAxis);
			}
			subAxis.Enabled = AxisEnabled.True;
			subAxis.TitleColor = info.Series.Color;

			var pen = info.PenDataRangeInfo.PenInfo;
			string penCustomName;
			// The title is the pen's visible name, or its name when that is empty, followed by ",
			// " and the unit when a unit is set.
			if (!string.IsNullOrEmpty(pen.VisibleNameValue))
			{
				penCustomName = pen.VisibleNameValue;
			}
			else
			{
				penCustomName = pen.Name;
			}
			if (!string.IsNullOrEmpty(pen.UnitValue))
			{
				penCustomName = penCustomName + ", " + pen.UnitValue;
			}
			subAxis.Title = penCustomName;

			subAxis.Minimum = info.PenDataRangeInfo.StartTime.ToOADate();
			subAxis.Maximum = info.PenDataRangeInfo.EndTime.ToOADate();
			subAxis.LineColor = info.PenDataRangeInfo.PenInfo.LineColor;
			subAxis.LineStyle = ChartDashStyle.Solid;
			subAxis.LineWidth = TrendInfo.GridLineWidth;
			subAxis.LabelStyle.Font = FontHelper.CreateFont(TrendInfo.AxisValueLabelsFont.Name, TrendInfo.AxisValueLabelsFont.Size, TrendInfo.AxisValueLabelsFont.Style);
			subAxis.LabelStyle.FontColor = TrendInfo.AxisValueLabelsColor;
			subAxis.MajorGrid.Enabled = false;
			info.Series.YSubAxisName = subAxis.Name;
			// The final sub-axis range is the value range from the pen or trend limits, or the
			// overall range, widened by CheckAxisMinMaxValues when empty.
			double min1 = GetMinimum(info, min);
			double max1 = GetMaximum(info, max);
			CheckAxisMinMaxValues(ref min1,ref max1);

			subAxis.Minimum = min1;
			subAxis.Maximum = max1;
		}

		/// <summary>
		/// Returns mainAxis only when both range ends match exactly and a copy of this pen names
		/// it; otherwise returns null.
		/// </summary>
		private Axis FindAxisY(Axis mainAxis, SeriesInfo info, double min, double max)
		{
			double minY = GetMinimum(info, min);
			double maxY = GetMaximum(info, max);

			if (mainAxis.Minimum == minY && mainAxis.Maximum == maxY && CheckCopyY(mainAxis.Name, info))
			{
				return mainAxis;
			}
			return null;
		}

		/// <summary>
		/// Returns the first enabled sub-axis whose range equals this series' value range exactly
		/// and that a copy of the pen already uses, or null.
		/// </summary>
		private SubAxis FindSubAxisY(Axis mainAxis, SeriesInfo info, double min, double max)
		{
			double minY = GetMinimum(info, min);
			double maxY = GetMaximum(info, max);

			foreach (SubAxis axis in mainAxis.SubAxes)
			{
				if (axis.Minimum == minY && axis.Maximum == maxY
					&& axis.Enabled == AxisEnabled.True
					&& CheckCopyY(axis.Name, info))
				{
					return axis;
				}
			}
			return null;
		}

		/// <summary>
		/// True when another series with the same pen name but a different id already names
		/// subAxisName as its Y sub-axis. Copies made for Pie and Doughnut pens share the pen name,
		/// so this lets a copy share its original's axis.
		/// </summary>
		private bool CheckCopyY(string subAxisName, SeriesInfo info)
		{
			foreach (SeriesInfo seriesInfo in m_trendSeries)
			{
				if (seriesInfo.PenDataRangeInfo.PenInfo.Id != info.PenDataRangeInfo.PenInfo.Id)
				{
					if (seriesInfo.PenDataRangeInfo.PenInfo.Name == info.PenDataRangeInfo.PenInfo.Name)
					{
						if (!string.IsNullOrEmpty(seriesInfo.Series.YSubAxisName)
							&& seriesInfo.Series.YSubAxisName == subAxisName)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// X counterpart of SetSubAxisY. It matches on the series' start and end times instead of
		/// values and styles the sub-axis with a red title colour, the pen's line colour and the
		/// time label font.
		/// </summary>
		private void SetSubAxisX(Axis mainAxis, SeriesInfo info)
		{
			Axis axisX = FindAxisX(mainAxis, info);
			if (axisX != null)
			{
				if (axisX.Type == mainAxis.Type)
				{
					info.Series.XAxisType = AxisType.Primary;
					return;
				}
				info.Series.XSubAxisName = axisX.Name;
				return;
			}
			SubAxis subAxis = FindSubAxisX(mainAxis, info);
			if (subAxis == null)
			{
				subAxis = new SubAxis(GetNewAxisName(mainAxis));
				mainAxis.SubAxes.Add(subAxis);
			}
			subAxis.Enabled = AxisEnabled.True;
			subAxis.TitleColor = Color.Red;
			subAxis.Minimum = info.PenDataRangeInfo.StartTime.ToOADate();
			subAxis.Maximum = info.PenDataRangeInfo.EndTime.ToOADate();
			subAxis.LineColor = info.PenDataRangeInfo.PenInfo.LineColor;
			subAxis.LineStyle = ChartDashStyle.Solid;
			subAxis.LineWidth = TrendInfo.GridLineWidth;
			subAxis.LabelStyle.Font = FontHelper.CreateFont(TrendInfo.AxisTimeLabelsFont.Name, TrendInfo.AxisTimeLabelsFont.Size, TrendInfo.AxisTimeLabelsFont.Style);
			subAxis.LabelStyle.FontColor = TrendInfo.AxisTimeLabelsColor;
			subAxis.MajorGrid.Enabled = false;
			subAxis.Minimum = info.PenDataRangeInfo.StartTime.ToOADate();
			subAxis.Maximum = info.PenDataRangeInfo.EndTime.ToOADate();
			info.Series.XSubAxisName = subAxis.Name;
		}

		/// <summary>
		/// Compares the axis range exactly with the series' time range in OLE Automation date form.
		/// </summary>
		private Axis FindAxisX(Axis mainAxis, SeriesInfo info)
		{
			if (mainAxis.Minimum == info.PenDataRangeInfo.StartTime.ToOADate() &&
				mainAxis.Maximum == info.PenDataRangeInfo.EndTime.ToOADate() &&
				CheckCopyX(mainAxis.Name, info))
			{
				return mainAxis;
			}
			return null;
		}

		private SubAxis FindSubAxisX(Axis mainAxis, SeriesInfo info)
		{
			foreach (SubAxis axis in mainAxis.SubAxes)
			{
				if (axis.Minimum == info.PenDataRangeInfo.StartTime.ToOADate() &&
					axis.Maximum == info.PenDataRangeInfo.EndTime.ToOADate() &&
					axis.Enabled == AxisEnabled.True &&
					CheckCopyX(axis.Name, info))
				{
					return axis;
				}
			}
			return null;
		}

		/// <summary>
		/// Same rule as CheckCopyY, applied to X sub-axis names.
		/// </summary>
		private bool CheckCopyX(string subAxisName, SeriesInfo info)
		{
			foreach (SeriesInfo seriesInfo in m_trendSeries)
			{
				if (seriesInfo.PenDataRangeInfo.PenInfo.Id != info.PenDataRangeInfo.PenInfo.Id)
				{
					if (seriesInfo.PenDataRangeInfo.PenInfo.Name == info.PenDataRangeInfo.PenInfo.Name)
					{
						if (!string.IsNullOrEmpty(seriesInfo.Series.XSubAxisName)
							&& seriesInfo.Series.XSubAxisName == subAxisName)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Only Y sub-axes that SetSubAxisY named on this main axis receive the common Y settings.
		/// </summary>
		private void BuildSubAxisY(Axis mainAxis, SeriesInfo info)
		{
			// Sub-axis properties are applied only to series that sit on a named Y sub-axis of this
			// main axis.
			if (string.IsNullOrEmpty(info.Series.YSubAxisName) || mainAxis.SubAxes.GetIndex(info.Series.YSubAxisName) < 0)
			{
				return;
			}
			ChartAreaHelper.SetAxisYCommonProperties(mainAxis.SubAxes[info.Series.YSubAxisName], TrendInfo);
		}

		/// <summary>
		/// Expects info.Series.XSubAxisName to name a sub-axis of mainAxis, as assigned by
		/// SetSubAxisX.
		/// </summary>
		private void BuildSubAxisX(Axis mainAxis, SeriesInfo info)
		{
			ChartAreaHelper.UpdateCustomLabels(mainAxis.SubAxes[info.Series.XSubAxisName], TrendInfo);
		}

		/// <summary>
		/// Builds a sub-axis name from a base chosen by which trend axis mainAxis is, avoiding the
		/// main axis name and its current sub-axis names. For example, the second Y sub-axis
		/// becomes "SubAxisY1". Any axis other than the four trend axes throws
		/// NotImplementedException.
		/// </summary>
		private string GetNewAxisName(Axis mainAxis)
		{
			string newNameAxis = string.Empty;
			if (mainAxis == m_trendChartArea.AxisX)
			{
				newNameAxis = "SubAxisX";
			}
			else if (mainAxis == m_trendChartArea.AxisX2)
			{
				newNameAxis = "SubAxisX2";
			}
			else if (mainAxis == m_trendChartArea.AxisY)
			{
				newNameAxis = "SubAxisY";
			}
			else if (mainAxis == m_trendChartArea.AxisY2)
			{
				newNameAxis = "SubAxisY2";
			}

			if (newNameAxis == string.Empty)
			{
				throw new NotImplementedException("Нельзя применять к второстепенным осям");
			}
			var names = new List<string> { mainAxis.Name };
			foreach (Axis axis in mainAxis.SubAxes)
			{
				names.Add(axis.Name);
			}
			return CreateUniqueName(names.ToArray(), newNameAxis);
		}

		/// <summary>
		/// Returns a new array without m_defaultTrendSeries and without any series that shares its
		/// pen name, so copies of the default pen are excluded too. m_defaultTrendSeries must be
		/// set, because its pen name is read.
		/// </summary>
		private SeriesInfo[] GetWithoutDefaultSeries(IEnumerable<SeriesInfo> trendSeriesInfos)
		{
			var trendSeriesInfoTemp = new List<SeriesInfo>(trendSeriesInfos);
			trendSeriesInfoTemp.Remove(m_defaultTrendSeries);
			for (var i = 0; i < trendSeriesInfoTemp.Count; i++)
			{
				if (trendSeriesInfoTemp[i].PenDataRangeInfo.PenInfo.Name ==
					m_defaultTrendSeries.PenDataRangeInfo.PenInfo.Name)
				{
					// Stepping i back after RemoveAt keeps the element that moves into slot i in the check.
					trendSeriesInfoTemp.RemoveAt(i);
					i--;
				}
			}
			return trendSeriesInfoTemp.ToArray();
		}

		/// <summary>
		/// Upper value bound for a series. It is the pen's own high limit when the pen's limit mode
		/// is Customize, else the trend's high limit when that mode is Customize. Otherwise max is
		/// raised to the highest assigned limit, provided the pen is among the manager's pens.
		/// Example: max 80 with assigned limits 90 and 70 gives 90.
		/// </summary>
		private double GetMaximum(SeriesInfo trendSeriesInfo, double max)
		{
			PenInfo penInfo = trendSeriesInfo.PenDataRangeInfo.PenInfo;
			if (penInfo.LimitMode == (int)LimitMode.Customize)
			{
				return penInfo.HiLimitValue;
			}
			if (TrendInfo.LimitMode == (int)LimitMode.Customize)
			{
				return TrendInfo.HiLimitValue;
			}
			foreach (var limitType in m_trendManager.GetLimitTypes())
			{
				if (m_trendManager.Pens.Any(pen => pen.Id == penInfo.Id))
				{
					if (m_trendManager.LimitIsAssigned(penInfo, limitType))
					{
						max = Math.Max(max, m_trendManager.GetLimitValue(penInfo, limitType));
					}
				}
			}
			return max;
		}

		/// <summary>
		/// Lower bound with the same priority as GetMaximum, using low limits and Math.Min.
		/// Example: min 10 with assigned limits 5 and 20 gives 5.
		/// </summary>
		private double GetMinimum(SeriesInfo trendSeriesInfo, double min)
		{
			PenInfo penInfo = trendSeriesInfo.PenDataRangeInfo.PenInfo;
			if (penInfo.LimitMode == (int)LimitMode.Customize)
			{
				return penInfo.LoLimitValue;
			}
			if (TrendInfo.LimitMode == (int)LimitMode.Customize)
			{
				return TrendInfo.LoLimitValue;
			}
			foreach (var limitType in m_trendManager.GetLimitTypes())
			{
				if (m_trendManager.Pens.Any(pen => pen.Id == penInfo.Id))
				{
					if (m_trendManager.LimitIsAssigned(penInfo, limitType))
					{
						min = Math.Min(min, m_trendManager.GetLimitValue(penInfo, limitType));
					}
				}
			}
			return min;
		}

		/// <summary>
		/// Отыскивает ближайшее время к текущему времени
		/// </summary>
		/// <param name="defaultValue">Время по умолчанию</param>
		/// <returns>Возвращает время</returns>
		private DateTime DateTimeNearestToNow(DateTime defaultValue)
		{
			// Reads the X sub-axes left by the latest SetScaleSubAxis, so the result depends on
			// the last chart update.
			DateTime nowDateTime = DateTime.UtcNow;
			TimeSpan oldTimeSpan = TimeSpan.MaxValue;
			Axis axisX = null;
			// Picks the X sub-axis whose start is closest to, and not later than, now. Sub-axes
			// that start in the future give a negative span and are skipped. With no such
			// sub-axis, defaultValue is returned.
			foreach (Axis axis in m_trendChartArea.AxisX.SubAxes)
			{
				TimeSpan timeSpan = nowDateTime - DateTime.FromOADate(axis.Minimum);
				if (timeSpan < TimeSpan.Zero || timeSpan >= oldTimeSpan)
				{
					continue;
				}
				oldTimeSpan = timeSpan;
				axisX = axis;
			}
			if (axisX != null)
			{
				return DateTime.FromOADate(axisX.Minimum);
			}
			return defaultValue;
		}

		/// <summary>
		/// Rebuilds m_trendSeries from the trend data provider. Each visible pen reuses or creates
		/// a series by id in the trend area, has its axis assignment cleared, is trimmed and filled
		/// from the pen's data and gets its completing point built. If any series is a Pie or
		/// Doughnut, every series is duplicated under a new id. Finally the trend area's chart
		/// series are cleared and re-added from the list for visible pens.
		/// </summary>
		private void UpdateSeriesTrend()
		{
			m_trendSeries.Clear();
			var copyTrendSeries = new List<SeriesInfo>();
			foreach (PenInfo penInfo in m_trendManager.GetTrendDataProviderPens())
			{
				if (penInfo.Visible)
				{
					DateTime startTime;
					PenDataRangeInfo penDataRangeInfo = m_trendManager.GetTrendDataProviderData(penInfo, out startTime);
					Series series = SeriesHelper.GetChartSeries(m_chart.Series, penInfo.Id.ToString(), m_trendChartArea.Name);
					SeriesHelper.ClearAxisInfoSeries(series);
					var seriesInfo = new SeriesInfo { Series = series, PenDataRangeInfo = penDataRangeInfo };
					m_trendSeries.Add(seriesInfo);
					series.Name = penInfo.Id.ToString();
					var dataPointsCount = penDataRangeInfo.DataPointInfos.Length;
					SeriesHelper.RemoveOldDataPoints(series, startTime.ToOADate(), dataPointsCount);
					SeriesHelper.FillingSeries(series, penInfo);
					for (var i = 0; i < dataPointsCount; i++)
					{
						DataPointLoaderHelper.FillDataPoint(SeriesHelper.GetSeriesDataPoint(series, i),
															penDataRangeInfo.DataPointInfos[i]);
					}
					SeriesHelper.BuildPointForCompleteSeries(seriesInfo);
				}
			}

			// A copy keeps the pen name but gets a new Guid as its id. Later steps match on name
			// to treat it as the same pen and on id to tell the two apart.
			var doublePenExists = false;
			foreach (var series in m_trendSeries)
			{
				if (series.Series.Type == SeriesChartType.Pie || series.Series.Type == SeriesChartType.Doughnut)
				{
					doublePenExists = true;
					break;
				}
			}

			if (doublePenExists)
			{
				foreach (var serie in m_trendSeries)
				{
					var serieGuid = Guid.NewGuid();

					var penDataRangeInfo = SeriesHelper.CreateShallowCopy(serie.PenDataRangeInfo);
					penDataRangeInfo.PenInfo = SeriesHelper.CreateShallowCopy(serie.PenDataRangeInfo.PenInfo);
					penDataRangeInfo.PenInfo.Id = serieGuid;

					var trendSeriesInfo = new SeriesInfo
					{
						Series = SeriesHelper.CopySeries(serie.Series, serieGuid.ToString()),
						PenDataRangeInfo = penDataRangeInfo
					};

					copyTrendSeries.Add(trendSeriesInfo);
				}
			}

			foreach (var series in copyTrendSeries)
			{
				m_trendSeries.Add(series);
			}

			RemoveUnusedSeriesFromChart();

			SeriesHelper.ClearSeries(m_chart.Series, m_trendChartArea.Name);

			foreach (SeriesInfo trendSeriesInfo in m_trendSeries)
			{
				if (trendSeriesInfo.PenDataRangeInfo.PenInfo.Visible)
				{
					m_chart.Series.Add(trendSeriesInfo.Series);
				}
			}
		}

		/// <summary>
		/// Removes trend-area chart series whose name matches no pen id in m_trendSeries. When the
		/// number of trend-area series already equals the list size, nothing is removed.
		/// </summary>
		private void RemoveUnusedSeriesFromChart()
		{
			var seriesCollection = new List<Series>();
			foreach (Series series in m_chart.Series)
			{
				if (series.ChartArea != m_trendChartArea.Name)
				{
					continue;
				}
				seriesCollection.Add(series);
			}

			if (seriesCollection.Count == m_trendSeries.Count)
			{
				return;
			}

			var notexistsSeries = new List<Series>();
			foreach (Series series in seriesCollection)
			{
                Series series1 = series;
                if (!m_trendSeries.Exists(seriesInfo => seriesInfo.PenDataRangeInfo.PenInfo.Id.ToString() == series1.Name))
				{
					notexistsSeries.Add(series);
				}
			}
			foreach (Series series in notexistsSeries)
			{
				m_chart.Series.Remove(series);
			}
		}

		/// <summary>
		/// Определяет перья, по которым будет подстраиваться график
		/// </summary>
		/// <returns>Возвращает определяющие перья</returns>
		private SeriesInfo[] GetSeriesForDefaultProperties()
		{
			// Priority order: automatic start with automatic limits, then automatic start with own
			// limits, then individual start with automatic limits, then individual start with own
			// limits. The first non-empty group wins.
			SeriesInfo[] ret = GetSeriesWithDefaultProperties();
			if (ret.Length != 0)
			{
				return ret;
			}
			ret = GetSeriesWithLimitsAndWithoutStartTime();
			if (ret.Length != 0)
			{
				return ret;
			}
			ret = GetSeriesWithDifferentStartTimesAndWithoutLimits();
			if (ret.Length != 0)
			{
				return ret;
			}
			ret = GetSeriesWithDifferentStartTimesAndLimits();
			if (ret.Length != 0)
			{
				return ret;
			}
			return new SeriesInfo[0];
		}

		/// <summary>
		/// Adds AxisTimeOffset percent of the trend manager's time span at timePoint, rounded to
		/// whole ticks. Example: a one-hour span of 36,000,000,000 ticks with offset 10 adds
		/// 3,600,000,000 ticks, which is six minutes.
		/// </summary>
		private DateTime GetOffsetTime(DateTime timePoint)
		{
			TimeSpan timeSpan = m_trendManager.GetTimeSpan(timePoint);
			return timePoint + new TimeSpan(Convert.ToInt64((timeSpan.Ticks / 100.0 * TrendInfo.AxisTimeOffset) + 0.5));
		}

		public DateTime GetOffsetTime()
		{
			return GetOffsetTime(DateTime.UtcNow);
		}

		/// <summary>
		/// Выбирает перья, которые имеют нормальное время отображения
		/// и неограниченное наличие лимита
		/// </summary>
		/// <returns>Отобранные перья</returns>
		private SeriesInfo[] GetSeriesWithDefaultProperties()
		{
			// The four selectors cover every combination of automatic and non-automatic start mode
			// and limit mode. Each filters by both modes first and then by visibility.
			return m_trendSeries.
				FindAll(series => series.PenDataRangeInfo.PenInfo.DrawingTimeDrawingStartMode == (int)DrawingStartTimeMode.Automatic
				&& series.PenDataRangeInfo.PenInfo.LimitMode == (int)LimitMode.Automatic).
				FindAll(series => series.PenDataRangeInfo.PenInfo.Visible).
				ToArray();
		}

		/// <summary>
		/// Выбирает перья, которые имеют индивидуальное время отображения
		/// и ограниченное наличие лимита
		/// </summary>
		/// <returns>Отобранные перья</returns>
		private SeriesInfo[] GetSeriesWithDifferentStartTimesAndLimits()
		{
			return m_trendSeries.
				FindAll(series => series.PenDataRangeInfo.PenInfo.DrawingTimeDrawingStartMode != (int)DrawingStartTimeMode.Automatic
				&& series.PenDataRangeInfo.PenInfo.LimitMode != (int)LimitMode.Automatic).
				FindAll(series => series.PenDataRangeInfo.PenInfo.Visible).
				ToArray();
		}

		/// <summary>
		/// Выбирает перья, которые имеют индивидуальное время отображения
		/// и неограниченное наличие лимита
		/// </summary>
		/// <returns>Отобранные перья</returns>
		private SeriesInfo[] GetSeriesWithDifferentStartTimesAndWithoutLimits()
		{
			return m_trendSeries.
				FindAll(series => series.PenDataRangeInfo.PenInfo.DrawingTimeDrawingStartMode != (int)DrawingStartTimeMode.Automatic
				&& series.PenDataRangeInfo.PenInfo.LimitMode == (int)LimitMode.Automatic).
				FindAll(series => series.PenDataRangeInfo.PenInfo.Visible).
				ToArray();
		}

		/// <summary>
		/// Выбирает перья, которые имеют нормальное время отображения
		/// и ограниченное наличие лимита
		/// </summary>
		/// <returns>Отобранные перья</returns>
		private SeriesInfo[] GetSeriesWithLimitsAndWithoutStartTime()
		{
			return m_trendSeries.
				FindAll(series => series.PenDataRangeInfo.PenInfo.DrawingTimeDrawingStartMode == (int)DrawingStartTimeMode.Automatic
				&& series.PenDataRangeInfo.PenInfo.LimitMode != (int)LimitMode.Automatic).
				FindAll(series => series.PenDataRangeInfo.PenInfo.Visible).
				ToArray();
		}

		/// <summary>
		/// Seeds m_axisInfos from the trend X sub-axes. Each visible alarm pen then attaches to the
		/// entry of a trend series bound to the same source path, preferring one with automatic
		/// start time, and the trend manager is told which trend pen sets its drawing time. A trend
		/// series with an empty X sub-axis name matches entry 0. Unmatched pens are left for
		/// AddOtherPens.
		/// </summary>
		private void UpdatePensInfo()
		{
			CreateAxisInfos();
			foreach (PenInfo penAlarm in m_trendManager.AlarmPens)
			{
				if (penAlarm.Visible)
				{
					List<SeriesInfo> seriesInfos =
						m_trendSeries.FindAll(series => series.PenDataRangeInfo.PenInfo.
						                                	PenBindBindingHintPath == penAlarm.PenBindBindingHintPath);
					if (seriesInfos.Count > 0)
					{
						SeriesInfo info =
							seriesInfos.Find(series => series.PenDataRangeInfo.PenInfo.DrawingTimeDrawingStartMode == (int) DrawingStartTimeMode.Automatic) ??
							seriesInfos[0];
						m_trendManager.SetDrawingTimePen(penAlarm, info.PenDataRangeInfo.PenInfo);
						string name = info.Series.XSubAxisName;
						AxisInfo axisInfo = m_axisInfos.Find((axisInfoItem) => axisInfoItem.Name == name);
						if (axisInfo != null)
						{
							axisInfo.Pens.Add(penAlarm);
							axisInfo.Color = info.PenDataRangeInfo.PenInfo.LineColor;
						}
					}
				}
			}
		}

		/// <summary>
		/// Entry 0, with an empty name, stands for the main alarm X axis. One more entry follows
		/// for each X sub-axis of the trend area, taken from AxisX when it is enabled and from
		/// AxisX2 otherwise, with that sub-axis's name and line colour.
		/// </summary>
		private void CreateAxisInfos()
		{
			m_axisInfos.Clear();
			m_axisInfos.Add(new AxisInfo { Name = string.Empty });
			if (m_trendChartArea.AxisX.Enabled == AxisEnabled.True)
			{
				foreach (SubAxis axis in m_trendChartArea.AxisX.SubAxes)
				{
					m_axisInfos.Add(new AxisInfo { Color = axis.LineColor, Name = axis.Name });
				}
			}
			else if (m_trendChartArea.AxisX2.Enabled == AxisEnabled.True)
			{
				foreach (SubAxis axis in m_trendChartArea.AxisX2.SubAxes)
				{
					m_axisInfos.Add(new AxisInfo { Color = axis.LineColor, Name = axis.Name });
				}
			}
		}

		/// <summary>
		/// Reserves space for a single non-empty title: 10 for fonts up to size 20, else size / 2.5
		/// truncated, so size 30 gives 12. The result is zero when there is no title, the text is
		/// empty or several titles exist.
		/// </summary>
		private int CalcTitleOffset()
		{
			var titleOffset = 0;
			if (m_chart.Titles.Count == 1 && !string.IsNullOrEmpty(m_chart.Titles[0].Text))
			{
				float size = m_chart.Titles[0].Font.Size;
				if (size <= 20)
				{
					titleOffset = ChartTitleOffset;
				}
				else
				{
					titleOffset = (int)(size / 2.5);
				}
			}
			return titleOffset;
		}

		/// <summary>
		/// Main refresh for a time point. It lays out both areas, fetches trend data, rebuilds and
		/// scales the trend series, then handles alarm series and their layout. The alarm steps run
		/// last because they read the trend series and sub-axes just built.
		/// </summary>
		public void UpdateChart(DateTime timePoint)
		{
			m_currentTimePoint = timePoint;
			int titleOffset = CalcTitleOffset();
			m_alarmChartArea.Position.Auto = false;
			m_trendChartArea.Position.Auto = false;
			var alarmPensCount = new List<PenInfo>(m_trendManager.AlarmPens).FindAll((pi) => pi.Visible).Count;
			var percent = 100f;
			if (alarmPensCount > 0)
			{
				m_alarmChartArea.Visible = true;
				// oneRowPercent is Math.Ceiling(100 / 100) = 1, so the row height equals the
				// measured text height.
				double oneRowPercent = Math.Ceiling(percent / 100);
				var valuesFont = FontHelper.CreateFont(TrendInfo.AxisValueLabelsFont.Name,
													  TrendInfo.AxisValueLabelsFont.Size,
													  TrendInfo.AxisValueLabelsFont.Style);
				var yAxisInterval =
					(int) Math.Ceiling(TextRenderer.MeasureText("Ag", valuesFont).Height / oneRowPercent);
				// Example: a text height of 15 with 4 visible alarm pens gives 4 * 15 / 3 = 20 by
				// integer division. The alarm area is then 20 high, and the trend area is 100 - 20
				// - 2 = 78 high, starting at 3 + 20 + 2 plus the title offset. The cap of 50 keeps
				// the trend area at least 48 high.
				yAxisInterval = (alarmPensCount * yAxisInterval) / 3;
				m_alarmChartArea.Position.Width = 97;
				m_alarmChartArea.Position.X = 0;
				m_alarmChartArea.Position.Y = 3 + titleOffset;
				if (yAxisInterval > 50)
				{
					yAxisInterval = 50;
				}
				m_alarmChartArea.Position.Height = yAxisInterval;
				m_trendChartArea.Position.X = 0;
				m_trendChartArea.Position.Height = 100 - yAxisInterval - 2;
				m_trendChartArea.Position.Y = 3 + yAxisInterval + 2 + titleOffset;
			}
			else
			{
				// With no visible alarm pens, the alarm area is hidden and the trend area takes a
				// height of 99.
				m_alarmChartArea.Visible = false;
				m_trendChartArea.Position.X = 1;
				m_trendChartArea.Position.Height = 99;
				m_trendChartArea.Position.Y = 1 + titleOffset;
			}
			m_trendChartArea.Position.Width = 97;

			m_trendManager.UpdateTrendDataProvider(m_currentTimePoint);
			UpdateSeriesTrend();
			UpdateChartRulers();
			UpdateSeriesAlarm(m_currentTimePoint);
			AlarmUpdate();
		}



		public void UpdateChart()
		{
			UpdateChart(m_currentTimePoint);
		}

		/// <summary>
		/// Jumps to the first available time plus one span aligned by AxisTimeAlignment. It passes
		/// that point and DateTimeNearestToNow of it to PensDrawingTimeToAutomatic, then redraws.
		/// </summary>
		public void StepToBackEnd()
		{
			m_currentTimePoint = m_trendManager.GetFirstTime();
			m_currentTimePoint += m_trendManager.GetTimeSpan(m_currentTimePoint, TrendInfo.AxisTimeAlignment);
			m_trendManager.PensDrawingTimeToAutomatic(false, m_currentTimePoint, DateTimeNearestToNow(m_currentTimePoint));
			UpdateChart(m_currentTimePoint);
		}


		/// <summary>
		/// Jumps to the last available time, resets pen drawing times the same way as StepToBackEnd
		/// and redraws.
		/// </summary>
		public void StepToForwardEnd()
		{
			m_currentTimePoint = m_trendManager.GetLastTime();
			m_trendManager.PensDrawingTimeToAutomatic(false, m_currentTimePoint, DateTimeNearestToNow(m_currentTimePoint));
			UpdateChart(m_currentTimePoint);
		}

		/// <summary>
		/// Moves back one time span. Reaching or passing the first available time hands over to
		/// StepToBackEnd, which also resets the drawing times.
		/// </summary>
		public void StepToBack()
		{
			m_currentTimePoint -= m_trendManager.GetTimeSpan(m_currentTimePoint);
			DateTime firstTimepoint = m_trendManager.GetFirstTime();
			if (m_currentTimePoint <= firstTimepoint)
			{
				StepToBackEnd();
				return;
			}
			UpdateChart(m_currentTimePoint);
		}

		/// <summary>
		/// Moves forward one time span, clamped to the last available time.
		/// </summary>
		public void StepToForward()
		{
			m_currentTimePoint += m_trendManager.GetTimeSpan(m_currentTimePoint);
			if (m_currentTimePoint > m_trendManager.GetLastTime())
			{
				m_currentTimePoint = m_trendManager.GetLastTime();
			}
			UpdateChart(m_currentTimePoint);
		}

		/// <summary>
		/// Moves back one page; reaching or passing the first time goes to StepToBackEnd.
		/// </summary>
		public void StepPageToBack()
		{
			m_currentTimePoint -= GetTimeSpanForPage();
			DateTime firstTimepoint = m_trendManager.GetFirstTime();
			if (m_currentTimePoint <= firstTimepoint)
			{
				StepToBackEnd();
				return;
			}
			UpdateChart(m_currentTimePoint);
		}

		/// <summary>
		/// Example: a 10-minute span with AxisTimeIntervalsPerShift of 3 gives a 30-minute page.
		/// </summary>
		private TimeSpan GetTimeSpanForPage()
		{
			return TimeSpan.FromTicks(m_trendManager.GetTimeSpan(m_currentTimePoint).Ticks * TrendInfo.AxisTimeIntervalsPerShift);
		}

		/// <summary>
		/// Moves forward one page, clamped to the last available time.
		/// </summary>
		public void StepPageToForward()
		{
			m_currentTimePoint += GetTimeSpanForPage();
			if (m_currentTimePoint > m_trendManager.GetLastTime())
			{
				m_currentTimePoint = m_trendManager.GetLastTime();
			}
			UpdateChart(m_currentTimePoint);
		}

		public DateTime GetTime()
		{
			return m_currentTimePoint;
		}

		/// <summary>
		/// With refresh false, only the time is stored, and the chart shows it on the next
		/// UpdateChart.
		/// </summary>
		public void GoToTime(DateTime time, bool refresh)
		{
			m_currentTimePoint = time;
			if (refresh)
			{
				UpdateChart(m_currentTimePoint);
			}
		}

		/// <summary>
		/// Restores pen properties at the current time point, which returns a time point, then
		/// resets limit scaling, drawing time or both depending on type. ForTime passes true and
		/// All passes false as the first argument to PensDrawingTimeToAutomatic. Only Mistiming
		/// redraws at the restored time point; every other type redraws at the current one.
		/// </summary>
		public void Synchronize(SynchronizeType type)
		{
			DateTime timepoint = m_trendManager.RestorePenProperties(m_currentTimePoint);
			switch (type)
			{
				case SynchronizeType.ForBounds:
					m_trendManager.PensLimitScaleModeToAutomatic(true);
					break;
				case SynchronizeType.ForTime:
					m_trendManager.PensDrawingTimeToAutomatic(true,
					                                          timepoint,
					                                          DateTimeNearestToNow(timepoint));
					break;
				case SynchronizeType.All:
					m_trendManager.PensLimitScaleModeToAutomatic(true);
					m_trendManager.PensDrawingTimeToAutomatic(false,
					                                          timepoint,
					                                          DateTimeNearestToNow(timepoint));
					break;
			}
			UpdateChart(type == SynchronizeType.Mistiming ? timepoint : m_currentTimePoint);
		}

		/// <summary>
		/// Sets the same background on the chart and both areas, then redraws at the current time
		/// point.
		/// </summary>
		public void SetBackColor(Color backColor)
		{
			m_chart.BackColor = backColor;
			m_trendChartArea.BackColor = backColor;
			m_alarmChartArea.BackColor = backColor;
			UpdateChart(m_currentTimePoint);
		}

		public TrendInfo TrendInfo
		{
			get { return m_trendManager.TrendInfo; }
		}

		/// <summary>
		/// Timer refresh is allowed only while the light pen is disabled.
		/// </summary>
		public bool CanTimerRefresh
		{
			get { return !TrendInfo.LightPenEnable; }
		}

		#endregion

		#region Fields

		/// <summary>
		/// Time point the chart shows. Navigation and GoToTime change it, and UpdateChart() redraws
		/// at it.
		/// </summary>
		private DateTime m_currentTimePoint;
		private int m_YPosition; //Позиция перьев в графике аларма
		/// <summary>
		/// First defining series chosen by UpdateChartRulers. It sets the primary axis ranges and,
		/// with any series of the same pen name, is left out of sub-axis assignment.
		/// </summary>
		private SeriesInfo m_defaultTrendSeries;
		private readonly Chart m_chart;
		private readonly Ralvatix.SCADA.WebControl.Lib.ITrendManager m_trendManager;
		private readonly Dundas.Charting.WebControl.ChartArea m_alarmChartArea;
		private readonly Dundas.Charting.WebControl.ChartArea m_trendChartArea;
		/// <summary>
		/// Alarm X axis entries rebuilt in each AlarmUpdate; index 0 is always the main axis.
		/// </summary>
		private readonly List<AxisInfo> m_axisInfos = new List<AxisInfo>();
		/// <summary>
		/// Series of the latest update, each pairing a chart series with its pen data;
		/// UpdateSeriesAlarm and UpdateSeriesTrend rebuild them.
		/// </summary>
		private readonly List<SeriesInfo> m_alarmSeries = new List<SeriesInfo>();
		private readonly List<SeriesInfo> m_trendSeries = new List<SeriesInfo>();
		/// <summary>
		/// May be null; UpdateLightPenValues then sends nothing.
		/// </summary>
		private readonly Ralvatix.SCADA.WebControl.Lib.IPenInfoUpdate m_updateService;
		#endregion
	}
}
