/*
 * Shows a tree of property sheets beside an editor area. AddPropertySheet keeps a sheet in the
 * list and tags the tree node at its path, creating missing nodes. Selecting a node asks its sheet
 * for an editor once, caches it by sheet and shows it in the right panel, hiding the previous
 * editor; the blank control appears when the node has no sheet or no editor. The dirty, validation
 * and apply operations loop over the list, and RemovePropertySheet drops the cached editor and the
 * node. Editors stay hosted but hidden once created, so their state survives switching between
 * nodes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.UIBlocks.VirtualHierarchicalPropertySheets
{
    /// <summary>
    /// Like <see cref="PropertySheetContainerControl"/>, shows property sheets as tree nodes whose
    /// paths are split on PropertySheetTree.PathSeparator, but the sheets are virtual: a sheet's
    /// editor is created by <see cref="IVirtualPropertySheet.CreateEditor"/> the first time its node
    /// is selected. A node without a sheet shows the blank control.
    /// </summary>
    public class VirtualPropertySheetContainerControl : UserControl
    {
        private readonly List<IVirtualPropertySheet> m_propertySheets = new List<IVirtualPropertySheet>();
        /// <summary>
        /// Cache of the editors created so far; each editor is added to the right panel when
        /// created and is disposed only by RemovePropertySheet.
        /// </summary>
        private readonly IDictionary<IVirtualPropertySheet, Control> m_editors = new Dictionary<IVirtualPropertySheet, Control>();
        private readonly Control m_blankPropertySheet;
        private readonly SplitContainer m_split;
        private readonly TreeView m_propertySheetTree;
        /// <summary>
        /// The editor currently visible, or null while the blank control is showing or before any
        /// selection.
        /// </summary>
        private Control m_activeEditor;

        public VirtualPropertySheetContainerControl()
        {
            m_split = new SplitContainer { Size = new Size(692, 443), Dock = DockStyle.Fill, SplitterDistance = 172 };
            // AutoScroll lets editors larger than the right panel scroll.
            m_split.Panel2.AutoScroll = true;
            m_propertySheetTree = new TreeView
            {
                Dock = DockStyle.Fill,
                HideSelection = false,
                HotTracking = true,
                ShowRootLines = false
            };
            m_propertySheetTree.AfterSelect += OnPropertySheetTreeAfterSelect;
            m_split.Panel1.Controls.Add(m_propertySheetTree);

            // Hidden until the first selection, so the right panel starts empty.
            m_blankPropertySheet = new PropertySheetBlankControl { Dock = DockStyle.Fill, Visible = false };
            m_split.Panel2.Controls.Add(m_blankPropertySheet);

            Controls.Add(m_split);
            Size = new Size(692, 443);
        }

        public bool IsDirty
        {
            // True when any sheet is dirty; setting the value marks every sheet, so false marks
            // all clean.
            get { return m_propertySheets.Exists(sheet => sheet.IsDirty); }
            set { m_propertySheets.ForEach(sheet => sheet.IsDirty = value); }
        }

        public IList<IVirtualPropertySheet> PropertySheets
        {
            // A read-only view over the live list, so it reflects later adds and removes.
            get { return m_propertySheets.AsReadOnly(); }
        }

        public TreeView PropertySheetTree
        {
            get { return m_propertySheetTree; }
        }

        public bool Validate(List<string> messages)
        {
            bool isValid = true;
            foreach (IVirtualPropertySheet sheet in m_propertySheets)
            {
                string message;
                // &= evaluates every sheet without stopping at the first failure, so messages are
                // collected from all of them, including text returned by valid sheets.
                isValid &= sheet.Validate(out message);
                if (!string.IsNullOrEmpty(message))
                {
                    TreeNode node = FindNode(sheet, m_propertySheetTree.Nodes);
                    // The message is prefixed with the node's path, such as "General\Network :
                    // text" with a backslash separator; when no node carries the sheet, the bare
                    // message is added.
                    messages.Add(node != null ? node.FullPath + " : " + message : message);
                }
            }
            return isValid;
        }

        public void ApplyChanges()
        {
            foreach (IVirtualPropertySheet sheet in m_propertySheets)
            {
                if (sheet.IsDirty)
                {
                    // Only sheets whose dirty flag is set are applied.
                    sheet.ApplyChanges();
                }
            }
        }

        /// <summary>
        /// Shows the help of the selected sheet, or the given topic when it has none.
        /// </summary>
        public void ShowHelp(string topic)
        {
            TreeNode node = m_propertySheetTree.SelectedNode;
            // Help comes from the selected node's sheet when it offers any; otherwise the given
            // topic is shown.
            IVirtualPropertySheet sheet = node != null ? node.Tag as IVirtualPropertySheet : null;
            if (sheet != null && sheet.IsHelpAvailable)
            {
                sheet.ShowHelp();
            }
            else
            {
                HelpUtilities.ShowTopic(this, topic);
            }
        }

        public void AddPropertySheet(IVirtualPropertySheet sheet, string path, int iconId)
        {
            Constraints.ParameterNotNull(sheet, "sheet");
            m_propertySheets.Add(sheet);
            // SearchNode creates any missing nodes on the path; a node that already carries a
            // sheet takes the new one as its tag.
            TreeNode node = SearchNode(path);
            node.Tag = sheet;
            node.ImageIndex = iconId;
            // The selected image is the same icon, so the node keeps it when selected.
            node.SelectedImageIndex = iconId;
        }

        public void RemovePropertySheet(IVirtualPropertySheet sheet)
        {
            m_propertySheets.Remove(sheet);
            Control editor;
            if (m_editors.TryGetValue(sheet, out editor))
            {
                m_editors.Remove(sheet);
                if (editor == m_activeEditor)
                {
                    // Cleared so the next selection does not touch the disposed editor.
                    m_activeEditor = null;
                }
                m_split.Panel2.Controls.Remove(editor);
                editor.Dispose();
            }

            TreeNode node = FindNode(sheet, m_propertySheetTree.Nodes);
            if (node != null)
            {
                // Removing the node takes its child nodes with it; parent nodes made by SearchNode
                // for the path stay in the tree.
                node.Remove();
            }
        }

        public void SelectPropertySheet(string path)
        {
            Constraints.ParameterNotNullOrEmpty(path, "path");
            // A path with no node creates one. Setting SelectedNode runs
            // OnPropertySheetTreeAfterSelect, which shows that node's editor or the blank control.
            m_propertySheetTree.SelectedNode = SearchNode(path);
        }

        public void ChangeProperySheetName(string path, string newName)
        {
            Constraints.ParameterNotNullOrEmpty(path, "path");
            Constraints.ParameterNotNullOrEmpty(newName, "newName");

            // The node's key follows its text, since nodes are found by key.
            TreeNode node = SearchNode(path);
            // Only the last segment is renamed. The path must name the node by its current text,
            // otherwise SearchNode makes a new node.
            node.Text = newName;
            node.Name = newName;
        }

        /// <summary>
        /// Walks the path one segment at a time and creates any missing node, keyed by its text.
        /// </summary>
        private TreeNode SearchNode(string path)
        {
            TreeNode result = null;
            TreeNodeCollection nodes = m_propertySheetTree.Nodes;
            // StringSplitOptions.None keeps empty segments, so a doubled separator produces a node
            // with empty text.
            foreach (string nodeName in path.Split(new[] { m_propertySheetTree.PathSeparator }, StringSplitOptions.None))
            {
                TreeNode found = null;
                foreach (TreeNode node in nodes)
                {
                    // The text comparison is ordinal and case-sensitive, and among siblings with
                    // the same text the first is taken.
                    if (node.Text.Equals(nodeName))
                    {
                        found = node;
                        break;
                    }
                }

                if (found == null)
                {
                    // The new node's key and text are both the segment; it is expanded so that
                    // children added later are visible.
                    found = nodes.Add(nodeName, nodeName);
                    found.Expand();
                }
                result = found;
                nodes = found.Nodes;
            }
            // The node of the last segment; Split always yields at least one segment, so this is
            // set.
            return result;
        }

        private static TreeNode FindNode(IVirtualPropertySheet sheet, TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                // Tags are compared by reference. The search is depth first and returns the first
                // tagged node in tree order.
                if (node.Tag == sheet)
                {
                    return node;
                }
                TreeNode found = FindNode(sheet, node.Nodes);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private void OnPropertySheetTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            IVirtualPropertySheet sheet = e.Node.Tag as IVirtualPropertySheet;
            Control editor = null;
            // An editor made on an earlier selection is reused from the cache; otherwise
            // CreateEditor is called now.
            if (sheet != null && !m_editors.TryGetValue(sheet, out editor))
            {
                editor = sheet.CreateEditor();
                // A null editor is not cached, so CreateEditor is asked again the next time the
                // node is selected.
                if (editor != null)
                {
                    editor.Dock = DockStyle.Fill;
                    // Added hidden; its visibility is settled below together with the previous
                    // editor and the blank control.
                    editor.Visible = false;
                    m_split.Panel2.Controls.Add(editor);
                    m_editors[sheet] = editor;
                }
            }

            // Reselecting the node of the active editor leaves that editor visible.
            if (m_activeEditor != null && m_activeEditor != editor)
            {
                m_activeEditor.Visible = false;
            }
            m_activeEditor = editor;
            if (editor != null)
            {
                editor.Visible = true;
            }
            // The blank control shows exactly when no editor is shown.
            m_blankPropertySheet.Visible = editor == null;
        }
    }
}
