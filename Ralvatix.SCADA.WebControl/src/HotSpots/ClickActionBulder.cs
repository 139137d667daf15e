/*
 * Supplies the two click-action forms for a primitive: BuildAction fills a ClickApplyActionNow
 * with the reaction id and the primitive's full name, while Create identifies a ClickAction by the
 * full name alone.
 */
namespace Ralvatix.SCADA.WebControl.HotSpots
{
    using Ralvatix.GraphicEngine;
    using Ralvatix.SCADA.WebControl.Lib;
    using Ralvatix.SCADA.WebControl.Lib.HotSpots;
    using Ralvatix.Tools.Scripting.Algorithms;

    public class ClickActionBulder : ActionBuilderBase
    {
        public override Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
        {
            ClickApplyActionNow action;
            action = new ClickApplyActionNow();
            action.Parameters["ReactionId"] = algorithm.Id;
            action.Parameters["PrimitiveFullName"] = primitive.FullName;
            return action;
        }
        public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            ActionBase action;
            action = new ClickAction(primitive.FullName);
            return action;
        }
    }
}
