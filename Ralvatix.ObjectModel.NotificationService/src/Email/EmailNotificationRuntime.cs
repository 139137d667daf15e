/*
 * Email sending for a set of SMTP servers, one queue per server, each with its own worker thread
 * and SmtpClient. The constructor registers a client and worker for every configured server, keyed
 * by its Name. The AddEmailMessage overloads resolve the server settings and build a MailMessage,
 * then queue SendEmailMessageInternal on that server's worker. The queued call sends, raises an
 * alarm event if asked, then reports to the callback or requeues itself for a retry. A single lock
 * on _sendWorkers guards both dictionaries, and Dispose empties them so queued sends stop.
 */
using System;
using System.Net.Mail;
using System.Collections.Generic;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Email;
using Ralvatix.Tools.Utilities;
using Ralvatix.ObjectModel.NotificationService.Resources;
using Ralvatix.ObjectModel.NotificationServiceInterfaces.Exceptions;
using Ralvatix.ObjectModel.NotificationServiceInterfaces;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Ralvatix.Tools.Synchronization;
using Ralvatix.ObjectModel.AlarmServiceInterfaces;
using Ralvatix.ObjectModel.ProjectManaging;

namespace Ralvatix.ObjectModel.NotificationService.Email
{
	public sealed class EmailNotificationRuntime : IEmailNotificationRuntime
	{
		/// <summary>
		/// Same parameter list as SendEmailMessageInternal, so that method can be queued through
		/// WorkerThread.BeginInvoke with its arguments in this order.
		/// </summary>
		private delegate void SendMailMessage(ISMTPServerSettings settings, MailMessage mailMessage, bool addEvent, int tryCount, TimeSpan delay, Action<Exception> callback);
		
		/// <summary>
		/// Keyed by the same server Name as _sendWorkers. Both are read and changed only while
		/// holding the lock on _sendWorkers.
		/// </summary>
		private readonly Dictionary<string, SmtpClient> _smtpClients;
		private readonly Dictionary<string, WorkerThread> _sendWorkers;
		private readonly IEmailNotificationService _emailNotificationService;
		/// <summary>
		/// Set by Dispose and read on worker threads; volatile so a queued send that starts after
		/// Dispose sees it and returns without sending.
		/// </summary>
		private volatile bool _isDisposing;

		#region ctors
		public EmailNotificationRuntime(IEmailNotificationService emailNotificationService)
		{
			Constraints.ParameterNotNull(emailNotificationService, nameof(emailNotificationService));

			_emailNotificationService = emailNotificationService;
			_smtpClients = new Dictionary<string, SmtpClient>(_emailNotificationService.SMTPServers.Count);
			_sendWorkers = new Dictionary<string, WorkerThread>(_emailNotificationService.SMTPServers.Count);
			
			foreach (ISMTPServerSettings smtpServerSettings in emailNotificationService.SMTPServers)
			{
				var client = CreateSmtpClient(smtpServerSettings);

				// Dictionary.Add throws ArgumentException if two configured servers share a Name.
				_smtpClients.Add(smtpServerSettings.Name, client);
				_sendWorkers.Add(smtpServerSettings.Name, new WorkerThread(smtpServerSettings.Name));
			}
		}
		#endregion

		#region IEmailNotificationRuntime Members
		public void Dispose()
		{
			// Set first, so queued sends that still run after this point return at once.
			_isDisposing = true;

			List<WorkerThread> workers;
			List<SmtpClient> clients;
			// Copies are taken under the lock and disposed outside it, so a worker that needs the
			// lock while finishing a send is not blocked by this call.
			lock (_sendWorkers)
			{
				workers = _sendWorkers.Values.ToList();
				clients = _smtpClients.Values.ToList();
				_sendWorkers.Clear();
				_smtpClients.Clear();
			}

			foreach (var item in workers)
			{
				item.Clear();
				item.Dispose();
			}

			foreach (var client in clients)
			{
				client.Dispose();
			}
		}

