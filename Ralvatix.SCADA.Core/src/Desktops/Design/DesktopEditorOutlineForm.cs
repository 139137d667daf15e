/*
 * Mirrors the nested layout inside the parent desktop control as a tree: a desktop root node, a
 * splitter node for each SplitContainer and a region node for each region editor control, each
 * node carrying its part's Tag object. Selecting a node puts that Tag in the property grid,
 * wrapped with the desktop's read-only flag. When the highlight toggle is pushed, selecting also
 * starts a timer whose ticks flash a reversible frame around the matching control on screen, and
 * StopTimer erases any frame left drawn. UpdateTree rebuilds everything, restores the previous
 * selection by Tag reference and recomputes the regions' IsActiveShowMnemo flags.
 */
namespace Ralvatix.SCADA.Core.Desktops.Design
{
	using System;
	using Ralvatix.Tools;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Windows.Forms;
	using Ralvatix.Tools.Utilities;
	using Ralvatix.Tools.PropertyGridCustomize;
	using SCADA.Core.Resources;

	/// <summary>
	/// This form shows the outline of the edited desktop and the properties of its parts.
	/// </summary>
	internal partial class DesktopEditorOutlineForm : Form
	{
		#region Private fields
		private const string HelpTopic = "desktops";
		private const string HelpTopicId = "Desktops";

		/// <summary>
		/// UpdateTree and the size handler both read this control's first child as the root of the
		/// split layout.
		/// </summary>
		private readonly DesktopControl m_parent;
		/// <summary>
		/// Frames drawn in the current highlight cycle, from 0 to 3. Each DrawReversibleFrame call
		/// inverts the screen, so an odd count means a frame is still visible.
		/// </summary>
		private int m_hightLights;
		#endregion Private fields

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the DesktopEditorOutlineForm class.
		/// </summary>
		public DesktopEditorOutlineForm(DesktopControl parent)
		{
			Constraints.CheckNotNull(parent, "parent");
			m_parent = parent;

			InitializeComponent();

			HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);

			if (m_parent.RootRegionEditorControl != null)
			{
				m_parent.RootRegionEditorControl.SizeChanged += DesktopEditorOutlineForm_SizeChanged;
			}
		}
		#endregion Constructors

		#region Handling of Form events
		#region Private methods

        /// <summary>
        /// Fires when the root region editor resizes, and copies the size of the parent's first
        /// child into DesktopSize.
        /// </summary>
        private void DesktopEditorOutlineForm_SizeChanged(object sender, EventArgs e)
        {
            // Updates the desktop size value on the SCADA level 

            m_parent.DesktopSize = m_parent.Controls[0].Size;
        }

		#endregion Private methods
		#endregion Handling of Form events

		#region Public methods
		/// <summary>
		/// Updates the tree of controls.
		/// </summary>
		public void UpdateTree()
		{
			// Un-pushing the toggle keeps the AfterSelect events raised by the rebuild below from
			// starting the highlight timer.
			m_showHightLightButton.Pushed = false;
			m_propertyGrid.SelectedObject = null;

			// The Tag reference is kept because the nodes are cleared, and a new node holding the
			// same object is looked up afterwards.
			object selectedTag = null;

			if (m_treeView.SelectedNode != null)
			{
				selectedTag = m_treeView.SelectedNode.Tag;
			}

			m_treeView.BeginUpdate();
			try
			{
				m_treeView.Nodes.Clear();
				// Erases any frame still on screen before the node it belongs to is discarded.
				StopTimer();

				if (m_parent.Desktop != null)
				{
					IList<RegionProperties> regionProperties = new List<RegionProperties>();


					TreeNode node = new TreeNode(Strings.Desktop);
					node.Tag = new DesktopProperties(m_parent);

					// Region properties found during the walk are gathered here for
					// UpdateRegionProperties.
					UpdateTreeRecursive(m_parent.Controls[0], node, regionProperties);
					node.ExpandAll();

					node.ImageIndex = 4;
					node.SelectedImageIndex = 4;

					m_treeView.Nodes.Add(node);

					if (selectedTag != null)
					{
						// Matching uses reference equality. Because the walk continues through
						// siblings after a match, the last matching node ends up selected.
						SelectNodeByTag(node, selectedTag);
					}

					// Falls back to the root when nothing was selected before or the old Tag is no
					// longer in the tree.
					if (m_treeView.SelectedNode == null)
					{
						m_treeView.SelectedNode = node;
					}

					UpdateRegionProperties(regionProperties);
				}
			}
			finally
			{
				m_treeView.EndUpdate();
				// The re-push is posted so it runs after the pending selection messages. The
				// toggle therefore ends up pushed even if the user had turned it off.
				BeginInvoke(new SimpleAction(() =>
				{
					m_showHightLightButton.Pushed = true;
				}));
			}
		}

