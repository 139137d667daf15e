/*
 * Hosts a Windows Forms editor that builds an object binder for an alarm condition of a tag
 * descriptor, or for a combined condition of a tagged object or presentation, with an optional
 * property of either. The Context setter picks whether the project tree or the library tree is
 * shown. A tree selection flows to the condition selector, whose change event builds a locator and
 * a builder wrapper, shows the wrapper in the property grid and keeps the locator. CreateBinder
 * then turns the grid's builder and that locator into the binder. Setting Binder, or loading the
 * control, runs the path in reverse and selects the binder's node and condition. Initialize must
 * run first, since it creates every child control.
 */
#region Using directives

using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.PresentationManaging;

#endregion

namespace Ralvatix.ObjectModel.Binding.Design
{
	/// <summary>
	/// AlarmConditionBinderEditorControl allows to create alarm condition binders.
	/// </summary>
	[EditorSortIndex(5)]
	public class AlarmConditionBinderEditorControl : UserControl, IObjectBinderEditor
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the AlarmConditionBinderEditorControl class.
		/// </summary>
		public AlarmConditionBinderEditorControl()
		{
		}

		#endregion

		#region Fields

		private Label m_treeLabel;
		private Panel m_rightPanel;
		private Panel m_bottomRightPanel;
		private Panel m_topRightPanel;
		private Splitter m_rightSplitter;
		private Label m_conditionsLabel;
		private PropertyGrid m_binderBuilderGrid;
		/// <summary>
		/// Tree browser for normal project items; it and the library browser below are both in the
		/// left panel, and OnContextChanged shows one and hides the other.
		/// </summary>
		private ProjectBrowserControl m_projectViewerControl;
		private ProjectBrowserControl m_libraryViewerControl;
		private AlarmConditionPropertiesSelectorControl m_conditionSelectorControl;
		private Panel m_leftPanel;
		private Splitter m_leftSplitter;

		/// <summary>
		/// Browser chosen by OnContextChanged, and assigned nowhere else; OnBinderChanged, the tree
		/// selection handler and the layout methods all read through it.
		/// </summary>
		private ProjectBrowserControl m_currentProjectViewer;

		/// <summary>
		/// Binder being edited; the Binder setter replaces it and re-syncs the UI, while a
		/// successful CreateBinder replaces it without any re-sync.
		/// </summary>
		private ObjectBinder m_binder;
		/// <summary>
		/// Locator from the last wrapper that was built successfully, or null after a failed build;
		/// CreateBinder refuses to create a binder while it is null.
		/// </summary>
		private Locator m_currentLocator;
		/// <summary>
		/// Object used to resolve locators, preferred path types and hint paths.
		/// </summary>
		private object m_context;
		/// <summary>
		/// Set once by Initialize; Dispose relies on it, because the child controls exist only
		/// after InitializeComponent.
		/// </summary>
		private bool m_isInitialized;
		private bool m_isReadOnly;
		private string m_hintPath = String.Empty;
		private readonly Icon m_errorIcon = Resources.LR.GetIcon("exclamation_small.ico");
		private readonly Icon m_OKIcon = Resources.LR.GetIcon("Ok_small.ico");
		/// <summary>
		/// True only while OnLoad restores the trees and applies the binder, so the tree selection
		/// handler can tell restored selections from user clicks.
		/// </summary>
		private bool m_isLoad;

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the control's id.
		/// </summary>
		public Guid Id
		{
			// Fixed id, also written into the layout configuration element so a saved layout can
			// be matched to this editor.
			get { return new Guid("{E90FDDD8-F7D9-43a3-BFE3-6E489CD353A1}"); }
		}

		/// <summary>
		/// Gets the control's caption.
		/// </summary>
		public override string Text
		{
			// Only the getter is overridden, so the caption always comes from resources; the base
			// setter is unchanged.
			get { return Resources.Strings.AlarmCondition; }
		}

		/// <summary>
		/// Gets or sets the object binder.
		/// </summary>
		public ObjectBinder Binder
		{
			get { return m_binder; }
			set
			{
				// Assigning a binder immediately re-selects its tree node and condition through
				// OnBinderChanged.
				m_binder = value;
				OnBinderChanged();
			}
		}

		/// <summary>
		/// Gets or sets the editor's context.
		/// </summary>
		public object Context
		{
			get { return m_context; }
			set
			{
				// Assigning a context immediately switches the visible tree and selects the
				// context node in it.
				m_context = value;
				OnContextChanged(m_context);
			}
		}

