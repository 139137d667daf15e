namespace Ralvatix.SCADA.WebControl.Lib
{
	using System;
	using System.Collections.Generic;
	using System.Data;

	using Ralvatix.SCADA.WebControl.Lib.Events;
	using Ralvatix.SCADA.WebControl.Lib.HierarchicalDataSource;
	using Ralvatix.SCADA.WebControl.Lib.Parameters;

	/// <summary>
	/// Интерфейс предоставляет методы для осуществления доступа к пулу приложений сервера проектов на локальной машине,
	/// позволяет управлять сессиями.
	/// </summary>
	public interface IApplicationServerManager2
	{
		/// <summary>
		/// Предоставляет коллекцию имен источников данных настроенных в конфигурационном файле.
		/// </summary>
		/// <returns>Коллекция имен источников данных.</returns>
		IEnumerable<string> GetDataSources();

		/// <summary>
		/// Предоставляет аутентификационную проверку входящего из источника данных пользователя.
		/// </summary>
		/// <param name="dataSource">Имя источника данных.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="userName">Регистрационное имя входящего пользователя.</param>
		/// <param name="ipAddress">Сетевой адрес клиента.</param>
		/// <param name="userPassword">Хэш пароля пользователя.</param>
		/// <returns>True - если имя пользователя и пароль допустимы; в противном случае - false.</returns>
		bool Authenticate(string dataSource, string sessionId, string userName, string ipAddress, string userPassword);
		
		/// <summary>
		/// Предоставляет ссылку на сервер приложения, на котором открыта сессия
		/// </summary>
		/// <param name="dataSource">Имя источника данных</param>
		/// <param name="sessionId">Сессия.</param>
		/// <returns>строка - ссылка</returns>
		string GetApplicationServerURL(string dataSource, string sessionId);
	}

	/// <summary>
	/// Интерфейс предоставляет функции для ApplicationServerProcess, которые необходимы для работы сервера проекта.
	/// </summary>
	public interface IApplicationServerProcess
	{
		/// <summary>
		/// Предоставляет состояние сервера проектов. 
		/// </summary>
		/// <returns>True - когда загрузка сервера завершена; в противном случае - false.</returns>
		bool IsInitializationComplete { get; }

		/// <summary>
		/// Предоставляет ссылку на обработчик протокола объекта.
		/// </summary>
		/// <param name="serviceTypeId">Уникальный идентификатор протокола объекта.</param>
		/// <returns>Обработчик протокола объекта.</returns>
		ApplicationServerServiceHandler GetServiceHandler(Guid serviceTypeId);

		/// <summary>
		/// Проверяет введеный пользователем пароль и логин на серверной машине.
		/// </summary>
		/// <param name="userName">Логин пользователя.</param>
		/// <param name="passwordHash">Хэш пароля пользователя.</param>
		void Login(string userName, byte[] passwordHash);

		/// <summary>
		/// Проверяет введеный пользователем пароль и логин на серверной машине.
		/// </summary>
		/// <param name="userName">Логин пользователя.</param>
		/// <param name="ipAddress">Сетевой адрес клиента.</param>
		/// <param name="passwordHash">Хэш пароля пользователя.</param>
		void Login(string userName, string ipAddress, byte[] passwordHash);

		/// <summary>
		/// Проверяет введеный пользователем пароль и логин на серверной машине.
		/// </summary>
		/// <param name="clientId">Индивидуальный сессионный номер клиента.</param>
		/// <param name="userName">Логин пользователя.</param>
		/// <param name="ipAddress">Сетевой адрес клиента.</param>
		/// <param name="passwordHash">Хэш пароля пользователя.</param>
		void Login(Guid clientId, string userName, string ipAddress, byte[] passwordHash);

		/// <summary>
		/// Проверяет введеный пользователем пароль и логин на серверной машине.
		/// </summary>
		/// <param name="clientId">Индивидуальный сессионный номер клиента.</param>
		/// <param name="userName">Логин пользователя.</param>
		/// <param name="ipAddress">Сетевой адрес клиента.</param>
		/// <param name="password">Пароль.</param>
		void Login(Guid clientId, string userName, string ipAddress, string password);

		/// <summary>
		/// Разрывает соединение с сервером проектов.
		/// </summary>
		/// <param name="userName">Регистрационное имя пользователя выхода.</param>
		void Logoff(string userName);

		/// <summary>
		/// Предоставляет дату и время последнего обращения к бизнес объекту.
		/// </summary>
		DateTime LastAccessTime { get; }

		/// <summary>
		/// Предоставляет информацию по всем открытым пользователем отображениям.
		/// </summary>
		OpenedViewInfo[] GetOpenedViews { get; }

		/// <summary>
		/// Определяет является ли пользователь системным или активной папки.
		/// </summary>
		/// <param name="userName">Логин пользователя.</param>
		bool IsADUser(string userName);
	}

	/// <summary>
	/// Интерфейс предоставляет функции для обновления информации об инструментах.
	/// </summary>
	public interface IPenInfoUpdate
	{
		/// <summary>
		/// Осуществляет обновление отображения инструмента.
		/// </summary>
		/// <param name="penId">Идентификатор инструмента.</param>
		/// <param name="dateTime">Дата и время обновления значения инструмента.</param>
		/// <param name="value">Значение инструмента.</param>
		void UpdatePenInfo(Guid penId, DateTime dateTime, string value);

		/// <summary>
		/// Производит очистку информации об инструментах.
		/// </summary>
		void ClearPenInfo();
	}

	/// <summary>
	/// Интерфейс предоставляет API для работы с аварийными данными.
	/// </summary>
	public interface IServerAlarmsHandler
	{
		#region Методы для работы с данными аварий

		/// <summary>
		/// Получает дерево источника данных "Дерево тревог".
		/// </summary>
		/// <param name="userName">Идентификатор пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <returns>Дерево тревог которое, содержит справочник активных аварий.</returns>
		WebAlarmsTreeNode GetTreeAlarmsDataSource(string userName, string sessionId, string projectName);

		/// <summary>
		/// Получает список активных аварий.
		/// </summary>
		/// <param name="userName">Идентификатор пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="columns">Список свойств получаемых из дочерних объектов дерева типа DisplayElement.</param>
		/// <returns>Таблица активных аварий.</returns>
		DataTable GetAlarmsDataSource(string userName, string sessionId, string projectName, IEnumerable<string> columns);

		/// <summary>
		/// Получает таблицу аварий по списку узлов в справочнике аварий.
		/// </summary>
		/// <param name="userName">Идентификатор пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="alarmNodes">Список узлов в справочнике аварий.</param>
		/// <param name="columns">Список свойств получаемых из дочерних объектов дерева типа AbstactAlarmTreeModelItem.</param>
		/// <returns>Таблица активных аварий.</returns>
		DataTable GetAlarmsDataSource(string userName, string sessionId, string projectName, IEnumerable<WebAlarmsTreeNode> alarmNodes, IEnumerable<string> columns);

		/// <summary>
		/// Подтвердить обработку аварий по списку.
		/// </summary>
		/// <param name="userName">Идентификатор пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="conditionsTable">Список аварий.</param>
		/// <param name="comment">Строка комментария.</param>
		void AckConditions(string userName, string sessionId, string projectName, DataTable conditionsTable, string comment);
		#endregion

		/// <summary>
		/// Получить список колонок одного типа из всех аварий.
		/// </summary>
		/// <param name="userName">Идентификатор пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		IEnumerable<string> GetAvailableAlarmProperties(string userName, string sessionId, string projectName);

		/// <summary>
		/// Получить доступный набор колонок из всех аварий для отображения по умолчанию.
		/// </summary>
		/// <param name="userName">Идентификатор пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		IEnumerable<string> GetDefaultAlarmProperties(string userName, string sessionId, string projectName);

		/// <summary>
		/// Определяет наличие хотябы одной активной аварии.
		/// </summary>
		/// <param name="userName">Идентификатор пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <returns>True - есть активные аварии; иначе false.</returns>
		bool IsExistActiveAlarms(string userName, string sessionId, string projectName);

		/// <summary>
		/// Предоставляет к-во активных аварий.
		/// </summary>
		/// <param name="userName">Идентификатор пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <returns>Количество активных аварий проекта.</returns>
		int GetActiveAlarmsCount(string userName, string sessionId, string projectName);
	}

	/// <summary>
	/// Интерфейс предоставляет API для работы с окнами графиков.
	/// </summary>
	public interface IServerAnalyticalChartHandler : ITrendManager
	{
		/// <summary>
		/// Возвращает интерфейс управления окна графика.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Имя проекта.</param>
		/// <param name="projectItemId">Номер проекта.</param>
		/// <param name="treeId">Номер дерева.</param>
		/// <param name="objectId">Номер объекта.</param>
		/// <param name="presentationName">Имя презентации.</param>
		/// <param name="trendId">Идентификатор тренда</param>
		ITrendManager GetTrendManager(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, Guid trendId);
	}

	/// <summary>
	/// Интерфейс предоставляет API для работы с параметрами аналитического окна.
	/// </summary>
	public interface IServerAnalyticalChartParametersHandler
	{
		/// <summary>
		/// Возвращает список со значениями параметров.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Имя проекта.</param>
		/// <param name="projectItemId">Номер проекта.</param>
		/// <param name="treeId">Номер дерева.</param>
		/// <param name="objectId">Номер объекта.</param>
		/// <param name="presentationName">Имя презентации.</param>
		/// <returns>Коллекция сериализованных параметров</returns>
		IEnumerable<IWebParameter> GetParameters(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName);

		/// <summary>
		/// Задает значения параметров.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Имя проекта.</param>
		/// <param name="projectItemId">Номер проекта.</param>
		/// <param name="treeId">Номер дерева.</param>
		/// <param name="objectId">Номер объекта.</param>
		/// <param name="presentationName">Имя презентации.</param>
		/// <param name="parameters">Коллекция сериализованных значителей параметров</param>
		void SetParameters(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, IEnumerable<IWebParameter> parameters);
	}

	/// <summary>
	/// Интерфейс предоставляет API для работы с объектами аналитических графиков.
	/// </summary>
	public interface IServerAnalyticalChartPresentationHandler
	{
		/// <summary>
		/// Открыть окно аналитического графика
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="projectItemId">Идентификатор библиотеки.</param>
		/// <param name="treeId">Идентификатор дерева.</param>
		/// <param name="objectId">Идентификатор объекта.</param>
		/// <param name="presentationName">Идентификатор отображения.</param>
		/// <param name="containParameters">Возвращает булевое значение - есть ли параметры.</param>
		DesktopRegionInfo OpenAnalyticalChartPresentation(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, out bool containParameters);

		/// <summary>
		/// Запись выбранных значений параметров.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="projectItemId">Идентификатор библиотеки объекта-отображения.</param>
		/// <param name="treeId">Идентификатор дерева объекта-отображения.</param>
		/// <param name="objectId">Идентификатор объекта-отображения.</param>
		/// <param name="presentationName">Идентификатор отображения.</param>
		/// <param name="valueParameters">Строка, содержаща список выбранных пользователем значений.</param>
		/// <exception cref="InvalidOperationException">Ошибка.</exception>
		/// <exception cref="ArgumentException">Ошибка в параметрах.</exception>
		void SetValueParameters(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, string valueParameters);

		/// <summary>
		/// Получает список наборов уставок.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="projectItemId">Идентификатор библиотеки.</param>
		/// <param name="treeId">Идентификатор дерева.</param>
		/// <param name="objectId">Идентификатор объекта.</param>
		/// <param name="presentationName">Идентификатор отображения.</param>
		/// <returns>Список наборов уставок.</returns>
		/// <exception cref="InvalidOperationException"><see cref="DesktopAnalyticalChartPresentation"/> модели не содержит компонент типа <see cref="LimitBoardComponent"/>.</exception>
		string[] GetSettingsGroups(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName);

		/// <summary>
		/// Получает имя активного набора уставок.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="projectItemId">Идентификатор библиотеки.</param>
		/// <param name="treeId">Идентификатор дерева.</param>
		/// <param name="objectId">Идентификатор объекта.</param>
		/// <param name="presentationName">Идентификатор отображения.</param>
		/// <returns>Имя активного набора.</returns>
		/// <exception cref="InvalidOperationException"><see cref="DesktopAnalyticalChartPresentation"/> модели не содержит компонент типа <see cref="LimitBoardComponent"/>.</exception>
		string GetActiveSettingsGroup(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName);

		/// <summary>
		/// Задает текущий набор уставок.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="projectItemId">Идентификатор библиотеки.</param>
		/// <param name="treeId">Идентификатор дерева.</param>
		/// <param name="objectId">Идентификатор объекта.</param>
		/// <param name="presentationName">Идентификатор отображения.</param>
		/// <param name="settingsGroupName">Имя набора уставок для установки в качестве текущего.</param>
		/// <exception cref="ArgumentException"><paramref name="settingsGroupName"/> равен null или string.Empty или не существует.</exception>
		/// <exception cref="InvalidOperationException"><see cref="DesktopAnalyticalChartPresentation"/> модели не содержит компонент типа <see cref="LimitBoardComponent"/>.</exception>
		void SetActiveSettingsGroup(string userName, string sessionId, string projectName, Guid projectItemId, Guid treeId, Guid objectId, string presentationName, string settingsGroupName);
	}

	/// <summary>
	/// Интерфейс предоставляет API для работы с данными событий.
	/// </summary>
	public interface IServerEventsProtocolHandler
	{
		/// <summary>
		/// Получить список колонок для отображения по умолчанию.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		IEnumerable<string> GetDefaultEventsColumns(string userName, string sessionId, string projectName);

		/// <summary>
		/// Получить список колонок, которые доступны у всех событий.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		IEnumerable<string> GetAvailableEventsColumns(string userName, string sessionId, string projectName);

		/// <summary>
		/// Получить таблицу событий.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="projectItemId">Идентификатор проекта.</param>
		/// <param name="columns">Список колонок, которые необходимо включить.</param>
		/// <param name="filters">Фильтры событий.</param>
		/// <param name="filter">Условие выборки событий.</param>
		/// <param name="startIndex">Индекс начальной записи.</param>
		/// <param name="requestRowsCount">Кол-во записей для запроса от начальной записи.</param>
		/// <returns>Таблица событий.</returns>
		DataTable GetEventsTable(string userName, string sessionId, string projectName, Guid projectItemId, IEnumerable<string> columns,
								  IEnumerable<EventFilterDescriptor> filters, EventFilterConditionDescriptorFromTimeCount filter, int startIndex, int requestRowsCount);

		/// <summary>
		/// Получить кол-во событий в журнале.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="projectItemId">Идентификатор проекта.</param>
		/// <param name="filters">Фильтры событий.</param>
		/// <param name="filter">Условие выборки событий.</param>
		int GetEventsCount(string userName, string sessionId, string projectName, Guid projectItemId, IEnumerable<EventFilterDescriptor> filters, EventFilterConditionDescriptorFromTimeCount filter);

		/// <summary>
		/// Получение набора фильтров.
		/// </summary>
		IEnumerable<EventFilterDescriptor> GetFilters(string userName, string sessionId, string projectName, Guid projectItemId);
	}

	/// <summary>
	/// Интерфейс предоставляет API сервера звуков.
	/// </summary>
	public interface IServerSoundHandler
	{
		/// <summary>
		/// Проинициализировать экземпляр вычисляемого звука и получить содержимое звукового файла.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="projectItemId">Идентификатор элемента проекта.</param>
		/// <returns>Содержимое wav-файла.</returns>
		byte[] GetSound(string userName, string sessionId, string projectName, Guid projectItemId);

		/// <summary>
		/// Проверить измненилен ли файл звука вычисляемого объекта.
		/// </summary>
		/// <param name="userName">Имя пользователя.</param>
		/// <param name="sessionId">Сессия.</param>
		/// <param name="projectName">Файл запущенного проекта.</param>
		/// <param name="projectItemId">Идентификатор элемента проекта.</param>
		/// <param name="soundFileName">Имя файла звука.</param>
		/// <returns>Флаг возможных изменений.</returns>
		SoundChangeType CheckSoundChange(string userName, string sessionId, string projectName, Guid projectItemId, out string soundFileName);
	}

	/// <summary>
	/// Интерфейс предоставляет функции для управления графическим представлением трендов.
	/// </summary>
	public interface ITrendManager
	{
		/// <summary>
		/// Инициализация диапазора данных.
		/// </summary>
		void Initialize();

		/// <summary>
		/// Освобождение диапазора данных.
		/// </summary>
		void DeInitialize();

		/// <summary>
		/// Обновление данных аварий для трендов.
		/// </summary>
		/// <param name="dateTime">Дата и время.</param>
		void UpdateAlarmDataProvider(DateTime dateTime);

		/// <summary>
		/// Обновление данных трендов.
		/// </summary>
		/// <param name="dateTime">Дата и время.</param>
		void UpdateTrendDataProvider(DateTime dateTime);

		/// <summary>
		/// Получить временную отметку первой точки тренда.
		/// </summary>
		DateTime GetFirstTime();

		/// <summary>
		/// Получить текущее время последней точки тренда.
		/// </summary>
		DateTime GetLastTime();

		/// <summary>
		/// Получить текущее время последней точки тренда.
		/// </summary>
		/// <param name="dateTime">Любая временная точка на тренде.</param>
		/// <returns>Если временная точка на тренде существует, то она возвращается, иначе будет возвращена ближайшая временная точка.</returns>
		TimeSpan GetTimeSpan(DateTime dateTime);

		/// <summary>
		/// Получить текущее время последней точки тренда.
		/// </summary>
		/// <param name="dateTime">Любая временная точка на тренде.</param>
		/// <param name="useAlignment">Флаг, использовать выравнивание или нет.</param>
		/// <returns>Если временная точка на тренде существует, то она возвращается, иначе будет возвращена ближайшая временная точка.</returns>
		TimeSpan GetTimeSpan(DateTime dateTime, bool useAlignment);

		/// <summary>
		/// Получить список аварийных перьев.
		/// </summary>
		PenInfo[] GetAlarmDataProviderPens();

		/// <summary>
		/// Выбирает вычисленный диапазон данных аварий и предоставляет старое время последней точки в диапазоне.
		/// </summary>
		/// <param name="penInfo">Информационный блок инструмента.</param>
		/// <param name="oldAlarmDateTime">Предоставляет дату и время последней точки в старом диапазоне (если диапазон возвращенных значений содержит точки тренда).</param>
		/// <returns><see cref="PenDataRangeInfo"/> предоставляет данные аварий.</returns>
		PenDataRangeInfo GetAlarmDataProviderData(PenInfo penInfo, out DateTime oldAlarmDateTime);

		/// <summary>
		/// Получить список трендов перьев.
		/// </summary>
		PenInfo[] GetTrendDataProviderPens();

		/// <summary>
		/// Выбирает вычисленный диапазон данных трендов и предоставляет старое время последней точки в диапазоне.
		/// </summary>
		/// <param name="penInfo">Информационный блок инструмента.</param>
		/// <param name="oldTrendDateTime">Предоставляет дату и время последней точки в старом диапазоне (если диапазон возвращенных значений содержит точки тренда).</param>
		/// <returns><see cref="PenDataRangeInfo"/> предоставляет данные трендов.</returns>
		PenDataRangeInfo GetTrendDataProviderData(PenInfo penInfo, out DateTime oldTrendDateTime);

		/// <summary>
		/// Задает список типов уставочек.
		/// </summary>
		/// <returns>Массив которые содержат типы уставочек.</returns>
		int[] GetLimitTypes();

		/// <summary>
		/// Задает значения назначенного перу типа уставки.
		/// </summary>
		/// <param name="penInfo">Информационный блок инструмента.</param>
		/// <param name="limitType">Тип уставки определелемый целым числом.</param>
		/// <returns>Признак - уставка задана или нет.</returns>
		bool LimitIsAssigned(PenInfo penInfo, int limitType);

		/// <summary>
		/// Предоставляет величину соответствующей уставки пера.
		/// </summary>
		/// <param name="penInfo">Информационный блок инструмента.</param>
		/// <param name="limitType">Тип уставки определелемый целым числом.</param>
		/// <returns>Значение уставки.</returns>
		double GetLimitValue(PenInfo penInfo, int limitType);

		/// <summary>
		/// Предоставляет цвет и толщину линии уставки.
		/// </summary>
		/// <param name="penInfo">Информационный блок инструмента.</param>
		/// <param name="limitType">Тип уставки определелемый целым числом.</param>
		/// <param name="color">Цвет линии уставки.</param>
		/// <param name="width">Толщина линии уставки.</param>
		/// <returns>Стиль линии уставки.</returns>
		System.Drawing.Drawing2D.DashStyle GetLimitLineStyle(PenInfo penInfo, int limitType, out System.Drawing.Color color, out float width);

		/// <summary>
		/// Задает масштаб уставки, автоматически.
		/// </summary>
		/// <param name="reset">Признак: сброс настроек или нет.</param>
		void PensLimitScaleModeToAutomatic(bool reset);

		/// <summary>
		/// Задает режим вывода тренда, автоматически.
		/// </summary>
		/// <param name="reset">Признак: сброс настроек или нет.</param>
		/// <param name="currentTimePoint">Текущая временная точка.</param>
		/// <param name="dateTimeNearestToNow">Текущее время последней точки тренда.</param>
		void PensDrawingTimeToAutomatic(bool reset, DateTime currentTimePoint, DateTime dateTimeNearestToNow);

		/// <summary>
		/// Задает начальные свойства пера.
		/// </summary>
		/// <param name="currentTimePoint">Текущая временная точка.</param>
		/// <returns>Время текущего просматриваемого интервала .</returns>
		DateTime RestorePenProperties(DateTime currentTimePoint);

		/// <summary>
		/// Задает информацию в начало пера в момент нарисования тренда.
		/// </summary>
		/// <param name="penInfoDst">Информация перо получателя.</param>
		/// <param name="penInfoSrc">Информация перо источник.</param>
		void SetDrawingTimePen(PenInfo penInfoDst, PenInfo penInfoSrc);

		/// <summary>
		/// Осуществляет обновление отображения инструмента.
		/// </summary>
		/// <param name="dateTime">Дата и время обновления значения инструмента.</param>
		/// <param name="penId">Идентификатор инструмента.</param>
		/// <param name="valueDateTime">Дата и время.</param>
		/// <param name="value">Значение инструмента.</param>
		void UpdateAlarmPenInfo(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string value);
		
		/// <summary>
		/// Осуществляет обновление отображения инструмента.
		/// </summary>
		/// <param name="dateTime">Дата и время обновления значения инструмента.</param>
		/// <param name="penId">Идентификатор инструмента.</param>
		/// <param name="valueDateTime">Дата и время.</param>
		/// <param name="value">Значение инструмента.</param>
		void UpdateTrendPenInfo(DateTime dateTime, Guid penId, out DateTime valueDateTime, out string value);

		/// <summary>
		/// Задает список эталонных ширин времени перьев.
		/// </summary>
		/// <returns>Список эталонных ширин времени перьев.</returns>
		string[] GetTimeWindowDescriptions();

		/// <summary>
		/// Задает текущую эталонную ширину времени.
		/// </summary>
		string GetTimeWindowDescription();

		/// <summary>
		/// Задает текущую широту времени пера.
		/// </summary>
		/// <returns>Текущее значение широты времени.</returns>
		int GetTimeWindowValue();

		/// <summary>
		/// Задает текущий эталон времени.
		/// </summary>
		/// <param name="description">Эталон который следует установить.</param>
		/// <param name="value">Значение установленного эталона.</param>
		int SetTimeWindow(string description, int value);

		/// <summary>
		/// Активирует или отключает визирный инструмент графика.
		/// </summary>
		/// <param name="enable">Скрывать (отключить) визирный инструмент графика или отображать (активировать).</param>
		void SetLightPenEnable(bool enable);

		/// <summary>
		/// Возвращает или задает значение режим масштабирования при активной линии света.
		/// </summary>
		/// <param name="enable">Если - true, включить, false - выключить.</param>
		void SetLightPenZoom(bool enable);

		/// <summary>
		/// Задает выключение и включения автоуставок.
		/// </summary>
		/// <param name="penId">Индентификатор инструмента.</param>
		/// <param name="loLimitValue">Новое значение нижней уставки.</param>
		/// <param name="hiLimitValue">Новое значение верхний уставки.</param>
		/// <param name="autoLimit">Признак автоматической установки значения уставки.</param>
		void SetAutoLimits(Guid penId, double loLimitValue, double hiLimitValue, bool autoLimit);

		/// <summary>
		/// Производит скрытие/отображение инструмента.
		/// </summary>
		/// <param name="penId">Индентификатор инструмента.</param>
		void ChangePenVisible(Guid penId);

		/// <summary>
		/// Производит заливку инструмента.
		/// </summary>
		/// <param name="penId">Индентификатор инструмента.</param>
		void ChangePenShowFilling(Guid penId);

		/// <summary>
		/// Задает и инициализирует информационный объект перо.
		/// </summary>
		/// <param name="penInfo"><see cref="PenInfo"/>.</param>
		void SetPenInfo(PenInfo penInfo);

		/// <summary>
		/// Задает информацию о тренде и перьях.
		/// </summary>
		/// <param name="trendInfo">Информационный блок тренда.</param>
		void SetTrendInfo(TrendInfo trendInfo);

		/// <summary>
		/// Информационный блок тренда.
		/// </summary>
		TrendInfo TrendInfo { get; }

		/// <summary>
		/// Список аварийных перьев.
		/// </summary>
		PenInfo[] AlarmPens { get; }

		/// <summary>
		/// Список перьев трендов.
		/// </summary>
		PenInfo[] TrendPens { get; }

		/// <summary>
		/// Список перьев.
		/// </summary>
		PenInfo[] Pens { get; }

		/// <summary>
		/// WebPenBindingTreeNode.CreateTree builds a three-level tree (root, groups, bindings) from
		/// a BindingsGroupInfo list, the same type GetPenBindingsData returns.
		/// </summary>
		WebPenBindingTreeNode GetPenBindingData();

		/// <summary>
		/// The pen is identified by its Guid, as in the other pen methods of this interface.
		/// </summary>
		void RemovePen(Guid penId);

		List<BindingsGroupInfo> GetPenBindingsData();

		void AddPens(List<BindingForPenInfo> bindingForPens);
	}
}
