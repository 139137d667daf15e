/*
 * Gives access to one log inside the shared root storage: ComponentInfo objects for component
 * sub-storages named by encoded GUID, and a log-info stream named by the log number. A log number
 * of -1 stands for the cache. The static methods walk every component sub-storage, and DeleteLog
 * also removes the numbered log folders on disk.
 */
using System;
using System.IO;

using Ralvatix.TDS.Tools;
using Ralvatix.PPD;

using Ralvatix.Tools.CompoundFile;
namespace OBRETIX.Tools.WTMirrorStorage
{
	public class DataLog : IDisposable
	{
		/// <summary>
		/// -1 only through the cache constructor; ComponentInfo gets this value and maps -1 to
		/// "Cash".
		/// </summary>
		private readonly int _logNumber;
		private readonly Storage _logStorage;
		private readonly string _LogPath;

		public int LogNumber
		{
			get { return _logNumber; }
		}

		internal DataLog(int logNumber, Storage logStorage, string logPath)
		{
			_LogPath = logPath;
			// This checks the argument before it is assigned, so a negative
			// logNumber is rejected.
			if (logNumber < 0) throw new Exception("Wrong log number");
			if (logStorage == null) throw new NullReferenceException("Log storage");
			_logNumber = logNumber;
			_logStorage = logStorage;
		}

		internal DataLog(Storage logStorage, string logPath)
		{
			_LogPath = logPath;
			_logNumber = -1;
			_logStorage = logStorage;
		}

		public bool CheckLog()
		{
			return Check(_logStorage, _logNumber);
		}

		public bool IsComponentExist(Guid componentID)
		{
			return _logStorage.IsExist(Converter.GuidToString(componentID));
		}

		/// <summary>
		/// Opening with create-if-not-exist adds the component's storage when it is absent;
		/// IsComponentExist tests without creating.
		/// </summary>
		public ComponentInfo GetComponentInfo(Guid componentID, string path)
		{
			return new ComponentInfo(_logStorage.OpenStorage(Converter.GuidToString(componentID),
				Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite), LogNumber, path);
		}

		/// <summary>
		/// The project folder passed on is the component GUID text itself, so cache tag paths start
		/// with that GUID and not with the path given to GetComponentInfo.
		/// </summary>
		public ComponentInfo OpenCash(Guid componentID)
		{
			return new ComponentInfo(_logStorage.OpenStorage(Converter.GuidToString(componentID),
				Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite), componentID.ToString());
		}

		#region log info

		public byte[] GetLogInfo()
		{
			byte[] result;
			if (_logStorage.IsExist(LogNumber.ToString()))
			{
				using (Stream info = _logStorage.OpenStream(LogNumber.ToString(),
					Storage.OpenMode.OpenExisting, Storage.AccessMode.Read))
				{
					if (info.CanRead)
					{
						result = new byte[info.Length];
						info.Read(result, 0, result.Length);
					}
					else
					{
						result = new byte[0];
					}
 				}
			}
			else
			{
				result = new byte[0];
			}

			return result;
		}

		public void SetLogInfo(byte[] logInfo)
		{
			// Not to create empty streams
			if (logInfo == null || logInfo.Length == 0) return;

			using (Stream stream = 
				_logStorage.OpenStream(LogNumber.ToString(), Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.Write))
			{
				stream.Write(logInfo, 0, logInfo.Length);
			}
		}
		#endregion

		#region Static methods

		/// <summary>
		/// Component entries are deleted down to minLogNumber - 1 but folders only down to
		/// minLogNumber. For logNumber 5 and min 3, entries 5 to 2 are removed along with folders
		/// 5, 4 and 3. A folder that can't be deleted is skipped.
		/// </summary>
		internal static void DeleteLog(Storage storage, int logNumber, int minLogNumber,string logPath)
		{
			foreach (ElementInfo info in storage)
			{
				if (info.ElementType == ElementInfo.ElementTypeCode.Storage)
				{
					using (Storage infoStorage = storage.OpenStorage(info.Name, Storage.OpenMode.OpenExisting, Storage.AccessMode.ReadWrite))
					{
						ComponentInfo.DeleteLog(infoStorage, logNumber, minLogNumber - 1);
					}
				}
			}
			for (int i = logNumber; i >= minLogNumber; i--)
			{
				try
				{
					System.IO.Directory.Delete(logPath + "\\" + i, true);
				}
				catch (Exception)
				{
				}
			}
		}

		internal static bool CheckLog(Storage logStorage, int logNumber)
		{
			return Check(logStorage, logNumber);
		}

		/// <summary>
		/// Stops at the first component storage that fails ComponentInfo.Check.
		/// </summary>
		private static bool Check(Storage storage, int logNumebr)
		{
			bool result = true;

			foreach (ElementInfo info in storage)
			{
				if (info.ElementType == ElementInfo.ElementTypeCode.Storage)
				{
					using (Storage reader = storage.OpenStorage(info.Name, Storage.OpenMode.OpenExisting, Storage.AccessMode.Read))
					{
						if (!ComponentInfo.Check(logNumebr, reader))
						{
							result = false;
							break;
						}
					}
				}
			}

			return result;
		}

		#endregion
		#region IDisposable Members

		/// <summary>
		/// Nothing to release here; MirrorStorage disposes the root storage.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion
	}
}
