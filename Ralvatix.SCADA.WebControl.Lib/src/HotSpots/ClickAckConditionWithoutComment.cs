using System;

namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{
    /// <summary>
    /// Квитирование состояния без ввода комментария: выполняется сервером сразу по щелчку.
    /// </summary>
    [Serializable]
    public sealed class ClickAckConditionWithoutComment : ClickApplyActionNow
    {
    }
}
