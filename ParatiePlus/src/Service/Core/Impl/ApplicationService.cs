/*
 * Keeps application-wide state and the locations of the program's files and registry entries. The
 * registry key is picked from the process name and from the VSP mode that the first read of
 * AppName detects, so AppName must be read before RegKey for VSP runs to use the VSP key.
 * InstallDir, DataFolderPath and the engine locations are read from the local-machine registry on
 * every call, and the folder and catalog path properties are built on top of them. The current
 * stage, design assumption, selection and state setters broadcast SET_CURRENT events through
 * WeakReferenceMessenger, and the constructor registers this instance for the incoming model
 * events. Most state fields are static, so every instance shares them.
 */
#region Using

#region System.IO

using System.IO;

#endregion // System.IO

#region System.Windows

using System.Windows;

#endregion // System.Windows

#region System.Diagnostics

using System.Diagnostics;

#endregion // System.Diagnostics

#region System

using System;

#endregion // System

#region Microsoft.Win32

using Microsoft.Win32;

#endregion // Microsoft.Win32

#region ParatiePlusLocalization

using ParatiePlusLocalization;

#endregion // ParatiePlusLocalization

#region ParatiePlusModel.Model.ModelObject

using ParatiePlusModel.Model.ModelObject;

#endregion // ParatiePlusModel.Model.ModelObject

#region ParatiePlus

using QuaveVia;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlus.Util;

#endregion // ParatiePlus

#region ParatiePlus.TransferObject

using ParatiePlus.TransferObject;

#endregion // ParatiePlus.TransferObject

#region ParatiePlus.Service.Core

using ParatiePlus.Service.Core;

#endregion // ParatiePlus.Service.Core

#endregion // Using

namespace ParatiePlus.Service.Core.Impl
{
    public partial class ApplicationService : IApplicationService
    {
        #region Registry Key Constant Variables

        /// <summary>
        /// Registry value names for the recent-files history. NumHistoryFiles returns the length of
        /// this array and FilePath indexes into it, so the history has five slots, indices 0 to 4.
        /// </summary>
        private String[] RegisrtyKeyValue_Files = new string[] { "Path_File1", "Path_File2", "Path_File3", "Path_File4", "Path_File5" };

        String layoutSerialization = string.Empty;

        /// <summary>
        /// Used both in the registry key paths and in the UserData folder. Constant concatenation
        /// makes _registryKey equal to SOFTWARE\ParatiePlus\26, with the same suffix on the demo
        /// and vsp variants.
        /// </summary>
        private const String AppVersion = "26";
        private const String _registryKey = @"SOFTWARE\ParatiePlus\" + AppVersion;
        private const String _registryKey_demo = @"SOFTWARE\ParatiePlus_demo\" + AppVersion;
        private const String _registryKey_vsp = @"SOFTWARE\ParatiePlus_vsp\" + AppVersion;


        /// <summary>
        /// Value names read under RegKey in the local-machine hive by the registry properties
        /// below. A missing value makes the matching property return null.
        /// </summary>
        private const String RegistryKeyValue_InstallAbsPath = "InstallDir";
        private const String RegistryKeyValue_DataAbsPath = "DataPath";

        private const String RegistryKeyValue_ConfigAbsPath = "DefaultUserConfigPath";

        private const String RegistryKeyValue_ParatieEngineFileLocation = "ParatieEnginePath";
        private const String RegistryKeyValue_SeepageEngineFileLocation = "SeepageEnginePath";

        private const String RegistryKeyValue_CaverEngineFileLocation = "CaverEnginePath";

        private const String RegistryKeyValue_SteelWorldEngineFileLocation = "SteelWorldEnginePath";

        /// <summary>
        /// Value name looked up under RegKey in the current-user hive. UserConfigFolder may also
        /// write it there.
        /// </summary>
        private const String RegistryKeyValue_UserConfigPath = "UserConfigPath";

        #endregion // Registry Key Constant Variables

        #region Application Folder Constant Path

        /// <summary>
        /// Folder and file names relative to DataFolderPath. The path properties join them with a
        /// backslash, and the catalog files are joined under CatalogPath instead.
        /// </summary>
        private const String TemporaryFolderRelativePath = "TemporaryFolder";
        private const String SoilTextureRelativePath = @"Image\TextureSoil";
        private const String VersionRelativePath = @"Version";
        private const String SettingsFileName = @"Settings.xml";
        private const String LogoFileName = @"company";
        private const String SectionsRelativePath = @"Section";
        private const String SeismicDataRelativePath = @"SeismicData";
        private const String CatalogRelativePath = @"Catalog";
        private const String ReportTemplateRelativePath = @"ReportTemplate";
        private const String CatalogRelativeFileName = @"SoilCatalog.xml";
        private const String DocumentationRelativePath = @"Documentation";
        private const String ThirdPartyLicensesRelativePath = @"thirdpartylicenses";
        private const String ThirdPartyLicensesRelativeFilePath = @"licenses.txt";

