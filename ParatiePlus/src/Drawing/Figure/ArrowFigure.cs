/*
 * Draws an arrow on a WPF Canvas from a model-space anchor point, a length given in metres and an
 * angle, with a bold title and a value label beside it. The constructor scales the length to the
 * current unit, then creates three Line shapes and two TextBlocks once and positions them.
 * Recalculate repositions those same shapes through GeometryInfo without creating new ones.
 * Destroy removes the shapes and unhooks the canvas handler. A double left-click on the canvas in
 * selection state opens a modal results table for the linked structural element.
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
    public class ArrowFigure
    {
        private BaseStructuralElement BaseStructuralElement;
        private GeometryInfo GeometryInfo;
        private Canvas Canvas;
        private PointXZ ArrowPointP;
        /// <summary>
        /// Length already in the current unit, or null when the input was null or had no value;
        /// null makes both draw methods hide or clear their output instead of drawing.
        /// </summary>
        private PhysicalLength LengthP;
        /// <summary>
        /// AddOrDrawLines reads this as degrees, while AddOrDrawValueText converts it through the
        /// current unit system.
        /// </summary>
        private PhysicalAngle Angle;
        private string Text;
        private Line ShapeLine;
        private Line ShapeArrowLine1;
        private Line ShapeArrowLine2;
        private TextBlock ValueText;
        private TextBlock TitleText;

        public ArrowFigure(GeometryInfo geometryInfo, Canvas canvas, PointXZ arrowPointP,
            BaseStructuralElement baseStructuralElement, PhysicalLength lengthP, PhysicalAngle angle, string text, bool dotted = false)
        {
            BaseStructuralElement = baseStructuralElement;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            ArrowPointP = arrowPointP; 
            if (lengthP != null && lengthP.Value.HasValue)
            {
                // Scales metres to the current unit: with a factor f, an input of 2.5 becomes
                // 2.5·f.
                LengthP = new PhysicalLength(lengthP.Value.Value * ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value);
            }
            else
            {
                LengthP = null;
            }
            Angle = angle;
            Text = text;
            // Dotted and both brushes must be set before the two AddOrDraw calls, because the
            // shapes read them only when they are created; changing these properties afterwards
            // does not restyle shapes that already exist.
            this.Dotted = dotted;
            ArrowBrush = Brushes.Green;
            TextBrush = Brushes.Green;
            AddOrDrawLines(true, true);
            AddOrDrawValueText(true, true);
            // The handler is attached to the whole canvas, not to the arrow shapes, until Destroy
            // detaches it.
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

        public void Recalculate()
        {
            this.AddOrDrawLines(false, true);
            this.AddOrDrawValueText(false, true);
        }

        /// <summary>
        /// Removes this figure's shapes from the canvas and detaches the MouseDown subscription.
        /// </summary>
        public void Destroy()
        {
            Canvas.MouseDown -= Canvas_MouseDown;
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
        }

        /// <summary>
        /// add creates, styles and attaches the three lines, and draw computes their end points;
        /// Recalculate passes only draw, so it relies on the constructor having created the lines.
        /// </summary>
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

                this.ShapeArrowLine1.Stroke = this.ArrowBrush;
                this.ShapeArrowLine2.Stroke = this.ArrowBrush;
                if (this.Dotted)
                {
                    // Only the shaft is dashed (3 on, 3 off); the two head strokes stay solid.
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
                    // The tip stays at the anchor p1, and s puts the shaft on the +X side for a
                    // positive length and on the −X side otherwise. Example: length 10 and anchor
                    // (0,0) give s=-1, tail p2=(10,0) and barbs p3=(1,-0.35), p4=(1,0.35), with k
                    // making the head a tenth of the shaft.
                    double lgt = Math.Abs(LengthP.Value.Value);
                    double s = LengthP.Value.Value > 0 ? -1 : 1;
                    double k = 0.1;
                    PointXZ p1 = new PointXZ(ArrowPointP);
                    PointXZ p0 = new PointXZ(ArrowPointP);
                    PointXZ p2 = new PointXZ(p1.X.Value.Value - s * lgt,
                        p1.Z.Value.Value);
                    PointXZ p3 = new PointXZ(p1.X - s * lgt * k,
                        p1.Z - 0.35 * lgt * k);
                    PointXZ p4 = new PointXZ(p1.X - s * lgt * k,
                        p1.Z + 0.35 * lgt * k);

                    // Degrees become radians, and π is subtracted above 180, so 270 becomes π/2
                    // just as 90 does; the two angles share a rotation, and only the sign of the
                    // length sets which way the arrow then faces.
                    double angRad = Angle.Value.Value * Math.PI / 180 - (Angle.Value.Value <= 180 ? 0 : Math.PI);

                    // All three points rotate about p0, an unrotated copy of the anchor, so the
                    // tip p1 stays put.
                    p2 = GeometryUtil.RotatePointXZ(p2, angRad, p0);
                    p3 = GeometryUtil.RotatePointXZ(p3, angRad, p0);
                    p4 = GeometryUtil.RotatePointXZ(p4, angRad, p0);

                    // Model X/Z map to canvas X/Y through GeometryInfo; the shaft runs from tip to
                    // tail, and each head line runs from a barb to the tip.
                    this.ShapeLine.X1 = GeometryInfo.XPtoXS(p1.X.Value.Value);
                    this.ShapeLine.Y1 = GeometryInfo.ZPtoYS(p1.Z.Value.Value);
                    this.ShapeLine.X2 = GeometryInfo.XPtoXS(p2.X.Value.Value);
                    this.ShapeLine.Y2 = GeometryInfo.ZPtoYS(p2.Z.Value.Value);

                    this.ShapeArrowLine1.X1 = GeometryInfo.XPtoXS(p3.X.Value.Value);
                    this.ShapeArrowLine1.Y1 = GeometryInfo.ZPtoYS(p3.Z.Value.Value);
                    this.ShapeArrowLine1.X2 = GeometryInfo.XPtoXS(p1.X.Value.Value);
                    this.ShapeArrowLine1.Y2 = GeometryInfo.ZPtoYS(p1.Z.Value.Value);

                    this.ShapeArrowLine2.X1 = GeometryInfo.XPtoXS(p4.X.Value.Value); ;
                    this.ShapeArrowLine2.Y1 = GeometryInfo.ZPtoYS(p4.Z.Value.Value);
                    this.ShapeArrowLine2.X2 = GeometryInfo.XPtoXS(p1.X.Value.Value);
                    this.ShapeArrowLine2.Y2 = GeometryInfo.ZPtoYS(p1.Z.Value.Value);
                }
                else
                {
                    // With no length, each line collapses to zero length at its previous end
                    // point, so nothing shows while the shapes stay on the canvas for later
                    // redraws.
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
                // value starts with NaN (auto) width and is sized by measuring below.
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
                if (LengthP != null)
                {
                    this.TitleText.Text = ParatiePlusLocalization.ResultsDiagramRes.TitleWire;
                    this.ValueText.Text = this.Text;

                    // Measuring against unbounded space gives the text's natural size, which is
                    // then fixed as Width so that the half-width offset below centres it.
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
                    y = GeometryInfo.ZPtoYS((ArrowPointP.Z.Value.Value + LengthP.Value.Value * Math.Sin(angRad))) - 20;
                    Canvas.SetLeft(this.ValueText, x);
                    Canvas.SetTop(this.ValueText, y);
                }
                else
                {
                    // Only the value is cleared; TitleText keeps whatever it last showed.
                    this.ValueText.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Because this handler is on the whole canvas, a double-click anywhere on it qualifies,
        /// and every live figure on that canvas reacts to the same click; ShowDialog blocks until
        /// the window closes.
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
