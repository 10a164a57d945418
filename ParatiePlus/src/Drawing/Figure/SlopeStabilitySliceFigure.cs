/*
 * Draws the slices of a slope-stability result as polylines, one per SliceProperties entry, and
 * reacts to the mouse. The constructor creates empty polylines, sets a gray stroke and a
 * half-transparent fill, adds them to the canvas, paints them and enables mouse events;
 * Recalculate then fills in their points. A single click or an unselect asks the linked drawing
 * object, when there is one, to recalculate. A double click opens a modal results window for the
 * same result.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using QuaveVia;

namespace ParatiePlus.Drawing.Figure
{
    public class SlopeStabilitySliceFigure : BaseFigure
    {
        private readonly SlopeStabilityResults Result;
        private readonly List<SliceProperties> SliceProperties;
        private readonly SlopeStabilitySlicesDO DrawingObject;

        public SlopeStabilitySliceFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, SlopeStabilitySlicesDO drawingObject, SlopeStabilityResults result)
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.SensitiveCanvas = sensitiveCanvas;
            this.Result = result;
            // This is the result's own list object, not a copy, and a null result throws here.
            // ShapeList is sized to its count in the loop below, and Recalculate pairs the two
            // lists by index, so this list must not grow after construction.
            this.SliceProperties = result.SlicePropertiesList;
            this.DrawingObject = drawingObject;
            this.ShapeList = new List<Shape>();


            for (int i = 0; i < SliceProperties.Count; i++)
            {
                var myShape = new Polyline();

                this.StrokeBrush = Brushes.DarkGray;
                // Alpha 128 of 255 gives a half-transparent light gray fill.
                this.Brush = new SolidColorBrush(Color.FromArgb(128, Colors.LightGray.R, Colors.LightGray.G, Colors.LightGray.B)); ;
                this.StrokeThicknessOriginal = 2;
                this.ShapeList.Add(myShape);
            }
            AddShapeListToCanvas();
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }

        public void Destroy()
        {
            base.Destroy();
        }

        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);
        }
        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);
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


        protected override void DoubleClick()
        {
            // ShowDialog blocks until the window is closed.
            SlopeStabilityResultsView window = new SlopeStabilityResultsView(Result);
            window.ShowDialog();
        }

        public override void Recalculate()
        {
            for (int i = 0; i < SliceProperties.Count; i++)
            {
                (ShapeList[i] as Polyline).Points = new PointCollection();
                foreach (var point in SliceProperties[i].ListPointForDrawing)
                {
                    (ShapeList[i] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(point));
                }
            }
        }
    }
}
