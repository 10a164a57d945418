/*
 * Draws one result diagram as a polygon against a wall, using the drawing object's right-side
 * result list. In the printable version no sensitive canvas is set and mouse handling is not
 * enabled. Otherwise, a click or an unselect makes the drawing object recalculate after the base
 * handling.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model;
using ParatieAnalysis.Result;
using Wall = ParatiePlusModel.Model.ModelObject.Wall;
using Point = System.Windows.Point;
using Polygon = System.Windows.Shapes.Polygon;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;

namespace ParatiePlus.Drawing.Figure
{
    public class ResultTwoWallFigure : BaseFigure
    {
        public ResultBaseDO DrawingObject;

        public ResultTwoWallFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
            ResultBaseDO drawingObject, GraphicOptions graphicOptions, bool invertLeftResults = true)
        {
            ModelObject = null;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            // The printable version gets no sensitive canvas, so it has no hit area.
            if (!graphicOptions.IsGraphAPrintableVersion)
                SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;

            Shape shape = new Polygon();

            // The stroke is half-transparent red and the fill is fully transparent.
            StrokeBrush = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0)); //rosso semitrasparente
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0)); 


            ShapeList = new List<Shape>();
            ShapeList.Add(shape);
            AddShapeListToCanvas();
            Active = true;

            RepaintWithBrushes();

            if (!graphicOptions.IsGraphAPrintableVersion)
                EnableMouseEventHandler();
        }

        protected override void SingleClick()
        {
            base.SingleClick();
            if (DrawingObject != null)
                DrawingObject.Recalculate();
        }

        protected override void DoubleClick()
        {
            base.DoubleClick();
        }

        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
                DrawingObject.Recalculate();
        }


        public override void Recalculate()
        {
            // Only the right-side results are drawn, with invert 1, so every value is placed as
            // is on the right side of the wall.
            Recalculate(ShapeList[0], DrawingObject.RightResultList, 1);
        }

        /// <summary>
        /// Each call replaces the polygon's points, so earlier points are dropped, and a null or
        /// empty list leaves the polygon with no points. Otherwise the outline starts on the wall
        /// line (wall X plus the view's DeltaX) at the first Z, passes through every result point
        /// in list order, and returns to the wall line at the last Z, closing the diagram along the
        /// wall.
        /// </summary>
        private void Recalculate(Shape shape, List<ZValuePair> resultList, int invert)
        {
            (shape as Polygon).Points = new PointCollection();

            if (resultList != null && resultList.Count > 0)
            {
                (shape as Polygon).Points.Add(new Point(
                                                 GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.Wall.X.Value.Value),
                                                 GeometryInfo.ZPtoYS(resultList[0].Z)
                                                 )
                );

                foreach (ZValuePair zValuePair in resultList)
                {
                    // An invert of 1 uses the view x as it is, and any other value mirrors it
                    // about the wall. Example: wall X 10 and view x 12 give 10 - (12 - 10) = 8,
                    // and DeltaX is added to that result.
                    double transValue = (invert == 1)
                        ? DrawingObject.ViewInfo.DeltaX + DrawingObject.GetXPOnView(zValuePair)
                        :DrawingObject.ViewInfo.DeltaX + (DrawingObject.Wall.X.Value.Value - (DrawingObject.GetXPOnView(zValuePair) - DrawingObject.Wall.X.Value.Value));
                    double Z = zValuePair.Z;

                    // Model X and Z are converted to screen coordinates the same way as the two
                    // wall-line points.
                    double XS = GeometryInfo.XPtoXS(transValue);
                    double ZS = GeometryInfo.ZPtoYS(Z);

                    Point p = new Point(XS, ZS);

                    (shape as Polygon).Points.Add(p);
                }

                (shape as Polygon).Points.Add(new Point(
                                                 GeometryInfo.XPtoXS(DrawingObject.ViewInfo.DeltaX + DrawingObject.Wall.X.Value.Value),
                                                 GeometryInfo.ZPtoYS(resultList[resultList.Count - 1].Z)
                                                 )
                );
            }
        }
    }
}
