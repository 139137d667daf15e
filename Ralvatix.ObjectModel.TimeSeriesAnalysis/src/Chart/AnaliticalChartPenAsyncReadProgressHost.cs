namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart {

    using System;
    using System.Drawing;
    using System.Linq;

    using Dundas.Charting.WinControl;

    using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
    using Ralvatix.Tools.UIBlocks.OperationProgress;

    /// <summary>
    /// The analitical chart pen async read progress host.
    /// </summary>
    internal sealed class AnaliticalChartPenAsyncReadProgressHost : IOperationProgressHost, IDisposable {
        #region Static Fields

        /// <summary>
        ///     The progress size
        /// </summary>
        private static readonly SizeF ProgressSize = new SizeF(30, 30);

        #endregion

        #region Fields

        private Graphics gr;
        private Chart trendControl;

        /// <summary>
        ///     The pen
        /// </summary>
        private readonly PenTrend pen;

        /// <summary>
        ///     The in progress
        /// </summary>
        private bool inProgress;

        /// <summary>
        ///     The operation start time
        /// </summary>
        private DateTime? operationStartTime;

        /// <summary>
        ///     The last draw
        /// </summary>
        private DateTime lastDraw;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="AnaliticalChartPenAsyncReadProgressHost" /> class.
        /// </summary>
        /// <param name="pen">
        ///     The pen.
        /// </param>
        /// <param name="trendControl">
        /// The trend Control.
        /// </param>
        public AnaliticalChartPenAsyncReadProgressHost(PenTrend pen, Chart trendControl) {
            this.pen = pen;
            this.trendControl = trendControl;
            // The subscription keeps this host alive with the chart until Dispose removes it.
            trendControl.PostPaint += this.OnChartDraw;

            this.inProgress = false;
        }

        #endregion

        #region Public Events

        /// <summary>
        ///     Occurs when [status changed].
        /// </summary>
        public event EventHandler<OperationStatusChangedEventArgs> OperationStatusChanged;

        /// <summary>
        ///     Occurs when [re draw].
        /// </summary>
        public event EventHandler ReDraw;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the location.
        /// </summary>
        public PointF Location { get; private set; }

        /// <summary>
        ///     Gets the size.
        /// </summary>
        public SizeF Size {
            get {
                return ProgressSize;
            }
        }

        /// <summary>
        ///     Gets the operation start time.
        /// </summary>
        public DateTime? OperationStartTime {
            get {
                // A hidden pen, or one with progress turned off, reports no start time even while
                // a read is running.
                return !this.pen.Visible || !this.pen.ShowProgress ? null : this.operationStartTime;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Gets the surface.
        /// </summary>
        /// <returns>
        ///     The <see cref="Graphics" />.
        /// </returns>
        public Graphics GetSurface() {
            return this.gr;
        }

        /// <summary>
        ///     The read data.
        /// </summary>
        public void ReadData() {
            // A second ReadData during a running read neither raises Start again nor resets the
            // start time.
            if (this.inProgress) {
                return;
            }

            this.operationStartTime = DateTime.UtcNow;
            this.inProgress         = true;

            // The handler is copied first, so an unsubscribe between the null check and Invoke
            // cannot cause a null call.
            var openEvent = this.OperationStatusChanged;
            if (openEvent != null) {
                openEvent.Invoke(this, new OperationStatusChangedEventArgs(OperationStatus.Begin));
            }
        }

        /// <summary>
        ///     The reciver data.
        /// </summary>
        public void RecivedData() {
            // Complete is raised only for a read that was started. Both fields are cleared anyway,
            // so repeated calls are harmless.
            if (this.inProgress) {
                var closeEvent = this.OperationStatusChanged;
                if (closeEvent != null) {
                    closeEvent.Invoke(this, new OperationStatusChangedEventArgs(OperationStatus.End));
                }
            }

            this.inProgress         = false;
            this.operationStartTime = null;
        }

        #endregion

        #region Methods
        /// <summary>
        /// The dispose.
        /// </summary>
        public void Dispose() {
            // After Dispose, trendControl is null, so a second Dispose does nothing.
            if (trendControl != null) {
                trendControl.PostPaint -= this.OnChartDraw;
            }
            trendControl = null;
        }
        /// <summary>
        ///     The on chart draw.
        /// </summary>
        /// <param name="sender">
        ///     The sender.
        /// </param>
        /// <param name="e">
        ///     The event args.
        /// </param>
        private void OnChartDraw(object sender, ChartPaintEventArgs e) {
            // Keeps the surface of the latest paint so GetSurface can return it. It stays null
            // until the first PostPaint.
            gr = e.ChartGraphics.Graphics;
            // The indicators are placed inside the inner plot of the area named "TrendArea".
            // InnerPlotPosition is relative, so it is converted to pixels before the layout.
            var chartArea = e.Chart.ChartAreas["TrendArea"];
            var position  = new PointF(chartArea.InnerPlotPosition.X, chartArea.InnerPlotPosition.Y);
            position = e.ChartGraphics.GetAbsolutePoint(position);
            var size = chartArea.InnerPlotPosition.GetSize();
            size = e.ChartGraphics.GetAbsoluteSize(size);

             //ограничитель для постоянного расчета, drawt and progress
            if (Math.Abs((DateTime.UtcNow - lastDraw).TotalMilliseconds) < 100) {
                return;
            }

            lastDraw = DateTime.UtcNow;
            var ind = pen.Owner.Pens.IndexOf(pen);

            // Slot index: counts the earlier PenTrend pens that are visible and show progress.
            // Example: pens A (shown), B (hidden), C (shown) before this one give slot 2, so the
            // indicator lands beside two others.
            var sum = pen.Owner.Pens.Take(ind).OfType<PenTrend>().Sum(item => !item.Visible || !item.ShowProgress ? 0 : 1);

            // If the helper reports no place for this slot, Location keeps its previous value and
            // no redraw is requested.
            PointF location;
            if (
                !OperationProgressHelper.GetProgressLocation(
                    new RectangleF(position, size),
                    ProgressSize,
                    new SizeF(5, 5),
                    sum,
                    out location)) {
                return;
            }

            this.Location = location;

            var redraw = this.ReDraw;
            if (redraw != null) {
                redraw.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