        private const String SteelMaterialCatalogRelativeFileName = @"SteelMaterialCatalog.xml";
        private const String ConcreteMaterialCatalogRelativeFileName = @"ConcreteMaterialCatalog.xml";
        private const String SteelRebarMaterialCatalogRelativeFileName = @"SteelRebarMaterialCatalog.xml";
        private const String WoodMaterialCatalogRelativeFileName = @"WoodMaterialCatalog.xml";
        private const String UserMaterialCatalogRelativeFileName = @"UserMaterialCatalog.xml";

        private const String BeamSectionsRelativeFileName = @"BeamSections.txt";
        private const String PipeSectionsRelativeFileName = @"PipeSections.txt";
        private const String SheetPileSectionsRelativeFileName = @"SheetPileSections.txt";

        private const String ItalianSeismicDataRelativeFileName = @"spettri2008.txt";
        private const String ItalianIslandsSeismicDataRelativeFileName = @"isole2008.txt";
        private const String ItalianMunicipalityDataRelativeFileName = @"comuni_italiani.txt";

        private const String GeosyntheticsDataRelativeFileName = @"GeosyntheticsCatalog.csv";

        private const String RebarDiameterCatalogForUSFileName = @"RebarDiameterCatalogForUS.xml";
        private const String RebarDiameterCatalogForEUFileName = @"RebarDiameterCatalogForEU.xml";

        private const String StrandDiameterCatalogFileName = @"StrandDiameterCatalog.xml";


        private const String ReportTemplateFileName = @"report_template.odt";


        /// <summary>
        /// Registry value names, not file paths. UserSoilDBPath, UserMaterialDBPath and
        /// UserUsheetDBPath return them unchanged.
        /// </summary>
        private const String RegistryKeyValue_UserSoilDB = "Path_UserSoilDB";
        private const String RegistryKeyValue_UserMaterialDB = "Path_UserMaterialDB";
        private const String RegistryKeyValue_UserUsheetDB = "Path_UserSheetpileDB";

        private const String Flac2DFishFileName = @"FishTank.edat";
        private const String Flac2DRelativePath = @"Flac2D";
        /// <summary>
        /// Public constants, so other classes can use these file names without an instance of the
        /// service.
        /// </summary>
        public const String ProjectFileName = @"proj.xml";
        public const String DataFileName = @"data.xml";
        public const String ReportOptionsFileName = @"report_options.xml";
        public const String EnvelopeSelectionFileName = @"envelope_selection.xml";
        public const String VspResultsFileName = @"vsp_results.xml";
        public const String FiltrationResultsFileName = @"seepage_results.xml";
        public const String VersionFileName = @"version.txt";
        public const String ThumbnailFileName = @"thumb.jpg";
        private const String _projectExtension = @".pplus";


        #endregion // Application Folder Constant Path

        #region Settings Constant

        public const String ViewInfoFileName = @"view_info.xml";

        #endregion // Settings Constant

        #region Private Constant Variables

        private const Double NormalizationDistanceForWaterTableConstant = 3;
        private const Double NormalizationDistanceForResultsConstant = 2;

        #endregion // Private Constant Variables

        #region Private Static Fields

        /// <summary>
        /// Static, so the state is shared by every instance. The State and StateSpring setters are
        /// the only code here that changes them and sends events.
        /// </summary>
        private static StateEnum _state;
        private static StateEnumSpring _stateSpring;

        #endregion // Private Static Fields

        #region IApplicationService Members

        public const String StartUpViewPropertyName = "StartUpView";

        private Boolean _startUpView;
        /// <summary>
        /// If true application start from the startup view. 
        /// </summary>
        public Boolean StartUpView
        {
            get { return _startUpView; }
            set { _startUpView = value; }
        }

        public const String AppNamePropertyName = "AppName";

        private String _appName;
        public String AppName
        {
            get
            {
                // Lazy initialisation keyed on the empty string. The constructor sets _appName to
                // string.Empty, so the first read computes the name and later reads return the
                // cached value.
                if (_appName == string.Empty)
                {
                    _appName = "ParatiePlus";
                    // VSP mode applies when the process name contains "_vsp", or when the JUSTVSP
                    // environment variable equals "YES" in any letter case. For example, "yes"
                    // passes because both sides are upper-cased before comparing.
                    if (Process.GetCurrentProcess().ProcessName.Contains("_vsp")
                        || (   Environment.GetEnvironmentVariable("JUSTVSP") != null
                            && Environment.GetEnvironmentVariable("JUSTVSP").ToUpperInvariant() == "YES"))
                    {
                        _appName += "_vsp";
                        // Side effect that RegKey depends on. Until AppName has been read once,
                        // JustVSP keeps whatever value was set on it, and RegKey will not pick the
                        // vsp key from this check.
                        JustVSP = true;
                    }
                    
                }
                
                return _appName;
            }
        }

