/*
 * Stands in for a GSM modem on a Linux pseudo-terminal. The constructor opens and unlocks the
 * master side, exposes the slave's path as PortName and starts a background thread that reads the
 * master, splits the input into command lines and answers each one. When Command sees AT+CMGS it
 * returns the destination number, and Serve then collects text up to Ctrl-Z, stores it with that
 * number in Messages and acknowledges it. Dispose sets the stop flag, waits up to two seconds for
 * the thread and then closes the master descriptor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Ralvatix.Tests.NotificationService
{
    /// <summary>
    /// The GSM modem a test drives: the far end of a pseudo-terminal pair whose port (/dev/pts/N) the
    /// project's GSM device is set to. It answers the AT commands (text-mode SMS, identification, USSD)
    /// and keeps each SMS it is handed as "number:text".
    /// </summary>
    internal sealed class ScriptedModem : IDisposable
    {
        /// <summary>
        /// Mirrors libc's struct pollfd field for field, so the sequential layout lets poll read
        /// and fill it in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd
        {
            public int Fd;
            public short Events;
            public short Revents;
        }

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
        [DllImport("libc", SetLastError = true)] private static extern int poll(ref PollFd fd, uint count, int timeout);
        [DllImport("libc")] private static extern int close(int fd);

        /// <summary>
        /// The descriptor of the pseudo-terminal's master side. The thread reads and writes it, and
        /// Dispose closes it.
        /// </summary>
        private readonly int master;
        private readonly Thread thread;
        /// <summary>
        /// Volatile so that the serving thread sees the flag Dispose sets without any lock.
        /// </summary>
        private volatile bool stopping;

        /// <summary>
        /// Holds one "number:text" entry per SMS, in arrival order. The serving thread adds to it
        /// under a lock on the list, so tests reading it while the modem runs should take the same
        /// lock.
        /// </summary>
        public readonly List<string> Messages = new List<string>();

        public ScriptedModem()
        {
            master = posix_openpt(2 | 0x100); // O_RDWR | O_NOCTTY
            grantpt(master);
            unlockpt(master);
            // ptsname gives the slave device's path, and this is the port the device under test
            // opens.
            PortName = Marshal.PtrToStringAnsi(ptsname(master));
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public string PortName { get; private set; }

        public void Dispose()
        {
            // The flag is set before the join, so the thread leaves its loop within one 50 ms
            // poll. The master is closed only after the join, so no read is still using it.
            stopping = true;
            thread.Join(2000);
            close(master);
        }

        private void Serve()
        {
            var input = new StringBuilder();
            var buffer = new byte[256];
            // Null while commands are expected. Otherwise it holds the number whose message text
            // is being collected.
            string smsNumber = null;
            while (!stopping)
            {
                var pollFd = new PollFd { Fd = master, Events = 1 };
                // The 50 ms timeout bounds how long a stop request can go unnoticed. A timeout or
                // a poll error just starts the next pass.
                if (poll(ref pollFd, 1, 50) <= 0)
                    continue;
                long count = (long)read(master, buffer, (IntPtr)buffer.Length);
                if (count <= 0)
                {
                    // No one has the port open (between two opens of the device): wait for the next.
                    Thread.Sleep(20);
                    continue;
                }
                input.Append(Encoding.ASCII.GetString(buffer, 0, (int)count));
                while (true)
                {
                    string text = input.ToString();
                    // With a number pending, the terminator is Ctrl-Z, which ends SMS text in text
                    // mode. Otherwise a carriage return ends a command. Example:
                    // "AT+CMGS=\"123\"\r" followed by "hi\x1A" stores "123:hi".
                    int end = text.IndexOf(smsNumber != null ? '\x1A' : '\r');
                    if (end < 0)
                        break;
                    // Only the consumed part and its terminator are dropped, so a partial line
                    // waits for the next read. Looping lets several lines from one read be handled
                    // in turn.
                    input.Remove(0, end + 1);
                    if (smsNumber != null)
                    {
                        lock (Messages)
                            Messages.Add(smsNumber + ":" + text.Substring(0, end));
                        smsNumber = null;
                        // The reference number is the list's size after the add, so the first SMS
                        // is answered "+CMGS: 1".
                        Answer("+CMGS: " + Messages.Count, "OK");
                    }
                    else
                        smsNumber = Command(text.Substring(0, end));
                }
            }
        }

        // Answers one command line; returns the number an SMS text is now awaited for.
        private string Command(string command)
        {
            if (command.StartsWith("AT+CMGS=\""))
            {
                // Sends the "> " prompt a sender waits for before writing the text. The returned
                // number switches Serve into collecting text.
                Send("\r\n> ");
                // Nine characters skip the AT+CMGS=" prefix and TrimEnd drops the closing quote,
                // so AT+CMGS="123" yields "123".
                return command.Substring(9).TrimEnd('"');
            }
            // Any other line, including an unsupported USSD code, gets ERROR and leaves Serve
            // expecting commands.
            if (command == "AT" || command == "AT+CMGF=1" || command.StartsWith("AT+CSCS="))
                Answer("OK");
            else if (command == "AT+CGMI")
                Answer("Scripted", "OK");
            else if (command == "AT+CGMM")
                Answer("GSM-1", "OK");
            else if (command == "AT+CGMR")
                Answer("1.0", "OK");
            else if (command == "AT+CGSN")
                Answer("350000000000001", "OK");
            else if (command == "AT+CUSD=1,\"*100#\",15")
                Answer("+CUSD: 0,\"Balance 12.50\",15", "OK");
            else
                Answer("ERROR");
            return null;
        }

        private void Answer(params string[] lines)
        {
            // Frames each line with CR LF on both sides, so Answer("1.0", "OK") sends
            // "\r\n1.0\r\n\r\nOK\r\n".
            Send("\r\n" + string.Join("\r\n\r\n", lines) + "\r\n");
        }

        private void Send(string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            write(master, bytes, (IntPtr)bytes.Length);
        }
    }
}
