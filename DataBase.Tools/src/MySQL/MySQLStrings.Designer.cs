namespace DataBase.Tools.MySQL {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MySQLStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal MySQLStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DataBase.Tools.MySQL.MySQLStrings", typeof(MySQLStrings).Assembly);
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

        internal static string DataBaseNameEmpty {
            get {
                return ResourceManager.GetString("DataBaseNameEmpty", resourceCulture);
            }
        }

        internal static string LoginEmpty {
            get {
                return ResourceManager.GetString("LoginEmpty", resourceCulture);
            }
        }

        internal static string PasswordEmpty {
            get {
                return ResourceManager.GetString("PasswordEmpty", resourceCulture);
            }
        }

        internal static string RefreshDataBase {
            get {
                return ResourceManager.GetString("RefreshDataBase", resourceCulture);
            }
        }

        internal static string ServerNameEmpty {
            get {
                return ResourceManager.GetString("ServerNameEmpty", resourceCulture);
            }
        }

        internal static string VisibleName {
            get {
                return ResourceManager.GetString("VisibleName", resourceCulture);
            }
        }
    }
}
