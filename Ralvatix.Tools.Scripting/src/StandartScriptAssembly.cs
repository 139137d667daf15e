using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting
{
	/// <summary>
	/// Описывает сборку скриптов, которая может сама себя запускать.
	/// </summary>
	[Serializable]
	public abstract class StandartScriptAssembly : ScriptAssembly
	{
		//--Поля класса--

		/// <summary>
		/// Синхронизирующий объект.
		/// </summary>
		private object syncObject = new object();
		/// <summary>
		/// Запущенные скрипты.
		/// </summary>
		private List<RunScript> m_startedScripts = new List<RunScript>();

		//--Конструкторы и статические конструкторы класса--

		/// <summary>
		/// Конструктор по умолчанию.
		/// </summary>
		protected StandartScriptAssembly()
      { }

    /// <summary>
    /// Конструктор для выполнения процесса десериализации (реализован для совместимости с ранними версиями).
    /// </summary>
    protected StandartScriptAssembly(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {}

		/// <summary>
		/// Конструктор для выполнения процесса десериализации.
		/// </summary>
		/// <param name="deserializer">Объект десериализации.</param>
		protected StandartScriptAssembly(ICustomDeserializer deserializer)
			: base(deserializer)
		{}

		#region Реализация ScriptAssembly

		protected override string ScriptLoaderTypeShortName
		{
			get { return "_RalvatixScriptLoader"; }
		}

		public override bool Run()
		{
			if (IsRunning)
			{
				throw new ScriptingException(Resources.Strings.ScriptAssemblyIsRunning);
			}
			// A failed load means there is no compiled data, so nothing is started and IsRunning
			// stays false.
			if (!SharedData.LoadAssembly(AppDomain.CurrentDomain))
			{
				ScriptingLog.Trace.TraceData(TraceEventType.Warning, 
                    0, "Запускается скриптовая сборка, компиляция которой прошла неудачно", Name);
				return false;
			}
			// Clearing here stops instances from an earlier run from being disposed twice by the
			// next Stop.
			m_startedScripts.Clear();

			List<ScriptModule> moduleList = new List<ScriptModule>(GetModules());

			Task[] tasks = new Task[moduleList.Count];
			int tasksCount = 0;
			for(int i=0; i<moduleList.Count; i++)
			{
        		ScriptModule module = moduleList[i];
				
				// The module is copied into a local inside the loop so that each lambda captures
				// its own module and not the shared loop variable.
				Task task = new Task(() => this.CreateRunScript(module));
				
				tasks[i] = task;
				tasksCount++;
			}
			// Every slot is filled above, so tasksCount equals the array length and the null check
			// never skips a task.
			for(int i=0; i<tasksCount; i++)
			{
				Task task = tasks[i];
				if(task != null)
				{
					task.Start();
				}
			}
			// Run waits for all modules to be created before reporting itself started. A module
			// that throws inside RunScript only logs; Constraints failing on a null module
			// surfaces here as an AggregateException.
			Task.WaitAll(tasks);

			return base.Run();
		}

        private void CreateRunScript(ScriptModule module)
        {
            Constraints.CheckNotNull(module, "module");
            var runScript = new RunScript(this, module);
            // The tasks add to the shared list concurrently, so access is serialized; the order of
            // the list does not follow module order.
            lock(syncObject)
            {
                m_startedScripts.Add(runScript);
            }
        }

		public override void Stop()
		{
			if (!IsRunning)
			{
				return;
			}

			// This loop runs without the lock; it relies on Run having finished all its tasks
			// first.
			foreach(RunScript script in m_startedScripts)
			{
				if (script != null)
				{
					script.Dispose();
				}
			}
			m_startedScripts.Clear();

			base.Stop();
		}

		#endregion
		/// <summary>
		/// Вызывается, когда в скрипте поймали какое-либо exception.
		/// </summary>
		/// <returns>Возвращает True, если необходимо отключить скрипт.</returns>
		public bool OnScriptException(Exception exception)
		{
			ScriptingLog.Trace.TraceData(TraceEventType.Warning, 0, exception);

			// Always true, so any exception caught in a script disables that script.
			return true; // Отключаем скрипт.
		}


		#region Реализация ICloneable

		public override object Clone()
		{
      		StandartScriptAssembly cloned = (StandartScriptAssembly)base.Clone();
			// The clone gets its own empty list so that stopping one copy never disposes the
			// other's running scripts.
			cloned.m_startedScripts = new List<RunScript>();
			return cloned;
		}

		#endregion

		/// <summary>
		/// Описывает таблицу запущенного скрипта с аргументами.
		/// </summary>
		private class RunScript : IDisposable
		{
			//--Поля класса--

			private readonly IArgumentEngine m_arguments;

			private readonly IStandartScript m_instance;

			//--Конструкторы и статические конструкторы класса--

			/// <summary>
			/// Создает новый экземпляр объекта <see cref="RunScript"/>
			/// </summary>
			public RunScript(StandartScriptAssembly assembly, ScriptModule module)
			{
				try
				{
					// BeforeRun is called before the instance is created, so argument binding is
					// prepared even when no factory exists.
					m_arguments = module.ArgumentEngine;
					m_arguments.BeforeRun();

					CreateAction<object> factory;
					var factoryTable = assembly.SharedData.ModuleFactories;
					// A module without a factory, or an assembly without a factory table, leaves
					// m_instance null; only the argument engine is then started.
					if (factoryTable != null && factoryTable.TryGetValue(module.Name, out factory) && factory != null)
					{
						m_instance = (IStandartScript)factory();
						m_instance._RalvatixScriptLoad(module);
					}
				}
				catch (Exception exc)
				{
					// Exceptions are logged instead of thrown, so one broken module does not stop
					// the others from starting.
					ScriptingLog.Trace.TraceData(TraceEventType.Warning, 0, exc);
				}
			}

			//--Методы класса--
			#region Реализация IDisposable

			public void Dispose()
			{
				try
				{
					try
					{
						if (m_instance != null)
						{
							// Stop the script before releasing its arguments, the reverse of the start
							// order.
							m_instance._Stop();
						}
					}
					catch (Exception stopExc)
					{
						ScriptingLog.Trace.TraceData(TraceEventType.Warning, 0, stopExc);
					}
					// If the constructor failed before m_arguments was set, this throws
					// NullReferenceException, which the catch below logs.
					m_arguments.AfterStop();
				}
				catch (Exception exc)
				{
					ScriptingLog.Trace.TraceData(TraceEventType.Warning, 0, exc);
				}
			}

			#endregion
		}
	}
}
