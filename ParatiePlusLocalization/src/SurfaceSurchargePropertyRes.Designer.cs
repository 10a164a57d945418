namespace ParatiePlusLocalization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public class SurfaceSurchargePropertyRes {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SurfaceSurchargePropertyRes() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.SurfaceSurchargePropertyRes", typeof(SurfaceSurchargePropertyRes).Assembly);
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

        public static string ApplytoBothWalls {
            get {
                return ResourceManager.GetString("ApplytoBothWalls", resourceCulture);
            }
        }

        public static string Button_Apply {
            get {
                return ResourceManager.GetString("Button_Apply", resourceCulture);
            }
        }

        public static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }

        public static string Button_Ok {
            get {
                return ResourceManager.GetString("Button_Ok", resourceCulture);
            }
        }

        public static string ConcentratedSurfaceSurcharge {
            get {
                return ResourceManager.GetString("ConcentratedSurfaceSurcharge", resourceCulture);
            }
        }

        public static string ConcentratedSurfaceSurcharge_Header {
            get {
                return ResourceManager.GetString("ConcentratedSurfaceSurcharge_Header", resourceCulture);
            }
        }

        public static string Coordinates {
            get {
                return ResourceManager.GetString("Coordinates", resourceCulture);
            }
        }

        public static string DispersionAngle {
            get {
                return ResourceManager.GetString("DispersionAngle", resourceCulture);
            }
        }

        public static string DistributedSurfaceSurcharge {
            get {
                return ResourceManager.GetString("DistributedSurfaceSurcharge", resourceCulture);
            }
        }

        public static string EndPoint {
            get {
                return ResourceManager.GetString("EndPoint", resourceCulture);
            }
        }

        public static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }

        public static string LoadOnUpDownStream {
            get {
                return ResourceManager.GetString("LoadOnUpDownStream", resourceCulture);
            }
        }

        public static string LoadsOutsideDesignSectionLimits {
            get {
                return ResourceManager.GetString("LoadsOutsideDesignSectionLimits", resourceCulture);
            }
        }

        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        public static string Q {
            get {
                return ResourceManager.GetString("Q", resourceCulture);
            }
        }

        public static string Quota {
            get {
                return ResourceManager.GetString("Quota", resourceCulture);
            }
        }

        public static string Qx1 {
            get {
                return ResourceManager.GetString("Qx1", resourceCulture);
            }
        }

        public static string Qx2 {
            get {
                return ResourceManager.GetString("Qx2", resourceCulture);
            }
        }

        public static string Qz1 {
            get {
                return ResourceManager.GetString("Qz1", resourceCulture);
            }
        }

        public static string Qz2 {
            get {
                return ResourceManager.GetString("Qz2", resourceCulture);
            }
        }

        public static string ReferenceWall {
            get {
                return ResourceManager.GetString("ReferenceWall", resourceCulture);
            }
        }

        public static string ReferenceWall_Both {
            get {
                return ResourceManager.GetString("ReferenceWall_Both", resourceCulture);
            }
        }

        public static string Right {
            get {
                return ResourceManager.GetString("Right", resourceCulture);
            }
        }

        public static string SplitALoad {
            get {
                return ResourceManager.GetString("SplitALoad", resourceCulture);
            }
        }

        public static string StartPoint {
            get {
                return ResourceManager.GetString("StartPoint", resourceCulture);
            }
        }

        public static string Surcharge {
            get {
                return ResourceManager.GetString("Surcharge", resourceCulture);
            }
        }

        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }

        public static string Warning_LoadAboveSoilSurface {
            get {
                return ResourceManager.GetString("Warning_LoadAboveSoilSurface", resourceCulture);
            }
        }

        public static string Warning_SurchargerPositionNotAllowed {
            get {
                return ResourceManager.GetString("Warning_SurchargerPositionNotAllowed", resourceCulture);
            }
        }

        public static string Warning_X1andX2equal {
            get {
                return ResourceManager.GetString("Warning_X1andX2equal", resourceCulture);
            }
        }

        public static string Warning_X1BiggerThanX2 {
            get {
                return ResourceManager.GetString("Warning_X1BiggerThanX2", resourceCulture);
            }
        }

        public static string WhenLoweredSurfaceMessagge {
            get {
                return ResourceManager.GetString("WhenLoweredSurfaceMessagge", resourceCulture);
            }
        }

        public static string WindowTitle {
            get {
                return ResourceManager.GetString("WindowTitle", resourceCulture);
            }
        }

        public static string X {
            get {
                return ResourceManager.GetString("X", resourceCulture);
            }
        }

        public static string X1 {
            get {
                return ResourceManager.GetString("X1", resourceCulture);
            }
        }

        public static string X2 {
            get {
                return ResourceManager.GetString("X2", resourceCulture);
            }
        }

        public static string Z1 {
            get {
                return ResourceManager.GetString("Z1", resourceCulture);
            }
        }

        public static string Z2 {
            get {
                return ResourceManager.GetString("Z2", resourceCulture);
            }
        }
    }
}