		/// <summary>
		/// Gets the binder's picture.
		/// </summary>
		public Bitmap BinderIcon
		{
			get
			{
				// An empty hint path means nothing is selected, so no icon is shown.
				if (m_hintPath.Length == 0)
					return null;

				// The error icon is shown only when a binder exists, the current selection
				// produced no locator, and the binder's own locator does not resolve in the
				// context.
				if (m_binder != null && m_currentLocator == null && !m_binder.Locator.CheckValid(m_context))
					return m_errorIcon.ToBitmap();

				// A new bitmap is created from the icon on every read.
				return m_OKIcon.ToBitmap();
			}
		}

		/// <summary>
		/// Gets or sets the binder editor's read-only status.
		/// </summary>
		public bool IsReadOnly
		{
			get { return m_isReadOnly; }
			// The flag is passed to wrappers only when they are created, so a change affects only
			// the next selection.
			set { m_isReadOnly = value; }
		}

		/// <summary>
		/// Gets the binder editor's control.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		/// <summary>
		/// Gets or sets the binder editor's hint path.
		/// </summary>
		public string HintPath
		{
			get { return m_hintPath; }
			set
			{
				// Raises HintPathChanged on every assignment, even when the value is unchanged.
				m_hintPath = value;
				OnHintPathChanged();
			}
		}

		/// <summary>
		/// Gets or sets the type of binder to create.
		/// </summary>
		public Type ObjectBinderType { get; set; }

		/// <summary>
		/// Gets the type of the context valid for this editor.
		/// </summary>
		public Type ValidLocatorContextType
		{
			get { return TagDescriptorLocator.ValidContextTypeForThisType; }
		}

		#endregion

		#region Public Methods

		/// <summary>
        /// Creates a new object binder.
        /// </summary>
        /// <returns>
        /// <see cref="DialogResult.OK"/> if successfull.
        /// <see cref="DialogResult.None"/> otherwise.
        /// </returns>
		public DialogResult CreateBinder()
		{
            // The grid holds a wrapper only after the selector produced a valid condition
            // selection; otherwise the user is told that no condition is selected.
            ObjectBinderBuilderCustomTypeDescriptorWrapper wrapper = m_binderBuilderGrid.SelectedObject as ObjectBinderBuilderCustomTypeDescriptorWrapper;
			if (wrapper == null)
			{
				MessageBox.Show(Resources.Strings.No_condition_selected, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
				return DialogResult.None;
			}

			ObjectBinderBuilder builder = (ObjectBinderBuilder)wrapper.Unwrap;
			// The path type chosen in the grid may differ from the one accepted when the wrapper
			// was built, so it is checked again here.
			if (!wrapper.IsPathTypeSupported(wrapper.PathType))
			{
				MessageBox.Show(Resources.Strings.InvalidPathType, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
				return DialogResult.None;
			}

			// No resolved locator: a fixed message is shown and no binder is created.
			if (m_currentLocator == null)
			{
                MessageBox.Show("Объект не найден", HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this));
                return DialogResult.None;
			}

			// The builder gets the locator before Create, so the new binder points at the selected
			// condition.
			builder.Locator = m_currentLocator;
			m_binder = builder.Create();
			return DialogResult.OK;
		}

		/// <summary>
		/// Initializes the editor.
		/// </summary>
		public void Initialize()
		{
			if (!m_isInitialized)
			{
                // Runs once; later calls do nothing.
                InitializeComponent();

                // Trees show only the registered combined condition owner types plus tag
                // descriptors.
                List<Type> types = new List<Type>(CombinedConditionLocator.GetRegisterTypes());
                types.Add(typeof(TagDescriptor));

                m_projectViewerControl.SetShowTypes(types.ToArray());
                m_libraryViewerControl.SetShowTypes(types.ToArray());

                // Unsubscribed again in Dispose.
                m_conditionSelectorControl.SelectedElementsChanged += OnSelectedPropertiesChanged;

				m_isInitialized = true;

                // Overrides the designer's MultiSelect = true, since the editor works with a
                // single selected node.
                m_projectViewerControl.MultiSelect = false;
                m_libraryViewerControl.MultiSelect = false;
			}
		}

		/// <summary>
		/// Stores the controll's context (selection...)
		/// </summary>
        public void SaveState()
        {
            // Stores each tree's view state under a fixed key; OnLoad reads it back with the same
            // keys.
            TreeViewState.GetState(ProjectViewerControlStateKey).Save(m_projectViewerControl.TreeBuilder.TreeView);
            TreeViewState.GetState(LibraryViewerControlStateKey).Save(m_libraryViewerControl.TreeBuilder.TreeView);
        }

        // Constants.
        private const string ProjectViewerControlStateKey = "Ralvatix.ObjectModel.Binding.Design.AttributeBinderEditorControl.ProjectViewerControl";
        private const string LibraryViewerControlStateKey = "Ralvatix.ObjectModel.Binding.Design.AttributeBinderEditorControl.LibraryViewerControl";

		/// <summary>
		/// Returns the configuration element holding the control's layout.
		/// </summary>
		/// <returns>The configuration element with the splitter distances.</returns>
		public ConfigurationElementWithCachedProperties GetConfigurationElement()
		{
			// Reads the splitter of whichever browser is current, so Context must have been set
			// before this is called.
			return new ObjectBindingControlConfigurationElement
			{
				ControlId = Id,
				MainSplitterDistance = m_leftSplitter.SplitPosition,
				SecondarySplitterDistance = m_currentProjectViewer.GetSplitterDistance()
			};
		}

		/// <summary>
		/// Applies the layout stored in a binding control configuration element.
		/// </summary>
		/// <param name="element">The configuration element.</param>
		public void LoadConfigurationElement(ConfigurationElementWithCachedProperties element)
		{
			// Elements of any other type, and null, are ignored.
			if (element != null && element is ObjectBindingControlConfigurationElement)
			{
				ObjectBindingControlConfigurationElement configurationElement = (ObjectBindingControlConfigurationElement)element;
				m_leftSplitter.SplitPosition = configurationElement.MainSplitterDistance;
				m_currentProjectViewer.SetSplitterDistance(configurationElement.SecondarySplitterDistance);
			}
		}

		#endregion

		#region Protected Overrided Methods

		/// <summary>
		/// Raise the <see cref="HintPathChanged"/> event.
		/// </summary>
		protected virtual void OnHintPathChanged()
		{
			if (HintPathChanged != null)
				HintPathChanged(this, new PropertyChangedEventArgs("HintPath"));
		}

		/// <summary>
		/// Restores the trees' state and refreshes the editor from the binder.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnLoad(EventArgs e)
		{
            // The flag must be set before the tree states are restored, because restoring can
            // raise SelectedItemChanged.
            m_isLoad = true;
            TreeViewState.GetState(ProjectViewerControlStateKey).Update(m_projectViewerControl.TreeBuilder.TreeView);
            TreeViewState.GetState(LibraryViewerControlStateKey).Update(m_libraryViewerControl.TreeBuilder.TreeView);

            #region Обновление состояния графического редактора

            // Applies the current binder after the trees are restored, so the binder's node wins
            // over the restored selection.
            OnBinderChanged();

            #endregion
            m_isLoad = false;
            // Base OnLoad runs last, so Load handlers see the restored state.
            base.OnLoad(e);
        }

		/// <summary>
		/// Releases the resources used by the control.
		/// </summary>
		/// <param name="disposing">true to release managed resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && m_isInitialized)
			{
				// The child controls exist only when Initialize has run.
				m_conditionSelectorControl.SelectedElementsChanged -= OnSelectedPropertiesChanged;
				m_conditionSelectorControl.Dispose();
				m_projectViewerControl.Dispose();
				m_libraryViewerControl.Dispose();
			}

			base.Dispose(disposing);
		}
		#endregion

