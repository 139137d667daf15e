using System.Text;

using Ralvatix.Tools.Scripting.Arguments;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.GraphicEngine.Algorithms
{
    /// <summary>
    /// Verifies the integrity of the reactions.
    /// </summary>
    public class ReactionRule : Rule
    {
        /// <summary>
        /// The logic of the rule.
        /// </summary>
        /// <param name="target">The object that will applied the rule.</param>
        /// <param name="group">Inside this group it is inserted the <see cref="Trouble">Troubles</see>.</param>
        protected override void Check(object target, TroubleGroup group)
        {

            // Targets that are not a Reaction are ignored without adding any trouble.
            Reaction reaction = target as Reaction;

            if (reaction == null) return;

            // A reaction without a Client gives an empty path. The resulting text, for example a
            // local path followed by the Reaction label, prefixes each trouble message.
            string path = reaction.Client?.GetPath(Ralvatix.Tools.Scripting.PathType.Name);
            StringBuilder builder = new StringBuilder();
            builder.Append(path);

            builder.Append("." + Strings.Reaction);

            // The missing-algorithm check and the missing-events check are independent, so a
            // single reaction can add both troubles.
            if (reaction.Algorithm == null)
            {
                string message = builder + @": " + Strings.Trouble_ReactionNoHaveAlgorithm_desc;
                group.Troubles.Add(new Trouble(Strings.Trouble_ReactionNoHaveAlgorithm, Strings.Trouble_ReactionNoHaveAlgorithm_desc, message));

            }
            // Events must not be null; only an empty collection is reported.
            if (reaction.Events.Count == 0)
            {
                string message = builder + @": " + Strings.Trouble_ReactionNoHaveEvents_desc;
                group.Troubles.Add(new Trouble(Strings.Trouble_ReactionNoHaveEvents, Strings.Trouble_ReactionNoHaveEvents_desc, message));
            }

            // Besides checking, this rule changes state: it clears every IsStartScript flag in the
            // client's script module.
            if (reaction.Client != null)
            {
                Ralvatix.Tools.Scripting.ScriptModule scriptModule = reaction.Client.ScriptModule;

                if (scriptModule != null)
                {
                    bool isDirty = false;
                    ArgumentEngine argumentEngine = (ArgumentEngine)scriptModule.ArgumentEngine;

                    if (argumentEngine != null)
                    {
                        if (argumentEngine.Arguments != null)
                        {
                            foreach (Argument argument in argumentEngine.Arguments)
                            {
                                if (argument.IsStartScript)
                                {
                                    argument.IsStartScript = false;
                                    isDirty = true;
                                }
                            }
                        }

                    }
                    // The module is marked dirty only when a flag actually changed, and IsDirty is
                    // never reset to false here.
                    if (isDirty) scriptModule.IsDirty = isDirty;
                }
            }
        }
    }
}
