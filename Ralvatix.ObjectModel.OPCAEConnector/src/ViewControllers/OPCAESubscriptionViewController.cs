/*
 * Controls a subscription node in the project tree. It registers two task verbs, edit settings and
 * edit tags, decides when each verb is enabled and dispatches them. Edit settings opens a
 * property-sheet dialog around a settings control. Edit tags opens a source-selection dialog
 * seeded with the owning connector's server details and the subscription's current sources and
 * areas, then applies the selection. Refresh is enabled only in an imitation project and asks the
 * node's subscription runtime to refresh.
 */
using System;

using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.OPCAEConnector.Design;
using Ralvatix.ObjectModel.OPCAEConnector.Resources;
using System.Diagnostics;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Tools.Logging;

namespace Ralvatix.ObjectModel.OPCAEConnector.ViewControllers
{
    internal class OPCAESubscriptionViewController : Ralvatix.ObjectModel.ViewControllers.TaggedObjectViewController
    {
        /// <summary>
        /// Returns the icon index that InitializePrototype registers from OPCGroup.ico.
        /// </summary>
        public override int SmallIconIndex
        {
            get { return this.DefaultSmallIconIndex; }
        }

        protected override TraceSource TraceSource
        {
            get { return OPCClientLog.Trace; }
        }

        public static void DoSubscriptionEdit(OPCAESubscription subscription)
        {
            Constraints.CheckNotNull(subscription, "subscription");
            // The owning connector supplies the server id, name and computer. The read-only flag
            // is passed through so the dialog can still open for a read-only subscription.
            OPCAEConnectorObject serverObj = subscription.FindOwner();
            using (AddOPCTagsDialog dlg = new AddOPCTagsDialog(
                       serverObj.ServerId,
                       serverObj.ServerName,
                       serverObj.Computer,
                       subscription.GetOPCSourcesFullNames(),
                       subscription.GetOPCAreas(),
                       subscription.IsReadOnly))
            {
                // Only an OK result changes the subscription. Exceptions from SetOPCItems are
                // written to the OPC client trace and not rethrown, so the caller sees no error.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        subscription.SetOPCItems(dlg.GetSelectedSources());
                    }
                    catch (Exception exc)
                    {
                        Log.TraceError(OPCClientLog.Trace, exc);
                    }
                }
            }
        }

        /// <summary>
        /// Edit is always enabled, edit tags only when the model item is writable, and Refresh only
        /// when the current project is an imitation. Every other verb is left to the base class.
        /// </summary>
        protected override bool IsVerbEnabledImpl(Verb verb)
        {
            Project curProject = Project.Instance;

            if (verb.Id == EditVerbId)
                return true;

            if (verb.Id == EditTagsVerbId)
                return !this.IsModelItemReadOnly;

            if (verb.Id == Ralvatix.Tools.ViewControllers.ViewController.RefreshVerbId)
                return curProject.IsImitation;

            return base.IsVerbEnabledImpl(verb);
        }

        /// <summary>
        /// Each handled verb returns early, so the base implementation never also processes it.
        /// </summary>
        protected override void DoVerbImpl(Guid verbId)
        {
            if (verbId == EditVerbId)
            {
                this.DoEditVerb();
                return;
            }

            if (verbId == EditTagsVerbId)
            {
                this.EditTagsVerb();
                return;
            }

            base.DoVerbImpl(verbId);
        }

        protected override void InitializePrototype()
        {
            // Both verbs are added to the task command list before the base initializes the
            // prototype, and the small icon is registered afterwards.
            OriginalTasksCommandVerbs.Add(new Verb(EditVerbId, Strings.EditSubscription, Strings.EditSubscriptionDescription, null));
            OriginalTasksCommandVerbs.Add(new Verb(EditTagsVerbId, Strings.EditTags, Strings.EditTagsOPCAEConnectorDescription, null));

            base.InitializePrototype();
            this.DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("OPCGroup.ico"));
        }

        protected virtual void DoEditVerb()
        {
            // The cast requires ModelItem to be a tagged node storing an OPCAESubscription. Any
            // other stored object throws InvalidCastException.
            OPCAESubscription subscription =
                (OPCAESubscription)((ITaggedObjectTreeNode)this.ModelItem).StoredObject;

            using (PropertySheetsDialog propertyDlg = new PropertySheetsDialog(subscription.IsReadOnly))
            {
                // The image list holds one 16x16 icon at index 0, which the settings sheet is
                // added with. It is disposed once the dialog has closed.
                using (System.Windows.Forms.ImageList imageList = new System.Windows.Forms.ImageList())
                {
                    propertyDlg.Text = Strings.OPCAEConnectorSettingsSubscription;
                    propertyDlg.UndoPolicy = subscription.UndoPolicy;
                    // The undo message is formatted with the subscription name under the current
                    // UI culture.
                    propertyDlg.UndoMessage = String.Format(CultureInfo.CurrentUICulture,
                        Strings.OPCAEConnectorSettingsSubscriptionChanged, subscription.Name);
                    imageList.ColorDepth = ColorDepth.Depth24Bit;
                    imageList.ImageSize = new Size(16, 16);
                    imageList.Images.Add(LR.GetIcon("OPCGroup.ico"));
                    propertyDlg.PropertySheetContainerControl.PropertySheetTree.ImageList = imageList;
                    OPCAESubscriptionSettingsControl propertySheet = new OPCAESubscriptionSettingsControl(subscription);
                    propertyDlg.PropertySheetContainerControl.PropertySheets.Add(propertySheet,
                        Strings.OPCAEServerControlName, 0);
                    // The dialog result is not examined here.
                    propertyDlg.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Does nothing unless the node is a tagged node whose data access is a subscription runtime
        /// (a connector's or a child subscription's).
        /// </summary>
        protected override void DoRefreshVerb()
        {
            ITaggedObjectTreeNode treeNode = this.ModelItem as ITaggedObjectTreeNode;
            if (treeNode != null)
            {
                OPCAESubscriptionRuntime runtime = treeNode.DataAccess as OPCAESubscriptionRuntime;
                if (runtime != null)
                {
                    runtime.Refresh();
                }
            }
        }

        /// <summary>
        /// Uses the same cast as DoEditVerb, then hands off to the static DoSubscriptionEdit.
        /// </summary>
        private void EditTagsVerb()
        {
            DoSubscriptionEdit((OPCAESubscription)((ITaggedObjectTreeNode)this.ModelItem).StoredObject);
        }

        /// <summary>
        /// These fixed GUIDs link each verb across InitializePrototype, IsVerbEnabledImpl and
        /// DoVerbImpl.
        /// </summary>
        private static readonly Guid EditVerbId = new Guid("{CCB9C4F5-502F-41c3-A171-91FEF272B49D}");
        private static readonly Guid EditTagsVerbId = new Guid("{05C21406-DA3D-4d1f-880C-AB0772442A91}");
    }
}
