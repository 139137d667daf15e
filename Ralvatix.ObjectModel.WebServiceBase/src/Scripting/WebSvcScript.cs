/*
 * Runs a set of script modules for as long as this object lives. The constructor creates one
 * RunScript per module. Each RunScript calls BeforeRun on the module's argument engine and, when
 * the shared data holds a factory under the module's name, creates the script instance and loads
 * it. Dispose stops the scripts and empties the list. Failures during start or stop are traced as
 * warnings and not rethrown, so one failing module does not stop the rest.
 */
using System;
using System.Collections.Generic;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;

namespace Ralvatix.ObjectModel.WebServiceBase.Scripting
{
	/// <summary>
	/// Скриптовой контекст для веб-сервисов.
	/// </summary>
	public sealed class WebSvcScript : IDisposable
	{
		#region ListOfStartedScripts

		/// <summary>
		/// Holds one runner per module, in the order the modules were enumerated; Dispose walks the
		/// list in that same order.
		/// </summary>
		private readonly List<RunScript> m_StartedScripts = new List<RunScript>();

		#endregion

		#region Public
		#region Constructors
		/// <summary>
		/// Инициализация контекста.
		/// </summary>
		/// <param name="modules">модули для запуска</param>
		/// <param name="data">разделяемая сборкой информация</param>
		public WebSvcScript(IEnumerable<ScriptModule> modules, ScriptAssemblySharedData data)
		{
			m_StartedScripts.Clear();
			foreach (ScriptModule module in modules)
				m_StartedScripts.Add(new RunScript(data, module));
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Освобождение ресурсов.
		/// </summary>
		public void Dispose()
		{
			// Each runner catches its own exceptions, so every runner gets stopped; a second
			// Dispose finds the list empty and does nothing.
			foreach (RunScript script in m_StartedScripts)
				script.Dispose();
			m_StartedScripts.Clear();
		}
		#endregion
		#endregion

		#region Private

		#region Nested type: RunScript

		private class RunScript : IDisposable
		{
			private readonly IArgumentEngine m_arguments;
			private readonly IStandartScript m_instance;

			/// <summary>
			/// Запуск скрипта.
			/// </summary>
			/// <param name="data">данные</param>
			/// <param name="module">модуль</param>
			public RunScript(ScriptAssemblySharedData data, ScriptModule module)
			{
				try
				{
					m_arguments = module.ArgumentEngine;
					m_arguments.BeforeRun();

					CreateAction<object> action;
					Dictionary<String, CreateAction<object>> factories = data.ModuleFactories;
					// With no factory for the module name, no script instance is made, but
					// BeforeRun has already run and Dispose still calls AfterStop.
					if (factories != null && factories.TryGetValue(module.Name, out action))
					{
						m_instance = (IStandartScript)action();
#pragma warning disable 612,618
						m_instance._RalvatixScriptLoad(module); 
#pragma warning restore 612,618
					}
				}
				catch (Exception ex)
				{
					WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, ex);
				}
			}

			/// <summary>
			/// Остановка скриптов.
			/// </summary>
			public void Dispose()
			{
				try
				{
					// If _Stop throws, AfterStop is skipped and the exception is traced as a
					// warning.
					if (m_instance != null)
						m_instance._Stop();
					m_arguments.AfterStop();
				}
				catch (Exception ex)
				{
					WebServiceClientLog.Trace.TraceData(System.Diagnostics.TraceEventType.Warning, 0, ex);
				}
			}
		}
		#endregion

		#endregion
	}
}
