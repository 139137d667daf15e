namespace Ralvatix.Clients.WebServiceClient.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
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
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.Clients.WebServiceClient.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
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
        
        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }
        
        internal static string BehaviorCustom {
            get {
                return ResourceManager.GetString("BehaviorCustom", resourceCulture);
            }
        }
        
        internal static string BehaviorElementClientCredentials {
            get {
                return ResourceManager.GetString("BehaviorElementClientCredentials", resourceCulture);
            }
        }
        
        internal static string BehaviorElementClientVia {
            get {
                return ResourceManager.GetString("BehaviorElementClientVia", resourceCulture);
            }
        }
        
        internal static string BehaviorElementDataContractSerializer {
            get {
                return ResourceManager.GetString("BehaviorElementDataContractSerializer", resourceCulture);
            }
        }
        
        internal static string BehaviorElementNone {
            get {
                return ResourceManager.GetString("BehaviorElementNone", resourceCulture);
            }
        }
        
        internal static string BehaviorNone {
            get {
                return ResourceManager.GetString("BehaviorNone", resourceCulture);
            }
        }
        
        internal static string BindingBasicHttp {
            get {
                return ResourceManager.GetString("BindingBasicHttp", resourceCulture);
            }
        }
        
        internal static string BindingBasicHttp_Desc {
            get {
                return ResourceManager.GetString("BindingBasicHttp_Desc", resourceCulture);
            }
        }
        
        internal static string BindingCustom {
            get {
                return ResourceManager.GetString("BindingCustom", resourceCulture);
            }
        }
        
        internal static string BindingNetTcp {
            get {
                return ResourceManager.GetString("BindingNetTcp", resourceCulture);
            }
        }
        
        internal static string BindingNone {
            get {
                return ResourceManager.GetString("BindingNone", resourceCulture);
            }
        }
        
        internal static string BindingWsHttp {
            get {
                return ResourceManager.GetString("BindingWsHttp", resourceCulture);
            }
        }
        
        internal static string CloseProxyCodeWindow {
            get {
                return ResourceManager.GetString("CloseProxyCodeWindow", resourceCulture);
            }
        }
        
        internal static string Desc_CloseTimeout {
            get {
                return ResourceManager.GetString("Desc_CloseTimeout", resourceCulture);
            }
        }
        
        internal static string Desc_OpenTimeout {
            get {
                return ResourceManager.GetString("Desc_OpenTimeout", resourceCulture);
            }
        }
        
        internal static string ErrorCreateType {
            get {
                return ResourceManager.GetString("ErrorCreateType", resourceCulture);
            }
        }
        
        internal static string ExchangeModeHttpGet {
            get {
                return ResourceManager.GetString("ExchangeModeHttpGet", resourceCulture);
            }
        }
        
        internal static string ExchangeModeHttpGet_Desc {
            get {
                return ResourceManager.GetString("ExchangeModeHttpGet_Desc", resourceCulture);
            }
        }
        
        internal static string ExchangeModeMetadata {
            get {
                return ResourceManager.GetString("ExchangeModeMetadata", resourceCulture);
            }
        }
        
        internal static string ExchangeModeMetadata_Desc {
            get {
                return ResourceManager.GetString("ExchangeModeMetadata_Desc", resourceCulture);
            }
        }
        
        internal static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        internal static string InvalidFileName {
            get {
                return ResourceManager.GetString("InvalidFileName", resourceCulture);
            }
        }
        
        internal static string MetadataSourceProxyFile {
            get {
                return ResourceManager.GetString("MetadataSourceProxyFile", resourceCulture);
            }
        }
        
        internal static string MetadataSourceProxyFile_Desc {
            get {
                return ResourceManager.GetString("MetadataSourceProxyFile_Desc", resourceCulture);
            }
        }
        
        internal static string MetadataSourceUri {
            get {
                return ResourceManager.GetString("MetadataSourceUri", resourceCulture);
            }
        }
        
        internal static string MetadataSourceUri_Desc {
            get {
                return ResourceManager.GetString("MetadataSourceUri_Desc", resourceCulture);
            }
        }
        
        internal static string NeededUriAddress {
            get {
                return ResourceManager.GetString("NeededUriAddress", resourceCulture);
            }
        }
        
        internal static string NoValidDataWizard {
            get {
                return ResourceManager.GetString("NoValidDataWizard", resourceCulture);
            }
        }
        
        internal static string Prop_CloseTimeout {
            get {
                return ResourceManager.GetString("Prop_CloseTimeout", resourceCulture);
            }
        }
        
        internal static string Prop_OpenTimeout {
            get {
                return ResourceManager.GetString("Prop_OpenTimeout", resourceCulture);
            }
        }
        
        internal static string ProxyFileTemplates {
            get {
                return ResourceManager.GetString("ProxyFileTemplates", resourceCulture);
            }
        }
        
        internal static string RtErrorEndpointDisconnected {
            get {
                return ResourceManager.GetString("RtErrorEndpointDisconnected", resourceCulture);
            }
        }
        
        internal static string RtInvalidAsyncMethod {
            get {
                return ResourceManager.GetString("RtInvalidAsyncMethod", resourceCulture);
            }
        }
        
        internal static string SeverityError {
            get {
                return ResourceManager.GetString("SeverityError", resourceCulture);
            }
        }
        
        internal static string SeverityInformation {
            get {
                return ResourceManager.GetString("SeverityInformation", resourceCulture);
            }
        }
        
        internal static string SeveritySuccess {
            get {
                return ResourceManager.GetString("SeveritySuccess", resourceCulture);
            }
        }
        
        internal static string SeverityWarning {
            get {
                return ResourceManager.GetString("SeverityWarning", resourceCulture);
            }
        }
        
        internal static string ShowProxyCodeWindow {
            get {
                return ResourceManager.GetString("ShowProxyCodeWindow", resourceCulture);
            }
        }
        
        internal static string System {
            get {
                return ResourceManager.GetString("System", resourceCulture);
            }
        }
        
        internal static string WarningMessage {
            get {
                return ResourceManager.GetString("WarningMessage", resourceCulture);
            }
        }
        
        internal static string WrongAsyncResultArg {
            get {
                return ResourceManager.GetString("WrongAsyncResultArg", resourceCulture);
            }
        }
        
        internal static string WSItemTypeBehavior {
            get {
                return ResourceManager.GetString("WSItemTypeBehavior", resourceCulture);
            }
        }
        
        internal static string WSItemTypeBinding {
            get {
                return ResourceManager.GetString("WSItemTypeBinding", resourceCulture);
            }
        }
        
        internal static string WSItemTypeContract {
            get {
                return ResourceManager.GetString("WSItemTypeContract", resourceCulture);
            }
        }
        
        internal static string WSItemTypeEndpoint {
            get {
                return ResourceManager.GetString("WSItemTypeEndpoint", resourceCulture);
            }
        }
        
        internal static string WSItemTypeNone {
            get {
                return ResourceManager.GetString("WSItemTypeNone", resourceCulture);
            }
        }
        
        internal static string WSItemTypeOperation {
            get {
                return ResourceManager.GetString("WSItemTypeOperation", resourceCulture);
            }
        }
        
        internal static string WSItemTypeParameter {
            get {
                return ResourceManager.GetString("WSItemTypeParameter", resourceCulture);
            }
        }
        
        internal static string WSItemTypeService {
            get {
                return ResourceManager.GetString("WSItemTypeService", resourceCulture);
            }
        }
    }
}
