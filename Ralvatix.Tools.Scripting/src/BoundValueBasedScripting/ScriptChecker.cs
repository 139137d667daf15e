/*
 * Checks the code of a bound-value based module by compiling a clone of it as the only module in a
 * clone of its assembly, or in a new BoundValueBasedScriptAssembly when it has none. SetScriptCode
 * changes the clone's user code before Validate compiles it. Dispose releases the assembly.
 */
using System;
using Ralvatix.Tools.Scripting.VerificationServices;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.BoundValueBasedScripting
{
    /// <summary>
    /// Missing from the first commit: checks the code of a bound-value based module (a macro, for
    /// one) by compiling a copy of it alone in a copy of its assembly.
    /// </summary>
    public sealed class ScriptChecker : IScriptChecker, IDisposable
    {
        private readonly BoundValueBasedScriptModule m_module;
        private readonly ScriptAssembly m_scriptAssembly;
        private bool m_showErrorMessageBoxes = true;

        public ScriptChecker(ScriptModule module)
        {
            Constraints.CheckNotNull(module, "module");

            // The cast throws unless the module is a BoundValueBasedScriptModule.
            m_module = (BoundValueBasedScriptModule)module.Clone();
            m_scriptAssembly = module.ScriptAssembly == null
                ? new BoundValueBasedScriptAssembly()
                : (ScriptAssembly)module.ScriptAssembly.Clone();
            // Removing every module leaves the clone alone in the assembly. The client is set on
            // the clone because GenerateCode reads Client's type.
            m_scriptAssembly.RemoveModules();
            m_module.Client = module.Client;
            m_scriptAssembly.AddModule(m_module);
        }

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
            return m_scriptAssembly.Compile(m_showErrorMessageBoxes, true);
        }

        public void Validate(Guid targetId)
        {
            // Registers the clone, not the caller's module, under the given id.
            ScriptVerifyManager.Instance.AddScriptModule(targetId, m_module);
        }

        public void SetScriptCode(string code)
        {
            // Goes through the UserCode setter: an equal value is ignored, null throws, and a
            // read-only client throws.
            m_module.UserCode = code;
        }

        public void Dispose()
        {
            m_scriptAssembly.Dispose();
        }
    }
}
