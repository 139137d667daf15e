/*
 * Dialog for editing tag rebinding templates. Every template lives in one list, _templates, and
 * the two tabs split it by the VisibleOnlyProject flag: the project tab lists templates that have
 * the flag set, the development-environment tab lists the rest. A tree is rebuilt from that list
 * after each add, remove, import or tab switch, and each child node's Tag holds its template.
 * Selecting a node loads its template into the shared BindingTemplateControl editor, and pending
 * edits in that editor are applied before the selection or tab moves and before saving. The list
 * is read from LoadSaveTagRebindingTemplatesHelper in the constructor and written back only when
 * OK is pressed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Ralvatix.ObjectModel.BindingTemplates;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ReBindingTemplates
{
    public partial class RebindingTagsTemplatesForm : Form
    {
        #region Members

        /// <summary>
        /// Default extension that Export gives the save dialog.
        /// </summary>
        public const string Extention = "rbmpls";
        /// <summary>
        /// Suggested export file name when the development-environment tab is in view; the project
        /// tab builds its name from the project name instead.
        /// </summary>
        private const string DevEnvTemplatesFileName = "DataRate_TagRebindingTemplates";
      
        /// <summary>
        /// Help topic used both to set up _helpProvider in the constructor and by the Help button.
        /// </summary>
        private const string HelpTopicID = "WorkWithManytegs_Rebinding";

        /// <summary>
        /// Templates of both tabs in one ordered list. Each tree shows this order filtered by
        /// VisibleOnlyProject, so moving a node must also reorder this list.
        /// </summary>
        private List<TagRebindingTemplate> _templates = new List<TagRebindingTemplate>();

        /// <summary>
        /// Reassigned to a fresh BindingList copy of _templates each time either tree is rebuilt.
        /// </summary>
        private readonly BindingSource _binding = new BindingSource();

        #endregion Members

        #region Constructors

        public RebindingTagsTemplatesForm()
        {
            // Controls must exist before the trees and buttons below are filled.
            InitializeComponent();
            
            // Templates are loaded first because the project tree is built from _templates.
            LoadTemplates();
            LoadProjectTabPage();

            // Sets the toolbar button states for whichever node LoadProjectTabPage selected.
            UpdateUI();
            HelpUtilities.InitHelpProvider(ref _helpProvider, this, HelpTopicID);
        }

        #endregion Constructors

        #region Event Handlers

        private void OnLoad(object sender, EventArgs e)
        {
            // The left pane keeps at least 200 pixels for the trees and the right pane at least
            // 250 for the editor; the splitter starts at 225.
            splitContainer1.Panel1MinSize = 200;
            splitContainer1.Panel2MinSize = 250;
            splitContainer1.SplitterDistance = 225;
            
            // Rebuilt again once the form loads, selecting the root and focusing the project tree.
            LoadProjectTabPage();

            ActiveControl = _projectTreeView;
        }

        private void OnTabControlSelectedIndexChanged(object sender, EventArgs e)
        {
            // The editor still holds the template from the tab being left, so its edits are
            // applied before either tree is rebuilt.
            ApplyEditorChanges();
            // The newly shown tree is rebuilt from _templates so it reflects any change made to
            // the shared list while the other tab was in view.
            if (_tabControl.SelectedTab == _projectTabPage)
            {
                LoadProjectTabPage();
            }
            else if (_tabControl.SelectedTab == _devEnvTabPage)
            {
                LoadDevEnvTabPage();
            }
            UpdateUI();
        }

        /// <summary>
        /// Commits pending edits for the template being left before the selection moves, and stores
        /// the editor's template back on that node. AfterSelect then loads the next template into
        /// the same editor, so without this step the unapplied edits would be lost. A node the rebuilt
        /// tree no longer holds (Mono still returns it as SelectedNode after Nodes.Clear) is skipped.
        /// </summary>
        private void OnProjectTreeViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            TreeNode selectedNode = _projectTreeView.SelectedNode;
            if (selectedNode != null && selectedNode.TreeView != null && selectedNode.Tag is TagRebindingTemplate)
            {
                _bindingTemplateControl.ApplyChanges();
                selectedNode.Tag = _bindingTemplateControl.Template;
            }
        }

        private void OnProjectTreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Both trees share this handler, which reads the selection through GetSelectedNode,
            // that is, from the tree on the visible tab.
            TreeViewAfterSelect();
        }

        private void OnDevEnvTreeViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Same step as for the project tree: applies the editor and stores its template on the
            // node being left, skipping a node that is no longer in the tree.
            TreeNode selectedNode = _devEnvTreeView.SelectedNode;
            if (selectedNode != null && selectedNode.TreeView != null && selectedNode.Tag is TagRebindingTemplate)
            {
                _bindingTemplateControl.ApplyChanges();
                selectedNode.Tag = _bindingTemplateControl.Template;
            }
        }

        private void OnDevEnvTreeViewAfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeViewAfterSelect();
        }

        private void OnProjectTreeViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Label editing is switched on only by a double-click. The root node has no template
			// in its Tag, so it is never put into edit mode.
			_projectTreeView.LabelEdit = true;
			TreeNode node = GetSelectedNode();				
			TagRebindingTemplate template = node.Tag as TagRebindingTemplate;
			if (template == null) {
				return;
			}
			if (!node.IsEditing)
				node.BeginEdit();
		}

		void OnProjectTreeViewAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
			TagRebindingTemplate template = e.Node.Tag as TagRebindingTemplate;
            if (template == null) {
				return;
			}
            // A null label means the edit ended without new text, so the old name stays.
            if (e.Label == null) {
				return;
			}
            // An empty name is refused and the label reverts.
            if (e.Label.Length <= 0) {
				e.CancelEdit = true;
				return;
			}
            // A name containing any of these characters is refused, and editing reopens after the
            // message so the text can be corrected.
            if (e.Label.IndexOfAny(new char[] {'\\', '/', '|', ',', '?', ':', ';', '*'} ) != -1) {
				e.CancelEdit = true;
				string str = string.Format("{0}: \"{1}\".\n {2}: \\ / | , ? : ; *", Strings.IncorrectTemplateName, e.Label, Strings.TemplateNameCannotContainFollowingCharacters);
				MessageBox.Show(str, HostConfiguration.Instance.Name, 
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				e.Node.BeginEdit();
				return;
			}
			
            // Names must be unique across all templates in both tabs, compared exactly and
            // case-sensitively.
            if (_templates.Any(template2 => template2.Name == e.Label)) {
				e.CancelEdit = true;
				string str = string.Format(Strings.TemplateNamedAlreadyExists, e.Label);
				MessageBox.Show(str, HostConfiguration.Instance.Name, 
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				e.Node.BeginEdit();
				return;
			}
			
            // Only a name that passed every check is written to the template, and the node keeps
            // the new text.
            template.Name = e.Label;
			e.Node.EndEdit(false);
		}

		private void OnDevEnvTreeViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Mirrors the project tree handler for the development-environment tree.
			_devEnvTreeView.LabelEdit = true;
			TreeNode node = GetSelectedNode();				
			TagRebindingTemplate template = node.Tag as TagRebindingTemplate;
			if (template == null) {
				return;
			}
			if (!node.IsEditing)
				node.BeginEdit();
		}

		void OnDevEnvTreeViewAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
			// Same validation as OnProjectTreeViewAfterLabelEdit: null keeps the old name, empty
			// is refused, and forbidden characters or a name already used in either tab reopen the
			// edit after a message.
			TagRebindingTemplate template = e.Node.Tag as TagRebindingTemplate;
            if (template == null) {
				return;
			}
            if (e.Label == null) {
				return;
			}
            if (e.Label.Length <= 0) {
				e.CancelEdit = true;
				return;
			}
            if (e.Label.IndexOfAny(new char[] {'\\', '/', '|', ',', '?', ':', ';', '*'} ) != -1) {
				e.CancelEdit = true;
				string str = string.Format("{0}: \"{1}\".\n {2}: \\ / | , ? : ; *", Strings.IncorrectTemplateName, e.Label, Strings.TemplateNameCannotContainFollowingCharacters);
				MessageBox.Show(str, HostConfiguration.Instance.Name, 
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				e.Node.BeginEdit();
				return;
			}
			
            if (_templates.Any(template2 => template2.Name == e.Label)) {
				e.CancelEdit = true;
				string str = string.Format(Strings.TemplateNamedAlreadyExists, e.Label);
				MessageBox.Show(str, HostConfiguration.Instance.Name, 
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
				e.Node.BeginEdit();
				return;
			}
			
            template.Name = e.Label;
			e.Node.EndEdit(false);
		}

        private void OnAddButtonClick(object sender, EventArgs e)
        {
            Add();
        }

        private void OnAddFromTagsButtonClick(object sender, EventArgs e)
        {
            AddFromTags();
        }

        private void OnRemoveButtonClick(object sender, EventArgs e)
        {
            Remove();
        }

        private void OnMoveUpButtonClick(object sender, EventArgs e)
        {
            MoveUp();
        }

        private void OnMoveDownButtonClick(object sender, EventArgs e)
        {
            MoveDown();
        }

        private void OnExportButtonClick(object sender, EventArgs e)
        {
            Export();
        }

        private void OnImportButtonClick(object sender, EventArgs e)
        {
            // Import returns an empty string when the dialog is cancelled or the file yields no
            // templates. AfterAdd runs in every case, rebuilding the current tree and selecting
            // its last node.
            string message = Import();
            AfterAdd();

            if (!string.IsNullOrEmpty(message))
            {
                MessageBox.Show(message, Strings.ImportResult, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void OnOKButtonClick(object sender, System.EventArgs e)
        {
            // _OKButton carries DialogResult.OK, so the form closes after this handler. Pending
            // editor changes are applied first so the save includes them.
            ApplyEditorChanges();
            SaveTemplates();
        }

        private void OnHelpButtonClick(object sender, System.EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicID);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only Ctrl combinations are handled. KeyPreview is on, so the form sees these keys
            // before the focused control does.
            if (!e.Control)
            {
                return;
            }

            switch (e.KeyCode)
            {
                // Copy and paste act only when a tree has focus; each method checks this itself.
                case Keys.C:
                    CopyToClipboard();
                    break;
                case Keys.V:
                    PasteFromClipboard();
                    break;
            }
        }
        #endregion Event Handlers

        private void LoadProjectTabPage()
        {
            UpdateProjectTreeView();

            // With no open project UpdateProjectTreeView leaves the tree as it was, and an empty
            // tree has nothing to select.
            if (_projectTreeView.Nodes.Count <= 0)
            {
                return;
            }

            // Selecting the root raises AfterSelect, which clears the editor because the root's
            // Tag is not a template.
            _projectTreeView.SelectedNode = _projectTreeView.Nodes[0];
            _projectTreeView.Focus();
            _projectTreeView.ExpandAll();
        }

        private void LoadDevEnvTabPage()
        {
            UpdateDevEnvTreeView();

            if (_devEnvTreeView.Nodes.Count <= 0)
            {
                return;
            }

            // This tree always has its fixed root after the rebuild. Selecting that root leaves
            // the editor empty until a child is picked.
            _devEnvTreeView.SelectedNode = _devEnvTreeView.Nodes[0];
            _devEnvTreeView.Focus();
            _devEnvTreeView.ExpandAll();
        }

        private void UpdateProjectTreeView()
        {
            // Without an open project the tree is left unchanged and no root is created.
            if (Project.Instance == null)
            {
                return;
            }

            _projectTreeView.Nodes.Clear();
            // The root is labelled with the project name and carries no template in its Tag.
            TreeNode projectNode = _projectTreeView.Nodes.Add(Project.Instance.Name);
            LoadProjectItemBindingTemplates(projectNode);
            _projectTreeView.ExpandAll();
        }
        
        private void LoadProjectItemBindingTemplates(TreeNode projectNode)
        {
            // Copies references from _templates, so a node's Tag is the same object as the list
            // entry, and renaming through a node renames the entry.
            var bindingList = new BindingList<TagRebindingTemplate>();
            _templates.ForEach(bindingList.Add);

            _binding.DataSource = bindingList;
            _binding.AllowNew = false;

            projectNode.Nodes.Clear();

            // Only templates with VisibleOnlyProject set appear here, in their _templates order.
            foreach (TagRebindingTemplate template in bindingList)
            {
                if (!template.VisibleOnlyProject)
                {
                    continue;
                }

                var projectTemplateNode = new TreeNode(template.Name) { Tag = template };
                projectNode.Nodes.Add(projectTemplateNode);
            }
        }

        private void UpdateDevEnvTreeView()
        {
            _devEnvTreeView.Nodes.Clear();
            // Root node with a fixed label and no template in its Tag.
            TreeNode devEnvNode = _devEnvTreeView.Nodes.Add("Среда разработки");
            LoadDevEnvBindingTemplates(devEnvNode);
            _devEnvTreeView.ExpandAll();
        }

        private void LoadDevEnvBindingTemplates(TreeNode devEnvNode)
        {
            var bindingList = new BindingList<TagRebindingTemplate>();
            _templates.ForEach(bindingList.Add);

            _binding.DataSource = bindingList;
            _binding.AllowNew = false;

            devEnvNode.Nodes.Clear();

            // The complement of the project tree: templates without VisibleOnlyProject, in
            // _templates order.
            foreach (TagRebindingTemplate template in bindingList)
            {
                if (template.VisibleOnlyProject)
                {
                    continue;
                }

                var projectTemplateNode = new TreeNode(template.Name) { Tag = template };
                devEnvNode.Nodes.Add(projectTemplateNode);
            }
        }

        private TreeNode GetSelectedNode() 
        {
			// Only the tree on the visible tab counts. Returns null if neither tab is selected or
			// that tree has no selection.
			if (_tabControl.SelectedTab == _projectTabPage)
			{
				return _projectTreeView.SelectedNode;
			}

			if (_tabControl.SelectedTab == _devEnvTabPage)
			{
				return _devEnvTreeView.SelectedNode;
			}

			return null;
		}

        private TagRebindingTemplate GetSelectedTemplate()
        {
            TreeNode selectedNode = GetSelectedNode();

            if (selectedNode == null)
            {
                return null;
            }

            // Null when the root is selected, since its Tag holds no template.
            var template = selectedNode.Tag as TagRebindingTemplate;

            return template;
        }

        private void TreeViewAfterSelect()
        {
            TreeNode selectedNode = GetSelectedNode();

            if (selectedNode == null)
            {
                return;
            }

            var template = selectedNode.Tag as TagRebindingTemplate;

            // The root sets Template to null, which clears the editor; ApplyEditorChanges then
            // skips it.
            _bindingTemplateControl.Template = template;

            _bindingTemplateControl.UpdateUI();

            UpdateUI();
        }

        private void ApplyEditorChanges()
        {
            // Nothing to apply when the root is selected or nothing is selected.
            if (_bindingTemplateControl.Template != null)
            {
                _bindingTemplateControl.ApplyChanges();
            }
        }

        private void SwapTemplates(TreeNode first, TreeNode second)
        {
            var firstTemplate = first.Tag as TagRebindingTemplate;
            var secondTemplate = second.Tag as TagRebindingTemplate;
            int firstIndex = _templates.IndexOf(firstTemplate);
            int secondIndex = _templates.IndexOf(secondTemplate);
            if (firstIndex < 0 || secondIndex < 0)
            {
                return;
            }
            // Example: _templates = [A(project), X(dev), B(project)]. Moving B up swaps indices 2
            // and 0, giving [B, X, A]: X keeps its place and the project tree now reads B, A.
            _templates[firstIndex] = secondTemplate;
            _templates[secondIndex] = firstTemplate;
        }

		private string GetUniqueName(List<string> names, string name)
		{
			string str = ArrayUtilities.CreateUniqueName(names.ToArray(), name);
			return str;
		}

        private void AddTemplate(IEnumerable<StringPairEx> pairs)
        {
            // A null pair list gives a template with no source/destination pairs.
            TagRebindingTemplate template = (pairs == null) ? CreateTemplate() : CreateTemplate(pairs);
            AddTemplate(template);
        }

        private void AddTemplate(TagRebindingTemplate template)
        {
            _templates.Add(template);
        }

        private void AddTemplate()
        {
            TagRebindingTemplate template = CreateTemplate();
            AddTemplate(template);
        }

        private TagRebindingTemplate CreateTemplate()
        {
            TagRebindingTemplate template = CreateTemplate(null);
            return template;
        }

        private TagRebindingTemplate CreateTemplate(IEnumerable<StringPairEx> pairs)
		{
			var template = new TagRebindingTemplate();
			var list = new List<string>();

			// The candidate name is checked against every template name from both tabs, matching
			// the label-edit rule that names are shared across tabs.
			_templates.ForEach(t => list.Add(t.Name));

			string name = GetUniqueName(list, template.Name);
			template.Name = name;
            // The new template joins the tab in view, so it appears in the tree that AfterAdd
            // rebuilds.
            template.VisibleOnlyProject = (_tabControl.SelectedTab == _projectTabPage);
            template.ApplyToAttributes = false;
            if (pairs != null)
            {
                template.SourceDestinyPairs.AddRange(pairs);
            }
			
            return template;
		}

        private void Add()
        {
            Add(null);
        }

        private void Add(TagRebindingTemplate template)
        {
            // Null, from the Add button, creates a fresh template; a non-null template comes from
            // a paste.
            if (template == null)
            {
                AddTemplate();
            }
            else
            {
                AddTemplate(template);
            }

            AfterAdd();
        }

        private void AddFromTags()
        {
            var dlg = new CreateRebindingTemplateFromTagsForm();
            // Pairs are read and a template added only when the dialog returns OK; the dialog is
            // disposed in either case.
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                List<StringPairEx> pairs = dlg.GetPairs();
                AddTemplate(pairs);
                AfterAdd();
            }
            dlg.Dispose();
        }

        private void AfterAdd()
        {
            // An added template is last in _templates and belongs to the visible tab. After the
            // rebuild it is the root's last child, so it gets selected, which loads it into the
            // editor.
            if (_tabControl.SelectedTab == _projectTabPage)
            {
                UpdateProjectTreeView();
                if (_projectTreeView.Nodes.Count > 0)
                {
                    TreeNode node = _projectTreeView.Nodes[0];
                    _projectTreeView.SelectedNode = node.LastNode;
                }
            }
            else if (_tabControl.SelectedTab == _devEnvTabPage)
            {
                UpdateDevEnvTreeView();
                TreeNode node = _devEnvTreeView.Nodes[0];
                _devEnvTreeView.SelectedNode = node.LastNode;
            }
            
            UpdateUI();
        }

        private void Remove()
        {
            TreeNode node = GetSelectedNode();

            if (node == null)
            {
                return;
            }

            var tagRebindingTemplate = node.Tag as TagRebindingTemplate;
            if (tagRebindingTemplate == null)
            {
                return;
            }
            // The position is taken before removal so the selection can stay at the same place
            // once the tree is rebuilt.
            int nodeIndex = node.Parent.Nodes.IndexOf(node);

            // Removing the template from _templates is enough, because AfterRemove rebuilds the
            // tree from the list.
            _templates.Remove(tagRebindingTemplate);
            AfterRemove(nodeIndex);
        }

        private void AfterRemove(int index)
        {
            if (_tabControl.SelectedTab == _projectTabPage)
            {
                UpdateProjectTreeView();
                TreeNode node = _projectTreeView.Nodes[0];
                // With no templates left the root is selected, which clears the editor.
                if (node.Nodes.Count == 0)
                {
                    _projectTreeView.SelectedNode = node;
                    return;
                }

                // Example: with children [A, B, C], removing C (index 2) leaves two nodes, so 2 >
                // 1 and the new last node B is selected. Removing A (index 0) selects index 0,
                // which is now B.
                _projectTreeView.SelectedNode = (index <= (node.Nodes.Count - 1)) ? node.Nodes[index] : node.LastNode;
            }
            else if (_tabControl.SelectedTab == _devEnvTabPage)
            {
                UpdateDevEnvTreeView();
                TreeNode node = _devEnvTreeView.Nodes[0];
                if (node.Nodes.Count == 0)
                {
                    _devEnvTreeView.SelectedNode = node;
                    return;
                }

                _devEnvTreeView.SelectedNode = (index <= (node.Nodes.Count - 1)) ? node.Nodes[index] : node.LastNode;
            }

            UpdateUI();
        }

        private void MoveUp()
        {
            TreeNode node = GetSelectedNode();

            if (node == null)
            {
                return;
            }

            TreeNode parent = node.Parent;
            // The root has no parent and is never moved.
            if (parent == null)
            {
                return;
            }

            int index = parent.Nodes.IndexOf(node);
            // The first child cannot move up.
            if (index <= 0)
            {
                return;
            }

            // The list is swapped before the nodes move, so the stored order and the tree stay in
            // step.
            SwapTemplates(node, parent.Nodes[index - 1]);
            parent.Nodes.RemoveAt(index);
            parent.Nodes.Insert(index - 1, node);

            // Removing and reinserting the node can shift the selection, so it is set back on the
            // moved node.
            node.TreeView.SelectedNode = node;
            UpdateUI();
        }

        private void MoveDown()
        {
            TreeNode node = GetSelectedNode();

            if (node == null)
            {
                return;
            }

            TreeNode parent = node.Parent;
            if (parent == null)
            {
                return;
            }
            int index = parent.Nodes.IndexOf(node);
            // The last child cannot move down.
            if (index >= (parent.Nodes.Count - 1))
            {
                return;
            }

            SwapTemplates(node, parent.Nodes[index + 1]);
            // Example: children [A, B, C] with B at index 1. RemoveAt(1) gives [A, C], and
            // Insert(2) gives [A, C, B].
            parent.Nodes.RemoveAt(index);
            // We need insert after next index.
            parent.Nodes.Insert(index + 1, node);

            node.TreeView.SelectedNode = node;
            UpdateUI();
        }

        private void Export()
        {
            using (var dlg = new SaveFileDialog())
            {
                dlg.Filter = Strings.TagRebindingTemplatesFilesFilter;
                dlg.DefaultExt = Extention;
                // The suggested file name depends on the tab; the project one uses
                // Project.Instance.Name.
                dlg.FileName = _tabControl.SelectedTab == _projectTabPage
                                   ? string.Format("{0}_TagRebindingTemplates", Project.Instance.Name)
                                   : DevEnvTemplatesFileName;

                DialogResult result = dlg.ShowDialog();

                if (result != DialogResult.OK)
                {
                    return;
                }

                // The whole list goes to the helper together with a flag for the visible tab.
                bool isProject = _tabControl.SelectedTab == _projectTabPage;
                LoadSaveTagRebindingTemplatesHelper.ExportTemplates(_templates, dlg.FileName, isProject);
            }
        }

        private string Import()
        {
            var resultBuilder = new StringBuilder();
            // The wait cursor covers both the dialog and the import, and is restored when this
            // block exits, including on the early returns.
            using (new AutoWaitCursor())
            {
                using (var dlg = new OpenFileDialog())
                {
                    dlg.Filter = Strings.TagRebindingTemplatesFilesFilter;
                    DialogResult result = dlg.ShowDialog();

                    if (result != DialogResult.OK)
                    {
                        return string.Empty;
                    }

                    List<TagRebindingTemplate> importTemplates = LoadSaveTagRebindingTemplatesHelper.ImportTemplates(dlg.FileName);
                    if (importTemplates.Count == 0)
                    {
                        return string.Empty;
                    }

                    var existTemplates = new List<string>();

                    foreach (TagRebindingTemplate importTemplate in importTemplates)
                    {
                        // An imported template whose name exactly matches an existing one is
                        // skipped and listed. The rest join the visible tab, since their
                        // VisibleOnlyProject is overwritten.
                        bool templateExist = _templates.Any(template => template.Name == importTemplate.Name);
                        if (!templateExist)
                        {
                            TagRebindingTemplate importTemplate1 = importTemplate;
                            importTemplate1.VisibleOnlyProject = _tabControl.SelectedTab == _projectTabPage;
                            _templates.Add(importTemplate1);
                        }
                        else
                        {
                            existTemplates.Add(importTemplate.Name);
                        }
                    }

                    // Example: a file with 5 templates, 2 of whose names already exist, gives
                    // count 3 and a summary formatted with 3 and 5.
                    int count = importTemplates.Count - existTemplates.Count;
                    string result1 = string.Format(Strings.ImportTemplatesResult, count, importTemplates.Count);
                    resultBuilder.AppendLine(string.Format("{0}.", result1));

                    if (existTemplates.Count > 0)
                    {
                        existTemplates.Sort();
                        resultBuilder.AppendLine();
                        resultBuilder.AppendLine(string.Format("{0}:", Strings.CanNotBeImported));
                        foreach (string existTemplate in existTemplates)
                        {
                            resultBuilder.AppendLine(existTemplate);
                        }
                        resultBuilder.AppendLine();
                        // The closing sentence uses the singular text for one clashing name and
                        // the plural text for more.
                        resultBuilder.AppendLine((existTemplates.Count == 1)
                                                     ? string.Format("{0}.", Strings.TemplateWithThisNameAlreadyExists)
                                                     : string.Format("{0}.", Strings.TemplatesWithTheseNamesAlreadyExist));
                    }
                }
            }

            return resultBuilder.ToString();
        }

        private string GetUniqueName(TagRebindingTemplate template, List<string> names)
        {
            // Holds at most one entry, pairing the template with the existing names and a kind
            // label, in the shape CollisionNamesDialog takes.
            var flaggedTreeNodes = new List<KeyValuePair<KeyValuePair<INamed, StringCollection>, string>>();

            var stringCollection = new StringCollection();
            stringCollection.AddRange(names.ToArray());
            if (names.Contains(template.Name))
            {
                var kVPairObject = new KeyValuePair<INamed, StringCollection>(template, stringCollection);
                var k = new KeyValuePair<KeyValuePair<INamed, StringCollection>, string>(kVPairObject,
                                                                                         Strings.RebindingTemplate);
                flaggedTreeNodes.Add(k);
            }

            // The dialog is shown only on a name clash; otherwise the template keeps its name.
            if (flaggedTreeNodes.Count != 0)
            {

                using (var dlg = new CollisionNamesDialog(flaggedTreeNodes))
                {
                    dlg.ShowDialog();
                    // Cancelling returns an empty string, which PasteFromClipboard treats as an
                    // aborted paste.
                    if (dlg.DialogResult != DialogResult.OK)
                    {
                        return string.Empty;
                    }

                    IDictionary<INamed, string> testDictionary = dlg.QueryResult();
                    // If the dialog's result has no entry for this template, its original name is
                    // kept.
                    if (testDictionary != null && (testDictionary.ContainsKey(template)))
                    {
                        string name = testDictionary[template];
                        return name;
                    }
                }
            }

            return template.Name;
        }

        private void CopyToClipboard()
        {
            // Ctrl+C does nothing unless one of the trees has focus.
            if (!_projectTreeView.Focused && !_devEnvTreeView.Focused)
            {
                return;
            }
            
            TagRebindingTemplate template = GetSelectedTemplate();

            if (template == null)
            {
                return;
            }

            // Stored under the format name that PasteFromClipboard reads back.
            Clipboard.SetData("TagRebindingTemplate", template);
        }

        private void PasteFromClipboard()
        {
            if (!_projectTreeView.Focused && !_devEnvTreeView.Focused)
            {
                return;
            }

            if (!Clipboard.ContainsData("TagRebindingTemplate"))
            {
                return;
            }

            // Data of another type under that format gives null, and the paste is ignored.
            var template = Clipboard.GetData("TagRebindingTemplate") as TagRebindingTemplate;

            if (template == null)
            {
                return;
            }
            List<string> names = _templates.Select(t => t.Name).ToList();

            // A name already used by any template in either tab makes GetUniqueName ask the user
            // for a new one.
            string uniqueName = GetUniqueName(template, names);
            if (string.IsNullOrEmpty(uniqueName))
            {
                return;
            }

            template.Name = uniqueName;
            // The pasted template joins the tab in view, whichever tab it was copied from.
            template.VisibleOnlyProject = _tabControl.SelectedTab == _projectTabPage;
            Add(template);
        }

        private void SaveTemplates()
        {
            // Called only from the OK handler.
            LoadSaveTagRebindingTemplatesHelper.SaveTemplates(_templates);
        }

        private void LoadTemplates()
        {
            // Replaces the list wholesale. It runs in the constructor before any tree is built.
            _templates = LoadSaveTagRebindingTemplatesHelper.LoadTemplates();
        }

        private void UpdateUI()
        {
            TreeNode selectedNode = GetSelectedNode();

            // Selecting the root, or nothing, disables the node buttons.
            if (selectedNode == null || !(selectedNode.Tag is TagRebindingTemplate))
            {
                _removeButton.Enabled = false;
                _moveUpButton.Enabled = false;
                _moveDownButton.Enabled = false;
            }
            else
            {
                // Template nodes are only ever added as children of a root, so Parent is set here.
                bool isLastNode = selectedNode.Parent.LastNode == selectedNode;
                bool isFirstNode = selectedNode.Parent.FirstNode == selectedNode;

                _removeButton.Enabled = true;
                _moveUpButton.Enabled = !isFirstNode;
                _moveDownButton.Enabled = !isLastNode;
            }

            // Export is enabled only when the visible tab has at least one template, counted from
            // _templates rather than from the tree.
            int visibleCount = _templates.Count(template => template.VisibleOnlyProject);
            int nonVisibleCount = _templates.Count(template => !template.VisibleOnlyProject);

            _exportButton.Enabled = _tabControl.SelectedTab == _projectTabPage ? visibleCount > 0 : nonVisibleCount > 0;
        }
    }
}
