/*
 * Runs an SMTP endpoint on a free loopback port and stores the text of each message. A background
 * thread serves one connection at a time. It answers DATA by storing everything up to the lone "."
 * line, and answers QUIT by closing the connection. Every other command gets a positive reply.
 * Messages therefore holds each message's headers and body, which lets tests search for
 * recipients, subjects and attachment names. Dispose stops the listener, and the serving thread
 * leaves on the exception that this raises.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Ralvatix.Tests.ReportingCore
{
    // A minimal SMTP server on localhost that accepts every message and keeps its DATA text.
    internal sealed class SmtpSink : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port. Port reads the chosen number after Start.
        /// </summary>
        private readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Thread m_thread;
        public readonly List<string> Messages = new List<string>();

        public SmtpSink()
        {
            m_listener.Start();
            // Background, so the thread cannot keep the test process alive.
            m_thread = new Thread(Serve) { IsBackground = true };
            m_thread.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = m_listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    using (var reader = new StreamReader(stream, Encoding.ASCII))
                    using (var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" })
                    {
                        writer.WriteLine("220 localhost ready");
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            string command = line.ToUpperInvariant();
                            // Commands are matched case-insensitively by prefix.
                            if (command.StartsWith("EHLO") || command.StartsWith("HELO"))
                                writer.WriteLine("250 localhost");
                            else if (command.StartsWith("DATA"))
                            {
                                writer.WriteLine("354 end with .");
                                var data = new StringBuilder();
                                // Every line up to the terminating "." is kept with its line
                                // break. The dot line itself is not stored.
                                while ((line = reader.ReadLine()) != null && line != ".")
                                    data.AppendLine(line);
                                // The lock guards the add against another thread using the list.
                                lock (Messages)
                                    Messages.Add(data.ToString());
                                writer.WriteLine("250 queued");
                            }
                            else if (command.StartsWith("QUIT"))
                            {
                                writer.WriteLine("221 bye");
                                // Leaving the loop disposes the connection. The outer loop then
                                // waits for the next client.
                                break;
                            }
                            else
                                writer.WriteLine("250 ok");
                        }
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
                // Dispose stopped the listener between two clients.
            }
        }

        public void Dispose()
        {
            m_listener.Stop();
        }
    }
}
