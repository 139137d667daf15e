/*
 * A Windows Forms header control made of four labels whose position, size, text, font and
 * visibility are all loaded from the class's resource file by InitializeComponent. Code can read
 * or set only the left and right label texts, through LeftText and RightText. On every resize, the
 * left label's width is reset to half the control's width.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Ralvatix.GraphicEngine.Algorithms
{
	public class InOutValuePairColumnHeader : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.Label labelLeft;
		private System.Windows.Forms.Label labelMidle;
		private System.Windows.Forms.Label labelRight;
		private System.Windows.Forms.Label labelBottom;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public InOutValuePairColumnHeader()
		{

			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InOutValuePairColumnHeader));
			this.labelBottom = new System.Windows.Forms.Label();
			this.labelLeft = new System.Windows.Forms.Label();
			this.labelMidle = new System.Windows.Forms.Label();
			this.labelRight = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelBottom
			// 
			this.labelBottom.AccessibleDescription = resources.GetString("labelBottom.AccessibleDescription");
			this.labelBottom.AccessibleName = resources.GetString("labelBottom.AccessibleName");
			this.labelBottom.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelBottom.Anchor")));
			this.labelBottom.AutoSize = ((bool)(resources.GetObject("labelBottom.AutoSize")));
			this.labelBottom.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelBottom.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelBottom.Dock")));
			this.labelBottom.Enabled = ((bool)(resources.GetObject("labelBottom.Enabled")));
			this.labelBottom.Font = ((System.Drawing.Font)(resources.GetObject("labelBottom.Font")));
			this.labelBottom.Image = ((System.Drawing.Image)(resources.GetObject("labelBottom.Image")));
			this.labelBottom.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelBottom.ImageAlign")));
			this.labelBottom.ImageIndex = ((int)(resources.GetObject("labelBottom.ImageIndex")));
			this.labelBottom.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelBottom.ImeMode")));
			this.labelBottom.Location = ((System.Drawing.Point)(resources.GetObject("labelBottom.Location")));
			this.labelBottom.Name = "labelBottom";
			this.labelBottom.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelBottom.RightToLeft")));
			this.labelBottom.Size = ((System.Drawing.Size)(resources.GetObject("labelBottom.Size")));
			this.labelBottom.TabIndex = ((int)(resources.GetObject("labelBottom.TabIndex")));
			this.labelBottom.Text = resources.GetString("labelBottom.Text");
			this.labelBottom.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelBottom.TextAlign")));
			this.labelBottom.Visible = ((bool)(resources.GetObject("labelBottom.Visible")));
			// 
			// labelLeft
			// 
			this.labelLeft.AccessibleDescription = resources.GetString("labelLeft.AccessibleDescription");
			this.labelLeft.AccessibleName = resources.GetString("labelLeft.AccessibleName");
			this.labelLeft.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelLeft.Anchor")));
			this.labelLeft.AutoSize = ((bool)(resources.GetObject("labelLeft.AutoSize")));
			this.labelLeft.BackColor = System.Drawing.Color.Transparent;
			this.labelLeft.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelLeft.Dock")));
			this.labelLeft.Enabled = ((bool)(resources.GetObject("labelLeft.Enabled")));
			this.labelLeft.Font = ((System.Drawing.Font)(resources.GetObject("labelLeft.Font")));
			this.labelLeft.Image = ((System.Drawing.Image)(resources.GetObject("labelLeft.Image")));
			this.labelLeft.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelLeft.ImageAlign")));
			this.labelLeft.ImageIndex = ((int)(resources.GetObject("labelLeft.ImageIndex")));
			this.labelLeft.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelLeft.ImeMode")));
			this.labelLeft.Location = ((System.Drawing.Point)(resources.GetObject("labelLeft.Location")));
			this.labelLeft.Name = "labelLeft";
			this.labelLeft.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelLeft.RightToLeft")));
			this.labelLeft.Size = ((System.Drawing.Size)(resources.GetObject("labelLeft.Size")));
			this.labelLeft.TabIndex = ((int)(resources.GetObject("labelLeft.TabIndex")));
			this.labelLeft.Text = resources.GetString("labelLeft.Text");
			this.labelLeft.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelLeft.TextAlign")));
			this.labelLeft.Visible = ((bool)(resources.GetObject("labelLeft.Visible")));
			// 
			// labelMidle
			// 
			this.labelMidle.AccessibleDescription = resources.GetString("labelMidle.AccessibleDescription");
			this.labelMidle.AccessibleName = resources.GetString("labelMidle.AccessibleName");
			this.labelMidle.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelMidle.Anchor")));
			this.labelMidle.AutoSize = ((bool)(resources.GetObject("labelMidle.AutoSize")));
			this.labelMidle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelMidle.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelMidle.Dock")));
			this.labelMidle.Enabled = ((bool)(resources.GetObject("labelMidle.Enabled")));
			this.labelMidle.Font = ((System.Drawing.Font)(resources.GetObject("labelMidle.Font")));
			this.labelMidle.Image = ((System.Drawing.Image)(resources.GetObject("labelMidle.Image")));
			this.labelMidle.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMidle.ImageAlign")));
			this.labelMidle.ImageIndex = ((int)(resources.GetObject("labelMidle.ImageIndex")));
			this.labelMidle.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelMidle.ImeMode")));
			this.labelMidle.Location = ((System.Drawing.Point)(resources.GetObject("labelMidle.Location")));
			this.labelMidle.Name = "labelMidle";
			this.labelMidle.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelMidle.RightToLeft")));
			this.labelMidle.Size = ((System.Drawing.Size)(resources.GetObject("labelMidle.Size")));
			this.labelMidle.TabIndex = ((int)(resources.GetObject("labelMidle.TabIndex")));
			this.labelMidle.Text = resources.GetString("labelMidle.Text");
			this.labelMidle.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelMidle.TextAlign")));
			this.labelMidle.Visible = ((bool)(resources.GetObject("labelMidle.Visible")));
			// 
			// labelRight
			// 
			this.labelRight.AccessibleDescription = resources.GetString("labelRight.AccessibleDescription");
			this.labelRight.AccessibleName = resources.GetString("labelRight.AccessibleName");
			this.labelRight.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("labelRight.Anchor")));
			this.labelRight.AutoSize = ((bool)(resources.GetObject("labelRight.AutoSize")));
			this.labelRight.BackColor = System.Drawing.Color.Transparent;
			this.labelRight.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("labelRight.Dock")));
			this.labelRight.Enabled = ((bool)(resources.GetObject("labelRight.Enabled")));
			this.labelRight.Font = ((System.Drawing.Font)(resources.GetObject("labelRight.Font")));
			this.labelRight.Image = ((System.Drawing.Image)(resources.GetObject("labelRight.Image")));
			this.labelRight.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelRight.ImageAlign")));
			this.labelRight.ImageIndex = ((int)(resources.GetObject("labelRight.ImageIndex")));
			this.labelRight.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("labelRight.ImeMode")));
			this.labelRight.Location = ((System.Drawing.Point)(resources.GetObject("labelRight.Location")));
			this.labelRight.Name = "labelRight";
			this.labelRight.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("labelRight.RightToLeft")));
			this.labelRight.Size = ((System.Drawing.Size)(resources.GetObject("labelRight.Size")));
			this.labelRight.TabIndex = ((int)(resources.GetObject("labelRight.TabIndex")));
			this.labelRight.Text = resources.GetString("labelRight.Text");
			this.labelRight.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("labelRight.TextAlign")));
			this.labelRight.Visible = ((bool)(resources.GetObject("labelRight.Visible")));
			// 
			// InOutValuePairColumnHeader
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.labelRight);
			this.Controls.Add(this.labelMidle);
			this.Controls.Add(this.labelLeft);
			this.Controls.Add(this.labelBottom);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "InOutValuePairColumnHeader";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.SizeChanged += new System.EventHandler(this.InOutValuePairColumnHeader_SizeChanged);
			this.ResumeLayout(false);

		}
		#endregion

		private void InOutValuePairColumnHeader_SizeChanged(object sender, System.EventArgs e)
		{
			// Integer division rounds down, so a 201-pixel-wide control gives the left label 100
			// pixels; only the width changes here, and the label's position stays as the resources
			// set it.
			labelLeft.Width = this.Width / 2;
		}

		#region Properties

		public string LeftText
		{
			get
			{
				return labelLeft.Text;
			}
			set
			{
				labelLeft.Text = value;
			}
		}

		public string RightText
		{
			get
			{
				return labelRight.Text;
			}
			set
			{
				labelRight.Text = value;
			}
		}

		#endregion
	}
}
