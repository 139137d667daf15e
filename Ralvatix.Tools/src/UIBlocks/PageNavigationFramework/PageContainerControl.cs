/*
 * Hosts one page at a time as a docked child and paints a rounded, themed background behind it.
 * OnCurrentPageChanged removes the previous page's control, docks and adds the new one, and
 * records it; a null page leaves the container empty. Layout is suspended and background painting
 * is skipped for the whole swap, and every resize forces a full repaint so the rounded shape
 * matches the new size.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
	public class PageContainerControl : UserControl, IPageContainerControl
	{
		private IPage m_currentPage;
		private bool m_disablePaint;
		private System.ComponentModel.IContainer components;

		public PageContainerControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region IPageContainerControl Members

		[System.ComponentModel.Browsable(false)]
		public Control Control
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Called when current page is changed
		/// </summary>
		/// <param name="page"></param>
		public void OnCurrentPageChanged(IPage page)
		{
			SuspendLayout();
			// Suppresses OnPaintBackground until the swap ends; the finally block restores
			// painting and layout even if adding the page fails.
			m_disablePaint = true;
			try
			{
				if (m_currentPage != null)
				{
					this.Controls.Remove(m_currentPage.Control);
				}

				// Cleared before adding the new page so that a failure while adding leaves no
				// reference to the removed control.
				m_currentPage = null;

				if (page != null)
				{
					page.Control.Dock = DockStyle.Fill;

					this.Controls.Add(page.Control);
					// Index 0 brings the page to the front of the z-order, so its Fill docking
					// takes whatever space remains after other docked children.
					this.Controls.SetChildIndex(page.Control, 0);
					page.Control.Show();
				}

				m_currentPage = page;
			}
			finally
			{
				m_disablePaint = false;
				ResumeLayout();
			}
		}

		#endregion

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);

			if (!m_disablePaint)
			{
				// Fallback color, used when visual styles are off or the Explorer bar group
				// background is not defined by the current theme.
				Color backgroundColor = Color.FromArgb(255, 214, 223, 247);

				if (VisualStyleRenderer.IsSupported &&
					VisualStyleRenderer.IsElementDefined(VisualStyleElement.ExplorerBar.NormalGroupBackground.Normal))
				{
					VisualStyleRenderer renderer = new VisualStyleRenderer(VisualStyleElement.ExplorerBar.NormalGroupBackground.Normal);
					backgroundColor = renderer.GetColor(ColorProperty.FillColor);
				}
			
				PaintHelpers.PaintTopLeftRoundedRectange(e.Graphics, ClientRectangle,
					backgroundColor);
			}
		}

		private void PageContainerControl_Resize(object sender, System.EventArgs e)
		{
			// The rounded corners are drawn from ClientRectangle, so the whole area must be
			// repainted when the size changes.
			Invalidate();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.SuspendLayout();
			// 
			// PageContainerControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = "PageContainerControl";
			this.Padding = new System.Windows.Forms.Padding(10, 3, 0, 3);
			this.Size = new System.Drawing.Size(457, 344);
			this.Resize += new System.EventHandler(this.PageContainerControl_Resize);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
