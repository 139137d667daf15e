/*
 * Defines a script module for web services. It builds the compile references to framework
 * assemblies and generates the module's C# source from an embedded template. In memory, the
 * reference entries carry real folder paths; before serialization, those paths are swapped for
 * placeholder macros, and afterwards they are expanded back. The macro table maps each placeholder
 * to a folder. FillMacros builds it when the module is constructed and again in OnDeserialization,
 * so loaded paths follow the folders of the machine doing the loading. GenerateCode wraps imports
 * and each user code section between a pair of identical marker comments before substituting them
 * into the template.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;
using Microsoft.Build.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Scripting
{
	/// <summary>
	/// Реализация модуля для веб-сервисов.
	/// </summary>
	[Serializable]
	public class WebSvcScriptModule : ScriptModule
	{
		/// <summary>
		/// Written by Serialize after the base data, then read back and discarded by the
		/// deserializing constructor.
		/// </summary>
		private const int Version = 1;
		/// <summary>
		/// Not serialized; its contents are always rebuilt from the current environment by
		/// FillMacros.
		/// </summary>
		[NonSerialized]
		private IDictionary<String, String> m_Macros = new Dictionary<String, String>();
		private const String DR_NETFW_30 = "%_DATARATE_NETFRAMEWORK_30_PATH_%";
		private const String DR_NETFW_35 = "%_DATARATE_NETFRAMEWORK_35_PATH_%";

		/// <summary>
		/// Prefix for Name when the client is a ServiceDescriptor; for example, a descriptor named
		/// Orders gives "DataRate.WebService.Orders".
		/// </summary>
		public static String GetAssemblyNamespace()
		{
			return "DataRate.WebService.";
		}

		/// <summary>
		/// Конструктор.
		/// </summary>
		public WebSvcScriptModule()
			: base(new ArgumentEngine())
		{
			// Must come before GetSysReferences, which reads both macros through the indexer and
			// would throw KeyNotFoundException if they were absent.
			FillMacros();
			SystemReferences.AddRange(GetSysReferences().ToArray());
			foreach (String import in GetSysImports())
				AddImport(import);
		}

		/// <summary>
		/// Инициализация объекта.
		/// </summary>
		/// <param name="info">информация</param>
		/// <param name="context">контекст</param>
		protected WebSvcScriptModule(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
		}

		/// <summary>
		/// Заполнение данных для сериализации.
		/// </summary>
		/// <param name="info">информация</param>
		/// <param name="context">контекст</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			Constraints.CheckNotNull(info, "info");
			// Paths become placeholders before the formatter writes them; the OnSerialized
			// callback expands them again afterwards.
			ExpressionsToMacros(SystemReferences);
			base.GetObjectData(info, context);

		}

		private WebSvcScriptModule(ICustomDeserializer deserializer)
			: base(deserializer)
		{
			// Reads the Version value; it has to be read here because Serialize writes it after
			// the base data.
			deserializer.ReadInt32();
		}

		/// <summary>
		/// Десериализация объекта.
		/// </summary>
		/// <param name="deserializer">десериализатор</param>
		/// <returns>объект</returns>
		public static object Load(ICustomDeserializer deserializer)
		{
			var result = new WebSvcScriptModule(deserializer);
			// Refills the macros and expands placeholders; without this step, the references would
			// keep their placeholder text and fail to compile.
			result.OnDeserialization(null);

			return result;
		}

		/// <summary>
		/// Сериализация.
		/// </summary>
		/// <param name="serializer">сериализатор</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			Constraints.CheckNotNull(serializer, "serializer");
			// The swap to macros, the base write and the swap back keep the live object holding
			// real paths while the stored form holds placeholders.
			ExpressionsToMacros(SystemReferences);
			base.Serialize(serializer);
			MacrosToExpressions(SystemReferences);
			serializer.Write(Version);
		}

		/// <summary>
		/// Вызывается автоматически при десериализации объекта.
		/// Для него не должно быть локальных обработчиков событий.
		/// </summary>
		/// <param name="sender">источник события</param>
		public override void OnDeserialization(object sender)
		{
			base.OnDeserialization(sender);
			// Runs after the base has restored SystemReferences, so placeholders are expanded with
			// this machine's folders.
			FillMacros();
			MacrosToExpressions(SystemReferences);
		}		

		/// <summary>
		/// Используется ли компилятор 3.5.
		/// </summary>
		public override bool IsUse35Compiler
		{
			get { return true; }
		}

		/// <summary>
		/// Входной скрипт.
		/// </summary>
		private ScriptInResource ClassBodyCode
		{
			get
			{
				return new ScriptInResource(typeof(WebSvcScriptModule).Assembly, "Ralvatix.ObjectModel.WebServiceBase.Resources.Code.CSWebServiceScriptModuleClass.txt");
			}
		}

		/// <summary>
		/// Имя модуля.
		/// </summary>
		public override String Name
		{
			get
			{
				// Modules tied to a service descriptor get a name built from the fixed prefix and
				// the descriptor's name; other modules keep the base name.
				return !(Client is Services.ServiceDescriptor)
				       	? base.Name
				       	: GetAssemblyNamespace() + ((Services.ServiceDescriptor) Client).Name;
			}
		}

		private void FillMacros()
		{
			// Cleared because OnDeserialization calls this method again on an existing object.
			m_Macros.Clear();
			try
			{
				// Only MissingMethodException is caught; any other failure from the lookup reaches
				// the caller.
				FillFrameworkMacros();
			}
			catch (MissingMethodException)
			{
				// Mono's Microsoft.Build.Utilities has no reference-assemblies lookup: both macros
				// then stand for the folder of the running framework's assemblies.
				String frameworkPath = System.IO.Path.GetDirectoryName(typeof(Object).Assembly.Location) + System.IO.Path.DirectorySeparatorChar;
				m_Macros[DR_NETFW_30] = frameworkPath;
				m_Macros[DR_NETFW_35] = frameworkPath;
			}
		}

		private void FillFrameworkMacros()
		{
			m_Macros[DR_NETFW_30] = ToolLocationHelper.GetPathToDotNetFrameworkReferenceAssemblies(TargetDotNetFrameworkVersion.Version30);
			m_Macros[DR_NETFW_35] = ToolLocationHelper.GetPathToDotNetFrameworkReferenceAssemblies(TargetDotNetFrameworkVersion.Version35);
		}

		/// <summary>
		/// Возвращает список системных сборок.
		/// </summary>
		/// <returns>список системных сборок</returns>
		public IList<String> GetSysReferences()
		{
			// Entries are formed by plain concatenation; with path35 set to "/ref/v3.5/", the
			// result is "/ref/v3.5/System.Core". Entries without a prefix stay bare assembly
			// names.
			String path30 = m_Macros[DR_NETFW_30];
			String path35 = m_Macros[DR_NETFW_35];
			return new List<String>
			       	{
			       		"System.Configuration",
			       		path35 + "System.Core",
			       		path30 + "System.IdentityModel",
			       		path30 + "System.Runtime.Serialization",
			       		path30 + "System.ServiceModel",
			       		"System.Data",
			       		path35 + "System.Data.DataSetExtensions",
			       		"System.Xml",
			       		path35 + "System.Xml.Linq",
			       	};
		}

		/// <summary>
		/// Возвращает список импортированных сборок.
		/// </summary>
		/// <returns>список импортированных сборок</returns>
		public IList<String> GetSysImports()
		{
			return new List<String>
			       	{
			       		"System.Runtime.Serialization",
			       		"System.ServiceModel",
			       		"System.ServiceModel.Channels",
						"System.Data",
						"System.Xml",
						"System.Xml.Linq",
			       	};
		}

		internal void AfterSave()
		{
			MacrosToExpressions(SystemReferences);
		}

		// Nothing else called AfterSave: a module written by a formatter kept the placeholders and its
		// script no longer compiled ("Metadata file ... could not be found").
		[OnSerialized]
		private void OnSerialized(StreamingContext context)
		{
			AfterSave();
		}

		/// <summary>
		/// Each entry is changed at most once: the first macro found in it is replaced everywhere
		/// in that entry, and the loop then moves on. Changes are gathered first and then written
		/// back at the same index, so the count and order of entries never change. For example,
		/// DR_NETFW_35 + "System.Core" with DR_NETFW_35 mapped to "/ref/v3.5/" becomes
		/// "/ref/v3.5/System.Core".
		/// </summary>
		private void MacrosToExpressions(System.Collections.Specialized.StringCollection source)
		{
			var replaceIndexes = new List<int>();
			var replaceValues = new System.Collections.Specialized.StringCollection();
			for (int i = 0; i < source.Count; i++)
			{
				foreach (var macro in m_Macros.Keys)
				{
					if (source[i].IndexOf(macro, StringComparison.InvariantCulture) <= -1) 
						continue;
					
					replaceIndexes.Add(i);
					replaceValues.Add(source[i].Replace(macro, m_Macros[macro]));
					break;
				}
			}
			for (int i = 0; i < replaceIndexes.Count; i++)
			{
				source.RemoveAt(replaceIndexes[i]);
				source.Insert(replaceIndexes[i], replaceValues[i]);
			}
		}

		/// <summary>
		/// This is the reverse of MacrosToExpressions: it looks for a folder path inside each
		/// entry. When both macros map to the same folder, as in the Mono fallback, the entry gets
		/// whichever placeholder the dictionary yields first, and expanding it gives the same path
		/// either way.
		/// </summary>
		private void ExpressionsToMacros(System.Collections.Specialized.StringCollection source)
		{
			var replaceIndexes = new List<int>();
			var replaceValues = new System.Collections.Specialized.StringCollection();
			for (int i = 0; i < source.Count; i++)
				foreach (var macro in m_Macros.Keys)
					if (source[i].IndexOf(m_Macros[macro], StringComparison.InvariantCulture) > -1)
					{
						replaceIndexes.Add(i);
						replaceValues.Add(source[i].Replace(m_Macros[macro], macro));
						break;
					}
			for (int i = 0; i < replaceIndexes.Count; i++)
			{
				source.RemoveAt(replaceIndexes[i]);
				source.Insert(replaceIndexes[i], replaceValues[i]);
			}
		}

		#region Overrided

		/// <summary>
		/// Создание проверки скриптов.
		/// </summary>
		/// <returns>реализация интерфейса IScriptChecker</returns>
		public override IScriptChecker CreateScriptChecker()
		{
			return new WebSvcScriptChecker(this);
		}

		/// <summary>
		/// Генерация кода.
		/// </summary>
		/// <param name="referenсedAssemblies">ссылки</param>
		/// <returns>код</returns>
		public override String GenerateCode(ICollection<String> referenсedAssemblies)
		{
			// ClassBodyCode returns a new template object on each call, so the parameters added
			// here do not carry over between calls.
			ScriptInResource result = ClassBodyCode;
			result.AddParameter("{ModuleNamespace}", Name);
			// Without a script assembly, the default loader type name is used.
			result.AddParameter("{ScriptLoaderTypeName}",
			                    ScriptAssembly != null ? ScriptAssembly.GetScriptLoaderTypeShortName() : "_RalvatixScriptLoader");

			var usings = new StringBuilder();
			String[] usingList = GetImports();
			usings.AppendLine("/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/");
			if (usingList.Length > 0)
				foreach (String use in usingList)
				{
					usings.AppendFormat("\tusing {0};", use);
					usings.AppendLine();
				}
			usings.AppendLine();
			usings.AppendLine("/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/");
			result.AddParameter("{Usings}", usings.ToString());

			// The generated class is typed to IWebSvcService unless the client supplies its own
			// script client type.
			Type clientType = typeof (Ralvatix.ObjectModel.WebServicesInterfaces.IWebSvcService);
			var clientTypeProvider = Client as Ralvatix.Tools.Scripting.IScriptClientTypeProvider;
			if (clientTypeProvider != null)
				clientType = clientTypeProvider.ScriptClientType;
			result.AddParameter("{ClientType}", clientType.Namespace + "." + clientType.Name);

			// Adds the client's module file name to the references once; when no collection is
			// passed, this step is skipped.
			String assemblyName = Client.GetType().Module.Name;
			if ((referenсedAssemblies != null) &&
			    (!referenсedAssemblies.Contains(assemblyName)))
				referenсedAssemblies.Add(assemblyName);

			var localUserCode = new StringBuilder();
			localUserCode.AppendLine("/*{2D1BD2D2-1F38-4fca-ACF5-A6258A876063}*/");
			if (LocalCodeUser.Length > 0)
				localUserCode.Append(LocalCodeUser);
			localUserCode.AppendLine();
			localUserCode.AppendLine("/*{2D1BD2D2-1F38-4fca-ACF5-A6258A876063}*/");
			result.AddParameter("{LocalUserCode}", localUserCode.ToString());

			var startUserCode = new StringBuilder();
			startUserCode.AppendLine("/*{320260F9-4B18-4957-BAA1-412C448BEDE7}*/");
			if (ConstructorUser.Length > 0)
				startUserCode.Append(ConstructorUser);
			startUserCode.AppendLine();
			startUserCode.AppendLine("/*{320260F9-4B18-4957-BAA1-412C448BEDE7}*/");
			result.AddParameter("{StartUserCode}", startUserCode.ToString());

			var stopUserCode = new StringBuilder();
			stopUserCode.AppendLine("/*{5BEF8C42-CA35-4422-9352-4B0B823408F5}*/");
			if (DestructorUser.Length > 0)
				stopUserCode.Append(DestructorUser);
			stopUserCode.AppendLine();
			stopUserCode.AppendLine("/*{5BEF8C42-CA35-4422-9352-4B0B823408F5}*/");
			result.AddParameter("{StopUserCode}", stopUserCode.ToString());

			return result.ToString();
		}

		/// <summary>
		/// Есть ли в модуле пользовательский код.
		/// </summary>
		/// <returns>если пусто - false</returns>
		public override bool HaveScripts()
		{
			// Only LocalCodeUser counts; a module with nothing but constructor or destructor code
			// reports no scripts.
			if (!String.IsNullOrEmpty(LocalCodeUser))
				return true;
			return false;
		}

		/// <summary>
		/// У каждого модуля есть только один скрипт со своим именем и GUID.
		/// </summary>
		/// <returns>список скриптов</returns>
		public override List<ScriptName> GetScriptsName()
		{
			// The single entry gets a fresh Guid, so two calls return different ids for the same
			// module.
			var result = new List<ScriptName>();
			var scriptName = new ScriptName
			                 	{
			                 		FullName = NameUtilities.GetFullName(Client),
			                 		Id = Guid.NewGuid(),
			                 		Client = Client
			                 	};
			result.Add(scriptName);
			return result;
		}

		/// <summary>
		/// Какой у скрипта режим запуска.
		/// </summary>
		/// <returns>false - полный</returns>
		public override bool GetLibraryStatus()
		{
			// Always reports full mode, never library mode.
			return false;
		}

		#endregion OverridedMethods
	}
}
