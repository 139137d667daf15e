/*
 * Builds a tree of script names split on dots, one level per name segment, and reports the script
 * behind a selected leaf. LoadScripts adds a branch for each section through BuildTreeBranch,
 * which reuses existing nodes by key so shared prefixes merge, and the last node of each branch is
 * tagged with a ScriptNodeInfo. SelectNode walks the same segments to select a node from a full
 * name, and the AfterSelect handler turns a selection into a ChangeSelectedScript event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ralvatix.Tools.Scripting.DebugScript.Design
{
    public partial class ScriptsTreeControl : UserControl
    {
        public event EventHandler<ScriptIdentifyEventArgs> ChangeSelectedScript;

        public ScriptsTreeControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Existing nodes are kept, so new paths merge into them; call Clear first to rebuild from
        /// scratch. Every node is expanded afterwards.
        /// </summary>
        public void LoadScripts(Dictionary<System.Guid, ScriptCode> scripts)
        {

            foreach (KeyValuePair<System.Guid, ScriptCode> scriptsFile in scripts)
            {
                BuildTreeBranch(scriptsFile.Value);
            }
            m_scriptsTree.ExpandAll();
        }

        public void Clear()
        {
            m_scriptsTree.Nodes.Clear();
        }

        /// <summary>
        /// Walks one level per segment, e.g. "Lib.Math.Sum" looks for "Lib" at the root, then
        /// "Math", then "Sum". If any segment is missing, the walk stops with null and the
        /// selection is cleared; a null or empty name clears it too. A shorter name such as
        /// "Lib.Math" selects the intermediate node.
        /// </summary>
        public void SelectNode(string name)
        {
            TreeNode scriptNode = null;

            if (!string.IsNullOrEmpty(name))
            {
                string[] names = name.Split('.');
                TreeNodeCollection nodes = m_scriptsTree.Nodes;
                for (int i = 0; i < names.Length; i++)
                {
                    scriptNode = FindNode(nodes, names[i]);
                    if (scriptNode == null)
                    {
                        break;
                    }
                    nodes = scriptNode.Nodes;
                }
            }

            m_scriptsTree.SelectedNode = scriptNode;
        }

        void BuildTreeBranch(ScriptCode scriptInfo)
        {
            // With several sections, each one is placed by its PublishName; with one, the path
            // comes from the first ScriptNames entry. Either way, a node is made only when the
            // matched AlgoritmInfo has a non-empty FullName and NameInScript.
            if (scriptInfo.Scripts.Count > 1)
            {
                foreach (ScriptSection scriptSection in scriptInfo.Scripts)
                {
                    string[] parts = scriptSection.PublishName.Split('.');
                    AlgoritmInfo secInfo = GetSecAlgoInfo(scriptInfo, scriptSection);
                    if (secInfo != null && !string.IsNullOrEmpty(secInfo.FullName) && !string.IsNullOrEmpty(secInfo.FullName) && !string.IsNullOrEmpty(secInfo.NameInScript))
                    {
                        TreeNode node = BuildTreeBranch(parts);
                        ScriptNodeInfo sNodeInfo = new ScriptNodeInfo()
                        {
                            AlgoInfo = secInfo,
                            Script = scriptInfo,
                        };
                        // A second section with the same path reuses this node and replaces its
                        // Tag, so the last one wins.
                        node.Tag = sNodeInfo;
                    }
                }
            }
            else
            {
                string[] parts = scriptInfo.ScriptNames[0].FullName.Split('.');
                AlgoritmInfo secInfo = GetSecAlgoInfo(scriptInfo, scriptInfo.Scripts[0]);
                if (secInfo != null && !string.IsNullOrEmpty(secInfo.FullName) && !string.IsNullOrEmpty(secInfo.FullName) && !string.IsNullOrEmpty(secInfo.NameInScript))
                {
                    TreeNode node = BuildTreeBranch(parts);
                    ScriptNodeInfo sNodeInfo = new ScriptNodeInfo()
                    {
                        AlgoInfo = secInfo,
                        Script = scriptInfo,
                    };
                    node.Tag = sNodeInfo;
                }
            }
        }

        /// <summary>
        /// Returns the first ScriptNames entry whose FullName equals the section's PublishName, or
        /// a new AlgoritmInfo when none does, so the result is never null.
        /// </summary>
        private static AlgoritmInfo GetSecAlgoInfo(ScriptCode scriptInfo, ScriptSection scriptSection)
        {
            AlgoritmInfo algInfo = new AlgoritmInfo();
            foreach (AlgoritmInfo ai in scriptInfo.ScriptNames)
            {
                if (ai.FullName == scriptSection.PublishName)
                {
                    algInfo = ai;
                    break;
                }
            }
            return algInfo;
        }

        /// <summary>
        /// names[0] finds or creates a root node, and each later segment finds or creates a child
        /// of the previous one; the deepest node is returned. Keys equal the node text, so later
        /// key lookups find the nodes made earlier.
        /// </summary>
        TreeNode BuildTreeBranch(string[] names)
        {
            TreeNode parentNode = CreateRootNode(names[0]);

            for (int i = 1; i < names.Length; i++)
            {
                parentNode = GetTreeNode(parentNode, names[i]);
            }

            return parentNode;
        }

        TreeNode CreateRootNode(string name)
        {
            return m_scriptsTree.Nodes[name] ?? m_scriptsTree.Nodes.Add(name, name);
        }

        static TreeNode GetTreeNode(TreeNode node, string name)
        {
            if (node.Nodes.ContainsKey(name))
            {
                return node.Nodes[name];
            }

            return node.Nodes.Add(name, name);
        }

        /// <summary>
        /// Compares Name ignoring case, matching the key lookups used while building the tree.
        /// </summary>
        static TreeNode FindNode(TreeNodeCollection nodeCollection, string name)
        {
            TreeNode tn = null;
            foreach (TreeNode node in nodeCollection)
            {
                if (string.Compare(node.Name, name, true) == 0)
                {
                    tn = node;
                    break;
                }
            }

            return tn;
        }

        private void m_scriptsTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeView tree = (TreeView)sender;

            if (tree != null && tree.Nodes != null && tree.SelectedNode != null)
            {
                if (ChangeSelectedScript != null)
                {
                    if (tree.SelectedNode != null)
                    {
                        TreeNode node = tree.SelectedNode;

                        // Only nodes with no children and a Tag are reported, so a tagged node
                        // that later gained children through a longer path is ignored. Both Script
                        // and AlgoInfo must be set, and the ScriptId must not be Guid.Empty.
                        if (node.Nodes.Count == 0 && tree.SelectedNode.Tag != null)
                        {
                            ScriptNodeInfo info = (ScriptNodeInfo)tree.SelectedNode.Tag;

                            if (info.Script != null && info.AlgoInfo != null)
                            {
                                Guid id = info.Script.ScriptId;

                                if (id != System.Guid.Empty)
                                {
                                    ChangeSelectedScript(this,
                                        new ScriptIdentifyEventArgs() { Script = (ScriptNodeInfo)tree.SelectedNode.Tag });
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
