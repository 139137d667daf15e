/*
 * Shows progress and keeps tree view state across a TaggedObjectTree reload. Reloading saves two
 * named TreeViewState snapshots, suspends painting and opens a progress UI sized by the count of
 * nodes below the reloading node. Each TaggedObjectReloading event advances the progress one step.
 * Reloaded restores the snapshots, selects the node and closes the progress, while ReloadFailed
 * only closes it.
 */
using System;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.UIBlocks;

namespace Ralvatix.ObjectModel.Trees.Design
{
	public class TaggedObjectTreeTreeNodeActions : ObjectTreeTreeNodeActions
	{
		const String ProjectViewerControlStateKey = "ReloadProjectViewerControlStateKey";
		const String LibraryViewerControlStateKey = "ReloadLibraryViewerControlStateKey";
		/// <summary>
		/// Non-null only between a Reloading event and the following Reloaded or ReloadFailed.
		/// </summary>
		private LongProcessUI longProcessUI;

		protected override void Initialize()
		{
			base.Initialize();
			TaggedObjectTree tree = (TaggedObjectTree)ObjectTree;
			tree.Reloaded += OnReloaded;
			tree.Reloading += OnReloading;
			tree.ReloadFailed += OnReloadFailed;
			tree.TaggedObjectReloading += OnTaggedObjectReloading;
		}

		public override void Dispose()
		{
			TaggedObjectTree tree = (TaggedObjectTree)ObjectTree;
			tree.TaggedObjectReloading -= OnTaggedObjectReloading;
			tree.Reloaded -= OnReloaded;
			tree.Reloading -= OnReloading;
			tree.ReloadFailed -= OnReloadFailed;
			base.Dispose();
		}

		private void OnReloading(Object sender, TaggedObjectEventArgs e)
		{
			CreateProgress(e.Node);
			TreeViewState.GetState(ProjectViewerControlStateKey).Save(Owner.TreeView);
			TreeViewState.GetState(LibraryViewerControlStateKey).Save(Owner.TreeView);
		}

		private void OnReloaded(Object sender, TaggedObjectEventArgs e)
		{
			TreeViewState.GetState(ProjectViewerControlStateKey).Update(Owner.TreeView);
			TreeViewState.GetState(LibraryViewerControlStateKey).Update(Owner.TreeView);
			Owner.SelectNode(e.Node);
			DisposeProgress();
		}

		private void OnReloadFailed(Object sender, EventArgs e)
		{
			DisposeProgress();
		}

		protected virtual void OnTaggedObjectReloading(Object sender, TaggedObjectEventArgs e)
		{
			// Steps raised outside a reload, when no progress UI exists, are ignored.
			if (longProcessUI != null)
			{
				longProcessUI.DoProcessStep();
			}
		}

		private void CreateProgress(ObjectTreeNode node)
		{
			// This BeginUpdate is matched only by the EndUpdate in DisposeProgress, so a reload
			// must end in Reloaded or ReloadFailed.
			Owner.TreeView.BeginUpdate();
			longProcessUI = new LongProcessUI(GetNodesCount(node), Strings.ReloadingObjects);
		}

		private void DisposeProgress()
		{
			if (longProcessUI != null)
			{
				longProcessUI.Dispose();
			}
			longProcessUI = null;
			Owner.TreeView.EndUpdate();
		}

		/// <summary>
		/// Counts all descendants but not the node itself: two children, one of which has three
		/// children, gives 2 + 3 = 5.
		/// </summary>
		private static int GetNodesCount(ObjectTreeNode node)
		{
			Int32 result = node.Nodes.Count;
			foreach (ObjectTreeNode n in node.Nodes)
			{
				result += GetNodesCount(n);
			}
			return result;
		}
	}
}
