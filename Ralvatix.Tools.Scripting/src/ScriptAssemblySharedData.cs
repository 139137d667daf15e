using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting
{
	/// <summary>
	/// Передаваемые в скрипт данные: сумма ScriptAssemblyData, DomainData и AssemblyName.
	/// Описывает данные для загрузки скриптовой сборки (тип данных скриптового модуля, поддерживающего
	/// запуск и отладку скриптов).
	/// </summary>
	[Serializable]
	public sealed class ScriptAssemblySharedData : ISerializable, ICustomSerializable
	{
		// Загружаемые сборки.
		private static readonly Dictionary<Guid, Assembly> LoadedAssemblies = new Dictionary<Guid, Assembly>();

		// Id скриптовой сборки.
		private readonly Guid m_id;
		// Название скриптовой сборки.
		private readonly string m_name;
		// Откомпилирована ли сборка.
		private bool m_isCompiled;
		// Данные о проекте для компиляции.
		private byte[] m_assemblyData;
		// Отладочные данные по проекту.
		private byte[] m_debugData;

		// Загруженная скриптовая сборка.
		private Assembly m_assembly;

		// Создающие скриптовые модули делегаты.
		[NonSerialized]
		private volatile Dictionary<string, CreateAction<object>> m_moduleFactories;

		/// <summary>
		/// Создает новый экземпляр объекта <see cref="ScriptAssemblySharedData"/>.
		/// </summary>
		public ScriptAssemblySharedData()
		{
			// A new id per instance; the name derives from it, e.g. "Engine" plus 32 hex digits,
			// and names the generated namespace.
			m_id = Guid.NewGuid();
			m_name = "Engine" + m_id.ToString("N");
		}

        /// <summary>
        /// Создает новый экземпляр объекта <see cref="ScriptAssemblySharedData"/>.
        /// Этот конструктор оставлен для возможности десериализации Engine, 
        /// сохраненного бинарным сериализатором.
        /// </summary>
        private ScriptAssemblySharedData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");

			// Fields match the keys written in GetObjectData; DebugData is optional for data saved
			// without it.
			m_id = (Guid)info.GetValue("Id", typeof(Guid));
			m_name = info.GetString("Name");
			m_isCompiled = info.GetBoolean("IsCompiled");
			m_assemblyData = (byte[]) info.GetValue("AssemblyData", typeof(byte[]));
			if (SerializationUtilities.IsValueExists("DebugData", info))
			{
				m_debugData = (byte[]) info.GetValue("DebugData", typeof(byte[]));
			}
		}

		/// <summary>
		/// Создает новый экземпляр объекта <see cref="ScriptAssemblySharedData"/>.
		/// Конструктор, используемый для десериализации.
		/// </summary>
		private ScriptAssemblySharedData(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");

			int version = deserializer.ReadInt32();
			// Only versions 1 and 2 are accepted; version 1 has no debug-data block.
			if (version <= 0 || version > 2)
			{
				throw new NotImplementedException(StringUtilities.Format(Strings.InvalidVersion, version));
			}

			m_id = CustomSerializerHelper.ReadGuid(deserializer);
			m_name = deserializer.ReadString();
			m_isCompiled = deserializer.ReadBoolean();
			// The presence flag is read only when compiled, mirroring Serialize, which writes the
			// flags only in that case.
			if (m_isCompiled && deserializer.ReadBoolean())
			{
				m_assemblyData = deserializer.ReadBytes();
			}
			if (version == 2 && m_isCompiled && deserializer.ReadBoolean())
			{
				m_debugData = deserializer.ReadBytes();
			}
		}

		/// <summary>
		/// ID <see cref="ScriptAssemblySharedData"/>.
		/// </summary>
		public Guid Id
		{
			get
			{
				return m_id;
			}
		}

		/// <summary>
		/// Название данных.
		/// </summary>
		public string Name
		{
			get
			{
				return m_name;
			}
		}

		public bool Compiled
		{
			get { return m_isCompiled; }
		}

		public Assembly Assembly
		{
			get { return m_assembly; }
		}

		public Dictionary<string, CreateAction<object>> ModuleFactories
		{
			get
			{
				if (m_moduleFactories == null)
				{
					// Locks on this instance; the volatile field and the double check make the
					// table be looked up once and published safely.
					lock (this)
					{
						// Until an assembly is loaded this stays null and is retried on the next
						// access.
						if (m_moduleFactories == null && Assembly != null)
						{
							// The generated assembly must contain a type "<Name>.ScriptAssembly"
							// with a public static field ModuleFactories.
							Type scriptAssemblyType = Assembly.GetType(Name + ".ScriptAssembly");
							if (scriptAssemblyType != null)
							{
								m_moduleFactories = (Dictionary<string, CreateAction<object>>)
                                    scriptAssemblyType.InvokeMember(
                                    "ModuleFactories", BindingFlags.GetField | BindingFlags.Static | BindingFlags.Public, null, null, null);
							}
						}
					}
				}
				return m_moduleFactories;
			}
		}

		/// <summary>
		/// Выполняет процесс загрузки данных.
		/// </summary>
		/// <param name="deserializer">Объект, выполняющий десериализацию.</param>
		/// <returns>Объект данных.</returns>
		public static object Load(ICustomDeserializer deserializer)
		{
			return new ScriptAssemblySharedData(deserializer);
		}

		/// <summary>
		/// Возвращает данные по проекту для компиляции.
		/// </summary>
		public byte[] GetAssemblyData()
		{
			return m_assemblyData;
		}

		public bool LoadAssembly(AppDomain domain)
		{
            Constraints.CheckNotNull(domain, "domain");

			if (m_assemblyData != null)
			{
				lock (LoadedAssemblies)
				{
					// Assemblies are cached process-wide by Id, so loading the same data again
					// reuses the loaded assembly instead of loading new bytes.
					if (LoadedAssemblies.TryGetValue(Id, out m_assembly))
					{
						return true;
					}
				}

				// Only used when m_debugData is non-null, so the empty array is never passed to
				// Load.
				byte[] debugData = m_debugData ?? new byte[0];

				m_assembly = m_debugData != null
                    ? domain.Load(m_assemblyData, debugData) 
                    : domain.Load(m_assemblyData);

				// Two threads may both miss the cache and load; the last one stored wins in the
				// dictionary.
				lock (LoadedAssemblies)
				{
					LoadedAssemblies[Id] = m_assembly;
				}
				return true;
			}
			return false;
		}

		public void LoadAssemblyData(string tempFileName)
		{
            Constraints.CheckNotNull(tempFileName, "tempFileName");

			byte[] data = LoadData(tempFileName);
			// A missing file leaves the current data unchanged. New data clears the cached
			// assembly and its entry in the static cache keyed by Id.
			if (data != null)
			{
				m_assemblyData = data;
				m_assembly = null;
				lock (LoadedAssemblies)
				{
					LoadedAssemblies.Remove(Id);
				}
				m_isCompiled = true;
			}
		}

		public void LoadDebugData(string tempFileName)
		{
            Constraints.CheckNotNull(tempFileName, "tempFileName");
			// Unlike LoadAssemblyData, a missing file clears any existing debug data.
			m_debugData = LoadData(tempFileName);
		}

		private static byte[] LoadData(string fileName)
		{
			if (File.Exists(fileName))
			{
                // FileShare.ReadWrite allows reading a file another process still has open.
                using (var fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
                    using (var binaryReader = new BinaryReader(fileStream))
                    {
                        // The cast limits files to 2 GB.
                        return binaryReader.ReadBytes((int) fileStream.Length);
                    }
				}
			}
			return null;
		}

		#region ISerializable Members
      
      [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
          Constraints.CheckNotNull (info, "info");

          info.AddValue ("Id", m_id);
          info.AddValue ("Name", m_name);
          info.AddValue ("IsCompiled", m_isCompiled);
          info.AddValue ("AssemblyData", m_assemblyData);
          info.AddValue ("DebugData", m_debugData);
		}

		#endregion

		#region ICustomSerializable Members

		public void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");

			// Format version written; must stay within the range the reading constructor accepts.
			serializer.Write(2);

			CustomSerializerHelper.WriteGuid(serializer, m_id);
			serializer.Write(m_name);
			serializer.Write(m_isCompiled);
			if (m_isCompiled)
			{
				serializer.Write(m_assemblyData != null);
				if (m_assemblyData != null)
				{
					serializer.Write(m_assemblyData);
				}

				serializer.Write(m_debugData != null);
				if (m_debugData != null)
				{
					serializer.Write(m_debugData);
				}
			}
		}

		public void Deserialize(ICustomDeserializer deserializer)
		{
			// Reading goes through the constructor called from Load, never through this method.
			throw new NotSupportedException();
		}
		#endregion
	}
}
