/*
 * Drives the script debugger window: the view's commands, breakpoint toggles and value queries are
 * forwarded to a ManagedDebugger, and a timer polls the debugger's state once a second and pushes
 * only what changed back to the view. LoadConfigInfo has to run before the view raises AfterLoad,
 * because the Attach sent then takes ApplicationForDebug as its argument. A successful attach
 * leads through CheckAttach to a LoadCode command; once a poll sees that LoadCode succeeded,
 * OnLoadCodeCompleted has the view load the scripts and then starts debugging. The view's event
 * handlers and the timer thread share the same debugger and view, while m_debugState is used only
 * by the timer callback.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

using Ralvatix.Debugger.ConsoleDebugger;
using Ralvatix.Debugger.ConsoleDebugger.DebugInformation;
using Ralvatix.Tools.Scripting.Resources;


namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Предоставляет логику отладчика сценариев.
    /// </summary>
    public class ScriptDebuggerPresenter
    {
        /// <summary>
        /// The window this presenter serves; its events are subscribed once, in the constructor.
        /// </summary>
        private readonly IScriptDebuggerView m_view;
        /// <summary>
        /// Created together with the presenter, so it exists before any view event can reach a
        /// handler.
        /// </summary>
        private readonly ManagedDebugger m_debugger = new ManagedDebugger();

        /// <summary>
        /// The debugger state as last shown in the view; each tick UpdateView compares the
        /// debugger's new state with it and copies every change into it.
        /// </summary>
        private readonly DebugState m_debugState;

        /// <summary>
        /// One-shot timer: UpdateView re-arms it at the end of every tick, so ticks cannot overlap
        /// and a slow tick delays the next one.
        /// </summary>
        private readonly System.Threading.Timer m_updateTimer;

        /// <summary>
        /// The application to attach to, taken from the first config entry and sent as the argument
        /// of every Attach command.
        /// </summary>
        public string ApplicationForDebug { get; set; }


        public ScriptDebuggerPresenter(IScriptDebuggerView view)
        {
            m_debugState = new DebugState();

            m_view = view;
            m_view.SendCommand += OnSendCommand;
            m_view.AfterLoad += OnAfterViewLoad;
            m_view.BeforeCloseDebugger += OnBeforeCloseDebugger;
            m_view.ToogleBreakPoint += ToogleBreakPoint;
            m_view.GetArgumentValue += OnGetArgumentValue;
            m_view.VariablesCommand += ActivateVariablesCommand;

            // This constructor passes the timer itself as the callback state, which UpdateView
            // casts back in order to re-arm it; handlers and state are set up before the timer is
            // armed, and the first poll comes 1000 ms later, once, since the period is 0.
            m_updateTimer = new System.Threading.Timer(UpdateView);
            m_updateTimer.Change(1000, 0);
        }

        /// <summary>
        /// Expected layout: [0] application to debug, [1] log folder, [2] value for
        /// EventStartDebugGuid, [3] and onward module file paths. Only a null or empty array is
        /// skipped; any other array is also read at indexes 1 and 2, so it needs at least three
        /// entries.
        /// </summary>
        public void LoadConfigInfo(string[] configInfo)
        {
            if (configInfo != null && configInfo.Length > 0)
            {
                ApplicationForDebug = configInfo[0];
                m_view.ApplicationForDebug = ApplicationForDebug;
                CreateLog(configInfo[1]);
                m_debugger.EventStartDebugGuid = configInfo[2];
                // Example: {"app", "logs", "id", "a.dll", "b.dll"} appends two module paths.
                for (var i = 3; i < configInfo.Length; i++)
                {
                    m_debugger.ModulesFilePath.Add(configInfo[i]);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It builds currentState holding only the parts that changed
        /// since the last tick, leaving unchanged lists and Position null, copies each change into
        /// m_debugState, and refreshes the view when anything changed.
        /// </summary>
        private void UpdateView(object state)
        {
            // The cached lists may start out null; replacing them with empty lists lets the
            // comparisons below read Count and call Contains without null checks.
            if (m_debugState.Variables == null)
            {
                m_debugState.Variables = new System.Collections.Generic.List<DebugVariable>();
            }
            if (m_debugState.Arguments == null)
            {
                m_debugState.Arguments = new System.Collections.Generic.List<DebugArgument>();
            }
            if (m_debugState.CallStack == null)
            {
                m_debugState.CallStack = new System.Collections.Generic.List<string>();
            }
            if (m_debugState.Breakpoints == null)
            {
                m_debugState.Breakpoints = new System.Collections.Generic.List<DebugBreakpoint>();
            }

            DebugState currentState = new DebugState();
            try
            {
                // Read once and reused for every comparison in this tick.
                DebugState debuggerState = m_debugger.DebugState;

                if (debuggerState.Variables != null)
                {
                    // A different count already counts as a change.
                    bool variablesChanged = (debuggerState.Variables.Count != m_debugState.Variables.Count);
                    // With equal counts, variables are compared by index on Name and Value, so a
                    // reordering counts as a change: old [x=1, y=2] and new [y=2, x=1] already
                    // differ at index 0.
                    if (!variablesChanged && debuggerState.Variables != null && debuggerState.Variables.Count > 0)
                    {
                        for (int i = 0; i < debuggerState.Variables.Count; i++)
                        {
                            DebugVariable newVariable = debuggerState.Variables[i];
                            DebugVariable oldVariable = m_debugState.Variables[i];
                            if (newVariable.Name != oldVariable.Name || newVariable.Value != oldVariable.Value)
                            {
                                variablesChanged = true;
                                break;
                            }
                        }
                    }
                    if (variablesChanged)
                    {
                        // The cached list is refilled with the debugger's items instead of being
                        // replaced by the debugger's list object.
                        m_debugState.Variables.Clear();
                        m_debugState.Variables.AddRange(debuggerState.Variables);
                        if (m_debugState.Variables.Count >= 0)
                        {
                            // currentState gets a separate list, so what the view receives does
                            // not change when m_debugState is refilled on a later tick.
                            currentState.Variables = new System.Collections.Generic.List<DebugVariable>();
                            currentState.Variables.AddRange(m_debugState.Variables);
                        }
                    }
                }

                if (debuggerState.Arguments != null)
                {
                    bool argumentsChanged = false;
                    // Arguments, call stack and breakpoints are checked by membership plus count,
                    // not by index, so the same items in another order are no change: old [a, b]
                    // and new [b, a] have equal counts and each new item is found.
                    foreach (var arg in debuggerState.Arguments)
                    {
                        if (!m_debugState.Arguments.Contains(arg))
                        {
                            argumentsChanged = true;
                            break;
                        }
                    }

                    if (argumentsChanged || debuggerState.Arguments.Count != m_debugState.Arguments.Count)
                    {
                        m_debugState.Arguments.Clear();
                        m_debugState.Arguments.AddRange(debuggerState.Arguments);
                        if (m_debugState.Arguments.Count >= 0)
                        {
                            currentState.Arguments = new System.Collections.Generic.List<DebugArgument>();
                            currentState.Arguments.AddRange(m_debugState.Arguments);
                        }
                    }
                }

                if (debuggerState.CallStack != null)
                {
                    bool callStackChanged = false;
                    // Same membership-and-count test; with repeated frames, old [f, f, g] and new
                    // [f, g, g] have equal counts and every new item is found, so no change is
                    // reported.
                    foreach (var c in debuggerState.CallStack)
                    {
                        if (!m_debugState.CallStack.Contains(c))
                        {
                            callStackChanged = true;
                            break;
                        }
                    }

                    if (callStackChanged || debuggerState.CallStack.Count != m_debugState.CallStack.Count)
                    {
                        m_debugState.CallStack.Clear();
                        m_debugState.CallStack.AddRange(debuggerState.CallStack);
                        if (m_debugState.CallStack.Count >= 0)
                        {
                            currentState.CallStack = new System.Collections.Generic.List<string>();
                            currentState.CallStack.AddRange(m_debugState.CallStack);
                        }
                    }
                }

                if (debuggerState.Breakpoints != null)
                {
                    bool breakpointsChanged = false;
                    foreach (var breakpoint in debuggerState.Breakpoints)
                    {
                        if (!m_debugState.Breakpoints.Contains(breakpoint))
                        {
                            breakpointsChanged = true;
                            break;
                        }
                    }

                    if (breakpointsChanged || debuggerState.Breakpoints.Count != m_debugState.Breakpoints.Count)
                    {
                        m_debugState.Breakpoints.Clear();
                        m_debugState.Breakpoints.AddRange(debuggerState.Breakpoints);
                        if (m_debugState.Breakpoints.Count >= 0)
                        {
                            currentState.Breakpoints = new System.Collections.Generic.List<DebugBreakpoint>();
                            currentState.Breakpoints.AddRange(m_debugState.Breakpoints);
                        }
                    }
                }

                // A changed Position goes into currentState, and that later also clears the
                // current-line marker.
                if (m_debugState.Position != debuggerState.Position)
                {
                    m_debugState.Position = debuggerState.Position;
                    currentState.Position = m_debugState.Position;
                }

                // Set by a change in the code position state or in any of the four flags below;
                // such a change refreshes the view even when no list or Position changed.
                bool needRefreshView = false;

                // Обновление состояния и позиции кода
                if (m_debugState.CodePositionState != debuggerState.CodePositionState)
                {
                    m_debugState.CodePositionState = debuggerState.CodePositionState;
                    currentState.CodePositionState = m_debugState.CodePositionState;
                    needRefreshView = true;
                }

                if (m_debugState.IsActive != debuggerState.IsActive)
                {
                    needRefreshView = true;
                }
                // The four flags are copied into currentState on every tick, changed or not, so
                // every refresh carries their current values.
                currentState.IsActive = m_debugState.IsActive = debuggerState.IsActive;

                if (m_debugState.IsAttached != debuggerState.IsAttached)
                {
                    needRefreshView = true;
                }
                currentState.IsAttached = m_debugState.IsAttached = debuggerState.IsAttached;


                if (m_debugState.IsLoadedCode != debuggerState.IsLoadedCode)
                {
                    needRefreshView = true;
                }
                currentState.IsLoadedCode = m_debugState.IsLoadedCode = debuggerState.IsLoadedCode;

                if (m_debugState.IsDebugging != debuggerState.IsDebugging)
                {
                    needRefreshView = true;
                }
                currentState.IsDebugging = m_debugState.IsDebugging = debuggerState.IsDebugging;

                // True when any list or Position was put into currentState during this tick.
                bool positionChanged = ((currentState.Variables != null) ||
                    (currentState.Arguments != null) ||
                    (currentState.CallStack != null) ||
                    (currentState.Breakpoints != null) ||
                    (currentState.Position != null));
                if (needRefreshView || positionChanged)
                {
                    // The current-line marker is cleared only when Position changed or a state
                    // change set needRefreshView; a change in the lists alone keeps it.
                    if (currentState.Position != null || needRefreshView)
                    {
                        // Сброс состояния текущей строки (зеленая стрелка).
                        m_view.DisposePosition();
                    }

                    // RefreshView receives currentState, whose null lists and Position mean those
                    // parts did not change.
                    m_view.RefreshView(currentState);
                    m_view.ActivateView();
                }

                // This holds on every tick while the debugger stays attached to an inactive
                // process, so DebugProcessLost can be called on several ticks in a row.
                if (debuggerState.IsAttached && !debuggerState.IsActive)
                {
                    // Обработка закрытия процесса.
                    m_view.DebugProcessLost();
                }

                // OperationResult is set to -1 before OnLoadCodeCompleted runs, so this test,
                // which needs 0, no longer matches that state object on later ticks.
                // OnLoadCodeCompleted blocks this thread for up to 60 s, and since the timer is
                // re-armed only after UpdateView returns, polling pauses meanwhile.
                if (debuggerState.LastCommand.Command == ComandsEnum.LoadCode &&
                    debuggerState.OperationResult == 0)
                {
                    debuggerState.OperationResult = -1;
                    OnLoadCodeCompleted();
                }
            }
            catch (Exception ex)
            {
                // A failure in any step of a tick is only traced, and the timer is still re-armed
                // after the catch, so polling goes on.
                Scripting.DebugScript.ScriptDebuggerLog.Trace.TraceData(TraceEventType.Information, 0, ex);
            }

            ((System.Threading.Timer)state).Change(1000, 0);
        }

        /// <summary>
        /// Sets up logging in three steps: create the log, point it at the folder from the second
        /// config entry, then make sure the script debugger's trace log exists.
        /// </summary>
        private static void CreateLog(string folderPath)
        {
            Logging.Log.Create();
            Logging.Log.SetLogFolderName(folderPath, 1073741823);
            Scripting.DebugScript.ScriptDebuggerLog.EnsureCreated();
        }

        /// <summary>
        /// Called from UpdateView on the timer thread once LoadCode has succeeded. It hands the
        /// view the debugger's LoadScripts together with an event to signal, waits, gives the view
        /// an empty breakpoint list, and only then sends StartDebug.
        /// </summary>
        private void OnLoadCodeCompleted()
        {
            if (m_debugger != null)
            {
                System.Collections.Generic.List<IDebugInfo> breakpoints;
                // The view signals m when it has loaded the scripts. The wait gives up after 60 s,
                // and StartDebug is sent in either case.
                // On timeout the event is left open, because the view may still signal it later.
                ManualResetEvent m = new ManualResetEvent(false);
                m_view.LoadCode(m_debugger.LoadScripts, m);
                if (m.WaitOne(60000, false))
                {
                    m.Close();
                }

                breakpoints = new System.Collections.Generic.List<IDebugInfo>();
                m_view.UpdateDebugInfo(DebugInfoTypeEnum.Breakpoints, breakpoints);

                m_debugger.ExecuteCommand(new DebugCommand()
                                                {
                                                    Command = ComandsEnum.StartDebug,
                                                    CommandArgs = null,
                                                    WaitEvent = null
                                                });
            }
        }

        /// <summary>
        /// Shows the text both in the view and in a modal message box; MessageBox.Show blocks the
        /// calling thread until the box is closed.
        /// </summary>
        private void OnDebuggerSendTextMessage(string Message)
        {
            m_view.ShowMessage(Message);
            MessageBox.Show(Message);
        }

        /// <summary>
        /// Sends Detach when the window is about to close; no cached state is cleared here.
        /// </summary>
        private void OnBeforeCloseDebugger(object sender, EventArgs e)
        {
            if (m_debugger != null)
            {
                m_debugger.ExecuteCommand(new DebugCommand()
                                                {
                                                    Command = ComandsEnum.Detach,
                                                    CommandArgs = null,
                                                    WaitEvent = null
                                                });
            }
        }

        /// <summary>
        /// e.State true sets the breakpoint given in e.BreakPoint, false resets it.
        /// </summary>
        private void ToogleBreakPoint(object sender, BreakpointEventArgs e)
        {
            if (m_debugger != null)
            {
                if (e.State)
                {
                    m_debugger.ExecuteCommand(new DebugCommand()
                                                    {
                                                        Command = ComandsEnum.SetBreakpoint,
                                                        CommandArgs = e.BreakPoint,
                                                        WaitEvent = null
                                                    });
                }
                else
                {
                    m_debugger.ExecuteCommand(new DebugCommand()
                                                    {
                                                        Command = ComandsEnum.ResetBreakpoint,
                                                        CommandArgs = e.BreakPoint,
                                                        WaitEvent = null
                                                    });
                }
            }
        }

        /// <summary>
        /// Answers a value query in place: e.Message arrives holding a name and, on a match, is
        /// replaced by that item's Value. Arguments are searched before variables, so an argument
        /// hides a variable of the same name, and the first match in each list wins; with no match
        /// e.Message still holds the name. It reads the debugger's live state, not m_debugState.
        /// </summary>
        private void OnGetArgumentValue(object sender, DebuggerSendMessageEventArgs e)
        {
            if (m_debugger != null)
            {
                bool isFind = false;
                if (m_debugger.DebugState.Arguments != null)
                {
                    foreach (var arg in m_debugger.DebugState.Arguments)
                    {
                        if (arg.Name == e.Message)
                        {
                            e.Message = arg.Value;
                            isFind = true;
                            break;
                        }
                    }
                }
                if (!isFind)
                {
                    if (m_debugger.DebugState.Variables != null)
                    {
                        foreach (var variable in m_debugger.DebugState.Variables)
                        {
                            if (variable.Name == e.Message)
                            {
                                e.Message = variable.Value;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Выполнить переданную команду.
        /// </summary>
        private void ActivateVariablesCommand(object sender, SendCommandExtEventArgs e)
        {
            if (m_debugger != null)
            {
                // Unlike OnSendCommand, nothing is filtered or rewritten here: every command,
                // Undefined and Attach included, goes out with VarsNames as its arguments.
                m_debugger.ExecuteCommand(new DebugCommand()
                                                {
                                                    Command = e.Command,
                                                    CommandArgs = e.VarsNames,
                                                    WaitEvent = null
                                                });
            }
        }

        /// <summary>
        /// Maps the attach result: 0 sends LoadCode, whose success UpdateView later detects in
        /// order to run OnLoadCodeCompleted; 1 and 2 only show a message; any other value does
        /// nothing.
        /// </summary>
        private void CheckAttach(int OperationResult)
        {
            switch (OperationResult)
            {
                case 0:
                    m_debugger.ExecuteCommand(new DebugCommand()
                                                    {
                                                        Command = ComandsEnum.LoadCode,
                                                        CommandArgs = null,
                                                        WaitEvent = null
                                                    });
                    break;

                case 1:
                    // Нет процесса для подключения
                    OnDebuggerSendTextMessage(Resources.Strings.DebuggerNotProcToAttach);
                    break;

                case 2:
                    // Процесс уже отлаживается
                    OnDebuggerSendTextMessage(Resources.Strings.DebuggerProcAlreadyDebugging);
                    break;
            }
        }

        /// <summary>
        /// Обработка события после загрузки представления
        /// </summary>
        private void OnAfterViewLoad(object sender, EventArgs e)
        {
            if (m_debugger != null)
            {
                // Attach is sent as soon as the view has loaded, and its result is read from
                // DebugState right after ExecuteCommand returns.
                m_debugger.ExecuteCommand(new DebugCommand()
                                                {
                                                    Command = ComandsEnum.Attach,
                                                    CommandArgs = ApplicationForDebug,
                                                    WaitEvent = null
                                                });
                CheckAttach(m_debugger.DebugState.OperationResult);
            }
        }

        /// <summary>
        /// Выполнить переданную команду из представления
        /// </summary>
        private void OnSendCommand(object sender, SendCommandExtEventArgs e)
        {
            if (m_debugger != null)
            {
                // Undefined is dropped without reaching the debugger.
                if (e.Command != ComandsEnum.Undefined)
                {
                    DebugCommand command = new DebugCommand()
                                                {
                                                    Command = e.Command,
                                                    CommandArgs = e.VarsNames,
                                                    WaitEvent = null
                                                };
                    // For Attach the view's arguments are replaced by ApplicationForDebug, the
                    // same argument used on view load.
                    if (e.Command == ComandsEnum.Attach)
                    {
                        command.CommandArgs = ApplicationForDebug;
                    }
                    m_debugger.ExecuteCommand(command);

                    // After Attach the result goes through CheckAttach, as on view load; after
                    // Detach the view's controls are cleared; other commands need no follow-up.
                    if (e.Command == ComandsEnum.Attach)
                    {
                        CheckAttach(m_debugger.DebugState.OperationResult);
                    }
                    else if (e.Command == ComandsEnum.Detach)
                    {
                        m_view.ClearControls();
                    }
                }
            }
        }
    }
}
