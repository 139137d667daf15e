/*
 * A colour-only drop-down picker built on a ColorX selection popup that starts at Wheat. The
 * popup's ColorX is the only store of the value: Color reads and writes it directly, painting
 * reads it, and a selection closes the drop-down, repaints and raises ColorXChanged.
 */
namespace Ralvatix.Tools.UIBlocks
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Ralvatix.Tools.Colors;

    public class ColorXComboBoxEx : CustomDropDownComboBox
    {
        private ColorXSelectionPopupDialog _colorControl;

        public ColorXComboBoxEx() :
            base()
        {
            _colorControl = new ColorXSelectionPopupDialog(new ColorX(Color.Wheat));
            // The popup is a form, and a form must stop being top-level before it can be hosted as
            // a child in the drop-down.
            _colorControl.TopLevel = false;
            _colorControl.SelectedChanged += _colorControl_SelectedChanged;
            DropDownControl = _colorControl;
        }

        public Color Color
        {
            get
            {
                var color = _colorControl.ColorX.Color;
                // Alpha is forced to opaque, so ARGB 128,10,20,30 comes back as 255,10,20,30;
                // painting does the same.
                color = Color.FromArgb(255, color.R, color.G, color.B);
                return color;
            }
            set
            {
                // Changes the popup's existing ColorX in place; no ColorXChanged is raised.
                _colorControl.ColorX.Color = value;
                Refresh();
            }
        }

        protected override void OnPaintValue(Graphics g, Rectangle boundingBox)
        {
            var color = _colorControl.ColorX.Color;
            color = Color.FromArgb(255, color.R, color.G, color.B);
            using (var brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, boundingBox);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _colorControl.Dispose();
            }

            base.Dispose(disposing);
        }

        private void _colorControl_SelectedChanged(object sender, EventArgs e)
        {
            CloseDropDown();
            Refresh();
            if (ColorXChanged != null)
            {
                ColorXChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler ColorXChanged;
    }
}
