namespace ParatiePlusLocalization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public class SystemErrorsRes {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SystemErrorsRes() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.SystemErrorsRes", typeof(SystemErrorsRes).Assembly);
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

        public static string AnalysisInvalidationAction_Caption {
            get {
                return ResourceManager.GetString("AnalysisInvalidationAction_Caption", resourceCulture);
            }
        }

        public static string AnalysisInvalidationAction_Message {
            get {
                return ResourceManager.GetString("AnalysisInvalidationAction_Message", resourceCulture);
            }
        }

        public static string AnalysisStratigraphyInvalidationAction_Caption {
            get {
                return ResourceManager.GetString("AnalysisStratigraphyInvalidationAction_Caption", resourceCulture);
            }
        }

        public static string AnalysisStratigraphyInvalidationAction_Message {
            get {
                return ResourceManager.GetString("AnalysisStratigraphyInvalidationAction_Message", resourceCulture);
            }
        }

        public static string AxisymmFalse_Caption {
            get {
                return ResourceManager.GetString("AxisymmFalse_Caption", resourceCulture);
            }
        }

        public static string AxisymmFalse_Message {
            get {
                return ResourceManager.GetString("AxisymmFalse_Message", resourceCulture);
            }
        }

        public static string CannotCreateReport_Caption {
            get {
                return ResourceManager.GetString("CannotCreateReport_Caption", resourceCulture);
            }
        }

        public static string CannotCreateReport_Message {
            get {
                return ResourceManager.GetString("CannotCreateReport_Message", resourceCulture);
            }
        }

        public static string ClipboardPasteError_Caption {
            get {
                return ResourceManager.GetString("ClipboardPasteError_Caption", resourceCulture);
            }
        }

        public static string ClipboardPasteError_Message {
            get {
                return ResourceManager.GetString("ClipboardPasteError_Message", resourceCulture);
            }
        }

        public static string ClipboardTooFewColumns_Error {
            get {
                return ResourceManager.GetString("ClipboardTooFewColumns_Error", resourceCulture);
            }
        }

        public static string DacImportUserError_Caption {
            get {
                return ResourceManager.GetString("DacImportUserError_Caption", resourceCulture);
            }
        }

        public static string DacImportUserError_Message {
            get {
                return ResourceManager.GetString("DacImportUserError_Message", resourceCulture);
            }
        }

        public static string DacSaveError_Caption {
            get {
                return ResourceManager.GetString("DacSaveError_Caption", resourceCulture);
            }
        }

        public static string DacSaveError_Message {
            get {
                return ResourceManager.GetString("DacSaveError_Message", resourceCulture);
            }
        }

        public static string FewWallForElementOperation_Caption {
            get {
                return ResourceManager.GetString("FewWallForElementOperation_Caption", resourceCulture);
            }
        }

        public static string FewWallForElementOperation_Message {
            get {
                return ResourceManager.GetString("FewWallForElementOperation_Message", resourceCulture);
            }
        }

        public static string FiltrationAnalysisInvalidationAction_Caption {
            get {
                return ResourceManager.GetString("FiltrationAnalysisInvalidationAction_Caption", resourceCulture);
            }
        }

        public static string FiltrationAnalysisInvalidationAction_Message {
            get {
                return ResourceManager.GetString("FiltrationAnalysisInvalidationAction_Message", resourceCulture);
            }
        }

        public static string FiltrationAnalysisNotAllowed {
            get {
                return ResourceManager.GetString("FiltrationAnalysisNotAllowed", resourceCulture);
            }
        }

        public static string NoSectionsAvailable {
            get {
                return ResourceManager.GetString("NoSectionsAvailable", resourceCulture);
            }
        }

        public static string NoSeepageResultsAvailableInSlopeStability {
            get {
                return ResourceManager.GetString("NoSeepageResultsAvailableInSlopeStability", resourceCulture);
            }
        }

        public static string ProjectLoadError_Caption {
            get {
                return ResourceManager.GetString("ProjectLoadError_Caption", resourceCulture);
            }
        }

        public static string ProjectLoadError_Message {
            get {
                return ResourceManager.GetString("ProjectLoadError_Message", resourceCulture);
            }
        }

        public static string ProjectSaveError_Caption {
            get {
                return ResourceManager.GetString("ProjectSaveError_Caption", resourceCulture);
            }
        }

        public static string ProjectSaveError_Message {
            get {
                return ResourceManager.GetString("ProjectSaveError_Message", resourceCulture);
            }
        }

        public static string ProjectVspLoadError_Caption {
            get {
                return ResourceManager.GetString("ProjectVspLoadError_Caption", resourceCulture);
            }
        }

        public static string ProjectVspLoadError_Message {
            get {
                return ResourceManager.GetString("ProjectVspLoadError_Message", resourceCulture);
            }
        }