        public ParatiePlusModel.Model.ModelObject.GeographicPoint GeographicLocation { get; set; }

        public StateEnum State
        {
            get
            {
                return _state;
            }
            set
            {
                // Sends SET_CURRENT only when the value actually changes. Assigning the same state
                // again is silent.
                if (_state != value)
                {
                    _state = value;
                    logger.Debug("EVENT SND - StateEnum - SET_CURRENT");
                    WeakReferenceMessenger.Default.Send(new Event<StateEnum>(EventType.SET_CURRENT, _state));
                }
            }
        }

        public StateEnumSpring StateSpring
        {
            get
            {
                return _stateSpring;
            }
            set
            {
                // Same change-only rule as State, with a separate event type so listeners of the
                // two state kinds stay independent.
                if (_stateSpring != value)
                {
                    _stateSpring = value;

                    logger.Debug("EVENT SND - StateEnumSpring - SET_CURRENT");
                    WeakReferenceMessenger.Default.Send(new Event<StateEnumSpring>(EventType.SET_CURRENT, _stateSpring));
                }
            }
        }

        public String ProjectExtension
        {
            get
            {
                return _projectExtension;
            }
        }
        private String _versionNumber;
        public String VersionNumber
        {
            get
            {
                return _versionNumber;
            }
            set
            {
                // The flag is recomputed only while it reads false; once it is true, later version
                // changes leave it alone. With the default "26.0.0", EnableForVersion(26, 0) gives
                // true.
                _versionNumber = value;
                if (ParatiePlusModel.Show.ShowVisible.Value == false)
                    ParatiePlusModel.Show.ShowVisible = this.EnableForVersion(26, 0);
            }
        }

        public Int32 MajorVersionNumber
        {
            get
            {
                // Parses the text before the first dot, for example "26.0.0" gives 26. A version
                // with no dot makes Substring get -1 and throw.
                int firstDot = _versionNumber.IndexOf('.');
                return int.Parse(_versionNumber.Substring(0, firstDot));
            }
        }

        public String MajorMinorVersionNumber
        {
            get
            {
                // Needs at least two dots. For "26.1.3", firstDot is 2 and secondDot is 4, so the
                // result is "26.1".
                int firstDot = _versionNumber.IndexOf('.');
                int secondDot = _versionNumber.IndexOf('.', firstDot + 1);

                return _versionNumber.Substring(0, secondDot);
            }
        }

        public Int32 MajorMinorIntVersionNumber
        {
            get
            {
                int firstDot = _versionNumber.IndexOf('.');
                int secondDot = _versionNumber.IndexOf('.', firstDot + 1);

                // Removes the dot from the major.minor text and parses the rest: "26.1.3" gives
                // 261 and "26.10.0" gives 2610.
                return int.Parse(_versionNumber.Substring(0, secondDot).Replace(".", ""));
            }
        }

        public Boolean JustVSP
        {
            get { return _justVSP; }
            set { _justVSP = value; }
        }

        /// <summary>
        /// Compares only the major part. With version "26.0.0", EnableForVersion(25) and
        /// EnableForVersion(26) are true and EnableForVersion(27) is false.
        /// </summary>
        public Boolean EnableForVersion(int version)
        {
            return MajorVersionNumber >= version;
        }

        /// <summary>
        /// A greater major always passes and a smaller major always fails. An equal major passes
        /// only when the minor number is at least subversion, and the patch number is ignored.
        /// </summary>
        public Boolean EnableForVersion(int version, int subversion)
        {
            bool guard = false;
            int vMajor = MajorMinorIntVersionNumber;
            if (MajorVersionNumber > version)
            {
                guard = true;
            }
            else if (MajorVersionNumber == version)
            {
                int firstDot = _versionNumber.IndexOf('.');
                int secondDot = _versionNumber.IndexOf('.', firstDot + 1);

                // Takes the text between the two dots: for "26.1.3", Substring(3, 1) is "1", so
                // EnableForVersion(26, 1) is true and EnableForVersion(26, 2) is false.
                int vSubMinor = int.Parse(_versionNumber.Substring(firstDot + 1, secondDot - firstDot -1).Replace(".", ""));

                if (vSubMinor >= subversion)
                {
                    guard = true;
                }
            }

            return guard;
        }

        private Boolean _justVSP;

