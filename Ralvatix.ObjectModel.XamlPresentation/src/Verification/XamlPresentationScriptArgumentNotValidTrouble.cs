/*
 * Represents a verification trouble about an argument in a XAML presentation's script. Its fix
 * opens the owner through its default verb, focuses the script using the trouble details, and asks
 * the arguments view to repair the argument's binding.
 */
using Ralvatix.ObjectModel.Views;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.VerificationServices;

using Ralvatix.Tools;
using Ralvatix.Tools.Scripting.BrowseScripts;
using Ralvatix.Tools.ViewControllers;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.XamlPresentation.Verification
{
	/// <summary>
	/// Представляет отказ "Аргумент <ссылка на аргумент> не определён в скрипте <описание скрипта>".
	/// </summary>
	internal class XamlPresentationScriptArgumentNotValidTrouble : ProjectItemBoundObjectTrouble
	{
		/// <summary>
		/// The argument to rebind during Fix. It may be null, in which case Fix only opens the
		/// script and the arguments view.
		/// </summary>
		private readonly Argument m_argument;

		/// <summary>
		/// Passes an empty string for details.
		/// </summary>
		public XamlPresentationScriptArgumentNotValidTrouble(string name, string description, IProjectItemBoundObject @object, Argument argument)
			: this(name, description, string.Empty, @object, argument)
		{
		}

		public XamlPresentationScriptArgumentNotValidTrouble(string name, string description, string details, 
			IProjectItemBoundObject @object, Argument argument) : base(name, description, details, @object)
		{
			m_argument = argument;
		}

		public override bool IsHasFix
		{
			get { return true; }
		}

		public override void Fix()
		{
			using (ViewController controller=ViewController.GetViewController(TroubleOwner))
			{
				if (controller != null)
				{
					controller.DoVerb(controller.DefaultVerb);
					// The cast requires the trouble owner to be a XamlPresentation.
					ShowTroubleScript.SetActiveFocusTroubleScript(TroubleOwner, ((XamlPresentation)TroubleOwner).XamlView, Details);
					ArgumentsView.Instance.Show();
					// The trouble counts as fixed only when the arguments view reports that the
					// binding was repaired.
					if (!ReferenceEquals(m_argument, null))
					{
						IsFixed = ArgumentsView.Instance.FixBindTrouble(m_argument);
					}
				}	
			}
		}
	}
}
