namespace Ralvatix.ObjectModel.OPCDAConnector.Resources {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.ObjectModel.OPCDAConnector.Resources.Strings", typeof(Strings).Assembly);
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
        
        internal static string AddUnlicensedTagsQuestion {
            get {
                return ResourceManager.GetString("AddUnlicensedTagsQuestion", resourceCulture);
            }
        }
        
        internal static string ApplyDataToConnector {
            get {
                return ResourceManager.GetString("ApplyDataToConnector", resourceCulture);
            }
        }
        
        internal static string AttemptsToReinitializeServer {
            get {
                return ResourceManager.GetString("AttemptsToReinitializeServer", resourceCulture);
            }
        }
        
        internal static string Attribute {
            get {
                return ResourceManager.GetString("Attribute", resourceCulture);
            }
        }
        
        internal static string CheckServerPeriod {
            get {
                return ResourceManager.GetString("CheckServerPeriod", resourceCulture);
            }
        }
        
        internal static string Computer {
            get {
                return ResourceManager.GetString("Computer", resourceCulture);
            }
        }
        
        internal static string CreateGroup {
            get {
                return ResourceManager.GetString("CreateGroup", resourceCulture);
            }
        }
        
        internal static string CreateGroupDescription {
            get {
                return ResourceManager.GetString("CreateGroupDescription", resourceCulture);
            }
        }
        
        internal static string CreatingOPCDAConnectorsErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingOPCDAConnectorsErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string CreatingOPCDAConnetor {
            get {
                return ResourceManager.GetString("CreatingOPCDAConnetor", resourceCulture);
            }
        }
        
        internal static string CreatingOPCDAConnetors {
            get {
                return ResourceManager.GetString("CreatingOPCDAConnetors", resourceCulture);
            }
        }
        
        internal static string DataSourceType {
            get {
                return ResourceManager.GetString("DataSourceType", resourceCulture);
            }
        }
        
        internal static string DeadBand {
            get {
                return ResourceManager.GetString("DeadBand", resourceCulture);
            }
        }
        
        internal static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        internal static string EditOPCDAConnectorDescription {
            get {
                return ResourceManager.GetString("EditOPCDAConnectorDescription", resourceCulture);
            }
        }
        
        internal static string EditTags {
            get {
                return ResourceManager.GetString("EditTags", resourceCulture);
            }
        }
        
        internal static string EditTagsOPCDAConnectorDescription {
            get {
                return ResourceManager.GetString("EditTagsOPCDAConnectorDescription", resourceCulture);
            }
        }
        
        internal static string EnableToShowTagNamesChangeDialogs {
            get {
                return ResourceManager.GetString("EnableToShowTagNamesChangeDialogs", resourceCulture);
            }
        }
        
        internal static string EnableToShowTagNamesChangeDialogsTooltip {
            get {
                return ResourceManager.GetString("EnableToShowTagNamesChangeDialogsTooltip", resourceCulture);
            }
        }
        
        internal static string EnterGroupName {
            get {
                return ResourceManager.GetString("EnterGroupName", resourceCulture);
            }
        }
        
