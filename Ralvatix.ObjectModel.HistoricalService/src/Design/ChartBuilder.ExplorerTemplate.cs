/*
 * Shows history sources in a multi-select tree grouped by settings group: one root per group,
 * labelled with its name, and one leaf per source, labelled with its attribute hint path and
 * holding its own builder. Initialize stores the inputs and calls UpdateHistorySources to build
 * the tree. Selecting a group node goes through CheckSelectedNodes from the AfterSelect handler,
 * which toggles the group's leaves and drops group nodes from the selection before
 * SelectedHistorySourcesChanged is raised. SelectedHistorySources collects the builders of the
 * selected leaves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.Tools.UIBlocks;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	internal class HistorySourcesBySettingsGroupControl : UserControl, IHistorySourcesControl
	{
		IList<HistorySourceBuilder> m_historySourceBuilders;
		IList<IHistorySettingsGroup> m_historySettingsGroups;
		/// <summary>
		/// Set while CheckSelectedNodes adjusts the selection so a nested AfterSelect neither
		/// re-runs the check nor raises the change event.
		/// </summary>
		bool                        m_processingCheckSelectedNodes;
		System.ComponentModel.IContainer components;
		ImageList                   m_imageList;
		TreeViewMultiSelection      m_treeView;

		public HistorySourcesBySettingsGroupControl()
		{
			InitializeComponent();
		}

		public event EventHandler SelectedHistorySourcesChanged;

		public IList<HistorySourceBuilder> SelectedHistorySources
		{
			get
			{
				List<HistorySourceBuilder>    historySources = new List<HistorySourceBuilder>(1);

				foreach (TreeNode treeNode in m_treeView.SelectedNodes)
				{
                    // Group nodes hold an IHistorySettingsGroup, so the cast skips them and each
                    // selected leaf adds exactly one builder.
                    HistorySourceBuilder historySource = treeNode.Tag as HistorySourceBuilder;

					if (historySource != null)
					{
						historySources.Add(historySource);
					}
				}

				return historySources;
			}
		}

		public void Initialize(IList<HistorySourceBuilder> historySourceBuilders, IList<IHistorySettingsGroup> historySettingsGroups)
		{
			if (historySourceBuilders == null)
			{
				throw new ArgumentNullException("historySourceBuilders");
			}
			if (historySettingsGroups == null)
			{
				throw new ArgumentNullException("historySettingsGroups");
			}

			m_historySourceBuilders = historySourceBuilders;
			m_historySettingsGroups = historySettingsGroups;

			UpdateHistorySources();
		}
            
		public void UpdateHistorySources()
		{
			// Clearing the nodes also drops the current selection.
			m_treeView.Nodes.Clear();

			List<IHistorySource>        historySources = new List<IHistorySource>(m_historySourceBuilders.Count);

            foreach (HistorySourceBuilder builder in m_historySourceBuilders)
			{
				historySources.Add(builder.CreateHistorySource());
			}

            // Builders are turned into sources so the grouping can assign each to its settings
            // group.
            IDictionary<IHistorySettingsGroup, IList<IHistorySource>> settingsGroups = new HistorySourceGrouping(historySources, m_historySettingsGroups).GroupHistorySourcesBySettingsGroup();

            foreach (IHistorySettingsGroup settingsGroup in settingsGroups.Keys)
			{
                IList<IHistorySource> iHistorySources = settingsGroups[settingsGroup];
                TreeNode settingsGroupTreeNode = new TreeNode(settingsGroup.Name);
                // The group object is kept on the node; Select casts it back to compare ids, and
                // CheckSelectedNodes uses its type to tell group nodes from leaves.
                settingsGroupTreeNode.Tag = settingsGroup;
                settingsGroupTreeNode.ImageKey = settingsGroupTreeNode.SelectedImageKey = "Properties.ico";

                foreach (IHistorySource source in iHistorySources)
				{
                    // Each leaf gets a new builder made from the grouped source rather than an
                    // instance passed to Initialize.
                    HistorySourceBuilder builder = new HistorySourceBuilder(source);

                    TreeNode treeNode = new TreeNode(builder.AttributeHintPath);
                    treeNode.ImageKey = treeNode.SelectedImageKey = "Pen.ico";
                    treeNode.Tag = builder;
                    settingsGroupTreeNode.Nodes.Add(treeNode);
				}

                m_treeView.Nodes.Add(settingsGroupTreeNode);
                settingsGroupTreeNode.Expand();
			}
		}

		public void SelectedTagsByMask(string tagMask)
		{
			// Clears the multi-selection, then selects in every group the first leaf whose tag
			// matches the wildcard mask; the break leaves only the inner loop, so up to one leaf
			// per group is selected.
			m_treeView.ClearSelectedNodes();

            foreach (TreeNode settingsGroupNode in m_treeView.Nodes)
            {
                foreach (TreeNode historySourceNode in settingsGroupNode.Nodes)
                {
                    HistorySourceBuilder historySource = historySourceNode.Tag as HistorySourceBuilder;
                    if (historySource == null)
                        continue;

                    if (Ralvatix.Tools.Utilities.RegexUtilities.IsMatchWildCard(tagMask, historySource.Tag, System.Text.RegularExpressions.RegexOptions.None))
                    {
                        m_treeView.SelectNode(historySourceNode, true);
                        break;
                    }
                }
            }
		}

		public void Select(IList<HistorySourceBuilder> historySourceBuilders)
		{
			m_treeView.ClearSelectedNodes();

			foreach (HistorySourceBuilder historySourceBuilder in historySourceBuilders)
			{
				bool	selected = false;

                foreach (TreeNode settingsGroupNode in m_treeView.Nodes)
				{
                    IHistorySettingsGroup settingsGroup = (IHistorySettingsGroup)settingsGroupNode.Tag;

                    // A builder is searched for only under the group whose id equals its
                    // SettingsGroupId, and only the first equal leaf there is selected; builders
                    // with no match add nothing.
                    if (historySourceBuilder.SettingsGroupId.Equals(settingsGroup.Id))
					{
                        foreach (TreeNode attributeNode in settingsGroupNode.Nodes)
						{
							HistorySourceBuilder	attributeHistorySourceBuilder = (HistorySourceBuilder)attributeNode.Tag;
							if (historySourceBuilder.Equals(attributeHistorySourceBuilder))
							{
								m_treeView.SelectNode(attributeNode, true);
								selected = true;
								break;
							}
						}
					}
					if (selected)
					{
						break;
					}
				}
			}
		}

		public void ClearSelection()
		{
			m_treeView.SelectedNode = null;
			m_treeView.ClearSelectedNodes();
		}

		void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			bool    checkPending;

			// Nested calls made while the selection is being adjusted report checkPending, so only
			// the outer call raises the event.
			CheckSelectedNodes(out checkPending);
			if (checkPending)
			{
				return;
			}

			if (SelectedHistorySourcesChanged != null)
			{
				SelectedHistorySourcesChanged(this, EventArgs.Empty);
			}
		}

		void CheckSelectedNodes(out bool checkPending)
		{
			if (m_processingCheckSelectedNodes)
			{
				checkPending = true;
				return;
			}

			checkPending = false;
			m_processingCheckSelectedNodes = true;

			List<TreeNode>      selectNodes = new List<TreeNode>();
			List<TreeNode>      unselectNodes = new List<TreeNode>();

			// A selected group node toggles its leaves: if every leaf is already selected all are
			// unselected, otherwise all are selected.
			foreach (TreeNode treeNode in m_treeView.SelectedNodes)
			{
				if (treeNode.Tag is IHistorySettingsGroup)
				{
					bool    allHistorySourcesSelected = AreAllHistorySourceNodesSelected(treeNode);

					foreach (TreeNode historySource in treeNode.Nodes)
					{
						if (allHistorySourcesSelected)
						{
							unselectNodes.Add(historySource);
						}
						else
						{
							selectNodes.Add(historySource);
						}
					}
				}
			}

			// Applied after the enumeration above so SelectedNodes is not changed while it is
			// being read.
			foreach (TreeNode selectNode in selectNodes)
			{
				m_treeView.SelectNode(selectNode, true);
			}
			foreach (TreeNode unselectNode in unselectNodes)
			{
				m_treeView.SelectNode(unselectNode, false);
			}

			// Group nodes are then dropped from the selection, leaving only leaves selected.
			List<TreeNode>      removeNodes = new List<TreeNode>(m_treeView.SelectedNodes.Count);

			foreach (TreeNode treeNode in m_treeView.SelectedNodes)
			{
				if (treeNode.Tag is IHistorySettingsGroup)
				{
					removeNodes.Add(treeNode);
				}
			}

			foreach (TreeNode removeNode in removeNodes)
			{
				m_treeView.SelectNode(removeNode, false);
			}

			// The focused node is cleared too when it is a group node.
			if (m_treeView.SelectedNode != null && m_treeView.SelectedNode.Tag is IHistorySettingsGroup)
			{
				m_treeView.SelectedNode = null;
			}

			m_processingCheckSelectedNodes = false;
		}

        /// <summary>
        /// Checks each leaf against SelectedNodes; a group without leaves counts as fully selected.
        /// </summary>
        bool AreAllHistorySourceNodesSelected(TreeNode settingsGroupNode)
		{
            foreach (TreeNode historyNode in settingsGroupNode.Nodes)
			{
				bool    found = false;

				foreach (TreeNode treeNode in m_treeView.SelectedNodes)
				{
					if (historyNode == treeNode)
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					return false;
				}
			}

			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// HideSelection is false so the selected leaves stay highlighted when the tree loses
		/// focus.
		/// </summary>
		void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistorySourcesBySettingsGroupControl));
			m_imageList = new ImageList(components);
			m_treeView = new TreeViewMultiSelection();
			SuspendLayout();
			// 
			// m_imageList
			// 
			m_imageList.ImageStream = (ImageListStreamer)resources.GetObject("m_imageList.ImageStream");
			m_imageList.TransparentColor = Color.Transparent;
			m_imageList.Images.SetKeyName(0, "Properties.ico");
			m_imageList.Images.SetKeyName(1, "Pen.ico");
			// 
			// m_treeView
			// 
			resources.ApplyResources(m_treeView, "m_treeView");
			m_treeView.HideSelection = false;
			m_treeView.ImageList = m_imageList;
			m_treeView.Name = "m_treeView";
			m_treeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
			// 
			// HistorySourcesBySettingsGroupControl
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(m_treeView);
			Name = "HistorySourcesBySettingsGroupControl";
			ResumeLayout(false);
		}
	}
}
