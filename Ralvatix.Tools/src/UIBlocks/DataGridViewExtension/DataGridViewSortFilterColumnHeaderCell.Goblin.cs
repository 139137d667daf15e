/*
 * A column header cell that, while its EnableSortingFiltering flag is set, draws the selector,
 * filter and sorter buttons over the normal header and forwards mouse down and click events to
 * them through a DataGridViewHeaderCellHandler. The Sorter, Selector and Filter properties pass
 * straight through to the handler. Setting the header value while the flag is on widens the
 * column's MinimumWidth to fit the text and the buttons. With the flag off the cell behaves like a
 * plain header cell.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public class DataGridViewSortFilterColumnHeaderCell : DataGridViewColumnHeaderCell
    {        
        private readonly DataGridViewHeaderCellHandler _handler = new DataGridViewHeaderCellHandler();

        public DataGridViewSortFilterColumnHeaderCell()
        {
            // The handler gets this cell so its hit test can read the cell width.
            _handler = new DataGridViewHeaderCellHandler(this);            
        }

        private void CalculateMinimumWidth()
        {
            DataGridViewColumn owningColumn = OwningColumn;
            if (owningColumn == null)
            {
                return;
            }
            if (owningColumn.DataGridView == null)
            {
                return;
            }

            // Measured with the grid's default cell font.
            int testWitdh = TextRenderer.MeasureText(owningColumn.HeaderText,
                                                            owningColumn.DataGridView.DefaultCellStyle.Font).Width;
            // The minimum only grows: one already wider than text plus buttons is kept. Example:
            // 60 pixels of text plus the 54-pixel button strip need 114.
            if (owningColumn.MinimumWidth > testWitdh + _handler.Width)
            {
                return;
            }

            owningColumn.MinimumWidth = testWitdh + _handler.Width;
        }

        protected override bool SetValue(int rowIndex, object value)
        {
            bool ret = base.SetValue(rowIndex, value);
            if (!EnableSortingFiltering)
            {
                return ret;
            }

            // Row index -1 is the header row, so only a change to the header value recalculates
            // the width.
            if (rowIndex == -1)
            {
                CalculateMinimumWidth();
            }
            return ret;
        }

        protected override void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            // Base handling always runs first; the buttons get the event only while the flag is
            // set.
            base.OnMouseDown(e);
            if (!EnableSortingFiltering)
            {
                return;
            }
            _handler.OnMouseDown(e);            
        }

        protected override void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (!EnableSortingFiltering)
            {
                return;
            }
            _handler.OnMouseClick(e);   
        }
        
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates dataGridViewElementState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, dataGridViewElementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            if (!EnableSortingFiltering)
            {
                return;
            }
            // Buttons are painted after the base so they sit on top of the header, anchored to the
            // cell's right edge.
            _handler.Paint(graphics, cellBounds);
        }

        public SortFilterSelect.IAction Sorter
        {
            get { return _handler.Sorter; }
            set { _handler.Sorter = value; }
        }

        /// <summary>
        /// Есть ли у данной ячейки (или соответствующей колонки) возможность быть сортируемой и фильтруемой.
        /// Изменив это поле, надо будет не забыть обновить MinimumWidth колонки в owningTable отдельно.
        /// </summary>
        public bool EnableSortingFiltering { get; set; }        

        public SortFilterSelect.IAction Selector
        {
            get { return _handler.Selector; }
            set { _handler.Selector = value; }
        }

        public SortFilterSelect.IAction Filter
        {
            get { return _handler.Filter; }
            set { _handler.Filter = value; }
        }
    }

}