        internal static string EnterUniqueGroupName {
            get {
                return ResourceManager.GetString("EnterUniqueGroupName", resourceCulture);
            }
        }
        
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }
        
        internal static string ErrorsWhenCheckPreviousTags {
            get {
                return ResourceManager.GetString("ErrorsWhenCheckPreviousTags", resourceCulture);
            }
        }
        
        internal static string ErrorWhenNotReserveManagerAttributeValueExchange {
            get {
                return ResourceManager.GetString("ErrorWhenNotReserveManagerAttributeValueExchange", resourceCulture);
            }
        }
        
        internal static string FailedToGetOPCDAGroup {
            get {
                return ResourceManager.GetString("FailedToGetOPCDAGroup", resourceCulture);
            }
        }
        
        internal static string FailedToGetOPCDAGroupRuntime {
            get {
                return ResourceManager.GetString("FailedToGetOPCDAGroupRuntime", resourceCulture);
            }
        }
        
        internal static string FailedToGetTaggedObjectPrimaryTreeNode {
            get {
                return ResourceManager.GetString("FailedToGetTaggedObjectPrimaryTreeNode", resourceCulture);
            }
        }
        
        internal static string InitializationInterval {
            get {
                return ResourceManager.GetString("InitializationInterval", resourceCulture);
            }
        }
        
        internal static string InvalidDeadBandInterval {
            get {
                return ResourceManager.GetString("InvalidDeadBandInterval", resourceCulture);
            }
        }
        
        internal static string InvalidInitializationInterval {
            get {
                return ResourceManager.GetString("InvalidInitializationInterval", resourceCulture);
            }
        }
        
        internal static string InvalidRefreshAttributesInterval {
            get {
                return ResourceManager.GetString("InvalidRefreshAttributesInterval", resourceCulture);
            }
        }
        
        internal static string InvalidRefreshInterval {
            get {
                return ResourceManager.GetString("InvalidRefreshInterval", resourceCulture);
            }
        }
        
        internal static string IsAsyncRead {
            get {
                return ResourceManager.GetString("IsAsyncRead", resourceCulture);
            }
        }
        
        internal static string IsConnectedOnStart {
            get {
                return ResourceManager.GetString("IsConnectedOnStart", resourceCulture);
            }
        }
        
        internal static string IsDeleteNoActiveGroup {
            get {
                return ResourceManager.GetString("IsDeleteNoActiveGroup", resourceCulture);
            }
        }
        
        internal static string IsError {
            get {
                return ResourceManager.GetString("IsError", resourceCulture);
            }
        }
        
        internal static string IsInitialRefreshAttributesEnabled {
            get {
                return ResourceManager.GetString("IsInitialRefreshAttributesEnabled", resourceCulture);
            }
        }
        
        internal static string IsOpenNameChangeDialog {
            get {
                return ResourceManager.GetString("IsOpenNameChangeDialog", resourceCulture);
            }
        }
        
        internal static string IsRefreshAttributesEnabled {
            get {
                return ResourceManager.GetString("IsRefreshAttributesEnabled", resourceCulture);
            }
        }
        
        internal static string IsRefreshEnabled {
            get {
                return ResourceManager.GetString("IsRefreshEnabled", resourceCulture);
            }
        }
        
        internal static string IsStart {
            get {
                return ResourceManager.GetString("IsStart", resourceCulture);
            }
        }
        
        internal static string IsWriteWithoutSave {
            get {
                return ResourceManager.GetString("IsWriteWithoutSave", resourceCulture);
            }
        }
        
        internal static string LangId {
            get {
                return ResourceManager.GetString("LangId", resourceCulture);
            }
        }
        
        internal static string LastTagNamePart {
            get {
                return ResourceManager.GetString("LastTagNamePart", resourceCulture);
            }
        }
        
        internal static string LicenseDescription {
            get {
                return ResourceManager.GetString("LicenseDescription", resourceCulture);
            }
        }
        
        internal static string MustEnterServerName {
            get {
                return ResourceManager.GetString("MustEnterServerName", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string NewOPCDAConnectorWizardCategory {
            get {
                return ResourceManager.GetString("NewOPCDAConnectorWizardCategory", resourceCulture);
            }
        }
        
        internal static string NewOPCDAConnectorWizardDescription {
            get {
                return ResourceManager.GetString("NewOPCDAConnectorWizardDescription", resourceCulture);
            }
        }
        
        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        
        internal static string NotUsed {
            get {
                return ResourceManager.GetString("NotUsed", resourceCulture);
            }
        }
        
        internal static string OPCDAConnector {
            get {
                return ResourceManager.GetString("OPCDAConnector", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorAttemptsToReinitializeServer {
            get {
                return ResourceManager.GetString("OPCDAConnectorAttemptsToReinitializeServer", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorAttemptsToReinitializeServerChanged {
            get {
                return ResourceManager.GetString("OPCDAConnectorAttemptsToReinitializeServerChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorCheckServerPeriod {
            get {
                return ResourceManager.GetString("OPCDAConnectorCheckServerPeriod", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorCheckServerPeriodChanged {
            get {
                return ResourceManager.GetString("OPCDAConnectorCheckServerPeriodChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorComputerChanged {
            get {
                return ResourceManager.GetString("OPCDAConnectorComputerChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorComputerName {
            get {
                return ResourceManager.GetString("OPCDAConnectorComputerName", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorGettingData {
            get {
                return ResourceManager.GetString("OPCDAConnectorGettingData", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorHaveInvalidTags {
            get {
                return ResourceManager.GetString("OPCDAConnectorHaveInvalidTags", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorIsOpenNameChangeDialog {
            get {
                return ResourceManager.GetString("OPCDAConnectorIsOpenNameChangeDialog", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorIsOpenNameChangeDialogChanged {
            get {
                return ResourceManager.GetString("OPCDAConnectorIsOpenNameChangeDialogChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorNonoperability {
            get {
                return ResourceManager.GetString("OPCDAConnectorNonoperability", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorNonOperabilityStatus {
            get {
                return ResourceManager.GetString("OPCDAConnectorNonOperabilityStatus", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorNotRefreshData {
            get {
                return ResourceManager.GetString("OPCDAConnectorNotRefreshData", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorObjectName {
            get {
                return ResourceManager.GetString("OPCDAConnectorObjectName", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorQueryAttributeValuesFromMaster {
            get {
                return ResourceManager.GetString("OPCDAConnectorQueryAttributeValuesFromMaster", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorReStartGroups {
            get {
                return ResourceManager.GetString("OPCDAConnectorReStartGroups", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorServerDescription {
            get {
                return ResourceManager.GetString("OPCDAConnectorServerDescription", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorServerDescriptionChanged {
            get {
                return ResourceManager.GetString("OPCDAConnectorServerDescriptionChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorServerId {
            get {
                return ResourceManager.GetString("OPCDAConnectorServerId", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorServerIdChanged {
            get {
                return ResourceManager.GetString("OPCDAConnectorServerIdChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorServerName {
            get {
                return ResourceManager.GetString("OPCDAConnectorServerName", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorServerNameChanged {
            get {
                return ResourceManager.GetString("OPCDAConnectorServerNameChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorSettings {
            get {
                return ResourceManager.GetString("OPCDAConnectorSettings", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorSettingsChanged {
            get {
                return ResourceManager.GetString("OPCDAConnectorSettingsChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorStopGettingData {
            get {
                return ResourceManager.GetString("OPCDAConnectorStopGettingData", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorTagNamesChangeSettingsChanged {
            get {
                return ResourceManager.GetString("OPCDAConnectorTagNamesChangeSettingsChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAConnectorUpdateTags {
            get {
                return ResourceManager.GetString("OPCDAConnectorUpdateTags", resourceCulture);
            }
        }
        
        internal static string OPCDAGroup {
            get {
                return ResourceManager.GetString("OPCDAGroup", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupControlName {
            get {
                return ResourceManager.GetString("OPCDAGroupControlName", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupDataSourceType {
            get {
                return ResourceManager.GetString("OPCDAGroupDataSourceType", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupDataSourceTypeChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupDataSourceTypeChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupDeadBand {
            get {
                return ResourceManager.GetString("OPCDAGroupDeadBand", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupDeadBandChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupDeadBandChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupInitializationInterval {
            get {
                return ResourceManager.GetString("OPCDAGroupInitializationInterval", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupInitializationIntervalChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupInitializationIntervalChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsAsyncRead {
            get {
                return ResourceManager.GetString("OPCDAGroupIsAsyncRead", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsAsyncReadChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupIsAsyncReadChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsDeleteNoActiveGroup {
            get {
                return ResourceManager.GetString("OPCDAGroupIsDeleteNoActiveGroup", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsDeleteNoActiveGroupChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupIsDeleteNoActiveGroupChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsInitialRefreshAttributesEnabled {
            get {
                return ResourceManager.GetString("OPCDAGroupIsInitialRefreshAttributesEnabled", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsInitialRefreshAttributesEnabledChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupIsInitialRefreshAttributesEnabledChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsIsRefreshAttributesEnabled {
            get {
                return ResourceManager.GetString("OPCDAGroupIsIsRefreshAttributesEnabled", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsRefreshAttributesEnabledChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupIsRefreshAttributesEnabledChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsRefreshEnabled {
            get {
                return ResourceManager.GetString("OPCDAGroupIsRefreshEnabled", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsRefreshEnabledChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupIsRefreshEnabledChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsWriteWithoutSave {
            get {
                return ResourceManager.GetString("OPCDAGroupIsWriteWithoutSave", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupIsWriteWithoutSaveChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupIsWriteWithoutSaveChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupLangId {
            get {
                return ResourceManager.GetString("OPCDAGroupLangId", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupLangIdChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupLangIdChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupName {
            get {
                return ResourceManager.GetString("OPCDAGroupName", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupReadAttributesInterval {
            get {
                return ResourceManager.GetString("OPCDAGroupReadAttributesInterval", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupReadAttributesIntervalChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupReadAttributesIntervalChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupReadInterval {
            get {
                return ResourceManager.GetString("OPCDAGroupReadInterval", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupReadIntervalChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupReadIntervalChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupReserveTimerPeriod {
            get {
                return ResourceManager.GetString("OPCDAGroupReserveTimerPeriod", resourceCulture);
            }
        }
        
        internal static string OPCDAGroupReserveTimerPeriodChanged {
            get {
                return ResourceManager.GetString("OPCDAGroupReserveTimerPeriodChanged", resourceCulture);
            }
        }
        
        internal static string OPCDAServerControlName {
            get {
                return ResourceManager.GetString("OPCDAServerControlName", resourceCulture);
            }
        }
        
        internal static string OPCDAServerId {
            get {
                return ResourceManager.GetString("OPCDAServerId", resourceCulture);
            }
        }
        
        internal static string OPCDAServerName {
            get {
                return ResourceManager.GetString("OPCDAServerName", resourceCulture);
            }
        }
        
        internal static string OPCDATagDescriptor {
            get {
                return ResourceManager.GetString("OPCDATagDescriptor", resourceCulture);
            }
        }
        
        internal static string OPCItemId {
            get {
                return ResourceManager.GetString("OPCItemId", resourceCulture);
            }
        }
        
        internal static string OPCItemIdDescription {
            get {
                return ResourceManager.GetString("OPCItemIdDescription", resourceCulture);
            }
        }
        
        internal static string OPCTagsOverflow {
            get {
                return ResourceManager.GetString("OPCTagsOverflow", resourceCulture);
            }
        }
        
        internal static string PreventConvertTypes {
            get {
                return ResourceManager.GetString("PreventConvertTypes", resourceCulture);
            }
        }
        
        internal static string Property {
            get {
                return ResourceManager.GetString("Property", resourceCulture);
            }
        }
        
        internal static string Quality {
            get {
                return ResourceManager.GetString("Quality", resourceCulture);
            }
        }
        
        internal static string QualityN {
            get {
                return ResourceManager.GetString("QualityN", resourceCulture);
            }
        }
        
        internal static string ReadAttributesInterval {
            get {
                return ResourceManager.GetString("ReadAttributesInterval", resourceCulture);
            }
        }
        
        internal static string ReadInterval {
            get {
                return ResourceManager.GetString("ReadInterval", resourceCulture);
            }
        }
        
        internal static string ReinitializationControlName {
            get {
                return ResourceManager.GetString("ReinitializationControlName", resourceCulture);
            }
        }
        
        internal static string RemoveOldTags {
            get {
                return ResourceManager.GetString("RemoveOldTags", resourceCulture);
            }
        }
        
        internal static string ReserveTimerPeriod {
            get {
                return ResourceManager.GetString("ReserveTimerPeriod", resourceCulture);
            }
        }
        
        internal static string ServerDescription {
            get {
                return ResourceManager.GetString("ServerDescription", resourceCulture);
            }
        }
        
        internal static string ServerId {
            get {
                return ResourceManager.GetString("ServerId", resourceCulture);
            }
        }
        
        internal static string ServerName {
            get {
                return ResourceManager.GetString("ServerName", resourceCulture);
            }
        }
        
        internal static string TagName {
            get {
                return ResourceManager.GetString("TagName", resourceCulture);
            }
        }
        
        internal static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        internal static string TypeId {
            get {
                return ResourceManager.GetString("TypeId", resourceCulture);
            }
        }
        
        internal static string TypeIdDescription {
            get {
                return ResourceManager.GetString("TypeIdDescription", resourceCulture);
            }
        }
        
        internal static string UnknownSerializeVersion {
            get {
                return ResourceManager.GetString("UnknownSerializeVersion", resourceCulture);
            }
        }
        
        internal static string Used {
            get {
                return ResourceManager.GetString("Used", resourceCulture);
            }
        }
        
        internal static string ValidateConnectorTags {
            get {
                return ResourceManager.GetString("ValidateConnectorTags", resourceCulture);
            }
        }
        
        internal static string ValidateTags {
            get {
                return ResourceManager.GetString("ValidateTags", resourceCulture);
            }
        }
        
        internal static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        internal static string WriteError {
            get {
                return ResourceManager.GetString("WriteError", resourceCulture);
            }
        }
        
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
