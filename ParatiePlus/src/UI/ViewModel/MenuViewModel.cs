/*
 * Holds the state of a partial WPF view model derived from MvvmlightCompatViewModel: backing
 * fields for bindable values, string constants that carry property names for change notification,
 * and RelayCommand fields for the user actions it exposes. No method appears here. Apart from the
 * undo/redo objects created with the instance, every field is left at its language default: bools
 * start false, enums at their zero value, and lists, strings and commands null. The two static
 * fields are shared by every instance, while all other fields belong to one view model. Regions
 * only group the declarations and do not change how the code compiles or runs.
 */
using QuaveVia;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ActiproSoftware.Windows.Controls.Docking;
using GuiLabs.Undo;
using log4net;
using Microsoft.Win32;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlusLocalization;
using ParatiePlusModel;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.Analysis;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using VerificationModule;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using Clipper2Lib;
using MessageBox = System.Windows.MessageBox;
using Window = System.Windows.Window;

namespace ParatiePlus.UI.ViewModel;

public partial class MenuViewModel : MvvmlightCompatViewModel
{
#region fields
    /// <summary>
    /// Static, so one thread reference is shared by every MenuViewModel instance and outlives the
    /// instance that assigned it; it holds null until something sets it.
    /// </summary>
    private static Thread newWindowThread;
    /// <summary>
    /// Also static, so whatever view is stored here is visible to all instances, and assigning a
    /// new one replaces the value every instance sees.
    /// </summary>
    private static ModalMessageView modalMessageView;

    /// <summary>
    /// Private, so only MenuViewModel's own members can set or clear this flag; the explicit false
    /// is the same value a bool field gets without an initializer.
    /// </summary>
    private bool ChangingCurrentUomSystem = false;
    #region Licensing

    /// <summary>
    /// Public, so other classes can compare it with PropertyChangedEventArgs.PropertyName; the ==
    /// comparison on strings is ordinal and case-sensitive, so the text must match exactly.
    /// </summary>
    public const string ProjectNotNullPropertyName = "ProjectNotNull";
    public const string LicensedPropertyName = "Licensed";

    /// <summary>
    /// No initializer, so it reads false until assigned.
    /// </summary>
    private bool _licensed;


    /// <summary>
    /// Declared without a backing field beside it, unlike Licensed just above.
    /// </summary>
    public const string NotDemoModePropertyName = "NotDemoMode";


    #endregion

    #region Units

    /// <summary>
    /// No initializer creates this list, so it stays null until assigned, and enumerating it before
    /// then throws NullReferenceException.
    /// </summary>
    private List<UomSystemEnum> _uomSystems;
    /// <summary>
    /// Private, unlike the public name constants in the Licensing and Analysis regions, so only
    /// this class can refer to it.
    /// </summary>
    private const string UomSystemsPropertyName = "UomSystems";

    private const string CurrentUomSystemPropertyName = "CurrentUomSystem";
    /// <summary>
    /// A nullable enum, so it can hold no value at all, a state distinct from every UomSystemEnum
    /// member; reading Value while HasValue is false throws InvalidOperationException.
    /// </summary>
    private UomSystemEnum? _currentUomSystem;

    #endregion

    #region Language

    private const string LanguagesPropertyName = "Languages";
    /// <summary>
    /// KeyValuePair is a struct, so the entries themselves are never null, though their Key or
    /// Value strings can be; the list itself is null until assigned.
    /// </summary>
    private List<KeyValuePair<string, string>> _languages;

    /// <summary>
    /// Only the name is declared here; no field for it sits in this region.
    /// </summary>
    private const string CurrentLanguagePropertyName = "CurrentLanguage";

    private const string LocalizedResourcePropertyName = "LocalizedResource";

    //property to trigger the notification
    private const string LicenseResourcePropertyName = "LicenseResource";

    #endregion

    #region Analysis

    public const string AnalysisProblemTypesPropertyName = "AnalysisProblemTypes";
    /// <summary>
    /// Like _uomSystems, this list has no initializer and is null until assigned.
    /// </summary>
    private List<ProblemTypeEnum> _analysisProblemTypes;

    public const string ClayBehaviorTypesPropertyName = "ClayBehaviorTypes";
    /// <summary>
    /// Holds SoilClayBehaviourEnum values; it too starts null, as nothing here fills it.
    /// </summary>
    private List<SoilClayBehaviourEnum> _clayBehaviorTypes;

    public const string AxisymmPropertyName = "Axisymm";
    /// <summary>
    /// Both this flag and _zdofactive below start false.
    /// </summary>
    private bool _axisymm;

