/*
 * Owns a bound-value-based script assembly for a project item and ties its life cycle to
 * design-mode changes. When the state becomes Starting, the assembly is compiled if needed and
 * then run; when it becomes Stopping, a running assembly is stopped. Modules are added and removed
 * directly on the assembly. The assembly is serialized under the "ScriptAssembly" key and restored
 * from it, and its dirty flag is folded into the item's own.
 */
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.Tools.Scripting;
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using Ralvatix.Tools.Scripting.BoundValueBasedScripting;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.ObjectModel.ScriptManaging
{
    [Serializable]
    public class TaggedObjectScriptManager : ProjectItemBoundObject
    {
        public static readonly Guid Id = new Guid("98b3e58d-d26e-42a7-94b4-df9e744fb77d");
        /// <summary>
        /// Created in both constructors and never replaced, so members can use it without a null
        /// check.
        /// </summary>
        private readonly BoundValueBasedScriptAssembly m_scriptAssembly;

        public TaggedObjectScriptManager() : base()
        {
            m_scriptAssembly = new BoundValueBasedScriptAssembly();
        }

        protected TaggedObjectScriptManager(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            Constraints.CheckNotNull(info, "info");

            m_scriptAssembly = (BoundValueBasedScriptAssembly)info.GetValue("ScriptAssembly", typeof(BoundValueBasedScriptAssembly));
            // Cleared after loading so that a freshly deserialized item does not report itself as
            // changed.
            m_scriptAssembly.IsDirty = false;
        }

        public override bool IsDirty
        {
            get
            {
                // The item counts as changed if either the script assembly or the base state is
                // dirty.
                if (m_scriptAssembly.IsDirty) return true;
                return base.IsDirty;
            }
        }

        public void AddModule(ScriptModule scriptModule)
        {
            m_scriptAssembly.AddModule(scriptModule);
        }

        public void RemoveModule(ScriptModule scriptModule)
        {
            m_scriptAssembly.RemoveModule(scriptModule);
        }

        protected override void OnDesignModeChanging(ProjectItemState state)
        {
            if (state == ProjectItemState.Starting)
            {
                if (!m_scriptAssembly.IsCompiled)
                {
                    m_scriptAssembly.Compile();
                }
                // IsCompiled is read again rather than assumed, so Run is skipped when Compile
                // leaves the assembly uncompiled.
                if (m_scriptAssembly.IsCompiled)
                {
                    m_scriptAssembly.Run();
                }
            }
            else if (state == ProjectItemState.Stopping)
            {
                // Stop is only called on a running assembly, so a Stopping change after a failed
                // compile does nothing here.
                if (m_scriptAssembly.IsRunning)
                {
                    m_scriptAssembly.Stop();
                }
            }
            // The base class is notified after the scripts have been started or stopped.
            base.OnDesignModeChanging (state);
        }

        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            Constraints.CheckNotNull(info, "info");
           
            if (!m_scriptAssembly.IsCompiled)
            {
                // Only an uncompiled assembly is compiled before being stored. This uses the
                // two-argument overload with both flags false, not the parameterless Compile used
                // on Starting.
                m_scriptAssembly.Compile(false, false);
            }
            // Cleared after compiling (its first compile adds the fixed references, which marks
            // the assembly changed), so being saved marks the assembly as unchanged.
            m_scriptAssembly.IsDirty = false;
            info.AddValue("ScriptAssembly", m_scriptAssembly);

            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Answers only a request for this class itself. Every other service type gets null, and
        /// the base class is not asked.
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(TaggedObjectScriptManager))
            {
                return this;
            }
            return null;
        }
    }
}
