using System;

using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;


namespace Ralvatix.ObjectModel.DataSources.ScriptDataSource
{
	/// <summary>
	/// Класс для проверки скрипта.
	/// </summary>
	class ScriptChecker : IScriptChecker, IDisposable
	{
		#region Поля и свойства
		/// <summary>
		/// Модуль скрипта источника данных.
		/// </summary>
		readonly DataSourceScriptModule m_module;
		/// <summary>
		/// Сборка со всеми скриптами источника информации.
		/// </summary>
		readonly DataSourceScriptAssembly m_scriptAssembly;
		/// <summary>
		/// Отображать ли сообщения MessageBox в результате проверки.
		/// </summary>
		bool m_showErrorMessageBoxes = true;

		/// <summary>
		/// Код, вызывающий ошибку.
		/// </summary>
		public ScriptError ScriptError
		{
			get { return m_scriptAssembly.ScriptError; }
		}

		/// <summary>
		/// Отображать ли сообщения MessageBox в результате проверки.
		/// </summary>
		public bool ShowErrorMessageBoxes
		{
			get { return m_showErrorMessageBoxes; }
			set { m_showErrorMessageBoxes = value; }
		}
		#endregion

		#region Конструкторы
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="module">Модуль скрипта.</param>
		public ScriptChecker(ScriptModule module)
		{
			Constraints.CheckNotNull(module, "module");

			// Both the module and the assembly are copied so that editing and compiling here never
			// changes the live assembly or its running scripts.
			m_module = (DataSourceScriptModule)module.Clone();
			if(module.ScriptAssembly == null)
				m_scriptAssembly = new DataSourceScriptAssembly();
			else
				m_scriptAssembly = (DataSourceScriptAssembly)module.ScriptAssembly.Clone();
			// The copied assembly keeps only the module under check, so compile errors refer to
			// this script alone.
			m_scriptAssembly.RemoveModules();

			// Client is set again on the copy so that Run can still read the descriptor name from
			// it.
			m_module.Client = module.Client;
			m_scriptAssembly.AddModule(m_module);
		}
		#endregion

		#region Implementation of IScriptChecker
		/// <summary>
		/// Проверка кода в редакторе.
		/// Обработка и трансформация правил не требуется.
		/// </summary>
		/// <returns>true успешная компиляция, false в случае ошибки.</returns>
		public bool Validate()
		{
			// Compiles only the checker's private copy. The meaning of the second argument is not
			// shown here.
			return m_scriptAssembly.Compile(m_showErrorMessageBoxes, true);
		}

		/// <summary>
		/// Проверка кода на заданном источнике данных.
		/// </summary>
		/// <param name="targetId">Уникальный идентификатор источника данных.</param>
		public void Validate(Guid targetId)
		{
			// The check on the data source is queued with the verify manager and gives no result
			// here.
			ScriptVerifyManager.Instance.AddScriptModule(targetId, m_module);
		}

		/// <summary>
		/// Задать текст скрипта.
		/// </summary>
		/// <param name="code">Текст скрипта.</param>
		public void SetScriptCode(string code)
		{
			// Only the cloned module changes, and the new code takes effect on the next Validate.
			m_module.UserCode = code;
		}

		/// <summary>
		/// Высвободить занятые ресурсы.
		/// </summary>
		public void Dispose()
		{
			if(m_scriptAssembly != null)
				m_scriptAssembly.Dispose();
		}
		#endregion
	}
}
