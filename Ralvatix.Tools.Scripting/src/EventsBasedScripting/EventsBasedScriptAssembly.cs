using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Ralvatix.Tools.CustomSerialize;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.EventsBasedScripting
{
    /// <summary>
    /// an Assembly containing namespaces and Event classes
    /// </summary>
    [ Serializable() ]    
    public class EventsBasedScriptAssembly : StandartScriptAssembly
    {
        #region [ ctor's ]

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public EventsBasedScriptAssembly() : base() {}

        /// <summary>
        /// Contracted Constructor,
        /// required by the serialization mechanism.
        /// </summary>
        protected EventsBasedScriptAssembly(SerializationInfo info, StreamingContext context) : base(info, context)
        { }

        /// <summary>
        /// Custom Serialization constructor, fills the
        /// non-serializable members of the StandartScriptAssembly.
        /// </summary>
        protected EventsBasedScriptAssembly(ICustomDeserializer deserializer) : base(deserializer)
        {}

        #endregion

        #region [ ICustomSerializable ]

        /// <summary>
        /// Loads the EventsBasedScriptAssembly instance from an ICustomDeserializer instance.
        /// </summary>
        public static new object Load(ICustomDeserializer deserializer)
        {
            Constraints.CheckNotNull(deserializer, "deserializer");
            // The constructor is protected, so this static Load, which hides the base one, is the
            // public way to obtain this type from a deserializer.
            EventsBasedScriptAssembly result = new EventsBasedScriptAssembly(deserializer);
            // Nothing else in this loading path calls OnDeserialization, so it is called here to
            // finish restoring the instance before it is returned.
            result.OnDeserialization(null);
            return result;
        }

        #endregion
        
        #region [ overridden functions ]

        public override void AddModule(ScriptModule scriptModule) {
            // Checked first because GetType below would throw on null.
            Constraints.CheckNotNull(scriptModule, "scriptModule");
            // Uses the runtime type, so subclasses of EventsBasedScriptModule are accepted and all
            // other modules are rejected before reaching the base list.
            Constraints.CheckInheritance(scriptModule.GetType(), "scriptModule", typeof(EventsBasedScriptModule));

            base.AddModule(scriptModule);
        }
 
        #endregion    
    }
}
