/*
 * Edits the tag-to-trend binding templates held in one list, split across two tree views: the
 * project tab lists templates whose VisibleOnlyProject flag is set, and the other tab lists the
 * rest. The constructor loads the list through LoadSaveTagToTrendTemplatesHelper. Each tree is
 * rebuilt from that list when its tab is shown or the list changes, and its nodes tag the same
 * template objects the list holds. Selecting a node hands its template to the shared editor
 * control, and leaving the node pulls the editor's changes back, removing the template after a
 * warning if it came back empty. Toolbar, rename, clipboard and import actions change the list and
 * set a dirty flag, and saving filters out unset rows before writing the list.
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

namespace Ralvatix.ObjectModel.TagBindingTemplates
{
	public partial class TagToTrendTemplatesForm : Form
	{
		/// <summary>
		/// Default extension given to the export save dialog.
		/// </summary>
		public const string Extention = "tmpls";
		/// <summary>
		/// File name the export dialog proposes when the dev env tab is active; the project tab
		/// proposes one built from the project name instead.
		/// </summary>
		private const string DevEnvTemplatesFileName = "DataRate_TagToTrendTemplates";
		/// <summary>
		/// Topic id shared by the help provider set up in the constructor and by the Help button.
		/// </summary>
		private const string HelpTopicID = "TagToTrendTemplates";

		/// <summary>
		/// Holds the templates of both tabs in one list, so name uniqueness checks span both tabs,
		/// and the order within each tab's tree follows the order here. LoadTemplates replaces the
		/// whole list.
		/// </summary>
		private List<TagToTrendBindingTemplate> _templates = new List<TagToTrendBindingTemplate>();
		
		/// <summary>
		/// Receives a fresh BindingList copy of _templates each time either tree is rebuilt.
		/// </summary>
		private readonly BindingSource _binding = new BindingSource();
		/// <summary>
		/// Set by every editing action and cleared only by SaveTemplates; FormClosing reads it to
		/// decide whether to offer a save.
		/// </summary>
		private bool m_isDirty = false;

		public TagToTrendTemplatesForm()
		{
			InitializeComponent();

			// The trees are filled from _templates, so the list must be loaded before the project
			// tab is built.
			LoadTemplates();
			
			LoadProjectTabPage();

			// Runs after the tree is built so the button states match the node that is now
			// selected.
			UpdateUI();

			HelpUtilities.InitHelpProvider(ref _helpProvider, this, HelpTopicID);
		}

		private void OnLoad(object sender, EventArgs e)
		{
			// The split sizes are set here rather than in the designer resources; a distance of
			// 225 keeps the first panel above its 200 minimum.
			splitContainer1.Panel1MinSize = 200;
			splitContainer1.Panel2MinSize = 250;
			splitContainer1.SplitterDistance = 225;

			// Rebuilds the project tree a second time, now that the form is being shown, and
			// selects its root node.
			LoadProjectTabPage();

			ActiveControl = _projectTreeView;

			// To resize properly
			_bindingTemplateControl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
		}

		/// <summary>
		/// The prompt offers only Yes or No and e.Cancel is never set, so closing always goes
		/// ahead; No closes without saving. After OK, SaveTemplates has already cleared the flag,
		/// so no prompt appears.
		/// </summary>
		private void TagToTrendTemplatesForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (m_isDirty)
			{
				DialogResult res = MessageBox.Show(Strings.EditTagToPenTemplatesSaveQuestion,
					Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question);

				if(res == DialogResult.Yes)
				{
					SaveTemplates();
				}
			}
		}

		/// <summary>
		/// Each tab switch rebuilds the tree of the tab now shown, so changes made on the other tab
		/// appear here. It also selects that tree's root node rather than a template.
		/// </summary>
		private void OnTabControlSelectedIndexChanged(object sender, EventArgs e)
		{
			if(_tabControl.SelectedTab == _projectTabPage)
			{
				LoadProjectTabPage();
			}
			else if(_tabControl.SelectedTab == _devEnvTabPage)
			{
				LoadDevEnvTabPage();
			}

			UpdateUI();
		}

		/// <summary>
		/// BeforeSelect fires while the old node is still selected. That node's edits are pulled
		/// from the editor before the selection moves. A node the rebuilt tree no longer holds (Mono
		/// still returns it as SelectedNode after Nodes.Clear) is not the one being left.
		/// </summary>
		private void OnProjectTreeViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			TreeNode selectedNode = _projectTreeView.SelectedNode;

			// The root node carries no template, so leaving it pulls nothing from the editor.
			if(selectedNode != null && selectedNode.TreeView != null && selectedNode.Tag is TagToTrendBindingTemplate)
			{
				_bindingTemplateControl.ApplyChanges();

				if(_bindingTemplateControl.EmptyTemplate)
				{
					DialogResult res = MessageBox.Show(Strings.EmptyTemplateRemoved,
						"", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					if(res == DialogResult.OK)
					{
						// Remove works on the selected node of the active tab, which is still the
						// node being left. It rebuilds the tree while the selection change is
						// under way.
						Remove();

						m_isDirty = true;

						return;
					}
				}
				else
				{
					// Stores back whatever Template object the editor reports after ApplyChanges,
					// so the node and the later save see the edited values.
					selectedNode.Tag = _bindingTemplateControl.Template;
				}
			}
		}

		private void OnProjectTreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeViewAfterSelect();
		}

		/// <summary>
		/// Mirrors OnProjectTreeViewBeforeSelect for the dev env tree.
		/// </summary>
		private void OnDevEnvTreeViewBeforeSelect(object sender, TreeViewCancelEventArgs e)
		{
			TreeNode selectedNode = _devEnvTreeView.SelectedNode;

			if(selectedNode != null && selectedNode.TreeView != null && selectedNode.Tag is TagToTrendBindingTemplate)
			{
				_bindingTemplateControl.ApplyChanges();

				if(_bindingTemplateControl.EmptyTemplate)
				{
					DialogResult res = MessageBox.Show(Strings.EmptyTemplateRemoved,
						"", MessageBoxButtons.OK, MessageBoxIcon.Warning);

					if(res == DialogResult.OK)
					{
						Remove();

						m_isDirty = true;

						return;
					}
				}
				else
				{
					selectedNode.Tag = _bindingTemplateControl.Template;
				}
			}
		}

		private void OnDevEnvTreeViewAfterSelect(object sender, TreeViewEventArgs e)
		{
			TreeViewAfterSelect();
		}

		/// <summary>
		/// Acts on the active tab's selected node rather than e.Node, so it expects a node to be
		/// selected. The flag is set as soon as editing starts, even if the name is then left
		/// unchanged.
		/// </summary>
		private void OnProjectTreeViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			_projectTreeView.LabelEdit = true;

			TreeNode node = GetSelectedNode();

			TagToTrendBindingTemplate template = node.Tag as TagToTrendBindingTemplate;

			if(template == null)
			{
				return;
			}

			if(!node.IsEditing)
			{
				node.BeginEdit();
				
				m_isDirty = true;
			}
		}

		/// <summary>
		/// The checks run in order: no label or an unchanged name leaves everything as is, an empty
		/// name is rejected silently, and bad characters or a taken name show a warning and reopen
		/// the editor.
		/// </summary>
		private void OnProjectTreeViewAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			if (e.Node == null)
			{
				return;
			}

			TagToTrendBindingTemplate tmpl = e.Node.Tag as TagToTrendBindingTemplate;

			if (tmpl == null)
			{
				return;
			}

			// A null label means the edit ended without new text, so the node keeps its old text.
			if (e.Label == null)
			{
				return;
			}

			if (tmpl.Name == e.Label)
			{
				return;
			}

			if (e.Label.Length <= 0)
			{
				// Cancelling the edit restores the node's previous text.
				e.CancelEdit = true;

				return;
			}

			// The warning below lists these same characters literally, so the array and the
			// message have to change together.
			char[] prohibitedChars = new char[] { '\\', '/', '|', ',', '?', ':', ';', '*' };

			if (e.Label.IndexOfAny(prohibitedChars) != -1)
			{
				e.CancelEdit = true;

				string msg = $"{Strings.IncorrectTemplateName}: \"{e.Label}\".\n {Strings.TemplateNameCannotContainFollowingCharacters}: \\ / | , ? : ; *";

				MessageBox.Show(msg, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
					MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

				// Reopens editing so the user can correct the name without double-clicking again.
				e.Node.BeginEdit();

				return;
			}

			// template names have to be unique
			
			if (_templates.Any(template => template.Name == e.Label))
			{
				e.CancelEdit = true;

				string msg = string.Format(Strings.TemplateNamedAlreadyExists, e.Label);

				MessageBox.Show(msg, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
					MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

				e.Node.BeginEdit();

				return;
			}

			// The node tags the same object held in _templates, so this rename updates the list
			// directly.
			tmpl.Name = e.Label;

			e.Node.EndEdit(false);

			m_isDirty = true;
		}

		/// <summary>
		/// Mirrors the project handler, except that the dirty flag is set even when the node is
		/// already being edited.
		/// </summary>
		private void OnDevEnvTreeViewNodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			_devEnvTreeView.LabelEdit = true;

			TreeNode node = GetSelectedNode();

			TagToTrendBindingTemplate template = node.Tag as TagToTrendBindingTemplate;

			if (template == null)
			{
				return;
			}

			if(!node.IsEditing)
			{
				node.BeginEdit();
			}

			m_isDirty = true;
		}

		/// <summary>
		/// Same validation as OnProjectTreeViewAfterLabelEdit, with the message built through
		/// String.Format.
		/// </summary>
		private void OnDevEnvTreeViewAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			TagToTrendBindingTemplate tmpl = e.Node.Tag as TagToTrendBindingTemplate;

			if(tmpl == null)
			{
				return;
			}

			if(e.Label == null)
			{
				return;
			}

			if(tmpl.Name == e.Label)
			{
				return;
			}

			if(e.Label.Length <= 0)
			{
				e.CancelEdit = true;

				return;
			}

			char[] prohibitedChars = { '\\', '/', '|', ',', '?', ':', ';', '*' };

			if(e.Label.IndexOfAny(prohibitedChars) != -1)
			{
				e.CancelEdit = true;

				string msg = String.Format("{0}: \"{1}\".\n {2}: \\ / | , ? : ; *", Strings.IncorrectTemplateName, e.Label,
					Strings.TemplateNameCannotContainFollowingCharacters);

				MessageBox.Show(msg, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
					MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

				e.Node.BeginEdit();

				return;
			}

			// template names have to be unique
			
			if(_templates.Any(template => template.Name == e.Label))
			{
				e.CancelEdit = true;

				string msg = String.Format(Strings.TemplateNamedAlreadyExists, e.Label);

				MessageBox.Show(msg, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
					MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);

				e.Node.BeginEdit();

				return;
			}

			tmpl.Name = e.Label;

			e.Node.EndEdit(false);

			m_isDirty = true;
		}

		/// <summary>
		/// The toolbar handlers below set the dirty flag whether or not the action changed
		/// anything, for example Remove with only the root node selected.
		/// </summary>
		private void OnAddButtonClick(object sender, EventArgs e)
		{
			Add();

			m_isDirty = true;
		}

		private void OnAddFromTagsButtonClick(object sender, EventArgs e)
		{
			AddFromTags();

			m_isDirty = true;
		}

		private void OnRemoveButtonClick(object sender, EventArgs e)
		{
			Remove();

			m_isDirty = true;
		}

		private void OnMoveUpButtonClick(object sender, EventArgs e)
		{
			MoveUp();

			m_isDirty = true;
		}

		private void OnMoveDownButtonClick(object sender, EventArgs e)
		{
			MoveDown();

			m_isDirty = true;
		}

		/// <summary>
		/// Writing a file leaves the edited list unchanged, so the dirty flag is not touched.
		/// </summary>
		private void OnExportButtonClick(object sender, EventArgs e)
		{
			Export();
		}

		private void OnImportButtonClick(object sender, EventArgs e)
		{
			// Import returns an empty string when the dialog is cancelled or the file yields no
			// templates. It returns a report once at least one template was read, even if all of
			// them were rejected.
			string message = Import();

			// Runs even after a cancelled import; it rebuilds the active tree and selects its last
			// template.
			AfterAdd();

			if (!string.IsNullOrEmpty(message))
			{
				m_isDirty = true;
				MessageBox.Show(message, Strings.ImportResult, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// The button's DialogResult is OK, so a modally shown form closes after this handler. The
		/// save clears the dirty flag first, so FormClosing asks nothing.
		/// </summary>
		private void OnOKButtonClick(object sender, EventArgs e)
		{
			SaveTemplates();
		}

		private void OnHelpButtonClick(object sender, EventArgs e)
		{
			HelpUtilities.ShowTopic(this, HelpTopicID);
		}

		/// <summary>
		/// KeyPreview is on, so Ctrl+C and Ctrl+V reach here before the focused control. e.Handled
		/// is not set, so that control still gets the keystroke as well.
		/// </summary>
		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			if(e.Control)
			{
				switch (e.KeyCode)
				{
					case Keys.C:
						CopyToClipboard();

						break;
					case Keys.V:
						PasteFromClipboard();

						break;
				}
			}
		}

		/// <summary>
		/// Index 0 is the project root node, so the first selection is the root and not a template.
		/// An empty tree, when no project is loaded, is left as it is.
		/// </summary>
		private void LoadProjectTabPage()
		{
			UpdateProjectTreeView();

			if(_projectTreeView.Nodes.Count <= 0)
			{
				return;
			}

			_projectTreeView.SelectedNode = _projectTreeView.Nodes[0];

			_projectTreeView.Focus();

			_projectTreeView.ExpandAll();
		}

		private void LoadDevEnvTabPage()
		{
			UpdateDevEnvTreeView();

			if(_devEnvTreeView.Nodes.Count <= 0)
			{
				return;
			}

			_devEnvTreeView.SelectedNode = _devEnvTreeView.Nodes[0];

			_devEnvTreeView.Focus();
			
			_devEnvTreeView.ExpandAll();
		}

		private void UpdateProjectTreeView()
		{
			// With no project loaded, the previous nodes are kept and not cleared.
			if(Project.Instance == null)
			{
				return;
			}

			_projectTreeView.Nodes.Clear();

			TreeNode projectNode = _projectTreeView.Nodes.Add(Project.Instance.Name);

			LoadProjectItemBindingTemplates(projectNode);

			_projectTreeView.ExpandAll();
		}

		/// <summary>
		/// The node tags are the same objects as the entries of _templates, since the BindingList
		/// only takes their references. Project-tab nodes follow list order.
		/// </summary>
		private void LoadProjectItemBindingTemplates(TreeNode projectNode)
		{
			BindingList<TagToTrendBindingTemplate> templates = new BindingList<TagToTrendBindingTemplate>();

			_templates.ForEach(templates.Add);

			_binding.DataSource = templates;
			_binding.AllowNew = false;

			projectNode.Nodes.Clear();

			foreach(TagToTrendBindingTemplate template in templates)
			{
				if(!template.VisibleOnlyProject)
				{
					continue;
				}

				projectNode.Nodes.Add(new TreeNode(template.Name) { Tag = template });
			}
		}

		private void UpdateDevEnvTreeView()
		{
			// Unlike the project tree, this tree is rebuilt in every case, so its root node always
			// exists afterwards.
			_devEnvTreeView.Nodes.Clear();

			TreeNode devEnvNode = _devEnvTreeView.Nodes.Add(Strings.DevEnv);

			LoadDevEnvBindingTemplates(devEnvNode);

			_devEnvTreeView.ExpandAll();
		}

		private void LoadDevEnvBindingTemplates(TreeNode devEnvNode)
		{
			BindingList<TagToTrendBindingTemplate> templates = new BindingList<TagToTrendBindingTemplate>();

			_templates.ForEach(templates.Add);

			_binding.DataSource = templates;
			_binding.AllowNew = false;

			devEnvNode.Nodes.Clear();

			foreach (TagToTrendBindingTemplate template in templates)
			{
				if (template.VisibleOnlyProject)
				{
					continue;
				}

				devEnvNode.Nodes.Add(new TreeNode(template.Name) { Tag = template });
			}
		}

		/// <summary>
		/// Returns the selected node of the visible tab, which may be a root node without a
		/// template.
		/// </summary>
		private TreeNode GetSelectedNode()
		{
			if(_tabControl.SelectedTab == _projectTabPage)
			{
				return _projectTreeView.SelectedNode;
			}

			if(_tabControl.SelectedTab == _devEnvTabPage)
			{
				return _devEnvTreeView.SelectedNode;
			}

			return null;
		}

		private TagToTrendBindingTemplate GetSelectedTemplate()
		{
			TreeNode selectedNode = GetSelectedNode();

			if(selectedNode == null)
			{
				return null;
			}

			TagToTrendBindingTemplate template = selectedNode.Tag as TagToTrendBindingTemplate;

			return template;
		}

		/// <summary>
		/// Selecting a root node leaves the editor showing the template it had before, and only
		/// refreshes the buttons.
		/// </summary>
		private void TreeViewAfterSelect()
		{
			TreeNode selectedNode = GetSelectedNode();

			if(selectedNode == null)
			{
				return;
			}

			TagToTrendBindingTemplate template = selectedNode.Tag as TagToTrendBindingTemplate;

			if(template != null)
			{
				_bindingTemplateControl.Template = template;
				_bindingTemplateControl.UpdateUI();
			}

			UpdateUI();
		}

		private string GetUniqueName(List<string> names, string name)
		{
			string uniqueName = ArrayUtilities.CreateUniqueName(names.ToArray(), name);

			return uniqueName;
		}

		/// <summary>
		/// A null pairs argument yields a template with no rows; otherwise the given rows are
		/// appended.
		/// </summary>
		private void AddTemplate(IEnumerable<StringPairEx> pairs)
		{
			TagToTrendBindingTemplate tagToTrendBindingTemplate = pairs == null ? CreateTemplate() : CreateTemplate(pairs);

			AddTemplate(tagToTrendBindingTemplate);
		}

		private void AddTemplate(TagToTrendBindingTemplate template)
		{
			_templates.Add(template);
		}

		/// <summary>
		/// Builds the nine pen property rows, each set to ValueNotSet. SaveTemplates drops
		/// ValueNotSet rows, so a template whose rows are all left at this value is discarded
		/// entirely on save.
		/// </summary>
		private void AddTemplate()
		{
            List<StringPairEx> pairs = new List<StringPairEx>
            {
                new StringPairEx
                {
                    First = TypeUtilities.GetEnumValueDisplayName(PenPropertyEnum.Value, typeof(PenPropertyEnum)),
                    Second = Strings.ValueNotSet
                },
                new StringPairEx
                {
                    First = TypeUtilities.GetEnumValueDisplayName(PenPropertyEnum.EndScale, typeof(PenPropertyEnum)),
                    Second = Strings.ValueNotSet
                },
                new StringPairEx
                {
                    First = TypeUtilities.GetEnumValueDisplayName(PenPropertyEnum.HiHiLimit, typeof(PenPropertyEnum)),
                    Second = Strings.ValueNotSet
                },
                new StringPairEx
                {
                    First = TypeUtilities.GetEnumValueDisplayName(PenPropertyEnum.HiLimit, typeof(PenPropertyEnum)),
                    Second = Strings.ValueNotSet
                },
                new StringPairEx
                {
                    First = TypeUtilities.GetEnumValueDisplayName(PenPropertyEnum.LoLimit, typeof(PenPropertyEnum)),
                    Second = Strings.ValueNotSet
                },
                new StringPairEx
                {
                    First = TypeUtilities.GetEnumValueDisplayName(PenPropertyEnum.LoLoLimit, typeof(PenPropertyEnum)),
                    Second = Strings.ValueNotSet
                },
                new StringPairEx
                {
                    First = TypeUtilities.GetEnumValueDisplayName(PenPropertyEnum.StartScale, typeof(PenPropertyEnum)),
                    Second = Strings.ValueNotSet
                },
                new StringPairEx
                {
                    First = TypeUtilities.GetEnumValueDisplayName(PenPropertyEnum.UserName, typeof(PenPropertyEnum)),
                    Second = Strings.ValueNotSet
                },
                new StringPairEx
                {
                    First = TypeUtilities.GetEnumValueDisplayName(PenPropertyEnum.Unit, typeof(PenPropertyEnum)),
                    Second = Strings.ValueNotSet
                }
            };

			AddTemplate(pairs);
		}

		private TagToTrendBindingTemplate CreateTemplate()
		{
			TagToTrendBindingTemplate template = CreateTemplate(null);

			return template;
		}

		/// <summary>
		/// Starts from the new template's default name and makes it unique against the names of
		/// both tabs. The new template belongs to whichever tab is active.
		/// </summary>
		private TagToTrendBindingTemplate CreateTemplate(IEnumerable<StringPairEx> pairs)
		{
			TagToTrendBindingTemplate template = new TagToTrendBindingTemplate();

			List<string> names = new List<string>();

			_templates.ForEach(t => names.Add(t.Name));

			string uniqueName = GetUniqueName(names, template.Name);

			template.Name = uniqueName;
			// True only on the project tab, so a template created while the dev env tab is shown
			// lands in the dev env tree.
			template.VisibleOnlyProject = _tabControl.SelectedTab == _projectTabPage;

			if(pairs != null)
			{
				template.SourceDestinyPairs.AddRange(pairs);
			}

			return template;
		}

		private void Add()
		{
			Add(null);
		}

		private void Add(TagToTrendBindingTemplate template)
		{
			if(template == null)
			{
				AddTemplate();
			}
			else
			{
				AddTemplate(template);
			}

			AfterAdd();
		}

		/// <summary>
		/// The pairs come from the modal dialog only when it returns OK. The dialog is disposed
		/// whichever way it closed.
		/// </summary>
		private void AddFromTags()
		{
			CreateTagToTrendTemplateFromTagsForm form = new CreateTagToTrendTemplateFromTagsForm();

			DialogResult res = form.ShowDialog();

			if(res == DialogResult.OK)
			{
				List<StringPairEx> pairs = form.GetPairs();

				AddTemplate(pairs);

				AfterAdd();
			}
			form.Dispose();
		}

		/// <summary>
		/// The new template sits at the end of _templates and belongs to the active tab, so it
		/// becomes the root's last child and is selected. The project branch checks for an empty
		/// tree because it stays empty when no project is loaded.
		/// </summary>
		private void AfterAdd()
		{
			if(_tabControl.SelectedTab == _projectTabPage)
			{
				UpdateProjectTreeView();

				if(_projectTreeView.Nodes.Count > 0)
				{
					TreeNode projectNode = _projectTreeView.Nodes[0];

					_projectTreeView.SelectedNode = projectNode.LastNode;
				}
			}
			else if(_tabControl.SelectedTab == _devEnvTabPage)
			{
				UpdateDevEnvTreeView();

				TreeNode devEnvNode = _devEnvTreeView.Nodes[0];

				_devEnvTreeView.SelectedNode = devEnvNode.LastNode;
			}

			UpdateUI();
		}

		private void Remove()
		{
			TreeNode node = GetSelectedNode();

			if(node == null)
			{
				return;
			}

			TagToTrendBindingTemplate template = node.Tag as TagToTrendBindingTemplate;

			if(template == null)
			{
				return;
			}
            
			// Template nodes are always children of a root node, so Parent is set here. The index
			// is taken before the tree is rebuilt.
			int idx = node.Parent.Nodes.IndexOf(node);

			_templates.Remove(template);

			AfterRemove(idx);
		}

		/// <summary>
		/// Reselects the node now at the removed position, or the last one when the removed node
		/// was last. For example, removing index 2 of three leaves indices 0 and 1, and since 2
		/// &gt; 1 the last node is selected. With no templates left, the root is selected.
		/// </summary>
		private void AfterRemove(int index)
		{
			if(_tabControl.SelectedTab == _projectTabPage)
			{
				UpdateProjectTreeView();

				TreeNode projectNode = _projectTreeView.Nodes[0];

				if(projectNode.Nodes.Count == 0)
				{
					_projectTreeView.SelectedNode = projectNode;

					return;
				}

				_projectTreeView.SelectedNode = index <= projectNode.Nodes.Count - 1 ? projectNode.Nodes[index] : projectNode.LastNode;
			}
			else if(_tabControl.SelectedTab == _devEnvTabPage)
			{
				UpdateDevEnvTreeView();

				TreeNode devEnvNode = _devEnvTreeView.Nodes[0];

				if (devEnvNode.Nodes.Count == 0)
				{
					_devEnvTreeView.SelectedNode = devEnvNode;
					return;
				}

				_devEnvTreeView.SelectedNode = index <= devEnvNode.Nodes.Count - 1 ? devEnvNode.Nodes[index] : devEnvNode.LastNode;
			}

			UpdateUI();
		}

		/// <summary>
		/// The tree shows only one tab's templates, so neighbours in the tree need not be
		/// neighbours in _templates, and the swap exchanges their list positions. For example, [P1,
		/// D1, P2] becomes [P2, D1, P1] when P2 moves up; the dev env order stays the same.
		/// </summary>
		private void MoveUp()
		{
			TreeNode node = GetSelectedNode();

			if(node == null)
			{
				return;
			}

			if(node.Parent == null)
			{
				return;
			}

			TreeNode parentNode = node.Parent;

			int pos = parentNode.Nodes.IndexOf(node);

			if(pos <= 0)
			{
				return;
			}

			SwapTemplates(node, parentNode.Nodes[pos - 1]);

			// The node is moved in place rather than rebuilding the tree. node.TreeView is read
			// after Insert, once the node is attached again, to restore the selection.
			parentNode.Nodes.RemoveAt(pos);
			parentNode.Nodes.Insert(pos - 1, node);

			node.TreeView.SelectedNode = node;

			UpdateUI();
		}

		private void MoveDown()
		{
			TreeNode node = GetSelectedNode();

			if(node == null)
			{
				return;
			}

			if(node.Parent == null)
			{
				return;
			}

			TreeNode parentNode = node.Parent;

			int pos = parentNode.Nodes.IndexOf(node);

			if(pos >= parentNode.Nodes.Count - 1)
			{
				return;
			}

			SwapTemplates(node, parentNode.Nodes[pos + 1]);

			parentNode.Nodes.RemoveAt(pos);
			parentNode.Nodes.Insert(pos + 1, node);

			node.TreeView.SelectedNode = node;

			UpdateUI();
		}

		/// <summary>
		/// Does nothing unless both nodes carry templates that are present in _templates.
		/// </summary>
		private void SwapTemplates(TreeNode first, TreeNode second)
		{
			TagToTrendBindingTemplate a = first.Tag as TagToTrendBindingTemplate;
			TagToTrendBindingTemplate b = second.Tag as TagToTrendBindingTemplate;

			int i = _templates.IndexOf(a);
			int j = _templates.IndexOf(b);

			if(a == null || b == null || i < 0 || j < 0)
			{
				return;
			}

			_templates[i] = b;
			_templates[j] = a;
		}

		private void Export()
		{
			using (SaveFileDialog sfd = new SaveFileDialog())
			{
				sfd.Filter = Strings.TagToTrendBindingTemplatesFilesFilter;
				sfd.DefaultExt = Extention;

				// With no project loaded the name part is empty, giving "_TagToTrendTemplates".
				string projectTemplatesFileName = string.Format ("{0}_TagToTrendTemplates", Project.Instance?.Name);

				sfd.FileName = _tabControl.SelectedTab == _projectTabPage ? projectTemplatesFileName : DevEnvTemplatesFileName;

				DialogResult res = sfd.ShowDialog();

				if(res != DialogResult.OK)
				{
					return;
				}

				bool isProject = _tabControl.SelectedTab == _projectTabPage;

				// Passes the whole list of both tabs along with whether the project tab is active.
				LoadSaveTagToTrendTemplatesHelper.ExportTemplates(this._templates, sfd.FileName, isProject);
			}
		}

		private string Import()
		{
			StringBuilder stringBuilder = new StringBuilder();

			// The wait cursor covers the dialog and the file read.
			using (new AutoWaitCursor())
			{
				using(OpenFileDialog ofd = new OpenFileDialog())
				{
					ofd.Filter = Strings.TagToTrendBindingTemplatesFilesFilter;

					DialogResult res = ofd.ShowDialog();

					if(res != DialogResult.OK)
					{
						return string.Empty;
					}

					List<TagToTrendBindingTemplate> importTemplates = LoadSaveTagToTrendTemplatesHelper.ImportTemplates(ofd.FileName);

					if(importTemplates.Count == 0)
					{
						return string.Empty;
					}

					List<string> badTemplateNames = new List<string>();

					foreach (TagToTrendBindingTemplate importTemplate in importTemplates)
					{
						// Names are checked against _templates, which grows inside this loop. A
						// second template with the same name in one file is therefore rejected as
						// well.
						bool exists = this._templates.Any(template => template.Name == importTemplate.Name);

						if(!exists)
						{
							TagToTrendBindingTemplate newTemplate = importTemplate;

							// Imported templates join the active tab, whatever visibility the file
							// gave them.
							newTemplate.VisibleOnlyProject = _tabControl.SelectedTab == _projectTabPage;

							_templates.Add(newTemplate);
						}
						else
						{
							badTemplateNames.Add(importTemplate.Name);
						}
					}

					// For example, 5 templates read with 2 name clashes gives 3 and 5 for the
					// result text.
					int goodTemnplatesCount = importTemplates.Count - badTemplateNames.Count;

					string msg = string.Format(Strings.ImportTemplatesResult, goodTemnplatesCount, importTemplates.Count);

					stringBuilder.AppendLine(string.Format("{0}.", msg));

					if (badTemplateNames.Count > 0)
					{
						// The rejected names are listed in sorted order, followed by a singular or
						// plural explanation.
						badTemplateNames.Sort();

						stringBuilder.AppendLine();
						stringBuilder.AppendLine(string.Format("{0}:", Strings.CanNotBeImported));

						foreach (string badTemplateName in badTemplateNames)
						{
							stringBuilder.AppendLine(badTemplateName);
						}

						stringBuilder.AppendLine();

						stringBuilder.AppendLine(badTemplateNames.Count == 1 ? 
							string.Format("{0}.", Strings.TemplateWithThisNameAlreadyExists) : 
							string.Format("{0}.", Strings.TemplatesWithTheseNamesAlreadyExist));
					}
				}
			}

			return stringBuilder.ToString();
		}

        /// <summary>
        /// A clash-free name is returned without any dialog. On a clash, the dialog offers a new
        /// name for this one template. Cancelling returns an empty string, which the caller treats
        /// as abort. An OK without a result for the template returns the current name.
        /// </summary>
        private string GetUniqueName(TagToTrendBindingTemplate template, List<string> names)
		{
			List<KeyValuePair<KeyValuePair<INamed, StringCollection>, string>> list
				= new List<KeyValuePair<KeyValuePair<INamed, StringCollection>, string>>();

			StringCollection collection = new StringCollection();

			collection.AddRange(names.ToArray());

			if(names.Contains(template.Name))
			{
				KeyValuePair<INamed, StringCollection> pair = new KeyValuePair<INamed, StringCollection>(template, collection);

				KeyValuePair<KeyValuePair<INamed, StringCollection>, string> val
					= new KeyValuePair<KeyValuePair<INamed, StringCollection>, string>(pair, Strings.RebindingTemplate);

				list.Add(val);
			}

			if(list.Count != 0)
			{
				using (CollisionNamesDialog namesDialog = new CollisionNamesDialog(list))
				{
					namesDialog.ShowDialog();

					if(namesDialog.DialogResult != DialogResult.OK)
					{
						return string.Empty;
					}

					IDictionary<INamed, string> queryResult = namesDialog.QueryResult();

					if(queryResult != null && queryResult.ContainsKey(template))
					{
						string uniqueName = queryResult[template];

						return uniqueName;
					}
				}
			}

			return template.Name;
		}

		private void CopyToClipboard()
		{
			bool projectTreeViewFocused = _projectTreeView.Focused;
			bool devEnvTreeViewFocused = _devEnvTreeView.Focused;

			// Only acts while a template tree has focus, so Ctrl+C inside the editor control is
			// left to that control.
			if(!(projectTreeViewFocused || devEnvTreeViewFocused))
			{
				return;
			}

			TagToTrendBindingTemplate template = GetSelectedTemplate();

			if(template == null)
			{
				return;
			}

			Clipboard.SetData("TagToTrendBindingTemplate", template);
		}

		private void PasteFromClipboard()
		{
			bool projectTreeViewFocused = _projectTreeView.Focused;
			bool devEnvTreeViewFocused = _devEnvTreeView.Focused;

			if(!(projectTreeViewFocused || devEnvTreeViewFocused))
			{
				return;
			}

			bool containsData = Clipboard.ContainsData("TagToTrendBindingTemplate");

			if(!containsData)
			{
				return;
			}

			TagToTrendBindingTemplate template = Clipboard.GetData("TagToTrendBindingTemplate") as TagToTrendBindingTemplate;

			if(template == null)
			{
				return;
			}

			List<string> names = _templates.Select(t => t.Name).ToList();

			// The pasted template gets a name that does not clash with either tab, or the paste
			// stops if the collision dialog is cancelled.
			string uniqueName = GetUniqueName(template, names);
			
			if(string.IsNullOrEmpty(uniqueName))
			{
				return;
			}

			template.Name = uniqueName;
			// The pasted template joins the active tab; Add then appends it and selects it.
			template.VisibleOnlyProject = (_tabControl.SelectedTab == _projectTabPage);

			Add(template);

			m_isDirty = true;
		}

		/// <summary>
		/// Removes rows whose value is empty or ValueNotSet from each template, then deletes
		/// templates left with no rows. The filtered rows stay in memory after the save. For
		/// example, a template with only Value set keeps that one row.
		/// </summary>
		private void SaveTemplates()
		{
			List<TagToTrendBindingTemplate> emptyTemplates = new List<TagToTrendBindingTemplate>();

			foreach (TagToTrendBindingTemplate template in _templates)
			{
				List<StringPairEx> pairs = template.SourceDestinyPairs;

				List<StringPairEx> filteredPairs = new List<StringPairEx>();

				foreach (StringPairEx pair in pairs)
				{
					// Uses Equals on Second, so this step expects every row to have a non-null
					// value.
					if(!pair.Second.Equals(string.Empty) && !pair.Second.Equals(Strings.ValueNotSet))
					{
						filteredPairs.Add(pair);
					}
				}

				if(filteredPairs.Count == 0)
				{
					emptyTemplates.Add(template);

					continue;
				}

				template.SourceDestinyPairs = filteredPairs;
			}

			// Empty templates are removed only after the loop, because removing from _templates
			// while enumerating it with foreach throws InvalidOperationException.
			foreach (var emptyTemplate in emptyTemplates)
			{
				if(_templates.Contains(emptyTemplate))
				{
					_templates.Remove(emptyTemplate);
				}
			}
			
			LoadSaveTagToTrendTemplatesHelper.SaveTemplates(_templates);

			m_isDirty = false;
		}

		private void LoadTemplates()
		{
			_templates = LoadSaveTagToTrendTemplatesHelper.LoadTemplates();
		}

		/// <summary>
		/// Remove and the move buttons need a template node; Move Up is off on the first child and
		/// Move Down on the last. Export depends only on whether the active tab has any templates.
		/// For example, with only dev env templates, Export is disabled on the project tab.
		/// </summary>
		private void UpdateUI()
		{
			TreeNode selectedNode = GetSelectedNode();

			if(selectedNode == null || !(selectedNode.Tag is TagToTrendBindingTemplate))
			{
				_removeButton.Enabled = false;

				_moveUpButton.Enabled = false;
				_moveDownButton.Enabled = false;
			}
			else
			{
				// Template nodes are children of a root node, so Parent is not null in this
				// branch.
				bool isLast = selectedNode.Parent.LastNode == selectedNode;
				bool isFirst = selectedNode.Parent.FirstNode == selectedNode;

				_removeButton.Enabled = true;

				_moveUpButton.Enabled = !isFirst;
				_moveDownButton.Enabled = !isLast;
			}

			int projectTemplatesCount = _templates.Count(template => template.VisibleOnlyProject);
			int devEnvTemplatesCount = _templates.Count(template => !template.VisibleOnlyProject);

			_exportButton.Enabled = _tabControl.SelectedTab == _projectTabPage ? projectTemplatesCount > 0 : devEnvTemplatesCount > 0;
		}
	}
}
