namespace Ralvatix.ObjectModel.AlarmService.Resources {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Strings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Ralvatix.ObjectModel.AlarmService.Resources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AcknowledgerIdFiltering {
            get {
                return ResourceManager.GetString("AcknowledgerIdFiltering", resourceCulture);
            }
        }

        internal static string ActiveAlarmConnectorDataSourceDescription {
            get {
                return ResourceManager.GetString("ActiveAlarmConnectorDataSourceDescription", resourceCulture);
            }
        }

        internal static string ActiveAlarmsColumnsNotSelected {
            get {
                return ResourceManager.GetString("ActiveAlarmsColumnsNotSelected", resourceCulture);
            }
        }

        internal static string AddItem {
            get {
                return ResourceManager.GetString("AddItem", resourceCulture);
            }
        }

        internal static string AlarmLog {
            get {
                return ResourceManager.GetString("AlarmLog", resourceCulture);
            }
        }

        internal static string AlarmLogName {
            get {
                return ResourceManager.GetString("AlarmLogName", resourceCulture);
            }
        }

        internal static string AlarmManager {
            get {
                return ResourceManager.GetString("AlarmManager", resourceCulture);
            }
        }

        internal static string AlarmManagerDictionariesChanged {
            get {
                return ResourceManager.GetString("AlarmManagerDictionariesChanged", resourceCulture);
            }
        }

        internal static string AlarmManagerNotFound {
            get {
                return ResourceManager.GetString("AlarmManagerNotFound", resourceCulture);
            }
        }

        internal static string AlarmManagerNotSupported {
            get {
                return ResourceManager.GetString("AlarmManagerNotSupported", resourceCulture);
            }
        }

        internal static string AlarmsLogColumnsNotSelected {
            get {
                return ResourceManager.GetString("AlarmsLogColumnsNotSelected", resourceCulture);
            }
        }

        internal static string AlarmsLogDataSourceDescription {
            get {
                return ResourceManager.GetString("AlarmsLogDataSourceDescription", resourceCulture);
            }
        }

        internal static string Alignment {
            get {
                return ResourceManager.GetString("Alignment", resourceCulture);
            }
        }

        internal static string ArgumentNull {
            get {
                return ResourceManager.GetString("ArgumentNull", resourceCulture);
            }
        }

        internal static string Attribute {
            get {
                return ResourceManager.GetString("Attribute", resourceCulture);
            }
        }

        internal static string CategoryFiltering {
            get {
                return ResourceManager.GetString("CategoryFiltering", resourceCulture);
            }
        }

        internal static string ClearItems {
            get {
                return ResourceManager.GetString("ClearItems", resourceCulture);
            }
        }

        internal static string Column {
            get {
                return ResourceManager.GetString("Column", resourceCulture);
            }
        }

        internal static string ColumnSettingsNotSet {
            get {
                return ResourceManager.GetString("ColumnSettingsNotSet", resourceCulture);
            }
        }

        internal static string ColumnWidthsSumMustBeHundred {
            get {
                return ResourceManager.GetString("ColumnWidthsSumMustBeHundred", resourceCulture);
            }
        }

        internal static string CommentFiltering {
            get {
                return ResourceManager.GetString("CommentFiltering", resourceCulture);
            }
        }

        internal static string ConnectionError {
            get {
                return ResourceManager.GetString("ConnectionError", resourceCulture);
            }
        }

        internal static string DataSourceActiveAlarmConnector {
            get {
                return ResourceManager.GetString("DataSourceActiveAlarmConnector", resourceCulture);
            }
        }

        internal static string DataSourceAlarmsLog {
            get {
                return ResourceManager.GetString("DataSourceAlarmsLog", resourceCulture);
            }
        }

        internal static string DataSourceEventsReportConnector {
            get {
                return ResourceManager.GetString("DataSourceEventsReportConnector", resourceCulture);
            }
        }

        internal static string DataSourcesCollection {
            get {
                return ResourceManager.GetString("DataSourcesCollection", resourceCulture);
            }
        }

        internal static string DateTimeSortingAcsending {
            get {
                return ResourceManager.GetString("DateTimeSortingAcsending", resourceCulture);
            }
        }

