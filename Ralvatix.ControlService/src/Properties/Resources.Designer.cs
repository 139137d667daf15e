namespace Ralvatix.ControlService.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.ControlService.Properties.Resources", typeof(Resources).Assembly);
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
        
        internal static string actionInfo_ProjectAdd {
            get {
                return ResourceManager.GetString("actionInfo_ProjectAdd", resourceCulture);
            }
        }
        
        internal static string actionInfo_ProjectEdit {
            get {
                return ResourceManager.GetString("actionInfo_ProjectEdit", resourceCulture);
            }
        }
        
        internal static string actionInfo_ProjectRemove {
            get {
                return ResourceManager.GetString("actionInfo_ProjectRemove", resourceCulture);
            }
        }
        
        internal static string actionInfo_ProjectStart {
            get {
                return ResourceManager.GetString("actionInfo_ProjectStart", resourceCulture);
            }
        }

        internal static string actionInfo_ProjectStop {
            get {
                return ResourceManager.GetString("actionInfo_ProjectStop", resourceCulture);
            }
        }
        
        internal static string ProjectManager {
            get {
                return ResourceManager.GetString("ProjectManager", resourceCulture);
            }
        }
        
        internal static string ScheduleAdd {
            get {
                return ResourceManager.GetString("ScheduleAdd", resourceCulture);
            }
        }
        
        internal static string ScheduleDelete {
            get {
                return ResourceManager.GetString("ScheduleDelete", resourceCulture);
            }
        }
        
        internal static string ScheduleDeleteFromScheduler {
            get {
                return ResourceManager.GetString("ScheduleDeleteFromScheduler", resourceCulture);
            }
        }
        
        internal static string ScheduleEdit {
            get {
                return ResourceManager.GetString("ScheduleEdit", resourceCulture);
            }
        }
        
        internal static string ScheduleManager {
            get {
                return ResourceManager.GetString("ScheduleManager", resourceCulture);
            }
        }
        
        internal static string ScheduleStart {
            get {
                return ResourceManager.GetString("ScheduleStart", resourceCulture);
            }
        }
        
        internal static string ScheduleStop {
            get {
                return ResourceManager.GetString("ScheduleStop", resourceCulture);
            }
        }
        
        internal static string ServiceDisplayName {
            get {
                return ResourceManager.GetString("ServiceDisplayName", resourceCulture);
            }
        }
    }
}
