using Ralvatix.GraphicEngine;
using Ralvatix.Tools.Scripting.Algorithms;
using Ralvatix.SCADA.WebControl.Lib.HotSpots;

namespace Ralvatix.SCADA.WebControl.Process.HotSpots
{
    using Action = Lib.HotSpots.Action;
    using Lib;

    /// <summary>
    /// Построитель действий требуещих нажатия
    /// </summary>
    public class ClickActionBulder : ActionBuilderBase
    {
        /// <summary>
        /// Построить действие в виде класса, который будет отражен на WEB-странице
        /// </summary>
        /// <param name="algorithm">Построитель указывает, какой алгоритм конвертировать</param>
        /// <param name="primitive">К какому примитиву должен быть применен алгоритм</param>
        /// <param name="requestParams">параметры запроса</param>
        /// <returns>Готовое к применению действие</returns>
        public override Action BuildAction(Algorithm algorithm, DynamicPrimitive primitive, RequestParams requestParams)
        {
           // Any algorithm type is accepted; it must be non-null, as its Id is read.
           Lib.HotSpots.ClickApplyActionNow action = new Lib.HotSpots.ClickApplyActionNow();
            action.Parameters["ReactionId"] = algorithm.Id;
            action.Parameters["PrimitiveFullName"] = primitive.FullName;
            return action;
        }

        public override ActionBase Create(Algorithm algorithm, DynamicPrimitive primitive)
        {
            // The zone carries only the primitive full name, unlike AckConditionAction, which also
            // encodes the reaction id.
            return new ClickAction(primitive.FullName);
        }
    }

}
