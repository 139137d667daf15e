/*
 * Keeps one component's data for one log: algorithm blobs and a component-info stream inside a
 * compound-file storage, and tag point series in .tag files on disk under the project folder. The
 * log id given at construction sets the name used everywhere: its decimal text for a log, or
 * "Cash" when it is -1. Each .tag file is a run of records, each an Int32 length, the point
 * payload and a 0x3D marker byte. AddPoint appends records, GetPoints reads them and removes the
 * ones it read from cache files, and PackFreezedData keeps every other record.
 */
using System;
using System.IO;

using System.Collections.Generic;
using Ralvatix.TDS.Tools;
using Ralvatix.PPD;

using Ralvatix.Tools.CompoundFile;


namespace OBRETIX.Tools.WTMirrorStorage
{
	public class ComponentInfo : IDisposable
	{
		private readonly Storage _componentStorage;
		/// <summary>
		/// -1 marks the cache; LogNumberName turns it into "Cash" and any other value into its
		/// decimal text, e.g. 7 into "7".
		/// </summary>
		private readonly int _logID;
		/// <summary>
		/// Root folder of the .tag files; every tag path is this value, a backslash, the log name,
		/// a backslash and the tag GUID with ".tag".
		/// </summary>
		private readonly string _sProjectName;

		public ComponentInfo(Storage componentStorage, int logID, string sProjectName)
		{
			if (componentStorage == null) throw new NullReferenceException("Component storage");
			_componentStorage = componentStorage;
			_logID = logID;
			_sProjectName = sProjectName;
		}

		/// <summary>
		/// Cache variant: the log id is fixed at -1, so all names resolve to "Cash".
		/// </summary>
		public ComponentInfo(Storage componentStorage, string sProjectName)
		{
			if (componentStorage == null) throw new NullReferenceException("Component storage");
			_componentStorage = componentStorage;
			_logID = -1;
			_sProjectName = sProjectName;
		}

		#region Members

