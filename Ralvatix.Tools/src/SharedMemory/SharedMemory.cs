/*
 * Shares a fixed-size block of memory between processes under one name and passes one string
 * through it. On Windows the block is a named mapping in the Global namespace. On Unix or macOS it
 * is a file made by CreateUnixMap. Open or OpenOnRead must succeed before WriteString, ReadString
 * or Close is called, and writer and reader must use the same name and size.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Logging;
using System.Diagnostics;

namespace Ralvatix.Tools.SharedMemory
{
	public class SharedMemory
	{
		/// <summary>
		/// Only the name is checked; size is used as given for both the mapping and its view.
		/// </summary>
		public SharedMemory(string name, int size)
		{
			Constraints.CheckNotNullOrEmpty("name", name);
			m_name = name;
			m_size = size;
		}

		public bool Open()
		{
			try
			{
				if (IsUnix)
				{
					m_mmf = CreateUnixMap();
				}
				else
				{
					// The access rule grants the current user full control of the mapping made
					// here.
					var mmfs = new MemoryMappedFileSecurity();
					WindowsIdentity currentIdentity = WindowsIdentity.GetCurrent();
					var user = new NTAccount(currentIdentity.Name);
					var mmrule = new AccessRule<MemoryMappedFileRights>(user, MemoryMappedFileRights.FullControl, AccessControlType.Allow);
					mmfs.AddAccessRule(mmrule);

					// The Global\ prefix puts the name in the namespace seen by every session, not
					// only the caller's.
					var name = @"Global\" + m_name;

					m_mmf = MemoryMappedFile.CreateOrOpen(name, m_size, MemoryMappedFileAccess.ReadWrite, MemoryMappedFileOptions.None, mmfs, HandleInheritability.Inheritable);
				}

				m_accessor = m_mmf.CreateViewAccessor(0, m_size, MemoryMappedFileAccess.ReadWrite);

				// A named mutex is created or opened with the mapping; m_locked is true only when
				// this call created it and so owns it from the start.
				m_lock = new Mutex( true, m_name + "Lock", out m_locked );
            }
			catch (Exception e)
			{
				// Any failure in the steps above is logged and reported as false instead of being
				// thrown.
				Log.System.TraceData(TraceEventType.Information, 0, e);
				return false;
			}
			return true;
		}

		public bool OpenOnRead()
		{
			try
			{
				string name = @"Global\" + m_name;
				// On Windows this creates the mapping with default security if no writer has made
				// it yet.
				m_mmf = IsUnix ? CreateUnixMap() : MemoryMappedFile.CreateOrOpen(name, m_size);
				m_accessor = m_mmf.CreateViewAccessor(0, m_size, MemoryMappedFileAccess.Read);
			}
			catch
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Only Open makes the mutex, so a reader opened with OpenOnRead has none to close.
		/// </summary>
		public void Close()
		{
			m_accessor.Dispose();
			m_mmf.Dispose();
			if (m_lock != null)
			{
				m_lock.Close();
			}
		}

		public void WriteString(string message)
		{
			var asciiCoder = Encoding.Default;
			byte[] bytes = asciiCoder.GetBytes(message);
			// The byte count goes as a UInt16 at offset 54 and the bytes follow from offset 56, so
			// a 5-byte message fills offsets 56 through 60.
			m_accessor.Write(54, (UInt16)bytes.Length);
			m_accessor.WriteArray(56, bytes, 0, bytes.Length);
		}

		public void ReadString(out string message)
		{
			UInt16 len = m_accessor.ReadUInt16(54);
			var bytes = new byte[len];
			m_accessor.ReadArray(56, bytes, 0, bytes.Length);
			var asciiCoder = Encoding.Default;
			// Decoding uses the same Encoding.Default as WriteString, so both processes must share
			// that encoding.
			message = asciiCoder.GetString(bytes);
		}
		// Under Mono a named mapping is seen by its own process only; there the mapping is a file in the
		// shared-memory folder (/dev/shm, else the temp folder), which every process maps alike.
		private static bool IsUnix
		{
			get { return Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX; }
		}

		private MemoryMappedFile CreateUnixMap()
		{
			string folder = Directory.Exists("/dev/shm") ? "/dev/shm" : Path.GetTempPath();
			return MemoryMappedFile.CreateFromFile(Path.Combine(folder, m_name + ".map"), FileMode.OpenOrCreate, null, m_size, MemoryMappedFileAccess.ReadWrite);
		}

		#region private fields

		private readonly string m_name;
		private Mutex m_lock;
		private readonly int m_size;
		private bool m_locked;
		private MemoryMappedFile m_mmf;
		private MemoryMappedViewAccessor m_accessor;
		#endregion
	}
}
