namespace Ralvatix.ObjectModel.Resources {
    internal partial class Strings {
        
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        internal static string Description_ColumnHeaderText {
            get {
                return ResourceManager.GetString("Description_ColumnHeaderText", resourceCulture);
            }
        }
        
        internal static string Description_ColumnWidht {
            get {
                return ResourceManager.GetString("Description_ColumnWidht", resourceCulture);
            }
        }
        
        internal static string Description_WebManager {
            get {
                return ResourceManager.GetString("Description_WebManager", resourceCulture);
            }
        }
        
        internal static string Description_WebServices {
            get {
                return ResourceManager.GetString("Description_WebServices", resourceCulture);
            }
        }
        
        internal static string DestinationTagRegex {
            get {
                return ResourceManager.GetString("DestinationTagRegex", resourceCulture);
            }
        }
        
        internal static string DestinationTagRegex_description {
            get {
                return ResourceManager.GetString("DestinationTagRegex_description", resourceCulture);
            }
        }
        
        internal static string DevEnv {
            get {
                return ResourceManager.GetString("DevEnv", resourceCulture);
            }
        }
        
        internal static string DialogIsReadOnly {
            get {
                return ResourceManager.GetString("DialogIsReadOnly", resourceCulture);
            }
        }
        
        internal static string DiapasonAttributeName {
            get {
                return ResourceManager.GetString("DiapasonAttributeName", resourceCulture);
            }
        }
        
        internal static string DiapasonAttributeUserName {
            get {
                return ResourceManager.GetString("DiapasonAttributeUserName", resourceCulture);
            }
        }
        
        internal static string DictinaryEventGroupNotFound {
            get {
                return ResourceManager.GetString("DictinaryEventGroupNotFound", resourceCulture);
            }
        }
        
        internal static string DictinaryEventNotFound {
            get {
                return ResourceManager.GetString("DictinaryEventNotFound", resourceCulture);
            }
        }
        
        internal static string DictinaryEventTypeNotFound {
            get {
                return ResourceManager.GetString("DictinaryEventTypeNotFound", resourceCulture);
            }
        }
        
        internal static string DictinarySeverityNotFound {
            get {
                return ResourceManager.GetString("DictinarySeverityNotFound", resourceCulture);
            }
        }
        
        internal static string Direction {
            get {
                return ResourceManager.GetString("Direction", resourceCulture);
            }
        }
        
        internal static string Direction_description {
            get {
                return ResourceManager.GetString("Direction_description", resourceCulture);
            }
        }
        
        internal static string Direction_GetFromRemote {
            get {
                return ResourceManager.GetString("Direction_GetFromRemote", resourceCulture);
            }
        }
        
        internal static string Direction_GetFromRemoteAndSetToRemote {
            get {
                return ResourceManager.GetString("Direction_GetFromRemoteAndSetToRemote", resourceCulture);
            }
        }
        
        internal static string Direction_SetToRemote {
            get {
                return ResourceManager.GetString("Direction_SetToRemote", resourceCulture);
            }
        }
        
        internal static string Discrete {
            get {
                return ResourceManager.GetString("Discrete", resourceCulture);
            }
        }
        
        internal static string DiscreteValueAttributeName {
            get {
                return ResourceManager.GetString("DiscreteValueAttributeName", resourceCulture);
            }
        }
        
        internal static string DiscreteValueAttributeUserName {
            get {
                return ResourceManager.GetString("DiscreteValueAttributeUserName", resourceCulture);
            }
        }
        
        internal static string DragDrop_Operation {
            get {
                return ResourceManager.GetString("DragDrop_Operation", resourceCulture);
            }
        }
        
        internal static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        internal static string Edit_notification_desc {
            get {
                return ResourceManager.GetString("Edit_notification_desc", resourceCulture);
            }
        }
        
        internal static string Edit_presentation_desc {
            get {
                return ResourceManager.GetString("Edit_presentation_desc", resourceCulture);
            }
        }
        
        internal static string Edit_script {
            get {
                return ResourceManager.GetString("Edit_script", resourceCulture);
            }
        }
        
        internal static string Edit_script_desc {
            get {
                return ResourceManager.GetString("Edit_script_desc", resourceCulture);
            }
        }
        
