/*
 * Drives the tree node of an HDA tag descriptor and adds a verb that shows a preview of the tag's
 * history. LoadHistory walks from the tag to its parent node's HDA connector, then to that
 * connector's web service and its WideTrack configuration. It builds a load-history helper from
 * these and the descriptor, and shows it in a PreviewHistoryForm.
 */
using System;
using Ralvatix.ObjectModel.HistoricalServiceInterfaces.Design;
using Ralvatix.ObjectModel.WebServiceWideTrack.Configuration;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources;
using Ralvatix.Tools;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.ObjectModel.ViewControllers;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.Exceptions;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.TagManaging;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers
{
	internal sealed class WebServiceWideTrackHDATagDescriptorViewController : TagDescriptorViewController
	{
		/// <summary>
		/// An instance field, but every instance builds the same Guid, so the id check in
		/// IsVerbEnabledImpl and DoVerbImpl matches across controllers.
		/// </summary>
		private readonly Guid LOAD_HISTORY_VERB_ID = new Guid( "48E4979F-4965-4c2c-A969-41867239309A" );

		#region Overrides of TagDescriptorViewController members

		protected override void InitializePrototype()
		{
			base.InitializePrototype();

			DefaultSmallIconIndex = RegisterSmallIcon( LR.GetIcon( @"Tag.ico" ) );
			
			// The history verb is registered after base initialization and after the icon is set.
			OriginalTasksCommandVerbs.Add( new Verb( LOAD_HISTORY_VERB_ID, Strings.WebServiceLoadHistory, Strings.WebServiceLoadHistory ) );
		}

		public override int SmallIconIndex
		{
			get
			{
				return DefaultSmallIconIndex;
			}
		}
		protected override bool IsVerbEnabledImpl(Verb verb)
		{
			// Loading history is enabled only when the tag item is writable.
			if (verb.Id == LOAD_HISTORY_VERB_ID)
				return !IsModelItemReadOnly;

			return base.IsVerbEnabledImpl(verb);
		}

		protected override void DoVerbImpl(Guid verbId)
		{
			if (verbId == LOAD_HISTORY_VERB_ID)
			{
				LoadHistory();
				return;
			}

			base.DoVerbImpl(verbId);
		}

		#endregion


		private void LoadHistory()
		{
			// A null owner throws WebServiceWideTrackException with the "cannot get data" message,
			// whereas the two cases below return silently.
			var parent = (TaggedObjectPrimaryTreeNode)ModelItemOwner;
			if (parent == null)
				throw new WebServiceWideTrackException(Strings.WebServiceWideTrackConnectorCannotGetData);

			// A parent that is not an HDA connector, or a connector without a web service, ends
			// the verb without a message.
			var connector = parent.StoredObject as WebServiceWideTrackHDAConnectorObject;
			if (connector == null)
				return;

			var webSvcService = connector.GetWebService();
			if (webSvcService == null)
				return;

			using (var conf = (IWtWebServiceConfiguration)webSvcService.GetService(typeof(IWtWebServiceConfiguration)))
			{
				// The helper takes the connector, the configuration's RuntimeDescriptor and the
				// current model item cast to an HDA descriptor; the configuration is disposed only
				// after the dialog closes.
				using (var dialog = new PreviewHistoryForm(new WebServiceWideTrackHDATagLoadHistoryHelper(connector, conf.RuntimeDescriptor, (WebServiceWideTrackHDATagDescriptor)ModelItem), null, false))
					dialog.ShowDialog();
			}
		}
	}
}