    /// <summary>
    /// The text is all lowercase, so any string compared with it must use the same casing, since
    /// ordinal string equality treats z and Z as different.
    /// </summary>
    public const string zdofactivePropertyName = "zdofactive";
    private bool _zdofactive;


    /// <summary>
    /// Three independent flags, each false until set; nothing in these declarations ties their
    /// values to each other.
    /// </summary>
    public const string ThereareslabsPropertyName = "Thereareslabs";
    private bool _thereareslabs;
    public const string TherearebeamsPropertyName = "Therearebeams";
    private bool _therearebeams;
    public const string TherearecwallsPropertyName = "Therearecwalls";
    private bool _therearecwalls;
    /// <summary>
    /// Unlike the three flags above, these three names come with no backing field.
    /// </summary>
    public const string JustVSPPropertyName = "JustVSP";
    public const string VSPavailablePropertyName = "VSPavailable";
    public const string NOTJustVSPPropertyName = "NOTJustVSP";

    #endregion

    #region Seepage

    public const string SeepageActivePropertyName = "SeepageActive";

    /// <summary>
    /// Starts false; a plain bool gives no way to tell an unset flag from one set to false.
    /// </summary>
    private bool _seepageActive;

    #endregion

    #region Sistemi Condivisi

    public const string AnalysisProblemTypePropertyName = "AnalysisProblemType";

    /// <summary>
    /// No initializer, so it starts at the enum's zero value: the ProblemTypeEnum member equal to
    /// 0, or an unnamed 0 if no member has that value.
    /// </summary>
    private ProblemTypeEnum _analysisProblemType;

    public const string CheckSurfacePropertyName = "CheckSurface";

    /// <summary>
    /// bool? gives three states, true, false and null, the same type as a WPF CheckBox's IsChecked,
    /// where null stands for the indeterminate state.
    /// </summary>
    private bool? _checkSurface;

    public const string CheckSurfaceIsTherePropertyName = "CheckSurfaceIsThere";

    /// <summary>
    /// Also bool?, so a test such as if (_checkSurfaceIsThere) does not compile; code must compare
    /// with == true or read GetValueOrDefault().
    /// </summary>
    private bool? _checkSurfaceIsThere;

    /// <summary>
    /// Only the name is declared; no field holding tooltip text accompanies it.
    /// </summary>
    public const string SwitchMonteValleDisabledTooltipPropertyName =
        "SwitchMonteValleDisabledTooltip";

    public const string ClayBehaviorTypePropertyName = "ClayBehaviorType";

    /// <summary>
    /// Like _analysisProblemType, this starts at SoilClayBehaviourEnum's zero value.
    /// </summary>
    private SoilClayBehaviourEnum _clayBehaviorType;

    public const string DesignSectionPropertyName = "DesignSection";

    private DesignSection _designSection;

    public const string DesignAssumptionStatoLimiteStatusPropertyName =
        "DesignAssumptionStatoLimiteStatus";

    /// <summary>
    /// Starts at LimitStateEnum's zero value until assigned.
    /// </summary>
    private LimitStateEnum _designAssumptionStatoLimiteStatus;

    #endregion

    #region Construction Gant

    public const string StagePropertyName = "Stage";

    /// <summary>
    /// No initializer, so it holds Stage's default value until assigned.
    /// </summary>
    private Stage _stage;

    #region StageAmplification

    // Controllo manuale incremento substep di costruzione
    private RelayCommand _subStepIncreaseCommand;

    // Controllo manuale decremento substep di costruzione
    private RelayCommand _subStepDecreaseCommand;

    // incremento effettivo stepOut
    public const string StageSubincrementsPropertyName = "StageSubincrements";
    /// <summary>
    /// Starts at 0; the int field itself puts no bound on the value, so negatives and values up to
    /// int.MaxValue can all be stored.
    /// </summary>
    private int _stageSubincrements;

    #endregion

    #region dig

    //Bottoni scavo/rinterro
    public const string LeftWallButtonCheckedPropertyName = "LeftWallButtonChecked";
    /// <summary>
    /// This flag and _rightWallButtonChecked both start false; the fields alone allow any
    /// combination, including both true at once.
    /// </summary>
    private bool _leftWallButtonChecked;
    public const string RightWallButtonCheckedPropertyName = "RightWallButtonChecked";
    private bool _rightWallButtonChecked;
    public const string TwoWallsPropertyName = "TwoWalls";
    private bool _twoWalls;
    public const string TopLineZNotConstantPropertyName = "TopLineZNotConstant";
    private bool _topLineZNotConstant;
    //Vecchio Qsurcharge
    public const string TopLineTOPropertyName = "TopLineTO";
    private TopLineTO _topLineTO;

