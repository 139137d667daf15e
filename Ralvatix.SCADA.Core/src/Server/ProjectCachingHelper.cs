using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.HostFramework;
using System.Diagnostics;
using Ralvatix.Tools.Logging;

namespace Ralvatix.SCADA.Core.Server
{
	/// <summary>
	/// Класс отвечающий за кеширование мнемосхем <see cref="Ralvatix.SCADA.Core.Mnemoschemes.Mnemoscheme"/> проекта <see cref="Ralvatix.ObjectModel.ProjectManaging.Project"/>.
	/// </summary>
	public sealed class ProjectCachingHelper
	{
		#region Fields

		/// <summary>
		/// Обьект синхронизации
		/// </summary>
		private static readonly object s_sync = new object();

		/// <summary>
		/// Дефолтный размер дискового пространства для хранения кеша
		/// </summary>
		public const int DefaultDiskSpaceSize = 100;

		/// <summary>
		/// Минимальный размер дискового пространства для хранения кеша
		/// </summary>
		public const int MinDiskSpaceSize = 8;

		/// <summary>
		/// Максимальный размер дискового пространства для хранения кеша
		/// </summary>
		public const int MaxDiskSpaceSize = 1024;

        /// <summary>
        /// Only files with this extension count as cache, both for the size limit and for moving or
        /// clearing the store.
        /// </summary>
        private const string CacheFileExt = ".drcache";

		#endregion Fields

		#region Fields

		/// <summary>
		/// Значение определяющее необходимость компрессии данных
		/// </summary>
		private bool m_dataCompress;

		/// <summary>
		/// Значение размера дискового пространства для хранения кэша
		/// </summary>
		private int m_diskSpaceSize;

		/// <summary>
		/// Имя папки хранилища
		/// </summary>
		private string m_depositoryDirectory;

        /// <summary>
		/// Единственный экземпляр
		/// </summary>
		private static volatile ProjectCachingHelper s_instance;

		/// <summary>
		/// Объект помощник работы с кешем мнемосхем проекта.
		/// </summary>
		public static ProjectCachingHelper Instance
		{
			get
			{
				// Double-checked locking; the volatile field keeps other threads from seeing a
				// partly built instance.
				if (s_instance == null)
				{
					lock (s_sync)
					{
						if (s_instance == null)
						{
							s_instance = new ProjectCachingHelper();
						}
					}
				}

				return s_instance;
			}
		}
		#endregion Fields
		
		#region Log

		private static void TraceException(Exception ex)
		{			
				// File-level failures are logged instead of thrown, so one locked or missing file
				// does not stop a bulk move or delete.
				Ralvatix.Tools.Logging.Log.TraceException(Ralvatix.Tools.Logging.Log.System, TraceEventType.Error, ex);			
		}
		#endregion Log

		#region Work with Files

		/// <summary>
		/// Удалить файл.
		/// </summary>
		/// <param name="filename">Путь и имя файла.</param>
		private static void DeleteFile(string filename)
		{
			try
			{
				File.Delete(filename);
			}
			catch(Exception ex)
			{
				TraceException(ex);
			}			
		}

		/// <summary>
		/// Переместить файл.
		/// </summary>
		/// <param name="filename">Путь и имя файла.</param>
		/// <param name="dstDirectory">Каталог, куда необходимо поместить файл.</param>
		private static void MoveFile(string filename, string dstDirectory)
		{
			try
			{
				// The file keeps its name in the new folder; if a file with that name is already
				// there, the move fails and is only logged.
				File.Move(filename, Path.Combine(dstDirectory, Path.GetFileName(filename)));
			}
			catch(Exception ex)
			{
				TraceException(ex);
			}			
		}

		/// <summary>
		/// Получить имена всех кеш-файлов, имеющихся в указанной директории.
		/// </summary>
		/// <param name="path">Путь к директории.</param>
		/// <returns>Имена кеш-файлов.</returns>
		private static string[] GetFiles(string path)
		{
			try
			{
			    return Directory.GetFiles(path, "*" + CacheFileExt);
			}
			catch(Exception ex)
			{
				TraceException(ex);
			}	
		    // An unreadable or missing directory is treated as an empty cache.
		    return new string[0];
		}

		/// <summary>
		/// Перемещает кеш из одной папки в другую.
		/// </summary>
		/// <param name="srcDirectory">Путь к папке, из которой производится перемещение.</param>
		/// <param name="dstDirectory">Путь к папке, в которую производится перемещение.</param>
		public static void MoveDepository(string srcDirectory, string dstDirectory)
		{
			string[] files = GetFiles(srcDirectory);
			foreach(string filename in files)
			{
				MoveFile(filename, dstDirectory);
			}
		}

		/// <summary>
		/// Освободить дисковое пространство (очистить маркерованный кеШ).
		/// </summary>
		/// <param name="directory">Путь к кешу.</param>
		public static void MovingOffDepository(string directory)
		{
			string[] files = GetFiles(directory);
			foreach (string filename in files)
			{
				DeleteFile(filename);
			}
		}
		#endregion Work with Files

