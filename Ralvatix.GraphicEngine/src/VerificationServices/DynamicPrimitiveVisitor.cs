using System.Collections;
using System.Collections.Generic;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.GraphicEngine.VerificationServices
{
    /// <summary>
    /// Visitor to the case of dynamic primitive.
    /// </summary>
    public class DynamicPrimitiveVisitor : PrimitiveVisitor
    {
        /// <summary>
        /// The general logic of the verification.
        /// </summary>
        /// <param name="target"><paramref name="target"/> that will be visited.</param>
        /// <param name="group">The group that possess the errors.</param>
        protected override void CheckChildren(object target, TroubleGroup group)
        {
            // The base call already visits the script module and any items, so reactions and
            // transformations are checked after them.
            base.CheckChildren(target, group);
            DynamicPrimitive dynamicPrimitive = (DynamicPrimitive)target;

            // Reactions and Transformations are cast to IList, so each collection must implement
            // that interface.
            VisitChildren((IList)dynamicPrimitive.Reactions, group);
            VisitChildren((IList)dynamicPrimitive.Transformations, group);

        }
    }

}
