/*
 * Creates a connector object under a tree node. Activate shows a connection-string dialog, first
 * with MSSQL and an empty string, later with the last accepted entries. Cancelling the dialog
 * returns with nothing created. Each accepted string is tested; a failed test shows an error box
 * and reopens the dialog. On success, a new WideTrackConnectorObject with that connection string
 * is added as a child node and its tag editor is opened.
 */
using System.Windows.Forms;
using DataBase.Tools;
using DataBase.Tools.Forms;
using DataBase.Tools.WT;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;
using Ralvatix.ObjectModel;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Wizards;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.ViewControllers;
using Ralvatix.Tools.HostFramework;
using Ralvatix.Tools.UIBlocks.Wizard;

namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Wizards
{
    class NewWideTrackConnectorWizard : NewTaggedObjectWizard
	{
		readonly string m_helpTopic = "wtconnector";

        /// <summary>
        /// The DMS names offered in the connection-string dialog.
        /// </summary>
        public static readonly string[] SupportedDB = { "MSSQL", "ORACLE" };

        public NewWideTrackConnectorWizard()
		{
			LoadIcon(LR.GetIcon("WideTrackConnector.ico"));
		}

		#region NewTaggedObjectWizard overrides

		public override string Category
		{
			get { return Strings.NewWideTrackConnectorWizardCategory; }
		}

		public override string Description
		{
			get { return Strings.NewWideTrackConnectorWizardDescription; }
		}

		public override bool IsDefault
		{
			get { return false; }
		}
		public override string HelpTopic
		{
			get
			{
				return m_helpTopic;
			}
		}


		public override bool IsValidParentAndChild(ObjectTreeNode futureParent)
		{
			// Decided entirely by ObjectModelConsistency for the connector object type.
			return ObjectModelConsistency.Check(futureParent, typeof(WideTrackConnectorObject));
		}

		public override void Activate(string name, ObjectTreeNode parentNode)
		{
			string dms = "MSSQL";
			string connectionString = string.Empty;

			while (true)
			{
				ConnectionStringWizard connectionStringWizard = new ConnectionStringWizard(dms, connectionString, SupportedDB);
				DialogResult dlgResult = connectionStringWizard.Show();

				if (dlgResult == DialogResult.OK)
				{
					dms = connectionStringWizard.DMSName;
					connectionString = connectionStringWizard.ConnectionString;

					using (ConnectionTest test = new ConnectionTest(connectionStringWizard.ConnectionString,
																	connectionStringWizard.DMSName))
					{
						// Only a No result counts as failure; any other result goes on to create
						// the object.
						if (test.StartTestConnection() == DialogResult.No)
						{
							MessageBox.Show(Strings.ConnectionError, HostConfiguration.Instance.Name, MessageBoxButtons.OK,
										MessageBoxIcon.Hand);
							continue;
						}


						WideTrackConnectorObject wizObj = WideTrackConnectorObject.Create();
						wizObj.ConnectionString = connectionString;
						parentNode.Nodes.Add(((TaggedObjectTree)parentNode.Tree).CreateNode(name, wizObj));

						WideTrackConnectorViewController.EditTagsVerb(wizObj);
					}
					break;
				  }
				else
				{
						return;
				}
			}
		}
		#endregion
	}
}
