/*
 * Verification rule for e-mail notifications. It adds a NotificationPropertyNotValidTrouble for
 * each of letter name, subject and body that equals the empty string. It also adds one for a null
 * or empty address list, and one for each address that MailAddress rejects. A
 * ProjectItemBoundObjectTrouble is added when a LocalProjectItem has an empty SMTP server name.
 * All checks run independently, so one notification can collect several troubles.
 */
using System;
using System.Net.Mail;
using Ralvatix.ObjectModel.NotificationManaging.NotificationEmail;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.ObjectModel.Resources;


namespace Ralvatix.ObjectModel.VerificationServices
{
	public class NotificationEmailPropertiesValidRule : Rule
	{
		#region Methods
		
        /// <summary>
        /// Returns the empty string when System.Net.Mail.MailAddress accepts the address. Otherwise
        /// it returns the exception's message, which becomes the trouble description. A null
        /// address also lands here, because the MailAddress constructor throws on null.
        /// </summary>
        private static string CheckEmailAddress(string address)
        {
            string result = string.Empty;
			try
			{
				new MailAddress(address);
			}
			catch (Exception ex)
			{
				result = ex.Message;
			}
            return result;
        }

        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, "target");
            Constraints.CheckNotNull(group, "group");

			NotificationEmail notification = target as NotificationEmail;
			if (notification == null)
				return;

			if (notification.EmailName == string.Empty)
			{
				group.Troubles.Add(new NotificationPropertyNotValidTrouble(Strings.NotificationEmailLetterName + Strings.StringAssign2 + Strings.PropertyIncorrect,
																		   Strings.NotificationEmailLetterName + Strings.StringAssign2 + Strings.PropertyIncorrect,
																		   notification, Strings.NotificationEmailLetterName));
			}

			if (notification.EmailSubject == string.Empty)
			{
				group.Troubles.Add(new NotificationPropertyNotValidTrouble(Strings.NotificationEmailSubject + Strings.StringAssign3 + Strings.PropertyIncorrect,
																		   Strings.NotificationEmailSubject + Strings.StringAssign3 + Strings.PropertyIncorrect,
																		   notification, Strings.NotificationEmailSubject));
			}

			if (notification.EmailBody == string.Empty)
			{
				group.Troubles.Add(new NotificationPropertyNotValidTrouble(Strings.NotificationEmailBody + Strings.StringAssign2 + Strings.PropertyIncorrect,
																		   Strings.NotificationEmailBody + Strings.StringAssign2 + Strings.PropertyIncorrect,
																		   notification, Strings.NotificationEmailBody));
			}
			// Addresses are checked one by one only when the list has entries. An empty list
			// yields a single trouble instead.
			if (notification.EmailAddresses == null || notification.EmailAddresses.Count == 0)
			{
				group.Troubles.Add(new NotificationPropertyNotValidTrouble(Strings.NotificationEmailEmailAddresses + Strings.StringAssign4 + Strings.PropertyIncorrect,
																		   Strings.NotificationEmailEmailAddresses + Strings.StringAssign4 + Strings.PropertyIncorrect,
																		   notification, Strings.NotificationEmailEmailAddresses));
			}
			else foreach (var emailAddress in notification.EmailAddresses)
			{
				var error = CheckEmailAddress(emailAddress);
				if (error != string.Empty)
				{
					// Title and property label both quote the address, so two bad addresses
					// produce two distinct troubles.
					group.Troubles.Add(new NotificationPropertyNotValidTrouble(Strings.NotificationEmailEmailAddress + " '" + emailAddress + "'" + Strings.StringAssign + Strings.PropertyIncorrect,
																		   error,
																		   notification, Strings.NotificationEmailEmailAddress + " '" + emailAddress + "'"));
				}
			}

			// Project items that are not a LocalProjectItem skip the SMTP check.
			var pi = notification.ProjectItem as LocalProjectItem;
			if (pi != null && pi.SmtpServerName == string.Empty)
			{
				group.Troubles.Add(new ProjectItemBoundObjectTrouble(Strings.SmtpServerNameNotAssign,
																	 Strings.SmtpServerNameNotAssignDescr,
																	 Strings.SmtpServerNameNotAssign,
																	 notification));
			}
		}
		#endregion

	}


}
