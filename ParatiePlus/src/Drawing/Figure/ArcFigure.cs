/*
 * Draws a marker for a structural element on a canvas: an arc path near the element, two arrow
 * lines, and a title and value text, all placed by converting model coordinates to screen
 * coordinates through GeometryInfo. The constructor creates and adds every shape and text.
 * Recalculate reuses them and only recomputes the geometry and the text positions, and Destroy
 * detaches the canvas handler and removes them. With a length, the arc has a radius and the texts
 * show the value with its unit; without one, the arc has zero radius and the value text is empty.
 * A left double click on the canvas in selection mode opens a results table for the element.
 */
using log4net;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusLocalization;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Path = System.Windows.Shapes.Path;

namespace ParatiePlus.Drawing.Figure
{
    public class ArcFigure
    {
        /// <summary>
        /// Both brushes are read only when shapes are added, which the constructor does right after
        /// setting them to green; setting them later does not recolor existing shapes.
        /// </summary>
        public Brush ArrowBrush { get; set; }
        public Brush TextBrush { get; set; }

        /// <summary>
        /// Supplies the X and Z at which the arc is drawn, and is the element shown by the
        /// double-click table.
        /// </summary>
        private BaseStructuralElement BaseStructuralElement;
        private GeometryInfo GeometryInfo;
        private Canvas Canvas;

        //Initial physical values
        private PointXZ ArrowPointP;
        private PhysicalLength LengthP; //is null if it's not referred to angles
        private PhysicalBase PhysicalValue; //rotation value

        //Variables needed to draw arc
        private ArcSegment arc1;
        /// <summary>
        /// Rebuilt on every draw pass and then attached to ShapeArc.Data.
        /// </summary>
        private PathFigure myPathFigure;
        private PathGeometry myPathGeometry;

        //Shapes 
        Path ShapeArc;
        /// <summary>
        /// Created, styled and added to the canvas together with ShapeArc.
        /// </summary>
        Line ShapeArrowLine1;
        Line ShapeArrowLine2;

        //Texts
        TextBlock ValueText;
        TextBlock TitleText;

        public ArcFigure(GeometryInfo geometryInfo, Canvas canvas, PointXZ arcCenterP, BaseStructuralElement baseStructuralElement, PhysicalLength lengthP, PhysicalBase physicalValue)
        {
            this.BaseStructuralElement = baseStructuralElement;
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;

            this.ArrowPointP = arcCenterP;
            // Stored in current units: a length of 2 with a MeterUnitToCurrentUom factor of 100
            // becomes 200; a null length or null value leaves LengthP null, which selects the
            // zero-radius arc and empty text.
            this.LengthP = lengthP == null || lengthP.Value == null ? null : new PhysicalLength(lengthP.Value.Value * ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value);
            this.PhysicalValue = physicalValue;

            this.ArrowBrush = Brushes.Green;
            this.TextBrush = Brushes.Green;

            // Both calls add and draw, so every child exists before Recalculate or Destroy use it.
            this.AddOrDrawLines(true, true);
            AddOrDrawValueText(true, true);

            // The handler is attached to the whole canvas and is detached in Destroy.
            this.Canvas.MouseDown += Canvas_MouseDown;
        }

        /// <summary>
        /// Only redraws: no children are added, and the arc geometry is replaced rather than
        /// appended.
        /// </summary>
        public void Recalculate()
        {
            this.AddOrDrawLines(false, true);
            AddOrDrawValueText(false, true);
        }

