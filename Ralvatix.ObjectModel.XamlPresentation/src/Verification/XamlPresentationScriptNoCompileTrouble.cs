/*
 * Represents a trouble raised when a XAML presentation's script fails to compile. Its fix opens
 * the owner with its default verb and focuses the failing script using the trouble details.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;

using Ralvatix.Tools;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.XamlPresentation.Verification
{
	/// <summary>
	/// Describes trouble which appears when Script Module can not Compile.
	/// </summary>
	internal class XamlPresentationScriptNoCompileTrouble : ProjectItemBoundObjectTrouble
	{
		public XamlPresentationScriptNoCompileTrouble(string name, string description, IProjectItemBoundObject tag) : base(name, description, tag)
		{
		}

		public XamlPresentationScriptNoCompileTrouble(string name, string description, string details, IProjectItemBoundObject tag) : 
			base(name, description, details, tag)
		{
		}

		public override bool IsHasFix
		{
			get { return true; }
		}

		public override void Fix()
		{
			using (ViewController controller = ViewController.GetViewController(TroubleOwner))
			{
				// If no controller is found, nothing is opened, but the script focus below still
				// runs.
				if (controller != null)
				{
					controller.DoVerb(controller.DefaultVerb);
				}
			}
			// Requires the trouble owner to be a XamlPresentation; otherwise the cast throws.
			ShowTroubleScript.SetActiveFocusTroubleScript(TroubleOwner, ((XamlPresentation)TroubleOwner).XamlView, Details);
		}
	}
}