    public const string WallAttachedPointTopLinePartLeftZPropertyName =
        "WallAttachedPointTopLinePartLeftZ";

    /// <summary>
    /// Left, Center and Right each get their own PhysicalLength field, so nothing at the field
    /// level keeps the three consistent.
    /// </summary>
    private PhysicalLength _wallAttachedPointTopLinePartLeftZ;
    public const string WallAttachedPointTopLinePartCenterZPropertyName =
        "WallAttachedPointTopLinePartCenterZ";

    private PhysicalLength _wallAttachedPointTopLinePartCenterZ;
    public const string WallAttachedPointTopLinePartRightZPropertyName =
        "WallAttachedPointTopLinePartRightZ";

    private PhysicalLength _wallAttachedPointTopLinePartRightZ;

    #endregion

    #region water

    public const string WaterLineTOPropertyName = "WaterLineTO";

    private WaterTO _waterLineTO;

    public const string WaterLineElevationRightPropertyName = "WaterLineElevationRight";

    /// <summary>
    /// Four elevations, Right, CenterRight, CenterLeft and Left, are stored separately, so nothing
    /// in these fields keeps the two center values equal.
    /// </summary>
    private PhysicalLength _waterLineElevationRight;

    public const string WaterLineElevationCenterRightPropertyName = "WaterLineElevationCenterRight";

    private PhysicalLength _waterLineElevationCenterRight;

    public const string WaterLineElevationCenterLeftPropertyName = "WaterLineElevationCenterLeft";

    private PhysicalLength _waterLineElevationCenterLeft;

    public const string WaterLineElevationLeftPropertyName = "WaterLineElevationLeft";

    private PhysicalLength _waterLineElevationLeft;

    #endregion

    #endregion


    #region Commands

    /// <summary>The <see cref="ActionManager" /> property's name.</summary>
    public const string ActionManagerPropertyName = "ActionManager";
    /// <summary>
    /// Created with the instance, so each MenuViewModel has its own undo history and the field is
    /// non-null from construction onward; GuiLabs.Undo's ActionManager keeps the undo and redo
    /// stacks.
    /// </summary>
    private ActionManager _actionManager = new ActionManager();

    /// <summary>The <see cref="UndoableActions" /> property's name.</summary>
    public const string UndoableActionsPropertyName = "UndoableActions";
    /// <summary>
    /// Initialized to an empty list, so loops and bindings see zero items rather than null before
    /// any action is stored.
    /// </summary>
    private List<ParatiePlusAction> _undoableActions = new List<ParatiePlusAction>();

    /// <summary>The <see cref="RedoableActions" /> property's name.</summary>
    public const string RedoableActionsPropertyName = "RedoableActions";
    /// <summary>
    /// A distinct list object from _undoableActions, so adding to or clearing one leaves the other
    /// unchanged.
    /// </summary>
    private List<ParatiePlusAction> _redoableActions = new List<ParatiePlusAction>();

    #endregion

    #region Seepage Report

    public const string SeepageResultsPresentPropertyName = "SeepageResultsPresent";
    private bool _seepageResultsPresent;

    /// <summary>
    /// Declared with no backing field of its own.
    /// </summary>
    public const string CleanResultsEnabledPropertyName = "CleanResultsEnabled";

    public const string SlopeStabilityEnabledPropertyName = "SlopeStabilityEnabled";
    /// <summary>
    /// Placed in the Seepage Report region; regions are only labels, so this does not group it with
    /// anything at run time.
    /// </summary>
    private bool _slopeStabilityEnabled;

    #endregion

    #region SlopeStability Report

    public const string SlopeStabilityResultsPresentPropertyName = "SlopeStabilityResultsPresent";
    private bool _slopeStabilityResultsPresent;

    public const string SlopeStabilityNextFSPresentPropertyName = "SlopeStabilityNextFSPresent";
    /// <summary>
    /// The Next and Previous flags are set independently, so both, one, or neither can be true at
    /// the same time.
    /// </summary>
    private bool _slopeStabilityNextFSPresent;

    /// <summary>
    /// No initializer, so it holds its type's default until a view is assigned, and code reusing it
    /// must handle that unset case.
    /// </summary>
    private SlopeStabilityCriticalSurfacesSummaryView _SlopeStabilityCriticalSurfacesSummaryView;

