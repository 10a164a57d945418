/*
 * Draws one soil layer of the current design section as a WPF polygon and lays extra graphics on
 * top of it. The constructor builds the base outline, a second polygon that ignores the mouse and
 * is used for rock hatching, a canvas for hatched areas of modified soil, and an info canvas
 * placed on an external canvas. Recalculate rebuilds the fill brush and redraws the modified-soil
 * areas from stage-dependent data up to the figure's stage, then lets the base class update the
 * geometry. Both kinds of overlay come from one clipping routine, which cuts the layer to an X
 * strip and to the stage's top line polygon before converting the points to screen coordinates.
 */
using CommunityToolkit.Mvvm.Messaging;
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.Service.Core;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class SoilLayerFigure : PolygonFigure
    {
        /// <summary>
        /// Design section taken from the main model service at construction. It supplies the
        /// stratigraphy, walls, stage list and X range used when painting the overlays.
        /// </summary>
        private readonly DesignSection DS;

        /// <summary>
        /// Stage of the drawing object. Its Parent and TopLine drive the clipping, and its position
        /// in the parent's stage list limits which stage data PaintModified reads.
        /// </summary>
        private readonly Stage stage;

        /// <summary>
        /// The canvas on which draw the info of the SoilLayer
        /// </summary>
        private readonly Canvas ExtraInfo;

        /// <summary>
        /// Set once at the end of the constructor. When true, RepaintWithBrushes and Recalculate
        /// fill the second polygon with rock hatching oriented by the dip.
        /// </summary>
        private readonly bool paintRockSpecificArea;

        /// <summary>
        /// Holds one hatched polygon per modified-soil area; it is cleared and refilled on each
        /// non-edit Recalculate.
        /// </summary>
        private readonly Canvas ModifiedPropertiesCanvas;

        /// <summary>
        /// true if this figure was created for the edit, not for the main design
        /// </summary>
        private readonly bool _isEditFigure;

        /// <summary>
        /// Owning drawing object: it supplies the stage and the edit-mode points, and it is
        /// recalculated after clicks and unselection.
        /// </summary>
        private readonly SoilLayerDO _drawingObject;

        /// <summary>
        /// Passed to SoilTO.CreateBrush each time the fill is rebuilt.
        /// </summary>
        private readonly GraphicOptions graphicOptions;

        /// <param name="externalExtraInfoCanvas">the canvas on which draw the info of the SoilLayer</param>
        public SoilLayerFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas externalExtraInfoCanvas,
            SoilLayerDO drawingObject, BaseModelObject modelObject, List<PointXZ> physicalPoints, bool isEditFigure, GraphicOptions graphicOptions)
            : base(geometryInfo, canvas, modelObject, physicalPoints)
        {
            this.graphicOptions        = graphicOptions;
            this.DS                    = ServiceLocator.MainModelService.GetCurrentDesignSection();
            this.stage                 = drawingObject.Stage;
            this._isEditFigure         = isEditFigure;
            this._drawingObject        = drawingObject;
            /// CONFIGURAZIONE DEL POLIGONO
            ShapeList[0].Stroke            = Brushes.DarkGray;
            // ShapeList[0] is the layer outline created by the base class; this gives it a thin
            // grey border.
            ShapeList[0].StrokeThickness   = 1;

            // Second polygon, drawn above the outline and ignoring hit tests so clicks still reach
            // the layer; PaintRockSpecificArea later sets its points and fill.
            Shape shape                    = new System.Windows.Shapes.Polygon();
            shape.StrokeThickness          = 1;
            shape.IsHitTestVisible         = false;
            ShapeList.Add(shape);
            Canvas.Children.Add(ShapeList[1]);
            /// CONFIGURAZIONE DEI CANVAS
            ModifiedPropertiesCanvas = new Canvas();
            ExtraInfo                = new Canvas();
            if (!_isEditFigure)
            {
                // Main-design figures get the soil brush built from the layer, the graphic options
                // and the geometry info.
                Brush = TransferObject.SoilTO.CreateBrush(ModelObject as SoilLayer, this.graphicOptions, geometryInfo);
            }
            else
            {
                // Edit figures get a fully transparent fill (alpha 0), so only the outline shows.
                Brush = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            }

            // paintRockSpecificArea still holds its default false here, so this repaint draws no
            // rock hatching.
            RepaintWithBrushes();
            // Added after both polygons, so the modified-soil hatches are drawn above the layer on
            // the same canvas.
            Canvas.Children.Add(this.ModifiedPropertiesCanvas);

            // The info canvas lives on another canvas; Destroy must receive that same canvas to
            // detach it.
            externalExtraInfoCanvas.Children.Add(ExtraInfo);

            if (isEditFigure)
            {
                // With this, neither polygon of an edit figure reacts to the mouse.
                this.ShapeList[0].IsHitTestVisible = false;
            }

            paintRockSpecificArea = IsRockWithResistancePlane(ModelObject as SoilLayer);
            // The menu is attached to MouseEventShape; this figure keeps no reference to the
            // instance.
            new SoilLayerContextMenu(this, this.MouseEventShape);
        }

        /// <summary>
        /// True only for a rock soil with a weak resistance plane whose dip object is set and holds
        /// a value; any missing piece yields false.
        /// </summary>
        private bool IsRockWithResistancePlane(SoilLayer soilLayer)
        {
            return soilLayer.Soil.Behaviour == SoilBehaviourEnum.ROCK
                && soilLayer.Soil.ResistanceWeakPlaneExistance
                && soilLayer.Soil.ResistanceDip != null
                && soilLayer.Soil.ResistanceDip.Value.HasValue;
        }

        /// <summary>
        /// Reloads the layer from the service by Id instead of using ModelObject directly, then
        /// opens the stratigraphy property dialog modally.
        /// </summary>
        protected override void DoubleClick()
        {
            SoilLayer modelObject = ServiceLocator.SoilLayerService.GetSoilLayerById(this.ModelObject.Id);
            StratigraphyPropertyView sdpw = new StratigraphyPropertyView(null, modelObject);
            sdpw.ShowDialog();
        }

        /// <summary>
        /// Handler for each modified-soil polygon. Only a left-button double click opens the
        /// stage-dependent data dialog, and it uses the application's current stage, not the
        /// figure's stage field.
        /// </summary>
        private void ClickSensitiveModifiedPropertiesCanvas(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2 && e.LeftButton == MouseButtonState.Pressed)
            {
                SoilLayerStageDependentDataView sldsd = new SoilLayerStageDependentDataView
                    (SoilLayerTO.CreateTO(this.ModelObject as SoilLayer), ServiceLocator.ApplicationService.CurrentStage);
                sldsd.ShowDialog();
            }
        }

        /// <summary>
        /// Non-edit figures rebuild the brush and overlays before base.Recalculate. Edit figures
        /// only swap in the drawing object's edit point list, so the base update works on those
        /// points.
        /// </summary>
        public override void Recalculate()
        {

            if (!_isEditFigure)
            {
                Brush = SoilTO.CreateBrush(this.ModelObject as SoilLayer, this.graphicOptions, this.GeometryInfo);
                RepaintWithBrushes();
                // Clearing first stops polygons from earlier recalculations from piling up, since
                // PaintModified only adds children.
                ModifiedPropertiesCanvas.Children.RemoveRange(0, ModifiedPropertiesCanvas.Children.Count);
                PaintModified();
                // ExtraInfo is emptied, and nothing is added back to it in this method.
                ExtraInfo.Children.RemoveRange(0, ExtraInfo.Children.Count);
                if (!ServiceLocator.ApplicationService.HideExtraInfo)
                {
                    ///la parte info è stata rimossa
                }
            }
            else
            {
                this.PhysicalPoints = this._drawingObject.PointListForEditFigure;
            }

            base.Recalculate();

            // Rock hatching is redrawn after base.Recalculate for both main and edit figures.
            if (this.paintRockSpecificArea)
            {
                PaintRockSpecificArea();
            }
        }

        /// <summary>
        /// After the base handling, the drawing object is asked to recalculate; a null drawing
        /// object is skipped.
        /// </summary>
        protected override void SingleClick()
        {
            base.SingleClick();
            if (this._drawingObject != null)
            {
                _drawingObject.Recalculate();
            }
        }

        /// <summary>
        /// Same follow-up as SingleClick: the drawing object recalculates after the base unselect.
        /// </summary>
        protected override void Unselect()
        {
            base.Unselect();
            if (this._drawingObject != null)
            {
                _drawingObject.Recalculate();
            }
        }


        /// <summary>
        /// Every brush repaint also refreshes the rock hatching when the flag is set.
        /// </summary>
        public override void RepaintWithBrushes()
        {
            base.RepaintWithBrushes();
            if (this.paintRockSpecificArea)
            {
                PaintRockSpecificArea();
            }
        }

        /// <summary>
        /// Removes the info canvas from the given canvas before the base teardown; passing a
        /// different canvas leaves ExtraInfo where it was.
        /// </summary>
        public void Destroy(Canvas extraInfoCanvas)
        {

            extraInfoCanvas.Children.Remove(ExtraInfo);
            base.Destroy();
        }

        /// <summary>
        /// Builds a tiled hatch of 10x10 pixels, with a 50x50 diagonal line stretched into each
        /// tile. The line is red when the first flag is true and green otherwise, and the second
        /// flag picks the rising diagonal (0,50)-(50,0) over the falling one.
        /// </summary>
        private System.Windows.Media.DrawingBrush CreateBrushForModifiedSoil(bool isLeftWall, bool isDriveSide)
        {
            Geometry g = isDriveSide ? new LineGeometry(new Point(0, 50), new Point(50, 0)) : new LineGeometry(new Point(0, 0), new Point(50, 50));
            DrawingGroup drawingGroup = new DrawingGroup();

            GeometryDrawing drawing = new GeometryDrawing(null, new Pen(new SolidColorBrush(isLeftWall ? Colors.Red : Colors.Green), 2), g);
            drawingGroup.Children.Add(drawing);
            DrawingBrush db = new DrawingBrush();
            db.Viewport = new Rect(0, 0, 10, 10);
            db.ViewportUnits = BrushMappingMode.Absolute;
            db.TileMode = TileMode.Tile;
            db.Stretch = Stretch.Fill;
            db.Drawing = drawingGroup;
            return db;
        }

        /// <summary>
        /// Draws dashed brown lines at the layer's resistance dip, in degrees, over a fixed
        /// 1920x1080 viewport that does not tile. Up to 45 degrees the lines start on the left edge
        /// every 15 px. Beyond that they start on the top edge every 25 px and use the
        /// complementary angle, which keeps the tangent bounded.
        /// </summary>
        private System.Windows.Media.DrawingBrush CreateBrushForRock()
        {
            double dip = (double)((ModelObject as SoilLayer).Soil.ResistanceDip);
            double dipRad = dip * Math.PI/180;
            DrawingGroup drawingGroup = new DrawingGroup();
            int maxSide = 1920;
            int step = 15;
            int widthOpposite = 25;
            Pen pen = new Pen(new SolidColorBrush(Colors.Brown), 1);
            pen.DashStyle = DashStyles.Dash;
            if (Math.Abs(dip) <= 45)
            {
                // Starts run from -1920 to below 3840, well past the viewport, so slanted lines
                // entering from outside still cover it.
                for (int i=-maxSide; i < maxSide + maxSide; i += step)
                {
                    // x2 = -1920·tan(dip), so each line ends 1920·tan(dip) below its start. A dip
                    // of 30 gives a drop of about 1108 px across 1920 px.
                    double x2 = -maxSide * Math.Tan(dipRad);
                    Geometry g = new LineGeometry(new Point(0, i), new Point(maxSide, i - x2));
                    GeometryDrawing drawing = new GeometryDrawing(null, pen, g);
                    drawingGroup.Children.Add(drawing);
                }
            }
            else
            {
                for (int i=-maxSide; i < maxSide + maxSide; i += widthOpposite)
                {
                    // Uses the cotangent of the dip: a dip of 60 gives y2 ≈ -1108, so a line from
                    // (i,0) ends at (i+1108, 1920).
                    double y2 = -maxSide * Math.Tan(Math.PI/2-dipRad);
                    Geometry g = new LineGeometry(new Point(i, 0), new Point(i - y2, maxSide));
                    GeometryDrawing drawing = new GeometryDrawing(null, pen, g);
                    drawingGroup.Children.Add(drawing);
                }
            }
            DrawingBrush db = new DrawingBrush();
            db.Viewport = new Rect(0, 0, 1920, 1080);
            db.ViewportUnits = BrushMappingMode.Absolute;
            db.TileMode = TileMode.None;
            db.Stretch = Stretch.UniformToFill;
            db.Drawing = drawingGroup;
            return db;
        }

        /// <summary>
        /// Finds the figure's stage position and the layer's index in the stratigraphy. Then, for
        /// each stage from the first through that one, it checks both walls' stage-dependent
        /// modifications and paints the matching strips.
        /// </summary>
        private void PaintModified()
        {

            int currentStageIndex = 0;
            foreach (Stage stage in stage.Parent.StageList)
            {
                if (stage.Id == this.stage.Id)
                {
                    break;
                }
                currentStageIndex++;
            }
            // The loop leaves the index equal to the count when the stage is not in the list, and
            // nothing is painted then.
            if (currentStageIndex > stage.Parent.StageList.Count - 1)
            {
                return;
            }
            // Starts at -1 and increments before the match test, so it ends at the matching
            // layer's zero-based index; if no Id matches, it ends on the last layer.
            int currentSoilLayerIndex = -1;
            foreach (SoilLayer soillayer in DS.Stratigraphy.SoilLayers)
            {
                currentSoilLayerIndex++;
                if ((this.ModelObject as SoilLayer).Id == soillayer.Id)
                {
                    break;
                }
            }

            // Stages before the current one are included, so modifications from earlier stages
            // stay visible in later stages.
            for (int i = 0; i <= currentStageIndex; i++)
            {
                // Left wall, side toward XMin: drive data with ExitCosine 1, or resistant data
                // with ExitCosine -1, paints from the section's XMin to the wall.
                if (
                    ((DS.StageSoilLayerStageDependentData[DS.StageList[i]][currentSoilLayerIndex].ModifiedSoilLeftDrive != null && DS.WallLeft != null && DS.WallLeft.ExitCosine.Value == 1 && DS.WallLeft.IsEnabled)) ||
                    ((DS.StageSoilLayerStageDependentData[DS.StageList[i]][currentSoilLayerIndex].ModifiedSoilLeftResistant != null && DS.WallLeft != null && DS.WallLeft.ExitCosine.Value == -1 && DS.WallLeft.IsEnabled))
                    )
                {
                    bool isDriveWall = true;
                    bool isActive = DS.WallLeft.ExitCosine.Value == 1;
                    PaintModifiedArea(stage.Parent.XMin.Value.Value, DS.WallLeft.X.Value.Value, isDriveWall, isActive);
                }
                // Left wall, other side: resistant data with ExitCosine 1, or drive data with -1.
                // The strip ends at XMax when there is no enabled right wall, and at the midpoint
                // between the walls otherwise; walls at 0 and 10 give the strip 0 to 5.
                if ((DS.StageSoilLayerStageDependentData[DS.StageList[i]][currentSoilLayerIndex].ModifiedSoilLeftResistant != null && DS.WallLeft != null && DS.WallLeft.ExitCosine.Value == 1 && DS.WallLeft.IsEnabled) ||
                    (DS.StageSoilLayerStageDependentData[DS.StageList[i]][currentSoilLayerIndex].ModifiedSoilLeftDrive != null && DS.WallLeft != null && DS.WallLeft.ExitCosine.Value == -1 && DS.WallLeft.IsEnabled))
                {
                    bool isActive;
                    if (DS.WallRight == null || !DS.WallRight.IsEnabled)
                    {
                        bool isResistantWall = true;
                        isActive = DS.WallLeft.ExitCosine.Value == -1;
                        PaintModifiedArea(DS.WallLeft.X.Value.Value, stage.Parent.XMax.Value.Value, isResistantWall, isActive);
                    }
                    else if (DS.WallRight.IsEnabled)
                    {
                        bool isResistantWall = true;
                        isActive = DS.WallLeft.ExitCosine.Value == -1;
                        PaintModifiedArea(DS.WallLeft.X.Value.Value, DS.WallLeft.X.Value.Value + ((DS.WallRight.X.Value.Value - DS.WallLeft.X.Value.Value) / 2), isResistantWall, isActive);
                    }
                }

                // Right wall, side toward XMax: drive data with ExitCosine -1, or resistant data
                // with 1, is painted from the wall to XMax.
                if (
                    (DS.StageSoilLayerStageDependentData[DS.StageList[i]][currentSoilLayerIndex].ModifiedSoilRightDrive != null && DS.WallRight != null && DS.WallRight.ExitCosine.Value == -1 && DS.WallRight.IsEnabled) ||
                    (DS.StageSoilLayerStageDependentData[DS.StageList[i]][currentSoilLayerIndex].ModifiedSoilRightResistant != null && DS.WallRight != null && DS.WallRight.ExitCosine.Value == 1 && DS.WallRight.IsEnabled)
                    )
                {
                    bool isDriveWall = false;
                    bool isActive = DS.WallRight.ExitCosine.Value == -1;
                    PaintModifiedArea(DS.WallRight.X.Value.Value, stage.Parent.XMax.Value.Value, isDriveWall, isActive);
                }
                // Right wall, side toward the left: the strip starts at XMin when there is no
                // enabled left wall, and at the midpoint otherwise. With walls at 0 and 10 it
                // covers 5 to 10 and meets the left wall's strip.
                if (
                    (DS.StageSoilLayerStageDependentData[DS.StageList[i]][currentSoilLayerIndex].ModifiedSoilRightResistant != null && DS.WallRight != null && DS.WallRight.ExitCosine.Value == -1 && DS.WallRight.IsEnabled) ||
                    (DS.StageSoilLayerStageDependentData[DS.StageList[i]][currentSoilLayerIndex].ModifiedSoilRightDrive != null && DS.WallRight != null && DS.WallRight.ExitCosine.Value == 1 && DS.WallRight.IsEnabled)
                    )
                {
                    if (DS.WallLeft == null || !DS.WallLeft.IsEnabled)
                    {
                        bool isResistantWall = false;
                        bool isActive = DS.WallRight.ExitCosine.Value == 1;
                        PaintModifiedArea(stage.Parent.XMin.Value.Value, DS.WallRight.X.Value.Value, isResistantWall, isActive);
                    }
                    else if (DS.WallLeft.IsEnabled)
                    {
                        bool isResistantWall = false;
                        bool isActive = DS.WallRight.ExitCosine.Value == 1;
                        PaintModifiedArea(DS.WallLeft.X.Value.Value + ((DS.WallRight.X.Value.Value - DS.WallLeft.X.Value.Value) / 2), DS.WallRight.X.Value.Value, isResistantWall, isActive);
                    }
                }
            }
        }
        /// <summary>
        /// Each clipped piece becomes its own polygon with the hatch brush and the double-click
        /// handler; an empty clip result adds nothing.
        /// </summary>
        private void PaintModifiedArea(double leftX, double rightX, bool isLeftWall, bool isDrive)
        {
            List<PolygonXZ> ListCuttedPoly = GetPolygonForModifiedSoilLayer(leftX, rightX);

            foreach (PolygonXZ pc in ListCuttedPoly)
            {
                Polygon ModifiedSoilPoly = new Polygon();
                foreach (PointXZ p in pc.Points)
                {
                    ModifiedSoilPoly.Points.Add(GeometryInfo.PointXZPtoPointS(p));
                }
                ModifiedSoilPoly.Fill = CreateBrushForModifiedSoil(isLeftWall, isDrive);
                ModifiedSoilPoly.MouseDown += new MouseButtonEventHandler(this.ClickSensitiveModifiedPropertiesCanvas);
                ModifiedPropertiesCanvas.Children.Add(ModifiedSoilPoly);
            }
        }

        /// <summary>
        /// Clips the layer across the whole X range of the design section, and only the first
        /// resulting piece goes to the second polygon. Nothing changes when the clip is empty or
        /// that polygon is absent.
        /// </summary>
        private void PaintRockSpecificArea()
        {
            List<PolygonXZ> ListCuttedPoly = GetPolygonForModifiedSoilLayer(DS.XMin.Value.Value, DS.XMax.Value.Value);
            if (this.ShapeList.Count > 1 && ListCuttedPoly.Count > 0)
            {
                (this.ShapeList[1] as Polygon).Fill = CreateBrushForRock();
                (this.ShapeList[1] as Polygon).Points = new PointCollection();
                // The points are rebuilt each call, converted from physical XZ to screen
                // coordinates.
                foreach (PointXZ p in ListCuttedPoly[0].Points)
                {
                    Point pointInPixel = GeometryInfo.PointXZPtoPointS(p);
                    (this.ShapeList[1] as Polygon).Points.Add(pointInPixel);
                }
                (this.ShapeList[1] as Polygon).Fill = CreateBrushForRock();
            }
        }

        /// <summary>
        /// Builds the part of the layer between leftX and rightX and intersects it with the stage's
        /// top line polygon; the result may hold zero, one or several polygons.
        /// </summary>
        private List<PolygonXZ> GetPolygonForModifiedSoilLayer(double leftX, double rightX)
        {

            //poly creato dalla topline
            PolygonXZ topLineCutPolygon = ParatiePlus.Service.Core.Impl.MainModelService.CalculateTopLinePolygon(stage.TopLine, DS);
            //poly del layer modificato
            PolygonXZ currentSoilLayer = new PolygonXZ();
            List<PolygonXZ> layersCutPolygon = new List<PolygonXZ>();
            List<PolygonXZ> polyListToCut = new List<PolygonXZ>();
            // With horizontal layers the part is a rectangle from the layer's HorizontalElevation
            // down to the section's ZMin, and the layer's own points are not used.
            if (stage.Parent.Stratigraphy.HorizontalLayers)
            {
                currentSoilLayer.Points.Add(new PointXZ(leftX, (ModelObject as SoilLayer).HorizontalElevation.Value.Value));
                currentSoilLayer.Points.Add(new PointXZ(rightX, (ModelObject as SoilLayer).HorizontalElevation.Value.Value));
                currentSoilLayer.Points.Add(new PointXZ(rightX, stage.Parent.ZMin.Value.Value));
                currentSoilLayer.Points.Add(new PointXZ(leftX, stage.Parent.ZMin.Value.Value));
                layersCutPolygon.Add(currentSoilLayer);
            }
            else
            {
                // Otherwise the layer's points are copied into new PointXZ objects and clipped
                // against a vertical strip from ZMax to ZMin, closed by repeating its first
                // corner.
                for (int i = 0; i < (this.ModelObject as SoilLayer).Points.Count; i++)
                {
                    currentSoilLayer.Points.Add(new PointXZ((this.ModelObject as SoilLayer).Points[i]));
                }
                List<PointXZ> FillPart = new List<PointXZ>();
                FillPart.Add(new PointXZ(leftX, stage.Parent.ZMax.Value.Value));
                FillPart.Add(new PointXZ(rightX, stage.Parent.ZMax.Value.Value));
                FillPart.Add(new PointXZ(rightX, stage.Parent.ZMin.Value.Value));
                FillPart.Add(new PointXZ(leftX, stage.Parent.ZMin.Value.Value));
                FillPart.Add(new PointXZ(leftX, stage.Parent.ZMax.Value.Value));
                List<PolygonXZ> ListSoilLayerPoly = new List<PolygonXZ>();
                ListSoilLayerPoly.Add(currentSoilLayer);
                List<PolygonXZ> ListFillPoly = new List<PolygonXZ>();
                ListFillPoly.Add(new PolygonXZ(FillPart));
                List<PolygonXZ> lst = GeometryUtil.Intersect(ListSoilLayerPoly, ListFillPoly);
                foreach (PolygonXZ p in lst)
                {
                    layersCutPolygon.Add(p);
                }
            }
            // The final intersection keeps only what lies inside the polygon computed from the
            // stage's top line.
            polyListToCut.Add(topLineCutPolygon);
            List<PolygonXZ> ListCuttedPoly = GeometryUtil.Intersect(layersCutPolygon, polyListToCut);
            return ListCuttedPoly;
        }
    }
}
