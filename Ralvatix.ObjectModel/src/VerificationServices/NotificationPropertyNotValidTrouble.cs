/*
 * Trouble for a notification property with an invalid value, keeping that property's display
 * label. Fix runs the owner's view controller's default verb. It then shows a message box naming
 * the property to correct.
 */
using System.Windows.Forms;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class NotificationPropertyNotValidTrouble : ProjectItemBoundObjectTrouble
	{
        #region Constructors
		
		public NotificationPropertyNotValidTrouble(string name, string description, IProjectItemBoundObject notification, string property) 
            : base(name, description, notification)
        {
        	_property = property;
        }

        #endregion

		#region Fields

		private readonly string _property;

		#endregion

		#region Properties

		public override bool IsHasFix
		{
			get { return true; }
		}
		#endregion

		#region Methods

		public override void Fix()
		{
			using (var viewController = ViewController.GetViewController(TroubleOwner))
			{
				// Without a view controller, Fix returns before the message box, so nothing is
				// shown.
				if (viewController == null) return;
				viewController.DoVerb(viewController.DefaultVerb);
			}
			MessageBox.Show(Resources.Strings.CorrectProperty + " '" + _property + "'");
		}
		#endregion
	}


}
