namespace Ralvatix.ObjectModel.Resources {
    internal partial class Strings {
        
        internal static string AttributesGroupFilling {
            get {
                return ResourceManager.GetString("AttributesGroupFilling", resourceCulture);
            }
        }
        
        internal static string AttributesNotSelected {
            get {
                return ResourceManager.GetString("AttributesNotSelected", resourceCulture);
            }
        }
        
        internal static string AttributIsReadOnly {
            get {
                return ResourceManager.GetString("AttributIsReadOnly", resourceCulture);
            }
        }
        
        internal static string AvailableValuesTypeChanged {
            get {
                return ResourceManager.GetString("AvailableValuesTypeChanged", resourceCulture);
            }
        }
        
        internal static string Basic {
            get {
                return ResourceManager.GetString("Basic", resourceCulture);
            }
        }
        
        internal static string Bind_ok {
            get {
                return ResourceManager.GetString("Bind_ok", resourceCulture);
            }
        }
        
        internal static string Binded_attributes {
            get {
                return ResourceManager.GetString("Binded_attributes", resourceCulture);
            }
        }
        
        internal static string BindingNotSet {
            get {
                return ResourceManager.GetString("BindingNotSet", resourceCulture);
            }
        }
        
        internal static string BindingRelative_tree_id_not_equals {
            get {
                return ResourceManager.GetString("BindingRelative_tree_id_not_equals", resourceCulture);
            }
        }
        
        internal static string BindingTitle {
            get {
                return ResourceManager.GetString("BindingTitle", resourceCulture);
            }
        }
        
        internal static string BindIsValid {
            get {
                return ResourceManager.GetString("BindIsValid", resourceCulture);
            }
        }
        
        internal static string BinIsNotValid {
            get {
                return ResourceManager.GetString("BinIsNotValid", resourceCulture);
            }
        }
        
        internal static string Blank {
            get {
                return ResourceManager.GetString("Blank", resourceCulture);
            }
        }
        
        internal static string BooleanFalse {
            get {
                return ResourceManager.GetString("BooleanFalse", resourceCulture);
            }
        }
        
        internal static string BooleanTrue {
            get {
                return ResourceManager.GetString("BooleanTrue", resourceCulture);
            }
        }
        
        internal static string BoundAttributes {
            get {
                return ResourceManager.GetString("BoundAttributes", resourceCulture);
            }
        }
        
        internal static string ByDefault {
            get {
                return ResourceManager.GetString("ByDefault", resourceCulture);
            }
        }
        
        internal static string CanceledOpenProject {
            get {
                return ResourceManager.GetString("CanceledOpenProject", resourceCulture);
            }
        }
        
        internal static string Cannot_copy_file {
            get {
                return ResourceManager.GetString("Cannot_copy_file", resourceCulture);
            }
        }
        
        internal static string Cannot_rename_file {
            get {
                return ResourceManager.GetString("Cannot_rename_file", resourceCulture);
            }
        }
        
        internal static string CanNotBeImported {
            get {
                return ResourceManager.GetString("CanNotBeImported", resourceCulture);
            }
        }
        
        internal static string CannotCastValue {
            get {
                return ResourceManager.GetString("CannotCastValue", resourceCulture);
            }
        }
        
        internal static string CanNotConnectToMasterServer {
            get {
                return ResourceManager.GetString("CanNotConnectToMasterServer", resourceCulture);
            }
        }
        
        internal static string CannotCreateBackup {
            get {
                return ResourceManager.GetString("CannotCreateBackup", resourceCulture);
            }
        }
        
        internal static string CannotEditBindingInLibraryScript {
            get {
                return ResourceManager.GetString("CannotEditBindingInLibraryScript", resourceCulture);
            }
        }
        
        internal static string CannotGetTagDescriptorTable {
            get {
                return ResourceManager.GetString("CannotGetTagDescriptorTable", resourceCulture);
            }
        }
        
        internal static string CannotOpenProject_CopyProtected {
            get {
                return ResourceManager.GetString("CannotOpenProject_CopyProtected", resourceCulture);
            }
        }
        
