namespace DataBase.Tools.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DataBase.Tools.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ConnectionStringIsEmpty {
            get {
                return ResourceManager.GetString("ConnectionStringIsEmpty", resourceCulture);
            }
        }

        internal static string DBCheckComplete {
            get {
                return ResourceManager.GetString("DBCheckComplete", resourceCulture);
            }
        }

        internal static string DBCheckError {
            get {
                return ResourceManager.GetString("DBCheckError", resourceCulture);
            }
        }

        internal static string DBCleanComplete {
            get {
                return ResourceManager.GetString("DBCleanComplete", resourceCulture);
            }
        }

        internal static string DBCleanError {
            get {
                return ResourceManager.GetString("DBCleanError", resourceCulture);
            }
        }

        internal static string DBCreateComplete {
            get {
                return ResourceManager.GetString("DBCreateComplete", resourceCulture);
            }
        }

        internal static string DBCreateError {
            get {
                return ResourceManager.GetString("DBCreateError", resourceCulture);
            }
        }

        internal static string DBDeleteError {
            get {
                return ResourceManager.GetString("DBDeleteError", resourceCulture);
            }
        }

        internal static string DBDeleted {
            get {
                return ResourceManager.GetString("DBDeleted", resourceCulture);
            }
        }

        internal static string DBRestoreCheck {
            get {
                return ResourceManager.GetString("DBRestoreCheck", resourceCulture);
            }
        }

        internal static string ErrImpDBCreateInner {
            get {
                return ResourceManager.GetString("ErrImpDBCreateInner", resourceCulture);
            }
        }

        internal static string ErrImportDBLoad {
            get {
                return ResourceManager.GetString("ErrImportDBLoad", resourceCulture);
            }
        }

        internal static string ErrImportDBType {
            get {
                return ResourceManager.GetString("ErrImportDBType", resourceCulture);
            }
        }

        internal static string ErrImportDBcreate {
            get {
                return ResourceManager.GetString("ErrImportDBcreate", resourceCulture);
            }
        }

        internal static string ErrImportDBdelete {
            get {
                return ResourceManager.GetString("ErrImportDBdelete", resourceCulture);
            }
        }

        internal static string ExportComplete {
            get {
                return ResourceManager.GetString("ExportComplete", resourceCulture);
            }
        }

        internal static string FoundTags {
            get {
                return ResourceManager.GetString("FoundTags", resourceCulture);
            }
        }

        internal static string IDMSTools_GetColumnValues_Error {
            get {
                return ResourceManager.GetString("IDMSTools_GetColumnValues_Error", resourceCulture);
            }
        }

        internal static string IDMSTools_GetTableInfo_Error {
            get {
                return ResourceManager.GetString("IDMSTools_GetTableInfo_Error", resourceCulture);
            }
        }

        internal static string IDMSTools_VerifyConnectionString_Error {
            get {
                return ResourceManager.GetString("IDMSTools_VerifyConnectionString_Error", resourceCulture);
            }
        }

        internal static string IDMSTools_VerifySqlQuery_Error {
            get {
                return ResourceManager.GetString("IDMSTools_VerifySqlQuery_Error", resourceCulture);
            }
        }

        internal static string ISqlQueryCallback_GetTableInfo_Error {
            get {
                return ResourceManager.GetString("ISqlQueryCallback_GetTableInfo_Error", resourceCulture);
            }
        }

        internal static string ISqlQueryCallback_GetTablesNames_Error {
            get {
                return ResourceManager.GetString("ISqlQueryCallback_GetTablesNames_Error", resourceCulture);
            }
        }

        internal static string ISqlQueryCallback_Make_Error {
            get {
                return ResourceManager.GetString("ISqlQueryCallback_Make_Error", resourceCulture);
            }
        }

        internal static string ISqlQueryCallback_VerifyTable_Error {
            get {
                return ResourceManager.GetString("ISqlQueryCallback_VerifyTable_Error", resourceCulture);
            }
        }

        internal static string ImportComplete {
            get {
                return ResourceManager.GetString("ImportComplete", resourceCulture);
            }
        }

        internal static string MsgCheckCaption {
            get {
                return ResourceManager.GetString("MsgCheckCaption", resourceCulture);
            }
        }

        internal static string MsgCheckText {
            get {
                return ResourceManager.GetString("MsgCheckText", resourceCulture);
            }
        }

        internal static string MsgCreateCaption {
            get {
                return ResourceManager.GetString("MsgCreateCaption", resourceCulture);
            }
        }

        internal static string MsgCreateText {
            get {
                return ResourceManager.GetString("MsgCreateText", resourceCulture);
            }
        }

        internal static string NotImplementedMethod {
            get {
                return ResourceManager.GetString("NotImplementedMethod", resourceCulture);
            }
        }

        internal static string SqlQueryException {
            get {
                return ResourceManager.GetString("SqlQueryException", resourceCulture);
            }
        }

        internal static string StorageEnergyCityExceptionMsg {
            get {
                return ResourceManager.GetString("StorageEnergyCityExceptionMsg", resourceCulture);
            }
        }

        internal static string StorageVersion11 {
            get {
                return ResourceManager.GetString("StorageVersion11", resourceCulture);
            }
        }

        internal static string StorageVersionEnergyCity {
            get {
                return ResourceManager.GetString("StorageVersionEnergyCity", resourceCulture);
            }
        }

        internal static string UnidentifiedError {
            get {
                return ResourceManager.GetString("UnidentifiedError", resourceCulture);
            }
        }
    }
}
