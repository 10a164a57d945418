/*
 * Draws a combined wall element as two closed polylines, plus a rectangle whose only visible part
 * is a transparent stroke, which picks up mouse events. The constructor builds the shapes and
 * hooks up brushes, mouse handling and the context menu through BaseFigure. Recalculate reads the
 * element's section, wall position and depth range, converts them to screen coordinates with
 * GeometryInfo and rebuilds both polylines. When the spacing between sections is smaller than the
 * section width, the second polyline is a dashed overlap band inside the outer outline; otherwise
 * the two polylines outline one section at each end. Click and unselect refresh the drawing
 * object, and double-click opens the property dialog.
 */
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Collections.Generic;
namespace ParatiePlus.Drawing.Figure
{
    public class CombinedWallElementFigure : BaseFigure
    {
        /// <summary>
        /// This may be null; both click handlers check it before calling Recalculate.
        /// </summary>
        public CombinedWallElementDO DrawingObject;

        public CombinedWallElementFigure() { }

        public CombinedWallElementFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, CombinedWallElementDO drawingObject, BaseModelObject modelObject, bool active) : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            Active = active;
            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Colors.LightGray);
            MouseEventShape = new Rectangle();
            // The rectangle has no fill and its stroke has zero alpha, so WPF hit-tests only along
            // that invisible stroke, whose width is the configured mouse-over thickness.
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            Shape frontArea = new Polyline();
            Shape frontSecant = new Polyline();

            this.DrawingObject = drawingObject;
            // Order matters: Recalculate treats index 0 as the outer outline and index 1 as the
            // overlap band or second section.
            ShapeList = new List<Shape>();
            ShapeList.Add(frontArea);
            ShapeList.Add(frontSecant);
            AddShapeListToCanvas();

            RepaintWithBrushes();
            EnableMouseEventHandler();
            // The menu is created for this figure and MouseEventShape; the reference is not kept
            // here.
            new CombinedWallElementContextMenu(this, MouseEventShape);
        }

        //*****************************************************
        #region calculate
        public static PhysicalLength CalculatePhysicalX(CombinedWallElement combinedWallElement)
        {
            // The result is the left edge of the drawn element. widthCenter is the section width
            // plus the concrete distance (solid or piles) or the custom distance (generic) when
            // that distance has a value; sheet piles get no distance here. A null element or a
            // null section gives 0.
            if (combinedWallElement != null && combinedWallElement.Section != null)
            {
                double xCenter = combinedWallElement.Wall.X.Value.Value;
                double xDisplacement = 0;

                double widthCenter = ModelAnalyzer.CalculateCombinedWallSectionWidth(combinedWallElement.Section).Value.Value;
                if (combinedWallElement.Section.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
                {
                    if (combinedWallElement.Section.ConcreteDistance != null)
                    {
                        if (combinedWallElement.Section.ConcreteDistance.Value.HasValue)
                        {
                            widthCenter += combinedWallElement.Section.ConcreteDistance;
                        }
                    }
                }
                else if (combinedWallElement.Section.SectionType == WallSectionTypeEnum.GENERIC)
                {
                    if (combinedWallElement.Section.CustomDistance != null)
                    {
                        if (combinedWallElement.Section.CustomDistance.Value.HasValue)
                        {
                            widthCenter += combinedWallElement.Section.CustomDistance;
                        }
                    }
                }

                // When connected to a slave node, the element shifts by half of widthCenter, to
                // the left if the wall's exit cosine is negative and to the right otherwise.
                if (combinedWallElement.IsConnectedToSlaveNode)
                {
                    xDisplacement = widthCenter * 0.5;
                    if (combinedWallElement.Wall.ExitCosine.Value.Value < 0)
                    {
                        xDisplacement *= -1;
                    }
                }

                // For example, wall X 10, section width 0.8 and concrete distance 0.4 give
                // widthCenter 1.2. The left edge is then 9.4 when not connected, 10 when connected
                // with a non-negative cosine, and 8.8 when connected with a negative cosine.
                return new PhysicalLength(xCenter + xDisplacement - (widthCenter / 2));
            }
            else
            {
                return new PhysicalLength(0.0);
            }
        }

        public static PhysicalLength CalculatePhysicalZ(CombinedWallElement combinedWallElement)
        {
            return combinedWallElement.Z;
        }

        public static double CalculatePhysicalZValue(CombinedWallElement combinedWallElement)
        {
            return combinedWallElement.Z.Value.Value;
        }

        public static PhysicalLength CalculatePhysicalWidth(CombinedWallElement combinedWallElement)
        {
            return ModelAnalyzer.CalculateCombinedWallSectionWidth(combinedWallElement.Section);
        }

        public static PhysicalLength CalculatePhysicalHeight(CombinedWallElement combinedWallElement)
        {
            return new PhysicalLength(CalculatePhysicalHeightValue(combinedWallElement));
        }

        /// <summary>
        /// For example, Z 0 and ZMin -12 give a height of 12. This throws if either value is unset.
        /// </summary>
        public static double CalculatePhysicalHeightValue(CombinedWallElement combinedWallElement)
        {
            return combinedWallElement.Z.Value.Value - combinedWallElement.ZMin.Value.Value;
        }

        #endregion
        //*****************************************************
        protected override void SingleClick()
        {
            // The base handling runs first, so DrawingObject recalculates after the figure's own
            // selection state has changed.
            base.SingleClick();
            if(DrawingObject!=null)
                DrawingObject.Recalculate();
        }
        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
                DrawingObject.Recalculate();
        }

        //*****************************************************
        public override void Recalculate()
        {
            // If ModelObject is not a CombinedWallElement, nothing is redrawn and the shapes keep
            // their previous points.
            if ((ModelObject as CombinedWallElement) == null)
                return;
            //*****************************************************
            //ottengo i parametri fisici del CombinedWallElement
            PhysicalLength z = (ModelObject as CombinedWallElement).Z;
            // Position and width are taken before a missing section is filled in below, so an
            // element without a section is placed at x 0 on this pass.
            PhysicalLength PhysicalX = CalculatePhysicalX((ModelObject as CombinedWallElement));
            PhysicalLength physicalHeight = new PhysicalLength(((ModelObject as CombinedWallElement).Z.Value.Value) - ((ModelObject as CombinedWallElement).ZMin.Value.Value));
            PhysicalLength physicalWidth = CalculatePhysicalWidth((ModelObject as CombinedWallElement));
            PhysicalLength microPileDistance = null;
            if (((ModelObject as CombinedWallElement).Section == null))
            {
                // An element with no section is given the first section from the service. This
                // changes the model object itself, not only the drawing.
                List<CombinedWallSection> combinedWallSectionList = ServiceLocator.CombinedWallElementService.GetCombinedWallSections();
                if (combinedWallSectionList != null && combinedWallSectionList.Count > 0)
                {
                    (ModelObject as CombinedWallElement).Section = combinedWallSectionList[0];
                }
            }
            // microPileDistance is the spacing between sections: the concrete distance for solid
            // or piles, the custom distance for generic, and the profile's combi-wall distance for
            // sheet piles.
            if ((ModelObject as CombinedWallElement).Section != null)
            {
                if ((ModelObject as CombinedWallElement).Section.SectionType == WallSectionTypeEnum.SOLID_OR_PILES)
                {
                    microPileDistance = (ModelObject as CombinedWallElement).Section.ConcreteDistance; ;
                }
                else if ((ModelObject as CombinedWallElement).Section.SectionType == WallSectionTypeEnum.GENERIC)
                {
                    microPileDistance = (ModelObject as CombinedWallElement).Section.CustomDistance;
                }
                else if ((ModelObject as CombinedWallElement).Section.SectionType == WallSectionTypeEnum.SHEETPILES)
                {
                    if ((ModelObject as CombinedWallElement).Section.SheetPileProfile != null)
                        microPileDistance = (ModelObject as CombinedWallElement).Section.SheetPileProfile.CombiWallDistance;
                }
            }

            // A missing spacing, or one with no value, counts as zero.
            if ((microPileDistance == null) || (microPileDistance.Value == null))
            {
                microPileDistance = new PhysicalLength(0.0);
            }

            // The outer width is the section width plus the spacing; for example, 0.8 + 0.4 = 1.2.
            PhysicalLength width = new PhysicalLength(physicalWidth + microPileDistance);

            // For sheet piles the outer width is the section width alone. microPileDistance still
            // holds the profile distance, and that distance still drives the overlap test below.
            if ((ModelObject as CombinedWallElement).Section != null && (ModelObject as CombinedWallElement).Section.SectionType == WallSectionTypeEnum.SHEETPILES)
            {
                width= new PhysicalLength((double)physicalWidth);
            }
            //*****************************************************

            physicalWidth = new PhysicalLength((double)physicalWidth);
            // These are the outer corners in physical coordinates: the top edge at Z and the
            // bottom edge at Z minus the height, which is ZMin.
            PointXZ upLeft = new PointXZ(PhysicalX, z);
            PointXZ upRight = new PointXZ(PhysicalX + width, z);
            PointXZ downRight = new PointXZ(PhysicalX + width, z - physicalHeight);
            PointXZ downLeft = new PointXZ(PhysicalX, z - physicalHeight);
            (ShapeList[0] as Polyline).Points = new System.Windows.Media.PointCollection();
            (ShapeList[1] as Polyline).Points = new System.Windows.Media.PointCollection();

            // The hit rectangle is placed at the outer top-left. Its size comes from converting
            // lengths as if they were coordinates and then removing the screen origin (POXS,
            // POZS). Abs keeps the height positive whichever way ZPtoYS orients the axis.
            Canvas.SetLeft(MouseEventShape, GeometryInfo.XPtoXS((PhysicalX)));
            Canvas.SetTop(MouseEventShape, GeometryInfo.ZPtoYS(z));
            (MouseEventShape as Rectangle).Width = GeometryInfo.XPtoXS((double)width) - GeometryInfo.POXS;
            (MouseEventShape as Rectangle).Height = System.Math.Abs(GeometryInfo.POZS - GeometryInfo.ZPtoYS((double)physicalHeight));

            // A spacing smaller than the section width means neighbouring sections overlap. Index
            // 0 is then the closed outer outline, and index 1 is a dashed band as wide as the
            // overlap.
            if (microPileDistance < physicalWidth)
            {
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(upLeft));
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(upRight));
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(downRight));
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(downLeft));
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(upLeft));

                // The band is centred in the outer width. For example, width 1.2, section 0.8 and
                // spacing 0.4 give an overlap of 0.4, running from PhysicalX + 0.4 to PhysicalX +
                // 0.8.
                PointXZ secantUpLeft = new PointXZ(PhysicalX + width / 2.0 - (physicalWidth - microPileDistance) / 2.0, z);
                PointXZ secantUpRight = new PointXZ(PhysicalX + width / 2.0 + (physicalWidth - microPileDistance) / 2.0, z);
                PointXZ secantDownRight = new PointXZ(PhysicalX + width / 2.0 + (physicalWidth - microPileDistance) / 2.0, z - physicalHeight);
                PointXZ secantDownLeft = new PointXZ(PhysicalX + width / 2.0 - (physicalWidth - microPileDistance) / 2.0, z - physicalHeight);
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(secantUpLeft));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(secantUpRight));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(secantDownRight));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(secantDownLeft));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(secantUpLeft));

                (ShapeList[1] as Polyline).StrokeDashArray = new DoubleCollection() { 6, 6 };
            }
            else
            {
                // A spacing at least as large as the section width draws two separate section
                // rectangles, one flush with each side. For example, section 0.8 and spacing 1.0
                // give an outer width of 1.8, with the sections at 0 to 0.8 and 1.0 to 1.8. For
                // sheet piles the outer width equals the section width, so the two rectangles
                // coincide.
                PointXZ firstPUpLeft = new PointXZ(PhysicalX, z);
                PointXZ firstPUpRight = new PointXZ(PhysicalX + physicalWidth, z);
                PointXZ firstPDownRight = new PointXZ(PhysicalX + physicalWidth, z - physicalHeight);
                PointXZ firstPDownLeft = new PointXZ(PhysicalX, z - physicalHeight);

                PointXZ secondPUpLeft = new PointXZ(PhysicalX + width - physicalWidth, z);
                PointXZ secondPUpRight = new PointXZ(PhysicalX + width, z);
                PointXZ secondPDownRight = new PointXZ(PhysicalX + width, z - physicalHeight);
                PointXZ secondPDownLeft = new PointXZ(PhysicalX + width - physicalWidth, z - physicalHeight);

                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(firstPUpLeft));
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(firstPUpRight));
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(firstPDownRight));
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(firstPDownLeft));
                (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(firstPUpLeft));

                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(secondPUpLeft));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(secondPUpRight));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(secondPDownRight));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(secondPDownLeft));
                (ShapeList[1] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(secondPUpLeft));
            }
        }

        protected override void DoubleClick()
        {
            // The dialog receives the element as fetched again from the service by Id, not the
            // figure's own ModelObject. ShowDialog blocks until the dialog is closed.
            CombinedWallElementPropertyView win = new CombinedWallElementPropertyView(ServiceLocator.CombinedWallElementService.GetCombinedWallElementById(ModelObject.Id));
            win.ShowDialog();
        }
    }
}
