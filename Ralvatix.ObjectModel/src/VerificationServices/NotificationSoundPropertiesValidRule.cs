/*
 * Verification rule for sound notifications. It reports a play time outside 0 to 86400. Unless the
 * sound comes from the severity dictionary, it also reports a file name that is empty, contains
 * invalid path characters or does not resolve to an existing file.
 */
using System.IO;
using Ralvatix.ObjectModel.NotificationManaging.NotificationSound;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.Resources;

namespace Ralvatix.ObjectModel.VerificationServices
{
	public class NotificationSoundPropertiesValidRule : Rule
	{
		#region Methods

        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");

            var notification = target as NotificationSound;
            if (notification == null)
                return;

			// The range is inclusive: 0 and 86400 pass, while -1 or 86401 is reported.
			if (notification.PlayTime < 0 || notification.PlayTime > 86400)
				group.Troubles.Add(new NotificationPropertyNotValidTrouble(
										Strings.NotificationSoundPlayTime + Strings.PropertyIncorrect,
										Strings.NotificationSoundPlayTime + Strings.NotificationSoundPlayTimeRange,
										notification, Strings.NotificationSoundPlayTime ));

			string message;
			if (!notification.FromSeverityDictionary && !CheckSoundFileName(notification.FileNameSound, out message))
				group.Troubles.Add(new NotificationPropertyNotValidTrouble(
										Strings.NotificationSoundFileName + Strings.PropertyIncorrect,
										message,
										notification, Strings.NotificationSoundFileName ));

        }

		/// <summary>
		/// Tests in order and stops at the first failure, putting its text in message; on success
		/// message is null. The existence test uses the path from
		/// NotificationSound.GetFullFileName, not the raw name.
		/// </summary>
		private static bool CheckSoundFileName(string soundFileName, out string message)
		{
			if (string.IsNullOrEmpty(soundFileName))
			{
				message = Strings.NotificationSoundFileNameDescr;
				return false;
			}
			if (soundFileName.IndexOfAny(Path.GetInvalidPathChars()) > -1)
			{
				message = Strings.Invalid_filename;
				return false;
			}
			var fileName = NotificationSound.GetFullFileName(soundFileName);
			if (!File.Exists(fileName))
			{
				message = string.Format(Strings.FileNotFound, soundFileName);
				return false;
			}
			message = null;
			return true;
		}
		#endregion
	}


}
