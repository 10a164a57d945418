/*
 * Shows a WPF chart of five fixed piecewise-linear curves, reads Dr off the selected curve at a
 * given N60 and hands Dr back through a callback. The constructor builds the curves from
 * hard-coded tables and fixes the physical plot window to 0..100 on both axes. setView must run
 * next: it attaches the view, places the target marker on the first curve at the N60 abscissa, and
 * draws the grid, axes and curves into the view's canvases. Every physical-to-screen conversion
 * reads the size of the view's mainContainer. The five function commands switch the highlighted
 * curve, recompute Dr and the marker, and redraw all curves; OkCommand passes Dr to the callback
 * and closes the view.
 */
using ParatiePlus.Event;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using GuiLabs.Undo;
using log4net;

using ParatiePlusLocalization;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using Point = System.Windows.Point;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// The curve list, the current curve and the view reference are shared by the drawing,
    /// conversion and command methods. Each ...PropertyName constant is the name passed to Set for
    /// the property of the same name.
    /// </summary>
    public class DrvsN60GraphViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Used by the command handlers to trace each command at Debug level.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(DrvsN60GraphViewModel));

        /// <summary>
        /// Half-size of the target marker in screen units. The TargetX and TargetY setters subtract
        /// and add it to get the marker's edges, so TargetX 50 gives TargetXL 45 and TargetXR 55.
        /// </summary>
        private const double TARGET_RADIUS = 5;

        /// <summary>
        /// Assigned only in setView. The draw methods add shapes to its gridContainer,
        /// xAxisContainer, yAxisContainer and functionContainer, and the conversions read
        /// mainContainer's Width and Height.
        /// </summary>
        private DrvsN60GraphView _view;
        /// <summary>
        /// The curve DrawFunctionCurve draws with thickness 3. setView sets it to the first curve
        /// and SetCurrentFunction replaces it.
        /// </summary>
        private DrvsN60GraphFunction _currentFunction;

        /// <summary>
        /// Physical spacing of grid lines and labelled ticks. The constructor overwrites these
        /// initial values with 10, and DrawAxis puts minor ticks at a tenth of this spacing.
        /// </summary>
        private double GridDeltaPhysicalX = 1.0;
        private double GridDeltaPhysicalY = 1.0;

        /// <summary>
        /// Physical bounds of the plot window, set to 0..100 on both axes by the constructor. Every
        /// conversion maps this range linearly onto mainContainer, so each max must differ from its
        /// min.
        /// </summary>
        private double XMaxPhysical;

        private double XMinPhysical;

        private double YMaxPhysical;

        private double YMinPhysical;

        /// <summary>
        /// Physical value where grid lines, ticks and labels start. DrawAxis compares each step to
        /// it with == to spot the first label.
        /// </summary>
        private double GridStartPhysicalX;

        private double GridStartPhysicalY;

        /// <summary>
        /// The five curves in button order. Index 0 serves Function1 and index 4 serves Function5,
        /// both in the command handlers and in SetCurrentFunction, so the order of the Add calls in
        /// the constructor matters.
        /// </summary>
        private List<DrvsN60GraphFunction> FunctionList;

        public const string N60PropertyName = "N60";
        /// <summary>
        /// Input abscissa stored by setView. SetCurrentFunction reads it back to place the marker
        /// on whichever curve is chosen.
        /// </summary>
        private PhysicalPure _n60 = new PhysicalPure();
        public const string DrPropertyName = "Dr";
        /// <summary>
        /// Ordinate read off the current curve at N60, on the 0..100 scale of the curve tables.
        /// OkCommand hands this value to the callback.
        /// </summary>
        private PhysicalPure _dr = new PhysicalPure();

        public const string Function1ButtonCheckedPropertyName = "Function1ButtonChecked";
        /// <summary>
        /// Checked state of the five curve buttons. setView checks the first one, and a command
        /// handler clears the other four when it switches curves.
        /// </summary>
        private bool _function1ButtonChecked = false;
        public const string Function2ButtonCheckedPropertyName = "Function2ButtonChecked";
        private bool _function2ButtonChecked = false;
        public const string Function3ButtonCheckedPropertyName = "Function3ButtonChecked";
        private bool _function3ButtonChecked = false;
        public const string Function4ButtonCheckedPropertyName = "Function4ButtonChecked";
        private bool _function4ButtonChecked = false;
        public const string Function5ButtonCheckedPropertyName = "Function5ButtonChecked";
        private bool _function5ButtonChecked = false;


        public const string TargetXPropertyName = "TargetX";
        /// <summary>
        /// Marker centre in mainContainer screen coordinates. The constructor's values 300 and 100
        /// are replaced once setView places the marker.
        /// </summary>
        private double _targetX = 0;
        public const string TargetYPropertyName = "TargetY";
        private double _targetY = 0;

        /// <summary>
        /// Marker edges, written by the TargetX and TargetY setters. Writing them from elsewhere
        /// would put them out of step with the centre.
        /// </summary>
        public const string TargetXLPropertyName = "TargetXL";
        private double _targetXL = 0;
        public const string TargetXRPropertyName = "TargetXR";
        private double _targetXR = 0;

        public const string TargetYUPropertyName = "TargetYU";
        private double _targetYU = 0;
        public const string TargetYDPropertyName = "TargetYD";
        private double _targetYD = 0;

        public const string XAxisLabelPropertyName = "XAxisLabel";
        private string _xAxisLabel = "";
        public const string YAxisLabelPropertyName = "YAxisLabel";
        private string _yAxisLabel = "";
        public const string GraphTitlePropertyName = "GraphTitle";
        private string _graphTitle = "";

        public const string ArrowColorPropertyName = "ArrowColor";
        private System.Windows.Media.Color _arrowColor = System.Windows.Media.Colors.DarkGray;

        public const string ArrowBrushPropertyName = "ArrowBrush";
        private System.Windows.Media.SolidColorBrush _arrowBrush = new (System.Windows.Media.Colors.DarkGray);

        public const string TargetXPhysicalPropertyName = "TargetXPhysical";
        /// <summary>
        /// Physical abscissa of the marker. The TargetX setter recomputes it through
        /// GetXPhysicalFromScreen.
        /// </summary>
        private double _targetXPhysical = 0;
        public string UomX { get => _uomX; set => Set(UomXPropertyName, ref _uomX, value, true); }
        public const string UomXPropertyName = "UomX";
        private string _uomX = "uom";

        public const string MouseHoldVisibilityPropertyName = "MouseHoldVisibility";
        
        private Visibility _mouseHoldVisibility = Visibility.Hidden;

        public const string MouseFreeVisibilityPropertyName = "MouseFreeVisibility";
        private Visibility _mouseFreeVisibility = Visibility.Hidden;

        /// <summary>
        /// Each command is created on the first read of its property and reused after that.
        /// </summary>
        private RelayCommand _function1ButtonCommand;
        private RelayCommand _function2ButtonCommand;
        private RelayCommand _function3ButtonCommand;
        private RelayCommand _function4ButtonCommand;
        private RelayCommand _function5ButtonCommand;
        private RelayCommand _okCommand;

        /// <summary>
        /// Receives Dr when OK runs. It is set through SetDrCalculatedCallBack and must be set
        /// before ExecuteOkCommand invokes it.
        /// </summary>
        private Action<PhysicalPure> _drCalculatedCallBack;

        /// <summary>
        /// Sets the labels, a provisional marker and the fixed 0..100 window with grid step 10,
        /// then builds the five curves and registers for messages. TargetX is assigned before any
        /// view exists. Its setter still works because GetXPhysicalFromScreen returns 0 while _view
        /// is null, so TargetXPhysical starts at 0.
        /// </summary>
        public DrvsN60GraphViewModel()
        {
            GraphTitle = DrvsN60GraphRes.GraphTitle;
            XAxisLabel = DrvsN60GraphRes.XAxisLabel;
            YAxisLabel = DrvsN60GraphRes.YAxisLabel;

            TargetX = 300;
            TargetY = 100;

            XMinPhysical = 0;
            XMaxPhysical = 100;
            YMinPhysical = 0;
            YMaxPhysical = 100;

            GridStartPhysicalX = 0;
            GridDeltaPhysicalX = 10;
            GridStartPhysicalY = 0;
            GridDeltaPhysicalY = 10;

            // Each curve copies its table into a new PointCollection. All five tables list X in
            // ascending order, and GetYOnFunctionByValue relies on that for its end checks and its
            // segment search.
            DrvsN60GraphFunction function = new DrvsN60GraphFunction();
            function.Name = "Gravel";
            function.Color = Colors.Crimson;
            function.Uom = "°";
            function.Points = new PointCollection();
            foreach(Point onePoint in CalculatePointFunction1())
            {
                function.Points.Add(new Point(onePoint.X, onePoint.Y));
            }

            DrvsN60GraphFunction function2 = new DrvsN60GraphFunction();
            function2.Name = "Gravelly Sand";
            function2.Color = Colors.SteelBlue;
            function2.Uom = "°";
            function2.Points = new PointCollection();
            foreach (Point onePoint in CalculatePointFunction2())
            {
                function2.Points.Add(new Point(onePoint.X, onePoint.Y));
            }

            DrvsN60GraphFunction function3 = new DrvsN60GraphFunction();
            function3.Name = "Clean Sand";
            function3.Color = Colors.LightGreen;
            function3.Uom = "°";
            function3.Points = new PointCollection();
            foreach (Point onePoint in CalculatePointFunction3())
            {
                function3.Points.Add(new Point(onePoint.X, onePoint.Y));
            }

            DrvsN60GraphFunction function4 = new DrvsN60GraphFunction();
            function4.Name = "Silty Sand";
            function4.Color = Colors.Chocolate;
            function4.Uom = "°";
            function4.Points = new PointCollection();
            foreach (Point onePoint in CalculatePointFunction4())
            {
                function4.Points.Add(new Point(onePoint.X, onePoint.Y));
            }

            DrvsN60GraphFunction function5 = new DrvsN60GraphFunction();
            function5.Name = "Linear approx.";
            function5.Color = Colors.DarkOrange;
            function5.Uom = "°";
            function5.Points = new PointCollection();
            foreach (Point onePoint in CalculatePointFunction5())
            {
                function5.Points.Add(new Point(onePoint.X, onePoint.Y));
            }

            FunctionList = new List<DrvsN60GraphFunction>();
            FunctionList.Add(function);
            FunctionList.Add(function2);
            FunctionList.Add(function3);
            FunctionList.Add(function4);
            FunctionList.Add(function5);

            // Runs once per instance, after FunctionList is filled.
            EventsRegistration();
        }

        /// <summary>
        /// Attaches the view and sets up the plot for N60. It must run before any conversion,
        /// drawing or command, since those all read _view. Example: mainContainer 500 wide and 400
        /// high, N60 = 10. Then TargetX = 10*500/100 = 50, and the first curve gives y = 32.4435040
        /// at x = 10, a table point. TargetY = 400 - 32.4435040*4 ≈ 270.23, and Dr = 32.44.
        /// </summary>
        public void setView(DrvsN60GraphView View, double N60)
        {
            // Must come first, since the screen conversions below dereference _view.
            _view = View;

            this.N60 = new PhysicalPure(N60);
            // Matches the marker computed from the first curve and the first button checked below.
            _currentFunction = FunctionList[0];

            TargetX = GetXScreenFromPhysical(N60);
            double y = GetYOnFunctionByValue(FunctionList[0], N60);
            TargetY = GetYScreenFromPhysical(y);

            // Dr is rounded to two decimals, while the marker uses the unrounded y.
            Dr = new PhysicalPure(Math.Round(y, 2));
            Function1ButtonChecked = true;
            // Each draw method only adds children to its container and none clears it first. Grid,
            // axes and curves go to separate containers.
            DrawGrid();

            DrawAxis();

            DrawFunctions();
        }

        public PhysicalPure N60 { get => _n60; set => Set(N60PropertyName, ref _n60, value); }

        public PhysicalPure Dr { get => _dr; set => Set(DrPropertyName, ref _dr, value); }

        public bool Function1ButtonChecked { get => _function1ButtonChecked; set => Set(Function1ButtonCheckedPropertyName, ref _function1ButtonChecked, value); }
        public bool Function2ButtonChecked { get => _function2ButtonChecked; set => Set(Function2ButtonCheckedPropertyName, ref _function2ButtonChecked, value); }
        public bool Function3ButtonChecked { get => _function3ButtonChecked; set => Set(Function3ButtonCheckedPropertyName, ref _function3ButtonChecked, value); }
        public bool Function4ButtonChecked { get => _function4ButtonChecked; set => Set(Function4ButtonCheckedPropertyName, ref _function4ButtonChecked, value); }
        public bool Function5ButtonChecked { get => _function5ButtonChecked; set => Set(Function5ButtonCheckedPropertyName, ref _function5ButtonChecked, value); }

        /// <summary>
        /// Keeps TargetXL, TargetXR and TargetXPhysical in step with the centre. With width 500,
        /// TargetX 50 gives 45, 55 and a physical 10.
        /// </summary>
        public double TargetX
        {
            get => _targetX;
            set
            {

                Set(TargetXPropertyName, ref _targetX, value, true);
                TargetXL = TargetX - TARGET_RADIUS;
                TargetXR = TargetX + TARGET_RADIUS;
                TargetXPhysical = GetXPhysicalFromScreen(TargetX);
            }
        }

        /// <summary>
        /// Keeps TargetYU and TargetYD in step with the centre. Screen Y grows downward, so TargetY
        /// 270 gives an upper edge of 265 and a lower edge of 275.
        /// </summary>
        public double TargetY
        {
            get => _targetY;
            set
            {

                Set(TargetYPropertyName, ref _targetY, value, true);
                TargetYU = TargetY - TARGET_RADIUS;
                TargetYD = TargetY + TARGET_RADIUS;
            }
        }

        public double TargetXL { get => _targetXL; set => Set(TargetXLPropertyName, ref _targetXL, value, true); }
        public double TargetXR { get => _targetXR; set => Set(TargetXRPropertyName, ref _targetXR, value, true); }
        public double TargetYU { get => _targetYU; set => Set(TargetYUPropertyName, ref _targetYU, value, true); }
        public double TargetYD { get => _targetYD; set => Set(TargetYDPropertyName, ref _targetYD, value, true); }

        public string XAxisLabel { get => _xAxisLabel; set => Set(XAxisLabelPropertyName, ref _xAxisLabel, value, true); }
        public string YAxisLabel { get => _yAxisLabel; set => Set(YAxisLabelPropertyName, ref _yAxisLabel, value, true); }
        public string GraphTitle { get => _graphTitle; set => Set(GraphTitlePropertyName, ref _graphTitle, value, true); }

        /// <summary>
        /// Rebuilds ArrowBrush from the new colour so the two match. Setting ArrowBrush directly
        /// leaves ArrowColor unchanged.
        /// </summary>
        public Color ArrowColor
        {
            get => _arrowColor;
            set
            {
                Set(ArrowColorPropertyName, ref _arrowColor, value, true);
                
                ArrowBrush = new SolidColorBrush(ArrowColor);
            }
        }

        public SolidColorBrush ArrowBrush { get => _arrowBrush; set => Set(ArrowBrushPropertyName, ref _arrowBrush, value, true); }

        public double TargetXPhysical { get => _targetXPhysical; set => Set(TargetXPhysicalPropertyName, ref _targetXPhysical, value, true); }

        public Visibility MouseHoldVisibility { get => _mouseHoldVisibility; set => Set(MouseHoldVisibilityPropertyName, ref _mouseHoldVisibility, value, true); }
        public Visibility MouseFreeVisibility { get => _mouseFreeVisibility; set => Set(MouseFreeVisibilityPropertyName, ref _mouseFreeVisibility, value, true); }

        /// <summary>
        /// Table of the first curve: 37 points at X steps of 2.5 from 0 to 90. Y is scaled by 100
        /// to fit the 0..100 plot window, so 0.324435040 at X = 10 becomes 32.4435040.
        /// </summary>
        private List<Point> CalculatePointFunction1()
        {
            List<Point> pointFunction1
                = new List<Point>();
            double[] angDeg = new double[]
            {
                0.000,
                2.500,
                5.000,
                7.500,
                10.000,
                12.500,
                15.000,
                17.500,
                20.000,
                22.500,
                25.000,
                27.500,
                30.000,
                32.500,
                35.000,
                37.500,
                40.000,
                42.500,
                45.000,
                47.500,
                50.000,
                52.500,
                55.000,
                57.500,
                60.000,
                62.500,
                65.000,
                67.500,
                70.000,
                72.500,
                75.000,
                77.500,
                80.000,
                82.500,
                85.000,
                87.500,
                90.000
            };
            double[] ratio = new double[]
            {
                0.000,
                0.162217520,
                0.229410217,
                0.280968986,
                0.324435040,
                0.362729401,
                0.397350151,
                0.429187216,
                0.458820433,
                0.486652559,
                0.512976839,
                0.538014648,
                0.561937972,
                0.584883585,
                0.606962381,
                0.628265753,
                0.648870079,
                0.668839968,
                0.688230650,
                0.707089776,
                0.725458803,
                0.743374063,
                0.760867611,
                0.777967895,
                0.794700302,
                0.811087599,
                0.827150299,
                0.842906958,
                0.858374431,
                0.873568079,
                0.888501948,
                0.903188926,
                0.917640866,
                0.931868705,
                0.945882554,
                0.959691789,
                0.973305119
            };

            // Scales the local array in place before the points are paired.
            for (int i = 0; i < ratio.Length; i++)
            {
                ratio[i] = ratio[i] * 100;
            }

            // Walks angDeg and indexes ratio at the same position, so ratio needs at least as many
            // entries as angDeg. Both hold 37 here.
            for (int i = 0; i < angDeg.Length; i++)
            {
                pointFunction1.Add(new Point(angDeg[i], ratio[i]));
            }

            return pointFunction1;
        }

        /// <summary>
        /// Second curve: 34 points from 0 to 82.5. From X = 70 onward every ratio is 1, so the
        /// curve is flat at 100. Any x of 70 or more returns 100, either by interpolating between
        /// equal values or by the end clamp.
        /// </summary>
        private List<Point> CalculatePointFunction2()
        {
            List<Point> pointFunction2
                = new List<Point>();
            double[] angDeg = new double[]
            {
                0.000,
                2.500,
                5.000,
                7.500,
                10.000,
                12.500,
                15.000,
                17.500,
                20.000,
                22.500,
                25.000,
                27.500,
                30.000,
                32.500,
                35.000,
                37.500,
                40.000,
                42.500,
                45.000,
                47.500,
                50.000,
                52.500,
                55.000,
                57.500,
                60.000,
                62.500,
                65.000,
                67.500,
                70.000,
                72.500,
                75.000,
                77.500,
                80.000,
                82.500
            };

            double[] ratio = new double[]
            {
                0.000,
                0.189409526,
                0.267865520,
                0.328066922,
                0.378819051,
                0.423532575,
                0.463956690,
                0.501130500,
                0.535731040,
                0.568228577,
                0.598965511,
                0.628200328,
                0.656133843,
                0.682925756,
                0.708705550,
                0.733579938,
                0.757638102,
                0.780955480,
                0.803596559,
                0.825616981,
                0.847065149,
                0.867983488,
                0.888409424,
                0.908376173,
                0.927913380,
                0.947047628,
                0.965802867,
                0.984200765,
                1,
                1,
                1,
                1,
                1,
                1,
            };

            for (int i = 0; i < ratio.Length; i++)
            {
                ratio[i] = ratio[i] * 100;
            }

            // Both arrays hold 34 entries, so each angle has a ratio.
            for (int i = 0; i < angDeg.Length; i++)
            {
                pointFunction2.Add(new Point(angDeg[i], ratio[i]));
            }

            return pointFunction2;
        }

        /// <summary>
        /// Third curve: 37 points from 0 to 90. It reaches 1 at X = 47.5 and stays there, so after
        /// scaling any x of 47.5 or more returns 100.
        /// </summary>
        private List<Point> CalculatePointFunction3()
        {
            List<Point> pointFunction3
                = new List<Point>();
            double[] angDeg = new double[]
            {
                0.000,
                2.500,
                5.000,
                7.500,
                10.000,
                12.500,
                15.000,
                17.500,
                20.000,
                22.500,
                25.000,
                27.500,
                30.000,
                32.500,
                35.000,
                37.500,
                40.000,
                42.500,
                45.000,
                47.500,
                50.000,
                52.500,
                55.000,
                57.500,
                60.000,
                62.500,
                65.000,
                67.500,
                70.000,
                72.500,
                75.000,
                77.500,
                80.000,
                82.500,
                85.000,
                87.500,
                90.000
            };

            double[] ratio = new double[]
            {
                0.000,
                0.231560675,
                0.327476247,
                0.401074854,
                0.463121350,
                0.517785410,
                0.567205498,
                0.612651959,
                0.654952494,
                0.694682025,
                0.732259149,
                0.767999875,
                0.802149708,
                0.834903887,
                0.866420710,
                0.896830638,
                0.926242700,
                0.954749121,
                0.982428741,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
            };

            for (int i = 0; i < ratio.Length; i++)
            {
                ratio[i] = ratio[i] * 100;
            }

            // Both arrays hold 37 entries.
            for (int i = 0; i < angDeg.Length; i++)
            {
                pointFunction3.Add(new Point(angDeg[i], ratio[i]));
            }

            return pointFunction3;
        }

        /// <summary>
        /// Fourth curve: 20 points. X steps by 2.5 up to 35, then jumps to 40 and steps by 10 up to
        /// 80. GetYOnFunctionByValue uses each segment's own width, so the uneven spacing
        /// interpolates correctly. The curve is flat at 100 from X = 30.
        /// </summary>
        private List<Point> CalculatePointFunction4()
        {
            List<Point> pointFunction4
                = new List<Point>();
            double[] angDeg = new double[]
            {
                0.000,
                2.500,
                5.000,
                7.500,
                10.000,
                12.500,
                15.000,
                17.500,
                20.000,
                22.500,
                25.000,
                27.500,
                30.000,
                32.500,
                35.000,
                40.000,
                50.000,
                60.000,
                70.000,
                80.000
            };

            double[] ratio = new double[]
            {
                0.000,
                0.292397229,
                0.413512128,
                0.506446857,
                0.584794459,
                0.653820082,
                0.716224014,
                0.773610353,
                0.827024255,
                0.877191688,
                0.924641227,
                0.969771900,
                1,
                1,
                1,
                1,
                1,
                1,
                1,
                1
            };

            for (int i = 0; i < ratio.Length; i++)
            {
                ratio[i] = ratio[i] * 100;
            }

            // Both arrays hold 20 entries.
            for (int i = 0; i < angDeg.Length; i++)
            {
                pointFunction4.Add(new Point(angDeg[i], ratio[i]));
            }

            return pointFunction4;
        }

        /// <summary>
        /// Fifth curve: 25 points from 0 to 60 in steps of 2.5. It starts at 0.20, so after scaling
        /// it begins at 20 and any x of 0 or less returns 20. It ends at 100 at X = 60, and larger
        /// x returns 100 by the end clamp.
        /// </summary>
        private List<Point> CalculatePointFunction5()
        {
            List<Point> pointFunction5
                = new List<Point>();
            double[] angDeg = new double[]
            {
                0.000,
                2.500,
                5.000,
                7.500,
                10.000,
                12.500,
                15.000,
                17.500,
                20.000,
                22.500,
                25.000,
                27.500,
                30.000,
                32.500,
                35.000,
                37.500,
                40.000,
                42.500,
                45.000,
                47.500,
                50.000,
                52.500,
                55.000,
                57.500,
                60.000
            };

            double[] ratio = new double[]
            {
                0.20,
                0.25,
                0.30,
                0.35,
                0.40,
                0.45,
                0.50,
                0.55,
                0.60,
                0.625,
                0.65,
                0.675,
                0.70,
                0.725,
                0.75,
                0.775,
                0.80,
                0.825,
                0.85,
                0.875,
                0.90,
                0.925,
                0.95,
                0.975,
                1
            };

            for (int i = 0; i < ratio.Length; i++)
            {
                ratio[i] = ratio[i] * 100;
            }

            // Both arrays hold 25 entries.
            for (int i = 0; i < angDeg.Length; i++)
            {
                pointFunction5.Add(new Point(angDeg[i], ratio[i]));
            }

            return pointFunction5;
        }
        
        /// <summary>
        /// Piecewise-linear lookup on a curve's points, in physical units. It returns 0 when Points
        /// is null or holds fewer than two points. At or below the first X it returns the first Y,
        /// and above the last X it returns the last Y. Otherwise it interpolates inside the segment
        /// (X1, X2] that contains x. Example on the first curve at x = 11: the segment is (10,
        /// 12.5], so 32.4435040 + 1*(36.2729401-32.4435040)/2.5 ≈ 33.9753.
        /// </summary>
        public double GetYOnFunctionByValue(DrvsN60GraphFunction function, double xvalue)
        {
            double ret = 0;
            double compareAccuracy = 0.0001;
            //x < della funzione prendo il primo punto
            if (function.Points != null && function.Points.Count > 1)
            {
                double valxcompare = xvalue;
                if (valxcompare <= function.Points[0].X)
                {
                    ret = function.Points[0].Y;
                }
                else if (valxcompare > function.Points[function.Points.Count - 1].X)
                {
                    ret = function.Points[function.Points.Count - 1].Y;
                }
                else
                {
                    // The loop has no break. With ascending X the half-open segments don't
                    // overlap, so at most one matches. If none matches, for example when x is NaN,
                    // ret stays 0.
                    for (int i = 0; i < function.Points.Count - 1; i++)
                    {
                        double X1 = function.Points[i].X;
                        double X2 = function.Points[i + 1].X;
                        double Y1 = function.Points[i].Y;
                        double Y2 = function.Points[i + 1].Y;
                        if (valxcompare > X1 && valxcompare <= X2)
                        {
                            double deltaX = (X2 - X1);
                            // A segment narrower than 0.0001, such as two points sharing an X,
                            // yields 0 instead of dividing by a near-zero width.
                            if (deltaX < compareAccuracy)
                            {
                                ret = 0;
                            }
                            else
                            {
                                double deltaY = (Y2 - Y1);
                                ret = Y1 + (valxcompare - X1) * deltaY / deltaX;
                            }
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Linear map from the physical X window onto mainContainer's width, with no guard for a
        /// missing view, so it needs setView first. With width 500, physical 10 maps to 50. Values
        /// outside 0..100 map outside the container.
        /// </summary>
        public double GetXScreenFromPhysical(double value)
        {
            return (value - XMinPhysical) * (_view.mainContainer).Width / (XMaxPhysical - XMinPhysical);
        }

        /// <summary>
        /// The Y axis is flipped because canvas Y grows downward: YMinPhysical lands at Height and
        /// YMaxPhysical at 0. With height 400, physical 32.44 maps to 400 - 129.76 = 270.24.
        /// </summary>
        public double GetYScreenFromPhysical(double value)
        {
            return (_view.mainContainer).Height - (value - YMinPhysical) *(_view.mainContainer).Height /(YMaxPhysical - YMinPhysical);
        }

        /// <summary>
        /// Inverse of GetXScreenFromPhysical. With width 500, screen 50 maps back to 10.
        /// </summary>
        public double GetXPhysicalFromScreen(double value)
        {
            // Returning 0 without a view lets the TargetX setter run from the constructor before
            // setView.
            if(_view == null || _view.mainContainer == null || _view.mainContainer.Width == 0.0)
            {
                return 0.0;
            }
            return XMinPhysical + value * (XMaxPhysical - XMinPhysical) / _view.mainContainer.Width;
        }

        /// <summary>
        /// Inverse of GetYScreenFromPhysical, with no view guard. With height 400, screen 270.24
        /// maps back to 32.44.
        /// </summary>
        public double GetYPhysicalFromScreen(double value)
        {
            return YMaxPhysical - value * (YMaxPhysical - YMinPhysical) / (_view.mainContainer).Height;
        }

        /// <summary>
        /// Draws Tan grid lines spanning mainContainer, one per grid step. The bound is strict, so
        /// with 0..100 and step 10 the lines sit at 0,10,…,90 on each axis and none at 100.
        /// Positions accumulate by repeated addition, which is exact for a step of 10.
        /// </summary>
        public void DrawGrid()
        {
            double stepGridX = GridStartPhysicalX;
            while (stepGridX < XMaxPhysical)
            {
                double xValueStep = GetXScreenFromPhysical(stepGridX);

                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Tan);
                line.StrokeThickness = 1;
                line.X1 = xValueStep;
                line.X2 = xValueStep;
                line.Y1 = 0;
                line.Y2 = (_view.mainContainer).Height;
                _view.gridContainer.Children.Add(line);
                stepGridX = stepGridX + GridDeltaPhysicalX;
            }
            double stepGridY = GridStartPhysicalY;
            while (stepGridY < YMaxPhysical)
            {
                double yValueStep = GetYScreenFromPhysical(stepGridY);
                
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Tan);
                line.StrokeThickness = 1;
                line.X1 = 0;
                line.X2 = (_view.mainContainer).Width;
                line.Y1 = yValueStep;
                line.Y2 = yValueStep;
                _view.gridContainer.Children.Add(line);
                stepGridY = stepGridY + GridDeltaPhysicalY;
            }
        }

        /// <summary>
        /// Draws both axes in two passes each. Minor ticks 5 long sit every tenth of the grid step,
        /// below max only: 0,1,…,99 for the default window. Major ticks 10 long sit every grid step
        /// including max, with labels placed below.
        /// </summary>
        public void DrawAxis()
        {
            double stepGridX = GridStartPhysicalX;
            while (stepGridX < XMaxPhysical)
            {
                double xValueStep = GetXScreenFromPhysical(stepGridX);
                
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Black);
                line.StrokeThickness = 1;
                line.X1 = xValueStep;
                line.X2 = xValueStep;
                line.Y1 = 0;
                line.Y2 = 5;
                _view.xAxisContainer.Children.Add(line);
                // A tenth of the grid step, which is 1 with the constructor's values.
                stepGridX = stepGridX + GridDeltaPhysicalX/10;
            }
            
            double stepGridY = GridStartPhysicalY;
            while (stepGridY < YMaxPhysical)
            {
                double yValueStep = GetYScreenFromPhysical(stepGridY);
                
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Black);
                
                line.StrokeThickness = 1;
                // Y-axis ticks hang from the right edge of yAxisContainer, next to the plot.
                line.X1 = _view.yAxisContainer.Width - 5;
                line.X2 = _view.yAxisContainer.Width;
                line.Y1 = yValueStep;
                line.Y2 = yValueStep;
                _view.yAxisContainer.Children.Add(line);
                stepGridY = stepGridY + GridDeltaPhysicalY/10;
            }

            //label and solid lines
            stepGridX = GridStartPhysicalX;
            // The bound is inclusive, so a major tick is drawn at max too. The label for max comes
            // from the branch below, not from this iteration.
            while (stepGridX <= XMaxPhysical)
            {
                double xValueStep = GetXScreenFromPhysical(stepGridX);

                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Black);
                line.StrokeThickness = 1;
                line.X1 = xValueStep;
                line.X2 = xValueStep;
                line.Y1 = 0;
                line.Y2 = 10;
                _view.xAxisContainer.Children.Add(line);

                // Labels go only on steps below max, in three placements. The first is
                // left-aligned from its tick. The step whose next step reaches max is centred, and
                // an extra right-aligned label for the next step is added. The rest are centred.
                // For 0..100 with step 10: "0" starts at x = 0, "10" to "90" are centred, and
                // "100" ends at the screen position of 100.
                if(stepGridX < XMaxPhysical)
                {
                    Label xLabelStep = new Label();
                    xLabelStep.Content = stepGridX.ToString();
                    xLabelStep.Width = 40;
                    xLabelStep.FontSize = 11;
                    // Exact equality holds only on the first pass, since stepGridX starts as a
                    // copy of GridStartPhysicalX.
                    if (stepGridX == GridStartPhysicalX)
                    {
                        xLabelStep.SetValue(Canvas.LeftProperty, xValueStep);
                        xLabelStep.SetValue(Canvas.TopProperty, 10.0);
                        xLabelStep.HorizontalContentAlignment = HorizontalAlignment.Left;
                    }
                    else if(stepGridX + GridDeltaPhysicalX >= XMaxPhysical)
                    {
                        xLabelStep.SetValue(Canvas.LeftProperty, xValueStep - xLabelStep.Width / 2);
                        xLabelStep.SetValue(Canvas.TopProperty, 10.0);
                        xLabelStep.HorizontalContentAlignment = HorizontalAlignment.Center;
                        _view.xAxisContainer.Children.Add(xLabelStep);
                        
                        xLabelStep = new Label();
                        xLabelStep.Content = (stepGridX + GridDeltaPhysicalX).ToString();
                        xLabelStep.Width = 40;
                        xLabelStep.FontSize = 11;
                        xValueStep = GetXScreenFromPhysical(stepGridX + GridDeltaPhysicalX);
                        // Right edge of the extra label lines up with the screen position of the
                        // next step, so the text ends at max.
                        xLabelStep.SetValue(Canvas.LeftProperty, xValueStep - xLabelStep.Width);
                        xLabelStep.SetValue(Canvas.TopProperty, 10.0);
                        xLabelStep.HorizontalContentAlignment = HorizontalAlignment.Right;
                    }
                    else
                    {
                        xLabelStep.SetValue(Canvas.LeftProperty, xValueStep - xLabelStep.Width / 2);
                        xLabelStep.SetValue(Canvas.TopProperty, 10.0);
                        xLabelStep.HorizontalContentAlignment = HorizontalAlignment.Center;
                    }
                    _view.xAxisContainer.Children.Add(xLabelStep);
                }

                stepGridX = stepGridX + GridDeltaPhysicalX;
            }

            stepGridY = GridStartPhysicalY;
            while (stepGridY <= YMaxPhysical)
            {
                double yValueStep = GetYScreenFromPhysical(stepGridY);

                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Black);

                line.StrokeThickness = 1;
                line.X1 = _view.yAxisContainer.Width - 10;
                line.X2 = _view.yAxisContainer.Width;
                line.Y1 = yValueStep;
                line.Y2 = yValueStep;
                _view.yAxisContainer.Children.Add(line);

                // Same three-way scheme as the X labels. Each label is rotated -90° and only
                // Canvas.Top is set. Width and Height are both 40, so centring by Width/2 equals
                // centring by Height/2.
                if(stepGridY < YMaxPhysical)
                {
                    Label yLabelStep = new Label();
                    yLabelStep.Content = stepGridY.ToString();
                    yLabelStep.Height = 40;
                    yLabelStep.Width = 40;
                    yLabelStep.FontSize = 11;
                    if (stepGridY == GridStartPhysicalY)
                    {
                        // Top = y - 40 makes the first label's box end at its tick. With height
                        // 400, the "0" box spans 360..400.
                        yLabelStep.SetValue(Canvas.TopProperty, yValueStep - yLabelStep.Height);
                        yLabelStep.HorizontalContentAlignment = HorizontalAlignment.Left;
                        yLabelStep.VerticalContentAlignment = VerticalAlignment.Bottom;
                    }
                    else if (stepGridY + GridDeltaPhysicalY >= YMaxPhysical)
                    {
                        yLabelStep.SetValue(Canvas.TopProperty, yValueStep - yLabelStep.Width / 2);
                        yLabelStep.HorizontalContentAlignment = HorizontalAlignment.Center;
                        yLabelStep.VerticalContentAlignment = VerticalAlignment.Bottom;
                        RotateTransform rotateTransform3 = new RotateTransform(-90);
                        yLabelStep.LayoutTransform = rotateTransform3;
                        _view.yAxisContainer.Children.Add(yLabelStep);

                        yLabelStep = new Label();
                        yLabelStep.Content = (stepGridY + GridDeltaPhysicalY).ToString();
                        yLabelStep.Height = 40;
                        yLabelStep.Width = 40;
                        yLabelStep.FontSize = 11;
                        // The extra max label fills the 40-unit box above the current tick. With
                        // height 400, the tick for 90 is at y = 40, so the box spans 0..40 and
                        // reaches the top, where 100 lies.
                        yLabelStep.SetValue(Canvas.TopProperty, yValueStep - yLabelStep.Height);
                        yLabelStep.HorizontalContentAlignment = HorizontalAlignment.Right;
                        yLabelStep.VerticalContentAlignment = VerticalAlignment.Bottom;
                    }
                    else
                    {
                        yLabelStep.SetValue(Canvas.TopProperty, yValueStep - yLabelStep.Width / 2);
                        yLabelStep.HorizontalContentAlignment = HorizontalAlignment.Center;
                        yLabelStep.VerticalContentAlignment = VerticalAlignment.Bottom;
                    }
                    // Applies to whichever label the variable holds now. In the max branch that is
                    // the extra label, because the earlier label got its own rotation above.
                    RotateTransform rotateTransform2 = new RotateTransform(-90);
                    yLabelStep.LayoutTransform = rotateTransform2;
                    _view.yAxisContainer.Children.Add(yLabelStep);
                }

                
                stepGridY = stepGridY + GridDeltaPhysicalY;
            }
        }

        /// <summary>
        /// Adds one curve view per FunctionList entry, in list order, without clearing
        /// functionContainer. Callers that redraw clear it first.
        /// </summary>
        public void DrawFunctions()
        {
            foreach(DrvsN60GraphFunction oneFunction in FunctionList)
            {
                DrawFunctionCurve(oneFunction);
            }
        }

        /// <summary>
        /// Converts each physical point to screen coordinates and stores it in the curve view's
        /// GraphCurveViewModel. It sets the first converted point as StartPoint and the curve's
        /// colour as the brush. It needs at least one point and a non-null _currentFunction, which
        /// setView provides.
        /// </summary>
        public void DrawFunctionCurve(DrvsN60GraphFunction currentFunction)
        {
            GraphCurveView curve = new ParatiePlus.UI.View.GraphCurveView();
            (curve.DataContext as GraphCurveViewModel).Points = new PointCollection();
            foreach (Point onePoint in currentFunction.Points)
            {
                (curve.DataContext as GraphCurveViewModel).Points.Add(new Point(GetXScreenFromPhysical(onePoint.X), GetYScreenFromPhysical(onePoint.Y)));
            }

            (curve.DataContext as GraphCurveViewModel).StartPoint = new Point(GetXScreenFromPhysical(currentFunction.Points[0].X), GetYScreenFromPhysical(currentFunction.Points[0].Y));
            (curve.DataContext as GraphCurveViewModel).Brush = new SolidColorBrush(currentFunction.Color);
            
            // Only the highlighted curve gets thickness 3. The others keep whatever
            // GraphCurveViewModel sets by default.
            if(_currentFunction.Equals(currentFunction))
            {
                (curve.DataContext as GraphCurveViewModel).Thickness = 3;
            }
            _view.functionContainer.Children.Add(curve);
        }

        /// <summary>
        /// Sets the highlighted curve, then recomputes the marker and Dr from the stored N60 on the
        /// curve at functionIndex - 1. Callers pass a matching curve and index. An index outside
        /// 1..5 changes only the highlight. Case 1 keeps Dr rounded to two decimals and plots the
        /// unrounded value. Cases 2–5 plot the rounded value and keep Dr unrounded: curve 3 at N60
        /// = 10 gives Dr 46.312135 and plots 46.31.
        /// </summary>
        private void SetCurrentFunction(DrvsN60GraphFunction function, int functionIndex )
        {
            _currentFunction = function;
            double yValue;
            switch(functionIndex)
            {
                case 1:
                    TargetX = GetXScreenFromPhysical(N60.Value.Value);
                    yValue = GetYOnFunctionByValue(FunctionList[0], N60.Value.Value);
                    TargetY = GetYScreenFromPhysical(yValue);
                    Dr = new PhysicalPure(Math.Round(yValue, 2));
                    break;
                case 2:
                    TargetX = GetXScreenFromPhysical(N60.Value.Value);
                    yValue = GetYOnFunctionByValue(FunctionList[1], N60.Value.Value);
                    TargetY = GetYScreenFromPhysical(Math.Round(yValue, 2));
                    Dr = new PhysicalPure(yValue);
                    break;
                case 3:
                    TargetX = GetXScreenFromPhysical(N60.Value.Value);
                    yValue = GetYOnFunctionByValue(FunctionList[2], N60.Value.Value);
                    TargetY = GetYScreenFromPhysical(Math.Round(yValue, 2));
                    Dr = new PhysicalPure(yValue);
                    break;
                case 4:
                    TargetX = GetXScreenFromPhysical(N60.Value.Value);
                    yValue = GetYOnFunctionByValue(FunctionList[3], N60.Value.Value);
                    TargetY = GetYScreenFromPhysical(Math.Round(yValue, 2));
                    Dr = new PhysicalPure(yValue);
                    break;
                case 5:
                    TargetX = GetXScreenFromPhysical(N60.Value.Value);
                    yValue = GetYOnFunctionByValue(FunctionList[4], N60.Value.Value);
                    TargetY = GetYScreenFromPhysical(Math.Round(yValue, 2));
                    Dr = new PhysicalPure(yValue);
                    break;
            }
        }

        public RelayCommand Function1ButtonCommand
        {
            get
            {
                return _function1ButtonCommand
                    ?? (_function1ButtonCommand = new RelayCommand(ExecuteFunction1ButtonCommand));
            }
        }

        /// <summary>
        /// If the first flag reads false, it sets the flag and returns without redrawing or
        /// changing Dr. If it reads true, it clears the other four flags, empties
        /// functionContainer, switches to curve 1 and redraws. The clearing is needed because
        /// DrawFunctions only adds, so without it the previous curve views would stay under the new
        /// ones.
        /// </summary>
        private void ExecuteFunction1ButtonCommand()
        {
            logger.Debug("ExecuteFunction1ButtonCommand");
            if (!Function1ButtonChecked)
            {
                Function1ButtonChecked = true;
            }
            else
            {
                Function2ButtonChecked = false;
                Function3ButtonChecked = false;
                Function4ButtonChecked = false;
                Function5ButtonChecked = false;
                _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
                SetCurrentFunction(FunctionList[0], 1);
                DrawFunctions();
            }

        }

        public RelayCommand Function2ButtonCommand
        {
            get
            {
                return _function2ButtonCommand
                    ?? (_function2ButtonCommand = new RelayCommand(ExecuteFunction2ButtonCommand));
            }
        }

        /// <summary>
        /// Same sequence as the first handler, for curve 2 at list index 1.
        /// </summary>
        private void ExecuteFunction2ButtonCommand()
        {
            logger.Debug("ExecuteFunction2ButtonCommand");
            if (!Function2ButtonChecked)
            {
                Function2ButtonChecked = true;
            }
            else
            {
                Function1ButtonChecked = false;
                Function3ButtonChecked = false;
                Function4ButtonChecked = false;
                Function5ButtonChecked = false;
                _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
                SetCurrentFunction(FunctionList[1], 2);
                DrawFunctions();
            }
        }

        public RelayCommand Function3ButtonCommand
        {
            get
            {
                return _function3ButtonCommand
                    ?? (_function3ButtonCommand = new RelayCommand(ExecuteFunction3ButtonCommand));
            }
        }

        /// <summary>
        /// Same sequence as the first handler, for curve 3 at list index 2.
        /// </summary>
        private void ExecuteFunction3ButtonCommand()
        {
            logger.Debug("ExecuteFunction3ButtonCommand");
            if (!Function3ButtonChecked)
            {
                Function3ButtonChecked = true;
            }
            else
            {
                Function2ButtonChecked = false;
                Function1ButtonChecked = false;
                Function4ButtonChecked = false;
                Function5ButtonChecked = false;
                _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
                SetCurrentFunction(FunctionList[2], 3);
                DrawFunctions();
            }
        }

        public RelayCommand Function4ButtonCommand
        {
            get
            {
                return _function4ButtonCommand
                    ?? (_function4ButtonCommand = new RelayCommand(ExecuteFunction4ButtonCommand));
            }
        }

        /// <summary>
        /// Same sequence as the first handler, for curve 4 at list index 3.
        /// </summary>
        private void ExecuteFunction4ButtonCommand()
        {
            logger.Debug("ExecuteFunction4ButtonCommand");
            if (!Function4ButtonChecked)
            {
                Function4ButtonChecked = true;
            }
            else
            {
                Function2ButtonChecked = false;
                Function3ButtonChecked = false;
                Function1ButtonChecked = false;
                Function5ButtonChecked = false;
                _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
                SetCurrentFunction(FunctionList[3], 4);
                DrawFunctions();
            }
        }

        public RelayCommand Function5ButtonCommand
        {
            get
            {
                return _function5ButtonCommand
                    ?? (_function5ButtonCommand = new RelayCommand(ExecuteFunction5ButtonCommand));
            }
        }

        /// <summary>
        /// Same sequence as the first handler, for curve 5 at list index 4.
        /// </summary>
        private void ExecuteFunction5ButtonCommand()
        {
            logger.Debug("ExecuteFunction5ButtonCommand");
            if (!Function5ButtonChecked)
            {
                Function5ButtonChecked = true;
            }
            else
            {
                Function2ButtonChecked = false;
                Function3ButtonChecked = false;
                Function1ButtonChecked = false;
                Function4ButtonChecked = false;
                _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
                SetCurrentFunction(FunctionList[4], 5);
                DrawFunctions();
            }
        }

        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand
                    ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }

        /// <summary>
        /// Hands the current Dr to the callback and only then closes the view.
        /// SetDrCalculatedCallBack must have run first.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            
            _drCalculatedCallBack.Invoke(Dr);
            _view.Close();
        }

        /// <summary>
        /// Stores the receiver of Dr; a later call replaces an earlier one.
        /// </summary>
        public void SetDrCalculatedCallBack(Action<PhysicalPure> callback)
        {
            _drCalculatedCallBack = callback;
        }

        private void EventsRegistration()
        {
            // WeakReferenceMessenger holds recipients weakly, so this registration alone does not
            // keep the view model alive. The lambda forwards each message to
            // GraphFunctionEventHandler.
            WeakReferenceMessenger.Default.Register<
                Event.Event<GraphFunction>>(this, (recipient, e) =>
                GraphFunctionEventHandler(recipient, e));
            
        }

        private void GraphFunctionEventHandler(object recipient, Event.Event<GraphFunction> e)
        {
        }
    }
}