        /// <summary>
        /// The handler is removed first, so no double click reaches this figure after its shapes
        /// are gone.
        /// </summary>
        public void Destroy()
        {
            // Removes the shapes and the text blocks from the canvas.
            this.Canvas.MouseDown -= Canvas_MouseDown;
            if (this.TitleText != null)
                this.Canvas.Children.Remove(this.TitleText);
            if (this.ValueText != null)
                this.Canvas.Children.Remove(this.ValueText);
            if (this.ShapeArc != null)
                this.Canvas.Children.Remove(this.ShapeArc);
            if (this.ShapeArrowLine1 != null)
                this.Canvas.Children.Remove(this.ShapeArrowLine1);
            if (this.ShapeArrowLine2 != null)
                this.Canvas.Children.Remove(this.ShapeArrowLine2);
            if (this.ShapeArrowLine2 != null)
                this.Canvas.Children.Remove(this.ShapeArrowLine2);
        }

        /// <summary>
        /// add creates, styles and adds the three shapes and must run once before any draw-only
        /// call; draw builds fresh ArcSegment, PathFigure and PathGeometry objects every time.
        /// </summary>
        private void AddOrDrawLines(bool add, bool draw)
        {
            if (add)
            {
                //Creo oggetti shape
                this.ShapeArc = new Path();

                this.ShapeArrowLine1 = new Line();
                this.ShapeArrowLine2 = new Line();

                //Imposto lo spessore della linea
                this.ShapeArc.StrokeThickness = 3;
                this.ShapeArrowLine1.StrokeThickness = 3;
                this.ShapeArrowLine2.StrokeThickness = 3;

                //Imposto il colore delle linee
                this.ShapeArc.Stroke = this.ArrowBrush;
                this.ShapeArrowLine1.Stroke = this.ArrowBrush;
                this.ShapeArrowLine2.Stroke = this.ArrowBrush;

                //Creo disegno e linee
                this.Canvas.Children.Add(this.ShapeArc);
                this.Canvas.Children.Add(this.ShapeArrowLine1);
                this.Canvas.Children.Add(this.ShapeArrowLine2);
            }

            if (draw)
            {
                arc1 = new ArcSegment();
                myPathFigure = new PathFigure();
                myPathGeometry = new PathGeometry();

                if (LengthP != null)
                {
                    // The arc runs from Z*5/4 to Z*3/4 at the element's X, with radius |Z|/2.
                    // Example: Z = 8 gives the points 10 and 6 and a radius of 4. These model
                    // values are converted to screen coordinates.
                    arc1.Point = new Point(this.GeometryInfo.XPtoXS(this.BaseStructuralElement.X.Value.Value),
                    this.GeometryInfo.ZPtoYS(this.BaseStructuralElement.Z.Value.Value * 3 / 4));
                    double radiusS = Math.Abs(this.GeometryInfo.ZPtoYS(this.BaseStructuralElement.Z.Value.Value * 5 / 4) -
                        this.GeometryInfo.ZPtoYS(this.BaseStructuralElement.Z.Value.Value * 3 / 4));
                    arc1.Size = new Size(radiusS, radiusS);

                    //Traccio il path
                    myPathFigure.StartPoint = new Point(this.GeometryInfo.XPtoXS(this.BaseStructuralElement.X.Value.Value), this.GeometryInfo.ZPtoYS(this.BaseStructuralElement.Z.Value.Value * 5 / 4));
                    myPathFigure.Segments.Add(arc1);

                    myPathGeometry.Figures.Add(myPathFigure);
                    this.ShapeArc.Data = myPathGeometry;
                }
                else
                {
                    // With zero radius WPF draws the segment as a straight line between the same
                    // two points used for the arc.
                    arc1.Point = new Point(this.GeometryInfo.XPtoXS(this.BaseStructuralElement.X.Value.Value),
                    this.GeometryInfo.ZPtoYS(this.BaseStructuralElement.Z.Value.Value * 3 / 4));
                    arc1.Size = new Size(0,0);

                    //Traccio il path
                    myPathFigure.StartPoint = new Point(this.GeometryInfo.XPtoXS(this.BaseStructuralElement.X.Value.Value), this.GeometryInfo.ZPtoYS(this.BaseStructuralElement.Z.Value.Value * 5 / 4));
                    myPathFigure.Segments.Add(arc1);

                    myPathGeometry.Figures.Add(myPathFigure);
                    this.ShapeArc.Data = myPathGeometry;
                }
            }
        }

