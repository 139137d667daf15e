/*
 * Runs a modal dialog where the user picks a target tag and chooses which attributes bind to it,
 * for one binding tag; the resulting TagBinder is exposed through the TagBinder property. OnLoad
 * reads the tag's existing binder and locates its target. It shows either the project tree or the
 * library tree, depending on the type of the tag's owner's owner, then restores the window and
 * splitter layout. Each selection in the tree goes through BindTargetTag, which rebuilds the
 * attribute grid. Grid changes, OK and Clear each replace _binder. Every close path runs through
 * CloseDialog, which saves the tree expansion state and the form layout to a per-user
 * configuration guarded by a file lock.
 */
using System;
using System.Windows.Forms;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using System.Drawing;

using System.Configuration;
using System.Globalization;
using Ralvatix.Tools.Logging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.Binding.Settings;

namespace Ralvatix.ObjectModel.Binding.Design
{
    public partial class TagBinderEditorForm : Form
    {
        /// <summary>
        /// The binder the dialog produces. It starts as the tag's current binder, is rebuilt on
        /// each grid selection change and on OK, and is set to null by Clear. On Cancel it may
        /// still hold a binder the grid handler rebuilt, so only DialogResult tells the outcome.
        /// </summary>
        private TagBinder _binder = null;
        /// <summary>
        /// The binder present when the dialog loaded. It is never reassigned afterwards and drives
        /// the initial status text and whether Clear is enabled.
        /// </summary>
        private TagBinder _oldBinder = null;
        /// <summary>
        /// Kept as icons; UpdateUI converts them to a new bitmap each time it shows one.
        /// </summary>
        private readonly Icon _okIcon = LR.GetIcon("Ok_small.ico");
        private readonly Icon _errorIcon = LR.GetIcon("exclamation_small.ico");
        private readonly TagDescriptor _bindingTag;
        /// <summary>
        /// Write it only through BindTargetTag, so the grid object is rebuilt alongside it.
        /// </summary>
        private TagDescriptor _bindTargetTag;
        /// <summary>The object given to the attribute grid: Mono's grid hands back the owner of its first property instead.</summary>
        private TagBinderBuilderCustomTypeDescriptorWrapper _gridObject;
        /// <summary>
        /// Whichever of the two tree controls ShowActualTreeView made visible. Selection handling,
        /// the status text and splitter persistence all read from this one.
        /// </summary>
        private ProjectBrowserControl _currentProjectViewer = null;
        private readonly string _savedText;
        /// <summary>
        /// Keys under which TreeViewState keeps each tree's expansion state between dialog
        /// openings.
        /// </summary>
        private const string ProjectViewerControlStateKey = "Ralvatix.ObjectModel.Binding.Design.TagBinderEditorForm.ProjectEditorControlEx";
        private const string LibraryViewerControlStateKey = "Ralvatix.ObjectModel.Binding.Design.TagBinderEditorForm.LibraryViewerControl";
        private const string HelpTopicId = "TagBinding";
        /// <summary>
        /// Name of the FileSync lock taken while the configuration is opened.
        /// </summary>
        private const string ConfigurationLockId = "{FA63EFAF-288C-43e5-BE29-C0125CAC2982}";
        private const string ConfigurationAssemblyName = "Ralvatix.ObjectModel.BindingWindows";
        /// <summary>
        /// Name of the configuration section holding this form's window bounds and control layout.
        /// </summary>
        public const string SectionName = "TagBinderEditorForm";

        public TagBinderEditorForm(TagDescriptor bindingTag)
        {
            if(bindingTag == null)
                throw new ArgumentNullException("bindingTag", Strings.ArgumentNull);
            // The owner's owner is used later as the root for every locator lookup and to pick
            // which tree to show, so the constructor rejects tags without one.
            if (bindingTag.Owner == null || bindingTag.Owner.Owner == null)
                throw new ArgumentException(Strings.TagDescriptorNoOwner, "bindingTag");
            _bindingTag = bindingTag;
            InitializeComponent();
            HelpUtilities.InitHelpProvider(ref helpProvider1, this, HelpTopicId);
            // Captures the designer title so UpdateUI can append the read-only suffix without
            // stacking it on repeated calls.
            _savedText = Text;

            // InitializeComponent sets MultiSelect to true on both trees. These lines run after
            // it, so single selection wins and SelectedNode names one item.
            m_projectViewerControl.MultiSelect = false;
            m_libraryViewerControl.MultiSelect = false;
        }

