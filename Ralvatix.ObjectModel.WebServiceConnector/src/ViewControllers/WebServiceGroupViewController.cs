using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.WebServiceConnector.Design;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.ObjectModel.WebServiceConnector.TagManaging;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceConnector.ViewControllers
{
	/// <summary>
	/// Represents an object that has the functionality of a view control for a <see cref="WebServiceGroup"/> class.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	internal class WebServiceGroupViewController : TaggedObjectViewController
	{
        internal static readonly Guid EDIT_GROUP_VERB_ID = new Guid("215E65D7-955A-4549-B46F-DB21973980A7");
        internal static readonly Guid EDIT_TAGS_VERB_ID = new Guid("ABB046EA-5564-4d9e-8AB3-4F328D6043E5");

        /// <summary>
        /// Gets the default verb for this <see cref="TaggedObjectViewController"/>.
        /// </summary>
        /// <value>The default verb for this <see cref="TaggedObjectViewController"/>.</value>
        public override Guid DefaultVerb
        {
            get { return EDIT_GROUP_VERB_ID; }
        }

		/// <summary>
		/// Initializes the prototype of this <see cref="ViewController"/>.
		/// </summary>
		protected override void InitializePrototype()
		{
			// Both verbs are added before the base call so the base class builds them into the
			// prototype.
			OriginalTasksCommandVerbs.Add(new Verb(EDIT_GROUP_VERB_ID, Strings.WebServiceConnectorEdit, Strings.WebServiceConnectorEdit, null));
			OriginalTasksCommandVerbs.Add(new Verb(EDIT_TAGS_VERB_ID, Strings.WebServiceTagsEdit, Strings.WebServiceTagsEdit, null));
			base.InitializePrototype();

			DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("OPCGroup.ico"));
		}

		/// <summary>
		/// Gets the index of the small icon associated with this <see cref="ViewController"/>.
		/// </summary>
		/// <value>The index of the small icon associated with this <see cref="ViewController"/>.</value>
		public override int SmallIconIndex
		{
			get
			{
				return DefaultSmallIconIndex;
			}
		}

		#region Verb state

		/// <summary>
		/// Determines whether or not the verb with the specified Verb ID is enabled for this <see cref="ViewController"/>.
		/// </summary>
		/// <param name="verb">The <see cref="Verb"/> that is to be evaluated.</param>
		/// <returns><see langword="true"/> if the verb with the specified identifier is enabled; otherwise, <see langword="false"/>.</returns>
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// Editing the group is always enabled, because the dialog itself opens read-only when
			// the model item is read-only.
			if (verb.Id == EDIT_GROUP_VERB_ID)
			{
				return true;
			}
			else if (verb.Id == EDIT_TAGS_VERB_ID)
			{
				return !IsModelItemReadOnly;
			}
            // Groups can never be turned into a library, while the connector subclass enables this
            // verb.
            if (verb.Id == TaggedObjectHolderTreeNodeViewController.MakeLibraryVerbId)
			{
				return false;
			}
			return base.IsVerbEnabledImpl(verb);
		}

		#endregion

		#region Verb implementation

		/// <summary>
		/// Performs the action associated with the verb with the specified Verb ID.
		/// </summary>
		/// <param name="verbId">The ID of the verb to perform.</param>
		/// <exception cref="ArgumentException"><paramref name="verbId"/> is an invalid verb ID for this <see cref="ViewController"/>.</exception>
		/// <exception cref="InvalidOperationException">No action has been defined for the verb with the specified ID.</exception>
		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == EDIT_GROUP_VERB_ID)
			{
				Edit();
			}
			else if (verbId == EDIT_TAGS_VERB_ID)
			{
				EditTags();
			}
            else
                base.DoVerbImpl(verbId);
		}

        private void EditTags()
        {
            var webServiceGroup = (WebServiceGroup)((Ralvatix.ObjectModel.Trees.ITaggedObjectTreeNode)ModelItem).StoredObject;
            var connectorObject = webServiceGroup.GetConnector();
            // Without a connector there is no endpoint contract to pick operations from, so the
            // dialog is not shown.
            if (connectorObject == null)
            {
                return;
            }

            using (var dialog = new PropertySheetSimpleDialog(IsModelItemReadOnly))
            {
                var control = new WebServiceTagsControl
                {
                    WebServiceContract = connectorObject.GetEndPoint().Contract,
                    WebServiceGroup = webServiceGroup
                };
                dialog.Icon = LR.GetIcon("RemoteComputer.ico");
                dialog.Text = Strings.UpdateWebServiceTags;
                dialog.SetControl(control);
                dialog.Size = new Size(650, 560);
                dialog.ShowInTaskbar = false;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    // The tags are changed only on OK; cancelling leaves the group untouched.
                    UpdateTagDescriptorFromWebServiceItems(webServiceGroup, control.SelectedTags.ToArray());
                }
            }
        }

        /// <summary>
        /// Updates the tag descriptor from web service items.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <param name="items">The items.</param>
        /// <exception cref="Ralvatix.Tools.Utilities.ParameterNullValueException">
        /// The <paramref name="group"/> or <paramref name="items"/> parameter is null.</exception>
        public void UpdateTagDescriptorFromWebServiceItems(WebServiceGroup group, WebServiceTagsControl.SelectedTagItem[] items)
        {
            // Syncs the group's tags with the selected operations in three passes: remove, update,
            // add. The order matters, because the add pass relies on the earlier passes.
            Constraints.ParameterNotNull(group, "group");
            Constraints.ParameterNotNull(items, "items");
            using (var transaction = TransactionSequence.Create(UndoPolicy.Current, string.Format(Strings.WebServiceConnectorUpdateTags, group.GetConnector().Name)))
            {
                // Remove tags that doesn't satisfy our filter.
                group.TagDescriptors.OfType<WebServiceTagDescriptor>()
                    .Where(tag => items.All(item =>
                        (item.Operation.Id != tag.WebSvcOperationId) ||
                        (item.Operation.Id == tag.WebSvcOperationId) && tag.IsOperationChanged(item.Operation)))
                    .ToList().ForEach(tag => group.TagDescriptors.Remove(tag));

                // Update the remaining tags from the operation filter.
                group.TagDescriptors.OfType<WebServiceTagDescriptor>().ToList().ForEach(
                    tag =>
                    {
                        // First cannot throw here, because the remove pass kept only tags that
                        // have a matching item.
                        var item = items.First(i => i.Operation.Id == tag.WebSvcOperationId);
                        tag.Name = item.Name;
                        tag.CallOperationAsynchronously = item.CallAsync;
                    });

                // Create tags from operation that are not there yet.
                items.Where(item => group.TagDescriptors.OfType<WebServiceTagDescriptor>().All(tag => tag.WebSvcOperationId != item.Operation.Id))
                    .Select(item => WebServiceTagDescriptor.Create(group, item.Name, item.CallAsync, item.Operation))
                    .ToList().ForEach(tag => group.TagDescriptors.Add(tag));

                // A null transaction is tolerated, in which case the changes are applied without
                // an undo entry.
                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
        }

		#endregion

        /// <summary>
        /// Performs the action associated with the default edit verb, on the <see cref="ModelItem"/> object.
        /// Implementing classes should override this method to handle their own verb involvement.
        /// </summary>
        protected virtual void Edit()
        {
            WebServiceGroup group = (WebServiceGroup)((Ralvatix.ObjectModel.Trees.ITaggedObjectTreeNode)ModelItem).StoredObject;
            using (ImageList icons = new ImageList())
            using (PropertySheetsDialog dialog = new PropertySheetsDialog(IsModelItemReadOnly))
            {
                icons.Images.Add(LR.GetIcon("Data.ico"));
                icons.Images.Add(LR.GetIcon("ClockWithTag.ico"));

                dialog.Text = Strings.WebServiceGroupSettings;
                dialog.UndoPolicy = UndoPolicy.Current;
                dialog.UndoMessage = Strings.WebServiceGroupChanged;

                dialog.PropertySheetContainerControl.PropertySheetTree.ImageList = icons;
                dialog.ShowInTaskbar = false;

                //call control
                WebServiceCallSettingsControl callSettingsControl = new WebServiceCallSettingsControl(group);
                callSettingsControl.Dock = DockStyle.Fill;
                // Only the call sheet is shown, and it is given index 1, leaving index 0 to the
                // connection sheet in the connector dialog.
                dialog.PropertySheetContainerControl.PropertySheets.Add(callSettingsControl, Strings.WebServiceConnectorCalls, 1);

                dialog.ShowDialog();
            }
        }
	}
}
