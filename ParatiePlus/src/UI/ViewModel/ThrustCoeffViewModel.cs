/*
 * Computes earth-pressure coefficients for a retaining wall under pseudo-static seismic loading
 * and shows them in a WPF dialog with two tabs. On the main tab, each input setter calls update().
 * That method derives the seismic angle θ from kh, kv and the submerged flags, then
 * calculate_kakp() fills the active, passive and averaged coefficients, and UpdateCanvas2()
 * redraws a scaled wall sketch that prints them. On the curve tab, each setter calls updateXY(),
 * which sweeps one chosen input along X, steps a second input to make a family of curves, and
 * refills an OxyPlot model from scratch. Some methods come from FormulasLibrary and others from
 * native routines in FortranSubs.dll, and the Include flags are shared by both tabs. Both update
 * paths reach into the view, so the view must be attached before any input changes, while the
 * selection commands only record a key in KpScelto.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommunityToolkit.Mvvm.Input;
using System.Runtime.InteropServices;
using System.IO;
using OxyPlot;
using OxyPlot.Axes;
using System.Windows;
using OxyPlot.Series;
using OxyPlot.Legends;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using ParatiePlus.UI.View;

using log4net;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Every input is a backing field paired with a public name constant. A setter that changes
    /// another field directly raises that field's notification by its constant, which keeps
    /// bindings in step without running a second setter and a second recomputation.
    /// </summary>
    public class ThrustCoeffViewModel : MvvmlightCompatViewModel
    {
        #region fields
        /// <summary>
        /// Only the command handlers write to this logger, each with one debug line naming the
        /// handler.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(ThrustCoeffViewModel));

        // plot with Kp Graphs
        PlotController plotController = new PlotController();
        //set the axis
        readonly LinearAxis _xAxis = new LinearAxis();
        /// <summary>
        /// Both axes are made once and kept in fields. updateXY changes their titles and ranges in
        /// place instead of building new axes, so the references added to PlotModelKpGraphs.Axes in
        /// the constructor stay the ones that are drawn.
        /// </summary>
        readonly LinearAxis _yAxis = new LinearAxis();

        // canvas padding
        private const double PaddingX = 90.0;
        /// <summary>
        /// Pixels reserved around the sketch: UpdateCanvas2 subtracts them from the canvas size
        /// before scaling and centres the drawing in what is left. PaddingX is also handed as a
        /// plain number to the Mononobe-Okabe formula calls and used as the height in chenliu, so
        /// changing it changes more than the layout.
        /// </summary>
        private const double PaddingZ = 30.0;
        /// <summary>
        /// Assigned only through View. update(), UpdateCanvas2(), updateXY() and the command
        /// handlers use it with no null check, so any setter that reaches them fails with a null
        /// reference until a view is attached.
        /// </summary>
        private ThrustCoeffView _view;

        public const string GammaSatPropertyName = "GammaSat";
        /// <summary>
        /// The default weights 21, 18 and 11 are converted between unit systems and rounded to
        /// integers, so the defaults are whole numbers in the active system.
        /// </summary>
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight _gammaSat = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(new Nullable<double>(Math.Round(ParatiePlusModel.Model.UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(new Nullable<double>(21)), ParatiePlusModel.Model.Environment.CurrentUomSystem, ParatiePlusModel.Model.UomSystemEnum.M_KN_S_K).Value)));
        /// <summary>
        /// The three unit weights are read only by the calctheta overloads, and only while the
        /// matching submerged flag is set; the pervious flag then picks the dry or the saturated
        /// weight to divide by the buoyant one. soubra and chenliu do not read these fields and
        /// build their factor from the numbers 21 and 11, so editing these weights leaves those two
        /// methods unchanged.
        /// </summary>
        public const string GammaDryPropertyName = "GammaDry";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight _gammaDry = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(new Nullable<double>(Math.Round(ParatiePlusModel.Model.UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(new Nullable<double>(18)), ParatiePlusModel.Model.Environment.CurrentUomSystem, ParatiePlusModel.Model.UomSystemEnum.M_KN_S_K).Value)));
        public const string GammaBuoyPropertyName = "GammaBuoy";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight _gammaBuoy = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(new Nullable<double>(Math.Round(ParatiePlusModel.Model.UomSystem.Convert(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight(new Nullable<double>(11)), ParatiePlusModel.Model.Environment.CurrentUomSystem, ParatiePlusModel.Model.UomSystemEnum.M_KN_S_K).Value)));
        public const string PhiPropertyName = "Phi";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _phi = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(30));

        public const string KvRemarkPropertyName = "KvRemark";
        private string _kvRemark = "";

        /// <summary>
        /// Phi, delta and beta start at the same values as their sliders (30°, 15° and 0°), so text
        /// boxes and sliders agree before the first edit. After that, only the slider setters copy
        /// their value into the angle; typing an angle does not move its slider.
        /// </summary>
        public const string PhiSliderPropertyName = "PhiSlider";
        private double _phiSlider = 30;

        public const string DeltaPropertyName = "Delta";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _delta = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(15));
        public const string DeltaSliderPropertyName = "DeltaSlider";
        private double _deltaSlider = 15;

        public const string BetaPropertyName = "Beta";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _beta = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(0));
        public const string BetaSliderPropertyName = "BetaSlider";
        private double _betaSlider = 0;

        public const string KhPropertyName = "Kh";
        /// <summary>
        /// At kh = 0.10 the default already excludes the Caquot method. calculate_kakp runs it only
        /// when kh is exactly 0, so Kp_Caquot stays at -1 and the sketch reports it as not
        /// available until kh is set to 0.
        /// </summary>
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _kh = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(0.10));

        public const string KvPropertyName = "Kv";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _kv = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(0.05));

        public const string UpDownPropertyName = "UpDown";
        /// <summary>
        /// No initial value: it stays null until the first update(), which writes "downward" or
        /// "upward" from the sign of kv.
        /// </summary>
        private string _upDown;

        public const string ThetaPropertyName = "Theta";
        /// <summary>
        /// Derived rather than entered. update() overwrites it with calctheta() every time it runs,
        /// and the Theta setter itself calls update(), so a value assigned through Theta is
        /// replaced within the same call.
        /// </summary>
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _theta = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(0));

        public const string IsSubmergedPropertyName = "IsSubmerged";
        private bool _isSubmerged;
        public const string IsPerviousPropertyName = "IsPervious";
        private bool _isPervious;

        public const string CallFromHelpYesPropertyName = "CallFromHelpYes";
        private bool _callFromHelpYes;

        /// <summary>
        /// The result fields from here down to Kp_ChenLiu are written by calculate_kakp. Their
        /// setters only store and notify and never call update(), so assigning one from outside
        /// neither redraws the sketch text nor changes the averaged Kp until the next
        /// recomputation.
        /// </summary>
        public const string KaPropertyName = "Ka";
        private double _ka = 0;
        public const string KaPplusPropertyName = "KaPplus";
        private double _kaPplus = 0;

        public const string KpPropertyName = "Kp";
        private double _kp = 0;
        public const string KpPplusPropertyName = "KpPplus";
        private double _kpPplus = 0;
        public const string Kp_formulaPropertyName = "Kp_formula";
        private string _kp_formula = "";
        public const string Kp_AveragedPropertyName = "Kp_Averaged";
        /// <summary>
        /// Rounded to three decimals by calculate_kakp. It is left at its previous value when no
        /// included method gives a positive coefficient, so it can describe an earlier set of
        /// inputs.
        /// </summary>
        private double _kp_Averaged = 0;
        public const string Kp_M_OPropertyName = "Kp_M_O";
        private double _kp_M_O = 0;
        public const string Kp_CaquotPropertyName = "Kp_Caquot";
        /// <summary>
        /// -1 is the sentinel for "not computed or not available". The averaging and plotting steps
        /// accept only positive values.
        /// </summary>
        private double _kp_Caquot = -1;
        public const string Kp_SoubraPropertyName = "Kp_Soubra";
        private double _kp_Soubra = -1;
        public const string Kp_ChenLiuPropertyName = "Kp_ChenLiu";
        private double _kp_ChenLiu = -1;

        public const string IsCanvasPropertyName = "IsCanvasLight";
        /// <summary>
        /// Picks the colour scheme of the sketch: a white background with dark strokes when true, a
        /// dark slate background with light strokes when false. Its setter calls update(), so
        /// toggling it also recomputes every coefficient before the redraw.
        /// </summary>
        private bool _isCanvasLight;

        //Kp Graphs
        public const string PhiMinPropertyName = "PhiMin";
        /// <summary>
        /// The curve-tab ranges and fixed values are separate from the main-tab inputs. Their
        /// setters call only updateXY(), so changing them never alters the coefficients or the
        /// sketch on the main tab.
        /// </summary>
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _phiMin = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(25));
        public const string PhiMaxPropertyName = "PhiMax";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _phiMax = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(45));
        public const string PhiValuePropertyName = "PhiValue";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _phiValue = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(30));
        public const string UsePhiAsXPropertyName = "UsePhiAsX";
        /// <summary>
        /// At start, phi is the X variable and δ/ø the series parameter, a pair that passes both
        /// selection checks in updateXY. Every other variable is then taken from its own Value
        /// field.
        /// </summary>
        private bool _usePhiAsX = true;
        public const string UsePhiAsConstantPropertyName = "UsePhiAsConstant";
        private bool _usePhiAsConstant = false;

        public const string DeltaRatioMinPropertyName = "DeltaRatioMin";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _deltaRatioMin = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(0));
        public const string DeltaRatioMaxPropertyName = "DeltaRatioMax";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _deltaRatioMax = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(1));
        public const string DeltaRatioValuePropertyName = "DeltaRatioValue";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _deltaRatioValue = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(0.5));
        public const string UseDeltaRatioAsXPropertyName = "UseDeltaRatioAsX";
        private bool _useDeltaRatioAsX = false;
        public const string UseDeltaRatioAsConstantPropertyName = "UseDeltaRatioAsConstant";
        private bool _useDeltaRatioAsConstant = true;

        public const string BetaMinPropertyName = "BetaMin";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _betaMin = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(-10));
        public const string BetaMaxPropertyName = "BetaMax";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _betaMax = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(10));
        public const string BetaValuePropertyName = "BetaValue";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _betaValue = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(30));
        public const string UseBetaAsXPropertyName = "UseBetaAsX";
        private bool _useBetaAsX = false;
        public const string UseBetaAsConstantPropertyName = "UseBetaAsConstant";
        private bool _useBetaAsConstant = false;

        public const string KhMinPropertyName = "KhMin";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _khMin = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(0));
        public const string KhMaxPropertyName = "KhMax";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _khMax = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(0.7));
        public const string KhValuePropertyName = "KhValue";
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _khValue = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(0.15));
        public const string UseKhAsXPropertyName = "UseKhAsX";
        private bool _useKhAsX = false;
        public const string UseKhAsConstantPropertyName = "UseKhAsConstant";
        private bool _useKhAsConstant = false;

        public const string KvKhRatioPropertyName = "KvKhRatio";
        /// <summary>
        /// On the curve tab, kv is always kh times this ratio. The default 0 therefore gives kv = 0
        /// for every point, whatever kh is.
        /// </summary>
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _kvKhRatio = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(0));
        public const string IsSubmergedXYPropertyName = "IsSubmergedXY";
        /// <summary>
        /// Curve-tab counterparts of IsSubmerged and IsPervious. Both reach the per-point
        /// calctheta, and the submerged flag also goes to soubra and chenliu.
        /// </summary>
        private bool _isSubmergedXY;
        public const string IsPerviousXYPropertyName = "IsPerviousXY";
        private bool _isPerviousXY;

        public const string IncludeKa_M_OPropertyName = "IncludeKa_M_O";
        /// <summary>
        /// Only the Lancellotta flag starts true, so at first both the averaged Kp and the curve
        /// plot use that single method.
        /// </summary>
        private bool _includeKa_M_O = false;
        public const string IncludeKp_M_OPropertyName = "IncludeKp_M_O";
        private bool _includeKp_M_O = false;
        public const string IncludeKp_LancellottaPropertyName = "IncludeKp_Lancellotta";
        private bool _includeKp_Lancellotta = true;
        public const string IncludeKp_SoubraPropertyName = "IncludeKp_Soubra";
        private bool _includeKp_Soubra = false;
        public const string IncludeKp_ChenLiuPropertyName = "IncludeKp_ChenLiu";
        private bool _includeKp_ChenLiu = false;
        public const string IncludeKp_CaquotPropertyName = "IncludeKp_Caquot";
        private bool _includeKp_Caquot = false;

        public const string AvailableLegendPosPropertyName = "AvailableLegendPos";
        /// <summary>
        /// Empty until first read; the getter fills it.
        /// </summary>
        private List<XYplotsViewModel.AvailableLegendOptions> _availableLegendPos = new List<XYplotsViewModel.AvailableLegendOptions>();
        public const string LegendPosPropertyName = "LegendPos";
        private XYplotsViewModel.AvailableLegendOptions _legendPos = XYplotsViewModel.AvailableLegendOptions.IN_SIDE;

        /// <summary>
        /// ALL_KP and NONE exist only as selection values. The curve loop builds its list from the
        /// Include flags, never from these two.
        /// </summary>
        public enum AvailableThrustRatios
        {
            KP_LANCELLOTTA, KP_M_O, KP_CAQUOT, KP_SOUBRA, KP_CHENLIU,
            KA_M_O, ALL_KP,
            NONE
        }

        /// <summary>
        /// Names which input a sweep variable stands for. UNDEFINED means no variable was chosen,
        /// and updateXY returns with a warning before its loops in that case.
        /// </summary>
        private enum VARXY
        {
            UNDEFINED, PHI, DELTARATIO, BETA, KH
        }

        public const string AvailableThrustRatioListPropertyName = "AvailableThrustRatioList";
        private List<AvailableThrustRatios> _availableThrustRatioList = new List<AvailableThrustRatios>();
        public const string SelectedThrustRatioPropertyName = "SelectedThrustRatio";
        private AvailableThrustRatios _selectedThrustRatio = AvailableThrustRatios.KP_LANCELLOTTA;

        /// <summary>
        /// These are native routines in FortranSubs.dll. Every argument goes by reference, as a
        /// Fortran calling convention expects, and WBUTEE returns its result through _kp_Caquot and
        /// ierr.
        /// </summary>
        [DllImport("FortranSubs.dll", EntryPoint = "WBUTEE")]
        public static extern void WBUTEE(ref double delta_on_phi, ref double beta_on_phi, ref double m_dPhi, ref int m_nMethod, ref double _kp_Caquot, ref int ierr);

        /// <summary>
        /// Returns the coefficient directly. soubra passes phi, delta and beta in radians, and
        /// passes the seismic term already divided by 1 + kv.
        /// </summary>
        [DllImport("FortranSubs.dll", EntryPoint = "BSOUBRA")]
        public static extern double BSOUBRA(ref double phi, ref double effah, ref double delta, ref double beta);

        /// <summary>
        /// Returns the coefficient directly. chenliu passes phi in degrees, while beta and delta go
        /// in as ratios to phi.
        /// </summary>
        [DllImport("FortranSubs.dll", EntryPoint = "KPG_MIN")]
        public static extern double KPG_MIN(ref double alfa_grad, ref double phi_grad, ref double betaphi, ref double deltaphi, ref double kh, ref double rk, ref double rho_grad_npg, ref double psi_grad_npg, ref double lambda);

        /// <summary>
        /// Each command field stays null until its property is first read. The property then
        /// creates the RelayCommand and keeps returning that same instance.
        /// </summary>
        private RelayCommand _OkCommand;
        private RelayCommand _takeScreenshotCommand;
        private RelayCommand _KpSceltoSettingKp;
        private RelayCommand _KpSceltoSettingKpMo;
        private RelayCommand _KpSceltoSettingKpCk;
        private RelayCommand _KpSceltoSettingKpSoubra;
        private RelayCommand _KpSceltoSettingKpChenLiu;

        #endregion

        #region constructors

        /// <summary>
        /// Builds the view model
        /// </summary>
        public ThrustCoeffViewModel()
        {
            // oxygraph - sono qua piazzati / preparati solo alcuni settaggi
            PlotModelKpGraphs = new PlotModel();
            PlotModelKpGraphs.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            // These margins hold only until the first updateXY, which sets its own border and
            // margins on every rebuild.
            PlotModelKpGraphs.PlotMargins = new OxyThickness(10, 10, 10, 10);
            //clear the axis collection and set title properties before adding
            PlotModelKpGraphs.Axes.Clear();
            // updateXY rewrites these titles: the bottom one becomes the swept variable's name and
            // the left one the coefficient title. The controller is not attached to a plot view
            // here, because no view exists yet; updateXY attaches it.
            AddAxisToPlotModel(_xAxis, AxisPosition.Bottom, "X", PlotModelKpGraphs);
            AddAxisToPlotModel(_yAxis, AxisPosition.Left, "K", PlotModelKpGraphs);
            //With the PlotController, you can create mouse, keyboard  or touch event mappings using the plot commands
            plotController.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);
        }

        public void Init()
        {
        }
        #endregion

        /// <summary>
        /// Write-only. Attaching the view runs update() at once, so the coefficients and the sketch
        /// are filled as soon as the view is set. updateXY is not called here, so the curve plot
        /// stays empty until a curve-tab input or an Include flag changes.
        /// </summary>
        public ThrustCoeffView View
        {
            set
            {
                _view = value;
                update();
            }
        }

        /// <summary>
        /// A unit weight moves only θ, and only while the soil is submerged. The call to update()
        /// still recomputes every coefficient and redraws the sketch.
        /// </summary>
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight GammaSat
        {
            get { return _gammaSat; }
            set
            {
                Set(GammaSatPropertyName, ref _gammaSat, value, true);
                update();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight GammaDry
        {
            get { return _gammaDry; }
            set
            {
                Set(GammaDryPropertyName, ref _gammaDry, value, true);
                update();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalUnitWeight GammaBuoy
        {
            get { return _gammaBuoy; }
            set
            {
                Set(GammaBuoyPropertyName, ref _gammaBuoy, value, true);
                update();
            }
        }
        /// <summary>
        /// Only Delta and DeltaSlider clamp delta to phi. Lowering phi here leaves delta and
        /// PhiSlider as they were, so delta can exceed phi until delta is entered again.
        /// </summary>
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle Phi
        {
            get { return _phi; }
            set
            {
                Set(PhiPropertyName, ref _phi, value, true);
                update();
            }
        }
        /// <summary>
        /// Any value set here lasts only until the update() that follows, which rebuilds the remark
        /// from the sign of kv.
        /// </summary>
        public string KvRemark
        {
            get { return _kvRemark; }
            set
            {
                Set(KvRemarkPropertyName, ref _kvRemark, value, true);
                update();
            }
        }
        public double PhiSlider
        {
            get { return _phiSlider; }
            set
            {
                Set(PhiSliderPropertyName, ref _phiSlider, value, true);
                // The angle field is written directly, bypassing the Phi setter. Going through the
                // setter would run update() a second time.
                _phi = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(_phiSlider));
                RaisePropertyChanged(PhiPropertyName);
                update();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle Delta
        {
            get { return _delta; }
            set
            {
                Set(DeltaPropertyName, ref _delta, value, true);
                // The clamp runs after Set has stored the entered value, which is why the change
                // is raised a second time below. With phi = 30, entering 40 leaves delta at 30 and
                // entering 10 keeps 10. DeltaSlider is not moved by this setter.
                _delta = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(Math.Min(_delta.Value.Value, _phi.Value.Value)));
                RaisePropertyChanged(DeltaPropertyName);
                update();
            }
        }
        public double DeltaSlider
        {
            get { return _deltaSlider; }
            set
            {
                Set(DeltaSliderPropertyName, ref _deltaSlider, value, true);
                // The slider value is clamped to the current phi after being stored. For example,
                // phi = 30 and a slider value of 35 give delta = 30.
                _deltaSlider = Math.Min(_deltaSlider, _phi.Value.Value);
                _delta = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(_deltaSlider));
                RaisePropertyChanged(DeltaPropertyName);
                update();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle Beta
        {
            get { return _beta; }
            set
            {
                Set(BetaPropertyName, ref _beta, value, true);
                update();
            }
        }
        public double BetaSlider
        {
            get { return _betaSlider; }
            set
            {
                Set(BetaSliderPropertyName, ref _betaSlider, value, true);
                // This bypasses the Beta setter for the same reason as PhiSlider: one update() per
                // slider move.
                _beta = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(_betaSlider));
                RaisePropertyChanged(BetaPropertyName);
                update();
            }
        }
        /// <summary>
        /// kh feeds θ and also decides whether the Caquot value is computed at all, which happens
        /// only when kh is exactly 0.
        /// </summary>
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure Kh
        {
            get { return _kh; }
            set
            {
                Set(KhPropertyName, ref _kh, value, true);
                update();
            }
        }
        /// <summary>
        /// The sign of kv selects the remark text, the up/down word and the direction of the
        /// vertical arrow in the sketch. Its value also scales the Pplus results through 1 + kv.
        /// </summary>
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure Kv
        {
            get { return _kv; }
            set
            {
                Set(KvPropertyName, ref _kv, value, true);
                update();
            }
        }
        /// <summary>
        /// As with Theta, a value set here is replaced at once by the update() it calls, which
        /// rebuilds the word from kv.
        /// </summary>
        public string UpDown
        {
            get { return _upDown; }
            set
            {
                Set(UpDownPropertyName, ref _upDown, value, true);
                update();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle Theta
        {
            get { return _theta; }
            set
            {
                Set(ThetaPropertyName, ref _theta, value, true);
                update();
            }
        }
        /// <summary>
        /// Besides changing θ, this flag decides in update() whether the unit-weight group and the
        /// dynamic-behaviour checkbox are shown.
        /// </summary>
        public bool IsSubmerged
        {
            get { return _isSubmerged; }
            set
            {
                Set(IsSubmergedPropertyName, ref _isSubmerged, value, true);
                update();
            }
        }
        public bool IsPervious
        {
            get { return _isPervious; }
            set
            {
                Set(IsPerviousPropertyName, ref _isPervious, value, true);
                update();
            }
        }
        /// <summary>
        /// Stored and announced only; no recomputation follows.
        /// </summary>
        public bool CallFromHelpYes
        {
            get { return _callFromHelpYes; }
            set
            {
                Set(CallFromHelpYesPropertyName, ref _callFromHelpYes, value, true);
            }
        }
        public double Ka
        {
            get { return _ka; }
            set
            {
                Set(KaPropertyName, ref _ka, value, true);
            }
        }
        public double KaPplus
        {
            get { return _kaPplus; }
            set
            {
                Set(KaPplusPropertyName, ref _kaPplus, value, true);
            }
        }
        public double Kp
        {
            get { return _kp; }
            set
            {
                Set(KpPropertyName, ref _kp, value, true);
            }
        }
        public double KpPplus
        {
            get { return _kpPplus; }
            set
            {
                Set(KpPplusPropertyName, ref _kpPplus, value, true);
            }
        }
        public string Kp_formula
        {
            get { return _kp_formula; }
            set
            {
                Set(Kp_formulaPropertyName, ref _kp_formula, value, true);
            }
        }
        public double Kp_Averaged
        {
            get { return _kp_Averaged; }
            set
            {
                Set(Kp_AveragedPropertyName, ref _kp_Averaged, value, true);
            }
        }
        public double Kp_M_O
        {
            get { return _kp_M_O; }
            set
            {
                Set(Kp_M_OPropertyName, ref _kp_M_O, value, true);
            }
        }
        public double Kp_Caquot
        {
            get { return _kp_Caquot; }
            set
            {
                Set(Kp_CaquotPropertyName, ref _kp_Caquot, value, true);
            }
        }
        public double Kp_Soubra
        {
            get { return _kp_Soubra; }
            set
            {
                Set(Kp_SoubraPropertyName, ref _kp_Soubra, value, true);
            }
        }
        public double Kp_ChenLiu
        {
            get { return _kp_ChenLiu; }
            set
            {
                Set(Kp_ChenLiuPropertyName, ref _kp_ChenLiu, value, true);
            }
        }
        public bool IsCanvasLight
        {
            get { return _isCanvasLight; }
            set
            {
                Set(IsCanvasPropertyName, ref _isCanvasLight, value, true);
                update();
            }
        }

        // to choose and save the kp used by wall
        public string KpScelto { get; set; }

        /// <summary>
        /// Created once in the constructor and never replaced. updateXY clears and refills its
        /// legends, series and annotations, and the screenshot command copies this same instance,
        /// so a binding to it stays valid.
        /// </summary>
        public PlotModel PlotModelKpGraphs { get; set; }

        //KpGraphs
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle PhiMin
        {
            get { return _phiMin; }
            set
            {
                Set(PhiMinPropertyName, ref _phiMin, value, true);
                updateXY();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle PhiMax
        {
            get { return _phiMax; }
            set
            {
                Set(PhiMaxPropertyName, ref _phiMax, value, true);
                updateXY();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle PhiValue
        {
            get { return _phiValue; }
            set
            {
                Set(PhiValuePropertyName, ref _phiValue, value, true);
                updateXY();
            }
        }
        public bool UsePhiAsX
        {
            get { return _usePhiAsX; }
            set
            {
                Set(UsePhiAsXPropertyName, ref _usePhiAsX, value, true);
                // At most one variable can be the X axis, and X and the series parameter cannot be
                // the same variable. Fields are cleared directly with a raised notification, so
                // the other setters, each of which would call updateXY(), are not re-entered.
                if (_usePhiAsX)
                {
                    _usePhiAsConstant = false;
                    RaisePropertyChanged(UsePhiAsConstantPropertyName);
                    _useDeltaRatioAsX = false;
                    RaisePropertyChanged(UseDeltaRatioAsXPropertyName);
                    _useBetaAsX = false;
                    RaisePropertyChanged(UseBetaAsXPropertyName);
                    _useKhAsX = false;
                    RaisePropertyChanged(UseKhAsXPropertyName);
                }
                // updateXY also runs when the flag is cleared, so unticking the only X variable
                // ends in the no-selection warning and an empty plot.
                updateXY();
            }
        }
        public bool UsePhiAsConstant
        {
            get { return _usePhiAsConstant; }
            set
            {
                Set(UsePhiAsConstantPropertyName, ref _usePhiAsConstant, value, true);
                // At most one variable can be the series parameter. A variable that is neither X
                // nor the series parameter is taken from its fixed "Value" input.
                if (_usePhiAsConstant)
                {
                    _usePhiAsX = false;
                    RaisePropertyChanged(UsePhiAsXPropertyName);
                    _useDeltaRatioAsConstant = false;
                    RaisePropertyChanged(UseDeltaRatioAsConstantPropertyName);
                    _useBetaAsConstant = false;
                    RaisePropertyChanged(UseBetaAsConstantPropertyName);
                    _useKhAsConstant = false;
                    RaisePropertyChanged(UseKhAsConstantPropertyName);
                }
                // Clearing the only series parameter leaves pas_y at 0, and updateXY stops with
                // the same warning.
                updateXY();
            }
        }
        /// <summary>
        /// On the curve tab δ is computed as phi times this ratio, so a ratio of 1 gives δ equal to
        /// phi. Unlike on the main tab, nothing clamps that product to phi.
        /// </summary>
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure DeltaRatioMin
        {
            get { return _deltaRatioMin; }
            set
            {
                Set(DeltaRatioMinPropertyName, ref _deltaRatioMin, value, true);
                updateXY();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure DeltaRatioMax
        {
            get { return _deltaRatioMax; }
            set
            {
                Set(DeltaRatioMaxPropertyName, ref _deltaRatioMax, value, true);
                updateXY();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure DeltaRatioValue
        {
            get { return _deltaRatioValue; }
            set
            {
                Set(DeltaRatioValuePropertyName, ref _deltaRatioValue, value, true);
                updateXY();
            }
        }
        public bool UseDeltaRatioAsX
        {
            get { return _useDeltaRatioAsX; }
            set
            {
                Set(UseDeltaRatioAsXPropertyName, ref _useDeltaRatioAsX, value, true);
                if (_useDeltaRatioAsX)
                {
                    _useDeltaRatioAsConstant = false;
                    RaisePropertyChanged(UseDeltaRatioAsConstantPropertyName);
                    _usePhiAsX = false;
                    RaisePropertyChanged(UsePhiAsXPropertyName);
                    _useBetaAsX = false;
                    RaisePropertyChanged(UseBetaAsXPropertyName);
                    _useKhAsX = false;
                    RaisePropertyChanged(UseKhAsXPropertyName);
                }
                updateXY();
            }
        }
        public bool UseDeltaRatioAsConstant
        {
            get { return _useDeltaRatioAsConstant; }
            set
            {
                Set(UseDeltaRatioAsConstantPropertyName, ref _useDeltaRatioAsConstant, value, true);
                if (_useDeltaRatioAsConstant)
                {
                    _useDeltaRatioAsX = false;
                    RaisePropertyChanged(UseDeltaRatioAsXPropertyName);
                    _usePhiAsConstant = false;
                    RaisePropertyChanged(UsePhiAsConstantPropertyName);
                    _useBetaAsConstant = false;
                    RaisePropertyChanged(UseBetaAsConstantPropertyName);
                    _useKhAsConstant = false;
                    RaisePropertyChanged(UseKhAsConstantPropertyName);
                }
                updateXY();
            }
        }
        /// <summary>
        /// Integer steps add exactly in floating point, so with the defaults -10 to 10 and step 1,
        /// beta on X gives exactly 21 points per series.
        /// </summary>
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle BetaMin
        {
            get { return _betaMin; }
            set
            {
                Set(BetaMinPropertyName, ref _betaMin, value, true);
                updateXY();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle BetaMax
        {
            get { return _betaMax; }
            set
            {
                Set(BetaMaxPropertyName, ref _betaMax, value, true);
                updateXY();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle BetaValue
        {
            get { return _betaValue; }
            set
            {
                Set(BetaValuePropertyName, ref _betaValue, value, true);
                updateXY();
            }
        }
        public bool UseBetaAsX
        {
            get { return _useBetaAsX; }
            set
            {
                Set(UseBetaAsXPropertyName, ref _useBetaAsX, value, true);
                if (_useBetaAsX)
                {
                    _useBetaAsConstant = false;
                    RaisePropertyChanged(UseBetaAsConstantPropertyName);
                    _usePhiAsX = false;
                    RaisePropertyChanged(UsePhiAsXPropertyName);
                    _useDeltaRatioAsX = false;
                    RaisePropertyChanged(UseDeltaRatioAsXPropertyName);
                    _useKhAsX = false;
                    RaisePropertyChanged(UseKhAsXPropertyName);
                }
                updateXY();
            }
        }
        public bool UseBetaAsConstant
        {
            get { return _useBetaAsConstant; }
            set
            {
                Set(UseBetaAsConstantPropertyName, ref _useBetaAsConstant, value, true);
                if (_useBetaAsConstant)
                {
                    _useBetaAsX = false;
                    RaisePropertyChanged(UseBetaAsXPropertyName);
                    _usePhiAsConstant = false;
                    RaisePropertyChanged(UsePhiAsConstantPropertyName);
                    _useDeltaRatioAsConstant = false;
                    RaisePropertyChanged(UseDeltaRatioAsConstantPropertyName);
                    _useKhAsConstant = false;
                    RaisePropertyChanged(UseKhAsConstantPropertyName);
                }
                updateXY();
            }
        }
        /// <summary>
        /// With kh on X from a min of 0, only the first point has kh exactly 0; later points are
        /// sums of 0.05. A Caquot curve therefore gets at most that one point.
        /// </summary>
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure KhMin
        {
            get { return _khMin; }
            set
            {
                Set(KhMinPropertyName, ref _khMin, value, true);
                updateXY();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure KhMax
        {
            get { return _khMax; }
            set
            {
                Set(KhMaxPropertyName, ref _khMax, value, true);
                updateXY();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure KhValue
        {
            get { return _khValue; }
            set
            {
                Set(KhValuePropertyName, ref _khValue, value, true);
                updateXY();
            }
        }
        public bool UseKhAsX
        {
            get { return _useKhAsX; }
            set
            {
                Set(UseKhAsXPropertyName, ref _useKhAsX, value, true);
                if (_useKhAsX)
                {
                    _useKhAsConstant = false;
                    RaisePropertyChanged(UseKhAsConstantPropertyName);
                    _usePhiAsX = false;
                    RaisePropertyChanged(UsePhiAsXPropertyName);
                    _useDeltaRatioAsX = false;
                    RaisePropertyChanged(UseDeltaRatioAsXPropertyName);
                    _useBetaAsX = false;
                    RaisePropertyChanged(UseBetaAsXPropertyName);
                }
                updateXY();
            }
        }
        public bool UseKhAsConstant
        {
            get { return _useKhAsConstant; }
            set
            {
                Set(UseKhAsConstantPropertyName, ref _useKhAsConstant, value, true);
                if (_useKhAsConstant)
                {
                    _useKhAsX = false;
                    RaisePropertyChanged(UseKhAsXPropertyName);
                    _usePhiAsConstant = false;
                    RaisePropertyChanged(UsePhiAsConstantPropertyName);
                    _useDeltaRatioAsConstant = false;
                    RaisePropertyChanged(UseDeltaRatioAsConstantPropertyName);
                    _useBetaAsConstant = false;
                    RaisePropertyChanged(UseBetaAsConstantPropertyName);
                }
                updateXY();
            }
        }
        public ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure KvKhRatio
        {
            get { return _kvKhRatio; }
            set
            {
                Set(KvKhRatioPropertyName, ref _kvKhRatio, value, true);
                updateXY();
            }
        }
        public bool IsSubmergedXY
        {
            get { return _isSubmergedXY; }
            set
            {
                Set(IsSubmergedXYPropertyName, ref _isSubmergedXY, value, true);
                updateXY();
            }
        }
        public bool IsPerviousXY
        {
            get { return _isPerviousXY; }
            set
            {
                Set(IsPerviousXYPropertyName, ref _isPerviousXY, value, true);
                updateXY();
            }
        }

        /// <summary>
        /// Ka is a curve option only and never enters the averaged Kp. That is why this setter,
        /// unlike the Kp flags below, calls only updateXY().
        /// </summary>
        public bool IncludeKa_M_O
        {
            get { return _includeKa_M_O; }
            set
            {
                Set(IncludeKa_M_OPropertyName, ref _includeKa_M_O, value, true);
                updateXY();
            }
        }
        public bool IncludeKp_M_O
        {
            get { return _includeKp_M_O; }
            set
            {
                Set(IncludeKp_M_OPropertyName, ref _includeKp_M_O, value, true);
                // The Kp flags pick the curves of the plot and also decide which methods enter the
                // averaged Kp on the main tab, so both are redrawn.
                update();
                updateXY();
            }
        }
        public bool IncludeKp_Lancellotta
        {
            get { return _includeKp_Lancellotta; }
            set
            {
                Set(IncludeKp_LancellottaPropertyName, ref _includeKp_Lancellotta, value, true);
                update();
                updateXY();
            }
        }
        public bool IncludeKp_Soubra
        {
            get { return _includeKp_Soubra; }
            set
            {
                Set(IncludeKp_SoubraPropertyName, ref _includeKp_Soubra, value, true);
                update();
                updateXY();
            }
        }
        public bool IncludeKp_ChenLiu
        {
            get { return _includeKp_ChenLiu; }
            set
            {
                Set(IncludeKp_ChenLiuPropertyName, ref _includeKp_ChenLiu, value, true);
                update();
                updateXY();
            }
        }
        public bool IncludeKp_Caquot
        {
            get { return _includeKp_Caquot; }
            set
            {
                Set(IncludeKp_CaquotPropertyName, ref _includeKp_Caquot, value, true);
                update();
                updateXY();
            }
        }
        public List<XYplotsViewModel.AvailableLegendOptions> AvailableLegendPos
        {
            get
            {
                // The list is filled on first read, so the binding always gets the full set of
                // options.
                if (_availableLegendPos.Count <= 0)
                {
                    _availableLegendPos.Add(XYplotsViewModel.AvailableLegendOptions.OUT_SIDE);
                    _availableLegendPos.Add(XYplotsViewModel.AvailableLegendOptions.OUT_TOP);
                    _availableLegendPos.Add(XYplotsViewModel.AvailableLegendOptions.OUT_BOTTOM);
                    _availableLegendPos.Add(XYplotsViewModel.AvailableLegendOptions.IN_SIDE);
                    _availableLegendPos.Add(XYplotsViewModel.AvailableLegendOptions.IN_TOP);
                    _availableLegendPos.Add(XYplotsViewModel.AvailableLegendOptions.IN_BOTTOM);
                    _availableLegendPos.Add(XYplotsViewModel.AvailableLegendOptions.NONE);
                }
                return _availableLegendPos;
            }
            set
            {
                Set(AvailableLegendPosPropertyName, ref _availableLegendPos, value, false);
            }
        }
        public XYplotsViewModel.AvailableLegendOptions LegendPos
        {
            get { return _legendPos; }
            set
            {
                Set(LegendPosPropertyName, ref _legendPos, value, true);
                updateXY();
            }
        }
        /// <summary>
        /// Filled on first read, like the legend list. NONE is not added, so it cannot be picked
        /// from this list even though the enum has it.
        /// </summary>
        public List<AvailableThrustRatios> AvailableThrustRatioList
        {
            get
            {
                if (_availableThrustRatioList.Count <= 0)
                {
                    _availableThrustRatioList.Add(AvailableThrustRatios.KP_LANCELLOTTA);
                    _availableThrustRatioList.Add(AvailableThrustRatios.KP_M_O);
                    _availableThrustRatioList.Add(AvailableThrustRatios.KP_CAQUOT);
                    _availableThrustRatioList.Add(AvailableThrustRatios.KP_SOUBRA);
                    _availableThrustRatioList.Add(AvailableThrustRatios.KP_CHENLIU);
                    _availableThrustRatioList.Add(AvailableThrustRatios.KA_M_O);
                    _availableThrustRatioList.Add(AvailableThrustRatios.ALL_KP);
                }
                return _availableThrustRatioList;
            }
            set
            {
                Set(AvailableThrustRatioListPropertyName, ref _availableThrustRatioList, value, false);
            }
        }
        public AvailableThrustRatios SelectedThrustRatio
        {
            get { return _selectedThrustRatio; }
            set
            {
                Set(SelectedThrustRatioPropertyName, ref _selectedThrustRatio, value, true);
                updateXY();
            }
        }

        /// <summary>
        /// Every command property follows this pattern: the command is created on first read and
        /// the cached instance is returned afterwards, so bindings get the same object each time.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _OkCommand
                    ?? (_OkCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Closing the view resets nothing, so KpScelto and the computed values stay readable on
        /// this instance afterwards.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            _view.Close();
        }

        // TakeScreenshotCommand is used for Bitmap Drawing to clipboard
        // and to take a screenshot of the plot area. 
        public RelayCommand TakeScreenshotCommand
        {
            get
            {
                return _takeScreenshotCommand
                    ?? (_takeScreenshotCommand = new RelayCommand(ExecuteTakeScreenshotCommand));
            }
        }

        private void ExecuteTakeScreenshotCommand()
        {
            // On the sketch tab the canvas is saved as a JPEG in the current working directory,
            // overwriting any earlier file. On the curve tab the plot goes to the clipboard.
            if (_view.TabControl_KaKp.SelectedItem == _view.TbKaKp)
            {
                FileStream fs = null;
                try
                {
                    // The capture reads the canvas as the last UpdateCanvas2 left it, so it shows
                    // the inputs of the last recomputation.
                    byte[] buffer = ParatiePlus.Util.ServiceLocator.GraphicService.GetJpgImage(_view.PreviewCanvas, 1.0, 90, true);
                    fs = new FileStream("SCREENSHOT.jpg", FileMode.Create, FileAccess.ReadWrite);
                    using (var writer = new BinaryWriter(fs))
                    {
                        // After this point the writer owns the stream and closes it. Clearing fs
                        // keeps the finally block from closing it a second time. fs is closed
                        // there only if the writer was never created.
                        fs = null;
                        writer.Write(buffer);
                    }
                }
                finally
                {
                    if (fs != null)
                        fs.Close();
                }
            }
            else if (_view.TabControl_KaKp.SelectedItem == _view.TbKpGraphs)
            {
                //Clipboard copy
                ParatiePlus.Util.OxyUtils.OxyC_CopyToClipboard(this.PlotModelKpGraphs, _view.PlotViewKpGraphs);
            }

        }

        // Functions to select one of the Kp formula in order to use them in the wall window
        public RelayCommand KpSceltoSettingKp
        {
            get
            {
                return _KpSceltoSettingKp
                    ?? (_KpSceltoSettingKp = new RelayCommand(ExecuteKpSceltoSettingKp));
            }
        }
        private void ExecuteKpSceltoSettingKp()
        {
            logger.Debug("ExecuteKpSceltoSettingKp");
            // The chosen method is stored as a string key. Lancellotta uses "Kp", and the others
            // use the literals below.
            this.KpScelto = KpPropertyName;
        }
        public RelayCommand KpSceltoSettingKpMo
        {
            get
            {
                return _KpSceltoSettingKpMo
                    ?? (_KpSceltoSettingKpMo = new RelayCommand(ExecuteKpSceltoSettingKpMo));
            }
        }
        /// <summary>
        /// As with the other selection commands, this only stores a key. It neither recomputes nor
        /// checks that the chosen coefficient is positive, so a method reported as -1 can still be
        /// chosen.
        /// </summary>
        private void ExecuteKpSceltoSettingKpMo()
        {
            logger.Debug("ExecuteKpSceltoSettingKpMo");
            this.KpScelto = "KpMo";
        }
        public RelayCommand KpSceltoSettingKpCk
        {
            get
            {
                return _KpSceltoSettingKpCk
                    ?? (_KpSceltoSettingKpCk = new RelayCommand(ExecuteKpSceltoSettingKpCk));
            }
        }
        private void ExecuteKpSceltoSettingKpCk()
        {
            logger.Debug("ExecuteKpSceltoSettingKpCk");
            this.KpScelto = "KpCk";
        }
        public RelayCommand KpSceltoSettingKpSoubra
        {
            get
            {
                return _KpSceltoSettingKpSoubra
                    ?? (_KpSceltoSettingKpSoubra = new RelayCommand(ExecuteKpSceltoSettingKpSoubra));
            }
        }
        private void ExecuteKpSceltoSettingKpSoubra()
        {
            logger.Debug("ExecuteKpSceltoSettingKpSoubra");
            this.KpScelto = "KpSoubra";
        }
        public RelayCommand KpSceltoSettingKpChenLiu
        {
            get
            {
                return _KpSceltoSettingKpChenLiu
                    ?? (_KpSceltoSettingKpChenLiu = new RelayCommand(ExecuteKpSceltoSettingKpChenLiu));
            }
        }
        private void ExecuteKpSceltoSettingKpChenLiu()
        {
            logger.Debug("ExecuteKpSceltoSettingKpChenLiu");
            this.KpScelto = "KpChenLiu";
        }

        /// <summary>
        /// Configures the axis before it joins the model. The constructor calls this after clearing
        /// Axes, so each of the two axes appears once.
        /// </summary>
        private void AddAxisToPlotModel(LinearAxis axis, AxisPosition pos, string title, PlotModel plotModel)
        {
            axis.Position = pos;
            axis.Title = title;
            axis.MajorGridlineStyle = LineStyle.Solid;
            axis.MinorGridlineStyle = LineStyle.Dot;

            plotModel.Axes.Add(axis);
        }

        #region private methods
        /// <summary>
        /// Rebuilds the whole curve plot from scratch: legend, series, annotations, titles and axis
        /// ranges. This needs _view, because the controller is attached to the view's plot.
        /// </summary>
        private void updateXY()
        {
            //bind the mouse to the Controller...
            plotController.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);
            // Attaching here rather than in the constructor is needed because PlotViewKpGraphs
            // exists only once View has been set.
            _view.PlotViewKpGraphs.Controller = plotController;

            //remove any existing items from the plot...
            this.PlotModelKpGraphs.Legends.Clear();
            // A fresh legend is made on each rebuild with inside top-left defaults. The legend
            // block at the end overrides placement, position and orientation for every choice
            // except NONE, which hides the legend instead.
            Legend newlegend = new Legend();
            newlegend.LegendPosition = LegendPosition.TopLeft;
            newlegend.LegendPlacement = LegendPlacement.Inside;
            newlegend.LegendBorder = OxyColors.Black;
            newlegend.LegendBackground = OxyColor.FromArgb(200, 255, 255, 255);
            this.PlotModelKpGraphs.Legends.Add(newlegend);
            this.PlotModelKpGraphs.Series.Clear();
            this.PlotModelKpGraphs.Annotations.Clear();

            //calculate the thickness needed to add the axis...
            this.PlotModelKpGraphs.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            this.PlotModelKpGraphs.PlotMargins = new OxyThickness(60, 4, 60, 40);
            // The subtitle is reset because the steps below only append to it; without the reset
            // it would grow on every rebuild.
            this.PlotModelKpGraphs.Subtitle = "";

            // calculation of the maximum and the minimum of the graphs in order to scale them    
            double inf_y = 0, sup_y = 0;
            double pas_y = 0;
            double inf_x = 0, sup_x = 0;
            double pas_x = 0;
            // These start at opposite extremes so the first plotted value sets both. If no point
            // passes the positive check, they stay at ±1e30 and become the y-axis limits
            // unchanged.
            double min_y = 1.0e+30;
            double max_y = -1.0e+30;
            //create the list of Kp
            List<AvailableThrustRatios> alist = new List<AvailableThrustRatios>();
            if (_includeKa_M_O)
                alist.Add(AvailableThrustRatios.KA_M_O);
            if (_includeKp_M_O)
                alist.Add(AvailableThrustRatios.KP_M_O);
            if (_includeKp_Lancellotta)
                alist.Add(AvailableThrustRatios.KP_LANCELLOTTA);
            if (_includeKp_Soubra)
                alist.Add(AvailableThrustRatios.KP_SOUBRA);
            if (_includeKp_ChenLiu)
                alist.Add(AvailableThrustRatios.KP_CHENLIU);
            if (_includeKp_Caquot)
                alist.Add(AvailableThrustRatios.KP_CAQUOT);

            // determine the y axis title
            string tit = string.Empty;
            if (_includeKa_M_O)
                tit += KaPropertyName;
            // With Ka and a Kp method both included, the title reads "Ka - Kp"; with only Ka it is
            // "Ka".
            if (_includeKp_M_O || _includeKp_Lancellotta || _includeKp_Caquot || _includeKp_Soubra)
            {
                if (tit.Length > 0)
                    tit += " - ";
                tit += KpPropertyName;
            }
            // The title is assigned, not appended, so the ø part added below does not pile up
            // across rebuilds.
            this.PlotModelKpGraphs.Title = tit;

            // values of the x plot - for graphs with lines
            //
            // 1 - choice of the x axis and the y axis
            VARXY xAxis = VARXY.UNDEFINED;
            // An X variable is mandatory. Without one, a warning is shown and the plot is left
            // cleared.
            if (_usePhiAsX)
            {
                inf_x = _phiMin.Value.Value;
                sup_x = _phiMax.Value.Value;
                // Steps along X are 0.5° for phi, 0.1 for δ/ø, 1° for beta and 0.05 for kh.
                pas_x = 0.5;
                _xAxis.Title = "ø [°]";
                xAxis = VARXY.PHI;
            }
            else if (_useDeltaRatioAsX)
            {
                inf_x = _deltaRatioMin.Value.Value;
                sup_x = _deltaRatioMax.Value.Value;
                pas_x = 0.1;
                _xAxis.Title = "δ / ø";
                xAxis = VARXY.DELTARATIO;
            }
            else if (_useBetaAsX)
            {
                inf_x = _betaMin.Value.Value;
                sup_x = _betaMax.Value.Value;
                pas_x = 1;
                _xAxis.Title = "β [°]";
                xAxis = VARXY.BETA;
            }
            else if (_useKhAsX)
            {
                inf_x = _khMin.Value.Value;
                sup_x = _khMax.Value.Value;
                pas_x = 0.05;
                _xAxis.Title = "kh [g]";
                xAxis = VARXY.KH;
            }
            else
            {
                // Reached when no X flag is set. One way to get here is ticking phi as series
                // parameter while phi was X, since that clears phi as X. The series were already
                // cleared above, so the plot stays empty.
                MessageBox.Show("No valid selection", "Thrust ratio Graphs", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // 2 - defining the subtitle
            if (_usePhiAsX == false && _usePhiAsConstant == false)
                this.PlotModelKpGraphs.Title += " - ø=" + ParatiePlus.Util.NumericUtils.PrintFormat(this._phiValue) + " °";
            // Each variable that is neither X nor series parameter is plotted at its fixed value
            // and named in the headings: phi in the title, the others in the subtitle joined by "
            // - ". With phi on X and δ/ø as series, the subtitle lists β, then kh, then kv/kh.
            if (_useDeltaRatioAsX == false && _useDeltaRatioAsConstant == false)
                this.PlotModelKpGraphs.Subtitle += "δ/ø=" + ParatiePlus.Util.NumericUtils.PrintFormat(this._deltaRatioValue);
            if (_useBetaAsX == false && _useBetaAsConstant == false)
            {
                if (this.PlotModelKpGraphs.Subtitle.Length > 0)
                    this.PlotModelKpGraphs.Subtitle += " - ";
                this.PlotModelKpGraphs.Subtitle += "β=" + ParatiePlus.Util.NumericUtils.PrintFormat(this._betaValue) + " °";
            }
            if (_useKhAsX == false && _useKhAsConstant == false)
            {
                if (this.PlotModelKpGraphs.Subtitle.Length > 0)
                    this.PlotModelKpGraphs.Subtitle += " - ";
                this.PlotModelKpGraphs.Subtitle += "kh=" + ParatiePlus.Util.NumericUtils.PrintFormat(this._khValue) + " g";
            }

            // The kv/kh ratio is appended in every case, because kv on this tab is always derived
            // from kh through it.
            this.PlotModelKpGraphs.Subtitle += "- kv/kh=" + ParatiePlus.Util.NumericUtils.PrintFormat(_kvKhRatio);

            // Only the submerged state is noted. The pervious choice changes θ but is not printed.
            if (this._isSubmergedXY)
                this.PlotModelKpGraphs.Subtitle += " (submerged)";

            // 3 - choice of the y axis		
            VARXY yAxis = VARXY.UNDEFINED;
            // The series parameter uses the same min/max range and step as it would on X. Each of
            // its values produces one family of curves.
            if (_usePhiAsConstant)
            {
                inf_y = _phiMin.Value.Value;
                sup_y = _phiMax.Value.Value;
                pas_y = 0.5;
                yAxis = VARXY.PHI;
            }
            else if (_useDeltaRatioAsConstant)
            {
                inf_y = _deltaRatioMin.Value.Value;
                sup_y = _deltaRatioMax.Value.Value;
                pas_y = 0.1;
                yAxis = VARXY.DELTARATIO;
            }
            else if (_useBetaAsConstant)
            {
                inf_y = _betaMin.Value.Value;
                sup_y = _betaMax.Value.Value;
                pas_y = 1.0;
                yAxis = VARXY.BETA;
            }
            else if (_useKhAsConstant)
            {
                inf_y = _khMin.Value.Value;
                sup_y = _khMax.Value.Value;
                pas_y = 0.05;
                yAxis = VARXY.KH;
            }

            // A zero step here means no series parameter was chosen, so the plot is abandoned with
            // a warning.
            if (Math.Abs(pas_x) * Math.Abs(pas_y) == 0)
            {
                MessageBox.Show("No valid selection", "Thrust ratio Graphs", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            List<string> ser_tit = new List<string>();
            string lead_tit = "";
            // Prefix for each series title, naming the series parameter. The four cases cover
            // every value that can reach this point, since UNDEFINED returned above.
            switch (yAxis)
            {
                case VARXY.PHI: lead_tit = "ø="; break;
                case VARXY.DELTARATIO: lead_tit = "δ/ø="; break;
                case VARXY.BETA: lead_tit = "β="; break;
                case VARXY.KH: lead_tit = "kh="; break;
            }

            // The loop variables are stepped by repeated addition of floating-point steps. Because
            // of rounding, the last nominal value, such as a max of 1.0 with step 0.1, may or may
            // not be reached.
            for (double valz = inf_y; valz <= sup_y;)
            {
                // For each series value, one LineSeries is built per included method. With δ/ø
                // from 0 to 1 in 0.1 steps and two methods, that is up to 11 × 2 = 22 series,
                // fewer when the last step is missed or a series has no positive point.
                foreach (AvailableThrustRatios ratio in alist)
                {
                    LineSeries lser = new LineSeries();
                    // With phi on X from 25 to 45 in 0.5 steps, each series has up to 41 points.
                    // 0.5 is exact in binary, so these sums do land on 45.
                    for (double valx = inf_x; valx <= sup_x;)
                    {
                        // Each parameter takes the X value, the series value, or its fixed value,
                        // in that order of override.
                        double phi = this._phiValue.Value.Value;
                        if (xAxis == VARXY.PHI)
                            phi = valx;
                        if (yAxis == VARXY.PHI)
                            phi = valz;
                        double deltaratio = this._deltaRatioValue.Value.Value;
                        if (xAxis == VARXY.DELTARATIO)
                            deltaratio = valx;
                        if (yAxis == VARXY.DELTARATIO)
                            deltaratio = valz;
                        double beta = this._betaValue.Value.Value;
                        if (xAxis == VARXY.BETA)
                            beta = valx;
                        if (yAxis == VARXY.BETA)
                            beta = valz;
                        double kh = this._khValue.Value.Value;
                        if (xAxis == VARXY.KH)
                            kh = valx;
                        if (yAxis == VARXY.KH)
                            kh = valz;
                        // kv follows kh through the kv/kh ratio. For example, kh = 0.2 with a
                        // ratio of 0.5 gives kv = 0.1.
                        double kvkh = kh;

                        double kv = kvkh * (double)KvKhRatio;
                        // θ is recomputed for each point because kh and kv can change along X or
                        // along the series.
                        ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _theta = calctheta(kh, kv, this._isSubmergedXY, this._isPerviousXY);
                        double theta = _theta.Value.Value;

                        // kx starts at the sentinel, so a method that produces nothing for this
                        // point leaves it at -1 and the positive check below drops the point.
                        double kx = -1;
                        switch (ratio)
                        {
                            case AvailableThrustRatios.KP_LANCELLOTTA:
                                // δ is passed as phi × ratio, so phi = 30 and ratio 0.5 give 15°.
                                // This call passes true as the last argument, whereas
                                // calculate_kakp passes false for the same formula.
                                kx = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi)),
                                    new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(beta)),
                                    new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi * deltaratio)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(theta)), true);
                                break;

                            case AvailableThrustRatios.KP_M_O:
                                kx = FormulasLibrary.FormulasLibrary.CalculateKpMononobeOkabeInDegrees(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi)),
                                    new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(beta)),
                                    new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi * deltaratio)), PaddingX, new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(theta)));
                                break;

                            // The Caquot routine takes no seismic input, so it runs only for the
                            // static case. Any kh other than exactly 0 leaves kx at -1 and the
                            // point out.
                            case AvailableThrustRatios.KP_CAQUOT:
                                //function of Caquot-Kerisel
                                if (kh == 0)
                                    kx = butee(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi)),
                                        new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(beta)),
                                        new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi * deltaratio)));
                                break;

                            case AvailableThrustRatios.KP_SOUBRA:
                                // kv is rebuilt here from kh and the ratio, giving the same value
                                // as kv above. soubra then applies the submerged factor itself.
                                var _phi_Soubra = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi));
                                var _beta_Soubra = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(beta));
                                var _delta_Soubra = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi * deltaratio));
                                var _kh_Soubra = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(kh));
                                double kv_Soubra = kh;
                                var _kv_Soubra = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(kv_Soubra * (double)this._kvKhRatio));
                                kx = soubra(_phi_Soubra, _beta_Soubra, _delta_Soubra, _kh_Soubra, _kv_Soubra, this._isSubmergedXY);
                                break;

                            case AvailableThrustRatios.KP_CHENLIU:
                                var __phi_ChenLiu = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi));
                                var __beta_ChenLiu = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(beta));
                                var __delta_ChenLiu = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi * deltaratio));
                                var __kh_ChenLiu = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(kh));
                                double kv_ChenLiu = kh;
                                var __kv_ChenLiu = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure(new Nullable<double>(kv_ChenLiu * (double)this._kvKhRatio));
                                kx = chenliu(__phi_ChenLiu, __beta_ChenLiu, __delta_ChenLiu, __kh_ChenLiu, __kv_ChenLiu, this._isSubmergedXY);
                                break;

                            case AvailableThrustRatios.KA_M_O:
                                kx = FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi)),
                                    new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(beta)),
                                    new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(phi * deltaratio)), PaddingX, new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(theta)));
                                break;
                        }

                        // Only positive coefficients are plotted and counted in the y range, so
                        // sentinel results leave gaps instead of negative points.
                        if (kx > 0)
                        {
                            lser.Points.Add(new DataPoint(valx, kx));
                            min_y = Math.Min(min_y, kx);
                            max_y = Math.Max(max_y, kx);
                        }
                        // valx advances even when a point was dropped, so the X spacing stays
                        // regular and gaps appear where a method returned nothing.
                        valx += pas_x;
                    }
                    // A series with no valid point is neither added nor titled.
                    if (lser.Points.Count > 0)
                    {
                        // The method heading loses its "Kp - " or "Ka - " prefix. A title
                        // therefore reads as the parameter prefix, the formatted series value and
                        // the method name, such as "δ/ø=", then the value, then "Lancellotta".
                        string item = lead_tit + ParatiePlus.Util.NumericUtils.PrintFormat(valz);
                        if (alist.Count > 0)
                            item += " " + SelectedThrustRatioHead(ratio).Replace("Kp - ", "").Replace("Ka - ", "");
                        ser_tit.Add(item);
                        lser.Title = item;
                        this.PlotModelKpGraphs.Series.Add(lser);
                    }
                }
                // valz advances only after every included method has run for the current value, so
                // all methods share the same series values.
                valz += pas_y;
            }

            // The x axis spans exactly the requested range, even when the floating-point steps
            // stop short of the max.
            _xAxis.Minimum = inf_x;
            _xAxis.Maximum = sup_x;
            // The y range is fitted to the plotted data. The x range is the chosen min/max.
            _yAxis.Minimum = min_y;
            _yAxis.Maximum = max_y;
            // The y-axis title reuses tit, which excludes the ø part appended to the plot title.
            _yAxis.Title = tit;

            if (_legendPos == XYplotsViewModel.AvailableLegendOptions.NONE)
            {
                // NONE hides the legend but keeps the series titles, so choosing another position
                // shows them again on the next rebuild.
                this.PlotModelKpGraphs.IsLegendVisible = false;
            }
            else
            {
                this.PlotModelKpGraphs.IsLegendVisible = true;
                // IN_* options place the legend inside the plot area and OUT_* outside. SIDE means
                // right-top and vertical. TOP and BOTTOM mean centred and horizontal.
                if (_legendPos == XYplotsViewModel.AvailableLegendOptions.IN_SIDE ||
                     _legendPos == XYplotsViewModel.AvailableLegendOptions.IN_TOP ||
                      _legendPos == XYplotsViewModel.AvailableLegendOptions.IN_BOTTOM)
                {
                    newlegend.LegendPlacement = LegendPlacement.Inside;
                }
                else
                {
                    newlegend.LegendPlacement = LegendPlacement.Outside;
                }

                if (_legendPos == XYplotsViewModel.AvailableLegendOptions.IN_SIDE ||
                     _legendPos == XYplotsViewModel.AvailableLegendOptions.OUT_SIDE)
                {
                    newlegend.LegendPosition = LegendPosition.RightTop;
                    newlegend.LegendOrientation = LegendOrientation.Vertical;
                }
                else if (_legendPos == XYplotsViewModel.AvailableLegendOptions.IN_TOP ||
                           _legendPos == XYplotsViewModel.AvailableLegendOptions.OUT_TOP)
                {
                    newlegend.LegendPosition = LegendPosition.TopCenter;
                    newlegend.LegendOrientation = LegendOrientation.Horizontal;
                }
                else if (_legendPos == XYplotsViewModel.AvailableLegendOptions.IN_BOTTOM ||
                           _legendPos == XYplotsViewModel.AvailableLegendOptions.OUT_BOTTOM)
                {
                    newlegend.LegendPosition = LegendPosition.BottomCenter;
                    newlegend.LegendOrientation = LegendOrientation.Horizontal;
                }
            }
            // true asks OxyPlot to refresh the data as well as the layout, which is needed because
            // the series were replaced.
            this.PlotModelKpGraphs.InvalidatePlot(true);    // true = update data
        }



        /// <summary>
        /// Maps a method to its display heading. NONE and any value without a case give "Unknown",
        /// and updateXY strips the "Kp - " and "Ka - " prefixes from the result.
        /// </summary>
        private string SelectedThrustRatioHead(AvailableThrustRatios ratio)
        {
            string str = "Unknown";
            switch (ratio)
            {
                case AvailableThrustRatios.KA_M_O:
                    str = "Ka - Mononobe-Okabe";
                    break;
                case AvailableThrustRatios.KP_M_O:
                    str = "Kp - Mononobe-Okabe";
                    break;
                case AvailableThrustRatios.KP_LANCELLOTTA:
                    str = "Kp - Lancellotta";
                    break;
                case AvailableThrustRatios.KP_CAQUOT:
                    str = "Kp - Caquot,Kerisel,Absi";
                    break;
                case AvailableThrustRatios.KP_SOUBRA:
                    str = "Kp - Soubra";
                    break;
                case AvailableThrustRatios.KP_CHENLIU:
                    str = "Kp - Chen-Liu";
                    break;
                case AvailableThrustRatios.ALL_KP:
                    str = "Kp";
                    break;
            }
            return str;
        }

        /// <summary>
        /// This method touches _view on its first line, so View must be assigned before any setter
        /// that calls update() runs. It also recomputes θ before the coefficients, because every
        /// formula in calculate_kakp reads _theta.
        /// </summary>
        private void update()
        {
            // kv ≥ 0, including zero, is reported as downward. Negative kv is reported as upward.
            // The field is written directly so the UpDown setter does not call update() again.
            _upDown = ((double)this._kv >= 0 ? "down" : "up") + "ward";
            // The unit-weight group only matters when the soil is submerged. Pervious soil shows
            // the dry-weight text, and impervious soil shows the saturated one.
            if (this._isSubmerged)
            {
                _view.groupWgt.Visibility = Visibility.Visible;
                _view.chkDynBehaviour.Visibility = Visibility.Visible;
                if (this._isPervious)
                {
                    _view.UnitWgtDryText.Visibility = Visibility.Visible;
                    _view.UnitWgtSatText.Visibility = Visibility.Collapsed;
                }
                else
                {
                    _view.UnitWgtDryText.Visibility = Visibility.Collapsed;
                    _view.UnitWgtSatText.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Hidden rather than Collapsed keeps the space of these controls in the layout, so
                // nothing around them moves when the flag is toggled.
                _view.groupWgt.Visibility = Visibility.Hidden;
                _view.chkDynBehaviour.Visibility = Visibility.Hidden;
            }
            // The remark follows the same sign rule as UpDown, with text taken from the localized
            // resources.
            _kvRemark = (double)this._kv >= 0 ? ParatiePlusLocalization.ThrustCoeffRes.Downward : ParatiePlusLocalization.ThrustCoeffRes.Upward;

            // Both fields were written directly above, so their notifications are raised here by
            // hand.
            RaisePropertyChanged(KvRemarkPropertyName);
            RaisePropertyChanged(UpDownPropertyName);

            // The field is set directly and the change raised by hand, so the Theta setter is not
            // re-entered.
            _theta = calctheta();
            RaisePropertyChanged(ThetaPropertyName);

            calculate_kakp();

            // The canvas is redrawn after the coefficients are updated, because its text block
            // prints them.
            UpdateCanvas2();
        }

        /// <summary>
        /// updateXY calls this once per plotted point with the curve-tab values. It reads the unit
        /// weights but writes no field.
        /// </summary>
        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle calctheta(double kh, double kv, bool isunderwater, bool ispervious)
        {
            // Pseudo-static seismic angle: tan θ = kh / (1 + kv). For example, kh = 0.10 and kv =
            // 0.05 give tan θ = 0.0952, so θ ≈ 5.44°. A kv of -1 makes the denominator zero.
            double tg_theta = kh / (1 + kv);
            // When the soil is submerged, the inertia of the total weight acts on the buoyant
            // weight. A pervious soil uses the dry weight and an impervious one the saturated
            // weight. With the defaults 21/11 the tangent grows by about 1.91, so 0.0952 becomes
            // 0.182 and θ ≈ 10.3°.
            if (isunderwater)
                tg_theta = tg_theta * (double)(ispervious ? _gammaDry : _gammaSat) / (double)_gammaBuoy;
            return new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(Math.Atan(tg_theta) * 180 / Math.PI));
        }

        private ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle calctheta()
        {
            // Same rule as the overload above, but it reads the main-tab inputs and rounds θ to 4
            // decimals. The curve tab uses the unrounded overload, so the two tabs can differ in
            // the last digits.
            double tg_theta = this._kh.Value.Value / (1 + this._kv.Value.Value);
            if (this._isSubmerged)
                tg_theta = tg_theta * (double)(this.IsPervious ? _gammaDry : _gammaSat) / (double)this._gammaBuoy;
            return new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(Math.Round((Math.Atan(tg_theta) * 180 / Math.PI), 4)));
        }

        /// <summary>
        /// Uses the main-tab kv. For example, kv = -0.05 gives 0.95, so with upward kv the Pplus
        /// values fall below the plain ones.
        /// </summary>
        private double pplusfactor()
        {
            return 1 + _kv.Value.Value;
        }

        /// <summary>
        /// Fills every main-tab coefficient in a fixed order and raises each change as it is
        /// stored. The body is one try whose catch ignores the exception, so a failure in any
        /// formula stops the later steps and leaves those fields with their previous values.
        /// </summary>
        private void calculate_kakp()
        {
            try
            {

                // calculating Ka using Mononobe-Okabe
                _ka = FormulasLibrary.FormulasLibrary.CalculateKaMononobeOkabeInDegrees(this._phi, this._beta, this._delta, PaddingX, this._theta);
                RaisePropertyChanged(KaPropertyName);

                // The "Pplus" variants scale the horizontal coefficient by (1 + kv). For example,
                // Ka = 0.40 with kv = 0.05 gives 0.42.
                this._kaPplus = pplusfactor() * _ka;
                RaisePropertyChanged(KaPplusPropertyName);

                // calculating Kp using Lancellotta
                this._kp = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(this._phi, this._beta, this._delta, this._theta, false);
                RaisePropertyChanged(KpPropertyName);

                // Same factor as for Ka: Kp = 4.0 with kv = 0.05 gives 4.2.
                this._kpPplus = pplusfactor() * _kp;
                RaisePropertyChanged(KpPplusPropertyName);


                // the Mononobe-Okabe function
                _kp_M_O = FormulasLibrary.FormulasLibrary.CalculateKpMononobeOkabeInDegrees(this._phi, this._beta, this._delta, PaddingX, this._theta);
                RaisePropertyChanged(Kp_M_OPropertyName);


                //function of Caquot-Kerisel

                if ((double)this._kh == 0)
                    this._kp_Caquot = butee(this._phi, this._beta, this._delta);
                else
                    this._kp_Caquot = -1;
                RaisePropertyChanged(Kp_CaquotPropertyName);

                // function of Soubra
                _kp_Soubra = soubra(_phi, _beta, _delta, _kh, _kv, _isSubmerged);
                RaisePropertyChanged(Kp_SoubraPropertyName);

                // function of Chen-Liu
                try
                {
                    _kp_ChenLiu = chenliu(_phi, _beta, _delta, _kh, _kv, _isSubmerged);
                }
                catch (Exception)
                {
                    _kp_ChenLiu = -1;
                }
                RaisePropertyChanged(Kp_ChenLiuPropertyName);

                // Averaged Kp (taking account of the selected kp
                double ksum = 0;
                double kcount = 0;
                string ksum_str = "";
                string lastkp = "";
                if (_includeKp_Lancellotta && _kp > 0)
                {
                    // lastkp names the single contributing method. Any second contributor clears
                    // it, because a multi-term formula shows no method name.
                    lastkp = "Lancellotta";
                    ksum += _kp;
                    kcount++;
                    if (ksum_str.Length > 0)
                    {
                        ksum_str += " + ";
                        lastkp = "";
                    }
                    // double.ToString uses the current culture and full precision. The formula
                    // text can therefore show more digits than the rounded average, and a comma as
                    // decimal separator in cultures that use one.
                    ksum_str += _kp.ToString();
                }
                if (_includeKp_M_O && _kp_M_O > 0)
                {
                    lastkp = "M-O";
                    ksum += _kp_M_O;
                    kcount++;
                    if (ksum_str.Length > 0)
                    {
                        ksum_str += " + ";
                        lastkp = "";
                    }
                    ksum_str += _kp_M_O.ToString();
                }
                if (_includeKp_Caquot && _kp_Caquot > 0)
                {
                    lastkp = "Caquot-Kerisel";
                    ksum += _kp_Caquot;
                    kcount++;
                    if (ksum_str.Length > 0)
                    {
                        ksum_str += " + ";
                        lastkp = "";
                    }
                    ksum_str += _kp_Caquot.ToString();
                }
                if (_includeKp_Soubra && _kp_Soubra > 0)
                {
                    lastkp = "Soubra (2000)";
                    ksum += _kp_Soubra;
                    kcount++;
                    if (ksum_str.Length > 0)
                    {
                        ksum_str += " + ";
                        lastkp = "";
                    }
                    ksum_str += _kp_Soubra.ToString();
                }
                if (_includeKp_ChenLiu && _kp_ChenLiu > 0)
                {
                    lastkp = "Chen-Liu)";
                    ksum += _kp_ChenLiu;
                    kcount++;
                    if (ksum_str.Length > 0)
                    {
                        ksum_str += " + ";
                        lastkp = "";
                    }
                    ksum_str += _kp_ChenLiu.ToString();
                }
                // If no method qualifies, Kp_Averaged and Kp_formula are not touched and keep the
                // values of the previous run.
                if ((kcount > 0) && (ksum > 0))
                {
                    // Example with three methods: (4.0 + 5.0 + 4.6) / 3 = 4.5333, rounded to
                    // 4.533.
                    _kp_Averaged = Math.Round(ksum / kcount, 3);
                    RaisePropertyChanged(Kp_AveragedPropertyName);
                    if (ksum_str.Length > 0)
                    {
                        // For example, Lancellotta 4.0 and M-O 5.0 give "= (4 + 5)/2" and an
                        // average of 4.5. A single Lancellotta 4.0 gives "= 4 (Lancellotta)".
                        if (kcount > 1)
                            _kp_formula = "= (" + ksum_str + ")/" + kcount;
                        else
                            _kp_formula = "= " + ksum_str + " (" + lastkp + ")";
                        RaisePropertyChanged(Kp_formulaPropertyName);
                    }
                }

            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// calculate the Kp using Chen-Liu method
        /// </summary>
        private double chenliu(ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _p, ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _b, ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _d, 
	                                                  ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _ah, ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _av, bool submerged)
        {
            double taglio = -1;
            double phi = _p.Value.Value;
            if (phi > 0)
            {
                double delta = _d.Value.Value;
                // The routine expects both beta and delta as fractions of phi. The phi > 0 guard
                // keeps these divisions finite. For phi ≤ 0 the method returns the -1 sentinel.
                double beta = _b.Value.Value/phi;
                double delta_phi = delta / phi;
                double height = PaddingX;                // height of the wall
                double rho = 1.0;                        // modifies the unit weight depending if we are in saturated, dry or buoyant condition
                // When submerged, rho = 1 + 10/11 ≈ 1.909, which scales kh before the native call:
                // kh = 0.1 becomes about 0.191.
                if (submerged) 
                    rho = 1.0 + (21 - 11) / 11.0;     
                double eah = rho * _ah.Value.Value;               
                // kv/kh is taken as 0 when kh is 0, which avoids a division by zero when the
                // static case is passed in.
                double b_rho = _ah.Value.Value > 0 ? _av.Value.Value / _ah.Value.Value : 0;         // kv/kh
                double lambda = 42.0;
                double rho_npg = 34.0;
                double psi_npg = 1.0;

                // Every argument is passed by reference to the native routine, so only locals are
                // handed over. A value the routine writes back never reaches the caller's objects.
                taglio = KPG_MIN(ref height, ref phi, ref beta, ref delta_phi, ref eah, ref b_rho, ref lambda, ref rho_npg, ref psi_npg);
                // Multiplying by cos δ keeps only the horizontal component of the coefficient,
                // which is what the sketch labels "Kp (horiz.)". For δ = 15°, cos δ = 0.966, so
                // 6.0 becomes 5.796.
                taglio = Math.Round(taglio * Math.Cos(_d.Value.Value * Math.PI / 180.0), 3);
            }
            return taglio;
        }

        /// <summary>
        /// calculate the Kp using Soubra method
        /// </summary>
        private double soubra(ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _p, ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _b, ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _d, 
	                                               ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _ah, ParatiePlusModel.Model.PhysicalQuantities.PhysicalPure _av, bool submerged)
        {
            // Angles go to the native routine in radians, unlike chenliu, which passes phi in
            // degrees.
            double deg = Math.PI / 180.0;
            double delta = _d.Value.Value * deg;
            double beta = _b.Value.Value * deg;
            double phi = _p.Value.Value * deg;
            double rho = 1.0;                        // modifies the unit weight depending if we are in saturated, dry or buoyant condition
            // Same submerged factor as in chenliu, applied before the division by 1 + kv.
            if (submerged) 
                rho = 1.0 + (21 - 11) / 11.0;     
            // The seismic coefficient here is kh scaled by the submerged factor and divided by (1
            // + kv). For example, kh = 0.1, kv = 0.05 and not submerged give 0.0952.
            double eah = rho * _ah.Value.Value / (1 + _av.Value.Value);
            // The horizontal part is taken with cos δ, converted from degrees here, and the result
            // is rounded to three decimals, as in chenliu and butee.
            return Math.Round(BSOUBRA(ref phi, ref eah, ref delta, ref beta) * Math.Cos(_d.Value.Value * Math.PI / 180.0), 3);
        }

        /// <summary>
        /// calculate the Kp using Caquot-Kerisel method
        /// </summary>
        private double butee(ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _p, ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _b, ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle _d)
        {
            double _kp_Caquot = -1;
            // The wall friction ratio is passed with a negative sign. The slope ratio keeps its
            // sign. Both are divided by phi, so phi must be non-zero.
            double delta_phi = -_d.Value.Value / _p.Value.Value;
            double beta_phi = _b.Value.Value / _p.Value.Value;
            double phi = _p.Value.Value;
            int mode = 3;
            int ierr = 0;
            // The result and the error code come back through the ref arguments. The local has the
            // same name as the field, so only the local is written here; the caller decides which
            // field receives the returned value.
            WBUTEE(ref delta_phi, ref beta_phi, ref phi, ref mode, ref _kp_Caquot, ref ierr);
            // A non-zero error code from the native routine is turned into the -1 sentinel. After
            // the cos δ product it stays negative, so every "> 0" check downstream treats it as
            // not available.
            if (ierr != 0) _kp_Caquot = -1;	// risultato non valido
            return Math.Round(_kp_Caquot * Math.Cos(_d.Value.Value * Math.PI / 180.0), 3);
        }

        #region drawing

        /// <summary>
        /// second version for updating the Canvas
        /// </summary>
        public void UpdateCanvas2()
        {
            //riferimento al dipinto
            Canvas cv = _view.PreviewCanvas;
            //si cancella il contenuto
            cv.Children.Clear();

            // color and figure tracers
            Color clrData, clrPrincipal, clrSecondary, clrPosPressures, clrGrid;
            // Each colour role is the same in both schemes: data for text and outlines, principal
            // for the ground lines and β arcs, secondary for the active arrow, pos-pressures for
            // the passive arrow and grid for the wall fill. The δ arcs use fixed red and forest
            // green instead.
            if (this._isCanvasLight)
            {
                cv.SetValue(Panel.BackgroundProperty, new SolidColorBrush(Colors.White));
                clrData = Colors.Black;
                clrPrincipal = Colors.SaddleBrown;
                clrSecondary = Colors.Red;
                clrPosPressures = new Color() { A = 255, R = 46, G = 139, B = 087 }; // SeaGreen
                clrGrid = Colors.Gray;
            }
            else
            {
                cv.SetValue(Panel.BackgroundProperty, new SolidColorBrush(Colors.DarkSlateGray));
                clrData = Colors.White;
                clrPrincipal = Colors.SandyBrown;
                clrSecondary = Colors.Red;
                clrPosPressures = Colors.ForestGreen;
                clrGrid = Colors.LightGray;
            }

            // calculation of scale
            double width = cv.ActualWidth - PaddingX;
            double height = cv.ActualHeight - PaddingZ;

            // Degrees-to-radians factor for the tan β and tan δ terms below.
            double radituille = (3.1415926535898 / 180.0);
            double hinito = 6.0;	   // altezza della parete in x
            double barretta = 1.0;	  // spessore della parete
            double sorta = 1.0;		// larghezza della parete in z

            // initial positions with no angular modifications
            double di_x_origine = hinito * 0.40;
            double di_x_axis = barretta;
            double di_x_axisay = -di_x_axis;
            double di_x_m_alpha = 0.67 * hinito;
            double di_x_m_axis = hinito;
            double di_x_m = hinito * 0.65;
            double di_x_m_axisay = -di_x_m_axis;
            // With a rising slope the sketch's vertical extent grows by hinito·tan β. A falling
            // slope adds nothing because of the Max(0, …).
            double di_x_adm = hinito + di_x_m_axis * Math.Max(0, Math.Tan((double)this._beta * radituille));
            // With beta = 10°, tan β ≈ 0.176, so di_x_adm = 6 + 1.06 = 7.06 and di_z = 8.06
            // instead of 7. The whole sketch is then scaled down to fit the raised ground.
            double di_x = di_x_m_axis - di_x_m_axisay;	// limit values of x
            double di_z = di_x_adm - (-di_x_axis);		// limit values of z
            double des_firingcoil = width / di_x;		// actual theorerical size in  x on screen
            double des_z = height / di_z;		// actual theorerical size in  y on screen
            // One scale is used for both directions to keep the proportions. For example, 600 px
            // width / 12 units = 50 and 300 px height / 7 units ≈ 42.9 give a scale of 42.9.
            double scalafila = Math.Min(des_firingcoil, des_z);	// actual size in x on screen	

            double di_x_actual = di_x * scalafila;	// vector width
            double di_z_actual = di_z * scalafila;	// vector height		

            // position of the real origin wrt to the theoretical one
            double originX = PaddingX / 2 - di_x_m_axisay * scalafila + ((width - di_x_actual) / 2);
            // The vertical counterpart. For height 300, di_z_actual is also 300, so originZ = 300
            // + 30 − 0 + (−42.86 − 15) ≈ 272.1. Model z = 0 then lands at y ≈ 272 px and the wall
            // top, z = 6, at y ≈ 15 px.
            double originZ = height + PaddingZ - (height - di_z_actual) / 2 + (di_x_axisay * scalafila - PaddingZ / 2);		// position della reale origine degli assi rispetto a quella teorica


            double zero = 0;
            #region draw the wall

            // calculate the vector of the old outline of the wall
            List<ParatiePlusModel.Model.PointXZ> longarina = new List<ParatiePlusModel.Model.PointXZ>();
            // The wall is a closed outline in model units. The first point is repeated at the end
            // so that the border closes.
            longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-sorta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(zero))));
            longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(zero)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(zero))));
            longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(zero)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito))));
            longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-barretta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito))));
            longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-sorta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(zero))));

            // converting the above vector to be drawn on the canvas panel
            List<ParatiePlusModel.Model.PointXZ> _points = ConvertPointsToCanvas(longarina, originX, originZ, scalafila);
            // The outline is drawn twice: once filled with the grid colour, then stroked with the
            // data colour on top.
            DrawPolylineOnCanvas("", _points, clrGrid, 2.0f, true, cv);           // filling the cross section of the wall
            DrawPolylineOnCanvas("", _points, clrData, 2.0f, false, cv);               // wall border		
            #endregion

            #region draw surcharge

            // upper surcharging slab
            // calculate the vector of the old outline of the upper slab
            longarina = new List<ParatiePlusModel.Model.PointXZ>();
            // The left ground line starts 0.4 · 6 = 2.4 up the back of the wall at x = −1 and runs
            // 0.67 · 6 = 4.02 units further left.
            longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-sorta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_m_axis * 0.4))));
            // The backfill line on the left side rises by tan β over its length, so it shares the
            // slope drawn on the right.
            longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-(di_x_m_alpha + sorta))), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_m_axis * 0.4 + di_x_m_axis * Math.Tan((double)this._beta * radituille)))));		// campata di monte del solaio superiore di carico	

            // converting the above vector to be drawn on the canvas panel
            _points = ConvertPointsToCanvas(longarina, originX, originZ, scalafila);
            // here we use principal color we can see
            DrawPolylineOnCanvas("", _points, clrPrincipal, 2.0f, false, cv);         // border extension up surcharging slab

            // The list is reused. ConvertPointsToCanvas returned new points for the previous line,
            // so clearing the list does not touch what was drawn.
            longarina.Clear();
            longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(zero)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito))));
            // The right ground line starts at the wall top (0, 6) and runs 6 units right, rising
            // by 6·tan β. For β = 10° it ends at about (6, 7.06).
            longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_m_axis)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito + di_x_m_axis * Math.Tan((double)this._beta * radituille)))));

            // converting the above vector to be drawn on the canvas panel
            _points = ConvertPointsToCanvas(longarina, originX, originZ, scalafila);
            // here we use principal color we can see
            DrawPolylineOnCanvas("", _points, clrPrincipal, 2.0f, false, cv);         // border extension up surcharging slab
            #endregion

            #region text
            // Only the Caquot line replaces a non-positive value with text. The other lines print
            // the number as computed, so a -1 sentinel appears as a number.
            string testo = "ø=" + ParatiePlus.Util.NumericUtils.PrintFormat(this._phi) + " °";
            testo += "\nKa (horiz.) =" + ParatiePlus.Util.NumericUtils.PrintFormat(this._ka) + " Mononobe-Okabe";
            testo += "\nKp (horiz.) =" + ParatiePlus.Util.NumericUtils.PrintFormat(this._kp) + " Lancellotta (2006)";
            testo += "\nKp (horiz.) =" + ParatiePlus.Util.NumericUtils.PrintFormat(this._kp_M_O) + " Mononobe-Okabe";
            testo += "\nKp (horiz.) =" + ParatiePlus.Util.NumericUtils.PrintFormat(this._kp_Soubra) + " Soubra (2000)";
            testo += "\nKp (horiz.) =" + ParatiePlus.Util.NumericUtils.PrintFormat(this._kp_ChenLiu) + " Chen-Liu";
            string _kp_Caquot_str = "not available";
            if (this._kp_Caquot > 0)
                _kp_Caquot_str = ParatiePlus.Util.NumericUtils.PrintFormat(this._kp_Caquot);
            testo += "\nKp (horiz.) =" + _kp_Caquot_str + " Caquot-Kerisel";

            // The text block is anchored at model point (0.2, 0.6), just right of the wall near
            // its foot.
            DrawTextOnCanvasXY(testo, clrData, 0, ConvertPointToCanvas(new ParatiePlusModel.Model.PointXZ(new Nullable<double>(0.2), new Nullable<double>(0.1 * hinito)), originX, originZ, scalafila), cv);

            #endregion


            #region beta
            // Angle arcs and labels are drawn only for a non-zero angle, because an arc of zero
            // sweep draws nothing.
            if (Math.Abs((double)this._beta) > 0)
            {
                string etichette2 = "β=" + ParatiePlus.Util.NumericUtils.PrintFormat(this._beta) + " °";
                // Each angle is marked by two concentric dashed arcs 0.1 apart. Here their radii
                // are 4.02/3 ≈ 1.34 and 1.44, centred at the wall top and sweeping from the
                // horizontal to β.
                DrawArcOnCanvas(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito))),
                    new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_m_alpha / 3.0)),
                                       new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(0)),
                                       this._beta,
                                        originX, originZ, scalafila, clrPrincipal, 1, cv);
                DrawArcOnCanvas(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito))),
                    new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0.1 + di_x_m_alpha / 3)),
                                       new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(0)),
                                       this._beta,
                                        originX, originZ, scalafila, clrPrincipal, 1, cv);

                longarina.Clear();
                longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito))));
                longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_m_axis)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito))));
                // Dashed horizontal reference at the wall top, 6 units long, from which the β arc
                // is measured.
                DrawPolylineOnCanvas("", ConvertPointsToCanvas(longarina, originX, originZ, scalafila), clrData, 1, false, cv, new double[2] { 4, 2 });
                // The label sits just past the outer arc and is raised by the arc radius times sin
                // β, so it follows the slope.
                ParatiePlusModel.Model.PointXZ pos1 = ConvertPointToCanvas(new ParatiePlusModel.Model.PointXZ(new Nullable<double>(0.2 + di_x_m_alpha / 3.0), new Nullable<double>(0.2 + hinito + (0.2 + di_x_m_alpha / 3) * Math.Sin(this._beta.ToRadiant()))),
                                                        originX, originZ, scalafila);
                DrawTextOnCanvasXY(etichette2, clrData, 0, pos1, cv);


                // Mirror marks on the left: arcs around (−1, 2.4) from 180° to 180° − β, matching
                // the left ground line, with their own dashed reference below.
                DrawArcOnCanvas(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-sorta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_origine))),
                                        new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_m_alpha / 3.0)),
                                            new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(180)),
                                            new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(180 - (double)this._beta)),
                                                originX, originZ, scalafila, clrPrincipal, 1, cv);
                DrawArcOnCanvas(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-sorta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_origine))),
                                        new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0.1 + di_x_m_alpha / 3.0)),
                                            new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(180)),
                                            new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(180 - (double)this._beta)),
                                                originX, originZ, scalafila, clrPrincipal, 1, cv);

                longarina.Clear();
                longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-sorta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_origine))));
                longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-(di_x_m_axis - sorta))), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_origine))));
                DrawPolylineOnCanvas("", ConvertPointsToCanvas(longarina, originX, originZ, scalafila), clrData, 1, false, cv, new double[2] { 4, 2 });
                pos1 = ConvertPointToCanvas(new ParatiePlusModel.Model.PointXZ(new Nullable<double>(-0.4 - di_x_m_alpha), new Nullable<double>(0.2 + di_x_origine + (0.2 + di_x_m_alpha / 3) * Math.Sin(this._beta.ToRadiant()))),
                                                        originX, originZ, scalafila);
                DrawTextOnCanvasXY(etichette2, clrData, 0, pos1, cv);

            }
            #endregion

            #region delta
            double altra_scala = 0.1 * hinito;
            if (Math.Abs((double)this._delta) > 0)
            {
                string etichette3 = "δ=" + ParatiePlus.Util.NumericUtils.PrintFormat(this._delta) + " °";

                // The δ marks on the right are centred at (0, 2), a third of the wall height,
                // where the active arrow's tip lies. Their radii are 3.9/3 = 1.3 and 1.4.
                DrawArcOnCanvas(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito / 3.0))),
                                                new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_m / 3.0)),
                                                   new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(0)),
                                                   this._delta,
                                                    originX, originZ, scalafila, Colors.Red, 1, cv);
                DrawArcOnCanvas(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito / 3.0))),
                                                new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0.1 + di_x_m / 3)),
                                                   new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(0)),
                                                   this._delta,
                                                    originX, originZ, scalafila, Colors.Red, 1, cv);

                ParatiePlusModel.Model.PointXZ pos1 = ConvertPointToCanvas(new ParatiePlusModel.Model.PointXZ(new Nullable<double>(0.2 + di_x_m / 3.0), new Nullable<double>(0.2 + hinito / 3.0 + (0.1 + di_x_m / 3) * 0.5 * Math.Sin(this._delta.ToRadiant()))),
                                                        originX, originZ, scalafila);
                DrawTextOnCanvasXY(etichette3, clrData, 0, pos1, cv);


                longarina.Clear();
                longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito / 3.0))));
                longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_m)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito / 3.0))));
                DrawPolylineOnCanvas("", ConvertPointsToCanvas(longarina, originX, originZ, scalafila), clrData, 1.0, false, cv, new double[2] { 4, 2 });
                longarina.Clear();


                // The left δ marks are centred at (−1, 0.8), where the passive arrow's tip lies,
                // and sweep from 180° to 180° + δ.
                DrawArcOnCanvas(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-sorta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_origine / 3.0))),
                                                new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_m / 3.0)),
                                                   new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(180)),
                                                   new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(180 + (double)this._delta)),
                                                    originX, originZ, scalafila, Colors.ForestGreen, 1, cv);
                DrawArcOnCanvas(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-sorta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_origine / 3.0))),
                                                new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0.1 + di_x_m / 3.0)),
                                                   new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(180)),
                                                   new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(new Nullable<double>(180 + (double)this._delta)),
                                                    originX, originZ, scalafila, Colors.ForestGreen, 1, cv);
                longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-sorta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_origine / 3.0))));
                longarina.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-sorta - di_x_m)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_origine / 3.0))));
                DrawPolylineOnCanvas("", ConvertPointsToCanvas(longarina, originX, originZ, scalafila), clrData, 1f, false, cv, new double[2] { 4, 2 });
                longarina.Clear();
                pos1 = ConvertPointToCanvas(new ParatiePlusModel.Model.PointXZ(new Nullable<double>(-di_x_m - sorta), new Nullable<double>(di_x_origine / 3 + (0.1 + di_x_m / 3) * -0.5 * Math.Sin(this._delta.ToRadiant()))),
                                                        originX, originZ, scalafila);
                DrawTextOnCanvasXY(etichette3, clrData, 0, pos1, cv);
                altra_scala = 0;
            }
            #endregion

            #region arrows
            // The active arrow's tip touches the right face at (0, 2), and its shaft is 0.65 · 6 =
            // 3.9 long. For δ = 15°, the rotation by 195° puts its tail near (3.77, 3.01), so the
            // arrow leans down toward the wall.
            altra_scala = 0;
            // The active arrow points at 180° + δ and the passive one at δ, so each is tilted by
            // the wall friction angle.
            DrawArrow(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(hinito / 3.0))),
                                    new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_m)),
                                    0,
                                    (double)this._delta + 180.0,
                                    originX, originZ, scalafila, clrSecondary, 3f, cv);
            // The passive arrow's tip touches the left face at (−1, 0.8). At δ = 15° its tail lies
            // near (−4.77, −0.21), so it rises toward the wall.
            DrawArrow(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-sorta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_origine / 3.0))),
                                    new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(di_x_m)),
                                    0,
                                    (double)this._delta,
                                    originX, originZ, scalafila, clrPosPressures, 3f, cv);

            // The labels go near the tails, with tan δ setting the vertical offset. At δ = 15° the
            // "Active" label is at about (3.9, 3.05).
            ParatiePlusModel.Model.PointXZ _pos1canvas = ConvertPointToCanvas(new ParatiePlusModel.Model.PointXZ(new Nullable<double>(di_x_m),
                                                                              new Nullable<double>(hinito / 3.0 + di_x_m * Math.Tan((double)this._delta * radituille) + altra_scala)),
                                                originX, originZ, scalafila);

            ParatiePlusModel.Model.PointXZ _pos2canvas = ConvertPointToCanvas(new ParatiePlusModel.Model.PointXZ(new Nullable<double>(-di_x_m - sorta),
                                                                                     new Nullable<double>(di_x_origine / 3.0 - di_x_m * Math.Tan((double)this._delta * radituille) + altra_scala)),
                                                originX, originZ, scalafila);

            DrawTextOnCanvasXY("Active", clrSecondary, 0, _pos1canvas, cv);
            DrawTextOnCanvasXY("Passive", clrPosPressures, 0, _pos2canvas, cv);


            #region kh
            // horizontal forces
            if ((double)this._kh > 0)
            {
                // The kh arrow has a fixed length of 3.9/3 = 1.3 whatever kh is, with a head of
                // about 0.25. Pointing at 180°, it runs from about (−3.01, 5.7) to its tip at
                // (−4.31, 5.7).
                double felta = di_x_m / 3.0;
                DrawArrow(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-(di_x_m_alpha / 2.0 + sorta) - felta)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0.95 * hinito))),
                                        new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(felta)), 0.19 * felta, 180,
                                        originX, originZ, scalafila, clrData, 1, cv);

                string etichette = "kh=" + ParatiePlus.Util.NumericUtils.PrintFormat(this._kh) + " g";

                // Labels are shifted sideways depending on the sign of kv, so they do not overlap
                // the vertical arrow.
                double flehta = (double)this._kv < 0 ? 1.6 : 1.0;
                _pos1canvas = ConvertPointToCanvas(new ParatiePlusModel.Model.PointXZ(new Nullable<double>(-(di_x_m_alpha / 2.0 + sorta) - flehta * felta), new Nullable<double>(0.95 * hinito + 0.19 * felta + 0.40)),
                                                    originX, originZ, scalafila);
                DrawTextOnCanvasXY(etichette, clrData, 0, _pos1canvas, cv);

                // vertical forces
                if ((double)this._kv != 0)
                {
                    // The vertical arrow's length is in proportion to the horizontal one by kv/kh.
                    // It points down for positive kv and up for negative kv. This branch runs only
                    // with kh > 0, so the ratio is finite.
                    DrawArrow(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-(di_x_m_alpha / 2.0 + sorta))), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>((double)0.95 * hinito - felta * (double)this._kv / (double)this._kh))),
                                    new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(Math.Abs(felta * (double)this._kv / (double)this._kh))), 0.19 * felta, -90 * (Math.Sign((double)this._kv)),
                                    originX, originZ, scalafila, clrData, 1, cv);
                    // With kh = 0.10 and kv = 0.05, the vertical arrow is 0.65 long and its tip is
                    // at (−3.01, 5.05), so both arrows start at (−3.01, 5.7). This label sits at
                    // half that drop, shifted 0.30 to the right.
                    _pos1canvas = ConvertPointToCanvas(new ParatiePlusModel.Model.PointXZ(new Nullable<double>(-(di_x_m_alpha / 2.0 + sorta) + 0.30), new Nullable<double>(0.95 * hinito - 0.5 * felta * (double)this._kv / (double)this._kh + 0.35)),
                                                        originX, originZ, scalafila);
                    DrawTextOnCanvasXY("kv=" + ParatiePlus.Util.NumericUtils.PrintFormat(this._kv) + " g", clrData, 0, _pos1canvas, cv);
                }
                // The θ label uses the opposite horizontal offsets to the kh label, so the two
                // trade places when kv changes sign.
                etichette = "θ = " + ParatiePlus.Util.NumericUtils.PrintFormat(this._theta) + " °";
                flehta = (double)this._kv < 0 ? 1.0 : 1.6;
                _pos1canvas = ConvertPointToCanvas(new ParatiePlusModel.Model.PointXZ(new Nullable<double>(-(di_x_m_alpha / 2.0 + sorta) - flehta * felta), new Nullable<double>(0.95 * hinito - 0.1)),
                                                    originX, originZ, scalafila);
                DrawTextOnCanvasXY(etichette, clrData, 0, _pos1canvas, cv);
            }
            
            #endregion kh

            #endregion

            // The frame is drawn only on the light background.
            if (this._isCanvasLight)
                DrawCanvasFrame(cv, clrData);
        }


        /// <summary>
        /// Draws a one-pixel border round the whole canvas from its current actual size, repeating
        /// the first corner to close it. Fill is null, so the sketch underneath stays visible.
        /// </summary>
        private void DrawCanvasFrame(Canvas canvas, Color color)
        {
            Polygon poly = new Polygon();
            double width = canvas.ActualWidth;
            double height = canvas.ActualHeight;
            poly.Points.Add(new Point(0, 0));
            poly.Points.Add(new Point(width, 0));
            poly.Points.Add(new Point(width, height));
            poly.Points.Add(new Point(0, height));
            poly.Points.Add(new Point(0, 0));

            poly.Stroke = new SolidColorBrush(color);
            poly.Fill = null;
            poly.StrokeThickness = 1;

            canvas.Children.Add(poly);
        }

        /// <summary>
        /// draws an arrow of given length, tip size and direction on the canvas
        /// </summary>
        private void DrawArrow(ParatiePlusModel.Model.PointXZ tip, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength l, double tipdim, double angle,
            double offsetX, double offsetY, double zoom, Color color, double thickness, Canvas canvas, double[] linePattern = null)
        {

            // Without an explicit tip size, the head is 19% of the length. The head offsets below
            // are written for 0.19 and then rescaled.
            double tip_size = tipdim > 0 ? tipdim : 0.19 * (double)l;

            // An arrow of zero or negative length draws nothing.
            if ((double)l > 0)
            {
                // calculate tip transformation
                double angl_rad = angle * Math.PI / 180;
                // The names are swapped, but the values make this a standard rotation by angle: x'
                // = x·cos − z·sin, z' = x·sin + z·cos.
                double rot_cos = Math.Sin(angl_rad);
                double rot_sen = Math.Cos(angl_rad);
                List<ParatiePlusModel.Model.PointXZ> poli = new List<ParatiePlusModel.Model.PointXZ>();
                // The arrow is built pointing along +x with its tip at the origin. The barbs are
                // traced out and back, so a single polyline draws the whole head.
                poli.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-(double)l)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0))));
                poli.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0))));
                // With tip_size equal to 0.19 the offsets are used as written. A tip of 0.38
                // doubles them, so the barb ends move to (−0.38, ±0.14).
                poli.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-0.09 * tip_size / 0.19)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-0.03 * tip_size / 0.19))));
                poli.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-tip_size)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-0.07 * tip_size / 0.19))));
                poli.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-0.09 * tip_size / 0.19)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-0.03 * tip_size / 0.19))));
                poli.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0))));
                poli.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-0.09 * tip_size / 0.19)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0.03 * tip_size / 0.19))));
                poli.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-tip_size)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0.07 * tip_size / 0.19))));
                poli.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(-0.09 * tip_size / 0.19)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(0.03 * tip_size / 0.19))));
                // The points are rotated and then moved to the tip in place. poli is local, so no
                // caller's points change.
                foreach (ParatiePlusModel.Model.PointXZ pr in poli)
                {
                    double xx = (double)pr.X;
                    double yy = (double)pr.Z;
                    double xmul = xx * rot_sen - yy * rot_cos + (double)tip.X;
                    double yrot = xx * rot_cos + yy * rot_sen + (double)tip.Z;
                    pr.X = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(xmul));
                    pr.Z = new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(yrot));
                }
                DrawPolylineOnCanvas("", ConvertPointsToCanvas(poli, offsetX, offsetY, zoom), color, thickness, false, canvas, linePattern);
            }
        }

        /// <summary>
        /// Convert math representation to cnavas coordinates
        /// </summary>
        private List<ParatiePlusModel.Model.PointXZ> ConvertPointsToCanvas(List<ParatiePlusModel.Model.PointXZ> points, double offsetX, double offsetY, double zoom)
        {
            List<ParatiePlusModel.Model.PointXZ> _points = new List<ParatiePlusModel.Model.PointXZ>();
            foreach (ParatiePlusModel.Model.PointXZ p in points)
            {
                // Example with the sketch's scale 42.86 and offsets 345 and 272.1: model point (0,
                // 6) becomes (345, −15), which the drawing helpers place at y = 15 px.
                ParatiePlusModel.Model.PointXZ _newPosition = ConvertPointToCanvas(p, offsetX, offsetY, zoom);
                _points.Add(_newPosition);
            }

            return _points;
        }

        /// <summary>
        /// Convert math representation to canvas coordinates
        /// </summary>
        private ParatiePlusModel.Model.PointXZ ConvertPointToCanvas(ParatiePlusModel.Model.PointXZ point, double offsetX, double offsetY, double zoom)
        {
            // The point is moved into canvas space with Z still pointing up (z·zoom − offset). The
            // drawing helpers negate Z when they place elements, so the screen position is y =
            // offset − z·zoom.
            return new ParatiePlusModel.Model.PointXZ(
                    new Nullable<double>(((double)point.X) * zoom + offsetX), new Nullable<double>(((double)point.Z) * zoom - offsetY));
        }



        /// <summary>
        /// draw a polyline (optionally filled, optionally labelled) on the canvas panel
        /// </summary>
        private void DrawPolylineOnCanvas(string text, List<ParatiePlusModel.Model.PointXZ> points, Color color, double thickness, bool fillzone, Canvas canvas, double[] linePattern = null)
        {
            // A label is added only for non-empty text and at least one point. It is placed at the
            // first point with Z negated, the same way as the lines.
            if ((points.Count > 0) && (!String.IsNullOrEmpty(text)))
            {
                Label myLabel = new Label();
                myLabel.Foreground = new SolidColorBrush(color);
                myLabel.Content = text;

                canvas.Children.Add(myLabel);
                Canvas.SetLeft(myLabel, (double)points[0].X);      // canvas is y-inverted with respect to math 
                Canvas.SetTop(myLabel, -(double)points[0].Z);
            }
            // Filled polygons get only a fill, with no stroke brush. A border needs a separate
            // unfilled call.
            if (fillzone)
            {
                // the zone of the section of the wall is filled with a color
                Polygon poly = new Polygon();
                foreach (ParatiePlusModel.Model.PointXZ point in points)
                {
                    Point _tmp = new Point();
                    _tmp.X = (double)point.X;
                    _tmp.Y = -(double)point.Z;        // canvas is y-inverted with respect to math 
                    poly.Points.Add(_tmp);
                }
                // Alpha is forced to 255, so a translucent colour is drawn opaque.
                poly.Fill = new SolidColorBrush(Color.FromArgb(255, color.R, color.G, color.B));
                poly.StrokeThickness = thickness;
                canvas.Children.Add(poly);
            }
            else
            {
                // this is for wall sections
                for (int i = 0; i < points.Count - 1; i++)
                {
                    Line myLine = new Line();
                    myLine.Stroke = new SolidColorBrush(color);
                    myLine.StrokeThickness = thickness;
                    if (linePattern != null)
                    {
                        myLine.StrokeDashArray = new DoubleCollection(linePattern);
                    }
                    myLine.X1 = (double)points[i].X;
                    myLine.Y1 = -(double)points[i].Z;  // canvas is y-inverted with respect to math
                    myLine.X2 = (double)points[i + 1].X;
                    myLine.Y2 = -(double)points[i + 1].Z; // canvas is y-inverted with respect to math

                    canvas.Children.Add(myLine);
                }
            }
        }

        /// <summary>
        /// draw an arc on the canvas panel
        /// </summary>
        private void DrawArcOnCanvas(ParatiePlusModel.Model.PointXZ center, ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength radius, ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle angl1, ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle angl2,
            double offsetX, double offsetY, double zoom, Color color, double thickness, Canvas canvas, double[] linePattern = null)
        {
            double ang_interval = (double)angl2 - (double)angl1;
            // A zero radius or zero sweep draws nothing. A negative sweep draws clockwise. The arc
            // is always dashed, whatever pattern is passed in.
            if (((double)radius > 0) && (ang_interval != 0))
            {
                List<ParatiePlusModel.Model.PointXZ> pr = new List<ParatiePlusModel.Model.PointXZ>();
                // 100 steps give 101 points, including both ends.
                int arc_steps = 100;
                double start_angle = (double)angl1 * Math.PI / 180;
                // step in radiants
                double step = ang_interval * Math.PI / 180 / arc_steps;

                for (int i = 0; i <= arc_steps; i++)
                {
                    // Angles run counter-clockwise from +x in model space, and the Y flip in the
                    // drawing helpers keeps them counter-clockwise on screen. For β = 10° and
                    // radius 1.34 at (0, 6), the last point is about (1.32, 6.23).
                    double x5 = (double)center.X + (double)radius * Math.Cos(start_angle);
                    double y5 = (double)center.Z + (double)radius * Math.Sin(start_angle);
                    start_angle += step;
                    pr.Add(new ParatiePlusModel.Model.PointXZ(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(x5)), new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(new Nullable<double>(y5))));
                }
                DrawPolylineOnCanvas("", ConvertPointsToCanvas(pr, offsetX, offsetY, zoom), color, thickness, false, canvas, new double[2] { 4, 2 });
            }
        }

        /// <summary>
        /// draw the wall on the canvas panel
        /// </summary>
        private void DrawWallOnCanvas(string text, double minZ, double maxZ, double x, Color color, Canvas canvas)
        {
            Line myLine = new Line();
            myLine.Stroke = new SolidColorBrush(color);
            myLine.StrokeDashArray = new DoubleCollection(new double[4] { 4, 2, 1, 2 });
            myLine.StrokeThickness = 1;
            myLine.X1 = x;
            myLine.Y1 = minZ;
            myLine.X2 = x;
            myLine.Y2 = maxZ;

            Label myLabel = new Label();
            myLabel.Foreground = new SolidColorBrush(color);

            myLabel.Content = text;
            myLabel.RenderTransform = new RotateTransform(-90);

            canvas.Children.Add(myLabel);
            Canvas.SetLeft(myLabel, x - 25);
            Canvas.SetTop(myLabel, 45);

            canvas.Children.Add(myLine);
        }

        /// <summary>
        /// draw a plot boundary on the canvas panel
        /// </summary>
        private void DrawBoundary(ParatiePlusModel.Model.PointXZ screenMin, ParatiePlusModel.Model.PointXZ screenMax, ParatiePlusModel.Model.PointXZ physicalMin, ParatiePlusModel.Model.PointXZ physicalMax, Color color, Canvas canvas)
        {
            // The four sides are drawn as separate dashed two-point lines through
            // DrawPolylineOnCanvas, which negates Z. screenMin and screenMax are therefore
            // expected in the same form as ConvertPointToCanvas output.
            List<ParatiePlusModel.Model.PointXZ> longarina = new List<ParatiePlusModel.Model.PointXZ>();
            List<ParatiePlusModel.Model.PointXZ> longarina2 = new List<ParatiePlusModel.Model.PointXZ>();
            List<ParatiePlusModel.Model.PointXZ> longarina3 = new List<ParatiePlusModel.Model.PointXZ>();
            List<ParatiePlusModel.Model.PointXZ> longarina4 = new List<ParatiePlusModel.Model.PointXZ>();
            longarina.Add(new ParatiePlusModel.Model.PointXZ(screenMin.X, screenMax.Z));
            longarina.Add(new ParatiePlusModel.Model.PointXZ(screenMax.X, screenMax.Z));
            longarina3.Add(new ParatiePlusModel.Model.PointXZ(screenMin.X, screenMin.Z));
            longarina3.Add(new ParatiePlusModel.Model.PointXZ(screenMax.X, screenMin.Z));
            longarina4.Add(new ParatiePlusModel.Model.PointXZ(screenMin.X, screenMin.Z));
            longarina4.Add(new ParatiePlusModel.Model.PointXZ(screenMin.X, screenMax.Z));

            longarina2.Add(new ParatiePlusModel.Model.PointXZ(screenMax.X, screenMin.Z));
            longarina2.Add(new ParatiePlusModel.Model.PointXZ(screenMax.X, screenMax.Z));

            DrawPolylineOnCanvas("", longarina, color, 1, false, canvas, new double[2] { 4, 2 });
            DrawPolylineOnCanvas("", longarina3, color, 1, false, canvas, new double[2] { 4, 2 });
            DrawPolylineOnCanvas("", longarina4, color, 1, false, canvas, new double[2] { 4, 2 });
            DrawPolylineOnCanvas("", longarina2, color, 1, false, canvas, new double[2] { 4, 2 });

            // The x limits are rotated −90° and placed halfway up the frame. DrawTextOnCanvas does
            // not flip Z, so the Z values are negated here by hand.
            DrawTextOnCanvas(((double)physicalMin.X).ToString(), color, -90, new ParatiePlusModel.Model.PointXZ(new Nullable<double>(((double)screenMin.X) - 20), new Nullable<double>(-(((double)screenMin.Z) + (((double)screenMax.Z) - ((double)screenMin.Z)) / 2))), canvas);
            DrawTextOnCanvas(((double)physicalMax.X).ToString(), color, -90, new ParatiePlusModel.Model.PointXZ(new Nullable<double>(((double)screenMax.X) - 5), new Nullable<double>(-(((double)screenMin.Z) + (((double)screenMax.Z) - ((double)screenMin.Z)) / 2))), canvas);

            // The z limits are written upright at the right edge, 15 px above their horizontal
            // sides.
            DrawTextOnCanvas(((double)physicalMin.Z).ToString(), color, 0, new ParatiePlusModel.Model.PointXZ(new Nullable<double>(((double)screenMax.X)), new Nullable<double>(-15 - ((double)screenMin.Z))), canvas);
            DrawTextOnCanvas(((double)physicalMax.Z).ToString(), color, 0, new ParatiePlusModel.Model.PointXZ(new Nullable<double>(((double)screenMax.X)), new Nullable<double>(-15 - ((double)screenMax.Z))), canvas);
        }

        /// <summary>
        /// draw simple text on canvas
        /// </summary>
        private void DrawTextOnCanvas(string text, Color color, double rotation, ParatiePlusModel.Model.PointXZ point, Canvas canvas)
        {
            Label myLabel = new Label();
            myLabel.Foreground = new SolidColorBrush(color);

            myLabel.Content = text;
            // By default RotateTransform turns the label about its top-left corner, so a rotated
            // label hangs from the given point rather than centring on it.
            myLabel.RenderTransform = new RotateTransform(rotation);

            canvas.Children.Add(myLabel);
            // The point is taken as canvas pixels with no Y flip.
            Canvas.SetLeft(myLabel, (double)point.X);
            Canvas.SetTop(myLabel, (double)point.Z);
        }
        /// <summary>
        /// testo in coordinate fisiche
        /// </summary>
        private void DrawTextOnCanvasXY(string text, Color color, double rotation, ParatiePlusModel.Model.PointXZ point, Canvas canvas)
        {
            Label myLabel = new Label();
            myLabel.Foreground = new SolidColorBrush(color);

            myLabel.Content = text;
            myLabel.RenderTransform = new RotateTransform(rotation);

            canvas.Children.Add(myLabel);
            Canvas.SetLeft(myLabel, (double)point.X);
            // Unlike DrawTextOnCanvas, this negates Z, so it expects points from
            // ConvertPointToCanvas.
            Canvas.SetTop(myLabel, -(double)point.Z);
        }
        #endregion
        #endregion

    }
}