		#region Private Methods

		#region UI interaction logic

		/// <summary>
		/// Picks what to build from the selector: a combined condition with an owner gives a
		/// combined wrapper; a tag with a non-empty condition gives an alarm condition wrapper;
		/// anything else clears the grid and the hint path.
		/// </summary>
		private void OnSelectedPropertiesChanged(object sender, EventArgs e)
		{
			string property = m_conditionSelectorControl.GetSelectedProperty();
			string condition = m_conditionSelectorControl.GetSelectedCondition();

			if (condition == Resources.Strings.CombinedCondition && m_conditionSelectorControl.CombinedConditionOwner != null)
			{
				CreateCombinedConditionWrapper(m_conditionSelectorControl.CombinedConditionOwner, property);
			}
			else if (m_conditionSelectorControl.TagDescriptor != null && !String.IsNullOrEmpty(condition))
			{
				CreateConditionWrapper(m_conditionSelectorControl.TagDescriptor, condition, property);
			}
			else
			{
				m_binderBuilderGrid.SelectedObject = null;
				HintPath = String.Empty;
			}
		}

		/// <summary>
		/// Handles selection in either tree; the hint path is cleared first and rebuilt by whatever
		/// follows.
		/// </summary>
		private void OnCurrentProjectViewerControlSelectedItemChanged(object sender, EventArgs e)
		{
            HintPath = string.Empty;
		    // A tag descriptor node is selected with no condition, so the user picks one in the
		    // selector.
		    TagDescriptor conditionTag = GetConditionTag(m_currentProjectViewer.SelectedNode);
			if (conditionTag != null)
			{
                SelectTagDescriptor(conditionTag, null, null);
			    return;
			}
			
			// Any other node is treated as a possible combined condition owner, unwrapping a
			// tagged object node to its stored object.
			object combinedConditionOwner = GetCombinedConditionOwner(m_currentProjectViewer.SelectedNode);
            // During load, the selector is updated only when the node is the binder's own combined
            // owner, so restored tree selections do not replace the binder's selection.
            if (m_isLoad)
            {
                if (m_currentProjectViewer.SelectedNode == GetCombinedConditionOwnerFromBinder(m_binder))
                {
                    m_conditionSelectorControl.SelectCombinedProperty(combinedConditionOwner, null);
                }
            }
            else
            {
                m_conditionSelectorControl.SelectCombinedProperty(combinedConditionOwner, null);
            }
		}

