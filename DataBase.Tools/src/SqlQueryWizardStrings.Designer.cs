namespace DataBase.Tools {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SqlQueryWizardStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal SqlQueryWizardStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DataBase.Tools.SqlQueryWizardStrings", typeof(SqlQueryWizardStrings).Assembly);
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

        internal static string Caption {
            get {
                return ResourceManager.GetString("Caption", resourceCulture);
            }
        }

        internal static string Checked {
            get {
                return ResourceManager.GetString("Checked", resourceCulture);
            }
        }

        internal static string ConnectionStringCaption {
            get {
                return ResourceManager.GetString("ConnectionStringCaption", resourceCulture);
            }
        }

        internal static string DbIsEmpty {
            get {
                return ResourceManager.GetString("DbIsEmpty", resourceCulture);
            }
        }

        internal static string ErrorConditional {
            get {
                return ResourceManager.GetString("ErrorConditional", resourceCulture);
            }
        }

        internal static string Error_Columns_Is_Empty {
            get {
                return ResourceManager.GetString("Error_Columns_Is_Empty", resourceCulture);
            }
        }

        internal static string NoConditional {
            get {
                return ResourceManager.GetString("NoConditional", resourceCulture);
            }
        }

        internal static string NoOrdering {
            get {
                return ResourceManager.GetString("NoOrdering", resourceCulture);
            }
        }

        internal static string SqlQueryBeDelete {
            get {
                return ResourceManager.GetString("SqlQueryBeDelete", resourceCulture);
            }
        }

        internal static string Unchecked {
            get {
                return ResourceManager.GetString("Unchecked", resourceCulture);
            }
        }
    }
}