        /// <summary>
        /// A fixed value used as the key of this form's element in section.Controls, and stored as
        /// ActiveTabId.
        /// </summary>
        public System.Guid Id
        {
            get
            {
                return new Guid("{D083E965-0AB5-4811-9963-A1A42A9D441D}");
            }
        }

        public TagBinder TagBinder
        {
            get
            {
                return _binder;
            }
        }

        private TagDescriptor BindTargetTag
        {
            get { return _bindTargetTag; }
            set
            {
                _bindTargetTag = value;
                // Each assignment creates a new wrapper over the binding and target tags, so edits
                // made in the grid for a previous target are dropped. A null target empties the
                // grid.
                m_bindedAttributesGrid.SelectedObject = _gridObject = _bindTargetTag != null
                                                            ? TagBinderBuilderCustomTypeDescriptorWrapper.Create(
                                                                _bindingTag, _bindTargetTag)
                                                            : null;
            }
        }

        #region Code from Designer
        System.ComponentModel.Container components;

        private Panel m_bottomPanel;
        private Label m_selectTagLabel;
        private ProjectBrowserControl m_projectViewerControl;
        private Button m_OKButton;
        private Button m_cancelButton;
        private Button m_helpButton;
        private Label m_bottomLabel;
        private TextBox m_hintPath;
        private Button m_ClearButton;
        private Label m_propertiesLabel;
        private PictureBox m_hintPathPictureBox;
        private PropertyGrid m_bindedAttributesGrid;
        private HelpProvider helpProvider1;
        private ProjectBrowserControl m_libraryViewerControl;
        private Panel m_leftPanel;
        private Panel m_rightPanel;
        private SplitContainer splitContainer1;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // Both tree controls are disposed explicitly here, in addition to the components
                // container.
                m_projectViewerControl.Dispose();
                m_libraryViewerControl.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnLoad(object sender, EventArgs e)
        {
            m_projectViewerControl.SetShowTypes(new Type[] { typeof(TagDescriptor) });
            m_libraryViewerControl.SetShowTypes(new Type[] { typeof(TagDescriptor) });
            // Restores each tree's saved expansion state once it has been limited to showing tags.
            TreeViewState.GetState(ProjectViewerControlStateKey).Update(m_projectViewerControl.TreeBuilder.TreeView);
            TreeViewState.GetState(LibraryViewerControlStateKey).Update(m_libraryViewerControl.TreeBuilder.TreeView);

            // Both fields start from the same binder. Only _binder changes afterwards, so
            // _oldBinder still describes the binding that existed when the dialog opened.
            _binder = _bindingTag.TagBinder;
            _oldBinder = _bindingTag.TagBinder;
            BindTargetTag = FindBindTarget(_bindingTag);
            // Subscribed after BindTargetTag is first set, so filling the grid during load does
            // not rebuild _binder.
            m_bindedAttributesGrid.SelectedGridItemChanged += BindedAttributesGridOnSelectedGridItemChanged;
            // Must precede LoadState: LoadConfigurationElement and GetConfigurationElement both
            // dereference _currentProjectViewer.
            ShowActualTreeView();
            LoadState(GetConfigurationSection(LoadConfiguration(),true));
            UpdateUI(true);
        }

        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            if (_currentProjectViewer == null)
                return;
            // A selection that is not a tag, or that fails CheckBindTarget, clears the target.
            // That empties the grid and disables OK.
            TagDescriptor bindTarget = _currentProjectViewer.SelectedNode as TagDescriptor;
            BindTargetTag = CheckBindTarget(bindTarget) ? bindTarget : null;
            UpdateUI();
        }

        private void OnCancelButton(object sender, EventArgs e)
        {
            CloseDialog(DialogResult.Cancel);
        }

        private void OnClearButtonClick(object sender, EventArgs e)
        {
            // Clearing only happens after a Yes answer. It then closes with OK and a null binder,
            // so the caller sees an accepted dialog with no binding.
            if (MessageBox.Show(Strings.Delete_link_question, HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(this)) == DialogResult.Yes)
            {
                _binder = null;
                CloseDialog(DialogResult.OK);
            }
        }

