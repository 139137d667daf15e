using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Ralvatix.Tools.Colors;

namespace Ralvatix.Tools.BrushXDialog
{
	public class HatchStylesControl : System.Windows.Forms.UserControl
    {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel panelHatchStyles;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;

		private int m_Columns;
		private int m_Rows;
		private HatchStyleRect[,] m_listHatchRect;
		private HatchStyleRect m_SelectedHatchRect = null;
		private Ralvatix.Tools.UIBlocks.ColorXComboBox control_foreColor;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private Ralvatix.Tools.UIBlocks.ColorXComboBox control_backColor;

		#region <Свойства> ****************************************************************************

		/// <summary>
		/// возникает при изменении значения свойства SelectedBrush
		/// </summary>
		public event BrushXChangedEventHandler BrushXChanged;
		/// <summary>
		/// Получает или задает значение выделенной штриховки.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public BrushX SelectedBrush
		{
			get
			{
				if (this.m_SelectedHatchRect == null)
				{
					return null;
				}
				return this.m_SelectedHatchRect.Brush;
			}
			set
			{
				if (value != null)
				{
					HatchStyleRect[,] listHatchRect = this.m_listHatchRect;
					int row_Max = listHatchRect.GetUpperBound(0);
					int column_Max = listHatchRect.GetUpperBound(1);
					for (int row = listHatchRect.GetLowerBound(0); row <= row_Max; row++)
					{
						for (int column = listHatchRect.GetLowerBound(1); column <= column_Max; column++)
						{
							HatchStyleRect myRect = listHatchRect[row, column];
							if (myRect.HatchStyle == value.HatchStyle)
							{
								this.m_SelectedHatchRect = myRect;
								break;
							}
						}
					}

					this.control_foreColor.ColorX = new ColorX(value.ForegroundColor);
					this.control_backColor.ColorX = new ColorX(value.BackgroundColor);
					OnChanged();
				}
			}
		}
		/// <summary>
		/// Получает или задает значение переднего фона штриховки.
		/// </summary>
		public Color ForegroundColor
		{
			get
			{
				return this.control_foreColor.ColorX.Color;
			}
			set
			{
				this.control_foreColor.ColorX = new ColorX(value);
				OnChanged();
			}
		}
		/// <summary>
		/// Получает или задает значение заднего фона штриховки.
		/// </summary>
		public Color BackgroundColor
		{
			get
			{
				return this.control_backColor.ColorX.Color;
			}
			set
			{
				this.control_backColor.ColorX = new ColorX(value);
				OnChanged();
			}
		}
		#endregion

