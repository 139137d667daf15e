using System;
using System.Drawing;
using Ralvatix.Tools.UIBlocks.OperationProgress;
using System.Linq;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Strings = Ralvatix.ObjectModel.HistoricalService.Resources.Strings;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend
{
	/// <summary>
	/// Сервис отображения прогресса асинхронного чтения тренда
	/// </summary>
	internal sealed class TrendPenAsyncReadProgressHost : IOperationProgressHost, IDisposable
	{
		private Trend trend;
		private bool inProgress;
		private Graphics gr;
		private readonly int penIndex;
		private DateTime? operationStartTime;
		private static readonly SizeF ProgressSize = new SizeF(30, 30);

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="trend"></param>
		/// <param name="penIndex">Индекс пера</param>
		public TrendPenAsyncReadProgressHost(Trend trend, int penIndex)
		{
			this.trend = trend;
			this.penIndex = penIndex;
			this.trend.Draw += OnTrendDraw;
			this.trend.PhaseChanged += OnPhaseChanged;
			// Initial surface only. It is replaced by the paint Graphics on every draw.
			gr = this.trend.Host.Graphics;
			inProgress = false;
		}

		#region IOperationProgressHost Members

		public event EventHandler<OperationStatusChangedEventArgs> OperationStatusChanged;

		public event EventHandler ReDraw;

		public PointF Location
		{
			get;
			private set;
		}
		
		public SizeF Size
		{
			get { return ProgressSize; }
		}

		public DateTime? OperationStartTime
		{
			get
			{
				// если выключили отображение - то не показываем операциюы, можно было бы сбросить в false но тогда
				// потом можно было бы включить некорректно, так что при выключении индикатор как бы не запускали
				if (!trend.Pens[penIndex].PenVisible || !trend.Pens[penIndex].ShowProgress)
				{
					// Hiding the pen or its progress hides the running operation without resetting
					// it, so showing it again resumes correctly.
					return null;
				}
				return operationStartTime;
			}
		}

		public Graphics GetSurface()
		{
			return gr;
		}
		#endregion

		public void ReadData()
		{
			// A repeated start while a read is running is ignored, and the original start time is
			// kept.
			if (inProgress) return;
			operationStartTime = DateTime.UtcNow;
			inProgress = (true);
			if (OperationStatusChanged != null)
				OperationStatusChanged(this, new OperationStatusChangedEventArgs(OperationStatus.Begin));
		}

		public void RecivedData()
		{
			if (inProgress)
				if (OperationStatusChanged != null)
					OperationStatusChanged(this, new OperationStatusChangedEventArgs(OperationStatus.End));
			// Always reset, even when not in progress. Completed is raised only for a read that
			// was actually started.
			inProgress = (false);
			operationStartTime = null;
		}

		public void Dispose()
		{
			// Unsubscribing from the trend events releases the trend. After the first call, trend
			// is null, so a second Dispose does nothing.
			if (trend != null)
			{
				trend.Draw -= OnTrendDraw;
				trend.PhaseChanged -= OnPhaseChanged;
			}
			trend = null;
			gr = null;
		}

		/// <summary>
		/// Обработка обновления тренда
		/// </summary>
		/// <remarks>Метод должны рассчитать координаты относительно диаграммы</remarks>
		private void OnTrendDraw(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			gr = e.Graphics;
			// Counts the earlier pens that show progress, so each indicator is stacked in its own
			// slot. Hidden pens take no slot.
			var offset = trend.Pens.Take(penIndex).Sum(item => item.PenVisible && item.ShowProgress ? 1 : 0);
			PointF newLocation;
			if (!OperationProgressHelper.GetProgressLocation(trend.Chart.GetBounds(), ProgressSize,
				new SizeF(5, 5), offset, out newLocation))
			{
				// If no location fits inside the chart bounds, the old Location is kept and no
				// redraw is raised.
				return;
			}
			Location = newLocation;
			if (ReDraw != null)
				ReDraw(this, EventArgs.Empty);
		}

		/// <summary>
		/// Обработка обновления тренда
		/// </summary>
		private void OnPhaseChanged(object sender, EventArgs e)
		{
			// Phase changes force a trend redraw, which repositions the indicators through
			// OnTrendDraw.
			trend.Update();
		}
	}
}
