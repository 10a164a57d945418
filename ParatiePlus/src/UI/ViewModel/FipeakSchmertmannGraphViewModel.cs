/*
 * Backs a dialog that plots the peak friction angle Fipeak against the relative density Dr on four
 * straight reference curves, and hands back the angle read from the selected curve. The
 * constructor fixes the physical axis ranges and builds the curves. setView then binds the view,
 * places the target marker and Fipeak for the first curve, and draws the grid, the axes and the
 * curves onto the view's canvases. The four function commands switch the current curve, turn the
 * other button flags off, recompute the target and Fipeak, and redraw every curve with the current
 * one thicker. OkCommand passes Fipeak to the callback stored by SetDrCalculatedCallBack and
 * closes the view.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Event;
using ParatiePlusLocalization;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Diagnostics;
using log4net;
using System.Linq;
using static System.Net.Mime.MediaTypeNames;


using System.Windows.Shapes;
using Line = System.Windows.Shapes.Line;
using System.Windows.Controls;
using Clipper2Lib;

using System.Windows.Automation.Peers;
using ClosedXML.Excel;
using ParatiePlus.UI.View;

namespace ParatiePlus.UI.ViewModel
{
    /// <summary>
    /// Set(name, ref field, value, flag) and RaisePropertyChanged come from the
    /// MvvmlightCompatViewModel base class; each bindable property pairs a backing field with a
    /// public name constant used for notification.
    /// </summary>
    public class FipeakSchmertmannGraphViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Half the size of the target marker in screen units; the TargetX and TargetY setters
        /// derive the marker's left, right, upper and lower edges by adding and subtracting this
        /// value.
        /// </summary>
        const double TARGET_RADIUS = 5.0;
        /// <summary>
        /// All command handlers log their own method name through this logger at debug level.
        /// </summary>
        private static readonly ILog logger = LogManager.GetLogger(typeof(FipeakSchmertmannGraphViewModel));
        /// <summary>
        /// Assigned only in setView; every drawing and screen-conversion method reads its
        /// containers, so it must be set before any of them runs.
        /// </summary>
        private FipeakSchmertmannGraphView _view;
        /// <summary>
        /// The curve drawn thicker; DrawFunctionCurve compares against it with Equals, so it must
        /// be non-null before any curve is drawn.
        /// </summary>
        private FipeakSchmertmannGraphFunction _currentFunction;
        /// <summary>
        /// Physical axis ranges shared by all four coordinate conversions; the constructor sets x
        /// to 0–100 and y to 28–46.
        /// </summary>
        private double XMaxPhysical;
        private double XMinPhysical;
        private double YMaxPhysical;
        private double YMinPhysical;
        /// <summary>
        /// Start value and step of the grid lines on each axis; DrawAxis also uses them for major
        /// ticks and uses a tenth of the step for minor ticks. The constructor overwrites the 1.0
        /// defaults with 10 and 2.
        /// </summary>
        private double GridStartPhysicalX;
        private double GridDeltaPhysicalX = 1.0;
        private double GridStartPhysicalY;
        private double GridDeltaPhysicalY = 1.0;
        /// <summary>
        /// Order matters: the four commands pick their curve by position, so button 1 maps to index
        /// 0 through to button 4 at index 3.
        /// </summary>
        private List<FipeakSchmertmannGraphFunction> FunctionList;

	    public const string DrPropertyName = "Dr";
	    /// <summary>
	    /// Relative density received in setView; SetCurrentFunction reads Dr.Value.Value to place
	    /// the target on whichever curve is chosen.
	    /// </summary>
	    private PhysicalPure _dr = new PhysicalPure();

        public PhysicalPure Dr
        {
            get
            {
                return _dr;
            }

            set
            {
                // Dr and Fipeak pass false as the last argument of Set, while the target, label
                // and brush properties pass true.
                Set(DrPropertyName, ref _dr, value, false);
            }
        }

        public const string FipeakPropertyName = "Fipeak";
        /// <summary>
        /// The angle handed to the callback on OK; setView and SetCurrentFunction replace it with a
        /// new PhysicalAngle rounded to two decimals.
        /// </summary>
        private PhysicalAngle _fipeak = new PhysicalAngle();

        public PhysicalAngle Fipeak
        {
            get
            {
                return _fipeak;
            }

            set
            {
                Set(FipeakPropertyName, ref _fipeak, value, false);
            }
        }

        public const string Function1ButtonCheckedPropertyName = "Function1ButtonChecked";

        private bool _function1ButtonChecked = false;

        public bool Function1ButtonChecked
        {
            get
            {
                return _function1ButtonChecked;
            }

            set
            {
                // Returning early on an equal value avoids a change notification when the commands
                // reassign a flag that already holds that value; the other three flags follow the
                // same pattern.
                if (_function1ButtonChecked == value)
                {
                    return;
                }

                _function1ButtonChecked = value;
                RaisePropertyChanged(Function1ButtonCheckedPropertyName);
            }
        }

        public const string Function2ButtonCheckedPropertyName = "Function2ButtonChecked";

        private bool _function2ButtonChecked = false;

        public bool Function2ButtonChecked
        {
            get
            {
                return _function2ButtonChecked;
            }

            set
            {
                if (_function2ButtonChecked == value)
                {
                    return;
                }

                _function2ButtonChecked = value;
                RaisePropertyChanged(Function2ButtonCheckedPropertyName);
            }
        }

        public const string Function3ButtonCheckedPropertyName = "Function3ButtonChecked";

        private bool _function3ButtonChecked = false;

        public bool Function3ButtonChecked
        {
            get
            {
                return _function3ButtonChecked;
            }

            set
            {
                if (_function3ButtonChecked == value)
                {
                    return;
                }

                _function3ButtonChecked = value;
                RaisePropertyChanged(Function3ButtonCheckedPropertyName);
            }
        }

        public const string Function4ButtonCheckedPropertyName = "Function4ButtonChecked";

        private bool _function4ButtonChecked = false;

        public bool Function4ButtonChecked
        {
            get
            {
                return _function4ButtonChecked;
            }

            set
            {
                if (_function4ButtonChecked == value)
                {
                    return;
                }

                _function4ButtonChecked = value;
                RaisePropertyChanged(Function4ButtonCheckedPropertyName);
            }
        }

        public const string TargetXPropertyName = "TargetX";

        private double _targetX;

        public double TargetX
        {
            get
            {
                return _targetX;
            }

            set
            {
                // Besides storing the value, the setter moves the marker's horizontal edges and
                // refreshes the physical x shown for the target; e.g. TargetX = 200 gives TargetXL
                // = 195 and TargetXR = 205.
                Set(TargetXPropertyName, ref _targetX, value, true);
                TargetXL = _targetX - TARGET_RADIUS;
                TargetXR = _targetX + TARGET_RADIUS;
                // GetXPhysicalFromScreen returns 0.0 while no view is bound, so the TargetX = 300
                // set in the constructor yields TargetXPhysical = 0 until setView runs.
                TargetXPhysical = GetXPhysicalFromScreen(_targetX);
            }
        }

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
                // Only the vertical edges are derived here; TargetY has no physical counterpart in
                // this class.
                Set(TargetYPropertyName, ref _targetY, value, true);
                TargetYU = _targetY - TARGET_RADIUS;
                TargetYD = _targetY + TARGET_RADIUS;
            }
        }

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
                Set(XAxisLabelPropertyName, ref _xAxisLabel, value, true);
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
                Set(YAxisLabelPropertyName, ref _yAxisLabel, value, true);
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
                Set(GraphTitlePropertyName, ref _graphTitle, value, true);
            }
        }

        public const string ArrowColorPropertyName = "ArrowColor";
        /// <summary>
        /// The colour and ArrowBrush both start as DarkGray, and the ArrowColor setter rebuilds the
        /// brush from every new colour so the two stay matched.
        /// </summary>
        private Color _arrowColor = (Color)ColorConverter.ConvertFromString("DarkGray");

        public Color ArrowColor
        {
            get
            {
                return _arrowColor;
            }

            set
            {
                Set(ArrowColorPropertyName, ref _arrowColor, value, true);
                // A fresh SolidColorBrush is created on each change rather than recolouring the
                // previous one.
                ArrowBrush = new SolidColorBrush(ArrowColor);
            }
        }

        public const string ArrowBrushPropertyName = "ArrowBrush";
        private SolidColorBrush _arrowBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("DarkGray"));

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
        /// <summary>
        /// Physical x of the target, written only by the TargetX setter.
        /// </summary>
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
        /// <summary>
        /// Defaults to the literal "uom"; nothing in this class replaces it.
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
                Set(UomXPropertyName, ref _uomX, value, true);
            }
        }

        public const string MouseHoldVisibilityPropertyName = "MouseHoldVisibility";
        /// <summary>
        /// Both mouse-related visibilities start Hidden.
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
                Set(MouseHoldVisibilityPropertyName, ref _mouseHoldVisibility, value, true);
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
                Set(MouseFreeVisibilityPropertyName, ref _mouseFreeVisibility, value, true);
            }
        }

        /// <summary>
        /// Builds the fixed graph: titles, axis ranges, grid steps and four two-point curves.
        /// Nothing is drawn here because no view is bound yet; setView does the drawing.
        /// </summary>
        public FipeakSchmertmannGraphViewModel()
        {
            // The title comes from the localized resource class, while the axis labels are literal
            // strings.
            GraphTitle = FipeakSchmertmannGraphRes.GraphTitle;

            XAxisLabel = "Dr (%)";
            YAxisLabel = "φ peak";


            // These screen positions are placeholders set before any view exists; setView
            // overwrites both.
            TargetX = 300;
            TargetY = 100;
            // Screen mapping divides by XMax − XMin and YMax − YMin, so these pairs must stay
            // distinct.
            XMinPhysical = 0; // x min
            XMaxPhysical = 100; // x max
            YMinPhysical = 28; // y min
            YMaxPhysical = 46; // y max
            // With these steps, vertical grid lines fall at 0, 10, …, 90 and horizontal ones at
            // 28, 30, …, 44.
            GridStartPhysicalX = 0;
            GridDeltaPhysicalX = 10;
            GridStartPhysicalY = 28;
            GridDeltaPhysicalY = 2;

            // Each curve is a straight line through two points at Dr 0 and 100, and its slope
            // matches the closed-form line in SetCurrentFunction: (42 − 28) / 100 = 0.14 here.
            // Changing a point requires changing that formula too.
            FipeakSchmertmannGraphFunction FSG1 = new FipeakSchmertmannGraphFunction();
            FSG1.Name = "Sabbia fine e uniforme";
            FSG1.Color = Colors.Crimson;
            FSG1.Uom = "°";
            FSG1.Points = new PointCollection();
            FSG1.Points.Add(new Point(0, 28));
            FSG1.Points.Add(new Point(100, 42));

            // Slope (43 − 31.5) / 100 = 0.115, the rate used for function 2 in SetCurrentFunction.
            FipeakSchmertmannGraphFunction FSG2 = new FipeakSchmertmannGraphFunction();
            FSG2.Name = "Sabbia media uniforme o sabbia fine ben graduata";
            FSG2.Color = Colors.SteelBlue;
            FSG2.Uom = "°";
            FSG2.Points = new PointCollection();
            FSG2.Points.Add(new Point(0, 31.5));
            FSG2.Points.Add(new Point(100, 43));

            // Slope (44.5 − 34.5) / 100 = 0.1, matching function 3.
            FipeakSchmertmannGraphFunction FSG3 = new FipeakSchmertmannGraphFunction();
            FSG3.Name = "Sabbia grossa uniforme o sabbia fine ben graduata";
            FSG3.Color = Colors.LightGreen;
            FSG3.Uom = "°";
            FSG3.Points = new PointCollection();
            FSG3.Points.Add(new Point(0, 34.5));
            FSG3.Points.Add(new Point(100, 44.5));


            // Slope (46 − 38) / 100 = 0.08, matching function 4.
            FipeakSchmertmannGraphFunction FSG4 = new FipeakSchmertmannGraphFunction();
            FSG4.Name = "Ghiaia media e fine o sabbia e ghiaia poco limosa";
            FSG4.Color = Colors.Chocolate;
            FSG4.Uom = "°";
            FSG4.Points = new PointCollection();
            FSG4.Points.Add(new Point(0, 38));
            FSG4.Points.Add(new Point(100, 46));



            // Insertion order sets the button-to-curve mapping used by the four commands and the
            // drawing order, so later curves are painted over earlier ones.
            FunctionList = new List<FipeakSchmertmannGraphFunction>();
            FunctionList.Add(FSG1);
            FunctionList.Add(FSG2);
            FunctionList.Add(FSG3);
            FunctionList.Add(FSG4);

            // Registers for graph-function messages once per instance.
            EventsRegistration();
        }


        /// <summary>
        /// Must run before any drawing or conversion because it binds the view. It selects curve 1
        /// and places the target for the given Dr. It then draws the grid, axes and curves exactly
        /// once, since DrawGrid and DrawAxis append without clearing.
        /// </summary>
        public void setView(FipeakSchmertmannGraphView View, double Dr)
        {
            // Set first: GetXScreenFromPhysical and GetYScreenFromPhysical read
            // _view.mainContainer.
            _view = View;

            this.Dr = new PhysicalPure(Dr);

            // Set before DrawFunctions so DrawFunctionCurve can compare curves against it.
            _currentFunction = FunctionList[0];

            // Repeats case 1 of SetCurrentFunction. With a 400 × 360 mainContainer and Dr = 50:
            // TargetX = 200, Fipeak = 28 + 7 = 35, TargetY = 360 − 7 · 360 / 18 = 220.
            TargetX = GetXScreenFromPhysical(Dr);
            TargetY = GetYScreenFromPhysical(28 + 0.14 * Dr);
            Fipeak = new PhysicalAngle(Math.Round(28 + 0.14 * Dr, 2));

            // Only the flag is set; the command is not executed, which is why drawing follows
            // directly below.
            Function1ButtonChecked = true;

            DrawGrid();
            DrawAxis();
            DrawFunctions();
        }

        /// <summary>
        /// Returns the physical y for a screen x. A mouse-driven function returns the physical
        /// value of the mouse's y. Otherwise it interpolates linearly between the stored points and
        /// clamps to the end values outside them. It returns 0 when Points is null or has fewer
        /// than two entries.
        /// </summary>
        public double GetYOnFunctionByMouse(GraphFunction function, double xScreen, double yScreenMouse)
        {
            double YOnFunction = 0;
            // The screen x is converted first because the stored points are in physical units;
            // this gives 0.0 when no view is bound.
            double xPhysical = GetXPhysicalFromScreen(xScreen);

            if (function.IsMouseFunction)
            {
                YOnFunction = GetYPhysicalFromScreen(yScreenMouse);
            }
            else
            {
                if (function.Points != null)
                {
                    if (function.Points.Count > 1)
                    {
                        // Left of or at the first point the first y is returned, and right of the
                        // last point the last y, so the curve extends flat beyond its ends; e.g. x
                        // = −5 on curve 2 gives 31.5.
                        if (xPhysical <= function.Points[0].X)
                        {
                            YOnFunction = function.Points[0].Y;
                        }
                        else if (xPhysical > function.Points[function.Points.Count-1].X)
                        {
                            YOnFunction = function.Points[function.Points.Count - 1].Y;
                        }
                        else
                        {
                            // The segment search assumes x grows along the points; a match
                            // requires x1 < x ≤ x2, so a value exactly on an inner point takes the
                            // segment ending there.
                            for (int i = 0; i < function.Points.Count - 1; i++)
                            {
                                double x1 = function.Points[i].X;
                                double x2 = function.Points[i + 1].X;

                                if (xPhysical > x1 && xPhysical <= x2)
                                {
                                    double y1 = function.Points[i].Y;
                                    double y2 = function.Points[i + 1].Y;

                                    double deltaXPhysical = x2 - x1;
                                    // A segment whose x step is below 0.0001, including a zero or
                                    // negative step, yields 0 instead of dividing by that step.
                                    if (deltaXPhysical < 0.0001)
                                    {
                                        YOnFunction = 0;
                                    }
                                    else
                                    {
                                        double deltaYPhysical = y2 - y1;
                                        // Example on curve 2, points (0, 31.5) and (100, 43), at x
                                        // = 50: 31.5 + 50 · 11.5 / 100 = 37.25.
                                        YOnFunction = y1 + (xPhysical - x1) * deltaYPhysical / deltaXPhysical;
                                    }
                                }
                            }
                        }
                    }
                }

            }

            return YOnFunction;
        }

        /// <summary>
        /// Linear map from physical x to canvas x with XMin at the left edge. Width 400 and value
        /// 50 give 50 · 400 / 100 = 200. It reads the Width property, which in WPF is NaN unless
        /// set explicitly, so mainContainer needs an explicit size.
        /// </summary>
        public double GetXScreenFromPhysical(double value)
        {
            return (value - XMinPhysical) * _view.mainContainer.Width / (XMaxPhysical - XMinPhysical);
        }

        /// <summary>
        /// Canvas y grows downward, so the value is subtracted from Height: YMin maps to the bottom
        /// and YMax to the top. With Height 360, 35 maps to 360 − 7 · 360 / 18 = 220.
        /// </summary>
        public double GetYScreenFromPhysical(double value)
        {
            return _view.mainContainer.Height - (value - YMinPhysical) * _view.mainContainer.Height / (YMaxPhysical - YMinPhysical);
        }

        public double GetXPhysicalFromScreen(double value)
        {
            // The only conversion guarded against a missing view or zero width; it falls back to
            // 0.0, which lets the TargetX setter run from the constructor.
            if (_view == null || _view.mainContainer == null || _view.mainContainer.Width == 0)
            {
                return 0.0;
            }

            return XMinPhysical + value * (XMaxPhysical - XMinPhysical) / _view.mainContainer.Width;
        }

        /// <summary>
        /// Inverse of GetYScreenFromPhysical: screen 0 gives 46 and screen 220 with Height 360
        /// gives 46 − 220 · 18 / 360 = 35. It has no guard, so a bound view with non-zero Height is
        /// required.
        /// </summary>
        public double GetYPhysicalFromScreen(double value)
        {
            return YMaxPhysical - value * (YMaxPhysical - YMinPhysical) / _view.mainContainer.Height;
        }

        /// <summary>
        /// Adds tan lines across mainContainer's full size to gridContainer. Nothing is removed
        /// first, so each call adds another set of lines.
        /// </summary>
        public void DrawGrid()
        {
            // The strict < stops before XMax, giving ten vertical lines at 0 through 90 and none
            // at the right edge; the horizontal loop likewise gives nine lines, 28 through 44.
            for (double x = GridStartPhysicalX; x < XMaxPhysical; x += GridDeltaPhysicalX)
            {
                double xScreen = GetXScreenFromPhysical(x);
                Line gridLine = new Line();
                gridLine.Stroke = new SolidColorBrush(Colors.Tan);
                gridLine.StrokeThickness = 1;
                gridLine.X1 = xScreen;
                gridLine.X2 = xScreen;
                gridLine.Y1 = 0;
                gridLine.Y2 = _view.mainContainer.Height;

                _view.gridContainer.Children.Add(gridLine);
            }

            for (double y = GridStartPhysicalY; y < YMaxPhysical; y += GridDeltaPhysicalY)
            {
                double yScreen = GetYScreenFromPhysical(y);
                Line gridLine = new Line();
                gridLine.Stroke = new SolidColorBrush(Colors.Tan);
                gridLine.StrokeThickness = 1;
                gridLine.X1 = 0;
                gridLine.X2 = _view.mainContainer.Width;
                gridLine.Y1 = yScreen;
                gridLine.Y2 = yScreen;

                _view.gridContainer.Children.Add(gridLine);
            }
        }

        /// <summary>
        /// Fills xAxisContainer and yAxisContainer with 5-unit minor ticks, 10-unit major ticks and
        /// labels. Like DrawGrid, it only appends.
        /// </summary>
        public void DrawAxis()
        {
            // Minor ticks every tenth of a grid step: with step 10 this gives 100 ticks at x = 0,
            // 1, …, 99.
            for (double x = GridStartPhysicalX; x < XMaxPhysical; x += GridDeltaPhysicalX / 10)
            {
                double xScreen = GetXScreenFromPhysical(x);
                Line gridLine = new Line();
                gridLine.Stroke = new SolidColorBrush(Colors.Black);
                gridLine.StrokeThickness = 1;
                gridLine.X1 = xScreen;
                gridLine.X2 = xScreen;
                gridLine.Y1 = 0;
                gridLine.Y2 = 5;

                _view.xAxisContainer.Children.Add(gridLine);

            }
            // Y minor ticks step by 0.2 and are drawn against the right edge of yAxisContainer, so
            // they point toward the plot.
            for (double y = GridStartPhysicalY; y < YMaxPhysical; y += GridDeltaPhysicalY / 10)
            {
                double yScreen = GetYScreenFromPhysical(y);
                Line gridLine = new Line();
                gridLine.Stroke = new SolidColorBrush(Colors.Black);
                gridLine.StrokeThickness = 1;
                gridLine.X1 = _view.yAxisContainer.Width - 5;
                gridLine.X2 = _view.yAxisContainer.Width;
                gridLine.Y1 = yScreen;
                gridLine.Y2 = yScreen;

                _view.yAxisContainer.Children.Add(gridLine);

            }


            // Uses ≤ so the end value also gets a major tick: eleven ticks at 0, 10, …, 100.
            for (double x = GridStartPhysicalX; x <= XMaxPhysical; x += GridDeltaPhysicalX)
            {
                double xScreen = GetXScreenFromPhysical(x);
                Line gridLine = new Line();
                gridLine.Stroke = new SolidColorBrush(Colors.Black);
                gridLine.StrokeThickness = 1;
                gridLine.X1 = xScreen;
                gridLine.X2 = xScreen;
                gridLine.Y1 = 0;
                gridLine.Y2 = 10;

                _view.xAxisContainer.Children.Add(gridLine);

                // The end value is labelled during the previous iteration, so this iteration draws
                // only its tick.
                if (x < XMaxPhysical)
                {
                    Label lblX = new Label();
                    lblX.Content = x.ToString();
                    lblX.Width = 40;
                    lblX.FontSize = 11;

                    if (x == GridStartPhysicalX)
                    {
                        // The first label is left-aligned starting at its tick so it does not
                        // extend left of the axis origin.
                        Canvas.SetLeft(lblX, xScreen);
                        Canvas.SetTop(lblX, 10);
                        lblX.HorizontalContentAlignment = HorizontalAlignment.Left;
                    }
                    else if (x + GridDeltaPhysicalX >= XMaxPhysical)
                    {
                        // Reached on the last labelled step (x = 90 with step 10). This label is
                        // centred and added here, because lblX is then reused for the end value.
                        Canvas.SetLeft(lblX, xScreen - lblX.Width / 2);
                        Canvas.SetTop(lblX, 10);
                        lblX.HorizontalContentAlignment = HorizontalAlignment.Center;

                        _view.xAxisContainer.Children.Add(lblX);

                        // The end value (100) gets its own label, right-aligned and placed so its
                        // 40-unit box ends at the screen position of 100, which keeps it inside
                        // the axis.
                        lblX = new Label();
                        lblX.Content = (x + GridDeltaPhysicalX).ToString();
                        lblX.Width = 40;
                        lblX.FontSize = 11;
                        xScreen = GetXScreenFromPhysical(x + GridDeltaPhysicalX);
                        Canvas.SetLeft(lblX, xScreen - lblX.Width);
                        Canvas.SetTop(lblX, 10);
                        lblX.HorizontalContentAlignment = HorizontalAlignment.Right;
                    }
                    else
                    {
                        // Inner labels are 40 units wide, so shifting left by 20 centres them on
                        // their tick.
                        Canvas.SetLeft(lblX, xScreen - lblX.Width / 2);
                        Canvas.SetTop(lblX, 10);
                        lblX.HorizontalContentAlignment = HorizontalAlignment.Center;
                    }

                    // Adds either the single label of this step or, on the last step, the
                    // end-value label that replaced the one already added.
                    _view.xAxisContainer.Children.Add(lblX);
                }

            }

            // Major y ticks at 28, 30, …, 46, each drawn 10 units in from the right edge of
            // yAxisContainer.
            for (double y = GridStartPhysicalY; y <= YMaxPhysical; y += GridDeltaPhysicalY)
            {
                double yScreen = GetYScreenFromPhysical(y);
                Line gridLine = new Line();
                gridLine.Stroke = new SolidColorBrush(Colors.Black);
                gridLine.StrokeThickness = 1;
                gridLine.X1 = _view.yAxisContainer.Width-10;
                gridLine.X2 = _view.yAxisContainer.Width;
                gridLine.Y1 = yScreen;
                gridLine.Y2 = yScreen;

                _view.yAxisContainer.Children.Add(gridLine);

                // As on the x axis, the top value is labelled one iteration early, so the 46 tick
                // gets no label of its own here.
                if (y < YMaxPhysical)
                {
                    Label lblY = new Label();
                    lblY.Content = y.ToString();
                    lblY.Height = 40;
                    lblY.Width = 40;
                    lblY.FontSize = 11;

                    // The bottom label's box is placed to end at the 28 tick, so it does not run
                    // below the axis origin.
                    if (y == GridStartPhysicalY)
                    {
                        Canvas.SetTop(lblY, yScreen - lblY.Height);
                        lblY.HorizontalContentAlignment = HorizontalAlignment.Left;
                        lblY.VerticalContentAlignment = VerticalAlignment.Bottom;
                    }
                    else if (y + GridDeltaPhysicalY >= YMaxPhysical)
                    {
                        // Last labelled step (y = 44 with step 2): the centred label is rotated
                        // and added here because lblY is then reused for the top value.
                        Canvas.SetTop(lblY, yScreen - lblY.Width / 2);
                        lblY.HorizontalContentAlignment = HorizontalAlignment.Center;
                        lblY.VerticalContentAlignment = VerticalAlignment.Bottom;
                        // This label is added before the line-762 rotation, so it needs its own
                        // rotation here.
                        RotateTransform d = new RotateTransform(-90);
                        lblY.LayoutTransform = d;

                        _view.yAxisContainer.Children.Add(lblY);

                        lblY = new Label();
                        lblY.Content = (y + GridDeltaPhysicalY).ToString();
                        lblY.Height = 40;
                        lblY.Width = 40;
                        lblY.FontSize = 11;

                        Canvas.SetTop(lblY, yScreen - lblY.Height);
                        lblY.HorizontalContentAlignment = HorizontalAlignment.Right;
                        lblY.VerticalContentAlignment = VerticalAlignment.Bottom;
                    }
                    else
                    {
                        Canvas.SetTop(lblY, yScreen - lblY.Width / 2);
                        lblY.HorizontalContentAlignment = HorizontalAlignment.Center;
                        lblY.VerticalContentAlignment = VerticalAlignment.Bottom;
                    }

                    // Rotating by −90 makes the y labels read upward; since the transform changes
                    // layout, the 40 × 40 box keeps the same footprint.
                    lblY.LayoutTransform = new RotateTransform(-90);

                    _view.yAxisContainer.Children.Add(lblY);
                }
            }
        }

        /// <summary>
        /// Draws every curve in list order into functionContainer. Callers that redraw must clear
        /// that container first, as the commands do.
        /// </summary>
        public void DrawFunctions()
        {
            foreach (FipeakSchmertmannGraphFunction f in FunctionList)
            {
                DrawFunctionCurve(f);
            }
        }

        /// <summary>
        /// Builds one GraphCurveView per curve and fills its view model with screen points. The
        /// DataContext is cast with as, so it must be a GraphCurveViewModel. At least one point is
        /// needed for StartPoint.
        /// </summary>
        public void DrawFunctionCurve(FipeakSchmertmannGraphFunction currentFunction)
        {
            GraphCurveView graphCurve = new GraphCurveView();


            (graphCurve.DataContext as GraphCurveViewModel).Points = new PointCollection();
            // Points are converted one by one from physical to screen units; e.g. curve 1 at (100,
            // 42) maps to (Width, Height − 14 · Height / 18).
            foreach (Point p in currentFunction.Points)
            {
                (graphCurve.DataContext as GraphCurveViewModel).Points.Add(new Point(GetXScreenFromPhysical(p.X), GetYScreenFromPhysical(p.Y)));

            }

            (graphCurve.DataContext as GraphCurveViewModel).StartPoint = new Point(GetXScreenFromPhysical(currentFunction.Points[0].X), GetYScreenFromPhysical(currentFunction.Points[0].Y));

            (graphCurve.DataContext as GraphCurveViewModel).Brush = new SolidColorBrush(currentFunction.Color);


            // Only the current curve gets thickness 3; the others keep the view model's default.
            if (_currentFunction.Equals(currentFunction))
            {
                (graphCurve.DataContext as GraphCurveViewModel).Thickness = 3;
            }

            _view.functionContainer.Children.Add(graphCurve);

        }

        /// <summary>
        /// Makes the chosen curve current and recomputes the target and Fipeak from that curve's
        /// closed-form line. Callers pass the list entry and its 1-based button number together.
        /// </summary>
        private void SetCurrentFunction(FipeakSchmertmannGraphFunction function, int functionIndex)
        {
            _currentFunction = function;

            // Each case repeats the line through the curve's two constructor points; with Dr = 50,
            // case 2 gives 31.5 + 5.75 = 37.25.
            switch (functionIndex)
            {
                case 1:
                    TargetX = GetXScreenFromPhysical(Dr.Value.Value);
                    TargetY = GetYScreenFromPhysical(28 + 0.14 * Dr.Value.Value);
                    Fipeak = new PhysicalAngle(Math.Round(28 + 0.14 * Dr.Value.Value, 2));
                    break;
                case 2:
                    TargetX = GetXScreenFromPhysical(Dr.Value.Value);
                    TargetY = GetYScreenFromPhysical(31.5 + 0.115 * Dr.Value.Value);
                    Fipeak = new PhysicalAngle(Math.Round(31.5 + 0.115 * Dr.Value.Value, 2));
                    break;
                case 3:
                    TargetX = GetXScreenFromPhysical(Dr.Value.Value);
                    TargetY = GetYScreenFromPhysical(34.5 + 0.1 * Dr.Value.Value);
                    Fipeak = new PhysicalAngle(Math.Round(34.5 + 0.1 * Dr.Value.Value, 2));
                    break;
                case 4:
                    TargetX = GetXScreenFromPhysical(Dr.Value.Value);
                    TargetY = GetYScreenFromPhysical(38 + 0.08 * Dr.Value.Value);
                    Fipeak = new PhysicalAngle(Math.Round(38 + 0.08 * Dr.Value.Value, 2));
                    break;
                // Any other index changes only _currentFunction and leaves the target and Fipeak
                // as they were.
                default:
                    break;
            }
        }

        private RelayCommand _function1ButtonCommand;
        public RelayCommand Function1ButtonCommand
        {
            get
            {
                // The command is created on first access and reused afterward; the other commands
                // follow the same pattern.
                return _function1ButtonCommand ?? (_function1ButtonCommand = new RelayCommand(ExecuteFunction1ButtonCommand));
            }
        }


        /// <summary>
        /// Selects curve 1. If the flag is false when this runs, it is set back to true and the
        /// method returns with no redraw. Only when the flag is true does it clear the other flags,
        /// switch curves and redraw.
        /// </summary>
        private void ExecuteFunction1ButtonCommand()
        {
            logger.Debug(MethodBase.GetCurrentMethod().Name);

            if (!Function1ButtonChecked)
            {
                Function1ButtonChecked = true;
                return;
            }
            Function2ButtonChecked = false;
            Function3ButtonChecked = false;
            Function4ButtonChecked = false;

            // Every existing curve view is removed so the redraw does not stack a second copy on
            // top.
            _view.functionContainer.Children.RemoveRange(0, _view.functionContainer.Children.Count);

            // Must precede DrawFunctions so the new current curve is the one drawn thicker.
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


        /// <summary>
        /// Same sequence as command 1, for curve 2 at list index 1.
        /// </summary>
        private void ExecuteFunction2ButtonCommand()
        {
            logger.Debug(MethodBase.GetCurrentMethod().Name);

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

        private RelayCommand _function3ButtonCommand;
        public RelayCommand Function3ButtonCommand
        {
            get
            {
                return _function3ButtonCommand ?? (_function3ButtonCommand = new RelayCommand(ExecuteFunction3ButtonCommand));
            }
        }


        /// <summary>
        /// Same sequence as command 1, for curve 3 at list index 2.
        /// </summary>
        private void ExecuteFunction3ButtonCommand()
        {
            logger.Debug(MethodBase.GetCurrentMethod().Name);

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

        private RelayCommand _function4ButtonCommand;
        public RelayCommand Function4ButtonCommand
        {
            get
            {
                return _function4ButtonCommand ?? (_function4ButtonCommand = new RelayCommand(ExecuteFunction4ButtonCommand));
            }
        }


        /// <summary>
        /// Same sequence as command 1, for curve 4 at list index 3.
        /// </summary>
        private void ExecuteFunction4ButtonCommand()
        {
            logger.Debug(MethodBase.GetCurrentMethod().Name);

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

        private RelayCommand _okCommand;
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(ExecuteOkCommand));
            }
        }


        /// <summary>
        /// Hands the current Fipeak to the stored callback, then closes the view. The callback must
        /// have been set with SetDrCalculatedCallBack, since a null delegate here throws before the
        /// view closes.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug(MethodBase.GetCurrentMethod().Name);
            _drCalculatedCallBack(Fipeak);
            _view.Close();
        }

        /// <summary>
        /// Receives the final angle on OK; a later call to SetDrCalculatedCallBack replaces the
        /// earlier one.
        /// </summary>
        private Action<PhysicalAngle> _drCalculatedCallBack;

        public void SetDrCalculatedCallBack(Action<PhysicalAngle> callback)
        {
            _drCalculatedCallBack = callback;

        }


        private void EventsRegistration()
        {
            // WeakReferenceMessenger holds recipients weakly, so this registration alone does not
            // keep the view model alive. Event<GraphFunction> messages are routed to
            // GraphFunctionEventHandler.
            WeakReferenceMessenger.Default.Register<Event<GraphFunction>>(this, GraphFunctionEventHandler);   
        }

        private void GraphFunctionEventHandler(object recipient, Event<GraphFunction> e)
        {
           
        }
    }
}
