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
        /// Переход на рабочий стол
        /// </summary>
        Return = 4,
        /// <summary>
        /// Другой регион рабочего стола
        /// </summary>
        RunAsScript = 5
    }
}
