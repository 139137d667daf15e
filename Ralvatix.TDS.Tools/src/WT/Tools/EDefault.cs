/*
 * Gives each named integer tag its own value by declaring every constant as the one written just
 * before it plus one, starting from _ZeroBeginElement = 0. For example, MultiTag = 0 + 1 = 1,
 * MultiAlgorithm = 2, OneTag = 3, NoTag = 4, RootEntry = 5 and Version = 6. Because each step adds
 * exactly one, the values are strictly increasing and contiguous, so no two constants share a
 * number and none is negative. _TotalElements ends the sequence and equals the number of constants
 * declared before it, counting _ZeroBeginElement. Moving, inserting or deleting a declaration
 * shifts the value of everything after it, up to and including _TotalElements. These are C# const
 * fields, so the compiler copies their values into each assembly that uses them, and any change to
 * the order takes effect there only after that assembly is rebuilt.
 */
using System;
using Ralvatix.WT.Tools;

namespace Ralvatix.WT.Tools
{
    /// <summary>
    /// Константы, используемые в различных сборках ПО WebTutor
    /// </summary>
    public class EDefault
    {
        /// <summary>Нулевой тег</summary>
        public const int _ZeroBeginElement = 0;
        #region Теги для сохранения и восстановления настроек
        /// <summary>
        /// Тег для группы настроек
        /// </summary>
        public const int MultiTag = _ZeroBeginElement + 1;
        /// <summary>
        /// Тег для группы данных алгоритма
        /// </summary>
        public const int MultiAlgorithm = MultiTag + 1;
        /// <summary>
        /// Тег для атрибута - настройки при его наличии
        /// </summary>
        public const int OneTag = MultiAlgorithm + 1;
        /// <summary>
        /// Тег для проверки, что настройки пустые
        /// </summary>
        public const int NoTag = OneTag + 1;
        /// <summary>
        /// Корневой тег XML - документа, для хранения настроек.
        /// </summary>
        public const int RootEntry = NoTag + 1;
        /// <summary>
        /// Версия формата XML - документа
        /// </summary>
        public const int Version = RootEntry + 1;
        /// <summary>
        /// Новый запрос
        /// </summary>
        public const int Query = Version + 1;
        /// <summary>
        /// Компонент
        /// </summary>
        public const int Component = Query + 1;
        /// <summary>
        /// Набор компонентов
        /// </summary>
        public const int Components = Component + 1;
        /// <summary>
        /// Набор связей
        /// </summary>
        public const int Links = Components + 1;
        /// <summary>
        /// Связь
        /// </summary>
        public const int Link = Links + 1;
        /// <summary>
        /// ID записи
        /// </summary>
        public const int vID = Link + 1;
        /// <summary>
        /// Локальный номер записи (компонента или связи)
        /// </summary>
        public const int nID = vID + 1;
        /// <summary>
        /// Имя записи (компонента, переменной)
        /// </summary>
        public const int sName = nID + 1;
        /// <summary>
        /// Имя компонента
        /// </summary>
        public const int sAlgoName = sName + 1;
        /// <summary>
        /// Флаг типа записи (компонента)
        /// </summary>
        public const int vType = sAlgoName + 1;
        /// <summary>
        /// Родитель
        /// </summary>
        public const int vParent = vType + 1;
        /// <summary>
        /// ID сессии редактирования
        /// </summary>
        public const int vEditSession = vParent + 1;
        /// <summary>
        /// Флаг типа данных переменной
        /// </summary>
        public const int nDataType = vEditSession + 1;
        /// <summary>
        /// GUID типа данных
        /// </summary>
        public const int vDataTypeID = nDataType + 1;
        /// <summary>
        /// Набор входов
        /// </summary>
        public const int Inputs = vDataTypeID + 1;
        /// <summary>
        /// Вход
        /// </summary>
        public const int Input = Inputs + 1;
        /// <summary>
        /// Набор выходов
        /// </summary>
        public const int Outputs = Input + 1;
        /// <summary>
        /// Выход
        /// </summary>
        public const int Output = Outputs + 1;
        /// <summary>
        /// Набор регистров
        /// </summary>
        public const int Registers = Output + 1;
        /// <summary>
        /// Регистр.
        /// </summary>
        public const int Register = Registers + 1;
        /// <summary>
        /// Набор типов алгоритма
        /// </summary>
        public const int AlgorithmTypes = Register + 1;
        /// <summary>
        /// тип каталога
        /// </summary>
        public const int AlgorithmType = AlgorithmTypes + 1;
        /// <summary>
        /// Набор каталогов
        /// </summary>
        public const int Algorithms = AlgorithmType + 1;
        /// <summary>
        /// Каталог
        /// </summary>
        public const int Algorithm = Algorithms + 1;
        /// <summary>
        /// Пользователь
        /// </summary>
        public const int User = Algorithm + 1;
        /// <summary>
        /// Данные для редактирования.
        /// </summary>
        public const int nEdit = User + 1;
        /// <summary>
        /// создание переменной (варианта)
        /// </summary>
        public const int Create = nEdit + 1;
        /// <summary>
        /// удаление  (варианта)
        /// </summary>
        public const int Delete = Create + 1;
        /// <summary>
        /// обновление (варианта)
        /// </summary>
        public const int Update = Delete + 1;
        /// <summary>
        /// переименование варианта
        /// </summary>
        public const int Rename = Update + 1;
        /// <summary>
        /// Все
        /// </summary>
        public const int All = Rename + 1;
        /// <summary>
        /// Флаг типа данных.
        /// </summary>
        public const int nType = All + 1;
        /// <summary>
        /// имя иконки для типа
        /// </summary>
        public const int sIcon = nType + 1;
        /// <summary>
        /// Один атрибут
        /// </summary>
        public const int Attribute = sIcon + 1;
        /// <summary>
        /// Атрибут A
        /// </summary>
        public const int A = Attribute + 1;
        /// <summary>
        /// Атрибут b
        /// </summary>
        public const int B = A + 1;
        /// <summary>
        /// Атрибут С
        /// </summary>
        public const int C = B + 1;
        /// <summary>
        /// Атрибут минимум
        /// </summary>
        public const int MIN = C + 1;
        /// <summary>
        /// Атрибут максимум
        /// </summary>
        public const int MAX = MIN + 1;
        /// <summary>
        /// Атрибут, показывающий, что входы обрабатываются итерационно
        /// </summary>
        public const int Iteration = MAX + 1;
        /// <summary>
        /// Старое имя записи (компонента, переменной)
        /// </summary>
        public const int sOldName = Iteration + 1;
        /// <summary>
        /// Точка значений
        /// </summary>
        public const int Point = sOldName + 1;
        /// <summary>
        /// Значение
        /// </summary>
        public const int Value = Point + 1;
        /// <summary>
        /// Внутренний ID входа
        /// </summary>
        public const int vInput = Value + 1;
        /// <summary>
        /// Внутренний ID выхода
        /// </summary>
        public const int vOutput = vInput + 1;
        /// <summary>
        /// Группа точек одинакового формата с одинаковыми атрибутами
        ///</summary>
        public const int Group = vOutput + 1;
        /// <summary>
        /// Тег привязки к группе.
        ///</summary>
        public const int RegExp = Group + 1;
        /// <summary>
        /// Внутренний ID родителя входа или выхода
        ///</summary>
        public const int vOutComponentID = RegExp + 1;
        /// <summary>
        /// Внутренний ID ребенка входа или выхода
        ///</summary>
        public const int vInComponentID = vOutComponentID + 1;
        /// <summary>
        /// Имя входа
        ///</summary>
        public const int sInputName = vInComponentID + 1;
        /// <summary>
        /// Имя выхода
        ///</summary>
        public const int sOutputName = sInputName + 1;
        /// <summary>
        /// Имя родителя последнего входа или выхода
        /// </summary>
        public const int sOutComponentName = sOutputName + 1;
        /// <summary>
        /// Имя ребенка последнего входа или выхода
        /// </summary>
        public const int sInComponentName = sOutComponentName + 1;
        /// <summary>
        /// Уровень
        /// </summary>
        public const int None = sInComponentName + 1;
        /// <summary>
        /// Уровень элементарные алгоритмы
        /// </summary>
        public const int Simple = None + 1;
        /// <summary>
        /// Строка с подсказкой 
        /// </summary>
        public const int HelpString = Simple + 1;
        /// <summary>
        /// Да
        /// </summary>
        public const int Yes = HelpString + 1;
        /// <summary>
        /// Нет
        /// </summary>
        public const int No = Yes + 1;
        /// <summary>
        /// Режим работы
        /// </summary>
        public const int Mode = No + 1;
        /// <summary>
        /// Результат
        /// </summary>
        public const int Result = Mode + 1;
        /// <summary>
        /// Выполнить.
        /// </summary>
        public const int Execute = Result + 1;
        /// <summary>
        /// Клавиша подсказки.
        /// </summary>
        public const int Help = Execute + 1;
        /// <summary>
        /// Информация о переключателе
        /// </summary>
        public const int Info = Help + 1;
        /// <summary>
        /// Команда
        /// </summary>
        public const int Command = Info + 1;
        /// <summary>
        /// Данные о компоненте для загрузчика
        /// </summary>
        public const int SComponentTypeInfo = Command + 1;
        /// <summary>
        /// Сжатие/расжатие DLL для данного компонента
        /// </summary>
        public const int bIsComponentPacked = SComponentTypeInfo + 1;
        /// <summary>
        /// Классификатор
        /// </summary>
        public const int sClassifer = bIsComponentPacked + 1;
        /// <summary>
        /// DLL компонента
        /// </summary>
        public const int sDllName = sClassifer + 1;
        /// <summary>
        /// Имя класса для данного компонента
        /// </summary>
        public const int vClassName = sDllName + 1;
        /// <summary>
        /// Данные об атрибуте
        /// </summary>
        public const int SAttributeInfo = vClassName + 1;
        /// <summary>
        /// размер данных 
        /// </summary>
        public const int nSize = SAttributeInfo + 1;
        /// <summary>
        /// смещение для данных в точке
        /// </summary>
        public const int nOffset = nSize + 1;
        /// <summary>
        /// Флаг атрибута по умолчанию
        /// </summary>
        public const int bIsDefault = nOffset + 1;
        /// <summary>
        /// Показывать только определенный тип
        /// </summary>
        public const int ShowType = bIsDefault + 1;
        /// <summary>
        /// Показывать все
        /// </summary>
        public const int ShowAll = ShowType + 1;
        /// <summary>
        /// Данные о типе 
        /// </summary>
        public const int STypeInfo = ShowAll + 1;
        /// <summary>
        /// Время последнего обращения
        /// </summary>
        public const int nLastAccess = STypeInfo + 1;
        /// <summary>
        /// Внутренний номер компонента
        /// </summary>
        public const int vComponentID = nLastAccess + 1;
        /// <summary>
        /// Тег для регистров.
        /// </summary>
        public const int vRegister = vComponentID + 1;
        /// <summary>
        /// Время
        /// </summary>
        public const int ftTime = vRegister + 1;
        /// <summary>
        /// Время создания модели(для точки и фильтра)
        /// </summary>
        public const int ftCTDTime = ftTime + 1;
        /// <summary>
        /// Код от запроса.
        /// </summary>
        public const int nCommand = ftCTDTime + 1;
        /// <summary>
        /// Качество.
        /// </summary>
        public const int nQuality = nCommand + 1;
        /// <summary>
        /// Номер параметра1
        /// </summary>
        public const int n1 = nQuality + 1;
        /// <summary>
        /// Номер параметра2
        /// </summary>
        public const int n2 = n1 + 1;
        /// <summary>
        /// Номер параметра3
        /// </summary>
        public const int n3 = n2 + 1;
        /// <summary>
        /// Номер параметра4
        /// </summary>
        public const int n4 = n3 + 1;
        /// <summary>
        /// Количество
        /// </summary>
        public const int nCount = n4 + 1;
        /// <summary>
        /// Повтор, шаг 
        /// </summary>
        public const int nRepeat = nCount + 1;
        /// <summary>
        /// Используется ли повтор
        /// </summary>
        public const int bIsRepeat = nRepeat + 1;
        /// <summary>
        /// Настройки пользователя
        /// </summary>
        public const int UserSetting = bIsRepeat + 1;
        /// <summary>
        /// Типы переменных
        /// </summary>
        public const int Types = UserSetting + 1;
        /// <summary>
        /// Имя алгоритма
        /// </summary>
        public const int vAlgoName = Types + 1;
        /// <summary>
        /// Данные
        /// </summary>
        public const int Data = vAlgoName + 1;
        /// <summary>
        /// Атрибуты
        /// </summary>
        public const int Attributes = Data + 1;
        /// <summary>
        /// Атрибут время сбора тегов
        /// </summary>
        public const int Tag = Attributes + 1;
        /// <summary>
        /// Атрибут периодичность сбора
        /// </summary>
        public const int Period = Tag + 1;
        /// <summary>
        /// Модуль (команда  модуль)
        /// </summary>
        public const int Module = Period + 1;
        ///<summary>
        /// Номер запроса
        /// </summary>
        public const int nQuery = Module + 1;
        /// <summary>
        /// Проект
        /// </summary>
        public const int ProjectServer = nQuery + 1;
        /// <summary>
        /// Обратный вызов компоненты
        /// </summary>
        public const int ComponentCallback = ProjectServer + 1;
        /// <summary>
        /// Добавление компоненты
        /// </summary>
        public const int AddComponent = ComponentCallback + 1;
        /// <summary>
        /// Удаление компоненты
        /// </summary>
        public const int DeleteComponent = AddComponent + 1;
        /// <summary>
        /// Редактировать
        /// </summary>
        public const int Edit = DeleteComponent + 1;
        /// <summary>
        /// Редактировать запрос
        /// </summary>
        public const int EditQuery = Edit + 1;
        /// <summary>
        /// Применить
        /// </summary>
        public const int Apply = EditQuery + 1;
        /// <summary>
        /// Дерево проектов
        /// </summary>
        public const int ProjectTree = Apply + 1;
        /// <summary>
        /// Запустить
        /// </summary>
        public const int Start = ProjectTree + 1;
        /// <summary>
        /// Остановка
        /// </summary>
        public const int Stop = Start + 1;
        /// <summary>
        /// Выход
        /// </summary>
        public const int Exit = Stop + 1;
        /// <summary>
        /// Загрузить
        /// </summary>
        public const int Load = Exit + 1;
        /// <summary>
        /// Удалить потомка
        /// </summary>
        public const int bRemoveChild = Load + 1;
        /// <summary>
        /// Опции разделителя
        /// </summary>
        public const int nOptions = bRemoveChild + 1;
        /// <summary>
        /// Менеджер модулей
        /// </summary>
        public const int ModulesManager = nOptions + 1;
        /// <summary>
        /// Менеджер серверов проектов
        /// </summary>
        public const int ProjectServerManager = ModulesManager + 1;
        /// <summary>
        /// Менеджер компонентов
        /// </summary>
        public const int ComponentManager = ProjectServerManager + 1;
        /// <summary>
        /// Менеджер редакторов
        /// </summary>
        public const int EditorManager = ComponentManager + 1;
        /// <summary>
        /// Логгер событий
        /// </summary>
        public const int EventLogger = EditorManager + 1;
        /// <summary>
        /// Системный логгер
        /// </summary>
        public const int SystemEventLogger = EventLogger + 1;
        /// <summary>
        /// Менеджер планировщиков задач
        /// </summary>
        public const int ScheduleManager = SystemEventLogger + 1;
        /// <summary>
        /// Менеджер типов данных
        /// </summary>
        public const int DataTypeManager = ScheduleManager + 1;
        /// <summary>
        /// Общие
        /// </summary>
        public const int Common = DataTypeManager + 1;
        /// <summary>
        /// Проект
        /// </summary>
        public const int Project = Common + 1;
        /// <summary>
        /// Перечисление модулей
        /// </summary>
        public const int EnumModules = Project + 1;
        /// <summary>
        /// Имя сборки
        /// </summary>
        public const int sAassemblyName = EnumModules + 1;
        /// <summary>
        /// Тип
        /// </summary>
        public const int sTypeName = sAassemblyName + 1;
        /// <summary>
        /// Перечислить проекты
        /// </summary>
        public const int EnumProjects = sTypeName + 1;
        /// <summary>
        /// Запросить информацию о проекте
        /// </summary>
        public const int GetProjectInfo = EnumProjects + 1;
        /// <summary>
        /// Добавить проект
        /// </summary>
        public const int AddProject = GetProjectInfo + 1;
        /// <summary>
        /// Удалить проект
        /// </summary>
        public const int DeleteProject = AddProject + 1;
        /// <summary>
        /// Обновить информацию о проекте
        /// </summary>
        public const int UpdateProjectInfo = DeleteProject + 1;
        /// <summary>
        /// Описание
        /// </summary>
        public const int sDescription = UpdateProjectInfo + 1;
        /// <summary>
        /// По протоколу HTTP
        /// </summary>
        public const int HTTP = sDescription + 1;
        /// <summary>
        /// IPC
        /// </summary>
        public const int IPC = HTTP + 1;
        /// <summary>
        /// TCP/IP
        /// </summary>
        public const int TCPIP = IPC + 1;
        /// <summary>
        /// Ид процесса
        /// </summary>
        public const int PID = TCPIP + 1;
        /// <summary>
        /// Получить редакторы для компонента
        /// </summary>
        public const int FindComponentEditors = PID + 1;
        /// <summary>
        /// Редактор
        /// </summary>
        public const int Editor = FindComponentEditors + 1;
        /// <summary>
        /// Платформа
        /// </summary>
        public const int sPlatform = Editor + 1;
        /// <summary>
        /// Имя системы
        /// </summary>
        public const int SystemName = sPlatform + 1;
        /// <summary>
        /// IP - адрес
        /// </summary>
        public const int IPaddress = SystemName + 1;
        /// <summary>
        /// Порт
        /// </summary>
        public const int Port = IPaddress + 1;
        /// <summary>
        /// Переподключился
        /// </summary>
        public const int ReconnectingPeriod = Port + 1;
        /// <summary>
        /// Попытки подключиться к серверу
        /// </summary>
        public const int AttemptServer = ReconnectingPeriod + 1;
        /// <summary>
        /// Попытки подключиться к сети
        /// </summary>
        public const int AttemptNet = AttemptServer + 1;
        /// <summary>
        /// Период повторения
        /// </summary>
        public const int TryPeriod = AttemptNet + 1;
        /// <summary>
        /// Проверить имя системы
        /// </summary>
        public const int SystemNameCheck = TryPeriod + 1;
        /// <summary>
        /// Сервер
        /// </summary>
        public const int Server = SystemNameCheck + 1;
        /// <summary>
        /// Сеть
        /// </summary>
        public const int Network = Server + 1;
        /// <summary>
        /// Проверять подключения к серверам
        /// </summary>
        public const int CheckServers = Network + 1;
        /// <summary>
        /// Перечисление переменных
        /// </summary>
        public const int EnumVars = CheckServers + 1;
        /// <summary>
        /// Идентификатор записи
        /// </summary>
        public const int RecID = EnumVars + 1;
        /// <summary>
        /// Позиция
        /// </summary>
        public const int Position = RecID + 1;
        /// <summary>
        /// Позиция в long
        /// </summary>
        public const int LongPosition = Position + 1;
        /// <summary>
        /// Узел
        /// </summary>
        public const int Uso = LongPosition + 1;
        /// <summary>
        /// Канал
        /// </summary>
        public const int Chanall = Uso + 1;
        /// <summary>
        /// Длинное имя
        /// </summary>
        public const int LongName = Chanall + 1;

