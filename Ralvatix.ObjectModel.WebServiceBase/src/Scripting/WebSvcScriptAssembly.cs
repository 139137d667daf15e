using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Ralvatix.Clients.WebServiceClient;
using Ralvatix.ObjectModel.WebServiceBase.Resources;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Scripting
{
	/// <summary>
	/// Реализация сборки для веб-сервисов.
	/// </summary>
	[Serializable]
	public class WebSvcScriptAssembly : StandartScriptAssembly
	{
		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		public WebSvcScriptAssembly()
		{
		}

		/// <summary>
		/// Инициализация сборки.
		/// </summary>
		/// <param name="info">информация</param>
		/// <param name="context">контекст сериализации</param>
		protected WebSvcScriptAssembly(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Инициализация сборки.
		/// </summary>
		/// <param name="deserializer">десериализатор</param>
		protected WebSvcScriptAssembly(ICustomDeserializer deserializer)
			: base(deserializer)
		{
		}

		#region Serialization
		/// <summary>
		/// Заполнение информации для сериализации.
		/// </summary>
		/// <param name="info">информация</param>
		/// <param name="context">контекст</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Сериализация.
		/// </summary>
		/// <param name="serializer">сериализатор</param>
		public override void Serialize(ICustomSerializer serializer)
		{
			base.Serialize(serializer);
		}

		/// <summary>
		/// Десериализация.
		/// </summary>
		/// <param name="deserializer">десериализатор</param>
		/// <returns>объект сборки</returns>
		public static object Load(ICustomDeserializer deserializer)
		{
			Constraints.CheckNotNull(deserializer, "deserializer");

			var result = new WebSvcScriptAssembly(deserializer);
			// Runs the same post-load step as standard deserialization so that derived state is
			// rebuilt.
			result.OnDeserialization(null);

			return result;
		}

		#endregion

		/// <summary>
		/// Добавление модуля.
		/// </summary>
		/// <param name="scriptModule">модуль</param>
		public override void AddModule(ScriptModule scriptModule)
		{
			Constraints.CheckNotNull(scriptModule, "scriptModule");
			// Only WebSvcScriptModule instances or their subclasses are accepted; any other module
			// type is rejected.
			Constraints.CheckInheritance(scriptModule.GetType(), "scriptModule", typeof(WebSvcScriptModule));

			base.AddModule(scriptModule);
		}

		/// <summary>
		/// Получение бинарной сборки.
		/// </summary>
		/// <returns>бинарная сборка</returns>
		public byte[] GetBinaryAssembly()
		{
			return GetAssemblyData();
		}

		/// <summary>
		/// Запуск скриптов.
		/// </summary>
		/// <param name="modules">утилиты</param>
		/// <returns>объект для выполнения</returns>
		public WebSvcScript Run(IEnumerable<ScriptModule> modules)
		{
			// Only one running instance is allowed; Stop must be called before the next Run.
			if (IsRunning)
				throw new WebSvcException(Strings.WebSvcScriptAssemblyIsRunning);
			// A failed load means compilation did not succeed; callers get null instead of an
			// exception.
			if (!SharedData.LoadAssembly(AppDomain.CurrentDomain))
			{
				ScriptingLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, "Запускается скриптовая сборка, компиляция которой прошла неудачно", Name);
				return null;
			}

			var result = new WebSvcScript(modules, SharedData);
			// Marked running only after all modules are started, so an exception in WebSvcScript
			// leaves IsRunning false.
			IsRunning = true;
			return result;
		}

		/// <summary>
		/// Окончание работы скриптов.
		/// </summary>
		public override void Stop()
		{
			IsRunning = false;
		}

		/// <summary>
		/// Получение списка выполняемых типов.
		/// </summary>
		/// <returns>список типов</returns>
		public Type[] GetExecutingTypes()
		{
			// Returns an empty array rather than null when nothing is loaded.
			return Assembly == null ? new Type[0] : Assembly.GetTypes();
		}
	}
}