		public void AddEmailMessage(string smtpServerName, bool addEvent, string to, IEnumerable<string> cc, 
			string subject, string body, int priority, bool isBodyHtml, IEnumerable<string> files, 
			int tryCount, TimeSpan delay, Action<Exception> callback)
		{
			// With no name, the first configured server is used, or null if there are none, which
			// then throws below. With a name, the collection's indexer does the lookup.
			var smtpServerSettings = string.IsNullOrEmpty(smtpServerName)
				? _emailNotificationService.SMTPServers.Count > 0 ? _emailNotificationService.SMTPServers[0] : null
				: (ISMTPServerSettings)_emailNotificationService.SMTPServers[smtpServerName];

			//
			// Проверяем, существуют ли настройки ящика отправителя с указанным именем
			//
			if (smtpServerSettings == null)
            {
				throw new NotificationException(Strings.SMTPServerNotFound);
			}

			AddEmailMessage(smtpServerSettings, addEvent, to, cc, subject, body, priority, isBodyHtml, files, 
				tryCount, delay, callback);
		}

		public void AddEmailMessage(ISMTPServerSettings smtpServer, bool addEvent, string to, IEnumerable<string> cc, 
			string subject, string body, int priority, bool isBodyHtml, IEnumerable<string> files, 
			int tryCount, TimeSpan delay, Action<Exception> callback)
		{
			Constraints.ParameterNotNull(smtpServer, nameof(smtpServer));

			// Priority mapping: 1 gives Low, 0 gives High, and any other value, such as 2 or -1,
			// gives Normal.
			var mailMessage = new MailMessage(smtpServer.FromAddress, to)
			{
				Subject = subject,
				SubjectEncoding = System.Text.Encoding.UTF8,
				Body = body,
				BodyEncoding = System.Text.Encoding.UTF8,
				IsBodyHtml = isBodyHtml,
				Priority = priority == 1 ? MailPriority.Low : priority == 0 ? MailPriority.High : MailPriority.Normal
			};
			// Set only when given: Mono's MailMessage refuses a null ReplyTo.
			if (!string.IsNullOrEmpty(smtpServer.ReplyAddress))
				mailMessage.ReplyTo = new MailAddress(smtpServer.ReplyAddress);


			// Paths that do not exist on disk are skipped without any error.
			if (files != null)
				foreach (var file in files.Where(File.Exists))
					mailMessage.Attachments.Add(new Attachment(file));
			WorkerThread worker;
			lock (_sendWorkers)
			{
				// Servers not registered at construction get a worker and client created on demand
				// under a host:port key.
				if(!_sendWorkers.TryGetValue(smtpServer.Name, out worker))
				{
					// The settings object's Name is overwritten with the key, for example host H
					// and port 587 give "H:587". SendEmailMessageInternal looks the client up by
					// settings.Name, so both lookups then match. Later calls with the same host
					// and port reuse this worker and client.
					smtpServer.Name = $"{smtpServer.SmtpServerName}:{smtpServer.SmtpServerPort}";
					if (!_sendWorkers.TryGetValue(smtpServer.Name, out worker))
					{
						var client = CreateSmtpClient(smtpServer);
						worker = new WorkerThread(smtpServer.Name);

						_smtpClients.Add(smtpServer.Name, client);
						_sendWorkers.Add(smtpServer.Name, worker);
					}
				}
			}

			// The message is handed to the worker here. From now on SendEmailMessageInternal owns
			// it and disposes it.
			worker.BeginInvoke(new SendMailMessage(SendEmailMessageInternal), 
				smtpServer, mailMessage, addEvent, tryCount, delay, callback);
		}

		public void AddEmailMessage(string emailSettingsName, bool addEvent, string subject, string body, 
			int priority, bool isBodyHtml, IEnumerable<string> files, int tryCount, TimeSpan delay, Action<Exception> callback)
		{
			// Checks the named settings, their server name and the worker before delegating, so a
			// missing piece throws NotificationException on the caller's thread rather than in the
			// worker.
			if (string.IsNullOrEmpty(emailSettingsName))
			{
				throw new NotificationException(Strings.EmailNotificationSettingsNotSet);
			}

			var emailNotificationSettings =
				(IEmailNotificationSettings)_emailNotificationService.Settings[emailSettingsName];

			//
			// Проверяем, существуют ли настройки ящика отправителя с указанным именем
			//
			if (emailNotificationSettings == null)
			{
				throw new NotificationException(string.Format(Strings.NotificationEmailsettingsNotFound,
					emailSettingsName));
			}

			if (string.IsNullOrEmpty(emailNotificationSettings.SMTPServerName))
			{
				throw new NotificationException(string.Format(Strings.SMTPServerNotFound, emailSettingsName));
			}

			if (!TryGetWorker(emailNotificationSettings.SMTPServerName, out WorkerThread worker))
			{
				throw new NotificationException(string.Format(Strings.SMTPServerSettingsNotFound,
					emailNotificationSettings.SMTPServerName));
			}

			// The overload below checks the worker again, now through settings.SMTPServerName.
			AddEmailMessage(emailNotificationSettings, addEvent, subject, body,
				priority, isBodyHtml, files, tryCount, delay, callback);
		}