        private void OnOKButton(object sender, EventArgs e)
        {
            if (BindTargetTag == null)
                return;
            // Rebuilds the binder from the current grid state. The locator points at the chosen
            // target, relative to the owner's owner, using the path type picked in the wrapper.
            TagBinderBuilderCustomTypeDescriptorWrapper tagBinderBuilderCustomTypeDescriptorWrapper = _gridObject;
            TagBinderBuilder tagBinderBuilder = (TagBinderBuilder) tagBinderBuilderCustomTypeDescriptorWrapper.Unwrap;
            tagBinderBuilder.Locator =
                (Locator)
                TagDescriptorLocator.Load(BindTargetTag, _bindingTag.Owner.Owner, tagBinderBuilderCustomTypeDescriptorWrapper.PathType);
            _binder = (TagBinder) tagBinderBuilder.Create();
            CloseDialog(DialogResult.OK);
        }

        void OnHelpButton(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }

        #endregion

        /// <summary>
        /// A null target is rejected here before TagBindHelper.CheckAction is asked whether the
        /// binding tag may bind to it.
        /// </summary>
        private bool CheckBindTarget(TagDescriptor bindTarget)
        {
            if(bindTarget == null)
                return false;
            return TagBindHelper.CheckAction(_bindingTag, bindTarget, false);
        }

        private void UpdateUI()
        {
            UpdateUI(false);
        }

        /// <summary>
        /// With isInitialCheck true (from OnLoad), the status line describes the binder the tag had
        /// on opening. With false (after a selection), it describes the currently selected tree
        /// item.
        /// </summary>
        private void UpdateUI(bool isInitialCheck)
        {
            bool IsReadOnly = false;
            bool CanDelete = true;
            Image oldImage = m_hintPathPictureBox.Image;

            // A read-only TagBinder property disables both OK and Clear and marks the title,
            // whichever branch sets the status text below.
            if (_bindingTag != null && _bindingTag.GetPropertyReadOnlyState("TagBinder"))
            {
                IsReadOnly = true;
                CanDelete = false;
                Text = _savedText + Strings.DialogIsReadOnly;
            }
            else
                Text = _savedText;

            // If it's the initial control check
            if (isInitialCheck)
            {
                // If binding to bindingTag wasn't set
                if (_oldBinder == null)
                {
                    m_hintPath.Text = Strings.No_bind_assigned;
                    CanDelete = false;
                    m_hintPathPictureBox.Image = null;
                }
                else
                {
                    // If bindTarget is null, there're two cases:
                    if (_bindTargetTag == null)
                    {
                        // 1. So bindTarget wasn't found
                        TagDescriptor existingBindTarget = (TagDescriptor) _bindingTag.TagBinder.Locator.Find(_bindingTag.Owner.Owner);
                        
                        // If bindTargetTag is not existing or is null, then binding is
                        // impossible - set warning
                        if (existingBindTarget == null)
                        {
                            m_hintPath.Text = string.Format(CultureInfo.InvariantCulture,
                                                            Strings.Tag_not_found_in_path, _oldBinder.Locator.GetHintPath(_bindingTag.Owner.Owner));
                        }
                            // 2. Or is not null, but in this case it's in another offset array somewhere else
                        else if (!CheckBindTarget(existingBindTarget))
                        {
                            m_hintPath.Text = string.Format(CultureInfo.InvariantCulture,
                                                            Strings.Invalid_bind_tag_not_in_group, _oldBinder.Locator.GetHintPath(_bindingTag.Owner.Owner));
                        }
                        m_hintPathPictureBox.Image = _errorIcon.ToBitmap();
                    }
                        // And if it's found, then everything is OK
                    else
                    {
                        m_hintPath.Text = string.Format(CultureInfo.InvariantCulture,
                                                        Strings.Bind_ok, _oldBinder.Locator.GetHintPath(_bindingTag.Owner.Owner));
                        m_hintPathPictureBox.Image = _okIcon.ToBitmap();
                    }
                }
            }
            else
            {
                // If bindTarget == null after click, bind target control is not a tag
                if (_bindTargetTag == null)
                {
                    TagDescriptor selectedTag = _currentProjectViewer.SelectedNode as TagDescriptor;
                    // After the as-cast this test is just a null check: a non-tag selection
                    // arrives here as null.
                    if (selectedTag is TagDescriptor)
                    {  
                        // If it's a tag, but has an incorrect level (offset array doesn't match)
                        if(!CheckBindTarget(selectedTag))
                            m_hintPath.Text = string.Format(CultureInfo.InvariantCulture,
                                Strings.Invalid_bind_tag_not_in_group, TagDescriptorLocator.GetHintPathFromItem(selectedTag));
                        m_hintPathPictureBox.Image = _errorIcon.ToBitmap();
                    }
                    else
                    {
                        m_hintPath.Text = Strings.Object_not_tag;
                        m_hintPathPictureBox.Image = null;

                    }
                }
                    // Everything is OK
                else
                {
                    m_hintPath.Text = string.Format(CultureInfo.InvariantCulture,
                                                     Strings.Bind_ok, TagDescriptorLocator.GetHintPathFromItem(BindTargetTag));
                    m_hintPathPictureBox.Image = _okIcon.ToBitmap();
                }
            }

            // Clear needs a binder that existed on opening; a binder built in this session does
            // not enable it.
            m_ClearButton.Enabled = CanDelete && _oldBinder != null;
            // ToBitmap makes a new bitmap on every call, so the replaced image is disposed unless
            // it is still the one shown.
            if (oldImage != null && oldImage != m_hintPathPictureBox.Image)
                oldImage.Dispose();

            // An existing binder must bind at least one attribute pair for OK to be enabled. For
            // example, a target is selected and the binder returns 0 pairs, so OK stays disabled;
            // with 2 pairs it is enabled.
            if (_binder != null)
            {
                bool AttributesBinded = false;

                StringPair[] pairs = _binder.GetAttributePairs();
                if (pairs.Length > 0)
                    AttributesBinded = true;

                m_OKButton.Enabled = !IsReadOnly && BindTargetTag != null &&
                                     AttributesBinded;
            }
            else
                m_OKButton.Enabled = !IsReadOnly && BindTargetTag != null;
        }

