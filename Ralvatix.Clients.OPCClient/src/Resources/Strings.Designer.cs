namespace Ralvatix.Clients.OPCClient.Resources
{
    using System;
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и прочего.
    /// </summary>
    // Этот класс создан автоматически с помощью StronglyTypedResourceBuilder
    // class с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.Clients.OPCClient.Resources.Strings", typeof(Strings).Assembly);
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
        ///   Ищет локализованную строку, похожую на Бит.
        /// </summary>
        internal static string Bool {
            get {
                return ResourceManager.GetString("Bool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целое положительное 8-разрядное.
        /// </summary>
        internal static string Byte {
            get {
                return ResourceManager.GetString("Byte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Кэш.
        /// </summary>
        internal static string Cache {
            get {
                return ResourceManager.GetString("Cache", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Каноническое имя.
        /// </summary>
        internal static string Canonical {
            get {
                return ResourceManager.GetString("Canonical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя компьютера, на котором размещён сервер.
        /// </summary>
        internal static string ComputerProperty {
            get {
                return ResourceManager.GetString("ComputerProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Текущее системное время на сервере.
        /// </summary>
        internal static string CurrentTimeProperty {
            get {
                return ResourceManager.GetString("CurrentTimeProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Дата.
        /// </summary>
        internal static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Устройство.
        /// </summary>
        internal static string Device {
            get {
                return ResourceManager.GetString("Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вещественное число с плавающей точкой - 64 бита.
        /// </summary>
        internal static string Double {
            get {
                return ResourceManager.GetString("Double", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при добавлении тегов на сервер.
        /// </summary>
        internal static string ErrorAddItems {
            get {
                return ResourceManager.GetString("ErrorAddItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при добавлении группы на стороне OPC-сервера.
        /// </summary>
        internal static string ErrorAddOPCGroup {
            get {
                return ResourceManager.GetString("ErrorAddOPCGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при перемещении между ветвями OPC-сервера.
        /// </summary>
        internal static string ErrorChangeBrowsePosition {
            get {
                return ResourceManager.GetString("ErrorChangeBrowsePosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при создании OPC-сервера.
        /// </summary>
        internal static string ErrorCreateOPCServer {
            get {
                return ResourceManager.GetString("ErrorCreateOPCServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось получить доступ к OPC-серверу.
        /// </summary>
        internal static string ErrorCreateOPCServerList {
            get {
                return ResourceManager.GetString("ErrorCreateOPCServerList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не задан заменяемый тег и его группа.
        /// </summary>
        internal static string ErrorEnterTagName {
            get {
                return ResourceManager.GetString("ErrorEnterTagName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении ветвей OPC-сервера.
        /// </summary>
        internal static string ErrorGetAccessPaths {
            get {
                return ResourceManager.GetString("ErrorGetAccessPaths", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении описания на стороне OPC-сервера.
        /// </summary>
        internal static string ErrorGetErrorString {
            get {
                return ResourceManager.GetString("ErrorGetErrorString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении группы на стороне OPC-сервера.
        /// </summary>
        internal static string ErrorGetGroupByName {
            get {
                return ResourceManager.GetString("ErrorGetGroupByName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при добавлении тегов на стороне OPC-сервера.
        /// </summary>
        internal static string ErrorGetItemId {
            get {
                return ResourceManager.GetString("ErrorGetItemId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении состояния тегов на стороне OPC-сервера.
        /// </summary>
        internal static string ErrorGetItemIds {
            get {
                return ResourceManager.GetString("ErrorGetItemIds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при запросе стандартных свойств.
        /// </summary>
        internal static string ErrorGetItemProperties {
            get {
                return ResourceManager.GetString("ErrorGetItemProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось получить описание доступных серверов данного компьютера..
        /// </summary>
        internal static string ErrorGetServerNames {
            get {
                return ResourceManager.GetString("ErrorGetServerNames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении имён OPC-серверов.
        /// </summary>
        internal static string ErrorGetServerNamesGetClassDetails {
            get {
                return ResourceManager.GetString("ErrorGetServerNamesGetClassDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении состояния тегов на стороне OPC-сервера.
        /// </summary>
        internal static string ErrorGetStatus {
            get {
                return ResourceManager.GetString("ErrorGetStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при запросе типа пространства имён тегов OPC-сервера.
        /// </summary>
        internal static string ErrorOPCNamespaceType {
            get {
                return ResourceManager.GetString("ErrorOPCNamespaceType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении имени OPC-сервера.
        /// </summary>
        internal static string ErrorOPCServerName {
            get {
                return ResourceManager.GetString("ErrorOPCServerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении списка свойств OPC-сервера.
        /// </summary>
        internal static string ErrorQueryAvailableProperties {
            get {
                return ResourceManager.GetString("ErrorQueryAvailableProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при удалении группы со стороны OPC-сервера.
        /// </summary>
        internal static string ErrorRemoveGroup {
            get {
                return ResourceManager.GetString("ErrorRemoveGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при удалении тегов со стороны OPC-сервера.
        /// </summary>
        internal static string ErrorRemoveItems {
            get {
                return ResourceManager.GetString("ErrorRemoveItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при чтении из кэша OPC-сервера.
        /// </summary>
        internal static string ErrorSyncReadItems {
            get {
                return ResourceManager.GetString("ErrorSyncReadItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при записи в кэш OPC-сервера.
        /// </summary>
        internal static string ErrorSyncWriteItems {
            get {
                return ResourceManager.GetString("ErrorSyncWriteItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке тегов на соответствие правилам построения идентификаторов.
        /// </summary>
        internal static string ErrorValidateItems {
            get {
                return ResourceManager.GetString("ErrorValidateItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка при получении описания OPC-сервера по указанному хосту. Подробная информация:.
        /// </summary>
        internal static string ErrorWhenGetServerInfo {
            get {
                return ResourceManager.GetString("ErrorWhenGetServerInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при обновлении списка OPC-серверов в результате просмотра OPC-сервера.
        /// </summary>
        internal static string ErrorWhenUpdateList {
            get {
                return ResourceManager.GetString("ErrorWhenUpdateList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при обновлении тегов отображения.
        /// </summary>
        internal static string ErrorWhenUpdateOPCBranches {
            get {
                return ResourceManager.GetString("ErrorWhenUpdateOPCBranches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при обновлении тегов доступных OPC-серверов.
        /// </summary>
        internal static string ErrorWhenUpdateOPCTags {
            get {
                return ResourceManager.GetString("ErrorWhenUpdateOPCTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при проверке допустимости тегов в OPC-сервере.
        /// </summary>
        internal static string ErrorWhenValidateOPCTags {
            get {
                return ResourceManager.GetString("ErrorWhenValidateOPCTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сбой.
        /// </summary>
        internal static string Failed {
            get {
                return ResourceManager.GetString("Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вещественное число с плавающей точкой - с одиночной точностью.
        /// </summary>
        internal static string Float {
            get {
                return ResourceManager.GetString("Float", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Путь доступа.
        /// </summary>
        internal static string IdProperty {
            get {
                return ResourceManager.GetString("IdProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Знаковое целое 16-разрядное.
        /// </summary>
        internal static string Int16 {
            get {
                return ResourceManager.GetString("Int16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Знаковое целое 32-разрядное.
        /// </summary>
        internal static string Int32 {
            get {
                return ResourceManager.GetString("Int32", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Знаковое целое 64-разрядное.
        /// </summary>
        internal static string Int64 {
            get {
                return ResourceManager.GetString("Int64", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время последнего обновления кэша сервера.
        /// </summary>
        internal static string LastUpdateTimeProperty {
            get {
                return ResourceManager.GetString("LastUpdateTimeProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя.
        /// </summary>
        internal static string NameProperty {
            get {
                return ResourceManager.GetString("NameProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не настроено.
        /// </summary>
        internal static string NoConfig {
            get {
                return ResourceManager.GetString("NoConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Плохое.
        /// </summary>
        internal static string OPCQuality1 {
            get {
                return ResourceManager.GetString("OPCQuality1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на хороший.
        /// </summary>
        internal static string OPCQuality2 {
            get {
                return ResourceManager.GetString("OPCQuality2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Элементы: {0}.
        /// </summary>
        internal static string OPCTagsCount {
            get {
                return ResourceManager.GetString("OPCTagsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Корень.
        /// </summary>
        internal static string Root {
            get {
                return ResourceManager.GetString("Root", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запущен.
        /// </summary>
        internal static string Running {
            get {
                return ResourceManager.GetString("Running", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбрано {0} / {1} элементов.
        /// </summary>
        internal static string SelectedOPCTagsCount {
            get {
                return ResourceManager.GetString("SelectedOPCTagsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Состояние .
        /// </summary>
        internal static string ServerStateProperty {
            get {
                return ResourceManager.GetString("ServerStateProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время запуска сервера.
        /// </summary>
        internal static string StartTimeProperty {
            get {
                return ResourceManager.GetString("StartTimeProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сеанс не создан.
        /// </summary>
        internal static string StatusFailed {
            get {
                return ResourceManager.GetString("StatusFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ОК.
        /// </summary>
        internal static string StatusOK {
            get {
                return ResourceManager.GetString("StatusOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Строка.
        /// </summary>
        internal static string String {
            get {
                return ResourceManager.GetString("String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Приостановлен.
        /// </summary>
        internal static string Suspended {
            get {
                return ResourceManager.GetString("Suspended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тест.
        /// </summary>
        internal static string Test {
            get {
                return ResourceManager.GetString("Test", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целое с плавающей точкой без знака.
        /// </summary>
        internal static string UByte {
            get {
                return ResourceManager.GetString("UByte", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целое положительное 16-разрядное.
        /// </summary>
        internal static string UInt16 {
            get {
                return ResourceManager.GetString("UInt16", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целое положительное 32-разрядное.
        /// </summary>
        internal static string UInt32 {
            get {
                return ResourceManager.GetString("UInt32", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Целое 64-разрядное без знака.
        /// </summary>
        internal static string UInt64 {
            get {
                return ResourceManager.GetString("UInt64", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Добавленные тэги {0} проверены, ошибки отсутствуют.
        /// </summary>
        internal static string ValidateItemsOK {
            get {
                return ResourceManager.GetString("ValidateItemsOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Наименование производителя.
        /// </summary>
        internal static string VendorInfoProperty {
            get {
                return ResourceManager.GetString("VendorInfoProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия.
        /// </summary>
        internal static string VersionProperty {
            get {
                return ResourceManager.GetString("VersionProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание обновления тегов отображения..
        /// </summary>
        internal static string WaitForUpdateOPCBranches {
            get {
                return ResourceManager.GetString("WaitForUpdateOPCBranches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание обновления списка OPC-серверов..
        /// </summary>
        internal static string WaitForUpdateOPCServersList {
            get {
                return ResourceManager.GetString("WaitForUpdateOPCServersList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидается проверка тегов на соответствие правилам идентификаторов OPC.
        /// </summary>
        internal static string WaitForValidateOPCItems {
            get {
                return ResourceManager.GetString("WaitForValidateOPCItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание опроса OPC-сервера.
        /// </summary>
        internal static string WaitGetOPCServersState {
            get {
                return ResourceManager.GetString("WaitGetOPCServersState", resourceCulture);
            }
        }
    }
}
