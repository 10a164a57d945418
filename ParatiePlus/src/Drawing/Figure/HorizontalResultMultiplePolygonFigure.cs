/*
 * Draws settlement-style results as a set of dashed polygons on the canvas, one polygon per result
 * list. The constructor creates one polygon for each entry of the drawing object's ResultListTop
 * and then one for each entry of ResultListBottom. The shape list therefore holds all top shapes
 * first, and Recalculate relies on that order when it rebuilds each polygon from its list.
 * Selection clicks hand back to the drawing object's Recalculate. A double click on a
 * ResultSettlementDO collects per-wall settlement tables from the analysis service and shows them
 * in a text dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Service.Engine;
using ParatiePlus.UI.Component.View;
using ParatiePlus.Util;
using Color = System.Windows.Media.Color;

namespace ParatiePlus.Drawing.Figure
{
    public class HorizontalResultMultiplePolygonFigure : BaseFigure
    {
        /// <summary>
        /// Supplies the result lists, the X range and the vertical mapping that Recalculate uses.
        /// </summary>
        public ResultBaseMultipleHorizontalDO DrawingObject;


        //*************************************************************************************************
        public HorizontalResultMultiplePolygonFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
            ResultBaseMultipleHorizontalDO drawingObject, GraphicOptions graphicOptions)
        {
            ModelObject = null;

            this.GeometryInfo = geometryInfo;

            this.Canvas = canvas;
            // A printable version keeps no sensitive canvas and, further down, enables no mouse
            // handlers, so the figure is drawn but does not react to the mouse.
            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                this.SensitiveCanvas = sensitiveCanvas;
            }

            this.DrawingObject = drawingObject;

            // Alpha 128 of 255 gives a half-transparent red outline, while the fill's alpha of
            // zero leaves the interior invisible.
            this.StrokeBrush = new SolidColorBrush(Color.FromArgb(128, 255, 0, 0));
            this.StrokeThicknessOriginal = 1;
            this.Brush = new SolidColorBrush(Color.FromArgb(0x0, 255, 0, 0));

            //SHAPE LIST----------------
            this.ShapeList = new List<Shape>();


            // The shape count is fixed here from the current list sizes. For example, 2 top lists
            // and 3 bottom lists give shapes 0–1 for the top and shapes 2–4 for the bottom.
            for (int i = 0; i < drawingObject.ResultListTop.Count; i++)
            {
                this.ShapeList.Add(new Polygon());
            }


            for (int i = 0; i < drawingObject.ResultListBottom.Count; i++)
            {
                this.ShapeList.Add(new Polygon());
            }

            AddShapeListToCanvas();

            //--------------------------
            this.Active = true;
            this.RepaintWithBrushes();



            if (!graphicOptions.IsGraphAPrintableVersion)
            {
                EnableMouseEventHandler();
            }
        }// end constructor


        //*********************************************************************************************************
        protected override void SingleClick()
        {
            base.SingleClick();
            // After the base click handling, the drawing object is asked to recalculate; this is
            // skipped when none was given.
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }

        }

        //*********************************************************************************************************
        protected override void DoubleClick()
        {
            base.DoubleClick();
            // Only the settlement methods switched on in the global graphic options are listed;
            // with none switched on, nothing is shown.
            List<SettlementEstimEnum> methodsToShow = new List<SettlementEstimEnum>();
            if (ServiceLocator.ApplicationService.GraphicOptions.DrawSettlementPPLUS)
            {
                methodsToShow.Add(SettlementEstimEnum.PPLUS_NOVA);
            }
            if (ServiceLocator.ApplicationService.GraphicOptions.DrawSettlementBooneWestland)
            {
                methodsToShow.Add(SettlementEstimEnum.BOONE_WESTLAND);
            }
            if (ServiceLocator.ApplicationService.GraphicOptions.DrawSettlementKJHH)
            {
                methodsToShow.Add(SettlementEstimEnum.KJHH);
            }


            // The dialog is built only for settlement drawing objects; other result types get only
            // the base double-click handling.
            if (this.DrawingObject != null && methodsToShow.Count > 0 && this.DrawingObject is ResultSettlementDO)
            {
                string toBeShown = string.Empty;

                bool first = true;
                // k = 0 reads the left wall and k = 1 the right wall of the current stage's design
                // section. A missing or disabled wall is skipped, so the text holds zero, one or
                // two wall blocks.
                for (int k = 0; k < 2; k++)
                {
                    ParatiePlusModel.Model.ModelObject.Wall wall =
                        k < 1 ? ServiceLocator.ApplicationService.CurrentStage.Parent.WallLeft : ServiceLocator.ApplicationService.CurrentStage.Parent.WallRight;
                    if (wall != null && wall.IsEnabled)
                    {
                        ParatiePlusModel.Model.ModelObject.DesignSection designSection = ServiceLocator.ApplicationService.CurrentStage.Parent;
                        ParatiePlusModel.Model.ModelObject.Stage stage = ServiceLocator.ApplicationService.CurrentStage;
                        ParatiePlusModel.Model.ModelObject.DesignAssumption designAssumption = ServiceLocator.ApplicationService.CurrentDesignAssumption;
                        foreach (SettlementEstimEnum method in methodsToShow)
                        {
                            // A null result for a wall and method adds nothing, not even the wall
                            // heading.
                            List<CoordinateValuePair> settlementResults = ServiceLocator.AnalysisService.GetSettlementResults(wall, stage, designAssumption, method);

                            if (settlementResults != null)
                            {
                                string uom = string.Empty;
                                string uomDistance = ParatiePlusModel.Model.UomSystem.GetUomLabel(ParatiePlusModel.Model.PhysicalQuantities.PhysicalTypeEnum.LENGTH, ParatiePlusModel.Model.Environment.CurrentUomSystem);

                                // uom is empty here on every pass, so the settlement unit is
                                // fetched each time from the displacement result service of the
                                // section's first design assumption.
                                if (uom == string.Empty)
                                {
                                    uom = ServiceLocator.AnalysisService.GetParatieDisplacementResultService(designSection, designSection.DesignAssumptionList[0]).GetDisplacementUom();
                                }

                                // The design assumption and stage heading is written once, before
                                // the first table that actually has results.
                                if (first)
                                {
                                    first = !first;
                                    toBeShown += "\nDesign Assumption <" + designAssumption.Name + ">"; ;
                                    toBeShown += "\nStage             <" + stage.Name + ">"; ;
                                    toBeShown += "\n ";
                                }


                                toBeShown += "\nWALL <" + wall.Name + ">";

                                string uomDistanceLbl = "DISTANCE FROM WALL [" + uomDistance + "]";
                                string uomResultLbl = "    SETTLEMENT [" + uom + "]";

                                toBeShown += "\n" + uomDistanceLbl + " " + uomResultLbl + " based on " + method.ToString() + " method";

                                // Column widths come from the heading labels, so each value is
                                // right-aligned under its label. For example, with a 24-character
                                // distance label, X = 1.23456 is rounded to 1.235 and printed
                                // after 19 spaces. Numbers are formatted in the current culture.
                                int maxValueXLength = uomDistanceLbl.Length;
                                int maxValueYLength = uomResultLbl.Length;
                                foreach (CoordinateValuePair result in settlementResults)
                                {
                                    string X = Math.Round(result.X, 3).ToString();
                                    string value = Math.Round(result.Value, 3).ToString();

                                    X = X.PadLeft(maxValueXLength);

                                    value = value.PadLeft(maxValueYLength);

                                    toBeShown += "\n" + X + value;
                                }
                            }
                        }
                    }
                }


                // These words are handed to the dialog for styling; every table heading contains
                // both of them.
                List<string> listWordToStyle = new List<string>();
                listWordToStyle.Add("WALL");
                listWordToStyle.Add("method");

                // The text is empty only when no enabled wall returned results, and in that case
                // no dialog opens.
                if (toBeShown.Length > 0)
                {
                    GenericTextWindowBox.ShowDialog("Settlement ", toBeShown, true, listWordToStyle, null);
                }
            }
        }

        //*********************************************************************************************************
        protected override void Unselect()
        {
            base.Unselect();
            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }

        }

        //*********************************************************************************************************
        public override void Recalculate()
        {
            // Top lists map to shapes from index 0 upward; the index check skips any top list
            // beyond the shapes created in the constructor.
            for (int i = 0; i < this.DrawingObject.ResultListTop.Count; i++)
            {
                if (i < this.ShapeList.Count)
                {
                    Recalculate(this.ShapeList[i], this.DrawingObject.ResultListTop[i]);
                }
            }

            for (int i = 0; i < this.DrawingObject.ResultListBottom.Count; i++)
            {
                // Bottom polygons sit after all top polygons, so their index is offset by
                // ResultListTop.Count. This relies on the lists keeping the sizes they had when
                // the shapes were created.
                this.Recalculate(this.ShapeList[this.DrawingObject.ResultListTop.Count + i], this.DrawingObject.ResultListBottom[i]);
            }
        }


        //*********************************************************************************************************
        private void Recalculate(Shape shape, List<CoordinateValuePair> resultList)
        {
            (shape as Polygon).Points = new PointCollection();
            // The points are reset first, so a null or empty list leaves an empty polygon.
            // Otherwise the outline starts at MinMaxX.Min on the zero-value level, adds one vertex
            // per result and ends at MinMaxX.Max on the zero level. For example, results (2, 0.5)
            // and (4, 0.8) with an X range of 0–6 give vertices at X = 0, 2, 4 and 6, with only
            // the middle two off the baseline.
            if (resultList != null && resultList.Count > 0)
            {

                (shape as Polygon).Points.Add(new Point(this.GeometryInfo.XPtoXS(this.DrawingObject.MinMaxX.Min), this.GeometryInfo.ZPtoYS(this.DrawingObject.ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(0))));
                foreach (CoordinateValuePair result in resultList)
                {


                    double X = result.X;
                    double Y = this.DrawingObject.ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(result.Value);

                    double shapeX = this.GeometryInfo.XPtoXS(X);
                    double shapeY = this.GeometryInfo.ZPtoYS(Y);
                    Point point = new Point(shapeX, shapeY);
                    (shape as Polygon).Points.Add(point);

                }
                (shape as Polygon).Points.Add(new Point(this.GeometryInfo.XPtoXS(this.DrawingObject.MinMaxX.Max), this.GeometryInfo.ZPtoYS(this.DrawingObject.ViewInfo.DeltaZ + this.DrawingObject.GetZPOnView(0))));

                // Set only when the list has points; the pattern is 4 on and 2 off, measured in
                // multiples of the stroke thickness.
                shape.StrokeDashArray = new DoubleCollection() { 4, 2 };

            }
        } //end method


    }//end class
} //end namespace
