/*
 * Draws one soil layer as a polygon on a WPF canvas and adds hatched overlays to it. For each
 * stage up to this figure's stage, the parts of the layer whose soil was modified beside the left
 * or right wall get a red (left wall) or green (right wall) diagonal hatch, and those polygons go
 * on ModifiedPropertiesCanvas. A rock layer with a weak resistance plane gets a dashed brown
 * pattern at its dip angle, drawn in the second polygon of ShapeList. Both overlays get their
 * shape from GetPolygonForModifiedSoilLayer, which clips an X range against the layer and the
 * stage's top-line polygon. Recalculate rebuilds the brushes and overlays before the base places
 * the shapes, and in edit mode it only swaps in the drawing object's edit points.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Service.Core.Impl;
using ParatiePlus.TransferObject;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class CadPoligonLayerFigure : PolygonFigure
    {
        // Model Variables
        private readonly DesignSection DS;
        /// <summary>
        /// Taken from the drawing object. Its Parent supplies the StageList, the
        /// XMin/XMax/ZMin/ZMax bounds and the stratigraphy used below.
        /// </summary>
        private readonly Stage stage;

        /// <summary>
        /// Added to the external canvas passed to the constructor, not to Canvas, so
        /// Destroy(Canvas) has to remove it from that same canvas.
        /// </summary>
        private readonly Canvas ExtraInfo;
        /// <summary>
        /// Set once, at the end of the constructor. The constructor calls RepaintWithBrushes while
        /// this is still false, so the rock pattern first shows on a later Recalculate or
        /// RepaintWithBrushes.
        /// </summary>
        private readonly bool paintRockSpecificArea;
        /// <summary>
        /// Holds one hatched polygon per modified area. Recalculate empties it and fills it again.
        /// </summary>
        private readonly Canvas ModifiedPropertiesCanvas;
        /// <summary>
        /// In edit mode the fill is transparent and the outline ignores hit tests. Recalculate then
        /// takes its points from the drawing object and does not rebuild the overlays.
        /// </summary>
        private readonly bool _isEditFigure;
        private readonly CadPoligonLayerDO _drawingObject;
        private readonly GraphicOptions graphicOptions;

        // Brushes
        # region Brushes

        private DrawingBrush CreateBrushForModifiedSoil(bool isLeftWall, bool isDriveSide)
        {
            Geometry lineForBrush;

            // Inside a 50x50 box, the drive side gets a rising stroke (bottom-left to top-right)
            // and the other side a falling one, so the two sides can be told apart.
            if (isDriveSide)
                lineForBrush = new LineGeometry(new Point(0, 50), new Point(50, 0));
            else
                lineForBrush = new LineGeometry(new Point(0, 0), new Point(50, 50));

            var group = new DrawingGroup();

            // The stroke is red for the left wall and green for the right wall, 2 units wide, with
            // no fill.
            var geometryDrawing = new GeometryDrawing(
                null,
                new Pen(new SolidColorBrush(isLeftWall ? Colors.Red : Colors.Green), 2),
                lineForBrush);

            group.Children.Add(geometryDrawing);

            var companyBrush = new DrawingBrush();
            {
                // The 50x50 drawing is squeezed into an absolute 10x10 tile that repeats. The
                // hatch density therefore stays the same whatever the polygon's size.
                companyBrush.Viewport = new Rect(0, 0, 10, 10);
                companyBrush.ViewportUnits = BrushMappingMode.Absolute;
                companyBrush.TileMode = TileMode.Tile;
                companyBrush.Stretch = Stretch.Fill;
                companyBrush.Drawing = group;
            }
            return companyBrush;
        }

        private DrawingBrush CreateBrushForRock()
        {
            // Only called when paintRockSpecificArea is true, so ModelObject is a SoilLayer with a
            // dip value set. The dip is in degrees.
            double alpha = (double)(ModelObject as SoilLayer).Soil.ResistanceDip;

            double angleInRadians = alpha * (Math.PI / 180);

            DrawingGroup group = new DrawingGroup();

            // Line offsets run from -1920 to below 3840, so the tilted lines still cover the whole
            // 1920x1080 viewport.
            int greatLength = 1920;
            int linesOffsetSteepAngle = 15;
            int linesOffsetSmallAngle = 25;
            Pen lineStyle = new Pen(new SolidColorBrush(Colors.Brown), 1) { DashStyle = DashStyles.Dash };

            // For a dip up to 45 degrees either way, the lines cross x from 0 to 1920 and are
            // stepped 15 apart vertically. Steeper dips use near-vertical lines stepped 25 apart
            // horizontally and the complementary angle, which keeps the tangent from growing
            // without bound near 90 degrees.
            if (Math.Abs(alpha) <= 45)
            {
                for (int i = -greatLength; i < greatLength + greatLength; i += linesOffsetSteepAngle)
                {
                    // Example: alpha 30 gives tan ≈ 0.577 and superiorHeight ≈ -1108.5. Each dash
                    // then runs from (0, i) to (1920, i + 1108.5); screen Y grows downward.
                    double superiorHeight = -greatLength * Math.Tan(angleInRadians);

                    Geometry lineGeometryForRockBrush = new LineGeometry(new Point(0, i), new Point(greatLength, i - superiorHeight));
                    var geometryDrawingForRockBrush = new GeometryDrawing(
                            null,
                            lineStyle,
                            lineGeometryForRockBrush);
                    group.Children.Add(geometryDrawingForRockBrush);
                }
            }
            else
            {
                for (int i = -greatLength; i < greatLength + greatLength; i += linesOffsetSmallAngle)
                {
                    // Example: alpha 60 gives tan(30°) ≈ 0.577 and superiorHeight ≈ -1108.5, so
                    // each dash runs from (i, 0) to (i + 1108.5, 1920).
                    double superiorHeight = -greatLength * Math.Tan(Math.PI / 2 - angleInRadians);

                    Geometry lineGeometryForRockBrush = new LineGeometry(new Point(i, 0), new Point(i - superiorHeight, greatLength));
                    var geometryDrawingForRockBrush = new GeometryDrawing(
                            null,
                            lineStyle,
                            lineGeometryForRockBrush);
                    group.Children.Add(geometryDrawingForRockBrush);
                }
            }

            var companyBrushForRock = new DrawingBrush();
            {
                // The viewport is a fixed absolute 1920x1080 with no tiling, so the pattern stays
                // tied to screen coordinates instead of following the polygon's bounds.
                companyBrushForRock.Viewport = new Rect(0, 0, 1920, 1080);
                companyBrushForRock.ViewportUnits = BrushMappingMode.Absolute;
                companyBrushForRock.TileMode = TileMode.None;
                companyBrushForRock.Stretch = Stretch.UniformToFill;
                companyBrushForRock.Drawing = group;
            }

            return companyBrushForRock;
        }

        # endregion

        public CadPoligonLayerFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas externalExtraInfoCanvas,
                                    CadPoligonLayerDO drawingObject, BaseModelObject modelObject, List<PointXZ> physicalPoints,
                                    bool isEditFigure)
            : base(geometryInfo, canvas, modelObject, physicalPoints)
        {
            //Model Finder
            DS = ServiceLocator.MainModelService.GetCurrentDesignSection();
            stage = drawingObject.Stage;
            _isEditFigure = isEditFigure;
            _drawingObject = drawingObject;
            
            // ShapeList[0] is the base polygon, the layer outline and fill.
            ShapeList[0].Stroke = Brushes.DarkGray;
            ShapeList[0].StrokeThickness = 1;

            // This second polygon is the rock overlay. It ignores hit tests so that clicks reach
            // the layer polygon under it.
            Shape shape = new Polygon { StrokeThickness = 1, IsHitTestVisible = false };
            ShapeList.Add(shape);
            Canvas.Children.Add(ShapeList[1]);

            ModifiedPropertiesCanvas = new Canvas();
            ExtraInfo = new Canvas();

            // Normal figures fill with the soil's own brush. Edit figures use red with alpha 0,
            // which is fully transparent, so only the outline shows.
            if (!_isEditFigure)
            {
                Brush = SoilTO.CreateBrush(modelObject as SoilLayer, this.graphicOptions, geometryInfo);
            }
            else
            {
                Brush = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

            }
            
            RepaintWithBrushes();
            // Added after the overlay polygon, so the modified-soil hatches sit above the layer in
            // the canvas' child order.
            Canvas.Children.Add(ModifiedPropertiesCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfo);

            if (isEditFigure)
            {
                ShapeList[0].IsHitTestVisible = false;
            }

            paintRockSpecificArea = IsRockWithResistancePlane(ModelObject as SoilLayer);
        }

        /// <summary>
        /// Returns true only for ROCK behaviour with the weak-plane flag on and a dip whose Value
        /// is set.
        /// </summary>
        private bool IsRockWithResistancePlane(SoilLayer soilLayer)
        {
            if (soilLayer.Soil.Behaviour == SoilBehaviourEnum.ROCK &&
               soilLayer.Soil.ResistanceWeakPlaneExistance &&
               soilLayer.Soil.ResistanceDip != null)
            {
                if (soilLayer.Soil.ResistanceDip.Value != null)
                {
                    return true;
                }
            }

            return false;
        }
        #region Events

        /// <summary>
        /// Looks the layer up again by id through the service instead of using ModelObject, then
        /// shows the stratigraphy property dialog modally.
        /// </summary>
        protected override void DoubleClick()
        { 
            SoilLayer soilLayerClicked = ServiceLocator.SoilLayerService.GetSoilLayerById(ModelObject.Id);
            StratigraphyPropertyView view = new StratigraphyPropertyView(null, soilLayerClicked);
            view.ShowDialog();
        }

        private void ClickSensitiveModifiedPropertiesCanvas(object sender, MouseButtonEventArgs e)
        {
            // Only a left double click on a hatched area opens the dialog. It edits data for the
            // application's current stage, which may differ from this figure's stage.
            if (e.ClickCount == 2 && e.LeftButton == MouseButtonState.Pressed)
            {
                var soilLayerStageDependentData = SoilLayerTO.CreateTO(ModelObject as SoilLayer);
                Stage currentStage = ServiceLocator.ApplicationService.CurrentStage;
                SoilLayerStageDependentDataView view = new SoilLayerStageDependentDataView(soilLayerStageDependentData, currentStage);
                view.ShowDialog();
            }
        }
        #endregion
        
        public override void Recalculate()
        {
            // The overlays are rebuilt from scratch each time: old hatches and extra info are
            // removed before new ones are painted.
            if (!_isEditFigure)
            {
                Brush = SoilTO.CreateBrush(ModelObject as SoilLayer, this.graphicOptions, GeometryInfo);
                RepaintWithBrushes();
                this.ModifiedPropertiesCanvas.Children.RemoveRange(0, this.ModifiedPropertiesCanvas.Children.Count);
                this.PaintModified();

                this.ExtraInfo.Children.RemoveRange(0, this.ExtraInfo.Children.Count);
            }
            else
            {
                // In edit mode the points change before base.Recalculate, so the base places the
                // shapes at the drawing object's edit points.
                this.PhysicalPoints = _drawingObject.PointListForEditFigure;
            }

            base.Recalculate();

            // Runs after base.Recalculate, so the rock overlay is rebuilt after the base has
            // placed the shapes.
            if (paintRockSpecificArea)
            {
                PaintRockSpecificArea();
            }
        }

        protected override void SingleClick()
        {
            // After the base handles selection, the drawing object, if there is one, is asked to
            // recalculate.
            base.SingleClick();

            if (_drawingObject != null)
            {
                _drawingObject.Recalculate();
            }
        }

        protected override void Unselect()
        {
            // Mirrors SingleClick: after the base unselects, the drawing object, if any,
            // recalculates.
            base.Unselect();

            if (_drawingObject != null)
            {
                _drawingObject.Recalculate();
            }
        }

        public override void RepaintWithBrushes()
        {
            // The rock overlay is painted after the base repaint so that it matches the current
            // brushes.
            base.RepaintWithBrushes();
            if (this.paintRockSpecificArea)
                this.PaintRockSpecificArea();
        }

        public void Destroy(Canvas extraInfoCanvas)
        {
            // ExtraInfo lives on the external canvas, so the caller must pass the same canvas it
            // gave the constructor.
            extraInfoCanvas.Children.Remove(ExtraInfo);
            Destroy();
        }

        private void PaintModified()
        {
            // Position of this figure's stage in the parent StageList. For example, the third
            // stage gives 2, and stages 0, 1 and 2 are then scanned. Hatches from earlier stages
            // therefore remain in later ones.
            int indexStage = 0;

            foreach (Stage stageI in this.stage.Parent.StageList)
            {
                if (stageI.Id == this.stage.Id)
                    break;

                indexStage++;
            }

            // Starts at -1 and is incremented before the id check, so it ends at the matching
            // layer's position.
            int indexSoilLayer = -1;

            foreach (SoilLayer soilLayer in DS.Stratigraphy.SoilLayers)
            {
                indexSoilLayer++;

                if (((SoilLayer)ModelObject).Id == soilLayer.Id)
                {
                    break;
                }
            }

            for (int indexStageI = 0; indexStageI <= indexStage; indexStageI++)
            {
                #region Paint Left Wall Modified Soils
                // Area left of the left wall, from XMin to the wall's X. It is hatched for a drive
                // modification when ExitCosine is 1, or a resistant one when it is -1. isDrive
                // below picks the hatch direction from the same cosine.
                if ((DS.StageSoilLayerStageDependentData[DS.StageList[indexStageI]][indexSoilLayer].ModifiedSoilLeftDrive != null &&
                     DS.WallLeft != null &&
                     DS.WallLeft.ExitCosine.Value == 1 &&
                     DS.WallLeft.IsEnabled) ||
                    (DS.StageSoilLayerStageDependentData[DS.StageList[indexStageI]][indexSoilLayer].ModifiedSoilLeftResistant != null &&
                     DS.WallLeft != null &&
                     DS.WallLeft.ExitCosine.Value == -1 &&
                     DS.WallLeft.IsEnabled))
                {
                    bool isLeftWall = true;
                    bool isDrive = DS.WallLeft.ExitCosine.Value == 1;

                    PaintModifiedArea(stage.Parent.XMin.Value.Value, DS.WallLeft.X.Value.Value, isLeftWall, isDrive);
                }

                // Area right of the left wall, the opposite case of the check above.
                if ((DS.StageSoilLayerStageDependentData[DS.StageList[indexStageI]][indexSoilLayer].ModifiedSoilLeftResistant != null &&
                     DS.WallLeft != null &&
                     DS.WallLeft.ExitCosine.Value == 1 &&
                     DS.WallLeft.IsEnabled) ||
                    (DS.StageSoilLayerStageDependentData[DS.StageList[indexStageI]][indexSoilLayer].ModifiedSoilLeftDrive != null &&
                     DS.WallLeft != null &&
                     DS.WallLeft.ExitCosine.Value == -1 &&
                     DS.WallLeft.IsEnabled))
                {
                    bool isLeftWall = true;
                    bool isDrive = DS.WallLeft.ExitCosine.Value == -1;

                    // With no enabled right wall, the area reaches XMax. Otherwise it stops
                    // halfway between the walls so that it does not overlap the right wall's area.
                    if (DS.WallRight == null || !DS.WallRight.IsEnabled)
                    {
                        PaintModifiedArea(DS.WallLeft.X.Value.Value, stage.Parent.XMax.Value.Value, isLeftWall, isDrive);
                    }
                    else if (DS.WallRight.IsEnabled)
                    {
                        // Example: walls at X 0 and 10 give maxX = 0 + 10/2 = 5.
                        double maxX = DS.WallLeft.X.Value.Value + (DS.WallRight.X.Value.Value - DS.WallLeft.X.Value.Value) / 2;
                        PaintModifiedArea(DS.WallLeft.X.Value.Value, maxX, isLeftWall, isDrive);
                    }
                }
                #endregion
                #region Paint Right Wall Modified Soils
                // Area right of the right wall, from its X to XMax. It is a drive area when
                // ExitCosine is -1 and a resistant one when it is 1, so the meaning of the cosine
                // is the reverse of the left wall's.
                if ((DS.StageSoilLayerStageDependentData[DS.StageList[indexStageI]][indexSoilLayer].ModifiedSoilRightDrive != null &&
                     DS.WallRight != null &&
                     DS.WallRight.ExitCosine.Value == -1 &&
                     DS.WallRight.IsEnabled) ||
                    (DS.StageSoilLayerStageDependentData[DS.StageList[indexStageI]][indexSoilLayer].ModifiedSoilRightResistant != null &&
                     DS.WallRight != null &&
                     DS.WallRight.ExitCosine.Value == 1 &&
                     DS.WallRight.IsEnabled))
                {
                    bool isLeftWall = false;
                    bool isDrive = DS.WallRight.ExitCosine.Value == -1;

                    PaintModifiedArea(DS.WallRight.X.Value.Value, stage.Parent.XMax.Value.Value, isLeftWall, isDrive);
                }

                // Area left of the right wall. It starts at XMin when there is no enabled left
                // wall, otherwise at the midpoint between the walls.
                if ((DS.StageSoilLayerStageDependentData[DS.StageList[indexStageI]][indexSoilLayer].ModifiedSoilRightResistant != null &&
                     DS.WallRight != null &&
                     DS.WallRight.ExitCosine.Value == -1 &&
                     DS.WallRight.IsEnabled) ||
                    (DS.StageSoilLayerStageDependentData[DS.StageList[indexStageI]][indexSoilLayer].ModifiedSoilRightDrive != null &&
                     DS.WallRight != null &&
                     DS.WallRight.ExitCosine.Value == 1 &&
                     DS.WallRight.IsEnabled))
                {
                    bool isLeftWall = false;
                    bool isDrive = DS.WallRight.ExitCosine.Value == 1;

                    if (DS.WallLeft == null || !DS.WallLeft.IsEnabled)
                    {
                        PaintModifiedArea(stage.Parent.XMin.Value.Value, DS.WallRight.X.Value.Value, isLeftWall, isDrive);
                    }
                    else if (DS.WallLeft.IsEnabled)
                    {
                        // Example: left wall at 2 and right wall at 12 give minX = 2 + 10/2 = 7.
                        double minX = DS.WallLeft.X.Value.Value + (DS.WallRight.X.Value.Value - DS.WallLeft.X.Value.Value) / 2;
                        PaintModifiedArea(minX, DS.WallRight.X.Value.Value, isLeftWall, isDrive);
                    }
                }
                #endregion
            }
        }

        private void PaintModifiedArea(double leftX, double rightX, bool isLeftWall, bool isDrive)
        {
            // The clip may yield several polygons. Each one gets its own hatch brush and click
            // handler.
            List<PolygonXZ> polygonForModifiedLayer = GetPolygonForModifiedSoilLayer(leftX, rightX);
            foreach (PolygonXZ polygonXZ in polygonForModifiedLayer)
            {
                Polygon polygonModified = new Polygon();
                foreach (PointXZ point in polygonXZ.Points)
                {
                    // Physical XZ points are converted to screen points.
                    polygonModified.Points.Add(GeometryInfo.PointXZPtoPointS(point));
                }
                polygonModified.Fill = CreateBrushForModifiedSoil(isLeftWall, isDrive);
                polygonModified.MouseDown += ClickSensitiveModifiedPropertiesCanvas;
                ModifiedPropertiesCanvas.Children.Add(polygonModified);
            }
        }

        private void PaintRockSpecificArea()
        {
            // Clips over the full design-section width. Only the first resulting polygon is used,
            // and nothing is drawn if the clip is empty.
            List<PolygonXZ> polygonForModifiedLayer = GetPolygonForModifiedSoilLayer(DS.XMin.Value.Value, DS.XMax.Value.Value);

            if (ShapeList.Count > 1 && polygonForModifiedLayer.Count > 0)
            {
                (ShapeList[1] as Polygon).Fill = CreateBrushForRock();
                (ShapeList[1] as Polygon).Points = new PointCollection();

                PolygonXZ polygonXZ = polygonForModifiedLayer[0];

                foreach (PointXZ point in polygonXZ.Points)
                {
                    Point pointS = GeometryInfo.PointXZPtoPointS(point);

                    (ShapeList[1] as Polygon).Points.Add(pointS);
                }

                (ShapeList[1] as Polygon).Fill = CreateBrushForRock();
            }
        }

        private List<PolygonXZ> GetPolygonForModifiedSoilLayer(double leftX, double rightX)
        {
            // Polygon built from this stage's top line. Every result is finally intersected with
            // it, so only the area inside both that polygon and the layer's band is kept.
            PolygonXZ departureSurface = MainModelService.CalculateTopLinePolygon(this.stage.TopLine, DS);
            PolygonXZ modifiedDepartureSurface = new PolygonXZ();

            List<PolygonXZ> listOfModifiedSoilLayers = new List<PolygonXZ>();
            List<PolygonXZ> intersectPolygons = new List<PolygonXZ>();

            // With horizontal layers, the band is a rectangle from the layer's elevation down to
            // ZMin between leftX and rightX. Otherwise the layer's own polygon is cut to that X
            // strip.
            if (this.stage.Parent.Stratigraphy.HorizontalLayers)
            {
                modifiedDepartureSurface.Points.Add(new PointXZ(leftX, ((SoilLayer)ModelObject).HorizontalElevation.Value.Value));
                modifiedDepartureSurface.Points.Add(new PointXZ(rightX, ((SoilLayer)ModelObject).HorizontalElevation.Value.Value));
                modifiedDepartureSurface.Points.Add(new PointXZ(rightX, stage.Parent.ZMin.Value.Value));
                modifiedDepartureSurface.Points.Add(new PointXZ(leftX, stage.Parent.ZMin.Value.Value));
                listOfModifiedSoilLayers.Add(modifiedDepartureSurface);
            }
            else
            {
                for (int i = 0; i < ((SoilLayer)ModelObject).Points.Count; i++)
                {
                    modifiedDepartureSurface.Points.Add(new PointXZ(((SoilLayer)ModelObject).Points[i]));
                }

                // A vertical strip spanning the whole section height. The first point is repeated
                // to close the ring.
                List<PointXZ> pointListModified = new List<PointXZ>()
                {
                    new PointXZ(leftX, stage.Parent.ZMax.Value.Value),
                    new PointXZ(rightX, stage.Parent.ZMax.Value.Value),
                    new PointXZ(rightX, stage.Parent.ZMin.Value.Value),
                    new PointXZ(leftX, stage.Parent.ZMin.Value.Value),
                    new PointXZ(leftX, stage.Parent.ZMax.Value.Value)
                };

                List<PolygonXZ> listOfPolygonToIntersect = new List<PolygonXZ>();
                listOfPolygonToIntersect.Add(modifiedDepartureSurface);

                List<PolygonXZ> listOfPolygonToCut = new List<PolygonXZ>()
                {
                    new PolygonXZ(pointListModified)
                };

                foreach (PolygonXZ polygonI in GeometryUtil.Intersect(listOfPolygonToIntersect, listOfPolygonToCut))
                {
                    listOfModifiedSoilLayers.Add(polygonI);
                }
            }

            intersectPolygons.Add(departureSurface);

            // Can return an empty list when the X range misses the layer or the top-line polygon.
            // Callers then draw nothing.
            List<PolygonXZ> intersectPolygon = GeometryUtil.Intersect(listOfModifiedSoilLayers, intersectPolygons);

            return intersectPolygon;
        }
    }
}
