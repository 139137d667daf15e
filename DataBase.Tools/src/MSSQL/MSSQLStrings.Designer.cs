namespace DataBase.Tools.MSSQL {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MSSQLStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal MSSQLStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DataBase.Tools.MSSQL.MSSQLStrings", typeof(MSSQLStrings).Assembly);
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

        internal static string Attention {
            get {
                return ResourceManager.GetString("Attention", resourceCulture);
            }
        }

        internal static string ConnectionString_Error {
            get {
                return ResourceManager.GetString("ConnectionString_Error", resourceCulture);
            }
        }

        internal static string DataBaseName_Empty {
            get {
                return ResourceManager.GetString("DataBaseName_Empty", resourceCulture);
            }
        }

        internal static string InvalidDataBaseName {
            get {
                return ResourceManager.GetString("InvalidDataBaseName", resourceCulture);
            }
        }

        internal static string Password_Empty {
            get {
                return ResourceManager.GetString("Password_Empty", resourceCulture);
            }
        }

        internal static string RefreshDatabaseNames {
            get {
                return ResourceManager.GetString("RefreshDatabaseNames", resourceCulture);
            }
        }

        internal static string RefreshServersNames {
            get {
                return ResourceManager.GetString("RefreshServersNames", resourceCulture);
            }
        }

        internal static string ServerName_Empty {
            get {
                return ResourceManager.GetString("ServerName_Empty", resourceCulture);
            }
        }

        internal static string UserName_Empty {
            get {
                return ResourceManager.GetString("UserName_Empty", resourceCulture);
            }
        }

        internal static string VisibleName {
            get {
                return ResourceManager.GetString("VisibleName", resourceCulture);
            }
        }
    }
}
