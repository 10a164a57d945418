/*
 * Lets the user pick one of four fixed piecewise-linear curves that map a wall height H (0 to 50
 * on the X axis) to a coefficient α (0 to 1.2 on the Y axis), and hands back α read off the chosen
 * curve at a given height. The constructor sets the axis ranges and builds the curves, then
 * setView attaches the view, places a target marker on the first curve and draws grid, axes and
 * curves onto the view's canvases. The four button commands switch the selected curve, recompute α
 * and the marker, and redraw every curve. The OK command passes α to a callback and closes the
 * view. Every screen/physical conversion reads the view's main container size, so setView must run
 * before anything that draws or converts.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Input;
using log4net;
using ParatiePlusLocalization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model.PhysicalQuantities;
using Line = System.Windows.Shapes.Line;
using Point = System.Windows.Point;
using Monitor = System.Threading.Monitor;
using Binding = System.Windows.Data.Binding;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// This class contains properties that a View can data bind to.
    /// </summary>
    public class AlfaCorrelationGraphViewModel : MvvmlightCompatViewModel
    {
        #region attributes

        private static readonly ILog logger = LogManager.GetLogger(typeof(AlfaCorrelationGraphViewModel));

        /// <summary>
        /// Half-size, in screen pixels, of the target marker; the L/R and U/D edge properties sit
        /// this far either side of the marker center, giving a marker 10 pixels across.
        /// </summary>
        private const double TARGET_RADIUS = 5;

        /// <summary>
        /// View.
        /// </summary>
        private AlfaCorrelationGraphView _view;
        /// <summary>
        /// Curve currently selected: DrawFunctionCurve draws it thicker. It is null until setView
        /// or SetCurrentFunction assigns it.
        /// </summary>
        private AlfaCorrelationGraphFunction _currentFunction;
        /// <summary>
        /// Physical axis ranges. GetXScreenFromPhysical and GetYScreenFromPhysical stretch these
        /// ranges linearly over the main container's Width and Height.
        /// </summary>
        private double XMaxPhysical;
        private double XMinPhysical;
        private double YMaxPhysical;
        private double YMinPhysical;
        /// <summary>
        /// First grid line position and spacing in physical units. DrawAxis puts minor ticks at a
        /// tenth of each spacing.
        /// </summary>
        private double GridStartPhysicalX;
        private double GridDeltaPhysicalX = 1;
        private double GridStartPhysicalY;
        private double GridDeltaPhysicalY = 1;
        /// <summary>
        /// The curves in button order: index 0 belongs to Function1 and index 3 to Function4.
        /// SetCurrentFunction and the commands rely on this order.
        /// </summary>
        private List<AlfaCorrelationGraphFunction> FunctionList;

        /// <summary>
        /// The <see cref="WallHeight" /> property's name.
        /// </summary>
        public const string WallHeightPropertyName = "WallHeight";

        private PhysicalLength _wallHeight = new PhysicalLength();

        /// <summary>
        /// The <see cref="Alfa" /> property's name.
        /// </summary>
        public const string AlfaPropertyName = "Alfa";

        /// <summary>
        /// Coefficient read from the selected curve at WallHeight, rounded to two decimals; it is
        /// the value handed to the callback on OK.
        /// </summary>
        private PhysicalPure _alfa = new PhysicalPure();

        /// <summary>
        /// The <see cref="Function1ButtonChecked" /> property's name.
        /// </summary>
        public const string Function1ButtonCheckedPropertyName = "Function1ButtonChecked";

        /// <summary>
        /// Selection flags for the four curve buttons; the command handlers keep exactly one of
        /// them true once a selection has been processed.
        /// </summary>
        private bool _function1ButtonChecked = false;

        /// <summary>
        /// The <see cref="Function2ButtonChecked" /> property's name.
        /// </summary>
        public const string Function2ButtonCheckedPropertyName = "Function2ButtonChecked";

        private bool _function2ButtonChecked = false;

        /// <summary>
        /// The <see cref="Function3ButtonChecked" /> property's name.
        /// </summary>
        public const string Function3ButtonCheckedPropertyName = "Function3ButtonChecked";

        private bool _function3ButtonChecked = false;

        /// <summary>
        /// The <see cref="Function4ButtonChecked" /> property's name.
        /// </summary>
        public const string Function4ButtonCheckedPropertyName = "Function4ButtonChecked";

        private bool _function4ButtonChecked = false;

        /// <summary>
        /// The <see cref="TargetX" /> property's name.
        /// </summary>
        public const string TargetXPropertyName = "TargetX";

        /// <summary>
        /// Target marker center in screen pixels, measured from the main container's top-left
        /// corner.
        /// </summary>
        private double _targetX;

        /// <summary>
        /// The <see cref="TargetY" /> property's name.
        /// </summary>
        public const string TargetYPropertyName = "TargetY";

        private double _targetY;

        /// <summary>
        /// The <see cref="TargetXL" /> property's name.
        /// </summary>
        public const string TargetXLPropertyName = "TargetXL";

        /// <summary>
        /// Left/right and upper/lower edges of the target marker, kept TARGET_RADIUS from
        /// TargetX/TargetY by their setters.
        /// </summary>
        private double _targetXL;

        /// <summary>
        /// The <see cref="TargetXR" /> property's name.
        /// </summary>
        public const string TargetXRPropertyName = "TargetXR";

        private double _targetXR;

        /// <summary>
        /// The <see cref="TargetYU" /> property's name.
        /// </summary>
        public const string TargetYUPropertyName = "TargetYU";

        private double _targetYU;

        /// <summary>
        /// The <see cref="TargetYD" /> property's name.
        /// </summary>
        public const string TargetYDPropertyName = "TargetYD";

        private double _targetYD;

        /// <summary>
        /// The <see cref="XAxisLabel" /> property's name.
        /// </summary>
        public const string XAxisLabelPropertyName = "XAxisLabel";

        private string _xAxisLabel = "";

        /// <summary>
        /// The <see cref="YAxisLabel" /> property's name.
        /// </summary>
        public const string YAxisLabelPropertyName = "YAxisLabel";

        private string _yAxisLabel = "";

        /// <summary>
        /// The <see cref="GraphTitle" /> property's name.
        /// </summary>
        public const string GraphTitlePropertyName = "GraphTitle";

        private string _graphTitle = "";

        /// <summary>
        /// The <see cref="ArrowColor" /> property's name.
        /// </summary>
        public const string ArrowColorPropertyName = "ArrowColor";

        private Color _arrowColor = Colors.DarkGray;

        /// <summary>
        /// The <see cref="ArrowBrush" /> property's name.
        /// </summary>
        public const string ArrowBrushPropertyName = "ArrowBrush";

        private SolidColorBrush _arrowBrush = new SolidColorBrush(Colors.DarkGray);

        /// <summary>
        /// The <see cref="TargetXPhysical" /> property's name.
        /// </summary>
        public const string TargetXPhysicalPropertyName = "TargetXPhysical";

        /// <summary>
        /// Marker X converted back to physical units; stays 0 while no view with a nonzero width is
        /// attached.
        /// </summary>
        private double _targetXPhysical;

        /// <summary>
        /// The <see cref="UomX" /> property's name.
        /// </summary>
        public const string UomXPropertyName = "UomX";

        private string _uomX = "uom";

        /// <summary>
        /// The <see cref="MouseHoldVisibility" /> property's name.
        /// </summary>
        public const string MouseHoldVisibilityPropertyName = "MouseHoldVisibility";

        private System.Windows.Visibility _mouseHoldVisibility = Visibility.Hidden;

        /// <summary>
        /// The <see cref="MouseFreeVisibility" /> property's name.
        /// </summary>
        public const string MouseFreeVisibilityPropertyName = "MouseFreeVisibility";

        private System.Windows.Visibility _mouseFreeVisibility = Visibility.Hidden;

        /// <summary>
        /// Commands are created on the first read of their property and then reused.
        /// </summary>
        private RelayCommand _function1ButtonCommand;
        private RelayCommand _function2ButtonCommand;
        private RelayCommand _function3ButtonCommand;
        private RelayCommand _function4ButtonCommand;
        private RelayCommand _okCommand;
        /// <summary>
        /// Receives Alfa when OK is executed; it must be set through SetAlfaCalculatedCallBack
        /// before OK runs, since it is invoked without a null check.
        /// </summary>
        private Action<PhysicalPure> _alfaCalculatedCallBack;

        #endregion

        #region constructors-destructors

        /// <summary>
        /// Only sets up data; nothing is drawn here because no view exists yet. Drawing happens in
        /// setView.
        /// </summary>
        public AlfaCorrelationGraphViewModel()
        {
            GraphTitle = AlphaCorrelationGraphRes.GraphTitle;
            XAxisLabel = "H (m)";
            YAxisLabel = "α";
            // Placeholder marker position. Because _view is still null, the TargetX setter's
            // GetXPhysicalFromScreen call hits its guard and TargetXPhysical becomes 0.
            TargetX = 300;
            TargetY = 100;
            // X spans 0 to 50 with grid lines every 10; Y spans 0 to 1.2 with grid lines every
            // 0.2.
            XMinPhysical = 0;
            XMaxPhysical = 50;
            YMinPhysical = 0;
            YMaxPhysical = 1.2;
            GridStartPhysicalX = 0;
            GridDeltaPhysicalX = 10;
            GridStartPhysicalY = 0;
            GridDeltaPhysicalY = 0.2;

            #region Initialize function points
            // Each curve is a list of (H, α) vertices in ascending X order, and
            // GetYOnFunctionByValue interpolates linearly between them. Curve D holds α = 1 up to
            // H = 4.12, falls to 0.3 at H = 20, then stays at 0.3.
            AlfaCorrelationGraphFunction function1 = new AlfaCorrelationGraphFunction();
            function1.Name = "D";
            function1.Color = Colors.Crimson;
            function1.Uom = string.Empty;
            function1.Points = new PointCollection();
            function1.Points.Add(new Point(0, 1));
            function1.Points.Add(new Point(4.12, 1));
            function1.Points.Add(new Point(20, 0.3));
            function1.Points.Add(new Point(50, 0.3));
            AlfaCorrelationGraphFunction function2 = new AlfaCorrelationGraphFunction();
            function2.Name = "C";
            function2.Color = Colors.SteelBlue;
            function2.Uom = string.Empty;
            function2.Points = new PointCollection();
            function2.Points.Add(new Point(0, 1));
            function2.Points.Add(new Point(8.24, 1));
            function2.Points.Add(new Point(40, 0.3));
            function2.Points.Add(new Point(50, 0.3));
            AlfaCorrelationGraphFunction function3 = new AlfaCorrelationGraphFunction();
            function3.Name = "B";
            function3.Color = Colors.LightGreen;
            function3.Uom = string.Empty;
            function3.Points = new PointCollection();
            function3.Points.Add(new Point(0, 1));
            function3.Points.Add(new Point(16.76, 1));
            function3.Points.Add(new Point(50, 0.64));
            // Curve A is flat at α = 1 over the whole range, so every height yields 1.
            AlfaCorrelationGraphFunction function4 = new AlfaCorrelationGraphFunction();
            function4.Name = "A";
            function4.Color = Colors.Chocolate;
            function4.Uom = string.Empty;
            function4.Points = new PointCollection();
            function4.Points.Add(new Point(0, 1));
            function4.Points.Add(new Point(50, 1));
            // Add order fixes the button mapping: D, C, B and A are buttons 1, 2, 3 and 4.
            FunctionList = new List<AlfaCorrelationGraphFunction>();
            FunctionList.Add(function1);
            FunctionList.Add(function2);
            FunctionList.Add(function3);
            FunctionList.Add(function4);
            #endregion

            // Subscribes to the messenger once, at construction.
            EventsRegistration();
        }

        /// <summary>
        /// Must be called once, after construction and before any command runs, because every
        /// conversion and drawing method dereferences _view. The wallHeight argument becomes the X
        /// at which α is read. Example with a 500×300 main container and wallHeight 10 on curve D:
        /// TargetX = 10·500/50 = 100. Interpolation gives y = 1 + 5.88·(−0.7)/15.88 ≈ 0.741, so
        /// TargetY = 300 − 0.741·300/1.2 ≈ 115 and Alfa = 0.74.
        /// </summary>
        public void setView(AlfaCorrelationGraphView View, double wallHeight) {
            // Assigned first, because the conversions below read the container size from the view.
            this._view = View;
            this.WallHeight = new PhysicalLength(wallHeight);
            // The first curve starts selected. This must be set before DrawFunctions, which
            // compares every curve against _currentFunction.
            this._currentFunction = this.FunctionList[0];
            this.TargetX = this.GetXScreenFromPhysical(wallHeight);
            // α is interpolated from the unrounded height, and only the stored Alfa is rounded to
            // two decimals.
            var y = this.GetYOnFunctionByValue(this.FunctionList[0], wallHeight);
            this.TargetY = this.GetYScreenFromPhysical(y);
            this.Alfa = new PhysicalPure(Math.Round(y,2));
            // Marks button 1 as selected to match _currentFunction without running its command.
            this.Function1ButtonChecked = true;
            // Grid and axis lines are added to their canvases only here, once. The curve canvas is
            // the only one that is cleared and redrawn later.
            this.DrawGrid();
            this.DrawAxis();
            this.DrawFunctions();
        }

        #endregion

        #region properties

        public PhysicalLength WallHeight
        {
            get
            {
                return _wallHeight;
            }
            set
            {
                Set(WallHeightPropertyName, ref _wallHeight, value);
            }
        }

        public PhysicalPure Alfa
        {
            get
            {
                return _alfa;
            }
            set
            {
                Set(AlfaPropertyName, ref _alfa, value);
            }
        }

        public bool Function1ButtonChecked
        {
            get
            {
                return _function1ButtonChecked;
            }
            set
            {
                Set(Function1ButtonCheckedPropertyName, ref _function1ButtonChecked, value);
            }
        }

        public bool Function2ButtonChecked
        {
            get
            {
                return _function2ButtonChecked;
            }
            set
            {
                Set(Function2ButtonCheckedPropertyName, ref _function2ButtonChecked, value);
            }
        }

        public bool Function3ButtonChecked
        {
            get
            {
                return _function3ButtonChecked;
            }
            set
            {
                Set(Function3ButtonCheckedPropertyName, ref _function3ButtonChecked, value);
            }
        }

        public bool Function4ButtonChecked
        {
            get
            {
                return _function4ButtonChecked;
            }
            set
            {
                Set(Function4ButtonCheckedPropertyName, ref _function4ButtonChecked, value);
            }
        }

        /// <summary>
        /// Marker center X in screen pixels. Assigning it also moves the marker's left/right edges
        /// and recomputes the physical X.
        /// </summary>
        public double TargetX
        {
            get
            {
                return _targetX;
            }
            set
            {
                Set(TargetXPropertyName, ref _targetX, value, true);
                // Example: TargetX = 100 gives TargetXL = 95 and TargetXR = 105.
                TargetXL = TargetX - TARGET_RADIUS;
                TargetXR = TargetX + TARGET_RADIUS;
                // Uses the inverse conversion, so with a 500-pixel container TargetX = 100 gives
                // TargetXPhysical = 10.
                TargetXPhysical = GetXPhysicalFromScreen(TargetX);
            }
        }

        /// <summary>
        /// Marker center Y in screen pixels, where larger values are lower on screen. Assigning it
        /// also moves the upper and lower edges.
        /// </summary>
        public double TargetY
        {
            get
            {
                return _targetY;
            }
            set
            {
                Set(TargetYPropertyName, ref _targetY, value, true);
                TargetYU = TargetY - TARGET_RADIUS;
                TargetYD = TargetY + TARGET_RADIUS;
            }
        }

        public double TargetXL
        {
            get
            {
                return _targetXL;
            }
            set
            {
                Set(TargetXLPropertyName, ref _targetXL, value, true);
            }
        }

        public double TargetXR
        {
            get
            {
                return _targetXR;
            }
            set
            {
                Set(TargetXRPropertyName, ref _targetXR, value, true);
            }
        }

        public double TargetYU
        {
            get
            {
                return _targetYU;
            }
            set
            {
                Set(TargetYUPropertyName, ref _targetYU, value, true);
            }
        }

        public double TargetYD
        {
            get
            {
                return _targetYD;
            }
            set
            {
                Set(TargetYDPropertyName, ref _targetYD, value, true);
            }
        }

        public string XAxisLabel
        {
            get
            {
                return _xAxisLabel;
            }
            set
            {
                Set(XAxisLabelPropertyName, ref _xAxisLabel, value, true);
            }
        }

        public string YAxisLabel
        {
            get
            {
                return _yAxisLabel;
            }
            set
            {
                Set(YAxisLabelPropertyName, ref _yAxisLabel, value, true);
            }
        }

        public string GraphTitle
        {
            get
            {
                return _graphTitle;
            }
            set
            {
                Set(GraphTitlePropertyName, ref _graphTitle, value, true);
            }
        }

        /// <summary>
        /// Setting the color replaces ArrowBrush with a new brush of that color, so views bound to
        /// either property stay consistent.
        /// </summary>
        public Color ArrowColor
        {
            get
            {
                return _arrowColor;
            }
            set
            {
                Set(ArrowColorPropertyName, ref _arrowColor, value, true);
                ArrowBrush = new SolidColorBrush(ArrowColor);
            }
        }

        public SolidColorBrush ArrowBrush
        {
            get
            {
                return _arrowBrush;
            }
            set
            {
                Set(ArrowBrushPropertyName, ref _arrowBrush, value, true);
            }
        }

        public double TargetXPhysical
        {
            get
            {
                return _targetXPhysical;
            }
            set
            {
                Set(TargetXPhysicalPropertyName, ref _targetXPhysical, value, true);
            }
        }

        public string UomX
        {
            get
            {
                return _uomX;
            }
            set
            {
                Set(UomXPropertyName, ref _uomX, value, true);
            }
        }

        public System.Windows.Visibility MouseHoldVisibility
        {
            get
            {
                return _mouseHoldVisibility;
            }
            set
            {
                Set(MouseHoldVisibilityPropertyName, ref _mouseHoldVisibility, value, true);
            }
        }

        public System.Windows.Visibility MouseFreeVisibility
        {
            get
            {
                return _mouseFreeVisibility;
            }
            set
            {
                Set(MouseFreeVisibilityPropertyName, ref _mouseFreeVisibility, value, true);
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Returns the curve's value at xvalue by linear interpolation between neighbouring
        /// vertices. Below or at the first vertex it returns the first Y, and beyond the last
        /// vertex it returns the last Y. With fewer than two vertices, or null Points, it returns
        /// 0. Example on curve B at x = 30: the segment (16.76, 1)–(50, 0.64) gives 1 +
        /// 13.24·(−0.36)/33.24 ≈ 0.857.
        /// </summary>
        public double GetYOnFunctionByValue(AlfaCorrelationGraphFunction function, double xvalue)
        {
            double yvalue = 0;
            double x = xvalue;
            // A single vertex cannot form a segment, so such a curve falls through to the default
            // 0.
            if (function.Points != null && function.Points.Count > 1)
            {
                // x equal to the first vertex's X is handled here, because the segment test below
                // excludes each segment's left end.
                if (x <= function.Points[0].X)
                {
                    yvalue = function.Points[0].Y;
                }
                else if (x > function.Points[function.Points.Count - 1].X)
                {
                    yvalue = function.Points[function.Points.Count - 1].Y;
                }
                else
                {
                    // The loop does not stop at the first match. If segments overlap in X, the
                    // last matching segment determines the result.
                    for (int i = 0; i < function.Points.Count - 1; i++)
                    {
                        double x1 = function.Points[i].X;
                        double x2 = function.Points[i + 1].X;
                        double y1 = function.Points[i].Y;
                        double y2 = function.Points[i + 1].Y;
                        // Half-open interval (x1, x2], so a vertex shared by two segments belongs
                        // to the left segment, and both give the same Y there anyway.
                        if (x > x1 && x <= x2)
                        {
                            double deltaX = x2 - x1;
                            // Segments narrower than 0.0001, including vertical jumps with equal
                            // X, yield 0 instead of dividing by a near-zero width.
                            if (deltaX < 0.0001)
                            {
                                yvalue = 0;
                            }
                            else
                            {
                                double deltaY = y2 - y1;
                                // Straight-line interpolation, e.g. x halfway between x1 and x2
                                // gives the midpoint of y1 and y2.
                                yvalue = y1 + (x - x1) * deltaY / deltaX;
                            }
                        }
                    }
                }
            }
            // Returns 0 for any x not covered by a branch above, such as NaN.
            return yvalue;
        }

        /// <summary>
        /// Maps a physical X linearly onto 0..Width of the main container: XMinPhysical goes to 0
        /// and XMaxPhysical to Width. Example: 10 with Width 500 gives 100. It needs _view set.
        /// </summary>
        public double GetXScreenFromPhysical(double value)
        {
            return ((value - XMinPhysical)) * _view.mainContainer.Width / (XMaxPhysical - XMinPhysical);
        }

        /// <summary>
        /// Maps a physical Y onto the container's height with the axis flipped, because screen Y
        /// grows downward: YMinPhysical goes to Height and YMaxPhysical to 0. Example: 0.6 with
        /// Height 300 gives 300 − 150 = 150.
        /// </summary>
        public double GetYScreenFromPhysical(double value)
        {
            return  (_view.mainContainer.Height) - ((value - YMinPhysical)) * _view.mainContainer.Height / (YMaxPhysical - YMinPhysical);
        }

        /// <summary>
        /// Inverse of GetXScreenFromPhysical. It returns 0 when no view is attached or the width is
        /// 0; that is the case during construction, when the TargetX setter calls it.
        /// </summary>
        public double GetXPhysicalFromScreen(double value)
        {
            if (_view == null || _view.mainContainer == null || _view.mainContainer.Width == 0)
                return 0;
            return XMinPhysical + value * (XMaxPhysical-XMinPhysical) / _view.mainContainer.Width;
        }

        /// <summary>
        /// Inverse of GetYScreenFromPhysical (e.g. 150 pixels with Height 300 gives 0.6). It has no
        /// guard, so it needs an attached view with a nonzero height.
        /// </summary>
        public double GetYPhysicalFromScreen(double value)
        {
            return YMaxPhysical - value * (YMaxPhysical - YMinPhysical)/ _view.mainContainer.Height;
        }

        /// <summary>
        /// Adds light grid lines to the view's grid canvas, spanning the main container's full
        /// height or width. Each call appends new lines, and nothing removes earlier ones, so it is
        /// meant to run once.
        /// </summary>
        public void DrawGrid()
        {
            #region vertical lines
            double graduation = GridStartPhysicalX;
            // The bound is strict, so no line is drawn at the maximum itself. With 0 to 50 in
            // steps of 10, lines go at 0, 10, 20, 30 and 40.
            while (graduation < XMaxPhysical)
            {
                double X = GetXScreenFromPhysical(graduation);
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Tan);
                line.StrokeThickness = 1;
                line.X1 = X;
                line.X2 = X;
                line.Y1 = 0;
                line.Y2 = _view.mainContainer.Height;
                _view.gridContainer.Children.Add(line);
                graduation += GridDeltaPhysicalX;
            }
            #endregion

            #region horizontal lines
            graduation = GridStartPhysicalY;
            // Same pattern along Y: lines from the start while below YMaxPhysical, stepping by the
            // accumulated delta.
            while (graduation < YMaxPhysical)
            {
                double Y = GetYScreenFromPhysical(graduation);
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Tan);
                line.StrokeThickness = 1;
                line.X1 = 0;
                line.X2 = _view.mainContainer.Width;
                line.Y1 = Y;
                line.Y2 = Y;
                _view.gridContainer.Children.Add(line);
                graduation += GridDeltaPhysicalY;
            }
            #endregion
        }

        /// <summary>
        /// Draws the axis scales on the X and Y axis canvases: short minor ticks every tenth of a
        /// grid step, longer major ticks at each grid step, and rotated or aligned number labels.
        /// Like DrawGrid, it only appends.
        /// </summary>
        public void DrawAxis()
        {
            #region horizontal lines
            // Minor X ticks are 5 pixels long, every 1 unit for a grid step of 10, from 0 up to
            // but not including 50.
            double graduation = GridStartPhysicalX;
            while (graduation < XMaxPhysical)
            {
                double X = GetXScreenFromPhysical(graduation);
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Black);
                line.StrokeThickness = 1;
                line.X1 = X;
                line.X2 = X;
                line.Y1 = 0;
                line.Y2 = 5;
                _view.xAxisContainer.Children.Add(line);
                graduation += GridDeltaPhysicalX / 10;
            }
            #endregion

            #region vertical lines
            graduation = GridStartPhysicalY;
            while (graduation < YMaxPhysical)
            {
                double Y = GetYScreenFromPhysical(graduation);
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Black);
                line.StrokeThickness = 1;
                // Y ticks hang from the right edge of the Y axis canvas, so they meet the plot
                // area.
                line.X1 = _view.yAxisContainer.Width - 5;
                line.X2 = _view.yAxisContainer.Width;
                line.Y1 = Y;
                line.Y2 = Y;
                _view.yAxisContainer.Children.Add(line);
                graduation += GridDeltaPhysicalY / 10;
            }
            #endregion

            #region horizontal labels
            graduation = GridStartPhysicalX;
            // Major ticks use <=, so unlike the grid they include a tick at the maximum, e.g. 0,
            // 10, …, 50. The maximum gets a tick but no label of its own from this branch.
            while (graduation <= XMaxPhysical)
            {
                double X = GetXScreenFromPhysical(graduation);
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Black);
                line.StrokeThickness = 1;
                line.X1 = X;
                line.X2 = X;
                line.Y1 = 0;
                line.Y2 = 10;
                _view.xAxisContainer.Children.Add(line);
                // Labels are 40 pixels wide. The first label starts at its tick and is
                // left-aligned, so it does not spill left of the axis. Inner labels are centered
                // on their tick.
                if (graduation < XMaxPhysical)
                {
                    Label label = new Label();
                    label.Content = graduation.ToString();
                    label.Width = 40;
                    label.FontSize = 11;
                    if (graduation == GridStartPhysicalX)
                    {
                        Canvas.SetLeft(label, X);
                        Canvas.SetTop(label, 10);
                        label.HorizontalContentAlignment = HorizontalAlignment.Left;
                    }
                    else if (graduation + GridDeltaPhysicalX >= XMaxPhysical)
                    {
                        // Last graduation before the maximum (40 when the step is 10 and the
                        // maximum is 50): its own label is added centered, then a second label for
                        // the next value (50) is built.
                        Canvas.SetLeft(label, X - label.Width / 2);
                        Canvas.SetTop(label, 10);
                        label.HorizontalContentAlignment = HorizontalAlignment.Center;
                        _view.xAxisContainer.Children.Add(label);

                        label = new Label();
                        label.Content = (graduation + GridDeltaPhysicalX).ToString();
                        label.Width = 40;
                        label.FontSize = 11;
                        X = GetXScreenFromPhysical(graduation + GridDeltaPhysicalX);
                        // The label for the end value is placed to finish exactly at its tick and
                        // is right-aligned, so it stays inside the axis width.
                        Canvas.SetLeft(label, X - label.Width);
                        Canvas.SetTop(label, 10);
                        label.HorizontalContentAlignment = HorizontalAlignment.Right;
                    }
                    else
                    {
                        Canvas.SetLeft(label, X - label.Width / 2);
                        Canvas.SetTop(label, 10);
                        label.HorizontalContentAlignment = HorizontalAlignment.Center;
                    }
                    // Adds the label prepared in whichever branch ran; in the last-step branch,
                    // that is the end-value label.
                    _view.xAxisContainer.Children.Add(label);
                }
                graduation += GridDeltaPhysicalX;
            }
            #endregion

            #region vertical labels
            {
                double graduationY = GridStartPhysicalY;
                // Y labels follow the X scheme but are rotated −90° with a LayoutTransform. Their
                // 40-pixel width then runs vertically, so Y − Width/2 centers a label on its tick.
                while (graduationY <= YMaxPhysical)
                {
                    double Y = GetYScreenFromPhysical(graduationY);
                    Line line = new Line();
                    line.Stroke = new SolidColorBrush(Colors.Black);
                    line.StrokeThickness = 1;
                    line.X1 = _view.yAxisContainer.Width - 10;
                    line.X2 = _view.yAxisContainer.Width;
                    line.Y1 = Y;
                    line.Y2 = Y;
                    _view.yAxisContainer.Children.Add(line);
                    if (graduationY < YMaxPhysical)
                    {
                        Label label = new Label();
                        label.Content = graduationY.ToString();
                        label.Height = 40;
                        label.Width = 40;
                        label.FontSize = 11;
                        if (graduationY == GridStartPhysicalY)
                        {
                            // The bottom label is placed wholly above its tick, so it does not
                            // extend below the plot.
                            Canvas.SetTop(label, Y - label.Height);
                            label.HorizontalContentAlignment = HorizontalAlignment.Left;
                            label.VerticalContentAlignment = VerticalAlignment.Bottom;
                        }
                        else if (graduationY + GridDeltaPhysicalY >= YMaxPhysical)
                        {
                            Canvas.SetTop(label, Y - label.Width / 2);
                            label.HorizontalContentAlignment = HorizontalAlignment.Center;
                            label.VerticalContentAlignment = VerticalAlignment.Bottom;
                            RotateTransform rotateTransform = new RotateTransform(-90);
                            label.LayoutTransform = rotateTransform;
                            _view.yAxisContainer.Children.Add(label);

                            // The label for the top value is pinned to the top of the Y axis
                            // canvas with Canvas.SetTop(0), and not placed at its computed Y.
                            label = new Label();
                            label.Content = (graduationY + GridDeltaPhysicalY).ToString();
                            label.Height = 40;
                            label.Width = 40;
                            label.FontSize = 11;
                            Canvas.SetTop(label, 0);
                            label.HorizontalContentAlignment = HorizontalAlignment.Right;
                            label.VerticalContentAlignment = VerticalAlignment.Bottom;
                        }
                        else
                        {
                            Canvas.SetTop(label, Y - label.Width / 2);
                            label.HorizontalContentAlignment = HorizontalAlignment.Center;
                            label.VerticalContentAlignment = VerticalAlignment.Bottom;
                        }
                        // Every Y label reaching here, including the top-value one, gets the
                        // rotation before being added.
                        RotateTransform rotateTransform2 = new RotateTransform(-90);
                        label.LayoutTransform = rotateTransform2;
                        _view.yAxisContainer.Children.Add(label);
                    }
                    graduationY += GridDeltaPhysicalY;
                }
            }
            #endregion
        }

        /// <summary>
        /// Draws every curve, in FunctionList order, onto the function canvas. It does not clear
        /// the canvas first; callers remove old curves themselves.
        /// </summary>
        public void DrawFunctions()
        {
            foreach (AlfaCorrelationGraphFunction fun in FunctionList)
            {
                DrawFunctionCurve(fun);
            }
        }

        /// <summary>
        /// Builds a GraphCurveView for one curve, filling its GraphCurveViewModel with the vertices
        /// converted to screen pixels, a start point at the first vertex, and the curve's color.
        /// The curve equal to _currentFunction is drawn 3 thick. The curve needs at least one
        /// vertex, and _currentFunction must be set.
        /// </summary>
        public void DrawFunctionCurve(AlfaCorrelationGraphFunction currentFunction)
        {
            var DrawFunctionCurve = new UI.View.GraphCurveView();
            (DrawFunctionCurve.DataContext as GraphCurveViewModel).Points = new PointCollection();
            // Each physical vertex is converted through the same mapping used for the marker, so
            // the marker lands on the drawn line.
            foreach (Point point in currentFunction.Points)
            {
                (DrawFunctionCurve.DataContext as GraphCurveViewModel).Points.Add(new Point(GetXScreenFromPhysical(point.X), GetYScreenFromPhysical(point.Y)));
            }
            (DrawFunctionCurve.DataContext as GraphCurveViewModel).StartPoint = new Point(GetXScreenFromPhysical(currentFunction.Points[0].X), GetYScreenFromPhysical(currentFunction.Points[0].Y));
            (DrawFunctionCurve.DataContext as GraphCurveViewModel).Brush = new SolidColorBrush(currentFunction.Color);
            if (_currentFunction.Equals(currentFunction))
                (DrawFunctionCurve.DataContext as GraphCurveViewModel).Thickness = 3;
            // Each call adds one more child to the function canvas.
            _view.functionContainer.Children.Add(DrawFunctionCurve);
        }

        /// <summary>
        /// Selects a curve and moves the marker and Alfa to that curve's value at WallHeight. The
        /// 1-based functionIndex picks FunctionList[functionIndex − 1] for the calculation, so
        /// callers pass a matching function and index. For any index other than 1 to 4, only
        /// _currentFunction changes.
        /// </summary>
        private void SetCurrentFunction(AlfaCorrelationGraphFunction function, int functionIndex)
        {
            _currentFunction = function;
            // Every case repeats the setView calculation: X comes from the wall height, Y from the
            // chosen curve, and Alfa is rounded to two decimals.
            switch (functionIndex)
            {
                case 1:
                    this.TargetX = this.GetXScreenFromPhysical(this.WallHeight.Value.Value);
                    double y1 = this.GetYOnFunctionByValue(this.FunctionList[0], this.WallHeight.Value.Value);
                    this.TargetY = this.GetYScreenFromPhysical(y1);
                    this.Alfa = new PhysicalPure(Math.Round(y1, 2));
                    break;
                case 2:
                    this.TargetX = this.GetXScreenFromPhysical(this.WallHeight.Value.Value);
                    double y2 = this.GetYOnFunctionByValue(this.FunctionList[1], this.WallHeight.Value.Value);
                    this.TargetY = this.GetYScreenFromPhysical(y2);
                    this.Alfa = new PhysicalPure(Math.Round(y2, 2));
                    break;
                case 3:
                    this.TargetX = this.GetXScreenFromPhysical(this.WallHeight.Value.Value);
                    double y3 = this.GetYOnFunctionByValue(this.FunctionList[2], this.WallHeight.Value.Value);
                    this.TargetY = this.GetYScreenFromPhysical(y3);
                    this.Alfa = new PhysicalPure(Math.Round(y3, 2));
                    break;
                case 4:
                    this.TargetX = this.GetXScreenFromPhysical(this.WallHeight.Value.Value);
                    double y4 = this.GetYOnFunctionByValue(this.FunctionList[3], this.WallHeight.Value.Value);
                    this.TargetY = this.GetYScreenFromPhysical(y4);
                    this.Alfa = new PhysicalPure(Math.Round(y4, 2));
                    break;
            }
        }

        #endregion

        #region commands

        /// <summary>
        /// Gets the Function1ButtonCommand.
        /// </summary>
        public RelayCommand Function1ButtonCommand
        {
            get
            {
                return _function1ButtonCommand
                    ?? (_function1ButtonCommand = new RelayCommand(ExecuteFunction1ButtonCommand));
            }
        }

        /// <summary>
        /// Selects curve D. The four button handlers differ only in the flags they clear and the
        /// index they pass.
        /// </summary>
        private void ExecuteFunction1ButtonCommand()
        {
            logger.Debug("ExecuteFunction1ButtonCommand");
            // If the flag is false when the command runs, it is set back to true and nothing else
            // happens. The button stays selected and no redraw occurs.
            if (!Function1ButtonChecked)
            {
                Function1ButtonChecked = true;
                return;
            }
            // Clearing the other three flags leaves only this button selected.
            Function2ButtonChecked = false;
            Function3ButtonChecked = false;
            Function4ButtonChecked = false;
            // All curve views are removed before redrawing. Otherwise, DrawFunctions would stack
            // new copies on the old ones.
            _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
            // Selection must be updated before DrawFunctions, because the thick line is chosen by
            // comparing against _currentFunction.
            SetCurrentFunction(FunctionList[0], 1);
            DrawFunctions();
        }

        /// <summary>
        /// Gets the Function2ButtonCommand.
        /// </summary>
        public RelayCommand Function2ButtonCommand
        {
            get
            {
                return _function2ButtonCommand
                    ?? (_function2ButtonCommand = new RelayCommand(ExecuteFunction2ButtonCommand));
            }
        }

        private void ExecuteFunction2ButtonCommand()
        {
            logger.Debug("ExecuteFunction2ButtonCommand");
            if (!Function2ButtonChecked)
            {
                Function2ButtonChecked = true;
                return;
            }
            Function1ButtonChecked = false;
            Function3ButtonChecked = false;
            Function4ButtonChecked = false;
            _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
            SetCurrentFunction(FunctionList[1], 2);
            DrawFunctions();
        }

        /// <summary>
        /// Gets the Function3ButtonCommand.
        /// </summary>
        public RelayCommand Function3ButtonCommand
        {
            get
            {
                return _function3ButtonCommand
                    ?? (_function3ButtonCommand = new RelayCommand(ExecuteFunction3ButtonCommand));
            }
        }

        private void ExecuteFunction3ButtonCommand()
        {
            logger.Debug("ExecuteFunction3ButtonCommand");
            if (!Function3ButtonChecked)
            {
                Function3ButtonChecked = true;
                return;
            }
            Function2ButtonChecked = false;
            Function1ButtonChecked = false;
            Function4ButtonChecked = false;
            _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
            SetCurrentFunction(FunctionList[2], 3);
            DrawFunctions();
        }


        /// <summary>
        /// Gets the Function4ButtonCommand.
        /// </summary>
        public RelayCommand Function4ButtonCommand
        {
            get
            {
                return _function4ButtonCommand
                    ?? (_function4ButtonCommand = new RelayCommand(ExecuteFunction4ButtonCommand));
            }
        }

        private void ExecuteFunction4ButtonCommand()
        {
            logger.Debug("ExecuteFunction4ButtonCommand");
            if (!Function4ButtonChecked)
            {
                Function4ButtonChecked = true;
                return;
            }
            Function2ButtonChecked = false;
            Function3ButtonChecked = false;
            Function1ButtonChecked = false;
            _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
            SetCurrentFunction(FunctionList[3], 4);
            DrawFunctions();
        }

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
        /// Delivers the current, already rounded Alfa and closes the view. The callback from
        /// SetAlfaCalculatedCallBack is required here.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            _alfaCalculatedCallBack(this.Alfa);
            // Closing comes after the callback, so the receiver gets Alfa while the view is still
            // open.
            _view.Close();
        }
        #endregion

        #region methods

        /// <summary>
        /// Stores the receiver for the value delivered by OK; a later call replaces any earlier
        /// callback.
        /// </summary>
        public void SetAlfaCalculatedCallBack(Action<PhysicalPure> callback)
        {
            _alfaCalculatedCallBack = callback;
        }

        private void EventsRegistration()
        {
            // Registers on the shared WeakReferenceMessenger for Event<GraphFunction> messages.
            // The messenger holds the recipient weakly, so this registration alone does not keep
            // the view model alive.
            WeakReferenceMessenger.Default.Register<ParatiePlus.Event.Event<GraphFunction>>(this, GraphFunctionEventHandler);
        }

        private void GraphFunctionEventHandler(object recipient, ParatiePlus.Event.Event<GraphFunction> e)
        {

        }

        #endregion
    }
}