        /// <summary>
        /// Any change of selected grid item rebuilds _binder from the wrapper, as OnOKButton does,
        /// then recomputes only the OK button state rather than the whole UI.
        /// </summary>
        private void BindedAttributesGridOnSelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs selectedGridItemChangedEventArgs)
        {
            // The grid's SelectedObject is checked, but the wrapper is read from _gridObject, per
            // the note on that field.
            if(m_bindedAttributesGrid.SelectedObject != null)
            {
                TagBinderBuilderCustomTypeDescriptorWrapper tagBinderBuilderCustomTypeDescriptorWrapper = _gridObject;
                if (tagBinderBuilderCustomTypeDescriptorWrapper != null)
                {
                    TagBinderBuilder tagBinderBuilder = (TagBinderBuilder)tagBinderBuilderCustomTypeDescriptorWrapper.Unwrap;
                    if (tagBinderBuilder != null)
                    {
                        tagBinderBuilder.Locator =
                            (Locator)
                            TagDescriptorLocator.Load(BindTargetTag, _bindingTag.Owner.Owner, tagBinderBuilderCustomTypeDescriptorWrapper.PathType);
                        _binder = (TagBinder)tagBinderBuilder.Create();
                    }
                }
                
            }

            if (_binder != null)
            {
                bool AttributesBinded = false;

                StringPair[] pairs = _binder.GetAttributePairs();
                if (pairs.Length > 0)
                    AttributesBinded = true;

                m_OKButton.Enabled = !_bindingTag.GetPropertyReadOnlyState("TagBinder") && BindTargetTag != null &&
                                     AttributesBinded;
            }
            else
                m_OKButton.Enabled = !_bindingTag.GetPropertyReadOnlyState("TagBinder") && BindTargetTag != null;

        }

        private void ShowActualTreeView()
        {
            // The tree is chosen by the type of the owner's owner: a primary tree node shows the
            // project tree, a library tree node shows the library tree.
            if(_bindingTag.Owner.Owner is TaggedObjectPrimaryTreeNode)
            {
                _currentProjectViewer = m_projectViewerControl;
                m_projectViewerControl.Visible = true;
                m_libraryViewerControl.Visible = false;
            }
            else if(_bindingTag.Owner.Owner is TaggedObjectLibraryTreeNode)
            {
                _currentProjectViewer = m_libraryViewerControl;
                m_projectViewerControl.Visible = false;
                m_libraryViewerControl.Visible = true;
            }
            // Preselects the target found on load, which is null when none was found or it failed
            // the check.
            _currentProjectViewer.SelectedNode = BindTargetTag;
        }

        private TagDescriptor FindBindTarget(TagDescriptor bindingTag)
        {
            TagDescriptor bindTarget = null;
            if (bindingTag.TagBinder != null)
            {
                // The existing binder's locator resolves its target starting from the owner's
                // owner. A target that fails CheckBindTarget is dropped, so the dialog opens with
                // no selection.
                bindTarget = (TagDescriptor)bindingTag.TagBinder.Locator.Find(bindingTag.Owner.Owner);
            }

            if (!CheckBindTarget(bindTarget))
                bindTarget = null;

            return bindTarget;
        }

        private void CloseDialog(DialogResult result)
        {
            // Tree states and form layout are saved on every close path, including Cancel. Setting
            // DialogResult closes a modal form.
            TreeViewState.GetState(ProjectViewerControlStateKey).Save(m_projectViewerControl.TreeBuilder.TreeView);
            TreeViewState.GetState(LibraryViewerControlStateKey).Save(m_libraryViewerControl.TreeBuilder.TreeView);
            DialogResult = result;
            SaveState();
        }

        #region State Saving

        private static Guid FormId
        {
            get
            {
                return new Guid("E96FFE9E-E70A-46A9-9D36-BC9450B13DA6");
            }
        }

        public static Configuration LoadConfiguration()
        {
            // The lock is held only while the configuration is opened; it is released before the
            // caller reads or saves it.
            using (FileSync sync = new FileSync(ConfigurationLockId))
            {
                return HostConfiguration.Instance.OpenAssemblyConfiguration(ConfigurationAssemblyName, ConfigurationUserLevel.PerUserRoamingAndLocal);
            }
        }

        /// <summary>
        /// Reopens the configuration rather than reusing the one from load, then writes this form's
        /// section and saves.
        /// </summary>
        public void SaveState()
        {
           Configuration configuration = LoadConfiguration();
           ObjectBindingFormConfigurationSection section = GetConfigurationSection(configuration, true);
           SaveState(section);
           SaveConfiguration(configuration, this);
        }

        public static void SaveConfiguration(Configuration configuration, IWin32Window window)
        {
            try
            {
                // A failed save is logged against the given window instead of propagating, so
                // closing the dialog does not fail on it.
                configuration.Save();
            }
            catch (Exception e)
            {
                Log.TraceError(ObjectModelLog.Trace, e, window);
            }
        }

            /// <summary>
        /// Get default naming section name for current component
        /// </summary>
        public static string GetDefaultSectionName()
        {
            return SectionName;
        }

        /// <summary>
        /// Load configuration section from specified configuration with specified name
        /// </summary>
        /// <param name="create">if <c>true</c> create new section for the specified configuration (if no section already exists)</param>
        public static ObjectBindingFormConfigurationSection GetConfigurationSection(Configuration configuration, bool create, string sectionName)
        {
            // With create false and no stored section, this returns null. With create true, a new
            // empty section is registered under sectionName.
            ObjectBindingFormConfigurationSection configurationSection = (ObjectBindingFormConfigurationSection)configuration.GetSection(sectionName);
            if (configurationSection == null && create)
            {
                configurationSection = new ObjectBindingFormConfigurationSection();
                configuration.Sections.Add(sectionName, configurationSection);
            }
            return configurationSection;
        }

        /// <summary>
        /// Load configuration section from specified configuration with default name
        /// </summary>
        /// <param name="create">if <c>true</c> create new section for the specified configuration (if no section already exists)</param>
        public static ObjectBindingFormConfigurationSection GetConfigurationSection(Configuration configuration, bool create)
        {
            return GetConfigurationSection(configuration, create, GetDefaultSectionName());
        }

        public void SaveState(ObjectBindingFormConfigurationSection section)
        {
            SaveControlsState(section);
            // The current bounds are stored as they are at close time; LoadState reapplies them
            // only when the size is not empty.
            section.WindowLocation = Location;
            section.WindowSize = Size;
            section.WindowState = WindowState;
            section.ActiveTabId = Id;
            section.FormId = FormId;
        }

        public void LoadState(ObjectBindingFormConfigurationSection section)
        {
            if (section != null)
            {
                // A section just created holds no bounds: its empty size (which Mono turns into a
                // window 65531 px high) leaves the designed bounds.
                if (!section.WindowSize.IsEmpty)
                {
                    Location = section.WindowLocation;
                    Size = section.WindowSize;
                }
                // WindowState is applied even when bounds are skipped, and it comes from the same
                // section.
                WindowState = section.WindowState;
                LoadControlsState(section);
            }
        }

        private void LoadControlsState(ObjectBindingFormConfigurationSection section)
        {
            // When no element exists for this form yet, the current splitter distances are stored
            // instead of anything being loaded. A fresh section keeps the designed layout and
            // gains an element.
            ObjectBindingControlConfigurationElement element = section.Controls[Id.ToString()];
            if (element != null)
            {
                LoadConfigurationElement(element);
                return;
            }
            element = (ObjectBindingControlConfigurationElement)GetConfigurationElement();
            if (element != null)
                section.Controls.Add(element);
        }

        private void SaveControlsState(ObjectBindingFormConfigurationSection section)
        {
            ObjectBindingControlConfigurationElement element = section.Controls[Id.ToString()];
            if (element == null)
            {
                element = (ObjectBindingControlConfigurationElement)GetConfigurationElement();
                if (element != null)
                    section.Controls.Add(element);
            }
            else
            {
                // Only the two splitter distances are copied, so the stored element keeps its
                // existing ControlId.
                ObjectBindingControlConfigurationElement newElement =
                    (ObjectBindingControlConfigurationElement)GetConfigurationElement();
                element.MainSplitterDistance = newElement.MainSplitterDistance;
                element.SecondarySplitterDistance =
                    newElement.SecondarySplitterDistance;
            }
        }

        /// <summary>
        /// Returns a new element snapshot of the main splitter and the visible tree's own splitter,
        /// keyed by Id.
        /// </summary>
        public ConfigurationElementWithCachedProperties GetConfigurationElement()
        {
            ObjectBindingControlConfigurationElement section = new ObjectBindingControlConfigurationElement()
            {
                ControlId = Id,
                MainSplitterDistance = splitContainer1.SplitterDistance,
                SecondarySplitterDistance = _currentProjectViewer.GetSplitterDistance()
            };
            return section;
        }

        public void LoadConfigurationElement(ConfigurationElementWithCachedProperties element)
        {
            // Elements of any other type are ignored, leaving the current layout.
            if (element != null && element is ObjectBindingControlConfigurationElement)
            {
                ObjectBindingControlConfigurationElement section = (ObjectBindingControlConfigurationElement)element;
                splitContainer1.SplitterDistance = section.MainSplitterDistance;
                _currentProjectViewer.SetSplitterDistance(section.SecondarySplitterDistance);
            }
        }

        #endregion

        #region Constructor and InitializeComponent

        /// <summary>
        /// Designer-built layout. Both tree controls share the OnSelectedItemChanged handler; the
        /// hidden tree's selection changes also reach it, but that handler reads only the visible
        /// tree.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagBinderEditorForm));
            this.m_bottomPanel = new System.Windows.Forms.Panel();
            this.m_hintPathPictureBox = new System.Windows.Forms.PictureBox();
            this.m_hintPath = new System.Windows.Forms.TextBox();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.m_ClearButton = new System.Windows.Forms.Button();
            this.m_leftPanel = new System.Windows.Forms.Panel();
            this.m_selectTagLabel = new System.Windows.Forms.Label();
            this.m_rightPanel = new System.Windows.Forms.Panel();
            this.m_bindedAttributesGrid = new System.Windows.Forms.PropertyGrid();
            this.m_propertiesLabel = new System.Windows.Forms.Label();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_projectViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.m_libraryViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.m_bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_hintPathPictureBox)).BeginInit();
            this.m_leftPanel.SuspendLayout();
            this.m_rightPanel.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_bottomPanel
            // 
            resources.ApplyResources(this.m_bottomPanel, "m_bottomPanel");
            this.m_bottomPanel.BackColor = System.Drawing.Color.Transparent;
            this.m_bottomPanel.Controls.Add(this.m_hintPathPictureBox);
            this.m_bottomPanel.Controls.Add(this.m_hintPath);
            this.m_bottomPanel.Controls.Add(this.m_bottomLabel);
            this.m_bottomPanel.Controls.Add(this.m_helpButton);
            this.m_bottomPanel.Controls.Add(this.m_cancelButton);
            this.m_bottomPanel.Controls.Add(this.m_OKButton);
            this.m_bottomPanel.Controls.Add(this.m_ClearButton);
            this.helpProvider1.SetHelpNavigator(this.m_bottomPanel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomPanel.HelpNavigator"))));
            this.m_bottomPanel.Name = "m_bottomPanel";
            this.helpProvider1.SetShowHelp(this.m_bottomPanel, ((bool)(resources.GetObject("m_bottomPanel.ShowHelp"))));
            // 
            // m_hintPathPictureBox
            // 
            resources.ApplyResources(this.m_hintPathPictureBox, "m_hintPathPictureBox");
            this.helpProvider1.SetHelpNavigator(this.m_hintPathPictureBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_hintPathPictureBox.HelpNavigator"))));
            this.m_hintPathPictureBox.Name = "m_hintPathPictureBox";
            this.helpProvider1.SetShowHelp(this.m_hintPathPictureBox, ((bool)(resources.GetObject("m_hintPathPictureBox.ShowHelp"))));
            this.m_hintPathPictureBox.TabStop = false;
            // 
            // m_hintPath
            // 
            resources.ApplyResources(this.m_hintPath, "m_hintPath");
            this.m_hintPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.helpProvider1.SetHelpNavigator(this.m_hintPath, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_hintPath.HelpNavigator"))));
            this.m_hintPath.Name = "m_hintPath";
            this.m_hintPath.ReadOnly = true;
            this.helpProvider1.SetShowHelp(this.m_hintPath, ((bool)(resources.GetObject("m_hintPath.ShowHelp"))));
            // 
            // m_bottomLabel
            // 
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.helpProvider1.SetHelpNavigator(this.m_bottomLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomLabel.HelpNavigator"))));
            this.m_bottomLabel.Name = "m_bottomLabel";
            this.helpProvider1.SetShowHelp(this.m_bottomLabel, ((bool)(resources.GetObject("m_bottomLabel.ShowHelp"))));
            // 
            // m_helpButton
            // 
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.helpProvider1.SetHelpNavigator(this.m_helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
            this.m_helpButton.Name = "m_helpButton";
            this.helpProvider1.SetShowHelp(this.m_helpButton, ((bool)(resources.GetObject("m_helpButton.ShowHelp"))));
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
            // 
            // m_cancelButton
            // 
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.helpProvider1.SetHelpNavigator(this.m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
            this.m_cancelButton.Name = "m_cancelButton";
            this.helpProvider1.SetShowHelp(this.m_cancelButton, ((bool)(resources.GetObject("m_cancelButton.ShowHelp"))));
            this.m_cancelButton.Click += new System.EventHandler(this.OnCancelButton);
            // 
            // m_OKButton
            // 
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.helpProvider1.SetHelpNavigator(this.m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
            this.m_OKButton.Name = "m_OKButton";
            this.helpProvider1.SetShowHelp(this.m_OKButton, ((bool)(resources.GetObject("m_OKButton.ShowHelp"))));
            this.m_OKButton.Click += new System.EventHandler(this.OnOKButton);
            // 
            // m_ClearButton
            // 
            resources.ApplyResources(this.m_ClearButton, "m_ClearButton");
            this.helpProvider1.SetHelpNavigator(this.m_ClearButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_ClearButton.HelpNavigator"))));
            this.m_ClearButton.Name = "m_ClearButton";
            this.helpProvider1.SetShowHelp(this.m_ClearButton, ((bool)(resources.GetObject("m_ClearButton.ShowHelp"))));
            this.m_ClearButton.Click += new System.EventHandler(this.OnClearButtonClick);
            // 
            // m_leftPanel
            // 
            resources.ApplyResources(this.m_leftPanel, "m_leftPanel");
            this.m_leftPanel.Controls.Add(this.m_projectViewerControl);
            this.m_leftPanel.Controls.Add(this.m_libraryViewerControl);
            this.m_leftPanel.Controls.Add(this.m_selectTagLabel);
            this.helpProvider1.SetHelpNavigator(this.m_leftPanel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_leftPanel.HelpNavigator"))));
            this.m_leftPanel.Name = "m_leftPanel";
            this.helpProvider1.SetShowHelp(this.m_leftPanel, ((bool)(resources.GetObject("m_leftPanel.ShowHelp"))));
            // 
            // m_selectTagLabel
            // 
            resources.ApplyResources(this.m_selectTagLabel, "m_selectTagLabel");
            this.helpProvider1.SetHelpNavigator(this.m_selectTagLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_selectTagLabel.HelpNavigator"))));
            this.m_selectTagLabel.Name = "m_selectTagLabel";
            this.helpProvider1.SetShowHelp(this.m_selectTagLabel, ((bool)(resources.GetObject("m_selectTagLabel.ShowHelp"))));
            // 
            // m_rightPanel
            // 
            resources.ApplyResources(this.m_rightPanel, "m_rightPanel");
            this.m_rightPanel.Controls.Add(this.m_bindedAttributesGrid);
            this.m_rightPanel.Controls.Add(this.m_propertiesLabel);
            this.helpProvider1.SetHelpNavigator(this.m_rightPanel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_rightPanel.HelpNavigator"))));
            this.m_rightPanel.Name = "m_rightPanel";
            this.helpProvider1.SetShowHelp(this.m_rightPanel, ((bool)(resources.GetObject("m_rightPanel.ShowHelp"))));
            // 
            // m_bindedAttributesGrid
            // 
            resources.ApplyResources(this.m_bindedAttributesGrid, "m_bindedAttributesGrid");
            this.helpProvider1.SetHelpNavigator(this.m_bindedAttributesGrid, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bindedAttributesGrid.HelpNavigator"))));
            this.m_bindedAttributesGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.m_bindedAttributesGrid.Name = "m_bindedAttributesGrid";
            this.helpProvider1.SetShowHelp(this.m_bindedAttributesGrid, ((bool)(resources.GetObject("m_bindedAttributesGrid.ShowHelp"))));
            this.m_bindedAttributesGrid.ToolbarVisible = false;
            // 
            // m_propertiesLabel
            // 
            resources.ApplyResources(this.m_propertiesLabel, "m_propertiesLabel");
            this.helpProvider1.SetHelpNavigator(this.m_propertiesLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_propertiesLabel.HelpNavigator"))));
            this.m_propertiesLabel.Name = "m_propertiesLabel";
            this.helpProvider1.SetShowHelp(this.m_propertiesLabel, ((bool)(resources.GetObject("m_propertiesLabel.ShowHelp"))));
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = null;
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.helpProvider1.SetHelpNavigator(this.splitContainer1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("splitContainer1.HelpNavigator"))));
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this.m_leftPanel);
            this.helpProvider1.SetHelpNavigator(this.splitContainer1.Panel1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("splitContainer1.Panel1.HelpNavigator"))));
            this.helpProvider1.SetShowHelp(this.splitContainer1.Panel1, ((bool)(resources.GetObject("splitContainer1.Panel1.ShowHelp"))));
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this.m_rightPanel);
            this.helpProvider1.SetHelpNavigator(this.splitContainer1.Panel2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("splitContainer1.Panel2.HelpNavigator"))));
            this.helpProvider1.SetShowHelp(this.splitContainer1.Panel2, ((bool)(resources.GetObject("splitContainer1.Panel2.ShowHelp"))));
            this.helpProvider1.SetShowHelp(this.splitContainer1, ((bool)(resources.GetObject("splitContainer1.ShowHelp"))));
            // 
            // m_projectViewerControl
            // 
            resources.ApplyResources(this.m_projectViewerControl, "m_projectViewerControl");
            this.m_projectViewerControl.FirstChildObjectNoSelected = false;
            this.helpProvider1.SetHelpNavigator(this.m_projectViewerControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_projectViewerControl.HelpNavigator"))));
            this.m_projectViewerControl.HideList = false;
            this.m_projectViewerControl.MultiSelect = true;
            this.m_projectViewerControl.Name = "m_projectViewerControl";
            this.m_projectViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_projectViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Normal;
            this.m_projectViewerControl.SelectedNode = null;
            this.helpProvider1.SetShowHelp(this.m_projectViewerControl, ((bool)(resources.GetObject("m_projectViewerControl.ShowHelp"))));
            this.m_projectViewerControl.SelectedItemChanged += new System.EventHandler(this.OnSelectedItemChanged);
            // 
            // m_libraryViewerControl
            // 
            resources.ApplyResources(this.m_libraryViewerControl, "m_libraryViewerControl");
            this.m_libraryViewerControl.FirstChildObjectNoSelected = false;
            this.helpProvider1.SetHelpNavigator(this.m_libraryViewerControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_libraryViewerControl.HelpNavigator"))));
            this.m_libraryViewerControl.HideList = false;
            this.m_libraryViewerControl.MultiSelect = true;
            this.m_libraryViewerControl.Name = "m_libraryViewerControl";
            this.m_libraryViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_libraryViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Library;
            this.m_libraryViewerControl.SelectedNode = null;
            this.helpProvider1.SetShowHelp(this.m_libraryViewerControl, ((bool)(resources.GetObject("m_libraryViewerControl.ShowHelp"))));
            this.m_libraryViewerControl.SelectedItemChanged += new System.EventHandler(this.OnSelectedItemChanged);
            // 
            // TagBinderEditorForm
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.m_OKButton;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.m_bottomPanel);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.MinimizeBox = false;
            this.Name = "TagBinderEditorForm";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.OnLoad);
            this.m_bottomPanel.ResumeLayout(false);
            this.m_bottomPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_hintPathPictureBox)).EndInit();
            this.m_leftPanel.ResumeLayout(false);
            this.m_rightPanel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
