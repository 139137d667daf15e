/*
 * Compiles the script modules of tag script handlers into one assembly and, while it runs, holds
 * one script instance per handler. Run loads the compiled assembly, creates an instance for each
 * handler through the module factories, then starts the base assembly. Stop drops the instances
 * before stopping. GetHandlerScripts groups those instances by attribute name, so it only returns
 * scripts while the assembly is running.
 */
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.Tools;
using Ralvatix.Tools.Collections;
using Ralvatix.Tools.Logging;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Ralvatix.ObjectModel.ScriptHandlers
{
    [Serializable]
    class TagScriptHandlerScriptAssembly: ScriptAssembly
    {
        public TagScriptHandlerScriptAssembly()
            : base()
        { }

        protected TagScriptHandlerScriptAssembly(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// Fixed short type name handed to the base assembly class.
        /// </summary>
        protected override string ScriptLoaderTypeShortName
        {
            get
            {
            
            return "_ScriptFactory"; 
            }
        }

        /// <summary>
        /// Maps an attribute name to the running scripts of the handlers that declare a
        /// start-script argument with exactly that name. For example, attribute "Level" matched by
        /// two handlers, one of whose factory calls failed, maps to a one-element array. An
        /// attribute no handler matches gets no key, while a matched attribute still gets a key
        /// with an empty array when the assembly is not running.
        /// </summary>
        public IDictionary<String, IHandlerScript[]> GetHandlerScripts(Ralvatix.ObjectModel.TagManaging.TagDescriptorType tagDescriptorType)
        {
            Dictionary<String, IHandlerScript[]> s = new Dictionary<String, IHandlerScript[]>(tagDescriptorType.AttributeDescriptors.Count);
            foreach (AttributeDescriptor attributeDescriptor in  tagDescriptorType.AttributeDescriptors)
            {
                List<IHandlerScript> sc = new List<IHandlerScript>(tagDescriptorType.TagScriptHandlers.Count);
                List<TagScriptHandler> tagScriptHandlerList = new List<TagScriptHandler>(tagDescriptorType.TagScriptHandlers.Count);
                foreach (TagScriptHandler tagScriptHandler in tagDescriptorType.TagScriptHandlers)
                {
                    IEnumerable<Ralvatix.Tools.Scripting.Arguments.Argument> arguments = tagScriptHandler.ScriptModule.ArgumentEngine.Arguments;
                    // One matching argument is enough; the break keeps a handler from being listed
                    // twice for the same attribute.
                    foreach (Argument argument in arguments)
                    {
                        if (argument.Name.Equals(attributeDescriptor.Name) && argument.IsStartScript)
                        {
                            tagScriptHandlerList.Add(tagScriptHandler);
                            break;
                        }
                    }
                }

                foreach (TagScriptHandler tagScriptHandler in tagScriptHandlerList)
                {
                    RunScript value;
                    if (m_startedScripts.TryGetValue(tagScriptHandler, out value))
                        if (value.HandlerScript != null)
                            sc.Add(value.HandlerScript);
                }
                if (tagScriptHandlerList.Count > 0)
                    s.Add(attributeDescriptor.Name, sc.ToArray());
            }
            return s;
        }
        
        public override Boolean Run()
        {
            if (IsRunning) throw new ScriptingException(Ralvatix.ObjectModel.Resources.Strings.ScriptAssemblyIsRunning);
            if (!SharedData.LoadAssembly(AppDomain.CurrentDomain))
            {
                Log.System.TraceData(TraceEventType.Warning, 0, "Запускается скриптовая сборка, компиляция которой прошла неудачно", Name);
                return false;
            }

            // Cleared before filling so that instances from an earlier run are not kept.
            m_startedScripts.Clear();

            using (IEnumerator<ScriptModule> enumerator = ((IEnumerable<ScriptModule>)GetModules()).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    ScriptModule current = enumerator.Current;
                    // Every module's client is cast to TagScriptHandler, so a module with another
                    // client type throws here. Several modules of one handler produce a single
                    // instance, taken from the first of them.
                    TagScriptHandler tagScriptHandler = (TagScriptHandler)current.Client;
                    if (! m_startedScripts.ContainsKey(tagScriptHandler))
                        m_startedScripts.Add(tagScriptHandler, new RunScript(this,current) );
                }
            }

            // The instances are created before the base run starts.
            return base.Run();
        }

        public override void Stop()
        {
            if (!IsRunning) return;

            m_startedScripts.Clear();
            
            base.Stop();
        }

        private readonly IDictionary<TagScriptHandler,RunScript> m_startedScripts = new Dictionary<TagScriptHandler,RunScript>();

         private class RunScript
        {
            /// <summary>
            /// Looks up the factory by module name. A missing factory table, a missing name, or an
            /// exception from the factory (logged as a warning) leaves HandlerScript null, and
            /// GetHandlerScripts skips such handlers.
            /// </summary>
            public RunScript(TagScriptHandlerScriptAssembly assembly,ScriptModule module)
            {
                try
                {
                    Dictionary<string, CreateAction<object>> collection = assembly.SharedData.ModuleFactories;

                    CreateAction<object> createAction;
                    if (collection != null && collection.TryGetValue(module.Name, out createAction))
                    {
                        m_handlerScript = (IHandlerScript)createAction();
                    }
                }
                catch (Exception exception)
                { Ralvatix.Tools.Logging.Log.System.TraceData(TraceEventType.Warning, 0, exception); }
            }

            public IHandlerScript HandlerScript
            {
                get { return m_handlerScript; }
            }

            private readonly IHandlerScript m_handlerScript;
        }

    }
}
