using System;
using System.Runtime.Serialization;
using System.Security;
using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using System.Text;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;

namespace Ralvatix.SCADA.Core.Macros
{
	/// <summary>
	/// Модуль скрипта для механизма событий.
	/// </summary>
	[Serializable]
	public sealed class MacroScriptModule : BoundValueBasedScriptModule
	{
		#region Конструкторы
		/// <summary>
		/// Создает объект модуля скрипта и конфигурирует механизм аргументов.
		/// </summary>
		/// <param name="argumentEngine">Механизм аргументов.</param>
		public MacroScriptModule(ArgumentEngine argumentEngine)
			: base(argumentEngine)
		{ }

		/// <summary>
		/// Создает объект модуля скрипта из параметров сериализации.
		/// </summary>
		/// <param name="info">Параметры сериализации.</param>
		/// <param name="context">Контекст сериализации.</param>
		/// <exception cref="ArgumentNullException">
		/// В параметре "info" передано пустое значение.
		/// </exception>
		/// <exception cref="System.Runtime.Serialization.SerializationException">
		/// Некорректный формат(не верная сигнатура или изменены размеры полей).
		/// </exception>
		public MacroScriptModule(SerializationInfo info, StreamingContext context)
			: base(info, context) { }

		/// <summary>
		/// Создает объект модуля скрипта из параметров сериализации.
		/// </summary>
		/// <param name="deserializer">Механизм десериализации.</param>
		/// <exception cref="ArgumentNullException">
		/// В параметре "deserializer" передано пустое значение.
		/// </exception>
		public MacroScriptModule(ICustomDeserializer deserializer)
			: base(deserializer) { }
		#endregion

		#region Перегрузка с.д.
		/// <summary>
		/// Запрашивает код специфических методов пользовательского класса.
		/// </summary>
		/// <returns>Код специфических методов пользовательского класса.</returns>
		protected override string QueryCustomClassCode()
		{
			// These lines are inserted into the generated macro class. ProjectItem and IsStop are
			// private fields of that class, so macro code in the same class can read them.
			StringBuilder classText = new StringBuilder();
			// Type names are fully qualified so this text does not depend on which namespaces the
			// generated file imports.
			classText.AppendLine("public void InitializeScript(Ralvatix.ObjectModel.ProjectManaging.IProjectItem item)");
			classText.AppendLine("{");
			classText.AppendLine("\tProjectItem = item;");
			classText.AppendLine("}");
			classText.AppendLine("private Ralvatix.ObjectModel.ProjectManaging.IProjectItem ProjectItem;");
			// Stopping is cooperative. PendStop only sets IsStop, and nothing in this generated
			// text reads the flag, so a running macro stops only if its own code checks IsStop.
			classText.AppendLine("public void PendStop()");
			classText.AppendLine("{");
			classText.AppendLine("\tIsStop = true;");
			classText.AppendLine("}");
			classText.AppendLine("private bool IsStop;");

			return classText.ToString();
		}

		/// <summary>
		/// Создает средство проверки скриптового кода данного модуля.
		/// </summary>
		/// <returns>Средство проверки скриптового кода данного модуля.</returns>
		public override IScriptChecker CreateScriptChecker()
		{
			return new Ralvatix.Tools.Scripting.BoundValueBasedScripting.ScriptChecker(this);
		}
		#endregion

		#region Константы
		/// <summary>
		/// Запрашивает текст, описывающий интерфейсы, которые должен реализовывать класс.
		/// </summary>
		protected override string QueryCustomInterfacesCode()
		{
			// The text starts with a comma so it can be appended after the base types already in
			// the generated class declaration. It makes the generated class implement
			// IMacroScript, alongside the InitializeScript and PendStop members added below.
			return ",Ralvatix.SCADA.Core.Macros.IMacroScript";   
		}
		#endregion
	}
}
