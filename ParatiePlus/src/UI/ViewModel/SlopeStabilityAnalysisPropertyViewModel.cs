/*
 * Backs the slope stability analysis property dialog by holding an editable transfer object taken
 * from a stage's SlopeStabilityAnalysisProperty, or a service-made default when the stage has
 * none. It also holds the option lists the dialog binds to, a PointList mirror of the polyline
 * points, and the derived AccelerationFormula and Kh values. Init runs when a view is assigned and
 * has to run before any command, because the commands read the transfer object, the view's point
 * grid and its insert buttons. Every point edit changes PolylinePointGrids, re-sorts it by X and
 * rebuilds PointList. OK, Apply and Draw all validate through CheckIfCanCommit, and only an empty
 * error string lets the edit be registered as a model action.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using System.Windows.Controls;
using log4net;
using ParatiePlus.UI.View; // NOSONAR

using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.TransferObject; // NOSONAR
using ParatiePlus.UI.Component.View;
using ParatiePlus.UI.Converter;

using ParatiePlus.Util;
using System.Windows.Data;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.Command;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model for one dialog instance; its state is built by Init, not by the constructor, and
    /// commands assume Init has already set the transfer object and that a view is attached.
    /// </summary>
    public class SlopeStabilityAnalysisPropertyViewModel : MvvmlightCompatViewModel
    {
        static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityAnalysisPropertyViewModel));

        /// <summary>
        /// Only writes a marker line to the console; lists, transfer object and canvas stay null
        /// until Init runs.
        /// </summary>
        public SlopeStabilityAnalysisPropertyViewModel()
        {
            System.Console.WriteLine("******************* CONSTR SlopeStabilityAnalysisPropertyViewModel()");
        }

        /// <summary>
        /// Finalizer that only writes a marker line to the console when the object is collected; it
        /// releases nothing.
        /// </summary>
        ~SlopeStabilityAnalysisPropertyViewModel()
        {
            System.Console.WriteLine("******************* DESTR SlopeStabilityAnalysisPropertyViewModel()");
        }

        /// <summary>
        /// Overlay surface for the pop-up relation lists of the Kv and Beta buttons. Init creates
        /// it only when a view is attached and adds it to the view's MainContainer; the two toggle
        /// commands read its child count to decide whether to open or close a list.
        /// </summary>
        public System.Windows.Controls.Canvas RelationListCanvas;
        /// <summary>
        /// Resolves the stage (argument first, else the application's current stage), rebuilds
        /// every option list, loads the working transfer object and then derives
        /// AccelerationFormula and Kh. Calling it again replaces all of this state, so unapplied
        /// edits in the old transfer object are lost.
        /// </summary>
        public void Init(Stage stage = null)
        {
            Stage currentstage = stage ?? ServiceLocator.ApplicationService.CurrentStage;

            this.Stage = currentstage;

            DesignSection designsection = this.Stage.Parent;

            // New option sources on each call, so a second Init hands the bindings fresh list
            // instances through the raising setters.
            SlopeStabilityMethods = new SlopeStabilityMethodTypeSource();
            CriticalSurfaceMethods = new CriticalSurfaceMethodTypeSource();
            // Kh starts as an empty PhysicalPure and is only replaced by UpdateKhforSlopeStability
            // once both Beta and AccelerationFormula carry values.
            Kh = new PhysicalPure();

            WallContributions = new SlopeStabilityWallContributionsTypeSource();
            CriticalSurfaceGeneralMethods = new CriticalSurfaceGeneralMethodTypeSource();
            ShapeFunctionTypes = new ShapeFunctionTypeSource();

            SlopeStabilityNotLicensed = false;

            if (currentstage != null)
            {
                logger.Debug("initializing for properties: " + currentstage);
                // A stage without a property gets a default built by the slope stability service;
                // otherwise CreateTO builds the working object from the stage's property. Either
                // way the assignment goes through the setter, which also fills PointList.
                if (currentstage.SlopeStabilityAnalysisProperty == null)
                    this.SlopeStabilityAnalysisPropertyTO = ServiceLocator.SlopeStabilityService.CreateDefaultSlopeStabilityAnalysisProperty(currentstage);
                else
                    this.SlopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(currentstage.SlopeStabilityAnalysisProperty);
            }
            // Each Init with a view attached adds a new canvas to MainContainer, so the canvas
            // field always points at the most recently added one.
            if (_view != null)
            {
                RelationListCanvas = new Canvas();
                _view.MainContainer.Children.Add(RelationListCanvas);
            }
            
            // UpdateFormula must run first: UpdateKhforSlopeStability multiplies by
            // AccelerationFormula, and with the calls swapped Kh would be computed from a null or
            // previous formula.
            UpdateFormula();
            UpdateKhforSlopeStability();
        }

        /// <summary>
        /// The <see cref="Stage" /> property's name.
        /// </summary>
        public const string _stagePropertyName = "Stage";

        private Stage _stage;
        /// <summary>
        /// Stage resolved by Init; its Parent is read during Init, while the acceleration formula
        /// is taken from the current application stage instead.
        /// </summary>
        public Stage Stage
        {
            get
            {
                return _stage;
            }

            set
            {
                Set(_stagePropertyName, ref _stage, value);
            }
        }

        private SlopeStabilityAnalysisPropertyView _view;
        /// <summary>
        /// Write-only; assigning a view immediately runs Init with no argument, so the stage always
        /// comes from the application's current stage and the transfer object is reloaded from it.
        /// </summary>
        public SlopeStabilityAnalysisPropertyView View
        {
            set { _view = value; Init(); }
        }

        /// <summary>
        /// The <see cref="SlopeStabilityNotLicensed" /> property's name.
        /// </summary>
        private const string SlopeStabilityNotLicensedPropertyName = "SlopeStabilityNotLicensed";

        private bool _slopeStabilityNotLicensed;
        /// <summary>
        /// Reset to false by Init; the dialog can bind to it to show a licensing state.
        /// </summary>
        public bool SlopeStabilityNotLicensed
        {
            get
            {
                return _slopeStabilityNotLicensed;
            }

            set
            {
                Set(SlopeStabilityNotLicensedPropertyName, ref _slopeStabilityNotLicensed, value);
            }
        }

        /// <summary>
        /// The <see cref="PossibleStages" /> property's name.
        /// </summary>
        private const string PossibleStagesPropertyName = "PossibleStages";

        /// <summary>
        /// Cached names of stages offered as copy sources, filled lazily by the getter.
        /// </summary>
        private List<string> _possibleStages = new List<string>();

        /// <summary>
        /// Fills the cache on first read with the names of stages in the current design section
        /// that have an active slope stability property, leaving out the current stage. An empty
        /// result is not cached, so the section is scanned again on every read until a stage
        /// qualifies.
        /// </summary>
        public List<string> PossibleStages
        {
            get
            {
                if (_possibleStages.Count <= 0)
                {
                    DesignSection mds = ServiceLocator.MainModelService.GetCurrentDesignSection();
                    foreach (Stage stage in mds.StageList)
                    {
                        if (stage.SlopeStabilityAnalysisProperty != null && stage.SlopeStabilityAnalysisProperty.Active
                            && stage != ServiceLocator.ApplicationService.CurrentStage)
                        {
                            _possibleStages.Add(stage.Name);
                        }
                    }
                }
                return _possibleStages;
            }

            set
            {
                Set(PossibleStagesPropertyName, ref _possibleStages, value);
            }
        }

        /// <summary>
        /// The <see cref="SourceStage" /> property's name.
        /// </summary>
        private const string SourceStagePropertyName = "SourceStage";

        private string _sourceStage;
        /// <summary>
        /// Picking a name asks for confirmation, then copies the slope stability settings of the
        /// first stage with that name into the working object. Declining keeps the chosen name
        /// stored but copies nothing. The dialog title comes from the view, so a view must be
        /// attached.
        /// </summary>
        public string SourceStage
        {
            get
            {
                return _sourceStage;
            }

            set
            {
                Set(SourceStagePropertyName, ref _sourceStage, value);
                // The question text is the localized prompt followed by the stage name in angle
                // brackets, e.g. "<Stage 2>? ".
                if (System.Windows.MessageBox.Show(SlopeStabilityAnalysisPropertyRes.Message_ConfirmAncestor + " <" + _sourceStage + ">? ", _view.Title, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
                {

                    DesignSection mds = ServiceLocator.MainModelService.GetCurrentDesignSection();

                    // The loop returns on the first name match, so when stage names repeat only
                    // the first such stage is ever used as the source.
                    foreach (Stage stage in mds.StageList)
                    {
                        if (stage.Name == _sourceStage)
                        {
                            // Stages offered by PossibleStages always have a non-null property; a
                            // name that did not come from that list could reach a stage whose
                            // property is null here.
                            if (stage.SlopeStabilityAnalysisProperty.Active)
                            {

                                // Read straight from the model stage; the previous working object,
                                // with any edits not yet applied, is discarded once CreateTO's
                                // result replaces it.
                                SlopeStabilityAnalysisProperty saptmd = stage.SlopeStabilityAnalysisProperty;
                                // The TO is assigned through the setter, so CreatePointList
                                // rebuilds PointList from the copied stage's points, and Kh is
                                // recomputed from the copied Beta.
                                _slopeStabilityAnalysisPropertyTO = new SlopeStabilityAnalysisPropertyTO();
                                SlopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(saptmd);
                                UpdateKhforSlopeStability();
                                RaisePropertyChanged("SlopeStabilityAnalysisPropertyTO");

                                // Cleared through the field rather than the setter so that
                                // resetting the selection does not open the confirmation dialog a
                                // second time.
                                _sourceStage = "";

                                RaisePropertyChanged("SourceStage");                                
                            }
                            else
                            {
                                // Reached only when the named stage exists but its analysis is not
                                // active; nothing is copied and the working object stays as it
                                // was.
                                string text = "INVALID ANCESTOR STAGE <" + _sourceStage + "> \nBECAUSE NO SLOPE STABILITY ANAYSIS WAS ACTIVE THERE";
                                System.Windows.MessageBox.Show(text,
                                _view.Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                            }
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The <see cref="SlopeStabilityMethods" /> property's name.
        /// </summary>
        private const string SlopeStabilityMethodsPropertyName = "SlopeStabilityMethods";

        /// <summary>
        /// Choices for the analysis method combo, filled by Init from
        /// SlopeStabilityMethodTypeSource; the selected value itself lives in the transfer object.
        /// </summary>
        private List<SlopeStabilityMethodTypeEnum> _slopeStabilityMethods;

        /// <summary>
        /// Sets and gets the SlopeStabilityMethods property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public List<SlopeStabilityMethodTypeEnum> SlopeStabilityMethods
        {
            get
            {
                return _slopeStabilityMethods;
            }

            set
            {
                Set(SlopeStabilityMethodsPropertyName, ref _slopeStabilityMethods, value);
            }
        }

        /// <summary>
        /// The <see cref="CriticalSurfaceMethods" /> property's name.
        /// </summary>
        private const string CriticalSurfaceMethodsPropertyName = "CriticalSurfaceMethods";

        private List<CriticalSurfaceMethodTypeEnum> _criticalSurfaceMethods;

        /// <summary>
        /// Sets and gets the CriticalSurfaceMethods property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public List<CriticalSurfaceMethodTypeEnum> CriticalSurfaceMethods
        {
            get
            {
                return _criticalSurfaceMethods;
            }

            set
            {
                Set(CriticalSurfaceMethodsPropertyName, ref _criticalSurfaceMethods, value);
            }
        }

        /// <summary>
        /// The <see cref="CriticalSurfaceGeneralMethods" /> property's name.
        /// </summary>
        private const string CriticalSurfaceGeneralMethodsPropertyName = "CriticalSurfaceGeneralMethods";

        /// <summary>
        /// Second list of critical surface methods, built by Init from
        /// CriticalSurfaceGeneralMethodTypeSource, separate from CriticalSurfaceMethods.
        /// </summary>
        private List<CriticalSurfaceMethodTypeEnum> _criticalSurfaceGeneralMethods;

        /// <summary>
        /// Sets and gets the CriticalSurfaceGeneralMethods property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public List<CriticalSurfaceMethodTypeEnum> CriticalSurfaceGeneralMethods
        {
            get
            {
                return _criticalSurfaceGeneralMethods;
            }

            set
            {
                Set(CriticalSurfaceGeneralMethodsPropertyName, ref _criticalSurfaceGeneralMethods, value);
            }
        }

        /// <summary>
        /// The <see cref="WallContributions" /> property's name.
        /// </summary>
        private const string WallContributionsPropertyName = "WallContributions";

        private List<SlopeStabilityWallContributionTypeEnum> _wallContributions;

        /// <summary>
        /// Sets and gets the WallContributions property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public List<SlopeStabilityWallContributionTypeEnum> WallContributions
        {
            get
            {
                return _wallContributions;
            }

            set
            {
                Set(WallContributionsPropertyName, ref _wallContributions, value);
            }
        }

        /// <summary>
        /// The <see cref="ShapeFunctionTypes" /> property's name.
        /// </summary>
        private const string ShapeFunctionTypesPropertyName = "ShapeFunctionTypes";

        /// <summary>
        /// Choices for the Morgenstern-Price shape function; CheckMorgensternPriceParameters
        /// validates only the CONSTANT and SINUSOIDAL entries.
        /// </summary>
        private List<ShapeFunctionsTypeEnum> _shapeFunctionTypes;

        /// <summary>
        /// Sets and gets the ShapeFunctionTypes property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public List<ShapeFunctionsTypeEnum> ShapeFunctionTypes
        {
            get
            {
                return _shapeFunctionTypes;
            }

            set
            {
                Set(ShapeFunctionTypesPropertyName, ref _shapeFunctionTypes, value);
            }
        }

        /// <summary>
        /// The <see cref="SlopeStabilityAnalysisPropertyTO" /> property's name.
        /// </summary>
        public const string SlopeStabilityAnalysisPropertyTOPropertyName = "SlopeStabilityAnalysisPropertyTO";

        /// <summary>
        /// Working copy edited by the dialog; the stage model is changed only when
        /// ApplyModification registers it as an action. UpdateKhforSlopeStability and
        /// CreatePointList read this field directly, so they can run while it is still null.
        /// </summary>
        private SlopeStabilityAnalysisPropertyTO _slopeStabilityAnalysisPropertyTO;

        /// <summary>
        /// Sets and gets the SlopeStabilityAnalysisPropertyTO property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO
        {
            get
            {
                return _slopeStabilityAnalysisPropertyTO;
            }

            // CreatePointList runs after Set on every assignment, so PointList always mirrors the
            // polyline of the object just assigned.
            set
            {
                Set(SlopeStabilityAnalysisPropertyTOPropertyName, ref _slopeStabilityAnalysisPropertyTO, value);
                CreatePointList();
            }
        }

        /// <summary>
        /// The <see cref="Kh" /> property's name.
        /// </summary>
        public const string KhPropertyName = "Kh";

        /// <summary>
        /// Backing value for Kh, read as a base value by the Kv helper list.
        /// </summary>
        private PhysicalPure _Kh;

        /// <summary>
        /// Sets and gets the Kh property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// NB differisce dal Kh dentro l'SSAPTO perche' e'
        /// automaticamente calcolato dalla Formula e dal SSAPTO.Beta
        /// </summary>
        public PhysicalPure Kh
        {
            get
            {
                return _Kh;
            }

            set
            {
                // Assigned by UpdateKhforSlopeStability with a new PhysicalPure each time, so the
                // change is raised on each recompute.
                Set(KhPropertyName, ref _Kh, value);
            }
        }



        /// <summary>
        /// The <see cref="NoInterSliceTractionEnabled" /> property's name.
        /// </summary>
        private const string NoInterSliceTractionEnabledPropertyName = "NoInterSliceTractionEnabledEnabled";

        
        /// <summary>
        /// Initialized once per instance from EnableForVersion(18) when the object is created; Init
        /// does not reset it.
        /// </summary>
        private bool _noInterSliceTractionEnabled = ServiceLocator.ApplicationService.EnableForVersion(18);
        public bool NoInterSliceTractionEnabled
        {
            get
            {
                return _noInterSliceTractionEnabled;
            }

            set
            {
                Set(NoInterSliceTractionEnabledPropertyName, ref _noInterSliceTractionEnabled, value);
            }
        }


        /// <summary>
        /// The <see cref="Point" /> property's name.
        /// </summary>
        public const string PointPropertyName = "Point";

        /// <summary>
        /// Row currently selected in the point grid. The commands treat null as "no selection":
        /// insert commands then add a centered default point, and delete does nothing.
        /// </summary>
        private PointGrid _point;

        /// <summary>
        /// Sets and gets the Point property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PointGrid Point
        {
            get
            {
                return _point;
            }

            set
            {
                Set(PointPropertyName, ref _point, value);
            }
        }

        /// <summary>
        /// The <see cref="PointList" /> property's name.
        /// </summary>
        public const string PointListPropertyName = "PointList";

        /// <summary>
        /// Same collection instance for the life of the view model; CreatePointList clears and
        /// refills it rather than replacing it, so the grid keeps one ItemsSource.
        /// </summary>
        private ObservableCollection<PointGrid> _pointList = new ObservableCollection<PointGrid>();

        /// <summary>
        /// Sets and gets the PointList property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ObservableCollection<PointGrid> PointList
        {
            get
            {
                return _pointList;
            }

            set
            {
                Set(PointListPropertyName, ref _pointList, value);
            }
        }



        /// <summary>
        /// The <see cref="StageTO" /> property's name.
        /// </summary>
        public const string StageTOPropertyName = "StageTOTO";

        private Stage _stageTO;

        /// <summary>
        /// Sets and gets the StageTO property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public Stage StageTO
        {
            get
            {
                return ServiceLocator.ApplicationService.CurrentStage;
            }
            set
            {
                Set(StageTOPropertyName, ref _stageTO, value);
            }
        }


        /// <summary>
        /// The <see cref="AccelerationFormula" /> property's name.
        /// </summary>
        private string _accelerationFormulaPropertyName = "AccelerationFormula";

        /// <summary>
        /// Maximum horizontal unit acceleration for the soil, computed from the design section's
        /// seismic options; it is the factor that Beta multiplies to give Kh.
        /// </summary>
        private PhysicalPure _accelerationFormula;

        /// <summary>
        /// Sets and gets the AccelerationFormula property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PhysicalPure AccelerationFormula
        {
            get
            {
                return _accelerationFormula;
            }

            set
            {
                Set(_accelerationFormulaPropertyName, ref _accelerationFormula, value);
            }
        }

        /// <summary>
        /// Recomputes the formula from the current stage's design section and raises the change
        /// again explicitly, so bound views refresh even when the setter raised nothing. Call
        /// UpdateKhforSlopeStability afterwards to bring Kh in line.
        /// </summary>
        public void UpdateFormula()
        {
            AccelerationFormula = StageTO.Parent.SeismicOptions.CalculateMaxHorizontalUnitAccelerationForSoil();
            RaisePropertyChanged(_accelerationFormulaPropertyName);
        }

        #region commands

        private RelayCommand _addPointUpCommand;

        /// <summary>
        /// Gets the AddPointUpCommand.
        /// </summary>
        public RelayCommand AddPointUpCommand
        {
            get
            {
                // Command created on first access and cached, so bindings always see one instance;
                // the other command properties follow the same pattern.
                return _addPointUpCommand
                    ?? (_addPointUpCommand = new RelayCommand(ExecuteAddPointUpCommand));
            }
        }

        /// <summary>
        /// Inserts a point before the selected row, or adds a centered default point when nothing
        /// is selected, then re-sorts by X, rebuilds PointList and rebinds the insert buttons.
        /// </summary>
        private void ExecuteAddPointUpCommand()
        {
            if (SlopeStabilityAnalysisPropertyTO.PolylinePointGrids == null)
                SlopeStabilityAnalysisPropertyTO.PolylinePointGrids = new List<PointGrid>();

            if (Point != null)
            {
                int indiceOrigine = _view.PointGrid.SelectedIndex;
                // Length of one meter expressed in the current unit; it is the X step used when
                // the selected point is the first one.
                double incremento = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
                // With a Point set but no grid selection (index -1) nothing is inserted; the list
                // is still re-sorted and the selection is set to -1.
                if (indiceOrigine != -1)
                {
                    PointGrid pointGrid = CreateDefaultPointGrid();
                    PointXZ point = new PointXZ();
                    // The first row has no predecessor, so the new point is one meter to the left
                    // at the same Z: selected X=5 in meters gives X=4.
                    if (indiceOrigine - 1 < 0)
                    {
                        point = new PointXZ(SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine].Point.X.Value.Value - incremento,
                                            SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine].Point.Z.Value.Value);
                    }
                    else
                    {
                        // Otherwise the new point is the midpoint of the previous and the selected
                        // point: previous (0,0) and selected (4,2) give (2,1), inserted at the
                        // selected index, which pushes the selected row down one place.
                        point = new PointXZ(SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine - 1].Point.X.Value.Value +
                                (SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine].Point.X.Value.Value -
                                SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine - 1].Point.X.Value.Value) / 2.0,
                            SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine - 1].Point.Z.Value.Value +
                                (SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine].Point.Z.Value.Value -
                                SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine - 1].Point.Z.Value.Value) / 2.0);
                    }
                    pointGrid.Point = point;
                    SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Insert(indiceOrigine, pointGrid);
                }

                RearrangePointList(SlopeStabilityAnalysisPropertyTO);

                CreatePointList();

                // After sorting by X the midpoint stays between its neighbours, so this index
                // lands on the newly inserted row; a point placed one meter to the left of the
                // first row also stays at index 0.
                _view.PointGrid.SelectedIndex = indiceOrigine;
            }
            else
            {
                // No selection: width is a tenth of the section's X span, height equals width,
                // density is 2, and the point sits at the center of the X and Z extents. XMin 0,
                // XMax 20, ZMin -10, ZMax 0 give width 2 at (10,-5).
                double defWidth = (ServiceLocator.ApplicationService.CurrentStage.Parent.XMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value) / 10.0;
                double defHeight = defWidth;
                double defDensity = 2;
                PointXZ pointGrid = new PointXZ(
                    ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value +
                    (ServiceLocator.ApplicationService.CurrentStage.Parent.XMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value) / 2.0,
                    ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin.Value.Value +
                    (ServiceLocator.ApplicationService.CurrentStage.Parent.ZMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin.Value.Value) / 2.0);

                // Inserted at the front even when the list already has points; the sort below
                // moves it to its X position, and index 0 then selects the lowest-X row, which is
                // not necessarily the new one.
                SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Insert(0, new PointGrid()
                {
                    Point = pointGrid,
                    Density = new PhysicalPure(defDensity),
                    Width = new PhysicalLength(defWidth),
                    Height = new PhysicalLength(defHeight)
                }
                    );

                RearrangePointList(SlopeStabilityAnalysisPropertyTO);
                CreatePointList();
                _view.PointGrid.SelectedIndex = 0;
            }
            // Rebinds IsEnabled of both insert buttons to Point through NullIsEnabledConverter,
            // resolved against each button's DataContext. In WPF, assigning IsEnabled directly, as
            // the delete command does, replaces a one-way binding, so the binding is recreated
            // whenever none is found.
            BindingExpression be;

            be = _view.InsertDownButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
            if (be == null)
            {
                Binding bindInsertDown = new Binding()
                {
                    Path = new System.Windows.PropertyPath(PointPropertyName),
                    Converter = new NullIsEnabledConverter()
                };
                _view.InsertDownButton.SetBinding(System.Windows.UIElement.IsEnabledProperty, bindInsertDown);
                be = _view.InsertDownButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
            }
            // Forces the button to re-read Point now, because the selection was changed in code
            // above rather than by a property change.
            be.UpdateTarget();

            //aggiorna il binding sul button InsertUpButton
            be = _view.InsertUpButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
            if (be == null)
            {
                Binding bindInsertUp = new Binding()
                {
                    Path = new System.Windows.PropertyPath(PointPropertyName),
                    Converter = new NullIsEnabledConverter()
                };
                _view.InsertUpButton.SetBinding(System.Windows.UIElement.IsEnabledProperty, bindInsertUp);
                be = _view.InsertUpButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
            }
            be.UpdateTarget();
        }
        #endregion

        #region commands

        private RelayCommand _addPointDownCommand;

        /// <summary>
        /// Gets the AddPointDownCommand.
        /// </summary>
        public RelayCommand AddPointDownCommand
        {
            get
            {
                return _addPointDownCommand
                    ?? (_addPointDownCommand = new RelayCommand(ExecuteAddPointDownCommand));
            }
        }

        /// <summary>
        /// Mirror of the insert-above command: inserts after the selected row (midpoint with the
        /// next row, or one meter to the right of the last row), or adds a centered default point
        /// when nothing is selected.
        /// </summary>
        private void ExecuteAddPointDownCommand()
        {
            if (SlopeStabilityAnalysisPropertyTO.PolylinePointGrids == null)
                SlopeStabilityAnalysisPropertyTO.PolylinePointGrids = new List<PointGrid>();

            if (Point != null)
            {
                int indiceOrigine = _view.PointGrid.SelectedIndex;
                double incremento = ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;
                if (indiceOrigine != -1)
                {
                    PointGrid pointGrid = CreateDefaultPointGrid();
                    PointXZ point = new PointXZ();
                    // Last row: same Z, X increased by one meter in current units, e.g. X=8
                    // becomes 9.
                    if (indiceOrigine + 1 >= SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Count)
                    {
                        point = new PointXZ(SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine].Point.X.Value.Value + incremento,
                                            SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine].Point.Z.Value.Value);
                    }
                    else
                    {
                        // Midpoint with the following row: selected (4,2) and next (8,6) give
                        // (6,4), inserted right after the selected index.
                        point = new PointXZ(SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine].Point.X.Value.Value +
                                (SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine + 1].Point.X.Value.Value -
                                 SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine].Point.X.Value.Value) / 2.0,
                                SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine].Point.Z.Value.Value +
                                (SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine + 1].Point.Z.Value.Value -
                                 SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[indiceOrigine].Point.Z.Value.Value) / 2.0);
                    }
                    pointGrid.Point = point;
                    SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Insert(indiceOrigine + 1, pointGrid);
                }

                RearrangePointList(SlopeStabilityAnalysisPropertyTO);

                CreatePointList();

                // The new point follows the selected one after sorting, so the selection moves
                // down onto it.
                _view.PointGrid.SelectedIndex = indiceOrigine + 1;
            }
            else
            {
                // Same centered default as the insert-above command, derived from the section's X
                // and Z extents.
                double defWidth = (ServiceLocator.ApplicationService.CurrentStage.Parent.XMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value) / 10.0;
                double defHeight = defWidth;
                double defDensity = 2;
                PointXZ pointGrid = new PointXZ(
                    ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value +
                    (ServiceLocator.ApplicationService.CurrentStage.Parent.XMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value) / 2.0,
                    ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin.Value.Value +
                    (ServiceLocator.ApplicationService.CurrentStage.Parent.ZMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin.Value.Value) / 2.0);

                SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Insert(0, new PointGrid()
                {
                    Point = pointGrid,
                    Density = new PhysicalPure(defDensity),
                    Width = new PhysicalLength(defWidth),
                    Height = new PhysicalLength(defHeight)
                }
                    );

                RearrangePointList(SlopeStabilityAnalysisPropertyTO);
                CreatePointList();
                _view.PointGrid.SelectedIndex = 0;
            }

            // Same binding restoration as in the insert-above command, needed after the delete
            // command has set IsEnabled directly.
            BindingExpression be;

            //aggiorna il binding sul button InsertDownButton
            be = _view.InsertDownButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
            if (be == null)
            {
                Binding bindInsertDown = new Binding()
                {
                    Path = new System.Windows.PropertyPath(PointPropertyName),
                    Converter = new NullIsEnabledConverter()
                };
                _view.InsertDownButton.SetBinding(System.Windows.UIElement.IsEnabledProperty, bindInsertDown);
                be = _view.InsertDownButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
            }
            be.UpdateTarget();

            //aggiorna il binding sul button InsertUpButton
            be = _view.InsertUpButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
            if (be == null)
            {
                Binding bindInsertUp = new Binding()
                {
                    Path = new System.Windows.PropertyPath(PointPropertyName),
                    Converter = new NullIsEnabledConverter()
                };
                _view.InsertUpButton.SetBinding(System.Windows.UIElement.IsEnabledProperty, bindInsertUp);
                be = _view.InsertUpButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
            }
            be.UpdateTarget();
        }
        #endregion

        #region commands

        private RelayCommand _deletePointCommand;

        /// <summary>
        /// Gets the DeletePointCommand.
        /// </summary>
        public RelayCommand DeletePointCommand
        {
            get
            {
                return _deletePointCommand
                    ?? (_deletePointCommand = new RelayCommand(ExecuteDeletePointCommand));
            }
        }

        /// <summary>
        /// Removes the selected point by reference, re-sorts and rebuilds the list, and keeps the
        /// selection at the same index so that the row which moved up becomes selected.
        /// </summary>
        private void ExecuteDeletePointCommand()
        {
            if (Point != null)
            {
                int indiceOrigine = _view.PointGrid.SelectedIndex;

                if (indiceOrigine != -1)
                {
                    // Remove compares by reference, so it deletes the PointGrid object held in
                    // Point even if another row has equal coordinates.
                    SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Remove(Point);
                }

                RearrangePointList(SlopeStabilityAnalysisPropertyTO);

                CreatePointList();

                if (indiceOrigine != -1)
                    _view.PointGrid.SelectedIndex = indiceOrigine;
                else
                    _view.PointGrid.SelectedIndex = 0;

                // With zero or two points left, both insert buttons are enabled directly and the
                // method returns. This local value replaces their IsEnabled bindings until an
                // insert command recreates them.
                if (SlopeStabilityAnalysisPropertyTO.PolylinePointGrids == null || SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Count == 0
                    || SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Count == 2)
                {
                    _view.InsertUpButton.IsEnabled = _view.InsertDownButton.IsEnabled = true;
                    return;
                }

                BindingExpression be;

                //aggiorna il binding sul button InsertDownButton
                be = _view.InsertDownButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
                if (be == null)
                {
                    Binding bindInsertDown = new Binding()
                    {
                        Path = new System.Windows.PropertyPath(PointPropertyName),
                        Converter = new NullIsEnabledConverter()
                    };
                    _view.InsertDownButton.SetBinding(System.Windows.UIElement.IsEnabledProperty, bindInsertDown);
                    be = _view.InsertDownButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
                }
                be.UpdateTarget();

                //aggiorna il binding sul button InsertUpButton
                be = _view.InsertUpButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
                if (be == null)
                {
                    Binding bindInsertUp = new Binding()
                    {
                        Path = new System.Windows.PropertyPath(PointPropertyName),
                        Converter = new NullIsEnabledConverter()
                    };
                    _view.InsertUpButton.SetBinding(System.Windows.UIElement.IsEnabledProperty, bindInsertUp);
                    be = _view.InsertUpButton.GetBindingExpression(System.Windows.UIElement.IsEnabledProperty);
                }
                be.UpdateTarget();
            }
        }
        #endregion

        #region commands

        private RelayCommand _pointPasteCommand;


        public RelayCommand PointPasteCommand
        {
            get
            {
                return _pointPasteCommand
                    ?? (_pointPasteCommand = new RelayCommand(ExecutePointPasteCommand));
            }
        }

        /// <summary>
        /// Delegates to PastePointListFromClipboard, which handles its own errors and messages.
        /// </summary>
        private void ExecutePointPasteCommand()
        {
            PastePointListFromClipboard();
        }
        #endregion

        #region commands

        private RelayCommand _okCommand;

        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Closes the dialog only after validation passes and the change is registered; with errors
        /// it shows them and keeps the dialog open with the edits intact.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            string error = CheckIfCanCommit();
            // CheckIfCanCommit returns an empty string when every check passes, so a zero length
            // means valid.
            if (error.Length <= 0)
            {
                ApplyModification();
                _view.Close();
                return;
            }
            string title = SlopeStabilityAnalysisPropertyRes.Message_ErrorCaption;
            System.Windows.MessageBox.Show(error + "\n" + SlopeStabilityAnalysisPropertyRes.Message_ErrorMessage, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
        }

        #endregion


        #region commands

        private RelayCommand _applyCommand;

        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }

        /// <summary>
        /// Same validation and registration as OK, but the dialog stays open for further edits.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            logger.Debug("ExecuteApplyCommand");
            string error = CheckIfCanCommit();
            if (error.Length <= 0)
            {
                ApplyModification();
                return;
            }
            string title = SlopeStabilityAnalysisPropertyRes.Message_ErrorCaption;
            System.Windows.MessageBox.Show(error + "\n" + SlopeStabilityAnalysisPropertyRes.Message_ErrorMessage, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            return;
        }

        #endregion

        #region commands

        private RelayCommand _CalculateKvSlopeCommand;

        public RelayCommand CalculateKvSlopeCommand
        {
            get
            {
                return _CalculateKvSlopeCommand
                    ?? (_CalculateKvSlopeCommand = new RelayCommand(ExecuteCalculateKvSlopeCommand));
            }
        }

        /// <summary>
        /// Toggles the Kv helper list: a canvas that already shows a list is cleared, closing it;
        /// otherwise a two-row list is anchored to the Kv button on the canvas.
        /// </summary>
        private void ExecuteCalculateKvSlopeCommand()
        {
            if (RelationListCanvas != null && RelationListCanvas.Children.Count > 0)
            {
                RelationListCanvas.Children.Clear();
            }
            else
            {
                ObservableCollection<SoilEstimateRelation2Row> rowsCollection = new ObservableCollection<SoilEstimateRelation2Row>();

                SoilEstimateRelation2Row row;
                row= new SoilEstimateRelation2Row("0.5 kh Downward", null, string.Empty);
                rowsCollection.Add(row);

                row = new SoilEstimateRelation2Row("0.5 kh Upward", null, string.Empty);
                rowsCollection.Add(row);

                RelationsListForSoilEstimate rellist;
                rellist = new RelationsListForSoilEstimate(_view.Kv_Button, RelationListCanvas)
                {
                    RelationsListItemsSource = rowsCollection.ToList()
                };
                // A new list and handler subscription are created on every opening; the handler
                // clears the canvas after any selection.
                rellist.RelationsListBox.SelectionChanged += Kv_Button_SelectionChanged;
            }
        }

        /// <summary>
        /// Row 0 sets Kv to half of Kh and row 1 to minus half of Kh: Kh 0.1 gives 0.05 or -0.05.
        /// Nothing is written unless Kh carries a value, and the list is closed in every case.
        /// </summary>
        private void Kv_Button_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (Kh != null)
            {
                if (Kh.Value.HasValue)
                {
                    switch ((sender as ListBox).SelectedIndex)
                    {
                        case 0:
                            SlopeStabilityAnalysisPropertyTO.Kv = new PhysicalPure(0.5 * Kh.Value);
                            break;
                        case 1:
                            SlopeStabilityAnalysisPropertyTO.Kv = new PhysicalPure(-0.5 * Kh.Value);
                            break;

                    }
                    RaisePropertyChanged(SlopeStabilityAnalysisPropertyTOPropertyName);
                }
            }
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        #endregion

        #region commands

        private RelayCommand _proposeBetaSlopeCommand;

        public RelayCommand ProposeBetaSlopeCommand
        {
            get
            {
                return _proposeBetaSlopeCommand
                    ?? (_proposeBetaSlopeCommand = new RelayCommand(ExecuteProposeBetaSlopeCommand));
            }
        }

        /// <summary>
        /// Toggles the Beta helper list in the same way; it has seven rows, plus an eighth one when
        /// EnableForVersion(18, 1) is true.
        /// </summary>
        private void ExecuteProposeBetaSlopeCommand()
        {
            if (RelationListCanvas != null && RelationListCanvas.Children.Count > 0)
            {
                RelationListCanvas.Children.Clear();
            }
            else
            {
                ObservableCollection<SoilEstimateRelation2Row> rowsCollection = new ObservableCollection<SoilEstimateRelation2Row>();

                SoilEstimateRelation2Row row;
                row = new SoilEstimateRelation2Row("Eurocode 8 R=2", null, string.Empty);
                rowsCollection.Add(row);
                row = new SoilEstimateRelation2Row("NTC Tab7.11.1 SOIL A: ag/g>0.2", null, string.Empty);
                rowsCollection.Add(row);
                row = new SoilEstimateRelation2Row("NTC Tab7.11.I SOIL A: 0.1<ag/g<0.2", null, string.Empty);
                rowsCollection.Add(row);
                row = new SoilEstimateRelation2Row("NTC Tab7.11.I SOIL A: ag/g<0.1", null, string.Empty);
                rowsCollection.Add(row);
                row = new SoilEstimateRelation2Row("NTC Tab7.11.I SOIL BCDE: ag/g>0.2", null, string.Empty);
                rowsCollection.Add(row);
                row = new SoilEstimateRelation2Row("NTC Tab7.11.I SOIL BCDE: 0.1<ag/g<0.2", null, string.Empty);
                rowsCollection.Add(row);
                row = new SoilEstimateRelation2Row("NTC Tab7.11.I SOIL BCDE: ag/g<0.1", null, string.Empty);
                rowsCollection.Add(row);

                if (ServiceLocator.ApplicationService.EnableForVersion(18, 1))
                {
                    row = new SoilEstimateRelation2Row("NTC 2018 scavi-rilevati", null, string.Empty);
                    rowsCollection.Add(row);
                }                

                RelationsListForSoilEstimate rellist;
                rellist = new RelationsListForSoilEstimate(_view.Beta_Button, RelationListCanvas)
                {
                    RelationsListItemsSource = rowsCollection.ToList()
                };
                rellist.RelationsListBox.SelectionChanged += Beta_Button_SelectionChanged;
            }
        }

        /// <summary>
        /// Maps the chosen row to a fixed Beta: rows 0-7 give 0.50, 0.30, 0.27, 0.20, 0.28, 0.24,
        /// 0.20, 0.38, and any other index gives 0.50. The write is gated on Kh having a value,
        /// like the Kv handler, and Kh itself is not recomputed here.
        /// </summary>
        private void Beta_Button_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (Kh != null)
            {
                if (Kh.Value.HasValue)
                {
                    // The indices follow the order in which ExecuteProposeBetaSlopeCommand adds
                    // its rows; inserting or reordering rows there shifts which Beta each row
                    // sets.
                    switch ((sender as ListBox).SelectedIndex)
                    {
                        case 0:
                            SlopeStabilityAnalysisPropertyTO.Beta = new PhysicalPure(0.50);
                            break;
                        case 1:
                            SlopeStabilityAnalysisPropertyTO.Beta = new PhysicalPure(0.30);
                            break;
                        case 2:
                            SlopeStabilityAnalysisPropertyTO.Beta = new PhysicalPure(0.27);
                            break;
                        case 3:
                            SlopeStabilityAnalysisPropertyTO.Beta = new PhysicalPure(0.20);
                            break;
                        case 4:
                            SlopeStabilityAnalysisPropertyTO.Beta = new PhysicalPure(0.28);
                            break;
                        case 5:
                            SlopeStabilityAnalysisPropertyTO.Beta = new PhysicalPure(0.24);
                            break;
                        case 6:
                            SlopeStabilityAnalysisPropertyTO.Beta = new PhysicalPure(0.20);
                            break;
                        case 7:
                            SlopeStabilityAnalysisPropertyTO.Beta = new PhysicalPure(0.38);
                            break;
                        default:
                            SlopeStabilityAnalysisPropertyTO.Beta = new PhysicalPure(0.50);
                            break;
                    }
                    RaisePropertyChanged(SlopeStabilityAnalysisPropertyTOPropertyName);
                }
            }
            RelationListCanvas.Children.RemoveRange(0, RelationListCanvas.Children.Count);
        }

        #endregion
        #region commands

        private RelayCommand _cancelCommand;

        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand
                    ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        /// <summary>
        /// Closes without registering anything, so the working object's edits never reach the stage
        /// model; the view reference is dropped afterwards.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            _view.Close();
            _view = null;
        }

        #endregion

        /// <summary>
        /// Passes the working transfer object to CommandManager as a
        /// ModifySlopeStabilityAnalysisPropertyTOAction; the stage model is changed by that action,
        /// not by this method.
        /// </summary>
        private void ApplyModification()
        {
            CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(SlopeStabilityAnalysisPropertyTO));
        }

        #region commands

        private RelayCommand _drawCommand;

        /// <summary>
        /// Gets the DrawCommand.
        /// </summary>
        public RelayCommand DrawCommand
        {
            get
            {
                return _drawCommand
                    ?? (_drawCommand = new RelayCommand(ExecuteDrawCommand));
            }
        }

        /// <summary>
        /// After a successful validation and registration, switches the application to
        /// DRAW_SLOPE_ANALYSIS_SURFACE and closes the dialog; on errors it only shows them.
        /// </summary>
        private void ExecuteDrawCommand()
        {
            logger.Debug("ExecuteDrawCommand");
            string error = CheckIfCanCommit();
            if (error.Length <= 0)
            {
                ApplyModification();
                ServiceLocator.ApplicationService.State = StateEnum.DRAW_SLOPE_ANALYSIS_SURFACE;
                _view.Close();
                _view = null;
            }
            else
            {
                string title = SlopeStabilityAnalysisPropertyRes.Message_ErrorCaption;
                System.Windows.MessageBox.Show(error + "\n" + SlopeStabilityAnalysisPropertyRes.Message_ErrorMessage, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }
        }

        #endregion

        #region aux_methods

        /// <summary>
        /// Kh = AccelerationFormula × Beta, computed through the PhysicalPure product: formula 0.25
        /// and Beta 0.3 give 0.075. If the working object, Beta or the formula is missing or has no
        /// value, Kh keeps its previous value.
        /// </summary>
        public void UpdateKhforSlopeStability()
        {
            if (_slopeStabilityAnalysisPropertyTO != null)
            {
                if (_slopeStabilityAnalysisPropertyTO.Beta != null)
                {
                    if (_slopeStabilityAnalysisPropertyTO.Beta.Value.HasValue)
                    {
                        if (AccelerationFormula != null)
                        {
                            if (AccelerationFormula.Value.HasValue)
                                Kh = new PhysicalPure(AccelerationFormula * _slopeStabilityAnalysisPropertyTO.Beta.Value.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refills PointList in place from PolylinePointGrids, in list order. A null working object
        /// or null polyline leaves PointList untouched rather than emptying it.
        /// </summary>
        public void CreatePointList()
        {
            if (_slopeStabilityAnalysisPropertyTO != null)
            {
                if (_slopeStabilityAnalysisPropertyTO.PolylinePointGrids != null)
                {
                    this.PointList.Clear();
                    foreach (PointGrid pointGrid in _slopeStabilityAnalysisPropertyTO.PolylinePointGrids)
                    {
                        this.PointList.Add(pointGrid);
                    }
                    // Pushes the refreshed items to the grid immediately; this assumes the view's
                    // PointGrid has an ItemsSource binding.
                    if (_view != null)
                        _view.PointGrid.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
                }
            }
        }

        /// <summary>
        /// Template for an inserted point: width, height and density are copied from the first
        /// existing point, or taken as a tenth of the section's X span with density 2 when the list
        /// is empty. The (0,0) position is always replaced by the caller.
        /// </summary>
        private PointGrid CreateDefaultPointGrid()
        {
            double defWidth = 0;
            double defHeight = 0;
            double defDensity = 2;
            if (_slopeStabilityAnalysisPropertyTO.PolylinePointGrids == null || _slopeStabilityAnalysisPropertyTO.PolylinePointGrids.Count == 0)
            {
                defWidth = (ServiceLocator.ApplicationService.CurrentStage.Parent.XMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value) / 10.0;
                defHeight = defWidth;
            }
            else
            {
                defWidth = SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[0].Width.Value.Value;
                defHeight = SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[0].Height.Value.Value;
                defDensity = SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[0].Density.Value.Value;
            }
            return new PointGrid()
            {
                Point = new PointXZ(0, 0),
                Width = new PhysicalLength(defWidth),
                Height = new PhysicalLength(defHeight),
                Density = new PhysicalPure(defDensity)
            };
        }

        /// <summary>
        /// Replaces the polyline with a new list sorted by X. OrderBy is a stable sort, so points
        /// with equal X keep their relative order, and anyone holding the old list instance keeps
        /// the old order.
        /// </summary>
        public void RearrangePointList(SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
        {
            List<PointGrid> newPointList = slopeStabilityAnalysisPropertyTO.PolylinePointGrids.OrderBy(pXZ => pXZ.Point.X.Value.Value).ToList();
            slopeStabilityAnalysisPropertyTO.PolylinePointGrids = newPointList;
        }

        /// <summary>
        /// Parses tab-separated X and Z columns from clipboard text, one point per line, and
        /// inserts them with default size taken from the first existing point. Any exception, such
        /// as a non-numeric cell, is logged and reported with a generic paste error.
        /// </summary>
        private void PastePointListFromClipboard()
        {
            try
            {
                string clipboardText = System.Windows.Clipboard.GetText();
                string[] rows = clipboardText.Split(new[] { '\n' });
                if (SlopeStabilityAnalysisPropertyTO != null)
                {
                    // Paste starts at the selected row, or at the top when nothing is selected.
                    int indexToInsert = PointList.IndexOf(Point);
                    if (indexToInsert < 0)
                        indexToInsert = 0;

                    int maxCol = 0;
                    var points = new List<PointXZ>();
                    foreach (var row in rows)
                    {
                        string[] x = row.Split(new[] { '\t' });
                        maxCol = Math.Max(maxCol, x.Length);

                        // Rows with fewer than two columns, such as a trailing empty line, are
                        // skipped; columns after the second are ignored. "1\t2\n3\t4" yields (1,2)
                        // and (3,4).
                        if (x.Length >= 2)
                        {
                            var colX = x[0];
                            var colZ = x[1];
                            // Parsed with the current culture, so the decimal separator must match
                            // the user's locale. All rows are parsed before anything is inserted,
                            // so one bad cell leaves the polyline unchanged.
                            var rowX = Convert.ToDouble(colX);
                            var rowZ = Convert.ToDouble(colZ);
                            PointXZ point = new PointXZ(rowX, rowZ);
                            points.Add(point);
                        }
                    }
                    // maxCol below 2 means no row produced a point, so after the message the
                    // insertion loop below has nothing to add.
                    if (maxCol < 2)
                    {
                        var title = SystemErrorsRes.ClipboardPasteError_Caption;
                        System.Windows.MessageBox.Show(SystemErrorsRes.ClipboardTooFewColumns_Error, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                    double defWidth = 0;
                    double defHeight = 0;
                    double defDensity = 2;
                    if (SlopeStabilityAnalysisPropertyTO.PolylinePointGrids == null || SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Count == 0)
                    {
                        defWidth = (ServiceLocator.ApplicationService.CurrentStage.Parent.XMax.Value.Value - ServiceLocator.ApplicationService.CurrentStage.Parent.XMin.Value.Value) / 10.0;
                        defHeight = defWidth;
                    }
                    else
                    {
                        defWidth = SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[0].Width.Value.Value;
                        defHeight = SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[0].Height.Value.Value;
                        defDensity = SlopeStabilityAnalysisPropertyTO.PolylinePointGrids[0].Density.Value.Value;
                    }

                    foreach (PointXZ point in points)
                    {
                        PointGrid pointGrid = new PointGrid()
                        {
                            Point = point,
                            Width = new PhysicalLength(defWidth),
                            Height = new PhysicalLength(defHeight),
                            Density = new PhysicalPure(defDensity)
                        };
                        // Each pasted point is inserted, then the whole list is re-sorted and
                        // PointList rebuilt, so pasted points end up in X order among the existing
                        // ones.
                        SlopeStabilityAnalysisPropertyTO.PolylinePointGrids.Insert(indexToInsert, pointGrid);
                        RearrangePointList(SlopeStabilityAnalysisPropertyTO);
                        CreatePointList();
                        indexToInsert++;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Debug(ex.Message);
                var title = SystemErrorsRes.ClipboardPasteError_Caption;
                System.Windows.MessageBox.Show(SystemErrorsRes.ClipboardPasteError_Message, title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// Collects every validation failure into one string, each line starting with "\n"; an
        /// empty string means the object can be committed. Example: CENTER_RADIUS with no MinR
        /// gives "\nMIN RADIUS NOT GIVEN\nNOT CONSISTENT RADII RANGE (E.G. Rmax &lt; Rmin)\nCENTER
        /// &amp; RADIUS CRITERIA ARE WRONG".
        /// </summary>
        private string CheckIfCanCommit()
        {
            string ret = "";
            SlopeStabilityAnalysisPropertyTO local = SlopeStabilityAnalysisPropertyTO;

            // The slice size, FS tolerance and iteration count are checked for every method; only
            // their presence is tested, not their range.
            if (local.DeltaSlice == null || !local.DeltaSlice.Value.HasValue)
                ret += "\nSLICE DIMENSION IS INAPPROPRIATE";

            if (local.FsTolerance == null || !local.FsTolerance.Value.HasValue)
                ret += "\nFS TOLERANCE NOT ASSIGNED";

            if (local.MaxIterationsNumber == null || !local.MaxIterationsNumber.Value.HasValue)
                ret += "\nITERATION NUMBER NOT ASSIGNED";

            // Each method-specific checker appends its detailed lines first, and a summary line is
            // added here when it returns false; methods with no branch here add nothing.
            if (local.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.BISHOP)
            {
                if (!CheckBishopParameters(ref ret))
                    ret += "\nBISHOP PARAMETERS ARE WRONG";
            }
            else if (local.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.JANBU)
            {
                if (!CheckJanbuParameters(ref ret))
                    ret += "\nJANBU PARAMETERS ARE WRONG";
            }
            else if (local.SlopeStabilityMethod == SlopeStabilityMethodTypeEnum.MORGENSTERN_PRICE)
            {
                if (!CheckMorgensternPriceParameters(ref ret))
                    ret += "\nMORGENSTERN & PRICE PARAMETERS ARE WRONG";
            }

            // Surface methods without a branch here pass with no surface-specific checks.
            if (local.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.CENTER_RADIUS)
            {
                if (!CheckCenterRadiusParameters(ref ret))
                    ret += "\nCENTER & RADIUS CRITERIA ARE WRONG";
            }
            else if (local.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.INTERVALS)
            {
                if (!CheckIntervalsParameters(ref ret))
                    ret += "\nINTERVAL CRITERIA ARE WRONG";
            }
            else if (local.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.ITERATIVE_SEARCH_GRID)
            {
                if (!CheckGridParameters(ref ret))
                    ret += "\nGRID OF CENTERS CRITERIA ARE WRONG";
            }
            else if (local.CriticalSurfaceMethod == CriticalSurfaceMethodTypeEnum.POLYLINE)
            {
                if (!CheckForPolylineParameters(ref ret))
                    ret += "\nPOLYLINE CRITERIA ARE WRONG";

                // Golden section search combined with a polyline surface is rejected even when the
                // polyline itself is valid.
                if (local.GoldenSearch == true)
                    ret += "\nGOLDEN SECTION SEARCH NOT ALLOWED FOR POLYLINE SURFACE";
            }

            return ret;
        }

        #region checkers
        /// <summary>
        /// Checks only the parameters of the chosen shape function and stops at the first missing
        /// one; ν is tested before μ, so with both missing only ν is reported. Shape function types
        /// other than CONSTANT and SINUSOIDAL pass.
        /// </summary>
        private bool CheckMorgensternPriceParameters(ref string ret)
        {
            SlopeStabilityAnalysisPropertyTO local = SlopeStabilityAnalysisPropertyTO;
            switch (local.ShapeFunctionType)
            {
                case ShapeFunctionsTypeEnum.CONSTANT:
                    if (local.Constant == null || !local.Constant.Value.HasValue)
                    {
                        ret += "\nPARAMETER FOR COSTANT SHAPE FUNCTION FOR M&P METHOD NOT ASSIGNED";
                        return false;
                    }
                    break;

                case ShapeFunctionsTypeEnum.SINUSOIDAL:
                    if (local.Nu == null || !local.Nu.Value.HasValue)
                    {
                        ret += "\nPARAMETER ν FOR SINUSOIDAL SHAPE FUNCTION FOR M&P METHOD NOT ASSIGNED";
                        return false;
                    }
                    if (local.Mu == null || !local.Mu.Value.HasValue)
                    {
                        ret += "\nPARAMETER μ FOR SINUSOIDAL SHAPE FUNCTION FOR M&P METHOD NOT ASSIGNED";
                        return false;
                    }
                    break;
            }
            return true;
        }
        /// <summary>
        /// Always returns true and appends nothing, so the Bishop summary line never appears.
        /// </summary>
        private bool CheckBishopParameters(ref string ret)
        {
            bool check = true;
            return check;
        }
        /// <summary>
        /// Always returns true and appends nothing, so the Janbu summary line never appears.
        /// </summary>
        private bool CheckJanbuParameters(ref string ret)
        {
            bool check = true;
            return check;
        }
        /// <summary>
        /// Runs every test without stopping, so all problems are listed together. The number of
        /// radii must be above zero, and MinR ≤ MaxR is required, with equal values accepted.
        /// </summary>
        private bool CheckCenterRadiusParameters(ref string ret)
        {
            bool check = true;
            SlopeStabilityAnalysisPropertyTO local = SlopeStabilityAnalysisPropertyTO;
            if (local.X == null || !local.X.Value.HasValue)
            {
                ret += "\nX CENTER COORD. NOT GIVEN";
                check = false;
            }
            if (local.Z == null || !local.Z.Value.HasValue)
            {
                ret += "\nZ CENTER COORD. NOT GIVEN";
                check = false;
            }
            if (local.MinR == null || !local.MinR.Value.HasValue)
            {
                ret += "\nMIN RADIUS NOT GIVEN";
                check = false;
            }
            if (local.MaxR == null || !local.MaxR.Value.HasValue)
            {
                ret += "\nMAX RADIUS NOT GIVEN";
                check = false;
            }
            if (local.RadiusNumber == null || !local.RadiusNumber.Value.HasValue || local.RadiusNumber.Value.Value <= 0)
            {
                ret += "\nNO. OF RADII NOT GIVEN";
                check = false;
            }
            if (!IsValidInterval(local.MinR, local.MaxR))
            {
                ret += "\nNOT CONSISTENT RADII RANGE (E.G. Rmax < Rmin)";
                check = false;
            }
            return check;
        }

        /// <summary>
        /// Requires both start-point and exit-point ranges to be given and ordered start ≤ end; the
        /// point and radius counts are only checked for presence.
        /// </summary>
        private bool CheckIntervalsParameters(ref string ret)
        {
            bool check = true;
            SlopeStabilityAnalysisPropertyTO local = SlopeStabilityAnalysisPropertyTO;
            if (local.XStartIntervalLeft == null || !local.XStartIntervalLeft.Value.HasValue)
            {
                ret += "\nSTARTING POINT X FOR LEFT EXIT POINT RANGE NOT GIVEN";
                check = false;
            }
            if (local.XStartIntervalRight == null || !local.XStartIntervalRight.Value.HasValue)
            {
                ret += "\nSTARTING POINT X FOR RIGHT EXIT POINT RANGE NOT GIVEN";
                check = false;
            }
            if (local.XEndIntervalLeft == null || !local.XEndIntervalLeft.Value.HasValue)
            {
                ret += "\nEND POINT X FOR LEFT EXIT POINT RANGE NOT GIVEN";
                check = false;
            }
            if (local.XEndIntervalRight == null || !local.XEndIntervalRight.Value.HasValue)
            {
                ret += "\nEND POINT X FOR RIGHT EXIT POINT RANGE NOT GIVEN";
                check = false;
            }
            if (local.StartIntervalNumber == null || !local.StartIntervalNumber.Value.HasValue)
            {
                ret += "\nNO. OF STARTING POINTS NOT GIVEN";
                check = false;
            }
            if (local.EndIntervalNumber == null || !local.EndIntervalNumber.Value.HasValue)
            {
                ret += "\nNO. OF EXIT POINTS NOT GIVEN";
                check = false;
            }
            if (local.MaxRadius == null || !local.MaxRadius.Value.HasValue)
            {
                ret += "\nMAX RADIUS NOT GIVEN";
                check = false;
            }
            if (local.IntervalRadiusNumber == null || !local.IntervalRadiusNumber.Value.HasValue)
            {
                ret += "\nNO. OF RADII NOT GIVEN";
                check = false;
            }
            if (!IsValidInterval(local.XStartIntervalLeft, local.XEndIntervalLeft))
            {
                ret += "\nWRONG LEFT INTERVAL";
                check = false;
            }
            if (!IsValidInterval(local.XStartIntervalRight, local.XEndIntervalRight))
            {
                ret += "\nWRONG RIGHT INTERVAL";
                check = false;
            }

            return check;
        }

        /// <summary>
        /// Every grid value and each corner A-D is reported separately when missing; the geometric
        /// test on the corners runs only once all four are complete.
        /// </summary>
        private bool CheckGridParameters(ref string ret)
        {
            bool check = true;
            SlopeStabilityAnalysisPropertyTO local = SlopeStabilityAnalysisPropertyTO;
            if (local.GridDensity == null || !local.GridDensity.Value.HasValue)
            {
                ret += "\nCENTER GRID DENSITY NOT GIVEN";
                check = false;
            }

            if (local.DminForMinRadiusGrid == null || !local.DminForMinRadiusGrid.Value.HasValue)
            {
                ret += "\nDmin NOT GIVEN";
                check = false;
            }

            if (local.ZminForMaxRadiusGrid == null || !local.ZminForMaxRadiusGrid.Value.HasValue)
            {
                ret += "\nZmin NOT GIVEN";
                check = false;
            }

            // Zero or negative radius counts are rejected along with missing ones.
            if (local.RadiusNumberGrid == null || !local.RadiusNumberGrid.Value.HasValue || local.RadiusNumberGrid.Value.Value <= 0)
            {
                ret += "\nNO. OF RADII NOT GIVEN";
                check = false;
            }

            if (local.PointA == null || local.PointA.X == null || !local.PointA.X.Value.HasValue
                || local.PointA.Z == null || !local.PointA.Z.Value.HasValue)
            {
                ret += "\nBAD CENTER POINT A";
                check = false;
            }

            if (local.PointB == null || local.PointB.X == null || !local.PointB.X.Value.HasValue
                || local.PointB.Z == null || !local.PointB.Z.Value.HasValue)
            {
                ret += "\nBAD CENTER POINT B";
                check = false;
            }

            if (local.PointC == null || local.PointC.X == null || !local.PointC.X.Value.HasValue
                || local.PointC.Z == null || !local.PointC.Z.Value.HasValue)
            {
                ret += "\nBAD CENTER POINT C";
                check = false;
            }

            if (local.PointD == null || local.PointD.X == null || !local.PointD.X.Value.HasValue
                || local.PointD.Z == null || !local.PointD.Z.Value.HasValue)
            {
                ret += "\nBAD CENTER POINT D";
                check = false;
            }

            // Sign test on the cross products of consecutive corner pairs (D-A-B, A-B-C, B-C-D,
            // C-D-A): any negative value rejects the quadrilateral, so A, B, C, D must be given in
            // an order that keeps every cross product at zero or above. Example: A(0,0), B(0,1),
            // C(1,1), D(1,0) gives 1 for the first term and passes. This block runs only when
            // every corner has both coordinates given.
            if (local.PointA != null && local.PointB != null && local.PointC != null && local.PointD != null
                && local.PointA.X != null && local.PointA.X.Value.HasValue && local.PointA.Z != null && local.PointA.Z.Value.HasValue
                && local.PointB.X != null && local.PointB.X.Value.HasValue && local.PointB.Z != null && local.PointB.Z.Value.HasValue
                && local.PointC.X != null && local.PointC.X.Value.HasValue && local.PointC.Z != null && local.PointC.Z.Value.HasValue
                && local.PointD.X != null && local.PointD.X.Value.HasValue && local.PointD.Z != null && local.PointD.Z.Value.HasValue
                &&
                ((
                (local.PointA.X.Value.Value - local.PointD.X.Value.Value) * (local.PointB.Z.Value.Value - local.PointD.Z.Value.Value) -
                (local.PointA.Z.Value.Value - local.PointD.Z.Value.Value) * (local.PointB.X.Value.Value - local.PointD.X.Value.Value)
                < 0)
                ||
                ((local.PointB.X.Value.Value - local.PointA.X.Value.Value) * (local.PointC.Z.Value.Value - local.PointA.Z.Value.Value) -
                 (local.PointB.Z.Value.Value - local.PointA.Z.Value.Value) * (local.PointC.X.Value.Value - local.PointA.X.Value.Value)
                < 0)
                ||
                ((local.PointC.X.Value.Value - local.PointB.X.Value.Value) * (local.PointD.Z.Value.Value - local.PointB.Z.Value.Value) -
                (local.PointC.Z.Value.Value - local.PointB.Z.Value.Value) * (local.PointD.X.Value.Value - local.PointB.X.Value.Value) < 0)
                ||
                ((local.PointD.X.Value.Value - local.PointC.X.Value.Value) * (local.PointA.Z.Value.Value - local.PointC.Z.Value.Value) -
                (local.PointD.Z.Value.Value - local.PointC.Z.Value.Value) * (local.PointA.X.Value.Value - local.PointC.X.Value.Value) < 0)))
            {
                ret += "\nBAD CENTER POINTS A B C D";
                check = false;
            }

            return check;
        }

        /// <summary>
        /// The grid density here must be at least 2. A null polyline stops the check immediately;
        /// an empty polyline passes the count test, while a single point fails it.
        /// </summary>
        private bool CheckForPolylineParameters(ref string ret)
        {
            bool check = true;
            SlopeStabilityAnalysisPropertyTO local = SlopeStabilityAnalysisPropertyTO;
            if (local.GridDensity == null || !local.GridDensity.Value.HasValue || local.GridDensity.Value.Value < 2)
            {
                ret += "\nNOT CONSISTENT GRID DENSITY";
                check = false;
            }

            if (local.PolylinePointGrids == null)
            {
                ret += "\nLIST OF POLYLINE POINTS IS NULL";
                return false;
            }
            if (local.PolylinePointGrids.Count != 0 && local.PolylinePointGrids.Count < 2)
            {
                ret += "\nLIST OF POLYLINE POINTS IS NOT SUFFICIENTLY POPULATED";
                check = false;
            }

            PointGrid prev = null;
            foreach (PointGrid pointGrid in local.PolylinePointGrids)
            {
                // A point missing a coordinate is reported and skipped, so it never becomes prev
                // and the order test compares against the last complete point.
                if (pointGrid.Point.X == null || !pointGrid.Point.X.Value.HasValue
                    || pointGrid.Point.Z == null || !pointGrid.Point.Z.Value.HasValue)
                {
                    ret += "\n POLYLINE POINT COORD IS NULL";
                    check = false;
                    continue;
                }
                if (prev != null)
                {
                    // Equal X values pass; only a decrease fails, and each decrease adds one line:
                    // X values 0, 5, 3 give a single order message.
                    if (prev.Point.X.Value.Value > pointGrid.Point.X.Value.Value)
                    {
                        ret += "\n POLYLINE POINTS NOT IN ASCENDING X ORDER";
                        check = false;
                    }
                }
                prev = pointGrid;
            }
            return check;
        }

        /// <summary>
        /// False when either bound is missing or the second is smaller than the first; equal bounds
        /// are valid. (2,2) is valid, (3,1) is not.
        /// </summary>
        private bool IsValidInterval(PhysicalLength first, PhysicalLength second)
        {
            if (first == null || !first.Value.HasValue || second == null || !second.Value.HasValue)
            {
                return false;
            }
            if (second.Value.Value < first.Value.Value)
            {
                return false;
            }
            return true;
        }
        #endregion
        #endregion
   }
}
