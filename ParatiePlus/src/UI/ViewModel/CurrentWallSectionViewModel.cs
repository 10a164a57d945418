/*
 * Presents one wall element at a chosen height in three ways: a text summary of longitudinal and
 * link steel weights and concrete volume, a side elevation of the element and its cages, and a
 * horizontal cross-section drawn with OxyPlot. The caller assigns View and then calls Init. Init
 * fixes the element, starts the cut at ZMin, builds the summary text once and, when a view is
 * present, draws both plots. Later changes to Zcoord, DepthPerc, Boq or a display toggle call
 * UpdatePlots. UpdatePlots runs PreUpdatePlots, which attaches controllers and rebuilds csection
 * at the current height, and then UpdateSidePlot and UpdateSectionPlot. The section drawing reads
 * csection, the shared colour and axis fields and _npiles_shown, and passes shapes to small
 * helpers that add series or annotations to a plot model.
 */
using System;
using System.Windows;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using log4net;
using VerificationModule.Input;
using VerificationModule.Utils;
using ParatieAnalysis.Utils;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using CommunityToolkit.Mvvm.Input;
using ParatiePlusLocalization;
using ParatiePlus.TransferObject;
using OxyPlot;
using OxyPlot.Wpf;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.UI.ViewModel;

/// <summary>
/// This class contains properties that a View can data bind to.
/// </summary>
public class CurrentWallSectionViewModel : MvvmlightCompatViewModel
{
    #region Private attributes

    /// <summary>
    /// Holds the horizontal cut that PreUpdatePlots builds for the current Zcoord.
    /// UpdateSectionPlot reads its bottom, top and generic rebars and its stirrups, so it is only
    /// as current as the last PreUpdatePlots call.
    /// </summary>
    VerificationModule.Input.HorizontalSection csection;      
    private static readonly ILog logger = LogManager.GetLogger(typeof(CurrentWallSectionViewModel));
    /// <summary>
    /// Set through the View property and cleared by DestroyView. PreUpdatePlots, the screenshot
    /// command and the clipboard command all read the plot views through it.
    /// </summary>
    private CurrentWallSectionView _view;

    #endregion

    #region Public properties

    public const string BoqPropertyName = "Boq";
    /// <summary>
    /// Filled by UpdateBoq, which runs once in Init. It does not depend on Zcoord, because the
    /// quantities cover the whole element height and not the current cut.
    /// </summary>
    private string _boq;

    public const string ZcoordPropertyName = "Zcoord";
    /// <summary>
    /// The height of the section cut. PreUpdatePlots reads it to build csection, UpdateSidePlot
    /// reads it to place the marker line, and UpdateSectionPlot prints it in the subtitle.
    /// </summary>
    private PhysicalLength _zcoord;

    public const string DepthPercPropertyName = "DepthPerc";
    /// <summary>
    /// Only an input. Its setter turns it into _zcoord, and nothing turns a changed Zcoord back
    /// into a percentage, so after Zcoord is set directly the two values can disagree.
    /// </summary>
    private double _depthPerc;

    /// <summary>
    /// These three toggles are read while drawing. PlotBarInfo gates bar and stirrup labels,
    /// PlotAxes hides the section axes, and PlotGrid picks the grid line styles when
    /// AddAxisToPlotModel adds an axis.
    /// </summary>
    public const string PlotBarInfoPropertyName = "PlotBarInfo";
    public const string PlotAxesPropertyName = "PlotAxes";
    public const string PlotGridPropertyName = "PlotGrid";

    //Wall
    public const string WallPropertyName = "Wall";
    private Wall _wall;

    //WallElement
    public const string WallElementPropertyName = "WallElement";
    /// <summary>
    /// Set in Init from the element passed in. Every quantity and drawing routine reads it through
    /// the WallElement property.
    /// </summary>
    private BaseWallElement _wallElement;

    //DesignSection
    public const string DesignSectionPropertyName = "DesignSection";

    /// <summary>
    /// These fields are replaced by fresh axes on each redraw, and the field then points at the new
    /// instance, so later limit settings land on the axes that are actually in the model. The
    /// instances created here only serve until the first redraw.
    /// </summary>
    OxyPlot.Axes.LinearAxis _xAxisSection = new OxyPlot.Axes.LinearAxis();
    OxyPlot.Axes.LinearAxis _yAxisSection = new OxyPlot.Axes.LinearAxis();

    OxyPlot.Axes.LinearAxis _xAxisSide = new OxyPlot.Axes.LinearAxis();
    OxyPlot.Axes.LinearAxis _yAxisSide = new OxyPlot.Axes.LinearAxis();

    /// <summary>
    /// Colour fields shared by the drawing helpers. Changing one recolours every shape of that kind
    /// in both plots.
    /// </summary>
    OxyColor boundary_color = OxyColors.DarkOrange;
    OxyColor concrete_fill_color = OxyColors.LightGray;
    OxyColor rebar_color = OxyColors.Black;
    OxyColor rebar_fill_color = OxyColors.DarkGray;
    OxyColor ties_color = OxyColors.DarkGoldenrod;
    OxyColor dimlinecolor = OxyColors.Red;
    OxyColor steel_fill_color = OxyColors.DarkRed;
    OxyColor steel_contour_color = OxyColors.Black;

    /// <summary>
    /// How many spacings wide the section drawing is. Piles and steel profiles are drawn n + 1
    /// times centred on zero, and GetMinMax uses the same count to size the axes, so both follow
    /// this value together.
    /// </summary>
    private int _npiles_shown = 2;

    /// <summary>
    /// Each plot view gets its own controller. PreUpdatePlots binds left-button drag to panning on
    /// both and attaches them to the views.
    /// </summary>
    private PlotController plotController = new OxyPlot.PlotController();
    private PlotController plotSideController = new OxyPlot.PlotController();
    private bool _plotBarInfo = true;
    private bool _plotAxes = true;
    private bool _plotGrid = true;

    /// <summary>
    /// Read from the application service when the view model is created. The field then keeps that
    /// design section and passes it to BuildHorizontalSection on every redraw unless DesignSection
    /// is set.
    /// </summary>
    private DesignSection _designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

    #endregion

    /// <summary>
    /// Builds both plot models with starting axes, so the view can bind to them before Init runs.
    /// The section axes carry the current length unit in their titles, and the side axes are
    /// untitled.
    /// </summary>
    public CurrentWallSectionViewModel()
    {
        // inplace initialization of the section/2 global grahic model
        PlotModelSection = new PlotModel();
        PlotModelSection.PlotAreaBorderThickness = new OxyThickness(1);
        PlotModelSection.PlotMargins = new OxyThickness(10);
        // The trailing 0 and 1.0 become the axis Minimum and MaximumPadding in AddAxisToPlotModel.
        // UpdateSectionPlot clears these axes and adds new ones on its first run.
        AddAxisToPlotModel(OxyPlot.Axes.AxisPosition.Bottom, _xAxisSection, PlotModelSection, "X (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")", 0, 1.0);
        AddAxisToPlotModel(OxyPlot.Axes.AxisPosition.Left, _yAxisSection, PlotModelSection, "Y (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")", 0, 1.0);

        // inplace initialization of the side/2 global grahic model
        PlotModelSide = new PlotModel();
        PlotModelSide.PlotAreaBorderThickness = new OxyThickness(1);
        PlotModelSide.PlotMargins = new OxyThickness(10);
        // The side plot's starting axes have empty titles. UpdateSidePlot later replaces them with
        // hidden axes sized to the element.
        AddAxisToPlotModel(OxyPlot.Axes.AxisPosition.Bottom, _xAxisSide, PlotModelSide, string.Empty, 0, 1.0);
        AddAxisToPlotModel(OxyPlot.Axes.AxisPosition.Left, _yAxisSide, PlotModelSide, string.Empty, 0, 1.0);
    }

    /// <summary>
    /// Expected order: assign View first, then call Init. With no view, only the summary text is
    /// built and neither plot is drawn.
    /// </summary>
    public void Init(BaseStructuralElement e)
    {
        // The element must be a BaseWallElement. Every later step reads _wallElement without a
        // null check.
        _wallElement = e as BaseWallElement;
        WallElement = _wallElement;

        // The section starts at the element's bottom quote. UpdateBoq writes _boq directly, so no
        // redraw happens before the view exists.
        _zcoord = _wallElement.ZMin;
        UpdateBoq();

        //Enlarge grid if reinforcements exist
        if (_view != null)
        {
            // The side column is widened by 100 only when a reinforcement cage exists, to make
            // room for the cage elevations.
            if (_wallElement.ReinforcementCage != null)
            {
                // Width.Value is read as a number and written back through the GridLength(double)
                // constructor, which gives an absolute pixel width. For example, a column of 400
                // becomes a fixed column of 500.
                int iw = (int)_view.MainGrid.ColumnDefinitions[1].Width.Value;
                _view.MainGrid.ColumnDefinitions[1].Width = new GridLength(iw + 100);
            }
            // UpdatePlots and every setter that calls it dereference _view in PreUpdatePlots. The
            // view has to be assigned before any of them runs.
            UpdatePlots();
        }
    }

    /// <summary>
    /// A plain accessor with no change notification. Assigning it does not redraw anything. The
    /// plots first appear when Init or a redrawing setter runs.
    /// </summary>
    public CurrentWallSectionView View
    {
        get { return _view; }
        set { _view = value; }
    }

    /// <summary>
    /// The setter stores the new text and redraws everything. UpdatePlots ends by raising the Boq
    /// change again, so bound text gets a second notification.
    /// </summary>
    public string Boq
    {
        get { return _boq; }
        set
        {
            // UpdatePlots needs a non-null View.
            Set(BoqPropertyName, ref _boq, value);
            UpdatePlots();
        }
    }

    /// <summary>
    /// Setting Zcoord moves the cut and redraws both plots. DepthPerc keeps its old value because
    /// there is no conversion back from the height.
    /// </summary>
    public PhysicalLength Zcoord
    {
        get { return _zcoord; }
        set
        {
            // UpdatePlots needs a non-null View.
            Set(ZcoordPropertyName, ref _zcoord, value);
            UpdatePlots();
        }
    }

    /// <summary>
    /// Accepts any double. Values outside 0 to 100 give heights below ZMin or above Z, and
    /// UpdateSidePlot then draws no marker line.
    /// </summary>
    public double DepthPerc
    {
        get { return _depthPerc; }
        set
        {
            // The percentage maps linearly from ZMin (0) to Z (100) and is rounded to 3 decimals.
            // For example, ZMin = -12, Z = 0 and 25 % give -12 + 12 * 0.25 = -9.000.
            Set(DepthPercPropertyName, ref _depthPerc, value);
            //Convert from Percentage to physical length and update Zcoord
            _zcoord = new PhysicalLength(Math.Round(_wallElement.ZMin.Value.Value + (_wallElement.Z.Value.Value - _wallElement.ZMin.Value.Value) * _depthPerc / 100, 3));
            // _zcoord was written through the field, so the Zcoord setter and its redraw do not
            // run. The change event is raised by hand and one redraw follows, instead of two.
            RaisePropertyChanged(ZcoordPropertyName);
            UpdatePlots();
        }
    }

    /// <summary>
    /// Each of the three toggle setters redraws both plots at once, so the new display state shows
    /// without any other call.
    /// </summary>
    public bool PlotBarInfo
    {
        get { return _plotBarInfo; }
        set
        {
            Set(PlotBarInfoPropertyName, ref _plotBarInfo, value);
            UpdatePlots();
        }
    }

    public bool PlotAxes
    {
        get { return _plotAxes; }
        set
        {
            Set(PlotAxesPropertyName, ref _plotAxes, value);
            UpdatePlots();
        }
    }

    public bool PlotGrid
    {
        get { return _plotGrid; }
        set
        {
            Set(PlotGridPropertyName, ref _plotGrid, value);
            UpdatePlots();
        }
    }

    public Wall Wall
    {
        get { return _wall; }
        set { Set(WallPropertyName, ref _wall, value); }
    }

    /// <summary>
    /// Init assigns this property right after writing the backing field, so both always refer to
    /// the same element.
    /// </summary>
    public BaseWallElement WallElement
    {
        get { return _wallElement; }
        set { Set(WallElementPropertyName, ref _wallElement, value); }
    }

    /// <summary>
    /// A new design section only takes effect at the next redraw, when PreUpdatePlots passes it to
    /// BuildHorizontalSection.
    /// </summary>
    public DesignSection DesignSection
    {
        get { return _designSection; }
        set { Set(DesignSectionPropertyName, ref _designSection, value); }
    }

    /// <summary>
    /// The class draws into whatever instance this holds. The axes added in the constructor belong
    /// to the first instance, and UpdateSectionPlot adds new ones to the current instance on each
    /// redraw.
    /// </summary>
    public PlotModel PlotModelSection { get; set; }

    public PlotModel PlotModelSide { get; set; }

    /// <summary>
    /// Created on first access to OkCommand and reused afterwards, so a binding always sees the
    /// same command object.
    /// </summary>
    private RelayCommand _okCommand;

    /// <summary>
    /// Gets the OK command.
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
    /// Method to execute when the OkCommand is invoked.
    /// </summary>
    private void ExecuteOkCommand()
    {
        // Closes the window through View and then forgets it. The plot models and the summary text
        // stay in memory on this instance.
        logger.Debug("ExecuteOkCommand");
        // After this, _view is null, so no setter that redraws may be used again on this instance.
        View.Close();
        DestroyView();
    }

    /// <summary>
    /// Only the reference is cleared. The plot models keep their series and annotations.
    /// </summary>
    private void DestroyView()
    {
        _view = null;
    }

    /// <summary>
    /// This prepares both plot models and rebuilds csection for the current Zcoord. It must run
    /// before the side and section plots are drawn.
    /// </summary>
    public void PreUpdatePlots()
    {
        //*********************
        // section/2 plotModel
        //*********************
        plotSideController.BindMouseDown(OxyMouseButton.Left, PlotCommands.PanAt);
        // Controllers are attached here rather than in the constructor, because the plot views
        // only exist once View has been assigned.
        _view.PlotViewSide.Controller = plotSideController;

        // The side plot's series and annotations are not cleared here. UpdateSidePlot clears them
        // at its own start.
        PlotModelSide.Legends.Add(new OxyPlot.Legends.Legend
        {
            LegendPlacement = OxyPlot.Legends.LegendPlacement.Outside
        });

        PlotModelSide.PlotType = PlotType.XY;
        PlotModelSide.Background = OxyColors.Ivory;

        //*********************
        // global plotModel
        //*********************
        PlotModelSection.Series.Clear();
        PlotModelSection.Annotations.Clear();
        PlotModelSection.PlotType = PlotType.XY;
        PlotModelSection.Background = OxyColors.Ivory;
        plotController.BindMouseDown(OxyMouseButton.Left, PlotCommands.PanAt);
        _view.PlotViewSection.Controller = plotController;
        PlotModelSection.Legends.Add(new OxyPlot.Legends.Legend
        {
            LegendPlacement = OxyPlot.Legends.LegendPlacement.Outside
        });

        int iw = 0; 

        // BuildHorizontalSection gives the rebars and stirrups cut at Zcoord. The section drawing
        // reads them from csection, so this has to run before UpdateSectionPlot.
        csection = VerificationUtils.BuildHorizontalSection(WallElement, Zcoord, DesignSection, ref iw);
    }

    /// <summary>
    /// The order matters. PreUpdatePlots must refresh csection before UpdateSectionPlot reads it,
    /// and both drawing steps expect the controllers and legends set there.
    /// </summary>
    public void UpdatePlots()
    {
        PreUpdatePlots();

        //sect2 plot model
        UpdateSidePlot();

        // Section plot model 
        UpdateSectionPlot();

        // other properties
        RaisePropertyChanged(BoqPropertyName);
    }

