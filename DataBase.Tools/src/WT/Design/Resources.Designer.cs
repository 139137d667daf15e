namespace DataBase.Tools.WT.Design {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DataBase.Tools.WT.Design.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Изменения успешно применены!.
        /// </summary>
        internal static string ApplyTagChange {
            get {
                return ResourceManager.GetString("ApplyTagChange", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Создан список переменных!.
        /// </summary>
        internal static string CreateTagList {
            get {
                return ResourceManager.GetString("CreateTagList", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Выбранная БД не поддерживается!.
        /// </summary>
        internal static string DBNotSupported {
            get {
                return ResourceManager.GetString("DBNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить хранителя.
        /// </summary>
        internal static string DeleteKeeper {
            get {
                return ResourceManager.GetString("DeleteKeeper", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Хотите удалить описание данных хранителя и все данные, относящиеся к нему?.
        /// </summary>
        internal static string DeleteKeeperAndDataQuestion {
            get {
                return ResourceManager.GetString("DeleteKeeperAndDataQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Хотите удалить описание данных хранителя?.
        /// </summary>
        internal static string DeleteKeeperQuestion {
            get {
                return ResourceManager.GetString("DeleteKeeperQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Хотите удалить значения переменной?.
        /// </summary>
        internal static string DeleteTagPointQuestion {
            get {
                return ResourceManager.GetString("DeleteTagPointQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить значения переменных.
        /// </summary>
        internal static string DeleteTagPoints {
            get {
                return ResourceManager.GetString("DeleteTagPoints", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Хотите удалить переменную?.
        /// </summary>
        internal static string DeleteTagQuestion {
            get {
                return ResourceManager.GetString("DeleteTagQuestion", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить переменные.
        /// </summary>
        internal static string DeleteTags {
            get {
                return ResourceManager.GetString("DeleteTags", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при создании хранимой процедуры!.
        /// </summary>
        internal static string ErrorAddStorageProcedure {
            get {
                return ResourceManager.GetString("ErrorAddStorageProcedure", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка удаления описания данных хранителя, значения записей могут быть потеряны!.
        /// </summary>
        internal static string ErrorDeleteKeeper {
            get {
                return ResourceManager.GetString("ErrorDeleteKeeper", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Удаление выбранных переменных завершено с ошибкой!.
        /// </summary>
        internal static string ErrorDelTags {
            get {
                return ResourceManager.GetString("ErrorDelTags", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка!.
        /// </summary>
        internal static string ErrorText {
            get {
                return ResourceManager.GetString("ErrorText", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Список переменных пуст!.
        /// </summary>
        internal static string KeeperListEmpty {
            get {
                return ResourceManager.GetString("KeeperListEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Новый параметр.
        /// </summary>
        internal static string NewAttributeName {
            get {
                return ResourceManager.GetString("NewAttributeName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Новая переменная.
        /// </summary>
        internal static string NewTagName {
            get {
                return ResourceManager.GetString("NewTagName", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Подготовка к удалению выбранных переменных....
        /// </summary>
        internal static string PrepareDeleteTags {
            get {
                return ResourceManager.GetString("PrepareDeleteTags", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя хранителя не может быть пустым.
        /// </summary>
        internal static string StorageNameEmpty {
            get {
                return ResourceManager.GetString("StorageNameEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Переменная с таким именем уже существует!.
        /// Конфигурацию можно применить только после изменения имени переменной!.
        /// </summary>
        internal static string StorageNameExists {
            get {
                return ResourceManager.GetString("StorageNameExists", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Данный тип СУБД: {0}
        ///не поддерживает функцию сохранения значений по хранимым процедурам!.
        /// </summary>
        internal static string StorageProcedureNotSupported {
            get {
                return ResourceManager.GetString("StorageProcedureNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип СУБД {0} не поддерживает функцию структурированного хранения данных
        ///используйте функцию хранимых процедур!.
        /// </summary>
        internal static string StructureNotSupported {
            get {
                return ResourceManager.GetString("StructureNotSupported", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Код не задан.
        /// </summary>
        internal static string TagCodeEmpty {
            get {
                return ResourceManager.GetString("TagCodeEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя переменной не может быть пустым.
        /// </summary>
        internal static string TagNameEmpty {
            get {
                return ResourceManager.GetString("TagNameEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Переменная с таким именем уже существует!.
        /// </summary>
        internal static string TagNameExists {
            get {
                return ResourceManager.GetString("TagNameExists", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Закончилось время ожидания ответа от сервера!.
        /// </summary>
        internal static string TimeoutError {
            get {
                return ResourceManager.GetString("TimeoutError", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Внимание!.
        /// </summary>
        internal static string WarningText {
            get {
                return ResourceManager.GetString("WarningText", resourceCulture);
            }
        }
    }
}
