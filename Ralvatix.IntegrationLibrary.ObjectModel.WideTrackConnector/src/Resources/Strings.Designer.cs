namespace Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources {
    using System;
    
    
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.IntegrationLibrary.ObjectModel.WideTrackConnector.Resources.Strings", typeof(Strings).Assembly);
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
        
        internal static string Access {
            get {
                return ResourceManager.GetString("Access", resourceCulture);
            }
        }
        
        internal static string AccessDescription {
            get {
                return ResourceManager.GetString("AccessDescription", resourceCulture);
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
        
        internal static string CheckingWideTrackTagsWasSuccessful {
            get {
                return ResourceManager.GetString("CheckingWideTrackTagsWasSuccessful", resourceCulture);
            }
        }
        
        internal static string ConnectionError {
            get {
                return ResourceManager.GetString("ConnectionError", resourceCulture);
            }
        }
        
        internal static string ConnectionString {
            get {
                return ResourceManager.GetString("ConnectionString", resourceCulture);
            }
        }
        
        internal static string ConnectionSuccess {
            get {
                return ResourceManager.GetString("ConnectionSuccess", resourceCulture);
            }
        }
        
        internal static string DbAuthorization {
            get {
                return ResourceManager.GetString("DbAuthorization", resourceCulture);
            }
        }
        
        internal static string DbAuthorizationChanged {
            get {
                return ResourceManager.GetString("DbAuthorizationChanged", resourceCulture);
            }
        }
        
        internal static string DbAuthorizationDescription {
            get {
                return ResourceManager.GetString("DbAuthorizationDescription", resourceCulture);
            }
        }
        
        internal static string DBConnectionControlName {
            get {
                return ResourceManager.GetString("DBConnectionControlName", resourceCulture);
            }
        }
        
        internal static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        internal static string EditTags {
            get {
                return ResourceManager.GetString("EditTags", resourceCulture);
            }
        }
        
        internal static string EditTagsWideTrackConnectorDescription {
            get {
                return ResourceManager.GetString("EditTagsWideTrackConnectorDescription", resourceCulture);
            }
        }
        
        internal static string EditWideTrackConnectorDescription {
            get {
                return ResourceManager.GetString("EditWideTrackConnectorDescription", resourceCulture);
            }
        }
        
        internal static string ErrorCannotConnectedToStorage {
            get {
                return ResourceManager.GetString("ErrorCannotConnectedToStorage", resourceCulture);
            }
        }
        
        internal static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }
        
        internal static string ErrorNotSupportedSUBD {
            get {
                return ResourceManager.GetString("ErrorNotSupportedSUBD", resourceCulture);
            }
        }
        
        internal static string ErrorSundNotContainedStorage {
            get {
                return ResourceManager.GetString("ErrorSundNotContainedStorage", resourceCulture);
            }
        }
        
        internal static string ErrorWhenConnectingToDatabase {
            get {
                return ResourceManager.GetString("ErrorWhenConnectingToDatabase", resourceCulture);
            }
        }
        
        internal static string ErrorWhenQueryAttributes {
            get {
                return ResourceManager.GetString("ErrorWhenQueryAttributes", resourceCulture);
            }
        }
        
        internal static string ErrorWhenQueryingDatabase {
            get {
                return ResourceManager.GetString("ErrorWhenQueryingDatabase", resourceCulture);
            }
        }
        
        internal static string ErrorWhenQueryTags {
            get {
                return ResourceManager.GetString("ErrorWhenQueryTags", resourceCulture);
            }
        }
        
        internal static string ErrorWhenUpdateWideTrackTags {
            get {
                return ResourceManager.GetString("ErrorWhenUpdateWideTrackTags", resourceCulture);
            }
        }
        
        internal static string FailedToGetWideTrackConnectorObject {
            get {
                return ResourceManager.GetString("FailedToGetWideTrackConnectorObject", resourceCulture);
            }
        }
        
        internal static string Folder {
            get {
                return ResourceManager.GetString("Folder", resourceCulture);
            }
        }
        
        internal static string Folder_desc {
            get {
                return ResourceManager.GetString("Folder_desc", resourceCulture);
            }
        }
        
        internal static string InvalidAttributeName {
            get {
                return ResourceManager.GetString("InvalidAttributeName", resourceCulture);
            }
        }
        
        internal static string InvalidInterval {
            get {
                return ResourceManager.GetString("InvalidInterval", resourceCulture);
            }
        }
        
        internal static string IsError {
            get {
                return ResourceManager.GetString("IsError", resourceCulture);
            }
        }
        
        internal static string IsInquiryEnabled {
            get {
                return ResourceManager.GetString("IsInquiryEnabled", resourceCulture);
            }
        }
        
        internal static string IsReadOnly {
            get {
                return ResourceManager.GetString("IsReadOnly", resourceCulture);
            }
        }
        
        internal static string LicenseDescription {
            get {
                return ResourceManager.GetString("LicenseDescription", resourceCulture);
            }
        }
        
        internal static string LicenseDisabled {
            get {
                return ResourceManager.GetString("LicenseDisabled", resourceCulture);
            }
        }
        
        internal static string LoadHistoryVerb {
            get {
                return ResourceManager.GetString("LoadHistoryVerb", resourceCulture);
            }
        }
        
        internal static string LoadHistoryVerbDescription {
            get {
                return ResourceManager.GetString("LoadHistoryVerbDescription", resourceCulture);
            }
        }
        
        internal static string MakeLibrary {
            get {
                return ResourceManager.GetString("MakeLibrary", resourceCulture);
            }
        }
        
        internal static string MakeLibraryDescription {
            get {
                return ResourceManager.GetString("MakeLibraryDescription", resourceCulture);
            }
        }
        
        internal static string NewWideTrackConnectorWizardCategory {
            get {
                return ResourceManager.GetString("NewWideTrackConnectorWizardCategory", resourceCulture);
            }
        }
        
        internal static string NewWideTrackConnectorWizardDescription {
            get {
                return ResourceManager.GetString("NewWideTrackConnectorWizardDescription", resourceCulture);
            }
        }
        
        internal static string NoSmall {
            get {
                return ResourceManager.GetString("NoSmall", resourceCulture);
            }
        }
        
        internal static string Notification {
            get {
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }
        
        internal static string Notification_desc {
            get {
                return ResourceManager.GetString("Notification_desc", resourceCulture);
            }
        }
        
        internal static string NotUsed {
            get {
                return ResourceManager.GetString("NotUsed", resourceCulture);
            }
        }
        
        internal static string NotValueForTag {
            get {
                return ResourceManager.GetString("NotValueForTag", resourceCulture);
            }
        }
        
        internal static string Object {
            get {
                return ResourceManager.GetString("Object", resourceCulture);
            }
        }
        
        internal static string Object_desc {
            get {
                return ResourceManager.GetString("Object_desc", resourceCulture);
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
        
        internal static string QueryTags {
            get {
                return ResourceManager.GetString("QueryTags", resourceCulture);
            }
        }
        
        internal static string RefreshInterval {
            get {
                return ResourceManager.GetString("RefreshInterval", resourceCulture);
            }
        }
        
        internal static string RetrievingDataSettingsControlName {
            get {
                return ResourceManager.GetString("RetrievingDataSettingsControlName", resourceCulture);
            }
        }
        
        internal static string Script {
            get {
                return ResourceManager.GetString("Script", resourceCulture);
            }
        }
        
        internal static string Script_desc {
            get {
                return ResourceManager.GetString("Script_desc", resourceCulture);
            }
        }
        
        internal static string SelectedItems {
            get {
                return ResourceManager.GetString("SelectedItems", resourceCulture);
            }
        }
        
        internal static string SelectedTags {
            get {
                return ResourceManager.GetString("SelectedTags", resourceCulture);
            }
        }
        
        internal static string StorageClientFactoryNotInstalled {
            get {
                return ResourceManager.GetString("StorageClientFactoryNotInstalled", resourceCulture);
            }
        }
        
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        internal static string Tag {
            get {
                return ResourceManager.GetString("Tag", resourceCulture);
            }
        }
        
        internal static string Tag_desc {
            get {
                return ResourceManager.GetString("Tag_desc", resourceCulture);
            }
        }
        
        internal static string TagIdNotFound {
            get {
                return ResourceManager.GetString("TagIdNotFound", resourceCulture);
            }
        }
        
        internal static string TagsCount {
            get {
                return ResourceManager.GetString("TagsCount", resourceCulture);
            }
        }
        
        internal static string TagsToSelect {
            get {
                return ResourceManager.GetString("TagsToSelect", resourceCulture);
            }
        }
        
        internal static string TimeStamp {
            get {
                return ResourceManager.GetString("TimeStamp", resourceCulture);
            }
        }
        
        internal static string TimeStampWt {
            get {
                return ResourceManager.GetString("TimeStampWt", resourceCulture);
            }
        }
        
        internal static string UnableToConnectToDb {
            get {
                return ResourceManager.GetString("UnableToConnectToDb", resourceCulture);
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
        
        internal static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }
        
        internal static string Verification {
            get {
                return ResourceManager.GetString("Verification", resourceCulture);
            }
        }
        
        internal static string View {
            get {
                return ResourceManager.GetString("View", resourceCulture);
            }
        }
        
        internal static string View_desc {
            get {
                return ResourceManager.GetString("View_desc", resourceCulture);
            }
        }
        
        internal static string WaitForTags {
            get {
                return ResourceManager.GetString("WaitForTags", resourceCulture);
            }
        }
        
        internal static string WaitForUpdateTags {
            get {
                return ResourceManager.GetString("WaitForUpdateTags", resourceCulture);
            }
        }
        
        internal static string WideTrackConnector {
            get {
                return ResourceManager.GetString("WideTrackConnector", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorCannotGetData {
            get {
                return ResourceManager.GetString("WideTrackConnectorCannotGetData", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorConnectionString {
            get {
                return ResourceManager.GetString("WideTrackConnectorConnectionString", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorConnectionStringChanged {
            get {
                return ResourceManager.GetString("WideTrackConnectorConnectionStringChanged", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorIsInquiryEnabled {
            get {
                return ResourceManager.GetString("WideTrackConnectorIsInquiryEnabled", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorIsInquiryEnabledChanged {
            get {
                return ResourceManager.GetString("WideTrackConnectorIsInquiryEnabledChanged", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorNotLicensed {
            get {
                return ResourceManager.GetString("WideTrackConnectorNotLicensed", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorRefreshInterval {
            get {
                return ResourceManager.GetString("WideTrackConnectorRefreshInterval", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorRefreshIntervalChanged {
            get {
                return ResourceManager.GetString("WideTrackConnectorRefreshIntervalChanged", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorSettings {
            get {
                return ResourceManager.GetString("WideTrackConnectorSettings", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorSettingsChanged {
            get {
                return ResourceManager.GetString("WideTrackConnectorSettingsChanged", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorStorageFactoryIdChanged {
            get {
                return ResourceManager.GetString("WideTrackConnectorStorageFactoryIdChanged", resourceCulture);
            }
        }
        
        internal static string WideTrackConnectorUpdateTags {
            get {
                return ResourceManager.GetString("WideTrackConnectorUpdateTags", resourceCulture);
            }
        }
        
        internal static string WideTrackTagsOverflow {
            get {
                return ResourceManager.GetString("WideTrackTagsOverflow", resourceCulture);
            }
        }
        
        internal static string WideTrackTagsSettingsControlName {
            get {
                return ResourceManager.GetString("WideTrackTagsSettingsControlName", resourceCulture);
            }
        }
        
        internal static string WTAttributeNotFound {
            get {
                return ResourceManager.GetString("WTAttributeNotFound", resourceCulture);
            }
        }
        
        internal static string WTTagsErrorsWhileValidating {
            get {
                return ResourceManager.GetString("WTTagsErrorsWhileValidating", resourceCulture);
            }
        }
        
        internal static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        
        internal static string YesSmall {
            get {
                return ResourceManager.GetString("YesSmall", resourceCulture);
            }
        }
    }
}