    public const string SlopeStabilitySetReportPropertyName = "SlopeStabilitySetReport";
    private bool _slopeStabilitySetReport;

    public const string SlopeStabilityPreviousFSPresentPropertyName = "SlopeStabilityPreviousFSPresent";
    private bool _slopeStabilityPreviousFSPresent;
    public const string SlopeStabilitySliceForcesAvailablePropertyName = "SlopeStabilitySliceForcesAvailable";
    /// <summary>
    /// Slice forces and Xi slice forces have separate flags, so one can be available while the
    /// other is not.
    /// </summary>
    private bool _slopeStabilitySliceForcesAvailable;

    public const string SlopeStabilitySliceXiForcesAvailablePropertyName = "SlopeStabilitySliceXiForcesAvailable";
    private bool _slopeStabilitySliceXiForcesAvailable;

    public const string SlopeStabilityResultsFoSContourAvailablePropertyName = "SlopeStabilityResultsFoSContourAvailable";
    private bool _slopeStabilityResultsFoSContourAvailable;


    /// <summary>
    /// Assigning null here makes clear that no settings object exists at construction; it equals
    /// the default for a reference field.
    /// </summary>
    private SlopeStabilityAnalysisProperty _slopeStabilityAnalysisProperty = null;
    #endregion

    #region Stage Report

    /// <summary>
    /// Only the name is declared; no field is stored for it.
    /// </summary>
    public const string ImportDXFEnabledPropertyName = "ImportDXFEnabled";
    #endregion


    #region Commands

    /// <summary>
    /// Every RelayCommand field from here on has no initializer, so each is null until assigned.
    /// CommunityToolkit's RelayCommand wraps an Action plus an optional Func&lt;bool&gt; for
    /// CanExecute, and calling NotifyCanExecuteChanged makes bound controls ask again.
    /// </summary>
    private RelayCommand _projectInfoCommand;
    #region Project
    #region New
    private RelayCommand _undoCommand;
    private RelayCommand _redoCommand;
    private RelayCommand _newProjectCommand;
    private RelayCommand _newSlopeStabilityProjectCommand;
    private RelayCommand _newRetainingWallProjectCommand;
    private RelayCommand _importProjectFromDXFCommand;
    #endregion
    #region Open
    private RelayCommand _openProjectCommand;
    private RelayCommand _closeProjectCommand;
    private RelayCommand _runTestCommand;
    private RelayCommand _tokboApiCommand;
    #endregion
    #region Save
    /// <summary>
    /// Four save commands, each a separate object, so enabling or disabling one leaves the others
    /// as they are.
    /// </summary>
    private RelayCommand _saveOnlyWithResultsProjectCommand;
    private RelayCommand _saveOnlyProjectCommand;
    private RelayCommand _saveProjectCommand;
    private RelayCommand _saveProjectWithResultsCommand;
    #endregion
    #endregion
    private RelayCommand _showCreditsCommand;
    private RelayCommand _showAlwaysGridResultCommand;
    private RelayCommand _showMaxMinOnGraphCommand;
    #region Report
    /// <summary>
    /// The report command and the open-folder command are separate objects, each with its own
    /// CanExecute.
    /// </summary>
    private RelayCommand _reportCommand;
    private RelayCommand _openReportFolderCommand;
    #endregion
    #region Define
    #region Soil Data
    /// <summary>
    /// Three soil data command fields; none is created here.
    /// </summary>
    private RelayCommand _soilPropertyCommand;
    private RelayCommand _stratigraphyPropertyCommand;
    private RelayCommand _materialPropertyCommand;
    #endregion
    #region Structures
    /// <summary>
    /// Six section property command fields, each null until assigned.
    /// </summary>
    private RelayCommand _wallSectionPropertyCommand;
    private RelayCommand _combinedWallSectionPropertyCommand;
    private RelayCommand _tieBackSectionPropertyCommand;
    private RelayCommand _walerSectionPropertyCommand;
    private RelayCommand _annularRingSectionPropertyCommand;
    private RelayCommand _designSectionPropertyCommand;

