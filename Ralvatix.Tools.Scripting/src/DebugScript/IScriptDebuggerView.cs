namespace Ralvatix.Tools.Scripting.DebugScript
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    /// <summary>
    /// Интерфейс для представления отладчкиа
    /// </summary>
    public interface IScriptDebuggerView
    {
        #region Events

        /// <summary>
        /// Возникает при инициации отправки информации из отладчика
        /// </summary>
        event EventHandler<SendCommandExtEventArgs> SendCommand;

        /// <summary>
        /// Возникает при инициции запроса кода кества
        /// </summary>
        event EventHandler<SendCommandExtEventArgs> VariablesCommand;

        /// <summary>
        /// Возникает после загрузки отладчика
        /// </summary>
        event EventHandler<EventArgs> AfterLoad;

        /// <summary>
        /// Возникает перед закрытием отладчика
        /// </summary>
        event EventHandler<EventArgs> BeforeCloseDebugger;

        /// <summary>
        /// Обработчик события  добавления или удаления точки прерывания 
        /// </summary>
        event EventHandler<BreakpointEventArgs> ToogleBreakPoint;

        /// <summary>
        /// Событие запроса значения аргумента
        /// </summary>
        event EventHandler<DebuggerSendMessageEventArgs> GetArgumentValue;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets or sets ApplicationForDebug.
        /// </summary>
        string ApplicationForDebug { get; set; }

        #endregion Properties

        #region Public methods and operators

        /// <summary>
        /// Загружает код и всу вспомогательную функцианальность для отладки
        /// </summary>
        /// <param name="scripts">
        /// Словарь с подобраным кодом для отладки
        /// </param>
        /// <param name="ev">
        /// The ev.
        /// </param>
        /// <returns>Возвращает истину, если загрузка прошла успешно.</returns>
        bool LoadCode(
            Dictionary<Guid, ScriptCode> scripts,
            ManualResetEvent ev);

        /// <summary>
        /// Отчищает все контролы
        /// </summary>
        void ClearControls();

        /// <summary>
        /// Перерисовывает вьюшку отладчика
        /// </summary>
        /// <param name="state">
        /// состояние на которое позиционируется объект.
        /// </param>
        void RefreshView(DebugState state);

        /// <summary>
        /// Добавляет данные для полей аргументов, стека, 
        /// </summary>
        /// <param name="typeInfo">
        /// Тип информации которую необходимо добавить
        /// </param>
        /// <param name="info">
        /// Информация которую необходимо добавить
        /// </param>
        void UpdateDebugInfo(DebugInfoTypeEnum typeInfo, object info);

        /// <summary>
        /// Убирает жeлтую стрелку указывающую текущюю позицию кода.
        /// </summary>
        void DisposePosition();

        /// <summary>
        /// Показывает ми фокусирует объект Debugger
        /// </summary>
        void ActivateView();

        /// <summary>
        /// Сообщает отладчку о том что он потерял активный процесс кода
        /// </summary>
        void DebugProcessLost();

        /// <summary>
        /// Вывод сообщения в информационный контрол
        /// </summary>
        /// <param name="message"></param>
        void ShowMessage(string message);

        #endregion Public methods and operators
    }
}
