/*
 * Keeps a back/forward history of visited page links for a PageNavigationControl and exposes it as
 * two toolbar buttons. Initialize subscribes to the parent's PageChanged event, and every page
 * change that is not caused by one of the buttons is queued into the history. After each change or
 * click, both buttons are enabled or disabled from the history's current state. A click sets a
 * flag, takes the previous or next link from the history and asks the parent to show it, so a
 * PageChanged raised during that ShowPage is not queued a second time. Initialize must run before
 * any click, because the click path calls the parent control.
 */
using System.Windows.Forms;
using System.Drawing;

using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks.PageNavigationFramework
{
	/// <summary>
	/// Control hosting Go Back and fo Forward buttons
	/// </summary>
	internal class GoBackGoForwardControl : UserControl
	{
		private System.Windows.Forms.ToolBar m_toolBar;
		private System.Windows.Forms.ToolBarButton m_backButton;
		private System.Windows.Forms.ToolBarButton m_forwardButton;
		private System.Windows.Forms.ImageList m_imageList;
		private System.ComponentModel.IContainer components;

		private PageNavigationControl m_parentControl;
		private readonly CommandHistory<PageLink> m_history = new CommandHistory<PageLink>();
		/// <summary>
		/// True only while a button click is being handled, so OnPageChanged can tell history
		/// navigation apart from ordinary navigation.
		/// </summary>
		private bool m_isPageChangedByButton;

		public GoBackGoForwardControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The buttons start in whatever state the freshly created history reports, before any
			// page has been queued.
			m_backButton.Enabled = m_history.IsCanBack;
			m_forwardButton.Enabled = m_history.IsCanForward;
		}

		public void Initialize(PageNavigationControl parentControl)
		{
			m_parentControl = parentControl;
			// The subscription is what feeds the history, so pages shown before Initialize are
			// never recorded.
			m_parentControl.PageChanged += new PageChangedEventHandler(OnPageChanged);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			base.OnPaintBackground(e);

			PaintHelpers.PaintBottomRoundedRectange(e.Graphics, ClientRectangle, Color.White);
		}

		private void OnPageChanged(object sender, PageChangedEventArgs e)
		{
			// Pages reached through Back or Forward are not queued again, which keeps the forward
			// entries reachable.
			if (!m_isPageChangedByButton)
				m_history.QueueCommand(e.NewPageLink);
			
			m_backButton.Enabled = m_history.IsCanBack;
			m_forwardButton.Enabled = m_history.IsCanForward;
		}

		private void OnButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			m_isPageChangedByButton = true;
			try
			{
				if (e.Button == m_backButton)
					OnBackButtonClicked();

				else if (e.Button == m_forwardButton)
					OnForwardButtonClicked();

				m_backButton.Enabled = m_history.IsCanBack;
				m_forwardButton.Enabled = m_history.IsCanForward;
			}
			finally
			{
				// The flag is reset in finally even if ShowPage throws; otherwise every later page
				// change would be left out of the history.
				m_isPageChangedByButton = false;
			}
		}

		private void OnBackButtonClicked()
		{
			PageLink link = m_history.GoBack();
			// A null link leaves the current page unchanged, and the buttons are still refreshed
			// afterwards.
			if (link != null)
				m_parentControl.ShowPage(link);
		}

		private void OnForwardButtonClicked()
		{
			PageLink link = m_history.GoForward();
			if (link != null)
				m_parentControl.ShowPage(link);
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoBackGoForwardControl));
			this.m_toolBar = new System.Windows.Forms.ToolBar();
			this.m_backButton = new System.Windows.Forms.ToolBarButton();
			this.m_forwardButton = new System.Windows.Forms.ToolBarButton();
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// m_toolBar
			// 
			this.m_toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.m_toolBar.AutoSize = false;
			this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																			this.m_backButton,
																			this.m_forwardButton});
			this.m_toolBar.Divider = false;
			this.m_toolBar.DropDownArrows = true;
			this.m_toolBar.ImageList = this.m_imageList;
			this.m_toolBar.Location = new System.Drawing.Point(7, 5);
			this.m_toolBar.Name = "m_toolBar";
			this.m_toolBar.ShowToolTips = true;
			this.m_toolBar.Size = new System.Drawing.Size(60, 34);
			this.m_toolBar.TabIndex = 0;
			this.m_toolBar.Wrappable = false;
			this.m_toolBar.Dock = DockStyle.Fill;
			this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnButtonClick);
			// 
			// m_backButton
			// 
			this.m_backButton.ImageIndex = 0;
			this.m_backButton.Name = "m_backButton";
			this.m_backButton.ToolTipText = "Go Back";
			// 
			// m_forwardButton
			// 
			this.m_forwardButton.ImageIndex = 1;
			this.m_forwardButton.Name = "m_forwardButton";
			this.m_forwardButton.ToolTipText = "Go Forward";
			// 
			// m_imageList
			// 
			this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
			this.m_imageList.TransparentColor = System.Drawing.Color.Magenta;
			this.m_imageList.Images.SetKeyName(0, "BackButton.png");
			this.m_imageList.Images.SetKeyName(1, "ForwardButton.png");
			// 
			// GoBackGoForwardControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.m_toolBar);
			this.Name = "GoBackGoForwardControl";
			this.Padding = new System.Windows.Forms.Padding(7, 5, 7, 7);
			this.Size = new System.Drawing.Size(74, 46);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
