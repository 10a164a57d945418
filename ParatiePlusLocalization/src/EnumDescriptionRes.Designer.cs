namespace ParatiePlusLocalization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public class EnumDescriptionRes {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal EnumDescriptionRes() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.EnumDescriptionRes", typeof(EnumDescriptionRes).Assembly);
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

        public static string PlasticHardening {
            get {
                return ResourceManager.GetString("PlasticHardening", resourceCulture);
            }
        }

        public static string MohrCoulomb {
            get {
                return ResourceManager.GetString("MohrCoulomb", resourceCulture);
            }
        }

        public static string ModifiedCamClay {
            get {
                return ResourceManager.GetString("ModifiedCamClay", resourceCulture);
            }
        }

        public static string SoftSoil {
            get {
                return ResourceManager.GetString("SoftSoil", resourceCulture);
            }
        }

        public static string Elastic {
            get {
                return ResourceManager.GetString("Elastic", resourceCulture);
            }
        }

        public static string Inherit {
            get {
                return ResourceManager.GetString("Inherit", resourceCulture);
            }
        }
    }
}
