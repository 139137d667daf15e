/*
 * Creates OPC alarms-and-events connectors from the new-object wizard. Both Activate overloads let
 * the user pick a server of the AE 1.0 category, with an action that shows the chosen server's
 * status. They then pass the server's ID, program ID, name and computer to AddItem, either
 * directly or once per name produced by the template helper. AddItem builds the connector object,
 * asks for its subscription settings and adds a node only if that dialog is accepted.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ralvatix.Clients.OPCAEClient;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Design;
using Ralvatix.ObjectModel.OPCAEConnector.Design;
using Ralvatix.ObjectModel.OPCAEConnector.Resources;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.Tools;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.OPCAEConnector.Wizards
{
	internal sealed class OPCAEConnectorWizard : NewTaggedObjectWizard
	{
		private readonly string m_helpTopic = "opcae_main";

		public override string Category => Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.NewOPCAEConnectorWizardCategory;

		public override string Description => Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.NewOPCAEConnectorWizardDescription;

		public override bool IsDefault => false;

		public override string HelpTopic => m_helpTopic;

		public OPCAEConnectorWizard()
		{
			LoadIcon(LR.GetIcon("OPCAEConnector.ico"));
			base.MaxQuantity = 100;
		}

		public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
		{
			return ObjectModelConsistency.Check(futureParent, typeof(OPCAEConnectorObject));
		}

		public override void Activate(string name, ObjectTreeNode parentNode)
		{
			Guid[] serverCategories = new Guid[1] { new Guid(Specification.COM_AE_10.ID) };
			using SelectOPCServerDialog selectOPCServerDialog = new SelectOPCServerDialog(serverCategories);
			// Runs when the user asks for server status; it opens the status dialog only if
			// connection info can be read from the current selection.
			selectOPCServerDialog.OPCServerStatusDialogAction = delegate
			{
				if (selectOPCServerDialog.GetConnectionInfo(out var serverInfo))
				{
					using OPCAEServerStatusDialog oPCAEServerStatusDialog = new OPCAEServerStatusDialog(serverInfo, selectOPCServerDialog.ComputerName);
					oPCAEServerStatusDialog.ShowDialog();
				}
			};
			if (selectOPCServerDialog.ShowDialog() == DialogResult.OK)
			{
				// The trailing true makes AddItem open the subscription editor after adding the
				// node.
				AddItem(name, parentNode, selectOPCServerDialog.ServerInfo.Id, selectOPCServerDialog.ServerInfo.ProgramId, selectOPCServerDialog.ServerInfo.Name, selectOPCServerDialog.ComputerName, true);
			}
		}

		public override void Activate(string name, object parentObject, int quantity, Template template)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(parentObject, "parentObject");
			Constraints.CheckNotNull(template, "template");
			TemplateSupportWizardHelper templateSupportWizardHelper = new TemplateSupportWizardHelper();
			// A quantity of zero creates nothing and shows no dialog.
			if (quantity == 0 || template == null)
			{
				return;
			}
			Guid[] serverCategories = new Guid[1] { new Guid(Specification.COM_AE_10.ID) };
			using SelectOPCServerDialog selectOPCServerDialog = new SelectOPCServerDialog(serverCategories);
			selectOPCServerDialog.OPCServerStatusDialogAction = delegate
			{
				if (selectOPCServerDialog.GetConnectionInfo(out var serverInfo))
				{
					using OPCAEServerStatusDialog oPCAEServerStatusDialog = new OPCAEServerStatusDialog(serverInfo, selectOPCServerDialog.ComputerName);
					oPCAEServerStatusDialog.ShowDialog();
				}
			};
			if (selectOPCServerDialog.ShowDialog() == DialogResult.OK)
			{
				string progressDialogTitle = Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.CreatingOPCAEConnetors;
				string itemCreatingMessage = Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.CreatingOPCAEConnector;
				string badTemplateMessage = Ralvatix.ObjectModel.OPCAEConnector.Resources.Strings.CreatingOPCAEConnectorsErrorBadTemplate;
				if (parentObject is ObjectTreeNode parentNode)
				{
					// Every created connector gets the same server arguments, with false so that
					// no editor opens for each one; a parent that is not a tree node creates
					// nothing.
					templateSupportWizardHelper.CreateItems(GetOwnerItemsNames, AddItem, parentNode, quantity, template, progressDialogTitle, itemCreatingMessage, badTemplateMessage, selectOPCServerDialog.ServerInfo.Id, selectOPCServerDialog.ServerInfo.ProgramId, selectOPCServerDialog.ServerInfo.Name, selectOPCServerDialog.ComputerName, false);
				}
			}
		}

		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(parentObject, "parentObject");
			Constraints.CheckNotNull(optionalParams, "optionalParams");
			// Exactly five optional values are expected, in the order ID, program ID, server name,
			// computer name and open-editor flag; any other count, or a parent that is not a node,
			// adds nothing. A value of the wrong type makes its cast throw.
			if (parentObject is ObjectTreeNode primaryParentNode && optionalParams != null && optionalParams.Length == 5)
			{
				Guid optionObject = (Guid)optionalParams[0];
				string optionObject2 = (string)optionalParams[1];
				string optionObject3 = (string)optionalParams[2];
				string optionObject4 = (string)optionalParams[3];
				bool optionObject5 = (bool)optionalParams[4];
				OPCAEConnectorObject oPCAEConnectorObject = OPCAEConnectorObject.Create(name, optionObject, optionObject2, optionObject3, optionObject4);
				using AddSubscriptionDialog addSubscriptionDialog = new AddSubscriptionDialog(primaryParentNode.Nodes, oPCAEConnectorObject);
				if (addSubscriptionDialog.ShowDialog() == DialogResult.OK)
				{
					oPCAEConnectorObject.State = addSubscriptionDialog.State;
					oPCAEConnectorObject.Filter = addSubscriptionDialog.Filter;
					oPCAEConnectorObject.Attributes = addSubscriptionDialog.Attributes;
					primaryParentNode.Nodes.Add(((TaggedObjectTree)primaryParentNode.Tree).CreateNode(addSubscriptionDialog.SubscriptionName, oPCAEConnectorObject));
					if (optionObject5)
					{
						ViewControllers.OPCAESubscriptionViewController.DoSubscriptionEdit(oPCAEConnectorObject);
					}
				}
			}
			// Returns null in every case, including after a node was added.
			return null;
		}
	}
}
