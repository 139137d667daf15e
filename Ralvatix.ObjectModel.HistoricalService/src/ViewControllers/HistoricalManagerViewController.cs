/*
 * Controller for the historical manager node in the project tree. It fixes the node's name, icon
 * and task verbs, and decides which verbs are enabled from the manager's read-only and design-mode
 * state. It dispatches each verb to a modal dialog that edits settings groups or pens, creates a
 * new pen from an object or a tag, or checks the settings groups. As a child items provider it
 * exposes the manager's history sources under the pens filter and wires the tree to the manager's
 * change event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.ViewControllers.Trees;
using Ralvatix.ObjectModel.HistoricalService.Design;
using Ralvatix.ObjectModel.HistoricalService.Resources;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.Trees.Design;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
	public class HistoricalManagerViewController : ViewController, IChildItemsProvider
	{
		public override Object ModelItemOwner
		{
			get
			{
				// The owner is the manager's project item, not the manager itself.
				return Manager.ProjectItem;
			}
		}

		public HistoricalManager Manager
		{
			get
			{
				// Every member that reads Manager depends on this cast, so ModelItem must be a
				// HistoricalManager.
				return (HistoricalManager)ModelItem;
			}
		}

		#region ViewController

		public override string Name
		{
			get
			{
				return Strings.HistoricalManager;
			}
			// The name always comes from resources, so any rename is ignored; IsNameEditable also
			// returns false.
			set
			{
				// Do nothing
			}
		}


		public override Guid DefaultVerb
		{
			get
			{
				return EditSettingsGroupsVerbId;
			}
		}

		public override bool IsNameEditable
		{
			get
			{
				return false;
			}
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// The null check must come first because every branch below reads verb.Id.
			if (verb == null)
				throw new ArgumentNullException("verb", Strings.ArgumentNull);

			if (verb.Id == CopyToBufferVerbId)
				return false;

			// The two edit verbs stay enabled even on a read-only item, because their dialogs are
			// built with the manager's IsReadOnly flag and can open in read-only mode.
			if (verb.Id == EditSettingsGroupsVerbId)
				return true;

			if (verb.Id == EditPensVerbId)
				return true;

			if (verb.Id == CreateHistorySourceVerbId)
				return !IsModelItemReadOnly;

			// Verification is offered only while the manager is in design mode.
			if (verb.Id == VerifyVerbId)
				return Manager.IsDesignMode;

			if (verb.Id == CheckHistorySettingsGroupsVerbId)
				return !IsModelItemReadOnly;

			return base.IsVerbEnabledImpl(verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			// The verify verb is not matched here, so it goes to base.DoVerbImpl; DoVerifyVerb
			// below overrides the work for it.
			if (verbId == EditSettingsGroupsVerbId)
				DoEditSettingsGroupsVerb();
			else if (verbId == EditPensVerbId)
				DoEditPensVerb();
			else if (verbId == CreateHistorySourceVerbId)
				DoCreateHistorySourceVerb();
			else if (verbId == CheckHistorySettingsGroupsVerbId)
				DoCheckHistorySettingsGroupsVerb();
			else
				base.DoVerbImpl(verbId);
		}

		protected override void InitializePrototype()
		{
			DefaultSmallIconIndex = RegisterSmallIcon(LR.GetIcon("PenRecorder.ico"));

			// Only these three verbs go to the task list. The create verb reaches the tree through
			// GetNewCommandVerbId instead.
			OriginalTasksCommandVerbs.Add(new Verb(EditSettingsGroupsVerbId, Strings.EditSettingsGroupsVerb,
				Strings.EditSettingsGroupsVerbDescription, null));

			OriginalTasksCommandVerbs.Add(new Verb(EditPensVerbId, Strings.EditPensVerb,
				Strings.EditPensVerbDescription, null));

			OriginalTasksCommandVerbs.Add(new Verb(CheckHistorySettingsGroupsVerbId, Strings.CheckHistorySettingsGroupsVerb,
				Strings.CheckHistorySettingsGroupsVerbDescription, null));

			base.InitializePrototype();
		}

		#endregion

		#region IChildItemsProvider

		IList<Filter> IChildItemsProvider.GetSupportedChildItems()
		{
			List<Filter> result = new List<Filter>();

			// The pens filter is the only child category this node offers.
			result.Add(new HistorySourceFilter());

			return result;
		}

		System.Collections.IList IChildItemsProvider.GetChildItems(Filter filter)
		{
			// For any other filter the method returns null, and GetNewCommandVerbId returns
			// Guid.Empty.
			if (filter is HistorySourceFilter)
				return Manager.Sources;
			else
				return null;
		}


		Guid IChildItemsProvider.GetNewCommandVerbId(Filter filter)
		{
			if (filter is HistorySourceFilter)
				return CreateHistorySourceVerbId;
			else
				return Guid.Empty;
		}


		void IChildItemsProvider.ChildItemsCollectionChanged(Filter filter, CollectionChangeAction action, CollectionChangeEventHandler eventHandler)
		{
			// Add subscribes the tree's handler to the manager's source change event and Remove
			// unsubscribes it, so calls should come in matching pairs. Other actions and other
			// filters are ignored.
			if (action == CollectionChangeAction.Add)
			{
				if (filter is HistorySourceFilter)
					Manager.HistorySourcesChanged += eventHandler;
			}
			else if (action == CollectionChangeAction.Remove)
			{
				if (filter is HistorySourceFilter)
					Manager.HistorySourcesChanged -= eventHandler;
			}
		}

		#endregion

		#region Verbs

		/// <summary>
		/// Both IsVerbEnabledImpl and DoVerbImpl match verbs by these ids, and the first match
		/// wins, so each id must stay unique.
		/// </summary>
		public static readonly Guid EditSettingsGroupsVerbId = new Guid("{409D69B6-615D-4eb1-AACC-72DB89995BC9}");
		public static readonly Guid EditPensVerbId = new Guid("{F74F11F2-E844-4990-B3FC-C4ED656FFF11}");
		public static readonly Guid CreateHistorySourceVerbId = new Guid("{409D69B6-615D-4eb1-AACC-75DB89995BC9}");
		public static readonly Guid CheckHistorySettingsGroupsVerbId = new Guid("{38DA9149-2921-41A6-B96C-8A5B27E5AF3B}");

		private void DoEditSettingsGroupsVerb()
		{
			HistoricalManager manager = (HistoricalManager)ModelItem;
			// The dialog gets the manager's read-only flag and undo policy, so edits made through
			// the control are recorded under the settings-changed undo message. The dialog result
			// is not checked.
			using (PropertySheetSimpleDialog dialog = new PropertySheetSimpleDialog(manager.IsReadOnly))
			{
				dialog.Text = Strings.HistorySettingsGroups;
				dialog.UndoPolicy = manager.UndoPolicy;
				dialog.UndoMessage = Strings.HistoricalManagerSettingsChanged;
				dialog.Icon = LR.GetIcon("HistoryGroup.ico");
				HistorySettingsGroupsControl control = new HistorySettingsGroupsControl(manager);

				dialog.SetControl(control);
				dialog.ShowInTaskbar = false;
				dialog.ShowDialog();
			}
		}

		private void DoEditPensVerb()
		{
			HistoricalManager manager = (HistoricalManager)ModelItem;
			using (PropertySheetSimpleDialog dialog = new PropertySheetSimpleDialog(manager.IsReadOnly))
			{
				dialog.Text = Strings.HistoryPens;
				dialog.UndoPolicy = manager.UndoPolicy;
				dialog.UndoMessage = Strings.HistoricalManagerSettingsChanged;
				dialog.Icon = LR.GetIcon("Pen.ico");
				dialog.ShowInTaskbar = false;
				// It follows the same pattern as the settings-groups dialog, but hosts the pens
				// (history sources) control.
				HistorySourcesControl control = new HistorySourcesControl(manager);

				dialog.SetControl(control);

				dialog.ShowDialog();
			}
		}

		protected override void DoVerifyVerb()
		{
			// Open editors are saved first, so their pending edits are part of the model that is
			// verified.
			Shell.Instance.EditorManager.SaveEditors();
			VerificationManager.Instance.Verify(ModelItem);
		}

		#region Create History Source

		private void DoCreateHistorySourceVerb()
		{
			// Форма создания нового пера из объекта, сегмента или тэга
			using (AddNewPenDialog newPenDialog = new AddNewPenDialog())
			{
				if (newPenDialog.ShowDialog() == DialogResult.OK)
				{
					// Only the object and tag templates are handled; any other selection, or a
					// cancel, does nothing.
					switch (newPenDialog.SelectedTemplate)
					{
						// Из любого объекта
						case AddNewPenTemplate.ForObject:
							AddNewHistorySourceBySelectObjectForTrending();
							break;

						// Из тэга
						case AddNewPenTemplate.ForTag:
							AddNewHistorySourceBySelectTagForTrending();
							break;
					}
				}
			}

		}

		private void AddNewHistorySourceBySelectObjectForTrending()
		{
			// Форма выбора объекта
			using (PeekProjectElementForm taggetObjectPeekForm = new PeekProjectElementForm())
			{
				taggetObjectPeekForm.IsMultySelect = false;
				taggetObjectPeekForm.Text = Strings.SelectTaggedObjectForTrending;
				taggetObjectPeekForm.CurrentPeekStyle = PeekStyle.PeekFromProject;
				// Only TaggedObject items can be picked, and only one at a time, so SelectedItem
				// can be cast to a single tree node.
				taggetObjectPeekForm.SetTypesToSelect(new Type[] {typeof(TaggedObject)});
				
				if (taggetObjectPeekForm.ShowDialog() == DialogResult.OK) {
					var taggedObject = (ObjectTreeNode)taggetObjectPeekForm.SelectedItem;

					var arrayTagged = new List<ObjectTreeNode>();
					arrayTagged.Add(taggedObject);

					// The edit dialog takes a list, so the one chosen object is wrapped in a
					// one-element list.
					using (EditHistorySourcesForTaggedObjectsDialog dialog = new EditHistorySourcesForTaggedObjectsDialog(arrayTagged, false, false))
					{
						if (dialog.ShowDialog() == DialogResult.OK)
						{
							// Changes are applied only on OK, using the tags the dialog edited.
							TagHistorySourceBuilder.ApplyChanges(Manager, dialog.Tags);
						}
					}
				}

			}
		}

		private void AddNewHistorySourceBySelectTagForTrending()
		{
			using (PeekProjectElementForm taggetObjectPeekForm = new PeekProjectElementForm())
			{
				taggetObjectPeekForm.IsMultySelect = false;
				taggetObjectPeekForm.Text = Strings.SelectTagForTrending;
				taggetObjectPeekForm.CurrentPeekStyle = PeekStyle.PeekFromProject;
				// Only a single tag descriptor can be picked here.
				taggetObjectPeekForm.SetTypesToSelect(new Type[] { typeof(TagDescriptor) });
				
				if (taggetObjectPeekForm.ShowDialog() == DialogResult.OK) {
					var selectTag = (TagDescriptor)taggetObjectPeekForm.SelectedItem;

					EditHistorySourcesForTagDialog dialog = new EditHistorySourcesForTagDialog(
						new TagHistorySourceBuilder(Manager, (ITaggedObjectTreeNode)selectTag.Owner.Owner, selectTag.Name));

					using (dialog) {
						if (dialog.ShowDialog() == DialogResult.OK)	{
							// The dialog holds entries whose Value is a builder; they are copied
							// into an array in dialog order and applied together.
							TagHistorySourceBuilder[] builders = new TagHistorySourceBuilder[dialog.Builders.Count];
							for (int i = 0; i < builders.Length; i++)
								builders[i] = dialog.Builders[i].Value;

							TagHistorySourceBuilder.ApplyChanges(Manager, builders);
						}
					}
				}

			}
		}
		#endregion

		#region Check HistorySettingsGroups

		private void DoCheckHistorySettingsGroupsVerb()
		{
			// The helper wraps the manager, and the dialog does its work through the helper; the
			// dialog result is ignored.
			CheckHistoryHelper helper = new CheckHistoryHelper(this.Manager);

			using (CheckHistorySettingsGroupDialog dialog =
				  new CheckHistorySettingsGroupDialog(helper))
			{
				dialog.ShowDialog();
			}
		}
		#endregion Check HistorySettingsGroups

		#endregion
	}
}
