// Part of the GsmComm stand-in: the modem's serial line, opened through the C library as the library
// does its own port I/O (raw mode at the given baud rate; reads wait up to the timeout). Mono's
// SerialPort is not used: it refuses any terminal without modem-control lines, such as a pseudo-terminal.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace GsmComm.GsmCommunication
{
	internal sealed class SerialLine
	{
		private const int O_RDWR = 2, O_NOCTTY = 0x100, TCIFLUSH = 0, TCSANOW = 0, POLLIN = 1;
		private const uint CREAD = 0x80, CLOCAL = 0x800;

		[StructLayout(LayoutKind.Sequential)]
		private struct PollFd
		{
			public int Fd;
			public short Events;
			public short Revents;
		}

		[DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
		[DllImport("libc", SetLastError = true)] private static extern int close(int fd);
		[DllImport("libc", SetLastError = true)] private static extern IntPtr read(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc", SetLastError = true)] private static extern IntPtr write(int fd, byte[] buffer, IntPtr count);
		[DllImport("libc", SetLastError = true)] private static extern int poll(ref PollFd fd, uint count, int timeout);
		[DllImport("libc", SetLastError = true)] private static extern int tcgetattr(int fd, byte[] termios);
		[DllImport("libc", SetLastError = true)] private static extern int tcsetattr(int fd, int action, byte[] termios);
		[DllImport("libc", SetLastError = true)] private static extern int tcflush(int fd, int queue);
		[DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
		[DllImport("libc", SetLastError = true)] private static extern int cfsetspeed(byte[] termios, uint speed);

		private readonly string _portName;
		private readonly int _baudRate;
		private readonly int _timeout;
		private int _fd = -1;

		public SerialLine(string portName, int baudRate, int timeout)
		{
			_portName = portName;
			_baudRate = baudRate;
			_timeout = timeout;
		}

		public bool IsOpen
		{
			get { return _fd >= 0; }
		}

		public void Open()
		{
			int fd = open(_portName, O_RDWR | O_NOCTTY);
			if (fd < 0)
				throw new IOException("Cannot open the port " + _portName + " (error " + Marshal.GetLastWin32Error() + ").");
			// struct termios: c_iflag, c_oflag, c_cflag, c_lflag, then the control characters and speeds.
			var termios = new byte[256];
			if (tcgetattr(fd, termios) != 0 || cfsetspeed(termios, (uint)_baudRate) != 0)
			{
				close(fd);
				throw new IOException("The port " + _portName + " does not take " + _baudRate + " baud.");
			}
			cfmakeraw(termios);
			BitConverter.GetBytes(BitConverter.ToUInt32(termios, 8) | CREAD | CLOCAL).CopyTo(termios, 8);
			tcsetattr(fd, TCSANOW, termios);
			_fd = fd;
		}

		public void Close()
		{
			close(_fd);
			_fd = -1;
		}

		public void DiscardInBuffer()
		{
			tcflush(_fd, TCIFLUSH);
		}

		public void Write(string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			if ((long)write(_fd, bytes, (IntPtr)bytes.Length) != bytes.Length)
				throw new IOException("Writing to the port " + _portName + " failed.");
		}

		public char ReadChar()
		{
			var pollFd = new PollFd { Fd = _fd, Events = POLLIN };
			if (poll(ref pollFd, 1, _timeout) <= 0)
				throw new TimeoutException("The modem on " + _portName + " did not answer.");
			var buffer = new byte[1];
			if ((long)read(_fd, buffer, (IntPtr)1) != 1)
				throw new IOException("Reading from the port " + _portName + " failed.");
			return (char)buffer[0];
		}

		public string ReadLine()
		{
			var line = new StringBuilder();
			char c;
			while ((c = ReadChar()) != '\n')
				line.Append(c);
			return line.ToString();
		}
	}
}
