using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Ralvatix.Tools.Scripting.DebugScript.Design;
using Ralvatix.Tools.Scripting.Resources;
using TD.SandBar;
using System;
using System.Drawing;
using Ralvatix.Tools.Utilities;

namespace Ralvatix.Tools.Scripting.DebugScript
{
    /// <summary>
    /// Форма отладчика.
    /// </summary>
    public partial class ScriptDebuggerForm : Form, IScriptDebuggerView
    {
        #region Fields

        /// <summary>
        /// Created in the constructor rather than the designer, and never replaced afterwards.
        /// </summary>
        private readonly ScriptsControl m_scripts;

        /// <summary>
        /// HelpTopicId
        /// </summary>
        private const string HeplTopicId = "ScriptDebug";

        #endregion

        #region .ctor

        /// <summary>
        /// Конструктор.
        /// </summary>
        public ScriptDebuggerForm()
        {
            // Must run first: the code below uses controls created by the designer.
            InitializeComponent();

            Icon = LR.GetIcon("ScriptDebugger.ico");

            InitImageList();

            // эти объекты не нужно настраивать под конкретный язык
            // поэтому они инициализируются тут, а не в дизайнере
            m_debugInfo.Enabled = true;

            // не нужно создавать дизайнер (или в дизайнере задавать текст), который будет только ради
            // того, чтобы задать у объекта свойство DockStyle
            m_scripts = new ScriptsControl {Dock = DockStyle.Fill};
            // The editor fills the right panel of splitContainer1; the designer puts the script
            // tree in the left panel.
            splitContainer1.Panel2.Controls.Add(m_scripts);

            m_scripts.ToogleBreakPoint += ScriptsToogleBreakPoint;
            m_scripts.GetArgumentValue += OnGetArgumentValue;
            m_scripts.ChangedCarretPosition += ChangedCarretPosition;
            m_scripts.TabChanged += OnTabChanged;
            // Key presses in child controls reach this handler because the designer sets
            // KeyPreview. Setting Handled keeps the child from also processing F5, F9, F10 and
            // F11.
            KeyDown += ScriptDebuggerForm_KeyDown;

            m_scriptsTree.ChangeSelectedScript += ScriptsTreeChangeSelectedScript;
            m_debugInfo.GotoSelectedBreakPoint += OnGotoSelectedBreakPoint;
            
            m_debugInfo.RequestVariables += OnRequestVariables;

            // подгружаем текст помощи
            HelpUtilities.InitHelpProvider(ref m_helpProvider, this, HeplTopicId);
        }

        #endregion

        /// <summary>
        /// Список иконок, которые выводятся на кнопках управления и дерева.
        /// </summary>
        private void InitImageList()
        {
            // The order of these Add calls fixes each icon's index, and the designer's ImageIndex
            // values depend on it: Exit is 0, StartDebug 4, PauseBebug 5, StepOver 6, StepInto 7,
            // StepOut 8, the three breakpoint icons 9 to 11, and the four info windows 12 to 15.
            // Inserting or moving an icon shifts every later button's image.
            imageList1.Images.Add(LR.GetIcon("Exit.ico"));
            imageList1.Images.Add(LR.GetIcon("attach.ico"));
            imageList1.Images.Add(LR.GetIcon("detach.ico"));
            imageList1.Images.Add(LR.GetIcon("OpenFile.ico"));
            imageList1.Images.Add(LR.GetIcon("StartDebug.ico"));
            imageList1.Images.Add(LR.GetIcon("PauseBebug.ico"));
            imageList1.Images.Add(LR.GetIcon("StepOver.ico"));
            imageList1.Images.Add(LR.GetIcon("StepInto.ico"));
            imageList1.Images.Add(LR.GetIcon("StepOut.ico"));
            imageList1.Images.Add(LR.GetIcon("breakpoint_add.ico"));
            imageList1.Images.Add(LR.GetIcon("breakpoint_del.ico"));
            imageList1.Images.Add(LR.GetIcon("breakpoints_delete.ico"));
            imageList1.Images.Add(LR.GetIcon("locals.ico"));
            imageList1.Images.Add(LR.GetIcon("argumWnd.ico"));
            imageList1.Images.Add(LR.GetIcon("callstack.ico"));
            imageList1.Images.Add(LR.GetIcon("breakpointsWnd.ico"));
        }

