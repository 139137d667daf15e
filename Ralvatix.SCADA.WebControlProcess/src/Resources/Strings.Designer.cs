namespace Ralvatix.SCADA.WebControl.Process.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан при помощи класса StronglyTypedResourceBuilder.
    // Чтобы добавить или удалить член, измените файл Resources/Strings.resx и перезапустите компиляцию.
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
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.SCADA.WebControl.Process.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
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
        ///   Ищет локализованную строку, похожую на у Вас нет доступа....
        /// </summary>
        internal static string AccessDenied {
            get {
                return ResourceManager.GetString("AccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка получения условия квитирования....
        /// </summary>
        internal static string AckConditionError {
            get {
                return ResourceManager.GetString("AckConditionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис квитирования не сущствует или он не является подключаемым к приложению....
        /// </summary>
        internal static string AcknowledgementServiceNotFound {
            get {
                return ResourceManager.GetString("AcknowledgementServiceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Алармная сигнализация....
        /// </summary>
        internal static string AlarmPen {
            get {
                return ResourceManager.GetString("AlarmPen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Алгоритм не установлен....
        /// </summary>
        internal static string AlgorithmNotSet {
            get {
                return ResourceManager.GetString("AlgorithmNotSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Инициализация....
        /// </summary>
        internal static string BeginInit {
            get {
                return ResourceManager.GetString("BeginInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не могу получить параметры....
        /// </summary>
        internal static string CouldNotGetParameters {
            get {
                return ResourceManager.GetString("CouldNotGetParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден рабочий стол &apos;{0}&apos;....
        /// </summary>
        internal static string DesktopNotFound {
            get {
                return ResourceManager.GetString("DesktopNotFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Инициализация завершена....
        /// </summary>
        internal static string EndInit {
            get {
                return ResourceManager.GetString("EndInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при получении отчета....
        /// </summary>
        internal static string ErrorOnGetReport {
            get {
                return ResourceManager.GetString("ErrorOnGetReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не могу получить данные отчета....
        /// </summary>
        internal static string ErrorOnGetReportData {
            get {
                return ResourceManager.GetString("ErrorOnGetReportData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не могу получить полное имя объекта представления отчета: {0}....
        /// </summary>
        internal static string ErrorOnGetReportPresentationFullName {
            get {
                return ResourceManager.GetString("ErrorOnGetReportPresentationFullName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не могу получить данные с историческим срезом....
        /// </summary>
        internal static string ErrorOnGetSnapshotHistory {
            get {
                return ResourceManager.GetString("ErrorOnGetSnapshotHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на В конфигурационном XML-файле не определено имя проекта....
        /// </summary>
        internal static string ErrorprojectNameNotFoundInConfiguration {
            get {
                return ResourceManager.GetString("ErrorprojectNameNotFoundInConfiguration", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка соединения с удаленным проектом....
        /// </summary>
        internal static string ErrorWhenConnectToRemoteProject {
            get {
                return ResourceManager.GetString("ErrorWhenConnectToRemoteProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка по отображении активных аварий....
        /// </summary>
        internal static string ExceptionByActiveAlarms {
            get {
                return ResourceManager.GetString("ExceptionByActiveAlarms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Указанное действие не может быть выполнено....
        /// </summary>
        internal static string HotSpotCouldNotPerformed {
            get {
                return ResourceManager.GetString("HotSpotCouldNotPerformed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значение поля ввода не удовлетворяет условию контроля....
        /// </summary>
        internal static string InputField_CheckValue_Message {
            get {
                return ResourceManager.GetString("InputField_CheckValue_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис входа пользователей в систему не сущствует или он не является подключаемым к приложению....
        /// </summary>
        internal static string LoginUserServiceNotFound {
            get {
                return ResourceManager.GetString("LoginUserServiceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на У Вас нет доступа к мнемосхеме....
        /// </summary>
        internal static string MnemoSchemeAccessDenied {
            get {
                return ResourceManager.GetString("MnemoSchemeAccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервисов по имени {0} не найден....
        /// </summary>
        internal static string ModuleNotFound {
            get {
                return ResourceManager.GetString("ModuleNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка считывания параметров для переключения окон....
        /// </summary>
        internal static string NavigateActionBuildError {
            get {
                return ResourceManager.GetString("NavigateActionBuildError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Данные отсутствуют....
        /// </summary>
        internal static string NoData {
            get {
                return ResourceManager.GetString("NoData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не найден компонент &quot;Дерево&quot;....
        /// </summary>
        internal static string ObjectTreeNodeNotFound {
            get {
                return ResourceManager.GetString("ObjectTreeNodeNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при обработке аварийного сообщения....
        /// </summary>
        internal static string OccurExceptionInAlarmProcessing {
            get {
                return ResourceManager.GetString("OccurExceptionInAlarmProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрашиваемое представление не является отчетом....
        /// </summary>
        internal static string PresentationIsNotReport {
            get {
                return ResourceManager.GetString("PresentationIsNotReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрашиваемое представление не найдено....
        /// </summary>
        internal static string PresentationNotFound {
            get {
                return ResourceManager.GetString("PresentationNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрашиваемое представление по указанному пути {0} не найдено....
        /// </summary>
        internal static string PresentationNotFoundByLocator {
            get {
                return ResourceManager.GetString("PresentationNotFoundByLocator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Полученные имя проекта {0} или id сессии {1} неверны. Возможная причина -  сессия была закрыта или время ее жизни на сервере истекло.....
        /// </summary>
        internal static string ProjectNameOrSessionIDWrongMessage {
            get {
                return ResourceManager.GetString("ProjectNameOrSessionIDWrongMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проект не запущен....
        /// </summary>
        internal static string ProjectNotFound {
            get {
                return ResourceManager.GetString("ProjectNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на У Вас нет доступа для запуска реакции....
        /// </summary>
        internal static string ReactionAccessDenied {
            get {
                return ResourceManager.GetString("ReactionAccessDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск реакции реакции не выполнен....
        /// </summary>
        internal static string ReactionCouldNotPerformed {
            get {
                return ResourceManager.GetString("ReactionCouldNotPerformed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при подключении к проекту {0}....
        /// </summary>
        internal static string RemoteProjectConnectionError {
            get {
                return ResourceManager.GetString("RemoteProjectConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервис с кодом {0} не найден....
        /// </summary>
        internal static string ServiceNotFound {
            get {
                return ResourceManager.GetString("ServiceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск приложения....
        /// </summary>
        internal static string StartApplication {
            get {
                return ResourceManager.GetString("StartApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Остановка приложения....
        /// </summary>
        internal static string StopApplication {
            get {
                return ResourceManager.GetString("StopApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Объект не загружен. Причина возможно в том что, проект только что был обновлен. Просьба подождать несколько секунд и повторить операцию....
        /// </summary>
        internal static string StoredObjectNotLoaded {
            get {
                return ResourceManager.GetString("StoredObjectNotLoaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ВРЕМЕННО ОСТАНОВЛЕНО (режим Квитирование)....
        /// </summary>
        internal static string TemporaryStopped {
            get {
                return ResourceManager.GetString("TemporaryStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ваша сессия была закрыта по одной из следующих причин: первая -Ession::stop() вызван в процессе другого скрипта вашей сессии (Перезагрузка проекта); вторая - время бездействия превысило лимит .....
        /// </summary>
        internal static string UserSessionClosedMessage {
            get {
                return ResourceManager.GetString("UserSessionClosedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание подключения к удаленному проекту....
        /// </summary>
        internal static string WaitForConnectoToRemoteProject {
            get {
                return ResourceManager.GetString("WaitForConnectoToRemoteProject", resourceCulture);
            }
        }
    }
}