    #endregion
    #endregion
    #region Construction Stage
    /// <summary>
    /// Two separate toggle commands, so each can be enabled on its own.
    /// </summary>
    private RelayCommand _toggleLeftWallCommand;
    private RelayCommand _toggleRightWallCommand;
    #endregion
    #region Construction Gant
    private RelayCommand _addStageCommand;
    /// <summary>
    /// These fields use an uppercase letter after the underscore; C# identifiers are
    /// case-sensitive, so _insertStageCommand would be a different field.
    /// </summary>
    private RelayCommand _InsertStageCommand;
    private RelayCommand _RenameStageCommand;
    private RelayCommand _RenameAllStageCommand;
    private RelayCommand _DeleteStageCommand;
    #endregion
    #region Define
    #region Structure
    ///// <summary>Funzioni di definizione dati strutturali /// </summary>
    private RelayCommand _addWallElementCommand;
    /// <summary>
    /// Fifteen structure commands are declared from here through _addAnnularRingCommand, each its
    /// own object.
    /// </summary>
    private RelayCommand _addCombinedWallElementCommand;
    private RelayCommand _addLongitReinfGroupCommand;
    private RelayCommand _addTieBackCommand;
    private RelayCommand _addTieBack4VSPCommand;
    private RelayCommand _addTieBackOnGeopileCommand;
    private RelayCommand _addGeogridCommand;
    private RelayCommand _addGeogridSingleCommand;
    private RelayCommand _addGeopileCommand;
    private RelayCommand _addStrutCommand;
    private RelayCommand _addRakerCommand;
    private RelayCommand _addSlabCommand;
    private RelayCommand _addFixedSupportCommand;
    private RelayCommand _addSlipRestraintCommand;
    private RelayCommand _addSpringSupportCommand;
    private RelayCommand _addAnnularRingCommand;
    #endregion
    #region Surcharges
    /// <summary>
    /// Seven surcharge and load command fields, none created here.
    /// </summary>
    private RelayCommand _addSurfaceSurchargesCommand;
    private RelayCommand _addSurfaceConcLoadCommand;
    private RelayCommand _addWallSurchargesCommand;
    private RelayCommand _addWallLineLoadCommand;
    private RelayCommand _addBuilding3DCommand;
    private RelayCommand _addFooting3DCommand;
    private RelayCommand _addAreaLoad3DCommand;

    #endregion
    #region Soil Dependent Data
    /// <summary>
    /// _tabella and _gant do not end in Command, but they are RelayCommand fields like the rest and
    /// also start null.
    /// </summary>
    private RelayCommand _tabella;
    private RelayCommand _gant;
    private RelayCommand _showSoilLayerStageDependentDataViewCommand;
    private RelayCommand _showMaterialStageDependentDataViewCommand;
    #endregion
    #endregion
    #region Construction
    #region Dig
    /// <summary>
    /// Two view commands followed by three Up/Down pairs for Left, Center and Right; each of the
    /// eight is a separate command.
    /// </summary>
    private RelayCommand _showZcutViewCommand;
    private RelayCommand _showDredViewCommand;
    private RelayCommand _leftExcavUpCommand;
    private RelayCommand _leftExcavDownCommand;
    private RelayCommand _centerExcavUpCommand;
    private RelayCommand _centerExcavDownCommand;
    private RelayCommand _rightExcavUpCommand;
    private RelayCommand _rightExcavDownCommand;
    #endregion
    #region Water
    /// <summary>
    /// Eight water-level commands form Up/Down pairs for Left, CenterLeft, CenterRight and Right,
    /// each with its own CanExecute.
    /// </summary>
    private RelayCommand _leftWaterLevelUpCommand;
    private RelayCommand _leftWaterLevelDownCommand;
    private RelayCommand _centerLeftWateLevelUpCommand;
    private RelayCommand _centerRightWateLevelUpCommand;
    private RelayCommand _centerLeftWaterLevelDownCommand;
    private RelayCommand _centerRightWaterLevelDownCommand;
    private RelayCommand _rightWaterLevelUpCommand;
    private RelayCommand _rightWaterLevelDownCommand;
    private RelayCommand _toggleSameMiddleWaterLineElevationCommand;
    private RelayCommand _showWaterViewCommand;


    #endregion
    #region Qsurcharges
    private RelayCommand _showSurchargesViewCommand;

    //DISEGNI
    private RelayCommand _drawWaterLineCommand;
    /// <summary>
    /// Drawing commands are declared in the Qsurcharges region; the region does not affect how they
    /// behave.
    /// </summary>
    private RelayCommand _drawSlopeSurfaceCommand;
    private RelayCommand _addWellPointCommand;
    private RelayCommand _drawSoilLayerCommand;

    private RelayCommand _drawLensCommand;