        #region IScriptDebugger members 

        #region View Properties

        /// <summary>
        /// Полнре имя приложения, в контексе которого отлаживаются скрипты.
        /// </summary>
        public string ApplicationForDebug { get; set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Подключение к процессу для отладки.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void AttachBtn_Activate(object sender, EventArgs e)
        {
            var args = new SendCommandExtEventArgs
                           {
                               Command = ComandsEnum.Attach
                           };

            // With no subscriber, the button does nothing.
            if (SendCommand != null) 
                SendCommand(this, args);
        }

        /// <summary>
        /// Отключение от процесса для отладки.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void DetachBtn_Activate(object sender, EventArgs e)
        {
            var args = new SendCommandExtEventArgs
                           {
                               Command = ComandsEnum.Detach
                           };

            if (SendCommand != null) 
                SendCommand(this, args);
        }

        /// <summary>
        /// загрузить код.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void OpenFileBtn_Activate(object sender, EventArgs e)
        {
            var args = new SendCommandExtEventArgs
                           {
                               Command = ComandsEnum.LoadCode
                           };

            if (SendCommand != null) 
                SendCommand(this, args);
        }

        /// <summary>
        /// Старт отладки.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void RunBtn_Activate(object sender, EventArgs e)
        {
            StartDebug();
        }

        /// <summary>
        /// Действия, выполняемые при начале отладки.
        /// </summary>
        private void StartDebug()
        {
            var args = new SendCommandExtEventArgs
            {
                Command = ComandsEnum.StartDebug
            };

            //передадим переменные, которые нужно проверьть
            var names = m_debugInfo.GetActualVarNames();
            // An empty list is sent as null, so receivers see either null or a non-empty list.
            if (names != null && names.Count > 0)
                args.VarsNames = names;
            else
                args.VarsNames = null;

            if (SendCommand != null) 
                SendCommand(this, args);
        }
        
        /// <summary>
        /// Остановка процесса.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void StopBtn_Activate(object sender, EventArgs e)
        {
            // Both Pause buttons are wired here, and they send StopDebug.
            var args = new SendCommandExtEventArgs
                           {
                               Command = ComandsEnum.StopDebug
                           };
            if (SendCommand != null) 
                SendCommand(this, args);
        }

        /// <summary>
        /// Шагнуть через.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void StepOverBtn_Activate(object sender, EventArgs e)
        {
            StepOver();
        }

        /// <summary>
        /// Шагнуть внутрь.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void StepIntoBtn_Activate(object sender, EventArgs e)
        {
            StepInto();
        }

        /// <summary>
        /// Шагнуть наружу.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void StepOutBtn_Activate(object sender, EventArgs e)
        {
            StepOut();
        }

        /// <summary>
        /// Событие, полученное при запросе значения параметров из отлаживаемого приложения.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void OnGetArgumentValue(object sender, DebuggerSendMessageEventArgs e)
        {
            if (GetArgumentValue != null) 
                GetArgumentValue(this, e);
        }

        /// <summary>
        /// Событие изменения брейкпоинта в скрипте.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void ScriptsToogleBreakPoint(object sender, BreakpointEventArgs e)
        {
            if (ToogleBreakPoint != null) 
                ToogleBreakPoint(this, e);
        }

        /// <summary>
        /// Добавить или удалить брейкпоинт.
        /// </summary>
        private void ToogleBreakpoint()
        {
            bool isAdd;
            // isAdd reports whether the toggle added or removed the breakpoint at the cursor. It
            // is passed on as State.
            var bp = m_scripts.ToogleCurrentPositionBreakPoint(out isAdd);

            var args = new BreakpointEventArgs
                           {
                               BreakPoint = bp,
                               State = isAdd
                           };
            // F9 raises ToogleBreakPoint from here. Toggles made inside the editor reach the same
            // event through ScriptsToogleBreakPoint.
            if (ToogleBreakPoint != null) 
                ToogleBreakPoint(this, args);
        }

        /// <summary>
        /// Удаление всех брейкпоинтов.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void DelAllBreakpointsBtn_Activate(object sender, EventArgs e)
        {
            var args = new SendCommandExtEventArgs
            {
                Command = ComandsEnum.DelAllBeakpoints
            };

            // Breakpoints are removed from the editor first, and the command is sent afterwards
            // even when no one handles it.
            m_scripts.DeleteAllBreakPoints();

            if (SendCommand != null) 
                SendCommand(this, args);
        }

        #region Debug Info Buttons

        private void WatchMenuBtn_Activate(object sender, EventArgs e)
        {
            // Only changes which info page is shown; no command is sent to the debugger.
            m_debugInfo.ActivateDebugInfo(DebugInfoTypeEnum.Watch);
        }

        private void CallStackMenuBtn_Activate(object sender, EventArgs e)
        {
            m_debugInfo.ActivateDebugInfo(DebugInfoTypeEnum.CallStack);
        }

        private void BreakpointsMenuBtn_Activate(object sender, EventArgs e)
        {
            m_debugInfo.ActivateDebugInfo(DebugInfoTypeEnum.Breakpoints);
        }

        private void ArgumentsMenuBtn_Activate(object sender, EventArgs e)
        {
            m_debugInfo.ActivateDebugInfo(DebugInfoTypeEnum.Arguments);
        }

        #endregion

        #region Help Buttons

        /// <summary>
        /// Обработка угрузки Помощи.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void HelpMenuBarItem_BeforePopup(object sender, MenuPopupEventArgs e)
        {
            // With no host path set, opening the Help menu shows nothing.
            if (!string.IsNullOrEmpty(ApplicationForDebug))
            {
                var language = Application.CurrentCulture.Name;

                // The relative part is Help\<culture>\DataRate.chm, one folder above the host's
                // folder. For example, a host in C:\App\Bin with culture ru-RU gives
                // ..\Help\ru-RU\DataRate.chm resolved against C:\App\Bin.
                var s = PathUtilities.RestoreFromRelative(Path.GetDirectoryName(ApplicationForDebug), "..\\Help\\" + language + "\\DataRate.chm");

                HelpUtilities.ShowTopic(this, s, HeplTopicId);
            }
        }

        #endregion

        #region Breakpoints Buttons

        /// <summary>
        /// The menu item and the toolbar button share this behaviour; the editor raises the toggle
        /// event that ScriptsToogleBreakPoint forwards.
        /// </summary>
        private void InsertBreakpointMenuBtn_Activate(object sender, EventArgs e)
        {
            m_scripts.InsertBreakpointInCurrentPosition();
        }

        private void InsertBreakpointBtn_Activate(object sender, EventArgs e)
        {
            m_scripts.InsertBreakpointInCurrentPosition();
        }

        private void DelBreakpointMenuBtn_Activate(object sender, EventArgs e)
        {
            m_scripts.DeleteBreakpointInCurrentPosition();
        }

        private void DelBreakpointBtn_Activate(object sender, EventArgs e)
        {
            m_scripts.DeleteBreakpointInCurrentPosition();
        }

        private void DelAllBreakpointsMenuBtn_Activate(object sender, EventArgs e)
        {
            // Same steps as the toolbar button's handler, so changes must be made in both places.
            var args = new SendCommandExtEventArgs
            {
                Command = ComandsEnum.DelAllBeakpoints
            };

            m_scripts.DeleteAllBreakPoints();

            if (SendCommand != null) 
                SendCommand(this, args);
        }

        #endregion

        /// <summary>
        /// Событие нажатия клавиш.
        /// </summary>
        /// <param name="sender">Отправитель.</param> 
        /// <param name="e">Параметры события.</param> 
        private void ScriptDebuggerForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F5)
            {
                StartDebug();
                e.Handled = true;
            }

