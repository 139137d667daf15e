// Missing from the first commit: the strongly typed access to the SCADA core's strings (the base name
// LR.cs also reads), with the keys this assembly reads.
namespace Ralvatix.SCADA.Core.Resources {
    using System.Globalization;
    using System.Resources;

    internal class Strings {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager {
            get {
                if (ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("Ralvatix.SCADA.Core.Resources.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AddHorizontalSplitter {
            get {
                return ResourceManager.GetString("AddHorizontalSplitter", resourceCulture);
            }
        }

        internal static string AddPresentationLocator {
            get {
                return ResourceManager.GetString("AddPresentationLocator", resourceCulture);
            }
        }

        internal static string AddSharedLibraryItem {
            get {
                return ResourceManager.GetString("AddSharedLibraryItem", resourceCulture);
            }
        }

        internal static string AddVerticalSplitter {
            get {
                return ResourceManager.GetString("AddVerticalSplitter", resourceCulture);
            }
        }

        internal static string Add_ExistingItem {
            get {
                return ResourceManager.GetString("Add_ExistingItem", resourceCulture);
            }
        }

        internal static string Add_ExistingItem_desc {
            get {
                return ResourceManager.GetString("Add_ExistingItem_desc", resourceCulture);
            }
        }

        internal static string Add_SharedLibraryItem {
            get {
                return ResourceManager.GetString("Add_SharedLibraryItem", resourceCulture);
            }
        }

        internal static string Add_SharedLibraryItem_desc {
            get {
                return ResourceManager.GetString("Add_SharedLibraryItem_desc", resourceCulture);
            }
        }

        internal static string AlgorithmCrossingName {
            get {
                return ResourceManager.GetString("AlgorithmCrossingName", resourceCulture);
            }
        }

        internal static string AlgorithmNotSupported {
            get {
                return ResourceManager.GetString("AlgorithmNotSupported", resourceCulture);
            }
        }

        internal static string Amplitude {
            get {
                return ResourceManager.GetString("Amplitude", resourceCulture);
            }
        }

        internal static string ApplyDesktopRegionsQuestion {
            get {
                return ResourceManager.GetString("ApplyDesktopRegionsQuestion", resourceCulture);
            }
        }

        internal static string ArgumentInvalidType {
            get {
                return ResourceManager.GetString("ArgumentInvalidType", resourceCulture);
            }
        }

        internal static string ArgumentNull {
            get {
                return ResourceManager.GetString("ArgumentNull", resourceCulture);
            }
        }

        internal static string ArgumentOutOfRange {
            get {
                return ResourceManager.GetString("ArgumentOutOfRange", resourceCulture);
            }
        }

        internal static string ArgumentReusing {
            get {
                return ResourceManager.GetString("ArgumentReusing", resourceCulture);
            }
        }

        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }

        internal static string CSExpErr {
            get {
                return ResourceManager.GetString("CSExpErr", resourceCulture);
            }
        }

        internal static string CSExprWarning {
            get {
                return ResourceManager.GetString("CSExprWarning", resourceCulture);
            }
        }

        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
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

        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }

        internal static string CollectionIsEmpty {
            get {
                return ResourceManager.GetString("CollectionIsEmpty", resourceCulture);
            }
        }

        internal static string CreateLibraryObjectsWizard {
            get {
                return ResourceManager.GetString("CreateLibraryObjectsWizard", resourceCulture);
            }
        }

        internal static string CreateScenesProcess {
            get {
                return ResourceManager.GetString("CreateScenesProcess", resourceCulture);
            }
        }

        internal static string CreatedObject {
            get {
                return ResourceManager.GetString("CreatedObject", resourceCulture);
            }
        }

        internal static string CreatedObjects {
            get {
                return ResourceManager.GetString("CreatedObjects", resourceCulture);
            }
        }

        internal static string CreatedSceneFromMnemoscheme {
            get {
                return ResourceManager.GetString("CreatedSceneFromMnemoscheme", resourceCulture);
            }
        }

        internal static string CreatedScenesOnMnemoscheme {
            get {
                return ResourceManager.GetString("CreatedScenesOnMnemoscheme", resourceCulture);
            }
        }