        /// <summary>
        /// Параметры поиска переменной
        /// </summary>
        public const int Name1Name2 = LongName + 1;

        /// <summary>
        /// Переменные
        /// </summary>
        public const int Variables = Name1Name2 + 1;

        /// <summary>
        /// Добавить тип данных
        /// </summary>
        public const int AddDataType = Variables + 1;

        /// <summary>
        /// Найти тип данных
        /// </summary>
        public const int GetDataType = AddDataType + 1;

        /// <summary>
        /// Если типа нет
        /// </summary>
        public const int IsTypeExsist = GetDataType + 1;

        /// <summary>
        /// Реестр
        /// </summary>
        public const int EnumRegistredTypes = IsTypeExsist + 1;


        /// <summary>
        /// RemoveDataType = EnumRegistredTypes + 1. From here to ScheduleInfoRepeat every entry
        /// adds one to the entry above it, so the run covers EnumRegistredTypes + 1 through
        /// EnumRegistredTypes + 21 with no gaps.
        /// </summary>
        public const int RemoveDataType = EnumRegistredTypes + 1;

        /// <summary>
        /// bSearchLike = EnumRegistredTypes + 2. Its value depends only on its position in the
        /// sequence, not on its name.
        /// </summary>
        public const int bSearchLike = RemoveDataType + 1;

        /// <summary>
        /// Schedule opens a run of Schedule-prefixed entries, with Commit and CheckOut in between.
        /// ScheduleInfoRepeat is Schedule + 18, counting each declaration down to it.
        /// </summary>
        public const int Schedule = bSearchLike + 1;

        /// <summary>
        /// ScheduleAdd = Schedule + 1. Any entry inserted between these two would raise ScheduleAdd
        /// and every later constant by one.
        /// </summary>
        public const int ScheduleAdd = Schedule + 1;

        /// <summary>
        /// Commit = Schedule + 2. The name carries no prefix, but the value still comes from its
        /// place in the run.
        /// </summary>
        public const int Commit = ScheduleAdd + 1;

        /// <summary>
        /// CheckOut = Schedule + 3.
        /// </summary>
        public const int CheckOut = Commit + 1;

