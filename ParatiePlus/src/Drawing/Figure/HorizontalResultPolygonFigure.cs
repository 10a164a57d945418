/*
 * Draws a horizontal result as two polygons spanning the drawing object's MinMaxX range, one for
 * the top result list and one for the bottom list. ShapeList[0] is the top polygon and
 * ShapeList[1] the bottom one. Recalculate fills each from its list, negating the values when
 * InvertResults is set. Single clicks and unselection hand back to the drawing object's
 * Recalculate, a double click opens a table of both lists, and printable graphs get no sensitive
 * canvas and no mouse handlers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatieAnalysis.Result;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.UI.View;

namespace ParatiePlus.Drawing.Figure
{
    public class HorizontalResultPolygonFigure : BaseFigure
    {
        public ResultBaseHorizontalDO DrawingObject;


        //*************************************************************************************************
        public HorizontalResultPolygonFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
            ResultBaseHorizontalDO drawingObject, GraphicOptions graphicOptions, bool invertLeftResults = true)
        {
            ModelObject = null;

            GeometryInfo = geometryInfo;

            Canvas = canvas;
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                SensitiveCanvas = sensitiveCanvas;
            }

            DrawingObject = drawingObject;
            // This defaults to true, so unless the caller passes false every plotted value is
            // multiplied by −1 before it is mapped.
            InvertResults = invertLeftResults;
            Shape toptShape = new Polygon();
            Shape bottomShape = new Polygon();

            StrokeBrush = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Color.FromArgb(0x0, 255, 0, 0));

            //SHAPE LIST----------------
            ShapeList = new List<Shape> { toptShape, bottomShape };

            AddShapeListToCanvas();
            //--------------------------
            Active = true;
            this.RepaintWithBrushes();


            if (!graphicOptions.IsGraphAPrintableVersion)
            {

                EnableMouseEventHandler();
            }
        }// end constructor

        private bool InvertResults { get; set; }

        //*********************************************************************************************************
        protected override void SingleClick()
        {
            base.SingleClick();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }

        }

        //*********************************************************************************************************
        protected override void DoubleClick()
        {
            base.DoubleClick();

            if (DrawingObject != null)
            {
                string name = DrawingObject.Name; // le etichette delle colonne della tabella
                string uom = DrawingObject.Uom; // le etichette delle colonne della tabella

                // il popup con la stampa della tabella dei valori presenti in questo spostamento viene aperto
                ResultsTableHorizontalView resultsTableHorizontalView = new ResultsTableHorizontalView(DrawingObject.BaseModelObject as BaseStructuralElement, name, uom, DrawingObject.ResultListTop, DrawingObject.ResultListBottom);
                resultsTableHorizontalView.ShowDialog();
            }
        }

        //*********************************************************************************************************
        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }

        }

        //*********************************************************************************************************
        public override void Recalculate()
        {
            // The sign is −1 with inversion, so a value of 0.02 is plotted as −0.02; without
            // inversion it is 1.
            this.Recalculate(ShapeList[0], DrawingObject.ResultListTop, InvertResults ? -1 : 1);
            this.Recalculate(ShapeList[1], DrawingObject.ResultListBottom, InvertResults ? -1 : 1);
        }


        //*********************************************************************************************************
        private void Recalculate(Shape shape, List<XValuePair> resultList, int sign)
        {
            (shape as Polygon).Points = new PointCollection();
            // The points are cleared first, so a null or empty list hides the polygon. Otherwise
            // the polygon runs from MinMaxX.Min on the zero-value level, through one vertex per
            // signed result, to MinMaxX.Max on the zero level, enclosing the area between the
            // curve and its baseline. No dash pattern is applied here.
            if (resultList != null && resultList.Count > 0)
            {

                (shape as Polygon).Points.Add(new Point(GeometryInfo.XPtoXS(DrawingObject.MinMaxX.Min), GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(0))));
                foreach (XValuePair result in resultList)
                {


                    double X = result.X;
                    double Y = DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(result.Value * sign);

                    double shapeX = GeometryInfo.XPtoXS(X);
                    double shapeY = GeometryInfo.ZPtoYS(Y);
                    Point point = new Point(shapeX, shapeY);
                    (shape as Polygon).Points.Add(point);

                }
                (shape as Polygon).Points.Add(new Point(GeometryInfo.XPtoXS(DrawingObject.MinMaxX.Max), GeometryInfo.ZPtoYS(DrawingObject.ViewInfo.DeltaZ + DrawingObject.GetZPOnView(0))));

            }
        } //end method


    }//end class
} //end namespace
