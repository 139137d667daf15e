/*
 * Shows the current page in a panel to the right of a task panel, which lists page links above a
 * description label. OnCurrentPageChanged swaps the page control inside m_pagePanel, with layout
 * suspended on both this control and that panel and background painting disabled until the swap
 * finishes. A click on a link in the task list asks the grandparent PageNavigationControl to show
 * that page, then raises PageLinkClicked with the same link. The rounded background uses the
 * themed Explorer bar color when available and is repainted on every resize.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.VisualStyles;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
	public class PageContainerWithTaskPanelControl : UserControl, IPageContainerControl
	{
		private IPage m_currentPage;
		private bool m_disablePaint;

		/// <summary>
		/// Raised after the navigation control has already been asked to show the clicked page.
		/// </summary>
		public event PageLinkEventHandler PageLinkClicked;
		
		public PageContainerWithTaskPanelControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			SetStyle(0, true);
			
			// Routes task-list link clicks into navigation and into the PageLinkClicked event.
			m_subPagesControl.PageLinkClicked += new PageLinkEventHandler(OnLabelClick);
		}

		#region Task Panel

		/// <summary>
		/// Passes straight through to the task list; setting it replaces the links the list shows.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public PageLink[] PageLinks
		{
			get
			{
				return m_subPagesControl.PageLinks;
			}
			set
			{
				m_subPagesControl.PageLinks = value;
			}
		}

		[System.ComponentModel.Browsable(false)]
		public string Description
		{
			get
			{
				return m_descriptionLabel.Text;
			}
			set
			{
				m_descriptionLabel.Text = value;
			}
		}

		#endregion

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
			// Both levels are suspended because the page is added to the inner panel, not to this
			// control; they are resumed in reverse order in finally.
			m_pagePanel.SuspendLayout();
			m_disablePaint = true;
			try
			{
				if (m_currentPage != null)
				{
					m_pagePanel.Controls.Remove(m_currentPage.Control);
				}

				// Cleared before adding, so a failure while adding leaves no reference to the
				// removed control.
				m_currentPage = null;
				if (page != null)
				{
					page.Control.Dock = DockStyle.Fill;

					m_pagePanel.Controls.Add(page.Control);
					// Index 0 puts the page at the front of the panel's z-order so that its Fill
					// docking takes the panel's remaining space.
					m_pagePanel.Controls.SetChildIndex(page.Control, 0);
					page.Control.Show();
				}

				m_currentPage = page;
			}
			finally
			{
				m_disablePaint = false;
				m_pagePanel.ResumeLayout();
				ResumeLayout();
			}
		}

		#endregion
		
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground (e);
			
			if (!m_disablePaint)
			{
				// Fallback color used when visual styles are unavailable or the theme lacks this
				// element.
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

		private void OnLabelClick(object sender, PageLinkEventArgs e)
		{
			// Requires this control to sit exactly two levels below a PageNavigationControl; any
			// other parent chain makes the cast or the access fail.
			PageNavigationControl parentControl = (PageNavigationControl)Parent.Parent;
			parentControl.ShowPage(e.PageLink);

			// Bubble up event
			PageLinkEventHandler handler = PageLinkClicked;
			if (handler != null)
				handler(this, new PageLinkEventArgs(e.PageLink));
		}

		private void PageContainerWithTaskPanelControl_Resize(object sender, System.EventArgs e)
		{
			// The rounded background depends on ClientRectangle, so a resize repaints the whole
			// control.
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
			this.m_pagePanel = new System.Windows.Forms.Panel();
			this.m_taskPanel = new System.Windows.Forms.Panel();
			this.m_subPagesControl = new Ralvatix.Tools.UIBlocks.PageNavigationFramework.PageLinkTableControl();
			this.m_descriptionLabel = new System.Windows.Forms.Label();
			this.m_taskPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_pagePanel
			// 
			this.m_pagePanel.BackColor = System.Drawing.Color.Transparent;
			this.m_pagePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_pagePanel.Location = new System.Drawing.Point(185, 3);
			this.m_pagePanel.Name = "m_pagePanel";
			this.m_pagePanel.Size = new System.Drawing.Size(367, 394);
			this.m_pagePanel.TabIndex = 1;
			// 
			// m_taskPanel
			// 
			this.m_taskPanel.BackColor = System.Drawing.Color.Transparent;
			this.m_taskPanel.Controls.Add(this.m_subPagesControl);
			this.m_taskPanel.Controls.Add(this.m_descriptionLabel);
			this.m_taskPanel.Dock = System.Windows.Forms.DockStyle.Left;
			this.m_taskPanel.Location = new System.Drawing.Point(3, 3);
			this.m_taskPanel.Name = "m_taskPanel";
			this.m_taskPanel.Size = new System.Drawing.Size(182, 394);
			this.m_taskPanel.TabIndex = 2;
			// 
			// m_subPagesControl
			// 
			this.m_subPagesControl.BackColor = System.Drawing.Color.Transparent;
			this.m_subPagesControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_subPagesControl.Location = new System.Drawing.Point(0, 0);
			this.m_subPagesControl.Name = "m_subPagesControl";
			this.m_subPagesControl.Padding = new System.Windows.Forms.Padding(10);
			this.m_subPagesControl.PageLinks = new PageLink[0];
			this.m_subPagesControl.PageLinkTableControlStyle = Ralvatix.Tools.UIBlocks.PageNavigationFramework.PageLinkTableControlStyle.LeftPanelTasks;
			this.m_subPagesControl.Size = new System.Drawing.Size(182, 183);
			this.m_subPagesControl.TabIndex = 0;
			// 
			// m_descriptionLabel
			// 
			this.m_descriptionLabel.BackColor = System.Drawing.Color.Transparent;
			this.m_descriptionLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.m_descriptionLabel.Location = new System.Drawing.Point(0, 183);
			this.m_descriptionLabel.Name = "m_descriptionLabel";
			this.m_descriptionLabel.Size = new System.Drawing.Size(182, 211);
			this.m_descriptionLabel.TabIndex = 1;
			this.m_descriptionLabel.Text = "m_descriptionLabel1";
			// 
			// PageContainerWithTaskPanelControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.m_pagePanel);
			this.Controls.Add(this.m_taskPanel);
			this.Name = "PageContainerWithTaskPanelControl";
			this.Padding = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this.Size = new System.Drawing.Size(552, 400);
			this.Resize += new System.EventHandler(this.PageContainerWithTaskPanelControl_Resize);
			this.m_taskPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private System.Windows.Forms.Panel m_pagePanel;
		private System.Windows.Forms.Panel m_taskPanel;
		private System.Windows.Forms.Label m_descriptionLabel;
		/// <summary>
		/// The task-list control whose links drive navigation through OnLabelClick.
		/// </summary>
		private PageLinkTableControl m_subPagesControl;
		private System.ComponentModel.IContainer components;
	}
}