        internal static string DateTimeSortingDecsending {
            get {
                return ResourceManager.GetString("DateTimeSortingDecsending", resourceCulture);
            }
        }

        internal static string DeletedFromEventsDictionary {
            get {
                return ResourceManager.GetString("DeletedFromEventsDictionary", resourceCulture);
            }
        }

        internal static string DictionaryEvents {
            get {
                return ResourceManager.GetString("DictionaryEvents", resourceCulture);
            }
        }

        internal static string DictionaryImport {
            get {
                return ResourceManager.GetString("DictionaryImport", resourceCulture);
            }
        }

        internal static string DocHeaderDoesntFitPageHeight {
            get {
                return ResourceManager.GetString("DocHeaderDoesntFitPageHeight", resourceCulture);
            }
        }

        internal static string DocumentLoadError {
            get {
                return ResourceManager.GetString("DocumentLoadError", resourceCulture);
            }
        }

        internal static string DriveIsNotExists {
            get {
                return ResourceManager.GetString("DriveIsNotExists", resourceCulture);
            }
        }

        internal static string EditTagAlarmPermision {
            get {
                return ResourceManager.GetString("EditTagAlarmPermision", resourceCulture);
            }
        }

        internal static string EditTagAlarmPermisionDescription {
            get {
                return ResourceManager.GetString("EditTagAlarmPermisionDescription", resourceCulture);
            }
        }

        internal static string EmptyFolderName {
            get {
                return ResourceManager.GetString("EmptyFolderName", resourceCulture);
            }
        }

        internal static string EnumIsNotExisting {
            get {
                return ResourceManager.GetString("EnumIsNotExisting", resourceCulture);
            }
        }

        internal static string ErrorGettingEventAsyncReader {
            get {
                return ResourceManager.GetString("ErrorGettingEventAsyncReader", resourceCulture);
            }
        }

        internal static string ErrorGettingEventRegistrator {
            get {
                return ResourceManager.GetString("ErrorGettingEventRegistrator", resourceCulture);
            }
        }

        internal static string ErrorGettingEventSyncReader {
            get {
                return ResourceManager.GetString("ErrorGettingEventSyncReader", resourceCulture);
            }
        }

        internal static string ErrorWhenLoadRemoteDataServiceNotSupported {
            get {
                return ResourceManager.GetString("ErrorWhenLoadRemoteDataServiceNotSupported", resourceCulture);
            }
        }

        internal static string EventGroupFiltering {
            get {
                return ResourceManager.GetString("EventGroupFiltering", resourceCulture);
            }
        }

        internal static string EventGroupNotFound {
            get {
                return ResourceManager.GetString("EventGroupNotFound", resourceCulture);
            }
        }

        internal static string EventGroupsFilterConditionDescription {
            get {
                return ResourceManager.GetString("EventGroupsFilterConditionDescription", resourceCulture);
            }
        }

        internal static string EventLogChangeFilterConditions {
            get {
                return ResourceManager.GetString("EventLogChangeFilterConditions", resourceCulture);
            }
        }

        internal static string EventLogChangeFilterConditionsOnPrimitive {
            get {
                return ResourceManager.GetString("EventLogChangeFilterConditionsOnPrimitive", resourceCulture);
            }
        }

        internal static string EventLogChangeFiltres {
            get {
                return ResourceManager.GetString("EventLogChangeFiltres", resourceCulture);
            }
        }

        internal static string EventLogChangeFiltresList {
            get {
                return ResourceManager.GetString("EventLogChangeFiltresList", resourceCulture);
            }
        }

        internal static string EventLogGroups_DictFilters {
            get {
                return ResourceManager.GetString("EventLogGroups_DictFilters", resourceCulture);
            }
        }

        internal static string EventLogReadGroupsDictionaryDataWarning {
            get {
                return ResourceManager.GetString("EventLogReadGroupsDictionaryDataWarning", resourceCulture);
            }
        }

