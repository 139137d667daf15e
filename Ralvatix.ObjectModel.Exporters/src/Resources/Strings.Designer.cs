namespace Ralvatix.ObjectModel.Exporters.Resources {
    /// <summary>
    ///   Строго типизированный класс ресурсов, предназначенный в том числе для поиска
    ///   локализованных строк и пр.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.ObjectModel.Exporters.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгим типом.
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
        
        internal static string CannotStartExportBusy {
            get {
                return ResourceManager.GetString("CannotStartExportBusy", resourceCulture);
            }
        }
        
        internal static string CreatingExporter80020 {
            get {
                return ResourceManager.GetString("CreatingExporter80020", resourceCulture);
            }
        }
        
        internal static string CreatingExporters {
            get {
                return ResourceManager.GetString("CreatingExporters", resourceCulture);
            }
        }
        
        internal static string CreatingExportersErrorBadTemplate {
            get {
                return ResourceManager.GetString("CreatingExportersErrorBadTemplate", resourceCulture);
            }
        }
        
        internal static string Exporter_Basic {
            get {
                return ResourceManager.GetString("Exporter_Basic", resourceCulture);
            }
        }
        
        internal static string Exporter_BindingMustSet {
            get {
                return ResourceManager.GetString("Exporter_BindingMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter_BindingNotSet {
            get {
                return ResourceManager.GetString("Exporter_BindingNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter_BindingWrong {
            get {
                return ResourceManager.GetString("Exporter_BindingWrong", resourceCulture);
            }
        }
        
        internal static string Exporter_EmailManagerNotFound {
            get {
                return ResourceManager.GetString("Exporter_EmailManagerNotFound", resourceCulture);
            }
        }
        
        internal static string Exporter_EmailPublicationSetup {
            get {
                return ResourceManager.GetString("Exporter_EmailPublicationSetup", resourceCulture);
            }
        }
        
        internal static string Exporter_ExportingCompleted {
            get {
                return ResourceManager.GetString("Exporter_ExportingCompleted", resourceCulture);
            }
        }
        
        internal static string Exporter_ExportingError {
            get {
                return ResourceManager.GetString("Exporter_ExportingError", resourceCulture);
            }
        }
        
        internal static string Exporter_FileSetup {
            get {
                return ResourceManager.GetString("Exporter_FileSetup", resourceCulture);
            }
        }
        
        internal static string Exporter_FolderPublicationSetup {
            get {
                return ResourceManager.GetString("Exporter_FolderPublicationSetup", resourceCulture);
            }
        }
        
        internal static string Exporter_FromAddressMustSet {
            get {
                return ResourceManager.GetString("Exporter_FromAddressMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter_FromAddressNotSet {
            get {
                return ResourceManager.GetString("Exporter_FromAddressNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter_FromAddressWrong {
            get {
                return ResourceManager.GetString("Exporter_FromAddressWrong", resourceCulture);
            }
        }
        
        internal static string Exporter_InvalidEmailError {
            get {
                return ResourceManager.GetString("Exporter_InvalidEmailError", resourceCulture);
            }
        }
        
        internal static string Exporter_NotLicensed {
            get {
                return ResourceManager.GetString("Exporter_NotLicensed", resourceCulture);
            }
        }
        
        internal static string Exporter_PublicationFolderNotExists {
            get {
                return ResourceManager.GetString("Exporter_PublicationFolderNotExists", resourceCulture);
            }
        }
        
        internal static string Exporter_PublicationFolderNotSet {
            get {
                return ResourceManager.GetString("Exporter_PublicationFolderNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter_ReplayToAddressMustSet {
            get {
                return ResourceManager.GetString("Exporter_ReplayToAddressMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter_ReplayToAddressNotSet {
            get {
                return ResourceManager.GetString("Exporter_ReplayToAddressNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter_ReplayToAddressWrong {
            get {
                return ResourceManager.GetString("Exporter_ReplayToAddressWrong", resourceCulture);
            }
        }
        
        internal static string Exporter_SenderINNMustSet {
            get {
                return ResourceManager.GetString("Exporter_SenderINNMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter_SenderINNMustValid {
            get {
                return ResourceManager.GetString("Exporter_SenderINNMustValid", resourceCulture);
            }
        }
        
        internal static string Exporter_SenderINNNotSet {
            get {
                return ResourceManager.GetString("Exporter_SenderINNNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter_SenderINNNotValid {
            get {
                return ResourceManager.GetString("Exporter_SenderINNNotValid", resourceCulture);
            }
        }
        
        internal static string Exporter_SenderNameMustSet {
            get {
                return ResourceManager.GetString("Exporter_SenderNameMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter_SenderNameNotSet {
            get {
                return ResourceManager.GetString("Exporter_SenderNameNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter_SetupPublicationFolder {
            get {
                return ResourceManager.GetString("Exporter_SetupPublicationFolder", resourceCulture);
            }
        }
        
        internal static string Exporter_ToAddressesMustSet {
            get {
                return ResourceManager.GetString("Exporter_ToAddressesMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter_ToAddressesNotSet {
            get {
                return ResourceManager.GetString("Exporter_ToAddressesNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter_ToAddressMustSet {
            get {
                return ResourceManager.GetString("Exporter_ToAddressMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter_ToAddressWrong {
            get {
                return ResourceManager.GetString("Exporter_ToAddressWrong", resourceCulture);
            }
        }
        
        internal static string Exporter80020_ChannelCodeMustSet {
            get {
                return ResourceManager.GetString("Exporter80020_ChannelCodeMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_ChannelCodeNotSet {
            get {
                return ResourceManager.GetString("Exporter80020_ChannelCodeNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_ChannelDescriptionMustSet {
            get {
                return ResourceManager.GetString("Exporter80020_ChannelDescriptionMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_ChannelDescriptionNotSet {
            get {
                return ResourceManager.GetString("Exporter80020_ChannelDescriptionNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_ChannelMustSet {
            get {
                return ResourceManager.GetString("Exporter80020_ChannelMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_ChannelNotSet {
            get {
                return ResourceManager.GetString("Exporter80020_ChannelNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_CodePageMustSet {
            get {
                return ResourceManager.GetString("Exporter80020_CodePageMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_CodePageNotSet {
            get {
                return ResourceManager.GetString("Exporter80020_CodePageNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_ConsumerInnMustSet {
            get {
                return ResourceManager.GetString("Exporter80020_ConsumerInnMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_ConsumerInnMustValid {
            get {
                return ResourceManager.GetString("Exporter80020_ConsumerInnMustValid", resourceCulture);
            }
        }
        
        internal static string Exporter80020_ConsumerInnNotSet {
            get {
                return ResourceManager.GetString("Exporter80020_ConsumerInnNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_ConsumerInnNotValid {
            get {
                return ResourceManager.GetString("Exporter80020_ConsumerInnNotValid", resourceCulture);
            }
        }
        
        internal static string Exporter80020_ModelChanged {
            get {
                return ResourceManager.GetString("Exporter80020_ModelChanged", resourceCulture);
            }
        }
        
        internal static string Exporter80020_NotLicensed {
            get {
                return ResourceManager.GetString("Exporter80020_NotLicensed", resourceCulture);
            }
        }
        
        internal static string Exporter80020_PeriodsCountNotValid {
            get {
                return ResourceManager.GetString("Exporter80020_PeriodsCountNotValid", resourceCulture);
            }
        }
        
        internal static string Exporter80020_PointCodeMustSet {
            get {
                return ResourceManager.GetString("Exporter80020_PointCodeMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_PointCodeMustValid {
            get {
                return ResourceManager.GetString("Exporter80020_PointCodeMustValid", resourceCulture);
            }
        }
        
        internal static string Exporter80020_PointCodeNotSet {
            get {
                return ResourceManager.GetString("Exporter80020_PointCodeNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_PointCodeNotValid {
            get {
                return ResourceManager.GetString("Exporter80020_PointCodeNotValid", resourceCulture);
            }
        }
        
        internal static string Exporter80020_PointMustSet {
            get {
                return ResourceManager.GetString("Exporter80020_PointMustSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_PointNotSet {
            get {
                return ResourceManager.GetString("Exporter80020_PointNotSet", resourceCulture);
            }
        }
        
        internal static string Exporter80020_Setup {
            get {
                return ResourceManager.GetString("Exporter80020_Setup", resourceCulture);
            }
        }
        
        internal static string ExporterAddConsumerCommandName {
            get {
                return ResourceManager.GetString("ExporterAddConsumerCommandName", resourceCulture);
            }
        }
        
        internal static string ExporterAddMeasuringChannelCommandName {
            get {
                return ResourceManager.GetString("ExporterAddMeasuringChannelCommandName", resourceCulture);
            }
        }
        
        internal static string ExporterAddMeasuringPointCommandName {
            get {
                return ResourceManager.GetString("ExporterAddMeasuringPointCommandName", resourceCulture);
            }
        }
        
        internal static string ExporterDeleteCommandName {
            get {
                return ResourceManager.GetString("ExporterDeleteCommandName", resourceCulture);
            }
        }
        
        internal static string ExporterDeleteCommandNameTooltip {
            get {
                return ResourceManager.GetString("ExporterDeleteCommandNameTooltip", resourceCulture);
            }
        }
        
        internal static string ExporterEditCommand {
            get {
                return ResourceManager.GetString("ExporterEditCommand", resourceCulture);
            }
        }
        
        internal static string ExporterEditMeasuringChannelCommandName {
            get {
                return ResourceManager.GetString("ExporterEditMeasuringChannelCommandName", resourceCulture);
            }
        }
        
        internal static string ExporterNewConsumerName {
            get {
                return ResourceManager.GetString("ExporterNewConsumerName", resourceCulture);
            }
        }
        
        internal static string ExporterNewMeasuringPoint {
            get {
                return ResourceManager.GetString("ExporterNewMeasuringPoint", resourceCulture);
            }
        }
        
        internal static string ExporterPropertyChanged {
            get {
                return ResourceManager.GetString("ExporterPropertyChanged", resourceCulture);
            }
        }
        
        internal static string ExporterRemoveConsumerCommandName {
            get {
                return ResourceManager.GetString("ExporterRemoveConsumerCommandName", resourceCulture);
            }
        }
        
        internal static string ExporterRemoveMeasuringChannelCommandName {
            get {
                return ResourceManager.GetString("ExporterRemoveMeasuringChannelCommandName", resourceCulture);
            }
        }
        
        internal static string ExporterRemoveMeasuringPointCommandName {
            get {
                return ResourceManager.GetString("ExporterRemoveMeasuringPointCommandName", resourceCulture);
            }
        }
        
        internal static string ExporterSaveChangesQuestion {
            get {
                return ResourceManager.GetString("ExporterSaveChangesQuestion", resourceCulture);
            }
        }
        
        internal static string ExportersCategory {
            get {
                return ResourceManager.GetString("ExportersCategory", resourceCulture);
            }
        }
        
        internal static string ExportersCommandGroupName {
            get {
                return ResourceManager.GetString("ExportersCommandGroupName", resourceCulture);
            }
        }
        
        internal static string ExportersDescription {
            get {
                return ResourceManager.GetString("ExportersDescription", resourceCulture);
            }
        }
        
        internal static string ExporterTroubleGroupName {
            get {
                return ResourceManager.GetString("ExporterTroubleGroupName", resourceCulture);
            }
        }
        
        internal static string InvalidExporter {
            get {
                return ResourceManager.GetString("InvalidExporter", resourceCulture);
            }
        }
        
        internal static string LicenseDescription {
            get {
                return ResourceManager.GetString("LicenseDescription", resourceCulture);
            }
        }
        
        internal static string NotEnoughFreeSpace {
            get {
                return ResourceManager.GetString("NotEnoughFreeSpace", resourceCulture);
            }
        }
        
        internal static string NotUsed {
            get {
                return ResourceManager.GetString("NotUsed", resourceCulture);
            }
        }
        
        internal static string PointInIntervalIfManyFirst {
            get {
                return ResourceManager.GetString("PointInIntervalIfManyFirst", resourceCulture);
            }
        }
        
        internal static string PointInIntervalIfManyLast {
            get {
                return ResourceManager.GetString("PointInIntervalIfManyLast", resourceCulture);
            }
        }
        
        internal static string PointInIntervalIfManyMaximum {
            get {
                return ResourceManager.GetString("PointInIntervalIfManyMaximum", resourceCulture);
            }
        }
        
        internal static string PointInIntervalIfManyMiddle {
            get {
                return ResourceManager.GetString("PointInIntervalIfManyMiddle", resourceCulture);
            }
        }
        
        internal static string PointInIntervalIfManyMinimum {
            get {
                return ResourceManager.GetString("PointInIntervalIfManyMinimum", resourceCulture);
            }
        }
        
        internal static string PointInIntervalIfManySum {
            get {
                return ResourceManager.GetString("PointInIntervalIfManySum", resourceCulture);
            }
        }
        
        internal static string PointInIntervalIfNoneNone {
            get {
                return ResourceManager.GetString("PointInIntervalIfNoneNone", resourceCulture);
            }
        }
        
        internal static string PointInIntervalIfNonePreviuos {
            get {
                return ResourceManager.GetString("PointInIntervalIfNonePreviuos", resourceCulture);
            }
        }
        
        internal static string Property_Consumer_INN {
            get {
                return ResourceManager.GetString("Property_Consumer_INN", resourceCulture);
            }
        }
        
        internal static string Property_Consumer_INN_Description {
            get {
                return ResourceManager.GetString("Property_Consumer_INN_Description", resourceCulture);
            }
        }
        
        internal static string Property_Consumer_Name {
            get {
                return ResourceManager.GetString("Property_Consumer_Name", resourceCulture);
            }
        }
        
        internal static string Property_Consumer_Name_Description {
            get {
                return ResourceManager.GetString("Property_Consumer_Name_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_Body {
            get {
                return ResourceManager.GetString("Property_Exporter_Body", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_Body_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_Body_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_CheckDriveFreeSpace {
            get {
                return ResourceManager.GetString("Property_Exporter_CheckDriveFreeSpace", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_CheckDriveFreeSpace_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_CheckDriveFreeSpace_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_DiskFailure {
            get {
                return ResourceManager.GetString("Property_Exporter_DiskFailure", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_DiskFull {
            get {
                return ResourceManager.GetString("Property_Exporter_DiskFull", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_DriveFullPercent {
            get {
                return ResourceManager.GetString("Property_Exporter_DriveFullPercent", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_DriveFullPercent_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_DriveFullPercent_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_FromAddress {
            get {
                return ResourceManager.GetString("Property_Exporter_FromAddress", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_FromAddress_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_FromAddress_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_IsArchiveAttachments {
            get {
                return ResourceManager.GetString("Property_Exporter_IsArchiveAttachments", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_IsArchiveAttachments_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_IsArchiveAttachments_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_IsArchivePublication {
            get {
                return ResourceManager.GetString("Property_Exporter_IsArchivePublication", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_IsArchivePublication_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_IsArchivePublication_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_IsPublicationToFolder {
            get {
                return ResourceManager.GetString("Property_Exporter_IsPublicationToFolder", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_IsPublicationToFolder_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_IsPublicationToFolder_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_IsSendEmail {
            get {
                return ResourceManager.GetString("Property_Exporter_IsSendEmail", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_IsSendEmail_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_IsSendEmail_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_Make {
            get {
                return ResourceManager.GetString("Property_Exporter_Make", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_PublicationFolder {
            get {
                return ResourceManager.GetString("Property_Exporter_PublicationFolder", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_PublicationFolder_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_PublicationFolder_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_ReplayToAddress {
            get {
                return ResourceManager.GetString("Property_Exporter_ReplayToAddress", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_ReplayToAddress_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_ReplayToAddress_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_Subject {
            get {
                return ResourceManager.GetString("Property_Exporter_Subject", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_Subject_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_Subject_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_ToAddresses {
            get {
                return ResourceManager.GetString("Property_Exporter_ToAddresses", resourceCulture);
            }
        }
        
        internal static string Property_Exporter_ToAddresses_Description {
            get {
                return ResourceManager.GetString("Property_Exporter_ToAddresses_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_CodePage {
            get {
                return ResourceManager.GetString("Property_Exporter80020_CodePage", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_CodePage_Description {
            get {
                return ResourceManager.GetString("Property_Exporter80020_CodePage_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_DayLightSavingTime {
            get {
                return ResourceManager.GetString("Property_Exporter80020_DayLightSavingTime", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_DayLightSavingTime_Description {
            get {
                return ResourceManager.GetString("Property_Exporter80020_DayLightSavingTime_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_Depth {
            get {
                return ResourceManager.GetString("Property_Exporter80020_Depth", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_DocumentNumber {
            get {
                return ResourceManager.GetString("Property_Exporter80020_DocumentNumber", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_Interval {
            get {
                return ResourceManager.GetString("Property_Exporter80020_Interval", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_MessageNumber {
            get {
                return ResourceManager.GetString("Property_Exporter80020_MessageNumber", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_OperationalPeriod {
            get {
                return ResourceManager.GetString("Property_Exporter80020_OperationalPeriod", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_SenderINN {
            get {
                return ResourceManager.GetString("Property_Exporter80020_SenderINN", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_SenderINN_Description {
            get {
                return ResourceManager.GetString("Property_Exporter80020_SenderINN_Description", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_SenderName {
            get {
                return ResourceManager.GetString("Property_Exporter80020_SenderName", resourceCulture);
            }
        }
        
        internal static string Property_Exporter80020_SenderName_Description {
            get {
                return ResourceManager.GetString("Property_Exporter80020_SenderName_Description", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_BindingName {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_BindingName", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_BindingName_Description {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_BindingName_Description", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_Code {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_Code", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_Code_Description {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_Code_Description", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_Description {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_Description", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_Description_Description {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_Description_Description", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_HistoryGroup {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_HistoryGroup", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_HistoryGroup_Description {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_HistoryGroup_Description", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_PointInIntervalIfMany {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_PointInIntervalIfMany", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_PointInIntervalIfMany_Description {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_PointInIntervalIfMany_Description", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_PointInIntervalIfNone {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_PointInIntervalIfNone", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringChannel_PointInIntervalIfNone_Description {
            get {
                return ResourceManager.GetString("Property_MeasuringChannel_PointInIntervalIfNone_Description", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringPoint_Code {
            get {
                return ResourceManager.GetString("Property_MeasuringPoint_Code", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringPoint_Code_Description {
            get {
                return ResourceManager.GetString("Property_MeasuringPoint_Code_Description", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringPoint_Name {
            get {
                return ResourceManager.GetString("Property_MeasuringPoint_Name", resourceCulture);
            }
        }
        
        internal static string Property_MeasuringPoint_Name_Description {
            get {
                return ResourceManager.GetString("Property_MeasuringPoint_Name_Description", resourceCulture);
            }
        }
        
        internal static string Property_Registry_Make {
            get {
                return ResourceManager.GetString("Property_Registry_Make", resourceCulture);
            }
        }
        
        internal static string PropertyChanged {
            get {
                return ResourceManager.GetString("PropertyChanged", resourceCulture);
            }
        }
        
        internal static string Used {
            get {
                return ResourceManager.GetString("Used", resourceCulture);
            }
        }
        
        internal static string YesSmall {
            get {
                return ResourceManager.GetString("YesSmall", resourceCulture);
            }
        }
    }
}
