/*
 * Shows each PenTrend pen of a trend as one grid row and writes edits to its low and high axis
 * limits and its automatic-limit check box straight back onto the pen. The columns are used by
 * index: 0 colour swatch, 1 name, 2 low limit, 3 high limit, 4 automatic check box. Each row's Tag
 * holds its pen, and the click, validation and value handlers skip header rows and rows without a
 * pen. Typed limits first pass CellValidating, which checks the text and keeps low below high, and
 * then CellValueChanged parses and assigns them. Toggling the check box switches the pen's
 * LimitMode, locks or unlocks the limit cells and raises AutoBoundsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Model;
using Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Chart.Design
{
    public partial class AxisLimitSetForm : Form
    {
        #region Fields

        /// <summary>
        /// The pens are reached through this trend as references, so every edit changes the trend's
        /// own pen objects rather than copies.
        /// </summary>
        private readonly Model.Trend _trend;

        #endregion Fields

        #region Constructors

        public AxisLimitSetForm()
        {
            InitializeComponent();
        }

        public AxisLimitSetForm(Model.Trend trend) : this()
        {
            Constraints.ParameterNotNull(trend, "trend");
            _trend = trend;
        }

        #endregion Constructors

        #region Events

        public delegate void AutoBoundsChangedHandler(AutoBoundsChangedEventArgs args);

        /// <summary>
        /// Raised after each toggle of the automatic check box, carrying whether all PenTrend pens
        /// are now out of Customize mode.
        /// </summary>
        public event AutoBoundsChangedHandler AutoBoundsChanged;

        #endregion Events

        #region Methodsv

        private bool CheckIfAllAutoBoundsSet()
        {
            // Pens that are not PenTrend are ignored; with no PenTrend pens at all, All returns
            // true.
            bool b = _trend.Pens.FindAll(pen => pen is PenTrend).ConvertAll(pen => pen as PenTrend)
                .All(pen => pen.LimitMode != LimitMode.Customize);
            return b;
        }

        private void OnAutoBoundsChanged()
        {
            bool b = CheckIfAllAutoBoundsSet();
            // Copying the delegate to a local keeps an unsubscribe between the null check and the
            // call from causing a null invocation.
            AutoBoundsChangedHandler handler = AutoBoundsChanged;
            if (handler != null)
            {
                handler(new AutoBoundsChangedEventArgs(b));
            }
        }

        private void AddRowForPen(PenTrend pen)
        {
            int index = _grid.Rows.Add(new DataGridViewRow());
            DataGridViewRow row = _grid.Rows[index];
            // Setting the selection colour as well keeps the swatch visible while its cell is
            // selected.
            row.Cells[0].Style.BackColor = pen.LineColor;
            row.Cells[0].Style.SelectionBackColor = pen.LineColor;
            string nameCaption;
            if (!string.IsNullOrEmpty(pen.VisibleNameValue))
            {
                nameCaption = pen.VisibleNameValue;
            }
            else
            {
                nameCaption = pen.Name;
            }

            // For example, a name "Flow" with unit "m3/h" gives the caption "Flow, m3/h".
            if (!string.IsNullOrEmpty(pen.UnitValue))
            {
                nameCaption = nameCaption + ", " + pen.UnitValue;
            }

            row.Cells[1].Value = nameCaption;
            row.Cells[1].ReadOnly = true;
            // The check box starts ticked only for Automatic mode, and the click handler reads
            // this bool back with a cast.
            row.Cells[4].Value = (pen.LimitMode == LimitMode.Automatic);

            // Both branches show the same values; in Automatic mode the limit cells are locked so
            // they can't be typed into.
            if (pen.LimitMode == LimitMode.Automatic)
            {
                row.Cells[2].Value = pen.LoLimitValue;
                row.Cells[2].ReadOnly = true;
                row.Cells[3].Value = pen.HiLimitValue;
                row.Cells[3].ReadOnly = true;
            }
            else
            {
                row.Cells[2].Value = pen.LoLimitValue;
                row.Cells[2].ReadOnly = false;
                row.Cells[3].Value = pen.HiLimitValue;
                row.Cells[3].ReadOnly = false;
            }

            // The handlers find the pen for a row through this Tag, and they skip rows whose Tag
            // is not a PenTrend.
            row.Tag = pen;
        }

        private static bool CheckSymbols(string str)
        {
            string decSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // TrimStart drops every leading minus, so "--1" passes the character check, but the
            // later TryParse rejects it.
            var symbolList = new List<char>(str.TrimStart('-'));
            bool b = false;
            foreach (char symb in symbolList)
            {
                // Only the first character of the culture's decimal separator is compared, so a
                // string such as "1e5" or "1,000" under a '.' culture is rejected even though
                // double could parse it.
                if ((symb >= '0' && symb <= '9') || symb == decSeparator[0] )
                {
                    b = true;
                }
                else
                {
                    b = false;
                    break;
                }
            }

            double parsed;
            // If nothing is left after trimming, as with "-", b stays false and the string is
            // rejected.
            return b && double.TryParse(str, out parsed);
        }

        private bool CheckValue(object value)
        {
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return false;
            }

            return CheckSymbols(value.ToString());
        }

        #endregion Methodsv

        #region Overridden Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Rows are built when the form loads, so the grid lists the pens the trend holds at
            // that moment.
            foreach (PenTrend penOne in _trend.Pens.FindAll(penOne => penOne is PenTrend)
                .ConvertAll(penOne => penOne as PenTrend))
            {
                AddRowForPen(penOne);
            }
        }

        #endregion Overridden Methods

        #region Event Handlers

        private void _grid_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex <= -1)
            {
                return;
            }

            int index = e.RowIndex;
            DataGridViewRow row = _grid.Rows[index];
            var pen = row.Tag as PenTrend;
            if (pen == null)
            {
                return;
            }
            if (e.ColumnIndex == 4)
            {
                // The cell still holds its state from before the click, so false means the box is
                // being ticked and the pen switches to Automatic.
                if (!(bool) row.Cells[4].Value)
                {
                    row.Cells[2].ReadOnly = true;
                    row.Cells[3].ReadOnly = true;
                    pen.LimitMode = LimitMode.Automatic;
                }
                else
                {
                    try
                    {
                        row.Cells[2].ReadOnly = false;
                        row.Cells[3].ReadOnly = false;
                        // If the pen rejects Customize with an ArgumentException, the catch below
                        // shows the message, sets the limits to -1 and 1 and tries Customize
                        // again.
                        pen.LimitMode = LimitMode.Customize;
                    }
                    catch (ArgumentException exception)
                    {
                        // ReSharper disable once LocalizableElement
                        MessageBox.Show(
                            exception.Message,
                            Strings.LimitKind_Name,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        pen.LoLimitValue = -1;
                        pen.HiLimitValue = 1;
                        row.Cells[2].Value = pen.LoLimitValue;
                        row.Cells[3].Value = pen.HiLimitValue;
                        pen.LimitMode = LimitMode.Customize;
                    }
                }

                // Refreshes both limit cells from the pen after the mode change.
                row.Cells[2].Value = pen.LoLimitValue;
                row.Cells[3].Value = pen.HiLimitValue;
                OnAutoBoundsChanged();
                // Commits the check box edit so its cell value flips to match the new LimitMode.
                _grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void _grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex <= -1)
            {
                return;
            }

            int index = e.RowIndex;
            DataGridViewRow row = _grid.Rows[index];
            var pen = row.Tag as PenTrend;
            // Automatic pens are skipped, so the values written into locked cells never reach the
            // pen.
            if (pen == null || pen.LimitMode == LimitMode.Automatic)
            {
                return;
            }
            switch (e.ColumnIndex)
            {
                case 2:
                    if (!row.Cells[2].ReadOnly)
                    {
                        double loLimit;
                        // This runs after validation has passed, and validation only accepts text
                        // that parses.
                        Double.TryParse(row.Cells[2].Value.ToString(), out loLimit);
                        try
                        {
                            pen.LoLimitValue = loLimit;
                        }
                        catch (ArgumentException exception)
                        {
                            // When the pen rejects the value, the cell goes back to the pen's
                            // current low limit and the exception is only logged.
                            _grid.CancelEdit();
                            _grid[e.ColumnIndex, e.RowIndex].Value = pen.LoLimitValue;
                            Log.TraceWarning(TimeSeriesAnalysisLog.Trace, exception, this);
                        }
                    }

                    break;
                case 3:
                    if (!row.Cells[3].ReadOnly)
                    {
                        double hiLimit;
                        Double.TryParse(row.Cells[3].Value.ToString(), out hiLimit);
                        try
                        {
                            pen.HiLimitValue = hiLimit;
                        }
                        catch (ArgumentException exception)
                        {
                            _grid.CancelEdit();
                            _grid[e.ColumnIndex, e.RowIndex].Value = pen.HiLimitValue;
                            Log.TraceWarning(TimeSeriesAnalysisLog.Trace, exception, this);
                        }
                    }

                    break;
            }

            _grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void _grid_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.RowIndex <= -1)
            {
                return;
            }

            int index = e.RowIndex;
            DataGridViewRow row = _grid.Rows[index];
            var pen = row.Tag as PenTrend;
            if (pen == null || pen.LimitMode == LimitMode.Automatic)
            {
                row.ErrorText = string.Empty;
                e.Cancel = false;

                return;
            }

            switch (e.ColumnIndex)
            {
                case 2:
                    if (CheckValue(e.FormattedValue))
                    {
                        double limit;
                        double.TryParse(e.FormattedValue.ToString(), out limit);
                        // Keeps low strictly below high: with high 10, typing 10 or 12 shows the
                        // row error and keeps the cell in edit mode.
                        if (limit >= pen.HiLimitValue)
                        {
                            row.ErrorText = Strings.InvalidLimits;
                            e.Cancel = true;

                            return;
                        }
                    }
                    else
                    {
                        // Text that fails CheckValue, such as "abc", is not flagged; the edit is
                        // dropped and the cell goes back to its previous value.
                        _grid.CancelEdit();
                        return;
                    }

                    break;
                case 3:
                    if (CheckValue(e.FormattedValue))
                    {
                        double limit;
                        double.TryParse(e.FormattedValue.ToString(), out limit);
                        // Keeps high strictly above low: with low 0, typing 0 or -5 shows the row
                        // error and keeps the cell in edit mode.
                        if (limit <= pen.LoLimitValue)
                        {
                            row.ErrorText = Strings.InvalidLimits;
                            e.Cancel = true;

                            return;
                        }
                    }
                    else
                    {
                        _grid.CancelEdit();
                    }

                    break;
            }
        }

        private void _grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Clears any InvalidLimits message that CellValidating left on the row once editing of
            // the cell ends.
            _grid.Rows[e.RowIndex].ErrorText = string.Empty;
        }

        #endregion Event Handlers
    }
}
