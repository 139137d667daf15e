/*
 * Shows a checkbox tree of searchable types grouped under five fixed category nodes, and reports
 * which types are checked. LoadTree fills the tree once from the registrator's type-to-group map
 * and stores each Type in its node's Tag. Each check change reaches SelectChecked through
 * AfterCheck. SelectChecked pushes the new state down to descendants, marks ancestors when
 * checking and recomputes the top node from its direct children. It then rebuilds TypeInfos from
 * the checked nodes below each category and raises SelectTypeChanged with their names joined by
 * semicolons. Setting Checked during that pass raises AfterCheck again, so a static flag makes
 * those nested calls return at once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using Ralvatix.Tools.FindServices;

using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.Trees.Design
{
    public partial class SelectTypeTreeControl : UserControl
    {
        public SelectTypeTreeControl()
        {
            this.InitializeComponent();
            // The tree is filled before TypeInfos exists, which works because LoadTree sets no
            // Checked value, so no AfterCheck reaches SelectChecked yet.
            LoadTree();
            this._treeView.BorderStyle = BorderStyle.None;

            TypeInfos = new List<FindTypeInfo>();
        }

        #region Work With Tree

        private void LoadTree()
        {
            // Each key is a type, and its value picks the category node it goes under.
            Dictionary<Type, FindTypeGroup> typesList = FindObjectRegistrator.GetTypesList();

            TreeNode objectsNode = this._treeView.Nodes.Add(Strings.FindObjectsTreeObjs, Strings.FindObjectsTreeObjs);
            TreeNode viewsNode = this._treeView.Nodes.Add(Strings.FindObjectsTreeViews, Strings.FindObjectsTreeViews);
            TreeNode tagsNode = this._treeView.Nodes.Add(Strings.FindObjectsTreeTags, Strings.FindObjectsTreeTags);
            TreeNode scriptsNode = this._treeView.Nodes.Add(Strings.FindObjectsTreeScripts, Strings.FindObjectsTreeScripts);
            TreeNode notificationsNode = this._treeView.Nodes.Add(Strings.Notifications, Strings.Notifications);


            // A type whose group matches none of the five cases gets no node, so it can never be
            // selected.
            foreach (KeyValuePair<Type, FindTypeGroup> kvp in typesList)
            {
                switch (kvp.Value)
                {
                    case FindTypeGroup.Objects:
                        AddChildNode(objectsNode, kvp);
                        break;
                    case FindTypeGroup.Views:
                        AddChildNode(viewsNode, kvp);
                        break;
                    case FindTypeGroup.Tags:
                        AddChildNode(tagsNode, kvp);
                        break;
                    case FindTypeGroup.Scripts:
                        AddChildNode(scriptsNode, kvp);
                        break;
                    case FindTypeGroup.Notifications:
                        AddChildNode(notificationsNode, kvp);
                        break;
                }
            }
            this._treeView.ExpandAll();
        }

        private static TreeNode AddChildNode(TreeNode node, KeyValuePair<Type, FindTypeGroup> findType)
        {
            // The last dot-separated part of the full type name serves as the node Name and as the
            // fallback label, so "A.B.Foo" gives "Foo".
            string[] name = findType.Key.ToString().Split('.');
            TreeNode item = new TreeNode();
            object[] attrs = findType.Key.GetCustomAttributes(typeof(DisplayNameAttribute), false);
            // Only a DisplayNameAttribute declared on the type itself replaces the label, because
            // inherited attributes are not looked up.
            if (attrs != null && attrs.Length == 1)
            {
                item.Text = ((DisplayNameAttribute)attrs[0]).DisplayName;
            }
            else
            {
                item.Text = name[name.Length - 1];
            }
            // FindChildCheckNodes later reads the Type back from Tag.
            item.Tag = findType.Key;
            item.Name = name[name.Length - 1];
            node.Nodes.Add(item);

            return item;
        }

        #endregion

        public event EventHandler<SelectTypeEventArgs> SelectTypeChanged;

        #region OnClick

        /// <summary>
        /// The field is static, so this guard is shared by every instance of the control rather
        /// than kept per tree.
        /// </summary>
        private static bool m_multipleTreeOperation;

        private void SelectChecked(TreeNode checkedNode)
        {
            if (m_multipleTreeOperation)
            {
                // to exlude from: checked()+ recursive check+ recursive check up 
                //checked->recursive checked(m_multipleTreeOperation)-> recursive check up - end
                // this is second pass. 
                return;
            }

            m_multipleTreeOperation = true;
            // The list is cleared and refilled on each check change, but the same instance is
            // kept, so callers holding it see the new contents.
            TypeInfos.Clear();
            try
            {
                SetRecursiveCheked(checkedNode, checkedNode.Checked);
                // Unchecking does nothing upward, while checking marks every ancestor.
                SetRecursiveCheckedUp(checkedNode, checkedNode.Checked);

                TreeNode root = GetRootNode(checkedNode);
                // The top node is checked only if at least one direct child is checked. A
                // childless category node that was just checked is therefore cleared again here.
                // Intermediate levels are not recomputed.
                root.Checked = IsChieldToolbarsChecked(root);
            }
            finally
            {
                m_multipleTreeOperation = false;
            }

            // The top-level category nodes themselves are never added, only their checked
            // descendants.
            foreach (TreeNode typeNode in this._treeView.Nodes)
            {
                List<FindTypeInfo> typeList = FindChildCheckNodes(typeNode);
                if (typeList != null && typeList.Count > 0)
                {
                    this.TypeInfos.AddRange(typeList);
                }
            }

            string typeNames = string.Empty;
            foreach (FindTypeInfo info in this.TypeInfos)
            {
                typeNames += info.Name + ";";
            }

            // Each name ends with a separator, so with two types "Foo;Bar;" becomes "Foo;Bar", and
            // with none the string stays empty.
            if (!String.IsNullOrEmpty(typeNames))
            {
                typeNames = typeNames.Trim().TrimEnd(';');
            }

            if (this.SelectTypeChanged != null)
            {
                this.SelectTypeChanged(this,
                    new SelectTypeEventArgs() { TypeNames = typeNames });
            }
        }

        public List<FindTypeInfo> TypeInfos { get; set; }

        private void OnTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            SelectChecked(e.Node);
        }

        #endregion

        #region Work With Checked Tree

        /// <summary>
        /// Collects depth-first, each checked node before its own children, passing the node's Tag
        /// Type and display text to FindTypeInfo.
        /// </summary>
        private static List<FindTypeInfo> FindChildCheckNodes(TreeNode node)
        {
            List<FindTypeInfo> typeList = new List<FindTypeInfo>();
            if (node.Nodes != null && node.Nodes.Count > 0)
            {
                foreach (TreeNode child in node.Nodes)
                {
                    if (child.Checked)
                    {
                        typeList.Add(new FindTypeInfo((Type)child.Tag, child.Text));
                    }
                    List<FindTypeInfo> list = FindChildCheckNodes(child);
                    if (list != null && list.Count > 0)
                    {
                        typeList.AddRange(list);
                    }
                }
            }
            return typeList;
        }

        /// <summary>
        /// Walks from the node up to the top, setting each node checked, and returns at once when
        /// unchecking.
        /// </summary>
        private static void SetRecursiveCheckedUp(TreeNode node, bool checkSign)
        {
            if (!checkSign)
            {
                return;
            }
            node.Checked = true;

            if (node.Parent != null)
            {
                SetRecursiveCheckedUp(node.Parent, true);
            }
        }

        /// <summary>
        /// Returns true as soon as any direct child is checked. Grandchildren are not examined, and
        /// a node with no children yields false.
        /// </summary>
        private static bool IsChieldToolbarsChecked(TreeNode bars)
        {
            if (bars.GetNodeCount(false) <= 0)
            {
                return false;
            }

            TreeNode node = bars.FirstNode;

            if (node.Checked)
            {
                return true;
            }

            while (node.NextNode != null)
            {
                node = node.NextNode;
                if (node.Checked)
                {
                    return true;
                }
            }
            return false;
        }

        private static TreeNode GetRootNode(TreeNode node)
        {
            if (node.Parent != null)
            {
                return GetRootNode(node.Parent);
            }
            return node;
        }

        /// <summary>
        /// Gives every descendant the given state, but not the node itself, visiting each child and
        /// then its subtree.
        /// </summary>
        private static void SetRecursiveCheked(TreeNode node, bool checkSign)
        {
            if (node.GetNodeCount(false) <= 0)
            {
                return;
            }
            node = node.FirstNode;
            node.Checked = checkSign;
            SetRecursiveCheked(node, checkSign);
            while (node.NextNode != null)
            {
                node = node.NextNode;
                node.Checked = checkSign;
                SetRecursiveCheked(node, checkSign);
            }
        }

        #endregion
    }
}