        /// <summary>
        /// ScheduleGetAll = Schedule + 4.
        /// </summary>
        public const int ScheduleGetAll = CheckOut + 1;

        /// <summary>
        /// ScheduleRemove = Schedule + 5. It is distinct from Remove and RemoveDataType, which hold
        /// their own values elsewhere in the sequence.
        /// </summary>
        public const int ScheduleRemove = ScheduleGetAll + 1;

        /// <summary>
        /// ScheduleStart = Schedule + 6, separate from Start and ScheduleAutoStart.
        /// </summary>
        public const int ScheduleStart = ScheduleRemove + 1;

        /// <summary>
        /// ScheduleStop = Schedule + 7, separate from Stop and ScheduleAutoStop.
        /// </summary>
        public const int ScheduleStop = ScheduleStart + 1;

        /// <summary>
        /// ScheduleDeleteFromScheduler = Schedule + 8.
        /// </summary>
        public const int ScheduleDeleteFromScheduler = ScheduleStop + 1;

        /// <summary>
        /// ScheduleGetState = Schedule + 9.
        /// </summary>
        public const int ScheduleGetState = ScheduleDeleteFromScheduler + 1;

        /// <summary>
        /// ScheduleName = Schedule + 10.
        /// </summary>
        public const int ScheduleName = ScheduleGetState + 1;

        /// <summary>
        /// ScheduleID = Schedule + 11.
        /// </summary>
        public const int ScheduleID = ScheduleName + 1;

        /// <summary>
        /// ScheduleStarted = Schedule + 12.
        /// </summary>
        public const int ScheduleStarted = ScheduleID + 1;

        /// <summary>
        /// ScheduleAuto = Schedule + 13. ScheduleAutoStart and ScheduleAutoStop come much later and
        /// do not follow it directly.
        /// </summary>
        public const int ScheduleAuto = ScheduleStarted + 1;

        /// <summary>
        /// ScheduleEnable = Schedule + 14.
        /// </summary>
        public const int ScheduleEnable = ScheduleAuto + 1;

        /// <summary>
        /// ScheduleInfo = Schedule + 15.
        /// </summary>
        public const int ScheduleInfo = ScheduleEnable + 1;

        /// <summary>
        /// ScheduleInfoType = Schedule + 16.
        /// </summary>
        public const int ScheduleInfoType = ScheduleInfo + 1;

        /// <summary>
        /// ScheduleStartTime = Schedule + 17. ScheduleStopTime is declared far below, so the two
        /// are not adjacent numbers.
        /// </summary>
        public const int ScheduleStartTime = ScheduleInfoType + 1;

        /// <summary>
        /// ScheduleInfoRepeat = Schedule + 18 = EnumRegistredTypes + 21. The four Event entries
        /// below continue from it, so EventCount = EnumRegistredTypes + 25.
        /// </summary>
        public const int ScheduleInfoRepeat = ScheduleStartTime + 1;
        /// <summary>
        /// Регистратор события
        /// </summary>
        public const int EventRegister = ScheduleInfoRepeat + 1;

        /// <summary>
        /// Получить событие по ID
        /// </summary>
        public const int EventGetById = EventRegister + 1;

        /// <summary>
        /// Получить события в диапазоне
        /// </summary>
        public const int EventGetByRange = EventGetById + 1;

        /// <summary>
        /// Счетчик событий
        /// </summary>
        public const int EventCount = EventGetByRange + 1;


        /// <summary>
        /// EventFirst = EventCount + 1 = EnumRegistredTypes + 26. From here to EnumUserRoles every
        /// declaration adds one, 89 entries in all, so EnumUserRoles = EventFirst + 88.
        /// </summary>
        public const int EventFirst = EventCount + 1;

        /// <summary>
        /// EventLast = EventFirst + 1.
        /// </summary>
        public const int EventLast = EventFirst + 1;

        /// <summary>
        /// EventGetMax = EventFirst + 2.
        /// </summary>
        public const int EventGetMax = EventLast + 1;

        /// <summary>
        /// EventSetMax = EventFirst + 3.
        /// </summary>
        public const int EventSetMax = EventGetMax + 1;

        /// <summary>
        /// EventInfo = EventFirst + 4.
        /// </summary>
        public const int EventInfo = EventSetMax + 1;

        /// <summary>
        /// EventSerious = EventFirst + 5. GetEventsBySerious and Serious are separate entries with
        /// their own values much further on.
        /// </summary>
        public const int EventSerious = EventInfo + 1;

        /// <summary>
        /// Connect = EventFirst + 6. It differs from Disconnect, TestConnection and
        /// ConnectionString, which each hold their own number.
        /// </summary>
        public const int Connect = EventSerious + 1;

        /// <summary>
        /// Login = EventFirst + 7.
        /// </summary>
        public const int Login = Connect + 1;

        /// <summary>
        /// Password = EventFirst + 8. OldPassword is a separate entry declared later.
        /// </summary>
        public const int Password = Login + 1;

        /// <summary>
        /// LoginType = EventFirst + 9.
        /// </summary>
        public const int LoginType = Password + 1;

        /// <summary>
        /// Client = EventFirst + 10.
        /// </summary>
        public const int Client = LoginType + 1;

        /// <summary>
        /// DBProvider = EventFirst + 11.
        /// </summary>
        public const int DBProvider = Client + 1;

        /// <summary>
        /// ConnectionString = EventFirst + 12.
        /// </summary>
        public const int ConnectionString = DBProvider + 1;

        /// <summary>
        /// PPDProjectLoaded = EventFirst + 13. The four PPDProject and PPDUnload entries sit next
        /// to each other, so they are consecutive numbers.
        /// </summary>
        public const int PPDProjectLoaded = ConnectionString + 1;

        /// <summary>
        /// PPDProjectStarted = EventFirst + 14.
        /// </summary>
        public const int PPDProjectStarted = PPDProjectLoaded + 1;

        /// <summary>
        /// PPDProjectStopped = EventFirst + 15.
        /// </summary>
        public const int PPDProjectStopped = PPDProjectStarted + 1;

        /// <summary>
        /// PPDUnload = EventFirst + 16.
        /// </summary>
        public const int PPDUnload = PPDProjectStopped + 1;

        /// <summary>
        /// GetComponentInfo = EventFirst + 17, separate from ComponentInfo near the end of the
        /// class.
        /// </summary>
        public const int GetComponentInfo = PPDUnload + 1;

        /// <summary>
        /// sProjectName = EventFirst + 18. ProjectName is declared later and holds a different
        /// value.
        /// </summary>
        public const int sProjectName = GetComponentInfo + 1;

        /// <summary>
        /// sComponentName = EventFirst + 19.
        /// </summary>
        public const int sComponentName = sProjectName + 1;

        /// <summary>
        /// URL = EventFirst + 20.
        /// </summary>
        public const int URL = sComponentName + 1;

        /// <summary>
        /// SendTime = EventFirst + 21.
        /// </summary>
        public const int SendTime = URL + 1;

        /// <summary>
        /// nAttempt = EventFirst + 22.
        /// </summary>
        public const int nAttempt = SendTime + 1;

        /// <summary>
        /// TestTime = EventFirst + 23.
        /// </summary>
        public const int TestTime = nAttempt + 1;

        /// <summary>
        /// RetryTime = EventFirst + 24. RetryPeriod and Retry are separate entries further on.
        /// </summary>
        public const int RetryTime = TestTime + 1;

        /// <summary>
        /// CashTime = EventFirst + 25.
        /// </summary>
        public const int CashTime = RetryTime + 1;

        /// <summary>
        /// isCachExchange = EventFirst + 26.
        /// </summary>
        public const int isCachExchange = CashTime + 1;

        /// <summary>
        /// FilePath = EventFirst + 27.
        /// </summary>
        public const int FilePath = isCachExchange + 1;

        /// <summary>
        /// Error = EventFirst + 28. ErrorCode and ErrorConnection have their own values.
        /// </summary>
        public const int Error = FilePath + 1;

        /// <summary>
        /// AddFunction = EventFirst + 29. The four function entries are consecutive.
        /// </summary>
        public const int AddFunction = Error + 1;

        /// <summary>
        /// SetFunction = EventFirst + 30.
        /// </summary>
        public const int SetFunction = AddFunction + 1;

        /// <summary>
        /// GetFunctions = EventFirst + 31.
        /// </summary>
        public const int GetFunctions = SetFunction + 1;

        /// <summary>
        /// GetFunctionByID = EventFirst + 32.
        /// </summary>
        public const int GetFunctionByID = GetFunctions + 1;

        /// <summary>
        /// System = EventFirst + 33. Inside EDefault the simple name System finds this int member
        /// before the System namespace, so code added to this class must write global::System to
        /// reach types in that namespace.
        /// </summary>
        public const int System = GetFunctionByID + 1;

        /// <summary>
        /// Function = EventFirst + 34.
        /// </summary>
        public const int Function = System + 1;

        /// <summary>
        /// sPCName = EventFirst + 35.
        /// </summary>
        public const int sPCName = Function + 1;

        /// <summary>
        /// UserDeny = EventFirst + 36.
        /// </summary>
        public const int UserDeny = sPCName + 1;

        /// <summary>
        /// SysDeny = EventFirst + 37.
        /// </summary>
        public const int SysDeny = UserDeny + 1;

        /// <summary>
        /// TCPServer = EventFirst + 38. TCPIP and HTTP, declared earlier, hold other values.
        /// </summary>
        public const int TCPServer = SysDeny + 1;

        /// <summary>
        /// HTTPServer = EventFirst + 39.
        /// </summary>
        public const int HTTPServer = TCPServer + 1;

        /// <summary>
        /// NetworkManager = EventFirst + 40.
        /// </summary>
        public const int NetworkManager = HTTPServer + 1;

        /// <summary>
        /// ScheduleGetShortInfo = EventFirst + 41. It is not part of the earlier Schedule run, so
        /// its value is not Schedule plus a small offset.
        /// </summary>
        public const int ScheduleGetShortInfo = NetworkManager + 1;

        /// <summary>
        /// ScheduleStatus = EventFirst + 42.
        /// </summary>
        public const int ScheduleStatus = ScheduleGetShortInfo + 1;

        /// <summary>
        /// ScheduleAutoStart = EventFirst + 43.
        /// </summary>
        public const int ScheduleAutoStart = ScheduleStatus + 1;

        /// <summary>
        /// ScheduleAutoStop = EventFirst + 44.
        /// </summary>
        public const int ScheduleAutoStop = ScheduleAutoStart + 1;

        /// <summary>
        /// ScheduleRepeat = EventFirst + 45, distinct from ScheduleInfoRepeat and nRepeat.
        /// </summary>
        public const int ScheduleRepeat = ScheduleAutoStop + 1;

        /// <summary>
        /// ScheduleStopTime = EventFirst + 46.
        /// </summary>
        public const int ScheduleStopTime = ScheduleRepeat + 1;