        internal static string Edit_tag {
            get {
                return ResourceManager.GetString("Edit_tag", resourceCulture);
            }
        }
        
        internal static string Edit_tag_desc {
            get {
                return ResourceManager.GetString("Edit_tag_desc", resourceCulture);
            }
        }
        
        internal static string EditAccessSettingsVerb {
            get {
                return ResourceManager.GetString("EditAccessSettingsVerb", resourceCulture);
            }
        }
        
        internal static string EditAccessSettingsVerbDescription {
            get {
                return ResourceManager.GetString("EditAccessSettingsVerbDescription", resourceCulture);
            }
        }
        
        internal static string EditAlarmColumnsToolTip {
            get {
                return ResourceManager.GetString("EditAlarmColumnsToolTip", resourceCulture);
            }
        }
        
        internal static string EditDataSourcesAndParametersVerb {
            get {
                return ResourceManager.GetString("EditDataSourcesAndParametersVerb", resourceCulture);
            }
        }
        
        internal static string EditDataSourcesAndParametersVerbDescription {
            get {
                return ResourceManager.GetString("EditDataSourcesAndParametersVerbDescription", resourceCulture);
            }
        }
        
        internal static string EditingOfParameterBinding {
            get {
                return ResourceManager.GetString("EditingOfParameterBinding", resourceCulture);
            }
        }
        
        internal static string EditNotificationManagerVerbDescription {
            get {
                return ResourceManager.GetString("EditNotificationManagerVerbDescription", resourceCulture);
            }
        }
        
        internal static string EditParameters {
            get {
                return ResourceManager.GetString("EditParameters", resourceCulture);
            }
        }
        
        internal static string EditParameters_desc {
            get {
                return ResourceManager.GetString("EditParameters_desc", resourceCulture);
            }
        }
        
        internal static string EditPenBindingsTemplatesVerb {
            get {
                return ResourceManager.GetString("EditPenBindingsTemplatesVerb", resourceCulture);
            }
        }
        
        internal static string EditPenBindingsTemplatesVerbDescription {
            get {
                return ResourceManager.GetString("EditPenBindingsTemplatesVerbDescription", resourceCulture);
            }
        }
        
        internal static string EditScript {
            get {
                return ResourceManager.GetString("EditScript", resourceCulture);
            }
        }
        
        internal static string EditTagToPenTemplatesSaveQuestion {
            get {
                return ResourceManager.GetString("EditTagToPenTemplatesSaveQuestion", resourceCulture);
            }
        }
        
        internal static string EditVerb {
            get {
                return ResourceManager.GetString("EditVerb", resourceCulture);
            }
        }
        
        internal static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        internal static string EmailNotificationSent {
            get {
                return ResourceManager.GetString("EmailNotificationSent", resourceCulture);
            }
        }
        
        internal static string EmailNotificationSentFailed {
            get {
                return ResourceManager.GetString("EmailNotificationSentFailed", resourceCulture);
            }
        }
        
        internal static string EmptyTemplateRemoved {
            get {
                return ResourceManager.GetString("EmptyTemplateRemoved", resourceCulture);
            }
        }
        
        internal static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        
        internal static string EndpointBaseName {
            get {
                return ResourceManager.GetString("EndpointBaseName", resourceCulture);
            }
        }
        
        internal static string EndScale {
            get {
                return ResourceManager.GetString("EndScale", resourceCulture);
            }
        }
        
        internal static string ErrorEmptyName {
            get {
                return ResourceManager.GetString("ErrorEmptyName", resourceCulture);
            }
        }
        
        internal static string ErrorEnterParameterDefValue {
            get {
                return ResourceManager.GetString("ErrorEnterParameterDefValue", resourceCulture);
            }
        }
        
        internal static string ErrorInvalidAttributeValueExchangeVersion {
            get {
                return ResourceManager.GetString("ErrorInvalidAttributeValueExchangeVersion", resourceCulture);
            }
        }
        
        internal static string ErrorInvalidTypeMustBePresentation {
            get {
                return ResourceManager.GetString("ErrorInvalidTypeMustBePresentation", resourceCulture);
            }
        }
        
