using System;
using System.Runtime.InteropServices;
using Ralvatix.Clients.OPCHDAClient.Internal;
using Ralvatix.Clients.OPCClient.Interfaces;

namespace Ralvatix.Clients.OPCHDAClient.Internal
{
    /// <summary>
    /// Интерфейс используется для создания объекта просмотра адресного пространства, определения пути и получения ID элемента сервера для
    /// элемента, то есть начальная точка, куда и как двигаться.
    /// </summary>
    [ComImport]
    [Guid("1F1217B1-DEE0-11d2-A5E5-000086339399")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOPCHDABrowser
    {
        /// <summary>
        /// Используется для получения перечислителя, который перечисляет имена элементов в выбранном пространстве.
        /// </summary>
        /// <param name="browseType">Определяет вид элементов для перечисления.</param>
        /// <param name="enumerator">Объект IEnumString, который возвращает имена элементов сервера.</param>
        void GetEnum
        (
            [In] OPCHDABrowseType browseType,
            [MarshalAs(UnmanagedType.Interface)] out IEnumString enumerator
        );

        /// <summary>
        /// Необходим для перемещения к порядку иерархии или в другое место в списке имен элементов.
        /// </summary>
        /// <param name="browseDirection">Определяет направление движения.</param>
        /// <param name="path">Строка пути для использования в сочетании с данным направлением браузера для определения, как и куда двигаться.</param>
        void ChangeBrowsePosition
        (
            [In] OPCHDABrowseDirection browseDirection,
            [In][MarshalAs(UnmanagedType.LPWStr)] string path
        );

        /// <summary>
        /// Используется для возврата ID элемента сервера для элемента.
        /// </summary>
        /// <param name="node">Имя элемента для вычитания идентификатор элемента для.</param>
        /// <param name="itemId">Карта item ID для элемента.</param>
        void GetItemID
        (
            [In][MarshalAs(UnmanagedType.LPWStr)] string node,
            [MarshalAs(UnmanagedType.LPWStr)] out string itemId
        );

        /// <summary>
        /// Используется для получения текущей позиции путём читая браузер.
        /// </summary>
        /// <param name="branchPos">Указывает текущую позицию в адресном пространстве.</param>
        void GetBranchPosition
        (
            [MarshalAs(UnmanagedType.LPWStr)] out string branchPos
        );
    }

    /// <summary>
    /// Интерфейс используется для отчёта асинхронному потребителю данных клиента, что событие завершилось.
    /// </summary>
    [ComImport]
    [Guid("1F1217B9-DEE0-11d2-A5E5-000086339399")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOPCHDADataCallback
    {
        /// <summary>
        /// Используется для сообщения асинхронных результатов данных изменений.
        /// </summary>
        /// <param name="transactionId">Идентификатор включает результаты операции с последующим выводом IOPCHDA_DataCallback::OnCancelComplete.</param>
        /// <param name="status">Код конечного состояния транзакции.</param>
        /// <param name="numberOfItems">Количество элементов сервера и квалификаторов.</param>
        /// <param name="itemValues">Историческое значение, отметки времени и qualifiers для каждого запрашиваемого элемента.</param>
        /// <param name="errors">Ошибка для каждого элемента, используемые при оценке, чтобы определить, успешен ли вызов ReadRaw.</param>
        [PreserveSig]
        uint OnDataChange
        (
            [In] uint transactionId,
            [In] uint status,
            [In] uint numberOfItems,
            [In] IntPtr itemValues,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] Int32[] errors
        );

        /// <summary>
        /// Используется для сообщения асинхронный результат.
        /// </summary>
        /// <param name="transactionId">Идентификатор включает результаты операции с последующим выводом IOPCHDA_DataCallback::OnCancelComplete.</param>
        /// <param name="status">Код конечного состояния транзакции.</param>
        /// <param name="numberOfItems">Количество элементов сервера и квалификаторов.</param>
        /// <param name="itemValues">Историческое значение, отметки времени и qualifiers для каждого запрашиваемого элемента.</param>
        /// <param name="errors">Ошибка для каждого элемента, используемые при оценке, чтобы определить, успешен ли вызов ReadRaw.</param>
        [PreserveSig]
        uint OnReadComplete
        (
            [In] uint transactionId,
            [In] uint status,
            [In] uint numberOfItems,
            [In] IntPtr itemValues,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] Int32[] errors
        );

        /// <summary>
        /// Используется для сообщения асинхронный результат для запроса IOPCHDA_AsyncRead::ReadModified.
        /// </summary>
        /// <param name="transactionId">Идентификатор включает результаты операции с последующим выводом IOPCHDA_DataCallback::OnCancelComplete.</param>
        /// <param name="status">Код конечного состояния транзакции.</param>
        /// <param name="numberOfItems">Количество элементов сервера и квалификаторов.</param>
        /// <param name="itemValues">Историческое значение, отметки времени и qualifiers для каждого запрашиваемого элемента.</param>
        /// <param name="errors">Ошибка для каждого элемента, используемые при оценке, чтобы определить, успешен ли звонок IOPCHDA_AsyncRead::ReadModified вызов.</param>
        [PreserveSig]
        uint OnReadModifiedComplete
        (
            [In] uint transactionId,
            [In] uint status,
            [In] uint numberOfItems,
            [In] IntPtr itemValues,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] Int32[] errors
        );

