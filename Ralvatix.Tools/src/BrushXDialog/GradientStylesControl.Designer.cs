using Ralvatix.Tools.Colors;
using Ralvatix.Tools.UIBlocks.ColorCustomize.Colors;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Ralvatix.Tools.BrushXDialog
{
	public class GradientStylesControl : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton radioHatchingHorizontal;
		private System.Windows.Forms.RadioButton radioHatchingVertical;
		private System.Windows.Forms.RadioButton radioHatchingDiagonal1;
		private System.Windows.Forms.RadioButton radioHatchingDiagonal2;

		private ColorX m_color2Original = null;
		private bool m_bUseColor2Original = false;

		private BrushX m_selectedBrushX = null;
		private LinearGradientMode m_hatchingType = LinearGradientMode.Horizontal;
		private bool m_IsInit = false;
		private System.Windows.Forms.GroupBox groupVariants;
		private System.Windows.Forms.HScrollBar hScrollBarBrightness;
		private System.Windows.Forms.RadioButton radioOneColor;
		private System.Windows.Forms.RadioButton radioTwoColors;
		private System.Windows.Forms.Label labelColor1;
		private System.Windows.Forms.Label labelColor2;
		private Ralvatix.Tools.UIBlocks.ColorXComboBox control_color1;
		private Ralvatix.Tools.UIBlocks.ColorXComboBox control_color2;
		private System.Windows.Forms.Label brightnessLabel;
		private PanelVariants panelVariants;

		/// <summary>
		/// возникает при изменении значения свойства SelectedBrush
		/// </summary>
		public event BrushXChangedEventHandler BrushXChanged;

		#region <Свойства> ****************************************************************************

		/// <summary>
		/// Получает или задает значение отрисовываемого градиента. 
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		[
		System.ComponentModel.DesignerSerializationVisibility(
		   System.ComponentModel.DesignerSerializationVisibility.Hidden)
		]
		public BrushX SelectedBrush
		{
			get
			{
				return this.m_selectedBrushX;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				InitializeControlByBrush(value);
				this.UpdateSelectedBrushFromVariantBrushes();
			}
		}

		#endregion

		#region <Конструкторы> ************************************************************************

		public GradientStylesControl()
		{
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.UpdateStyles();
			InitializeComponent();
			this.InitializeEmptyControlState();
		}

		private void InitializeEmptyControlState()
		{
			labelColor1.Visible = false;
			control_color1.Visible = false;
			labelColor2.Visible = false;
			control_color2.Visible = false;
			brightnessLabel.Visible = false;
			hScrollBarBrightness.Visible = false;

			this.control_color1.ColorX = new ColorX(System.Drawing.Color.White);
			hScrollBarBrightness.Minimum = 0;
			hScrollBarBrightness.Maximum = 255;
			hScrollBarBrightness.SmallChange = 10;
			hScrollBarBrightness.LargeChange = 51;
			hScrollBarBrightness.Maximum += hScrollBarBrightness.LargeChange;
			hScrollBarBrightness.Value = 51;
			this.control_color2.ColorX = new ColorX(GetColor2(this.control_color1.ColorX.Color, this.hScrollBarBrightness.Value));
			this.OneColorCheck();
		}

		private void InitializeControlByBrush(BrushX brush)
		{
			GradientBrushInfo info = brush.GradientBrushInfo;
			control_color1.ColorX = new ColorX(info.Color1);
			control_color2.ColorX = new ColorX(info.Color2);

			if (info.Mode == System.Drawing.Drawing2D.LinearGradientMode.Horizontal)
			{
				this.radioHatchingHorizontal.Checked = true;
			}
			else if (info.Mode == System.Drawing.Drawing2D.LinearGradientMode.Vertical)
			{
				this.radioHatchingVertical.Checked = true;
			}
			else if (info.Mode == System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal)
			{
				this.radioHatchingDiagonal1.Checked = true;
			}
			else if (info.Mode == System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal)
			{
				this.radioHatchingDiagonal2.Checked = true;
			}
			this.m_hatchingType = info.Mode;

			if (info.IsOneColorGradient)
			{
				brightnessLabel.Visible = true;
				hScrollBarBrightness.Value = info.Brightness;
				hScrollBarBrightness.Visible = true;

				radioOneColor.Checked = true;
				radioTwoColors.Checked = false;
				labelColor1.Visible = true;
				control_color1.Visible = true;
				labelColor2.Visible = false;
				control_color2.Visible = false;
			}
			else
			{
				brightnessLabel.Visible = false;
				hScrollBarBrightness.Value = 51;
				hScrollBarBrightness.Visible = false;

				m_bUseColor2Original = true;
				m_color2Original = control_color2.ColorX;

				radioOneColor.Checked = false;
				radioTwoColors.Checked = true;
				labelColor1.Visible = true;
				control_color1.Visible = true;
				labelColor2.Visible = true;
				control_color2.Visible = true;
			}
			this.UpdateVariantBrushes();

			if (info.FromCenter == false)
			{
				if (info.Direction != GradientDir.Inverse)
				{
					panelVariants.SelectedIndex = 0;
				}
				else
				{
					panelVariants.SelectedIndex = 1;
				}
			}
			else
			{
				if (info.Direction != GradientDir.Inverse)
				{
					panelVariants.SelectedIndex = 2;
				}
				else
				{
					panelVariants.SelectedIndex = 3;
				}
			}
		}

		#endregion

		#region <Common Code>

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GradientStylesControl));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.brightnessLabel = new System.Windows.Forms.Label();
			this.labelColor2 = new System.Windows.Forms.Label();
			this.radioOneColor = new System.Windows.Forms.RadioButton();
			this.radioTwoColors = new System.Windows.Forms.RadioButton();
			this.control_color1 = new Ralvatix.Tools.UIBlocks.ColorXComboBox();
			this.control_color2 = new Ralvatix.Tools.UIBlocks.ColorXComboBox();
			this.hScrollBarBrightness = new System.Windows.Forms.HScrollBar();
			this.labelColor1 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.radioHatchingDiagonal2 = new System.Windows.Forms.RadioButton();
			this.radioHatchingDiagonal1 = new System.Windows.Forms.RadioButton();
			this.radioHatchingHorizontal = new System.Windows.Forms.RadioButton();
			this.radioHatchingVertical = new System.Windows.Forms.RadioButton();
			this.groupVariants = new System.Windows.Forms.GroupBox();
			this.panelVariants = new Ralvatix.Tools.BrushXDialog.PanelVariants();
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupVariants.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.brightnessLabel);
			this.groupBox1.Controls.Add(this.labelColor2);
			this.groupBox1.Controls.Add(this.radioOneColor);
			this.groupBox1.Controls.Add(this.radioTwoColors);
			this.groupBox1.Controls.Add(this.control_color1);
			this.groupBox1.Controls.Add(this.control_color2);
			this.groupBox1.Controls.Add(this.hScrollBarBrightness);
			this.groupBox1.Controls.Add(this.labelColor1);
			this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// brightnessLabel
			// 
			resources.ApplyResources(this.brightnessLabel, "brightnessLabel");
			this.brightnessLabel.Name = "brightnessLabel";
			// 
			// labelColor2
			// 
			resources.ApplyResources(this.labelColor2, "labelColor2");
			this.labelColor2.Name = "labelColor2";
			// 
			// radioOneColor
			// 
			resources.ApplyResources(this.radioOneColor, "radioOneColor");
			this.radioOneColor.Name = "radioOneColor";
			this.radioOneColor.Click += new System.EventHandler(this.radioOneColor_Click);
			// 
			// radioTwoColors
			// 
			resources.ApplyResources(this.radioTwoColors, "radioTwoColors");
			this.radioTwoColors.Name = "radioTwoColors";
			this.radioTwoColors.Click += new System.EventHandler(this.radioTwoColors_Click);
			// 
			// control_color1
			// 
			this.control_color1.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.control_color1, "control_color1");
			this.control_color1.Name = "control_color1";
			this.control_color1.ColorXChanged += new System.EventHandler(this.control_color1_ColorXChanged);
			// 
			// control_color2
			// 
			this.control_color2.BackColor = System.Drawing.SystemColors.Control;
			resources.ApplyResources(this.control_color2, "control_color2");
			this.control_color2.Name = "control_color2";
			this.control_color2.ColorXChanged += new System.EventHandler(this.control_color2_ColorXChanged);
			// 
			// hScrollBarBrightness
			// 
			resources.ApplyResources(this.hScrollBarBrightness, "hScrollBarBrightness");
			this.hScrollBarBrightness.Name = "hScrollBarBrightness";
			this.hScrollBarBrightness.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hScrollBarBrightness_Scroll);
			// 
			// labelColor1
			// 
			resources.ApplyResources(this.labelColor1, "labelColor1");
			this.labelColor1.Name = "labelColor1";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.radioHatchingDiagonal2);
			this.groupBox2.Controls.Add(this.radioHatchingDiagonal1);
			this.groupBox2.Controls.Add(this.radioHatchingHorizontal);
			this.groupBox2.Controls.Add(this.radioHatchingVertical);
			this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// radioHatchingDiagonal2
			// 
			resources.ApplyResources(this.radioHatchingDiagonal2, "radioHatchingDiagonal2");
			this.radioHatchingDiagonal2.Name = "radioHatchingDiagonal2";
			this.radioHatchingDiagonal2.Click += new System.EventHandler(this.radioHatchingDiagonal2_Click);
			// 
			// radioHatchingDiagonal1
			// 
			resources.ApplyResources(this.radioHatchingDiagonal1, "radioHatchingDiagonal1");
			this.radioHatchingDiagonal1.Name = "radioHatchingDiagonal1";
			this.radioHatchingDiagonal1.Click += new System.EventHandler(this.radioHatchingDiagonal1_Click);
			// 
			// radioHatchingHorizontal
			// 
			resources.ApplyResources(this.radioHatchingHorizontal, "radioHatchingHorizontal");
			this.radioHatchingHorizontal.Name = "radioHatchingHorizontal";
			this.radioHatchingHorizontal.Click += new System.EventHandler(this.radioHatchingHorizontal_Click);
			// 
			// radioHatchingVertical
			// 
			resources.ApplyResources(this.radioHatchingVertical, "radioHatchingVertical");
			this.radioHatchingVertical.Name = "radioHatchingVertical";
			this.radioHatchingVertical.Click += new System.EventHandler(this.radioHatchingVertical_Click);
			// 
			// groupVariants
			// 
			this.groupVariants.Controls.Add(this.panelVariants);
			this.groupVariants.FlatStyle = System.Windows.Forms.FlatStyle.System;
			resources.ApplyResources(this.groupVariants, "groupVariants");
			this.groupVariants.Name = "groupVariants";
			this.groupVariants.TabStop = false;
			// 
			// panelVariants
			// 
			resources.ApplyResources(this.panelVariants, "panelVariants");
			this.panelVariants.Name = "panelVariants";
			this.panelVariants.SelectedIndex = -1;
			this.panelVariants.Click += new System.EventHandler(this.panelVariants_Click);
			// 
			// GradientStylesControl
			// 
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupVariants);
			this.Name = "GradientStylesControl";
			resources.ApplyResources(this, "$this");
			this.groupBox1.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupVariants.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		#endregion

		#region <Обработчики событий>

		private void radioHatchingHorizontal_Click(object sender, System.EventArgs e)
		{
			this.PreClickOnHatchingStyle();
			this.m_hatchingType = LinearGradientMode.Horizontal;
			this.UpdateVariantBrushes();
			this.UpdateSelectedBrushFromVariantBrushes();
			this.PostClickOnHatchingStyle();
			OnChanged();
		}

		private void radioHatchingVertical_Click(object sender, System.EventArgs e)
		{
			this.PreClickOnHatchingStyle();
			this.m_hatchingType = LinearGradientMode.Vertical;
			this.UpdateVariantBrushes();
			this.UpdateSelectedBrushFromVariantBrushes();
			this.PostClickOnHatchingStyle();
			OnChanged();
		}

		private void radioHatchingDiagonal1_Click(object sender, System.EventArgs e)
		{
			this.PreClickOnHatchingStyle();
			this.m_hatchingType = LinearGradientMode.ForwardDiagonal;
			this.UpdateVariantBrushes();
			this.UpdateSelectedBrushFromVariantBrushes();
			this.PostClickOnHatchingStyle();
			OnChanged();
		}

		private void radioHatchingDiagonal2_Click(object sender, System.EventArgs e)
		{
			this.PreClickOnHatchingStyle();
			this.m_hatchingType = LinearGradientMode.BackwardDiagonal;
			this.UpdateVariantBrushes();
			this.UpdateSelectedBrushFromVariantBrushes();
			this.PostClickOnHatchingStyle();
			OnChanged();
		}
		#endregion

		private void SetBrushXToPanelVariants(int index, GradientDir gradientDirection, bool fromCenter)
		{
			GradientBrushInfo info;
			if (this.radioOneColor.Checked)
			{
				info = new GradientBrushInfo(this.control_color1.ColorX.Color, this.hScrollBarBrightness.Value, this.m_hatchingType, gradientDirection, fromCenter);
			}
			else
			{
				info = new GradientBrushInfo(this.control_color1.ColorX.Color, this.control_color2.ColorX.Color, this.m_hatchingType, gradientDirection, fromCenter);
			}

			this.panelVariants.SetBrushX(index, info);
		}
		
		private void UpdateVariantBrushes()
		{
			SetBrushXToPanelVariants(0, GradientDir.Normal, false);
			SetBrushXToPanelVariants(1, GradientDir.Inverse, false);
			SetBrushXToPanelVariants(2, GradientDir.Normal, true);
			SetBrushXToPanelVariants(3, GradientDir.Inverse, true);
		}

		private void UpdateSelectedBrushFromVariantBrushes()
		{
			if (this.panelVariants.SelectedIndex == -1)
			{
				this.panelVariants.SelectedIndex = 0;
			}
			this.m_selectedBrushX = this.panelVariants.GetBrushXFor(this.panelVariants.SelectedIndex);
		}
		
		private void OnChanged()
		{
			if (null != this.BrushXChanged)
				this.BrushXChanged(this, new BrushXChangedEventArgs(this.m_selectedBrushX));
		}

		private void hScrollBarBrightness_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e)
		{
			if (e.NewValue > 255)
			{
				e.NewValue = 255;
			}
			this.control_color2.ColorX = new ColorX(GetColor2(this.control_color2.ColorX.Color, e.NewValue));

			this.UpdateVariantBrushes();
			this.UpdateSelectedBrushFromVariantBrushes();
			OnChanged();
		}
		private static Color GetColor2(Color color, int brightness)
		{
			// Brightness runs 0...255 here and 0...100 in HsbColor.
			HsbColor hsbColor = ColorConvert.RGBtoHSB(color.R, color.G, color.B);
			hsbColor.B = brightness * 100 / 255;

			RgbColor rgbColor = ColorConvert.HSBtoRGB(hsbColor);
			return System.Drawing.Color.FromArgb(rgbColor.R, rgbColor.G, rgbColor.B);
		}

		private void radioOneColor_Click(object sender, System.EventArgs e)
		{
			this.OneColorCheck();
		}

		private void radioTwoColors_Click(object sender, System.EventArgs e)
		{
			this.TwoColorsCheck();
		}

		private void panelVariants_Click(object sender, System.EventArgs e)
		{
			this.m_selectedBrushX = this.panelVariants.SelectedBrushX;
			if (!this.m_IsInit)
			{
				this.OneColorCheck();
			}
			else
			{
				OnChanged();
			}
		}

		private void PreClickOnHatchingStyle()
		{
			if (!this.m_IsInit)
			{
				this.m_IsInit = true;
				this.OneColorCheck();
			}
		}

		private void PostClickOnHatchingStyle()
		{
			if (this.panelVariants.SelectedBrushX == null)
			{
				this.m_selectedBrushX = this.panelVariants.GetBrushXFor(1);
			}
			else
			{
				this.m_selectedBrushX = this.panelVariants.SelectedBrushX;
			}

			this.UpdateVariantBrushes();
			this.UpdateSelectedBrushFromVariantBrushes();
			OnChanged();
		}

		private void OneColorCheck()
		{
			this.radioOneColor.Checked = true;
			this.radioTwoColors.Checked = false;
			this.labelColor1.Visible = true;
			this.control_color1.Visible = true;
			this.labelColor2.Visible = false;
			this.control_color2.Visible = false;
			this.hScrollBarBrightness.Visible = true;
			this.brightnessLabel.Visible = true;
			if (!this.m_IsInit)
			{
				this.radioHatchingHorizontal.Checked = true;
			}
			this.control_color2.ColorX = new ColorX(GetColor2(this.control_color1.ColorX.Color, this.hScrollBarBrightness.Value));
			this.m_IsInit = true;

			this.UpdateVariantBrushes();
			this.UpdateSelectedBrushFromVariantBrushes();
			OnChanged();
		}

		private void TwoColorsCheck()
		{
			this.radioOneColor.Checked = false;
			this.radioTwoColors.Checked = true;
			this.labelColor1.Visible = true;
			this.control_color1.Visible = true;
			this.labelColor2.Visible = true;
			this.control_color2.Visible = true;
			this.hScrollBarBrightness.Visible = false;
			this.brightnessLabel.Visible = false;
			if (!this.m_IsInit)
			{
				this.radioHatchingHorizontal.Checked = true;
			}
			if (this.m_bUseColor2Original)
			{
				this.control_color2.ColorX = this.m_color2Original;
			}
			else
			{
				this.control_color2.ColorX = new ColorX(Color.Black);
			}
			this.m_IsInit = true;

			this.UpdateVariantBrushes();
			this.UpdateSelectedBrushFromVariantBrushes();
			OnChanged();
		}

		private void control_color1_ColorXChanged(object sender, System.EventArgs e)
		{
			this.UpdateVariantBrushes();
			this.UpdateSelectedBrushFromVariantBrushes();
			OnChanged();
		}

		private void control_color2_ColorXChanged(object sender, System.EventArgs e)
		{
			this.UpdateVariantBrushes();
			this.UpdateSelectedBrushFromVariantBrushes();
			OnChanged();
		}
	}
}
