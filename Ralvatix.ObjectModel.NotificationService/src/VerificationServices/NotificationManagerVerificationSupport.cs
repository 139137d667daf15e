/*
 * Maps NotificationManager targets to their trouble group. GetGroupId returns the group's fixed
 * GUID for a manager and Guid.Empty for any other non-null target. CreateGroup builds that group
 * for a manager.
 */
using System;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;


namespace Ralvatix.ObjectModel.NotificationService.VerificationServices
{
	/// <exclude/>
	sealed class NotificationManagerVerificationSupport : IVerificationSupportProvider
	{
		public Guid GetGroupId(object target)
		{
			Constraints.ParameterNotNull(target, "target");

			if (!(target is NotificationManager))
				return Guid.Empty;
			return NotificationManagerTroubleGroup.GroupId;
		}

		public TroubleGroup CreateGroup(object target)
		{
			return new NotificationManagerTroubleGroup((NotificationManager)target);
		}

		public string GetFullName(object target)
		{
			return Strings.NotificationManager;
		}
	} // NotificationManagerVerificationSupport
}
