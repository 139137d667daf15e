namespace DataBase.Tools.WT.Oracle {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SQLQueryText {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal SQLQueryText() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("DataBase.Tools.WT.Oracle.SQLQueryText", typeof(SQLQueryText).Assembly);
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

        internal static string CheckSequencesQuery {
            get {
                return ResourceManager.GetString("CheckSequencesQuery", resourceCulture);
            }
        }

        internal static string CreateAttributeTable {
            get {
                return ResourceManager.GetString("CreateAttributeTable", resourceCulture);
            }
        }

        internal static string CreateKeeperPropertiesTable {
            get {
                return ResourceManager.GetString("CreateKeeperPropertiesTable", resourceCulture);
            }
        }

        internal static string CreateKeeperSequence {
            get {
                return ResourceManager.GetString("CreateKeeperSequence", resourceCulture);
            }
        }

        internal static string CreateKeeperTable {
            get {
                return ResourceManager.GetString("CreateKeeperTable", resourceCulture);
            }
        }

        internal static string CreatePointSequence {
            get {
                return ResourceManager.GetString("CreatePointSequence", resourceCulture);
            }
        }

        internal static string CreatePointTable {
            get {
                return ResourceManager.GetString("CreatePointTable", resourceCulture);
            }
        }

        internal static string CreateTagAndAttributeSequence {
            get {
                return ResourceManager.GetString("CreateTagAndAttributeSequence", resourceCulture);
            }
        }

        internal static string CreateTagTable {
            get {
                return ResourceManager.GetString("CreateTagTable", resourceCulture);
            }
        }

        internal static string CreateValueDateTimeTable {
            get {
                return ResourceManager.GetString("CreateValueDateTimeTable", resourceCulture);
            }
        }

        internal static string CreateValueFloatTable {
            get {
                return ResourceManager.GetString("CreateValueFloatTable", resourceCulture);
            }
        }

        internal static string CreateValueIntTable {
            get {
                return ResourceManager.GetString("CreateValueIntTable", resourceCulture);
            }
        }

        internal static string CreateValueStringTable {
            get {
                return ResourceManager.GetString("CreateValueStringTable", resourceCulture);
            }
        }

        internal static string ODBPrefix {
            get {
                return ResourceManager.GetString("ODBPrefix", resourceCulture);
            }
        }
    }
}