            if (e.KeyCode == Keys.F9)
            {
                ToogleBreakpoint();
                e.Handled = true;
            }

            if (e.KeyCode == Keys.F10)
            {
                StepOver();
                e.Handled = true;
            }

            if (e.KeyCode == Keys.F11)
            {
                StepInto();
                e.Handled = true;
            }
        }
        #endregion 

        #endregion

        #region View Events

        /// <summary>
        /// Событие отправки команды отладчику.
        /// </summary>
        public event EventHandler<SendCommandExtEventArgs> SendCommand;

        /// <summary>
        /// Событие добавления или удаления брейкпоинт.
        /// </summary>
        public event EventHandler<BreakpointEventArgs> ToogleBreakPoint;

        /// <summary>
        /// Событие запроса параметров отлаживаемого приложения.
        /// </summary>
        public event EventHandler<DebuggerSendMessageEventArgs> GetArgumentValue;

        /// <summary>
        /// Событие запроса переменных.
        /// </summary>    
        public event EventHandler<SendCommandExtEventArgs> VariablesCommand;

        /// <summary>
        /// Событие перед закрытием отладчика.
        /// </summary>
        public event EventHandler<EventArgs> BeforeCloseDebugger;


        /// <summary>
        /// Событие после загрузки окна.
        /// </summary>
        public event EventHandler<EventArgs> AfterLoad;
        #region Overridden
        /// <summary>
        /// После  Load.
        /// </summary>
        /// <param name="e">Event args.</param>
        protected override void OnLoad(EventArgs e)
        {
            // base.OnLoad runs first, so Load handlers have finished before AfterLoad is raised.
            base.OnLoad(e);
            if (AfterLoad != null)
            {
                AfterLoad(this, EventArgs.Empty);
            }
        }
        #endregion
        #endregion
        #region Debug Methods
        /// <summary>
        /// Событие изменения позиции курсора в коде.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void ChangedCarretPosition(object sender, CarretPositionEventArgs e)
        {
            // The status bar shows the caption from Strings followed by the number, for example
            // the line caption plus 12.
            LineStatusBarItem.Text = Strings.Ln+ e.Line;
            ColumnStatusBarItem.Text = Strings.Col+e.Column;
        }

