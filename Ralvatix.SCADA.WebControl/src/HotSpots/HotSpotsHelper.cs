using Ralvatix.GraphicEngine.Algorithms.Reactions;
using Ralvatix.GraphicEngine;
using Ralvatix.SCADA.WebControl.Lib;

namespace Ralvatix.SCADA.WebControl.HotSpots
{
    /// <summary>
    /// Клас для работы с Реакциями на мнемосхеме(часть используется для колбэков).
    /// </summary>
    public static class HotSpotsHelper
    {
        /// <summary>
        /// Метод для создания действий по Реакции
        /// </summary>
        public static Lib.HotSpots.Action BuildAction(this Reaction reaction, IPrimitiveProperty primitive, RequestParams requestParams)
        {
            // The builder is picked from the reaction's algorithm; the cast throws
            // InvalidCastException if the primitive is not a DynamicPrimitive.
            var builder = PrimitiveHotSpotActionBuilder.Create(reaction.Algorithm, (DynamicPrimitive)primitive);
            return builder.BuildAction(reaction.Algorithm, (DynamicPrimitive)primitive, requestParams);
        }
    }
}
