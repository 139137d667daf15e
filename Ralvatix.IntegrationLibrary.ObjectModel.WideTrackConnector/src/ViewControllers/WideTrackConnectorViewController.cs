/*
 * Drives the connector's tree node in the editor: it registers the icon and the new-item and task
 * verbs, decides which verbs are enabled and runs them. The tags verb opens AddWideTrackTagsDialog
 * on the connector's connection string and current tags and, on OK, passes the selected tags to
 * UpdateTagDescriptorsFromWideTrackTags; verification builds the same dialog without showing it
 * and applies its selection the same way. The edit verb shows a property-sheet dialog with
 * database connection and data-retrieval pages. Each instance method reaches the connector by
 * casting ModelItem to ITaggedObjectTreeNode and its StoredObject to WideTrackConnectorObject.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Design;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging;

using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;

using Ralvatix.Tools;
using Ralvatix.Tools.Caching;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;


namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.ViewControllers
{
	internal class WideTrackConnectorViewController : TaggedObjectViewController
	{
		#region Static Methods

		/// <summary>
		/// Static so it can be called with a connector directly; the instance EditTagsVerb passes
		/// the connector of the current node.
		/// </summary>
		public static void EditTagsVerb(WideTrackConnectorObject connector)
		{
			using(AutoWaitCursor waitCursor=new AutoWaitCursor())
			{
				using(AddWideTrackTagsDialog dialog=new AddWideTrackTagsDialog(connector.ConnectionString,connector.GetWideTrackTags(), connector.IsReadOnly))
				{
					// Appends the connector name to the dialog's own title, e.g. a title T and a
					// connector named Line1 give "T - Line1".
					dialog.Text=string.Format("{0} - {1}",dialog.Text,connector.Name);
					// On any result other than OK the connector's tag descriptors are left
					// unchanged.
					if(dialog.ShowDialog()==DialogResult.OK)
					{
						TagInfo[] gridTags=dialog.GetSelectedWideTrackTags();
						try
						{
							connector.UpdateTagDescriptorsFromWideTrackTags(gridTags);
						}
						catch(Exception x)
						{
							// Failures while applying the tags are traced and swallowed, so the
							// error never reaches the caller.
							Log.TraceError(WideTrackClientLog.Trace, x, null, false);
						}
					}
				}
			}
		}

		#endregion

		#region Private Fields

		/// <summary>
		/// Ids matched in IsVerbEnabledImpl and DoVerbImpl to recognise the edit and edit-tags task
		/// verbs registered in InitializePrototype.
		/// </summary>
		private static readonly Guid EditVerbId=new Guid("{62A2E3B8-2BB8-4009-9F4F-B0CD142A58DB}");
		private static readonly Guid EditTagsVerbId=new Guid("{B24C9734-3326-4e1d-97CC-39D1521E18D6}");
		
		#endregion

		#region Public Properties

		public override int SmallIconIndex { get { return DefaultSmallIconIndex; } }

		#endregion

		#region Protected Properties

		protected override TraceSource	TraceSource		{	get{return WideTrackClientLog.Trace;}	}

		#endregion

		#region Protected Methods

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if(verb.Id==EditVerbId)
				return true;
			// Changing tags is offered only when the node is not read-only, while Edit stays
			// enabled; the editor dialog itself receives the connector's IsReadOnly flag.
			if(verb.Id==EditTagsVerbId)
				return !IsModelItemReadOnly;
			if(verb.Id==VerifyVerbId)
				return true;
			return base.IsVerbEnabledImpl(verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if(verbId==EditVerbId)
				DoEditVerb();
			else if(verbId==EditTagsVerbId)
				EditTagsVerb();
			else if(verbId==VerifyVerbId)
			{
				// The base verification runs only when VerifyTagsVerb reports no dialog errors;
				// with errors it stops here.
				if(!VerifyTagsVerb())
					base.DoVerbImpl(verbId);
			}
			else
				base.DoVerbImpl(verbId);
		}

		/// <summary>
		/// Builds the tag dialog without showing it, reads HasErrors, then applies the dialog's
		/// selected tags to the connector. Any exception is traced and swallowed; the result is
		/// false if it occurs before HasErrors was read and keeps the read value if it occurs
		/// later, e.g. while updating descriptors.
		/// </summary>
		private bool VerifyTagsVerb()
		{
			bool hasErrors	= false;
			try
			{
				WideTrackConnectorObject connector=(WideTrackConnectorObject)((ITaggedObjectTreeNode)ModelItem).StoredObject;
				using(AddWideTrackTagsDialog dialog=new AddWideTrackTagsDialog(connector.ConnectionString, connector.GetWideTrackTags(), connector.IsReadOnly))
				{
					hasErrors=dialog.HasErrors;
					TagInfo[] gridTags=dialog.GetSelectedWideTrackTags();
					connector.UpdateTagDescriptorsFromWideTrackTags(gridTags);
				}
			}
			catch (Exception ex)
			{
				Log.TraceError(WideTrackClientLog.Trace, ex, null, false);
			}
			return hasErrors;
		}
		
		protected override void InitializePrototype()
		{
			// The index stored here is what SmallIconIndex returns for nodes of this controller.
			DefaultSmallIconIndex = RegisterSmallIcon(new Icon(LR.GetIcon("WideTrackConnector.ico"), 16, 16));
			#region AdditionalVerbs
			OriginalNewCommandVerbs.Add(new Verb(CreatePresentationVerbId, Strings.View, Strings.View_desc, null));
			OriginalNewCommandVerbs.Add(new Verb(CreateTagVerbId, Strings.Tag, Strings.Tag_desc, null));
			OriginalNewCommandVerbs.Add(new Verb(CreateNotificationVerbId, Strings.Notification, Strings.Notification_desc, null));
			OriginalNewCommandVerbs.Add(new Verb(CreateScriptVerbId,Strings.Script,Strings.Script_desc, null));
			OriginalNewCommandVerbs.Add(new Verb(CreateTaggedObjectVerbId, Strings.Object, Strings.Object_desc, null));
			OriginalNewCommandVerbs.Add(new Verb(CreateFolderVerbId, Strings.Folder, Strings.Folder_desc, null));
			// Edit and EditTags use this class's own ids; the remaining verbs use base-class ids
			// and are handled by the base, except Verify, which DoVerbImpl intercepts.
			OriginalTasksCommandVerbs.Add(new Verb(EditVerbId, Strings.Edit, Strings.EditWideTrackConnectorDescription, null));
			OriginalTasksCommandVerbs.Add(new Verb(EditTagsVerbId, Strings.EditTags, Strings.EditTagsWideTrackConnectorDescription, null));
			OriginalTasksCommandVerbs.Add(new Verb(MakeLibraryVerbId, Strings.MakeLibrary, Strings.MakeLibraryDescription, null));
			OriginalTasksCommandVerbs.Add(new Verb(EditAccessSettingsVerbId, Strings.Access, Strings.AccessDescription, LR.GetIcon("locked.ico")));
			OriginalTasksCommandVerbs.Add(new Verb(Ralvatix.Tools.ViewControllers.ViewController.VerifyVerbId, Strings.Verification, Strings.Verification, LR.GetIcon("Verify.ico")));
			#endregion
		}

		private void DoEditVerb()
		{
			ShowEditor();
		}

		private void ShowEditor()
		{
			WideTrackConnectorObject connector=((WideTrackConnectorObject)((ITaggedObjectTreeNode)ModelItem).StoredObject);
			// The dialog receives the connector's read-only flag and undo policy, with an undo
			// message naming the connector.
			PropertySheetsDialog dialog=new PropertySheetsDialog(connector.IsReadOnly)
			{
				Text=Strings.WideTrackConnectorSettings,
				UndoPolicy=connector.UndoPolicy,
				UndoMessage=StringUtilities.Format(Strings.WideTrackConnectorSettingsChanged,connector.Name)
			};

			ImageList imageList=new ImageList
			{
				ColorDepth=ColorDepth.Depth24Bit,
				ImageSize=new Size(16,16)
			};
			imageList.Images.Add(LR.GetIcon("Database.ico"));
			imageList.Images.Add(LR.GetIcon("ClockWithTag.ico"));
			dialog.PropertySheetContainerControl.PropertySheetTree.ImageList=imageList;
			DataBaseConnectionSettingsControl dbSettingsControl=new DataBaseConnectionSettingsControl(connector);
			// The last argument lines up with the order the icons were added to imageList: 0 for
			// the database icon, 1 for the clock icon.
			dialog.PropertySheetContainerControl.PropertySheets.Add( dbSettingsControl, Strings.DBConnectionControlName, 0);
			dialog.PropertySheetContainerControl.PropertySheets.Add(new InquirySettingsControl(connector), Strings.RetrievingDataSettingsControlName, 1);
			// The finally block disposes the dialog and then the image list even if ShowDialog
			// throws.
			try
			{
				dialog.ShowDialog();
			}
			finally
			{
				dialog.Dispose();
				imageList.Dispose();
			}
		}

		private void EditTagsVerb()
		{
			// Throws InvalidCastException if the node's stored object is not a
			// WideTrackConnectorObject.
			EditTagsVerb((WideTrackConnectorObject) ((ITaggedObjectTreeNode) ModelItem).StoredObject);
		}

		#endregion
	}
}
