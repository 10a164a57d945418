/*
 * Drives a dialog that turns a few excavation inputs into a default retaining-wall project with
 * either one tieback wall or two strutted walls. Init resets the project, loads the soil, wall,
 * tieback, strut and waler catalogues, and fills one RetainingWallWizardData (_wz) with defaults
 * converted to the current unit system; every later step reads and writes that same object. Edits
 * reach the calculations through update(specific), whose groups set the toe depth, the support
 * spacing and the support list that updatesupportarray rebuilds from lateralstress and the
 * catalogues before re-running the toe-depth group. The groups then redraw through InitPreview,
 * which rebuilds the whole OxyPlot section from _wz. The OK command runs create, which lists
 * warnings and builds the project only on Yes, while Cancel closes the default project Init
 * started.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.IO;

using System.Xml;
using System.Runtime.Serialization;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


using OxyPlot;
using OxyPlot.Legends;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Annotations;


using Microsoft.Win32;
using GuiLabs.Undo;


using ParatiePlus.Util;

using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

using CommunityToolkit.Mvvm.Input;

using ParatiePlusLocalization;

using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;


using System.Windows.Media.Animation;

using Environment = ParatiePlusModel.Model.Environment;



namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// The preview, the calculations, the read command and create all read the same _wz object, so
    /// replacing it, as the read command does, changes what each of them sees next.
    /// </summary>
    public class NewRetainingWallWizardViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Each command writes one debug entry with its own name before it acts.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(NewRetainingWallWizardViewModel));

        #region Constructor
        /// <summary>
        /// Every length and force limit is stored in the current unit system, so comparisons with
        /// wizard values need no further conversion. These values are converted only at
        /// construction, so a later change of unit system leaves them stale.
        /// </summary>
        public NewRetainingWallWizardViewModel()
        {
            // UOM LABELS (SI or FPS)
            this.ul = " [" + (new PhysicalLength(1.0)).UomLabelOfCurrentUomSystem + "]";
            // The bracketed labels are appended to data-grid headers in Init and to preview and
            // summary texts; where a bare unit is wanted, as in the dimension labels, the brackets
            // are stripped with Replace.
            this.uf = " [" + (new PhysicalForce(1.0)).UomLabelOfCurrentUomSystem + "]";
            this.up = " [" + (new PhysicalPressure(1.0)).UomLabelOfCurrentUomSystem + "]";


            // UOM CONVERSIONS for the UIs

            // --- values in the UDU
            double? value = UomSystem.Convert(new PhysicalLength(0.25d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
            // The number converted from metres is passed through PhysicalLength and read back
            // before it is stored; each constant below follows the same three steps. cm25 is the
            // 0.25 m step used for rounding depths and spacings, and it also sizes the water-level
            // marks and the surcharge band in the preview.
            value = new PhysicalLength(value).Value;
            this.cm25 = value.Value;


            // tenkN sets the force steps: preloads are rounded up to it, force shares are rounded
            // down to a tenth of it, and strut resistances to a hundredth.
            value = UomSystem.Convert(new PhysicalForce(10.0d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
            value = new PhysicalLength(value).Value;
            this.tenkN = value.Value;

            // An excavation deeper than bigHgt (30 m) is listed as a warning in create.
            value = UomSystem.Convert(new PhysicalLength(30d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
            value = new PhysicalLength(value).Value;
            this.bigHgt = value.Value;

            // onem (1 m) sets the drawing offsets in InitPreview and the plot margins in
            // GetMinMax.
            value = UomSystem.Convert(new PhysicalLength(1d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
            value = new PhysicalLength(value).Value;
            this.onem = value.Value;

            // minimumEmbedment (3 m) is the floor of the proposed toe depth for walls with no
            // supports or two or more, and create warns when Dtoe is below it.
            value = UomSystem.Convert(new PhysicalLength(3.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
            value = new PhysicalLength(value).Value;
            this.minimumEmbedment = value.Value;

            value = UomSystem.Convert(new PhysicalLength(0.9), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
            value = new PhysicalLength(value).Value;
            this.minimumHspacing = value.Value;

            // create counts two consecutive supports closer than minimumVspacing (1.5 m) as too
            // tight.
            value = UomSystem.Convert(new PhysicalLength(1.5), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
            value = new PhysicalLength(value).Value;
            this.minimumVspacing = value.Value;

            // A tieback bond length above maxLbTFortieback (20 m) is flagged in create.
            value = UomSystem.Convert(new PhysicalLength(20.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem);
            value = new PhysicalLength(value).Value;
            this.maxLbTFortieback = value.Value;

            // create warns when the support list holds more entries than this count.
            this.reasonable_no_of_anchors = 10;


            // other variables intialization
            this._windowidth = -1;


            // The controller receives a middle-button pan binding in Init and is then handed to
            // the view's plot.
            plotController = new PlotController();
            // These two axes are used only until the first redraw with axes shown, where
            // InitPreview swaps in new instances.
            _xAxisSection = new LinearAxis();
            _yAxisSection = new LinearAxis();
            // The catalogue lists start empty and are filled by Init; updatesupportarray scans
            // them in list order, so their order decides ties.
            avltiebacksections = new List<TieBackSection>();
            avlstrutsections = new List<GeneralSection>();
            wsections = new List<WalerSection>();

            // Fixed colours for the preview; InitPreview and renderwaler read them for concrete,
            // soil, water, dimensions and supports.
            this.boundary_color =  OxyColors.DarkOrange;
            this.concrete_fill_color = OxyColors.LightGray;
            this.rebar_color = OxyColors.Black;
            this.rebar_fill_color = OxyColors.DarkGray;
            this.ties_color = OxyColors.DarkGoldenrod;
            this.dimlinecolor = OxyColors.Red;
            this.soilcolor = OxyColors.DarkSlateGray;
            this.watercolor = OxyColors.Blue;
            this.tiebackcolor = OxyColors.DarkRed;

            // Both option lists start empty and are filled by their getters on the first read.
            this._walerOptions = new List<RetainingWallWizardWalerOptionEnum>();
            this._availableWizards = new List<RetainingWallWizardEnum>();

            // The preview starts with axes, grid, borehole and the expanded right part all on.
            this._plotAxes = true;
            this._discloseRightPart = true;
            this._plotGrid = true;
            this._plotBorehole = true;

            // INITIALIZE PLOT MODEL
            PlotModelSection = new PlotModel();
            // Axes are added here so the plot carries labelled axes before any preview;
            // InitPreview clears and re-adds them, and the grid style follows _plotGrid, which is
            // already true at this point.
            PlotModelSection.PlotAreaBorderThickness = new OxyThickness(1);
            PlotModelSection.PlotMargins = new OxyThickness(10, 10, 10, 10);
            AddAxisToPlotModel(OxyPlot.Axes.AxisPosition.Bottom, _xAxisSection, PlotModelSection, "X (" + ParatiePlusModel.Model.UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")");
            AddAxisToPlotModel(OxyPlot.Axes.AxisPosition.Left, _yAxisSection, PlotModelSection, "Y (" + ParatiePlusModel.Model.UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")");
        }

        /// <summary>
        /// View must be set before this runs, because it focuses controls and edits column headers.
        /// It resets the main project to a default one.
        /// </summary>
        public void Init()
        {
            // A default project is started before anything else, so the services below work on it;
            // Cancel closes it again, and OK passes _wz to CreateDefaultRetainingWallProject.
            ServiceLocator.MainModelService.CreateDefaultProject(true);

            // INITIALIZE COMPONENTS
            // soil files list
            List<Soil> avlsoils = ServiceLocator.MainModelService.ReadSoilListfromFile(ParatiePlus.Util.ServiceLocator.ApplicationService.SoilCatalogFilePath);
            // The soil choices come from the catalogue file here, whereas the manage-soils and
            // read commands later take them from the project's soil list.
            AvailableSoils = new ObservableCollection<Soil>(avlsoils.ToArray());
            RaisePropertyChanged(AvailableSoilsPropertyName);

            // wall sections
            List<GeneralSection> sections = ServiceLocator.WallElementService.GetWallSections();
            // The wall-section catalogue; its first entry becomes the default section further
            // down.
            AvailableSections = new ObservableCollection<GeneralSection>(sections.ToArray());
            RaisePropertyChanged(AvailableSectionsPropertyName);

            // tieback sections
            avltiebacksections = ServiceLocator.TieBackService.GetTieBackSections();

            // strut  sections
            avlstrutsections = ServiceLocator.StrutService.GetStrutSections();

            // waler sections
            string[] prefmaterials = { "S275", "S355", "A36", "A50" };
            // The waler catalogue is read only by updatesupportarray, and only when GenerateWalers
            // is on.
            this.wsections = ServiceLocator.WalerService.GetWalerSections();

            // waler steel materials
            List<SteelMaterial> usedSMs = ServiceLocator.MainModelService.GetSteelMaterials();
            // SMs keeps the matched steels in the order of prefmaterials, not in catalogue order.
            List<SteelMaterial> SMs = new List<SteelMaterial>();
            // Takes at most one steel per preferred grade, in the order of the list. The first
            // match becomes the default waler steel.
            for (int i = 0; i < 4; i++)
            {
                // Contains matches any name that includes the grade text, and the break keeps only
                // the first such steel in usedSMs for each grade. Example: with two names
                // containing the third grade, only the earlier one is taken.
                foreach (SteelMaterial sm in usedSMs)
                {
                    if (sm.Name.Contains(prefmaterials[i]))
                    {
                        SMs.Add(sm);
                        break;
                    }
                }
            }
            // If no name matches, the list is empty and WalerSteelMaterial is not assigned below;
            // a null steel lets every waler pass the steel filter in updatesupportarray.
            AvlSteelMaterials = new ObservableCollection<ParatiePlusModel.Model.ModelObject.SteelMaterial>(SMs);

            // A fresh data object replaces any earlier one; each length, force and pressure below
            // is written in metres, kilonewtons or kN per square metre and converted to the
            // current unit system before it is stored.
            _wz = new RetainingWallWizardData();

            // WALL GEOMETRY
            _wz.Xmin_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-50d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Xmax_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(50d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Xwall_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Xwall2_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(8d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Ztop_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            // The water table starts 10 m below the ground at 0, beneath the 6 m excavation, so
            // the default preview shows both water lines at -10.
            _wz.Zwt_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-10d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Zbase_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-50), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            // He is the excavation height, H0 the depth of the first support below the top and Hs
            // the spacing between supports; with 6, 1.5 and 3 a support rebuild places levels at
            // -1.5 and -4.5.
            _wz.He_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(6d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.H0_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1.5d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.Hs_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(3d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            // Dwt puts the excavation-side water this far below the excavation level; update and
            // the preview both use it.
            _wz.Dwt_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.5d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            // Zero B1, B2 and H1 give a flat retained ground, which is the bm <= 0 branch in
            // InitPreview.
            _wz.B1 = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.B2 = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.H1 = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

            // Surcharge on the retained ground; it adds directly to the vertical stress in
            // lateralstress and is drawn only when positive.
            _wz.Q_Rwall = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(10d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

            // The computed and the user toe depths both start at 3 m; UseUserDtoe false means
            // update writes the computed value into Dtoe.
            _wz.Dtoe_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(3.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.UseUserDtoe = false;
            _wz.UserDtoe_Rwall = new PhysicalLength(UomSystem.Convert(new PhysicalLength(3.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);


            // default supports
            _wz.Tiebacklist = new List<RetainingWallWizardTiebackData>();

            // ProposedD starts as a copy of the default toe depth and is rewritten whenever update
            // runs the dtoe_rwall group.
            _proposedD = new PhysicalLength( _wz.Dtoe_Rwall.Value.Value);
            // RecommendedHS stays zero until the hs_rwall group runs.
            _recommendedHS = new PhysicalLength(0d);

            // DEFAULT  COMMON CLAC VALUES COLLECTION
            _wz.ZSoilChange_Rwall = new PhysicalLength(_wz.Ztop_Rwall.Value.Value- _wz.He_Rwall.Value.Value);
            // A zero ratio makes lateralstress take K0 from the soils; a positive value replaces
            // it at every depth.
            _wz.TypLateralThrustRatio = new PhysicalPure(0d);
            // Allowable_Ic enters the hydraulic-gradient condition in update; a value of 0 or
            // below disables that condition.
            _wz.Allowable_Ic = new PhysicalPure(0.33d);

            // With GenerateWalers off, every generated support gets a null waler section, whatever
            // WalerOption says.
            _wz.WalerOption = RetainingWallWizardWalerOptionEnum.ALL;
            _wz.GenerateWalers = false;                     

            // These tieback inputs feed updatesupportarray. With them the skin resistance per
            // metre is 120 * 1.2 * 0.2 * π ≈ 90.5, and the design value after both safety factors
            // is about 47.0.
            _wz.TiebackAngle = new PhysicalAngle(25d);
            _wz.TiebackHorizontaleSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(2.5), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.TiebackDrillingDiameter = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.2), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.TiebackRefResistance = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(120d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
            _wz.TiebackRefAlpha = new PhysicalPure(1.2d);
            // A share above TiebackMaxForce makes updatesupportarray split the level's force into
            // more shares; a value of 0 or below turns the split off.
            _wz.TiebackMaxForce = new PhysicalForce(UomSystem.Convert(new PhysicalForce(1200d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

            _wz.ExtraExcavation = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

            // Bindings re-read both results now that their backing fields hold the start values.
            RaisePropertyChanged(ProposedDPropertyName);
            RaisePropertyChanged(RecommendedHSPropertyName);


            // STRUTTS PARAMETERS

            // DEFAULT COMMON CALC VALUES COLLECTION for STRUTTED WALLS
            _wz.Wizard = RetainingWallWizardEnum.MULTILEVEL_TIEBACK_EXCAVATION;
            // StrutHorizontaleSpacing replaces the tieback spacing when the strutted wizard
            // generates supports.
            _wz.StrutHorizontaleSpacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(4.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);

            // With StrutPrestress off, strut preloads are 0, so the strut design load rests on the
            // force share alone.
            _wz.StrutPrestress = false;

            // Struts with a slenderness above this are skipped during strut selection; 0 or below
            // turns the limit off.
            _wz.MaxStrutSlenderness = new PhysicalPure(120d);


            // With an empty soil catalogue no soils are assigned here, and lateralstress returns 0
            // at every depth while either soil is null.
            if (avlsoils.Count > 0)
            {
                int bindex = 0;
                // The top soil is the second entry and the bottom soil the first. With a single
                // soil both are the same.
                int tindex = Math.Min(bindex + 1, avlsoils.Count - 1);
                _wz.TopSoil_Rwall = avlsoils[tindex];
                _wz.BottomSoil_Rwall = avlsoils[bindex];
                // The Default*Soil getters copy from Wz only while their cached field is null, so
                // a soil cached by an earlier read is kept despite these events.
                RaisePropertyChanged(DefaultBottomSoilPropertyName);
                RaisePropertyChanged(DefaultTopSoilPropertyName);

            }

            // With an empty section catalogue, Section is not set and InitPreview draws no wall
            // and no supports.
            if (sections.Count > 0)
            {
                _wz.Section = sections[0];
            }


            // The first matched steel, the earliest preferred grade found, becomes the default
            // waler steel.
            if (SMs.Count > 0)
            {
                _wz.WalerSteelMaterial = SMs[0];
            }

            // Bindings to Wz re-read the whole object, which now holds every default.
            RaisePropertyChanged(WzPropertyName);

            _view.Tb_MultiLvl.Focus();

            // update datagridcolumn headers
            DataGridColumn dgc = this._view.Datagridsupports.Columns[1];
            // Columns 1 to 6 get the length label, 7 the pressure label, and 8, 9 and 13 the force
            // label; the other columns keep their headers. Each call appends to the current text,
            // and a null header becomes just the label, since null plus a string is the string.
            dgc.Header = dgc.Header?.ToString() + ul;

            dgc = this._view.Datagridsupports.Columns[2];
            dgc.Header = dgc.Header?.ToString() + ul;

            dgc = this._view.Datagridsupports.Columns[3];
            dgc.Header = dgc.Header?.ToString() + ul;

            dgc = this._view.Datagridsupports.Columns[4];
            dgc.Header = dgc.Header?.ToString() + ul;

            dgc = this._view.Datagridsupports.Columns[5];
            dgc.Header = dgc.Header?.ToString() + ul;

            dgc = this._view.Datagridsupports.Columns[6];
            dgc.Header = dgc.Header?.ToString() + ul;

            dgc = this._view.Datagridsupports.Columns[7];
            dgc.Header = dgc.Header?.ToString() + up;

            dgc = this._view.Datagridsupports.Columns[8];
            dgc.Header = dgc.Header?.ToString() + uf;

            dgc = this._view.Datagridsupports.Columns[9];
            dgc.Header = dgc.Header?.ToString() + uf;

            dgc = this._view.Datagridsupports.Columns[13];
            dgc.Header = dgc.Header?.ToString() + uf;


            // The view's Width overwrites any ActualWidth captured by the View setter, and
            // ExecuteReduceViewCommand animates back to this value.
            this._windowidth = _view.Width;
            // binding for panning the plot
            this.plotController.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);



            // The view's plot uses the controller with the pan binding added just above.
            this._view.PlotViewSection.Controller = this.plotController;

            // The legend sits outside the plot area, so it does not cover the section.
            this.PlotModelSection.Legends.Add(new Legend
            {
                LegendPlacement = LegendPlacement.Outside,
            });
            // A Cartesian plot keeps one scale on both axes, so the wall and the slopes are drawn
            // undistorted.
            PlotModelSection.PlotType = PlotType.Cartesian;
            PlotModelSection.Background = OxyColors.Ivory;

            update(null);
        }
        #endregion

        #region Properties & Fields

        /// <summary>
        /// Bracketed unit labels for length, force and pressure, built once in the constructor.
        /// </summary>
        private string ul;
        private string uf;
        private string up;

        private double cm25;
        private double tenkN;
        private double bigHgt;
        private double onem;
        private double minimumEmbedment;
        private double minimumHspacing;
        private double minimumVspacing;
        private double maxLbTFortieback;
        private int reasonable_no_of_anchors;

        /// <summary>
        /// Width the window returns to when the preview panel is collapsed; -1 means none captured
        /// yet.
        /// </summary>
        private double _windowidth;


        private PlotController plotController;
        private LinearAxis _xAxisSection;
        private LinearAxis _yAxisSection;

        //AVL catalogues
        private List< TieBackSection > avltiebacksections;
        private List< GeneralSection > avlstrutsections;
        private List<WalerSection> wsections;

        // graphic attributes
        private OxyColor boundary_color;
        private OxyColor concrete_fill_color;
        private OxyColor rebar_color;
        private OxyColor rebar_fill_color;
        private OxyColor ties_color;
        private OxyColor dimlinecolor;
        private OxyColor soilcolor;
        private OxyColor watercolor;
        private OxyColor tiebackcolor;

        #region PlotModelSection

        /// <summary>
        /// Gets or Sets the Model of plot section.
        /// </summary>
        public PlotModel PlotModelSection { get; set; }

        #endregion

        private ParatiePlus.UI.View.NewRetainingWallWizardView _view;
        public ParatiePlus.UI.View.NewRetainingWallWizardView View
        {
            get
            {
                // The first width seen is kept as the width to return to when the preview panel is
                // collapsed.
                if(_view!=null && _windowidth<=0) _windowidth = _view.ActualWidth;
                
                return _view;
            }
            // The view must be assigned before Init, which reads _view directly for focus, column
            // headers, width and the plot.
            set
            {
                _view =value;
                if (_view != null && _windowidth <= 0) _windowidth = _view.ActualWidth;

            }
        }

        public System.Windows.Controls.Canvas SideCanvas { get; set; }
        public System.Windows.Controls.Canvas TopCanvas { get; set; }


        public const string DefaultTopSoilPropertyName = "DefaultTopSoil";
        private ParatiePlusModel.Model.ModelObject.Soil _DefaultTopSoil = null;
        /// <summary>
        /// The setter writes through to Wz.TopSoil_Rwall, which lateralstress and the borehole
        /// drawing read; the field caches the last value set, or the first one read from Wz.
        /// </summary>
        public ParatiePlusModel.Model.ModelObject.Soil DefaultTopSoil
        {
            get
            {
                if (_DefaultTopSoil == null && this.Wz != null)
                {
                    _DefaultTopSoil = this.Wz.TopSoil_Rwall;
                }
                return _DefaultTopSoil;
            }
            set
            {
                _DefaultTopSoil = value;
                this.Wz.TopSoil_Rwall = value;
                RaisePropertyChanged(DefaultTopSoilPropertyName);

            }
        }

        public const string DefaultBottomSoilPropertyName = "DefaultBottomSoil";
        private ParatiePlusModel.Model.ModelObject.Soil _DefaultBottomSoil = null;
        /// <summary>
        /// Same pattern as DefaultTopSoil, writing to Wz.BottomSoil_Rwall.
        /// </summary>
        public ParatiePlusModel.Model.ModelObject.Soil DefaultBottomSoil
        {
            get
            {
                if (_DefaultBottomSoil == null && this.Wz != null)
                {
                    _DefaultBottomSoil = this.Wz.BottomSoil_Rwall;
                }
                return _DefaultBottomSoil;
            }
            set
            {
                _DefaultBottomSoil = value;
                this.Wz.BottomSoil_Rwall = value;
                RaisePropertyChanged(DefaultBottomSoilPropertyName);

            }
        }

        public const string ProposedDPropertyName = "ProposedD";
        private PhysicalLength _proposedD = null;
        /// <summary>
        /// update writes _proposedD directly and raises the event itself, so the computed value
        /// never passes through this setter.
        /// </summary>
        public PhysicalLength ProposedD
        {
            get { return _proposedD; }
            set
            {
                Set(ProposedDPropertyName, ref _proposedD, value, true);
                RaisePropertyChanged(ProposedDPropertyName);
            }
        }


        public const string RecommendedHSPropertyName = "RecommendedHS";
        private PhysicalLength _recommendedHS = null;
        /// <summary>
        /// As with ProposedD, the hs_rwall group writes the backing field directly and raises the
        /// event itself.
        /// </summary>
        public PhysicalLength RecommendedHS
        {
            get { return _recommendedHS; }
            set
            {
                Set(RecommendedHSPropertyName, ref _recommendedHS, value, true);
                RaisePropertyChanged(RecommendedHSPropertyName);
            }
        }


        public const string AvailableSoilsPropertyName = "AvailableSoils";
        private ObservableCollection<ParatiePlusModel.Model.ModelObject.Soil> _AvailableSoils = null;
        /// <summary>
        /// Init, the manage-soils command and the read command replace this collection wholesale
        /// rather than editing it.
        /// </summary>
        public ObservableCollection<ParatiePlusModel.Model.ModelObject.Soil> AvailableSoils
        {
            get
            {
                return _AvailableSoils;
            }
            set
            {
                _AvailableSoils = value;
                RaisePropertyChanged(AvailableSoilsPropertyName);
            }
        }


        public const string AvailableSectionsPropertyName = "AvailableSections";
        private ObservableCollection<GeneralSection> _availableSections;
        public ObservableCollection<GeneralSection> AvailableSections
        {
            get
            {
                return _availableSections;
            }
            set
            {
                _availableSections = value;
                RaisePropertyChanged(AvailableSectionsPropertyName);
            }
        }

        public const string AvlSteelMaterialsPropertyName = "AvlSteelMaterials";
        private ObservableCollection<SteelMaterial> _avlSteelMaterials;
        public ObservableCollection<SteelMaterial> AvlSteelMaterials
        {
            get
            {
                return _avlSteelMaterials;
            }
            set
            {
              _avlSteelMaterials = value;
                RaisePropertyChanged(AvlSteelMaterialsPropertyName);
            }
        }




        public const string WalerOptionsPropertyName = "WalerOptions";
        private List<RetainingWallWizardWalerOptionEnum> _walerOptions;
        /// <summary>
        /// An empty list, whether the initial one or one assigned through the setter, is filled on
        /// the next read with ALL, DOUBLEH, DOUBLEC and H in that order.
        /// </summary>
        public List<RetainingWallWizardWalerOptionEnum> WalerOptions
        {
            get
            {               
                if (_walerOptions.Count <= 0)
                {
                    _walerOptions.Add(RetainingWallWizardWalerOptionEnum.ALL);
                    _walerOptions.Add(RetainingWallWizardWalerOptionEnum.DOUBLEH);
                    _walerOptions.Add(RetainingWallWizardWalerOptionEnum.DOUBLEC);
                    _walerOptions.Add(RetainingWallWizardWalerOptionEnum.H);


                }                
                return _walerOptions;
            }
            set
            {
                this.Set(WalerOptionsPropertyName, ref _walerOptions, value);               

            }
        }






        public const string AvailableWizardsPropertyName = "AvailableWizards";
        private List<RetainingWallWizardEnum> _availableWizards;
        /// <summary>
        /// An empty list is filled on the next read with the tieback and strutted wizards, tieback
        /// first.
        /// </summary>
        public List<RetainingWallWizardEnum> AvailableWizards
        {
            get
            {
                if (_availableWizards.Count <= 0)
                {
                    _availableWizards.Add(RetainingWallWizardEnum.MULTILEVEL_TIEBACK_EXCAVATION);
                    _availableWizards.Add(RetainingWallWizardEnum.MULTILEVEL_STRUTTED_EXCAVATION);
                }
                return _availableWizards;
            }
            set
            {
                this.Set(AvailableWizardsPropertyName, ref _availableWizards, value);

            }
        }



        public const string WzPropertyName = "Wz";
        private RetainingWallWizardData _wz;
        /// <summary>
        /// Assigning a new object here does not rebuild supports or redraw; callers run update or
        /// UpdatePreview afterward.
        /// </summary>
        public RetainingWallWizardData Wz
        {
            get
            {
                return _wz;
            }
            set
            {
                Set(WzPropertyName, ref _wz, value, true);
            }
        }






        public const string PlotAxesPropertyName = "PlotAxes";
        private bool _plotAxes;
        public bool PlotAxes
        {
            get
            {
                return _plotAxes;
            }
            set
            {
                // The redraw adds the computed axes when this is true and none of its own when
                // false.
                Set(PlotAxesPropertyName, ref _plotAxes, value);

                UpdatePreview();

            }
        }





        public const string DiscloseRightPartPropertyName = "DiscloseRightPart";
        private  bool _discloseRightPart;
        /// <summary>
        /// Unlike the other toggles it does not redraw, and the expand and reduce commands write
        /// its backing field directly without raising the event.
        /// </summary>
        public bool DiscloseRightPart
        {
            get
            {
                return _discloseRightPart;
            }
            set
            {
                Set(DiscloseRightPartPropertyName, ref _discloseRightPart, value);

            }
        }


        public const string PlotGridPropertyName = "PlotGrid";
        private bool _plotGrid;
        public bool PlotGrid
        {
            get
            {
                return _plotGrid;
            }
            set
            {
                // The grid style is applied in AddAxisToPlotModel, which InitPreview calls only
                // while PlotAxes is true, so this setting shows only with axes on.
                Set(PlotGridPropertyName, ref _plotGrid, value);

                UpdatePreview();

            }
        }

        public const string PlotBoreholePropertyName = "PlotBorehole";
        private bool _plotBorehole;
        public bool PlotBorehole
        {
            get
            {
                return _plotBorehole;
            }
            set
            {
                // InitPreview reads _plotBorehole to decide whether the two soil columns are
                // drawn.
                Set(PlotBoreholePropertyName, ref _plotBorehole, value);

                UpdatePreview();
            }
        }

        #endregion

        #region Commands
        private RelayCommand _ManageSoilsCommand;
        public RelayCommand ManageSoilsCommand
        {
            get
            {
                // Each command is created on first read, and the same instance is returned
                // afterward.
                return _ManageSoilsCommand ?? (_ManageSoilsCommand = new RelayCommand(ExecuteManageSoilsCommand));
            }
        }

        private void ExecuteManageSoilsCommand()
        {
            logger.Debug("ExecuteManageSoilsCommand");

            // ShowDialog returns when the soil dialog closes, so the lines below see the soils as
            // the user left them.
            SoilPropertyView soilMngmtView = new SoilPropertyView(null, false, true);
            soilMngmtView.ShowDialog();
            // Setting null first raises a change for an empty value before the new collection is
            // raised.
            this.AvailableSoils = null;
            // The list now comes from the project soils, not from the catalogue file that Init
            // read.
            List<Soil> soils = ServiceLocator.MainModelService.GetSoils();
            this.AvailableSoils = new ObservableCollection<Soil>(soils.ToArray());
            // The defaults follow the same rule as Init, second entry on top and first below; with
            // no soils the current defaults stay.
            if (soils.Count > 0)
            {
                int bindex = 0;
                int tindex = Math.Min(bindex + 1, soils.Count - 1);
                // The setters write these soils into Wz as well.
                this.DefaultTopSoil = soils[tindex];
                this.DefaultBottomSoil = soils[bindex];
            }


        }


        private RelayCommand _saveCommand;
        public RelayCommand SaveCommand
        {
            get
            {
                return _saveCommand ?? (_saveCommand = new RelayCommand(ExecuteSaveCommand));
            }
        }

        private void ExecuteSaveCommand()
        {
            logger.Debug("ExecuteSaveCommand");

            SaveFileDialog saveFileDialog1 = new SaveFileDialog  {InitialDirectory = @"c:\", Filter = "pwiz files (*.pwiz)|*.pwiz|All files (*.*)|*.*", FilterIndex = 2, RestoreDirectory = true};

            if (saveFileDialog1.ShowDialog() == true)
            {
                string pfilename = saveFileDialog1.FileName;
                XmlWriterSettings settings = new XmlWriterSettings { Indent = true, IndentChars = "\t" };
                XmlWriter csvWriter = XmlWriter.Create(pfilename, settings);

                csvWriter.Close();
            }


        }


        private RelayCommand _readCommand;
        public RelayCommand ReadCommand
        {
            get
            {
                return _readCommand ?? (_readCommand = new RelayCommand(ExecuteReadCommand));
            }
        }

        private void ExecuteReadCommand()
        {
            logger.Debug("ExecuteReadCommand");

            string pfilename = string.Empty;

            XmlReader csvReader = null;

            // FilterIndex is 1-based, so 2 preselects the All files entry.
            OpenFileDialog openFileDialog1 = new OpenFileDialog { Filter = "pwiz files (*.pwiz)|*.pwiz|All files (*.*)|*.*", FilterIndex = 2, RestoreDirectory = true };

            if (openFileDialog1.ShowDialog() == true)
            {
                pfilename = openFileDialog1.FileName;

                // Both readers are closed in the finally block, whether reading succeeds or not.
                StreamReader sr = new StreamReader(pfilename);

                csvReader = XmlReader.Create(sr);

                DataContractSerializer dcs = new DataContractSerializer(typeof(RetainingWallWizardData));

                try
                {

                    // With verifyObjectName true, ReadObject rejects a root element that does not
                    // match the RetainingWallWizardData contract; that and any other exception
                    // lands in the catch, which shows the invalid-file message.
                    RetainingWallWizardData se = (RetainingWallWizardData)dcs.ReadObject(csvReader, true);

                    // The null assignment and the event force bindings to refresh, even when the
                    // loaded data equals the current data.
                    this._wz = null;
                    RaisePropertyChanged(WzPropertyName);
                    // The loaded object replaces _wz whole, and no update runs, so the supports
                    // and toe depth stored in the file are kept as they are.
                    this._wz = se;

                    // Add the soil --                     
                    List<Soil> soils2add = new List<Soil>();
                    // The soils from the file are not looked up in the project; each one is added
                    // as a new project soil.
                    soils2add.Add(_wz.BottomSoil_Rwall);
                    // The loaded soils are appended at the end of the list. The offsets from the
                    // end pick them out: the top soil is the last one added, and the bottom soil
                    // is the first one added, or the same one when both are identical.
                    int index1stadded = 1;
                    int index2ndadded = 1;
                    if (_wz.BottomSoil_Rwall != _wz.TopSoil_Rwall)
                    {
                        soils2add.Add(_wz.TopSoil_Rwall);
                        index2ndadded = 2;
                    }

                    // GetSoils supplies the current project list, which gets the new soils
                    // appended and is written back with SetSoils.
                    List<Soil> availableSoils = ServiceLocator.MainModelService.GetSoils();

                    foreach (Soil soil in soils2add)
                    {
                        // Each soil goes through a transfer object, gains the "_from_wizard"
                        // suffix, and is turned back into a model object, so the project receives
                        // a new instance rather than the deserialized one.
                        SoilTO soilTO = SoilTO.CreateTO(soil);
                        soilTO.Name += "_from_wizard";
                        SoilTO.Clone(soilTO, false);
                        availableSoils.Add(SoilTO.CreateMO(soilTO));
                    }

                    ServiceLocator.MainModelService.SetSoils(availableSoils);
                    this.AvailableSoils = new ObservableCollection<Soil>(availableSoils.ToArray());

                    if (availableSoils.Count > 0)
                    {
                        // The properties are nulled first so the setters raise change events even
                        // for an equal soil.
                        this.DefaultBottomSoil = null;
                        // Example: five project soils plus two loaded ones give seven entries, so
                        // the bottom soil is index 5 and the top soil index 6; with one shared
                        // soil both are index 5 of six. Through the setters, Wz then points at
                        // these renamed copies.
                        this.DefaultBottomSoil = availableSoils[availableSoils.Count - index2ndadded];

                        this.DefaultTopSoil = null;
                        this.DefaultTopSoil = availableSoils[availableSoils.Count - index1stadded];
                    }



                    // Bindings re-read Wz, now the loaded object with its new soils; the preview
                    // is not redrawn here.
                    RaisePropertyChanged(WzPropertyName);
                }
                catch (Exception)
                {
                    MessageBox.Show("<" + pfilename + "> is not valid", "Wizards", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                finally
                {
                    if (csvReader != null)
                        csvReader.Close();
                    if (sr != null)
                        sr.Close();
                }
            }



        }


        private RelayCommand _OkCommand;
        public RelayCommand OkCommand
        {
            get
            {
                return _OkCommand ?? (_OkCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// The dialog closes with a true result only when create returns true, meaning the user
        /// chose Yes; on No the wizard stays open with its data intact.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");

            if( create())
            {
                this._view.DialogResult = true;
                this._view.Close();
            }

        }


        private RelayCommand _cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand));
            }
        }

        private void ExecuteCancelCommand()
        {
            logger.Debug("ExecuteCancelCommand");
            // The default project opened by Init is closed again on cancel.
            ServiceLocator.MainModelService.CloseProject();
            this._view.Close();
        }


        private RelayCommand _expandViewCommand;
        public RelayCommand ExpandViewCommand
        {
            get
            {
                return _expandViewCommand ?? (_expandViewCommand = new RelayCommand(ExecuteExpandViewCommand));
            }
        }

        public System.Windows.Controls.Canvas RelationListCanvas;

        /// <summary>
        /// Each run adds a new canvas in column 2 of the main grid and widens the window by 500
        /// over 0.3 s, starting from its current actual width.
        /// </summary>
        private void ExecuteExpandViewCommand()
        {
            logger.Debug("ExecuteExpandViewCommand");

            // ADD A NEW CANVAS

            this.RelationListCanvas = new System.Windows.Controls.Canvas();

            this._view.MainContainer.Children.Add(this.RelationListCanvas);
            Grid.SetColumn(this.RelationListCanvas, 2);

            var doubleAnimationExpand = new DoubleAnimation();
            doubleAnimationExpand.From = this._view.ActualWidth;
            doubleAnimationExpand.To = this._view.ActualWidth + 500;
            doubleAnimationExpand.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            doubleAnimationExpand.Completed += new EventHandler(doubleAnimationExpand_Completed);
            Storyboard sb = new Storyboard();
            sb.Children.Add(doubleAnimationExpand);
            // The storyboard finds its target by name, so the view needs a Name that resolves from
            // the element passed to Begin.
            Storyboard.SetTargetName(doubleAnimationExpand, this._view.Name);
            Storyboard.SetTargetProperty(doubleAnimationExpand, new PropertyPath(FrameworkElement.WidthProperty));
            // The main column is fixed in pixels so the widening goes to the new column. Reduce
            // restores star sizing afterward.
            this._view.MainColumn.Width = new GridLength(this._view.MainColumn.ActualWidth, GridUnitType.Pixel);
            

            // Only the backing field changes, so no change event is raised for DiscloseRightPart.
            this._discloseRightPart = true;
            sb.Begin(this._view);
        }

        /// <summary>
        /// The buttons swap and the preview redraws only after the animation ends, so the plot is
        /// laid out at the final width.
        /// </summary>
        private void doubleAnimationExpand_Completed(object sender, EventArgs e)
        {
            this._view.ExpandPVButton.Visibility = Visibility.Collapsed;
            this._view.ReducePVButton.Visibility = Visibility.Visible;




            UpdatePreview();
        }


        private RelayCommand _reduceViewCommand;
        public RelayCommand ReduceViewCommand
        {
            get
            {
                return _reduceViewCommand ?? (_reduceViewCommand = new RelayCommand(ExecuteReduceViewCommand));
            }
        }
        /// <summary>
        /// The canvas is removed first, and the buttons swap at once rather than when the animation
        /// ends.
        /// </summary>
        private void ExecuteReduceViewCommand()
        {
            logger.Debug("ExecuteReduceViewCommand");
            this._view.MainContainer.Children.Remove(RelationListCanvas);


            var doubleAnimationReduce = new DoubleAnimation();
            doubleAnimationReduce.From = this._view.ActualWidth;
            doubleAnimationReduce.To = this._windowidth;
            doubleAnimationReduce.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            doubleAnimationReduce.Completed += new EventHandler(doubleAnimationReduce_Completed);
            Storyboard sb = new Storyboard();
            sb.Children.Add(doubleAnimationReduce);
            Storyboard.SetTargetName(doubleAnimationReduce, this._view.Name);
            Storyboard.SetTargetProperty(doubleAnimationReduce, new PropertyPath(FrameworkElement.WidthProperty));
            sb.Begin(this._view);

            this._view.ExpandPVButton.Visibility = Visibility.Visible;
            this._view.ReducePVButton.Visibility = Visibility.Collapsed;

            this._discloseRightPart = false;
        }
        private void doubleAnimationReduce_Completed(object sender, EventArgs e)
        {
            // Star sizing comes back with the column's current pixel width as its star weight.
            this._view.MainColumn.Width = new GridLength(this._view.MainColumn.ActualWidth, GridUnitType.Star);
        }



        private RelayCommand _copyCurrentCanvasCommand;
        public RelayCommand CopyCurrentCanvasCommand
        {
            get
            {
                return _copyCurrentCanvasCommand ?? (_copyCurrentCanvasCommand = new RelayCommand(ExecuteCopyCurrentCanvasCommand));
            }
        }

        /// <summary>
        /// OxyUtils copies the current plot model, as shown in the view's plot, to the clipboard.
        /// </summary>
        private void ExecuteCopyCurrentCanvasCommand()
        {
            OxyUtils.OxyC_CopyToClipboard(this.PlotModelSection, this._view.PlotViewSection);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each redraw rebuilds the whole plot from _wz through InitPreview; nothing is updated in
        /// place.
        /// </summary>
        public void UpdatePreview()
        {
            InitPreview();
        }


        /// <summary>
        /// Every call clears titles, axes, series and annotations and draws them again from _wz and
        /// the toggles: one wall with inclined tiebacks for the tieback wizard, or two mirrored
        /// walls joined by horizontal struts for the strutted one.
        /// </summary>
        public void InitPreview()
        {

            // xwall holds the two wall axes; the tieback wizard reads only the first.
            double[] xwall = new double[2];
            double strutLength = 0;

            xwall[0] = this._wz.Xwall_Rwall.Value.Value;
            xwall[1] = this._wz.Xwall2_Rwall.Value.Value;


           string wizardtext = WizardsRes.wizardTiebackWall; 

            // The loop below draws wallnumber walls, so the strutted wizard raises it to 2.
            int wallnumber = 1;

            // Backfill profile behind the wall
            double l1 = Math.Max(0, this._wz.B1.Value.Value);
            // Negative backfill inputs are clamped to 0, so only a positive B1 + B2 switches to
            // the sloped ground profile.
            double l2 = Math.Max(0, this._wz.B2.Value.Value);
            double k = Math.Max(0, this._wz.H1.Value.Value);
            double bm = l1 + l2;

            if (this._wz.Wizard == RetainingWallWizardEnum.MULTILEVEL_STRUTTED_EXCAVATION)
            {
                wallnumber = 2;
                // The span is signed; with the default walls at 0 and 8 it is 8, and a second wall
                // left of the first gives a value of 0 or below, which skips the 40% limit on the
                // excavation lines.
                strutLength = xwall[1] - xwall[0];
                wizardtext = WizardsRes.wizardStruttedWall;
            }


            // The subtitle names the active wizard on its own line above the common preview
            // subtitle.
            this.PlotModelSection.Title = WizardsRes.previewTitle;
            this.PlotModelSection.Subtitle = wizardtext + "\n" + WizardsRes.previewSubTiTle; 

            // clear plot
            this.PlotModelSection.Axes.Clear();

            // With axes off, no axes are added; OxyPlot then supplies its own default axes, and
            // the limits below are not applied.
            if (_plotAxes)
            {
                _xAxisSection = new LinearAxis();
                _yAxisSection = new LinearAxis();
                // Add the X and Y axes to the PlotModel
                AddAxisToPlotModel(OxyPlot.Axes.AxisPosition.Bottom, _xAxisSection, PlotModelSection, "X (" + ParatiePlusModel.Model.UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")");
                AddAxisToPlotModel(OxyPlot.Axes.AxisPosition.Left, _yAxisSection, PlotModelSection, "Y (" + ParatiePlusModel.Model.UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")");

                // Set up the axis properties to optimize display
                double[] minzmaxz = GetMinMax();
                // The axes are padded by 20% of the range on each side.
                double ddelta = (minzmaxz[1] - minzmaxz[0])*0.2;
                // Example with the defaults: the wall runs from -9 to 0, so x spans -1.9 to 1.9,
                // and the 20% padding of 0.76 gives an axis from -2.66 to 2.66.
                _xAxisSection.Minimum = minzmaxz[0] - ddelta;
                _xAxisSection.Maximum = minzmaxz[1] + ddelta;
                ddelta = (minzmaxz[3] - minzmaxz[2])*0.2;
                // With the same defaults z spans -10 to 1, the padding is 2.2, and the axis runs
                // from -12.2 to 3.2.
                _yAxisSection.Minimum = minzmaxz[2] - ddelta;
                _yAxisSection.Maximum = minzmaxz[3] + ddelta;


            }

            // Series and annotations are cleared after the axes are set, so the drawings below
            // start from an empty plot.
            PlotModelSection.Series.Clear();
            PlotModelSection.Annotations.Clear();


            
        // The loop below leaves d2 set to the last wall's diameter. The dimension line, the
        // borehole and the supports reuse that value.
        double d2 = 0d;
        double xcoord = 0d;
            double zg;
            double zwalltop;
            double zt;

            double zwallbottom;
            double delta = 0d;
        double Q;

            // zt is the ground at the top of the wall and zg the excavation level; the defaults
            // give 0 and -6.
            zt = this._wz.Ztop_Rwall.Value.Value;
            zg = zt - this._wz.He_Rwall.Value.Value;

            // The wall is drawn from its toe up to the higher of ground and water table.
            zwalltop = getzwalltop();
            zwallbottom = getzwallbottom();
            delta = 0;

            Q = this._wz.Q_Rwall.Value.Value;

            // Without a section or a concrete diameter only the titles and axes are drawn, and the
            // supports are skipped too.
            if (this._wz.Section != null && this._wz.Section.ConcreteDiameter != null)
            {
                // signindex 1 puts the retained soil on the -x side of the first wall and the
                // excavation on the +x side; the second wall flips both.
                int signindex = 1;
                for (int i = 0; i < wallnumber; i++)
                {
                    xcoord = xwall[i];
                    // draw concrete wall drawing
                    d2 = this._wz.Section.ConcreteDiameter.Value.Value;

                    // The rectangle is d2 wide, centred on the wall axis, and closed by repeating
                    // the first corner.
                    PolygonAnnotation anno = new PolygonAnnotation();
                    anno.Points.Add(new DataPoint(-1 * d2/2 + xcoord, zwallbottom));
                    anno.Points.Add(new DataPoint(1 * d2/2 + xcoord, zwallbottom));
                    anno.Points.Add(new DataPoint(1 * d2/2 + xcoord, zwalltop));
                    anno.Points.Add(new DataPoint(-1 * d2/2 + xcoord, zwalltop));
                    anno.Points.Add(new DataPoint(-1 * d2/2 + xcoord, zwallbottom));

                    anno.StrokeThickness = 2; //2

                    anno.Fill = this.concrete_fill_color;
                    
                    anno.Layer = AnnotationLayer.BelowAxes;//5

                    this.PlotModelSection.Annotations.Add(anno);


                    // The excavation-side soil line reaches 3 m past the wall face. For struts it
                    // is kept within 40% of the span so the two sides do not overlap.
                    delta = d2 / 2.0d + 3d * this.onem;

            
                    if (strutLength > 0)
                    {

                        // Example: d2 = 0.6 gives 0.3 + 3 = 3.3, and an 8 m span caps it at 0.4 *
                        // 8 = 3.2.
                        delta = Math.Min(0.4 * strutLength, delta);
                    }
                    
                    

                   

                    LineSeries sec1l1 = new LineSeries();
                    // zsoilchange holds Ztop here, not ZSoilChange_Rwall, so the retained ground
                    // line starts at the top of the wall.
                    double zsoilchange = this._wz.Ztop_Rwall.Value.Value;

                    // Flat ground: a 3 m line runs out from the wall face on the retained side.
                    if (bm <= 0)
                    {
                        sec1l1.Points.Add(new DataPoint(xcoord - signindex * d2 / 2 - signindex * 3 * onem, zsoilchange));
                        sec1l1.Points.Add(new DataPoint(xcoord - signindex * d2 / 2, zsoilchange));
                    }
                    else
                    {
                        // Sloped ground: flat for l1, rising by k over l2, then flat for 3 m.
                        // Example with d2 = 0.6, l1 = 2, l2 = 4, k = 1: points at x = -0.3, -2.3,
                        // -6.3 and -9.3, the last two 1 higher.
                        sec1l1.Points.Add(new DataPoint(xcoord - signindex * d2 / 2, zsoilchange));
                        sec1l1.Points.Add(new DataPoint(xcoord - signindex * d2 / 2 - signindex * l1, zsoilchange));
                        sec1l1.Points.Add(new DataPoint(xcoord - signindex * d2 / 2 - signindex * (l1 + l2), zsoilchange + k));
                        sec1l1.Points.Add(new DataPoint(xcoord - signindex * d2 / 2 - signindex * (l1 + l2 + 3 * onem), zsoilchange + k));
                    }

                    sec1l1.StrokeThickness = 3;//6
                    sec1l1.Color = this.soilcolor;

                    PlotModelSection.Series.Add(sec1l1);



                   // The surcharge band is 3 m wide next to the wall, from one to three cm25 above
                   // the ground level plus k, and carries the value of Q as its text.
                   if (Q > 0.0d)
                    {
                        PolygonAnnotation surchargeAnnotation = new PolygonAnnotation();
                        surchargeAnnotation.Points.Add(new DataPoint(xcoord - signindex * d2 / 2 - signindex * 3 * onem, zsoilchange + k + 1 * cm25));
                        surchargeAnnotation.Points.Add(new DataPoint(xcoord - signindex * d2 / 2, zsoilchange + k + 1 * cm25));
                        surchargeAnnotation.Points.Add(new DataPoint(xcoord - signindex * d2 / 2, zsoilchange + k + 3 * cm25));
                        surchargeAnnotation.Points.Add(new DataPoint(xcoord - signindex * d2 / 2 - signindex * 3 * onem, zsoilchange + k + 3 * cm25));
                        surchargeAnnotation.Points.Add(new DataPoint(xcoord - signindex * d2 / 2 - signindex * 3 * onem, zsoilchange + k + 1 * cm25));

                        surchargeAnnotation.StrokeThickness = 2; //7

                        surchargeAnnotation.Fill = OxyColors.Transparent;

                        surchargeAnnotation.Layer = AnnotationLayer.BelowAxes;//9

                        string annotext = "";

                        // Q is rounded to three decimals and followed by the bracketed pressure
                        // label.
                        annotext = "Q=" + Math.Round(Q, 3).ToString() + " " + up;
                        surchargeAnnotation.Text = annotext;
                        surchargeAnnotation.TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center;
                        surchargeAnnotation.FontSize = 12;
                        surchargeAnnotation.Layer = AnnotationLayer.AboveSeries;

                        this.PlotModelSection.Annotations.Add(surchargeAnnotation);

                    }



                    zg = this._wz.Ztop_Rwall.Value.Value - this._wz.He_Rwall.Value.Value;


                    LineSeries secbase = new LineSeries();


                    // The excavation floor runs at zg from the wall face on the excavation side
                    // out to delta from the wall axis.
                    secbase.Points.Add(new DataPoint(xcoord + signindex * delta, zg));
                    secbase.Points.Add(new DataPoint(xcoord + signindex * d2 / 2, zg));


                    secbase.StrokeThickness = 3;//11
                    secbase.Color = this.soilcolor;

                    PlotModelSection.Series.Add(secbase);






                    // The retained water table is a dashed 3 m line behind the wall at Zwt.
                    double zwt = this._wz.Zwt_Rwall.Value.Value;

                    LineSeries secwt = new LineSeries();//su
                    secwt.Points.Add(new DataPoint(xcoord - signindex * d2 / 2 - signindex * 3 * onem, zwt));
                    secwt.Points.Add(new DataPoint(xcoord - signindex * d2 / 2, zwt));

                    secwt.StrokeThickness = 2; //12
                    secwt.Color = this.watercolor;
                    secwt.LineStyle = OxyPlot.LineStyle.Dash;

                    PlotModelSection.Series.Add(secwt);


                    // The water mark sits one cm25 inside the outer end of that line.
                    this.zwtsymbol(PlotModelSection, xcoord - signindex * d2 / 2 - signindex * 3 * onem + signindex*cm25, zwt, cm25, this.watercolor, 2);



                    LineSeries secwt2 = new LineSeries();//su

                    // The excavation-side water sits Dwt below the excavation level, but never
                    // above the retained water table. Example: zg = -6 and Dwt = 0.5 give -6.5,
                    // and a table at -10 lowers it to -10.
                    double dtow = zg - this._wz.Dwt_Rwall.Value.Value;
                    if (dtow > zwt)
                    {
                        dtow = zwt;
                    }
                    secwt2.Points.Add(new DataPoint(xcoord + signindex * delta, dtow));
                    secwt2.Points.Add(new DataPoint(xcoord + signindex * d2 / 2, dtow));

                    secwt2.StrokeThickness = 2; //13
                    secwt2.Color = this.watercolor;
                    secwt2.LineStyle = OxyPlot.LineStyle.Dash;

                    PlotModelSection.Series.Add(secwt2);


                    // This mark sits one cm25 inside the outer end of the excavation-side line.
                    this.zwtsymbol(PlotModelSection, xcoord + signindex * delta - signindex * cm25, dtow, cm25, this.watercolor, 2);
                    // The second wall mirrors the first, so the retained side faces outward.
                    signindex = -1 * signindex;
                }

                // The dimensions are drawn beside the last wall, which is the right wall in the
                // strutted case.
                xcoord = xwall[wallnumber - 1];

                
                // The dimension line runs 4 m beyond the last wall's face on the +x side: one
                // measure from the toe to the excavation level labelled with Dtoe, one from there
                // to the wall top labelled with He.
                double xdim = xcoord + d2 / 2 + 4 * this.onem;

                // The label uses the unit without its brackets.
                string label = this._wz.Dtoe_Rwall.Value.Value.ToString() + " " + ul.Replace("[", "").Replace("]", "");

                ParatiePlus.Util.OxyUtils.OxyC_AlignedMeasure(this.PlotModelSection, xdim, zwallbottom, xdim, zg, cm25, label, this.dimlinecolor, OxyColors.Black);

                label = this._wz.He_Rwall.Value.Value.ToString() + " " + ul.Replace("[", "").Replace("]", "");
                ParatiePlus.Util.OxyUtils.OxyC_AlignedMeasure(this.PlotModelSection, xdim, zg, xdim, zwalltop, cm25, label, this.dimlinecolor, OxyColors.Black);


                if (this._plotBorehole == true)
                {
                    // The borehole column is 1 m wide, its centre 4.5 m beyond the first wall's
                    // retained face, and split at ZSoilChange into the bottom soil below and the
                    // top soil above.
                    double xborehole = xwall[0] - d2 / 2 - 4.5 * onem;
                    double zborehole = this._wz.ZSoilChange_Rwall.Value.Value;
                    PolygonAnnotation bottomSoilBorehole = new PolygonAnnotation();
                    bottomSoilBorehole.Points.Add(new DataPoint(xborehole - 0.5 * onem, zwallbottom));
                    bottomSoilBorehole.Points.Add(new DataPoint(xborehole + 0.5 * onem, zwallbottom));
                    bottomSoilBorehole.Points.Add(new DataPoint(xborehole + 0.5 * onem, zborehole));
                    bottomSoilBorehole.Points.Add(new DataPoint(xborehole - 0.5 * onem, zborehole));
                    bottomSoilBorehole.Points.Add(new DataPoint(xborehole - 0.5 * onem, zwallbottom));

                    bottomSoilBorehole.StrokeThickness = 2;

                    // A missing soil leaves the column with an undefined colour and an empty
                    // label.
                    OxyColor bottomSoilColor = OxyColors.Undefined;
                    string bottomSoilName = "";

                    if (this._wz.BottomSoil_Rwall != null)
                    {
                        bottomSoilColor = new OxyColor();
                        // The fill copies the soil's own display colour, alpha included.
                        bottomSoilColor = OxyColor.FromArgb(this._wz.BottomSoil_Rwall.GraphicsColor.A, this._wz.BottomSoil_Rwall.GraphicsColor.R, this._wz.BottomSoil_Rwall.GraphicsColor.G, this._wz.BottomSoil_Rwall.GraphicsColor.B);
                        bottomSoilName = this._wz.BottomSoil_Rwall.Name;
                    }

                    bottomSoilBorehole.Text = bottomSoilName;
                    bottomSoilBorehole.Fill = bottomSoilColor;





                    bottomSoilBorehole.Layer = AnnotationLayer.BelowAxes;
                    this.PlotModelSection.Annotations.Add(bottomSoilBorehole);




                    PolygonAnnotation topSoilBorehole = new PolygonAnnotation();
                    topSoilBorehole.Points.Add(new DataPoint(xborehole - 0.5 * onem, zborehole));
                    topSoilBorehole.Points.Add(new DataPoint(xborehole + 0.5 * onem, zborehole));
                    topSoilBorehole.Points.Add(new DataPoint(xborehole + 0.5 * onem, zt));
                    topSoilBorehole.Points.Add(new DataPoint(xborehole - 0.5 * onem, zt));
                    topSoilBorehole.Points.Add(new DataPoint(xborehole - 0.5 * onem, zborehole));



                    topSoilBorehole.StrokeThickness = 2;
                    string topSoilName = "";
                    OxyColor topSoilColor = OxyColors.Undefined;
                    if (this._wz.TopSoil_Rwall != null)
                    {
                        topSoilColor = new OxyColor();
                        topSoilColor = OxyColor.FromArgb(this._wz.TopSoil_Rwall.GraphicsColor.A, this._wz.TopSoil_Rwall.GraphicsColor.R, this._wz.TopSoil_Rwall.GraphicsColor.G, this._wz.TopSoil_Rwall.GraphicsColor.B);
                        topSoilName = this._wz.TopSoil_Rwall.Name;
                    }
                    topSoilBorehole.Text = topSoilName;
                    topSoilBorehole.Fill = topSoilColor;

                    topSoilBorehole.Layer = AnnotationLayer.BelowAxes;

                    this.PlotModelSection.Annotations.Add(topSoilBorehole);
                    
                }

                // TIEBACKS OR STRUTS 
                foreach (ParatiePlus.TransferObject.RetainingWallWizardTiebackData track in this._wz.Tiebacklist)
                {
                    double tiebackz = track.Z.Value.Value;
                    // ToRadiant turns the stored angle into radians for the sine and cosine below.
                    double r = track.Angle.ToRadiant();
                    double fl = track.FreeLength.Value.Value;
                    double lb = track.BondLength.Value.Value;
                    double walerSectionHeight = 0.0;

                    if (track.WalerSection != null)
                    {
                        // The waler sits 0.2 cm25 (5 cm with the 0.25 m step) off the excavation
                        // face of the first wall, drawn toward +x; with two walls a mirrored copy
                        // sits on the second wall, drawn toward -x.
                        this.renderwaler(this.PlotModelSection, 0.2 * cm25 + d2 / 2 + xwall[0], tiebackz, 1, tiebackcolor, 2, track.WalerSection, true);
                        if(wallnumber > 1)
                        renderwaler(this.PlotModelSection, -0.2 * cm25 - d2 / 2 + xwall[1], tiebackz, -1, tiebackcolor, 2, track.WalerSection, true);
                        // The waler depth shortens the strut at each end below.
                        walerSectionHeight = track.WalerSection.SteelProfile.D.Value.Value;
                    }
                   

                    // A tieback starts at the wall axis and runs down into the retained side: the
                    // free length dashed, then the bond length as a thick line. Example: angle 25°
                    // and free length 10 put the end of the free part at x - 9.06, z - 4.23.
                    if (wallnumber == 1)
                    {
                        LineSeries siubackfl = new LineSeries();
                        siubackfl.Points.Add(new DataPoint(xcoord, tiebackz));//
                        siubackfl.Points.Add(new DataPoint(xcoord - fl * Math.Cos(r), tiebackz - fl * Math.Sin(r)));//

                        siubackfl.StrokeThickness = 2;//
                        siubackfl.Color = this.tiebackcolor;
                        siubackfl.LineStyle = OxyPlot.LineStyle.Dash;

                        PlotModelSection.Series.Add(siubackfl);


                        LineSeries siubacklb = new LineSeries();
                        siubacklb.Points.Add(new DataPoint(xcoord - fl * Math.Cos(r), tiebackz - fl * Math.Sin(r)));//
                        siubacklb.Points.Add(new DataPoint(xcoord - (fl + lb) * Math.Cos(r), tiebackz - (fl + lb) * Math.Sin(r)));//

                        siubacklb.StrokeThickness = 7;//
                        siubacklb.Color = this.tiebackcolor;
                        siubacklb.LineStyle = OxyPlot.LineStyle.Solid;
                        PlotModelSection.Series.Add(siubacklb);
                    }
                    else
                    {
                        // strut
                        LineSeries siubacklb = new LineSeries();
                        // The strut is drawn between the waler faces, and each end is set in by
                        // half the wall, the waler depth and a small gap.
                        double strutlength = walerSectionHeight+d2 / 2 + 0.3*cm25;
                        // Example: d2 = 0.6, waler depth 0.3 and cm25 = 0.25 give 0.675, so walls
                        // at 0 and 8 get a strut from 0.675 to 7.325.
                        siubacklb.Points.Add(new DataPoint(xwall[0] + strutlength, tiebackz));//
                      
                        
                        siubacklb.Points.Add(new DataPoint(xwall[1] - strutlength, tiebackz));//

                        siubacklb.StrokeThickness = 7;//
                        siubacklb.Color = this.tiebackcolor;
                        siubacklb.LineStyle = OxyPlot.LineStyle.Solid;
                        PlotModelSection.Series.Add(siubacklb);
                    }
                }


            }


            // InvalidatePlot(true) makes OxyPlot re-read the series data before redrawing.
            PlotModelSection.InvalidatePlot(true);
        }


        /// <summary>
        /// When exactdepiction is false, the waler is drawn as a filled block at least 0.25 m tall.
        /// Otherwise it is drawn as the outline of its type. factor sets the side: 1 draws toward
        /// +x, and -1 draws toward -x.
        /// </summary>
        public void renderwaler(PlotModel p, double x, double z,  double factor, OxyColor c, double thk, WalerSection ws, bool exactdepiction = false)
        {
            // A section without a profile draws nothing.
            if (ws == null) return;
            if (ws.SteelProfile == null) return;
            // The profile depth D is drawn along x, away from the wall, and the flange width
            // across it in z.
            double h =(double)( ws.SteelProfile.D).Value;
            

            // Example for the block: D = 0.2 gives a half-height of max(0.2, 0.25) / 2 = 0.125.
            if (exactdepiction == false)
            {
                double dh = Math.Max(h, cm25) / 2;
                PolygonAnnotation anno = new PolygonAnnotation();
                anno.Points.Add(new DataPoint(x, z - dh));
                anno.Points.Add(new DataPoint(x + factor * h, z - dh));
                anno.Points.Add(new DataPoint(x + factor * h, z + dh));
                anno.Points.Add(new DataPoint(x, z + dh));
                anno.Points.Add(new DataPoint(x, z - dh));

                anno.StrokeThickness = 2; 
                anno.Stroke = c;
                anno.Fill = c;
                this.PlotModelSection.Annotations.Add(anno);
                return;
            }




            // The flange width sets the length of the flange lines drawn across z.
            double base_wi =(double) ws.SteelProfile.Bf.Value;
            LineSeries s1;
            LineSeries s2;
            LineSeries s3;
            

            switch (ws.WalerSectionType)
            {
                // A single profile: a web line along x at the support level and a flange line
                // across it at each end.
                case WalerSectionTypeEnum.H:
                    {

                        s3 = new LineSeries();
                        s3.Points.Add(new DataPoint(x, z));
                        s3.Points.Add(new DataPoint(x + factor * h, z));

                        s3.StrokeThickness = thk;
                        s3.Color = c;
                        s3.LineStyle = OxyPlot.LineStyle.Solid;
                        PlotModelSection.Series.Add(s3);



                        s1 = new LineSeries();
                        s1.Points.Add(new DataPoint(x, z - base_wi / 2));
                        s1.Points.Add(new DataPoint(x, z + base_wi / 2));

                        s1.StrokeThickness = thk;
                        s1.Color = c;
                        s1.LineStyle = OxyPlot.LineStyle.Solid;
                        PlotModelSection.Series.Add(s1);


                        s2 = new LineSeries();
                        s2.Points.Add(new DataPoint(x + factor * h, z - base_wi / 2));
                        s2.Points.Add(new DataPoint(x + factor * h, z + base_wi / 2));

                        s2.StrokeThickness = thk;
                        s2.Color = c;
                        s2.LineStyle = OxyPlot.LineStyle.Solid;
                        PlotModelSection.Series.Add(s2);

                        return;
                    }
                case WalerSectionTypeEnum.HH:
                    {
                        // profileSide takes the values -1 and 1, which draws the two profiles 0.25 m
                        // apart on either side of the support level.
                        for (double profileSide = -1; profileSide < 2; profileSide += 2)
                        {
                            s3 = new LineSeries();
                            s3.Points.Add(new DataPoint(x, z + profileSide*(cm25 / 2)));
                            s3.Points.Add(new DataPoint(x + factor * h, z + profileSide * (cm25 / 2)));

                            s3.StrokeThickness = thk;
                            s3.Color = c;
                            s3.LineStyle = OxyPlot.LineStyle.Solid;
                            PlotModelSection.Series.Add(s3);



                            s1 = new LineSeries();
                            // Example with cm25 = 0.25 and Bf = 0.3: the upper profile's flanges
                            // span z - 0.025 to z + 0.275, and the lower one mirrors it.
                            s1.Points.Add(new DataPoint(x, z + profileSide * (cm25 / 2 - base_wi / 2)));
                            s1.Points.Add(new DataPoint(x, z + profileSide * (cm25 / 2 + base_wi / 2)));

                            s1.StrokeThickness = thk;
                            s1.Color = c;
                            s1.LineStyle = OxyPlot.LineStyle.Solid;
                            PlotModelSection.Series.Add(s1);


                            s2 = new LineSeries();
                            s2.Points.Add(new DataPoint(x + factor * h, z + profileSide * (cm25 / 2 - base_wi / 2)));
                            s2.Points.Add(new DataPoint(x + factor * h, z + profileSide * (cm25 / 2 + base_wi / 2)));

                            s2.StrokeThickness = thk;
                            s2.Color = c;
                            s2.LineStyle = OxyPlot.LineStyle.Solid;
                            PlotModelSection.Series.Add(s2);
                        }


                        return;
                    }

                // Two channels back to back: each is a U-shaped polyline whose legs, Bf long,
                // point away from the support level, starting cm25 / 2 from it.
                case WalerSectionTypeEnum.CC:
                    {
                        for (double profileSide = -1; profileSide < 2; profileSide += 2)
                        {
                            LineSeries s = new LineSeries();
                            s.Points.Add(new DataPoint(x, z + profileSide * (cm25 / 2 + base_wi)));
                            s.Points.Add(new DataPoint(x, z + profileSide * (cm25 / 2)));
                            s.Points.Add(new DataPoint(x + factor * h, z + profileSide * (cm25 / 2)));
                            s.Points.Add(new DataPoint(x + factor * h, z + profileSide * (cm25 / 2 + base_wi)));

                            s.StrokeThickness = thk;
                            s.Color = c;
                            s.LineStyle = OxyPlot.LineStyle.Solid;
                            PlotModelSection.Series.Add(s);
                        }
                        return;
                    }
                // Any other profile type is not drawn.
                default:
                    return;
            }
                
        }

        /// <summary>
        /// The water-level mark: a triangle with its tip at (x, z), then a bar h wide at 0.35 h
        /// below and a bar h / 2 wide at 0.7 h below.
        /// </summary>
        public void zwtsymbol(PlotModel p, double x, double z, double h, OxyColor c, double thk)
        {

            elevtriangle(p, x, z, h, c, thk);


            LineSeries s1 = new LineSeries();
            s1.Points.Add(new DataPoint(x - 0.5 * h, z - 0.35 * h));
            s1.Points.Add(new DataPoint(x + 0.5 * h, z - 0.35 * h));

            s1.StrokeThickness = thk;
            s1.Color = c;
            s1.LineStyle = OxyPlot.LineStyle.Solid;
            p.Series.Add(s1);



            LineSeries s2 = new LineSeries();
            s2.Points.Add(new DataPoint(x - 0.25 * h, z - 0.7 * h));
            s2.Points.Add(new DataPoint(x + 0.25 * h, z - 0.7 * h));

            s2.StrokeThickness = thk;
            s2.Color = c;
            s2.LineStyle = OxyPlot.LineStyle.Solid;
            p.Series.Add(s2);






        }

        /// <summary>
        /// A closed triangle with its tip on the level and its base h above it, 0.75 h wide.
        /// </summary>
        public void elevtriangle(PlotModel p, double x, double z, double h, OxyColor c, double thk)
        {
            LineSeries s = new LineSeries();
            s.Points.Add(new DataPoint(x, z));
            s.Points.Add(new DataPoint(x - 0.375 * h, z + 1 * h));
            s.Points.Add(new DataPoint(x + 0.375 * h, z + 1 * h));
            s.Points.Add(new DataPoint(x, z));


            s.StrokeThickness = thk;
            s.Color = c;
            s.LineStyle = OxyPlot.LineStyle.Solid;


            p.Series.Add(s);



        }

        // --------------------------------------------------------------
        private double[] GetMinMax()
        {
            // Layout: [0] and [1] are the x limits, [2] and [3] the z limits.
            double[] minZmaxz = new double[4];

            minZmaxz[0] = minZmaxz[2] = double.MaxValue;
            minZmaxz[1] = minZmaxz[3] = double.MinValue;


            // compute max + min based on wall boundaries and water table

            minZmaxz[0] = this._wz.Xmin_Rwall.Value.Value;
            minZmaxz[1] = this._wz.Xmax_Rwall.Value.Value;

            minZmaxz[2] = this._wz.Zbase_Rwall.Value.Value;
            // The top limit starts at the higher of ground and water table.
            minZmaxz[3] = Math.Max(this._wz.Ztop_Rwall.Value.Value, this._wz.Zwt_Rwall.Value.Value);
            // Axis limits cover the model box plus 10 m above the top. When the wall has height,
            // they are narrowed to the wall with a margin of a tenth of its depth plus 1 m.
            minZmaxz[3] += 10d * this.onem;


            double zwalltop = getzwalltop();
            double zwallbottom = getzwallbottom();

            // The tieback wizard uses the same wall for both x limits.
            double leftWallX =  this._wz.Xwall_Rwall.Value.Value;
            double rightWallX = leftWallX;

            if (this._wz.Wizard == RetainingWallWizardEnum.MULTILEVEL_STRUTTED_EXCAVATION)
            {
                rightWallX = this._wz.Xwall2_Rwall.Value.Value;

            }

            if (zwalltop - zwallbottom > 0)
            {

                double depth = zwalltop - zwallbottom;

                // Example with the defaults: the wall runs from -9 to 0, so the limits become x
                // -1.9 to 1.9 and z -10 to 1.
                minZmaxz[0] = leftWallX - depth / 10 - this.onem;
                minZmaxz[1] = rightWallX + depth / 10 + this.onem;
                minZmaxz[2] = zwallbottom - 1 * this.onem;
                minZmaxz[3] = zwalltop + this.onem;



            }

            return minZmaxz;
        }

        /// <summary>
        /// Shared by the wall drawing, the dimension line and the plot limits.
        /// </summary>
        private double getzwalltop()
        {
          // The wall top is the higher of the ground and the water table.
          return Math.Max(this._wz.Ztop_Rwall.Value.Value, this._wz.Zwt_Rwall.Value.Value);
        }

        /// <summary>
        /// The toe elevation: ground minus excavation height minus embedment; the defaults give 0 -
        /// 6 - 3 = -9.
        /// </summary>
        private double getzwallbottom()
        {
          return this._wz.Ztop_Rwall.Value.Value - this._wz.He_Rwall.Value.Value - this._wz.Dtoe_Rwall.Value.Value;
        }


        /// <summary>
        /// MaximumPadding and MinimumPadding both take max. min is written over by the limits set
        /// later in InitPreview.
        /// </summary>
        private void AddAxisToPlotModel(AxisPosition pos, LinearAxis axis, PlotModel plotModel, string label, double min = 0, double max = 1)
        {
            axis.AxislineStyle = OxyPlot.LineStyle.Solid;
            // PositionAtZeroCrossing draws each axis line through the other axis's zero.
            axis.PositionAtZeroCrossing = true;
            axis.TickStyle = TickStyle.Crossing;
            // The minimum set here is replaced by InitPreview's limits whenever axes are shown.
            axis.Minimum = min;
            axis.MaximumPadding = max;
            axis.MinimumPadding = max;
            axis.Position = pos;
            axis.Title = label;


            // The grid toggle is read when the axis is built, so a change needs a redraw to
            // appear.
            if (this._plotGrid)
            {
                axis.MajorGridlineStyle = OxyPlot.LineStyle.Solid;
                axis.MinorGridlineStyle = OxyPlot.LineStyle.Dot;
            }
            else
            {
                axis.MajorGridlineStyle = OxyPlot.LineStyle.None;
                axis.MinorGridlineStyle = OxyPlot.LineStyle.None;
            }

            plotModel.Axes.Add(axis);
        }




        /// <summary>
        /// Rounds a up to the next multiple of amin, counting up from zero. Example: a = 3.1, amin
        /// = 0.25 gives 3.25. When a &lt;= 0 it returns 0. amin must be positive, or the loop never
        /// ends.
        /// </summary>
        private double adjustub(double a, double amin)
        {
            double adjusted = 0;
            // The loop runs about a / amin times, adding amin from zero until the sum reaches a.
            while (adjusted < a)
            {
                adjusted += amin;
            }

            return adjusted;
        }

        /// <summary>
        /// Rounds a down to the multiple of amin just below it, but never below amin. Example: a =
        /// 3.1, amin = 0.25 gives 3.0. With a = 0.1 it gives 0.25. amin must be positive, or the
        /// loop never ends.
        /// </summary>
        private double adjustlb(double a, double amin)
        {
            double adjusted = 0;
            while (adjusted < a)
            {
                adjusted += amin;
            }

            // An exact multiple stops the loop at that value, so it drops one step: a = 3.0 with
            // amin = 0.25 gives 2.75.
            return Math.Max((adjusted - amin), amin);
        }


        /// <summary>
        /// Recomputes only the group named by specific: "dtoe_rwall", "hs_rwall" or "supports",
        /// matched without regard to case. A null value does nothing at all, so the call at the end
        /// of Init raises no event and draws no preview.
        /// </summary>
        public void update(string specific = null)
        {
            if(specific == null)
            {
                return;
            }
            // With a null _wz the groups are skipped and only the Wz change event is raised.
            if (this._wz != null)
            {

                // Keys are checked in the order dtoe_rwall, hs_rwall, supports; each group
                // returns, so only the first matching group runs, and a longer string containing a
                // key also matches.
                if(specific.ToLower().Contains("dtoe_rwall"))
                {
                    // This elevation is the excavation level minus Dwt. Its difference from the
                    // water table is the head that drives the hydraulic-gradient check.
                    double bigD = this._wz.Ztop_Rwall.Value.Value - this._wz.He_Rwall.Value.Value - this._wz.Dwt_Rwall.Value.Value;
                    // Example with the defaults: 0 - 6 - 0.5 = -6.5, and a water table at -10
                    // gives -3.5, so the gradient condition stays 0.
                    double absGradient = this._wz.Zwt_Rwall.Value.Value - bigD;
                    double gradientEquilibriumCondition = 0;


                    double dtergradient = 0;
                    double dtertype = 0;


                    double ctype = this._wz.Allowable_Ic.Value.Value;
                    double dteruser = this._wz.UserDtoe_Rwall.Value.Value;

                    if (absGradient > 0 && ctype > 0)
                    {
                        // This applies only when the water table stands above that level and
                        // Allowable_Ic is positive. Example: Ic = 0.33 with a head of 9 gives
                        // (0.67 / 0.66) * 9, about 9.14.
                        gradientEquilibriumCondition = (1 - ctype) / (2.0 * ctype) * (this._wz.Zwt_Rwall.Value.Value - this._wz.Ztop_Rwall.Value.Value + this._wz.He_Rwall.Value.Value + this._wz.Dwt_Rwall.Value.Value);
                    }

                    dtergradient = this.minimumEmbedment;

                    // With no supports, the embedment is at least 1.3 times the excavation height.
                    // With one support, it is the larger of H0 and He - H0, and this replaces the
                    // minimumEmbedment floor. With two or more supports, only minimumEmbedment
                    // applies.
                    if (this._wz.Tiebacklist.Count == 0)
                    {
                        // Example: He = 6 gives 7.8, which rounds up to 8.0 below.
                        dtergradient = Math.Max(dtergradient, 1.3 * this._wz.He_Rwall.Value.Value);
                    }
                    else if (this._wz.Tiebacklist.Count == 1)
                    {
                        // Example: H0 = 1 and He = 3 give 2, below the 3 m floor used otherwise;
                        // H0 = 1.5 and He = 6 give 4.5.
                        double h0 = this._wz.H0_Rwall.Value.Value;
                        double rest = Math.Max(h0, this._wz.He_Rwall.Value.Value - h0);

                        dtergradient = Math.Max(h0, rest);
                    }
                
                    // The proposed depth is rounded up to the 0.25 m step. It is always shown as
                    // ProposedD, even when a user value overrides Dtoe.
                    dtertype = adjustub(Math.Max(gradientEquilibriumCondition, dtergradient), cm25); 

                   if( this._wz.UseUserDtoe == false)
                    {
                        // Dtoe takes the computed depth, and the next support rebuild measures its
                        // free lengths from it.
                        this._wz.Dtoe_Rwall = new PhysicalLength(dtertype); //1

                    }
                   else
                    {
                        // With UseUserDtoe set, the user value goes into Dtoe, while ProposedD
                        // below still gets the computed one.
                        this._wz.Dtoe_Rwall = new PhysicalLength(dteruser); //1
                    }



                        
                    // Example with two supports and the defaults: the 3 m floor wins, and adjustub
                    // leaves 3.0 as it is.
                    this._proposedD = new PhysicalLength( dtertype); //2
                    RaisePropertyChanged( ProposedDPropertyName); 

                       

                    // The Wz event carries the new Dtoe to the bindings before the redraw.
                    RaisePropertyChanged(WzPropertyName);

                    UpdatePreview();
                    return;
                }

                // ConcreteDiameter is dereferenced without a null check here, unlike in
                // InitPreview.
                if (specific.ToLower().Contains("hs_rwall") && this._wz.Section != null)
                {
                    double d = this._wz.Section.ConcreteDiameter.Value.Value;

                    // The recommended support spacing is 12 wall diameters, rounded down to the
                    // 0.25 m step, with a floor of 10 steps (2.5 m). Example: d = 0.6 gives 7.2 ->
                    // 7.0.
                    double Hs = Math.Max(10d*cm25, adjustlb(12d * d, cm25));

                    // The recommendation also overwrites Hs_Rwall, replacing any spacing typed
                    // before, and the supports are rebuilt with it. Example: d = 0.15 gives 1.8 ->
                    // 1.75, raised to the 2.5 floor.
                    this._recommendedHS = new PhysicalLength(Hs);
                    this._wz.Hs_Rwall = new PhysicalLength(Hs);


                    // updatesupportarray ends by running the dtoe_rwall group, so the toe depth
                    // already matches the new support count when the events below fire.
                    updatesupportarray();
                    RaisePropertyChanged(RecommendedHSPropertyName);

                    RaisePropertyChanged(WzPropertyName);
                    UpdatePreview();



                    return;
                }

                if (specific.ToLower().Contains("supports"))
                {
                    // Rebuilding the supports also refreshes the toe depth and redraws.
                    updatesupportarray();


                    RaisePropertyChanged(WzPropertyName);
                    UpdatePreview();
                    return;
                }
            }
            // Unknown keys, or a null _wz, end here: bindings are told about Wz, but nothing is
            // recomputed or redrawn.
            RaisePropertyChanged(WzPropertyName);
            

        }




        /// <summary>
        /// Rebuilds Tiebacklist from scratch, one support every Hs from H0 down to the excavation
        /// level. It then re-runs the embedment rule, because the embedment depends on the support
        /// count. If Hs &lt;= 0 it returns before the list is cleared, so the old list stays.
        /// </summary>
        public void updatesupportarray()
        {
          

            // lambeta is tan 30°, about 0.5774; with TiebackAngle 25° the free-length factor
            // lambeta / (1 + tan 25° * lambeta) is about 0.455.
            var lambeta = Math.Tan(( Math.PI/180)*30);

            // A scales the depth term added to every free length.
            var A = 0.15;

            // SfT multiplies each support force and is divided out again for preloads and strut
            // loads; SfF and Sfs both divide the skin resistance.
            var SfT = 1.35;

            var SfF = 1.75;

            var Sfs = 1.1;

            double Ktyp = this._wz.TypLateralThrustRatio.Value.Value;


            // Tangent and cosine come from TiebackAngle even for struts, whose own angle is set to
            // 0.
            double tanalp = Math.Tan(this._wz.TiebackAngle.Value.Value * Math.PI / 180);
            double cosalp = Math.Cos(this._wz.TiebackAngle.Value.Value * Math.PI / 180);

            // excavation level
            double dwt = this._wz.Ztop_Rwall.Value.Value - this._wz.He_Rwall.Value.Value;
           
            // depth1 is the elevation of the wall toe (excavation level minus Dtoe). The free
            // length below is measured from it.
            double depth1 = dwt- this._wz.Dtoe_Rwall.Value.Value;

            // gradientStartPoint is Ztop minus the toe elevation, so it equals He + Dtoe; the
            // defaults give 9. Dtoe here is the value already stored, and the new toe depth is
            // computed only after the list is rebuilt.
            double gradientStartPoint = this._wz.Ztop_Rwall.Value.Value - depth1;
           

            double excHeight = this._wz.He_Rwall.Value.Value;
            double Hsuple = this._wz.Hs_Rwall.Value.Value;
            // A non-positive spacing would never advance zbase, so the while loop below would not
            // end.
            if (Hsuple <= 0) return;

            // The reference resistance is scaled by the alpha coefficient before the perimeter is
            // applied.
            double tiebackresistance = this._wz.TiebackRefResistance.Value.Value * this._wz.TiebackRefAlpha.Value.Value;

            // Example: 120 * 1.2 = 144, times 0.2 * π gives about 90.5 per metre; dividing by 1.75
            // and by 1.1 gives about 47.0.
            double fs = tiebackresistance * this._wz.TiebackDrillingDiameter.Value.Value * Math.PI;
            // This is the design skin resistance per unit bond length: the perimeter times qs
            // times alpha, divided by both safety factors.
            double fsp = fs / SfF / Sfs;


            // This is a fixed soil unit weight of 19 in SI units. Its only use is overwritten when
            // lateralstress replaces tieforcep.
            double soilUnitWeight = UomSystem.Convert(new PhysicalUnitWeight(19), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;

            // A cap of 0 or below turns the split of the force into shares off.
            double maxFT = this._wz.TiebackMaxForce.Value.Value;

            // count numbers the supports from 1 for their names.
            int count = 0;


            // h0 tracks the depth of the current support below the top, zbase its elevation, and h
            // the tributary height collected for it, which starts at H0 for the first support.
            double h0 = this._wz.H0_Rwall.Value.Value;
            double zbase = this._wz.Ztop_Rwall.Value.Value - h0;
            double h = h0;


            // The old list is dropped, so values edited on earlier supports are lost.
            this._wz.Tiebacklist = new List<RetainingWallWizardTiebackData>();



            bool isStruttedWall = this._wz.Wizard == RetainingWallWizardEnum.MULTILEVEL_STRUTTED_EXCAVATION;

            bool isTiebackWall = isStruttedWall==false;

            double strutLength = 0;

            // The strut span is taken as an absolute distance between the walls and later sets the
            // buckling length.
            if (isStruttedWall)
            {
                double v1 = this._wz.Xwall2_Rwall.Value.Value;
                double v2 = this._wz.Xwall_Rwall.Value.Value;

                strutLength = Math.Abs(v1 - v2);
            }

            // Supports are generated from the top down while above the excavation level. The first
            // is at Ztop - H0, and each later one is Hs lower.
            while (zbase > dwt)
            {
                count++;
                // The tieback spacing is the default, replaced by the strut spacing for the
                // strutted wizard.
                double thor = this._wz.TiebackHorizontaleSpacing.Value.Value;

                if (isStruttedWall)
                {
                    thor = this._wz.StrutHorizontaleSpacing.Value.Value;
                }


                // walersnum counts the equal shares the force at this level is split into; it
                // starts at 1.
                int walersnum = 1;
                RetainingWallWizardTiebackData newtb = new RetainingWallWizardTiebackData();
                // Names always read "Tieback no. n", for struts as well.
                newtb.Z = new PhysicalLength(zbase);
                newtb.Name = "Tieback no. " + count.ToString();

                if (isTiebackWall)
                {
                    newtb.Angle = new PhysicalAngle(this._wz.TiebackAngle.Value.Value);
                }
                else
                {
                    newtb.Angle = new PhysicalAngle(0);
                }

                newtb.DrillingDiameter = new PhysicalLength(this._wz.TiebackDrillingDiameter.Value.Value);
                
                // The free length is the distance from the toe along the tieback to a 30-degree
                // line, plus A times a term that grows with depth. It is then rounded up to 0.25
                // m.
                double fl = (zbase - depth1) / cosalp * (lambeta / (1 + tanalp * lambeta)) + A * gradientStartPoint;

                // Example with the defaults: the first support at -1.5 over a toe at -9 gives 7.5
                // / 0.906 * 0.455 + 0.15 * 9 ≈ 5.11, rounded up to 5.25.
                newtb.FreeLength = new PhysicalLength(adjustub(fl, cm25));

                double thh = Hsuple;
                // The last span is cut off at the excavation level. A span that leaves under 1.5
                // Hs is stretched by a quarter of Hs, so the tributary height covers the
                // remainder.
                if (h0 + Hsuple >= excHeight)
                {
                    thh = excHeight - h0;
                }
                else
                {
                    if( excHeight-h0< 1.5 * Hsuple)
                    {
                        thh += 0.25 * Hsuple;
                    } 
                }
                // Example with H0 = 1.5, Hs = 3, He = 6: the first support takes thh = 3, so h =
                // 4.5; the second has h0 = 4.5, which reaches He, so thh = 1.5 and h = 1.5 + 1.5 =
                // 3.
                h+= thh;

                // loadHeight is the depth of the middle of the span below the support: 1.5 + 1.5 =
                // 3 for the first support above, 4.5 + 0.75 = 5.25 for the second.
                double loadHeight = h0 + thh * 0.5;
                // calculate ult


                double tieforcep = Ktyp * soilUnitWeight * loadHeight;
                // The stress is read at the elevation of that mid-span point, Ztop minus
                // loadHeight.
                tieforcep = this.lateralstress(this._wz.Ztop_Rwall.Value.Value-loadHeight);



                // The factored force per support is the stress times the tributary height times
                // the horizontal spacing, projected along the tieback by 1/cos of the angle. For
                // struts the angle used is still TiebackAngle.
                double tieforce = SfT * tieforcep * h * thor/cosalp;


                // Example: a stress of 30, h = 4.5, spacing 2.5 and cos 25° ≈ 0.906 give 1.35 * 30
                // * 4.5 * 2.5 / 0.906 ≈ 502.7.
                double tieforceShare = tieforce;




                // For tiebacks with a positive force cap, the count is raised until each share of
                // the force fits under TiebackMaxForce. The spacing is then divided by the same
                // count.
                if (maxFT > 0&isTiebackWall)
                {
                    // Example: a force of 2500 with a cap of 1200 gives a share of 1250 at 2 and
                    // 833.3 at 3, so the loop stops at 3.
                    while (tieforceShare > maxFT)
                    {
                        walersnum++;

                        tieforceShare = tieforce / walersnum;
                    }
                }



                // Example: a spacing of 2.5 split into 3 gives 0.833, which rounds down to 0.83.
                if (walersnum > 1)
                {
                    // The divided spacing is rounded down to a 1 cm step, which is 0.04 of the
                    // 0.25 m step.
                    thor = Math.Round(adjustlb((thor / walersnum), this.cm25*0.04), 3);

                
                    
                }


                // The share is rounded down to a 1 kN step, a tenth of tenkN: 502.7 becomes 502,
                // while an exact 502 would become 501.
                tieforceShare = adjustlb(tieforceShare, this.tenkN*0.1);
                



                // lm starts at the 4.5 m floor and stays there when the skin resistance is 0 or
                // below.
                double lm = UomSystem.Convert(new PhysicalLength(4.5), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
                if (fs > 0)
                {
                  
                    // The bond length is the force over the design skin resistance, rounded up to
                    // 0.5 m, with a floor of 4.5 m.
                    lm = Math.Max( lm,adjustub(tieforceShare / fsp, 2 * cm25));
                }
 
                // Example: a share of 502 over 47.0 gives 10.7, rounded up to 11.0 m.
                newtb.BondLength = new PhysicalLength(lm);



                newtb.DrillingDiameter = new PhysicalLength(this._wz.TiebackDrillingDiameter.Value.Value);
                newtb.HorizontalSpacing = new PhysicalLength(thor);




                newtb.AlfaCoefficient = new PhysicalPure(this._wz.TiebackRefAlpha.Value.Value);
                newtb.Qskin = new PhysicalPressure(this._wz.TiebackRefResistance.Value.Value);
                // TributaryLength stores h, the height collected for this support.
                newtb.TributaryLength = new PhysicalLength( h);
                // UltimateForce is the rounded share, so with several shares each one carries a
                // part of the level's force.
                newtb.UltimateForce = new PhysicalForce(tieforceShare);

                // Example for a tieback: a share of 502 gives 0.85 * 502 / 1.35 ≈ 316.1, rounded
                // up to 320.
                if (isTiebackWall)
                {
                    // For tiebacks, the preload is 85% of the unfactored force, rounded up to 10
                    // kN. Prestressed struts use 70%, and other struts use 0.
                    newtb.Preload = new PhysicalForce(adjustub(0.85 * tieforceShare / SfT, this.tenkN));
                }

                if(isStruttedWall)
                {
                    newtb.Preload = new PhysicalForce(0);
                    if (this._wz.StrutPrestress==true)
                    {
                        newtb.Preload = new PhysicalForce(adjustub(0.7 * tieforceShare / SfT, this.tenkN));
                    }
                }

                // The stored elevation and stress are those of the mid-span point used for the
                // force.
                newtb.TributaryZeta = new PhysicalLength(this._wz.Ztop_Rwall.Value.Value-loadHeight);
                newtb.TributarylateralStress = new PhysicalPressure(tieforcep);


                // get tieback section
                if (isTiebackWall)
                {
                    TieBackSection tbselected = null;

                    if (tbselected == null)
                    {
                        // The catalogue order decides the choice: the first section whose steel
                        // strength times area, divided by 1.15, reaches the force is taken. If
                        // none reaches it, Section stays null.
                        foreach (TieBackSection tbsec in this.avltiebacksections)
                        {

                            double strandArea = 0;
                            // Each listed section type reads StrandArea; any other type keeps an
                            // area of 0, which passes only a share of 0 or below.
                            switch (tbsec.TiebackSectionType)
                            {
                                case TiebackSectionTypeEnum.USER_DEFINED:
                                    strandArea = tbsec.StrandArea.Value.Value;
                                    break;
                                case TiebackSectionTypeEnum.SOLID_BARS:
                                    strandArea = tbsec.StrandArea.Value.Value;
                                    break;
                                case TiebackSectionTypeEnum.STRANDS_BARS:
                                    strandArea = tbsec.StrandArea.Value.Value;
                                    break;
                                default:
                                    break;

                            }


                            // Example: a section whose strength times area gives 600, or 521.7
                            // after dividing by 1.15, passes a share of 502; one giving 550, or
                            // 478.3, does not.
                            if ((tbsec.StrandRebarMaterial.Strength.Value.Value * strandArea / 1.15) >= tieforceShare)
                            {
                                tbselected = tbsec;
                                break;
                            }

                        }

                        newtb.Section = tbselected;

                        // Tieback supports never carry a strut section.
                        newtb.StrutSection = null;
                    }
                } else if(isStruttedWall)
                {
                    // Strut supports never carry a tieback section.
                    newtb.Section = null;


                    double tempA = 0;
                    double sloderness = 0;
                    double nrd = 0;

                    // A limit of 0 or below lets every slenderness through.
                    double max = this._wz.MaxStrutSlenderness.Value.Value;

                    GeneralSection sel = null;

                    // E is 200000000 in kN per square metre converted to current units, matching
                    // fy so that fy / E is unitless.
                    double E = UomSystem.Convert(new PhysicalPressure(200000000d), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
                    E = new PhysicalPressure(E).Value.Value;

                    double gs0 = SfT;
                    // Example for a prestressed strut: a share of 500 gives a preload of 0.7 * 500
                    // / 1.35 ≈ 259.3 -> 260; 1.2 * 260 = 312 beats 0.75 * 500 / 1.35 ≈ 277.8, so
                    // NEd = 1.35 * 312 = 421.2. Without prestress NEd is 0.75 * 500 = 375.
                    double epsl = 1.2;
                    // The strut design load is the larger of 1.2 times the preload and 0.75 of the
                    // unfactored force, times the safety factor.
                    double NEd = gs0 * Math.Max(epsl * newtb.Preload.Value.Value, 0.75 * tieforceShare / SfT);


                    // The buckling length is the larger of the horizontal spacing and the clear
                    // width between the walls.
                    double lsk = 1 * Math.Max(thor, strutLength);
                    string ss = "    Lambda        NbRd                   area                    J       \n-----------------------------------------------------------";
                    if(ss != "")
                    {
                        Console.WriteLine(ss);
                        ss = "";
                    }
                    
                    string ss1 = "{0,10:###0.00000}";
                    string ss2 = "{0,20:###0.000000000000000}";
                    // Each catalogue strut with a steel material is checked; the buckling length
                    // lsk is the larger of spacing and span, 8 m for a 4 m spacing and the default
                    // 8 m span.
                    foreach (GeneralSection track in this.avlstrutsections)
                    {
                        if (track.SteelMaterial != null)
                        {
                            
                            // The section is read as a circular tube from its outer diameter and
                            // wall thickness.
                            double pouter = track.SteelODiameter.Value.Value;
                            double t = track.SteelOThickness.Value.Value;

                            double pinner = pouter - 2 * t;
                            // These are the area and second moment of a circular hollow section.
                            // Pipes with zero or negative area are skipped.
                            double sectionArea = Math.PI * (pouter * pouter - pinner * pinner) / 4;
                            double J = Math.PI * (pouter * pouter - pinner * pinner)*(pouter * pouter + pinner * pinner) / 64;
                            if( sectionArea <=0 || J < 0 )
                            {
                                continue;
                            }
                            // Example: D = 0.5 and t = 0.01 give an inner 0.48, area ≈ 0.01539, J
                            // ≈ 0.000462, radius of gyration ≈ 0.173 and, over 8 m, lambda ≈ 46.2.
                            double iradius = Math.Sqrt(J / sectionArea);
                            double lambda = lsk/ iradius;

                            if(max > 0)
                            {
                                if(lambda > max)
                                {
                                    continue;
                                }
                            }    

                            // fy comes from the steel's first strength band, divided by 1.15.
                            double fy = track.SteelMaterial.StrengthByThickness[0].Strength.Value.Value/1.15;
                            // This computes the relative slenderness and the reduction factor
                            // using imperfection 0.21, with Chi capped at 1. The resistance is
                            // area times fy over 1.15 times Chi, rounded down to a 0.1 kN step.
                            double lda = lambda * Math.Sqrt(fy / E) / Math.PI;
                            // Example: fy = 355000 / 1.15 ≈ 308700 in kN per square metre with
                            // lambda 46.2 gives a relative slenderness ≈ 0.578, ainv ≈ 0.707 and
                            // Chi ≈ 0.898, so NRD ≈ 0.01539 * 308700 * 0.898 ≈ 4267.
                            double ainv = 0.5 * (1 + 0.21 * (lda - 0.2) + lda * lda);
                        
                            double Chi = Math.Min(1,1/(ainv + Math.Sqrt(ainv*ainv-lda*lda)));
                            double NRD = sectionArea * fy*Chi;
                            // NRD is rounded down to a 0.1 kN step, a hundredth of tenkN.
                            NRD = adjustlb(NRD, this.tenkN * 0.01);

                            string strsel = "null";
                            if(sel != null)
                            {
                                strsel = " actually selected " + sel.Name;
                            }

                            Console.WriteLine(string.Format(ss1, lambda) + " " + string.Format(ss1, NRD) + " " + string.Format(ss2, sectionArea) + " " + string.Format(ss2, J) + " " + track.Name + " " + strsel);

                            if (max > 0)
                            {
                                if (lambda > max)
                                {
                                    continue;
                                }
                            }

                            // Only sections whose rounded resistance NRD reaches NEd can be
                            // selected.
                            if (NEd > NRD)
                            {
                            }
                            else
                            {

                                // Among the struts that pass, the one with the smallest area wins.
                                // If none passes, StrutSection stays unset.
                                if ((sel != null & sectionArea < tempA) || sel == null)
                                {
                                    sel = track;
                                    tempA = sectionArea;
                                    // The stored slenderness is lambda rounded up to 0.5, e.g.
                                    // 46.2 -> 46.5.
                                    sloderness = adjustub(lambda, 0.5);
                                    nrd = NRD;
                                }
                            }
                        }
                    }


                    
                    // When no strut passes, StrutSection, StrutSlenderness and StrutNbRd are not
                    // set here.
                    if (sel != null)
                    {
                        newtb.StrutSection = sel;
                        newtb.StrutSlenderness = new PhysicalPure( adjustub(sloderness,0.5));
                        // The resistance is stored rounded to two decimals.
                        newtb.StrutNbRd = new PhysicalForce(Math.Round(nrd, 2));
                    }
                }

                WalerSection  selectedWalerSec = null;
                // The waler is picked per support, from the same catalogue, with the support's own
                // force and spacing.
                if (this._wz.GenerateWalers)
                {
                    foreach (WalerSection waler in this.wsections)
                    {
                        // The waler option filters by type: DOUBLEC keeps D2, DOUBLEH keeps HP, H
                        // keeps C3D, and ALL keeps every type. When a steel is chosen, only that
                        // steel's sections are kept.
                        if (waler.WalerSectionType != WalerSectionTypeEnum.CC && this._wz.WalerOption == RetainingWallWizardWalerOptionEnum.DOUBLEC)
                        {
                            continue;
                        }
                        if (waler.WalerSectionType != WalerSectionTypeEnum.HH && this._wz.WalerOption == RetainingWallWizardWalerOptionEnum.DOUBLEH)
                        {
                            continue;
                        }
                        if (waler.WalerSectionType != WalerSectionTypeEnum.H && this._wz.WalerOption == RetainingWallWizardWalerOptionEnum.H)
                        {
                            continue;
                        }
                        if (this._wz.WalerSteelMaterial != null && this._wz.WalerSteelMaterial != waler.SteelMaterial)
                        {
                            continue;
                        }




                        // Double profiles count twice in the resistances below.
                        double walerno = 1;
                        if (waler.WalerSectionType == WalerSectionTypeEnum.CC || waler.WalerSectionType == WalerSectionTypeEnum.HH)
                        {
                            walerno = 2;
                        }

                        // Wy is the profile's Zx modulus, and Aw is the web area between the
                        // flanges, tw * (D - 2 tf). Example: tw = 0.01, D = 0.3 and tf = 0.015
                        // give 0.0027.
                        double Wy = waler.SteelProfile.Zx.Value.Value;
                        double thw = waler.SteelProfile.Tw.Value.Value;
                        double hw = waler.SteelProfile.D.Value.Value; 
                        double k1 = 2;
                        double Aw = thw * (hw - k1 * waler.SteelProfile.Tf.Value.Value);
                        double fyky = waler.SteelMaterial.StrengthByThickness[0].Strength.Value.Value;

                        // Both resistances take 0.95 of n profiles at fy / 1.15, the shear one
                        // also divided by √3.
                        double bendres = 0.95 * walerno * Wy * fyky / 1.15;
                        double shearres = 0.95 * walerno * Aw * fyky / Math.Sqrt(3) / 1.15;



                        // The projection is the cosine of the support's angle, 1 for struts.
                        double projection = Math.Cos(newtb.Angle.ToRadiant());
                        double Asloadperlength = projection * newtb.HorizontalSpacing.Value.Value;

                        // The demand is taken as w*L^2/10, with the spacing standing in for L. The
                        // shear is half the force. Among sections that pass, the lightest by W
                        // wins.
                        double mubase = Asloadperlength * newtb.UltimateForce.Value.Value / 10;


                        double loadPerLength = projection * newtb.UltimateForce.Value.Value / 2;


                        // Example for a tieback at 25° with spacing 2.5 and share 502: the moment
                        // demand is 0.906 * 2.5 * 502 / 10 ≈ 113.7 and the shear 0.906 * 502 / 2 ≈
                        // 227.5; both must be within the resistances.
                        if (mubase <= bendres && loadPerLength <= shearres)
                        {
                            if (selectedWalerSec != null)
                            {
                                // A lighter section replaces the current pick; an equal weight
                                // keeps the one met first.
                                if (waler.SteelProfile.W.Value.Value < selectedWalerSec.SteelProfile.W.Value.Value)
                                {
                                    selectedWalerSec = waler;
                                }

                            }
                            else
                            {
                                selectedWalerSec = waler;
                            }
                        }


                    }
                }
                else
                {
                    selectedWalerSec = null;
                }


                newtb.WalerSection = selectedWalerSec;

                // Supports are appended top to bottom, the order create relies on for its spacing
                // check.
                this._wz.Tiebacklist.Add(newtb);


                // update for next iteration
                h0 += Hsuple;
                // The next support is one Hs lower. Its tributary height starts from half a span
                // above it.
                zbase -= Hsuple;
                // The next support then adds its own thh to this half span.
                h = Hsuple/2;
            }



            // The toe depth depends on the support count, so it is recomputed after the list is
            // rebuilt.
            update("dtoe_rwall");


            RaisePropertyChanged(WzPropertyName);
            UpdatePreview();
        }

        /// <summary>
        /// Returns the horizontal total stress at elevation z. It is 0 above Ztop or when either
        /// soil is missing. The vertical stress uses dry weight, adds saturated weight below the
        /// water table, and includes the surcharge Q. K0 is taken from the soil at that depth, or
        /// from TypLateralThrustRatio when that is positive. Pore pressure is added back after the
        /// effective stress is scaled.
        /// </summary>
        private double lateralstress( double z)
        {

            double hstress = 0;
            double vstress = 0;
            double ztop = this._wz.Ztop_Rwall.Value.Value;
            // z1 is the depth below the top; points above the top return 0.
            double z1 = ztop - z;
            double z0 = 0;

            // Both soils must be set, even where only one layer is reached.
            if( this._wz.TopSoil_Rwall == null | this._wz.BottomSoil_Rwall == null )
            {
                return 0;
            }

            if (z1 >= 0)
            {
                // Water weighs 10 kN per cubic metre, converted to current units.
                double gammawater = UomSystem.Convert(new PhysicalUnitWeight(10.0),  UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
                gammawater = new PhysicalUnitWeight(gammawater).Value.Value;


                double gamd1 = this._wz.TopSoil_Rwall.UnitWeightGammaDry.Value.Value;
                double gams1 = this._wz.TopSoil_Rwall.UnitWeightGammaSat.Value.Value;

                double gamd2 = this._wz.BottomSoil_Rwall.UnitWeightGammaDry.Value.Value;
                double gams2 = this._wz.BottomSoil_Rwall.UnitWeightGammaSat.Value.Value;

                double zsoilchange = this._wz.ZSoilChange_Rwall.Value.Value;

                // z11 is the depth within the top soil, and z12 is the remainder within the bottom
                // soil. Example: Ztop = 0, change at -6, z = -8 gives z11 = 6 and z12 = 2.
                double z11 = ztop - Math.Max(zsoilchange, z);

                // z12 is zero while z stays above the soil change.
                double z12 = Math.Max(0, z1 - z11);




                double zwt = this._wz.Zwt_Rwall.Value.Value;

                // Example: Ztop 0, change at -6, z = -8, dry weights 18 and 19 and Q = 10 give 6 *
                // 18 + 2 * 19 + 10 = 156.
                vstress = z11 * gamd1 + z12 * gamd2 + this._wz.Q_Rwall.Value.Value;

                if (z<= zwt)
                {
                    // Below the table, the submerged part of each layer adds the difference
                    // between saturated and dry weight.
                    double z21 = Math.Max(0, zwt - Math.Max(zsoilchange, z));
                    // The submerged thickness is split between the layers the same way, using the
                    // water table as the upper bound.
                    double z22 = Math.Max(0, Math.Min(zwt, zsoilchange) - z);

                    // Continuing the example with the table at -7: z21 = 0 and z22 = 1, so a
                    // saturated weight of 20 in the bottom soil adds 1 and vstress becomes 157.
                    vstress += z21 * (gams1 - gamd1) + z22 * (gams2 - gamd2);



                    // Pore pressure: 10 * (-7 + 8) = 10 in the example.
                    z0 = gammawater * (zwt - z);
                }

                double ke;

                // A point exactly at the soil change takes the top soil's K0.
                if (z>= zsoilchange)
                {
                    ke = this._wz.TopSoil_Rwall.InitialStressK0nc.Value.Value;
                }
                else
                {
                    ke = this._wz.BottomSoil_Rwall.InitialStressK0nc.Value.Value;
                }

                if (this._wz.TypLateralThrustRatio.Value.Value > 0)
                {
                    ke = this._wz.TypLateralThrustRatio.Value.Value;
                }
                // Example: K0 = 0.5 gives 0.5 * (157 - 10) + 10 = 83.5.
                hstress = ke * (vstress-z0) + z0;
            }

            return hstress;
        }




        /// <summary>
        /// Builds the summary and the warning list, then asks the user to confirm. The project is
        /// created only on Yes. It returns whether it was created, which decides if the dialog
        /// closes.
        /// </summary>
        private bool create()
        {
            string tabstr = "\t";

            string resultstr = "";
            string wzname = "";

            bool createchosen = false;


            double[] xwalls = new double[2];
            xwalls[0] = this._wz.Xwall_Rwall.Value.Value;
            xwalls[1] = this._wz.Xwall2_Rwall.Value.Value;

            // The summary opens with the name of the active wizard.
            string summarystr = WizardsRes.wizardTiebackWall;

            if (this._wz.Wizard == RetainingWallWizardEnum.MULTILEVEL_STRUTTED_EXCAVATION)
            {
                summarystr = WizardsRes.wizardStruttedWall;
            }


            resultstr = summarystr;


            // The support count picks the summary line: several supports show the count, while one
            // or none use their own texts.
            int num = this._wz.Tiebacklist.Count;
            if (num > 1)
            {
                resultstr = resultstr + "\n " + WizardsRes.summary1multi + tabstr + num.ToString();

            }
            else
            if (num == 1)
            {
                resultstr = resultstr + "\n " + WizardsRes.summary1single;
            }
            else
            {
                resultstr = resultstr + "\n " + WizardsRes.summary1cantilever;
            }

            // This is the stage count shown to the user: two per support, plus two.
            int anstop = num * 2 + 2;


            // Example: two supports give 2 * 2 + 2 = 6 stages.
            resultstr = resultstr + "\n " + WizardsRes.summary2nostages + tabstr + anstop.ToString();

            string anomalies = "";
            // anomaliesnum numbers the warnings from 1 and decides whether the header appears.
            int anomaliesnum = 0;



            {
                // Water above the ground level gets its own warning.
                if (this._wz.Zwt_Rwall.Value.Value > this._wz.Ztop_Rwall.Value.Value)
                {
                    anomalies = anomalies + tabstr + ++anomaliesnum + ") " + tabstr + WizardsRes.anomWaterAbove + "\n";
                }


                // When water stands above the excavation level, pile walls are checked for gaps.
                if (this._wz.Zwt_Rwall.Value.Value > this._wz.Ztop_Rwall.Value.Value - this._wz.He_Rwall.Value.Value)
                {
                    bool permeableWallFlag = false;
                    // This check reads Section without a null check, so a section must have been
                    // chosen before creating.
                    if (this._wz.Section.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
                    {
                        if (this._wz.Section.ConcreteSectionType != ConcreteSectionTypeEnum.Solid)
                        {
                            // Piles spaced wider than their diameter leave gaps, so water flow
                            // through the wall is flagged.
                            if (this._wz.Section.ConcreteDiameter.Value.Value < this._wz.Section.ConcreteSpacing.Value.Value)
                            {
                                permeableWallFlag = true;
                            }
                        }
                    }
                    if (permeableWallFlag)
                    {
                        anomalies = anomalies + tabstr + ++anomaliesnum + ") " + tabstr + WizardsRes.anomPermeableWall + "\n";
                    }
                }
      
                // Dtoe is whatever the last update left, computed or typed.
                if (this._wz.Dtoe_Rwall.Value.Value < this.minimumEmbedment)
                {
                    anomalies = anomalies + tabstr + ++anomaliesnum + ") " + tabstr + WizardsRes.anomPoorEmbedment + " (D < " + this.minimumEmbedment.ToString() + " " + this.ul.Replace("[", "").Replace("]", "") + ")\n";
                }

                if (this._wz.He_Rwall.Value.Value > this.bigHgt)
                {
                    anomalies = anomalies + tabstr + ++anomaliesnum + ") " + tabstr + WizardsRes.anomBigExcavation + "> " + this.bigHgt.ToString() + " " + this.ul  + "\n";
                }

                if (_wz.Tiebacklist.Count > reasonable_no_of_anchors)
                {
                    anomalies = anomalies + tabstr + ++anomaliesnum + ") " + tabstr + WizardsRes.anomTooManyAnchors + "\n";
                }




                // Per-support checks run only when there are supports.
                if (this._wz.Tiebacklist.Count > 0)
                {
                    int inappropriateWalers = 0;
                    int exclb = 0;
                    int toocloseh = 0;
                    int excslen = 0;
                    // The strut slenderness warning uses a fixed 120, not MaxStrutSlenderness.
                    double maxslen = 120;
                    foreach (ParatiePlus.TransferObject.RetainingWallWizardTiebackData aab in this._wz.Tiebacklist)
                    {
                        if (this._wz.Wizard == RetainingWallWizardEnum.MULTILEVEL_TIEBACK_EXCAVATION)
                        {


                            // A tieback support with a single-profile waler is counted; a support
                            // without a waler is not.
                            if (aab.WalerSection != null)
                            {
                                if (aab.WalerSection.WalerSectionType != WalerSectionTypeEnum.CC)
                                {
                                    if (aab.WalerSection.WalerSectionType != WalerSectionTypeEnum.HH)
                                    {
                                        inappropriateWalers++;
                                    }
                                }
                            }

                            // A tieback bond length over 20 m is counted.
                            if (aab.BondLength.Value.Value > this.maxLbTFortieback)
                            {
                                exclb++;
                            }
                            

                        }

                        if (this._wz.Wizard == RetainingWallWizardEnum.MULTILEVEL_STRUTTED_EXCAVATION)
                        {
                            // A strut slenderness above 120 is counted.
                            if (aab.StrutSlenderness.Value.Value > maxslen)
                            {
                                excslen++;
                            }
                        }

                    }

                    // Each kind of warning adds a single line, however many supports it affects.
                    if(exclb > 0)
                    {
                        anomalies = anomalies + tabstr + ++anomaliesnum + ") " + tabstr + WizardsRes.anomExcessiveLB + "\n";
                    }
                    if (inappropriateWalers > 0)
                    {
                        anomalies = anomalies + tabstr + ++anomaliesnum + ") " + tabstr + WizardsRes.anomInappropriateWalersForTiebacks + "\n";
                    }

                    if (toocloseh > 0)
                    {
                        anomalies = anomalies + tabstr + ++anomaliesnum + ") " + tabstr + WizardsRes.anomTooTightHorizTiebacks + "\n";
                    }

                    if (excslen >0)
                    {
                        anomalies = anomalies + tabstr + ++anomaliesnum + ") " + tabstr + WizardsRes.anomExcessiveSlendernessForStruts + "\n";
                    }
                    

                    //checks

                    int toocloseV = 0;
                    if (this._wz.Tiebacklist.Count > 1)
                    {
                        for (int i = 1; i < this._wz.Tiebacklist.Count; i++)
                        {
                            // The list is ordered from top to bottom, so each gap is the previous
                            // Z minus the current Z.
                            if ((this._wz.Tiebacklist[i - 1].Z.Value.Value - this._wz.Tiebacklist[i].Z.Value.Value) < this.minimumVspacing)
                            {
                                // Example: supports at -1.5 and -2.5 are 1.0 apart, under the 1.5
                                // m limit, so one warning line appears.
                                toocloseV++;
                            }
                        }

                        if (toocloseV > 0)
                        {
                            anomalies = anomalies + tabstr + ++anomaliesnum + ") " + tabstr + WizardsRes.anomTooTightVertTiebacks + "\n";
                        }
                    }

                }

                // The warnings follow the summary under their own header.
                if (anomaliesnum > 0)
                {
                    resultstr = resultstr + "\n" + WizardsRes.anomaliesheader + "\n";
                    resultstr +=  anomalies;
                }

                if (resultstr.Length > 0)
                {
                    resultstr = resultstr + "\n\n " + WizardsRes.continuequestion;
                  

                    // The dialog title is the wizard name with underscores turned into spaces,
                    // e.g. MULTILEVEL TIEBACK EXCAVATION.
                    wzname = this._wz.Wizard.ToString().Replace("_", " ");
                    
                        if (MessageBox.Show(resultstr, wzname, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        // The project is built from _wz as it stands now; nothing is recomputed
                        // before the call.
                        ParatiePlus.Util.ServiceLocator.MainModelService.CreateDefaultRetainingWallProject(_wz);
                        createchosen = true;
                    }
                }

                return createchosen;
            }

        }

        #endregion
    }
}
