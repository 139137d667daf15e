using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Ralvatix.Tools.UIBlocks.ColorCustomize.Controls
{
    public class ColorBox : DoubleBufferedControl
    {
        public Color Color
        {
            get => color;
            set
            {
                if (color != value)
                {
                    color = value;
                    Redraw();
                }
            }
        }
        private Color color;

        private System.ComponentModel.IContainer components;

        private readonly Size ChessCellSize = new Size(10, 5);
        private readonly Color FirstChessCellsColor = Color.Gray;
        private readonly Color SecondChessCellsColor = Color.White;
       
        
        #region Constructor, Dispose And Initialize Components
        public ColorBox()
        {
            InitializeComponent();

            color = Color.Black;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            // ColorBox
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Name = "ColorBox";
            
            ResumeLayout(false);
        }
        #endregion


        
        #region Drawing
        protected override void DrawBackground(Graphics grfx)
        {
            DrawControl(grfx);
        }

        protected override void DrawForeground(Graphics grfx) { }

        protected override Rectangle[] GetSavingBackFragments()
        {
            return new Rectangle[] { };
        }
        #endregion

        
        #region Implementation
        private void DrawControl(Graphics grfx)
        {
            using (var chessBrush = new ChessBrush(ChessCellSize, FirstChessCellsColor, SecondChessCellsColor))
            {
                grfx.FillRectangle(chessBrush.GetBrush(), ClientRectangle);
            }
            using (var colorBrush = new SolidBrush(color))
            {
                grfx.FillRectangle(colorBrush, ClientRectangle);
            }
        }       
        #endregion
    }
}
