using System.Collections;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.GraphicEngine.VerificationServices
{
    /// <summary>
    /// Visitor to the Transformations.
    /// </summary>
    public class TransformationVisitor : Visitor
    {
        /// <summary>
        /// The general logic of the verification.
        /// </summary>
        /// <param name="target"><paramref name="target"/> that will be visited.</param>
        /// <param name="group">The group that possess the errors.</param>
        protected override void CheckChildren(object target, TroubleGroup group)
        {

            #region Verify if it is possible work with this

            // The cast throws if the target is not a Transformation.
            base.CheckChildren(target, group);
            Transformation transformation = (Transformation) target;

            #endregion
            
            #region Check the algorithm

            // A transformation without an algorithm is skipped silently, and no trouble is added
            // here.
            if (transformation.Algorithm != null)
            {

                // Gives readability
                //
                ArrayList reactions = new ArrayList();
                // The list is named reactions but holds the transformation's algorithm. It is
                // wrapped because VisitChildren takes a list.
                reactions.Add(transformation.Algorithm);

                // Calls verification
                VisitChildren(reactions, group);
            }

            #endregion

        }
    }

}
