using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;

using Ralvatix.Tools;
using Ralvatix.Tools.CompoundFile;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

using Ralvatix.DataBase;
using Ralvatix.ObjectModel.DataBase;

namespace Ralvatix.ObjectModel.ProjectManaging
{
	/// <summary>
	/// Средство сохранения/загрузки элемента проекта. Порядок работы (корневой объект, версии,
	/// база данных, сервисы, объекты пользователя) задан здесь; где и как лежат потоки,
	/// определяют наследники.
	/// </summary>
	public abstract class ProjectItemPersistence
	{
		#region Constants
		/// <summary>
		/// Первый байт потока объекта пользователя: каким средством он сериализован.
		/// </summary>
		private const byte FormatterObject = 0;
		private const byte CustomSerializedObject = 1;
		#endregion Constants

		#region Fields
		private LocalProjectItem m_owner;
		/// <summary>
		/// Depth of the item load or save in progress: objects saved or loaded from inside it
		/// (while the root is serialized) use the storage it has open.
		/// </summary>
		private int m_processDepth;
		#endregion Fields

		#region Properties
		/// <summary>
		/// Элемент проекта, который сохраняется или загружается.
		/// </summary>
		protected internal LocalProjectItem Owner
		{
			get { return m_owner; }
			internal set { m_owner = value; }
		}
		#endregion Properties

		#region Public methods
		/// <summary>
		/// Загружает элемент проекта из файла.
		/// </summary>
		/// <param name="fileName">Имя файла элемента (может содержать макросы и быть относительным).</param>
		/// <param name="projectFileName">Имя файла проекта, относительно которого задан путь.</param>
		/// <param name="md5">Хеш MD5 содержимого файла элемента.</param>
		/// <returns>Загруженный элемент проекта.</returns>
		public IProjectItem Load(string fileName, string projectFileName, out byte[] md5)
		{
			Constraints.CheckNotNullOrEmpty(fileName, "fileName");

			string fullFileName = GetFullFileName(fileName, projectFileName);
			try
			{
				md5 = ComputeMD5(fullFileName);

				LocalProjectItem item;
				BeginProcess(PersistenceProcessType.Loading, fileName, projectFileName ?? string.Empty);
				m_processDepth++;
				try
				{
					string version = (string)ReadOptional(TryOpenVersionStream(PersistenceProcessType.Loading), CreateFormatterForVersion);
					string internalVersion = (string)ReadOptional(TryOpenInternalVersionStream(PersistenceProcessType.Loading), CreateFormatterForVersion);

					using (Stream rootStream = OpenRootStream(PersistenceProcessType.Loading))
					{
						item = (LocalProjectItem)CreateFormatter(CreateFormatterForRoot).Deserialize(rootStream);
					}

					item.m_fileName = fileName;
					item.m_fullFileName = fullFileName;
					item.m_projectItemVersion = version ?? string.Empty;
					item.m_projectItemInternalVersion = internalVersion ?? string.Empty;
					item.Persistence = this;
					m_owner = item;

					item.LoadCustomServices(delegate(Guid id)
						{
							return ReadOptional(TryOpenServiceStream(StringUtilities.GuidToName(id), PersistenceProcessType.Loading),
								CreateFormatterForServices);
						});
				}
				finally
				{
					m_processDepth--;
					EndProcess(PersistenceProcessType.Loading);
				}

				// The item's database lies at the root of the item file, beside the item storage.
				item.DataStore = new RuntimeDataBasePersistence(fullFileName).LoadDataStore();
				return item;
			}
			catch (Exception exception)
			{
				throw new ObjectModelException(StringUtilities.Format(Resources.Strings.FileErrorWhenLoading, fullFileName), exception);
			}
		}

