/*
 * Designer half of the link table: one flow panel, docked to fill inside a 2-pixel padding,
 * receives the labels, icons and separators that the PageLinks setter builds.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
	internal partial class PageLinkTableControl
	{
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
			this.m_flowLayoutPanel = new PageLinkTableControl.FlowLayoutPanelWithPaintControl();
			this.SuspendLayout();
			this.m_flowLayoutPanel.BackColor = System.Drawing.Color.Transparent;
			this.m_flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_flowLayoutPanel.Location = new System.Drawing.Point(2, 2);
			this.m_flowLayoutPanel.Name = "m_flowLayoutPanel";
			this.m_flowLayoutPanel.Size = new System.Drawing.Size(235, 106);
			this.m_flowLayoutPanel.TabIndex = 0;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.m_flowLayoutPanel);
			this.Name = "PageLinkTableControl";
			this.Padding = new System.Windows.Forms.Padding(2);
			this.Size = new System.Drawing.Size(239, 110);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private PageLinkTableControl.FlowLayoutPanelWithPaintControl m_flowLayoutPanel;
		/// <summary>
		/// Starts empty rather than null, so the PageLinks getter's Clone works before any links
		/// are assigned.
		/// </summary>
		private PageLink[] m_pageLinks = new PageLink[0];
	}
}