        internal static string CannotOpenProjectNoPermission {
            get {
                return ResourceManager.GetString("CannotOpenProjectNoPermission", resourceCulture);
            }
        }
        
        internal static string Category {
            get {
                return ResourceManager.GetString("Category", resourceCulture);
            }
        }
        
        internal static string CategoryNotFound {
            get {
                return ResourceManager.GetString("CategoryNotFound", resourceCulture);
            }
        }
        
        internal static string CellCannotBeEmpty {
            get {
                return ResourceManager.GetString("CellCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string Change_password {
            get {
                return ResourceManager.GetString("Change_password", resourceCulture);
            }
        }
        
        internal static string Change_password_desc {
            get {
                return ResourceManager.GetString("Change_password_desc", resourceCulture);
            }
        }
        
        internal static string ChangeBindingOrDataType {
            get {
                return ResourceManager.GetString("ChangeBindingOrDataType", resourceCulture);
            }
        }
        
        internal static string ChangeRateValueAttributeName {
            get {
                return ResourceManager.GetString("ChangeRateValueAttributeName", resourceCulture);
            }
        }
        
        internal static string ChangeRateValueAttributeUserName {
            get {
                return ResourceManager.GetString("ChangeRateValueAttributeUserName", resourceCulture);
            }
        }
        
        internal static string ChangeReservationStatus {
            get {
                return ResourceManager.GetString("ChangeReservationStatus", resourceCulture);
            }
        }
        
        internal static string ChangeServerStatusToMaster {
            get {
                return ResourceManager.GetString("ChangeServerStatusToMaster", resourceCulture);
            }
        }
        
        internal static string CheckConnection {
            get {
                return ResourceManager.GetString("CheckConnection", resourceCulture);
            }
        }
        
        internal static string CheckDataCorrectness {
            get {
                return ResourceManager.GetString("CheckDataCorrectness", resourceCulture);
            }
        }
        
        internal static string CheckedValueName {
            get {
                return ResourceManager.GetString("CheckedValueName", resourceCulture);
            }
        }
        
        internal static string CheckMasterServerFromSlave {
            get {
                return ResourceManager.GetString("CheckMasterServerFromSlave", resourceCulture);
            }
        }
        
        internal static string CheckServerPeriod {
            get {
                return ResourceManager.GetString("CheckServerPeriod", resourceCulture);
            }
        }
        
        internal static string CheckSumOfProjectsNotEquals {
            get {
                return ResourceManager.GetString("CheckSumOfProjectsNotEquals", resourceCulture);
            }
        }
        
        internal static string ClearBindersSelectedTags {
            get {
                return ResourceManager.GetString("ClearBindersSelectedTags", resourceCulture);
            }
        }
        
        internal static string ClientActiveAlarmConditionAcked {
            get {
                return ResourceManager.GetString("ClientActiveAlarmConditionAcked", resourceCulture);
            }
        }
        
        internal static string ClientConditionNotFound {
            get {
                return ResourceManager.GetString("ClientConditionNotFound", resourceCulture);
            }
        }
        
        internal static string CloseFileAndTryAgain {
            get {
                return ResourceManager.GetString("CloseFileAndTryAgain", resourceCulture);
            }
        }
        
        internal static string CloseProject {
            get {
                return ResourceManager.GetString("CloseProject", resourceCulture);
            }
        }
        
        internal static string CloseProjectComplited {
            get {
                return ResourceManager.GetString("CloseProjectComplited", resourceCulture);
            }
        }
        
        internal static string CloseScriptWindow {
            get {
                return ResourceManager.GetString("CloseScriptWindow", resourceCulture);
            }
        }
        
        internal static string CloseSlaveChannel {
            get {
                return ResourceManager.GetString("CloseSlaveChannel", resourceCulture);
            }
        }
        
        internal static string CollectionIsEmpty {
            get {
                return ResourceManager.GetString("CollectionIsEmpty", resourceCulture);
            }
        }
        
        internal static string Column {
            get {
                return ResourceManager.GetString("Column", resourceCulture);
            }
        }
        
        internal static string ColumnNotFound {
            get {
                return ResourceManager.GetString("ColumnNotFound", resourceCulture);
            }
        }
        
        internal static string CombinedAlarmCondition {
            get {
                return ResourceManager.GetString("CombinedAlarmCondition", resourceCulture);
            }
        }
        
        internal static string CombinedCondition {
            get {
                return ResourceManager.GetString("CombinedCondition", resourceCulture);
            }
        }
        
        internal static string CombinedConditionNameForScript {
            get {
                return ResourceManager.GetString("CombinedConditionNameForScript", resourceCulture);
            }
        }
        
        internal static string Comment {
            get {
                return ResourceManager.GetString("Comment", resourceCulture);
            }
        }
        
        internal static string CommentAlarmColumnType {
            get {
                return ResourceManager.GetString("CommentAlarmColumnType", resourceCulture);
            }
        }
        
        internal static string ComnponentIsNotAllowedFeatures {
            get {
                return ResourceManager.GetString("ComnponentIsNotAllowedFeatures", resourceCulture);
            }
        }
        
        internal static string CompactStorage {
            get {
                return ResourceManager.GetString("CompactStorage", resourceCulture);
            }
        }
        
        internal static string CompactStorageDescription {
            get {
                return ResourceManager.GetString("CompactStorageDescription", resourceCulture);
            }
        }
        
        internal static string CompactStorageQuestion {
            get {
                return ResourceManager.GetString("CompactStorageQuestion", resourceCulture);
            }
        }
        
        internal static string ComponentNotFound {
            get {
                return ResourceManager.GetString("ComponentNotFound", resourceCulture);
            }
        }
        
        internal static string ConditionAccessDenied {
            get {
                return ResourceManager.GetString("ConditionAccessDenied", resourceCulture);
            }
        }
        
        internal static string ConditionLocatorsNotFound {
            get {
                return ResourceManager.GetString("ConditionLocatorsNotFound", resourceCulture);
            }
        }
        
        internal static string ConditionNameAlarmColumnType {
            get {
                return ResourceManager.GetString("ConditionNameAlarmColumnType", resourceCulture);
            }
        }
        
        internal static string ConditionNotFound {
            get {
                return ResourceManager.GetString("ConditionNotFound", resourceCulture);
            }
        }
        
        internal static string ConditionNotFoundInEventsDictionary {
            get {
                return ResourceManager.GetString("ConditionNotFoundInEventsDictionary", resourceCulture);
            }
        }
        
        internal static string ConditionNotFoundInObject {
            get {
                return ResourceManager.GetString("ConditionNotFoundInObject", resourceCulture);
            }
        }
        
        internal static string ConditionReferenceToDeletedObject {
            get {
                return ResourceManager.GetString("ConditionReferenceToDeletedObject", resourceCulture);
            }
        }
        
        internal static string ConditionScript {
            get {
                return ResourceManager.GetString("ConditionScript", resourceCulture);
            }
        }
        
        internal static string ConditionScriptHandlerName {
            get {
                return ResourceManager.GetString("ConditionScriptHandlerName", resourceCulture);
            }
        }
        
        internal static string ConditionScriptHandlerNameChanged {
            get {
                return ResourceManager.GetString("ConditionScriptHandlerNameChanged", resourceCulture);
            }
        }
        
        internal static string ConditionSubType_definition {
            get {
                return ResourceManager.GetString("ConditionSubType_definition", resourceCulture);
            }
        }
        
        internal static string ConditionSubType_description {
            get {
                return ResourceManager.GetString("ConditionSubType_description", resourceCulture);
            }
        }
        
        internal static string ConditionSubType_enabled {
            get {
                return ResourceManager.GetString("ConditionSubType_enabled", resourceCulture);
            }
        }
        
        internal static string ConditionSubType_includeBound {
            get {
                return ResourceManager.GetString("ConditionSubType_includeBound", resourceCulture);
            }
        }
        
        internal static string ConditionSubType_levelType {
            get {
                return ResourceManager.GetString("ConditionSubType_levelType", resourceCulture);
            }
        }
        
        internal static string ConditionSubType_levelValue {
            get {
                return ResourceManager.GetString("ConditionSubType_levelValue", resourceCulture);
            }
        }
        
        internal static string ConditionSubType_name {
            get {
                return ResourceManager.GetString("ConditionSubType_name", resourceCulture);
            }
        }
        
        internal static string ConditionSubType_severity {
            get {
                return ResourceManager.GetString("ConditionSubType_severity", resourceCulture);
            }
        }
        
        internal static string ConditionType_acked {
            get {
                return ResourceManager.GetString("ConditionType_acked", resourceCulture);
            }
        }
        
        internal static string ConditionType_ackedCategory {
            get {
                return ResourceManager.GetString("ConditionType_ackedCategory", resourceCulture);
            }
        }
        
        internal static string ConditionType_AckedMessage {
            get {
                return ResourceManager.GetString("ConditionType_AckedMessage", resourceCulture);
            }
        }
        
        internal static string ConditionType_acknowledgeRequired {
            get {
                return ResourceManager.GetString("ConditionType_acknowledgeRequired", resourceCulture);
            }
        }
        
        internal static string ConditionType_acknowledgerID {
            get {
                return ResourceManager.GetString("ConditionType_acknowledgerID", resourceCulture);
            }
        }
        
        internal static string ConditionType_active {
            get {
                return ResourceManager.GetString("ConditionType_active", resourceCulture);
            }
        }
        
        internal static string ConditionType_activeSubConditione {
            get {
                return ResourceManager.GetString("ConditionType_activeSubConditione", resourceCulture);
            }
        }
        
        internal static string ConditionType_attribute {
            get {
                return ResourceManager.GetString("ConditionType_attribute", resourceCulture);
            }
        }
        
        internal static string ConditionType_comment {
            get {
                return ResourceManager.GetString("ConditionType_comment", resourceCulture);
            }
        }
        
        internal static string ConditionType_condLastActive {
            get {
                return ResourceManager.GetString("ConditionType_condLastActive", resourceCulture);
            }
        }
        
        internal static string ConditionType_enabled {
            get {
                return ResourceManager.GetString("ConditionType_enabled", resourceCulture);
            }
        }
        
        internal static string ConditionType_eventCategory {
            get {
                return ResourceManager.GetString("ConditionType_eventCategory", resourceCulture);
            }
        }
        
        internal static string ConditionType_isActiveTrue {
            get {
                return ResourceManager.GetString("ConditionType_isActiveTrue", resourceCulture);
            }
        }
        
        internal static string ConditionType_lastAckTime {
            get {
                return ResourceManager.GetString("ConditionType_lastAckTime", resourceCulture);
            }
        }
        
        internal static string ConditionType_lastInactive {
            get {
                return ResourceManager.GetString("ConditionType_lastInactive", resourceCulture);
            }
        }
        
        internal static string ConditionType_name {
            get {
                return ResourceManager.GetString("ConditionType_name", resourceCulture);
            }
        }
        
        internal static string ConditionType_normalCategory {
            get {
                return ResourceManager.GetString("ConditionType_normalCategory", resourceCulture);
            }
        }
        
        internal static string ConditionType_NormalMessage {
            get {
                return ResourceManager.GetString("ConditionType_NormalMessage", resourceCulture);
            }
        }
        
        internal static string ConditionType_quality {
            get {
                return ResourceManager.GetString("ConditionType_quality", resourceCulture);
            }
        }
        
        internal static string ConditionType_SendEvents {
            get {
                return ResourceManager.GetString("ConditionType_SendEvents", resourceCulture);
            }
        }
        
        internal static string ConditionType_SourceAttribute {
            get {
                return ResourceManager.GetString("ConditionType_SourceAttribute", resourceCulture);
            }
        }
        
        internal static string ConditionType_subConditionTypes {
            get {
                return ResourceManager.GetString("ConditionType_subConditionTypes", resourceCulture);
            }
        }
        
        internal static string ConditionType_subCondLastActive {
            get {
                return ResourceManager.GetString("ConditionType_subCondLastActive", resourceCulture);
            }
        }
        
        internal static string CondLastActive {
            get {
                return ResourceManager.GetString("CondLastActive", resourceCulture);
            }
        }
        
        internal static string CondLastActiveAlarmColumnType {
            get {
                return ResourceManager.GetString("CondLastActiveAlarmColumnType", resourceCulture);
            }
        }
        
        internal static string ConnectCreateSlaveChannel {
            get {
                return ResourceManager.GetString("ConnectCreateSlaveChannel", resourceCulture);
            }
        }
        
        internal static string ConnectionSettings {
            get {
                return ResourceManager.GetString("ConnectionSettings", resourceCulture);
            }
        }
        
        internal static string ConnectionSettingsChanged {
            get {
                return ResourceManager.GetString("ConnectionSettingsChanged", resourceCulture);
            }
        }
        
        internal static string ConnectIPAddressException {
            get {
                return ResourceManager.GetString("ConnectIPAddressException", resourceCulture);
            }
        }
        
        internal static string ConnectorsConfigurationsNotEquals {
            get {
                return ResourceManager.GetString("ConnectorsConfigurationsNotEquals", resourceCulture);
            }
        }
        
        internal static string ConnectPortBusy {
            get {
                return ResourceManager.GetString("ConnectPortBusy", resourceCulture);
            }
        }
        
        internal static string Constant {
            get {
                return ResourceManager.GetString("Constant", resourceCulture);
            }
        }
        
        internal static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        internal static string CopyProtectActivated {
            get {
                return ResourceManager.GetString("CopyProtectActivated", resourceCulture);
            }
        }
        
        internal static string CopyProtectDeactivated {
            get {
                return ResourceManager.GetString("CopyProtectDeactivated", resourceCulture);
            }
        }
        
        internal static string CopyProtectNotActivated {
            get {
                return ResourceManager.GetString("CopyProtectNotActivated", resourceCulture);
            }
        }
        
        internal static string CopyProtectNotDeactivated {
            get {
                return ResourceManager.GetString("CopyProtectNotDeactivated", resourceCulture);
            }
        }
        
        internal static string CorrectProperty {
            get {
                return ResourceManager.GetString("CorrectProperty", resourceCulture);
            }
        }
        
        internal static string CouldnotGetAccessToTheFile {
            get {
                return ResourceManager.GetString("CouldnotGetAccessToTheFile", resourceCulture);
            }
        }
        
        internal static string CouldntGetTaggedObjectPrimaryTreeNode {
            get {
                return ResourceManager.GetString("CouldntGetTaggedObjectPrimaryTreeNode", resourceCulture);
            }
        }
        
        internal static string CouldntGetTaggedObjectRuntime {
            get {
                return ResourceManager.GetString("CouldntGetTaggedObjectRuntime", resourceCulture);
            }
        }
        
        internal static string Create {
            get {
                return ResourceManager.GetString("Create", resourceCulture);
            }
        }
        
        internal static string CreateClientChannelForSlaveMode {
            get {
                return ResourceManager.GetString("CreateClientChannelForSlaveMode", resourceCulture);
            }
        }
        
        internal static string CreateDataBaseProjectStorageError {
            get {
                return ResourceManager.GetString("CreateDataBaseProjectStorageError", resourceCulture);
            }
        }
        
        internal static string CreateNewStorageQuestion {
            get {
                return ResourceManager.GetString("CreateNewStorageQuestion", resourceCulture);
            }
        }
        
        internal static string CreatingConditionType {
            get {
                return ResourceManager.GetString("CreatingConditionType", resourceCulture);
            }
        }
        
        internal static string CreatingConditionTypes {
            get {
                return ResourceManager.GetString("CreatingConditionTypes", resourceCulture);
            }
        }
        
        internal static string CreatingConditionTypesErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingConditionTypesErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string CreatingDataSource {
            get {
                return ResourceManager.GetString("CreatingDataSource", resourceCulture);
            }
        }
        
        internal static string CreatingDataSourceErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingDataSourceErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string CreatingDataSources {
            get {
                return ResourceManager.GetString("CreatingDataSources", resourceCulture);
            }
        }
        
        internal static string CreatingLibObj {
            get {
                return ResourceManager.GetString("CreatingLibObj", resourceCulture);
            }
        }
        
        internal static string CreatingLibObjs {
            get {
                return ResourceManager.GetString("CreatingLibObjs", resourceCulture);
            }
        }
        
        internal static string CreatingLibTabs {
            get {
                return ResourceManager.GetString("CreatingLibTabs", resourceCulture);
            }
        }
        
        internal static string CreatingLibTag {
            get {
                return ResourceManager.GetString("CreatingLibTag", resourceCulture);
            }
        }
        
        internal static string CreatingLibTags {
            get {
                return ResourceManager.GetString("CreatingLibTags", resourceCulture);
            }
        }
        
        internal static string CreatingLibTagsErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingLibTagsErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string CreatingLibView {
            get {
                return ResourceManager.GetString("CreatingLibView", resourceCulture);
            }
        }
        
        internal static string CreatingLibViews {
            get {
                return ResourceManager.GetString("CreatingLibViews", resourceCulture);
            }
        }
        
        internal static string CreatingLibViewsErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingLibViewsErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string CreatingLimitOfParameters {
            get {
                return ResourceManager.GetString("CreatingLimitOfParameters", resourceCulture);
            }
        }
        
        internal static string CreatingNotificationEmail {
            get {
                return ResourceManager.GetString("CreatingNotificationEmail", resourceCulture);
            }
        }
        
        internal static string CreatingNotificationEmails {
            get {
                return ResourceManager.GetString("CreatingNotificationEmails", resourceCulture);
            }
        }
        
        internal static string CreatingNotificationEmailsErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingNotificationEmailsErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string CreatingNotificationSMS {
            get {
                return ResourceManager.GetString("CreatingNotificationSMS", resourceCulture);
            }
        }
        
        internal static string CreatingNotificationSMSErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingNotificationSMSErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string CreatingNotificationSound {
            get {
                return ResourceManager.GetString("CreatingNotificationSound", resourceCulture);
            }
        }
        
        internal static string CreatingNotificationSounds {
            get {
                return ResourceManager.GetString("CreatingNotificationSounds", resourceCulture);
            }
        }
        
        internal static string CreatingNotificationSoundsErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingNotificationSoundsErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string CreatingObject {
            get {
                return ResourceManager.GetString("CreatingObject", resourceCulture);
            }
        }
        
        internal static string CreatingObjectOnLibraryObject {
            get {
                return ResourceManager.GetString("CreatingObjectOnLibraryObject", resourceCulture);
            }
        }
        
        internal static string CreatingObjects {
            get {
                return ResourceManager.GetString("CreatingObjects", resourceCulture);
            }
        }
        
        internal static string CreatingObjectsErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingObjectsErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string CreatingParameters {
            get {
                return ResourceManager.GetString("CreatingParameters", resourceCulture);
            }
        }
        
        internal static string CreatingScript {
            get {
                return ResourceManager.GetString("CreatingScript", resourceCulture);
            }
        }
        
        internal static string CreatingScripts {
            get {
                return ResourceManager.GetString("CreatingScripts", resourceCulture);
            }
        }
        
        internal static string CreatingScriptsDescErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingScriptsDescErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string CreatingStorageDataBase {
            get {
                return ResourceManager.GetString("CreatingStorageDataBase", resourceCulture);
            }
        }
        
        internal static string CreatingTag {
            get {
                return ResourceManager.GetString("CreatingTag", resourceCulture);
            }
        }
        
        internal static string CreatingTags {
            get {
                return ResourceManager.GetString("CreatingTags", resourceCulture);
            }
        }
        
        internal static string CreatingTypeTagErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingTypeTagErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string CsvFileNameEditor_Filter {
            get {
                return ResourceManager.GetString("CsvFileNameEditor_Filter", resourceCulture);
            }
        }
        
        internal static string CurrentBind {
            get {
                return ResourceManager.GetString("CurrentBind", resourceCulture);
            }
        }
        
        internal static string CurrentGlobalTypeVisibility {
            get {
                return ResourceManager.GetString("CurrentGlobalTypeVisibility", resourceCulture);
            }
        }
        
        internal static string CurrentProjectTypeVisibility {
            get {
                return ResourceManager.GetString("CurrentProjectTypeVisibility", resourceCulture);
            }
        }
        
        internal static string CurrentWorkingStatus {
            get {
                return ResourceManager.GetString("CurrentWorkingStatus", resourceCulture);
            }
        }
        
        internal static string Data {
            get {
                return ResourceManager.GetString("Data", resourceCulture);
            }
        }
        
        internal static string DataBaseConnections {
            get {
                return ResourceManager.GetString("DataBaseConnections", resourceCulture);
            }
        }
        
        internal static string DataError {
            get {
                return ResourceManager.GetString("DataError", resourceCulture);
            }
        }
        
        internal static string DataExchange_category {
            get {
                return ResourceManager.GetString("DataExchange_category", resourceCulture);
            }
        }
        
        internal static string DataExchangeStrategyByChanging_type_name {
            get {
                return ResourceManager.GetString("DataExchangeStrategyByChanging_type_name", resourceCulture);
            }
        }
        
        internal static string DataExchangeStrategyByChangingWithInterval_type_name {
            get {
                return ResourceManager.GetString("DataExchangeStrategyByChangingWithInterval_type_name", resourceCulture);
            }
        }
        
        internal static string DataSourceColumnsNotSet {
            get {
                return ResourceManager.GetString("DataSourceColumnsNotSet", resourceCulture);
            }
        }
        
        internal static string DataSourceDescriptorQuerySchemaError {
            get {
                return ResourceManager.GetString("DataSourceDescriptorQuerySchemaError", resourceCulture);
            }
        }
        
        internal static string DataSourceEditorNotFound {
            get {
                return ResourceManager.GetString("DataSourceEditorNotFound", resourceCulture);
            }
        }
        
        internal static string DataSourceField {
            get {
                return ResourceManager.GetString("DataSourceField", resourceCulture);
            }
        }
        
        internal static string DataSourceLabel {
            get {
                return ResourceManager.GetString("DataSourceLabel", resourceCulture);
            }
        }
        
        internal static string DataSourceNotFound {
            get {
                return ResourceManager.GetString("DataSourceNotFound", resourceCulture);
            }
        }
        
        internal static string DataSources {
            get {
                return ResourceManager.GetString("DataSources", resourceCulture);
            }
        }
        
        internal static string DataSourcesCollection {
            get {
                return ResourceManager.GetString("DataSourcesCollection", resourceCulture);
            }
        }
        
        internal static string DataSourcesCollection_description {
            get {
                return ResourceManager.GetString("DataSourcesCollection_description", resourceCulture);
            }
        }
        
        internal static string DataSourceScriptError {
            get {
                return ResourceManager.GetString("DataSourceScriptError", resourceCulture);
            }
        }
        
        internal static string DataSourcesProviderNotFound {
            get {
                return ResourceManager.GetString("DataSourcesProviderNotFound", resourceCulture);
            }
        }
        
        internal static string DataSourceTagDescriptorNotFound {
            get {
                return ResourceManager.GetString("DataSourceTagDescriptorNotFound", resourceCulture);
            }
        }
        
        internal static string DataSourceTroubleDetails {
            get {
                return ResourceManager.GetString("DataSourceTroubleDetails", resourceCulture);
            }
        }
        
        internal static string DataSourceTroubleDetailsNullReference {
            get {
                return ResourceManager.GetString("DataSourceTroubleDetailsNullReference", resourceCulture);
            }
        }
        
        internal static string DataTypeNotSupported {
            get {
                return ResourceManager.GetString("DataTypeNotSupported", resourceCulture);
            }
        }
        
        internal static string DataTypeOfParameterWillChange {
            get {
                return ResourceManager.GetString("DataTypeOfParameterWillChange", resourceCulture);
            }
        }
        
        internal static string Default {
            get {
                return ResourceManager.GetString("Default", resourceCulture);
            }
        }
        
        internal static string DefaultAttributeName {
            get {
                return ResourceManager.GetString("DefaultAttributeName", resourceCulture);
            }
        }
        
        internal static string DefaultAttributeType {
            get {
                return ResourceManager.GetString("DefaultAttributeType", resourceCulture);
            }
        }
        
        internal static string DefaultEventCategory {
            get {
                return ResourceManager.GetString("DefaultEventCategory", resourceCulture);
            }
        }
        
        internal static string DefaultParameterValueLabel {
            get {
                return ResourceManager.GetString("DefaultParameterValueLabel", resourceCulture);
            }
        }
        
        internal static string DefaultParameterValueLabelName {
            get {
                return ResourceManager.GetString("DefaultParameterValueLabelName", resourceCulture);
            }
        }
        
        internal static string DefaultParameterValueName {
            get {
                return ResourceManager.GetString("DefaultParameterValueName", resourceCulture);
            }
        }
        
        internal static string DefaultSettings {
            get {
                return ResourceManager.GetString("DefaultSettings", resourceCulture);
            }
        }
        
        internal static string DefaultSMSOptionsName {
            get {
                return ResourceManager.GetString("DefaultSMSOptionsName", resourceCulture);
            }
        }
        
        internal static string DefaultValueAsString {
            get {
                return ResourceManager.GetString("DefaultValueAsString", resourceCulture);
            }
        }
        
        internal static string DefaultValueAsString_description {
            get {
                return ResourceManager.GetString("DefaultValueAsString_description", resourceCulture);
            }
        }
        
        internal static string DefaultValueNotFoundInAvailableList {
            get {
                return ResourceManager.GetString("DefaultValueNotFoundInAvailableList", resourceCulture);
            }
        }
        
        internal static string DefaultValueTypeChanged {
            get {
                return ResourceManager.GetString("DefaultValueTypeChanged", resourceCulture);
            }
        }
        
        internal static string DefaulValue_additional {
            get {
                return ResourceManager.GetString("DefaulValue_additional", resourceCulture);
            }
        }
        
        internal static string DefaulValue_additional_description {
            get {
                return ResourceManager.GetString("DefaulValue_additional_description", resourceCulture);
            }
        }
        
        internal static string Definition {
            get {
                return ResourceManager.GetString("Definition", resourceCulture);
            }
        }
        
        internal static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        internal static string Delete_link_question {
            get {
                return ResourceManager.GetString("Delete_link_question", resourceCulture);
            }
        }
        
        internal static string DeleteAttributeLocatorQuestion {
            get {
                return ResourceManager.GetString("DeleteAttributeLocatorQuestion", resourceCulture);
            }
        }
        
        internal static string DeleteAttributes {
            get {
                return ResourceManager.GetString("DeleteAttributes", resourceCulture);
            }
        }
        
        internal static string DeleteAttributesQuestion {
            get {
                return ResourceManager.GetString("DeleteAttributesQuestion", resourceCulture);
            }
        }
        
        internal static string DeleteConditions {
            get {
                return ResourceManager.GetString("DeleteConditions", resourceCulture);
            }
        }
        
        internal static string DeleteConditionsQuestion {
            get {
                return ResourceManager.GetString("DeleteConditionsQuestion", resourceCulture);
            }
        }
        
        internal static string DeleteHandlersQuestion {
            get {
                return ResourceManager.GetString("DeleteHandlersQuestion", resourceCulture);
            }
        }
        
        internal static string DeleteItem {
            get {
                return ResourceManager.GetString("DeleteItem", resourceCulture);
            }
        }
        
        internal static string DeleteOperation {
            get {
                return ResourceManager.GetString("DeleteOperation", resourceCulture);
            }
        }
        
        internal static string DeleteScript {
            get {
                return ResourceManager.GetString("DeleteScript", resourceCulture);
            }
        }
        
        internal static string DeleteSubConditions {
            get {
                return ResourceManager.GetString("DeleteSubConditions", resourceCulture);
            }
        }
    }
}
