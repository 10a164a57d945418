/*
 * Draws a dashed rectangle over a view port region of a stage and, when seepage output exists for
 * that stage, places a label above the rectangle's top-left corner. Recalculate sizes the
 * rectangle and its mouse shape from the view port corners. It then checks the stage's top line
 * inside the box's X range against the box's Z range, and sets the label to "Invalid box", a
 * prompt, or the cached result. A left click on the label runs GetTooltipContent, which reports
 * uplift and piping factors of safety; UpdateLabel caches that text with the corners it used. A
 * double-click shows the label text in a dialog.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.Component.View;
using ParatiePlus.Util;
using QuaveVia;
using QuaveVia.PeldeRo_Utility;
using CommunityToolkit.Mvvm.Messaging;
using log4net;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.Component;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace ParatiePlus.Drawing.Figure
{
    public class PipingInspectorFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(PipingInspectorFigure));
        /// <summary>
        /// The corners in force when lastContent was computed. Recalculate shows lastContent again
        /// only while both still compare equal to the current view port corners.
        /// </summary>
        private PointXZ lastMinPoint;
        private PointXZ lastMaxPoint;
        /// <summary>
        /// Result text of the last computation. It stays null until the label is first clicked.
        /// </summary>
        private string lastContent;

        /// <summary>
        /// Asked to recalculate after a single click and after unselecting, if it is set.
        /// </summary>
        public PipingInspectorDO DrawingObject;

        public Stage Stage;

        /// <summary>
        /// Filled from the slope stability service only when it is null, so a value already present
        /// is reused for every later computation.
        /// </summary>
        public List<PointXZ> isocurve0;
        public Label TooltipText;

        public PipingInspectorFigure()
        {
            
        }

        /// <summary>
        /// The view port becomes ModelObject. Recalculate and the label code read it back with an
        /// "as ViewPort" cast and dereference the result, so it must be a ViewPort.
        /// </summary>
        public PipingInspectorFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, PipingInspectorDO drawingObject, Stage stage, ViewPortTO viewPort) : this()
        {
            ModelObject = viewPort;

            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;

            DrawingObject = drawingObject;
            Stage = stage;

            // The dashed outline becomes ShapeList[0], which Recalculate positions and sizes from
            // the view port.
            Rectangle rect = new Rectangle();
            StrokeBrush = new SolidColorBrush(Colors.Blue);
            StrokeThicknessOriginal = 2;
            rect.StrokeDashArray = new DoubleCollection { 6, 3 };
            Brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 128, 128, 128));
            // The stroke has alpha 0, so this shape is not seen. Recalculate gives it the same
            // bounds as the outline.
            MouseEventShape = new Rectangle();
            MouseEventShape.Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0, 0xFF, 0x00, 0x00));// α, r,g,b)
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            ShapeList = new List<Shape> { rect };

            AddShapeListToCanvas();
            RepaintWithBrushes();
            EnableMouseEventHandler();

            // The label gets its content and position only in Recalculate, and only when seepage
            // output exists.
            TooltipText = new Label();
            FontManager.ApplyFontForFluxViewPort(TooltipText);
            TooltipText.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 255, 255, 255));
            TooltipText.MouseDown += TooltipText_MouseDown;

            Canvas.Children.Add(TooltipText);
        }


        protected override void SingleClick()
        {
            base.SingleClick();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }
        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }
        }
        /// <summary>
        /// Recalculate runs first so that the label text matches the current box before it is
        /// shown. If the label still reads "Click for Computations", the dialog shows that prompt
        /// and not numbers.
        /// </summary>
        protected override void DoubleClick()
        {
            Recalculate();
            string str = TooltipText.Content?.ToString();
            // The dialog is skipped for an invalid box or an empty label; "Click for Computations"
            // still opens it.
            if (str != null && str != "Invalid box")
            {
                List<string> additionalButtons = new List<string>() { "Piping Inspector", "Fs", "warning" };
                GenericTextWindowBox.ShowDialog(" Info for this Piping Inspector", "Detailed Info from Selected Piping Inspector \r\n\r\n" + str, true, additionalButtons, null);
            }
        }

        /// <summary>
        /// Entering or leaving the figure re-places the shapes and refreshes the label from the
        /// cache.
        /// </summary>
        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);
            Recalculate();
        }
        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
            Recalculate();
        }

        protected override void MouseUp(object sender, MouseButtonEventArgs e)
        {
            base.MouseUp(sender, e);
        }

        protected override void MouseDown(object sender, MouseButtonEventArgs e)
        {
            base.MouseDown(sender, e);
        }

        /// <summary>
        /// Only a first left press computes. The second press of a double click has ClickCount 2,
        /// so it does not start the computation again.
        /// </summary>
        private void TooltipText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1 && e.ChangedButton == MouseButton.Left)
            {
                UpdateLabel();
            }
        }

        /// <summary>
        /// B and H are the box width and height in model units, taken as max minus min of the view
        /// port corners.
        /// </summary>
        public override void Recalculate()
        {
            ParatiePlusModel.Model.ModelObject.ViewPort vp = ModelObject as ViewPort;
            double B = vp.MaxPoint.X.Value.Value - vp.MinPoint.X.Value.Value;
            double H = vp.MaxPoint.Z.Value.Value - vp.MinPoint.Z.Value.Value;
            double p0 = vp.MinPoint.Z.Value.Value;

            // Pairs the smallest X with the largest Z, which is the corner the outline, the mouse
            // shape and the label are anchored at.
            PointXZ minStochPoint = new PointXZ(vp.MinPoint.X.Value.Value, vp.MaxPoint.Z.Value.Value);
            Canvas.SetLeft(ShapeList[0], GeometryInfo.XPtoXS(minStochPoint.X.Value.Value));
            Canvas.SetTop(ShapeList[0], GeometryInfo.ZPtoYS(minStochPoint.Z.Value.Value));
            (ShapeList[0] as Rectangle).Width = GeometryInfo.XPtoXS(B) - GeometryInfo.POXS;
            (ShapeList[0] as Rectangle).Height = Math.Abs(GeometryInfo.POZS - GeometryInfo.ZPtoYS(H));

            Canvas.SetLeft(MouseEventShape, GeometryInfo.XPtoXS(minStochPoint.X.Value.Value));
            Canvas.SetTop(MouseEventShape, GeometryInfo.ZPtoYS(minStochPoint.Z.Value.Value));
            (MouseEventShape as Rectangle).Width = GeometryInfo.XPtoXS(B) - GeometryInfo.POXS;
            (MouseEventShape as Rectangle).Height = Math.Abs(GeometryInfo.POZS - GeometryInfo.ZPtoYS(H));

            // Without seepage output the label keeps its earlier content and position.
            if (ServiceLocator.FiltrationService.GetSeepOutput(Stage) != null)

            {
                DesignSection d=Stage.Parent;
                bool ValidBox = true;
                // The box is valid only if top-line points exist in its X range and each lies
                // within its Z range. For example, with Z from 10 to 20, a point at Z 21 makes it
                // invalid.
                List<PointXZ> points = PeldeRo_Utility.GetPartialTopLinePoints(Stage, vp.MinPoint.X.Value.Value, vp.MaxPoint.X.Value.Value);

                if (points!=null)
                {
                    int i = 0;
                    foreach (PointXZ punto in points)
                    {
                        i += 1;
                        if (punto.Z.Value.Value < vp.MinPoint.Z.Value.Value || punto.Z.Value.Value > vp.MaxPoint.Z.Value.Value)

                        {
                            ValidBox = false;
                            break;
                        }

                    }


                }else
                {
                    ValidBox = false;
                }


                if (ValidBox == true)
                {
                    // The prompt replaces stale text as soon as either corner changes, so a moved
                    // or resized box never shows old numbers.
                    if (lastContent == null || lastMinPoint != vp.MinPoint || lastMaxPoint != vp.MaxPoint)
                    {
                        TooltipText.Content = "Click for Computations";
                    }
                    else
                    {
                        TooltipText.Content = lastContent;
                    }

                }
                else
                {
                    // This text also stops DoubleClick from opening the dialog.
                    TooltipText.Content = "Invalid box";
                }

                TooltipText.MinWidth = 30d;
                TooltipText.MaxWidth = 400;
                TooltipText.MinHeight = 30d;
                TooltipText.UpdateLayout();
                TooltipText.BorderBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 0, 0, 128));
                TooltipText.BorderThickness = new Thickness(1d);
                // Before the label has been rendered, its ActualWidth is 0 and ActualHeight is not
                // usable. Measuring with unlimited space and arranging at the desired size gives
                // the height needed below.
                if (TooltipText.ActualWidth == 0d)
                {
                    TooltipText.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));

                    var size = new System.Windows.Rect(TooltipText.DesiredSize);
                    TooltipText.Arrange(size);
                }
                double h = TooltipText.ActualHeight;
                double w = TooltipText.ActualWidth;
                Canvas.SetLeft(TooltipText, GeometryInfo.XPtoXS(minStochPoint.X.Value.Value));
                // Subtracting the label height puts its bottom edge on the box's top edge.
                Canvas.SetTop(TooltipText, GeometryInfo.ZPtoYS(minStochPoint.Z.Value.Value) - h);



            }



        }

        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);

        }

        /// <summary>
        /// The wait cursor is reset in finally. If the computation throws, neither the cached text
        /// nor the corners change.
        /// </summary>
        private void UpdateLabel()
        {
           
            try
            {
                
                Mouse.OverrideCursor = Cursors.Wait;
                lastContent = GetTooltipContent();
            }
            finally
            {
                
                Mouse.OverrideCursor = null;
            }

            ParatiePlusModel.Model.ModelObject.ViewPort vp = ModelObject as ViewPort;
            // The corners are stored after the text so that the cache pair always describes one
            // computation.
            lastMinPoint = vp.MinPoint;
            lastMaxPoint = vp.MaxPoint;

            
            TooltipText.Content = lastContent;

            
        }

        /// <summary>
        /// Returns an empty string when there are no top-line points in the box's X range. The
        /// result is the multi-line report shown in the label.
        /// </summary>
        private string GetTooltipContent()
        {
            
            ParatiePlusModel.Model.ModelObject.ViewPort vp = ModelObject as ViewPort;
            List<PointXZ> points = PeldeRo_Utility.GetPartialTopLinePoints(Stage, vp.MinPoint.X.Value.Value, vp.MaxPoint.X.Value.Value);

            DesignSection d = Stage.Parent;
            seep.Output modelOutput = ServiceLocator.FiltrationService.GetSeepOutput(Stage);
            double B = vp.MaxPoint.X.Value.Value - vp.MinPoint.X.Value.Value;
            double H = vp.MaxPoint.Z.Value.Value - vp.MinPoint.Z.Value.Value;
            double p0 = vp.MinPoint.Z.Value.Value;
            string str = string.Empty;

            if (points!= null)
            {
                
                // The surface runs down from the first top-line point to the base, across, and up
                // to the last point. The base is the higher of section ZMin and the box bottom;
                // for example, ZMin −30 and a box bottom of −12 give a base at −12.
                CriticalSurface cs = new CriticalSurface();
                cs.GenericCriticalSurface = new List<PointXZ>();
                cs.GenericCriticalSurface.Add(points[0]);
                cs.GenericCriticalSurface.Add(new PointXZ(points[0].X, Math.Max((double)d.ZMin, (double)vp.MinPoint.Z)));
                cs.GenericCriticalSurface.Add(new PointXZ(points[points.Count-1].X, Math.Max((double)d.ZMin, (double)vp.MinPoint.Z)));
                cs.GenericCriticalSurface.Add(points[points.Count - 1]);






                Project project = ServiceLocator.MainModelService.GetProject();
                DesignAssumption designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                if (isocurve0 == null)
                {
                    isocurve0 = ServiceLocator.SlopeStabilityService.getIsocurve0(Stage);
                }
                bool firstOption = true;
                bool secondOption = true;
                bool discretizationFlag = false;
                int discretizationCount = 0;
                // Discretizes the surface into slices, which the loop below sums. Both option
                // flags are passed as true.
                var sliceVar = PeldeRo_Formulas.CreateSlicesDiscretization(project, Stage, cs, modelOutput, isocurve0, designAssumption, ref discretizationFlag, ref discretizationCount, firstOption, secondOption);

                double W = 0d;
                double U = 0d;
                double Velocita = 0d;
                double A = 0d;
                double pSup = 0d;
                double Workvolume = 0d;
                double Workload=0d;

                PhysicalUnitWeight gammaw = ServiceLocator.MainModelService.GetGammaWater();
                // Trapezoid area between consecutive top-line points and the box bottom. For
                // example, points (0,5) and (2,7) with a bottom of 0 give B2 = 2 and H2 = 6,
                // adding 12.
                for (int i = 0; i < points.Count - 1; i++)
                {
                    double B2 = points[i + 1].X.Value.Value - points[i].X.Value.Value;
                    double H2 = 0.5 * (points[i + 1].Z.Value.Value + points[i].Z.Value.Value) - vp.MinPoint.Z.Value.Value;
                    Velocita = Velocita + B2 * H2;

                }




                // Per slice: W sums the weights; U sums top water pressure × top length ×
                // cos(Beta); A sums base water pressure × base length × cos(AlfaI); Workload adds
                // surcharge × cos(Delta) plus both point loads.
                foreach (SliceProperties sl in sliceVar)
                {

                    W += sl.Weight.Value.Value;



                    U = U + sl.SurfaceWaterPressure * sl.DeltaLTop.Value.Value * Math.Cos(sl.Beta.ToRadiant());
                    A = A + sl.BaseWaterPressure * sl.DeltaL.Value.Value * Math.Cos(sl.AlfaI.ToRadiant());


                    Workload = Workload + sl.ExternalDeadSurcharge * Math.Cos(sl.Delta.ToRadiant());
                    Workload = Workload + sl.DeadPointLoadLeft.Value.Value +
                                sl.DeadPointLoadRight.Value.Value;

                    // These are heights of the isocurve above the box bottom at the start and end
                    // of the slice's top line. Only the part above the bottom adds to Workvolume.
                    double zfreatica1 = PeldeRo_Formulas.GetZfreatica(isocurve0, Stage, sl, SliceProperties.side.top, sl.X_Initial_TL.Value.Value, false) - vp.MinPoint.Z.Value.Value;
                    double zfreatica2 = PeldeRo_Formulas.GetZfreatica(isocurve0, Stage, sl, SliceProperties.side.top, sl.X_Final_TL.Value.Value, false) - vp.MinPoint.Z.Value.Value;
                    double deltax = sl.X_Final_TL.Value.Value - sl.X_Initial_TL.Value.Value;
                    if (zfreatica1 > 0 | zfreatica2 > 0)
                    {
                        if (zfreatica1 > 0 & zfreatica2 > 0)
                        {
                            Workvolume = Workvolume + 0.5 * (zfreatica1 + zfreatica2) * deltax;

                        }
                        else
                        {
                            // l0 is the distance from the slice start to the zero crossing. For
                            // example, z1 = 2, z2 = −2 and deltax = 4 give l0 = 2, so the triangle
                            // adds 0.5 × 2 × 2 = 2.
                            double l0 = -zfreatica1 * deltax / (zfreatica2 - zfreatica1);
                            if (zfreatica1 > 0)
                            {
                                Workvolume = Workvolume + 0.5 * zfreatica1 * l0;

                            }
                            else
                            {
                                Workvolume = Workvolume + 0.5 * zfreatica2 * (deltax - l0);

                            }


                        }

                    }






                }


                // A NaN U is set to 0 only when A is a real, nonzero number. Otherwise the NaN
                // passes into the results.
                if (double.IsNaN(U) && A != 0 && !double.IsNaN(A))

                {
                    U = 0; // required for straighthole case
                }



                // Integrates total pressure along Z = p0 over 51 samples spaced B/50, using the
                // trapezoidal rule. Each p is pressure times strip width. Samples outside the
                // section X range count as 0, and the first sample inside is halved. For example,
                // B = 10 gives samples every 0.2 from MinX to MaxX.
                double minh = B / 50;
                double p = 0;
                int n = 0;
                int noutside = 0;

                // The sampling is skipped when the box bottom is outside the section Z range,
                // leaving pSup at 0.
                if (p0 >= (double)d.ZMin & p0 <= (double)d.ZMax)

                {

                    for (int i = 0; i <= 50; i++)
                    {

                        if (vp.MinPoint.X.Value.Value + i * minh >= d.XMin)
                        {
                            if (vp.MinPoint.X.Value.Value + i * minh <= d.XMax)
                            {
                                p = modelOutput.getTotalPressure(vp.MinPoint.X.Value.Value + i * minh, p0, false, 0, 0).pres * minh;
                                noutside = noutside + 1;

                            }
                            else
                            { p = 0; }
                        }
                        else
                        {
                            p = 0;
                        } //if the index is too small the pressure is null


                        if (noutside == 1)
                        {

                            p = p / 2;
                        }

                        pSup += p;




                    }

                    // After the loop, p holds the last sample (i = 50), which is 0 if that sample
                    // lies outside the section.
                    pSup -= p / 2; // subtraction performed because the first and the last elements seem to be 2 but they are indeed one



                }

                string infoForWarning = "";
                int numberOfExteriorWall = 0;
                // Counts each enabled wall whose X lies within the box X range, ends included. For
                // example, two such walls append "2 walls are included".
                if (d.WallLeft != null && d.WallLeft.IsEnabled == true)
                {
                    if (d.WallLeft.X >= vp.MinPoint.X.Value.Value)
                    {
                        if (d.WallLeft.X <= vp.MaxPoint.X.Value.Value)
                        {
                            numberOfExteriorWall += 1;
                        }

                    }
                }

                if (d.WallRight!=null && d.WallRight.IsEnabled == true)
                {
                    if (d.WallRight.X >= vp.MinPoint.X.Value.Value)
                    {
                        if (d.WallRight.X <= vp.MaxPoint.X.Value.Value)
                        {
                            numberOfExteriorWall += 1;
                        }

                    }
                }





                if ( numberOfExteriorWall> 0)
                {
                    infoForWarning += "\r\n*warning: " + numberOfExteriorWall.ToString() + " walls are included*";
                }

                // The water weight of Workvolume, using the model's unit weight of water.
                double sovrappeso= Workvolume * gammaw;

                // The larger of pSup and A is used as the base uplift. For example, with W = 100,
                // U = 0, Workload = 0, A = 40, pSup = 50 and sovrappeso = 20, Fsuplift = 100/50 =
                // 2, quplift = 80, d1 = 20 and Fspiping = 4.
                double quplift = W + U-sovrappeso;
                double Fsuplift = (W + Workload) / (Math.Max(pSup, A) - U);
                double d1 = A - sovrappeso;
                double Fspiping= (quplift + Workload)/d1;


                // Volumes carry the AREA unit label and pressures the FORCE label, both from the
                // current unit system.
                str = "Soil Volume=" + NumericUtils.PrintFormat(Velocita) +
                                UomSystem.GetUomLabel(PhysicalTypeEnum.AREA, ParatiePlusModel.Model.Environment.CurrentUomSystem) +
                    "\t\t"+" Water Volume="+ NumericUtils.PrintFormat(Workvolume) +
                                UomSystem.GetUomLabel(PhysicalTypeEnum.AREA, ParatiePlusModel.Model.Environment.CurrentUomSystem) +
                    "\r\n" + "Ubase = " + NumericUtils.PrintFormat(Math.Max(pSup, A)) + " " +
                                UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem) +
                    ";\t\t"+" Utop = " + NumericUtils.PrintFormat(U) + " " +
                                UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem)+
                    "\r\n"+"Soil Wgt (W)= " + NumericUtils.PrintFormat(W) + " " +
                                UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem) +
                    ";\t"+" Qd = " + NumericUtils.PrintFormat( Workload) + " " +
                                UomSystem.GetUomLabel(PhysicalTypeEnum.FORCE, ParatiePlusModel.Model.Environment.CurrentUomSystem)+
                    "\r\n"+"Uplift Fs (W+Qd)/(Ubase-Utop) = " + NumericUtils.PrintFormat(W + Workload) + "/" +
                    NumericUtils.PrintFormat(Math.Max(pSup, A) - U)+ "\t=" +
                     NumericUtils.PrintFormat( Fsuplift);

                // The piping value is printed only for a positive denominator and a non-negative
                // result.
                if (d1 > 0 && Fspiping >= 0)
                {
                    str += "\r\n" + "Piping Fs (Terzaghi) = " + NumericUtils.PrintFormat(quplift+Workload) + "/" +
                    NumericUtils.PrintFormat(d1) + "\t=" +
                     NumericUtils.PrintFormat(Fspiping);
                }
                else
                {
                    str += "\r\n" + "Piping Fs (Terzaghi) Not Available ";
                }

                // Zbase uses the same max of ZMin and box bottom as the surface base.
                str += "\r\n" + "B = " + NumericUtils.PrintFormat(B) + " " +
                                UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) +
                                    "; Zbase = " + NumericUtils.PrintFormat(Math.Max((double)d.ZMin, p0)) + " " +
                                UomSystem.GetUomLabel(PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem) + infoForWarning;
            }

            return str;
        }
    }

}
