/*
 * Queues outgoing e-mail and sends it from one background thread through a single SmtpClient set
 * up in the constructor. Callers add messages under a lock to a queue capped at MessageLimit
 * entries, then signal an event. The thread wakes and drains the queue one entry at a time,
 * pausing after each. It puts back entries still waiting out their retry delay, and entries that
 * failed with tries left. Each entry carries its try count, the delay between tries and the time
 * of its last try. Dispose stops the thread, waits a bounded time for it, then discards whatever
 * is still queued, logging each message as not sent.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Net.Mail;
using System.Collections.Generic;
using System.Threading;

using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Resources;



namespace Ralvatix.Tools.Email
{
    /// <summary>
    /// Пердоставляет интерфейс для работы с почтой
    /// </summary>
    public class EmailManager : IEmailManager2
    {
        // Лимит на кол-во подготавливаемых сообщений
        public const int MessageLimit = 100;

        /// <summary>
        /// Pause in milliseconds after every processed entry, whether it was sent, put back or
        /// dropped.
        /// </summary>
        private const int MESSAGE_SENDING_INTERVAL = 3000;
        /// <summary>
        /// Longest time Dispose waits for the sending thread before clearing the queue anyway.
        /// </summary>
        private const int EMAIL_SENDING_THREAD_TIMEOUT = 60000;


        // SMTP-клиент
        private readonly SmtpClient m_smtpClient;
        // Объекты синхронизации
        private readonly object m_sync = new object();
        /// <summary>
        /// Set on each enqueue and by Dispose. The sending thread resets it after waking.
        /// </summary>
        private readonly ManualResetEvent m_eventAddMessage;
        /// <summary>
        /// Volatile so the sending thread sees the value Dispose writes.
        /// </summary>
        private volatile bool m_dispose;
        // Очередь сообщений
        private readonly Queue<EmailEntry> m_messages = new Queue<EmailEntry>();
        // Поток отправки сообщений
        private readonly Thread m_threadSend;



        public EmailManager(string smtpServerName, int smtpServerPort, string smtpLogin, string smtpPassword, string smtpDomain, bool smtpUseSSL)
        {
            // A port of zero or less uses the constructor without a port, leaving the client's
            // default port.
            m_smtpClient = smtpServerPort > 0 ? new SmtpClient(smtpServerName, smtpServerPort) : new SmtpClient(smtpServerName);
            // An empty login means default credentials. Otherwise a null password or domain
            // becomes an empty string in the NetworkCredential.
            if (String.IsNullOrEmpty(smtpLogin))
            {
                try
                {
                    m_smtpClient.UseDefaultCredentials = true;
                }
                catch (NotImplementedException)
                {
                    // Mono has no default (Windows) credentials: the server is then reached without any.
                }
            }
            else
            {
                m_smtpClient.Credentials = new System.Net.NetworkCredential(smtpLogin, smtpPassword ?? String.Empty, smtpDomain ?? string.Empty);
            }

            m_smtpClient.EnableSsl = smtpUseSSL;
         
            m_eventAddMessage = new ManualResetEvent(false);

            // Запустить поток отправки сообщений
            m_threadSend = new Thread(ThreadEmailSending)
            {
                IsBackground = true
            };
            // A background thread, so it does not keep the process alive on exit.
            m_threadSend.Start();
        }


        public void AddEmailMessage(string from, string to, string subject, string body, string replyTo, int priority, bool isBodyHtml)
        {
            // These shorter overloads pass no CC, one try and a one-second delay.
            AddEmailMessage(from, to, new string[0], subject, body, replyTo, priority, isBodyHtml, new string[0], 1, TimeSpan.FromSeconds(1));
        }

        public void AddEmailMessage(string from, string to, string subject, string body, string replyTo, int priority, bool isBodyHtml, IEnumerable<string> files)
        {
            AddEmailMessage(from, to, new string[0], subject, body, replyTo, priority, isBodyHtml, files, 1, TimeSpan.FromSeconds(1));
        }

        public void AddEmailMessage(string from, string to, IEnumerable<string> cc, string subject, string body, string replyTo, int priority, bool isBodyHtml, IEnumerable<string> files)
        {
            AddEmailMessage(from, to, cc, subject, body, replyTo, priority, isBodyHtml, files, 1, TimeSpan.FromSeconds(1));
        }

        public void AddEmailMessage(string from, string to, IEnumerable<string> cc, string subject, string body, string replyTo, int priority, bool isBodyHtml, IEnumerable<string> files, int tryCount, TimeSpan delay)
        {
            // Priority 0 maps to High and 1 maps to Low. Any other number, for example 2, stays
            // Normal.
            MailPriority mailPriority = MailPriority.Normal;
            if (priority == 0)
                mailPriority = MailPriority.High;
            if (priority == 1)
                mailPriority = MailPriority.Low;

            // Подготовить сообщение
            lock (m_sync)
            {
                // Entries the thread has put back for retry also count toward the limit. At 100
                // queued entries the new mail is logged and dropped.
                int msgCount = m_messages.Count;
                if (msgCount < MessageLimit)
                {
                    // The MailMessage is built inside the lock. An exception thrown while building
                    // it, for example for an unusable address, reaches the caller and nothing is
                    // queued.
                    var email = new MailMessage(from, to)
                    {
                        Subject = subject,
                        Body = body,
                        BodyEncoding = Encoding.UTF8,
                        IsBodyHtml = isBodyHtml,
                        Priority = mailPriority
                    };
                    // Set only when given: Mono's ReplyTo setter adds the value to ReplyToList and refuses null.
                    if (!String.IsNullOrEmpty(replyTo))
                        email.ReplyTo = new MailAddress(replyTo);

                    if (cc != null)
                    {
                        foreach (string ccAddress in cc)
                        {
                            email.CC.Add(ccAddress);
                        }
                    }

                    // Добавить вложения
                    if (files != null)
                    {
                        foreach (string file in files)
                        {
                            // Paths that do not exist are skipped without a log entry. A file that
                            // fails to attach is logged, and the mail is queued without it.
                            if (System.IO.File.Exists(file))
                            {
                                try
                                {
                                    var attachm = new System.Net.Mail.Attachment(file);
                                    email.Attachments.Add(attachm);
                                }
                                catch (Exception ex)
                                {
                                    Log.System.TraceData(TraceEventType.Error, 0, ex);
                                }
                            }
                        }
                    }

                    // Добавить email в очередь
                    m_messages.Enqueue(new EmailEntry(email, tryCount, delay));
                    // Известить поток отправки сообщений
                    m_eventAddMessage.Set();
                }
                else
                {
                    Log.System.TraceData(TraceEventType.Error, 0, Strings.EmailLimit);
                    LogMessage(Strings.EmailNoSend, from, to, subject, body, replyTo, mailPriority.ToString());
                }
            }
        }

        public void ClearEmailMessages()
        {
            MessagesClear();
        }

        // Очистить очередь сообщений
        private void MessagesClear()
        {
            lock (m_sync)
            {
                while (m_messages.Count > 0)
                {
                    EmailEntry email = m_messages.Dequeue();
                    LogMessage(Strings.EmailNoSend, email.Message);
                    email.Dispose();
                }
            }
        }

        // Выбрать письмо из очереди
        private EmailEntry GetMessage()
        {
            // Returns null when the queue is empty, which ends the drain loop.
            EmailEntry message = null;
            lock (m_sync)
            {
                if (m_messages.Count > 0)
                    message = m_messages.Dequeue();
            }
            return message;
        }

        // Метод для отправки сообщений в отдельном потоке
        private void ThreadEmailSending()
        {
            while (!m_dispose)
            {
                // Ожидать сообщения
                m_eventAddMessage.WaitOne();
                // Reset after the wait: a Set made before it (a mail queued before this thread first
                // got here, or after the last drain) is seen, and one made after it is seen by the drain below.
                m_eventAddMessage.Reset();

                // Checked after waking, so the Set made by Dispose ends the loop without sending
                // anything.
                if (m_dispose)
                    break;

                // Example with 3 tries and a 1 s delay: the first try always runs, because
                // LastSendingTryTime is MinValue. After a failure CurrentTry is 1, so the entry is
                // put back. The next pass comes at least 3 s later, past the delay, and tries
                // again. After the third failure the entry is disposed.
                for (EmailEntry email = GetMessage(); email != null; email = GetMessage())
                {
                    try
                    {
                        if (email.IsDelayTimeOut())
                        {
                            // The try is counted and timestamped before Send, so a failed send
                            // uses up a try and starts its delay.
                            email.DecreaseTries();
                            m_smtpClient.Send(email.Message);
                            email.Dispose();
                        }
                        else
                        {

                            // Still inside its delay, the entry goes to the back of the queue. The
                            // loop keeps cycling, with a pause per pass, until it is due.
                            lock(m_sync)
                            {
                                m_messages.Enqueue(email);
                            }
                        }
                    }
                    catch (SmtpFailedRecipientsException ex)
                    {
                        // When an exception is caught and no tries remain, the entry is disposed,
                        // which releases its MailMessage and attachment file handles.
                        LogMessage(ex.Message, email.Message);
                        // Failed recipients are logged with the message details. The entry is
                        // retried while tries remain.
                        if (email.HasTries())
                        {
                            lock (m_sync)
                            {
                                m_messages.Enqueue(email);
                            }
                        }
                        else
                            email.Dispose();

                    }
                    catch (SmtpException ex)
                    {
                        Log.System.TraceData(TraceEventType.Error, 0, ex);

                        if (email.HasTries())
                        {
                            lock (m_sync)
                            {
                                m_messages.Enqueue(email);
                            }
                        }
                        else
                            email.Dispose();

                    }

                    // Checked before the pause, so Dispose does not also wait out the interval.
                    // Entries still queued are cleared by Dispose.
                    if (m_dispose)
                        break;
                    Thread.Sleep(MESSAGE_SENDING_INTERVAL);
                }
            }
        }

        private static void LogMessage(string description, System.Net.Mail.MailMessage message)
        {
            // Only the first To address is logged. A missing ReplyTo is logged as an empty string.
            LogMessage(description, message.From.Address, message.To[0].Address, message.Subject, message.Body,
                message.ReplyTo == null ? String.Empty : message.ReplyTo.Address, message.Priority.ToString());
        }

        private static void LogMessage(string description, string from, string to, string subject, string body, string replyTo, string priority)
        {
            Log.System.TraceData(TraceEventType.Error, 0,
                String.Format(Strings.LogEmailMessage, description, from, to, subject, body, replyTo, priority));
        }

        public void Dispose()
        {
            // Order matters: the flag is set first, then the signal wakes a waiting thread so it
            // sees the flag. The join comes before clearing, so the queue is not cleared while the
            // thread may still be working.
            m_dispose = true;
            m_eventAddMessage.Set();
            // Ожидать завершения потока
            m_threadSend.Join(EMAIL_SENDING_THREAD_TIMEOUT);
            MessagesClear();
            m_eventAddMessage.Close();
        }

        internal sealed class EmailEntry : IDisposable
        {
            /// <summary>
            /// One try with no delay between tries.
            /// </summary>
            internal EmailEntry(MailMessage message)
                : this(message, 1, TimeSpan.Zero)
            {
            }

            internal EmailEntry(MailMessage message, int tryCount, TimeSpan sendDelay)
            {
                Message = message;
                TryCount = tryCount;
                CurrentTry = 0;
                SendDelay = sendDelay;
                // MinValue makes the first IsDelayTimeOut check true, so the first try is never
                // delayed.
                LastSendingTryTime = DateTime.MinValue;
            }

            internal MailMessage Message { get; private set; }

            internal int TryCount { get; private set; }

            internal int CurrentTry { get; private set; }

            internal TimeSpan SendDelay { get; private set; }

            internal DateTime LastSendingTryTime { get; private set; }

            public void Dispose()
            {
                if (Message != null)
                {
                    // Mono's MailMessage.Dispose leaves its attachments, and so their files, open.
                    Message.Attachments.Dispose();
                    Message.Dispose();
                }
            }

            internal void DecreaseTries()
            {
                CurrentTry++;
                LastSendingTryTime = DateTime.Now;
            }

            internal bool HasTries()
            {
                // Example: TryCount 3 and CurrentTry 3 gives 0, so no tries remain.
                return TryCount - CurrentTry > 0;
            }

            internal bool IsDelayTimeOut()
            {
                // True once strictly more than SendDelay has passed since the last try.
                return (DateTime.Now - LastSendingTryTime) > SendDelay;
            }
        }


    }
}
