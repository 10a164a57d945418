namespace ParatiePlusLocalization {
    using System;
    
    
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder.
    // tramite uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class WizardsRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal WizardsRes() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.WizardsRes", typeof(WizardsRes).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse eseguite utilizzando questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anomalies detected.
        /// </summary>
        public static string anomaliesheader {
            get {
                return ResourceManager.GetString("anomaliesheader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile ad Excavation depth too big..
        /// </summary>
        public static string anomBigExcavation {
            get {
                return ResourceManager.GetString("anomBigExcavation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile ad Loaded length very different from the configuration ({0} vs {1}).
        /// </summary>
        public static string anomExcessiveLB {
            get {
                return ResourceManager.GetString("anomExcessiveLB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anchor s/L ratio much higher than design standards - verify..
        /// </summary>
        public static string anomExcessiveSlenderness {
            get {
                return ResourceManager.GetString("anomExcessiveSlenderness", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Strut s/L ratio too big..
        /// </summary>
        public static string anomExcessiveSlendernessForStruts {
            get {
                return ResourceManager.GetString("anomExcessiveSlendernessForStruts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Wales do not match the section indications..
        /// </summary>
        public static string anomInappropriateWalersForTiebacks {
            get {
                return ResourceManager.GetString("anomInappropriateWalersForTiebacks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Permeable wall - waler verification needed..
        /// </summary>
        public static string anomPermeableWall {
            get {
                return ResourceManager.GetString("anomPermeableWall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Embedment depth is too small..
        /// </summary>
        public static string anomPoorEmbedment {
            get {
                return ResourceManager.GetString("anomPoorEmbedment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Too many anchors - separate data sets for left and right walls..
        /// </summary>
        public static string anomTooManyAnchors {
            get {
                return ResourceManager.GetString("anomTooManyAnchors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Horizontal spacing too small for anchors - review spacing..
        /// </summary>
        public static string anomTooTightHorizTiebacks {
            get {
                return ResourceManager.GetString("anomTooTightHorizTiebacks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Vertical spacing too small for anchors - review spacing..
        /// </summary>
        public static string anomTooTightVertTiebacks {
            get {
                return ResourceManager.GetString("anomTooTightVertTiebacks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Water level too high - not ok for fully drained conditions..
        /// </summary>
        public static string anomWaterAbove {
            get {
                return ResourceManager.GetString("anomWaterAbove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data retrieval.
        /// </summary>
        public static string cmdRead {
            get {
                return ResourceManager.GetString("cmdRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Save input data.
        /// </summary>
        public static string cmdSave {
            get {
                return ResourceManager.GetString("cmdSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Process completed.Do you want to force data input?.
        /// </summary>
        public static string continuequestion {
            get {
                return ResourceManager.GetString("continuequestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lb (m).
        /// </summary>
        public static string dgBondL {
            get {
                return ResourceManager.GetString("dgBondL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Lf (m).
        /// </summary>
        public static string dgFreeL {
            get {
                return ResourceManager.GetString("dgFreeL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Hspacing (m).
        /// </summary>
        public static string dgHSpacing {
            get {
                return ResourceManager.GetString("dgHSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Name.
        /// </summary>
        public static string dgName {
            get {
                return ResourceManager.GetString("dgName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Prestress (kN).
        /// </summary>
        public static string dgPreloading {
            get {
                return ResourceManager.GetString("dgPreloading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Section.
        /// </summary>
        public static string dgSection {
            get {
                return ResourceManager.GetString("dgSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stress (kPa).
        /// </summary>
        public static string dgStress {
            get {
                return ResourceManager.GetString("dgStress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Tributary Length (m).
        /// </summary>
        public static string dgTributary {
            get {
                return ResourceManager.GetString("dgTributary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a ULF (kN).
        /// </summary>
        public static string dgUL {
            get {
                return ResourceManager.GetString("dgUL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Waler (m).
        /// </summary>
        public static string dgWaler {
            get {
                return ResourceManager.GetString("dgWaler", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Z (m).
        /// </summary>
        public static string dgZStress {
            get {
                return ResourceManager.GetString("dgZStress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dtoe pos case forced by  user.
        /// </summary>
        public static string DtoeForcedByUser {
            get {
                return ResourceManager.GetString("DtoeForcedByUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Edit Soils.
        /// </summary>
        public static string EditSoils {
            get {
                return ResourceManager.GetString("EditSoils", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Excav phase.
        /// </summary>
        public static string ExcavPhase {
            get {
                return ResourceManager.GetString("ExcavPhase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Final Stage.
        /// </summary>
        public static string FinalStage {
            get {
                return ResourceManager.GetString("FinalStage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stage Dependent Data.
        /// </summary>
        public static string frmDependentData {
            get {
                return ResourceManager.GetString("frmDependentData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a User Data.
        /// </summary>
        public static string frmUserData {
            get {
                return ResourceManager.GetString("frmUserData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Initial Stage.
        /// </summary>
        public static string InitialConditions {
            get {
                return ResourceManager.GetString("InitialConditions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Bottom layer:.
        /// </summary>
        public static string lblBottomLayer {
            get {
                return ResourceManager.GetString("lblBottomLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Critical gradient:.
        /// </summary>
        public static string lblCriticalGradient {
            get {
                return ResourceManager.GetString("lblCriticalGradient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Section.
        /// </summary>
        public static string lblSection {
            get {
                return ResourceManager.GetString("lblSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Strut spacing (m).
        /// </summary>
        public static string lblStrutSpacing {
            get {
                return ResourceManager.GetString("lblStrutSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Alpha.
        /// </summary>
        public static string lblTbAlpha {
            get {
                return ResourceManager.GetString("lblTbAlpha", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Angle (°).
        /// </summary>
        public static string lblTbAngle {
            get {
                return ResourceManager.GetString("lblTbAngle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a D (m).
        /// </summary>
        public static string lblTbDrill {
            get {
                return ResourceManager.GetString("lblTbDrill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Forza applicate massima (kN).
        /// </summary>
        public static string lblTbMaxForce {
            get {
                return ResourceManager.GetString("lblTbMaxForce", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Qskin (kPa).
        /// </summary>
        public static string lblTbqs {
            get {
                return ResourceManager.GetString("lblTbqs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Interasse.
        /// </summary>
        public static string lblTbSpacing {
            get {
                return ResourceManager.GetString("lblTbSpacing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Top layer:.
        /// </summary>
        public static string lblTopLayer {
            get {
                return ResourceManager.GetString("lblTopLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Wall type k0.
        /// </summary>
        public static string lblTypK0 {
            get {
                return ResourceManager.GetString("lblTypK0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Change kh after Stage.
        /// </summary>
        public static string lblZchange {
            get {
                return ResourceManager.GetString("lblZchange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a bottom.
        /// </summary>
        public static string MsgBottom {
            get {
                return ResourceManager.GetString("MsgBottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Phase.
        /// </summary>
        public static string Phase {
            get {
                return ResourceManager.GetString("Phase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Please review the data input..
        /// </summary>
        public static string previewSubTiTle {
            get {
                return ResourceManager.GetString("previewSubTiTle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a The following data input has been generated:.
        /// </summary>
        public static string previewTitle {
            get {
                return ResourceManager.GetString("previewTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Read data from wales.mdb I wales tables.
        /// </summary>
        public static string ReadWizard {
            get {
                return ResourceManager.GetString("ReadWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Save data into paratie++ input table.
        /// </summary>
        public static string SaveWizard {
            get {
                return ResourceManager.GetString("SaveWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seepage analysis is not activated for  for the slope stability analysis as requested  - ignoring seepage force..
        /// </summary>
        public static string SeepageNotEnabledInSlope {
            get {
                return ResourceManager.GetString("SeepageNotEnabledInSlope", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Stage N?.
        /// </summary>
        public static string StageNoHeader {
            get {
                return ResourceManager.GetString("StageNoHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Suggested.
        /// </summary>
        public static string suggestedD {
            get {
                return ResourceManager.GetString("suggestedD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Data review.
        /// </summary>
        public static string summary0 {
            get {
                return ResourceManager.GetString("summary0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Structure: {0}
        ///Excavation depth: {1}meters.
        /// </summary>
        public static string summary1cantilever {
            get {
                return ResourceManager.GetString("summary1cantilever", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Structure: {0}
        ///Excavation depth: {1}meters.
        ///Dtoe: {2} m
        ///  {3}
        ///System: {4}
        ///{5} tiebacks of {6} kN, at {7} m  spacing and prestress (representative of pullout testing).
        ///Wall type k0= {8}.
        ///Angle: {9} deg. Lf= {10} m. {11}
        /// Round numbers are assumed for Qskin. For correct verification use the other simplified wizard available.
        ///Water: {12}            Embedment soil: {13}.
        ///{14}
        ///Seismic method is Japanese {15} zoning {16} ground.
        /// Tieback data may be updated.
        ///75% safety factor on drilling tip height.
        ///Calibration data:
        ///-Pt/Pa {17} Alpha exp. {18},  and f= {19}.
        ///-Wall displacement (Dmax/H) {20}           .
        /// .
        /// 
        ///{21}.
        /// </summary>
        public static string summary1multi {
            get {
                return ResourceManager.GetString("summary1multi", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Structure: {0}
        ///Excavation depth: {1}meters.
        ///Dtoe: {2} m
        ///System: {3}
        ///{4} tiebacks of {5} kN, at {6} m  spacing and prestress (representative of pullout testing).
        ///Wall type k0= {7}.
        ///Angle: {8} deg. Lf= {9} m. {10}
        /// Round numbers are assumed for Qskin. For correct verification use the other simplified wizard available.
        ///Water: {11}            Embedment soil: {12}.
        ///{13}
        ///Seismic method is {14} {15} ground.
        /// Tieback data may be updated.
        ///75% safety factor on drilling tip height.
        ///Calibration data:
        ///-Pt/Pa {16} Alpha exp. {17},  and f= {18}.
        ///-Wall displacement (Dmax/H) {19}           .
        /// .
        /// 
        ///{20}.
        /// </summary>
        public static string summary1single {
            get {
                return ResourceManager.GetString("summary1single", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Structure: {0}
        ///Excavation depth: {1}meters.
        ///Dtoe: {2} m
        ///System: {3}
        ///Waler profile: {4}, material: {5}.
        ///Strut spacing: {6} m.
        /// Round numbers are assumed for Qskin. For correct verification use the other simplified wizard available.
        ///Water: {7}            Embedment soil: {8}.
        ///{9}
        ///Seismic method is Japanese {10} zoning {11} ground.
        /// Strut data may be updated.
        ///Calibration data:
        ///-Pt/Pa {12} Alpha exp. {13},  and f= {14}.
        ///-Wall displacement (Dmax/H) {15}           .
        /// .
        /// 
        ///{16}.
        /// </summary>
        public static string summary2nostages {
            get {
                return ResourceManager.GetString("summary2nostages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Double Wall.
        /// </summary>
        public static string TbheadTypDoubleWall {
            get {
                return ResourceManager.GetString("TbheadTypDoubleWall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Single Wall.
        /// </summary>
        public static string TbheadTypRetainingWall {
            get {
                return ResourceManager.GetString("TbheadTypRetainingWall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Anchor frm/structural requirements check   .
        /// </summary>
        public static string title {
            get {
                return ResourceManager.GetString("title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a User input.
        /// </summary>
        public static string userD {
            get {
                return ResourceManager.GetString("userD", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a User defined.
        /// </summary>
        public static string userDoption {
            get {
                return ResourceManager.GetString("userDoption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Waler material.
        /// </summary>
        public static string WalerMaterial {
            get {
                return ResourceManager.GetString("WalerMaterial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Waler shapes.
        /// </summary>
        public static string WalerShape {
            get {
                return ResourceManager.GetString("WalerShape", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Consider Only double channels.
        /// </summary>
        public static string WalerShape2C {
            get {
                return ResourceManager.GetString("WalerShape2C", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Consider only double H profiles.
        /// </summary>
        public static string WalerShape2H {
            get {
                return ResourceManager.GetString("WalerShape2H", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a All.
        /// </summary>
        public static string WalerShapeAny {
            get {
                return ResourceManager.GetString("WalerShapeAny", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Consider only H profiles.
        /// </summary>
        public static string WalerShapeH {
            get {
                return ResourceManager.GetString("WalerShapeH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Limit check options.
        /// </summary>
        public static string WalersOption {
            get {
                return ResourceManager.GetString("WalersOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Single wall with hydraulic or mechanical struts.
        /// </summary>
        public static string wizardStruttedWall {
            get {
                return ResourceManager.GetString("wizardStruttedWall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Single wall tied.
        /// </summary>
        public static string wizardTiebackWall {
            get {
                return ResourceManager.GetString("wizardTiebackWall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a The wizard has not been able to provide suggestions for all data. Please retry or use manual input..
        /// </summary>
        public static string WizardUnsuccesful {
            get {
                return ResourceManager.GetString("WizardUnsuccesful", resourceCulture);
            }
        }
    }
}
