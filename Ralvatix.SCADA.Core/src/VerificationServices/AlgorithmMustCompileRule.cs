/*
 * Compiles an algorithm's script through the base script-module rule and turns the resulting
 * errors into troubles. Check works on a clone of the client's script module and tags the run with
 * a fresh Guid, kept in m_algorithmsId. It then hands the module, the id and the script text to
 * the base. ParseErrors must follow Check for the same algorithm, because it uses that Guid to
 * fetch the verified module and its errors. Clear resets both the base state and the map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvatix.Tools.Utilities;
using Ralvatix.Tools.VerificationServices;
using Ralvatix.Tools.Scripting.Algorithms;
using System.Text;
using Ralvatix.GraphicEngine;

namespace Ralvatix.SCADA.Core.VerificationServices
{
    internal sealed class AlgorithmMustCompileRule : Tools.Scripting.VerificationServices.ScriptModuleMustCompileRule
    {
        /// <summary>
        /// Maps each checked algorithm to the module id of its latest compile, so a repeated Check
        /// overwrites the id. ParseErrors reads this map through the indexer, so an algorithm not
        /// checked since the last Clear throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Algorithm, Guid> m_algorithmsId = new Dictionary<Algorithm, Guid>();

        protected override void Check(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, nameof(target));
            Constraints.CheckNotNull(group, nameof(group));

            var algorithm = target as Algorithm;
            if (algorithm == null)
            {
                throw new ArgumentException(Resources.Strings.ArgumentInvalidType, nameof(target));
            }

            // The algorithm's own module is left untouched because only the clone is changed.
            // Client is set to the real client so that paths and context resolve as they do for
            // the original.
            var scriptModule = (Tools.Scripting.ScriptModule)algorithm.Client.ScriptModule.Clone();
            scriptModule.Client = algorithm.Client;
            if (algorithm.Client.ScriptModule.ScriptAssembly != null) {
                // The assembly clone is emptied of its modules and given only the cloned module.
                var assembly = (Tools.Scripting.ScriptAssembly)algorithm.Client.ScriptModule.ScriptAssembly.Clone();
                assembly.RemoveModules();
                assembly.AddModule(scriptModule);                
            }

            // For a user script owned by a transformation, the cloned module's arguments are
            // updated before the base check runs.
            if (algorithm.Owner is GraphicEngine.Transformation && algorithm is GraphicEngine.Algorithms.AlgorithmUserScript){
                Tools.Scripting.VerificationServices.VerifyTransrormationHelper.UpdateArguments(scriptModule, true);
            }

            var id = Guid.NewGuid();
            m_algorithmsId[algorithm] = id;
            // When the algorithm has an owner, the owner supplies the script text; otherwise the
            // algorithm generates its own.
            string code = algorithm.Owner != null ? algorithm.Owner.GetScript() : algorithm.GenerateScript();
            base.Check(scriptModule, id, code, group);
        }

        public override void ParseErrors(object target, TroubleGroup group)
        {
            Constraints.CheckNotNull(target, nameof(target));
            Constraints.CheckNotNull(group, nameof(group));

            var algorithm = target as Algorithm;
            if (algorithm == null)
            {
                throw new ArgumentException(Resources.Strings.ArgumentInvalidType, nameof(target));
            }

            // Falls back to the client's live module when the verify manager has no module stored
            // for this id.
            var scriptModule = Tools.Scripting.VerificationServices.ScriptVerifyManager.Instance.GetScriptModuleByModuleId(m_algorithmsId[algorithm]) ?? algorithm.Client.ScriptModule;
            var errors = Tools.Scripting.VerificationServices.ScriptVerifyManager.Instance.GetErrorsByModuleId(m_algorithmsId[algorithm]);
            // A null error list means there is nothing to report.
            if (errors == null)
            {
                return;
            }
            // The name prefix is built once per call as "path.OwnerFullName.DefaultName". The path
            // part is dropped when it is empty, and the owner part is dropped when there is no
            // owner.
            var stringBuilder = new StringBuilder();
            var str = scriptModule.Client.GetPath(Tools.Scripting.PathType.Full);
            if (!string.IsNullOrEmpty(str))
            {
                stringBuilder.Append(str);
                stringBuilder.Append(".");
            }
            if (algorithm.Owner != null)
            {
                stringBuilder.Append(algorithm.Owner.FullName);
                stringBuilder.Append(".");
            }
            stringBuilder.Append(algorithm.DefaultName);

            // Prefers a MnemoSchemePresentation from the client's owner and falls back to the
            // client's Context when that is a Presentation. The result decides which trouble type
            // is created below.
            ObjectModel.PresentationManaging.Presentation presentation = algorithm.Client.OwnerObject as Mnemoschemes.MnemoSchemePresentation;
            if (presentation == null)
            {
                presentation = algorithm.Client.Context as ObjectModel.PresentationManaging.Presentation;
            }
            var primitive = algorithm.Client as Primitive;

            foreach (var error in errors)
            {
                // An error is reported when its member fails the transformation argument check, or
                // when ProcessArgumentReadError returns true for it. Otherwise it is skipped.
                error.MemberName = Tools.Scripting.VerificationServices.ScriptVerifyManager.GetMemberNameOfScriptModule(scriptModule.Id, error.LDescription);
                if (!Tools.Scripting.VerificationServices.VerifyTransrormationHelper.CheckArguments(scriptModule, error.MemberName) ||
                        Tools.Scripting.VerificationServices.ScriptVerifyManager.ProcessArgumentReadError(error))
                {
                    var description = Tools.Scripting.VerificationServices.ScriptVerifyManager.ReplaceScriptModuleName(scriptModule.Id, error.LDescription);
                    var details = stringBuilder + ": " + description;
                    // Duplicates are matched on Details across the whole group. The same prefixed
                    // message is therefore added only once, even if it was produced by another
                    // run.
                    if (!group.Troubles.Any(item => item.Details == details))
                    {
                        // Three tiers: a primitive trouble for a mnemoscheme presentation with a
                        // primitive client, an algorithm trouble for any other presentation, and a
                        // plain trouble when no presentation was found.
                        if (presentation is Mnemoschemes.MnemoSchemePresentation && primitive != null)
                        {
                            group.Troubles.Add(new PrimitiveTrouble(
                                                error.IsWarning ? Resources.Strings.CSExprWarning : Resources.Strings.CSExpErr,
                                                description,
                                                details,
                                                error.IsWarning,
                                                (Mnemoschemes.MnemoSchemePresentation)presentation,
                                                primitive));
                        }
                        else if (presentation != null)
                        {
                            group.Troubles.Add(new AlgorithmMustCompileTrouble(
                                error.IsWarning ? Resources.Strings.CSExprWarning : Resources.Strings.CSExpErr,
                                description,
                                details,
                                error.IsWarning,
                                presentation,
                                algorithm));
                        }
                        else
                        {
                            group.Troubles.Add(new Trouble(
                                error.IsWarning ? Resources.Strings.CSExprWarning : Resources.Strings.CSExpErr,
                                description,
                                details,
                                error.IsWarning));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the base state and the id map together, so later ParseErrors calls need a new
        /// Check first.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            m_algorithmsId.Clear();
        }
    }
}
