namespace Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources {
    /// <summary>
    ///  Класс ресурсов со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        /// <summary>
        ///  Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.ObjectModel.WebServiceWideTrackConnector.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        /// <summary>
        ///  Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///  обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Адрес WebService-источника &apos;{0}&apos; изменен с &apos;{1}&apos; на &apos;{2}&apos;..
        /// </summary>
        internal static string AddressChanged {
            get {
                return ResourceManager.GetString("AddressChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на {0}: {1}.
        /// </summary>
        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Вызывать операцию асинхронно.
        /// </summary>
        internal static string CallOperationAsynchronously {
            get {
                return ResourceManager.GetString("CallOperationAsynchronously", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Вызывать операцию асинхронно..
        /// </summary>
        internal static string CallOperationAsynchronouslyDescription {
            get {
                return ResourceManager.GetString("CallOperationAsynchronouslyDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Проверка OPC Tasks прошла успешно.
        /// </summary>
        internal static string CheckingWideTrackTagsWasSuccessful {
            get {
                return ResourceManager.GetString("CheckingWideTrackTagsWasSuccessful", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источник {0} успешно переименован в {1} - изменено свойство &apos;{2}&apos;.
        /// </summary>
        internal static string ConnectorPropertyChanged {
            get {
                return ResourceManager.GetString("ConnectorPropertyChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Идентификатор контракта для WebService-источника &apos;{0}&apos; изменен с &apos;{1}&apos; на &apos;{2}&apos;..
        /// </summary>
        internal static string ContractIdChanged {
            get {
                return ResourceManager.GetString("ContractIdChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя контракта для WebService-источника &apos;{0}&apos; изменено с &apos;{1}&apos; на &apos;{2}&apos;..
        /// </summary>
        internal static string ContractNameChanged {
            get {
                return ResourceManager.GetString("ContractNameChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Количество тэгов: {0}.
        /// </summary>
        internal static string CountOfTags {
            get {
                return ResourceManager.GetString("CountOfTags", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Создать WebService-источник.
        /// </summary>
        internal static string CreateWebServiceWideTrackGroup {
            get {
                return ResourceManager.GetString("CreateWebServiceWideTrackGroup", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Создание группы для WebService-источников..
        /// </summary>
        internal static string CreateWebServiceWideTrackGroupDescription {
            get {
                return ResourceManager.GetString("CreateWebServiceWideTrackGroupDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Неверный шаблон данных..
        /// </summary>
        internal static string CreatingWebServiceWideTrackConnectorsErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingWebServiceWideTrackConnectorsErrorBadTemplate", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Создание WebService-источника для WideTrack DA шаблона {0}.
        /// </summary>
        internal static string CreatingWebServiceWideTrackDAConnector {
            get {
                return ResourceManager.GetString("CreatingWebServiceWideTrackDAConnector", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Создание WebService-источников для WideTrack DA шаблонов данных.
        /// </summary>
        internal static string CreatingWebServiceWideTrackDAConnectors {
            get {
                return ResourceManager.GetString("CreatingWebServiceWideTrackDAConnectors", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Создание WebService-источника для WideTrack HDA шаблона {0} истории.
        /// </summary>
        internal static string CreatingWebServiceWideTrackHDAConnector {
            get {
                return ResourceManager.GetString("CreatingWebServiceWideTrackHDAConnector", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Создание WebService-источников для WideTrack HDA шаблонов данных истории.
        /// </summary>
        internal static string CreatingWebServiceWideTrackHDAConnectors {
            get {
                return ResourceManager.GetString("CreatingWebServiceWideTrackHDAConnectors", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Наличие поддержки получения данных через текущий WebService-источник.
        /// </summary>
        internal static string DALicenseDescription {
            get {
                return ResourceManager.GetString("DALicenseDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Да.
        /// </summary>
        internal static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Параметр Использование WebService-источника &apos;{0}&apos; установлен в значение &apos;{1}&apos;..
        /// </summary>
        internal static string EnabledChanged {
            get {
                return ResourceManager.GetString("EnabledChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Определяет, отключен или нет WebService-источник (при False не будет совершаться запросов к WebService-сервиеру объекта по времени открытия проекта в Boiler Designer)..
        /// </summary>
        internal static string EnabledDescription {
            get {
                return ResourceManager.GetString("EnabledDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Идентификатор точки подключения для WebService-источника &apos;{0}&apos; изменен с &apos;{1}&apos; на &apos;{2}&apos;..
        /// </summary>
        internal static string EndPointIdChanged {
            get {
                return ResourceManager.GetString("EndPointIdChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя точки подключения для WebService-источника &apos;{0}&apos; изменено с &apos;{1}&apos; на &apos;{2}&apos;..
        /// </summary>
        internal static string EndPointNameChanged {
            get {
                return ResourceManager.GetString("EndPointNameChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        internal static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Не удалось определить тип группы для WebService-источника &apos;{0}&apos;, WebServiceWideTrack объект не найден..
        /// </summary>
        internal static string FailedToGetWebServiceGroup {
            get {
                return ResourceManager.GetString("FailedToGetWebServiceGroup", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Не удалось определить тип WebService-источника &apos;{0}&apos; по WebServiceWideTrack объекту..
        /// </summary>
        internal static string FailedToGetWebServiceWideTrackDAConnector {
            get {
                return ResourceManager.GetString("FailedToGetWebServiceWideTrackDAConnector", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Наличие поддержки получения данных истории через текущий WebService-источник.
        /// </summary>
        internal static string HDALicenseDescription {
            get {
                return ResourceManager.GetString("HDALicenseDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Адрес истории.
        /// </summary>
        internal static string HistoricalAddress {
            get {
                return ResourceManager.GetString("HistoricalAddress", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Адрес сервера истории объекта..
        /// </summary>
        internal static string HistoricalAddressDescription {
            get {
                return ResourceManager.GetString("HistoricalAddressDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя контракта истории.
        /// </summary>
        internal static string HistoricalContractName {
            get {
                return ResourceManager.GetString("HistoricalContractName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя контракта объекта, предоставляющего доступ к архивным данным..
        /// </summary>
        internal static string HistoricalContractNameDescription {
            get {
                return ResourceManager.GetString("HistoricalContractNameDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Точка подключения истории.
        /// </summary>
        internal static string HistoricalEndPointName {
            get {
                return ResourceManager.GetString("HistoricalEndPointName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Точка подключения истории WebService-сервера объекта, предоставляющего доступ к архивным данным..
        /// </summary>
        internal static string HistoricalEndPointNameDescription {
            get {
                return ResourceManager.GetString("HistoricalEndPointNameDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Неверное имя точки подключения истории.
        /// </summary>
        internal static string HistoricalEndPointNotFound {
            get {
                return ResourceManager.GetString("HistoricalEndPointNotFound", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Вернул ошибку.
        /// </summary>
        internal static string IsError {
            get {
                return ResourceManager.GetString("IsError", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Использование текущего типа WebService-источников недоступно.
        /// </summary>
        internal static string LicenseDisabled {
            get {
                return ResourceManager.GetString("LicenseDisabled", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Адрес сервера метаданных:.
        /// </summary>
        internal static string MetadataAddress {
            get {
                return ResourceManager.GetString("MetadataAddress", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Адрес сервера метаданных.
        /// </summary>
        internal static string MetadataAddressDescription {
            get {
                return ResourceManager.GetString("MetadataAddressDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя контракта для получения метаданных:.
        /// </summary>
        internal static string MetadataContractName {
            get {
                return ResourceManager.GetString("MetadataContractName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Описывает имя контракта, который обслуживается полученным адресом: .
        /// </summary>
        internal static string MetadataContractNameDescription {
            get {
                return ResourceManager.GetString("MetadataContractNameDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя точки подключения для получения метаданных:.
        /// </summary>
        internal static string MetadataEndPointName {
            get {
                return ResourceManager.GetString("MetadataEndPointName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя точки подключения (Endpoint) для работы с метаданными. Если метаданные с сервера не получены - выберите другое имя точки..
        /// </summary>
        internal static string MetadataEndPointNameDescription {
            get {
                return ResourceManager.GetString("MetadataEndPointNameDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Точка подключения метаданных не указана в конфигурационном файле WebService-сервера..
        /// </summary>
        internal static string MetadataEndPointNotFound {
            get {
                return ResourceManager.GetString("MetadataEndPointNotFound", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Точка подключения для получения метаданных не выбрана..
        /// </summary>
        internal static string MetadataEndPointNotSelected {
            get {
                return ResourceManager.GetString("MetadataEndPointNotSelected", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Новый WebService-источник.
        /// </summary>
        internal static string NewWebServiceWideTrackDAConnectorWizardCategory {
            get {
                return ResourceManager.GetString("NewWebServiceWideTrackDAConnectorWizardCategory", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Нажмите, чтобы запустить мастер создания нового WebService-источника..
        /// </summary>
        internal static string NewWebServiceWideTrackDAConnectorWizardDescription {
            get {
                return ResourceManager.GetString("NewWebServiceWideTrackDAConnectorWizardDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Новый WebService-источник истории.
        /// </summary>
        internal static string NewWebServiceWideTrackHDAConnectorWizardCategory {
            get {
                return ResourceManager.GetString("NewWebServiceWideTrackHDAConnectorWizardCategory", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Нажмите, чтобы запустить мастер создания нового WebService-источника истории..
        /// </summary>
        internal static string NewWebServiceWideTrackHDAConnectorWizardDescription {
            get {
                return ResourceManager.GetString("NewWebServiceWideTrackHDAConnectorWizardDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Неактивна.
        /// </summary>
        internal static string NotUsed {
            get {
                return ResourceManager.GetString("NotUsed", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Оперативный адрес.
        /// </summary>
        internal static string OperationalAddress {
            get {
                return ResourceManager.GetString("OperationalAddress", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Адрес сервера объекта, предоставляющего доступ к оперативным данным..
        /// </summary>
        internal static string OperationalAddressDescription {
            get {
                return ResourceManager.GetString("OperationalAddressDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Идентификатор контракта.
        /// </summary>
        internal static string OperationalContractId {
            get {
                return ResourceManager.GetString("OperationalContractId", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Идентификатор контракта объекта, предоставляющего доступ к оперативным данным..
        /// </summary>
        internal static string OperationalContractIdDescription {
            get {
                return ResourceManager.GetString("OperationalContractIdDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя контракта.
        /// </summary>
        internal static string OperationalContractName {
            get {
                return ResourceManager.GetString("OperationalContractName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя контракта объекта, предоставляющего доступ к оперативным данным..
        /// </summary>
        internal static string OperationalContractNameDescription {
            get {
                return ResourceManager.GetString("OperationalContractNameDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Идентификатор точки подключения.
        /// </summary>
        internal static string OperationalEndPointId {
            get {
                return ResourceManager.GetString("OperationalEndPointId", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Идентификатор оперативной точки подключения WebService-сервера объекта, предоставляющего доступ к оперативным данным. Поставьте *, чтобы использовать идентификатор точки, полученный из метаданных. .
        /// </summary>
        internal static string OperationalEndPointIdDescription {
            get {
                return ResourceManager.GetString("OperationalEndPointIdDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Точка подключения.
        /// </summary>
        internal static string OperationalEndPointName {
            get {
                return ResourceManager.GetString("OperationalEndPointName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Точка подключения оперативного WebService-сервера объекта, предоставляющего доступ к оперативным данным..
        /// </summary>
        internal static string OperationalEndPointNameDescription {
            get {
                return ResourceManager.GetString("OperationalEndPointNameDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Точка подключения не указана в конфигурационном файле WebService-сервера..
        /// </summary>
        internal static string OperationalEndPointNotFound {
            get {
                return ResourceManager.GetString("OperationalEndPointNotFound", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Точка подключения не выбрана..
        /// </summary>
        internal static string OperationalEndPointNotSelected {
            get {
                return ResourceManager.GetString("OperationalEndPointNotSelected", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Неопределено.
        /// </summary>
        internal static string PropertyNotSet {
            get {
                return ResourceManager.GetString("PropertyNotSet", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Интервал чтения.
        /// </summary>
        internal static string ReadInterval {
            get {
                return ResourceManager.GetString("ReadInterval", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источников - Интервал опроса часов (Интервал чтения) на WebService-сервере контроллера для тэгов чтения..
        /// </summary>
        internal static string ReadIntervalDescription {
            get {
                return ResourceManager.GetString("ReadIntervalDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-сервис не найден по пути {0}..
        /// </summary>
        internal static string Trouble_WebServiceWideTrackNotFound {
            get {
                return ResourceManager.GetString("Trouble_WebServiceWideTrackNotFound", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Не найден установленный на компьютере WebService-сервис проекта {0}. WebService-сервис проекта регистирует WebService-сервер для WideTrack, соответственно, использование WideTrack WebService-источника с таким компьютером будет невозможным..
        /// </summary>
        internal static string Trouble_WebServiceWideTrackNotFound_Desc {
            get {
                return ResourceManager.GetString("Trouble_WebServiceWideTrackNotFound_Desc", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-сервис для WideTrack не установлен и не задан в настройках..
        /// </summary>
        internal static string Trouble_WebServiceWideTrackNotSet {
            get {
                return ResourceManager.GetString("Trouble_WebServiceWideTrackNotSet", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-сервер не установлен или для тэга {0} не заданы BrowsePath и BrowseName..
        /// </summary>
        internal static string Trouble_WebServiceWideTrackTagNotSet {
            get {
                return ResourceManager.GetString("Trouble_WebServiceWideTrackTagNotSet", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Активна.
        /// </summary>
        internal static string Used {
            get {
                return ResourceManager.GetString("Used", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Конфигурация WebService-источника не создана..
        /// </summary>
        internal static string WebServiceConfigurationNotFound {
            get {
                return ResourceManager.GetString("WebServiceConfigurationNotFound", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Соединение с WebService-сервером.
        /// </summary>
        internal static string WebServiceConnection {
            get {
                return ResourceManager.GetString("WebServiceConnection", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-соединение с WebService-сервером установлено успешно..
        /// </summary>
        internal static string WebServiceConnectionIsOk {
            get {
                return ResourceManager.GetString("WebServiceConnectionIsOk", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Системные вызовы WebService-источника.
        /// </summary>
        internal static string WebServiceConnectorCalls {
            get {
                return ResourceManager.GetString("WebServiceConnectorCalls", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источник.
        /// </summary>
        internal static string WebServiceDAConnectorObjectName {
            get {
                return ResourceManager.GetString("WebServiceDAConnectorObjectName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источник истории.
        /// </summary>
        internal static string WebServiceHDAConnectorObjectName {
            get {
                return ResourceManager.GetString("WebServiceHDAConnectorObjectName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Идентификатор WebService-сервера.
        /// </summary>
        internal static string WebServiceId {
            get {
                return ResourceManager.GetString("WebServiceId", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Идентификатор WebService-сервера для WebService-источника &apos;{0}&apos; изменен с &apos;{1}&apos; на &apos;{2}&apos;..
        /// </summary>
        internal static string WebServiceIdChanged {
            get {
                return ResourceManager.GetString("WebServiceIdChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Идентификатор WebService-сервера - объекта, описывающего WebService-сервер, указанный при создании WebService проекта. 
        ///Если значение не указано (не определено), будет использован идентификатор точки подключения.
        ///Вы также можете указать &apos;*&apos; - будет использован &apos;*&apos;..
        /// </summary>
        internal static string WebServiceIdDescription {
            get {
                return ResourceManager.GetString("WebServiceIdDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Загрузка истории.
        /// </summary>
        internal static string WebServiceLoadHistory {
            get {
                return ResourceManager.GetString("WebServiceLoadHistory", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-менеджер не найден по пути {0}..
        /// </summary>
        internal static string WebServiceManagerNotFound {
            get {
                return ResourceManager.GetString("WebServiceManagerNotFound", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя WebService.
        /// </summary>
        internal static string WebServiceName {
            get {
                return ResourceManager.GetString("WebServiceName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя WebService для WebService-источника &apos;{0}&apos; изменено с &apos;{1}&apos; на &apos;{2}&apos;..
        /// </summary>
        internal static string WebServiceNameChanged {
            get {
                return ResourceManager.GetString("WebServiceNameChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя WebService - объекта, описывающего WebService-сервер, указанный при создании WebService проекта.
        /// </summary>
        internal static string WebServiceNameDescription {
            get {
                return ResourceManager.GetString("WebServiceNameDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService не найден..
        /// </summary>
        internal static string WebServiceNotFound {
            get {
                return ResourceManager.GetString("WebServiceNotFound", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService не выбран..
        /// </summary>
        internal static string WebServiceNotSelected {
            get {
                return ResourceManager.GetString("WebServiceNotSelected", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Параметр Асинхронно вызывать методы чтения и записи значений установлен для WebService-источника &apos;{0}&apos; в значение {1}.
        /// </summary>
        internal static string WebServiceOperationAsyncChanged {
            get {
                return ResourceManager.GetString("WebServiceOperationAsyncChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService.
        /// </summary>
        internal static string WebServiceSelection {
            get {
                return ResourceManager.GetString("WebServiceSelection", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Серверная сторона.
        /// </summary>
        internal static string WebServiceTagDescriptor {
            get {
                return ResourceManager.GetString("WebServiceTagDescriptor", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источник.
        /// </summary>
        internal static string WebServiceWideTrackConnector {
            get {
                return ResourceManager.GetString("WebServiceWideTrackConnector", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Не удалось получить данные от WebService-источника.
        /// </summary>
        internal static string WebServiceWideTrackConnectorCannotGetData {
            get {
                return ResourceManager.GetString("WebServiceWideTrackConnectorCannotGetData", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Изменение съёмки информации {0} в WebService-источнике. Голосование изменено: {1} - {2}..
        /// </summary>
        internal static string WebServiceWideTrackConnectorChanged {
            get {
                return ResourceManager.GetString("WebServiceWideTrackConnectorChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источник.
        /// </summary>
        internal static string WebServiceWideTrackConnectorEdit {
            get {
                return ResourceManager.GetString("WebServiceWideTrackConnectorEdit", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источник.
        /// </summary>
        internal static string WebServiceWideTrackConnectorName {
            get {
                return ResourceManager.GetString("WebServiceWideTrackConnectorName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Не лицензировано.
        /// </summary>
        internal static string WebServiceWideTrackConnectorNotLicensed {
            get {
                return ResourceManager.GetString("WebServiceWideTrackConnectorNotLicensed", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Обновление тэгов для редактирования....
        /// </summary>
        internal static string WebServiceWideTrackConnectorUpdateTags {
            get {
                return ResourceManager.GetString("WebServiceWideTrackConnectorUpdateTags", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источник.
        /// </summary>
        internal static string WebServiceWideTrackDAConnectorSettings {
            get {
                return ResourceManager.GetString("WebServiceWideTrackDAConnectorSettings", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источники проекта.
        /// </summary>
        internal static string WebServiceWideTrackGroup {
            get {
                return ResourceManager.GetString("WebServiceWideTrackGroup", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Группа WebService-источников с ID=&quot;{0}&quot; создана..
        /// </summary>
        internal static string WebServiceWideTrackGroupCreated {
            get {
                return ResourceManager.GetString("WebServiceWideTrackGroupCreated", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источники.
        /// </summary>
        internal static string WebServiceWideTrackGroupDefaultName {
            get {
                return ResourceManager.GetString("WebServiceWideTrackGroupDefaultName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Произошло перемещение группы WebService-источников в папку &apos;{0}&apos;..
        /// </summary>
        internal static string WebServiceWideTrackGroupMoved {
            get {
                return ResourceManager.GetString("WebServiceWideTrackGroupMoved", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Группа WebService-источников.
        /// </summary>
        internal static string WebServiceWideTrackGroupName {
            get {
                return ResourceManager.GetString("WebServiceWideTrackGroupName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Произошло изменение имени группы WebService-источников с {0} на {1}..
        /// </summary>
        internal static string WebServiceWideTrackGroupReadIntervalChanged {
            get {
                return ResourceManager.GetString("WebServiceWideTrackGroupReadIntervalChanged", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источники.
        /// </summary>
        internal static string WebServiceWideTrackGroupSettings {
            get {
                return ResourceManager.GetString("WebServiceWideTrackGroupSettings", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-источник истории.
        /// </summary>
        internal static string WebServiceWideTrackHDAConnectorSettings {
            get {
                return ResourceManager.GetString("WebServiceWideTrackHDAConnectorSettings", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Тэг WebService-источника.
        /// </summary>
        internal static string WebServiceWideTrackTagDescriptor {
            get {
                return ResourceManager.GetString("WebServiceWideTrackTagDescriptor", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Редактирование тэгов WebService-источника..
        /// </summary>
        internal static string WebServiceWideTrackTagsEdit {
            get {
                return ResourceManager.GetString("WebServiceWideTrackTagsEdit", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Недопустимый запрос для узла WebService-источника.
        /// </summary>
        internal static string WideTrackGetNodeTagsErrorInvalidTagsCount {
            get {
                return ResourceManager.GetString("WideTrackGetNodeTagsErrorInvalidTagsCount", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на WebService-узел не выбран..
        /// </summary>
        internal static string WideTrackNodeNotSelected {
            get {
                return ResourceManager.GetString("WideTrackNodeNotSelected", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Так как тип часов контроллера зависит от данных WebService-сервера, время открытия проекта может значительным образом отличаться в зависимости от &quot;дальности&quot; и состояния WebService-сервера. Вы можете воспользоваться кнопкой &apos;Стоп&apos;, чтобы прервать выполнение обращения к WebService-серверу..
        /// </summary>
        internal static string WideTrackProjectHolderTime {
            get {
                return ResourceManager.GetString("WideTrackProjectHolderTime", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Время открытия проекта в Boiler Designer.
        /// </summary>
        internal static string WideTrackProjectHolderTimeDescription {
            get {
                return ResourceManager.GetString("WideTrackProjectHolderTimeDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Путь тэгов.
        /// </summary>
        internal static string WideTrackTagFullName {
            get {
                return ResourceManager.GetString("WideTrackTagFullName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Путь тэгов для этого объекта на WebService-сервере. Имена папок вложенности WebService-сервера перечисляются через точку с запятой. Для верхнего уровня ставится &apos;.&apos;.
        ///Если значение не указано (не определено), будет использован идентификатор точки подключения.
        ///Вы также можете указать &apos;*&apos; - будет использован &apos;*&apos;.
        ///Например: .Tags.Int1. Тэг IntTag1 в папке Int1.
        ///или *. Текущим параметрам до временной папки.
        ///или *.Tags.Int2. Текующим параметрам до п [остальной текст был обрезан]&quot;;.
        /// </summary>
        internal static string WideTrackTagFullNameDescription {
            get {
                return ResourceManager.GetString("WideTrackTagFullNameDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Имя тэга.
        /// </summary>
        internal static string WideTrackTagName {
            get {
                return ResourceManager.GetString("WideTrackTagName", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Путь тэгов. Для верхнего уровня ставится &apos;.&apos;.
        ///Например: .Tags.Int1. Тэг IntTag1 в папке Int1.
        ///или *. Текущим параметрам до временной папки.
        ///или *.Tags.Int2. Текующим параметрам до папки, указанной в пути их папки.
        ///Вы также можете указать &apos;*&apos;..
        /// </summary>
        internal static string WideTrackTagNameDescription {
            get {
                return ResourceManager.GetString("WideTrackTagNameDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Ошибки валидации тэгов WebService-источника:
        ///.
        /// </summary>
        internal static string WideTrackTagsValidationErrors {
            get {
                return ResourceManager.GetString("WideTrackTagsValidationErrors", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Запись в WebService-сервер.
        /// </summary>
        internal static string WriteDataRequired {
            get {
                return ResourceManager.GetString("WriteDataRequired", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Если для тэга включена опция &apos;Оповещение об изменениях&apos;, то любая запись выполняется независимо от текущего значения тэга данных. Если опция отключена - запись выполняется, если новое значение отличается от текущего значения тэга данных..
        /// </summary>
        internal static string WriteDataRequiredDescription {
            get {
                return ResourceManager.GetString("WriteDataRequiredDescription", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на обращение к методу &apos;GetTagsWithAttributes&apos; вернуло неправильные данные, попробуйте нажать кнопку Обновить или воспользупйтесь интструментарием администратора WebService-сервера для исправления ситуации..
        /// </summary>
        internal static string WrongGetTagsWithAttributesResult {
            get {
                return ResourceManager.GetString("WrongGetTagsWithAttributesResult", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Проверка OPC Tasks выполнена с ошибкой. Проверьте, что Wide Track управляет локальными системами стабилизации горения..
        /// </summary>
        internal static string WrongVerificationResult {
            get {
                return ResourceManager.GetString("WrongVerificationResult", resourceCulture);
            }
        }
        /// <summary>
        ///  Ищет локализованную строку, похожую на Да.
        /// </summary>
        internal static string YesSmall {
            get {
                return ResourceManager.GetString("YesSmall", resourceCulture);
            }
        }
    }
}