		#region Работа со структурой мнемосхемы

		/// <summary>
		/// Считывает из потока указанное количество байт.
		/// </summary>
		/// <param name="stream">Поток.</param>
		/// <param name="count">Необходимое количество байт.</param>
		/// <returns>Прочитанные данные.</returns>
		private static byte[] ReadStream(Stream stream, int count)
		{
			byte[] buf = new byte[count];

			int n = 0;
			while (n < count)
			{
				int rd = stream.Read(buf, n, count - n);
				// Stops at end of stream, so a truncated file leaves the remaining bytes zero
				// instead of throwing.
				if (rd <= 0)
					break;
				n += rd;
			}

			return buf;
		}

		/// <summary>
		/// Конвертация потока в структуру <see cref="MnemoschemeInfo"/>.
		/// </summary>
		/// <param name="stream">Поток, содержащий данные о мнемосхеме.</param>
		/// <param name="compress">Значение определяющее, необходимо ли декомпрессировать поток.</param>
		/// <returns><see cref="MnemoschemeInfo"/></returns>
        private static MnemoschemeInfo ConvertStreamToMnemoschemeInfo(Stream stream, bool compress)
		{
			// Декомпрессируем, если нужно
			if (compress)
				stream = StreamUtilities.Decompress(stream);

			// читаем данные в структуру MnemoschemeInfo
			BinaryReader reader = new BinaryReader(stream);
			// Field order must match ConvertMnemoschemeInfoToStream: assembly name, type name,
			// Int32 length, then data.
			string deserializerAssemblyName = reader.ReadString();
			string deserializerTypeName = reader.ReadString();
            int dataLength = reader.ReadInt32();
			byte[] data = reader.ReadBytes(dataLength);

			// The deserializer type is resolved by name from the file; if the type is not found,
			// GetType returns null and that null is passed on.
			Assembly deserializerAssembly = Assembly.Load(deserializerAssemblyName);
			Type deserializerType = deserializerAssembly.GetType(deserializerTypeName);
			return new MnemoschemeInfo(deserializerType, data);
		}

		/// <summary>
		/// Конвертация структуры в поток данных.
		/// </summary>
		/// <param name="mnemoschemeInfo">Структура данных о мнемосхеме.</param>
		/// <param name="compress">Значение определяющее, необходимо ли компрессировать поток.</param>
		/// <returns>Поток.</returns>
        private static Stream ConvertMnemoschemeInfoToStream(MnemoschemeInfo mnemoschemeInfo, bool compress)
		{
			Stream stream = new MemoryStream();

			// данные их структуры MnemoschemeInfo в поток
			BinaryWriter writer = new BinaryWriter(stream);
			Type deserializerType = mnemoschemeInfo.DeserializerType;
			byte[] data = mnemoschemeInfo.GetMnemoschemeData();
			writer.Write(deserializerType.Assembly.FullName);
			writer.Write(deserializerType.ToString());
			writer.Write(data.Length);
			writer.Write(data);

			// Rewound so that compression, or the later copy to a file, starts from the first
			// byte.
			stream.Seek(0, SeekOrigin.Begin);

			// компрессируем, если нужно
			if (compress)
				stream = StreamUtilities.Compress(stream);

			return stream;
		}

		/// <summary>
		/// Анализ размера дискового пространства занимаемого кэшем.
		/// </summary>
		/// <param name="path">Путь к сущности, для которой необходимо вычислить размер.</param>
		/// <returns>Значение размера кэша в байтах.</returns>
		private static long GetDiskSpaceSize(string path)
		{
			// Получить размер занимаемый каждым файлом в папке
		    DirectoryInfo pathInfo = new DirectoryInfo(path);
            long result = 0;
            var files = pathInfo.GetFiles("*" + CacheFileExt);
            foreach (FileInfo file in files)
                result += file.Length; 
			return result;
		}
		#endregion Работа со структурой мнемосхемы

		#region Interface

		/// <summary>
		/// Settings are not validated here; diskSpaceSize is in megabytes, and the Min and Max
		/// constants are not applied in this method.
		/// </summary>
		public void Initialize(bool dataCompress, int diskSpaceSize, string depositoryDirectory)
		{
			m_dataCompress = dataCompress;
			m_diskSpaceSize = diskSpaceSize;
			m_depositoryDirectory = depositoryDirectory;			
		}		

		/// <summary>
		/// Получить полный путь к каталогу с кеш-файлами.
		/// </summary>
		/// <returns>Путь к каталогу с кеш-файлами.</returns>
		public string GetDepositoryDirectory()
		{
			if (!string.IsNullOrEmpty(m_depositoryDirectory))
				return m_depositoryDirectory;

			// Without a configured folder, the host's local settings path holds the cache.
			return HostConfiguration.Instance.LocalSettingsPath;
		}

