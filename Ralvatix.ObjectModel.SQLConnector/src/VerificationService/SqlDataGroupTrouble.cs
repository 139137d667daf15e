using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.SQLConnector.ViewControllers;
using Ralvatix.ObjectModel.VerificationServices;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.SQLConnector.VerificationService
{
    /// <summary>
	/// Represents a SqlDataGroup trouble.
	/// </summary>
	public class SqlDataGroupTrouble : ProjectItemBoundObjectTrouble
	{
		/// <summary>
		/// Creates a new instance of the <see cref="SqlDataGroupTrouble"/> class.
		/// </summary>
		/// <param name="name">Trouble name.</param>
		/// <param name="description">Trouble description.</param>
		/// <param name="troubleOwner">Trouble owner.</param>
		/// <exception cref="System.ArgumentNullException">Any argument except details equals to null.</exception>
		public SqlDataGroupTrouble(string name, string description, IProjectItemBoundObject troubleOwner) : this(name, description, string.Empty, troubleOwner)
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="SqlDataGroupTrouble"/> class.
		/// </summary>
		/// <param name="name">Trouble name.</param>
		/// <param name="description">Trouble description.</param>
		/// <param name="details">Trouble details.</param>
		/// <param name="troubleOwner">Trouble owner.</param>
		/// <exception cref="System.ArgumentNullException">Any argument except details equals to null.</exception>
		public SqlDataGroupTrouble(string name, string description, string details, IProjectItemBoundObject troubleOwner) : base(name, description, details, troubleOwner)
		{
		}

		/// <summary>
		/// Gets a value indicating whether the trouble has automatic fix.
		/// </summary>
		public override bool IsHasFix
		{
			// Every data-group trouble offers a fix, which opens the data group editor.
			get { return true; }
		}

		/// <summary>
		/// Fixes the trouble by opening the data group editor.
		/// </summary>
		public override void Fix()
		{
			using (ViewController viewController = ViewController.GetViewController(TroubleOwner))
			{
				DataGroupViewController dataGroupViewController = viewController as DataGroupViewController;
				if (dataGroupViewController != null)
				{
					// Does nothing if the owner's controller is not a DataGroupViewController; the
					// controller is disposed after the edit dialog closes.
					dataGroupViewController.DoVerb(DataGroupViewController.EditVerbId);
				}
			}
		}
	}
}
