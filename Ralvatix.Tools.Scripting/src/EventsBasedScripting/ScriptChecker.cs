/*
 * Checks a piece of script code by compiling it as the body of a handler for this class's own
 * FakeEvent, inside a private copy of the caller's module and assembly. The constructor builds
 * that copy: it clones the module, clones the module's assembly (or makes a new one with
 * System.Drawing and System.Windows.Forms references), empties both of their old modules and event
 * sources, and binds the fake event. SetScriptCode must be called before either Validate overload.
 * Validate() compiles and exposes the result through ScriptError, while Validate(Guid) hands the
 * module to the shared verify manager. Dispose disposes the private assembly.
 */
using System;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.Scripting.VerificationServices;

namespace Ralvatix.Tools.Scripting.EventsBasedScripting
{
    /// <summary>
    /// Checks script code by compiling it as an event handler of a temporary module
    /// </summary>
    public sealed class ScriptChecker : IScriptChecker, IDisposable
    {
        #region Fields
        private readonly EventsBasedScriptModule m_module;
        private readonly EventsBasedScriptAssembly m_scriptAssembly;
        public event EventHandler FakeEvent;
        private bool m_showErrorMessageBoxes = true;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public ScriptChecker(ScriptModule module)
        {
            Constraints.CheckNotNull(module, "module");

            // Works on a clone, so the event sources removed below are removed from the copy
            // rather than from the passed module.
            m_module = (EventsBasedScriptModule)module.Clone();
            if (module.ScriptAssembly == null)
            {
                m_scriptAssembly = new EventsBasedScriptAssembly();
                m_scriptAssembly.AddReference("System.Drawing.dll");
                m_scriptAssembly.AddReference("System.Windows.Forms.dll");
            }
            else
            {
                m_scriptAssembly = (EventsBasedScriptAssembly)module.ScriptAssembly.Clone();
            }
            // Clears any modules carried over from the cloned assembly, so only the checker's
            // module is compiled.
            m_scriptAssembly.RemoveModules();
            m_module.Client = module.Client;
            m_module.RemoveEventSources();
            m_scriptAssembly.AddModule(m_module);
            // The source name, "FakeEvent" and the handler name here must match the three strings
            // in SetScriptCode; otherwise the code would be set on a handler that is not bound.
            m_module.AddEventSource("sourceName", typeof(ScriptChecker));
            m_module.AddEventHandler("sourceName", "FakeEvent", "eventHandlerName");
        }
        #region IScriptChecker Members

        public ScriptError ScriptError
        {
            get { return m_scriptAssembly.ScriptError; }
        }

        #endregion

        #region IScriptChecker Members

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

        #endregion

        #region IScriptChecker Members

        public bool Validate()
        {
            // The second argument is always true; compile errors are then read through the
            // ScriptError property.
            return m_scriptAssembly.Compile(m_showErrorMessageBoxes, true);
        }

        public void Validate(Guid targetId)
        {
            // Does not compile here; the module is queued under targetId with the singleton verify
            // manager.
            ScriptVerifyManager.Instance.AddScriptModule(targetId, m_module);
        }

        public void SetScriptCode(string code)
        {
            m_module.SetEventHandlerScript("sourceName", "FakeEvent", "eventHandlerName", code);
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
