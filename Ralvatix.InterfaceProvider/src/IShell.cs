    using System;
    using System.Windows.Forms;
    using Ralvatix.InterfaceProvider.Interfaces;
    using Ralvatix.Tools;
    using Ralvatix.Tools.ViewControllers;

namespace Ralvatix.InterfaceProvider {
    /// <summary>
    /// Central shell contract: windows, commands, hotkeys, status bar, property panel and persisted
    /// layout all go through it.
    /// </summary>
    public interface IShell {
        /// <summary>
        /// Событие вызывающееся после выполнения команды, т.е. из метода InvokeCommand.
        /// </summary>
        event EventHandler OnCommandComplete;

        /// <summary>
        /// TRUE - команда отмена или возврат действия в процессе выполнения;
        /// FALSE - стандартное состояние.
        /// </summary>
        bool UndoRedoActionInProgress { get; }

        /// <summary>
        /// Позволяет активировать/отключить разрешение на вызов команд из меню.
        /// В случае если это свойство равно false при нажатии на комбинацию клавиш
        /// в ответ будет void, если true, то при вызове какой-либо из команд получим ответ.
        /// </summary>
        bool HotKeysEnable { get; set; }

        /// <summary>
        /// Панель состояния главного окна.
        /// </summary>
        IStatusBar StatusBar { get; }

        /// <summary>
        /// Менеджер редакторов.
        /// </summary>
        EditorManager EditorManager { get; }
        
        /// <summary>
        /// Менеджер панелей инструментов.
        /// <see cref="Ralvatix.InterfaceProvider.BarManager"/>
        /// </summary>
        BarManager BarManager { get; }
        
        /// <summary>
        /// Главная форма приложения.
        /// </summary>
        Form MainFrame { get; }
        
        /// <summary>
        /// Название заголовка главной формы.
        /// </summary>
        string TitleText { get; set; }
        
        /// <summary>
        /// Контроллирует панель свойств, если свойство равно true,
        /// то панель свойств отображатся не будет.
        /// </summary>
        bool RunTime { get; set; }

        /// <summary>
        /// GUID редактора, пока в дали какая-либо активная панель, она имет
        /// атрибут редактор, правда этот редактор нужен для того, что бы команды
        /// управляющие редакторами могли ходить в редактор за информации, когда редактор
        /// не задан равно как и активное окно, команды не работают.
        /// </summary>
        Guid CurrentEditor { get; set; }
        
        /// <summary>
        /// Панель свойств.
        /// </summary>
        IPropertyWindow PropertyWindow { get; }

        /// <summary>
        /// Свойство определяющее необходимо ли сбрасывать назад Menu, Toolbars;
        /// </summary>
        bool IsResetMenuAndToolbar { get; set; }

        /// <summary>
        /// Свойство определяющее необходимо ли сбрасывать размер окон верстки;
        /// </summary>
        bool IsResetWindowLayout { get; set; }

        /// <summary>
        /// Активирует активный документ (если он есть).
        /// </summary>
        void ActiveteDocument();

        /// <summary>
        /// Создание рабочего окна.
        /// </summary>
        /// <param name="title">Заголовок рабочего окна.</param>
        /// <returns>Форма - создано рабочее окно.</returns>
        Form CreateMainFrame(string title);

        /// <summary>
        /// Создание дочернего окна редактора.
        /// </summary>
        /// <param name="name">Название создаваемого окна.</param>
        /// <param name="windowType">Тип окна.</param>
        /// <param name="dockState">Закрепление окна.</param>
        /// <returns>Создоное дочернее окно редактора.</returns>
        IWnd CreateWnd(
            string name,
            WindowType windowType,
            DockState dockState);

        /// <summary>
        /// Создание дочернего окна редактора.
        /// </summary>
        /// <param name="name">Название создаваемого окна.</param>
        /// <param name="viewController">Обработчик событий отображения
        /// <see cref="Ralvatix.Tools.ViewControllers.ViewController"/>.</param>
        /// <param name="windowType">Тип окна.</param>
        /// <param name="dockState">Закрепление окна.</param>
        /// <returns>Создоное дочернее окно редактора.</returns>
        IWnd CreateWnd(
            string name,
            ViewController viewController,
            WindowType windowType,
            DockState dockState);

        /// <summary>
        /// Создание дочернего окна редактора.
        /// </summary>
        /// <param name="name">Название создаваемого окна.</param>
        /// <param name="control">Дочерний элемент управления редактора.</param>
        /// <param name="windowType">Тип окна.</param>
        /// <param name="dockState">Закрепление окна.</param>
        /// <returns>Создоное дочернее окно редактора.</returns>
        IWnd CreateWnd(
            string name,
            Control control,
            WindowType windowType,
            DockState dockState);

        /// <summary>
        /// Создание дочернего окна редактора.
        /// </summary>
        /// <param name="name">Название создаваемого окна.</param>
        /// <param name="viewController">Обработчик событий отображения
        /// <see cref="Ralvatix.Tools.ViewControllers.ViewController"/>.</param>
        /// <param name="cookie">Идентификатор поиска окна.</param>
        /// <param name="control">Дочерний элемент управления редактора.</param>
        /// <param name="windowType">Тип окна.</param>
        /// <param name="dockState">Закрепление окна.</param>
        /// <returns>Создоное дочернее окно редактора.</returns>
        IWnd CreateWnd(
            string name,
            ViewController viewController,
            object cookie,
            Control control,
            WindowType windowType,
            DockState dockState);

