namespace Ralvatix.TDS.Tools.DataKeeper {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.TDS.Tools.DataKeeper.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   подстановки ресурсов с помощью этого класса ресурса со строгой типизацией.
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
        ///   Ищет локализованную строку, похожую на Ошибка добавления атрибута {0} в тег {1}
        /// </summary>
        internal static string AddAttributeError {
            get {
                return ResourceManager.GetString("AddAttributeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка в использовании метода AddTag, входящий тег равен null
        /// </summary>
        internal static string AddTagError {
            get {
                return ResourceManager.GetString("AddTagError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ID.
        /// </summary>
        internal static string AttributeID {
            get {
                return ResourceManager.GetString("AttributeID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IsSave.
        /// </summary>
        internal static string AttributeIsSave {
            get {
                return ResourceManager.GetString("AttributeIsSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на IsTrend.
        /// </summary>
        internal static string AttributeIsTrend {
            get {
                return ResourceManager.GetString("AttributeIsTrend", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name.
        /// </summary>
        internal static string AttributeName {
            get {
                return ResourceManager.GetString("AttributeName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Order number.
        /// </summary>
        internal static string AttributeOrderNumber {
            get {
                return ResourceManager.GetString("AttributeOrderNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Type.
        /// </summary>
        internal static string AttributeType {
            get {
                return ResourceManager.GetString("AttributeType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка строки соединения! Строка соединения не определена!.
        /// </summary>
        internal static string ConnectionStringError {
            get {
                return ResourceManager.GetString("ConnectionStringError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Условная форма отображения значения аттрибута: Name = {0}; Type ={1}; Asc = {2} .
        /// </summary>
        internal static string ConvertAttributeException {
            get {
                return ResourceManager.GetString("ConvertAttributeException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на index is out of range.
        /// </summary>
        internal static string IndexOutOfRangeError {
            get {
                return ResourceManager.GetString("IndexOutOfRangeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на interval must be equal or greater than 10.
        /// </summary>
        internal static string IntervalRangeError {
            get {
                return ResourceManager.GetString("IntervalRangeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Строка соединения.
        /// </summary>
        internal static string KeeperConnectionString {
            get {
                return ResourceManager.GetString("KeeperConnectionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Провайдер.
        /// </summary>
        internal static string KeeperDataProvider {
            get {
                return ResourceManager.GetString("KeeperDataProvider", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Периодичность опроса.
        /// </summary>
        internal static string KeeperInputsInquiryInterval {
            get {
                return ResourceManager.GetString("KeeperInputsInquiryInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Предел переполнения файла архива.
        /// </summary>
        internal static string KeeperOverflowBorder {
            get {
                return ResourceManager.GetString("KeeperOverflowBorder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период попыток соединения с ODB.
        /// </summary>
        internal static string KeeperRetryConnectionInterval {
            get {
                return ResourceManager.GetString("KeeperRetryConnectionInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Период попыток выполнения SQL запросов к ODB.
        /// </summary>
        internal static string KeeperRetryOperationExecutingInterval {
            get {
                return ResourceManager.GetString("KeeperRetryOperationExecutingInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на KeeperTag.
        /// </summary>
        internal static string KeeperTag {
            get {
                return ResourceManager.GetString("KeeperTag", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Теги.
        /// </summary>
        internal static string KeeperTags {
            get {
                return ResourceManager.GetString("KeeperTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим приема сигналов.
        /// </summary>
        internal static string KeeperWorkMode {
            get {
                return ResourceManager.GetString("KeeperWorkMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Глубина архива.
        /// </summary>
        internal static string KeepingDepth {
            get {
                return ResourceManager.GetString("KeepingDepth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на KeepingDepth must be equal or than 100.
        /// </summary>
        internal static string KeepingDepthError {
            get {
                return ResourceManager.GetString("KeepingDepthError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Срок хранения в архиве.
        /// </summary>
        internal static string KeepingDepthODB {
            get {
                return ResourceManager.GetString("KeepingDepthODB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Overflow border must be equal or greater than 50.
        /// </summary>
        internal static string OverflowBorderError {
            get {
                return ResourceManager.GetString("OverflowBorderError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Настройки.
        /// </summary>
        internal static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аттрибут тега.
        /// </summary>
        internal static string TagAttribute {
            get {
                return ResourceManager.GetString("TagAttribute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Аттрибуты тега.
        /// </summary>
        internal static string TagAttributes {
            get {
                return ResourceManager.GetString("TagAttributes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Атрибутов тега.
        /// </summary>
        internal static string TagAttributesCount {
            get {
                return ResourceManager.GetString("TagAttributesCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Код тега.
        /// </summary>
        internal static string TagCode {
            get {
                return ResourceManager.GetString("TagCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DataTypeGuid.
        /// </summary>
        internal static string TagDataTypeGuid {
            get {
                return ResourceManager.GetString("TagDataTypeGuid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ID тега.
        /// </summary>
        internal static string TagID {
            get {
                return ResourceManager.GetString("TagID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя тега.
        /// </summary>
        internal static string TagInputName {
            get {
                return ResourceManager.GetString("TagInputName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранять.
        /// </summary>
        internal static string TagIsSave {
            get {
                return ResourceManager.GetString("TagIsSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактируемое имя.
        /// </summary>
        internal static string TagName {
            get {
                return ResourceManager.GetString("TagName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Качество.
        /// </summary>
        internal static string TagQuality {
            get {
                return ResourceManager.GetString("TagQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Количество тегов.
        /// </summary>
        internal static string TagsCount {
            get {
                return ResourceManager.GetString("TagsCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Временная метка.
        /// </summary>
        internal static string TagTimeStamp {
            get {
                return ResourceManager.GetString("TagTimeStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Временная метка TDS.
        /// </summary>
        internal static string TagTimeStampTDS {
            get {
                return ResourceManager.GetString("TagTimeStampTDS", resourceCulture);
            }
        }
    }
}
