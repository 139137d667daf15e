namespace Ralvatix.SCADA.WebControl.Resources {
    using System;
    
    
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.SCADA.WebControl.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   подстановок ресурсов с помощью этого класса ресурса со строгой типизацией.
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
        
        internal static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }

        internal static string AccessDenied {
            get {
                return ResourceManager.GetString("AccessDenied", resourceCulture);
            }
        }
        
        internal static string AckConditionError {
            get {
                return ResourceManager.GetString("AckConditionError", resourceCulture);
            }
        }
        
        internal static string AcknowledgementServiceNotFound {
            get {
                return ResourceManager.GetString("AcknowledgementServiceNotFound", resourceCulture);
            }
        }
        
        internal static string AlarmPen {
            get {
                return ResourceManager.GetString("AlarmPen", resourceCulture);
            }
        }
        
        internal static string AlgorithmNotFound {
            get {
                return ResourceManager.GetString("AlgorithmNotFound", resourceCulture);
            }
        }
        
        internal static string AlgorithmNotSet {
            get {
                return ResourceManager.GetString("AlgorithmNotSet", resourceCulture);
            }
        }
        
        internal static string ApplicationServerDescription {
            get {
                return ResourceManager.GetString("ApplicationServerDescription", resourceCulture);
            }
        }
        
        internal static string ApplicationServerDisplayName {
            get {
                return ResourceManager.GetString("ApplicationServerDisplayName", resourceCulture);
            }
        }
        
        internal static string ApplicationServerServiceName {
            get {
                return ResourceManager.GetString("ApplicationServerServiceName", resourceCulture);
            }
        }
        
        internal static string ArgumentNull {
            get {
                return ResourceManager.GetString("ArgumentNull", resourceCulture);
            }
        }
        
        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }
        
        internal static string AuthorizationError {
            get {
                return ResourceManager.GetString("AuthorizationError", resourceCulture);
            }
        }

        internal static string CannotCreateWebControlProcess {
            get {
                return ResourceManager.GetString("CannotCreateWebControlProcess", resourceCulture);
            }
        }

        internal static string CannotGetNotUsedPortsInformation {
            get {
                return ResourceManager.GetString("CannotGetNotUsedPortsInformation", resourceCulture);
            }
        }
        
        internal static string CheckConnectCaption {
            get {
                return ResourceManager.GetString("CheckConnectCaption", resourceCulture);
            }
        }
        
        internal static string CheckConnectSuccess {
            get {
                return ResourceManager.GetString("CheckConnectSuccess", resourceCulture);
            }
        }
        
        internal static string CheckConnectUnseccess {
            get {
                return ResourceManager.GetString("CheckConnectUnseccess", resourceCulture);
            }
        }
        
        internal static string ClearMessageInDGV {
            get {
                return ResourceManager.GetString("ClearMessageInDGV", resourceCulture);
            }
        }
        
        internal static string CloseDataRateWebServer {
            get {
                return ResourceManager.GetString("CloseDataRateWebServer", resourceCulture);
            }
        }
        
        internal static string CloseDataRateWebServerCaption {
            get {
                return ResourceManager.GetString("CloseDataRateWebServerCaption", resourceCulture);
            }
        }
        
        internal static string ConfirmDelete {
            get {
                return ResourceManager.GetString("ConfirmDelete", resourceCulture);
            }
        }
        
        internal static string CouldNotGetParameters {
            get {
                return ResourceManager.GetString("CouldNotGetParameters", resourceCulture);
            }
        }
        
        internal static string DataRateWebControlApplicationServerActivationError {
            get {
                return ResourceManager.GetString("DataRateWebControlApplicationServerActivationError", resourceCulture);
            }
        }
        
        internal static string DataSource {
            get {
                return ResourceManager.GetString("DataSource", resourceCulture);
            }
        }
        
        internal static string DataSourceAdd {
            get {
                return ResourceManager.GetString("DataSourceAdd", resourceCulture);
            }
        }
        
        internal static string DataSourceAlreadyExist {
            get {
                return ResourceManager.GetString("DataSourceAlreadyExist", resourceCulture);
            }
        }
        
        internal static string DataSourceEdit {
            get {
                return ResourceManager.GetString("DataSourceEdit", resourceCulture);
            }
        }
        
        internal static string DataSourceReadError {
            get {
                return ResourceManager.GetString("DataSourceReadError", resourceCulture);
            }
        }
        
        internal static string DataSourcesTab {
            get {
                return ResourceManager.GetString("DataSourcesTab", resourceCulture);
            }
        }
        
        internal static string DateTime {
            get {
                return ResourceManager.GetString("DateTime", resourceCulture);
            }
        }
        
        internal static string DeleteUserSession {
            get {
                return ResourceManager.GetString("DeleteUserSession", resourceCulture);
            }
        }
        
        internal static string DoEnterValueError {
            get {
                return ResourceManager.GetString("DoEnterValueError", resourceCulture);
            }
        }
        
        internal static string ErrorInputServerNameOrIP {
            get {
                return ResourceManager.GetString("ErrorInputServerNameOrIP", resourceCulture);
            }
        }
        
        internal static string ErrorWhenConnectToRemoteProject {
            get {
                return ResourceManager.GetString("ErrorWhenConnectToRemoteProject", resourceCulture);
            }
        }
        
        internal static string Events {
            get {
                return ResourceManager.GetString("Events", resourceCulture);
            }
        }
        
        internal static string ExceptionByActiveAlarms {
            get {
                return ResourceManager.GetString("ExceptionByActiveAlarms", resourceCulture);
            }
        }
        
        internal static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }

        internal static string HotSpotCouldNotPerformed {
            get {
                return ResourceManager.GetString("HotSpotCouldNotPerformed", resourceCulture);
            }
        }

        internal static string InitializationTimeout {
            get {
                return ResourceManager.GetString("InitializationTimeout", resourceCulture);
            }
        }
        
        internal static string InputField_CheckValue_Message {
            get {
                return ResourceManager.GetString("InputField_CheckValue_Message", resourceCulture);
            }
        }
        
        internal static string LoginAllowOnlyForAdministrators {
            get {
                return ResourceManager.GetString("LoginAllowOnlyForAdministrators", resourceCulture);
            }
        }
        
        internal static string LoginError {
            get {
                return ResourceManager.GetString("LoginError", resourceCulture);
            }
        }
        
        internal static string LoginUserServiceNotFound {
            get {
                return ResourceManager.GetString("LoginUserServiceNotFound", resourceCulture);
            }
        }
        
        internal static string m_userNameToSessionIdasdasd {
            get {
                return ResourceManager.GetString("m_userNameToSessionIdasdasd", resourceCulture);
            }
        }
        
        internal static string MaximumAllowedFeatures {
            get {
                return ResourceManager.GetString("MaximumAllowedFeatures", resourceCulture);
            }
        }
        
        internal static string MnemoSchemeAccessDenied {
            get {
                return ResourceManager.GetString("MnemoSchemeAccessDenied", resourceCulture);
            }
        }
        
        internal static string NoAdministratorsWarning {
            get {
                return ResourceManager.GetString("NoAdministratorsWarning", resourceCulture);
            }
        }
        
        internal static string NoData {
            get {
                return ResourceManager.GetString("NoData", resourceCulture);
            }
        }
        
        internal static string NotifyIconText {
            get {
                return ResourceManager.GetString("NotifyIconText", resourceCulture);
            }
        }
        
        internal static string ObjectTreeNodeNotFound {
            get {
                return ResourceManager.GetString("ObjectTreeNodeNotFound", resourceCulture);
            }
        }
        
        internal static string OccurExceptionInAlarmProcessing {
            get {
                return ResourceManager.GetString("OccurExceptionInAlarmProcessing", resourceCulture);
            }
        }
        
        internal static string PasswordConfirmationIsInvalid {
            get {
                return ResourceManager.GetString("PasswordConfirmationIsInvalid", resourceCulture);
            }
        }
        
        internal static string PasswordSuccessfullyChanged {
            get {
                return ResourceManager.GetString("PasswordSuccessfullyChanged", resourceCulture);
            }
        }
        
        internal static string PortMustbeNoZeroOrNegative {
            get {
                return ResourceManager.GetString("PortMustbeNoZeroOrNegative", resourceCulture);
            }
        }
        
        internal static string PresentationIsNotReport {
            get {
                return ResourceManager.GetString("PresentationIsNotReport", resourceCulture);
            }
        }
        
        internal static string PresentationNotFound {
            get {
                return ResourceManager.GetString("PresentationNotFound", resourceCulture);
            }
        }
        
        internal static string PresentationNotFoundByLocator {
            get {
                return ResourceManager.GetString("PresentationNotFoundByLocator", resourceCulture);
            }
        }
        
        internal static string Projects {
            get {
                return ResourceManager.GetString("Projects", resourceCulture);
            }
        }
        
        internal static string Quit {
            get {
                return ResourceManager.GetString("Quit", resourceCulture);
            }
        }
        
        internal static string ReactionAccessDenied {
            get {
                return ResourceManager.GetString("ReactionAccessDenied", resourceCulture);
            }
        }
        
        internal static string ReactionCouldNotPerformed {
            get {
                return ResourceManager.GetString("ReactionCouldNotPerformed", resourceCulture);
            }
        }
        
        internal static string RemoteControlLicenseDescription {
            get {
                return ResourceManager.GetString("RemoteControlLicenseDescription", resourceCulture);
            }
        }
        
        internal static string WebControlSessionsLicenseDescription {
            get {
                return ResourceManager.GetString("WebControlSessionsLicenseDescription", resourceCulture);
            }
        }
        
        internal static string RemoteControlLicenseDisabled {
            get {
                return ResourceManager.GetString("RemoteControlLicenseDisabled", resourceCulture);
            }
        }

        internal static string RemoteProjectConnectionError {
            get {
                return ResourceManager.GetString("RemoteProjectConnectionError", resourceCulture);
            }
        }
        
        internal static string RemoteProjectHasBeenCleaned {
            get {
                return ResourceManager.GetString("RemoteProjectHasBeenCleaned", resourceCulture);
            }
        }
        
        internal static string SecureFeaturesWarning {
            get {
                return ResourceManager.GetString("SecureFeaturesWarning", resourceCulture);
            }
        }
        
        internal static string ServerProjectNotLoaded {
            get {
                return ResourceManager.GetString("ServerProjectNotLoaded", resourceCulture);
            }
        }
        
        internal static string ServiceNotFound {
            get {
                return ResourceManager.GetString("ServiceNotFound", resourceCulture);
            }
        }
        
        internal static string SessionHasExpired {
            get {
                return ResourceManager.GetString("SessionHasExpired", resourceCulture);
            }
        }
        
        internal static string SessionID {
            get {
                return ResourceManager.GetString("SessionID", resourceCulture);
            }
        }
        
        internal static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        internal static string SettingsGroup_WebControl {
            get {
                return ResourceManager.GetString("SettingsGroup_WebControl", resourceCulture);
            }
        }
        
        internal static string StartPortNumMustDeltaEndPort {
            get {
                return ResourceManager.GetString("StartPortNumMustDeltaEndPort", resourceCulture);
            }
        }
        
        internal static string StartPortNumMustLessEndPort {
            get {
                return ResourceManager.GetString("StartPortNumMustLessEndPort", resourceCulture);
            }
        }
        
        internal static string StoredObjectNotLoaded {
            get {
                return ResourceManager.GetString("StoredObjectNotLoaded", resourceCulture);
            }
        }
        
        internal static string StringCannotBeEmpty {
            get {
                return ResourceManager.GetString("StringCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string TemporaryStopped {
            get {
                return ResourceManager.GetString("TemporaryStopped", resourceCulture);
            }
        }

        internal static string ThereIsNoEntryForSpecifiedDataSourceInServerConfiguration {
            get {
                return ResourceManager.GetString("ThereIsNoEntryForSpecifiedDataSourceInServerConfiguration", resourceCulture);
            }
        }
        
        internal static string TrialVersion {
            get {
                return ResourceManager.GetString("TrialVersion", resourceCulture);
            }
        }
        
        internal static string User {
            get {
                return ResourceManager.GetString("User", resourceCulture);
            }
        }
        
        internal static string UserAdd {
            get {
                return ResourceManager.GetString("UserAdd", resourceCulture);
            }
        }
        
        internal static string UserAlreadyExist {
            get {
                return ResourceManager.GetString("UserAlreadyExist", resourceCulture);
            }
        }
        
        internal static string UserEdit {
            get {
                return ResourceManager.GetString("UserEdit", resourceCulture);
            }
        }
        
        internal static string UserNameAlreadyUsed {
            get {
                return ResourceManager.GetString("UserNameAlreadyUsed", resourceCulture);
            }
        }
        
        internal static string UserNameOrPasswordIsInvalid {
            get {
                return ResourceManager.GetString("UserNameOrPasswordIsInvalid", resourceCulture);
            }
        }
        
        internal static string Users {
            get {
                return ResourceManager.GetString("Users", resourceCulture);
            }
        }
        
        internal static string UsersCountSection {
            get {
                return ResourceManager.GetString("UsersCountSection", resourceCulture);
            }
        }
        
        internal static string UserTryingToConnect {
            get {
                return ResourceManager.GetString("UserTryingToConnect", resourceCulture);
            }
        }
        
        internal static string UserTryingToConnectFormat {
            get {
                return ResourceManager.GetString("UserTryingToConnectFormat", resourceCulture);
            }
        }
        
        internal static string Views {
            get {
                return ResourceManager.GetString("Views", resourceCulture);
            }
        }
        
        internal static string WebControlApplicationDisposed {
            get {
                return ResourceManager.GetString("WebControlApplicationDisposed", resourceCulture);
            }
        }
        
        internal static string WebControlProcessOutOfPorts {
            get {
                return ResourceManager.GetString("WebControlProcessOutOfPorts", resourceCulture);
            }
        }
        
        internal static string YesSmall {
            get {
                return ResourceManager.GetString("YesSmall", resourceCulture);
            }
        }
    }
}
