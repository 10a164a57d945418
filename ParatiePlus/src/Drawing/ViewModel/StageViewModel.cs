/*
 * Connects a StageView, its many layered canvases and its mouse events to one Stage, and keeps the
 * drawing-object lists, result lists and in-progress point-picking state as shared fields. The
 * constructor calls EventsRegistration. Init then stores the graphic options, geometry info and
 * design assumption, assigns View, sets Stage and builds the soil result type list, in that order.
 * Assigning View copies each canvas reference from the view and subscribes the mouse handlers. The
 * first SizeChanged of the view runs FitToView once, guarded by Fitted. Destroy clears Stage,
 * calls DestroyFigures and EventsUnregistration, and then clears View.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.View;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model;
using ParatieAnalysis.Result;
using ParatiePlus.Util;
using ParatiePlus.Command;

namespace ParatiePlus.Drawing.ViewModel
{
    public partial class StageViewModel : MvvmlightCompatViewModel
    {

        #region Private Member

        /// <summary>
        /// Starts true; the two redraw flags that follow are left at the default false.
        /// </summary>
        private bool _forceWallInteractionDuringMouseMove = true;
        private bool _wallInteractionRedrawQueued;
        private bool _wallInteractionRedrawRunning;

        /// <summary>
        /// Set in Init before View is assigned, because the View setter reads DrawStageBackground
        /// from it.
        /// </summary>
        private GraphicOptions _graphicOptions;
        private GeometryInfo _geometryInfo;
        private DesignAssumption _currentDesignAssumption;
        /// <summary>
        /// False until the view's first SizeChanged; see the handler added in Init.
        /// </summary>
        private bool _fitted = false;

        /// <summary>
        /// These five canvases are not copied from the view in the View setter, unlike the public
        /// canvas properties, so that setter leaves them null.
        /// </summary>
        private Canvas Drive1Canvas;
        private Canvas Drive2Canvas;
        private Canvas Resist1Canvas;
        private Canvas Resist2Canvas;
        private Canvas TitleCanvas;

        /// <summary>
        /// Backing field of View; the setter does the canvas and event wiring, so assign through
        /// the property to get that wiring.
        /// </summary>
        private StageView _view;

        #endregion

        #region Public Member
        /// <summary>
        /// Keyed by result type, with one list of soil result drawing objects per key; it has no
        /// initializer, so it is null until assigned.
        /// </summary>
        private Dictionary<ResultType, List<ResultSoilDO>> ResultSoilDOList;

        /// <summary>
        /// Passed to RaisePropertyChanged by the Stage setter; it must equal the property name for
        /// bindings on Stage to refresh.
        /// </summary>
        public const string StagePropertyName = "Stage";
        private Stage _stage = null;

        #endregion

        /// <summary>
        /// Static, so one value is shared by every StageViewModel instance.
        /// </summary>
        public static bool IsLoadingProject { get; set; }

        #region Constructor

        /// <summary>
        /// Calls EventsRegistration as soon as the object exists, before Init gives it a view or a
        /// stage; Destroy calls the matching EventsUnregistration.
        /// </summary>
        public StageViewModel()
        {
            EventsRegistration();
        }

        /// <summary>
        /// Expects a non-null stageView, since its SizeChanged is subscribed first. The order of
        /// the steps matters: _graphicOptions has to be set before View is assigned, because the
        /// View setter dereferences it to decide the canvas background. Each call adds another
        /// SizeChanged handler and replaces ResultTypeSoilList with a fresh list.
        /// </summary>
        public void Init(StageView stageView, Stage stage, GeometryInfo geometryInfo, GraphicOptions graphicOptions, DesignAssumption currentDesignAssumption)
        {
            //questo serve per gestire il SizeChanged della StageView
            stageView.SizeChanged += (o, e) =>
            {
                // Fitted is set true before FitToView runs, so only the first resize fits the
                // drawing. A resize raised while fitting, or any later one, finds Fitted true and
                // does nothing. Setting Fitted back to false lets the next resize fit again.
                if (!this.Fitted)
                {
                    this.Fitted = true;
                    FitToView();
                }
            };
            // A null argument falls back to the application-wide GraphicOptions from the service
            // locator, so callers may pass null to use those.
            _graphicOptions = graphicOptions == null ? ServiceLocator.ApplicationService.GraphicOptions : graphicOptions;
            _geometryInfo = geometryInfo;
            _currentDesignAssumption = currentDesignAssumption;
            // Assigning the property rather than _view runs the canvas copying and mouse
            // subscription in the View setter.
            this.View = stageView;
            // Goes through the Stage property, so a change notification is raised for the new
            // stage.
            InitViewModel(stage);
            // Seventeen soil result types in a fixed order; the list is rebuilt on every Init, not
            // appended to.
            ResultTypeSoilList = new List<ResultType>();
            ResultTypeSoilList.Add(ResultType.SOIL_SIGMAV);
            ResultTypeSoilList.Add(ResultType.SOIL_SIGMAH);
            ResultTypeSoilList.Add(ResultType.SOIL_PORE);
            ResultTypeSoilList.Add(ResultType.SOIL_SU_A);
            ResultTypeSoilList.Add(ResultType.SOIL_PEQ);
            ResultTypeSoilList.Add(ResultType.SOIL_SU_P);
            ResultTypeSoilList.Add(ResultType.SOIL_APPCOHE_A);
            ResultTypeSoilList.Add(ResultType.SOIL_ZTAU);
            ResultTypeSoilList.Add(ResultType.SOIL_GRADIENT);
            ResultTypeSoilList.Add(ResultType.SOIL_USTAR);
            ResultTypeSoilList.Add(ResultType.SOIL_APPCOHE_P);
            ResultTypeSoilList.Add(ResultType.SOIL_EVC);
            ResultTypeSoilList.Add(ResultType.SOIL_EUR);
            ResultTypeSoilList.Add(ResultType.SOIL_KVC);
            ResultTypeSoilList.Add(ResultType.SOIL_KUR);
            ResultTypeSoilList.Add(ResultType.SOIL_EU);
            ResultTypeSoilList.Add(ResultType.SOIL_KU);
        }

        /// <summary>
        /// Only swaps the stage through the Stage property, which raises the Stage change
        /// notification; the view and options set by Init stay as they were.
        /// </summary>
        public void InitViewModel(Stage stage)
        {
            Stage = stage;
        }

        #endregion

        #region Public Method
        /// <summary>
        /// Clears Stage first, which raises the change notification with null. It then calls
        /// DestroyFigures while View and the canvas properties are still assigned, then
        /// EventsUnregistration, and clears View last. Setting View to null only stores null: the
        /// setter's null branch copies no canvases and detaches no mouse handlers, so the canvas
        /// properties keep their last references.
        /// </summary>
        public void Destroy()
        {
            Stage = null;
            DestroyFigures();
            EventsUnregistration();
            View = null;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Static, so every instance shares one menu view model reference.
        /// </summary>
        public static MenuViewModel menuViewModel { get; set; }

        /// <summary>
        /// Filled by Init; null before Init runs.
        /// </summary>
        public List<ResultType> ResultTypeSoilList { get; set; }
        /// <summary>
        /// Plain flag with no change notification; the SizeChanged handler from Init reads and sets
        /// it.
        /// </summary>
        public bool Fitted
        {
            get
            {
                return _fitted;
            }
            set
            {
                _fitted = value;
            }
        }

        /// <summary>
        /// The public canvases below are copied one by one from the same-named canvas of the view
        /// whenever a non-null View is assigned, and are null before the first assignment.
        /// </summary>
        public Canvas MainCanvas { get; set; }

        public Canvas DesignSectionCanvas { get; set; }

        public Canvas SoilLayerCanvas { get; set; }

        public Canvas WaterCanvas { get; set; }

        public Canvas SurchargesCanvas { get; set; }

        public Canvas SeismicWaterCanvas { get; set; }

        public Canvas TopLineCanvas { get; set; }

        public Canvas ZcutCanvas { get; set; }

        public Canvas MeasureCanvas { get; set; }

        public Canvas LeaderCanvas { get; set; }

        public Canvas DredCanvas { get; set; }

        public Canvas TieBackCanvas { get; set; }

        public Canvas GeogridCanvas { get; set; }

        public Canvas GeopileCanvas { get; set; }

        public Canvas RakerCanvas { get; set; }

        public Canvas StrutCanvas { get; set; }

        public Canvas SlabCanvas { get; set; }

        public Canvas WallCanvas { get; set; }

        public Canvas SeismicWallElementCanvas { get; set; }

        public Canvas ReinforcementCanvas { get; set; }

        public Canvas SpringCanvas { get; set; }

        public Canvas AnnularRingCanvas { get; set; }

        public Canvas FixedSupportCanvas { get; set; }

        public Canvas SlipRestraintCanvas { get; set; }

        public Canvas SurfaceSurchargeCanvas { get; set; }

        public Canvas WallSurchargeCanvas { get; set; }

        public Canvas WallLineLoadCanvas { get; set; }

        public Canvas Footing3DCanvas { get; set; }

        public Canvas Building3DCanvas { get; set; }

        public Canvas AnalysisStratigraphyCanvas { get; set; }

        public Canvas AnalysisTopLineCanvas { get; set; }

        public Canvas ResultCanvas { get; set; }

        public Canvas BoundaryConditionsCanvas { get; set; }

        public Canvas GridCanvas { get; set; }

        public Canvas DesignSectionSensitiveCanvas { get; set; }

        public Canvas SoilLayerSensitiveCanvas { get; set; }

        public Canvas WaterSensitiveCanvas { get; set; }

        public Canvas SurchargesSensitiveCanvas { get; set; }

        public Canvas SeismicWaterSensitiveCanvas { get; set; }

        public Canvas TopLineSensitiveCanvas { get; set; }

        public Canvas ZcutSensitiveCanvas { get; set; }

        public Canvas MeasureSensitiveCanvas { get; set; }

        public Canvas LeaderSensitiveCanvas { get; set; }

        public Canvas DredSensitiveCanvas { get; set; }

        public Canvas TieBackSensitiveCanvas { get; set; }

        public Canvas GeogridSensitiveCanvas { get; set; }

        public Canvas GeopileSensitiveCanvas { get; set; }

        public Canvas RakerSensitiveCanvas { get; set; }

        public Canvas StrutSensitiveCanvas { get; set; }

        public Canvas SlabSensitiveCanvas { get; set; }

        public Canvas WallSensitiveCanvas { get; set; }

        public Canvas SeismicWallElementSensitiveCanvas { get; set; }

        public Canvas ReinforcementSensitiveCanvas { get; set; }

        public Canvas SpringSensitiveCanvas { get; set; }

        public Canvas AnnularRingSensitiveCanvas { get; set; }

        public Canvas FixedSupportSensitiveCanvas { get; set; }

        public Canvas SlipRestraintSensitiveCanvas { get; set; }

        public Canvas WallInteractionCanvas { get; set; }

        public Canvas SurfaceSurchargeSensitiveCanvas { get; set; }

        public Canvas WallSurchargeSensitiveCanvas { get; set; }

        public Canvas WallLineLoadSensitiveCanvas { get; set; }

        public Canvas Footing3DSensitiveCanvas { get; set; }

        public Canvas Building3DSensitiveCanvas { get; set; }

        public Canvas AnalysisStratigraphySensitiveCanvas { get; set; }

        public Canvas AnalysisTopLineSensitiveCanvas { get; set; }

        public Canvas ResultSensitiveCanvas { get; set; }

        public Canvas BoundaryConditionsSensitiveCanvas { get; set; }

        public Canvas ExtraInfoCanvas { get; set; }

        public Canvas EditCanvas { get; set; }

        public Canvas DrawCanvas { get; set; }

        public Canvas OverlayedInfoCanvas { get; set; }

        /// <summary>
        /// Starts as the empty string rather than null.
        /// </summary>
        private string _messageError = string.Empty;
        /// <summary>
        /// Unlike Stage, its setter raises no change notification, so a bound control does not
        /// refresh when the value changes.
        /// </summary>
        public string MessageError
        {
            get
            {
                return _messageError;
            }
            set
            {
                _messageError = value;
            }
        }

        public StageView View
        {
            get
            {
                return _view;
            }
            // Each non-null assignment copies every public canvas from the view and adds one more
            // subscription of each mouse handler. Assigning the same view twice therefore makes
            // each handler run twice per event.
            set
            {
                _view = value;
                if (_view != null)
                {
                    // MainCanvas is taken first because the background step right after it writes
                    // to it. When DrawStageBackground is false it gets a brush with alpha 0, which
                    // paints nothing but, being non-null, still takes part in WPF hit testing,
                    // unlike a null background. When the option is true the existing Background is
                    // left untouched.
                    MainCanvas = _view.MainCanvas;

                    //sfondo
                    if (!_graphicOptions.DrawStageBackground)
                        MainCanvas.Background = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

                    // Drawing canvases, one per layer, ending with GridCanvas, which has no
                    // sensitive counterpart in the next block.
                    DesignSectionCanvas = _view.DesignSectionCanvas;
                    SoilLayerCanvas = _view.SoilLayerCanvas;
                    WaterCanvas = _view.WaterCanvas;
                    SurchargesCanvas = _view.SurchargesCanvas;
                    SeismicWaterCanvas = _view.SeismicWaterCanvas;
                    TopLineCanvas = _view.TopLineCanvas;
                    ZcutCanvas = _view.ZcutCanvas;
                    MeasureCanvas = _view.MeasureCanvas;
                    LeaderCanvas = _view.LeaderCanvas;
                    DredCanvas = _view.DredCanvas;
                    WallCanvas = _view.WallCanvas;
                    SeismicWallElementCanvas = _view.SeismicWallElementCanvas;
                    TieBackCanvas = _view.TieBackCanvas;
                    GeogridCanvas = _view.GeogridCanvas;
                    GeopileCanvas = _view.GeopileCanvas;
                    RakerCanvas = _view.RakerCanvas;
                    StrutCanvas = _view.StrutCanvas;
                    SlabCanvas = _view.SlabCanvas;
                    ReinforcementCanvas = _view.ReinforcementCanvas;
                    SpringCanvas = _view.SpringCanvas;
                    AnnularRingCanvas = _view.AnnularRingCanvas;
                    FixedSupportCanvas = _view.FixedSupportCanvas;
                    SlipRestraintCanvas = _view.SlipRestraintCanvas;
                    SurfaceSurchargeCanvas = _view.SurfaceSurchargeCanvas;
                    WallSurchargeCanvas = _view.WallSurchargeCanvas;
                    WallLineLoadCanvas = _view.WallLineLoadCanvas;
                    Footing3DCanvas = _view.Footing3DCanvas;
                    Building3DCanvas = _view.Building3DCanvas;
                    AnalysisStratigraphyCanvas = _view.AnalysisStratigraphyCanvas;
                    AnalysisTopLineCanvas = _view.AnalysisTopLineCanvas;
                    ResultCanvas = _view.ResultCanvas;
                    BoundaryConditionsCanvas = _view.BoundaryConditionsCanvas;
                    GridCanvas = _view.GridCanvas;

                    // Sensitive canvases, named after the drawing ones above. ExtraInfoCanvas,
                    // EditCanvas, DrawCanvas, OverlayedInfoCanvas and WallInteractionCanvas have
                    // no drawing counterpart in the first block.
                    DesignSectionSensitiveCanvas = _view.DesignSectionSensitiveCanvas;
                    SoilLayerSensitiveCanvas = _view.SoilLayerSensitiveCanvas;
                    WaterSensitiveCanvas = _view.WaterSensitiveCanvas;
                    SurchargesSensitiveCanvas = _view.SurchargesSensitiveCanvas;
                    SeismicWaterSensitiveCanvas = _view.SeismicWaterSensitiveCanvas;
                    TopLineSensitiveCanvas = _view.TopLineSensitiveCanvas;
                    ZcutSensitiveCanvas = _view.ZcutSensitiveCanvas;
                    MeasureSensitiveCanvas = _view.MeasureSensitiveCanvas;
                    LeaderSensitiveCanvas = _view.LeaderSensitiveCanvas;
                    DredSensitiveCanvas = _view.DredSensitiveCanvas;
                    RakerSensitiveCanvas = _view.RakerSensitiveCanvas;
                    StrutSensitiveCanvas = _view.StrutSensitiveCanvas;
                    SlabSensitiveCanvas = _view.SlabSensitiveCanvas;
                    WallSensitiveCanvas = _view.WallSensitiveCanvas;
                    SeismicWallElementSensitiveCanvas = _view.SeismicWallElementSensitiveCanvas;
                    TieBackSensitiveCanvas = _view.TieBackSensitiveCanvas;
                    GeogridSensitiveCanvas = _view.GeogridSensitiveCanvas;
                    GeopileSensitiveCanvas = _view.GeopileSensitiveCanvas;
                    ReinforcementSensitiveCanvas = _view.ReinforcementSensitiveCanvas;
                    SpringSensitiveCanvas = _view.SpringSensitiveCanvas;
                    AnnularRingSensitiveCanvas = _view.AnnularRingSensitiveCanvas;
                    FixedSupportSensitiveCanvas = _view.FixedSupportSensitiveCanvas;
                    SlipRestraintSensitiveCanvas = _view.SlipRestraintSensitiveCanvas;
                    SurfaceSurchargeSensitiveCanvas = _view.SurfaceSurchargeSensitiveCanvas;
                    WallSurchargeSensitiveCanvas = _view.WallSurchargeSensitiveCanvas;
                    WallLineLoadSensitiveCanvas = _view.WallLineLoadSensitiveCanvas;
                    Footing3DSensitiveCanvas = _view.Footing3DSensitiveCanvas;
                    Building3DSensitiveCanvas = _view.Building3DSensitiveCanvas;
                    AnalysisStratigraphySensitiveCanvas = _view.AnalysisStratigraphySensitiveCanvas;
                    AnalysisTopLineSensitiveCanvas = _view.AnalysisTopLineSensitiveCanvas;
                    ResultSensitiveCanvas = _view.ResultSensitiveCanvas;
                    BoundaryConditionsSensitiveCanvas = _view.BoundaryConditionsSensitiveCanvas;
                    ExtraInfoCanvas = _view.ExtraInfoCanvas;
                    EditCanvas = _view.EditCanvas;
                    DrawCanvas = _view.DrawCanvas;
                    OverlayedInfoCanvas = _view.OverlayedInfoCanvas;
                    WallInteractionCanvas = _view.WallInteractionCanvas;

                    // These handlers are added only in the non-null branch; nothing in this setter
                    // removes them.
                    _view.MouseDown += MouseDown;
                    _view.MouseMove += MouseMove;
                    _view.MouseUp += MouseUp;
                    _view.MouseWheel += MouseWheel;
                    //double click
                    _view.MouseDoubleClick += MouseDoubleClick;
                }


            }

        }
        /// <summary>
        /// The figure, drawing-object and result collections below have no initializer, so each is
        /// null until assigned; callers must assign or null-check before use.
        /// </summary>
        public DesignSectionFigure DesignSectionFigure { get; set; }
        public List<SoilLayerDO> SoilLayerDOList { get; set; }

        public List<WaterLinePartDO> WaterLinePartDOList { get; set; }

        public List<SurchargesPartDO> SurchargesPartDOList { get; set; }

        public List<WaterLiningDO> WaterLiningDOList { get; set; }

        public List<WaterTableDO> WaterTableDOList { get; set; }

        public List<WellPointDO> WellPointDOList { get; set; }

        public List<FluxViewPortDO> FluxViewPortDOList { get; set; }

        public List<PressureInspectorDO> PressureInspectorDOList { get; set; }

        public List<PipingInspectorDO> PipingInspectorDOList { get; set; }

        public WaterCustomLineDO WaterCustomLineDO { get; set; }

        public List<WaterLiningFigure> WaterLiningFigureList { get; set; }

        public List<TopLinePartDO> TopLinePartDOList { get; set; }

        public List<ZcutDO> ZcutDOList { get; set; }

        public List<MeasuringDO> MeasureDOList { get; set; }

        public List<LeaderDO> LeaderDOList { get; set; }

        public List<DredDO> DredDOList { get; set; }

        public List<WallFigure> WallFigureList { get; set; }

        public List<AxisymmFigure> AxisymmFigureList { get; set; }

        public List<SlopeStabilitySliceFigure> SlopeStabilitySliceFigureList { get; set; }

        public SlopeStabilityCriticalSurfaceSlicesFigure SlopeStabilityCriticalSurfaceFigure { get; set; }

        public List<SlopeStabilityCriticalSurfacesFigure> SlopeStabilityCriticalSurfacesFigureList { get; set; }

        public List<SlopeStabilityFoSContourFigure> SlopeStabilityFoSContourFigureList { get; set; }

        public List<WallElementDO> WallElementDOList { get; set; }

        public List<CombinedWallElementDO> CombinedWallElementDOList { get; set; }

        public List<ReinforcementShearFigure> ReinforcementShearFigureList { get; set; }

        public List<LongitudinalReinforcementDO> LongitudinalReinforcementDOList { get; set; }

        public List<TieBackDO> TieBackDOList { get; set; }

        public List<GeogridDO> GeogridDOList { get; set; }

        public List<GeopileDO> GeopileDOList { get; set; }

        public List<StrutDO> StrutDOList { get; set; }

        public List<SlabDO> SlabDOList { get; set; }

        public List<RakerDO> RakerDOList { get; set; }

        public List<SpringDO> SpringDOList { get; set; }

        public List<AnnularRingDO> AnnularRingDOList { get; set; }

        public List<SeismicWallElementFigure> SeismicWallElementFigureList { get; set; }

        public List<SeismicWaterFigure> SeismicWaterFigureList { get; set; }

        public List<FixedSupportDO> FixedSupportDOList { get; set; }

        public List<SlipRestraintDO> SlipRestraintDOList { get; set; }

        public List<SurfaceSurchargeDO> SurfaceSurchargeDOList { get; set; }

        public List<WallSurchargeDO> WallSurchargeDOList { get; set; }

        public List<WallLineLoadDO> WallLineLoadDOList { get; set; }

        public List<Footing3DDO> Footing3DDOList { get; set; }

        public List<Building3DDO> Building3DDOList { get; set; }
        /// <summary>
        /// The setter raises the notification on every assignment, including one with the same
        /// stage or with null, as Destroy does.
        /// </summary>
        public Stage Stage
        {
            get
            {
                return _stage;
            }
            set
            {
                _stage = value;
                this.RaisePropertyChanged(StagePropertyName);
            }
        }
        /// <summary>
        /// Result drawing-object lists, one per result kind; like the lists above, each is null
        /// until assigned.
        /// </summary>
        public List<ResultDisplacementsDO> ResultDisplacementsDOList { get; set; }

        public List<ResultBeamMomentDO> ResultBeamMomentDOList { get; set; }

        public List<ResultBeamShearDO> ResultBeamShearDOList { get; set; }

        public List<ResultBeamHoopForceDO> ResultBeamHoopForceDOList { get; set; }

        public List<ResultBeamAxialDO> ResultBeamAxialDOList { get; set; }

        public List<ResultOneLegMomentDO> ResultOneLegMomentDOList { get; set; }

        public List<ResultOneLegShearDO> ResultOneLegShearDOList { get; set; }

        public List<ResultAxialLeftLegDO> ResultAxialLeftLegDOList { get; set; }

        public List<ResultAxialRightLegDO> ResultAxialRightLegDOList { get; set; }

        public List<ResultCwallMomentDO> ResultCwallMomentDOList { get; set; }

        public List<ResultJointUnitShearForceDO> ResultJointUnitShearForceDOList { get; set; }

        public List<ResultJointPlasticDeformationDO> ResultJointPlasticDeformationDOList { get; set; }

        public List<ResultWireDO> ResultWireDOList { get; set; }

        public List<ResultSlipRestraintDO> ResultSlipRestraintDOList { get; set; }

        public List<ResultCelaDO> ResultCelaDOList { get; set; }

        public List<ResultAnnularRingDO> ResultAnnularRingDOList { get; set; }

        public List<ResultTrusDO> ResultTrusDOList { get; set; }

        public List<ResultSlabSummaryDO> ResultSlabSummaryDOList { get; set; }

        public List<ResultSlabShearDO> ResultSlabShearDOList { get; set; }
        #endregion

        #region Protected member
        /// <summary>
        /// Starts at (0,0).
        /// </summary>
        protected Point ClickedPointS = new Point();

        //custom layer 
        protected CircleFigureSimple FlyingPointForCustomLayer;
        /// <summary>
        /// The point lists for the click-by-click drawing modes start empty, while their companion
        /// figure fields start null.
        /// </summary>
        protected List<PointXZ> ClickedPointsForCustomLayer = new List<PointXZ>();
        protected LineFigureSimple ActualSegmentForCustomLayer;
        protected List<LineFigureSimple> TopLineForCustomLayer = new List<LineFigureSimple>();

        //lens
        protected CircleFigureSimple FlyingPointForLens;
        /// <summary>
        /// Lens picking keeps a closing segment in addition to the flying point and current
        /// segment; it is the only mode here with one.
        /// </summary>
        protected List<PointXZ> ClickedPointsForLens = new List<PointXZ>();
        protected LineFigureSimple ActualSegmentForLens;
        protected LineFigureSimple ClosingSegmentForLens;
        protected List<LineFigureSimple> TopLineForLens = new List<LineFigureSimple>();
        /// <summary>
        /// Both lens flags start false.
        /// </summary>
        protected bool IsPointAccettable = false;
        protected bool IsLensCommittable = false;

        //custom water
        protected CircleFigureSimple FlyingPointForCustomWater;
        /// <summary>
        /// Flying point for the pressure inspector, declared among the custom water fields and,
        /// like them, null at start.
        /// </summary>
        protected CircleFigureSimple FlyingPointForPressureInspector;
        protected List<PointXZ> ClickedPointsForCustomWater = new List<PointXZ>();
        protected LineFigureSimple ActualSegmentForCustomWater;
        protected List<LineFigureSimple> TopLineForCustomWater = new List<LineFigureSimple>();

        //custom slope surface
        protected CircleFigureSimple FlyingPointForCustomSlopeSurface;
        /// <summary>
        /// Same set of fields as the custom layer mode: a flying point, the clicked points, the
        /// current segment and a list of line figures.
        /// </summary>
        protected List<PointXZ> ClickedPointsForCustomSlopeSurface = new List<PointXZ>();
        protected LineFigureSimple ActualSegmentForCustomSlopeSurface;
        protected List<LineFigureSimple> TopLineForCustomSlopeSurface = new List<LineFigureSimple>();

        //measure
        protected RectangleFigureSimple FixedPointForMeasure;
        /// <summary>
        /// Measuring uses rectangle figures for its points, one fixed and three flying, plus two
        /// junction segments besides the current one.
        /// </summary>
        protected RectangleFigureSimple FlyingPointForMeasure;
        protected RectangleFigureSimple FlyingPointForMeasureQuote1;
        protected RectangleFigureSimple FlyingPointForMeasureQuote2;
        protected List<PointXZ> ClickedPointsForMeasure = new List<PointXZ>();
        protected LineFigureSimple ActualSegmentForMeasure;
        protected LineFigureSimple JunctionSegmentForMeasure1;
        protected LineFigureSimple JunctionSegmentForMeasure2;

        //leader
        protected LineFigureSimple ActualSegmentForLeader;
        /// <summary>
        /// Leader mode has one current segment, the clicked points, and a fixed and a flying
        /// rectangle point.
        /// </summary>
        protected List<PointXZ> ClickedPointsForLeader = new List<PointXZ>();
        protected RectangleFigureSimple FixedPointForLeader;
        protected RectangleFigureSimple FlyingPointForLeader;

        //flyingPolygon
        protected FlyingPolygonFigure FlyingPolygon;

        //MIDDLE BUTTON
        protected Point MiddleButtonPointStart = new Point();
        /// <summary>
        /// Two doubles that start at 0, next to the middle button start point at (0,0).
        /// </summary>
        protected double MiddleButtonPOXS;
        protected double MiddleButtonPOZS;

        #endregion
    }
}
