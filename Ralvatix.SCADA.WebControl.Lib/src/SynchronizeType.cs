using Ralvatix.SCADA.WebControl.Lib.Resources;

namespace Ralvatix.SCADA.WebControl.Lib
{
    /// <summary>
    /// Тип синхронизации траекторий
    /// </summary>
    public enum SynchronizeType
    {
        /// <summary>
        /// Синхронизация и по широте и по границам
        /// </summary>
        [LDisplayName("SynchronizeType_All")]
        All,
        /// <summary>
        /// Синхронизация только по временной оси
        /// </summary>
        [LDisplayName("SynchronizeType_ForTime")]
        ForTime,
        /// <summary>
        /// Синхронизация только по границам значений
        /// </summary>
        [LDisplayName("SynchronizeType_ForBounds")]
        ForBounds,
        /// <summary>
        /// Синхронизация без учета времени и без учета границ
        /// </summary>
        [LDisplayName("SynchronizeType_Mistiming")]
        Mistiming
    }
}
