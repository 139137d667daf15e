/*
 * Looks up registration values for the running host by mapping each RegInfoEnum member to a fixed
 * dotted key and reading that key from the RegistrationInformation held by
 * ApplicationHost.Instance. GetRegistrationInformationParameter is the only entry point, and it
 * reads ApplicationHost.Instance on every call, so results follow whatever registration data the
 * host holds at that moment. No parsing is done: counts and flags come back as the raw strings
 * stored under their keys.
 */
namespace Ralvatix.Tools.HostFramework
{
    /// <summary>
    /// Вспомогательный класс для работы с информацией о регистрации.
    /// </summary>
    public static class RegistrationInformationHelper
    {
        #region Методы

        /// <summary>
        /// Метод для получения значения параметра регистрационной информации.
        /// </summary>
        /// <param name="param">Параметр регистрационной информации, который необходимо получить.</param>
        /// <returns>
        /// Значение параметра или пустая строка, если параметр неизвестен.
        /// </returns>
        public static string GetRegistrationInformationParameter(RegInfoEnum param)
        {
            // Fetched before the switch, so the host instance and its RegistrationInformation are
            // dereferenced even for a parameter that no case handles.
            RegistrationInformation registrationInformation = ApplicationHost.Instance.RegistrationInformation;
            // Stays empty when param matches no case below, for example an integer cast to
            // RegInfoEnum outside the listed members; callers then get an empty string rather than
            // an exception.
            string value = string.Empty;

            // Each case passes one literal key to Value, and most keys follow the pattern
            // Area.Property, so TagsCount reads "Tags.Count"; a new enum member returns empty
            // until a case with its key is added here.
            switch (param)
            {
                case RegInfoEnum.ExporterEnabled:
                    value = registrationInformation.Value("Exporter.Enabled");
                    break;
                case RegInfoEnum.TagsCount:
                    value = registrationInformation.Value("Tags.Count");
                    break;
                case RegInfoEnum.OPCHDAConnectorEnabled:
                    value = registrationInformation.Value("OPCHDAConnector.Enabled");
                    break;
                case RegInfoEnum.WideTrackConnectorEnabled:
                    value = registrationInformation.Value("WideTrackConnector.Enabled");
                    break;
                case RegInfoEnum.SQLConnectorEnabled:
                    value = registrationInformation.Value("SQLConnector.Enabled");
                    break;
                case RegInfoEnum.ProjectRemoteControlEnabled:
                    value = registrationInformation.Value("Project.RemoteControlEnabled");
                    break;
                case RegInfoEnum.ProjectRemoteAccessEnabled:
                    value = registrationInformation.Value("Project.RemoteAccessEnabled");
                    break;
                case RegInfoEnum.WebControlRemoteControlEnabled:
                    value = registrationInformation.Value("WebControl.RemoteControlEnabled");
                    break;
                case RegInfoEnum.WebControlSessions:
                    value = registrationInformation.Value("WebControl.Sessions");
                    break;
                case RegInfoEnum.ReportsEnabled:
                    value = registrationInformation.Value("Reports.Enabled");
                    break;
                case RegInfoEnum.OPCAEConnectorEnabled:
                    value = registrationInformation.Value("OPCAEConnector.Enabled");
                    break;
                // ProjectID, Version, KeyNumber, LicenseData and Name use bare keys with no area
                // prefix.
                case RegInfoEnum.ProjectID:
                    value = registrationInformation.Value("ProjectID");
                    break;
                case RegInfoEnum.Version:
                    value = registrationInformation.Value("Version");
                    break;
                // Server and client terminal session counts sit under separate keys and are
                // returned unparsed.
                case RegInfoEnum.TerminalServerSessions:
                    value = registrationInformation.Value("Terminal.ServerSessions");
                    break;
                case RegInfoEnum.TerminalClientSessions:
                    value = registrationInformation.Value("Terminal.ClientSessions");
                    break;
                case RegInfoEnum.WebServiceClient:
                    value = registrationInformation.Value("WebService.Client");
                    break;
                case RegInfoEnum.NotificationsSms:
                    value = registrationInformation.Value("Notifications.Sms");
                    break;
                case RegInfoEnum.OPCDAConnectorEnabled:
                    value = registrationInformation.Value("OPCDAConnector.Enabled");
                    break;
                case RegInfoEnum.KeyNumber:
                    value = registrationInformation.Value("KeyNumber");
                    break;
                // KeyOn is the one member whose key does not echo its name: it reads "Key", not
                // "Key.On" or "KeyOn".
                case RegInfoEnum.KeyOn:
                    value = registrationInformation.Value("Key");
                    break;
                case RegInfoEnum.LicenseData:
                    value = registrationInformation.Value("LicenseData");
                    break;
                case RegInfoEnum.Name:
                    value = registrationInformation.Value("Name");
                    break;
                case RegInfoEnum.Exporter80020Enabled:
                    value = registrationInformation.Value("Exporter80020.Enabled");
                    break;
                case RegInfoEnum.DBHistoryStorageEnabled:
                    value = registrationInformation.Value("DBHistoryStorage.Enabled");
                    break;
            }

            // Whatever Value returned for the matched key is passed on unchanged, with no trimming
            // or conversion.
            return value;
        }

        #endregion
    }
}
