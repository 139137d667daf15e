/*
 * A connector node's view controller adds two commands, Edit and Add Subscription, to those of the
 * subscription controller it derives from. InitializePrototype creates both verbs and registers
 * the node icon, and IsVerbEnabledImpl and DoVerbImpl match verb ids against the two fields,
 * passing any other id to the base class. Edit opens a property-sheet dialog with connection and
 * reinitialization pages for the connector stored in the node. Add Subscription collects a name,
 * state, filter and attributes, builds an OPCAESubscription, adds it as a child node and opens its
 * editor; failures are logged and shown in a message box.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.Clients.OPCAEClient;
using Ralvatix.ObjectModel.OPCAEConnector.Design;
using Ralvatix.ObjectModel.OPCAEConnector.Resources;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Security;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.OPCAEConnector.ViewControllers
{
	/// <summary>
	/// Adds Edit and Add Subscription commands to the connector node, on top of the subscription
	/// commands it inherits.
	/// </summary>
	internal sealed class OPCAEConnectorViewController : OPCAESubscriptionViewController
	{
		/// <summary>
		/// The same static id is used when the verb is created and when it is enabled or
		/// dispatched, so matching works by id and not by display text.
		/// </summary>
		private static readonly Guid EditVerbId = new Guid("31665b00-3cd4-4a08-bf14-37861f2bfc81");

		private static readonly Guid AddSubscriptionVerbId = new Guid("332c13e9-9462-4259-baa3-974144a0b057");

		/// <summary>
		/// The index is set by InitializePrototype, so it holds the connector icon only after that
		/// call has run.
		/// </summary>
		public override int SmallIconIndex => base.DefaultSmallIconIndex;

		protected override TraceSource TraceSource => OPCAEClientLog.Trace;

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (verb.Id == EditVerbId)
			{
				return true;
			}
			if (verb.Id == AddSubscriptionVerbId)
			{
				// Edit is always available, because the dialog opens read-only when the connector
				// is read-only; adding needs a writable item.
				return !IsModelItemReadOnly;
			}
			return base.IsVerbEnabledImpl(verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == EditVerbId)
			{
				// The cast requires the node's stored object to be an OPCAEConnectorObject; any
				// other type throws InvalidCastException here.
				DoEditVerb((OPCAEConnectorObject)((ITaggedObjectTreeNode)base.ModelItem).StoredObject);
			}
			else if (verbId == AddSubscriptionVerbId)
			{
				DoAddSubscriptionVerb((OPCAEConnectorObject)((ITaggedObjectTreeNode)base.ModelItem).StoredObject);
			}
			else
			{
				base.DoVerbImpl(verbId);
			}
		}

		protected override void InitializePrototype()
		{
			// The verbs are added before base.InitializePrototype so they are part of the list the
			// base class sets up.
			base.OriginalTasksCommandVerbs.Add(new Verb(EditVerbId, Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.Edit, Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.EditOPCAEConnectorDescription, null));
			base.OriginalTasksCommandVerbs.Add(new Verb(AddSubscriptionVerbId, Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.AddSubscription, Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.AddSubscriptionDescription, null));
			base.InitializePrototype();
			// The index returned by RegisterSmallIcon is stored and later read through
			// SmallIconIndex.
			base.DefaultSmallIconIndex = ViewController.RegisterSmallIcon(new Icon(LR.GetIcon("OPCAEConnector.ico"), 16, 16));
		}

		/// <summary>
		/// Both the dialog and the image list are disposed when the method returns; the result of
		/// ShowDialog is not read.
		/// </summary>
		private void DoEditVerb(OPCAEConnectorObject connector)
		{
			using PropertySheetsDialog propertySheetsDialog = new PropertySheetsDialog(connector.IsReadOnly);
			using ImageList imageList = new ImageList();
			propertySheetsDialog.Text = Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.OPCAEConnectorSettings;
			propertySheetsDialog.UndoPolicy = connector.UndoPolicy;
			// The undo message is formatted with the connector's name in the current UI culture.
			propertySheetsDialog.UndoMessage = string.Format(CultureInfo.CurrentUICulture, Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.OPCAEConnectorSettingsChanged, connector.Name);
			imageList.ColorDepth = ColorDepth.Depth24Bit;
			imageList.ImageSize = new Size(16, 16);
			// The image order matches the indexes 0 and 1 given to the two property sheets below.
			imageList.Images.Add(LR.GetIcon("Database.ico"));
			imageList.Images.Add(LR.GetIcon("TrackSelection.ico"));
			propertySheetsDialog.PropertySheetContainerControl.PropertySheetTree.ImageList = imageList;
			OPCAEServerConnectionSettingsControl value = new OPCAEServerConnectionSettingsControl(connector);
			propertySheetsDialog.PropertySheetContainerControl.PropertySheets.Add(value, Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.OPCAEServerControlName, 0);
			OPCAEServerReinitializationSettingsControl value2 = new OPCAEServerReinitializationSettingsControl(connector);
			propertySheetsDialog.PropertySheetContainerControl.PropertySheets.Add(value2, Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.ReinitializationControlName, 1);
			propertySheetsDialog.ShowDialog();
		}

		public void DoAddSubscriptionVerb(OPCAEConnectorObject owner)
		{
			// The dialog receives the same child collection that the new node is added to below.
			ObjectTreeNode objectTreeNode = (ObjectTreeNode)base.ModelItem;
			using AddSubscriptionDialog addSubscriptionDialog = new AddSubscriptionDialog(objectTreeNode.Nodes, Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.Subscription, owner);
			if (addSubscriptionDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}
			// The subscription object is built before the try block, so a failure while adding
			// leaves it unattached to the tree.
			OPCAESubscription oPCAESubscription = OPCAESubscription.Create(addSubscriptionDialog.SubscriptionName, addSubscriptionDialog.State, addSubscriptionDialog.Filter, addSubscriptionDialog.Attributes);
			// A node added beyond the license throws LicenseException; the user is told, and the
			// subscription object is not added.
			try
			{
				objectTreeNode.Nodes.Add(((TaggedObjectTree)objectTreeNode.Tree).CreateNode(addSubscriptionDialog.SubscriptionName, oPCAESubscription));
				// The editor opens only after Add has succeeded; if Add throws, control jumps to a
				// catch block and DoSubscriptionEdit is skipped.
				DoSubscriptionEdit(oPCAESubscription);
			}
			catch (LicenseException ex)
			{
				OPCAEClientLog.Trace.TraceData(TraceEventType.Information, 0, ex);
				// The user's Yes or No answer is not read here.
				MessageBox.Show(ex.Message + Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.AddUnlicensedTagsQuestion, HostConfiguration.Instance.Name, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
			}
			catch (Exception e)
			{
				// Any other exception is traced as a warning and shown with an OK button only.
				Log.TraceWarning(OPCAEClientLog.Trace, e, null);
				MessageBox.Show(e.Message, HostConfiguration.Instance.Name, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, UIUtilities.CreateMessageBoxOptions(null));
			}
		}
	}
}
