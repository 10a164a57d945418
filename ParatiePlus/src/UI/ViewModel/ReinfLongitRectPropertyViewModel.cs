/*
 * Edits one longitudinal reinforcement cage of a wall element in a WPF window. It loads the cage
 * and its section from the main model service, lets the user step through rebar layers and tie
 * layers, checks the edits, and registers them as a modify action. Init resolves the cage, wall
 * element, wall and design section, builds the navigation lists and selects the starting layer.
 * View must be assigned before Init, because Init and the tab switch both reach into the view.
 * Many property setters call UpdatePreview, which redraws two WPF canvases (side and top outlines
 * of the wall) and an OxyPlot cross section for solid, pile (Tangent/Offset) or T-shaped sections.
 */
using log4net;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using OxyPlot.Wpf;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Holds the edited LongitudinalReinforcementTO and the current rebar and tie selections. Both
    /// selections are 1-based positions into RebarStrips and ShearStrips. The shear position keeps
    /// its default 0 until a tie layer is actually selected.
    /// </summary>
    public class ReinfLongitRectPropertyViewModel : MvvmlightCompatViewModel
    {
        #region Fields
        /// <summary>
        /// The command handlers log their own names at Debug level, and both drawing stages of
        /// InitPreview log caught exceptions and stack traces at Info level.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(ReinfLongitRectPropertyViewModel));
        /// <summary>
        /// Redraw counter: UpdatePreview increments it on every call and InitPreview logs it, so
        /// the log shows how many redraws a single edit or initialisation triggers.
        /// </summary>
        public int ii = 0;
        /// <summary>
        /// Backing field for View. DestroyView sets it to null after OK or Cancel closes the
        /// window; several handlers read it directly rather than through the View getter.
        /// </summary>
        private ReinfLongitRectPropertyView _view;

        /// <summary>
        /// These name constants are passed to Set and RaisePropertyChanged, so each must match its
        /// property name exactly for bindings to refresh.
        /// </summary>
        public const string PlotBarInfoPropertyName = "PlotBarInfo";
         
        public const string PlotAxesPropertyName = "PlotAxes";
         
        public const string PlotGridPropertyName = "PlotGrid";

        public const string LongitudinalReinforcementTOPropertyName = "LongitudinalReinforcementTO";

        /// <summary>
        /// The edited transfer object. The strip lists are built from its left, right and tie
        /// lists, and ApplyModification checks it before passing it to the modify action.
        /// </summary>
        private LongitudinalReinforcementTO _longitudinalReinforcementTO;

        public const string WallPropertyName = "Wall";

        private Wall _wall;

        public const string WallElementPropertyName = "WallElement";

        private BaseWallElement _wallElement;

        public const string DesignSectionPropertyName = "DesignSection";

        private DesignSection _designSection;

        public const string RebarStripsPropertyName = "RebarStrips";

        /// <summary>
        /// Navigation list filled by InitRebarsStrip; CurrentRebarIndex is a 1-based position in
        /// it, so position p maps to element p - 1.
        /// </summary>
        private List<RebarTO> _rebarStrips;

        public const string CurrentRebarPropertyName = "CurrentRebar";

        private RebarTO _currentRebar;

        public const string GenericRebarTOPropertyName = "GenericRebarTO";

        /// <summary>
        /// Selected entry of GenericRebarsTOList; this is the item ExecuteDeleteRebarCommand
        /// removes.
        /// </summary>
        private RebarTO _genericRebarTO;

        public const string CurrentRebarIndexPropertyName = "CurrentRebarIndex";

        private int _currentRebarIndex;

        public const string BottomQuotePropertyName = "BottomQuote";

        /// <summary>
        /// Lowest level of the whole reinforcement, computed by UpdateBottomQuote as StartingQuote
        /// minus Length.
        /// </summary>
        private PhysicalBase _bottomQuote;

        public const string SegmentLengthPropertyName = "SegmentLength";

        /// <summary>
        /// Taken from the section's ConcreteSpacing in Init. It is the numerator in
        /// UpdateNumberPerSegment and the height of the top-view rectangle.
        /// </summary>
        private PhysicalBase _segmentLength;

        public const string AreaOfRebarPropertyName = "AreaOfRebar";

        private PhysicalArea _areaOfRebar;

        public const string NumberPerSegmentPropertyName = "NumberPerSegment";

        /// <summary>
        /// Kept as text because UpdateNumberPerSegment produces it with int.ToString after flooring
        /// the division.
        /// </summary>
        private string _numberPerSegment;

        public const string RebarSideLabelPropertyName = "RebarSideLabel";

        private String _rebarSideLabel;

        public const string ShearReinforcementTOPropertyName = "ShearReinforcementTO";

        /// <summary>
        /// Tie layer selected by SetShearAtIndex. Its setter recomputes BottomShearQuote before
        /// redrawing.
        /// </summary>
        private ShearReinforcementTO _shearReinforcementTO;

        public const string CurrentShearReinforcementPropertyName = "CurrentShearReinforcement";

        private ShearReinforcementTO _currentShearReinforcement;

        public const string BottomShearQuotePropertyName = "BottomShearQuote";

        private PhysicalBase _bottomShearQuote;

        public const string CurrentShearIndexPropertyName = "CurrentShearIndex";

        private int _currentShearIndex;

        public const string StirrupsPerUnitPropertyName = "StirrupsPerUnit";

        private int _stirrupsPerUnit;

        public const string StirrupsStepPropertyName = "StirrupsStep";

        private PhysicalLength _stirrupsStep;

        public const string ShearStripsPropertyName = "ShearStrips";

        private List<ShearReinforcementTO> _shearStrips;

        public const string AreaOfShearRebarPropertyName = "AreaOfShearRebar";

        private PhysicalArea _areaOfShearRebar;

        /// <summary>
        /// The constructor adds these axis instances to the plot model. InitPreview replaces them
        /// with new LinearAxis objects on every redraw while PlotAxes is true.
        /// </summary>
        LinearAxis _xAxisSection = new LinearAxis();
        LinearAxis _yAxisSection = new LinearAxis();
        /// <summary>
        /// Drawing colours: concrete outlines and fill, rebar stroke and fill (also used for the
        /// dashed tie lines), and the red used for dimension lines and the pile-diameter arrow.
        /// </summary>
        private OxyColor boundary_color = OxyColors.DarkOrange;
        private OxyColor concrete_fill_color = OxyColors.LightGray;
        private OxyColor rebar_color = OxyColors.Black;
        private OxyColor rebar_fill_color = OxyColors.DarkGray;
        private OxyColor ties_color = OxyColors.DarkGoldenrod;
        private OxyColor dimlinecolor = OxyColors.Red;
        /// <summary>
        /// Number of piles in the Tangent/Offset drawing and in GetMinMax's x range. With 2, the
        /// reference row draws three piles and a symmetric second row draws two.
        /// </summary>
        private int _npiles_shown = 2;

        /// <summary>
        /// A value of -1 means the width is not captured yet. The View accessors store ActualWidth
        /// the first time the view is present and this field is still ≤ 0. If ActualWidth is 0
        /// before layout, a later access retries. ExecuteReduceViewCommand animates back to this
        /// width.
        /// </summary>
        private double _windowidth = -1;
        /// <summary>
        /// Init binds middle-button drag to panning on this controller and installs it on the
        /// section plot view.
        /// </summary>
        PlotController plotController = new PlotController();
        /// <summary>
        /// The three plot toggles start enabled. Each setter redraws, and InitPreview reads the
        /// backing fields directly.
        /// </summary>
        private bool _plotBarInfo = true;
        private bool _plotAxes = true;
        private bool _plotGrid = true;

        /// <summary>
        /// Created by ExecuteExpandViewCommand and placed in column 2 of MainContainer;
        /// ExecuteReduceViewCommand removes the same instance.
        /// </summary>
        public Canvas RelationListCanvas;
        #endregion

        /// <summary>
        /// Creates the cross-section plot model with a one-unit border and 10-unit margins, and
        /// adds X and Y axes labelled with the current length unit. No view exists yet, so no
        /// preview is drawn here.
        /// </summary>
        public ReinfLongitRectPropertyViewModel()
        {
            PlotModelSection = new PlotModel();
            PlotModelSection.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            PlotModelSection.PlotMargins = new OxyThickness(10, 10, 10, 10);

            AddAxisToPlotModel(AxisPosition.Bottom, _xAxisSection, PlotModelSection, "X (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")", 0, 1);
            AddAxisToPlotModel(AxisPosition.Left, _yAxisSection, PlotModelSection, "Y (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")", 0, 1);
        }

        /// <summary>
        /// Opens the editor from a rebar. It finds the owning longitudinal reinforcement by rebar
        /// id and runs the shared Init with that id, so the matching layer is preselected. Then it
        /// shows tab 0.
        /// </summary>
        public void Init(Rebar rebar)
        {
            var model_service = ServiceLocator.MainModelService;
            LongitudinalReinforcement lr = model_service.GetLongitudinalReinforcementByRebarId(rebar.Id);
            Init(lr, rebar.Id);
            ActivateTab(0);
        }
        /// <summary>
        /// Opens the editor from a tie layer. Both overloads pass the id to InitRebarIndex and
        /// InitShearIndex; the list that does not contain it falls back to position 1. This
        /// overload shows tab 1.
        /// </summary>
        public void Init(ShearReinforcement shear)
        {
            var model_service = ServiceLocator.MainModelService;
            LongitudinalReinforcement lr = model_service.GetLongitudinalReinforcementByShearId(shear.Id);
            Init(lr, shear.Id);
            ActivateTab(1);
        }
        /// <summary>
        /// Walks the model from reinforcement to cage to wall element, then reads the wall and
        /// design section from there. The order matters: WallElement must be set before
        /// InitRebarsStrip reads its section, and SegmentLength before SetRebarAtIndex calls
        /// UpdateNumberPerSegment, which does nothing while the segment length is null.
        /// </summary>
        private void Init(LongitudinalReinforcement longReinforcement, int reinforcementId)
        {
            var model_service = ServiceLocator.MainModelService;
            ReinforcementCage cage = model_service.GetReinforcementCageByLongitudinaleReinforcementId(longReinforcement.Id);
            WallElement = model_service.GetWallElementByReinforcementCage(cage);
            Wall = WallElement.Wall;
            DesignSection = model_service.GetDesignSectionByWallElementId(WallElement.Id);
            SegmentLength = WallElement.GetSection().ConcreteSpacing;
            
            // The transfer object must exist before the strip lists are built from it. Its setter
            // also computes BottomQuote and triggers a redraw.
            LongitudinalReinforcementTO = LongitudinalReinforcementTO.CreateTO(longReinforcement);
            InitRebarsStrip();
            InitShearsStrip();
            // The index methods read _rebarStrips and _shearStrips, so both strips are built
            // first. The same id is searched in both lists.
            InitRebarIndex(reinforcementId);
            InitShearIndex(reinforcementId);
            // Runs after InitShearIndex so that UpdateShearBottomQuote sees the selected tie
            // layer. With no ties, _shearReinforcementTO is still null and BottomShearQuote is
            // left unset.
            UpdateBottomQuote();
            UpdateShearBottomQuote();


            // _view.PlotViewSection is used here, so the View property must already be assigned
            // when Init is called.
            plotController.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);
            _view.PlotViewSection.Controller = plotController;
            
            // Cartesian plot type keeps equal scaling on both axes, so pile circles and bar
            // circles stay round. The legend is added each time Init runs.
            PlotModelSection.Legends.Add(new Legend() { LegendPlacement = LegendPlacement.Outside });
            PlotModelSection.PlotType = PlotType.Cartesian;
            PlotModelSection.Background = OxyColors.Ivory;
            // Final redraw after every property is in place. Setter calls earlier in Init already
            // redraw as soon as the canvases are present.
            UpdatePreview();
        }
        /// <summary>
        /// Sets up a solid axis that crosses at zero with crossing ticks and adds it to the model.
        /// The min argument becomes Minimum, but max goes to both MaximumPadding and MinimumPadding
        /// rather than Maximum. Grid lines follow _plotGrid at call time, and InitPreview later
        /// overwrites Minimum and Maximum.
        /// </summary>
        private void AddAxisToPlotModel(AxisPosition pos, LinearAxis axis, PlotModel plotModel, string label, double min = 0, double max = 1)
        {
            axis.AxislineStyle = LineStyle.Solid;
            axis.PositionAtZeroCrossing = true;
            axis.TickStyle = TickStyle.Crossing;
            axis.Minimum = min;
            axis.MaximumPadding = max;
            axis.MinimumPadding = max;
            axis.Position = pos;
            axis.Title = label;
            if (_plotGrid)
            {
                axis.MajorGridlineStyle = LineStyle.Solid;
                axis.MinorGridlineStyle = LineStyle.Dot;
            }
            else
            {
                axis.MajorGridlineStyle = LineStyle.None;
                axis.MinorGridlineStyle = LineStyle.None;
            }

            plotModel.Axes.Add(axis);
        }
        /// <summary>
        /// Builds the list that the previous/next rebar commands cycle through. For Tangent and
        /// Offset sections only LeftRebarsTOList is used. For every other type it is left then
        /// right, so with 3 left and 2 right layers, positions 1–3 are left and 4–5 are right.
        /// </summary>
        private void InitRebarsStrip()
        {
            // Tangent and Offset are the pile-type sections; only the left list is drawn for them
            // in InitPreview.
            bool circular = (_wallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Tangent || _wallElement.GetSection().ConcreteSectionType == ConcreteSectionTypeEnum.Offset);
            List<RebarTO> list_rebar = new List<RebarTO>();
            list_rebar = new List<RebarTO>();
            list_rebar.AddRange(_longitudinalReinforcementTO.LeftRebarsTOList);
            if (!circular)
            {
                list_rebar.AddRange(_longitudinalReinforcementTO.RightRebarsTOList);
            }
            RebarStrips = list_rebar;
        }
        /// <summary>
        /// ShearStrips takes whatever ShearReinforcementsTOList returns; the setter redraws.
        /// </summary>
        private void InitShearsStrip() { 
            ShearStrips=LongitudinalReinforcementTO.ShearReinforcementsTOList;
        }

        /// <summary>
        /// Linear search counting from 1 for the layer whose Id equals reinforcementId. The loop
        /// keeps going after a match, so if two entries share the id the later position wins. If
        /// nothing matches, position 1 is used.
        /// </summary>
        private void InitRebarIndex(int reinforcementId)
        {
            int foundIndex = -1;
            int index = 1;
            foreach (RebarTO rebar in _rebarStrips)
            {
                if (rebar.Id == reinforcementId)
                {
                    foundIndex = index;
                }
                index++;

            }

            if (foundIndex >= 0)
            {
                SetRebarAtIndex(foundIndex);
                return;
            }

            // Fallback to the first layer. With an empty strip list, SetRebarAtIndex only sets the
            // index and leaves CurrentRebar as it was.
            SetRebarAtIndex(1);


        }
        /// <summary>
        /// Same search over the tie layers. The fallback to position 1 happens only when ties
        /// exist, so with none the shear index stays at its previous value (0 on a fresh instance)
        /// and ShearReinforcementTO stays null.
        /// </summary>
        private void InitShearIndex(int reinforcementId)
        {
            int foundIndex = -1;
            int index = 1;
            foreach (ShearReinforcementTO shear in _shearStrips)
            {
                if (shear.Id == reinforcementId)
                {
                    foundIndex = index;
                }
                index++;

            }

            if (foundIndex >= 0)
            {
                SetShearAtIndex(foundIndex);
                return;
            }
            if (_shearStrips.Count > 0)
            {
                SetShearAtIndex(1);
            }

        }

        /// <summary>
        /// Goes through the View getter, which may capture the window width as a side effect.
        /// </summary>
        private void ActivateTab(int index)
        {
            View.ActivateTab(index);
        }

        /// <summary>
        /// Only the view reference is dropped. SideCanvas and TopCanvas still point at the closed
        /// view's canvases.
        /// </summary>
        private void DestroyView()
        {
            _view = null;
        }

        /// <summary>
        /// Assigning the view is what lets InitPreview draw, because SideCanvas and TopCanvas are
        /// taken from it. The width capture appears in both accessors because ActualWidth can be 0
        /// before layout; in that case _windowidth stays ≤ 0 and a later access tries again.
        /// </summary>
        public ReinfLongitRectPropertyView View
        {
            get
            {
                if (_view != null && _windowidth <= 0)
                {
                    // salva la larghezza al primo giro, per poterla ripristinare 
                    // quando si chiuderà il pannello della posa armature
                    _windowidth = _view.ActualWidth;
                }
                return _view;
            }
            set
            {
                _view = value;

                if (_view != null)
                {
                    SideCanvas = _view.SideCanvas;
                    TopCanvas = _view.TopCanvas;
                }
                if (_view != null && _windowidth <= 0)
                {
                    // salva la larghezza al primo giro, per poterla ripristinare 
                    // quando si chiuderà il pannello della posa armature
                    _windowidth = _view.ActualWidth;
                }
            }
        }

        /// <summary>
        /// Sets and gets the PlotBarInfo property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool PlotBarInfo
        {
            get
            {
                return _plotBarInfo;
            }
            set
            {
                Set(PlotBarInfoPropertyName, ref _plotBarInfo, value);
                // When false, InitPreview skips the bar and tie arrows, the per-bar name labels
                // and the common-name remark.
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the PlotAxes property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool PlotAxes
        {
            get
            {
                return _plotAxes;
            }
            set
            {
                Set(PlotAxesPropertyName, ref _plotAxes, value);
                // When false, InitPreview clears the axes and neither rebuilds them nor sets their
                // range.
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the PlotGrid property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool PlotGrid
        {
            get
            {
                return _plotGrid;
            }
            set
            {
                Set(PlotGridPropertyName, ref _plotGrid, value);
                // The grid style is applied by AddAxisToPlotModel. A change therefore appears only
                // when axes are rebuilt, which happens only while PlotAxes is true.
                UpdatePreview();
            }
        }

        /// <summary>
        /// Sets and gets the LongitudinalReinforcementTO transferObject.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public LongitudinalReinforcementTO LongitudinalReinforcementTO
        {
            get
            {
                return _longitudinalReinforcementTO;
            }

            set
            {
                Set(LongitudinalReinforcementTOPropertyName, ref _longitudinalReinforcementTO, value);
                // BottomQuote is recomputed from the new object before the redraw.
                UpdateBottomQuote();
                UpdatePreview();
            }
        }

        /// <summary>
        /// Sets and gets the Wall property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public Wall Wall
        {
            get
            {
                return _wall;
            }

            // Wall, WallElement and DesignSection raise change notification but do not redraw.
            set
            {
                Set(WallPropertyName, ref _wall, value);
            }
        }

        /// <summary>
        /// Sets and gets the WallElement property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public BaseWallElement WallElement
        {
            get
            {
                return _wallElement;
            }

            set
            {
                Set(WallElementPropertyName, ref _wallElement, value);
            }
        }

        /// <summary>
        /// Sets and gets the DesignSection property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public DesignSection DesignSection
        {
            get
            {
                return _designSection;
            }

            set
            {
                Set(DesignSectionPropertyName, ref _designSection, value);
            }
        }

        /// <summary>
        /// Sets and gets the RebarStrips property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public List<RebarTO> RebarStrips
        {
            get
            {
                return _rebarStrips;
            }

            set
            {
                // Replacing the strip list redraws; CurrentRebarIndex is not re-checked against
                // the new length here.
                Set(RebarStripsPropertyName, ref _rebarStrips, value);
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the CurrentRebar property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public RebarTO CurrentRebar
        {
            get
            {
                return _currentRebar;
            }
            set
            {
                // SetRebarAtIndex may replace Diameter on this same object afterwards. That change
                // does not go through this setter, so SetRebarAtIndex raises the notification
                // itself.
                Set(CurrentRebarPropertyName, ref _currentRebar, value);
                UpdatePreview();
            }
        }

        /// <summary>
        /// Sets and gets the GenericRebarTO property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public RebarTO GenericRebarTO
        {
            get
            {
                return _genericRebarTO;
            }

            set
            {
                Set(GenericRebarTOPropertyName, ref _genericRebarTO, value);
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the CurrentRebarIndex property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public int CurrentRebarIndex
        {
            get
            {
                return _currentRebarIndex;
            }

            set
            {
                // A 1-based position in RebarStrips. SetRebarAtIndex may store 0 when the list is
                // empty or when navigation wraps on an empty list.
                Set(CurrentRebarIndexPropertyName, ref _currentRebarIndex, value);
                UpdatePreview();
            }
        }

        /// <summary>
        /// Sets and gets the BottomQuote property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PhysicalBase BottomQuote
        {
            get
            {
                return _bottomQuote;
            }

            set
            {
                Set(BottomQuotePropertyName, ref _bottomQuote, value);
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the SegmentLength property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PhysicalBase SegmentLength
        {
            get
            {
                return _segmentLength;
            }

            set
            {
                // Also sets the top-view rectangle height and, through UpdateNumberPerSegment, the
                // displayed count.
                Set(SegmentLengthPropertyName, ref _segmentLength, value);
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the AreaOfRebar property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PhysicalArea AreaOfRebar
        {
            get
            {
                return _areaOfRebar;
            }

            set
            {
                Set(AreaOfRebarPropertyName, ref _areaOfRebar, value);
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the NumberPerSegment property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string NumberPerSegment
        {
            get
            {
                return _numberPerSegment;
            }

            set
            {
                Set(NumberPerSegmentPropertyName, ref _numberPerSegment, value);
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the RebarSideLabel property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public string RebarSideLabel
        {
            get
            {
                return _rebarSideLabel;
            }

            set
            {
                Set(RebarSideLabelPropertyName, ref _rebarSideLabel, value);
                UpdatePreview();
            }
        }


        /// <summary>
        /// Sets and gets the ShearReinforcementTO property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ShearReinforcementTO ShearReinforcementTO
        {
            get
            {
                return _shearReinforcementTO;
            }

            set
            {
                // Selecting a tie layer recomputes BottomShearQuote before redrawing. The stirrup
                // fields such as StirrupsStep are separate properties and are not filled from the
                // layer here.
                Set(ShearReinforcementTOPropertyName, ref _shearReinforcementTO, value);
                UpdateShearBottomQuote();
                UpdatePreview();
            }
        }

        /// <summary>
        /// Sets and gets the CurrentShearReinforcement property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public ShearReinforcementTO CurrentShearReinforcement
        {
            get
            {
                return _currentShearReinforcement;
            }
            set
            {
                Set(CurrentShearReinforcementPropertyName, ref _currentShearReinforcement, value);
                UpdatePreview();
            }
        }

        /// <summary>
        /// Sets and gets the BottomShearQuote property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PhysicalBase BottomShearQuote
        {
            get
            {
                return _bottomShearQuote;
            }
            set
            {
                Set(BottomShearQuotePropertyName, ref _bottomShearQuote, value);
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the CurrentShearIndex property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public int CurrentShearIndex
        {
            get
            {
                return _currentShearIndex;
            }

            set
            {
                Set(CurrentShearIndexPropertyName, ref _currentShearIndex, value);
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the StirrupsPerUnit property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public int StirrupsPerUnit
        {
            get
            {
                return _stirrupsPerUnit;
            }

            set
            {
                Set(StirrupsPerUnitPropertyName, ref _stirrupsPerUnit, value);
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the StirrupsStep property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PhysicalLength StirrupsStep
        {
            get
            {
                return _stirrupsStep;
            }

            set
            {
                Set(StirrupsStepPropertyName, ref _stirrupsStep, value);
                UpdatePreview();
            }
        }
        /// <summary>
        /// Sets and gets the ShearStrips property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public List<ShearReinforcementTO> ShearStrips
        {
            get
            {
                return _shearStrips;
            }

            set
            {
                Set(ShearStripsPropertyName, ref _shearStrips, value);
                UpdatePreview();
            }
        }

        /// <summary>
        /// Sets and gets the AreaOfShearRebar property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public PhysicalArea AreaOfShearRebar
        {
            get
            {
                return _areaOfShearRebar;
            }

            set
            {
                Set(AreaOfShearRebarPropertyName, ref _areaOfShearRebar, value);
                UpdatePreview();
            }
        }

        /// <summary>
        /// Copied from the view in the View setter. InitPreview returns without drawing while
        /// either canvas is null.
        /// </summary>
        public Canvas SideCanvas { get; set; }
        public Canvas TopCanvas { get; set; }
        /// <summary>
        /// The single plot model, redrawn in place. InitPreview clears its axes, series and
        /// annotations on each redraw and rebuilds them.
        /// </summary>
        public PlotModel PlotModelSection { get; set; }

        #region ScreenShot
        private RelayCommand _saveScreenShotCommand;

        /// <summary>
        /// Gets the SaveScreenShotCommand.
        /// </summary>
        public RelayCommand SaveScreenShotCommand
        {
            get
            {
                // Each command is created on first access and cached in its backing field, so
                // bindings get the same instance every time.
                return _saveScreenShotCommand ?? (_saveScreenShotCommand = new RelayCommand(ExecuteSaveScreenShotCommand));
            }
        }

        /// <summary>
        /// Saves an image of the section plot through OxyUtils. This needs the view's plot control,
        /// so it works only while _view is set.
        /// </summary>
        private void ExecuteSaveScreenShotCommand()
        {
            OxyUtils.OxyC_SaveScreenShot(PlotModelSection, _view.PlotViewSection);
        }
        #endregion

        #region Rebar
        private RelayCommand _addRebarCommand;

        /// <summary>
        /// Gets the AddRebarCommand.
        /// </summary>
        public RelayCommand AddRebarCommand
        {
            get
            {
                return _addRebarCommand
                    ?? (_addRebarCommand = new RelayCommand(ExecuteAddRebarCommand));
            }
        }
        /// <summary>
        /// Appends a generic rebar with a fresh GUID and BarNumber 1. If generic rebars already
        /// exist, the new bar copies the last one's diameter, so repeated adds keep the same size.
        /// Otherwise Diameter is left as RebarTO's constructor sets it.
        /// </summary>
        private void ExecuteAddRebarCommand()
        {
            logger.Debug("ExecuteAddRebarCommand");
            var rebarTo =new RebarTO(GuidGenerator.GenerateNewGuid());
            rebarTo.BarNumber = 1;
            if (LongitudinalReinforcementTO.GenericRebarsTOList.Count > 0)
            {
                rebarTo.Diameter = LongitudinalReinforcementTO.GenericRebarsTOList[LongitudinalReinforcementTO.GenericRebarsTOList.Count - 1].Diameter;
            }
            LongitudinalReinforcementTO.GenericRebarsTOList.Add(rebarTo);
            if (_view != null)
            {
                // The list is refreshed by hand because a change to a plain list raises no
                // collection notification. Without the refresh, the bound item list would not show
                // the new row.
                View.rebarList.Items.Refresh();
                UpdatePreview();
            }
        }

        private RelayCommand _deleteRebarCommand;

        /// <summary>
        /// Gets the DeleteRebarCommand.
        /// </summary>
        public RelayCommand DeleteRebarCommand
        {
            get
            {
                return _deleteRebarCommand
                    ?? (_deleteRebarCommand = new RelayCommand(ExecuteDeleteRebarCommand));
            }
        }
        /// <summary>
        /// Removes the selected generic rebar if one is selected, then refreshes the list and the
        /// preview when a view exists.
        /// </summary>
        private void ExecuteDeleteRebarCommand()
        {
            logger.Debug("ExecuteDeleteRebarCommand");
            
            if (GenericRebarTO != null)
            {
                LongitudinalReinforcementTO.GenericRebarsTOList.Remove(GenericRebarTO);
            }
            if (_view != null)
            {
                View.rebarList.Items.Refresh();
                UpdatePreview();
            }
        }

        private RelayCommand _okCommand;

        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }
        /// <summary>
        /// Closes and drops the view only when ApplyModification succeeds. On a failed check the
        /// message has already been shown and the window stays open for correction.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            if(ApplyModification())
            {
                View.Close();
                DestroyView();
            }
        }
        private RelayCommand _applyCommand;
        /// <summary>
        /// Gets the ApplyCommand.
        /// </summary>
        public RelayCommand ApplyCommand
        {
            get
            {
                return _applyCommand
                    ?? (_applyCommand = new RelayCommand(ExecuteApplyCommand));
            }
        }
        /// <summary>
        /// Runs the same checks and registration as OK but keeps the window open; the boolean
        /// result is ignored.
        /// </summary>
        private void ExecuteApplyCommand()
        {
            ApplyModification();
        }


        private RelayCommand _cancelCommand;

           /// <summary>
           /// Gets the CancelCommand.
           /// </summary>
           public RelayCommand CancelCommand
           {
               get
               {
                   return _cancelCommand
                       ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
               }
           }
        /// <summary>
        /// Closes without calling ApplyModification, so no modify action is registered for the
        /// edits.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            View.Close();
            DestroyView();
        }
        private RelayCommand _previousRebar;

        /// <summary>
        /// Gets the PreviousRebar.
        /// </summary>
        public RelayCommand PreviousRebar
        {
            get
            {
                return _previousRebar
                    ?? (_previousRebar = new RelayCommand(ExecutePreviousRebar));
            }
        }
        /// <summary>
        /// Steps back through RebarStrips and wraps from position 1 to the last one. With 4 layers:
        /// 3 → 2, and 1 → 4. With an empty list, position 1 becomes 0, and SetRebarAtIndex stores 0
        /// without changing CurrentRebar.
        /// </summary>
        private void ExecutePreviousRebar()
        {
            logger.Debug("ExecutePreviousRebar");
            int index = _currentRebarIndex;            
            if (index == 1)
            {
                index = _rebarStrips.Count;
            }
            else
            {                
                index -= 1;
            }

            SetRebarAtIndex(index);
         }

        private RelayCommand _nextRebar;

        /// <summary>
        /// Gets the NextRebar.
        /// </summary>
        public RelayCommand NextRebar
        {
            get
            {
                return _nextRebar
                    ?? (_nextRebar = new RelayCommand(ExecuteNextRebar));
            }
        }
        /// <summary>
        /// Steps forward and wraps from the last position to 1. With 4 layers: 2 → 3, and 4 → 1.
        /// </summary>
        private void ExecuteNextRebar()
        {
            logger.Debug("ExecuteNextRebar");
            int index = _currentRebarIndex;
            if (index == _rebarStrips.Count)
            {
                index = 1;
            }
            else
            {                
                index += 1;
            }
            SetRebarAtIndex(index);
        }


        private RelayCommand _previousShear;

        /// <summary>
        /// Gets the PreviousShear.
        /// </summary>
        public RelayCommand PreviousShear
        {
            get
            {
                return _previousShear
                    ?? (_previousShear = new RelayCommand(ExecutePreviousShear));
            }
        }
        /// <summary>
        /// Same wrap-around over ShearStrips. With no ties and index 0, the target is -1, and
        /// SetShearAtIndex's range check ignores it.
        /// </summary>
        private void ExecutePreviousShear()
        {
            logger.Debug("ExecutePreviousShear");
            int index = _currentShearIndex;
            if (index == 1)
            {
                index = _shearStrips.Count;
            }
            else
            {
                index -= 1;
            }

            SetShearAtIndex(index);
        }

        private RelayCommand _nextShear;

        /// <summary>
        /// Gets the NextShear.
        /// </summary>
        public RelayCommand NextShear
        {
            get
            {
                return _nextShear
                    ?? (_nextShear = new RelayCommand(ExecuteNextShear));
            }
        }
        /// <summary>
        /// With no ties, index 0 equals Count 0, so the target becomes 1. SetShearAtIndex rejects
        /// it because 1 exceeds the count.
        /// </summary>
        private void ExecuteNextShear()
        {
            logger.Debug("ExecuteNextShear");
            int index = _currentShearIndex;
            if (index == _shearStrips.Count)
            {
                index = 1;
            }
            else
            {
                index += 1;
            }
            SetShearAtIndex(index);
        }
        /// <summary>
        /// Checks the edits and stops at the first failed check: it shows a warning and returns
        /// false. The checks run in order: steel material, section width, each tie layer, then each
        /// rebar layer. Only when all pass is the modify action registered and true returned.
        /// </summary>
        private bool ApplyModification()
        {
            GeneralSection section = _wallElement.GetSection();
            // A steel rebar material with a non-empty name is required on the section.
            if (section.SteelRebarMaterial == null || section.SteelRebarMaterial.Name == string.Empty)
            {
                MessageBox.Show(ReinfLongitRectPropertyRes.WarningNoRebarMaterial, GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                return false;
            }
            
            // --------- Rebars ------//
            LongitudinalReinforcementTO lr = LongitudinalReinforcementTO;
            // Non-solid sections check only the left list. Solid sections check the union of left
            // and right when both exist, with duplicates removed according to RebarTO equality.
            List<RebarTO> rebarList = lr.LeftRebarsTOList ?? new List<RebarTO>();
            if (section.ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
            {
                if (lr.LeftRebarsTOList != null && lr.RightRebarsTOList != null)
                {
                    rebarList = lr.LeftRebarsTOList.Union(lr.RightRebarsTOList).ToList();
                }
            }
            // GetWidthFromSection returns 0 for section types it does not handle; in that case
            // this returns false without any message.
            double width = GetWidthFromSection(section);
            if (width == 0)
            {
                return false;
            }
                // Largest tie cover plus tie diameter found over all tie layers; rebar distances
                // are checked against it below.
                double maximumBottomCover = 0;

                for (int i = 0; i < lr.ShearReinforcementsTOList.Count; i++)
                {
                    // Cover plus full tie diameter, e.g. cover 0.05 with a 0.012 tie gives 0.062.
                    double bottomCover = lr.ShearReinforcementsTOList[i].Cover.Value.Value + lr.ShearReinforcementsTOList[i].Diameter.Diameter.Value.Value;
                // Compared with the width from GetWidthFromSection. For a 0.8 solid wall that
                // width is 0.4, so 0.062 passes.
                if (bottomCover > width)
                {
                    MessageBox.Show(ReinfLongitRectPropertyRes.WarningStirrupsCoverTooBig, GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                    return false;
                }
                // Cover must be at least half the tie diameter: with a 0.012 tie, a cover below
                // 0.006 is rejected.
                if (lr.ShearReinforcementsTOList[i].Cover.Value.Value < lr.ShearReinforcementsTOList[i].Diameter.Diameter.Value.Value / 2)
                {
                    MessageBox.Show(ReinfLongitRectPropertyRes.WarningStirrupsCoverTooSmall, GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                    return false;
                }
                    if (bottomCover > maximumBottomCover)
                    {
                        maximumBottomCover = bottomCover;
                    }

                    //Controllo del passo staffa
                    if (lr.ShearReinforcementsTOList[i].Step.Value.Value <= 0 && lr.ShearReinforcementsTOList[i].StirrupsNumber > 0)
                    {
                        // i + 1 puts the 1-based tie layer number into the message. The check
                        // fails only when the step is ≤ 0 while stirrups are present.
                        MessageBox.Show(string.Format(ReinfLongitRectPropertyRes.WarningStirrupsStepNotAllowed, i + 1), GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                        return false;
                    }
                }
                foreach (RebarTO rebarTo in rebarList)
                {
                    // A negative bar count or exactly one bar is rejected; 0 and counts of two or
                    // more pass this check.
                    if (rebarTo.BarNumber < 0 || rebarTo.BarNumber == 1)
                    {
                        MessageBox.Show(ReinfLongitRectPropertyRes.MessageNumberBar, GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                        return false;
                    }
                    // Minimum distance is the largest tie cover plus half the bar diameter. With
                    // 0.062 from the ties and a 0.026 bar, any distance below 0.075 is too small.
                    if (rebarTo.DistanceFromBorder.Value.Value < maximumBottomCover + rebarTo.Diameter.Diameter.Value.Value / 2)
                    {
                        // The corrected minimum is written back into the transfer object so the
                        // user sees it. The method still returns false, so a second Apply is
                        // needed to accept it.
                        rebarTo.DistanceFromBorder = new PhysicalLength(maximumBottomCover + rebarTo.Diameter.Diameter.Value.Value / 2);
                        
                        MessageBox.Show(ReinfLongitRectPropertyRes.RebarMinimumAllowable, GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                        // Notifies CurrentRebar so bound fields re-read their values, whichever
                        // layer was corrected.
                        RaisePropertyChanged(CurrentRebarPropertyName);


                        return false;
                    }

                    if (section.ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
                    {

                        // Solid sections only: a bar may sit no deeper than half the wall
                        // thickness, e.g. 0.4 for a 0.8 wall.
                        if (rebarTo.DistanceFromBorder.Value.Value > section.ConcreteThickness.Value.Value / 2)
                        {
                            MessageBox.Show(ReinfLongitRectPropertyRes.RebarMaximumAllowable, GlobalRes.MessageBox_Warning, MessageBoxButton.OK);
                            RaisePropertyChanged(CurrentRebarPropertyName);
                           
                            return false;
                        }
                    }
                }
           
            // --------- end Rebars ------//
           

            CommandManager.RegisterActionRequest(new ModifyLongitudinalReinforcementAction(LongitudinalReinforcementTO));

            // Reached only after every tie and rebar check has passed and the modify action has
            // been registered.
            return true;
        }


        /// <summary>
        /// Limit that ApplyModification compares each tie layer's cover plus tie diameter against.
        /// Solid uses half the thickness (0.8 → 0.4). Tangent/Offset use the full pile diameter.
        /// T-shape uses the smaller of half the front thickness and half the web length (0.6 and
        /// 1.0 → 0.3). Any other type gives 0.
        /// </summary>
        private double GetWidthFromSection(GeneralSection section)
        {
            switch (section.ConcreteSectionType)
            {
                case ConcreteSectionTypeEnum.Solid:
                    return section.ConcreteThickness.Value.Value / 2;
                case ConcreteSectionTypeEnum.Tangent:
                case ConcreteSectionTypeEnum.Offset:
                    return section.ConcreteDiameter.Value.Value;
                case ConcreteSectionTypeEnum.Tshape:
                    logger.Debug("section.ConcreteFrontThickness.Value.Value" + section.ConcreteFrontThickness.Value.Value.ToString());
                    return Math.Min(section.ConcreteFrontThickness.Value.Value / 2, section.ConcreteWebLength.Value.Value / 2);                    
                default:
                    return 0;
            }
        }
        private RelayCommand _expandViewCommand;

        /// <summary>
        /// Gets the ExpandViewCommand.
        /// </summary>
        public RelayCommand ExpandViewCommand
        {
            get
            {
                return _expandViewCommand
                    ?? (_expandViewCommand = new RelayCommand(ExecuteExpandViewCommand));
            }
        }
        /// <summary>
        /// Adds an empty canvas in column 2 of the main grid and widens the window by 500 pixels.
        /// It does this through a zero-length width animation on the view, found by name.
        /// </summary>
        private void ExecuteExpandViewCommand()
        {
            logger.Debug("ExecuteExpandViewCommand");

            RelationListCanvas = new Canvas();
            _view.MainContainer.Children.Add(RelationListCanvas);
            Grid.SetColumn(RelationListCanvas, 2);
            
            // animations
            var a = new DoubleAnimation();
            // Zero duration means the width jumps straight to ActualWidth + 500. The storyboard
            // keeps holding that value afterwards under WPF's default HoldEnd fill behaviour.
            a.From = _view.ActualWidth;
            a.To = _view.ActualWidth + 500;
            a.Duration = new Duration(TimeSpan.FromSeconds(0));
            a.Completed += doubleAnimationExpand_Completed;

            var storyboard = new Storyboard();
            storyboard.Children.Add(a);
            Storyboard.SetTargetName(a, _view.Name);
            Storyboard.SetTargetProperty(a, new PropertyPath(FrameworkElement.WidthProperty));
            // With the main column pinned to its current pixel width, the extra 500 pixels go to
            // the other columns, including column 2 with the new canvas.
            _view.MainColumn.Width = new GridLength(_view.MainColumn.ActualWidth, GridUnitType.Pixel);
            storyboard.Begin(_view);
        }
        /// <summary>
        /// Runs once the widening has applied. It swaps the expand and reduce buttons and redraws
        /// for the new size.
        /// </summary>
        private void doubleAnimationExpand_Completed(object sender, EventArgs e)
        {
            _view.ExpandPVButton.Visibility = Visibility.Collapsed;
            _view.ReducePVButton.Visibility = Visibility.Visible;
            UpdatePreview();

        }

        private RelayCommand _reduceViewCommand;

        /// <summary>
        /// Gets the ReduceViewCommand.
        /// </summary>
        public RelayCommand ReduceViewCommand
        {
            get
            {
                return _reduceViewCommand
                    ?? (_reduceViewCommand = new RelayCommand(ExecuteReduceViewCommand));
            }
        }
        /// <summary>
        /// Removes the extra canvas and animates the width back to the value saved in _windowidth.
        /// Unlike expand, the buttons are swapped immediately rather than on completion.
        /// </summary>
        private void ExecuteReduceViewCommand()
        {
            logger.Debug("ExecuteReduceViewCommand");
            _view.MainContainer.Children.Remove(RelationListCanvas);
            var a = new DoubleAnimation();
            a.From = _view.ActualWidth;
            a.To = _windowidth;
            a.Duration = new Duration(TimeSpan.FromSeconds(0));
            a.Completed += doubleAnimationReduce_Completed;
            var storyboard = new Storyboard();
            storyboard.Children.Add(a);
            Storyboard.SetTargetName(a, _view.Name);
            Storyboard.SetTargetProperty(a, new PropertyPath(FrameworkElement.WidthProperty));
            storyboard.Begin(_view);

            _view.ExpandPVButton.Visibility = Visibility.Visible;
            _view.ReducePVButton.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// Returns the main column to star sizing, with its current pixel width as the star weight,
        /// so it stretches with the window again.
        /// </summary>
        private void doubleAnimationReduce_Completed(object sender, EventArgs e)
        {
            _view.MainColumn.Width = new GridLength(_view.MainColumn.ActualWidth, GridUnitType.Star);
        }
        private RelayCommand _copyCurrentCanvasCommand;

        /// <summary>
        /// Gets the CopyCurrentCanvasCommand.
        /// </summary>
        public RelayCommand CopyCurrentCanvasCommand
        {
            get
            {
                return _copyCurrentCanvasCommand
                    ?? (_copyCurrentCanvasCommand = new RelayCommand(ExecuteCopyCurrentCanvasCommand));
            }
        }
        #endregion

        /// <summary>
        /// Copies the section plot to the clipboard through OxyUtils; like the screenshot, it needs
        /// _view.
        /// </summary>
        private void ExecuteCopyCurrentCanvasCommand()
        {
            OxyUtils.OxyC_CopyToClipboard(PlotModelSection, _view.PlotViewSection);
        }


        /// <summary>
        /// Stores the position first, which notifies and redraws. There is no upper-bound check, so
        /// callers pass 1..Count, as Init and the navigation commands do. The rebar is then read
        /// from position - 1, its Diameter may be replaced by what the model service returns, and
        /// the area, side label and count per segment are refreshed.
        /// </summary>
        private void SetRebarAtIndex(int position)
        {
            CurrentRebarIndex = position;
            if (_currentRebarIndex - 1 >= 0 && _rebarStrips.Count > 0)
            {
                CurrentRebar = _rebarStrips[_currentRebarIndex - 1];
                var diameter = ServiceLocator.MainModelService.FindEquivalentRebarDiameter(CurrentRebar.Diameter);
                if (diameter != null)
                {
                    CurrentRebar.Diameter = diameter;
                    RaisePropertyChanged(CurrentRebarPropertyName);
                }
                UpdateArea();
                UpdateRebarSideLabel();
                UpdateNumberPerSegment();
            }

        }
        /// <summary>
        /// Unlike SetRebarAtIndex, positions outside 1..Count are ignored entirely, so neither the
        /// index nor the layer changes. Inside the range, the ShearReinforcementTO setter also
        /// recomputes BottomShearQuote.
        /// </summary>
        private void SetShearAtIndex(int position)
        {
            if (position - 1 >= 0 && position <= _shearStrips.Count)
            {
                CurrentShearIndex = position;
                ShearReinforcementTO = _shearStrips[position - 1];
                UpdateArea();
                UpdateRebarSideLabel();
                UpdateNumberPerSegment();
            }

        }
        /// <summary>
        /// Each reference is null-checked in turn. If any is missing, BottomQuote keeps its
        /// previous value. Example: StartingQuote 0 and Length 12 give a bottom level of -12.
        /// </summary>
        public void UpdateBottomQuote()
        {
            if (_longitudinalReinforcementTO != null)
            {
                if (_longitudinalReinforcementTO.StartingQuote != null)
                {
                    if (_longitudinalReinforcementTO.StartingQuote.Value != null)
                    {
                        if (_longitudinalReinforcementTO.Length != null)
                        {
                            if(_longitudinalReinforcementTO.Length.Value != null)
                            {
                            BottomQuote = new PhysicalLength(_longitudinalReinforcementTO.StartingQuote.Value - _longitudinalReinforcementTO.Length.Value);
                        }
                    }
                }
                }
            }
        }
        /// <summary>
        /// Same calculation for the selected tie layer, e.g. StartingQuote -2 and Length 8 give
        /// -10. Nothing changes if any part is null.
        /// </summary>
        public void UpdateShearBottomQuote()
        {
            if (_shearReinforcementTO != null)
            {
                if (_shearReinforcementTO.StartingQuote != null)
                {
                    if (_shearReinforcementTO.StartingQuote.Value != null)
                    {
                        if (_shearReinforcementTO.Length != null)
                        {
                            if(_shearReinforcementTO.Length.Value != null)                            {
                            BottomShearQuote = new PhysicalLength(_shearReinforcementTO.StartingQuote.Value - _shearReinforcementTO.Length.Value);
                        }
                    }
                }
            }
        }
        }
        /// <summary>
        /// Labels the current layer as right-side when it is in RightRebarsTOList, and left-side
        /// otherwise. Pile sections, whose strip holds only left layers, therefore always show the
        /// left label.
        /// </summary>
        private void UpdateRebarSideLabel()
        {
            if (_longitudinalReinforcementTO != null)
            {
                if (_currentRebar != null)
                {
                    string side;
                    if (_longitudinalReinforcementTO.RightRebarsTOList.Contains(_currentRebar))
                    {
                        side = ReinfLongitRectPropertyRes.WallRightSide;
                        RebarSideLabel = side;
                        return;
                    }
                    else
                    {
                        side = ReinfLongitRectPropertyRes.WallLeftSide;
                        RebarSideLabel = side;
                    }
                }
            }
        }
        /// <summary>
        /// Cross-section area of one bar, π r², with r = diameter / 2. A 0.02 bar gives r = 0.01
        /// and an area of about 3.1416e-4.
        /// </summary>
        public void UpdateArea()
        {
            if (_currentRebar != null)
            {
                if (_currentRebar.Diameter != null)
                {
                    var radius = _currentRebar.Diameter.Diameter.Value.Value / 2;
                    AreaOfRebar = new PhysicalArea(Math.Pow(radius, 2) * Math.PI);
                }
            }
        }
        /// <summary>
        /// Segment length divided by BarNumber, rounded down. A length of 12 with BarNumber 5 gives
        /// floor(2.4) = 2. A zero BarNumber or a missing segment length leaves the previous text.
        /// </summary>
        public void UpdateNumberPerSegment()
        {
            if (_currentRebar != null)
            {
                if (_currentRebar.BarNumber != 0)
                {
                    if (_segmentLength != null)
                    {
                        var numberPerSegment = (int)Math.Floor(_segmentLength.Value.Value / _currentRebar.BarNumber);
                        NumberPerSegment = numberPerSegment.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Same π r² calculation for the selected tie layer's diameter; the result goes to
        /// AreaOfShearRebar.
        /// </summary>
        public void UpdateShearArea()
        {
            if (_shearReinforcementTO != null)
            {
                if (_shearReinforcementTO.Diameter != null)
                {
                    var radius = _shearReinforcementTO.Diameter.Diameter.Value.Value / 2;
                    AreaOfShearRebar = new PhysicalArea(Math.Pow(radius, 2) * Math.PI);
                }
            }
        }
        #region Preview
        /// <summary>
        /// Single entry point for redraws; it numbers the redraw for the log before drawing.
        /// </summary>
        public void UpdatePreview()
        {
            ii += 1;
            InitPreview(ii);
        }

        /// <summary>
        /// Draws in two independent stages, each in its own try block. First come the side and top
        /// wall outlines on the WPF canvases, then the OxyPlot cross section. An exception in
        /// either stage is logged and only that stage is abandoned.
        /// </summary>
        public void InitPreview(int ii)
        {
            if(SideCanvas == null || TopCanvas == null)
            {
                return;
            }
            logger.Info("Contatore " + ii);           
            // init Side and Top wall drawing
            try
            {
                if (SideCanvas != null)
                {

                    // Fresh geometry objects on every redraw; FitToView fills them from the
                    // current canvas size.
                    SideGeometryInfo = new GeometryInfo();
                    TopGeometryInfo = new GeometryInfo();


                    // Must run before any shape is sized, because the rectangles below use the
                    // factors it sets.
                    FitToView();


                    // Clears the canvases so repeated redraws do not stack shapes.
                    SideCanvas.Children.RemoveRange(0, SideCanvas.Children.Count);
                    TopCanvas.Children.RemoveRange(0, TopCanvas.Children.Count);

                    var wall_s = new System.Windows.Shapes.Rectangle();
                    // Side view: thickness times the x factor for width, and the drop from Z to
                    // ZMin times the z factor for height. Abs is needed because PUZS is stored
                    // negative. The left edge is centred on the wall's X.
                    wall_s.Width = (WallElement.GetSection().ConcreteThickness.Value.Value) * SideGeometryInfo.PUXS;
                    wall_s.Height = Math.Abs(((WallElement.ZMin.Value.Value) - (WallElement.Z.Value.Value)) * SideGeometryInfo.PUZS);
                    Canvas.SetLeft(wall_s, SideGeometryInfo.XPtoXS(WallElement.Wall.X.Value.Value) - wall_s.Width / 2);
                    Canvas.SetTop(wall_s, SideGeometryInfo.ZPtoYS(WallElement.Z.Value.Value));
                    wall_s.Stroke = new SolidColorBrush(Colors.Black);
                    SideCanvas.Children.Add(wall_s);

                    var wall_t = new System.Windows.Shapes.Rectangle();
                    wall_t.Width = (WallElement.GetSection().ConcreteThickness.Value.Value) * TopGeometryInfo.PUXS;
                    // Top view height is SegmentLength times the top z factor. The minus sign
                    // cancels the negative PUZS: a 2.5 segment on a 400-pixel canvas height gives
                    // 400 pixels.
                    wall_t.Height = -SegmentLength.Value.Value * TopGeometryInfo.PUZS;
                    Canvas.SetLeft(wall_t, TopGeometryInfo.XPtoXS(WallElement.Wall.X.Value.Value) - wall_s.Width / 2);
                    // The top rectangle starts at the top margin instead of a converted Z.
                    Canvas.SetTop(wall_t, FIT_TO_VIEW_MARGIN_Y);
                    wall_t.Stroke = new SolidColorBrush(Colors.Black);
                    TopCanvas.Children.Add(wall_t);

                }
            }
            catch(Exception e)
            {
                logger.Info("Error initializing preview: " + e.Message);
                logger.Info(e.StackTrace);
            }

            // The section plot is drawn only when both the wall element and the transfer object
            // are present.
            if (WallElement != null && LongitudinalReinforcementTO != null)
            {
                try
                {
                    GeneralSection section = WallElement.GetSection();

                    // Title shows the section name. The subtitle shows concrete and steel material
                    // names, the top level, and the bottom level computed as StartingQuote minus
                    // Length.
                    PlotModelSection.Title = ConcreteDomainRes.Section + ":" + WallElement.GetSection().Name;
                    string info = string.Empty;
                    info = info + (WallElement.GetSection().ConcreteMaterial != null ? WallElement.GetSection().ConcreteMaterial.Name: string.Empty);
                    info = info + (WallElement.GetSection().SteelRebarMaterial != null ? " - " + WallElement.GetSection().SteelRebarMaterial.Name : string.Empty);
                    info = info + " Top    Z: " + NumericUtils.PrintFormat(LongitudinalReinforcementTO.StartingQuote) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
                    info = info + " Bottom Z: " + NumericUtils.PrintFormat(LongitudinalReinforcementTO.StartingQuote - LongitudinalReinforcementTO.Length) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
                    PlotModelSection.Subtitle = info;

                    // Axes are removed on every redraw. They come back, with fresh instances and
                    // current grid settings, only while PlotAxes is true.
                    PlotModelSection.Axes.Clear();

                    // se non ci sono punti può dare delle eccezioni..., deve stare dentro try
                    if (_plotAxes)
                    {
                        _xAxisSection = new LinearAxis();
                        _yAxisSection = new LinearAxis();

                        AddAxisToPlotModel(AxisPosition.Bottom, _xAxisSection, PlotModelSection, "X (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")", 0, 1);
                        AddAxisToPlotModel(AxisPosition.Left, _yAxisSection, PlotModelSection, "Y (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")", 0, 1);

                        // The range is padded by 20% of the section extent on each side. A 1-wide
                        // solid strip spanning -0.5..0.5 becomes -0.7..0.7, and a 0.8 thickness
                        // spanning 0..0.8 becomes -0.16..0.96.
                        var pmxy1 = GetMinMax(section);
                        double delta = (pmxy1[1] - pmxy1[0]) * 0.2;
                        _xAxisSection.Minimum = pmxy1[0] - delta;
                        _xAxisSection.Maximum = pmxy1[1] + delta;

                        delta = (pmxy1[3] - pmxy1[2]) * 0.2;
                        _yAxisSection.Minimum = pmxy1[2] - delta;
                        _yAxisSection.Maximum = pmxy1[3] + delta;
                    }
                    // Series and annotations are cleared before each section type redraws its
                    // outline, bars, ties and labels.
                    PlotModelSection.Series.Clear();
                    PlotModelSection.Annotations.Clear();

                    // Common bar name for pile and T sections. When it is set, per-bar labels are
                    // suppressed and one remark shows the name instead.
                    string bname = null;
                    #region rectangular
                    var concreteSectionType = section.ConcreteSectionType;

                    // Defaults for sections without an offset: staggered rows when two are drawn,
                    // and both rows on y = 0.
                    bool symmetricalreb = true;
                    double zoffset = 0, dist;

                    switch (concreteSectionType)
                        {
                        case ConcreteSectionTypeEnum.Solid:

                            // The strip width is a length of 1 in the M_KN_S_K system, converted
                            // into the current unit system. The wall thickness runs along y.
                            var totalwidth = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
                            var totalheight = section.ConcreteThickness.Value.Value;

                            // The outline is closed by repeating its first point and drawn below
                            // the axes so the grid stays visible over the fill.
                            var parete = new PolygonAnnotation();
                            parete.Points.Add(new DataPoint(-totalwidth / 2, 0));
                            parete.Points.Add(new DataPoint(totalwidth / 2, 0));
                            parete.Points.Add(new DataPoint(totalwidth / 2, totalheight));
                            parete.Points.Add(new DataPoint(-totalwidth / 2, totalheight));
                            parete.Points.Add(new DataPoint(-totalwidth / 2, 0));
            
                            parete.StrokeThickness = 2;
                            parete.Stroke = boundary_color;
                            parete.Fill = concrete_fill_color;
                            parete.Layer = AnnotationLayer.BelowAxes;
                            PlotModelSection.Annotations.Add(parete);
                            // Thickness dimension on the left edge and width dimension along the
                            // bottom, each offset by a quarter of the strip width.
                            AlignedMeasure(PlotModelSection, -totalwidth / 2, 0, -totalwidth / 2, totalheight, 0.25 * totalwidth, WallSectionsCatalogRes.ConcreteThickness + " " + NumericUtils.PrintFormat(section.ConcreteThickness) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                            AlignedMeasure(PlotModelSection, -totalwidth / 2, 0, totalwidth / 2, 0, -0.25 * totalwidth, "1 " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));

                            // The first pass draws the left list. At the end of the pass listTO is
                            // switched to the right list, so jjz = 2 draws the right layers.
                            IList<RebarTO> listTO = LongitudinalReinforcementTO.LeftRebarsTOList;
                            for (int jjz = 1; jjz <= 2; jjz++)
                            {
                                if (listTO != null && listTO.Count > 0)
                                {
                                    foreach (var rebarTO in listTO)
                                    {
                                        if (rebarTO.Diameter != null)
                                        {
                                            if (rebarTO.Diameter.Diameter != null)
                                            {
                                                if (rebarTO.Diameter.Diameter.Value.Value > 0)
                                                {
                                                    var number = rebarTO.BarNumber;
                                                    if (number > 0)
                                                    {
                                                        // jjz = 1 puts the layer at DistanceFromBorder above
                                                        // the bottom face; jjz = 2 puts it the same distance
                                                        // below the top face. With thickness 0.8 and
                                                        // distance 0.06, y is 0.06 and 0.74.
                                                        var y = ((jjz - 1) * totalheight - (-1 + 2 * (jjz - 1)) * rebarTO.DistanceFromBorder.Value.Value);
                                                        double x;
                                                        for (int ib = 1; ib <= number; ib++)
                                                        {
                                                            if (number <= 1)
                                                            {
                                                                x = 0;
                                                            }
                                                            else
                                                            {
                                                                // Bars are spread over 90% of the strip width. Five
                                                                // bars on width 1 sit at -0.45, -0.225, 0, 0.225 and
                                                                // 0.45. A single bar goes to x = 0.
                                                                x = 0.9 * totalwidth * (-0.5 + (ib - 1) / (double)(number - 1));
                                                            }

                                                            addrebartoplotmodel(rebarTO.Diameter.Diameter.Value.Value, rebarTO.Diameter.Name, x, y, false);

                                                        }

                                                        // The label arrow runs from 0.6 to 0.5 of the width
                                                        // at the layer's height, pointing back into the
                                                        // strip.
                                                        if (_plotBarInfo)
                                                        {
                                                            var arrowAnnotation = new ArrowAnnotation();
                                                            arrowAnnotation.Color = OxyColors.Black;
                                                            arrowAnnotation.EndPoint = new DataPoint(0.5 * totalwidth, y);
                                                            arrowAnnotation.StartPoint = new DataPoint(0.6 * totalwidth , y);
                                                            arrowAnnotation.StrokeThickness = 1;
                                                            arrowAnnotation.Text = number + " " + rebarTO.Diameter.Name;
                                                            arrowAnnotation.ToolTip = number + " " + rebarTO.Diameter.Name;
                                                            arrowAnnotation.FontSize = 12;
                                                            arrowAnnotation.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                                            PlotModelSection.Annotations.Add(arrowAnnotation);

                                                        }
                                                    }
                                                }
                                            }
                                        }

                                       
                                    }
                                }
                                // continue painting rigth rebars
                                listTO = LongitudinalReinforcementTO.RightRebarsTOList;
                            }

                            // ties
                            if (LongitudinalReinforcementTO.ShearReinforcementsTOList.Count > 0)
                            {
                                // title of ties
                                double offsetty = 0.55 * totalheight;
                                // One dashed tie outline per layer. Label heights start at 55% of
                                // the thickness.
                                foreach (var t in LongitudinalReinforcementTO.ShearReinforcementsTOList)
                                {
                                    if (t.Diameter != null)
                                    {
                                        // Layers with no stirrups, no step or no diameter are not
                                        // drawn, but they still move the label height down.
                                        if (t.StirrupsNumber > 0 && t.Step > 0 && t.Diameter.Diameter > 0)
                                        {
                                            // The outline is inset by cover plus half the tie
                                            // diameter from the faces, but by only half that
                                            // amount from the strip's side edges.
                                            var ds = t.Cover.Value.Value + t.Diameter.Diameter.Value.Value / 2;
                                            var lineResult = new LineSeries();

                                            lineResult.Points.Add(new DataPoint(-totalwidth / 2 + ds / 2, 0 + ds));
                                            lineResult.Points.Add(new DataPoint(totalwidth / 2 - ds / 2, 0 + ds));
                                            lineResult.Points.Add(new DataPoint(totalwidth / 2 - ds / 2, totalheight - ds));
                                            lineResult.Points.Add(new DataPoint(-totalwidth / 2 + ds / 2, totalheight - ds));
                                            lineResult.Points.Add(new DataPoint(-totalwidth / 2 + ds / 2, 0 + ds));

                                            lineResult.LineStyle = LineStyle.Dash;
                                            lineResult.Color = rebar_color;
                                            PlotModelSection.Series.Add(lineResult);

                                            // vertical rebars
                                            if (t.StirrupsNumber > 2)
                                            {
                                                // Stirrups beyond two are drawn as evenly spaced
                                                // inner legs. Four stirrups on width 1 give 2 legs,
                                                // a spacing of 1/3, at x = -1/6 and +1/6.
                                                var npart = (int)t.StirrupsNumber - 2;
                                                var dstep = totalwidth / (1 + npart);
                                                var x = -totalwidth / 2 + dstep;
                                                for (int ip = 1; ip <= npart; ip++)
                                                {
                                                    var lineResult2 = new LineSeries();
                                                    lineResult2.Points.Add(new DataPoint(x, ds));
                                                    lineResult2.Points.Add(new DataPoint(x, totalheight - ds));
                                                    lineResult2.LineStyle = LineStyle.Dash;
                                                    lineResult2.Color = rebar_color;
                                                    PlotModelSection.Series.Add(lineResult2);
                                                    x = x + dstep;
                                                }
                                            }
                                            if (_plotBarInfo)
                                            {
                                                var arrowAnnotation = new ArrowAnnotation();
                                                arrowAnnotation.Color = OxyColors.Black;
                                                arrowAnnotation.EndPoint = new DataPoint(totalwidth / 2 - ds / 2, offsetty);
                                                arrowAnnotation.StartPoint = new DataPoint(0.6 * totalwidth, offsetty); 
                                                arrowAnnotation.StrokeThickness = 1;
                                                arrowAnnotation.Text = StirrupAnnotation(t);
                                                arrowAnnotation.ToolTip = "ties";
                                                arrowAnnotation.FontSize = 12;
                                                arrowAnnotation.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                                // StirrupAnnotation returns empty text for a zero
                                                // step, and then no arrow is added.
                                                if (arrowAnnotation.Text != string.Empty)
                                                {
                                                    PlotModelSection.Annotations.Add(arrowAnnotation);
                                                }

                                            }
                                        }
                                    }
                                    // Moves the next label down by 7.5% of the thickness: with 0.8
                                    // the labels sit at 0.44, 0.38, 0.32 and so on.
                                    offsetty = offsetty - (totalheight) * 0.075;
                                }
                            }
                            break;
                        #endregion
                        #region circular and combined
                        case ConcreteSectionTypeEnum.Offset:
                        case ConcreteSectionTypeEnum.Tangent:

                            // Only an Offset section whose object is a CombinedWallSection sets
                            // the stagger flag from Offsetted and separates the rows by half of
                            // ConcreteDistance above and below y = 0.
                            var combinedSection = section as CombinedWallSection;
                            if (concreteSectionType == ConcreteSectionTypeEnum.Offset && combinedSection != null)
                            {
                                symmetricalreb = combinedSection.Offsetted;
                                zoffset = combinedSection.ConcreteDistance.Value.Value / 2;
                            }
                            // Pile diameter and centre spacing of the section; all x positions
                            // below step by this spacing.
                            double diameter = section.ConcreteDiameter.Value.Value;
                            double spacing = (double)section.ConcreteSpacing;
                            var ny = _npiles_shown;
                            int indjj = 1;

                            // Tangent sections, and offsets with a non-zero distance, draw both
                            // rows (jjz 0 and 1). Otherwise only row 1 is drawn.
                            if (concreteSectionType == ConcreteSectionTypeEnum.Tangent || zoffset != 0)
                            {
                                indjj = 0;
                                ny = ny;
                            }

                            if (LongitudinalReinforcementTO.LeftRebarsTOList != null && LongitudinalReinforcementTO.LeftRebarsTOList.Count > 0)
                            {
                                bname = commonrebarname(LongitudinalReinforcementTO.LeftRebarsTOList);

                            }

                            // Row loop: row 0 sits at y = -zoffset and row 1 at +zoffset.
                            for (int jjz = indjj; jjz < 2; jjz++)
                            {
                                double x;
                                if (symmetricalreb)
                                {
                                    // With staggering, row 1 starts at -ny·s/2 and row 0 starts
                                    // half a spacing further right. For s = 0.8 and ny = 2, row 1
                                    // piles are at -0.8, 0, 0.8 and row 0 piles at -0.4, 0.4.
                                    x = -ny * spacing / 2 + (1 - jjz) * spacing / 2;
                                }
                                else
                                {
                                    x = -ny * spacing / 2;
                                }
                                int cont = 0;
                                // Bars and ties go into every pile of row 1, and into row 0 piles
                                // only when the rows are offset, so Tangent row-0 piles stay
                                // plain.
                                var b = jjz > 0 || zoffset != 0;
                                // Staggered rows draw ny + jjz piles (2 then 3). Non-staggered
                                // rows each draw ny + 1 piles from the same start.
                                for (int ipile = 1; ipile <= (ny + (symmetricalreb ? jjz : 1)); ipile++)
                                {
                                    cont += 1;
                                    var ball = new EllipseAnnotation();
                                    ball.X = x;
                                    if (jjz == 0)
                                    {
                                        dist = -zoffset;
                                    }
                                    else
                                    {
                                        dist = zoffset;
                                    }
                                    ball.Y = dist;
                                    ball.Width = diameter;
                                    ball.Height = diameter;
                                    ball.Fill = concrete_fill_color;
                                    ball.Stroke = boundary_color;
                                    ball.StrokeThickness = 2;
                                    ball.Text = null;
                                    ball.Layer =  AnnotationLayer.BelowAxes;
                                    PlotModelSection.Annotations.Add(ball);
                                    // Row 1 only: the first pile gets the pile-diameter arrow, and
                                    // each pile except the last gets a spacing dimension to the
                                    // next one, placed below the piles and any offset.
                                    if (jjz == 1)
                                    {
                                        if (cont <= 1)
                                        {
                                            var arrowAnnotation = new ArrowAnnotation();
                                            arrowAnnotation.Color = dimlinecolor;
                                            arrowAnnotation.EndPoint = new DataPoint(x - 0.4 * diameter, dist);
                                            arrowAnnotation.StartPoint = new DataPoint(x - diameter, dist - 0.3 * diameter);
                                            arrowAnnotation.StrokeThickness = 1;
                                            arrowAnnotation.Text = GlobalRes.Diameter_Short + " " + NumericUtils.PrintFormat(section.ConcreteDiameter) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
                                            arrowAnnotation.FontSize = 12;
                                            arrowAnnotation.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                            PlotModelSection.Annotations.Add(arrowAnnotation);

                                        }
                                        if (ipile < (ny + jjz))
                                        {
                                            AlignedMeasure(PlotModelSection, x, dist, x + spacing, dist, -diameter - 2*zoffset, NumericUtils.PrintFormat(section.ConcreteSpacing) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                                        }


                                    }
                                    if (b)
                                    {
                                        if (LongitudinalReinforcementTO.LeftRebarsTOList != null && LongitudinalReinforcementTO.LeftRebarsTOList.Count > 0)
                                        {
                                            foreach (var rebarTO in LongitudinalReinforcementTO.LeftRebarsTOList)
                                            {
                                                if (rebarTO.Diameter != null)
                                                {
                                                    if (rebarTO.Diameter.Diameter != null)
                                                    {
                                                        if (rebarTO.Diameter.Diameter.Value.Value > 0)
                                                        {
                                                            var number = rebarTO.BarNumber;
                                                            if (number > 0)
                                                            {
                                                                // Bars sit on a circle of radius half the pile
                                                                // diameter minus DistanceFromBorder. With a 0.8 pile
                                                                // and 0.07 distance, r = 0.33.
                                                                var r = diameter / 2 - rebarTO.DistanceFromBorder.Value.Value;
                                                                for (int ib = 1; ib <= number; ib++)
                                                                {
                                                                    var arg = (ib - 1) * 2 * Math.PI / number;  // meglio come diviene se il numero barre è dispari
                                                                    var xx = x + r * Math.Cos(arg);
                                                                    var yy = dist + r * Math.Sin(arg);
                                                                    // Individual names appear only when plot info is on
                                                                    // and the bars do not share one common name.
                                                                    addrebartoplotmodel(rebarTO.Diameter.Diameter.Value.Value, rebarTO.Diameter.Name, xx, yy, (_plotBarInfo && (bname == null || bname == string.Empty)));
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // ties
                                        if (LongitudinalReinforcementTO.ShearReinforcementsTOList.Count > 0)
                                        {
                                            // The label angle starts at -15° and drops by 30° for
                                            // each tie layer (-15°, -45°, -75°…), so labels fan
                                            // out without overlapping.
                                            var arg = -Math.PI / 12;

                                            foreach (var t in LongitudinalReinforcementTO.ShearReinforcementsTOList)
                                            {
                                                if (t.Diameter != null)
                                                {
                                                    if (t.StirrupsNumber > 0 && t.Diameter.Diameter > 0)
                                                    {
                                                        // r here is the tie circle's diameter: pile diameter
                                                        // minus twice the cover minus the tie diameter. A
                                                        // 0.8 pile, 0.05 cover and 0.012 tie give 0.688, so
                                                        // the radius rr is 0.344.
                                                        var r = diameter - 2 * t.Cover.Value.Value - t.Diameter.Diameter;
                                                        var rr = r / 2;
                                                        var lineResult = new LineSeries();
                                                        // 361 points from 0° to 360° inclusive, so the
                                                        // dashed circle closes on itself.
                                                        for (int deg = 0; deg < 361; deg++)
                                                        {
                                                            var arg2 = deg * Math.PI / 180;
                                                            lineResult.Points.Add(new DataPoint(x + rr * Math.Cos(arg2), dist + rr * Math.Sin(arg2)));
                                                        }
                                                        lineResult.LineStyle = LineStyle.Dash;
                                                        lineResult.Color = rebar_color;
                                                        PlotModelSection.Series.Add(lineResult);
                                                        // Only the last pile of row 1 carries the tie
                                                        // labels, so each layer is labelled once per
                                                        // drawing.
                                                        if (_plotBarInfo && ipile == (ny + jjz) && jjz == 1)
                                                        {
                                                            var arrowAnnotation = new ArrowAnnotation();
                                                            arrowAnnotation.Color = OxyColors.Black;
                                                            arrowAnnotation.EndPoint = new DataPoint(x + r / 2 * Math.Cos(arg), dist + r / 2 * Math.Sin(arg));
                                                            arrowAnnotation.StartPoint = new DataPoint(x + 0.6 * diameter * Math.Cos(arg), dist + 0.6 * diameter * Math.Sin(arg));
                                                            arrowAnnotation.StrokeThickness = 1;
                                                            arrowAnnotation.Text = StirrupAnnotation(t);
                                                            arrowAnnotation.ToolTip = "ties";
                                                            arrowAnnotation.FontSize = 12;
                                                            arrowAnnotation.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                                            PlotModelSection.Annotations.Add(arrowAnnotation);


                                                        }
                                                    }
                                                }

                                                // next label angle
                                                arg = arg - Math.PI / 6;

                                            }
                                         
                                        }
                                    }
                                    // Advances to the next pile centre in the same row.
                                    x = x + spacing;
                                }
                                // The common-name remark is drawn once, for the first drawn row,
                                // at 2.5 pile diameters below the centreline.
                                if (bname != null && bname != string.Empty & _plotBarInfo)
                                {
                                    if (jjz == indjj)
                                    {
                                        AllRebarsRemark(PlotModelSection, 0, -2.5 * diameter, bname);
                                    }
                                }
                            }
                            // With offset rows, a vertical dimension at x = 0 shows
                            // ConcreteDistance between the two row centrelines.
                            if (zoffset != 0)
                            {
                                AlignedMeasure(PlotModelSection, 0, -zoffset, 0, zoffset, spacing/2,
                                    NumericUtils.PrintFormat(((CombinedWallSection)section).ConcreteDistance) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                            }
                            break;
                        #endregion
                        #region T
                        case ConcreteSectionTypeEnum.Tshape:

                            // totale larghezza 
                            var totalwidthT = section.ConcreteFrontThickness.Value.Value + section.ConcreteWebLength.Value.Value;
                            // The T-shape is drawn with its depth along y: the web goes from 0 up
                            // to the web length, and the flange (width spacingT) sits above it up
                            // to front thickness plus web length.
                            var spacingT = section.ConcreteTSpacing.Value.Value;
                            var web = section.ConcreteWebThickness.Value.Value;
                            var websectiontickness  = section.ConcreteWebLength.Value.Value;
                            // Outline of web plus flange. With web thickness 0.4, web length 1.0,
                            // front 0.6 and spacing 2.5, the web spans x ±0.2, y 0..1.0, and the
                            // flange spans x ±1.25, y 1.0..1.6.
                            var panel = new PolygonAnnotation();
                            panel.Points.Add(new DataPoint(-web / 2, 0));
                            panel.Points.Add(new DataPoint(web / 2, 0));
                            panel.Points.Add(new DataPoint(web / 2, websectiontickness));
                            panel.Points.Add(new DataPoint(spacingT / 2, websectiontickness));
                            panel.Points.Add(new DataPoint(spacingT / 2, totalwidthT));
                            panel.Points.Add(new DataPoint(-spacingT / 2, totalwidthT));
                            panel.Points.Add(new DataPoint(-spacingT / 2, websectiontickness));
                            panel.Points.Add(new DataPoint(-web / 2, websectiontickness));
                            panel.Points.Add(new DataPoint(-web / 2, 0));
                            panel.StrokeThickness = 2;
                            panel.Stroke = boundary_color;
                            panel.Fill = concrete_fill_color;
                            panel.Layer = AnnotationLayer.BelowAxes;
                            PlotModelSection.Annotations.Add(panel);
                            // footer total height
                            AlignedMeasure(PlotModelSection, -spacingT / 2, 0, -spacingT / 2, totalwidthT, 0.25 * totalwidthT,
                                NumericUtils.PrintFormat(new PhysicalLength(totalwidthT)) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                            // Total depth is dimensioned on the left flange edge and the flange
                            // width along the top, both offset by a quarter of the total depth.
                            AlignedMeasure(PlotModelSection, -spacingT / 2, totalwidthT, spacingT / 2, totalwidthT, 0.25 * totalwidthT,
                                NumericUtils.PrintFormat(section.ConcreteTSpacing) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                            // Web dimensions are drawn only when both the web length and the web
                            // thickness are positive, i.e. a web exists.
                            if(websectiontickness*web>0)
                            {
                                AlignedMeasure(PlotModelSection, -web / 2, 0, -web / 2, websectiontickness, 0.25 * totalwidthT,
                                    NumericUtils.PrintFormat(section.ConcreteWebLength) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                                AlignedMeasure(PlotModelSection, -web / 2, 0, web / 2, 0, -0.25 * totalwidthT, NumericUtils.PrintFormat(section.ConcreteWebThickness) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                            }

                            // T sections draw the generic rebar list at each bar's own X/Y
                            // coordinates instead of computed layer positions.
                            if (LongitudinalReinforcementTO.GenericRebarsTOList != null && LongitudinalReinforcementTO.GenericRebarsTOList.Count > 0)
                            {

                                bname = commonrebarname(LongitudinalReinforcementTO.GenericRebarsTOList);
                                foreach (RebarTO rebarTO in LongitudinalReinforcementTO.GenericRebarsTOList)
                                {
                                    if (rebarTO.Diameter != null)
                                    {
                                        if (rebarTO.Diameter.Diameter != null)
                                        {
                                            if (rebarTO.Diameter.Diameter.Value.Value > 0)
                                            {
                                                // Bars without both coordinates are skipped.
                                                if (rebarTO.Xcoo != null && rebarTO.Ycoo != null){
                                                addrebartoplotmodel(rebarTO.Diameter.Diameter.Value.Value, rebarTO.Diameter.Name,
                                                    rebarTO.Xcoo.Value.Value,
                                                    rebarTO.Ycoo.Value.Value,
                                                    (_plotBarInfo && (bname == null || bname == string.Empty)));
                                                }
                                            }
                                        }
                                    }
                                }
                                if (bname != null && bname != string.Empty & _plotBarInfo)
                                {
                                    // The common-name remark goes below the shape at 45% of the
                                    // total depth under y = 0.
                                    AllRebarsRemark(PlotModelSection, 0, -0.45 * totalwidthT, bname);
                                }
                            }

                            // ties
                            if (LongitudinalReinforcementTO.ShearReinforcementsTOList.Count > 0)
                            {
                                // title of ties height
                                double offsetty = 0.55 * totalwidthT;
                                // Flange tie labels start 45% of the flange depth below the top.
                                // For a total of 1.6 and web length 1.0, that is 1.6 - 0.27 =
                                // 1.33.
                                double offsettyweb = totalwidthT - 0.45 * (totalwidthT - websectiontickness);
                                foreach (var t in LongitudinalReinforcementTO.ShearReinforcementsTOList)
                                {
                                    if (t.Diameter != null)
                                    {
                                        if (t.StirrupsNumber > 0 && t.Diameter.Diameter > 0)
                                        {
                                            var ds = t.Cover.Value.Value + t.Diameter.Diameter.Value.Value / 2;
                                            LineSeries lineResult;

                                            // When a web exists, one tie outline runs the full
                                            // depth across the web width, inset as in the solid
                                            // case.
                                            if (web * websectiontickness > 0)
                                            {
                                                lineResult = new LineSeries();
                                                lineResult.Points.Add(new DataPoint(-web / 2 + ds / 2, 0 + ds));
                                                lineResult.Points.Add(new DataPoint(web / 2 - ds / 2, 0 + ds));
                                                lineResult.Points.Add(new DataPoint(web / 2 - ds / 2, totalwidthT - ds));
                                                lineResult.Points.Add(new DataPoint(-web / 2 + ds / 2, totalwidthT - ds));
                                                lineResult.Points.Add(new DataPoint(-web / 2 + ds / 2, 0 + ds));

                                                lineResult.LineStyle = LineStyle.Dash;
                                                lineResult.Color = rebar_color;
                                                PlotModelSection.Series.Add(lineResult);

                                                // vertical rebars
                                                if (t.StirrupsNumber > 2)
                                                {
                                                    // Inner legs are spaced across the web: 5 stirrups
                                                    // on a 0.4 web give 3 legs at a spacing of 0.1.
                                                    var npart = (int)t.StirrupsNumber - 2;
                                                    var dstep = web / (1 + npart);
                                                    var x = -web / 2 + dstep;
                                                    for (int ip = 1; ip <= npart; ip++)
                                                    {
                                                        var lineResult2 = new LineSeries();
                                                        lineResult2.Points.Add(new DataPoint(x, ds));
                                                        lineResult2.Points.Add(new DataPoint(x, totalwidthT - ds));
                                                        lineResult2.LineStyle = LineStyle.Dash;
                                                        lineResult2.Color = rebar_color;
                                                        PlotModelSection.Series.Add(lineResult2);
                                                        x = x + dstep;
                                                    }
                                                }

                                                if (_plotBarInfo)
                                                {
                                                    var arrowAnnotation = new ArrowAnnotation();
                                                    arrowAnnotation.Color = OxyColors.Black;
                                                    arrowAnnotation.EndPoint = new DataPoint(web / 2 - ds / 2, offsetty);
                                                    // Web tie labels start to the right of the wider of
                                                    // the web and the flange, at 0.6 of that width.
                                                    arrowAnnotation.StartPoint = new DataPoint(0.6 * Math.Max(web, spacingT), offsetty);
                                                    arrowAnnotation.StrokeThickness = 1;
                                                    arrowAnnotation.Text = StirrupAnnotation(t);
                                                    arrowAnnotation.ToolTip = "ties";
                                                    arrowAnnotation.FontSize = 12;
                                                    arrowAnnotation.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                                    PlotModelSection.Annotations.Add(arrowAnnotation);
                                                }
                                            }
                                            //FRONT WIDTH==T  -----------------------//

                                            lineResult = new LineSeries();
                                            // A second tie outline always covers the flange, from
                                            // just above the web top to just below the flange top.
                                            lineResult.Points.Add(new DataPoint(-spacingT / 2 + ds / 2, websectiontickness + ds));
                                            lineResult.Points.Add(new DataPoint(spacingT / 2 - ds / 2, websectiontickness + ds));
                                            lineResult.Points.Add(new DataPoint(spacingT / 2 - ds / 2, totalwidthT - ds));
                                            lineResult.Points.Add(new DataPoint(-spacingT / 2 + ds / 2, totalwidthT - ds));
                                            lineResult.Points.Add(new DataPoint(-spacingT / 2 + ds / 2, websectiontickness + ds));

                                            lineResult.LineStyle = LineStyle.Dash;
                                            lineResult.Color = rebar_color;
                                            PlotModelSection.Series.Add(lineResult);

                                            // vertical rebars --------------------//
                                            if (t.StirrupsNumber > 2 && web *websectiontickness <= 0 )
                                            {
                                                // Flange inner legs are drawn only when there is no
                                                // web, so the extra legs appear in just one of the
                                                // two outlines.
                                                var npart = (int)t.StirrupsNumber - 2;
                                                var dstep =  spacingT / (1 + npart);
                                                var x = -spacingT/ 2 + dstep;
                                                for (int ip = 1; ip <= npart; ip++)
                                                {
                                                    var lineResult2 = new LineSeries();
                                                    lineResult2.Points.Add(new DataPoint(x, websectiontickness + ds));
                                                    lineResult2.Points.Add(new DataPoint(x, totalwidthT - ds));
                                                    lineResult2.LineStyle = LineStyle.Dash;
                                                    lineResult2.Color = rebar_color;
                                                    PlotModelSection.Series.Add(lineResult2);
                                                    x = x + dstep;
                                                }
                                            }

                                            if (_plotBarInfo)
                                            {
                                                var arrowAnnotation = new ArrowAnnotation();
                                                arrowAnnotation.Color = OxyColors.Black;
                                                arrowAnnotation.EndPoint = new DataPoint(spacingT / 2 - ds / 2, offsettyweb);
                                                arrowAnnotation.StartPoint = new DataPoint(0.6 * Math.Max(web, spacingT), offsettyweb);
                                                arrowAnnotation.StrokeThickness = 1;
                                                arrowAnnotation.Text = StirrupAnnotation(t);
                                                arrowAnnotation.ToolTip = "ties";
                                                arrowAnnotation.FontSize = 12;
                                                arrowAnnotation.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                                PlotModelSection.Annotations.Add(arrowAnnotation);


                                            }
                                        }
                                    }
                                    // Both label heights move down by 7.5% of the total depth for
                                    // each layer, e.g. 0.12 for a 1.6 depth.
                                    offsetty = offsetty - (totalwidthT) * 0.075;
                                    offsettyweb = offsettyweb - (totalwidthT) * 0.075;
                                }
                            }
                            break;
                            #endregion
                    }
                    // Tells OxyPlot the data changed so the plot re-reads every series and
                    // annotation.
                    PlotModelSection.InvalidatePlot(true);
                }
                catch (Exception exc)
                {
                    logger.Info("Error on oxy: " + exc.Message);
                    logger.Info(exc.StackTrace);
                }
            }
        }
        /// <summary>
        /// Adds the centred "all rebars" text followed by the common name at the given point;
        /// nothing is added for a null or empty name.
        /// </summary>
        private void AllRebarsRemark(PlotModel plm, double x, double y, string bname)
        {
            if (bname != null && bname != string.Empty)
            {
                var textAnnotation = new TextAnnotation();
                textAnnotation.FontSize = 12;
                textAnnotation.Text = ReinfLongitRectPropertyRes.AllRebarsRemark + " " + bname;
                textAnnotation.TextPosition = new DataPoint(x, y);
                textAnnotation.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center;
                textAnnotation.StrokeThickness = 1;
                plm.Annotations.Add(textAnnotation);
            }
        }
        /// <summary>
        /// Draws a dimension line with text through OxyUtils, in the dimension colour with black
        /// text.
        /// </summary>
        private void AlignedMeasure(PlotModel plm, double x1, double y1, double x2, double y2, double offset, string txt)
        {

            OxyUtils.OxyC_AlignedMeasure(plm, x1, y1, x2, y2, offset, txt, dimlinecolor, OxyColors.Black);

        }

        /// <summary>
        /// Builds the multi-line tie label: diameter name and step, top and bottom levels, and the
        /// stirrup count when it is not 2. A null layer or a zero step gives an empty string.
        /// </summary>
        private string StirrupAnnotation(ShearReinforcementTO ring)
        {
            string stirrupAnnotation = string.Empty;
            if (ring != null)
            {
                if (ring.Step != 0)
                {
                    // The step is multiplied by 1000 in the M_KN_S_K system and shown unchanged
                    // otherwise, so a 0.2 step appears as 200.
                    double f = Environment.CurrentUomSystem == UomSystemEnum.M_KN_S_K ? 1000 : 1;
                    stirrupAnnotation = ring.Diameter.Name + "/" + (ring.Step * f);
                    stirrupAnnotation += "\n Top    Z: " + NumericUtils.PrintFormat(ring.StartingQuote) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
                    stirrupAnnotation += "\n Bottom Z: " + NumericUtils.PrintFormat(ring.StartingQuote - ring.Length) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
                    if (ring.StirrupsNumber != 2)
                    {
                        stirrupAnnotation += "\n" + ReinfLongitRectPropertyRes.LabelStirrupsNumber + " " + NumericUtils.PrintFormat(ring.StirrupsNumber);
                    }
                }
            }
            return stirrupAnnotation;
        }
        /// <summary>
        /// Returns the diameter name shared by every bar in the list. It returns null as soon as
        /// one name differs, and also for an empty list.
        /// </summary>
        private string commonrebarname(List<RebarTO> blist)
        {
            string bname = null;
            if (blist.Count > 0)
            {
                string name = blist[0].Diameter.Name;
                foreach (RebarTO rebar in blist)
                {
                    if (rebar.Diameter.Name != name)
                    {
                        return bname;
                    }
                }
                bname = name;
            }
            return bname;
        }

        /// <summary>
        /// Draws one bar as a filled circle of its real diameter in plot units. The tooltip shows
        /// the name and coordinates, and the circle sits above the series so tie lines do not cover
        /// it.
        /// </summary>
        private void addrebartoplotmodel(double dia, string name, double x, double y, bool plotname)
        {
            var ball = new EllipseAnnotation();
            ball.X = x;
            ball.Y = y;
            ball.Width = dia;
            ball.Height = dia;
            ball.Fill = rebar_fill_color;
            ball.Stroke = rebar_color;
            ball.StrokeThickness = 2;
            ball.Text = null;
            ball.ToolTip = name + "\nX: " + NumericUtils.PrintFormat(ball.X) + "\nY:" + NumericUtils.PrintFormat(ball.Y);
            if (plotname)
            {
                ball.Text = name;
                ball.FontSize = 11;
                ball.TextColor = OxyColors.Black;
                double textOffset = dia;
                // The optional name sits up and to the right of the bar, at 1.2 and 0.75 diameters
                // away.
                ball.TextPosition = new DataPoint(x + 1.2 * textOffset, y + 0.75 * textOffset);
            }
            ball.Layer = AnnotationLayer.AboveSeries;
            PlotModelSection.Annotations.Add(ball);

            // the middle point rebar
            var hd = dia * 0.625;
            
            // A centre cross is drawn 1.25 bar diameters long in each direction: for a 0.02 bar,
            // the arms reach 0.0125 from the centre.
            var lineResult = new LineSeries();
            lineResult.Points.Add(new DataPoint(x, y - hd));
            lineResult.Points.Add(new DataPoint(x, y + hd));
            lineResult.StrokeThickness = 1;
            lineResult.Color = rebar_color;
            PlotModelSection.Series.Add(lineResult);
            var lineResult2 = new LineSeries();
            lineResult2.Points.Add(new DataPoint(x - hd, y));
            lineResult2.Points.Add(new DataPoint(x + hd, y));
            lineResult2.StrokeThickness = 1;
            lineResult2.Color = rebar_color;
            PlotModelSection.Series.Add(lineResult2);


        }

        /// <summary>
        /// Pixel margins kept around both canvas drawings.
        /// </summary>
        private double FIT_TO_VIEW_MARGIN_X = 10;
        private double FIT_TO_VIEW_MARGIN_Y = 10;

        /// <summary>
        /// Recreated by InitPreview on each redraw and filled by FitToView before any shape uses
        /// them.
        /// </summary>
        private GeometryInfo SideGeometryInfo;
        private GeometryInfo TopGeometryInfo;

        /// <summary>
        /// While false, horizontal and vertical scales are chosen independently, so the outlines
        /// fill each canvas rather than keeping true proportions.
        /// </summary>
        bool maintainAspectRatio = false;

       

        /// <summary>
        /// Computes the pixel scale and origin for the side and top canvases from their current
        /// size and the wall dimensions.
        /// </summary>
        public void FitToView()
        {
            if (SideCanvas != null)
            {
                if (TopCanvas != null)
                {
                    // A canvas that is not laid out yet reports zero size, so a 100 × 400 area is
                    // assumed.
                    double w = 100, h = 400;

                    if (SideCanvas.ActualWidth != 0 && SideCanvas.ActualHeight != 0)
                    {
                        w = SideCanvas.ActualWidth - 2 * FIT_TO_VIEW_MARGIN_X;
                        h = SideCanvas.ActualHeight - 2 * FIT_TO_VIEW_MARGIN_Y;
                    }

                    // Example: a canvas of 200 × 420 gives w = 180 and h = 400. A 0.6 thickness
                    // then gives 300 per unit across. A wall from Z 0 down to ZMin -20 gives 400 /
                    // 20 = 20 per unit down.
                    double puxsx = w / (WallElement.GetSection().ConcreteThickness.Value.Value);
                    double puzsx = h / ((WallElement.Z.Value.Value) - WallElement.ZMin.Value.Value);
                    double puxst = w / (WallElement.GetSection().ConcreteThickness.Value.Value);
                    double puzst = h / (SegmentLength.Value.Value);

                    // When enabled, the smallest of the four factors is used for all of them, so
                    // both views share one scale.
                    if (maintainAspectRatio)
                    {
                        var limitfactor = Math.Min(Math.Min(Math.Abs(puxsx), Math.Abs(puzsx)), Math.Min(Math.Abs(puxst), Math.Abs(puzst)));
                        puzst = limitfactor;
                        puxst = limitfactor;
                        puzsx = limitfactor;
                        puxsx = limitfactor;
                    }

                    

                    SideGeometryInfo.PUXS = puxsx;
                    // Stored negative so that higher Z maps to smaller screen y, i.e. further up
                    // the canvas.
                    SideGeometryInfo.PUZS = -puzsx;

                    SideGeometryInfo.POXS = FIT_TO_VIEW_MARGIN_X + w / 2;
                    // With Z = 0 the origin is at the top margin. In general the element's top Z
                    // is placed at the top margin.
                    SideGeometryInfo.POZS = FIT_TO_VIEW_MARGIN_Y - (WallElement.Z.Value.Value) * SideGeometryInfo.PUZS;

                   
                      TopGeometryInfo.PUXS = puxst;
                    TopGeometryInfo.PUZS = -puzst;

                    TopGeometryInfo.POXS = FIT_TO_VIEW_MARGIN_X + w / 2;
                    // The top view starts at the top margin, matching the rectangle's fixed top
                    // position.
                    TopGeometryInfo.POZS = FIT_TO_VIEW_MARGIN_Y;
                }
            }
        }
      
        /// <summary>
        /// Logs a size-change event and, when it carries sizes, the previous and new size.
        /// </summary>
        public void DumpSizeChangedEventArgs(EventArgs e)
        {
            logger.Info("SizeChanged event: " + e.ToString());

            SizeChangedEventArgs dume = e as SizeChangedEventArgs;
            if (dume != null)
            {
                logger.Info("PreviousSize: " + dume.PreviousSize.ToString());
                logger.Info("NewSize: " + dume.NewSize.ToString());
            }
        }
        /// <summary>
        /// Returns [xMin, xMax, yMin, yMax] of the drawn section in plot units; InitPreview pads
        /// these by 20% when setting the axes.
        /// </summary>
        private double[] GetMinMax(GeneralSection _section)
        {
            double[] minMax = new double[4];
            // Sentinel values: for any section type not listed below, the minima stay at
            // double.MaxValue and the maxima at double.MinValue.
            minMax[0] = minMax[2] = double.MaxValue;
            minMax[1] = minMax[3] = double.MinValue;
            switch (_section.ConcreteSectionType)
            {
                case ConcreteSectionTypeEnum.Solid:
                    // The solid strip spans half the converted unit width each side of 0 across,
                    // and from 0 to the thickness along y.
                    var width = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
                    minMax[0] = -width / 2;
                    minMax[1] = -minMax[0];
                    minMax[2] = 0;
                    minMax[3] = _section.ConcreteThickness.Value.Value;
                    break;
                case ConcreteSectionTypeEnum.Tangent:
                case ConcreteSectionTypeEnum.Offset:
                    var radius = _section.ConcreteDiameter.Value.Value / 2;
                    var spacing = _section.ConcreteSpacing.Value.Value;
                    // The half-extent is (pile diameter + spacing × (piles - 1)) / 2. A 0.6 pile
                    // with 0.8 spacing and 2 piles gives ±0.7.
                    minMax[0] = -(2 * radius + spacing * (_npiles_shown - 1)) / 2;
                    minMax[1] = -minMax[0];
                    var offset = 0.0;
                    // Any CombinedWallSection, Tangent or Offset, extends the y range by half its
                    // ConcreteDistance above and below.
                    if (_section is CombinedWallSection)
                    {
                        offset = ((CombinedWallSection)_section).ConcreteDistance.Value.Value / 2;
                    }
                    minMax[2] = -radius - offset;
                    minMax[3] = radius + offset;
                    break;
                case ConcreteSectionTypeEnum.Tshape:
                    var totalheight = _section.ConcreteFrontThickness.Value.Value + _section.ConcreteWebLength.Value.Value;
                    // The T-shape range uses the full flange or web width on each side of 0, and
                    // its depth from 0 to front thickness plus web length.
                    var totalwidth = Math.Max(_section.ConcreteTSpacing.Value.Value, _section.ConcreteWebThickness.Value.Value);
                    minMax[0] = -totalwidth;
                    minMax[1] = totalwidth;
                    minMax[2] = 0;
                    minMax[3] = totalheight;
                    break;
            }
            return minMax;
        }

    }
   
    #endregion
}
