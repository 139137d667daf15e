/*
 * Verification support for Notification, registered by Register. It names a notification by
 * joining the project name, the project item name and the notification's full name with dots.
 */
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class NotificationVerificationSupport: ProjectItemBoundObjectVerificationSupport
	{
		#region Methods

		public override string GetFullName(object target)
		{
			string fullName = string.Empty;
			var notification = target as Notification;
			
			// A null or non-Notification target yields the empty string.
			if (notification != null)
			{
				fullName = Project.Instance.Name + "." + notification.ProjectItem.Name + "." + notification.FullName;
			}

			return fullName;
		}

        public static void Register()
        {
			VerificationManager.RegisterVerificationSupport(typeof(Notification), new NotificationVerificationSupport());
        }
        #endregion
	}


}
