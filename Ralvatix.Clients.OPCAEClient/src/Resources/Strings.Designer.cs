namespace Ralvatix.Clients.OPCAEClient.Resources {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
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
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.Clients.OPCAEClient.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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
        ///   Ищет локализованную строку, похожую на Запрос истинных или ложных значений
        ///   .
        /// </summary>
        internal static string Bool {
            get {
                return ResourceManager.GetString("Bool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос unsigned char значений
        ///   .
        /// </summary>
        internal static string Byte {
            get {
                return ResourceManager.GetString("Byte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Механизм кэша
        ///   .
        /// </summary>
        internal static string Cache {
            get {
                return ResourceManager.GetString("Cache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Каноническая иерархия
        ///   .
        /// </summary>
        internal static string Canonical {
            get {
                return ResourceManager.GetString("Canonical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя вычислительного узла
        ///   .
        /// </summary>
        internal static string ComputerProperty {
            get {
                return ResourceManager.GetString("ComputerProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Условие
        ///   .
        /// </summary>
        internal static string Condition {
            get {
                return ResourceManager.GetString("Condition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текущее время
        ///   .
        /// </summary>
        internal static string CurrentTimeProperty {
            get {
                return ResourceManager.GetString("CurrentTimeProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос значений дат
        ///   .
        /// </summary>
        internal static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Информация о состоянии устройства
        ///   .
        /// </summary>
        internal static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос double значений
        ///   .
        /// </summary>
        internal static string Double {
            get {
                return ResourceManager.GetString("Double", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Непредвиденная ошибка при добавлении тегов.
        ///   .
        /// </summary>
        internal static string ErrorAddItems {
            get {
                return ResourceManager.GetString("ErrorAddItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка когда добавление новой группы.
        ///   .
        /// </summary>
        internal static string ErrorAddOPCGroup {
            get {
                return ResourceManager.GetString("ErrorAddOPCGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении текущей позиции для обзора адресного пространства сервера в IOPCBrowse или IOPCBrowseServerAddressSpace
        ///   .
        /// </summary>
        internal static string ErrorChangeBrowsePosition {
            get {
                return ResourceManager.GetString("ErrorChangeBrowsePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка при попытке создания OPC Server
        ///   .
        /// </summary>
        internal static string ErrorCreateOPCServer {
            get {
                return ResourceManager.GetString("ErrorCreateOPCServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка при попытке создания OPC Server List
        ///   .
        /// </summary>
        internal static string ErrorCreateOPCServerList {
            get {
                return ResourceManager.GetString("ErrorCreateOPCServerList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введите хотя-бы один тег
        ///   .
        /// </summary>
        internal static string ErrorEnterTagName {
            get {
                return ResourceManager.GetString("ErrorEnterTagName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении специфичных для сервера путей доступа для указанного идентификатора
        ///   .
        /// </summary>
        internal static string ErrorGetAccessPaths {
            get {
                return ResourceManager.GetString("ErrorGetAccessPaths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Невозможно получить описательный текст для ошибки   
        /// </summary>
        internal static string ErrorGetErrorString {
            get {
                return ResourceManager.GetString("ErrorGetErrorString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении группы по имени.
        ///   .
        /// </summary>
        internal static string ErrorGetGroupByName {
            get {
                return ResourceManager.GetString("ErrorGetGroupByName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении идентификатора тега по имени
        ///   .
        /// </summary>
        internal static string ErrorGetItemId {
            get {
                return ResourceManager.GetString("ErrorGetItemId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при идентификаторах тегов умер по массиву имен Item.
        ///   .
        /// </summary>
        internal static string ErrorGetItemIds {
            get {
                return ResourceManager.GetString("ErrorGetItemIds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении тега свойств.
        ///   .
        /// </summary>
        internal static string ErrorGetItemProperties {
            get {
                return ResourceManager.GetString("ErrorGetItemProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Возникла ошибка при получении имен или списков коммуникационных служб  OPC
        ///   .
        /// </summary>
        internal static string ErrorGetServerNames {
            get {
                return ResourceManager.GetString("ErrorGetServerNames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении идентификатора класса.
        /// </summary>
        internal static string ErrorGetServerNamesGetClassDetails {
            get {
                return ResourceManager.GetString("ErrorGetServerNamesGetClassDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении информации о статусе сервера.
        ///   .
        /// </summary>
        internal static string ErrorGetStatus {
            get {
                return ResourceManager.GetString("ErrorGetStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при работе с методом OPCDAServerAsyncCancelItems
        ///   .
        /// </summary>
        internal static string ErrorOPCDAServerAsyncCancelItems {
            get {
                return ResourceManager.GetString("ErrorOPCDAServerAsyncCancelItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при работе с методом OPCDAServerAsyncReadItems
        ///   .
        /// </summary>
        internal static string ErrorOPCDAServerAsyncReadItems {
            get {
                return ResourceManager.GetString("ErrorOPCDAServerAsyncReadItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при работе с методом OPCDAServerAsyncRefreshItems
        ///   .
        /// </summary>
        internal static string ErrorOPCDAServerAsyncRefreshItems {
            get {
                return ResourceManager.GetString("ErrorOPCDAServerAsyncRefreshItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при работе с методом OPCDAServerAsyncWriteItems
        ///   .
        /// </summary>
        internal static string ErrorOPCDAServerAsyncWriteItems {
            get {
                return ResourceManager.GetString("ErrorOPCDAServerAsyncWriteItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении имя OPCServer.
        ///   .
        /// </summary>
        internal static string ErrorOPCDAServerName {
            get {
                return ResourceManager.GetString("ErrorOPCDAServerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при работе с IOPCServer.QueryOrganization
        ///   .
        /// </summary>
        internal static string ErrorOPCNamespaceType {
            get {
                return ResourceManager.GetString("ErrorOPCNamespaceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при запросе информации свойств
        ///   .
        /// </summary>
        internal static string ErrorQueryAvailableProperties {
            get {
                return ResourceManager.GetString("ErrorQueryAvailableProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при удалении группы.
        ///   .
        /// </summary>
        internal static string ErrorRemoveGroup {
            get {
                return ResourceManager.GetString("ErrorRemoveGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка что бы удалить тег.
        ///   .
        /// </summary>
        internal static string ErrorRemoveItems {
            get {
                return ResourceManager.GetString("ErrorRemoveItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При чтении с одного или нескольких узлов возникла неожиданная ошибка
        ///   .
        /// </summary>
        internal static string ErrorSyncReadItems {
            get {
                return ResourceManager.GetString("ErrorSyncReadItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При записи в одн или несколько узлов возникла неожиданная ошибка
        ///   .
        /// </summary>
        internal static string ErrorSyncWriteItems {
            get {
                return ResourceManager.GetString("ErrorSyncWriteItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверки тегов.
        ///   .
        /// </summary>
        internal static string ErrorValidateItems {
            get {
                return ResourceManager.GetString("ErrorValidateItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении данных сервера
        ///   .
        /// </summary>
        internal static string ErrorWhenGetServerInfo {
            get {
                return ResourceManager.GetString("ErrorWhenGetServerInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при обновлении списка узлов
        ///   .
        /// </summary>
        internal static string ErrorWhenUpdateList {
            get {
                return ResourceManager.GetString("ErrorWhenUpdateList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка при попытке обновления списка областей.
        ///   .
        /// </summary>
        internal static string ErrorWhenUpdateOPCAreas {
            get {
                return ResourceManager.GetString("ErrorWhenUpdateOPCAreas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка при попытке обновления списка ветвей.
        ///   .
        /// </summary>
        internal static string ErrorWhenUpdateOPCBranches {
            get {
                return ResourceManager.GetString("ErrorWhenUpdateOPCBranches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка при попытке обновление списка тегов.
        ///   .
        /// </summary>
        internal static string ErrorWhenUpdateOPCTags {
            get {
                return ResourceManager.GetString("ErrorWhenUpdateOPCTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка при попытке проверить теги.
        ///   .
        /// </summary>
        internal static string ErrorWhenValidateOPCTags {
            get {
                return ResourceManager.GetString("ErrorWhenValidateOPCTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип события
        ///   .
        /// </summary>
        internal static string EventType {
            get {
                return ResourceManager.GetString("EventType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка
        ///   .
        /// </summary>
        internal static string Failed {
            get {
                return ResourceManager.GetString("Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос float значений
        ///   .
        /// </summary>
        internal static string Float {
            get {
                return ResourceManager.GetString("Float", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Идентификатор адресного пространства
        ///   .
        /// </summary>
        internal static string IdProperty {
            get {
                return ResourceManager.GetString("IdProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос short значений
        ///   .
        /// </summary>
        internal static string Int16 {
            get {
                return ResourceManager.GetString("Int16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос long значений
        ///   .
        /// </summary>
        internal static string Int32 {
            get {
                return ResourceManager.GetString("Int32", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос __int64 значений
        ///   .
        /// </summary>
        internal static string Int64 {
            get {
                return ResourceManager.GetString("Int64", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время последнего обновления данных сервера
        ///   .
        /// </summary>
        internal static string LastUpdateTimeProperty {
            get {
                return ResourceManager.GetString("LastUpdateTimeProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя
        ///   .
        /// </summary>
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя адресного пространства
        ///   .
        /// </summary>
        internal static string NameProperty {
            get {
                return ResourceManager.GetString("NameProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервер не ответил
        /// </summary>
        internal static string NoConfig {
            get {
                return ResourceManager.GetString("NoConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данный сервер не поддерживает асинхронные операции
        ///   .
        /// </summary>
        internal static string OPCServerAsyncOperationsNotSupported {
            get {
                return ResourceManager.GetString("OPCServerAsyncOperationsNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Количество OPC тегов
        /// </summary>
        internal static string OPCTagsCount {
            get {
                return ResourceManager.GetString("OPCTagsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Корень
        ///   .
        /// </summary>
        internal static string Root {
            get {
                return ResourceManager.GetString("Root", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запущен
        ///   .
        /// </summary>
        internal static string Running {
            get {
                return ResourceManager.GetString("Running", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрано OPC тегов
        /// </summary>
        internal static string SelectedOPCTagsCount {
            get {
                return ResourceManager.GetString("SelectedOPCTagsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Состояние сервера
        ///   .
        /// </summary>
        internal static string ServerStateProperty {
            get {
                return ResourceManager.GetString("ServerStateProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Простая иерархия
        ///   .
        /// </summary>
        internal static string Simple {
            get {
                return ResourceManager.GetString("Simple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время запуска сервера
        ///   .
        /// </summary>
        internal static string StartTimeProperty {
            get {
                return ResourceManager.GetString("StartTimeProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неуспешно
        ///   .
        /// </summary>
        internal static string StatusFailed {
            get {
                return ResourceManager.GetString("StatusFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Успешно
        ///   .
        /// </summary>
        internal static string StatusOK {
            get {
                return ResourceManager.GetString("StatusOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос строковых значений
        ///   .
        /// </summary>
        internal static string String {
            get {
                return ResourceManager.GetString("String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Приостановлен
        ///   .
        /// </summary>
        internal static string Suspended {
            get {
                return ResourceManager.GetString("Suspended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тестовый
        ///   .
        /// </summary>
        internal static string Test {
            get {
                return ResourceManager.GetString("Test", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Статус
        ///   .
        /// </summary>
        internal static string Tracking {
            get {
                return ResourceManager.GetString("Tracking", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос unsigned char значений
        ///   .
        /// </summary>
        internal static string UByte {
            get {
                return ResourceManager.GetString("UByte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос unsigned short значений
        ///   .
        /// </summary>
        internal static string UInt16 {
            get {
                return ResourceManager.GetString("UInt16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос unsigned long значений
        ///   .
        /// </summary>
        internal static string UInt32 {
            get {
                return ResourceManager.GetString("UInt32", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос unsigned __int64 значений
        ///   .
        /// </summary>
        internal static string UInt64 {
            get {
                return ResourceManager.GetString("UInt64", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При проверки тегов не найдено ошибок   
        /// </summary>
        internal static string ValidateItemsOK {
            get {
                return ResourceManager.GetString("ValidateItemsOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Информация о производителе продукта
        ///   .
        /// </summary>
        internal static string VendorInfoProperty {
            get {
                return ResourceManager.GetString("VendorInfoProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия
        ///   .
        /// </summary>
        internal static string VersionProperty {
            get {
                return ResourceManager.GetString("VersionProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидайте пока обновиться список областей
        ///   .
        /// </summary>
        internal static string WaitForUpdateOPCAreas {
            get {
                return ResourceManager.GetString("WaitForUpdateOPCAreas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидайте пока обновиться список ветвей
        ///   .
        /// </summary>
        internal static string WaitForUpdateOPCBranches {
            get {
                return ResourceManager.GetString("WaitForUpdateOPCBranches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Пожалуйста, подождите, список OPC Data Access обновится
        ///   .
        /// </summary>
        internal static string WaitForUpdateOPCDAServersList {
            get {
                return ResourceManager.GetString("WaitForUpdateOPCDAServersList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидайте пока завершиться проверка тегов   .
        ///   .
        /// </summary>
        internal static string WaitForValidateOPCItems {
            get {
                return ResourceManager.GetString("WaitForValidateOPCItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание обновления состояния
        ///   .
        /// </summary>
        internal static string WaitGetOPCDAServersState {
            get {
                return ResourceManager.GetString("WaitGetOPCDAServersState", resourceCulture);
            }
        }
    }
}
