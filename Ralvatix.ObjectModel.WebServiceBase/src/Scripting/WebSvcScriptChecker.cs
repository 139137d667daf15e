using System;
using System.Diagnostics;
using Ralvatix.ObjectModel.WebServicesInterfaces;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.WebServiceBase.Scripting
{
	/// <summary>
	/// Реализация проверки скриптов.
	/// </summary>
	public sealed class WebSvcScriptChecker : IScriptChecker
	{
		private readonly WebSvcScriptModule m_module;
		private readonly WebSvcScriptAssembly m_scriptAssembly;
		private bool m_showErrorMessageBoxes = true;

		/// <summary>
		/// Инициализация объекта.
		/// </summary>
		/// <param name="module">модуль</param>
		public WebSvcScriptChecker(ScriptModule module)
		{
			Constraints.CheckNotNull(module, "module");
			// The checker works on clones, so compiling and removing modules never changes the
			// caller's module or assembly.
			m_module = (WebSvcScriptModule)module.Clone();
			m_scriptAssembly = module.ScriptAssembly == null
				                   ? new WebSvcScriptAssembly()
				                   : (WebSvcScriptAssembly)module.ScriptAssembly.Clone();

			// The cloned assembly keeps only the checked module, so errors from other modules do
			// not mix into the result.
			m_scriptAssembly.RemoveModules();
			// Client is copied separately after the clone, so the copy refers to the original
			// client object.
			m_module.Client = module.Client;
			m_scriptAssembly.AddModule(m_module);
		}

		#region IScriptChecker Implementation

		/// <summary>
		/// Проверяемый модуль.
		/// </summary>
		public ScriptModule CheckedScriptModule
		{
			get { return m_module; }
		}

		/// <summary>
		/// Сообщение об ошибке, полученное в результате проверки.
		/// </summary>
		public ScriptError ScriptError
		{
			get { return m_scriptAssembly.ScriptError; }
		}

		/// <summary>
		/// Показывать ли диалоговые окна с ошибками компиляции.
		/// </summary>
		public bool ShowErrorMessageBoxes
		{
			get { return m_showErrorMessageBoxes; }
			set { m_showErrorMessageBoxes = value; }
		}

		/// <summary>
		/// Проверка на наличие ошибок компиляции.
		/// </summary>
		/// <returns>true/false</returns>
		public bool Validate()
		{
			return m_scriptAssembly.Compile(m_showErrorMessageBoxes, true);
		}

		/// <summary>
		/// Компиляция модуля в двоичный код.
		/// </summary>
		/// <returns>двоичный код</returns>
		public byte[] BuildBinaryAssembly()
		{
			// Detailed compiler output is kept only when the scripting trace is switched to
			// Information level or lower.
			m_scriptAssembly.Compile(false, false, !ScriptingLog.Trace.Switch.ShouldTrace(TraceEventType.Information), m_module.Name);
			if (m_scriptAssembly.IsCompiled)
			{
				byte[] assemblyData = m_scriptAssembly.GetBinaryAssembly();
				// Returns a copy so callers cannot change the assembly's internal buffer.
				var res = new byte[assemblyData.Length];
				assemblyData.CopyTo(res, 0);
				return res;
			}

			return null;
		}

		/// <summary>
		/// Поставить задание на проверку скрипта от имени объекта с заданным ID.
		/// </summary>
		/// <param name="targetId">targetID</param>
		public void Validate(Guid targetId)
		{
			// Queues the check to run asynchronously on behalf of the target instead of compiling
			// here.
			ScriptVerifyManager.Instance.AddScriptModule(targetId, m_module);
		}

		/// <summary>
		/// Задание скрипта.
		/// </summary>
		/// <param name="code">код</param>
		public void SetScriptCode(String code)
		{
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// Освобождение ресурсов.
		/// </summary>
		public void Dispose()
		{
			if (m_scriptAssembly != null)
				m_scriptAssembly.Dispose();
		}

		#endregion
	}
}
