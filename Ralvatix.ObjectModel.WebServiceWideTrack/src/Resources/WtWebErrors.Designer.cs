namespace Ralvatix.ObjectModel.WebServiceWideTrack.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан средством StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str, или заново постройте свой VS-проект.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class WtWebErrors {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal WtWebErrors() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.ObjectModel.WebServiceWideTrack.Resources.WtWebErrors", typeof(WtWebErrors).Assembly);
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
        ///   Ищет локализованную строку, похожую на Результат запроса к WideTrack не содержит указанного значения attribute.
        /// </summary>
        internal static string WTWS_E_ATTRIBUTE_IN_RESULT_MISSING {
            get {
                return ResourceManager.GetString("WTWS_E_ATTRIBUTE_IN_RESULT_MISSING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Атрибут не существует в заданном теге.
        /// </summary>
        internal static string WTWS_E_ATTRIBUTE_IS_NOTEXIST {
            get {
                return ResourceManager.GetString("WTWS_E_ATTRIBUTE_IS_NOTEXIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на значение атрибута пусто.
        /// </summary>
        internal static string WTWS_E_ATTRIBUTEVALUE_IS_NULL {
            get {
                return ResourceManager.GetString("WTWS_E_ATTRIBUTEVALUE_IS_NULL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Произошла ошибка при выполнении запроса.
        /// </summary>
        internal static string WTWS_E_COMMON {
            get {
                return ResourceManager.GetString("WTWS_E_COMMON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не удалось установить связь с сервером UTools, проверьте сервис UTools.
        /// </summary>
        internal static string WTWS_E_CONNECT_TO_PPD {
            get {
                return ResourceManager.GetString("WTWS_E_CONNECT_TO_PPD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на не удалось установить соединение с WideTrack.
        /// </summary>
        internal static string WTWS_E_CONNECT_TO_WIDETRACKSERVER {
            get {
                return ResourceManager.GetString("WTWS_E_CONNECT_TO_WIDETRACKSERVER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Окончание действия лицензии.
        /// </summary>
        internal static string WTWS_E_EXPIRATIONDATE_END {
            get {
                return ResourceManager.GetString("WTWS_E_EXPIRATIONDATE_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на выполнение запроса прервано пользователем.
        /// </summary>
        internal static string WTWS_E_INTERRUPT_QUERYBYUSER {
            get {
                return ResourceManager.GetString("WTWS_E_INTERRUPT_QUERYBYUSER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не верное количество точек для запроса.
        /// </summary>
        internal static string WTWS_E_INVALID_COUNT_POINTS {
            get {
                return ResourceManager.GetString("WTWS_E_INVALID_COUNT_POINTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверный аппаратный ключ.
        /// </summary>
        internal static string WTWS_E_INVALID_HARDWAREKEY {
            get {
                return ResourceManager.GetString("WTWS_E_INVALID_HARDWAREKEY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверные параметры лицензии.
        /// </summary>
        internal static string WTWS_E_INVALID_LICENSEPARAMS {
            get {
                return ResourceManager.GetString("WTWS_E_INVALID_LICENSEPARAMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неверные параметры.
        /// </summary>
        internal static string WTWS_E_INVALIDPARAMS {
            get {
                return ResourceManager.GetString("WTWS_E_INVALIDPARAMS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на запрещена запись.
        /// </summary>
        internal static string WTWS_E_IS_READONLY {
            get {
                return ResourceManager.GetString("WTWS_E_IS_READONLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Операция не реализована.
        /// </summary>
        internal static string WTWS_E_NO_IMPLEMENTED {
            get {
                return ResourceManager.GetString("WTWS_E_NO_IMPLEMENTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В проекте не настроены алгоритмы.
        /// </summary>
        internal static string WTWS_E_NOALGORITHMINPROJECT {
            get {
                return ResourceManager.GetString("WTWS_E_NOALGORITHMINPROJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В откаталоге тегов указанный nodeid ни отсутствует, ни текущий пользователь ищет запрещен контроль запрошенного узла.
        /// </summary>
        internal static string WTWS_E_NODEIDNOEXIST {
            get {
                return ResourceManager.GetString("WTWS_E_NODEIDNOEXIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В проекте отсутствуют данные теги.
        /// </summary>
        internal static string WTWS_E_NOTAG_IN_RESULT {
            get {
                return ResourceManager.GetString("WTWS_E_NOTAG_IN_RESULT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нет идентификаторов тегов для запроса.
        /// </summary>
        internal static string WTWS_E_NOTAGIDS {
            get {
                return ResourceManager.GetString("WTWS_E_NOTAGIDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В проекте отсутствуют теги.
        /// </summary>
        internal static string WTWS_E_NOTAGINPROJECT {
            get {
                return ResourceManager.GetString("WTWS_E_NOTAGINPROJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нехватка памяти.
        /// </summary>
        internal static string WTWS_E_OUTOFMEMORY {
            get {
                return ResourceManager.GetString("WTWS_E_OUTOFMEMORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Доступ запрещен для данного запроса.
        /// </summary>
        internal static string WTWS_E_PROJECTSTATE_ACCESS_DENIED {
            get {
                return ResourceManager.GetString("WTWS_E_PROJECTSTATE_ACCESS_DENIED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на качество тегов плохое, вероятно не запущен сервер WideTrack.
        /// </summary>
        internal static string WTWS_E_QUALITY_IS_BAD {
            get {
                return ResourceManager.GetString("WTWS_E_QUALITY_IS_BAD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В теге отсутствует указанный атрибут.
        /// </summary>
        internal static string WTWS_E_TAG_NOCONTAINS_ATTRIBUTE {
            get {
                return ResourceManager.GetString("WTWS_E_TAG_NOCONTAINS_ATTRIBUTE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ответ не содержит все указанные теги.
        /// </summary>
        internal static string WTWS_E_TAGCOUNTMISMATCH {
            get {
                return ResourceManager.GetString("WTWS_E_TAGCOUNTMISMATCH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В откалоге тегов не существует указанный целевой тег.
        /// </summary>
        internal static string WTWS_E_TAGIDNOEXIST {
            get {
                return ResourceManager.GetString("WTWS_E_TAGIDNOEXIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на значение одного из тегов не определено.
        /// </summary>
        internal static string WTWS_E_TAGVALUE_IS_NULL {
            get {
                return ResourceManager.GetString("WTWS_E_TAGVALUE_IS_NULL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Окончание действия лицензии.
        /// </summary>
        internal static string WTWS_E_TRIALPERIOD_END {
            get {
                return ResourceManager.GetString("WTWS_E_TRIALPERIOD_END", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неожиданная ошибка.
        /// </summary>
        internal static string WTWS_E_UNEXPECTED_ERROR {
            get {
                return ResourceManager.GetString("WTWS_E_UNEXPECTED_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервер WideTrack вернул неожиданную ошибку.
        /// </summary>
        internal static string WTWS_E_UNEXPECTED_SURVEYMODULE {
            get {
                return ResourceManager.GetString("WTWS_E_UNEXPECTED_SURVEYMODULE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на произошла неожиданная ошибка в процессе записи.
        /// </summary>
        internal static string WTWS_E_UNEXPECTED_WRITE {
            get {
                return ResourceManager.GetString("WTWS_E_UNEXPECTED_WRITE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрос возвратил не полные данные, некоторые теги отсутствуют..
        /// </summary>
        internal static string WTWS_I_QUERYPARTIALLY {
            get {
                return ResourceManager.GetString("WTWS_I_QUERYPARTIALLY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на указанный в запросе путь к тегу не существует в проекте.
        /// </summary>
        internal static string WTWS_I_TAGPATHNOEXIST {
            get {
                return ResourceManager.GetString("WTWS_I_TAGPATHNOEXIST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Успешно.
        /// </summary>
        internal static string WTWS_S_NOERROR {
            get {
                return ResourceManager.GetString("WTWS_S_NOERROR", resourceCulture);
            }
        }
    }
}
