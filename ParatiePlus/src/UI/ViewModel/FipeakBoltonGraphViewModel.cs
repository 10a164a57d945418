/*
 * Drives a WPF dialog that plots two piecewise-linear curves of φpeak − φcv against Dr and keeps a
 * round marker on the selected curve. The constructor fixes the physical axis window and the curve
 * points. setView then attaches the view, selects the second curve, places the marker at the given
 * Dr and draws the grid, axes and curves into the view's canvases. Every drawing step goes through
 * the physical-to-screen conversions, which read the size of mainContainer, so setView must run
 * once the view has a size and before any command. The toggle commands swap the selected curve,
 * recompute the marker and the rounded angle, and redraw only the curves; OK hands the angle to
 * the registered callback and closes the view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

using CommunityToolkit.Mvvm.Input;

using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;

using ParatiePlusLocalization;

using System.Windows.Controls;
using System.Windows;
using ParatiePlus.UI.View;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// View model for the relative-density dialog: two piecewise-linear curves of φpeak − φcv
    /// against Dr, a target marker on the selected curve, and the rounded angle handed to the
    /// caller on OK.
    /// </summary>
    public class FipeakBoltonGraphViewModel : MvvmlightCompatViewModel
    {

        /// <summary>
        /// Stored Dr at which the curves are read; in this class it is assigned by setView and read
        /// back through its nested Value by SetCurrentFunction.
        /// </summary>
        public const string DrPropertyName = "Dr";
        private PhysicalPure _dr = new PhysicalPure();

        public const string Fipeak_FicvPropertyName = "Fipeak_Ficv";
        /// <summary>
        /// Angle shown to the user and returned on OK. In this class it is only assigned the curve
        /// value at Dr rounded to two decimals.
        /// </summary>
        private PhysicalAngle _fipeak_Ficv = new PhysicalAngle();


        public PhysicalPure Dr
        {
            get
            {
                return _dr;
            }

            set
            {
                Set<PhysicalPure>(DrPropertyName, ref _dr, value, false);
            }
        }

        public PhysicalAngle Fipeak_Ficv
        {
            get
            {
                return _fipeak_Ficv;
            }
            set
            {
                Set<PhysicalAngle>(Fipeak_FicvPropertyName, ref _fipeak_Ficv, value, false);
            }
        }



        /// <summary>
        /// View whose canvases (mainContainer, gridContainer, xAxisContainer, yAxisContainer,
        /// functionContainer) the conversions and draw methods dereference; it stays null until
        /// setView.
        /// </summary>
        private FipeakBoltonGraphView _view;
        public const string Function1ButtonCheckedPropertyName = "Function1ButtonChecked";
        /// <summary>
        /// Toggle state of the triaxial button; the commands read it to decide between only
        /// checking the button and switching the curve.
        /// </summary>
        private bool _function1ButtonChecked = false;
        
        public const string Function2ButtonCheckedPropertyName = "Function2ButtonChecked";
        private bool _function2ButtonChecked = false;

        /// <summary>
        /// Curve the marker follows and the one drawn thicker; it stays null until setView, and
        /// DrawFunctionCurve calls Equals on it.
        /// </summary>
        FipeakBoltonGraphFunction _currentFunction;


        /// <summary>
        /// Half-size of the marker in screen units, so the box given by TargetXL/XR/YU/YD is 10
        /// wide and 10 high.
        /// </summary>
        private const double TARGET_RADIUS = 5;

        public const string TargetXPropertyName = "TargetX";
        /// <summary>
        /// Marker centre in mainContainer screen coordinates, with the origin at the top-left and Y
        /// growing downward.
        /// </summary>
        private double _targetX = 0;
        public const string TargetYPropertyName = "TargetY";
        private double _targetY = 0;

        public const string TargetXLPropertyName = "TargetXL";
        private double _targetXL = 0;
        public const string TargetXRPropertyName = "TargetXR";
        private double _targetXR = 0;
        public const string TargetYUPropertyName = "TargetYU";
        private double _targetYU = 0;
        public const string TargetYDPropertyName = "TargetYD";
        private double _targetYD = 0;


        /// <summary>
        /// Physical window and grid spacing shared by the conversions and draw methods. Only the
        /// constructor assigns them, so the screen mapping changes only with the container size.
        /// </summary>
        private double XMaxPhysical = 0;
        private double XMinPhysical = 0;
        private double YMaxPhysical = 0;
        private double YMinPhysical = 0;
        private double GridStartPhysicalX = 0;
        private double GridDeltaPhysicalX = 1;
        private double GridStartPhysicalY = 0;
        private double GridDeltaPhysicalY = 1;




        /// <summary>
        /// Sets data only and touches no view, so it can run before the dialog exists; event
        /// registration comes last, after FunctionList is built.
        /// </summary>
        public FipeakBoltonGraphViewModel()
        {
            // The title comes from localized resources, while the axis labels are fixed strings.
            GraphTitle = ParatiePlusLocalization.FipeakBoltonGraphRes.GraphTitle;
            XAxisLabel = "Dr (%)";
            YAxisLabel = "φ peak - φ cv";

            // Placeholder screen position before any view exists. GetXPhysicalFromScreen returns 0
            // while _view is null, so TargetXPhysical starts at 0.
            TargetX = 300;
            TargetY = 100;
            // Physical window: X from 0 to 100 and Y from −5 to 20, a span of 25. Grid lines start
            // at the minimum and fall every 20 in X and every 5 in Y.
            XMinPhysical = 0;
            XMaxPhysical = 100;
            YMinPhysical = -5;
            YMaxPhysical = 20;
            GridStartPhysicalX = 0;
            GridDeltaPhysicalX = 20;
            GridStartPhysicalY = -5;
            GridDeltaPhysicalY = 5;


            // Triaxial curve: flat at 0 up to Dr = 20, then rising linearly to 10 at Dr = 100, a
            // slope of 10/80 = 0.125 per percent. The points must stay sorted by X for the
            // interpolation to work.
            FipeakBoltonGraphFunction TriaxialFunction = new FipeakBoltonGraphFunction()
            {
                Name = "Triaxial",
                Color = Colors.Crimson,
                Uom ="°",

                Points = new PointCollection(
                    new Point[] { new Point(0, 0),
                                     new Point(20, 0),
                                     new Point(100, 10), }),
            };


            // Plane-strain curve: flat up to 6.2, then a slope of 4/33.8 ≈ 0.118 up to (40, 4),
            // then 12/60 = 0.2 up to (100, 16).
            FipeakBoltonGraphFunction PlaneStraightFunction = new FipeakBoltonGraphFunction()
            {
                Name = "Plane-Strain",
                Color = Colors.SteelBlue,
                Uom = "°",

                Points = new PointCollection(
                    new Point[] { new Point(0, 0),
                                     new Point(6.2, 0),
                                     new Point(40, 4),
                                     new Point(100, 16)}),
            };


            // Order matters: index 0 is triaxial and index 1 is plane-strain, matching the case
            // numbers in SetCurrentFunction, setView's default and the two button commands.
            FunctionList = new List<FipeakBoltonGraphFunction>()
            {
                TriaxialFunction,
                PlaneStraightFunction
            };

            EventsRegistration();
        }

        /// <summary>
        /// Dr uses the X-axis unit, where 0 to 100 spans the full width. A value outside that range
        /// places the marker off the plot, while the angle clamps to the curve's end value.
        /// </summary>
        public void setView(FipeakBoltonGraphView View, double Dr)
        {
            _view = View;
            // Wrapping the raw number keeps it available to SetCurrentFunction, which reads it
            // back when the user switches curves.
            this.Dr = new PhysicalPure(Dr);

            // The second curve (plane-strain) is the default selection; SetCurrentFunction is not
            // used here, so the target, the angle and the toggle state are set directly and must
            // stay in step with its case 2.
            _currentFunction = FunctionList[1];
            // _view must be assigned before this line, because the screen conversions read
            // mainContainer size. Example: with a width of 400 and X from 0 to 100, Dr = 50 maps
            // to 200.
            TargetX = GetXScreenFromPhysical(Dr);
            // On plane-strain, Dr = 50 falls between (40, 4) and (100, 16): 4 + 10·12/60 = 6.
            double ValDFund2 = GetYOnFunctionByValue(FunctionList[1], Dr);
            // Uses the same window as the drawn curves, so the marker centre lies on the
            // plane-strain line. Example: a height of 250 and Y = 6 give 250 − 11·10 = 140.
            TargetY = GetYScreenFromPhysical(ValDFund2);
            // The angle is rounded to 2 decimals, but the marker uses the unrounded value, so it
            // sits exactly on the curve.
            Fipeak_Ficv = new PhysicalAngle(Math.Round(ValDFund2,2));



            // Marks the plane-strain toggle as checked to match the selection.
            // Function1ButtonChecked stays false, so the first triaxial command only checks that
            // button.
            Function2ButtonChecked = true;



            // Each draw method only adds children, so calling setView twice stacks a second grid,
            // axis and curve set on the first.
            DrawGrid();
            // Each draw method writes into its own container (grid, axes, curves), so the order of
            // these three calls does not affect placement.
            DrawAxis();
            DrawFunctions();
        }



        /// <summary>
        /// The axis labels and the title are plain bound strings, and the constructor sets them
        /// once.
        /// </summary>
        public const string XAxisLabelPropertyName = "XAxisLabel";

        private string _xAxisLabel = "";


        public string XAxisLabel
        {
            get
            {
                return _xAxisLabel;
            }
            set
            {
                Set<string>(XAxisLabelPropertyName, ref _xAxisLabel, value, true);
            }
        }

        public const string YAxisLabelPropertyName = "YAxisLabel";

        private string _yAxisLabel = "";


        public string YAxisLabel
        {
            get
            {
                return _yAxisLabel;
            }
            set
            {
                Set<string>(YAxisLabelPropertyName, ref _yAxisLabel, value, true);
            }
        }

        public const string GraphTitlePropertyName = "GraphTitle";

        private string _graphTitle = "";


        public string GraphTitle
        {
            get
            {
                return _graphTitle;
            }
            set
            {
                Set<string>(GraphTitlePropertyName, ref _graphTitle, value, true);
            }
        }

        public const string ArrowColorPropertyName = "ArrowColor";
        private Color _arrowColor = Colors.DarkGray;
        /// <summary>
        /// Setting the colour also replaces ArrowBrush with a new brush of that colour. Setting
        /// ArrowBrush directly leaves ArrowColor unchanged.
        /// </summary>
        public Color ArrowColor
        {
            get
            {
                return _arrowColor;
            }
            set
            {
                Set<Color>(ArrowColorPropertyName, ref _arrowColor, value, true);
                ArrowBrush = new SolidColorBrush(ArrowColor);
            }
        }
        public const string ArrowBrushPropertyName = "ArrowBrush";
        private SolidColorBrush _arrowBrush = new SolidColorBrush(Colors.DarkGray);
        public SolidColorBrush ArrowBrush
        {
            get
            {
                return _arrowBrush;
            }
            set
            {
                Set<SolidColorBrush>(ArrowBrushPropertyName, ref _arrowBrush, value, true);
            }
        }




        public const string TargetXPhysicalPropertyName = "TargetXPhysical";
        private double _targetXPhysical;


        /// <summary>
        /// Physical Dr under the marker, recomputed whenever TargetX is set; it is 0 while no sized
        /// view is attached. Example: a width of 400 and TargetX = 200 give 0 + 200·100/400 = 50.
        /// </summary>
        public double TargetXPhysical
        {
            get
            {
                return _targetXPhysical;
            }

            set
            {
                Set<double>(TargetXPhysicalPropertyName, ref _targetXPhysical, value, true);
            }
        }

        /// <summary>
        /// Setting TargetX updates TargetXL, TargetXR and TargetXPhysical in that order, right
        /// after TargetX itself.
        /// </summary>
        public double TargetX
        {
            get
            {
                return _targetX;
            }
            set
            {
                Set<double>(TargetXPropertyName, ref _targetX, value, true);

                // The marker's bounding box is kept as four bound edges, TARGET_RADIUS on each
                // side of the centre.
                TargetXL = TargetX - TARGET_RADIUS;
                TargetXR = TargetX + TARGET_RADIUS;
                // TargetXPhysical is derived here, so it changes only through TargetX.
                TargetXPhysical = GetXPhysicalFromScreen(TargetX);
            }
        }

        public double TargetY
        {
            get
            {
                return _targetY;
            }
            set
            {
                Set<double>(TargetYPropertyName, ref _targetY, value, true);

                // Y has no physical counterpart here; only the upper and lower edges follow it.
                // Example: TargetY = 200 gives TargetYU = 195 and TargetYD = 205.
                TargetYU = TargetY - TARGET_RADIUS;
                TargetYD = TargetY + TARGET_RADIUS;
            }
        }



        /// <summary>
        /// Edges of the marker box. In this class they are written only by the TargetX and TargetY
        /// setters.
        /// </summary>
        public double TargetXL
        {
            get
            {
                return _targetXL;
            }
            set
            {
                Set<double>(TargetXLPropertyName, ref _targetXL, value, true);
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
                Set<double>(TargetXRPropertyName, ref _targetXR, value, true);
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
                Set<double>(TargetYUPropertyName, ref _targetYU, value, true);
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
                Set<double>(TargetYDPropertyName, ref _targetYD, value, true);
            }
        }




        /// <summary>
        /// Returns the physical Y of a function at a screen X. A mouse function takes Y from the
        /// pointer; otherwise it interpolates linearly, clamping to the first and last point
        /// outside their X range. Points must be sorted by X.
        /// </summary>
        public double GetYOnFunctionByMouse(GraphFunction function, double xScreen, double yScreenMouse)
        {
            // The screen X is converted first. With no sized view, xphysical is 0, so a non-mouse
            // function returns its value at physical X 0.
            double yphysical = 0;
            double xphysical = GetXPhysicalFromScreen(xScreen);

            // A mouse function ignores its points. The pointer's screen Y is mapped back through
            // GetYPhysicalFromScreen, which needs a sized view.
            if (function.IsMouseFunction)
            {
                yphysical = GetYPhysicalFromScreen(yScreenMouse);
            }
            else
            {
                // A function with null points or fewer than two points leaves the result at 0.
                if (function.Points != null && function.Points.Count > 1)
                {
                    if (xphysical <= function.Points[0].X)
                    {
                        yphysical = function.Points[0].Y;
                    }
                    else if (xphysical > function.Points[function.Points.Count - 1].X)
                    {
                        yphysical = function.Points[function.Points.Count - 1].Y;
                    }
                    else
                    {
                        // An X exactly on the last point fails the clamp above and is matched here
                        // by the final segment, giving the last Y by interpolation.
                        for (int i = 0; i < function.Points.Count - 1; i++)
                        {

                            double x1 = function.Points[i].X;
                            double x2 = function.Points[i + 1].X;
                            double y1 = function.Points[i].Y;
                            double y2 = function.Points[i + 1].Y;

                            if (xphysical > x1 && xphysical <= x2)
                            {
                                double deltax = (x2 - x1);
                                // For vertical or reversed segments, where ΔX < 0.0001, the result
                                // is 0, not an endpoint value.
                                if (deltax < 0.0001)
                                {
                                    yphysical = 0;
                                }
                                else
                                {
                                    double deltay = (y2 - y1);
                                    yphysical = y1 + ((xphysical - x1) * deltay / deltax);
                                }
                            }
                        }
                    }
                }
            }

            return yphysical;
        }


        /// <summary>
        /// Same interpolation as GetYOnFunctionByValue, but X is already physical. Example on
        /// triaxial: Dr = 60 gives 0 + 40·10/80 = 5. Dr ≤ 20 gives 0, and Dr &gt; 100 gives 10.
        /// </summary>
        public double GetYOnFunctionByValue(FipeakBoltonGraphFunction function, double xvalue)
        {
            // Example on plane-strain: Dr = 20 lies in (6.2, 40], giving 0 + 13.8·4/33.8 ≈ 1.63.
            // Example on plane-strain at a breakpoint: Dr = 40 matches only (6.2, 40] and gives
            // exactly 4.
            double yphysical = 0;
            double xphysical = xvalue;

            if (function.Points != null && function.Points.Count > 1)
            {
                if (xphysical <= function.Points[0].X)
                {
                    yphysical = function.Points[0].Y;
                }
                else if (xphysical > function.Points[function.Points.Count - 1].X)
                {
                    yphysical = function.Points[function.Points.Count - 1].Y;
                }
                else
                {
                    for (int i = 0; i < function.Points.Count - 1; i++)
                    {

                        double x1 = function.Points[i].X;
                        double x2 = function.Points[i + 1].X;
                        double y1 = function.Points[i].Y;
                        double y2 = function.Points[i + 1].Y;

                        // Segments are half-open (x1, x2], so a shared breakpoint matches only the
                        // segment ending there. The loop does not break, so a later matching
                        // segment would overwrite the result.
                        if (xphysical > x1 && xphysical <= x2)
                        {
                            double deltax = (x2 - x1);
                            if (deltax < 0.0001)
                            {
                                yphysical = 0;
                            }
                            else
                            {
                                // On triaxial, Dr = 100 matches (20, 100] and gives 0 + 80·10/80 =
                                // 10, the same value as the clamp above 100, so the result is
                                // continuous at the end.
                                double deltay = (y2 - y1);
                                yphysical = y1 + ((xphysical - x1) * deltay / deltax);
                            }
                        }
                    }
                }
            }
            return yphysical;
        }



        /// <summary>
        /// Example: with a width of 400, value 0 maps to 0 and value 100 maps to 400. The span is
        /// fixed at 100, so the divisor is never zero.
        /// </summary>
        public double GetXScreenFromPhysical(double value)
        {
            // Linear map of the physical X range onto the container width. No check is done here,
            // so _view must already be set.
            return ((value - XMinPhysical) * _view.mainContainer.Width / (XMaxPhysical - XMinPhysical));
        }

        public double GetYScreenFromPhysical(double value)
        {
            // Screen Y grows downward, so it is flipped. Example: with a height of 250 and Y from
            // −5 to 20, Y = 0 maps to 250 − 5·10 = 200.
            return (_view.mainContainer.Height - (value - YMinPhysical) * _view.mainContainer.Height / (YMaxPhysical - YMinPhysical));
        }

        public double GetXPhysicalFromScreen(double value)
        {
            // Returns 0 before the view is attached or laid out. This guard lets the TargetX
            // setter run from the constructor.
            if (_view == null || _view.mainContainer == null || _view.mainContainer.Width == 0)
            {
                return 0;
            }
            // Inverse of GetXScreenFromPhysical. Example: a width of 400 and screen X 100 give 0 +
            // 100·100/400 = 25.
            return (XMinPhysical + (value) * (XMaxPhysical - XMinPhysical) / _view.mainContainer.Width);
        }

        /// <summary>
        /// Inverse of GetYScreenFromPhysical. Example: a height of 250 and screen Y 200 give 20 −
        /// 200·25/250 = 0; screen Y 0 is the top, at 20.
        /// </summary>
        public double GetYPhysicalFromScreen(double value)
        {

            // Unlike the X inverse, there is no guard here, so it needs an attached view with a
            // nonzero height.
            return (YMaxPhysical - (value) * (YMaxPhysical - YMinPhysical) / _view.mainContainer.Height);
        }


        /// <summary>
        /// Adds Tan lines to gridContainer that span the full height or width of mainContainer. The
        /// loops stop before the maximum, so with the constructor values the vertical lines are at
        /// X = 0, 20, 40, 60 and 80 and the horizontal ones at Y = −5, 0, 5, 10 and 15; no grid
        /// line is drawn at X = 100 or Y = 20.
        /// </summary>
        public void DrawGrid()
        {
            //DRAW Vertical LINES
            for (double i = GridStartPhysicalX; i < XMaxPhysical; i += (GridDeltaPhysicalX))
            {
                double xscreen = GetXScreenFromPhysical(i);

                Line myLine = new Line();
                myLine.Stroke = new SolidColorBrush(Colors.Tan);
                myLine.StrokeThickness = 1;

                myLine.X1 = xscreen;
                myLine.X2 = xscreen;
                myLine.Y1 = 0;
                myLine.Y2 = _view.mainContainer.Height;

                _view.gridContainer.Children.Add(myLine);
            }


            //DRAW Horizaontal Lines
            for (double i = GridStartPhysicalY; i < YMaxPhysical; i += (GridDeltaPhysicalY))
            {
                double yscreen = GetYScreenFromPhysical(i);
                Line myLine = new Line();
                myLine.Stroke = new SolidColorBrush(Colors.Tan);
                myLine.StrokeThickness = 1;

                myLine.X1 = 0;
                myLine.X2 = _view.mainContainer.Width;
                myLine.Y1 = yscreen;
                myLine.Y2 = yscreen;
                _view.gridContainer.Children.Add(myLine);
            }

        }

        /// <summary>
        /// Fills the two axis canvases. It draws minor ticks 5 long at a tenth of the grid spacing,
        /// then major ticks 10 long at each grid step including the maximum, with a numeric label
        /// for every major tick.
        /// </summary>
        public void DrawAxis()
        {
            // DRAW AXIS come NUMERI E LINEE

            //Asse X
            for (double i = GridStartPhysicalX; i < XMaxPhysical; i += (GridDeltaPhysicalX / 10))
            {
                // Minor X ticks fall every 20/10 = 2 units from 0 to 98, 50 ticks in all, each
                // hanging down 5 from the top of xAxisContainer.
                double xscreen = GetXScreenFromPhysical(i);

                Line myLine = new Line();
                myLine.Stroke = new SolidColorBrush(Colors.Black);
                myLine.StrokeThickness = 1;
                myLine.X1 = xscreen;
                myLine.X2 = xscreen;
                myLine.Y1 = 0;
                myLine.Y2 = 5;
                _view.xAxisContainer.Children.Add(myLine);
            }

            //Asse Y
            for (double i = GridStartPhysicalY; i < YMaxPhysical; i += (GridDeltaPhysicalY / 10))
            {
                // Minor Y ticks fall every 0.5 from −5 to 19.5, 50 ticks in all, each 5 wide
                // against the right edge of yAxisContainer.
                double yscreen = GetYScreenFromPhysical(i);

                Line myLine = new Line();
                myLine.Stroke = new SolidColorBrush(Colors.Black);
                myLine.StrokeThickness = 1;
                myLine.X1 = _view.yAxisContainer.Width - 5;
                myLine.X2 = _view.yAxisContainer.Width;
                myLine.Y1 = yscreen;
                myLine.Y2 = yscreen;
                _view.yAxisContainer.Children.Add(myLine);
            }

            //XAXIS
            for (double i = GridStartPhysicalX; i <= XMaxPhysical; i += (GridDeltaPhysicalX))
            {
                // The major loop uses <=, so the maximum gets a tick too: X = 0, 20, 40, 60, 80
                // and 100, six ticks.
                double xscreen = GetXScreenFromPhysical(i);

                Line myLine = new Line();
                myLine.Stroke = new SolidColorBrush(Colors.Black);
                myLine.StrokeThickness = 1;
                myLine.X1 = xscreen;
                myLine.X2 = xscreen;
                myLine.Y1 = 0;
                myLine.Y2 = 10;
                _view.xAxisContainer.Children.Add(myLine);


                // No label is made for the maximum in its own iteration; the branch for the last
                // step before it adds that label.
                if (i < XMaxPhysical)
                {
                    Label myLabel = new Label();
                    myLabel.Content = i.ToString();
                    myLabel.Width = 40;
                    myLabel.FontSize = 11;
                    // The first label is left-aligned at the origin so it is not clipped on the
                    // left.
                    if (i == GridStartPhysicalX)
                    {
                        Canvas.SetLeft(myLabel, xscreen);
                        Canvas.SetTop(myLabel, 10);
                        myLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                    }
                    else if (i + GridDeltaPhysicalX >= XMaxPhysical)
                    {
                        // Last step before the maximum (X = 80 with the constructor values). Its
                        // centred label is added here, then myLabel is replaced by a label for 80
                        // + 20 = 100 whose right edge sits on the 100 tick, so it stays inside the
                        // canvas; the shared Add below adds this second label.
                        Canvas.SetLeft(myLabel, xscreen - myLabel.Width / 2);
                        Canvas.SetTop(myLabel, 10);
                        myLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                        _view.xAxisContainer.Children.Add(myLabel);

                        myLabel = new Label();
                        myLabel.Content = (i + GridDeltaPhysicalX).ToString();
                        myLabel.Width = 40;
                        myLabel.FontSize = 11;
                        xscreen = GetXScreenFromPhysical(i + GridDeltaPhysicalX);
                        Canvas.SetLeft(myLabel, xscreen - myLabel.Width);
                        Canvas.SetTop(myLabel, 10);
                        myLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                    }
                    else
                    {
                        // Interior ticks (20, 40, 60): each label is centred on its tick by
                        // shifting it left by half its 40-unit width.
                        Canvas.SetLeft(myLabel, xscreen - myLabel.Width / 2);
                        Canvas.SetTop(myLabel, 10);
                        myLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    }

                    _view.xAxisContainer.Children.Add(myLabel);
                }
            }

            //YAXIS
            for (double i = GridStartPhysicalY; i <= YMaxPhysical; i += (GridDeltaPhysicalY))
            {
                // Major Y ticks run from −5 to 20 inclusive, six ticks 10 wide. Labels cover −5
                // through 15, plus one for 20 from the last-step branch.
                double yscreen = GetYScreenFromPhysical(i);

                Line myLine = new Line();
                myLine.Stroke = new SolidColorBrush(Colors.Black);
                myLine.StrokeThickness = 1;
                myLine.X1 = _view.yAxisContainer.Width - 10;
                myLine.X2 = _view.yAxisContainer.Width;
                myLine.Y1 = yscreen;
                myLine.Y2 = yscreen;
                _view.yAxisContainer.Children.Add(myLine);

                if (i < YMaxPhysical)
                {
                    Label myLabel = new Label();
                    myLabel.Content = i.ToString();
                    myLabel.Height = 40;
                    myLabel.Width = 40;
                    myLabel.FontSize = 11;

                    // The bottom label (−5) is placed with its bottom on the tick so it stays
                    // inside the canvas. Canvas.SetLeft is never called for the Y labels.
                    if (i == GridStartPhysicalY)
                    {
                        // Labels are rotated −90°, so Width acts as the vertical extent when
                        // centring on the tick.
                        Canvas.SetTop(myLabel, yscreen - myLabel.Height);
                        myLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
                        myLabel.VerticalContentAlignment = System.Windows.VerticalAlignment.Bottom;
                    }
                    else if (i + GridDeltaPhysicalY >= YMaxPhysical)
                    {
                        // Y = 15 with the constructor values. The centred label gets its own
                        // rotation and is added here, then myLabel becomes the label for 20, and
                        // the rotation after the branches applies to that new label.
                        Canvas.SetTop(myLabel, yscreen - myLabel.Width / 2);
                        myLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                        myLabel.VerticalContentAlignment = System.Windows.VerticalAlignment.Bottom;

                        RotateTransform rotateTransformUP = new RotateTransform(-90);
                        myLabel.LayoutTransform = rotateTransformUP;


                        _view.yAxisContainer.Children.Add(myLabel);

                        myLabel = new Label();
                        myLabel.Content = (i + GridDeltaPhysicalY).ToString();
                        myLabel.Height = 40;
                        myLabel.Width = 40;
                        myLabel.FontSize = 11;

                        // The top label is pinned to 0 instead of computing its screen Y from the
                        // maximum.
                        Canvas.SetTop(myLabel, 0);
                        myLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Right;
                        myLabel.VerticalContentAlignment = System.Windows.VerticalAlignment.Bottom;
                    }
                    else
                    {
                        // Interior Y labels (0, 5, 10) are centred on their ticks.
                        Canvas.SetTop(myLabel, yscreen - myLabel.Width / 2);
                        myLabel.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                        myLabel.VerticalContentAlignment = System.Windows.VerticalAlignment.Bottom;
                    }

                    // Every label added by the shared Add below is rotated −90°, including the −5
                    // label and the replacement label for the maximum.
                    RotateTransform rotateTransform = new RotateTransform(-90);
                    myLabel.LayoutTransform = rotateTransform;

                    _view.yAxisContainer.Children.Add(myLabel);
                }
            }
        }

        public void DrawFunctions()
        {
            // Curves are drawn in list order, so plane-strain lies on top of triaxial where they
            // overlap. _currentFunction must be set before this call.
            foreach (FipeakBoltonGraphFunction function in FunctionList)
            {
                DrawFunctionCurve(function);
            }
        }

        public void DrawFunctionCurve(FipeakBoltonGraphFunction currentFunction)
        {


            // Each call builds a new GraphCurveView and gives its view model screen-space copies
            // of the points, so the physical points stay as they are. The start point is the first
            // point's screen position, so each curve needs at least one point.
            GraphCurveView curveView = new GraphCurveView();

            (curveView.DataContext as GraphCurveViewModel).Points = new System.Windows.Media.PointCollection();

            // Example with a width of 400 and a height of 250: triaxial (20, 0) becomes (80, 200)
            // and (100, 10) becomes (400, 100).
            foreach (System.Windows.Point p in currentFunction.Points)
            {
                (curveView.DataContext as GraphCurveViewModel).Points.Add(new System.Windows.Point(GetXScreenFromPhysical(p.X), GetYScreenFromPhysical(p.Y)));
            }

            (curveView.DataContext as GraphCurveViewModel).StartPoint = new System.Windows.Point(GetXScreenFromPhysical(currentFunction.Points[0].X), GetYScreenFromPhysical(currentFunction.Points[0].Y));
            (curveView.DataContext as GraphCurveViewModel).Brush = new SolidColorBrush(currentFunction.Color);

            // _currentFunction must be set before drawing, or this throws; the selected curve is
            // drawn thicker.
            if (_currentFunction.Equals(currentFunction))
            {
                (curveView.DataContext as GraphCurveViewModel).Thickness = 3;
            }
            // The curve view is only appended, so callers that redraw clear functionContainer
            // first, as the button commands do.
            _view.functionContainer.Children.Add(curveView);
        }

        // Binding properties


        public const string UomXPropertyName = "UomX";

        /// <summary>
        /// Bound unit text; no other code in this class changes it from this initial value.
        /// </summary>
        private string _uomX = "uom";

        public string UomX
        {
            get
            {
                return _uomX;
            }
            set
            {
                Set<string>(UomXPropertyName, ref _uomX, value, true);
            }
        }

        public const string MouseHoldVisibilityPropertyName = "MouseHoldVisibility";
        /// <summary>
        /// Both visibility flags start Hidden, and no other code in this class sets them.
        /// </summary>
        private Visibility _mouseHoldVisibility = Visibility.Hidden;
        public Visibility MouseHoldVisibility
        {
            get
            {
                return _mouseHoldVisibility;
            }
            set
            {
                Set<Visibility>(MouseHoldVisibilityPropertyName, ref _mouseHoldVisibility, value, true);
            }
        }


        public const string MouseFreeVisibilityPropertyName = "MouseFreeVisibility";
        private Visibility _mouseFreeVisibility = Visibility.Hidden;
        public Visibility MouseFreeVisibility
        {
            get
            {
                return _mouseFreeVisibility;
            }
            set
            {
                Set<Visibility>(MouseFreeVisibilityPropertyName, ref _mouseFreeVisibility, value, true);
            }
        }



        /// <summary>
        /// functionIndex is 1-based and selects FunctionList[index−1] independently of the function
        /// argument, so the two must agree. Any other index changes only _currentFunction.
        /// </summary>
        private void SetCurrentFunction(FipeakBoltonGraphFunction function, int functionIndex)
        {
            // _currentFunction is set first, so a later DrawFunctions draws the new selection
            // thicker.
            _currentFunction = function;
            double yValOnCurrentFunction = 0;


            switch (functionIndex)
            {
                // Both cases recompute the marker at the stored Dr on the chosen curve. Example on
                // triaxial with Dr = 60: Y is 5, TargetY lands at 250 − 10·10 = 150 for a height
                // of 250, and the angle is 5.
                case 1:
                    TargetX = GetXScreenFromPhysical(_dr.Value.Value);
                    yValOnCurrentFunction = GetYOnFunctionByValue(FunctionList[0], _dr.Value.Value);
                    TargetY = GetYScreenFromPhysical(yValOnCurrentFunction);
                    Fipeak_Ficv = new PhysicalAngle(Math.Round(yValOnCurrentFunction,2));
                    break;
                case 2:
                    TargetX = GetXScreenFromPhysical(_dr.Value.Value);
                    yValOnCurrentFunction = GetYOnFunctionByValue(FunctionList[1], _dr.Value.Value);
                    TargetY = GetYScreenFromPhysical(yValOnCurrentFunction);
                    Fipeak_Ficv = new PhysicalAngle(Math.Round(yValOnCurrentFunction, 2));
                    break;
            }
        }






        /// <summary>
        /// Shared log4net logger; each command logs its own name at Debug level every time it runs.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(FipeakBoltonGraphViewModel));


        /// <summary>
        /// Two-element list built in the constructor; indices 0 and 1 are hard-coded in setView,
        /// SetCurrentFunction and both commands.
        /// </summary>
        private List<FipeakBoltonGraphFunction> FunctionList;
        private RelayCommand _function1ButtonCommand;

        public RelayCommand Function1ButtonCommand
        {
            get
            {
                // The command is created on first read and reused afterwards.
                return _function1ButtonCommand ?? (_function1ButtonCommand = new RelayCommand(ExecuteFunction1ButtonCommand));
            }
        }
        private void ExecuteFunction1ButtonCommand()
        {
            logger.Debug("ExecuteFunction1ButtonCommand");
            // The first click on an unchecked toggle only checks it and returns; the curve switch
            // happens on a later command while it is checked.
            if(Function1ButtonChecked == false)
            {
                Function1ButtonChecked = true;
                return;
            }
            // Clears the other toggle so that only one stays checked.
            Function2ButtonChecked = false;
            // Curves are cleared and redrawn so the thickness follows the new selection; the grid
            // and axes are kept.
            _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
            // SetCurrentFunction runs before DrawFunctions, so the triaxial curve is the one drawn
            // thicker.
            SetCurrentFunction(FunctionList[0], 1);
            DrawFunctions();
        }




        private RelayCommand _function2ButtonCommand;

        public RelayCommand Function2ButtonCommand
        {
            get
            {
                return _function2ButtonCommand ?? (_function2ButtonCommand = new RelayCommand(ExecuteFunction2ButtonCommand));
            }
        }
        private void ExecuteFunction2ButtonCommand()
        {
            logger.Debug("ExecuteFunction2ButtonCommand");
            // Same pattern as the triaxial command, mirrored for plane-strain with index 2 and
            // FunctionList[1].
            if (Function2ButtonChecked == false)
            {
                Function2ButtonChecked = true;
                return;
            }
            Function1ButtonChecked = false;
            _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);
            SetCurrentFunction(FunctionList[1], 2);

            DrawFunctions();
        }



        /// <summary>
        /// Toggle properties set by setView and by the commands; the commands read them to choose
        /// between only checking the button and switching the curve.
        /// </summary>
        public bool Function1ButtonChecked
        {
            get
            {
                return _function1ButtonChecked;
            }
            set
            {
                Set<bool>(Function1ButtonCheckedPropertyName, ref _function1ButtonChecked, value, false);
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
                Set<bool>(Function2ButtonCheckedPropertyName, ref _function2ButtonChecked, value, false);
            }
        }









        private RelayCommand _okCommand;

        /// <summary>
        /// Receives the final angle; the caller registers it through
        /// SetFipeak_FicvCalculatedCallBack.
        /// </summary>
        private Action<PhysicalAngle> _fipeak_FicvCalculatedCallBack;

        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            // Throws if no callback was registered through SetFipeak_FicvCalculatedCallBack before
            // OK.
            _fipeak_FicvCalculatedCallBack(_fipeak_Ficv);
            // The view closes only after the callback returns, so the callback runs while the
            // dialog is still open.
            _view.Close();
        }





        // Public functions
        public void SetFipeak_FicvCalculatedCallBack(Action<PhysicalAngle> callback)
        {
            // Replaces any earlier callback, since only one is held.
            _fipeak_FicvCalculatedCallBack = callback;
        }


        #region Events

        private void EventsRegistration()
        {
            // Subscribes to GraphFunction events; the handler is empty, so messages have no
            // effect.
            CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Register<ParatiePlus.Event.Event<GraphFunction>>(CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, this, GraphFunctionEventHandler);
        }



        private void GraphFunctionEventHandler(object recipient, ParatiePlus.Event.Event<GraphFunction> e)
        {
        }
        #endregion

    }
}
