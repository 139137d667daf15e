using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

using Ralvatix.Tools;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

using Ralvatix.DataBase;
using Ralvatix.ObjectModel.DataBase;
using Ralvatix.ObjectModel.TagManaging;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	/// <summary>
	/// Класс, реализующий механизмы сохранения/загрузки 
	/// элемента проекта в/из составного файла (compound file).
	/// </summary>
	public class ProjectItemPersistenceOnCompoundStorage : ProjectItemPersistence
	{
		#region Constants
		/// <summary>
		/// Имя хранилища, в котором будет сохранен владелец (элемент проекта) данного средства сохранения/загрузки.
		/// </summary>
		public const string ProjectItemStorageName = "ProjectItem"; 
		/// <summary>
		/// Имя хранилища, в котором будут сохранены объекты пользователя.
		/// </summary>
		public const string CustomObjectsStorage = "СustomObjects"; 
		/// <summary>
		/// Имя хранилища, в котором будут сохранены объекты сервисов.
		/// </summary>
		public const string ServicesStorage = "Services"; 
		/// <summary>
		/// Имя потока (stream) для корневого объекта.
		/// </summary>
		public const string RootStreamName = "Root";
		/// <summary>
		/// Имя потока (stream) для версии.
		/// </summary>
		public const string VersionStreamName = "Version";
		/// <summary>
		/// Имя потока (stream) для внутренней версии.
		/// </summary>
		public const string InternalVersionStreamName = "InternalVersion";
		/// <summary>
		/// Имя хранилища, в котором находится база данных элемента проекта.
		/// </summary>
		public const string DatabaseStorageName = "ProjectItemDataBase";
		#endregion Constants
		#region Fields
		private Storage m_fileStorage = null;
		private Storage m_projectItemStorage = null;
		private Storage m_customObjectsStorage = null;
		private Storage m_servicesStorage = null;
		#endregion Fields
		#region Methods
		#region NestedFilesInteraction
		//Собираем информацию из model.map для таблиц, хранящихся в составном файле 
		private static List<string> GetTagDescriptorTypeNames(IEnumerable<TagDescriptorType> tagDescriptorTypes)
		{
			List<string> tagDescriptorTypeNames = new List<string>();
			foreach (TagDescriptorType tdType in tagDescriptorTypes)
			{
				Guid storageId;
				if (DataBaseUtilities.GetTagDescriptorTypeId(tdType, out storageId))
					tagDescriptorTypeNames.Add(storageId.ToString());
			}
			return tagDescriptorTypeNames;
		}

		//Распределяем объекты по типам
		private static void Segregate(List<object> objects,
			List<TagDescriptorType> tagDescriptorTypes,
			List<TableDescription> tableDescriptions,
			List<IStorageId> storageIds)
		{
			foreach (object element in objects)
			{
				TagDescriptorType tagDescriptorType = element as TagDescriptorType;

				if (tagDescriptorType != null)
				{
					tagDescriptorTypes.Add(tagDescriptorType);
					continue;
				}
							
				TableDescription tableDescription = element as TableDescription;
				if (tableDescription != null)
				{
					tableDescriptions.Add(tableDescription);
					continue;
				}

				IStorageId iStorageId = element as IStorageId;
				if (iStorageId != null)
					storageIds.Add(iStorageId);
			}
		}

		//Собираем список корректных имен, которые в составном файле не должны быть удалены
		private List<string> GetStorageNames()
		{
			//В этом списке хранятся имена хранилища, содержащиеся в объекте
			List<string> storageNamesList = new List<string>();
			//В этот список включеим имена всех потоков, регистрируемых в обязательном хранилище
			storageNamesList.AddRange(StorageRegistrator.GetStreamNames());

			//Найдем все использующиеся в проекте таблицы
			//Для этого сначала обойдем дерево элемена проекта, используя ссылочный визитор,
			SimpleTreeWalkerVisitor visitor = new SimpleTreeWalkerVisitor(VisitorWalkDirection.Both);
			visitor.TargetTypes.Add(typeof(IStorageId));
			
			Owner.AcceptVisitor(visitor);
			List<TagDescriptorType> tagDescriptorTypes = new List<TagDescriptorType>();
			List<TableDescription> tableDescriptions = new List<TableDescription>();
			List<IStorageId> storageIds = new List<IStorageId>();

			Segregate(visitor.TreeElements, tagDescriptorTypes, tableDescriptions, storageIds);

			//Для определения набора таблиц, хранящихся в документе,
			//необходимо построить пересечение перечня таблиц в обозревателе (tagDescriptorTypes)
			//и присутствующих в документе (tableDescriptions)

			//Сформируем набор всех имен модели, содержащихся в документе
			List<string> tagDescriptorTypeNames = GetTagDescriptorTypeNames(tagDescriptorTypes);
			//Для таблиц каждого модуля
			foreach (TableDescription tableDescription in Owner.DataStore.TableDescriptions)
			{
				tagDescriptorTypeNames.Add(tableDescription.Name);
			}

			//Получим список таблиц для записи
			//Tag Descriptors не записываем, поскольку они хранятся в потоке TagDescriptorTypeTables в хранилище ProjectItemDataBase
			/*Delegate*/ Predicate<TableDescription> predicate =
				delegate(TableDescription td)
				{
					return (tagDescriptorTypeNames.Contains(td.Name));
				};

			List<TableDescription> tablesForWrite = tableDescriptions.FindAll(predicate);

			//Добавим имена таблиц, хранящихся в документе
			/*Converter*/ Converter<TableDescription, string> converter =
				delegate(TableDescription tableDescription)
				{
					return StringUtilities.GuidToName(tableDescription.StorageId);
				};

			storageNamesList.AddRange(tablesForWrite.ConvertAll<string>(converter));
			//Добавляем имена объектов, содержащихся в документе
			/*Converter*/ Converter<IStorageId, string> idConverter =
				delegate(IStorageId id)
				{
					return StringUtilities.GuidToName(id.StorageId);
				};

			storageNamesList.AddRange(storageIds.ConvertAll<string>(idConverter));
				
			return storageNamesList;
		}
		
		private static bool TreeWalk(Storage storage, int level, List<string> names)
		{
			bool res = false;

			try
			{
				foreach (ElementInfo elementInfo in storage)
				{
					if (elementInfo.ElementType == ElementInfo.ElementTypeCode.Storage)
					{
						using (Storage subStorage = storage.OpenStorage(elementInfo.Name, Storage.OpenMode.OpenExisting, Storage.AccessMode.ReadWrite))
						{
							res |= TreeWalk(subStorage, level + 1, names);
						}
					}

					if (!names.Contains(elementInfo.Name)) // если имя не содержится в списке дейтсвующих, то удаляем его
					{
						storage.Delete(elementInfo.Name);
						res = true;
					}
				}

				if (res) // фиксируем изменения тольок в случае, если были удално что-либо
					storage.Commit();
			}
			catch (Exception e)
			{
				storage.Revert();
				ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, e.Message);
			}

			return res;
		}

		#region IProjectPersistence Members
		public override bool CompactStorage()
		{
			string originalName = string.Empty;
			string tmpName = string.Empty;
			bool res = false;

			try
			{
				List<string> names = GetStorageNames();
				string ownerFileName = PathMacroses.ProcessPathMacroses(Owner.FileName);
				if (Project.Instance != null)
					ownerFileName = PathUtilities.GetFullFileName(ownerFileName, Path.GetDirectoryName(Project.Instance.FileName));

				if (File.Exists(ownerFileName))
				{

					originalName = OpenFileStorage(PersistenceProcessType.Saving, PathMacroses.ProcessPathMacroses(Owner.FileName), string.Empty);

					if (string.IsNullOrEmpty(originalName))
						return false;

					tmpName = originalName + ".tmp";

					res |= TreeWalk(m_fileStorage, 0, names);
					if (res)
					{
						using (Storage tmpStorage = Storage.OpenCompoundFile(tmpName, Storage.OpenMode.CreateNew, Storage.AccessMode.ReadWrite))
						{
							m_fileStorage.CopyTo(tmpStorage);
						}
					}
				}
			}
			finally
			{
				CloseFileStorage();
			}
			
			if (File.Exists(tmpName))
				File.Replace(tmpName, originalName, null);

			return res;
		}


		protected override void BeginProcess(PersistenceProcessType type, string fileName, string projectFileName)
		{
			try
			{
				OpenFileStorage(type, fileName, projectFileName);

				if (m_projectItemStorage == null)
				{
					m_projectItemStorage = m_fileStorage.OpenStorage(
						ProjectItemStorageName, GetOpenMode(type), GetAccessMode(type));

					// !!! Идентификатор проекта считывается и проверяется в другом меcте !!!

					if (type == PersistenceProcessType.Saving)
					{
						m_projectItemStorage.Id = Owner.Id;
					}
				}

				if (m_customObjectsStorage == null)
				{
					m_customObjectsStorage = m_projectItemStorage.OpenStorage(
						CustomObjectsStorage, GetOpenMode(type), GetAccessMode(type));
				}

				if (m_servicesStorage == null)
				{
					if (m_projectItemStorage.IsExist(ServicesStorage) || type == PersistenceProcessType.Saving)
					{
						m_servicesStorage = m_projectItemStorage.OpenStorage(
							ServicesStorage, GetOpenMode(type), GetAccessMode(type));
					}
				}
			}
			catch (Exception exc)
			{
				ObjectModelLog.Trace.TraceData(System.Diagnostics.TraceEventType.Error, 0, exc.Message);
				throw;
			}
		}

		protected override void EndProcess(PersistenceProcessType type)
		{
			//// !!! Следующие строки должны быть здесь, т.к. исключения должны генерироваться под управлениме пользователя

			if (m_servicesStorage != null)
				m_servicesStorage.Dispose();
			m_servicesStorage = null;

			if (m_customObjectsStorage != null)
				m_customObjectsStorage.Dispose();
			m_customObjectsStorage = null;

			if (m_projectItemStorage != null)
				m_projectItemStorage.Dispose();
			m_projectItemStorage = null;

			CloseFileStorage();
		}

		protected override void BeginProcessForCustomObject(PersistenceProcessType type)
		{
			BeginProcess(type);
		}

		protected override void EndProcessForCustomObject(PersistenceProcessType type)
		{
			EndProcess(type);
		}

		protected override IFormatter CreateFormatterForRoot(ISurrogateSelector selector, StreamingContext context)
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter(selector, context);
			return binaryFormatter;
		}

		protected override IFormatter CreateFormatterForVersion(ISurrogateSelector selector, StreamingContext context)
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter(selector, context);
			return binaryFormatter;
		}

		protected override IFormatter CreateFormatterForCustomObjects(ISurrogateSelector selector, StreamingContext context)
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter(selector, context);
			return binaryFormatter;
		}

		protected override IFormatter CreateFormatterForServices(ISurrogateSelector selector, StreamingContext context)
		{
			BinaryFormatter binaryFormatter = new BinaryFormatter(selector, context);
			return binaryFormatter;
		}

		protected override Ralvatix.Tools.CustomSerialize.ICustomFormatter CreateCustomFormatter()
		{
			CustomSerializer customSerializer = new CustomSerializer(new ProjectSerializationContext());
			return customSerializer;
		}

		protected override Stream OpenRootStream(PersistenceProcessType type)
		{
			if (m_projectItemStorage != null)
				return m_projectItemStorage.OpenStream(RootStreamName, GetOpenMode(type), GetAccessMode(type));
			return null;
		}

		protected override Stream TryOpenVersionStream(PersistenceProcessType type)
		{
			if (m_projectItemStorage != null)
			{
				if (type == PersistenceProcessType.Loading && !m_projectItemStorage.IsExist(VersionStreamName))
					return null;
				return m_projectItemStorage.OpenStream(VersionStreamName, GetOpenMode(type), GetAccessMode(type));
			}
			return null;
		}

		protected override Stream TryOpenInternalVersionStream(PersistenceProcessType type)
		{
			if (m_projectItemStorage != null)
			{
				if (type == PersistenceProcessType.Loading && !m_projectItemStorage.IsExist(InternalVersionStreamName))
					return null;
				return m_projectItemStorage.OpenStream(InternalVersionStreamName, GetOpenMode(type), GetAccessMode(type));
			}
			return null;
		}

		protected override Storage TryOpenDatabaseStorage(PersistenceProcessType type)
		{
			if (m_projectItemStorage != null)
			{
				if (type == PersistenceProcessType.Loading && !m_projectItemStorage.IsExist(DatabaseStorageName))
					return null;
				return m_projectItemStorage.OpenStorage(DatabaseStorageName, GetOpenMode(type), GetAccessMode(type));
			}
			return null;
		}
				
		protected override Stream OpenCustomObjectStream(string name, PersistenceProcessType type)
		{
			if (m_customObjectsStorage != null)
			{
				return m_customObjectsStorage.OpenStream(name, GetOpenMode(type), GetAccessMode(type));
			}
			return null;
		}

		protected override Stream TryOpenServiceStream(string name, PersistenceProcessType type)
		{
			if (m_servicesStorage == null)
				return null;
			if (type == PersistenceProcessType.Loading && !m_servicesStorage.IsExist(name))
				return null;
			return m_servicesStorage.OpenStream(name, GetOpenMode(type), GetAccessMode(type));
		}

		protected override void DeleteCustomObjectStream(string name)
		{
			if (m_customObjectsStorage != null)
			{
				m_customObjectsStorage.Delete(name);
			}
		}
		#endregion IProjectPersistence Members
		#endregion NestedFilesInteraction

		#region FileMethods
		/// <summary>
		/// Считать идентификатор элемента проекта из потока из файла
		/// </summary>
		/// <param name="fileName">имя файла</param>
		/// <returns>идентификатор элемента проекта</returns>
		public static Guid ReadId(string fileName)
		{
			using (Storage file = Storage.OpenCompoundFile(PathMacroses.ProcessPathMacroses(fileName),
				GetOpenMode(PersistenceProcessType.Loading), GetAccessMode(PersistenceProcessType.Loading)))
			{
				using (Storage projectItemStorage = file.OpenStorage(ProjectItemStorageName,
					GetOpenMode(PersistenceProcessType.Loading), GetAccessMode(PersistenceProcessType.Loading)))
				{
					return projectItemStorage.Id;
				}
			}
		}

		//Считывает версию документа из потока с именем VersionStreamName в фаиле
		/// <summary>
		/// Считать версию формата составного файла из потока
		/// </summary>
		/// <param name="fileName">имя файла</param>
		/// <returns>версия</returns>
		public static string ReadVersion(string fileName)
		{
			string version = string.Empty;
			using (Storage file = Storage.OpenCompoundFile(PathMacroses.ProcessPathMacroses(fileName),
				GetOpenMode(PersistenceProcessType.Loading), GetAccessMode(PersistenceProcessType.Loading)))
			{
				using (Storage projectItemStorage = file.OpenStorage(ProjectItemStorageName,
					GetOpenMode(PersistenceProcessType.Loading), GetAccessMode(PersistenceProcessType.Loading)))
				{
					if (!projectItemStorage.IsExist(VersionStreamName))
						return null;

					using (Stream stream = projectItemStorage.OpenStream(VersionStreamName,
						GetOpenMode(PersistenceProcessType.Loading), GetAccessMode(PersistenceProcessType.Loading)))
					{

					if (stream != null)
					{
						StreamingContext context = new StreamingContext(StreamingContextStates.All, new ProjectSerializationContext());
						BinaryFormatter versionFormatter = new BinaryFormatter(null, context);
						IFormatter ifrmtr = versionFormatter;
						ifrmtr.Binder = Binder.Instance;
						
						version = (string)ifrmtr.Deserialize(stream);
					}
					}
				}
			}
			return version;
		}
		#endregion FileMethods

		#region Miscellaneous
		private string OpenFileStorage(PersistenceProcessType type, string fileName, string projectFileName)
		{
			if (m_fileStorage == null)
			{
				Project project = Project.Instance;

				string projectItemFileName = projectFileName;
				if (project != null && projectItemFileName.Length == 0)
					projectItemFileName = project.FileName;

				string ownerFileName = PathMacroses.ProcessPathMacroses(Owner == null ? fileName : Owner.FileName);
				ownerFileName = PathUtilities.GetFullFileName(ownerFileName, Path.GetDirectoryName(projectItemFileName));
				// A new item's file is written in its folder, made as the project's folder is.
				if (type == PersistenceProcessType.Saving)
					Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ownerFileName)));

				m_fileStorage = Storage.OpenCompoundFile(ownerFileName, 
					GetOpenMode(type), GetAccessMode(type));

				return ownerFileName;

			}
			return string.Empty;
		}

		private void CloseFileStorage()
		{
			if (m_fileStorage != null)
				m_fileStorage.Dispose();
			m_fileStorage = null;
		}
		#endregion Miscellaneous

		#region PersistenceHelpers
		/// <summary>
		/// Получение модификатора открытия составного файла
		/// </summary>
		/// <param name="type">тип взаимодействия с элементом проекта (сохранение или загрузка)</param>
		/// <returns>режим открытия</returns>
		private static Storage.OpenMode GetOpenMode(PersistenceProcessType type)
		{
			Storage.OpenMode mode = Storage.OpenMode.OpenExisting;
			
			if (type == PersistenceProcessType.Saving)
				mode = Storage.OpenMode.OpenAndCreateIfNotExist;

			return mode;
		}

		/// <summary>
		/// Получить модификатор доступа к составному файлу
		/// </summary>
		/// <param name="type">тип взаимодействия с элементом проекта (сохранение или загрузка)</param>
		/// <returns>режим доступа</returns>
		private static Storage.AccessMode GetAccessMode(PersistenceProcessType type)
		{
			Storage.AccessMode mode = Storage.AccessMode.Read;
			if (type == PersistenceProcessType.Saving)
				mode = Storage.AccessMode.ReadWrite;

			return mode;
		}
		#endregion PersistenceHelpers
		#endregion Methods
	}
}