        internal static string ErrorLocatorNotFound {
            get {
                return ResourceManager.GetString("ErrorLocatorNotFound", resourceCulture);
            }
        }
        
        internal static string ErrorNameExist {
            get {
                return ResourceManager.GetString("ErrorNameExist", resourceCulture);
            }
        }
        
        internal static string ErrorNotSupportedInRemoteProjectItem {
            get {
                return ResourceManager.GetString("ErrorNotSupportedInRemoteProjectItem", resourceCulture);
            }
        }
        
        internal static string ErrorObjectNotFound {
            get {
                return ResourceManager.GetString("ErrorObjectNotFound", resourceCulture);
            }
        }
        
        internal static string ErrorRebindingTitle {
            get {
                return ResourceManager.GetString("ErrorRebindingTitle", resourceCulture);
            }
        }
        
        internal static string ErrorsValidateWebService {
            get {
                return ResourceManager.GetString("ErrorsValidateWebService", resourceCulture);
            }
        }
        
        internal static string ErrorsWhenLoadProject {
            get {
                return ResourceManager.GetString("ErrorsWhenLoadProject", resourceCulture);
            }
        }
        
        internal static string ErrorsWhenRenameObjects {
            get {
                return ResourceManager.GetString("ErrorsWhenRenameObjects", resourceCulture);
            }
        }
        
        internal static string ErrorsWhenRenamePresentation {
            get {
                return ResourceManager.GetString("ErrorsWhenRenamePresentation", resourceCulture);
            }
        }
        
        internal static string ErrorsWhenRenameScripts {
            get {
                return ResourceManager.GetString("ErrorsWhenRenameScripts", resourceCulture);
            }
        }
        
        internal static string ErrorsWhenRenameTags {
            get {
                return ResourceManager.GetString("ErrorsWhenRenameTags", resourceCulture);
            }
        }
        
        internal static string ErrorsWhenSaveProject {
            get {
                return ResourceManager.GetString("ErrorsWhenSaveProject", resourceCulture);
            }
        }
        
        internal static string ErrorTagsNotFoundInObject {
            get {
                return ResourceManager.GetString("ErrorTagsNotFoundInObject", resourceCulture);
            }
        }
        
        internal static string ErrorTestSocket {
            get {
                return ResourceManager.GetString("ErrorTestSocket", resourceCulture);
            }
        }
        
        internal static string ErrorWhenConnectToComputer {
            get {
                return ResourceManager.GetString("ErrorWhenConnectToComputer", resourceCulture);
            }
        }
        
        internal static string ErrorWhenConnectToRemoteProject {
            get {
                return ResourceManager.GetString("ErrorWhenConnectToRemoteProject", resourceCulture);
            }
        }
        
        internal static string ErrorWhenLoadRemoteDataPrimaryTreeNotFound {
            get {
                return ResourceManager.GetString("ErrorWhenLoadRemoteDataPrimaryTreeNotFound", resourceCulture);
            }
        }
        
        internal static string ErrorWhenLoadRemoteDataProjectItemNotFound {
            get {
                return ResourceManager.GetString("ErrorWhenLoadRemoteDataProjectItemNotFound", resourceCulture);
            }
        }
        
        internal static string ErrorWhenLoadRemoteDataProjectItemNotSupported {
            get {
                return ResourceManager.GetString("ErrorWhenLoadRemoteDataProjectItemNotSupported", resourceCulture);
            }
        }
        
        internal static string ErrorWhenLoadRemoteDataServiceNotSupported {
            get {
                return ResourceManager.GetString("ErrorWhenLoadRemoteDataServiceNotSupported", resourceCulture);
            }
        }
        
        internal static string ErrorWhenLoadRemoteTreeNodesInvalidOrder {
            get {
                return ResourceManager.GetString("ErrorWhenLoadRemoteTreeNodesInvalidOrder", resourceCulture);
            }
        }
        
        internal static string ErrorWhenLoadRemoteTreeNodesNoNodes {
            get {
                return ResourceManager.GetString("ErrorWhenLoadRemoteTreeNodesNoNodes", resourceCulture);
            }
        }
        