        /// <summary>
        /// add creates two 150-unit-wide centred text blocks; draw fills and places them, and it
        /// needs add to have run first.
        /// </summary>
        private void AddOrDrawValueText(bool add, bool draw)
        {
            if(add)
            {
                this.TitleText = new TextBlock();
                this.TitleText.TextAlignment = TextAlignment.Center;
                this.TitleText.Width = 150;
                this.TitleText.FontWeight = FontWeights.Bold;

                this.ValueText = new TextBlock();
                this.ValueText.TextAlignment = TextAlignment.Center;
                this.ValueText.Width = 150;
                // Foreground is set only here, and TitleText keeps its default foreground.
                this.ValueText.Foreground = this.TextBrush;

                this.Canvas.Children.Add(this.ValueText);
                this.Canvas.Children.Add(this.TitleText);
            }

            if(draw)
            {
               // Texts are shown only when a length was given, using the title resource and the
               // value followed by its unit label.
               if (LengthP != null)
                {
                    this.TitleText.Text = ResultsDiagramRes.TitleWire;
                    this.ValueText.Text = this.PhysicalValue.Value.Value.ToString() + " " + this.PhysicalValue.UomLabelOfCurrentUomSystem;

                    // If the conversion yields π, the cosine is −1 and the sine about 0, so both
                    // texts are centred at X − LengthP/2 at the arrow point's Z; for example,
                    // LengthP 4 and X 10 give 8, and subtracting half the 150 width centres the
                    // block there.
                    double RotationAngle180 =
                        UomSystem.ConvertAngleToRadian(new PhysicalAngle(180),
                        ParatiePlusModel.Model.Environment.CurrentUomSystem);

                    //Text "rotation"
                    double leftRotation = this.GeometryInfo.XPtoXS(this.ArrowPointP.X.Value.Value +
                        this.LengthP.Value.Value * Math.Cos(RotationAngle180) / 2) -
                        this.TitleText.Width / 2;
                    // The title sits 50 pixels above that screen point and the value 20 pixels
                    // above it, so the title stays above the value.
                    double topRotation = this.GeometryInfo.ZPtoYS(this.ArrowPointP.Z.Value.Value +
                        this.LengthP.Value.Value * Math.Sin(RotationAngle180))
                        - 50;

                    Canvas.SetLeft(this.TitleText, leftRotation);
                    Canvas.SetTop(this.TitleText, topRotation);

                    //Text "value"
                    double leftValue = this.GeometryInfo.XPtoXS(this.ArrowPointP.X.Value.Value +
                        this.LengthP.Value.Value * Math.Cos(RotationAngle180) / 2) -
                        this.ValueText.Width / 2;
                    double topValue = this.GeometryInfo.ZPtoYS(this.ArrowPointP.Z.Value.Value +
                        this.LengthP.Value.Value * Math.Sin(RotationAngle180))
                        - 20;

                    Canvas.SetLeft(this.ValueText, leftValue);
                    Canvas.SetTop(this.ValueText, topValue);
                }
                else { this.ValueText.Text = ""; }
            }
        }

        /// <summary>
        /// The handler is on the whole canvas, so a left double click anywhere on it, not only on
        /// the arc, opens the table.
        /// </summary>
        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Only in SELECTION state; in other application states the double click is
                    // ignored here, and ShowDialog blocks until the table closes.
                    if (ServiceLocator.ApplicationService.State == StateEnum.SELECTION)
                    {
                        ResultsTableView rtv = new ResultsTableView(this.BaseStructuralElement,
                            ServiceLocator.ApplicationService.CurrentDesignAssumption);
                        rtv.ShowDialog();
                    }
                }
            }
        }
    }
}
