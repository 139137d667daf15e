using System;

namespace Ralvatix.Tools.Scripting
{
	/// <summary>
	/// Название скрипта.
	/// </summary>
	public class ScriptName
	{
		/// <summary>
		/// Полное определение.
		/// </summary>
		public string FullName { get; set; }

		/// <summary>
		/// Идентификатор.
		/// </summary>
		public Guid Id { get; set; }

		/// <summary>
		/// Клиент.
		/// </summary>
		public IScriptModuleClient Client { get; set; }
	}
}
