using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.WebServiceConnector.Resources;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.ObjectModel.WebServiceConnector.ViewControllers;

namespace Ralvatix.ObjectModel.WebServiceConnector.VerificationService
{
	/// <summary>
	/// Represents a trouble for caused by not existing of corresponding <see cref="WebServices.IWebSvcOperation"/>.
	/// </summary>
	internal sealed class WebServiceOperationNotFoundTrouble : ProjectItemBoundObjectTrouble
	{
		#region WebServiceOperationNotFoundTrouble()
		/// <summary>
		/// Creates a new instance of the WebServiceOperationNotFoundTrouble class.
		/// </summary>
		/// <param name="name">The desired value of the Name property.</param>
		/// <param name="description">The desired value of the Description property. Can be null.</param>
		/// <param name="troubleOwner">The desired value of the TroubleOwner property.</param>
		public WebServiceOperationNotFoundTrouble(string name, string description, IProjectItemBoundObject troubleOwner)
			: base(name, description, troubleOwner)
		{
		}

		/// <summary>
		/// Creates a new instance of the WebServiceOperationNotFoundTrouble class.
		/// </summary>
		/// <param name="name">The desired value of the Name property.</param>
		/// <param name="description">The desired value of the Description property. Can be null.</param>
		/// <param name="details">The desired value of the Details property. Can be null.</param>
		/// <param name="troubleOwner">The desired value of the TroubleOwner property.</param>
		public WebServiceOperationNotFoundTrouble(string name, string description, string details, IProjectItemBoundObject troubleOwner)
			: base(name, description, details, troubleOwner)
		{
		}
		#endregion

		#region IsHasFix

		/// <summary>
		/// Gets the value indicating that the Fix() method can do something useful.
		/// </summary>
		public override bool IsHasFix
		{
			// This always returns true, so every instance is offered as fixable, whichever
			// constructor created it.
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Fixes the trouble. <see cref="IsHasFix"/> indicates that the Fix() method can do something useful.
		/// </summary>
		public override void Fix()
		{
			// The rule makes the tag's group the trouble owner, so TroubleOwner.Owner is the group's
			// tree node, whose controller opens the tag editor. The view controller is disposed once
			// the verb has run.
			var viewController = ViewController.GetViewController(TroubleOwner.Owner);
			using (viewController)
			{
				// The edit verb lets the user pick an operation again or remove the tag, and
				// either of those clears this trouble on the next check.
				viewController.DoVerb(WebServiceGroupViewController.EDIT_TAGS_VERB_ID);
			}
		}
		#endregion
	}
}
