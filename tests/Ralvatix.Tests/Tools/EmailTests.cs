/*
 * Each test starts an SmtpSink on a free loopback port, points an EmailManager at it, and queues
 * mail with AddEmailMessage. It then waits on the sink's Received event, because the mail is
 * delivered after AddEmailMessage returns. The sink scripts the server side: it can refuse a set
 * number of DATA commands with 451 and records every accepted message with its recipients. The
 * tests then check recipients, headers, a resend after refusal, and whether an attachment file is
 * left unlocked. Each manager is disposed before its sink stops listening.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Ralvatix.Tools.Email;
using Ralvatix.Tools.Logging;
using Xunit;

namespace Ralvatix.Tests.Tools
{
    // EmailManager hands queued mail to the SMTP server given by name and port. The server here is a small
    // SMTP sink on loopback (test fixture) that records each delivered message and can refuse the first DATA.
    [Collection("Ralvatix.Tools.Log")]
    public class EmailTests
    {
        private sealed class SmtpSink : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port; Port reads the chosen one back after Start.
            /// </summary>
            private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
            /// <summary>
            /// How many DATA commands are still to be refused; each refusal counts it down by one.
            /// </summary>
            private int m_refusals;
            /// <summary>
            /// Key is one message's recipient list and Value its DATA text. The server thread
            /// writes the list and the tests read it, hence the lock.
            /// </summary>
            public readonly List<KeyValuePair<List<string>, string>> Delivered = new List<KeyValuePair<List<string>, string>>();
            public int Port => ((IPEndPoint)m_listener.LocalEndpoint).Port;
            /// <summary>
            /// A manual reset event: once the first message is accepted it stays set, so later
            /// waits return at once.
            /// </summary>
            public readonly ManualResetEvent Received = new ManualResetEvent(false);

            public SmtpSink(int refusals)
            {
                m_refusals = refusals;
                m_listener.Start();
                // A background thread, so a sink still serving does not keep the test process
                // alive.
                new Thread(Serve) { IsBackground = true }.Start();
            }

            private void Serve()
            {
                try
                {
                    // Runs until Dispose stops the listener; the blocked AcceptTcpClient then
                    // throws one of the caught exceptions and the thread ends.
                    while (true)
                    {
                        // Clients are served one after another: the next connection is accepted
                        // only after the current one ends with QUIT or a closed stream.
                        using (TcpClient client = m_listener.AcceptTcpClient())
                            Talk(client.GetStream());
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { }
            }

            private void Talk(Stream stream)
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                // SMTP lines end in CR LF, and AutoFlush sends each reply at once, so the client
                // never waits on a buffered answer.
                var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                writer.WriteLine("220 sink ready");
                var recipients = new List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Commands are matched upper-cased, while addresses are cut from the original
                    // line, so their case is kept.
                    string command = line.ToUpperInvariant();
                    // MAIL FROM starts a fresh recipient list, so each message records only its
                    // own RCPT TO addresses. Substring(8) skips the eight characters of "RCPT
                    // TO:", and Trim drops spaces, angle brackets and colons, so "RCPT TO:<x>"
                    // records "x". Any command not matched here is simply acknowledged with 250.
                    if (command.StartsWith("EHLO") || command.StartsWith("HELO")) writer.WriteLine("250 sink");
                    else if (command.StartsWith("MAIL FROM")) { recipients = new List<string>(); writer.WriteLine("250 ok"); }
                    else if (command.StartsWith("RCPT TO")) { recipients.Add(line.Substring(8).Trim(' ', '<', '>', ':')); writer.WriteLine("250 ok"); }
                    else if (command == "DATA")
                    {
                        writer.WriteLine("354 go on");
                        var data = new StringBuilder();
                        // The body runs up to the line holding only "."; a null line from a
                        // disconnecting client also ends the loop.
                        while ((line = reader.ReadLine()) != null && line != ".")
                            data.AppendLine(line);
                        if (m_refusals > 0)
                        {
                            m_refusals--;
                            // 451 is a transient refusal. The message is not recorded, so
                            // Delivered only ever holds accepted mail.
                            writer.WriteLine("451 try again later");
                        }
                        else
                        {
                            lock (Delivered)
                                Delivered.Add(new KeyValuePair<List<string>, string>(recipients, data.ToString()));
                            writer.WriteLine("250 queued");
                            Received.Set();
                        }
                    }
                    else if (command == "QUIT") { writer.WriteLine("221 bye"); return; }
                    else writer.WriteLine("250 ok");
                }
            }

            /// <summary>
            /// Stopping the listener also ends the Serve thread.
            /// </summary>
            public void Dispose() => m_listener.Stop();
        }

        [Fact]
        public void MessageWithCcAndAttachmentReachesTheServer()
        {
            Log.Create();
            // A unique temp file name, so repeated runs never share an attachment.
            string attachment = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(attachment, "shift report");
            using (var sink = new SmtpSink(0))
            {
                var manager = new EmailManager("127.0.0.1", sink.Port, null, null, null, false);
                try
                {
                    // One To address and one Cc address; the sink must record them in that order.
                    manager.AddEmailMessage("scada@plant.local", "operator@plant.local", new[] { "chief@plant.local" },
                        "Alarm", "Tank 2 level low", null, 0, false, new[] { attachment });
                    // Allows up to 20 seconds for the delivery, which happens after
                    // AddEmailMessage returns.
                    Assert.True(sink.Received.WaitOne(20000));
                    var message = sink.Delivered[0];
                    Assert.Equal(new[] { "operator@plant.local", "chief@plant.local" }, message.Key);
                    Assert.Contains("Subject: Alarm", message.Value);
                    // The attachment's file name appears in the message text, showing the file was
                    // attached.
                    Assert.Contains(Path.GetFileName(attachment), message.Value);
                }
                finally
                {
                    // Disposed while the sink is still listening.
                    manager.Dispose();
                }
            }
            // Deleted only after the manager is disposed.
            File.Delete(attachment);
        }

        [Fact]
        public void RefusedSendIsRetriedWithinItsTryCount()
        {
            Log.Create();
            // The sink refuses the first DATA with 451, so any delivery has to come from a second
            // attempt.
            using (var sink = new SmtpSink(1))
            {
                var manager = new EmailManager("127.0.0.1", sink.Port, null, null, null, false);
                try
                {
                    manager.AddEmailMessage("scada@plant.local", "operator@plant.local", new string[0], "Retry", "body", null, 2,
                        false, new string[0], 2, TimeSpan.Zero);
                    Assert.True(sink.Received.WaitOne(30000));
                    // Exactly one message arrives: the refused attempt is never recorded, and the
                    // accepted one is not sent twice.
                    Assert.Single(sink.Delivered);
                }
                finally
                {
                    manager.Dispose();
                }
            }
        }

        [Fact]
        public void FailedSingleTrySendReleasesItsAttachment()
        {
            Log.Create();
            string attachment = Path.Combine(Path.GetTempPath(), "report-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(attachment, "shift report");
            // One refusal: the first message's attempt fails, and the second message is accepted.
            using (var sink = new SmtpSink(1))
            {
                var manager = new EmailManager("127.0.0.1", sink.Port, null, null, null, false);
                try
                {
                    manager.AddEmailMessage("scada@plant.local", "operator@plant.local", "Refused", "body", null, 2, false, new[] { attachment });
                    manager.AddEmailMessage("scada@plant.local", "operator@plant.local", "Next", "body", null, 2, false);
                    // The second mail goes out only after the first one's refused send was handled.
                    Assert.True(sink.Received.WaitOne(30000));
                    // Delivered[0] is "Next" because the refused mail was never recorded.
                    Assert.Contains("Subject: Next", sink.Delivered[0].Value);
                    // Opening with FileShare.None fails while any other handle on the file is
                    // open, so this proves the failed send released the attachment.
                    using (new FileStream(attachment, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                }
                finally
                {
                    manager.Dispose();
                }
            }
            File.Delete(attachment);
        }
    }
}
