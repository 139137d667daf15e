using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCHDAClient;
using Ralvatix.Clients.OPCHDAClient.Design;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.ObjectModel.OPCHDAConnector.Design;
using Ralvatix.ObjectModel.OPCHDAConnector.Resources;
using Ralvatix.ObjectModel.OPCHDAConnector.TagManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.OPCHDAConnector.ViewControllers
{
    /// <summary>
    /// Provides specific user interface (UI) element support for an object in a set, such as a list item, when its domain-specific properties have been defined.
    /// </summary>
    internal sealed class OPCHDAConnectorViewController : TaggedObjectViewController
    {
        // IDs of the verbs that allows you edit settings of OPCHDAConnectorObject.
        private static readonly Guid EditVerbId = new Guid(@"31660B00-3CD4-4a08-BF14-37861F2BFC81");
        private static readonly Guid EditTagsVerbId = new Guid(@"352C13E9-9462-4259-BAA3-974144A0B057");

        /// <summary>
        /// Gets the index of the small icon.
        /// </summary>
        /// <value>The icon's index.</value>
        public override int SmallIconIndex
        {
            get { return DefaultSmallIconIndex; }
        }

        /// <summary>
        /// Gets the trace source.
        /// </summary>
        /// <value>
        /// The trace source.
        /// </value>
        protected override TraceSource TraceSource => OPCHDAClientLog.Trace;

        /// <summary>
        /// Determines whether the verb is enabled.
        /// </summary>
        /// <param name = "verb">The verb.</param>
        /// <returns> true if the verb is enabled, false if it is disabled. </returns>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb.Id == EditVerbId)
            {
                return true;
            }

            if (verb.Id == EditTagsVerbId)
            {
                // Tags can only be edited on a writable item, whereas settings can always be
                // opened, because the settings dialog takes the read-only flag itself.
                return !IsModelItemReadOnly;
            }

            return base.IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// Invokes the specified verb.
        /// </summary>
        /// <param name = "verbId">The verb id.</param>
        protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == EditVerbId)
            {
                // Assumes the model item is a tagged tree node holding a connector; any other kind
                // throws an invalid cast.
                var connector = (OPCHDAConnectorObject) ((ITaggedObjectTreeNode) ModelItem).StoredObject;

                DoEditVerb(connector);
            }
            else if (verbId == EditTagsVerbId)
            {
                var connector = (OPCHDAConnectorObject) ((ITaggedObjectTreeNode) ModelItem).StoredObject;

                EditTagsVerb(connector);
            }
            else
            {
                base.DoVerbImpl(verbId);
            }
        }

        /// <summary>
        /// Initializes the prototype.
        /// </summary>
        protected override void InitializePrototype()
        {
            OriginalTasksCommandVerbs.Add(new Verb(EditVerbId,
                Strings.Edit,
                Strings.EditOPCHDAConnectorDescription,
                null));

            OriginalTasksCommandVerbs.Add(new Verb(EditTagsVerbId,
                Strings.EditTags,
                Strings.EditTagsOPCHDAConnectorDescription,
                null));

            // Own verbs are added before the base initialization runs, so they sit ahead of any
            // verbs the base class adds.
            base.InitializePrototype();

            DefaultSmallIconIndex = RegisterSmallIcon(new Icon(LR.GetIcon(@"OPCHDAConnector.ico"), 16, 16));
        }

        /// <summary>
        /// Does the edit verb.
        /// </summary>
        /// <param name="connector">The connector.</param>
        private void DoEditVerb(OPCHDAConnectorObject connector)
        {
            using (var form = new PropertySheetsDialog(connector.IsReadOnly))
            {
                using (var imageList = new ImageList())
                {
                    form.Text = Strings.OPCHDAConnectorSettings;
                    form.UndoPolicy = connector.UndoPolicy;
                    // The undo entry names the connector so the user can tell which connector's
                    // settings changed.
                    form.UndoMessage = string.Format(CultureInfo.CurrentUICulture, Strings.OPCHDAConnectorSettingsChanged, connector.Name);

                    imageList.ColorDepth = ColorDepth.Depth24Bit;
                    imageList.ImageSize = new Size(16, 16);
                    imageList.Images.Add(LR.GetIcon(@"Database.ico"));
                    // The order matters: the sheets below refer to these images by index, 0 for
                    // the database icon and 1 for track selection.
                    imageList.Images.Add(LR.GetIcon(@"TrackSelection.ico"));

                    form.PropertySheetContainerControl.PropertySheetTree.ImageList = imageList;


                    var connectionSettingsControl = new OPCHDAServerConnectionSettingsControl(connector);
                    form.PropertySheetContainerControl.PropertySheets.Add(connectionSettingsControl,
                        Strings.OPCHDAServerControlName, 0);

                    var reinitControl = new OPCHDAServerReinitializationSettingsControl(connector);
                    form.PropertySheetContainerControl.PropertySheets.Add(reinitControl, Strings.ReinitializationControlName,1);

                    form.ShowDialog();
                }
            }
        }

        
        /// <summary>
        /// Edit the verb of tags.
        /// </summary>
        /// <param name="connector">The connector object.</param>
        public static void EditTagsVerb(OPCHDAConnectorObject connector)
        {
            // Remains null when the dialog is cancelled, which the check below turns into no
            // change at all.
            OPCHDATagItem[] opcItems = null;
            using (var addOpcTagsDialog = new AddOPCTagsDialog(connector.ServerId, connector.ServerName,
                connector.Computer, connector.GetOPCItems(), false))
            {
                if (addOpcTagsDialog.ShowDialog() == DialogResult.OK)
                {
                    opcItems = addOpcTagsDialog.GetSelectedOPCItems();
                }
            }

            if (opcItems == null)
            {
                return;
            }

            try
            {
                // A failed update is only logged; the dialog is already closed and the user gets
                // no message.
                connector.UpdateTagDescriptorsFromOPCHDATags(opcItems);
            }
            catch (Exception e)
            {
                Log.TraceError(OPCHDAClientLog.Trace, e);
            }
        }
    }

    #region Helper classes

    /// <summary>
    /// Provides tag specific user interface (UI) element support for an object in a set.
    /// </summary>
    internal sealed class OPCHDACSystemTagDescriptorViewController : TagDescriptorViewController
    {
        /// <summary>
        /// Gets a value indicating whether the name of the tag descriptor can be edited.
        /// </summary>
        /// <value>Always false.</value>
        public override bool IsNameEditable
        {
            get { return false; }
        }

        /// <summary>
        /// Gets the index of the small icon.
        /// </summary>
        /// <value>The index.</value>
        public override int SmallIconIndex
        {
            get { return DefaultSmallIconIndex; }
        }

        /// <summary>
        /// Determines whether the verb is enabled.
        /// </summary>
        /// <param name="verb">The verb.</param>
        /// <returns> true if the verb is enabled, false if it is disabled. </returns>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            // Delete is always disabled, so these system tag descriptors cannot be removed.
            if (verb.Id == ViewController.DeleteVerbId)
            {
                return false;
            }

            return base.IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// Initializes the prototype.
        /// </summary>
        protected override void InitializePrototype()
        {
            base.InitializePrototype();

            DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon(@"SystemTag.ico"));
        }

        /// <summary>
        /// Gets or sets the name of the model item.
        /// </summary>
        /// <value>The name of the tag descriptor.</value>
        public override string Name
        {
            get { return TagDescriptor.Name; }
            set
            {
                // Setting the current name again, or renaming to "System", is accepted but changes
                // nothing; any other name is rejected through the read-only check.
                if (!TagDescriptor.Name.Equals(value))
                {
                    if (value != @"System")
                    {
                        Constraints.CheckNotIsReadOnly(true, @"Name");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Provides tag specific user interface (UI) element support for an object in a set.
    /// </summary>
    internal sealed class OPCHDATagDescriptorViewController : TagDescriptorViewController
    {
        // ID of the verb that shows the stored history of the tag.
        private static readonly Guid LoadHistoryVerbId = new Guid(@"{9BA0F867-1D5D-4418-B510-B2A7A472979D}");

        /// <summary>
        /// Gets the index of the small icon.
        /// </summary>
        /// <value>The index.</value>
        public override int SmallIconIndex
        {
            get { return DefaultSmallIconIndex; }
        }

        /// <summary>
        /// Initializes the prototype.
        /// </summary>
        protected override void InitializePrototype()
        {
            base.InitializePrototype();

            DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon(@"OPCTag.ico"));

            OriginalTasksCommandVerbs.Add(new Verb(LoadHistoryVerbId,
                Strings.LoadHistoryVerb,
                Strings.LoadHistoryVerbDescription,
                null));
        }

        /// <summary>
        /// Invokes the specified verb.
        /// </summary>
        /// <param name="verbId">The verb id.</param>
        protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == LoadHistoryVerbId)
            {
                DoLoadHistoryVerb();
            }
            else
            {
                base.DoVerbImpl(verbId);
            }
        }

        /// <summary>
        /// Does the load history verb.
        /// </summary>
        private void DoLoadHistoryVerb()
        {
            //коннектор для получения истории 
            if (ModelItemOwner == null)
            {
                // History is read through the owning connector, so a tag with no owner cannot be
                // previewed.
                throw new InvalidOperationException(Strings.OPCHDAConnectorCannotGetData);
            }

            var ownerNode = (TaggedObjectPrimaryTreeNode) ModelItemOwner;

            //коннектор из которого читается история
            if (ownerNode.StoredObject is OPCHDAConnectorObject connectorObject)
            {
                // A separate runtime is created just for this preview; if the cast fails, no
                // preview is shown.
                var connectorRuntime =
                    connectorObject.CreateRuntimeObject(ownerNode) as OPCHDAConnectorRuntime;

                if (connectorRuntime != null)
                {
                    // The helper and runtime live only for the lifetime of this modal form.
                    using (connectorRuntime)
                    using (var form = new PreviewHistoryForm(new OPCHDATagLoadHistoryHelper(connectorRuntime,
                        (OPCHDATagDescriptor) ModelItem), null, true))
                    {
                        form.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Determines whether the verb is enabled.
        /// </summary>
        /// <param name="verb">The verb.</param>
        /// <returns> true if the verb is enabled, false if it is disabled. </returns>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            if (verb == null)
            {
                throw new ArgumentNullException(@"verb", Strings.ArgumentNull);
            }

            if (verb.Id == LoadHistoryVerbId)
            {
                // Preview is offered only on writable tags.
                return !IsModelItemReadOnly;
            }

            return base.IsVerbEnabledImpl(verb);
        }
    }
    #endregion
}