        #region Обновление состояния графического редактора.

        /// <summary>
        /// An alarm condition binder is checked first; only when it yields no tag is the binder
        /// treated as a combined condition binder.
        /// </summary>
        protected virtual void OnBinderChanged()
        {
            if (m_binder == null)
            {
                HintPath = string.Empty;
                return;
            }

            TagDescriptor conditionTag = GetConditionTagFromBinder(m_binder);
            object owner = null;
            if (conditionTag == null)
                owner = GetCombinedConditionOwnerFromBinder(m_binder);

            if (conditionTag != null)
            {
                // Selecting the node can raise the tree handler, which is then overridden by
                // SelectTagDescriptor with the binder's condition and property; both are null when
                // the binder is not of the matching kind.
                m_currentProjectViewer.SelectedNode = conditionTag;

                string condition = GetConditionFromBinder(m_binder);
                string conditionProperty = GetConditionPropertyFromBinder(m_binder);

                SelectTagDescriptor(conditionTag, condition, conditionProperty);
            }
            else if (owner != null)
            {
                m_currentProjectViewer.SelectedNode = owner;
                // The node is unwrapped to its stored object, because the selector and the locator
                // factories work on the stored object.
                owner = GetCombinedConditionOwner(owner);

                string combinedConditionProperty = GetCombinedConditionPropertyFromBinder(m_binder);
                m_conditionSelectorControl.SelectCombinedProperty(owner, combinedConditionProperty);
                // Rebuilds the wrapper and locator for the restored combined selection.
                OnSelectedPropertiesChanged(this, new EventArgs());
            }
            // Set last, so the binder's own hint path replaces any hint path set by the selection
            // steps above.
            HintPath = m_binder.Locator.GetHintPath(m_context);
        }

        #endregion

        /// <summary>
        /// A null context, or one with no strategy that converts it to an object tree node, leaves
        /// the editor unchanged.
        /// </summary>
        protected virtual void OnContextChanged(object context)
        {
            if (context == null)
                return;

            object contextObject;
            if (context is ObjectTreeNode)
            {
                contextObject = context;
            }
            else
            {
                var provider = Locator.GetFindValidContextStrategy(context.GetType(), typeof(ObjectTreeNode));
                if (provider == null)
                    return;

                contextObject = provider.GetObject(context);
            }
            
            // A primary tree node selects the project browser and a library node selects the
            // library browser; any other node keeps the browser already current.
            if (contextObject is TaggedObjectPrimaryTreeNode)
            {
                m_currentProjectViewer = m_projectViewerControl;
                m_projectViewerControl.Visible = true;
                m_libraryViewerControl.Visible = false;
            }
            else if (contextObject is TaggedObjectLibraryTreeNode)
            {
                m_currentProjectViewer = m_libraryViewerControl;
                m_projectViewerControl.Visible = false;
                m_libraryViewerControl.Visible = true;
            }
            m_currentProjectViewer.SelectedNode = contextObject;
        }

