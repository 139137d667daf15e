/*
 * Checks a single script module on its own by compiling a clone of it inside a cloned or new
 * assembly that has no other modules. The caller can replace the clone's user code and compile it,
 * with or without error message boxes. The caller can also queue the clone for verification
 * against a target. The checker must be disposed to release its private assembly.
 */
using System;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ConditionManaging.ConditionScriptHandlers
{
	internal sealed class ScriptChecker : IScriptChecker, IDisposable
	{
		private readonly ConditionScriptHandlerScriptModule m_module;
		private readonly ConditionScriptHandlerScriptAssembly m_scriptAssembly;
		private bool m_showErrorMessageBoxes = true;

		public ScriptChecker(ScriptModule module)
		{
			Constraints.CheckNotNull(module, "module");

			m_module = (ConditionScriptHandlerScriptModule) module.Clone();
			if (module.ScriptAssembly == null)
				m_scriptAssembly = new ConditionScriptHandlerScriptAssembly();
			else
				m_scriptAssembly = (ConditionScriptHandlerScriptAssembly) module.ScriptAssembly.Clone();
			// Removing the copied modules leaves the clone as the only module the private assembly
			// compiles.
			m_scriptAssembly.RemoveModules();
			m_module.Client = module.Client;
			m_scriptAssembly.AddModule(m_module);
		}

		#region IScriptChecker Members

		public ScriptError ScriptError
		{
			get { return m_scriptAssembly.ScriptError; }
		}

		public bool ShowErrorMessageBoxes
		{
			get { return m_showErrorMessageBoxes; }
			set { m_showErrorMessageBoxes = value; }
		}

		public bool Validate()
		{
			// The second argument is true here, whereas the manager's pre-serialization compile
			// passes false for both arguments.
			return m_scriptAssembly.Compile(m_showErrorMessageBoxes, true);
		}

		public void Validate(Guid targetId)
		{
			ScriptVerifyManager.Instance.AddScriptModule(targetId, m_module);
		}

		public void SetScriptCode(string code)
		{
			m_module.UserCode = code;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (m_scriptAssembly != null)
				m_scriptAssembly.Dispose();
		}

		#endregion
	}
}
