using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.ObjectModel.WebServiceConnector.ViewControllers;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.WebServiceConnector.VerificationService
{
	/// <summary>
	/// An object that represents a <see cref="VerificationTrouble"/> for the 
	/// web service connector, warning about that the web service is not reachable 
	/// or that is has been moved/deleted.
	/// </summary>
	/// <threadsafety static="true" instance="false"/>
	/// <seealso cref="VerificationTrouble" />
	/// <seealso cref="VerificationEngine"/>
	internal sealed class WebServiceNotFoundTrouble : ProjectItemBoundObjectTrouble
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="WebServiceNotFoundTrouble"/> class.
		/// </summary>
		/// <param name="name">The name of this trouble.</param>
		/// <param name="description">The description of this trouble.</param>
		/// <param name="troubleOwner">The trouble owner.</param>
		public WebServiceNotFoundTrouble(string name, string description, IProjectItemBoundObject troubleOwner)
			: base(name, description, troubleOwner)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="WebServiceNotFoundTrouble"/> class.
		/// </summary>
		/// <param name="name">The name of this trouble.</param>
		/// <param name="description">The description of this trouble.</param>
		/// <param name="details">The trouble details.</param>
		/// <param name="troubleOwner">The trouble owner.</param>
		public WebServiceNotFoundTrouble(string name, string description, string details, IProjectItemBoundObject troubleOwner)
			: base(name, description, details, troubleOwner)
		{
		}

		/// <summary>
		/// Determines whether this trouble has a fix.
		/// </summary>
		/// <value>
		///   <see langword="true" /> if this instance has a fix; otherwise, <see langword="false" />.
		/// </value>
		public override bool IsHasFix
		{
			// A fix is always offered; it opens the owner's group editor rather than repairing
			// anything automatically.
			get { return true; }
		}

		/// <summary>
		/// Performs the given trouble fix.
		/// </summary>
		public override void Fix()
		{
			// The controller is created for the trouble owner and disposed once the verb returns.
			using (ViewController dialogViewController = ViewController.GetViewController(this.TroubleOwner))
			{
				// The group edit verb is used because the connector controller inherits it, and
				// there it opens the connector's settings dialog.
				dialogViewController.DoVerb(WebServiceGroupViewController.EDIT_GROUP_VERB_ID);
			}
		}
	}
}
