/*
 * Maps a target object to its group id, a new TroubleGroup and a full name.
 */
using System;

namespace Ralvatix.Tools.VerificationServices
{
	public interface IVerificationSupportProvider
	{
		Guid GetGroupId(object target);
		TroubleGroup CreateGroup(object target);
		string GetFullName(object target);
	}
}
