namespace ParatiePlusLocalization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public class LicenseRes {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public LicenseRes() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.LicenseRes", typeof(LicenseRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Application {
            get {
                return ResourceManager.GetString("Application", resourceCulture);
            }
        }

        public static string OperationNotAllowedWithoutLicense {
            get {
                return ResourceManager.GetString("OperationNotAllowedWithoutLicense", resourceCulture);
            }
        }

        public static string RDPMessage {
            get {
                return ResourceManager.GetString("RDPMessage", resourceCulture);
            }
        }

        public static string ResultsExceeded {
            get {
                return ResourceManager.GetString("ResultsExceeded", resourceCulture);
            }
        }
    }
}