		public HatchStylesControl()
		{
			this.m_Rows = 6;
			this.m_Columns = 8;
			InitializeComponent();

			//STACKOVERFLOW: при первой загрузке ф-ия не может определить текущий цвет. Выход за пределы исключения.
			this.control_foreColor.ColorX = new ColorX(Color.Black);
			this.control_backColor.ColorX = new ColorX(Color.White);

			// устраняем мерцание при перерисовке
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.UpdateStyles();
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HatchStylesControl));
			this.panelHatchStyles = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.control_foreColor = new Ralvatix.Tools.UIBlocks.ColorXComboBox();
			this.control_backColor = new Ralvatix.Tools.UIBlocks.ColorXComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelHatchStyles
			// 
			resources.ApplyResources(this.panelHatchStyles, "panelHatchStyles");
			this.panelHatchStyles.Name = "panelHatchStyles";
			this.panelHatchStyles.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelHatchStyles_MouseDown);
			this.panelHatchStyles.Resize += new System.EventHandler(this.panelHatchStyles_Resize);
			this.panelHatchStyles.Paint += new System.Windows.Forms.PaintEventHandler(this.panelHatchStyles_Paint);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// control_foreColor
			// 
			this.control_foreColor.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.control_foreColor, "control_foreColor");
			this.control_foreColor.Name = "control_foreColor";
			this.control_foreColor.ColorXChanged += new System.EventHandler(this.control_foreColor_ColorXChanged);
			// 
			// control_backColor
			// 
			this.control_backColor.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.control_backColor, "control_backColor");
			this.control_backColor.Name = "control_backColor";
			this.control_backColor.ColorXChanged += new System.EventHandler(this.control_backColor_ColorXChanged);
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.panelHatchStyles);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.control_foreColor);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.control_backColor);
			this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// HatchStylesControl
			// 
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Name = "HatchStylesControl";
			resources.ApplyResources(this, "$this");
			this.Load += new System.EventHandler(this.HatchStylesControl_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		private void HatchStylesControl_Load(object sender, System.EventArgs e)
		{
			this.CreateHatchStyleRect();
		}
		private void CreateHatchStyleRect()
		{
			this.m_listHatchRect = new HatchStyleRect[m_Rows,m_Columns];
			int idx = 0;
			for (int row = 0; row < this.m_Rows; row++)
			{
				for (int column = 0; column < this.m_Columns; column++)
				{
					string hatchStyleName = Enum.GetName(typeof(HatchStyle), idx++);
					HatchStyle hatchStyle = (HatchStyle)Enum.Parse(typeof(HatchStyle), hatchStyleName);
					HatchStyleRect rect = new HatchStyleRect(hatchStyle, this.ForegroundColor, this.BackgroundColor, this.panelHatchStyles);
					this.m_listHatchRect[row, column] = rect;

					if (this.m_SelectedHatchRect != null)
					{
						if (hatchStyle == this.m_SelectedHatchRect.HatchStyle)
						{
							this.m_SelectedHatchRect = rect;
						}
					}
				}
			}

			this.UpdateHatchStyleRectLocation();
		}

		private void panelHatchStyles_Resize(object sender, System.EventArgs e)
		{
			this.UpdateHatchStyleRectLocation();
			this.Invalidate(true);
		}

		private void UpdateHatchStyleRectLocation()
		{
			Size rowColumnSize = new Size(this.panelHatchStyles.Width / m_Columns, this.panelHatchStyles.Height / m_Rows);
			for (int row = 0; row < this.m_Rows; row++)
			{
				for (int column = 0; column < this.m_Columns; column++)
				{
					this.m_listHatchRect[row, column].Location = new Point(column * rowColumnSize.Width, row * rowColumnSize.Height);
					this.m_listHatchRect[row, column].Size = new Size(rowColumnSize.Width - 1, rowColumnSize.Height - 1);
				}
			}
		}

		private void panelHatchStyles_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			HatchStyleRect[,] listHatchRect = this.m_listHatchRect;
			int row_Max = listHatchRect.GetUpperBound(0);
			int column_Max = listHatchRect.GetUpperBound(1);
			for (int row = listHatchRect.GetLowerBound(0); row <= row_Max; row++)
			{
				for (int column = listHatchRect.GetLowerBound(1); column <= column_Max; column++)
				{
					HatchStyleRect rect = listHatchRect[row, column];
					if (rect.HitTest(new Point(e.X, e.Y)))
					{
						this.m_SelectedHatchRect = rect;
						this.OnChanged();
						return;
					}
				}
			}
		}

		private void panelHatchStyles_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			HatchStyleRect[,] listHatchRect = this.m_listHatchRect;
			int row_Max = listHatchRect.GetUpperBound(0);
			int column_Max = listHatchRect.GetUpperBound(1);
			for (int row = listHatchRect.GetLowerBound(0); row <= row_Max; row++)
			{
				for (int column = listHatchRect.GetLowerBound(1); column <= column_Max; column++)
				{
					HatchStyleRect rect = listHatchRect[row, column];
                    rect.OnDraw(e.Graphics, false);
				}
			}

			if (this.m_SelectedHatchRect != null)
			{
				this.m_SelectedHatchRect.OnDraw(e.Graphics, true);
			}
		}
		private void OnChanged()
		{
			this.CreateHatchStyleRect();
			this.Invalidate(true);
			if (this.BrushXChanged != null)
			{
				if (this.m_SelectedHatchRect == null)
				{
					this.m_SelectedHatchRect = this.m_listHatchRect[0, 0];
				}
				this.BrushXChanged(this, new BrushXChangedEventArgs(this.m_SelectedHatchRect.Brush));
			}
		}

		private void control_foreColor_ColorXChanged(object sender, System.EventArgs e)
		{
			OnChanged();
		}

		private void control_backColor_ColorXChanged(object sender, System.EventArgs e)
		{
			OnChanged();
		}
	}
}
