/*
 * Drives a tabbed report wizard in a fixed sequence. Init restores the options last handed to the
 * application service. It then rebuilds or reuses the two DataTable selection grids, scans the
 * current design section to clear and disable options with nothing behind them, and resets the
 * stage selection. Every option lives in a property whose setter raises its own name, and most
 * setters also raise the ReportOptions name. The Save command snapshots those properties into a
 * ReportOptions object, stores it on the application service together with the two tables, and
 * passes it to the report service. Back and Next only move the tab index, and
 * UpdateNavigationButton keeps the buttons matched to that index.
 */
using QuaveVia;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model for the report wizard. It finds which model elements and which analysis or
    /// verification results exist in the current design section, enables only the matching report
    /// options, builds the design assumption by stage selection grids, restores the last saved
    /// choices and passes them to the report service. Each option constant holds the name that the
    /// matching property raises on change.
    /// </summary>
    internal class ReportWizardViewModel : MvvmlightCompatViewModel
    {

        #region Fields

        /// <summary>
        /// The three availability flags below are plain caches. Each getter overwrites its field
        /// from a fresh search of slope stability results before returning it, and it does so
        /// without raising a change, so a bound control sees a new value only when it reads the
        /// property again.
        /// </summary>
        public const string ReportSliceXiForcesAvailablePropertyName = "ReportSliceXiForcesAvailable";
        private bool _reportSliceXiForcesAvailable;

        public const string ReportResultsFoSContourAvailablePropertyName = "ReportResultsFoSContourAvailable";
        private bool _reportResultsFoSContourAvailable;

        public const string ReportAvailablePropertyName = "ReportAvailable";
        private bool _reportAvailable;

        #region VSP - START

        public const string VspGridTOListPropertyName = "VspGridTOList";
        private List<SlopeStabilityResults> _vspGridTOList;

        #endregion VSP - END

        #region SELECTIONS

        #region VERIFICATION MODULE - START

        /// <summary>
        /// Presence flag for a wall element or combined wall, active in some stage on an enabled
        /// wall, whose reinforcement cage holds at least one longitudinal reinforcement. It decides
        /// whether the cage description checkbox stays usable, and it starts false for each new
        /// instance.
        /// </summary>
        public const string ArePresentReinforcementCagePropertyName = "ArePresentReinforcementCage";
        private bool _arePresentReinforcementCage;

        #endregion VERIFICATION MODULE - END

        #region MODELING - START

        /// <summary>
        /// Set when any wall line load, wall surcharge, surface line load or surface surcharge is
        /// active in at least one stage; wall loads also need an enabled wall. It gates the loads
        /// checkbox.
        /// </summary>
        public const string ArePresentLoadsPropertyName = "ArePresentLoads";
        private bool _arePresentLoads;

        /// <summary>
        /// Set by any WallElement that is active in some stage and sits on an enabled wall, whether
        /// or not it carries a cage.
        /// </summary>
        public const string ArePresentWallElementsPropertyName = "ArePresentWallElements";
        private bool _arePresentWallElements;

        /// <summary>
        /// Set by any CombinedWallElement that is active in some stage and sits on an enabled wall.
        /// It gates the combined wall checkbox.
        /// </summary>
        public const string ArePresentCWallElementsPropertyName = "ArePresentCWallElements";
        private bool _arePresentCWallElements;

        /// <summary>
        /// Set by an active annular ring on an enabled wall. It also counts toward ticking the
        /// other results option by default.
        /// </summary>
        public const string ArePresentAnnularRingsPropertyName = "ArePresentAnnularRings";
        private bool _arePresentAnnularRings;

        /// <summary>
        /// Set by an active tieback on an enabled wall. When it is false, both the tieback and the
        /// wire checkboxes are cleared and disabled.
        /// </summary>
        public const string ArePresentTieBacksPropertyName = "ArePresentTieBacks";
        private bool _arePresentTieBacks;

        /// <summary>
        /// Set by an active strut on an enabled wall. It is one of the six flags that decide
        /// whether other results starts ticked.
        /// </summary>
        public const string ArePresentStrutsPropertyName = "ArePresentStruts";
        private bool _arePresentStruts;

        /// <summary>
        /// Set by an active raker on an enabled wall. It also counts toward ticking other results.
        /// </summary>
        public const string ArePresentRakersPropertyName = "ArePresentRakers";
        private bool _arePresentRakers;

        /// <summary>
        /// Set by an active spring on an enabled wall. It also counts toward ticking other results.
        /// </summary>
        public const string ArePresentSpringsPropertyName = "ArePresentSprings";
        private bool _arePresentSprings;

        /// <summary>
        /// Set by an active fixed support on an enabled wall. It also counts toward ticking other
        /// results.
        /// </summary>
        public const string ArePresentFixedSupportsPropertyName = "ArePresentFixedSupports";
        private bool _arePresentFixedSupports;

        /// <summary>
        /// Set by an active slab on an enabled wall. It also counts toward ticking other results.
        /// </summary>
        public const string ArePresentSlabsPropertyName = "ArePresentSlabs";
        private bool _arePresentSlabs;

        /// <summary>
        /// Set when some soil layer has a modified soil in any stage, on the left or right, drive
        /// or resistant, and the wall on that side exists and is enabled.
        /// </summary>
        public const string ArePresentSLSDDPropertyName = "ArePresentSLSDD";
        private bool _arePresentSLSDD;

        /// <summary>
        /// Set when some material has stage dependent data with Elastic set for at least one stage
        /// of the section.
        /// </summary>
        public const string ArePresentMaterialSDDPropertyName = "ArePresentMaterialSDD";
        private bool _arePresentMaterialSDD;

        /// <summary>
        /// Set when a left or right Dred is active in a stage that has analysis dependent data.
        /// </summary>
        public const string ArePresentDREDPropertyName = "ArePresentDRED";
        private bool _arePresentDRED;

        /// <summary>
        /// Set when a Zcut is active in a stage that has analysis dependent data.
        /// </summary>
        public const string ArePresentZCUTPropertyName = "ArePresentZCUT";
        private bool _arePresentZCUT;

        /// <summary>
        /// Set when any stage uses filtration analysis in its water settings. It gates the seepage
        /// checkbox.
        /// </summary>
        public const string ArePresentSeepagePropertyName = "ArePresentSeepage";
        private bool _arePresentSeepage;

        #endregion MODELING - END

        #region RESULTS - START

        /// <summary>
        /// Drives the whole results area. When false, every result option is cleared and disabled.
        /// When true, the analysis, graph and envelope options are forced on and the result boxes
        /// are enabled.
        /// </summary>
        public const string ArePresentValidAnalysisResultPropertyName = "ArePresentValidAnalysisResult";
        private bool _arePresentValidAnalysisResult;

        /// <summary>
        /// Set when any design assumption has valid Caver verification results. It gates the Caver
        /// boxes and, together with the next two flags, the verification group.
        /// </summary>
        public const string ArePresentValidCaverResultPropertyName = "ArePresentValidCaverResult";
        private bool _arePresentValidCaverResult;

        /// <summary>
        /// Set when any design assumption has valid SteelWorld verification results. It gates the
        /// SteelWorld ratio, span buckling and steel file boxes.
        /// </summary>
        public const string ArePresentValidSteelWorldResultPropertyName = "ArePresentValidSteelWorldResult";
        private bool _arePresentValidSteelWorldResult;

        /// <summary>
        /// Set when any design assumption has valid waler, truss or tieback verification results.
        /// It gates the structural element verification checkbox.
        /// </summary>
        public const string ArePresentValidStructuralElementResultPropertyName = "ArePresentValidStructuralElementResult";
        private bool _arePresentValidStructuralElementResult;

        #endregion RESULTS - END

        #endregion SELECTIONS

        #region FIRST PAGE - START

        /// <summary>
        /// First page options. CreateReportOptions copies their values into the saved
        /// ReportOptions, and LoadLastReportOptions puts them back on the next Init.
        /// </summary>
        public const string InsertProjectDescriptionPropertyName = "InsertProjectDescription";
        private bool _insertProjectDescription;

        public const string ProjectDescriptionPropertyName = "ProjectDescription";
        private string _projectDescription = string.Empty;

        public const string ColumnsPreviewImagesPropertyName = "ColumnsPreviewImages";
        /// <summary>
        /// Number of preview image columns. It is 2 unless a saved value is restored, and it is
        /// passed to the report as is, with no range check in this class.
        /// </summary>
        private int _columnsPreviewImages = 2;

        public const string InsertGraphInTablesPropertyName = "InsertGraphInTables";
        private bool _insertGraphInTables;

        #endregion FIRST PAGE - END

        #region DESCRIPTION_CHECKBOX - START

        /// <summary>
        /// Most description options start false. The fields initialised to true are the analysis,
        /// horizontal sigma, thrust, ratio moment, Caver ratio moment, Caver ratio, lateral span
        /// buckling, graph result and nominal analysis result options. Restored options replace all
        /// of these defaults.
        /// </summary>
        public const string InsertSoftwareDescriptionPropertyName = "InsertSoftwareDescription";
        private bool _insertSoftwareDescription;

        public const string InsertSinteticSoftwareDescriptionPropertyName = "InsertSinteticSoftwareDescription";
        private bool _insertSinteticSoftwareDescription;

        public const string InsertExtendeedSoftwareDescriptionPropertyName = "InsertExtendeedSoftwareDescription";
        private bool _insertExtendeedSoftwareDescription;

        public const string InsertStratigraphyDescriptionPropertyName = "InsertStratigraphyDescription";
        private bool _insertStratigraphyDescription;

        public const string InsertSoilPropertyTablePropertyName = "InsertSoilPropertyTable";
        private bool _insertSoilPropertyTable;

        public const string InsertWallDescriptionPropertyName = "InsertWallDescription";
        private bool _insertWallDescription;

        public const string InsertCageDescriptionPropertyName = "InsertCageDescription";
        private bool _insertCageDescription;

        public const string InsertSectionDescriptionPropertyName = "InsertSectionDescription";
        private bool _insertSectionDescription;

        public const string InsertImageSectionPropertyName = "InsertImageSection";
        private bool _insertImageSection;

        public const string InsertStageDescriptionPropertyName = "InsertStageDescription";
        private bool _insertStageDescription;

        public const string InsertImageStagePropertyName = "InsertImageStage";
        private bool _insertImageStage;

        public const string InsertExcavDescriptionPropertyName = "InsertExcavDescription";
        private bool _insertExcavDescription;

        public const string InsertWaterDescriptionPropertyName = "InsertWaterDescription";
        private bool _insertWaterDescription;

        public const string InsertLoadDescriptionPropertyName = "InsertLoadDescription";
        private bool _insertLoadDescription;

        public const string InsertStructuralElementDescriptionPropertyName = "InsertStructuralElementDescription";
        private bool _insertStructuralElementDescription;

        public const string InsertWallElementDescriptionPropertyName = "InsertWallElementDescription";
        private bool _insertWallElementDescription;

        public const string InsertCWallDescriptionPropertyName = "InsertCWallDescription";
        private bool _insertCWallDescription;

        public const string InsertStrutDescriptionPropertyName = "InsertStrutDescription";
        private bool _insertStrutDescription;

        public const string InsertRakerDescriptionPropertyName = "InsertRakerDescription";
        private bool _insertRakerDescription;

        public const string InsertFixedSupportDescriptionPropertyName = "InsertFixedSupportDescription";
        private bool _insertFixedSupportDescription;

        public const string InsertAnnularRingDescriptionPropertyName = "InsertAnnularRingDescription";
        private bool _insertAnnularRingDescription;

        public const string InsertSpringDescriptionPropertyName = "InsertSpringDescription";
        private bool _insertSpringDescription;

        public const string InsertSlabDescriptionPropertyName = "InsertSlabDescription";
        private bool _insertSlabDescription;

        public const string InsertTiebackDescriptionPropertyName = "InsertTiebackDescription";
        private bool _insertTiebackDescription;

        public const string InsertSSDDDescriptionPropertyName = "InsertSSDDDescription";
        private bool _insertSSDDDescription;

        public const string InsertMaterialSDDDescriptionPropertyName = "InsertMaterialSDDDescription";
        private bool _insertMaterialSDDDescription;

        public const string InsertDREDDescriptionPropertyName = "InsertDREDDescription";
        private bool _insertDREDDescription;

        public const string InsertZCUTDescriptionPropertyName = "InsertZCUTDescription";
        private bool _insertZCUTDescription;

        public const string InsertAnalysisDescriptionPropertyName = "InsertAnalysisDescription";
        /// <summary>
        /// Starts true, but DisableCheckIfAreNotUsed reassigns it on every Init from the presence
        /// of valid analysis results. Neither this default nor a restored value survives Init.
        /// </summary>
        private bool _insertAnalysisDescription = true;

        public const string InsertGanttPropertyName = "InsertGantt";
        private bool _insertGantt;

        /// <summary>
        /// Reassigned on every Init by DisableCheckIfAreNotUsed. It is true when any of the three
        /// verification kinds has valid results and false otherwise.
        /// </summary>
        public const string InsertVerificDescriptionPropertyName = "InsertVerificDescription";
        private bool _insertVerificDescription;

        public const string InsertDisplacementDescriptionPropertyName = "InsertDisplacementDescription";
        private bool _insertDisplacementDescription;

        public const string InsertMomentDescriptionPropertyName = "InsertMomentDescription";
        private bool _insertMomentDescription;

        public const string InsertShearDescriptionPropertyName = "InsertShearDescription";
        private bool _insertShearDescription;

        public const string InsertAxialDescriptionPropertyName = "InsertAxialDescription";
        private bool _insertAxialDescription;

        public const string InsertHoopForceDescriptionPropertyName = "InsertHoopForceDescription";
        private bool _insertHoopForceDescription;

        public const string InsertCWallResultDescriptionPropertyName = "InsertCWallResultDescription";
        private bool _insertCWallResultDescription;

        public const string InsertWireDescriptionPropertyName = "InsertWireDescription";
        private bool _insertWireDescription;

        public const string InsertSigmaVDescriptionPropertyName = "InsertSigmaVDescription";
        private bool _insertSigmaVDescription;

        public const string InsertSigmaHDescriptionPropertyName = "InsertSigmaHDescription";
        private bool _insertSigmaHDescription = true;

        public const string InsertSoilPoreDescriptionPropertyName = "InsertSoilPoreDescription";
        private bool _insertSoilPoreDescription;

        public const string InsertGradientDescriptionPropertyName = "InsertGradientDescription";
        private bool _insertGradientDescription;

        public const string InsertSoilUStarDescriptionPropertyName = "InsertSoilUStarDescription";
        private bool _insertSoilUStarDescription;

        public const string InsertThrustDescriptionPropertyName = "InsertThrustDescription";
        private bool _insertThrustDescription = true;

        public const string InsertOtherResultDescriptionPropertyName = "InsertOtherResultDescription";
        private bool _insertOtherResultDescription;

        public const string InsertSeepageResultDescriptionPropertyName = "InsertSeepageResultDescription";
        private bool _insertSeepageResultDescription;

        public const string InsertImagePreviewDescriptionPropertyName = "InsertImagePreviewDescription";
        private bool _insertImagePreviewDescription;

        public const string InsertSafetyDescriptionPropertyName = "InsertSafetyDescription";
        private bool _insertSafetyDescription;

        public const string InsertRatioMomentDescriptionPropertyName = "InsertRatioMomentDescription";
        private bool _insertRatioMomentDescription = true;

        public const string InsertRatioShearDescriptionPropertyName = "InsertRatioShearDescription";
        private bool _insertRatioShearDescription;

        public const string InsertRatioMomentCaverDescriptionPropertyName = "InsertRatioMomentCaverDescription";
        private bool _insertRatioMomentCaverDescription = true;

        public const string InsertRatioShearCaverDescriptionPropertyName = "InsertRatioShearCaverDescription";
        private bool _insertRatioShearCaverDescription;

        public const string InsertCrackWidthCaverDescriptionPropertyName = "InsertCrackWidthCaverDescription";
        private bool _insertCrackWidthCaverDescription;

        public const string InsertRatioCaverDescriptionPropertyName = "InsertRatioCaverDescription";
        private bool _insertRatioCaverDescription = true;

        public const string InsertRatioMomentSteelWorldDescriptionPropertyName = "InsertRatioMomentSteelWorldDescription";
        private bool _insertRatioMomentSteelWorldDescription;

        public const string InsertRatioShearSteelWorldDescriptionPropertyName = "InsertRatioShearSteelWorldDescription";
        private bool _insertRatioShearSteelWorldDescription;

        public const string InsertRatioSteelWorldDescriptionPropertyName = "InsertRatioSteelWorldDescription";
        private bool _insertRatioSteelWorldDescription;

        public const string InsertStructuralElementVerificationDescriptionPropertyName = "InsertStructuralElementVerificationDescription";
        private bool _insertStructuralElementVerificationDescription;

        public const string InsertSpanBucklingDescriptionPropertyName = "InsertSpanBucklingDescription";
        private bool _insertSpanBucklingDescription;

        public const string InsertSpanBucklingLateralDescriptionPropertyName = "InsertSpanBucklingLateralDescription";
        private bool _insertSpanBucklingLateralDescription = true;

        /// <summary>
        /// Like the analysis and graph flags, this is reassigned on every Init: true when valid
        /// analysis results exist, false when they do not.
        /// </summary>
        public const string InsertEnvelopeDescriptionPropertyName = "InsertEnvelopeDescription";
        private bool _insertEnvelopeDescription;

        public const string InsertVspDescriptionPropertyName = "InsertVspDescription";
        private bool _insertVspDescription;


        public const string InsertTableResultPropertyName = "InsertTableResult";
        private bool _insertTableResult;

        public const string InsertGraphResultPropertyName = "InsertGraphResult";
        /// <summary>
        /// Starts true and, like InsertAnalysisDescription, is reassigned by
        /// DisableCheckIfAreNotUsed from the valid analysis results flag each time Init runs.
        /// </summary>
        private bool _insertGraphResult = true;

        public const string InsertGraphColorPropertyName = "InsertGraphColor";
        private bool _insertGraphColor;

        public const string InsertStagePropertyName = "InsertStage";
        private bool _insertStage;

        public const string StageListPropertyName = "StageList";
        /// <summary>
        /// Starts as an empty list. Init replaces it with the StageList of the current stage's
        /// design section. That list is assigned itself, not copied, so later changes to the
        /// section's stages show through this property.
        /// </summary>
        private List<Stage> _stageList = new List<Stage>();

        public const string SelectedStagePropertyName = "SelectedStage";
        /// <summary>
        /// Null until LoadLastReportOptions or Init assigns it. CreateReportOptions reads
        /// SelectedStage.Id, so a save needs Init to have run with at least one stage.
        /// </summary>
        private Stage _selectedStage;

        public const string InsertSoilPropertyName = "InsertSoil";
        private bool _insertSoil;

        public const string InsertSoilColorPropertyName = "InsertSoilColor";
        private bool _insertSoilColor;

        public const string InsertGridPropertyName = "InsertGrid";
        private bool _insertGrid;

        public const string InsertMinMaxPropertyName = "InsertMinMax";
        private bool _insertMinMax;

        public const string InsertSoilTexturePropertyName = "InsertSoilTexture";
        private bool _insertSoilTexture;

        #endregion DESCRIPTION_CHECKBOX - END

        #region EXPORT - START

        public const string InsertDotDFilePropertyName = "InsertDotDFile";
        private bool _insertDotDFile;

        public const string InsertOutputFilePropertyName = "InsertOutputFile";
        private bool _insertOutputFile;

        public const string InsertCaverReportFilePropertyName = "InsertCaverReportFile";
        private bool _insertCaverReportFile;

        public const string InsertSteelWorldReportFilePropertyName = "InsertSteelWorldReportFile";
        private bool _insertSteelWorldReportFile;

        public const string InsertScreenShotsPropertyName = "InsertScreenShots";
        private bool _insertScreenShots;

        #endregion EXPORT - END

        #region SELECTION - START

        public const string EnvelopeTablePropertyName = "EnvelopeTable";
        /// <summary>
        /// Built by InitEnvelopeSelectionGrid or taken over from the last saved options by
        /// LoadLastReportOptions. While it is null, Init always rebuilds the envelope grid.
        /// </summary>
        private DataTable _envelopeTable = null;

        public const string VspTablePropertyName = "VspTable";
        /// <summary>
        /// Built by InitVspSelectionGrid. LoadLastReportOptions does not restore it, so on a new
        /// instance it is null at the first Init and the slope stability grid is built from
        /// scratch.
        /// </summary>
        private DataTable _vspTable = null;

        #endregion SELECTION - END

        #region NAVIGATION - START

        public const string CanGoNextPropertyName = "CanGoNext";
        /// <summary>
        /// Both navigation flags start true. Init then sets Back to false because it always opens
        /// on the first tab.
        /// </summary>
        private bool _canGoNext = true;

        public const string CanGoBackPropertyName = "CanGoBack";
        private bool _canGoBack = true;

        #endregion NAVIGATION - END

        public const string NotDemoModePropertyName = "NotDemoMode";
        /// <summary>
        /// Evaluated by the field initialiser when the instance is created, so
        /// ServiceLocator.ApplicationService must already be available at construction time.
        /// </summary>
        private bool _notDemoMode = !ServiceLocator.ApplicationService.Demo;

        private const string LicenseResourcePropertyName = "LicenseResource";
        /// <summary>
        /// Each view model creates its own LicenseRes instance and exposes it through
        /// LicenseResource.
        /// </summary>
        private LicenseRes _licenseResource = new LicenseRes();

        /// <summary>
        /// The two design assumption description options follow the same path as the other options.
        /// They are copied on save, restored on the next Init, and their setters also raise
        /// ReportOptions.
        /// </summary>
        public const string InsertExtendeedDesignAssumptionsDescriptionPropertyName = "InsertExtendeedDesignAssumptionsDescription";
        private bool _insertExtendeedDesignAssumptionsDescription;

        public const string InsertSinteticDesignAssumptionsDescriptionPropertyName = "InsertSinteticDesignAssumptionsDescription";
        private bool _insertSinteticDesignAssumptionsDescription;

        public const string AutomaticNumberingTitlesPropertyName = "AutomaticNumberingTitles";
        private bool _automaticNumberingTitles;

        public const string InsertNominalAnalysisResultsPropertyName = "InsertNominalAnalysisResults";
        /// <summary>
        /// Starts true. Unlike most options, its setter raises only its own name.
        /// </summary>
        private bool _insertNominalAnalysisResults = true;

        public const string InsertStageConfigurationInTablePropertyName = "InsertStageConfigurationInTable";
        private bool _insertStageConfigurationInTable;

        /// <summary>
        /// Slope stability report options. Each is copied into ReportOptions on save and restored
        /// by LoadLastReportOptions. Their setters all raise the ReportOptions name as well.
        /// </summary>
        public const string VspDisegnaSuperficeCriticaPropertyName = "VspDisegnaSuperficeCritica";
        private bool _vspDisegnaSuperficeCritica;

        public const string VspDisegnatuttelesuperficePropertyName = "VspDisegnatuttelesuperfice";
        private bool _vspDisegnatuttelesuperfice;

        public const string VspForzeComprensineConciPropertyName = "VspForzeComprensineConci";
        private bool _vspForzeComprensineConci;

        public const string VspForzadiTagliFraConciPropertyName = "VspForzadiTagliFraConci";
        private bool _vspForzadiTagliFraConci;

        public const string VspSforziComprensioneNbaseConcioPropertyName = "VspSforziComprensioneNbaseConcio";
        private bool _vspSforziComprensioneNbaseConcio;

        public const string VspSforziTagliomobilitatobaseConcioPropertyName = "VspSforziTagliomobilitatobaseConcio";
        private bool _vspSforziTagliomobilitatobaseConcio;

        public const string VspElementResultsPropertyName = "VspElementResults";
        private bool _vspElementResults;

        public const string VspDatiInputVspPropertyName = "VspDatiInputVsp";
        private bool _vspDatiInputVsp;

        public const string ReportOptionsPropertyName = "ReportOptions";
        /// <summary>
        /// Backing field of ReportOptions. The option setters raise this property's name without
        /// assigning the field, so bound controls re-read it while it keeps the same reference.
        /// </summary>
        private ReportOptions _reportOptions;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Assigned by the owner before Init. Init, the Back and Next commands,
        /// UpdateNavigationButton and the checkbox part of DisableCheckIfAreNotUsed test it for
        /// null. ExecuteCancelCommand and the two grid builders use it without a test; the builders
        /// are reached only from Init after its null test.
        /// </summary>
        public ReportWizardView View { get; set; }

        /// <summary>
        /// Never cached: the getter recomputes the value on every read, so a value given to the
        /// setter lasts only until the next get.
        /// </summary>
        public bool
            ReportSliceXiForcesAvailable
        {
            get
            {
                // The field is written directly rather than through Set, so reading this property
                // never raises a change notification, even when the recomputed value differs from
                // the cached one.
                _reportSliceXiForcesAvailable = ReportSliceXiForcesAvailables();
                return _reportSliceXiForcesAvailable;
            }
            set
            {
                Set(ReportSliceXiForcesAvailablePropertyName, ref _reportSliceXiForcesAvailable, value);
            }
        }
        /// <summary>
        /// True as soon as one active design assumption, in any stage, has slope stability results
        /// and that stage uses the 3D projections method. Returns at the first match, so the cost
        /// depends on where the first hit lies. With no stages or no active design assumptions it
        /// returns false.
        /// </summary>
        private bool ReportSliceXiForcesAvailables()
        {
            bool vectresult = false;
            List<SlopeStabilityResults> slopeStabilityResults;

            // Results are looked up through the main model's current design section. Init and the
            // grid builders start instead from the current stage's parent section.
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // Stages form the outer loop and design assumptions the inner one. Example: with 4
            // stages, 3 active design assumptions and no hit, the service is called 12 times
            // before false is returned.
            foreach (Stage stage in designSection.StageList)
            {
                foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                {
                    if (designAssumption.IsActive)
                    {
                        // A null list counts the same as an empty one: that stage and design
                        // assumption pair does not qualify.
                        slopeStabilityResults = ServiceLocator.SlopeStabilityService.GetResults(stage, designAssumption);

                        // Both conditions are needed. Results alone do not qualify a stage; its
                        // slope stability method must also be 3D projections.
                        if (slopeStabilityResults != null && slopeStabilityResults.Count > 0 
                            && stage.SlopeStabilityAnalysisProperty.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE)
                        {
                            // Reached only for a non-empty result list in a stage whose
                            // SlopeStabilityMethod is MORGENSTERN_PRICE. The flag is returned at
                            // once, and the remaining pairs are not queried.
                            vectresult = true;
                            return vectresult;
                        }
                    }
                }
            }

            // Every stage and active design assumption pair was checked without a hit.
            return vectresult;
        }

        /// <summary>
        /// Recomputed on every read, like ReportSliceXiForcesAvailable. A value assigned through
        /// the setter is replaced by the next get.
        /// </summary>
        public bool
            ReportResultsFoSContourAvailable
        {
            get
            {
                // Same caching as the slice force flag. The field is assigned directly, so a read
                // raises no change.
                _reportResultsFoSContourAvailable = ReportResultsFoSContourAvailables();
                return _reportResultsFoSContourAvailable;
            }
            set
            {
                Set(ReportResultsFoSContourAvailablePropertyName, ref _reportResultsFoSContourAvailable, value);
            }
        }
        /// <summary>
        /// True as soon as one active design assumption, in any stage, has slope stability results
        /// and that stage's critical surface method is the automatic radius. The search stops at
        /// the first match. An empty stage list or no active design assumptions gives false.
        /// </summary>
        private bool ReportResultsFoSContourAvailables()
        {
            bool vectresult = false;
            List<SlopeStabilityResults> slopeStabilityResults;

            // Uses the main model's current section, the same source as the slice force check.
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            foreach (Stage stage in designSection.StageList)
            {
                foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                {
                    if (designAssumption.IsActive)
                    {
                        slopeStabilityResults = ServiceLocator.SlopeStabilityService.GetResults(stage, designAssumption);

                        if (slopeStabilityResults != null && slopeStabilityResults.Count > 0
                            && stage.SlopeStabilityAnalysisProperty.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID)
                        {
                            // Reached only when the list is non-empty and the stage's
                            // CriticalSurfaceMethod is ITERATIVE_SEARCH_GRID.
                            vectresult = true;
                            return vectresult;
                        }
                    }
                }
            }
            return vectresult;
        }

        /// <summary>
        /// Recomputed on every read. It reports whether any slope stability results exist at all,
        /// whatever method was used.
        /// </summary>
        public bool
            ReportAvailable
        {
            get
            {
                _reportAvailable = ReportAvailables();
                return _reportAvailable;
            }
            set
            {
                Set(ReportAvailablePropertyName, ref _reportAvailable, value);
            }
        }
        /// <summary>
        /// Same search as the two checks above but with no method filter: any non-empty result list
        /// for an active design assumption in any stage is enough.
        /// </summary>
        private bool ReportAvailables()
        {
            bool vectresult = false;
            List<SlopeStabilityResults> slopeStabilityResults;

            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            foreach (Stage stage in designSection.StageList)
            {
                foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                {
                    if (designAssumption.IsActive)
                    {
                        slopeStabilityResults = ServiceLocator.SlopeStabilityService.GetResults(stage, designAssumption);

                        if (slopeStabilityResults != null && slopeStabilityResults.Count > 0)
                        {
                            // No method filter applies here, so this flag is true whenever either
                            // of the two method-specific flags above is true. It can also be true
                            // when both of them are false.
                            vectresult = true;
                            return vectresult;
                        }
                    }
                }
            }
            return vectresult;
        }

        public List<SlopeStabilityResults>
            VspGridTOList
        {
            get
            {
                return _vspGridTOList;
            }
            set
            {
                Set(VspGridTOListPropertyName, ref _vspGridTOList, value);
            }
        }

        #region SELECTIONS

        #region VERIFICATION MODULE - START

        public bool
            ArePresentReinforcementCage
        {
            get
            {
                return _arePresentReinforcementCage;
            }
            set
            {
                Set(ArePresentReinforcementCagePropertyName, ref _arePresentReinforcementCage, value);
            }
        }

        #endregion VERIFICATION MODULE - END

        #region MODELING - START

        public bool
            ArePresentLoads
        {
            get
            {
                return _arePresentLoads;
            }
            set
            {
                Set(ArePresentLoadsPropertyName, ref _arePresentLoads, value);
            }
        }

        public bool
            ArePresentWallElements
        {
            get
            {
                return _arePresentWallElements;
            }
            set
            {
                Set(ArePresentWallElementsPropertyName, ref _arePresentWallElements, value);
            }
        }

        public bool
            ArePresentCWallElements
        {
            get
            {
                return _arePresentCWallElements;
            }
            set
            {
                Set(ArePresentCWallElementsPropertyName, ref _arePresentCWallElements, value);
            }
        }

        public bool
            ArePresentAnnularRings
        {
            get
            {
                return _arePresentAnnularRings;
            }
            set
            {
                Set(ArePresentAnnularRingsPropertyName, ref _arePresentAnnularRings, value);
            }
        }

        public bool
            ArePresentTieBacks
        {
            get
            {
                return _arePresentTieBacks;
            }
            set
            {
                Set(ArePresentTieBacksPropertyName, ref _arePresentTieBacks, value);
            }
        }

        public bool
            ArePresentStruts
        {
            get
            {
                return _arePresentStruts;
            }
            set
            {
                Set(ArePresentStrutsPropertyName, ref _arePresentStruts, value);
            }
        }

        public bool
            ArePresentRakers
        {
            get
            {
                return _arePresentRakers;
            }
            set
            {
                Set(ArePresentRakersPropertyName, ref _arePresentRakers, value);
            }
        }

        public bool
            ArePresentSprings
        {
            get
            {
                return _arePresentSprings;
            }
            set
            {
                Set(ArePresentSpringsPropertyName, ref _arePresentSprings, value);
            }
        }

        public bool
            ArePresentFixedSupports
        {
            get
            {
                return _arePresentFixedSupports;
            }
            set
            {
                Set(ArePresentFixedSupportsPropertyName, ref _arePresentFixedSupports, value);
            }
        }

        public bool
            ArePresentSlabs
        {
            get
            {
                return _arePresentSlabs;
            }
            set
            {
                Set(ArePresentSlabsPropertyName, ref _arePresentSlabs, value);
            }
        }

        public bool
            ArePresentSLSDD
        {
            get
            {
                return _arePresentSLSDD;
            }
            set
            {
                Set(ArePresentSLSDDPropertyName, ref _arePresentSLSDD, value);
            }
        }

        public bool
            ArePresentMaterialSDD
        {
            get
            {
                return _arePresentMaterialSDD;
            }
            set
            {
                Set(ArePresentMaterialSDDPropertyName, ref _arePresentMaterialSDD, value);
            }
        }

        public bool
            ArePresentDRED
        {
            get
            {
                return _arePresentDRED;
            }
            set
            {
                Set(ArePresentDREDPropertyName, ref _arePresentDRED, value);
            }
        }

        public bool
            ArePresentZCUT
        {
            get
            {
                return _arePresentZCUT;
            }
            set
            {
                Set(ArePresentZCUTPropertyName, ref _arePresentZCUT, value);
            }
        }

        public bool
            ArePresentSeepage
        {
            get
            {
                return _arePresentSeepage;
            }
            set
            {
                Set(ArePresentSeepagePropertyName, ref _arePresentSeepage, value);
            }
        }
        #endregion MODELING - END

        #region RESULTS - START

        public bool
            ArePresentValidAnalysisResult
        {
            get
            {
                return _arePresentValidAnalysisResult;
            }
            set
            {
                Set(ArePresentValidAnalysisResultPropertyName, ref _arePresentValidAnalysisResult, value);
            }
        }

        public bool
            ArePresentValidCaverResult
        {
            get
            {
                return _arePresentValidCaverResult;
            }
            set
            {
                Set(ArePresentValidCaverResultPropertyName, ref _arePresentValidCaverResult, value);
            }
        }

        public bool
            ArePresentValidSteelWorldResult
        {
            get
            {
                return _arePresentValidSteelWorldResult;
            }
            set
            {
                Set(ArePresentValidSteelWorldResultPropertyName, ref _arePresentValidSteelWorldResult, value);
            }
        }

        public bool
            ArePresentValidStructuralElementResult
        {
            get
            {
                return _arePresentValidStructuralElementResult;
            }
            set
            {
                Set(ArePresentValidStructuralElementResultPropertyName, ref _arePresentValidStructuralElementResult, value);
            }
        }

        #endregion RESULTS - END

        #endregion SELECTIONS

        #region FIRST PAGE - START
        /// <summary>
        /// This setter and most of the option setters below also raise a change for ReportOptions,
        /// so anything bound to that name refreshes when a single checkbox changes.
        /// </summary>
        public bool
            InsertProjectDescription
        {
            get
            {
                return _insertProjectDescription;
            }
            set
            {
                Set(InsertProjectDescriptionPropertyName, ref _insertProjectDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public string
            ProjectDescription
        {
            get
            {
                return _projectDescription;
            }
            set
            {
                // Raises only its own name. Editing the free text does not notify ReportOptions
                // bindings.
                Set(ProjectDescriptionPropertyName, ref _projectDescription, value);
            }
        }

        public int
            ColumnsPreviewImages
        {
            get
            {
                return _columnsPreviewImages;
            }
            set
            {
                // Raises only its own name, and the value is not range checked. Zero or a negative
                // number is stored and passed on unchanged.
                Set(ColumnsPreviewImagesPropertyName, ref _columnsPreviewImages, value);
            }
        }

        public bool
            InsertGraphInTables
        {
            get
            {
                return _insertGraphInTables;
            }
            set
            {
                // Raises only its own name, unlike the description checkboxes that follow.
                Set(InsertGraphInTablesPropertyName, ref _insertGraphInTables, value);
            }
        }
        #endregion FIRST PAGE - END

        #region DESCRIPTION_CHECKBOX - START
        public bool
            InsertSoftwareDescription
        {
            get
            {
                return _insertSoftwareDescription;
            }
            set
            {
                Set(InsertSoftwareDescriptionPropertyName, ref _insertSoftwareDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertSinteticSoftwareDescription
        {
            get
            {
                return _insertSinteticSoftwareDescription;
            }
            set
            {
                Set(InsertSinteticSoftwareDescriptionPropertyName, ref _insertSinteticSoftwareDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertExtendeedSoftwareDescription
        {
            get
            {
                return _insertExtendeedSoftwareDescription;
            }
            set
            {
                Set(InsertExtendeedSoftwareDescriptionPropertyName, ref _insertExtendeedSoftwareDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertStratigraphyDescription
        {
            get
            {
                return _insertStratigraphyDescription;
            }
            set
            {
                Set(InsertStratigraphyDescriptionPropertyName, ref _insertStratigraphyDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertSoilPropertyTable
        {
            get
            {
                return _insertSoilPropertyTable;
            }
            set
            {
                // One of the description setters that does not raise ReportOptions, so bindings on
                // that name do not refresh when this box changes.
                Set(InsertSoilPropertyTablePropertyName, ref _insertSoilPropertyTable, value);
            }
        }

        public bool
            InsertWallDescription
        {
            get
            {
                return _insertWallDescription;
            }
            set
            {
                Set(InsertWallDescriptionPropertyName, ref _insertWallDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertCageDescription
        {
            get
            {
                return _insertCageDescription;
            }
            set
            {
                Set(InsertCageDescriptionPropertyName, ref _insertCageDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertSectionDescription
        {
            get
            {
                return _insertSectionDescription;
            }
            set
            {
                Set(InsertSectionDescriptionPropertyName, ref _insertSectionDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool InsertImageSection
        {
            get
            {
                return _insertImageSection;
            }
            set
            {
                Set(InsertImageSectionPropertyName, ref _insertImageSection, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertStageDescription
        {
            get
            {
                return _insertStageDescription;
            }
            set
            {
                Set(InsertStageDescriptionPropertyName, ref _insertStageDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool InsertImageStage
        {
            get
            {
                return _insertImageStage;
            }
            set
            {
                Set(InsertImageStagePropertyName, ref _insertImageStage, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertExcavDescription
        {
            get
            {
                return _insertExcavDescription;
            }
            set
            {
                Set(InsertExcavDescriptionPropertyName, ref _insertExcavDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertWaterDescription
        {
            get
            {
                return _insertWaterDescription;
            }
            set
            {
                Set(InsertWaterDescriptionPropertyName, ref _insertWaterDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertLoadDescription
        {
            get
            {
                return _insertLoadDescription;
            }
            set
            {
                Set(InsertLoadDescriptionPropertyName, ref _insertLoadDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertStructuralElementDescription
        {
            get
            {
                return _insertStructuralElementDescription;
            }
            set
            {
                Set(InsertStructuralElementDescriptionPropertyName, ref _insertStructuralElementDescription, value);
                // Raises the change for this property a second time, after the one Set has already
                // raised.
                RaisePropertyChanged("InsertStructuralElementDescription");
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertWallElementDescription
        {
            get
            {
                return _insertWallElementDescription;
            }
            set
            {
                Set(InsertWallElementDescriptionPropertyName, ref _insertWallElementDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertCWallDescription
        {
            get
            {
                return _insertCWallDescription;
            }
            set
            {
                Set(InsertCWallDescriptionPropertyName, ref _insertCWallDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertStrutDescription
        {
            get
            {
                return _insertStrutDescription;
            }
            set
            {
                Set(InsertStrutDescriptionPropertyName, ref _insertStrutDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertRakerDescription
        {
            get
            {
                return _insertRakerDescription;
            }
            set
            {
                Set(InsertRakerDescriptionPropertyName, ref _insertRakerDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertFixedSupportDescription
        {
            get
            {
                return _insertFixedSupportDescription;
            }
            set
            {
                Set(InsertFixedSupportDescriptionPropertyName, ref _insertFixedSupportDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertAnnularRingDescription
        {
            get
            {
                return _insertAnnularRingDescription;
            }
            set
            {
                Set(InsertAnnularRingDescriptionPropertyName, ref _insertAnnularRingDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertSpringDescription
        {
            get
            {
                return _insertSpringDescription;
            }
            set
            {
                Set(InsertSpringDescriptionPropertyName, ref _insertSpringDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertSlabDescription
        {
            get
            {
                return _insertSlabDescription;
            }
            set
            {
                Set(InsertSlabDescriptionPropertyName, ref _insertSlabDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertTiebackDescription
        {
            get
            {
                return _insertTiebackDescription;
            }
            set
            {
                Set(InsertTiebackDescriptionPropertyName, ref _insertTiebackDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertSSDDDescription
        {
            get
            {
                return _insertSSDDDescription;
            }
            set
            {
                Set(InsertSSDDDescriptionPropertyName, ref _insertSSDDDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertMaterialSDDDescription
        {
            get
            {
                return _insertMaterialSDDDescription;
            }
            set
            {
                Set(InsertMaterialSDDDescriptionPropertyName, ref _insertMaterialSDDDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertDREDDescription
        {
            get
            {
                return _insertDREDDescription;
            }
            set
            {
                Set(InsertDREDDescriptionPropertyName, ref _insertDREDDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertZCUTDescription
        {
            get
            {
                return _insertZCUTDescription;
            }
            set
            {
                // Raises only its own name, unlike the neighbouring stage dependent data options,
                // which also raise ReportOptions.
                Set(InsertZCUTDescriptionPropertyName, ref _insertZCUTDescription, value);
            }
        }

        public bool
            InsertAnalysisDescription
        {
            get
            {
                return _insertAnalysisDescription;
            }
            set
            {
                // Raises only its own name. DisableCheckIfAreNotUsed assigns this property on
                // every Init, so a ReportOptions binding is not told about that change either.
                Set(InsertAnalysisDescriptionPropertyName, ref _insertAnalysisDescription, value);
            }
        }
        public bool
            InsertGantt
        {
            get
            {
                return _insertGantt;
            }
            set
            {
                // Raises only its own name. Init sets it false when the Gantt checkbox is
                // collapsed.
                Set(InsertGanttPropertyName, ref _insertGantt, value);
            }
        }

        public bool
            InsertVerificDescription
        {
            get
            {
                return _insertVerificDescription;
            }
            set
            {
                // Raises only its own name. DisableCheckIfAreNotUsed sets it from the three
                // verification result flags.
                Set(InsertVerificDescriptionPropertyName, ref _insertVerificDescription, value);
            }
        }

        public bool
            InsertDisplacementDescription
        {
            get
            {
                return _insertDisplacementDescription;
            }
            set
            {
                Set(InsertDisplacementDescriptionPropertyName, ref _insertDisplacementDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertMomentDescription
        {
            get
            {
                return _insertMomentDescription;
            }
            set
            {
                Set(InsertMomentDescriptionPropertyName, ref _insertMomentDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertShearDescription
        {
            get
            {
                return _insertShearDescription;
            }
            set
            {
                Set(InsertShearDescriptionPropertyName, ref _insertShearDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertAxialDescription
        {
            get
            {
                return _insertAxialDescription;
            }
            set
            {
                Set(InsertAxialDescriptionPropertyName, ref _insertAxialDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertHoopForceDescription
        {
            get
            {
                return _insertHoopForceDescription;
            }
            set
            {
                Set(InsertHoopForceDescriptionPropertyName, ref _insertHoopForceDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertCWallResultDescription
        {
            get
            {
                return _insertCWallResultDescription;
            }
            set
            {
                Set(InsertCWallResultDescriptionPropertyName, ref _insertCWallResultDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertWireDescription
        {
            get
            {
                return _insertWireDescription;
            }
            set
            {
                Set(InsertWireDescriptionPropertyName, ref _insertWireDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool InsertSigmaVDescription
        {
            get
            {
                return _insertSigmaVDescription;
            }
            set
            {
                Set(InsertSigmaVDescriptionPropertyName, ref _insertSigmaVDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool InsertSigmaHDescription
        {
            get
            {
                return _insertSigmaHDescription;
            }
            set
            {
                // Starts true and raises only its own name, unlike the vertical sigma option just
                // above.
                Set(InsertSigmaHDescriptionPropertyName, ref _insertSigmaHDescription, value);
            }
        }
        public bool InsertSoilPoreDescription
        {
            get
            {
                return _insertSoilPoreDescription;
            }
            set
            {
                Set(InsertSoilPoreDescriptionPropertyName, ref _insertSoilPoreDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool InsertGradientDescription
        {
            get
            {
                return _insertGradientDescription;
            }
            set
            {
                Set(InsertGradientDescriptionPropertyName, ref _insertGradientDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool InsertSoilUStarDescription
        {
            get
            {
                return _insertSoilUStarDescription;
            }
            set
            {
                Set(InsertSoilUStarDescriptionPropertyName, ref _insertSoilUStarDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool InsertThrustDescription
        {
            get
            {
                return _insertThrustDescription;
            }
            set
            {
                // Starts true and raises only its own name.
                Set(InsertThrustDescriptionPropertyName, ref _insertThrustDescription, value);
            }
        }

        public bool
            InsertOtherResultDescription
        {
            get
            {
                return _insertOtherResultDescription;
            }
            set
            {
                Set(InsertOtherResultDescriptionPropertyName, ref _insertOtherResultDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertSeepageResultDescription
        {
            get
            {
                return _insertSeepageResultDescription;
            }
            set
            {
                Set(InsertSeepageResultDescriptionPropertyName, ref _insertSeepageResultDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool InsertImagePreviewDescription
        {
            get
            {
                return _insertImagePreviewDescription;
            }
            set
            {
                Set(InsertImagePreviewDescriptionPropertyName, ref _insertImagePreviewDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertSafetyDescription
        {
            get
            {
                return _insertSafetyDescription;
            }
            set
            {
                Set(InsertSafetyDescriptionPropertyName, ref _insertSafetyDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertRatioMomentDescription
        {
            get
            {
                return _insertRatioMomentDescription;
            }
            set
            {
                // Starts true and raises only its own name. The matching shear ratio setter below
                // also raises ReportOptions.
                Set(InsertRatioMomentDescriptionPropertyName, ref _insertRatioMomentDescription, value);
            }
        }
        public bool
            InsertRatioShearDescription
        {
            get
            {
                return _insertRatioShearDescription;
            }
            set
            {
                Set(InsertRatioShearDescriptionPropertyName, ref _insertRatioShearDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }


        public bool
            InsertRatioMomentCaverDescription
        {
            get
            {
                return _insertRatioMomentCaverDescription;
            }
            set
            {
                // Starts true and raises only its own name.
                Set(InsertRatioMomentCaverDescriptionPropertyName, ref _insertRatioMomentCaverDescription, value);
            }
        }
        public bool
            InsertRatioShearCaverDescription
        {
            get
            {
                return _insertRatioShearCaverDescription;
            }
            set
            {
                Set(InsertRatioShearCaverDescriptionPropertyName, ref _insertRatioShearCaverDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertCrackWidthCaverDescription
        {
            get
            {
                return _insertCrackWidthCaverDescription;
            }
            set
            {
                Set(InsertCrackWidthCaverDescriptionPropertyName, ref _insertCrackWidthCaverDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertRatioCaverDescription
        {
            get
            {
                return _insertRatioCaverDescription;
            }
            set
            {
                // Starts true and raises only its own name.
                Set(InsertRatioCaverDescriptionPropertyName, ref _insertRatioCaverDescription, value);
            }
        }

        public bool
            InsertRatioMomentSteelWorldDescription
        {
            get
            {
                return _insertRatioMomentSteelWorldDescription;
            }
            set
            {
                Set(InsertRatioMomentSteelWorldDescriptionPropertyName, ref _insertRatioMomentSteelWorldDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertRatioShearSteelWorldDescription
        {
            get
            {
                return _insertRatioShearSteelWorldDescription;
            }
            set
            {
                Set(InsertRatioShearSteelWorldDescriptionPropertyName, ref _insertRatioShearSteelWorldDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertRatioSteelWorldDescription
        {
            get
            {
                return _insertRatioSteelWorldDescription;
            }
            set
            {
                Set(InsertRatioSteelWorldDescriptionPropertyName, ref _insertRatioSteelWorldDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertStructuralElementVerificationDescription
        {
            get
            {
                return _insertStructuralElementVerificationDescription;
            }
            set
            {
                Set(InsertStructuralElementVerificationDescriptionPropertyName, ref _insertStructuralElementVerificationDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertSpanBucklingDescription
        {
            get
            {
                return _insertSpanBucklingDescription;
            }
            set
            {
                Set(InsertSpanBucklingDescriptionPropertyName, ref _insertSpanBucklingDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertSpanBucklingLateralDescription
        {
            get
            {
                return _insertSpanBucklingLateralDescription;
            }
            set
            {
                // Starts true and raises only its own name, while the plain span buckling option
                // above also raises ReportOptions.
                Set(InsertSpanBucklingLateralDescriptionPropertyName, ref _insertSpanBucklingLateralDescription, value);
            }
        }

        public bool
            InsertEnvelopeDescription
        {
            get
            {
                return _insertEnvelopeDescription;
            }
            set
            {
                Set(InsertEnvelopeDescriptionPropertyName, ref _insertEnvelopeDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertVspDescription
        {
            get
            {
                return _insertVspDescription;
            }
            set
            {
                Set(InsertVspDescriptionPropertyName, ref _insertVspDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }



        public bool
           InsertTableResult
        {
            get
            {
                return _insertTableResult;
            }
            set
            {
                Set(InsertTableResultPropertyName, ref _insertTableResult, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool InsertGraphResult
        {
            get
            {
                return _insertGraphResult;
            }
            set
            {
                // Starts true and raises only its own name. DisableCheckIfAreNotUsed assigns it on
                // every Init.
                Set(InsertGraphResultPropertyName, ref _insertGraphResult, value);
            }
        }

        public bool
            InsertGraphColor
        {
            get
            {
                return _insertGraphColor;
            }
            set
            {
                Set(InsertGraphColorPropertyName, ref _insertGraphColor, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertStage
        {
            get
            {
                return _insertStage;
            }
            set
            {
                Set(InsertStagePropertyName, ref _insertStage, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public List<Stage>
            StageList
        {
            get
            {
                return _stageList;
            }
            set
            {
                // Init passes the design section's own list here, so the view model and the
                // section share one List instance.
                Set(StageListPropertyName, ref _stageList, value);
            }
        }

        public Stage SelectedStage
        {
            get
            {
                return _selectedStage;
            }
            set
            {
                // When saved options exist, this is assigned twice during Init: first the stage
                // found by Id in LoadLastReportOptions, then the first stage of StageList.
                Set(SelectedStagePropertyName, ref _selectedStage, value);
            }
        }

        public bool InsertSoil
        {
            get
            {
                return _insertSoil;
            }
            set
            {
                Set(InsertSoilPropertyName, ref _insertSoil, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool InsertSoilColor
        {
            get
            {
                return _insertSoilColor;
            }
            set
            {
                Set(InsertSoilColorPropertyName, ref _insertSoilColor, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertGrid
        {
            get
            {
                return _insertGrid;
            }
            set
            {
                Set(InsertGridPropertyName, ref _insertGrid, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertMinMax
        {
            get
            {
                return _insertMinMax;
            }
            set
            {
                Set(InsertMinMaxPropertyName, ref _insertMinMax, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertSoilTexture
        {
            get
            {
                return _insertSoilTexture;
            }
            set
            {
                Set(InsertSoilTexturePropertyName, ref _insertSoilTexture, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        #endregion DESCRIPTION_CHECKBOX - END

        #region EXPORT - START
        public bool
            InsertDotDFile
        {
            get
            {
                return _insertDotDFile;
            }
            set
            {
                Set(InsertDotDFilePropertyName, ref _insertDotDFile, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertOutputFile
        {
            get
            {
                return _insertOutputFile;
            }
            set
            {
                Set(InsertOutputFilePropertyName, ref _insertOutputFile, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertCaverReportFile
        {
            get
            {
                return _insertCaverReportFile;
            }
            set
            {
                Set(InsertCaverReportFilePropertyName, ref _insertCaverReportFile, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        public bool
            InsertSteelWorldReportFile
        {
            get
            {
                return _insertSteelWorldReportFile;
            }
            set
            {
                Set(InsertSteelWorldReportFilePropertyName, ref _insertSteelWorldReportFile, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertScreenShots
        {
            get
            {
                return _insertScreenShots;
            }
            set
            {
                Set(InsertScreenShotsPropertyName, ref _insertScreenShots, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }
        #endregion EXPORT - END

        #region SELECTION - START
        public DataTable EnvelopeTable
        {
            get
            {
                return _envelopeTable;
            }
            set
            {
                // The grid is not pointed at a table by this setter. Init and
                // InitEnvelopeSelectionGrid set the grid's DataContext to the table's DefaultView
                // themselves.
                Set(EnvelopeTablePropertyName, ref _envelopeTable, value);
            }
        }

        public DataTable VspTable
        {
            get
            {
                return _vspTable;
            }
            set
            {
                Set(VspTablePropertyName, ref _vspTable, value);
            }
        }

        #endregion SELECTION - END

        #region NAVIGATION - START

        public bool
            CanGoNext
        {
            get
            {
                return _canGoNext;
            }
            set
            {
                // Init and UpdateNavigationButton assign this and then raise the name a second
                // time.
                Set(CanGoNextPropertyName, ref _canGoNext, value);
            }
        }
        public bool
            CanGoBack
        {
            get
            {
                return _canGoBack;
            }
            set
            {
                Set(CanGoBackPropertyName, ref _canGoBack, value);
            }
        }

        #endregion NAVIGATION - END

        /// <summary>
        /// Read once, when the view model is built, from the application's demo flag. It has no
        /// setter and raises no change, so the value stays fixed for the life of the instance.
        /// </summary>
        public bool NotDemoMode { get { return _notDemoMode; } }

        public LicenseRes
            LicenseResource
        {
            get
            {
                return _licenseResource;
            }
            set
            {
                // Uses the private LicenseResourcePropertyName, the one property name constant in
                // this class that is not public.
                Set(LicenseResourcePropertyName, ref _licenseResource, value);
            }
        }

        public bool
            InsertExtendeedDesignAssumptionsDescription
        {
            get
            {
                return _insertExtendeedDesignAssumptionsDescription;
            }
            set
            {
                Set(InsertExtendeedDesignAssumptionsDescriptionPropertyName, ref _insertExtendeedDesignAssumptionsDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertSinteticDesignAssumptionsDescription
        {
            get
            {
                return _insertSinteticDesignAssumptionsDescription;
            }
            set
            {
                Set(InsertSinteticDesignAssumptionsDescriptionPropertyName, ref _insertSinteticDesignAssumptionsDescription, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            AutomaticNumberingTitles
        {
            get
            {
                return _automaticNumberingTitles;
            }
            set
            {
                Set(AutomaticNumberingTitlesPropertyName, ref _automaticNumberingTitles, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            InsertNominalAnalysisResults
        {
            get
            {
                return _insertNominalAnalysisResults;
            }
            set
            {
                // Starts true and raises only its own name.
                Set(InsertNominalAnalysisResultsPropertyName, ref _insertNominalAnalysisResults, value);
            }
        }

        public bool
            InsertStageConfigurationInTable
        {
            get
            {
                return _insertStageConfigurationInTable;
            }
            set
            {
                Set(InsertStageConfigurationInTablePropertyName, ref _insertStageConfigurationInTable, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            VspDisegnaSuperficeCritica
        {
            get
            {
                return _vspDisegnaSuperficeCritica;
            }
            set
            {
                Set(VspDisegnaSuperficeCriticaPropertyName, ref _vspDisegnaSuperficeCritica, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            VspDisegnatuttelesuperfice
        {
            get
            {
                return _vspDisegnatuttelesuperfice;
            }
            set
            {
                Set(VspDisegnatuttelesuperficePropertyName, ref _vspDisegnatuttelesuperfice, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            VspForzeComprensineConci
        {
            get
            {
                return _vspForzeComprensineConci;
            }
            set
            {
                Set(VspForzeComprensineConciPropertyName, ref _vspForzeComprensineConci, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            VspForzadiTagliFraConci
        {
            get
            {
                return _vspForzadiTagliFraConci;
            }
            set
            {
                Set(VspForzadiTagliFraConciPropertyName, ref _vspForzadiTagliFraConci, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            VspSforziComprensioneNbaseConcio
        {
            get
            {
                return _vspSforziComprensioneNbaseConcio;
            }
            set
            {
                Set(VspSforziComprensioneNbaseConcioPropertyName, ref _vspSforziComprensioneNbaseConcio, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            VspSforziTagliomobilitatobaseConcio
        {
            get
            {
                return _vspSforziTagliomobilitatobaseConcio;
            }
            set
            {
                Set(VspSforziTagliomobilitatobaseConcioPropertyName, ref _vspSforziTagliomobilitatobaseConcio, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            VspElementResults
        {
            get
            {
                return _vspElementResults;
            }
            set
            {
                Set(VspElementResultsPropertyName, ref _vspElementResults, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public bool
            VspDatiInputVsp
        {
            get
            {
                return _vspDatiInputVsp;
            }
            set
            {
                Set(VspDatiInputVspPropertyName, ref _vspDatiInputVsp, value);
                RaisePropertyChanged(ReportOptionsPropertyName);
            }
        }

        public ReportOptions
            ReportOptions
        {
            get
            {
                return _reportOptions;
            }
            set
            {
                // The only place the field changes. The option setters raise this name without
                // assigning a new value.
                Set(ReportOptionsPropertyName, ref _reportOptions, value);
            }
        }

        #endregion Properties

        #region Constructors
        /// <summary>
        /// Does no setup. The field initialisers supply the defaults, and Init has to be called
        /// once View is set to build the grids, the stage list and the availability state.
        /// </summary>
        public ReportWizardViewModel()
        {
        }
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Prepares the wizard each time it opens. The order of steps matters. Last options are
        /// restored first. The selection grids are then rebuilt or reused. Availability checks run
        /// after the restore, so options that have no matching content are forced off and disabled
        /// whatever was saved. Nothing happens when no view is attached.
        /// </summary>
        public void Init()
        {
            // Without a view nothing here runs, not even the restore of last options, so StageList
            // and SelectedStage keep their current values.
            if (View != null)
            {
                // Always starts on the first tab. Back is therefore disabled and Next enabled, the
                // same state UpdateNavigationButton gives for index 0.
                View.TabControl.SelectedIndex = 0;
                CanGoBack = false;
                CanGoNext = true;
                RaisePropertyChanged(CanGoBackPropertyName);
                RaisePropertyChanged(CanGoNextPropertyName);

                // Restoring only happens after a report has been saved once in this session,
                // because ExecuteSaveCommand is what stores the options.
                if (ServiceLocator.ApplicationService.ReportOptions != null)
                {
                    // Restoring first lets the later steps override what it sets. The grid checks,
                    // DisableCheckIfAreNotUsed, the first-stage selection and the Gantt rule all
                    // run afterwards. This call may also take over the saved EnvelopeTable.
                    LoadLastReportOptions(ServiceLocator.ApplicationService.ReportOptions);
                }

                // The envelope grid is rebuilt when this instance has no table yet, or when the
                // design assumptions or stages no longer match the stored table. Otherwise the
                // stored table's view is bound to the grid again, so earlier ticks stay.
                if (EnvelopeTable == null
                    || SomethingHasChanged(ServiceLocator.ApplicationService.ReportOptions.EnvelopeTable))
                {
                    // A rebuild discards earlier ticks. The new cells start from the application's
                    // stored design assumption and stage Id pairs.
                    InitEnvelopeSelectionGrid();
                }
                else
                {
                    // When LoadLastReportOptions took over the stored table, this is the same
                    // object as EnvelopeTable. The grid, the view model and the saved options then
                    // share one table.
                    View.EnvelopeSelectionGrid.DataContext = ServiceLocator.ApplicationService.ReportOptions.EnvelopeTable.DefaultView;
                    View.EnvelopeSelectionGrid.ColumnWidth = DataGridLength.Auto;
                }

                // Same rule for the slope stability grid: rebuild on the first open or after the
                // model changed, otherwise reuse the stored table.
                if (VspTable == null || SomethingVspHasChanged(ServiceLocator.ApplicationService.ReportOptions.VspTable))
                {
                    // A rebuild ticks each cell from whether results exist for that stage and
                    // design assumption, replacing any earlier manual ticks.
                    InitVspSelectionGrid();
                }
                else
                {
                    // Reuses the stored table's view, so ticks from the last save are shown again.
                    View.VspSelectionGrid.DataContext = ServiceLocator.ApplicationService.ReportOptions.VspTable.DefaultView;
                    View.VspSelectionGrid.ColumnWidth = DataGridLength.Auto;
                }

                // Runs after the restore, so it can clear and disable boxes the restored options
                // had turned on.
                DisableCheckIfAreNotUsed();

                // Init needs a current stage here, because its Parent is read without a null test.
                DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
                // From here on, StageList refers to the section's own list, so StageList[0] below
                // is the section's first stage.
                StageList = designSection.StageList;
                // The first stage is always selected here. This replaces any stage set by
                // LoadLastReportOptions above, and it needs at least one stage in the list.
                Stage stage = StageList[0];
                if (stage != null)
                {
                    SelectedStage = stage;
                }
                else
                {
                    SelectedStage = designSection.StageList[0];
                }
                // A hidden Gantt option must not carry over as true from the last saved options,
                // because the user could not see it or turn it off.
                if (View.Gantt_CheckBox.Visibility == Visibility.Collapsed)
                {
                    // InsertGantt raises only its own name, so ReportOptions bindings are not
                    // refreshed by this reset.
                    InsertGantt = false;

                }
            }
        }

        /// <summary>
        /// Tells whether the envelope table no longer matches the model. It compares the row count
        /// with the number of active design assumptions and the column count with the stage count
        /// plus two, then checks that each row's first cell is still the name of an active design
        /// assumption. A renamed, added or deactivated design assumption therefore forces a
        /// rebuild. The argument is not read; the instance's EnvelopeTable is.
        /// </summary>
        private bool SomethingHasChanged(DataTable dataTable)
        {
            // Reads the instance table. Init tests EnvelopeTable for null first and the || stops
            // there, so this method is never reached with a null table.
            int dtRow = EnvelopeTable.Rows.Count;
            int dtCol = EnvelopeTable.Columns.Count;

            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

            int dsStage = designSection.StageList.Count;
            // Collects the names of active design assumptions only, in list order; inactive ones
            // never get a row.
            List<string> dsDA = designSection.DesignAssumptionList.Where(w => w.IsActive == true).Select(s => s.Name).ToList();

            // Example: 2 active design assumptions and 3 stages expect 2 rows and 5 columns (name,
            // Id and 3 stages). A table with 4 columns means the stage count changed, and a
            // rebuild follows.
            if (dtRow != dsDA.Count || dtCol != dsStage + 2)
            {
                return true;
            }

            // Names are matched by membership only. Rows in a different order, or two rows with
            // the same name, still pass.
            for (int i = 0; i < dtRow; i++)
            {
                // Returns true at the first row whose name is not among the active design
                // assumption names.
                if (!dsDA.Contains(EnvelopeTable.Rows[i][0].ToString()))
                {
                    return true;
                }
            }

            // Counts agree and every row name is still active, so Init keeps the stored table and
            // its ticks.
            return false;
        }

        /// <summary>
        /// The same check for the slope stability table. Its layout is one "Design Assumption"
        /// column plus one column per stage, so 4 stages give 5 columns. The argument is not read;
        /// VspTable is.
        /// </summary>
        private bool SomethingVspHasChanged(DataTable dataTable)
        {
            // Init tests VspTable for null before calling, so the table read here exists.
            int dtRow = VspTable.Rows.Count;
            int dtCol = VspTable.Columns.Count;

            DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

            int dsStage = designSection.StageList.Count;
            List<string> dsDA = designSection.DesignAssumptionList.Where(w => w.IsActive == true).Select(s => s.Name).ToList();

            // Example: 2 active design assumptions and 4 stages expect 2 rows and 5 columns.
            // Renaming one design assumption keeps the counts but fails the name check below.
            if (dtRow != dsDA.Count || dtCol != dsStage + 1)
            {
                return true;
            }

            for (int i = 0; i < dtRow; i++)
            {
                if (!dsDA.Contains(VspTable.Rows[i][0].ToString()))
                {
                    return true;
                }
            }

            // Same counts and all names found, so the stored slope stability table is reused.
            return false;
        }

        #region Commands

        #region CancelCommand
        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                // Created on first access and then cached, so every binding gets the same command
                // instance. Save, Back and Next follow the same pattern.
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }
        /// <summary>
        /// Closes the wizard without saving the options, so the next open still restores the last
        /// options that were saved.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");

            // Closes through View without a null test, so View must be set when this command runs.
            View.Close();
        }
        #endregion CancelCommand

        #region SaveCommand
        private RelayCommand _saveCommand;
        public RelayCommand SaveCommand
        {
            get
            {
                return _saveCommand
                    ?? (_saveCommand = new RelayCommand(ExecuteSaveCommand));
            }
        }
        /// <summary>
        /// Generates the report for the design section of the current stage. It does nothing when
        /// there is no current stage.
        /// </summary>
        private void ExecuteSaveCommand()
        {
            logger.Debug("ExecuteSaveCommand");

            // The section comes from the current stage's parent, the same source Init and the grid
            // builders use.
            DesignSection designSection = (ServiceLocator.ApplicationService.CurrentStage != null) ? ServiceLocator.ApplicationService.CurrentStage.Parent : null;
            if (designSection != null)
            {
                // CreateReportOptions reads SelectedStage.Id, so SelectedStage must be set before
                // Save is pressed.
                ReportOptions reportOptions = CreateReportOptions();
                // The options are stored as the last choices before the report is generated. A
                // failed generation still keeps them for the next open.
                ServiceLocator.ApplicationService.ReportOptions = reportOptions;
                // The selection tables are attached by reference, not copied. Later edits in the
                // grids therefore also change the stored options.
                reportOptions.EnvelopeTable = EnvelopeTable;
                // Both tables are attached after the snapshot because CreateReportOptions does not
                // include them.
                reportOptions.VspTable = VspTable;

                try
                {
                    // Any exception from generation is caught here. The user sees a localized
                    // message and then a second box with the exception text, and the wizard stays
                    // open.
                    ServiceLocator.ReportService.GenerateReport(designSection, reportOptions);
                }
                catch (Exception ex)
                {
                    // The first box shows the localized message and caption. The second shows only
                    // the exception's Message text, without the stack trace or inner exceptions.
                    System.Windows.MessageBox.Show(SystemErrorsRes.ReportCreationError_Message, SystemErrorsRes.ReportCreationError_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                    System.Windows.MessageBox.Show("Error: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }

            }
        }
        #endregion SaveCommand

        #region BackCommand
        private RelayCommand _backCommand;
        public RelayCommand BackCommand
        {
            get
            {
                return _backCommand
                    ?? (_backCommand = new RelayCommand(ExecuteBackCommand));
            }
        }
        /// <summary>
        /// Moves one tab back. There is no lower bound here. The Back button state kept by
        /// UpdateNavigationButton is what prevents going below the first tab.
        /// </summary>
        private void ExecuteBackCommand()
        {
            logger.Debug("ExecuteBackCommand");

            if (View != null)
            {
                // This command does not update CanGoBack or CanGoNext. UpdateNavigationButton has
                // to run after the index changes for the buttons to follow the new tab.
                View.TabControl.SelectedIndex = View.TabControl.SelectedIndex - 1;
            }
        }
        #endregion BackCommand

        #region NextCommand
        private RelayCommand _nextCommand;
        public RelayCommand NextCommand
        {
            get
            {
                return _nextCommand
                    ?? (_nextCommand = new RelayCommand(ExecuteNextCommand));
            }
        }
        /// <summary>
        /// Moves one tab forward. It relies on the Next button being disabled on the last tab.
        /// </summary>
        private void ExecuteNextCommand()
        {
            logger.Debug("ExecuteNextCommand");

            if (View != null)
            {
                // Example with 5 tabs: Next on index 2 selects index 3, where
                // UpdateNavigationButton keeps both buttons enabled. From index 3 it selects index
                // 4, and Next is then disabled.
                View.TabControl.SelectedIndex = View.TabControl.SelectedIndex + 1;
            }
        }
        #endregion NextCommand

        #endregion Commands

        /// <summary>
        /// Builds the slope stability selection table. Column 0 holds the design assumption name
        /// and is read-only. Column j (from 1) is a bool for stage j-1. A cell starts ticked only
        /// when that stage and design assumption have a non-empty result list. Example: 3 stages
        /// give columns 0 to 3, and column 2 refers to stage index 1.
        /// </summary>
        private void InitVspSelectionGrid()
        {
            // Both locals are reused for every cell. tmpResults is cleared at the start of each
            // cell, so one pair's result text never carries into the next.
            List<SlopeStabilityResults> results = null;
            string tmpResults = "";
            DesignSection designSection = (ServiceLocator.ApplicationService.CurrentStage != null) ? ServiceLocator.ApplicationService.CurrentStage.Parent : null;
            // Stages come from the current stage's section, while the design assumptions come from
            // the main model's current section. The table is only built when the current stage has
            // a parent section.
            DesignSection currentDesignSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // Without a current stage nothing is built, and VspTable keeps its previous value.
            if (designSection != null)
            {
                // A fresh table replaces the previous one, so any ticks made in the old grid are
                // lost.
                VspTable = new DataTable();
                VspTable.TableName = VspTablePropertyName;

                DataColumn column = new DataColumn();
                // Read-only so the grid cannot edit the name. SelectOrDeselectRowItems and
                // VspDisableCells use that name to find the row's design assumption.
                column.ReadOnly = true;
                column.ColumnName = "Design Assumption";
                VspTable.Columns.Add(column);
                foreach (Stage stage in designSection.StageList)
                {
                    // Stage names are passed through ColumnName.GetValidName, and the result is
                    // the column name. A grid column is therefore named after that result, not
                    // always after the raw stage name.
                    VspTable.Columns.Add(ColumnName.GetValidName(stage.Name), typeof(bool));
                }

                // Rows come from the active design assumptions of the main model's current
                // section, in list order. That row set is what SomethingVspHasChanged compares
                // against.
                foreach (DesignAssumption designAssumption in currentDesignSection.DesignAssumptionList)
                {
                    if (designAssumption.IsActive)
                    {
                        // Counts the stage columns visited; nothing reads it.
                        int cnt = 0;

                        DataRow row = VspTable.NewRow();
                        row["Design Assumption"] = designAssumption.Name;

                        // j starts at 1 to skip the name column, giving one pass per stage column.
                        for (int j = 1; j < VspTable.Columns.Count; j++)
                        {
                            cnt += 1;
                            // The text is only used as a flag. A non-empty string means results
                            // were found for this stage and design assumption. A null or empty
                            // list leaves it empty and the cell false.
                            tmpResults = "";
                            // Column j maps to stage j-1, so column 1 reads the first stage of the
                            // current stage's section.
                            results = ServiceLocator.SlopeStabilityService.GetResults(designSection.StageList[j - 1], designAssumption);
                            if (results != null)
                            {
                                if (results.Count > 0)
                                    tmpResults = tmpResults + "DA: <" + designAssumption.Name + "> Stage: <" + designSection.StageList[j - 1].Name +
                                                "> result count " + results.Count.ToString() + "\n";
                            }
                            // Example: 3 results for this pair make a non-empty text and a ticked
                            // cell, while a null list or 0 results leave the cell false.
                            if (tmpResults.Length > 0)
                            { row[j] = true; }
                            else
                            { row[j] = false; }
                        }
                        // The row is added only after every stage cell has a value, so no bool
                        // cell stays DBNull.
                        VspTable.Rows.Add(row);
                    }
                }
                // The grid binds to the table's default view, so ticks in the grid are written
                // back to the same DataTable.
                View.VspSelectionGrid.DataContext = VspTable.DefaultView;
                // Binding to DefaultView makes grid edits write straight into VspTable, and column
                // widths follow their content.
                View.VspSelectionGrid.ColumnWidth = DataGridLength.Auto;
            }
        }

        /// <summary>
        /// Builds the envelope selection table. Column 0 is the design assumption name and column 1
        /// its Id, both read-only. From column 2 on there is one bool per stage, so stage index j-2
        /// sits in column j. Example: 4 stages give 6 columns, and column 5 refers to stage index
        /// 3. Only active design assumptions get a row.
        /// </summary>
        private void InitEnvelopeSelectionGrid()
        {
            DesignSection designSection = (ServiceLocator.ApplicationService.CurrentStage != null) ? ServiceLocator.ApplicationService.CurrentStage.Parent : null;

            if (designSection != null)
            {
                // Replacing the table drops earlier ticks. The initial state comes only from the
                // application's stored envelope pairs.
                EnvelopeTable = new DataTable();
                EnvelopeTable.TableName = EnvelopeTablePropertyName;

                DataColumn column = new DataColumn();
                column.ReadOnly = true;
                column.ColumnName = "Design Assumption";
                EnvelopeTable.Columns.Add(column);
                // With no type given, the Id column uses the DataColumn default string type. Its
                // values are therefore never bool, and the select helpers below skip them.
                DataColumn idColumn = new DataColumn();
                // Read-only like the name column. The Id text is what SelectOrDeselectRowItems
                // matches against.
                idColumn.ReadOnly = true;
                idColumn.ColumnName = "Id";
                EnvelopeTable.Columns.Add(idColumn);
                foreach (Stage stage in designSection.StageList)
                {
                    EnvelopeTable.Columns.Add(ColumnName.GetValidName(stage.Name), typeof(bool));
                }

                // Design assumptions come from the current stage's section here, while the slope
                // stability grid takes them from the main model's current section.
                for (int i = 0; i < designSection.DesignAssumptionList.Count; i++)
                {
                    if (designSection.DesignAssumptionList[i].IsActive)
                    {
                        DataRow row = EnvelopeTable.NewRow();
                        row["Design Assumption"] = designSection.DesignAssumptionList[i].Name;
                        // The integer Id is stored as text in the string column. Example: Id 7
                        // becomes "7", which is the form SelectOrDeselectRowItems expects.
                        row["Id"] = designSection.DesignAssumptionList[i].Id;

                        // j starts at 2 to skip the name and Id columns. Example: with 3 stages j
                        // runs 2, 3, 4 and reads stages 0, 1, 2.
                        for (int j = 2; j < EnvelopeTable.Columns.Count; j++)
                        {
                            // The key pairs the design assumption Id with the stage Id. A cell
                            // starts ticked only when the application's envelope set already holds
                            // that exact pair. A null set leaves every cell false.
                            Tuple<int, int> DAStageId = new Tuple<int, int>(designSection.DesignAssumptionList[i].Id, designSection.StageList[j - 2].Id);
                            // Tuple equality compares the two values, so a pair built here matches
                            // a stored pair with the same Ids even though they are different
                            // objects.
                            if (ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope != null && ServiceLocator.ApplicationService.DesignAssumptionIdAndStageIdForEnvelope.Contains(DAStageId))
                            {
                                row[j] = true;
                            }
                            else
                            {
                                row[j] = false;
                            }
                        }

                        EnvelopeTable.Rows.Add(row);
                    }
                }

                // Grid ticks are written back into EnvelopeTable through its DefaultView.
                // ExecuteSaveCommand later attaches that same table to the options.
                View.EnvelopeSelectionGrid.DataContext = EnvelopeTable.DefaultView;
                View.EnvelopeSelectionGrid.ColumnWidth = DataGridLength.Auto;
            }
        }

        /// <summary>
        /// Ticks every bool cell in the envelope table. The name and Id cells hold strings and are
        /// left alone. A cell that holds DBNull is also skipped, because its type is not bool.
        /// </summary>
        public void SelectAllEnvelopeSelectionGrid()
        {
            // EnvelopeTable must already exist, which means Init has built or restored it; this
            // helper does not build it.
            foreach (DataRow dataRow in EnvelopeTable.Rows)
            {
                for (int i = 0; i < dataRow.ItemArray.Length; i++)
                {
                    // In a table built by InitEnvelopeSelectionGrid every stage cell holds true or
                    // false, so each stage cell passes this test.
                    if (dataRow[i].GetType() == typeof(bool))
                    {
                        // Writing through the DataRow changes the table behind the bound
                        // DefaultView, so the grid shows the new ticks.
                        dataRow[i] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Clears every bool cell in the envelope table. Text, Id and DBNull cells are skipped.
        /// </summary>
        public void DeSelectAllEnvelopeSelectionGrid()
        {
            // Mirror of SelectAllEnvelopeSelectionGrid. The slope stability table is left
            // untouched by both helpers.
            foreach (DataRow dataRow in EnvelopeTable.Rows)
            {
                for (int i = 0; i < dataRow.ItemArray.Length; i++)
                {
                    if (dataRow[i].GetType() == typeof(bool))
                    {
                        dataRow[i] = false;
                    }
                }
            }
        }

        /// <summary>
        /// Inverts the ticks of one row in each selection table. The row is found by comparing the
        /// given text with the envelope row's column 1, the design assumption Id as text, or with
        /// the slope stability row's column 0, the design assumption name. Each bool cell is flipped
        /// on its own, so a row with mixed ticks stays mixed but inverted. Only the first matching
        /// row is changed in each table.
        /// </summary>
        public void SelectOrDeselectRowItems(string DA)
        {
            // Both tables must exist, because each loop reads Rows directly; a call before Init
            // built them would fail.
            foreach (DataRow dataRow in EnvelopeTable.Rows)
            {
                object row1colValue = dataRow[1];
                string row1colString = row1colValue.ToString();

                // Exact, case-sensitive String.Equals. Example: the text "7" toggles the envelope
                // row whose Id cell holds "7".
                if (DA.Equals(row1colString))
                {
                    // Starts at 1, so the Id cell is also visited but skipped by the bool test,
                    // and the name cell is never reached.
                    for (int i = 1; i < dataRow.ItemArray.Length; i++)
                    {
                        if (dataRow[i].GetType() == typeof(bool))
                        {
                            // The cast follows the type test, so only bool cells are unboxed and
                            // flipped.
                            if ((bool)dataRow[i])
                            {
                                dataRow[i] = false;
                            }
                            else
                            {
                                dataRow[i] = true;
                            }
                        }
                    }
                    // Stops at the first match, so a second row with the same text is not toggled.
                    break;
                }
            }

            // The slope stability table has no Id column, so its rows are searched by the design
            // assumption name in column 0, with the same toggle.
            foreach (DataRow dataRow in VspTable.Rows)
            {
                object row0colValue = dataRow[0];
                string row0colString = row0colValue.ToString();

                if (DA.Equals(row0colString))
                {
                    // Here column 1 is already the first stage, because this table has no Id
                    // column.
                    for (int i = 1; i < dataRow.ItemArray.Length; i++)
                    {
                        if (dataRow[i].GetType() == typeof(bool))
                        {
                            if ((bool)dataRow[i])
                            {
                                dataRow[i] = false;
                            }
                            else
                            {
                                dataRow[i] = true;
                            }
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps the Back and Next buttons in line with the current tab: no Back on the first tab,
        /// no Next on the last, and both in between. With a single tab, index 0 is tested first, so
        /// Next stays enabled. The changes are raised explicitly even though the setters already
        /// raise them.
        /// </summary>
        public void UpdateNavigationButton()
        {
            if (View != null)
            {
                // Example with 5 tabs: index 0 gives Back off and Next on, index 4 gives Next off
                // and Back on, and indexes 1 to 3 enable both.
                if (View.TabControl.SelectedIndex == 0)
                {
                    CanGoBack = false;
                    CanGoNext = true;
                }
                else if (View.TabControl.SelectedIndex == View.TabControl.Items.Count - 1)
                {
                    CanGoNext = false;
                    CanGoBack = true;
                }
                else
                {
                    CanGoNext = true;
                    CanGoBack = true;
                }
                RaisePropertyChanged(CanGoBackPropertyName);
                RaisePropertyChanged(CanGoNextPropertyName);
            }
        }

        /// <summary>
        /// Takes a snapshot of the current choices for the report service. SelectedStage must be
        /// set, because only its Id is stored. The selection tables are attached afterwards by
        /// ExecuteSaveCommand.
        /// </summary>
        private ReportOptions CreateReportOptions()
        {
            // Each bool and text value is copied into the new object when this runs, so ticking a
            // box after saving does not change the stored options.
            return new ReportOptions
            {
                InsertAnalysisDescription = InsertAnalysisDescription,
                InsertAnnularRingDescription = InsertAnnularRingDescription,
                InsertCageDescription = InsertCageDescription,
                InsertCaverReportFile = InsertCaverReportFile,
                InsertDisplacementDescription = InsertDisplacementDescription,
                InsertDotDFile = InsertDotDFile,
                InsertEnvelopeDescription = InsertEnvelopeDescription,
                InsertExcavDescription = InsertExcavDescription,
                InsertExtendeedSoftwareDescription = InsertExtendeedSoftwareDescription,
                InsertFixedSupportDescription = InsertFixedSupportDescription,
                InsertGradientDescription = InsertGradientDescription,
                InsertGraphColor = InsertGraphColor,
                InsertGraphResult = InsertGraphResult,
                InsertGrid = InsertGrid,
                InsertImageSection = InsertImageSection,
                InsertImageStage = InsertImageStage,
                InsertLoadDescription = InsertLoadDescription,
                InsertMinMax = InsertMinMax,
                InsertMomentDescription = InsertMomentDescription,
                InsertAxialDescription = InsertAxialDescription,
                InsertHoopForceDescription = InsertHoopForceDescription,
                InsertCWallDescription = InsertCWallDescription,
                InsertCWallResultDescription = InsertCWallResultDescription,
                InsertOtherResultDescription = InsertOtherResultDescription,
                InsertSeepageResultDescription = InsertSeepageResultDescription,
                InsertImagePreviewDescription = InsertImagePreviewDescription,
                InsertOutputFile = InsertOutputFile,
                InsertScreenShots = InsertScreenShots,
                InsertProjectDescription = InsertProjectDescription,
                InsertRakerDescription = InsertRakerDescription,
                InsertRatioCaverDescription = InsertRatioCaverDescription,
                InsertRatioSteelWorldDescription = InsertRatioSteelWorldDescription,
                InsertRatioMomentDescription = InsertRatioMomentDescription,
                InsertRatioShearDescription = InsertRatioShearDescription,
                InsertSafetyDescription = InsertSafetyDescription,
                InsertRatioMomentCaverDescription = InsertRatioMomentCaverDescription,
                InsertRatioShearCaverDescription = InsertRatioShearCaverDescription,
                InsertCrackWidthCaverDescription = InsertCrackWidthCaverDescription,
                InsertRatioMomentSteelWorldDescription = InsertRatioMomentSteelWorldDescription,
                InsertRatioShearSteelWorldDescription = InsertRatioShearSteelWorldDescription,
                InsertStructuralElementVerificationDescription = InsertStructuralElementVerificationDescription,
                InsertSectionDescription = InsertSectionDescription,
                InsertShearDescription = InsertShearDescription,
                InsertSigmaHDescription = InsertSigmaHDescription,
                InsertSigmaVDescription = InsertSigmaVDescription,
                InsertSinteticSoftwareDescription = InsertSinteticSoftwareDescription,
                InsertSlabDescription = InsertSlabDescription,
                InsertSoftwareDescription = InsertSoftwareDescription,
                InsertSoil = InsertSoil,
                InsertSoilColor = InsertSoilColor,
                InsertSoilPoreDescription = InsertSoilPoreDescription,
                InsertSoilPropertyTable = InsertSoilPropertyTable,
                InsertSoilTexture = InsertSoilTexture,
                InsertSoilUStarDescription = InsertSoilUStarDescription,
                InsertSpanBucklingDescription = InsertSpanBucklingDescription,
                InsertSpanBucklingLateralDescription = InsertSpanBucklingLateralDescription,
                InsertSpringDescription = InsertSpringDescription,
                InsertSSDDDescription = InsertSSDDDescription,
                InsertStage = InsertStage,
                SelectedStageId = SelectedStage.Id,
                InsertStageDescription = InsertStageDescription,
                InsertSteelWorldReportFile = InsertSteelWorldReportFile,
                InsertStratigraphyDescription = InsertStratigraphyDescription,
                InsertStructuralElementDescription = InsertStructuralElementDescription,
                InsertStrutDescription = InsertStrutDescription,
                InsertTableResult = InsertTableResult,
                InsertThrustDescription = InsertThrustDescription,
                InsertTiebackDescription = InsertTiebackDescription,
                InsertVerificDescription = InsertVerificDescription,
                InsertWallDescription = InsertWallDescription,
                InsertWallElementDescription = InsertWallElementDescription,
                InsertWaterDescription = InsertWaterDescription,
                InsertWireDescription = InsertWireDescription,
                ProjectDescription = ProjectDescription,
                ColumnsPreviewImages = ColumnsPreviewImages,
                InsertGraphInTables = InsertGraphInTables,
                InsertExtendeedDesignAssumptionsDescription = InsertExtendeedDesignAssumptionsDescription,
                InsertSinteticDesignAssumptionsDescription = InsertSinteticDesignAssumptionsDescription,
                AutomaticNumberingTitles = AutomaticNumberingTitles,
                InsertStageConfigurationInTable = InsertStageConfigurationInTable,
                InsertNominalAnalysisResults = InsertNominalAnalysisResults,
                InsertMaterialSDDDescription = InsertMaterialSDDDescription,
                InsertDREDDescription = InsertDREDDescription,
                InsertZCUTDescription = InsertZCUTDescription,
                VspDisegnaSuperficeCritica = VspDisegnaSuperficeCritica,
                VspDisegnatuttelesuperfice = VspDisegnatuttelesuperfice,
                VspForzeComprensineConci = VspForzeComprensineConci,
                VspForzadiTagliFraConci = VspForzadiTagliFraConci,
                VspSforziComprensioneNbaseConcio = VspSforziComprensioneNbaseConcio,
                VspSforziTagliomobilitatobaseConcio = VspSforziTagliomobilitatobaseConcio,
                InsertGantt = InsertGantt,
                VspElementResults = VspElementResults,
                VspDatiInputVsp = VspDatiInputVsp,
                InsertVspDescription = InsertVspDescription
            };
        }

        /// <summary>
        /// Copies saved choices back into the properties. Each setter raises its change, and most
        /// also raise ReportOptions. The stage is looked up again by Id, so the current model's
        /// Stage instance is used.
        /// </summary>
        private void LoadLastReportOptions(ReportOptions reportOptions)
        {
            // Several values restored here are overwritten later in Init. DisableCheckIfAreNotUsed
            // replaces the analysis, graph, envelope and verification flags, the stage becomes the
            // first stage, and InsertGantt is cleared when its checkbox is hidden.
            InsertAnalysisDescription = reportOptions.InsertAnalysisDescription;
            InsertAnnularRingDescription = reportOptions.InsertAnnularRingDescription;
            InsertCageDescription = reportOptions.InsertCageDescription;
            InsertCaverReportFile = reportOptions.InsertCaverReportFile;
            InsertDisplacementDescription = reportOptions.InsertDisplacementDescription;
            InsertDotDFile = reportOptions.InsertDotDFile;
            InsertEnvelopeDescription = reportOptions.InsertEnvelopeDescription;
            InsertExcavDescription = reportOptions.InsertExcavDescription;
            InsertExtendeedSoftwareDescription = reportOptions.InsertExtendeedSoftwareDescription;
            InsertFixedSupportDescription = reportOptions.InsertFixedSupportDescription;
            InsertGradientDescription = reportOptions.InsertGradientDescription;
            InsertGraphColor = reportOptions.InsertGraphColor;
            InsertGraphResult = reportOptions.InsertGraphResult;
            InsertGrid = reportOptions.InsertGrid;
            InsertImageSection = reportOptions.InsertImageSection;
            InsertImageStage = reportOptions.InsertImageStage;
            InsertLoadDescription = reportOptions.InsertLoadDescription;
            InsertMinMax = reportOptions.InsertMinMax;
            InsertMomentDescription = reportOptions.InsertMomentDescription;
            InsertAxialDescription = reportOptions.InsertAxialDescription;
            InsertHoopForceDescription = reportOptions.InsertHoopForceDescription;
            InsertCWallDescription = reportOptions.InsertCWallDescription;
            InsertCWallResultDescription = reportOptions.InsertCWallResultDescription;
            InsertOtherResultDescription = reportOptions.InsertOtherResultDescription;
            InsertSeepageResultDescription = reportOptions.InsertSeepageResultDescription;
            InsertImagePreviewDescription = reportOptions.InsertImagePreviewDescription;
            InsertOutputFile = reportOptions.InsertOutputFile;
            InsertScreenShots = reportOptions.InsertScreenShots;
            InsertProjectDescription = reportOptions.InsertProjectDescription;
            InsertRakerDescription = reportOptions.InsertRakerDescription;
            InsertRatioCaverDescription = reportOptions.InsertRatioCaverDescription;
            InsertRatioSteelWorldDescription = reportOptions.InsertRatioSteelWorldDescription;
            InsertRatioMomentDescription = reportOptions.InsertRatioMomentDescription;
            InsertRatioShearDescription = reportOptions.InsertRatioShearDescription;
            InsertSafetyDescription = reportOptions.InsertSafetyDescription;
            InsertRatioMomentCaverDescription = reportOptions.InsertRatioMomentCaverDescription;
            InsertRatioShearCaverDescription = reportOptions.InsertRatioShearCaverDescription;
            InsertCrackWidthCaverDescription = reportOptions.InsertCrackWidthCaverDescription;
            InsertRatioMomentSteelWorldDescription = reportOptions.InsertRatioMomentSteelWorldDescription;
            InsertRatioShearSteelWorldDescription = reportOptions.InsertRatioShearSteelWorldDescription;
            InsertStructuralElementVerificationDescription = reportOptions.InsertStructuralElementVerificationDescription;
            InsertSectionDescription = reportOptions.InsertSectionDescription;
            InsertShearDescription = reportOptions.InsertShearDescription;
            InsertSigmaHDescription = reportOptions.InsertSigmaHDescription;
            InsertSigmaVDescription = reportOptions.InsertSigmaVDescription;
            InsertSinteticSoftwareDescription = reportOptions.InsertSinteticSoftwareDescription;
            InsertSlabDescription = reportOptions.InsertSlabDescription;
            InsertSoftwareDescription = reportOptions.InsertSoftwareDescription;
            InsertSoil = reportOptions.InsertSoil;
            InsertSoilColor = reportOptions.InsertSoilColor;
            InsertSoilPoreDescription = reportOptions.InsertSoilPoreDescription;
            InsertSoilPropertyTable = reportOptions.InsertSoilPropertyTable;
            InsertSoilTexture = reportOptions.InsertSoilTexture;
            InsertSoilUStarDescription = reportOptions.InsertSoilUStarDescription;
            InsertSpanBucklingDescription = reportOptions.InsertSpanBucklingDescription;
            InsertSpanBucklingLateralDescription = reportOptions.InsertSpanBucklingLateralDescription;
            InsertSpringDescription = reportOptions.InsertSpringDescription;
            InsertSSDDDescription = reportOptions.InsertSSDDDescription;
            InsertStage = reportOptions.InsertStage;
            // The stage is found through the main model by the saved Id. Init then replaces it
            // with the first stage of StageList.
            SelectedStage = ServiceLocator.MainModelService.GetStageById(reportOptions.SelectedStageId);
            InsertStageDescription = reportOptions.InsertStageDescription;
            InsertSteelWorldReportFile = reportOptions.InsertSteelWorldReportFile;
            InsertStratigraphyDescription = reportOptions.InsertStratigraphyDescription;
            InsertStructuralElementDescription = reportOptions.InsertStructuralElementDescription;
            InsertStrutDescription = reportOptions.InsertStrutDescription;
            InsertTableResult = reportOptions.InsertTableResult;
            InsertThrustDescription = reportOptions.InsertThrustDescription;
            InsertTiebackDescription = reportOptions.InsertTiebackDescription;
            InsertVerificDescription = reportOptions.InsertVerificDescription;
            InsertWallDescription = reportOptions.InsertWallDescription;
            InsertWallElementDescription = reportOptions.InsertWallElementDescription;
            InsertWaterDescription = reportOptions.InsertWaterDescription;
            InsertWireDescription = reportOptions.InsertWireDescription;
            ProjectDescription = reportOptions.ProjectDescription;
            ColumnsPreviewImages = reportOptions.ColumnsPreviewImages;
            InsertVspDescription = reportOptions.InsertVspDescription;

            // Check if the design assumptions are enabled/disabled
            if (ServiceLocator.ApplicationService.CurrentStage.Parent.StageList.Count + 2 == reportOptions.EnvelopeTable.Columns.Count)
            {
                // Example: with 3 stages the stored table is taken only when it has 5 columns.
                // Otherwise EnvelopeTable keeps its current value, and Init's null and change
                // checks decide whether to rebuild.
                EnvelopeTable = reportOptions.EnvelopeTable;
            }
            
            InsertGraphInTables = reportOptions.InsertGraphInTables;
            InsertExtendeedDesignAssumptionsDescription = reportOptions.InsertExtendeedDesignAssumptionsDescription;
            InsertSinteticDesignAssumptionsDescription = reportOptions.InsertSinteticDesignAssumptionsDescription;
            AutomaticNumberingTitles = reportOptions.AutomaticNumberingTitles;
            InsertStageConfigurationInTable = reportOptions.InsertStageConfigurationInTable;
            InsertNominalAnalysisResults = reportOptions.InsertNominalAnalysisResults;
            InsertMaterialSDDDescription = reportOptions.InsertMaterialSDDDescription;
            InsertDREDDescription = reportOptions.InsertDREDDescription;
            InsertZCUTDescription = reportOptions.InsertZCUTDescription;
            VspDisegnaSuperficeCritica = reportOptions.VspDisegnaSuperficeCritica;
            VspDisegnatuttelesuperfice = reportOptions.VspDisegnatuttelesuperfice;
            VspForzeComprensineConci = reportOptions.VspForzeComprensineConci;
            VspForzadiTagliFraConci = reportOptions.VspForzadiTagliFraConci;
            VspSforziComprensioneNbaseConcio = reportOptions.VspSforziComprensioneNbaseConcio;
            VspSforziTagliomobilitatobaseConcio = reportOptions.VspSforziTagliomobilitatobaseConcio;
            // Restored here, but Init clears it again when the Gantt checkbox is collapsed.
            InsertGantt = reportOptions.InsertGantt;
            VspElementResults = reportOptions.VspElementResults;
            VspDatiInputVsp = reportOptions.VspDatiInputVsp;
        }

        /// <summary>
        /// Scans the current design section for what the report could describe, then clears and
        /// disables every checkbox or group that has nothing behind it. The presence flags are only
        /// ever set to true here and never reset in this class. Once set for an instance, a flag
        /// stays set on later opens.
        /// </summary>
        private void DisableCheckIfAreNotUsed()
        {
            // Scanning the model needs a current stage. Without one, every presence flag keeps its
            // previous value.
            DesignSection designSection = (ServiceLocator.ApplicationService.CurrentStage != null) ? ServiceLocator.ApplicationService.CurrentStage.Parent : null;
            if (designSection != null)
            {
                // All structural elements
                foreach (BaseStructuralElement baseStructuralElement in designSection.StructuralElementList)
                {

                    // At least one active stage
                    bool anyActiveStage = false;
                    // An element counts only when it is active in at least one stage. The search
                    // stops at the first such stage.
                    foreach (Stage stage in designSection.StageList)
                    {
                        // Activation is asked per stage from the activation service, so an element
                        // never activated in any stage does not count, even though it exists in
                        // the list.
                        if (ServiceLocator.ActivationService.IsBaseStructuralElementActiveInStage(baseStructuralElement, stage))
                        {
                            anyActiveStage = true;
                            break;
                        }
                    }

                    // The element also needs a wall that exists and is enabled. An element on a
                    // disabled wall does not enable its report option.
                    if (anyActiveStage && baseStructuralElement.Wall != null && baseStructuralElement.Wall.IsEnabled)
                    {
                        // Wall
                        if (baseStructuralElement is WallElement)
                        {
                            WallElement wallElement = baseStructuralElement as WallElement;
                            // A wall element counts even without a cage. The cage flag below also
                            // needs at least one longitudinal reinforcement.
                            ArePresentWallElements = true;
                            // A cage counts only when it has at least one longitudinal
                            // reinforcement. An empty cage leaves the cage option disabled.
                            if (wallElement != null && wallElement.ReinforcementCage != null
                                && wallElement.ReinforcementCage.LongitudinalReinforcements != null
                                && wallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0)
                            {
                                ArePresentReinforcementCage = true;
                            }
                        }

                        // C-WallElement
                        if (baseStructuralElement is CombinedWallElement)
                        {
                            CombinedWallElement combinedWallElement = baseStructuralElement as CombinedWallElement;
                            ArePresentCWallElements = true;
                            if (combinedWallElement != null && combinedWallElement.ReinforcementCage != null
                                && combinedWallElement.ReinforcementCage.LongitudinalReinforcements != null
                                && combinedWallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0)
                            {
                                // Combined walls feed the same cage flag as plain wall elements,
                                // so either kind can enable the cage option.
                                ArePresentReinforcementCage = true;
                            }
                        }

                        // Tiebacks
                        if (baseStructuralElement is TieBack)
                        {
                            // Tiebacks also decide the wire option when the view is updated.
                            ArePresentTieBacks = true;
                        }

                        // AnnularRings
                        if (baseStructuralElement is AnnularRing)
                        {
                            // Each type test is a separate if rather than an else-if, so an
                            // element that matched one type is still tested against the remaining
                            // ones.
                            ArePresentAnnularRings = true;
                        }

                        // Struts
                        if (baseStructuralElement is Strut)
                        {
                            // Struts, slabs, springs, fixed supports, rakers and annular rings are
                            // the six flags that later decide whether other results starts ticked.
                            ArePresentStruts = true;
                        }

                        // Rakers
                        if (baseStructuralElement is Raker)
                        {
                            ArePresentRakers = true;
                        }

                        // Slabs
                        if (baseStructuralElement is Slab)
                        {
                            ArePresentSlabs = true;
                        }

                        // Spring
                        if (baseStructuralElement is Spring)
                        {
                            ArePresentSprings = true;
                        }

                        // Fixed support
                        if (baseStructuralElement is FixedSupport)
                        {
                            ArePresentFixedSupports = true;
                        }

                    }
                }

                //WallLineLoad
                if (designSection.WallLineLoadList != null)
                {
                    // A load counts when its wall is enabled and it is active in any stage. The
                    // break only ends the stage loop, so the remaining loads are still visited.
                    foreach (WallLineLoad wallLineLoad in designSection.WallLineLoadList)
                    {
                        foreach (Stage stage in designSection.StageList)
                        {
                            // The wall test comes first in the &&, so the activation service is
                            // never asked about a load on a disabled wall.
                            if (wallLineLoad.Wall.IsEnabled && ServiceLocator.ActivationService.IsWallLineLoadActiveInStage(wallLineLoad, stage))
                            {
                                ArePresentLoads = true;
                                break;
                            }
                        }
                    }
                }

                //WallSurcharge
                if (designSection.WallSurchargeList != null)
                {
                    foreach (WallSurcharge wallSurcharge in designSection.WallSurchargeList)
                    {
                        foreach (Stage stage in designSection.StageList)
                        {
                            // Example: a surcharge on an enabled wall that is active only in stage
                            // 3 sets the flag when the loop reaches stage 3.
                            if (wallSurcharge.Wall.IsEnabled && ServiceLocator.ActivationService.IsWallSurchargeActiveInStage(wallSurcharge, stage))
                            {
                                ArePresentLoads = true;
                                break;
                            }
                        }
                    }
                }

                //SurfaceLineLoad
                if (designSection.SurfaceLineLoadList != null)
                {
                    // Surface loads have no wall, so only their activation in a stage is checked.
                    foreach (SurfaceLineLoad surfaceLineLoad in designSection.SurfaceLineLoadList)
                    {
                        foreach (Stage stage in designSection.StageList)
                        {
                            // Only the activation service decides here. One active surface line
                            // load in any stage is enough.
                            if (ServiceLocator.ActivationService.IsSurfaceLineLoadActiveInStage(surfaceLineLoad, stage))
                            {
                                ArePresentLoads = true;
                                break;
                            }
                        }
                    }
                }

                //SurfaceSurcharge
                if (designSection.SurfaceSurchargeList != null)
                {
                    foreach (SurfaceSurcharge surfaceSurcharge in designSection.SurfaceSurchargeList)
                    {
                        foreach (Stage stage in designSection.StageList)
                        {
                            if (ServiceLocator.ActivationService.IsSurfaceSurchargeActiveInStage(surfaceSurcharge, stage))
                            {
                                ArePresentLoads = true;
                                break;
                            }
                        }
                    }
                }

                // Soil/Layer stage dependent data (SSDD)
                int soilLayerIndex = -1;
                // The per-stage soil data list is read by position, so its order must match the
                // order of Stratigraphy.SoilLayers. A stage whose list is shorter than the layer
                // count makes the index fail.
                foreach (SoilLayer sLay in designSection.Stratigraphy.SoilLayers)
                {
                    // Incremented before the stages are scanned, so the first layer uses index 0,
                    // the second index 1, and so on.
                    soilLayerIndex++;
                    foreach (Stage stage in designSection.StageList)
                    {
                        // Any of the four modified soils counts, but only when the wall on that
                        // side exists and is enabled. The break ends only this layer's stage loop.
                        SoilLayerStageDependentData sSSDD = designSection.StageSoilLayerStageDependentData[stage][soilLayerIndex];
                        // The left wall covers both left soils and the right wall both right
                        // soils. A modified soil on a side whose wall is null or disabled does not
                        // count.
                        if (sSSDD.ModifiedSoilLeftDrive != null && designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                        {
                            ArePresentSLSDD = true;
                            break;
                        }
                        else if (sSSDD.ModifiedSoilLeftResistant != null && designSection.WallLeft != null && designSection.WallLeft.IsEnabled)
                        {
                            ArePresentSLSDD = true;
                            break;
                        }
                        else if (sSSDD.ModifiedSoilRightDrive != null && designSection.WallRight != null && designSection.WallRight.IsEnabled)
                        {
                            ArePresentSLSDD = true;
                            break;
                        }
                        else if (sSSDD.ModifiedSoilRightResistant != null && designSection.WallRight != null && designSection.WallRight.IsEnabled)
                        {
                            ArePresentSLSDD = true;
                            break;
                        }
                    }
                }

                // Material stage dependent data (MSDD)
                if (designSection.StageMaterialDependentDataDictionary.Keys.Count > 0)
                {
                    // Keys are materials. For each material the stage loop stops at the first
                    // stage with Elastic data, and then the next material is scanned.
                    foreach (BaseMaterial material in designSection.StageMaterialDependentDataDictionary.Keys)
                    {
                        foreach (Stage stage in designSection.StageList)
                        {
                            // A material counts only in stages where it has an entry whose Elastic
                            // data is set. Stages missing from its dictionary are skipped.
                            if (designSection.StageMaterialDependentDataDictionary[material].ContainsKey(stage) && designSection.StageMaterialDependentDataDictionary[material][stage].Elastic != null)
                            {
                                // The break ends only this material's stage loop, so the remaining
                                // materials are still visited even though the flag is already set.
                                ArePresentMaterialSDD = true;
                                break;
                            }
                        }
                    }
                }

                // DRED
                if (designSection.AnalysisProperty.StageAnalysisPropertyDependentData.Count > 0)
                {
                    // Left or right DRED, active in any stage that has analysis data, is enough.
                    // The break stops the stage loop at the first hit.
                    foreach (Stage stage in designSection.StageList)
                    {
                        // Stages without an entry in the analysis dependent data dictionary are
                        // skipped rather than looked up.
                        if (designSection.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(stage))
                        {
                            Dred DredLeft = designSection.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DredLeft;
                            if (DredLeft != null && DredLeft.Active)
                            {
                                // Left is tested before right. The first active Dred found in any
                                // stage ends the scan.
                                ArePresentDRED = true;
                                break;
                            }
                            Dred DredRight = designSection.AnalysisProperty.StageAnalysisPropertyDependentData[stage].DredRight;
                            if (DredRight != null && DredRight.Active)
                            {
                                ArePresentDRED = true;
                                break;
                            }
                        }
                    }
                }

                // CUT
                if (designSection.AnalysisProperty.StageAnalysisPropertyDependentData.Count > 0)
                {
                    // An active Zcut in any stage that has analysis data is enough.
                    foreach (Stage stage in designSection.StageList)
                    {
                        if (designSection.AnalysisProperty.StageAnalysisPropertyDependentData.ContainsKey(stage))
                        {
                            Zcut ZcutValue = designSection.AnalysisProperty.StageAnalysisPropertyDependentData[stage].Zcut;
                            if (ZcutValue != null && ZcutValue.Active)
                            {
                                // One active Zcut in any stage with analysis data ends the scan.
                                ArePresentZCUT = true;
                                break;
                            }
                        }
                    }
                }

                // Design Assumption
                foreach (DesignAssumption designAssumption in designSection.DesignAssumptionList)
                {
                    // Valid analysis results present
                    if (ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption))
                    {
                        // Every design assumption in the list is queried, active or not, while the
                        // selection grids list only active ones.
                        ArePresentValidAnalysisResult = true;
                    }

                    // Valid Caver results present
                    if (ServiceLocator.VerificationService.AreValidCaverVerificationResultsPresent(designSection, designAssumption))
                    {
                        ArePresentValidCaverResult = true;
                    }

                    // Valid Steelworld results present
                    if (ServiceLocator.VerificationService.AreValidSteelworldVerificationResultsPresent(designSection, designAssumption))
                    {
                        ArePresentValidSteelWorldResult = true;
                    }

                    // Valid strut/raker results present
                    if (ServiceLocator.VerificationService.AreValidWalerVerificationResultsPresent(designSection, designAssumption)
                       || ServiceLocator.VerificationService.AreValidTrussVerificationResultsPresent(designSection, designAssumption)
                       || ServiceLocator.VerificationService.AreValidTiebackVerificationResultsPresent(designSection, designAssumption))
                    {
                        // Any one of waler, truss or tieback verification results is enough, and
                        // the || stops at the first true call.
                        ArePresentValidStructuralElementResult = true;
                    }
                }

                // Seepage analysis results
                foreach (Stage stage in designSection.StageList)
                {
                    // Seepage only needs one stage that uses filtration analysis.
                    if (stage.Water.UseFiltrationAnalysis)
                    {
                        // Only the stage's water setting is read; no seepage results are looked up
                        // here.
                        ArePresentSeepage = true;
                        break;
                    }
                }
            }

            // The checks above do not need a view. Only the checkbox changes below do.
            if (View != null)
            {
                // View deactivation
                // Check box Cage
                if (!ArePresentReinforcementCage)
                {
                    // Only the control is cleared and disabled. The matching view model property
                    // is not assigned in this method.
                    View.CageInfo_CheckBox.IsChecked = false;
                    View.CageInfo_CheckBox.IsEnabled = false;
                }
                // Check box Loads
                if (!ArePresentLoads)
                {
                    View.Loads_CheckBox.IsChecked = false;
                    View.Loads_CheckBox.IsEnabled = false;
                }
                // Check box WallElement
                if (!ArePresentWallElements)
                {
                    View.WallElement_CheckBox.IsChecked = false;
                    View.WallElement_CheckBox.IsEnabled = false;
                }
                // Check box CWall
                if (!ArePresentCWallElements)
                {
                    View.CWall_CheckBox.IsChecked = false;
                    View.CWall_CheckBox.IsEnabled = false;
                }
                // Check box Seepage
                if (!ArePresentSeepage)
                {
                    View.Seepage_CheckBox.IsChecked = false;
                    View.Seepage_CheckBox.IsEnabled = false;
                }
                // Check box Tiebacks
                if (!ArePresentTieBacks)
                {
                    View.Tieback_CheckBox.IsChecked = false;
                    View.Tieback_CheckBox.IsEnabled = false;
                    // The wire option depends on tiebacks, so it is cleared together with the
                    // tieback option.
                    View.Wire_CheckBox.IsChecked = false;
                    View.Wire_CheckBox.IsEnabled = false;
                }
                // Check box Annular Ring
                if (!ArePresentAnnularRings)
                {
                    View.AnnularRing_CheckBox.IsChecked = false;
                    View.AnnularRing_CheckBox.IsEnabled = false;
                }
                // Check box Struts
                if (!ArePresentStruts)
                {
                    View.Strut_CheckBox.IsChecked = false;
                    View.Strut_CheckBox.IsEnabled = false;
                }
                // Check box Slabs
                if (!ArePresentSlabs)
                {
                    View.Slab_CheckBox.IsChecked = false;
                    View.Slab_CheckBox.IsEnabled = false;
                }
                // Check box Springs
                if (!ArePresentSprings)
                {
                    View.Spring_CheckBox.IsChecked = false;
                    View.Spring_CheckBox.IsEnabled = false;
                }
                // Check box FixedSupports
                if (!ArePresentFixedSupports)
                {
                    View.Fixed_CheckBox.IsChecked = false;
                    View.Fixed_CheckBox.IsEnabled = false;
                }
                // Check box Rakers
                if (!ArePresentRakers)
                {
                    View.Raker_CheckBox.IsChecked = false;
                    View.Raker_CheckBox.IsEnabled = false;
                }
                // Check box SLSDD
                if (!ArePresentSLSDD)
                {
                    View.SLSDD_CheckBox.IsChecked = false;
                    View.SLSDD_CheckBox.IsEnabled = false;
                }
                // Check box MaterialSDD
                if (!ArePresentMaterialSDD)
                {
                    View.MaterialSDD_CheckBox.IsChecked = false;
                    View.MaterialSDD_CheckBox.IsEnabled = false;
                }
                // Check box DRED
                if (!ArePresentDRED)
                {
                    View.DRED_CheckBox.IsChecked = false;
                    View.DRED_CheckBox.IsEnabled = false;
                }
                // Check box ZCUT
                if (!ArePresentZCUT)
                {
                    View.ZCUT_CheckBox.IsChecked = false;
                    View.ZCUT_CheckBox.IsEnabled = false;
                }
                // Check box Axisymm
                if (!designSection.Axisymm)
                {
                    // Hoop force applies only to an axisymmetric section; otherwise its box is
                    // cleared and disabled.
                    View.BeamHoopForce_CheckBox.IsChecked = false;
                    View.BeamHoopForce_CheckBox.IsEnabled = false;
                }
                // Check box ZDof
                if (!designSection.AnalysisProperty.ZDofActive)
                {
                    // Axial results need ZDofActive set in the section's analysis properties.
                    View.BeamAxial_CheckBox.IsChecked = false;
                    View.BeamAxial_CheckBox.IsEnabled = false;
                }
                // Check box Vsp
                View.Vsp_GroupBox.IsEnabled = true;
                // With no valid analysis results, every result option is cleared and disabled. The
                // analysis, graph and envelope flags are set false through their properties, so
                // they also reach the saved options. The envelope group itself stays enabled.
                if (!ArePresentValidAnalysisResult)
                {
                    // These three options are set through their properties first, and then the
                    // group boxes and the individual controls follow.
                    InsertAnalysisDescription = false;
                    InsertGraphResult = false;
                    InsertEnvelopeDescription = false;
                    View.AnalysisGroupBox.IsEnabled = false;
                    // The envelope group stays enabled in both branches of this test.
                    View.Envelope_GroupBox.IsEnabled = true;
                    View.GraphicResults_GroupBox.IsEnabled = false;
                    // The input and output file exports are treated as result options, so they are
                    // cleared together with them.
                    View.IncludeInpFile_CheckBox.IsChecked = false;
                    View.IncludeInpFile_CheckBox.IsEnabled = false;
                    View.IncludeOutFile_CheckBox.IsChecked = false;
                    View.IncludeOutFile_CheckBox.IsEnabled = false;
                    View.DrawTabResults_CheckBox.IsChecked = false;
                    View.DrawTabResults_CheckBox.IsEnabled = false;
                    View.DrawGrid_Chk.IsChecked = false;
                    View.DrawGrid_Chk.IsEnabled = false;
                    View.DrawMinMax_Chk.IsChecked = false;
                    View.DrawMinMax_Chk.IsEnabled = false;
                    View.DrawGraphColor_Chk.IsChecked = false;
                    View.DrawGraphColor_Chk.IsEnabled = false;
                    View.DrawStage_Chk.IsChecked = false;
                    View.DrawStage_Chk.IsEnabled = false;
                    View.DrawSoil_Chk.IsChecked = false;
                    View.DrawSoil_Chk.IsEnabled = false;
                    View.DrawSoilColor_Chk.IsChecked = false;
                    View.DrawSoilColor_Chk.IsEnabled = false;
                    View.DrawSoilTexture_Chk.IsChecked = false;
                    View.DrawSoilTexture_Chk.IsEnabled = false;
                    View.Displacement_CheckBox.IsChecked = false;
                    View.Displacement_CheckBox.IsEnabled = false;
                    View.BeamMoment_CheckBox.IsChecked = false;
                    View.BeamMoment_CheckBox.IsEnabled = false;
                    View.BeamShear_CheckBox.IsChecked = false;
                    View.BeamShear_CheckBox.IsEnabled = false;
                    View.BeamHoopForce_CheckBox.IsChecked = false;
                    View.BeamHoopForce_CheckBox.IsEnabled = false;
                    View.BeamAxial_CheckBox.IsChecked = false;
                    View.BeamAxial_CheckBox.IsEnabled = false;
                    View.SigmaH_CheckBox.IsChecked = false;
                    View.SigmaH_CheckBox.IsEnabled = false;
                    View.SigmaV_CheckBox.IsChecked = false;
                    View.SigmaV_CheckBox.IsEnabled = false;
                    View.Wire_CheckBox.IsChecked = false;
                    View.Wire_CheckBox.IsEnabled = false;
                    View.Thrust_CheckBox.IsChecked = false;
                    View.Thrust_CheckBox.IsEnabled = false;
                    View.SoilPore_CheckBox.IsChecked = false;
                    View.SoilPore_CheckBox.IsEnabled = false;
                    View.SoilGradient_CheckBox.IsChecked = false;
                    View.SoilGradient_CheckBox.IsEnabled = false;
                    View.SoilUstar_CheckBox.IsChecked = false;
                    View.SoilUstar_CheckBox.IsEnabled = false;
                    View.OtherResults_CheckBox.IsChecked = false;
                    View.OtherResults_CheckBox.IsEnabled = false;

                }
                else
                {
                    // With valid results, the analysis, graph and envelope options are turned on
                    // whatever was restored. The other result boxes are only enabled and keep
                    // their current ticks.
                    InsertAnalysisDescription = true;
                    InsertGraphResult = true;
                    InsertEnvelopeDescription = true;
                    View.AnalysisGroupBox.IsEnabled = true;
                    View.Envelope_GroupBox.IsEnabled = true;
                    View.GraphicResults_GroupBox.IsEnabled = true;
                    View.IncludeInpFile_CheckBox.IsEnabled = true;
                    View.IncludeOutFile_CheckBox.IsEnabled = true;
                    View.DrawTabResults_CheckBox.IsEnabled = true;
                    View.DrawGrid_Chk.IsEnabled = true;
                    View.DrawMinMax_Chk.IsEnabled = true;
                    View.DrawGraphColor_Chk.IsEnabled = true;
                    View.DrawStage_Chk.IsEnabled = true;
                    View.DrawSoil_Chk.IsEnabled = true;
                    View.DrawSoilColor_Chk.IsEnabled = true;
                    View.DrawSoilTexture_Chk.IsEnabled = true;
                    View.Displacement_CheckBox.IsEnabled = true;
                    View.BeamMoment_CheckBox.IsEnabled = true;
                    View.BeamShear_CheckBox.IsEnabled = true;
                    View.BeamHoopForce_CheckBox.IsEnabled = true;
                    View.BeamAxial_CheckBox.IsEnabled = true;
                    View.SigmaH_CheckBox.IsEnabled = true;
                    View.SigmaV_CheckBox.IsEnabled = true;
                    View.Wire_CheckBox.IsEnabled = true;
                    View.Thrust_CheckBox.IsEnabled = true;
                    View.SoilPore_CheckBox.IsEnabled = true;
                    View.SoilGradient_CheckBox.IsEnabled = true;
                    View.SoilUstar_CheckBox.IsEnabled = true;
                    // Other results are ticked by default only when at least one strut, slab,
                    // spring, fixed support, raker or annular ring is present. In the other case
                    // the box is still enabled but its tick is left unchanged.
                    if (ArePresentStruts || ArePresentSlabs || ArePresentSprings || ArePresentFixedSupports || ArePresentRakers || ArePresentAnnularRings)
                    {
                        // Example: a section with one active strut and valid analysis results
                        // ticks other results even when the restored options had it off.
                        View.OtherResults_CheckBox.IsEnabled = true;
                        View.OtherResults_CheckBox.IsChecked = true;
                    }
                    else
                    {
                        // Without any of the six element kinds, the tick keeps whatever the
                        // restore or the user left on the control.
                        View.OtherResults_CheckBox.IsEnabled = true;
                    }
                }
                // The verification section is offered when at least one of the three verification
                // kinds has valid results, and it is then turned on.
                if (!ArePresentValidCaverResult && !ArePresentValidSteelWorldResult && !ArePresentValidStructuralElementResult)
                {
                    // InsertVerificDescription raises only its own name, so ReportOptions bindings
                    // do not refresh here.
                    InsertVerificDescription = false;
                    View.Verific_GroupBox.IsEnabled = false;
                }
                else
                {
                    InsertVerificDescription = true;
                    View.Verific_GroupBox.IsEnabled = true;
                }
                // Each verification kind clears and disables only its own boxes, including its own
                // attached report file.
                if (!ArePresentValidCaverResult)
                {
                    // The safety checkbox belongs to the Caver group and is cleared with it.
                    View.RatioMomentCaver_CheckBox.IsChecked = false;
                    View.RatioMomentCaver_CheckBox.IsEnabled = false;
                    View.RatioShearCaver_CheckBox.IsChecked = false;
                    View.RatioShearCaver_CheckBox.IsEnabled = false;
                    View.CrackWidthCaver_CheckBox.IsChecked = false;
                    View.CrackWidthCaver_CheckBox.IsEnabled = false;
                    View.RatioCaver_CheckBox.IsChecked = false;
                    View.RatioCaver_CheckBox.IsEnabled = false;
                    View.Safety_CheckBox.IsChecked = false;
                    View.Safety_CheckBox.IsEnabled = false;
                    View.IncludeCaverFile_CheckBox.IsChecked = false;
                    View.IncludeCaverFile_CheckBox.IsEnabled = false;
                }
                else
                {
                    // Enabled boxes keep their tick from the restore or from the defaults.
                    View.RatioMomentCaver_CheckBox.IsEnabled = true;
                    View.RatioShearCaver_CheckBox.IsEnabled = true;
                    View.CrackWidthCaver_CheckBox.IsEnabled = true;
                    View.RatioCaver_CheckBox.IsEnabled = true;
                    View.Safety_CheckBox.IsEnabled = true;
                    View.IncludeCaverFile_CheckBox.IsEnabled = true;
                }
                if (!ArePresentValidSteelWorldResult)
                {
                    // The span buckling boxes belong to the SteelWorld group, so they are cleared
                    // whenever SteelWorld results are missing.
                    View.RatioMomentSteelWorld_CheckBox.IsChecked = false;
                    View.RatioMomentSteelWorld_CheckBox.IsEnabled = false;
                    View.RatioShearSteelWorld_CheckBox.IsChecked = false;
                    View.RatioShearSteelWorld_CheckBox.IsEnabled = false;
                    View.RatioSteelWorld_CheckBox.IsChecked = false;
                    View.RatioSteelWorld_CheckBox.IsEnabled = false;
                    View.SpanBuckling_CheckBox.IsChecked = false;
                    View.SpanBuckling_CheckBox.IsEnabled = false;
                    View.SpanBucklingLateral_CheckBox.IsChecked = false;
                    View.SpanBucklingLateral_CheckBox.IsEnabled = false;
                    View.IncludeSteelFile_CheckBox.IsChecked = false;
                    View.IncludeSteelFile_CheckBox.IsEnabled = false;
                }
                else
                {
                    View.RatioMomentSteelWorld_CheckBox.IsEnabled = true;
                    View.RatioShearSteelWorld_CheckBox.IsEnabled = true;
                    View.RatioSteelWorld_CheckBox.IsEnabled = true;
                    View.SpanBuckling_CheckBox.IsEnabled = true;
                    View.SpanBucklingLateral_CheckBox.IsEnabled = true;
                    View.IncludeSteelFile_CheckBox.IsEnabled = true;
                }
                // Covers the waler, truss and tieback verification results combined into one flag.
                if (!ArePresentValidStructuralElementResult)
                {
                    View.StructuralElementVerification_CheckBox.IsChecked = false;
                    View.StructuralElementVerification_CheckBox.IsEnabled = false;
                }
                else
                {
                    View.StructuralElementVerification_CheckBox.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Greys out the slope stability grid cells for stage and design assumption pairs that have
        /// no valid results, and shows "n.a." in them. Column c from 1 refers to stage c-1, and row
        /// r to the r-th item of the grid. Rows whose container has not been generated yet, for
        /// example off-screen rows under virtualization, are skipped.
        /// </summary>
        public void VspDisableCells(System.Windows.Controls.DataGrid dataGrid)
        {

            DataRowView rowView;
            // Text that replaces the hidden checkbox in each disabled cell.
            string disegna = "n.a.";

            // The column index maps to StageList[column-1] of the main model's current section, so
            // the grid must have been built from the same stage list.
            DesignSection designSection = ServiceLocator.MainModelService.GetCurrentDesignSection();

            // Switches to cell selection, so a disabled cell can be handled on its own instead of
            // the whole row.
            dataGrid.SelectionUnit = DataGridSelectionUnit.Cell;

            // Starts at 1, so the name column is never disabled.
            for (int columnIndex = 1; columnIndex < VspTable.Columns.Count; columnIndex++)
            {
                for (int rowIndex = 0; rowIndex < VspTable.Rows.Count; rowIndex++)
                {
                    // The grid's item index is taken as the table's row index. This holds while
                    // the grid shows the rows in table order.
                    rowView = (DataRowView)dataGrid.Items[rowIndex];
                    // ContainerFromIndex returns null for rows without a generated container; the
                    // test below skips those rows.
                    DataGridRow row = dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex) as System.Windows.Controls.DataGridRow;
                    Stage stage = designSection.StageList[columnIndex - 1];
                    if (row != null)
                    {
                        // Ottengo l'elenco dei DA
                        DesignAssumption designAssumption = designSection.DesignAssumptionList.Find(x => x.Name.Equals(rowView.Row[0].ToString()));

                        // Ottengo la cella
                        DataGridCell cellJ = dataGrid.GetCell(row, columnIndex);

                        // Verifico se i risultati estistono
                        if (!ServiceLocator.SlopeStabilityService.AreValidResultsPresent(stage, designAssumption))
                        {
                            // A disabled cell cannot be interacted with, so the user cannot tick a
                            // pair that has no valid results.
                            cellJ.IsEnabled = false;
                            // The checkbox is hidden, not removed. The cell's content is then
                            // replaced with the text.
                            FrameworkElement checkBox = dataGrid.Columns[columnIndex].GetCellContent(row);
                            if (checkBox != null)
                            {
                                checkBox.Visibility = System.Windows.Visibility.Hidden;
                                // Example: a design assumption with no valid results in the second
                                // stage shows n.a. in column 2 of its row.
                                cellJ.Content = disegna;
                            }
                        }
                    }
                }
            }
        }

        #endregion Methods

        #region Log
        /// <summary>
        /// One static logger for the class, used for the command traces.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(ReportWizardViewModel));
        #endregion Log

    }
}
