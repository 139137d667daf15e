using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.VerificationServices
{
	/// <summary>
	/// Unbound script argument; its fix opens the owner's editor and the arguments view.
	/// </summary>
	internal class ScriptDescriptorArgumentNotValidTrouble :
		ProjectItemBoundObjectTrouble
	{   
		private readonly Argument _argument;
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">Trouple name</param>
		/// <param name="description">Trouple description</param>
		/// <param name="tag">Tag</param>
		/// <param name="argument">A script argument with errors</param>
		public ScriptDescriptorArgumentNotValidTrouble(
			string name,
			string description,
			ProjectManaging.IProjectItemBoundObject tag,
			Argument argument)
			:
			this(name, description, string.Empty, tag, argument)
		{
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">Trouple name</param>
		/// <param name="description">Trouple description</param>
		/// <param name="details">Trouple details</param>
		/// <param name="tag">Tag</param>
		/// <param name="argument">A script argument with errors</param>
		public ScriptDescriptorArgumentNotValidTrouble(
			string name,
			string description,
			string details,
			ProjectManaging.IProjectItemBoundObject tag,
			Argument argument) 
			: 
			base(name, description, details, tag)
		{
			// Null is allowed; then Fix only opens the views and leaves IsFixed unchanged.
			_argument = argument;
		}

		/// <summary>
		/// Whether it is possible to fix the trouble
		/// </summary>
		public override bool IsHasFix
		{
			get { return true; }
		}

		/// <summary>
		/// A method that performing a fix
		/// </summary>
		public override void Fix()
		{
			// No views are opened when the owner has no view controller.
			using ( ViewController vc =
				ViewController.GetViewController(
				TroubleOwner ) )
			{
				if ( vc != null )
				{
					// performing basic command
					vc.DoVerb( vc.DefaultVerb);
					// Invite script arguments window
					Views.ArgumentsView.Instance.Show(); 
					if(_argument != null)
					{
						// Ask the script to bind its arguments
						IsFixed =
							Views.ArgumentsView.Instance.
								FixBindTrouble(_argument); // Executing a fix
					}
				}
			}
		}
	}
}
