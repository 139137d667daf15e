/*
 * Owns three header buttons (selector, filter, sorter), lays them out from the right edge of a
 * column header cell, and routes painting and mouse events to them. Each button's Location is an
 * offset measured leftwards from the cell's right edge, so both Paint and hit testing subtract it
 * from a right-hand coordinate. The Sorter, Selector and Filter properties keep the handler's own
 * reference and the matching button's action in step. Mouse events go to the first button whose
 * rectangle contains the pointer. The header cell given to the constructor supplies the width used
 * in hit testing.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.DataGridViewExtension
{
    public class DataGridViewHeaderCellHandler
    {
        /// <summary>
        /// Set by the constructor that takes a cell; HitTest reads its width to place the buttons
        /// in cell coordinates.
        /// </summary>
        private DataGridViewColumnHeaderCell headerCell;
        private SortFilterSelect.IAction _sorter;
        private SortFilterSelect.IAction _selector;
        private SortFilterSelect.IAction _filter;

        private readonly DataGridViewHeaderCellButton _filterBtn;
        private readonly DataGridViewHeaderCellButton _sorterBtn;
        private readonly DataGridViewHeaderCellButton _selectorBtn;


        /// <summary>
        /// Kept in creation order: selector, filter, sorter. HitTest returns the first match and
        /// Paint draws in this order.
        /// </summary>
        private List<DataGridViewHeaderCellButton> _buttons = new List<DataGridViewHeaderCellButton>();

        public DataGridViewHeaderCellHandler()
        {
            var icon = Ralvatix.Tools.Resources.LR.GetIcon("SelectorAction.ico");
            var button = new DataGridViewHeaderCellButton(icon);
            // X is measured back from the right edge: with 16-pixel buttons the selector sits at
            // 18, the filter at 34 and the sorter at 50, so the selector is rightmost and each
            // button touches the next.
            button.Location = new Point(button.Size.Width + 2, 2);
            button.Text = "Выбор";
            _buttons.Add(button);
            _selectorBtn = button;

            try
            {
                // If loading fails the exception is swallowed and icon still holds the selector's
                // icon, which this button then uses.
                icon = Ralvatix.Tools.Resources.LR.GetIcon("FilterAction.ico");
            }
            catch
            {
            }
            button = new DataGridViewHeaderCellButton(icon);
            button.Location = new Point(button.Size.Width * 2 + 2, 2);
            button.Text = "Фильтр";
            _buttons.Add(button);
            _filterBtn = button;

            
            try
            {
                // On failure the sorter reuses whichever icon was loaded last.
                icon = Ralvatix.Tools.Resources.LR.GetIcon("SortingAction.ico");
            }
            catch
            {
            }
            button = new DataGridViewHeaderCellButton(icon);
            button.Location = new Point(button.Size.Width * 3 + 2, 2);
            button.Text = "Сортировка";
            _buttons.Add(button);
            _sorterBtn = button;
        }

        public DataGridViewHeaderCellHandler(DataGridViewSortFilterColumnHeaderCell headerCell)
            : this()
        {
            // Runs after the parameterless constructor has built the buttons.
            this.headerCell = headerCell;                      
        }

        public void OnMouseDown(DataGridViewCellMouseEventArgs e)
        {
            var hitInfo = HitTest(e);
            if (hitInfo != null)
            {
                hitInfo.Button.OnMouseDown(e);
            }
        }

        private HeaderHitTestInfo HitTest(DataGridViewCellMouseEventArgs e)
        {
            foreach (var item in _buttons)
            {
                // e.Location is relative to the cell; for a 100-pixel-wide cell the selector
                // rectangle starts at x 82, y 2 and is 16 by 16.
                if (ConvertToButtonRectangle(item).Contains(e.Location))
                {
                    return new HeaderHitTestInfo(item);
                }
                
            }
            // Null when the pointer is outside every button; the mouse methods then do nothing.
            return null;
        }

        private Rectangle ConvertToButtonRectangle(DataGridViewHeaderCellButton button)
        {
            Rectangle rectangle = new Rectangle();
            // Uses the cell width as the right edge, because mouse coordinates start at the cell's
            // left edge rather than at the grid's.
            int x = headerCell.Size.Width - button.Location.X;
            int y = button.Location.Y;
            rectangle.Location = new Point(x, y);
            rectangle.Size = button.Size;
            return rectangle;
        }

        public void Paint(Graphics graphics, Rectangle rect)
        {
            for (int i = 0; i < _buttons.Count; i++)
            {
                DataGridViewHeaderCellButton item = _buttons[i];
                // The index is passed along but the position comes only from the button's Location
                // offset.
                Rectangle itemRect = GetRectangleForButton(item, rect, i);
                item.PaintButton(new PaintEventArgs(graphics, itemRect));
            }
        }

        private Rectangle GetRectangleForButton(DataGridViewHeaderCellButton button, Rectangle rect, int index)
        {
            Rectangle itemRectangle = rect;
            itemRectangle.Size = button.Size;
            // Example: a rect starting at x 200 with width 100 has Right 300, so the selector is
            // drawn at x 282 and y rect.Top + 2.
            itemRectangle.Location = new Point(rect.Right - button.Location.X, rect.Top + button.Location.Y);
            return itemRectangle;
        }

        private void DrawSeparators(Graphics graphics, Rectangle rect)
        {
            Pen pen = new Pen(SystemColors.ControlDark);
            int righBound = rect.Right - 1;
            int topBound = rect.Top + 1;
            int bottomBound = rect.Top + 17;
            for (int i = 0; i < 6; i++)
            {
                int x = righBound - i * 16;
                graphics.DrawLine(pen, x, topBound, x, bottomBound);
            }
        }

        public int Width
        {
            get
            {
                // Adds each button's width plus a 2-pixel gap: three 16-pixel buttons give 54. The
                // header cell adds this to the text width for the column's minimum width.
                int resultWidth = 0;
                foreach (var item in _buttons)
                {
                    resultWidth += item.Size.Width;
                    resultWidth += 2;
                }                
                return resultWidth;
            }
        }

        public SortFilterSelect.IAction Sorter
        {
            get
            {
                return _sorter;
            }
            set
            {
                _sorter = value;
                // Giving the action to the button subscribes it to that action's changes and makes
                // it paint; null leaves the button blank and clicks on it ignored.
                _sorterBtn.Action = _sorter;
                
            }
        }

        public SortFilterSelect.IAction Selector
        {
            get
            {
                return _selector;
            }
            set
            {
                _selector = value;
                // Same pairing as Sorter, for the selector button.
                _selectorBtn.Action = _selector;
            }
        }

        public SortFilterSelect.IAction Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;
                // Same pairing as Sorter, for the filter button.
                _filterBtn.Action = _filter;
            }
        }

        public void OnMouseClick(DataGridViewCellMouseEventArgs e)
        {
            // Uses the same hit test as OnMouseDown, so a click goes to the button under the
            // pointer or nowhere.
            var hitInfo = HitTest(e);
            if (hitInfo != null)
            {
                hitInfo.Button.OnMouseClick(e);
            }
        }
    }
}
