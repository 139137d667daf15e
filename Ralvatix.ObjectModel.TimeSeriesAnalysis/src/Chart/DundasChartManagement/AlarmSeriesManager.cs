using System;
using System.Collections.Generic;

using Dundas.Charting.WinControl;

using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Alarms;

using DundasSeries = Dundas.Charting.WinControl.Series;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.DundasChartManagement
{
	/// <summary>
	/// Manages the chart series of event-log pens and rebuilds them from AlarmDataProvider data on
	/// every update.
	/// </summary>
	public sealed class AlarmSeriesManager : SeriesManager
	{
		private readonly AlarmSeriesBuilder _seriesBuilder = new AlarmSeriesBuilder();

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="serviceProvider">Поставщик сервисов</param>
        /// <param name="chart">График</param>
        /// <param name="area">Область графика</param>
        /// <param name="trend">Тренд</param>
        /// <exception cref="PenNotFoundException">Поступил запрос на пакет данных, на неизвестный пакет данных</exception>
        /// <exception cref="DataProviderException"> Не удалось получить данные с сервера</exception>
		public AlarmSeriesManager(IServiceProvider serviceProvider, Dundas.Charting.WinControl.Chart chart, ChartArea area, Trend trend)
			: base(chart, area)
		{
            Constraints.ParameterNotNull(serviceProvider, "serviceProvider");
            Constraints.ParameterNotNull(trend, "trend");

			DataProvider = new AlarmDataProvider(serviceProvider, trend);
		}

        /// <summary>
        /// Инициализация пера протокола событий
        /// </summary>
        /// <exception cref="PenNotFoundException">Поступил запрос на пакет данных, на неизвестный пакет данных</exception>
        /// <exception cref="DataProviderException"> Не удалось получить данные с сервера</exception>
        public void Initialize()
        {
            DataProvider.Initialize();
        }

        /// <summary>
        /// Получить номер ближайшей точки на графике к курсору
        /// </summary>
        /// <param name="ticks">Время точки, в виде отсчетов</param>
        /// <param name="seriesInfo">Информация, о серии, по которой найти точку</param>
        /// <param name="attributeValue">Значение атрибута в ближайшей точки</param>
        /// <returns>Успешно ли завершился метод</returns>
        /// <exception cref="InvalidOperationException">Данные не инициализированы</exception>
        public bool GetNearestPoint(long ticks, AlarmSeriesInfo seriesInfo,
            out IEventNotification attributeValue)
        {
            // seriesInfo.Pen must be a PenAlarm, otherwise the cast throws InvalidCastException.
            return DataProvider.GetNearestPoint(ticks, (PenAlarm)seriesInfo.Pen, out attributeValue);
        }

        /// <summary>
        /// Обновление данных серии
        /// </summary>
        /// <param name="point">Время начальной точки</param>
        /// <exception cref="InvalidOperationException">Данные не были инициализированы</exception>
        /// <exception cref="PenNotFoundException">Поступил запрос на пакет данных, на неизвестный пакет данных</exception>
        /// <exception cref="DataProviderException"> Не удалось получить данные с сервера</exception>
        public void UpdateSeries(DateTime point)
        {
            // The series list is cleared before refreshing, so each update holds only the pens
            // that are visible now.
            Series.Clear();

            DataProvider.UpdateData(point, false);

            foreach (var pen in DataProvider.GetPens())
            {
                // Data is fetched for every pen, including hidden ones, but series are created
                // only for visible pens.
                var alarmRange = DataProvider.GetData(pen);

                if (pen.Visible)
                {
                    var series = GetChartSeries(alarmRange);

                    var chartInfo = new AlarmSeriesInfo(series, alarmRange);
                    Series.Add(chartInfo);

                    // The info wraps the series that GetChartSeries returned. Points already on
                    // that series are trimmed and reused by the builder.
                    _seriesBuilder.BuildSeries(chartInfo);
                }
            }
        }

        /// <summary>
		/// Перестраивает серии на графике по списку серий видимых перьев
		/// </summary>
		private void SortSeriesByZOrderPens()
		{
			// Copies the chart series and then clears the chart. Only the series of visible pens
			// in Series are added back, in list order, which sets their drawing order.
			var chartSeries = new DundasSeries[Chart.Series.Count];
			Chart.Series.CopyTo(chartSeries, 0);
			Chart.Series.Clear();

            foreach(AlarmSeriesInfo si in Series)
			{
				if (si.Pen.Visible)
				{
					var s = si.Series;
					Chart.Series.Add(s);
				}
			}
		}

        private AlarmDataProvider DataProvider { get; set; }
	}
}
