/*
 * A modal dialog that edits an AttributeDescriptorLocator binding. The user picks a tag descriptor
 * in a project or library tree, then one of its attributes, and sets a path type in a property
 * grid. The constructor keeps the incoming locator only if it still resolves. OnLoad limits both
 * trees to tag descriptors, restores their expansion state, lets Initialiaze pick the viewer and
 * preselect the old tag and attribute, and then runs the initial UpdateUI. Later selection events
 * clear m_locator or rebuild it through CreateLocator, and UpdateUI turns m_locator and
 * m_oldLocator into the hint text, the icon and the OK and Clear states.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.AttributeManaging;
using Screen = System.Windows.Forms.Screen;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.Tools.PropertyGridCustomize;

namespace Ralvatix.ObjectModel.Binding.Design
{
    /// <summary>
    /// m_locator being non-null is the single condition for a usable binding: UpdateUI enables OK
    /// only then, and CreateLocator resets it to null before every rebuild.
    /// </summary>
    public class AttributeDescriptorLocatorEditorForm : Form
    {
        /// <summary>
        /// Each tree stores its expansion state in TreeViewState under its own key, so the project
        /// and library trees never overwrite each other's state.
        /// </summary>
        const string ProjectViewerControlStateKey = "Ralvatix.ObjectModel.Binding.Design.AttributeDescriptorLocatorEditorForm.ProjectViewerControl";
        const string LibraryViewerControlStateKey = "Ralvatix.ObjectModel.Binding.Design.AttributeDescriptorLocatorEditorForm.LibraryViewerControl";

		#region Construction

        /// <summary>
        /// Either argument may be null. A null context can be filled in later from the selected
        /// tag's owner chain in OnSelectedAttributesChanged.
        /// </summary>
        public AttributeDescriptorLocatorEditorForm( AttributeDescriptorLocator locator, object context )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            m_oldLocator = locator;
            m_context = context;

            // Keep the incoming locator only if it still resolves to a tag that has the named
            // attribute. Otherwise m_locator stays null, so the first UpdateUI shows "attribute
            // not found" and OK starts disabled.
            if( null != m_oldLocator )
            {
                // This direct cast expects Find to return a TagDescriptor or null. Initialiaze
                // uses an "as" cast on the same result.
                TagDescriptor tag = (TagDescriptor)m_oldLocator.Find( m_context );
                if( null != tag )
                {
                    // IndexByName gives -1 when the tag has no attribute with that name. For
                    // example, if the old locator names an attribute that was removed from the
                    // tag, the index is -1 and m_locator stays null.
                    int index = tag.AttributeDescriptors.IndexByName( m_oldLocator.AttributeDescriptorName );
                    if(-1 != index)
                    {
                        m_locator = m_oldLocator;
                    }
                }
            }

            // The same HelpTopicId is used by OnHelpButton, so F1 and the Help button open the
            // same topic.
            HelpUtilities.InitHelpProvider( ref helpProvider1, this, HelpTopicId );

            // With single selection, SelectedNode is always one node or null, and the handlers
            // below treat it that way.
            m_projectViewerControl.MultiSelect = false;
            m_librariesViewerControl.MultiSelect = false;
        }
    
		#endregion

        const string HelpTopicId = "EditBindingDialog";

        #region Properties

        /// <summary>
        /// This is recomputed from the current tree and selector state on every read, not cached.
        /// Reading it after the dialog closes gives what the controls hold at that moment.
        /// </summary>
        public AttributeDescriptorLocator AttributeDescriptorLocator
        {
            // Reading this property has side effects. It resets m_locator, and when the path type
            // is unsupported or Load throws, it also rewrites the hint text and hint image.
            get
            {
                CreateLocator();
                return m_locator;
            }
        }
        #endregion

        #region Implementation

        private void OnLoad(object sender, EventArgs e)
        {
            // Only tag descriptors are listed, so SelectedNode casts to TagDescriptor fail only
            // when nothing is selected.
            m_projectViewerControl.SetShowTypes( new Type[] { typeof( TagDescriptor ) } );
            m_librariesViewerControl.SetShowTypes( new Type[] { typeof( TagDescriptor ) } );

            // Tree expansion state is shared across all instances of this dialog through these
            // keys. It is restored here and saved on closing.
            TreeViewState.GetState( ProjectViewerControlStateKey ).Update( m_projectViewerControl.TreeBuilder.TreeView );
            TreeViewState.GetState( LibraryViewerControlStateKey ).Update( m_librariesViewerControl.TreeBuilder.TreeView );

            // Initialiaze must run first because it sets m_currentProjectViewer, which UpdateUI
            // and CreateLocator read.
            Initialiaze();
            // Passing true makes UpdateUI describe the incoming locator rather than the current
            // selection.
            UpdateUI( true );
        }

        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // This runs on every close, whether through OK, Cancel or Clear, so expansion changes
            // are kept in all three cases.
            TreeViewState.GetState( ProjectViewerControlStateKey ).Save( m_projectViewerControl.TreeBuilder.TreeView );
            TreeViewState.GetState( LibraryViewerControlStateKey ).Save( m_librariesViewerControl.TreeBuilder.TreeView );
        }

        private void OnSelectedItemChanged(
            object sender,
            EventArgs e)
        {
            // A new tree selection invalidates the previous binding and its path type. OK stays
            // disabled until an attribute is picked again.
            m_locator = null;
            m_locatorProperties.SelectedObject = null;

            // A non-tag node or an empty selection leaves the attribute selector bound to its
            // previous tag. m_locator is already null, so OK stays disabled.
            TagDescriptor tag = m_currentProjectViewer.SelectedNode as TagDescriptor;
            if( null != tag )
            {
                System.Collections.Generic.List<AttributeSelectorControl.AttributeInfo> infos = new List<AttributeSelectorControl.AttributeInfo>();
                foreach( AttributeDescriptor attribute in tag.AttributeDescriptors )
                {
                    // Each entry carries the attribute's name, its user name and its value type as
                    // text. Only the name is used later, by AttributeDescriptorLocator.Load.
                    infos.Add( new AttributeSelectorControl.AttributeInfo( attribute.Name, attribute.UserName, attribute.ValueType.ToString() ) );
                }
                m_attributeSelectorControl.SelectProjectItemBoundObject( tag, infos );
            }

            // CreateLocator is not called here, so m_locator stays null. UpdateUI therefore shows
            // Object_not_tag for a non-tag selection, or the error icon for a tag that has no
            // attribute chosen.
            UpdateUI();
        }

        private void OnSelectedAttributesChanged(object sender, System.EventArgs e)
        {
            TagDescriptor tag = m_currentProjectViewer.SelectedNode as TagDescriptor;
            if (null != tag)
            {
                // The context is derived from the tag's owner chain only when the caller supplied
                // none. Once set, it is kept for every later selection.
                if (null == m_context && null != tag.Owner && tag.Owner.Owner is ITaggedObjectTreeNode)
                {
                    // The context is taken two owners up from the tag, as the owner of the
                    // ITaggedObjectTreeNode that holds the tag's owner.
                    m_context = ( tag.Owner.Owner as ITaggedObjectTreeNode ).Owner;
                }
                // Every attribute change resets the path type to the tag's preferred one, since no
                // locator is passed.
                m_locatorProperties.SelectedObject = new PathTypeCustomTypeDescriptorWrapper(null, tag, m_context);
            }

            // m_locator is rebuilt first so that UpdateUI sees the new binding, or its absence,
            // and sets the buttons to match.
            CreateLocator();
            UpdateUI();
        }
        
        private void OnHelpButton(object sender, System.EventArgs e)
        {
            HelpUtilities.ShowTopic( this, HelpTopicId );
        }

        /// <summary>
        /// The designer gives this button DialogResult.OK, so the form would close on any click.
        /// Setting None when the user answers No keeps the dialog open.
        /// </summary>
        private void OnClearButtonClick(object sender, System.EventArgs e)
        {
            // The question uses the host application's name as its caption, and Yes is the default
            // button.
            if (DialogResult.Yes == MessageBox.Show(Strings.DeleteAttributeLocatorQuestion, HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions( this )))
            {
                // Unbinds the selector before closing with OK. The AttributeDescriptorLocator
                // getter rebuilds from the selector's state, so the caller reads the cleared
                // binding from there.
                m_attributeSelectorControl.SelectProjectItemBoundObject(null, null);
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.None;
            }
        }

        #endregion // Implementation

        #region Internal methods

        /// <summary>
        /// Library contexts are browsed in the library tree and all others in the project tree.
        /// Only the chosen viewer is shown and used afterwards through m_currentProjectViewer.
        /// </summary>
        private void Initialiaze()
        {
            // AdjustContext turns the context into an ObjectTreeNode if it can. When the result is
            // null or not a library node, the project viewer is used.
            ObjectTreeNode node = Locator.AdjustContext(typeof(ObjectTreeNode), m_context) as ObjectTreeNode;
            if (node is TaggedObjectLibraryTreeNode)
            {
                m_currentProjectViewer = m_librariesViewerControl;
                m_projectViewerControl.Visible = false;
                m_librariesViewerControl.Visible = true;
            }
            else
            {
                m_currentProjectViewer = m_projectViewerControl;
                m_projectViewerControl.Visible = true;
                m_librariesViewerControl.Visible = false;
            }

            if (null != m_oldLocator)
            {
                // The same lookup as in the constructor, but with "as", so a non-tag result simply
                // skips the preselection.
                TagDescriptor tag = m_oldLocator.Find(m_context) as TagDescriptor;
                if (null != tag)
                {
                    m_currentProjectViewer.SelectedNode = tag;

                    List<AttributeSelectorControl.AttributeInfo> infos = new List<AttributeSelectorControl.AttributeInfo>();
                    foreach (AttributeDescriptor attribute in tag.AttributeDescriptors)
                    {
                        infos.Add(new AttributeSelectorControl.AttributeInfo(attribute.Name, attribute.UserName, attribute.ValueType.ToString()));
                    }
                    // Preselects the attribute named by the old locator, even if this tag no
                    // longer has it.
                    m_attributeSelectorControl.SelectProjectItemBoundObject(tag, infos, new[] { m_oldLocator.AttributeDescriptorName });

                    // The grid starts from the old locator's path type rather than the preferred
                    // one.
                    m_locatorProperties.SelectedObject = new PathTypeCustomTypeDescriptorWrapper(m_oldLocator, tag, m_context);
                }
            }

            // This is subscribed only after the old tag is preselected above. Setting SelectedNode
            // earlier would raise OnSelectedItemChanged, which clears m_locator and the path type
            // grid and rebuilds the attribute list without the old selection.
            m_currentProjectViewer.SelectedItemChanged +=
                new EventHandler(OnSelectedItemChanged);
        }

        /// <summary>
        /// CreateLocator rebuilds m_locator from three sources: the viewer's selected tag, the
        /// selector's first selected attribute and the grid's path type. It returns with m_locator
        /// null as soon as one is missing. Returning early for missing attributes or a missing
        /// bound tag leaves the hint text unchanged. The support check tests the tag's preferred
        /// path type, while Load receives the type currently shown in the grid.
        /// </summary>
        private void CreateLocator()
        {
            m_locator = null;
            TagDescriptor tag = m_currentProjectViewer.SelectedNode as TagDescriptor;
            if (null != tag)
            {
                string[] attributes = m_attributeSelectorControl.GetSelectedAttributes();
                if (null == attributes || 0 == attributes.Length)
                {
                    return;
                }
                
                // After Clear unbinds the selector, this is null, so the
                // AttributeDescriptorLocator getter returns null.
                TagDescriptor selectedAttrsTag = m_attributeSelectorControl.ProjectItemBoundObject as TagDescriptor;
                if (null == selectedAttrsTag)
                {
                    return;
                }

                // The cast relies on OnSelectedAttributesChanged or Initialiaze having put a
                // wrapper in the grid before this runs. If the preferred path type is unsupported,
                // m_locator stays null and the error hint set here remains.
                PathType newAttributePathType = TagDescriptorLocator.GetPreferredPathType(selectedAttrsTag, m_context);
                if (false == ((PathTypeCustomTypeDescriptorWrapper)m_locatorProperties.SelectedObject).IsPathTypeSupported(newAttributePathType))
                {
                    m_hintPath.Text = Strings.InvalidPathType;
                    SetHintImage(m_errorIcon.ToBitmap());
                    return;
                }

                try
                {
                    // Only the first attribute is used. The selector is set to single selection in
                    // the designer.
                    m_locator = AttributeDescriptorLocator.Load(tag, attributes[0], m_context, ((PathTypeCustomTypeDescriptorWrapper)m_locatorProperties.SelectedObject).PathType);
                }
                catch (Exception e)
                {
                    // Any failure in Load is shown to the user as its message text and leaves
                    // m_locator null, so OK ends up disabled.
                    m_hintPath.Text = e.Message;
                    SetHintImage(m_errorIcon.ToBitmap());
                }
            }
        }

        /// <summary>
        /// All event handlers use this non-initial form, which describes the current selection.
        /// </summary>
        private void UpdateUI()
        {
            UpdateUI(false);
        }

        /// <summary>
        /// The picture box holds one image at a time, and the one it replaces is disposed here.
        /// Icon.ToBitmap makes a new bitmap on each call, so each hint update disposes the previous
        /// bitmap. The reference check keeps an image from being disposed while it is still shown.
        /// </summary>
        private void SetHintImage(System.Drawing.Image image)
        {
            System.Drawing.Image oldImage = m_hintPathPictureBox.Image;
            m_hintPathPictureBox.Image = image;
            if (null != oldImage && !ReferenceEquals(oldImage, image))
            {
                oldImage.Dispose();
            }
        }

        /// <summary>
        /// A read-only context disables both OK and Clear, whatever the binding state.
        /// </summary>
        private void UpdateUI(bool isInitialCheck)
        {
            // Both buttons start enabled and are only switched off by the checks below. No later
            // step turns them back on.
            bool isOKEnabled = true;
            bool isClearButtonEnabled = true;
            IReadOnlyState readOnlyState = m_context as IReadOnlyState;
            if (null != readOnlyState && readOnlyState.IsReadOnly)
            {
                isOKEnabled = false;
                isClearButtonEnabled = false;
            }

            // The initial check reports on the incoming locator. Later checks report on the user's
            // current selection.
            if(isInitialCheck)
            {
                if(null == m_oldLocator)
                {
                    m_hintPath.Text = Strings.NoLocatorAssigned;
                    isClearButtonEnabled = false;
                    SetHintImage(null);
                }
                else if(null == m_locator)
                {
                    // The hint path comes from the old locator because nothing new has been
                    // resolved yet.
                    m_hintPath.Text = String.Format(CultureInfo.InvariantCulture, Strings.AttributeNotFoundInPath, m_oldLocator.GetHintPath(m_context));
                    SetHintImage(m_errorIcon.ToBitmap());
                }
            }
            else
            {
                if(null == m_locator)
                {
                    TagDescriptor tag = m_currentProjectViewer.SelectedNode as TagDescriptor;
                    if(null == tag)
                    {
                        // No icon is shown here because a non-tag selection is an incomplete
                        // choice, not an error.
                        m_hintPath.Text = Strings.Object_not_tag;
                        SetHintImage(null);
                    }
                    else
                    {
                        // The text is left as CreateLocator set it, either the invalid path type
                        // or the load error message.
                        SetHintImage(m_errorIcon.ToBitmap());
                    }
                }
            }
                
            // A resolved locator always overrides the messages set above with its hint path and
            // the OK icon.
            if(null != m_locator)
            {
                // For example, a resolved locator replaces an earlier "attribute not found" text
                // with its own hint path and the OK icon.
                m_hintPath.Text = String.Format(CultureInfo.InvariantCulture, Strings.AttributeFoundInPath, m_locator.GetHintPath(m_context));
                SetHintImage(m_OKIcon.ToBitmap());
            }

            // Clear is offered only when the dialog was opened with an existing binding, even one
            // that no longer resolves.
            m_ClearButton.Enabled = isClearButtonEnabled && null != m_oldLocator;
            // For example, in a writable context with a resolved locator, OK is enabled. The same
            // state in a read-only context leaves it disabled.
            m_OKButton.Enabled = isOKEnabled && (null != m_locator);
        }
		#endregion

        #region Dispose
        /// <summary>
        /// SetHintImage(null) disposes the bitmap the picture box currently shows, which the
        /// container below does not own.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
            {
                // Both viewers are disposed explicitly, alongside the container below.
                m_projectViewerControl.Dispose();
                m_librariesViewerControl.Dispose();
                SetHintImage(null);

                if (components != null) 
                {
					components.Dispose();
				}
			}
			// Base disposal runs for both managed and finalizer calls. The managed resources above
			// are released only when disposing is true.
			base.Dispose( disposing );
		}

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// This wires the selector's SelectedAttributesChanged, the Clear and Help clicks, Load and
        /// FormClosing. The OK and Clear buttons both carry DialogResult.OK and Cancel carries
        /// DialogResult.Cancel, and Enter and Escape map to OK and Cancel. It also sets the
        /// attribute selector to single selection, which CreateLocator relies on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttributeDescriptorLocatorEditorForm));
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            this.m_projectViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.m_librariesViewerControl = new Ralvatix.ObjectModel.Trees.Design.ProjectBrowserControl();
            this.m_selectTagLabel = new System.Windows.Forms.Label();
            this.m_attributeSelectorControl = new AttributeSelectorControl();
            this.m_locatorProperties = new System.Windows.Forms.PropertyGrid();
            this.m_selectAttributeLabel = new System.Windows.Forms.Label();
            this.m_bottomPanel = new System.Windows.Forms.Panel();
            this.m_ClearButton = new System.Windows.Forms.Button();
            this.m_hintPathPictureBox = new System.Windows.Forms.PictureBox();
            this.m_hintPath = new System.Windows.Forms.TextBox();
            this.m_bottomLabel = new System.Windows.Forms.Label();
            this.m_helpButton = new System.Windows.Forms.Button();
            this.m_cancelButton = new System.Windows.Forms.Button();
            this.m_OKButton = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.m_bottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_hintPathPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.AccessibleDescription = null;
            this.m_splitContainer.AccessibleName = null;
            resources.ApplyResources(this.m_splitContainer, "m_splitContainer");
            this.m_splitContainer.BackgroundImage = null;
            this.m_splitContainer.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_splitContainer, null);
            this.helpProvider1.SetHelpNavigator(this.m_splitContainer, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_splitContainer, null);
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
            this.helpProvider1.SetHelpKeyword(this.m_splitContainer.Panel1, null);
            this.helpProvider1.SetHelpNavigator(this.m_splitContainer.Panel1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.Panel1.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_splitContainer.Panel1, null);
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.AccessibleDescription = null;
            this.m_splitContainer.Panel2.AccessibleName = null;
            resources.ApplyResources(this.m_splitContainer.Panel2, "m_splitContainer.Panel2");
            this.m_splitContainer.Panel2.BackgroundImage = null;
            this.m_splitContainer.Panel2.Controls.Add(this.m_attributeSelectorControl);
            this.m_splitContainer.Panel2.Controls.Add(this.m_locatorProperties);
            this.m_splitContainer.Panel2.Controls.Add(this.m_selectAttributeLabel);
            this.m_splitContainer.Panel2.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_splitContainer.Panel2, null);
            this.helpProvider1.SetHelpNavigator(this.m_splitContainer.Panel2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_splitContainer.Panel2.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_splitContainer.Panel2, null);
            // 
            // m_projectViewerControl
            // 
            this.m_projectViewerControl.AccessibleDescription = null;
            this.m_projectViewerControl.AccessibleName = null;
            resources.ApplyResources(this.m_projectViewerControl, "m_projectViewerControl");
            this.m_projectViewerControl.BackgroundImage = null;
            this.m_projectViewerControl.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_projectViewerControl, null);
            this.helpProvider1.SetHelpNavigator(this.m_projectViewerControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_projectViewerControl.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_projectViewerControl, null);
            this.m_projectViewerControl.HideList = false;
            this.m_projectViewerControl.Name = "m_projectViewerControl";
            this.m_projectViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_projectViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Normal;
            this.m_projectViewerControl.SelectedNode = null;
            // 
            // m_librariesViewerControl
            // 
            this.m_librariesViewerControl.AccessibleDescription = null;
            this.m_librariesViewerControl.AccessibleName = null;
            resources.ApplyResources(this.m_librariesViewerControl, "m_librariesViewerControl");
            this.m_librariesViewerControl.BackgroundImage = null;
            this.m_librariesViewerControl.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_librariesViewerControl, null);
            this.helpProvider1.SetHelpNavigator(this.m_librariesViewerControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_librariesViewerControl.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_librariesViewerControl, null);
            this.m_librariesViewerControl.HideList = false;
            this.m_librariesViewerControl.Name = "m_librariesViewerControl";
            this.m_librariesViewerControl.ProjectBrowserType = Ralvatix.ObjectModel.Trees.Design.ProjectBrowserType.Viewer;
            this.m_librariesViewerControl.ProjectItemType = Ralvatix.ObjectModel.ProjectManaging.ProjectItemType.Library;
            this.m_librariesViewerControl.SelectedNode = null;
            // 
            // m_selectTagLabel
            // 
            this.m_selectTagLabel.AccessibleDescription = null;
            this.m_selectTagLabel.AccessibleName = null;
            resources.ApplyResources(this.m_selectTagLabel, "m_selectTagLabel");
            this.m_selectTagLabel.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_selectTagLabel, null);
            this.helpProvider1.SetHelpNavigator(this.m_selectTagLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_selectTagLabel.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_selectTagLabel, null);
            this.m_selectTagLabel.Name = "m_selectTagLabel";
            // 
            // m_attributeSelectorControl
            // 
            this.m_attributeSelectorControl.AccessibleDescription = null;
            this.m_attributeSelectorControl.AccessibleName = null;
            resources.ApplyResources(this.m_attributeSelectorControl, "m_attributeSelectorControl");
            this.m_attributeSelectorControl.BackgroundImage = null;
            this.m_attributeSelectorControl.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_attributeSelectorControl, null);
            this.helpProvider1.SetHelpNavigator(this.m_attributeSelectorControl, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_attributeSelectorControl.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_attributeSelectorControl, null);
            this.m_attributeSelectorControl.IsSingleSelection = true;
            this.m_attributeSelectorControl.Name = "m_attributeSelectorControl";
            this.m_attributeSelectorControl.SelectedAttributesChanged += new System.EventHandler(this.OnSelectedAttributesChanged);
            // 
            // m_locatorProperties
            // 
            this.m_locatorProperties.AccessibleDescription = null;
            this.m_locatorProperties.AccessibleName = null;
            resources.ApplyResources(this.m_locatorProperties, "m_locatorProperties");
            this.m_locatorProperties.BackgroundImage = null;
            this.m_locatorProperties.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_locatorProperties, null);
            this.helpProvider1.SetHelpNavigator(this.m_locatorProperties, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_locatorProperties.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_locatorProperties, null);
            this.m_locatorProperties.Name = "m_locatorProperties";
            // 
            // m_selectAttributeLabel
            // 
            this.m_selectAttributeLabel.AccessibleDescription = null;
            this.m_selectAttributeLabel.AccessibleName = null;
            resources.ApplyResources(this.m_selectAttributeLabel, "m_selectAttributeLabel");
            this.m_selectAttributeLabel.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_selectAttributeLabel, null);
            this.helpProvider1.SetHelpNavigator(this.m_selectAttributeLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_selectAttributeLabel.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_selectAttributeLabel, null);
            this.m_selectAttributeLabel.Name = "m_selectAttributeLabel";
            // 
            // m_bottomPanel
            // 
            this.m_bottomPanel.AccessibleDescription = null;
            this.m_bottomPanel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomPanel, "m_bottomPanel");
            this.m_bottomPanel.BackColor = System.Drawing.Color.Transparent;
            this.m_bottomPanel.BackgroundImage = null;
            this.m_bottomPanel.Controls.Add(this.m_ClearButton);
            this.m_bottomPanel.Controls.Add(this.m_hintPathPictureBox);
            this.m_bottomPanel.Controls.Add(this.m_hintPath);
            this.m_bottomPanel.Controls.Add(this.m_bottomLabel);
            this.m_bottomPanel.Controls.Add(this.m_helpButton);
            this.m_bottomPanel.Controls.Add(this.m_cancelButton);
            this.m_bottomPanel.Controls.Add(this.m_OKButton);
            this.m_bottomPanel.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_bottomPanel, null);
            this.helpProvider1.SetHelpNavigator(this.m_bottomPanel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomPanel.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_bottomPanel, null);
            this.m_bottomPanel.Name = "m_bottomPanel";
            // 
            // m_ClearButton
            // 
            this.m_ClearButton.AccessibleDescription = null;
            this.m_ClearButton.AccessibleName = null;
            resources.ApplyResources(this.m_ClearButton, "m_ClearButton");
            this.m_ClearButton.BackgroundImage = null;
            this.m_ClearButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ClearButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_ClearButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_ClearButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_ClearButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_ClearButton, null);
            this.m_ClearButton.Name = "m_ClearButton";
            this.m_ClearButton.Click += new System.EventHandler(this.OnClearButtonClick);
            // 
            // m_hintPathPictureBox
            // 
            this.m_hintPathPictureBox.AccessibleDescription = null;
            this.m_hintPathPictureBox.AccessibleName = null;
            resources.ApplyResources(this.m_hintPathPictureBox, "m_hintPathPictureBox");
            this.m_hintPathPictureBox.BackgroundImage = null;
            this.m_hintPathPictureBox.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_hintPathPictureBox, null);
            this.helpProvider1.SetHelpNavigator(this.m_hintPathPictureBox, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_hintPathPictureBox.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_hintPathPictureBox, null);
            this.m_hintPathPictureBox.ImageLocation = null;
            this.m_hintPathPictureBox.Name = "m_hintPathPictureBox";
            this.m_hintPathPictureBox.TabStop = false;
            // 
            // m_hintPath
            // 
            this.m_hintPath.AccessibleDescription = null;
            this.m_hintPath.AccessibleName = null;
            resources.ApplyResources(this.m_hintPath, "m_hintPath");
            this.m_hintPath.BackgroundImage = null;
            this.m_hintPath.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.m_hintPath.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_hintPath, null);
            this.helpProvider1.SetHelpNavigator(this.m_hintPath, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_hintPath.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_hintPath, null);
            this.m_hintPath.Name = "m_hintPath";
            this.m_hintPath.ReadOnly = true;
            // 
            // m_bottomLabel
            // 
            this.m_bottomLabel.AccessibleDescription = null;
            this.m_bottomLabel.AccessibleName = null;
            resources.ApplyResources(this.m_bottomLabel, "m_bottomLabel");
            this.m_bottomLabel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_bottomLabel.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_bottomLabel, null);
            this.helpProvider1.SetHelpNavigator(this.m_bottomLabel, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_bottomLabel.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_bottomLabel, null);
            this.m_bottomLabel.Name = "m_bottomLabel";
            // 
            // m_helpButton
            // 
            this.m_helpButton.AccessibleDescription = null;
            this.m_helpButton.AccessibleName = null;
            resources.ApplyResources(this.m_helpButton, "m_helpButton");
            this.m_helpButton.BackgroundImage = null;
            this.m_helpButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_helpButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_helpButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_helpButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_helpButton, null);
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.Click += new System.EventHandler(this.OnHelpButton);
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.AccessibleDescription = null;
            this.m_cancelButton.AccessibleName = null;
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.BackgroundImage = null;
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_cancelButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_cancelButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_cancelButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_cancelButton, null);
            this.m_cancelButton.Name = "m_cancelButton";
            // 
            // m_OKButton
            // 
            this.m_OKButton.AccessibleDescription = null;
            this.m_OKButton.AccessibleName = null;
            resources.ApplyResources(this.m_OKButton, "m_OKButton");
            this.m_OKButton.BackgroundImage = null;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_OKButton.Font = null;
            this.helpProvider1.SetHelpKeyword(this.m_OKButton, null);
            this.helpProvider1.SetHelpNavigator(this.m_OKButton, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("m_OKButton.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.m_OKButton, null);
            this.m_OKButton.Name = "m_OKButton";
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = null;
            // 
            // AttributeDescriptorLocatorEditorForm
            // 
            this.AcceptButton = this.m_OKButton;
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_splitContainer);
            this.Controls.Add(this.m_bottomPanel);
            this.Font = null;
            this.helpProvider1.SetHelpKeyword(this, null);
            this.helpProvider1.SetHelpNavigator(this, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("$this.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this, null);
            this.MinimizeBox = false;
            this.Name = "AttributeDescriptorLocatorEditorForm";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Load += new System.EventHandler(this.OnLoad);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            this.m_splitContainer.ResumeLayout(false);
            this.m_bottomPanel.ResumeLayout(false);
            this.m_bottomPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_hintPathPictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Data Members

        /// <summary>
        /// These icons are not shown directly. Each hint update converts one of them into a new
        /// bitmap through SetHintImage.
        /// </summary>
        private readonly System.Drawing.Icon m_OKIcon = LR.GetIcon( "Ok_small.ico" );
        private readonly System.Drawing.Icon m_errorIcon = LR.GetIcon( "exclamation_small.ico" );
        /// <summary>
        /// This is the binding under edit. It is null whenever no tag with a resolvable attribute
        /// and a supported path type is selected.
        /// </summary>
        private AttributeDescriptorLocator m_locator;
        /// <summary>
        /// This is never reassigned after construction. It alone decides whether Clear is offered
        /// and what the initial hint says.
        /// </summary>
        private readonly AttributeDescriptorLocator m_oldLocator;
        /// <summary>
        /// This field is not readonly because OnSelectedAttributesChanged may assign it once when
        /// the caller passed null.
        /// </summary>
        private object m_context;
        /// <summary>
        /// This is null until Initialiaze runs from OnLoad. After that it is one of the two browser
        /// controls.
        /// </summary>
        private ProjectBrowserControl m_currentProjectViewer;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel m_bottomPanel;
		private System.Windows.Forms.PictureBox m_hintPathPictureBox;
		private System.Windows.Forms.TextBox m_hintPath;
		private System.Windows.Forms.Label m_bottomLabel;
		private System.Windows.Forms.Button m_helpButton;
		private System.Windows.Forms.Button m_cancelButton;
		private System.Windows.Forms.Button m_OKButton;
        private System.Windows.Forms.SplitContainer m_splitContainer;
        private System.Windows.Forms.Label m_selectTagLabel;
        private ProjectBrowserControl m_librariesViewerControl;
        private ProjectBrowserControl m_projectViewerControl;
        private System.Windows.Forms.Label m_selectAttributeLabel;
        private System.Windows.Forms.PropertyGrid m_locatorProperties;
        private AttributeSelectorControl m_attributeSelectorControl;
        private System.Windows.Forms.Button m_ClearButton;
        private System.Windows.Forms.HelpProvider helpProvider1;
        #endregion

        /// <summary>
        /// Shows a single PathType property in the property grid. It is read-only when the context
        /// reports IsReadOnly.
        /// </summary>
        private class PathTypeCustomTypeDescriptorWrapper : CustomTypeDescriptorWrapper, IServiceProvider, IPathTypeService
        {
            [System.Security.Permissions.ReflectionPermission(System.Security.Permissions.SecurityAction.LinkDemand, MemberAccess = true)]
            public PathTypeCustomTypeDescriptorWrapper(Locator locator, ObjectModel.TagManaging.TagDescriptor tag, object context)
                :base(null, context is IReadOnlyState ? ((IReadOnlyState)context).IsReadOnly : false, new MutablePropertiesStrategy())
            {
                // An existing locator keeps its own path type. A new binding starts from the tag's
                // preferred one.
                if (null != locator)
                {
                    // When an existing locator is shown, the grid starts from its stored path
                    // type.
                    PathType = locator.PathType;
                }
                else
                {
                    PathType = TagDescriptorLocator.GetPreferredPathType(tag, context);
                }
                m_tag = tag;
                m_context = context;

                // PathType is added by hand as the only property the grid shows. Its owner is this
                // wrapper.
                MutablePropertiesStrategy strategy = (MutablePropertiesStrategy)PropertiesStrategy;
                // The descriptor is built over this class's PathType property and marked read-only
                // whenever the wrapper is. GetPropertyOwner then routes grid reads and writes to
                // this instance.
                strategy.Properties.Add(new PropertyDescriptorWrapper(
                    TypeDescriptor.CreateProperty(GetType(), "PathType", typeof(PathType)),
                    this,
                    IsReadOnly));
            }

            [LDisplayName("PathType")]
            [LCategory("DataExchange_category")]
            [LDescription("PathType_description")]
            public PathType PathType
            {
                get
                {
                    return m_pathType;
                }
                set
                {
                    m_pathType = value;
                }
            }

            /// <summary>
            /// Routes edits of wrapped properties to their wrapper's owner, and everything else to
            /// this object.
            /// </summary>
            public override object GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd)
            {
                // The property grid calls this to find the object whose property value it gets and
                // sets.
                PropertyDescriptorWrapper wrapper = pd as PropertyDescriptorWrapper;
                if(null != wrapper)
                {
                    return wrapper.Owner;
                }
                return this;
            }

            /// <summary>
            /// Lets property editors in the grid reach IsPathTypeSupported through
            /// IPathTypeService. Every other service request returns null.
            /// </summary>
            public object GetService(Type serviceType)
            {
                // Only IPathTypeService is answered. Any other type, including IServiceProvider
                // itself, gives null.
                if (serviceType == typeof(IPathTypeService))
                {
                    return this;
                }
                return null;
            }


            public bool IsPathTypeSupported(PathType pathType)
            {
                // The check uses the tag and context given at construction, not the dialog's
                // current selection.
                return TagDescriptorLocator.IsPathTypeSupported(m_tag, m_context, pathType);
            }

            /// <summary>
            /// The wrapper stores its own copy of the context, so a later change to the form's
            /// m_context does not affect an existing wrapper.
            /// </summary>
            private readonly ObjectModel.TagManaging.TagDescriptor m_tag;
            private readonly object m_context;
            private PathType m_pathType;
        }
    }
}