        /// <summary>
        /// ComplexPointProcessing = EventFirst + 47.
        /// </summary>
        public const int ComplexPointProcessing = ScheduleStopTime + 1;

        /// <summary>
        /// Generation = EventFirst + 48.
        /// </summary>
        public const int Generation = ComplexPointProcessing + 1;

        /// <summary>
        /// Aperture = EventFirst + 49. bUseAperture comes ten entries later, at EventFirst + 59.
        /// </summary>
        public const int Aperture = Generation + 1;

        /// <summary>
        /// StoppageValue = EventFirst + 50. eStoppageValue at EventFirst + 61 is a different member
        /// because the leading letter is part of the name.
        /// </summary>
        public const int StoppageValue = Aperture + 1;

        /// <summary>
        /// FreeGoValue = EventFirst + 51.
        /// </summary>
        public const int FreeGoValue = StoppageValue + 1;

        /// <summary>
        /// ftProcessing = EventFirst + 52. Processing, declared much later, holds another value.
        /// </summary>
        public const int ftProcessing = FreeGoValue + 1;

        /// <summary>
        /// ftTimeWait = EventFirst + 53.
        /// </summary>
        public const int ftTimeWait = ftProcessing + 1;

        /// <summary>
        /// bUseAlign = EventFirst + 54.
        /// </summary>
        public const int bUseAlign = ftTimeWait + 1;

        /// <summary>
        /// ftAlign = EventFirst + 55.
        /// </summary>
        public const int ftAlign = bUseAlign + 1;

        /// <summary>
        /// bStoppage = EventFirst + 56.
        /// </summary>
        public const int bStoppage = ftAlign + 1;

        /// <summary>
        /// bEmptyPoint = EventFirst + 57.
        /// </summary>
        public const int bEmptyPoint = bStoppage + 1;

        /// <summary>
        /// bAnyPoint = EventFirst + 58.
        /// </summary>
        public const int bAnyPoint = bEmptyPoint + 1;

        /// <summary>
        /// bUseAperture = EventFirst + 59.
        /// </summary>
        public const int bUseAperture = bAnyPoint + 1;

        /// <summary>
        /// StoppageMode = EventFirst + 60.
        /// </summary>
        public const int StoppageMode = bUseAperture + 1;

        /// <summary>
        /// eStoppageValue = EventFirst + 61.
        /// </summary>
        public const int eStoppageValue = StoppageMode + 1;

        /// <summary>
        /// eLastKnownValue = EventFirst + 62.
        /// </summary>
        public const int eLastKnownValue = eStoppageValue + 1;

        /// <summary>
        /// mode = EventFirst + 63. C# is case-sensitive, so this lowercase member and the earlier
        /// Mode are separate constants with different values.
        /// </summary>
        public const int mode = eLastKnownValue + 1;

        /// <summary>
        /// type = EventFirst + 64. It is a different member from Type, which is declared near the
        /// end and holds a larger value.
        /// </summary>
        public const int type = mode + 1;

        /// <summary>
        /// On = EventFirst + 65.
        /// </summary>
        public const int On = type + 1;

        /// <summary>
        /// Off = EventFirst + 66.
        /// </summary>
        public const int Off = On + 1;

        /// <summary>
        /// Action = EventFirst + 67.
        /// </summary>
        public const int Action = Off + 1;

        /// <summary>
        /// suffix = EventFirst + 68.
        /// </summary>
        public const int suffix = Action + 1;

        /// <summary>
        /// prefix = EventFirst + 69. NPrefix and UNPrefix are separate entries declared later.
        /// </summary>
        public const int prefix = suffix + 1;

        /// <summary>
        /// str = EventFirst + 70.
        /// </summary>
        public const int str = prefix + 1;

        /// <summary>
        /// str2 = EventFirst + 71.
        /// </summary>
        public const int str2 = str + 1;

        /// <summary>
        /// offset = EventFirst + 72, separate from the earlier nOffset.
        /// </summary>
        public const int offset = str2 + 1;

        /// <summary>
        /// stage = EventFirst + 73.
        /// </summary>
        public const int stage = offset + 1;

        /// <summary>
        /// insert = EventFirst + 74.
        /// </summary>
        public const int insert = stage + 1;

        /// <summary>
        /// overwrite = EventFirst + 75.
        /// </summary>
        public const int overwrite = insert + 1;

        /// <summary>
        /// First = EventFirst + 76. It is distinct from EventFirst itself.
        /// </summary>
        public const int First = overwrite + 1;

        /// <summary>
        /// Last = EventFirst + 77, distinct from EventLast.
        /// </summary>
        public const int Last = First + 1;

        /// <summary>
        /// Remove = EventFirst + 78.
        /// </summary>
        public const int Remove = Last + 1;

        /// <summary>
        /// Default = EventFirst + 79. Only the lowercase default is a C# keyword, so this name
        /// needs no escaping.
        /// </summary>
        public const int Default = Remove + 1;

        /// <summary>
        /// bag = EventFirst + 80.
        /// </summary>
        public const int bag = Default + 1;

        /// <summary>
        /// SendIntermidate = EventFirst + 81.
        /// </summary>
        public const int SendIntermidate = bag + 1;

        /// <summary>
        /// UseValueCorrection = EventFirst + 82.
        /// </summary>
        public const int UseValueCorrection = SendIntermidate + 1;

        /// <summary>
        /// Multyply = EventFirst + 83.
        /// </summary>
        public const int Multyply = UseValueCorrection + 1;

        /// <summary>
        /// Add = EventFirst + 84.
        /// </summary>
        public const int Add = Multyply + 1;

        /// <summary>
        /// LogCommand = EventFirst + 85.
        /// </summary>
        public const int LogCommand = Add + 1;

        /// <summary>
        /// Gravity = EventFirst + 86.
        /// </summary>
        public const int Gravity = LogCommand + 1;

        /// <summary>
        /// TraceType = EventFirst + 87.
        /// </summary>
        public const int TraceType = Gravity + 1;

        /// <summary>
        /// EnumUserRoles = EventFirst + 88. The seven Keeper entries that follow take EnumUserRoles
        /// + 1 through EnumUserRoles + 7.
        /// </summary>
        public const int EnumUserRoles = TraceType + 1;


        /// <summary>
        /// Режим работы сохранения
        /// </summary>
        public const int KeeperWorkMode = EnumUserRoles + 1;

        /// <summary>
        /// Интвервал повторной попытки подключения
        /// </summary>
        public const int KeeperRetryConnectionInterval = KeeperWorkMode + 1;

        /// <summary>
        /// Интервал повторной попытки выполнения
        /// </summary>
        public const int KeeperRetryOperationExecutingInterval = KeeperRetryConnectionInterval + 1;

        /// <summary>
        /// Интервал опроса входов
        /// </summary>
        public const int KeeperInputsInquiryInterval = KeeperRetryOperationExecutingInterval + 1;

        /// <summary>
        /// Граница переполнения
        /// </summary>
        public const int KeeperOverflowBorder = KeeperInputsInquiryInterval + 1;

        /// <summary>
        /// Глубина хранения в Мб
        /// </summary>
        public const int KeeperKeepingDepth = KeeperOverflowBorder + 1;

        /// <summary>
        /// Глубина хранения в мес
        /// </summary>
        public const int KeeperKeepingDepthODB = KeeperKeepingDepth + 1;

        /// <summary>
        /// sCode = KeeperKeepingDepthODB + 1 = EnumUserRoles + 8. Every declaration from here to
        /// SecurityManager adds one, so SecurityManager = sCode + 15.
        /// </summary>
        public const int sCode = KeeperKeepingDepthODB + 1;

        /// <summary>
        /// KeeperTagAttributeIsSave = sCode + 1. It is separate from IsSave, declared later.
        /// </summary>
        public const int KeeperTagAttributeIsSave = sCode + 1;

        /// <summary>
        /// KeeperTagAttributeIsTrend = sCode + 2, separate from IsTrend and IsTrendList.
        /// </summary>
        public const int KeeperTagAttributeIsTrend = KeeperTagAttributeIsSave + 1;

        /// <summary>
        /// ServerList = sCode + 3.
        /// </summary>
        public const int ServerList = KeeperTagAttributeIsTrend + 1;

        /// <summary>
        /// UseTimeCorrection = sCode + 4.
        /// </summary>
        public const int UseTimeCorrection = ServerList + 1;

        /// <summary>
        /// TimeCorrection = sCode + 5.
        /// </summary>
        public const int TimeCorrection = UseTimeCorrection + 1;

        /// <summary>
        /// AmountOfTry = sCode + 6.
        /// </summary>
        public const int AmountOfTry = TimeCorrection + 1;

        /// <summary>
        /// RetryPeriod = sCode + 7.
        /// </summary>
        public const int RetryPeriod = AmountOfTry + 1;

        /// <summary>
        /// DecInterval = sCode + 8.
        /// </summary>
        public const int DecInterval = RetryPeriod + 1;

        /// <summary>
        /// Branch = sCode + 9.
        /// </summary>
        public const int Branch = DecInterval + 1;

        /// <summary>
        /// Browse = sCode + 10.
        /// </summary>
        public const int Browse = Branch + 1;

        /// <summary>
        /// BrowseAll = sCode + 11.
        /// </summary>
        public const int BrowseAll = Browse + 1;

        /// <summary>
        /// Flat = sCode + 12.
        /// </summary>
        public const int Flat = BrowseAll + 1;

        /// <summary>
        /// vUserId = sCode + 13.
        /// </summary>
        public const int vUserId = Flat + 1;

        /// <summary>
        /// vRoleId = sCode + 14.
        /// </summary>
        public const int vRoleId = vUserId + 1;

        /// <summary>
        /// SecurityManager = sCode + 15. The blank lines after it do not break the sequence,
        /// because AddUser refers to SecurityManager directly.
        /// </summary>
        public const int SecurityManager = vRoleId + 1;



        /// <summary>
        /// AddUser = SecurityManager + 1. From here to Tables each entry adds one, so Tables =
        /// AddUser + 16.
        /// </summary>
        public const int AddUser = SecurityManager + 1;

        /// <summary>
        /// SetUser = AddUser + 1.
        /// </summary>
        public const int SetUser = AddUser + 1;

        /// <summary>
        /// GetUser = AddUser + 2.
        /// </summary>
        public const int GetUser = SetUser + 1;

        /// <summary>
        /// RemoveUser = AddUser + 3.
        /// </summary>
        public const int RemoveUser = GetUser + 1;

        /// <summary>
        /// EnumUsers = AddUser + 4.
        /// </summary>
        public const int EnumUsers = RemoveUser + 1;

        /// <summary>
        /// AddRole = AddUser + 5. The role entries follow the user entries, so together they form
        /// one block of consecutive numbers.
        /// </summary>
        public const int AddRole = EnumUsers + 1;

        /// <summary>
        /// RemoveRole = AddUser + 6.
        /// </summary>
        public const int RemoveRole = AddRole + 1;

        /// <summary>
        /// SetRole = AddUser + 7.
        /// </summary>
        public const int SetRole = RemoveRole + 1;

