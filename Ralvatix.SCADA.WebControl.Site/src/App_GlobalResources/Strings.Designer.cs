namespace Ralvatix.SCADA.WebControl.Site.App_GlobalResources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.SCADA.WebControl.Site.App_GlobalResources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AckAllConditionsTooltip {
            get {
                return ResourceManager.GetString("AckAllConditionsTooltip", resourceCulture);
            }
        }
        
        internal static string AckSelectedConditionTooltip {
            get {
                return ResourceManager.GetString("AckSelectedConditionTooltip", resourceCulture);
            }
        }
        
        internal static string ActiveAlarmsPage {
            get {
                return ResourceManager.GetString("ActiveAlarmsPage", resourceCulture);
            }
        }
        
        internal static string ActiveSettingsGroup {
            get {
                return ResourceManager.GetString("ActiveSettingsGroup", resourceCulture);
            }
        }
        
        internal static string AddPens {
            get {
                return ResourceManager.GetString("AddPens", resourceCulture);
            }
        }
        
        internal static string AddPensToolTip {
            get {
                return ResourceManager.GetString("AddPensToolTip", resourceCulture);
            }
        }
        
        internal static string AlarmsRefreshInterval {
            get {
                return ResourceManager.GetString("AlarmsRefreshInterval", resourceCulture);
            }
        }
        
        internal static string AlarmsWindowHeader {
            get {
                return ResourceManager.GetString("AlarmsWindowHeader", resourceCulture);
            }
        }
        
        internal static string ApplyButtonText {
            get {
                return ResourceManager.GetString("ApplyButtonText", resourceCulture);
            }
        }
        
        internal static string ApplyCommonFilters {
            get {
                return ResourceManager.GetString("ApplyCommonFilters", resourceCulture);
            }
        }
        
        internal static string ApplyFilters {
            get {
                return ResourceManager.GetString("ApplyFilters", resourceCulture);
            }
        }
        
        internal static string ApplyFromTimeCountFilter {
            get {
                return ResourceManager.GetString("ApplyFromTimeCountFilter", resourceCulture);
            }
        }
        
        internal static string ArgumentNull {
            get {
                return ResourceManager.GetString("ArgumentNull", resourceCulture);
            }
        }
        
        internal static string AuthorizationError {
            get {
                return ResourceManager.GetString("AuthorizationError", resourceCulture);
            }
        }
        
        internal static string AutoLimitsButtonToolTip {
            get {
                return ResourceManager.GetString("AutoLimitsButtonToolTip", resourceCulture);
            }
        }
        
        internal static string AutoLimitsTitle {
            get {
                return ResourceManager.GetString("AutoLimitsTitle", resourceCulture);
            }
        }
        
        internal static string AvailableColumnsHeader {
            get {
                return ResourceManager.GetString("AvailableColumnsHeader", resourceCulture);
            }
        }
        
        internal static string AxisTimeOffset {
            get {
                return ResourceManager.GetString("AxisTimeOffset", resourceCulture);
            }
        }
        
        internal static string AxisTimeOffsetToolTip {
            get {
                return ResourceManager.GetString("AxisTimeOffsetToolTip", resourceCulture);
            }
        }
        
        internal static string BackButtonToolTip {
            get {
                return ResourceManager.GetString("BackButtonToolTip", resourceCulture);
            }
        }
        
        internal static string BackColor_Name {
            get {
                return ResourceManager.GetString("BackColor_Name", resourceCulture);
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
        
        internal static string CancelButtonText {
            get {
                return ResourceManager.GetString("CancelButtonText", resourceCulture);
            }
        }
        
        internal static string Category_AxisTime {
            get {
                return ResourceManager.GetString("Category_AxisTime", resourceCulture);
            }
        }
        
        internal static string Category_Basic {
            get {
                return ResourceManager.GetString("Category_Basic", resourceCulture);
            }
        }
        
        internal static string Category_ValueAxis {
            get {
                return ResourceManager.GetString("Category_ValueAxis", resourceCulture);
            }
        }
        
        internal static string ChangeActiveSettingsGroup {
            get {
                return ResourceManager.GetString("ChangeActiveSettingsGroup", resourceCulture);
            }
        }
        
        internal static string ChangeCredentialsText {
            get {
                return ResourceManager.GetString("ChangeCredentialsText", resourceCulture);
            }
        }
        
        internal static string ChangeCredentialsTooltip {
            get {
                return ResourceManager.GetString("ChangeCredentialsTooltip", resourceCulture);
            }
        }
        
        internal static string ChangeDate {
            get {
                return ResourceManager.GetString("ChangeDate", resourceCulture);
            }
        }
        
        internal static string CloseButtonText {
            get {
                return ResourceManager.GetString("CloseButtonText", resourceCulture);
            }
        }
        
        internal static string CollapseCommand {
            get {
                return ResourceManager.GetString("CollapseCommand", resourceCulture);
            }
        }
        
        internal static string CollapseEventColumnsCommand {
            get {
                return ResourceManager.GetString("CollapseEventColumnsCommand", resourceCulture);
            }
        }
        
        internal static string CollapsePagerButtonToolTip {
            get {
                return ResourceManager.GetString("CollapsePagerButtonToolTip", resourceCulture);
            }
        }
        
        internal static string Connect {
            get {
                return ResourceManager.GetString("Connect", resourceCulture);
            }
        }
        
        internal static string CurrentPageTextBoxToolTip {
            get {
                return ResourceManager.GetString("CurrentPageTextBoxToolTip", resourceCulture);
            }
        }
        
        internal static string DateTime_Name {
            get {
                return ResourceManager.GetString("DateTime_Name", resourceCulture);
            }
        }
        
        internal static string Day {
            get {
                return ResourceManager.GetString("Day", resourceCulture);
            }
        }
        
        internal static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }
        
        internal static string DetailsToolTip {
            get {
                return ResourceManager.GetString("DetailsToolTip", resourceCulture);
            }
        }
        
        internal static string DocumentMap {
            get {
                return ResourceManager.GetString("DocumentMap", resourceCulture);
            }
        }
        
        internal static string DocumentMapButtonToolTip {
            get {
                return ResourceManager.GetString("DocumentMapButtonToolTip", resourceCulture);
            }
        }
        
        internal static string DrawingStartTime_Name {
            get {
                return ResourceManager.GetString("DrawingStartTime_Name", resourceCulture);
            }
        }
        
        internal static string EnteredValueMustBeBetween {
            get {
                return ResourceManager.GetString("EnteredValueMustBeBetween", resourceCulture);
            }
        }
        
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        internal static string ErrorCallToAdministrator {
            get {
                return ResourceManager.GetString("ErrorCallToAdministrator", resourceCulture);
            }
        }
        
        internal static string ErrorInWebControl {
            get {
                return ResourceManager.GetString("ErrorInWebControl", resourceCulture);
            }
        }
        
        internal static string ErrorWhileProccessing_Format {
            get {
                return ResourceManager.GetString("ErrorWhileProccessing_Format", resourceCulture);
            }
        }
        
        internal static string EventsProtocolPageTitle {
            get {
                return ResourceManager.GetString("EventsProtocolPageTitle", resourceCulture);
            }
        }
        
        internal static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        internal static string ExitTooltip {
            get {
                return ResourceManager.GetString("ExitTooltip", resourceCulture);
            }
        }
        
        internal static string ExpandCommand {
            get {
                return ResourceManager.GetString("ExpandCommand", resourceCulture);
            }
        }
        
        internal static string ExpandEventColumnsCommand {
            get {
                return ResourceManager.GetString("ExpandEventColumnsCommand", resourceCulture);
            }
        }
        
        internal static string ExportButtonText {
            get {
                return ResourceManager.GetString("ExportButtonText", resourceCulture);
            }
        }
        
        internal static string ExportButtonToolTip {
            get {
                return ResourceManager.GetString("ExportButtonToolTip", resourceCulture);
            }
        }
        
        internal static string ExportFormatsToolTip {
            get {
                return ResourceManager.GetString("ExportFormatsToolTip", resourceCulture);
            }
        }
        
        internal static string FalseValue {
            get {
                return ResourceManager.GetString("FalseValue", resourceCulture);
            }
        }
        
        internal static string FilterDescriptionHeader {
            get {
                return ResourceManager.GetString("FilterDescriptionHeader", resourceCulture);
            }
        }
        
        internal static string FilterFromCountLabelCount {
            get {
                return ResourceManager.GetString("FilterFromCountLabelCount", resourceCulture);
            }
        }
        
        internal static string FilterSettingsPanelHeader {
            get {
                return ResourceManager.GetString("FilterSettingsPanelHeader", resourceCulture);
            }
        }
        
        internal static string FiltersListHeader {
            get {
                return ResourceManager.GetString("FiltersListHeader", resourceCulture);
            }
        }
        
        internal static string FindButtonText {
            get {
                return ResourceManager.GetString("FindButtonText", resourceCulture);
            }
        }
        
        internal static string FindButtonToolTip {
            get {
                return ResourceManager.GetString("FindButtonToolTip", resourceCulture);
            }
        }
        
        internal static string FindNextButtonText {
            get {
                return ResourceManager.GetString("FindNextButtonText", resourceCulture);
            }
        }
        
        internal static string FindNextButtonToolTip {
            get {
                return ResourceManager.GetString("FindNextButtonToolTip", resourceCulture);
            }
        }
        
        internal static string FirstPageButtonToolTip {
            get {
                return ResourceManager.GetString("FirstPageButtonToolTip", resourceCulture);
            }
        }
        
        internal static string General_Desc_PeriodRefresh {
            get {
                return ResourceManager.GetString("General_Desc_PeriodRefresh", resourceCulture);
            }
        }
        
        internal static string General_Name_PeriodRefresh {
            get {
                return ResourceManager.GetString("General_Name_PeriodRefresh", resourceCulture);
            }
        }
        
        internal static string GoToTimeOkButtonText {
            get {
                return ResourceManager.GetString("GoToTimeOkButtonText", resourceCulture);
            }
        }
        
        internal static string Grid_Desc_AxisTimeAlignment {
            get {
                return ResourceManager.GetString("Grid_Desc_AxisTimeAlignment", resourceCulture);
            }
        }
        
        internal static string Grid_Name_AxisTimeAlignment {
            get {
                return ResourceManager.GetString("Grid_Name_AxisTimeAlignment", resourceCulture);
            }
        }
        
        internal static string Grid_Name_AxisTimeIntervalsPerShift {
            get {
                return ResourceManager.GetString("Grid_Name_AxisTimeIntervalsPerShift", resourceCulture);
            }
        }
        
        internal static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        internal static string HelpTooltip {
            get {
                return ResourceManager.GetString("HelpTooltip", resourceCulture);
            }
        }
        
        internal static string Hour {
            get {
                return ResourceManager.GetString("Hour", resourceCulture);
            }
        }
        
        internal static string IncorrectDataSourceEntryFormat {
            get {
                return ResourceManager.GetString("IncorrectDataSourceEntryFormat", resourceCulture);
            }
        }
        
        internal static string InvalidPageNumber {
            get {
                return ResourceManager.GetString("InvalidPageNumber", resourceCulture);
            }
        }
        
        internal static string LastPageButtonToolTip {
            get {
                return ResourceManager.GetString("LastPageButtonToolTip", resourceCulture);
            }
        }
        
        internal static string LeftButtonToolTip {
            get {
                return ResourceManager.GetString("LeftButtonToolTip", resourceCulture);
            }
        }
        
        internal static string LeftEndButtonToolTip {
            get {
                return ResourceManager.GetString("LeftEndButtonToolTip", resourceCulture);
            }
        }
        
        internal static string LeftPageButtonToolTip {
            get {
                return ResourceManager.GetString("LeftPageButtonToolTip", resourceCulture);
            }
        }
        
        internal static string LightPenButtonToolTip {
            get {
                return ResourceManager.GetString("LightPenButtonToolTip", resourceCulture);
            }
        }
        
        internal static string Limit_Desc_Coefficient {
            get {
                return ResourceManager.GetString("Limit_Desc_Coefficient", resourceCulture);
            }
        }
        
        internal static string Limit_Desc_CompleteChart {
            get {
                return ResourceManager.GetString("Limit_Desc_CompleteChart", resourceCulture);
            }
        }
        
        internal static string Limit_Desc_DashStyle {
            get {
                return ResourceManager.GetString("Limit_Desc_DashStyle", resourceCulture);
            }
        }
        
        internal static string Limit_Desc_DrawingStartStyle {
            get {
                return ResourceManager.GetString("Limit_Desc_DrawingStartStyle", resourceCulture);
            }
        }
        
        internal static string Limit_Desc_FillingColor {
            get {
                return ResourceManager.GetString("Limit_Desc_FillingColor", resourceCulture);
            }
        }
        
        internal static string Limit_Desc_LineColor {
            get {
                return ResourceManager.GetString("Limit_Desc_LineColor", resourceCulture);
            }
        }
        
        internal static string Limit_Desc_LineWidth {
            get {
                return ResourceManager.GetString("Limit_Desc_LineWidth", resourceCulture);
            }
        }
        
        internal static string Limit_Desc_ShowFilling {
            get {
                return ResourceManager.GetString("Limit_Desc_ShowFilling", resourceCulture);
            }
        }
        
        internal static string Limit_Desc_VisibleLimits {
            get {
                return ResourceManager.GetString("Limit_Desc_VisibleLimits", resourceCulture);
            }
        }
        
        internal static string Limit_Name_Coefficient {
            get {
                return ResourceManager.GetString("Limit_Name_Coefficient", resourceCulture);
            }
        }
        
        internal static string Limit_Name_CompleteChart {
            get {
                return ResourceManager.GetString("Limit_Name_CompleteChart", resourceCulture);
            }
        }
        
        internal static string Limit_Name_DashStyle {
            get {
                return ResourceManager.GetString("Limit_Name_DashStyle", resourceCulture);
            }
        }
        
        internal static string Limit_Name_FillingColor {
            get {
                return ResourceManager.GetString("Limit_Name_FillingColor", resourceCulture);
            }
        }
        
        internal static string Limit_Name_LineColor {
            get {
                return ResourceManager.GetString("Limit_Name_LineColor", resourceCulture);
            }
        }
        
        internal static string Limit_Name_LineWidth {
            get {
                return ResourceManager.GetString("Limit_Name_LineWidth", resourceCulture);
            }
        }
        
        internal static string Limit_Name_ShowFilling {
            get {
                return ResourceManager.GetString("Limit_Name_ShowFilling", resourceCulture);
            }
        }
        
        internal static string Limit_Name_VisibleLimits {
            get {
                return ResourceManager.GetString("Limit_Name_VisibleLimits", resourceCulture);
            }
        }
        
        internal static string LimitKind_Name {
            get {
                return ResourceManager.GetString("LimitKind_Name", resourceCulture);
            }
        }
        
        internal static string MessageMailBody {
            get {
                return ResourceManager.GetString("MessageMailBody", resourceCulture);
            }
        }
        
        internal static string Millisecond {
            get {
                return ResourceManager.GetString("Millisecond", resourceCulture);
            }
        }
        
        internal static string Minute {
            get {
                return ResourceManager.GetString("Minute", resourceCulture);
            }
        }
        
        internal static string MistimingPensButtonToolTip {
            get {
                return ResourceManager.GetString("MistimingPensButtonToolTip", resourceCulture);
            }
        }
        
        internal static string Month {
            get {
                return ResourceManager.GetString("Month", resourceCulture);
            }
        }
        
        internal static string NextPageButtonToolTip {
            get {
                return ResourceManager.GetString("NextPageButtonToolTip", resourceCulture);
            }
        }
        
        internal static string NoData {
            get {
                return ResourceManager.GetString("NoData", resourceCulture);
            }
        }
        
        internal static string NoMoreMatches {
            get {
                return ResourceManager.GetString("NoMoreMatches", resourceCulture);
            }
        }
        
        internal static string NotSetHostSpot {
            get {
                return ResourceManager.GetString("NotSetHostSpot", resourceCulture);
            }
        }
        
        internal static string NotSetHotSpotBuilder {
            get {
                return ResourceManager.GetString("NotSetHotSpotBuilder", resourceCulture);
            }
        }

        internal static string NullValue {
            get {
                return ResourceManager.GetString("NullValue", resourceCulture);
            }
        }

        internal static string PageOf {
            get {
                return ResourceManager.GetString("PageOf", resourceCulture);
            }
        }
        
        internal static string ParameterAreaButtonToolTip {
            get {
                return ResourceManager.GetString("ParameterAreaButtonToolTip", resourceCulture);
            }
        }
        
        internal static string PasswordPrompt {
            get {
                return ResourceManager.GetString("PasswordPrompt", resourceCulture);
            }
        }
        
        internal static string PenAutoLimit {
            get {
                return ResourceManager.GetString("PenAutoLimit", resourceCulture);
            }
        }
        
        internal static string PenHiLimitValue {
            get {
                return ResourceManager.GetString("PenHiLimitValue", resourceCulture);
            }
        }
        
        internal static string PenInfoTitle {
            get {
                return ResourceManager.GetString("PenInfoTitle", resourceCulture);
            }
        }
        
        internal static string PenLoLimitValue {
            get {
                return ResourceManager.GetString("PenLoLimitValue", resourceCulture);
            }
        }
        
        internal static string PenName {
            get {
                return ResourceManager.GetString("PenName", resourceCulture);
            }
        }
        
        internal static string PreviousPageButtonToolTip {
            get {
                return ResourceManager.GetString("PreviousPageButtonToolTip", resourceCulture);
            }
        }
        
        internal static string PrintButtonToolTip {
            get {
                return ResourceManager.GetString("PrintButtonToolTip", resourceCulture);
            }
        }
        
        internal static string Processing {
            get {
                return ResourceManager.GetString("Processing", resourceCulture);
            }
        }
        
        internal static string ProgressText {
            get {
                return ResourceManager.GetString("ProgressText", resourceCulture);
            }
        }
        
        internal static string ProjectTree {
            get {
                return ResourceManager.GetString("ProjectTree", resourceCulture);
            }
        }
        
        internal static string PropertiesButtonToolTip {
            get {
                return ResourceManager.GetString("PropertiesButtonToolTip", resourceCulture);
            }
        }
        
        internal static string RangeValidatorCountErrorMessage {
            get {
                return ResourceManager.GetString("RangeValidatorCountErrorMessage", resourceCulture);
            }
        }
        
        internal static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        internal static string RefreshAlarmRangeValidatorErrorMess {
            get {
                return ResourceManager.GetString("RefreshAlarmRangeValidatorErrorMess", resourceCulture);
            }
        }
        
        internal static string RefreshAlarmRequiredValidatorErrorMess {
            get {
                return ResourceManager.GetString("RefreshAlarmRequiredValidatorErrorMess", resourceCulture);
            }
        }
        
        internal static string RefreshButtonToolTip {
            get {
                return ResourceManager.GetString("RefreshButtonToolTip", resourceCulture);
            }
        }
        
        internal static string RefreshTimeButtonTooltip {
            get {
                return ResourceManager.GetString("RefreshTimeButtonTooltip", resourceCulture);
            }
        }
        
        internal static string RightButtonToolTip {
            get {
                return ResourceManager.GetString("RightButtonToolTip", resourceCulture);
            }
        }
        
        internal static string RightEndButtonToolTip {
            get {
                return ResourceManager.GetString("RightEndButtonToolTip", resourceCulture);
            }
        }
        
        internal static string RightPageButtonToolTip {
            get {
                return ResourceManager.GetString("RightPageButtonToolTip", resourceCulture);
            }
        }
        
        internal static string SaveFilterCondition {
            get {
                return ResourceManager.GetString("SaveFilterCondition", resourceCulture);
            }
        }
        
        internal static string SearchTextBoxToolTip {
            get {
                return ResourceManager.GetString("SearchTextBoxToolTip", resourceCulture);
            }
        }
        
        internal static string Second {
            get {
                return ResourceManager.GetString("Second", resourceCulture);
            }
        }
        
        internal static string SelectAll {
            get {
                return ResourceManager.GetString("SelectAll", resourceCulture);
            }
        }
        
        internal static string SelectAValue {
            get {
                return ResourceManager.GetString("SelectAValue", resourceCulture);
            }
        }
        
        internal static string SelectedColumnsHeader {
            get {
                return ResourceManager.GetString("SelectedColumnsHeader", resourceCulture);
            }
        }
        
        internal static string SelectedPenBindingSources {
            get {
                return ResourceManager.GetString("SelectedPenBindingSources", resourceCulture);
            }
        }
        
        internal static string SelectFormat {
            get {
                return ResourceManager.GetString("SelectFormat", resourceCulture);
            }
        }
        
        internal static string SendToSupport {
            get {
                return ResourceManager.GetString("SendToSupport", resourceCulture);
            }
        }
        
        internal static string SendToSupportToolTip {
            get {
                return ResourceManager.GetString("SendToSupportToolTip", resourceCulture);
            }
        }
        
        internal static string StringNotValid {
            get {
                return ResourceManager.GetString("StringNotValid", resourceCulture);
            }
        }
        
        internal static string SyncPenAllButtonToolTip {
            get {
                return ResourceManager.GetString("SyncPenAllButtonToolTip", resourceCulture);
            }
        }
        
        internal static string SyncPenBoundsButtonToolTip {
            get {
                return ResourceManager.GetString("SyncPenBoundsButtonToolTip", resourceCulture);
            }
        }
        
        internal static string SyncPenTimeButtonToolTip {
            get {
                return ResourceManager.GetString("SyncPenTimeButtonToolTip", resourceCulture);
            }
        }
        
        internal static string TextNotFound {
            get {
                return ResourceManager.GetString("TextNotFound", resourceCulture);
            }
        }
        
        internal static string ThereIsNoAccordingToTypeOfHotSpot {
            get {
                return ResourceManager.GetString("ThereIsNoAccordingToTypeOfHotSpot", resourceCulture);
            }
        }
        
        internal static string ThereIsNoInformationAboutDataRateWebControlApplicationServer {
            get {
                return ResourceManager.GetString("ThereIsNoInformationAboutDataRateWebControlApplicationServer" +
                        "", resourceCulture);
            }
        }
        
        internal static string ThereIsNoUserSessionInformation {
            get {
                return ResourceManager.GetString("ThereIsNoUserSessionInformation", resourceCulture);
            }
        }
        
        internal static string TimeFrom {
            get {
                return ResourceManager.GetString("TimeFrom", resourceCulture);
            }
        }
        
        internal static string TimeInterval_Type_Name {
            get {
                return ResourceManager.GetString("TimeInterval_Type_Name", resourceCulture);
            }
        }
        
        internal static string TimeTo {
            get {
                return ResourceManager.GetString("TimeTo", resourceCulture);
            }
        }
        
        internal static string TimeWindowButtonToolTip {
            get {
                return ResourceManager.GetString("TimeWindowButtonToolTip", resourceCulture);
            }
        }
        
        internal static string TimeWindowLabelToolTip {
            get {
                return ResourceManager.GetString("TimeWindowLabelToolTip", resourceCulture);
            }
        }
        
        internal static string TimeWindowTitle {
            get {
                return ResourceManager.GetString("TimeWindowTitle", resourceCulture);
            }
        }
        
        internal static string title_CollapseAll {
            get {
                return ResourceManager.GetString("title_CollapseAll", resourceCulture);
            }
        }
        
        internal static string title_ExpandAll {
            get {
                return ResourceManager.GetString("title_ExpandAll", resourceCulture);
            }
        }
        
        internal static string title_LiveMode {
            get {
                return ResourceManager.GetString("title_LiveMode", resourceCulture);
            }
        }
        
        internal static string title_Refresh {
            get {
                return ResourceManager.GetString("title_Refresh", resourceCulture);
            }
        }
        
        internal static string title_ToggleHelp {
            get {
                return ResourceManager.GetString("title_ToggleHelp", resourceCulture);
            }
        }
        
        internal static string TodayIs {
            get {
                return ResourceManager.GetString("TodayIs", resourceCulture);
            }
        }
        
        internal static string TooPettyValue {
            get {
                return ResourceManager.GetString("TooPettyValue", resourceCulture);
            }
        }
        
        internal static string ToTimeButtonToolTip {
            get {
                return ResourceManager.GetString("ToTimeButtonToolTip", resourceCulture);
            }
        }
        
        internal static string TrendAutoLimitsHiLimitRequired {
            get {
                return ResourceManager.GetString("TrendAutoLimitsHiLimitRequired", resourceCulture);
            }
        }
        
        internal static string TrendAutoLimitsLoLimitRequired {
            get {
                return ResourceManager.GetString("TrendAutoLimitsLoLimitRequired", resourceCulture);
            }
        }
        
        internal static string TrendDrawingTimeRequired {
            get {
                return ResourceManager.GetString("TrendDrawingTimeRequired", resourceCulture);
            }
        }
        
        internal static string TrendInfoAxisTimeOffsetRequired {
            get {
                return ResourceManager.GetString("TrendInfoAxisTimeOffsetRequired", resourceCulture);
            }
        }
        
        internal static string TrendInfoTimeIntervalsPerShiftRequired {
            get {
                return ResourceManager.GetString("TrendInfoTimeIntervalsPerShiftRequired", resourceCulture);
            }
        }
        
        internal static string TrendInfoTitle {
            get {
                return ResourceManager.GetString("TrendInfoTitle", resourceCulture);
            }
        }
        
        internal static string TrendIntervalValueRequired {
            get {
                return ResourceManager.GetString("TrendIntervalValueRequired", resourceCulture);
            }
        }
        
        internal static string TrueValue {
            get {
                return ResourceManager.GetString("TrueValue", resourceCulture);
            }
        }
        
        internal static string UseDatetimeNow {
            get {
                return ResourceManager.GetString("UseDatetimeNow", resourceCulture);
            }
        }
        
        internal static string UserLogin {
            get {
                return ResourceManager.GetString("UserLogin", resourceCulture);
            }
        }
        
        internal static string UserLoginToolTip {
            get {
                return ResourceManager.GetString("UserLoginToolTip", resourceCulture);
            }
        }
        
        internal static string UserNamePrompt {
            get {
                return ResourceManager.GetString("UserNamePrompt", resourceCulture);
            }
        }
        
        internal static string ValidatorRangeError {
            get {
                return ResourceManager.GetString("ValidatorRangeError", resourceCulture);
            }
        }
        
        internal static string Value_Name {
            get {
                return ResourceManager.GetString("Value_Name", resourceCulture);
            }
        }
        
        internal static string ViewReportButtonText {
            get {
                return ResourceManager.GetString("ViewReportButtonText", resourceCulture);
            }
        }
        
        internal static string VisibleAlarmColumnSettings {
            get {
                return ResourceManager.GetString("VisibleAlarmColumnSettings", resourceCulture);
            }
        }
        
        internal static string Week {
            get {
                return ResourceManager.GetString("Week", resourceCulture);
            }
        }
        
        internal static string WrongLoginOrPassword {
            get {
                return ResourceManager.GetString("WrongLoginOrPassword", resourceCulture);
            }
        }
        
        internal static string Year {
            get {
                return ResourceManager.GetString("Year", resourceCulture);
            }
        }
        
        internal static string ZoomButtonToolTip {
            get {
                return ResourceManager.GetString("ZoomButtonToolTip", resourceCulture);
            }
        }
        
        internal static string ZoomControlToolTip {
            get {
                return ResourceManager.GetString("ZoomControlToolTip", resourceCulture);
            }
        }
        
        internal static string ZoomToPageWidth {
            get {
                return ResourceManager.GetString("ZoomToPageWidth", resourceCulture);
            }
        }
        
        internal static string ZoomToWholePage {
            get {
                return ResourceManager.GetString("ZoomToWholePage", resourceCulture);
            }
        }
    }
}
