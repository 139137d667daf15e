using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;

using Dundas.Charting.WebControl;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.Site.Code
{
	/// <summary>
	/// Вспомогательный класс, для работы с Series.
	/// </summary>
	public static class SeriesHelper
	{
		/// <summary>
		/// Создает копию объекта.
		/// </summary>
		/// <typeparam name="T">Тип объекта, который хотим получить.</typeparam>
		/// <param name="o">Объект-прототип.</param>
		/// <returns>Новый объект.</returns>
		public static T CreateShallowCopy<T>(T o)
		{
			// MemberwiseClone is protected, so it is called through reflection; reference fields
			// stay shared with the prototype.
			MethodInfo miMemberwiseClone = o.GetType().GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);
			var result = (T)miMemberwiseClone.Invoke(o, null);
			return result;
		}

		/// <summary>
		/// Создает копию Series, которая будет использоваться в Хронологии/История.
		/// </summary>
		/// <param name="cloneableSeries">Series, которую нужно скопировать.</param>
		/// <returns>Новый Series.</returns>
		public static Series CopySeries(Series cloneableSeries, string cloneName)
		{
			var cloneSeries = CreateShallowCopy(cloneableSeries);
			cloneSeries.Name = cloneName;
			// History copies are always drawn as plain lines, whatever type the source series had.
			cloneSeries.Type = SeriesChartType.Line;
			return cloneSeries;
		}

		/// <summary>
		/// Заполняет информацию о Series.
		/// </summary>
		/// <param name="series">Series, которую нужно обновить.</param>
		/// <param name="penInfo">В зависимости от стиля по-разному заполняем info о Series.</param>
		public static void FillingSeries(Series series, PenInfo penInfo)
		{
			switch ((PenStyle)penInfo.PenStyle)
			{
				// Stairs become fixed-width columns: min and max pixel width are both LineWidth,
				// so bars stay LineWidth pixels wide at any zoom.
				case PenStyle.Histogram:
					series.Type = SeriesChartType.Column;
					series["PointWidth"] = "0.8";
					series["MinPixelPointWidth"] = penInfo.LineWidth.ToString();
					series["MaxPixelPointWidth"] = penInfo.LineWidth.ToString();
					break;
				case PenStyle.Line:
					if (penInfo.ShowFilling)
						series.Type = SeriesChartType.Area;
					else
						series.Type = SeriesChartType.Line;
					break;
				case PenStyle.Dotted:
					series.Type = SeriesChartType.Point;
					break;
				// The Bar pen style is drawn as a spline, not as columns.
				case PenStyle.Spline:
					if (penInfo.ShowFilling)
						series.Type = SeriesChartType.SplineArea;
					else
						series.Type = SeriesChartType.Spline;
					break;
				case PenStyle.Stepped:
					series.Type = SeriesChartType.StepLine;
					break;
				case PenStyle.Broken:
					series.Type = SeriesChartType.StepLine;
					break;
				// A PenStyle value with no case here throws, so new pen styles must be added to
				// this switch.
				default:
					throw new NotImplementedException("Такой вид не поддерживается");
			}

			// Filled types use the fill colour for the body and the line colour for the outline;
			// other types take the line colour as the series colour.
			if (series.Type == SeriesChartType.Area || series.Type == SeriesChartType.SplineArea)
			{
				series.Color = penInfo.FillingColor;
				series.BorderColor = penInfo.LineColor;
			}
			else
			{
				series.Color = penInfo.LineColor;
			}
			series.BorderWidth = penInfo.LineWidth;
			// Throws ArgumentException for dash styles the converter does not know.
			series.BorderStyle = Utilities.ConvertToDashStyle(penInfo.DashStyle);
		}

		/// <summary>
		/// Создает новую точку, если ее нет в коллекции.
		/// </summary>
		/// <param name="series">Series из которой будем брать точку.</param>
		/// <param name="pointIndex">Номер требуемой точки в Series.</param>
		/// <returns>Точка коллекции точек в Series, с номером pointIndex.</returns>
		public static DataPoint GetSeriesDataPoint(Series series, int pointIndex)
		{
			var seriesPointCount = series.Points.Count;
			// Pads with empty points up to pointIndex, so the index never goes out of range; a
			// negative index is not handled here.
			if (seriesPointCount <= pointIndex)
			{
				var needToAddPointsCount = pointIndex - seriesPointCount + 1;
				for (int i = 0; i < needToAddPointsCount; i++)
				{
					series.Points.Add(new DataPoint());
				}
			}

			return series.Points[pointIndex];
		}

		/// <summary>
		/// Очистка Series от старых точек, которые выходят за рамки диапазона просмотра графика.
		/// </summary>
		/// <param name="series">Series, которую необходимо обработать.</param>
		/// <param name="xvalue">Значение Х координаты, с которой требуется очищать.</param>
		/// <param name="newValuesCount">Количество новых значений. Если xvalue больше, чем максимальный Х для точки, то согласно количеству новых точек будет отчистка всех старых точек.</param>
		public static void RemoveOldDataPoints(Series series, double xvalue, int newValuesCount)
		{
			var psPoints = series.Points;
			if (psPoints.Count > 0)
			{
				var removeIndex = 0;

				// When xvalue is at or past the last point, keeps only the last newValuesCount
				// points; with 10 points and 3 new values, the first 7 go.
				if (xvalue >= psPoints[psPoints.Count - 1].XValue)
				{
					// Бывает время с динамическим обновлением с задержкой.
					// В таких случаях, когда время обновления больше, чем последнее имеющиейся зачение времени на графике,
					// Мы удаляем все куски линий согласно количеству новых пришедших точек по линии, и последние превые точки, чтобы линия не была тольстой.

					if (psPoints.Count >= newValuesCount)
						removeIndex = psPoints.Count - newValuesCount;
				}
				else
				{
					// Points are expected to be sorted by X; removal stops at the first point
					// whose X is at least xvalue.
					foreach (DataPoint dataPoint in psPoints)
					{
						if (dataPoint.XValue >= xvalue)
							break;

						removeIndex++;
					}
				}

				// Удаляем точки, так как будет движение сдвигов графика.
				series.Points.RemoveRange(0, removeIndex);

				// Trims the tail so at most newValuesCount points remain.
				if (series.Points.Count > newValuesCount)
					series.Points.RemoveRange(newValuesCount, series.Points.Count - newValuesCount);				
			}
		}

		/// <summary>
		/// Создание Series и добавление точек из коллекции.
		/// </summary>
		/// <param name="penInfo">Информация о Series.</param>
		/// <param name="dataPointInfos">Информация точек, которые будут добавлены в Series.</param>
		/// <returns>Series, которая была создана.</returns>
		public static Series CreateSeries(PenInfo penInfo, List<DataPointInfo> dataPointInfos)
		{
			// The series name is the pen Id, so lookups by name depend on Ids being unique.
			var series = new Series(penInfo.Id.ToString())
			{
				Type = SeriesChartType.Line,
				XValueType = ChartValueTypes.DateTime,
			};
			// FillingSeries overrides the Line type set above according to the pen style.
			FillingSeries(series, penInfo);

			foreach (var dataPointInfo in dataPointInfos)
			{
				var newPoint = new DataPoint();

				DataPointLoaderHelper.FillDataPoint(newPoint, dataPointInfo);

				series.Points.Add(newPoint);
			}
			return series;
		}

		public static void ClearAxisInfoSeries(Series series)
		{
			series.XAxisType = AxisType.Primary;
			series.YAxisType = AxisType.Primary;
			series.XSubAxisName = string.Empty;
			series.YSubAxisName = string.Empty;
		}

		public static void ClearSeries(SeriesCollection seriesCollection, string name)
		{
			var removeSeriescollection = new List<Series>();

			// Matches are collected first because removing from the collection while enumerating
			// it would break the loop.
			foreach (Series series in seriesCollection)
			{
				if (series.ChartArea == name)
					removeSeriescollection.Add(series);
			}

			removeSeriescollection.ForEach(delegate(Series series)
			{
				seriesCollection.Remove(series);
			});
		}

		public static Series GetChartSeries(SeriesCollection seriesCollection, string name, string areaName)
		{
			Series series;
			// Returns the existing series by name without changing its area or type; only a new
			// series gets areaName.
			var index = seriesCollection.GetIndex(name);
			if (index != -1)
				series = seriesCollection[index];
			else
			{
				series = new Series(name)
				{
					Type = SeriesChartType.Line,
					XValueType = ChartValueTypes.DateTime,
					ChartArea = areaName
				};
				seriesCollection.Add(series);
			}
			return series;
		}

		public static void BuildPointForCompleteSeries(ChartManager.SeriesInfo seriesInfo)
		{
			// Adds a point only when the range ends after the last point, holding the last Y value
			// to the right edge.
			if (seriesInfo.PenDataRangeInfo.PenInfo.CompleteChart == false)
				return;
			if (seriesInfo.Series.Points.Count < 1)
				return;

			DataPoint newDataPoint;
			var psLastPoint = seriesInfo.Series.Points[seriesInfo.Series.Points.Count - 1];

			if (seriesInfo.PenDataRangeInfo.EndTime.ToOADate() > psLastPoint.XValue)
			{
				newDataPoint = new DataPoint();
				// One second past EndTime lets the held line reach the very end of the visible
				// range.
				newDataPoint.XValue = seriesInfo.PenDataRangeInfo.EndTime.AddSeconds(1).ToOADate();
				newDataPoint.YValues[0] = psLastPoint.YValues[0];
				seriesInfo.Series.Points.Add(newDataPoint);
			}
		}
	}
}
