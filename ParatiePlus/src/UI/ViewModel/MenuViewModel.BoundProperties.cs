/*
 * Exposes the menu ribbon's bindable state. This includes flags read once from the application and
 * license services when the view model is built, the unit system and language, analysis and clay
 * options, the selected stage and its sub-increments, and ground-line and water-line elevations.
 * Several setters store the value through the base class Set and then register an action with
 * CommandManager, so edits reach the model through that request path rather than being written
 * directly. ChangingCurrentUomSystem is true only while a unit change is being registered, and
 * during that window the ground-line setters send no modify requests of their own. CheckSurface
 * and CheckSurfaceIsThere compute their answer from the current stage on first read and keep it
 * until replaced.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using log4net;
using ActiproSoftware.Windows.Controls.Ribbon;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Command;
using ParatiePlusModel.Model.Analysis;
using System.Collections.ObjectModel;
using ParatiePlusModel.Model;
using ParatiePlusLocalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
#endregion

namespace ParatiePlus.UI.ViewModel
{
    public partial class MenuViewModel : MvvmlightCompatViewModel
    {
        private bool _projectNotNull = true;
        /// <summary>
        /// Demo, JustVSP, hardware-key and module flags are read from the services once, when the
        /// instance is created; later changes in those services only show up if a setter is called.
        /// </summary>
        private bool _notDemoMode = !(ServiceLocator.ApplicationService.Demo);
        private KeyValuePair<string, string> _currentLanguage = LanguageHandler.GetDefaultLanguage();
        private MenuRes _localizedResource = new MenuRes();
        private LicenseRes _licenseResource = new LicenseRes();
        private bool _justVSP = ServiceLocator.ApplicationService.JustVSP;
        private bool _hardwareKey = ServiceLocator.UsbKeyLicenseService.HardwareKeyPresent();
        /// <summary>
        /// CheckModule is asked about a numbered module; the same call with a different number
        /// fills _seepageAvailable below.
        /// </summary>
        private bool _vSPavailable = ServiceLocator.UsbKeyLicenseService.CheckModule(13);
        private bool _nOTjustVSP = !(ServiceLocator.ApplicationService.JustVSP);
        private bool _seepageAvailable = ServiceLocator.UsbKeyLicenseService.CheckModule(10);
        private string _switchMonteValleDisabledTooltip = String.Empty;
        /// <summary>
        /// Nullable so that a third, unset state is possible besides true and false.
        /// </summary>
        private bool? _cleanResultsEnabled = false;
        private bool _importDXFEnabled = ServiceLocator.ApplicationService.EnableForVersion((int)ParatiePlusModel.Model.FunctionalityEnum.ImportDxf) && ServiceLocator.UsbKeyLicenseService.IsLicensed();
        /// <summary>
        /// Captures the reference stage selected at construction time; it does not follow later
        /// selections by itself.
        /// </summary>
        private Stage _referenceStage = ServiceLocator.ApplicationService.SelectedReferenceStage;
        private ObservableCollection<Stage> _possibleStages = new ObservableCollection<Stage>();

        /// <summary>
        /// Initializes a new instance of the MenuViewModel class.
        /// </summary>
        public MenuViewModel()
        {
            // Init runs before EventsRegistration, so initial state exists before any event
            // handler can fire.
            Init();
            EventsRegistration();
        }

        #region Binded properties

        MenuView _menuView;
        public MenuView View { get => _menuView; set => _menuView = value; }
        public bool ProjectNotNull
        {
            get
            {
                return _projectNotNull;
            }
            set
            {
                // The explicit raise after Set sends a ProjectNotNull notification on every
                // assignment, including one that leaves the value unchanged.
                Set<bool>(ProjectNotNullPropertyName, ref _projectNotNull, value);
                this.RaisePropertyChanged(ProjectNotNullPropertyName);
            }
        }
        public bool Licensed
        {
            get
            {
                // Each read re-queries the license service and overwrites the field, so a value
                // assigned through the setter lasts only until the next get.
                _licensed = ServiceLocator.UsbKeyLicenseService.IsLicensed();
                return _licensed;
            }
            set
            {
                Set<bool>(LicensedPropertyName, ref _licensed, value);
            }
        }
        public bool NotDemoMode
        {
            get
            {
                return _notDemoMode;
            }
            set
            {
                Set<bool>(NotDemoModePropertyName, ref _notDemoMode, value);
            }
        }
        public List<UomSystemEnum> UomSystems
        {
            get { return _uomSystems; }
            set
            {
                Set<List<UomSystemEnum>>(UomSystemsPropertyName, ref _uomSystems, value);
            }
        }
        public UomSystemEnum? CurrentUomSystem
        {
            get
            {
                // Lazy first read: the unit system comes from the model environment, and the
                // formula tolerance and Clipper2 precision are set to match it once, on that first
                // read only.
                if (_currentUomSystem == null)
                {
                    _currentUomSystem = ParatiePlusModel.Model.Environment.CurrentUomSystem;
                    FormulasLibrary.FormulasLibrary.SetTolerance((UomSystemEnum)_currentUomSystem);
                    ParatiePlusModelAnalyzer.ModelAnalyzerConstants.SetPrecisionForClipper2((UomSystemEnum)_currentUomSystem);
                }
                return _currentUomSystem;
            }
            set
            {
                // Reads PreviousUomSystem and discards the result; any effect comes only from that
                // getter.
                _ = ParatiePlusModel.Model.Environment.PreviousUomSystem;
                // A null or unchanged selection is ignored, so rebinding the same value registers
                // nothing.
                if (value != null && value != _currentUomSystem)
                {
                    // While this flag is true, the ground-line Z setters below only update their
                    // bound value and skip ModifyTopLinePart*, so the unit conversion is not mixed
                    // with separate elevation edits.
                    ChangingCurrentUomSystem = true;
                    logger.Info("Changing UOM System to " + value);

                    if (ServiceLocator.ApplicationService.CurrentStage != null)
                    {
                        DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
                        DesignAssumption designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                        
                        // Controlla se gli analisi o filtrazioni sono valide se viene cambiato cliccando sul combobox (questo metodo da MenuView)
                        if ((ServiceLocator.AnalysisService.AreValidAnalysisResultsPresent(designSection, designAssumption)) 
                            || (ServiceLocator.FiltrationService.ArePresentResultsInProject())
                            || ServiceLocator.SlopeStabilityService.AreResultsPresentInProject())
                        {
                            string messageBoxContent = SystemErrorsRes.AnalysisInvalidationAction_Message;
                            string messageBoxTitle = SystemErrorsRes.AnalysisInvalidationAction_Caption;
                            MessageBox.Show(messageBoxContent, messageBoxTitle, MessageBoxButton.OK);
                            // Results are invalidated before the unit action is registered, so
                            // they are already marked invalid when the conversion runs.
                            ServiceLocator.AnalysisService.InvalidateAnalysisResults(designSection, true);
                        }

                        CommandManager.RegisterActionRequest(new ModifyProjectUomAction((UomSystemEnum)value));
                    }
                    else
                    {
                        // Without a current stage there is no design section to check, so the unit
                        // action is registered straight away.
                        CommandManager.RegisterActionRequest(new ModifyProjectUomAction((UomSystemEnum)value));
                    }
                    ChangingCurrentUomSystem = false;
                    logger.Info("Changed UOM System to " + value);
                }
            }
        }
        public List<KeyValuePair<string, string>> Languages
        {
            get { return _languages; }
            set
            {
                Set<List<KeyValuePair<string, string>>>(LanguagesPropertyName, ref _languages, value);
            }
        }
        public KeyValuePair<string, string> CurrentLanguage
        {
            get
            {
                return _currentLanguage;
            }
            set
            {
                // Only the Key is compared: a pair with the same key and a different display value
                // is ignored and SetLanguage is not called again.
                if (_currentLanguage.Key != value.Key)
                {
                    Set<KeyValuePair<string, string>>(CurrentLanguagePropertyName, ref _currentLanguage, value);
                    ServiceLocator.ApplicationService.SetLanguage(value);
                }
            }
        }
        public MenuRes LocalizedResource
        {
            get
            {
                return _localizedResource;
            }
            set
            {
                Set<MenuRes>(LocalizedResourcePropertyName, ref _localizedResource, value);
            }
        }
        public LicenseRes LicenseResource
        {
            get
            {
                return _licenseResource;
            }
            set
            {
                Set<LicenseRes>(LicenseResourcePropertyName, ref _licenseResource, value);
            }
        }
        public List<ProblemTypeEnum> AnalysisProblemTypes
        {
            get { return _analysisProblemTypes; }
            set
            {
                Set<List<ProblemTypeEnum>>(AnalysisProblemTypesPropertyName, ref _analysisProblemTypes, value);
            }
        }
        public List<SoilClayBehaviourEnum> ClayBehaviorTypes
        {
            get { return _clayBehaviorTypes; }
            set
            {
                Set<List<SoilClayBehaviourEnum>>(ClayBehaviorTypesPropertyName, ref _clayBehaviorTypes, value);
                // Raises a notification whose name is the literal text
                // "ClayBehaviorTypesPropertyName", not the value of the constant used by Set on
                // the line above.
                OnPropertyChanged("ClayBehaviorTypesPropertyName");
            }
        }
        /// <summary>
        /// A null or empty name is passed on as String.Empty, which WPF bindings read as "all
        /// properties changed".
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(string.IsNullOrEmpty(propertyName) ? String.Empty : propertyName);
        }
        public bool Axisymm
        {
            get
            {
                return _axisymm;
            }
            set
            {
                Set<bool>(AxisymmPropertyName, ref _axisymm, value);
            }
        }
        public bool zdofactive
        {
            get
            {
                return _zdofactive;
            }
            set
            {
                Set<bool>(zdofactivePropertyName, ref _zdofactive, value);
            }
        }
        public bool Thereareslabs
        {
            get
            {
                return _thereareslabs;
            }
            set
            {
                Set<bool>(ThereareslabsPropertyName, ref _thereareslabs, value);
            }
        }
        public bool Therearebeams
        {
            get
            {
                return _therearebeams;
            }
            set
            {
                Set<bool>(TherearebeamsPropertyName, ref _therearebeams, value);
                // Turning beams off clears every beam result toggle in three places: the view's
                // check boxes, the RememberedResults copies and the application service flags.
                // They must stay in step, and View must already be set when false is assigned.
                if (!value)
                {
                    this.View.ShowResultBeamMoment.IsChecked = false;
                    this.View.ShowResultBeamShear.IsChecked = false;
                    this.View.ShowResultBeamAxial.IsChecked = false;
                    this.View.ShowResultBeamHoopForce.IsChecked = false;
                    RememberedResults._viewShowResultBeamMoment = false;
                    RememberedResults._viewShowResultBeamShear = false;
                    RememberedResults._viewShowResultBeamAxial = false;
                    RememberedResults._viewShowResultBeamHoopForce = false;
                    ServiceLocator.ApplicationService.ShowResultBeamMoment = false;
                    ServiceLocator.ApplicationService.ShowResultBeamShear = false;
                    ServiceLocator.ApplicationService.ShowResultBeamAxial = false;
                    ServiceLocator.ApplicationService.ShowResultBeamHoopForce = false;
                }
            }
        }
        public bool Therearecwalls
        {
            get
            {
                return _therearecwalls;
            }
            set
            {
                Set<bool>(TherearecwallsPropertyName, ref _therearecwalls, value);
                // Same clearing as for beams, applied to the one-leg, left/right leg axial, C-wall
                // moment and joint result toggles.
                if (!value)
                {
                    this.View.ShowResultOneLegMoment.IsChecked = false;
                    this.View.ShowResultOneLegShear.IsChecked = false;
                    this.View.ShowResultAxialLeftLeg.IsChecked = false;
                    this.View.ShowResultAxialRightLeg.IsChecked = false;
                    this.View.ShowResultCwallMoment.IsChecked = false;
                    this.View.ShowResultJointUnitShearForce.IsChecked = false;
                    this.View.ShowResultJointPlasticDeformation.IsChecked = false;
                    RememberedResults._viewShowResultOneLegMoment = false;
                    RememberedResults._viewShowResultOneLegShear = false;
                    RememberedResults._viewShowResultAxialLeftLeg = false;
                    RememberedResults._viewShowResultAxialRightLeg = false;
                    RememberedResults._viewShowResultCwallMoment = false;
                    RememberedResults._viewShowResultJointUnitShearForce = false;
                    RememberedResults._viewShowResultJointPlasticDeformation = false;
                    ServiceLocator.ApplicationService.ShowResultOneLegMoment = false;
                    ServiceLocator.ApplicationService.ShowResultOneLegShear = false;
                    ServiceLocator.ApplicationService.ShowResultAxialLeftLeg = false;
                    ServiceLocator.ApplicationService.ShowResultAxialRightLeg = false;
                    ServiceLocator.ApplicationService.ShowResultCwallMoment = false;
                    ServiceLocator.ApplicationService.ShowResultJointUnitShearForce = false;
                    ServiceLocator.ApplicationService.ShowResultJointPlasticDeformation = false;
                }
            }
        }
        public bool JustVSP
        {
            // Read-only and fixed at construction; NOTJustVSP holds the opposite value read at the
            // same moment.
            get { return _justVSP; }
        }
        public bool HardwareKey
        {
            get { return _hardwareKey; }
            set
            {
                // Uses a literal property name instead of a PropertyName constant; it must match
                // the property name for bindings to refresh.
                Set<bool>("HardwareKey", ref _hardwareKey, value);
            }
        }
        public bool VSPavailable
        {
            get { return _vSPavailable; }
            set
            {
                Set<bool>(VSPavailablePropertyName, ref _vSPavailable, value);
            }
        }
        public bool NOTJustVSP
        {
            get { return _nOTjustVSP; }
        }
        public bool SeepageActive
        {
            get
            {
                return _seepageActive;
            }
            set
            {
                Set<bool>(SeepageActivePropertyName, ref _seepageActive, value);
            }
        }
        public bool SeepageAvailable
        {
            get { return _seepageAvailable; }
            set
            {
                Set<bool>("SeepageAvailable", ref _seepageAvailable, value);
            }
        }
        public ProblemTypeEnum AnalysisProblemType
        {
            get
            {
                return _analysisProblemType;
            }
            set
            {
                // The surcharge check is recomputed and announced before the new problem type is
                // stored, so CheckSurface reflects the current stage every time the type changes.
                _checkSurface = CheckSurfaces();
                RaisePropertyChanged(CheckSurfacePropertyName);
                Set<ProblemTypeEnum>(AnalysisProblemTypePropertyName, ref _analysisProblemType, value);
                // ModifyExcavationType runs after Set, so it sees the new value in the field.
                ModifyExcavationType(value);
            }
        }
        public bool CheckSurface
        {
            get
            {
                // Computed once on first read and then cached; later reads return the cached value
                // until AnalysisProblemType or the setter replaces it.
                if (_checkSurface == null)
                {
                    _checkSurface = CheckSurfaces();
                }

                return (bool)_checkSurface;
            }
            set
            {
                Set<bool?>(CheckSurfacePropertyName, ref _checkSurface, value);
            }
        }
        /// <summary>
        /// Returns false and sets the disabled tooltip when switching sides is not allowed, and
        /// true otherwise; on true the tooltip keeps its earlier text. Calling it also writes into
        /// the model, because surcharges without a wall get one assigned.
        /// </summary>
        public bool CheckSurfaces()
        {
            Stage stage = ServiceLocator.ApplicationService.CurrentStage;
            // A missing stage or design section yields an empty list, so the loop is skipped and
            // only the tie-back check remains.
            List<SurfaceSurcharge> surchargeList = stage?.Parent?.SurfaceSurchargeList ?? new List<SurfaceSurcharge>();
            if (surchargeList != null)
            {
                foreach (SurfaceSurcharge ss in surchargeList)
                {
                    if (ss.Wall == null)
                    {
                        // A wall picked here with X less than StartX marks the surcharge
                        // PlaceAnyWay, so it is exempt from both side rules below. Example: wall X
                        // 5, StartX 7 gives PlaceAnyWay true and no rejection.
                        ss.Wall = ServiceLocator.SurfaceSurchargeService.SelectCorrectWallforSurcharge(stage, ss);
                        if(ss.Wall != null && ss.Wall.X < ss.StartX)
                        {
                            ss.PlaceAnyWay = true;
                        }
                    }
                    if (ss.Wall != null)
                    {
                        // With ExitCosine -1, a surcharge that starts at or past the wall blocks
                        // the switch. Example: wall X 5, StartX 5, PlaceAnyWay false gives false.
                        if ((double)ss.Wall.ExitCosine == -1 && !ss.PlaceAnyWay && ss.StartX >= ss.Wall.X)
                        {
                            SwitchMonteValleDisabledTooltip = MenuRes.MenuRes_WhenLoadUpDownStreamMessage;
                            return false;
                        }
                        else if ((double)ss.Wall.ExitCosine == 1 && !ss.PlaceAnyWay && ss.EndX <= ss.Wall.X)
                        {
                            SwitchMonteValleDisabledTooltip = MenuRes.MenuRes_WhenLoadUpDownStreamMessage;
                            return false;
                        }
                    }
                }
            }
            if (stage != null)
            {
                var designSection = stage.Parent;
                int? tirantiCount;
                // tirantiCount is null when the design section is null; null > 0 is false in C#,
                // so that case passes the check.
                tirantiCount = designSection?.StructuralElementList.OfType<ParatiePlusModel.Model.ModelObject.TieBack>().Count();
                if (tirantiCount > 0)
                {
                    SwitchMonteValleDisabledTooltip = MenuRes.tooltip_OperationNotAllowedTirantiPresenti;
                    return false;
                }
            }

            return true;
        }
        public bool CheckSurfaceIsThere
        {
            get
            {
                // Cached like CheckSurface; it is computed from the current stage only on the
                // first read or after the setter stores null.
                if (_checkSurfaceIsThere == null)
                {
                    _checkSurfaceIsThere = CheckSurfaceIsTheres();
                }

                return (bool)_checkSurfaceIsThere;
            }
            set
            {
                Set<bool?>(CheckSurfaceIsTherePropertyName, ref _checkSurfaceIsThere, value);
            }
        }
        /// <summary>
        /// Returns true when the current stage's design section has no surface surcharges, or when
        /// there is no stage at all. Example: 0 surcharges gives true, 2 gives false.
        /// </summary>
        public bool CheckSurfaceIsTheres()
        {
            bool a = true;
            List<SurfaceSurcharge> surchargeList = ServiceLocator.ApplicationService.CurrentStage?.Parent?.SurfaceSurchargeList ?? new List<SurfaceSurcharge>();
            if (surchargeList.Count > 0)
            {
                a = false;
            }

            return a;
        }
        public string SwitchMonteValleDisabledTooltip
        {
            get
            {
                return _switchMonteValleDisabledTooltip;
            }
            set
            {
                Set<string>(SwitchMonteValleDisabledTooltipPropertyName, ref _switchMonteValleDisabledTooltip, value);
            }
        }
        public SoilClayBehaviourEnum ClayBehaviorType
        {
            get
            {
                return _clayBehaviorType;
            }
            set
            {
                // Se in TSP only, posso scegliere solo Undrained
                if (value == SoilClayBehaviourEnum.DRAINED && ServiceLocator.MainModelService.GetCurrentDesignSection().AnalysisProperty.TotalStressPathOnly)
                {
                    string messageBoxTitle = SoilPropertyRes.ClayBehavior_TSPWarningCaption;
                    MessageBox.Show(SoilPropertyRes.Warning_ActiveTspDrained, messageBoxTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                
                Set<SoilClayBehaviourEnum>(ClayBehaviorTypePropertyName, ref _clayBehaviorType, value);
                // The model is changed through ModifyClayBehaviorType only after the check passes
                // and the field is updated.
                ModifyClayBehaviorType(value);
            }
        }
        public DesignSection DesignSection
        {
            get
            {
                return _designSection;
            }
            set
            {
                // Assigned without an equality check, so every assignment raises
                // DesignSectionPropertyName.
                _designSection = value;
                RaisePropertyChanged(DesignSectionPropertyName);
            }
        }
        public LimitStateEnum DesignAssumptionStatoLimiteStatus
        {
            get
            {
                return _designAssumptionStatoLimiteStatus;
            }
            set
            {
                Set<LimitStateEnum>(DesignAssumptionStatoLimiteStatusPropertyName, ref _designAssumptionStatoLimiteStatus, value);
            }
        }
        public Stage Stage
        {
            get
            {
                return _stage;
            }
            set
            {
                _stage = value;
                RaisePropertyChanged(StagePropertyName);
                // Assigning StageSubincrements here goes through its setter, which registers a
                // ModifyStageAction, so selecting a stage also records an action. A null stage
                // leaves the sub-increments as they were.
                if (_stage != null)
                    StageSubincrements = _stage.Subincrements;
            }
        }
        /// <summary>
        /// k is the new sub-increment count as given; unlike the decrease command, it is not
        /// clamped. Nothing happens without a selected stage.
        /// </summary>
        public void ExecuteSubStepSetCommand(int k)
        {
            logger.Debug("ExecuteSubStepSetCommand");
            if (Stage != null)
            {
                int stageToModifySubincrements = k;
                string stageToModifyName = Stage.Name;
                CommandManager.RegisterActionRequest(new ModifyStageAction(Stage, stageToModifyName, stageToModifySubincrements));
            }
        }
        public RelayCommand SubStepIncreaseCommand
        {
            get
            {
                // The command is created on first access and reused afterwards, so bindings always
                // get the same instance.
                return _subStepIncreaseCommand ?? (_subStepIncreaseCommand = new RelayCommand(ExecuteSubStepIncreaseCommand));
            }
        }
        private void ExecuteSubStepIncreaseCommand()
        {
            logger.Debug("ExecuteSubStepIncreaseCommand");
            var stageToModifyName = Stage.Name;
            // Reads the count from the stage itself, not from StageSubincrements, so the step
            // starts from the model value. Example: 3 requests 4.
            var subincrements = Stage.Subincrements + 1;
            CommandManager.RegisterActionRequest(new ModifyStageAction(Stage, stageToModifyName, subincrements));
        }
        public RelayCommand SubStepDecreaseCommand
        {
            get
            {
                return _subStepDecreaseCommand ?? (_subStepDecreaseCommand = new RelayCommand(ExecuteSubStepDecreaseCommand));
            }
        }
        private void ExecuteSubStepDecreaseCommand()
        {
            logger.Debug("ExecuteSubStepDecreaseCommand");
            var stageToModifyName = Stage.Name;
            // Clamped at zero: a stage with 0 sub-increments requests 0 again, not -1.
            var subincrements = Math.Max(0, Stage.Subincrements - 1);
            CommandManager.RegisterActionRequest(new ModifyStageAction(Stage, stageToModifyName, subincrements));
        }
        public int StageSubincrements
        {
            get
            {
                return _stageSubincrements;
            }
            set
            {
                Set<int>(StageSubincrementsPropertyName, ref _stageSubincrements, value);
                // Every assignment registers a ModifyStageAction, even one that leaves the value
                // unchanged, and it needs _stage to be set, since its Name is read.
                CommandManager.RegisterActionRequest(new ModifyStageAction(Stage, _stage.Name, _stageSubincrements));
            }
        }
        public bool LeftWallButtonChecked
        {
            get
            {
                return _leftWallButtonChecked;
            }
        }
        public bool RightWallButtonChecked
        {
            get
            {
                return _rightWallButtonChecked;
            }
        }
        public bool TwoWalls
        {
            get
            {
                return _twoWalls;
            }
            set
            {
                Set<bool>(TwoWallsPropertyName, ref _twoWalls, value);
            }
        }
        /// <summary>
        /// Returns true when some ground-line part has points at differing
        /// elevations, and false when every part is flat or there is no current stage.
        /// </summary>
        public bool TopLineZNotConstant
        {
            get
            {
                if (ServiceLocator.ApplicationService.CurrentStage != null)
                {
                    foreach (TopLinePart topLinePart in ServiceLocator.ApplicationService.CurrentStage.TopLine.TopLineParts)
                    {
                        // Each part is checked on its own against its first point, so two flat
                        // parts at different elevations still count as constant.
                        List<PointXZ> points = topLinePart.Points;
                        if (points.Count > 0)
                        {
                            // Compares raw doubles for exact equality, so any difference, however
                            // small, makes the line count as not flat.
                            Double firstZ = points[0].Z.Value.Value;
                            for (int i = 1; i < points.Count; i++)
                            {
                                if (firstZ != points[i].Z.Value.Value)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
        }
        public ParatiePlus.TransferObject.TopLineTO TopLineTO
        {
            get
            {
                return _topLineTO;
            }
            set
            {
                Set<ParatiePlus.TransferObject.TopLineTO>(TopLineTOPropertyName, ref _topLineTO, value);
            }
        }
        public PhysicalLength WallAttachedPointTopLinePartLeftZ
        {
            get
            {
                return _wallAttachedPointTopLinePartLeftZ;
            }
            set
            {
                // Returns early when the new magnitude equals the stored one, which avoids a
                // modify request and log line when the binding writes back the same number; value
                // itself must not be null, because its Value is read.
                if (_wallAttachedPointTopLinePartLeftZ != null && value.Value == _wallAttachedPointTopLinePartLeftZ.Value)
                {
                    return;
                }
                logger.Info("Changing WallAttachedPointTopLinePartLeftZ");

                Set<PhysicalLength>(WallAttachedPointTopLinePartLeftZPropertyName, ref _wallAttachedPointTopLinePartLeftZ, value);

                // During a unit change only the bound value updates; the model is converted by the
                // registered unit action instead.
                if (!ChangingCurrentUomSystem)
                {
                    ModifyTopLinePartLeft(value);
                }
            }
        }
        public PhysicalLength WallAttachedPointTopLinePartCenterZ
        {
            get
            {
                return _wallAttachedPointTopLinePartCenterZ;
            }
            set
            {
                // Unlike the left and right setters, a null value is ignored here instead of being
                // read.
                if (value != null)
                {
                    if (_wallAttachedPointTopLinePartCenterZ != null && value.Value == _wallAttachedPointTopLinePartCenterZ.Value)
                    {
                        return;
                    }
                    logger.Info("Changing WallAttachedPointTopLinePartCenterZ");
                    Set<PhysicalLength>(WallAttachedPointTopLinePartCenterZPropertyName, ref _wallAttachedPointTopLinePartCenterZ, value);

                    if (!ChangingCurrentUomSystem)
                    {
                        ModifyTopLinePartCenter(value);
                    }
                }
            }
        }
        public PhysicalLength WallAttachedPointTopLinePartRightZ
        {
            get
            {
                return _wallAttachedPointTopLinePartRightZ;
            }
            set
            {
                if (_wallAttachedPointTopLinePartRightZ != null && value.Value == _wallAttachedPointTopLinePartRightZ.Value)
                {
                    return;
                }
                logger.Info("Changing WallAttachedPointTopLinePartRightZ");

                Set<PhysicalLength>(WallAttachedPointTopLinePartRightZPropertyName, ref _wallAttachedPointTopLinePartRightZ, value);

                if (!ChangingCurrentUomSystem)
                {
                    ModifyTopLinePartRight(value);
                }
            }
        }
        public ParatiePlus.TransferObject.WaterTO WaterLineTO
        {
            get
            {
                return _waterLineTO;
            }
            set
            {
                Set<ParatiePlus.TransferObject.WaterTO>(WaterLineTOPropertyName, ref _waterLineTO, value);
            }
        }
        public PhysicalLength WaterLineElevationRight
        {
            get
            {
                return _waterLineElevationRight;
            }
            set
            {
                // Compares with != on the PhysicalLength itself rather than on Value as the
                // ground-line setters do, then stores the value and asks the model to change the
                // right water-line part.
                if (value != _waterLineElevationRight)
                {
                    Set<PhysicalLength>(WaterLineElevationRightPropertyName, ref _waterLineElevationRight, value);
                    ModifyWaterLinePartRight(value);
                }
            }
        }
        public PhysicalLength WaterLineElevationCenterRight
        {
            get
            {
                return _waterLineElevationCenterRight;
            }
            set
            {
                // Same pattern as the right water-line elevation, applied to the center-right
                // part.
                if (value != _waterLineElevationCenterRight)
                {
                    Set<PhysicalLength>(WaterLineElevationCenterRightPropertyName, ref _waterLineElevationCenterRight, value);
                    ModifyWaterLinePartCenterRight(value);
                }
            }
        }
        public PhysicalLength WaterLineElevationCenterLeft
        {
            get
            {
                return _waterLineElevationCenterLeft;
            }
            set
            {
                // Same pattern applied to the center-left part; this setter does not check
                // ChangingCurrentUomSystem, so a modify request is sent whenever the comparison
                // finds a change.
                if (value != _waterLineElevationCenterLeft)
                {
                    Set<PhysicalLength>(WaterLineElevationCenterLeftPropertyName, ref _waterLineElevationCenterLeft, value);
                    ModifyWaterLinePartCenterLeft(value);
                }
            }
        }
        public PhysicalLength WaterLineElevationLeft
        {
            get
            {
                return _waterLineElevationLeft;
            }
            set
            {
                // Same pattern applied to the left part, with ModifyWaterLinePartLeft run after
                // the field is updated.
                if (value != _waterLineElevationLeft)
                {
                    Set<PhysicalLength>(WaterLineElevationLeftPropertyName, ref _waterLineElevationLeft, value);
                    ModifyWaterLinePartLeft(value);
                }
            }
        }
        #endregion

    }
}