    #endregion
    #endregion
    #region Tools
    #region Seismic
    /// <summary>
    /// Two seismic command fields, each null until assigned.
    /// </summary>
    private RelayCommand _seismicOptionsCommand;
    private RelayCommand _seismicOptCulvertCommand;
    #endregion Seismic
    #region Seepage Calc
    /// <summary>
    /// Eight seepage command fields, each its own object.
    /// </summary>
    private RelayCommand _seepageTestCommand;
    private RelayCommand _freaticPropertyCommand;
    private RelayCommand _freaticAnalysisCommand;
    private RelayCommand _showBoundaryConditionsCommand;
    private RelayCommand _addFluxViewPortCommand;
    private RelayCommand _addPressureInspectorCommand;
    private RelayCommand _addPipingInspectorCommand;
    private RelayCommand _exportSeepageResultsCommand;
    #endregion
    #region Slope Stability Calc
    /// <summary>
    /// Seventeen slope stability command fields follow, through
    /// _slopeStabilityShowGeoElementResultsCommand, each null until assigned.
    /// </summary>
    private RelayCommand _slopeStabilityPropertiesCommand;
    private RelayCommand _slopeStabilityShowConditionsCommand;
    private RelayCommand _slopeStabilityRunAnalysisCommand;
    private RelayCommand _slopeStabilityRunAnalysisAllCommand;
    private RelayCommand _slopeStabilityShowCriticalSurfaceResultsCommand;
    private RelayCommand _slopeStabilitySetCurrentForReportCommand;
    private RelayCommand _slopeStabilityShowNextCriticalSurfaceResultsCommand;
    private RelayCommand _slopeStabilityShowPreviousCriticalSurfaceResultsCommand;
    private RelayCommand _slopeStabilityShowCriticalSurfacesSummaryCommand;
    private RelayCommand _slopeStabilityShowFiltersCommand;
    private RelayCommand _slopeStabilityShowCriticalSurfacesCommand;
    private RelayCommand _slopeStabilityShowFoSContourCommand;
    private RelayCommand _slopeStabilityShowSliceEiForcesCommand;
    private RelayCommand _slopeStabilityShowSliceXiForcesCommand;
    private RelayCommand _slopeStabilityShowSliceNpForcesCommand;
    private RelayCommand _slopeStabilityShowSliceSmForcesCommand;
    private RelayCommand _slopeStabilityShowGeoElementResultsCommand;
    #endregion
    /// <summary>Tabella Moduli per il terreno /// </summary>
    private RelayCommand _soilSummaryTableShowCommand;
    /// <summary>
    /// These two analysis and design-assumption commands sit after the soil summary table command;
    /// _designAssumption has no Command suffix.
    /// </summary>
    private RelayCommand _analysisPropertiesCommand;
    private RelayCommand _designAssumption;

    /// <summary>
    /// Three commands whose names begin with _openParatie, each separate.
    /// </summary>
    private RelayCommand _openParatieInputCommand;
    private RelayCommand _openParatieOutputCommand;
    private RelayCommand _openParatieFolderCommand;
    private RelayCommand _showAnalysisStratigraphyCommand;
    private RelayCommand _showAnalysisTopLineForKaCommand;
    private RelayCommand _showAnalysisTopLineForKpCommand;
    
    #endregion
    #region Settings
    /// <summary>
    /// Three settings command fields, none created here.
    /// </summary>
    private RelayCommand _designPropertiesCommand;
    private RelayCommand _fitToViewCommand;
    private RelayCommand _settingsCommand;


    #endregion
    #region Screenshot
    /// <summary>
    /// Three screenshot commands kept apart, so each can be enabled independently.
    /// </summary>
    private RelayCommand _takeScreenshotCommand;
    private RelayCommand _printScreenshotCommand;
    private RelayCommand _reportScreenshotCommand;
    #endregion
    #region View
    /// <summary>
    /// Nine view command fields, each null until assigned.
    /// </summary>
    private RelayCommand _showGridCommand;
    private RelayCommand _alwaysFitToViewCommand;
    private RelayCommand _pinGraphsScaleCommand;
    private RelayCommand _showPointCommand;
    private RelayCommand _showSnapPointCommand;
    private RelayCommand _showZoom1_1Command;
    private RelayCommand _hideExtraInfoCommand;
    private RelayCommand _resetViewCommand;
    private RelayCommand _resetViewInfoCommand;

    /// <summary>
    /// Four measuring and leader commands, each a distinct object.
    /// </summary>
    private RelayCommand _createHorizontalMeasureCommand;
    private RelayCommand _createVerticalMeasureCommand;
    private RelayCommand _createMeasureCommand;
    private RelayCommand _createLeaderCommand;

