using System;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Values keep their declared order; new states go at the end so existing numbers stay the
    /// same.
    /// </summary>
    public enum DebugState
    {
        /// <summary>
        /// Неизвестное состояние.
        /// </summary>
        Unknown,

        /// <summary>
        /// Может принимать команды.
        /// </summary>
        Ready,

        /// <summary>
        /// Состояние в котором начинается отладка.
        /// </summary>
        Running,

        /// <summary>
        /// Состояние соответствует текущей позиции в скрипте, информации о переменных и стэке вызова
        /// </summary>
        StateInfo,

        /// <summary>
        /// Состояние прогона до позиции
        /// </summary>
        GoToPosition,

        /// <summary>
        /// Состояние пошагового заход
        /// </summary>
        StepInto,

        /// <summary>
        /// шаг без захода в функцию
        /// </summary>
        Step,

        /// <summary>
        /// прогон до текущего метода
        /// </summary>
        StepOut,

        /// <summary>
        /// Запрос переменных
        /// </summary>
        RequestVariables,

        /// <summary>
        /// Изменение состояния точки останова
        /// </summary>
        ChangeBreakpoint,

        /// <summary>
        /// Остановка отладки.
        /// </summary>
        Stoped,

        /// <summary>
        /// Комманда Restart.
        /// </summary>
        ResetScript,

    }

    /// <summary>
    /// Сообщает подписчикам событий о состоянии отладки
    /// </summary>
    public class DebugStateEventArgs : EventArgs
    {
        /// <summary>
        /// New debugger state sent to subscribers.
        /// </summary>
        public DebugState State { get; set; }
    }
}
