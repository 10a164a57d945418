/*
 * Draws, for a wall, the slope-surcharge contribution strip computed by SoilAnalyzer as one
 * polyline per contribution item, plus a leading connector line. The constructor fetches the strip
 * once and allocates ShapeList with one more polyline than the strip has items. Recalculate only
 * rewrites the points of those polylines and never adds or removes shapes, so the item count it
 * iterates must match the one used at construction. Polyline 0 links the top line to a wall or
 * section boundary, and each following polyline is a box whose height scales with the item's soil
 * pressure relative to the stage maximum. Single click and unselect forward to the drawing
 * object's Recalculate, and a double click opens a modal view of the same strip.
 */
using OxyPlot;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModelAnalyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class AnalysisTopLinePartSlopeSurchargeFigure : BaseFigure
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(AnalysisTopLinePartSlopeSurchargeFigure));

        /// <summary>
        /// Must be non-null by the time Recalculate runs, because its Wall, Stage and DesignSection
        /// are read there directly.
        /// </summary>
        private ParatiePlus.Drawing.DrawingObject.AnalysisTopLinePartDO DrawingObject;

        /// <summary>
        /// Captured at construction for the stage current at that moment. Its item count fixes the
        /// number of polylines, and it is the object handed to the property view on double click.
        /// </summary>
        private SlopeSurchargeContributionStrip SlopeSurchargeContributionStrip;

        /// <summary>
        /// Parameterless constructor, run first by the full constructor through this().
        /// </summary>
        public AnalysisTopLinePartSlopeSurchargeFigure()
                : base()
        {
        }

        //Costruttore
        public AnalysisTopLinePartSlopeSurchargeFigure(ParatiePlus.Drawing.Util.GeometryInfo geometryInfo, System.Windows.Controls.Canvas canvas, Canvas sensitiveCanvas, AnalysisTopLinePartDO drawingObject, bool active) : this()
        {
            this.GeometryInfo = geometryInfo;

            this.Canvas = canvas;

            this.SensitiveCanvas = sensitiveCanvas;

            this.DrawingObject = drawingObject;


            ParatiePlusModel.Model.ModelObject.Wall wall = this.DrawingObject.Wall;
            // Recalculate reuses this strip rather than recomputing it, while it reads the maximum
            // pressure from whatever stage is current when it runs.
            this.SlopeSurchargeContributionStrip = SoilAnalyzer.GetSlopeSurchargeContributionOnWall(wall, ParatiePlus.Util.ServiceLocator.ApplicationService.CurrentStage);

            
            this.ShapeList = new List<Shape>();
            // The loop runs Count + 1 times: index 0 holds the connector line and indices 1..Count
            // hold one box per contribution item. With an empty strip only the connector is
            // created.
            for(int i = 0; i <= this.SlopeSurchargeContributionStrip.ContributionItems.Count; i++) { 
                Shape shape = new Polyline();
                this.ShapeList.Add(shape);
            }
            

            // Both brushes use alpha 125 out of 255, so stroke and fill are roughly half
            // transparent over the rest of the drawing.
            this.StrokeBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(125, System.Windows.Media.Colors.Black.R, System.Windows.Media.Colors.Black.G, System.Windows.Media.Colors.Black.B));
            this.StrokeThicknessOriginal = 1.0;
            this.Brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(125, System.Windows.Media.Colors.Gray.R, System.Windows.Media.Colors.Gray.G, System.Windows.Media.Colors.Gray.B));

            // The polylines go onto the canvas with no points yet; their geometry is filled in
            // only when Recalculate runs.
            this.AddShapeListToCanvas();
            this.Active = active;
            this.RepaintWithBrushes();

            this.EnableMouseEventHandler();
        }

        /// <summary>
        /// After the base click handling, asks the owning drawing object to recalculate; this is
        /// skipped when no drawing object is set.
        /// </summary>
        protected override void SingleClick()
        {

            base.SingleClick();

            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
        }

        /// <summary>
        /// Same pattern as SingleClick, run on deselection.
        /// </summary>
        protected override void Unselect()
        {

            base.Unselect();

            if (this.DrawingObject != null)
            {
                this.DrawingObject.Recalculate();
            }
        }


        /// <summary>
        /// Opens a modal dialog on the strip held since construction; ShowDialog blocks until the
        /// dialog closes.
        /// </summary>
        protected override void DoubleClick()
        {
            AnalysisTopLineSlopeSurchargePropertyView speedPropertyView = new AnalysisTopLineSlopeSurchargePropertyView(this.SlopeSurchargeContributionStrip);
            speedPropertyView.ShowDialog();
        }

        /// <summary>
        /// Ritorna le coordinate del mouse nel canvas corrente.
        /// </summary>
        /// <returns></returns>
        public System.Windows.Point GetMouseXY()
        {
            // Position relative to this figure's canvas, in canvas units before any conversion to
            // model coordinates.
            return Mouse.GetPosition(Canvas);
        }

        /// <summary>
        /// Conversione punto.
        /// </summary>
        /// <returns></returns>
        public ParatiePlusModel.Model.PointXZ ConvertToXZ(System.Windows.Point point)
        {
            // Uses the figure's GeometryInfo, the same object Recalculate uses to map model points
            // onto the canvas.
            return GeometryInfo.PointStoPointXZP(point);
        }

        /// <summary>
        /// Ridisegna
        /// </summary>
        public override void Recalculate()
        {
            // p1 is the reference that every item's pressure is divided by to scale box heights.
            // It comes from the stage current now, while topLinePart comes from the drawing
            // object's own stage.
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure p1 = ModelAnalyzer.GetMaximumSurfaceSurchargeAndSlopeContribution(ParatiePlus.Util.ServiceLocator.ApplicationService.CurrentStage);
            // Polyline 0 is rebuilt from the top line part type. For LEFT it runs from the part's
            // last point to the section's XMin, and for RIGHT from its first point to XMax. For
            // MIDDLE it runs from the first point to the right wall's X when the wall is placed
            // right, or from the last point to the left wall's X when placed left. The second
            // point always keeps the Z of the first, so the connector is horizontal. Where no case
            // matches, polyline 0 keeps whatever points it already had.
            ParatiePlusModel.Model.ModelObject.TopLinePart topLinePart = ModelAnalyzer.GetTopLinePartForWallOnUphillOrDownhillSide(this.DrawingObject.Stage, this.DrawingObject.Wall, true);

            //Linea che unisce il contributo con la parete a monte
            if (topLinePart.TopLinePartType == TopLinePartTypeEnum.LEFT)
            {
                ((ShapeList[0] as Polyline)!).Points = new PointCollection();
                ((ShapeList[0] as Polyline)!).Points.Add(GeometryInfo.PointXZPtoPointS(topLinePart.Points.Last()));  
                ((ShapeList[0] as Polyline)!).Points.Add(new System.Windows.Point(GeometryInfo.XPtoXS(this.DrawingObject.DesignSection.XMin.Value.Value), GeometryInfo.ZPtoYS(topLinePart.Points.Last().Z.Value.Value)));
               
            }
            if (topLinePart.TopLinePartType == TopLinePartTypeEnum.RIGHT)
            {
               ((ShapeList[0] as Polyline)!).Points = new PointCollection();
               ((ShapeList[0] as Polyline)!).Points.Add(GeometryInfo.PointXZPtoPointS(topLinePart.Points.First()));  
               ((ShapeList[0] as Polyline)!).Points.Add(new System.Windows.Point(GeometryInfo.XPtoXS(this.DrawingObject.DesignSection.XMax.Value.Value), GeometryInfo.ZPtoYS(topLinePart.Points.First().Z.Value.Value)));
            }
            //Se tipo fisso ed estradosso con parete a monte, collego con estradosso al muro sinistro
            if (topLinePart.TopLinePartType == TopLinePartTypeEnum.MIDDLE && this.DrawingObject.Wall.WallPlacement == WallPlacementEnum.RIGHT)
            {
               ((ShapeList[0] as Polyline)!).Points = new PointCollection();
               ((ShapeList[0] as Polyline)!).Points.Add(GeometryInfo.PointXZPtoPointS(topLinePart.Points.First()));  
               ((ShapeList[0] as Polyline)!).Points.Add(new System.Windows.Point(GeometryInfo.XPtoXS(this.DrawingObject.DesignSection.WallRight.X.Value.Value), GeometryInfo.ZPtoYS(topLinePart.Points.First().Z.Value.Value)));
            }
            //Se tipo fisso ed estradosso con parete a valle, collego con estradosso al muro destro
            if (topLinePart.TopLinePartType == TopLinePartTypeEnum.MIDDLE && this.DrawingObject.Wall.WallPlacement == WallPlacementEnum.LEFT)
            {
               ((ShapeList[0] as Polyline)!).Points = new PointCollection();
               ((ShapeList[0] as Polyline)!).Points.Add(GeometryInfo.PointXZPtoPointS(topLinePart.Points.Last()));  
               ((ShapeList[0] as Polyline)!).Points.Add(new System.Windows.Point(GeometryInfo.XPtoXS(this.DrawingObject.DesignSection.WallLeft.X.Value.Value), GeometryInfo.ZPtoYS(topLinePart.Points.Last().Z.Value.Value)));
            }

            // i is the polyline index. It starts at 1 because index 0 is the connector and
            // advances once per item, so item k (counting from 0) writes into ShapeList[k + 1].
            int i = 1;

            foreach(SlopeSurchargeContributionItem slopeSurchargeContributionItem in SlopeSurchargeContributionStrip.ContributionItems)
            {
                
                List<ParatiePlusModel.Model.PointXZ> points = new List<ParatiePlusModel.Model.PointXZ>();

                // Drawing sizes are defined in meters and multiplied by this factor so they keep
                // the same physical size in the current unit system. For example, with a factor of
                // 100 the horizontal tick offset becomes 1 and the vertical one 2.5.
                double UOM_METRO_CONVERSION_FACTOR = ParatiePlus.Util.ServiceLocator.ApplicationService.MeterUnitToCurrentUom.Value.Value;

                // These offsets size the small V-shaped ticks drawn at the box ends: 0.01 m
                // sideways and 0.025 m upward.
                double UOM_OFFSET_XS = 0.01 * UOM_METRO_CONVERSION_FACTOR;
                double UOM_OFFSET_ZS = 0.025 * UOM_METRO_CONVERSION_FACTOR;

                // Base Z of every box. It is the top line part's last point Z when the part is
                // LEFT, or MIDDLE with a left-placed wall, and otherwise its first point Z. This
                // is the same end point the connector starts from in each of those cases.
                double quotaInizioSovraccarico = 0;

                if(topLinePart.TopLinePartType == TopLinePartTypeEnum.LEFT || (topLinePart.TopLinePartType == TopLinePartTypeEnum.MIDDLE && this.DrawingObject.Wall.WallPlacement == WallPlacementEnum.LEFT))
                {
                   quotaInizioSovraccarico = topLinePart.Points.Last().Z.Value.Value;
                }
                else
                {
                   quotaInizioSovraccarico = topLinePart.Points.First().Z.Value.Value;
                }

                // Pressure from soil for a strip as wide as the item (EndX − StartX), at the
                // item's quota, using only the item's first soil layer, so that list must hold at
                // least one entry.
                ParatiePlusModel.Model.PhysicalQuantities.PhysicalPressure referencePressure = SoilAnalyzer.GetPressureFromSoil(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalLength(slopeSurchargeContributionItem.EndX.Value.Value - slopeSurchargeContributionItem.StartX.Value.Value), slopeSurchargeContributionItem.Quota, slopeSurchargeContributionItem.SoilLayerList[0]);          
                // When p1 is not positive the ratio defaults to 1. A zero item pressure then
                // forces it to 0 regardless, which gives a flat box lying on the base level.
                double percentage = p1.Value.Value > 0d ? (referencePressure.Value.Value / p1.Value.Value) : 1d;
                if(referencePressure.Value.Value == 0d)
                {
                    percentage = 0d;
                }
                // A box at full ratio is 4 m tall, expressed in current units. For example, an
                // item pressure of 10 against p1 of 40 gives percentage 0.25 and a height of 1 m
                // times the conversion factor.
                double height = 4d *UOM_METRO_CONVERSION_FACTOR * percentage;



                
                // Uses the same side test as the base Z. The points run from the base at EndX,
                // up-right by the offsets and back, then up-left and back, which draws a small V
                // pointing at the base level. From there the line rises on the EndX side by
                // height, crosses to StartX and drops back to the base.
                if(topLinePart.TopLinePartType == TopLinePartTypeEnum.LEFT || (topLinePart.TopLinePartType == TopLinePartTypeEnum.MIDDLE && this.DrawingObject.Wall.WallPlacement == WallPlacementEnum.LEFT))
                {//Parte DX: da EndX diminuisco la quota di inizio sovraccarico
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value, quotaInizioSovraccarico)); //0
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value + UOM_OFFSET_XS, quotaInizioSovraccarico + UOM_OFFSET_ZS)); //1
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value, quotaInizioSovraccarico)); //2
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value - UOM_OFFSET_XS, quotaInizioSovraccarico + UOM_OFFSET_ZS)); //3
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value, quotaInizioSovraccarico)); //4
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value, quotaInizioSovraccarico + height)); //5
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value, quotaInizioSovraccarico + height)); //6
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value, quotaInizioSovraccarico)); //7
                    // i + 1 equals ShapeList.Count only for the last item (i equal to the item
                    // count). Only that item also gets a V tick at its far end, StartX, so the run
                    // of boxes is marked at both extremes.
                    if(i + 1 == this.ShapeList.Count)
                    {//Ultimo elemento
                        points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value - UOM_OFFSET_XS, quotaInizioSovraccarico + UOM_OFFSET_ZS)); //8
                        points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value, quotaInizioSovraccarico)); //9
                        points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value + UOM_OFFSET_XS, quotaInizioSovraccarico + UOM_OFFSET_ZS)); //10
                        points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value, quotaInizioSovraccarico)); //11
                    }
                    
                }
                else
                {//Parte SX: da StartX aumento la quota di inizio sovraccarico
                    // Mirrors the branch above. The V tick sits at StartX, the box rises there,
                    // crosses to EndX and returns to the base, and the last item adds the far tick
                    // at EndX.
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value, quotaInizioSovraccarico)); //0
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value - UOM_OFFSET_XS, quotaInizioSovraccarico + UOM_OFFSET_ZS)); //1
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value, quotaInizioSovraccarico)); //2
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value + UOM_OFFSET_XS, quotaInizioSovraccarico + UOM_OFFSET_ZS)); //3
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value, quotaInizioSovraccarico)); //4
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.StartX.Value.Value, quotaInizioSovraccarico + height)); //5
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value, quotaInizioSovraccarico + height)); //6
                    points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value, quotaInizioSovraccarico)); //7
                    if(i + 1 == this.ShapeList.Count)
                    {//Ultimo elemento
                        points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value + UOM_OFFSET_XS, quotaInizioSovraccarico + UOM_OFFSET_ZS)); //8
                        points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value, quotaInizioSovraccarico)); //9
                        points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value - UOM_OFFSET_XS, quotaInizioSovraccarico + UOM_OFFSET_ZS)); //10
                        points.Add(new ParatiePlusModel.Model.PointXZ(slopeSurchargeContributionItem.EndX.Value.Value, quotaInizioSovraccarico)); //11
                    }
                    
                }


                ((ShapeList[i] as Polyline)!).Points = new PointCollection();

                // The collection was just replaced, so points from an earlier Recalculate do not
                // pile up. Each model point is mapped to canvas coordinates through GeometryInfo.
                foreach (ParatiePlusModel.Model.PointXZ point in points)
                {
                    ((ShapeList[i] as Polyline)!).Points.Add(GeometryInfo.PointXZPtoPointS(point));
                }


                i = i + 1;
            }

        }
    }
}
