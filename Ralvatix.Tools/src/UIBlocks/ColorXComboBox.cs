/*
 * A drop-down colour picker: the control paints its current ColorX in the value area and hosts a
 * colour selection popup as its drop-down. A selection in the popup runs two handlers in
 * subscription order: the first closes the drop-down, and the second copies the popup's ColorX
 * into the control, repaints and raises ColorXChanged.
 */
namespace Ralvatix.Tools.UIBlocks
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Ralvatix.Tools.Colors;

    public class ColorXComboBox : CustomDropDownComboBox
    {
        private ColorXSelectionPopupDialog m_standartColors;
        /// <summary>
        /// Starts as Color.Empty; the constructor hands this same instance to the popup.
        /// </summary>
        private ColorX _currentColorX = new ColorX(Color.Empty);

        public ColorXComboBox() :
            base()
        {
            m_standartColors = new ColorXSelectionPopupDialog(_currentColorX);
            m_standartColors.BackColor = System.Drawing.SystemColors.Control;
            m_standartColors.Location = new System.Drawing.Point(17, 17);
            m_standartColors.Name = "m_standartColors";
            m_standartColors.TabIndex = 0;
            m_standartColors.SelectedChanged += StandartColors_SelectedChanged;
            m_standartColors.SelectedChanged += ColorChanged;
            DropDownControl = m_standartColors;
        }

        public ColorX ColorX
        {
            get { return _currentColorX; }
            set 
            {
                // Cloning stores a copy, so later changes to the caller's object do not reach the
                // control, and a null value throws here. The copy is then shared with the popup.
                _currentColorX = (ColorX)value.Clone();
                m_standartColors.ColorX = _currentColorX;
                Invalidate();
            }
        
        }

        protected override void OnPaintValue(Graphics g, Rectangle boundingBox)
        {
            using (SolidBrush brush = new SolidBrush(this._currentColorX.Color))
            {
                g.FillRectangle(brush, boundingBox);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_standartColors.Dispose();
            }

            base.Dispose(disposing);
        }

        private void StandartColors_SelectedChanged(object sender, EventArgs e)
        {
            CloseDropDown();
        }

        private void ColorChanged(object sender, EventArgs e)
        {
            // Get the color
            _currentColorX = m_standartColors.ColorX;
            Invalidate();
            // StandartColors_SelectedChanged has already closed the drop-down; CloseDropDown does
            // nothing when the holder is not visible, so this second call has no effect.
            CloseDropDown();
            // Notify any subscribers that the value for this list has changed
            if (ColorXChanged != null)
            {
                ColorXChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler ColorXChanged;
    }
}
