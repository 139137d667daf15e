namespace Ralvatix.SCADA.RuntimeHostMonitoring.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.SCADA.RuntimeHostMonitoring.Resources.Strings", typeof(Strings).Assembly);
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
        ///   Ищет локализованную строку, похожую на Добавить монитор.
        /// </summary>
        internal static string AddMonitoringApplication {
            get {
                return ResourceManager.GetString("AddMonitoringApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Для выполнения операции необходимо закрыть окно мониторинга компонентов.
        /// Закрыть окно мониторинга компонентов?.
        /// </summary>
        internal static string AskQuestionToClose {
            get {
                return ResourceManager.GetString("AskQuestionToClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Очистить сообщения.
        /// </summary>
        internal static string ClearMessageInDGV {
            get {
                return ResourceManager.GetString("ClearMessageInDGV", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Мониторинг компонентов.
        /// </summary>
        internal static string CloseAppCaption {
            get {
                return ResourceManager.GetString("CloseAppCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на После добавления или удаления компонентов из списка необходимо перезапустить приложение Мониторинга.
        ///Перезапустить приложение Мониторинга?.
        /// </summary>
        internal static string DataRateApplicationRestart {
            get {
                return ResourceManager.GetString("DataRateApplicationRestart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Время.
        /// </summary>
        internal static string DateTimeColumnName {
            get {
                return ResourceManager.GetString("DateTimeColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя проекта не может быть пустым.
        /// </summary>
        internal static string EmptyProjectNameError {
            get {
                return ResourceManager.GetString("EmptyProjectNameError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка при сохранении списка приложений: {0}.
        /// </summary>
        internal static string ErrorSavingApplicationList {
            get {
                return ResourceManager.GetString("ErrorSavingApplicationList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сообщение.
        /// </summary>
        internal static string MessageColumnName {
            get {
                return ResourceManager.GetString("MessageColumnName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Служба мониторинга выполняется.
        /// </summary>
        internal static string MonitoringServiceAlreadyStarted {
            get {
                return ResourceManager.GetString("MonitoringServiceAlreadyStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Служба мониторинга остановлена.
        /// </summary>
        internal static string MonitoringServiceAlreadyStopped {
            get {
                return ResourceManager.GetString("MonitoringServiceAlreadyStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Служба мониторинга {0} не найдена.
        /// </summary>
        internal static string MonitoringServiceNotFound {
            get {
                return ResourceManager.GetString("MonitoringServiceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Служба мониторинга успешно запущена.
        /// </summary>
        internal static string MonitoringServiceStartedComplete {
            get {
                return ResourceManager.GetString("MonitoringServiceStartedComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Служба мониторинга успешно остановлена.
        /// </summary>
        internal static string MonitoringServiceStoppedComplete {
            get {
                return ResourceManager.GetString("MonitoringServiceStoppedComplete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Компоненты мониторинга не установлены.
        /// </summary>
        internal static string NotInstalledAppsForMonitoring {
            get {
                return ResourceManager.GetString("NotInstalledAppsForMonitoring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ralvatix monitoring project file (*.мком)|*.мком| All files (*.*)|*.*.
        /// </summary>
        internal static string OpenFileDialogFilter {
            get {
                return ResourceManager.GetString("OpenFileDialogFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить монитор.
        /// </summary>
        internal static string RemoveApplication {
            get {
                return ResourceManager.GetString("RemoveApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить выбранный монитор?.
        /// </summary>
        internal static string RemoveSelectedApplicationQuestion {
            get {
                return ResourceManager.GetString("RemoveSelectedApplicationQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Мониторинг компонентов уже выполняется.
        /// </summary>
        internal static string SingleInstanceWarning {
            get {
                return ResourceManager.GetString("SingleInstanceWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Внимание.
        /// </summary>
        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
    }
}
