namespace ParatiePlusLocalization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode()]
    public class TieBackPropertyRes {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TieBackPropertyRes() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.TieBackPropertyRes", typeof(TieBackPropertyRes).Assembly);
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

        public static string AddWaler {
            get {
                return ResourceManager.GetString("AddWaler", resourceCulture);
            }
        }

        public static string AdvancedParameters {
            get {
                return ResourceManager.GetString("AdvancedParameters", resourceCulture);
            }
        }

        public static string AlfaCoefficient {
            get {
                return ResourceManager.GetString("AlfaCoefficient", resourceCulture);
            }
        }

        public static string Angle {
            get {
                return ResourceManager.GetString("Angle", resourceCulture);
            }
        }

        public static string AngleValueNotAllowed {
            get {
                return ResourceManager.GetString("AngleValueNotAllowed", resourceCulture);
            }
        }

        public static string ApplyBtn {
            get {
                return ResourceManager.GetString("ApplyBtn", resourceCulture);
            }
        }

        public static string Average {
            get {
                return ResourceManager.GetString("Average", resourceCulture);
            }
        }

        public static string BondLength {
            get {
                return ResourceManager.GetString("BondLength", resourceCulture);
            }
        }

        public static string ButtonEdit {
            get {
                return ResourceManager.GetString("ButtonEdit", resourceCulture);
            }
        }

        public static string Calcolo_completato {
            get {
                return ResourceManager.GetString("Calcolo_completato", resourceCulture);
            }
        }

        public static string Calculation_result_Title {
            get {
                return ResourceManager.GetString("Calculation_result_Title", resourceCulture);
            }
        }

        public static string CancelBtn {
            get {
                return ResourceManager.GetString("CancelBtn", resourceCulture);
            }
        }

        public static string ConnectToSlave {
            get {
                return ResourceManager.GetString("ConnectToSlave", resourceCulture);
            }
        }

        public static string ConnetDistributionBeam {
            get {
                return ResourceManager.GetString("ConnetDistributionBeam", resourceCulture);
            }
        }

        public static string ConsiderFoundationMovement {
            get {
                return ResourceManager.GetString("ConsiderFoundationMovement", resourceCulture);
            }
        }

        public static string ConsiderPlasticBehavior {
            get {
                return ResourceManager.GetString("ConsiderPlasticBehavior", resourceCulture);
            }
        }

        public static string CustomBondStrength {
            get {
                return ResourceManager.GetString("CustomBondStrength", resourceCulture);
            }
        }

        public static string CustomVerificationParameters {
            get {
                return ResourceManager.GetString("CustomVerificationParameters", resourceCulture);
            }
        }

        public static string DesignSection {
            get {
                return ResourceManager.GetString("DesignSection", resourceCulture);
            }
        }

        public static string DistributionBeam {
            get {
                return ResourceManager.GetString("DistributionBeam", resourceCulture);
            }
        }

        public static string DrillingDiameter {
            get {
                return ResourceManager.GetString("DrillingDiameter", resourceCulture);
            }
        }

        public static string FoundationInsideCriticalRegion {
            get {
                return ResourceManager.GetString("FoundationInsideCriticalRegion", resourceCulture);
            }
        }

        public static string FoundationOutsideCriticalRegion {
            get {
                return ResourceManager.GetString("FoundationOutsideCriticalRegion", resourceCulture);
            }
        }

        public static string FreeLength {
            get {
                return ResourceManager.GetString("FreeLength", resourceCulture);
            }
        }

        public static string GroupAdvanced {
            get {
                return ResourceManager.GetString("GroupAdvanced", resourceCulture);
            }
        }

        public static string GroupPosition {
            get {
                return ResourceManager.GetString("GroupPosition", resourceCulture);
            }
        }

        public static string GroutingMethod {
            get {
                return ResourceManager.GetString("GroutingMethod", resourceCulture);
            }
        }

        public static string HasWaler {
            get {
                return ResourceManager.GetString("HasWaler", resourceCulture);
            }
        }

        public static string HeaderActive {
            get {
                return ResourceManager.GetString("HeaderActive", resourceCulture);
            }
        }

        public static string HeaderStage {
            get {
                return ResourceManager.GetString("HeaderStage", resourceCulture);
            }
        }

        public static string HelicalAnchor {
            get {
                return ResourceManager.GetString("HelicalAnchor", resourceCulture);
            }
        }

        public static string HorizontalSpacing {
            get {
                return ResourceManager.GetString("HorizontalSpacing", resourceCulture);
            }
        }

        public static string Hwall {
            get {
                return ResourceManager.GetString("Hwall", resourceCulture);
            }
        }

        public static string InputTabellare {
            get {
                return ResourceManager.GetString("InputTabellare", resourceCulture);
            }
        }

        public static string LiveLoad {
            get {
                return ResourceManager.GetString("LiveLoad", resourceCulture);
            }
        }

        public static string Maximum {
            get {
                return ResourceManager.GetString("Maximum", resourceCulture);
            }
        }

        public static string Minimum {
            get {
                return ResourceManager.GetString("Minimum", resourceCulture);
            }
        }

        public static string ModifyWaler {
            get {
                return ResourceManager.GetString("ModifyWaler", resourceCulture);
            }
        }

        public static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }

        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }

        public static string PercentLfix {
            get {
                return ResourceManager.GetString("PercentLfix", resourceCulture);
            }
        }

        public static string PermanentAnchor {
            get {
                return ResourceManager.GetString("PermanentAnchor", resourceCulture);
            }
        }

        public static string PreLoad {
            get {
                return ResourceManager.GetString("PreLoad", resourceCulture);
            }
        }

        public static string Qskin {
            get {
                return ResourceManager.GetString("Qskin", resourceCulture);
            }
        }

        public static string Section {
            get {
                return ResourceManager.GetString("Section", resourceCulture);
            }
        }

        public static string SectionNameDistributionBeam {
            get {
                return ResourceManager.GetString("SectionNameDistributionBeam", resourceCulture);
            }
        }

        public static string SectionTypeDistributionBeam {
            get {
                return ResourceManager.GetString("SectionTypeDistributionBeam", resourceCulture);
            }
        }

        public static string SeismicText {
            get {
                return ResourceManager.GetString("SeismicText", resourceCulture);
            }
        }

        public static string Select_phase_Btn {
            get {
                return ResourceManager.GetString("Select_phase_Btn", resourceCulture);
            }
        }

        public static string SelectStage_info_content {
            get {
                return ResourceManager.GetString("SelectStage_info_content", resourceCulture);
            }
        }

        public static string SelectStage_info_title {
            get {
                return ResourceManager.GetString("SelectStage_info_title", resourceCulture);
            }
        }

        public static string SelectStage_title {
            get {
                return ResourceManager.GetString("SelectStage_title", resourceCulture);
            }
        }

        public static string SelectStageTitle {
            get {
                return ResourceManager.GetString("SelectStageTitle", resourceCulture);
            }
        }

        public static string Sensor {
            get {
                return ResourceManager.GetString("Sensor", resourceCulture);
            }
        }

        public static string Sensors_tab_title {
            get {
                return ResourceManager.GetString("Sensors_tab_title", resourceCulture);
            }
        }

        public static string SensorTelemetry {
            get {
                return ResourceManager.GetString("SensorTelemetry", resourceCulture);
            }
        }

        public static string Si {
            get {
                return ResourceManager.GetString("Si", resourceCulture);
            }
        }

        public static string SlaveNode {
            get {
                return ResourceManager.GetString("SlaveNode", resourceCulture);
            }
        }

        public static string Stages {
            get {
                return ResourceManager.GetString("Stages", resourceCulture);
            }
        }

        public static string TabData {
            get {
                return ResourceManager.GetString("TabData", resourceCulture);
            }
        }

        public static string TieBackData {
            get {
                return ResourceManager.GetString("TieBackData", resourceCulture);
            }
        }

        public static string TiebackList {
            get {
                return ResourceManager.GetString("TiebackList", resourceCulture);
            }
        }

        public static string TokboBtn {
            get {
                return ResourceManager.GetString("TokboBtn", resourceCulture);
            }
        }

        public static string UltimateLoad {
            get {
                return ResourceManager.GetString("UltimateLoad", resourceCulture);
            }
        }

        public static string UpdatedPreload {
            get {
                return ResourceManager.GetString("UpdatedPreload", resourceCulture);
            }
        }

        public static string Value {
            get {
                return ResourceManager.GetString("Value", resourceCulture);
            }
        }

        public static string Wall {
            get {
                return ResourceManager.GetString("Wall", resourceCulture);
            }
        }

        public static string WallMovementPercentage {
            get {
                return ResourceManager.GetString("WallMovementPercentage", resourceCulture);
            }
        }

        public static string warning_AddTiebackNoWall {
            get {
                return ResourceManager.GetString("warning_AddTiebackNoWall", resourceCulture);
            }
        }

        public static string warning_AngleNotValid {
            get {
                return ResourceManager.GetString("warning_AngleNotValid", resourceCulture);
            }
        }

        public static string Warning_TiebackLengthOutOfBoundaries {
            get {
                return ResourceManager.GetString("Warning_TiebackLengthOutOfBoundaries", resourceCulture);
            }
        }

        public static string WarningAlreadyUsedGeopile {
            get {
                return ResourceManager.GetString("WarningAlreadyUsedGeopile", resourceCulture);
            }
        }

        public static string WarningMultipleGeopilesCondition {
            get {
                return ResourceManager.GetString("WarningMultipleGeopilesCondition", resourceCulture);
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

        public static string Z {
            get {
                return ResourceManager.GetString("Z", resourceCulture);
            }
        }

        public static string ZOnWall {
            get {
                return ResourceManager.GetString("ZOnWall", resourceCulture);
            }
        }
    }
}
