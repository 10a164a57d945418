namespace ParatiePlusLocalization {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ReinfLongitRectPropertyRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ReinfLongitRectPropertyRes() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.ReinfLongitRectPropertyRes", typeof(ReinfLongitRectPropertyRes).Assembly);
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
        
        public static string AllRebarsRemark {
            get {
                return ResourceManager.GetString("AllRebarsRemark", resourceCulture);
            }
        }
        
        public static string AnnularRebars {
            get {
                return ResourceManager.GetString("AnnularRebars", resourceCulture);
            }
        }
        
        public static string BarList {
            get {
                return ResourceManager.GetString("BarList", resourceCulture);
            }
        }
        
        public static string BoqAreaPerc {
            get {
                return ResourceManager.GetString("BoqAreaPerc", resourceCulture);
            }
        }
        
        public static string BoqCage {
            get {
                return ResourceManager.GetString("BoqCage", resourceCulture);
            }
        }
        
        public static string BoqClipboardcopy {
            get {
                return ResourceManager.GetString("BoqClipboardcopy", resourceCulture);
            }
        }
        
        public static string BoqConcreteVol {
            get {
                return ResourceManager.GetString("BoqConcreteVol", resourceCulture);
            }
        }
        
        public static string BoqLinkWeight {
            get {
                return ResourceManager.GetString("BoqLinkWeight", resourceCulture);
            }
        }
        
        public static string BoqLongRebarWgt {
            get {
                return ResourceManager.GetString("BoqLongRebarWgt", resourceCulture);
            }
        }
        
        public static string BoqNoOfcages {
            get {
                return ResourceManager.GetString("BoqNoOfcages", resourceCulture);
            }
        }
        
        public static string BoqNoReinf {
            get {
                return ResourceManager.GetString("BoqNoReinf", resourceCulture);
            }
        }
        
        public static string BoqOneElementRemark {
            get {
                return ResourceManager.GetString("BoqOneElementRemark", resourceCulture);
            }
        }
        
        public static string BoqReinfWgtPerc {
            get {
                return ResourceManager.GetString("BoqReinfWgtPerc", resourceCulture);
            }
        }
        
        public static string BoqRemarks {
            get {
                return ResourceManager.GetString("BoqRemarks", resourceCulture);
            }
        }
        
        public static string BoqSection {
            get {
                return ResourceManager.GetString("BoqSection", resourceCulture);
            }
        }
        
        public static string BoqTotals {
            get {
                return ResourceManager.GetString("BoqTotals", resourceCulture);
            }
        }
        
        public static string BoqTotReinfWgt {
            get {
                return ResourceManager.GetString("BoqTotReinfWgt", resourceCulture);
            }
        }
        
        public static string CheckboxStretchPreview {
            get {
                return ResourceManager.GetString("CheckboxStretchPreview", resourceCulture);
            }
        }
        
        public static string Cover {
            get {
                return ResourceManager.GetString("Cover", resourceCulture);
            }
        }
        
        public static string GroupboxLongitudinalRebar {
            get {
                return ResourceManager.GetString("GroupboxLongitudinalRebar", resourceCulture);
            }
        }
        
        public static string GroupboxLongitudinalRebarGroup {
            get {
                return ResourceManager.GetString("GroupboxLongitudinalRebarGroup", resourceCulture);
            }
        }
        
        public static string GroupboxPreview {
            get {
                return ResourceManager.GetString("GroupboxPreview", resourceCulture);
            }
        }
        
        public static string GroupboxSegmentInformation {
            get {
                return ResourceManager.GetString("GroupboxSegmentInformation", resourceCulture);
            }
        }
        
        public static string GroupboxShearGroup {
            get {
                return ResourceManager.GetString("GroupboxShearGroup", resourceCulture);
            }
        }
        
        public static string GroupboxSideView {
            get {
                return ResourceManager.GetString("GroupboxSideView", resourceCulture);
            }
        }
        
        public static string GroupboxTopView {
            get {
                return ResourceManager.GetString("GroupboxTopView", resourceCulture);
            }
        }
        
        public static string LabelArea {
            get {
                return ResourceManager.GetString("LabelArea", resourceCulture);
            }
        }
        
        public static string LabelBars {
            get {
                return ResourceManager.GetString("LabelBars", resourceCulture);
            }
        }
        
        public static string LabelBottomQuota {
            get {
                return ResourceManager.GetString("LabelBottomQuota", resourceCulture);
            }
        }
        
        public static string LabelDistanceFromBorder {
            get {
                return ResourceManager.GetString("LabelDistanceFromBorder", resourceCulture);
            }
        }
        
        public static string LabelGroupLength {
            get {
                return ResourceManager.GetString("LabelGroupLength", resourceCulture);
            }
        }
        
        public static string LabelNumberPerSegment {
            get {
                return ResourceManager.GetString("LabelNumberPerSegment", resourceCulture);
            }
        }
        
        public static string LabelNumberPerUnit {
            get {
                return ResourceManager.GetString("LabelNumberPerUnit", resourceCulture);
            }
        }
        
        public static string LabelRebarDiameter {
            get {
                return ResourceManager.GetString("LabelRebarDiameter", resourceCulture);
            }
        }
        
        public static string LabelRebarMaterial {
            get {
                return ResourceManager.GetString("LabelRebarMaterial", resourceCulture);
            }
        }
        
        public static string LabelRebarSide {
            get {
                return ResourceManager.GetString("LabelRebarSide", resourceCulture);
            }
        }
        
        public static string LabelRebarStrip {
            get {
                return ResourceManager.GetString("LabelRebarStrip", resourceCulture);
            }
        }
        
        public static string LabelSection {
            get {
                return ResourceManager.GetString("LabelSection", resourceCulture);
            }
        }
        
        public static string LabelSectionDiameter {
            get {
                return ResourceManager.GetString("LabelSectionDiameter", resourceCulture);
            }
        }
        
        public static string LabelSectionSpacing {
            get {
                return ResourceManager.GetString("LabelSectionSpacing", resourceCulture);
            }
        }
        
        public static string LabelSectionThickness {
            get {
                return ResourceManager.GetString("LabelSectionThickness", resourceCulture);
            }
        }
        
        public static string LabelSegmentDepth {
            get {
                return ResourceManager.GetString("LabelSegmentDepth", resourceCulture);
            }
        }
        
        public static string LabelShearBottomQuota {
            get {
                return ResourceManager.GetString("LabelShearBottomQuota", resourceCulture);
            }
        }
        
        public static string LabelShearDiameter {
            get {
                return ResourceManager.GetString("LabelShearDiameter", resourceCulture);
            }
        }
        
        public static string LabelShearGroupLength {
            get {
                return ResourceManager.GetString("LabelShearGroupLength", resourceCulture);
            }
        }
        
        public static string LabelShearMaterial {
            get {
                return ResourceManager.GetString("LabelShearMaterial", resourceCulture);
            }
        }
        
        public static string LabelShearNetCover {
            get {
                return ResourceManager.GetString("LabelShearNetCover", resourceCulture);
            }
        }
        
        public static string LabelShearNumber {
            get {
                return ResourceManager.GetString("LabelShearNumber", resourceCulture);
            }
        }
        
        public static string LabelShearStep {
            get {
                return ResourceManager.GetString("LabelShearStep", resourceCulture);
            }
        }
        
        public static string LabelShearStrip {
            get {
                return ResourceManager.GetString("LabelShearStrip", resourceCulture);
            }
        }
        
        public static string LabelShearTopQuota {
            get {
                return ResourceManager.GetString("LabelShearTopQuota", resourceCulture);
            }
        }
        
        public static string LabelStirrupsNumber {
            get {
                return ResourceManager.GetString("LabelStirrupsNumber", resourceCulture);
            }
        }
        
        public static string LabelTopQuota {
            get {
                return ResourceManager.GetString("LabelTopQuota", resourceCulture);
            }
        }
        
        public static string LabelWallElement {
            get {
                return ResourceManager.GetString("LabelWallElement", resourceCulture);
            }
        }
        
        public static string LeftLayers {
            get {
                return ResourceManager.GetString("LeftLayers", resourceCulture);
            }
        }
        
        public static string MessageNumberBar {
            get {
                return ResourceManager.GetString("MessageNumberBar", resourceCulture);
            }
        }
        
        public static string RebarMaximumAllowable {
            get {
                return ResourceManager.GetString("RebarMaximumAllowable", resourceCulture);
            }
        }
        
        public static string RebarMinimumAllowable {
            get {
                return ResourceManager.GetString("RebarMinimumAllowable", resourceCulture);
            }
        }
        
        public static string Rightlayers {
            get {
                return ResourceManager.GetString("Rightlayers", resourceCulture);
            }
        }
        
        public static string Section {
            get {
                return ResourceManager.GetString("Section", resourceCulture);
            }
        }
        
        public static string Stirrups {
            get {
                return ResourceManager.GetString("Stirrups", resourceCulture);
            }
        }
        
        public static string TabHeaderLongitudinal {
            get {
                return ResourceManager.GetString("TabHeaderLongitudinal", resourceCulture);
            }
        }
        
        public static string TabHeaderShear {
            get {
                return ResourceManager.GetString("TabHeaderShear", resourceCulture);
            }
        }
        
        public static string TabRectSolid {
            get {
                return ResourceManager.GetString("TabRectSolid", resourceCulture);
            }
        }
        
        public static string TabSecant {
            get {
                return ResourceManager.GetString("TabSecant", resourceCulture);
            }
        }
        
        public static string TabTangent {
            get {
                return ResourceManager.GetString("TabTangent", resourceCulture);
            }
        }
        
        public static string TabTShape {
            get {
                return ResourceManager.GetString("TabTShape", resourceCulture);
            }
        }
        
        public static string WallLeftSide {
            get {
                return ResourceManager.GetString("WallLeftSide", resourceCulture);
            }
        }
        
        public static string WallRightSide {
            get {
                return ResourceManager.GetString("WallRightSide", resourceCulture);
            }
        }
        
        public static string WarningNoRebarMaterial {
            get {
                return ResourceManager.GetString("WarningNoRebarMaterial", resourceCulture);
            }
        }
        
        public static string WarningNoRoomForCage {
            get {
                return ResourceManager.GetString("WarningNoRoomForCage", resourceCulture);
            }
        }
        
        public static string WarningNullReinfMaterial {
            get {
                return ResourceManager.GetString("WarningNullReinfMaterial", resourceCulture);
            }
        }
        
        public static string WarningRebarOutsideStirrups {
            get {
                return ResourceManager.GetString("WarningRebarOutsideStirrups", resourceCulture);
            }
        }
        
        public static string WarningStirrupsCoverTooBig {
            get {
                return ResourceManager.GetString("WarningStirrupsCoverTooBig", resourceCulture);
            }
        }
        
        public static string WarningStirrupsCoverTooSmall {
            get {
                return ResourceManager.GetString("WarningStirrupsCoverTooSmall", resourceCulture);
            }
        }
        
        public static string WarningStirrupsStepNotAllowed {
            get {
                return ResourceManager.GetString("WarningStirrupsStepNotAllowed", resourceCulture);
            }
        }
        
        public static string WindowTitle {
            get {
                return ResourceManager.GetString("WindowTitle", resourceCulture);
            }
        }
    }
}