		/// <summary>
		/// Returns the blob stored at Algorithms/&lt;log name&gt;/&lt;encoded GUID&gt;, or an empty
		/// array when the stream is missing or can't be read. Both sub-storages are opened with
		/// create-if-not-exist, so a read can add empty storages.
		/// </summary>
		public byte[] GetAlgorithm(Guid algorithmName)
		{
			byte[] result;

			using (Storage algorithms = _componentStorage.OpenStorage("Algorithms", 
				Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite ))
			{
				using (Storage algoritmLog = algorithms.OpenStorage(LogNumberName(), 
					Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite))
				{
					if (algoritmLog.IsExist(Converter.GuidToString(algorithmName)))
					{
						using (Stream algorithm = algoritmLog.OpenStream(Converter.GuidToString(algorithmName), 
							Storage.OpenMode.OpenExisting, Storage.AccessMode.ReadWrite))
						{
							if (algorithm.CanRead)
							{
								result = new byte[algorithm.Length];
								algorithm.Read(result, 0, result.Length); 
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
				}
			}

			return result;
		}

		public void SetAlgorithm(Guid algorithmName, byte[] algorithmData)
		{
			// Not to create empty streams
			if (algorithmData == null || algorithmData.Length == 0) return;

			using (Storage algorithms = _componentStorage.OpenStorage("Algorithms", 
				Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite))
			{
				using (Storage algoritmLog = algorithms.OpenStorage(LogNumberName(), 
					Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.ReadWrite))
				{
					// CreateIfNotExists writes from the start without truncating, so an existing
					// stream is deleted first.
					if (algoritmLog.IsExist(Converter.GuidToString(algorithmName)))
						algoritmLog.Delete(Converter.GuidToString(algorithmName));
					using (Stream algorithm = algoritmLog.OpenStream(	Converter.GuidToString(algorithmName),
																		Storage.OpenMode.OpenAndCreateIfNotExist,
																		Storage.AccessMode.Write))
					{
						algorithm.Write(algorithmData, 0, algorithmData.Length);
					}
				}
			}
		}

		/// <summary>
		/// Tests IsExist at each level before opening it, so unlike GetAlgorithm it creates
		/// nothing; a missing Algorithms or log storage yields false.
		/// </summary>
		public bool AlgorithmExists(Guid algorithmName)
		{
			//при открытии хранилищ по несуществующим имена происходило создание их - переделал.
			bool result;

			if (_componentStorage.IsExist("Algorithms"))
			{
				using (Storage algorithms = _componentStorage.OpenStorage("Algorithms", 
					Storage.OpenMode.OpenExisting, Storage.AccessMode.Read))
				{
					if (algorithms.IsExist(LogNumberName()))
					{
						using (Storage algoritmLog = algorithms.OpenStorage(LogNumberName(), 
							Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.Read))
						{
							result = algoritmLog.IsExist(Converter.GuidToString(algorithmName));
						}
					}
					else
					{
						result = false;
					}
				}
			}
			else
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Reads the stream named after the log, e.g. "3" or "Cash", directly under the component
		/// storage. An empty result means no data, since SetComponentInfo skips empty input.
		/// </summary>
		public byte[] GetComponentInfo()
		{
			byte[] result;

			if (_componentStorage.IsExist(LogNumberName()))
			{
				using (Stream stream = _componentStorage.OpenStream(LogNumberName(), 
					Storage.OpenMode.OpenExisting, Storage.AccessMode.Read))
				{
					if (stream.CanRead)
					{
						result = new byte[stream.Length];
						stream.Read(result, 0, result.Length);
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

		public void SetComponentInfo(byte[] componentData)
		{
			// Not to create empty streams
			if (componentData == null || componentData.Length == 0) return;

			using (Stream stream = 
				_componentStorage.OpenStream(LogNumberName(), Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.Write))
			{
				stream.Write(componentData, 0, componentData.Length);
			}
		}

		public bool TagExists(Guid tagName)
		{
			// With project "P", log 2 and a tag GUID the path is P\2\<GUID>.tag, where the GUID is
			// in its default hyphenated text form, not the Base64 form used for compound-file
			// names.
			string sFilePath = _sProjectName + "\\" + LogNumberName() +
				"\\" + tagName + ".tag";
			return System.IO.File.Exists(sFilePath);
		}
		/// <summary>
		/// Checks the compound-file layout Tags/&lt;log name&gt;/&lt;encoded GUID&gt; instead of
		/// the .tag file that TagExists looks for.
		/// </summary>
		public bool TagExists_old(Guid tagName)
		{
			bool result;

			using (Storage tags = _componentStorage.OpenStorage("Tags", 
				Storage.OpenMode.OpenAndCreateIfNotExist, Storage.AccessMode.Read))
			{
				result = tags.IsExist(LogNumberName());
				if (result)
				{
					using (Storage tagLog = tags.OpenStorage(LogNumberName(), 
						Storage.OpenMode.OpenExisting, Storage.AccessMode.Read))
					{
						result = tagLog.IsExist(Converter.GuidToString(tagName));
					} 
				}
			}

			return result;
		}

		/// <summary>
		/// Creates the log folder and the Cash folder under the project folder;
		/// Directory.CreateDirectory leaves existing folders as they are.
		/// </summary>
		public void PrepateTagDirictories()
		{
			System.IO.Directory.CreateDirectory(_sProjectName + "\\" +
				LogNumberName());
			System.IO.Directory.CreateDirectory(_sProjectName + "\\" +
				"Cash");
		}

		/// <summary>
		/// Appends points to this log's .tag file for the tag. With bFreesed set on a non-cache
		/// log, the tag's cache file is first moved onto the end of the log file, so the cached
		/// points come before the new ones.
		/// </summary>
		public void AddPoint(Guid tagName, Ralvatix.PPD.SDataPoint[] points, bool bFreesed )
		{
			if (points == null || points.Length == 0) return;

			bool bContinue;

			do
			{
				bContinue = false;
				try
				{
					using (System.IO.FileStream stream = new System.IO.FileStream(_sProjectName + "\\" +
						LogNumberName() + "\\" + tagName + ".tag", System.IO.FileMode.OpenOrCreate))
					{
						using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(stream))
						{
							binaryWriter.Seek(0, System.IO.SeekOrigin.End);
							if (bFreesed && LogNumberName() != "Cash")
							{
								//перенос значений. cash -> log последний.
								long nLogLength = binaryWriter.BaseStream.Length;
								try
								{
									using (System.IO.FileStream cashStream = new System.IO.FileStream(_sProjectName + "\\" +
										"Cash\\" + tagName + ".tag", System.IO.FileMode.OpenOrCreate))
									{
										using (System.IO.BinaryReader cashReader = new System.IO.BinaryReader(cashStream))
										{
											const int blockSize = 1048576; //1 мБайт
											// Files up to 1 MB are copied in one read and larger
											// ones in 1 MB reads; 2.5 MB takes reads of 1, 1 and
											// 0.5 MB, as ReadBytes returns fewer bytes at the end.
											if (cashStream.Length <= blockSize)
												binaryWriter.Write(cashReader.ReadBytes((int)cashStream.Length));
											else
											{
												long nCurrentPosition = 0;
												int nBlockSize = blockSize;
												while (nCurrentPosition < cashStream.Length)
												{
													binaryWriter.Write(cashReader.ReadBytes(nBlockSize));
													nCurrentPosition += nBlockSize;
												}
											}
											cashReader.Close();
										}
									}
									// The cache file is removed only after its content was
									// written, so an exception during the copy leaves it in place
									// for the catch below.
									System.IO.File.Delete(_sProjectName + "\\" +
										"Cash\\" + tagName + ".tag");
								}
								catch
								{
									// If moving the cache fails, the log file is cut back to its
									// length before the move, so the stored points are kept.
									binaryWriter.Seek(0, System.IO.SeekOrigin.End);
									binaryWriter.BaseStream.SetLength(nLogLength);
								}
							}

							// Each point becomes an Int32 length, the payload and a 0x3D marker,
							// so a 10-byte payload takes 4 + 10 + 1 = 15 bytes. GetPoints and
							// GetPointNumber read this layout back.
							for (int i = 0; i < points.Length; i++)
							{
								byte[] pointData = points[i].GetData();

								binaryWriter.Write(pointData.Length);
								binaryWriter.Write(pointData, 0, pointData.Length);
								binaryWriter.Write((byte)0x3D);
							}
						}
					}
				}
				catch (System.IO.DirectoryNotFoundException)
				{
					// The log folder and the Cash folder are created here, then the write is
					// retried.
					System.IO.Directory.CreateDirectory(_sProjectName + "\\" +
						LogNumberName());
					System.IO.Directory.CreateDirectory(_sProjectName + "\\" +
						"Cash");
					// In a do-while loop, continue jumps to the condition, which is now true, so
					// the whole write runs again, including the cache move.
					bContinue = true;
					continue;
				}
			} while (bContinue);


		}

		/// <summary>
		/// Reads up to pointNumber points from this log's tag file without changing the file,
		/// because bCash is false. points is null when the file is missing, and the method returns
		/// true unless GetPoints throws.
		/// </summary>
		public bool GetPoint(Guid tagName, int pointNumber, 
			out Ralvatix.PPD.SDataPoint[] points)
		{
			string FileName = _sProjectName + "\\" +
						LogNumberName() + "\\" + tagName + ".tag";
				points = GetPoints(FileName, pointNumber, false);
				return true;
		}

		public int GetPointNumber(Guid tagName)
		{
			string FileName = _sProjectName + "\\" +
						LogNumberName() + "\\" + tagName + ".tag";

			if (System.IO.File.Exists(FileName))
			{
				using (System.IO.FileStream fileStream = new System.IO.FileStream(FileName, System.IO.FileMode.Open))
				{
					return GetPointNumber(fileStream);
				}
			}
			else
			{
				return 0;
			}
		}

		#endregion

		#region Members

		private string LogNumberName()
		{
			if (_logID == -1)
				return "Cash";
			else
				return _logID.ToString();
		}

		/// <summary>
		/// Walks the records by their length prefixes without reading the payloads. For two 15-byte
		/// records in a 30-byte stream, the position goes from 0 to 15 to 30; then 30 &lt; 29 fails
		/// and 2 is returned.
		/// </summary>
		private static int GetPointNumber(System.IO.Stream pointStream)
		{
			if (pointStream == null || !pointStream.CanRead) return 0;
			int nPointNumber = 0;

			while (pointStream.Position < pointStream.Length - 1)
			{
				nPointNumber++;
				byte[] lengthBuffer = new byte[4];
				pointStream.Read(lengthBuffer, 0, 4);

				int nBufferLength = System.BitConverter.ToInt32(lengthBuffer, 0);
				pointStream.Position += nBufferLength;
				if (pointStream.ReadByte() != 0x3d)
				{
					return 0;
				}
			}
			return nPointNumber;
		}

		internal static bool Check(int LogID, Storage componentStorage)
		{
			bool result = true;
			return result;
		}

		/// <summary>
		/// For each number from logNumber down to minLogNumber, deletes the element with that name
		/// from the component storage and from its Algorithms and Tags sub-storages when present.
		/// If logNumber is below minLogNumber, nothing is removed.
		/// </summary>
		internal static void DeleteLog(Storage storage, int logNumber, int minLogNumber)
		{
			for (int i = logNumber; i >= minLogNumber; i--)
			{
				if (storage.IsExist(i.ToString()))
				{
					storage.Delete(i.ToString());
				}
			}

			if (storage.IsExist("Algorithms"))
			{
				using (Storage algorithms = storage.OpenStorage("Algorithms",
					Storage.OpenMode.OpenExisting, Storage.AccessMode.ReadWrite))
				{
					for (int i = logNumber; i >= minLogNumber; i--)
					{
						if (algorithms.IsExist(i.ToString()))
						{
							algorithms.Delete(i.ToString());
						}
					}
				}
			}

			if (storage.IsExist("Tags"))
			{
				using (Storage tags = storage.OpenStorage("Tags",
					Storage.OpenMode.OpenExisting, Storage.AccessMode.ReadWrite))
				{
					for (int i = logNumber; i >= minLogNumber; i--)
					{
						if (tags.IsExist(i.ToString()))
						{
							tags.Delete(i.ToString());
						}
					}
				}
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Commits pending storage writes but leaves the storage open; the null test can't fail,
		/// since both constructors reject null.
		/// </summary>
		public void Dispose()
		{
			if (_componentStorage != null)
			{
				_componentStorage.Commit();
			}
		}

		#endregion

		public int CopyToCash(Guid vTagID)
		{
			string FileName = _sProjectName + "\\" +
						LogNumberName() + "\\" + vTagID + ".tag";

			if (System.IO.File.Exists(FileName))
			{
				string CashFileName = _sProjectName + "\\" +
						"Cash\\" + vTagID + ".tag";
				try
				{
					// The copy overwrites any existing cache file. A failed copy returns 0,
					// otherwise the count returned is for the log file.
					System.IO.File.Copy(FileName, CashFileName, true);
				}
				catch { return 0; }
				return GetPointNumber(vTagID);
			}
			return 0;
		}

		/// <summary>
		/// Appends points to pathOBD\&lt;project&gt;\Cash\&lt;tag&gt;.tag in the same record layout
		/// as the instance AddPoint, with no cache move.
		/// </summary>
		public static void AddPoint(string pathOBD, Guid projectID, Guid tagID, Ralvatix.PPD.SDataPoint[] points)
		{
			if (points == null || points.Length == 0) return;

			bool bContinue;

			bool bCreated = false;

			string CashFileName = pathOBD + "\\" + projectID +
						"\\Cash\\" + tagID + ".tag";

			do
			{
				bContinue = false;
				try
				{
					using (System.IO.FileStream stream = new System.IO.FileStream(CashFileName, System.IO.FileMode.OpenOrCreate))
					{
						using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(stream))
						{
							binaryWriter.Seek(0, System.IO.SeekOrigin.End);

							for (int i = 0; i < points.Length; i++)
							{
								byte[] pointData = points[i].GetData();

								binaryWriter.Write(pointData.Length);
								binaryWriter.Write(pointData, 0, pointData.Length);
								binaryWriter.Write((byte)0x3D);
							}
						}
					}
				}
				catch (System.IO.DirectoryNotFoundException)
				{
					// Retries once after creating the Cash folder; a second
					// DirectoryNotFoundException is rethrown instead of looping again.
					if (bCreated) throw;
					System.IO.Directory.CreateDirectory(pathOBD + "\\" + projectID +
						"\\Cash");
					bContinue = true;
					bCreated = true;
					continue;
				}
			} while (bContinue);


		}


		/// <summary>
		/// Reads up to count points from the tag's cache file and removes them from it; a count of
		/// 0 or below reads all points and deletes the file.
		/// </summary>
		public static Ralvatix.PPD.SDataPoint[] GetPoints(string pathOBD, Guid projectID, Guid tagID, 
			int count)
		{
			string pathToOBDFile = pathOBD + "\\" + projectID +
						"\\Cash\\" + tagID + ".tag";
			return GetPoints(pathToOBDFile, count, true);
		}

		/// <summary>
		/// Returns null when the file does not exist. Once pointNumber records are read and data is
		/// left, the rest is kept as raw bytes; with bCash set, the file is rewritten to hold only
		/// that rest, or deleted when nothing is left.
		/// </summary>
		protected static Ralvatix.PPD.SDataPoint[] GetPoints(string pathToOBDFile, 
			int pointNumber, bool bCash)
		{
			if (System.IO.File.Exists(pathToOBDFile))
			{
				byte[] bToWriteData = null;
				List<Ralvatix.PPD.SDataPoint> points = new List<SDataPoint>();
				
				try
				{
					using (System.IO.FileStream fileStream = 
						new System.IO.FileStream(pathToOBDFile, System.IO.FileMode.Open,
						System.IO.FileAccess.Read))
					{
						using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream))
						{
							int nCountReadPoints = 0;
							while (fileStream.Position < fileStream.Length)
							{
								int length = reader.ReadInt32();
								byte[] buffer = reader.ReadBytes(length);
								if (reader.ReadByte() != 0x3d)
								{
									throw new System.Exception("Данные повреждены: " + pathToOBDFile);
								}
								Ralvatix.PPD.SDataPoint point = new SDataPoint();
								point.SetData(buffer);
								points.Add(point);

								nCountReadPoints++;
								// Example: pointNumber 2 on a file with 5 records reads two
								// points, then takes the last three records' bytes in one block,
								// which ends the loop.
								if (nCountReadPoints >= pointNumber && pointNumber > 0 &&
									fileStream.Position < fileStream.Length)
								{
									bToWriteData = reader.ReadBytes((int)fileStream.Length);
								}
							}
						}
					}
					if (bToWriteData != null)
					{
						if (bCash)
						{

							using (System.IO.FileStream fileStream =
								new System.IO.FileStream(pathToOBDFile, System.IO.FileMode.Open,
								System.IO.FileAccess.ReadWrite))
							{
								using (System.IO.BinaryWriter wr =
									new System.IO.BinaryWriter(fileStream))
								{
									// The remaining bytes are written from the start and the file
									// is cut to their length, so the consumed records are dropped.
									fileStream.Seek(0, System.IO.SeekOrigin.Begin);
									wr.Write(bToWriteData);
									fileStream.SetLength(bToWriteData.Length);
								}
							}
						}
					}
				}
				catch
				{
					// On any failure the points read so far are killed and the file is renamed to
					// <name>.error, replacing an older one, so a damaged file isn't read again;
					// then the exception is rethrown.
					foreach (Ralvatix.PPD.SDataPoint point in points)
					{
						point.Kill();
					}
					//переносим данные
					if (System.IO.File.Exists(pathToOBDFile + ".error"))
					{
						System.IO.File.Delete(pathToOBDFile + ".error");
					}
					System.IO.File.Move(pathToOBDFile, pathToOBDFile + ".error");
					throw;
				}

				// bToWriteData is null when the whole file was read; a cache file is then deleted,
				// and any error from that delete is ignored.
				if (bToWriteData == null)
				{
					if (bCash)
					{
						try
						{
							System.IO.File.Delete(pathToOBDFile);
						}
						catch { }
					}
				}
				return points.ToArray();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Deletes the tag's cache file; File.Delete does not throw when only the file is missing.
		/// </summary>
		public static void RemoveCash(string pathOBD, Guid projectID, Guid tagID)
		{
			string pathToOBDFile = pathOBD + "\\" + projectID +
						"\\Cash\\" + tagID + ".tag";
			System.IO.File.Delete(pathToOBDFile);
		}

		/// <summary>
		/// Keeps every other record, starting with the first, and returns how many were kept: 5
		/// records become records 1, 3 and 5, and 3 is returned. A bad marker throws before the
		/// file is rewritten.
		/// </summary>
		public static int PackFreezedData(string pathOBD, Guid projectID, Guid tagID)
		{
			string pathToOBDFile = pathOBD + "\\" + projectID +
						"\\Cash\\" + tagID + ".tag";

			int packedCount = 0;

			using (System.IO.MemoryStream msAll = new System.IO.MemoryStream())
			{
				using (System.IO.FileStream fileStream =
					new System.IO.FileStream(pathToOBDFile, System.IO.FileMode.Open,
					System.IO.FileAccess.Read))
				{
					using (System.IO.BinaryReader reader = new System.IO.BinaryReader(fileStream))
					{
						using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(msAll))
						{
							bool nAddPoint = true;
							while (fileStream.Position < fileStream.Length)
							{
								int length = reader.ReadInt32();
								byte[] buffer = reader.ReadBytes(length);
								if (reader.ReadByte() != 0x3d)
								{
									throw new System.Exception("Данные повреждены: " + pathToOBDFile);
								}

								if (nAddPoint)
								{
									binaryWriter.Write(length);
									binaryWriter.Write(buffer);
									binaryWriter.Write((byte)0x3D);
									packedCount++;
								}
								nAddPoint = !nAddPoint;



							}
						}
					}

				}
				using (System.IO.FileStream fileStream =
					new System.IO.FileStream(pathToOBDFile, System.IO.FileMode.Create,
					System.IO.FileAccess.Write))
				{
					byte[] b = msAll.ToArray();
					fileStream.Write(b, 0, b.Length);
				}
			}
			return packedCount;
		}
	}
}
