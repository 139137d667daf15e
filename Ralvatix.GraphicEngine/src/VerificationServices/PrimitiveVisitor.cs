using System.Collections.Generic;
using System.Collections;

using Ralvatix.GraphicEngine.Resources;
using Ralvatix.Tools.VerificationServices;

namespace Ralvatix.GraphicEngine.VerificationServices
{
    /// <summary>
    /// Visitor to the Primitive.
    /// </summary>
    public class PrimitiveVisitor : Visitor
    {
        /// <summary>
        /// The general logic of the verification.
        /// </summary>
        /// <param name="target"><paramref name="target"/> that will be visited.</param>
        /// <param name="group">The group that possess the errors.</param>
        protected override void CheckChildren(object target, TroubleGroup group)
        {
            // The base class runs first, then the script module, then any items, so troubles are
            // added to the group in that order.
            base.CheckChildren(target, group);
            Primitive primitive = (Primitive) target;

            // The script module is wrapped in a one-element array so it goes through the same
            // list-based visiting as the other children.
            VisitChildren(new object[]{primitive.ScriptModule}, group);

            // Items are visited only for container primitives. Items is cast to IList, so it must
            // implement that interface.
            if (primitive.IsContainer)
            {
                VisitChildren((IList)primitive.Items, group);
            }
        }
    }
}
