/*
 * Drives the tree node of a DA tag group, with two verbs of its own: one edits the group's call
 * settings and one edits which WideTrack tags the group holds. EditTags resolves the connector and
 * its web service, then fills a tag-picker control from the group's current descriptors and shows
 * it in a dialog. When the dialog returns OK, UpdateTagDescriptorFromWebServiceItems brings the
 * descriptors into line with the checked items inside one undoable transaction. The edit-tags verb
 * id is internal, so WebServiceWideTrackDATagNotFoundTrouble can invoke it from outside the
 * controller.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Collections.Generic;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UndoServices;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.ObjectModel.WebServiceWideTrack;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrack.Types;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Design;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Exceptions;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers
{
	/// <summary>
	/// Контроллер отображения объекта представляющего узел иерархии тегов.
	/// </summary>
	internal class WebServiceWideTrackDAGroupViewController : TaggedObjectViewController
	{
		#region Число для описания теневых идентификаторов команд контроллера

		internal static readonly Guid EDIT_GROUP_VERB_ID = new Guid( "15144C49-1F0E-4c9c-BF84-369CE3ADDD47" );
		/// <summary>
		/// Also run by WebServiceWideTrackDATagNotFoundTrouble.Fix through the controller of the
		/// trouble owner's Owner.
		/// </summary>
		internal static readonly Guid EDIT_TAGS_VERB_ID = new Guid( "0D623B27-0FE7-4370-8711-BAA304A9168C" );

		#endregion

		#region Overrides of TaggedObjectViewController members

		protected override void InitializePrototype()
		{
			OriginalTasksCommandVerbs.Add( new Verb( EDIT_GROUP_VERB_ID, Strings.WebServiceWideTrackConnectorEdit, Strings.WebServiceWideTrackConnectorEdit ) );
			OriginalTasksCommandVerbs.Add( new Verb( EDIT_TAGS_VERB_ID, Strings.WebServiceWideTrackTagsEdit, Strings.WebServiceWideTrackTagsEdit ) );
			base.InitializePrototype();
			DefaultSmallIconIndex = RegisterSmallIcon( LR.GetIcon( @"OPCGroup.ico" ) );
		}

		public override int SmallIconIndex
		{
			get
			{
				return DefaultSmallIconIndex;
			}
		}

		public override Guid DefaultVerb
		{
			get
			{
				return EDIT_GROUP_VERB_ID;
			}
		}

		protected override bool IsVerbEnabledImpl( Verb verb )
		{
			// Group editing stays enabled on read-only items, because Edit opens its dialog
			// read-only in that case; tag editing needs a writable item.
			if( verb.Id == EDIT_GROUP_VERB_ID )
				return true;

			if( verb.Id == EDIT_TAGS_VERB_ID )
				return ! IsModelItemReadOnly;

            // The library-making verb inherited from the tagged-object node is switched off for
            // these groups; any other verb falls through to the base controller.
            if (verb.Id == TaggedObjectHolderTreeNodeViewController.MakeLibraryVerbId)
                return false;


			return base.IsVerbEnabledImpl( verb );
		}

		protected override void DoVerbImpl( Guid verbId )
		{
			if( verbId == EDIT_GROUP_VERB_ID )
			{
				Edit();
				return;
			}

			if( verbId == EDIT_TAGS_VERB_ID )
			{
				EditTags();
				return;
			}

			base.DoVerbImpl( verbId );
		}

		#endregion

		protected virtual void Edit()
		{
			var group = (WebServiceWideTrackDAGroup)((ITaggedObjectTreeNode)ModelItem).StoredObject;

			// The image list's using block encloses the dialog's, so the images stay alive until
			// the dialog has been disposed.
			using( var imageList = new ImageList() )
			{
				using( var dialog = new PropertySheetsDialog( IsModelItemReadOnly ) )
				{
					imageList.Images.Add( LR.GetIcon( @"Data.ico" ) );
					imageList.Images.Add( LR.GetIcon( @"ClockWithTag.ico" ) );
					dialog.Text = Strings.WebServiceWideTrackGroupSettings;
					dialog.UndoPolicy = UndoPolicy.Current;
					dialog.UndoMessage = Strings.WebServiceWideTrackConnectorChanged;
					dialog.PropertySheetContainerControl.PropertySheetTree.ImageList = imageList;
					dialog.ShowInTaskbar = false;

					// The dialog gets a single property sheet, the call settings of the group
					// taken from the node's StoredObject.
					var callSettingsControl = new WebServiceWideTrackDACallSettingsControl( group )
					                          	{ Dock = DockStyle.Fill, HelpTopicID = @"EditWebServiceWideTrackDAConnectorTagsGroup" };
					dialog.PropertySheetContainerControl.PropertySheets.Add( callSettingsControl, Strings.WebServiceConnectorCalls, 1 );

					dialog.ShowDialog();
				}
			}
		}

		private void EditTags()
		{
			var group = (WebServiceWideTrackDAGroup)((ITaggedObjectTreeNode)ModelItem).StoredObject;
			WebServiceWideTrackDAConnectorObject connector = group.GetConnector();
			// With no connector the verb silently does nothing.
			if( connector == null )
				return;

			IWebSvcService webSvcService = connector.GetWebService();
			if( webSvcService == null )
			{
				// An empty WebServiceId shows the "not selected" message; otherwise the "not
				// found" message is shown with the id that could not be resolved.
				using( var dialog = new MessageDialog( ( connector.WebServiceId == Guid.Empty ) ? Strings.WebServiceNotSelected : String.Format( Strings.WebServiceNotFound, connector.WebServiceId ) ) )
					dialog.ShowDialog();

				return;
			}

			// The configuration object is taken from the web service and disposed after the dialog
			// closes.
			using( var conf = (IWtWebServiceConfiguration)webSvcService.GetService( typeof( IWtWebServiceConfiguration ) ) )
			{
				using( var dialog = new PropertySheetSimpleDialog( IsModelItemReadOnly ) )
				{
					var tagEditorControl = new SelectWideTrackTagsControl
					                       	{ WebServiceConfiguration = conf, MetadataEndPointId = connector.MetadataEndPointId, WorkEndPointId = connector.OperationalEndPointId, LogTrace = WebServiceWideTrackDAConnectorLog.Trace };

					// Seeds the picker with one checked item per existing DA descriptor, carrying
					// its tag id, full path and non-service attributes; each attribute's value
					// type is converted to a WideTrack type id.
					foreach( SelectWideTrackTagsControl.CheckedTagItem item in group.TagDescriptors.OfType<WebServiceWideTrackDATagDescriptor>().Select(
						tag => new SelectWideTrackTagsControl.CheckedTagItem( new WtTagItem( tag.WideTrackTagId, tag.FullPath ) )
						       	{
						       		Attributes =
						       			tag.GetAttributeDescriptorsExceptService().Select(
						       				attr => new WtTagAttributeItem( attr.Name, (int)WtTypeConverterHelper.GetWtTypeId( attr.ValueType ), attr.IsValueReadOnly ) ).ToArray()
						       	} ) )
						tagEditorControl.CheckedItems.Add( item );

					dialog.Icon = LR.GetIcon( @"Database.ico" );
					dialog.Text = String.Format( @"{0} - {1}", Strings.WebServiceWideTrackTagsEdit, connector.Name );
					dialog.SetControl( tagEditorControl );
					dialog.Size = new Size( 700, 550 );
					dialog.ShowInTaskbar = false;

					// Any result other than OK leaves the descriptors untouched.
					if( dialog.ShowDialog() == DialogResult.OK )
						UpdateTagDescriptorFromWebServiceItems( group, tagEditorControl.CheckedItems );
				}
			}

		}

		/// <summary>
		/// Reconciles the group's descriptors with the checked items. Example: descriptors A
		/// (unchanged), B (attributes changed) and C (unchecked), with items A, B and D checked. B
		/// and C are removed; A keeps its descriptor and only gets a new FullPath; B and D get
		/// newly created descriptors. With no checked items, every descriptor is removed.
		/// </summary>
		private void UpdateTagDescriptorFromWebServiceItems( WebServiceWideTrackDAGroup group, ICollection<SelectWideTrackTagsControl.CheckedTagItem> checkedItems )
		{
			Constraints.ParameterNotNull( group, "group" );
			Constraints.ParameterNotNull( checkedItems, "checkedItems" );

			// All removals and additions go into one transaction, named with the connector's name,
			// so they form one step under the current undo policy.
			using(TransactionSequence transaction = TransactionSequence.Create(UndoPolicy.Current, string.Format(Strings.WebServiceWideTrackConnectorUpdateTags, group.GetConnector().Name)))
			{
				var tagsToRemove = new List<WebServiceWideTrackDATagDescriptor>();

				// The progress total is the existing descriptor count plus the checked item count,
				// which matches one DoStep for each iteration of the two loops.
				using( new LongProcessUI( group.TagDescriptors.OfType<WebServiceWideTrackDATagDescriptor>().Count() + checkedItems.Count ) )
				{
					// Определяем теги, которые были удалены из контроллера
					foreach( WebServiceWideTrackDATagDescriptor tag in group.TagDescriptors.OfType<WebServiceWideTrackDATagDescriptor>() )
					{
						// A descriptor is kept only if some checked item has the same id and
						// IsWideTrackTagChanged reports no change for that item's attributes.
						if( checkedItems.All( item => item.Id != tag.WideTrackTagId || tag.IsWideTrackTagChanged(item.Attributes ) ) )
							tagsToRemove.Add( tag );

						LongProcessUI.DoStep();
					}

					// Removal is done only after the enumeration has finished, so the collection
					// is not changed while it is being walked.
					tagsToRemove.ForEach(tag => group.TagDescriptors.Remove(tag));

					// Меняем старые и добавляем новые описания тегов
					foreach( SelectWideTrackTagsControl.CheckedTagItem item in checkedItems )
					{
						// Searches after the removals, so a descriptor dropped for changed
						// attributes is not found here and is recreated with the new attributes.
						WebServiceWideTrackDATagDescriptor tag = group.TagDescriptors.OfType<WebServiceWideTrackDATagDescriptor>().FirstOrDefault( delegate( WebServiceWideTrackDATagDescriptor tagDescriptor )
						                                                                                                      	{ return ( tagDescriptor.WideTrackTagId == item.Id ); } );

						// If two checked items share an id, the second one finds the descriptor
						// created for the first and only updates its FullPath.
						if( tag == null )
							group.TagDescriptors.Add( WebServiceWideTrackDATagDescriptor.Create( group, item.TagItem, item.Attributes ) );
						else
							tag.FullPath = item.FullPath;

						LongProcessUI.DoStep();
					}
				}

				// Commits only when Create returned a transaction.
				if (transaction != null)
					transaction.Commit();
			}
		}
	}
}
