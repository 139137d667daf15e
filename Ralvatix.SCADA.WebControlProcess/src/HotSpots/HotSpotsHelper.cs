/*
 * Adds an extension that turns a reaction into a hot-spot action by picking a builder for its
 * algorithm and primitive, then running that builder.
 */
using Ralvatix.GraphicEngine;
using Ralvatix.GraphicEngine.Algorithms;
using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.SCADA.WebControl.Lib;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    public static class HotSpotsHelper
    {
		public static Action BuildAction(this Reaction reaction, IPrimitiveProperty primitive, RequestParams requestParams)
        {
            // The primitive is cast to DynamicPrimitive, so any other IPrimitiveProperty
            // implementation fails the cast here.
            var primitiveBuilder = PrimitiveHotSpotActionBuilder.Create(reaction.Algorithm, (DynamicPrimitive)primitive);
            return primitiveBuilder.BuildAction(reaction.Algorithm, (DynamicPrimitive)primitive, requestParams);
        }
    }
}
