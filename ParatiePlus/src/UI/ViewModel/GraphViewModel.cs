/*
 * Draws an interactive graph and keeps a movable target square on it. The constructor fills in
 * sample functions, regions and axis bounds. setView then draws the grid, axes, regions, curves
 * and function list into the view's containers, and hooks up the mouse handlers. Physical values
 * map linearly onto the screen coordinates of mainContainer, with Y flipped so that larger values
 * sit higher. Mouse moves drive TargetX and, for the function chosen through a SET_CURRENT
 * message, TargetY. A left click toggles a lock that freezes the target. Every method that draws
 * or converts Y reads _view, so setView must run before any of them.
 */
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.Event;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.UI.ViewModel
{
    public class GraphViewModel : MvvmlightCompatViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(GraphViewModel));
        /// <summary>
        /// Half-size in pixels of the target square: TargetX = 300 gives TargetXL 295 and TargetXR
        /// 305.
        /// </summary>
        private const double TARGET_RADIUS = 5;

        GraphView _view;

        GraphFunction _currentFunction;
        GraphFunction _mouseFunction;
        /// <summary>
        /// While true, MouseMoveHandler stops moving the target and SET_CURRENT uses the stored
        /// lock position instead of the live mouse.
        /// </summary>
        bool _targetFixed; // The currently hover point is locked at the desired position

        double _targetFixedMouseX; // X coordinate of the last mouse positions
        double _targetFixedMouseY; // Y coordinate of the last mouse position
        /// <summary>
        /// Physical bounds of the plotted area; the screen conversions map them onto the full width
        /// and height of mainContainer.
        /// </summary>
        private double XMaxPhysical;
        private double XMinPhysical;
        private double YMaxPhysical;
        private double YMinPhysical;
        /// <summary>
        /// The grid starts at this physical value and steps by the delta; DrawAxis adds a minor
        /// tick every delta/10.
        /// </summary>
        double GridStartPhysicalX;
        double GridDeltaPhysicalX = 1;
        double GridStartPhysicalY;
        double GridDeltaPhysicalY = 1;
        string _xAxisLabel = "";
        string _yAxisLabel = "";
        string _graphTitle = "";
        Color _arrowColor = Colors.DarkGray;
        SolidColorBrush _arrowBrush = new SolidColorBrush(Colors.DarkGray);
        string _uomX = "uom";

        /// <summary>
        /// Curves drawn by DrawFunctions, in list order after the mouse entry.
        /// </summary>
        List<GraphFunction> FunctionList;
        List<GraphRegion> GraphRegionList;

        /// <summary>
        /// Both start Hidden; the first click shows the hold indicator, and the next click swaps it
        /// for the free indicator.
        /// </summary>
        Visibility _mouseHoldVisibility = Visibility.Hidden;
        Visibility _mouseFreeVisibility = Visibility.Hidden;

        /// <summary>
        /// Fills in sample data. TargetX is set here before any view exists, so
        /// GetXPhysicalFromScreen returns 0 and TargetXPhysical starts at 0.
        /// </summary>
        public GraphViewModel()
        {
            GraphTitle = "Force response graph";
            XAxisLabel = "Input value [Kg]";
            YAxisLabel = "Output value [N]";

            TargetX = 300;
            TargetY = 100;

            //-- Upper and left extremes physical values taken from grid lines
            XMinPhysical = 9.5;
            // With these bounds and a 560-pixel-wide container, one physical unit is 560 / 5.6 =
            // 100 pixels.
            XMaxPhysical = 15.1;
            YMinPhysical = 96;
            YMaxPhysical = 126;

            GridStartPhysicalX = 10.0;
            GridDeltaPhysicalX = 1.0;

            GridStartPhysicalY = 100.0;
            GridDeltaPhysicalY = 10.0;

            GraphFunction function1 = new GraphFunction();
            function1.Name = "Red function line";
            function1.Color = Colors.Crimson;
            function1.Uom = "N";
            function1.Points = new PointCollection();
            function1.Points.Add(new Point(10, 98));
            function1.Points.Add(new Point(11, 100));
            function1.Points.Add(new Point(12, 110));
            function1.Points.Add(new Point(13, 125));

            GraphFunction function2 = new GraphFunction();
            function2.Name = "This is the blue one";
            function2.Color = Colors.SteelBlue;
            function2.Uom = "N";
            function2.Points = new PointCollection();
            function2.Points.Add(new Point(11.5, 98));
            function2.Points.Add(new Point(13.5, 105));
            function2.Points.Add(new Point(15, 120));

            FunctionList = new List<GraphFunction>();
            FunctionList.Add(function1);
            FunctionList.Add(function2);

            // Regions are X intervals only; DrawRegion draws them as a band of labels across the
            // region container.
            GraphRegion lowRegion = new GraphRegion(
                "Low",
                Color.FromRgb(136, 230, 90),
                9.5, 11);
            GraphRegion averageRegion = new GraphRegion(
                "Medium",
                Colors.LimeGreen,
                11, 13);
            GraphRegion highRegion = new GraphRegion(
                "High",
                Colors.Green,
                13, 15.1);

            GraphRegionList = new List<GraphRegion>();
            GraphRegionList.Add(lowRegion);
            GraphRegionList.Add(averageRegion);
            GraphRegionList.Add(highRegion);

            _targetFixed = false;
            // Pseudo-function with no points whose Y is read from the mouse position;
            // DrawFunctions puts it in row 0 of the list.
            _mouseFunction = new GraphFunction("Free pointer", Colors.DarkGray, null, "N", true);

            // Subscribes to GraphFunction SET_CURRENT messages, which pick the function that
            // TargetY follows.
            EventsRegistration();
        }

        /// <summary>
        /// Drawing needs the container sizes, so it runs here once the view is known and not in the
        /// constructor. Each call adds new children and handlers, so calling it twice draws
        /// everything twice.
        /// </summary>
        public void setView(GraphView View)
        {
            _view = View;
            DrawGrid();
            DrawAxis();
            DrawRegion();
            DrawFunctions();

            // Events come from the outer container, but positions are read relative to
            // mainContainer, so values can fall outside the plot (even negative) when the mouse is
            // over the axes.
            _view.externalContainer.MouseMove += MouseMoveHandler;
            _view.externalContainer.MouseLeftButtonDown += MouseLeftButtonDownHandler;
        }

        /// <summary>
        /// Ignored while the target is locked. With no current function, only TargetX follows the
        /// mouse and TargetY keeps its last value.
        /// </summary>
        void MouseMoveHandler(object sender, MouseEventArgs e)
        {
            if (!_targetFixed)
            {
                Point mousePosition = Mouse.GetPosition(_view.mainContainer);
                TargetX = mousePosition.X;
                if (_currentFunction != null)
                {
                    // Interpolates the function's physical Y at the mouse X, then converts it back
                    // to screen space so the square sits on the curve.
                    TargetY = GetYScreenFromPhysical(GetYOnFunctionByMouse(_currentFunction, mousePosition.X, mousePosition.Y));
                }

                // Broadcasts the raw mouse position in mainContainer screen coordinates, not
                // physical values, to any listener of GraphFunctionValue events.
                WeakReferenceMessenger.Default.Send<Event<GraphFunctionValue>>(new Event<GraphFunctionValue>(EventType.MODIFY, new GraphFunctionValue(mousePosition.X, mousePosition.Y)));
            }
        }

        /// <summary>
        /// Each click flips the lock. Locking stores the current mouse position for later
        /// SET_CURRENT messages; unlocking jumps the target straight to the mouse, without waiting
        /// for a move.
        /// </summary>
        void MouseLeftButtonDownHandler(object sender, MouseEventArgs e)
        {
            _targetFixed = !_targetFixed;
            if (_targetFixed)
            {
                MouseHoldVisibility = Visibility.Visible;
                MouseFreeVisibility = Visibility.Hidden;

                _targetFixedMouseX = Mouse.GetPosition(_view.mainContainer).X;
                _targetFixedMouseY = Mouse.GetPosition(_view.mainContainer).Y;
            }
            else
            {
                MouseHoldVisibility = Visibility.Hidden;
                MouseFreeVisibility = Visibility.Visible;

                TargetX = Mouse.GetPosition(_view.mainContainer).X;
                if (_currentFunction != null)
                {
                    TargetY = GetYScreenFromPhysical(GetYOnFunctionByMouse(_currentFunction, Mouse.GetPosition(_view.mainContainer).X, Mouse.GetPosition(_view.mainContainer).Y));
                }
            }
        }

        #region Target Rectangle
        // Target point X coordinate
        public const string TargetXPropertyName = "TargetX";
        private double _targetX;
        /// <summary>
        /// Setting X also recomputes the square's left and right edges and the physical X shown to
        /// the user.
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
                TargetXL = TargetX - TARGET_RADIUS;
                TargetXR = TargetX + TARGET_RADIUS;
                // Returns 0 until a view with a nonzero container width is attached.
                TargetXPhysical = GetXPhysicalFromScreen(TargetX);
            }
        }

        // Target point Y coordinate
        public const string TargetYPropertyName = "TargetY";
        private double _targetY;
        public double TargetY
        {
            get
            {
                return _targetY;
            }
            set
            {
                // Top (U) and bottom (D) edges of the square in screen Y, which grows downward:
                // TargetY 100 gives 95 and 105.
                Set(TargetYPropertyName, ref _targetY, value, true);
                TargetYU = TargetY - TARGET_RADIUS;
                TargetYD = TargetY + TARGET_RADIUS;
            }
        }

        // Coordinate X dei 4 lati del quadrato
        public const string TargetXLPropertyName = "TargetXL";
        private double _targetXL;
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

        public const string TargetXRPropertyName = "TargetXR";
        private double _targetXR;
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

        // Coordinate Y dei 4 lati del quadrato
        public const string TargetYUPropertyName = "TargetYU";
        private double _targetYU;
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

        public const string TargetYDPropertyName = "TargetYD";
        private double _targetYD;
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
        #endregion

        public const string XAxisLabelPropertyName = "XAxisLabel";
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

        public const string YAxisLabelPropertyName = "YAxisLabel";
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

        public const string GraphTitlePropertyName = "GraphTitle";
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

        public const string ArrowColorPropertyName = "ArrowColor";
        /// <summary>
        /// Each change creates a fresh SolidColorBrush, so ArrowBrush always matches the colour.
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
                // Update brush with current color
                ArrowBrush = new SolidColorBrush(ArrowColor);
            }
        }

        public const string ArrowBrushPropertyName = "ArrowBrush";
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

        public const string TargetXPhysicalPropertyName = "TargetXPhysical";
        private double _targetXPhysical;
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

        public const string UomXPropertyName = "UomX";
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

        public const string MouseHoldVisibilityPropertyName = "MouseHoldVisibility";
        public Visibility MouseHoldVisibility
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

        public const string MouseFreeVisibilityPropertyName = "MouseFreeVisibility";
        public Visibility MouseFreeVisibility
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

        /// <param name="yScreenMouse">reading Mouse.Y to store in mouseFunction</param>
        public double GetYOnFunctionByMouse(GraphFunction function, double xScreen, double yScreenMouse)
        {
            // Stays 0 when the function has no points or only one, or when no segment contains
            // xPhysical.
            double yPhysical = 0;
            double xPhysical = GetXPhysicalFromScreen(xScreen);

            // The free-pointer entry has no points: its Y is just the mouse Y converted to
            // physical units.
            if (function.IsMouseFunction)
            {
                yPhysical = GetYPhysicalFromScreen(yScreenMouse);
            }
            else if (function.Points != null && function.Points.Count > 1)
            {
                // Outside the point range the value is clamped to the first or last point's Y.
                // Example: for the red function, x = 9.8 gives 98 and x = 14 gives 125.
                if (xPhysical <= function.Points[0].X)
                {
                    yPhysical = function.Points[0].Y;
                }
                else if (xPhysical > function.Points[function.Points.Count - 1].X)
                {
                    yPhysical = function.Points[function.Points.Count - 1].Y;
                }

                else {
                    // Each segment covers (x_i, x_{i+1}]; the case xPhysical equal to the first X
                    // is already handled above. The loop does not stop at a match.
                    for (int i = 0; i < function.Points.Count - 1; i++)
                    {
                        // Linear Interpolation
                        double xRange = function.Points[i].X;
                        double xRangeNext = function.Points[i + 1].X;
                        double yRange = function.Points[i].Y;
                        double yRangeNext = function.Points[i + 1].Y;

                        if (xPhysical > xRange && xPhysical <= xRangeNext)
                        {
                            double xRangeDelta = xRangeNext - xRange;
                            // A segment narrower than 0.0001, or one whose X decreases, gives 0
                            // rather than dividing by a tiny or negative width.
                            if (xRangeDelta < 0.0001)
                            {
                                yPhysical = 0;
                            }
                            else
                            {
                                double yRangeDelta = yRangeNext - yRange;
                                // Example: red function segment (11,100)-(12,110) at x = 11.5
                                // gives 100 + 0.5 * 10 / 1 = 105.
                                yPhysical = yRange + (xPhysical - xRange) * yRangeDelta / xRangeDelta;
                            }
                        }
                    }
                }
            }
            return yPhysical;
        }

        public double GetXScreenFromPhysical(double value)
        {
            // Linear map from [XMinPhysical, XMaxPhysical] onto [0, Width]. With width 560: x = 10
            // gives 0.5 * 560 / 5.6 = 50 pixels.
            return (value - XMinPhysical) * _view.mainContainer.Width / (XMaxPhysical - XMinPhysical);
        }

        public double GetYScreenFromPhysical(double value)
        {
            // Y is flipped so that YMinPhysical lands on the bottom edge. With height 300: y = 100
            // gives 300 - 4 * 300 / 30 = 260.
            return _view.mainContainer.Height - ((value - YMinPhysical) * _view.mainContainer.Height / (YMaxPhysical - YMinPhysical));
        }

        public double GetXPhysicalFromScreen(double value)
        {
            // This is the only conversion that tolerates a missing view, because the TargetX
            // setter calls it from the constructor.
            if (_view == null || _view.mainContainer == null || _view.mainContainer.Width == 0)
            {
                return 0;
            }

            // Inverse of GetXScreenFromPhysical: screen 50 at width 560 gives 9.5 + 50 * 5.6 / 560
            // = 10.
            return XMinPhysical + value * (XMaxPhysical - XMinPhysical) / _view.mainContainer.Width;
        }

        public double GetYPhysicalFromScreen(double value)
        {
            // Inverse of GetYScreenFromPhysical: screen 260 at height 300 gives 126 - 260 * 30 /
            // 300 = 100.
            return YMaxPhysical - value * (YMaxPhysical - YMinPhysical) / _view.mainContainer.Height;
        }

        public void DrawGrid()
        {
            // vertical lines
            for (double x = GridStartPhysicalX; x < XMaxPhysical; x += GridDeltaPhysicalX)
            {
                // With the current bounds, vertical lines fall at x = 10 to 15 (six lines); the
                // bound 15.1 is exclusive. Horizontal lines fall at y = 100, 110 and 120, since
                // 130 is past 126.
                double xScreen = GetXScreenFromPhysical(x);
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Tan);
                line.StrokeThickness = 1;
                line.X1 = xScreen;
                line.X2 = xScreen;
                line.Y1 = 0;
                line.Y2 = _view.mainContainer.Height;
                _view.gridContainer.Children.Add(line);
            }

            // horizontal lines
            for (double y = GridStartPhysicalY; y < YMaxPhysical; y += GridDeltaPhysicalY)
            {
                double yScreen = GetYScreenFromPhysical(y);
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Tan);
                line.StrokeThickness = 1;
                line.X1 = 0;
                line.X2 = _view.mainContainer.Width;
                line.Y1 = yScreen;
                line.Y2 = yScreen;
                _view.gridContainer.Children.Add(line);
            }
        }

        /// <summary>
        /// Minor ticks are 5 pixels long, major ticks 10 pixels and labelled. The X ticks hang down
        /// from the top of xAxisContainer; the Y ticks sit against the right edge of
        /// yAxisContainer.
        /// </summary>
        public void DrawAxis()
        {
            // x axes tick lines
            for (double x = GridStartPhysicalX; x < XMaxPhysical; x += GridDeltaPhysicalX / 10)
            {
                double xScreen = GetXScreenFromPhysical(x);
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Black);
                line.StrokeThickness = 1;
                line.X1 = xScreen;
                line.X2 = xScreen;
                line.Y1 = 0;
                line.Y2 = 5;
                _view.xAxisContainer.Children.Add(line);
            }

            // y axes tick lines
            for (double y = GridStartPhysicalY; y < YMaxPhysical; y += GridDeltaPhysicalY / 10)
            {
                double yScreen = GetYScreenFromPhysical((double)y);
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Black);
                line.StrokeThickness = 1;
                line.X1 = _view.yAxisContainer.Width - 5;
                line.X2 = _view.yAxisContainer.Width;
                line.Y1 = yScreen;
                line.Y2 = yScreen;
                _view.yAxisContainer.Children.Add(line);
            }

            // x axes labels
            for (double x = GridStartPhysicalX; x < XMaxPhysical; x += GridDeltaPhysicalX)
            {
                double xScreen = GetXScreenFromPhysical(x);
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Black);
                line.StrokeThickness = 1;
                line.X1 = xScreen;
                line.X2 = xScreen;
                line.Y1 = 0;
                line.Y2 = 10;
                _view.xAxisContainer.Children.Add(line);

                Label xLabel = new Label();
                xLabel.Content = x.ToString();
                xLabel.Width = 40;
                xLabel.FontSize = 11;
                // Shifts the 40-pixel label left by half its width so its text is centred under
                // the tick.
                Canvas.SetLeft(xLabel, xScreen - xLabel.Width / 2);
                Canvas.SetTop(xLabel, 10);
                xLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                _view.xAxisContainer.Children.Add(xLabel);
            }

            // y axis labels
            for (double y = GridStartPhysicalY; y < YMaxPhysical; y += GridDeltaPhysicalY)
            {
                double yScreen = GetYScreenFromPhysical((double)y);
                Line line = new Line();
                line.Stroke = new SolidColorBrush(Colors.Black);
                line.StrokeThickness = 1;
                line.X1 = _view.yAxisContainer.Width - 10;
                line.X2 = _view.yAxisContainer.Width;
                line.Y1 = yScreen;
                line.Y2 = yScreen;
                _view.yAxisContainer.Children.Add(line);

                Label yLabel = new Label();
                yLabel.Content = y.ToString();
                yLabel.Height = 40;
                yLabel.Width = 40;
                yLabel.FontSize = 11;
                // The label is rotated -90 degrees through LayoutTransform, so its 40-pixel width
                // lies vertically. Subtracting half of it centres the text on the tick.
                Canvas.SetTop(yLabel, yScreen - yLabel.Width / 2);
                yLabel.HorizontalContentAlignment = HorizontalAlignment.Center;
                yLabel.VerticalContentAlignment = VerticalAlignment.Bottom;
                RotateTransform rotateTransform = new RotateTransform(-90);
                yLabel.LayoutTransform = rotateTransform;

                _view.yAxisContainer.Children.Add(yLabel);
            }
        }

        public void DrawRegion()
        {
            // Each label's left edge and width come from the region's physical interval. With
            // width 560, "Low" (9.5 to 11) spans 0 to 150 pixels.
            foreach (GraphRegion f in GraphRegionList)
            {
                Label regionLabel = new Label();
                regionLabel.Content = f.Name;
                regionLabel.BorderBrush = new SolidColorBrush(f.Color);
                regionLabel.BorderThickness = new Thickness(1);
                // Same colour with alpha 20 of 255, giving a faint tint behind the region name.
                regionLabel.Background = new SolidColorBrush(Color.FromArgb(20, f.Color.R, f.Color.G, f.Color.B));
                regionLabel.Width = GetXScreenFromPhysical(f.XMax) - GetXScreenFromPhysical(f.XMin);
                regionLabel.Height = 28;
                Canvas.SetLeft(regionLabel, GetXScreenFromPhysical(f.XMin));

                regionLabel.HorizontalContentAlignment = HorizontalAlignment.Center;

                _view.regionContainer.Children.Add(regionLabel);
            }
        }

        public void DrawFunctions()
        {
            // Row 0 holds the mouse entry, which is listed but not drawn as a curve. Each function
            // in FunctionList then gets a curve and the next row, so the red function is row 1 and
            // the blue one row 2.
            int rowIndex = 0;
            // add first function: mouse position dependent
            DrawFunctionListItem(_mouseFunction, rowIndex++);

            foreach (GraphFunction f in FunctionList)
            {
                DrawFunctionCurve(f);
                DrawFunctionListItem(f, rowIndex++);
            }
        }

        /// <summary>
        /// Converts every point to screen space for a new GraphCurveView. Points[0] is read for
        /// StartPoint, so the function needs at least one point.
        /// </summary>
        public void DrawFunctionCurve(GraphFunction currentFunction)
        {
            GraphCurveView curveView = new GraphCurveView();
            (curveView.DataContext as GraphCurveViewModel).Points = new PointCollection();
            foreach (Point point in currentFunction.Points)
            {
                (curveView.DataContext as GraphCurveViewModel).Points.Add(new Point(GetXScreenFromPhysical(point.X), GetYScreenFromPhysical(point.Y)));
            }
            (curveView.DataContext as GraphCurveViewModel).StartPoint = new Point(GetXScreenFromPhysical(currentFunction.Points[0].X), GetYScreenFromPhysical(currentFunction.Points[0].Y));
            (curveView.DataContext as GraphCurveViewModel).Brush = new SolidColorBrush(currentFunction.Color);
            // Curves are stacked in functionContainer in the order they are drawn.
            _view.functionContainer.Children.Add(curveView);
        }

        /// <summary>
        /// Adds an Auto-height grid row, then places a list item in that row. The item's view model
        /// gets this view model and the function.
        /// </summary>
        public void DrawFunctionListItem(GraphFunction function, int functionListGridRow)
        {
            // Adding row definitions
            RowDefinition functionListRowDefinition = new RowDefinition();
            functionListRowDefinition.Height = GridLength.Auto;
            _view.functionListContainer.RowDefinitions.Add(functionListRowDefinition);

            // Adding function entry
            GraphFunctionListItemView FunctionListItem = new GraphFunctionListItemView();
            (FunctionListItem.DataContext as GraphFunctionListItemViewModel).GraphViewModel = this;
            (FunctionListItem.DataContext as GraphFunctionListItemViewModel).Function = function;
            // Only the mouse entry starts checked; its checked command is run directly and its
            // opacity mask is set to OPACITY_OFF.
            if (function.IsMouseFunction)
            {
                FunctionListItem.radioButton.IsChecked = true;
                (FunctionListItem.DataContext as GraphFunctionListItemViewModel).ExecuteCheckedCommandPublic();
                (FunctionListItem.DataContext as GraphFunctionListItemViewModel).OpacityMask = GraphFunctionListItemViewModel.OPACITY_OFF;
            }
            Grid.SetRow(FunctionListItem, functionListGridRow);

            _view.functionListContainer.Children.Add(FunctionListItem);
        }

        void EventsRegistration()
        {
            WeakReferenceMessenger.Default.Register<Event<GraphFunction>>(this, GraphFunctionEventHandler);
        }

        /// <summary>
        /// SET_CURRENT replaces the current function and updates the arrow colour and TargetY.
        /// Other event types are only logged.
        /// </summary>
        private void GraphFunctionEventHandler(object recipient, Event<GraphFunction> e)
        {
            switch (e.Type)
            {
                case EventType.SET_CURRENT:
                    logger.Debug("EVENT RCV - GraphFunction - SET_CURRENT");
                    _currentFunction = e.Target;

                    // A null target clears the current function but leaves the arrow colour and
                    // the target square where they were.
                    if (_currentFunction != null)
                    {
                        ArrowColor = _currentFunction.Color;
                        double Mx = Mouse.GetPosition(_view.mainContainer).X;
                        double My = Mouse.GetPosition(_view.mainContainer).Y;
                        // While locked, the stored click position is used, so switching functions
                        // moves the square along the locked X onto the new curve.
                        if (_targetFixed)
                        {
                            Mx = _targetFixedMouseX;
                            My = _targetFixedMouseY;
                        }
                        TargetY = GetYScreenFromPhysical(GetYOnFunctionByMouse(_currentFunction, Mx, My));
                    }

                    break;

                default:
                    logger.Debug("EVENT RCV - GraphFunction - Unknown case");
                    break;
            }
        }
    }

    /// <summary>
    /// Plain data holder for one plotted function; its points are in physical units.
    /// </summary>
    public class GraphFunction
    {
        public string Name { get; set; }
        public PointCollection Points { get; set; }
        public Color Color { get; set; }
        public string Uom { get; set; }

        private bool _isMouseFunction;
        /// <summary>
        /// True only for the free-pointer entry, which GetYOnFunctionByMouse reads from the mouse
        /// instead of interpolating points.
        /// </summary>
        public bool IsMouseFunction
        {
            get
            {
                return _isMouseFunction;
            }
            set
            {
                _isMouseFunction = value;
            }
        }

        public GraphFunction() { }

        public GraphFunction(string name, Color color, PointCollection points, string uom, bool isMouseFunction)
        {
            this.Name = name;
            this.Color = color;
            this.Points = points;
            this.Uom = uom;

            this.IsMouseFunction = isMouseFunction;
        }

        public override string ToString()
        {
            return "[GraphFunction: " + Name + "]";
        }
    }

    /// <summary>
    /// Named X interval in physical units with a display colour; it has no Y extent.
    /// </summary>
    public class GraphRegion
    {
        public string Name { get; set; }
        public Color Color { get; set; }
        public double XMin { get; set; } // In physics values
        public double XMax { get; set; } // In physics values

        public GraphRegion() { }

        public GraphRegion(string name, Color color, double xMin, double xMax):this()
        {
            this.Name = name;
            this.Color = color;
            this.XMin = xMin;
            this.XMax = xMax;
        }
    }
}
