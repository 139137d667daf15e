using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.Resources;

namespace Ralvatix.Tools.Colors
{
	/// <summary>
	/// Shows the selected color over a background pattern.
	/// </summary>
	public class CtrlColorRectangleSimple : UserControl
	{
		private Container components;
		
		// background pattern
		private Bitmap BackBitmap;

		private Color _color;
		
		#region CtrlColorRectSimpl

		///<summary>
		/// Gets or sets the selected color.
		///</summary>
		public Color SelectedColor
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;

				// Refresh forces a synchronous repaint, so the dropper shows the new color during
				// its fast polling.
				Invalidate();
				Refresh();
			}
		}

		///<summary>
		/// Initializes a new instance of the <see cref="CtrlColorRectangleSimple" /> class.
		///</summary>
		public CtrlColorRectangleSimple()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();

			this._color = Color.Red;

			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.UpdateStyles();

			// A fixed 300x300 tiled pattern; larger controls show no pattern beyond that area.
			using (Graphics g = CreateGraphics())
				BackBitmap = new Bitmap(300, 300, g);
			using (Graphics gbmp = Graphics.FromImage(BackBitmap))
			
			// create back image
			using (Brush backBrush = new TextureBrush(LR.GetBitmap("Back5.bmp")))
				gbmp.FillRectangle(backBrush, 0, 0, 300, 300);
		}

		#endregion

		#region Dispose

		///<summary>
		/// Clean up any resources being used.
		///</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
				if (BackBitmap != null)
				{
					BackBitmap.Dispose();
					BackBitmap = null;
				}
			}
			base.Dispose(disposing);
		}

		#endregion Dispose


		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "CtrlColorRectSimpl";
			this.Paint += new PaintEventHandler(this.CtrlColorRectSimpl_Paint);
		}
		#endregion

		#region Drawing

		private void CtrlColorRectSimpl_Paint(object sender, PaintEventArgs pe)
		{
			GraphicsUnit gu = GraphicsUnit.Pixel;
			
			// draw back bitmap
			pe.Graphics.DrawImage(BackBitmap, pe.ClipRectangle.Left, pe.ClipRectangle.Top, pe.ClipRectangle, gu);

			// fill rectangle with brush
			using (SolidBrush colorBrush = new SolidBrush(this._color))
				pe.Graphics.FillRectangle(colorBrush, 0, 0, this.Width, this.Height);
		}

		#endregion Drawing
	}
}