        internal static string ErrorWhenSetAttributeTypeToObject {
            get {
                return ResourceManager.GetString("ErrorWhenSetAttributeTypeToObject", resourceCulture);
            }
        }
        
        internal static string ErrorWhenSetSizeToNonString {
            get {
                return ResourceManager.GetString("ErrorWhenSetSizeToNonString", resourceCulture);
            }
        }
        
        internal static string ErrorWhenStartStopNetworkAccess {
            get {
                return ResourceManager.GetString("ErrorWhenStartStopNetworkAccess", resourceCulture);
            }
        }
        
        internal static string EventCategory {
            get {
                return ResourceManager.GetString("EventCategory", resourceCulture);
            }
        }
        
        internal static string EventGroupColumnType {
            get {
                return ResourceManager.GetString("EventGroupColumnType", resourceCulture);
            }
        }
        
        internal static string Events {
            get {
                return ResourceManager.GetString("Events", resourceCulture);
            }
        }
        
        internal static string ExceptionOnSetMouseSelectionRow {
            get {
                return ResourceManager.GetString("ExceptionOnSetMouseSelectionRow", resourceCulture);
            }
        }
        
        internal static string ExportRtdbTags {
            get {
                return ResourceManager.GetString("ExportRtdbTags", resourceCulture);
            }
        }
        
        internal static string ExportRtdbTagsCompleted {
            get {
                return ResourceManager.GetString("ExportRtdbTagsCompleted", resourceCulture);
            }
        }
        
        internal static string ExportToCSV {
            get {
                return ResourceManager.GetString("ExportToCSV", resourceCulture);
            }
        }
        
        internal static string FailConnectCount {
            get {
                return ResourceManager.GetString("FailConnectCount", resourceCulture);
            }
        }
        
        internal static string FailedToFindBoundTag {
            get {
                return ResourceManager.GetString("FailedToFindBoundTag", resourceCulture);
            }
        }
        
        internal static string FailedToGetDataBaseService {
            get {
                return ResourceManager.GetString("FailedToGetDataBaseService", resourceCulture);
            }
        }
        
        internal static string FailedToGetDataBaseServiceForObject {
            get {
                return ResourceManager.GetString("FailedToGetDataBaseServiceForObject", resourceCulture);
            }
        }
        
        internal static string FailedToGetIDatavaseServiceForProjectItem {
            get {
                return ResourceManager.GetString("FailedToGetIDatavaseServiceForProjectItem", resourceCulture);
            }
        }
        
        internal static string FailedToGetTagDescriptorTypeId {
            get {
                return ResourceManager.GetString("FailedToGetTagDescriptorTypeId", resourceCulture);
            }
        }
        
        internal static string FailedToGetTagRowId {
            get {
                return ResourceManager.GetString("FailedToGetTagRowId", resourceCulture);
            }
        }
        
        internal static string FailedToGetTagTable {
            get {
                return ResourceManager.GetString("FailedToGetTagTable", resourceCulture);
            }
        }
        
        internal static string FailedToSetTagAttributeValue {
            get {
                return ResourceManager.GetString("FailedToSetTagAttributeValue", resourceCulture);
            }
        }
        
        internal static string File_exist {
            get {
                return ResourceManager.GetString("File_exist", resourceCulture);
            }
        }
        
        internal static string FileErrorWhenLoading {
            get {
                return ResourceManager.GetString("FileErrorWhenLoading", resourceCulture);
            }
        }
        
        internal static string FileIsUsedByAnotherProgram {
            get {
                return ResourceManager.GetString("FileIsUsedByAnotherProgram", resourceCulture);
            }
        }
        
        internal static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }
        
        internal static string FileNotAssign {
            get {
                return ResourceManager.GetString("FileNotAssign", resourceCulture);
            }
        }
        
        internal static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        internal static string FilterByTagHasPen {
            get {
                return ResourceManager.GetString("FilterByTagHasPen", resourceCulture);
            }
        }
        
        internal static string Filters {
            get {
                return ResourceManager.GetString("Filters", resourceCulture);
            }
        }
        
        internal static string FilterSoundExtension {
            get {
                return ResourceManager.GetString("FilterSoundExtension", resourceCulture);
            }
        }
        
