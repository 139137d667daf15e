namespace Ralvatix.SCADA.RuntimeHostWdtService.Resources {
    using System;

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralvatix.SCADA.RuntimeHostWdtService.Resources.Strings", typeof(Strings).Assembly);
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

        internal static string FindRuntimeHostAddress {
            get {
                return ResourceManager.GetString("FindRuntimeHostAddress", resourceCulture);
            }
        }

        internal static string OpeningTimeoutExpired {
            get {
                return ResourceManager.GetString("OpeningTimeoutExpired", resourceCulture);
            }
        }

        internal static string ClosingTimeoutExpired {
            get {
                return ResourceManager.GetString("ClosingTimeoutExpired", resourceCulture);
            }
        }

        internal static string EndWorkingStatusReceived {
            get {
                return ResourceManager.GetString("EndWorkingStatusReceived", resourceCulture);
            }
        }

        internal static string ServerStatusUpdateTimeExceeded {
            get {
                return ResourceManager.GetString("ServerStatusUpdateTimeExceeded", resourceCulture);
            }
        }
    }
}
