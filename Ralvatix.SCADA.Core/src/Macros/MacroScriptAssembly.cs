using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Scripting;

namespace Ralvatix.SCADA.Core.Macros
{
	/// <summary>
	/// Скриптовая сборка.
	/// </summary>
	[Serializable]
	internal sealed class MacroScriptAssembly : ScriptAssembly
	{
		#region Конструкторы
		/// <summary>
		/// Создает объект скрипта.
		/// </summary>
		public MacroScriptAssembly()
		{ }

		/// <summary>
		/// Создает объект скрипта из данных сериализации.
		/// </summary>
		/// <param name="info">Данные сериализации.</param>
		/// <param name="context">Контекст сериализации.</param>
		private MacroScriptAssembly(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }
		#endregion

		#region Константы
		/// <summary>
		/// Имя сборщика.
		/// </summary>
		protected override string ScriptLoaderTypeShortName
		{
			get
			{
				// This fixed loader type short name is the same for every macro assembly. The base
				// ScriptAssembly reads it through this property, so changing it changes the loader
				// name used for all macro assemblies, not just one.
				return "_RalvatixScriptLoader";
			}
		}
		#endregion

		#region Запуск сборки
		/// <summary>
		/// Запускает сборку и возвращает управляющий объект запущенного скрипта.
		/// </summary>
		/// <returns>Управляющий объект запущенного скрипта.</returns>
		/// <param name="modules">Коллекция коассоциированных подгруженных модулей.</param>
		/// <param name="element">Объект, являющийся источником данного скрипта.</param>
		public MacroScript Run(IEnumerable<ScriptModule> modules, IProjectItem element)
		{
			// Запускаем сборку в текущем домене приложения и, если это получилось...
			if (SharedData.LoadAssembly(AppDomain.CurrentDomain))
				// ...то создаем управляющий объект скрипта и возвращаем его.
				return new MacroScript(modules, SharedData, element);
			// Если по какой-то причине выполнить запуск сборки не удалось...
			else
			{
				// ...выполняем запись в лог о том, что это имело место быть...
				ScriptingLog.Trace.TraceData(TraceEventType.Warning, 0,
					"Запускается скриптовая сборка, компиляция которой прошла неудачно", Name);
				//...возвращаем null.
				return null;
			}
		}
		#endregion

		#region Сохранение
		/// <summary>
		/// Сохраняет объект скрипта в качестве значения, связанного с данным модулем.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// Аргумент "info" имеет значение NULL.
		/// </exception>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Компилируем, если не было компиляции...
			if (!IsCompiled)
				Compile(false, false);
			// Выполняем сохранение в стандартном порядке.
			base.GetObjectData(info, context);
		}
		#endregion
	}
}