        internal static string FindChildObjects {
            get {
                return ResourceManager.GetString("FindChildObjects", resourceCulture);
            }
        }
        
        internal static string FindChildObjectsDesc {
            get {
                return ResourceManager.GetString("FindChildObjectsDesc", resourceCulture);
            }
        }
        
        internal static string FindChildScripts {
            get {
                return ResourceManager.GetString("FindChildScripts", resourceCulture);
            }
        }
        
        internal static string FindChildScriptsDesc {
            get {
                return ResourceManager.GetString("FindChildScriptsDesc", resourceCulture);
            }
        }
        
        internal static string FindChildTags {
            get {
                return ResourceManager.GetString("FindChildTags", resourceCulture);
            }
        }
        
        internal static string FindChildTagsDesc {
            get {
                return ResourceManager.GetString("FindChildTagsDesc", resourceCulture);
            }
        }
        
        internal static string FindElements {
            get {
                return ResourceManager.GetString("FindElements", resourceCulture);
            }
        }
        
        internal static string FindLinkedTags {
            get {
                return ResourceManager.GetString("FindLinkedTags", resourceCulture);
            }
        }
        
        internal static string FindLinkedTagsDesc {
            get {
                return ResourceManager.GetString("FindLinkedTagsDesc", resourceCulture);
            }
        }
        
        internal static string FindLinkedTagsForTag {
            get {
                return ResourceManager.GetString("FindLinkedTagsForTag", resourceCulture);
            }
        }
        
        internal static string FindObjectsNotFoundObjects {
            get {
                return ResourceManager.GetString("FindObjectsNotFoundObjects", resourceCulture);
            }
        }
        
        internal static string FindObjectsNotStartObject {
            get {
                return ResourceManager.GetString("FindObjectsNotStartObject", resourceCulture);
            }
        }
        
        internal static string FindObjectsNotTypes {
            get {
                return ResourceManager.GetString("FindObjectsNotTypes", resourceCulture);
            }
        }
        
        internal static string FindObjectsTreeObjs {
            get {
                return ResourceManager.GetString("FindObjectsTreeObjs", resourceCulture);
            }
        }
        
        internal static string FindObjectsTreeScripts {
            get {
                return ResourceManager.GetString("FindObjectsTreeScripts", resourceCulture);
            }
        }
        
        internal static string FindObjectsTreeTags {
            get {
                return ResourceManager.GetString("FindObjectsTreeTags", resourceCulture);
            }
        }
        
        internal static string FindObjectsTreeViews {
            get {
                return ResourceManager.GetString("FindObjectsTreeViews", resourceCulture);
            }
        }
        
        internal static string FindSelectObject {
            get {
                return ResourceManager.GetString("FindSelectObject", resourceCulture);
            }
        }
        
        internal static string FormatMessageError {
            get {
                return ResourceManager.GetString("FormatMessageError", resourceCulture);
            }
        }
        
        internal static string FormatStringEmpty {
            get {
                return ResourceManager.GetString("FormatStringEmpty", resourceCulture);
            }
        }
        
        internal static string FullNameSortingAction {
            get {
                return ResourceManager.GetString("FullNameSortingAction", resourceCulture);
            }
        }
        
        internal static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        internal static string GetFreeSpaceError {
            get {
                return ResourceManager.GetString("GetFreeSpaceError", resourceCulture);
            }
        }
        
        internal static string GetLastAckConditionsValues {
            get {
                return ResourceManager.GetString("GetLastAckConditionsValues", resourceCulture);
            }
        }
        
        internal static string GetLastAckValues {
            get {
                return ResourceManager.GetString("GetLastAckValues", resourceCulture);
            }
        }
        
        internal static string GetLastAlarmLogValues {
            get {
                return ResourceManager.GetString("GetLastAlarmLogValues", resourceCulture);
            }
        }
        
        internal static string GetLastDataSourcesParametersValues {
            get {
                return ResourceManager.GetString("GetLastDataSourcesParametersValues", resourceCulture);
            }
        }
        
        internal static string GetLastInputUserValues {
            get {
                return ResourceManager.GetString("GetLastInputUserValues", resourceCulture);
            }
        }
        
        internal static string GetMasterServerStatus {
            get {
                return ResourceManager.GetString("GetMasterServerStatus", resourceCulture);
            }
        }
        
