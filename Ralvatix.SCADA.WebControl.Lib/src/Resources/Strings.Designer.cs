namespace Ralvatix.SCADA.WebControl.Lib.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.SCADA.WebControl.Lib.Resources.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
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
        ///   Looks up a localized string similar to Alarm type.
        /// </summary>
        internal static string AlarmTypeColumnCaption {
            get {
                return ResourceManager.GetString("AlarmTypeColumnCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Selected.
        /// </summary>
        internal static string MarkColumnCaption {
            get {
                return ResourceManager.GetString("MarkColumnCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Data sources.
        /// </summary>
        internal static string PenBindingsDataSources {
            get {
                return ResourceManager.GetString("PenBindingsDataSources", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The table must have the column.
        /// </summary>
        internal static string TableMustHaveColumn {
            get {
                return ResourceManager.GetString("TableMustHaveColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Snapshots.
        /// </summary>
        internal static string SnapshotsTreeRoot {
            get {
                return ResourceManager.GetString("SnapshotsTreeRoot", resourceCulture);
            }
        }
    }
}
