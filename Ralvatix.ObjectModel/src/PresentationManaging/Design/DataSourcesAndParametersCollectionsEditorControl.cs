/*
 * Edits a presentation's data source and parameter descriptor collections on deep-cloned working
 * copies. They appear in a property sheet tree with two root nodes and one sheet per descriptor.
 * Toolbar buttons, the context menu and shell commands (cut, copy, paste, delete) change only the
 * working collections. Their Changed events then add, remove or reposition the matching tree pages
 * and mark the editor dirty. The presentation itself is written only in SaveChanges, which
 * validates the sheets, applies their edits and assigns fresh deep clones back. The constructor
 * builds and registers its own shell window, so Open either shows the window found by cookie or
 * creates a new control.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Ralvatix.InterfaceProvider;
using Ralvatix.InterfaceProvider.Interfaces;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.DataSources;
using Ralvatix.Tools.DataSources.Design;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Parameters;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks.VirtualHierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.PresentationManaging.Design
{
	/// <summary>
	/// Editor of the data sources and parameters collections of a presentation.
	/// </summary>
	public sealed class DataSourcesAndParametersCollectionsEditorControl : UserControl, IEditor, ICommandSink,
		Tools.IDirtyState
	{
		#region Constants and readonly fields

		/// <summary>
		/// Appended to the presentation's full name in GetCookie to form the window cookie, so Open
		/// can find an editor already open for the same presentation.
		/// </summary>
		private const string EditorId = "DataSourcesAndParametersCollectionsEditor";
		/// <summary>
		/// Upper bound checked by CheckQuantityOfDataSources before the add dialog's wizard creates
		/// new data sources; MaxParametersCount plays the same role for AddParameter.
		/// </summary>
		private const int MaxDataSourcesCount = 500;
		private const int MaxParametersCount = 500;
		private const string AddDataSourceHelpTopicId = "DataSources";
		/// <summary>
		/// Help topic shown by OnHelpButton when an item node rather than one of the two roots is
		/// selected.
		/// </summary>
		private const string DataSourcesAndParametersHelpTopicId = "ViewParametersAndDataSources";
		private const string DataSourcesHelpTopicId = "DataSources";
		private const string ParametersHelpTopicId = "ViewParameters";

		/// <summary>
		/// Links each working data source descriptor to the sheet built for it in
		/// AddDataSourcePage, so RemoveDataSourcePage can find the sheet to take out of the
		/// container.
		/// </summary>
		private readonly Dictionary<DataSourceDescriptor, IDataSourceDescriptorSheet>
			m_editorToDataSourcesMap;

		/// <summary>
		/// Same link for parameter descriptors, filled in AddParameterPage and emptied in
		/// RemoveParameterPage.
		/// </summary>
		private readonly Dictionary<IParameterDescriptor, IParameterDescriptorSheet>
			m_editorToParametersMap;

		/// <summary>
		/// Presentation being edited; its collections are replaced only in SaveChanges.
		/// </summary>
		private readonly Presentation m_owner;
		/// <summary>
		/// Working copy built from a deep clone of the presentation's collection, so closing
		/// without saving leaves the presentation untouched.
		/// </summary>
		private readonly DataSourceDescriptorsCollection m_editingDataSources;
		private readonly ParameterDescriptorsCollection m_editingParameterDescriptors;
		/// <summary>
		/// Chooses which root node InitControls collapses after expanding the tree.
		/// </summary>
		private readonly EditorInitState m_initState;

		#endregion

		#region Members

		/// <summary>
		/// Shell window hosting this control, created in CreateWindow and used for the title,
		/// command sink registration and closing.
		/// </summary>
		private IWnd m_window;
		/// <summary>
		/// Set by every handled collection change; IsDirty ORs it with the sheet container's own
		/// dirty flag.
		/// </summary>
		private bool m_isDirty;
		/// <summary>
		/// True only while OnAddButton or PastItems is adding, so the Changed handlers select the
		/// new item's sheet; other additions leave the selection as it is.
		/// </summary>
		private bool m_addNewItem;

		private IContainer components;
		private ImageList m_toolBarImages;
		private TD.SandBar.ToolBar m_toolBar;
		private TD.SandBar.ButtonItem m_addButton;
		private TD.SandBar.ButtonItem m_removeButton;
		private TD.SandBar.ButtonItem m_upButton;
		private TD.SandBar.ButtonItem m_downButton;
		private TD.SandBar.ButtonItem m_helpButton;
		private VirtualPropertySheetContainerControl m_propertySheetContainerControl;
		private ImageList m_dSAndParamsImageList;
		private ContextMenuStrip m_contextMenu;
		private ToolStripMenuItem m_menuCut;
		private ToolStripMenuItem m_menuCopy;
		private ToolStripMenuItem m_menuPast;
		private ToolStripMenuItem m_menuDelete;

		#endregion

		/// <summary>
		/// Creates new instance of <c>DataSourcesAndParametersCollectionsEditorControl</c> class.
		/// </summary>
		/// <param name="controller">Controller of the presentation which collections should be edited.</param>
		/// <param name="initState">Initial state of the editor.</param>
		public DataSourcesAndParametersCollectionsEditorControl(PresentationViewController controller, 
			EditorInitState initState)
		{
			// Only the controller's Presentation is kept; the controller is used again just to
			// build the window cookie.
			Constraints.ParameterNotNull(controller, "controller");

			m_owner = controller.Presentation;
			m_initState = initState;
			m_editingDataSources = new DataSourceDescriptorsCollection(m_owner.DataSourceDescriptors.DeepClone());

			m_editingParameterDescriptors = new ParameterDescriptorsCollection(
				m_owner.ParameterDescriptors.DeepClone());

			// The handlers subscribed here keep the tree pages in step with later adds, removes
			// and moves; pages for the items already present are built by InitControls.
			m_editingDataSources.Changed += OnDataSourcesCollectionChanged;
			m_editingParameterDescriptors.Changed += OnParametersCollectionChanged;
			
			m_editorToDataSourcesMap = new Dictionary<DataSourceDescriptor, IDataSourceDescriptorSheet>();
			m_editorToParametersMap = new Dictionary<IParameterDescriptor, IParameterDescriptorSheet>();

			// Unregistering the presentation closes the window, renames retitle it, and read-only
			// changes are pushed to the descriptors and sheets.
			m_owner.Unregistered += OnPresentationUnregistered;
			m_owner.NameChanged += OwnerNameChanged;
			m_owner.IsReadOnlyChanged += OwnerReadOnlyChaged;

			// The grandparent node's name is the first part of the title built by ConstructName,
			// so its renames also retitle the window; it is hooked only when both owners exist.
			if ((m_owner.Owner != null) && (m_owner.Owner.Owner != null))
			{
				((ObjectTreeNode)m_owner.Owner.Owner).NameChanged += OwnerNameChanged;
			}

			// InitializeComponent must come first because InitImageList assigns icons to the
			// toolbar and buttons it creates.
			InitializeComponent();

			InitImageList();

			// Registers this control as the content of a new shell window; the tree itself is
			// filled later, in OnLoad.
			CreateWindow(controller);

			Dock = DockStyle.Fill;

			m_isDirty = false;
		}

		#region IEditor Members

		public event EventHandler SelectedItemChanging;

		public event EventHandler SelectedItemChanged;

		public object GetSelectedItem(object context)
		{
			// Returns the working descriptor for a selected item node, or null when nothing or a
			// root node is selected.
			TreeNode selectedNode = m_propertySheetContainerControl.PropertySheetTree.SelectedNode;

			if((selectedNode == null) || (selectedNode.Level == 0))
			{
				return null;
			}

			// The collection is chosen by whether the node's full path contains the data sources
			// root name, and the descriptor is then looked up by the node's text.
			return selectedNode.FullPath.Contains(Strings.DataSourcesCollection) ?
				(object)m_editingDataSources[selectedNode.Text] : m_editingParameterDescriptors[selectedNode.Text];
		}

		public ComplexObject[] GetSelectedItems(object context)
		{
			// Always one ComplexObject holding a one-element list; when nothing is selected that
			// element is null.
			return new[] { new ComplexObject(new ArrayList(1) { GetSelectedItem(context) }) };
		}

		public UndoPolicy SpecialUndoPolicy
		{
			get { return null; }
		}

		public void Save()
		{
			SaveChanges();
		}

		#endregion

		#region ICommandSink Members

		public void OnCommand(Command cmd)
		{
			Constraints.ParameterNotNull(cmd, "cmd");

			// Commands without a standard command ID are ignored; the four handled ones run the
			// same operations as the context menu.
			CommandID commandId = cmd.StandardCommandId;

			if(commandId == null)
			{
				return;
			}

			if(commandId.Equals(StandardCommands.Cut))
			{
				CutSelectedItems();
			}
			else if(commandId.Equals(StandardCommands.Copy))
			{
				CopySelectedItems();
			}
			else if(commandId.Equals(StandardCommands.Paste))
			{
				PastItems();
			}
			else if(commandId.Equals(StandardCommands.Delete))
			{
				RemoveSelectedItems();
			}
		}

		public bool CheckCommand(Command cmd)
		{
			// Every command is accepted here; whether one is enabled is decided in OnUIUpdate.
			return true;
		}

		public void OnUIUpdate(Command cmd)
		{
			Constraints.ParameterNotNull(cmd, "cmd");

			CommandID commandId = cmd.StandardCommandId;

			if(commandId == null)
			{
				return;
			}

			if(commandId.Equals(StandardCommands.Cut))
			{
				// Cut, copy and delete need an item node selected while the tree has focus; paste
				// needs a descriptor on the clipboard.
				cmd.Enabled = AnyItemSelected();
			}
			else if(commandId.Equals(StandardCommands.Copy))
			{
				cmd.Enabled = AnyItemSelected();
			}
			else if(commandId.Equals(StandardCommands.Paste))
			{
				cmd.Enabled = CanPast();
			}
			else if(commandId.Equals(StandardCommands.Delete))
			{
				cmd.Enabled = AnyItemSelected();
			}
		}

		public bool OnInitContextMenu(Point point, ContextMenuInfo contextMenuInfo)
		{
			// No menu is built for the shell; the tree gets its own context menu in OnLoad.
			return false;
		}

		#endregion

		#region IDirtyState Members

		public bool IsDirty
		{
			// Dirty when a collection changed or any sheet holds unapplied edits; the setter
			// writes both flags, as SaveChanges does after applying.
			get { return m_isDirty || m_propertySheetContainerControl.IsDirty; }
			set
			{
				m_propertySheetContainerControl.IsDirty = value;
				m_isDirty = value;
			}
		}

		#endregion

		/// <summary>
		/// Opens editor window on the control.
		/// </summary>
		/// <param name="controller">Controller of the presentation which collections should be edited.</param>
		/// <param name="initState">Initial state of the editor.</param>
		public static void Open(PresentationViewController controller, EditorInitState initState)
		{
			// A window already registered under this presentation's cookie is shown again instead
			// of creating a second editor.
			var window = Shell.Instance.GetWnd(GetCookie(controller));

			if(window != null)
			{
				window.Show();
			}
			else
			{
				// The instance is not kept here; the window created in its constructor holds it as
				// content.
				new DataSourcesAndParametersCollectionsEditorControl(controller, initState);
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The tree pages must exist before the toolbar state and read-only state are applied,
			// since both read the selected node and the sheets.
			InitControls();
			UpdateToolBar();
			SetEditorsReadOnlyState(m_owner.IsReadOnly);
			m_propertySheetContainerControl.PropertySheetTree.ContextMenuStrip = m_contextMenu;
		}

		private void OnAddButton(object sender, EventArgs e)
		{
			// Both a root and an item node are accepted, so selecting either one adds to the
			// collection under that root.
			if(m_propertySheetContainerControl.PropertySheetTree.SelectedNode == null)
			{
				return;
			}

			// The flag makes the Changed handler select the new item's page and is cleared after
			// the add returns.
			m_addNewItem = true;
			
			if(m_propertySheetContainerControl.PropertySheetTree.SelectedNode.FullPath.Contains(Strings.DataSourcesCollection))
			{
				AddDataSource();
			}
			else
			{
				AddParameter();
			}

			m_addNewItem = false;
		}

		private void OnRemoveButton(object sender, EventArgs e)
		{
			RemoveSelectedItems();
		}

		private void OnUpButton(object sender, EventArgs e)
		{
			TreeNode node = m_propertySheetContainerControl.PropertySheetTree.SelectedNode;

			if ((node == null) || (node.Level == 0))
			{
				return;
			}

			if (node.FullPath.Contains(Strings.DataSourcesCollection))
			{
				// Only the working collection is reordered here; the tree follows through the
				// collection change handlers, which call MoveDataSourcePage or MoveParameterPage.
				m_editingDataSources.MoveUp(m_editingDataSources.IndexByName(node.Text));
			}
			else
			{
				m_editingParameterDescriptors.MoveUp(m_editingParameterDescriptors.IndexByName(node.Text));
			}
		}

		private void OnDownButton(object sender, EventArgs e)
		{
			TreeNode node = m_propertySheetContainerControl.PropertySheetTree.SelectedNode;

			if ((node == null)  || (node.Level == 0))
			{
				return;
			}

			if (node.FullPath.Contains(Strings.DataSourcesCollection))
			{
				m_editingDataSources.MoveDown(m_editingDataSources.IndexByName(node.Text));
			}
			else
			{
				m_editingParameterDescriptors.MoveDown(m_editingParameterDescriptors.IndexByName(node.Text));
			}
		}

		private void OnSelectedSheetChanged(object sender, EventArgs e)
		{
			UpdateToolBar();

			TreeNode selectedNode = m_propertySheetContainerControl.PropertySheetTree.SelectedNode;

			// Root nodes get image 0 or 1 and item nodes 2 or 3, matching the tree image list
			// keys; for example, the parameters root itself gets 1 and a parameter under it gets
			// 3.
			if(selectedNode.FullPath.Contains(Strings.ParametersCollection))
			{
				m_propertySheetContainerControl.PropertySheetTree.SelectedNode.SelectedImageIndex =
					selectedNode.FullPath.Equals(Strings.ParametersCollection) ? 1 : 3;
			}

			if(selectedNode.FullPath.Contains(Strings.DataSourcesCollection))
			{
				m_propertySheetContainerControl.PropertySheetTree.SelectedNode.SelectedImageIndex =
					selectedNode.FullPath.Equals(Strings.DataSourcesCollection) ? 0 : 2;
			}

			// Raised after the toolbar and icon updates, so listeners see the new selection.
			OnSelectedItemChanged();
		}

		private void OnWindowClosing(object sender, CancelEventArgs e)
		{
			// A forced close, such as the one from OnPresentationUnregistered, skips the save
			// prompt and drops the working copies.
			if(m_window.IsForce)
			{
				return;
			}

			// Lets the focused control finish its pending edit so IsDirty reflects it before the
			// prompt is decided.
			Validate();

			if(!IsDirty)
			{
				return;
			}

			DialogResult result = MessageBox.Show(
				string.Format(Strings.QuestionSaveManagerEditor, m_window.Text),
				HostConfiguration.Instance.Name, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

			// Cancel keeps the window open; Yes saves and keeps it open if validation fails; No
			// closes and discards the edits.
			if(result == DialogResult.Cancel)
			{
				e.Cancel = true;
			}
			else if(result == DialogResult.Yes)
			{
				if(!SaveChanges())
				{
					e.Cancel = true;
				}
			}
		}

		private void OnWindowClosed(object sender, EventArgs e)
		{
			if(m_window != null)
			{
				// Stops the shell command sender from routing commands to a control that is about
				// to be disposed.
				m_window.CommandSender.UnAdvise(this);
			}

			// The presentation outlives this window, so its events must not reach the disposed control.
			m_owner.Unregistered -= OnPresentationUnregistered;
			m_owner.NameChanged -= OwnerNameChanged;
			m_owner.IsReadOnlyChanged -= OwnerReadOnlyChaged;
			Dispose();
		}

		private void OnPresentationUnregistered(object sender, EventArgs e)
		{
			if(m_window != null)
			{
				// Forced so OnWindowClosing skips the save prompt for a presentation that is no
				// longer registered.
				m_window.Close(true);
			}
		}

		private void OwnerNameChanged(object sender, PropertyChangedEventArgs e)
		{
			m_window.Text = ConstructName();
		}

		private void OwnerReadOnlyChaged(object sender, PropertyChangedEventArgs e)
		{
			// Every working descriptor takes the presentation's new flag. The parameter loop casts
			// each item to ViewParameter.
			foreach(DataSourceDescriptor dataSource in m_editingDataSources)
			{
				dataSource.IsReadOnly = m_owner.IsReadOnly;
			}

			foreach(ViewParameter param in m_editingParameterDescriptors)
			{
				param.IsReadOnly = m_owner.IsReadOnly;
			}

			SetEditorsReadOnlyState(m_owner.IsReadOnly);
			UpdateToolBar();
		}

		private void SetEditorsReadOnlyState(bool readOnly)
		{
			// Sheets of either descriptor kind receive the flag; any other sheet type in the
			// container is left alone.
			foreach(IVirtualPropertySheet virtualSheet in m_propertySheetContainerControl.PropertySheets)
			{
				var editor = virtualSheet as IDataSourceDescriptorSheet;

				if(editor != null)
				{
					editor.IsReadOnly = readOnly;
				}
				else
				{
					var paramDescriptorEditor = virtualSheet as IParameterDescriptorSheet;

					if(paramDescriptorEditor != null)
					{
						paramDescriptorEditor.IsReadOnly = readOnly;
					}
				}
			}
		}

		private void OnParametersCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// For Remove the element is the descriptor being removed, not an added one.
			var addedParameterDescriptor = (IParameterDescriptor)e.Element;

			switch(e.Action)
			{
				case CollectionChangeAction.Add:
					// The new page is built first and then moved to the descriptor's index in the
					// collection.
					AddParameterPage(addedParameterDescriptor);
					MoveParameterPage(addedParameterDescriptor);
					// Only additions made through OnAddButton or PastItems select the new page.
					if(m_addNewItem)
					{
						m_propertySheetContainerControl.SelectPropertySheet(
							GetParameterEditorPath(addedParameterDescriptor.Name));
					}
					break;

				case CollectionChangeAction.Remove:
					RemoveParameterPage(addedParameterDescriptor);
					break;

				// Refresh only repositions the existing page to match the collection order.
				case CollectionChangeAction.Refresh:
					MoveParameterPage(addedParameterDescriptor);
					break;

				default:
					// Any other action throws; every handled one marks the editor dirty and
					// refreshes the toolbar.
					throw new ArgumentOutOfRangeException();
			}

			m_isDirty = true;
			UpdateToolBar();
		}

		private void OnDataSourcesCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			// Same flow as the parameters handler: Add builds, positions and optionally selects
			// the page, Remove drops it, and Refresh repositions it.
			var addedDataSource = (DataSourceDescriptor)e.Element;

			switch(e.Action)
			{
				case CollectionChangeAction.Add:
					AddDataSourcePage(addedDataSource);
					MoveDataSourcePage(addedDataSource);
					if(m_addNewItem)
					{
						m_propertySheetContainerControl.SelectPropertySheet(
							GetDataSourceEditorPath(addedDataSource.Name));
					}
					break;

				case CollectionChangeAction.Remove:
					RemoveDataSourcePage(addedDataSource);
					break;

				case CollectionChangeAction.Refresh:
					MoveDataSourcePage(addedDataSource);
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}

			m_isDirty = true;
			UpdateToolBar();
		}

		private void OnHelpButton(object sender, EventArgs e)
		{
			TreeNode node = m_propertySheetContainerControl.PropertySheetTree.SelectedNode;

			// The two roots have their own topics; any item node falls back to the combined topic.
			if(node.Text == Strings.DataSourcesCollection)
			{
				m_propertySheetContainerControl.ShowHelp(DataSourcesHelpTopicId);
			}
			else if(node.Text == Strings.ParametersCollection)
			{
				m_propertySheetContainerControl.ShowHelp(ParametersHelpTopicId);
			}
			else
			{
				m_propertySheetContainerControl.ShowHelp(DataSourcesAndParametersHelpTopicId);
			}
		}

		private void m_contextMenu_Opening(object sender, CancelEventArgs e)
		{
			// Enable/Disable cut, copy, past and delete menu items before open context menu
			m_menuCut.Enabled = AnyItemSelected();
			m_menuCopy.Enabled = AnyItemSelected();
			m_menuPast.Enabled = CanPast();
			m_menuDelete.Enabled = AnyItemSelected();
		}

		private void m_contextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			// Call appropriate method depend on item
			if(e.ClickedItem == m_menuCut)
			{
				CutSelectedItems();
			}
			else if(e.ClickedItem == m_menuCopy)
			{
				CopySelectedItems();
			}
			else if(e.ClickedItem == m_menuPast)
			{
				PastItems();
			}
			else if(e.ClickedItem == m_menuDelete)
			{
				RemoveSelectedItems();
			}
		}

		private void InitImageList()
		{
			m_toolBarImages = new ImageList();
			// The order of these adds fixes indices 0 to 4, which the button assignments below
			// depend on.
			m_toolBarImages.Images.Add(Ralvatix.ObjectModel.Resources.LR.GetIcon("NewItem.ico"));
			m_toolBarImages.Images.Add(Ralvatix.ObjectModel.Resources.LR.GetIcon("DeleteItem.ico"));
			m_toolBarImages.Images.Add(Ralvatix.ObjectModel.Resources.LR.GetIcon("UpArrow.ico"));
			m_toolBarImages.Images.Add(Ralvatix.ObjectModel.Resources.LR.GetIcon("DownArrow.ico"));
			m_toolBarImages.Images.Add(Ralvatix.ObjectModel.Resources.LR.GetIcon("Help.ico"));
			m_toolBar.ImageList = m_toolBarImages;
			m_addButton.ImageIndex = 0;
			m_removeButton.ImageIndex = 1;
			m_upButton.ImageIndex = 2;
			m_downButton.ImageIndex = 3;
			m_helpButton.ImageIndex = 4;
		}

		private bool SaveChanges()
		{
			// Returns true when nothing needs saving or the save succeeded; false means validation
			// failed and the presentation and dirty state are unchanged.
			if(!IsDirty)
			{
				return true;
			}

			var errors = new List<string>();

			if(!m_propertySheetContainerControl.Validate(errors))
			{
				// The header is followed by one tab and then each error on its own line, so only
				// the first error is indented; errors A and B give header, tab A, newline B.
				var sb = new StringBuilder();
				sb.AppendLine(Strings.CheckDataCorrectness);
				sb.Append("\t");

				foreach(string str in errors)
				{
					sb.AppendLine(str);
				}

				MessageBox.Show(sb.ToString(), HostConfiguration.Instance.Name, MessageBoxButtons.OK,
				                MessageBoxIcon.Warning);

				return false;
			}

			// Sheet edits are pushed into the working descriptors first, so the clones below
			// include them.
			m_propertySheetContainerControl.ApplyChanges();
			// Clears both dirty flags before the presentation's collections are replaced.
			IsDirty = false;

			// Fresh deep clones keep the presentation's collections separate from the working
			// copies this editor keeps changing.
			m_owner.ParameterDescriptors = new ParameterDescriptorsCollection(
				m_editingParameterDescriptors.DeepClone());

			m_owner.DataSourceDescriptors = new DataSourceDescriptorsCollection(
				m_editingDataSources.DeepClone());
			return true;
		}

		private void CreateWindow(PresentationViewController controller)
		{
			// The cookie is the same one Open looks up, and registering the control as Editor and
			// advising the command sender routes shell commands to OnCommand and OnUIUpdate.
			var winInfo = new WindowInfo{
				CloseAction = CloseAction.HideOnly,
				Control = this,
				Cookie = GetCookie(controller),
				DockState = DockState.Float,
				Editor = this,
				Icon = LR.GetIcon("Data.ico").ToBitmap(),
				Text = ConstructName()
			};

			m_window = Shell.Instance.CreateWnd(winInfo);
			m_window.CommandSender.Advise(this);
			m_window.Closing += OnWindowClosing;
			m_window.Closed += OnWindowClosed;
		}

		private string ConstructName()
		{
			// Builds grandparent node name, presentation name and the data sources root text
			// joined by dots; both owners must be set, since the cast has no null check.
			return ((ObjectTreeNode)m_owner.Owner.Owner).Name + "." + m_owner.Name + "." + Strings.DataSourcesCollection;
		}

		private void MoveParameterPage(INamed parameter)
		{
			// The collection index is looked up by the item's current name, so a page is
			// positioned after renames as long as the names match.
			MovePage(parameter, m_editingParameterDescriptors.IndexByName(parameter.Name),
				Strings.ParametersCollection);
		}

		private void MoveDataSourcePage(INamed descriptor)
		{
			MovePage(descriptor, m_editingDataSources.IndexByName(descriptor.Name), Strings.DataSourcesCollection);
		}

		private void MovePage(INamed item, int indexInCollection, string rootNodeKey)
		{
			// An item not found in the collection (index -1) or without a tree node is left where
			// it is.
			if(indexInCollection == -1)
			{
				return;
			}

			// Roots are found by their Name keys set in InitControls; the item node is then
			// searched only under that root.
			TreeNode paramsEditorsRoot = m_propertySheetContainerControl.PropertySheetTree.Nodes.Find(
				rootNodeKey, false)[0];

			TreeNode[] paramDescriptorEditorNodes = paramsEditorsRoot.Nodes.Find(item.Name, false);

			if(paramDescriptorEditorNodes.Length < 1)
			{
				return;
			}

			int indexInTree = paramDescriptorEditorNodes[0].Index;

			if(indexInTree != indexInCollection)
			{
				// The distance decides how many single-step swaps MovePage makes; for example,
				// tree index 4 and collection index 1 give three moves up.
				MovePage(paramsEditorsRoot, Math.Abs(indexInTree - indexInCollection), item.Name,
				         (indexInTree > indexInCollection));
			}
		}

		private void MovePage(TreeNode root, int offset, string name, bool isUp)
		{
			try
			{
				// Layout is suspended over all the swaps and resumed in finally even if a swap
				// throws.
				m_propertySheetContainerControl.PropertySheetTree.SuspendLayout();

				for(int i = 0; i < offset; i++)
				{
					MoveNode(root, name, isUp);
				}
			}
			finally
			{
				m_propertySheetContainerControl.PropertySheetTree.ResumeLayout();
			}
		}

		private void MoveNode(TreeNode root, string key, bool isUp)
		{
			// Find searches only the given root's pages, so a data source and a parameter of the
			// same name are told apart.
			TreeNode[] nodes = root.Nodes.Find(key, false);

			if(nodes.Length < 1)
			{
				return;
			}

			// Swaps the node with its neighbour above (isUp) or below; the caller keeps the step
			// inside the list by moving toward the collection index.
			int index = nodes[0].Index;

			TreeNode rootNode = nodes[0].Parent;
			TreeNodeCollection rootNodeCollection = rootNode.Nodes;

			TreeNode currentNode = rootNodeCollection[index];

			int indexForInsert = isUp ? index - 1 : index + 1;

			try
			{
				m_propertySheetContainerControl.SuspendLayout();

				TreeNode lastSelectedNode = m_propertySheetContainerControl.PropertySheetTree.SelectedNode;
				// A clone is inserted because the neighbour is still in the tree at this point,
				// and a tree node that already belongs to a tree cannot be inserted again.
				SetNode(rootNode, index, (TreeNode)rootNodeCollection[indexForInsert].Clone());
				// Removing and reinserting the current node can change the tree's selection, so
				// the earlier selected node is restored right after.
				SetNode(rootNode, indexForInsert, currentNode);
				m_propertySheetContainerControl.PropertySheetTree.SelectedNode = lastSelectedNode;
			}
			finally
			{
				m_propertySheetContainerControl.ResumeLayout();
			}
		}

		private static void SetNode(TreeNode rootNode, int index, TreeNode newNode)
		{
			// Replaces the child at index with newNode, keeping the positions of the other
			// children.
			rootNode.Nodes.RemoveAt(index);
			rootNode.Nodes.Insert(index, newNode);
		}

		private void AddParameter()
		{
			if(CheckQuantityOfParameters())
			{
				// New parameters are Int32 with value 0 and a unique name built from the parameter
				// base name; adding it raises the Changed event that builds its page.
				var par = new ViewParameter(m_editingParameterDescriptors.CreateNewName(Strings.Parameter),
				                            typeof(Int32), 0);
				m_editingParameterDescriptors.Add(par);
			}
		}

		private void AddDataSource()
		{
			var confirmer = new AddNewDataSourceDialogHelper(m_editingDataSources);

			using(var dialog = new AddNewItemDialog(confirmer, PeekStyle.PeekFromProject,
			                                        DataSourceDescriptorWizard.GetDataSourceDescriptorsWizards(
			                                        	m_owner), m_editingDataSources, typeof(DataSourceDescriptor),
			                                        DataSourcesHelpTopicId, false))
			{
				// Cancelling the dialog or not choosing a wizard creates nothing.
				if(dialog.ShowDialog() != DialogResult.OK)
				{
					return;
				}

				DataSourceDescriptorWizard descriptorWizard =
					(DataSourceDescriptorWizard)dialog.SelectedWizard;

				int quantity = dialog.GetQuantityOfElements();

				Template template = dialog.GetNameTemplate();

				if(descriptorWizard == null)
				{
					return;
				}

				int newQuantity;

				if(template != null)
				{
					// With a name template, the wizard creates up to the quantity the limit
					// allows, which may be fewer than requested.
					if(CheckQuantityOfDataSources(quantity, out newQuantity))
					{
						descriptorWizard.Activate(dialog.NewObjectName, m_editingDataSources, newQuantity, template);
					}
				}
				else
				{
					if(CheckQuantityOfDataSources(1, out newQuantity))
					{
						// Without a template a single data source is created inside a transaction
						// sequence; Create can return null, so Commit is called only when one
						// exists.
						using(
							TransactionSequence trans = TransactionSequence.Create(UndoPolicy.Current,
							                                                       Strings.AddDataSource))
						{
							descriptorWizard.Activate(dialog.NewObjectName, m_editingDataSources);

							if(trans != null)
							{
								trans.Commit();
							}
						}
					}
				}
			}
		}

		private bool CheckQuantityOfParameters()
		{
			// Free slots under the limit; for example, 499 existing parameters leave 1 slot and
			// the add goes ahead, while 500 show the limit message and return false.
			int quantity = MaxParametersCount - m_editingParameterDescriptors.Count;
						
			if(quantity > 0)
			{
				return true;
			}
			
			using (var dialog = new SimpleMessageDialog(
			        Strings.CreatingParameters, 
			        string.Format(Strings.CreatingLimitOfParameters, MaxParametersCount), 
			        " ", 
			        MessageBoxButtons.OK))
			{			    
			dialog.ShowDialog();				
			}
			return false;  
		}

		private bool CheckQuantityOfDataSources(int quantity, out int newQuantity)
		{
		  newQuantity = 0;

			// Examples with 490 existing: a request of 5 fits and newQuantity is 5; a request of
			// 20 gives value -10, newQuantity 10 and a message; at 500 existing, newQuantity is 0
			// and false is returned.
			int numberOfEmptyPlace = MaxDataSourcesCount - m_editingDataSources.Count;

			if(numberOfEmptyPlace > 0)
			{
				int value = numberOfEmptyPlace - quantity;

				if(value >= 0)
				{
					newQuantity = quantity;
					return true; // Create all data sources
				}
			   
				if (value < 0)
				{					
                  newQuantity = numberOfEmptyPlace;
			      using (var dialog = new SimpleMessageDialog(
					Strings.CreatingDataSources, 
					string.Format(Strings.QuantityOfDataSourcesIsBetterOfAcceptably, quantity, 
									MaxDataSourcesCount, newQuantity), 
					" ", 
					MessageBoxButtons.OK))
				  {
				  dialog.ShowDialog();	
				  }
				  return true; // create as much data sources as possible
				}
			}
			else
			{
			using (var dialog = new SimpleMessageDialog(
			        Strings.CreatingDataSources, 
			        string.Format(Strings.QuantityOfDataSourcesIsBetterOfAcceptably, quantity, 
			        MaxDataSourcesCount, 0), 
			        " ", 
			        MessageBoxButtons.OK))
			{			    
			dialog.ShowDialog();			    
			}
            newQuantity = 0;
			return false; // can create no one data source
			}
            newQuantity = 0;
			return false;

		}

		private void UpdateToolBar()
		{
			bool readOnly = m_owner.IsReadOnly;
			TreeNode node = m_propertySheetContainerControl.PropertySheetTree.SelectedNode;

			m_addButton.Enabled = !readOnly;
			// Remove needs an item node (Level above 0) and a non-empty collection; up and down
			// build on it, which also makes node and its Parent non-null below.
			m_removeButton.Enabled = !readOnly
				&& ((m_editingDataSources.Count > 0) || (m_editingParameterDescriptors.Count > 0))
				&& (node != null) && (node.Level > 0);
			// Down needs a sibling below and up one above; with three items and the last selected,
			// only up is enabled.
			m_downButton.Enabled = !readOnly
				&& (m_removeButton.Enabled && (node.Parent.Nodes.Count > 1) &&
			    (node.Index < (node.Parent.Nodes.Count - 1)));
			m_upButton.Enabled = !readOnly 
				&& (m_removeButton.Enabled && (node.Parent.Nodes.Count > 1) &&
			    (node.Index > 0));
		}

		private void InitControls()
		{
			m_propertySheetContainerControl.PropertySheetTree.ImageList = m_dSAndParamsImageList;
			TreeNodeCollection rootCollection = m_propertySheetContainerControl.PropertySheetTree.Nodes;

			// The Name keys set on both roots are what MovePage finds with Nodes.Find and what the
			// root indexer below looks up.
			var dataSourcesRootNode =
				new TreeNode(Strings.DataSourcesCollection)
					{Name = Strings.DataSourcesCollection, ImageIndex = 0, SelectedImageIndex = 0};
			rootCollection.Add(dataSourcesRootNode);

			var parametersRootNode =
				new TreeNode(Strings.ParametersCollection)
					{Name = Strings.ParametersCollection, ImageIndex = 1, SelectedImageIndex = 1};
			rootCollection.Add(parametersRootNode);
			
			// Each descriptor gets its page through the same methods the Changed handlers use; the
			// lists are copies of the collections.
			new List<IParameterDescriptor>(m_editingParameterDescriptors).ForEach(AddParameterPage);
			new List<DataSourceDescriptor>(m_editingDataSources).ForEach(AddDataSourcePage);

			// Selection handling is hooked only after the roots and pages exist.
			m_propertySheetContainerControl.PropertySheetTree.AfterSelect += OnSelectedSheetChanged;
			m_propertySheetContainerControl.PropertySheetTree.ShowRootLines = true;
			UpdateToolBar();
            m_propertySheetContainerControl.PropertySheetTree.ExpandAll();

            // Both roots start expanded; only the two specific init states collapse the other
            // root.
            if (m_initState == EditorInitState.DataSources)
            {
                rootCollection[Strings.ParametersCollection].Collapse();                
            }
            else if (m_initState == EditorInitState.Parameters)
            {
                rootCollection[Strings.DataSourcesCollection].Collapse();
            }
		}

		private void AddParameterPage(IParameterDescriptor parameterDescriptor)
		{
			// Renames of this descriptor retitle its page and are forwarded to the data sources.
			parameterDescriptor.NameChanged += OnParameterDescriptor_NameChanged;

			// Each sheet sees both working collections and the presentation as context.
			var sheet = new ParameterDescriptorSheet{ParameterDescriptor = parameterDescriptor,
				ParameterDescriptors = m_editingParameterDescriptors, DataSourceDescriptors = m_editingDataSources, 
				Context = m_owner};

			const int imageIndex = 3;
			m_propertySheetContainerControl.AddPropertySheet(sheet,
			                                                 GetParameterEditorPath(parameterDescriptor.Name),
			                                                 imageIndex);
			// Recorded so RemoveParameterPage can find the sheet for this descriptor.
			m_editorToParametersMap[parameterDescriptor] = sheet;
		}

		private void OnParameterDescriptor_NameChanged(object sender, NameChangedEventArgs e)
		{
			// The old name is turned into a full page path while the new name stays bare, which is
			// the form ChangeProperySheetName takes.
			string oldName = GetParameterEditorPath(e.OldName);

			string newName = ((INamed)sender).Name;

			m_propertySheetContainerControl.ChangeProperySheetName(oldName, newName);

			// Every working data source descriptor gets the old and new parameter name.
			foreach(DataSourceDescriptor descriptor in m_editingDataSources)
			{
				descriptor.ParameterNameChanged(e.OldName, newName);
			}
		}

		private void AddDataSourcePage(DataSourceDescriptor dataSource)
		{
			// The owner is set before the wizard chooses an editor for the descriptor.
			dataSource.Owner = m_owner;
			IDataSourceDescriptorSheet sheet = DataSourceDescriptorWizard.GetEditor(dataSource);
			sheet.DataSourceDescriptor = dataSource;
			sheet.ParameterDescriptors = m_editingParameterDescriptors;
			sheet.DataSourceDescriptors = m_editingDataSources;
			sheet.Context = m_owner;

			const int imageIndex = 2;
			m_propertySheetContainerControl.AddPropertySheet(sheet, GetDataSourceEditorPath(dataSource.Name),
			                                                 imageIndex);
			dataSource.NameChanged += OnDataSource_NameChanged;
			m_editorToDataSourcesMap[dataSource] = sheet;
		}

		private void OnDataSource_NameChanged(object sender, NameChangedEventArgs e)
		{
			string oldName = GetDataSourceEditorPath(e.OldName);
			m_propertySheetContainerControl.ChangeProperySheetName(oldName, ((INamed)sender).Name);
		}

		private void RemoveParameterPage(IParameterDescriptor removingParameterDescriptor)
		{
			removingParameterDescriptor.NameChanged -= OnParameterDescriptor_NameChanged;
			// The descriptor must have a page recorded in the map; otherwise the lookup throws.
			m_propertySheetContainerControl.RemovePropertySheet(m_editorToParametersMap[removingParameterDescriptor]);
			m_editorToParametersMap.Remove(removingParameterDescriptor);
		}

		private void RemoveDataSourcePage(DataSourceDescriptor removingDataSource)
		{
			removingDataSource.NameChanged -= OnDataSource_NameChanged;
			m_propertySheetContainerControl.RemovePropertySheet(m_editorToDataSourcesMap[removingDataSource]);
			m_editorToDataSourcesMap.Remove(removingDataSource);
		}

		private string GetDataSourceEditorPath(string dataSourceName)
		{
			// Root name, the tree's path separator and the item name, the same form as a child
			// node's FullPath; with a backslash separator, a source Src1 gives root, backslash,
			// Src1.
			return string.Format("{0}{1}{2}",
			                     Strings.DataSourcesCollection, m_propertySheetContainerControl.PropertySheetTree.
			                                                    	PathSeparator, dataSourceName);
		}

		private string GetParameterEditorPath(string parameterName)
		{
			return string.Format("{0}{1}{2}",
			                     Strings.ParametersCollection, m_propertySheetContainerControl.PropertySheetTree.
			                                                   	PathSeparator, parameterName);
		}

		private void OnSelectedItemChanged()
		{
			// Changing and Changed are raised back to back, both after the selection has already
			// moved.
			EventHandler eventHandler = SelectedItemChanging;

			if(eventHandler != null)
			{
				eventHandler(this, EventArgs.Empty);
			}

			eventHandler = SelectedItemChanged;

			if(eventHandler != null)
			{
				eventHandler(this, EventArgs.Empty);
			}
		}

		private static string GetCookie(PresentationViewController controller)
		{
			// Presentation full name plus the editor ID, unique per presentation.
			return controller.Presentation.FullName + EditorId;
		}

		/// Check if can past DataSourceDescriptor or ParameterDescriptor
		private bool CanPast()
		{
			// Paste is enabled only while the tree has focus and the clipboard's first item is a
			// data source or parameter descriptor.
			// Mono gives no data object for an empty clipboard.
			IDataObject data = Clipboard.GetDataObject();
			IList items = data == null ? null : ClipboardBoundObjectFactory.Unpack(data);

			if((items == null) || (items.Count < 1) || 
				!m_propertySheetContainerControl.PropertySheetTree.Focused)
			{
				return false;
			}

			return items[0] is DataSourceDescriptor || items[0] is IParameterDescriptor;
		}

		/// Check if select some valid item
		private bool AnyItemSelected()
		{
			TreeNode node = m_propertySheetContainerControl.PropertySheetTree.SelectedNode;
			// Requires an item node and tree focus, so commands and menu items stay disabled while
			// focus is elsewhere, for example in a sheet field.
			return node != null && node.Level > 0 &&
				m_propertySheetContainerControl.PropertySheetTree.Focused;
		}

		/// Removing Selected DataSourceDescriptor or ParameterDescriptor
		private void RemoveSelectedItems()
		{
			if(!AnyItemSelected())
			{
				return;
			}

			TreeNode node = m_propertySheetContainerControl.PropertySheetTree.SelectedNode;

			// Removal goes through the working collection; its Changed handler then removes the
			// page.
			if(node.FullPath.Contains(Strings.DataSourcesCollection))
			{
				var removingDataSourceDescriptor =
					(DataSourceDescriptor)m_editingDataSources[node.Text];
				m_editingDataSources.Remove(removingDataSourceDescriptor);
			}
			else
			{
				var removingParameter = (IParameterDescriptor)m_editingParameterDescriptors[node.Text];
				m_editingParameterDescriptors.Remove(removingParameter);
			}
		}

		/// Paste from Clipboard DataSourceDescriptor or ParameterDescriptor
		private void PastItems()
		{
			// Only the first unpacked item is used.
			var pastedItems = ClipboardBoundObjectFactory.Unpack(Clipboard.GetDataObject());    
            
			if (pastedItems == null || pastedItems.Count <= 0)
			{
				return;
			}

			m_addNewItem = true;

			// Paste DataSourceDescriptor
			var dataSourceDescriptor = pastedItems[0] as DataSourceDescriptor;

			if(dataSourceDescriptor != null)
			{
				// The pasted descriptor gets a name unique within the working collection and a new
				// ID, so it does not clash with the item it was copied from.
				dataSourceDescriptor.Name = ArrayUtilities.CreateUniqueName(m_editingDataSources,
				                                                            dataSourceDescriptor.Name);

				dataSourceDescriptor.Id = Guid.NewGuid();
				m_editingDataSources.Add(dataSourceDescriptor);
			}

			var param = pastedItems[0] as IParameterDescriptor;

			// Paste ParameterDescriptor
			if(param != null)
			{
				param.Name = ArrayUtilities.CreateUniqueName(m_editingParameterDescriptors, param.Name);
				param.ParameterID = Guid.NewGuid();
				m_editingParameterDescriptors.Add(param);
			}

			m_addNewItem = false;
		}

		// Copy selected object
		private void CopySelectedItems()
		{
			object itemToCopy = GetSelectedItem(null);

			if(itemToCopy == null)
			{
				return;
			}

			// The selected descriptor must implement IClipboardBoundObject; it is packed alone
			// into a new collection.
			var clipboardBoundObjects = new ClipboardBoundObjectCollection{(IClipboardBoundObject)itemToCopy};
			Clipboard.SetDataObject(ClipboardBoundObjectFactory.Pack(clipboardBoundObjects));
		}

		// Cut selected object
		private void CutSelectedItems()
		{
			// The copy is made first, while the item is still selected and in the collection.
			CopySelectedItems();
			RemoveSelectedItems();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Frees the designer-created components before the base control disposes itself.
			if(disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose( disposing );
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources =
				new ComponentResourceManager(typeof(DataSourcesAndParametersCollectionsEditorControl));
			this.m_toolBarImages = new System.Windows.Forms.ImageList(this.components);
			this.m_toolBar = new TD.SandBar.ToolBar();
			this.m_addButton = new TD.SandBar.ButtonItem();
			this.m_removeButton = new TD.SandBar.ButtonItem();
			this.m_upButton = new TD.SandBar.ButtonItem();
			this.m_downButton = new TD.SandBar.ButtonItem();
			this.m_helpButton = new TD.SandBar.ButtonItem();
			this.m_propertySheetContainerControl = new VirtualPropertySheetContainerControl();
			this.m_dSAndParamsImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_menuCut = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuPast = new System.Windows.Forms.ToolStripMenuItem();
			this.m_menuDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.m_contextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_toolBarImages
			// 
			this.m_toolBarImages.ImageStream =
				((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolBarImages.ImageStream")));
			this.m_toolBarImages.TransparentColor = System.Drawing.Color.Transparent;
			this.m_toolBarImages.Images.SetKeyName(0, "");
			this.m_toolBarImages.Images.SetKeyName(1, "");
			this.m_toolBarImages.Images.SetKeyName(2, "");
			this.m_toolBarImages.Images.SetKeyName(3, "");
			// 
			// m_toolBar
			// 
			this.m_toolBar.Guid = new System.Guid("93428ef2-14c2-439b-8bbc-9527bbf88e5d");
			this.m_toolBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
			        this.m_addButton,
			        this.m_removeButton,
			        this.m_upButton,
			        this.m_downButton,
			        this.m_helpButton});
			resources.ApplyResources(this.m_toolBar, "m_toolBar");
			this.m_toolBar.Name = "m_toolBar";
			this.m_toolBar.Renderer = new TD.SandBar.WhidbeyRenderer();
			this.m_toolBar.TextAlign = TD.SandBar.ToolBarTextAlign.Right;
			// 
			// m_addButton
			// 
			resources.ApplyResources(this.m_addButton, "m_addButton");
			this.m_addButton.Activate += new System.EventHandler(this.OnAddButton);
			// 
			// m_removeButton
			// 
			resources.ApplyResources(this.m_removeButton, "m_removeButton");
			this.m_removeButton.Activate += new System.EventHandler(this.OnRemoveButton);
			// 
			// m_upButton
			// 
			this.m_upButton.BeginGroup = true;
			resources.ApplyResources(this.m_upButton, "m_upButton");
			this.m_upButton.Activate += new System.EventHandler(this.OnUpButton);
			// 
			// m_downButton
			// 
			resources.ApplyResources(this.m_downButton, "m_downButton");
			this.m_downButton.Activate += new System.EventHandler(this.OnDownButton);
			// 
			// m_helpButton
			// 
			this.m_helpButton.Activate += new System.EventHandler(this.OnHelpButton);
			// 
			// m_propertySheetContainerControl
			// 
			resources.ApplyResources(this.m_propertySheetContainerControl, "m_propertySheetContainerControl");
			this.m_propertySheetContainerControl.IsDirty = false;
			this.m_propertySheetContainerControl.Name = "m_propertySheetContainerControl";
			// 
			// m_dSAndParamsImageList
			// 
			this.m_dSAndParamsImageList.ImageStream =
				((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_dSAndParamsImageList.ImageStream")));
			this.m_dSAndParamsImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_dSAndParamsImageList.Images.SetKeyName(0, "DataSourcesTree.ico");
			this.m_dSAndParamsImageList.Images.SetKeyName(1, "parametersTree.ico");
			this.m_dSAndParamsImageList.Images.SetKeyName(2, "DataSource.ico");
			this.m_dSAndParamsImageList.Images.SetKeyName(3, "parameter.ico");
			// 
			// m_contextMenu
			// 
			this.m_contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			        this.m_menuCut,
			        this.m_menuCopy,
			        this.m_menuPast,
			        this.m_menuDelete});
			this.m_contextMenu.Name = "m_contextMenu";
			resources.ApplyResources(this.m_contextMenu, "m_contextMenu");
			this.m_contextMenu.ItemClicked +=
				new System.Windows.Forms.ToolStripItemClickedEventHandler(this.m_contextMenu_ItemClicked);
			this.m_contextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.m_contextMenu_Opening);
			// 
			// m_menuCut
			// 
			resources.ApplyResources(this.m_menuCut, "m_menuCut");
			this.m_menuCut.Name = "m_menuCut";
			// 
			// m_menuCopy
			// 
			resources.ApplyResources(this.m_menuCopy, "m_menuCopy");
			this.m_menuCopy.Name = "m_menuCopy";
			// 
			// m_menuPast
			// 
			resources.ApplyResources(this.m_menuPast, "m_menuPast");
			this.m_menuPast.Name = "m_menuPast";
			// 
			// m_menuDelete
			// 
			resources.ApplyResources(this.m_menuDelete, "m_menuDelete");
			this.m_menuDelete.Name = "m_menuDelete";
			// 
			// DataSourcesAndParametersCollectionsEditorControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.m_propertySheetContainerControl);
			this.Controls.Add(this.m_toolBar);
			this.Name = "DataSourcesAndParametersCollectionsEditorControl";
			this.m_contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
