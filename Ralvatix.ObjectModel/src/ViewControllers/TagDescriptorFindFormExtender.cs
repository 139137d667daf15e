/*
 * Supplies the extra panel of a find-objects form, which links found tags to a source tag. The
 * panel is a property grid. SelectObjects wraps each found TagDescriptor together with the source
 * tag and shows the wrappers, and any edit in the grid sets IsDirty. When the flag is set,
 * ApplyChanges builds, for each wrapper, a locator to the source tag and installs a new TagBinder
 * on the found tag. CreateFindHelper limits the search to TagDescriptor objects under the project.
 * SelectObjects must run on the same control before ApplyChanges, or nothing is written.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.Binding;
using Ralvatix.Tools.PropertyGridCustomize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ViewControllers
{
    public sealed class TagDescriptorFindFormExtender : IFindObjectsFormExtender, IDirtyState
    {
        private readonly TagDescriptor _sourceTagDescriptor;

        /// <summary>
        /// Constraints rejects a null source tag. The title puts the source tag's name into the
        /// localized format string.
        /// </summary>
        public TagDescriptorFindFormExtender(TagDescriptor sourceTagDescriptor)
        {
            Constraints.ParameterNotNull(sourceTagDescriptor, "sourceTagDescriptor");
            
            _sourceTagDescriptor = sourceTagDescriptor;
            Title = string.Format(Strings.FindLinkedTagsForTag, _sourceTagDescriptor.Name);
            Icon = LR.GetIcon("FindLinkedTags.ico");
        }

        public string Title { get; private set; }

        public Icon Icon { get; private set; }

        public Control CreateExtenderControl()
        {
            // The toolbar and command links are hidden so only the property rows show. The handler
            // attached below is what sets the dirty flag.
            PropertyGrid result = new PropertyGrid() { Dock = DockStyle.Fill, CommandsVisibleIfAvailable = false, ToolbarVisible = false };
            result.PropertyValueChanged += new PropertyValueChangedEventHandler(OnPropGrid_PropertyValueChanged);
            return result;
        }

        void OnPropGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            IsDirty = true;
        }

        /// <summary>
        /// Expects the control made by CreateExtenderControl. A null or tag-free selection clears
        /// the grid, one tag uses SelectedObject, and several use SelectedObjects. Objects that are
        /// not TagDescriptor are dropped, so two tags and a folder show two wrappers.
        /// </summary>
        public void SelectObjects(Control extenderControl, IEnumerable<object> objects)
        {
            PropertyGrid propGrid = (PropertyGrid) extenderControl;
            if (objects == null)
            {
                propGrid.SelectedObject = null;
                return;
            }
        
            List<TagDescriptor> tagDescriptors = objects.OfType<TagDescriptor>().ToList();
            if (tagDescriptors.Count == 0)
            {
                propGrid.SelectedObject = null;
                return;
            }

            if (tagDescriptors.Count == 1)
            {
                propGrid.SelectedObject = TagAttributesBinderBuilderCustomTypeDescriptorWrapper.Create(tagDescriptors[0], _sourceTagDescriptor);
                return;
            }

            propGrid.SelectedObjects = tagDescriptors.Select(tgdr => TagAttributesBinderBuilderCustomTypeDescriptorWrapper.Create(tgdr, _sourceTagDescriptor)).ToArray();
        }

        /// <summary>
        /// Writes nothing unless a grid edit set IsDirty. The flag is cleared in both cases, so a
        /// second call without new edits does nothing.
        /// </summary>
        public void ApplyChanges(Control extenderControl)
        {
            PropertyGrid propGrid = (PropertyGrid)extenderControl;
            if (IsDirty)
            {
                // SelectedObjects also covers the single-object case, because the grid reports a
                // lone SelectedObject inside that array.
                foreach (TagAttributesBinderBuilderCustomTypeDescriptorWrapper unwrappedTagAttributeBiderBuilderWrapper in propGrid.SelectedObjects.OfType<TagAttributesBinderBuilderCustomTypeDescriptorWrapper>())
                {
                    TagBinderBuilder unwrappedTagAttributeBiderBuilder = ((TagBinderBuilder)unwrappedTagAttributeBiderBuilderWrapper.Unwrap);
                    TagDescriptor tag = unwrappedTagAttributeBiderBuilderWrapper.BindingTag;

                    // The locator to the source tag is resolved relative to the found tag's
                    // Owner.Owner, using the path type chosen in the grid.
                    unwrappedTagAttributeBiderBuilder.Locator = (Locator)TagDescriptorLocator.Load(
                        _sourceTagDescriptor, tag.Owner.Owner, unwrappedTagAttributeBiderBuilderWrapper.PathType);

                    // A new binder is built from the edited builder and replaces the found tag's
                    // current binder.
                    TagBinder tagBinder = (TagBinder)unwrappedTagAttributeBiderBuilder.Create();
                    tag.TagBinder = tagBinder;
                }
            }
            IsDirty = false;
        }

        /// <summary>
        /// Only TagDescriptor is offered as a searchable type. The search starts from
        /// Project.Instance, and the helper is given the source tag.
        /// </summary>
        public IFindHelper CreateFindHelper()
        {
            List<FindTypeInfo> collection = new List<FindTypeInfo>
            {
                new FindTypeInfo(typeof(TagDescriptor), typeof(TagDescriptor).Name)
            };
            
            return new TagDescriptorFindHelper(Project.Instance, collection, _sourceTagDescriptor);
        }

        private const string HELP_TOPIC_ID = "FindTags";

        public bool HelpSupport
        {
            get { return true; }
        }

        public void ShowHelp(Control window)
        {
            HelpUtilities.ShowTopic(window, HELP_TOPIC_ID);
        }

        #region IDirtyState Members

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public bool IsDirty { get; set; }

        #endregion
    }
}
