using System;
using System.IO;

using System.Collections.Generic;
using Ralvatix.TDS.Tools;
using Ralvatix.PPD;

using Ralvatix.Tools.CompoundFile;

namespace OBRETIX.Tools.WTMirrorStorage
{
	public class MirrorStorage : IDisposable
	{
		#region Param

		private  Storage _rootStorage;
		string _Path;
		string _File;

		#endregion

		#region Public properties

		public int LastCorrectLogNumber
		{
			get { return _lastCorrectLogNumber; }
		}

		public string FilePath
		{
			get
			{
				// For path "D:\TEMP" and file "mirror" this is "D:\TEMP\mirror\"; log folders
				// append the log number to it.
				return _Path + "\\" + _File + "\\";
			}

		}

		#endregion

		/// <summary>
		/// All three are -1 for a new file; LogInfo stores them as three Int32 values in the order
		/// last correct, max, min.
		/// </summary>
		int _maxLogNumber = -1;
		int _minLogNumber = -1;
		int _lastCorrectLogNumber = -1;
		
		#region ctor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="file"></param>
		/// <param name="path"></param>
		/// 
		/// <example>
		/// MirrorStorage storage = new MirrorStorage("D:\\TEMP","mirror");
		/// </example>
		public MirrorStorage(string path, string file)
		{
			_Path = path;
			_File = file;


			string storagePath = string.Format("{0}\\{1}.odb", path, file);

			if (storagePath == null || storagePath == string.Empty) throw new NullReferenceException("Storage file name is null or empty");
			// Tested before opening because the open creates a missing file; the flag picks
			// between checking the marker and writing it.
			bool bExists = new FileInfo(@storagePath).Exists;
		
			try
			{
				_rootStorage = Storage.OpenCompoundFile(storagePath, Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite);
				if (bExists)
				{
					if (_rootStorage.IsExist("FileInfo"))
					{
						using (Stream stream = _rootStorage.OpenStream("FileInfo", Storage.OpenMode.OpenExisting, Storage.AccessMode.Read))
						{
							byte[] readedData = new byte[stream.Length];
							stream.Read(readedData, 0, readedData.Length);

							// The marker is compared as UTF-16 text, the encoding Converter uses
							// when it writes it.
							if (Converter.ByteArrayToString(readedData) != "WideTrackMirror")
							{
								throw new Exception("Illegal file format");
							}
						}
					}
					if (_rootStorage.IsExist("LogInfo"))
					{
						using (Stream stream = _rootStorage.OpenStream("LogInfo", Storage.OpenMode.OpenExisting, Storage.AccessMode.Read))
						{
							byte[] readedData = new byte[4];
							stream.Read(readedData, 0, 4);
							_lastCorrectLogNumber = BitConverter.ToInt32(readedData, 0);
							readedData = new byte[4];
							stream.Read(readedData, 0, 4);
							_maxLogNumber = BitConverter.ToInt32(readedData, 0);
							readedData = new byte[4];
							stream.Read(readedData, 0, 4);
							_minLogNumber = BitConverter.ToInt32(readedData, 0);
						}
					}
					
				}
				else
				{
					using (Stream stream = _rootStorage.OpenStream("FileInfo", Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite))
					{
						byte[] writeData = Converter.StringToByteArray("WideTrackMirror");
						stream.Write(writeData, 0, writeData.Length);
					}


				}
			}
			catch 
			{
				// Every failure, including the format mismatch, comes out as this one message.
				throw new Exception("Can't open storage");
			}
		}
		#endregion

		#region Public methods

		public DataLog OpenCash()
		{
			return new DataLog(_rootStorage, FilePath + "\\Cash");
		}

		/// <summary>
		/// The first call on a new file gives log 0; otherwise max + 1, e.g. max 3 gives log 4
		/// under FilePath\4. The new max is saved only by Dispose.
		/// </summary>
		public DataLog CreateNewLog()
		{
			_maxLogNumber++;
			return new DataLog(_maxLogNumber, _rootStorage, FilePath + "\\" + _maxLogNumber.ToString());
		}

		public DataLog GetLog(int logNumber)
		{
			// Numbers outside min..max are rejected with NullReferenceException.
			if (_minLogNumber > logNumber || logNumber > _maxLogNumber) throw new NullReferenceException("Log is not found");
			return new DataLog(logNumber, _rootStorage, FilePath + "\\" + _maxLogNumber.ToString());
		}

		public DataLog GetLastCorrectLog()
		{
			return new DataLog(_lastCorrectLogNumber, _rootStorage, FilePath + "\\" + _maxLogNumber.ToString());
		}

		/// <summary>
		/// Out-of-range ids are ignored. Deleting past the last correct log stops just below it:
		/// with min 0, last correct 5 and max 8, DeleteLog(7) removes logs 4 to 0 and sets min to
		/// 5, while DeleteLog(2) removes 2 to 0 and sets min to 3.
		/// </summary>
		public void DeleteLog(int deleteLogID)
		{
			//Не мусорим там где всегда нужно
			if (_minLogNumber > deleteLogID || deleteLogID > _maxLogNumber) return;
			
			if (deleteLogID > _lastCorrectLogNumber)
			{
				DataLog.DeleteLog(_rootStorage, _lastCorrectLogNumber - 1, _minLogNumber, FilePath);
				_minLogNumber = _lastCorrectLogNumber;
			}
			else
			{
				DataLog.DeleteLog(_rootStorage, deleteLogID, _minLogNumber, FilePath);
				_minLogNumber = deleteLogID + 1;
			}
		}

		public bool CheckAllLog(out int[] invalidLogNumber)
		{
			List<int> badLogs = new List<int>();
			foreach (ElementInfo info in _rootStorage)
			{
				// The log streams are named by their numbers; "FileInfo" and "LogInfo" are no logs.
				if (info.ElementType != ElementInfo.ElementTypeCode.Stream || info.Name == "FileInfo" || info.Name == "LogInfo")
					continue;
				// Each remaining stream name is parsed as a log number and checked against the
				// whole root storage.
				if (DataLog.CheckLog(_rootStorage, Convert.ToInt32(info.Name)) == false)
				{
					badLogs.Add(Convert.ToInt32(info.Name));
				}
			}

			invalidLogNumber = badLogs.ToArray();

			if (badLogs.Count != 0)
				return false;

			return true;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (_rootStorage != null)
			{
				// Counters are saved only once a log was created or loaded. Saving marks every log
				// up to max as correct, and the 12 bytes are written from the start of LogInfo.
				if (_maxLogNumber != -1)
				{
					_lastCorrectLogNumber = _maxLogNumber;
					using (Stream stream =
						_rootStorage.OpenStream("LogInfo", Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite))
					{
						byte[] data = BitConverter.GetBytes(_lastCorrectLogNumber);
						stream.Write(data, 0, 4);
						data = BitConverter.GetBytes(_maxLogNumber);
						stream.Write(data, 0, 4);
						data = BitConverter.GetBytes(_minLogNumber);
						stream.Write(data, 0, 4);
					}
				}
				_rootStorage.Commit();
				_rootStorage.Dispose();
			}
		}

		#endregion

		/// <summary>
		/// Deletes the Cash folder with all its tag files, ignoring any error.
		/// </summary>
		public void KillCash()
		{
			try
			{
				if (System.IO.Directory.Exists(FilePath + "\\Cash"))
				{
					System.IO.Directory.Delete(FilePath + "\\Cash", true);
				}
			}
			catch { }
		}

	}
}
