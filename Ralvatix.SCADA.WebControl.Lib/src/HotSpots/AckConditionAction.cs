using System;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Квитирование состояния: реакция (полное имя примитива^идентификатор алгоритма) и нужен ли комментарий.
    /// </summary>
    [Serializable]
    public sealed class AckConditionAction : ActionBase
    {
        public AckConditionAction(string primitiveName, string reactionId, bool needComment)
            : base(primitiveName)
        {
            ReactionId = reactionId;
            NeedComment = needComment;
        }

        public string ReactionId { get; private set; }

        public bool NeedComment { get; private set; }
    }
}
