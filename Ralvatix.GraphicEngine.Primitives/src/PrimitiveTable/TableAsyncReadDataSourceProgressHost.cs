/*
 * Shows a progress indicator over a table while its data source is read asynchronously. ReadData
 * only arms a flag; the indicator begins on the table's next phase change, which stamps the start
 * time and raises Begin once. RecivedData raises End, if Begin was raised, and resets all read
 * state. Each table draw refreshes the drawing surface and recentres the indicator before raising
 * ReDraw. Dispose detaches both table event handlers.
 */
#region Using Directives
using System;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.GraphicEngine.Primitives.Resources;
using Ralvatix.Tools.UIBlocks.OperationProgress;
#endregion
namespace Ralvatix.GraphicEngine.Primitives.PrimitiveTable {
    internal sealed class TableAsyncReadDataSourceProgressHost : IOperationProgressHost, IDisposable {
        private Table table;
        private bool inProgress;
        /// <summary>
        /// Fixed 60 by 60 indicator size, used both for Size and for centring.
        /// </summary>
        private static readonly SizeF ProgressSize = new SizeF(60, 60);
        private bool isStartRead;
        private Graphics gr;

        public TableAsyncReadDataSourceProgressHost(Table table) {
            this.table = table;
            table.Draw += OnTableDraw;
            table.PhaseChanged += OnPhaseChanged;
            // Starting surface from the host; each Draw event replaces it with that paint's
            // Graphics.
            gr = table.Host.Graphics;
            inProgress = false;
        }

        private void OnTableDraw(object sender, PaintEventArgs e) {
            gr = e.Graphics;
            RectangleF bounds = new RectangleF(table.Location, table.Size);
            // Centre is taken relative to the table's own origin, since only the size enters the
            // sum: a 200 by 100 table gives (70, 20).
            Location = new PointF((bounds.Width - ProgressSize.Width) / 2,
                (bounds.Height - ProgressSize.Height) / 2);
            if (ReDraw != null) ReDraw(this, EventArgs.Empty);
        }

        private void OnPhaseChanged(object sender, EventArgs e) {
            // inProgress keeps later phase changes in the same read from raising Begin again.
            if (isStartRead && !inProgress) {
                StartOperationProgress();
            }
            // The table is updated on every phase change, whether or not a read is pending.
            table.Update();
        }

        #region IOperationProgressHost Members

        public event EventHandler<OperationStatusChangedEventArgs> OperationStatusChanged;

        public PointF Location { get; private set; }

        public SizeF Size => ProgressSize;

        public DateTime? OperationStartTime { get; private set; }

        public event EventHandler ReDraw;

        #endregion

        #region Get
        public Graphics GetSurface() {
            return gr;
        }
        #endregion

        #region Reading
        public void ReadData() {
            isStartRead = true;
        }

        public void RecivedData() {
            // A read that completes before any phase change raised Begin ends with no End event,
            // but its flags and start time are still reset.
            if (inProgress && OperationStatusChanged != null) {
                OperationStatusChanged(this, new OperationStatusChangedEventArgs(OperationStatus.End));
            }
            inProgress = false;
            isStartRead = false;
            OperationStartTime = null;
        }

        #region Private

        private void StartOperationProgress() {
            if (inProgress) { return; }
            // Start time is in UTC and stays null outside a running operation.
            OperationStartTime = DateTime.UtcNow;
            inProgress = true;
            if (OperationStatusChanged != null) {
                OperationStatusChanged(this, new OperationStatusChangedEventArgs(OperationStatus.Begin));
            }
        } 
        #endregion
        #endregion





        #region IDisposable Members

        public void Dispose() {
            if (table != null) {
                table.Draw -= OnTableDraw;
                table.PhaseChanged -= OnPhaseChanged;
            }
            // After Dispose, GetSurface returns null.
            table = null;
            gr = null;
        }

        #endregion
    }
}
