using System;


namespace Ralvatix.SCADA.WebControl.Lib.HotSpots
{

    /// <summary>
    /// Цель перехода
    /// </summary>
    [CLSCompliant(false)]
    public enum NavigateTarget
    {
        /// <summary>
        /// Текущий фрейм
        /// </summary>
        _self = 0,
        /// <summary>
        /// Новый фрейм
        /// </summary>
        _blank = 1,
        /// <summary>
        /// Верхний фрейм
        /// </summary>
        _top = 2,
        /// <summary>
        /// Цель перехода
        /// </summary>
        _target = 3,
        /// <summary>
        /// Текущий регион (старые построители действий)
        /// </summary>
        CurrentRegion = _self,
        Self = _self,
        /// <summary>
        /// Новое окно (старые построители действий)
        /// </summary>
        NewWindow = _blank,
        Blank = _blank,
        /// <summary>
        /// Переход на рабочий стол (старые построители действий)
        /// </summary>
        Desktop = 4,
        Return = Desktop,
        /// <summary>
        /// Другой регион рабочего стола (старые построители действий)
        /// </summary>
        OtherRegion = 5,
        RunAsScript = OtherRegion
    }
}