		/// <summary>
		/// Succeeds only for a tagged object whose owner is an object tree node; the locator then
		/// points at that owner node, using the owner's preferred path type for the context.
		/// </summary>
		private bool TryCreateTaggedObjectLocator(object selectedObject, out Locator locator)
		{
			locator = null;

			TaggedObject taggedObject = selectedObject as TaggedObject;
			if (taggedObject != null)
			{
				ObjectTreeNode ownerNode = taggedObject.Owner as ObjectTreeNode;
				if (ownerNode == null)
					return false;

				PathType pathType = ObjectTreeNodeLocator.GetPreferredPathType(ownerNode, Context);
				locator = ObjectTreeNodeLocator.Create(ownerNode, Context, pathType);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Succeeds for any presentation, locating it with its preferred path type for the context.
		/// </summary>
		private bool TryCreatePresentationLocator(object selectedObject, out Locator locator)
		{
			locator = null;

			IPresentation presentation = selectedObject as IPresentation;
			if (presentation != null)
			{
				PathType pathType = PresentationLocator.GetPreferredPathType(presentation, Context);
				locator = PresentationLocator.Create(presentation, Context, pathType);
				return true;
			}
			return false;
		}

		/// <summary>
		/// A null tag clears the selector, the grid and the hint path.
		/// </summary>
		private void SelectTagDescriptor(TagDescriptor tag, string condition, string properties)
		{
			if (tag == null)
			{
				HintPath = String.Empty;
				m_conditionSelectorControl.SelectTagDescriptor(null);
				m_binderBuilderGrid.SelectedObject = null;
			}
			else
			{
                string hintPath;
			    if (!string.IsNullOrEmpty(condition))
			    {
                     // Example: project item "P", owner node full name "Area.Pump", tag "Alarm",
                     // condition "High" give "P.Area.Pump[Alarm.High]"; the tag's owner's owner
                     // must be an object tree node, or the cast throws.
                     hintPath = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}[{3}.{4}]",
                        tag.ProjectItem.Name, '.', ((ObjectTreeNode)tag.Owner.Owner).FullName, tag.Name, condition);
			    }
                else
                {
                    // With no condition there is nothing to bind, so the grid is cleared and the
                    // hint becomes, for example, "P.Area.Pump[Alarm]".
                    m_binderBuilderGrid.SelectedObject = null;
                     hintPath = String.Format(CultureInfo.InvariantCulture, "{0}{1}{2}[{3}]",
                        tag.ProjectItem.Name, '.', ((ObjectTreeNode)tag.Owner.Owner).FullName, tag.Name);
                }

                HintPath = hintPath;
                m_conditionSelectorControl.SelectProperty(tag, condition, properties);
				// Re-running the selection handler builds the wrapper, which can replace this hint
				// path with the locator's.
				OnSelectedPropertiesChanged(this, new EventArgs());
			}
		}

		private void CreateCombinedConditionWrapper(object owner, string property)
		{
			Locator ownerLocator;
			// The tagged object form is tried first and the presentation form second; if neither
			// applies, the selection is cleared.
			if (!TryCreateTaggedObjectLocator(owner, out ownerLocator) && !TryCreatePresentationLocator(owner, out ownerLocator))
			{
				HintPath = String.Empty;
				m_binderBuilderGrid.SelectedObject = null;
				m_currentLocator = null;
				return;
			}

			// A null result means no combined condition locator could be made for the owner's
			// type, so the selection is cleared.
			CombinedConditionLocator locator = CombinedConditionLocator.Create(owner.GetType(), ownerLocator, ownerLocator.PathType);
			
			if (locator == null)
			{
				HintPath = String.Empty;
				m_binderBuilderGrid.SelectedObject = null;
				m_currentLocator = null;
				return;
			}


		    Locator locatorForBinder;
		    ObjectBinderBuilderCustomTypeDescriptorWrapper wrapper;

		    // With a property, the binder targets that property of the combined condition; without
		    // one, it targets the combined condition itself.
		    if (!String.IsNullOrEmpty(property))
		    {
                locatorForBinder = CombinedConditionPropertyLocator.Load(locator, property);

                CombinedConditionPropertyBinder binder = new CombinedConditionPropertyBinder(locatorForBinder, new ExchangeStrategy(), property);
                wrapper = CombinedConditionPropertyBinderBuilderCustomTypeDescriptorWrapper.Create(binder, property, m_context, m_isReadOnly);
            }
            else
            {
                locatorForBinder = locator;

                CombinedConditionBinder binder = new CombinedConditionBinder(locatorForBinder, new ExchangeStrategy());
                wrapper = CombinedConditionBinderBuilderCustomTypeDescriptorWrapper.Create(binder, m_context, m_isReadOnly);
            }

            // An unsupported path type leaves the error text as the hint path rather than an empty
            // string, so BinderIcon still shows an icon.
            if (!wrapper.IsPathTypeSupported(locatorForBinder.PathType))
            {
                HintPath = Resources.Strings.InvalidPathType;
                m_binderBuilderGrid.SelectedObject = null;
                m_currentLocator = null;
                return;
            }

            // The grid and the locator are set together, so CreateBinder sees a matching wrapper
            // and locator.
            HintPath = locatorForBinder.GetHintPath(Context);
            m_binderBuilderGrid.SelectedObject = wrapper;
            m_currentLocator = locatorForBinder;
        }

