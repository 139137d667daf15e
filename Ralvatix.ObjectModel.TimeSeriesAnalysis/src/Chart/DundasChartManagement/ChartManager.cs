/*
 * Draws a two-area Dundas chart: a trend area of value series and, above it, an alarm area that
 * gives each visible alarm pen its own row. All data comes from the ITrendManager. UpdateChart is
 * the main entry point. It lays out both areas, loads the trend series, scales the primary axes
 * and the sub-axes, and then loads the alarm series, grouping alarm pens onto time axes that
 * follow the trend sub-axes. That order matters, because the alarm steps read the trend series
 * list and the sub-axis names that the trend steps have just assigned. Chart events (paint, axis
 * view, cursor) and trend manager events re-run parts of this work, and light pen values are
 * pushed to the IPenInfoUpdate service. The step and page methods move the current time point,
 * read the first or last data time on a background delegate, and then marshal the redraw onto the
 * chart's thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.Tools;
using Dundas.Charting.WinControl;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Axis = Dundas.Charting.WinControl.Axis;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
	/// <summary>
	/// Управление DundasChart
	/// </summary>
	public sealed class ChartManager : IDisposable
	{
		/// <summary>
		/// Title offset used when the single title's font is 20 points or smaller; larger fonts use
		/// a size-based value instead, see CalcTitleOffset.
		/// </summary>
		private const int ChartTitleOffset = 10;

		/// <summary>
		/// One time axis of the alarm area and the alarm pens drawn against it. Entry 0 of
		/// m_axisInfos is the main axis and has an empty name. Later entries are named after a
		/// trend X sub-axis or get a generated "SubAxisX…" name.
		/// </summary>
		private sealed class AxisInfo
		{
			public Color Color { get; set; }
			public string Name { get; set; }
			public readonly List<PenInfo> Pens = new List<PenInfo>();
		}

		/// <summary>
		/// Pairs a chart series with the pen data range it was filled from; pens are matched to
		/// series through PenDataRangeInfo.PenInfo.Id.
		/// </summary>
		public class SeriesInfo
		{
			public Series Series { get; set; }
			public PenDataRangeInfo PenDataRangeInfo { get; set; }
		}

		/// <summary>
		/// Rebuilt on every AlarmUpdate by CreateAxisInfos, then filled by UpdatePensInfo and
		/// AddOtherPens; always has the main entry at index 0 while that pass runs.
		/// </summary>
		private readonly List<AxisInfo> m_axisInfos = new List<AxisInfo>();

		/// <summary>
		/// Смещение по высоте
		/// </summary>
		private int YPosition;
		/// <summary>
		/// Time point the chart is drawn for. It is moved by the navigation methods and SetTime,
		/// and written again by UpdateChart.
		/// </summary>
		private DateTime m_currentTimePoint;
		/// <summary>
		/// Fixed at construction; GetOffsetBaseTime builds the fallback time range and
		/// UpdateChartByBaseTimePoint's redraw time from it.
		/// </summary>
		private readonly DateTime m_baseCurrentTimePoint;
		/// <summary>
		/// First series picked by GetSeriesForDefaultProperties. It scales the primary axes, its
		/// pen name is kept off the sub-axes, and its colour can mark the primary axes.
		/// </summary>
		private SeriesInfo m_defaultTrendSeries;

		/// <summary>
		/// One entry per visible alarm pen, rebuilt by UpdateSeriesAlarm before AlarmUpdate reads
		/// it.
		/// </summary>
		private readonly List<SeriesInfo> m_alarmSeries = new List<SeriesInfo>();

		// Выделили для отображения линий лимита
		private readonly List<SeriesInfo> m_trendSeries = new List<SeriesInfo>();

		private readonly Dundas.Charting.WinControl.Chart m_chart;
		private readonly ITrendManager m_trendManager;
		private readonly IPenInfoUpdate m_updateService;
		private readonly ChartArea m_alarmChartArea;
		private readonly ChartArea m_trendChartArea;

		#region чтение границ значений

		/// <summary>
		/// Set while a first- or last-time read runs on a background delegate; it is read from the
		/// UI thread and written from the pool thread, hence volatile.
		/// </summary>
		private volatile bool _boundsReading;
		/// <summary>
		/// Cached first data time; once set, GetFirstTimeAndInvoke calls its action at once without
		/// starting a new read.
		/// </summary>
		private DateTime? _firstTime;

		#endregion

		/// <summary>
		/// Needs chart areas named "TrendArea" and "AlarmArea" and a trend manager whose TrendInfo
		/// is set, because InitializeChartTitle reads its title settings here. Initialize should be
		/// called after construction to apply the area settings.
		/// </summary>
		public ChartManager(Dundas.Charting.WinControl.Chart chart, ITrendManager trendManager, IPenInfoUpdate penInfoUpdate)
		{
			m_chart = chart;
			m_trendManager = trendManager;
			m_updateService = penInfoUpdate;

			m_currentTimePoint = DateTime.UtcNow;
			m_baseCurrentTimePoint = m_currentTimePoint;

			m_trendChartArea = chart.ChartAreas["TrendArea"];
			m_alarmChartArea = chart.ChartAreas["AlarmArea"];
			// The alarm area is aligned with the trend area on every side, so both share their
			// plot width and their time axes line up.
			m_alarmChartArea.AlignWithChartArea = m_trendChartArea.Name;
			m_alarmChartArea.AlignType = AreaAlignType.All;

			m_chart.PostPaint += ShowLimits;
			m_chart.AxisViewChanged += Chart_AxisViewChanged;
			m_chart.CursorPositionChanged += UpdateLightPenValues;
			m_trendManager.Changed += Trend_PropertyChanged;
			m_trendManager.PenAsyncPropertyChanged += TrendManager_OnPenAsyncPropertyChanged;

			// Добавляем отображение заголовка графика
			InitializeChartTitle();
			// Added after ShowLimits, so on each paint the limit lines are drawn first and the
			// title text is refreshed after them.
			m_chart.PostPaint += ShowTitle;
		}

		/// <summary>
		/// Only detaches the handlers the constructor attached, so the chart and trend manager stop
		/// calling into this instance; neither of them is disposed here.
		/// </summary>
		public void Dispose()
		{
			m_trendManager.Changed -= Trend_PropertyChanged;
			m_trendManager.PenAsyncPropertyChanged -= TrendManager_OnPenAsyncPropertyChanged;
			m_chart.PostPaint -= ShowLimits;
			m_chart.PostPaint -= ShowTitle;
			m_chart.AxisViewChanged -= Chart_AxisViewChanged;
			m_chart.CursorPositionChanged -= UpdateLightPenValues;
		}

		/// <summary>
		/// Генерирует уникальное имя на основе переменной nameBase
		/// </summary>
		/// <param name="names">Массив гененрируемых имен</param>
		/// <param name="nameBase">Основное имя</param>
		/// <returns></returns>
		private static string CreateUniqueName(IEnumerable<string> names, string nameBase)
		{
			// Tries nameBase, then nameBase1, nameBase2 and so on until a name is not in names.
			// For example, with {"SubAxisX", "SubAxisX1"} it returns "SubAxisX2". The invariant
			// culture keeps the digits plain, whatever the UI culture is.
			var i = 0;
			for (;;)
			{
				string name;
				if (i == 0)
				{
					name = nameBase;
				}
				else
				{
					// Для совместимости кода необходим как раз интвариант
					name = nameBase + i.ToString(CultureInfo.InvariantCulture);
				}

				if (!names.Any(t => name.Equals(t)))
				{
					return name;
				}
				i++;
			}
		}

		/// <summary>
		/// Инициализация графика
		/// </summary>
		public void Initialize()
		{
			// Calling the trend property handler with null arguments applies all TrendInfo
			// settings to both areas and pushes the current cursor position once.
			ChartAreaHelper.ChartAreaInitialize(m_alarmChartArea);
			Trend_PropertyChanged(null, null);
		}

		/// <summary>
		/// Отображение заголовка графика
		/// </summary>
		private void ShowTitle(object sender, ChartPaintEventArgs e)
		{
			// Runs on every paint; only the Attribute mode rewrites the text, so an
			// attribute-driven title keeps following TrendTitleValue without a full update.
			if (m_chart.Titles.Count > 0)
			{
				var title = m_chart.Titles[0];
				var info = m_trendManager.TrendInfo;
				if (info != null && info.TrendTitleMode == (int)TrendTitleMode.Attribute)
				{
					title.Text = info.TrendTitleValue;
				}
			}
		}

		/// <summary>
		/// Инициализация заголовка графика
		/// </summary>
		private void InitializeChartTitle()
		{
			var title = new Title
			{
				Docking = Docking.Top,
				Alignment = ContentAlignment.TopCenter,
				Name = "Title"
			};

			// TrendInfo is dereferenced without a null check, so it must already be set when the
			// constructor runs. For TrendTitleMode.None the text keeps its default.
			var trendInfo = m_trendManager.TrendInfo;
			switch ((TrendTitleMode)trendInfo.TrendTitleMode)
			{
				case TrendTitleMode.Constant:
					title.Text = trendInfo.TrendTitleValue;
					break;

				case TrendTitleMode.Attribute:
					title.Text = trendInfo.TrendTitleValue;
					break;
			}

			// Для TrendTitleMode.None шрифт и цвет не задаются
			if ((TrendTitleMode)trendInfo.TrendTitleMode != TrendTitleMode.None)
			{
				// The font and colour are applied only when a title mode other than None is set.
				title.Font = FontHelper.CreateFont(trendInfo.TrendTitleFont.Name, trendInfo.TrendTitleFont.Size, trendInfo.TrendTitleFont.Style);
				title.Color = trendInfo.TrendTitleColor;
			}

			m_chart.Titles.Add(title);
		}

		/// <summary>
		/// обновление заголовка тренда
		/// </summary>
		public void UpdateChartTitle()
		{
			// Unlike InitializeChartTitle, this method accepts a null TrendInfo and then leaves
			// the title unchanged. In None mode it clears the text but still applies the font and
			// colour.
			if (m_chart.Titles.Count > 0)
			{
				var title = m_chart.Titles[0];
				var trendInfo = m_trendManager.TrendInfo;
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
			// The redraw runs even when there is no title, because CalcTitleOffset inside
			// UpdateChart shifts both areas by the new title size.
			UpdateChart();
		}

		/// <summary>
		/// Событие перемещения светового карандаша
		/// </summary>
		private void UpdateLightPenValues(object sender, CursorEventArgs e)
		{
			// Only moves of the time cursor matter here. A sender that is not a Chart, such as the
			// null passed by internal calls, skips the Invalidate; the light pen values are still
			// updated.
			if (e.Axis.Type != AxisName.X && e.Axis.Type != AxisName.X2)
			{
				return;
			}
			if (sender is Dundas.Charting.WinControl.Chart)
			{
				m_chart.Invalidate();
			}
			UpdateLightPenValues(e.NewPosition);
		}

		/// <summary>
		/// Обновление информации в легенде по световому карандашу
		/// </summary>
		public void UpdateLightPenValues(double position)
		{
			// double.Equals, unlike ==, returns true when both values are NaN, so a cursor without
			// a position returns here.
			if (position.Equals(double.NaN))
			{
				return;
			}

			// With the light pen off, or with no update service, nothing is sent and the legend
			// keeps its last values.
			if (!TrendInfo.LightPenEnable || m_updateService == null)
			{
				return;
			}

			// The position is converted to a time separately for each series, because a series
			// bound to a sub-axis has its own time range; a single cursor position can therefore
			// give different times for different pens.
			foreach (var alarmSeries in m_alarmSeries)
			{
				var dateTime = ChartAreaHelper.GetTimeFromAxis(m_alarmChartArea, alarmSeries.Series, position);
				var id = alarmSeries.PenDataRangeInfo.PenInfo.Id;
				DateTime timeStamp;
				string sVal;
				m_trendManager.UpdateAlarmPenInfo(dateTime, id, out timeStamp, out sVal);
				m_updateService.UpdateLightPenInfo(id, timeStamp, sVal);
			}

			foreach (var trendSeries in m_trendSeries)
			{
				var dateTime = ChartAreaHelper.GetTimeFromAxis(m_trendChartArea, trendSeries.Series, position);
				var id = trendSeries.PenDataRangeInfo.PenInfo.Id;
				DateTime timeStamp;
				string sVal;
				m_trendManager.UpdateTrendPenInfo(dateTime, id, out timeStamp, out sVal);
				m_updateService.UpdateLightPenInfo(id, timeStamp, sVal);
			}
		}

		/// <summary>
		/// Rebuilds m_alarmSeries for the given time point. Series are reused or created in the
		/// alarm area and keyed by the pen Id string, so the same pen keeps the same chart series
		/// across updates.
		/// </summary>
		private void UpdateSeriesAlarm(DateTime point)
		{
			m_alarmSeries.Clear();
			m_trendManager.UpdateAlarmDataProvider(point);
			foreach (var pen in m_trendManager.GetAlarmDataProviderPens())
			{
				if (pen.Visible)
				{
					// Hidden pens get no entry in m_alarmSeries, so UpdateYPosition gives them no
					// row.
					var series = SeriesHelper.GetChartSeries(m_chart.Series, pen.Id.ToString(), m_alarmChartArea.Name);
					DateTime timePoint;
					var data = m_trendManager.GetAlarmDataProviderData(pen, out timePoint);
					m_alarmSeries.Add(new SeriesInfo
					{
						Series = series,
						PenDataRangeInfo = data
					});
					series.Name = pen.Id.ToString();
					series.Type = SeriesChartType.Point;
					// Old points are trimmed against the new time point and the point count first;
					// then the first count points are filled in place from the provider's data.
					var count = data.DataPointInfos.Length;
					SeriesHelper.RemoveOldDataPoints(series, timePoint.ToOADate(), count);
					for (var k = 0; k < count; ++k)
					{
						DataPointLoaderHelper.FillDataPoint(SeriesHelper.GetSeriesDataPoint(series, k), data.DataPointInfos[k]);
					}
				}
			}
		}

		/// <summary>
		/// Recomputes the alarm area layout from m_alarmSeries and from the trend area sub-axes,
		/// which UpdateChartRulers must have set up beforehand. YPosition restarts at row 0 each
		/// time.
		/// </summary>
		private void AlarmUpdate()
		{
			m_alarmChartArea.BorderStyle = ChartDashStyle.Solid;

			// The time and value axes are set up as one-sided here; their Enabled flags are then
			// read by the two settings steps below before both X axes are switched off at the end.
			ChartAreaHelper.UpdateTimeAxisEnable(m_alarmChartArea, TrendInfo, false);
			ChartAreaHelper.UpdateValueAxisEnable(m_alarmChartArea, TrendInfo, false);
			YPosition = 0;

			// The order matters. Pens bound to trend series are placed first, secondary axes that
			// got no pens are dropped, and only then are the remaining pens placed. FindAxis reads
			// Pens[0] of each secondary axis and needs every one of them to be non-empty.
			UpdatePensInfo();
			// Entry 0 is never removed, even when empty; SetMainAxis handles that case.
			ClearEmptyAxis();
			AddOtherPens();

			SetMainAxis(); // если в основной оси не осталось Pen, переместить Pen вторичной оси в основную

			// Old sub-axes are cleared before UpdateSettingsForSecondaryAxes adds one per
			// secondary entry, so they do not pile up across updates.
			m_alarmChartArea.AxisX.SubAxes.Clear();
			m_alarmChartArea.AxisX2.SubAxes.Clear();

			UpdateSettingsForMainAxis();
			UpdateSettingsForSecondaryAxes();

			// The light pen values are refreshed through the alarm area cursor, with a null sender
			// so that no extra Invalidate is issued.
			UpdateYPosition();
			UpdateLightPenValues(null,
				new CursorEventArgs(m_alarmChartArea, m_alarmChartArea.AxisX, m_alarmChartArea.CursorX.Position));
			// The X axes are disabled after their settings are applied, so the alarm area shows no
			// time labels of its own; it relies on its alignment with the trend area.
			m_alarmChartArea.AxisX.Enabled = AxisEnabled.False;
			m_alarmChartArea.AxisX2.Enabled = AxisEnabled.False;
			m_alarmChartArea.ReCalc();
		}

		/// <summary>
		/// Relies on CreateAxisInfos having placed entry 0. If the main entry has no pens and a
		/// secondary entry exists, the pens of the last secondary entry move to the main entry and
		/// that entry is removed. For example, [main: none, A: p1, B: p2] becomes [main: p2, A:
		/// p1].
		/// </summary>
		private void SetMainAxis()
		{
			if (m_axisInfos[0].Pens.Count != 0 || m_axisInfos.Count <= 1)
			{
				return;
			}
			foreach (var pen in m_axisInfos[m_axisInfos.Count - 1].Pens)
			{
				m_axisInfos[0].Pens.Add(pen);
			}
			m_axisInfos.Remove(m_axisInfos[m_axisInfos.Count - 1]);
		}

		/// <summary>
		/// Обновление настроек вторичных осей.
		/// </summary>
		private void UpdateSettingsForSecondaryAxes()
		{
			// Index 0 is skipped because the main axis is set up by UpdateSettingsForMainAxis.
			for (var i = 1; i < m_axisInfos.Count; ++i)
			{
				var axisInfo = m_axisInfos[i];
				// A sub-axis is added for every secondary entry, even one whose pens have no
				// matching series.
				var subAxis = ChartAreaHelper.AddSubAxis(m_alarmChartArea, axisInfo.Name);
				var series = new List<SeriesInfo>();
				foreach (var pen in axisInfo.Pens)
				{
					foreach (var seriesInfo in m_alarmSeries)
					{
						if (seriesInfo.PenDataRangeInfo.PenInfo.Id.Equals(pen.Id))
						{
							series.Add(seriesInfo);
							break;
						}
					}
				}

				// A secondary axis without a matching series gets no settings; the axes after it
				// are still processed.
				if (series.Count <= 0)
				{
					continue;
				}

				subAxis.Minimum = series[0].PenDataRangeInfo.StartTime.ToOADate();
				subAxis.Maximum = series[0].PenDataRangeInfo.EndTime.ToOADate();
				subAxis.LineStyle = ChartDashStyle.Solid;
				subAxis.LineWidth = TrendInfo.GridLineWidth;
				subAxis.LabelStyle.Font = FontHelper.CreateFont(TrendInfo.AxisTimeLabelsFont.Name, TrendInfo.AxisTimeLabelsFont.Size, TrendInfo.AxisTimeLabelsFont.Style);
				subAxis.LabelStyle.FontColor = TrendInfo.AxisTimeLabelsColor;
				subAxis.TitleColor = axisInfo.Color;
				subAxis.Enabled = AxisEnabled.True;

				// какие Pen будут порядиться по какой оси
				foreach (var info in series)
				{
					info.Series.XSubAxisName = subAxis.Name;
				}

				// When both X axes are enabled, X2 is handled first and X overrides it, so the
				// series end up Primary.
				if (m_alarmChartArea.AxisX2.Enabled == AxisEnabled.True)
				{
					foreach (var info in series)
					{
						info.Series.XAxisType = AxisType.Secondary;
					}
				}
				if (m_alarmChartArea.AxisX.Enabled == AxisEnabled.True)
				{
					foreach (var info in series)
					{
						info.Series.XAxisType = AxisType.Primary;
					}
				}
				ChartAreaHelper.UpdateAlarmCustomLabels(subAxis, TrendInfo);
			}
		}

		/// <summary>
		/// Обновление свойств основной оси.
		/// </summary>
		private void UpdateSettingsForMainAxis()
		{
			// Collects, for each pen on the main entry, the first alarm series with the same pen
			// Id; if none match, the main axes keep their previous range.
			var series = new List<SeriesInfo>();
			foreach (var pen in m_axisInfos[0].Pens)
			{
				foreach (var seriesInfo in m_alarmSeries)
				{
					if (seriesInfo.PenDataRangeInfo.PenInfo.Id.Equals(pen.Id))
					{
						series.Add(seriesInfo);
						break;
					}
				}
			}

			if (series.Count <= 0)
			{
				return;
			}
			// The time range comes from the first matched series only, and X2 copies it so both
			// time axes show the same window.
			m_alarmChartArea.AxisX.Minimum = series[0].PenDataRangeInfo.StartTime.ToOADate();
			m_alarmChartArea.AxisX.Maximum = series[0].PenDataRangeInfo.EndTime.ToOADate();
			m_alarmChartArea.AxisX2.Minimum = m_alarmChartArea.AxisX.Minimum;
			m_alarmChartArea.AxisX2.Maximum = m_alarmChartArea.AxisX.Maximum;
			m_alarmChartArea.AxisX.MajorTickMark.Disabled = true;
			m_alarmChartArea.AxisX2.MajorTickMark.Disabled = true;
			ChartAreaHelper.SetLabelsStyle(m_alarmChartArea.AxisX, TrendInfo);
			ChartAreaHelper.SetLabelsStyle(m_alarmChartArea.AxisX2, TrendInfo);

			// As in the secondary loop, X is handled after X2, so Primary wins when both are
			// enabled.
			if (m_alarmChartArea.AxisX2.Enabled == AxisEnabled.True)
			{
				ChartAreaHelper.UpdateAlarmCustomLabels(m_alarmChartArea.AxisX2, TrendInfo);
				foreach (var info in series)
				{
					info.Series.XAxisType = AxisType.Secondary;
				}
			}
			if (m_alarmChartArea.AxisX.Enabled == AxisEnabled.True)
			{
				ChartAreaHelper.UpdateAlarmCustomLabels(m_alarmChartArea.AxisX, TrendInfo);
				foreach (var info in series)
				{
					info.Series.XAxisType = AxisType.Primary;
				}
			}
		}

		/// <summary>
		/// Gives each alarm series whose pen sits on some AxisInfo one row of height 1, starting at
		/// YPosition. With three such series the rows are [0,1], [1,2] and [2,3]. Their points are
		/// drawn at Y 0.5, 1.5 and 2.5, and the value axes run from 0 to 3.
		/// </summary>
		private void UpdateYPosition()
		{
			var count = m_alarmSeries.Count;
			UpdateCustomLabelsYAxis(m_alarmChartArea.AxisY, count);
			UpdateCustomLabelsYAxis(m_alarmChartArea.AxisY2, count);
			if (count > 0)
			{
				foreach (var series in m_alarmSeries)
				{
					var pen = series.PenDataRangeInfo.PenInfo;
					// A series whose pen is on no AxisInfo gets no row and no label, and its
					// points keep their previous Y values.
					if (m_axisInfos.Find(info => info.Pens.Exists(penAlarm => pen.Id.Equals(penAlarm.Id))) != null)
					{
						// сдвиг по Y
						foreach (DataPoint dataPoint in series.Series.Points)
						{
							// сдвиг по Y +0.5 что бы точка в середине была, иначе сдвиг по Y всегда остается в первом месте
							dataPoint.SetValueY(0, YPosition + 0.5f);
						}

						var name = !string.IsNullOrEmpty(pen.VisibleNameValue) ? pen.VisibleNameValue : pen.Name;
						if (!string.IsNullOrEmpty(pen.UnitValue))
						{
							name += ", " + pen.UnitValue;
						}

						// The same label is added to Y and Y2; the index returned for Y is also
						// used for Y2, which assumes both collections were cleared together by
						// UpdateCustomLabelsYAxis.
						var cl = m_alarmChartArea.AxisY.CustomLabels.Add(YPosition, YPosition + 1, name);
						m_alarmChartArea.AxisY2.CustomLabels.Add(YPosition, YPosition + 1, name);
						var customLabel = m_alarmChartArea.AxisY.CustomLabels[cl];
						var customLabel2 = m_alarmChartArea.AxisY2.CustomLabels[cl];
						// The label takes the colour of the trend pen bound to the same binding
						// path. Without such a trend pen it falls back to dim grey.
						var trendSeriesInfo = m_trendSeries.Find(
							seriesInfo =>
								seriesInfo.PenDataRangeInfo.PenInfo.PenBindBindingHintPath ==
									pen.PenBindBindingHintPath);
						if (trendSeriesInfo != null)
						{
							customLabel.TextColor = trendSeriesInfo.PenDataRangeInfo.PenInfo.LineColor;
							customLabel2.TextColor = trendSeriesInfo.PenDataRangeInfo.PenInfo.LineColor;
						}
						else
						{
							customLabel.TextColor = Color.DimGray;
							customLabel2.TextColor = Color.DimGray;
						}
						YPosition += 1;
					}
				}
			}
			else
			{
				// With no alarm series, a single empty label is still added so the area keeps one
				// row.
				m_alarmChartArea.AxisY.CustomLabels.Add(YPosition, YPosition + 1, string.Empty);
				m_alarmChartArea.AxisY2.CustomLabels.Add(YPosition, YPosition + 1, string.Empty);
			}
			m_alarmChartArea.ReCalc();
		}

		/// <summary>
		/// Sets the axis range to 0..count, or 0..0.1 when there are no series, and clears the
		/// custom labels before UpdateYPosition adds new ones.
		/// </summary>
		private void UpdateCustomLabelsYAxis(Axis axis, int count)
		{
			axis.Minimum = 0;
			axis.Maximum = count != 0 ? count : 0.1;
			axis.CustomLabels.Clear();
			axis.LabelStyle.Font = FontHelper.CreateFont(TrendInfo.AxisValueLabelsFont.Name, TrendInfo.AxisValueLabelsFont.Size, TrendInfo.AxisValueLabelsFont.Style);
			axis.LabelStyle.FontColor = axis.TitleColor;
			axis.LabelStyle.Format = TrendInfo.AxisValueFormat;

			var minValue = axis.View.GetViewMinimum();
			// One grid interval per alarm series; for example, a view of 0..4 with four series
			// gives an interval of 1. With no series the division gives infinity and the fallback
			// of 1 below applies.
			var interval = (axis.View.GetViewMaximum() - minValue) /
				m_alarmSeries.Count;

			// для кейса Pens.Count = 0
			if (interval == 0 || double.IsInfinity(interval))
			{
				interval = 1;
			}

			axis.Interval = interval;
			axis.IntervalType = DateTimeIntervalType.Number;
			axis.MajorGrid.Interval = interval;
			axis.MajorGrid.IntervalType = DateTimeIntervalType.Number;
		}

		/// <summary>
		/// Starts from all visible alarm pens and removes each one already placed on an AxisInfo by
		/// Id, so UpdatePensInfo's choice is kept and only the leftover pens are placed here.
		/// </summary>
		private void AddOtherPens()
		{
			var pens = new List<PenInfo>(m_trendManager.AlarmPens).FindAll(pi => pi.Visible);
			foreach (var axisInfo in m_axisInfos)
			{
				foreach (var pen in axisInfo.Pens)
				{
					var id = pen.Id;
					var penAlarm = pens.Find(p => p.Id == id);
					if (penAlarm != null)
					{
						pens.Remove(penAlarm);
					}
				}
			}

			// A pen joins an existing axis when FindAxis finds one. Otherwise it opens a new
			// secondary axis of its own, so pens sharing a fixed start time share an axis.
			foreach (var penAlarm in pens)
			{
				var axisInfo = FindAxis(penAlarm);
				if (axisInfo != null)
				{
					axisInfo.Pens.Add(penAlarm);
				}
				else
				{
					AddNewAxisWithPen(penAlarm);
				}
			}
		}

		/// <summary>
		/// A new entry always starts with one pen, which keeps the Pens[0] lookup in FindAxis
		/// valid.
		/// </summary>
		private void AddNewAxisWithPen(PenInfo penAlarm)
		{
			var axisInfo = new AxisInfo();
			axisInfo.Pens.Add(penAlarm);
			axisInfo.Color = Color.DimGray;
			axisInfo.Name = GetUniqName();
			m_axisInfos.Add(axisInfo);
		}

		/// <summary>
		/// The names of all current entries are taken, including the empty main name, so the new
		/// name never clashes within this pass.
		/// </summary>
		private string GetUniqName()
		{
			var names = new List<string>();
			m_axisInfos.ForEach(axisInfo => names.Add(axisInfo.Name));
			return CreateUniqueName(names.ToArray(), "SubAxisX");
		}

		/// <summary>
		/// Pens with automatic start time always go on the main axis. Other pens go on the first
		/// secondary axis whose first pen has the same DrawingTimeStartTime; null means no such
		/// axis exists yet.
		/// </summary>
		private AxisInfo FindAxis(PenInfo penInfo)
		{
			if (penInfo.DrawingTimeDrawingStartMode == (int)DrawingStartTimeMode.Automatic)
			{
				return m_axisInfos[0];
			}

			for (var i = 1; i < m_axisInfos.Count; ++i)
			{
				if (m_axisInfos[i].Pens[0].DrawingTimeStartTime == penInfo.DrawingTimeStartTime)
				{
					return m_axisInfos[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Index 0 is skipped, so the main entry survives even when it has no pens.
		/// </summary>
		private void ClearEmptyAxis()
		{
			var forRemove = new List<AxisInfo>();
			for (var i = 1; i < m_axisInfos.Count; ++i)
			{
				if (m_axisInfos[i].Pens.Count == 0)
				{
					forRemove.Add(m_axisInfos[i]);
				}
			}

			foreach (var axis in forRemove)
			{
				m_axisInfos.Remove(axis);
			}
		}

		/// <summary>
		/// Отображение линий границ
		/// </summary>
		private void ShowLimits(object sender, ChartPaintEventArgs e)
		{
			// Limit lines are drawn only when exactly one trend pen is visible and that pen shows
			// its limits; with two or more visible pens nothing is drawn.
			var visiblePen = GetVisibleSinglePen();
			if (visiblePen == null)
			{
				return;
			}

			if (!visiblePen.VisibleLimits)
			{
				return;
			}
			var types =  m_trendManager.GetLimitTypes();
			foreach (var type in types)
			{
				DrawLimit(e.ChartGraphics, visiblePen, type);
			}
		}

		/// <summary>
		/// Отрисовка линий границ
		/// </summary>
		private void DrawLimit(ChartGraphics chartGraphics, PenInfo pen, int limitType)
		{
			// An unassigned limit type draws nothing, and the remaining types are still drawn.
			if (!m_trendManager.LimitIsAssigned(pen, limitType))
			{
				return;
			}

			var limitValue = m_trendManager.GetLimitValue(pen, limitType);
			// GetPositionFromAxis returns chart-relative positions. The line spans the current X
			// view of the trend area, so it follows zoom and scroll.
			var y = (float)chartGraphics.GetPositionFromAxis(m_trendChartArea.Name, AxisName.Y, limitValue);
			var x1 = (float)chartGraphics.GetPositionFromAxis(m_trendChartArea.Name, AxisName.X, m_trendChartArea.AxisX.View.GetViewMinimum());
			var x2 = (float)chartGraphics.GetPositionFromAxis(m_trendChartArea.Name, AxisName.X, m_trendChartArea.AxisX.View.GetViewMaximum());
			Color color;
			float thickness;
			var style = m_trendManager.GetLimitLineStyle(pen, limitType, out color, out thickness);

			var p = new System.Drawing.Pen(color) { DashStyle = style, Width = thickness };
			var ptStart = new PointF(x2, y);
			var ptEnd = new PointF(x1, y);

			// The relative points are converted to pixels before drawing; the GDI pen is disposed
			// right after its single use.
			ptStart = chartGraphics.GetAbsolutePoint(ptStart);
			ptEnd = chartGraphics.GetAbsolutePoint(ptEnd);

			chartGraphics.DrawLine(p, ptStart, ptEnd);
			p.Dispose();
		}

		/// <summary>
		/// Получить видимый Pen, что бы отображать для него линии
		/// </summary>
		/// <returns></returns>
		private PenInfo GetVisibleSinglePen()
		{
			// Returns the single visible trend pen only when it also has VisibleLimits set; with
			// zero or several visible pens it returns null.
			var pens = new List<PenInfo>(m_trendManager.TrendPens).FindAll(pi => pi.Visible);
			if (pens.Count == 1)
			{
				return pens[0].VisibleLimits ? pens[0] : null;
			}
			return null;
		}

		/// <summary>
		/// Отображение шкалы
		/// </summary>
		private void UpdateChartRulers()
		{
			// Scales the trend area from m_trendSeries, so UpdateSeriesTrend must run first.
			m_trendChartArea.BorderStyle = ChartDashStyle.Solid;

			if (TrendInfo.LightPenStyle == (int)LightPenStyle.Crosshair)
			{
				ChartAreaHelper.SetYLightPenStyle(m_trendChartArea);
			}

			// Получаем трэндовую серию, по которой будем определять диапазон значений
			var defaultSeries = GetSeriesForDefaultProperties();
			if (defaultSeries.Length == 0)
			{
				SetPrimaryAxisDefaultColor();
				return;
			}

			// GetSeriesForDefaultProperties always returns at least one series, falling back to a
			// synthetic one, so m_defaultTrendSeries is set before the sub-axis code reads it.
			m_defaultTrendSeries = defaultSeries[0];

			var min = double.MaxValue;
			var max = double.MinValue;

			foreach (var series in defaultSeries)
			{
				if (min > series.PenDataRangeInfo.Min)
				{
					min = series.PenDataRangeInfo.Min;
				}
				if (max < series.PenDataRangeInfo.Max)
				{
					max = series.PenDataRangeInfo.Max;
				}
			}

			// Округление max/min значений
			CalculateRoundingMinMax(max, min, out var newMax, out var newMin);

			// The primary axes are enabled and scaled here before SetScaleSubAxis reads their
			// Enabled flags and ranges. BuildSubAxes then styles the sub-axes by the names that
			// SetScaleSubAxis stored on the series.
			SetScalePrimaryAxis(m_defaultTrendSeries, newMin, newMax);
			SetScaleSubAxis();

			ChartAreaHelper.UpdateCustomLabels(m_trendChartArea.AxisX, TrendInfo);
			ChartAreaHelper.UpdateCustomLabels(m_trendChartArea.AxisX2, TrendInfo);
			ChartAreaHelper.SetAxisYCommonProperties(m_trendChartArea.AxisY, TrendInfo);
			ChartAreaHelper.SetAxisYCommonProperties(m_trendChartArea.AxisY2, TrendInfo);
			BuildSubAxes();
			// Stacked column series are left out of this count; when only one other series
			// remains, the axes keep their default border colours.
			if (GetUniqueDefaultTrendSeries(defaultSeries).Count == 1)
			{
				SetPrimaryAxisDefaultColor();
			}
			else
			{
				SetPrimaryAxisColor();
			}

			m_trendChartArea.ReCalc();
		}

		/// <summary>
		/// Filters out StackedColumn and StackedColumn100 series, including the shadow copies that
		/// UpdateSeriesTrend adds when stacked series exist.
		/// </summary>
		private static List<SeriesInfo> GetUniqueDefaultTrendSeries(IEnumerable<SeriesInfo> defaultSeries)
		{
			return defaultSeries
				.Where(seriesInfo => seriesInfo.Series.Type != SeriesChartType.StackedColumn && seriesInfo.Series.Type != SeriesChartType.StackedColumn100)
				.ToList();
		}

		/// <summary>
		/// Округление
		/// </summary>
		private static void CalculateRoundingMinMax(double max, double min, out double roundMax, out double roundMin)
		{
			// Arguments are swapped so the larger value is always passed to RoundHelper.Round
			// first.
			if (max < min)
			{
				RoundHelper.Round(min, max, true, out roundMax, out roundMin);
				return;
			}
			RoundHelper.Round(max, min, true, out roundMax, out roundMin);
		}

		/// <summary>
		/// Sets all four trend axes to the border style taken from TrendInfo, with no pen colour.
		/// </summary>
		private void SetPrimaryAxisDefaultColor()
		{
			ChartAreaHelper.UpdateAxisBorder(m_trendChartArea.AxisX, TrendInfo);
			ChartAreaHelper.UpdateAxisBorder(m_trendChartArea.AxisX2, TrendInfo);
			ChartAreaHelper.UpdateAxisBorder(m_trendChartArea.AxisY, TrendInfo);
			ChartAreaHelper.UpdateAxisBorder(m_trendChartArea.AxisY2, TrendInfo);
		}

		/// <summary>
		/// An axis takes the default series' line colour only when exactly one distinct pen name
		/// sits directly on it without a sub-axis; with zero or several it takes the grid colour.
		/// </summary>
		private void SetPrimaryAxisColor()
		{
			m_trendChartArea.AxisX.LineColor = GetSriesOnPrimaryAxis(m_trendChartArea.AxisX) ==
				1 ? m_defaultTrendSeries.PenDataRangeInfo.PenInfo.LineColor : TrendInfo.GridColor;
			m_trendChartArea.AxisX2.LineColor = GetSriesOnPrimaryAxis(m_trendChartArea.AxisX2) ==
				1 ? m_defaultTrendSeries.PenDataRangeInfo.PenInfo.LineColor : TrendInfo.GridColor;
			m_trendChartArea.AxisY.LineColor = GetSriesOnPrimaryAxis(m_trendChartArea.AxisY) ==
				1 ? m_defaultTrendSeries.PenDataRangeInfo.PenInfo.LineColor : TrendInfo.GridColor;
			m_trendChartArea.AxisY2.LineColor = GetSriesOnPrimaryAxis(m_trendChartArea.AxisY2) ==
				1 ? m_defaultTrendSeries.PenDataRangeInfo.PenInfo.LineColor : TrendInfo.GridColor;
		}

		/// <summary>
		/// Counts series of distinct pen name that sit on the primary axis with no sub-axis. The Y
		/// branches test the Y axis type.
		/// </summary>
		private int GetSriesOnPrimaryAxis(Dundas.Charting.WinControl.Axis axis)
		{
			var value = 0;
			// Grouping by pen name counts an original series and its shadow copy as one, since the
			// copy keeps the pen name.
			var grouped = from seriesInfo in m_trendSeries
						  group seriesInfo by seriesInfo.PenDataRangeInfo.PenInfo.Name into @group
						  select @group.First();
			foreach (var seriesInfo in grouped)
			{
				if (axis.Type == AxisName.X && seriesInfo.Series.XAxisType == AxisType.Primary && seriesInfo.Series.XSubAxisName == string.Empty)
				{
					value++;
				}
				else if (axis.Type == AxisName.X2 && seriesInfo.Series.XAxisType == AxisType.Primary && seriesInfo.Series.XSubAxisName == string.Empty)
				{
					value++;
				}
				else if (axis.Type == AxisName.Y && seriesInfo.Series.YAxisType == AxisType.Primary && seriesInfo.Series.YSubAxisName == string.Empty)
				{
					value++;
				}
				else if (axis.Type == AxisName.Y2 && seriesInfo.Series.YAxisType == AxisType.Primary && seriesInfo.Series.YSubAxisName == string.Empty)
				{
					value++;
				}
			}
			return value;
		}

		/// <summary>
		/// Масштабирование добавочных осей
		/// </summary>
		private void SetScaleSubAxis()
		{
			// All trend sub-axes are cleared before they are rebuilt, so series still carrying an
			// old sub-axis name are re-assigned below.
			m_trendChartArea.AxisX.SubAxes.Clear();
			m_trendChartArea.AxisX2.SubAxes.Clear();
			m_trendChartArea.AxisY.SubAxes.Clear();
			m_trendChartArea.AxisY2.SubAxes.Clear();

			// Получаем трэндовые серии
			var otherTrendSeries = GetWithoutDefaultSeries(GetSeriesWithDifferentStartTimesAndLimits());

			// Находим глобальные минимальные и максимальные значения
			var globalMin = double.MaxValue;
			// The global range spans every trend series, including hidden and shadow ones, and is
			// the base that GetMinimum and GetMaximum widen or replace for each sub-axis.
			var globalMax = double.MinValue;
			foreach (var trendSerie in m_trendSeries)
			{
				if (globalMin > trendSerie.PenDataRangeInfo.Min)
				{
					globalMin = trendSerie.PenDataRangeInfo.Min;
				}
				if (globalMax < trendSerie.PenDataRangeInfo.Max)
				{
					globalMax = trendSerie.PenDataRangeInfo.Max;
				}
			}

			// Спаренное смещение и лимиты
			foreach (var otherSeries in otherTrendSeries)
			{
				// This group gets both a time sub-axis and a value sub-axis. On each pair of axes
				// the secondary one is handled first and the primary one second, so the axis type
				// ends up Primary when both are enabled.
				if (m_trendChartArea.AxisX2.Enabled == AxisEnabled.True)
				{
					SetSubAxisX(m_trendChartArea.AxisX2, otherSeries);
					otherSeries.Series.XAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisX.Enabled == AxisEnabled.True)
				{
					SetSubAxisX(m_trendChartArea.AxisX, otherSeries);
					otherSeries.Series.XAxisType = AxisType.Primary;
				}

				if (m_trendChartArea.AxisY2.Enabled == AxisEnabled.True)
				{
					SetSubAxisY(m_trendChartArea.AxisY2, otherSeries, globalMin, globalMax);
					otherSeries.Series.YAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisY.Enabled == AxisEnabled.True)
				{
					SetSubAxisY(m_trendChartArea.AxisY, otherSeries, globalMin, globalMax);
					otherSeries.Series.YAxisType = AxisType.Primary;
				}
			}

			// Спаренное смещение
			otherTrendSeries = GetWithoutDefaultSeries(GetSeriesWithDifferentStartTimesAndWithoutLimits());
			foreach (var otherSeries in otherTrendSeries)
			{
				if (m_trendChartArea.AxisX2.Enabled == AxisEnabled.True)
				{
					SetSubAxisX(m_trendChartArea.AxisX2, otherSeries);
					otherSeries.Series.XAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisX.Enabled == AxisEnabled.True)
				{
					SetSubAxisX(m_trendChartArea.AxisX, otherSeries);
					otherSeries.Series.XAxisType = AxisType.Primary;
				}
			}

			// Спаренные лимиты
			otherTrendSeries = GetWithoutDefaultSeries(GetSeriesWithLimitsAndWithoutStartTime());
			foreach (var otherSeries in otherTrendSeries)
			{
				if (m_trendChartArea.AxisY2.Enabled == AxisEnabled.True)
				{
					SetSubAxisY(m_trendChartArea.AxisY2, otherSeries, globalMin, globalMax);
					otherSeries.Series.YAxisType = AxisType.Secondary;
				}
			}
			foreach (var otherSeries in otherTrendSeries)
			{
				if (m_trendChartArea.AxisY.Enabled == AxisEnabled.True)
				{
					SetSubAxisY(m_trendChartArea.AxisY, otherSeries, globalMin, globalMax);
					otherSeries.Series.YAxisType = AxisType.Primary;
				}
			}
		}

		private static void CheckAxisMinMaxValues(ref double min, ref double max)
		{
			// Чтобы min и max не были равны, иначе будет пустая область
			if (!(max - min < double.Epsilon))
			{
				return;
			}
			// When the range is empty, it is widened by 0.000001 on each side. For example, min =
			// max = 5 becomes 4.999999 .. 5.000001.
			var tmp = max - 0.000001;
			max = min + 0.000001;
			min = tmp;
		}

		/// <summary>
		/// Масштабирование основных осей
		/// </summary>
		private void SetScalePrimaryAxis(SeriesInfo trendSeriesInfo, double min, double max)
		{
			var minX = trendSeriesInfo.PenDataRangeInfo.StartTime.ToOADate();
			var maxX = trendSeriesInfo.PenDataRangeInfo.EndTime.ToOADate();

			var minY = GetMinimum(trendSeriesInfo, min);
			var maxY = GetMaximum(trendSeriesInfo, max);

			// The axes are enabled on both sides only when the orientation is TwoSides; later
			// steps check these Enabled flags to decide which axes get sub-axes.
			ChartAreaHelper.UpdateTimeAxisEnable(m_trendChartArea, TrendInfo, TrendInfo.AxisTimeOrientation == (int)AxisXOrientation.TwoSides);
			ChartAreaHelper.UpdateValueAxisEnable(m_trendChartArea, TrendInfo, TrendInfo.AxisValueOrientation == (int)AxisYOrientation.TwoSides);

			CheckAxisMinMaxValues(ref minY, ref maxY);

			m_trendChartArea.AxisX.Minimum = minX;
			m_trendChartArea.AxisX.Maximum = maxX;
			m_trendChartArea.AxisX2.Minimum = minX;
			m_trendChartArea.AxisX2.Maximum = maxX;

			m_trendChartArea.AxisY.Minimum = minY;
			m_trendChartArea.AxisY.Maximum = maxY;
			m_trendChartArea.AxisY2.Minimum = minY;
			m_trendChartArea.AxisY2.Maximum = maxY;
		}

		/// <summary>
		/// Looks up the sub-axes by the names that SetScaleSubAxis stored on the series, using the
		/// same three groups in the same order, and only applies the label and line styling.
		/// </summary>
		private void BuildSubAxes()
		{
			// Спаренное смещение и лимиты
			var otherTrendSeries = GetWithoutDefaultSeries(GetSeriesWithDifferentStartTimesAndLimits());
			foreach (var otherSeries in otherTrendSeries)
			{
				if (m_trendChartArea.AxisX2.Enabled == AxisEnabled.True)
				{
					BuildSubAxisX(m_trendChartArea.AxisX2, otherSeries);
					otherSeries.Series.XAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisX.Enabled == AxisEnabled.True)
				{
					BuildSubAxisX(m_trendChartArea.AxisX, otherSeries);
					otherSeries.Series.XAxisType = AxisType.Primary;
				}

				if (m_trendChartArea.AxisY2.Enabled == AxisEnabled.True)
				{
					BuildSubAxisY(m_trendChartArea.AxisY2, otherSeries);
					otherSeries.Series.YAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisY.Enabled == AxisEnabled.True)
				{
					BuildSubAxisY(m_trendChartArea.AxisY, otherSeries);
					otherSeries.Series.YAxisType = AxisType.Primary;
				}
			}

			// Спаренное смещение
			otherTrendSeries = GetWithoutDefaultSeries(GetSeriesWithDifferentStartTimesAndWithoutLimits());
			foreach (var otherSeries in otherTrendSeries)
			{
				if (m_trendChartArea.AxisX2.Enabled == AxisEnabled.True)
				{
					BuildSubAxisX(m_trendChartArea.AxisX2, otherSeries);
					otherSeries.Series.XAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisX.Enabled == AxisEnabled.True)
				{
					BuildSubAxisX(m_trendChartArea.AxisX, otherSeries);
					otherSeries.Series.XAxisType = AxisType.Primary;
				}
			}

			// Спаренные лимиты
			otherTrendSeries = GetWithoutDefaultSeries(GetSeriesWithLimitsAndWithoutStartTime());
			foreach (var otherSeries in otherTrendSeries)
			{
				if (m_trendChartArea.AxisY2.Enabled == AxisEnabled.True)
				{
					BuildSubAxisY(m_trendChartArea.AxisY2, otherSeries);
					otherSeries.Series.YAxisType = AxisType.Secondary;
				}
				if (m_trendChartArea.AxisY.Enabled == AxisEnabled.True)
				{
					BuildSubAxisY(m_trendChartArea.AxisY, otherSeries);
					otherSeries.Series.YAxisType = AxisType.Primary;
				}
			}
		}

		/// <summary>
		/// Reuses the main axis or a matching sub-axis when the value range matches and the pen is
		/// of the same name as a series already there. Otherwise it creates a new sub-axis. The
		/// title is the visible name plus the unit, such as "Pressure, bar".
		/// </summary>
		private void SetSubAxisY(Dundas.Charting.WinControl.Axis mainAxis, SeriesInfo info, double min, double max)
		{
			var found = FindAxisY(mainAxis, info, min, max);
			if (found != null)
			{
				// На основной оси
				if (found.Type == mainAxis.Type)
				{
					info.Series.YAxisType = AxisType.Primary;
				}
				else // На дополнительной
				{
					info.Series.YSubAxisName = found.Name;
				}
				return;
			}

			// An enabled sub-axis with the same value range that already carries a series of the
			// same pen name is shared. Otherwise a new sub-axis is added under a unique name.
			var foundSubAxis = FindSubAxisY(mainAxis, info, min, max);

			if (foundSubAxis == null)
			{
				foundSubAxis = new SubAxis(GetNewAxisName(mainAxis));
				mainAxis.SubAxes.Add(foundSubAxis);
			}

			foundSubAxis.Enabled = AxisEnabled.True;
			foundSubAxis.TitleColor = info.Series.Color;
			var pen = info.PenDataRangeInfo.PenInfo;
			var nm = !string.IsNullOrEmpty(pen.VisibleNameValue) ? pen.VisibleNameValue : pen.Name;
			if (!string.IsNullOrEmpty(pen.UnitValue))
			{
				nm += ", " + pen.UnitValue;
			}
			foundSubAxis.Title = nm;
			foundSubAxis.Minimum = info.PenDataRangeInfo.StartTime.ToOADate();
			foundSubAxis.Maximum = info.PenDataRangeInfo.EndTime.ToOADate();
			foundSubAxis.LineColor = info.PenDataRangeInfo.PenInfo.LineColor;
			foundSubAxis.LineStyle = ChartDashStyle.Solid;
			foundSubAxis.LineWidth = TrendInfo.GridLineWidth;
			foundSubAxis.LabelStyle.Font = FontHelper.CreateFont(TrendInfo.AxisValueLabelsFont.Name, TrendInfo.AxisValueLabelsFont.Size, TrendInfo.AxisValueLabelsFont.Style);
			foundSubAxis.LabelStyle.FontColor = TrendInfo.AxisValueLabelsColor;
			foundSubAxis.MajorGrid.Enabled = false;

			info.Series.YSubAxisName = foundSubAxis.Name;

			// The final range is the pen's value range, not its time range. CheckAxisMinMaxValues
			// keeps it from being empty.
			var newMin = GetMinimum(info, min);
			var newMax = GetMaximum(info, max);
			CheckAxisMinMaxValues(ref newMin, ref newMax);

			foundSubAxis.Minimum = newMin;
			foundSubAxis.Maximum = newMax;
		}

		/// <summary>
		/// Находит ось Y для Pen
		/// </summary>
		private Dundas.Charting.WinControl.Axis FindAxisY(Dundas.Charting.WinControl.Axis mainAxis, SeriesInfo info, double min, double max)
		{
			// Returns the main axis only when its current range equals this pen's computed range
			// and CheckCopyY holds for the main axis name; otherwise it returns null.
			var minValue = GetMinimum(info, min);
			var maxValue = GetMaximum(info, max);

			if ((mainAxis.Minimum != minValue) || (mainAxis.Maximum != maxValue)
				|| !CheckCopyY(mainAxis.Name, info))
			{
				return null;
			}
			return mainAxis;
		}

		/// <summary>
		/// Находит ось Y для Pen
		/// </summary>
		private SubAxis FindSubAxisY(Dundas.Charting.WinControl.Axis mainAxis, SeriesInfo info, double min, double max)
		{
			// Exact double comparison is used, so a sub-axis is shared only when its range was
			// computed the same way.
			var minValue = GetMinimum(info, min);
			var maxValue = GetMaximum(info, max);

			return mainAxis.SubAxes.Cast<SubAxis>().FirstOrDefault(
				subAxis => (subAxis.Minimum == minValue) && (subAxis.Maximum == maxValue) &&
							(subAxis.Enabled == AxisEnabled.True) && CheckCopyY(subAxis.Name, info));
		}

		/// <summary>
		/// True when a different pen (other Id) with the same Name already has the given Y
		/// sub-axis. Shadow copies keep the name with a new Id, so they land on their original's
		/// axis.
		/// </summary>
		private bool CheckCopyY(string subAxisName, SeriesInfo info)
		{
			return m_trendSeries.Any(trendInfo =>
						trendInfo.PenDataRangeInfo.PenInfo.Id != info.PenDataRangeInfo.PenInfo.Id &&
						trendInfo.PenDataRangeInfo.PenInfo.Name == info.PenDataRangeInfo.PenInfo.Name &&
						(!string.IsNullOrEmpty(trendInfo.Series.YSubAxisName) &&
							(trendInfo.Series.YSubAxisName == subAxisName)));
		}

		/// <summary>
		/// Same reuse-or-create logic as SetSubAxisY, but matching on the pen's start and end
		/// times. The new sub-axis gets the pen's line colour and the time label font.
		/// </summary>
		private void SetSubAxisX(Dundas.Charting.WinControl.Axis mainAxis, SeriesInfo info)
		{
			var found = FindAxisX(mainAxis, info);
			if (found != null)
			{
				// На основной оси
				if (found.Type == mainAxis.Type)
				{
					info.Series.XAxisType = AxisType.Primary;
				}
				else // На дополнительной
				{
					info.Series.XSubAxisName = found.Name;
				}
				return;
			}

			var foundSubAxis = FindSubAxisX(mainAxis, info);

			if (foundSubAxis == null)
			{
				foundSubAxis = new SubAxis(GetNewAxisName(mainAxis));
				mainAxis.SubAxes.Add(foundSubAxis);
			}

			foundSubAxis.Enabled = AxisEnabled.True;
			foundSubAxis.TitleColor = Color.Red;
			foundSubAxis.Minimum = info.PenDataRangeInfo.StartTime.ToOADate();
			foundSubAxis.Maximum = info.PenDataRangeInfo.EndTime.ToOADate();
			foundSubAxis.LineColor = info.PenDataRangeInfo.PenInfo.LineColor;
			foundSubAxis.LineStyle = ChartDashStyle.Solid;
			foundSubAxis.LineWidth = TrendInfo.GridLineWidth;
			foundSubAxis.LabelStyle.Font = FontHelper.CreateFont(TrendInfo.AxisTimeLabelsFont.Name, TrendInfo.AxisTimeLabelsFont.Size, TrendInfo.AxisTimeLabelsFont.Style);
			foundSubAxis.LabelStyle.FontColor = TrendInfo.AxisTimeLabelsColor;
			foundSubAxis.MajorGrid.Enabled = false;

			foundSubAxis.Minimum = info.PenDataRangeInfo.StartTime.ToOADate();
			foundSubAxis.Maximum = info.PenDataRangeInfo.EndTime.ToOADate();
			info.Series.XSubAxisName = foundSubAxis.Name;
		}

		/// <summary>
		/// Находит ось X для Pen
		/// </summary>
		private Dundas.Charting.WinControl.Axis FindAxisX(Dundas.Charting.WinControl.Axis mainAxis, SeriesInfo info)
		{
			// Both bounds must match the pen's time range exactly as OLE Automation dates.
			if (mainAxis.Minimum == info.PenDataRangeInfo.StartTime.ToOADate())
			{
				if (mainAxis.Maximum == info.PenDataRangeInfo.EndTime.ToOADate() && CheckCopyX(mainAxis.Name, info))
				{
					return mainAxis;
				}
			}
			return null;
		}

		/// <summary>
		/// Находит ось X для Pen
		/// </summary>
		private SubAxis FindSubAxisX(Dundas.Charting.WinControl.Axis mainAxis, SeriesInfo info)
		{
			// Returns the first enabled sub-axis of the main axis whose range equals the pen's
			// time range and that already holds a series of the same pen name.
			return mainAxis.SubAxes.Cast<SubAxis>().FirstOrDefault(subAxis =>
				{
					if (subAxis.Minimum == info.PenDataRangeInfo.StartTime.ToOADate())
					{
						if (subAxis.Maximum == info.PenDataRangeInfo.EndTime.ToOADate() && subAxis.Enabled == AxisEnabled.True)
						{
							// The copy check here uses the sub-axis name.
							return CheckCopyX(subAxis.Name, info);
						}
					}
					return false;
				});
		}

		/// <summary>
		/// Same rule as CheckCopyY, applied to the X sub-axis name.
		/// </summary>
		private bool CheckCopyX(string axisName, SeriesInfo info)
		{
			return m_trendSeries.Any(trendInfo =>
					trendInfo.PenDataRangeInfo.PenInfo.Id != info.PenDataRangeInfo.PenInfo.Id &&
					trendInfo.PenDataRangeInfo.PenInfo.Name == info.PenDataRangeInfo.PenInfo.Name &&
					(!string.IsNullOrEmpty(trendInfo.Series.XSubAxisName) && (trendInfo.Series.XSubAxisName == axisName)));
		}

		/// <summary>
		/// Looks the sub-axis up by the name the series got in SetSubAxisY, so it must run after
		/// SetScaleSubAxis.
		/// </summary>
		private void BuildSubAxisY(Dundas.Charting.WinControl.Axis mainAxis, SeriesInfo info)
		{
			ChartAreaHelper.SetAxisYCommonProperties(mainAxis.SubAxes[info.Series.YSubAxisName], TrendInfo);
		}

		private void BuildSubAxisX(Dundas.Charting.WinControl.Axis mainAxis, SeriesInfo info)
		{
			ChartAreaHelper.UpdateCustomLabels(mainAxis.SubAxes[info.Series.XSubAxisName], TrendInfo);
		}

		/// <summary>
		/// Works only for the four trend axes; any other axis throws NotSupportedException. The
		/// main axis name is included in the taken names, so a sub-axis never takes it.
		/// </summary>
		private string GetNewAxisName(Dundas.Charting.WinControl.Axis mainAxis)
		{
			var baseName = string.Empty;
			if (mainAxis == m_trendChartArea.AxisX)
			{
				baseName = "SubAxisX";
			}
			else if (mainAxis == m_trendChartArea.AxisX2)
			{
				baseName = "SubAxisX2";
			}
			else if (mainAxis == m_trendChartArea.AxisY)
			{
				baseName = "SubAxisY";
			}
			else if (mainAxis == m_trendChartArea.AxisY2)
			{
				baseName = "SubAxisY2";
			}

			if (baseName == string.Empty)
			{
				throw new NotSupportedException("Нельзя применять к второстепенным осям");
			}

			var names = new List<string> { mainAxis.Name };
			names.AddRange(mainAxis.SubAxes.Cast<Dundas.Charting.WinControl.Axis>().Select(axis => axis.Name));

			return CreateUniqueName(names.ToArray(), baseName);
		}

		/// <summary>
		/// Удаление DefaultSeries
		/// </summary>
		private SeriesInfo[] GetWithoutDefaultSeries(IEnumerable<SeriesInfo> trendSeriesInfos)
		{
			// Removes the default series and every other series with the same pen name, such as
			// its shadow copy, so those stay on the primary axes.
			var trendSeries = new List<SeriesInfo>(trendSeriesInfos);
			trendSeries.Remove(m_defaultTrendSeries);
			// i-- after RemoveAt keeps the index on the element that moved into the freed slot.
			for (var i = 0; i < trendSeries.Count; ++i)
			{
				if (trendSeries[i].PenDataRangeInfo.PenInfo.Name == m_defaultTrendSeries.PenDataRangeInfo.PenInfo.Name)
				{
					trendSeries.RemoveAt(i--);
				}
			}
			return trendSeries.ToArray();
		}

		/// <summary>
		/// Order of precedence: the pen's own custom high limit, then the trend's custom high
		/// limit, then the given max raised to any assigned limit. For example, a max of 80 with
		/// limits 90 and 70 returns 90.
		/// </summary>
		private double GetMaximum(SeriesInfo trendSeriesInfo, double max)
		{
			var pen = trendSeriesInfo.PenDataRangeInfo.PenInfo;
			if (pen.LimitMode == (int)LimitMode.Customize)
			{
				return pen.HiLimitValue;
			}

			if (TrendInfo.LimitMode == (int)LimitMode.Customize)
			{
				return TrendInfo.HiLimitValue;
			}

			// Limits are used only for pens the trend manager still lists, checked by Id.
			var types = m_trendManager.GetLimitTypes();
			foreach (var type in types)
			{
				if (m_trendManager.Pens.Any(p => p.Id == pen.Id) && m_trendManager.LimitIsAssigned(pen, type))
				{
					max = Math.Max(max, m_trendManager.GetLimitValue(pen, type));
				}
			}

			return max;
		}

		/// <summary>
		/// Mirror of GetMaximum: pen custom low, trend custom low, or min lowered to the smallest
		/// assigned limit.
		/// </summary>
		private double GetMinimum(SeriesInfo trendSeriesInfo, double min)
		{
			var pen = trendSeriesInfo.PenDataRangeInfo.PenInfo;
			if (pen.LimitMode == (int)LimitMode.Customize)
			{
				return pen.LoLimitValue;
			}

			if (TrendInfo.LimitMode == (int)LimitMode.Customize)
			{
				return TrendInfo.LoLimitValue;
			}

			var types = m_trendManager.GetLimitTypes();
			foreach (var type in types)
			{
				if (m_trendManager.Pens.Any(p => p.Id == pen.Id) && m_trendManager.LimitIsAssigned(pen, type))
				{
					min = Math.Min(min, m_trendManager.GetLimitValue(pen, type));
				}
			}

			return min;
		}

		/// <summary>
		/// Поиск даты, ближайшей к текущей
		/// </summary>
		private DateTime DateTimeNearestToNow(DateTime defaultValue)
		{
			// Returns the start of the trend AxisX sub-axis that began most recently before now;
			// sub-axes starting in the future are skipped. For example, at 12:00 with starts of
			// 10:00, 11:30 and 12:30, it returns 11:30. Without a match it returns defaultValue.
			var dt = DateTime.UtcNow;
			var accuracy = TimeSpan.MaxValue;
			Dundas.Charting.WinControl.Axis res = null;
			foreach (Axis axis in m_trendChartArea.AxisX.SubAxes)
			{
				var newAccuracy = dt - DateTime.FromOADate(axis.Minimum);
				// A sub-axis starting in the future is skipped.
				if (newAccuracy < TimeSpan.Zero || newAccuracy >= accuracy)
				{
					continue;
				}
				accuracy = newAccuracy;
				res = axis;
			}

			return (res != null) ? DateTime.FromOADate(res.Minimum) : defaultValue;
		}

		/// <summary>
		/// Очистка графика
		/// </summary>
		public void ClearSeriesTrend()
		{
			// Clears the points of every series in both areas; the series stay in the chart.
			foreach (Series series in m_chart.Series)
			{
				series.Points.Clear();
			}
		}

		/// <summary>
		/// Заполнение графика точками
		/// </summary>
		private void UpdateSeriesTrend()
		{
			// Rebuilds m_trendSeries from the visible trend pens; series are keyed by pen Id
			// string, as in the alarm area.
			m_trendSeries.Clear();
			var shadowSeriesInfos = new List<SeriesInfo>();
			foreach (var pen in m_trendManager.GetTrendDataProviderPens())
			{
				if (!pen.Visible)
				{
					continue;
				}

				DateTime timePoint;
				var data = m_trendManager.GetTrendDataProviderData(pen, out timePoint);
				// The series' sub-axis settings are reset before reuse, so SetScaleSubAxis can
				// assign them afresh.
				var series = SeriesHelper.GetChartSeries(m_chart.Series, pen.Id.ToString(), m_trendChartArea.Name);

				SeriesHelper.ClearAxisInfoSeries(series);

				var seriesInfo = new SeriesInfo
				{
					Series = series,
					PenDataRangeInfo = data
				};
				m_trendSeries.Add(seriesInfo);
				series.Name = pen.Id.ToString();

				var count = data.DataPointInfos.Length;
				SeriesHelper.RemoveOldDataPoints(series, timePoint.ToOADate(), count);
				SeriesHelper.FillingSeries(series, pen);
				for (var k = 0; k < count; ++k)
				{
					DataPointLoaderHelper.FillDataPoint(SeriesHelper.GetSeriesDataPoint(series, k), data.DataPointInfos[k]);
				}

				// На основе одной точки строим нужное количество по тренду, что бы нарисовать LimitRange 
				SeriesHelper.BuildPointForCompleteSeries(seriesInfo);
			}

			// When any series is stacked, every trend series gets a shadow copy with a new Guid as
			// its Id. The pen data is copied shallowly, so the original pen keeps its Id and the
			// copy keeps the pen name.
			if (m_trendSeries.Any(seriesInfo => seriesInfo.Series.Type == SeriesChartType.StackedColumn || seriesInfo.Series.Type == SeriesChartType.StackedColumn100))
			{
				foreach (var trendSeries in m_trendSeries)
				{
					var guid = Guid.NewGuid();
					var penRange = SeriesHelper.CreateShallowCopy(trendSeries.PenDataRangeInfo);
					penRange.PenInfo = SeriesHelper.CreateShallowCopy(trendSeries.PenDataRangeInfo.PenInfo);
					penRange.PenInfo.Id = guid;
					var seriesInfo = new SeriesInfo
					{
						Series = SeriesHelper.CopySeries(trendSeries.Series, guid.ToString()),
						PenDataRangeInfo = penRange
					};
					shadowSeriesInfos.Add(seriesInfo);
				}
			}

			foreach (var seriesInfo in shadowSeriesInfos)
			{
				m_trendSeries.Add(seriesInfo);
			}

			// Удаляем ненужные серии из загруженных
			RemoveUnusedSeriesFromChart();

			// Подгружаем серии к графику
			SeriesHelper.ClearSeries(m_chart.Series, m_trendChartArea.Name);
			// Only visible pens are re-added; the shadow copies carry the Visible flag of the pen
			// they were copied from.
			foreach (var seriesInfo in m_trendSeries)
			{
				if (seriesInfo.PenDataRangeInfo.PenInfo.Visible)
				{
					m_chart.Series.Add(seriesInfo.Series);
				}
			}
		}

		/// <summary>
		/// Удаление серий, которые до этого уже были загружены в чарт.
		/// </summary>
		private void RemoveUnusedSeriesFromChart()
		{
			// When the number of series in the trend area equals m_trendSeries.Count, nothing is
			// removed; otherwise, series whose name matches no current pen Id are removed.
			var createdSeries = m_chart.Series.Cast<Series>().Where(series => series.ChartArea == m_trendChartArea.Name).ToList();
			if (createdSeries.Count == m_trendSeries.Count)
			{
				return;
			}

			var seriesList = new List<Series>();
			foreach (var series in createdSeries)
			{
				if (!m_trendSeries.Exists(seriesInfo =>
					seriesInfo.PenDataRangeInfo.PenInfo.Id.ToString() == series.Name))
				{
					seriesList.Add(series);
				}
			}

			foreach (var series in seriesList)
			{
				m_chart.Series.Remove(series);
			}
		}

		/// <summary>
		/// Picks the default series group in this order: automatic start with automatic limits;
		/// automatic start with custom limits; own start with automatic limits; own start with
		/// custom limits. If all are empty, it builds one synthetic series from the trend's Lo/Hi
		/// limits, covering one time span that ends at the offset base time.
		/// </summary>
		private SeriesInfo[] GetSeriesForDefaultProperties()
		{
			// Spectrogram
			var seriesSpectrogram = GetSeriesWithDefaultProperties();
			if (seriesSpectrogram.Length != 0)
			{
				return seriesSpectrogram;
			}

			// Лимиты определены в ПроектСтенде
			var seriesWithLimitsAndWithoutStartTime = GetSeriesWithLimitsAndWithoutStartTime();
			if (seriesWithLimitsAndWithoutStartTime.Length != 0)
			{
				return seriesWithLimitsAndWithoutStartTime;
			}

			// спаренный тренд +/- номинал
			var seriesWithDifferentStartTimesAndWithoutLimits = GetSeriesWithDifferentStartTimesAndWithoutLimits();
			if (seriesWithDifferentStartTimesAndWithoutLimits.Length != 0)
			{
				return seriesWithDifferentStartTimesAndWithoutLimits;
			}

			// спаренный тренд c лимитами
			var seriesWithDifferentStartTimesAndLimits = GetSeriesWithDifferentStartTimesAndLimits();
			if (seriesWithDifferentStartTimesAndLimits.Length != 0)
			{
				return seriesWithDifferentStartTimesAndLimits;
			}

			// The synthetic series gets a new empty PenInfo, so its pen name is the default and it
			// matches no real pen.
			var series = new SeriesInfo
			{
				PenDataRangeInfo = new PenDataRangeInfo(),
				Series = new Series(string.Empty, 0)
			};
			series.PenDataRangeInfo.Min = TrendInfo.LoLimitValue;
			series.PenDataRangeInfo.Max = TrendInfo.HiLimitValue;
			series.PenDataRangeInfo.PenInfo = new PenInfo();
			var baseTime = GetOffsetBaseTime();
			series.PenDataRangeInfo.StartTime = baseTime - m_trendManager.GetTimeSpan(baseTime);
			series.PenDataRangeInfo.EndTime = baseTime;

			return new[] { series };
		}

		/// <summary>
		/// Adds AxisTimeOffset hundredths of the span, rounded to the nearest tick. For example, a
		/// 1 hour span with an offset of 10 adds 6 minutes.
		/// </summary>
		private DateTime GetOffsetTime(DateTime timePoint)
		{
			var timeInterval = m_trendManager.GetTimeSpan(timePoint);
			return timePoint +
				new TimeSpan(Convert.ToInt64((timeInterval.Ticks / 100.0 * TrendInfo.AxisTimeOffset) + 0.5));
		}

		/// <summary>
		/// The offset is applied to the current UTC time.
		/// </summary>
		public DateTime GetOffsetTime()
		{
			return GetOffsetTime(DateTime.UtcNow);
		}

		/// <summary>
		/// Uses the construction-time point, so the result stays fixed between calls unless the
		/// span or offset settings change.
		/// </summary>
		private DateTime GetOffsetBaseTime()
		{
			return GetOffsetTime(m_baseCurrentTimePoint);
		}

		/// <summary>
		/// These four filters split the visible trend series by two flags: automatic versus own
		/// start time, and automatic versus other limit modes. Each visible series is in exactly
		/// one of them.
		/// </summary>
		private SeriesInfo[] GetSeriesWithDefaultProperties()
		{
			return m_trendSeries.FindAll(series => series.PenDataRangeInfo.PenInfo.DrawingTimeDrawingStartMode == (int)DrawingStartTimeMode.Automatic
					&& series.PenDataRangeInfo.PenInfo.LimitMode == (int)LimitMode.Automatic).FindAll(series => series.PenDataRangeInfo.PenInfo.Visible).ToArray();
		}

		private SeriesInfo[] GetSeriesWithDifferentStartTimesAndLimits()
		{
			return m_trendSeries.FindAll(series => series.PenDataRangeInfo.PenInfo.DrawingTimeDrawingStartMode != (int)DrawingStartTimeMode.Automatic
				&& series.PenDataRangeInfo.PenInfo.LimitMode != (int)LimitMode.Automatic).FindAll(series => series.PenDataRangeInfo.PenInfo.Visible).ToArray();
		}

		private SeriesInfo[] GetSeriesWithDifferentStartTimesAndWithoutLimits()
		{
			return m_trendSeries.FindAll(series => series.PenDataRangeInfo.PenInfo.DrawingTimeDrawingStartMode != (int)DrawingStartTimeMode.Automatic
					&& series.PenDataRangeInfo.PenInfo.LimitMode == (int)LimitMode.Automatic).FindAll(series => series.PenDataRangeInfo.PenInfo.Visible).ToArray();
		}

		private SeriesInfo[] GetSeriesWithLimitsAndWithoutStartTime()
		{
			return m_trendSeries.FindAll(series => series.PenDataRangeInfo.PenInfo.DrawingTimeDrawingStartMode == (int)DrawingStartTimeMode.Automatic
					&& series.PenDataRangeInfo.PenInfo.LimitMode != (int)LimitMode.Automatic).FindAll(series => series.PenDataRangeInfo.PenInfo.Visible).ToArray();
		}

		/// <summary>
		/// For each visible alarm pen bound to a trend series by binding path, the alarm pen takes
		/// that trend pen's drawing time. It then joins the AxisInfo named after the series' X
		/// sub-axis. An empty sub-axis name matches the main entry.
		/// </summary>
		private void UpdatePensInfo()
		{
			CreateAxisInfos();

			foreach (var pen in m_trendManager.AlarmPens)
			{
				if (!pen.Visible)
				{
					continue;
				}
				var penAlarm = pen;
				// An alarm pen with no bound trend series is left for AddOtherPens to place.
				var trendSeries = m_trendSeries.FindAll(series => series.PenDataRangeInfo.PenInfo.PenBindBindingHintPath == penAlarm.PenBindBindingHintPath);
				if (trendSeries.Count <= 0)
				{
					continue;
				}

				// Получаем Pen с DrawingStart.Default для совпадающих
				var value = trendSeries.Find(series => series.PenDataRangeInfo.PenInfo.DrawingTimeDrawingStartMode == (int)DrawingStartTimeMode.Automatic);
				if (value == null)
				{
					value = trendSeries[0];
				}

				m_trendManager.SetDrawingTimePen(pen, value.PenDataRangeInfo.PenInfo);
				var xSubAxisName = value.Series.XSubAxisName;
				// If the series' sub-axis has no entry, the pen stays unplaced here and
				// AddOtherPens places it later.
				var axisInfo = m_axisInfos.Find(axisInfoItem => axisInfoItem.Name == xSubAxisName);
				if (axisInfo == null)
				{
					continue;
				}
				axisInfo.Pens.Add(pen);
				axisInfo.Color = value.PenDataRangeInfo.PenInfo.LineColor;
			}
		}

		/// <summary>
		/// Copies the X sub-axes of the trend area, taking AxisX when it is enabled and otherwise
		/// AxisX2, so alarm axes line up with trend time axes by name and colour.
		/// </summary>
		private void CreateAxisInfos()
		{
			m_axisInfos.Clear();
			m_axisInfos.Add(new AxisInfo { Name = string.Empty });
			if (m_trendChartArea.AxisX.Enabled == AxisEnabled.True)
			{
				foreach (Axis axis in m_trendChartArea.AxisX.SubAxes)
				{
					m_axisInfos.Add(new AxisInfo { Color = axis.LineColor, Name = axis.Name });
				}
			}
			else if (m_trendChartArea.AxisX2.Enabled == AxisEnabled.True)
			{
				foreach (Axis axis in m_trendChartArea.AxisX2.SubAxes)
				{
					m_axisInfos.Add(new AxisInfo { Color = axis.LineColor, Name = axis.Name });
				}
			}
		}

		/// <summary>
		/// Only a single title with text shifts the areas. Up to 20 points the shift is 10; above
		/// that it is size / 2.5, truncated. For example, 30 points gives 12.
		/// </summary>
		private int CalcTitleOffset()
		{
			var result = 0;
			if (m_chart.Titles.Count == 1 && !string.IsNullOrEmpty(m_chart.Titles[0].Text))
			{
				var f = m_chart.Titles[0].Font.Size;
				if (f <= 20.0f)
				{
					result = ChartTitleOffset;
				}
				else
				{
					result = (int)(f / 2.5);
				}
			}
			return result;
		}

		/// <summary>
		/// Обновление графика
		/// </summary>
		public void UpdateChart(DateTime timePoint)
		{
			// Manual positions let the alarm rows and the trend area share the height; the numbers
			// below are in the chart's 0..100 relative units.
			m_currentTimePoint = timePoint;

			m_alarmChartArea.Position.Auto = m_trendChartArea.Position.Auto = false;

			var titleOffset = CalcTitleOffset();

			var pens = new List<PenInfo>(m_trendManager.AlarmPens).FindAll(pi => pi.Visible);
			var penCnt = pens.Count;
			if (penCnt > 0)
			{
				m_alarmChartArea.Visible = true;

				// получить количество строк на валидный Pen
				var div = 1.0;
				// One step per 100 pixels of height, used to scale the text height. For example, a
				// 450 pixel chart gives 5, a 15 pixel "Ag" height gives 3 per pen, and 4 pens give
				// 12, capped at 50.
				int penToLineDivider = Convert.ToInt32(Math.Ceiling(m_chart.Size.Height / 100.0));
				var fz = FontHelper.CreateFont(TrendInfo.AxisValueLabelsFont.Name, TrendInfo.AxisValueLabelsFont.Size, TrendInfo.AxisValueLabelsFont.Style);
				int lineHeight = (int)Math.Ceiling((div * TextRenderer.MeasureText("Ag", fz).Height) / penToLineDivider);
				lineHeight = penCnt * lineHeight;

				m_alarmChartArea.Position.Width = 97.0f;
				m_alarmChartArea.Position.X = 0.0f;
				m_alarmChartArea.Position.Y = 3 + titleOffset;
				if (lineHeight > 50)
				{
					lineHeight = 50;
				}
				m_alarmChartArea.Position.Height = lineHeight;

				m_trendChartArea.Position.X = 0.0f;
				// The trend area takes what is left after the alarm rows and a gap of 2. With
				// alarm rows of 12 its height is 86 and it starts at 17 plus the title offset.
				m_trendChartArea.Position.Height = 100 - lineHeight - 2;
				m_trendChartArea.Position.Y = 3 + lineHeight + 2 + titleOffset;
			}
			else
			{
				m_alarmChartArea.Visible = false;

				// Without visible alarm pens the alarm area is hidden and the trend area fills
				// almost the whole height.
				m_trendChartArea.Position.X = 1.0f;
				m_trendChartArea.Position.Height = 99;
				m_trendChartArea.Position.Y = 1 + titleOffset;
			}
			m_trendChartArea.Position.Width = 97.0f;
			// Trend series and axes must be built before the alarm steps, because UpdatePensInfo
			// and UpdateYPosition read the trend sub-axes and m_trendSeries.
			UpdateSeriesTrend();
			UpdateChartRulers();

			UpdateSeriesAlarm(m_currentTimePoint);
			AlarmUpdate();

			m_chart.Invalidate();
		}

		/// <summary>
		/// Обновление графика без запоминания позиции курсора для воспроизведения
		/// </summary>
		public void UpdateChartByBaseTimePoint()
		{
			// Redraws at the fixed base time plus the offset, and stores that time as the current
			// point.
			UpdateChart(GetOffsetBaseTime());
		}

		/// <summary>
		/// Redraws at the stored time point, for example after a setting change.
		/// </summary>
		public void UpdateChart()
		{
			UpdateChart(m_currentTimePoint);
		}

		/// <summary>
		/// Calls action with the first data time. A cached value is used synchronously. Otherwise
		/// the time is read on a background delegate and action runs on that thread, which is why
		/// the callers marshal the redraw through UpdateChartInGUIThread.
		/// </summary>
		private void GetFirstTimeAndInvoke(Action<DateTime> action)
		{
			if (_firstTime.HasValue)
			{
				action(_firstTime.Value);
			}
			else
			{
				// One bounds read at a time; a request made while a first- or last-time read is
				// running is dropped and its action is not called.
				if (_boundsReading)
				{
					return;
				}
				_boundsReading = true;
				var firstTime = DateTime.MinValue;
				var invoker = new Action(() =>
					{
						firstTime = m_trendManager.GetFirstTime();
					});
				// A failed read is logged and leaves _firstTime unset, so the next call tries
				// again; the busy flag is cleared in either case.
				invoker.BeginInvoke(
					ar =>
						{
							try
							{
								invoker.EndInvoke(ar);
								_firstTime = firstTime;
								action(firstTime);
							}
							catch (Exception e)
							{
								TimeSeriesAnalysisLog.Trace.TraceData(TraceEventType.Error, 0, e);
							}
							finally
							{
								_boundsReading = false;
							}
						}, null);
			}
		}

		/// <summary>
		/// Same pattern as GetFirstTimeAndInvoke, but the last time is not cached, so every call
		/// reads it again.
		/// </summary>
		private void GetLastTimeAndInvoke(Action<DateTime> action)
		{
			if (_boundsReading)
			{
				return;
			}
			_boundsReading = true;
			var lastTime = DateTime.MinValue;
			var invoker = new Action(() =>
				{
					lastTime = m_trendManager.GetLastTime();
				});
			invoker.BeginInvoke(
				ar =>
					{
						try
						{
							invoker.EndInvoke(ar);
							action(lastTime);
						}
						catch (Exception e)
						{
							TimeSeriesAnalysisLog.Trace.TraceData(TraceEventType.Error, 0, e);
						}
						finally
						{
							_boundsReading = false;
						}
					}, null);
		}

		/// <summary>
		/// The trend data provider is refreshed on the calling thread before the action is
		/// marshalled to the chart's thread when needed.
		/// </summary>
		private void UpdateChartInGUIThread(Action action)
		{
			m_trendManager.UpdateTrendDataProvider(m_currentTimePoint);
			if (m_chart.InvokeRequired)
			{
				m_chart.Invoke(action);
			}
			else
			{
				action();
			}
		}

		/// <summary>
		/// Moves forward by the aligned span and then switches the pen drawing times to automatic
		/// around the new point and the nearest sub-axis start.
		/// </summary>
		private void StepToEndInternal()
		{
			m_currentTimePoint += m_trendManager.GetTimeSpan(m_currentTimePoint, TrendInfo.AxisTimeAlignment);
			m_trendManager.PensDrawingTimeToAutomatic(false, m_currentTimePoint, DateTimeNearestToNow(m_currentTimePoint));
			UpdateChartInGUIThread(() => UpdateChart(m_currentTimePoint));
		}

		/// <summary>
		/// Jumps to the first data time and then steps one span forward, so the window begins at
		/// the start of the data.
		/// </summary>
		public void StepToBackEnd()
		{
			GetFirstTimeAndInvoke(time =>
				{
					m_currentTimePoint = time;
					StepToEndInternal();
				});
		}

		/// <summary>
		/// Jumps to the last data time and redraws there with automatic drawing times.
		/// </summary>
		public void StepToForwardEnd()
		{
			GetLastTimeAndInvoke(time =>
				{
					m_currentTimePoint = time;
					m_trendManager.PensDrawingTimeToAutomatic(false, m_currentTimePoint, DateTimeNearestToNow(m_currentTimePoint));
					UpdateChartInGUIThread(() => UpdateChart(m_currentTimePoint));
				});
		}

		/// <summary>
		/// Moves back one span at once; the callback then clamps to the data start. For example,
		/// with a 1 hour span, 12:00 becomes 11:00. With a first time of 10:30, 11:00 - 1h ≤ 10:30,
		/// so the view is set to 10:30 and stepped to 11:30.
		/// </summary>
		public void StepToBack()
		{
			m_currentTimePoint = m_currentTimePoint - m_trendManager.GetTimeSpan(m_currentTimePoint);
			GetFirstTimeAndInvoke(time =>
				{
					if (m_currentTimePoint - m_trendManager.GetTimeSpan(m_currentTimePoint, TrendInfo.AxisTimeAlignment) <=
						time)
					{
						m_currentTimePoint = time;
						StepToEndInternal();
					}
					else
					{
						UpdateChartInGUIThread(() => UpdateChart(m_currentTimePoint));
					}
				});
		}

		/// <summary>
		/// Moves forward one span and then clamps to the last data time. For example, 10:00 with a
		/// 1 hour span and data ending at 10:30 ends at 10:30.
		/// </summary>
		public void StepToForward()
		{
			m_currentTimePoint += m_trendManager.GetTimeSpan(m_currentTimePoint);
			GetLastTimeAndInvoke(time =>
				{
					if (m_currentTimePoint > time)
					{
						m_currentTimePoint = time;
					}
					UpdateChartInGUIThread(() => UpdateChart(m_currentTimePoint));
				});
		}

		/// <summary>
		/// Same as StepToBack, but the shift is a whole page and the clamp compares the new point
		/// itself with the first time.
		/// </summary>
		public void StepPageToBack()
		{
			m_currentTimePoint = m_currentTimePoint - GetTimeSpanForPage();
			GetFirstTimeAndInvoke(time =>
				{
					if (m_currentTimePoint <= time)
					{
						m_currentTimePoint = time;
						StepToEndInternal();
					}
					else
					{
						UpdateChartInGUIThread(() => UpdateChart(m_currentTimePoint));
					}
				});
		}

		/// <summary>
		/// Same as StepToForward, with a page-sized shift.
		/// </summary>
		public void StepPageToForward()
		{
			m_currentTimePoint += GetTimeSpanForPage();
			GetLastTimeAndInvoke(time =>
				{
					if (m_currentTimePoint > time)
					{
						m_currentTimePoint = time;
					}
					UpdateChartInGUIThread(() => UpdateChart(m_currentTimePoint));
				});
		}

		public DateTime GetTime()
		{
			return m_currentTimePoint;
		}

		/// <summary>
		/// Only stores the time; nothing is redrawn until the next UpdateChart.
		/// </summary>
		public void SetTime(DateTime time)
		{
			m_currentTimePoint = time;
		}

		/// <summary>
		/// The pen properties are restored first, giving a time. ForBounds resets only the scale,
		/// ForTime only the drawing times, and All resets both. Only Mistiming redraws at the
		/// restored time; every other type redraws at the current point.
		/// </summary>
		public void Synchronize(SynchronizeType type)
		{
			var time = m_trendManager.RestorePenProperties(m_currentTimePoint);
			switch (type)
			{
				case SynchronizeType.ForBounds:
					m_trendManager.PensLimitScaleModeToAutomatic(true);
					break;
				case SynchronizeType.ForTime:
					m_trendManager.PensDrawingTimeToAutomatic(true, time, DateTimeNearestToNow(time));
					break;
				case SynchronizeType.All:
					m_trendManager.PensLimitScaleModeToAutomatic(true);
					m_trendManager.PensDrawingTimeToAutomatic(false, time, DateTimeNearestToNow(time));
					break;
			}
			UpdateChart(type == SynchronizeType.Mistiming ? time : m_currentTimePoint);
		}

		/// <summary>
		/// The chart and both areas get the colour, and a full update follows at the current time
		/// point.
		/// </summary>
		public void SetBackColor(Color backColor)
		{
			m_chart.BackColor = backColor;
			m_trendChartArea.BackColor = backColor;
			m_alarmChartArea.BackColor = backColor;
			UpdateChart(m_currentTimePoint);
		}

		/// <summary>
		/// Временной вектор для переключения экрана на следующую страничку = Интервал_времени * Количество_интервалов
		/// </summary>
		private TimeSpan GetTimeSpanForPage()
		{
			// The page width is the span times AxisTimeIntervalsPerShift; for example, 10 minutes
			// times 6 gives 1 hour.
			return TimeSpan.FromTicks(m_trendManager.GetTimeSpan(m_currentTimePoint).Ticks * TrendInfo.AxisTimeIntervalsPerShift);
		}

		/// <summary>
		/// A zoom or scroll changes the visible ranges, so the alarm layout and the trend rulers
		/// are recomputed without reloading data.
		/// </summary>
		private void Chart_AxisViewChanged(object sender, ViewEventArgs e)
		{
			AlarmUpdate();
			UpdateChartRulers();
		}

		/// <summary>
		/// With the light pen off, the legend values are cleared and the cursor is detached before
		/// the settings are applied again.
		/// </summary>
		private void Trend_PropertyChanged(object sender, PropertyChangedEventArgs e)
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

			// The cursor position is pushed with a null sender, so the values refresh without an
			// extra Invalidate.
			UpdateLightPenValues(null,
				new CursorEventArgs(m_trendChartArea, m_trendChartArea.AxisX, m_trendChartArea.CursorX.Position));
		}

		/// <summary>
		/// The pen update runs through UpdateChartInGUIThread, so the trend data provider is
		/// refreshed first and the pens are updated on the chart's thread.
		/// </summary>
		private void TrendManager_OnPenAsyncPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			UpdateChartInGUIThread(() => m_updateService.UpdatePens());
		}

		/// <summary>
		/// Read from the trend manager on every access and never cached.
		/// </summary>
		public TrendInfo TrendInfo
		{
			get { return m_trendManager.TrendInfo; }
		}

		/// <summary>
		/// Timed refreshes are allowed only while the light pen is off.
		/// </summary>
		public bool CanTimerRefresh
		{
			get { return !TrendInfo.LightPenEnable; }
		}
	}
}