        /// <summary>
        /// GetRole = AddUser + 8.
        /// </summary>
        public const int GetRole = SetRole + 1;

        /// <summary>
        /// EnumRoles = AddUser + 9, distinct from EnumUserRoles declared earlier.
        /// </summary>
        public const int EnumRoles = GetRole + 1;

        /// <summary>
        /// AssignUserRole = AddUser + 10.
        /// </summary>
        public const int AssignUserRole = EnumRoles + 1;

        /// <summary>
        /// bEnable = AddUser + 11.
        /// </summary>
        public const int bEnable = AssignUserRole + 1;

        /// <summary>
        /// bSystem = AddUser + 12.
        /// </summary>
        public const int bSystem = bEnable + 1;

        /// <summary>
        /// Settings = AddUser + 13.
        /// </summary>
        public const int Settings = bSystem + 1;

        /// <summary>
        /// Response = AddUser + 14.
        /// </summary>
        public const int Response = Settings + 1;

        /// <summary>
        /// Table = AddUser + 15.
        /// </summary>
        public const int Table = Response + 1;

        /// <summary>
        /// Tables = AddUser + 16.
        /// </summary>
        public const int Tables = Table + 1;

        /// <summary>
        /// Names that contain RALVATIX2000 are used exactly as written. They are ordinary members
        /// of the chain.
        /// </summary>
        public const int RALVATIX2000AllVariables = Tables + 1;

        /// <summary>
        /// TableID = Tables + 2. From here to UNPostfix every entry adds one, so UNPostfix =
        /// TableID + 32.
        /// </summary>
        public const int TableID = RALVATIX2000AllVariables + 1;

        /// <summary>
        /// TableName = TableID + 1.
        /// </summary>
        public const int TableName = TableID + 1;

        /// <summary>
        /// allAttributeNames = TableID + 2.
        /// </summary>
        public const int allAttributeNames = TableName + 1;

        /// <summary>
        /// attr = TableID + 3.
        /// </summary>
        public const int attr = allAttributeNames + 1;

        /// <summary>
        /// Variable = TableID + 4. Variables, declared much earlier, holds a different value.
        /// </summary>
        public const int Variable = attr + 1;

        /// <summary>
        /// VariableID = TableID + 5.
        /// </summary>
        public const int VariableID = Variable + 1;

        /// <summary>
        /// VariableName = TableID + 6.
        /// </summary>
        public const int VariableName = VariableID + 1;

        /// <summary>
        /// VariableUserName = TableID + 7.
        /// </summary>
        public const int VariableUserName = VariableName + 1;

        /// <summary>
        /// VarAttribute = TableID + 8.
        /// </summary>
        public const int VarAttribute = VariableUserName + 1;

        /// <summary>
        /// VarAttributeName = TableID + 9.
        /// </summary>
        public const int VarAttributeName = VarAttribute + 1;

        /// <summary>
        /// VarAttributeID = TableID + 10.
        /// </summary>
        public const int VarAttributeID = VarAttributeName + 1;

        /// <summary>
        /// VarAttributeValueType = TableID + 11.
        /// </summary>
        public const int VarAttributeValueType = VarAttributeID + 1;

        /// <summary>
        /// VarAttributeChoosen = TableID + 12.
        /// </summary>
        public const int VarAttributeChoosen = VarAttributeValueType + 1;

        /// <summary>
        /// VarNameAttributes = TableID + 13.
        /// </summary>
        public const int VarNameAttributes = VarAttributeChoosen + 1;

        /// <summary>
        /// VarNameAttribute = TableID + 14.
        /// </summary>
        public const int VarNameAttribute = VarNameAttributes + 1;

        /// <summary>
        /// VarUNameAttributes = TableID + 15.
        /// </summary>
        public const int VarUNameAttributes = VarNameAttribute + 1;

        /// <summary>
        /// VarUNameAttribute = TableID + 16.
        /// </summary>
        public const int VarUNameAttribute = VarUNameAttributes + 1;

        /// <summary>
        /// ID = TableID + 17. It is separate from vID, nID, RecID and recordID, which each keep
        /// their own value.
        /// </summary>
        public const int ID = VarUNameAttribute + 1;

        /// <summary>
        /// ComputerName = TableID + 18.
        /// </summary>
        public const int ComputerName = ID + 1;

        /// <summary>
        /// ConnectorName = TableID + 19.
        /// </summary>
        public const int ConnectorName = ComputerName + 1;

        /// <summary>
        /// isConnectionOK = TableID + 20.
        /// </summary>
        public const int isConnectionOK = ConnectorName + 1;

        /// <summary>
        /// isSystemNameOK = TableID + 21.
        /// </summary>
        public const int isSystemNameOK = isConnectionOK + 1;

        /// <summary>
        /// NumbersOfReconnecting = TableID + 22.
        /// </summary>
        public const int NumbersOfReconnecting = isSystemNameOK + 1;

        /// <summary>
        /// Name = TableID + 23. NAME, declared near the end, differs only in case, so C# treats it
        /// as another member with a larger value.
        /// </summary>
        public const int Name = NumbersOfReconnecting + 1;

        /// <summary>
        /// UName = TableID + 24.
        /// </summary>
        public const int UName = Name + 1;

        /// <summary>
        /// recordID = TableID + 25.
        /// </summary>
        public const int recordID = UName + 1;

        /// <summary>
        /// DefaultAttributes = TableID + 26.
        /// </summary>
        public const int DefaultAttributes = recordID + 1;

        /// <summary>
        /// DefaultAttribute = TableID + 27.
        /// </summary>
        public const int DefaultAttribute = DefaultAttributes + 1;

        /// <summary>
        /// Code = TableID + 28, distinct from sCode and ErrorCode.
        /// </summary>
        public const int Code = DefaultAttribute + 1;

        /// <summary>
        /// NPrefix = TableID + 29.
        /// </summary>
        public const int NPrefix = Code + 1;

        /// <summary>
        /// NPostfix = TableID + 30.
        /// </summary>
        public const int NPostfix = NPrefix + 1;

        /// <summary>
        /// UNPrefix = TableID + 31.
        /// </summary>
        public const int UNPrefix = NPostfix + 1;

        /// <summary>
        /// UNPostfix = TableID + 32.
        /// </summary>
        public const int UNPostfix = UNPrefix + 1;

        /// <summary>
        /// The three GetRALVATIX2000 entries come right after UNPostfix, in the order written.
        /// </summary>
        public const int GetRALVATIX2000AllVariablesList = UNPostfix + 1;

        /// <summary>
        /// GetRALVATIX2000AllAttributesList = UNPostfix + 2. Every declaration from here to
        /// PPDSetInfoParamCount adds one, so PPDSetInfoParamCount = this value + 78.
        /// </summary>
        public const int GetRALVATIX2000AllAttributesList = GetRALVATIX2000AllVariablesList + 1;

        /// <summary>
        /// GetRALVATIX2000TableVariablesList = UNPostfix + 3.
        /// </summary>
        public const int GetRALVATIX2000TableVariablesList = GetRALVATIX2000AllAttributesList + 1;

        /// <summary>
        /// TestConnection = UNPostfix + 4.
        /// </summary>
        public const int TestConnection = GetRALVATIX2000TableVariablesList + 1;

        public const int AttrCount = TestConnection + 1;

        /// <summary>
        /// GetProjectServerInfo comes four entries after the GetRALVATIX2000AllAttributesList
        /// entry. Its value shifts whenever anything above it is added or removed.
        /// </summary>
        public const int GetProjectServerInfo = AttrCount + 1;

        public const int GetProjectsState = GetProjectServerInfo + 1;

        public const int Connector = GetProjectsState + 1;

        public const int Saver = Connector + 1;

        public const int Proc = Saver + 1;

        public const int MessageCount = Proc + 1;

        /// <summary>
        /// CleanEventLog sits right after MessageCount, so CleanEventLog = MessageCount + 1.
        /// Reordering the two would swap their numbers.
        /// </summary>
        public const int CleanEventLog = MessageCount + 1;

        public const int Message = CleanEventLog + 1;

        public const int Role = Message + 1;

        public const int OldPassword = Role + 1;

        public const int Reset = OldPassword + 1;

        /// <summary>
        /// TakeOffUserRole = Reset + 1. It is a separate number from AssignUserRole.
        /// </summary>
        public const int TakeOffUserRole = Reset + 1;

        public const int GetConfiguratedRoles = TakeOffUserRole + 1;

        public const int AssignActionPermissions = GetConfiguratedRoles + 1;

        public const int vObjectID = AssignActionPermissions + 1;

        public const int vActionID = vObjectID + 1;

        /// <summary>
        /// GetRoleActionPermissions = vActionID + 1. The three action-permission entries are not
        /// adjacent: AssignActionPermissions is four entries earlier, and RemoveActionPermissions
        /// follows it here.
        /// </summary>
        public const int GetRoleActionPermissions = vActionID + 1;

        public const int RemoveActionPermissions = GetRoleActionPermissions + 1;

        public const int RemoveRoleActionPermissions = RemoveActionPermissions + 1;

        public const int Disconnect = RemoveRoleActionPermissions + 1;

        public const int EditProject = Disconnect + 1;

        public const int RegExpRepl = EditProject + 1;

        public const int GetServerStatus = RegExpRepl + 1;

        /// <summary>
        /// Status = GetServerStatus + 1. ServerStatus, StatusDescription and ScheduleStatus hold
        /// values elsewhere in the sequence.
        /// </summary>
        public const int Status = GetServerStatus + 1;

        public const int CurrentTime = Status + 1;

        public const int StartTime = CurrentTime + 1;

        /// <summary>
        /// MajorVersion, MinorVersion and BuildNumber are consecutive: MinorVersion = MajorVersion
        /// + 1 and BuildNumber = MajorVersion + 2. They are tag numbers, not version numbers
        /// themselves.
        /// </summary>
        public const int MajorVersion = StartTime + 1;

        public const int MinorVersion = MajorVersion + 1;

        public const int BuildNumber = MinorVersion + 1;

        public const int MaxReturnValues = BuildNumber + 1;

        public const int StatusDescription = MaxReturnValues + 1;

        public const int VendorInfo = StatusDescription + 1;

        public const int GetEventsBySerious = VendorInfo + 1;

        public const int SortOrder = GetEventsBySerious + 1;

        public const int IsSave = SortOrder + 1;

        public const int InquiryType = IsSave + 1;

        public const int InquiryPeriod = InquiryType + 1;

        public const int Delay = InquiryPeriod + 1;

        public const int Interval = Delay + 1;

        public const int EndDate = Interval + 1;

        public const int ReceivedData = EndDate + 1;

        public const int ReadEditedValue = ReceivedData + 1;

        public const int AddOriginalValueAsAttribute = ReadEditedValue + 1;

        public const int ReadAnnotation = AddOriginalValueAsAttribute + 1;

        public const int ReadAttributes = ReadAnnotation + 1;