        internal static string EventNotFoundInDictionary {
            get {
                return ResourceManager.GetString("EventNotFoundInDictionary", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnAckRequired {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnAckRequired", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnActiveTime {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnActiveTime", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnActorID {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnActorID", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnAttribute {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnAttribute", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnConditionName {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnConditionName", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnEventCategory {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnEventCategory", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnEventType {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnEventType", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnEventsGroup {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnEventsGroup", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnMessage {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnMessage", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnNumber {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnNumber", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnObjectPath {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnObjectPath", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnQuality {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnQuality", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnSeverity {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnSeverity", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnSeverityName {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnSeverityName", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnSourceID {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnSourceID", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnSubConditionName {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnSubConditionName", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnTag {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnTag", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnTime {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnTime", resourceCulture);
            }
        }

        internal static string EventPrimitiveColumnType {
            get {
                return ResourceManager.GetString("EventPrimitiveColumnType", resourceCulture);
            }
        }

        internal static string EventType {
            get {
                return ResourceManager.GetString("EventType", resourceCulture);
            }
        }

        internal static string EventViewer {
            get {
                return ResourceManager.GetString("EventViewer", resourceCulture);
            }
        }

        internal static string EventViewerDescription {
            get {
                return ResourceManager.GetString("EventViewerDescription", resourceCulture);
            }
        }

        internal static string EventViewerTooltip {
            get {
                return ResourceManager.GetString("EventViewerTooltip", resourceCulture);
            }
        }

        internal static string EventViewer_DefaultFoneColorUndo {
            get {
                return ResourceManager.GetString("EventViewer_DefaultFoneColorUndo", resourceCulture);
            }
        }

        internal static string EventViewer_DefaultTextColorUndo {
            get {
                return ResourceManager.GetString("EventViewer_DefaultTextColorUndo", resourceCulture);
            }
        }

        internal static string EventViewer_IsUpToDownUndo {
            get {
                return ResourceManager.GetString("EventViewer_IsUpToDownUndo", resourceCulture);
            }
        }

        internal static string EventViewer_RefreshRate {
            get {
                return ResourceManager.GetString("EventViewer_RefreshRate", resourceCulture);
            }
        }

        internal static string EventViewer_RowCount {
            get {
                return ResourceManager.GetString("EventViewer_RowCount", resourceCulture);
            }
        }

        internal static string EventsDataSourceEndDateTimeChanged {
            get {
                return ResourceManager.GetString("EventsDataSourceEndDateTimeChanged", resourceCulture);
            }
        }

        internal static string EventsDataSourceStartDateTimeChanged {
            get {
                return ResourceManager.GetString("EventsDataSourceStartDateTimeChanged", resourceCulture);
            }
        }

        internal static string EventsDataSourceUnification {
            get {
                return ResourceManager.GetString("EventsDataSourceUnification", resourceCulture);
            }
        }

        internal static string EventsDataSourceUnificationChanged {
            get {
                return ResourceManager.GetString("EventsDataSourceUnificationChanged", resourceCulture);
            }
        }

        internal static string EventsDictionary {
            get {
                return ResourceManager.GetString("EventsDictionary", resourceCulture);
            }
        }

        internal static string EventsDictionaryGroupsNotValidTroubleDescription {
            get {
                return ResourceManager.GetString("EventsDictionaryGroupsNotValidTroubleDescription", resourceCulture);
            }
        }

        internal static string EventsDictionaryGroupsNotValidTroubleDetails {
            get {
                return ResourceManager.GetString("EventsDictionaryGroupsNotValidTroubleDetails", resourceCulture);
            }
        }

        internal static string EventsDictionaryGroupsNotValidTroubleName {
            get {
                return ResourceManager.GetString("EventsDictionaryGroupsNotValidTroubleName", resourceCulture);
            }
        }

        internal static string EventsExportError {
            get {
                return ResourceManager.GetString("EventsExportError", resourceCulture);
            }
        }

        internal static string EventsNotSpecified {
            get {
                return ResourceManager.GetString("EventsNotSpecified", resourceCulture);
            }
        }

        internal static string EventsProtocol {
            get {
                return ResourceManager.GetString("EventsProtocol", resourceCulture);
            }
        }

        internal static string EventsReportColumnsNotSelected {
            get {
                return ResourceManager.GetString("EventsReportColumnsNotSelected", resourceCulture);
            }
        }

        internal static string EventsReportConnectorDataSourceDescription {
            get {
                return ResourceManager.GetString("EventsReportConnectorDataSourceDescription", resourceCulture);
            }
        }

        internal static string EventsReportEndTimeParamDataSourceChanged {
            get {
                return ResourceManager.GetString("EventsReportEndTimeParamDataSourceChanged", resourceCulture);
            }
        }

        internal static string EventsReportStartTimeParamDataSourceChanged {
            get {
                return ResourceManager.GetString("EventsReportStartTimeParamDataSourceChanged", resourceCulture);
            }
        }

        internal static string EventsStoreIsNotOpened {
            get {
                return ResourceManager.GetString("EventsStoreIsNotOpened", resourceCulture);
            }
        }

        internal static string FailedToOpenAlarmSource {
            get {
                return ResourceManager.GetString("FailedToOpenAlarmSource", resourceCulture);
            }
        }

        internal static string FileExportBaseName {
            get {
                return ResourceManager.GetString("FileExportBaseName", resourceCulture);
            }
        }

        internal static string FileExportSettingsEditor {
            get {
                return ResourceManager.GetString("FileExportSettingsEditor", resourceCulture);
            }
        }

        internal static string FileFormatError {
            get {
                return ResourceManager.GetString("FileFormatError", resourceCulture);
            }
        }

        internal static string FilterConditionEmpty {
            get {
                return ResourceManager.GetString("FilterConditionEmpty", resourceCulture);
            }
        }

        internal static string FilterEventsCount {
            get {
                return ResourceManager.GetString("FilterEventsCount", resourceCulture);
            }
        }

        internal static string FilterSettings {
            get {
                return ResourceManager.GetString("FilterSettings", resourceCulture);
            }
        }

        internal static string FiltersOff {
            get {
                return ResourceManager.GetString("FiltersOff", resourceCulture);
            }
        }

        internal static string FiltersOn {
            get {
                return ResourceManager.GetString("FiltersOn", resourceCulture);
            }
        }

        internal static string FreezeMessage {
            get {
                return ResourceManager.GetString("FreezeMessage", resourceCulture);
            }
        }

        internal static string GetFreeSpaceError {
            get {
                return ResourceManager.GetString("GetFreeSpaceError", resourceCulture);
            }
        }

        internal static string GetLatestEventTimeStampError {
            get {
                return ResourceManager.GetString("GetLatestEventTimeStampError", resourceCulture);
            }
        }

        internal static string GroupNotFound {
            get {
                return ResourceManager.GetString("GroupNotFound", resourceCulture);
            }
        }

        internal static string GroupsDictionary {
            get {
                return ResourceManager.GetString("GroupsDictionary", resourceCulture);
            }
        }

        internal static string HelpButtonTooltip {
            get {
                return ResourceManager.GetString("HelpButtonTooltip", resourceCulture);
            }
        }

        internal static string IfYouReplaceRecords {
            get {
                return ResourceManager.GetString("IfYouReplaceRecords", resourceCulture);
            }
        }

        internal static string InvalidPath {
            get {
                return ResourceManager.GetString("InvalidPath", resourceCulture);
            }
        }

        internal static string LastAckTimeFiltering {
            get {
                return ResourceManager.GetString("LastAckTimeFiltering", resourceCulture);
            }
        }

        internal static string MainFlushSuccessfullOnDrive {
            get {
                return ResourceManager.GetString("MainFlushSuccessfullOnDrive", resourceCulture);
            }
        }

        internal static string MergeAll {
            get {
                return ResourceManager.GetString("MergeAll", resourceCulture);
            }
        }

        internal static string MergeWithReplace {
            get {
                return ResourceManager.GetString("MergeWithReplace", resourceCulture);
            }
        }

        internal static string MergeWithoutReplace {
            get {
                return ResourceManager.GetString("MergeWithoutReplace", resourceCulture);
            }
        }

        internal static string Message {
            get {
                return ResourceManager.GetString("Message", resourceCulture);
            }
        }

        internal static string MessageCannotBeEmpty {
            get {
                return ResourceManager.GetString("MessageCannotBeEmpty", resourceCulture);
            }
        }

        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        internal static string NameNotUnique {
            get {
                return ResourceManager.GetString("NameNotUnique", resourceCulture);
            }
        }

        internal static string NameSortingAction {
            get {
                return ResourceManager.GetString("NameSortingAction", resourceCulture);
            }
        }

        internal static string NewGroupEvent {
            get {
                return ResourceManager.GetString("NewGroupEvent", resourceCulture);
            }
        }

        internal static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }

        internal static string NoEventsToExport {
            get {
                return ResourceManager.GetString("NoEventsToExport", resourceCulture);
            }
        }

        internal static string NoSpaceLeftForPrintingDataEntries {
            get {
                return ResourceManager.GetString("NoSpaceLeftForPrintingDataEntries", resourceCulture);
            }
        }

        internal static string NotFreeSpaceOnDrive {
            get {
                return ResourceManager.GetString("NotFreeSpaceOnDrive", resourceCulture);
            }
        }

        internal static string Number {
            get {
                return ResourceManager.GetString("Number", resourceCulture);
            }
        }

        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }

        internal static string Object {
            get {
                return ResourceManager.GetString("Object", resourceCulture);
            }
        }

        internal static string OpenAsTab {
            get {
                return ResourceManager.GetString("OpenAsTab", resourceCulture);
            }
        }

        internal static string OpenAsWindow {
            get {
                return ResourceManager.GetString("OpenAsWindow", resourceCulture);
            }
        }

        internal static string PageNumberDoesntFitInPage {
            get {
                return ResourceManager.GetString("PageNumberDoesntFitInPage", resourceCulture);
            }
        }

        internal static string ParameterError {
            get {
                return ResourceManager.GetString("ParameterError", resourceCulture);
            }
        }

        internal static string PartDate {
            get {
                return ResourceManager.GetString("PartDate", resourceCulture);
            }
        }

        internal static string PartDay {
            get {
                return ResourceManager.GetString("PartDay", resourceCulture);
            }
        }

        internal static string PartDayOfWeekFull {
            get {
                return ResourceManager.GetString("PartDayOfWeekFull", resourceCulture);
            }
        }

        internal static string PartFileExportFolder {
            get {
                return ResourceManager.GetString("PartFileExportFolder", resourceCulture);
            }
        }

        internal static string PartFileExportName {
            get {
                return ResourceManager.GetString("PartFileExportName", resourceCulture);
            }
        }

        internal static string PartFullDate {
            get {
                return ResourceManager.GetString("PartFullDate", resourceCulture);
            }
        }

        internal static string PartFullMonth {
            get {
                return ResourceManager.GetString("PartFullMonth", resourceCulture);
            }
        }

        internal static string PartHour {
            get {
                return ResourceManager.GetString("PartHour", resourceCulture);
            }
        }

        internal static string PartMillisecond {
            get {
                return ResourceManager.GetString("PartMillisecond", resourceCulture);
            }
        }

        internal static string PartMinute {
            get {
                return ResourceManager.GetString("PartMinute", resourceCulture);
            }
        }

        internal static string PartMonth {
            get {
                return ResourceManager.GetString("PartMonth", resourceCulture);
            }
        }

        internal static string PartSecond {
            get {
                return ResourceManager.GetString("PartSecond", resourceCulture);
            }
        }

        internal static string PartTime {
            get {
                return ResourceManager.GetString("PartTime", resourceCulture);
            }
        }

        internal static string PartYear {
            get {
                return ResourceManager.GetString("PartYear", resourceCulture);
            }
        }

        internal static string PrimitivesCommandGroup {
            get {
                return ResourceManager.GetString("PrimitivesCommandGroup", resourceCulture);
            }
        }

        internal static string PrimitivesCommandGroupDescription {
            get {
                return ResourceManager.GetString("PrimitivesCommandGroupDescription", resourceCulture);
            }
        }

        internal static string PrintOptionsNotSpecified {
            get {
                return ResourceManager.GetString("PrintOptionsNotSpecified", resourceCulture);
            }
        }

        internal static string PrinterImproperlySet {
            get {
                return ResourceManager.GetString("PrinterImproperlySet", resourceCulture);
            }
        }

        internal static string RemoveItem {
            get {
                return ResourceManager.GetString("RemoveItem", resourceCulture);
            }
        }

        internal static string RemoveSelectedFileExportSettingsQuestion {
            get {
                return ResourceManager.GetString("RemoveSelectedFileExportSettingsQuestion", resourceCulture);
            }
        }

        internal static string ReplaceAll {
            get {
                return ResourceManager.GetString("ReplaceAll", resourceCulture);
            }
        }

        internal static string ReplacingRecordsUseInDictionaryEvents {
            get {
                return ResourceManager.GetString("ReplacingRecordsUseInDictionaryEvents", resourceCulture);
            }
        }

        internal static string RreservedFlushSuccessfullOnDrive {
            get {
                return ResourceManager.GetString("RreservedFlushSuccessfullOnDrive", resourceCulture);
            }
        }

        internal static string SecuritySettingsChanged {
            get {
                return ResourceManager.GetString("SecuritySettingsChanged", resourceCulture);
            }
        }

        internal static string SelectFolderToFileExport {
            get {
                return ResourceManager.GetString("SelectFolderToFileExport", resourceCulture);
            }
        }

        internal static string ServerNotSupported {
            get {
                return ResourceManager.GetString("ServerNotSupported", resourceCulture);
            }
        }

        internal static string ServiceNotFound {
            get {
                return ResourceManager.GetString("ServiceNotFound", resourceCulture);
            }
        }

        internal static string Severity {
            get {
                return ResourceManager.GetString("Severity", resourceCulture);
            }
        }

        internal static string SeverityDictionary {
            get {
                return ResourceManager.GetString("SeverityDictionary", resourceCulture);
            }
        }

        internal static string TableHeaderDoesntFitPageHeight {
            get {
                return ResourceManager.GetString("TableHeaderDoesntFitPageHeight", resourceCulture);
            }
        }

        internal static string Tag {
            get {
                return ResourceManager.GetString("Tag", resourceCulture);
            }
        }

        internal static string TextSortingAcsending {
            get {
                return ResourceManager.GetString("TextSortingAcsending", resourceCulture);
            }
        }

        internal static string TextSortingDecsending {
            get {
                return ResourceManager.GetString("TextSortingDecsending", resourceCulture);
            }
        }

        internal static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }

        internal static string TimeSortingAction {
            get {
                return ResourceManager.GetString("TimeSortingAction", resourceCulture);
            }
        }

        internal static string Type {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }

        internal static string TypeCannotBeEmpty {
            get {
                return ResourceManager.GetString("TypeCannotBeEmpty", resourceCulture);
            }
        }

        internal static string TypeFilterConditionControlAllTypes {
            get {
                return ResourceManager.GetString("TypeFilterConditionControlAllTypes", resourceCulture);
            }
        }

        internal static string TypeFilterConditionControlSelectedTypes {
            get {
                return ResourceManager.GetString("TypeFilterConditionControlSelectedTypes", resourceCulture);
            }
        }

        internal static string TypesDictionary {
            get {
                return ResourceManager.GetString("TypesDictionary", resourceCulture);
            }
        }

        internal static string UnknownGridColumnType {
            get {
                return ResourceManager.GetString("UnknownGridColumnType", resourceCulture);
            }
        }

        internal static string UsePrimitivePosition {
            get {
                return ResourceManager.GetString("UsePrimitivePosition", resourceCulture);
            }
        }

        internal static string WantContinue {
            get {
                return ResourceManager.GetString("WantContinue", resourceCulture);
            }
        }

        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }

        internal static string WidthPercent {
            get {
                return ResourceManager.GetString("WidthPercent", resourceCulture);
            }
        }

        internal static string WrongAsyncResultArg {
            get {
                return ResourceManager.GetString("WrongAsyncResultArg", resourceCulture);
            }
        }

        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
