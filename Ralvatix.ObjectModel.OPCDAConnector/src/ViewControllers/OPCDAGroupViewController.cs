/*
 * Tree controller for an OPC DA group that adds two task verbs. Edit opens a property-sheet dialog
 * for the group's settings, and Edit Tags opens the OPC tag browser and rebuilds the group's tag
 * descriptors from the chosen items. Both resolve the group from the model item's StoredObject.
 * Edit stays enabled for read-only groups and passes the read-only flag on to its dialog, while
 * Edit Tags is disabled for them.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;

using System.Windows.Forms;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Clients.OPCClient;
using Ralvatix.Clients.OPCDAClient;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.OPCDAConnector.Resources;
using Ralvatix.ObjectModel.OPCDAConnector.Design;

namespace Ralvatix.ObjectModel.OPCDAConnector.ViewControllers
{
	internal class OPCDAGroupViewController:
		Ralvatix.ObjectModel.ViewControllers.TaggedObjectViewController
	{
		/// <summary>
		/// These ids tie the verbs registered in InitializePrototype to the checks in
		/// IsVerbEnabledImpl and DoVerbImpl.
		/// </summary>
		private static readonly Guid EditVerbId = new Guid("{CCB9C4F5-502F-41c3-A171-91FEF272B49D}");
		private static readonly Guid EditTagsVerbId = new Guid("{05C21406-DA3D-4d1f-880C-AB0772442A91}");

		public override int SmallIconIndex
		{
			get
			{
				return this.DefaultSmallIconIndex;
			}
		}

		/// <summary>
		/// Override it in derived classes for get trace component
		/// </summary>
		protected override TraceSource TraceSource
		{
			get
			{
				return OPCClientLog.Trace;
			}
		}

		/// <summary>
		/// Public and static so tag editing can run with only a group at hand; the dialog starts
		/// from the group's current items and its connector's server id, name and computer.
		/// </summary>
		public static void EditTagsVerb(OPCDAGroup group)
		{
			OPCDAConnectorObject connector = group.FindOwner();
			
			OPCItem [] selectedItems = null;

			using(AddOPCTagsDialog dlg = new AddOPCTagsDialog(
				connector.ServerId,
				connector.ServerName,
				connector.Computer,
				group.GetOPCItems(),
				group.LangIdAsInt,
				group.IsReadOnly))
			{
				if(dlg.ShowDialog() == DialogResult.OK)
				{
					selectedItems = dlg.GetSelectedOPCItems();
				}
			}

			// Null means the dialog was closed without OK or returned no list, so the group is
			// left unchanged.
			if(selectedItems == null)
			{
				return;
			}

			try
			{
				group.UpdateTagDescriptorsFromOPCDATags(selectedItems);
			}
			catch(Exception ex)
			{
                // Update failures are logged to the OPC client trace and not rethrown, so the verb
                // ends without an error reaching its caller.
                Log.TraceError(OPCClientLog.Trace, ex, null);
			}
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if(verb.Id == EditVerbId)
			{
				return true;
			}
			if(verb.Id == EditTagsVerbId)
			{
				return !this.IsModelItemReadOnly;
			}

			return base.IsVerbEnabledImpl (verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if(verbId == EditVerbId)
			{
				DoEditVerb();
				return;
			}
			if(verbId == EditTagsVerbId)
			{
				this.EditTagsVerb();
				return;
			}
			base.DoVerbImpl (verbId);
		}

		protected override void InitializePrototype()
		{
			OriginalTasksCommandVerbs.Add(new Verb(
				EditVerbId,
				Strings.Edit,
				Strings.EditOPCDAConnectorDescription,
				null));

			OriginalTasksCommandVerbs.Add(new Verb(
				EditTagsVerbId,
				Strings.EditTags,
				Strings.EditTagsOPCDAConnectorDescription,
				null));

			base.InitializePrototype ();

			DefaultSmallIconIndex = ViewController.RegisterSmallIcon(LR.GetIcon("OPCGroup.ico"));
		}

		protected virtual void DoEditVerb()
		{
			OPCDAGroup group = (OPCDAGroup)((Ralvatix.ObjectModel.Trees.ITaggedObjectTreeNode)this.ModelItem).StoredObject;

			using(PropertySheetsDialog dlg = new PropertySheetsDialog(group.IsReadOnly))
			{
				using(ImageList imageList = new ImageList())
				{
					dlg.Text = Strings.OPCDAConnectorSettings;

					// The dialog uses the group's undo policy and an undo message naming the group
					// for the changes it applies.
					dlg.UndoPolicy = group.UndoPolicy;
					dlg.UndoMessage = string.Format(CultureInfo.CurrentUICulture, Strings.OPCDAConnectorSettingsChanged,
						group.Name);

					imageList.ColorDepth = ColorDepth.Depth24Bit;
					imageList.ImageSize = new Size(16,16);

					// The single icon sits at index 0, the image index given to the settings sheet
					// below.
					imageList.Images.Add(LR.GetIcon("ClockWithTag.ico"));

					dlg.PropertySheetContainerControl.PropertySheetTree.ImageList = imageList;

					OPCDAGroupSettingsControl ctrl = new OPCDAGroupSettingsControl(group);

					dlg.PropertySheetContainerControl.PropertySheets.Add( 
						ctrl, 
						Strings.OPCDAGroupControlName, 
						0);

					dlg.ShowDialog(); 
				}
			}
		}

		private void EditTagsVerb()
		{
			EditTagsVerb((OPCDAGroup)((Ralvatix.ObjectModel.Trees.ITaggedObjectTreeNode)this.ModelItem).StoredObject);
		}
	}
}
