/*
 * Color swatch that fills its whole client area with a checkerboard and then paints the current
 * color over it, so a partly transparent color lets the checker show through. All drawing happens
 * in the background pass: the foreground pass is empty and no fragments are reported. Assigning a
 * different Color triggers a full Redraw.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    public class ColorBoxCtrl : DoubleBufferedControl
    {
        private readonly Size ChessCellSize = new Size(10, 5);
        private readonly Color FirstChessCellsColor = Color.Gray;
        private readonly Color SecondChessCellsColor = Color.White;

        private Color color;
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// The color is part of the background, so a change needs a full Redraw rather than a
        /// foreground redraw.
        /// </summary>
        public Color Color { get { return color; } set { if (color != value) { color = value; Redraw(); } } }


        public ColorBoxCtrl()
        {
            InitializeComponent();

            color = Color.Black;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // ColorBoxCtrl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ColorBoxCtrl";
            this.ResumeLayout(false);
        }


        protected override void DrawBackground(Graphics grfx)
        {
            DrawControl(grfx);
        }

        protected override void DrawForeground(Graphics grfx)
        {
            // do nothing
        }

        protected override Rectangle[] GetSavingBackFragments()
        {
            // There is no foreground content, so there are no regions to list.
            return new Rectangle[] { };
        }


        private void DrawControl(Graphics grfx)
        {
            // draw chess background
            using (ChessBrush brush = new ChessBrush(ChessCellSize, FirstChessCellsColor, SecondChessCellsColor))
            {
                grfx.FillRectangle(brush.GetBrush(), ClientRectangle);
            }

            // draw color
            using (SolidBrush brush = new SolidBrush(color))
            {
                // With alpha below 255 this blends over the checkerboard filled just before, which
                // makes the transparency visible.
                grfx.FillRectangle(brush, ClientRectangle);
            }
        }
    }
}