    /// <summary>
    /// Five detail, texture and color commands, each with its own CanExecute.
    /// </summary>
    private RelayCommand _addDetailsCommand;
    private RelayCommand _addCageDetailsCommand;
    private RelayCommand _removeDetailsCommand;
    private RelayCommand _disableTexturesCommand;
    private RelayCommand _disableColorsCommand;

    #endregion
    #region Help
    /// <summary>
    /// Seven help command fields, none created here.
    /// </summary>
    private RelayCommand _viewHelpCommand;
    private RelayCommand _viewManualsCommand;
    private RelayCommand _viewCertificatesCommand;
    private RelayCommand _viewExamplesCommand;
    private RelayCommand _showKaKpEstimatorCommand;
    private RelayCommand _showGeopileEstimatorCommand;
    private RelayCommand _showLicenseCommand;
    #endregion

    #region Evinvelopes

    /// <summary>
    /// Private, unlike the public name constants in the Analysis region, so other classes cannot
    /// refer to it.
    /// </summary>
    private const string IncrementalResultsPropertyName =
        "IncrementalResults";

    private bool _incrementalResults;

    // Determina se l'analisi risultati incrementali ë abilitata
    private const string IsIncrementalResultsEnabledPropertyName =
        "IsIncrementalResultsEnabled";

    /// <summary>
    /// Stored apart from _incrementalResults, so the results flag can be true while this enabled
    /// flag is false.
    /// </summary>
    private bool _isIncrementalResultsEnabled;

    private const string ShowEnvelopeResultsPropertyName =
        "ShowEnvelopeResults";

    private bool _showEnvelopeResults;

    // Determina se il tool tip i abilitato
    private const string IsShowEnvelopesToolTipEnabledPropertyName =
        "IsShowEnvelopesToolTipEnabled";

    /// <summary>
    /// Starts false, independent of _showEnvelopeResults.
    /// </summary>
    private bool _isShowEnvelopesToolTipEnabled;

    // Messaggio con cui il tool tip comunica l'eventuale impossibilitˆ
    // di mostrare gli inviluppi
    private const string EnvelopeDisabledToolTipMessagePropertyName =
        "EnvelopeDisabledToolTipMessage";

    /// <summary>
    /// String fields default to null, not to an empty string, so code reading the message must
    /// handle null.
    /// </summary>
    private string _envelopeDisabledToolTipMessage;

    private const string PreviousStagePropertyName = "PreviousStage";

    /// <summary>
    /// A bool despite its name, starting false.
    /// </summary>
    private bool _previousStage;

    /// <summary>
    /// This name and PossibleStagesPropertyName below have no stored field here.
    /// </summary>
    private const string ReferenceStagePropertyName = "ReferenceStage";

    private const string PossibleStagesPropertyName = "PossibleStages";

    #endregion

    #region Results

    /// <summary>
    /// Its own command object, separate from the show-result commands below.
    /// </summary>
    private RelayCommand _cleanResultsCommand;

    #region Show Result

    #region Wall

    /// <summary>
    /// Sixteen wall result commands follow, through _showResultWireCommand, each null until
    /// assigned.
    /// </summary>
    private RelayCommand _showResultDisplacementCommand;
    private RelayCommand _showResultZDisplacementCommand;
    private RelayCommand _showResultBeamMomentCommand;
    private RelayCommand _showResultBeamShearCommand;
    private RelayCommand _showResultBeamAxialCommand;
    private RelayCommand _showResultBeamHoopForceCommand;
    private RelayCommand _showResultSlabMomentCommand;
    private RelayCommand _showResultSlabShearCommand;
    private RelayCommand _showResultOneLegMomentCommand;
    private RelayCommand _showResultOneLegShearCommand;
    private RelayCommand _showResultAxialLeftLegCommand;
    private RelayCommand _showResultAxialRightLegCommand;
    private RelayCommand _showResultCwallMomentCommand;
    private RelayCommand _showResultJointUnitShearForceCommand;
    private RelayCommand _showResultJointPlasticDeformationCommand;
    private RelayCommand _showResultWireCommand;

    #endregion