		public void AddEmailMessage(IEmailNotificationSettings settings, bool addEvent, string subject,
			string body, int priority, bool isBodyHtml, IEnumerable<string> files, int tryCount, 
			TimeSpan delay, Action<Exception> callback)
		{
			//
			// Получаем настройки SMTP сервера, через который будет отправлено письмо
			//			
			ISMTPServerSettings smtpServerSettings = settings.SMTPServerSettings;

			// Sender and reply address come from the linked SMTP server settings. Recipients come
			// from the settings' recipient list rather than from a parameter.
			var mailMessage = new MailMessage
			{
				From = new MailAddress(smtpServerSettings.FromAddress),
				Subject = subject,
				SubjectEncoding = System.Text.Encoding.UTF8,
				Body = body,
				BodyEncoding = System.Text.Encoding.UTF8,
				IsBodyHtml = isBodyHtml,
				Priority = priority == 1 ? MailPriority.Low : priority == 0 ? MailPriority.High : MailPriority.Normal
			};
			if (!string.IsNullOrEmpty(smtpServerSettings.ReplyAddress))
				mailMessage.ReplyTo = new MailAddress(smtpServerSettings.ReplyAddress);
			foreach (IEmailNotificationRecipient recipient in settings.Recipients)
				mailMessage.To.Add(recipient.eMail);

			//
			// Подключаем выбранные файлы к письму в виде вложений
			//
			if (files != null)
			{
				foreach (var file in files.Where(File.Exists))
				{
					mailMessage.Attachments.Add(new Attachment(file));
				}
			}

			//
			// Рабочий поток, в очередь которого будет помещена задача по отправке письма
			// В конце концов при помощи этого рабочего потока письмо будет отправлено
			//
			if (!TryGetWorker(settings.SMTPServerName, out WorkerThread worker))
			{
				throw new NotificationException(string.Format(Strings.SMTPServerSettingsNotFound,
					settings.SMTPServerName));
			}

			// The server settings passed here supply the Name that SendEmailMessageInternal uses
			// to find the SmtpClient.
			worker.BeginInvoke(new SendMailMessage(SendEmailMessageInternal), 
				settings.SMTPServerSettings, mailMessage, addEvent, tryCount, delay, callback);
		}

		public void ClearEmailMessages()
		{
			lock (_sendWorkers)
			{
				foreach (WorkerThread worker in _sendWorkers.Values)
				{
					worker.Clear();
				}
			}
		}
		#endregion

