/*
 * Creates OPC DA connectors in the object tree, either one at a time or in batches from a name
 * template. Both Activate overloads show a server selection dialog limited to DA 1.0 and 2.0
 * server categories. That dialog carries an action that shows a status dialog for the selected
 * server. Both paths end in AddItem, which creates the connector object and its tree node. Only
 * the single-item path opens the tag editor afterwards.
 */
using System;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCClient.Design;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.Clients.OPCDAClient.Design;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.OPCDAConnector.TagManaging;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.NameTemplates;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Wizards;

namespace Ralvatix.ObjectModel.OPCDAConnector.Wizards
{
	sealed class NewOPCDAConnectorWizard : NewTaggedObjectWizard
	{
		public NewOPCDAConnectorWizard()
		{
			LoadIcon(LR.GetIcon("OPCServer.ico"));
			MaxQuantity = 100;
		}

		public override string Category
		{
			get
			{
				return Strings.NewOPCDAConnectorWizardCategory;
			}
		}

		public override string Description
		{
			get
			{
				return Strings.NewOPCDAConnectorWizardDescription;
			}
		}

		public override bool IsDefault
		{
			get
			{
				return false;
			}
		}

		readonly string m_helpTopic = "opcda_main";

		public override string HelpTopic
		{
			get
			{
				return m_helpTopic;
			}
		}

		/// <summary>
		/// Whether a connector may go under this parent is decided by the object model consistency
		/// rules for OPCDAConnectorObject.
		/// </summary>
		public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
		{
			return ObjectModelConsistency.Check(futureParent, typeof(OPCDAConnectorObject));
		}

		public override void Activate(string name, ObjectTreeNode parentNode)
		{
			using (SelectOPCServerDialog dialog = new SelectOPCServerDialog(new Guid[] { OPCServer.CATID_OPCDAServer10, OPCServer.CATID_OPCDAServer20 }))
			{
				// The status action does nothing unless the dialog can produce connection info for
				// the current selection.
				dialog.OPCServerStatusDialogAction = new SimpleAction(delegate()
					{
						OPCServerInfo connectionInfo;
						if (dialog.GetConnectionInfo(out connectionInfo))
						{
							using (GetOPCServerStatusDialog statusDialog = new GetOPCServerStatusDialog(connectionInfo, dialog.ComputerName))
							{
								statusDialog.ShowDialog();
							}
						}
					});

				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// Passing true as the last argument makes AddItem open the tag editor for the
					// new connector.
					AddItem(name, parentNode, dialog.ServerInfo.Id, dialog.ServerInfo.ProgramId, dialog.ServerInfo.Name, dialog.ComputerName, true);
				}
			}
		}

		/// <summary>
		/// Nothing is created when quantity is 0, when the dialog is cancelled or when the parent
		/// is not a tree node. Otherwise the helper builds the names from the template and calls
		/// AddItem for each one. It passes the selected server's CLSID, ProgID, name and computer,
		/// and false so no tag editor opens per item.
		/// </summary>
		public override void Activate(string name, object parentObject, int quantity, Template template)
		{
			Constraints.CheckNotNullOrEmpty(name, "name");
			Constraints.CheckNotNull(parentObject, "parentObject");
			Constraints.CheckNotNull(template, "template");
			TemplateSupportWizardHelper templateWizardHelper = new TemplateSupportWizardHelper();

			if (quantity == 0 || template == null)
				return;

			using (SelectOPCServerDialog dialog = new SelectOPCServerDialog(new Guid[] { OPCServer.CATID_OPCDAServer10, OPCServer.CATID_OPCDAServer20 }))
			{
				dialog.OPCServerStatusDialogAction = new SimpleAction(delegate()
				{
					OPCServerInfo connectionInfo;
					if (dialog.GetConnectionInfo(out connectionInfo))
					{
						using (GetOPCServerStatusDialog statusDialog = new GetOPCServerStatusDialog(connectionInfo, dialog.ComputerName))
						{
							statusDialog.ShowDialog();
						}
					}
				});

				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					string resolvingAllReferencesMessage = Strings.CreatingOPCDAConnetors;
					string resolvingOneReferenceMessage = Strings.CreatingOPCDAConnetor;
					string errorResolvingReferences = Strings.CreatingOPCDAConnectorsErrorBadTemplate;
					ObjectTreeNode ownerNode = parentObject as ObjectTreeNode;
					if (ownerNode != null)
						templateWizardHelper.CreateItems(GetOwnerItemsNames, AddItem, ownerNode, quantity, template, resolvingAllReferencesMessage,
							resolvingOneReferenceMessage, errorResolvingReferences, dialog.ServerInfo.Id, dialog.ServerInfo.ProgramId, dialog.ServerInfo.Name, dialog.ComputerName, false);
				}
			}
		}

		/// <summary>
		/// optionalParams must hold exactly five values in this order: server CLSID as Guid,
		/// ProgID, server name and computer name as strings, and the edit flag as bool. Any other
		/// count, or a parent that is not a tree node, creates nothing, and a value of the wrong
		/// type throws InvalidCastException from the casts. The result is null in every case.
		/// </summary>
		public override object AddItem(string name, object parentObject, params object[] optionalParams)
		{
			Constraints.CheckNotNull(parentObject, "parentObject");
			ObjectTreeNode parentNode = parentObject as ObjectTreeNode;

			if (parentNode != null && optionalParams != null && optionalParams.Length == 5)
			{
				Guid serverClsId = (Guid)optionalParams[0];
				string serverProgId = (string)optionalParams[1];
				string serverName = (string)optionalParams[2];
				string serverComputer = (string)optionalParams[3];
				bool editVerb = (bool)optionalParams[4];

				OPCDAConnectorObject connector = OPCDAConnectorObject.Create(serverClsId, serverProgId, serverName, serverComputer);
				// The cast requires the parent's tree to be a TaggedObjectTree, which builds the
				// node around the connector.
				parentNode.Nodes.Add(((TaggedObjectTree)parentNode.Tree).CreateNode(name, connector));

				if (editVerb)
				{
					ViewControllers.OPCDAGroupViewController.EditTagsVerb(connector);
				}
			}
			return null;
		}
	}
}
