using System;
using System.Collections.Generic;
using System.Windows;

using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using System.Diagnostics;

namespace Ralvatix.ObjectModel.XamlPresentation
{
	/// <summary>
	/// Класс запускает скрипты сборки.
	/// </summary>
	sealed internal class XamlScript : IDisposable
	{
		/// <summary>
		/// List of running scripts.
		/// </summary>
		private readonly List<RunScript> m_startedScripts = new List<RunScript>();

		/// <summary>
		/// Начать выполнять скрипт.
		/// </summary>
		public XamlScript(ScriptAssembly assembly, ScriptAssemblySharedData data, UIElement element)
		{
			// The list is always empty in a fresh instance, so this call has no effect.
			m_startedScripts.Clear();
			foreach (var scriptModule in assembly.GetModules())
			{
				// One runner per module; a module that fails to start is logged inside RunScript
				// and does not stop the others from starting.
				m_startedScripts.Add(new RunScript(data, scriptModule, element));
			}
		}
		#region IDisposable Members

		/// <summary>
		/// Release the managed and/or unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// Each runner catches and logs its own stop failure, so one failing script cannot
			// prevent the rest from being stopped.
			foreach (var startedScript in m_startedScripts)
				startedScript.Dispose();

			m_startedScripts.Clear();
		}

		#endregion

		/// <summary>
		/// Runs one script module against the displayed element for the lifetime of the owning
		/// XamlScript.
		/// </summary>
		private class RunScript : IDisposable
		{
			/// <summary>
			/// Параметры скрипта.
			/// </summary>
			private readonly IArgumentEngine m_arguments;
			/// <summary>
			/// Экземпляр скрипта.
			/// </summary>
			private readonly IStandartScript m_instance;

			/// <summary>
			/// Initializes a new instance of the scrip running 
			/// helper.
			/// </summary>
			/// <param name="data"> The shared data of the owner script assembly.</param>
			/// <param name="module"> The script module.</param>
			/// <param name="element"> The root element of the user interface.</param>
			public RunScript(ScriptAssemblySharedData data, ScriptModule module, UIElement element)
			{
				try
				{
					// Assigned before anything else can throw, so Dispose can call AfterStop even
					// when startup failed part way.
					m_arguments = module.ArgumentEngine;
					m_arguments.BeforeRun();

					CreateAction<object> createFunc;
					var facs = data.ModuleFactories;

					// A module with no registered factory starts no script instance, but its
					// argument engine has already run BeforeRun.
					if (
						facs != null &&
                        facs.TryGetValue(module.Name, out createFunc)
						)
					{
						m_instance = (IStandartScript)createFunc();

                        // The cast holds only because the generated class lists IXamlScript among
                        // its interfaces; if it fails, the exception is logged and the instance is
                        // never loaded.
                        var localScript = (IXamlScript)m_instance;

                        // The names are collected from the live element rather than the parsed
                        // markup, so they match the controls actually on screen.
                        Dictionary<string, FrameworkElement> namedElements = new Dictionary<string, FrameworkElement>();
                        XamlScriptModule.GetNamedElements(element, namedElements);

                        // Fields and the data context must be set before load, so the script's
                        // load code can already use the named elements.
                        localScript.InitializeElements(element, namedElements);

					    m_instance._RalvatixScriptLoad(module);
                    }
				}
				catch (Exception e)
				{
					// Сбой при запуске скрипта не должен останавливать выполнение программы.
					// Но красную строку поставить нужно.
					ScriptingLog.Trace.TraceData(TraceEventType.Warning, 0, e);
				}
			}

			#region IDisposable Members

			/// <summary>
			/// Явное закрытие скрипта.
			/// </summary>
			public void Dispose()
			{
				try
				{
					// m_instance stays null when no factory was found or creation threw, so only a
					// created script is stopped.
					if (m_instance != null)
					{
						m_instance._Stop();
					}
					// Runs even without an instance, pairing the BeforeRun call made in the
					// constructor.
					m_arguments.AfterStop();
				}
				catch (Exception e)
				{
					// Сбой при остановке скрипта не должен останавливать выполнение программы.
					// Но красную строку поставить нужно.
					ScriptingLog.Trace.TraceData(TraceEventType.Warning, 0, e);
				}
			}

			#endregion
		}
	}
}