        private Boolean _Demo;
        public Boolean Demo
        {
            get
            {
                return _Demo;
            }
            set
            {
                // True when the new value differs from the current one, in either direction.
                var oldDemo = !(_Demo == value);

                // The warning box appears only when demo mode turns on (false to true), and it
                // appears before the field changes.
                if (!_Demo && value)
                    System.Windows.MessageBox.Show(GlobalRes.Warning_Demo, SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                
                _Demo = value;

                // The DEMO_MODE request is sent on every real change, including switching demo
                // mode off. Assigning the same value sends nothing.
                if (oldDemo)
                {
                    var userRequestTO = new ParatiePlus.TransferObject.UserRequestTO(UserRequestTypeEnum.DEMO_MODE);
                    logger.Debug("EVENT SND - UserRequestTO (DEMO_MODE) - MODIFY");
                    WeakReferenceMessenger.Default.Send(new Event<ParatiePlus.TransferObject.UserRequestTO>(EventType.MODIFY, userRequestTO));
                }
            }
        }
        private Int32 _ResultsCounter;
        public Int32 ResultsCounter
        {
            get
            {
                return _ResultsCounter;
            }
            set
            {
                _ResultsCounter = value;
            }
        }


        /// <summary>
        /// Static, shared by all instances. It is set only through the CurrentSelection property.
        /// </summary>
        private static ParatiePlus.TransferObject.CurrentSelection _currentSelection;


        private static ParatiePlus.Settings.Setting _setting;


        #region Show And Print Option

        /// <summary>
        /// Display and print toggles kept as static fields, so every instance of the service sees
        /// the same settings.
        /// </summary>
        private static Boolean _showGrid;

        private static Boolean _showPoint;

        private static Boolean _showSnapPoint;

        private static Boolean _showAnalysisStratigraphy;

        private static Boolean _showAnalysisTopLineForKa;
        private static Boolean _showAnalysisTopLineForKp;

        private static Boolean _showIncrementalResults;

        private static Boolean _showPreviousStage;

        private static Stage _selectedReferenceStage;

        private static Boolean _hideExtraInfo;

        private static Boolean _disableTextures;

        private static Boolean _disableColors;

        private static Boolean _alwaysFitToView;

        private static Boolean _pinGraphsScale;

        private static Boolean _showResultEnvelope;

        private static Boolean _showResultYDisplacement;

        private static Boolean _showResultZDisplacement;

        private static Boolean _showResultBeamMoment;

        private static Boolean _showResultBeamShear;

        private static Boolean _showResultBeamHoopForce;

        private static Boolean _showResultBeamAxial;

        private static Boolean _showResultSlabMoment;

        private static Boolean _showResultSlabShear;

        private static Boolean _showResultOneLegMoment;

        private static Boolean _showResultOneLegShear;

        private static Boolean _showResultAxialLeftLeg;

        private static Boolean _showResultAxialRightLeg;

        private static Boolean _showResultCwallMoment;

        private static Boolean _showResultJointUnitShearForce;

        private static Boolean _showResultJointPlasticDeformation;

        private static Boolean _showResultWire;

        private static Boolean _showResultSlipRestraint;

        private static Boolean _showResultCela;

        private static Boolean _showResulTrus;

        private static Boolean _showResultSlab;

        private static Boolean _showResultSoilSigmav;

        private static Boolean _showResultSoilSigmah;

        private static Boolean _showResultSoilPore;

        private static Boolean _showResultSoilGradient;

        private static Boolean _showResultSoilUstar;

        private static Boolean _showResultSoilSuA;

        private static Boolean _showResultSoilSuP;

        private static Boolean _showResultSoilAppcoheA;

        private static Boolean _showResultSoilAppcoheP;

        private static Boolean _showResultSoilZtau;

        private static Boolean _showResultSoilEvc;

        private static Boolean _showResultSoilEur;

        private static Boolean _showResultSoilEu;

        private static Boolean _showResultSoilKu;

        private static Boolean _showResultSoilKvc;

        private static Boolean _showResultSoilKur;

        private static Boolean _showResultSoilPeq;

        private static Boolean _showResultThrustSummary;

        private static Boolean _showResultTSFMoment;

        private static Boolean _showResultTSFConcrete;

        private static Boolean _showResultTSFRebar;

        private static Boolean _showResultCaverMoment;

        private static Boolean _showResultTSFShear;

        private static Boolean _showResultCrackWidth;

        private static Boolean _showResultRatioMoment;

        private static Boolean _showResultSteelworldCapacity;
        private static SlopeStabilityResults _test_VspResults;

        private static Boolean _showResultRatioShear;

        #region Slope Stability

        private static Boolean _showBoundaryConditions;
        private static Boolean _showSlopeStabilityConditions;
        private static Boolean _showResultSlopeStability;
        private static Boolean _showResultCriticalSurface;
        private static Boolean _showResultCriticalSurfaces;
        private static Boolean _showResultSlopeStabilityFoSContour;


        private static Boolean _showResultSlopeStabilitySliceEiForces;
        private static Boolean _showResultSlopeStabilitySliceXiForces;
        private static Boolean _showResultSlopeStabilityGeoElementResults;
        private static Boolean _showResultSlopeStabilitySliceSmForces;
        private static Boolean _showResultSlopeStabilitySliceNpForces;

        #endregion // Slope Stability

        #region Settlement
        private static Boolean _showResultSettlementKJHH;
        private static Boolean _showResultSettlementPPLUS;
        private static Boolean _showResultSettlementBooneWestland;
        #endregion // Settlement

        #region Seepage

        private static Boolean _showSeepageIsoExcessPressures;
        private static Boolean _showSeepageIsoTotalPressures;
        private static Boolean _showSeepageContourPressures;
        private static Boolean _showSeepageArrows;
        private static Boolean _showSeepageMesh;


        #endregion // Seepage

        #region CaissonIRSpannaRotazione
        private static Boolean _showSpanBucklingResultRatioSum;
        private static Boolean _showSpanLateralBucklingResultRatioSum;
        #endregion // CaissonIRSpannaRotazione

        #region InfoScale

        /// <summary>
        /// Result view information stored as left/right pairs for each result kind. ResetInfoScale
        /// is called whenever the current design assumption changes.
        /// </summary>
        private static ParatieResultViewInfo _paratieResultViewInfoWireL;

        private static ParatieResultViewInfo _paratieResultViewInfoWireR;

        private static ParatieResultViewInfo _paratieResultViewInfoCelaL;
        private static ParatieResultViewInfo _paratieResultViewInfoCelaR;
        private static ParatieResultViewInfo _paratieResultViewInfoAnnularRingL;
        private static ParatieResultViewInfo _paratieResultViewInfoAnnularRingR;
        private static ParatieResultViewInfo _paratieResultViewInfoTrusL;
        private static ParatieResultViewInfo _paratieResultViewInfoTrusR;
        private static ParatieResultViewInfo _paratieResultViewInfoSlabL;
        private static ParatieResultViewInfo _paratieResultViewInfoSlabR;

        #endregion // InfoScale

        #endregion // Show And Print Option

        #endregion // IApplicationService Members

        #region Constructor

        /// <summary>
        /// Runs the initial setup in order: clears the cached name so AppName computes it, sets a
        /// default version so the version properties can parse, then registers for messages and
        /// creates the view info objects.
        /// </summary>
        public ApplicationService()
        {
            layoutSerialization = string.Empty;
            _appName = string.Empty;
            // The version properties need this dotted form with at least two dots. Anything
            // assigned later through VersionNumber must keep that shape.
            _versionNumber = "26.0.0";
            logger.Debug("constructor ApplicationService");

            // Registers this instance once per message type with the weak-reference messenger, so
            // the registration itself does not keep the service alive. Registering the same
            // recipient twice for one message type makes the messenger throw.
            WeakReferenceMessenger.Default.Register<Event<DesignSection>>(this, DesignSectionEventHandler);
            WeakReferenceMessenger.Default.Register<AnalysisEvent<AnalysisMessageTO>>(this, AnalysisEventHandler);
            WeakReferenceMessenger.Default.Register<Event<ParatiePlus.TransferObject.UserRequestTO>>(this, UserEventHndler);
            WeakReferenceMessenger.Default.Register<Event<Project>>(this, ProjectEventHandler);
            WeakReferenceMessenger.Default.Register<Event<ProjectInfo>>(this, ProjectInfoEventHandler);
            WeakReferenceMessenger.Default.Register<Event<Stage>>(this, StageEventHandler);
            WeakReferenceMessenger.Default.Register<Event<DesignAssumption>>(this, DesignAssumptionEventHandler);

            ParatieViewInfo = new ViewInfo();
            ParatieSummaryViewInfo = new SummaryViewInfo();

            // The location is read only when a map service is available. Otherwise
            // GeographicLocation stays null until it is set.
            if (ServiceLocator.MapService != null)
            {
                GeographicLocation = ServiceLocator.MapService.GetLocation();
            }
        }

        #endregion // Constructor

        #region Public Property

        #region Current

        public Stage CurrentStage
        {
            get
            {
                return _currentStage;
            }
            set
            {
                // Null and the current stage are both ignored, so clearing the stage is not
                // possible through this setter and re-selecting the same stage sends nothing.
                if (_currentStage != value && value != null)
                {
                    Boolean oldCS = false;

                    // The design-section comparison needs a previous stage. The very first
                    // assignment therefore sends only the Stage event, not a DesignSection one.
                    if (_currentStage != null)
                    {
                        Int64 idOld = _currentStage.Parent.Id;
                        Int64 idNew = value.Parent.Id;
                        oldCS = (idOld != idNew);
                    }

                    _currentStage = value;

                    // The section event goes out before the stage event, and the field is already
                    // updated. Section listeners therefore see the new stage as current, for
                    // example when a stage in another section with a different parent Id is
                    // chosen.
                    if (oldCS)
                    {
                        logger.Debug("EVENT SND - DesignSection - SET_CURRENT");
                        WeakReferenceMessenger.Default.Send(new Event<DesignSection>(EventType.SET_CURRENT, _currentStage.Parent));
                    }
                    
                    logger.Debug("EVENT SND - Stage - SET_CURRENT");
                    WeakReferenceMessenger.Default.Send(new Event<Stage>(EventType.SET_CURRENT, _currentStage));
                }
            }
        }

        public DesignAssumption CurrentDesignAssumption
        {
            get
            {
                return _currentDesignAssumption;
            }
            set
            {
                if (_currentDesignAssumption != value && value != null)
                {
                    _currentDesignAssumption = value;

                    // The info scale is reset before the event, so listeners reacting to the new
                    // assumption already see the reset scales.
                    ResetInfoScale();

                    logger.Debug("EVENT SND - DesignAssumption - SET_CURRENT");
                    WeakReferenceMessenger.Default.Send(new Event<DesignAssumption>(EventType.SET_CURRENT, _currentDesignAssumption));
                }
            }
        }
        public ParatiePlus.TransferObject.CurrentSelection CurrentSelection
        {
            get
            {
                return _currentSelection;
            }
            set
            {
                // A null selection is stored but no event is sent, so listeners keep their last
                // selection.
                _currentSelection = value;

                if (_currentSelection != null)
                {
                    // Only the log text depends on what is selected. A model object takes
                    // precedence over a generic object, and the event is sent in all three
                    // branches.
                    if (_currentSelection.ModelObject != null)
                    {
                        logger.Debug("EVENT SND - CurrentSelection - SET_CURRENT (ModelObject " + _currentSelection.ModelObject.GetType().Name + " Id:" + _currentSelection.ModelObject.Id.ToString() + ")");
                    }
                    else if (_currentSelection.GenericObject != null)
                    {
                        logger.Debug("EVENT SND - CurrentSelection - SET_CURRENT (GenericObject " + _currentSelection.GenericObject.GetType().Name + " " + _currentSelection.GenericObject.ToString() + ")");
                    }
                    else
                    {
                        logger.Debug("EVENT SND - CurrentSelection - SET_CURRENT (NULL)");
                    }
                    WeakReferenceMessenger.Default.Send(new Event<ParatiePlus.TransferObject.CurrentSelection>(EventType.SET_CURRENT, _currentSelection));
                }
            }
        }

        #endregion // Current

        #region Registry Keys

        public String InstallDir
        {
            get
            {
                // Opened read-only from the local-machine hive on every access; nothing is cached.
                // A missing key is logged, shown in a message box and turned into an empty string.
                var rk = Registry.LocalMachine.OpenSubKey(RegKey);
                if (rk == null)
                {
                    logger.Error("Windows LocalMachine Registry Key " + RegKey + " not found. (looking for InstallDir)");
                    System.Windows.MessageBox.Show("Windows LocalMachine Registry Key " + RegKey + " not found.");
                    return String.Empty;
                }
                // The "as String" cast yields null when the value is absent or is not a string, so
                // callers may get either empty or null.
                String value = rk.GetValue(RegistryKeyValue_InstallAbsPath) as String;
                rk.Close();
                return value;
            }
        }

        /// <summary>
        /// Same lookup pattern as InstallDir, reading the data folder that all the relative data
        /// paths below are built on.
        /// </summary>
        public String DataFolderPath
        {
            get
            {
                var rk = Registry.LocalMachine.OpenSubKey(RegKey);
                if (rk == null)
                {
                    logger.Error("Windows LocalMachine Registry Key " + RegKey + " not found. (looking for DataFolderPath)");
                    System.Windows.MessageBox.Show("Windows LocalMachine Registry Key " + RegKey + " not found.");
                    return String.Empty;
                }
                String value = rk.GetValue(RegistryKeyValue_DataAbsPath) as String;
                rk.Close();
                return value;
            }
        }

        /// <summary>
        /// Same lookup pattern, reading the location of the Paratie engine.
        /// </summary>
        public String ParatieEngineFileLocation
        {
            get
            {
                var rk = Registry.LocalMachine.OpenSubKey(RegKey);
                if (rk == null)
                {
                    logger.Error("Windows LocalMachine Registry Key " + RegKey + " not found. (looking for ParatieEngineFileLocation)");
                    System.Windows.MessageBox.Show("Windows LocalMachine Registry Key " + RegKey + " not found.");
                    return String.Empty;
                }
                String value = rk.GetValue(RegistryKeyValue_ParatieEngineFileLocation) as String;
                rk.Close();
                return value;
            }
        }

        /// <summary>
        /// Same lookup pattern, reading the location of the seepage engine.
        /// </summary>
        public String SeepageEngineFileLocation
        {
            get
            {
                var rk = Registry.LocalMachine.OpenSubKey(RegKey);
                if (rk == null)
                {
                    logger.Error("Windows LocalMachine Registry Key " + RegKey + " not found. (looking for SeepageEngineFileLocation)");
                    System.Windows.MessageBox.Show("Windows LocalMachine Registry Key " + RegKey + " not found.");
                    return String.Empty;
                }
                String value = rk.GetValue(RegistryKeyValue_SeepageEngineFileLocation) as String;
                rk.Close();
                return value;
            }
        }

        /// <summary>
        /// Same lookup pattern, reading the location of the Caver engine.
        /// </summary>
        public String CaverEngineFileLocation
        {
            get
            {
                var rk = Registry.LocalMachine.OpenSubKey(RegKey);
                if (rk == null)
                {
                    logger.Error("Windows LocalMachine Registry Key " + RegKey + " not found. (looking for CaverEngineFileLocation)");
                    System.Windows.MessageBox.Show("Windows LocalMachine Registry Key " + RegKey + " not found.");
                    return String.Empty;
                }
                String value = rk.GetValue(RegistryKeyValue_CaverEngineFileLocation) as String;
                rk.Close();
                return value;
            }
        }

        /// <summary>
        /// Same lookup pattern, reading the location of the SteelWorld engine.
        /// </summary>
        public String SteelWorldEngineFileLocation
        {
            get
            {
                var rk = Registry.LocalMachine.OpenSubKey(RegKey);
                if (rk == null)
                {
                    logger.Error("Windows LocalMachine Registry Key " + RegKey + " not found. (looking for CaverEngineFileLocation)");
                    System.Windows.MessageBox.Show("Windows LocalMachine Registry Key " + RegKey + " not found.");
                    return String.Empty;
                }
                String value = rk.GetValue(RegistryKeyValue_SteelWorldEngineFileLocation) as String;
                rk.Close();
                return value;
            }
        }

        /// <summary>
        /// Same lookup pattern, reading the default configuration folder that DefaultConfigFolder
        /// returns.
        /// </summary>
        public String ConfigFolderPath
        {
            get
            {
                var rk = Registry.LocalMachine.OpenSubKey(RegKey);
                if (rk == null)
                {
                    logger.Error("Windows LocalMachine Registry Key " + RegKey + " not found. (looking for ConfigFolderPath)");
                    System.Windows.MessageBox.Show("Windows LocalMachine Registry Key " + RegKey + " not found.");
                    return String.Empty;
                }
                String value = rk.GetValue(RegistryKeyValue_ConfigAbsPath) as String;
                rk.Close();
                return value;
            }
        }

        public String RegKeyUserConfig
        {
            get
            {
                return RegistryKeyValue_UserConfigPath;
            }
        }

        #endregion // Registry Keys

        #region User
        public String UserData
        {
            get
            {
                // Built fresh on each call from the roaming application data folder, the
                // application name and the version, for example ...\ParatiePlus_vsp\26 in VSP
                // mode.
                return Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\" + AppName + @"\" + AppVersion;
            }
        }

        public String SettingsFile
        {
            get
            {
                return SettingsFileName;
            }
        }

        public String LogoFile
        {
            get
            {
                return LogoFileName;
            }
        }

        public String UserConfigFolder
        {
            get
            {
                // Opened writable in the current-user hive, because the fallback below may store a
                // value.
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(RegKey, true);
                String value = rk.GetValue(RegistryKeyValue_UserConfigPath) as String;
                // When no value is stored, the Config folder under UserData is used, but only if
                // that folder exists. Otherwise the result stays null.
                if (value == null)
                {
                    string defaultFolder = Path.Combine(ServiceLocator.ApplicationService.UserData, @"Config");
                    if (Directory.Exists(defaultFolder))
                    {
                        value = defaultFolder;
                        // Saves the fallback folder in the registry, so later reads find the
                        // stored value directly.
                        rk.SetValue(ServiceLocator.ApplicationService.RegKeyUserConfig, defaultFolder);
                    }
                }
                rk.Close();
                return value;
            }
        }

        public String RegKey
        {
            get
            {
                // A "_demo" process name takes precedence over VSP mode, and the plain key is used
                // when neither applies.
                if (Process.GetCurrentProcess().ProcessName.Contains("_demo"))
                    return _registryKey_demo;
                else if (JustVSP)
                    return _registryKey_vsp;
                else
                    return _registryKey;
            }
        }

        public String UserSoilDBPath
        {
            get
            {
                return RegistryKeyValue_UserSoilDB;
            }
        }

        public String UserMaterialDBPath
        {
            get
            {
                return RegistryKeyValue_UserMaterialDB;
            }
        }

        public String UserUsheetDBPath
        {
            get
            {
                return RegistryKeyValue_UserUsheetDB;
            }
        }

        /// <summary>
        /// Returns the registry value name for history slot i, not a file path. Valid indices are 0
        /// to NumHistoryFiles - 1, and others throw IndexOutOfRangeException.
        /// </summary>
        public String FilePath(int i)
        {
            return RegisrtyKeyValue_Files[i];
        }
        public int NumHistoryFiles { get { return RegisrtyKeyValue_Files.Length; } }

        #endregion // User

        #region Service Path

        public String DefaultConfigFolder
        {
            get
            {
                return ConfigFolderPath;
            }
        }

        public String DefaultTextReader
        {
            get
            {
                return Setting.ExternalTextEditor;
            }
        }

        public String TemporaryFolder
        {
            get
            {
                // Each data path makes a registry read through DataFolderPath. If that returns
                // empty or null, string concatenation gives a rooted-relative path such as
                // \TemporaryFolder.
                return DataFolderPath + @"\" + TemporaryFolderRelativePath;
            }
        }

        public String VersionPath
        {
            get
            {
                return DataFolderPath + @"\" + VersionRelativePath;
            }
        }

        public String VersionFilePath
        {
            get
            {
                // Two levels deep: the data folder, then Version, then version.txt.
                return VersionPath + @"\" + VersionFileName;
            }
        }

        public String SoilTexturePath
        {
            get
            {
                return DataFolderPath + @"\" + SoilTextureRelativePath;
            }
        }

        public String SectionPath
        {
            get
            {
                return DataFolderPath + @"\" + SectionsRelativePath;
            }
        }

        public String SeismicDataPath
        {
            get
            {
                return DataFolderPath + @"\" + SeismicDataRelativePath;
            }
        }

        public String CatalogPath
        {
            get
            {
                return DataFolderPath + @"\" + CatalogRelativePath;
            }
        }

        public String ReportTemplatePath
        {
            get
            {
                return DataFolderPath + @"\" + ReportTemplateRelativePath;
            }
        }

        public String SoilCatalogFilePath
        {
            get
            {
                // Catalog files sit under CatalogPath, so they go one level below the data folder,
                // in Catalog\SoilCatalog.xml.
                return CatalogPath + @"\" + CatalogRelativeFileName;
            }
        }

        public String DocumentationPath
        {
            get
            {
                return DataFolderPath + @"\" + DocumentationRelativePath;
            }
        }

        public String DocumentationFilePath
        {
            get
            {
                return DocumentationPath;
            }
        }

        public String ThirdPartyLicensesPath
        {
            get
            {
                return DataFolderPath + @"\" + ThirdPartyLicensesRelativePath;
            }
        }

        public String ThirdPartyLicensesFilePath
        {
            get
            {
                // Combines the licenses folder under the data folder with the licenses.txt file
                // name.
                return ThirdPartyLicensesPath + @"\" + ThirdPartyLicensesRelativeFilePath;
            }
        }

        public String SteelMaterialFavoritesFilePath
        {
            get
            {
                // The material catalog paths all follow the same rule: the fixed file name is
                // placed under CatalogPath.
                return CatalogPath + @"\" + SteelMaterialCatalogRelativeFileName;
            }
        }

        public String ConcreteMaterialFavoritesFilePath
        {
            get
            {
                return CatalogPath + @"\" + ConcreteMaterialCatalogRelativeFileName;
            }
        }

        public String SteelRebarMaterialFavoritesFilePath
        {
            get
            {
                return CatalogPath + @"\" + SteelRebarMaterialCatalogRelativeFileName;
            }
        }

        public String WoodMaterialFavoritesFilePath
        {
            get
            {
                return CatalogPath + @"\" + WoodMaterialCatalogRelativeFileName;
            }
        }

        public String UserMaterialFavoritesFilePath
        {
            get
            {
                return CatalogPath + @"\" + UserMaterialCatalogRelativeFileName;
            }
        }

        public String RebarDiameterCatalogForUSFilePath
        {
            get
            {
                // The rebar diameter catalogs come as a US file and an EU file in the same catalog
                // folder, and each has its own property.
                return CatalogPath + @"\" + RebarDiameterCatalogForUSFileName;
            }
        }

        public String RebarDiameterCatalogForEUFilePath
        {
            get
            {
                return CatalogPath + @"\" + RebarDiameterCatalogForEUFileName;
            }
        }

        #endregion // Service Path

        #endregion // Public Property
    }
}
