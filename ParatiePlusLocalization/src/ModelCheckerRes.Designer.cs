namespace ParatiePlusLocalization {
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // tramite uno strumento, ad esempio ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class ModelCheckerRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ModelCheckerRes() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ParatiePlusLocalization.ModelCheckerRes", typeof(ModelCheckerRes).Assembly);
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
        
        public static string AnnularRing_Height {
            get {
                return ResourceManager.GetString("AnnularRing_Height", resourceCulture);
            }
        }
        
        public static string AnnularRing_Material {
            get {
                return ResourceManager.GetString("AnnularRing_Material", resourceCulture);
            }
        }
        
        public static string AnnularRing_SteelProfile {
            get {
                return ResourceManager.GetString("AnnularRing_SteelProfile", resourceCulture);
            }
        }
        
        public static string AnnularRing_Width {
            get {
                return ResourceManager.GetString("AnnularRing_Width", resourceCulture);
            }
        }
        
        public static string Arching {
            get {
                return ResourceManager.GetString("Arching", resourceCulture);
            }
        }
        
        public static string ArchingMaxPassivePressureFraction {
            get {
                return ResourceManager.GetString("ArchingMaxPassivePressureFraction", resourceCulture);
            }
        }
        
        public static string ArchingMinActivePressureFraction {
            get {
                return ResourceManager.GetString("ArchingMinActivePressureFraction", resourceCulture);
            }
        }
        
        public static string ArchingNotAllowedForClay {
            get {
                return ResourceManager.GetString("ArchingNotAllowedForClay", resourceCulture);
            }
        }
        
        public static string AxisymmCoordNotPos {
            get {
                return ResourceManager.GetString("AxisymmCoordNotPos", resourceCulture);
            }
        }
        
        public static string AxisymmIgnoredElement {
            get {
                return ResourceManager.GetString("AxisymmIgnoredElement", resourceCulture);
            }
        }
        
        public static string BetaEquivalent {
            get {
                return ResourceManager.GetString("BetaEquivalent", resourceCulture);
            }
        }
        
        public static string BetaNaN {
            get {
                return ResourceManager.GetString("BetaNaN", resourceCulture);
            }
        }
        
        public static string CheckAnalysisStratigraphy {
            get {
                return ResourceManager.GetString("CheckAnalysisStratigraphy", resourceCulture);
            }
        }
        
        public static string ConcreteDensity {
            get {
                return ResourceManager.GetString("ConcreteDensity", resourceCulture);
            }
        }
        
        public static string ConcreteEffectiveness {
            get {
                return ResourceManager.GetString("ConcreteEffectiveness", resourceCulture);
            }
        }
        
        public static string ConcreteElasticModulus {
            get {
                return ResourceManager.GetString("ConcreteElasticModulus", resourceCulture);
            }
        }
        
        public static string ConcreteStrenght {
            get {
                return ResourceManager.GetString("ConcreteStrenght", resourceCulture);
            }
        }
        
        public static string ConcreteTensionStrenght {
            get {
                return ResourceManager.GetString("ConcreteTensionStrenght", resourceCulture);
            }
        }
        
        public static string DeltaMesh {
            get {
                return ResourceManager.GetString("DeltaMesh", resourceCulture);
            }
        }
        
        public static string DeltaMesh_warning {
            get {
                return ResourceManager.GetString("DeltaMesh_warning", resourceCulture);
            }
        }
        
        public static string DesignAssumption_Property {
            get {
                return ResourceManager.GetString("DesignAssumption_Property", resourceCulture);
            }
        }
        
        public static string DesignProperty_gammaS {
            get {
                return ResourceManager.GetString("DesignProperty_gammaS", resourceCulture);
            }
        }
        
        public static string DesignProperty_GEO {
            get {
                return ResourceManager.GetString("DesignProperty_GEO", resourceCulture);
            }
        }
        
        public static string DesignProperty_xsia3 {
            get {
                return ResourceManager.GetString("DesignProperty_xsia3", resourceCulture);
            }
        }
        
        public static string DesignSectionProperty_Axisymm {
            get {
                return ResourceManager.GetString("DesignSectionProperty_Axisymm", resourceCulture);
            }
        }
        
        public static string InvalidValue {
            get {
                return ResourceManager.GetString("InvalidValue", resourceCulture);
            }
        }
        
        public static string Load_DispersionAngle {
            get {
                return ResourceManager.GetString("Load_DispersionAngle", resourceCulture);
            }
        }
        
        public static string Load_q1 {
            get {
                return ResourceManager.GetString("Load_q1", resourceCulture);
            }
        }
        
        public static string Load_q2 {
            get {
                return ResourceManager.GetString("Load_q2", resourceCulture);
            }
        }
        
        public static string Load_Quota {
            get {
                return ResourceManager.GetString("Load_Quota", resourceCulture);
            }
        }
        
        public static string Load_x1 {
            get {
                return ResourceManager.GetString("Load_x1", resourceCulture);
            }
        }
        
        public static string Load_x2 {
            get {
                return ResourceManager.GetString("Load_x2", resourceCulture);
            }
        }
        
        public static string MaxIterationNumber {
            get {
                return ResourceManager.GetString("MaxIterationNumber", resourceCulture);
            }
        }
        
        public static string MaxIterations_warning {
            get {
                return ResourceManager.GetString("MaxIterations_warning", resourceCulture);
            }
        }
        
        public static string Model {
            get {
                return ResourceManager.GetString("Model", resourceCulture);
            }
        }
        
        public static string ModelDiagnosis {
            get {
                return ResourceManager.GetString("ModelDiagnosis", resourceCulture);
            }
        }
        
        public static string nCriticalError {
            get {
                return ResourceManager.GetString("nCriticalError", resourceCulture);
            }
        }
        
        public static string nError {
            get {
                return ResourceManager.GetString("nError", resourceCulture);
            }
        }
        
        public static string NotAdmissibleValueByNTC08 {
            get {
                return ResourceManager.GetString("NotAdmissibleValueByNTC08", resourceCulture);
            }
        }
        
        public static string NoWallElement {
            get {
                return ResourceManager.GetString("NoWallElement", resourceCulture);
            }
        }
        
        public static string nTip {
            get {
                return ResourceManager.GetString("nTip", resourceCulture);
            }
        }
        
        public static string NullValue {
            get {
                return ResourceManager.GetString("NullValue", resourceCulture);
            }
        }
        
        public static string nWarning {
            get {
                return ResourceManager.GetString("nWarning", resourceCulture);
            }
        }
        
        public static string Raker_Angle {
            get {
                return ResourceManager.GetString("Raker_Angle", resourceCulture);
            }
        }
        
        public static string Raker_HorizontalSpacing {
            get {
                return ResourceManager.GetString("Raker_HorizontalSpacing", resourceCulture);
            }
        }
        
        public static string Raker_Lenght {
            get {
                return ResourceManager.GetString("Raker_Lenght", resourceCulture);
            }
        }
        
        public static string Raker_PreStress {
            get {
                return ResourceManager.GetString("Raker_PreStress", resourceCulture);
            }
        }
        
        public static string Section_Concrete_Diameter {
            get {
                return ResourceManager.GetString("Section_Concrete_Diameter", resourceCulture);
            }
        }
        
        public static string Section_Concrete_Material {
            get {
                return ResourceManager.GetString("Section_Concrete_Material", resourceCulture);
            }
        }
        
        public static string Section_Concrete_Spacing {
            get {
                return ResourceManager.GetString("Section_Concrete_Spacing", resourceCulture);
            }
        }
        
        public static string Section_Concrete_Thickness {
            get {
                return ResourceManager.GetString("Section_Concrete_Thickness", resourceCulture);
            }
        }
        
        public static string Section_ConcreteEffectiveness {
            get {
                return ResourceManager.GetString("Section_ConcreteEffectiveness", resourceCulture);
            }
        }
        
        public static string Section_Lagging_Thickness {
            get {
                return ResourceManager.GetString("Section_Lagging_Thickness", resourceCulture);
            }
        }
        
        public static string Section_Section {
            get {
                return ResourceManager.GetString("Section_Section", resourceCulture);
            }
        }
        
        public static string Section_SheetPile_Profile {
            get {
                return ResourceManager.GetString("Section_SheetPile_Profile", resourceCulture);
            }
        }
        
        public static string Section_Steel_Diameter {
            get {
                return ResourceManager.GetString("Section_Steel_Diameter", resourceCulture);
            }
        }
        
        public static string Section_Steel_Material {
            get {
                return ResourceManager.GetString("Section_Steel_Material", resourceCulture);
            }
        }
        
        public static string Section_Steel_Section {
            get {
                return ResourceManager.GetString("Section_Steel_Section", resourceCulture);
            }
        }
        
        public static string Section_Steel_Spacing {
            get {
                return ResourceManager.GetString("Section_Steel_Spacing", resourceCulture);
            }
        }
        
        public static string Section_Steel_Thickness {
            get {
                return ResourceManager.GetString("Section_Steel_Thickness", resourceCulture);
            }
        }
        
        public static string Section_Wood_Material {
            get {
                return ResourceManager.GetString("Section_Wood_Material", resourceCulture);
            }
        }
        
        public static string Seismic_Alfa {
            get {
                return ResourceManager.GetString("Seismic_Alfa", resourceCulture);
            }
        }
        
        public static string Seismic_BaseAccelerationCoefficient {
            get {
                return ResourceManager.GetString("Seismic_BaseAccelerationCoefficient", resourceCulture);
            }
        }
        
        public static string Seismic_Beta {
            get {
                return ResourceManager.GetString("Seismic_Beta", resourceCulture);
            }
        }
        
        public static string Seismic_ExcessPorePressureParameter {
            get {
                return ResourceManager.GetString("Seismic_ExcessPorePressureParameter", resourceCulture);
            }
        }
        
        public static string Seismic_ImportanceFactor {
            get {
                return ResourceManager.GetString("Seismic_ImportanceFactor", resourceCulture);
            }
        }
        
        public static string Seismic_MaximumVelocity {
            get {
                return ResourceManager.GetString("Seismic_MaximumVelocity", resourceCulture);
            }
        }
        
        public static string Seismic_MaximumVelocityOnMaximumAcceleration {
            get {
                return ResourceManager.GetString("Seismic_MaximumVelocityOnMaximumAcceleration", resourceCulture);
            }
        }
        
        public static string Seismic_PermanentDesignDisplacement {
            get {
                return ResourceManager.GetString("Seismic_PermanentDesignDisplacement", resourceCulture);
            }
        }
        
        public static string Seismic_ResponseFactor {
            get {
                return ResourceManager.GetString("Seismic_ResponseFactor", resourceCulture);
            }
        }
        
        public static string Seismic_ResponseFactorCalculationMethod {
            get {
                return ResourceManager.GetString("Seismic_ResponseFactorCalculationMethod", resourceCulture);
            }
        }
        
        public static string Seismic_ResponseFactorRegulationMethod {
            get {
                return ResourceManager.GetString("Seismic_ResponseFactorRegulationMethod", resourceCulture);
            }
        }
        
        public static string Seismic_SiteSoilResponseFactor {
            get {
                return ResourceManager.GetString("Seismic_SiteSoilResponseFactor", resourceCulture);
            }
        }
        
        public static string Seismic_Tc {
            get {
                return ResourceManager.GetString("Seismic_Tc", resourceCulture);
            }
        }
        
        public static string Seismic_TopographicSiteResponseFactor {
            get {
                return ResourceManager.GetString("Seismic_TopographicSiteResponseFactor", resourceCulture);
            }
        }
        
        public static string Seismic_Us {
            get {
                return ResourceManager.GetString("Seismic_Us", resourceCulture);
            }
        }
        
        public static string Seismic_VerticalAccelerationDownhill {
            get {
                return ResourceManager.GetString("Seismic_VerticalAccelerationDownhill", resourceCulture);
            }
        }
        
        public static string Seismic_VerticalAccelerationUphill {
            get {
                return ResourceManager.GetString("Seismic_VerticalAccelerationUphill", resourceCulture);
            }
        }
        
        public static string Seismic_WoodPercentage {
            get {
                return ResourceManager.GetString("Seismic_WoodPercentage", resourceCulture);
            }
        }
        
        public static string SeismicOption {
            get {
                return ResourceManager.GetString("SeismicOption", resourceCulture);
            }
        }
        
        public static string SeismicOptionForClay {
            get {
                return ResourceManager.GetString("SeismicOptionForClay", resourceCulture);
            }
        }
        
        public static string SeismicOptionForClay_User {
            get {
                return ResourceManager.GetString("SeismicOptionForClay_User", resourceCulture);
            }
        }
        
        public static string Slab_EndMomentConnectionEffectivePercent {
            get {
                return ResourceManager.GetString("Slab_EndMomentConnectionEffectivePercent", resourceCulture);
            }
        }
        
        public static string Slab_HorizontalSpacing {
            get {
                return ResourceManager.GetString("Slab_HorizontalSpacing", resourceCulture);
            }
        }
        
        public static string Soil_ElasticConstantEu {
            get {
                return ResourceManager.GetString("Soil_ElasticConstantEu", resourceCulture);
            }
        }
        
        public static string Soil_ElasticConstantEur {
            get {
                return ResourceManager.GetString("Soil_ElasticConstantEur", resourceCulture);
            }
        }
        
        public static string Soil_ElasticConstantEvc {
            get {
                return ResourceManager.GetString("Soil_ElasticConstantEvc", resourceCulture);
            }
        }
        
        public static string Soil_ElasticVariableAh {
            get {
                return ResourceManager.GetString("Soil_ElasticVariableAh", resourceCulture);
            }
        }
        
        public static string Soil_ElasticVariableAv {
            get {
                return ResourceManager.GetString("Soil_ElasticVariableAv", resourceCulture);
            }
        }
        
        public static string Soil_ElasticVariableExp {
            get {
                return ResourceManager.GetString("Soil_ElasticVariableExp", resourceCulture);
            }
        }
        
        public static string Soil_ElasticVariablePa {
            get {
                return ResourceManager.GetString("Soil_ElasticVariablePa", resourceCulture);
            }
        }
        
        public static string Soil_ElasticVariableRurRvc {
            get {
                return ResourceManager.GetString("Soil_ElasticVariableRurRvc", resourceCulture);
            }
        }
        
        public static string Soil_ElasticVariableRvc {
            get {
                return ResourceManager.GetString("Soil_ElasticVariableRvc", resourceCulture);
            }
        }
        
        public static string Soil_ElasticWinklerKu {
            get {
                return ResourceManager.GetString("Soil_ElasticWinklerKu", resourceCulture);
            }
        }
        
        public static string Soil_ElasticWinklerKur {
            get {
                return ResourceManager.GetString("Soil_ElasticWinklerKur", resourceCulture);
            }
        }
        
        public static string Soil_ElasticWinklerKvc {
            get {
                return ResourceManager.GetString("Soil_ElasticWinklerKvc", resourceCulture);
            }
        }
        
        public static string Soil_InitialStressK0nc {
            get {
                return ResourceManager.GetString("Soil_InitialStressK0nc", resourceCulture);
            }
        }
        
        public static string Soil_Kx {
            get {
                return ResourceManager.GetString("Soil_Kx", resourceCulture);
            }
        }
        
        public static string Soil_Kz {
            get {
                return ResourceManager.GetString("Soil_Kz", resourceCulture);
            }
        }
        
        public static string Soil_PermeabilityKx {
            get {
                return ResourceManager.GetString("Soil_PermeabilityKx", resourceCulture);
            }
        }
        
        public static string Soil_PermeabilityKz {
            get {
                return ResourceManager.GetString("Soil_PermeabilityKz", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceClayFiCV {
            get {
                return ResourceManager.GetString("Soil_ResistanceClayFiCV", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceClayThrustKacv {
            get {
                return ResourceManager.GetString("Soil_ResistanceClayThrustKacv", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceClayThrustKap {
            get {
                return ResourceManager.GetString("Soil_ResistanceClayThrustKap", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceClayThrustKpcv {
            get {
                return ResourceManager.GetString("Soil_ResistanceClayThrustKpcv", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceClayThrustKpp {
            get {
                return ResourceManager.GetString("Soil_ResistanceClayThrustKpp", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceDeltaConcrete {
            get {
                return ResourceManager.GetString("Soil_ResistanceDeltaConcrete", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceDeltaSteel {
            get {
                return ResourceManager.GetString("Soil_ResistanceDeltaSteel", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceDeltaUser {
            get {
                return ResourceManager.GetString("Soil_ResistanceDeltaUser", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceMohrCoulombC {
            get {
                return ResourceManager.GetString("Soil_ResistanceMohrCoulombC", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceMohrCoulombFi {
            get {
                return ResourceManager.GetString("Soil_ResistanceMohrCoulombFi", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceMohrCoulombKa {
            get {
                return ResourceManager.GetString("Soil_ResistanceMohrCoulombKa", resourceCulture);
            }
        }
        
        public static string Soil_ResistanceMohrCoulombKp {
            get {
                return ResourceManager.GetString("Soil_ResistanceMohrCoulombKp", resourceCulture);
            }
        }
        
        public static string Soil_UnitWeightGammaDry {
            get {
                return ResourceManager.GetString("Soil_UnitWeightGammaDry", resourceCulture);
            }
        }
        
        public static string Soil_UnitWeightGammaSat {
            get {
                return ResourceManager.GetString("Soil_UnitWeightGammaSat", resourceCulture);
            }
        }
        
        public static string Spring_Angle {
            get {
                return ResourceManager.GetString("Spring_Angle", resourceCulture);
            }
        }
        
        public static string Spring_HorizontalSpacing {
            get {
                return ResourceManager.GetString("Spring_HorizontalSpacing", resourceCulture);
            }
        }
        
        public static string Spring_PreStress {
            get {
                return ResourceManager.GetString("Spring_PreStress", resourceCulture);
            }
        }
        
        public static string Spring_RotationalStiffness {
            get {
                return ResourceManager.GetString("Spring_RotationalStiffness", resourceCulture);
            }
        }
        
        public static string Spring_TranslationalStiffness {
            get {
                return ResourceManager.GetString("Spring_TranslationalStiffness", resourceCulture);
            }
        }
        
        public static string SteelDensity {
            get {
                return ResourceManager.GetString("SteelDensity", resourceCulture);
            }
        }
        
        public static string SteelElastic {
            get {
                return ResourceManager.GetString("SteelElastic", resourceCulture);
            }
        }
        
        public static string SteelRebarElastic {
            get {
                return ResourceManager.GetString("SteelRebarElastic", resourceCulture);
            }
        }
        
        public static string SteelRebarStrenght {
            get {
                return ResourceManager.GetString("SteelRebarStrenght", resourceCulture);
            }
        }
        
        public static string Strut_HorizontalSpacing {
            get {
                return ResourceManager.GetString("Strut_HorizontalSpacing", resourceCulture);
            }
        }
        
        public static string Strut_PreStress {
            get {
                return ResourceManager.GetString("Strut_PreStress", resourceCulture);
            }
        }
        
        public static string Summary {
            get {
                return ResourceManager.GetString("Summary", resourceCulture);
            }
        }
        
        public static string Surcharge_DownhillElevationLeft {
            get {
                return ResourceManager.GetString("Surcharge_DownhillElevationLeft", resourceCulture);
            }
        }
        
        public static string Surcharge_DownhillElevationRight {
            get {
                return ResourceManager.GetString("Surcharge_DownhillElevationRight", resourceCulture);
            }
        }
        
        public static string Surcharge_DownhillSurchargeLeft {
            get {
                return ResourceManager.GetString("Surcharge_DownhillSurchargeLeft", resourceCulture);
            }
        }
        
        public static string Surcharge_DownhillSurchargeRight {
            get {
                return ResourceManager.GetString("Surcharge_DownhillSurchargeRight", resourceCulture);
            }
        }
        
        public static string Surcharge_UphillElevationLeft {
            get {
                return ResourceManager.GetString("Surcharge_UphillElevationLeft", resourceCulture);
            }
        }
        
        public static string Surcharge_UphillElevationRight {
            get {
                return ResourceManager.GetString("Surcharge_UphillElevationRight", resourceCulture);
            }
        }
        
        public static string Surcharge_UphillSurchargeLeft {
            get {
                return ResourceManager.GetString("Surcharge_UphillSurchargeLeft", resourceCulture);
            }
        }
        
        public static string Surcharge_UphillSurchargeRight {
            get {
                return ResourceManager.GetString("Surcharge_UphillSurchargeRight", resourceCulture);
            }
        }
        
        public static string SurfaceSurcharge_Ignored {
            get {
                return ResourceManager.GetString("SurfaceSurcharge_Ignored", resourceCulture);
            }
        }
        
        public static string SurfaceSurcharge_InvalidInterval {
            get {
                return ResourceManager.GetString("SurfaceSurcharge_InvalidInterval", resourceCulture);
            }
        }
        
        public static string SurfaceSurcharge_ResistanceSide {
            get {
                return ResourceManager.GetString("SurfaceSurcharge_ResistanceSide", resourceCulture);
            }
        }
        
        public static string Tieback_AlfaCoefficient {
            get {
                return ResourceManager.GetString("Tieback_AlfaCoefficient", resourceCulture);
            }
        }
        
        public static string Tieback_Area {
            get {
                return ResourceManager.GetString("Tieback_Area", resourceCulture);
            }
        }
        
        public static string Tieback_BarDiameter {
            get {
                return ResourceManager.GetString("Tieback_BarDiameter", resourceCulture);
            }
        }
        
        public static string Tieback_BondLength {
            get {
                return ResourceManager.GetString("Tieback_BondLength", resourceCulture);
            }
        }
        
        public static string Tieback_DrillingDiameter {
            get {
                return ResourceManager.GetString("Tieback_DrillingDiameter", resourceCulture);
            }
        }
        
        public static string Tieback_GroutConcreteMaterial {
            get {
                return ResourceManager.GetString("Tieback_GroutConcreteMaterial", resourceCulture);
            }
        }
        
        public static string Tieback_HorizontalSpacing {
            get {
                return ResourceManager.GetString("Tieback_HorizontalSpacing", resourceCulture);
            }
        }
        
        public static string Tieback_Qskin {
            get {
                return ResourceManager.GetString("Tieback_Qskin", resourceCulture);
            }
        }
        
        public static string Tieback_StrandDiameter {
            get {
                return ResourceManager.GetString("Tieback_StrandDiameter", resourceCulture);
            }
        }
        
        public static string Tieback_StrandMaterial {
            get {
                return ResourceManager.GetString("Tieback_StrandMaterial", resourceCulture);
            }
        }
        
        public static string Tieback_StrandNumber {
            get {
                return ResourceManager.GetString("Tieback_StrandNumber", resourceCulture);
            }
        }
        
        public static string UndefinedValue {
            get {
                return ResourceManager.GetString("UndefinedValue", resourceCulture);
            }
        }
        
        public static string ValueToCheck {
            get {
                return ResourceManager.GetString("ValueToCheck", resourceCulture);
            }
        }
        
        public static string Waler_Alfa1 {
            get {
                return ResourceManager.GetString("Waler_Alfa1", resourceCulture);
            }
        }
        
        public static string Waler_Alfa2 {
            get {
                return ResourceManager.GetString("Waler_Alfa2", resourceCulture);
            }
        }
        
        public static string Waler_AxialForce {
            get {
                return ResourceManager.GetString("Waler_AxialForce", resourceCulture);
            }
        }
        
        public static string Waler_Height {
            get {
                return ResourceManager.GetString("Waler_Height", resourceCulture);
            }
        }
        
        public static string Waler_Material {
            get {
                return ResourceManager.GetString("Waler_Material", resourceCulture);
            }
        }
        
        public static string Waler_SteelProfile {
            get {
                return ResourceManager.GetString("Waler_SteelProfile", resourceCulture);
            }
        }
        
        public static string Waler_Undefined {
            get {
                return ResourceManager.GetString("Waler_Undefined", resourceCulture);
            }
        }
        
        public static string Waler_Width {
            get {
                return ResourceManager.GetString("Waler_Width", resourceCulture);
            }
        }
        
        public static string WallElementLeftWall {
            get {
                return ResourceManager.GetString("WallElementLeftWall", resourceCulture);
            }
        }
        
        public static string WallElementRightWall {
            get {
                return ResourceManager.GetString("WallElementRightWall", resourceCulture);
            }
        }
        
        public static string WallLineLoad_M {
            get {
                return ResourceManager.GetString("WallLineLoad_M", resourceCulture);
            }
        }
        
        public static string WallLineLoad_Px {
            get {
                return ResourceManager.GetString("WallLineLoad_Px", resourceCulture);
            }
        }
        
        public static string WallLineLoad_Pz {
            get {
                return ResourceManager.GetString("WallLineLoad_Pz", resourceCulture);
            }
        }
        
        public static string WallSurcharge_qx1 {
            get {
                return ResourceManager.GetString("WallSurcharge_qx1", resourceCulture);
            }
        }
        
        public static string WallSurcharge_qx2 {
            get {
                return ResourceManager.GetString("WallSurcharge_qx2", resourceCulture);
            }
        }
        
        public static string WallSurcharge_z1 {
            get {
                return ResourceManager.GetString("WallSurcharge_z1", resourceCulture);
            }
        }
        
        public static string WallSurcharge_z2 {
            get {
                return ResourceManager.GetString("WallSurcharge_z2", resourceCulture);
            }
        }
        
        public static string Warning_Axisymm {
            get {
                return ResourceManager.GetString("Warning_Axisymm", resourceCulture);
            }
        }
        
        public static string WindowTitle {
            get {
                return ResourceManager.GetString("WindowTitle", resourceCulture);
            }
        }
        
        public static string WoodElastic {
            get {
                return ResourceManager.GetString("WoodElastic", resourceCulture);
            }
        }
    }
}
