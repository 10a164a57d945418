/*
 * Declares the application-wide service contract: shared working state (processing state, current
 * stage, design assumption and selection), get-only install, data and catalog locations, and many
 * settable flags that choose which results and overlays are drawn. It also declares operations for
 * layout text, view resets, settings, screenshots and printing, version checks and normalization
 * lengths for graphs. Because most state members have setters, any holder of the service can
 * change values that other holders then read back from the same instance. Version numbers are
 * get-only, apart from the settable version string and the separate SetVersionNumber method.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using QuaveVia;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.Settings;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

namespace ParatiePlus.Service.Core
{
    public interface IApplicationService
    {
        bool Demo { get; set; }
        int ResultsCounter { get; set; }
        /// <summary>
        /// The counter can be written directly through ResultsCounter; this method instead returns
        /// a bool, so callers can branch on its outcome.
        /// </summary>
        bool AddResultsCounter();
        string AppName { get; }
        /// <summary>
        /// The main state and the spring state are separate settable properties, so changing one
        /// does not by itself change the other through this contract.
        /// </summary>
        StateEnum State { get; set; }
        StateEnumSpring StateSpring { get; set; }
        Stage CurrentStage { get; set; }
        DesignAssumption CurrentDesignAssumption { get; set; }
        CurrentSelection CurrentSelection { get; set; }
        /// <summary>
        /// A list of integer pairs; the setter lets callers replace the whole list, not only change
        /// its contents.
        /// </summary>
        List<Tuple<int, int>> DesignAssumptionIdAndStageIdForEnvelope { get; set; }
        /// <summary>
        /// Each entry adds a list of slope stability results to its two integers, so results travel
        /// with the pair they belong to.
        /// </summary>
        List<Tuple<int, int, List<SlopeStabilityResults>>> DesignAssumptionIdAndStageIdForVsp { get; set; }
        ReportOptions ReportOptions { get; set; }
        SoilSummaryOptionsTO SoilSummaryOptions { get; set; }
        SpringData2DEntity DatiSpringData2DEntity { get; set; }
        /// <summary>
        /// The locations from here down to the Flac2D entries are get-only, so consumers can read
        /// them but cannot redirect them through this interface.
        /// </summary>
        string RegKey { get; }
        string RegKeyUserConfig { get; }
        int NumHistoryFiles { get; }
        string InstallDir { get; }
        string DataFolderPath { get; }
        string ParatieEngineFileLocation { get; }
        string CaverEngineFileLocation { get; }
        string SeepageEngineFileLocation { get; }
        string SteelWorldEngineFileLocation { get; }
        string TemporaryFolder { get; }
        string SoilTexturePath { get; }
        string SectionPath { get; }
        string ItalianSeismicDataPath { get; }
        string GeosyntheticsDataPath { get; }
        string ItalianIslandsSeismicDataPath { get; }
        string ItalianMunicipalityDataPath { get; }
        string CatalogPath { get; }
        string VersionPath { get; }
        string VersionFilePath { get; }
        string DocumentationPath { get; }
        string ThirdPartyLicensesPath { get; }
        string ThirdPartyLicensesFilePath { get; }
        string SettingsFile { get; }
        string DefaultConfigFolder { get; }
        string DefaultTextReader { get; }
        string LogoFile { get; }
        string UserConfigFolder { get; }
        string SoilCatalogFilePath { get; }
        string DocumentationFilePath { get; }
        string SteelMaterialFavoritesFilePath { get; }
        string BeamSectionPath { get; }
        string PipeSectionPath { get; }
        string SheetPileSectionPath { get; }
        string ReportTemplatePath { get; }
        string ReportTemplateFilePath { get; }
        string UserData { get; }
        string ConcreteMaterialFavoritesFilePath { get; }
        string SteelRebarMaterialFavoritesFilePath { get; }
        string WoodMaterialFavoritesFilePath { get; }
        string UserMaterialFavoritesFilePath { get; }
        string RebarDiameterCatalogForUSFilePath { get; }
        string RebarDiameterCatalogForEUFilePath { get; }
        string StrandDiameterCatalogFilePath { get; }
        string ProjectExtension { get; }
        string Flac2DPath { get; }
        string Flac2DFishFilePath { get; }
        Setting Setting { get; set; }
        bool ShowGrid { get; set; }
        bool ShowAlwaysGridResult { get; set; }
        bool ShowMaxMinOnResult { get; set; }
        bool ShowPoint { get; set; }
        bool ShowSnapPoint { get; set; }
        bool ShowZoom1_1 { get; set; }
        bool ShowAnalysisStratigraphy { get; set; }
        bool ShowAnalysisTopLineForKa { get; set; }
        bool ShowAnalysisTopLineForKp { get; set; }
        bool HideExtraInfo { get; set; }
        /// <summary>
        /// Takes layout text as a string parameter named layoutXml; GetDumpLayout returns a string
        /// to callers.
        /// </summary>
        void DumpLayout(string layoutXml);
        string GetDumpLayout();
        void ResetView();
        /// <summary>
        /// When called through this interface with no argument, notify is true even if an
        /// implementing class declares a different default, because C# takes optional values from
        /// the declared type the call is made on.
        /// </summary>
        void ResetViewInfo(bool notify = true);
        bool AlwaysFitToView { get; set; }
        bool PinGraphsScale { get; set; }
        bool DisableTextures { get; set; }
        bool DisableColors { get; set; }
        /// <summary>
        /// Each result toggle below is an independent settable bool; the contract does not tie any
        /// two of them together.
        /// </summary>
        bool ShowResultEnvelope { get; set; }
        bool ShowResultYDisplacement { get; set; }
        bool ShowResultZDisplacement { get; set; }
        bool ShowResultBeamMoment { get; set; }
        bool ShowResultBeamShear { get; set; }
        bool ShowResultBeamAxial { get; set; }
        bool ShowResultBeamHoopForce { get; set; }
        bool ShowResultSlabMoment { get; set; }
        bool ShowResultSlabShear { get; set; }
        bool ShowResultOneLegMoment { get; set; }
        bool ShowResultOneLegShear { get; set; }
        bool ShowResultAxialLeftLeg { get; set; }
        bool ShowResultAxialRightLeg { get; set; }
        bool ShowResultCwallMoment { get; set; }
        bool ShowResultJointUnitShearForce { get; set; }
        bool ShowResultJointPlasticDeformation { get; set; }
        bool ShowResultWire { get; set; }
        bool ShowResultSlipRestraint { get; set; }
        bool ShowResultCela { get; set; }
        bool ShowResultTrus { get; set; }
        bool ShowResultSlab { get; set; }
        bool ShowResultSoilSigmav { get; set; }
        bool ShowResultSoilSigmah { get; set; }
        bool ShowResultSoilPore { get; set; }
        bool ShowResultSoilGradient { get; set; }
        bool ShowResultSoilUstar { get; set; }
        bool ShowResultSoilSuA { get; set; }
        bool ShowResultSoilSuP { get; set; }
        bool ShowResultSoilAppcoheA { get; set; }
        bool ShowResultSoilAppcoheP { get; set; }
        bool ShowResultSoilZtau { get; set; }
        bool ShowResultSoilEvc { get; set; }
        bool ShowResultSoilEur { get; set; }
        bool ShowResultSoilKvc { get; set; }
        bool ShowResultSoilKur { get; set; }
        bool ShowResultSoilEu { get; set; }
        bool ShowResultSoilKu { get; set; }
        bool ShowResultSoilPeq { get; set; }
        bool ShowResultThrustSummary { get; set; }
        bool ShowResultTSFMoment { get; set; }
        bool ShowResultTSFShear { get; set; }
        bool ShowResultCrackWidth { get; set; }
        bool ShowResultTSFConcrete { get; set; }
        bool ShowResultTSFRebar { get; set; }
        bool ShowResultCaverCapacity { get; set; }
        bool ShowResultRatioMoment { get; set; }
        bool ShowResultRatioShear { get; set; }
        bool ShowResultSteelworldCapacity { get; set; }
        bool ShowSpanBucklingResultRatioSum { get; set; }
        bool ShowSpanLateralBucklingResultRatioSum { get; set; }
        bool ShowSeepageIsoExcessPressures { get; set; }
        bool ShowSeepageIsoTotalPressures { get; set; }
        bool ShowSeepageContourPressures { get; set; }
        bool ShowSeepageArrows { get; set; }
        bool ShowSeepageMesh { get; set; }
        bool ShowBoundaryConditions { get; set; }
        bool ShowSlopeStabilityConditions { get; set; }
        bool ShowResultSlopeStability { get; set; }
        bool ShowResultSlopeStabilityCriticalSurface { get; set; }
        bool ShowResultSlopeStabilityNextCriticalSurface { get; set; }
        bool ShowResultSlopeStabilityPreviousCriticalSurface { get; set; }
        bool ShowResultSlopeStabilityCriticalSurfaces { get; set; }
        bool ShowResultSlopeStabilityFoSContour { get; set; }
        bool ShowResultSettlementKJHH { get; set; }
        bool ShowResultSettlementPPLUS { get; set; }
        bool ShowResultSettlementBooneWestland { get; set; }
        bool ShowResultSlopeStabilitySliceEiForces { get; set; }
        bool ShowResultSlopeStabilitySliceXiForces { get; set; }
        bool ShowResultSlopeStabilitySliceSmForces { get; set; }
        bool ShowResultSlopeStabilitySliceNpForces { get; set; }
        bool ShowResultSlopeStabilityGeoElementResults { get; set; }
        bool ShowSoilSummaryTable { get; set; }
        bool ShowIncrementalResults { get; set; }
        bool ShowPreviousStage { get; set; }
        /// <summary>
        /// Holds a Stage object rather than an id, unlike the integer pairs above.
        /// </summary>
        Stage SelectedReferenceStage { get; set; }
        bool DesignVerificationRequested { get; set; }
        /// <summary>
        /// VersionNumber is settable, while the major and major-minor forms below are get-only.
        /// </summary>
        string VersionNumber { get; set; }
        int MajorVersionNumber { get; }
        string MajorMinorVersionNumber { get; }
        int MajorMinorIntVersionNumber { get; }
        bool JustVSP { get; set; }
        SlopeStabilityResults Test_VspResults { get; set; }
        ViewInfo ParatieViewInfo { get; set; }
        SummaryViewInfo ParatieSummaryViewInfo { get; set; }
        RememberResults MenuRememberResults { get; set; }
        /// <summary>
        /// Result view info comes in L and R pairs, one property per side, for each result type.
        /// </summary>
        ParatieResultViewInfo ParatieResultViewInfoWireL { get; set; }
        ParatieResultViewInfo ParatieResultViewInfoWireR { get; set; }
        ParatieResultViewInfo ParatieResultViewInfoAnnularRingL { get; set; }
        ParatieResultViewInfo ParatieResultViewInfoAnnularRingR { get; set; }
        ParatieResultViewInfo ParatieResultViewInfoCelaL { get; set; }
        ParatieResultViewInfo ParatieResultViewInfoCelaR { get; set; }
        ParatieResultViewInfo ParatieResultViewInfoTrusL { get; set; }
        ParatieResultViewInfo ParatieResultViewInfoTrusR { get; set; }
        ParatieResultViewInfo ParatieResultViewInfoSlabL { get; set; }
        ParatieResultViewInfo ParatieResultViewInfoSlabR { get; set; }
        FoSContourLegendViewInfo FoSContourLegendViewInfo { get; set; }
        SoilTableSummaryViewInfo SoilTableSummaryViewInfo { get; set; }
        /// <summary>
        /// Slab summary view info is keyed by an int, so each key maps to its own
        /// SlabResultSummaryViewInfo.
        /// </summary>
        Dictionary<int, SlabResultSummaryViewInfo> SlabResultViewInfoSummary { get; set; }
        /// <summary>
        /// Takes the language as one pair of two strings rather than as two separate parameters.
        /// </summary>
        void SetLanguage(KeyValuePair<string, string> language);
        void OpenExternalTextFileReader(string filePath);
        /// <summary>
        /// These lengths are get-only and typed as PhysicalLength, not as raw doubles.
        /// </summary>
        PhysicalLength NormalizationDistanceForWaterTable { get; }
        PhysicalLength NormalizationDistanceForResults { get; }
        PhysicalLength MeterUnitToCurrentUom { get; }
        /// <summary>
        /// Unlike the get-only locations above, the project file path is settable.
        /// </summary>
        string PathFileProject { get; set; }
        void ResetInitialization();
        void ResetApplication();
        GraphicOptions GraphicOptions { get; set; }
        /// <summary>
        /// C# picks between the two overloads at compile time from the argument's static type, so
        /// the declared type of baseDO decides which one runs.
        /// </summary>
        void UpdateFactorForResultType(ResultBaseDO baseDO, double newFactor);
        void UpdateFactorForResultType(ResultBaseHorizontalDO baseDO, double newFactor);
        string UserSoilDBPath { get; }
        string UserMaterialDBPath { get; }
        string UserUsheetDBPath { get; }
        /// <summary>
        /// Selects a path by integer index instead of by a named property; no range for i is
        /// declared here.
        /// </summary>
        string FilePath(int i);
        void FitToView();
        void LoadSettings();
        void SaveSettings();
        void ResetSettings();
        void TakeScreenshot();
        void PrintScreenshot();
        /// <summary>
        /// Takes a WPF RichTextBox, so callers pass the control itself rather than its text.
        /// </summary>
        void PrintDocument(RichTextBox textbox);
        void TakeThumbnail(string imgFile);
        /// <summary>
        /// hds and warn default to null, so callers may omit them; as with ResetViewInfo, an
        /// omitted argument gets the default declared here.
        /// </summary>
        void Enrichflowdoc(FlowDocument fd, int fontsizetype, double famp, string title, string msg, List<string> hds = null, List<string> warn = null);
        /// <summary>
        /// Two overloads let a check use only a version or a version together with a subversion.
        /// </summary>
        bool EnableForVersion(int version);
        bool EnableForVersion(int version, int subversion);
        GeographicPoint GeographicLocation { get; set; }
        /// <summary>
        /// Three overloads: with z, min and max; with z only; or with no arguments.
        /// </summary>
        PhysicalLength NormalizationDistanceForHorizontalGraphs(double z, double min, double max);
        PhysicalLength NormalizationDistanceForHorizontalGraphs(double z);
        PhysicalLength NormalizationDistanceForHorizontalGraphs();
        /// <summary>
        /// Release parts are returned as strings, while the major version above is also available
        /// as an int.
        /// </summary>
        string MajorReleaseNumber();
        string MinorReleaseNumber();
        string BuildReleaseNumber();
        void SetVersionNumber();
        bool StartUpView { get; set; }
    }
}