        /// <summary>
        /// The five OPC-tag callback entries starting with SelectOPCTagsCallback_Create run to
        /// ISelectOPCTagsCallback_VerifyTags = SelectOPCTagsCallback_Create + 4.
        /// ISelectOPCTagsCallback_UpdateTagType is declared much later and is not part of this run.
        /// </summary>
        public const int SelectOPCTagsCallback_Create = ReadAttributes + 1;

        public const int SelectOPCTagsCallback_Dispose = SelectOPCTagsCallback_Create + 1;

        public const int ISelectOPCTagsCallback_GetBranches = SelectOPCTagsCallback_Dispose + 1;

        public const int ISelectOPCTagsCallback_GetTags = ISelectOPCTagsCallback_GetBranches + 1;

        public const int ISelectOPCTagsCallback_VerifyTags = ISelectOPCTagsCallback_GetTags + 1;

        /// <summary>
        /// Count = ISelectOPCTagsCallback_VerifyTags + 1. It is distinct from nCount, AttrCount and
        /// the other counting entries.
        /// </summary>
        public const int Count = ISelectOPCTagsCallback_VerifyTags + 1;

        public const int ProgId = Count + 1;

        public const int AddEditedValueAsAttribute = ProgId + 1;

        public const int UserName = AddEditedValueAsAttribute + 1;

        public const int KeeperStorageVersionNumber = UserName + 1;

        public const int KeeperStorageSettings = KeeperStorageVersionNumber + 1;

        public const int ScheduleProjectStopAction = KeeperStorageSettings + 1;

        /// <summary>
        /// Session = ScheduleProjectStopAction + 1, separate from SessionID and vEditSession.
        /// </summary>
        public const int Session = ScheduleProjectStopAction + 1;

        public const int BeginTime = Session + 1;

        public const int EndTime = BeginTime + 1;

        public const int IsClosed = EndTime + 1;

        /// <summary>
        /// State = IsClosed + 1. The many entries named with State each hold their own number.
        /// </summary>
        public const int State = IsClosed + 1;

        public const int EnumProjectsStates = State + 1;

        public const int nExpected = EnumProjectsStates + 1;

        public const int RequestCommand = nExpected + 1;

        /// <summary>
        /// AddDataTypeOld = RequestCommand + 1, a separate value from AddDataType declared earlier.
        /// </summary>
        public const int AddDataTypeOld = RequestCommand + 1;

        public const int UseAsyncMode = AddDataTypeOld + 1;

        public const int IsAsyncSupported = UseAsyncMode + 1;

        /// <summary>
        /// Trial, IsTrial and TrialTotal are consecutive, so TrialTotal = Trial + 2. TrialLeft is
        /// declared later, at PPDSetInfoParamCount + 2.
        /// </summary>
        public const int Trial = IsAsyncSupported + 1;

        public const int IsTrial = Trial + 1;

        public const int TrialTotal = IsTrial + 1;

        public const int HardwareId = TrialTotal + 1;

        public const int IsHardwareKeyFail = HardwareId + 1;

        public const int IsProjectsStopped = IsHardwareKeyFail + 1;

        /// <summary>
        /// PPDSetInfoParamCount = GetRALVATIX2000AllAttributesList + 78. KeyExpirationDate,
        /// TrialLeft and ExecsTotal follow as PPDSetInfoParamCount + 1 through + 3.
        /// </summary>
        public const int PPDSetInfoParamCount = IsProjectsStopped + 1;

        /// <summary>
        /// Срок действия ключа
        /// </summary>
        public const int KeyExpirationDate = PPDSetInfoParamCount + 1;

        /// <summary>
        /// Осталось попыток работы по триальной лицензии
        /// </summary>
        public const int TrialLeft = KeyExpirationDate + 1;

        /// <summary>
        /// Общее количество попыток выполнения процедур
        /// </summary>
        public const int ExecsTotal = TrialLeft + 1;

        /// <summary>
        /// ExpirationDate = ExecsTotal + 1 = PPDSetInfoParamCount + 4. It is distinct from
        /// KeyExpirationDate. Every declaration from here to GetUSPD adds one, so GetUSPD =
        /// ExpirationDate + 58.
        /// </summary>
        public const int ExpirationDate = ExecsTotal + 1;

        public const int IsHardwareKey = ExpirationDate + 1;

        public const int IsProtect = IsHardwareKey + 1;

        /// <summary>
        /// ExecsLeft = IsProtect + 1 = ExpirationDate + 3, separate from ExecsTotal.
        /// </summary>
        public const int ExecsLeft = IsProtect + 1;

        public const int ConvertFromLocalToUtc = ExecsLeft + 1;

        public const int PointsCount = ConvertFromLocalToUtc + 1;

        public const int Init = PointsCount + 1;

        /// <summary>
        /// Time = Init + 1. TimeInterval and AllignTime follow as Time + 1 and Time + 2.
        /// </summary>
        public const int Time = Init + 1;

        public const int TimeInterval = Time + 1;

        public const int AllignTime = TimeInterval + 1;

        public const int AllignType = AllignTime + 1;

        public const int IsDedicated = AllignType + 1;

        public const int Processing = IsDedicated + 1;

        public const int Quality = Processing + 1;

        public const int PointMake = Quality + 1;

        public const int ParametrTag = PointMake + 1;

        public const int GetTypeInfo = ParametrTag + 1;

        public const int SetProjectAccessManagerValue = GetTypeInfo + 1;

        public const int GetProjectAccessManagerValue = SetProjectAccessManagerValue + 1;

        public const int GetProjectAccessManagerState = GetProjectAccessManagerValue + 1;

        public const int ScheduleProjectNumber = GetProjectAccessManagerState + 1;

        public const int ConfiguratorProjectNumber = ScheduleProjectNumber + 1;

        public const int ConfiguratorUsedProjectNumber = ConfiguratorProjectNumber + 1;

        public const int SafeStop = ConfiguratorUsedProjectNumber + 1;

        /// <summary>
        /// Task = SafeStop + 1. Inside EDefault the simple name Task resolves to this int, so a
        /// task type would have to be written with its full namespace here.
        /// </summary>
        public const int Task = SafeStop + 1;

        public const int Begin = Task + 1;

        public const int Wait = Begin + 1;

        public const int LifeTime = Wait + 1;

        public const int Retry = LifeTime + 1;

        public const int End = Retry + 1;

        public const int Changed = End + 1;

        public const int IntervalType = Changed + 1;

        public const int Every = IntervalType + 1;

        public const int TimeSwitch = Every + 1;

        public const int MonthSwitch = TimeSwitch + 1;

        /// <summary>
        /// DayOfWeek = MonthSwitch + 1. Inside this class the name DayOfWeek means this int rather
        /// than the System enum, which would need global::System.DayOfWeek.
        /// </summary>
        public const int DayOfWeek = MonthSwitch + 1;

        public const int DaysOfMonth = DayOfWeek + 1;

        public const int Month = DaysOfMonth + 1;

        public const int IsUseTimeLabel = Month + 1;

        public const int ProjectDataState = IsUseTimeLabel + 1;

        public const int ProjectAccessManager = ProjectDataState + 1;

        /// <summary>
        /// ProjectName = ProjectAccessManager + 1, distinct from sProjectName.
        /// </summary>
        public const int ProjectName = ProjectAccessManager + 1;

        public const int IsActive = ProjectName + 1;

        public const int NextTime = IsActive + 1;

        public const int LastTime = NextTime + 1;

        public const int ServerStatus = LastTime + 1;

        public const int LastUpdateTime = ServerStatus + 1;

        public const int ServerState = LastUpdateTime + 1;

        public const int GroupCount = ServerState + 1;

        public const int Bandwidth = GroupCount + 1;

        public const int Copy = Bandwidth + 1;

        /// <summary>
        /// KillProject = Copy + 1.
        /// </summary>
        public const int KillProject = Copy + 1;

        public const int bIsRunFirst = KillProject + 1;

        public const int ProjectOwnerManager = bIsRunFirst + 1;

        public const int GetProjectOwnersValue = ProjectOwnerManager + 1;

        public const int GetProjectOwnersState = GetProjectOwnersValue + 1;

        public const int Owner = GetProjectOwnersState + 1;

        public const int ExternConfig = Owner + 1;

        /// <summary>
        /// GetUSPD = ExpirationDate + 58. USPD, ProjectInProgress and ProjectReady follow as
        /// GetUSPD + 1 through + 3.
        /// </summary>
        public const int GetUSPD = ExternConfig + 1;

        /// <summary>
        /// USPD
        /// </summary>
        public const int USPD = GetUSPD + 1;

        /// <summary>
        /// ProjectInProgress
        /// </summary>
        public const int ProjectInProgress = USPD + 1;

        /// <summary>
        /// ProjectReady
        /// </summary>
        public const int ProjectReady = ProjectInProgress + 1;

        /// <summary>
        /// GetState = ProjectReady + 1 = GetUSPD + 4. From here to VarEnumType every entry adds
        /// one, so VarEnumType = GetState + 5.
        /// </summary>
        public const int GetState = ProjectReady + 1;

        public const int GetLog = GetState + 1;

        public const int GetNamesSettingsIfExists = GetLog + 1;

        public const int Verification = GetNamesSettingsIfExists + 1;

        public const int KeeperIsProfile = Verification + 1;

        /// <summary>
        /// VarEnumType = GetState + 5.
        /// </summary>
        public const int VarEnumType = KeeperIsProfile + 1;


        /// <summary>
        /// QueuePoint = VarEnumType + 1. From here the entries sit on adjacent lines, and blank
        /// lines between them do not break the sequence, because each still names its predecessor.
        /// </summary>
        public const int QueuePoint = VarEnumType + 1;
        /// <summary>
        /// SaveDataTypeManager = QueuePoint + 1.
        /// </summary>
        public const int SaveDataTypeManager = QueuePoint + 1;
        /// <summary>
        /// ComponentConvrertors = QueuePoint + 2.
        /// </summary>
        public const int ComponentConvrertors = SaveDataTypeManager + 1;
        /// <summary>
        /// GuidComponent = QueuePoint + 3. NewGuidComponent and OldGuidComponent follow at + 4 and
        /// + 5.
        /// </summary>
        public const int GuidComponent = ComponentConvrertors + 1;
        public const int NewGuidComponent = GuidComponent + 1;
        public const int OldGuidComponent = NewGuidComponent + 1;
        /// <summary>
        /// GetTypeHdaTag = QueuePoint + 6.
        /// </summary>
        public const int GetTypeHdaTag = OldGuidComponent + 1;
        public const int ClearName = GetTypeHdaTag + 1;
        public const int NumPage = ClearName + 1;
        /// <summary>
        /// SettingFilterEventLog = QueuePoint + 9. Mask, SettingSort, NameColumnSort and
        /// SortDirection follow at + 10 through + 13.
        /// </summary>
        public const int SettingFilterEventLog = NumPage + 1;
        public const int Mask = SettingFilterEventLog + 1;
        public const int SettingSort = Mask + 1;
        public const int NameColumnSort = SettingSort + 1;
        public const int SortDirection = NameColumnSort + 1;
        /// <summary>
        /// GetEventsByCurrentEvent = QueuePoint + 14, separate from GetEventsBySerious.
        /// </summary>
        public const int GetEventsByCurrentEvent = SortDirection + 1;
        /// <summary>
        /// MainNetwork = QueuePoint + 15. It is followed by ErrorConnection, CurrentConnection and
        /// UseReserveNetwork, so UseReserveNetwork = QueuePoint + 18.
        /// </summary>
        public const int MainNetwork = GetEventsByCurrentEvent + 1;
        public const int ErrorConnection = MainNetwork + 1;
        public const int CurrentConnection = ErrorConnection + 1;
        public const int UseReserveNetwork = CurrentConnection + 1;

