namespace Ralvatix.Tools.UIBlocks
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Ralvatix.Tools.Colors;
    using Ralvatix.Tools.Colors.BrushXDialog;

    public class BrushXComboBox : CustomDropDownComboBox
    {
        // The child control holding the user interface
        private FillEditor editor;

        public BrushXComboBox()
        {
            // Create the child UI
            CreateEditor();
        }

        public BrushX BrushX
        {
            get
            {
                // Returns a clone so callers cannot change the editor's brush in place.
                return editor.SelectedBrush.Clone() as BrushX; 
            }
            set
            {
                editor.SelectedBrush = value;
            }
        }

        public event EventHandler BrushXChanged;

        // Builds the editor
        private void CreateEditor()
        {
            editor = new FillEditor();
            // The editor is a Form. It must not be top-level to be hosted inside the drop-down.
            editor.TopLevel = false;
            editor.FormBorderStyle = FormBorderStyle.None;
            editor.Closed += editor_Closed;
            DropDownControl = editor;
        }

        // When the value displayed in this control changes, this function determines how it is painted
        protected override void OnPaintValue(Graphics g, Rectangle boundingBox)
        {
            // Recover the brush being edited
            BrushX b = editor.SelectedBrush;
            if ((b != null) && (b.BrushXType != BrushXTypes.None))
            {
                using (Brush brush = b.GetBrush(boundingBox))
                {
                    // Draw the filled rectangle
                    g.FillRectangle(brush, boundingBox);
                }
            }
            else
            {
                // With no brush, or type None, the value area is left transparent.
                g.FillRectangle(Brushes.Transparent, boundingBox);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                editor.Dispose();
            }
            base.Dispose(disposing);
        }

        private void editor_Closed(object sender, EventArgs e)
        {
            // Hide the drop-down
            CloseDropDown();
            // BrushXChanged fires before the editor is replaced, so handlers reading BrushX still
            // see the closed editor's brush.
            if (BrushXChanged != null)
            {
                BrushXChanged(this, EventArgs.Empty);
            }
            // A new editor is built after every close and becomes the drop-down control; it
            // keeps the brush picked.
            BrushX brushX = editor.SelectedBrush;
            CreateEditor();
            editor.SelectedBrush = brushX;
        }
    }
}