        internal static string GetValue {
            get {
                return ResourceManager.GetString("GetValue", resourceCulture);
            }
        }
        
        internal static string GetValueToken {
            get {
                return ResourceManager.GetString("GetValueToken", resourceCulture);
            }
        }
        
        internal static string GroupRebindingTagsConfigureTemplatesTooltip {
            get {
                return ResourceManager.GetString("GroupRebindingTagsConfigureTemplatesTooltip", resourceCulture);
            }
        }
        
        internal static string GroupRebindingTagsDropDownTemplatesTooltip {
            get {
                return ResourceManager.GetString("GroupRebindingTagsDropDownTemplatesTooltip", resourceCulture);
            }
        }
        
        internal static string GroupRebindingTagsTooltip {
            get {
                return ResourceManager.GetString("GroupRebindingTagsTooltip", resourceCulture);
            }
        }
        
        internal static string GroupRebindingTemplateAskTooltip {
            get {
                return ResourceManager.GetString("GroupRebindingTemplateAskTooltip", resourceCulture);
            }
        }
        
        internal static string GroupRenameTemplateError {
            get {
                return ResourceManager.GetString("GroupRenameTemplateError", resourceCulture);
            }
        }
        
        internal static string GroupRenameTooltip {
            get {
                return ResourceManager.GetString("GroupRenameTooltip", resourceCulture);
            }
        }
        
        internal static string Handler {
            get {
                return ResourceManager.GetString("Handler", resourceCulture);
            }
        }
        
        internal static string Handlers {
            get {
                return ResourceManager.GetString("Handlers", resourceCulture);
            }
        }
        
        internal static string HasNoPen {
            get {
                return ResourceManager.GetString("HasNoPen", resourceCulture);
            }
        }
        
        internal static string HasPen {
            get {
                return ResourceManager.GetString("HasPen", resourceCulture);
            }
        }
        
        internal static string HAttributeName {
            get {
                return ResourceManager.GetString("HAttributeName", resourceCulture);
            }
        }
        
        internal static string HAttributeUserName {
            get {
                return ResourceManager.GetString("HAttributeUserName", resourceCulture);
            }
        }
        
        internal static string HHAttributeName {
            get {
                return ResourceManager.GetString("HHAttributeName", resourceCulture);
            }
        }
        
        internal static string HHAttributeUserName {
            get {
                return ResourceManager.GetString("HHAttributeUserName", resourceCulture);
            }
        }
        
        internal static string Hide {
            get {
                return ResourceManager.GetString("Hide", resourceCulture);
            }
        }
        
        internal static string HighChangeRateSubCondition {
            get {
                return ResourceManager.GetString("HighChangeRateSubCondition", resourceCulture);
            }
        }
        
        internal static string HighChangeRateSubConditionDescription {
            get {
                return ResourceManager.GetString("HighChangeRateSubConditionDescription", resourceCulture);
            }
        }
        
        internal static string HighChangeRateValueAttributeName {
            get {
                return ResourceManager.GetString("HighChangeRateValueAttributeName", resourceCulture);
            }
        }
        
        internal static string HighChangeRateValueAttributeUserName {
            get {
                return ResourceManager.GetString("HighChangeRateValueAttributeUserName", resourceCulture);
            }
        }
        
        internal static string HighDeviationAttributeName {
            get {
                return ResourceManager.GetString("HighDeviationAttributeName", resourceCulture);
            }
        }
        
        internal static string HighDeviationAttributeUserName {
            get {
                return ResourceManager.GetString("HighDeviationAttributeUserName", resourceCulture);
            }
        }
        
        internal static string HighDeviationSubCondition {
            get {
                return ResourceManager.GetString("HighDeviationSubCondition", resourceCulture);
            }
        }
        
        internal static string HighDeviationSubConditionDescription {
            get {
                return ResourceManager.GetString("HighDeviationSubConditionDescription", resourceCulture);
            }
        }
        
        internal static string HighHighLevelSubCondition {
            get {
                return ResourceManager.GetString("HighHighLevelSubCondition", resourceCulture);
            }
        }
        
