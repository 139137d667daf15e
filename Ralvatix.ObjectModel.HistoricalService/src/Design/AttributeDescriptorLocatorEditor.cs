/*
 * A WinForms user control that binds a trend pen either to a tag attribute or to an existing pen
 * (history source), picked from a project tree or a library tree. SetCurrentViewer uses Context to
 * decide which tree is shown. On Load, Initialiaze restores the saved tree state, preselects the
 * existing binding and only then attaches the selection handlers. A tree selection runs
 * ValidateData, which either fills the attribute list for a tag or turns a chosen history source
 * into an attribute locator. An attribute selection then builds a locator through
 * CreateLocatorForSelectedAttribute, using the path type held by the wrapper in the property grid.
 * The result is stored in AttributeBinding and reported through IsBinding and
 * BindingHintPathDescription, whose setter raises HintPathDescriptionChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Security.Permissions;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.Binding.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.TrendBinding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;

namespace Ralvatix.ObjectModel.HistoricalService.Design
{
    /// <summary>
    /// Редактор для выбора атрибута.
    /// </summary>
    internal class AttributeDescriptorLocatorEditor : UserControl, ITrendSourceBindingEditor
    {
        #region Поля
        /// <summary>
        /// TreeViewState keys, one per tree, so the project tree and the library tree keep separate
        /// expansion states; SaveState and LoadConfigurationElement pick the key by comparing
        /// m_currentProjectViewer with m_librariesViewerControl.
        /// </summary>
        private const string ProjectViewerControlStateKey =
			"Ralvatix.ObjectModel.HistoricalService.Design.AttributeDescriptorLocatorEditorForm.ProjectViewerControl";
		private const string LibraryViewerControlStateKey =
			"Ralvatix.ObjectModel.HistoricalService.Design.AttributeDescriptorLocatorEditorForm.LibraryViewerControl";

        /// <summary>
        /// The tree active for the current Context, assigned by SetCurrentViewer to one of the two
        /// browser controls; it stays null when Context adjusts to neither a primary nor a library
        /// tree node, which is why Dispose checks it.
        /// </summary>
        private ProjectBrowserControl m_currentProjectViewer;
        private string m_bindingDescription;

        private IContainer components;
        private SplitContainer m_splitContainer;
        private Label m_selectTagLabel;
        private ProjectBrowserControl m_librariesViewerControl;
        private ProjectBrowserControl m_projectViewerControl;
        private Label m_selectAttributeLabel;
        private PropertyGrid m_locatorProperties;
        private AttributeSelectorControl m_attributeSelectorControl;
        private Panel panel1;
        private Button m_btnSelectHistorySettings;
        private TextBox m_tbHistorySettingsGroup;
        private Label label1;

        #endregion

        #region PathTypeCustomTypeDescriptorWrapper
        /// <summary>
        /// Object shown in m_locatorProperties that exposes a single PathType property, and that
        /// returns itself from GetService as IPathTypeService, answering support queries for its
        /// own tag and context through TagDescriptorLocator.
        /// </summary>
        private sealed class PathTypeCustomTypeDescriptorWrapper : CustomTypeDescriptorWrapper, IServiceProvider, IPathTypeService
        {
        	private readonly Ralvatix.ObjectModel.TagManaging.TagDescriptor m_tag;
        	private readonly object m_context;

        	/// <summary>
        	/// The base is read-only only when the context implements IReadOnlyState and reports
        	/// IsReadOnly. PathType is taken from the given locator, or, when the locator is null
        	/// as for a fresh attribute selection, from the preferred path type for the tag and
        	/// context.
        	/// </summary>
        	[ReflectionPermission(SecurityAction.LinkDemand, MemberAccess = true)]
        	public PathTypeCustomTypeDescriptorWrapper(Locator locator, Ralvatix.ObjectModel.TagManaging.TagDescriptor tag, object context)
        		: base(null, context is IReadOnlyState ? ((IReadOnlyState)context).IsReadOnly : false, new MutablePropertiesStrategy())
            {
                PathType = locator != null ? locator.PathType : TagDescriptorLocator.GetPreferredPathType(tag, context);
            	m_tag = tag;
            	m_context = context;

                // The descriptor is built from this wrapper's own PathType property and wrapped
                // with this instance as owner, so the grid edits this object, and the IsReadOnly
                // flag set by the base constructor carries over to it.
                var mutablePropertiesStrategy = PropertiesStrategy as MutablePropertiesStrategy;
                var realProperty = TypeDescriptor.CreateProperty(GetType(), "PathType", typeof (PathType));
                mutablePropertiesStrategy.Properties.Add(
                    new PropertyDescriptorWrapper(realProperty, this, IsReadOnly));
            }

			[LDisplayName("PathType")]
			[LCategory("DataExchange_category")]
			[LDescription("PathType_description")]
            public PathType PathType { get; private set; }

        	/// <summary>
        	/// Descriptors added by the constructor report their stored owner; any other descriptor
        	/// falls back to the wrapper itself.
        	/// </summary>
        	public override object GetPropertyOwner(PropertyDescriptor pd)
			{
				var wrapper =  pd as PropertyDescriptorWrapper;
				if(wrapper == null) { return this; }
				return wrapper.Owner;
			}

			/// <summary>
			/// Only IPathTypeService is served; every other service type gets null.
			/// </summary>
			public object GetService(Type serviceType)
			{
				if (serviceType == typeof (IPathTypeService))
				{
					return this;
				}
				return null;
			}

			public bool IsPathTypeSupported(PathType pathType)
			{
				return TagDescriptorLocator.IsPathTypeSupported(m_tag, m_context, pathType);
			}
        } 
        #endregion

        #region Конструктор, деструктор
        /// <summary>
        /// Конструктор.
        /// </summary>
        public AttributeDescriptorLocatorEditor()
        {
            // InitializeComponent sets MultiSelect to true on both trees, and these lines override
            // it so each tree allows one selected node. AttributeBinding starts as an empty
            // binding so getters and Initialiaze have an object even if Binding is never assigned.
            InitializeComponent();

            m_projectViewerControl.MultiSelect = false;
            m_librariesViewerControl.MultiSelect = false;

            AttributeBinding = new BindingToAttribute();
        }

        #region Dispose
        /// <summary>
        /// Осбодить ресурсы.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The expansion state of both trees is saved under its own key before the trees are
            // disposed, because it is read from their TreeBuilder.TreeView.
            if (disposing)
            {
				TreeViewState.GetState(ProjectViewerControlStateKey).Save(m_projectViewerControl.TreeBuilder.TreeView);
				TreeViewState.GetState(LibraryViewerControlStateKey).Save(m_librariesViewerControl.TreeBuilder.TreeView);
				if (m_currentProjectViewer != null)
				{
					m_currentProjectViewer.Validated -= OnProjectViewerValidated;
				}
            	
            	m_projectViewerControl.Dispose();
            	m_librariesViewerControl.Dispose();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        #endregion

        #region InitializeComponent
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(AttributeDescriptorLocatorEditor));
            this.m_splitContainer = new SplitContainer();
            this.m_projectViewerControl = new ProjectBrowserControl();
            this.m_librariesViewerControl = new ProjectBrowserControl();
            this.m_selectTagLabel = new Label();
            this.m_locatorProperties = new PropertyGrid();
            this.panel1 = new Panel();
            this.m_btnSelectHistorySettings = new Button();
            this.m_tbHistorySettingsGroup = new TextBox();
            this.label1 = new Label();
            this.m_attributeSelectorControl = new AttributeSelectorControl();
            this.m_selectAttributeLabel = new Label();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.AccessibleDescription = null;
            this.m_splitContainer.AccessibleName = null;
            resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
            this.m_splitContainer.BackgroundImage = null;
            this.m_splitContainer.Font = null;
            this.m_splitContainer.Name = "m_splitContainer";
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.AccessibleDescription = null;
            this.m_splitContainer.Panel1.AccessibleName = null;
            resources.ApplyResources(this.m_splitContainer.Panel1, "m_splitContainer.Panel1");
            this.m_splitContainer.Panel1.BackgroundImage = null;
            this.m_splitContainer.Panel1.Controls.Add(this.m_projectViewerControl);
            this.m_splitContainer.Panel1.Controls.Add(this.m_librariesViewerControl);
            this.m_splitContainer.Panel1.Controls.Add(this.m_selectTagLabel);
            this.m_splitContainer.Panel1.Font = null;
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.AccessibleDescription = null;
            this.m_splitContainer.Panel2.AccessibleName = null;
            resources.ApplyResources(this.m_splitContainer.Panel2, "m_splitContainer.Panel2");
            this.m_splitContainer.Panel2.BackgroundImage = null;
            this.m_splitContainer.Panel2.Controls.Add(this.m_locatorProperties);
            this.m_splitContainer.Panel2.Controls.Add(this.panel1);
            this.m_splitContainer.Panel2.Controls.Add(this.m_attributeSelectorControl);
            this.m_splitContainer.Panel2.Controls.Add(this.m_selectAttributeLabel);
            this.m_splitContainer.Panel2.Font = null;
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
            this.m_projectViewerControl.ProjectBrowserType = ProjectBrowserType.Viewer;
            this.m_projectViewerControl.ProjectItemType = ProjectItemType.Normal;
            this.m_projectViewerControl.SelectedNode = null;
            // 
            // m_librariesViewerControl
            // 
            this.m_librariesViewerControl.AccessibleDescription = null;
            this.m_librariesViewerControl.AccessibleName = null;
            resources.ApplyResources(this.m_librariesViewerControl, "m_librariesViewerControl");
            this.m_librariesViewerControl.BackgroundImage = null;
            this.m_librariesViewerControl.Font = null;
            this.m_librariesViewerControl.HideList = false;
            this.m_librariesViewerControl.MultiSelect = true;
            this.m_librariesViewerControl.Name = "m_librariesViewerControl";
            this.m_librariesViewerControl.ProjectBrowserType = ProjectBrowserType.Viewer;
            this.m_librariesViewerControl.ProjectItemType = ProjectItemType.Library;
            this.m_librariesViewerControl.SelectedNode = null;
            // 
            // m_selectTagLabel
            // 
            this.m_selectTagLabel.AccessibleDescription = null;
            this.m_selectTagLabel.AccessibleName = null;
            resources.ApplyResources(this.m_selectTagLabel, "m_selectTagLabel");
            this.m_selectTagLabel.Font = null;
            this.m_selectTagLabel.Name = "m_selectTagLabel";
            // 
            // m_locatorProperties
            // 
            this.m_locatorProperties.AccessibleDescription = null;
            this.m_locatorProperties.AccessibleName = null;
            resources.ApplyResources(this.m_locatorProperties, "m_locatorProperties");
            this.m_locatorProperties.BackgroundImage = null;
            this.m_locatorProperties.Font = null;
            this.m_locatorProperties.Name = "m_locatorProperties";
            // 
            // panel1
            // 
            this.panel1.AccessibleDescription = null;
            this.panel1.AccessibleName = null;
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BackgroundImage = null;
            this.panel1.Controls.Add(this.m_btnSelectHistorySettings);
            this.panel1.Controls.Add(this.m_tbHistorySettingsGroup);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Font = null;
            this.panel1.Name = "panel1";
            // 
            // m_btnSelectHistorySettings
            // 
            this.m_btnSelectHistorySettings.AccessibleDescription = null;
            this.m_btnSelectHistorySettings.AccessibleName = null;
            resources.ApplyResources(this.m_btnSelectHistorySettings, "m_btnSelectHistorySettings");
            this.m_btnSelectHistorySettings.BackgroundImage = null;
            this.m_btnSelectHistorySettings.Font = null;
            this.m_btnSelectHistorySettings.Name = "m_btnSelectHistorySettings";
            this.m_btnSelectHistorySettings.UseVisualStyleBackColor = true;
            this.m_btnSelectHistorySettings.Click += new EventHandler(this.m_btnSelectHistorySettings_Click);
            // 
            // m_tbHistorySettingsGroup
            // 
            this.m_tbHistorySettingsGroup.AccessibleDescription = null;
            this.m_tbHistorySettingsGroup.AccessibleName = null;
            resources.ApplyResources(this.m_tbHistorySettingsGroup, "m_tbHistorySettingsGroup");
            this.m_tbHistorySettingsGroup.BackgroundImage = null;
            this.m_tbHistorySettingsGroup.Font = null;
            this.m_tbHistorySettingsGroup.Name = "m_tbHistorySettingsGroup";
            this.m_tbHistorySettingsGroup.ReadOnly = true;
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // m_attributeSelectorControl
            // 
            this.m_attributeSelectorControl.AccessibleDescription = null;
            this.m_attributeSelectorControl.AccessibleName = null;
            resources.ApplyResources(this.m_attributeSelectorControl, "m_attributeSelectorControl");
            this.m_attributeSelectorControl.BackgroundImage = null;
            this.m_attributeSelectorControl.Font = null;
            this.m_attributeSelectorControl.IsSingleSelection = true;
            this.m_attributeSelectorControl.Name = "m_attributeSelectorControl";
            // 
            // m_selectAttributeLabel
            // 
            this.m_selectAttributeLabel.AccessibleDescription = null;
            this.m_selectAttributeLabel.AccessibleName = null;
            resources.ApplyResources(this.m_selectAttributeLabel, "m_selectAttributeLabel");
            this.m_selectAttributeLabel.Font = null;
            this.m_selectAttributeLabel.Name = "m_selectAttributeLabel";
            // 
            // AttributeDescriptorLocatorEditor
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.m_splitContainer);
            this.Font = null;
            this.Name = "AttributeDescriptorLocatorEditor";
            this.Load += new EventHandler(this.OnLoad);
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        #region Implementation ITrendSourceBindingEditor
        /// <summary>
        /// Fixed identifier, also written as ControlId by GetConfigurationElement.
        /// </summary>
        public Guid Id { get { return new Guid("F61FFE91-2A1B-489B-9F08-B1C1C8AE6FD6"); } }
        public string Title { get { return Strings.BindingToAttributeTitle; } }

        /// <summary>
        /// Связывание пера с атрибутом.
        /// </summary>
        public ITrendSourceBinding Binding
        {
            get { return AttributeBinding; }
			set
			{
				// Values that are not a BindingToAttribute, null included, are ignored and the
				// current binding is kept.
				var bind = value as BindingToAttribute;
				if (bind != null)
				{
					AttributeBinding = bind;
				}
			}
        }

        /// <summary>
        /// Контекст.
        /// </summary>
        public object Context { get; set; }

        /// <summary>
        /// Текст с информацией о важных элементах связывания.
        /// </summary>
        public string BindingHintPathDescription
        {
            get { return m_bindingDescription; }
            private set
            {
                m_bindingDescription = value;
                OnHintPathChanged();
            }
        }

        /// <summary>
        /// Идентификатор HelpTopic.
        /// </summary>
        public string HelpTopicId { get; private set; }

        /// <summary>
        /// Признак того, что связывание существует.
        /// </summary>
        public bool IsBinding { get; private set; }

        /// <summary>
        /// Признак того, что контекст может быть использован для настройки связывания.
        /// </summary>
        public bool IsValidContext
        {
            get
            {
            	// Context is adjusted to an ObjectTreeNode. A primary tree node counts as valid
            	// only when Context itself supplies an IHistoricalManager; any other non-null
            	// node, such as a library node, is valid as it is.
            	var locator = (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), Context);
				if (locator is TaggedObjectPrimaryTreeNode)
				{
					return GetHistoricalManager() != null;
				}
                return locator != null;
            }
        }

        public event EventHandler HintPathDescriptionChanged;
        #endregion

        #region Свойства
		private BindingToAttribute AttributeBinding { get; set; }
        #endregion

        #region Обработчики событий

        /// <summary>
        /// Runs at Load rather than in the constructor, so it sees the Binding and Context assigned
        /// after construction.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            Initialiaze();
        }

        /// <summary>
        /// After each tree selection the right-hand side is rebuilt by ValidateData, and then the
        /// active tree's expansion state is saved.
        /// </summary>
        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            ValidateData();
            SaveState();
        }

        private void OnProjectViewerValidated(object sender, EventArgs e)
        {
            ValidateData();
        }

        /// <summary>
        /// The wrapper must be placed in m_locatorProperties before
        /// CreateLocatorForSelectedAttribute runs, because that method casts SelectedObject to the
        /// wrapper and reads its PathType. The attribute list is filled only when ValidateData sees
        /// a tag selected, so the node is cast to TagDescriptor here.
        /// </summary>
        private void OnSelectedAttributesChanged(object sender, EventArgs e)
        {
            if (m_currentProjectViewer.SelectedNode != null)
            {
                m_locatorProperties.SelectedObject =
                    new PathTypeCustomTypeDescriptorWrapper(null, (TagManaging.TagDescriptor) m_currentProjectViewer.SelectedNode, Context);
                var locator = CreateLocatorForSelectedAttribute();
                if (locator != null)
                {
                    AttributeBinding.AttributeLocator = locator;
                    IsBinding = true;
                    BindingHintPathDescription = string.Format(CultureInfo.InvariantCulture, Strings.AttributeFoundInPath, locator.GetHintPath(Context));
                    return;
                }
                var selectedAttributes = m_attributeSelectorControl.GetSelectedAttributes();
                if (selectedAttributes != null && selectedAttributes.Length > 0)
                {
                    // The hint already holds the reason the locator could not be created.
                    IsBinding = false;
                    return;
                }
            }

            // Reached when no tree node is selected, or when a node is selected but no attribute
            // is.
            IsBinding = false;
            BindingHintPathDescription = Strings.AttributeNotSelected;
        }

		/// <summary>
		/// The name starts empty and is applied to both the text box and the binding only when
		/// SelectHistorySettingsGroup returns true; otherwise both keep their previous values.
		/// </summary>
		private void m_btnSelectHistorySettings_Click(object sender, EventArgs e)
		{
			var name = string.Empty;
			if(PenBindingWizardHelper.SelectHistorySettingsGroup(Context, AttributeBinding, ref name))
			{
				m_tbHistorySettingsGroup.Text = name;
				AttributeBinding.HistorySettingsGroupName = name;
			}
		}
        #endregion

        #region Реализация ITrendSourceBindingEditor
        /// <summary>
        /// Saves only the active tree's state, under the key matching that tree; it is called after
        /// every tree selection change.
        /// </summary>
        public void SaveState()
        {
            TreeViewState.GetState(m_currentProjectViewer == m_librariesViewerControl ? LibraryViewerControlStateKey : ProjectViewerControlStateKey).Save(m_currentProjectViewer.TreeBuilder.TreeView);
        }

        public ConfigurationElementWithCachedProperties GetConfigurationElement()
        {
            // Stores this control's main splitter and the active browser's inner splitter together
            // with Id, which identifies the control the element belongs to.
            return new ObjectBindingControlConfigurationElement
                       {
                           ControlId = Id,
                           MainSplitterDistance = m_splitContainer.SplitterDistance,
                           SecondarySplitterDistance = m_currentProjectViewer.GetSplitterDistance()
                       };
        }

        public void LoadConfigurationElement(ConfigurationElementWithCachedProperties element)
        {
            // Elements of any other type are ignored. Otherwise the main splitter is restored, the
            // saved state of the active tree is reapplied, and then its inner splitter is set.
            if (element == null || !(element is ObjectBindingControlConfigurationElement))
            {
                return;
            }

            var controlElement = (ObjectBindingControlConfigurationElement) element;
            m_splitContainer.SplitterDistance = controlElement.MainSplitterDistance;
            TreeViewState.GetState(m_currentProjectViewer == m_librariesViewerControl ? LibraryViewerControlStateKey : ProjectViewerControlStateKey).Update(m_currentProjectViewer.TreeBuilder.TreeView);
            m_currentProjectViewer.SetSplitterDistance(controlElement.SecondarySplitterDistance);
        }
        #endregion

        #region Методы
        private void OnHintPathChanged()
        {
            // The handler is copied to a local variable so the null check and the call use the
            // same delegate.
            var handler = HintPathDescriptionChanged;
            if (handler != null) { handler(this, EventArgs.Empty); }
        }

        private void Initialiaze()
        {
            // The project tree lists both tags and history sources, while the library tree lists
            // only tags, so pens can be picked only in a project context.
            m_projectViewerControl.SetShowTypes(new[] {typeof (TagManaging.TagDescriptor), typeof (HistorySource)});
            m_librariesViewerControl.SetShowTypes(new[] {typeof (TagManaging.TagDescriptor)});
			
			TreeViewState.GetState(ProjectViewerControlStateKey).Update(
				m_projectViewerControl.TreeBuilder.TreeView);
			TreeViewState.GetState(LibraryViewerControlStateKey).Update(
				m_librariesViewerControl.TreeBuilder.TreeView);

			// An existing binding puts the control in edit mode and anything else in create mode;
			// the mode sets both the title and the help topic.
			if(AttributeBinding.IsBinding)
			{
				Text = Strings.EditPen;
				HelpTopicId = "336TrendPenLink";
			}
			else
			{
				Text = Strings.CreatePen;
				HelpTopicId = "334TrendAddPens";
			}

            // The viewer must be chosen before the binding is preselected, because TrySelectPen
            // and SelectNodeForAttribute set SelectedNode on m_currentProjectViewer.
            SetCurrentViewer();
            
            if (AttributeBinding.IsBinding)
            {
                // The existing binding is first tried as a pen; if that fails, its tag and
                // attribute are selected instead.
                if (!TrySelectPen())
                {
                    SelectNodeForAttribute(AttributeBinding.AttributeLocator);
                }
                m_tbHistorySettingsGroup.Text = AttributeBinding.HistorySettingsGroupName;
            }
            else
            {
                IsBinding = false;
                BindingHintPathDescription = Strings.SelectTagOrPen;
            }

            // Handlers are attached only after the preselection above, so that preselection runs
            // without them.
            m_currentProjectViewer.SelectedItemChanged += OnSelectedItemChanged;
			m_currentProjectViewer.Validated += OnProjectViewerValidated;
        	m_attributeSelectorControl.SelectedAttributesChanged += OnSelectedAttributesChanged;
        }

        /// <summary>
        /// Resolves the bound tag against Context, builds an absolute-path copy of the binding that
        /// keeps its settings group, and finds the project item from that copy's ProjectItemId. It
        /// succeeds only in a primary-tree context when TrendBindingHelper.IsPen confirms a pen. In
        /// that case it returns true even if the history source lookup yields null, since
        /// SelectNodeForPen then reports the pen as not found.
        /// </summary>
        private bool TrySelectPen()
        {
            var tagDescriptor = GetTagDescriptorFromContext();
        	var attrLocator = GetAbsoluteAttributeLocator(tagDescriptor, AttributeBinding.HistorySettingsGroupName);
        	var projectItem = GetProjectItemFromAttributeBinding(attrLocator);

            if (tagDescriptor == null || projectItem == null)
            {
                return false;
            }

            if ((ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), Context) is TaggedObjectPrimaryTreeNode &&
				TrendBindingHelper.IsPen(attrLocator, GetHistoricalManager(projectItem), tagDescriptor))
            {
                m_selectAttributeLabel.Text = string.Empty;
                SelectNodeForPen(attrLocator.AttributeLocator
					.GetHistorySource(
					GetHistoricalManager(projectItem), 
					tagDescriptor, 
					attrLocator.HistorySettingsGroupName));

                return true;
            }

            return false;
        }

		/// <summary>
		/// A null tag gives a null binding, so the project item lookup also gives null and
		/// TrySelectPen returns false.
		/// </summary>
		private BindingToAttribute GetAbsoluteAttributeLocator(Ralvatix.ObjectModel.TagManaging.TagDescriptor tagDescriptor, string settingsGroupName)
		{
			if(tagDescriptor == null) { return null; }
			return new BindingToAttribute(ConvertToAbsoluteLocator(tagDescriptor))
					{
						HistorySettingsGroupName = settingsGroupName
					};
		}

		private static IProjectItem GetProjectItemFromAttributeBinding(BindingToAttribute attrBind)
		{
			if(attrBind == null) { return null; }
			return Project.Instance.ProjectItems[attrBind.AttributeLocator.ObjectLocator.ProjectItemId];
		}

        /// <summary>
        /// Reloads the stored attribute by name against the given tag with PathType.Absolute,
        /// whatever path type the stored locator used.
        /// </summary>
        private AttributeDescriptorLocator ConvertToAbsoluteLocator(TagManaging.TagDescriptor tagDescriptor)
        {
            return AttributeDescriptorLocator.Load(tagDescriptor, AttributeBinding.AttributeLocator.AttributeDescriptorName,
                Context, PathType.Absolute);
        }

        private TagManaging.TagDescriptor GetTagDescriptorFromContext()
        {
            return AttributeBinding.AttributeLocator.Find(Context) as TagManaging.TagDescriptor;
        }

        /// <summary>
        /// Both overloads return null when their source is not an IServiceProvider; this one asks a
        /// project item, and the next asks Context.
        /// </summary>
        private static IHistoricalManager GetHistoricalManager(Ralvatix.ObjectModel.ProjectManaging.IProjectItem context)
        {
			var serviceProvider = context as IServiceProvider;
			if (serviceProvider == null) return null;
            return (IHistoricalManager)serviceProvider.GetService(typeof(IHistoricalManager));
        }

        private IHistoricalManager GetHistoricalManager()
        {
            var serviceProvider = Context as IServiceProvider;
			if (serviceProvider == null) return null;
            return (IHistoricalManager)serviceProvider.GetService(typeof(IHistoricalManager));
        }

        /// <summary>
        /// The property grid is cleared and the settings button enabled on every call. The outcome
        /// then depends on the node: a tag fills the attribute list, a history source becomes the
        /// binding, and anything else clears the binding.
        /// </summary>
        private void ValidateData()
        {
            m_locatorProperties.SelectedObject = null;
        	
			m_btnSelectHistorySettings.Enabled = true;

            var selectedTagDescriptor = m_currentProjectViewer.SelectedNode as TagManaging.TagDescriptor;
            if (selectedTagDescriptor != null)
            {
                FillAttributesList(selectedTagDescriptor);
                m_selectAttributeLabel.Text = Strings.SelectAttribute;

                // If an attribute is already selected after the list is filled, IsBinding and the
                // hint are left unchanged here.
                if (m_attributeSelectorControl.GetSelectedAttributes().Length < 1)
                {
                    IsBinding = false;
                    BindingHintPathDescription = Strings.AttributeNotSelected;
                }

				HelpTopicId = "334TrendAddPens";
                return;
            }

            // Any selection that is not a tag empties the attribute list and its label.
            m_attributeSelectorControl.AttributeListView.Items.Clear();
			m_selectAttributeLabel.Text = string.Empty;

            var historySource = m_currentProjectViewer.SelectedNode as HistorySource;
            if (historySource != null)
            {
				//Приведение привязки между пером и тегом к виду, аналогичному привязке между атрибутом и тегом.
				AttributeBinding.AttributeLocator = GetHistorySourceAttributeLocator(historySource, Context);
            	// For a pen, the settings group comes from the pen's own SettingsGroupId, and the
            	// button is disabled so that group cannot be replaced.
            	AttributeBinding.HistorySettingsGroupName = GetHistorySettingsGroupName(historySource);
				m_tbHistorySettingsGroup.Text = AttributeBinding.HistorySettingsGroupName;
        		m_btnSelectHistorySettings.Enabled = false;

				IsBinding = true;
                // The hint reads as the PenFound text followed by " - " and the node's saved hint
                // path, tag and attribute joined by dots.
                BindingHintPathDescription = string.Format(CultureInfo.InvariantCulture, Strings.PenFound + " - {0}.{1}.{2}", historySource.Node.SavedHintPath, historySource.Tag, historySource.Attribute);
				HelpTopicId = "336TrendPenLink";
            }
            else
            {
	            IsBinding = false;
				BindingHintPathDescription = Strings.SelectTagOrPen;
            }
        }

		/// <summary>
		/// Returns an empty name when the pen's project item is missing or has no historical
		/// manager; otherwise it looks up the group by the pen's SettingsGroupId.
		/// </summary>
		private static string GetHistorySettingsGroupName(IHistorySource source)
		{
			var historicalManager = GetHistoricalManager(source);
			if (historicalManager == null)
			{
				return string.Empty;
			}
			return historicalManager.HistorySettingsGroups[source.SettingsGroupId].Name;
		}

		private static IHistoricalManager GetHistoricalManager(IHistorySource historySource){
			var context = Project.Instance.ProjectItems[historySource.Node.ProjectItemId];
			if(context == null) { return null; }
			return (IHistoricalManager)context.GetService(typeof(IHistoricalManager));
		}

        /// <summary>
        /// Builds an AttributeInfo for each descriptor of the tag (name, user name and value type
        /// as a string) and passes the binding's current attribute as the one to select.
        /// </summary>
        private void FillAttributesList(TagManaging.TagDescriptor tag)
        {
			var existsAttributeDescriptors = new List<AttributeSelectorControl.AttributeInfo>();
			foreach(AttributeDescriptor attributeDescriptor in tag.AttributeDescriptors){
				existsAttributeDescriptors.Add(new AttributeSelectorControl.AttributeInfo(attributeDescriptor.Name, attributeDescriptor.UserName, attributeDescriptor.ValueType.ToString()));
			}
			m_attributeSelectorControl.SelectProjectItemBoundObject(tag, existsAttributeDescriptors,
				 new []{AttributeBinding.Attribute});
        }

        /// <summary>
        /// A null source, as GetHistorySource may return, marks the binding as absent with a
        /// not-found hint.
        /// </summary>
        private void SelectNodeForPen(IHistorySource source)
        {
            if (source == null)
            {
                IsBinding = false;
                BindingHintPathDescription = Strings.PenNotFoundInPath;
                return;
            }

            m_currentProjectViewer.SelectedNode = source;
            IsBinding = true;
            BindingHintPathDescription = string.Format(CultureInfo.InvariantCulture, Strings.PenFound + " - {0}.{1}.{2}",
                source.Node.SavedHintPath, source.Tag, source.Attribute);
        }

        /// <summary>
        /// Finds the tag through locator.Find(Context); a missing tag yields a hint containing the
        /// locator's path. Otherwise it selects the tag, fills the list with the locator's
        /// attribute preselected, and passes the locator to the wrapper so the grid shows the
        /// stored path type rather than the preferred one.
        /// </summary>
        private void SelectNodeForAttribute(AttributeDescriptorLocator locator)
        {
            var tag = (TagManaging.TagDescriptor)locator.Find(Context);
            if (tag == null)
            {
                IsBinding = false;
                BindingHintPathDescription = string.Format(CultureInfo.InvariantCulture,
                    Strings.AttributeNotFoundInPath, locator.GetHintPath(Context));
                return;
            }

            m_currentProjectViewer.SelectedNode = tag;
			var existsAttributeDescriptors = new List<AttributeSelectorControl.AttributeInfo>();
			foreach(AttributeDescriptor attributeDescriptor in tag.AttributeDescriptors){
				existsAttributeDescriptors.Add(new AttributeSelectorControl.AttributeInfo(attributeDescriptor.Name, attributeDescriptor.UserName, attributeDescriptor.ValueType.ToString()));
			}
			m_attributeSelectorControl.SelectProjectItemBoundObject(tag, existsAttributeDescriptors, 
				new [] { locator.AttributeDescriptorName });
            
			m_locatorProperties.SelectedObject = new PathTypeCustomTypeDescriptorWrapper(locator, tag, Context);

            IsBinding = true;
            BindingHintPathDescription = string.Format(CultureInfo.InvariantCulture,
                Strings.AttributeFoundInPath, locator.GetHintPath(Context));
        }

        /// <summary>
        /// When the adjusted node is neither a primary nor a library node, m_currentProjectViewer
        /// and both visibilities stay as they are.
        /// </summary>
        private void SetCurrentViewer()
        {
            var locator = (ObjectTreeNode)Locator.AdjustContext(typeof(ObjectTreeNode), Context);
            if (locator is TaggedObjectPrimaryTreeNode)
            {
                m_currentProjectViewer = m_projectViewerControl;
                m_projectViewerControl.Visible = true;
                m_librariesViewerControl.Visible = false;
                return;
            }

			if (locator is TaggedObjectLibraryTreeNode)
            {
                m_currentProjectViewer = m_librariesViewerControl;
                m_projectViewerControl.Visible = false;
                m_librariesViewerControl.Visible = true;
            }
        }

        /// <summary>
        /// Returns null without touching the hint when nothing is selected, and otherwise uses only
        /// the first selected attribute. The preferred path type for the bound object is checked
        /// against the wrapper and sets an InvalidPathType hint when unsupported. The locator
        /// itself is built with the wrapper's PathType, which the user chooses in the grid. Any
        /// exception from Load becomes the hint text, and null is returned.
        /// </summary>
        private AttributeDescriptorLocator CreateLocatorForSelectedAttribute()
        {
            var selectedAttributes = m_attributeSelectorControl.GetSelectedAttributes();
            if (selectedAttributes == null || selectedAttributes.Length == 0)
            {
                return null;
            }

            var selectedTagDescriptor = m_currentProjectViewer.SelectedNode as TagManaging.TagDescriptor;
            if (selectedTagDescriptor != null)
            {
            	var preferredPathType = TagDescriptorLocator.GetPreferredPathType(m_attributeSelectorControl.ProjectItemBoundObject, Context);
				var locatorPropertiesWrapper = (PathTypeCustomTypeDescriptorWrapper) m_locatorProperties.SelectedObject;
				if(!locatorPropertiesWrapper.IsPathTypeSupported(preferredPathType))
				{
					BindingHintPathDescription = Strings.InvalidPathType;
					return null;
				}

            	try
            	{
            		return AttributeDescriptorLocator.Load(selectedTagDescriptor, selectedAttributes[0],
            		                                       Context, locatorPropertiesWrapper.PathType);
            	}
            	catch (Exception ex)
            	{
            		BindingHintPathDescription = ex.Message;
            	}
            }

            return null;
        }

		/// <summary>
		/// Converts a pen into an attribute locator. It finds the pen's primary tree node, peeks
		/// its object, takes the tag named by pen.Tag, and loads pen.Attribute with the preferred
		/// path type. A null at any step returns null.
		/// </summary>
		private static AttributeDescriptorLocator GetHistorySourceAttributeLocator(IHistorySource pen, object context)
		{
			if(pen == null) { return null; }
			var tagContext = (TaggedObjectPrimaryTreeNode)pen.Node.Find(pen);
			if(tagContext == null) { return null; }

			var tObj = tagContext.PeekObject();
			if(tObj == null) { return null; }

			var tag = tObj.TagDescriptors[pen.Tag];
			if(tag == null) { return null; }

			var preferredPathType = TagDescriptorLocator.GetPreferredPathType(tag, context);
			return AttributeDescriptorLocator.Load(tag, pen.Attribute, context, preferredPathType);
		}

        #endregion
    }
}
