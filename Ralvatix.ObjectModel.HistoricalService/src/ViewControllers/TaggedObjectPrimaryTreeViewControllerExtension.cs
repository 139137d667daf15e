/*
 * Adds a verb to the primary tree view of tagged objects that opens the dialog for editing history
 * sources. The verb is offered in the task commands, and reported as enabled, only when the tree's
 * historical manager can be written to. DoVerb sends this verb's id to EditHistorySources and
 * leaves all other ids to the base extension. The dialog works on the whole tree, starting from
 * its root node.
 */
using System;
using System.Collections.Generic;

using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Synchronization;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.UIBlocks.HierarchicalPropertySheets;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Clients.OPCClient;
using Ralvatix.InterfaceProvider;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces;
using Ralvatix.ObjectModel.HistoricalService.Design;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.DataSources;

using WF = System.Windows.Forms;
using PRJ = Ralvatix.ObjectModel.ProjectManaging;
using OBM = Ralvatix.ObjectModel;
using HST = Ralvatix.ObjectModel.HistoricalService;

namespace Ralvatix.ObjectModel.HistoricalService.ViewControllers
{
	internal class TaggedObjectPrimaryTreeViewControllerExtension : ViewControllerExtension
	{
		public static readonly Guid EditHistorySourcesId = new Guid("{AF597681-08A0-4721-80F2-26DE25FBAD68}");

		/// <summary>
		/// A single static verb instance is shared by every controller this extension serves, and
		/// its id ties DoVerb and IsVerbEnabled together.
		/// </summary>
		private static Verb s_editHistorySourcesVerb = new Verb(
			EditHistorySourcesId, 
			HST.Resources.Strings.RegisterInHistoryService,
			HST.Resources.Strings.RegisterInHistoryServiceDescription,
			HST.Resources.LR.GetIcon("Pen.ico"));

		public override bool DoVerb(ViewController controllerToExtend, Guid id)
		{
			if (id == EditHistorySourcesId)
			{
				return EditHistorySources(controllerToExtend);
			}
			return base.DoVerb (controllerToExtend, id);
		}

		public override bool IsVerbEnabled(ViewController controllerToExtend, Verb verb)
		{
			if (verb.Id == EditHistorySourcesId)
			{
				// The model item must be an ObjectTree that is also a ProjectItemBoundObject, or
				// the casts throw. If no manager service is found, or the manager lacks
				// IReadOnlyState, readOnly is null and the verb is disabled.
				IReadOnlyState readOnly = (IHistoricalManager)((PRJ::ProjectItemBoundObject)(OBM::Trees.ObjectTree)controllerToExtend.ModelItem).GetService(typeof(IHistoricalManager)) as IReadOnlyState;
				return readOnly != null && !readOnly.IsReadOnly;
			}
			return base.IsVerbEnabled (controllerToExtend, verb);
		}

		public override void UpdateTasksCommandVerbs(ViewController controllerToExtend, IList<Verb> verbs)
		{
			// The history verb is checked and added before the base extension adds its own verbs.
			if (IsVerbEnabled(controllerToExtend, s_editHistorySourcesVerb))
			{
				verbs.Add(s_editHistorySourcesVerb);
			}
			base.UpdateTasksCommandVerbs (controllerToExtend, verbs);
		}

		private static bool EditHistorySources(ViewController controllerToExtend)
		{
			// Only the root node goes into the list, so the dialog covers the tree starting from
			// its top.
			ObjectTreeNode root = ((OBM::Trees.ObjectTree)controllerToExtend.ModelItem).RootNode;
			List<ObjectTreeNode> list = new List<ObjectTreeNode>();
			list.Add(root);
			using (EditHistorySourcesForTaggedObjectsDialog form = new EditHistorySourcesForTaggedObjectsDialog(list, true, true))
			{
				form.ShowDialog();
			}
			// True is returned whatever the dialog result, which reports the verb as handled.
			return true;
		}
	}
}
