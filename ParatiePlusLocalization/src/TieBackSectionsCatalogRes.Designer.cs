namespace ParatiePlusLocalization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public class TieBackSectionsCatalogRes {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TieBackSectionsCatalogRes() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.TieBackSectionsCatalogRes", typeof(TieBackSectionsCatalogRes).Assembly);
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

        public static string AddTieBackSection {
            get {
                return ResourceManager.GetString("AddTieBackSection", resourceCulture);
            }
        }

        public static string Area {
            get {
                return ResourceManager.GetString("Area", resourceCulture);
            }
        }

        public static string DeleteTieBackSection {
            get {
                return ResourceManager.GetString("DeleteTieBackSection", resourceCulture);
            }
        }

        public static string Diameter {
            get {
                return ResourceManager.GetString("Diameter", resourceCulture);
            }
        }

        public static string GroutOptions {
            get {
                return ResourceManager.GetString("GroutOptions", resourceCulture);
            }
        }

        public static string Material {
            get {
                return ResourceManager.GetString("Material", resourceCulture);
            }
        }

        public static string Message_DeleteWarningCaption {
            get {
                return ResourceManager.GetString("Message_DeleteWarningCaption", resourceCulture);
            }
        }

        public static string Message_DeleteWarningMessage {
            get {
                return ResourceManager.GetString("Message_DeleteWarningMessage", resourceCulture);
            }
        }

        public static string N0 {
            get {
                return ResourceManager.GetString("N0", resourceCulture);
            }
        }

        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        public static string Purge {
            get {
                return ResourceManager.GetString("Purge", resourceCulture);
            }
        }

        public static string SolidBars {
            get {
                return ResourceManager.GetString("SolidBars", resourceCulture);
            }
        }

        public static string StrandBars {
            get {
                return ResourceManager.GetString("StrandBars", resourceCulture);
            }
        }

        public static string StrandOptions {
            get {
                return ResourceManager.GetString("StrandOptions", resourceCulture);
            }
        }

        public static string UserDefinedArea {
            get {
                return ResourceManager.GetString("UserDefinedArea", resourceCulture);
            }
        }

        public static string WindowTitle {
            get {
                return ResourceManager.GetString("WindowTitle", resourceCulture);
            }
        }
    }
}