    #region Soil
    /// <summary>
    /// Seventeen soil result commands follow, through _showResultSoilPeqCommand, each a separate
    /// object.
    /// </summary>
    private RelayCommand _showResultSoilSigmavCommand;
    private RelayCommand _showResultSoilSigmahCommand;
    private RelayCommand _showResultSoilPoreCommand;
    private RelayCommand _showResultSoilGradientCommand;
    private RelayCommand _showResultSoilUstarCommand;
    private RelayCommand _showResultSoilSuACommand;
    private RelayCommand _showResultSoilSuPCommand;
    private RelayCommand _showResultSoilAppcoheACommand;
    private RelayCommand _showResultSoilAppcohePCommand;
    private RelayCommand _showResultSoilZtauCommand;
    private RelayCommand _showResultSoilEvcCommand;
    private RelayCommand _showResultSoilEurCommand;
    private RelayCommand _showResultSoilKvcCommand;
    private RelayCommand _showResultSoilKurCommand;
    private RelayCommand _showResultSoilEuCommand;
    private RelayCommand _showResultSoilKuCommand;
    private RelayCommand _showResultSoilPeqCommand;

    #endregion

    #region Pseudo 3D

    /// <summary>
    /// Four commands share the _ShowSurfaceSettlementEvalCommand prefix and differ only by suffix;
    /// each is its own object.
    /// </summary>
    private RelayCommand _ShowSurfaceSettlementEvalCommandSettings;
    private RelayCommand _ShowSurfaceSettlementEvalCommandPPLUS;
    private RelayCommand _ShowSurfaceSettlementEvalCommandBooneWestland;
    private RelayCommand _ShowSurfaceSettlementEvalCommandKJHH;

    #endregion

    #region ANALISI DI APPROFONDIMENT / eFESA



    #endregion

    #region xy plots

    /// <summary>
    /// Four plot and summary command fields, none created here.
    /// </summary>
    private RelayCommand _showResultSummaryforThisDAcommand;
    private RelayCommand _showResultSummaryforAllDAcommands;
    private RelayCommand _showResultSummaryforAllDAPlusSummarycommands;
    private RelayCommand _showXYPlotsCommand;

    #endregion

    #region Summaries

    /// <summary>
    /// A single summary command field, null until assigned.
    /// </summary>
    private RelayCommand _showResultThrustSummaryCommand;

    #endregion

    #region Reinforced Concrete
    /// <summary>
    /// These result fields have no Command suffix but are RelayCommand fields like the others and
    /// start null.
    /// </summary>
    private RelayCommand _showResultTSFMoment;
    private RelayCommand _showResultTSFConcrete;
    private RelayCommand _showResultTSFRebar;
    private RelayCommand _showResultTSFShear;
    private RelayCommand _showResultCrackWidth;
    private RelayCommand _showResultCaverCapacityCommand;
    private RelayCommand _showResultRCDomainsCommand;
    private RelayCommand _showResultRatioMomentCommand;
    private RelayCommand _showResultRatioShearCommand;


    /// <summary>
    /// Steel Wall capacity results
    /// </summary>
    private RelayCommand _showResultStlwCapacityCommand;

    /// <summary>
    /// Two buckling ratio commands, separate from the steel wall capacity command above.
    /// </summary>
    private RelayCommand _showResultSpanBucklingRatioCommand;
    private RelayCommand _showResultSpanLateralBucklingRatioCommand;

    #endregion
    #region Verification

    /// <summary>
    /// Three verification command fields, each its own object.
    /// </summary>
    private RelayCommand _showTiebackVerificationCommand;
    private RelayCommand _showStructuralElementVerificationCommand;
    private RelayCommand _showTiebackVerificationEnvelopeCommand;

    #endregion

    #endregion

    #region Envelopes
    /// <summary>
    /// Two envelope commands, each with its own CanExecute.
    /// </summary>
    private RelayCommand _toggleIsActiveEnvelopesCommand;
    private RelayCommand _choiceEnvelopeCommand;
    #endregion

    #region Verification


    #endregion

    #region Pressures

    /// <summary>
    /// Total and excess pressure commands are separate objects.
    /// </summary>
    private RelayCommand _showIsoTotalPressuresCommand;
    private RelayCommand _showIsoExcessPressuresCommand;

    /// <summary>
    /// Contour and arrow commands are declared separately, so each can be enabled on its own.
    /// </summary>
    private RelayCommand _showContourPressuresCommand;
    private RelayCommand _showArrowsCommand;

    /// <summary>
    /// The mesh command field is null until assigned.
    /// </summary>
    private RelayCommand _showMeshCommand;

    /// <summary>
    /// Declared in the Pressures region; the region has no effect on it.
    /// </summary>
    private RelayCommand _openScreenshotCommand;
    #endregion
    #endregion
    #endregion
    #endregion
}
