using System.Collections;

using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.GraphicEngine.Algorithms
{
    /// <summary>
    /// Visitor to reactions.
    /// </summary>
    public class ReactionVisitor : Visitor
    {
        /// <summary>
        /// The general logic of the verification.
        /// </summary>
        /// <param name="target"><paramref name="target"/> that will be visited.</param>
        /// <param name="group">The group that possess the errors.</param>
        protected override void CheckChildren(object target, TroubleGroup group)
        {

            #region Verify if it is possible work with this

            // The cast below throws if the target is not a Reaction. Unlike ReactionRule, this
            // visitor does not filter by type.
            base.CheckChildren(target, group);
            Reaction reaction = (Reaction)target;

            #endregion

            #region Check the algorithm

            // A missing algorithm is only skipped here; ReactionRule is what reports it as a
            // trouble.
            if (reaction.Algorithm != null)
            {

                // Gives readability
                //
                ArrayList reactions = new ArrayList();
                // VisitChildren takes a list, so the single algorithm is wrapped in one.
                reactions.Add(reaction.Algorithm);

                // Calls verification
                VisitChildren(reactions, group);
            }

            #endregion

        }// CheckChildren

    }// End ReactionVisitor class

}// End Algorithms name
