/*
 * Keeps one condition-script object for each ConditionScriptHandler found among the assembly's
 * modules, and hands these objects out by alarm condition name. Run loads the compiled assembly
 * into the current application domain, rebuilds the handler map from GetModules, then calls
 * base.Run. Stop empties the map before calling base.Stop. GetConditionScripts only reads that
 * map, so it returns entries only between a successful Run and the next Stop.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using Ralvatix.ObjectModel.Resources;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers
{
	/// <summary>
	/// Тип сборки <see cref="ConditionScriptHandler"/>.
	/// </summary>
	[Serializable]
	internal sealed class ConditionScriptHandlerScriptAssembly : ScriptAssembly
	{
		/// <summary>
		/// Run fills this map with one entry per distinct handler, and both Run and Stop empty it.
		/// </summary>
		private readonly IDictionary<ConditionScriptHandler, RunScript> m_startedScripts = new Dictionary<ConditionScriptHandler, RunScript>();

		/// <summary>
		/// Создает новый экземпляр класса ConditionScriptHandlerScriptAssembly.
		/// </summary>
		public ConditionScriptHandlerScriptAssembly()
		{
		}

		private ConditionScriptHandlerScriptAssembly(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// Имя типа загрузчика сборки.
		/// </summary>
		protected override string ScriptLoaderTypeShortName
		{
			get { return "_ScriptFactory"; }
		}

		/// <summary>
		/// Возвращает скриптовую реализацию проверки условия.
		/// </summary>
		/// <param name="tagDescriptorType">Тип тега.</param>
		/// <returns>Модуль проверки условия, который можно использовать</returns>
		public IDictionary<string, IConditionScript> GetConditionScripts(TagDescriptorType tagDescriptorType)
		{
			var result = new Dictionary<string, IConditionScript>(tagDescriptorType.AttributeDescriptors.Count);
			// The capacity is only a size hint. The result is keyed by the condition type's name,
			// and Dictionary.Add throws if two condition types share a name.
			foreach (AlarmConditionType attributeAlarmConditionType in tagDescriptorType.AlarmConditionTypes)
			{
				// Skips condition types that are not AttributeAlarmConditionType. Also skips those
				// with no active handler and those whose active handler is not found in
				// ScriptHandlers.
				var conditionType = attributeAlarmConditionType as AttributeAlarmConditionType;
				if (conditionType != null)
				{
					if (conditionType.ActiveScriptHandler != null && conditionType.ScriptHandlers[conditionType.ActiveScriptHandler] != null)
					{
						ConditionScriptHandler handler = conditionType.ScriptHandlers[conditionType.ActiveScriptHandler];
						RunScript script;
						// A handler with no started script adds nothing. A started handler can
						// still add a null value when its RunScript failed to create the script.
						if (m_startedScripts.TryGetValue(handler, out script))
						{
							result.Add(attributeAlarmConditionType.Name, script.ConditionScript);
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Запускает проигрывание сценария.
		/// </summary>
		/// <returns><value>true</value>, если запуск прошел успешно. В противном случае - <value>false</value>.</returns>
		/// <exception cref="ScriptingException">Ошибка запуска сценария. Подробное сообщение можно найти во внутреннем исключении.</exception>
		public override bool Run()
		{
			if (IsRunning)
			{
				throw new ScriptingException(Strings.ScriptAssemblyIsRunning);
			}
			
			// If the load fails, a warning is logged and the method returns false without calling
			// base.Run.
			if (!SharedData.LoadAssembly(AppDomain.CurrentDomain))
			{
				Log.System.TraceData(TraceEventType.Warning, 0, "Запускается скриптовая сборка, компиляция которой прошла неудачно", Name);
				return false;
			}
			m_startedScripts.Clear();
			foreach (ScriptModule module in GetModules())
			{
				var moduleClient = (ConditionScriptHandler) module.Client;
				// When several modules share one client, only the first module creates a script
				// for it.
				if (!m_startedScripts.ContainsKey(moduleClient))
				{
					m_startedScripts.Add(moduleClient, new RunScript(this, module));
				}
			}
			return base.Run();
		}

		///<summary>
		/// Останавливает проигрывание сценария.
		///</summary>
		public override void Stop()
		{
			if (!IsRunning)
			{
				return;
			}
			m_startedScripts.Clear();
			base.Stop();
		}

		private sealed class RunScript
		{
			private readonly IConditionScript m_conditionScript;

			public RunScript(ConditionScriptHandlerScriptAssembly assembly, ScriptModule module)
			{
				// Any exception while looking up or calling the factory is logged and swallowed,
				// which leaves ConditionScript null. If no factory exists under the module's name,
				// ConditionScript is also left null.
				try
				{
					CreateAction<object> script;
					var moduleFactories = assembly.SharedData.ModuleFactories;
					if (moduleFactories != null && moduleFactories.TryGetValue(module.Name, out script))
					{
						m_conditionScript = (IConditionScript) script();
					}
				}
				catch (Exception e)
				{
					Log.System.TraceData(TraceEventType.Warning, 0, e);
				}
			}

			public IConditionScript ConditionScript
			{
				get { return m_conditionScript; }
			}
		}
	}
}