        /// <summary>
        /// CurrentServer = UseReserveNetwork + 1 = QueuePoint + 19, with MainServer at + 20 and
        /// UseReserveServer at + 21.
        /// </summary>
        public const int CurrentServer = UseReserveNetwork + 1;
        public const int MainServer = CurrentServer + 1;
        public const int UseReserveServer = MainServer + 1;

        /// <summary>
        /// UnloadAfterReceiveData = UseReserveServer + 1 = QueuePoint + 22, and
        /// UnloadAfterReceiveDataAttribute is + 23.
        /// </summary>
        public const int UnloadAfterReceiveData = UseReserveServer + 1;
        public const int UnloadAfterReceiveDataAttribute = UnloadAfterReceiveData + 1;
        /// <summary>
        /// GetCanWorkWithTags = QueuePoint + 24 and CanWorkWithTags = QueuePoint + 25, adjacent but
        /// distinct.
        /// </summary>
        public const int GetCanWorkWithTags = UnloadAfterReceiveDataAttribute + 1;
        public const int CanWorkWithTags = GetCanWorkWithTags + 1;
        public const int IdGroupTagWt = CanWorkWithTags + 1;
        public const int IdDataTypeInDb = IdGroupTagWt + 1;
        /// <summary>
        /// IsTrend = IdDataTypeInDb + 1 = QueuePoint + 28, separate from KeeperTagAttributeIsTrend
        /// and IsTrendList.
        /// </summary>
        public const int IsTrend = IdDataTypeInDb + 1;
        /// <summary>
        /// ISelectOPCTagsCallback_UpdateTagType = QueuePoint + 29. It is far from the other OPC
        /// callback entries because it was declared here, not beside them.
        /// </summary>
        public const int ISelectOPCTagsCallback_UpdateTagType = IsTrend + 1;
        /// <summary>
        /// SurveySettings = QueuePoint + 30 and SurveyDefaultOpc = QueuePoint + 31.
        /// </summary>
        public const int SurveySettings = ISelectOPCTagsCallback_UpdateTagType + 1;
        public const int SurveyDefaultOpc = SurveySettings + 1;

        /// <summary>
        /// SurveyDefaultHdaOpc = SurveyDefaultOpc + 1 = QueuePoint + 32. The blank line above does
        /// not create a gap.
        /// </summary>
        public const int SurveyDefaultHdaOpc = SurveyDefaultOpc + 1;
        public const int SurveyDefaultConnectionString = SurveyDefaultHdaOpc + 1;

        /// <summary>
        /// KeeperIntervalCheckAccessToDb = SurveyDefaultConnectionString + 1 = QueuePoint + 34.
        /// </summary>
        public const int KeeperIntervalCheckAccessToDb = SurveyDefaultConnectionString + 1;
        public const int KeeperMaxSizeFileStorage = KeeperIntervalCheckAccessToDb + 1;
        /// <summary>
        /// SurveyDefaultSecondsWaitOpcServer = QueuePoint + 36.
        /// </summary>
        public const int SurveyDefaultSecondsWaitOpcServer = KeeperMaxSizeFileStorage + 1;

        /// <summary>
        /// PPDGetInfo = QueuePoint + 37. From here to VerificationTag each line adds one, so
        /// VerificationTag = PPDGetInfo + 77.
        /// </summary>
        public const int PPDGetInfo = SurveyDefaultSecondsWaitOpcServer + 1;
        /// <summary>
        /// TagName = PPDGetInfo + 1. DBTagName, OpcName and OpcType follow at + 2 through + 4.
        /// </summary>
        public const int TagName = PPDGetInfo + 1;
        public const int DBTagName = TagName + 1;
        public const int OpcName = DBTagName + 1;
        public const int OpcType = OpcName + 1;
        public const int TimeStampLastPoint = OpcType + 1;
        public const int SourceType = TimeStampLastPoint + 1;
        /// <summary>
        /// WebServiceAdressPort = PPDGetInfo + 7, opening four WebService entries that end at
        /// WebServiceEntry = PPDGetInfo + 10.
        /// </summary>
        public const int WebServiceAdressPort = SourceType + 1;
        public const int WebServiceName = WebServiceAdressPort + 1;
        public const int WebServiceDescription = WebServiceName + 1;
        public const int WebServiceEntry = WebServiceDescription + 1;
        /// <summary>
        /// StorageType = PPDGetInfo + 11. StorageTypeDescription is PPDGetInfo + 14, with
        /// GuidKeeper and NameKeeper in between.
        /// </summary>
        public const int StorageType = WebServiceEntry + 1;
        public const int GuidKeeper = StorageType + 1;
        public const int NameKeeper = GuidKeeper + 1;
        public const int StorageTypeDescription = NameKeeper + 1;
        public const int SurveyAddressPort = StorageTypeDescription + 1;
        /// <summary>
        /// WebServiceLastSynchronizeTime = PPDGetInfo + 16. It is not next to the earlier
        /// WebService entries, so the two groups do not form one numeric range.
        /// </summary>
        public const int WebServiceLastSynchronizeTime = SurveyAddressPort + 1;
        public const int SurveySettingsSave = WebServiceLastSynchronizeTime + 1;
        /// <summary>
        /// WebServiceSynchronise = PPDGetInfo + 18 and WebServiceResultSynch = PPDGetInfo + 19.
        /// </summary>
        public const int WebServiceSynchronise = SurveySettingsSave + 1;
        public const int WebServiceResultSynch = WebServiceSynchronise + 1;
        public const int SurveyUpdateMapTags = WebServiceResultSynch + 1;
        public const int SurveyModuleLicenseEnabled = SurveyUpdateMapTags + 1;
        public const int ReInitTagPeriod = SurveyModuleLicenseEnabled + 1;
        public const int GetDirectoryPathConfigurationWT = ReInitTagPeriod + 1;
        /// <summary>
        /// GetProjectState = PPDGetInfo + 24, distinct from GetState, GetProjectsState and
        /// GetServerStatus.
        /// </summary>
        public const int GetProjectState = GetDirectoryPathConfigurationWT + 1;
        /// <summary>
        /// SQLKeeperList = PPDGetInfo + 25, IsTrendList = + 26 and SQLKeeper = + 27, so the list
        /// entry comes before the single one.
        /// </summary>
        public const int SQLKeeperList = GetProjectState + 1;
        public const int IsTrendList = SQLKeeperList + 1;
        public const int SQLKeeper = IsTrendList + 1;
        public const int KeeperTagAttributeIsDefault = SQLKeeper + 1;
        public const int AlignmnetTimestamp = KeeperTagAttributeIsDefault + 1;
        public const int IsContainsLink = AlignmnetTimestamp + 1;
        public const int VerificationType = IsContainsLink + 1;
        public const int DeleteInputs = VerificationType + 1;
        /// <summary>
        /// PPDVerificateTags = PPDGetInfo + 33, a separate value from Verification,
        /// VerificationType and VerificationTag.
        /// </summary>
        public const int PPDVerificateTags = DeleteInputs + 1;
        public const int ProcessName = PPDVerificateTags + 1;
        public const int IsWrite = ProcessName + 1;
        /// <summary>
        /// QueryDataByPPD = PPDGetInfo + 36. AnswerQueryDataByPPD comes sixteen entries later, at +
        /// 52.
        /// </summary>
        public const int QueryDataByPPD = IsWrite + 1;
        public const int ItemData = QueryDataByPPD + 1;
        public const int IdQuery = ItemData + 1;
        public const int IdQueryProject = IdQuery + 1;
        /// <summary>
        /// WTWebTagAttributeValue = PPDGetInfo + 40 and WTWebValue = + 41. WTWebTagValue (+ 51) and
        /// WTWebTagAttributeValueWrite (+ 54) lie further down.
        /// </summary>
        public const int WTWebTagAttributeValue = IdQueryProject + 1;
        public const int WTWebValue = WTWebTagAttributeValue + 1;
        public const int QueryType = WTWebValue + 1;
        public const int IncludeBounds = QueryType + 1;
        public const int StartForQuery = IncludeBounds + 1;
        /// <summary>
        /// PPDGetNodeInfo = PPDGetInfo + 45 and PPDProjectAlgorithmsStarted = + 46.
        /// </summary>
        public const int PPDGetNodeInfo = StartForQuery + 1;
        public const int PPDProjectAlgorithmsStarted = PPDGetNodeInfo + 1;
        public const int IdServerWT = PPDProjectAlgorithmsStarted + 1;
        public const int TagId = IdServerWT + 1;
        public const int SetNewGuid = TagId + 1;
        public const int IsRefresh = SetNewGuid + 1;
        public const int WTWebTagValue = IsRefresh + 1;
        public const int AnswerQueryDataByPPD = WTWebTagValue + 1;
        public const int FlagIsReadOnly = AnswerQueryDataByPPD + 1;
        public const int WTWebTagAttributeValueWrite = FlagIsReadOnly + 1;
        /// <summary>
        /// ErrorCode = PPDGetInfo + 55.
        /// </summary>
        public const int ErrorCode = WTWebTagAttributeValueWrite + 1;
        /// <summary>
        /// OverallProjectState = PPDGetInfo + 56, StateOfProject = + 57, and IntegralState = + 60
        /// after CountQueries and ProjectStartType.
        /// </summary>
        public const int OverallProjectState = ErrorCode + 1;
        public const int StateOfProject = OverallProjectState + 1;
        public const int CountQueries = StateOfProject + 1;
        public const int ProjectStartType = CountQueries + 1;
        public const int IntegralState = ProjectStartType + 1;
        public const int StopGettingTagMap = IntegralState + 1;
        public const int StopExecuteQueries = StopGettingTagMap + 1;
        /// <summary>
        /// PPDProjectEdited = PPDGetInfo + 63. PPDProjectGetTagMap and PPDProjectGetTagMapEnd
        /// follow at + 64 and + 65.
        /// </summary>
        public const int PPDProjectEdited = StopExecuteQueries + 1;
        public const int PPDProjectGetTagMap = PPDProjectEdited + 1;
        public const int PPDProjectGetTagMapEnd = PPDProjectGetTagMap + 1;
        public const int InComeQueryFromSurvey = PPDProjectGetTagMapEnd + 1;
        public const int OutComeQueryFromSurvey = InComeQueryFromSurvey + 1;
        /// <summary>
        /// LightStop = PPDGetInfo + 68.
        /// </summary>
        public const int LightStop = OutComeQueryFromSurvey + 1;
        public const int ProjectIsLoaded = LightStop + 1;
        public const int StopTimerUnloadProject = ProjectIsLoaded + 1;
        /// <summary>
        /// ProjectBeginGoToEdit = PPDGetInfo + 71 and ProjectEndGoToEdit = + 72, consecutive in
        /// that order.
        /// </summary>
        public const int ProjectBeginGoToEdit = StopTimerUnloadProject + 1;
        public const int ProjectEndGoToEdit = ProjectBeginGoToEdit + 1;
        public const int TagEditor = ProjectEndGoToEdit + 1;
        /// <summary>
        /// Idp = PPDGetInfo + 74 and IdpHda = + 75.
        /// </summary>
        public const int Idp = TagEditor + 1;
        public const int IdpHda = Idp + 1;
        public const int DependenceVal = IdpHda + 1;
        /// <summary>
        /// VerificationTag = PPDGetInfo + 77 = QueuePoint + 114.
        /// </summary>
        public const int VerificationTag = DependenceVal + 1;

