using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.WebServiceConnector.Design;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.ObjectModel.WebServiceConnector.VerificationService;
using Ralvatix.ObjectModel.WebServiceConnector.TagManaging;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceConnector.ViewControllers
{
	/// <summary>
	/// Represents an object that has the functionality of a view control for a <see cref="WebServiceConnectorObject"/> class.
	/// </summary>
	/// <threadsafety static="true" instance="true"/>
	internal sealed class WebServiceConnectorViewController : WebServiceGroupViewController
	{
		/// <summary>
		/// Verb ids are matched by value in IsVerbEnabledImpl and DoVerbImpl, so they must stay
		/// stable and distinct from the ids used by the base classes.
		/// </summary>
		internal static readonly Guid CREATE_GROUP_VERB_ID = new Guid("F290001B-5758-42cc-903B-95F73CABE963");
		internal static readonly Guid VERIFY_TAGS_VERB_ID = new Guid("4EF89E60-BE48-45e8-823A-8B59F27C659D");

		/// <summary>
		/// Initializes the prototype of this <see cref="ViewController"/>.
		/// </summary>
		protected override void InitializePrototype()
		{
			// The verb is added before the base call so it is already in the prototype's verb list
			// when the base class initializes it.
			OriginalNewCommandVerbs.Add(new Verb(CREATE_GROUP_VERB_ID, Strings.CreateWebServiceGroup, Strings.CreateWebServiceGroupDescription, null));
			base.InitializePrototype();

			var smallIcon = new Icon(LR.GetIcon("WebSvcConnector.ico"), 16, 16);
			DefaultSmallIconIndex = RegisterSmallIcon(smallIcon);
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
			// Creating a group and verifying tags both change the tree, so they are offered only
			// when the model item can be written.
			if (verb.Id == CREATE_GROUP_VERB_ID)
			{
				return !IsModelItemReadOnly;
			}
			if (verb.Id == VERIFY_TAGS_VERB_ID)
			{
				return !IsModelItemReadOnly;
			}
			// The connector overrides the base class, which disables this verb for plain groups,
			// and always allows it.
			if (verb.Id == TaggedObjectHolderTreeNodeViewController.MakeLibraryVerbId)
			{
				return true;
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
			if (verbId == CREATE_GROUP_VERB_ID)
			{
				CreateGroup();
			}
			else if (verbId == VERIFY_TAGS_VERB_ID)
			{
				VerifyTags();
			}
            else
                base.DoVerbImpl(verbId);
		}

		#endregion

		/// <summary>
		/// Performs the action associated with the default edit verb, on the <see cref="ModelItem"/> object.
		/// Implementing classes should override this method to handle their own verb involvement.
		/// </summary>
		protected override void Edit()
		{
			// The connector dialog adds a connection sheet at index 0 ahead of the call sheet,
			// which the group dialog also shows.
			WebServiceConnectorObject connector = (WebServiceConnectorObject)((Ralvatix.ObjectModel.Trees.ITaggedObjectTreeNode)ModelItem).StoredObject;
			using (ImageList icons = new ImageList())
			using (PropertySheetsDialog dialog = new PropertySheetsDialog(IsModelItemReadOnly))
			{
				icons.Images.Add(LR.GetIcon("Data.ico"));
				icons.Images.Add(LR.GetIcon("ClockWithTag.ico"));

				dialog.Text = Strings.WebServiceConnectorSettings;
				dialog.UndoPolicy = UndoPolicy.Current;
				dialog.UndoMessage = string.Format(Strings.WebServiceConnectorChange, connector.Name);

				dialog.PropertySheetContainerControl.PropertySheetTree.ImageList = icons;


				WebServiceConnectionSettingsControl connectionSettingsControl = new WebServiceConnectionSettingsControl(connector);
				connectionSettingsControl.Dock = DockStyle.Fill;

				dialog.PropertySheetContainerControl.PropertySheets.Add(connectionSettingsControl, Strings.WebServiceConnection,  0);

				// call sheet
				WebServiceCallSettingsControl callSettingsControl = new WebServiceCallSettingsControl(connector);
				callSettingsControl.Dock = DockStyle.Fill;
				callSettingsControl.HelpTopicID = "webservice_connector_settings";
				dialog.PropertySheetContainerControl.PropertySheets.Add(callSettingsControl, Strings.WebServiceConnectorCalls, 1);

				dialog.ShowDialog();
			}
		}

        private void CreateGroup()
        {
            // The new group node is added inside the transaction, so if the dialog is not
            // confirmed with OK, the transaction is disposed without a commit.
            using (var transaction = TransactionSequence.Create(UndoPolicy.Current, Strings.WebServiceGroupCreated))
            using (var dialog = new PropertySheetSimpleDialog(IsModelItemReadOnly))
            {
                var webServiceGroup = WebServiceGroup.Create();
                var webServiceConnectorNode = (ObjectTreeNode)ModelItem;

                // Existing child names are passed in so that the default group name does not
                // collide with a sibling.
                var uniqueName =
                  NameGenerator.GetUniqueName(Strings.WebServiceGroup,
                                                webServiceConnectorNode.ChildItemsAsArray().OfType<INamed>()
                                                               .Select(n => n.Name).ToList());
                var webServiceGroupNode = ((TaggedObjectTree)webServiceConnectorNode.Tree).CreateNode(uniqueName, webServiceGroup);
                webServiceConnectorNode.Nodes.Add(webServiceGroupNode);

                dialog.Text = Strings.WebServiceGroup;
                dialog.Icon = LR.GetIcon("OPCGroup.ico");
                dialog.SetControl(new WebServiceGroupControl(webServiceGroup) { Dock = DockStyle.Fill });
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// The verb runs without a success message, so the user hears nothing when every tag
        /// matches the contract.
        /// </summary>
        private void VerifyTags()
        {
            VerifyTags((WebServiceConnectorObject)((Ralvatix.ObjectModel.Trees.ITaggedObjectTreeNode)ModelItem).StoredObject, false);
        }

        /// <summary>
        /// Checks every tag of the connector and of its sibling groups against the service
        /// contract, and offers to remove those whose operation is gone.
        /// </summary>
        private static void VerifyTags(WebServiceConnectorObject connector, Boolean showSuccessMessage)
        {
            Constraints.ParameterNotNull(connector, "connector");
            var owner = connector.Owner as ObjectTreeNode;
            // A connector that is not attached to a tree node has no groups to scan, so it returns
            // silently.
            if (owner == null)
            {
                return;
            }
            // With no service resolved there is no contract to check against; an empty id means
            // none was selected, and any other id means it was not found.
            if (connector.GetWebService() == null)
            {
                using (var dialog = new MessageDialog(
                    connector.WebServiceId == Guid.Empty
                    ? Strings.WebServiceNotSelected
                    : string.Format(Strings.WebServiceNotFound, connector.WebServiceId)))
                {
                    dialog.ShowDialog();
                }
                return;
            }

            // The connector itself is treated as a group and placed first, followed by the
            // non-folder group nodes that sit beside it under the same owner.
            WebServiceGroup[] webServiceGroups = new WebServiceConnectorObject[] { connector }.Concat(
                owner.Nodes.Where(treeNode => !treeNode.IsFolder)
                    .OfType<ITaggedObjectTreeNode>()
                    .Select(taggedNode => taggedNode.StoredObject).OfType<WebServiceGroup>()).ToArray();
            var wrongTags = new List<WebServiceTagDescriptor>();
            // The progress total counts all tag descriptors, while only WebServiceTagDescriptor
            // entries advance it, so the bar may not reach its end.
            var tagsCount = webServiceGroups.Sum(group => group.TagDescriptors.Count);
            var contract = connector.GetEndPoint().Contract;
            using (var mouse = new AutoWaitCursor())
            using (var longProcess = new LongProcessUI(tagsCount))
            {
                foreach (var tag in webServiceGroups.SelectMany(group => group.TagDescriptors.OfType<WebServiceTagDescriptor>()))
                {
                    // A tag is wrong when no operation in the current contract has its operation
                    // id.
                    if (!contract.Operations.Any(operation => operation.Id == tag.WebSvcOperationId))
                    {
                        wrongTags.Add(tag);
                    }
                    LongProcessUI.DoStep();
                }
            }
            if (wrongTags.Count == 0)
            {
                if (showSuccessMessage)
                {
                    MessageBox.Show(Strings.CheckingTagsWasSuccessful, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return;
            }

            using (var dialog = new ValidateTagsDialog { WrongTags = wrongTags })
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    using (var longProcess = new LongProcessUI(wrongTags.Count))
                    using (var mouse = new AutoWaitCursor())
                    {
                        foreach (var wrongTag in wrongTags)
                        {
                            // Each wrong tag is removed from the group that holds it, the connector or one of its groups.
                            var group = webServiceGroups.FirstOrDefault(g => g.TagDescriptors.Contains(wrongTag));
                            if (group != null)
                            {
                                group.TagDescriptors.Remove(wrongTag);
                                LongProcessUI.DoStep();
                            }
                        }
                        wrongTags.Clear();
                    }
                }
            }
		}
	}
}
