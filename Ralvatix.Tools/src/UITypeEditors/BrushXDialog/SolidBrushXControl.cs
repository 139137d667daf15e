/*
 * Turns a color combo box into a solid-brush picker. Whenever its color changes, it raises a
 * brush-changed event carrying a solid brush made from the current color. Assigning a brush sets
 * the color from that brush's first gradient color.
 */
using System;

using Ralvatix.Tools.Colors;
using Ralvatix.Tools.BrushXDialog;

namespace Ralvatix.Tools.UITypeEditors.BrushXDialog
{
    public class SolidBrushXControl : UIBlocks.ColorXComboBox
    {
        public event BrushXChangedEventHandler BrushXChanged;

        #region Construction -------------
        public SolidBrushXControl()
        {
            ColorXChanged += OnColorXChange;
        }
        #endregion

        #region Methods ------------------

        private void OnColorXChange(object sender, EventArgs e)
        {
            if (BrushXChanged != null) BrushXChanged.Invoke(this, new BrushXChangedEventArgs(SelectedBrush));
        }

        #endregion

        #region Props ------------------

        public BrushX SelectedBrush
        {
            get => BrushX.CreateSolid(ColorX.Color);
            // A null assignment is ignored, so the current color stays as it was.
            set { if (value != null) ColorX = new ColorX(value.GradientBrushInfo.Color1); }
        }

        #endregion
    }
}
