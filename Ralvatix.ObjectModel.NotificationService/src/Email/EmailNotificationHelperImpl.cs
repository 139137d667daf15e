/*
 * Resolves the email notification runtime from a loosely typed client object and forwards
 * queued-message calls to it. Each send or clear method calls GetRuntimeService. That method first
 * finds the email notification service through GetService, then asks that service for the runtime.
 * Either lookup coming back null raises NotificationException. The three AddEmailMessage overloads
 * choose the server by name, by settings object or by a named settings entry, and fill the
 * runtime's remaining parameters with the same fixed trailing values. CreateSmtpSettings only
 * builds a settings object and uses no service.
 */
using System;
using Ralvatix.Tools.Binding;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.NotificationService.Email
{
	/// <summary>
	/// Email notification helper implementation
	/// </summary>
	public sealed class EmailNotificationHelperImpl : IEmailNotificationHelper
	{
		#region IEmailNotificationHelper Members

		/// <summary>
		/// Each argument is copied into the property of the same meaning on a new
		/// SMTPServerSettings, and the object is returned without being registered anywhere.
		/// </summary>
		public ISMTPServerSettings CreateSmtpSettings(string fromAddress, string replyAddress,
														string smtpLogin, string smtpPassword,
														string smtpServerName, int port,
														string domain, bool useSSL)
		{
			return new SMTPServerSettings
			       	{
			       		FromAddress = fromAddress,
						ReplyAddress = replyAddress,
			       		SmtpLogin = smtpLogin,
						SmtpPassword = smtpPassword,
			       		SmtpServerName = smtpServerName,
						SmtpServerPort = port,
			       		Domain = domain,
						UseSSL = useSSL
			       	};
		}

		public void AddEmailMessage(object client, string smtpServerName, bool addEvent, string to, string subject, string body, int priority, bool isBodyHtml)
		{
			// All three overloads pass identical trailing values (empty arrays, 1, one second,
			// null), so callers cannot vary them through this helper.
			GetRuntimeService(client).AddEmailMessage(smtpServerName, addEvent, to, new string[0], subject, body, priority, isBodyHtml, new string[0], 1, TimeSpan.FromSeconds(1), null);
		}

		public void AddEmailMessage(object client, ISMTPServerSettings smtpServer, bool addEvent, string to, string subject, string body, int priority, bool isBodyHtml)
		{
			GetRuntimeService(client).AddEmailMessage(smtpServer, addEvent, to, new string[0], subject, body, priority, isBodyHtml, new string[0], 1, TimeSpan.FromSeconds(1), null);
		}

		public void AddEmailMessage(object client, string settingsName, bool addEvent, string subject, string body, int priority, bool isBodyHtml)
		{
			// Unlike the other two overloads, no recipient address is passed; the runtime gets
			// only the settings name.
			GetRuntimeService(client).AddEmailMessage(settingsName, addEvent, subject, body, priority, isBodyHtml, new string[0], 1, TimeSpan.FromSeconds(1), null);
		}

		public void ClearEmailMessages(object client)
		{
			GetRuntimeService(client).ClearEmailMessages();
		}

		#endregion

		#region Helper Methods

		/// <summary>
		/// A project item is asked directly. Any other object is first turned into a context by
		/// Locator, and only an IServiceProvider context is queried. A client matching neither case
		/// leaves service null and ends in the exception.
		/// </summary>
		private static IEmailNotificationService GetService(object client)
		{
			IEmailNotificationService service = null;
			if (client is IProjectItem)
			{
				service = (IEmailNotificationService)(client as IProjectItem).GetService(typeof(IEmailNotificationService));
			}
			else
			{
				object context = Locator.AdjustContext(ObjectTreeNodeLocator.ValidContextTypeForThisType, client);
				if (context is IServiceProvider)
				{
					service = (IEmailNotificationService)(context as IServiceProvider).GetService(typeof(IEmailNotificationService));
				}
			}

			if (service == null)
			{
				throw new NotificationException((Resources.Strings.EmailNotificationServiceNotSupport));
			}

			return service;
		}

		/// <summary>
		/// The runtime is itself a service of the email notification service, so GetService throws
		/// first when that service is missing. Both failures use the same message, so callers
		/// cannot tell which step failed.
		/// </summary>
		private static IEmailNotificationRuntime GetRuntimeService(object client)
		{
			IEmailNotificationRuntime service = (IEmailNotificationRuntime)GetService(client).GetService(typeof(IEmailNotificationRuntime));
			if (service == null)
			{
				throw new NotificationException((Resources.Strings.EmailNotificationServiceNotSupport));
			}

			return service;
		}

		#endregion
	}
}
