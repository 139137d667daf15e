/*
 * Trouble reported by WebServiceWideTrackDAConnectorObjectRule when a DA connector has no usable
 * web service; it always offers a fix, which asks the view controller of the bound connector to
 * run its web-service selection verb.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.ObjectModel.WebServiceWideTrackConnector.ViewControllers;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.VerificationService
{
	internal sealed class WebServiceWideTrackDANotFoundTrouble : ProjectItemBoundObjectTrouble
	{
		public WebServiceWideTrackDANotFoundTrouble(string name, string description, IProjectItemBoundObject troubleOwner)
			: base(name, description, troubleOwner)
		{
		}

		public WebServiceWideTrackDANotFoundTrouble(string name, string description, string details, IProjectItemBoundObject troubleOwner)
			: base(name, description, details, troubleOwner)
		{
		}

		public override bool IsHasFix
		{
			get
			{
				return true;
			}
		}

		public override void Fix()
		{
			// TroubleOwner is the connector that the rule passed in, so the connector's own
			// controller handles the verb; the using block disposes the controller once DoVerb
			// returns.
			using (ViewController controller = ViewController.GetViewController(TroubleOwner))
				controller.DoVerb(WebServiceWideTrackDAConnectorViewController.WEB_SERVICE_SELECTION_VERB_ID);
		}
	}
}
