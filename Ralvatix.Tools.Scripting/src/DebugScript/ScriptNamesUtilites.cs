/*
 * Builds the list of algorithm names to debug for a script module. GetScriptsName accepts only an
 * EventsBasedScriptModule, has GetChildsFullName walk the module's client tree for Algorithm nodes
 * that have a matching breakpoint, and prefixes each name found with the module's full name.
 * GetScriptsName returns null, never an empty list, when the input has the wrong type or nothing
 * qualifies.
 */
using System.Collections.Generic;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.Tools.Scripting.EventsBasedScripting;
using Ralvatix.Tools.TreeWalking;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Статический класс для выполнения некоторых действий над скриптами
    /// </summary>
    public static class ScriptNamesUtilites
    {
        #region public static List<AlgoritmInfo> GetScriptsName(ScriptModule module)
        /// <summary>
        /// Получить полные имена скриптов
        /// </summary>
        public static List<AlgoritmInfo> GetScriptsName(ScriptModule module)
        {
            // A null module and a module of another type both give null.
            EventsBasedScriptModule eventsBasedScriptModule = module as EventsBasedScriptModule;
            if (module == null || eventsBasedScriptModule == null)
            {
                return null;
            }
            // Only algorithms that have breakpoints are returned. GetChildsFullName returns null
            // when the client is not IVisitable, and null is then returned here as well.
            List<AlgoritmInfo> namesInfo = GetChildsFullName(eventsBasedScriptModule.Client);

            if (namesInfo == null || namesInfo.Count == 0)
            {
                return null;
            }

            List<AlgoritmInfo> scriptsFullName = new List<AlgoritmInfo>();

            //Prefiks - Контейнер.КонтейнерИзнутри.
            string prefiks = NameUtilities.GetFullName(eventsBasedScriptModule);
            foreach (AlgoritmInfo info in namesInfo)
            {
                // Example: module full name "M" and found name "A.Alg1" give FullName "M.A.Alg1",
                // while NameInScript is kept as found.
                AlgoritmInfo script = new AlgoritmInfo
                {
                    FullName = prefiks + "." + info.FullName,
                    NameInScript = info.NameInScript
                };
                scriptsFullName.Add(script);
            }

            return scriptsFullName;
        }
        #endregion


        #region private static List<AlgoritmInfo> GetChildsFullName(object target)
        /// <summary>
        /// Найти имена скриптов, в которых устанавливались точки отладки, и
        /// вернуть их в виде списка.
        /// </summary>
        private static List<AlgoritmInfo> GetChildsFullName(object target)
        {
            IVisitable temporary = target as IVisitable;
            if (temporary == null)
            {
                return null;
            }
            List<AlgoritmInfo> fullNames = new List<AlgoritmInfo>();
            SimpleTreeWalkerVisitor fieldsInfo = new SimpleTreeWalkerVisitor(VisitorWalkDirection.Down);
            // The visitor walks down from the client and gathers the elements that match the
            // Algorithm target type into TreeElements.
            fieldsInfo.TargetTypes.Add(typeof(Algorithm));
            temporary.AcceptVisitor(fieldsInfo);
            foreach (Algorithm alg in fieldsInfo.TreeElements)
            {
                // An algorithm is skipped when it has no client, no script module, or no
                // breakpoints in that module.
                if (alg.Client == null || alg.Client.ScriptModule == null)
                {
                    continue;
                }
                IList<Breakpoint> breakpoints = alg.Client.ScriptModule.Breakpoints;
                if (breakpoints == null || breakpoints.Count <= 0)
                {
                    continue;
                }
                // The match key is the last dot-separated segment of the owner's full name, or
                // DefaultName when there is no owner; for example, owner "Unit.Main.OnStart" gives
                // "OnStart".
                string name = string.Empty;
                if (alg.Owner != null)
                {
                    string[] subNames = alg.Owner.FullName.Split('.');
                    name = subNames[subNames.Length - 1];
                }
                else
                {
                    name = alg.DefaultName;
                }

                foreach (Breakpoint bp in breakpoints)
                {
                    if (string.IsNullOrEmpty(bp.AlgorithmName))
                    {
                        continue;
                    }
                    // A breakpoint matches when the last segment of its AlgorithmName equals that
                    // key, so "Other.OnStart" also matches "OnStart"; breakpoints with an empty
                    // name are ignored.
                    string[] subNames1 = bp.AlgorithmName.Split('.');
                    if (!name.Equals(subNames1[subNames1.Length - 1]))
                    {
                        continue;
                    }
                    string fullName = string.Empty;
                    if (alg.Owner != null)
                    {
                        fullName = alg.Owner.FullName;
                    }
                    else
                    {
                        fullName = alg.DefaultName;
                    }
                    // The owner's full name is stored, not just its last segment, and the break
                    // keeps each algorithm to one entry however many breakpoints match.
                    fullNames.Add(new AlgoritmInfo {FullName = fullName, NameInScript = alg.PropertyName});
                    break;
                }
            }
            return fullNames;
        }
        #endregion
    }
}
