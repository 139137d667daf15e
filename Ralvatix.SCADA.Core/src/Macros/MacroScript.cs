/*
 * Runs the script modules of a macro as one unit. For each module a RunScript takes the module's
 * factory from shared compiled assembly data, creates the script instance, binds it to the project
 * item, and later runs it, asks it to stop and tears it down. MacroScript only forwards Run,
 * PendStop and Dispose to every runner in creation order. Exceptions from creating or tearing down
 * an instance are traced as warnings and not rethrown, so one failing module does not keep the
 * others from being created or disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Ralvatix.ObjectModel.AttributeManaging;
using Ralvatix.ObjectModel.Binding;
using Ralvatix.ObjectModel.ConditionManaging;
using Ralvatix.ObjectModel.NotificationManaging;
using Ralvatix.ObjectModel.PresentationManaging;
using Ralvatix.ObjectModel.ProjectManaging;
using Ralvatix.ObjectModel.ScriptManaging;
using Ralvatix.ObjectModel.TagManaging;
using Ralvatix.ObjectModel.Trees;
using Ralvatix.Tools;
using Ralvatix.Tools.Scripting;
using Ralvatix.Tools.Scripting.Arguments;

namespace Ralvatix.SCADA.Core.Macros
{
    internal sealed class MacroScript : IDisposable
    {
        #region Internal classes

        /// <summary>
        /// Wraps the instance of one script module for the length of a single macro run.
        /// </summary>
        private class RunScript : IDisposable
        {
            private readonly IArgumentEngine m_arguments;
            private readonly IStandartScript m_instance;

            public RunScript(ScriptAssemblySharedData data, ScriptModule module, IProjectItem element)
            {
                // Failures here are only traced, so a runner may keep a null instance, which Run
                // and PendStop then skip.
                try
                {
                    m_arguments = module.ArgumentEngine;
                    // The argument engine is prepared before the instance is created, and Dispose
                    // later calls AfterStop on it even when no instance was made.
                    m_arguments.BeforeRun();

                    CreateAction<Object> act;
                    Dictionary<String, CreateAction<Object>> factories = data.ModuleFactories;
                    // Only a module that has a factory under its name gets an instance; a missing
                    // dictionary or name leaves m_instance null without any trace.
                    if (factories != null && factories.TryGetValue(module.Name, out act))
                    {
                        m_instance = (IStandartScript) act();
                        var ms = (IMacroScript) m_instance;
                        // InitializeScript binds the project item first, then _RalvatixScriptLoad
                        // hands the module to the instance.
                        ms.InitializeScript(element);
                        m_instance._RalvatixScriptLoad(module);
                    }
                }
                catch (Exception ex)
                {
                    ScriptingLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
                }
            }

            public void Run()
            {
                if (m_instance == null)
                {
                    return;
                }
                var ms = (IMacroScript) m_instance;
                // Running means a single OnAttributeChanged call with null, so the script body
                // runs once with no triggering attribute.
                ms.OnAttributeChanged(null);
            }

            public void PendStop()
            {
                if (m_instance == null)
                {
                    return;
                }
                var ms = (IMacroScript) m_instance;
                ms.PendStop();
            }

            /// <summary>
            /// _Stop runs before AfterStop inside one try, so an exception from _Stop is traced and
            /// AfterStop is not reached.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    if (m_instance != null)
                    {
                        m_instance._Stop();
                    }
                    m_arguments.AfterStop();
                }
                catch (Exception ex)
                {
                    ScriptingLog.Trace.TraceData(TraceEventType.Warning, 0, ex);
                }
            }
        }

        #endregion

        private readonly List<RunScript> m_startedScripts = new List<RunScript>();

        /// <summary>
        /// Creates one runner per module in enumeration order; failures inside a runner's
        /// constructor are traced there and do not stop the loop.
        /// </summary>
        public MacroScript(IEnumerable<ScriptModule> modules, ScriptAssemblySharedData data, IProjectItem element)
        {
            m_startedScripts.Clear();

            foreach (ScriptModule module in modules)
            {
                m_startedScripts.Add(new RunScript(data, module, element));
            }
        }

        public void Run()
        {
            foreach (RunScript runningScripts in m_startedScripts)
            {
                runningScripts.Run();
            }
        }

        public void PendStop()
        {
            foreach (RunScript runningScripts in m_startedScripts)
            {
                runningScripts.PendStop();
            }
        }

        /// <summary>
        /// Disposes every runner and then empties the list, so a second Dispose finds nothing to
        /// do.
        /// </summary>
        public void Dispose()
        {
            foreach (RunScript runningScripts in m_startedScripts)
            {
                runningScripts.Dispose();
            }
            m_startedScripts.Clear();
        }
    }
}
