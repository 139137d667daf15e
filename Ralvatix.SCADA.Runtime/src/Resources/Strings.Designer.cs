namespace Ralvatix.SCADA.Runtime.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматическим средством StronglyTypedResourceBuilder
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.SCADA.Runtime.Resources.Strings", typeof(Strings).Assembly);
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
        ///   Ищет локализованную строку, похожую на Application.
        /// </summary>
        internal static string Application_Renamed {
            get {
                return ResourceManager.GetString("Application_Renamed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Клида проекта.
        /// </summary>
        internal static string ClozedProject {
            get {
                return ResourceManager.GetString("ClozedProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Значок рабочего стола не найден.
        /// </summary>
        internal static string DesktopNotFound {
            get {
                return ResourceManager.GetString("DesktopNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать пользователей Runtime....
        /// </summary>
        internal static string EditUsersRuntime {
            get {
                return ResourceManager.GetString("EditUsersRuntime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать пользователей Runtime.
        /// </summary>
        internal static string EditUsersRuntime_desc {
            get {
                return ResourceManager.GetString("EditUsersRuntime_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать пользователей Runtime....
        /// </summary>
        internal static string EditUsersRuntime_tooltip {
            get {
                return ResourceManager.GetString("EditUsersRuntime_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть.
        /// </summary>
        internal static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть приложение Runtime.
        /// </summary>
        internal static string Exit_desc {
            get {
                return ResourceManager.GetString("Exit_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Закрыть.
        /// </summary>
        internal static string Exit_tooltip {
            get {
                return ResourceManager.GetString("Exit_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вы действительно хотите выйти?.
        /// </summary>
        internal static string ExitQuestion {
            get {
                return ResourceManager.GetString("ExitQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Файл runtime.
        /// </summary>
        internal static string File_command_group_desc {
            get {
                return ResourceManager.GetString("File_command_group_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Файл runtime.
        /// </summary>
        internal static string File_command_group_name {
            get {
                return ResourceManager.GetString("File_command_group_name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Помощь runtime.
        /// </summary>
        internal static string Help_command_group_desc {
            get {
                return ResourceManager.GetString("Help_command_group_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Помощь runtime.
        /// </summary>
        internal static string Help_command_group_name {
            get {
                return ResourceManager.GetString("Help_command_group_name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введите пароль....
        /// </summary>
        internal static string InputPassword {
            get {
                return ResourceManager.GetString("InputPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введите пароль для редактирования пользователей....
        /// </summary>
        internal static string InputPasswordForEditUsers {
            get {
                return ResourceManager.GetString("InputPasswordForEditUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Введен неверный пароль.
        /// </summary>
        internal static string InvalidPassword {
            get {
                return ResourceManager.GetString("InvalidPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid project file format..
        /// </summary>
        internal static string InvalidProjectFileFormatInvalid {
            get {
                return ResourceManager.GetString("InvalidProjectFileFormatInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проект открыт.
        /// </summary>
        internal static string OpenedProject {
            get {
                return ResourceManager.GetString("OpenedProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открытие проекта....
        /// </summary>
        internal static string OpeningProject {
            get {
                return ResourceManager.GetString("OpeningProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Проекты SCADA|*.ksproj|Все файлы|*.*.
        /// </summary>
        internal static string Project_filter {
            get {
                return ResourceManager.GetString("Project_filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При загрузке элемента {0} итерации {1} произошла ошибка {2}.
        /// </summary>
        internal static string ProjectItemLoadingTrouble {
            get {
                return ResourceManager.GetString("ProjectItemLoadingTrouble", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на При загрузке проекта возникли проблемы.
        /// </summary>
        internal static string ProjectLoadTroubles {
            get {
                return ResourceManager.GetString("ProjectLoadTroubles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Одновременное подключение различных клиентов..
        /// </summary>
        internal static string RemoteAccessLicenseDescription {
            get {
                return ResourceManager.GetString("RemoteAccessLicenseDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Неоплаченное клиентское подключение, которое было установлено ранее, завершится в {0}.
        /// </summary>
        internal static string RemoteAccessLicenseDisabled {
            get {
                return ResourceManager.GetString("RemoteAccessLicenseDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на (не лицензирован).
        /// </summary>
        internal static string RemoteAccessNotLicensed {
            get {
                return ResourceManager.GetString("RemoteAccessNotLicensed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Были внесены изменения в настройки пользователей. Вы хотите применить эти изменения?.
        /// </summary>
        internal static string SaveChangesInUsersSettingsQuestion {
            get {
                return ResourceManager.GetString("SaveChangesInUsersSettingsQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Служба рабочего стола не найден.
        /// </summary>
        internal static string ServiceNotFound {
            get {
                return ResourceManager.GetString("ServiceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на О SCADA|Показать информацию о SCADA|Показать информацию о SCADA.
        /// </summary>
        internal static string Show_About {
            get {
                return ResourceManager.GetString("Show_About", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показать информацию о SCADA.
        /// </summary>
        internal static string Show_About_desc {
            get {
                return ResourceManager.GetString("Show_About_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на О SCADA|Показать информацию о SCADA.
        /// </summary>
        internal static string Show_About_tooltip {
            get {
                return ResourceManager.GetString("Show_About_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показать содержимое..
        /// </summary>
        internal static string Show_Help_Contents {
            get {
                return ResourceManager.GetString("Show_Help_Contents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открыть оглавление Справки системы VelreNor....
        /// </summary>
        internal static string Show_Help_Contents_desc {
            get {
                return ResourceManager.GetString("Show_Help_Contents_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показать содержимое..
        /// </summary>
        internal static string Show_Help_Contents_tooltip {
            get {
                return ResourceManager.GetString("Show_Help_Contents_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показать индекс..
        /// </summary>
        internal static string Show_Help_Index {
            get {
                return ResourceManager.GetString("Show_Help_Index", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открыть указатель Справки системы VelreNor.
        /// </summary>
        internal static string Show_Help_Index_desc {
            get {
                return ResourceManager.GetString("Show_Help_Index_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показать индекс..
        /// </summary>
        internal static string Show_Help_Index_tooltip {
            get {
                return ResourceManager.GetString("Show_Help_Index_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показать поиск..
        /// </summary>
        internal static string Show_Help_Search {
            get {
                return ResourceManager.GetString("Show_Help_Search", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Открыть палитру поиска.
        /// </summary>
        internal static string Show_Help_Search_desc {
            get {
                return ResourceManager.GetString("Show_Help_Search_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показать поиск..
        /// </summary>
        internal static string Show_Help_Search_tooltip {
            get {
                return ResourceManager.GetString("Show_Help_Search_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод....
        /// </summary>
        internal static string ShowDebugView {
            get {
                return ResourceManager.GetString("ShowDebugView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показать окно вывода.
        /// </summary>
        internal static string ShowDebugViewDesc {
            get {
                return ResourceManager.GetString("ShowDebugViewDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вывод....
        /// </summary>
        internal static string ShowDebugViewTooltip {
            get {
                return ResourceManager.GetString("ShowDebugViewTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактор настроек....
        /// </summary>
        internal static string ShowSettingsEditorForm {
            get {
                return ResourceManager.GetString("ShowSettingsEditorForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Показать редактор настроек системы SCADA.
        /// </summary>
        internal static string ShowSettingsEditorForm_desc {
            get {
                return ResourceManager.GetString("ShowSettingsEditorForm_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактор настроек....
        /// </summary>
        internal static string ShowSettingsEditorForm_tooltip {
            get {
                return ResourceManager.GetString("ShowSettingsEditorForm_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Одновременное подключение terminal-server сесий.
        /// </summary>
        internal static string TerminalServerLicenseDescription {
            get {
                return ResourceManager.GetString("TerminalServerLicenseDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Авторизовать пользователя.
        /// </summary>
        internal static string User_register {
            get {
                return ResourceManager.GetString("User_register", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Авторизовать пользователя.
        /// </summary>
        internal static string User_register_desc {
            get {
                return ResourceManager.GetString("User_register_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Авторизовать пользователя.
        /// </summary>
        internal static string User_register_tooltip {
            get {
                return ResourceManager.GetString("User_register_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрет авторизации пользователя.
        /// </summary>
        internal static string User_unregister {
            get {
                return ResourceManager.GetString("User_unregister", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрет авторизации пользователя.
        /// </summary>
        internal static string User_unregister_desc {
            get {
                return ResourceManager.GetString("User_unregister_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Запрет авторизации пользователя.
        /// </summary>
        internal static string User_unregister_tooltip {
            get {
                return ResourceManager.GetString("User_unregister_tooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Окно.
        /// </summary>
        internal static string View_command_group_desc {
            get {
                return ResourceManager.GetString("View_command_group_desc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Окно.
        /// </summary>
        internal static string View_command_group_name {
            get {
                return ResourceManager.GetString("View_command_group_name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Да.
        /// </summary>
        internal static string YesSmall {
            get {
                return ResourceManager.GetString("YesSmall", resourceCulture);
            }
        }
    }
}