        /// <summary>
        /// Используется для сообщения асинхронный результат.
        /// </summary>
        /// <param name="transactionId">Идентификатор включает результаты операции с последующим выводом IOPCHDA_DataCallback::OnCancelComplete.</param>
        /// <param name="status">Код конечного состояния транзакции.</param>
        /// <param name="clientId">Клиентский идентификатор от запроса ссылается.</param>
        /// <param name="numberOfItems">Количество элементов сервера и квалификаторов.</param>
        /// <param name="attributeValues">Значение атрибута и отметки времени для каждого запрашиваемого элемента.</param>
        /// <param name="errors">Ошибка для каждого запрашиваемого атрибута, что использовалось, чтобы определить, успешен ли вызов IOPCHDA_SyncRead::ReadAttribute и IOPCHDA_AsyncRead::ReadAttribute.</param>
        [PreserveSig]
        uint OnReadAttributeComplete
        (
            [In] uint transactionId,
            [In] uint status,
            [In] uint clientId,
            [In] uint numberOfItems,
            [In] IntPtr attributeValues,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 3)] Int32[] errors
        );

        /// <summary>
        /// Используется для сообщения асинхронных результатов запроса на чтение аннотаций.
        /// </summary>
        /// <param name="transactionId">Идентификатор включает результаты операции с последующим выводом IOPCHDA_DataCallback::OnCancelComplete.</param>
        /// <param name="status">Код конечного состояния транзакции.</param>
        /// <param name="numberOfItems">Количество аннотаций вернулось.</param>
        /// <param name="annotationValues">Возвращает аннотации.</param>
        /// <param name="errors">Ошибка для каждого элемента, используемые при оценке, чтобы определить, успешен ли вызов ReadAnnotations.</param>
        [PreserveSig]
        uint OnReadAnnotations
        (
            [In] uint transactionId,
            [In] uint status,
            [In] int numberOfItems,
            [In] IntPtr annotationValues,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] Int32[] errors
        );

        /// <summary>
        /// Используется серверу, чтобы сообщить об асинхронные результаты на запрос вставки аннотаций.
        /// </summary>
        /// <param name="transactionId">Идентификатор включает результаты операции с последующим выводом IOPCHDA_DataCallback::OnCancelComplete.</param>
        /// <param name="status">Код конечного состояния транзакции.</param>
        /// <param name="count">Количество записей в массиве client ids.</param>
        /// <param name="clientIds">Идентификатор для вставленных аннотаций.</param>
        /// <param name="errors">Ошибка для каждого вставленного отметки времени.</param>
        [PreserveSig]
        uint OnInsertAnnotations
        (
            [In] uint transactionId,
            [In] uint status,
            [In] uint count,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] Int32[] clientIds,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] Int32[] errors
        );

        /// <summary>
        /// Используется потребителем данных, чтобы получить серию обновлений с сервера.
        /// </summary>
        /// <param name="transactionId">Идентификатор включает результаты операции с последующим выводом IOPCHDA_DataCallback::OnCancelComplete.</param>
        /// <param name="status">Код конечного состояния транзакции.</param>
        /// <param name="numberOfItems">Количество элементов сервера и квалификаторов.</param>
        /// <param name="itemValues">Историческое значение, отметки времени и qualifiers для каждого запрашиваемого элемента.</param>
        /// <param name="errors">пользовательские коды ошибки, описывающие ошибки найденные в каждом из соответствующих значений в itemValues.</param>
        [PreserveSig]
        uint OnPlayback
        (
            [In] uint transactionId,
            [In] uint status,
            [In] uint numberOfItems,
            [In] ref IntPtr itemValues,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] Int32[] errors
        );

        /// <summary>
        /// Используется для сообщения асинхронных результатов запроса на обновление данных.
        /// </summary>
        /// <param name="transactionId">Идентификатор включает результаты операции с последующим выводом IOPCHDA_DataCallback::OnCancelComplete.</param>
        /// <param name="status">Код конечного состояния транзакции.</param>
        /// <param name="count">Количество записей в массиве client ids.</param>
        /// <param name="clientIds">Идентификатор аннотации.</param>
        /// <param name="errors">Ошибка для каждого элемента, используемые при оценке, чтобы определить, успешен ли вызов IOPCHDA_SyncUpdate::Update.</param>
        [PreserveSig]
        uint OnUpdateComplete
        (
            [In] uint transactionId,
            [In] uint status,
            [In] uint count,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] Int32[] clientIds,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4, SizeParamIndex = 2)] Int32[] errors
        );

        /// <summary>
        /// Используется для сообщения асинхронный результат.
        /// </summary>
        /// <param name="cancelId">Идентификатор включает результаты операции.</param>
        [PreserveSig]
        uint OnCancelComplete
        (
            [In] uint cancelId
        );
    }

    /// <summary>
    /// Интерфейс используется для получения информации о состоянии сервера и создания различных объектов потребителей данных, обеспечивающих методы доступа к ним.
    /// </summary>
    [ComImport]
    [Guid("1F1217B0-DEE0-11d2-A5E5-000086339399")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOPCHDAServer
    {
        /// <summary>
        /// Перечисление атрибутов часть OPC HDA сервера.
        /// </summary>
        /// <param name="count">Указывает количество атрибутов, которые возвращаются.</param>
        /// <param name="attributeIds">Массив, который возвращает список идентификаторов для атрибутов.</param>
        /// <param name="attributeNames">Массив, который возвращает список имен атрибутов.</param>
        /// <param name="attributeDescriptions">Возвращает список описаний атрибутов.</param>
        /// <param name="attributeTypes">Массив, который возвращает список типов данных атрибутов.</param>
        void GetItemAttributes
        (
            [Out] out uint count,
            [Out] out IntPtr attributeIds,
            [Out] out IntPtr attributeNames,
            [Out] out IntPtr attributeDescriptions,
            [Out] out IntPtr attributeTypes
        );

        /// <summary>
        /// Перечисление агрегатов сервера А.
        /// </summary>
        /// <param name="count">Количество совокупностей, доступных для использования с OPC HDA сервера.</param>
        /// <param name="aggregateIds">Возвращает вектор идентификаторы совокупности.</param>
        /// <param name="aggregateNames">Массив имен совокупностей.</param>
        /// <param name="aggregateDescriptions">Массив описаний Совокупной.</param>
        void GetAggregates
        (
            [Out] out uint count,
            [Out] out IntPtr aggregateIds,
            [Out] out IntPtr aggregateNames,
            [Out] out IntPtr aggregateDescriptions
        );

        /// <summary>
        /// Получение состояния OPC HDA сервера.
        /// </summary>
        /// <param name="status">Возвращает текущее состояние сервера.</param>
        /// <param name="currentTime">Возвращает текущее время сервера.</param>
        /// <param name="startTime">Возвращает время запуска сервера.</param>
        /// <param name="majorVersion">Возвращает основной номер версии для сервера.</param>
        /// <param name="minorVersion">Возвращает второстепенный номер версии для сервера.</param>
        /// <param name="buildNumber">Возвращает построения номер версии для сервера.</param>
        /// <param name="maxReturnValues">Возвращает максимальное количество значений вернулось за возвращаемое значение.</param>
        /// <param name="statusString">Возвращает удобочитаемую строку, которая описывает состояние работы сервера.</param>
        /// <param name="vendorInfo">Возвращает строку с информацией о продавцах для сервера.</param>
        void GetHistorianStatus
        (
            [Out] out OPCHDAServerStatus status,
            [Out] out IntPtr currentTime,
            [Out] out IntPtr startTime,
            [Out] out Int16 majorVersion,
            [Out] out Int16 minorVersion,
            [Out] out Int16 buildNumber,
            [Out] out uint maxReturnValues,
            [Out, MarshalAs(UnmanagedType.LPWStr)] out string statusString,
            [Out, MarshalAs(UnmanagedType.LPWStr)] out string vendorInfo
        );

        /// <summary>
        /// Возвращает запас серверов для объектов, которые идентифицируются по имени элементов.
        /// </summary>
        /// <param name="count">Указывает количество итемов сервера.</param>
        /// <param name="itemIds">ID элемента клиентские элементы, чтобы проверить. Количество строк в этом массиве указывается параметр count.</param>
        /// <param name="clientIds">Массив дескрипторов клиентов, которые клиент хочет использовать, чтобы ссылаться на этот элемент.</param>
        /// <param name="serverIds">Карта из идентификатора элемента сервера для каждого элемента.</param>
        /// <param name="errors">ошибка для каждого элемента.</param>
        void GetItemHandles
        (
            [In] uint count,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] itemIds,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] clientIds,
            [Out] out IntPtr serverIds,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для освобождения хэндлов к предметам, пример когда клиент больше не нужен.
        /// </summary>
        /// <param name="count">Указывает количество карты рукояток, которые должны быть выпущены.</param>
        /// <param name="serverIds">Массив хэндлов к релизу сервером.</param>
        /// <param name="errors">Массив кодов состояния для подтверждения каждой ссылки, которая была выпущена. Если элемент массива .., это указывает, что код состояния для этой ссылки.</param>
        void ReleaseItemHandles
        (
            [In] uint count,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] serverIds,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для выполнения проверки всех ID элемента сервера без добавления вещей.
        /// </summary>
        /// <param name="count">Указывает количество итемов сервера.</param>
        /// <param name="itemIds">ID элемента клиентские элементы, чтобы проверить. Количество строк в этом массиве указывается параметр count.</param>
        /// <param name="errors">Массив кодов состояния, что позволит проверить результат проверки для каждого пункта.</param>
        void ValidateItemIDs
        (
            [In] uint count,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] itemIds,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для создания нового браузера объекта.ById способности для выполнения.
        /// </summary>
        /// <param name="count">количество атрибутов, не по умолчанию в списке. Это должно быть 0, когда в IncludeBrowseNames Реквизиты false.</param>
        /// <param name="attributeIds">Массив для визуализации ID атрибута. Это должно быть установлено в null, если параметр count равен NULL. Если count не равно нулю, то же самое количество представлены в этом массиве. Смотрите раздел 4.1.6.1 для получения дополнительной информации о подключении браузеров к определенным атрибутам.</param>
        /// <param name="operatorCodes">массив кодов операторов. Это должно быть установлено в NULL, если параметр count равен NULL. Если count не равно нулю, то столько же операторов представлены в этом массиве.</param>
        /// <param name="filters">массив значений фильтров, должны быть установлены тем же использованием как readAttributeValue (раздел 4.1.1.2). Это должно быть установлено в NULL, если параметр count равен NULL. Если count не равно нулю, то же самое количество представлены в этом массиве..</param>
        /// <param name="browser">Возвращает объект браузера.</param>
        /// <param name="errors">Возвращает ошибку для каждого атрибута фильтра.</param>
        void CreateBrowse
        (
            [In] uint count,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] attributeIds,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] OPCHDAOperatorCodes[] operatorCodes,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct)] object[] filters,
            [MarshalAs(UnmanagedType.IUnknown)] out object browser,
            [Out] out IntPtr errors
        );
    }

    /// <summary>
    /// Интерфейс запрашивает и возвращает исторические значения данных для одного или нескольких элементов сервера.
    /// </summary>
    [ComImport]
    [Guid("1F1217B2-DEE0-11d2-A5E5-000086339399")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOPCHDASyncRead
    {
        /// <summary>
        /// Чтение архивированных данных из исторического базы данных.
        /// </summary>
        /// <param name="startTime">Время начала.</param>
        /// <param name="endTime">Время окончания.</param>
        /// <param name="numberOfValues">Максимальное количество значений тегов, которое будет прочитано за один цикл.</param>
        /// <param name="bounds">Признак той, нужно ли возвращать значения тегов выходящие за пределы установленного интервала.
        /// Если true, то сервер включит значения вне диапазона для обеспечения используемых граничных значений.
        /// Вне диапазона Интерполированные значения могут выходить при <paramref name="numberOfValues"/> ненулевым.</param>
        /// <param name="numberOfItems">Указывает количество итемов сервера.</param>
        /// <param name="serverIds">Массив хэндлов к для перечисления данных.</param>
        /// <param name="itemValues">Ссылка на массив объектов OPCHDA_ ITEM.</param>
        /// <param name="errors">Ошибка для каждого элемента, используемые при оценке, чтобы определить, успешен ли вызов ReadRaw.</param>
        void ReadRaw
        (
            [In] IntPtr startTime,
            [In] IntPtr endTime,
            [In] Int32 numberOfValues,
            [In] Int32 bounds,
            [In] Int32 numberOfItems,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] serverIds,
            [Out] out IntPtr itemValues,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для обработки результатов.
        /// </summary>
        /// <param name="startTime">Время начала.</param>
        /// <param name="endTime">Время окончания.</param>
        /// <param name="resampleInterval">Указывает ресемплинга интервал в миллисекундах, который используется, чтобы агрегировать значения данных по каждому элементу.</param>
        /// <param name="numberOfItems">Количество элементов в массиве идентификаторов элементов сервера.</param>
        /// <param name="serverIds">Массив идентификаторов элементов сервера.</param>
        /// <param name="aggregate">Ссылка на массив идентификаторов агрегатов.</param>
        /// <param name="itemValues">Ссылка на массив объектов больших OPC_ ITEM.</param>
        /// <param name="errors">Ошибка для каждого элемента, используемые при оценке, чтобы определить, успешен ли вызов ReadRaw.</param>
        void ReadProcessed
        (
            [In] IntPtr startTime,
            [In] IntPtr endTime,
            [In] Int64 resampleInterval,
            [In] Int32 numberOfItems,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] serverIds,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] aggregate,
            [Out] out IntPtr itemValues,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для считывания значения данных для отдельных элементов клиента в заданное время.
        /// </summary>
        /// <param name="numberOfTimeStamps">Количество значений отметки времени.</param>
        /// <param name="timeStamps">Массив отметки времени для значений.</param>
        /// <param name="numberOfItems">Количество элементов сервера.</param>
        /// <param name="serverIds">Массив идентификаторов элементов сервера.</param>
        /// <param name="itemValues">Ссылка на массив объектов больших OPC_ ITEM.</param>
        /// <param name="errors">Ошибка для каждого элемента, используемые при оценке, чтобы определить, успешен ли вызов ReadRaw.</param>
        void ReadAtTime
        (
            [In] Int32 numberOfTimeStamps,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I8)] Int64[] timeStamps,
            [In] Int32 numberOfItems,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] serverIds,
            [Out] out IntPtr itemValues,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для чтения сырых данных из исторического базы данных, указав, что время не фактическое значение метки времени, если это значение было изменено.
        /// </summary>
        /// <param name="startTime">Время начала.</param>
        /// <param name="endTime">Время окончания.</param>
        /// <param name="numberOfValues">Указывает максимальное количество исправленных данных, которые будут возвращены за один цикл.</param>
        /// <param name="numberOfItems">Количество элементов сервера и квалификаторов.</param>
        /// <param name="serverIds">Ссылка на массив идентификаторов элементов сервера.</param>
        /// <param name="itemValues">Ссылка на массив объектов больших OPC_ ITEM.</param>
        /// <param name="errors">Ошибка для каждого элемента, используемые при оценке, чтобы определить, успешен ли вызов ReadRaw.</param>
        void ReadModified
        (
            [In] IntPtr startTime,
            [In] IntPtr endTime,
            [In] Int32 numberOfValues,
            [In] Int32 numberOfItems,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] serverIds,
            [Out] out IntPtr itemValues,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для возврата значения одного или нескольких атрибутов конкретного элемента.
        /// </summary>
        /// <param name="startTime">Время начала.</param>
        /// <param name="endTime">Время окончания.</param>
        /// <param name="serverId">Ручка за возвращаемый товар.</param>
        /// <param name="numberOfAttributes">Количество возвращаемых атрибутов.</param>
        /// <param name="attributeIDs">Массив ID атрибутов, которые будут возвращены.</param>
        /// <param name="attributeValues">Значение атрибута и временная метка.</param>
        /// <param name="errors">Ошибка для каждого запрашиваемого атрибута, что использовалось, чтобы определить, успешен ли вызов IOPCHDA_SyncRead::ReadAttribute и IOPCHDA_AsyncRead::ReadAttribute.</param>
        void ReadAttribute
        (
            [In] IntPtr startTime,
            [In] IntPtr endTime,
            [In] Int32 serverId,
            [In] Int32 numberOfAttributes,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] attributeIDs,
            [Out] out IntPtr attributeValues,
            [Out] out IntPtr errors
        );
    }

    /// <summary>
    /// Интерфейс запрашивает и возвращает исторические значения данных для одного или нескольких элементов сервера.
    /// </summary>
    [ComImport]
    [Guid("1F1217B5-DEE0-11d2-A5E5-000086339399")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOPCHDAAsyncRead
    {
        /// <summary>
        /// Чтение исходных сведений о при архивации тегов в указанный интервал времени.
        /// </summary>
        /// <param name="transactionId">Клиентский идентификатор асинхронной транзакции.</param>
        /// <param name="startTime">Время начала выборки данных.</param>
        /// <param name="endTime">Время окончания выборки данных.</param>
        /// <param name="numberOfValues">Максимальное количество значений тегов, которое будет прочитано за один цикл.</param>
        /// <param name="bounds">Признак той, нужно ли возвращать значения тегов выходящие за пределы установленного интервала.</param>
        /// <param name="numberOfItems">Указывает количество итемов сервера.</param>
        /// <param name="serverIds">Массив ручек для считывания данных для.</param>
        /// <param name="cancelId">Вывод дескриптор этого запроса может использоваться для отмены асинхронного запроса.</param>
        /// <param name="errors">Ошибка для каждого запрашиваемого атрибута, что использовалось, чтобы определить, успешен ли вызов IOPCHDA_SyncRead::ReadAttribute и IOPCHDA_AsyncRead::ReadAttribute.</param>
        void ReadRaw
        (
            [In] uint transactionId,
            [In] IntPtr startTime,
            [In] IntPtr endTime,
            [In] uint numberOfValues,
            [In] Int32 bounds,
            [In] uint numberOfItems,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] serverIds,
            [Out] out uint cancelId,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для активации данных сервера , чтобы инициировать IOPCHDA_DataCallback::OnDataChange транзакций на этом объекте.
        /// </summary>
        /// <param name="transactionId">Клиентский идентификатор асинхронной транзакции.</param>
        /// <param name="startTime">Время начала выборки данных.</param>
        /// <param name="updateInterval">Интервал на выборку данных по тегам.</param>
        /// <param name="numberOfItems">Указывает количество итемов сервера.</param>
        /// <param name="serverIds">Массив ручек для считывания данных для.</param>
        /// <param name="cancelId">Вывод дескриптор этого запроса может использоваться для отмены асинхронного запроса.</param>
        /// <param name="errors">Ошибка для каждого запрашиваемого атрибута, что использовалось, чтобы определить, успешен ли вызов IOPCHDA_SyncRead::ReadAttribute и IOPCHDA_AsyncRead::ReadAttribute.</param>
        void AdviseRaw
        (
            [In] uint transactionId,
            [In] IntPtr startTime,
            [In] System.Runtime.InteropServices.ComTypes.FILETIME updateInterval,
            [In] uint numberOfItems,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] serverIds,
            [Out] out uint cancelId,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Считывает рассчитанное значения данных для одного элемента клиента.
        /// </summary>
        /// <param name="transactionId">Клиентский идентификатор асинхронной транзакции.</param>
        /// <param name="startTime">Время начала выборки данных.</param>
        /// <param name="endTime">Время окончания выборки данных.</param>
        /// <param name="resampleInterval">Количество миллисекунд будет агрегированным для создания одного значения.</param>
        /// <param name="numberOfItems">Указывает количество итемов сервера.</param>
        /// <param name="serverIds">Массив ручек для считывания данных для.</param>
        /// <param name="aggregates">Массив совокупностей , которые будут работают с каждый предмет.</param>
        /// <param name="cancelId">Вывод дескриптор этого запроса может использоваться для отмены асинхронного запроса.</param>
        /// <param name="errors">Ошибка для каждого запрашиваемого атрибута, что использовалось, чтобы определить, успешен ли вызов IOPCHDA_SyncRead::ReadAttribute и IOPCHDA_AsyncRead::ReadAttribute.</param>
        void ReadProcessed
        (
            [In] uint transactionId,
            [In] IntPtr startTime,
            [In] IntPtr endTime,
            [In] System.Runtime.InteropServices.ComTypes.FILETIME resampleInterval,
            [In] uint numberOfItems,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] serverIds,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4)] uint[] aggregates,
            [Out] out uint cancelId,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для активации данных сервера , чтобы инициировать IOPCHDA_DataCallback::OnDataChange транзакций на этом объекте для данных ресемплинга.
        /// </summary>
        /// <param name="transactionId">Клиентский идентификатор асинхронной транзакции.</param>
        /// <param name="startTime">Время начала выборки данных.</param>
        /// <param name="resampleInterval">Количество миллисекунд будет агрегированным для создания одного значения.</param>
        /// <param name="numberOfItems">Указывает количество итемов сервера.</param>
        /// <param name="serverIds">Массив ручек для считывания данных для.</param>
        /// <param name="aggregates">Массив совокупностей , которые будут работают с каждый предмет.</param>
        /// <param name="numberOfIntervals">Определяет количество ресамплинг (агрегатных значений), которые рассчитываются.</param>
        /// <param name="cancelId">Вывод дескриптор этого запроса может использоваться для отмены асинхронного запроса.</param>
        /// <param name="errors">Ошибка для каждого запрашиваемого атрибута, что использовалось, чтобы определить, успешен ли вызов IOPCHDA_SyncRead::ReadAttribute и IOPCHDA_AsyncRead::ReadAttribute.</param>
        void AdviseProcessed
        (
            [In] uint transactionId,
            [In] IntPtr startTime,
            [In] System.Runtime.InteropServices.ComTypes.FILETIME resampleInterval,
            [In] uint numberOfItems,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] serverIds,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U4)] uint[] aggregates,
            [In] uint numberOfIntervals,
            [Out] out uint cancelId,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для чтения данных за определенные временные метки.
        /// </summary>
        /// <param name="transactionId">Клиентский идентификатор асинхронной транзакции.</param>
        /// <param name="numberOfTimeStamps">Количество значений отметки времени.</param>
        /// <param name="timeStamps">Значения отметки времени, для которых будут прочитаны данные.</param>
        /// <param name="numberOfItems">Указывает количество итемов сервера.</param>
        /// <param name="serverIds">Массив ручек для считывания данных для.</param>
        /// <param name="cancelId">Вывод дескриптор этого запроса может использоваться для отмены асинхронного запроса.</param>
        /// <param name="errors">Ошибка для каждого запрашиваемого атрибута, что использовалось, чтобы определить, успешен ли вызов IOPCHDA_SyncRead::ReadAttribute и IOPCHDA_AsyncRead::ReadAttribute.</param>
        void ReadAtTime
        (
            [In] uint transactionId,
            [In] uint numberOfTimeStamps,
            [In] IntPtr timeStamps,
            [In] uint numberOfItems,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] serverIds,
            [Out] out uint cancelId,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для чтения сырых данных из исторического базы данных, указав, что время не фактическое значение метки времени, если это значение было изменено.
        /// </summary>
        /// <param name="transactionId">Клиентский идентификатор асинхронной транзакции.</param>
        /// <param name="startTime">Время начала.</param>
        /// <param name="endTime">Время окончания.</param>
        /// <param name="numberOfValues">Указывает максимальное количество исправленных данных, которые будут возвращены за один цикл.</param>
        /// <param name="numberOfItems">Указывает количество итемов сервера.</param>
        /// <param name="serverIds">Ссылка на массив идентификаторов элементов сервера.</param>
        /// <param name="cancelId">Вывод дескриптор этого запроса может использоваться для отмены асинхронного запроса.</param>
        /// <param name="errors">Ошибка для каждого запрашиваемого атрибута, что использовалось, чтобы определить, успешен ли вызов IOPCHDA_SyncRead::ReadAttribute и IOPCHDA_AsyncRead::ReadAttribute.</param>
        void ReadModified
        (
            [In] uint transactionId,
            [In] IntPtr startTime,
            [In] IntPtr endTime,
            [In] uint numberOfValues,
            [In] uint numberOfItems,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] serverIds,
            [Out] out uint cancelId,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для асинхронного получение атрибутов.
        /// </summary>
        /// <param name="transactionId">Клиентский идентификатор асинхронной транзакции.</param>
        /// <param name="startTime">Время начала.</param>
        /// <param name="endTime">Время окончания.</param>
        /// <param name="serverId">Дескриптор для атрибута.</param>
        /// <param name="numberOfAttributes">Количество атрибутов, будет возвращен.</param>
        /// <param name="attributeIds">Массив ID атрибутов для возврата.</param>
        /// <param name="cancelId">Вывод дескриптор, который может быть использован, чтобы отменить асинхронные запросы.</param>
        /// <param name="errors">Ошибка для каждого запрашиваемого атрибута, что использовалось, чтобы определить, успешен ли вызов IOPCHDA_SyncRead::ReadAttribute и IOPCHDA_AsyncRead::ReadAttribute.</param>
        void ReadAttribute
        (
            [In] uint transactionId,
            [In] IntPtr startTime,
            [In] IntPtr endTime,
            [In] Int32 serverId,
            [In] uint numberOfAttributes,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.I4)] Int32[] attributeIds,
            [Out] out uint cancelId,
            [Out] out IntPtr errors
        );

        /// <summary>
        /// Используется для отмены асинхронного запроса.
        /// </summary>
        /// <param name="cancelId">Транзакции.</param>
        void Cancel
        (
            [In] uint cancelId
        );
    }
}