		/// <summary>
		/// Сохраняет элемент проекта в его файл.
		/// </summary>
		public void Save()
		{
			LocalProjectItem owner = m_owner;
			Constraints.CheckNotNull(owner, "Owner");

			// A loaded or copied item keeps the file it has; a new one gets its place beside the project.
			owner.m_fullFileName = owner.m_fullFileName ?? Path.GetFullPath(owner.GetFullFileName());
			BeginProcess(PersistenceProcessType.Saving, owner.FileName, string.Empty);
			m_processDepth++;
			try
			{
				Write(TryOpenVersionStream(PersistenceProcessType.Saving), CreateFormatterForVersion, owner.ProjectItemVersion ?? string.Empty);
				Write(TryOpenInternalVersionStream(PersistenceProcessType.Saving), CreateFormatterForVersion, owner.m_projectItemInternalVersion ?? string.Empty);
				Write(OpenRootStream(PersistenceProcessType.Saving), CreateFormatterForRoot, owner);

				foreach (KeyValuePair<Guid, ProjectItemBoundObject> service in owner.CustomServices)
				{
					Write(TryOpenServiceStream(StringUtilities.GuidToName(service.Key), PersistenceProcessType.Saving),
						CreateFormatterForServices, service.Value);
				}
			}
			finally
			{
				m_processDepth--;
				EndProcess(PersistenceProcessType.Saving);
			}

			// Written through the runtime store, which keeps the disk from filling up.
			new RuntimeDataBasePersistence(owner.m_fullFileName).SaveAll(owner.DataStore);
		}

		/// <summary>
		/// Загружает объект пользователя с указанным идентификатором.
		/// </summary>
		public object LoadCustomObject(Guid id)
		{
			byte[] data = GetRawCustomObjectData(id);
			if (data == null)
				return null;
			using (MemoryStream stream = new MemoryStream(data))
			{
				return DeserializeCustomObject(stream);
			}
		}

		/// <summary>
		/// Возвращает сохранённые байты объекта пользователя, не десериализуя их.
		/// </summary>
		public byte[] GetRawCustomObjectData(Guid id)
		{
			BeginCustomObjectProcess(PersistenceProcessType.Loading);
			try
			{
				using (Stream stream = OpenCustomObjectStream(StringUtilities.GuidToName(id), PersistenceProcessType.Loading))
				{
					if (stream == null)
						return null;
					using (MemoryStream buffer = new MemoryStream())
					{
						stream.CopyTo(buffer);
						return buffer.ToArray();
					}
				}
			}
			finally
			{
				EndCustomObjectProcess(PersistenceProcessType.Loading);
			}
		}

		/// <summary>
		/// Восстанавливает объект пользователя из потока, записанного SaveCustomObject
		/// или SaveCustomObjectWithCustomSerialize.
		/// </summary>
		public object DeserializeCustomObject(Stream stream)
		{
			Constraints.CheckNotNull(stream, "stream");
			int format = stream.ReadByte();
			if (format == CustomSerializedObject)
				return CreateCustomFormatter().Deserialize<ICustomSerializable>(stream);
			if (format == FormatterObject)
				return CreateFormatter(CreateFormatterForCustomObjects).Deserialize(stream);
			throw new SerializationException(StringUtilities.Format(Resources.Strings.UnknownSerializeVersion, format));
		}

		public void SaveCustomObject(Guid id, object target)
		{
			SaveCustomObject(id, delegate(Stream stream)
				{
					stream.WriteByte(FormatterObject);
					CreateFormatter(CreateFormatterForCustomObjects).Serialize(stream, target);
				});
		}

		public void SaveCustomObjectWithCustomSerialize(Guid id, ICustomSerializable target)
		{
			SaveCustomObject(id, delegate(Stream stream)
				{
					stream.WriteByte(CustomSerializedObject);
					CreateCustomFormatter().Serialize(stream, target);
				});
		}

		public void RemoveCustomObjectStream(Guid id)
		{
			BeginCustomObjectProcess(PersistenceProcessType.Saving);
			try
			{
				DeleteCustomObjectStream(StringUtilities.GuidToName(id));
			}
			finally
			{
				EndCustomObjectProcess(PersistenceProcessType.Saving);
			}
		}

		/// <summary>
		/// Удаляет из хранилища всё, что элементу проекта больше не принадлежит.
		/// </summary>
		public abstract bool CompactStorage();
		#endregion Public methods

		#region Protected methods
		protected void BeginProcess(PersistenceProcessType type)
		{
			BeginProcess(type, m_owner == null ? string.Empty : m_owner.FileName, string.Empty);
		}

