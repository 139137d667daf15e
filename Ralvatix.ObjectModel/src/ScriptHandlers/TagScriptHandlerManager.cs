/*
 * Binds one tag-script assembly to a project item: modules are added to and removed from it, and
 * its running handler scripts are looked up per tag descriptor type. When the item is created, the
 * assembly is compiled if needed and then run, and when the item stops, the assembly is stopped.
 * Serialization stores the assembly under the "ScriptAssembly" key, compiling it first if needed,
 * and a deserialized assembly starts out clean.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Utilities;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Ralvatix.ObjectModel.ScriptHandlers
{
    [Serializable]
    internal class TagScriptHandlerManager : ProjectItemBoundObject
    {
        /// <summary>
        /// A new manager owns an empty, uncompiled assembly, which is compiled and run on the
        /// Creating transition.
        /// </summary>
        public TagScriptHandlerManager()
        {
            m_scriptAssembly = new TagScriptHandlerScriptAssembly();
        }

        protected TagScriptHandlerManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");
            m_scriptAssembly = (TagScriptHandlerScriptAssembly)info.GetValue("ScriptAssembly", typeof(TagScriptHandlerScriptAssembly));
            // Cleared so that loading a project does not by itself report unsaved changes through
            // IsDirty.
            m_scriptAssembly.IsDirty = false;
        }

        /// <summary>
        /// Dirty when either the assembly or the base item has changes, so module edits count as
        /// unsaved project changes.
        /// </summary>
        public override bool IsDirty
        {
            get
            {
                if (m_scriptAssembly.IsDirty) return true;
                return base.IsDirty;
            }

        }
        public IDictionary<String, IHandlerScript[]> GetHandlerScripts(Ralvatix.ObjectModel.TagManaging.TagDescriptorType tagDescriptorType)
        {
            return m_scriptAssembly.GetHandlerScripts(tagDescriptorType);
        }

        public void AddModule(Ralvatix.Tools.Scripting.ScriptModule scriptModule)
        {
            m_scriptAssembly.AddModule(scriptModule);
        }

        public void RemoveModule(Ralvatix.Tools.Scripting.ScriptModule scriptModule)
        {
            m_scriptAssembly.RemoveModule(scriptModule);
        }

        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            if (state == ProjectItemState.Creating)
            {
                // IsCompiled is checked again after Compile, so a failed compile skips Run instead
                // of starting an uncompiled assembly.
                if (!m_scriptAssembly.IsCompiled) m_scriptAssembly.Compile();
                if (m_scriptAssembly.IsCompiled) m_scriptAssembly.Run();
            }
            // The Starting test is redundant once state equals Stopping; stopping happens only on
            // Stopping and only when the assembly is running.
            if (state != ProjectItemState.Starting && state == ProjectItemState.Stopping && m_scriptAssembly.IsRunning)
            {
                m_scriptAssembly.Stop();
            }
            base.OnDesignModeChanging(state);
        }

        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");

            if (!m_scriptAssembly.IsCompiled) m_scriptAssembly.Compile(false, false);
            // The dirty flag is cleared after compiling (its first compile adds the fixed
            // references, which marks the assembly changed), so the stored assembly is saved as clean.
            m_scriptAssembly.IsDirty = false;
            info.AddValue("ScriptAssembly", m_scriptAssembly);
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Only a request for this manager's own type is answered; every other type yields null
        /// without consulting the base implementation.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(TagScriptHandlerManager))
            {
                return this;
            }
            return null;
        }

        public static readonly Guid Id = new Guid(0x4e5916be, 0x865e, 0x4aa8, 0xbf, 0xf0, 0xa8, 0xa7, 0x65, 0x6e, 0x3c, 0x07);

        private readonly TagScriptHandlerScriptAssembly m_scriptAssembly;
    }
}
