/*
 * Shows the open project's macros as a tree and acts as an editor whose selection is the chosen
 * macro. Project open and close both rebuild the whole tree, and Dispose drops those
 * subscriptions. Selection changes raise the IEditor events around the base handling, and
 * double-clicking a macro starts it.
 */
using System;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.SCADA.Core.Macros;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UndoServices;

namespace Ralvatix.SCADA.Devenv.Views
{
    /// <summary>
    /// Tree of the macros of the open project, one node per project item that holds macros; the
    /// selected macro is the editor's selection, and a double-click runs it.
    /// </summary>
    internal class MacroExplorerControl : TreeView, IEditor
    {
        public MacroExplorerControl()
        {
            Project.Opened += OnProjectChanged;
            Project.Closed += OnProjectChanged;
            FillTree();
        }

        public event EventHandler SelectedItemChanging;

        public event EventHandler SelectedItemChanged;

        public UndoPolicy SpecialUndoPolicy
        {
            get { return null; }
        }

        public object GetSelectedItem(object context)
        {
            // Item nodes carry no Tag, so selecting one gives null, as does having no selection.
            return SelectedNode == null ? null : SelectedNode.Tag as Macro;
        }

        public ComplexObject[] GetSelectedItems(object context)
        {
            Macro macro = (Macro)GetSelectedItem(context);
            // No selection gives an empty array, not null.
            return macro == null ? new ComplexObject[0] : new[] { new ComplexObject(new object[] { macro }) };
        }

        public void Save()
        {
        }

        private void FillTree()
        {
            // Each rebuild starts empty, and with no open project the tree stays empty.
            Nodes.Clear();
            Project project = Project.Instance;
            if (project == null)
                return;

            foreach (IProjectItem item in project.ProjectItems)
            {
                // Items without a MacroManager service get no node.
                MacroManager manager = item.GetService(typeof(MacroManager)) as MacroManager;
                if (manager == null)
                    continue;

                TreeNode itemNode = Nodes.Add(item.Name);
                foreach (Macro macro in manager.Macros)
                {
                    itemNode.Nodes.Add(new TreeNode(macro.Name) { Tag = macro });
                }
                itemNode.Expand();
            }
        }

        private void OnProjectChanged(object sender, EventArgs e)
        {
            FillTree();
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            // Raised before the base call, so listeners still see the old selection.
            SelectedItemChanging?.Invoke(this, EventArgs.Empty);
            base.OnBeforeSelect(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            // Raised after the base call, so GetSelectedItem already returns the new macro.
            SelectedItemChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            // Double-clicking an item node does nothing, since its Tag is not a Macro.
            Macro macro = e.Node.Tag as Macro;
            if (macro != null)
                macro.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The Project type holds these events, so without unsubscribing it would keep this
                // control alive.
                Project.Opened -= OnProjectChanged;
                Project.Closed -= OnProjectChanged;
            }
            base.Dispose(disposing);
        }
    }
}