		/// <summary>
		/// Получить путь к кеш-файлу представления мнемосхемы.
		/// </summary>
		/// <param name="projectItemId">Идентификатор элемента проекта.</param>
        /// <param name="treeId">Идентификатор дерева.</param>
		/// <param name="nodeId">Идентификатор элемента дерева.</param>
		/// <param name="name">Имя мнемосхемы.</param>
		/// <param name="timeStamp">Таймстамп.</param>
		/// <returns>Путь к кеш-файлу.</returns>
        public string GetMnemoschemePresentationFileName(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime timeStamp)
		{
            // The three ids use the 32-digit "N" format with no separators. The date and the time
            // of day go into the name, so the same scheme cached at 10:15:30 on two different days
            // maps to two different files.
            string fileName = projectItemId.ToString("N") + treeId.ToString("N") + nodeId.ToString("N") + name + timeStamp.ToString("_yyyy_MM_dd_HH_mm_ss") + CacheFileExt;
			string fullFileName = Path.Combine(GetDepositoryDirectory(), fileName);
			return fullFileName;
		}

		/// <summary>
		/// Проверяет, есть ли в кеш-файле информация об указанной мнемосхеме.
		/// </summary>
		/// <param name="projectItemId">Идентификатор элемента проекта.</param>
        /// <param name="treeId">Идентификатор дерева.</param>
		/// <param name="nodeId">Идентификатор элемента дерева.</param>
		/// <param name="name">Имя мнемосхемы.</param>
        /// <param name="timeStamp">Таймстамп.</param>
		/// <returns>Есть ли информация.</returns>
        public bool IsExistMnemoschemeInfo(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime timeStamp)
		{
			string filename = GetMnemoschemePresentationFileName(projectItemId, treeId, nodeId, name, timeStamp);
			return File.Exists(filename);
		}

		/// <summary>
		/// Загрузить информацию о мнемосхеме.
		/// </summary>
		/// <param name="projectItemId">Идентификатор элемента проекта.</param>
        /// <param name="treeId">Идентификатор дерева.</param>
		/// <param name="nodeId">Идентификатор элемента дерева.</param>
		/// <param name="name">Имя мнемосхемы.</param>
        /// <param name="timeStamp">Таймстамп.</param>
		/// <returns></returns>
        public MnemoschemeInfo LoadMnemoschemeInfo(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime timeStamp)
		{
			string filename = GetMnemoschemePresentationFileName(projectItemId, treeId, nodeId, name, timeStamp);
			
			using (FileStream fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read))
			{
				// The first byte records whether the payload is compressed (1 compressed, anything
				// else plain), so a file can be read even if the compression setting changed since
				// it was written.
				bool compress = (fileStream.ReadByte() == 1);
				// Assumes the file is under 2 GB for the int cast.
				byte[] data = ReadStream(fileStream, (int)fileStream.Length - 1);
				return ConvertStreamToMnemoschemeInfo(new MemoryStream(data), compress);
			}
		}

        /// <summary>
		/// Закешировать мнемосхему.
		/// </summary>
		/// <param name="projectItemId">Идентификатор элемента проекта.</param>
        /// <param name="treeId">Идентификатор дерева.</param>
		/// <param name="nodeId">Идентификатор элемента дерева.</param>
		/// <param name="name">Имя мнемосхемы.</param>
		/// <param name="timeStamp">Таймстамп.</param>
		/// <param name="mnemoschemeInfo">Информация о мнемосхеме.</param>
        public void SaveMnemoschemeInfo(Guid projectItemId, Guid treeId, Guid nodeId, string name, DateTime timeStamp, MnemoschemeInfo mnemoschemeInfo)
		{
            try
            {
                bool compress = m_dataCompress;
                Stream stream = ConvertMnemoschemeInfoToStream(mnemoschemeInfo, compress);
                long diskSpace = GetDiskSpaceSize(GetDepositoryDirectory());
                // Megabytes to bytes: the default of 100 gives 104,857,600 bytes.
                long maxDiskSpace = m_diskSpaceSize * 1048576;
                // When the new entry would exceed the limit, nothing is written and nothing is
                // evicted; the save is silently skipped.
                if (diskSpace + stream.Length <= maxDiskSpace)
                {
                    string filename = GetMnemoschemePresentationFileName(projectItemId, treeId, nodeId, name, timeStamp);
                    // FileMode.Create overwrites an existing entry with the same name.
                    using (FileStream file = new FileStream(filename, FileMode.Create, FileAccess.Write))
                    {
                        file.WriteByte(compress ? (byte)1 : (byte)0);
                        StreamUtilities.CopyStream(stream, file);
                    }
                }
            }
            catch (Exception ex)
            {
		        // All save failures are logged only, since caching is optional and the caller
		        // continues without a cache entry.
		        TraceException(ex);
            }
            
		}
		#endregion Interface
	}
}