		private void SelectNodeByTag(TreeNode node, object tag)
		{
			if (node.Tag == tag)
			{
				m_treeView.SelectedNode = node;
			}
			else
			{
				foreach(TreeNode child in node.Nodes)
				{
					SelectNodeByTag(child, tag);
				}
			}
		}


		/// <summary>
		/// Selects the node connected with a control.
		/// </summary>
		public void SelectControl(Control control)
		{
			// An empty tree, for example when the desktop is null, makes this a no-op.
			if (m_treeView.Nodes.Count > 0)
			{
				SelectControlRecursive(control, m_treeView.Nodes[0]);
			}
		}
		#endregion Public methods

		#region Handling of form events
		/// <summary>
		/// Called when the form is loaded.
		/// </summary>
		private void OnLoad(object sender, EventArgs e)
		{
			UpdateTree();
		}

		/// <summary>
		/// Called when new node is selected.
		/// </summary>
		private void OnTreeViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			// Stops the timer before the selection moves, so a frame drawn around the old node is
			// erased while that node is still selected.
			StopTimer();
		}

		/// <summary>
		/// Called when new node is selected.
		/// </summary>
		private void OnTreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeNode treeNode = e.Node;

			if (treeNode == null)
			{
				return;
			}

			if (m_parent.Desktop == null)
			{
				return;
			}

			m_propertyGrid.SelectedObject = new CustomTypeDescriptorWrapper(treeNode.Tag, m_parent.Desktop.IsReadOnly);

			// With the toggle up, selection only updates the grid and nothing is drawn.
			if (m_showHightLightButton.Pushed)
			{
				m_highlightTimer.Start();
			}
		}

		/// <summary>
		/// Called when the highlight rectangle should be changed.
		/// </summary>
		private void OnHightLightTimer(object sender, EventArgs e)
		{
			// Ticks 1 to 3 draw on, off, on. The fourth tick calls StopTimer, which sees the odd
			// count 3 and draws once more to erase. The frame therefore blinks twice.
			if (m_hightLights == 3)
			{
				StopTimer();
			}
			else
			{
				++m_hightLights;
				DrawHightLight();
			}
		}

		/// <summary>
		/// Called when toolbar button is clicked.
		/// </summary>
		private void OnToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
		{
			if (e.Button == m_expandDesktopButton)
			{
				// The grid is refreshed so the size values it shows match the resized desktop.
				m_parent.AdjustItselfSizeToClientSize();
				m_propertyGrid.Refresh();
			}
			else if (e.Button == m_expandAreaButton)
			{
				Utilities.ExpandSelectedRegionToPresentationSize(m_treeView);
			}
			else if (e.Button == m_helpButton)
			{
				HelpUtilities.ShowTopic(this, HelpTopic);
			}
		}
		#endregion Handling of form events

		#region Private methods
		/// <summary>
		/// Adds a node connected with a control to the tree.
		/// </summary>
		private static void UpdateTreeRecursive(Control currentControl, TreeNode currentNode, IList<RegionProperties> regionProperties)
		{
			// Only the first child of each control is examined. A control with no children adds
			// nothing.
			if (currentControl.Controls.Count == 0)
			{
				return;
			}

			Control control = currentControl.Controls[0];

			// Panel1 is walked before Panel2, so child order in the tree follows the panel order.
			SplitContainer container = control as SplitContainer;

			if (container != null)
			{
				TreeNode node = new TreeNode(Strings.Splitter);
				node.Tag = container.Tag;

				if (container.Orientation == Orientation.Vertical)
				{
					node.ImageIndex = 2;
					node.SelectedImageIndex = 2;
				}
				else
				{
					node.ImageIndex = 1;
					node.SelectedImageIndex = 1;
				}

				currentNode.Nodes.Add(node);

				UpdateTreeRecursive(container.Panel1, node, regionProperties);
				UpdateTreeRecursive(container.Panel2, node, regionProperties);
			}
			else
			{
				// Any child that is not a SplitContainer is cast to DesktopRegionEditorControl.
				// Only Tags that are RegionProperties are collected.
				DesktopRegionEditorControl regionControl = (DesktopRegionEditorControl)control;

				TreeNode node = new TreeNode(Strings.Region);
				node.Tag = regionControl.Tag;

                RegionProperties properties = regionControl.Tag as RegionProperties;

                if (properties != null)
                {
                    regionProperties.Add(properties);
                }

				node.ImageIndex = 3;
				node.SelectedImageIndex = 3;

				currentNode.Nodes.Add(node);

			}
		}

        /// <summary>
        /// If any region has ShowMnemoName set, every region gets IsActiveShowMnemo false;
        /// otherwise all get true. For example, with three regions and only the second set, all
        /// three become false.
        /// </summary>
        private void UpdateRegionProperties(IList<RegionProperties> regionProperties)
        {
            List<RegionProperties> list = regionProperties as List<RegionProperties>;
            // The list built in UpdateTree is a List, so this return is reached only for other
            // IList types.
            if (list == null)
            {
                return;
            }

            RegionProperties maximizedRegion = list.Find(item => item.ShowMnemoName);

            bool isActiveShowMnemo = (maximizedRegion == null);

            list.ForEach(item => item.IsActiveShowMnemo = isActiveShowMnemo);
        }
   
		#endregion Private methods

		#region Highlighting a selected node
		/// <summary>
		/// Draws a highlight rectangle.
		/// </summary>
		private void DrawHightLight()
		{
			TreeNode treeNode = m_treeView.SelectedNode;

			if (treeNode == null)
			{
				return;
			}

            Rectangle rect = new Rectangle();

			// DesktopProperties is tested first so the desktop frame uses DesktopSize rather than
			// the control's client size. Rectangles are converted to screen coordinates because
			// the frame is drawn on the screen.
			DesktopProperties desktopProperties = treeNode.Tag as DesktopProperties;
            if (desktopProperties != null)
            {
                rect = desktopProperties.Control.RectangleToScreen(
                    new Rectangle(desktopProperties.Control.ClientRectangle.Location,
                        ((DesktopControl)desktopProperties.Control).DesktopSize));
            }
            else
            {
                BaseProperties baseProperties = treeNode.Tag as BaseProperties;
                if (baseProperties != null)
                {
                    rect = baseProperties.Control.RectangleToScreen(baseProperties.Control.ClientRectangle);
                }
            }

			// A Tag of any other type leaves the rectangle empty, and nothing is drawn.
			if (!rect.IsEmpty)
			{
				ControlPaint.DrawReversibleFrame(rect, Color.Black, FrameStyle.Thick);
			}
		}

		/// <summary>
		/// Stops timer.
		/// </summary>
		private void StopTimer()
		{
			// An odd count means a frame is still visible, and drawing it again inverts it away
			// before the count resets.
			if (m_hightLights % 2 != 0)
			{
				DrawHightLight();
			}

			m_hightLights = 0;
			m_highlightTimer.Stop();
		}

		/// <summary>
		/// Searchs the node connected with a control.
		/// </summary>
		public void SelectControlRecursive(Control control, TreeNode node)
		{

			// Every node's Tag is cast to BaseProperties. A match stops the descent into that
			// node's children, but its siblings are still searched.
			BaseProperties properties = (BaseProperties)node.Tag;

			if (properties.Control == control)
			{
				m_treeView.SelectedNode = node;
				return;
			}

			foreach(TreeNode childNode in node.Nodes)
			{
				SelectControlRecursive(control, childNode);
			}
		}
		#endregion Highlighting a selected node
	}
}
