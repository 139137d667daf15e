/*
 * Drives the tree node of an OPC DA connector. It extends the group controller with a verb that
 * creates a child group and replaces editing with a tabbed settings dialog. InitializePrototype
 * registers that verb and the connector icon. IsVerbEnabledImpl and DoVerbImpl route the verb's id
 * to DoCreateGroupVerb and pass every other id to the base controller.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Ralvatix.ObjectModel.OPCDAConnector.Design;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.Trees;

namespace Ralvatix.ObjectModel.OPCDAConnector.ViewControllers
{
	sealed class OPCDAConnectorViewController : OPCDAGroupViewController
	{
		/// <summary>
		/// Fixed id shared by the registration, enabling and dispatch of the create-group verb.
		/// </summary>
		static readonly Guid CreateGroupVerbId = new Guid("{38D35F62-862C-4e93-9689-BCF07BB2528C}");

		public override int SmallIconIndex
		{
			get
			{
				return DefaultSmallIconIndex;
			}
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (verb.Id == CreateGroupVerbId)
			{
				// Creating a group is allowed only while the connector's model item is writable.
				return !IsModelItemReadOnly;
			}
			return base.IsVerbEnabledImpl(verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == CreateGroupVerbId)
			{
				DoCreateGroupVerb();
			}
			else
			{
				base.DoVerbImpl(verbId);
			}
		}

		protected override void InitializePrototype()
		{
			OriginalNewCommandVerbs.Add(new Verb(CreateGroupVerbId, Strings.CreateGroup, Strings.CreateGroupDescription));
			base.InitializePrototype();
			// The registered index becomes the default that SmallIconIndex returns for connector
			// nodes.
			DefaultSmallIconIndex = ViewController.RegisterSmallIcon(new Icon(LR.GetIcon("OPCServer.ico"), 16, 16));
		}

		void DoCreateGroupVerb()
		{
			// The dialog receives the current child nodes. On OK, a new group takes the dialog's
			// read intervals and refresh flags, is added under this node and is opened straight
			// away in the tag editor. Failures while adding or editing are logged as warnings and
			// not rethrown.
			ObjectTreeNode currentNode = (ObjectTreeNode)ModelItem;
			using (AddOPCGroupDialog dialog = new AddOPCGroupDialog(currentNode.Nodes))
			{
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					OPCDAGroup group = OPCDAGroup.Create();
					group.ReadInterval = dialog.ReadInterval;
					group.ReadAttributesInterval = dialog.ReadAttributesInterval;
					group.IsRefreshEnabled = dialog.IsRefreshEnabled;
					group.IsRefreshAttributesEnabled = dialog.IsRefreshAttributesEnabled;

					try
					{
						currentNode.Nodes.Add(((TaggedObjectTree)currentNode.Tree).CreateNode(dialog.GroupName, group));
						OPCDAGroupViewController.EditTagsVerb(group);
					}
					catch (Exception e)
					{
						Log.TraceWarning(OPCClientLog.Trace, e);
					}
				}
			}
		}

		protected override void DoEditVerb()
		{
			OPCDAConnectorObject connector = (OPCDAConnectorObject)((ITaggedObjectTreeNode)ModelItem).StoredObject;
			// The dialog is read-only for a read-only connector, and it records changes under the
			// connector's undo policy with a message naming the connector. Image list entries 0 to
			// 2 match the image indices passed for the three pages below. The nested using keeps
			// the list alive until the dialog has closed.
			using (PropertySheetsDialog dialog = new PropertySheetsDialog(connector.IsReadOnly))
			{
				using (ImageList imageList = new ImageList())
				{
					dialog.Text = Strings.OPCDAConnectorSettings;
					dialog.UndoPolicy = connector.UndoPolicy;
					dialog.UndoMessage = String.Format(CultureInfo.CurrentUICulture,
						Strings.OPCDAConnectorSettingsChanged, connector.Name);
					imageList.ColorDepth = ColorDepth.Depth24Bit;
					imageList.ImageSize = new Size(16, 16);
					imageList.Images.Add(LR.GetIcon("Database.ico"));
					imageList.Images.Add(LR.GetIcon("ClockWithTag.ico"));
					imageList.Images.Add(LR.GetIcon("TrackSelection.ico"));
					
					dialog.PropertySheetContainerControl.PropertySheetTree.ImageList = imageList;

					OPCDAServerConnectionSettingsControl serverSettingsControl =
						new OPCDAServerConnectionSettingsControl(connector);
					dialog.PropertySheetContainerControl.PropertySheets.Add(
						serverSettingsControl, Strings.OPCDAServerControlName, 0);

					OPCDAGroupSettingsControl groupSettingsControl = new OPCDAGroupSettingsControl(connector);
					dialog.PropertySheetContainerControl.PropertySheets.Add(
						groupSettingsControl, Strings.OPCDAGroupControlName, 1);

					OPCDAServerReinitializationSettingsControl selfRestoringSettingsControl =
						new OPCDAServerReinitializationSettingsControl(connector);
					dialog.PropertySheetContainerControl.PropertySheets.Add(
						selfRestoringSettingsControl, Strings.ReinitializationControlName, 2);

					dialog.ShowDialog();
				}
			}
		}
	}
}
