using System;
using System.Threading;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    // Another version of ComandsEnum (ComandsEnum.cs holds the one the debugger uses); kept out of the build.
#if COMANDS_ENUM_OTHER_VERSION
    /// <summary>
    /// The order of the values sets their numbers, so inserting one in the middle shifts every
    /// later value.
    /// </summary>
    public enum ComandsEnum
    {
        Unknown,
        Step,
        StepToEventSource,
        StepInto,
        StepOut,
        Go,
        GoDebugSuspend,
        GoDebugContinue,
        ChangeBreakpoint,
        GetVarsValue,
        VarsValue,
        DebugStoped,
        SetBreakpoint,
        RemoveBreakpoint,
        CurrentPosition,
        Halt,
        ResetScript,
        Stop,
        AttachTo,
        RequestVariables,
        CallStack,
        CallStackRefresh,
        SwichToWatchView,
        Send,
        RangeChanged,
        GetActualScript
    }
#endif

    public class SendCommandEventArgs : EventArgs
    {
        public ComandsEnum Command { get; set; }
    }

    /// <summary>
    /// Стуктура используемная для хранения комманд отладки
    /// </summary>
    public class DebugCommand
    {
        /// <summary>
        /// Комманда отладки, которую должен выполнить язык сценариев C#.
        /// </summary>
        public ComandsEnum Command { get; set; }

        /// <summary>
        /// Аргументы, котоыре передаются с комммандой.
        /// </summary>
        public object CommandArgs { get; set; }

        /// <summary>
        /// Событие, сигнализирующее о том, что комманда обработана.
        /// </summary>
        public ManualResetEvent WaitEvent { get; set; }

    }
}