        /// <summary>
        /// MaxPointsInInterval = VerificationTag + 1. The blank line above does not change its
        /// value.
        /// </summary>
        public const int MaxPointsInInterval = VerificationTag + 1;
        /// <summary>
        /// DeleteProjectFromTagMap = VerificationTag + 2. ItemValueOfDaTag and
        /// ProcessingIntegralValue follow at + 3 and + 4.
        /// </summary>
        public const int DeleteProjectFromTagMap = MaxPointsInInterval + 1;
        /// <summary>
        /// значение входного тега
        /// </summary>
        public const int ItemValueOfDaTag = DeleteProjectFromTagMap + 1;

        /// <summary>
        /// для обработки интегральных значений
        /// </summary>
        public const int ProcessingIntegralValue = ItemValueOfDaTag + 1;

        /// <summary>
        /// BeginInterval = ProcessingIntegralValue + 1. From here to RegInfo each line adds one, so
        /// RegInfo = BeginInterval + 16.
        /// </summary>
        public const int BeginInterval = ProcessingIntegralValue + 1;
        /// <summary>
        /// EndInterval = BeginInterval + 1, distinct from Interval, TimeInterval and DecInterval.
        /// </summary>
        public const int EndInterval = BeginInterval + 1;
        public const int WasPoints = EndInterval + 1;
        public const int IsDeleteOldRecords = WasPoints + 1;
        public const int AmountRecordsInPS = IsDeleteOldRecords + 1;
        /// <summary>
        /// TypeProcessingIntegralValue = BeginInterval + 5, separate from ProcessingIntegralValue
        /// two entries before BeginInterval.
        /// </summary>
        public const int TypeProcessingIntegralValue = AmountRecordsInPS + 1;
        public const int StopOnlyParent = TypeProcessingIntegralValue + 1;
        public const int ProjectCanFullUnload = StopOnlyParent + 1;
        /// <summary>
        /// StopProjectFromConfigurator = BeginInterval + 8.
        /// </summary>
        public const int StopProjectFromConfigurator = ProjectCanFullUnload + 1;
        public const int LastDateQuery = StopProjectFromConfigurator + 1;
        public const int StopAllQueriesForProject = LastDateQuery + 1;
        /// <summary>
        /// PPDProjectPartialLoaded = BeginInterval + 11, separate from PPDProjectLoaded.
        /// </summary>
        public const int PPDProjectPartialLoaded = StopAllQueriesForProject + 1;
        public const int CountResetDate = PPDProjectPartialLoaded + 1;
        public const int CalcInfoParametrsOfProject = CountResetDate + 1;
        public const int IsUseSurveyModule = CalcInfoParametrsOfProject + 1;
        public const int RequestRegInfo = IsUseSurveyModule + 1;
        /// <summary>
        /// RegInfo = BeginInterval + 16, with RequestRegInfo just before it.
        /// </summary>
        public const int RegInfo = RequestRegInfo + 1;

        /// <summary>
        /// RegistrationKey = RegInfo + 1 and RegistrationInfo = RegInfo + 2.
        /// </summary>
        public const int RegistrationKey = RegInfo + 1;
        public const int RegistrationInfo = RegistrationKey + 1;

        /// <summary>
        /// HardwareKeyFailTotal = RegInfo + 3 and HardwareKeyFailLeft = RegInfo + 4. The seventeen
        /// entries from DBName to RatedSourceTagDif then take HardwareKeyFailLeft + 1 through + 17.
        /// </summary>
        public const int HardwareKeyFailTotal = RegistrationInfo + 1;
        public const int HardwareKeyFailLeft = HardwareKeyFailTotal + 1;
        /// <summary>
        /// Название БД для сохранения точек
        /// </summary>
        public const int DBName = HardwareKeyFailLeft + 1;
        /// <summary>
        /// Условное имя Поля префикса (либо постфикса, для ODBC b Oracle)
        /// </summary>
        public const int CondFieldName = DBName + 1;
        /// <summary>
        /// Значение поля префикса (либо постфикса, для ODBC b Oracle)
        /// </summary>
        public const int CondFieldValue = CondFieldName + 1;
        /// <summary>
        /// Хранение настроек тегов с типом переопределения
        /// </summary>
        public const int TagSettingsData = CondFieldValue + 1;
        /// <summary>
        /// Внутренний тип
        /// </summary>
        public const int InternalType = TagSettingsData + 1;
        /// <summary>
        /// Внешний тип
        /// </summary>
        public const int ExternalType = InternalType + 1;
        /// <summary>
        /// Задание типа с переопределением
        /// </summary>
        public const int TagSettings = ExternalType + 1;
        /// <summary>
        /// Опорный параметр
        /// </summary>
        public const int DependenceType = TagSettings + 1;

        /// <summary>
        /// Прогнозируемый параметр
        /// </summary>
        public const int RatedTags = DependenceType + 1;

        /// <summary>
        /// Используется ли вычисляемый тег.
        /// </summary>
        public const int UseRatedTags = RatedTags + 1;

        /// <summary>
        /// Значение прогнозируемого параметра
        /// </summary>
        public const int ResultValueRate = UseRatedTags + 1;
        /// <summary>
        /// Имя тега источника для вычисления суммы
        /// </summary>
        public const int RatedSourceTagSumName = ResultValueRate + 1;
        /// <summary>
        /// Значение тега источника для вычисления суммы    
        /// </summary>
        public const int RatedSourceTagSum = RatedSourceTagSumName + 1;
        /// <summary>
        /// Значение тега источника для логирования 
        /// </summary>
        public const int RatedSourceTagPointWT = RatedSourceTagSum + 1;
        /// <summary>
        /// Значение качества прогнозируемого параметра
        /// </summary>
        public const int ResultQualityRate = RatedSourceTagPointWT + 1;
        /// <summary>
        /// Имя тега источника для вычисления разницы
        /// </summary>
        public const int RatedSourceTagDifName = ResultQualityRate + 1;
        /// <summary>
        /// Значение тега источника для вычисления разницы
        /// </summary>
        public const int RatedSourceTagDif = RatedSourceTagDifName + 1;

        /// <summary>
        /// ActionPermission = RatedSourceTagDif + 1 = HardwareKeyFailLeft + 18. From here to
        /// Authorize each line adds one, so Authorize = ActionPermission + 33.
        /// </summary>
        public const int ActionPermission = RatedSourceTagDif + 1;
        public const int AppName = ActionPermission + 1;
        /// <summary>
        /// AssemblyName = ActionPermission + 2, separate from sAassemblyName declared earlier.
        /// </summary>
        public const int AssemblyName = AppName + 1;
        public const int CompStructUnitName = AssemblyName + 1;
        /// <summary>
        /// ComponentInfo = ActionPermission + 4, distinct from GetComponentInfo and
        /// SComponentTypeInfo.
        /// </summary>
        public const int ComponentInfo = CompStructUnitName + 1;
        public const int ComponentSourceName = ComponentInfo + 1;
        public const int ComponentSourceType = ComponentSourceName + 1;
        public const int ComponentType = ComponentSourceType + 1;
        /// <summary>
        /// DateTime = ActionPermission + 8. Inside EDefault the name DateTime means this int, so a
        /// date value there would need global::System.DateTime.
        /// </summary>
        public const int DateTime = ComponentType + 1;
        public const int EventID = DateTime + 1;
        public const int LongString = EventID + 1;
        /// <summary>
        /// NAME = ActionPermission + 11. It has a larger value than Name, which differs only in
        /// case.
        /// </summary>
        public const int NAME = LongString + 1;
        public const int POINTS = NAME + 1;
        public const int ReadOnly = POINTS + 1;
        /// <summary>
        /// SEventInfo = ActionPermission + 14, separate from EventInfo.
        /// </summary>
        public const int SEventInfo = ReadOnly + 1;
        public const int Serious = SEventInfo + 1;
        /// <summary>
        /// SessionID = ActionPermission + 16.
        /// </summary>
        public const int SessionID = Serious + 1;
        public const int Text = SessionID + 1;
        /// <summary>
        /// Type = ActionPermission + 18. Inside this class it hides System.Type for simple-name
        /// use, and it differs from the lowercase type.
        /// </summary>
        public const int Type = Text + 1;
        public const int TypeName = Type + 1;
        public const int m_name = TypeName + 1;
        /// <summary>
        /// DataType = ActionPermission + 21, distinct from nDataType, vDataTypeID and the data-type
        /// manager entries.
        /// </summary>
        public const int DataType = m_name + 1;
        public const int FromCommand = DataType + 1;
        public const int LastModified = FromCommand + 1;
        public const int StateLast = LastModified + 1;
        public const int TagSystemId = StateLast + 1;
        public const int TagValueError = TagSystemId + 1;
        public const int TagValueId = TagValueError + 1;
        public const int TimeStamp = TagValueId + 1;
        /// <summary>
        /// TransactionGetState = ActionPermission + 29 and TransactionGetTree = + 30.
        /// </summary>
        public const int TransactionGetState = TimeStamp + 1;
        public const int TransactionGetTree = TransactionGetState + 1;
        /// <summary>
        /// File = ActionPermission + 31. Code inside EDefault would need global::System.IO.File to
        /// reach the file class.
        /// </summary>
        public const int File = TransactionGetTree + 1;
        public const int UpdateUser = File + 1;
        /// <summary>
        /// Authorize = ActionPermission + 33. It is the last entry before _TotalElements, so a new
        /// constant added after it, with _TotalElements then chained from it, leaves every existing
        /// value as it is.
        /// </summary>
        public const int Authorize = UpdateUser + 1;

        /// <summary>
        /// Число элементов
        /// </summary>
        public const int _TotalElements = Authorize + 1;
        #endregion
    }
}
