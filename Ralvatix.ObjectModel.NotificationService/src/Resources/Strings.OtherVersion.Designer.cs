namespace Ralvatix.ObjectModel.NotificationService.Resources {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически с помощью класса StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурсов со строгой типизацией.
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
        ///   Ищет локализованную строку, похожую на GSM Device \&quot;{0}\&quot; baud rate  not correct.
        /// </summary>
        internal static string BaudRateNotCorrect {
            get {
                return ResourceManager.GetString("BaudRateNotCorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM device baud rate not correct.
        /// </summary>
        internal static string BaudRateNotCorrectDescription {
            get {
                return ResourceManager.GetString("BaudRateNotCorrectDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM Device \&quot;{0}\&quot; COM port not exists.
        /// </summary>
        internal static string COMPortNotExist {
            get {
                return ResourceManager.GetString("COMPortNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM device COM port not exists.
        /// </summary>
        internal static string COMPortNotExistDescription {
            get {
                return ResourceManager.GetString("COMPortNotExistDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM Device \&quot;{0}\&quot; COM port not selected.
        /// </summary>
        internal static string COMPortNotSelected {
            get {
                return ResourceManager.GetString("COMPortNotSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM device COM port not selected.
        /// </summary>
        internal static string COMPortNotSelectedDescription {
            get {
                return ResourceManager.GetString("COMPortNotSelectedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM Device {0} changed..
        /// </summary>
        internal static string DefaultGSMDeviceItemChanged {
            get {
                return ResourceManager.GetString("DefaultGSMDeviceItemChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM Device added..
        /// </summary>
        internal static string GSMDeviceAdded {
            get {
                return ResourceManager.GetString("GSMDeviceAdded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM Device changed..
        /// </summary>
        internal static string GSMDeviceChanged {
            get {
                return ResourceManager.GetString("GSMDeviceChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM Device collection cleared..
        /// </summary>
        internal static string GSMDeviceCleared {
            get {
                return ResourceManager.GetString("GSMDeviceCleared", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM Device removed..
        /// </summary>
        internal static string GSMDeviceRemoved {
            get {
                return ResourceManager.GetString("GSMDeviceRemoved", resourceCulture);
            }
        }
        
        internal static string NotificationManager {
            get {
                return ResourceManager.GetString("NotificationManager", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM Device \&quot;{0}\&quot; timeout  not correct.
        /// </summary>
        internal static string TimeoutNotCorrect {
            get {
                return ResourceManager.GetString("TimeoutNotCorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на GSM device timeout not correct.
        /// </summary>
        internal static string TimeoutNotCorrectDescription {
            get {
                return ResourceManager.GetString("TimeoutNotCorrectDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Recipients List contains incorrect email.
        /// </summary>
        public static string RecipientsContainsIncorrectEmail {
            get {
                return ResourceManager.GetString("RecipientsContainsIncorrectEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Notification recipients list contains incorrect email address. Incorrect address not used..
        /// </summary>
        public static string RecipientsContainsIncorrectEmailDescription {
            get {
                return ResourceManager.GetString("RecipientsContainsIncorrectEmailDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на settings..
        /// </summary>
        public static string smsSettings {
            get {
                return ResourceManager.GetString("smsSettings", resourceCulture);
            }
        }
    }
}