        /// <summary>
        /// Обработчик запроса значения переменных.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void OnRequestVariables(object sender, RequestVariablesEventArgs e)
        {
            // Any non-null list is forwarded; an empty one becomes null in RequestVariables.
            if (e.VarNames != null && e.VarNames.Count >= 0)
                RequestVariables(e.VarNames);
        }

        /// <summary>
        /// Сделать запрос на получение значений переменных.
        /// </summary>
        /// <param name="varNames">Список имён переменных.</param>
        private void RequestVariables(List<string> varNames)
        {
            var args = new SendCommandExtEventArgs
                           {
                               Command = ComandsEnum.GetVariables
                           };

            // As with the other commands, an empty name list is sent as null. This request goes
            // out through VariablesCommand, not SendCommand.
            if (varNames != null && varNames.Count > 0)
                args.VarsNames = varNames;
            else
                args.VarsNames = null;

            if (VariablesCommand != null) 
                VariablesCommand(this, args);
        }

        /// <summary>
        /// Событие смены активного файла.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void ScriptsTreeChangeSelectedScript(object sender, ScriptIdentifyEventArgs e)
        {
            // Opens the script selected in the tree in the editor.
            m_scripts.ActivateScript(e.Script.Script, e.Script.AlgoInfo);
        }

        /// <summary>
        /// Событие активации сетки брейкпоинтов.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void OnGotoSelectedBreakPoint(object sender, DebugBreakpointEventArgs e)
        {
            var bp = e.Breakpoint;
            // CodeFilePath is left null; the script is located from the breakpoint's module id,
            // code part and line.
            var pos = new CodePosition
                          {
                              CodeFilePath = null,
                              CodePart = bp.CodePart,
                              LineNo = bp.LineNo,
                              ModuleId = bp.ScriptId,
                              ScriptFullName = bp.ScriptFullName
                          };

            // The tab is switched first, and then the tree selection follows the same script.
            m_scripts.ChangeCurrentScriptTab(pos);
            m_scriptsTree.SelectNode(bp.ScriptFullName);
        }