        internal static string HighHighLevelSubConditionDescription {
            get {
                return ResourceManager.GetString("HighHighLevelSubConditionDescription", resourceCulture);
            }
        }
        
        internal static string HighLevelSubCondition {
            get {
                return ResourceManager.GetString("HighLevelSubCondition", resourceCulture);
            }
        }
        
        internal static string HighLevelSubConditionDescription {
            get {
                return ResourceManager.GetString("HighLevelSubConditionDescription", resourceCulture);
            }
        }
        
        internal static string HiHiLimit {
            get {
                return ResourceManager.GetString("HiHiLimit", resourceCulture);
            }
        }
        
        internal static string HiLimit {
            get {
                return ResourceManager.GetString("HiLimit", resourceCulture);
            }
        }
        
        internal static string IAlarmManagerNotFound {
            get {
                return ResourceManager.GetString("IAlarmManagerNotFound", resourceCulture);
            }
        }
        
        internal static string Id {
            get {
                return ResourceManager.GetString("Id", resourceCulture);
            }
        }
        
        internal static string IdInCategoriesDictionary {
            get {
                return ResourceManager.GetString("IdInCategoriesDictionary", resourceCulture);
            }
        }
        
        internal static string IdInEventDictionary {
            get {
                return ResourceManager.GetString("IdInEventDictionary", resourceCulture);
            }
        }
        
        internal static string IdInMessageDictionary {
            get {
                return ResourceManager.GetString("IdInMessageDictionary", resourceCulture);
            }
        }
        
        internal static string IdInMessageDictionaryWithArguments {
            get {
                return ResourceManager.GetString("IdInMessageDictionaryWithArguments", resourceCulture);
            }
        }
        
        internal static string IdInSeveritiesDictionary {
            get {
                return ResourceManager.GetString("IdInSeveritiesDictionary", resourceCulture);
            }
        }
        
        internal static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        
        internal static string ImportFromCSV {
            get {
                return ResourceManager.GetString("ImportFromCSV", resourceCulture);
            }
        }
        
        internal static string ImportResult {
            get {
                return ResourceManager.GetString("ImportResult", resourceCulture);
            }
        }
        
        internal static string ImportRtdbTags {
            get {
                return ResourceManager.GetString("ImportRtdbTags", resourceCulture);
            }
        }
        
        internal static string ImportRtdbTagsCompleted {
            get {
                return ResourceManager.GetString("ImportRtdbTagsCompleted", resourceCulture);
            }
        }
        
        internal static string ImportTemplatesResult {
            get {
                return ResourceManager.GetString("ImportTemplatesResult", resourceCulture);
            }
        }
        
        internal static string IncludeBound {
            get {
                return ResourceManager.GetString("IncludeBound", resourceCulture);
            }
        }
        
        internal static string IncorrectTemplateName {
            get {
                return ResourceManager.GetString("IncorrectTemplateName", resourceCulture);
            }
        }
        
        internal static string InSeverityDictionaryNotSound {
            get {
                return ResourceManager.GetString("InSeverityDictionaryNotSound", resourceCulture);
            }
        }
        
        internal static string IntervalHours {
            get {
                return ResourceManager.GetString("IntervalHours", resourceCulture);
            }
        }
        
        internal static string IntervalMilliseconds {
            get {
                return ResourceManager.GetString("IntervalMilliseconds", resourceCulture);
            }
        }
        
        internal static string IntervalMinutes {
            get {
                return ResourceManager.GetString("IntervalMinutes", resourceCulture);
            }
        }
        
        internal static string IntervalSeconds {
            get {
                return ResourceManager.GetString("IntervalSeconds", resourceCulture);
            }
        }
        
        internal static string Invalid_bind_tag_not_in_group {
            get {
                return ResourceManager.GetString("Invalid_bind_tag_not_in_group", resourceCulture);
            }
        }
        
        internal static string Invalid_cast {
            get {
                return ResourceManager.GetString("Invalid_cast", resourceCulture);
            }
        }
        
        internal static string Invalid_cast_DateTime_bool {
            get {
                return ResourceManager.GetString("Invalid_cast_DateTime_bool", resourceCulture);
            }
        }
        
