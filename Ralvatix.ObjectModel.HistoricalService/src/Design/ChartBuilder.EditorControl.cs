/*
 * Shows history sources in a multi-select tree with one root node per tag and, under each, one
 * child per attribute, labelled with the settings groups of the sources it covers. Initialize
 * stores the builders and settings groups and calls UpdateHistorySources, which turns each builder
 * into a source, groups the sources by tag and then by attribute, and stores fresh builders on
 * each attribute node. Selecting a tag node runs CheckSelectedNodes from the AfterSelect handler,
 * which toggles that tag's attribute nodes and then drops tag nodes from the selection, so only
 * attribute nodes stay selected. SelectedHistorySources flattens the builder lists of the selected
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.Tools.UIBlocks;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
	internal class HistorySourcesByTagControl : UserControl, IHistorySourcesControl
	{
		/// <summary>
		/// Builders given to Initialize; UpdateHistorySources reads this list, so Initialize must
		/// run before any rebuild.
		/// </summary>
		IList<HistorySourceBuilder> m_historySourceBuilders;
		IList<IHistorySettingsGroup> m_historySettingsGroups;
		/// <summary>
		/// Set while CheckSelectedNodes changes the selection; an AfterSelect raised during that
		/// time sees it and skips both the check and the change event.
		/// </summary>
		bool m_processingCheckSelectedNodes;
		/// <summary>
		/// Passed to both grouping calls, so it only takes effect when the tree is rebuilt.
		/// </summary>
		object                      m_context;
		System.ComponentModel.IContainer components;
		ImageList                   m_imageList;
		TreeViewMultiSelection      m_treeView;

		public HistorySourcesByTagControl(object context)
		{
			m_context = context;
			InitializeComponent();
		}

		public HistorySourcesByTagControl() : this(null)
		{
		}

		public object Context
		{
			set
			{
				// Only stored: the tree keeps its current grouping until UpdateHistorySources runs
				// again.
				m_context = value;
			}
		}

		public event EventHandler SelectedHistorySourcesChanged;

		public IList<HistorySourceBuilder> SelectedHistorySources
		{
			get
			{
				List<HistorySourceBuilder> historySources = new List<HistorySourceBuilder>();

				foreach (TreeNode treeNode in m_treeView.SelectedNodes)
				{
					// Tag nodes carry a TagLocationInfo, so this cast yields null for them and
					// only attribute nodes contribute; each adds every builder it holds, e.g. an
					// attribute covering two sources adds two.
					IList<HistorySourceBuilder> historySource = treeNode.Tag as IList<HistorySourceBuilder>;

					if (historySource != null)
					{
						historySources.AddRange(historySource);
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
			// Rebuilding discards the old nodes, and with them the current selection and the
			// builders stored in node tags.
			m_treeView.Nodes.Clear();

			List<IHistorySource>        historySources = new List<IHistorySource>(m_historySourceBuilders.Count);
			IDictionary<TagLocationInfo, IList<IHistorySource>>                               tagGroups;
			
			foreach (HistorySourceBuilder builder in m_historySourceBuilders)
			{
				historySources.Add(builder.CreateHistorySource());
			}

			// Builders are turned into sources first because the grouping works on IHistorySource.
			tagGroups = new HistorySourceGrouping(historySources, m_historySettingsGroups).GroupHistorySourcesByTag(m_context);

			foreach (TagLocationInfo tagLocationInfo in tagGroups.Keys)
			{
				IList<IHistorySource>	iHistorySources = tagGroups[tagLocationInfo];
				TreeNode                tagTreeNode = new TreeNode(tagLocationInfo.ToString());
				tagTreeNode.ImageKey = tagTreeNode.SelectedImageKey = "Tag.ico";

				tagTreeNode.Tag = tagLocationInfo;

				// Each tag's sources are grouped a second time, by attribute, so every child node
				// stands for one attribute of that tag.
				HistorySourceGrouping        attributeHistorySourceGrouping = new HistorySourceGrouping(iHistorySources, m_historySettingsGroups);
				IDictionary<AttributeLocationInfo, IList<IHistorySource>>                   attributeGroups = attributeHistorySourceGrouping.GroupHistorySourcesByAttribute(m_context);

				foreach (AttributeLocationInfo attributeLocationInfo in attributeGroups.Keys)
				{
					IList<IHistorySource>   sources        = attributeGroups[attributeLocationInfo];
					List<HistorySourceBuilder>        builders       = new List<HistorySourceBuilder>(sources.Count);
					string                  settingsGroups;
					
					foreach (IHistorySource source in sources)
					{
						// The tree holds new builders made from the grouped sources, not the
						// instances passed to Initialize.
						builders.Add(new HistorySourceBuilder(source));
					}

					settingsGroups = MakeSettingsGroupNameList(attributeHistorySourceGrouping, sources);

					TreeNode                attributeTreeNode = new TreeNode();
					// Label such as "Value - Fast, Slow" when the attribute's two sources belong
					// to groups named Fast and Slow.
					attributeTreeNode.Text = string.Format(CultureInfo.CurrentCulture, "{0} - {1}", attributeLocationInfo.Attribute, settingsGroups);
					attributeTreeNode.ImageKey = attributeTreeNode.SelectedImageKey = "Pen.ico";
					// Stored as a list; SelectedHistorySources and Select rely on attribute nodes
					// holding IList<HistorySourceBuilder>.
					attributeTreeNode.Tag = builders;

					tagTreeNode.Nodes.Add(attributeTreeNode);
				}

				m_treeView.Nodes.Add(tagTreeNode);
				tagTreeNode.Expand();
			}
		}

		public void SelectedTagsByMask(string tagMask)
		{
			// Only the focused node is reset here; the loop stops at the first tag whose name
			// matches the wildcard mask, so at most one tag node is picked.
			m_treeView.SelectedNode = null;
			foreach (TreeNode tagNode in m_treeView.Nodes)
			{
				TagLocationInfo tagLocationInfo = tagNode.Tag as TagLocationInfo;
				if (tagLocationInfo == null)
					continue;

				if (Ralvatix.Tools.Utilities.RegexUtilities.IsMatchWildCard(tagMask, tagLocationInfo.Tag, System.Text.RegularExpressions.RegexOptions.None))
				{
					// When this raises AfterSelect, CheckSelectedNodes toggles that tag's
					// attribute nodes and drops the tag node itself.
					tagNode.TreeView.SelectedNode = tagNode;
					break;
				}
			}
		}

		public void Select(IList<HistorySourceBuilder> historySourceBuilders)
		{
			m_treeView.ClearSelectedNodes();

			// Each builder is matched to a tag node by node locator and tag, then to the first
			// attribute node holding a builder with an equal attribute; builders with no match add
			// nothing.
			foreach (HistorySourceBuilder historySourceBuilder in historySourceBuilders)
			{
				bool    selected = false;

				foreach (TreeNode tagNode in m_treeView.Nodes)
				{
					// Direct cast: UpdateHistorySources puts a TagLocationInfo on every root node.
					TagLocationInfo tagLocationInfo = (TagLocationInfo)tagNode.Tag;

					if (tagLocationInfo.ObjectLocator.Equals(historySourceBuilder.Node) && tagLocationInfo.Tag.Equals(historySourceBuilder.Tag))
					{
						foreach (TreeNode attributeNode in tagNode.Nodes)
						{
							IList<HistorySourceBuilder> attributeHistorySourceBuilders = (IList<HistorySourceBuilder>)attributeNode.Tag;
							foreach (HistorySourceBuilder attributeHistorySourceBuilder in attributeHistorySourceBuilders)
							{
								if (historySourceBuilder.Attribute.Equals(attributeHistorySourceBuilder.Attribute))
								{
									m_treeView.SelectNode(attributeNode, true);
									selected = true;
									break;
								}
							}
							if (selected)
							{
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

			// A nested call made while the selection is being adjusted reports checkPending, so
			// the change event is raised once, by the outer call.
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

		/// <summary>
		/// Joins the settings group name of each source in order, e.g. "Fast, Slow"; an empty list
		/// gives an empty string.
		/// </summary>
		static string MakeSettingsGroupNameList(HistorySourceGrouping grouping, IList<IHistorySource> historySourceBuilders)
		{
			string[] list = new string[historySourceBuilders.Count];

			for (int n = 0; n < historySourceBuilders.Count; n++)
			{
				IHistorySettingsGroup   settingsGroup = grouping.GetSettingsGroupOfHistorySource(historySourceBuilders[n]);

				list[n] = settingsGroup.Name;
			}

			return String.Join(", ", list);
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

			// A selected tag node acts as a toggle: with three attribute children of which two are
			// selected, all three become selected; with all three selected, all three are
			// unselected.
			foreach (TreeNode treeNode in m_treeView.SelectedNodes)
			{
				if (treeNode.Tag is TagLocationInfo)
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

			// Changes are gathered above and applied here so SelectedNodes is not altered while it
			// is being enumerated.
			foreach (TreeNode selectNode in selectNodes)
			{
				m_treeView.SelectNode(selectNode, true);
			}
			foreach (TreeNode unselectNode in unselectNodes)
			{
				m_treeView.SelectNode(unselectNode, false);
			}

			// After toggling, tag nodes are removed from the selection so only attribute nodes
			// remain selected.
			List<TreeNode>      removeNodes = new List<TreeNode>(m_treeView.SelectedNodes.Count);

			foreach (TreeNode treeNode in m_treeView.SelectedNodes)
			{
				if (treeNode.Tag is TagLocationInfo)
				{
					removeNodes.Add(treeNode);
				}
			}

			foreach (TreeNode removeNode in removeNodes)
			{
				m_treeView.SelectNode(removeNode, false);
			}

			if (m_treeView.SelectedNode != null && m_treeView.SelectedNode.Tag is TagLocationInfo)
			{
				m_treeView.SelectedNode = null;
			}
			
			// Reset last; an exception in the steps above would leave it set and suppress later
			// checks and events.
			m_processingCheckSelectedNodes = false;
		}

		/// <summary>
		/// Compares each child against SelectedNodes; a tag node with no children counts as fully
		/// selected.
		/// </summary>
		bool AreAllHistorySourceNodesSelected(TreeNode tagNode)
		{
			foreach (TreeNode historyNode in tagNode.Nodes)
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
		/// Image key names set here must match the ImageKey strings used in UpdateHistorySources.
		/// </summary>
		void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistorySourcesByTagControl));
			m_imageList = new ImageList(components);
			m_treeView = new TreeViewMultiSelection();
			SuspendLayout();
			// 
			// m_imageList
			// 
			m_imageList.ImageStream = (ImageListStreamer)resources.GetObject("m_imageList.ImageStream");
			m_imageList.TransparentColor = Color.Transparent;
			m_imageList.Images.SetKeyName(0, "Tag.ico");
			m_imageList.Images.SetKeyName(1, "Pen.ico");
			// 
			// m_treeView
			// 
			resources.ApplyResources(m_treeView, "m_treeView");
			m_treeView.ImageList = m_imageList;
			m_treeView.Name = "m_treeView";
			m_treeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);
			// 
			// HistorySourcesByTagControl
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(m_treeView);
			Name = "HistorySourcesByTagControl";
			ResumeLayout(false);
		}
	}
}
