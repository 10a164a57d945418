/*
 * Draws an arrow on a WPF Canvas for a structural element, with its shaft turned by -90 or -270
 * degrees depending on a direction string, plus a bold title and a value label shown only for the
 * -90 case. The constructor scales the length from metres to the current unit, then creates three
 * Line shapes and two TextBlocks and positions them. Recalculate repositions those same shapes,
 * and Destroy removes them and unhooks the canvas handler. The head is built in canvas coordinates
 * and rotated to match the drawn shaft's on-screen direction. A double left-click on the canvas in
 * selection state opens a modal results table for the element.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class ArrowFigureCslip
    {
        private BaseStructuralElement BaseStructuralElement;

        private GeometryInfo GeometryInfo;
        private Canvas Canvas;

        private PointXZ ArrowPointP;
        /// <summary>
        /// Length in the current unit, or null when the input was null or valueless; null makes
        /// both draw methods hide or clear their output.
        /// </summary>
        private PhysicalLength LengthP;
        private PhysicalAngle Angle;
        private string Text;

        private Line ShapeLine;
        private Line ShapeArrowLine1;
        private Line ShapeArrowLine2;

        private TextBlock ValueText;
        private TextBlock TitleText;

        public ArrowFigureCslip(GeometryInfo geometryInfo, Canvas canvas, PointXZ arrowPointP,
            BaseStructuralElement baseStructuralElement, PhysicalLength lengthP, string direc, string text, bool dotted = false)
        {
             BaseStructuralElement = baseStructuralElement;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            ArrowPointP = arrowPointP;
             if(lengthP != null && lengthP.Value.HasValue)
            {
                // Scales metres to the current unit: with a factor f, an input of 2.5 becomes
                // 2.5·f.
                LengthP = new PhysicalLength(lengthP.Value.Value* ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value);
            }
            else
            {
                LengthP = null;
            }

            // Only the exact, case-sensitive string "UP" takes this branch. Any other value, null
            // included, gets -270 and leaves Text null, which is harmless because labels are drawn
            // only for -90.
            if (direc == "UP")
            {
                Angle = new PhysicalAngle(-90);
                Text = text;
            }
            else 
            {
                Angle = new PhysicalAngle(-270);
            }
            // Dotted and the brushes are read only when the shapes are created, so they must be
            // set before the AddOrDraw calls; later changes do not restyle existing shapes.
            this.Dotted = dotted;

            ArrowBrush = Brushes.Green;
            TextBrush = Brushes.Green;
            AddOrDrawLines(true, true);
            AddOrDrawValueText(true, true);

            Canvas.MouseDown += Canvas_MouseDown;
        }

        public Brush ArrowBrush
        {
            get;
            set;
        }

        public Brush TextBrush
        {
            get;
            set;
        }

        public bool Dotted
        {
            get;
            set;
        }

        /// <summary>
        /// Passes add=false, so only positions are recomputed on the shapes the constructor
        /// created.
        /// </summary>
        public void Recalculate()
        {
            this.AddOrDrawLines(false, true);
            this.AddOrDrawValueText(false, true);
        }

        public void Destroy()
        {
            if (this.ShapeLine != null)
            {
                Canvas.Children.Remove(this.ShapeLine);
            }
            if (this.ShapeArrowLine1 != null)
            {
                Canvas.Children.Remove(this.ShapeArrowLine1);
            }
            if (this.ShapeArrowLine2 != null)
            {
                Canvas.Children.Remove(this.ShapeArrowLine2);
            }
            if (this.ValueText != null)
            {
                Canvas.Children.Remove(this.ValueText);
            }
            if (this.TitleText != null)
            {
                Canvas.Children.Remove(this.TitleText);
            }
            Canvas.MouseDown -= Canvas_MouseDown;
        }

        private void AddOrDrawLines(bool add, bool draw)
        {
            if (add)
            {
                this.ShapeLine = new Line();
                this.ShapeArrowLine1 = new Line();
                this.ShapeArrowLine2 = new Line();

                this.ShapeLine.StrokeThickness = 3;
                this.ShapeArrowLine1.StrokeThickness = 3;
                this.ShapeArrowLine2.StrokeThickness = 3;

                this.ShapeLine.Stroke = this.ArrowBrush;
                this.ShapeArrowLine1.Stroke = this.ArrowBrush;
                this.ShapeArrowLine2.Stroke = this.ArrowBrush;

                if (this.Dotted)
                {
                    this.ShapeLine.StrokeDashArray = new DoubleCollection(new double[] { 3, 3 });
                }

                Canvas.Children.Add(this.ShapeLine);
                Canvas.Children.Add(this.ShapeArrowLine1);
                Canvas.Children.Add(this.ShapeArrowLine2);
            }

            if (draw)
            {
                if (LengthP != null)
                {
                    // The shaft runs from the anchor to the anchor shifted by the length along X
                    // and then rotated about the anchor by Angle in radians; for example, -90
                    // degrees gives -π/2.
                    PointXZ endPointp1 = new PointXZ(ArrowPointP.X.Value.Value + LengthP.Value.Value,
                       ArrowPointP.Z.Value.Value);
                    PointXZ endPointp = GeometryUtil.RotatePointXZ(endPointp1, Angle.Value.Value * Math.PI / 180, ArrowPointP);

                    this.ShapeLine.X1 = GeometryInfo.XPtoXS(ArrowPointP.X.Value.Value);
                    this.ShapeLine.Y1 = GeometryInfo.ZPtoYS(ArrowPointP.Z.Value.Value);
                    this.ShapeLine.X2 = GeometryInfo.XPtoXS(endPointp.X.Value.Value);
                    this.ShapeLine.Y2 = GeometryInfo.ZPtoYS(endPointp.Z.Value.Value);

                    // This is the shaft's on-screen direction from tip to tail. When |dx| is at
                    // most 1e-09, the atan division would blow up, so the angle is taken as ±π/2
                    // from the sign of dy; dy=40 gives -π/2.
                    double angCoefStartEndPointS = -Math.Sign(ShapeLine.Y2 - ShapeLine.Y1) * Math.PI / 2;
                    if (Math.Abs(ShapeLine.X2 - ShapeLine.X1) > 1e-09)
                    {
                        angCoefStartEndPointS = Math.Atan((ShapeLine.Y2 - ShapeLine.Y1) / (ShapeLine.X2 - ShapeLine.X1));
                    }
                    // atan only returns -π/2..π/2, so a shaft drawn leftwards on screen is turned
                    // by π, except for Spring elements.
                    if (ShapeLine.X2 < ShapeLine.X1 && !(BaseStructuralElement is ParatiePlusModel.Model.ModelObject.Spring))
                    {
                        angCoefStartEndPointS = angCoefStartEndPointS + Math.PI;
                    }

                    Point centroArrow = GeometryInfo.PointXZPtoPointS(ArrowPointP);
                    // sign is -1 for both angles the constructor sets. Each head point is the
                    // anchor offset by a tenth of the length, once with Z raised and once lowered;
                    // for length 5 at (0,0), that gives (-0.5, 0.5) and (-0.5, -0.5). Each point
                    // is mapped to the canvas and rotated about the tip by the shaft angle.
                    double sign = 1;
                    if(Angle.Value.Value< 0)
                    {
                        sign = -1;
                    }
                    double xx = GeometryInfo.XPtoXS(ArrowPointP.X.Value.Value + LengthP.Value.Value / 10 * sign);
                    double yy = GeometryInfo.ZPtoYS(ArrowPointP.Z.Value.Value - LengthP.Value.Value / 10 * sign);
                    Point endArrow = GeometryUtil.RotatePoint(new Point(xx, yy), angCoefStartEndPointS, centroArrow);
                    // When Angle compares equal to -270, the head uses a fixed 1.57-radian (about
                    // π/2) rotation instead of the computed shaft angle.
                    if (Angle == new PhysicalAngle(-270))
                    {
                        endArrow =GeometryUtil.RotatePoint(new Point(xx, yy), 1.57, centroArrow);
                    }

                    // Each head line runs from the tip to its rotated head point.
                    this.ShapeArrowLine1.X1 = GeometryInfo.XPtoXS(ArrowPointP.X.Value.Value);
                    this.ShapeArrowLine1.Y1 = GeometryInfo.ZPtoYS(ArrowPointP.Z.Value.Value);
                    this.ShapeArrowLine1.X2 = endArrow.X;
                    this.ShapeArrowLine1.Y2 = endArrow.Y;

                    xx = GeometryInfo.XPtoXS(ArrowPointP.X.Value.Value + LengthP.Value.Value / 10 * sign);
                    yy = GeometryInfo.ZPtoYS(ArrowPointP.Z.Value.Value + LengthP.Value.Value / 10 * sign);
                    endArrow = GeometryUtil.RotatePoint(new Point(xx, yy), angCoefStartEndPointS, centroArrow);
                    if (Angle == new PhysicalAngle(-270))
                    {
                        endArrow = GeometryUtil.RotatePoint(new Point(xx, yy), 1.57, centroArrow);
                    }

                    this.ShapeArrowLine2.X1 = GeometryInfo.XPtoXS(ArrowPointP.X.Value.Value); ;
                    this.ShapeArrowLine2.Y1 = GeometryInfo.ZPtoYS(ArrowPointP.Z.Value.Value);
                    this.ShapeArrowLine2.X2 = endArrow.X;
                    this.ShapeArrowLine2.Y2 = endArrow.Y;
                }
                else
                {
                    // With no length, each line collapses to zero length at its previous end
                    // point, so nothing shows while the shapes stay on the canvas.
                    this.ShapeLine.X1 = this.ShapeLine.X2;
                    this.ShapeLine.Y1 = this.ShapeLine.Y2;

                    this.ShapeArrowLine1.X1 = this.ShapeArrowLine1.X2;
                    this.ShapeArrowLine1.Y1 = this.ShapeArrowLine1.Y2;

                    this.ShapeArrowLine2.X1 = this.ShapeArrowLine2.X2;
                    this.ShapeArrowLine2.Y1 = this.ShapeArrowLine2.Y2;
                }
            }
        }

        private void AddOrDrawValueText(bool add, bool draw)
        {
            if (add)
            {
                this.TitleText = new TextBlock();
                this.TitleText.TextAlignment = TextAlignment.Center;
                // The title has a fixed width of 150, so it is centred by subtracting 75. The
                // value starts with auto (NaN) width and is sized by measuring below.
                this.TitleText.Width = 150;
                this.TitleText.FontWeight = FontWeights.Bold;

                this.ValueText = new TextBlock();
                this.ValueText.TextAlignment = TextAlignment.Center;
                this.ValueText.Width = double.NaN;
                this.ValueText.Foreground = this.TextBrush;

                Canvas.Children.Add(this.ValueText);
                Canvas.Children.Add(this.TitleText);
            }

            if (draw)
            {
                // Labels appear only with a length and an angle of exactly -90; otherwise only the
                // value is cleared, and the title keeps its previous text.
                if (LengthP != null && (double)Angle == -90)
                {
                    this.TitleText.Text = ParatiePlusLocalization.ResultsDiagramRes.TitleWire;
                    this.ValueText.Text = this.Text;

                    // Measuring against unbounded space yields the natural size, which is fixed as
                    // Width so that the half-width offset centres it.
                    this.ValueText.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    this.ValueText.Width = this.ValueText.DesiredSize.Width;
                    this.ValueText.Height = this.ValueText.DesiredSize.Height;

                    // Both labels sit horizontally at the midpoint of the shaft's X extent and
                    // vertically at the far end's Z, lifted 50 canvas units for the title and 20
                    // for the value.
                    double angRad = ParatiePlusModel.Model.UomSystem.ConvertAngleToRadian(Angle, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                    double x = GeometryInfo.XPtoXS(ArrowPointP.X.Value.Value + LengthP.Value.Value * Math.Cos(angRad) / 2) - this.TitleText.Width / 2;
                    double y = GeometryInfo.ZPtoYS((ArrowPointP.Z.Value.Value + LengthP.Value.Value * Math.Sin(angRad))) - 50;
                    Canvas.SetLeft(this.TitleText, x);
                    Canvas.SetTop(this.TitleText, y);

                    angRad = ParatiePlusModel.Model.UomSystem.ConvertAngleToRadian(Angle, ParatiePlusModel.Model.Environment.CurrentUomSystem);
                    x = GeometryInfo.XPtoXS(ArrowPointP.X.Value.Value + LengthP.Value.Value * Math.Cos(angRad) / 2) - this.ValueText.Width / 2;
                    y = GeometryInfo.ZPtoYS((ArrowPointP.Z.Value.Value+ LengthP.Value.Value*Math.Sin(angRad))) - 20;
                    Canvas.SetLeft(this.ValueText, x);
                    Canvas.SetTop(this.ValueText, y);
                }
                else
                {
                    this.ValueText.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Because this handler is on the whole canvas, a double-click anywhere on it qualifies,
        /// and every live figure there reacts to the same click; ShowDialog blocks until the window
        /// closes.
        /// </summary>
        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if ((e.ClickCount == 2 && e.LeftButton == MouseButtonState.Pressed) && ServiceLocator.ApplicationService.State == StateEnum.SELECTION)
            {
                ResultsTableView win = new ResultsTableView(BaseStructuralElement, ServiceLocator.ApplicationService.CurrentDesignAssumption);
                win.ShowDialog();
            }            
        }
    }
}
