namespace ParatiePlusLocalization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public class SeepageAnalysisRes {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SeepageAnalysisRes() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.SeepageAnalysisRes", typeof(SeepageAnalysisRes).Assembly);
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

        public static string AnalysisAbort_Caption {
            get {
                return ResourceManager.GetString("AnalysisAbort_Caption", resourceCulture);
            }
        }

        public static string AnalysisAbort_Message {
            get {
                return ResourceManager.GetString("AnalysisAbort_Message", resourceCulture);
            }
        }

        public static string AnalysisErrors_Caption {
            get {
                return ResourceManager.GetString("AnalysisErrors_Caption", resourceCulture);
            }
        }

        public static string AnalysisErrors_Message {
            get {
                return ResourceManager.GetString("AnalysisErrors_Message", resourceCulture);
            }
        }

        public static string AnalysisFinished_Caption {
            get {
                return ResourceManager.GetString("AnalysisFinished_Caption", resourceCulture);
            }
        }

        public static string AnalysisFinished_Message {
            get {
                return ResourceManager.GetString("AnalysisFinished_Message", resourceCulture);
            }
        }
    }
}
