/*
 * A dialog that lets the user pick one tag in a project or library tree and shows the attribute
 * bindings of a limit binding properties set against that tag in a property grid. On load, both
 * trees are limited to tag nodes and their expand state is restored from TreeViewState by key. On
 * close, that state is saved back. ShowActualTreeView picks the one visible tree from the owner
 * chain of the mnemoscheme's bound object. Each selection change in that tree goes through
 * BindTargetTag, which rebuilds the grid content, and then UpdateUI, which refreshes the hint
 * text, the icon and the OK button.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.PropertyGridCustomize;

using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.HistoricalService.Resources;

namespace Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design
{
    /// <summary>
    /// Редактор привязки лимитной привязки для группы атрибутов
    /// </summary>
    internal partial class LimitToAttributeGroupBinderEditorForm : Form
    {
        #region Constants

        /// <summary>
        /// Key under which the project tree's expand state is kept in TreeViewState between
        /// openings of the dialog; changing it loses the state saved under the old key.
        /// </summary>
        private const string ProjectViewerControlStateKey = "Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design.LimitBindingToAttributeGroupEditorForm.ProjectEditorControlEx";

        /// <summary>
        /// Key under which the library tree's expand state is kept, separate from the project
        /// tree's key so the two trees do not overwrite each other.
        /// </summary>
        private const string LibraryViewerControlStateKey = "Ralvatix.ObjectModel.HistoricalService.Primitives.PrimitiveTrend.Design.LimitBindingToAttributeGroupEditorForm.LibraryViewerControl";

        /// <summary>
        /// The same topic is given to the help provider and to the help button.
        /// </summary>
        private const string HelpTopicId = "336TrendPenLink";

        #endregion

        #region Fields

        /// <summary>
        /// Привязка лимита
        /// </summary>
        private readonly LimitBindingPropertiesSet m_limitBindingPropsSet;

        /// <summary>
        /// Тэг к которому производилась привязка
        /// </summary>
        private TagDescriptor m_bindTargetTag;

        /// <summary>
        /// Текущее отображаемое дерево
        /// </summary>
        private ProjectBrowserControl m_currentProjectViewer;

        #endregion

        #region Constructor

        /// <summary>
        /// Throws ArgumentNullException for a null set, because the binder created in BindTargetTag
        /// needs the set and its Parent.
        /// </summary>
        public LimitToAttributeGroupBinderEditorForm(LimitBindingPropertiesSet limitBindingPropsSet)
        {
            if (limitBindingPropsSet == null)
                throw new ArgumentNullException("limitBindingPropsSet");

            m_limitBindingPropsSet = limitBindingPropsSet;

            this.InitializeComponent();

            HelpUtilities.InitHelpProvider(ref this.helpProvider1, this, HelpTopicId);

            // Single selection keeps SelectedNode meaning one item, which is all
            // OnSelectedItemChanged reads.
            this.m_projectViewerControl.MultiSelect = false;
            this.m_libraryViewerControl.MultiSelect = false;
        }

        #endregion

        private void OnLoad(object sender, EventArgs e)
        {
            // Filtering to TagDescriptor is applied before the saved state is restored, so the
            // restored state works on the filtered tree.
            this.m_projectViewerControl.SetShowTypes(new Type[] { typeof(TagDescriptor) });
            this.m_libraryViewerControl.SetShowTypes(new Type[] { typeof(TagDescriptor) });

            // Both trees are restored, even though only one is shown, so that OnFormClosed saves a
            // consistent state for both keys.
            TreeViewState.GetState(ProjectViewerControlStateKey).Update(this.m_projectViewerControl.TreeBuilder.TreeView);

            TreeViewState.GetState(LibraryViewerControlStateKey).Update(this.m_libraryViewerControl.TreeBuilder.TreeView);

            // Must run before any UpdateUI(false), because that overload reads
            // m_currentProjectViewer.
            this.ShowActualTreeView();

            // The initial check only disables OK, since no tag is bound yet, and leaves the hint
            // empty instead of showing a "not a tag" message.
            this.UpdateUI(true);
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            TreeViewState.GetState(ProjectViewerControlStateKey).Save(this.m_projectViewerControl.TreeBuilder.TreeView);

            TreeViewState.GetState(LibraryViewerControlStateKey).Save(this.m_libraryViewerControl.TreeBuilder.TreeView);
        }

        /// <summary>
        /// Returns early until ShowActualTreeView has chosen a tree. A selected node that is not a
        /// TagDescriptor becomes null through "as", which clears the grid.
        /// </summary>
        private void OnSelectedItemChanged(object sender, EventArgs e)
        {
            if (this.m_currentProjectViewer == null)
                return;

            TagDescriptor tag = this.m_currentProjectViewer.SelectedNode as TagDescriptor;

            this.BindTargetTag = tag;

            this.UpdateUI();
        }

        /// <summary>
        /// Write-only. Each non-null value builds a new LimitToAttributeGroupBinder from the
        /// properties set, the tag and the set's Parent, wrapped so the grid can show it. Null
        /// empties the grid.
        /// </summary>
        private TagDescriptor BindTargetTag
        {
            set
            {
                this.m_bindTargetTag = value;

                if (this.m_bindTargetTag != null)
                {
                    LimitToAttributeGroupBinder binder =
                        new LimitToAttributeGroupBinder(m_limitBindingPropsSet, this.m_bindTargetTag, this.m_limitBindingPropsSet.Parent);

                    this.m_limitBindedAttributesGrid.SelectedObject = new CustomTypeDescriptorWrapper(binder);
                }
                else
                {
                    this.m_limitBindedAttributesGrid.SelectedObject = null;
                }
            }
        }

        /// <summary>
        /// Отобразить актуальное дерево
        /// </summary>
        private void ShowActualTreeView()
        {
            // Defaults to the project tree when the bound object is null, its owner chain is
            // broken, or the node two levels up is of neither tree type.
            bool isTaggedObject = true;

            // The direct cast throws InvalidCastException if OwnerObject is of another type; a
            // null OwnerObject passes through and is handled below.
            ProjectItemBoundObject boundObject = (ProjectItemBoundObject)this.m_limitBindingPropsSet.Parent.Mnemoscheme.OwnerObject;

            if (boundObject != null)
            {
                if (boundObject.Owner != null && boundObject.Owner.Owner != null)
                {
                    if (boundObject.Owner.Owner is TaggedObjectPrimaryTreeNode)
                        isTaggedObject = true;
                    else if (boundObject.Owner.Owner is TaggedObjectLibraryTreeNode)
                        isTaggedObject = false;
                }
            }

            if (isTaggedObject)
            {
                // The chosen tree is stored for the selection handler and UpdateUI; the other tree
                // is hidden.
                this.m_currentProjectViewer = this.m_projectViewerControl;

                this.m_projectViewerControl.Visible = true;
                this.m_libraryViewerControl.Visible = false;
            }
            else
            {
                this.m_currentProjectViewer = this.m_libraryViewerControl;
                this.m_projectViewerControl.Visible = false;
                this.m_libraryViewerControl.Visible = true;
            }
        }

        private void UpdateUI()
        {
            this.UpdateUI(false);
        }

        /// <summary>
        /// Outside the initial check, the hint shows either the bound tag's path with an OK icon,
        /// or a "not a tag" message with no icon when the current selection is not a tag.
        /// </summary>
        private void UpdateUI(bool isInitialCheck)
        {
            if (!isInitialCheck)
            {
                if (this.m_bindTargetTag == null)
                {
                    TagDescriptor tag = m_currentProjectViewer.SelectedNode as TagDescriptor;
                    if (tag == null)
                    {
                        this.m_hintPathTextBox.Text = Strings.Object_not_tag;
                        this.m_hintPathPictureBox.Image = null;
                    }
                }
                else
                {
                    // The Bind_ok resource text is formatted with the tag's hint path.
                    this.m_hintPathTextBox.Text = String.Format(
                        CultureInfo.InvariantCulture,
                        Strings.Bind_ok,
                        TagDescriptorLocator.GetHintPathFromItem(this.m_bindTargetTag));

                    this.m_hintPathPictureBox.Image = this.m_imageList.Images["Ok_small.ico"];
                }
            }

            // OK is enabled only while a target tag is bound, on the initial check as well.
            this.m_OKButton.Enabled = this.m_bindTargetTag != null;
        }

        private void m_helpButton_Click(object sender, EventArgs e)
        {
            HelpUtilities.ShowTopic(this, HelpTopicId);
        }
    }
}
