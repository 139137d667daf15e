namespace Ralvatix.SCADA.Core.Desktops.Design
{
    using System.Drawing;
	using System.Windows.Forms;
	using Ralvatix.Tools.Utilities;

	/// <summary>
	/// This dialog is used for selecting a region of a desktop.
	/// </summary>
	internal partial class SelectDesktopRegionDialog : Form
	{
		#region Private fields
        private const string HelpTopicId = "ToMnemoscheme";

        private readonly Desktop m_desktop;
        /// <summary>
        /// Starts as the id that was passed in and changes only when the user checks a region, so
        /// after Cancel it still holds that id.
        /// </summary>
        private System.Guid m_regionId;

        private RadioButton m_checkedRegion;
		#endregion Private fields

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the SelectDesktopRegionDialog class.
		/// </summary>
        public SelectDesktopRegionDialog(Desktop desktop, System.Guid regionId)
		{
            Constraints.CheckNotNull(desktop, "desktop");
			m_desktop = desktop;
            m_regionId = regionId;

			InitializeComponent();

			HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
		}
		#endregion Constructors

		#region Public properties
        /// <summary>
		/// Gets the region identifier.
		/// </summary>
        public System.Guid RegionId
        {
            get { return m_regionId; }
        }
		#endregion Public properties

		#region Handling of Form events
		/// <summary>
		/// Called when the form is loaded.
		/// </summary>
		protected override void OnLoad(System.EventArgs e)
		{
			OpenDesktop(m_desktop);

			base.OnLoad(e);
		}

		/// <summary>
		/// Called when the checked state of a region button is changed.
		/// </summary>
		private void OnCheckedChanged(object sender, System.EventArgs e)
		{
			RadioButton radioButton = (RadioButton)sender;

			// Unchecking the previous button raises this event for that button while it is still
			// m_checkedRegion. This return ends that nested call.
			if (radioButton == m_checkedRegion)
			{
				return;
			}

			if (m_checkedRegion != null)
			{
				m_checkedRegion.Checked = false;
			}

			m_checkedRegion = radioButton;            
			m_regionId = (System.Guid)m_checkedRegion.Tag;
			m_OKButton.Enabled = true;
		}
		#endregion Handling of Form events

        private void OpenDesktop(Desktop desktop)
        {
            SuspendLayout();
            try
            {
                Size oldSize = m_panel.Size;
                // The panel takes the desktop's own size so splitter positions given in desktop
                // pixels fit. Restoring the old size then scales them in proportion. Example: a
                // desktop 1920 wide split at 960, shown in a panel 600 wide, ends up split at
                // about 300.
                m_panel.Size = new Size(m_desktop.Width, m_desktop.Height);

                AddSplittersRecursive(desktop.RootRegion, m_panel);

                m_panel.Size = oldSize;
            }
            finally
            {
                ResumeLayout();
            }
        }

		/// <summary>
		/// Adds a (container) controls from the region to client area.
		/// </summary>
		private void AddSplittersRecursive(DesktopRegion region, System.Windows.Forms.Control currentControl)
		{
			// A region is split only when both child regions exist; otherwise it becomes one
			// selectable button.
			if (region.FirstRegion != null && region.SecondRegion != null)
			{
				AddSplitter(region, currentControl);
				return;
			}

			AddControl(region, currentControl);
		}

		/// <summary>
		/// Adds the SplitContainer and its content to the control.
		/// </summary>
		private void AddSplitter(DesktopRegion region, System.Windows.Forms.Control currentControl)
		{
            SplitContainer container = new SplitContainer();
			container.Orientation = region.IsVerticalSplitter ? Orientation.Vertical : Orientation.Horizontal;

			container.Panel1MinSize = m_desktop.SplitPanelMinSize;
			container.Panel2MinSize = m_desktop.SplitPanelMinSize;

			// The splitter cannot be moved, since this dialog is only for picking a region.
			container.IsSplitterFixed = true;
            container.Dock = DockStyle.Fill;
			// Size is set before SplitterDistance because the distance must fit between the two
			// minimum panel sizes within this size.
			container.Size = currentControl.ClientRectangle.Size;
			container.SplitterDistance = region.SplitterPosition;
			currentControl.Controls.Add(container);

			AddSplittersRecursive(region.FirstRegion, container.Panel1);
			AddSplittersRecursive(region.SecondRegion, container.Panel2);
		}

		/// <summary>
		/// Adds the button corresponding to the region to the control.
		/// </summary>
		private void AddControl(DesktopRegion region, System.Windows.Forms.Control currentControl)
		{            
			RadioButton radioButton = new RadioButton();

			// Each button sits in its own panel, so Windows Forms does not group them.
			// OnCheckedChanged unchecks the previous button itself.
			radioButton.Appearance = Appearance.Button;
            radioButton.Tag = region.Id;
			radioButton.CheckedChanged += OnCheckedChanged;

			// The handler is already attached, so checking here runs OnCheckedChanged at once.
			if (region.Id.Equals(m_regionId))
			{
				radioButton.Checked = true;
				m_checkedRegion = radioButton;                
				m_OKButton.Enabled = true;
			}

			radioButton.Dock = DockStyle.Fill;
			radioButton.Size = currentControl.ClientRectangle.Size;

			currentControl.Controls.Add(radioButton);
		}       
	}
}
