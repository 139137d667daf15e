/*
 * Builds a tree of scripts under a single project root that has two part nodes, normal and
 * library. LoadScripts creates those part nodes, then turns each script's dotted full name into a
 * path of child nodes under the part chosen from its client. BuildTreeBranch relies on the
 * part-node fields that LoadScripts sets. A double-click on a leaf that holds a Guid raises
 * ChangeSelectedNode. The refresh button raises ReloadTreeCommand, and the expand and collapse
 * buttons act on the selected node.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.ScriptHandlers;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.ScriptManaging.Design
{
  public partial class ScriptsBrowserControl : UserControl
  {
    public ScriptsBrowserControl(List<ScriptName> scripts, string projName)
    {
      InitializeComponent();
      m_scriptsTree.ImageIndex = -1;
      // With no scripts or no project name, the tree stays empty until LoadScripts is called.
      if(scripts != null && !string.IsNullOrEmpty(projName))
      {
        LoadScripts(scripts, projName);
      }
    }

    public void LoadScripts(List<ScriptName> scripts, string projName)
    {
      // Clearing first drops every node of the previous load, and the part-node fields below are
      // then replaced with the new ones.
      m_scriptsTree.Nodes.Clear();
      TreeNode node = m_scriptsTree.Nodes.Add(projName, projName);
      // The part nodes are added without a key, so the key lookups in GetTreeNode never match
      // them.
      m_normalPartNode = node.Nodes.Add(Strings.NormalProjectPart);
      m_libraryPartNode = node.Nodes.Add(Strings.LibraryProjectPart);

      foreach(ScriptName scriptName in scripts)
      {
        // Scripts without a client, a full name or a non-empty id are skipped.
        if(scriptName.Client != null && !string.IsNullOrEmpty(scriptName.FullName) && scriptName.Id != Guid.Empty)
        {
          BuildTreeBranch(scriptName);
        }
      }
    }


    private void BuildTreeBranch(ScriptName scriptName)
    {
      if(scriptName != null && scriptName.Client != null && !string.IsNullOrEmpty(scriptName.FullName) && scriptName.Id != Guid.Empty)
      {
        string[] steps = scriptName.FullName.Split(new char[] {'.'});
        TreeNode tempNode = CreateRootNode(scriptName.Client);
        if(tempNode != null)
        {
          // The loop starts at index 1, so the first name segment is dropped. For example, "A.B.C"
          // yields B then C under the part node. A name with no dot leaves tempNode at the part
          // node itself, and the Tag goes there.
          for(int i = 1; i < steps.Length; i++)
          {
            tempNode = GetTreeNode(tempNode, steps[i]);
          }
          // A later script with the same path overwrites this id.
          tempNode.Tag = scriptName.Id;
          // The image is set only if the node has no children at this moment. A node that gains
          // children later keeps image 0.
          if(tempNode.Nodes.Count == 0)
          {
            tempNode.ImageIndex = 0;
          }
        }
      }
    }

    private TreeNode CreateRootNode(IScriptModuleClient client)
    {
      TreeNode node = null;

      if(client != null)
      {
        // These are exact type matches, so subclasses fall through to the ancestor check.
        if(client.GetType() == typeof(TagScriptHandler))
        {
          node = m_libraryPartNode;
        }
        else if(client.GetType() == typeof(ConditionScriptHandler))
        {
          node = m_libraryPartNode;
        }
        else if(FindLibParentNode(client))
        {
          node = m_libraryPartNode;
        }
        else
        {
          node = m_normalPartNode;
        }
      }
      return node;
    }

    /// <summary>
    /// Returns true when walking up from the object reaches a TaggedObjectLibraryTreeNode that is
    /// not named "RootNode". Objects that are not IVisitable give false.
    /// </summary>
    private bool FindLibParentNode(object startObject)
    {
      if(startObject != null)
      {
        SimpleTreeWalkerVisitor visitor = new SimpleTreeWalkerVisitor(VisitorWalkDirection.BottomTop);
        IVisitable module = startObject as IVisitable;
        if(module == null)
        {
          return false;
        }
        else
        {
          visitor.TargetTypes.Add(typeof(ITreeNode));
          module.AcceptVisitor(visitor);
          List<object> elements = new List<object>();
          foreach(object element in visitor.TreeElements)
          {
            TaggedObjectLibraryTreeNode libElem = (element as TaggedObjectLibraryTreeNode);
            if(libElem != null && libElem.Name != "RootNode")
            {
              elements.Add(element);
            }
          }
          if(elements.Count > 0)
          {
            return true;
          }
        }
      }
      return false;
    }

    private TreeNode GetTreeNode(TreeNode node, string name)
    {
      // Children with the same name at one level share a single node, which merges common
      // prefixes.
      if(node.Nodes.ContainsKey(name))
      {
        return node.Nodes[name];
      }
      else
      {
        return node.Nodes.Add(name, name);
      }
    }

    public void ClearTree()
    {
      // The part-node fields still reference the removed nodes, so only LoadScripts rebuilds the
      // visible tree.
      m_scriptsTree.Nodes.Clear();
    }

    public bool GetShowLibraryPart()
    {
      return ShowLibraryScriptsBtn.Checked;
    }
    public void SetShowLibraryPart(bool showLibraryPart)
    {
      ShowLibraryScriptsBtn.Checked = showLibraryPart;
    }

    private void m_scriptsTree_DoubleClick(object sender, EventArgs e)
    {
      TreeView view = (TreeView)sender;
      if(view != null && view.Nodes != null && view.SelectedNode != null && ChangeSelectedNode != null)
      {
        TreeNode node = view.SelectedNode;
        // Only leaves with a tag qualify. The cast relies on BuildTreeBranch storing Guids in Tag.
        if(node.Nodes.Count == 0 && view.SelectedNode.Tag != null)
        {
          Guid id = (Guid)(view.SelectedNode.Tag);
          if(id != Guid.Empty)
          {
            ChangeSelectedNode(this, new ScriptIdEventArgs() { Id = id });
          }
        }
      }
    }

    public event EventHandler<ScriptIdEventArgs> ChangeSelectedNode;
    public event EventHandler ReloadTreeCommand;

    private void ReloadBtn_Activate(object sender, EventArgs e)
    {
      if(ReloadTreeCommand != null)
      {
        // Subscribers receive null rather than EventArgs.Empty.
        ReloadTreeCommand(this, null);
      }
    }

    private void m_expandNodeBtn_Activate(object sender, EventArgs e)
    {
      if(m_scriptsTree != null && m_scriptsTree.Nodes != null && m_scriptsTree.SelectedNode != null)
      {
        TreeNode node = m_scriptsTree.SelectedNode;
        node.ExpandAll();
      }
    }

    private void m_collapsedNodeBtn_Activate(object sender, EventArgs e)
    {
      if(m_scriptsTree != null && m_scriptsTree.Nodes != null && m_scriptsTree.SelectedNode != null)
      {
        TreeNode node = m_scriptsTree.SelectedNode;
        node.Collapse();
      }
    }

    private TreeNode m_normalPartNode;
    private TreeNode m_libraryPartNode;
  }
}