		private void CreateConditionWrapper(TagDescriptor tag, string condition, string property)
		{
			// Same flow as the combined case, but the path type comes from the tag's preference
			// and is also the one checked below.
			PathType pathType = TagDescriptorLocator.GetPreferredPathType(tag, m_context);

            Locator locatorForBinder;
            ObjectBinderBuilderCustomTypeDescriptorWrapper wrapper;
		    
            if (!string.IsNullOrEmpty(property))
		    {
                locatorForBinder = AlarmConditionPropertyLocator.Load(tag, condition, property, m_context, pathType);
                AlarmConditionPropertyBinder binder = new AlarmConditionPropertyBinder(locatorForBinder, new ExchangeStrategy(), property);
                // The wrapper reads the tag from the selector, not from the tag argument.
                wrapper = AlarmConditionPropertyBinderBuilderCustomTypeDescriptorWrapper.Create(binder, m_conditionSelectorControl.TagDescriptor, condition, property, m_context, m_isReadOnly);
            }
            else
            {
                locatorForBinder = AlarmConditionLocator.Load(tag, condition, m_context, pathType);
                AlarmConditionBinder binder = new AlarmConditionBinder(locatorForBinder, new ExchangeStrategy());
                wrapper = AlarmConditionBinderBuilderCustomTypeDescriptorWrapper.Create(binder, m_conditionSelectorControl.TagDescriptor, condition, m_context, m_isReadOnly);
            }

            if (!wrapper.IsPathTypeSupported(pathType))
            {
                HintPath = Resources.Strings.InvalidPathType;
                m_binderBuilderGrid.SelectedObject = null;
                m_currentLocator = null;
                return;
            }

            HintPath = locatorForBinder.GetHintPath(Context);
            m_binderBuilderGrid.SelectedObject = wrapper;
            m_currentLocator = locatorForBinder;
        }

		#endregion

		#region Helper

		/// <summary>
		/// Tagged object tree nodes are unwrapped to their stored object; any other value,
		/// including null, is returned as is.
		/// </summary>
		private static object GetCombinedConditionOwner(object selectedObject)
		{
			ITaggedObjectTreeNode taggedObjectNode = selectedObject as ITaggedObjectTreeNode;
			if (taggedObjectNode != null && taggedObjectNode.StoredObject != null)
				return taggedObjectNode.StoredObject;

			return selectedObject;
		}

		/// <summary>
		/// Returns null unless the binder's locator is an alarm condition locator.
		/// </summary>
		private static string GetConditionFromBinder(ObjectBinder binder)
		{
			AlarmConditionLocator alarmConditionLocator = binder.Locator as AlarmConditionLocator;
			if (alarmConditionLocator == null)
				return null;

			return alarmConditionLocator.AlarmConditionName;
		}

		/// <summary>
		/// Returns null unless the binder is an alarm condition property binder.
		/// </summary>
		private static string GetConditionPropertyFromBinder(ObjectBinder binder)
		{
			AlarmConditionPropertyBinder alarmConditionPropertyBinder = binder as AlarmConditionPropertyBinder;
			if (alarmConditionPropertyBinder == null)
				return null;

			return alarmConditionPropertyBinder.m_property;
		}

		/// <summary>
		/// Applies only to an alarm condition binder, whose locator must then be an alarm condition
		/// locator or the cast throws; the result is null when the located object is not a tag
		/// descriptor.
		/// </summary>
		private TagDescriptor GetConditionTagFromBinder(ObjectBinder binder)
		{
			AlarmConditionBinder alarmConditionBinder = binder as AlarmConditionBinder;
			if (alarmConditionBinder == null)
				return null;

			AlarmConditionLocator locator = (AlarmConditionLocator)binder.Locator;
			return locator.Find(Context) as TagDescriptor;
		}

		private static TagDescriptor GetConditionTag(object selectedObject)
		{
			return selectedObject as TagDescriptor;
		}

		/// <summary>
		/// Returns null unless the binder is a combined condition property binder.
		/// </summary>
		private static string GetCombinedConditionPropertyFromBinder(ObjectBinder binder)
		{
			CombinedConditionPropertyBinder combinedConditionPropertyBinder = binder as CombinedConditionPropertyBinder;
			if (combinedConditionPropertyBinder == null)
				return null;

			return combinedConditionPropertyBinder.m_property;
		}

		/// <summary>
		/// Accepts either combined binder kind and resolves its owner locator in the context; any
		/// other binder, or a locator of another type, gives null.
		/// </summary>
		private object GetCombinedConditionOwnerFromBinder(ObjectBinder binder)
		{
			CombinedConditionBinder combinedConditionBinder = binder as CombinedConditionBinder;
			if (combinedConditionBinder != null)
			{
				CombinedConditionLocator combinedConditionLocator = binder.Locator as CombinedConditionLocator;
				if (combinedConditionLocator != null)
					return combinedConditionLocator.OwnerLocator.Find(Context);
			}

