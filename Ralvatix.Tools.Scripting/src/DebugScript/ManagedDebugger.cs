/*
 * Drives a managed debugger engine against a running host process so that scripts compiled into
 * that process can be run, stepped, inspected and given breakpoints in terms of their own line
 * numbers. Callers pass DebugCommand objects to ExecuteCommand, which accepts or drops each one
 * according to the shared DebugState flags and runs it on a thread-pool thread through
 * ThreadExecCommand. That worker calls the attach, load, run, step and breakpoint helpers,
 * refreshes the shared state, and re-issues a run whenever execution stopped outside every script
 * section. Loading reads serialized script records and the generated source files, then locates
 * marker-delimited sections to build a map from module id to section line ranges, which
 * GetCodePosition and GetBreakpointRealPosition use to translate between generated-file lines and
 * script-relative lines. The command filter enforces the order Attach, LoadCode, then breakpoint,
 * run and step commands, and finally Detach.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;
using Ralvatix.Debugger.ManagedDebugger.corapi;
using Ralvatix.Debugger.ManagedDebugger.mdbgeng;
using Ralvatix.Debugger.ManagedDebugger.mdbgext;
using Ralvatix.Tools.Scripting.Resources;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Управляемый отладчик.
    /// </summary>
    public sealed class ManagedDebugger
    {
        #region Variables

        /// <summary>
        /// Отладчик.
        /// </summary>
        private readonly MDbgEngine m_debugger = new MDbgEngine();

        /// <summary>
        /// Таймаут асинхронной операции.
        /// </summary>
        private const int OperationTimeout = 60000;

        /// <summary>
        /// Маркер начала кода модуля скрипта.
        /// </summary>
        private const string ModuleCodeStart = "/*{C1169AF4-F8A9-40a3-9317-7C749F1B3715}*/";

        /// <summary>
        /// Маркер конца кода модуля скрипта.
        /// </summary>
        private const string ModuleCodeEnd = "/*{47907735-61BB-480f-A06A-0054C725C41D}*/";

        /// <summary>
        /// Маркер секции констант.
        /// </summary>
        private const string ConstSectionStart = "/*{A84969B0-7165-4d9c-BB91-B782D26447B5}*/";

        /// <summary>
        /// Маркер секции конструктора.
        /// </summary>
        private const string ConstructorSectionStart = "/*{2D1BD2D2-1F38-4fca-ACF5-A6258A876063}*/";

        /// <summary>
        /// Маркер секции деструктора.
        /// </summary>
        private const string DestructorSectionStart = "/*{320260F9-4B18-4957-BAA1-412C448BEDE7}*/";

        /// <summary>
        /// Маркер секции локального кода.
        /// </summary>
        private const string LocalCodeSectionStart = "/*{5BEF8C42-CA35-4422-9352-4B0B823408F5}*/";

        /// <summary>
        /// Маркер секции скрипта.
        /// </summary>
        private const string ScriptSectionStart = "/*{A14830FF-566E-4523-8C2B-C9C5D9A1D9B7}*/";

        /// <summary>
        /// Загруженные скрипты. 
        /// </summary>
        private readonly Dictionary<Guid, ScriptCode> m_loadScripts = new Dictionary<Guid, ScriptCode>();

        /// <summary>
        /// Receives the current state each time the DebugState getter is read; nothing else in the
        /// class reads this field.
        /// </summary>
        private DebugState m_debugStateUser = new DebugState();

        /// <summary>
        /// Shared state that the command filter in ExecuteCommand checks and that the pool-thread
        /// workers update: connection and load flags, IsDebugging, the last accepted command, the
        /// operation result, the current position, and the breakpoint, variable, call-stack and
        /// argument lists.
        /// </summary>
        private DebugState m_debugState = new DebugState();

        /// <summary>
        /// Set by ExecuteCommand for every accepted command except StartDebug and cleared by
        /// ThreadExecCommand once the command body has run. A caller that passes no WaitEvent polls
        /// it every 100 ms, so a synchronous command returns only after its worker has cleared it.
        /// </summary>
        private bool m_processing = false;

        /// <summary>
        /// Serializes UpdateState calls, since several pool threads, such as a finishing step and a
        /// breakpoint change, can reach the refresh at the same time.
        /// </summary>
        private readonly Object m_lockObject = new Object();

        #endregion Variables

        #region Property

        /// <summary>
        /// Загруженные скрипты.
        /// </summary>
        public Dictionary<Guid, ScriptCode> LoadScripts
        {
            get
            {
                // The live dictionary is returned, so callers see entries added by ParseCode and
                // the clearing done after a successful detach.
                return m_loadScripts;
            }
        }

        /// <summary>
        /// Paths of the serialized debug-info files that LoadScriptInfos reads during LoadCode. The
        /// list starts empty, so it has to be filled before LoadCode is sent, or nothing is loaded
        /// and IsLoadedCode stays false.
        /// </summary>
        public List<string> ModulesFilePath
        {
            get;
            set;
        }

        /// <summary>
        /// Name of an existing named event that StartDebug opens and sets right after resuming the
        /// process. If no event with this name exists, opening it throws; the exception is logged
        /// and the run goes on without the signal.
        /// </summary>
        public string EventStartDebugGuid
        {
            get;
            set;
        }

        /// <summary>
        /// Состояние текущей отладки.
        /// </summary>
        public DebugState DebugState
        {
            get
            {
                // Publishes the current shared state through m_debugStateUser and returns the
                // value now held there.
                m_debugStateUser = m_debugState;
                return m_debugStateUser;
            }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ManagedDebugger()
            : this(true)
        {
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="stopOnException">Останавливаться ли при исключениях.</param>
        public ManagedDebugger(bool stopOnException)
        {
            // Starts idle, so the first synchronous command does not wait on a stale flag.
            m_processing = false;
            // Starts empty so LoadScriptInfos can enumerate the list even if no path was added.
            ModulesFilePath = new List<string>();
            // All three exception-stop options of the engine follow the one flag; the
            // parameterless constructor passes true.
            m_debugger.Options.StopOnException = stopOnException;
            m_debugger.Options.StopOnExceptionEnhanced = stopOnException;
            m_debugger.Options.StopOnUnhandledException = stopOnException;
        }

        #endregion Property

        #region Methods

        /// <summary>
        /// Выполнение команды.
        /// </summary>
        /// <param name="command">Команда.</param>
        /// <exception cref="Exception">Возможные генерируемые исключения.</exception>
        public void ExecuteCommand(DebugCommand command)
        {
            // A null command is ignored silently.
            if (command != null)
            {
                // The lock covers filtering, queueing and, for synchronous commands, the wait loop
                // below, so a second caller cannot pass the filter until the first command's
                // worker clears m_processing. StartDebug does not keep the lock while the target
                // runs, which is what lets StopDebug through during a run.
                lock (this)
                {
                    // Stays false for any command not valid in the current state; such a command
                    // is dropped without touching the state, recording LastCommand or setting its
                    // WaitEvent.
                    bool handleCommand = false;

                    #region Filter commands

                    // Attach is accepted only while detached, and Detach only while attached.
                    if (command.Command == ComandsEnum.Attach && !m_debugState.IsAttached)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.Detach && m_debugState.IsAttached)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.LoadCode && m_debugState.IsAttached && !m_debugState.IsLoadedCode)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.StartDebug && m_debugState.IsAttached && m_debugState.IsLoadedCode
                        && !m_debugState.IsDebugging)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.StopDebug && m_debugState.IsAttached && m_debugState.IsLoadedCode
                        && m_debugState.IsDebugging)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.StepOver && m_debugState.IsAttached && m_debugState.IsLoadedCode
                        && !m_debugState.IsDebugging)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.StepOut && m_debugState.IsAttached && m_debugState.IsLoadedCode
                        && !m_debugState.IsDebugging)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.StepInto && m_debugState.IsAttached && m_debugState.IsLoadedCode
                        && !m_debugState.IsDebugging)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.GetVariables && m_debugState.IsAttached
                        && m_debugState.IsLoadedCode)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.GetCallStack && m_debugState.IsAttached
                        && m_debugState.IsLoadedCode && m_debugState.IsDebugging)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.SetBreakpoint && m_debugState.IsLoadedCode
                        && command.CommandArgs != null)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.ResetBreakpoint && m_debugState.IsLoadedCode
                        && command.CommandArgs != null)
                    {
                        handleCommand = true;
                    }
                    else if (command.Command == ComandsEnum.DelAllBeakpoints && m_debugState.IsLoadedCode)
                    {
                        handleCommand = true;
                    }
                    #endregion Filter commands

                    if (handleCommand)
                    {
                        // LastCommand records accepted commands only.
                        m_debugState.LastCommand = command;

                        // StartDebug is handled apart from all others: it marks IsDebugging here,
                        // before its worker runs, so a second StartDebug is refused at once, and
                        // it never sets m_processing, so its caller is not held while the target
                        // runs.
                        bool isDebugCommand = command.Command == ComandsEnum.StartDebug;

                        if (isDebugCommand)
                        {
                            m_debugState.IsDebugging = true;
                        }
                        else
                        {
                            m_processing = true;
                        }

                        // The pool callback receives the command as object and casts it back.
                        WaitCallback threadEntry = c => ThreadExecCommand(c as DebugCommand);

                        // The command itself is the work-item state passed to ThreadExecCommand.
                        bool startThread = ThreadPool.QueueUserWorkItem(threadEntry, command);

                        // If queueing fails, the flag set above is rolled back: m_processing, with
                        // OperationResult -1, for ordinary commands, and IsDebugging for
                        // StartDebug.
                        if (!startThread)
                        {
                            if (!isDebugCommand)
                            {
                                m_processing = false;
                                m_debugState.OperationResult = -1;
                            }
                            else
                            {
                                m_debugState.IsDebugging = false;
                            }
                        }
                        else if (command.WaitEvent == null)
                        {
                            // Synchronous mode: with no WaitEvent the caller blocks here, still
                            // holding the lock, until the worker clears m_processing. StartDebug
                            // did not set the flag above, so for it the loop does not hold the
                            // caller for the length of the run.
                            while (m_processing)
                            {
                                Thread.Sleep(100);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs one accepted command on a pool thread. Each branch sets the state flags for its
        /// command; afterwards the waiting caller is released, the shared state is refreshed as
        /// updateStateType asks, and a run is restarted when execution stopped outside any script
        /// section.
        /// </summary>
        private void ThreadExecCommand(DebugCommand command)
        {
            // 0 skips the refresh, 1 asks UpdateState for everything after a run, stop or step, 2
            // only for the breakpoint list after a breakpoint change.
            int updateStateType = 0;
            // Set only after a successful start or step, the commands after which execution may
            // have stopped outside the script sections and has to be resumed.
            bool needingExecution = false;

            switch (command.Command)
            {
                #region Attach

                case ComandsEnum.Attach:
                    // CommandArgs carries the host process name for Attach; OperationResult keeps
                    // AttachProcess's code 0, 1 or 2, so a caller can tell a missing process from
                    // a failed attach.
                    m_debugState.OperationResult = AttachProcess(command.CommandArgs as string);
                    if (m_debugState.OperationResult == 0)
                    {
                        m_debugState.IsActive = true;
                        m_debugState.IsAttached = true;
                    }
                    break;
                #endregion Attach

                #region Detach

                case ComandsEnum.Detach:
                    // The flags are reset only when DetachProcess reports success; it returns
                    // false only after an exception, and then the flags remain as they were.
                    if (DetachProcess())
                    {
                        m_debugState.IsLoadedCode = false;
                        m_debugState.IsAttached = false;
                        m_debugState.IsActive = false;
                    }
                    break;
                #endregion Detach

                #region LoadCode

                case ComandsEnum.LoadCode:
                    // IsLoadedCode becomes true only if at least one script module ends up in
                    // m_loadScripts.
                    if (LoadDebugCode())
                    {
                        m_debugState.IsLoadedCode = true;
                    }
                    break;
                #endregion LoadCode

                #region Start/Stop debug and step one

                case ComandsEnum.StartDebug:
                case ComandsEnum.StopDebug:
                case ComandsEnum.StepOver:
                case ComandsEnum.StepInto:
                case ComandsEnum.StepOut:
                    bool correct = false;

                    if (command.Command == ComandsEnum.StartDebug)
                    {
                        // A new run discards the previous stop's position, arguments, variables
                        // and call stack before StartDebug blocks, so state read during the run
                        // carries no data from the last stop.
                        m_debugState.Position = null;
                        m_debugState.CodePositionState = CodePositionState.OutsideModules;

                        if (m_debugState.Arguments != null)
                        {
                            m_debugState.Arguments.Clear();
                        }

                        if (m_debugState.Variables != null)
                        {
                            m_debugState.Variables.Clear();
                        }

                        if (m_debugState.CallStack != null)
                        {
                            m_debugState.CallStack.Clear();
                        }

                        // Blocks this pool thread until the engine reports the next stop, for
                        // example at a breakpoint or after StopDebug's AsyncStop.
                        correct = StartDebug();
                    }

                    if (command.Command == ComandsEnum.StopDebug)
                    {
                        // Runs on its own pool thread while the StartDebug worker is still blocked
                        // waiting for the stop.
                        correct = StopDebug();
                    }

                    if (command.Command == ComandsEnum.StepOver)
                    {
                        correct = StepOver();
                    }

                    if (command.Command == ComandsEnum.StepInto)
                    {
                        correct = StepInto();
                    }

                    if (command.Command == ComandsEnum.StepOut)
                    {
                        correct = StepOut();
                    }

                    // Any successful run, stop or step leads to a full refresh below.
                    if (correct)
                    {
                        updateStateType = 1;
                    }

                    // StopDebug is left out: after an explicit stop the target is not resumed,
                    // even if it halted outside a script section.
                    if (correct && (command.Command == ComandsEnum.StartDebug || command.Command == ComandsEnum.StepOver
                        || command.Command == ComandsEnum.StepInto || command.Command == ComandsEnum.StepOut))
                    {
                        needingExecution = true;
                    }
                    break;
                #endregion Start/Stop debug and step one

                #region Breakpoint

                case ComandsEnum.SetBreakpoint:
                case ComandsEnum.ResetBreakpoint:
                case ComandsEnum.DelAllBeakpoints:
                    bool breakpointResult = false;

                    if (command.Command == ComandsEnum.SetBreakpoint)
                    {
                        // CommandArgs holds a Breakpoint for set and reset; the filter has already
                        // rejected a null argument.
                        breakpointResult = SetBreakpoint((Breakpoint)command.CommandArgs);
                    }

                    if (command.Command == ComandsEnum.ResetBreakpoint)
                    {
                        breakpointResult = ResetBreakpoint((Breakpoint)command.CommandArgs);
                    }

                    if (command.Command == ComandsEnum.DelAllBeakpoints)
                    {
                        breakpointResult = DelAllBreakpoints();
                    }

                    // After a breakpoint change only the breakpoint list is refreshed; position,
                    // variables and call stack keep their values.
                    if (breakpointResult)
                    {
                        updateStateType = 2;
                    }
                    break;
                #endregion Breakpoint

                #region GetVariables

                case ComandsEnum.GetVariables:
                    //получить переменные
                    List<DebugVariable> vars;
                    // CommandArgs is the list of names to look up. GetVariables leaves vars null
                    // when there are no names or no active process, which here simply leaves
                    // Variables empty.
                    GetVariables((List<string>)command.CommandArgs, out vars);

                    // Variables may still be null on a fresh state, so it is created before being
                    // refilled in place.
                    if (m_debugState.Variables == null)
                    {
                        m_debugState.Variables = new List<DebugVariable>();
                    }

                    m_debugState.Variables.Clear();

                    if (vars != null)
                    {
                        m_debugState.Variables.AddRange(vars);
                    }
                    break;
                #endregion GetVariables
            }

            // Only commands other than StartDebug set m_processing, so only they clear it; this
            // releases a synchronous caller before the refresh below has run.
            if (command.Command != ComandsEnum.StartDebug)
            {
                m_processing = false;
            }

            // The WaitEvent is also signalled before UpdateState, so a waiter sees the flags set
            // in the switch but possibly not yet the new position, breakpoints or variables.
            if (command.WaitEvent != null)
            {
                command.WaitEvent.Set();
            }

            if (updateStateType != 0)
            {
                // After a run or step CommandArgs holds the watch list of variable names. After a
                // breakpoint command it holds a Breakpoint, so the cast throws, the exception is
                // logged and varNames stays null, which the breakpoint-only refresh does not use.
                List<string> varNames = null;

                try
                {
                    if (command != null)
                    {
                        varNames = (List<string>)command.CommandArgs;
                    }
                }
                catch (Exception ex)
                {
                    ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                }

                // Held only around the refresh, so concurrent workers do not interleave their
                // updates of the breakpoint, variable, call-stack and argument lists.
                lock (m_lockObject)
                {
                    // Type 1 maps to DebugInfoTypeEnum.All, type 2 to InfoMode, which refreshes
                    // only breakpoints.
                    UpdateState(updateStateType == 1 ? DebugInfoTypeEnum.All : DebugInfoTypeEnum.InfoMode, varNames);
                }
            }

            // A start or step that ends in a frame whose source is not inside any loaded section
            // submits a new StartDebug carrying the same watch list, so the target runs on until
            // it stops inside a script again. The call goes through ExecuteCommand, so it passes
            // the filter and needs the same lock as any caller.
            if (m_debugState.CodePositionState != CodePositionState.InsideSection && needingExecution)
            {
                ExecuteCommand(new DebugCommand()
                {
                    Command = ComandsEnum.StartDebug,
                    CommandArgs = command.CommandArgs
                });
            }

            // IsActive drops once the engine no longer has an active process in Debug mode, for
            // example after the target has exited.
            if (!IsExistActiveDebugger(true))
            {
                m_debugState.IsActive = false;
            }
        }
        #region Commands

        /// <summary>
        /// Отработка завершения отлаживаемого процесса.
        /// </summary>
        /// <param name="sender">Объект-отправитель события.</param>
        /// <param name="e">Данные о событии.</param>
        private void Active_ProcessIsNotAlive(object sender, EventArgs e)
        {
            // Subscribed in AttachProcess; only IsActive is cleared here, and the attached and
            // loaded flags stay set until a Detach.
            m_debugState.IsActive = false;
        }

        /// <summary>
        /// Проверка наличия активного отладчика.
        /// </summary>
        /// <param name="checkDebugMode">Проверять ли режим отладки.</param>
        /// <returns>true - если отладчик активен.</returns>
        private bool IsExistActiveDebugger(bool checkDebugMode)
        {
            // Any exception from the engine is logged and reported as no active debugger.
            bool result = false;
            try
            {
                // With checkDebugMode false, any active process counts.
                result = m_debugger != null && m_debugger.Processes != null && m_debugger.Processes.HaveActive;

                // With checkDebugMode true the active process must also be in the engine's Debug
                // mode.
                if (result && checkDebugMode)
                {
                    result = m_debugger.Processes.Active.DebugMode == DebugModeFlag.Debug;
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return result;
        }

        /// <summary>
        /// Подключиться к процессу.
        /// </summary>
        /// <param name="AppName">Имя процесса.</param>
        /// <returns>0 - процесс отладки успешно подключен, 1 - процесс не найден, 2 - не удалось подключиться к процессу.</returns>
        private int AttachProcess(string AppName)
        {
            // Starts at 1, so both an empty name and a name absent from the process list return 1.
            int attachResult = 1;

            if (!String.IsNullOrEmpty(AppName))
            {
                Dictionary<String, ProcessInfo> processList = AttachUtilities.GetProcesses();
                ProcessInfo procInfo = new ProcessInfo();
                bool getAppNameResult = false;

                try
                {
                    // The lookup key is the argument reduced by Path.GetFileNameWithoutExtension:
                    // host.exe and a full path ending in host.exe both become host. A lookup
                    // exception is logged and treated as not found.
                    getAppNameResult = processList.TryGetValue(Path.GetFileNameWithoutExtension(AppName), out procInfo);
                }
                catch(Exception ex)
                {
                    ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                }
                
                if (getAppNameResult)
                {
                    try
                    {
                        // Attach, then resume, then wait up to OperationTimeout, 60 000 ms; the
                        // wait result is ignored, so a timeout counts as success and only an
                        // exception counts as failure.
                        m_debugger.Attach(procInfo.ProcessId).Go().WaitOne(OperationTimeout, false);
                        // The handler clears IsActive when the engine reports that the attached
                        // process is no longer alive.
                        m_debugger.Processes.Active.ProcessIsNotAlive += Active_ProcessIsNotAlive;
                        attachResult = 0;
                    }
                    catch(Exception ex)
                    {
                        ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                        // Any exception during attach, resume or subscription gives code 2.
                        attachResult = 2;
                    }
                }
                else
                {
                    ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, Strings.DebuggerNotProcToAttach);
                }
            }

            return attachResult;
        }

        /// <summary>
        /// Отключиться от процесса.
        /// </summary>
        /// <returns>true - Операция отключения успешно завершена.</returns>
        private bool DetachProcess()
        {
            // Starts true: with no process active in Debug mode there is nothing to detach and the
            // call counts as success; only an exception returns false.
            bool result = true;
            try
            {
                if (IsExistActiveDebugger(true))
                {
                    // Order: breakpoints are deleted, a running target is stopped, then the engine
                    // detaches; each wait is bounded by OperationTimeout.
                    m_debugger.Processes.Active.Breakpoints.DeleteAll();

                    if (m_debugState.IsDebugging)
                    {
                        m_debugger.Processes.Active.AsyncStop().WaitOne(OperationTimeout, false);
                        // IsDebugging is cleared here, so the flag no longer says running once the
                        // target has been stopped for detaching.
                        m_debugState.IsDebugging = false;
                    }

                    // The script map is cleared only if the detach completes within the timeout,
                    // yet the method returns true either way, and the caller then resets
                    // IsLoadedCode and IsAttached.
                    if (m_debugger.Processes.Active.Detach().WaitOne(OperationTimeout, false))
                    {
                        m_loadScripts.Clear();
                    }
                }
            }
            catch(Exception ex)
            {
                result = false;
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
            return result;
        }
      
        /// <summary>
        /// Загрузить код для отладки.
        /// </summary>
        /// <returns>true - отладочная информация успешно загружена.</returns>
        private bool LoadDebugCode()
        {
            // The serialized ScriptInfo records from ModulesFilePath name the source files;
            // LoadSourceCode reads each distinct file once, and ParseCode fills m_loadScripts with
            // section ranges from that text.
            var scriptInfos = LoadScriptInfos();
            var sourceCode = LoadSourceCode(scriptInfos);
            if (sourceCode != null && sourceCode.Count > 0)
            {
                ParseCode(sourceCode, scriptInfos);

                // Breakpoints and arguments come from the deserialized records rather than from
                // the source text, so they are copied onto the entries ParseCode created; records
                // whose module did not parse are skipped.
                foreach (var scriptInfo in scriptInfos)
                {
                    if (m_loadScripts != null && m_loadScripts.ContainsKey(scriptInfo.ScriptModuleId))
                    {
                        m_loadScripts[scriptInfo.ScriptModuleId].Breakpoints = scriptInfo.BreakpointsList;
                        m_loadScripts[scriptInfo.ScriptModuleId].Arguments = scriptInfo.ArgumentsList;
                    }
                }
            }
            // m_loadScripts is not cleared here, so entries left from an earlier load also make
            // this return true.
            return m_loadScripts.Count > 0;
        }

        /// <summary>
        /// Старт отладки.
        /// </summary>
        /// <returns>true - Отладка успешно запущена.</returns>
        private bool StartDebug()
        {
            // Needs only an active process, not Debug mode; IsDebugging mirrors the result, so a
            // failed check clears the flag ExecuteCommand set.
            bool result = IsExistActiveDebugger(false);
            m_debugState.IsDebugging = result;
            if (result)
            {
                try
                {
                    m_debugState.IsDebugging = true;
                    // Go returns a handle that is signalled at the next stop; the start event
                    // below is set only after the target has been resumed.
                    WaitHandle processStopper = m_debugger.Processes.Active.Go();
                    
                    try
                    {
                        // Opens the named event given by EventStartDebugGuid, sets it and disposes
                        // it; a missing name or a failure to open is logged and does not abort the
                        // run.
                        using (EventWaitHandle startDebuggerEvent = EventWaitHandle.OpenExisting(EventStartDebugGuid))
                        {
                            startDebuggerEvent.Set();
                        }
                    }
                    catch(Exception ex)
                    {
                        ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                    }

                    // No timeout: the pool thread waits as long as the target runs, which is why
                    // StartDebug neither sets m_processing nor keeps the ExecuteCommand lock.
                    processStopper.WaitOne();
                    // IsDebugging false means the target is stopped again, the state the step
                    // commands and the next StartDebug require.
                    m_debugState.IsDebugging = false;
                }
                catch(Exception ex)
                {
                    // An engine exception reports failure, so ThreadExecCommand skips both the
                    // refresh and the automatic restart.
                    result = false;
                    m_debugState.IsDebugging = false;
                    ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                }
                
            }
            return result;
        }

        /// <summary>
        /// Остановка отладки.
        /// </summary>
        /// <returns>true - Отладка успешно остановлена.</returns>
        private bool StopDebug()
        {
            // Nothing to stop counts as success.
            bool result = true;

            if (IsExistActiveDebugger(false) && m_debugState.IsDebugging)
            {
                try
                {
                    // IsDebugging is cleared before the stop request; the wait for the stop is
                    // bounded by OperationTimeout, and a timeout is not reported as failure.
                    m_debugState.IsDebugging = false;

                    m_debugger.Processes.Active.AsyncStop().WaitOne(OperationTimeout, false);
                }
                catch (Exception ex)
                {
                    result = false;
                    ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                }
            }

            return result;
        }

        /// <summary>
        /// Пошаговое выполнение (перешагивание).
        /// </summary>
        /// <returns>true - выполнение шага завершено.</returns>
        private bool StepOver()
        {
            // False when no process is active in Debug mode or the engine throws; a step that has
            // not completed within OperationTimeout still returns true.
            bool result = false;
            try
            {
                if (IsExistActiveDebugger(true))
                {
                    m_debugger.Processes.Active.StepOver(false).WaitOne(OperationTimeout, false);
                    result = true;
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return result;
        }

        /// <summary>
        /// Пошаговое выполнение (вход внутрь).
        /// </summary>
        /// <returns>true - выполнение шага завершено.</returns>
        private bool StepInto()
        {
            // Same contract as StepOver: true once the step was issued and its wait returned or
            // timed out, false only without an active Debug-mode process or after an exception.
            bool result = false;
            try
            {
                if (IsExistActiveDebugger(true))
                {
                    m_debugger.Processes.Active.StepInto(false).WaitOne(OperationTimeout, false);
                    result = true;
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return result;
        }

        /// <summary>
        /// Пошаговое выполнение (выход).
        /// </summary>
        /// <returns>true - выполнение шага завершено.</returns>
        private bool StepOut()
        {
            // Same contract as the other steps; the step-out call takes no argument here.
            bool result = false;
            try
            {
                if (IsExistActiveDebugger(true))
                {
                    m_debugger.Processes.Active.StepOut().WaitOne(OperationTimeout, false);
                    result = true;
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return result;
        }

        /// <summary>
        /// Получить полный путь к файлу с исходным кодом, по коду идентификатору модуля.
        /// </summary>
        /// <param name="moduleId">Идентификатор модуля.</param>
        /// <param name="algorithmName">Полное имя алгоритма.</param>
        /// <returns>null - если файл не найден.</returns>
        private string FindSourceFileNameByModuleId(Guid moduleId, string algorithmName)
        {
            // Both keys must match: a known module id with an algorithm name not among its
            // ScriptNames still yields null.
            foreach (KeyValuePair<Guid, ScriptCode> sc in m_loadScripts)
            {
                if (moduleId == sc.Key)
                {
                    foreach (var scpt in sc.Value.ScriptNames)
                    {
                        if (algorithmName == scpt.FullName)
                        {
                            return sc.Value.SourceCodeFile;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Установить точку останова.
        /// </summary>
        /// <param name="bp">Точка останова.</param>
        /// <returns>true - точка останова установлена.</returns>
        private bool SetBreakpoint(Breakpoint bp)
        {
            // False unless the engine accepted the new breakpoint; errors are logged, not thrown.
            bool result = false;
            try
            {
                if (IsExistActiveDebugger(false))
                {
                    if (m_debugger.Processes.Active.Breakpoints != null)
                    {
                        // Translates the script-relative line into a line of the generated source
                        // file; -1 means the module or code part is not loaded, and no breakpoint
                        // is created.
                        var lineNo = GetBreakpointRealPosition(bp);
                        if (lineNo != -1)
                        {
                            var fileName = FindSourceFileNameByModuleId(bp.ScriptModuleId, bp.AlgorithmName);
                            // Result is true once the engine call returns; whether the breakpoint
                            // actually bound is reported later through IsBound in GetBreakpoints.
                            m_debugger.Processes.Active.Breakpoints.CreateBreakpoint(fileName, lineNo);
                            result = true;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return result;
        }

        /// <summary>
        /// Сбросить точку останова.
        /// </summary>
        /// <param name="bp">Точка останова.</param>
        /// <returns>true - точка останова сброшена.</returns>
        private bool ResetBreakpoint(Breakpoint bp)
        {
            bool result = false;
            try
            {
                if (IsExistActiveDebugger(false))
                {
                    if (m_debugger.Processes.Active.Breakpoints != null)
                    {
                        var lineNo = GetBreakpointRealPosition(bp);
                        if (lineNo != -1)
                        {
                            // The engine breakpoint is found by the same file and line
                            // SetBreakpoint used; if none exists the call still returns true, so
                            // resetting an unknown breakpoint is not an error.
                            var breakpoint = m_debugger.Processes.Active.Breakpoints.FindBreakpoint(
                                lineNo, FindSourceFileNameByModuleId(bp.ScriptModuleId, bp.AlgorithmName));
                            if (breakpoint != null)
                            {
                                breakpoint.Delete();
                            }
                            result = true;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return result;
        }

        /// <summary>
        /// Сбросить все точки останова.
        /// </summary>
        /// <returns>true - точки останова сброшены.</returns>
        private bool DelAllBreakpoints()
        {
            bool result = false;
            try
            {
                // Succeeds whenever a process is active, even if the engine has no breakpoint
                // collection to clear.
                if (IsExistActiveDebugger(false))
                {
                    if (m_debugger.Processes.Active.Breakpoints != null)
                    {
                        m_debugger.Processes.Active.Breakpoints.DeleteAll();
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return result;
        }

        /// <summary>
        /// Получить список точек останова.
        /// </summary>
        /// <returns>Список точек останова. List&lt;DebugBreakpoint&gt;</returns>
        private List<DebugBreakpoint> GetBreakpoints()
        {
            // The reverse of SetBreakpoint: engine breakpoints, which know only file lines, are
            // mapped back to module, code part and script-relative line.
            List<DebugBreakpoint> bpBreakpoints = new List<DebugBreakpoint>();

            try
            {
                if (IsExistActiveDebugger(false))
                {
                    MDbgBreakpointCollection bps = m_debugger.Processes.Active.Breakpoints;
                    if (bps != null && bps.Count > 0)
                    {
                        // Every location is cast to a line-number location; an exception anywhere
                        // in the loop is logged and ends the scan, returning the breakpoints
                        // collected so far.
                        foreach (MDbgBreakpoint bpMdbg in bps)
                        {
                            DebugBreakpoint bp = new DebugBreakpoint
                            {
                                State = bpMdbg.IsBound
                            };

                            CodePosition resultCodePos;
                            CodePositionState position = GetPosition(((BreakpointLineNumberLocation)bpMdbg.Location).FileName,
                                                        ((BreakpointLineNumberLocation)bpMdbg.Location).LineNumber, out resultCodePos);

                            // Breakpoints whose file line falls in no loaded section, or in a
                            // module missing from m_loadScripts, are left out of the result.
                            if (position != CodePositionState.OutsideModules
                                && position != CodePositionState.OutsideSection && resultCodePos != null)
                            {
                                bp.LineNo = resultCodePos.LineNo;

                                ScriptCode scrCode;
                                if (m_loadScripts.TryGetValue(resultCodePos.ModuleId, out scrCode))
                                {
                                    bp.ScriptId = scrCode.ScriptId;
                                    bp.CodePart = resultCodePos.CodePart;
                                    // Only script sections carry their own name; for constructor,
                                    // destructor or local code the module's first script name is
                                    // used.
                                    bp.ScriptFullName = resultCodePos.CodePart == ScriptCodePart.Script
                                        ? resultCodePos.ScriptFullName : scrCode.ScriptNames[0].FullName;

                                    bpBreakpoints.Add(bp);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return bpBreakpoints;
        }
        #endregion Breakpoints

        #region Argument

        /// <summary>
        /// Получить значение аргумента скрипта.
        /// </summary>
        private DebugArgument GetArgumentValue(string name, Guid scriptId, CorAppDomain appDomain, CorValue thisVal)
        {
            // Reads one script argument by calling its getter inside the stopped target. Only Name
            // is guaranteed; Value and TypeName stay unset when resolving or evaluating fails.
            var result = new DebugArgument()
            {
                Name = name
            };

            MDbgProcess process = m_debugger.Processes.Active;
            MDbgThread thread = process.Threads.Active;

            try
            {
                CorEval eval = thread.CorThread.CreateEval();
                // For argument Speed the function resolved is Ralvatix, then the 32 hex digits of
                // scriptId with dashes removed, then ._RalvatixScriptLoader.get_Speed; this is the
                // same dash-free id form ParseCode expects in the namespace line.
                string fullName = "Ralvatix" + scriptId.ToString().Replace("-", string.Empty)
                    + "._RalvatixScriptLoader.get_" + name;
                var func = process.ResolveFunctionNameFromScope(fullName, appDomain);
                if (func == null)
                {
                    throw new MDbgShellException(string.Format(CultureInfo.InvariantCulture,
                        "Could not resolve {0}", fullName));
                }
                // The getter is called with thisVal as its only argument; if this could not be
                // resolved in GetArguments, that argument is null.
                eval.CallFunction(func.CorFunction, new[] { thisVal });
                // The evaluation runs only once the process is resumed; the loop then waits for
                // stop events until the evaluation ends.
                process.Go();
                while (true)
                {
                    process.StopEvent.WaitOne();
                    if (process.StopReason is EvalCompleteStopReason)
                    {
                        var v = new MDbgValue(process, eval.Result);
                        string line = v.GetStringValue(1);
                        // Surrounding quotes of a string display are removed: "abc" becomes abc.
                        if (line.StartsWith("\"") && line.EndsWith("\""))
                            line = line.Substring(1, line.Length - 2);

                        result.Value = line;
                        // Keeps the part after the last dot: System.Int32 becomes Int32. A name
                        // with no dot is kept whole, since LastIndexOf gives -1 and the substring
                        // then starts at 0 with the full length.
                        result.TypeName = v.TypeName.Substring(v.TypeName.LastIndexOf('.') + 1,
                            v.TypeName.Length - v.TypeName.LastIndexOf('.') -1);
                        break;
                    }
                    // On process exit or an exception inside the getter the argument is returned
                    // with only its name set.
                    if (process.StopReason is ProcessExitedStopReason
                        || process.StopReason is EvalExceptionStopReason)
                    {
                        break;
                    }
                    else
                    {
                        // Any other stop reason is resumed and the loop waits for the next stop.
                        m_debugger.Processes.Active.Go();
                    }
                }
            }
            catch (Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
            
            return result;
        }

        /// <summary>
        /// Evaluates every argument declared for the module at the current stop. Returns an empty
        /// list when not stopped in Debug mode, when the position has no module or is null, when
        /// the module is not loaded, or when it declares no arguments.
        /// </summary>
        private List<DebugArgument> GetArguments(CodePosition codePos)
        {
            var result = new List<DebugArgument>();

            try
            {
                ScriptCode script;
                if (IsExistActiveDebugger(true) && codePos.ModuleId != Guid.Empty
                    && m_loadScripts.TryGetValue(codePos.ModuleId, out script) && script != null
                    && script.Arguments.Count > 0)
                {
                    // Evaluation uses the process's first application domain.
                    MDbgAppDomain appDomain = m_debugger.Processes.Active.AppDomains[0];
                    if (appDomain == null)
                    {
                        throw new Exception("Invalid Appdomain");
                    }

                    CorValue scriptThis = null;
                    // The script instance is taken from this in the current frame and passed to
                    // every getter.
                    MDbgValue scriptThisObj = m_debugger.Processes.Active.ResolveVariable(
                        "this", m_debugger.Processes.Active.Threads.Active.CurrentFrame);
                    if (scriptThisObj != null)
                    {
                        scriptThis = scriptThisObj.CorValue;
                    }

                    foreach (ArgumentInfo argInfo in script.Arguments)
                    {
                        // Arguments are looked up by NameForScript under the module's compile id,
                        // the id the generated code was built with, not its ScriptId.
                        result.Add(GetArgumentValue(argInfo.NameForScript, script.CompileScriptId, appDomain.CorAppDomain,
                            scriptThis));
                    }
                }
            }
            catch (Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return result;
        }

        /// <summary>
        /// Formats the thread's frames as text lines, walking from BottomFrame upward through
        /// NextUp; depth 0 means no limit, otherwise at most depth numbered frames are listed.
        /// </summary>
        private static List<string> InternalWhereCommand(MDbgThread thread, int depth, bool verboseOutput)
        {
            List<string> result = new List<string>();

            try
            {
                MDbgFrame f = thread.BottomFrame;

                int counter = 0;
                while (f != null && (depth == 0 || counter < depth))
                {
                    // Info-only frames are listed indented by four spaces and are neither numbered
                    // nor counted against depth.
                    if (f.IsInfoOnly)
                    {
                        string str = string.Format("    {0}", f);
                        result.Add(str);
                        f = f.NextUp;
                        continue;
                    }
                    // verboseOutput passes the v format to the frame's ToString.
                    string sf = f.ToString(verboseOutput ? "v" : null);

                    MDbgFrame cf = thread.HaveCurrentFrame ? thread.CurrentFrame : null;

                    // The current frame is marked with an asterisk: at position 2 it shows as *2.
                    // followed by the frame text, and other frames start with a space instead.
                    string frameLine = string.Format("{0}{1}. {2}", f.Equals(cf) ? "*" : " ", counter, sf);

                    result.Add(frameLine);

                    ++counter;
                    f = f.NextUp;
                }
            }
            catch (Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return result;
        }

        /// <summary>
        /// Получить стек вызова.
        /// </summary>
        private List<string> GetCallStack()
        {
            List<string> result = new List<string>();

            try
            {
                // Taken from the engine's active thread with no depth limit and verbose frame
                // text; any failure yields an empty list.
                MDbgThread thread = m_debugger.Processes.Active.Threads.Active;
                if (thread != null && thread.Frames != null)
                {
                    result = InternalWhereCommand(thread, 0, true);
                }
            }
            catch (Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return result;
        }
        #endregion Argument

        #region Variables

        /// <summary>
        /// Never throws: a null value gives the not-valid resource text, and an engine exception
        /// gives its message as the value.
        /// </summary>
        private static string GetStringValue(MDbgValue var)
        {
            try
            {
                return var != null ? var.GetStringValue(false) : Strings.DebuggerVariableValueNotValid;
            }
            catch(Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Adds nothing when the value, the list or the code position is null; an added variable is
        /// marked State true and tagged with the code part and file of the current stop.
        /// </summary>
        private static void AddVariableToListVars(MDbgValue var, ICollection<DebugVariable> vars, CodePosition codePosition)
        {
            try
            {
                if (var != null && vars != null && codePosition != null)
                {
                    var debugVar = new DebugVariable()
                    {
                        Value = var.GetStringValue(1, true),
                        Name = var.Name,
                        State = true,
                        CodePart = codePosition.CodePart,
                        CodeFilePath = codePosition.CodeFilePath,
                        TypeName = !String.IsNullOrEmpty(var.TypeName) ? var.TypeName : String.Empty
                    };
                    vars.Add(debugVar);
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
        }

        /// <summary>
        /// Resolves each name as written in the current frame; resolved names go to foundVars,
        /// unresolved ones to notFoundVars with the not-found text. An exception ends the loop and
        /// leaves both lists as filled so far.
        /// </summary>
        private void TryResolveInCurrentContext(IEnumerable<DebugVariable> vars, out List<DebugVariable> notFoundVars, out List<DebugVariable> foundVars)
        {
            notFoundVars = new List<DebugVariable>();
            foundVars = new List<DebugVariable>();
            try
            {
                foreach (DebugVariable var in vars)
                {
                    // Entries with an empty name are dropped from both lists.
                    if (!string.IsNullOrEmpty(var.Name))
                    {
                        MDbgFrame frame = m_debugger.Processes.Active.Threads.Active.CurrentFrame;
                        if (frame != null)
                        {
                            CodePosition codePosition;
                            // The position is recomputed for each name, always from the same
                            // current frame.
                            GetPosition(frame.SourcePosition.Path, frame.SourcePosition.Line, out codePosition);

                            var debugVariable = m_debugger.Processes.Active.ResolveVariable(var.Name, frame);
                            if (debugVariable != null)
                            {
                                AddVariableToListVars(debugVariable, foundVars, codePosition);
                                continue;
                            }
                        }
                        // Also reached when the thread has no current frame.
                        notFoundVars.Add(new DebugVariable() { Name = var.Name, Value = Strings.DebuggerVariableNotFound });
                    }
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
        }

        /// <summary>
        /// Second pass for names the frame could not resolve: each is tried as a member of the
        /// script instance by resolving this.&lt;name&gt;.
        /// </summary>
        private void TryResolveInClassContext(IEnumerable<DebugVariable> vars, out List<DebugVariable> notFoundVars, out List<DebugVariable> foundVars)
        {
            // Both outputs stay null unless the current frame lies inside a script section, so
            // callers must check for null.
            notFoundVars = null;
            foundVars = null;

            try
            {
                MDbgFrame frame = m_debugger.Processes.Active.Threads.Active.CurrentFrame;
                if (frame != null)
                {
                    CodePosition codePosition;
                    CodePositionState codePosState = GetPosition(frame.SourcePosition.Path, frame.SourcePosition.Line,
                        out codePosition);
                    if (codePosState == CodePositionState.InsideSection)
                    {
                        notFoundVars = new List<DebugVariable>();
                        foundVars = new List<DebugVariable>();

                        foreach (DebugVariable var in vars)
                        {
                            string dbgString = "this." + var.Name;
                            DebugVariable dbgVar = new DebugVariable();
                            // Each name has its own try, so one failing lookup is recorded as not
                            // found without ending the loop.
                            try
                            {
                                MDbgValue debugVariable = m_debugger.Processes.Active.ResolveVariable(dbgString,
                                    frame);
                                if (debugVariable != null)
                                {
                                    dbgVar.Name = debugVariable.Name;
                                    dbgVar.Value = GetStringValue(debugVariable);
                                    dbgVar.TypeName = debugVariable.TypeName;
                                    dbgVar.CodePart = codePosition.CodePart;
                                    dbgVar.CodeFilePath = codePosition.CodeFilePath;
                                    dbgVar.State = true;
                                    foundVars.Add(dbgVar);
                                }
                                else
                                {
                                    dbgVar.Value = Strings.DebuggerVariableNotFound;
                                    dbgVar.Name = var.Name;
                                    dbgVar.TypeName = string.Empty;
                                    notFoundVars.Add(dbgVar);
                                }
                            }
                            catch
                            {
                                dbgVar.Value = Strings.DebuggerVariableNotFound;
                                dbgVar.Name = var.Name;
                                dbgVar.TypeName = string.Empty;
                                notFoundVars.Add(dbgVar);
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
        }

        private void GetVariables(ICollection<string> names, out List<DebugVariable> vars)
        {
            // vars stays null when no names are given or no process is active.
            vars = null;
            try
            {
                if (names != null && names.Count > 0 && IsExistActiveDebugger(false))
                {
                    vars = new List<DebugVariable>();
                    var debugVars = new List<DebugVariable>();

                    // Every requested name starts with State false; only entries produced by a
                    // successful resolve carry State true.
                    foreach(string varName in names)
                    {
                        debugVars.Add(new DebugVariable()
                            {
                                Name = varName,
                                State = false
                            });
                    }

                    List<DebugVariable> foundVars, foundVarsInClass, notFoundVars, notFoundVarsInClass;

                    TryResolveInCurrentContext(debugVars, out notFoundVars, out foundVars);

                    // Only the names the current frame missed are tried as members of this.
                    TryResolveInClassContext(notFoundVars, out notFoundVarsInClass, out foundVarsInClass);

                    // Result order: names found in the frame, then members found on this, then
                    // names found nowhere. Outside a script section the class pass yields null
                    // lists, so there only names found in the frame appear.
                    if (foundVars != null && foundVars.Count > 0)
                    {
                        vars.AddRange(foundVars);
                    }

                    if (foundVarsInClass != null && foundVarsInClass.Count > 0)
                    {
                        vars.AddRange(foundVarsInClass);
                    }

                    if (notFoundVarsInClass != null && notFoundVarsInClass.Count > 0)
                    {
                        vars.AddRange(notFoundVarsInClass);
                    }

                    // Any entry still with State false gets the not-found text, so each unresolved
                    // name shows the same message.
                    foreach (DebugVariable var in vars)
                    {
                        if (!var.State)
                        {
                            var.Value = Strings.DebuggerVariableNotFound;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
        }
#endregion Variables

        /// <summary>
        /// Refreshes the shared state from the engine: always the breakpoint list; with
        /// DebugInfoTypeEnum.All also the position, and, when stopped inside a script section,
        /// variables, call stack and arguments.
        /// </summary>
        private void UpdateState(DebugInfoTypeEnum typeInfo, ICollection<string> names)
        {
            // Nothing is refreshed unless a process is active in Debug mode.
            if (IsExistActiveDebugger(true))
            {
                var debugState = m_debugState;

                //выделить точки останова
                var breakPoints = GetBreakpoints();

                if (debugState.Breakpoints == null)
                {
                    debugState.Breakpoints = new List<DebugBreakpoint>();
                }

                // Lists are cleared and refilled in place rather than replaced.
                debugState.Breakpoints.Clear();
                debugState.Breakpoints.AddRange(breakPoints);

                if (typeInfo == DebugInfoTypeEnum.All)
                {
                    CodePosition position;
                    // The position state decides below whether variables, stack and arguments are
                    // read; ThreadExecCommand also uses it to decide on an automatic restart.
                    debugState.CodePositionState = GetCurrentCodePosition(out position);
                    debugState.Position = position;

                    //если код внутри скриптов при шаговом выполнении
                    if (debugState.CodePositionState == CodePositionState.InsideSection)
                    {
                        // Read only at a stop inside a section; at other stops these lists keep
                        // their contents, which after a StartDebug are the lists cleared before
                        // the run.
                        List<DebugVariable> vars;

                        GetVariables(names, out vars);

                        if (debugState.Variables == null)
                        {
                            debugState.Variables = new List<DebugVariable>();
                        }

                        debugState.Variables.Clear();

                        if (vars != null)
                        {
                            debugState.Variables.AddRange(vars);
                        }

                        List<string> callStack = GetCallStack();
                        if (debugState.CallStack == null)
                        {
                            debugState.CallStack = new List<string>();
                        }
                        debugState.CallStack.Clear();
                        debugState.CallStack.AddRange(callStack);

                        // Arguments use the position just stored, so they are read for the module
                        // the stop falls in.
                        var arguments = GetArguments(debugState.Position);
                        if (debugState.Arguments == null)
                        {
                            debugState.Arguments = new List<DebugArgument>();
                        }
                        debugState.Arguments.Clear();
                        debugState.Arguments.AddRange(arguments);
                    }
                }

                // The working value is written back to the shared field at the end.
                m_debugState = debugState;
            }
        }

        /// <summary>
        /// Asks GetCodePosition about the line for every loaded module whose generated file matches
        /// fileName ignoring case. The first module reporting InsideSection wins; otherwise the
        /// last matching module's result is kept, and with no matching file the result is
        /// OutsideModules with cp null.
        /// </summary>
        private CodePositionState GetPosition(string fileName, int lineNumber, out CodePosition cp)
        {
            cp = null;
            var result = CodePositionState.OutsideModules;
            foreach (KeyValuePair<Guid, ScriptCode> p in m_loadScripts)
            {
                if (p.Value.SourceCodeFile.ToLower() == fileName.ToLower())
                {
                    result = GetCodePosition(lineNumber, p.Value, out cp);
                    if (result == CodePositionState.InsideSection)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps a script-relative line to a generated-file line as the chosen part's StartPos plus
        /// LineNumber minus 1. A script section starting at 120 with LineNumber 3 gives 122, and
        /// GetCodePosition maps 122 back to 122 - 120 + 1 = 3. Returns -1 when the module is not
        /// loaded or the requested part has no section.
        /// </summary>
        private int GetBreakpointRealPosition(Breakpoint bp)
        {
            int result = -1;

            if (bp != null)
            {
                int startPos = -1;
                if (m_loadScripts.ContainsKey(bp.ScriptModuleId))
                {
                    // A script part is found by matching the section's PublishName against
                    // AlgorithmName; an unmatched name leaves startPos at -1.
                    if (bp.CodePart == ScriptCodePart.Script && !string.IsNullOrEmpty(bp.AlgorithmName)
                        && m_loadScripts[bp.ScriptModuleId].Scripts != null)
                    {
                        foreach (var section in m_loadScripts[bp.ScriptModuleId].Scripts)
                        {
                            if (section.PublishName == bp.AlgorithmName)
                            {
                                startPos = section.StartPos;
                                break;
                            }
                        }
                    }

                    if (bp.CodePart == ScriptCodePart.Constructor
                        && m_loadScripts[bp.ScriptModuleId].Constructor != null)
                    {
                        startPos = m_loadScripts[bp.ScriptModuleId].Constructor.StartPos;
                    }

                    if (bp.CodePart == ScriptCodePart.Destructor
                        && m_loadScripts[bp.ScriptModuleId].Destructor != null)
                    {
                        startPos = m_loadScripts[bp.ScriptModuleId].Destructor.StartPos;
                    }

                    if (bp.CodePart == ScriptCodePart.LocalCode
                        && m_loadScripts[bp.ScriptModuleId].LocalCode != null)
                    {
                        startPos = m_loadScripts[bp.ScriptModuleId].LocalCode.StartPos;
                    }

                    if (bp.CodePart == ScriptCodePart.Using
                        && m_loadScripts[bp.ScriptModuleId].Using != null)
                    {
                        startPos = m_loadScripts[bp.ScriptModuleId].Using.StartPos;
                    }
                }

                if (startPos != -1)
                {
                    result = startPos + bp.LineNumber - 1;
                }
            }

            return result;
        }

        /// <summary>
        /// Undefined when there is no active thread, current frame or source position; otherwise
        /// the GetPosition result for the frame's file and line.
        /// </summary>
        private CodePositionState GetCurrentCodePosition(out CodePosition cp)
        {
            var result = CodePositionState.Undefined;
            cp = null;

            try
            {
                MDbgThreadCollection threads = m_debugger.Processes.Active.Threads;
                if (threads != null && threads.Count > 0 && threads.HaveActive)
                {
                    MDbgThread thread = threads.Active;
                    if (thread.HaveCurrentFrame)
                    {
                        MDbgFrame cFrame = thread.CurrentFrame;
                        if (cFrame != null)
                        {
                            MDbgSourcePosition position = cFrame.SourcePosition;
                            if (position != null)
                            {
                                result = GetPosition(position.Path, position.Line, out cp);
                                if (cp != null)
                                {
                                    // cp also records the file path as the engine reported it.
                                    cp.CodeFilePath = cFrame.SourcePosition.Path;
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }
    
            return result;
        }

        /// <summary>
        /// Позиция кода.
        /// </summary>
        /// <param name="line">Строка в в текущем контексте.</param>
        /// <param name="sc">Скрипт</param>
        /// <param name="codePos">Признак положения кода.</param>
        /// <returns>Смещение в скрипте.</returns>
        private static CodePositionState GetCodePosition(int line, ScriptCode sc, out CodePosition codePos)
        {
            // Undefined for a negative line, a null module or a module with an empty ScriptId.
            var result = CodePositionState.Undefined;
            codePos = null;

            if (line >= 0 && sc != null && sc.ScriptId != Guid.Empty)
            {
                // Lines at or before the module's StartPos, the namespace line found by ParseCode,
                // never fall in a section and give OutsideSection.
                if (line > sc.StartPos)
                {
                    //если обычный скрипт отладки
                    if (sc.Scripts != null && sc.Scripts.Count > 1)
                    {
                        // With several script sections, the one whose StartPos to EndPos range,
                        // both inclusive, holds the line is used.
                        foreach (var section in sc.Scripts)
                        {
                            if (line >= section.StartPos && line <= section.EndPos)
                            {
                                codePos = new CodePosition()
                                {
                                    CodePart = ScriptCodePart.Script,
                                    ModuleId = sc.ScriptId,
                                    CompileModuleId = sc.CompileScriptId,
                                    LineNo = line - section.StartPos + 1,
                                    ScriptFullName = section.PublishName
                                };
                                break;
                            }

                        }
                    }
                    //если код в одном скрипте (как правило экспериментальный скрипт)
                    else if (sc.Scripts != null && sc.Scripts[0] != null && line >= sc.Scripts[0].StartPos
                        && line <= sc.Scripts[0].EndPos)
                    {
                        // A single section is named with the module's first script name rather
                        // than its PublishName.
                        codePos = new CodePosition()
                        {
                            CodePart = ScriptCodePart.Script,
                            ModuleId = sc.ScriptId,
                            CompileModuleId = sc.CompileScriptId,
                            LineNo = line - sc.Scripts[0].StartPos + 1,
                            ScriptFullName = sc.ScriptNames[0].FullName
                        };
                    }

                    // Constructor, destructor and local code are checked after the scripts and
                    // each overwrites codePos on a match, so the last matching range wins.
                    if (sc.Constructor != null && line >= sc.Constructor.StartPos
                        && line <= sc.Constructor.EndPos)
                    {
                        codePos = new CodePosition()
                        {
                            CodePart = ScriptCodePart.Constructor,
                            ModuleId = sc.ScriptId,
                            CompileModuleId = sc.CompileScriptId,
                            LineNo = line - sc.Constructor.StartPos + 1,
                            ScriptFullName = sc.ScriptNames[0].FullName
                        };
                    }

                    if (sc.Destructor != null && line >= sc.Destructor.StartPos
                        && line <= sc.Destructor.EndPos)
                    {
                        codePos = new CodePosition()
                        {
                            CodePart = ScriptCodePart.Destructor,
                            ModuleId = sc.ScriptId,
                            CompileModuleId = sc.CompileScriptId,
                            LineNo = line - sc.Destructor.StartPos + 1,
                            ScriptFullName = sc.ScriptNames[0].FullName
                        };
                    }

                    if (sc.LocalCode != null && line >= sc.LocalCode.StartPos
                        && line <= sc.LocalCode.EndPos)
                    {
                        codePos = new CodePosition()
                        {
                            CodePart = ScriptCodePart.LocalCode,
                            ModuleId = sc.ScriptId,
                            CompileModuleId = sc.CompileScriptId,
                            LineNo = line - sc.LocalCode.StartPos + 1,
                            ScriptFullName = sc.ScriptNames[0].FullName
                        };
                    }
                }

                // A line inside a range gives InsideSection, no range gives OutsideSection, and a
                // position failing the checks below leaves Undefined.
                if (codePos != null)
                {
                    if (codePos.CodePart != ScriptCodePart.Unknown && codePos.LineNo >= 0 && codePos.ModuleId != Guid.Empty)
                    {
                        result = CodePositionState.InsideSection;
                    }
                }
                else
                {
                    result = CodePositionState.OutsideSection;
                }
            }

            return result;
        }

        /// <summary>
        /// Загрузить информацию о скриптах.
        /// </summary>
        /// <returns>Список информации о скриптах.</returns>
        private IList<ScriptInfo> LoadScriptInfos()
        {
            // Collects the ScriptInfo records of each path in ModulesFilePath; each file holds a
            // BinaryFormatter-serialized ScriptDebugInfo.
            IList<ScriptInfo> scriptInfos = new List<ScriptInfo>();

            try
            {
                var formatter = new BinaryFormatter();

                foreach (string modulePath in ModulesFilePath)
                {
                    FileStream fs = null;
                    try
                    {
                        fs = new FileStream(modulePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        // A file that cannot be opened or deserialized is logged and skipped; the
                        // remaining files are still read.
                        var debugInfo = (ScriptDebugInfo)formatter.Deserialize(fs);
                        List<ScriptInfo> sInfo = debugInfo.ScriptsInfo;
                        if (sInfo.Count > 0)
                        {
                            foreach (ScriptInfo si in sInfo)
                            {
                                scriptInfos.Add(si);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                    }
                    finally
                    {
                        // The stream is closed whether deserializing succeeded or failed.
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            return scriptInfos;
        }

        /// <summary>
        /// Reads each distinct non-empty SourceFilePath once and returns its lines keyed by that
        /// path.
        /// </summary>
        private static Dictionary<string, string[]> LoadSourceCode(IEnumerable<ScriptInfo> scriptInfos)
        {
            var result = new Dictionary<string, string[]>();
            var sourceFilesPath = new List<string>();

            foreach (var scriptInfo in scriptInfos)
            {
                // Paths are compared with ordinal string equality, so only identical spellings are
                // merged.
                if (!string.IsNullOrEmpty(scriptInfo.SourceFilePath) && !sourceFilesPath.Contains(scriptInfo.SourceFilePath))
                {
                    sourceFilesPath.Add(scriptInfo.SourceFilePath);
                }
            }

            if (sourceFilesPath.Count > 0)
            {
                foreach (string filePath in sourceFilesPath)
                {
                    string text = "";
                    // A missing file still gets an entry, built from empty text.
                    if (File.Exists(filePath))
                    {
                        using (var fileReader = new StreamReader(filePath))
                        {
                            try
                            {
                                string read = fileReader.ReadLine();
                                while (read != null)
                                {
                                    // Lines are rejoined with CRLF and the whole text is then
                                    // handed to StringUtilities.StringToStringArray, whose array
                                    // ParseCode scans by index.
                                    text = text + read + "\r\n";
                                    read = fileReader.ReadLine();
                                }
                            }
                            catch(Exception ex)
                            {
                                // A read error keeps the lines read so far.
                                ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                            }
                        }
                    }
                    var strArray = StringUtilities.StringToStringArray(text);
                    result.Add(filePath, strArray);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds m_loadScripts from the generated source. For each ScriptInfo it finds a module
        /// block between ModuleCodeStart and ModuleCodeEnd whose next line opens the namespace
        /// Ralvatix plus the compile id, then cuts out the constant, constructor, destructor,
        /// local-code and script sections inside it.
        /// </summary>
        private void ParseCode(IDictionary<string, string[]> sourceCode, IEnumerable<ScriptInfo> scriptInfos)
        {
            var selectedCode = new Dictionary<ScriptInfo, string[]>();

            foreach (ScriptInfo info in scriptInfos)
            {
                // Records whose source file was not read are ignored.
                if (info.SourceFilePath != null && sourceCode.ContainsKey(info.SourceFilePath))
                {
                    selectedCode.Add(info, sourceCode[info.SourceFilePath]);
                }
            }

            foreach (var s in selectedCode)
            {
                string[] sourceCodeStringArray = s.Value;

                // The compile module id is written without dashes, as in the generated namespace
                // name.
                string compileScriptId = s.Key.CompileScriptModuleId.ToString().Replace("-", string.Empty);

                if (!string.IsNullOrEmpty(compileScriptId))
                {
                    for (int i = 0; i < sourceCodeStringArray.Length; i++)
                    {
                        //если найден код скрипта 
                        if (sourceCodeStringArray[i] == ModuleCodeStart)
                        {
                            // The start marker must equal the whole line, with no surrounding
                            // spaces, unlike the section markers, which are trimmed; a marker on
                            // the very first line is rejected by the check below.
                            int startIndexScriptModule = i;
                            // Returns 0 when no end marker follows, which the check below rejects.
                            int endIndexScriptModule = FindEndScriptModuleCode(sourceCodeStringArray,
                                startIndexScriptModule);

                            //если началo модуля найдено, найден конец модуля и нижняя граница больше верхней
                            if (startIndexScriptModule > 0 && endIndexScriptModule > 0
                                && endIndexScriptModule > startIndexScriptModule)
                            {
                                // Moves to the line after the start marker. It must begin with the
                                // namespace declaration for this compile id; otherwise scanning
                                // continues from the following lines and may reach another module
                                // block.
                                i = i + 1;
                                //если следующая строчка содержит объявление пространства
                                if (sourceCodeStringArray[i].StartsWith("namespace Ralvatix" + compileScriptId))
                                {
                                    // startPosN, the namespace line's index, becomes the module's
                                    // StartPos, and the four fixed sections are searched from it.
                                    int startPosN = i;
                                    ParseScriptSecton section;

                                    //вычленить константу
                                    i = ParseScriptSection(ConstSectionStart, sourceCodeStringArray, startPosN,
                                        out section, endIndexScriptModule, null);
                                    // Only the constant-section call moves i: script sections are
                                    // searched from two lines past the constant section's closing
                                    // marker. Without a constant section ParseScriptSection
                                    // returns -1 + 2 = 1, so the script search starts near the top
                                    // of the file.
                                    ScriptSection constSection = section.Section;

                                    //вычленить конструктор
                                    ParseScriptSection(ConstructorSectionStart,
                                        sourceCodeStringArray, startPosN,
                                        out section, endIndexScriptModule, null);
                                    // Constructor, destructor and local-code sections are searched
                                    // from the namespace line and leave i untouched; a missing one
                                    // gives a null section.
                                    ScriptSection constructSection = section.Section;

                                    //вычленить деструктор
                                    ParseScriptSection(DestructorSectionStart, sourceCodeStringArray,
                                        startPosN, out section, endIndexScriptModule, null);
                                    ScriptSection destructSection = section.Section;

                                    //вычленить локальный код
                                    ParseScriptSection(LocalCodeSectionStart, sourceCodeStringArray, startPosN,
                                        out section, endIndexScriptModule, null);
                                    ScriptSection localCodeSection = section.Section;

                                    var scriptsSection = new List<ScriptSection>();

                                    if (i < endIndexScriptModule)
                                    {
                                        //вычленить все скрипты
                                        while (i < endIndexScriptModule)
                                        {
                                            // Each call takes the next script section after the
                                            // previous one; stub sections whose declaration names
                                            // no known algorithm come back as NotNeeds and are
                                            // skipped.
                                            i = ParseScriptSection(ScriptSectionStart, sourceCodeStringArray,
                                                i, out section, endIndexScriptModule, s.Key.ScriptsFullNames);
                                            if (section.Section != null && section.Result == SectionParseResult.Found)
                                            {
                                                scriptsSection.Add(section.Section);
                                            }
                                            // Ends the loop once no further marker pair exists
                                            // before the module end.
                                            if (section.Result != SectionParseResult.NotNeeds
                                                && section.Result == SectionParseResult.NotFound)
                                            {
                                                i = endIndexScriptModule;
                                            }
                                        }
                                    }

                                    // The module is registered only if one section was found for
                                    // each script name in the record; a partial match leaves it
                                    // unloaded and the scan goes on.
                                    if (scriptsSection.Count == s.Key.ScriptsFullNames.Count)
                                    {
                                        //сформировать информацию о загруженном скрипте.
                                        var newLoadedScript = new ScriptCode(null, null, scriptsSection, destructSection,
                                            localCodeSection, constructSection, constSection)
                                        {
                                            StartPos = startPosN,
                                            ScriptId = s.Key.ScriptModuleId,
                                            CompileScriptId = s.Key.CompileScriptModuleId,
                                            ScriptNames = new List<AlgoritmInfo>(s.Key.ScriptsFullNames),
                                            SourceCodeFile = s.Key.SourceFilePath
                                        };

                                        //добавить новый код в загруженные
                                        Guid loadScriptId = s.Key.ScriptModuleId;

                                        try
                                        {
                                            // A module id already in the map throws; the exception
                                            // is logged and the earlier entry is kept.
                                            m_loadScripts.Add(loadScriptId, newLoadedScript);
                                        }
                                        catch(Exception ex)
                                        {
                                            ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
                                        }
                                        finally
                                        {
                                            // After a registration attempt the scan of this file
                                            // for this record ends, so each record yields at most
                                            // one module.
                                            i = sourceCodeStringArray.Length;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Index of the first line at or after index that equals ModuleCodeEnd exactly, or 0 when
        /// there is none or the array is null.
        /// </summary>
        private static int FindEndScriptModuleCode(string[] sourceCodeStringArray, int index)
        {
            int endIndex = 0;
            if (sourceCodeStringArray != null)
            {
                for (int i = index; i < sourceCodeStringArray.Length; i++)
                {
                    if (sourceCodeStringArray[i] == ModuleCodeEnd)
                    {
                        endIndex = i;
                        break;
                    }
                }
            }
            return endIndex;
        }

        private static int ParseScriptSection(string codePartIdentifier, string[] sourceCodeStringArray, int curIndex,
                                            out ParseScriptSecton sectionCode, int endIndex, ICollection<AlgoritmInfo> algoritmInfos)
        {
            //тут хранится начало секции
            var startIndex = -1;
            //тут хранится концо секции
            var endSectionIndex = -1;

            ParseScriptSecton pSS = new ParseScriptSecton();

            if (codePartIdentifier != string.Empty)
            {
                //поиск начала и конца секции+
                for (int i = curIndex; i < endIndex; i++)
                {
                    // Section markers are compared after trimming, so indentation is allowed.
                    string line = sourceCodeStringArray[i].Trim();
                    if (string.Equals(line, codePartIdentifier))
                    {
                        // startIndex is at least 2 once set, so the next occurrence always closes
                        // the section.
                        if (startIndex > 0)
                        {
                            endSectionIndex = i;
                        }
                        else
                        {
                            startIndex = i + 2;
                        }
                    }
                    if (startIndex != -1 && endSectionIndex != -1)
                    {
                        break;
                    }
                }

                //если начало и конец секции найдены
                if (startIndex > 0 && endSectionIndex >= startIndex)
                {
                    // Markers on adjacent lines give endSectionIndex below startIndex and count as
                    // not found.
                    ScriptSection code;
                    bool extractResult = ExtractCodeFromPosition(sourceCodeStringArray, startIndex, endSectionIndex, algoritmInfos,
                        out code);
                    if (extractResult)
                    {
                        pSS.Result = SectionParseResult.Found;
                        pSS.Section = code;
                    }
                    else
                    {
                        // A false extract means a script section whose declaration names no known
                        // algorithm; it is reported as NotNeeds, so the caller skips it and keeps
                        // scanning.
                        if (code == null)
                        {
                            pSS.Result = SectionParseResult.NotNeeds;
                        }
                        pSS.Section = null;
                    }
                }
                else
                {
                    // NotFound tells the script loop in ParseCode to stop.
                    pSS.Result = SectionParseResult.NotFound;
                    pSS.Section = null;
                }
            }
            else
            {
                pSS.Result = SectionParseResult.NotFound;
                pSS.Section = null;
            }

            sectionCode = pSS;
            return endSectionIndex + 2;
        }

        /// <summary>
        /// Copies the section lines into Code and, when algorithm infos are given, decides which
        /// script the section belongs to.
        /// </summary>
        private static bool ExtractCodeFromPosition(string[] sourceCodeStringArray, int start, int end, ICollection<AlgoritmInfo> algoritmInfos, out ScriptSection scriptCode)
        {
            string code = string.Empty;
            string algorithmName = string.Empty;
            // start is 1-based, so start - 1 is the array index of the first section line, and end
            // - 1, the last copied index, is the line before the closing marker.
            for (int i = start - 1; i < end; i++)
            {
                code = code + sourceCodeStringArray[i] + Environment.NewLine;
            }

            if (algoritmInfos != null && algoritmInfos.Count > 0)
            {
                string publicFunctionLine = string.Empty;
                bool functionLineFound = false;
                // Looks back from index start over ten lines, toward and past the opening marker,
                // for the first line containing private, public or protected, taken as the
                // declaration of the section's function.
                for (int j = start; j > start - 10; j--)
                {
                    if (sourceCodeStringArray[j].Contains("private") || sourceCodeStringArray[j].Contains("public") || sourceCodeStringArray[j].Contains("protected"))
                    {
                        if (!functionLineFound)
                        {
                            publicFunctionLine = sourceCodeStringArray[j];
                            functionLineFound = true;
                        }
                    }
                }
                //ищем публичное название функции в скрипте.
                int matchLength = 0;
                // Longest match wins: with names Run and RunAll and the line public void RunAll(),
                // both occur and RunAll is chosen because 6 is longer than 3.
                foreach (var algInfo in algoritmInfos)
                {
                    if (algInfo.NameInScript != string.Empty)
                    {
                        int index = publicFunctionLine.IndexOf(algInfo.NameInScript);
                        if (index >= 0 && algInfo.NameInScript.Length > matchLength)
                        {
                            algorithmName = algInfo.FullName;
                            matchLength = algInfo.NameInScript.Length;
                        }
                    }
                }

                //процедуры скрипта в секции нет - заглушка
                if (algorithmName == string.Empty)
                {
                    // No matching name marks a stub section without a script procedure: no section
                    // and false.
                    scriptCode = null;
                    return false;
                }

                scriptCode = new ScriptSection()
                {
                    StartPos = start,
                    Code = code,
                    EndPos = end,
                    PublishName = algorithmName
                };
                return true;
            }

            // Without algorithm infos, as for the constant, constructor, destructor and local-code
            // sections, extraction always succeeds with an empty PublishName.
            scriptCode = new ScriptSection()
            {
                StartPos = start,
                Code = code,
                EndPos = end,
                PublishName = algorithmName
            };
            return true;
        }
       #endregion Methods
    }

}
