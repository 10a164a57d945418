namespace ParatiePlusLocalization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public class WaterLinePartFigureRes {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WaterLinePartFigureRes() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.WaterLinePartFigureRes", typeof(WaterLinePartFigureRes).Assembly);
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

        public static string ApplyLoweringCommand {
            get {
                return ResourceManager.GetString("ApplyLoweringCommand", resourceCulture);
            }
        }

        public static string ApplyToAllSteps {
            get {
                return ResourceManager.GetString("ApplyToAllSteps", resourceCulture);
            }
        }

        public static string ApplyToNextSteps {
            get {
                return ResourceManager.GetString("ApplyToNextSteps", resourceCulture);
            }
        }

        public static string ApplyToPreviousSteps {
            get {
                return ResourceManager.GetString("ApplyToPreviousSteps", resourceCulture);
            }
        }
    }
}