        internal static string CreatedScenesOnMnemoschemeWithCounter {
            get {
                return ResourceManager.GetString("CreatedScenesOnMnemoschemeWithCounter", resourceCulture);
            }
        }

        internal static string CreatingDigitalNoiseTag {
            get {
                return ResourceManager.GetString("CreatingDigitalNoiseTag", resourceCulture);
            }
        }

        internal static string CreatingDigitalNoiseTagErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingDigitalNoiseTagErrorBadTemplate", resourceCulture);
            }
        }

        internal static string CreatingDigitalNoiseTags {
            get {
                return ResourceManager.GetString("CreatingDigitalNoiseTags", resourceCulture);
            }
        }

        internal static string CreatingMnemoscheme {
            get {
                return ResourceManager.GetString("CreatingMnemoscheme", resourceCulture);
            }
        }

        internal static string CreatingMnemoschemes {
            get {
                return ResourceManager.GetString("CreatingMnemoschemes", resourceCulture);
            }
        }

        internal static string CreatingMnemoschemesErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingMnemoschemesErrorBadTemplate", resourceCulture);
            }
        }

        internal static string CreatingRandomTag {
            get {
                return ResourceManager.GetString("CreatingRandomTag", resourceCulture);
            }
        }

        internal static string CreatingRandomTagErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingRandomTagErrorBadTemplate", resourceCulture);
            }
        }

        internal static string CreatingRandomsTags {
            get {
                return ResourceManager.GetString("CreatingRandomsTags", resourceCulture);
            }
        }

        internal static string CreatingSawtoothTag {
            get {
                return ResourceManager.GetString("CreatingSawtoothTag", resourceCulture);
            }
        }

        internal static string CreatingSawtoothTagErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingSawtoothTagErrorBadTemplate", resourceCulture);
            }
        }

        internal static string CreatingSawtoothTags {
            get {
                return ResourceManager.GetString("CreatingSawtoothTags", resourceCulture);
            }
        }

        internal static string CreatingSquareTag {
            get {
                return ResourceManager.GetString("CreatingSquareTag", resourceCulture);
            }
        }

        internal static string CreatingSquareTagErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingSquareTagErrorBadTemplate", resourceCulture);
            }
        }

        internal static string CreatingSquaresTags {
            get {
                return ResourceManager.GetString("CreatingSquaresTags", resourceCulture);
            }
        }

        internal static string CreatingTriangleTag {
            get {
                return ResourceManager.GetString("CreatingTriangleTag", resourceCulture);
            }
        }

        internal static string CreatingTriangleTagErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingTriangleTagErrorBadTemplate", resourceCulture);
            }
        }

        internal static string CreatingTrianglesTags {
            get {
                return ResourceManager.GetString("CreatingTrianglesTags", resourceCulture);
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

        internal static string DataSources {
            get {
                return ResourceManager.GetString("DataSources", resourceCulture);
            }
        }

        internal static string Debugging {
            get {
                return ResourceManager.GetString("Debugging", resourceCulture);
            }
        }

        internal static string Delta {
            get {
                return ResourceManager.GetString("Delta", resourceCulture);
            }
        }

        internal static string Desktop {
            get {
                return ResourceManager.GetString("Desktop", resourceCulture);
            }
        }

        internal static string DesktopMaximulLevelsReached {
            get {
                return ResourceManager.GetString("DesktopMaximulLevelsReached", resourceCulture);
            }
        }

        internal static string DesktopNotFound {
            get {
                return ResourceManager.GetString("DesktopNotFound", resourceCulture);
            }
        }

        internal static string DesktopPropertiesChanged {
            get {
                return ResourceManager.GetString("DesktopPropertiesChanged", resourceCulture);
            }
        }

        internal static string DesktopRegionSize {
            get {
                return ResourceManager.GetString("DesktopRegionSize", resourceCulture);
            }
        }

        internal static string DesktopRegionSizeSimple {
            get {
                return ResourceManager.GetString("DesktopRegionSizeSimple", resourceCulture);
            }
        }

        internal static string Desktop_added {
            get {
                return ResourceManager.GetString("Desktop_added", resourceCulture);
            }
        }

        internal static string Desktop_down {
            get {
                return ResourceManager.GetString("Desktop_down", resourceCulture);
            }
        }

        internal static string Desktop_removed {
            get {
                return ResourceManager.GetString("Desktop_removed", resourceCulture);
            }
        }

        internal static string Desktop_up {
            get {
                return ResourceManager.GetString("Desktop_up", resourceCulture);
            }
        }

        internal static string Desktops {
            get {
                return ResourceManager.GetString("Desktops", resourceCulture);
            }
        }

        internal static string DesktopsChanged {
            get {
                return ResourceManager.GetString("DesktopsChanged", resourceCulture);
            }
        }

        internal static string DesktopsFilterTooltipText {
            get {
                return ResourceManager.GetString("DesktopsFilterTooltipText", resourceCulture);
            }
        }

        internal static string Desktops_cleared {
            get {
                return ResourceManager.GetString("Desktops_cleared", resourceCulture);
            }
        }

        internal static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }

        internal static string EditMacro {
            get {
                return ResourceManager.GetString("EditMacro", resourceCulture);
            }
        }

        internal static string EditSecuritySettings {
            get {
                return ResourceManager.GetString("EditSecuritySettings", resourceCulture);
            }
        }

        internal static string Edit_presentation_desc {
            get {
                return ResourceManager.GetString("Edit_presentation_desc", resourceCulture);
            }
        }

        internal static string ErrorWhenGetRemoteMnemoschemeInfoServiceNotSupported {
            get {
                return ResourceManager.GetString("ErrorWhenGetRemoteMnemoschemeInfoServiceNotSupported", resourceCulture);
            }
        }

        internal static string ErrorsWizardCreateScenes {
            get {
                return ResourceManager.GetString("ErrorsWizardCreateScenes", resourceCulture);
            }
        }

        internal static string Frequency {
            get {
                return ResourceManager.GetString("Frequency", resourceCulture);
            }
        }

        internal static string Hi {
            get {
                return ResourceManager.GetString("Hi", resourceCulture);
            }
        }

        internal static string HiHi {
            get {
                return ResourceManager.GetString("HiHi", resourceCulture);
            }
        }

        internal static string InvalidDesktop {
            get {
                return ResourceManager.GetString("InvalidDesktop", resourceCulture);
            }
        }

        internal static string InvalidDesktopDesc {
            get {
                return ResourceManager.GetString("InvalidDesktopDesc", resourceCulture);
            }
        }

        internal static string InvalidFrequency {
            get {
                return ResourceManager.GetString("InvalidFrequency", resourceCulture);
            }
        }

        internal static string InvalidPresentationLocator {
            get {
                return ResourceManager.GetString("InvalidPresentationLocator", resourceCulture);
            }
        }

        internal static string InvalidPresentationLocatorDesc {
            get {
                return ResourceManager.GetString("InvalidPresentationLocatorDesc", resourceCulture);
            }
        }

        internal static string InvalidRegion {
            get {
                return ResourceManager.GetString("InvalidRegion", resourceCulture);
            }
        }

        internal static string InvalidRegionDesc {
            get {
                return ResourceManager.GetString("InvalidRegionDesc", resourceCulture);
            }
        }

        internal static string InvalidVersionInKey {
            get {
                return ResourceManager.GetString("InvalidVersionInKey", resourceCulture);
            }
        }

        internal static string Invalid_name {
            get {
                return ResourceManager.GetString("Invalid_name", resourceCulture);
            }
        }

        internal static string KeepOutForTestButtonAndToolBar {
            get {
                return ResourceManager.GetString("KeepOutForTestButtonAndToolBar", resourceCulture);
            }
        }

        internal static string LayoutMnemosName {
            get {
                return ResourceManager.GetString("LayoutMnemosName", resourceCulture);
            }
        }

        internal static string LicenseParamViewer {
            get {
                return ResourceManager.GetString("LicenseParamViewer", resourceCulture);
            }
        }

        internal static string LicensedParams {
            get {
                return ResourceManager.GetString("LicensedParams", resourceCulture);
            }
        }

        internal static string LinkLibraryWizardCaption {
            get {
                return ResourceManager.GetString("LinkLibraryWizardCaption", resourceCulture);
            }
        }

        internal static string Lo {
            get {
                return ResourceManager.GetString("Lo", resourceCulture);
            }
        }

        internal static string LoLo {
            get {
                return ResourceManager.GetString("LoLo", resourceCulture);
            }
        }

        internal static string Lock_by_password {
            get {
                return ResourceManager.GetString("Lock_by_password", resourceCulture);
            }
        }

        internal static string Lock_by_password_desc {
            get {
                return ResourceManager.GetString("Lock_by_password_desc", resourceCulture);
            }
        }

        internal static string MacroCommandUndo {
            get {
                return ResourceManager.GetString("MacroCommandUndo", resourceCulture);
            }
        }

        internal static string MacroIsRunWhenStartChanged {
            get {
                return ResourceManager.GetString("MacroIsRunWhenStartChanged", resourceCulture);
            }
        }

        internal static string MacroNameChanged {
            get {
                return ResourceManager.GetString("MacroNameChanged", resourceCulture);
            }
        }

        internal static string MaxValue {
            get {
                return ResourceManager.GetString("MaxValue", resourceCulture);
            }
        }

        internal static string MinValue {
            get {
                return ResourceManager.GetString("MinValue", resourceCulture);
            }
        }

        internal static string MnemoSchemePresentationErrorWhenLoading {
            get {
                return ResourceManager.GetString("MnemoSchemePresentationErrorWhenLoading", resourceCulture);
            }
        }

        internal static string MnemoSchemePresentationFilterTooltipText {
            get {
                return ResourceManager.GetString("MnemoSchemePresentationFilterTooltipText", resourceCulture);
            }
        }

        internal static string MnemoSchemePresentationInvalidType {
            get {
                return ResourceManager.GetString("MnemoSchemePresentationInvalidType", resourceCulture);
            }
        }

        internal static string MnemoSchemePresentations {
            get {
                return ResourceManager.GetString("MnemoSchemePresentations", resourceCulture);
            }
        }

        internal static string Mnemoscheme {
            get {
                return ResourceManager.GetString("Mnemoscheme", resourceCulture);
            }
        }

        internal static string MnemoschemeDataSource {
            get {
                return ResourceManager.GetString("MnemoschemeDataSource", resourceCulture);
            }
        }

        internal static string MnemoschemeDataSourceWizardDescription {
            get {
                return ResourceManager.GetString("MnemoschemeDataSourceWizardDescription", resourceCulture);
            }
        }

        internal static string MnemoschemeDataSourceWizardName {
            get {
                return ResourceManager.GetString("MnemoschemeDataSourceWizardName", resourceCulture);
            }
        }

        internal static string MnemoschemeNotFound {
            get {
                return ResourceManager.GetString("MnemoschemeNotFound", resourceCulture);
            }
        }

        internal static string MnemoschemeNotFound1 {
            get {
                return ResourceManager.GetString("MnemoschemeNotFound1", resourceCulture);
            }
        }

        internal static string MnemoschemeNotFoundDescription {
            get {
                return ResourceManager.GetString("MnemoschemeNotFoundDescription", resourceCulture);
            }
        }

        internal static string MnemoschemeNotSet {
            get {
                return ResourceManager.GetString("MnemoschemeNotSet", resourceCulture);
            }
        }

        internal static string NameHasInvalidSymbols {
            get {
                return ResourceManager.GetString("NameHasInvalidSymbols", resourceCulture);
            }
        }

        internal static string Name_not_unique {
            get {
                return ResourceManager.GetString("Name_not_unique", resourceCulture);
            }
        }

        internal static string NewDektop {
            get {
                return ResourceManager.GetString("NewDektop", resourceCulture);
            }
        }

        internal static string NewMnemoschemeWizardWizard_category {
            get {
                return ResourceManager.GetString("NewMnemoschemeWizardWizard_category", resourceCulture);
            }
        }

        internal static string NewMnemoschemeWizardWizard_description {
            get {
                return ResourceManager.GetString("NewMnemoschemeWizardWizard_description", resourceCulture);
            }
        }

        internal static string NewSharedLibraryProjectItemWizard_category {
            get {
                return ResourceManager.GetString("NewSharedLibraryProjectItemWizard_category", resourceCulture);
            }
        }

        internal static string NewSharedLibraryProjectItemWizard_description {
            get {
                return ResourceManager.GetString("NewSharedLibraryProjectItemWizard_description", resourceCulture);
            }
        }

        internal static string NewTagDescriptorDigitalNoiseWizardCategory {
            get {
                return ResourceManager.GetString("NewTagDescriptorDigitalNoiseWizardCategory", resourceCulture);
            }
        }

        internal static string NewTagDescriptorDigitalNoiseWizardCategoryDescription {
            get {
                return ResourceManager.GetString("NewTagDescriptorDigitalNoiseWizardCategoryDescription", resourceCulture);
            }
        }

        internal static string NewTagDescriptorRandomWizardCategory {
            get {
                return ResourceManager.GetString("NewTagDescriptorRandomWizardCategory", resourceCulture);
            }
        }

        internal static string NewTagDescriptorRandomWizardCategoryDescription {
            get {
                return ResourceManager.GetString("NewTagDescriptorRandomWizardCategoryDescription", resourceCulture);
            }
        }

        internal static string NewTagDescriptorSawtoothWizardCategory {
            get {
                return ResourceManager.GetString("NewTagDescriptorSawtoothWizardCategory", resourceCulture);
            }
        }

        internal static string NewTagDescriptorSawtoothWizardCategoryDescription {
            get {
                return ResourceManager.GetString("NewTagDescriptorSawtoothWizardCategoryDescription", resourceCulture);
            }
        }

        internal static string NewTagDescriptorSquareWizardCategory {
            get {
                return ResourceManager.GetString("NewTagDescriptorSquareWizardCategory", resourceCulture);
            }
        }

        internal static string NewTagDescriptorSquareWizardCategoryDescription {
            get {
                return ResourceManager.GetString("NewTagDescriptorSquareWizardCategoryDescription", resourceCulture);
            }
        }

        internal static string NewTagDescriptorTriangleWizardCategory {
            get {
                return ResourceManager.GetString("NewTagDescriptorTriangleWizardCategory", resourceCulture);
            }
        }

        internal static string NewTagDescriptorTriangleWizardCategoryDescription {
            get {
                return ResourceManager.GetString("NewTagDescriptorTriangleWizardCategoryDescription", resourceCulture);
            }
        }

        internal static string New_desktop {
            get {
                return ResourceManager.GetString("New_desktop", resourceCulture);
            }
        }

        internal static string New_desktop_desc {
            get {
                return ResourceManager.GetString("New_desktop_desc", resourceCulture);
            }
        }

        internal static string NoFindChildObjects {
            get {
                return ResourceManager.GetString("NoFindChildObjects", resourceCulture);
            }
        }

        internal static string NoFindChildPresentations {
            get {
                return ResourceManager.GetString("NoFindChildPresentations", resourceCulture);
            }
        }

        internal static string NoFindParentPresentations {
            get {
                return ResourceManager.GetString("NoFindParentPresentations", resourceCulture);
            }
        }

        internal static string NoRequiredWizard {
            get {
                return ResourceManager.GetString("NoRequiredWizard", resourceCulture);
            }
        }

        internal static string NoValidDataWizard {
            get {
                return ResourceManager.GetString("NoValidDataWizard", resourceCulture);
            }
        }

        internal static string No_braces {
            get {
                return ResourceManager.GetString("No_braces", resourceCulture);
            }
        }

        internal static string Not_supported {
            get {
                return ResourceManager.GetString("Not_supported", resourceCulture);
            }
        }

        internal static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }

        internal static string ObjectRebinding {
            get {
                return ResourceManager.GetString("ObjectRebinding", resourceCulture);
            }
        }

        internal static string Offset {
            get {
                return ResourceManager.GetString("Offset", resourceCulture);
            }
        }

        internal static string OpenLicenseParamViewer {
            get {
                return ResourceManager.GetString("OpenLicenseParamViewer", resourceCulture);
            }
        }

        internal static string OpenSecuritySettingsEditor {
            get {
                return ResourceManager.GetString("OpenSecuritySettingsEditor", resourceCulture);
            }
        }

        internal static string PresentationNotFound {
            get {
                return ResourceManager.GetString("PresentationNotFound", resourceCulture);
            }
        }

        internal static string Primitive {
            get {
                return ResourceManager.GetString("Primitive", resourceCulture);
            }
        }

        internal static string PrimitiveScene_desc {
            get {
                return ResourceManager.GetString("PrimitiveScene_desc", resourceCulture);
            }
        }

        internal static string PrimitiveScene_tooltip {
            get {
                return ResourceManager.GetString("PrimitiveScene_tooltip", resourceCulture);
            }
        }

        internal static string Primitives_command_group {
            get {
                return ResourceManager.GetString("Primitives_command_group", resourceCulture);
            }
        }

        internal static string Primitives_command_group_desc {
            get {
                return ResourceManager.GetString("Primitives_command_group_desc", resourceCulture);
            }
        }

        internal static string Print {
            get {
                return ResourceManager.GetString("Print", resourceCulture);
            }
        }

        internal static string Print_command_group {
            get {
                return ResourceManager.GetString("Print_command_group", resourceCulture);
            }
        }

        internal static string Print_command_group_desc {
            get {
                return ResourceManager.GetString("Print_command_group_desc", resourceCulture);
            }
        }

        internal static string Print_desc {
            get {
                return ResourceManager.GetString("Print_desc", resourceCulture);
            }
        }

        internal static string Print_tooltip {
            get {
                return ResourceManager.GetString("Print_tooltip", resourceCulture);
            }
        }

        internal static string ProjectItems_filter {
            get {
                return ResourceManager.GetString("ProjectItems_filter", resourceCulture);
            }
        }

        internal static string Properties {
            get {
                return ResourceManager.GetString("Properties", resourceCulture);
            }
        }

        internal static string QuestionToSave {
            get {
                return ResourceManager.GetString("QuestionToSave", resourceCulture);
            }
        }

        internal static string ReachMaxDesktops {
            get {
                return ResourceManager.GetString("ReachMaxDesktops", resourceCulture);
            }
        }

        internal static string RebinderTagInfo {
            get {
                return ResourceManager.GetString("RebinderTagInfo", resourceCulture);
            }
        }

        internal static string Region {
            get {
                return ResourceManager.GetString("Region", resourceCulture);
            }
        }

        internal static string RegionNotFound {
            get {
                return ResourceManager.GetString("RegionNotFound", resourceCulture);
            }
        }

        internal static string RegionProperties {
            get {
                return ResourceManager.GetString("RegionProperties", resourceCulture);
            }
        }

        internal static string RegionUseContextMenu {
            get {
                return ResourceManager.GetString("RegionUseContextMenu", resourceCulture);
            }
        }

        internal static string RelationInfoCellDefaultValue {
            get {
                return ResourceManager.GetString("RelationInfoCellDefaultValue", resourceCulture);
            }
        }

        internal static string RemovePresentationLocator {
            get {
                return ResourceManager.GetString("RemovePresentationLocator", resourceCulture);
            }
        }

        internal static string RemoveRegion {
            get {
                return ResourceManager.GetString("RemoveRegion", resourceCulture);
            }
        }

        internal static string Revert_unlock {
            get {
                return ResourceManager.GetString("Revert_unlock", resourceCulture);
            }
        }

        internal static string Revert_unlock_desc {
            get {
                return ResourceManager.GetString("Revert_unlock_desc", resourceCulture);
            }
        }

        internal static string Scene2 {
            get {
                return ResourceManager.GetString("Scene2", resourceCulture);
            }
        }

        internal static string SceneMnemosName {
            get {
                return ResourceManager.GetString("SceneMnemosName", resourceCulture);
            }
        }

        internal static string SelectDesktop {
            get {
                return ResourceManager.GetString("SelectDesktop", resourceCulture);
            }
        }

        internal static string SelectMnemoscheme {
            get {
                return ResourceManager.GetString("SelectMnemoscheme", resourceCulture);
            }
        }

        internal static string SelectMnemoschemePresentation {
            get {
                return ResourceManager.GetString("SelectMnemoschemePresentation", resourceCulture);
            }
        }

        internal static string SelectObject {
            get {
                return ResourceManager.GetString("SelectObject", resourceCulture);
            }
        }

        internal static string SelectPresentation {
            get {
                return ResourceManager.GetString("SelectPresentation", resourceCulture);
            }
        }

        internal static string SelectPresentationHere {
            get {
                return ResourceManager.GetString("SelectPresentationHere", resourceCulture);
            }
        }

        internal static string ServiceNotSupported {
            get {
                return ResourceManager.GetString("ServiceNotSupported", resourceCulture);
            }
        }

        internal static string SmallRegionWarning {
            get {
                return ResourceManager.GetString("SmallRegionWarning", resourceCulture);
            }
        }

        internal static string Splitter {
            get {
                return ResourceManager.GetString("Splitter", resourceCulture);
            }
        }

        internal static string TagDescriptorRandomName {
            get {
                return ResourceManager.GetString("TagDescriptorRandomName", resourceCulture);
            }
        }

        internal static string TagDescriptorSawtoothName {
            get {
                return ResourceManager.GetString("TagDescriptorSawtoothName", resourceCulture);
            }
        }

        internal static string TaggedObjectNotFound {
            get {
                return ResourceManager.GetString("TaggedObjectNotFound", resourceCulture);
            }
        }

        internal static string TaggedObjectNotFoundDescription {
            get {
                return ResourceManager.GetString("TaggedObjectNotFoundDescription", resourceCulture);
            }
        }

        internal static string TargetObject {
            get {
                return ResourceManager.GetString("TargetObject", resourceCulture);
            }
        }

        internal static string TemplatesNothingBindings {
            get {
                return ResourceManager.GetString("TemplatesNothingBindings", resourceCulture);
            }
        }

        internal static string TotalCounterObjects {
            get {
                return ResourceManager.GetString("TotalCounterObjects", resourceCulture);
            }
        }

        internal static string TotalCounterRebinderTags {
            get {
                return ResourceManager.GetString("TotalCounterRebinderTags", resourceCulture);
            }
        }

        internal static string TotalCounterScenes {
            get {
                return ResourceManager.GetString("TotalCounterScenes", resourceCulture);
            }
        }

        internal static string TreeObjectNotFound {
            get {
                return ResourceManager.GetString("TreeObjectNotFound", resourceCulture);
            }
        }

        internal static string Trouble_ArgumentReference {
            get {
                return ResourceManager.GetString("Trouble_ArgumentReference", resourceCulture);
            }
        }

        internal static string Trouble_ArgumentReference_desc {
            get {
                return ResourceManager.GetString("Trouble_ArgumentReference_desc", resourceCulture);
            }
        }

        internal static string Trouble_ArgumentReference_details {
            get {
                return ResourceManager.GetString("Trouble_ArgumentReference_details", resourceCulture);
            }
        }

        internal static string Trouble_DataSourceDescriptorLocator {
            get {
                return ResourceManager.GetString("Trouble_DataSourceDescriptorLocator", resourceCulture);
            }
        }

        internal static string Trouble_DataSourceDescriptorLocator_desc {
            get {
                return ResourceManager.GetString("Trouble_DataSourceDescriptorLocator_desc", resourceCulture);
            }
        }

        internal static string Trouble_UserDelete {
            get {
                return ResourceManager.GetString("Trouble_UserDelete", resourceCulture);
            }
        }

        internal static string Trouble_UserDeleteDesc {
            get {
                return ResourceManager.GetString("Trouble_UserDeleteDesc", resourceCulture);
            }
        }

        internal static string Trouble_UserDeleteDetails {
            get {
                return ResourceManager.GetString("Trouble_UserDeleteDetails", resourceCulture);
            }
        }

        internal static string Unlock_by_password {
            get {
                return ResourceManager.GetString("Unlock_by_password", resourceCulture);
            }
        }

        internal static string Unlock_by_password_desc {
            get {
                return ResourceManager.GetString("Unlock_by_password_desc", resourceCulture);
            }
        }

        internal static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }

        internal static string VersionSectionDescription {
            get {
                return ResourceManager.GetString("VersionSectionDescription", resourceCulture);
            }
        }

        internal static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }

        internal static string WindowBounds {
            get {
                return ResourceManager.GetString("WindowBounds", resourceCulture);
            }
        }

        internal static string WizardCreateScene {
            get {
                return ResourceManager.GetString("WizardCreateScene", resourceCulture);
            }
        }

        internal static string WizardOpenMnemoscheme {
            get {
                return ResourceManager.GetString("WizardOpenMnemoscheme", resourceCulture);
            }
        }

        internal static string WizardScenesCreating {
            get {
                return ResourceManager.GetString("WizardScenesCreating", resourceCulture);
            }
        }
    }
}
