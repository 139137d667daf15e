using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource
{
	/// <summary>
	/// Сборка с коллекцией скриптов для источника данных.
	/// </summary>
	[Serializable]
	sealed class DataSourceScriptAssembly : global::Ralvatix.Tools.Scripting.ScriptAssembly
	{
		/// <summary>
		/// Keyed by descriptor name, filled only by Run and emptied by Stop, so a lookup before Run
		/// or after Stop finds nothing.
		/// </summary>
		IDictionary<string, RunScript> m_startedScripts = new Dictionary<string, RunScript>();


		#region Конструкторы
		/// <summary>
		/// Конструктор.
		/// </summary>
		public DataSourceScriptAssembly()
		{
			// Script code compiled in this assembly can use System.Data and System.Xml types such
			// as DataTable without declaring the references itself.
			AddReference("System.Data.dll");
			AddReference("System.Xml.dll");
		}

		/// <summary>
		/// Конструктор для десериализации.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст сериализации.</param>
		DataSourceScriptAssembly(SerializationInfo info, StreamingContext context) :
			base(info, context)
		{
		}

		/// <summary>
		/// Конструктор с десериализатором.
		/// </summary>
		/// <param name="deserialiser">Десериализатор объектов.</param>
		public DataSourceScriptAssembly(global::Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserialiser) :
			base(deserialiser)
		{
		}
		#endregion

		#region Поля и свойства
		/// <summary>
		/// Короткое имя типа для создания экземпляра.
		/// </summary>
		protected override string ScriptLoaderTypeShortName
		{
			get { return "_RalvatixScriptLoader"; }
		}
		#endregion

		#region Методы
		/// <summary>
		/// Создать экземпляр скрипта для выполнения.
		/// </summary>
		/// <param name="name">Имя скрипта.</param>
		/// <returns>Экземпляр скрипта для выполнения.</returns>
		public IDataSourceScript GetDataSourceScript(string name)
		{
			global::Ralvatix.Tools.Utilities.Constraints.ParameterNotNullOrEmpty(name, "name");

			var scriptBuilder = default(RunScript);
			// An unknown name, or any name while the assembly is not running, yields null rather
			// than an exception.
			if(!m_startedScripts.TryGetValue(name, out scriptBuilder))
				return null;
			// Each call builds a fresh script instance from the shared factory. If the module had
			// no factory, ScriptFactory is null and this line throws.
			return scriptBuilder.ScriptFactory.Create();
		}
		#endregion

		#region Implementation of IScriptAssembly
		/// <summary>
		/// Запустить сборку на выполнение.
		/// </summary>
		/// <returns>true в случае успешного запуска сборки на выполнение</returns>
		public override bool Run()
		{
			// Calling Run twice without Stop is an error, not a no-op.
			if(IsRunning)
				throw new global::Ralvatix.Tools.Scripting.ScriptingException(ObjectModel.Resources.Strings.ScriptAssemblyIsRunning);

			// A failed compile leaves the assembly stopped, with the previous started scripts
			// still in place.
			if(!SharedData.LoadAssembly(AppDomain.CurrentDomain))
			{
				ObjectModelLog.Trace.TraceData(
					System.Diagnostics.TraceEventType.Warning,
					0,
					"Запускается скриптовая сборка, компиляция которой прошла неудачно",
					Name);
				return false;
			}

			// Clearing first avoids holding RunScript objects left over from an earlier run.
			m_startedScripts.Clear();
			foreach(var scriptModule in GetModules())
			{
				var scriptName = ((ScriptDataSourceDescriptor)scriptModule.Client).Name;
				// If two modules share a descriptor name, only the first one is started. The later
				// ones get no RunScript and are never stopped here.
				if(!m_startedScripts.ContainsKey(scriptName))
					m_startedScripts.Add(scriptName, new RunScript(this, scriptModule));
			}
			// Scripts are set up before the base run, so their argument engines get BeforeRun
			// first.
			return base.Run();
		}

		/// <summary>
		/// Остановить выполнение сборки.
		/// </summary>
		public override void Stop()
		{
			// Stop on a stopped assembly is a no-op.
			if(!IsRunning)
				return;

			// Each script's factory and arguments are shut down before the base stop, the reverse
			// of the order in Run.
			foreach(var runScript in m_startedScripts.Values)
			{
				runScript.Dispose();
			}
			m_startedScripts.Clear();
			base.Stop();
		}
		#endregion

		#region Загрузка из сериализованного вида
		/// <summary>
		/// Загрузить сборку из десериализатора.
		/// Запустить метод OnDeserialization на десериализованном экземпляре.
		/// </summary>
		/// <param name="deserializer">Десериализатор объектов.</param>
		/// <returns>Десериализованный экземпляр сборки.</returns>
		public static DataSourceScriptAssembly Load(global::Ralvatix.Tools.CustomSerialize.ICustomDeserializer deserializer)
		{
			var asmbly = new DataSourceScriptAssembly(deserializer);
			// Post-deserialization setup is triggered by hand, because this constructor is not the
			// one used by the serialization runtime.
			asmbly.OnDeserialization(null);
			return asmbly;
		}
		#endregion

		#region Методы IClonable
		/// <summary>
		/// Сделать полную копию сборки.
		/// </summary>
		/// <returns>Копия сборки.</returns>
		public override object Clone()
		{
			var clone = (DataSourceScriptAssembly)base.Clone();
			// A clone must not share started scripts with the original. Disposing one would
			// otherwise stop the other's scripts.
			clone.m_startedScripts = new Dictionary<string, RunScript>();

			return clone;
		}
		#endregion

		#region Класс RunScript
		/// <summary>
		/// Класс выполняет скрипт источника информации.
		/// </summary>
		sealed class RunScript : IDisposable
		{
			#region Поля и свойства
			/// <summary>
			/// Фабрика, создающая экземпляры скриптов источника данных.
			/// </summary>
			readonly IScriptFactory m_scriptFactory;
			/// <summary>
			/// Провайдер аргументов источника информации.
			/// </summary>
			readonly global::Ralvatix.Tools.Scripting.Arguments.IArgumentEngine m_arguments;

			/// <summary>
			/// Фабрика, создающая экземпляры скриптов источника данных.
			/// </summary>
			public IScriptFactory ScriptFactory
			{
				get { return m_scriptFactory; }
			}
			#endregion

			#region Конструкторы
			/// <summary>
			/// Конструктор.
			/// </summary>
			/// <param name="assembly">Сборка.</param>
			/// <param name="module">Модуль скрипта.</param>
			public RunScript(DataSourceScriptAssembly assembly, global::Ralvatix.Tools.Scripting.ScriptModule module)
			{
				// Any failure is logged and swallowed, so Run keeps going with the other modules.
				// m_scriptFactory may then stay null.
				try
				{
					m_arguments = module.ArgumentEngine;
					// BeforeRun happens before the factory lookup, so AfterStop in Dispose is
					// matched even when no factory exists.
					m_arguments.BeforeRun();

					global::Ralvatix.Tools.CreateAction<object> factory;
					var factories = assembly.SharedData.ModuleFactories;

					if(factories != null && factories.TryGetValue(module.Name, out factory))
					{
						var scriptFactory = (IScriptFactory)factory();
						m_scriptFactory = scriptFactory;
						// The module is handed to the factory only after the factory has been
						// stored, so Dispose can still stop a factory whose load threw.
						scriptFactory._RalvatixScriptLoad(module);
					}
				}
				catch(Exception exc)
				{
					ObjectModelLog.Trace.TraceData(
						System.Diagnostics.TraceEventType.Warning, 0, exc);
				}
			}
			#endregion

			#region Методы IDisposable
			/// <summary>
			/// Высвободить ресурсы.
			/// </summary>
			public void Dispose()
			{
				try
				{
					if(m_scriptFactory != null)
						m_scriptFactory._Stop();

					// If m_arguments is null, or _Stop throws, the exception is logged and
					// AfterStop does not run.
					m_arguments.AfterStop();
				}
				catch(Exception exc)
				{
					global::Ralvatix.Tools.Scripting.ScriptingLog.Trace.TraceData(
						System.Diagnostics.TraceEventType.Warning, 0, exc);
				}
			}
			#endregion
		}
		#endregion
	}
}