    /// <summary>
    /// Builds the bill-of-quantities text: cage count, per-cage longitudinal and link steel
    /// weights, and totals. Totals appear only when at least one longitudinal reinforcement exists.
    /// </summary>
    public void UpdateBoq()
    {
        // The section data drives both the concrete volume and the link lengths below. Each branch
        // reads only the fields that belong to its concrete type.
        var gs = WallElement.GetSection();
        // The superscript three is appended to "m" for the cubic-metre labels in the totals.
        const string cub = "³";
        _boq = string.Empty;

        var sb = new StringBuilder();
        // z2 is the top and z1 the bottom of the element. Their difference is the height used to
        // turn the section area into a volume.
        double z2 = WallElement.Z.Value.Value;
        double z1 = WallElement.ZMin.Value.Value;
        sb.AppendLine("Wall Element: " + WallElement.Name);
        sb.AppendLine(ReinfLongitRectPropertyRes.BoqSection + ": " + WallElement.GetSection().Name);
        sb.AppendLine("Z inf: " + NumericUtils.PrintFormat(z1) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
        sb.AppendLine("Z sup: " + NumericUtils.PrintFormat(z2) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
        sb.AppendLine(" ");

        // A zero or negative element height yields only the header, with no quantities.
        if (z2 - z1 <= 0)
        {
            _boq = sb.ToString();
            return;
        }

        if (WallElement.ReinforcementCage != null)
        {
            // vconc is first an area and then a volume. area is reused: in the Solid case it holds
            // the strip width, and in the Tshape case the web thickness.
            double vconc = 0, area;
            const double steeldensity = 7850;
            List<LongitudinalReinforcement> lista_long;
            // vconc is the concrete area per element in the current units, later multiplied by the
            // height. Section types not listed here leave it at 0.
            switch (gs.ConcreteSectionType)
            {
                case ConcreteSectionTypeEnum.Solid:
                    // For example, a 0.8 m diaphragm gives 0.8 on a 1 m strip, so 0.8 m² per metre
                    // of wall.
                    vconc = gs.ConcreteThickness.Value.Value;
                    // The diaphragm is measured on a 1 m wide strip, expressed in the current
                    // length unit.
                    area = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
                    vconc *= area;
                    break;
                case ConcreteSectionTypeEnum.Tshape:
                    // For example, front 0.4, spacing 2.5, web thickness 0.6 and web length 1.2
                    // give 0.4 × 2.5 + 1.2 × 0.6 = 1.0 + 0.72 = 1.72 m².
                    var front = gs.ConcreteFrontThickness.Value.Value;
                    area = gs.ConcreteWebThickness.Value.Value;
                    double spacing = gs.ConcreteTSpacing.Value.Value;
                    double length = gs.ConcreteWebLength.Value.Value;
                    // This is the area of the T shape: the front slab over one T spacing plus the
                    // web below it.
                    vconc = front * spacing + length * area;
                    break;
                case ConcreteSectionTypeEnum.Secant:
                case ConcreteSectionTypeEnum.Tangent:
                    double diam = gs.ConcreteDiameter.Value.Value;
                    // This is the area of one pile. For example, a diameter of 0.8 gives π * 0.64
                    // / 4 ≈ 0.503, and a height of 10 gives about 5.03 as volume.
                    vconc = Math.PI * Math.Pow(diam, 2) / 4;
                    break;
            }

            // For example, an area of 0.8 m² over a height of 15 m gives 12 m³ of concrete.
            vconc *= (z2 - z1);

            // Starts empty. If none of the type checks below match, it stays empty and the text
            // reports that there is no reinforcement.
            lista_long = new List<LongitudinalReinforcement>();
            // Model objects carry their reinforcements directly. Transfer objects are converted
            // from their TO list only when the model list is empty.
            if (WallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0)
            {
                // For model objects, lista_long then refers to the cage's own list object. The
                // loops below only read it.
                if (WallElement is WallElement || WallElement is CombinedWallElement)
                    lista_long = WallElement.ReinforcementCage.LongitudinalReinforcements;
            }
            else if (WallElement is WallElementTO || WallElement is CombinedWallElementTO)
            {
                // Each transfer entry is turned into a model LongitudinalReinforcement with
                // CreateMO, so the weight loop handles both kinds of element the same way.
                foreach (var l in ((ReinforcementCageTO)(WallElement as WallElementTO).ReinforcementCage).LongitudinalReinforcementsTOList)
                    lista_long.Add(LongitudinalReinforcementTO.CreateMO(l));
            }

            if (lista_long.Count > 0)
            {
                // One cage is counted per longitudinal reinforcement entry, not per bar group.
                sb.AppendLine($"{ReinfLongitRectPropertyRes.BoqNoOfcages}: {lista_long.Count}");

                // tvol collects bar volume and tvols collects link volume, both in the current
                // units. They become kilograms only after the loop.
                double tvol = 0, tvols = 0;
                int cage_no = 0;
                foreach (LongitudinalReinforcement li in lista_long)
                {
                    // vsl is this cage's longitudinal bar volume and vss its link volume. Both
                    // restart at zero for each cage.
                    double vsl = 0;

                    double vss = 0;
                    // Left, right and generic bars all count towards the same longitudinal volume,
                    // whichever face they sit on.
                    var rebars = new List<Rebar>();
                    rebars.AddRange(li.LeftRebars);
                    rebars.AddRange(li.RightRebars);
                    rebars.AddRange(li.GenericRebars);

                    // The quotes go through the rendered string so the quantities use the same
                    // rounding the user sees.
                    double start = double.Parse(DoubleNumberRenderer.RenderDoubleNumber(li.StartingQuote.Value.Value), CultureInfo.CurrentCulture);
                    // len is the bottom quote of the cage (start - Length), so dl below equals the
                    // cage length.
                    double len = start - double.Parse(DoubleNumberRenderer.RenderDoubleNumber(li.Length.Value.Value), CultureInfo.CurrentCulture);

                    // Because len is start minus Length, dl is the rendered Length. A zero or
                    // negative length leaves vsl at 0.
                    double dl = start - len;
                    if (dl > 0)
                    {
                        foreach (Rebar r in rebars)
                        {
                            // Bars with a missing diameter entry are skipped before their value is
                            // read.
                            if (r.Diameter != null && r.Diameter.Diameter != null)
                            {
                                // Bars with no diameter, a zero diameter or zero count add no
                                // volume.
                                if (r.Diameter.Diameter.Value.Value > 0 && r.BarNumber > 0)
                                    vsl += r.CrossSectionAreaRebars();
                            }
                        }
                        // The bar steel volume is the total bar cross-section area times the cage
                        // length.
                        vsl *= dl;
                    }

                    // Every link group is measured from its own start and length, independently of
                    // the cage's longitudinal length.
                    foreach (ShearReinforcement ring in li.ShearReinforcementsList)
                    {
                        start = double.Parse(DoubleNumberRenderer.RenderDoubleNumber(ring.StartingQuote.Value.Value), CultureInfo.CurrentCulture);
                        len = start - double.Parse(DoubleNumberRenderer.RenderDoubleNumber(ring.Length.Value.Value), CultureInfo.CurrentCulture);
                        // The area of one link bar. Below it is multiplied by the number of links
                        // and the developed length of one link.
                        double section = ring.CrossSectionAreaSingleBar();
                        // diarebs is the hook allowance per bar end: 10 diameters, but never less
                        // than 0.1 m. For example, a 12 mm link gives max(0.12, 0.1) = 0.12.
                        double diarebs = Math.Max(ring.Diameter.Diameter.Value.Value * 10, UomSystem.Convert(new PhysicalLength(0.1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
                        // The cover is measured to the link centreline, so half the link diameter
                        // is added.
                        double cover = ring.Cover.Value.Value + ring.Diameter.Diameter / 2;
                        // The link count comes from the ring itself. A count of 0 makes the ring
                        // add no volume.
                        int n = ring.NoOflinks();

                        // Starts at 0 for each ring. Section types outside the switch leave it at
                        // 0, so such rings add no volume.
                        double len_ring = 0;
                        // Rings with no length or no links add nothing.
                        if (start - len > 0 && n > 0)
                        {
                            // The shape of one link follows the concrete outline of the section
                            // type.
                            switch (gs.ConcreteSectionType)
                            {
                                case ConcreteSectionTypeEnum.Solid:
                                    double front = gs.ConcreteThickness.Value.Value;
                                    double width = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
                                    // Two or more legs form a closed loop around the 1 m strip,
                                    // with hooks at both ends. For example, front 0.8, width 1 and
                                    // cover 0.056 give 2 * (0.688 + 0.888) = 3.152 before hooks.
                                    if (ring.StirrupsNumber >= 2)
                                    {
                                        len_ring = 2 * (front - 2 * cover + (width - 2 * cover));
                                        len_ring += 2 * diarebs;
                                        // Each leg beyond the first two adds one straight leg
                                        // across the thickness plus its two hooks.
                                        if (ring.StirrupsNumber > 2)
                                        {
                                            // For example, 4 legs with the values above add 2 ×
                                            // 0.688 = 1.376 of straight leg, plus 4 more hook
                                            // lengths.
                                            len_ring += (front - 2 * cover) * (ring.StirrupsNumber - 2);
                                            len_ring += 2 * diarebs * (ring.StirrupsNumber - 2);
                                        }
                                    }
                                    else
                                    {
                                        // With fewer than two legs, only straight legs across the
                                        // thickness are counted, each with two hooks.
                                        len_ring += ((front - 2 * cover) * ring.StirrupsNumber);
                                        // For example, one leg with front 0.8 and cover 0.056
                                        // gives 0.688 plus two hook lengths.
                                        len_ring += 2 * diarebs * ring.StirrupsNumber;
                                    }
                                    break;
                                case ConcreteSectionTypeEnum.Tshape:
                                    double frontw = gs.ConcreteFrontThickness.Value.Value;
                                    double webw = gs.ConcreteWebThickness.Value.Value;
                                    double webwl = gs.ConcreteWebLength.Value.Value;
                                    double webl = frontw + webwl;
                                    double spacingw = gs.ConcreteTSpacing.Value.Value;
                                    // This is the loop around the full web depth (front plus web
                                    // length), plus the term over the front flange.
                                    len_ring = 2 * (webl - 2 * cover + (webw - 2 * cover));
                                    // For example, front 0.4, web length 1.2, web 0.6, spacing 2.5
                                    // and cover 0.05 give 2 × (1.5 + 0.5) = 4.0 from the first
                                    // line, plus 2 × (2.4 + 0.3) = 5.4 here.
                                    len_ring += 2 * ((spacingw - 2 * cover) + (frontw - 2 * cover));
                                    // Two loops, four ends, so four hook lengths are added.
                                    len_ring += 4 * diarebs;
                                    if (ring.StirrupsNumber > 2)
                                    {
                                        // Extra legs in a T span the full web depth, each with two
                                        // hooks.
                                        len_ring += (webl - 2 * cover) * (ring.StirrupsNumber - 2);
                                        len_ring += 2 * diarebs * (ring.StirrupsNumber - 2);
                                    }
                                    break;
                                case ConcreteSectionTypeEnum.Secant:
                                case ConcreteSectionTypeEnum.Tangent:
                                    // This diameter subtracts the plain cover on both sides,
                                    // without the half link diameter that the cover variable
                                    // includes.
                                    double diamp = gs.ConcreteDiameter.Value.Value - 2 * ring.Cover.Value.Value;
                                    // alfa lengthens each turn for the helix pitch: 1 / cos(step /
                                    // diameter / 2). A step of 0 gives alfa = 1, a plain circle.
                                    double alfa = 1 / Math.Cos(ring.Step.Value.Value / diamp / 2);
                                    // For example, diameter 0.8 and cover 0.05 give diamp 0.7. A
                                    // step of 0.2 gives 0.2 / 0.7 / 2 ≈ 0.143 rad and alfa ≈
                                    // 1.010, so len_ring ≈ π × 0.7 × 1.010 ≈ 2.22.
                                    len_ring = Math.PI * diamp * alfa;
                                    break;

                            }
                            // The volume is one link area times the link count times the length of
                            // one link.
                            vss += section * n * len_ring;
                        }
                    }
                    // Cages are numbered from 1 in list order, so the numbers follow the order of
                    // lista_long.
                    cage_no++;
                    // Volumes are converted to metric before multiplying by the 7850 kg/m³ steel
                    // density, so the weights are always in kg.
                    sb.AppendLine($"{ReinfLongitRectPropertyRes.BoqCage}: {cage_no}   {ReinfLongitRectPropertyRes.BoqLongRebarWgt} {Math.Round(steeldensity * UomSystem.Convert(new PhysicalVolume(vsl), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K).Value, 1)} kg  {ReinfLongitRectPropertyRes.BoqLinkWeight} {Math.Round(steeldensity * UomSystem.Convert(new PhysicalVolume(vss), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K).Value, 1)} kg");
                    // The totals add the unconverted volumes. Each per-cage line converts its own
                    // values separately, so the cage lines and the totals are rounded
                    // independently.
                    tvol += vsl;
                    tvols += vss;
                }
                // The steel totals go from volume in the current units to kilograms through the
                // 7850 factor.
                tvol = (steeldensity) * UomSystem.Convert(new PhysicalVolume(tvol), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K).Value;
                tvols = (steeldensity) * UomSystem.Convert(new PhysicalVolume(tvols), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K).Value;
                // The concrete volume is converted to cubic metres, so the ratio below is in kg/m³
                // in every unit system.
                vconc = UomSystem.Convert(new PhysicalVolume(vconc), Environment.CurrentUomSystem, UomSystemEnum.M_KN_S_K).Value;
                // spad is the longest label length, so the totals' colons line up in a column.
                int spad = (new[] { ReinfLongitRectPropertyRes.BoqLongRebarWgt, ReinfLongitRectPropertyRes.BoqLinkWeight, ReinfLongitRectPropertyRes.BoqTotReinfWgt, ReinfLongitRectPropertyRes.BoqConcreteVol, ReinfLongitRectPropertyRes.BoqReinfWgtPerc, ReinfLongitRectPropertyRes.BoqAreaPerc }).Max(s => s.Length);

                sb.AppendLine(" ");
                sb.AppendLine(" ");
                sb.AppendLine($"{ReinfLongitRectPropertyRes.BoqTotals} ");
                sb.AppendLine(" ");
                // PadRight pads each label to spad characters. For example, labels of length 20
                // and 14 both take 20 characters before the colon.
                sb.AppendLine($"{ReinfLongitRectPropertyRes.BoqLongRebarWgt.PadRight(spad)}: {Math.Round(tvol, 1)} kg");
                sb.AppendLine($"{ReinfLongitRectPropertyRes.BoqLinkWeight.PadRight(spad)}: {Math.Round(tvols, 1)} kg");
                sb.AppendLine($"{ReinfLongitRectPropertyRes.BoqTotReinfWgt.PadRight(spad)}: {Math.Round(tvol + tvols, 1)} kg");
                // If vconc is 0, as for concrete types outside the switch, the ratio on the next
                // line divides by zero. That gives infinity, or NaN when there is no steel either.
                sb.AppendLine($"{ReinfLongitRectPropertyRes.BoqConcreteVol.PadRight(spad)}: {Math.Round(vconc, 3)} m{cub}");
                // The reinforcement ratio is total steel kg over the concrete m³ of this single
                // element.
                sb.AppendLine($"{ReinfLongitRectPropertyRes.BoqReinfWgtPerc.PadRight(spad)}: {Math.Round((tvol + tvols) / vconc, 0)} kg/m{cub}");
                sb.AppendLine(" ");
                sb.AppendLine($"{ReinfLongitRectPropertyRes.BoqRemarks} ");
                sb.AppendLine($"{ReinfLongitRectPropertyRes.BoqOneElementRemark} ");
            }
            else
            {
                // Printed when a cage exists but has no longitudinal entries. An element with no
                // cage at all gets only the header lines.
                sb.AppendLine($"*** {ReinfLongitRectPropertyRes.BoqNoReinf} ***");
            }
        }
        // Built without firing Boq notifications. Init then relies on UpdatePlots to raise the
        // change, which only happens when a view is present.
        _boq = sb.ToString();
    }

    /// <summary>
    /// Draws the elevation: the element outline from ZMin to Z, one dashed box per cage to the
    /// right, and a line at the current Zcoord.
    /// </summary>
    public void UpdateSidePlot()
    {
        // Elimniamo la serie precedente e le annotazioni
        PlotModelSide.Series.Clear();
        PlotModelSide.Annotations.Clear();

        // b is the drawn wall width. It also serves as the unit for the cage spacing and the axis
        // margins below.
        double b = wallthickness(WallElement);
        // The side plot uses the element's own heights as y coordinates, so the cut line and the
        // cage boxes share the same scale.
        double z2 = WallElement.Z.Value.Value;
        double z1 = WallElement.ZMin.Value.Value;

        // A zero or negative height leaves the side plot empty, without axes being rebuilt.
        if (z2 - z1 <= 0) return;

        // A closed outline of width b centred on x = 0. For example, b 0.8, z1 -15 and z2 0 give
        // corners at x = ±0.4 between -15 and 0.
        var env_line = new PolygonAnnotation();
        env_line.Points.Add(new DataPoint(-b / 2, z1));
        env_line.Points.Add(new DataPoint(b / 2, z1));
        env_line.Points.Add(new DataPoint(b / 2, z2));
        env_line.Points.Add(new DataPoint(-b / 2, z2));
        env_line.Points.Add(new DataPoint(-b / 2, z1));
        env_line.StrokeThickness = 2;
        env_line.Fill = concrete_fill_color;
        env_line.Layer = AnnotationLayer.BelowAxes;
        PlotModelSide.Annotations.Add(env_line);

        // Dimensione verticale
        AlignedMeasure(PlotModelSide, -b / 2, z1, -b / 2, z2, b, NumericUtils.PrintFormat(new PhysicalLength(z2 - z1)) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));

        // Without a steel section, cages are plain. Otherwise each cage label gets an error
        // marker.
        bool bNoSteel = WallElement.GetSection().SectionType != WallSectionTypeEnum.SHEETPILES &&
                          WallElement.GetSection().SteelSectionType == SteelSectionTypeEnum.None;

        // aggiungiamo le armature
        double x_c = 0;
        // With no cage, x_c stays 0 and the x axis ends at b.
        if (WallElement.ReinforcementCage != null)
        {
            // The first cage is drawn 2.5 wall widths right of the wall's centre. Each next cage
            // moves 2 widths further, so boxes of width b never overlap.
            x_c = b / 2 + 2 * b;
            // The list is built the same way as in UpdateBoq, so the boxes drawn here match the
            // cages counted in the summary.
            var lista_long = new List<LongitudinalReinforcement>();
            if (WallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0)
            {
                if (WallElement is WallElement || WallElement is CombinedWallElement)
                    lista_long = WallElement.ReinforcementCage.LongitudinalReinforcements;
            }
            else if (WallElement is WallElementTO || WallElement is CombinedWallElementTO)
            {
                foreach (var l in ((ReinforcementCageTO)(WallElement as WallElementTO).ReinforcementCage).LongitudinalReinforcementsTOList)
                    lista_long.Add(LongitudinalReinforcementTO.CreateMO(l));
            }

            // For example, b 0.8 puts the first box centre at 0.4 + 1.6 = 2.0 and the second at
            // 3.6.
            foreach (LongitudinalReinforcement li in lista_long)
            {
                // The rendered-and-parsed quote keeps the drawing in step with the rounding used
                // in the summary text.
                var start = double.Parse(DoubleNumberRenderer.RenderDoubleNumber(li.StartingQuote.Value.Value), CultureInfo.CurrentCulture);
                // Here len is the bottom quote of the cage, so the box spans from len up to start.
                var len = start - double.Parse(DoubleNumberRenderer.RenderDoubleNumber(li.Length.Value.Value), CultureInfo.CurrentCulture);

                // Each box is closed by repeating its first corner. It is dashed and has no fill,
                // so the element outline is not covered.
                var poly = new PolygonAnnotation();
                poly.Points.Add(new DataPoint(x_c - b / 2, len));
                poly.Points.Add(new DataPoint(x_c + b / 2, len));
                poly.Points.Add(new DataPoint(x_c + b / 2, start));
                poly.Points.Add(new DataPoint(x_c - b / 2, start));
                poly.Points.Add(new DataPoint(x_c - b / 2, len));
                poly.StrokeThickness = 2;
                poly.Stroke = rebar_fill_color;
                poly.LineStyle = LineStyle.Dash;
                poly.Fill = OxyColors.Transparent;
                poly.Layer = AnnotationLayer.BelowAxes;
                // The label shows the cage Id and is turned to vertical text by the rotation
                // below.
                poly.Text = "Cage Id: " + li.Id.ToString();
                if (!bNoSteel) poly.Text += " ** " + GlobalRes.Error + " **";
                poly.TextRotation = -90;
                poly.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                poly.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center;
                PlotModelSide.Annotations.Add(poly);
                // Sposta l'asse x per rappresentare eventuali pali adiacenti
                x_c += 2 * b;
            }

        }

        // Linea alla quota della sezione corrente
        if (_zcoord.Value.Value >= z1)
        {
            // The marker is drawn only when Zcoord lies within the element, so a cut above Z or
            // below ZMin shows no line.
            if (Zcoord.Value.Value <= z2)
            {
                var gr = _zcoord.Value.Value;
                // For example, b 0.8 gives a line from -0.8 to 0.8, twice the wall width.
                var dx_bis = 2 * b;
                // Doubling b here also widens the axis margins set below.
                b *= 2;
                // The marker is a series, not an annotation, so it appears above the polygons that
                // sit below the axes.
                var dim_line = new LineSeries();
                dim_line.Points.Add(new DataPoint(-dx_bis / 2, gr));
                dim_line.Points.Add(new DataPoint(dx_bis / 2, gr));
                dim_line.Color = dimlinecolor;
                dim_line.LineStyle = LineStyle.DashDot;
                dim_line.StrokeThickness = 3;

                PlotModelSide.Series.Add(dim_line);
            }
        }

        //******************************************************************
        //   -- PlotModelSide modelling section --
        //******************************************************************
        PlotModelSide.Axes.Clear();
        // New axis instances replace the old ones on every call. The fields are updated so they
        // keep pointing at the axes in the model.
        _xAxisSide = new LinearAxis();
        _yAxisSide = new LinearAxis();

        // The side plot shows no axes at all. Only the outline, the cage boxes, the dimension and
        // the cut line are visible.
        _xAxisSide.IsAxisVisible = false;
        _yAxisSide.IsAxisVisible = false;

        _xAxisSide.Position = AxisPosition.Bottom;
        _yAxisSide.Position = AxisPosition.Left;

        _xAxisSide.Title = string.Empty;
        _yAxisSide.Title = string.Empty;

        // The axes span the wall, all cage boxes and a margin of b on each side. z is padded by b
        // above and below.
        _xAxisSide.Minimum = -b;
        // For example, b 0.8 with no cage and no cut line gives x from -0.8 to 0.8. With the cut
        // line drawn, b becomes 1.6 and the range is -1.6 to 1.6.
        _xAxisSide.Maximum = b + x_c;
        // The vertical range gets the same margin of b. For example, z1 -15, z2 0 and b 0.8 give
        // -15.8 to 0.8.
        _yAxisSide.Minimum = z1 - b;
        _yAxisSide.Maximum = z2 + b;

        PlotModelSide.Axes.Add(_xAxisSide);
        PlotModelSide.Axes.Add(_yAxisSide);

        // InvalidatePlot(true) makes OxyPlot read the new series data again before repainting.
        PlotModelSide.InvalidatePlot(true);
    }

    /// <summary>
    /// Draws the horizontal section at Zcoord: sheet piles, the concrete outline per section type,
    /// the rebars and stirrups from csection, then any steel profiles with their spacing and name.
    /// </summary>
    public void UpdateSectionPlot()
    {
        // With no element set, the section plot keeps its previous contents.
        if (WallElement != null)
        {
            var gs = WallElement.GetSection();

            // The title shows the section name and the subtitle below lists the materials and the
            // cut height, so the picture can be identified after export.
            PlotModelSection.Title = ConcreteDomainRes.Section + ":" + WallElement.GetSection().Name;
            bool bNoSteel = WallElement.GetSection().SectionType != WallSectionTypeEnum.SHEETPILES &&
                          WallElement.GetSection().SteelSectionType == SteelSectionTypeEnum.None;

            // et marks labels with an error only when a steel section coexists with longitudinal
            // cages.
            string et = bNoSteel ? string.Empty : (WallElement.ReinforcementCage != null && WallElement.ReinforcementCage.LongitudinalReinforcements.Count > 0 ? " *" + GlobalRes.Error + "*" : string.Empty);

            // Missing materials are left out of the subtitle. The rebar material is prefixed with
            // a dash only when it is present.
            var atxt = string.Empty;
            atxt += WallElement.GetSection().ConcreteMaterial != null ? WallElement.GetSection().ConcreteMaterial.Name : string.Empty;
            atxt += WallElement.GetSection().SteelRebarMaterial != null ? " - " + WallElement.GetSection().SteelRebarMaterial.Name : string.Empty;
            atxt += "\n Z: " + NumericUtils.PrintFormat(Zcoord) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
            PlotModelSection.Subtitle = atxt;

            // Axes are cleared and rebuilt on every redraw, so the limits set below always start
            // from a fresh axis.
            PlotModelSection.Axes.Clear();
            _xAxisSection = new LinearAxis();
            _yAxisSection = new LinearAxis();

            // The 0.1 passed as Minimum is overwritten by the limits below. The 0.1 MaximumPadding
            // stays.
            AddAxisToPlotModel(OxyPlot.Axes.AxisPosition.Bottom, _xAxisSection, PlotModelSection, "X (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")", 0.1, 0.1);
            AddAxisToPlotModel(OxyPlot.Axes.AxisPosition.Left, _yAxisSection, PlotModelSection, "Y (" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + ")", 0.1, 0.1);

            // For example, a 0.8 m solid wall gives x ±0.55 and y ±0.44 from GetMinMax. With 20 %
            // added, the axes run from -0.77 to 0.77 and from -0.616 to 0.616.
            double[] lims = GetMinMax(gs);

            // Each axis is padded by 20 % of the extent from GetMinMax, on top of the 10 %
            // GetMinMax already applies.
            double de = (lims[1] - lims[0]) * 0.2;
            _xAxisSection.Minimum = lims[0] - de;
            _xAxisSection.Maximum = lims[1] + de;
            de = (lims[3] - lims[2]) * 0.2;
            _yAxisSection.Minimum = lims[2] - de;
            _yAxisSection.Maximum = lims[3] + de;

            // Hiding the axes keeps their limits, so the drawing is framed the same with or
            // without them.
            if (!_plotAxes)
            {
                _xAxisSection.IsAxisVisible = false;
                _yAxisSection.IsAxisVisible = false;
            }

            // Clears the series and annotations once the axes have been reset, so every drawing
            // step below adds to an empty model.
            PlotModelSection.Series.Clear();
            PlotModelSection.Annotations.Clear();    

            // acciaio
            double ymax = double.MinValue;
            // Holds the depth returned by the last AddSteelSection call inside the pile loop. It
            // is used later to place the steel label and dimensions.
            double hieffe = 0;
            // Set when steel profiles were drawn inside the piles, so the later steel block only
            // adds labels and dimensions.
            bool bplottata = false;
            // Sheet piles are drawn on their own. The concrete block below only runs for
            // SOLID_OR_PILES sections.
            if (gs.SectionType == WallSectionTypeEnum.SHEETPILES)
            {
                // Two profiles are drawn, at x = -B and x = +B. The sign flips twice, so y_c ends
                // at -B and Abs restores B.
                double y_c = -gs.SheetPileProfile.B.Value.Value;
                double hsteel = 0;
                // Two iterations, one per sign of y_c.
                for(int i = 1; i < 3; i++ )
                {   
                    // AddSheetPileSection returns H, so hsteel ends as the profile height
                    // whichever pass ran last.
                    hsteel = AddSheetPileSection(PlotModelSection, gs.SheetPileProfile, y_c, 0, steel_contour_color, steel_fill_color);
                    y_c*=-1;
                }

                y_c = Math.Abs(y_c);
                var txt = "2 B = " + NumericUtils.PrintFormat(2*gs.SheetPileProfile.B.Value.Value) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + "\n" + gs.SheetPileProfile.Code + "-" + gs.SteelMaterial.Name;

                // The width dimension sits below the profile. It is pushed 35 % further when a
                // manufacturer line adds a third text row.
                var ad = 0.45 * hsteel; 
                // A manufacturer is treated as absent when it is null or empty.
                if (gs.SheetPileProfile.Manufacturer != null && gs.SheetPileProfile.Manufacturer!= string.Empty)
                {
                    txt += "\n" + gs.SheetPileProfile.Manufacturer;
                    ad *= 1.35;
                }
                // The width dimension runs from -B to B along the bottom face of the profile.
                AlignedMeasure(PlotModelSection, -y_c, -hsteel/2, y_c, -hsteel/2, -ad, txt);

                // The height dimension sits to the left of the drawing at -2 B.
                var x_cc = -2*y_c;
                // The HZCOMB shapes use a narrower x reach (1.2 B instead of 2 B), matching the ra
                // factor in GetMinMax.
                if (gs.SheetPileProfile.Shape == "HZCOMB12" ||
                    gs.SheetPileProfile.Shape == "HZCOMB14" ||
                    gs.SheetPileProfile.Shape == "HZCOMB24" ||
                    gs.SheetPileProfile.Shape == "HZCOMB26")
                    x_cc = -1.2 * y_c;

                // Offset 0.35 H keeps the height text clear of the profile.
                AlignedMeasure(PlotModelSection, x_cc, -hsteel / 2, x_cc, hsteel / 2, 0.35 * hsteel, "H= " + NumericUtils.PrintFormat(gs.SheetPileProfile.H) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
            }

            // Concrete is drawn only for SOLID_OR_PILES sections that have a concrete material.
            // Sheet piles and plain steel skip this block.
            if (gs.ConcreteMaterial != null && gs.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
            {
                // Set when all pile bars share one name. A single remark then replaces the per-bar
                // labels.
                string rebarnomine = null;
                // Stays true except for a combined tangent section, whose Offsetted flag decides
                // whether its rows are staggered.
                bool bOffsetted = true;
                // 0 means one row, or two rows at the same height.
                double cdistance = 0;
                switch (gs.ConcreteSectionType)
                {
                    case ConcreteSectionTypeEnum.Solid:
                        // area is 1 m in the current units. The diaphragm is drawn 3 m wide, and
                        // the dashed lines at ±0.5 m mark the 1 m strip the quantities refer to.
                        double area = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
                        // The thickness is drawn along y and the strip along x.
                        double spessore = gs.ConcreteThickness.Value.Value;
                        // The diaphragm rectangle is 3 m wide and closed by repeating its first
                        // corner.
                        var diaframma = new PolygonAnnotation();

                        diaframma.Points.Add(new DataPoint(-3 * area / 2, -spessore / 2));
                        diaframma.Points.Add(new DataPoint(3 * area / 2, -spessore / 2));
                        diaframma.Points.Add(new DataPoint(3 * area / 2, spessore / 2));
                        diaframma.Points.Add(new DataPoint(-3 * area / 2, spessore / 2));
                        diaframma.Points.Add(new DataPoint(-3 * area / 2, -spessore / 2));
                        diaframma.StrokeThickness = 2;
                        diaframma.Stroke = boundary_color;
                        diaframma.Fill = concrete_fill_color;
                        diaframma.Layer = AnnotationLayer.BelowAxes;
                        PlotModelSection.Annotations.Add(diaframma);
                        double x_l = -area / 2;
                        // Two dashed verticals, one at -area / 2 and one at +area / 2.
                        for (int i = 1; i <= 2; i++)
                        {
                            var dl = new LineSeries();
                            dl.Points.Add(new DataPoint(x_l, -spessore / 2));
                            dl.Points.Add(new DataPoint(x_l, spessore / 2));
                            dl.LineStyle = LineStyle.Dash;
                            dl.Color = boundary_color;
                            PlotModelSection.Series.Add(dl);
                            x_l += area;
                        }
                        //Add concrete sides thickness and area
                        AlignedMeasure(PlotModelSection, -3 * area / 2, -spessore / 2, -3 * area / 2, spessore / 2, 0.25 * area, WallSectionsCatalogRes.ConcreteThickness + " " + NumericUtils.PrintFormat(gs.ConcreteThickness) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                        // The 1 m dimension sits below the lower face, between the two dashed
                        // lines.
                        AlignedMeasure(PlotModelSection, -area / 2, 0 - spessore / 2, area / 2, -spessore / 2, -0.25 * area, "1 " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                        // armature?
                        if (csection != null)
                        {
                            // brs starts with the bottom bars and is switched to the top bars at
                            // the end of the first pass.
                            var brs = csection.BottomRebars;
                            // The first pass draws BottomRebars on the lower face, the second
                            // draws TopRebars on the upper face.
                            for (int i = 1; i <= 2; i++)
                            {
                                // An empty or missing group draws nothing on that face, but the
                                // loop still switches to the other face.
                                if (brs != null && brs.Count > 0)
                                {
                                    foreach (Rebar br in brs)
                                    {
                                        if (br.Diameter != null && br.Diameter.Diameter != null)
                                        {
                                            if (br.Diameter.Diameter.Value.Value > 0)
                                            {
                                                // Bars with a zero diameter or a zero count are not
                                                // drawn.
                                                int nb = br.BarNumber;
                                                if (nb > 0)
                                                {
                                                    // For i = 1, y = -t/2 + d. For i = 2, y = t/2 - d.
                                                    // With t = 0.8 and d = 0.06, this gives -0.34 and
                                                    // 0.34.
                                                    double y = (-spessore / 2 + (i - 1) * spessore - (-1 + 2 * (i - 1)) * br.DistanceFromBorder.Value.Value);
                                                    // For example, nb = 4 gives x = -0.45, -0.15, 0.15
                                                    // and 0.45 on a 1 m strip.
                                                    double x = 0;
                                                    for (int del = 1; del <= nb; del++)
                                                    {
                                                        // Bars spread evenly over 90 % of the strip. A
                                                        // single bar sits at x = 0. For example, nb = 3
                                                        // gives -0.45, 0 and 0.45 m.
                                                        x = (nb <= 1) ? 0 : 0.9 * area * (-0.5 + (double)(del - 1) / (nb - 1));
                                                        // The last argument is false, so no names appear on
                                                        // the bars. The arrow label below names the whole
                                                        // group instead.
                                                        addrebartoplotmodel(br.Diameter.Diameter.Value.Value, br.Diameter.Name, x, y, false);
                                                    }

                                                    if (_plotBarInfo)
                                                    {
                                                        // The label arrow points left from 0.6 to 0.5 of the
                                                        // strip width at the height of the bars.
                                                        var ynome = new ArrowAnnotation();
                                                        ynome.Color = OxyColors.Black;
                                                        ynome.EndPoint = new DataPoint(0.5 * area, y);
                                                        ynome.StartPoint = new DataPoint(0.6 * area, y);
                                                        ynome.StrokeThickness = 1;


                                                        // The on-plot text carries the error mark. The
                                                        // tooltip shows only the count and the name.
                                                        ynome.Text = nb.ToString() + " " + br.Diameter.Name + et;
                                                        ynome.ToolTip = nb.ToString() + " " + br.Diameter.Name;
                                                        ynome.FontSize = 12;
                                                        ynome.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                                        PlotModelSection.Annotations.Add(ynome);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // After the second pass brs points at the top bars again, but the
                                // loop has finished.
                                brs = csection.TopRebars;
                            }
                            // Stirrups are drawn only when csection has a non-empty stirrup list.
                            if (csection.ShearReinforcement != null &&
                                csection.ShearReinforcement.Stirrups != null && csection.ShearReinforcement.Stirrups.Count > 0)
                            {
                                // Stirrup labels start at 55 % of the thickness and step down 7.5
                                // % per ring so they do not overlap.
                                var yring = 0.55 * spessore;
                                // Each ring draws its own loop, inner legs and label, in list
                                // order.
                                foreach (ShearReinforcement ring in csection.ShearReinforcement.Stirrups)
                                {
                                    // Rings without a diameter, without legs or with a zero
                                    // diameter are skipped. yring still moves down for them.
                                    if (ring.Diameter != null && ring.StirrupsNumber > 0 && ring.Diameter.Diameter > 0)
                                    {
                                        // The loop sits one cover plus half a link diameter inside
                                        // the faces.
                                        var er = ring.Cover.Value.Value + ring.Diameter.Diameter / 2;
                                        var ball = new LineSeries();
                                        // The loop is inset er / 2 at the strip sides and er at
                                        // the faces, so its vertical legs sit closer to the dashed
                                        // strip lines.
                                        ball.Points.Add(new DataPoint(-area / 2 + er / 2, -spessore / 2 + er));
                                        ball.Points.Add(new DataPoint(area / 2 - er / 2, -spessore / 2 + er));
                                        ball.Points.Add(new DataPoint(area / 2 - er / 2, spessore / 2 - er));
                                        ball.Points.Add(new DataPoint(-area / 2 + er / 2, spessore / 2 - er));
                                        ball.Points.Add(new DataPoint(-area / 2 + er / 2, -spessore / 2 + er));
                                        ball.LineStyle = LineStyle.Dash;
                                        ball.Color = rebar_color;
                                        PlotModelSection.Series.Add(ball);

                                        // Legs beyond the outer two are drawn as evenly spaced
                                        // inner verticals. For example, 4 legs on 1 m give lines
                                        // at -1/6 and 1/6.
                                        if (ring.StirrupsNumber > 2)
                                        {
                                            // The legs beyond the outer two become equally spaced
                                            // inner verticals across the full strip.
                                            var ninterasse = (int)ring.StirrupsNumber - 2;
                                            // For example, 4 legs give 2 inner lines at a spacing
                                            // of 1 / 3, starting from -0.5 + 1 / 3.
                                            var distvert = area / (1 + ninterasse);
                                            var xinterno = -area / 2 + distvert;
                                            for (int i = 1; i <= ninterasse; i++)
                                            {
                                                var interno = new LineSeries();
                                                interno.Points.Add(new DataPoint(xinterno, -spessore / 2 + er));
                                                interno.Points.Add(new DataPoint(xinterno, spessore / 2 - er));
                                                interno.LineStyle = LineStyle.Dash;
                                                interno.Color = rebar_color;
                                                PlotModelSection.Series.Add(interno);
                                                xinterno += distvert;
                                            }
                                        }

                                        // The label arrow ends on the right leg of the loop, at
                                        // this ring's label height.
                                        if (_plotBarInfo)
                                        {
                                            var ring_nomine = new ArrowAnnotation();
                                            ring_nomine.Color = OxyColors.Black;
                                            // The end point uses the right inset er / 2, so the
                                            // arrow touches the loop.
                                            ring_nomine.EndPoint = new DataPoint(area / 2 - er / 2, yring - spessore / 2);
                                            ring_nomine.StartPoint = new DataPoint(0.6 * area, yring - spessore / 2);
                                            ring_nomine.StrokeThickness = 1;

                                            ring_nomine.Text = StirrupAnnotation(ring) + et;
                                            ring_nomine.ToolTip = "ties";
                                            ring_nomine.FontSize = 12;
                                            ring_nomine.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                            PlotModelSection.Annotations.Add(ring_nomine);
                                        }
                                    }
                                    // The step of 7.5 % of the thickness gives each listed ring
                                    // its own label row, even for rings that were skipped.
                                    yring -= 0.075 * spessore;
                                }
                            }
                        }
                        break;
                    case ConcreteSectionTypeEnum.Secant:
                    case ConcreteSectionTypeEnum.Tangent:
                        // Holds the current row's y. It is set per pile and reused by the bars,
                        // stirrups and steel profiles drawn around that pile.
                        double y_c = 0;

                        // Only a combined contiguous-pile section has two rows. cdistance is half
                        // the distance between the row axes.
                        if (gs.ConcreteSectionType == ConcreteSectionTypeEnum.Tangent && gs is CombinedWallSection)
                        {
                            bOffsetted = ((CombinedWallSection)gs).Offsetted;
                            cdistance = ((CombinedWallSection)gs).ConcreteDistance.Value.Value / 2;
                        }

                        // The pile diameter is used as the width and height of each circle.
                        double holeDiameter = gs.ConcreteDiameter.Value.Value;
                        // The pile spacing moves x_c from one pile to the next and is the length
                        // of each spacing dimension.
                        double distpalif = (double)gs.ConcreteSpacing;
                        // n1 comes from _npiles_shown. i1 picks whether row 0 is drawn.
                        int n1 = _npiles_shown, i1 = 1;
                        // Bored piles, and rows set apart, start from row 0. A single contiguous
                        // row draws only row 1.
                        if (gs.ConcreteSectionType == ConcreteSectionTypeEnum.Secant || cdistance != 0)
                        {
                            // For a secant wall with one row, row 0 sits at y = 0 between the row
                            // 1 piles, with no bars.
                            i1 = 0;
                        }
                        // The shared bar name is worked out once for all piles and rows.
                        if (csection != null)
                        {
                            if (csection.BottomRebars != null && csection.BottomRebars.Count > 0)
                                rebarnomine = commonrebarname(csection.BottomRebars);
                        }
                        // Row 0 is drawn first when i1 is 0, so row 1 overlaps it.
                        for (int isec = i1; isec < 2; isec++)
                        {
                            double x_c;
                            // An offset row 0 shifts by half a spacing. For example, n1 = 2 and
                            // spacing 1: row 1 starts at -1 with 3 piles (-1, 0, 1), and row 0
                            // starts at -0.5 with 2 piles (-0.5, 0.5).
                            if (bOffsetted)
                                x_c = -n1 * distpalif / 2 + (1 - isec) * distpalif / 2;
                            else
                                x_c = -n1 * distpalif / 2;

                            // Counts the piles drawn in this row. Only the first one gets the
                            // diameter label.
                            int cont = 0;
                            // Row 0 at y = 0 shows no bars. Rebars go on row 1, or on both rows
                            // when they are apart.
                            int i_n = (isec <= 0 && cdistance == 0) ? 0 : 1;
                            // True for row 1, and for row 0 only when the rows are apart.
                            bool plottaarmature = (i_n != 0);
                            // An offset row 0 has n1 piles and row 1 has n1 + 1. Rows that are not
                            // offset both have n1 + 1.
                            for (int i = 1; i <= n1 + (bOffsetted ? isec : 1); i++)
                            {
                                // Incremented before any drawing, so the first pile has cont equal
                                // to 1.
                                cont++;

                                // Each pile is a filled circle below the axes, so bars and labels
                                // stay visible on top.
                                var o = new EllipseAnnotation();
                                o.X = x_c;
                                if (isec == 0)
                                    y_c = -cdistance;
                                else
                                    y_c = cdistance;
                                // Keeps the highest row centre. The steel label later starts from
                                // it.
                                ymax = (Math.Max(ymax, y_c));
                                o.Y = y_c;
                                o.Width = holeDiameter;
                                o.Height = holeDiameter;
                                o.Fill = concrete_fill_color;
                                o.Stroke = boundary_color;
                                o.StrokeThickness = 2;
                                o.Text = null;
                                o.Layer = AnnotationLayer.BelowAxes;
                                PlotModelSection.Annotations.Add(o);

                                // All pile labels and dimensions belong to row 1. Row 0 only
                                // contributes circles, bars and steel.
                                if (isec == 1)
                                {
                                    // The diameter label goes on the first pile of row 1 only.
                                    // Spacing dimensions go between consecutive piles of that row.
                                    if (cont <= 1)
                                    {
                                        // The arrow ends 0.4 diameters left of the centre, inside
                                        // the pile, and starts further left and below.
                                        var nome = new ArrowAnnotation();
                                        nome.Color = dimlinecolor;
                                        nome.EndPoint = new DataPoint(x_c - 0.4 * holeDiameter, y_c);
                                        nome.StartPoint = new DataPoint(x_c - 1 * holeDiameter, y_c - 0.3 * holeDiameter);
                                        nome.StrokeThickness = 1;
                                        nome.Text = GlobalRes.Diameter_Short + " " + NumericUtils.PrintFormat(gs.ConcreteDiameter) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + et;
                                        nome.FontSize = 12;
                                        nome.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                        PlotModelSection.Annotations.Add(nome);
                                    }

                                    // For example, with n1 = 2, row 1 has 3 piles and dimensions
                                    // follow piles 1 and 2. The offset puts them below both rows.
                                    if (cont < n1 + isec)
                                        AlignedMeasure(PlotModelSection, x_c, y_c, (x_c + distpalif), y_c, -1.0 * holeDiameter - 2 * cdistance, NumericUtils.PrintFormat(gs.ConcreteSpacing) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                                }

                                // Bars and stirrups are drawn around the current pile centre, so
                                // every drawn pile shows the same cage.
                                if (plottaarmature)
                                {
                                    //Bored pile rebars
                                    if (csection != null)
                                    {
                                        // The pile rebars come from the bottom group of csection
                                        // only.
                                        if (csection.BottomRebars != null && csection.BottomRebars.Count > 0)
                                        {
                                            foreach (Rebar br in csection.BottomRebars)
                                            {
                                                if (br.Diameter != null && br.Diameter.Diameter != null)
                                                {
                                                    if (br.Diameter.Diameter.Value.Value > 0)
                                                    {
                                                        // A zero count draws no bars for that group.
                                                        int nb = br.BarNumber;
                                                        if (nb > 0)
                                                        {
                                                            // Bars lie on a circle inset by their cover and are
                                                            // equally spaced by angle, starting at 0 rad.
                                                            double r = holeDiameter / 2 - br.DistanceFromBorder.Value.Value;
                                                            // For example, a 0.8 pile with 0.07 cover gives a
                                                            // radius of 0.33. Twelve bars are then spaced every
                                                            // 30°, starting at 0 rad.
                                                            for (int i1b = 1; i1b <= nb; i1b++)
                                                            {
                                                                // The angle runs from 0 up to just under 2π, so no
                                                                // two bars coincide.
                                                                double theta = (i1b - 1) * 2 * Math.PI / nb;
                                                                double x1 = x_c + r * Math.Cos(theta);
                                                                double y1 = y_c + r * Math.Sin(theta);
                                                                // Per-bar names are shown only when the bars do not
                                                                // share one name. Otherwise a single remark below
                                                                // replaces them.
                                                                addrebartoplotmodel(br.Diameter.Diameter.Value.Value, br.Diameter.Name, x1, y1, _plotBarInfo && (rebarnomine == null || rebarnomine == string.Empty));
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // rebars shear/stirrups bored pile
                                        if (csection != null && csection.ShearReinforcement != null &&
                                            csection.ShearReinforcement.Stirrups != null && csection.ShearReinforcement.Stirrups.Count > 0)
                                        {

                                            // Each ring's label arrow starts at -15° and turns a
                                            // further -30° per ring so labels fan out.
                                            double theta = -(Math.PI / 12);

                                            foreach (ShearReinforcement ring in csection.ShearReinforcement.Stirrups)
                                            {
                                                if (ring.Diameter != null && ring.StirrupsNumber > 0 && ring.Diameter.Diameter > 0)
                                                {
                                                    // er is the diameter of the link centreline. For
                                                    // example, 0.8 - 2 × 0.05 - 0.012 = 0.688, so qer is
                                                    // 0.344.
                                                    double er = holeDiameter - (2 * ring.Cover.Value.Value) - (ring.Diameter.Diameter);
                                                    double qer = er / 2;
                                                    var ball = new LineSeries();
                                                    // 361 points from 0° to 360° close the circle on its
                                                    // starting point.
                                                    for (int deg = 0; deg < 361; deg++)
                                                    {
                                                        double teta = deg * Math.PI / 180;
                                                        ball.Points.Add(new DataPoint(x_c + qer * Math.Cos(teta), y_c + qer * Math.Sin(teta)));
                                                    }
                                                    ball.LineStyle = LineStyle.Dash;
                                                    ball.Color = rebar_color;
                                                    PlotModelSection.Series.Add(ball);
                                                    // Stirrup labels are placed only on the last pile of
                                                    // the row.
                                                    if (_plotBarInfo && i == n1 + isec)
                                                    {
                                                        var ring_nomine = new ArrowAnnotation();
                                                        ring_nomine.Color = OxyColors.Black;
                                                        ring_nomine.EndPoint = new DataPoint(x_c + (er / 2) * Math.Cos(theta),
                                                                                y_c + (er / 2) * Math.Sin(theta));
                                                        ring_nomine.StartPoint = new DataPoint(x_c + 0.6 * holeDiameter * Math.Cos(theta),
                                                                                y_c + 0.6 * holeDiameter * Math.Sin(theta));
                                                        ring_nomine.StrokeThickness = 1;

                                                        ring_nomine.Text = StirrupAnnotation(ring) + et;
                                                        ring_nomine.ToolTip = "ties";
                                                        ring_nomine.FontSize = 12;
                                                        ring_nomine.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                                        PlotModelSection.Annotations.Add(ring_nomine);
                                                    }
                                                }
                                                // theta turns for every listed ring, so a skipped
                                                // ring still leaves a gap in the fan of labels.
                                                theta -= (Math.PI / 6);
                                            }
                                        }
                                    }
                                }

                                // A steel profile is drawn at every pile centre. bplottata stops
                                // the later steel block from drawing them again.
                                if (gs.SteelSection != null || gs.SteelSectionType != SteelSectionTypeEnum.None)
                                {
                                    hieffe = AddSteelSection(PlotModelSection, gs, x_c, y_c, steel_contour_color, steel_fill_color);
                                    bplottata = true;
                                }//end addsteelsections
                                // Moving by one spacing makes neighbouring piles overlap when the
                                // spacing is smaller than the diameter.
                                x_c += distpalif;
                            }

                            // Printed once, on the first drawn row, 1.25 diameters below the pile
                            // axis.
                            if (rebarnomine != null && rebarnomine != string.Empty && _plotBarInfo && isec == i1)
                                AllRebarsRemark(PlotModelSection, 0, -1.25 * holeDiameter, rebarnomine, et);
                        }

                        // The row-distance dimension is drawn only for two rows set apart, placed
                        // half a spacing to the right of x = 0.
                        if (cdistance != 0)
                            AlignedMeasure(PlotModelSection, 0, -cdistance, 0, cdistance, distpalif / 2d, NumericUtils.PrintFormat((((CombinedWallSection)gs)).ConcreteDistance) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                        break;
                    case ConcreteSectionTypeEnum.Tshape:
                        // front is the total depth of the T: front slab plus web length. The web
                        // runs from y = 0 to webl, and the flange from webl to front.
                        double front = gs.ConcreteFrontThickness.Value.Value + gs.ConcreteWebLength.Value.Value;
                        // The T is drawn with the flange on top and the web hanging down to y = 0.
                        double spacing = gs.ConcreteTSpacing.Value.Value;
                        var webt = gs.ConcreteWebThickness.Value.Value;
                        var webl = gs.ConcreteWebLength.Value.Value;

                        //Draw combined wall
                        var env_line_2 = new PolygonAnnotation();

                        // The outline runs from the bottom of the web up the right side, across
                        // the flange and back down the left side, ending on its first point.
                        env_line_2.Points.Add(new DataPoint(-webt / 2, 0));
                        env_line_2.Points.Add(new DataPoint(webt / 2, 0));
                        env_line_2.Points.Add(new DataPoint(webt / 2, webl));
                        env_line_2.Points.Add(new DataPoint(spacing / 2, webl));
                        env_line_2.Points.Add(new DataPoint(spacing / 2, front));
                        env_line_2.Points.Add(new DataPoint(-spacing / 2, front));
                        env_line_2.Points.Add(new DataPoint(-spacing / 2, webl));
                        env_line_2.Points.Add(new DataPoint(-webt / 2, webl));
                        env_line_2.Points.Add(new DataPoint(-webt / 2, 0));

                        // The outline uses the same boundary colour and concrete fill as the solid
                        // and pile drawings.
                        env_line_2.StrokeThickness = 2;
                        env_line_2.Stroke = boundary_color;
                        env_line_2.Fill = concrete_fill_color;
                        env_line_2.Layer = AnnotationLayer.BelowAxes;
                        PlotModelSection.Annotations.Add(env_line_2);

                        //Add concrete sides thickness and area
                        AlignedMeasure(PlotModelSection, -spacing / 2, 0, -spacing / 2, front, 0.125 * front, NumericUtils.PrintFormat(new PhysicalLength(front)) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                        // The overall depth is dimensioned on the left and the flange width along
                        // the top, both offset by 12.5 % of the depth.
                        AlignedMeasure(PlotModelSection, -spacing / 2, front, spacing / 2, front, 0.125 * front, NumericUtils.PrintFormat(gs.ConcreteTSpacing) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));

                        // Web dimensions and web stirrups appear only when the web has a non-zero
                        // length and thickness.
                        if ((webl * webt) > 0)
                        {
                            // The web length is dimensioned on the left of the web and the web
                            // thickness below it.
                            AlignedMeasure(PlotModelSection, -webt / 2, 0, -webt / 2, webl, 0.125 * front, NumericUtils.PrintFormat(gs.ConcreteWebLength) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                            AlignedMeasure(PlotModelSection, -webt / 2, 0, webt / 2, 0, -0.125 * front, NumericUtils.PrintFormat(gs.ConcreteWebThickness) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                        }

                        #region Rebar and rings
                        if (csection != null)
                        {
                            // T sections take their bars from the generic group. Each bar carries
                            // its own coordinates.
                            if (csection.GenericRebars != null && csection.GenericRebars.Count > 0)
                            {
                                // When all names match, the bars are drawn without names and a
                                // single remark is printed instead.
                                rebarnomine = commonrebarname(csection.GenericRebars);
                                foreach (Rebar br in csection.GenericRebars)
                                {
                                    if (br.Diameter != null && br.Diameter.Diameter != null)
                                    {
                                        // Bars without both coordinates are skipped.
                                        if (br.Diameter.Diameter.Value.Value > 0 && br.Xcoo != null && br.Ycoo != null)
                                            addrebartoplotmodel(br.Diameter.Diameter.Value.Value, br.Diameter.Name, br.Xcoo.Value.Value, br.Ycoo.Value.Value, _plotBarInfo && (rebarnomine == null || rebarnomine == string.Empty));
                                    }
                                }
                                // The remark is left-aligned just right of the web and below the
                                // T.
                                if (rebarnomine != null && rebarnomine != string.Empty && _plotBarInfo)
                                    AllRebarsRemark(PlotModelSection, webt * 0.625, -0.15 * front, rebarnomine, et, true);
                            }

                            // Each ring draws a web loop, a flange loop and up to two labels.
                            if (csection.ShearReinforcement != null &&
                                csection.ShearReinforcement.Stirrups != null && csection.ShearReinforcement.Stirrups.Count > 0)
                            {
                                // yring places labels along the web and yring2 places them in the
                                // flange. Both step down 7.5 % of the depth per ring.
                                var yring = 0.55 * front;
                                var yring2 = front - 0.45 * (front - webl);
                                foreach (ShearReinforcement ring in csection.ShearReinforcement.Stirrups)
                                {
                                    if (ring.Diameter != null && ring.StirrupsNumber > 0 && ring.Diameter.Diameter > 0)
                                    {
                                        // The same inset rule as the solid case: cover plus half
                                        // the link diameter.
                                        var er = ring.Cover.Value.Value + ring.Diameter.Diameter / 2;

                                        if ((webl * webt) > 0)
                                        {
                                            // The web loop runs the full depth of the T, from er
                                            // above the web bottom to er below the flange top.
                                            var web = new LineSeries();
                                            web.Points.Add(new DataPoint(-webt / 2 + er / 2, 0 + er));
                                            web.Points.Add(new DataPoint(webt / 2 - er / 2, 0 + er));
                                            web.Points.Add(new DataPoint(webt / 2 - er / 2, front - er));
                                            web.Points.Add(new DataPoint(-webt / 2 + er / 2, front - er));
                                            web.Points.Add(new DataPoint(-webt / 2 + er / 2, 0 + er));
                                            web.LineStyle = LineStyle.Dash;
                                            web.Color = rebar_color;
                                            PlotModelSection.Series.Add(web);

                                            // Extra legs go inside the web, spaced evenly across
                                            // its thickness.
                                            if (ring.StirrupsNumber > 2)
                                            {
                                                var ninterasse = (int)ring.StirrupsNumber - 2;
                                                var distvert = webt / (1 + ninterasse);
                                                var xinterno = -webt / 2 + distvert;
                                                for (int i = 1; i <= ninterasse; i++)
                                                {
                                                    var interno = new LineSeries();
                                                    interno.Points.Add(new DataPoint(xinterno, 0 + er));
                                                    interno.Points.Add(new DataPoint(xinterno, front - er));
                                                    interno.LineStyle = LineStyle.Dash;
                                                    interno.Color = rebar_color;
                                                    PlotModelSection.Series.Add(interno);
                                                    xinterno += distvert;
                                                }
                                            }

                                            // The web label arrow ends on the right leg of the web
                                            // loop.
                                            if (_plotBarInfo)
                                            {
                                                var ring_nomine = new ArrowAnnotation();
                                                ring_nomine.Color = OxyColors.Black;
                                                ring_nomine.EndPoint = new DataPoint(webt / 2 - er / 2, yring);
                                                // The arrow starts at 0.6 of the wider of web and
                                                // flange, so it stays outside the outline.
                                                ring_nomine.StartPoint = new DataPoint(0.6 * Math.Max(webt, spacing), yring);
                                                ring_nomine.StrokeThickness = 1;

                                                ring_nomine.Text = StirrupAnnotation(ring);
                                                ring_nomine.ToolTip = "ties";
                                                ring_nomine.FontSize = 12;
                                                ring_nomine.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                                PlotModelSection.Annotations.Add(ring_nomine);
                                            }
                                        }

                                        // The flange loop spans the flange width between the web
                                        // top and the top face, inset by er.
                                        var arch = new LineSeries();
                                        arch.Points.Add(new DataPoint(-spacing / 2 + er / 2, webl + er));
                                        arch.Points.Add(new DataPoint(spacing / 2 - er / 2, webl + er));
                                        arch.Points.Add(new DataPoint(spacing / 2 - er / 2, front - er));
                                        arch.Points.Add(new DataPoint(-spacing / 2 + er / 2, front - er));
                                        arch.Points.Add(new DataPoint(-spacing / 2 + er / 2, webl + er));
                                        arch.LineStyle = LineStyle.Dash;
                                        arch.Color = rebar_color;
                                        PlotModelSection.Series.Add(arch);

                                        // Inner flange legs are drawn only when there is no web.
                                        // Otherwise inner legs go in the web.
                                        if (ring.StirrupsNumber > 2 && (webl * webt) <= 0)
                                        {
                                            var ninterasse = (int)ring.StirrupsNumber - 2;
                                            var distvert = spacing / (1 + ninterasse);
                                            var xinterno = -spacing / 2 + distvert;
                                            for (int i = 1; i <= ninterasse; i++)
                                            {
                                                var interno = new LineSeries();
                                                interno.Points.Add(new DataPoint(xinterno, webl + er));
                                                interno.Points.Add(new DataPoint(xinterno, front - er));
                                                interno.LineStyle = LineStyle.Dash;
                                                interno.Color = rebar_color;
                                                PlotModelSection.Series.Add(interno);
                                                xinterno += distvert;
                                            }
                                        }
                                        // The flange label uses yring2, so it sits above the web
                                        // label.
                                        if (_plotBarInfo)
                                        {
                                            var ring_nomine = new ArrowAnnotation();
                                            ring_nomine.Color = OxyColors.Black;
                                            ring_nomine.EndPoint = new DataPoint(spacing / 2 - er / 2, yring2);
                                            ring_nomine.StartPoint = new DataPoint(0.6 * Math.Max(webt, spacing), yring2);
                                            ring_nomine.StrokeThickness = 1;

                                            ring_nomine.Text = StirrupAnnotation(ring);
                                            ring_nomine.ToolTip = "ties";
                                            ring_nomine.FontSize = 12;
                                            ring_nomine.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;
                                            PlotModelSection.Annotations.Add(ring_nomine);
                                        }
                                    }
                                    // Both label heights move down for every listed ring, drawn or
                                    // skipped.
                                    yring -= (front * 0.075);
                                    yring2 -= (front * 0.075);
                                }
                            }
                        }
                        #endregion
                        break;
                }//end switch (gs.ConcreteSectionType)
            }

            //Add steel section
            if (gs.SteelSection != null || gs.SteelSectionType != SteelSectionTypeEnum.None)
            {
                // plot delle sezioni acciaio
                var sp = gs.SteelSpacing.Value.Value;
                // With i1 = 1, n + 1 profiles are drawn, centred on 0. For example, n = 2 and
                // spacing 1 give centres at -1, 0 and 1.
                int n = _npiles_shown, i1 = 1;
                // With i1 fixed at 1, the second term is 0 and the first centre is -n × sp / 2.
                double x_c = -n * sp / 2 + (1 - i1) * sp / 2;

                // conb holds the profile depth used to place the dimensions and the label.
                double conb = 0;
                // The loop runs n + 1 times. Every profile but the last gets a spacing dimension,
                // and the last one gets the name label.
                for (int i = 1; i <= n + i1; i++)
                {
                    // When the profiles were already drawn inside the piles, hieffe supplies their
                    // depth for the dimension and label placement.
                    conb = hieffe;
                    // Profiles are drawn here only when the pile loop did not draw them. These are
                    // centred on y = 0.
                    if (!bplottata)
                    {
                        conb = AddSteelSection(PlotModelSection, gs, x_c, 0, steel_contour_color, steel_fill_color);
                        // Profiles drawn here sit at y = 0, so the label starts from 0 instead of
                        // a pile row.
                        ymax = 0;
                    }

                    // The dimension runs from this profile to the next one, so the last profile
                    // gets none.
                    if (i < n + i1)
                    {
                        // The spacing dimension is drawn only when no pile drawing already shows
                        // the spacing.
                        if (gs.ConcreteMaterial == null || gs.ConcreteSectionType == ConcreteSectionTypeEnum.None || gs.ConcreteSectionType == ConcreteSectionTypeEnum.Solid)
                        {
                            // The wall width pushes the spacing dimension above the concrete or
                            // the profile.
                            var cdist = wallthickness(WallElement);
                            // For example, conb 0.3 and wall 0.8 give a dimension line at y =
                            // 0.165 with an offset of 0.4 + 0.15 = 0.55.
                            AlignedMeasure(PlotModelSection, x_c, 0.55 * conb, x_c + sp, 0.55 * conb, cdist / 2 + conb * 0.5, NumericUtils.PrintFormat(gs.SteelSpacing) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem));
                        }
                    }
                    else
                    {
                        // The last profile carries the name label: the catalogue code, or the user
                        // tube's outer diameter and thickness, followed by the material.
                        var qan = new ArrowAnnotation();
                        // The label arrow uses the dimension colour and points at the top edge of
                        // the last profile.
                        qan.Color = dimlinecolor;
                        qan.EndPoint = new DataPoint(x_c, ymax + conb / 2);

                        // The text end sits one profile depth to the right and 0.6 depths higher.
                        qan.StartPoint = new DataPoint(x_c + conb, ymax + conb / 2 + 0.6 * conb);
                        qan.StrokeThickness = 1;


                        qan.Text = "";
                        // A catalogue profile shows its code. Without one, the tube's outer
                        // diameter and thickness are printed with the length unit.
                        if (gs.SteelSection != null)
                            qan.Text += gs.SteelSection.Code;
                        else
                        {
                            var uom = UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
                            qan.Text += "User Section OD." + NumericUtils.PrintFormat(gs.SteelODiameter) + uom + " THK " + NumericUtils.PrintFormat(gs.SteelOThickness) + uom;
                        }

                        // The steel material name is always appended after a dash.
                        qan.Text += "-" + gs.SteelMaterial.Name;

                        qan.ToolTip = "section";
                        qan.FontSize = 12;
                        qan.TextVerticalAlignment = OxyPlot.VerticalAlignment.Middle;

                        PlotModelSection.Annotations.Add(qan);
                    }
                    x_c += sp;
                }
            }

            // Repaints the section with the new axes, series and annotations.
            PlotModelSection.InvalidatePlot(true);

        }
    }

    /// <summary>
    /// Created on first access and reused. It saves the section plot through OxyUtils.
    /// </summary>
    public RelayCommand SaveScreenShotCommand
    {
        get
        {
            return _saveScreenShotCommand
                ?? (_saveScreenShotCommand = new RelayCommand(ExecuteSaveScreenShotCommand));
        }
    }

    private RelayCommand _saveScreenShotCommand;

    /// <summary>
    /// Exports only the section model, together with its plot view.
    /// </summary>
    private void ExecuteSaveScreenShotCommand()
    {
        var model = this.PlotModelSection;
        var _plotView = _view.PlotViewSection;
        OxyUtils.OxyC_SaveScreenShot(model, _plotView);
    }

    /// <summary>
    /// Created on first access and reused. It copies the section plot to the clipboard.
    /// </summary>
    public RelayCommand CopyCurrentCanvasCommand
    {
        get
        {
            return _copyCurrentCanvasCommand
                ?? (_copyCurrentCanvasCommand = new RelayCommand(ExecuteCopyCurrentCanvasCommand));
        }
    }

    private RelayCommand _copyCurrentCanvasCommand;

    /// <summary>
    /// Uses the section plot view from _view, the same as the screenshot command.
    /// </summary>
    private void ExecuteCopyCurrentCanvasCommand()
    {
        OxyUtils.OxyC_CopyToClipboard(this.PlotModelSection, _view.PlotViewSection);

    }

    /// <summary>
    /// max sets MaximumPadding, not Maximum. Grid styles follow _plotGrid at the time the axis is
    /// added.
    /// </summary>
    private void AddAxisToPlotModel(OxyPlot.Axes.AxisPosition pos, OxyPlot.Axes.LinearAxis axis, PlotModel plotModel, string label, double min = 0, double max = 1.0)
    {
        // Axes are drawn where zero crosses, so the section drawings, centred on the origin, show
        // crossing axes.
        axis.AxislineStyle = LineStyle.Solid;
        axis.PositionAtZeroCrossing = true;
        axis.TickStyle = TickStyle.Crossing;

        // UpdateSectionPlot overwrites this Minimum with its own limits. The constructor keeps it.
        axis.Minimum = min;
        // For example, 1.0 leaves a padding as large as the data range above the highest value,
        // and 0.1 leaves a tenth.
        axis.MaximumPadding = max;
        axis.Position = pos;
        axis.Title = label;

        // _plotGrid is read when the axis is added, so a toggle only takes effect on the next
        // rebuild of the axes.
        if (_plotGrid)
        {
            axis.MajorGridlineStyle = LineStyle.Solid;
            axis.MinorGridlineStyle = LineStyle.Dot;
        }
        else
        {
            axis.MajorGridlineStyle = OxyPlot.LineStyle.None;
            axis.MinorGridlineStyle = OxyPlot.LineStyle.None;
        }

        // The axis is appended to the model. Callers clear Axes first when replacing them.
        plotModel.Axes.Add(axis);
    }

    /// <summary>
    /// Returns {xmin, xmax, ymin, ymax} of the drawing, each scaled by 1.1.
    /// </summary>
    private double[] GetMinMax(GeneralSection _section)
    {

        // Order of the result: 0 xmin, 1 xmax, 2 ymin, 3 ymax.
        var ret = new double[4];
        // Starting inverted makes an unset box fail the positive-extent test below.
        ret[0] = ret[2] = double.MaxValue;
        ret[1] = ret[3] = double.MinValue;
        double ltot = 0;
        // m is 1 metre in the current length unit, so the fixed widths below scale with the unit
        // system.
        double m = UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
        switch (_section.SectionType)
        {
            case WallSectionTypeEnum.GENERIC:
                ltot = _section.EquivalentThickness.Value.Value;
                // A generic section gets a 3 m wide box and its equivalent thickness in y.
                ret[0] = -3* m/2;
                ret[1] = -ret[0];
                ret[2] = -ltot / 2;
                ret[3] = -ret[2];
                break;
            case WallSectionTypeEnum.SHEETPILES:
                ltot = _section.SheetPileProfile.H.Value.Value;
                // ra sets the x reach as a multiple of B. The HZCOMB shapes use 1.2 and every
                // other shape uses 2.
                var ra = 2.0;
                if (_section.SheetPileProfile.Shape == "HZCOMB12" ||
                    _section.SheetPileProfile.Shape == "HZCOMB14" ||
                    _section.SheetPileProfile.Shape == "HZCOMB24" ||
                    _section.SheetPileProfile.Shape == "HZCOMB26")
                    ra = 1.2;

                // For example, B 0.6 gives x from -1.2 to 1.2 before the 10 % scaling.
                ret[0] = -ra * _section.SheetPileProfile.B.Value.Value;
                ret[1] = -ret[0];
                ret[2] = -ltot / 2;
                ret[3] = -ret[2];
                break;
            case WallSectionTypeEnum.SOLID_OR_PILES:
                // Without a concrete material, the box stays inverted and the steel fallback below
                // sets it.
                if (_section.ConcreteMaterial != null)
                {
                    switch (_section.ConcreteSectionType)
                    {
                        case ConcreteSectionTypeEnum.Solid:
                            ret[0] = -m / 2;
                            ret[1] = -ret[0];
                            ret[2] = -_section.ConcreteThickness.Value.Value / 2;
                            ret[3] = -ret[2];
                            break;
                        case ConcreteSectionTypeEnum.Secant:
                        case ConcreteSectionTypeEnum.Tangent:
                            // r is the pile radius. sp is the pile spacing.
                            double r = _section.ConcreteDiameter.Value.Value / 2;
                            double sp = _section.ConcreteSpacing.Value.Value;
                            //Bored pile
                            ret[0] = -(2 * r + sp * _npiles_shown) / 2;
                            ret[1] = -ret[0];

                            // Only a combined section adds half its row distance above and below.
                            double cdist = 0;
                            if (_section is CombinedWallSection)
                                cdist = ((CombinedWallSection)_section).ConcreteDistance.Value.Value / 2;
                            // For example, r 0.4 and a row distance of 1 give y from -0.9 to 0.9.
                            ret[2] = -r - cdist;
                            ret[3] = r + cdist;

                            break;
                        case ConcreteSectionTypeEnum.Tshape:
                            // fr is the full depth of the T. ws is the wider of flange and web.
                            var fr = _section.ConcreteFrontThickness.Value.Value + _section.ConcreteWebLength.Value.Value;
                            var ws = Math.Max(_section.ConcreteTSpacing.Value.Value, _section.ConcreteWebThickness.Value.Value);
                            ret[0] = -ws;
                            ret[1] = ws;
                            // The T starts at y = 0, so ymin is 0 and stays 0 after scaling.
                            ret[2] = 0;
                            ret[3] = fr;
                            break;
                    }

                }
                // When the concrete data gives an empty or reversed box, the extent is taken from
                // the steel profile depth and spacing instead.
                if (ret[1] - ret[0] <= 0 || ret[3] - ret[2] <= 0)
                {
                    //vettori problematici, eseguo la ricerca euristica
                    double wd, mpt;
                    // wd is the profile depth and mpt its width. Both stay 0 when the steel type
                    // matches no case.
                    wd = mpt = 0;
                    if (_section.SteelSection != null || _section.SteelSectionType != SteelSectionTypeEnum.None)
                    {
                        switch (_section.SteelSectionType)
                        {
                            // Round bars and tubes use the diameter for both depth and width.
                            case SteelSectionTypeEnum.BAR:
                            case SteelSectionTypeEnum.O:                                
                                if (_section.SteelSection != null)
                                    wd = mpt = _section.SteelSection.D;
                                else
                                    wd = mpt = _section.SteelODiameter;
                                break;
                            case SteelSectionTypeEnum.I:
                                wd = _section.SteelSection.D;
                                mpt = _section.SteelSection.Bf;
                                break;
                            case SteelSectionTypeEnum.C:
                                wd = _section.SteelSection.D;
                                mpt = _section.SteelSection.Bf;
                                break;
                            // The twin channel counts twice the flange width.
                            case SteelSectionTypeEnum.CC:
                                wd = _section.SteelSection.D;
                                mpt = 2 * _section.SteelSection.Bf;
                                break;
                        }
                        // l is the spacing of the steel profiles.
                        double l = _section.SteelSpacing.Value.Value;
                        // The x reach is half the span of the shown profiles plus one profile
                        // width.
                        ret[0] = -mpt - l * _npiles_shown / 2;
                        ret[1] = -ret[0];
                        // The profile is centred on y = 0, so the box spans half its depth each
                        // way.
                        ret[2] = -wd / 2;
                        ret[3] = wd / 2;
                    }
                }
                break;
        }

        // Every limit is multiplied by 1.1. A box centred on zero grows 10 % on each side, and a
        // zero limit such as the T's ymin stays 0.
        for (int i = 0; i < 4; i++)
            ret[i] *= 1.1;//aggiungo un po' di spazio

        return ret;
    }

    /// <summary>
    /// Returns the drawn wall width along the section depth. A wall with no concrete size falls
    /// back to the steel profile depth, or to 0.
    /// </summary>
    private double wallthickness(BaseWallElement e)
    {
        // Returns 0 for section types outside the switch.
        double ret = 0;
        // Reads the element's current section each call, so changes to the section show up in the
        // next drawing.
        var gs = e.GetSection();
        switch (gs.SectionType)
        {
            // A generic section uses its equivalent thickness.
            case WallSectionTypeEnum.GENERIC:
                ret = gs.EquivalentThickness.Value.Value;
                break;
            // Sheet piles use the profile height H.
            case WallSectionTypeEnum.SHEETPILES:
                ret = gs.SheetPileProfile.H.Value.Value;
                break;
            case WallSectionTypeEnum.SOLID_OR_PILES:
                switch (gs.ConcreteSectionType)
                {
                    case ConcreteSectionTypeEnum.Solid:
                        ret = gs.ConcreteThickness.Value.Value;
                        break;
                    case ConcreteSectionTypeEnum.Secant:
                    case ConcreteSectionTypeEnum.Tangent:
                        ret = gs.ConcreteDiameter.Value.Value;
                        break;
                    case ConcreteSectionTypeEnum.Tshape:
                        ret = gs.ConcreteFrontThickness.Value.Value + gs.ConcreteWebLength.Value.Value;
                        break;
                }
                // The steel fallback applies only to SOLID_OR_PILES. A zero generic or sheet-pile
                // width is returned as is.
                if (ret <= 0)
                {
                    // Only a catalogue profile supplies a depth. A user tube with no catalogue
                    // profile gives 0.
                    if (gs.SteelSection != null)
                        ret = gs.SteelSection.D.Value.Value;
                    else
                        ret = 0;
                }
                break;

        }
        return ret;
    }

    // riga di remark
    private void AllRebarsRemark(PlotModel plm, double x, double y, string bname, string remark, bool leftpos = false)
    {
        // Draws nothing for a null or empty name.
        if (bname != null && bname != string.Empty)
        {
            var tan = new TextAnnotation();
            tan.FontSize = 12;
            // remark is appended straight after the name, so callers pass the error marker or an
            // empty string.
            tan.Text = ReinfLongitRectPropertyRes.AllRebarsRemark + " " + bname + remark;
            tan.TextPosition = new DataPoint(x, y);
            // Left alignment puts the text's start at x, used for the T section. Otherwise the
            // text is centred on x.
            if (leftpos)
                tan.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Left;
            else
                tan.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center;
            tan.StrokeThickness = 1;
            plm.Annotations.Add(tan);
        }
    }

    /// <summary>
    /// Draws one sheet-pile pair around xc. It always returns H as the drawn depth, whatever the
    /// shape.
    /// </summary>
    private double AddSheetPileSection(PlotModel plm, SheetPileSection sheet, double xc, double yc, OxyColor contourcolor, OxyColor fillcolor)
    {
        // Shapes are matched as exact, case-sensitive strings. A shape that matches no branch
        // falls through to the rectangle case, which draws only when H × B is positive.
        if (sheet.Shape == "Z")
        {
            var s_b = sheet.B.Value.Value;
            var s_h = sheet.H.Value.Value;
            // Alpha is given in degrees and turned into radians for Math.Tan.
            var s_alfa = sheet.Alpha.Value.Value * Math.PI / 180;
            // asse is the horizontal run of the inclined web (H / tan α). afl is the half flange
            // left on each side.
            var asse = s_h / Math.Tan(s_alfa);
            // For example, H 0.4 and alpha 60° give asse = 0.4 / 1.732 ≈ 0.231. With B 0.6, afl ≈
            // 0.185.
            var afl = 0.5 * (s_b - asse);
            // talf is the profile thickness S. It only sets the tab length here, not a drawn
            // thickness.
            var talf = sheet.S.Value.Value;
            // The interlock tabs are drawn 2.5 times the wall thickness long.
            var tspk = 2.5 * talf;
            // simm is 1 on the first pass and -1 on the second.
            double simm = 1;
            // The second pass mirrors the first through the centre by flipping simm.
            for (int ii = 1; ii <= 2; ii++)
            {
                // Each pass draws one continuous line, from the upper interlock along the top
                // flange, down the web, along the bottom flange to the lower interlock at xc.
                var serie = new LineSeries();
                serie.Points.Add(new DataPoint(xc - simm * (s_b + tspk), yc + s_h / 2 + simm * tspk));
                serie.Points.Add(new DataPoint(xc - simm * s_b, yc + s_h / 2 + simm * tspk));
                serie.Points.Add(new DataPoint(xc - simm * (s_b - tspk), yc + s_h / 2));
                serie.Points.Add(new DataPoint(xc - simm * (afl + asse), yc + s_h / 2));
                serie.Points.Add(new DataPoint(xc - simm * afl, yc - s_h / 2));
                serie.Points.Add(new DataPoint(xc - simm * tspk, yc - s_h / 2));
                // Both passes meet at xc, so the two halves join into one Z pair.
                serie.Points.Add(new DataPoint(xc, yc - s_h / 2 - simm * tspk));
                serie.Points.Add(new DataPoint(xc + simm * tspk, yc - s_h / 2 - simm * tspk));
                serie.StrokeThickness = 2;
                serie.Color = fillcolor;
                plm.Series.Add(serie);
                // Flipping simm mirrors the next pass in both x and y about the centre.
                simm *= -1;
            }
        }
        else if (sheet.Shape == "U")
        {
            // The U shape uses the same web run asse and half flange afl as the Z shape.
            var s_b = sheet.B.Value.Value;
            var s_h = sheet.H.Value.Value;
            var s_alfa = sheet.Alpha.Value.Value * Math.PI / 180;
            var asse = s_h / Math.Tan(s_alfa);
            var afl = 0.5 * (s_b - asse);
            // The flanges bend at 46 % of the web height, both at the top and at the bottom.
            var classif = 0.46;

            // Three lines make the U pair: the left flange with the top of its web, the mirrored
            // right flange, and the lower web with the shared bottom pan.
            var serie = new LineSeries();
            serie.Points.Add(new DataPoint(xc - s_b, yc + s_h / 2));
            serie.Points.Add(new DataPoint(xc - (afl + asse), yc + s_h / 2));
            // The first bend sits 46 % along the web run and 4 % below the top face.
            serie.Points.Add(new DataPoint(xc - (afl + asse) + classif * asse, yc + (0.5 - classif) * s_h));
            serie.Points.Add(new DataPoint(xc - (afl + asse) + classif * asse, yc - (0.5 - classif) * s_h));
            serie.StrokeThickness = 2;
            serie.Color = fillcolor;
            plm.Series.Add(serie);

            // A mirror of the first line about xc.
            var serie2 = new LineSeries();
            serie2.Points.Add(new DataPoint(xc + s_b, yc + s_h / 2));
            serie2.Points.Add(new DataPoint(xc + (afl + asse), yc + s_h / 2));
            serie2.Points.Add(new DataPoint(xc + (afl + asse) - classif * asse, yc + (0.5 - classif) * s_h));
            serie2.Points.Add(new DataPoint(xc + (afl + asse) - classif * asse, yc - (0.5 - classif) * s_h));
            serie2.StrokeThickness = 2;
            serie2.Color = fillcolor;
            plm.Series.Add(serie2);

            // The bottom line joins the lower ends of both webs through the pan between -afl and
            // afl.
            var serie3 = new LineSeries();
            serie3.Points.Add(new DataPoint(xc - (afl + asse) + (1 - classif) * asse, yc + (0.5 - classif) * s_h));
            serie3.Points.Add(new DataPoint(xc - (afl + asse) + (1 - classif) * asse, yc - (0.5 - classif) * s_h));
            serie3.Points.Add(new DataPoint(xc - (afl), yc - (s_h / 2)));
            serie3.Points.Add(new DataPoint(xc + (afl), yc - (s_h / 2)));
            serie3.Points.Add(new DataPoint(xc + (afl + asse) - (1 - classif) * asse, yc - (0.5 - classif) * s_h));
            serie3.Points.Add(new DataPoint(xc + (afl + asse) - (1 - classif) * asse, yc + (0.5 - classif) * s_h));
            serie3.StrokeThickness = 2;
            serie3.Color = fillcolor;
            plm.Series.Add(serie3);
        }
        else if (sheet.Shape == "HZCOMB12" || sheet.Shape == "HZCOMB14")
        {
            // b_pz is the pair width B and h_pz the profile height H.
            var b_pz = sheet.B.Value.Value;
            var h_pz = sheet.H.Value.Value;
            // b_2 is a fixed 0.46 m, expressed in the current length unit.
            var b_2 = UomSystem.Convert(new PhysicalLength(0.46), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
            var b_2m = b_2 / 2;
            // For example, B 1.9 and b_2 0.46 give dist = 1.44 / 6 = 0.24.
            var dist = (b_pz - b_2) / 6;
            // sp is a tiny 4 % of dist, used to draw the short interlock hooks.
            var sp = 0.04 * dist;
            double simm = 1;
            // These shapes are centred at half of xc. They are called with ±B, so their centres
            // land at ±B/2.
            var xinv = xc / 2;
            // Two passes with simm 1 and -1 draw the left and right halves.
            for (int hh = 1; hh <= 2; hh++)
            {
                // The Z arm starts on the top face, at y_c = yc + H / 2.
                double y_c = yc + h_pz / 2;
                var serie = new LineSeries();
                // The first three points draw a short vertical hook at the arm's outer end.
                serie.Points.Add(new DataPoint(xinv - simm * (b_pz / 2 - b_2m - sp), y_c + sp));
                serie.Points.Add(new DataPoint(xinv - simm * (b_pz / 2 - b_2m - sp), y_c - sp));
                serie.Points.Add(new DataPoint(xinv - simm * (b_pz / 2 - b_2m - sp), y_c));
                serie.Points.Add(new DataPoint(xinv - simm * (b_pz / 2 - b_2m - dist), y_c));
                // The arm drops 1.42 × dist below the top face.
                serie.Points.Add(new DataPoint(xinv - simm * (dist), y_c - dist * 1.42));
                serie.Points.Add(new DataPoint(xinv - simm * (sp), y_c - dist * 1.42));
                serie.Points.Add(new DataPoint(xinv, y_c - dist * 1.42 - simm * (sp)));
                serie.Points.Add(new DataPoint(xinv + simm * (sp), y_c - dist * 1.42 - simm * (sp)));
                serie.StrokeThickness = 2;
                serie.Color = fillcolor;
                plm.Series.Add(serie);

                // serie4 draws the king-pile flange outline, thicker than the arm: both flanges
                // and the web at ±B / 2 from the centre.
                var serie4 = new LineSeries();
                // For example, B 1.9 and b_2 0.46 put this flange from -1.18 to -0.72 around the
                // centre.
                serie4.Points.Add(new DataPoint(xinv - simm * (b_pz / 2 + b_2m), yc + h_pz / 2));
                serie4.Points.Add(new DataPoint(xinv - simm * (b_pz / 2 - b_2m), yc + h_pz / 2));
                serie4.Points.Add(new DataPoint(xinv - simm * (b_pz / 2), yc + h_pz / 2));
                serie4.Points.Add(new DataPoint(xinv - simm * (b_pz / 2), yc - h_pz / 2));
                serie4.Points.Add(new DataPoint(xinv - simm * (b_pz / 2 + b_2m), yc - h_pz / 2));
                serie4.Points.Add(new DataPoint(xinv - simm * (b_pz / 2 - b_2m), yc - h_pz / 2));
                serie4.StrokeThickness = 3;
                serie4.Color = fillcolor;
                plm.Series.Add(serie4);

                // The second pass mirrors both the arm and the king pile.
                simm *= -1;
            }
        }
        else if (sheet.Shape == "HZCOMB24" || sheet.Shape == "HZCOMB26")
        {
            // b_1 is the pair width B and h_1 the height H.
            var b_1 = sheet.B.Value.Value;
            var h_1 = sheet.H.Value.Value;

            // The same fixed 0.46 m king-pile flange width as the HZCOMB12 and HZCOMB14 branch.
            var b_2 = UomSystem.Convert(new PhysicalLength(0.46), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
            var b_2m = b_2 / 2;
            // Two king-pile widths are taken out before dividing by 6, because each side carries a
            // double king pile.
            var dist = (b_1 - 2 * b_2) / 6;
            var sp = 0.04 * dist;
            double simm = 1;
            var xinv = xc / 2;
            for (int hh = 1; hh <= 2; hh++)
            {
                double y_c = yc + h_1 / 2;
                var serie = new LineSeries();
                serie.Points.Add(new DataPoint(xinv - simm * (b_1 / 2 - b_2 - sp), y_c + sp));
                serie.Points.Add(new DataPoint(xinv - simm * (b_1 / 2 - b_2 - sp), y_c - sp));
                serie.Points.Add(new DataPoint(xinv - simm * (b_1 / 2 - b_2 - sp), y_c));
                serie.Points.Add(new DataPoint(xinv - simm * (b_1 / 2 - b_2 - dist), y_c));
                serie.Points.Add(new DataPoint(xinv - simm * (dist), y_c - dist * 1.42));
                serie.Points.Add(new DataPoint(xinv - simm * (sp), y_c - dist * 1.42));
                serie.Points.Add(new DataPoint(xinv, y_c - dist * 1.42 - simm * (sp)));
                serie.Points.Add(new DataPoint(xinv + simm * (sp), y_c - dist * 1.42 - simm * (sp)));
                serie.StrokeThickness = 2;
                serie.Color = fillcolor;
                plm.Series.Add(serie);

                // simm2 offsets the two king piles on each side by ±b_2 / 2.
                double simm2 = -simm * b_2m;
                for (int gg = 1; gg <= 2; gg++)
                {
                    // xc2 is the centre of one of the two king piles drawn on this side.
                    var xc2 = xinv + simm2;
                    var serie2 = new LineSeries();
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2 + b_2 / 2), yc + h_1 / 2));
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2 - b_2 / 2), yc + h_1 / 2));
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2), yc + h_1 / 2));
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2), yc - h_1 / 2));
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2 + b_2 / 2), yc - h_1 / 2));
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2 - b_2 / 2), yc - h_1 / 2));
                    serie2.StrokeThickness = 3;
                    serie2.Color = fillcolor;
                    plm.Series.Add(serie2);

                    simm2 *= -1;
                }
                // Both inner loops finish before simm flips, so each side draws its arm and two
                // king piles.
                simm *= -1;
            }
        }
        else if (sheet.Shape == "HZCOMBC1" || sheet.Shape == "HZCOMBC23")
        {
            // b_1 is B and h_1 is H, as in the other HZCOMB branches.
            var b_1 = sheet.B.Value.Value;
            var h_1 = sheet.H.Value.Value;

            // HZCOMBC1 uses a king-pile width equal to B, and HZCOMBC23 half of B.
            var b_2 = sheet.Shape == "HZCOMBC1" ? b_1 : b_1 / 2;
            var b_2m = b_2 / 2;
            // ratra draws the flanges at 95 % of their width. The small ellipses fill the rest.
            double ratra = 0.95;

            double simm = 1;
            var xinv = xc / 2;
            for (int hh = 1; hh <= 2; hh++)
            {
                // Each side draws two king piles, offset by ±b_2m like the HZCOMB24 and HZCOMB26
                // branch.
                double simm2 = -simm * b_2m;
                for (int gg = 1; gg <= 2; gg++)
                {
                    var xc2 = xinv + simm2;
                    var serie2 = new LineSeries();
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2 + ratra * b_2 / 2), yc + h_1 / 2));
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2 - ratra * b_2 / 2), yc + h_1 / 2));
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2), yc + h_1 / 2));
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2), yc - h_1 / 2));
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2 + ratra * b_2 / 2), yc - h_1 / 2));
                    serie2.Points.Add(new DataPoint(xc2 - simm * (b_1 / 2 - ratra * b_2 / 2), yc - h_1 / 2));
                    serie2.StrokeThickness = 3;
                    serie2.Color = fillcolor;
                    plm.Series.Add(serie2);

                    // The four ellipses sit at the flange tips: top and bottom, left and right.
                    for (int aa = -1; aa <= 1; aa += 2)
                    {
                        for (int bb = -1; bb <= 1; bb += 2)
                        {
                            var o = new EllipseAnnotation();
                            // The x position is at ±b_2 / 2 from the king-pile web, which is the
                            // nominal flange edge.
                            o.X = xc2 - simm * (b_1 / 2 - bb * b_2 / 2);
                            // aa picks the bottom face for 1 and the top face for -1.
                            o.Y = yc - aa * h_1 / 2;
                            // The small ellipses fill the 5 % gap that ratra leaves at each flange
                            // tip. They are added to PlotModelSection, whatever plm is.
                            o.Width = 1.1 * (1.0 - ratra) * b_2;
                            o.Height = (1.0 - ratra) * b_2;
                            o.Fill = concrete_fill_color;
                            o.Stroke = fillcolor;
                            o.StrokeThickness = 2;
                            o.Text = null;
                            o.Layer = AnnotationLayer.AboveSeries;
                            PlotModelSection.Annotations.Add(o);
                        }
                    }
                    simm2 *= -1;
                }
                simm *= -1;
            }
        }
        else if (sheet.Shape == "COMBI_TUBE_Z")
        {
            // b_pz is the pair width B and h_pz the height H.
            var b_pz = sheet.B.Value.Value;
            var h_pz = sheet.H.Value.Value;
            // dis_pz is half of H, used as the tube radius.
            var dis_pz = h_pz / 2;
            // b_t is one sixth of the width left after the tube diameter. The Z arm shapes scale
            // with it.
            var b_t = (b_pz - h_pz) / 6;
            // The same 4 % hook size as in the HZCOMB branches.
            var sp = 0.04 * b_t;
            double simm = 1;
            for (int hh = 1; hh <= 2; hh++)
            {
                // Each side starts from xc. The inner loop then draws a second arm and tube one
                // width further out.
                double x_c = xc;
                for (int aa = 1; aa <= 2; aa++)
                {
                    // The Z arm runs between the tube and the centre, dropping 1.42 × b_t.
                    var serie = new LineSeries();
                    serie.Points.Add(new DataPoint(x_c - simm * (b_pz / 2 - dis_pz - sp), yc + sp));
                    serie.Points.Add(new DataPoint(x_c - simm * (b_pz / 2 - dis_pz - sp), yc - sp));
                    serie.Points.Add(new DataPoint(x_c - simm * (b_pz / 2 - dis_pz - sp), yc));
                    // For example, B 2.5 and H 1.0 give b_t 0.25, so the arm starts 0.25 - 0.25 =
                    // 0 from xc.
                    serie.Points.Add(new DataPoint(x_c - simm * (b_pz / 2 - dis_pz - b_t), yc));
                    serie.Points.Add(new DataPoint(x_c - simm * (b_t), yc - b_t * 1.42));
                    serie.Points.Add(new DataPoint(x_c - simm * (sp), yc - b_t * 1.42));
                    serie.Points.Add(new DataPoint(x_c, yc - b_t * 1.42 - simm * (sp)));
                    serie.Points.Add(new DataPoint(x_c + simm * (sp), yc - b_t * 1.42 - simm * (sp)));
                    serie.StrokeThickness = 2;
                    serie.Color = fillcolor;
                    plm.Series.Add(serie);

                    // The tube side is drawn as a half circle of radius H / 2, centred B / 2 from
                    // x_c.
                    var serie4 = new LineSeries();
                    // A half circle from -90° to 90° every 2° draws each tube side.
                    for (int i = -90; i <= 90; i += 2)
                    {
                        double teta = i * Math.PI / 180;
                        serie4.Points.Add(new DataPoint(x_c - simm * (b_pz / 2 - dis_pz * Math.Cos(teta)),
                                                        yc + dis_pz * Math.Sin(teta)));
                    }
                    serie4.StrokeThickness = 3;
                    serie4.Color = fillcolor;
                    plm.Series.Add(serie4);

                    // The second arm on this side is shifted one full width B outward.
                    x_c += (simm * b_pz);
                }
                // The second pass mirrors the whole pattern to the other side.
                simm *= -1;
            }
        }
        else if (((sheet.H.Value.Value) * (sheet.B.Value.Value)) > 0)
        {
            // A profile with no named shape is drawn as two dashed rectangles of B by H.
            var s_b = sheet.B.Value.Value;
            var s_h = sheet.H.Value.Value;
            // dis starts at -B / 2, so the rectangles are centred at xc - B / 2 and xc + B / 2 and
            // touch at xc.
            var dis = -s_b / 2;
            for (int hh = 1; hh <= 2; hh++)
            {
                var serie = new LineSeries();
                serie.Points.Add(new DataPoint(xc + dis - s_b / 2, yc - s_h / 2));
                serie.Points.Add(new DataPoint(xc + dis + s_b / 2, yc - s_h / 2));
                serie.Points.Add(new DataPoint(xc + dis + s_b / 2, yc + s_h / 2));
                serie.Points.Add(new DataPoint(xc + dis - s_b / 2, yc + s_h / 2));
                serie.Points.Add(new DataPoint(xc + dis - s_b / 2, yc - s_h / 2));

                serie.StrokeThickness = 2;
                serie.Color = fillcolor;
                // Dashed lines mark these rectangles as outlines of an unknown shape.
                serie.LineStyle = LineStyle.Dash;
                plm.Series.Add(serie);
                dis += s_b;
            }
        }

        // Returns H even when the branch drew nothing.
        return sheet.H.Value.Value;
    }

    /// <summary>
    /// Draws the steel profile at (xc, yc) and returns its depth for dimension placement. Other
    /// section types return 0.
    /// </summary>
    private double AddSteelSection(PlotModel plm, GeneralSection s, double xc, double yc, OxyColor contourcolor, OxyColor fillcolor)
    {
        // Stays 0 for sheet piles with no H branch, and for steel types outside the switch.
        double rr = 0;
        // For sheet piles nothing is drawn here. Only the height H is returned.
        if (s.SectionType == WallSectionTypeEnum.SHEETPILES)
            rr = s.SheetPileProfile.H;
        else if (s.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
        {
            switch (s.SteelSectionType)
            {
                case SteelSectionTypeEnum.BAR:
                case SteelSectionTypeEnum.O:
                    // Round bars and tubes both go through the hollow drawing, with the user
                    // diameter and thickness.
                    var od = s.SteelODiameter.Value.Value;
                    var t = s.SteelOThickness.Value.Value;
                    // The outer diameter is returned as the depth.
                    rr = od;
                    // The colour arguments are not passed on. The class colour fields are used
                    // instead.
                    AddHollowSection(plm, xc, yc, od, t, steel_contour_color, steel_fill_color);
                    break;
                case SteelSectionTypeEnum.C:
                    AddCSection(plm, xc, yc, s, steel_contour_color, steel_fill_color);
                    rr = s.SteelSection.D.Value.Value;
                    break;
                case SteelSectionTypeEnum.CC:
                    AddCCSection(plm, xc, yc, s, steel_contour_color, steel_fill_color);
                    rr = s.SteelSection.D.Value.Value;
                    break;
                case SteelSectionTypeEnum.I:
                    AddISection(plm, xc, yc, s, steel_contour_color, steel_fill_color);
                    rr = s.SteelSection.D.Value.Value;
                    break;
            }
        }

        // The returned depth places the spacing dimension and the name label in UpdateSectionPlot.
        return rr;
    }

    private void AddISection(PlotModel plm, double xc, double yc, GeneralSection s, OxyColor contourcolor, OxyColor fillcolor)
    {
        // An AreaSeries fills the closed outline with the steel colour.
        var series1 = new AreaSeries();

        // h is the depth, bf the flange width, tf the flange thickness and tw the web thickness.
        var h = s.SteelSection.D.Value.Value;
        var bf = s.SteelSection.Bf.Value.Value;
        var tf = s.SteelSection.Tf.Value.Value;
        var tw = s.SteelSection.Tw.Value.Value;

        // For example, h 0.3, bf 0.15, tf 0.01 and tw 0.007 give a bottom flange from y -0.15 to
        // -0.14 and a web 0.0035 either side of xc.
        series1.Points.Add(new DataPoint(xc - bf / 2, yc - h / 2));
        series1.Points.Add(new DataPoint(xc + bf / 2, yc - h / 2));
        series1.Points.Add(new DataPoint(xc + bf / 2, yc - h / 2 + tf));
        series1.Points.Add(new DataPoint(xc + tw / 2, yc - h / 2 + tf));
        series1.Points.Add(new DataPoint(xc + tw / 2, yc + h / 2 - tf));
        series1.Points.Add(new DataPoint(xc + bf / 2, yc + h / 2 - tf));
        series1.Points.Add(new DataPoint(xc + bf / 2, yc + h / 2));
        series1.Points.Add(new DataPoint(xc - bf / 2, yc + h / 2));
        series1.Points.Add(new DataPoint(xc - bf / 2, yc + h / 2 - tf));
        series1.Points.Add(new DataPoint(xc - tw / 2, yc + h / 2 - tf));
        series1.Points.Add(new DataPoint(xc - tw / 2, yc - h / 2 + tf));
        series1.Points.Add(new DataPoint(xc - bf / 2, yc - h / 2 + tf));
        // The fill and contour colours come from the arguments, which the caller sets from the
        // class colours.
        series1.Fill = fillcolor;
        series1.Color = contourcolor;
        plm.Series.Add(series1);
    }

    /// <summary>
    /// Draws a single C profile with its web on the left and its flanges opening to the right.
    /// </summary>
    private void AddCSection(PlotModel plm, double xc, double yc, GeneralSection s, OxyColor contourcolor, OxyColor fillcolor)
    {
        var series1 = new AreaSeries();

        var h = s.SteelSection.D.Value.Value;
        var bf = s.SteelSection.Bf.Value.Value;
        var tf = s.SteelSection.Tf.Value.Value;
        var tw = s.SteelSection.Tw.Value.Value;

        // x1 is the left edge. The profile spans from x1 to x1 + bf, so it is centred on xc.
        var x1 = xc - bf / 2;
        series1.Points.Add(new DataPoint(x1, yc - h / 2));
        series1.Points.Add(new DataPoint(x1 + bf, yc - h / 2));
        series1.Points.Add(new DataPoint(x1 + bf, yc - h / 2 + tf));
        series1.Points.Add(new DataPoint(x1 + tw, yc - h / 2 + tf));
        series1.Points.Add(new DataPoint(x1 + tw, yc + h / 2 - tf));
        series1.Points.Add(new DataPoint(x1 + bf, yc + h / 2 - tf));
        series1.Points.Add(new DataPoint(x1 + bf, yc + h / 2));
        series1.Points.Add(new DataPoint(x1, yc + h / 2));
        series1.Fill = fillcolor;
        series1.Color = contourcolor;
        plm.Series.Add(series1);
    }

    /// <summary>
    /// Two channels are mirrored back to back. Each starts tw from the centre, one at +tw and one
    /// at -tw.
    /// </summary>
    private void AddCCSection(PlotModel plm, double xc, double yc, GeneralSection s, OxyColor contourcolor, OxyColor fillcolor)
    {
        // Same dimensions as the single C profile.
        var h = s.SteelSection.D.Value.Value;
        var bf = s.SteelSection.Bf.Value.Value;
        var tf = s.SteelSection.Tf.Value.Value;
        var tw = s.SteelSection.Tw.Value.Value;

        // ld is 1 for the right channel and -1 for the mirrored left one.
        double ld = 1;
        for (int i = 1; i <= 2; i++)
        {
            var series1 = new AreaSeries();
            // For example, tw 0.01 puts the webs' inner faces at xc ± 0.01, leaving a 0.02 gap
            // between the channels.
            var x1 = xc + ld * tw;
            series1.Points.Add(new DataPoint(x1, yc - h / 2));
            series1.Points.Add(new DataPoint(x1 + ld * bf, yc - h / 2));
            series1.Points.Add(new DataPoint(x1 + ld * bf, yc - h / 2 + tf));
            series1.Points.Add(new DataPoint(x1 + ld * tw, yc - h / 2 + tf));
            series1.Points.Add(new DataPoint(x1 + ld * tw, yc + h / 2 - tf));
            series1.Points.Add(new DataPoint(x1 + ld * bf, yc + h / 2 - tf));
            series1.Points.Add(new DataPoint(x1 + ld * bf, yc + h / 2));
            series1.Points.Add(new DataPoint(x1, yc + h / 2));
            series1.Fill = fillcolor;
            series1.Color = contourcolor;
            plm.Series.Add(series1);
            // Flipping ld mirrors the next channel through xc.
            ld *= -1;
        }
    }

    /// <summary>
    /// Draws a tube of outer diameter od and wall thickness t as one filled ring.
    /// </summary>
    private void AddHollowSection(PlotModel plm, double xc, double yc, double od, double t, OxyColor contourcolor, OxyColor fillcolor)
    {
        // The outer and inner circles share one area series, so the fill covers only the ring.
        var series1 = new AreaSeries();

        // r starts at the outer radius and is reduced by t after the first circle.
        double r = od / 2;
        double fa = 1;

        // The outer circle runs counter-clockwise and the inner one (r - t) clockwise, closed back
        // to the outer start. A single area series then shows a ring with a hole.
        for (int j = 0; j < 2; j++)
        {
            for (int i = 0; i < 361; i++)
            {
                double ko = fa * i * Math.PI / 180;
                series1.Points.Add(new DataPoint(xc + r * Math.Cos(ko), yc + r * Math.Sin(ko)));
            }
            // Repeats the circle's start point at 0°, using the radius of the circle just drawn.
            series1.Points.Add(new DataPoint(xc + r, yc));
            fa *= -1;
            r -= t;
        }
        // The last point returns to the outer start, closing the ring.
        series1.Points.Add(new DataPoint(xc + od / 2, yc));
        series1.Fill = fillcolor;
        series1.Color = contourcolor;
        plm.Series.Add(series1);
    }

    /// <summary>
    /// All dimensions go through this wrapper, so they share the dimension colour with black text.
    /// </summary>
    private void AlignedMeasure(PlotModel plm, double x1, double y1, double x2, double y2, double offset, string txt)
    {
        // The offset shifts the dimension away from the measured points. Its sign picks the side.
        OxyUtils.OxyC_AlignedMeasure(plm, x1, y1, x2, y2, offset, txt, dimlinecolor, OxyColors.Black);
    }

    /// <summary>
    /// Builds a multi-line label for a link group: name and step, top and bottom heights, and the
    /// leg count when it is not 2.
    /// </summary>
    private string StirrupAnnotation(ShearReinforcement ring)
    {
        // A null ring gives an empty string.
        var tan = string.Empty;

        // ring.Diameter is read without a check, so callers pass only rings whose diameter they
        // already tested.
        if (ring != null)
        {
            // In metric, the step is printed ×1000, so a 0.2 m step reads 200.
            double nmt = (Environment.CurrentUomSystem == UomSystemEnum.M_KN_S_K) ? 1000 : 1;
            // The bottom height is start minus length. For example, start -2 and length 10 print
            // -12.
            tan = ring.Diameter.Name + "/" + (ring.Step * nmt).ToString() + "\n Top    Z: " + NumericUtils.PrintFormat(ring.StartingQuote) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem) + "\n Bottom Z: " + NumericUtils.PrintFormat(ring.StartingQuote - ring.Length) + " " + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, Environment.CurrentUomSystem);
            // The leg count is printed only when it differs from the usual 2.
            if (ring.StirrupsNumber != 2)
                tan += "\n" + ReinfLongitRectPropertyRes.LabelStirrupsNumber + " " + NumericUtils.PrintFormat(ring.StirrupsNumber);
        }

        return tan;
    }

    /// <summary>
    /// Returns the shared diameter name when every bar has the same one. Otherwise, or for an empty
    /// list, it returns null.
    /// </summary>
    private string commonrebarname(List<Rebar> blist)
    {
        // Stays null for an empty list and whenever two bars differ.
        string rebarName = null;
        if (blist.Count > 0)
        {
            // The first bar's name is the reference every other bar is compared against.
            var yuio = blist[0].Diameter.Name;
            foreach (Rebar r in blist)
            {
                // The comparison is an exact string match, so names that differ only in case count
                // as different.
                if (r.Diameter.Name != yuio)
                    return rebarName;
            }
            // Reached only when every name matched the first.
            rebarName = yuio;
        }

        return rebarName;
    }

    /// <summary>
    /// Draws one bar as a filled circle of its diameter with a cross. The arms reach 0.625
    /// diameters, slightly past the edge. The optional name is set up and right of the bar.
    /// </summary>
    private void addrebartoplotmodel(double dia, string name, double x, double y, bool plotname)
    {
        // The bar is drawn as a circle whose width and height equal its diameter, so it scales
        // with the drawing.
        var o = new EllipseAnnotation();
        o.X = x;
        o.Y = y;
        o.Width = dia;
        o.Height = dia;
        // Filled dark grey with a black outline, on the layer above the series.
        o.Fill = rebar_fill_color;
        o.Stroke = rebar_color;
        o.StrokeThickness = 2;
        o.Text = null;
        // The tooltip shows the bar name and its centre coordinates, even when no text is drawn.
        o.ToolTip = name + "\nX: " + NumericUtils.PrintFormat(o.X) + "\nY:" + NumericUtils.PrintFormat(o.Y);
        // Names are written only when the caller asks. The solid strip and shared-name cases pass
        // false.
        if (plotname == true)
        {
            o.Text = name;
            o.FontSize = 11;
            o.TextColor = OxyColors.Black;
            var tta = dia;

            // For example, a 0.02 bar puts its name at x + 0.024 and y + 0.015.
            o.TextPosition = new DataPoint(x + 1.2 * tta, y + 0.75 * tta);
        }
        // Above the series, so the concrete fill and the stirrup lines do not hide the bars.
        o.Layer = AnnotationLayer.AboveSeries;

        // Bars always go to PlotModelSection, whatever model the drawing helpers were given.
        PlotModelSection.Annotations.Add(o);

        //add rebar cross
        var brs = dia * 0.625;
        // For example, a 0.02 bar gets cross arms of 0.0125 each side of its centre.
        var cross1 = new LineSeries();
        cross1.Points.Add(new DataPoint(x, y - brs));
        cross1.Points.Add(new DataPoint(x, y + brs));
        cross1.StrokeThickness = 1;
        cross1.Color = rebar_color;
        PlotModelSection.Series.Add(cross1);

        // The second arm is horizontal, with the same length and colour as the first.
        var cross2 = new LineSeries();
        cross2.Points.Add(new DataPoint(x - brs, y));
        cross2.Points.Add(new DataPoint(x + brs, y));
        cross2.StrokeThickness = 1;
        cross2.Color = rebar_color;
        PlotModelSection.Series.Add(cross2);
    }
}