        /// <summary>
        /// Создание дочернего окна редактора.
        /// </summary>
        /// <param name="windowInfo">Параметры создаваемого окна.</param>
        /// <returns>Создоное дочернее окно редактора.</returns>
        IWnd CreateWnd(WindowInfo windowInfo);

        /// <summary>
        /// Поиск дочернего окна редактора по идентификатору.
        /// </summary>
        /// <param name="cookie">Идентификатор поиска окна.</param>
        /// <returns>Созданное или найденное дочернее окно редактора.</returns>
        IWnd GetWnd(object cookie);

        /// <summary>
        /// Задание обработчика событий отображения.
        /// </summary>
        /// <param name="wnd">Владелец обработчика.</param>
        /// <param name="viewController">Задаваемый обработчик.</param>
        void SetWndViewController(IWnd wnd, ViewController viewController);

        /// <summary>
        /// Задание обработчика события проверки запрета команды.
        /// </summary>
        /// <param name="fb">Обработчик события <see cref="CreateCommandPermissionFeedBack"/>.</param>
        void SetCreateCommandPermissionFeedBack(CreateCommandPermissionFeedBack fb);

        /// <summary>
        /// Задание обработчика события проверки запрета группы команд.
        /// </summary>
        /// <param name="fb">Обработчик события <see cref="CreateGroupCommandPermissionFeedBack"/>.</param>
        void SetCreateGroupCommandPermissionFeedBack(CreateGroupCommandPermissionFeedBack fb);

        /// <summary>
        /// Создание группы команд.
        /// </summary>
        /// <param name="groupInfo">Параметры создаваемой группы.</param>
        /// <returns>Созданная группа команд.</returns>
        GroupCommand CreateGroupCommand(GroupCommandInfo groupInfo);

        /// <summary>
        /// Получение группы комманд по идентификатору.
        /// </summary>
        /// <param name="guid">Идентификатор искомой группы команд.</param>
        /// <returns>Найденная группа команд.</returns>
        GroupCommand GetGroupCommand(Guid guid);

        /// <summary>
        /// Получение команды по ее GUID(строковому представлению)
        /// </summary>
        Command GetCommand(string guid);

        /// <summary>
        /// Получение команды по идентификатору.
        /// </summary>
        /// <param name="id">Идентификатор искомой команды.</param>
        /// <returns>Найденное значение команды.</returns>
        Command GetCommand(Guid id);

        /// <summary>
        /// Создание команды.
        /// </summary>
        /// <param name="groupCommand">Группа в которую должна входить команда.</param>
        /// <param name="commandInfo">Параметры создаваемой команды.</param>
        /// <returns>Созданное значение команды.</returns>
        Command CreateCommand(GroupCommand groupCommand, CommandInfo commandInfo);

        /// <summary>
        /// Вызывает команду.
        /// </summary>
        /// <param name="guid">Форматированное GUID команды.</param>
        void InvokeCommand(string guid);

        /// <summary>
        /// Вызывает команду.
        /// </summary>
        /// <param name="guid">Идентификатор вызываемой команды.</param>
        void InvokeCommand(Guid guid);

        /// <summary>
        /// Вызывает команду.
        /// </summary>
        /// <param name="command">Вызываемая команда.</param>
        void InvokeCommand(Command command);

        /// <summary>
        /// Создает команду из глагола пришедшего из miForm.
        /// </summary>
        /// <param name="verb">Глагол.</param>
        /// <returns>Созданная по глаголу команда.</returns>
        Command CreateVerbCommand(Verb verb);

        /// <summary>
        /// Подписывает на события из Shell.
        /// </summary>
        /// <param name="obj">Подписываемый компонент.</param>
        void Advise(IShellComponent obj);

        /// <summary>
        /// Отменяет подписку.
        /// </summary>
        /// <param name="obj">Отписываемый компонент.</param>
        void UnAdvise(IShellComponent obj);

        /// <summary>
        /// Разрешает команды причины delay включаемая таймером
        /// в некоторых случаях например в иерархии так же там отказывается
        /// при сильном изменении иерархии, из БД, когда иерархии собственно там нету.
        /// Так же вызывается при смене вкладок editor'a
        /// </summary>
        void ForcedUIUpdate();

        /// <summary>
        /// Вызывет построение и отображение контектстного меню.
        /// </summary>
        void FillContextMenu(ContextMenu contextMenu, ViewController viewController);

        /// <summary>
        /// Вызывает загрузку из файла настройки с именем fileName.
        /// </summary>
        /// <param name="fileName">Имя файла настроек.</param>
        void LoadCustomizeSettings(string fileName);

        /// <summary>
        /// Загружает файл разметки окна.
        /// </summary>
        void LoadWindowsLayout(string fileName);

        /// <summary>
        /// Сохраняет разметку окна.
        /// </summary>
        void SaveWindowsLayout(string fileName);

        /// <summary>
        /// Сохраняет текущие настройки.
        /// </summary>
        void SaveCustomizeSettings();
    }
}
