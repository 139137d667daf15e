/*
 * Checks a presentation script without touching the original module. The constructor clones the
 * module and its script assembly, empties the cloned assembly of modules and adds only the cloned
 * module, which keeps the original client. Validate() compiles that private assembly, and
 * ScriptError reads the assembly's result. Validate(Guid) instead hands the cloned module to the
 * shared verify manager. SetScriptCode changes the user code on the clone only, so it must run
 * before a Validate call that should see new text.
 */
using System;

using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting.VerificationServices;

namespace Ralvatix.ObjectModel.XamlPresentation
{
    /// <summary>
    /// Проверяет корректности скрипта презентации.
    /// </summary>
    internal sealed class ScriptChecker : IScriptChecker, IDisposable
    {
        #region --- Constructor and finalizer -----

        public ScriptChecker(ScriptModule module)
        {
            Constraints.CheckNotNull(module, "module");

            // Клонируем модуль. 
            m_module = (BoundValueBasedScriptModule)module.Clone();

            // Клонируем ScriptAssembly со всяким дополнительным содержимым, но без модулей.
            if (module.ScriptAssembly == null)
            {
                // Without an assembly on the original module, a fresh XamlScriptAssembly hosts the
                // check.
                m_scriptAssembly = new XamlScriptAssembly();
            }
            else
            {
                m_scriptAssembly = (ScriptAssembly)module.ScriptAssembly.Clone();
            }
            // After this and the AddModule below, m_module is the only module in the cloned
            // assembly.
            m_scriptAssembly.RemoveModules();

            // Кладем указатель на клиента (это мы не копируем).
            m_module.Client = module.Client;

            // Adding happens after Client is set, so the module enters the assembly already linked
            // to its client.
            m_scriptAssembly.AddModule(m_module);
        }

        #endregion

        #region --- IScriptChecker Members --------

        public ScriptError ScriptError
        {
            get
            {
                return m_scriptAssembly.ScriptError;
            }
        }

        public bool ShowErrorMessageBoxes
        {
            get
            {
                return m_showErrorMessageBoxes;
            }
            set
            {
                m_showErrorMessageBoxes = value;
            }
        }

        /// <summary>
        /// Успешно ли проверил скрипт.
        /// </summary>
        public bool Validate()
        {
            // The first argument controls whether compile errors pop up message boxes, which is
            // true unless ShowErrorMessageBoxes was changed; the second is always true here.
            return m_scriptAssembly.Compile(m_showErrorMessageBoxes, true);
        }

        public void Validate(Guid targetId)
        {
            // Nothing is compiled here; the cloned module is queued with the verify manager under
            // the given target id.
            ScriptVerifyManager.Instance.AddScriptModule(targetId, m_module);
        }

        public void SetScriptCode(string code)
        {
            m_module.UserCode = code;
        }

        #endregion

        #region --- IDisposable Members -----------

        public void Dispose()
        {
            // Only the cloned assembly is disposed; the original module and its assembly stay
            // untouched.
            if (m_scriptAssembly != null)
            {
                m_scriptAssembly.Dispose();
            }
        }

        #endregion

        #region --- Data --------------------------

        private BoundValueBasedScriptModule m_module;
        private ScriptAssembly m_scriptAssembly;

        /// <summary>
        /// Показывать ли MessageBox'ы ошибок при компиляции скрипта.
        /// </summary>
        private bool m_showErrorMessageBoxes = true;

        #endregion
    }
}