			CombinedConditionPropertyBinder combinedConditionPropertyBinder = binder as CombinedConditionPropertyBinder;
			if (combinedConditionPropertyBinder != null)
			{
				CombinedConditionPropertyLocator combinedConditionPropertyLocator = binder.Locator as CombinedConditionPropertyLocator;
				if (combinedConditionPropertyLocator != null)
					return combinedConditionPropertyLocator.CombinedConditionLocator.OwnerLocator.Find(Context);
			}

			return null;
		}

		/// <summary>
		/// Disables the properties list in the condition selector.
		/// </summary>
		public void DisableConditionPropertiesSelectorControl()
		{
			m_conditionSelectorControl.DisablePropertiesListControl();
		}
		#endregion
		#endregion

		#region Events
		/// <summary>
		/// Occurs when the <see cref="HintPath"/> property has changed.
		/// </summary>
		public event PropertyChangedEventHandler HintPathChanged;
		#endregion

        #region Component Designer.

        /// <summary>
        /// Builds the layout from resources; both browsers send SelectedItemChanged to the same
        /// handler, and which one is visible is set later by OnContextChanged.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmConditionBinderEditorControl));
            this.m_leftPanel = new System.Windows.Forms.Panel();
            this.m_libraryViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.m_projectViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.m_treeLabel = new System.Windows.Forms.Label();
            this.m_rightPanel = new System.Windows.Forms.Panel();
            this.m_bottomRightPanel = new System.Windows.Forms.Panel();
            this.m_binderBuilderGrid = new System.Windows.Forms.PropertyGrid();
            this.m_rightSplitter = new System.Windows.Forms.Splitter();
            this.m_topRightPanel = new System.Windows.Forms.Panel();
            this.m_conditionSelectorControl = new Ralvatix.ObjectModel.Binding.Design.AlarmConditionPropertiesSelectorControl();
            this.m_conditionsLabel = new System.Windows.Forms.Label();
            this.m_leftSplitter = new System.Windows.Forms.Splitter();
            this.m_leftPanel.SuspendLayout();
            this.m_rightPanel.SuspendLayout();
            this.m_bottomRightPanel.SuspendLayout();
            this.m_topRightPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_leftPanel
            // 
            this.m_leftPanel.AccessibleDescription = null;
            this.m_leftPanel.AccessibleName = null;
            resources.ApplyResources(this.m_leftPanel, "m_leftPanel");
            this.m_leftPanel.BackgroundImage = null;
            this.m_leftPanel.Controls.Add(this.m_libraryViewerControl);
            this.m_leftPanel.Controls.Add(this.m_projectViewerControl);
            this.m_leftPanel.Controls.Add(this.m_treeLabel);
            this.m_leftPanel.Font = null;
            this.m_leftPanel.Name = "m_leftPanel";
            // 
            // m_libraryViewerControl
            // 
            this.m_libraryViewerControl.AccessibleDescription = null;
            this.m_libraryViewerControl.AccessibleName = null;
            resources.ApplyResources(this.m_libraryViewerControl, "m_libraryViewerControl");
            this.m_libraryViewerControl.BackgroundImage = null;
            this.m_libraryViewerControl.Font = null;
            this.m_libraryViewerControl.HideList = false;
            this.m_libraryViewerControl.MultiSelect = true;
            this.m_libraryViewerControl.Name = "m_libraryViewerControl";
            this.m_libraryViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_libraryViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Library;
            this.m_libraryViewerControl.SelectedNode = null;
            this.m_libraryViewerControl.SelectedItemChanged += new System.EventHandler(this.OnCurrentProjectViewerControlSelectedItemChanged);
            // 
            // m_projectViewerControl
            // 
            this.m_projectViewerControl.AccessibleDescription = null;
            this.m_projectViewerControl.AccessibleName = null;
            resources.ApplyResources(this.m_projectViewerControl, "m_projectViewerControl");
            this.m_projectViewerControl.BackgroundImage = null;
            this.m_projectViewerControl.Font = null;
            this.m_projectViewerControl.HideList = false;
            this.m_projectViewerControl.MultiSelect = true;
            this.m_projectViewerControl.Name = "m_projectViewerControl";
            this.m_projectViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_projectViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Normal;
            this.m_projectViewerControl.SelectedNode = null;
            this.m_projectViewerControl.SelectedItemChanged += new System.EventHandler(this.OnCurrentProjectViewerControlSelectedItemChanged);
            // 
            // m_treeLabel
            // 
            this.m_treeLabel.AccessibleDescription = null;
            this.m_treeLabel.AccessibleName = null;
            resources.ApplyResources(this.m_treeLabel, "m_treeLabel");
            this.m_treeLabel.Font = null;
            this.m_treeLabel.Name = "m_treeLabel";
            // 
            // m_rightPanel
            // 
            this.m_rightPanel.AccessibleDescription = null;
            this.m_rightPanel.AccessibleName = null;
            resources.ApplyResources(this.m_rightPanel, "m_rightPanel");
            this.m_rightPanel.BackgroundImage = null;
            this.m_rightPanel.Controls.Add(this.m_bottomRightPanel);
            this.m_rightPanel.Font = null;
            this.m_rightPanel.Name = "m_rightPanel";
            // 
            // m_bottomRightPanel
            // 
            this.m_bottomRightPanel.AccessibleDescription = null;
            this.m_bottomRightPanel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomRightPanel, "m_bottomRightPanel");
            this.m_bottomRightPanel.BackgroundImage = null;
            this.m_bottomRightPanel.Controls.Add(this.m_binderBuilderGrid);
            this.m_bottomRightPanel.Controls.Add(this.m_rightSplitter);
            this.m_bottomRightPanel.Controls.Add(this.m_topRightPanel);
            this.m_bottomRightPanel.Font = null;
            this.m_bottomRightPanel.Name = "m_bottomRightPanel";
            // 
            // m_binderBuilderGrid
            // 
            this.m_binderBuilderGrid.AccessibleDescription = null;
            this.m_binderBuilderGrid.AccessibleName = null;
            resources.ApplyResources(this.m_binderBuilderGrid, "m_binderBuilderGrid");
            this.m_binderBuilderGrid.BackgroundImage = null;
            this.m_binderBuilderGrid.Font = null;
            this.m_binderBuilderGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.m_binderBuilderGrid.Name = "m_binderBuilderGrid";
            // 
            // m_rightSplitter
            // 
            this.m_rightSplitter.AccessibleDescription = null;
            this.m_rightSplitter.AccessibleName = null;
            resources.ApplyResources(this.m_rightSplitter, "m_rightSplitter");
            this.m_rightSplitter.BackgroundImage = null;
            this.m_rightSplitter.Font = null;
            this.m_rightSplitter.Name = "m_rightSplitter";
            this.m_rightSplitter.TabStop = false;
            // 
            // m_topRightPanel
            // 
            this.m_topRightPanel.AccessibleDescription = null;
            this.m_topRightPanel.AccessibleName = null;
            resources.ApplyResources(this.m_topRightPanel, "m_topRightPanel");
            this.m_topRightPanel.BackgroundImage = null;
            this.m_topRightPanel.Controls.Add(this.m_conditionSelectorControl);
            this.m_topRightPanel.Controls.Add(this.m_conditionsLabel);
            this.m_topRightPanel.Font = null;
            this.m_topRightPanel.Name = "m_topRightPanel";
            // 
            // m_conditionSelectorControl
            // 
            this.m_conditionSelectorControl.AccessibleDescription = null;
            this.m_conditionSelectorControl.AccessibleName = null;
            resources.ApplyResources(this.m_conditionSelectorControl, "m_conditionSelectorControl");
            this.m_conditionSelectorControl.BackgroundImage = null;
            this.m_conditionSelectorControl.Font = null;
            this.m_conditionSelectorControl.IsSingleSelection = true;
            this.m_conditionSelectorControl.Name = "m_conditionSelectorControl";
            // 
            // m_conditionsLabel
            // 
            this.m_conditionsLabel.AccessibleDescription = null;
            this.m_conditionsLabel.AccessibleName = null;
            resources.ApplyResources(this.m_conditionsLabel, "m_conditionsLabel");
            this.m_conditionsLabel.Font = null;
            this.m_conditionsLabel.Name = "m_conditionsLabel";
            // 
            // m_leftSplitter
            // 
            this.m_leftSplitter.AccessibleDescription = null;
            this.m_leftSplitter.AccessibleName = null;
            resources.ApplyResources(this.m_leftSplitter, "m_leftSplitter");
            this.m_leftSplitter.BackgroundImage = null;
            this.m_leftSplitter.Font = null;
            this.m_leftSplitter.Name = "m_leftSplitter";
            this.m_leftSplitter.TabStop = false;
            // 
            // AlarmConditionBinderEditorControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.m_leftSplitter);
            this.Controls.Add(this.m_rightPanel);
            this.Controls.Add(this.m_leftPanel);
            this.Font = null;
            this.Name = "AlarmConditionBinderEditorControl";
            this.m_leftPanel.ResumeLayout(false);
            this.m_rightPanel.ResumeLayout(false);
            this.m_bottomRightPanel.ResumeLayout(false);
            this.m_topRightPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