		#region private
		/// <summary>
		/// Runs on a worker thread. A missing client throws NotificationException, which falls to
		/// the general catch. SmtpException retries while tryCount &gt; 0, so tryCount 3 allows up
		/// to four attempts. Other failures retry only while tryCount &gt; 1 and nothing was sent,
		/// so tryCount 3 allows three attempts. The last failure goes to the callback.
		/// </summary>
		private void SendEmailMessageInternal(ISMTPServerSettings settings, MailMessage mailMessage, bool addEvent, 
			int tryCount, TimeSpan delay, Action<Exception> callback)
		{
			if (_isDisposing)
			{
				return;
			}

			Constraints.ParameterNotNull(settings, nameof(settings));
			Constraints.ParameterNotNull(mailMessage, nameof(mailMessage));

			// Records that the mail has gone out, so a later failure while adding the event does
			// not send it again.
			var sent = false;
			// True once the message has been handed to a new queued attempt. That attempt then
			// owns it, so the finally block must not dispose it.
			var requeued = false;
			try
			{
				SmtpClient smtpClient;
				// The lock is needed because Dispose and on-demand registration change the
				// dictionary from other threads.
				lock (_sendWorkers)
				{
					_smtpClients.TryGetValue(settings.Name, out smtpClient);
				}
				if (smtpClient == null)
				{
					throw new NotificationException(string.Format(Strings.SMTPServerSettingsNotFound, settings.Name));
				}

				// The stopwatch is started but its elapsed time is not read.
				var stopWatch = new Stopwatch();
				NotificationServiceLog.Trace.TraceData(TraceEventType.Information, 0,
					String.Format(Strings.EmailNotificationStarted, settings.Name));
				stopWatch.Start();
				smtpClient.Send(mailMessage);
				sent = true;

				if (addEvent)
				{
					// addEvent needs the service to be project-bound; if it is not, the check
					// throws and goes to the general catch, which does not retry a mail that was
					// already sent.
					var projectItemBoundObject = _emailNotificationService as IProjectItemBoundObject;
					Constraints.CheckNotNull(projectItemBoundObject, nameof(projectItemBoundObject));
					AlarmServiceHelper.SendSimpleEventEx(projectItemBoundObject.Owner.ProjectItem, settings.FullName,
						1, 500, 4, DateTime.UtcNow, string.Format(Strings.EmailNotificationSent, settings.Name));
				}

				if (callback != null)
                {
					callback(null);
				}
			}
			catch (SmtpFailedRecipientsException recipientsException)
			{
				// The recipient exception types derive from SmtpException and are caught first, so
				// failed recipients are reported once and never retried.
				NotificationServiceLog.Trace.TraceData(TraceEventType.Error, 0, recipientsException);
				callback?.Invoke(recipientsException);
			}
			catch (SmtpFailedRecipientException recipientException)
			{
				NotificationServiceLog.Trace.TraceData(TraceEventType.Error, 0, recipientException);
				callback?.Invoke(recipientException);
			}
			catch (SmtpException smtpException)
			{
				NotificationServiceLog.Trace.TraceData(TraceEventType.Error, 0, smtpException);
				// tryCount counts down by one for each requeue. At 0 the exception is passed to
				// the callback.
				if (tryCount > 0)
				{
					// Sleeps on the thread that runs this call before requeueing.
					Thread.Sleep(delay);
					// If the worker has been removed, for example by Dispose, nothing is requeued
					// and the callback is not called. The message is still disposed in finally.
					if (TryGetWorker(settings.Name, out var worker))
					{
						worker.BeginInvoke(new SendMailMessage(SendEmailMessageInternal), settings, mailMessage, addEvent, tryCount - 1,
							delay, callback);
						requeued = true;
					}
				}
				else
				{
					if(callback != null)
                    {
						callback(smtpException);
					}
				}
			}
			catch (Exception e)
			{
				NotificationServiceLog.Trace.TraceData(TraceEventType.Error, 0, e);
				// After a send that succeeded, for example when adding the event fails, this path
				// never retries and reports the exception instead.
				if (tryCount > 1 && !sent)
				{
					Thread.Sleep(delay);
					if (TryGetWorker(settings.Name, out var worker))
					{
						worker.BeginInvoke(new SendMailMessage(SendEmailMessageInternal), settings, mailMessage,
							addEvent, tryCount - 1, delay, callback);
						requeued = true;
					}
				}
				else
				{
					if (callback != null)
					{
						callback(e);
					}
				}
			}
			finally
			{
				// Only the last attempt disposes the message, which releases its attachment
				// streams.
				if (!requeued)
				{
					mailMessage.Dispose();
				}
			}
		}

		private bool TryGetWorker(string name, out WorkerThread worker)
		{
			lock (_sendWorkers)
			{
				return _sendWorkers.TryGetValue(name, out worker);
			}
		}

		private static SmtpClient CreateSmtpClient(ISMTPServerSettings settings)
		{
			// The host name comes from the settings. SSL is enabled only when the settings ask for
			// it.
			var smtpClient = new SmtpClient(settings.SmtpServerName)
			{
				EnableSsl = settings.UseSSL
			};

			//
			// Производим установку порта на котором работает почтовый сервер, но только
			// в том случае если он был указан в настройках ящика
			//
			if (settings.SmtpServerPort > 0)
			{
				// When the port is 0 or negative, SmtpClient keeps its default port.
				smtpClient.Port = settings.SmtpServerPort;
			}

			//
			// Задаем учетные данные для подключения к почтовому серверу
			//
			if (String.IsNullOrEmpty(settings.SmtpLogin))
			{
				// What UseDefaultCredentials = true sets; Mono's setter throws "Default credentials are not supported".
				smtpClient.Credentials = System.Net.CredentialCache.DefaultNetworkCredentials;
			}
			else
			{
				// A null password or domain becomes an empty string, so only the login is
				// required.
				smtpClient.Credentials = new System.Net.NetworkCredential(settings.SmtpLogin,
					settings.SmtpPassword ?? String.Empty, settings.Domain ?? String.Empty);
			}

			return smtpClient;
		}
		#endregion
	}
}