        public static string ReportCreationError_Caption {
            get {
                return ResourceManager.GetString("ReportCreationError_Caption", resourceCulture);
            }
        }

        public static string ReportCreationError_Message {
            get {
                return ResourceManager.GetString("ReportCreationError_Message", resourceCulture);
            }
        }

        public static string ReportCreationFileAlreadyOpen_Caption {
            get {
                return ResourceManager.GetString("ReportCreationFileAlreadyOpen_Caption", resourceCulture);
            }
        }

        public static string ReportCreationFileAlreadyOpen_Message {
            get {
                return ResourceManager.GetString("ReportCreationFileAlreadyOpen_Message", resourceCulture);
            }
        }

        public static string ResultsNotPresentInSaving_Caption {
            get {
                return ResourceManager.GetString("ResultsNotPresentInSaving_Caption", resourceCulture);
            }
        }

        public static string ResultsNotPresentInSaving_Message {
            get {
                return ResourceManager.GetString("ResultsNotPresentInSaving_Message", resourceCulture);
            }
        }

        public static string SelectWall {
            get {
                return ResourceManager.GetString("SelectWall", resourceCulture);
            }
        }

        public static string SettingsLoadError_Caption {
            get {
                return ResourceManager.GetString("SettingsLoadError_Caption", resourceCulture);
            }
        }

        public static string SettingsLoadError_Message {
            get {
                return ResourceManager.GetString("SettingsLoadError_Message", resourceCulture);
            }
        }

        public static string SettingsSaveError_Caption {
            get {
                return ResourceManager.GetString("SettingsSaveError_Caption", resourceCulture);
            }
        }

        public static string SettingsSaveError_Message {
            get {
                return ResourceManager.GetString("SettingsSaveError_Message", resourceCulture);
            }
        }

        public static string SlopeStabilityAnalysisError_Caption {
            get {
                return ResourceManager.GetString("SlopeStabilityAnalysisError_Caption", resourceCulture);
            }
        }

        public static string SlopeStabilityAnalysisError_Message {
            get {
                return ResourceManager.GetString("SlopeStabilityAnalysisError_Message", resourceCulture);
            }
        }

        public static string SlopeStabilityAnalysisError_Message_Not_initialized {
            get {
                return ResourceManager.GetString("SlopeStabilityAnalysisError_Message_Not_initialized", resourceCulture);
            }
        }

        public static string SlopeStabilityAnalysisInvalidationAction_Caption {
            get {
                return ResourceManager.GetString("SlopeStabilityAnalysisInvalidationAction_Caption", resourceCulture);
            }
        }

        public static string SlopeStabilityAnalysisInvalidationAction_Message {
            get {
                return ResourceManager.GetString("SlopeStabilityAnalysisInvalidationAction_Message", resourceCulture);
            }
        }

        public static string SlopeStabilityAnalysisLicenseError_Message {
            get {
                return ResourceManager.GetString("SlopeStabilityAnalysisLicenseError_Message", resourceCulture);
            }
        }

        public static string SlopeStabilityAnalysisWarning_SEL {
            get {
                return ResourceManager.GetString("SlopeStabilityAnalysisWarning_SEL", resourceCulture);
            }
        }

        public static string SlopeStabilityError_AxisymmNotAllowed {
            get {
                return ResourceManager.GetString("SlopeStabilityError_AxisymmNotAllowed", resourceCulture);
            }
        }

        public static string SlopeStabilityError_InappropriateWT_diff {
            get {
                return ResourceManager.GetString("SlopeStabilityError_InappropriateWT_diff", resourceCulture);
            }
        }

        public static string SlopeStabilityError_SeepageUnsuccessfull {
            get {
                return ResourceManager.GetString("SlopeStabilityError_SeepageUnsuccessfull", resourceCulture);
            }
        }

        public static string SlopeStabilityError_TabWaterNotAllowed {
            get {
                return ResourceManager.GetString("SlopeStabilityError_TabWaterNotAllowed", resourceCulture);
            }
        }

        public static string StageNameAlreadyInUse_Caption {
            get {
                return ResourceManager.GetString("StageNameAlreadyInUse_Caption", resourceCulture);
            }
        }

        public static string StageNameAlreadyInUse_Message {
            get {
                return ResourceManager.GetString("StageNameAlreadyInUse_Message", resourceCulture);
            }
        }

        public static string WallElement_BottomAboveTop {
            get {
                return ResourceManager.GetString("WallElement_BottomAboveTop", resourceCulture);
            }
        }

        public static string WallElement_IllegalGeometry {
            get {
                return ResourceManager.GetString("WallElement_IllegalGeometry", resourceCulture);
            }
        }

        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
    }
}