		protected abstract void BeginProcess(PersistenceProcessType type, string fileName, string projectFileName);
		protected abstract void EndProcess(PersistenceProcessType type);
		protected abstract void BeginProcessForCustomObject(PersistenceProcessType type);
		protected abstract void EndProcessForCustomObject(PersistenceProcessType type);

		protected abstract IFormatter CreateFormatterForRoot(ISurrogateSelector selector, StreamingContext context);
		protected abstract IFormatter CreateFormatterForVersion(ISurrogateSelector selector, StreamingContext context);
		protected abstract IFormatter CreateFormatterForCustomObjects(ISurrogateSelector selector, StreamingContext context);
		protected abstract IFormatter CreateFormatterForServices(ISurrogateSelector selector, StreamingContext context);
		protected abstract Ralvatix.Tools.CustomSerialize.ICustomFormatter CreateCustomFormatter();

		protected abstract Stream OpenRootStream(PersistenceProcessType type);
		protected abstract Stream TryOpenVersionStream(PersistenceProcessType type);
		protected abstract Stream TryOpenInternalVersionStream(PersistenceProcessType type);
		protected abstract Storage TryOpenDatabaseStorage(PersistenceProcessType type);
		protected abstract Stream OpenCustomObjectStream(string name, PersistenceProcessType type);
		protected abstract Stream TryOpenServiceStream(string name, PersistenceProcessType type);
		protected abstract void DeleteCustomObjectStream(string name);
		#endregion Protected methods

		#region Private methods
		private delegate IFormatter FormatterFactory(ISurrogateSelector selector, StreamingContext context);

		private void BeginCustomObjectProcess(PersistenceProcessType type)
		{
			if (m_processDepth == 0)
				BeginProcessForCustomObject(type);
		}

		private void EndCustomObjectProcess(PersistenceProcessType type)
		{
			if (m_processDepth == 0)
				EndProcessForCustomObject(type);
		}

		private static IFormatter CreateFormatter(FormatterFactory factory)
		{
			IFormatter formatter = factory(null, new StreamingContext(StreamingContextStates.All, new ProjectSerializationContext()));
			formatter.Binder = Binder.Instance;
			return formatter;
		}

		private static object ReadOptional(Stream stream, FormatterFactory factory)
		{
			if (stream == null)
				return null;
			using (stream)
			{
				return stream.Length == 0 ? null : CreateFormatter(factory).Deserialize(stream);
			}
		}

		private static void Write(Stream stream, FormatterFactory factory, object value)
		{
			if (stream == null)
				return;
			using (stream)
			{
				stream.SetLength(0);
				CreateFormatter(factory).Serialize(stream, value);
			}
		}

		private void SaveCustomObject(Guid id, Action<Stream> write)
		{
			// Written in full first, so that a failed serialization leaves the stored object as it was.
			MemoryStream buffer = new MemoryStream();
			write(buffer);
			BeginCustomObjectProcess(PersistenceProcessType.Saving);
			try
			{
				using (Stream stream = OpenCustomObjectStream(StringUtilities.GuidToName(id), PersistenceProcessType.Saving))
				{
					stream.SetLength(0);
					buffer.WriteTo(stream);
				}
			}
			finally
			{
				EndCustomObjectProcess(PersistenceProcessType.Saving);
			}
		}

		private static string GetFullFileName(string fileName, string projectFileName)
		{
			string projectFile = string.IsNullOrEmpty(projectFileName) && Project.Instance != null
				? Project.Instance.FileName : projectFileName;
			string name = PathMacroses.ProcessPathMacroses(fileName);
			return Path.GetFullPath(string.IsNullOrEmpty(projectFile)
				? name
				: PathUtilities.GetFullFileName(name, Path.GetDirectoryName(PathMacroses.ProcessPathMacroses(projectFile))));
		}

		private static byte[] ComputeMD5(string fileName)
		{
			using (MD5 md5 = MD5.Create())
			using (FileStream stream = File.OpenRead(fileName))
			{
				return md5.ComputeHash(stream);
			}
		}
		#endregion Private methods
	}
}
