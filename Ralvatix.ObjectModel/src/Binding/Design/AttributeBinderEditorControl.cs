/*
 * Lets a user bind to one attribute of a tag: a browser over the project tree or the library tree
 * picks an object, the first registered filler whose CheckType accepts it lists its attributes,
 * and that filler builds the wrapper shown in a property grid, from which CreateBinder makes the
 * binder. Initialize must run before any other member touches the child controls, because it
 * creates them. Setting Context chooses which browser is visible and current. Setting Binder finds
 * the binder's object in that browser and preselects its attribute. Changes of binder, object or
 * attribute end by setting HintPath, which raises HintPathChanged and decides BinderIcon.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;

#endregion

namespace Ralvatix.ObjectModel.Binding.Design
{
	/// <summary>
	/// AttributeBinderEditorControl binds to an attribute of an object of the project or of a library (a tag's attribute):
	/// the object is picked in the browser, its attribute in the list, the binding's settings in the grid. Each kind of
	/// object is served by the filler registered for it (<see cref="ProjectItemBinderFillers"/>).
	/// </summary>
	[EditorSortIndex(3)]
	public class AttributeBinderEditorControl : UserControl, IObjectBinderEditor
	{
		#region Fields

		private ProjectBrowserControl m_projectViewerControl;
		private ProjectBrowserControl m_libraryViewerControl;
		/// <summary>
		/// The visible browser, whose selection drives the attribute list. It is null until
		/// Initialize and is switched only by OnContextChanged.
		/// </summary>
		private ProjectBrowserControl m_currentProjectViewer;
		private AttributeSelectorControl m_attributeSelectorControl;
		private PropertyGrid m_binderBuilderGrid;
		private Panel m_leftPanel;
		private Panel m_rightPanel;
		private Splitter m_leftSplitter;

		/// <summary>
		/// Read once per control; their order matters, since lookups take the first filler whose
		/// CheckType accepts a node.
		/// </summary>
		private readonly IProjectItemBinderFiller[] m_fillers = ProjectItemBinderFillers.GetProjectItemBinderFillers();
		/// <summary>
		/// The filler for the object now shown. It is null when no filler accepts it, and
		/// CreateBinder then refuses.
		/// </summary>
		private IProjectItemBinderFiller m_filler;
		private ObjectBinder m_binder;
		private object m_context;
		/// <summary>
		/// Guards InitializeComponent against a second run, and Dispose against browsers that were
		/// never created.
		/// </summary>
		private bool m_isInitialized;
		private bool m_isReadOnly;
		/// <summary>
		/// Empty means nothing is picked, and BinderIcon then returns null.
		/// </summary>
		private string m_hintPath = String.Empty;
		private readonly Icon m_errorIcon = Resources.LR.GetIcon("exclamation_small.ico");
		private readonly Icon m_OKIcon = Resources.LR.GetIcon("Ok_small.ico");

		// The keys under which the trees' state is kept (the alarm condition editor shares them).
		private const string ProjectViewerControlStateKey = "Ralvatix.ObjectModel.Binding.Design.AttributeBinderEditorControl.ProjectViewerControl";
		private const string LibraryViewerControlStateKey = "Ralvatix.ObjectModel.Binding.Design.AttributeBinderEditorControl.LibraryViewerControl";

		#endregion

		#region IObjectBinderEditor implementation

		public event PropertyChangedEventHandler HintPathChanged;

		public Guid Id
		{
			// A fixed value, written as ControlId into the saved configuration element.
			get { return new Guid("{0B5E1C4A-6F0D-4A86-9A53-2C8E4D7B19F3}"); }
		}

		public override string Text
		{
			get { return Resources.Strings.Attribute; }
		}

		public ObjectBinder Binder
		{
			get { return m_binder; }
			set
			{
				m_binder = value;
				OnBinderChanged();
			}
		}

		public object Context
		{
			get { return m_context; }
			set
			{
				m_context = value;
				OnContextChanged(m_context);
			}
		}

		public Bitmap BinderIcon
		{
			get
			{
				// An empty path gives no icon. An existing binder whose locator fails CheckValid,
				// while the grid holds no wrapper, gives the error icon. Anything else gives the
				// OK icon.
				if (m_hintPath.Length == 0)
					return null;
				if (m_binder != null && m_binderBuilderGrid.SelectedObject == null && !m_binder.Locator.CheckValid(m_context))
					return m_errorIcon.ToBitmap();
				return m_OKIcon.ToBitmap();
			}
		}

		public bool IsReadOnly
		{
			get { return m_isReadOnly; }
			set { m_isReadOnly = value; }
		}

		public Control Control
		{
			get { return this; }
		}

		public string HintPath
		{
			get { return m_hintPath; }
			set
			{
				m_hintPath = value;
				// Raised on every assignment, even when the value is unchanged.
				if (HintPathChanged != null)
					HintPathChanged(this, new PropertyChangedEventArgs("HintPath"));
			}
		}

		public Type ObjectBinderType { get; set; }

		public Type ValidLocatorContextType
		{
			get { return TagDescriptorLocator.ValidContextTypeForThisType; }
		}

		/// <summary>
		/// The binder of the attribute picked, with the settings of the grid.
		/// </summary>
		public DialogResult CreateBinder()
		{
			// A binder is made only when both a filler and a grid wrapper exist, that is, after an
			// attribute has been picked.
			ObjectBinder binder = (m_filler == null || m_binderBuilderGrid.SelectedObject == null) ? null : m_filler.CreateBinder();
			if (binder == null)
			{
				MessageBox.Show(Resources.Strings.No_attributes_selected, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
				return DialogResult.None;
			}
			// Assigned to the field rather than through Binder, so OnBinderChanged does not run
			// again.
			m_binder = binder;
			return DialogResult.OK;
		}

		public void Initialize()
		{
			if (!m_isInitialized)
			{
				m_isInitialized = true;
				InitializeComponent();
				// Each filler contributes its binder type, so both browsers show only objects that
				// some filler serves.
				Type[] types = m_fillers.Select(filler => filler.ObjectBinderType).ToArray();
				m_projectViewerControl.SetShowTypes(types);
				m_libraryViewerControl.SetShowTypes(types);
				m_currentProjectViewer = m_projectViewerControl;
			}
		}

		public void SaveState()
		{
			// Pairs with OnLoad, which reapplies these saved states through the same keys.
			TreeViewState.GetState(ProjectViewerControlStateKey).Save(m_projectViewerControl.TreeBuilder.TreeView);
			TreeViewState.GetState(LibraryViewerControlStateKey).Save(m_libraryViewerControl.TreeBuilder.TreeView);
		}

		public ConfigurationElementWithCachedProperties GetConfigurationElement()
		{
			// The secondary distance comes from the current browser only.
			return new ObjectBindingControlConfigurationElement
			{
				ControlId = Id,
				MainSplitterDistance = m_leftSplitter.SplitPosition,
				SecondarySplitterDistance = m_currentProjectViewer.GetSplitterDistance()
			};
		}

		public void LoadConfigurationElement(ConfigurationElementWithCachedProperties element)
		{
			ObjectBindingControlConfigurationElement configurationElement = element as ObjectBindingControlConfigurationElement;
			if (configurationElement != null)
			{
				m_leftSplitter.SplitPosition = configurationElement.MainSplitterDistance;
				m_currentProjectViewer.SetSplitterDistance(configurationElement.SecondarySplitterDistance);
			}
		}

		#endregion

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The saved tree states are applied first, and the binder's object and attribute are
			// then selected over them.
			TreeViewState.GetState(ProjectViewerControlStateKey).Update(m_projectViewerControl.TreeBuilder.TreeView);
			TreeViewState.GetState(LibraryViewerControlStateKey).Update(m_libraryViewerControl.TreeBuilder.TreeView);
			OnBinderChanged();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && m_isInitialized)
			{
				m_projectViewerControl.Dispose();
				m_libraryViewerControl.Dispose();
			}
			base.Dispose(disposing);
		}

		#region UI interaction logic

		/// <summary>
		/// The binder's object is selected in the browser and its attribute in the list.
		/// </summary>
		private void OnBinderChanged()
		{
			if (m_binder == null || m_binder.Locator == null)
			{
				HintPath = String.Empty;
				return;
			}
			// The node is resolved in the current context. When it is not found, nothing is
			// selected, but the hint path is still taken from the locator.
			object node = m_binder.Locator.Find(m_context);
			if (node != null)
			{
				// If this assignment raises SelectedItemChanged, the handler's selection has no
				// attribute; the SelectObject call below replaces it with the locator's attribute.
				m_currentProjectViewer.SelectedNode = node;
				IProjectItemBinderFiller filler = m_fillers.FirstOrDefault(f => f.CheckType(node));
				if (filler != null)
					SelectObject(node, filler, filler.GetAttributeName(m_binder.Locator));
			}
			// Set last, so it overrides the path set through SelectObject.
			HintPath = m_binder.Locator.GetHintPath(m_context);
		}

		/// <summary>
		/// The context's object is selected in the browser of its tree (the project's or a library's).
		/// </summary>
		private void OnContextChanged(object context)
		{
			if (context == null)
				return;
			object contextObject = context;
			if (!(context is ObjectTreeNode))
			{
				// A context that is not a tree node is converted through a strategy. When no
				// strategy exists, the browsers are left as they are.
				var provider = Locator.GetFindValidContextStrategy(context.GetType(), typeof(ObjectTreeNode));
				if (provider == null)
					return;
				contextObject = provider.GetObject(context);
			}
			// A primary tree node selects the project browser and a library node selects the
			// library browser. Any other node keeps the current browser but is still selected in
			// it.
			if (contextObject is TaggedObjectPrimaryTreeNode)
				m_currentProjectViewer = m_projectViewerControl;
			else if (contextObject is TaggedObjectLibraryTreeNode)
				m_currentProjectViewer = m_libraryViewerControl;
			// Exactly one browser is visible, and it is the current one.
			m_projectViewerControl.Visible = m_currentProjectViewer == m_projectViewerControl;
			m_libraryViewerControl.Visible = m_currentProjectViewer == m_libraryViewerControl;
			m_currentProjectViewer.SelectedNode = contextObject;
		}

		private void OnCurrentProjectViewerControlSelectedItemChanged(object sender, EventArgs e)
		{
			// Both browsers share this handler, so events from the hidden browser are ignored.
			if (sender != m_currentProjectViewer)
				return;
			object node = m_currentProjectViewer.SelectedNode;
			// No attribute is preselected; a null filler empties the list.
			SelectObject(node, m_fillers.FirstOrDefault(f => f.CheckType(node)), null);
		}

		private void SelectObject(object node, IProjectItemBinderFiller filler, string attribute)
		{
			m_filler = filler;
			List<AttributeSelectorControl.AttributeInfo> attributes = filler == null ? null
				: filler.GetListAttributes(node).Cast<AttributeSelectorControl.AttributeInfo>().ToList();
			m_attributeSelectorControl.SelectProjectItemBoundObject(node as ProjectItemBoundObject, attributes, attribute);
			// Called directly, so the grid and the path follow the new object whether or not the
			// selector raises its own event.
			OnSelectedAttributesChanged(this, EventArgs.Empty);
		}

		/// <summary>
		/// The attribute picked gives the grid its binder's settings and the dialog its path.
		/// </summary>
		private void OnSelectedAttributesChanged(object sender, EventArgs e)
		{
			// Only the first selected attribute counts; the selector is set to single selection.
			string attribute = m_attributeSelectorControl.GetSelectedAttributes().FirstOrDefault();
			object node = m_attributeSelectorControl.ProjectItemBoundObject;
			// Any missing piece clears the grid and the path, so BinderIcon then returns null.
			if (m_filler == null || node == null || attribute == null)
			{
				m_binderBuilderGrid.SelectedObject = null;
				HintPath = String.Empty;
				return;
			}
			// The wrapper receives the current binder, the context and the read-only flag.
			m_binderBuilderGrid.SelectedObject = m_filler.CreateWrapper(node, m_binder, m_context, attribute, m_isReadOnly);
			HintPath = m_filler.HintPath;
		}

		#endregion

		#region Component Designer

		/// <summary>
		/// WinForms docks controls from the last added to the first, so the left panel takes the
		/// left edge, the splitter sits beside it, and the right panel fills the rest. Both
		/// browsers fill the left panel, and the library browser starts hidden.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_leftPanel = new Panel();
			this.m_projectViewerControl = new ProjectBrowserControl();
			this.m_libraryViewerControl = new ProjectBrowserControl();
			this.m_leftSplitter = new Splitter();
			this.m_rightPanel = new Panel();
			this.m_binderBuilderGrid = new PropertyGrid();
			this.m_attributeSelectorControl = new AttributeSelectorControl();
			this.m_leftPanel.SuspendLayout();
			this.m_rightPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_leftPanel
			// 
			this.m_leftPanel.Controls.Add(this.m_libraryViewerControl);
			this.m_leftPanel.Controls.Add(this.m_projectViewerControl);
			this.m_leftPanel.Dock = DockStyle.Left;
			this.m_leftPanel.Name = "m_leftPanel";
			this.m_leftPanel.Size = new Size(360, 400);
			// 
			// m_projectViewerControl
			// 
			this.m_projectViewerControl.Dock = DockStyle.Fill;
			this.m_projectViewerControl.HideList = false;
			this.m_projectViewerControl.Name = "m_projectViewerControl";
			this.m_projectViewerControl.ProjectBrowserType = ProjectBrowserType.Viewer;
			this.m_projectViewerControl.ProjectItemType = ProjectItemType.Normal;
			this.m_projectViewerControl.SelectedItemChanged += new EventHandler(this.OnCurrentProjectViewerControlSelectedItemChanged);
			// 
			// m_libraryViewerControl
			// 
			this.m_libraryViewerControl.Dock = DockStyle.Fill;
			this.m_libraryViewerControl.HideList = false;
			this.m_libraryViewerControl.Name = "m_libraryViewerControl";
			this.m_libraryViewerControl.ProjectBrowserType = ProjectBrowserType.Viewer;
			this.m_libraryViewerControl.ProjectItemType = ProjectItemType.Library;
			this.m_libraryViewerControl.Visible = false;
			this.m_libraryViewerControl.SelectedItemChanged += new EventHandler(this.OnCurrentProjectViewerControlSelectedItemChanged);
			// 
			// m_leftSplitter
			// 
			this.m_leftSplitter.Dock = DockStyle.Left;
			this.m_leftSplitter.Name = "m_leftSplitter";
			this.m_leftSplitter.TabStop = false;
			// 
			// m_rightPanel
			// 
			this.m_rightPanel.Controls.Add(this.m_binderBuilderGrid);
			this.m_rightPanel.Controls.Add(this.m_attributeSelectorControl);
			this.m_rightPanel.Dock = DockStyle.Fill;
			this.m_rightPanel.Name = "m_rightPanel";
			// 
			// m_attributeSelectorControl
			// 
			this.m_attributeSelectorControl.Dock = DockStyle.Top;
			this.m_attributeSelectorControl.IsSingleSelection = true;
			this.m_attributeSelectorControl.Name = "m_attributeSelectorControl";
			this.m_attributeSelectorControl.Size = new Size(250, 200);
			this.m_attributeSelectorControl.SelectedAttributesChanged += new EventHandler(this.OnSelectedAttributesChanged);
			// 
			// m_binderBuilderGrid
			// 
			this.m_binderBuilderGrid.Dock = DockStyle.Fill;
			this.m_binderBuilderGrid.LineColor = SystemColors.ScrollBar;
			this.m_binderBuilderGrid.Name = "m_binderBuilderGrid";
			// 
			// AttributeBinderEditorControl
			// 
			this.Controls.Add(this.m_rightPanel);
			this.Controls.Add(this.m_leftSplitter);
			this.Controls.Add(this.m_leftPanel);
			this.Name = "AttributeBinderEditorControl";
			this.Size = new Size(620, 400);
			this.m_leftPanel.ResumeLayout(false);
			this.m_rightPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
