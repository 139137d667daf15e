/*
 * Holds the user-written code of a condition script handler and turns it into C# source by filling
 * the placeholders of an embedded template. The module name supplies the namespace, GetImports
 * supplies the using directives, the argument engine supplies the argument members, and UserCode
 * supplies the body. The user code is saved and restored through serialization under the key
 * "UserCode", and setting it marks the module dirty. The module always reports that it has
 * scripts, and it names one script built from its Client.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers
{
	[Serializable]
	internal class ConditionScriptHandlerScriptModule : ScriptModule
	{
		private static readonly ScriptInResource s_classBodyCode = new ScriptInResource(typeof (ConditionScriptHandlerScriptModule).Assembly,
																														"Ralvatix.ObjectModel.Resources.Code.CSAlarmConditionScriptHandlerScriptModuleClass.txt");

		/// <summary>
		/// Starts empty; it is written by the UserCode setter and by the deserializing constructor.
		/// </summary>
		public string m_userCode = string.Empty;

		public ConditionScriptHandlerScriptModule()
			: base(new ConditionScriptHandlerArgumentEngine())
		{
		}

		protected ConditionScriptHandlerScriptModule(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			Constraints.CheckNotNull(info, "info");
			// This key must match the one written in GetObjectData.
			m_userCode = info.GetString("UserCode");
		}

		public string UserCode
		{
			get { return m_userCode; }
			set
			{
				// An equal value returns before the null and read-only checks, so IsDirty stays
				// unchanged.
				if (string.Equals(m_userCode, value))
				{
					return;
				}
				Constraints.CheckNotNull(value, "UserCode");
				// The read-only check applies only once the module has a Client.
				if (Client != null)
				{
					Constraints.CheckNotIsReadOnly(Client.IsReadOnly, "UserCode");
				}
				m_userCode = value;
				IsDirty = true;
			}
		}

		public override IScriptChecker CreateScriptChecker()
		{
			return new ScriptChecker(this);
		}

		public override string GenerateCode(ICollection<string> referenсedAssemblies)
		{
			// Parameters are added to a clone rather than to the shared static template.
			ScriptInResource script = (ScriptInResource) s_classBodyCode.Clone();
			script.AddParameter("{ModuleNamespace}", Name);
			var usingStringBuilder = new StringBuilder();
			string[] assemblies = GetImports();
			// The same marker line opens and closes the usings block, so an empty import list
			// still produces both marker lines. Each import becomes a tab-indented line; for
			// example, System.Linq gives "\tusing System.Linq;".
			usingStringBuilder.AppendLine("/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/");
			if (assemblies.Length != 0)
			{
				foreach (string assembly in assemblies)
				{
					usingStringBuilder.AppendFormat("\tusing {0};", assembly);
					usingStringBuilder.AppendLine();
				}
			}
			usingStringBuilder.AppendLine("/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/");
			script.AddParameter("{Usings}", usingStringBuilder.ToString());
			script.AddParameter("{Arguments}", ArgumentEngine.GenerateClassBodyCode());
			var codeStringBuilder = new StringBuilder();
			codeStringBuilder.AppendLine("/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/");
			// User code is appended only when it is non-empty, but a line break always follows, so
			// the closing marker starts on its own line.
			if (UserCode.Length > 0)
			{
				codeStringBuilder.Append(UserCode);
			}
			codeStringBuilder.AppendLine();
			codeStringBuilder.AppendLine("/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/");
			script.AddParameter("{ScriptUserCode}", codeStringBuilder.ToString());
			return script.ToString();
		}

		/// <summary>
		/// Свойство, указывающее является ли модуль исполняемым. 
		/// </summary>
		/// <returns>Если модуль содержит скрипты то <value>true</value>, в противном случае <value>false</value></returns>
		public override bool HaveScripts()
		{
			return true;
		}

		/// <summary>
		/// Реализация функционала получения
		/// </summary>
		/// <returns>Возвращает уникальный Id и полное имя статического метода</returns>
		public override List<ScriptName> GetScriptsName()
		{
			// Each call makes a new Guid, so the Id differs between calls for the same module.
			return new List<ScriptName> { new ScriptName
			                              	{
			                              		FullName = NameUtilities.GetFullName(Client),
																								Id = Guid.NewGuid(),
			                              		Client = Client
			                              	} };
		}

		public override bool GetLibraryStatus()
		{
			return true;
		}

		/// <summary>
		/// Populates a <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
		/// <param name="context">The destination (see <see cref="T:System.Runtime.Serialization.StreamingContext"/>) for this serialization.</param>
		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base data is written first. The "UserCode" key matches the one read by the
			// deserializing constructor.
			base.GetObjectData(info, context);
			Constraints.CheckNotNull(info, "info");
			info.AddValue("UserCode", m_userCode);
		}
	}
}
