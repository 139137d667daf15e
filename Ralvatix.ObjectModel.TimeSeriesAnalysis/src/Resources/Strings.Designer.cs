namespace Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources {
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
                    resourceMan = new global::System.Resources.ResourceManager("Ralvatix.ObjectModel.TimeSeriesAnalysis.Resources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ActiveSettingsGroup {
            get {
                return ResourceManager.GetString("ActiveSettingsGroup", resourceCulture);
            }
        }

        internal static string AddAlarmPen {
            get {
                return ResourceManager.GetString("AddAlarmPen", resourceCulture);
            }
        }

        internal static string AddHorizontalChart {
            get {
                return ResourceManager.GetString("AddHorizontalChart", resourceCulture);
            }
        }

        internal static string AddPen {
            get {
                return ResourceManager.GetString("AddPen", resourceCulture);
            }
        }

        internal static string AddPensFromBindingFormText {
            get {
                return ResourceManager.GetString("AddPensFromBindingFormText", resourceCulture);
            }
        }

        internal static string AddTrend {
            get {
                return ResourceManager.GetString("AddTrend", resourceCulture);
            }
        }

        internal static string AddTrendPen {
            get {
                return ResourceManager.GetString("AddTrendPen", resourceCulture);
            }
        }

        internal static string AddVerticalChart {
            get {
                return ResourceManager.GetString("AddVerticalChart", resourceCulture);
            }
        }

        internal static string AlarmPen {
            get {
                return ResourceManager.GetString("AlarmPen", resourceCulture);
            }
        }

        internal static string ArgumentOutOfRange {
            get {
                return ResourceManager.GetString("ArgumentOutOfRange", resourceCulture);
            }
        }

        internal static string BindingForPen_Add {
            get {
                return ResourceManager.GetString("BindingForPen_Add", resourceCulture);
            }
        }

        internal static string BindingForPen_Binding {
            get {
                return ResourceManager.GetString("BindingForPen_Binding", resourceCulture);
            }
        }

        internal static string BindingForPen_Clear {
            get {
                return ResourceManager.GetString("BindingForPen_Clear", resourceCulture);
            }
        }

        internal static string BindingForPen_Name {
            get {
                return ResourceManager.GetString("BindingForPen_Name", resourceCulture);
            }
        }

        internal static string BindingForPen_PenName {
            get {
                return ResourceManager.GetString("BindingForPen_PenName", resourceCulture);
            }
        }

        internal static string BindingForPen_Remove {
            get {
                return ResourceManager.GetString("BindingForPen_Remove", resourceCulture);
            }
        }

        internal static string BindingGroupName {
            get {
                return ResourceManager.GetString("BindingGroupName", resourceCulture);
            }
        }

        internal static string BindingGroup_Add {
            get {
                return ResourceManager.GetString("BindingGroup_Add", resourceCulture);
            }
        }

        internal static string BindingGroup_Clear {
            get {
                return ResourceManager.GetString("BindingGroup_Clear", resourceCulture);
            }
        }

        internal static string BindingGroup_Remove {
            get {
                return ResourceManager.GetString("BindingGroup_Remove", resourceCulture);
            }
        }

        internal static string BindingNotValid {
            get {
                return ResourceManager.GetString("BindingNotValid", resourceCulture);
            }
        }

        internal static string BindingsGroup {
            get {
                return ResourceManager.GetString("BindingsGroup", resourceCulture);
            }
        }

        internal static string Bottom {
            get {
                return ResourceManager.GetString("Bottom", resourceCulture);
            }
        }

        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }

        internal static string CancelText {
            get {
                return ResourceManager.GetString("CancelText", resourceCulture);
            }
        }

        internal static string ChangeSettingsGroup {
            get {
                return ResourceManager.GetString("ChangeSettingsGroup", resourceCulture);
            }
        }

        internal static string ChangedSettingsGroup {
            get {
                return ResourceManager.GetString("ChangedSettingsGroup", resourceCulture);
            }
        }

        internal static string ChartHeight {
            get {
                return ResourceManager.GetString("ChartHeight", resourceCulture);
            }
        }

        internal static string ChartPresentationErrorWhenLoading {
            get {
                return ResourceManager.GetString("ChartPresentationErrorWhenLoading", resourceCulture);
            }
        }

        internal static string ChartPresentationInvalidType {
            get {
                return ResourceManager.GetString("ChartPresentationInvalidType", resourceCulture);
            }
        }

        internal static string ChartWidth {
            get {
                return ResourceManager.GetString("ChartWidth", resourceCulture);
            }
        }

        internal static string CoefficientValueChanged {
            get {
                return ResourceManager.GetString("CoefficientValueChanged", resourceCulture);
            }
        }

        internal static string CreateSettingsGroupFromCurrent {
            get {
                return ResourceManager.GetString("CreateSettingsGroupFromCurrent", resourceCulture);
            }
        }

        internal static string CreatingAnaliticalTrend {
            get {
                return ResourceManager.GetString("CreatingAnaliticalTrend", resourceCulture);
            }
        }

        internal static string CreatingAnaliticalTrends {
            get {
                return ResourceManager.GetString("CreatingAnaliticalTrends", resourceCulture);
            }
        }

        internal static string CreatingAnaliticalTrendsErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingAnaliticalTrendsErrorBadTemplate", resourceCulture);
            }
        }

        internal static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }

        internal static string DataValue {
            get {
                return ResourceManager.GetString("DataValue", resourceCulture);
            }
        }

        internal static string DeSelectAllText {
            get {
                return ResourceManager.GetString("DeSelectAllText", resourceCulture);
            }
        }

        internal static string DeleteAllSelected {
            get {
                return ResourceManager.GetString("DeleteAllSelected", resourceCulture);
            }
        }

        internal static string DeleteChart {
            get {
                return ResourceManager.GetString("DeleteChart", resourceCulture);
            }
        }

        internal static string DeleteInvalid {
            get {
                return ResourceManager.GetString("DeleteInvalid", resourceCulture);
            }
        }

        internal static string DeletePen {
            get {
                return ResourceManager.GetString("DeletePen", resourceCulture);
            }
        }

        internal static string DeleteSelected {
            get {
                return ResourceManager.GetString("DeleteSelected", resourceCulture);
            }
        }

        internal static string DeleteSettingsGroup {
            get {
                return ResourceManager.GetString("DeleteSettingsGroup", resourceCulture);
            }
        }

        internal static string DeleteTrend {
            get {
                return ResourceManager.GetString("DeleteTrend", resourceCulture);
            }
        }

        internal static string DeleteTrendToolTip {
            get {
                return ResourceManager.GetString("DeleteTrendToolTip", resourceCulture);
            }
        }

        internal static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }

        internal static string FilterText {
            get {
                return ResourceManager.GetString("FilterText", resourceCulture);
            }
        }

        internal static string GoToTime {
            get {
                return ResourceManager.GetString("GoToTime", resourceCulture);
            }
        }

        internal static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }

        internal static string HiLimit_Value_Name {
            get {
                return ResourceManager.GetString("HiLimit_Value_Name", resourceCulture);
            }
        }

        internal static string Id {
            get {
                return ResourceManager.GetString("Id", resourceCulture);
            }
        }

        internal static string InvalidChartPresentation {
            get {
                return ResourceManager.GetString("InvalidChartPresentation", resourceCulture);
            }
        }

        internal static string InvalidHiLimitsBindings {
            get {
                return ResourceManager.GetString("InvalidHiLimitsBindings", resourceCulture);
            }
        }

        internal static string InvalidLimits {
            get {
                return ResourceManager.GetString("InvalidLimits", resourceCulture);
            }
        }

        internal static string InvalidLoLimitsBindings {
            get {
                return ResourceManager.GetString("InvalidLoLimitsBindings", resourceCulture);
            }
        }

        internal static string InvertVisibilityPens {
            get {
                return ResourceManager.GetString("InvertVisibilityPens", resourceCulture);
            }
        }

        internal static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }

        internal static string LegendLocation {
            get {
                return ResourceManager.GetString("LegendLocation", resourceCulture);
            }
        }

        internal static string LimitCustomizationKind_Name {
            get {
                return ResourceManager.GetString("LimitCustomizationKind_Name", resourceCulture);
            }
        }

        internal static string LimitCustomizationKind_Name_HiLimitBinder {
            get {
                return ResourceManager.GetString("LimitCustomizationKind_Name_HiLimitBinder", resourceCulture);
            }
        }

        internal static string LimitCustomizationKind_Name_LoLimitBinder {
            get {
                return ResourceManager.GetString("LimitCustomizationKind_Name_LoLimitBinder", resourceCulture);
            }
        }

        internal static string LimitKind_Automatic {
            get {
                return ResourceManager.GetString("LimitKind_Automatic", resourceCulture);
            }
        }

        internal static string LimitKind_Name {
            get {
                return ResourceManager.GetString("LimitKind_Name", resourceCulture);
            }
        }

        internal static string Limit_Name_BadQualityColor {
            get {
                return ResourceManager.GetString("Limit_Name_BadQualityColor", resourceCulture);
            }
        }

        internal static string Limit_Name_Coefficient {
            get {
                return ResourceManager.GetString("Limit_Name_Coefficient", resourceCulture);
            }
        }

        internal static string Limit_Name_CoefficientBind {
            get {
                return ResourceManager.GetString("Limit_Name_CoefficientBind", resourceCulture);
            }
        }

        internal static string Limit_Name_CoefficientBindMode {
            get {
                return ResourceManager.GetString("Limit_Name_CoefficientBindMode", resourceCulture);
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

        internal static string Limit_Name_FontLabel {
            get {
                return ResourceManager.GetString("Limit_Name_FontLabel", resourceCulture);
            }
        }

        internal static string Limit_Name_FontLabelColor {
            get {
                return ResourceManager.GetString("Limit_Name_FontLabelColor", resourceCulture);
            }
        }

        internal static string Limit_Name_GoodQualityColor {
            get {
                return ResourceManager.GetString("Limit_Name_GoodQualityColor", resourceCulture);
            }
        }

        internal static string Limit_Name_HiLimitScaleValue {
            get {
                return ResourceManager.GetString("Limit_Name_HiLimitScaleValue", resourceCulture);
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

        internal static string Limit_Name_LoLimitScaleValue {
            get {
                return ResourceManager.GetString("Limit_Name_LoLimitScaleValue", resourceCulture);
            }
        }

        internal static string Limit_Name_PenStyle {
            get {
                return ResourceManager.GetString("Limit_Name_PenStyle", resourceCulture);
            }
        }

        internal static string Limit_Name_PointStyle {
            get {
                return ResourceManager.GetString("Limit_Name_PointStyle", resourceCulture);
            }
        }

        internal static string Limit_Name_Radius {
            get {
                return ResourceManager.GetString("Limit_Name_Radius", resourceCulture);
            }
        }

        internal static string Limit_Name_ShowDotes {
            get {
                return ResourceManager.GetString("Limit_Name_ShowDotes", resourceCulture);
            }
        }

        internal static string Limit_Name_ShowFilling {
            get {
                return ResourceManager.GetString("Limit_Name_ShowFilling", resourceCulture);
            }
        }

        internal static string Limit_Name_ShowValue {
            get {
                return ResourceManager.GetString("Limit_Name_ShowValue", resourceCulture);
            }
        }

        internal static string Limit_Name_UncertainQualityColor {
            get {
                return ResourceManager.GetString("Limit_Name_UncertainQualityColor", resourceCulture);
            }
        }

        internal static string Limit_Name_Visible {
            get {
                return ResourceManager.GetString("Limit_Name_Visible", resourceCulture);
            }
        }

        internal static string Limit_Name_VisibleLimits {
            get {
                return ResourceManager.GetString("Limit_Name_VisibleLimits", resourceCulture);
            }
        }

        internal static string LoLimit_Value_Name {
            get {
                return ResourceManager.GetString("LoLimit_Value_Name", resourceCulture);
            }
        }

        internal static string MoveDownPen {
            get {
                return ResourceManager.GetString("MoveDownPen", resourceCulture);
            }
        }

        internal static string MoveUpPen {
            get {
                return ResourceManager.GetString("MoveUpPen", resourceCulture);
            }
        }

        internal static string NameAlreadyExist {
            get {
                return ResourceManager.GetString("NameAlreadyExist", resourceCulture);
            }
        }

        internal static string Name_CacheData {
            get {
                return ResourceManager.GetString("Name_CacheData", resourceCulture);
            }
        }

        internal static string Name_IncludeBounds {
            get {
                return ResourceManager.GetString("Name_IncludeBounds", resourceCulture);
            }
        }

        internal static string NewPenName {
            get {
                return ResourceManager.GetString("NewPenName", resourceCulture);
            }
        }

        internal static string NoData {
            get {
                return ResourceManager.GetString("NoData", resourceCulture);
            }
        }

        internal static string NoPens {
            get {
                return ResourceManager.GetString("NoPens", resourceCulture);
            }
        }

        internal static string OkButton {
            get {
                return ResourceManager.GetString("OkButton", resourceCulture);
            }
        }

        internal static string OkText {
            get {
                return ResourceManager.GetString("OkText", resourceCulture);
            }
        }

        internal static string OnOffDotes {
            get {
                return ResourceManager.GetString("OnOffDotes", resourceCulture);
            }
        }

        internal static string OnOffFillingPen {
            get {
                return ResourceManager.GetString("OnOffFillingPen", resourceCulture);
            }
        }

        internal static string OnOffLabels {
            get {
                return ResourceManager.GetString("OnOffLabels", resourceCulture);
            }
        }

        internal static string PageSetup {
            get {
                return ResourceManager.GetString("PageSetup", resourceCulture);
            }
        }

        internal static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }

        internal static string PasteBindingForPenPlural {
            get {
                return ResourceManager.GetString("PasteBindingForPenPlural", resourceCulture);
            }
        }

        internal static string PasteBindingsGroupPlural {
            get {
                return ResourceManager.GetString("PasteBindingsGroupPlural", resourceCulture);
            }
        }

        internal static string PenBindingSources {
            get {
                return ResourceManager.GetString("PenBindingSources", resourceCulture);
            }
        }

        internal static string PenDown {
            get {
                return ResourceManager.GetString("PenDown", resourceCulture);
            }
        }

        internal static string PenTrend_Property_ProgressDelay {
            get {
                return ResourceManager.GetString("PenTrend_Property_ProgressDelay", resourceCulture);
            }
        }

        internal static string PenTrend_Property_ProgressOpacity {
            get {
                return ResourceManager.GetString("PenTrend_Property_ProgressOpacity", resourceCulture);
            }
        }

        internal static string PenTrend_Property_ShowProgress {
            get {
                return ResourceManager.GetString("PenTrend_Property_ShowProgress", resourceCulture);
            }
        }

        internal static string PenUp {
            get {
                return ResourceManager.GetString("PenUp", resourceCulture);
            }
        }

        internal static string Pen_Name_Name {
            get {
                return ResourceManager.GetString("Pen_Name_Name", resourceCulture);
            }
        }

        internal static string Pen_Name_PenBind {
            get {
                return ResourceManager.GetString("Pen_Name_PenBind", resourceCulture);
            }
        }

        internal static string Pen_Name_Visible {
            get {
                return ResourceManager.GetString("Pen_Name_Visible", resourceCulture);
            }
        }

        internal static string Pens_Clear {
            get {
                return ResourceManager.GetString("Pens_Clear", resourceCulture);
            }
        }

        internal static string Pens_Name {
            get {
                return ResourceManager.GetString("Pens_Name", resourceCulture);
            }
        }

        internal static string PluralPaste {
            get {
                return ResourceManager.GetString("PluralPaste", resourceCulture);
            }
        }

        internal static string PresentationNotFound {
            get {
                return ResourceManager.GetString("PresentationNotFound", resourceCulture);
            }
        }

        internal static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }

        internal static string PrintPreview {
            get {
                return ResourceManager.GetString("PrintPreview", resourceCulture);
            }
        }

        internal static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }

        internal static string PropertiesBtn_Tooltip {
            get {
                return ResourceManager.GetString("PropertiesBtn_Tooltip", resourceCulture);
            }
        }

        internal static string QuestionToSave {
            get {
                return ResourceManager.GetString("QuestionToSave", resourceCulture);
            }
        }

        internal static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }

        internal static string RenameSettingsGroup {
            get {
                return ResourceManager.GetString("RenameSettingsGroup", resourceCulture);
            }
        }

        internal static string ResetProperties {
            get {
                return ResourceManager.GetString("ResetProperties", resourceCulture);
            }
        }

        internal static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }

        internal static string RuntimeChangedFlag {
            get {
                return ResourceManager.GetString("RuntimeChangedFlag", resourceCulture);
            }
        }

        internal static string SaveAnalyticPresentation {
            get {
                return ResourceManager.GetString("SaveAnalyticPresentation", resourceCulture);
            }
        }

        internal static string SaveImage {
            get {
                return ResourceManager.GetString("SaveImage", resourceCulture);
            }
        }

        internal static string SelectAllText {
            get {
                return ResourceManager.GetString("SelectAllText", resourceCulture);
            }
        }

        internal static string SelectInvalid {
            get {
                return ResourceManager.GetString("SelectInvalid", resourceCulture);
            }
        }

        internal static string ServiceNotFound {
            get {
                return ResourceManager.GetString("ServiceNotFound", resourceCulture);
            }
        }

        internal static string ServiceNotSupported {
            get {
                return ResourceManager.GetString("ServiceNotSupported", resourceCulture);
            }
        }

        internal static string SettingsGroup_Name {
            get {
                return ResourceManager.GetString("SettingsGroup_Name", resourceCulture);
            }
        }

        internal static string SettingsGroups_Name {
            get {
                return ResourceManager.GetString("SettingsGroups_Name", resourceCulture);
            }
        }

        internal static string ShowAllPens {
            get {
                return ResourceManager.GetString("ShowAllPens", resourceCulture);
            }
        }

        internal static string Synchronize {
            get {
                return ResourceManager.GetString("Synchronize", resourceCulture);
            }
        }

        internal static string TS_OneSettingsGroupNotRemoved {
            get {
                return ResourceManager.GetString("TS_OneSettingsGroupNotRemoved", resourceCulture);
            }
        }

        internal static string TemplatesNothingBindings {
            get {
                return ResourceManager.GetString("TemplatesNothingBindings", resourceCulture);
            }
        }

        internal static string TimeValue {
            get {
                return ResourceManager.GetString("TimeValue", resourceCulture);
            }
        }

        internal static string TimeWindow_Title {
            get {
                return ResourceManager.GetString("TimeWindow_Title", resourceCulture);
            }
        }

        internal static string Top {
            get {
                return ResourceManager.GetString("Top", resourceCulture);
            }
        }

        internal static string TrendDefaultName {
            get {
                return ResourceManager.GetString("TrendDefaultName", resourceCulture);
            }
        }

        internal static string TrendFormTitle {
            get {
                return ResourceManager.GetString("TrendFormTitle", resourceCulture);
            }
        }

        internal static string TrendPenNotBound {
            get {
                return ResourceManager.GetString("TrendPenNotBound", resourceCulture);
            }
        }

        internal static string Trend_Name_LightPenEnable {
            get {
                return ResourceManager.GetString("Trend_Name_LightPenEnable", resourceCulture);
            }
        }

        internal static string Trend_Name_LightPenZoom {
            get {
                return ResourceManager.GetString("Trend_Name_LightPenZoom", resourceCulture);
            }
        }

        internal static string TroubleDescription_InvalidTrendPens {
            get {
                return ResourceManager.GetString("TroubleDescription_InvalidTrendPens", resourceCulture);
            }
        }

        internal static string TroubleDescription_InvalidTrendTitleBinding {
            get {
                return ResourceManager.GetString("TroubleDescription_InvalidTrendTitleBinding", resourceCulture);
            }
        }

        internal static string TroubleName_InvalidTrendPens {
            get {
                return ResourceManager.GetString("TroubleName_InvalidTrendPens", resourceCulture);
            }
        }

        internal static string TroubleName_InvalidTrendTitleBinding {
            get {
                return ResourceManager.GetString("TroubleName_InvalidTrendTitleBinding", resourceCulture);
            }
        }

        internal static string UnableToAttributeBindingWithType {
            get {
                return ResourceManager.GetString("UnableToAttributeBindingWithType", resourceCulture);
            }
        }

        internal static string UnableToUseCombinedConditionBinding {
            get {
                return ResourceManager.GetString("UnableToUseCombinedConditionBinding", resourceCulture);
            }
        }

        internal static string UndoCommand_Chart_Property {
            get {
                return ResourceManager.GetString("UndoCommand_Chart_Property", resourceCulture);
            }
        }

        internal static string UndoCommand_Primitive_Property {
            get {
                return ResourceManager.GetString("UndoCommand_Primitive_Property", resourceCulture);
            }
        }

        internal static string Validating {
            get {
                return ResourceManager.GetString("Validating", resourceCulture);
            }
        }

        internal static string VeryLargeValueSetHere {
            get {
                return ResourceManager.GetString("VeryLargeValueSetHere", resourceCulture);
            }
        }

        internal static string VerySmallValueSetHere {
            get {
                return ResourceManager.GetString("VerySmallValueSetHere", resourceCulture);
            }
        }

        internal static string VisibleOnlyThisPen {
            get {
                return ResourceManager.GetString("VisibleOnlyThisPen", resourceCulture);
            }
        }

        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }

        internal static string WrongAsyncResultArg {
            get {
                return ResourceManager.GetString("WrongAsyncResultArg", resourceCulture);
            }
        }

        internal static string none {
            get {
                return ResourceManager.GetString("none", resourceCulture);
            }
        }

        internal static string toStringNone {
            get {
                return ResourceManager.GetString("toStringNone", resourceCulture);
            }
        }
    }
}
