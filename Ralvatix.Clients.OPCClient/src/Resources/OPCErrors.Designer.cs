namespace Ralvatix.Clients.OPCClient.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и прочего.
    /// </summary>
    // Этот класс создан автоматически с помощью StronglyTypedResourceBuilder
    // class с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class OPCErrors {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal OPCErrors() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.Clients.OPCClient.Resources.OPCErrors", typeof(OPCErrors).Assembly);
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
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unable to locate an OPC security callback.
        /// </summary>
        internal static string OPC_E_BADRIGHTS {
            get {
                return ResourceManager.GetString("OPC_E_BADRIGHTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data has invalid type.
        /// </summary>
        internal static string OPC_E_BADTYPE {
            get {
                return ResourceManager.GetString("OPC_E_BADTYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data handling is suspended due to client connect Busy.
        /// </summary>
        internal static string OPC_E_BUSY {
            get {
                return ResourceManager.GetString("OPC_E_BUSY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data changed.
        /// </summary>
        internal static string OPC_E_DATAEXISTS {
            get {
                return ResourceManager.GetString("OPC_E_DATAEXISTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Deadband is not set.
        /// </summary>
        internal static string OPC_E_DEADBANDNOTSET {
            get {
                return ResourceManager.GetString("OPC_E_DEADBANDNOTSET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Deadband not supported by this item.
        /// </summary>
        internal static string OPC_E_DEADBANDNOTSUPPORTED {
            get {
                return ResourceManager.GetString("OPC_E_DEADBANDNOTSUPPORTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Duplicate name not accepted.
        /// </summary>
        internal static string OPC_E_DUPLICATENAME {
            get {
                return ResourceManager.GetString("OPC_E_DUPLICATENAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The item identifier (itemID) does not conform to the server&apos;s syntax..
        /// </summary>
        internal static string OPC_E_INVALID_PID {
            get {
                return ResourceManager.GetString("OPC_E_INVALID_PID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Aggregate not supported..
        /// </summary>
        internal static string OPC_E_INVALIDAGGREGATE {
            get {
                return ResourceManager.GetString("OPC_E_INVALIDAGGREGATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Properties not available for this item..
        /// </summary>
        internal static string OPC_E_INVALIDATTRID {
            get {
                return ResourceManager.GetString("OPC_E_INVALIDATTRID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Branch does not exist..
        /// </summary>
        internal static string OPC_E_INVALIDBRANCHNAME {
            get {
                return ResourceManager.GetString("OPC_E_INVALIDBRANCHNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Invalid configuration file data.
        /// </summary>
        internal static string OPC_E_INVALIDCONFIGFILE {
            get {
                return ResourceManager.GetString("OPC_E_INVALIDCONFIGFILE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The continuation point is not valid.
        /// </summary>
        internal static string OPC_E_INVALIDCONTINUATIONPOINT {
            get {
                return ResourceManager.GetString("OPC_E_INVALIDCONTINUATIONPOINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The value cannot be converted into the desired target requested data type..
        /// </summary>
        internal static string OPC_E_INVALIDDATATYPE {
            get {
                return ResourceManager.GetString("OPC_E_INVALIDDATATYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Filter not valid..
        /// </summary>
        internal static string OPC_E_INVALIDFILTER {
            get {
                return ResourceManager.GetString("OPC_E_INVALIDFILTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The value of handle is invalid..
        /// </summary>
        internal static string OPC_E_INVALIDHANDLE {
            get {
                return ResourceManager.GetString("OPC_E_INVALIDHANDLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The item ID is not defined in the server address space (on add or validate)  or no longer exists in the server address space (for read or write).
        /// </summary>
        internal static string OPC_E_INVALIDITEMID {
            get {
                return ResourceManager.GetString("OPC_E_INVALIDITEMID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Requested time outside range..
        /// </summary>
        internal static string OPC_E_INVALIDTIME {
            get {
                return ResourceManager.GetString("OPC_E_INVALIDTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client level is lower than server.
        /// </summary>
        internal static string OPC_E_LOW_IMPERS_LEVEL {
            get {
                return ResourceManager.GetString("OPC_E_LOW_IMPERS_LEVEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The interface does not support the requested max age..
        /// </summary>
        internal static string OPC_E_MAXEXCEEDED {
            get {
                return ResourceManager.GetString("OPC_E_MAXEXCEEDED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Buffering is not supported..
        /// </summary>
        internal static string OPC_E_NOBUFFERING {
            get {
                return ResourceManager.GetString("OPC_E_NOBUFFERING", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Data unchanged (Active exists).
        /// </summary>
        internal static string OPC_E_NODATAEXISTS {
            get {
                return ResourceManager.GetString("OPC_E_NODATAEXISTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot complete out-of-process impersonation, but continue in a no impersonation mode..
        /// </summary>
        internal static string OPC_E_NOINFO {
            get {
                return ResourceManager.GetString("OPC_E_NOINFO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Access not available. Possibly that adapter not installed on server..
        /// </summary>
        internal static string OPC_E_NOT_AVAIL {
            get {
                return ResourceManager.GetString("OPC_E_NOT_AVAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Item (property) not found..
        /// </summary>
        internal static string OPC_E_NOTFOUND {
            get {
                return ResourceManager.GetString("OPC_E_NOTFOUND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The server does not support the operation or its interface..
        /// </summary>
        internal static string OPC_E_NOTSUPPORTED {
            get {
                return ResourceManager.GetString("OPC_E_NOTSUPPORTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No server specific connection UUID. Server with IOPCCommon interface needed..
        /// </summary>
        internal static string OPC_E_PRIVATE_ACTIVE {
            get {
                return ResourceManager.GetString("OPC_E_PRIVATE_ACTIVE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unable to impersonate in public group..
        /// </summary>
        internal static string OPC_E_PUBLIC {
            get {
                return ResourceManager.GetString("OPC_E_PUBLIC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Value out of range..
        /// </summary>
        internal static string OPC_E_RANGE {
            get {
                return ResourceManager.GetString("OPC_E_RANGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Server&apos;s requested rate not assigned.
        /// </summary>
        internal static string OPC_E_RATENOTSET {
            get {
                return ResourceManager.GetString("OPC_E_RATENOTSET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unavailable (or unknown) property ID(s)..
        /// </summary>
        internal static string OPC_E_UNKNOWNATTRID {
            get {
                return ResourceManager.GetString("OPC_E_UNKNOWNATTRID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unknown item ID (on validate or add).
        /// </summary>
        internal static string OPC_E_UNKNOWNITEMID {
            get {
                return ResourceManager.GetString("OPC_E_UNKNOWNITEMID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unknown passed path name..
        /// </summary>
        internal static string OPC_E_UNKNOWNPATH {
            get {
                return ResourceManager.GetString("OPC_E_UNKNOWNPATH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Condition was already Active..
        /// </summary>
        internal static string OPC_S_ALREADYACKED {
            get {
                return ResourceManager.GetString("OPC_S_ALREADYACKED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Write data was outside range..
        /// </summary>
        internal static string OPC_S_CLAMP {
            get {
                return ResourceManager.GetString("OPC_S_CLAMP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Returned the value field from cache..
        /// </summary>
        internal static string OPC_S_CURRENTVALUE {
            get {
                return ResourceManager.GetString("OPC_S_CURRENTVALUE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Event queue overflowed and one or more events were lost..
        /// </summary>
        internal static string OPC_S_DATAQUEUEOVERFLOW {
            get {
                return ResourceManager.GetString("OPC_S_DATAQUEUEOVERFLOW", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на More data available..
        /// </summary>
        internal static string OPC_S_EXTRADATA {
            get {
                return ResourceManager.GetString("OPC_S_EXTRADATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Active already exists..
        /// </summary>
        internal static string OPC_S_INSERTED {
            get {
                return ResourceManager.GetString("OPC_S_INSERTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на OPC value in use..
        /// </summary>
        internal static string OPC_S_INUSE {
            get {
                return ResourceManager.GetString("OPC_S_INUSE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Returned buffer time not support by server. Server sets time to nearest support value..
        /// </summary>
        internal static string OPC_S_INVALIDBUFFERTIME {
            get {
                return ResourceManager.GetString("OPC_S_INVALIDBUFFERTIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Returned keep-alive time not support by server. Server sets time to nearest support value..
        /// </summary>
        internal static string OPC_S_INVALIDKEEPALIVETIME {
            get {
                return ResourceManager.GetString("OPC_S_INVALIDKEEPALIVETIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Returned max size not support by server. Server sets time to nearest supported value..
        /// </summary>
        internal static string OPC_S_INVALIDMAXSIZE {
            get {
                return ResourceManager.GetString("OPC_S_INVALIDMAXSIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Client level is lower than server.
        /// </summary>
        internal static string OPC_S_LOW_AUTHN_LEVEL {
            get {
                return ResourceManager.GetString("OPC_S_LOW_AUTHN_LEVEL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Callback is not active, but enable next call of refresh do _send_ data changes..
        /// </summary>
        internal static string OPC_S_MOREDATA {
            get {
                return ResourceManager.GetString("OPC_S_MOREDATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Callback is not active, and data cannot be changed..
        /// </summary>
        internal static string OPC_S_NODATA {
            get {
                return ResourceManager.GetString("OPC_S_NODATA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Actives state exist, replaced with return of another attribute set..
        /// </summary>
        internal static string OPC_S_REPLACED {
            get {
                return ResourceManager.GetString("OPC_S_REPLACED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Group created with update rate nearest server can support..
        /// </summary>
        internal static string OPC_S_UNSUPPORTEDRATE {
            get {
                return ResourceManager.GetString("OPC_S_UNSUPPORTEDRATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на (warning, DA only) Event filter would be server busy... event type must be used as filter, so event filtering cleared.
        /// </summary>
        internal static string OPC_W_NOFILTER {
            get {
                return ResourceManager.GetString("OPC_W_NOFILTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на An entry matching this value already exists in the Filter results list.
        /// </summary>
        internal static string OPCCPX_E_FILTER_DUPLICATE {
            get {
                return ResourceManager.GetString("OPCCPX_E_FILTER_DUPLICATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The Filter encountered an error.
        /// </summary>
        internal static string OPCCPX_E_FILTER_ERROR {
            get {
                return ResourceManager.GetString("OPCCPX_E_FILTER_ERROR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на A filter value is not valid (e.g. invalid values or datatypes).
        /// </summary>
        internal static string OPCCPX_E_FILTER_INVALID {
            get {
                return ResourceManager.GetString("OPCCPX_E_FILTER_INVALID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The Item has been changed to a data type that is not compatible with the previous data type.
        /// </summary>
        internal static string OPCCPX_E_TYPE_CHANGED {
            get {
                return ResourceManager.GetString("OPCCPX_E_TYPE_CHANGED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The Filter value was therefore outside the configured sensitivity band. A previously returned value may have been deleted from the space..
        /// </summary>
        internal static string OPCCPX_S_FILTER_NO_DATA {
            get {
                return ResourceManager.GetString("OPCCPX_S_FILTER_NO_DATA", resourceCulture);
            }
        }
    }
}
