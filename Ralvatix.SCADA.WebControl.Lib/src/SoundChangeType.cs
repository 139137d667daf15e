namespace Ralvatix.SCADA.WebControl.Lib
{
    using System;

    /// <summary>
    /// Тип изменения состояния звука
    /// </summary>
    [Serializable]
    public enum SoundChangeType
    {
        /// <summary>
        /// Нет изменений
        /// </summary>
        None = 0,

        /// <summary>
        /// Запуск звука
        /// </summary>
        Start = 1,

        /// <summary>
        /// Остановка звука
        /// </summary>
        Stop = 2
    }
}
