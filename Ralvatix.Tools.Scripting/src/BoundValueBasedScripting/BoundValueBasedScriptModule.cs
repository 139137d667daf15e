namespace Ralvatix.Tools.Scripting.BoundValueBasedScripting {

	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using System.Text;
	using Ralvatix.Tools.Binding;
	using Ralvatix.Tools.CustomSerialize;
	using Ralvatix.Tools.Scripting.Arguments;
	using Ralvatix.Tools.Scripting.EventsBasedScripting;
	using Ralvatix.Tools.Utilities;

	/// <summary>
	/// Script module whose user code runs each time the value bound to one of its arguments that
	/// starts the script changes (the sender is that argument's bound value); the handlers of its
	/// event sources run as their events are raised.
	/// </summary>
	[Serializable()]
	public class BoundValueBasedScriptModule : EventsBasedScriptModule {
		private const int Version = 1;

		private static readonly ScriptInResource s_classBodyCode = new ScriptInResource(typeof(BoundValueBasedScriptModule).Assembly,
			"Ralvatix.Tools.Scripting.Resources.Code.CSBoundValueBasedScriptModuleClass.txt");

		private string m_userCode = string.Empty;

		public BoundValueBasedScriptModule(ArgumentEngine argumentEngine)
			: base(argumentEngine) {
		}

		protected BoundValueBasedScriptModule(SerializationInfo info, StreamingContext context)
			: base(info, context) {
			Constraints.CheckNotNull(info, "info");
			m_userCode = info.GetString("UserCode");
		}

		protected BoundValueBasedScriptModule(ICustomDeserializer deserializer)
			: base(deserializer) {
			Constraints.CheckVersion(deserializer.ReadInt32(), Version);
			m_userCode = deserializer.ReadString();
		}

		public static new object Load(ICustomDeserializer deserializer) {
			var module = new BoundValueBasedScriptModule(deserializer);
			module.OnDeserialization(null);
			return module;
		}

		/// <summary>
		/// The user code run when a bound value changes.
		/// </summary>
		public string UserCode {
			get { return m_userCode; }
			set {
				if (string.Equals(m_userCode, value)) {
					return;
				}
				Constraints.CheckNotNull(value, "UserCode");
				if (Client != null) {
					Constraints.CheckNotIsReadOnly(Client.IsReadOnly, "UserCode");
				}
				m_userCode = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Whether a change of the value runs the user code: not when it is bound to an argument whose "Starts script" is
		/// unticked (the script's output); a call without a value (the first run, a macro's Run) runs it.
		/// </summary>
		public virtual bool IsStartScript(BoundValue value) {
			foreach (Argument argument in ((ArgumentEngine)ArgumentEngine).Arguments) {
				if (value != null && argument.BoundValue == value && !argument.IsStartScript) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The template of the generated class.
		/// </summary>
		protected virtual ScriptInResource ClassBodyCode {
			get { return s_classBodyCode; }
		}

		/// <summary>
		/// Code added to the body of the generated class.
		/// </summary>
		protected virtual string QueryCustomClassCode() {
			return string.Empty;
		}

		/// <summary>
		/// Interfaces added to the base list of the generated class, each after a comma.
		/// </summary>
		protected virtual string QueryCustomInterfacesCode() {
			return string.Empty;
		}

		/// <summary>
		/// Code run when the script loads, once it has subscribed to its bound values.
		/// </summary>
		protected virtual string QueryLoadCode() {
			return string.Empty;
		}

		/// <summary>
		/// Code put before the user code.
		/// </summary>
		protected virtual string QueryScriptCodeBegin() {
			return string.Empty;
		}

		/// <summary>
		/// Code put after the user code.
		/// </summary>
		protected virtual string QueryScriptCodeEnd() {
			return string.Empty;
		}

		public override string GenerateCode(ICollection<string> referenсedAssemblies) {
			var script = (ScriptInResource)ClassBodyCode.Clone();
			script.AddParameter("{ModuleNamespace}", Name);

			var usings = new StringBuilder();
			usings.AppendLine("/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/");
			foreach (string import in GetImports()) {
				usings.AppendFormat("\tusing {0};", import);
				usings.AppendLine();
			}
			usings.AppendLine("/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/");
			script.AddParameter("{Usings}", usings.ToString());

			Type clientType = Client.GetType();
			if (Client is IScriptClientTypeProvider) {
				clientType = ((IScriptClientTypeProvider)Client).ScriptClientType;
			}
			script.AddParameter("{ClientType}", clientType.Namespace + "." + clientType.Name);
			string moduleName = Client.GetType().Module.Name;
			if (referenсedAssemblies != null && !referenсedAssemblies.Contains(moduleName)) {
				referenсedAssemblies.Add(moduleName);
			}
			AppendEventSources(script, referenсedAssemblies);

			script.AddParameter("{CustomInterfaces}", QueryCustomInterfacesCode());
			script.AddParameter("{CustomClassCode}", QueryCustomClassCode());
			script.AddParameter("{Arguments}", ArgumentEngine.GenerateClassBodyCode());
			script.AddParameter("{ArgumentsInit}", ArgumentEngine.GenerateConstructorCode());
			script.AddParameter("{LocalUserCode}", WrapSection("/*{2D1BD2D2-1F38-4fca-ACF5-A6258A876063}*/", LocalCodeUser));
			script.AddParameter("{StartUserCode}", WrapSection("/*{320260F9-4B18-4957-BAA1-412C448BEDE7}*/", ConstructorUser));
			script.AddParameter("{StopUserCode}", WrapSection("/*{5BEF8C42-CA35-4422-9352-4B0B823408F5}*/", DestructorUser));
			script.AddParameter("{LoadCode}", QueryLoadCode());
			script.AddParameter("{ScriptCodeBegin}", QueryScriptCodeBegin());
			script.AddParameter("{ScriptCodeEnd}", QueryScriptCodeEnd());
			script.AddParameter("{ScriptUserCode}", WrapSection("/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/", UserCode));
			return script.ToString();
		}

		private static string WrapSection(string marker, string code) {
			var builder = new StringBuilder();
			builder.AppendLine(marker);
			builder.Append(code);
			builder.AppendLine();
			builder.AppendLine(marker);
			return builder.ToString();
		}

		public override bool HaveScripts() {
			return UserCode.Length > 0 || base.HaveScripts();
		}

		/// <summary>
		/// The user code is the client's own script (named as the client, as its neighbours' modules name theirs), before the
		/// scripts of its event sources' algorithms.
		/// </summary>
		public override List<ScriptName> GetScriptsName() {
			List<ScriptName> names = base.GetScriptsName() ?? new List<ScriptName>();
			if (UserCode.Length > 0) {
				names.Insert(0, new ScriptName { FullName = NameUtilities.GetFullName(Client), Id = Guid.NewGuid(), Client = Client });
			}
			return names;
		}

		public override IScriptChecker CreateScriptChecker() {
			return new ScriptChecker(this);
		}

		[SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
			info.AddValue("UserCode", m_userCode);
		}

		public override void Serialize(ICustomSerializer serializer) {
			base.Serialize(serializer);
			serializer.Write(Version);
			serializer.Write(m_userCode);
		}
	}
}