        /// <summary>
        /// Событие при закрытии формы.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void ScriptDebuggerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Raised on every close, including the one caused by Application.Exit.
            if (BeforeCloseDebugger != null) 
                BeforeCloseDebugger(this, EventArgs.Empty);
        }

        /// <summary>
        /// Выход.
        /// </summary>
        private void StepOut()
        {
            var args = new SendCommandExtEventArgs
            {
                Command = ComandsEnum.StepOut
            };

            //передадим переменные, которые нужно проверьть
            var names = m_debugInfo.GetActualVarNames();
            if (names != null && names.Count > 0)
                args.VarsNames = names;
            else
                args.VarsNames = null;

            if (SendCommand != null) 
                SendCommand(this, args);
        }

        /// <summary>
        /// Шаг внутрь.
        /// </summary>
        private void StepInto()
        {
            var args = new SendCommandExtEventArgs
            {
                Command = ComandsEnum.StepInto
            };

            //передадим переменные, которые нужно проверьть
            var names = m_debugInfo.GetActualVarNames();
            if (names != null && names.Count > 0)
                args.VarsNames = names;
            else
                args.VarsNames = null;

            if (SendCommand != null) 
                SendCommand(this, args);
        }

        /// <summary>
        /// Шаг через.
        /// </summary>
        private void StepOver()
        {
            var args = new SendCommandExtEventArgs();

            //передадим переменные, которые нужно проверьть
            var names = m_debugInfo.GetActualVarNames();
            if (names != null && names.Count > 0)
                args.VarsNames = names;
            else
                args.VarsNames = null;

            // Command is set after the names here, unlike the other commands, and the order has no
            // effect.
            args.Command = ComandsEnum.StepOver;
           
            if (SendCommand != null) 
                SendCommand(this, args);
        }
        #endregion

        #region IScriptDebuggerView Members

        /// <summary>
        /// Обработчик перевода отладчика в режим "Загружен код для отладки".
        /// </summary>
        public bool LoadCode(Dictionary<Guid, ScriptCode> scripts, ManualResetEvent ev)
        {
            if (m_scripts != null)
            {
                // Both loads may be posted rather than run here. Posted calls run on the UI thread
                // in the order they were posted, so the editor tabs are filled before the tree. ev
                // is passed on to LoadScripts unchanged.
                InvokeInCorrectThread(delegate { m_scripts.LoadScripts(scripts, ev); });
                InvokeInCorrectThread(delegate { m_scriptsTree.LoadScripts(scripts); });

                // The status text is cleared even if the posted loads have not run yet.
                TextStatusBarItem.Text = string.Empty;
            }

            // Returns true in every case, including when m_scripts is null and nothing was loaded.
            return true;
        }

        /// <summary>
        /// Произвести очистку внешнего вида.
        /// </summary>
        public void ClearControls()
        {
            m_scripts.Clear();
            m_scriptsTree.Clear();
        } 
        #endregion

        /// <summary>
        /// Обновление отладочной информации.
        /// </summary>
        /// <param name="infoType">Тип информации.</param>
        /// <param name="info">Информация.</param>
        public void UpdateDebugInfo(DebugInfoTypeEnum infoType, object info)
        {
            m_debugInfo.UpdateInfo(infoType, info);
        }
        /// <summary>
        /// Обработчик перевода отладчика в режим "Отстутствует текущая позиция".
        /// </summary>
        public void DisposePosition()
        {
            if (m_scripts != null)
            {
                InvokeInCorrectThread(delegate { m_scripts.DisposePosition(); });
                InvokeInCorrectThread(delegate { m_debugInfo.DisposeInfos(); });
               
                // The status text and tree state are also set through InvokeInCorrectThread,
                // after the two calls above.
                InvokeInCorrectThread(delegate { TextStatusBarItem.Text = Strings.DebuggerDoing; });
                // The script tree stays disabled until RefreshView reports an active debugger.
                InvokeInCorrectThread(delegate { EnabledView(false); });
            }
        }

        /// <summary>
        /// Включить или отключить дерево скриптов.
        /// </summary>
        private void EnabledView(bool state)
        {
            m_scriptsTree.Enabled = state;
        }

        /// <summary>
        /// Активировать окно.
        /// </summary>
        public void ActivateView()
        {
            // Activate is posted the same way as the other updates, so a call from a background
            // thread is dropped while the editor has no handle.
            InvokeInCorrectThread(Activate);
        }

        /// <summary>
        /// Обработчик перевода отладчика в режим "Отладчик отсоединён от работающей прогаммы".
        /// </summary>
        public void DebugProcessLost()
        {
            // Application.Exit ends the whole application, not just this window. Closing the forms
            // raises FormClosing, which in turn raises BeforeCloseDebugger.
            Application.Exit();
        }


        /// <summary>
        /// Вывести соообщение об ошибке.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        public void ShowMessage(string message)
        {
             // заполняет TextStatusBarItem сообщением типа Ошибка...
             if (!string.IsNullOrEmpty(message))
             {
                 // A null or empty message leaves the previous status text in place.
                 TextStatusBarItem.Text = message;
             }
        }

        #region Private Methods

        /// <summary>
        /// Выполнить желаемое действие в правильном потоке.
        /// </summary>
        /// <param name="action">Действие</param>
        private void InvokeInCorrectThread(refreshDelegate action)
        {
            // On the UI thread the action runs at once. From any other thread it is posted to the
            // UI thread.
            if (InvokeRequired)
            {
                // While m_scripts has no window handle, calls from a background thread are dropped
                // rather than queued. Otherwise BeginInvoke returns at once, so the caller goes on
                // before the action has run.
                if (m_scripts.IsHandleCreated)
                    BeginInvoke(action);
            }
            else
                action();
        }

        /// <summary>
        /// Событие перехода на другую вкладку файлов.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void OnTabChanged(object sender, TabChangedEventArgs e)
        {
            // Keeps the tree selection in step with the active editor tab.
            // ScriptsTreeChangeSelectedScript syncs the other way.
            m_scriptsTree.SelectNode(e.ScriptFullName);
        }
        #region Refresh View Methods

        /// <summary>
        /// Обновление внешнего вида.
        /// </summary>
        /// <param name="debugState"> Состояние отладки.</param>
        public void RefreshView(DebugState debugState)
        {
            // debugState is dereferenced below without any further null check.
            Constraints.CheckNotNull(debugState, "debugState");

            InvokeInCorrectThread(delegate { m_scripts.RefreshView(debugState); });

            InvokeInCorrectThread(delegate {
            // иначе при отладке шаг туда-обратно скрипт выделяется несколько раз в дереве
            string scriptFullName = null;
            if (debugState.IsActive)
            {
                TextStatusBarItem.Text = Strings.DebuggerReady;
                InvokeInCorrectThread(delegate { RefreshDebugInfos(debugState); });

                EnabledView(true);
                if (debugState.Position != null)
                {
                    scriptFullName = debugState.Position.ScriptFullName;
                }
            }
            else
            {
                TextStatusBarItem.Text = Strings.NoActiveDebugProcess;
                EnabledView(false);
            }

            // scriptFullName stays null when the debugger is inactive or has no position, and it
            // is passed to SelectNode as null in that case.
            m_scriptsTree.SelectNode(scriptFullName);

            // Run is enabled only when attached, code is loaded and no run is in progress. For
            // example, attached, loaded and not debugging enables Run and the three steps and
            // disables Pause. Setting debugging to true reverses all of these.
            RunBtn.Enabled = debugState.IsAttached && debugState.IsLoadedCode && !debugState.IsDebugging;
            PauseBtn.Enabled = debugState.IsAttached && debugState.IsLoadedCode && debugState.IsDebugging;
            // Stepping is allowed in exactly the same state as Run, so the step buttons copy its
            // value. Run must therefore be assigned first.
            StepOverBtn.Enabled = RunBtn.Enabled;
            StepIntoBtn.Enabled = RunBtn.Enabled;
            StepOutBtn.Enabled = RunBtn.Enabled;

            // Each menu item mirrors its toolbar button. These lines must stay after the toolbar
            // assignments, or they copy the previous state.
            RunMenuBtn.Enabled = RunBtn.Enabled;
            PauseMenuBtn.Enabled = PauseBtn.Enabled;
            StepOverMenuBtn.Enabled = StepOverBtn.Enabled;
            StepIntoMenuBtn.Enabled = StepIntoBtn.Enabled;
            StepOutMenuBtn.Enabled = StepOutBtn.Enabled;
            });
        }
        private void RefreshDebugInfos(DebugState debugState)
        {
            m_debugInfo.RefreshDebugInfos(debugState);
        }
        #endregion

        /// <summary>
        /// Пункт меню "Выход".
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Параметры события.</param>
        private void ExitMenuBtn_Activate(object sender, EventArgs e)
        {
            // Ends the whole application, the same as losing the debugged process.
            Application.Exit();
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Делегат для сокращения кода в InvokeInCorrectThread.
        /// </summary>
        private delegate void refreshDelegate();

        #endregion
    }
}
