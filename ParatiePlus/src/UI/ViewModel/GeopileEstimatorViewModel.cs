/*
 * Estimates, for a single pile, a limiting soil-pressure profile along its length, hands it to
 * Geopile_utils.UltimateLoad, and draws the results in five OxyPlot models: a pile sketch, bending
 * moment, shear, pressure and a curve of the returned value against Zc. Every input property
 * setter calls update, which calls calculate; calculate recomputes the seismic angles and passive
 * coefficients, fills the depth arrays and rebuilds four of the plots synchronously. The commands
 * also run calculateHvar, which sweeps Zc over the pile length for three choices of Kp and can
 * show the table as text or write it to an Excel workbook. Both calculations share the depth
 * arrays and the Kp fields, and both write plot controllers into the view, so the view must be
 * assigned before any setter or command runs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Shapes;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using Microsoft.Win32;
using ParatiePlusModel.Model;
using CommunityToolkit.Mvvm.Input;
using OxyPlot.Wpf;
using MessageBox = System.Windows.MessageBox;
using ParatiePlus.UI.Component.View;
using QuaveVia;
using ICommand = System.Windows.Input.ICommand;
using Polygon = System.Windows.Shapes.Polygon;
using Environment = ParatiePlusModel.Model.Environment;
using System.Windows;
using System.Runtime.InteropServices;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Reflection;
using System.Data.OleDb;
using ParatiePlus.UI.View;
using FormulasLibrary;
using static ParatiePlusLocalization.GeopileEstimatorRes;
using System.Drawing.Imaging;
using System.Drawing;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Inputs are change-notifying properties built on the base class's Set and
    /// RaisePropertyChanged; outputs are the five PlotModel properties plus the Theta and Kp
    /// properties that calculate rewrites.
    /// </summary>
    public class GeopileEstimatorViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Logs a debug line each time one of the commands below is executed.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(GeopileEstimatorViewModel));

        private const double PaddingX = 90;
        /// <summary>
        /// Used by calculate as the IntervalLength of the moment, shear and pressure axes, the
        /// approximate screen distance between their major ticks.
        /// </summary>
        private const double PaddingZ = 30;
        /// <summary>
        /// Unit labels for length, force per unit and moment per unit in the current unit system,
        /// captured once in the constructor and reused in axis titles, plot annotations and
        /// reports.
        /// </summary>
        private string uz;
        private string uv;
        private string um;

        /// <summary>
        /// Depth profile arrays, each npts long and indexed from the pile head (index 0, z = 0)
        /// down to the tip; z, pdown and pup are filled by the calculations, while vpile, mpile and
        /// ppile receive copies of UltimateLoad's output.
        /// </summary>
        private double[] SOIL_SIGMAV, pup, pdown, mpile, vpile, ppile, z;
        /// <summary>
        /// Scratch copies of the passive coefficients; in calculate's depth loop kpup and kpdown
        /// are overwritten point by point with blended values, so after the loop they hold the
        /// values for the tip.
        /// </summary>
        private double kpup, kpdown, kpupSub, kpdownSub;

        /// <summary>
        /// Colour of the moment, shear and pressure curves and of the first Zc-sweep curve.
        /// </summary>
        private OxyPlot.OxyColor linecolor = OxyPlot.OxyColors.Red;
        /// <summary>
        /// Each model gets its axes in the constructor; calculate rebuilds the series of the pile,
        /// moment, shear and soil models, and calculateHvar fills PlotModelZcVar.
        /// </summary>
        public PlotModel PlotModelBmom { get; set; }
        public PlotModel PlotModelShear { get; set; }
        public PlotModel PlotModelSoil { get; set; }
        public PlotModel PlotModelPile { get; set; }
        public PlotModel PlotModelZcVar { get; set; }

        /// <summary>
        /// One controller per plot, with middle-button drag bound to panning; calculate rebinds it
        /// and assigns it to the matching PlotView of the view on each run.
        /// </summary>
        PlotController plotControllerBmom = new PlotController();
        PlotController plotControllerShear = new PlotController();
        PlotController plotControllerSoil = new PlotController();
        PlotController plotControllerPile = new PlotController();
        PlotController plotControllerZcVar = new PlotController();


        /// <summary>
        /// Axes are kept as fields so calculate can reset their ranges directly instead of
        /// searching the models' axis collections.
        /// </summary>
        private readonly LinearAxis _bAxis = new LinearAxis();
        private readonly LinearAxis _vAxis = new LinearAxis();
        private readonly LinearAxis _pAxis = new LinearAxis();
        private readonly LinearAxis _pileAxis = new LinearAxis();
        private readonly LinearAxis _hAxis = new LinearAxis();
        private readonly LinearAxis _zBmomAxis = new LinearAxis();
        private readonly LinearAxis _zShearAxis = new LinearAxis();
        private readonly LinearAxis _zSoilAxis = new LinearAxis();
        private readonly LinearAxis _zPileAxis = new LinearAxis();
        private readonly LinearAxis _zcAxis = new LinearAxis();


        //proprietà modificabili
        private int npts = 201;
        /// <summary>
        /// Set through the View property; calculate, calculateHvar and the Ok command dereference
        /// it.
        /// </summary>
        private GeopileEstimatorView _view = null;


        /// <summary>
        /// Builds the five plot models with titled axes and allocates the profile arrays; no
        /// calculation runs until View is assigned or a property changes.
        /// </summary>
        public GeopileEstimatorViewModel()
        {
            // Zero-valued quantities are created only to read the unit label of the current unit
            // system.
            uz = new PhysicalLength(0.0).UomLabelOfCurrentUomSystem;
            uv = new PhysicalForcePerUnit(0.0).UomLabelOfCurrentUomSystem;
            um = new PhysicalMomentPerUnit(0.0).UomLabelOfCurrentUomSystem;

            //plot pile
            PlotModelPile = new PlotModel();
            this.PlotModelPile.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            // Narrow margins hold only until the first calculate, which sets 60, 4, 60, 40 on
            // every plot it redraws.
            this.PlotModelPile.PlotMargins = new OxyThickness(10, 10, 10, 10);

            this.PlotModelPile.Axes.Clear();
            // The axis keys set here ("Y", "Z", "V", "M") are what the series in calculate refer
            // to through XAxisKey and YAxisKey.
            AddAxisToPlotModel(_pileAxis, AxisPosition.Bottom, ParatiePlusLocalization.GeopileEstimatorRes.Geometry + " [" + uz + "]", "Y", PlotModelPile);
            AddAxisToPlotModel(_zPileAxis, AxisPosition.Left, "Z [" + uz + "]", "Z", PlotModelPile);

            plotControllerPile.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);

            //plot Zc var
            PlotModelZcVar = new PlotModel();
            this.PlotModelZcVar.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            this.PlotModelZcVar.PlotMargins = new OxyThickness(10, 10, 10, 10);

            this.PlotModelZcVar.Axes.Clear();
            AddAxisToPlotModel(_hAxis, AxisPosition.Bottom, "H [" + uv + "]", "V", PlotModelZcVar);
            AddAxisToPlotModel(_zcAxis, AxisPosition.Left, "Zc [" + uz + "]", "Z", PlotModelZcVar);

            plotControllerZcVar.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);

            //plot bmom
            PlotModelBmom = new PlotModel();
            this.PlotModelBmom.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            this.PlotModelBmom.PlotMargins = new OxyThickness(10, 10, 10, 10);

            this.PlotModelBmom.Axes.Clear();
            AddAxisToPlotModel(_bAxis, AxisPosition.Bottom, Moment + " [" + um + "]", "M", PlotModelBmom);
            AddAxisToPlotModel(_zBmomAxis, AxisPosition.Left, "Z [" + uz + "]", "Z", PlotModelBmom);
            plotControllerBmom.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);

            //plot shear
            PlotModelShear = new PlotModel();
            this.PlotModelShear.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            this.PlotModelShear.PlotMargins = new OxyThickness(10, 10, 10, 10);

            this.PlotModelShear.Axes.Clear();
            AddAxisToPlotModel(_vAxis, AxisPosition.Bottom, Shear + " [" + uv + "]", "V", PlotModelShear);
            AddAxisToPlotModel(_zShearAxis, AxisPosition.Left, "Z [" + uz + "]", "Z", PlotModelShear);
            plotControllerShear.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);

            //plot soil
            PlotModelSoil = new PlotModel();
            this.PlotModelSoil.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            this.PlotModelSoil.PlotMargins = new OxyThickness(10, 10, 10, 10);

            this.PlotModelSoil.Axes.Clear();
            // Tidies the pressure unit label for display: semicolons are dropped and ^2 and ^3
            // become superscript characters, so a label written as m^2 shows as m².
            string thelabel = UomSystem.GetUomLabel(PhysicalTypeEnum.PRESSURE, ParatiePlusModel.Model.Environment.CurrentUomSystem).Replace(";", "").Replace("^2", "²").Replace("^3", "³");
            AddAxisToPlotModel(_pAxis, AxisPosition.Bottom, "p [" + thelabel + "]", "V", PlotModelSoil);
            AddAxisToPlotModel(_zSoilAxis, AxisPosition.Left, "Z [" + uz + "]", "Z", PlotModelSoil);
            plotControllerSoil.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);

            // Sized once from npts and reused by both calculations; nothing reallocates them
            // later, so npts must not change after construction.
            ppile = new double[npts]; mpile = new double[npts]; vpile = new double[npts];
            z = new double[npts];
            SOIL_SIGMAV = new double[npts];
            pup = new double[npts]; pdown = new double[npts];
        }

        public void Init()
        {
        }

        public GeopileEstimatorView View
        {
            // Assigning the view triggers the first update, so the plots are filled as soon as the
            // view is attached.
            set { _view = value; update(); }
        }

        #region properties

        /// <summary>
        /// Friction angle in degrees, default 30; it also caps Delta, DeltaSlider and BetaSlider.
        /// </summary>
        private PhysicalAngle _phi = new PhysicalAngle(30.0);
        public const string PhiPropertyName = "Phi";
        /// <summary>
        /// Plain double mirror of Phi for a slider control.
        /// </summary>
        double _phiSlider = 30.0;
        public PhysicalAngle Phi
        {
            get { return _phi; }
            set { Set(PhiPropertyName, ref _phi, value); update(); }
        }
        public const string PhiSliderPropertyName = "PhiSlider";
        /// <summary>
        /// Slider entry point for Phi: the double is wrapped in a PhysicalAngle and Phi is raised
        /// as changed so controls bound to Phi refresh before the recalculation.
        /// </summary>
        public double PhiSlider
        {
            get { return _phiSlider; }
            set
            {
                Set(PhiSliderPropertyName, ref _phiSlider, value);
                _phi = new PhysicalAngle(_phiSlider);
                RaisePropertyChanged(PhiPropertyName);
                update();
            }
        }


        /// <summary>
        /// Defaults are written in the M_KN_S_K system and converted to the current unit system, so
        /// cohesion starts at 0 and the other inputs at 19, 0.5, 8, 250, 3, -1 and -9 in those
        /// units.
        /// </summary>
        private PhysicalPressure _cohe = new PhysicalPressure(UomSystem.Convert(new PhysicalPressure(0.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
        public const string CohePropertyName = "Cohe";
        public PhysicalPressure Cohe
        {
            get { return _cohe; }
            set { Set(CohePropertyName, ref _cohe, value); update(); }
        }

        /// <summary>
        /// Used as b in the calculations, the unit weight that multiplies depth below the head to
        /// give vertical stress.
        /// </summary>
        private PhysicalUnitWeight _gammaSat = new PhysicalUnitWeight(UomSystem.Convert(new PhysicalUnitWeight(19.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
        public const string GammaSatPropertyName = "GammaSat";
        public PhysicalUnitWeight GammaSat
        {
            get { return _gammaSat; }
            set { Set(GammaSatPropertyName, ref _gammaSat, value); update(); }
        }

        /// <summary>
        /// Its ratio to Hspacing scales the pressure in one branch of the formula, and the spacing
        /// test against three diameters picks that branch.
        /// </summary>
        private PhysicalLength _pileDia = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
        public const string PileDiaPropertyName = "PileDia";
        public PhysicalLength PileDia
        {
            get { return _pileDia; }
            set { Set(PileDiaPropertyName, ref _pileDia, value); update(); }
        }

        /// <summary>
        /// Split into npts-1 equal steps: 8 / 200 = 0.04 per step with the defaults.
        /// </summary>
        private PhysicalLength _pileLength = new PhysicalLength(UomSystem.Convert(new PhysicalLength(8.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
        public const string PileLengthPropertyName = "PileLength";
        public PhysicalLength PileLength
        {
            get { return _pileLength; }
            set { Set(PileLengthPropertyName, ref _pileLength, value); update(); }
        }

        /// <summary>
        /// Divided by Hspacing to give the kh argument of UltimateLoad: 250 / 3 ≈ 83.33 with the
        /// defaults.
        /// </summary>
        private PhysicalMoment _my = new PhysicalMoment(UomSystem.Convert(new PhysicalMoment(250.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
        public const string MyPropertyName = "My";
        public PhysicalMoment My
        {
            get { return _my; }
            set { Set(MyPropertyName, ref _my, value); update(); }
        }

        private PhysicalLength _hspacing = new PhysicalLength(UomSystem.Convert(new PhysicalLength(3.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
        public const string HspacingPropertyName = "Hspacing";
        public PhysicalLength Hspacing
        {
            get { return _hspacing; }
            set { Set(HspacingPropertyName, ref _hspacing, value); update(); }
        }

        /// <summary>
        /// Depths are negative downward from 0 at the pile head; Zc marks where Nc switches from 9
        /// to 4 and is the first argument passed to UltimateLoad.
        /// </summary>
        private PhysicalLength _zc = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-1.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
        public const string ZcPropertyName = "Zc";
        public PhysicalLength Zc
        {
            get { return _zc; }
            set { Set(ZcPropertyName, ref _zc, value); update(); }
        }

        /// <summary>
        /// With the default of -9 the water table lies below the 8-long pile, so the pore-pressure
        /// terms stay zero down to the tip.
        /// </summary>
        private PhysicalLength _zwt = new PhysicalLength(UomSystem.Convert(new PhysicalLength(-9.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value);
        public const string ZwtPropertyName = "Zwt";
        public PhysicalLength Zwt
        {
            get { return _zwt; }
            set { Set(ZwtPropertyName, ref _zwt, value); update(); }
        }

        /// <summary>
        /// calculate rewrites _kpup from Phi, Beta and Theta on every update, so this property
        /// follows those inputs.
        /// </summary>
        private PhysicalPure _kpup = new PhysicalPure(0.0);
        public const string KpupPropertyName = "Kpup";
        public PhysicalPure Kpup
        {
            get { return _kpup; }
            set { Set(KpupPropertyName, ref _kpup, value); update(); }
        }

        private PhysicalPure _kpdown = new PhysicalPure(0.0);
        public const string KpdownPropertyName = "Kpdown";
        public PhysicalPure Kpdown
        {
            get { return _kpdown; }
            set { Set(KpdownPropertyName, ref _kpdown, value); update(); }
        }

        /// <summary>
        /// Same as Kpup but computed with ThetaSub, the angle calctheta(true) gives for the
        /// submerged case.
        /// </summary>
        private PhysicalPure _kpupSub = new PhysicalPure(0.0);
        public const string KpupSubPropertyName = "KpupSub";
        public PhysicalPure KpupSub
        {
            get { return _kpupSub; }
            set { Set(KpupSubPropertyName, ref _kpupSub, value); update(); }
        }

        private PhysicalPure _kpdownSub = new PhysicalPure(0.0);
        public const string KpdownSubPropertyName = "KpdownSub";
        public PhysicalPure KpdownSub
        {
            get { return _kpdownSub; }
            set { Set(KpdownSubPropertyName, ref _kpdownSub, value); update(); }
        }

        PhysicalAngle _delta = new PhysicalAngle(15.0);
        double _deltaSlider = 15.0;
        public const string DeltaPropertyName = "Delta";
        /// <summary>
        /// Setting Delta stores the value, clamps it to Phi and raises the change again, so with
        /// Phi = 30 an input of 35 ends as 30.
        /// </summary>
        public PhysicalAngle Delta
        {
            get { return _delta; }
            set
            {
                Set(DeltaPropertyName, ref _delta, value);
                _delta = new PhysicalAngle(Math.Min(_delta.Value.Value, _phi.Value.Value));
                RaisePropertyChanged(DeltaPropertyName);
                update();
            }
        }
        public const string DeltaSliderPropertyName = "DeltaSlider";
        public double DeltaSlider
        {
            get { return _deltaSlider; }
            set
            {
                Set(DeltaSliderPropertyName, ref _deltaSlider, value);
                // Same clamp as Delta on the slider value, which is then copied into _delta; with
                // Phi = 30 a slider value of 40 gives 30.
                _deltaSlider = Math.Min(_deltaSlider, _phi.Value.Value);
                _delta = new PhysicalAngle(_deltaSlider);
                RaisePropertyChanged(DeltaPropertyName);
                update();
            }
        }

        public const string BetaPropertyName = "Beta";
        PhysicalAngle _beta = new PhysicalAngle(0);
        public PhysicalAngle Beta
        {
            get { return _beta; }
            set { Set(BetaPropertyName, ref _beta, value); update(); }
        }

        public const string BetaSliderPropertyName = "BetaSlider";
        double _betaSlider = 0.0;
        public double BetaSlider
        {
            get { return _betaSlider; }
            set
            {
                // Clamps the slider to the range 0 to Phi: with Phi = 30, 40 becomes 30 and -5
                // becomes 0, since the second line reads the already-clamped value back through
                // BetaSlider.
                Set(BetaSliderPropertyName, ref _betaSlider, value);
                _betaSlider = Math.Min(_betaSlider, _phi.Value.Value);
                _betaSlider = Math.Max(0, BetaSlider);
                _beta = new PhysicalAngle(_betaSlider);
                RaisePropertyChanged(BetaPropertyName);
                update();
            }
        }

        /// <summary>
        /// Horizontal coefficient; with the default Kv of 0.05 it gives Theta = atan(0.1 / 1.05) ≈
        /// 5.44 degrees.
        /// </summary>
        private PhysicalPure _kh = new PhysicalPure(0.1);
        public const string KhPropertyName = "Kh";
        public PhysicalPure Kh
        {
            get { return _kh; }
            set { Set(KhPropertyName, ref _kh, value); update(); }
        }

        private PhysicalPure _kv = new PhysicalPure(0.05);
        public const string KvPropertyName = "Kv";
        public PhysicalPure Kv
        {
            get { return _kv; }
            set { Set(KvPropertyName, ref _kv, value); update(); }
        }

        string _upDown;
        public const string UpDownPropertyName = "UpDown";
        /// <summary>
        /// update overwrites _upDown from the sign of Kv after every change, so a value set here is
        /// replaced at once.
        /// </summary>
        public string UpDown
        {
            set
            {
                this.Set(UpDownPropertyName, ref _upDown, value);
                update();
            }
            get { return _upDown; }
        }

        PhysicalAngle _theta = new PhysicalAngle(0);
        public const string ThetaPropertyName = "Theta";
        /// <summary>
        /// calculate replaces _theta with calctheta() on every run, so this property follows Kh and
        /// Kv.
        /// </summary>
        public PhysicalAngle Theta
        {
            get { return _theta; }
            set { Set(ThetaPropertyName, ref _theta, value); update(); }
        }

        PhysicalAngle _thetaSub = new PhysicalAngle(0);
        public const string ThetaSubPropertyName = "ThetaSub";
        public PhysicalAngle ThetaSub
        {
            get { return _thetaSub; }
            set { Set(ThetaSubPropertyName, ref _thetaSub, value); update(); }
        }

        bool _isSubmerged = false;
        public const string IsSubmergedPropertyName = "IsSubmerged";

        public bool IsSubmerged
        {
            get { return _isSubmerged; }
            set { Set(IsSubmergedPropertyName, ref _isSubmerged, value); update(); }
        }

        bool _dontDistinguishKp = false;
        public const string DontDistinguishKpPropertyName = "DontDistinguishKp";
        /// <summary>
        /// When true, calculate copies the down coefficients into the up ones (kpup = kpdown,
        /// kpupSub = kpdownSub); calculateHvar does not read this flag and instead plots its own
        /// three Kp variants.
        /// </summary>
        public bool DontDistinguishKp
        {
            get { return _dontDistinguishKp; }
            set { Set(DontDistinguishKpPropertyName, ref _dontDistinguishKp, value); update(); }
        }

        #endregion

        #region commands

        private RelayCommand _calculateCommand;
        /// <summary>
        /// Gets the CalculateCommand.
        /// </summary>
        public RelayCommand CalculateCommand
        {
            get
            {
                // Created on first access and cached, so the view binds to a single command
                // instance.
                return _calculateCommand ??
                    (_calculateCommand = new RelayCommand(
                    ExecuteCalculateCommand));
            }
        }

        /// <summary>
        /// Method to invoke when the CalculateCommand command is executed.
        /// </summary>
        private void ExecuteCalculateCommand()
        {
            // calculate clears the Zc plot, so the sweep runs afterwards to repopulate it
            // alongside the refreshed profile plots.
            logger.Debug("ExecuteCalculateCommand");
            calculate();
            calculateHvar();
        }

        private RelayCommand _listHvarCommand;
        /// <summary>
        /// Gets the ListHvarCommand.
        /// </summary>
        public RelayCommand ListHvarCommand
        {
            get
            {
                return _listHvarCommand ??
                    (_listHvarCommand = new RelayCommand(
                    ExecuteListHvarCommand));
            }
        }

        /// <summary>
        /// Method to invoke when the ListHvarCommand command is executed.
        /// </summary>
        private void ExecuteListHvarCommand()
        {
            logger.Debug("ExecuteListHvarCommand");
            // Same sequence as the Calculate command, with the sweep also showing its table in a
            // text window.
            calculate();
            calculateHvar(true);
        }

        private RelayCommand _excelHvarCommand;
        /// <summary>
        /// Gets the ExcelHvarCommand.
        /// </summary>
        public RelayCommand ExcelHvarCommand
        {
            get
            {
                return _excelHvarCommand ??
                    (_excelHvarCommand = new RelayCommand(
                    ExecuteExcelHvarCommand));
            }
        }

        /// <summary>
        /// Method to invoke when the  ExcelHvarCommand command is executed.
        /// </summary>
        private void ExecuteExcelHvarCommand()
        {
            logger.Debug("ExecuteExcelHvarCommand");
            // Same sequence, with the sweep also writing its table to an Excel workbook instead of
            // a text window.
            calculate();
            calculateHvar(false, true);
        }

        private RelayCommand _OkCommand;
        /// <summary>
        /// Gets the OkCommand.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _OkCommand ??
                    (_OkCommand = new RelayCommand(
                    ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Method to invoke when the OkCommand command is executed.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // Requires the view to be assigned.
            this._view.Close();
        }

        private RelayCommand _takeScreenshotCommand;
        /// <summary>
        /// Gets the TakeScreenshotCommand.
        /// </summary>
        public RelayCommand TakeScreenshotCommand
        {
            get
            {
                return _takeScreenshotCommand ??
                    (_takeScreenshotCommand = new RelayCommand(
                    ExecuteTakeScreenshotCommand));
            }
        }

        /// <summary>
        /// Method to invoke when the TakeScreenshotCommand command is executed.
        /// </summary>
        private void ExecuteTakeScreenshotCommand()
        {
        }
        #endregion

        //metodi per plot
        void AddAxisToPlotModel(LinearAxis axis, AxisPosition pos, string title, string key, PlotModel plotModel)
        {
            // The key lets series select this axis through XAxisKey and YAxisKey; keys only need
            // to be unique within one PlotModel, so "Z" and "V" repeat across models.
            axis.Position = pos;
            axis.Title = title;
            axis.MajorGridlineStyle = LineStyle.Solid;
            axis.MinorGridlineStyle = LineStyle.Dot;
            axis.Key = key;
            plotModel.Axes.Add(axis);
        }
        private void update()
        {
            // Kv = 0.05 gives "downward" and Kv = -0.05 gives "upward"; the label is refreshed
            // before calculate so bound text matches the inputs used.
            _upDown = (_kv >= 0 ? "down" : "up") + "ward";
            RaisePropertyChanged(GeopileEstimatorViewModel.UpDownPropertyName);
            RaisePropertyChanged(GeopileEstimatorViewModel.ThetaPropertyName);
            
            calculate();
        }
        /// <summary>
        /// Seismic angle in degrees from atan(kh / (1 + kv)); for the underwater case the ratio is
        /// first multiplied by 21/11 before the arctangent.
        /// </summary>
        private PhysicalAngle calctheta(double kh, double kv, bool isunderwater)
        {
            double arg = kh / (1.0 + kv);
            if (isunderwater)
            {
                arg = (arg * 21.0 / 11.0);
            }
            return new PhysicalAngle(Math.Atan(arg) * 180 / Math.PI);
        }

        private PhysicalAngle calctheta(bool submerged = false)
        {
            // Same formula on the Kh and Kv fields: with 0.1 and 0.05 the ratio is 0.0952, giving
            // 5.44 degrees, or 0.1818 and 10.30 degrees when submerged.
            double arg = _kh.Value.Value / (1.0 + _kv.Value.Value);
            if (submerged)
                arg = (arg * 21.0 / 11.0);
            return new PhysicalAngle(Math.Atan(arg) * 180 / Math.PI);
        }



        /// <summary>
        /// Recomputes the angles and Kp values, builds effective vertical stress and limiting
        /// pressures at npts depths from the head (z = 0) to the tip (z = -PileLength), passes them
        /// to UltimateLoad, copies back shear, moment and pressure, and redraws the pile, moment,
        /// shear and soil plots while clearing the Zc plot.
        /// </summary>
        void calculate()
        {


            // Both angles are recomputed here rather than read from Theta and ThetaSub, so the Kp
            // values below always use the current Kh and Kv.
            _theta = calctheta();
            RaisePropertyChanged(GeopileEstimatorViewModel.ThetaPropertyName);
            _thetaSub = calctheta(true);
            RaisePropertyChanged(GeopileEstimatorViewModel.ThetaSubPropertyName);

            // kpup uses +Beta and kpdown uses -Beta with the same Phi and Theta; with Beta = 0 the
            // two are equal.
            kpup = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(_phi, _beta, new PhysicalAngle(0), _theta, false);
            kpdown = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(_phi, new PhysicalAngle(-_beta.Value), new PhysicalAngle(0), _theta, false);

            // With the flag set both sides use the -Beta value, for the dry and for the submerged
            // coefficients alike.
            if (_dontDistinguishKp)
                kpup = kpdown;

            _kpup = new PhysicalPure(kpup);
            _kpdown = new PhysicalPure(kpdown);

            RaisePropertyChanged(GeopileEstimatorViewModel.KpupPropertyName);
            RaisePropertyChanged(GeopileEstimatorViewModel.KpdownPropertyName);

            kpupSub = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(_phi, _beta, new PhysicalAngle(0), _thetaSub, false);
            kpdownSub = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(_phi, new PhysicalAngle(-_beta.Value), new PhysicalAngle(0), _thetaSub, false);

            if (_dontDistinguishKp)
                kpupSub = kpdownSub;

            _kpupSub = new PhysicalPure(kpupSub);
            _kpdownSub = new PhysicalPure(kpdownSub);

            RaisePropertyChanged(GeopileEstimatorViewModel.KpupSubPropertyName);
            RaisePropertyChanged(GeopileEstimatorViewModel.KpdownSubPropertyName);

            // Unit weight of water, 10 in M_KN_S_K, converted to the current unit system.
            double a = UomSystem.Convert(new PhysicalUnitWeight(10.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
            a = new PhysicalUnitWeight(a).Value.Value;

            // Single-letter roles in the loop: b unit weight, c current depth, d water table, e
            // Zc, f ground level 0, g step, h total stress, k pore pressure, i effective stress, l
            // cohesion, m diameter over spacing.
            double b = _gammaSat.Value.Value;
            double c = 0;
            double d = _zwt.Value.Value;
            double e = _zc.Value.Value;
            double f = 0.0;
            // Depth step between profile points, 0.04 with an 8-long pile and 201 points.
            double g = PileLength.Value.Value / (npts - 1);
            double h = 0.0;
            double i = 0.0;
            double k = 0.0;
            double l = _cohe.Value.Value;
            // With the defaults 0.5 / 3 ≈ 0.167 scales the pressure in the branch selected when
            // spacing is at least three diameters.
            double m = _pileDia.Value.Value / _hspacing.Value.Value;

            // True when spacing ≥ 3 × diameter; with 3 and 0.5 it is true, so the m-scaled formula
            // is used.
            bool clay = _hspacing.Value.Value >= 3.0 * _pileDia.Value.Value;
            double kh = _my.Value.Value / _hspacing.Value.Value;

            double sigmav0 = 0.0;
            string casename = "";

            // Vertical stress at the water-table level, gammaSat times its depth: with Zwt = -5
            // and 19 it is 95; it is zero or negative when the water table is at or above the
            // head.
            double sigmavw = b * (f - d);
            for (int k1 = 0; k1 < npts; k1++)
            {
                // Total vertical stress from soil above the current depth: 19 × 4 = 76 at z = -4.
                h = b * (f - c);

                // A water table above ground level adds the weight of the water column, e.g. 10 ×
                // 2 = 20 for Zwt = +2.
                if (d > f)
                {
                    h += a * (d - f);
                }

                k = 0.0;
                // Pore pressure exists only below the water table: with Zwt = -5 at z = -8 it is
                // 10 × 3 = 30.
                if (c < d)
                {
                    k = a * (d - c);
                }

                // Effective stress; continuing the Zwt = -5 example at z = -8: 152 - 30 = 122.
                i = h - k;
                // Depth is stored before stepping, so z[0] = 0 and z[npts-1] = -(npts-1)·g, which
                // is -PileLength.
                z[k1] = c;


                c = c - g;

                // Nc is 9 below Zc and 4 at or above it; with Zc = -1, z = -0.96 takes 4 and z =
                // -1.04 takes 9.
                double Nc = 9.0;
                if (z[k1] >= e)
                {
                    Nc = 4.0;
                }
                // Point values start from the dry coefficients and are blended only below the
                // water table.
                kpdown = _kpdown;
                kpup = _kpup;
                if (k > 0.0 && i > 0.0)
                {
                    if (sigmavw > 0)
                    {
                        // Weighted by the stress carried above and below the water table: with i =
                        // 122 and sigmavw = 95 the dry coefficient gets 95/122 and the submerged
                        // one 27/122.
                        kpdown = (_kpdown * sigmavw + _kpdownSub * (i - sigmavw)) / i;
                        kpup = (_kpup * sigmavw + _kpupSub * (i - sigmavw)) / i;
                    }
                    else
                    {
                        // With the water table at or above the head, all effective stress is below
                        // water, so the submerged coefficients apply fully.
                        kpdown = kpdownSub;
                        kpup = kpupSub;
                    }
                }

                if (clay)
                {
                    // Defaults at z = -4 (i = 76, Nc = 9, cohesion 0, m = 1/6) give pdown =
                    // (1/6)(3 · Kp · 76) = 38 · Kp.
                    pdown[k1] = m * (3.0 * kpdown * i + Nc * l);
                    pup[k1] = m * (3.0 * kpup * i + Nc * l);
                }
                else
                {
                    // Branch for spacing below three diameters: Kp·i plus a cohesion term 2·c·√Kp,
                    // with no m scaling.
                    pdown[k1] = kpdown * i + 2.0 * l * Math.Sqrt(kpdown);
                    pup[k1] = kpup * i + 2.0 * l * Math.Sqrt(kpup);
                }
            }
           // Item1 is displayed as the case name and Item2 as the value F next to the Zc marker;
           // Items 5, 6 and 7 become the shear, moment and pressure curves.
           Tuple <string, double, double, double[], double[], double[], double[], Tuple<double[]>> results = Geopile_utils.UltimateLoad(Environment.CurrentUomSystem, e, z, pdown, pup, kh);
            // CopyTo throws if a returned array is longer than npts, so UltimateLoad's profiles
            // must match the depth arrays in length.
            results.Item5.CopyTo(vpile, 0);
            results.Item6.CopyTo(mpile, 0);
            results.Item7.CopyTo(ppile, 0);
            sigmav0 = results.Item2;
            casename = results.Item1;



            //-------------------------plot pile

            plotControllerPile.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);
            // The view's PlotView controls must exist here, which is why calculate needs the view
            // to be assigned.
            _view.PlotViewPile.Controller = plotControllerPile;

            PlotModelPile.Legends.Add(new Legend
            {
                LegendBackground = OxyColor.FromArgb(200, 255, 255, 255),
                LegendBorder = OxyColors.Black
            });
            // Series and annotations are cleared so each run replaces the previous drawing instead
            // of adding to it.
            PlotModelPile.Series.Clear();
            PlotModelPile.Annotations.Clear();

            PlotModelPile.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            this.PlotModelPile.PlotMargins = new OxyThickness(60, 4, 60, 40);


            // Half the diameter is drawn on each side of x = 0, in the current length unit.
            double diaInMeter = _pileDia.Value.Value;

            // Outline of the pile from tip to head; the fifth point repeats the first to close the
            // rectangle.
            var section = new LineSeries();
            section.Points.Add(new DataPoint(-diaInMeter / 2, z[npts - 1]));
            section.Points.Add(new DataPoint(diaInMeter / 2, z[npts - 1]));
            section.Points.Add(new DataPoint(diaInMeter / 2, z[0]));
            section.Points.Add(new DataPoint(-diaInMeter / 2, z[0]));
            section.Points.Add(new DataPoint(-diaInMeter / 2, z[npts - 1]));
            section.Color = OxyColors.DarkGray;
            section.StrokeThickness = 2;

            var linetip = new LineSeries();
            linetip.Points.Add(new DataPoint(0, z[npts - 1]));
            linetip.Points.Add(new DataPoint(0, z[0]));
            linetip.Color = OxyColors.DarkGray;
            linetip.StrokeThickness = 2;
            linetip.LineStyle = LineStyle.DashDot;

            // Reference lines extend 20% of the pile length to each side: 0.2 × 8 = 1.6.
            double spaz = 0.2;
            double sizetip = spaz * Math.Abs(_pileLength.Value.Value);
            // The ground, water-table and Zc lines are tilted by Beta; with Beta = 0 the sine is 0
            // and they are horizontal.
            double sintip = Math.Sin(_beta.ToRadiant());

            var tip = new LineSeries();
            // Ground line through the pile head, rising to the right by sizetip·sin(Beta).
            tip.Points.Add(new DataPoint(-sizetip, z[0] - sizetip * sintip));
            tip.Points.Add(new DataPoint(sizetip, z[0] + sizetip * sintip));
            // The highest drawn point becomes the top of every depth axis, so the tilted lines are
            // not clipped.
            double zmax = z[0] + sizetip * sintip;

            PlotModelPile.Series.Add(section);
            PlotModelPile.Series.Add(tip);
            PlotModelPile.Series.Add(linetip);

            // The water-table line is drawn only when it lies above the pile tip, and may raise
            // zmax if it is above the head.
            if (_zwt.Value.Value > z[npts - 1])
            {
                var linewt = new LineSeries();
                linewt.Points.Add(new DataPoint(-sizetip, _zwt.Value.Value - sizetip * sintip));
                linewt.Points.Add(new DataPoint(sizetip, _zwt.Value.Value + sizetip * sintip));
                linewt.Color = OxyColors.Aqua;
                linewt.StrokeThickness = 4;
                linewt.LineStyle = LineStyle.LongDash;
                PlotModelPile.Series.Add(linewt);
                zmax = Math.Max(zmax, _zwt.Value.Value + sizetip * sintip);
            }

            // The Zc line, the arrow and the label are drawn only when Zc lies above the pile tip.
            if (_zc.Value.Value > z[npts - 1])
            {
                var linezc = new LineSeries();
                linezc.Points.Add(new DataPoint(-sizetip, _zc.Value.Value - sizetip * sintip));
                linezc.Points.Add(new DataPoint(sizetip, _zc.Value.Value + sizetip * sintip));
                linezc.Color = OxyColors.Red;
                linezc.StrokeThickness = 2;
                linezc.LineStyle = LineStyle.LongDash;
                PlotModelPile.Series.Add(linezc);

                var arrow = new ArrowAnnotation();
                arrow.Color = OxyColors.Red;
                // The arrow points toward the pile and is drawn two depth steps above the Zc line;
                // the label sits one step higher still.
                arrow.EndPoint = new DataPoint(0.60 * diaInMeter, _zc.Value.Value + 0.60 * diaInMeter * sintip + 2.0 * g);
                arrow.StartPoint = new DataPoint(0.8 * sizetip, _zc.Value.Value + 0.8 * sizetip * sintip + 2.0 * g);
                arrow.HeadLength = 4;
                arrow.HeadWidth = 2;
                arrow.StrokeThickness = 2;
                PlotModelPile.Annotations.Add(arrow);



                TextAnnotation aptile = new TextAnnotation();
                // F is formatted into a 10-wide field with two decimals, followed by the force
                // unit and the case name from UltimateLoad.
                aptile.Text = "F=" + String.Format("{0,10:###0.00}", sigmav0) + uv + Case + casename;
                aptile.TextPosition = new DataPoint(0.6 * diaInMeter, _zc.Value.Value + 0.6 * diaInMeter * sintip + 3.0 * g);
                // Rotated by -Beta so the text runs parallel to the tilted Zc line.
                aptile.TextRotation = -_beta.Value.Value;
                aptile.StrokeThickness = 0;
                PlotModelPile.Annotations.Add(aptile);

            }
            // Only the top is fixed; the lower limit is left to OxyPlot.
            _zPileAxis.Maximum = zmax;
            PlotModelPile.IsLegendVisible = false;
            PlotModelPile.InvalidatePlot(true);
            //-------------------------
            plotControllerBmom.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);
            _view.PlotViewBmom.Controller = plotControllerBmom;

            PlotModelBmom.Legends.Add(new Legend
            {
                LegendBackground = OxyColor.FromArgb(200, 255, 255, 255),
                LegendBorder = OxyColors.Black
            });
            PlotModelBmom.Series.Clear();
            PlotModelBmom.Annotations.Clear();

            PlotModelBmom.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            this.PlotModelBmom.PlotMargins = new OxyThickness(60, 4, 60, 40);
            //-------------------------
            plotControllerShear.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);
            _view.PlotViewShear.Controller = plotControllerShear;

            PlotModelShear.Legends.Add(new Legend
            {
                LegendBackground = OxyColor.FromArgb(200, 255, 255, 255),
                LegendBorder = OxyColors.Black
            });
            PlotModelShear.Series.Clear();
            PlotModelShear.Annotations.Clear();

            PlotModelShear.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            this.PlotModelShear.PlotMargins = new OxyThickness(60, 4, 60, 40);
            //-------------------------
            plotControllerSoil.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);
            _view.PlotViewSoil.Controller = plotControllerSoil;

            PlotModelSoil.Legends.Add(new Legend
            {
                LegendBackground = OxyColor.FromArgb(200, 255, 255, 255),
                LegendBorder = OxyColors.Black
            });
            PlotModelSoil.Series.Clear();
            PlotModelSoil.Annotations.Clear();

            PlotModelSoil.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            this.PlotModelSoil.PlotMargins = new OxyThickness(60, 4, 60, 40);
            //-------------------------

            var blmmax = new LineSeries();
            var vlmmax = new LineSeries();
            var plmmin = new LineSeries();
            // Vertical zero lines over the pile length give each profile a visible reference.
            var lmzero = new LineSeries();
            lmzero.Points.Add(new DataPoint(0, z[npts - 1]));
            lmzero.Points.Add(new DataPoint(0, z[0]));

            var lvzero = new LineSeries();
            lvzero.Points.Add(new DataPoint(0, z[npts - 1]));
            lvzero.Points.Add(new DataPoint(0, z[0]));

            var lpzero = new LineSeries();
            lpzero.Points.Add(new DataPoint(0, z[npts - 1]));
            lpzero.Points.Add(new DataPoint(0, z[0]));


            lmzero.Color = OxyColors.DarkGray;
            lvzero.Color = OxyColors.DarkGray;
            lpzero.Color = OxyColors.DarkGray;
            lmzero.StrokeThickness = 4;
            lvzero.StrokeThickness = 4;
            lpzero.StrokeThickness = 4;
            PlotModelBmom.Series.Add(lmzero);
            PlotModelShear.Series.Add(lvzero);
            PlotModelSoil.Series.Add(lpzero);

            // Largest absolute values, used below to build axes symmetric about zero.
            double momax = 0.0;
            double shomax = 0.0;
            double presmax = 0.0;

            for (int k1 = 0; k1 < npts; k1++)
            {
                blmmax.Points.Add(new DataPoint(mpile[k1], z[k1]));
                vlmmax.Points.Add(new DataPoint(vpile[k1], z[k1]));
                plmmin.Points.Add(new DataPoint(ppile[k1], z[k1]));
                momax = Math.Max(momax, Math.Abs(mpile[k1]));
                shomax = Math.Max(shomax, Math.Abs(vpile[k1]));
                presmax = Math.Max(presmax, Math.Abs(ppile[k1]));
            }

            // Keys match the axes added in the constructor: "M" for moment, "V" for shear, "Z" for
            // depth.
            blmmax.XAxisKey = "M";
            blmmax.YAxisKey = "Z";
            vlmmax.XAxisKey = "V";
            vlmmax.YAxisKey = "Z";

            blmmax.Color = linecolor;
            vlmmax.Color = linecolor;
            plmmin.Color = linecolor;

            PlotModelBmom.Series.Add(blmmax);
            PlotModelShear.Series.Add(vlmmax);
            PlotModelSoil.Series.Add(plmmin);

            double factor = 1.00;
            // Symmetric ranges: a moment curve spanning -40 to 120 gets an axis from -120 to 120,
            // keeping zero centred on all three plots.
            _bAxis.Minimum = -momax * factor;
            _bAxis.Maximum = momax * factor;
            _vAxis.Minimum = -shomax * factor;
            _vAxis.Maximum = shomax * factor;
            _pAxis.Minimum = -presmax * factor;
            _pAxis.Maximum = presmax * factor;
            _bAxis.IntervalLength = PaddingZ;
            _vAxis.IntervalLength = PaddingZ;
            _pAxis.IntervalLength = PaddingZ;
            // All depth axes share zmax so the profiles line up with the pile sketch.
            _zBmomAxis.Maximum=zmax;
            _zShearAxis.Maximum = zmax;
            _zSoilAxis.Maximum = zmax;

            PlotModelBmom.IsLegendVisible = false;
            PlotModelShear.IsLegendVisible = false;
            PlotModelSoil.IsLegendVisible = false;

            PlotModelBmom.InvalidatePlot(true);
            PlotModelShear.InvalidatePlot(true);
            PlotModelSoil.InvalidatePlot(true);

            //-------------------------
            plotControllerZcVar.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);
            this._view.PlotViewZcVar.Controller = plotControllerZcVar;

            PlotModelZcVar.Legends.Add(new Legend
            {
                LegendBackground = OxyColor.FromArgb(200, 255, 255, 255),
                LegendBorder = OxyColors.Black
            });
            // The Zc plot is emptied on every calculate; only calculateHvar adds curves to it.
            PlotModelZcVar.Series.Clear();
            PlotModelZcVar.Annotations.Clear();

            PlotModelZcVar.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            this.PlotModelZcVar.PlotMargins = new OxyThickness(60, 4, 60, 40);

            PlotModelZcVar.InvalidatePlot(true);
        }

        /// <summary>
        /// Sweeps Zc from 0 down to -PileLength in 81 steps for three Kp variants, records Item2
        /// and Item1 of UltimateLoad at each step, plots Item2 against Zc and, on request, lists
        /// the table in a text window or writes it to Excel.
        /// </summary>
        void calculateHvar(bool listflag = false, bool excelflag=false)
        {
            _theta = calctheta();
            RaisePropertyChanged(GeopileEstimatorViewModel.ThetaPropertyName);
            _thetaSub = calctheta(true);
            RaisePropertyChanged(GeopileEstimatorViewModel.ThetaSubPropertyName);

            // Recomputed here without the DontDistinguishKp override, so kpup and kpdown hold the
            // unblended +Beta and -Beta values used for the variants and their titles.
            kpup = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(_phi, _beta, new PhysicalAngle(0), _theta, false);
            kpdown = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(_phi, new PhysicalAngle(-_beta.Value), new PhysicalAngle(0), _theta, false);
            _kpup = new PhysicalPure(kpup);
            _kpdown = new PhysicalPure(kpdown);


            RaisePropertyChanged(GeopileEstimatorViewModel.KpupPropertyName);
            RaisePropertyChanged(GeopileEstimatorViewModel.KpdownPropertyName);

            kpupSub = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(_phi, _beta, new PhysicalAngle(0), _thetaSub, false);
            kpdownSub = FormulasLibrary.FormulasLibrary.CalculateKpLancellottaInDegrees(_phi, new PhysicalAngle(-_beta.Value), new PhysicalAngle(0), _thetaSub, false);
            _kpupSub = new PhysicalPure(kpupSub);
            _kpdownSub = new PhysicalPure(kpdownSub);

            RaisePropertyChanged(GeopileEstimatorViewModel.KpupSubPropertyName);
            RaisePropertyChanged(GeopileEstimatorViewModel.KpdownSubPropertyName);


            double a = UomSystem.Convert(new PhysicalUnitWeight(10.0), UomSystemEnum.M_KN_S_K, Environment.CurrentUomSystem).Value;
            a = new PhysicalUnitWeight(a).Value.Value;

            double b = _gammaSat.Value.Value;
            double c = 0;
            double d = _zwt.Value.Value;
            double e = _zc.Value.Value;
            double f = 0.0;
            double g = PileLength.Value.Value / (npts - 1);
            double h = 0.0;
            double i = 0.0;
            double k = 0.0;
            double l = _cohe.Value.Value;
            // Same stress and geometry setup as calculate, including the spacing test and kh = My
            // / Hspacing.
            double m = _pileDia.Value.Value / _hspacing.Value.Value;

            bool clay = _hspacing.Value.Value >= 3.0 * _pileDia.Value.Value;
            double kh = _my.Value.Value / _hspacing.Value.Value;

            double sigmav0 = 0.0;
            string casename = "";

            //prepare for analysys of zc variation

            plotControllerZcVar.BindMouseDown(OxyMouseButton.Middle, OxyPlot.PlotCommands.PanAt);
            this._view.PlotViewZcVar.Controller = plotControllerZcVar;

            PlotModelZcVar.Legends.Add(new Legend
            {
                LegendBackground = OxyColor.FromArgb(200, 255, 255, 255),
                LegendBorder = OxyColors.Black
            });
            PlotModelZcVar.Series.Clear();
            PlotModelZcVar.Annotations.Clear();

            PlotModelZcVar.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
            this.PlotModelZcVar.PlotMargins = new OxyThickness(60, 4, 60, 40);

            //analysys
            int nptshvar = 81;

            // Results indexed by [Zc step, variant]: hpilem holds Item2 and uplift holds the case
            // name Item1; zcvector holds the Zc of each step.
            double[,] hpilem = new double[nptshvar, 3];
            double[] zcvector = new double[nptshvar];
            string[,] uplift = new string[nptshvar, 3];
            // With an 8-long pile the sweep step is 8 / 80 = 0.1, so Zc runs 0, -0.1, … -8.
            double spacez = (double)(PileLength.Value) / (nptshvar - 1);

            double ki = 0;
            double ks = 0;
            double ksk = 0;
            double ksp = 0;
            string logtitle = "";
            string[] titleshvar = new string[3];
            OxyColor colorhvar = linecolor;
            MarkerType markerhvar = MarkerType.Circle;

            // Variant 0 uses the distinct down and up coefficients, variant 1 uses kpdown on both
            // sides, variant 2 uses kpup on both sides.
            for (int k1=0;k1<3; k1++)
            {
                switch(k1)
                {
                    case 0:
                        ki= kpdown;
                        ks = kpup;
                        ksk = kpdownSub;
                        ksp = kpupSub;
                        logtitle = "default";
                        colorhvar = linecolor;
                        markerhvar = MarkerType.Circle;
                        break;
                    case 1:
                        ki = kpdown;
                        ks = kpdown;
                        ksk = kpdownSub;
                        ksp = kpdownSub;
                        // The title carries the Kp value, 10-wide with five decimals, and is
                        // reused as the curve's legend text, the text-table header and the Excel
                        // header.
                        logtitle = "Kp=" + String.Format("{0,10:###0.00000}", kpdown);
                        colorhvar = OxyColors.Blue;
                        markerhvar = MarkerType.Square;
                        break;
                    case 2:
                        ki = kpup;
                        ks = kpup;
                        ksk = kpupSub;
                        ksp = kpupSub;
                        logtitle=  "Kp=" + String.Format("{0,10:###0.00000}", kpup);
                        colorhvar = OxyColors.Green;
                        markerhvar = MarkerType.Plus;
                        break;
                }
                // Zc restarts at 0 for each variant, so all three curves share the same Zc values.
                e = 0.0;
                var hvarplot = new LineSeries();
                for (int k2 = 0; k2 < nptshvar; k2++)
                {
                    // The water-table stress is constant for the sweep; it is recomputed here only
                    // because the depth loop starts over for each Zc.
                    double sigmavw = b * (f - d);
                    // Depth restarts at the head so z is rebuilt exactly as in calculate.
                    c = 0.0;
                    for (int k3 = 0; k3 < npts; k3++)
                    {
                        h = b * (f - c);

                        if (d > f)
                        {
                            h += a * (d - f);
                        }

                        k = 0.0;
                        if (c < d)
                        {
                            k = a * (d - c);
                        }

                        i = h - k;
                        z[k3] = c;


                        c = c - g;

                        double Nc = 9.0;
                        // Blended values go into locals, leaving the kp fields at their unblended
                        // values for the later variants and titles.
                        double kpdown_=ki;
                        double kpup_ = ks;

                        if (k > 0.0 && i > 0.0)
                        {
                            if (sigmavw > 0)
                            {
                                kpdown_ = (ki * sigmavw + ksk * (i - sigmavw)) / i;
                                kpup_ = (ks * sigmavw + ksp * (i - sigmavw)) / i;
                            }
                            else
                            {
                                kpdown_ = ksk;
                                kpup_ = ksp;
                            }
                        }
                        // Nc is tested after blending here but before it in calculate; the two
                        // steps are independent, so the pressures are the same.
                        if (z[k3] >= e)
                        {
                            Nc = 4.0;
                        }

                        if (clay)
                        {
                            pdown[k3] = m * (3.0 * kpdown_ * i + Nc * l);
                            pup[k3] = m * (3.0 * kpup_ * i + Nc * l);
                        }
                        else
                        {
                            pdown[k3] = kpdown_ * i + 2.0 * l * Math.Sqrt(kpdown_);
                            pup[k3] = kpup_ * i + 2.0 * l * Math.Sqrt(kpup_);
                        }
                    }
                    // Only the case name and Item2 are kept; z, pdown and pup end the sweep
                    // holding the profile for Zc = -PileLength, while vpile, mpile and ppile are
                    // not touched.
                    var thetemptuple = Geopile_utils.UltimateLoad(Environment.CurrentUomSystem, e, z, pdown, pup, kh);
                    sigmav0 = thetemptuple.Item2;
                    casename = thetemptuple.Item1;
                    hpilem[k2, k1] = sigmav0;
                    uplift[k2, k1] = casename;
                    // Written identically for each variant, since e follows the same sequence each
                    // time.
                    zcvector[k2] = e;
                    // The returned value is the x coordinate and Zc the y coordinate, matching the
                    // H and Zc axes of this plot.
                    hvarplot.Points.Add(new DataPoint(sigmav0, e));
                    e = e - spacez;
                }

                hvarplot.Color = colorhvar;
                hvarplot.Title = logtitle;
                titleshvar[k1] = logtitle;
                hvarplot.MarkerType = markerhvar;
                hvarplot.MarkerStroke = colorhvar;
                hvarplot.MarkerSize = 2;
                PlotModelZcVar.Series.Add(hvarplot);
            }
            PlotModelZcVar.IsLegendVisible = true;
            // This legend, placed inside at the right top, is the one that shows the three variant
            // titles.
            PlotModelZcVar.Legends.Add(new Legend
            {
                LegendPlacement = LegendPlacement.Inside,
                LegendPosition = LegendPosition.RightTop,
            });

                PlotModelZcVar.InvalidatePlot(true);

            if(listflag)
            {
                string descriptor = string.Empty;
                string formatpile = "{0,10:###0.00000}";
                string endline = "\n";
                // Header lines: Zc and one H column per variant, then the variant titles, then the
                // unit labels between separator lines.
                descriptor += "         Zc                   H                       H                       H" + endline;
                descriptor += "           " + titleshvar[0].PadLeft(20)
                    + "    " +titleshvar[1].PadLeft(20) + "    "
                    + titleshvar[2].PadLeft(20) + endline;
                descriptor += "-----------------------------------------------------------------------------------" + endline;
                descriptor += uz.PadLeft(11) + uv.PadLeft(20) + "    "
                    + uv.PadLeft(20) + "    " + uv.PadLeft(20)
                    + endline;
                descriptor += "-----------------------------------------------------------------------------------" + endline;
                for (int k1 = 0; k1 < nptshvar; k1++)
                {
                    // Each row is Zc followed by the three H values, each in a five-decimal field
                    // with its case name padded to four characters.
                    descriptor += " " +
                        String.Format(formatpile, zcvector[k1]) + "          "
                        + String.Format(formatpile, hpilem[k1, 0]) + uplift[k1, 0].PadLeft(4) + "          "
                        + String.Format(formatpile, hpilem[k1, 1]) + uplift[k1, 1].PadLeft(4) + "          "
                        + String.Format(formatpile, hpilem[k1, 2]) + uplift[k1, 2].PadLeft(4) + " " + endline; ;
                }
                if (descriptor.Length > 0)
                    ParatiePlus.UI.Component.View.GenericTextWindowBox.ShowDialog("Results for Geopile ", descriptor, true);
            }

            if(excelflag)
            {
                Microsoft.Office.Interop.Excel.Application xlApp = null;
                Microsoft.Office.Interop.Excel.Workbook xlWorkBook = null;
                Microsoft.Office.Interop.Excel.Worksheet xlWorkSheet = null;
                Microsoft.Office.Interop.Excel.Range xlRange = null;
                try
                {
                    // Starts a hidden Excel instance through COM interop and writes to the active
                    // sheet of a new workbook.
                    xlApp = new Microsoft.Office.Interop.Excel.Application();
                    xlApp.Visible = false;
                    xlWorkBook = xlApp.Workbooks.Add(Type.Missing);
                    xlWorkSheet = xlWorkBook.ActiveSheet;
                    xlWorkSheet.Name = "geopile results";

                    // Rows 1 and 2 hold headers: A1 "Zc" and A2 its unit; each variant gets a
                    // merged pair of columns (B:C, D:E, F:G) for its H value and case name.
                    xlWorkSheet.Cells[1, 1] = "Zc";
                    xlWorkSheet.Cells[2, 1] = "[" + uz + "]";
                    xlRange = xlWorkSheet.Range["b1", "c1"];
                    xlRange.Merge(false);
                    xlRange.FormulaR1C1 = "Hu";
                    xlRange.HorizontalAlignment = 3;
                    // Row 1's height is read so row 2 can be made twice as tall for its two-line
                    // labels, which contain a line break between the title and the unit.
                    double theheight = xlRange.RowHeight;
                    xlRange = xlWorkSheet.Range["b2", "c2"];
                    xlRange.Merge(false);
                    xlRange.FormulaR1C1 = (titleshvar[0]) + "\n[" + uv + "]";
                    xlRange.HorizontalAlignment = 3;
                    xlRange.RowHeight = 2 * theheight;
                    xlRange = xlWorkSheet.Range["d1", "e1"];
                    xlRange.Merge(false);
                    xlRange.FormulaR1C1 = "Hu";
                    xlRange.HorizontalAlignment = 3;
                    xlRange = xlWorkSheet.Range["d2", "e2"];
                    xlRange.Merge(false);
                    xlRange.FormulaR1C1 = (titleshvar[1]) + "\n[" + uv + "]";
                    xlRange.HorizontalAlignment = 3;
                    xlRange.RowHeight = 2 * theheight;
                    xlRange = xlWorkSheet.Range["f1", "g1"];
                    xlRange.Merge(false);
                    xlRange.FormulaR1C1 = "Hu";
                    xlRange.HorizontalAlignment = 3;
                    xlRange = xlWorkSheet.Range["f2", "g2"];
                    xlRange.Merge(false);
                    xlRange.FormulaR1C1 = (titleshvar[2]) + "\n[" + uv + "]";
                    xlRange.HorizontalAlignment = 3;
                    xlRange.RowHeight = 2 * theheight;

                    // Data starts in row 3, one row per Zc step, so the 81 steps fill rows 3 to
                    // 83.
                    for (int k1 = 0; k1 < nptshvar; k1++)
                    {
                        xlWorkSheet.Cells[k1 + 3, 1] = zcvector[k1];
                        xlWorkSheet.Cells[k1 + 3, 2] = hpilem[k1, 0];
                        xlWorkSheet.Cells[k1 + 3, 3] = uplift[k1, 0];
                        xlWorkSheet.Cells[k1 + 3, 4] = hpilem[k1, 1];
                        xlWorkSheet.Cells[k1 + 3, 5] = uplift[k1, 1];
                        xlWorkSheet.Cells[k1 + 3, 6] = hpilem[k1, 2];
                        xlWorkSheet.Cells[k1 + 3, 7] = uplift[k1, 2];
                    }
                    // Centres and wraps a block far larger than the data so every header and value
                    // is covered.
                    xlRange = xlWorkSheet.Range["A1", "G9999"];
                    xlRange.HorizontalAlignment = 3;
                    xlRange.WrapText = true;

                    xlWorkSheet.Columns.AutoFit();
                    // Hands the instance to user control before the save dialog opens.
                    xlApp.UserControl = true;
                    SaveFileDialog dlg = new SaveFileDialog();
                    dlg.Filter = "xls files (*.xls)|*.xls|All files (*.*)|*.*";
                    // FilterIndex is 1-based, so 2 preselects the "All files" entry.
                    dlg.FilterIndex = 2;
                    dlg.RestoreDirectory = true;
                    // A cancelled dialog skips the save, and the workbook is still closed below
                    // without being saved.
                    if (dlg.ShowDialog() == true)
                    {
                        string fileName = dlg.FileName;
                        xlWorkBook.SaveAs(fileName, Microsoft.Office.Interop.Excel.XlFileFormat.xlWorkbookNormal, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                    }
                    // Closes without a further save prompt, then quits Excel.
                    xlWorkBook.Close(false, Type.Missing, Type.Missing);
                    xlApp.Quit();

                    // Returning inside try still runs the finally block, so the COM cleanup
                    // happens on success too.
                    return;
                }
                catch (Exception exception)
                {
                    // Any COM or file error is shown to the user instead of propagating out of the
                    // command.
                    MessageBox.Show("Error: " + exception.Message + "\nSource: " + exception.Source, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                finally
                {
                    // cleanup
                    try
                    {
                        // COM references are released from the range up to the application, each
                        // only if it was created.
                        if (xlRange != null)
                            Marshal.ReleaseComObject(xlRange);
                        if (xlWorkSheet != null)
                            Marshal.ReleaseComObject(xlWorkSheet);
                        if (xlWorkBook != null)
                            Marshal.ReleaseComObject(xlWorkBook);
                        if (xlApp != null)
                            Marshal.ReleaseComObject(xlApp);

                    }
                    catch { }
                    finally
                    {
                        xlRange = null;
                        xlWorkSheet = null;
                        xlWorkBook = null;
                        xlApp = null;

                        // Forcing a collection and waiting for finalizers lets the runtime
                        // callable wrappers be freed, so nothing left in managed memory keeps the
                        // Excel process alive.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }

            }




        }

        private enum VARXY
        {
            UNDEFINED = 0,
            PHI = 1,
            DELTARATIO = 2,
            BETA = 3,
            KH = 4,
        }

    }
}
