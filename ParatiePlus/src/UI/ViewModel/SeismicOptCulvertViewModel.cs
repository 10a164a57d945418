/*
 * Supports a WPF dialog for the seismic pushover of a design section with one or two walls. It
 * runs a pushover analysis through external programs in a temporary job folder and reads each
 * step's wall displacement profiles. It turns them into a capacity curve at a chosen elevation,
 * fits the hyperbola u/kh = q + m·u by least squares, and finds the performance point by bisection
 * against a damped demand spectrum, iterating on damping. Plots are rebuilt through PreUpdatePlot.
 * View must be set before Init, and Init must run before any command.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuaveVia;
using CommunityToolkit.Mvvm.Input;
using SolreNix;
using log4net;
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using OxyPlot.Wpf;
using ParatieAnalysis.Engine;
using ParatieAnalysis.Exception;
using ParatieAnalysis.Input;
using ParatieAnalysis.Utils;
using WallElement = ParatiePlusModel.Model.ModelObject.WallElement;
using ParatiePlus.Command;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component.Validation;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using Visibility = System.Windows.Visibility;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// This is the presentational model of the SeismicOptCulvertView.
    /// </summary>
    public class SeismicOptCulvertViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SeismicOptCulvertViewModel));

        /// <summary>
        /// One point of a capacity curve: Kh is the seismic coefficient on the vertical axis and U
        /// the wall displacement at the control elevation on the horizontal axis. The constructor
        /// takes kh first and displacement second, the reverse of the (u, kh) order used by the fit
        /// and by ComputeKhFinal.
        /// </summary>
        public class CapacityPoint
        {
            public CapacityPoint(double v, double dy)
            {
                Kh = v;
                U = dy;
            }
            public double Kh { get; set; }
            public double U { get; set; }
        }

        /// <summary>
        /// Selects which wall's fields, curves and plot UpdateCapacityPlot uses. A value other than
        /// LEFT or RIGHT makes it draw nothing.
        /// </summary>
        public enum WallEnum
        {
            LEFT = 0,
            RIGHT = 1
        }

        #region Members
        /// <summary>
        /// Index of the last stage of the section. CreateElementFromProject sets it while the input
        /// file is generated, and Execute passes it to ReadOutput, so displacements are measured
        /// from that same stage.
        /// </summary>
        private int MilestoneIndex;
        private bool createdstages = false;

        public Canvas RelationListCanvas;

        #endregion

        #region Native methods

        /// <summary>
        /// Native entry point that fills the given buffer. CallSolver passes its result on the
        /// solver's command line. P/Invoke binds the library at the first call, so a missing
        /// library surfaces there as an exception, which CallSolver catches and logs.
        /// </summary>
        [DllImport("pwd.dll")]
        public static extern void GETPW(StringBuilder password);

        #endregion

        #region Properties

        /// <summary>
        /// Cached copies of the three kh values. Each getter fills its cache from SeismicOptionsTO
        /// only while the cache is null, and each setter writes through to SeismicOptionsTO, so
        /// both copies agree after any assignment through the properties.
        /// </summary>
        private PhysicalPure _khAllWalls;

        private PhysicalPure _khLeftWall;

        private PhysicalPure _khRightWall;

        /// <summary>
        /// Sets and gets the CanCommit property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public const string CanCommitPropertyName = "CanCommit";
        private bool _canCommit = false;

        /// <summary>
        /// Bound by the view to enable committing. It is overwritten from CheckIfCanCommit whenever
        /// a kh, the transfer object or a performance point changes, so a value set directly lasts
        /// only until the next such change.
        /// </summary>
        public bool CanCommit
        {
            get
            {
                return _canCommit;
            }
            set
            {
                if (Set<bool>(CanCommitPropertyName, ref _canCommit, value, true))
                {
                }
            }
        }

        /// <summary>
        /// Sets and gets the CanRunLeftPushover property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public const string CanRunLeftPushoverPropertyName = "CanRunLeftPushover";
        private bool _CanRunLeftPushover = false;
        /// <summary>
        /// Set only in the SeismicOptionsTO setter, to true when LeftPushoverResults is null at
        /// that moment. Assigning LeftPushoverResults later does not update it.
        /// </summary>
        public bool CanRunLeftPushover
        {
            get
            {
                return _CanRunLeftPushover;
            }
            set
            {
                if (Set(CanRunLeftPushoverPropertyName, ref _CanRunLeftPushover, value, true))
                {
                }
            }
        }

        /// <summary>
        /// Sets and gets the CanRunRightPushover property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public const string CanRunRightPushoverPropertyName = "CanRunRightPushover";
        private bool _CanRunRightPushover = false;
        /// <summary>
        /// Right-wall counterpart of CanRunLeftPushover, set from RightPushoverResults being null
        /// when the transfer object is assigned.
        /// </summary>
        public bool CanRunRightPushover
        {
            get
            {
                return _CanRunRightPushover;
            }
            set
            {
                if (Set(CanRunRightPushoverPropertyName, ref _CanRunRightPushover, value, true))
                {
                }
            }
        }
        /// <summary>
        /// This reference to the View class associated to this ViewModel class.
        /// </summary>
        private SeismicOptCulvertView _view;
        /// <summary>
        /// Plain field-backed property without change notification. Close sets it to null. After
        /// that, the setters that test View != null skip their view updates, and the methods that
        /// do not test it would fail.
        /// </summary>
        public SeismicOptCulvertView View
        {
            get { return _view; }
            set
            {
                _view = value;

            }
        }


        /// <summary>
        /// gets the current length unit as a string
        /// </summary>
        public string UomLgt
        {
            get
            {
                // Read on every get, so it follows the project's current unit system. Nothing
                // raises a change for it except RaiseAllPropertiesChanged.
                return UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);
            }
        }


        /// <summary>
        /// Gets and sets the BetaRatio property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public const string BetaRatioPropertyName = "BetaRatio";
        private double _betaRatio;
        public double BetaRatio
        {
            get
            {

                // The ratio is kh over amax, rounded to 3 decimals. It is 1 when amax is not
                // positive. Example: kh = 0.15 with amax = 0.25 gives 0.6.
                if (_seismicOptionsTO != null && _seismicOptionsTO.Ec8data != null)
                {
                    // A null kh object or a null value counts as 0, which gives a ratio of 0
                    // whenever amax is positive.
                    double val = _seismicOptionsTO.KhAllWalls == null ? 0 : _seismicOptionsTO.KhAllWalls.Value == null ? 0 : _seismicOptionsTO.KhAllWalls.Value.Value;
                    _betaRatio = _seismicOptionsTO.Ec8data.amax > 0 ? Math.Round(val / _seismicOptionsTO.Ec8data.amax, 3) : 1;

                }
                // Without a transfer object or Ec8data, the last stored value is returned. That is
                // 0 until the setter stores one.
                return _betaRatio;
            }
            // The setter only stores the value. While Ec8data is present, the next get recomputes
            // and overwrites it, so a set value survives only without Ec8data.
            set
            {
                if (Set<double>(BetaRatioPropertyName, ref _betaRatio, value))
                {
                }

            }
        }


        private const string DampingTypesPropertyName = "DampingTypes";
        private List<SeismicPushoverDampingCriteriaEnum> _dampingTypes = new List<SeismicPushoverDampingCriteriaEnum>();
        public List<SeismicPushoverDampingCriteriaEnum> DampingTypes
        {
            get
            {
                // The list is filled on its first read with the two criteria. An empty list
                // assigned through the setter is therefore refilled on its next read.
                if (_dampingTypes.Count <= 0)
                {
                    _dampingTypes.Add(SeismicPushoverDampingCriteriaEnum.NOT_PLASTIC_ACCUMULATIVE);
                    _dampingTypes.Add(SeismicPushoverDampingCriteriaEnum.PLASTIC_ACCUMULATIVE);
                }
                return _dampingTypes;
            }
            set
            {
                Set(DampingTypesPropertyName, ref _dampingTypes, value);
                // Set already raises the change when the reference differs. This second raise also
                // fires when the same list is assigned again.
                RaisePropertyChanged(DampingTypesPropertyName);
            }
        }

        /// <summary>
        /// Read-only mirror of the transfer object's flag, and false before Init. It raises no
        /// change of its own, so bindings see updates only through RaiseAllPropertiesChanged.
        /// </summary>
        public bool IncludeSeismicLoads
        {
            get
            {
                if (SeismicOptionsTO == null)
                {
                    return false;
                }
                else
                {
                    return SeismicOptionsTO.IncludeSeismicLoads;
                }
            }
        }

        /// <summary>
        /// True only when the section has a right wall whose IsEnabled is exactly true. Views use
        /// it to show right-wall controls.
        /// </summary>
        public bool RightWallEnabled
        {
            get
            {
                return DesignSection != null && DesignSection.WallRight != null && DesignSection.WallRight.IsEnabled == true;
            }
        }
        /// <summary>
        /// Returns the horizontal acceleration to be used in pseudo-static analysis
        /// </summary>
        public PhysicalPure KhAllWalls
        {
            get
            {
                // The cache is refilled only while it is null. A transfer-object value replaced
                // elsewhere is therefore not seen here until this field is reset, for example by a
                // null assignment from a per-wall setter.
                if (_khAllWalls == null && SeismicOptionsTO != null)
                {
                    _khAllWalls = SeismicOptionsTO.KhAllWalls;
                }
                return _khAllWalls;
            }
            // Any assignment, including the null one from the per-wall setters, recomputes
            // CanCommit and makes the view reread BetaRatio. BetaRatio is derived from the
            // transfer object's copy written just before.
            set
            {
                Set("KhAllWalls", ref _khAllWalls, value, true);
                if (SeismicOptionsTO != null)
                {
                    SeismicOptionsTO.KhAllWalls = value;
                }
                CanCommit = CheckIfCanCommit();
                RaisePropertyChanged(BetaRatioPropertyName);
            }
        }

        /// <summary>
        /// Returns the horizontal acceleration to be used in pseudo-static analysis
        /// </summary>
        public PhysicalPure KhLeftWall
        {
            get
            {
                // A null value in the transfer object keeps the cache null, so the getter looks it
                // up again on every read until a value appears.
                if (_khLeftWall == null && SeismicOptionsTO != null)
                {
                    _khLeftWall = SeismicOptionsTO.KhLeftWall;
                }
                return _khLeftWall;
            }
            set
            {
                // Order matters here. The transfer object receives the new left value before
                // KhAllWalls is cleared, so the CanCommit computed inside the KhAllWalls setter
                // already sees it.
                Set("KhLeftWall", ref _khLeftWall, value, true);
                if (SeismicOptionsTO != null)
                {
                    SeismicOptionsTO.KhLeftWall = value;
                }
                // Clearing the common kh makes the per-wall values the ones in force.
                KhAllWalls = null;
                CanCommit = CheckIfCanCommit();
            }
        }

        /// <summary>
        /// Returns the horizontal acceleration to be used in pseudo-static analysis
        /// </summary>
        public PhysicalPure KhRightWall
        {
            get
            {
                if (_khRightWall == null && SeismicOptionsTO != null)
                {
                    _khRightWall = SeismicOptionsTO.KhRightWall;
                }
                return _khRightWall;
            }
            set
            {
                Set("KhRightWall", ref _khRightWall, value, true);
                if (SeismicOptionsTO != null)
                {
                    SeismicOptionsTO.KhRightWall = value;
                }
                // As for the left wall, clearing the common kh leaves the per-wall values in
                // force. CheckIfCanCommit then requires the right kh too whenever the right wall
                // is enabled.
                KhAllWalls = null;
                CanCommit = CheckIfCanCommit();
            }
        }

        public const string _seismicOptionsTOPropertyName = "SeismicOptionsTO";
        private SeismicOptionsTO _seismicOptionsTO;

        public SeismicOptionsTO SeismicOptionsTO
        {
            get
            {
                return _seismicOptionsTO;
            }
            set
            {
                // Set stores the new object and raises its own change. The following lines refresh
                // every value derived from it: the ratio, the commit flag and both pushover flags.
                Set(_seismicOptionsTOPropertyName, ref _seismicOptionsTO, value);

                RaisePropertyChanged(BetaRatioPropertyName);
                CanCommit = CheckIfCanCommit();
                // A pushover can run only while no results are held for that wall.
                CanRunLeftPushover = LeftPushoverResults == null;
                CanRunRightPushover = RightPushoverResults == null;
            }
        }

        /// <summary>
        /// Assigned by Init. CheckIfCanCommit, CheckKhBeforeFinalize, UpdateDefoPlot and others
        /// read it without a null check.
        /// </summary>
        public DesignSection DesignSection { get; set; }

        public SeismicAlphaValueRangeZeroTwoValidationRule seismicAlphaValidationRule { get; set; }

        /// <summary>
        /// Checks whether the seismic stages can be committed with the current data.
        /// </summary>
        /// <returns></returns>
        public bool CheckIfCanCommit()
        {
            // There are two routes to a true result. If a left earthquake stage already exists in
            // the model, only the right wall decides. With the right wall enabled, commit is
            // allowed while no right earthquake stage exists yet; without it, commit is refused.
            // If no such left stage is found, the kh values decide: a positive common kh always
            // allows it; otherwise a positive left kh is needed, plus a positive right kh when the
            // right wall is enabled.
            if (SeismicOptionsTO != null)
            {
                if (SeismicOptionsTO.LeftEarthquakeStageId.HasValue)
                {
                    if (ServiceLocator.MainModelService.GetStageById(SeismicOptionsTO.LeftEarthquakeStageId.Value) != null)
                    {
                        // DesignSection is dereferenced here without a check, so Init must have
                        // run before this can reach an existing stage.
                        if (DesignSection.WallRight != null && DesignSection.WallRight.IsEnabled == true)
                        {
                            if (SeismicOptionsTO.RightEarthquakeStageId.HasValue && ServiceLocator.MainModelService.GetStageById(SeismicOptionsTO.RightEarthquakeStageId.Value) != null)
                            {
                                return false;
                            }
                            return true;
                        }
                        return false;
                    }
                }
                // A null kh object or a null value counts as 0, which never allows commit.
                double khAll = SeismicOptionsTO.KhAllWalls != null && SeismicOptionsTO.KhAllWalls.Value.HasValue ? SeismicOptionsTO.KhAllWalls.Value.Value : 0;
                // Example: a common kh of 0, a left kh of 0.12 and an enabled right wall with no
                // kh give false. Setting the right kh to 0.09 makes it true.
                if (khAll > 0)
                {
                    return true;
                }
                double khLeft = SeismicOptionsTO.KhLeftWall != null && SeismicOptionsTO.KhLeftWall.Value.HasValue ? SeismicOptionsTO.KhLeftWall.Value.Value : 0;
                if (khLeft > 0)
                {
                    if (DesignSection.WallRight != null && DesignSection.WallRight.IsEnabled == true)
                    {
                        double khRight = SeismicOptionsTO.KhRightWall != null && SeismicOptionsTO.KhRightWall.Value.HasValue ? SeismicOptionsTO.KhRightWall.Value.Value : 0;
                        if (khRight > 0)
                        {
                            return true;
                        }
                        return false;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
        #endregion

        #region Constructor  +++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        /// <summary>
        /// Builds the five plot models and their axes, so the view can bind to them before Init
        /// loads any data. The axis and controller fields are initialised inline, and field
        /// initialisers run before this body, so the loop can already use them.
        /// </summary>
        public SeismicOptCulvertViewModel()
        {
            PlotModelLeft = new PlotModel();
            PlotModelRight = new PlotModel();
            PlotModelDefoLeft = new PlotModel();
            PlotModelDefoRight = new PlotModel();
            PlotModelNeq = new PlotModel();

            // The four plots share one loop. Indices 0–1 are the capacity plots (u against kh) and
            // 2–3 are the deformed-shape plots (x against z). Each index takes its own axis pair.
            LinearAxis xAxis = new LinearAxis();
            LinearAxis yAxis = new LinearAxis();
            // The two LinearAxis objects just created are replaced at once. Only the field axes
            // are ever added, so each plot model owns its own pair and later code can address it
            // as Axes[0] and Axes[1].
            xAxis = _xAxisLeft;
            yAxis = _yAxisLeft;
            int i = 0;
            foreach (PlotModel pm in new List<PlotModel> { PlotModelLeft, PlotModelRight, PlotModelDefoLeft, PlotModelDefoRight })
            {
                pm.PlotAreaBorderThickness = new OxyThickness(1, 1, 1, 1);
                pm.PlotMargins = new OxyThickness(36, 12, 12, 36);
                pm.Title = SeismicOptionsRes.VoidPushoverGraphTitle; pm.TitleFontSize = _titleFontSize;
                if (i == 1)
                {
                    xAxis = _xAxisRight;
                    yAxis = _yAxisRight;
                }
                else if (i == 2)
                {
                    xAxis = _xAxisDefoLeft;
                    yAxis = _yAxisDefoLeft;
                }
                else if (i == 3)
                {
                    xAxis = _xAxisDefoRight;
                    yAxis = _yAxisDefoRight;
                }
                if (i <= 1)
                {
                    AddAxisToPlotModel(AxisPosition.Bottom, xAxis, pm, "u [" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]", 0, 1);
                    AddAxisToPlotModel(AxisPosition.Left, yAxis, pm, "kh [g]", 0, 1);
                }
                else if (i > 0 && i <= 3)
                {
                    AddAxisToPlotModel(AxisPosition.Bottom, xAxis, pm, "x [" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]", 0, 1);
                    AddAxisToPlotModel(AxisPosition.Left, yAxis, pm, "z [" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]", 0, 1);
                }
                i++;
            }
            // Colour cycle for the deformed-shape steps. UpdateDefoPlot gives step i the colour at
            // i modulo 7.
            defocolors = new List<OxyColor> { OxyColors.Black, OxyColors.Red, OxyColors.Blue, OxyColors.DarkCyan, OxyColors.DarkGreen, OxyColors.Green, OxyColors.Khaki };

            // The Neq chart gets a logarithmic period axis from 0.01 to 10 s, the same range
            // UpdateNeqPlot samples. It is configured directly because AddAxisToPlotModel accepts
            // only a LinearAxis.
            _xAxisNeq.Title = "T0 [s]";
            _xAxisNeq.Minimum = 0.01;
            _xAxisNeq.MinimumPadding = 0.01;
            _xAxisNeq.Maximum = 10;
            _xAxisNeq.MaximumPadding = 1;
            _xAxisNeq.MajorGridlineStyle = LineStyle.Solid;
            _xAxisNeq.MinorGridlineStyle = LineStyle.Dot;

            _xAxisNeq.Position = AxisPosition.Bottom;
            PlotModelNeq.Axes.Add(_xAxisNeq);
            AddAxisToPlotModel(AxisPosition.Left, _yAxisNeq, PlotModelNeq, "Neq", 0, 1);

            System.Console.WriteLine("******************* CONSTR SeismicOptCulvertViewModel()");

        }

        /// <summary>
        /// Runs on the finalizer thread when the instance is collected. Clearing the transfer
        /// object goes through its setter, which also recomputes the commit and pushover flags.
        /// </summary>
        ~SeismicOptCulvertViewModel()
        {
            System.Console.WriteLine("******************* DESTR SeismicOptCulvertViewModel()");
            SeismicOptionsTO = null;
        }


        /// <summary>
        /// Performs initial operations on the ViewModel.
        /// Usually only one call per object instance.
        /// </summary>
        public void Init(DesignSection designSection)
        {
            // View must already be set, because Init configures the view's frames and grid headers
            // directly. From here on the dialog works on the transfer object built by
            // SeismicOptionsTO.CreateTO from the section's options.
            DesignSection = designSection;
            SeismicOptions optOld = DesignSection.SeismicOptions;
            SeismicOptionsTO = SeismicOptionsTO.CreateTO(optOld);

            // The five dictionaries are keyed by design-assumption id. Each Execute run clears and
            // refills them.
            InputFileName = new System.Collections.Generic.Dictionary<int, string>();
            OutputFileName = new System.Collections.Generic.Dictionary<int, string>();
            JournalFileName = new System.Collections.Generic.Dictionary<int, string>();
            TemporaryFolderPath = new System.Collections.Generic.Dictionary<int, string>();
            PushoverFileName = new System.Collections.Generic.Dictionary<int, string>();

            // A missing registry key leaves the temporary base folder as it was.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(_registryKey);
            if (key != null)
            {
                ParatieAnalysis.Settings.SettingsManager.TemporaryBaseFolder = key.GetValue("TemporaryBaseFolder") as string;
            }

            // Both frames start disabled. Only walls that exist and are enabled turn theirs on and
            // make it visible.
            View.LeftWallPushoverFrame.IsEnabled = false;
            View.RightWallPushoverFrame.IsEnabled = false;
            if (designSection.WallLeft != null && designSection.WallLeft.IsEnabled == true)
            {
                View.LeftWallPushoverFrame.IsEnabled = true;
                View.LeftWallPushoverFrame.Visibility = System.Windows.Visibility.Visible;
                // ywall and nWalls are filled in the order left, then right, so with both walls
                // present the left wall is index 0. Init is meant to run once per instance: nWalls
                // is not reset here, and ywall has two slots.
                ywall[nWalls] = designSection.WallLeft.X.Value.Value;
                nWalls++;
                // Null results make the capacity-curve commands skip building a curve. They then
                // fit whatever points the curve already holds, none at first, until a pushover has
                // run.
                LeftPushoverResults = null;
                CapacityCurveLeft = null;
            }

            if (designSection.WallRight != null && designSection.WallRight.IsEnabled == true)
            {
                View.RightWallPushoverFrame.IsEnabled = true;
                View.RightWallPushoverFrame.Visibility = System.Windows.Visibility.Visible;
                ywall[nWalls] = designSection.WallRight.X.Value.Value;
                nWalls++;
                RightPushoverResults = null;
                CapacityCurveRight = null;
            }
            // Column 1 of each wall grid shows the displacement, so its header carries the current
            // length unit.
            View.DataGridLeftWall.Columns[1].Header = "u [" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]";
            View.DataGridRightWall.Columns[1].Header = "u [" + UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + "]";

            // createdstages records whether earthquake stages already existed when the dialog
            // opened.
            createdstages = SeismicOptionsTO.LeftEarthquakeStageId.HasValue || SeismicOptionsTO.RightEarthquakeStageId.HasValue;
            // RaiseAllPropertiesChanged refreshes every binding after the new transfer object and
            // flags are in place. The Neq chart is drawn once here, since it depends only on fixed
            // ranges.
            RaiseAllPropertiesChanged();
            UpdateNeqPlot();
        }
        #endregion

        #region Region 19: Seismic
        #region Field

        /// <summary>
        /// Hyperbola coefficients m and q, the cap kc and the largest pushover kh for each wall.
        /// The compute commands write these backing fields directly and raise the names by hand,
        /// which avoids the public setters' redraw and tab refocus.
        /// </summary>
        private double _qLeft;
        private double _qRight;
        private double _mLeft;
        private double _mRight;
        private double _kcLeft;
        private double _kcRight;
        private double _khmaxLeft;
        private double _khmaxRight;

        /// <summary>
        /// La Guardia results for the left wall. ComputeUIUII fills them through
        /// ExecuteComputeLeftWallKh, which rounds them to 3 decimals. They stay at their last
        /// values when Masing damping is used.
        /// </summary>
        private double _rTLeft;
        private double _neqLeft;
        private double _t0Left;
        private double _uILeft;
        private double _uIILeft;


        /// <summary>
        /// Right-wall counterparts, filled by ExecuteComputeRightWallKh in the same way.
        /// </summary>
        private double _rTRight;
        private double _neqRight;
        private double _t0Right;
        private double _uIRight;
        private double _uIIRight;
        #endregion

        #region Property

        /// <summary>
        /// Display-only results. The kh commands write the backing fields directly and publish them
        /// through RaiseAllPropertiesChanged, so these setters run only on edits from the view.
        /// </summary>
        public double RTLeft
        {
            get { return _rTLeft; }

            set
            {
                if (Set(RTLeftPropertyName, ref _rTLeft, value)) { }
            }
        }
        public const string RTLeftPropertyName = "RTLeft";

        public double NeqLeft
        {
            get { return _neqLeft; }

            set
            {
                if (Set(NeqLeftPropertyName, ref _neqLeft, value)) { }
            }
        }
        public const string NeqLeftPropertyName = "NeqLeft";

        public double T0Left
        {
            get { return _t0Left; }

            set
            {
                if (Set(T0LeftPropertyName, ref _t0Left, value)) { }
            }
        }
        public const string T0LeftPropertyName = "T0Left";

        public double UILeft
        {
            get { return _uILeft; }

            set
            {
                if (Set(UILeftPropertyName, ref _uILeft, value)) { }
            }
        }
        public const string UILeftPropertyName = "UILeft";
        public double UIILeft
        {
            get { return _uIILeft; }

            set
            {
                if (Set(UIILeftPropertyName, ref _uIILeft, value)) { }
            }
        }
        public const string UIILeftPropertyName = "UILeft";
        public double RTRight
        {
            get { return _rTRight; }

            set
            {
                if (Set(RTRightPropertyName, ref _rTRight, value)) { }
            }
        }
        public const string RTRightPropertyName = "RTRight";

        public double NeqRight
        {
            get { return _neqRight; }

            set
            {
                if (Set(NeqRightPropertyName, ref _neqRight, value)) { }
            }
        }
        public const string NeqRightPropertyName = "NeqRight";

        public double T0Right
        {
            get { return _t0Right; }

            set
            {
                if (Set(T0RightPropertyName, ref _t0Right, value)) { }
            }
        }
        public const string T0RightPropertyName = "T0Right";

        public double UIRight
        {
            get { return _uIRight; }

            set
            {
                if (Set(UIRightPropertyName, ref _uIRight, value)) { }
            }
        }
        public const string UIRightPropertyName = "UIRight";

        public double UIIRight
        {
            get { return _uIIRight; }

            set
            {
                if (Set(UIIRightPropertyName, ref _uIIRight, value)) { }
            }
        }
        public const string UIIRightPropertyName = "UIRight";

        /// <summary>
        /// Editing q by hand redraws the capacity plot with the new coefficient but without the
        /// performance markers, since the performance point is not recomputed. It then moves focus
        /// to the capacity tab, whose header shows the control elevation ZCapacityLeftWall.
        /// </summary>
        public double QLeft
        {
            get { return _qLeft; }
            set
            {
                Set(QLeftPropertyName, ref _qLeft, value);
                // A damping of 0 and null markers make UpdatePlot skip the demand curves and draw
                // only the capacity curves and the hyperbola.
                UpdateCapacityPlot(WallEnum.LEFT, 0, null, null, null, null, null);
                View.tbCurveLeft.Header = string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityLeftWall.Value.Value.ToString());
                View.tbCurveLeft.Focus();
            }
        }
        public const string QLeftPropertyName = "QLeft";

        /// <summary>
        /// Same as QLeft for the right wall. The view update is skipped once Close has cleared
        /// View.
        /// </summary>
        public double QRight
        {
            get { return _qRight; }
            set
            {
                Set(QRightPropertyName, ref _qRight, value);
                if (View != null)
                {
                    UpdateCapacityPlot(WallEnum.RIGHT, 0, null, null, null, null, null);
                    View.tbCurveRight.Header = string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityRightWall.Value.Value.ToString());
                    View.tbCurveRight.Focus();
                }


            }
        }
        public const string QRightPropertyName = "QRight";

        /// <summary>
        /// Changing m by hand does not recompute kc. kc keeps its last value until the capacity
        /// curve is recomputed or KcLeft is edited, so the plotted cap may no longer be 0.8/m.
        /// </summary>
        public double MLeft
        {
            get { return _mLeft; }
            set
            {
                Set(MLeftPropertyName, ref _mLeft, value);
                if (View != null)
                {
                    UpdateCapacityPlot(WallEnum.LEFT, 0, null, null, null, null, null);
                    View.tbCurveLeft.Header = string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityLeftWall.Value.Value.ToString());
                    View.tbCurveLeft.Focus();
                }


            }
        }
        public const string MLeftPropertyName = "MLeft";

        public double MRight
        {
            get { return _mRight; }
            set
            {
                Set(MRightPropertyName, ref _mRight, value);
                if (View != null)
                {
                    UpdateCapacityPlot(WallEnum.RIGHT, 0, null, null, null, null, null);
                    View.tbCurveRight.Header = string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityRightWall.Value.Value.ToString());
                    View.tbCurveRight.Focus();
                }

            }
        }
        public const string MRightPropertyName = "MRight";

        /// <summary>
        /// kc caps the hyperbola both in the plot and in ComputeKhFinal and ComputeUIUII. A new
        /// value shifts the performance point only on the next kh computation.
        /// </summary>
        public double KcLeft
        {
            get { return _kcLeft; }
            set
            {
                Set(MLeftPropertyName, ref _kcLeft, value);
                if (View != null)
                {
                    UpdateCapacityPlot(WallEnum.LEFT, 0, null, null, null, null, null);
                    View.tbCurveLeft.Header = string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityLeftWall.Value.Value.ToString());
                    View.tbCurveLeft.Focus();
                }

            }
        }
        public const string KcLeftPropertyName = "KcLeft";

        public double KcRight
        {
            get { return _kcRight; }
            set
            {
                Set(MRightPropertyName, ref _kcRight, value);
                if (View != null)
                {
                    UpdateCapacityPlot(WallEnum.RIGHT, 0, null, null, null, null, null);
                    View.tbCurveRight.Header = string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityRightWall.Value.Value.ToString());
                    View.tbCurveRight.Focus();
                }

            }
        }

        public const string KcRightPropertyName = "KcRight";
        /// <summary>
        /// Inputs and result of the standalone Neq calculator. They are independent of the per-wall
        /// values the kh commands compute.
        /// </summary>
        private double _t0;
        private double _rt;
        private double _neqSIMBAD;



        /// <summary>
        /// Sets and gets the T0.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public const string T0PropertyName = "T0";

        public double T0
        {
            get
            {
                return _t0;
            }

            set
            {
                if (Set(T0PropertyName, ref _t0, value))
                {
                }
            }
        }

        /// <summary>
        /// Together with T0, this is the input to ExecuteComputeSIMBADNeq, which accepts it only
        /// within [0, 1].
        /// </summary>
        public double Rt
        {
            get
            {
                return _rt;
            }

            set
            {
                if (Set(RtPropertyName, ref _rt, value))
                {
                }
            }
        }
        public const string RtPropertyName = "Rt";

        /// <summary>
        /// Written only by ExecuteComputeSIMBADNeq. Changing T0 or Rt does not recompute it.
        /// </summary>
        public double NeqSIMBAD
        {
            get
            {
                return _neqSIMBAD;
            }

            set
            {
                if (Set(NeqSIMBADPropertyName, ref _neqSIMBAD, value))
                {
                }
            }
        }
        public const string NeqSIMBADPropertyName = "NeqSIMBAD";


        public const string capacityCurveLeftPropertyName = "CapacityCurveLeft";
        private ObservableCollection<CapacityPoint> _capacityCurveLeft;
        /// <summary>
        /// Filtered, monotonic capacity curve shown in the left grid and used for the fit and for
        /// ComputeKhFinal. The commands clear and refill an existing collection in place, so bound
        /// grids follow through collection events rather than a new reference.
        /// </summary>
        public ObservableCollection<CapacityPoint> CapacityCurveLeft
        {
            get
            {
                return _capacityCurveLeft;
            }

            set
            {
                if (Set(capacityCurveLeftPropertyName, ref _capacityCurveLeft, value))
                {
                }
            }
        }
        public const string capacityCurveRightPropertyName = "CapacityCurveRight";
        private ObservableCollection<CapacityPoint> _capacityCurveRight;
        public ObservableCollection<CapacityPoint> CapacityCurveRight
        {
            get
            {
                return _capacityCurveRight;
            }

            set
            {
                if (Set(capacityCurveRightPropertyName, ref _capacityCurveRight, value))
                {
                }
            }
        }

        /// <summary>
        /// Every point within the ×100 movement limit, including those the monotonic filter drops.
        /// Only UpdatePlot reads these, to draw the dashed comparison curve.
        /// </summary>
        private ObservableCollection<CapacityPoint> _capacityCurveLeftComplete;
        private ObservableCollection<CapacityPoint> _capacityCurveRightComplete;


        /// <summary>
        /// Created once in the constructor and mutated in place by the update methods, so the
        /// view's bindings never need a new reference.
        /// </summary>
        public PlotModel PlotModelLeft { get; set; }
        public PlotModel PlotModelRight { get; set; }
        public PlotModel PlotModelDefoLeft { get; set; }
        public PlotModel PlotModelDefoRight { get; set; }
        public PlotModel PlotModelNeq { get; set; }

        /// <summary>
        /// Each plot model owns one x axis and one y axis, added in that order, so UpdatePlot and
        /// UpdateDefoPlot address them as Axes[0] and Axes[1].
        /// </summary>
        private LinearAxis _xAxisLeft = new LinearAxis();
        private LinearAxis _yAxisLeft = new LinearAxis();
        private LinearAxis _xAxisRight = new LinearAxis();
        private LinearAxis _yAxisRight = new LinearAxis();
        private LinearAxis _xAxisDefoLeft = new LinearAxis();
        private LinearAxis _yAxisDefoLeft = new LinearAxis();
        private LinearAxis _xAxisDefoRight = new LinearAxis();
        private LinearAxis _yAxisDefoRight = new LinearAxis();
        /// <summary>
        /// PreUpdatePlot gives each controller a middle-button pan binding and assigns it to its
        /// view.
        /// </summary>
        private PlotController plotControllerLeft = new PlotController();
        private PlotController plotControllerRight = new PlotController();
        private PlotController plotControllerDefoLeft = new PlotController();
        private PlotController plotControllerDefoRight = new PlotController();

        /// <summary>
        /// Axes of the Neq chart: a logarithmic period axis and a linear Neq axis.
        /// </summary>
        private LogarithmicAxis _xAxisNeq = new LogarithmicAxis();
        private LinearAxis _yAxisNeq = new LinearAxis();
        private PlotController plotControllerNeq = new PlotController();


        /// <summary>
        /// Base title size. The NO DATA title uses 1.5 times this size.
        /// </summary>
        private double _titleFontSize = 12;

        /// <summary>
        /// Suffixes appended to the job stem. The two error suffixes name the files whose text is
        /// shown when the pre-processor or the solver leaves no output.
        /// </summary>
        public const string ResultFilePostfix = ".results.xml";
        public const string PmainErrorFilePostfix = ".pmainerr";
        public const string WgenErrorFilePostfix = ".wgenerr";
        public const string JournalFilePostfix = ".jou.xml";
        public const string PushoverFilePostfix = ".dout";

        /// <summary>
        /// The wall the next pushover run is for. Execute reads it to pick the result list and
        /// plot, step generation receives it, and ReadOutput uses it for the sign of displacements,
        /// so it must not change during a run.
        /// </summary>
        private bool leftWall = true;

        /// <summary>
        /// kc is this fraction of the hyperbola asymptote 1/m.
        /// </summary>
        private double KcFactor = 0.8;

        /// <summary>
        /// x coordinates of the enabled walls, in the order Init found them (left first).
        /// </summary>
        private double[] ywall = new double[2];

        private bool _fromLeftWall;
        /// <summary>
        /// For the right-wall curve, selects the first profile of each step instead of the second.
        /// It matters only when nWalls is 2.
        /// </summary>
        public bool FromLeftWall
        {
            get { return _fromLeftWall; }

            set
            {
                if (_fromLeftWall != value)
                {
                    _fromLeftWall = value;
                    RaisePropertyChanged("FromLeftWall");
                }

            }
        }


        private bool _fromRightWall;
        /// <summary>
        /// For the left-wall curve, selects the second profile of each step. It matters only when
        /// nWalls is 2.
        /// </summary>
        public bool FromRightWall
        {
            get { return _fromRightWall; }

            set
            {
                if (_fromRightWall != value)
                {
                    _fromRightWall = value;
                    RaisePropertyChanged("FromRightWall");
                }

            }
        }

        /// <summary>
        /// Per-assumption job paths filled by Execute. ReadOutput joins TemporaryFolderPath with
        /// PushoverFileName for the same key.
        /// </summary>
        public Dictionary<int, string> TemporaryFolderPath { get; set; }
        public Dictionary<int, string> InputFileName { get; set; }
        public Dictionary<int, string> OutputFileName { get; set; }
        public Dictionary<int, string> PushoverFileName { get; set; }
        public Dictionary<int, string> JournalFileName { get; set; }
        /// <summary>
        /// Section of the current analysis, set by Execute from the current stage's parent.
        /// ReadOutput and the fixed-support check read this one, not DesignSection.
        /// </summary>
        public DesignSection CurrentDesignSection { get; set; }

        /// <summary>
        /// Registry path under HKEY_LOCAL_MACHINE that Init reads for the temporary base folder.
        /// </summary>
        private const string _registryKey = @"SOFTWARE\ParatiePlus\26";


        /// <summary>
        /// One entry per pushover step after the milestone. X is the step's kh, and PushResults
        /// holds one (elevation, displacement) profile per wall, in file order. The list starts
        /// empty, Init sets it to null, and ReadOutput replaces it. The setter does not update
        /// CanRunLeftPushover.
        /// </summary>
        private List<(double X, List<List<(double ux, double disp)>> PushResults)> _LeftPushoverResults = new List<(double X, List<List<(double ux, double disp)>> PushResults)>();
        public List<(double X, List<List<(double ux, double disp)>> PushResults)> LeftPushoverResults
        {
            get { return _LeftPushoverResults; }

            set
            {
                _LeftPushoverResults = value;
                RaisePropertyChanged("LeftPushoverResults");
            }
        }
        private RelayCommand _okCommand;

        /// <summary>
        /// Right-wall pushover steps, with the same layout and life cycle as LeftPushoverResults.
        /// </summary>
        private List<(double X, List<List<(double ux, double disp)>> PushResults)> _RightPushoverResults = new List<(double X, List<List<(double ux, double disp)>> PushResults)>();
        public List<(double X, List<List<(double ux, double disp)>> PushResults)> RightPushoverResults
        {
            get { return _RightPushoverResults; }

            set
            {
                _RightPushoverResults = value;
                RaisePropertyChanged("RightPushoverResults");
            }
        }

        /// <summary>
        /// Number of enabled walls (0–2). It sets how many profiles per pushover step are read and
        /// drawn.
        /// </summary>
        private int nWalls = 0;

        #endregion

        #region Command

        /// <summary>
        /// Each command is created on the first read of its property and reused afterwards.
        /// </summary>
        private RelayCommand _cancelCommand;
        private RelayCommand _computeSIMBADNeq;
        private RelayCommand _showSIMBADNeq;
        private RelayCommand _calculateItalianPGACommand;
        private RelayCommand _pasteLeftWallPushover;
        private RelayCommand _pasteRightWallPushover;
        private RelayCommand _computeLeftWallPushover;
        private RelayCommand _computeRightWallPushover;
        private RelayCommand _computeLeftWallCapacityCurve;
        private RelayCommand _computeRightWallCapacityCurve;

        #region OK

        public RelayCommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand)); }
        }

        /// <summary>
        ///     validate all model objects
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // The dialog closes only when ApplyModification succeeds. Declining the kh warning
            // leaves it open for edits.
            if (ApplyModification())
            {
                Close();
            }
        }

        #endregion OK

        #region Cancel

        public RelayCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(ExecuteCancelCommand)); }
        }

        /// <summary>
        /// Cancel registers no stage action, so nothing in the transfer object reaches the section
        /// through this path.
        /// </summary>
        private void ExecuteCancelCommand()
        {
            Close();
        }

        public void Close()
        {
            // The view reference is dropped after closing. Property setters that update the view
            // check for null.
            View.Close();
            View = null;
        }

        #endregion Cancel

        public RelayCommand ComputeSIMBADNeq
        {
            get { return _computeSIMBADNeq ?? (_computeSIMBADNeq = new RelayCommand(ExecuteComputeSIMBADNeq)); }
        }

        public void ExecuteComputeSIMBADNeq()
        {
            logger.Debug("ExecuteComputeSIMBADNeq");
            // Neq is looked up only for T0 > 0 and rT within [0, 1]. Otherwise it is set to 0.
            if (_t0 > 0 && _rt >= 0 && _rt <= 1)
            {
                // The field is written directly and the change raised by hand. In the else branch
                // the setter raises it only if the value was not already 0.
                _neqSIMBAD = NeqInterpolatorLog.GetN(_rt, _t0);
                RaisePropertyChanged(NeqSIMBADPropertyName);
            }
            else
            {
                NeqSIMBAD = 0;
            }
        }

        public RelayCommand ShowSIMBADNeq
        {
            get { return _showSIMBADNeq ?? (_showSIMBADNeq = new RelayCommand(ExecuteShowSIMBADNeq)); }
        }

        /// <summary>
        /// Passes the Neq plot view, this dialog and its title to OxyUtils.ShowEnlarged.
        /// </summary>
        public void ExecuteShowSIMBADNeq()
        {
            logger.Debug("ExecuteShowSIMBADNeq");
            OxyUtils.ShowEnlarged(View.PlotViewNeq, View, View.Title, true);
        }
        public RelayCommand CalculateItalianPGACommand
        {
            get { return _calculateItalianPGACommand ?? (_calculateItalianPGACommand = new RelayCommand(ExecuteCalculateItalianPGACommand)); }
        }

        private void ExecuteCalculateItalianPGACommand()
        {
            logger.Debug("ExecuteCalculateItalianPGACommand");
            // The hazard dialog fills the PgaDataTO it receives, and it runs modally, so the code
            // below resumes only after it closes.
            PgaDataTO item = new PgaDataTO();
            // Ss is preset to -1 before the dialog opens.
            item.Ss = -1;
            NTCSeismicdataView seismicWin = new NTCSeismicdataView(item);
            seismicWin.ShowDialog();
            // Ss still at −1 after the dialog closes means no data was confirmed, and nothing
            // changes.
            if (item != null && item.Ss != -1)
            {
                _seismicOptionsTO.BaseAccelerationCoefficient = new PhysicalPure(item.Pga);
                _seismicOptionsTO.SiteSoilResponseFactor = new PhysicalPure(item.Ss);
                _seismicOptionsTO.TopographicSiteResponseFactor = new PhysicalPure(item.St);
                // Tc is taken as Cc·Tc*, rounded to 4 decimals.
                _seismicOptionsTO.TcSeconds = new PhysicalTime(Math.Round(item.Cc * item.Tcstar, 4));

                // The raw site parameters are also kept in Ec8data. ComputeDemandPoint reads ag,
                // Ss, St and F0 from it to build the demand spectrum.
                _seismicOptionsTO.Ec8data.Latitude = item.Latitude;
                _seismicOptionsTO.Ec8data.Longitude = item.Longitude;
                _seismicOptionsTO.Ec8data.LocationName = item.LocationName;
                _seismicOptionsTO.Ec8data.LimitState = item.LimitState;
                _seismicOptionsTO.Ec8data.Tcstar = item.Tcstar;
                _seismicOptionsTO.Ec8data.Cc = item.Cc;
                _seismicOptionsTO.Ec8data.Ss = item.Ss;
                _seismicOptionsTO.Ec8data.St = item.St;
                _seismicOptionsTO.Ec8data.F0 = item.F0;
                _seismicOptionsTO.Ec8data.ag = item.Pga;
                double kmin = 0.05;
                double kmax = kmin;

                // kmax is the smallest multiple of 0.05 that reaches amax·F0. Example: amax·F0 =
                // 0.62 gives 0.65. If the product is ≤ 0.05, kmax stays 0.05. It uses amax as
                // already held in Ec8data, not the freshly returned Pga.
                double agh = _seismicOptionsTO.Ec8data.amax * _seismicOptionsTO.Ec8data.F0;

                while (kmax < agh)
                {
                    kmax = kmax + kmin;
                }
                // The pushover kh range becomes 0.05 to kmax in steps of 0.05. ReadOutput later
                // labels the steps with these same three values.
                _seismicOptionsTO.KhMin = new PhysicalPure(kmin);
                _seismicOptionsTO.KhMax = new PhysicalPure(kmax);
                _seismicOptionsTO.KhStep = new PhysicalPure(kmin);
                // The default maximum wall movement is 0.5 in SI length units, converted to the
                // project's unit system.
                _seismicOptionsTO.MaxPushoverWallMovement = new PhysicalLength(UomSystem.Convert(new PhysicalLength(0.5), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value);
                RaisePropertyChanged(_seismicOptionsTOPropertyName);
            }

        }
        public RelayCommand PasteLeftWallPushover
        {
            get { return _pasteLeftWallPushover ?? (_pasteLeftWallPushover = new RelayCommand(ExecutePasteLeftWallPushover)); }
        }

        private void ExecutePasteLeftWallPushover()
        {
            // Index 0 selects the left branch of ExecutePastePushover, and 1 the right branch.
            ExecutePastePushover(0);
        }

        public RelayCommand PasteRightWallPushover
        {
            get { return _pasteRightWallPushover ?? (_pasteRightWallPushover = new RelayCommand(ExecutePasteRightWallPushover)); }
        }

        private void ExecutePasteRightWallPushover()
        {
            ExecutePastePushover(1);
        }

        /// <summary>
        /// Reads a capacity curve from the clipboard text through PushoverResultsParser, as (kh,
        /// displacement) pairs, and treats it like a computed one: it refills both curves, refits m
        /// and q, and redraws. Unlike the compute commands, it does not recompute kc or the largest
        /// kh, and it does not apply the ×100 limit. Any exception, a null View included, is
        /// reported in a message box.
        /// </summary>
        private void ExecutePastePushover(int iwall)
        {
            try
            {
                List<(double center, double dy)> data = null;
                string text = System.Windows.Clipboard.GetText();
                data = PushoverResultsParser.Parse(text);
                if (data != null)
                {
                    // dy0 and x0 track the last kept point. Starting both at 0 drops any pasted
                    // point with a negative kh or displacement from the fitted curve.
                    double dy0 = 0;
                    double x0 = 0;

                    if (iwall <= 0)
                    {
                        if (CapacityCurveLeft == null)
                        {
                            CapacityCurveLeft = new ObservableCollection<CapacityPoint>();
                        }
                        else
                        {
                            CapacityCurveLeft.Clear();
                        }

                        if (_capacityCurveLeftComplete == null)
                        {
                            _capacityCurveLeftComplete = new ObservableCollection<CapacityPoint>();
                        }
                        else
                        {
                            _capacityCurveLeftComplete.Clear();
                        }

                        // A point enters the fitted curve only if both kh and displacement are at
                        // or above the last kept point and the displacement does not exceed
                        // MaxPushoverWallMovement. This keeps the fitted curve monotonic. The
                        // complete curve keeps every pasted point and is drawn only for
                        // comparison.
                        foreach (var d in data)
                        {
                            if (d.dy >= dy0 && d.center >= x0 && _seismicOptionsTO.MaxPushoverWallMovement > 0 && d.dy <= _seismicOptionsTO.MaxPushoverWallMovement)
                            {
                                // kh is rounded to 2 decimals in both curves, and the displacement
                                // is kept as pasted. Example: with limit 0.5, the pairs (0.10,
                                // 0.01), (0.15, 0.008) and (0.20, 0.03) keep the first and third
                                // in the fitted curve and all three in the complete one.
                                CapacityCurveLeft.Add(new CapacityPoint(Math.Round(d.center, 2), d.dy));
                                x0 = d.center;
                                dy0 = d.dy;
                            }
                            _capacityCurveLeftComplete.Add(new CapacityPoint(Math.Round(d.center, 2), d.dy));
                        }
                        // The fit uses the filtered curve, never the complete one.
                        var cmp = ComputeHyperbolaCoeffs(_capacityCurveLeft);
                        // m and q go straight to the fields and are announced by name, which
                        // bypasses the setters. Each setter would redraw the plot once per
                        // coefficient.
                        _mLeft = cmp.Item1;
                        _qLeft = cmp.Item2;
                        RaisePropertyChanged(MLeftPropertyName);
                        RaisePropertyChanged(QLeftPropertyName);
                        UpdateCapacityPlot(WallEnum.LEFT, 0, null, null, null, null, null);
                        View.tbCurveLeft.Header = string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityLeftWall.Value.Value.ToString());
                        View.tbCurveLeft.Focus();
                    }
                    else
                    {
                        if (CapacityCurveRight == null)
                        {
                            CapacityCurveRight = new ObservableCollection<CapacityPoint>();
                        }
                        else
                        {
                            CapacityCurveRight.Clear();
                        }

                        if (_capacityCurveRightComplete == null)
                        {
                            _capacityCurveRightComplete = new ObservableCollection<CapacityPoint>();
                        }
                        else
                        {
                            _capacityCurveRightComplete.Clear();
                        }

                        // Same filtering as the left branch. dy0 and x0 still start at 0, because
                        // only one branch runs per call.
                        foreach (var d in data)
                        {
                            if (d.dy >= dy0 && d.center >= x0 && _seismicOptionsTO.MaxPushoverWallMovement > 0 && d.dy <= _seismicOptionsTO.MaxPushoverWallMovement)
                            {
                                CapacityCurveRight.Add(new CapacityPoint(Math.Round(d.center, 2), d.dy));
                                x0 = d.center;
                                dy0 = d.dy;
                            }
                            _capacityCurveRightComplete.Add(new CapacityPoint(Math.Round(d.center, 2), d.dy));

                        }
                        var cmp = ComputeHyperbolaCoeffs(_capacityCurveRight);
                        _mRight = cmp.Item1;
                        _qRight = cmp.Item2;
                        RaisePropertyChanged(MRightPropertyName);
                        RaisePropertyChanged(QRightPropertyName);
                        UpdateCapacityPlot(WallEnum.RIGHT, 0, null, null, null, null, null);
                        View.tbCurveRight.Header = string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityRightWall.Value.Value.ToString());
                        View.tbCurveRight.Focus();
                    }

                }
                else
                {
                    System.Windows.MessageBox.Show("wrong data in clipboard");
                }

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("clipboard error: " + ex.Message);
            }
        }


        public RelayCommand ComputeLeftWallPushover
        {
            get { return _computeLeftWallPushover ?? (_computeLeftWallPushover = new RelayCommand(ExecuteComputeLeftWallPushover)); }
        }

        private void ExecuteComputeLeftWallPushover()
        {
            // leftWall is a member flag, read later by input generation and by result reading. It
            // must be set before ExecuteComputePushover.
            leftWall = true;
            // The list is cleared in place. If the run fails before ReadOutput assigns a new list,
            // the left wall keeps an empty list, and a capacity curve built from it has no points.
            if (LeftPushoverResults != null)
            {
                LeftPushoverResults.Clear();
            }
            // Clearing the wall kh also clears KhAllWalls through the setter, so a stale kh cannot
            // be committed against new pushover data.
            KhLeftWall = null;
            ExecuteComputePushover();
        }

        private void ExecuteComputePushover()
        {
            // Both earthquake stages and the milestone are cleared before a new pushover, so
            // earlier stages no longer count as committed (see CheckIfCanCommit).
            SeismicOptionsTO.LeftEarthquakeStageId = null;
            SeismicOptionsTO.RightEarthquakeStageId = null;
            // The analysis runs on the parent of the application's current stage. This is not
            // checked against the DesignSection given to Init.
            DesignSection currentDesignSection = ServiceLocator.ApplicationService.CurrentStage.Parent;

            SeismicOptionsTO.MilestoneStageId = null;
            RaisePropertyChanged(_seismicOptionsTOPropertyName);

            try
            {
                ServiceLocator.ApplicationService.DesignVerificationRequested = false;
                // The seepage analysis is rerun first when its results are out of date, because
                // the pushover input includes the seepage pressures.
                if (!ServiceLocator.FiltrationService.AreResultsUpToDate(currentDesignSection))
                {
                    ServiceLocator.FiltrationService.RunAnalysisOnDesignSectionWithNoInteraction(ServiceLocator.MainModelService.GetProject(), currentDesignSection);
                }
                RunParatieAnalysisOnSelectedDesignSection();
            }
            catch (ParatieAnalysisException e)
            {
                // Analysis failures are already caught and logged inside
                // RunParatieAnalysisOnSelectedDesignSection. This handler can only see an
                // exception of this type thrown by the seepage step. Other exception types
                // propagate to the command caller.
                logger.Debug(e);
            }

        }




        public RelayCommand ComputeRightWallPushover
        {
            get { return _computeRightWallPushover ?? (_computeRightWallPushover = new RelayCommand(ExecuteComputeRightWallPushover)); }
        }

        /// <summary>
        /// Mirror of the left command. With leftWall false, step generation receives the other
        /// wall, and ReadOutput negates the displacements.
        /// </summary>
        private void ExecuteComputeRightWallPushover()
        {
            leftWall = false;
            if (RightPushoverResults != null)
            {
                RightPushoverResults.Clear();
            }
            KhRightWall = null;
            ExecuteComputePushover();
        }



        public RelayCommand ComputeLeftWallCapacityCurve
        {
            get { return _computeLeftWallCapacityCurve ?? (_computeLeftWallCapacityCurve = new RelayCommand(ExecuteComputeLeftWallCapacityCurve)); }
        }

        /// <summary>
        /// Builds the left capacity curve from the stored pushover steps: for each step, the chosen
        /// profile's displacement at ZCapacityLeftWall against the step's kh. It then fits m and q,
        /// derives kc and redraws. A missing or non-positive maximum movement stops it with a
        /// warning before anything changes.
        /// </summary>
        public void ExecuteComputeLeftWallCapacityCurve()
        {
            PhysicalLength umaxLength = SeismicOptionsTO.MaxPushoverWallMovement;
            double umax = umaxLength != null ? umaxLength.Value.Value : 0;
            if (umax <= 0)
            {
                System.Windows.MessageBox.Show(SeismicOptionsRes.Warning_MaxWallMovement, ParatiePlusLocalization.SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                // Without results the curves are neither cleared nor refilled, yet the fit below
                // still runs on whatever points they hold.
                if (LeftPushoverResults != null)
                {
                    if (CapacityCurveLeft == null)
                    {
                        CapacityCurveLeft = new ObservableCollection<CapacityPoint>();
                    }
                    else
                    {
                        CapacityCurveLeft.Clear();
                    }

                    if (_capacityCurveLeftComplete == null)
                    {
                        _capacityCurveLeftComplete = new ObservableCollection<CapacityPoint>();
                    }
                    else
                    {
                        _capacityCurveLeftComplete.Clear();
                    }

                    int jlist = 0;
                    // jlist picks which wall's displacement profile in each pushover step feeds
                    // this curve. Index 0 is the first wall found in the pushover file. When two
                    // walls exist and the user chooses "from right wall", the second profile is
                    // used.
                    if (FromRightWall == true && nWalls == 2)
                    {
                        jlist = 1;
                    }

                    double x0 = 0;
                    double dy0 = 0;
                    // The ×100 turns the maximum movement into the unit of the interpolated
                    // displacements, assumed to be centimetres when the setting is in metres. A
                    // point must pass both this limit and the direct comparison below to enter the
                    // filtered curve, and only this limit to enter the complete curve.
                    double umax_cm = _seismicOptionsTO.MaxPushoverWallMovement.Value.Value * 100;

                    _khmaxLeft = 0;
                    // _khmaxLeft is the largest kh reached by the pushover. CheckKhBeforeFinalize
                    // warns if the kh to be committed exceeds it.
                    _khmaxLeft = Math.Round(Math.Max(_khmaxLeft, LeftPushoverResults.Select(d => d.X).DefaultIfEmpty(0).Max()), 3); ;

                    foreach (var k in LeftPushoverResults)
                    {
                        double kh = k.X;
                        // The displacement is read from the profile at the elevation
                        // ZCapacityLeftWall, so the curve belongs to that single control point on
                        // the wall.
                        double dy = k.PushResults[jlist].InterpolateDy(_seismicOptionsTO.ZCapacityLeftWall.Value.Value);
                        // The direct comparison with MaxPushoverWallMovement is always tighter
                        // than umax_cm for a positive maximum. Example: a maximum of 0.5 lets
                        // complete-curve points up to 50 but fitted-curve points only up to 0.5.
                        if (dy < umax_cm)
                        {
                            if (dy >= dy0 && kh >= x0 && _seismicOptionsTO.MaxPushoverWallMovement > 0 && dy <= _seismicOptionsTO.MaxPushoverWallMovement)
                            {
                                // kh is stored to 4 decimals and the displacement to 5, in both
                                // curves.
                                CapacityCurveLeft.Add(new CapacityPoint(Math.Round(kh, 4), Math.Round(dy, 5)));
                                x0 = kh;
                                dy0 = dy;
                            }
                            _capacityCurveLeftComplete.Add(new CapacityPoint(Math.Round(kh, 4), Math.Round(dy, 5)));
                        }
                    }
                }
                var cmp = ComputeHyperbolaCoeffs(_capacityCurveLeft);
                _mLeft = cmp.Item1;
                _qLeft = cmp.Item2;
                RaisePropertyChanged(MLeftPropertyName);
                RaisePropertyChanged(QLeftPropertyName);
                // kc is set to KcFactor (0.8) of the asymptote 1/m. Example: m = 0.5 gives 1/m = 2
                // and kc = 1.6. With m ≤ 0 the previous kc is kept.
                if (_mLeft > 0)
                {
                    _kcLeft = Math.Round(KcFactor * 1 / _mLeft, 3);
                    RaisePropertyChanged(KcLeftPropertyName);
                }
                UpdateCapacityPlot(WallEnum.LEFT, 0, null, null, null, null, null);
                View.tbCurveLeft.Header = string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityLeftWall.Value.Value.ToString());
                View.tbCurveLeft.Focus();
            }
        }

        public RelayCommand ComputeRightWallCapacityCurve
        {
            get { return _computeRightWallCapacityCurve ?? (_computeRightWallCapacityCurve = new RelayCommand(ExecuteComputeRightWallCapacityCurve)); }
        }

        private void ExecuteComputeRightWallCapacityCurve()
        {
            PhysicalLength umaxLength = SeismicOptionsTO.MaxPushoverWallMovement;
            double umax = umaxLength != null ? umaxLength.Value.Value : 0;
            if (umax <= 0)
            {
                System.Windows.MessageBox.Show(SeismicOptionsRes.Warning_MaxWallMovement, ParatiePlusLocalization.SeismicOptionsRes.Warning_Caption, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                if (RightPushoverResults != null)
                {
                    if (CapacityCurveRight == null)
                    {
                        CapacityCurveRight = new ObservableCollection<CapacityPoint>();
                    }
                    else
                    {
                        CapacityCurveRight.Clear();
                    }

                    if (_capacityCurveRightComplete == null)
                    {
                        _capacityCurveRightComplete = new ObservableCollection<CapacityPoint>();
                    }
                    else
                    {
                        _capacityCurveRightComplete.Clear();
                    }

                    // On the right-wall side the default profile is the second one when two walls
                    // exist. The "from left wall" choice switches it back to the first.
                    int jlist = nWalls == 2 ? 1 : 0;
                    if (FromLeftWall == true && nWalls == 2)
                    {
                        jlist = 0;
                    }

                    double x0 = 0;
                    double dy0 = 0;
                    double umax_cm = _seismicOptionsTO.MaxPushoverWallMovement.Value.Value * 100;

                    _khmaxRight = 0;
                    // _khmaxRight has the same role as _khmaxLeft, for the kh check before
                    // committing.
                    _khmaxRight = Math.Round(Math.Max(_khmaxRight, RightPushoverResults.Select(d => d.X).DefaultIfEmpty(0).Max()), 3); ;

                    foreach (var k in RightPushoverResults)
                    {
                        double kh = k.X;
                        // The right curve reads its profile at its own control elevation,
                        // ZCapacityRightWall.
                        double dy = k.PushResults[jlist].InterpolateDy(_seismicOptionsTO.ZCapacityRightWall.Value.Value);
                        if (dy < umax_cm)
                        {
                            if (dy >= dy0 && kh >= x0 && _seismicOptionsTO.MaxPushoverWallMovement > 0 && dy <= _seismicOptionsTO.MaxPushoverWallMovement)
                            {
                                CapacityCurveRight.Add(new CapacityPoint(Math.Round(kh, 4), Math.Round(dy, 5)));
                                x0 = kh;
                                dy0 = dy;
                            }
                            _capacityCurveRightComplete.Add(new CapacityPoint(Math.Round(kh, 4), Math.Round(dy, 5)));
                        }
                    }
                }
                var cmp = ComputeHyperbolaCoeffs(_capacityCurveRight);
                _mRight = cmp.Item1;
                _qRight = cmp.Item2;
                RaisePropertyChanged(MRightPropertyName);
                RaisePropertyChanged(QRightPropertyName);
                if (_mRight > 0)
                {
                    _kcRight = Math.Round(KcFactor * 1 / _mRight, 3);
                    RaisePropertyChanged(KcRightPropertyName);
                }
                UpdateCapacityPlot(WallEnum.RIGHT, 0, null, null, null, null, null);
                View.tbCurveRight.Header = string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityRightWall.Value.Value.ToString());
                View.tbCurveRight.Focus();
            }
        }

        private RelayCommand _computeLeftWallKh;

        public RelayCommand ComputeLeftWallKh
        {
            get { return _computeLeftWallKh ?? (_computeLeftWallKh = new RelayCommand(ExecuteComputeLeftWallKh)); }
        }

        private void ExecuteComputeLeftWallKh()
        {
            // The performance point is computed only with positive m and q. Otherwise
            // CheckHyperbola has already shown a message and nothing changes.
            if (CheckHyperbola(_mLeft, _qLeft))
            {
                // kh1, xsi1 and sint1 keep the performance point before the La Guardia branch
                // overwrites sint. Only xsi1 is used later, for the plot.
                double kh1 = 0.00;
                double xsi1 = 0.00;
                double sint1 = 0.00;

                // The curve is passed as (u, kh) pairs, the order ComputeKhFinal expects. A null
                // curve or an exception during the iteration lands in the catch below. One thrown
                // after KhLeftWall is assigned leaves that new kh in place.
                try
                {
                    (var kh, var xsi, var sint, int nitem) = ComputeKhFinal(_capacityCurveLeft.Select(t => (t.U, t.Kh)).ToList(), _mLeft, _qLeft, _kcLeft);

                    kh1 = kh;
                    xsi1 = xsi;
                    sint1 = sint;
                    // The per-wall kh is stored rounded to 3 decimals. Its setter also clears
                    // KhAllWalls and recomputes CanCommit.
                    KhLeftWall = new PhysicalPure(Math.Round(kh, 3));
                    // The P marker keeps the unrounded kh and the displacement of the abscissa the
                    // iteration chose.
                    CapacityPoint performancePoint = new CapacityPoint(kh, sint);
                    CapacityPoint cPoint = null;
                    CapacityPoint tPoint = null;
                    CapacityPoint uIpoint = null;
                    CapacityPoint uIIpoint = null;
                    // Only La Guardia damping splits the displacement into uI and uII. With Masing
                    // damping the maximum displacement stays the performance-point displacement
                    // and no C or T markers are drawn.
                    if (SeismicOptionsTO.SeismicPushoverDampingCriteria == SeismicPushoverDampingCriteriaEnum.PLASTIC_ACCUMULATIVE)
                    {
                        double uI = 0;
                        double uII = 0;
                        double tKh = 0;
                        (uI, uII, tKh, _uILeft, _uIILeft, _rTLeft, _t0Left, _neqLeft) = ComputeUIUII(kh, sint, _qLeft, _mLeft, _kcLeft, xsi);
                        // With La Guardia damping the stored maximum displacement is uI + uII,
                        // computed before rounding, instead of the performance-point displacement.
                        sint = _uILeft + _uIILeft;// total displacement
                        _uILeft = Math.Round(_uILeft, 3);
                        _uIILeft = Math.Round(_uIILeft, 3);
                        _t0Left = Math.Round(_t0Left, 3);
                        _neqLeft = Math.Round(_neqLeft, 3);
                        _rTLeft = Math.Round(_rTLeft, 3);


                        // C sits at kc with uI, the displacement where the hyperbola reaches kc. T
                        // sits at kt with the T-point displacement. The uI and uII markers sit on
                        // the u axis at the rounded wall values.
                        cPoint = new CapacityPoint(Math.Round(_kcLeft, 3), uI);
                        tPoint = new CapacityPoint(Math.Round(tKh, 3), uII);
                        uIpoint = new CapacityPoint(0, _uILeft);
                        uIIpoint = new CapacityPoint(0, _uIILeft);
                    }
                    // Damping and maximum displacement go to the transfer object rounded to 3
                    // decimals.
                    _seismicOptionsTO.DampLeftWall = new PhysicalPure(Math.Round(xsi, 3));
                    _seismicOptionsTO.DmaxLeftWall = new PhysicalLength(Math.Round(sint, 3));

                    // Publishes the rounded La Guardia fields and the new kh values together,
                    // including the stored damping and displacement.
                    RaiseAllPropertiesChanged();
                    // The plot gets the damping from before the La Guardia branch, so the second
                    // demand curve matches the performance point drawn.
                    UpdateCapacityPlot(WallEnum.LEFT, xsi1, performancePoint, cPoint, tPoint, uIpoint, uIIpoint);
                    View.tbCurveLeft.Focus();
                    CanCommit = CheckIfCanCommit();
                }
                catch (System.Exception khex)
                {
                    System.Windows.MessageBox.Show(ParatiePlusLocalization.SeismicOptionsRes.Warning_Error_computing_kh + khex.Message);
                }
                return;
            }
        }

        /// <summary>
        /// Computes the displacement components and the equivalent number of cycles for the La Guardia damping criteria.
        /// </summary>
        /// <returns>(uI, uII, kt, first displacement, second displacement, rT, T0, Neq)</returns>
        private (double, double, double, double, double, double, double, double) ComputeUIUII(double khcomp, double sint, double q, double m, double kc, double xsi)
        {
            // khcomp and sint are the performance point, q, m and kc the fitted hyperbola and its
            // cap, and xsi the damping found by ComputeKhFinal. The T point is computed on the
            // demand curve at that same damping.
            double uI = 0;
            double uII = 0;
            double kt = 0;
            double uIWall = 0;
            double uIIWall = 0;
            double rT = 0;
            double t0 = 0;
            double neq = 0;

            (double ktPoint, double ut, int _) = ComputeKtPoint(q, xsi);
            // rT compares the cap kc with the demand ordinate at the T point. A kt of zero makes
            // rT non-finite, and the range check below then leaves uII at zero.
            rT = kc / ktPoint;

            // ummh is the displacement at which the hyperbola kh = u/(q + m·u) reaches kc, solved
            // as u = kc·q/(1 − kc·m). Example: q = 1.5, m = 0.5, kc = 1.6 gives 2.4/0.2 = 12. With
            // kc = 0.8/m the denominator is always 0.2, so ummh = 4·q·... only when kc was derived
            // that way; a kc entered by hand with kc·m ≥ 1 makes it non-positive or infinite.
            double ummh = (kc * q) / (1 - kc * m);
            // uI, uII and kt are returned unchanged for the C and T markers. uIWall and uIIWall
            // are the displacement parts that the caller adds into the stored maximum.
            uI = ummh;
            uII = ut;
            kt = ktPoint;
            // The first displacement is the smaller of the C-point displacement and the
            // performance-point displacement. The part kh·q that lies on the initial tangent is
            // then removed, leaving only the displacement beyond the elastic line at the chosen
            // kh.
            uIWall = Math.Min(ummh, sint);
            // Example: ummh 12, sint 8, kh 0.3 and q 1.5 give min(12, 8) − 0.45 = 7.55.
            uIWall = uIWall - khcomp * q;
            uIIWall = 0;

            // Neq comes from the SIMBAD interpolation only for 0 < rT < 1. Outside that range the
            // cyclic part stays zero and t0 and neq are returned as zero.
            if (rT > 0 && rT < 1)
            {
                // g is converted into project units so that q/g is dimensionless in time squared
                // and T0 comes out in seconds. Example in SI: q = 0.2 m gives T0 = 2π·√(0.2/9.81)
                // ≈ 0.90 s.
                double g = UomSystem.Convert(new PhysicalAcceleration(9.81), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom).Value;

                t0 = 2 * Math.PI * Math.Sqrt(q / g);
                neq = NeqInterpolatorLog.GetN(rT, t0);
                // Example: Neq 3 and ut 0.02 give uIIWall = 0.06.
                uIIWall = neq * ut;
            }
            return (uI, uII, kt, uIWall, uIIWall, rT, t0, neq);
        }

        private RelayCommand _computeRightWallKh;

        public RelayCommand ComputeRightWallKh
        {
            get { return _computeRightWallKh ?? (_computeRightWallKh = new RelayCommand(ExecuteComputeRightWallKh)); }
        }

        private void ExecuteComputeRightWallKh()
        {
            // Right-wall counterpart of ExecuteComputeLeftWallKh. It uses the same checks,
            // rounding, markers and transfer-object fields, applied to the right wall.
            if (CheckHyperbola(_mRight, _qRight))
            {
                try
                {
                    double kh1 = 0.00;
                    double xsi1 = 0.00;
                    double d1 = 0.00;

                    (var kh, var xsi, var sint, int nitem) = ComputeKhFinal(_capacityCurveRight.Select(t => (t.U, t.Kh)).ToList(), _mRight, _qRight, _kcRight);

                    kh1 = kh;
                    xsi1 = xsi;
                    d1 = sint;

                    KhRightWall = new PhysicalPure(Math.Round(kh, 3));
                    CapacityPoint performancePoint = new CapacityPoint(kh, sint);
                    CapacityPoint cPoint = null;
                    CapacityPoint tPoint = null;
                    CapacityPoint uIpoint = null;
                    CapacityPoint uIIpoint = null;

                    if (SeismicOptionsTO.SeismicPushoverDampingCriteria == SeismicPushoverDampingCriteriaEnum.PLASTIC_ACCUMULATIVE)
                    {
                        double uI = 0;
                        double uII = 0;
                        double tKh = 0;
                        (uI, uII, tKh, _uIRight, _uIIRight, _rTRight, _t0Right, _neqRight) = ComputeUIUII(kh, sint, _qRight, _mRight, _kcRight, xsi);
                        sint = _uIRight + _uIIRight;// total displacement
                        _uIRight = Math.Round(_uIRight, 3);
                        _uIIRight = Math.Round(_uIIRight, 3);
                        _t0Right = Math.Round(_t0Right, 3);
                        _neqRight = Math.Round(_neqRight, 3);
                        _rTRight = Math.Round(_rTRight, 3);


                        cPoint = new CapacityPoint(Math.Round(_kcRight, 3), uI);
                        tPoint = new CapacityPoint(Math.Round(tKh, 3), uII);
                        uIpoint = new CapacityPoint(0, _uIRight);
                        uIIpoint = new CapacityPoint(0, _uIIRight);
                    }
                    // Same storage rule as for the left wall: 3-decimal rounding, and with La
                    // Guardia damping the displacement is uI + uII.
                    _seismicOptionsTO.DampRightWall = new PhysicalPure(Math.Round(xsi, 3));
                    _seismicOptionsTO.DmaxRightWall = new PhysicalLength(Math.Round(sint, 3));

                    RaiseAllPropertiesChanged();
                    UpdateCapacityPlot(WallEnum.RIGHT, xsi1, performancePoint, cPoint, tPoint, uIpoint, uIIpoint);
                    View.tbCurveRight.Focus();
                    CanCommit = CheckIfCanCommit();
                }
                catch (System.Exception khex)
                {
                    System.Windows.MessageBox.Show(ParatiePlusLocalization.SeismicOptionsRes.Warning_Error_computing_kh + khex.Message);

                }
                return;
            }
        }

        private RelayCommand _resetToMaximumAmongWalls;

        public RelayCommand ResetToMaximumAmongWalls
        {
            get { return _resetToMaximumAmongWalls ?? (_resetToMaximumAmongWalls = new RelayCommand(ExecuteResetToMaximumAmongWalls)); }
        }

        private void ExecuteResetToMaximumAmongWalls()
        {
            // Sets the common kh to the larger per-wall value, counting a missing wall value as 0.
            KhAllWalls = new PhysicalPure(Math.Max(_seismicOptionsTO.KhLeftWall == null ? 0 : _seismicOptionsTO.KhLeftWall.Value == null ? 0 : _seismicOptionsTO.KhLeftWall.Value.Value, _seismicOptionsTO.KhRightWall == null ? 0 : _seismicOptionsTO.KhRightWall.Value == null ? 0 : _seismicOptionsTO.KhRightWall.Value.Value));
            // The KhAllWalls setter has already raised its own change and recomputed CanCommit.
            // Raising the transfer object's name refreshes bindings to its other fields.
            RaisePropertyChanged(_seismicOptionsTOPropertyName);
        }





        #endregion Command

        /// <summary>
        /// checks if the hyperbola coefficients are valid
        /// </summary>
        /// <param name="m"></param>
        /// <param name="q"></param>
        /// <returns></returns>
        private bool CheckHyperbola(double m, double q)
        {
            // Both coefficients must be strictly positive: the cap uses 1/m, and ComputeKtPoint
            // divides by q. A curve never fitted leaves both at 0, which fails here.
            if (m <= 0 || q <= 0)
            {
                System.Windows.MessageBox.Show(ParatiePlusLocalization.SeismicOptionsRes.Warning_Error_Hyperbola_params);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies the modification to the model objects this ViewModel points to.
        /// </summary>
        /// <returns> whether to apply the modification</returns>
        private bool ApplyModification()
        {

            // Returning false keeps the dialog open. This kh warning is the only check made before
            // the stage action is registered.
            if (!CheckKhBeforeFinalize())
            {
                return false;
            }


            // The seismic stages are added through a registered action, not by changing the model
            // here.
            CommandManager.RegisterActionRequest(new AddSeismicStagesAction(_seismicOptionsTO, DesignSection, false));


            return true;
        }

        /// <summary>
        /// Checks for data sanity before add seismic stages
        /// </summary>
        /// <returns></returns>
        private bool CheckKhBeforeFinalize()
        {
            // Collects one warning line for each enabled wall whose kh in force exceeds the
            // largest kh its pushover reached, then asks once for all of them. The kh in force is
            // the common value when it is non-null and non-zero, else the wall's own value, else
            // 0. The largest kh stays 0 until a capacity curve has been computed, so any positive
            // kh warns before that.
            StringBuilder sbMessage = new StringBuilder();
            int nProb = 0;

            if (DesignSection.WallLeft != null && DesignSection.WallLeft.IsEnabled == true)
            {
                double kh = SeismicOptionsTO.KhAllWalls != null && SeismicOptionsTO.KhAllWalls.Value != null && SeismicOptionsTO.KhAllWalls.Value != 0 ? SeismicOptionsTO.KhAllWalls.Value.Value : SeismicOptionsTO.KhLeftWall != null && SeismicOptionsTO.KhLeftWall.Value != null && SeismicOptionsTO.KhLeftWall.Value != 0 ? SeismicOptionsTO.KhLeftWall.Value.Value : 0;
                if (kh > _khmaxLeft)
                {
                    nProb++;
                    // The resource text's <Wall>, <khused> and <khpush> placeholders receive the
                    // wall name and both kh values to 3 decimals. Example: kh 0.24 against a
                    // largest kh of 0.2 reads 0.240 and 0.200.
                    sbMessage.AppendLine(ParatiePlusLocalization.SeismicOptionsRes.Warning_KhExceeded.Replace("<Wall>", ParatiePlusLocalization.SeismicOptionsRes.LeftWall).Replace("<khused>", kh.ToString("F3")).Replace("<khpush>", _khmaxLeft.ToString("F3")));
                }

            }
            if (DesignSection.WallRight != null && DesignSection.WallRight.IsEnabled == true)
            {
                double kh = SeismicOptionsTO.KhAllWalls != null && SeismicOptionsTO.KhAllWalls.Value != null && SeismicOptionsTO.KhAllWalls.Value != 0 ? SeismicOptionsTO.KhAllWalls.Value.Value : SeismicOptionsTO.KhRightWall != null && SeismicOptionsTO.KhRightWall.Value != null && SeismicOptionsTO.KhRightWall.Value != 0 ? SeismicOptionsTO.KhRightWall.Value.Value : 0;
                if (kh > _khmaxRight)
                {
                    nProb++;
                    sbMessage.AppendLine(ParatiePlusLocalization.SeismicOptionsRes.Warning_KhExceeded.Replace("<Wall>", ParatiePlusLocalization.SeismicOptionsRes.RightWall).Replace("<khused>", kh.ToString("F3")).Replace("<khpush>", _khmaxRight.ToString("F3")));
                }
            }
            if (nProb > 0)
            {
                sbMessage.AppendLine(ParatiePlusLocalization.GlobalRes.Question_ContinueAsWell);
                MessageBoxResult result = System.Windows.MessageBox.Show(sbMessage.ToString(), ParatiePlusLocalization.SeismicOptionsRes.Warning_Caption, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                // Yes accepts every listed problem at once, and any other answer cancels the
                // commit.
                if (result == MessageBoxResult.Yes)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Changes the viewmodel settings accordingly to the scenario selected.
        /// </summary>
        /// <param name="manualMode"></param>
        public void SetManualModeChoice(SeismicManualModeEnum manualMode)
        {
            // The mode is stored first, then B is set by mode: 1 for WOOD, 0.375 for
            // MONONOBE_OKABE and 0.75 for SEMIRIGID. Any other mode leaves B unchanged.
            SeismicOptionsTO.SeismicManualMode = manualMode;
            switch (manualMode)
            {
                case SeismicManualModeEnum.WOOD:
                    // Reset all the radio button to 1
                    SeismicOptionsTO.B = new PhysicalPure(1);
                    // WOOD resets ResponseFactor only when it already has a value, and Alpha and
                    // Beta only when both have values. Missing ones stay missing.
                    if (SeismicOptionsTO.ResponseFactor != null)
                    {
                        if (SeismicOptionsTO.ResponseFactor.Value != null)
                        {
                            SeismicOptionsTO.ResponseFactor = new PhysicalPure(1);
                        }
                    }
                    if (SeismicOptionsTO.Alpha != null)
                    {
                        if (SeismicOptionsTO.Alpha.Value != null && SeismicOptionsTO.Beta != null)
                        {
                            if (SeismicOptionsTO.Beta.Value != null)
                            {
                                SeismicOptionsTO.Alpha = new PhysicalPure(1);
                                SeismicOptionsTO.Beta = new PhysicalPure(1);
                            }
                        }
                    }
                    break;
                case SeismicManualModeEnum.MONONOBE_OKABE:
                    SeismicOptionsTO.B = new PhysicalPure(0.375);
                    break;
                case SeismicManualModeEnum.SEMIRIGID:
                    SeismicOptionsTO.B = new PhysicalPure(0.75);
                    break;
            }
            RaisePropertyChanged(_seismicOptionsTOPropertyName);
        }

        private double GraphWidth;
        private double GraphHeight;
        /// <summary>
        /// Drawa a graph about the correlation between our alpha coefficient and the Eurocode ones.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void DrawCorrelationGraph(double width, double height)
        {
            // The size is stored so that the parameterless overload can redraw at the last size
            // after Alpha1 or Alpha2 changes.
            GraphWidth = width;
            GraphHeight = height;
            if (_view != null && SeismicOptionsTO != null && SeismicOptionsTO.Alpha1 != null && SeismicOptionsTO.Alpha2 != null)
            {
                if (SeismicOptionsTO.Alpha1.Value != null && SeismicOptionsTO.Alpha2.Value != null)
                {
                    // The canvas is emptied first, so each call leaves exactly one polygon.
                    _view.Correlationa1a2Canvas.Children.RemoveRange(0, _view.Correlationa1a2Canvas.Children.Count);
                    // The polygon hangs to the left of the vertical centre line, with 10-pixel
                    // margins. Its top edge is a quarter of the width times Alpha1/2, and its
                    // bottom edge a quarter times Alpha2/2. Example: width 400, Alpha1 2 and
                    // Alpha2 1 give 100 and 50.
                    double halfWidth = width / 2;
                    double tierWidth = halfWidth / 2;
                    double topY = 10;
                    double botY = height - 10;

                    double halfTier = halfWidth - tierWidth;
                    double topGraphWidth = (halfWidth - tierWidth) * (SeismicOptionsTO.Alpha1.Value.Value / 2);
                    double botGraphWidth = halfTier * SeismicOptionsTO.Alpha2.Value.Value / 2;
                    System.Windows.Shapes.Polygon polygon = new System.Windows.Shapes.Polygon();
                    polygon.Stroke = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    polygon.Fill = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 255, 128, 128));
                    polygon.Points = new PointCollection();
                    polygon.Points.Add(new System.Windows.Point(halfWidth - topGraphWidth, topY));
                    polygon.Points.Add(new System.Windows.Point(halfWidth, topY));
                    polygon.Points.Add(new System.Windows.Point(halfWidth, botY));
                    polygon.Points.Add(new System.Windows.Point(halfWidth - botGraphWidth, botY));
                    _view.Correlationa1a2Canvas.Children.Add(polygon);
                }
            }

        }

        public void DrawCorrelationGraph()
        {
            // Before the first sized call, both stored sizes are 0, so the polygon collapses onto
            // x = 0.
            DrawCorrelationGraph(GraphWidth, GraphHeight);
        }
        /// <summary>
        /// Executes paratie analysis on current design section.
        /// </summary>
        private void RunParatieAnalysisOnSelectedDesignSection()
        {
            // get the current stage and the current design section
            Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
            // Without a current stage nothing runs, and the caller receives no signal.
            if (currentStage != null)
            {
                Project project = ServiceLocator.MainModelService.GetProject();
                // The section comes from the current stage. CheckSeismicLoad below only warns, and
                // the seepage pressures are read after ExecuteComputePushover has refreshed them
                // when needed.
                DesignSection currentDesignSection = currentStage.Parent;

                //if it Includes SeismicLoad --> show a message
                CheckSeismicLoad(currentDesignSection);
                // get the seepage pressures

                SeepagePressures seepagePressures = ServiceLocator.FiltrationService.GetSeepagePressures(currentDesignSection);

                // The shared temporary folder is emptied only when no other instance of the
                // program is running, since another instance may be using it.
                bool emptyTemporaryFolder = AppChecker.OnlyOneInstanceRunning();

                try
                {
                    // Execute paratie analysis on selected design section
                    string localVersion = ServiceLocator.ApplicationService.VersionNumber;
                    // Every exception from Execute, the rethrown analysis codes included, ends in
                    // this catch and is only logged. The user sees at most the message boxes
                    // Execute raised itself.
                    Execute(localVersion, project, currentDesignSection, emptyTemporaryFolder, seepagePressures);
                }
                catch (System.Exception e)
                {
                    logger.Error("PARATIE EXCEPTION", e);
                }
            }
        }

        /// <summary>
        /// Runs the pushover analysis for every nominal design assumption of the design section and reads its results.
        /// </summary>
        public void Execute(string version, Project project, DesignSection designSection, bool emptyTemporaryFolder, SeepagePressures seepagePressures = null)
        {
            // Runs one job for each nominal active design assumption. Each job gets a fresh
            // timestamped folder, an input file, a pre-processor run and a solver run, and then
            // the pushover file is read into the results of the wall selected by leftWall. That
            // result list and plot are replaced on every pass.
            LogService.Instance.Log(LogType.SYSTEM, "Paratie Analysis starts " + DateTime.Now.ToShortTimeString());
            CurrentDesignSection = designSection;
            string currentDirectory = Directory.GetCurrentDirectory();
            // The dictionaries are cleared first, so they hold only this run's jobs, and
            // ReadOutput cannot pick up an earlier run's file.
            InputFileName.Clear();
            OutputFileName.Clear();
            JournalFileName.Clear();
            PushoverFileName.Clear();
            TemporaryFolderPath.Clear();
            // Emptying happens before any new folder is created, so it removes only earlier runs'
            // folders.
            if (emptyTemporaryFolder)
            {
                EmptyParatieTemporaryFolder();
            }
            string designSectionId = designSection.Id.ToString();
            List<DesignAssumption> designAssumptions = DesignAssumptionUtils.GetActiveDesignAssumptionsList(designSection);
            try
            {
                List<Stage> stages = designSection.StageList;
                // Stage names must be unique for the solver input. A duplicate aborts the whole
                // run after a message.
                for (int i = 0; i < stages.Count; i++)
                {
                    for (int j = i + 1; j < stages.Count; j++)
                    {
                        if (stages[i].Name == stages[j].Name)
                        {
                            MessageBox.Show(AnalysisRes.AnalysisStageError_Message, AnalysisRes.AnalysisStageError_Caption, MessageBoxButton.OK);
                            throw new ParatieAnalysisException(ParatieExceptionCodeEnum.ABORT_ANALYSIS);
                        }
                    }
                }
                foreach (DesignAssumption designAssumption in designAssumptions)
                {
                    if (designAssumption.IsNominal)
                    {
                        string jobName = designSectionId;
                        if (designAssumption != null)
                        {
                            jobName = jobName + "_" + designAssumption.Id.ToString();
                        }
                        int designAssumptionId = designAssumption.Id;
                        string tempFolderPath = CreateTemporaryFolder(jobName);
                        TemporaryFolderPath.Add(designAssumptionId, tempFolderPath);
                        // The input, journal, output and pushover files are written and read by
                        // bare file name, so the current directory must be the job folder for each
                        // assumption. The finally block restores it.
                        Directory.SetCurrentDirectory(tempFolderPath);
                        LogService.Instance.Log(LogType.SYSTEM, "Generating paratie input file in " + tempFolderPath);
                        // The folder name carries the section and assumption ids. Inside the
                        // folder every job has the same file stem.
                        jobName = "ParatiePlus";
                        string inputFilePath = GenerateParatieInputFile(version, jobName, project, designSection, designAssumption, seepagePressures);
                        string outputFileName = jobName + ResultFilePostfix;
                        string journalFileName = jobName + JournalFilePostfix;
                        string pushoverFileName = jobName + PushoverFilePostfix;
                        InputFileName.Add(designAssumptionId, inputFilePath);
                        OutputFileName.Add(designAssumptionId, outputFileName);
                        JournalFileName.Add(designAssumptionId, journalFileName);
                        PushoverFileName.Add(designAssumptionId, pushoverFileName);

                        // Creates the kbd file for the stem before the pre-processor runs. The
                        // pre-processor's arguments name kbd after the stem.
                        ParatieAnalysisEngine.CreateKBDFile(jobName);

                        LogService.Instance.Log(LogType.SYSTEM, "Call PARATIE pre-processor");
                        CallPreProcessor(inputFilePath, jobName);
                        // The pre-processor's missing output is the failure signal. Its error
                        // file, if any, is shown before aborting.
                        if (!ParatieAnalysisEngine.CheckForSolutionPhaseInput(jobName))
                        {
                            if (ParatieAnalysisEngine.CheckForPmainErrorFile(jobName, WgenErrorFilePostfix))
                            {
                                // The error file is opened by stem and suffix relative to the
                                // current directory, which at this point is the job folder.
                                using (StreamReader reader = File.OpenText(jobName + WgenErrorFilePostfix))
                                {
                                    MessageBox.Show(ParatieAnalysisEngine.ReadPmainErrorFile(reader), GlobalRes.MessageBox_Warning + " - " + AnalysisRes.AnalysisWgenError_Caption, MessageBoxButton.OK);
                                }
                            }
                            throw new ParatieAnalysisException(ParatieExceptionCodeEnum.PREPROCESS_FILE_NOT_FOUND);
                        }

                        LogService.Instance.Log(LogType.SYSTEM, "Call PARATIE solver");
                        // The solver runs only after the pre-processor's output exists. A missing
                        // solver output is treated as failure in the same way.
                        CallSolver(inputFilePath, jobName);
                        if (!ParatieAnalysisEngine.CheckForBinaryResults(jobName))
                        {
                            if (ParatieAnalysisEngine.CheckForPmainErrorFile(jobName, PmainErrorFilePostfix))
                            {
                                using (StreamReader reader = File.OpenText(jobName + PmainErrorFilePostfix))
                                {
                                    MessageBox.Show(ParatieAnalysisEngine.ReadPmainErrorFile(reader), GlobalRes.MessageBox_Warning + " - " + AnalysisRes.AnalysisPmainError_Caption, MessageBoxButton.OK);
                                }
                            }
                            throw new ParatieAnalysisException(ParatieExceptionCodeEnum.SOLVER_FILE_NOT_FOUND);
                        }

                        // The fit coefficients of the wall being recomputed are reset, because
                        // they belong to the old pushover data.
                        if (leftWall)
                        {
                            if (CapacityCurveLeft != null)
                            {
                                CapacityCurveLeft.Clear();
                            }
                            _mLeft = 0;
                            _qLeft = 0;
                            RaisePropertyChanged(MLeftPropertyName);
                            RaisePropertyChanged(QLeftPropertyName);
                            // MilestoneIndex was set while this job's input was generated, so
                            // ReadOutput measures displacements from this section's last stage.
                            LeftPushoverResults = ReadOutput(MilestoneIndex);
                            // The last argument mirrors the displacement direction in the deformed
                            // plot: +1 for the left wall, −1 for the right wall.
                            UpdateDefoPlot(PlotModelDefoLeft, plotControllerDefoLeft, View.PlotViewDefoLeft, LeftPushoverResults, 1);
                            View.tbDefoLeft.Focus();
                        }
                        else
                        {
                            if (CapacityCurveRight != null)
                            {
                                CapacityCurveRight.Clear();
                            }
                            _mRight = 0;
                            _qRight = 0;
                            RaisePropertyChanged(MRightPropertyName);
                            RaisePropertyChanged(QRightPropertyName);
                            RightPushoverResults = ReadOutput(MilestoneIndex);
                            UpdateDefoPlot(PlotModelDefoRight, plotControllerDefoRight, View.PlotViewDefoRight, RightPushoverResults, -1);
                            View.tbDefoRight.Focus();
                        }
                    }
                }
            }
            catch (ParatieAnalysisException pex)
            {
                // Each known code gets one run-log line. Codes without a case below get none but
                // are still rethrown.
                logger.Error("error during analysis", pex);
                switch (pex.Code)
                {
                    case ParatieExceptionCodeEnum.POSTPROCESS_FILE_NOT_FOUND:
                        LogService.Instance.Log(LogType.SYSTEM, "Post-process file not created");
                        break;
                    case ParatieExceptionCodeEnum.ABORT_ANALYSIS:
                        LogService.Instance.Log(LogType.SYSTEM, "Analysis aborted");
                        break;
                    case ParatieExceptionCodeEnum.PREPROCESS_FILE_NOT_FOUND:
                        LogService.Instance.Log(LogType.SYSTEM, "Pre-process file not found");
                        break;
                    case ParatieExceptionCodeEnum.SOLVER_FILE_NOT_FOUND:
                        LogService.Instance.Log(LogType.SYSTEM, "Solver file not found");
                        break;
                    case ParatieExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE:
                        LogService.Instance.Log(LogType.SYSTEM, "Temporary folder is not accessible");
                        break;
                    case ParatieExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES:
                        LogService.Instance.Log(LogType.SYSTEM, "Unable to create temporary files");
                        break;
                    case ParatieExceptionCodeEnum.UNSPECIFIED_EXCEPTION:
                        LogService.Instance.Log(LogType.SYSTEM, "Unexpected error");
                        break;
                    case ParatieExceptionCodeEnum.BAD_DATA_IN_PARATIE_ANALYSIS_INPUT_DATA:
                        LogService.Instance.Log(LogType.SYSTEM, "Bad data in Paratie interface, submit this to assistance");
                        break;
                    case ParatieExceptionCodeEnum.NOT_ENOUGH_DATA_FOR_PARATIE_ANALYSIS:
                        LogService.Instance.Log(LogType.SYSTEM, "Not enough data to run Paratie (e.g. wall data missing)");
                        break;
                }
                // Known analysis codes are logged and then rethrown unchanged. Any other exception
                // is wrapped as UnexpectedError.
                throw;
            }
            catch (System.Exception ex)
            {
                // The original exception is kept as the inner exception, so the log in the caller
                // still shows its cause.
                logger.Error("error during analysis", ex);
                LogService.Instance.Log(LogType.SYSTEM, "Unexpected error");
                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.UNSPECIFIED_EXCEPTION, ex);
            }
            finally
            {
                // SetCurrentDirectory changes the directory for the whole process, so it is
                // restored on every path, success or failure.
                Directory.SetCurrentDirectory(currentDirectory);
            }
        }


        public void CheckSeismicLoad(DesignSection designSection)
        {
            // Warns when seismic loads are on and any used layer on either wall has clay
            // behaviour. In AUTOMATIC mode the message is error-styled, otherwise a warning. It
            // changes no data and never stops the run.
            if (designSection.SeismicOptions.IncludeSeismicLoads)
            {
                bool leftWallClay = false;
                bool rightWallClay = false;
                // Each side stops scanning at its first used clay layer. A null layer list counts
                // as no clay.
                if (designSection.AnalysisStratigraphy.LeftWallAnalysisLayers != null)
                {
                    foreach (AnalysisSoilLayer layer in designSection.AnalysisStratigraphy.LeftWallAnalysisLayers)
                    {
                        if (layer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY && layer.Used == true)
                        {
                            leftWallClay = true;
                            break;
                        }
                    }
                }
                if (designSection.AnalysisStratigraphy.RightWallAnalysisLayers != null)
                {
                    foreach (AnalysisSoilLayer layer in designSection.AnalysisStratigraphy.RightWallAnalysisLayers)
                    {
                        if (layer.SoilLayer.Soil.Behaviour == SoilBehaviourEnum.CLAY && layer.Used == true)
                        {
                            rightWallClay = true;
                            break;
                        }
                    }
                }
                if ((leftWallClay == true || rightWallClay == true) && designSection.SeismicOptions.IncludeSeismicLoads)
                {
                    if (designSection.SeismicOptions.SeismicMethod == SeismicMethodEnum.AUTOMATIC)
                    {
                        MessageBox.Show(ModelCheckerRes.SeismicOptionForClay, ModelCheckerRes.SeismicOption, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else
                    {
                        MessageBox.Show(ModelCheckerRes.SeismicOptionForClay_User, ModelCheckerRes.SeismicOption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }

            }
        }
        private string CreateTemporaryFolder(string projectName)
        {
            // The shared folder under the base folder is created on demand. A failure to create it
            // or the job folder becomes TEMPORARY_FOLDER_INACCESSIBLE.
            string tempParatieFolderPath = Path.Combine(ParatieAnalysis.Settings.SettingsManager.TemporaryBaseFolder, ParatieAnalysis.Settings.SettingsManager.TemporaryParatieSubFolder);
            LogService.Instance.Log(LogType.SYSTEM, "Creating temporary folder for analysis filed in " + tempParatieFolderPath);
            if (!Directory.Exists(tempParatieFolderPath))
            {
                try
                {
                    Directory.CreateDirectory(tempParatieFolderPath);
                }
                catch (Exception ex)
                {
                    logger.Error("cannot create temporary folder", ex);
                    throw new ParatieAnalysisException(ParatieExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, ex);
                }

            }

            // Ticks since 1970 make the job folder name unique for each run of the same section
            // and assumption.
            TimeSpan span = (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0));
            long ticks = span.Ticks;
            // Example: job name 12_3 gives a folder named 12_3_ followed by the tick count.
            string projectTempFolderName = projectName + "_" + ticks.ToString();
            string fullProjectPath = Path.Combine(tempParatieFolderPath, projectTempFolderName);
            try
            {
                Directory.CreateDirectory(fullProjectPath);
            }
            catch (Exception ex)
            {
                logger.Error("cannot create temporary folder", ex);
                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, ex);
            }
            LogService.Instance.Log(LogType.SYSTEM, "PARATIE temporary file folder is " + fullProjectPath);
            return fullProjectPath;
        }

        private void CallPreProcessor(string inputFilePath, string projectName)
        {
            // The current directory is set to the input file's folder, so the names in the command
            // line resolve there. Execute has already set the same folder.
            FileInfo inputFileInfo = new FileInfo(inputFilePath);
            Directory.SetCurrentDirectory(inputFileInfo.DirectoryName);

            string fileName = inputFileInfo.Name;

            string command = Path.Combine(ParatieAnalysis.Settings.SettingsManager.ParatieEngineFileLocation, "wgen.exe");

            // The job name and the keyword kbd come first, followed by the input file name.
            string arguments = projectName + " kbd < \"" + fileName + "\"";

            // Standard output is redirected and read to the end before WaitForExit, so the child
            // cannot block on a full output pipe. The call waits with no timeout.
            Process process = new Process() { StartInfo = { FileName = command, Arguments = arguments, WindowStyle = ProcessWindowStyle.Hidden, CreateNoWindow = true, RedirectStandardOutput = true, UseShellExecute = false } };
            process.Start();
            process.StandardOutput.ReadToEnd();
            process.WaitForExit();

        }

        private void CallSolver(string inputFileName, string projectName)
        {
            string command = Path.Combine(ParatieAnalysis.Settings.SettingsManager.ParatieEngineFileLocation, "Pmain.exe");

            // The buffer starts with 16 characters of capacity for the native call to fill. If
            // that call fails, the run goes on with the buffer as it was.
            StringBuilder password = new StringBuilder("1234567890123456");
            try
            {
                GETPW(password);
            }
            catch (System.Exception ex)
            {
                logger.Error("can't get password", ex);
            }

            // The solver's standard output goes to the file tempjb1 in the job folder.
            string arguments = projectName + " " + password + " > tempjb1";

            // The solver's output is not redirected through the Process object, and the call
            // blocks until the solver exits, with no timeout.
            Process process = new Process() { StartInfo = { FileName = command, Arguments = arguments, WindowStyle = ProcessWindowStyle.Hidden, CreateNoWindow = true } };
            process.Start();
            process.WaitForExit();


        }

        private string GenerateParatieInputFile(string version, string jobName, Project project, DesignSection designSection, DesignAssumption designAssumption, SeepagePressures seepagePressures = null)
        {
            // ignoreVisibility is switched on only while the input is generated. Every exit path,
            // the failure branches included, switches it back off.
            BaseModelObject.ignoreVisibility = true;
            // Create paratie data string list
            List<string> paratieInputData = new List<string>();
            // Three lines starting with * head the file: the version, the section and assumption
            // names, and the local time.
            paratieInputData.Add("* ParatiePlus VERSION " + version);
            string header = "* PARATIE ANALYSIS FOR DESIGN SECTION:" + designSection.Name;
            if (designAssumption != null)
            {
                header = header + " USING ASSUMPTION: " + designAssumption.Name;
            }
            paratieInputData.Add(header);
            string timestamp = "* Time:" + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString();
            paratieInputData.Add(timestamp);

            // create element list
            List<IBaseElement> elements = new List<IBaseElement>();
            try
            {
                // Any failure while building elements, such as no valid layers, slave-node
                // violations or no stages, becomes NOT_ENOUGH_DATA_FOR_PARATIE_ANALYSIS.
                elements = CreateElementFromProject(version, project, designSection, designAssumption, seepagePressures);
            }
            catch (System.Exception ex)
            {
                logger.Error("missing layer data", ex);
                BaseModelObject.ignoreVisibility = false;
                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.NOT_ENOUGH_DATA_FOR_PARATIE_ANALYSIS, ex);
            }
            foreach (IBaseElement element in elements)
            {
                paratieInputData.Add(element.Render());
            }

            // create paratie input file
            string fileName = jobName + ".d";
            // The file name is relative, so the file is written in the current directory, the job
            // folder set by Execute.
            StreamWriter outputFile = null;
            try
            {
                outputFile = new StreamWriter(fileName);

                foreach (string line in paratieInputData)
                {
                    outputFile.WriteLine(line);
                }
            }
            catch (System.Exception ex)
            {
                logger.Error("cannot create paratie input file", ex);
                BaseModelObject.ignoreVisibility = false;
                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.UNABLE_TO_CREATE_TEMPORARY_FILES, ex);

            }
            finally
            {
                // The writer is closed on success and on failure, which flushes the lines written
                // so far.
                if (outputFile != null)
                {
                    outputFile.Close();
                }
            }
            BaseModelObject.ignoreVisibility = false;
            return fileName;
        }

        /// <summary>
        /// Creates every paratie input based on project data
        /// </summary>
        /// <param name="project"></param>
        /// <param name="designSection"></param>
        /// <returns></returns>
        private List<IBaseElement> CreateElementFromProject(string version, Project project, DesignSection designSection, DesignAssumption designAssumption, SeepagePressures seepagePressures = null)
        {
            // Assembles the solver input in a fixed order of numbered, remark-headed blocks:
            // general settings, walls, surfaces, soil layers, materials, structural elements and
            // then the staged pushover steps. Each block ends with an empty line.
            List<IBaseElement> elements = new List<IBaseElement>();
            List<IBaseElement> mewall = new List<IBaseElement>();
            List<SoilProperties> soilProperties = new List<SoilProperties>();

            LogService.Instance.Log(LogType.SYSTEM, "Defining general settings");
            // General settings
            elements.Add(new RemarkElement("1: Defining general settings"));
            elements.Add(ElementBuilder.BuildUnitElement(project));
            elements.Add(ElementBuilder.BuildTitleElement(project));
            elements.Add(ElementBuilder.BuildDeltElement(designSection));
            elements.Add(ElementBuilder.BuildOptionsElement(designSection.AnalysisProperty, designSection));
            elements.Add(new EmptyLineElement());

            LogService.Instance.Log(LogType.SYSTEM, "Defining wall(s)");
            // Walls
            elements.Add(new RemarkElement("2: Defining wall(s)"));
            elements.AddRange(ElementBuilder.BuildWallElements(project, designSection));
            elements.Add(new EmptyLineElement());

            LogService.Instance.Log(LogType.SYSTEM, "Defining surfaces for wall(s)");
            // Surfaces
            elements.Add(new RemarkElement("3: Defining surfaces for wall(s)"));
            elements.AddRange(ElementBuilder.BuildSoilElements(project, designSection));
            elements.Add(new EmptyLineElement());

            LogService.Instance.Log(LogType.SYSTEM, "Defining soil layers");
            // Soil
            elements.Add(new RemarkElement("4: Defining soil layers"));

            List<IBaseElement> soils = ElementBuilder.BuildSoilPropertiesBlocks(project, designSection);
            // With no soil blocks the run stops here. Null entries are skipped when adding soils,
            // and only added soils reach the step builder.
            if (soils.Count <= 0)
            {
                throw new Exception("no valid layers");
            }
            foreach (SoilProperties soil in soils)
            {
                if (soil != null)
                {
                    elements.Add(new RemarkElement(string.Empty));
                    elements.Add(new RemarkElement("Soil Profile (" + soil.SoilName + ")"));
                    elements.Add(new RemarkElement(string.Empty));
                    elements.Add(soil);
                    soilProperties.Add(soil);
                }
            }

            (int nslv, string violations) = ParatieAnalysis.Utils.SlaveUtils.CheckSlaveViolations(designSection);
            // Violations are shown to the user before aborting, and their count goes into the
            // exception message.
            if (nslv > 0)
            {
                MessageBox.Show(violations, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                {
                    throw new Exception($"Wrong Slave nodes assignment: no. of violations {nslv}");
                }
            }

            elements.Add(new EmptyLineElement());

            LogService.Instance.Log(LogType.SYSTEM, "Defining structural materials");
            // Materials
            elements.Add(new RemarkElement("5: Defining structural materials"));
            List<BaseMaterial> usedMaterials = ParatiePlusModelAnalyzer.ModelAnalyzer.GetAllUsedMaterials(designSection);

            // Each used material gets a remark with its type, id, name and elastic modulus with
            // its unit, followed by its own element.
            foreach (BaseMaterial material in usedMaterials)
            {
                string materialType = string.Empty;
                if (material is ConcreteMaterial) { materialType = "Concrete"; }
                else if (material is SteelMaterial) { materialType = "Steel"; }
                else if (material is SteelRebarMaterial) { materialType = "Rebar"; }
                else if (material is WoodMaterial) { materialType = "Wood"; }
                else { materialType = "User defined"; }
                elements.Add(new RemarkElement(materialType + " material: " + material.Id + " Name=" + material.Name + " E=" + material.Elastic.Value.Value.ToString() + " " + material.Elastic.UomLabelOfCurrentUomSystem));
                elements.Add(ElementBuilder.BuildMaterialElement(material));
            }

            // The very stiff material is added only if some fixed support is enabled in the
            // section being analysed.
            if (ParatiePlusModelAnalyzer.ModelAnalyzer.HasAtLeastOneFixedSupportEnabled(CurrentDesignSection))
            {
                elements.Add(new RemarkElement("Adding very stiff material"));
                elements.Add(ElementBuilder.BuildVeryStiffMaterial());
            }

            elements.Add(new EmptyLineElement());
            LogService.Instance.Log(LogType.SYSTEM, "Defining structural elements");
            // Structural elements
            elements.Add(new RemarkElement("6: Defining structural elements"));
            // Beams
            elements.Add(new RemarkElement("6.1: Beams and combined Wall Elements"));
            (var btabList, var beamList) = StructuralElementBuilder.BuildBeamsElements(designSection);
            // The tables, when present, precede the beams in the file.
            if (btabList.Count > 0)
            {
                elements.AddRange(btabList);
            }

            elements.AddRange(beamList);
            elements.Add(new EmptyLineElement());
            mewall.AddRange(beamList);


            // Combined Wall Elements

            var cwall = StructuralElementBuilder.BuildCWallElements(designSection);
            elements.AddRange(cwall);
            elements.Add(new EmptyLineElement());
            mewall.AddRange(cwall);

            // Earth Anchors
            bool an6 = false;
            elements.Add(new RemarkElement("6.2: Supports"));
            var wires = StructuralElementBuilder.BuildWiresElements(designSection, ref an6);
            elements.AddRange(wires);
            elements.Add(new EmptyLineElement());

            var slabs = StructuralElementBuilder.BuildSlabElements(designSection);
            elements.AddRange(slabs);
            elements.Add(new EmptyLineElement());


            // Struts
            var struts = StructuralElementBuilder.BuildStrutsElements(designSection);
            elements.AddRange(struts);
            elements.Add(new EmptyLineElement());

            // Springe elements
            var spring = StructuralElementBuilder.BuildElastoplasticSpringElements(designSection);
            elements.AddRange(spring);
            elements.Add(new EmptyLineElement());

            // Elatic Earth Supports
            var earth = StructuralElementBuilder.BuildElasticEarthSupports(designSection);
            elements.AddRange(earth);
            elements.Add(new EmptyLineElement());

            // Slip Restraints
            var restraints = StructuralElementBuilder.BuildSlipRestraintsElements(designSection);
            elements.AddRange(restraints);
            elements.Add(new EmptyLineElement());

            // Building Strips for 3D interaction
            elements.Add(new RemarkElement("6.3: Strips"));
            var strips = ElementBuilder.BuildStripsElements(project, designSection, designAssumption, version);
            elements.AddRange(strips);
            elements.Add(new EmptyLineElement());

            List<StripElement> slopeContribution = ElementBuilder.BuildStripsElementFromSlopeContribution(project, designSection);
            // Slope-contribution strips get their own remark and block only when there are any.
            if (slopeContribution != null && slopeContribution.Count > 0)
            {
                elements.Add(new RemarkElement("(slope contribution)"));
                elements.AddRange(slopeContribution);
                elements.Add(new EmptyLineElement());
            }

            LogService.Instance.Log(LogType.SYSTEM, "Defining steps");
            elements.Add(new RemarkElement("7: Defining Steps"));
            // The pushover kh range comes from the transfer object, so values edited in this
            // dialog drive the steps even before OK.
            PhysicalPure khMin = SeismicOptionsTO.KhMin;
            PhysicalPure khMax = SeismicOptionsTO.KhMax;
            PhysicalPure khStep = SeismicOptionsTO.KhStep;

            List<Stage> stages = designSection.StageList;
            // The last stage is the milestone. Pushover steps are generated after it, and result
            // reading measures displacements from it.
            MilestoneIndex = stages.Count - 1;
            bool IncludeSeismicLoads = false;
            bool priorIncludeSeismicLoads = designSection.SeismicOptions.IncludeSeismicLoads;
            // With no stages, MilestoneIndex is −1, and this exception stops the run before that
            // index is used.
            if (stages.Count == 0)
            {
                throw new InvalidOperationException("There are no stages defined in the design section.");
            }
            // The section's IncludeSeismicLoads flag is set to false while the step blocks are
            // built. Afterwards it is restored to the value it had before.
            if (StepElementBuilder.CanConsiderSeismic(stages[MilestoneIndex], designAssumption))
            {
                designSection.SeismicOptions.IncludeSeismicLoads = false;
                IncludeSeismicLoads = true;
            }
            // KhMin, KhMax and KhStep set the pushover increments. ReadOutput must use the same
            // three values to label the steps.
            foreach (var block in StepElementBuilder.BuildStepBlocks(project, designSection, designAssumption, soilProperties, seepagePressures, leftWall, khMin, khMax, khStep, MilestoneIndex))
            {
                elements.Add(block);
            }
            (designSection.SeismicOptions.IncludeSeismicLoads) = priorIncludeSeismicLoads;
            return elements;
        }

        /// <summary>
        /// List demand curve points as (d, a)
        /// </summary>
        /// <param name="xsi"></param>
        /// <returns></returns>
        private List<(double, double)> ComputeDemandCurve(double xsi)
        {
            // Samples the spectrum as (displacement, acceleration) pairs at T = 0, TB and TC, then
            // from TC in 0.1 s steps up to 10 s. TC is added twice, once alone and once as k = 0.
            // Example: TC = 0.5 s continues with 0.6, 0.7 and so on up to about 10 s.
            List<(double, double)> capacity0 = new List<(double, double)>();
            capacity0.Add(ComputeDemandPoint(0, xsi));
            capacity0.Add(ComputeDemandPoint(_seismicOptionsTO.Ec8data.TB, xsi));
            capacity0.Add(ComputeDemandPoint(_seismicOptionsTO.Ec8data.TC, xsi));
            for (int k = 0; k <= 100; k++)
            {
                double t = _seismicOptionsTO.Ec8data.TC + (k * 0.1);
                if (t <= 10.00)
                {
                    capacity0.Add(ComputeDemandPoint(t, xsi));
                }
            }
            return capacity0;
        }

        /// <summary>
        /// here we have a simplified formula as in "Nonlinear seismic analysis procedures for multi-propped deep excavations"
        /// </summary>
        /// <param name="t"></param>
        /// <param name="xsi"></param>
        /// <returns></returns>
        private (double d, double a) ComputeDemandPoint(double t, double xsi)
        {
            double a0 = 0.0;
            // h is the damping correction from Hetafactor, applied to both spectra. The soil
            // factor passed on is Ss·St.
            double h = FormulasLibrary.FormulasLibrary.Hetafactor(xsi);
            double d0 = FormulasLibrary.FormulasLibrary.ec8displS(t, _seismicOptionsTO.Ec8data.ag, _seismicOptionsTO.Ec8data.Ss * _seismicOptionsTO.Ec8data.St, h, _seismicOptionsTO.Ec8data.F0, _seismicOptionsTO.Ec8data.TB, _seismicOptionsTO.Ec8data.TC, _seismicOptionsTO.Ec8data.TD, 5, 10);
            a0 = FormulasLibrary.FormulasLibrary.ec8accelS(t, _seismicOptionsTO.Ec8data.ag, _seismicOptionsTO.Ec8data.Ss * _seismicOptionsTO.Ec8data.St, h, _seismicOptionsTO.Ec8data.F0, _seismicOptionsTO.Ec8data.TB, _seismicOptionsTO.Ec8data.TC, _seismicOptionsTO.Ec8data.TD, true);
            return (d0, a0);
        }

        /// <summary>
        /// Deletes every file and subfolder of the shared temporary folder. Any failure is raised
        /// as CannotAccessTemporaryFolder.
        /// </summary>
        public void EmptyParatieTemporaryFolder()
        {

            // A missing folder means nothing to delete. Files go first, then subfolders
            // recursively. The first failure stops the method and leaves the rest in place.
            string tempParatieFolderPath = Path.Combine(ParatieAnalysis.Settings.SettingsManager.TemporaryBaseFolder, ParatieAnalysis.Settings.SettingsManager.TemporaryParatieSubFolder);
            if (!Directory.Exists(tempParatieFolderPath))
            {
                return;
            }
            DirectoryInfo tempParatieFolder = new DirectoryInfo(tempParatieFolderPath);

            try
            {
                FileInfo[] files = tempParatieFolder.GetFiles();
                foreach (FileInfo file in files)
                {
                    file.Delete();
                }
            }
            catch (Exception ex)
            {
                logger.Error("cannot delete the temporary file", ex);
                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, ex);
            }
            try
            {
                DirectoryInfo[] directories = tempParatieFolder.GetDirectories();
                foreach (DirectoryInfo dir in directories)
                {
                    dir.Delete(true);
                }
            }
            catch (Exception ex)
            {
                logger.Error("cannot delete the temporary folder", ex);
                throw new ParatieAnalysisException(ParatieExceptionCodeEnum.TEMPORARY_FOLDER_INACCESSIBLE, ex);
            }
        }
        /// <summary>
        /// The min and max defaults set the axis minimum and the maximum padding, not a maximum
        /// value. gridRow is always 0, so gridlines are off here.
        /// </summary>
        private void AddAxisToPlotModel(AxisPosition pos, LinearAxis axis, PlotModel plotModel, string label, double min = 0, double max = 1)
        {
            int gridRow = 0;
            axis.AxislineStyle = LineStyle.Solid;
            axis.PositionAtZeroCrossing = false;
            axis.TickStyle = TickStyle.Crossing;
            axis.Minimum = min;
            axis.MaximumPadding = max;
            axis.Position = pos;
            axis.Title = label;
            axis.TitleFontSize = 10;
            axis.FontSize = 10;
            if (gridRow != 0)
            {
                axis.MajorGridlineStyle = LineStyle.Solid;
                axis.MinorGridlineStyle = LineStyle.Dot;
            }
            else
            {
                axis.MajorGridlineStyle = LineStyle.None;
                axis.MinorGridlineStyle = LineStyle.None;

            }
            // Zoom and pan are enabled for every axis added here. PreUpdatePlot adds middle-button
            // panning on top.
            axis.IsZoomEnabled = true;
            axis.IsPanEnabled = true;

            plotModel.Axes.Add(axis);
        }


        /// <summary>
        /// UpdatePlot on the ViewModel.
        /// </summary>
        public void UpdateDefoPlot(PlotModel plotModel, PlotController plotController, PlotView plotView, List<(double X, List<List<(double ux, double disp)>> PushResults)> PushoverResults, double factor)
        {
            // Draws the structure active in the last stage as dashed lines, and over it each
            // chosen pushover step as one exaggerated profile per wall. Axis limits come from the
            // structure, the wall positions and the profile elevations. One scale kx serves every
            // step, so profiles are comparable.
            PreUpdatePlot(plotModel, plotController, plotView, PlotType.Cartesian);
            double umax = 0;
            double xmin = double.MaxValue;
            double xmax = double.MinValue;
            double ymin = double.MaxValue;
            double ymax = double.MinValue;
            // The last stage gives both the cut level and element activity. It is the same stage
            // ReadOutput treats as the milestone.
            int ns = DesignSection.StageList.Count;
            Stage stage = DesignSection.StageList[ns - 1];
            StepCutElement sc = ElementBuilder.BuildCutElementInCurrentStep(stage, DesignSection);
            bool isCut = false;
            double cutLevel = double.MinValue;
            // When the last stage has a cut, parts below the cut level are clipped from both the
            // bounds and the drawing.
            if (sc != null)
            {
                isCut = true;

                cutLevel = sc.Value;
            }
            // This first pass only gathers bounds. Walls that shrink to zero length after clipping
            // are skipped, and so are struts and slabs below the cut.
            foreach (BaseStructuralElement bse in DesignSection.StructuralElementList)
            {
                if (ServiceLocator.ActivationService.IsBaseStructuralElementActiveInStage(bse, stage))
                {
                    if (bse is WallElement)
                    {
                        double x = (bse as WallElement).Wall.X.Value.Value;
                        double z = (bse as WallElement).Z.Value.Value;
                        double zmin = (bse as WallElement).ZMin.Value.Value;
                        if (isCut)
                        {
                            z = Math.Max(z, cutLevel);
                            zmin = Math.Max(zmin, cutLevel);
                        }
                        // Example: a wall from 0 to −12 with a cut at −4 becomes 0 to −4.
                        if (Math.Abs(z - zmin) > 0)
                        {
                            xmin = Math.Min(xmin, x);
                            xmax = Math.Max(xmax, x);
                            ymin = Math.Min(ymin, Math.Min(z, zmin));
                            ymax = Math.Max(ymax, Math.Max(z, zmin));
                        }
                    }
                    else if (bse is CombinedWallElement)
                    {
                        double x = (bse as CombinedWallElement).Wall.X.Value.Value;
                        double z = (bse as CombinedWallElement).Z.Value.Value;
                        double zmin = (bse as CombinedWallElement).ZMin.Value.Value;
                        if (isCut)
                        {
                            z = Math.Max(z, cutLevel);
                            zmin = Math.Max(zmin, cutLevel);
                        }
                        if (Math.Abs(z - zmin) > 0)
                        {
                            xmin = Math.Min(xmin, x);
                            xmax = Math.Max(xmax, x);
                            ymin = Math.Min(ymin, Math.Min(z, zmin));
                            ymax = Math.Max(ymax, Math.Max(z, zmin));
                        }
                    }
                    else if (bse is Strut)
                    {
                        double x = (bse as Strut).Wall.X.Value.Value;
                        double x2 = (bse as Strut).SecondWall.X.Value.Value;
                        double z = (bse as Strut).Z.Value.Value;
                        if (!isCut || z >= cutLevel)
                        {
                            xmin = Math.Min(xmin, Math.Min(x, x2));
                            xmax = Math.Max(xmax, Math.Max(x, x2));
                            ymin = Math.Min(ymin, z);
                            ymax = Math.Max(ymax, z);
                        }
                    }
                    else if (bse is Slab)
                    {
                        double x = (bse as Slab).Wall.X.Value.Value;
                        double x2 = (bse as Slab).SecondWall.X.Value.Value;
                        double z = (bse as Slab).Z.Value.Value;
                        if (!isCut || z >= cutLevel)
                        {
                            xmin = Math.Min(xmin, Math.Min(x, x2));
                            xmax = Math.Max(xmax, Math.Max(x, x2));
                            ymin = Math.Min(ymin, z);
                            ymax = Math.Max(ymax, z);
                        }
                    }
                }
            }
            // The wall positions join the horizontal bounds once. Every step adds its largest
            // absolute displacement and its elevation range.
            for (int i = 0; i < PushoverResults.Count; i++)
            {
                for (var j = 0; j < nWalls; j++)
                {
                    if (i <= 0)
                    {
                        xmin = Math.Min(xmin, ywall[j]);
                        xmax = Math.Max(xmax, ywall[j]);
                    }
                    umax = Math.Max(umax, PushoverResults[i].PushResults[j].Max(d => Math.Abs(d.disp)));
                    ymin = Math.Min(ymin, PushoverResults[i].PushResults[j].Min(d => d.ux));
                    ymax = Math.Max(ymax, PushoverResults[i].PushResults[j].Max(d => d.ux));
                }
                // With a cut, both elevation bounds are raised to at least the cut level.
                if (isCut)
                {
                    ymin = Math.Max(ymin, cutLevel);
                    ymax = Math.Max(ymax, cutLevel);
                }
            }

            double xx = Math.Max(xmax - xmin, ymax - ymin);
            // Example: extents 20 and 12, largest displacement 0.05, so kx = 0.25·20/0.05 = 100,
            // and 0.05 is drawn as 5 units off the wall. Zero displacement keeps kx = 1.
            double kx = umax > 0 ? 0.25 * xx / umax : 1;

            // Min and max of both signs keep the exaggerated profile inside the x range whichever
            // way factor points.
            plotModel.Axes[0].Minimum = Math.Min(xmin - umax * kx * factor, xmin + umax * kx * factor);
            plotModel.Axes[0].Maximum = Math.Max(xmax - umax * kx * factor, xmax + umax * kx * factor);

            // The vertical range gets 10% padding on each side. Example: elevations from −20 to 0
            // give limits −22 and 2.
            double dx = ymax - ymin;
            plotModel.Axes[1].Minimum = ymin - 0.1 * dx;
            plotModel.Axes[1].Maximum = ymax + 0.1 * dx;
            plotModel.Title = SeismicOptionsRes.DeformedPlot;
            plotModel.TitleFontSize = _titleFontSize;

            OxyColor lineColor = OxyColor.FromRgb(16, 16, 16);
            LineStyle lineStyle = LineStyle.Dash;
            // This second pass draws the same elements in dark grey dashes. A zero-length wall is
            // skipped before its series is added.
            foreach (BaseStructuralElement bse in DesignSection.StructuralElementList)
            {
                if (ServiceLocator.ActivationService.IsBaseStructuralElementActiveInStage(bse, stage))
                {
                    LineSeries point = new LineSeries();
                    point.Color = lineColor;
                    point.LineStyle = lineStyle;
                    if (bse is WallElement)
                    {
                        double x = (bse as WallElement).Wall.X.Value.Value;
                        double z = (bse as WallElement).Z.Value.Value;
                        double zmin = (bse as WallElement).ZMin.Value.Value;
                        if (isCut)
                        {
                            z = Math.Max(z, cutLevel);
                            zmin = Math.Max(zmin, cutLevel);
                        }
                        if (Math.Abs(z - zmin) <= 0) continue;
                        point.Points.Add(new OxyPlot.DataPoint(x, z));
                        point.Points.Add(new OxyPlot.DataPoint(x, zmin));

                    }
                    else if (bse is CombinedWallElement)
                    {
                        double x = (bse as CombinedWallElement).Wall.X.Value.Value;
                        double z = (bse as CombinedWallElement).Z.Value.Value;
                        double zmin = (bse as CombinedWallElement).ZMin.Value.Value;
                        if (isCut)
                        {
                            z = Math.Max(z, cutLevel);
                            zmin = Math.Max(zmin, cutLevel);
                        }
                        if (Math.Abs(z - zmin) <= 0) continue;
                        point.Points.Add(new OxyPlot.DataPoint(x, z));
                        point.Points.Add(new OxyPlot.DataPoint(x, zmin));
                        point.Points.Add(new OxyPlot.DataPoint(x, z));
                        point.Points.Add(new OxyPlot.DataPoint(x, zmin));
                    }
                    else if (bse is Strut)
                    {
                        double x = (bse as Strut).Wall.X.Value.Value;
                        double x2 = (bse as Strut).SecondWall.X.Value.Value;
                        double z = (bse as Strut).Z.Value.Value;
                        if (isCut && z < cutLevel) continue;
                        point.Points.Add(new OxyPlot.DataPoint(x, z));
                        point.Points.Add(new OxyPlot.DataPoint(x2, z));

                    }
                    else if (bse is Slab)
                    {
                        double x = (bse as Slab).Wall.X.Value.Value;
                        double x2 = (bse as Slab).SecondWall.X.Value.Value;
                        double z = (bse as Slab).Z.Value.Value;
                        if (isCut && z < cutLevel) continue;
                        point.Points.Add(new OxyPlot.DataPoint(x, z));
                        point.Points.Add(new OxyPlot.DataPoint(x2, z));
                    }
                    plotModel.Series.Add(point);
                }
            }
            for (int i = 0; i < PushoverResults.Count; i++)
            {
                for (var j = 0; j < nWalls; j++)
                {
                    if (i <= 0)
                    {
                        xmin = Math.Min(xmin, ywall[j]);
                        xmax = Math.Max(xmax, ywall[j]);
                    }
                    umax = Math.Max(umax, PushoverResults[i].PushResults[j].Max(d => Math.Abs(d.disp)));
                }
            }
            int nPushes = PushoverResults.Count;
            // More than 8 steps are thinned to every (nPushes/4)-th one, plus the last. Example:
            // 20 steps gives jump 5 and draws steps 0, 5, 10, 15 and 19.
            bool mapPushes = nPushes > 8;
            int jump = 2;
            if (mapPushes)
            {
                jump = nPushes / 4;
            }
            for (int i = 0; i < nPushes; i++)
            {
                // Example: 9 steps give jump 2 and draw steps 0, 2, 4, 6 and 8.
                if (mapPushes && i % jump == 0 || (!mapPushes || i == nPushes - 1))
                {
                    OxyColor tcolor = defocolors[i % defocolors.Count];
                    string title = "k_{h}" + String.Format(" {0}", Math.Round(PushoverResults[i].X, 4));
                    for (var j = 0; j < nWalls; j++)
                    {
                        LineSeries point = new LineSeries();
                        if (j == 0)//title appears once in the label
                        {
                            point.Title = title;
                        }
                        // The last step is drawn thicker, with white-filled circle markers, so the
                        // final state stands out.
                        if (i == nPushes - 1)
                        {
                            point.StrokeThickness *= 1.2;
                            point.MarkerType = MarkerType.Circle;
                            point.MarkerFill = OxyColors.White;
                            point.MarkerStroke = tcolor;
                            point.MarkerSize = 3;
                        }
                        point.Color = tcolor;
                        for (int j2 = 0; j2 < PushoverResults[i].PushResults[j].Count; j2++)
                        {
                            var x = PushoverResults[i].PushResults[j][j2].ux;
                            // Points below the cut level are skipped, so each profile matches the
                            // clipped structure.
                            if (isCut && x < cutLevel) continue;
                            var y = PushoverResults[i].PushResults[j][j2].disp;
                            // The profile is drawn with elevation on the vertical axis and the
                            // scaled displacement offset from the wall's x.
                            point.Points.Add(new OxyPlot.DataPoint(ywall[j] + y * kx * factor, x));
                        }
                        plotModel.Series.Add(point);

                    }
                }
            }
            // The legend placed by PreUpdatePlot is replaced by a single outside legend.
            plotModel.IsLegendVisible = true;
            plotModel.Legends.Clear();
            plotModel.Legends.Add(new Legend() { LegendPlacement = LegendPlacement.Outside });
            plotModel.ResetAllAxes();
            plotModel.InvalidatePlot(true);
        }


        /// <summary>
        /// UpdatePlot on the ViewModel.
        /// </summary>
        public void UpdateCapacityPlot(WallEnum pwall, double xsi, CapacityPoint Ppoint, CapacityPoint Cpoint, CapacityPoint Tpoint, CapacityPoint UIpoint, CapacityPoint UIIpoint)
        {
            // Passes the wall's fields, curves and title to UpdatePlot. The title joins the wall
            // name with the capacity tab text for its control elevation. View must not be null
            // here.
            if (pwall == WallEnum.LEFT)
                UpdatePlot(PlotModelLeft, plotControllerLeft, View.PlotViewLeft, _capacityCurveLeft, SeismicOptionsRes.LeftWall + ", " + string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityLeftWall.Value.Value.ToString()) + " ", _mLeft, _qLeft, _kcLeft, xsi, Ppoint, Cpoint, Tpoint, UIpoint, UIIpoint, _capacityCurveLeftComplete);
            else if (pwall == WallEnum.RIGHT)
                UpdatePlot(PlotModelRight, plotControllerRight, View.PlotViewRight, _capacityCurveRight, SeismicOptionsRes.RightWall + ", " + string.Format(ParatiePlusLocalization.SeismicOptionsRes.CapacityTab, _seismicOptionsTO.ZCapacityRightWall.Value.Value.ToString()) + " ", _mRight, _qRight, _kcRight, xsi, Ppoint, Cpoint, Tpoint, UIpoint, UIIpoint, _capacityCurveRightComplete);
        }

        /// <summary>
        /// Draws the capacity plot. When a damping is given, it adds the demand curves for 5%
        /// damping and for that damping. It also draws the filtered and complete capacity curves
        /// and the hyperbola capped at kc, then whichever of the P, C, T, uI and uII markers are
        /// non-null.
        /// </summary>
        public void UpdatePlot(PlotModel plotModel, PlotController plotController, PlotView plotView, ObservableCollection<CapacityPoint> capacity, string captitle, double m, double q, double kc, double xsireq, CapacityPoint Ppoint, CapacityPoint Cpoint, CapacityPoint Tpoint, CapacityPoint UIpoint, CapacityPoint UIIpoint, ObservableCollection<CapacityPoint> capacityComplete = null)
        {
            PreUpdatePlot(plotModel, plotController, plotView, PlotType.XY);
            double xmax = double.MinValue;
            double xmin = double.MaxValue;
            double ymax = double.MinValue;
            double ymin = double.MaxValue;
            double factor = 1.1;
            double pointsize = 3.5;
            LegendPlacement lplacement = LegendPlacement.Outside;
            LegendPosition lposition = LegendPosition.RightMiddle;
            plotModel.Legends.Clear();
            // Demand curves are drawn only for a positive damping. They widen the bounds and move
            // the legend inside, to the top right.
            if (xsireq > 0)
            {
                double xsi = 0.05;

                // The first pass draws the 5% curve. The second pass uses the required damping.
                for (int ix = 1; ix <= 2; ix++)
                {

                    LineSeries point = new LineSeries();
                    double cx = 0;
                    double cy = 0;
                    foreach ((var cxt, var cyt) in ComputeDemandCurve(xsi))
                    {
                        cx = cxt;
                        cy = cyt;
                        point.Points.Add(new OxyPlot.DataPoint(cx, cy));
                        xmax = Math.Max(xmax, cx);
                        xmin = Math.Min(xmin, cx);
                        ymax = Math.Max(ymax, cy);
                        ymin = Math.Min(ymin, cy);
                    }

                    plotModel.Series.Add(point);
                    xsi = xsireq;
                }
                // Gives 10% headroom above the highest demand point.
                ymax = ymax * 1.1;

                lplacement = LegendPlacement.Inside;
                lposition = LegendPosition.RightTop;
            }

            // The bounds always include 0 on both axes and leave 20% headroom above the largest
            // kh. Without capacity points only the demand curves remain, under a NO DATA title.
            if (capacity != null && capacity.Count > 0)
            {
                LineSeries point = new LineSeries();
                xmax = Math.Max(xmax, capacity.Max(d => d.U));
                xmin = Math.Min(Math.Min(xmin, capacity.Min(d => d.U)), 0);
                ymax = Math.Max(ymax, capacity.Max(d => d.Kh) * 1.2);
                ymin = Math.Min(ymin, Math.Min(0, capacity.Min(d => d.Kh)));
                plotModel.Axes[0].Minimum = xmin;
                plotModel.Axes[0].Maximum = xmax;
                // With a fitted q, the dominant side of the displacement axis is stretched by 10%,
                // so the end of the hyperbola shows.
                if (q != 0)
                {
                    if (Math.Abs(xmax) < Math.Abs(xmin))
                    {
                        plotModel.Axes[0].Minimum = plotModel.Axes[0].Minimum * factor;
                    }
                    else
                    {
                        plotModel.Axes[0].Maximum = plotModel.Axes[0].Maximum * factor;
                    }
                }
                plotModel.Axes[1].Minimum = ymin;
                plotModel.Axes[1].Maximum = ymax;

                plotModel.Axes[0].MajorGridlineStyle = LineStyle.Solid;
                plotModel.Axes[0].MinorGridlineStyle = LineStyle.Dot;
                plotModel.Axes[1].MajorGridlineStyle = LineStyle.Solid;
                plotModel.Axes[1].MinorGridlineStyle = LineStyle.Dot;
                foreach (var c in capacity)
                {
                    point.Points.Add(new OxyPlot.DataPoint(c.U, c.Kh));
                }

                point.MarkerType = OxyPlot.MarkerType.Circle;
                point.Color = OxyColors.Black;
                plotModel.Series.Add(point);
                if (capacityComplete != null && capacityComplete.Count > 0)
                {
                    LineSeries pointc = new LineSeries();
                    pointc.Color = OxyColors.Green;
                    pointc.LineStyle = LineStyle.Dash;
                    foreach (var c in capacityComplete)
                    {
                        pointc.Points.Add(new OxyPlot.DataPoint(c.U, c.Kh));
                    }

                    pointc.MarkerType = OxyPlot.MarkerType.None;
                    pointc.Title = "Paratie Plus data";
                    plotModel.Series.Add(pointc);
                }
                // q is 0 before any fit. Example of the NaN case: two points at the same u make
                // both least-squares sums cancel, giving 0/0 for m and then NaN for q.
                if (q != 0 && !double.IsNaN(q))
                {
                    // Example: xmax 0.04 and xmin 0 give xlim 0.044 and steps of 0.00044.
                    double xlim = Math.Abs(xmax) > Math.Abs(xmin) ? xmax * factor : xmin * factor;
                    double xcurr = 0;
                    double deltax = xlim / 100;
                    if (Math.Abs(xlim) > 0)
                    {
                        LineSeries pointh = new LineSeries();
                        // The hyperbola is sampled in 100 equal steps from 0 to 1.1 times the
                        // dominant displacement bound, capped at kc as in the iteration.
                        while (Math.Abs(xcurr) <= Math.Abs(xlim))
                        {
                            pointh.Points.Add(new OxyPlot.DataPoint(xcurr, Math.Min(FormulasLibrary.FormulasLibrary.ChinHyperbola(xcurr, m, q), kc)));
                            xcurr = xcurr + deltax;
                        }
                        pointh.MarkerType = OxyPlot.MarkerType.None;
                        pointh.LineStyle = LineStyle.Dash;
                        pointh.Color = OxyColors.Red;
                        pointh.Title = String.Format("Hyperb. fitting \nlimited to kc={0} ", kc);
                        plotModel.Series.Add(pointh);
                    }
                }
                // The P label sits 3% above the marker, centred on it.
                if (Ppoint != null)
                {
                    ScatterSeries pointep = new ScatterSeries();
                    pointep.Title = "P Performance point";
                    pointep.Points.Add(new ScatterPoint(Ppoint.U, Ppoint.Kh, double.NaN, double.NaN, null));
                    pointep.MarkerType = OxyPlot.MarkerType.Circle;
                    pointep.MarkerFill = OxyColors.Red;
                    pointep.MarkerStroke = OxyColors.Black;
                    pointep.MarkerSize = pointsize;
                    plotModel.Series.Add(pointep);
                    plotModel.Annotations.Add(new OxyPlot.Annotations.TextAnnotation()
                    {
                        Text = "P",
                        TextPosition = new OxyPlot.DataPoint(Ppoint.U, Ppoint.Kh * 1.03),
                        TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center,
                        TextVerticalAlignment = OxyPlot.VerticalAlignment.Bottom,
                        Background = OxyColors.Undefined,
                        Stroke = OxyColors.Undefined
                    });
                }
                if (Cpoint != null)
                {
                    ScatterSeries pointep = new ScatterSeries();
                    pointep.Title = string.Empty;
                    pointep.Points.Add(new ScatterPoint(Cpoint.U, Cpoint.Kh, double.NaN, double.NaN, null));
                    pointep.MarkerType = OxyPlot.MarkerType.Circle;
                    pointep.MarkerFill = OxyColors.Red;
                    pointep.MarkerStroke = OxyColors.Black;
                    pointep.MarkerSize = pointsize * 0.7;
                    plotModel.Series.Add(pointep);
                    plotModel.Annotations.Add(new OxyPlot.Annotations.TextAnnotation()
                    {
                        Text = "C",
                        TextPosition = new OxyPlot.DataPoint(Cpoint.U, Cpoint.Kh * 1.03),
                        TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center,
                        TextVerticalAlignment = OxyPlot.VerticalAlignment.Bottom,
                        Background = OxyColors.Undefined,
                        Stroke = OxyColors.Undefined
                    });
                }
                if (Tpoint != null)
                {
                    ScatterSeries pointep = new ScatterSeries();
                    pointep.Title = string.Empty;
                    pointep.Points.Add(new ScatterPoint(Tpoint.U, Tpoint.Kh, double.NaN, double.NaN, null));
                    pointep.MarkerType = OxyPlot.MarkerType.Circle;
                    pointep.MarkerFill = OxyColors.Red;
                    pointep.MarkerStroke = OxyColors.Black;
                    pointep.MarkerSize = pointsize * 0.7;
                    plotModel.Series.Add(pointep);
                    plotModel.Annotations.Add(new OxyPlot.Annotations.TextAnnotation()
                    {
                        Text = "T",
                        TextPosition = new OxyPlot.DataPoint(Tpoint.U, Tpoint.Kh * 1.03),
                        TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center,
                        TextVerticalAlignment = OxyPlot.VerticalAlignment.Bottom,
                        Background = OxyColors.Undefined,
                        Stroke = OxyColors.Undefined
                    });

                    // The dashed line from the origin to T traces the line of slope 1/q that
                    // ComputeKtPoint intersects with the demand curve.
                    LineSeries nip = new LineSeries();
                    nip.Color = OxyColors.Black;
                    nip.LineStyle = LineStyle.Dash;
                    nip.StrokeThickness = 1;
                    nip.Points.Add(new OxyPlot.DataPoint(0, 0));

                    nip.Points.Add(new OxyPlot.DataPoint(Tpoint.U, Tpoint.Kh));

                    plotModel.Series.Add(nip);
                }
                // The uI marker sits on the u axis at kh 0. Its dashed drop line is drawn only
                // when both C and P exist.
                if (UIpoint != null)
                {
                    ScatterSeries pointeus = new ScatterSeries();
                    pointeus.Title = string.Empty;
                    pointeus.Points.Add(new ScatterPoint(UIpoint.U, 0, double.NaN, double.NaN, null));
                    pointeus.MarkerType = OxyPlot.MarkerType.Circle;
                    pointeus.MarkerFill = OxyColors.Black;
                    pointeus.MarkerStroke = OxyColors.Black;
                    pointeus.MarkerSize = pointsize * 1;
                    plotModel.Annotations.Add(new OxyPlot.Annotations.TextAnnotation()
                    {
                        Text = "u_{I}",
                        TextPosition = new OxyPlot.DataPoint(UIpoint.U * 1.03, 0.01),
                        TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center,
                        TextVerticalAlignment = OxyPlot.VerticalAlignment.Bottom,
                        Background = plotModel.Background,
                        Stroke = OxyColors.Undefined,
                        Padding = new OxyThickness(0)
                    });
                    if (Cpoint != null && Ppoint != null)
                    {
                        LineSeries nip = new LineSeries();
                        nip.Color = OxyColors.Black;
                        nip.LineStyle = LineStyle.Dash;
                        nip.StrokeThickness = 1;
                        // The dashed line to uI starts from whichever of C or P has the smaller
                        // displacement.
                        if (Cpoint.U < Ppoint.U)
                        {
                            nip.Points.Add(new OxyPlot.DataPoint(Cpoint.U, Cpoint.Kh));

                        }
                        else
                        {
                            nip.Points.Add(new OxyPlot.DataPoint(Ppoint.U, Ppoint.Kh));
                        }
                        nip.Points.Add(new OxyPlot.DataPoint(UIpoint.U, 0));

                        plotModel.Series.Add(nip);
                    }
                    plotModel.Series.Add(pointeus);
                }
                if (UIIpoint != null)
                {
                    ScatterSeries pointeu2 = new ScatterSeries();
                    pointeu2.Title = string.Empty;
                    pointeu2.Points.Add(new ScatterPoint(UIIpoint.U, 0, double.NaN, double.NaN, null));
                    pointeu2.MarkerType = OxyPlot.MarkerType.Circle;
                    pointeu2.MarkerFill = OxyColors.Black;
                    pointeu2.MarkerStroke = OxyColors.Black;
                    pointeu2.MarkerSize = pointsize * 1;
                    plotModel.Series.Add(pointeu2);
                    plotModel.Annotations.Add(new OxyPlot.Annotations.TextAnnotation()
                    {
                        Text = "u_{II}",
                        TextPosition = new OxyPlot.DataPoint(UIIpoint.U * 1.01, 0.01),
                        TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center,
                        TextVerticalAlignment = OxyPlot.VerticalAlignment.Bottom,
                        Background = plotModel.Background,
                        Stroke = OxyColors.Undefined,
                        Padding = new OxyThickness(0)
                    });
                }
                // The sum marker uses the rounded wall values, so it matches the stored maximum
                // displacement up to rounding.
                if (UIpoint != null && UIIpoint != null)
                {
                    ScatterSeries pointeusum = new ScatterSeries();
                    pointeusum.Title = string.Empty;
                    pointeusum.Points.Add(new ScatterPoint(UIpoint.U + UIIpoint.U, 0, double.NaN, double.NaN, null));
                    pointeusum.MarkerType = OxyPlot.MarkerType.Circle;
                    pointeusum.MarkerFill = OxyColors.Black;
                    pointeusum.MarkerStroke = OxyColors.Black;
                    pointeusum.MarkerSize = pointsize * 1;
                    plotModel.Series.Add(pointeusum);
                    plotModel.Annotations.Add(new OxyPlot.Annotations.TextAnnotation()
                    {
                        Text = "u_{I}+u_{II}",
                        TextPosition = new OxyPlot.DataPoint((UIpoint.U + UIIpoint.U) * 1.01, 0.01),
                        TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Center,
                        TextVerticalAlignment = OxyPlot.VerticalAlignment.Bottom,
                        Background = plotModel.Background,
                        Stroke = OxyColors.Undefined,
                        Padding = new OxyThickness(0)
                    });
                }
                plotModel.Title = captitle;
                plotModel.TitleFontSize = _titleFontSize;
                plotModel.TitleHorizontalAlignment = TitleHorizontalAlignment.CenteredWithinPlotArea;
                plotModel.TitleClippingLength = plotModel.Width;
            }
            else
            {
                plotModel.Title = captitle + " NO DATA ";
                plotModel.TitleFontSize = _titleFontSize * 1.5;
            }
            // Any legend added earlier, PreUpdatePlot's included, is replaced by one with the
            // placement chosen above.
            plotModel.Legends.Clear();
            plotModel.Legends.Add(new Legend() { LegendBackground = plotModel.Background, LegendPlacement = lplacement, LegendPosition = lposition });
            plotModel.ResetAllAxes();
            plotModel.InvalidatePlot(true);



        }

        /// <summary>
        /// Resets series and annotations and sets the background and middle-button pan. Every
        /// redraw starts from this, so series are not duplicated.
        /// </summary>
        public void PreUpdatePlot(PlotModel plotModel, PlotController plotController, PlotView plotView, PlotType ptype)
        {
            // The plot type is set on every redraw, since the same method serves XY capacity plots
            // and Cartesian deformed plots.
            plotModel.PlotType = ptype;
            plotModel.Background = OxyColors.Ivory;
            plotController.BindMouseDown(OxyMouseButton.Middle, PlotCommands.PanAt);
            plotView.Controller = plotController;
            plotModel.Legends.Add(new Legend() { LegendPlacement = LegendPlacement.Outside });
            plotModel.PlotMargins = new OxyThickness(36, 0, 0, 36);
            plotModel.Series.Clear();
            plotModel.Annotations.Clear();

        }

        /// <summary>
        /// the function returns the list of capacity curve points given the index of the milestone
        /// </summary>
        /// <param name="milestoneIndex">zero based index</param>
        /// <returns></returns> 
        private List<(double X, List<List<(double ux, double disp)>> PushResults)> ReadOutput(int milestoneIndex)
        {
            // Reads a job's pushover file and splits it into steps and walls. Every step after the
            // milestone is made relative to the milestone, the milestone and earlier steps are
            // dropped, and the rest are labelled from KhMin in KhStep increments. It returns null
            // without a section or when no pushover file exists.
            if (CurrentDesignSection != null)
            {
                // h flips the sign so that a push toward the excavation side is positive for
                // either wall.
                double h = leftWall ? 1 : -1;
                foreach (var pair in PushoverFileName)
                {
                    int designAssumptionId = pair.Key;
                    string pushoverFileName = pair.Value;
                    // TemporaryFolderPath and PushoverFileName were filled with the same keys in
                    // Execute, so this lookup finds every key.
                    string pushoverFilePath = Path.Combine(TemporaryFolderPath[designAssumptionId], pushoverFileName);


                    if (File.Exists(pushoverFilePath))
                    {

                        try
                        {
                            List<List<List<(double ux, double disp)>>> PushoverSteps = new List<List<List<(double ux, double disp)>>>();

                            int step = -1;
                            int wall = 0;
                            // A new wall is detected when the x coordinate on a data line differs
                            // from the left wall's x. So the first wall in each step must be the
                            // left wall when it exists.
                            double prevX = CurrentDesignSection.WallLeft.X;
                            foreach (string line in File.ReadLines(pushoverFilePath))
                            {
                                // Tokens are split on spaces and tabs. Lines with fewer than three
                                // tokens are ignored.
                                string[] buffer = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                                if (buffer.Length >= 3)
                                {
                                    // Lines with exactly four tokens open a new step. They reset
                                    // the wall index and the reference x.
                                    if (buffer.Length == 4)
                                    {
                                        step++;
                                        PushoverSteps.Add(new List<List<(double, double)>>());
                                        PushoverSteps[step].Add(new List<(double, double)>());
                                        prevX = CurrentDesignSection.WallLeft.X;
                                        wall = 0;
                                    }
                                    else
                                    {
                                        double x;//horizontal coordinate
                                        // Data lines are parsed with the invariant culture: token
                                        // 1 is the horizontal coordinate, 2 the elevation and 3
                                        // the displacement. A line whose coordinate does not parse
                                        // is skipped, and so is a point whose elevation or
                                        // displacement does not parse.
                                        if (double.TryParse(buffer[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out x))
                                        {
                                            // Any x change moves to index 1, so at most two walls
                                            // per step are kept. A third distinct x would start
                                            // another list but still write into index 1.
                                            if (Math.Abs(x - prevX) > 0.000001)//the first wall is always equal to its x, a new wall is detected
                                            {
                                                wall = 1;
                                                PushoverSteps[step].Add(new List<(double, double)>());
                                                prevX = x;
                                            }
                                            //it is assumed that there can be up to (at most) two different walls for each of the n steps
                                            //the walls are stored in the same order found in the log file, first left than right if two
                                            double elev;//elevation
                                            double disp;//lateral displacement
                                            if (double.TryParse(buffer[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out elev)
                                                && double.TryParse(buffer[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out disp))
                                            {
                                                PushoverSteps[step][wall].Add((elev, disp));
                                            }
                                        }
                                    }
                                }
                            }
                            // Each later step is made relative to the milestone step, point by
                            // point, by index. This assumes every step lists the same nodes in the
                            // same order, and that the milestone step has every wall.
                            for (int j = milestoneIndex + 1; j < PushoverSteps.Count; j++)
                            {
                                for (var w = 0; w < nWalls; w++)
                                {
                                    for (int i = 0; i < PushoverSteps[j][w].Count; i++)
                                    {
                                        // Example: a milestone displacement of 0.012 and a step
                                        // displacement of 0.030 give 0.018. For the right wall the
                                        // result is negated to −0.018.
                                        double val = PushoverSteps[j][w][i].disp - PushoverSteps[milestoneIndex][w][i].disp;
                                        double x = PushoverSteps[j][w][i].ux;
                                        PushoverSteps[j][w][i] = (x, val * h);
                                    }
                                }
                            }
                            //remove steps before
                            for (int j = 0; j <= milestoneIndex; j++)
                            {
                                // Removing the first element milestoneIndex + 1 times drops the
                                // milestone and every step before it. Example: four stages give
                                // milestoneIndex 3, so the first four steps go.
                                PushoverSteps.RemoveAt(0);
                            }
                            List<(double X, List<List<(double ux, double disp)>> PushResults)> PushoverResults = new List<(double X, List<List<(double ux, double disp)>> PushResults)>();
                            double x1 = SeismicOptionsTO.KhMin.Value.Value;
                            double kstep = SeismicOptionsTO.KhStep.Value.Value;
                            double kmax = SeismicOptionsTO.KhMax.Value.Value;
                            // Labels are assigned only to steps with a non-empty first wall, so an
                            // empty step does not use up a kh value.
                            foreach (List<List<(double ux, double disp)>> p in PushoverSteps)
                            {
                                if (p.Count > 0)
                                {
                                    if (p[0].Count > 0)
                                    {
                                        PushoverResults.Add((x1, p));
                                        x1 = x1 + kstep;
                                        // Snaps accumulated floating-point drift onto KhMax when
                                        // within a tenth of a step. Example: min 0.05, step 0.05,
                                        // max 0.30; after five additions 0.3000000004 becomes
                                        // exactly 0.30.
                                        if (Math.Abs(x1 - kmax) < kstep / 10)
                                        {
                                            x1 = kmax;
                                        }
                                    }
                                }
                            }
                            // Returns as soon as the first readable file is done; files of other
                            // design assumptions are not read.
                            return PushoverResults;


                        }
                        catch (Exception ex)
                        {
                            logger.Error("error reading pushover file", ex);
                            // Any read or parse failure becomes POSTPROCESS_FILE_NOT_FOUND, with
                            // the original exception inside. Execute logs it and rethrows.
                            throw new ParatieAnalysisException(ParatieExceptionCodeEnum.POSTPROCESS_FILE_NOT_FOUND, ex);
                        }

                    }
                }
                return null;
            }
            return null;
        }

        private List<OxyColor> defocolors = new List<OxyColor>();

        /// <summary>
        /// Computes the hyperbola coefficients fitting the capacity curve
        /// </summary>
        /// <param name="capacity"></param>
        /// <returns>
        /// a tuple with m and q coefficient
        /// </returns>
        private (double, double) ComputeHyperbolaCoeffs(ObservableCollection<CapacityPoint> capacity)
        {
            // Linearises the hyperbola: with y = u/kh, each point lies on y = q + m·u, so a
            // straight-line fit of y against u gives slope m and intercept q. Example: (u 1, kh
            // 0.4) and (u 2, kh 0.5) give y 2.5 and 4, so m = 1.5 and q = 1.
            List<(double, double)> khvals = new List<(double, double)>();
            double ku = 0.00;
            if (capacity != null && capacity.Count > 0)
            {
                foreach (CapacityPoint p in capacity)
                {
                    double k0 = p.Kh;
                    double u0 = p.U;
                    // ku only tests that at least one point has a non-zero displacement. A curve
                    // whose displacements are all zero returns (0, 0), which CheckHyperbola later
                    // rejects.
                    ku = ku + (u0 * u0);
                    // Points with kh = 0 are left out of the fit because u/kh is undefined there.
                    // They still count toward ku.
                    if (k0 != 0)
                    {
                        khvals.Add((u0, u0 / k0));
                    }
                }
            }
            if (ku > 0)
            {
                (double m, double q) = ComputeKhFunctionCoefficient(khvals);

                // Rounding to 8 decimals keeps the coefficients stable for display and for the
                // repeated evaluations in the plots and the iteration.
                double m1 = Math.Round(m, 8);
                double q1 = Math.Round(q, 8);
                return (m1, q1);
            }
            return (0.00, 0.00);
        }

        /// <summary>
        /// Perform a least square method over the input value and returns the m and q hiperbola coefficent
        /// </summary>
        /// <param name="khValues"></param>
        /// <returns>The m and q used for hyperbola computation</returns>
        private (double, double) ComputeKhFunctionCoefficient(List<(double, double)> khValues)
        {
            // With no usable points the result is (0, 0), which CheckHyperbola rejects.
            if (khValues.Count == 0)
            {
                return (0.00, 0.00);
            }

            // Apply least square method
            double sx = 0.00;
            double sy = 0.00;
            double sxy = 0.00;
            double sx2 = 0.00;
            int n = khValues.Count;
            foreach ((double x, double y) v in khValues)
            {
                double x = v.x;
                double y = v.y;
                sx = sx + x;
                sy = sy + y;
                sxy = sxy + (x * y);
                sx2 = sx2 + (x * x);
            }
            // Ordinary least squares: the slope from the summed products, the intercept from the
            // means. When every x is equal the denominator is 0, which gives NaN or an infinite m.
            double m = ((n * sxy) - (sx * sy)) / ((n * sx2) - (sx * sx));
            double q = (sy - (m * sx)) / n;

            return (m, q);
        }

        /// <summary>
        /// looks for the intersection between the hyperbola and the demand curve, iterating on the damping ratio
        /// </summary>
        /// <param name="capacity"></param>
        /// <returns>
        /// (kh value to be adopted as stage value, Damping ratio value, maximum displacement, iterations) 
        /// </returns>
        private (double kh, double xsi, double d0, int interaction) ComputeKhFinal(List<(double ux, double kh)> capacity, double m, double q, double kc)
        {
            // Alternates intersection and damping. For the current xsi it builds the demand curve
            // and bisects for the displacement where demand minus the kc-capped hyperbola changes
            // sign. It then updates xsi from that displacement by the chosen criterion, and
            // repeats until xsi settles.
            double khact = 0;
            double xsiact = 0;
            double dact = 0;
            double ddeft = 0.001;
            double tolerance = 0.00001;
            int interaction = 0;

            // uctmp is the smaller of q/m and q·kc. These are the displacements at which the
            // initial tangent kh = u/q reaches the asymptote 1/m and the cap kc. The Masing
            // damping uses it as the yield-like displacement. Example: q = 1.5, m = 0.5, kc = 1.6
            // gives min(3, 2.4) = 2.4.
            double uctmp = Math.Min(q / m, q * kc);

            int maxit = 800;
            // Each call starts from 5% damping, the same damping as the reference demand curve
            // drawn in UpdatePlot.
            double xsi = 0.05;
            double xsiPrev = 0.0;
            double d01 = 0.0;
            double d02 = 0.0;
            double dsol = 0.0;
            double y0 = 0.0;
            double y3 = 0.0;
            double delta = 0.0;
            int it = 0;
            // The outer loop ends only when two successive damping values agree within ddeft. A
            // criterion that keeps oscillating runs to the iteration limit and returns the last
            // xsi.
            while (Math.Abs(xsi - xsiPrev) > ddeft && it <= maxit)
            {
                it++;
                List<(double, double)> demand = ComputeDemandCurve(xsi);

                // bisection range
                d01 = 0.00;
                // The bracket runs from 0 to the largest displacement on the demand curve. If
                // demand stays above the capped hyperbola everywhere, the lower end walks up to
                // that bound.
                d02 = demand.Max(p => p.Item1);

                // The stop width is relative to the bracket (tolerance × range), so it scales with
                // the units of the displacement axis.
                delta = Math.Abs((d02 - d01) * tolerance);
                y0 = demand.InterpolateDy(d01) - Math.Min(FormulasLibrary.FormulasLibrary.ChinHyperbola(d01, m, q), kc);

                while (Math.Abs(d02 - d01) > delta)
                {
                    dsol = 0.5 * (d01 + d02);
                    y3 = demand.InterpolateDy(dsol) - Math.Min(FormulasLibrary.FormulasLibrary.ChinHyperbola(dsol, m, q), kc);

                    // A product that is zero or positive means the root is not between d01 and
                    // dsol, so the lower end moves up. An exact zero at dsol is treated the same
                    // way.
                    if (y0 * y3 >= 0)
                    {
                        d01 = dsol;
                        y0 = y3;
                    }
                    else
                    {
                        d02 = dsol;
                    }
                }

                xsiPrev = xsi;
                // Masing damping depends only on the displacement ratio. La Guardia damping also
                // needs the demand ordinate at the intersection and the full hyperbola parameters.
                if (SeismicOptionsTO.SeismicPushoverDampingCriteria == SeismicPushoverDampingCriteriaEnum.NOT_PLASTIC_ACCUMULATIVE)
                {
                    xsi = FormulasLibrary.FormulasLibrary.XsiMasing(uctmp, dsol);
                }
                else
                {
                    // The demand curve is rebuilt here with the damping of the pass just finished,
                    // before xsi is overwritten.
                    xsi = FormulasLibrary.FormulasLibrary.XsiLaGuardia(ComputeDemandCurve(xsi).InterpolateDy(dsol), dsol, m, q, kc);
                }
            }

            // The damping of the last pass is returned. The callers store it as the wall's damping
            // and use it for the second demand curve in the plot.
            xsiact = xsi;
            interaction = it;
            // The bisection leaves three candidate abscissae (d01, d02, dsol). The one whose
            // demand ordinate is highest is taken, so the reported kh errs toward the larger
            // seismic coefficient.
            double f1 = ComputeDemandCurve(xsiact).InterpolateDy(d01);
            double f2 = ComputeDemandCurve(xsiact).InterpolateDy(d02);
            double f3 = ComputeDemandCurve(xsiact).InterpolateDy(dsol);
            khact = f1;
            dact = d01;
            if (f2 > khact)
            {
                khact = f2;
                dact = d02;
            }
            if (f3 > khact)
            {
                khact = f3;
                dact = dsol;
            }
            return (khact, xsiact, dact, interaction);
        }

        /// <summary>
        /// Finds the intersection between the demand curve and the line of slope 1/q.
        /// </summary>
        /// <param name="q"></param>
        /// <param name="xsi"></param>
        /// <returns>(ordinate of the point, displacement of the point, iterations)</returns>
        private (double kt, double ut, int nit) ComputeKtPoint(double q, double xsi)
        {
            // Uses the same bisection as ComputeKhFinal, but against the straight line u/q at a
            // fixed damping, so there is no outer loop. The inner loop is capped at 800 halvings.
            double kout = 0;
            double uout = 0;
            int nitout = 0;

            const int MAXIT = 800;
            double ddeft = 0.00001;
            int it = 0;

            List<(double, double)> demand = ComputeDemandCurve(xsi);

            // bisection range
            double d01 = 0.00;
            double d02 = demand.Max(p => p.Item1);

            // Here ddeft is the relative bisection width, not a damping step.
            double delta = Math.Abs((d02 - d01) * ddeft);
            // q divides the displacement, so q must be non-zero. Callers reach this only after
            // CheckHyperbola has required q > 0.
            double y0 = demand.InterpolateDy(d01) - d01 / q;
            double dmid = 0;
            while (Math.Abs(d02 - d01) > delta && it <= MAXIT)
            {
                it++;
                dmid = 0.5 * (d01 + d02);
                double y3 = demand.InterpolateDy(dmid) - dmid / q;

                if (y0 * y3 >= 0)
                {
                    d01 = dmid;
                    y0 = y3;
                }
                else
                {
                    d02 = dmid;
                }
            }
            nitout = it;

            // Of the three final abscissae, the one with the highest demand ordinate is returned,
            // the same rule ComputeKhFinal uses.
            double f1 = ComputeDemandCurve(xsi).InterpolateDy(d01);
            double f2 = ComputeDemandCurve(xsi).InterpolateDy(d02);
            double f3 = ComputeDemandCurve(xsi).InterpolateDy(dmid);
            kout = f1;
            uout = d01;
            if (f2 > kout)
            {
                kout = f2;
                uout = d02;
            }
            if (f3 > kout)
            {
                kout = f3;
                uout = dmid;
            }

            return (kout, uout, nitout);

        }

        public void UpdateNeqPlot()
        {
            // Draws only while a view exists. The axis ranges are fixed at T0 from 0.01 to 10 s
            // and Neq from 0 to 50, independent of any wall result.
            if (_view != null)
            {
                PreUpdatePlot(PlotModelNeq, plotControllerNeq, View.PlotViewNeq, PlotType.XY);
                double xmax = double.MinValue;
                double xmin = double.MaxValue;
                double ymax = double.MinValue;
                double ymin = double.MaxValue;


                xmax = 10;
                xmin = 0.01;
                ymax = 50;
                ymin = 0;
                PlotModelNeq.Axes[0].Minimum = xmin;
                PlotModelNeq.Axes[0].Maximum = xmax;
                PlotModelNeq.Axes[1].Minimum = ymin;
                PlotModelNeq.Axes[1].Maximum = ymax;

                PlotModelNeq.Axes[0].MajorGridlineStyle = LineStyle.Solid;
                PlotModelNeq.Axes[0].MinorGridlineStyle = LineStyle.Dot;
                PlotModelNeq.Axes[1].MajorGridlineStyle = LineStyle.Solid;
                PlotModelNeq.Axes[1].MinorGridlineStyle = LineStyle.Dot;
                int i = 0;
                double rt = 0;
                double dr = 0.05;
                // Draws one Neq(T0) curve per rT from 0 to 1 in 0.05 steps. The 1.0001 bound keeps
                // rT = 1 despite rounding drift. Each curve's maximum is marked and labelled.
                // Above rT = 0.5 only every other curve is labelled.
                while (rt <= 1.0001)
                {


                    LineSeries point = new LineSeries();
                    ScatterSeries pointm = new ScatterSeries();
                    double ncmax = -1;

                    double xcmax = 0;
                    double yc = 0;
                    // Each curve samples T0 every 0.01 s and records where Neq peaks. The first
                    // sample and the peak get circle markers.
                    for (double x = 0.01; x <= 10; x = x + 0.01)
                    {
                        yc = NeqInterpolatorLog.GetN(rt, x);
                        if (yc > ncmax)
                        {
                            xcmax = x;
                            ncmax = yc;
                        }
                        point.Points.Add(new OxyPlot.DataPoint(x, yc));
                    }
                    // The title rounds rT to 2 decimals, which hides the drift from repeated 0.05
                    // additions.
                    point.Title = string.Format("Rt={0}", Math.Round(rt, 2));
                    // The red and blue parts run over rT·2, so the byte conversion goes out of
                    // range beyond rT = 0.5.
                    point.Color = OxyColor.FromRgb((byte)(255.0 * rt * 2.0), 0, (byte)(255.0 * (1.0 - rt * 2.0)));
                    // Example: rT 0.60 is curve i = 12, an even index, so it is labelled. rT 0.55
                    // is i = 11 and is not.
                    if ((rt <= 0.501) || ((rt > 0.501) && ((i % 2) == 0)))
                    {
                        PlotModelNeq.Annotations.Add(new OxyPlot.Annotations.TextAnnotation()
                        {
                            Text = point.Title,
                            TextPosition = new OxyPlot.DataPoint(xcmax, ncmax * 1.01),
                            TextHorizontalAlignment = OxyPlot.HorizontalAlignment.Left,
                            TextVerticalAlignment = OxyPlot.VerticalAlignment.Bottom,
                            Background = PlotModelNeq.Background,
                            Stroke = OxyColors.Undefined
                        });
                    }
                    pointm.Points.Add(new ScatterPoint(0.01, NeqInterpolatorLog.GetN(rt, 0.01), double.NaN, double.NaN, null));
                    pointm.Points.Add(new ScatterPoint(xcmax, ncmax, double.NaN, double.NaN, null));
                    pointm.MarkerType = OxyPlot.MarkerType.Circle;
                    pointm.MarkerFill = PlotModelNeq.Background;
                    pointm.MarkerStroke = point.Color;
                    pointm.MarkerSize = 2;
                    PlotModelNeq.Series.Add(point);
                    PlotModelNeq.Series.Add(pointm);
                    i = i + 1;
                    rt = rt + dr;
                }
                PlotModelNeq.Legends.Add(new Legend() { LegendPlacement = LegendPlacement.Outside });


                PlotModelNeq.Title = "Neq median values - SIMBAD Source (courtesy of Prof. M. Sample)";
                PlotModelNeq.TitleFontSize = _titleFontSize * 1;
                PlotModelNeq.IsLegendVisible = true;

                PlotModelNeq.ResetAllAxes();
                PlotModelNeq.InvalidatePlot(true);
            }
        }
        #endregion
    }
}
