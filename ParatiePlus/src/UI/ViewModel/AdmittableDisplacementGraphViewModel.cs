/*
 * Plots two straight boundary lines through the origin on the view's canvases, places a marker at
 * x = product of four input coefficients and y = DxPerm, and classifies that point into an R of 1,
 * 1.5 or 2 by which side of the lines it lies. The constructor fixes captions, axis ranges, grid
 * steps and the lines, scaling y by conversionFactor. setView must come first, because every
 * screen mapping reads the view's container size; it seeds the inputs, computes the marker and R,
 * refreshes the text boxes and draws. UpdateTarget repeats the marker step, and the OK command
 * passes R and the base acceleration to a preset callback.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ParatiePlus.Event;
using ParatiePlus.UI.View;
using ParatiePlus.UI.ViewModel;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ParatiePlus.Event;
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.UI.ViewModel;
using System.Windows.Shapes;
using Canvas = System.Windows.Controls.Canvas;
using log4net;
using ParatiePlus.UI.View;
using ParatiePlus.UI.Component.View;

namespace ParatiePlus.UI.ViewModel
{
    public class AdmittableDisplacementGraphViewModel : MvvmlightCompatViewModel
    {
        /// <summary>
        /// Half-size of the marker in screen units: the TargetX and TargetY setters derive the
        /// marker's left/right and top/bottom edges by subtracting and adding it, e.g. TargetX 300
        /// gives TargetXL 295 and TargetXR 305.
        /// </summary>
        const double TARGET_RADIUS = 5;

        private static readonly ILog logger = LogManager.GetLogger(typeof(AdmittableDisplacementGraphViewModel));
        /// <summary>
        /// Set only by setView; every screen/physical conversion and drawing method reads its
        /// containers, so only GetXPhysicalFromScreen may run while it is still null.
        /// </summary>
        AdmittableDisplacementGraphView _view;

        /// <summary>
        /// Read afresh on every access from ApplicationService's MeterUnitToCurrentUom, so the
        /// constructor and the drawing methods each use the factor current at that moment; it
        /// scales only y quantities, the line slopes and the line names, never any x value.
        /// </summary>
        public double conversionFactor
        {
            get
            {
                var x = ParatiePlus.Util.ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value;
                return x.Value;
            }
        }

        /// <summary>
        /// Physical axis extents set in the constructor; the screen mappings divide by their
        /// differences, so XMax must differ from XMin and YMax from YMin. With a factor of 1 the
        /// plot spans x 0 to 0.5 and y 0 to 0.16.
        /// </summary>
        double XMaxPhysical;
        double XMinPhysical;
        double YMaxPhysical;
        double YMinPhysical;

        /// <summary>
        /// Start and spacing of grid lines and major ticks in physical units; DrawAxis uses a tenth
        /// of each delta for minor ticks. With a factor of 1, x lines fall every 0.1 and y lines
        /// every 0.02.
        /// </summary>
        double GridStartPhysicalX;
        double GridDeltaPhysicalX = 1;
        double GridStartPhysicalY;
        double GridDeltaPhysicalY = 1;

        /// <summary>
        /// Boundary lines drawn by DrawFunctions, filled once in the constructor with two entries.
        /// </summary>
        List<AdmittableDisplacementGraphFunction> FunctionList;

        public const string BaseAccelerationCoefficientPropertyName = "BaseAcceleration";
        PhysicalPure _baseAccelerationCoefficient = new PhysicalPure();

        public const string SsPropertyName = "Ss";
        PhysicalPure _ss = new PhysicalPure();

        public const string StPropertyName = "St";
        PhysicalPure _st = new PhysicalPure();

        public const string IPropertyName = "I";
        PhysicalPure _i = new PhysicalPure();

        public const string DxPermPropertyName = "DxPerm";
        PhysicalLength _dxPerm = new PhysicalLength();

        public const string RPropertyName = "R";
        PhysicalPure _r = new PhysicalPure();

        public const string TargetXPropertyName = "TargetX";
        double _targetX;

        public const string TargetYPropertyName = "TargetY";
        double _targetY;

        public const string TargetXLPropertyName = "TargetXL";
        double _targetXL;

        public const string TargetXRPropertyName = "TargetXR";
        double _targetXR;

        public const string TargetYUPropertyName = "TargetYU";
        double _targetYU;

        public const string TargetYDPropertyName = "TargetYD";
        double _targetYD;

        public const string XAxisLabelPropertyName = "XAxisLabel";
        string _xAxisLabel = "";

        public const string YAxisLabelPropertyName = "YAxisLabel";
        string _yAxisLabel = "";

        public const string GraphTitlePropertyName = "GraphTitle";
        string _graphTitle = "";

        public const string ArrowColorPropertyName = "ArrowColor";
        Color _arrowColor = Colors.DarkGray;

        public const string ArrowBrushPropertyName = "ArrowBrush";
        SolidColorBrush _arrowBrush = new SolidColorBrush(Colors.DarkGray);

        public const string TargetXPhysicalPropertyName = "TargetXPhysical";
        double _targetXPhysical;

        public const string UomXPropertyName = "UomX";
        string _uomX = "uom";

        public const string MouseHoldVisibilityPropertyName = "MouseHoldVisibility";
        Visibility _mouseHoldVisibility = Visibility.Hidden;

        public const string MouseFreeVisibilityPropertyName = "MouseFreeVisibility";
        Visibility _mouseFreeVisibility = Visibility.Hidden;

        public AdmittableDisplacementGraphViewModel()
        {
            GraphTitle = ParatiePlusLocalization.AdmittableDisplacementGraphRes.GraphTitle;
            XAxisLabel = ParatiePlusLocalization.AdmittableDisplacementGraphRes.XAxisLabel;
            // Appends the current length unit label in parentheses, matching the conversionFactor
            // scaling applied to the whole y range.
            YAxisLabel = ParatiePlusLocalization.AdmittableDisplacementGraphRes.YAxisLabel + " (" + ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + ")";

            // These run before any view is attached, so TargetXPhysical comes out 0 through the
            // null-view guard in GetXPhysicalFromScreen; setView later overwrites both targets.
            TargetX = 300;
            TargetY = 100;

            XMinPhysical = 0;
            XMaxPhysical = 0.5;
            YMinPhysical = 0;
            // The y range and y grid step are in the current length unit: with a factor of 1000
            // the top becomes 160 and y grid lines fall every 20.
            YMaxPhysical = 0.16 *conversionFactor;

            GridStartPhysicalX = 0;
            GridDeltaPhysicalX = 0.1;
            GridStartPhysicalY = 0;
            GridDeltaPhysicalY = 0.02 * conversionFactor;

            // Each line runs from the origin to the right edge x = 0.5 with slope 0.2 times the
            // factor, so its end y is 0.1 at factor 1; this slope is the lower threshold used in
            // GetResponseFactorByXY, and the name is built from the same scaled coefficient.
            AdmittableDisplacementGraphFunction functionAcutoLieveA = new AdmittableDisplacementGraphFunction();
            functionAcutoLieveA.Name = (0.2 * conversionFactor).ToString() + " α S";
            functionAcutoLieveA.Color = Colors.Crimson;
            functionAcutoLieveA.Uom = "°";
            functionAcutoLieveA.Points = new System.Windows.Media.PointCollection();
            functionAcutoLieveA.Points.Add(new System.Windows.Point(0, 0));
            functionAcutoLieveA.Points.Add(new System.Windows.Point(0.5, 0.2 * conversionFactor * 0.5));
            
            // Second line with slope 0.3 times the factor, ending at y 0.15 at factor 1; it is the
            // upper threshold in GetResponseFactorByXY.
            AdmittableDisplacementGraphFunction functionAcutoLieveB = new AdmittableDisplacementGraphFunction();
            functionAcutoLieveB.Name = (0.3 * conversionFactor).ToString() + " α S";
            functionAcutoLieveB.Color = Colors.SteelBlue;
            functionAcutoLieveB.Uom = "°";
            functionAcutoLieveB.Points = new System.Windows.Media.PointCollection();
            functionAcutoLieveB.Points.Add(new System.Windows.Point(0, 0));
            functionAcutoLieveB.Points.Add(new System.Windows.Point(0.5, 0.3 * conversionFactor * 0.5));
            
            FunctionList = new List<AdmittableDisplacementGraphFunction>();
            FunctionList.Add(functionAcutoLieveA);
            FunctionList.Add(functionAcutoLieveB);

            EventsRegistration();
        }

        /// <summary>
        /// Must be called once the view's mainContainer has its Width and Height, because the
        /// target is computed through the screen mappings right here. Nothing clears the
        /// containers, so each call adds another full set of grid, axis, curve and caption shapes.
        /// </summary>
        public void setView(AdmittableDisplacementGraphView View, double aBase, double Ss, double St, double I)
        {
            this._view = View;
            // set initial value in the Efg graphical controls
            BaseAccelerationCoefficient = new PhysicalPure(aBase);
            this.Ss = new PhysicalPure(Ss);
            this.St = new PhysicalPure(St);
            this.I = new PhysicalPure(I);
            // DxPerm is reset to zero, so the marker starts on the x-axis at screen y equal to the
            // container height. Its x is the product of the four coefficients mapped to screen,
            // e.g. 0.25·1.2·1·1 = 0.3 gives 300 on a 500-wide container with the 0 to 0.5 range.
            DxPerm = new PhysicalLength(0);
            // set the target for the arrow
            TargetX = GetXScreenFromPhysical(aBase * Ss * St * I);
            double anDxPerm = DxPerm.Value.Value;
            TargetY = GetYScreenFromPhysical(anDxPerm);
            // R is classified from the marker converted back to physical units, so it sees the
            // same point as the marker up to floating rounding; with y 0 and a non-negative x it
            // comes out 1.
            R = new PhysicalPure(GetResponseFactorByXY(GetXPhysicalFromScreen(TargetX), GetYPhysicalFromScreen(TargetY)));
            // update physical data
            UpdateBinding();

            // Drawing follows the call order: grid into gridContainer, ticks and numbers into the
            // two axis containers, then boundary lines and region captions into functionContainer.
            DrawGrid();
            DrawAxis();
            DrawFunctions();
            DrawLabelOnRegion();
        }

        public PhysicalPure BaseAccelerationCoefficient
        {
            get
            {
                return _baseAccelerationCoefficient;
            }
            set
            {
                // Like the Ss, St, I, DxPerm and R setters, this passes false to Set; setView and
                // UpdateTarget refresh the bound text boxes explicitly through UpdateBinding
                // afterwards.
                Set(BaseAccelerationCoefficientPropertyName, ref _baseAccelerationCoefficient, value, false);
            }
        }

        public PhysicalPure Ss
        {
            get
            {
                return _ss;
            }
            set
            {
                Set(SsPropertyName, ref _ss, value, false);
            }
        }

        public PhysicalPure St
        {
            get
            {
                return _st;
            }
            set
            {
                Set(StPropertyName, ref _st, value, false);
            }
        }

        public PhysicalPure I
        {
            get
            {
                return _i;
            }
            set
            {
                Set(IPropertyName, ref _i, value, false);
            }
        }

        public PhysicalLength DxPerm
        {
            get
            {
                return _dxPerm;
            }
            set
            {
                Set(DxPermPropertyName, ref _dxPerm, value, false);
            }
        }

        public PhysicalPure R
        {
            get
            {
                return _r;
            }
            set
            {
                Set(RPropertyName, ref _r, value, false);
            }
        }

        public double TargetX
        {
            get
            {
                return _targetX;
            }
            set
            {
                // Setting TargetX also recomputes the marker's edge coordinates and its physical
                // x, so callers assign only the centre; TargetXPhysical stays 0 while no view is
                // attached.
                Set(TargetXPropertyName, ref _targetX, value, true);
                TargetXL = TargetX - TARGET_RADIUS;
                TargetXR = TargetX + TARGET_RADIUS;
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
                // Only the vertical edges follow TargetY; unlike TargetX, no physical y value is
                // kept.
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

        public Color ArrowColor
        {
            get
            {
                return _arrowColor;
            }
            set
            {
                // A new brush is built on each colour change so ArrowBrush mirrors ArrowColor;
                // setting ArrowBrush directly does not change ArrowColor.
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
        /// Returns a physical y for a screen x: for a mouse function it is the mouse's own y
        /// converted, otherwise it interpolates linearly along the function's points. Functions
        /// with null or fewer than two points give 0.
        /// </summary>
        public double GetYOnFunctionByMouse(GraphFunction function, double xScreen, double yScreenMouse)
        {
            double returnValue = 0;
            double xPhysical = GetXPhysicalFromScreen(xScreen);
            if (function.IsMouseFunction)
            {
                returnValue = GetYPhysicalFromScreen(yScreenMouse);
            }
            else
            {
                if (function.Points != null && function.Points.Count > 1)
                {
                    // Points are taken as ordered by increasing X; an x at or left of the first
                    // point takes its Y, and an x right of the last point takes the last Y.
                    if (xPhysical <= function.Points[0].X)
                    {
                        returnValue = function.Points[0].Y;
                    }
                    else if (xPhysical > function.Points[function.Points.Count - 1].X)
                    {
                        returnValue = function.Points[function.Points.Count - 1].Y;
                    }
                    else
                    {
                        for (int i = 0; i < function.Points.Count - 1; i++)
                        {
                            double x1 = function.Points[i].X;
                            double x2 = function.Points[i + 1].X;
                            double y1 = function.Points[i].Y;
                            double y2 = function.Points[i + 1].Y;
                            // Segments are open on the left and closed on the right, so an x equal
                            // to an inner point is taken from the segment ending there. Example:
                            // points (0,0) and (0.5,0.1) with x 0.25 give 0 + 0.25·0.1/0.5 = 0.05.
                            if (xPhysical > x1 && xPhysical <= x2)
                            {
                                double deltaX = x2 - x1;
                                // A segment narrower than 0.0001 in x yields 0 instead of dividing
                                // by a near-zero width.
                                if (deltaX < 0.0001)
                                {
                                    returnValue = 0;
                                }
                                else
                                {
                                    double deltaY = y2 - y1;
                                    returnValue = y1 + (xPhysical - x1) * deltaY / deltaX;
                                }
                            }
                        }
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Linear map from physical x to canvas x with the minimum at the left edge: on a 500-wide
        /// container with range 0 to 0.5, x 0.1 maps to 100. Unlike GetXPhysicalFromScreen it has
        /// no guard and needs _view set.
        /// </summary>
        public double GetXScreenFromPhysical(double value)
        {
            return (value - XMinPhysical) * _view.mainContainer.Width / (XMaxPhysical - XMinPhysical);
        }

        /// <summary>
        /// Flips the y direction because canvas y grows downward: YMin lands at the container's
        /// Height and YMax at 0. With Height 320 and range 0 to 0.16, y 0.04 maps to 320 - 80 =
        /// 240.
        /// </summary>
        public double GetYScreenFromPhysical(double value)
        {
            return _view.mainContainer.Height - (value - YMinPhysical) * _view.mainContainer.Height / (YMaxPhysical - YMinPhysical);
        }

        /// <summary>
        /// Inverse of GetXScreenFromPhysical; returns 0 without a view or with zero width, which is
        /// what lets the TargetX setter run from the constructor.
        /// </summary>
        public double GetXPhysicalFromScreen(double value)
        {
            if (_view == null || _view.mainContainer == null || _view.mainContainer.Width == 0)
            {
                return 0;
            }
            return XMinPhysical + value * (XMaxPhysical - XMinPhysical) / _view.mainContainer.Width;
        }

        /// <summary>
        /// Inverse of GetYScreenFromPhysical: screen 240 on Height 320 gives 0.16 - 240·0.16/320 =
        /// 0.04. It has no guard, so it needs _view set.
        /// </summary>
        public double GetYPhysicalFromScreen(double value)
        {
            return YMaxPhysical - value * (YMaxPhysical - YMinPhysical) / _view.mainContainer.Height;
        }

        /// <summary>
        /// Grid values are accumulated by repeated addition and stop before the maximum because the
        /// test is strict; with a factor of 1, vertical lines sit at 0 through 0.4 and horizontal
        /// ones at 0 through 0.14, each spanning the whole container.
        /// </summary>
        public void DrawGrid()
        {
            double currentGridValueX = GridStartPhysicalX;
            while (currentGridValueX < XMaxPhysical)
            {
                double xScreen = GetXScreenFromPhysical(currentGridValueX);
                Line xLine = new Line();
                xLine.Stroke = new SolidColorBrush(Colors.Tan);
                xLine.StrokeThickness = 1;
                xLine.X1 = xScreen;
                xLine.X2 = xScreen;
                xLine.Y1 = 0;
                xLine.Y2 = _view.mainContainer.Height;
                _view.gridContainer.Children.Add(xLine);
                currentGridValueX += GridDeltaPhysicalX;
            }
            double currentGridValueY = GridStartPhysicalY;
            while (currentGridValueY < YMaxPhysical)
            {
                double yScreen = GetYScreenFromPhysical(currentGridValueY);
                Line yLine = new Line();
                yLine.Stroke = new SolidColorBrush(Colors.Tan);
                yLine.StrokeThickness = 1;
                yLine.X1 = 0;
                yLine.X2 = _view.mainContainer.Width;
                yLine.Y1 = yScreen;
                yLine.Y2 = yScreen;
                _view.gridContainer.Children.Add(yLine);
                currentGridValueY += GridDeltaPhysicalY;
            }
        }

        /// <summary>
        /// Works in two passes per axis: first 5-unit minor ticks every tenth of a grid step, then
        /// 10-unit major ticks at each grid step up to and including the maximum, carrying numeric
        /// labels. Positions are accumulated by repeated addition, so values near the maximum are
        /// subject to floating rounding.
        /// </summary>
        public void DrawAxis()
        {
            double currentGridValueX = GridStartPhysicalX;
            while (currentGridValueX < XMaxPhysical)
            {
                double xScreen = GetXScreenFromPhysical(currentGridValueX);
                Line xLine = new Line();
                xLine.Stroke = new SolidColorBrush(Colors.Black);
                xLine.StrokeThickness = 1;
                xLine.X1 = xScreen;
                xLine.X2 = xScreen;
                xLine.Y1 = 0;
                xLine.Y2 = 5;
                _view.xAxisContainer.Children.Add(xLine);
                currentGridValueX += GridDeltaPhysicalX / 10;
            }
            double currentGridValueY = GridStartPhysicalY;
            while (currentGridValueY < YMaxPhysical)
            {
                double yScreen = GetYScreenFromPhysical(currentGridValueY);
                Line yLine = new Line();
                yLine.Stroke = new SolidColorBrush(Colors.Black);
                yLine.StrokeThickness = 1;
                // Y ticks sit against the right edge of yAxisContainer, next to the plot, so their
                // x depends on that container's Width.
                yLine.X1 = _view.yAxisContainer.Width - 5;
                yLine.X2 = _view.yAxisContainer.Width;
                yLine.Y1 = yScreen;
                yLine.Y2 = yScreen;
                _view.yAxisContainer.Children.Add(yLine);
                currentGridValueY += GridDeltaPhysicalY / 10;
            }
            currentGridValueX = GridStartPhysicalX;
            while (currentGridValueX <= XMaxPhysical)
            {
                double xScreen = GetXScreenFromPhysical(currentGridValueX);
                Line xLine = new Line();
                xLine.Stroke = new SolidColorBrush(Colors.Black);
                xLine.StrokeThickness = 1;
                xLine.X1 = xScreen;
                xLine.X2 = xScreen;
                xLine.Y1 = 0;
                xLine.Y2 = 10;
                _view.xAxisContainer.Children.Add(xLine);
                // No label is made at the maximum itself; the last-interval branch below supplies
                // it.
                if (currentGridValueX < XMaxPhysical)
                {
                    Label textX = new Label();
                    textX.Content = currentGridValueX.ToString();
                    textX.Width = 40;
                    textX.FontSize = 11;
                    // The first label is left-aligned starting at its tick so it does not spill
                    // left of the axis; middle labels are centred on their tick by shifting half
                    // of their 40-unit width.
                    if (currentGridValueX == GridStartPhysicalX)
                    {
                        Canvas.SetLeft(textX, xScreen);
                        Canvas.SetTop(textX, 10);
                        textX.HorizontalContentAlignment = HorizontalAlignment.Left;
                    }
                    else if (currentGridValueX + GridDeltaPhysicalX >= XMaxPhysical)
                    {
                        // On the last interval before the maximum, the centred label for this tick
                        // is added here, and a second label for the next value (e.g. 0.5) is built
                        // right-aligned so it ends exactly at that tick; it is added after the
                        // branch like the others.
                        Canvas.SetLeft(textX, xScreen - textX.Width / 2);
                        Canvas.SetTop(textX, 10);
                        textX.HorizontalContentAlignment = HorizontalAlignment.Center;
                        _view.xAxisContainer.Children.Add(textX);
                        textX = new Label();
                        textX.Content = (currentGridValueX + GridDeltaPhysicalX).ToString();
                        textX.Width = 40;
                        textX.FontSize = 11;
                        xScreen = GetXScreenFromPhysical(currentGridValueX + GridDeltaPhysicalX);
                        Canvas.SetLeft(textX, xScreen - textX.Width);
                        Canvas.SetTop(textX, 10);
                        textX.HorizontalContentAlignment = HorizontalAlignment.Right;
                    }
                    else
                    {
                        Canvas.SetLeft(textX, xScreen - textX.Width / 2);
                        Canvas.SetTop(textX, 10);
                        textX.HorizontalContentAlignment = HorizontalAlignment.Center;
                    }
                    _view.xAxisContainer.Children.Add(textX);
                }
                currentGridValueX += GridDeltaPhysicalX;
            }
            currentGridValueY = GridStartPhysicalY;
            while (currentGridValueY <= YMaxPhysical)
            {
                double yScreen = GetYScreenFromPhysical(currentGridValueY);
                Line yLine = new Line();
                yLine.Stroke = new SolidColorBrush(Colors.Black);
                yLine.StrokeThickness = 1;
                yLine.X1 = _view.yAxisContainer.Width - 10;
                yLine.X2 = _view.yAxisContainer.Width;
                yLine.Y1 = yScreen;
                yLine.Y2 = yScreen;
                _view.yAxisContainer.Children.Add(yLine);
                if (currentGridValueY < YMaxPhysical)
                {
                    Label textY = new Label();
                    textY.Content = currentGridValueY.ToString();
                    textY.Height = 40;
                    textY.Width = 40;
                    textY.FontSize = 11;
                    // Y labels get a -90 degree LayoutTransform, so layout swaps their width and
                    // height; the first label is placed to end at its tick, and middle ones are
                    // centred on theirs.
                    if (currentGridValueY == GridStartPhysicalY)
                    {
                        Canvas.SetTop(textY, yScreen - textY.Height);
                        textY.HorizontalContentAlignment = HorizontalAlignment.Left;
                        textY.VerticalContentAlignment = VerticalAlignment.Bottom;
                    }
                    else if (currentGridValueY + GridDeltaPhysicalY >= YMaxPhysical)
                    {
                        // As on the x axis, the last interval adds a label for the current value
                        // and then builds one for the top value, which is rotated and added after
                        // the branch.
                        Canvas.SetTop(textY, yScreen - textY.Width / 2);
                        textY.HorizontalContentAlignment = HorizontalAlignment.Center;
                        textY.VerticalContentAlignment = VerticalAlignment.Bottom;
                        RotateTransform transform = new RotateTransform(-90);
                        textY.LayoutTransform = transform;
                        _view.yAxisContainer.Children.Add(textY);
                        textY = new Label();
                        textY.Content = (currentGridValueY + GridDeltaPhysicalY).ToString();
                        textY.Height = 40;
                        textY.Width = 40;
                        textY.FontSize = 11;
                        Canvas.SetTop(textY, yScreen - textY.Height);
                        textY.HorizontalContentAlignment = HorizontalAlignment.Right;
                        textY.VerticalContentAlignment = VerticalAlignment.Bottom;
                    }
                    else
                    {
                        Canvas.SetTop(textY, yScreen - textY.Width / 2);
                        textY.HorizontalContentAlignment = HorizontalAlignment.Center;
                        textY.VerticalContentAlignment = VerticalAlignment.Bottom;
                    }
                    RotateTransform transformFinal = new RotateTransform(-90);
                    textY.LayoutTransform = transformFinal;
                    _view.yAxisContainer.Children.Add(textY);
                }
                currentGridValueY += GridDeltaPhysicalY;
            }
        }

        /// <summary>
        /// Classifies a physical point against the two lines through the origin: at or below slope
        /// 0.2·factor gives 1, above that up to slope 0.3·factor gives 1.5, and above both gives 2.
        /// With factor 1 and x 0.25 the thresholds are 0.05 and 0.075, so y 0.04 gives 1, 0.06
        /// gives 1.5 and 0.08 gives 2.
        /// </summary>
        private double GetResponseFactorByXY(double x, double y)
        {
            if (y <= 0.2 * conversionFactor * x)
                return 1;
            if (y > 0.2 * conversionFactor * x && y <= 0.3 * conversionFactor * x)
                return 1.5;
            return 2;
        }

        /// <summary>
        /// Forces the six text boxes' PhysicalBaseProperty bindings to re-read their source values,
        /// so callers run it after replacing the input and R objects; before a view is attached it
        /// does nothing.
        /// </summary>
        private void UpdateBinding()
        {
            if (_view != null)
            {
                (_view.Txt_Ag.GetBindingExpression(EfgTextBox.PhysicalBaseProperty)).UpdateTarget();
                (_view.Txt_DxPerm.GetBindingExpression(EfgTextBox.PhysicalBaseProperty)).UpdateTarget();
                (_view.Txt_I.GetBindingExpression(EfgTextBox.PhysicalBaseProperty)).UpdateTarget();
                (_view.Txt_R.GetBindingExpression(EfgTextBox.PhysicalBaseProperty)).UpdateTarget();
                (_view.Txt_Ss.GetBindingExpression(EfgTextBox.PhysicalBaseProperty)).UpdateTarget();
                (_view.Txt_St.GetBindingExpression(EfgTextBox.PhysicalBaseProperty)).UpdateTarget();
            }
        }

        /// <summary>
        /// Recomputes the marker and R only when all five inputs exist and hold a value; if any is
        /// missing, the marker, R and the text boxes are left unchanged. It needs the view set,
        /// since the screen mappings read its container size.
        /// </summary>
        public void UpdateTarget()
        {
            if(BaseAccelerationCoefficient != null && BaseAccelerationCoefficient.Value.HasValue &&
               DxPerm != null && DxPerm.Value.HasValue &&
               Ss != null && Ss.Value.HasValue && St != null && St.Value.HasValue &&
               I != null && I.Value.HasValue)
            {
                TargetX = GetXScreenFromPhysical(BaseAccelerationCoefficient.Value.Value * Ss.Value.Value * St.Value.Value * I.Value.Value);
                TargetY = GetYScreenFromPhysical(DxPerm.Value.Value);
                R = new PhysicalPure(GetResponseFactorByXY(GetXPhysicalFromScreen(TargetX),GetYPhysicalFromScreen(TargetY)));
                UpdateBinding();
            }
        }

        /// <summary>
        /// The zone captions are placed at fixed physical coordinates inside each region between
        /// the boundary lines, with y scaled by the conversion factor like the lines themselves.
        /// </summary>
        public void DrawLabelOnRegion()
        {
            Label zoneB1 = new Label();
            Label zoneB2 = new Label();
            Label zoneB3 = new Label();
            zoneB1.FontSize = zoneB2.FontSize = zoneB3.FontSize = 20;
            zoneB1.Content = "R = 1.0";
            zoneB2.Content = "R = 1.5";
            zoneB3.Content = "R = 2.0";
            // Each caption sits inside the region it names: at factor 1, x 0.35 with y 0.05 is
            // under the lower line's 0.07 (R 1); x 0.4 with y 0.11 is between 0.08 and 0.12 (R
            // 1.5); x 0.2 with y 0.12 is above the upper line's 0.06 (R 2). The coordinates set
            // each caption's top-left corner.
            Canvas.SetLeft(zoneB1, GetXScreenFromPhysical(0.35));
            Canvas.SetTop(zoneB1, GetYScreenFromPhysical(0.05 * conversionFactor));
            Canvas.SetLeft(zoneB2, GetXScreenFromPhysical(0.4));
            Canvas.SetTop(zoneB2, GetYScreenFromPhysical(0.11 * conversionFactor));
            Canvas.SetLeft(zoneB3, GetXScreenFromPhysical(0.2));
            Canvas.SetTop(zoneB3, GetYScreenFromPhysical(0.12 * conversionFactor));
            _view.functionContainer.Children.Add(zoneB1);
            _view.functionContainer.Children.Add(zoneB2);
            _view.functionContainer.Children.Add(zoneB3);
        }

        /// <summary>
        /// Adds one curve per boundary line, in list order, on top of whatever functionContainer
        /// already holds.
        /// </summary>
        public void DrawFunctions()
        {
            foreach (AdmittableDisplacementGraphFunction function in FunctionList)
            {
                DrawFunctionCurve(function);
            }
        }

        /// <summary>
        /// Converts each physical point of the function to screen coordinates in a fresh point
        /// collection on the curve's view model and uses the first point as the curve's start, so
        /// the function needs at least one point. The curve takes the function's colour as a solid
        /// brush.
        /// </summary>
        public void DrawFunctionCurve(AdmittableDisplacementGraphFunction currentFunction)
        {
            GraphCurveView graphCurve = new GraphCurveView();
            (graphCurve.DataContext as GraphCurveViewModel).Points = new System.Windows.Media.PointCollection();
            foreach (System.Windows.Point point in currentFunction.Points)
            {
                (graphCurve.DataContext as GraphCurveViewModel).Points.Add(new System.Windows.Point(GetXScreenFromPhysical(point.X), GetYScreenFromPhysical(point.Y)));
            }
            (graphCurve.DataContext as GraphCurveViewModel).StartPoint = new System.Windows.Point(GetXScreenFromPhysical(currentFunction.Points[0].X), GetYScreenFromPhysical(currentFunction.Points[0].Y));
            (graphCurve.DataContext as GraphCurveViewModel).Brush = new SolidColorBrush(currentFunction.Color);
            _view.functionContainer.Children.Add(graphCurve);
        }

        RelayCommand _okCommand;
        /// <summary>
        /// Created on first read and cached, so every binding sees the same command instance.
        /// </summary>
        public RelayCommand OkCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = new RelayCommand(() =>
                {
                    ExecuteOkCommand();
                }));
            }
        }

        /// <summary>
        /// Passes R first and the base acceleration second, so the receiver depends on that order;
        /// SetRAndBaseAccelerationCalculatedCallBack must have been called beforehand, because
        /// invoking an unset delegate throws. The view is closed only after the callback returns.
        /// </summary>
        private void ExecuteOkCommand()
        {
            logger.Debug("ExecuteOkCommand");
            List<PhysicalBase> listPhysicalBase = new List<PhysicalBase>();
            listPhysicalBase.Add(R);
            listPhysicalBase.Add(BaseAccelerationCoefficient);
            _rAndBaseAccelerationCalculatedCallBack(listPhysicalBase);
            _view.Close();
        }

        /// <summary>
        /// Receiver of the OK result; a later call to the setter replaces any earlier callback.
        /// </summary>
        Action<List<PhysicalBase>> _rAndBaseAccelerationCalculatedCallBack;
        public void SetRAndBaseAccelerationCalculatedCallBack(Action<List<PhysicalBase>> listCallback)
        {
            _rAndBaseAccelerationCalculatedCallBack = listCallback;
        }

        /// <summary>
        /// registrazione di tutti gli eventi di questa classe
        /// </summary>
        private void EventsRegistration()
        {
            // WeakReferenceMessenger holds only a weak reference to this instance, so registering
            // does not by itself keep the view model alive; messages of type Event<GraphFunction>
            // are routed to GraphFunctionEventHandler.
            WeakReferenceMessenger.Default.Register<Event<GraphFunction>>(this, GraphFunctionEventHandler);
        }

        private void GraphFunctionEventHandler(object recipient, ParatiePlus.Event.Event<GraphFunction> e)
        {
        }
    }
}
