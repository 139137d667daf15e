/*
 * Adds a Load History task verb to a tag descriptor node and, when run, opens a modal preview of
 * that tag's history. The verb resolves the owning node, takes its stored
 * WideTrackConnectorObject, creates a runtime object for it and wraps that runtime and this node's
 * WideTrackTagDescriptor in a WideTrackTagLoadHistoryHelper for PreviewHistoryForm. Every other
 * verb goes to the base controller.
 */
using System;

using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources;
using Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.TagManaging;

using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;

using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.UIBlocks;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.ViewControllers;


namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.ViewControllers
{
	internal sealed class WideTrackTagDescriptorViewController : TagDescriptorViewController
	{
		#region Private Fields

		private static readonly Guid LoadHistoryVerbId = new Guid("{9BA0F867-1D5D-4418-B510-B2A7A472979D}");

		#endregion
	
		#region Public Properties

		public override int SmallIconIndex { get { return DefaultSmallIconIndex; } }

		#endregion

		#region Protected Methods
		
		protected override void InitializePrototype()
		{
			// Base verbs are registered first, so the load verb is added after them.
			base.InitializePrototype();
				//Register all additional verbs.
			OriginalTasksCommandVerbs.Add(new Verb(
				LoadHistoryVerbId,
				Strings.LoadHistoryVerb,
				Strings.LoadHistoryVerbDescription,
				null));
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == LoadHistoryVerbId)
				DoLoadHistoryVerb();
			else
				base.DoVerbImpl(verbId);
		}

		private void DoLoadHistoryVerb()
		{
			// An owner of another type throws InvalidCastException on this cast; a missing owner
			// throws InvalidOperationException just below.
			TaggedObjectPrimaryTreeNode		owner				= (TaggedObjectPrimaryTreeNode)ModelItemOwner;
			if (owner == null)
				throw new InvalidOperationException(Strings.WideTrackConnectorCannotGetData);
			WideTrackConnectorObject			stored				= owner.StoredObject as WideTrackConnectorObject;
			// If the stored object is not a connector, or its runtime object is not a
			// WideTrackConnectorRuntime, the verb does nothing.
			if (stored != null)
			{
				WideTrackConnectorRuntime		runtime				= stored.CreateRuntimeObject(owner) as WideTrackConnectorRuntime;
				if (runtime != null)
					using (PreviewHistoryForm	previewHistoryForm	= new PreviewHistoryForm(new WideTrackTagLoadHistoryHelper(runtime, (WideTrackTagDescriptor)ModelItem), null, false))
						previewHistoryForm.ShowDialog();
			}
		}

		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			if (verb == null)
				throw new ArgumentNullException("verb", Strings.ArgumentNull);
			// Load history is offered only when the node is not read-only.
			if (verb.Id == LoadHistoryVerbId)
				return !IsModelItemReadOnly;
			return base.IsVerbEnabledImpl(verb);
		}

		#endregion
	}
}