        internal static string Invalid_cast_DateTime_to_Numeric {
            get {
                return ResourceManager.GetString("Invalid_cast_DateTime_to_Numeric", resourceCulture);
            }
        }
        
        internal static string Invalid_cast_not_found {
            get {
                return ResourceManager.GetString("Invalid_cast_not_found", resourceCulture);
            }
        }
        
        internal static string Invalid_cast_Numeric_to_DateTime {
            get {
                return ResourceManager.GetString("Invalid_cast_Numeric_to_DateTime", resourceCulture);
            }
        }
        
        internal static string Invalid_cast_object_bool {
            get {
                return ResourceManager.GetString("Invalid_cast_object_bool", resourceCulture);
            }
        }
        
        internal static string Invalid_cast_object_is_not_convertible {
            get {
                return ResourceManager.GetString("Invalid_cast_object_is_not_convertible", resourceCulture);
            }
        }
        
        internal static string Invalid_cast_object_is_null {
            get {
                return ResourceManager.GetString("Invalid_cast_object_is_null", resourceCulture);
            }
        }
        
        internal static string Invalid_child_object {
            get {
                return ResourceManager.GetString("Invalid_child_object", resourceCulture);
            }
        }
        
        internal static string Invalid_data_exchange_strategy_type {
            get {
                return ResourceManager.GetString("Invalid_data_exchange_strategy_type", resourceCulture);
            }
        }
        
        internal static string Invalid_filename {
            get {
                return ResourceManager.GetString("Invalid_filename", resourceCulture);
            }
        }
        
        internal static string Invalid_guid {
            get {
                return ResourceManager.GetString("Invalid_guid", resourceCulture);
            }
        }
        
        internal static string Invalid_name {
            get {
                return ResourceManager.GetString("Invalid_name", resourceCulture);
            }
        }
        
        internal static string Invalid_node_type {
            get {
                return ResourceManager.GetString("Invalid_node_type", resourceCulture);
            }
        }
        
        internal static string Invalid_reference_type {
            get {
                return ResourceManager.GetString("Invalid_reference_type", resourceCulture);
            }
        }
        
        internal static string InvalidArgumentType {
            get {
                return ResourceManager.GetString("InvalidArgumentType", resourceCulture);
            }
        }
        
        internal static string InvalidColumn {
            get {
                return ResourceManager.GetString("InvalidColumn", resourceCulture);
            }
        }
        
        internal static string InvalidIpAddress {
            get {
                return ResourceManager.GetString("InvalidIpAddress", resourceCulture);
            }
        }
        
        internal static string InvalidIpAddressReservationSettings {
            get {
                return ResourceManager.GetString("InvalidIpAddressReservationSettings", resourceCulture);
            }
        }
        
        internal static string InvalidPathType {
            get {
                return ResourceManager.GetString("InvalidPathType", resourceCulture);
            }
        }
        
        internal static string InvalidPingMasterServerPeriod {
            get {
                return ResourceManager.GetString("InvalidPingMasterServerPeriod", resourceCulture);
            }
        }
        
        internal static string InvalidPortNumber {
            get {
                return ResourceManager.GetString("InvalidPortNumber", resourceCulture);
            }
        }
        
        internal static string InvalidPortNumberReservationSettings {
            get {
                return ResourceManager.GetString("InvalidPortNumberReservationSettings", resourceCulture);
            }
        }
        
        internal static string InvalidProjectItemVersion {
            get {
                return ResourceManager.GetString("InvalidProjectItemVersion", resourceCulture);
            }
        }
        
        internal static string InvalidProjectLocation {
            get {
                return ResourceManager.GetString("InvalidProjectLocation", resourceCulture);
            }
        }
        
        internal static string InvalidSelectedColumns {
            get {
                return ResourceManager.GetString("InvalidSelectedColumns", resourceCulture);
            }
        }
        
        internal static string InvalidTypeNoTaggedObject {
            get {
                return ResourceManager.GetString("InvalidTypeNoTaggedObject", resourceCulture);
            }
        }
        
        internal static string InvalidTypeNoTaggedObjectInTreeNode {
            get {
                return ResourceManager.GetString("InvalidTypeNoTaggedObjectInTreeNode", resourceCulture);
            }
        }
    }
}
