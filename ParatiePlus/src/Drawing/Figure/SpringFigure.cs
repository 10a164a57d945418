/*
 * Draws a spring as a zig-zag polyline starting at its anchor point and turned to the spring's
 * angle, plus an optional waler outline. CalculateOriginalStructure builds the unturned symbol in
 * model coordinates. Recalculate maps those points to the screen, works out a screen angle from
 * the rotated end point, and rotates every point about the anchor. A wide, transparent polyline
 * from the anchor to the end of the zig-zag serves as the mouse hit area. Hover and selection are
 * passed on to the ExtraInfo label figure, and a double-click opens the spring's property dialog.
 */
using log4net;
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.TransferObject;
using System.Windows.Input;

namespace ParatiePlus.Drawing.Figure
{
    public class SpringFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public SpringDO DrawingObject;
        /// <summary>
        /// Companion label figure; it may be null, so each use is guarded.
        /// </summary>
        public SpringExtraInfoFigure ExtraInfo;
        /// <summary>
        /// The ten model-space points of the unrotated symbol, rebuilt on every call. Recalculate
        /// relies on index 0 (the anchor), index 6 (the end of the zig-zag) and indices 7 and 8
        /// (the ends of the cap).
        /// </summary>
        private List<PointXZ> OriginalStructureXZ = new List<PointXZ>();
        /// <summary>
        /// Passed to WalerPoints.addBarShapes; it matches the two shapes (main and waler) put into
        /// ShapeList.
        /// </summary>
        private static readonly int shapeCount = 2;
        #region Constructors
        public SpringFigure() : base()
        {
        }

        public SpringFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, SpringDO drawingObject, BaseModelObject modelObject, bool active, SpringExtraInfoFigure extraInfo) : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;

            ExtraInfo = extraInfo;

            Shape mainShape = new Polyline();
            Shape walerShape = new Polyline();

            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1.0;
            Brush = null;

            // Fills OriginalStructureXZ before any Recalculate call reads it.
            CalculateOriginalStructure(modelObject as Spring);

            //Substitute MouseEventShape because of a bug with thickness impact on End calculation polyline
            MouseEventShape = new Polyline();
            // A transparent stroke, so the hit area is invisible; its thickness is set in
            // Recalculate.
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));

            ShapeList = new List<Shape>();
            ShapeList.Add(mainShape);
            ShapeList.Add(walerShape);

            WalerPoints.addBarShapes(this, shapeCount);
            AddShapeListToCanvas();

            // ShapeList[1] is the waler outline.
            ShapeList[1].Fill = new SolidColorBrush(Colors.Gray);

            Active = active;
            RepaintWithBrushes();
            EnableMouseEventHandler();

            new SpringContextMenu(this, MouseEventShape);
        }
        #endregion

        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);

            if (ExtraInfo != null)
            {
                ExtraInfo.Over = true;
            }
        }

        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);

            if (ExtraInfo != null)
            {
                ExtraInfo.Over = false;
            }
        }

        protected override void SingleClick()
        {
            base.SingleClick();

            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }

            if (ExtraInfo != null)
            {
                ExtraInfo.Selected = true;
            }
        }

        protected override void Unselect()
        {
            base.Unselect();

            if (DrawingObject != null)
            {
                DrawingObject.Recalculate();
            }

            if (ExtraInfo != null)
            {
                ExtraInfo.Selected = false;
            }
        }

        /// <summary>
        /// Looks up the spring again by its Id through SpringService; ShowDialog blocks until the
        /// dialog is closed.
        /// </summary>
        protected override void DoubleClick()
        {
            var springProp = new SpringPropertyView(ServiceLocator.SpringService.GetSpringById(ModelObject.Id));
            springProp.ShowDialog();
        }

        public override void Recalculate()
        {
            // Accepts either a SpringTO, which is assignable to Spring, or a stored Spring as the
            // model object.
            Spring spring = (ModelObject is ITransferObject ? ModelObject as SpringTO : ModelObject as Spring);

            CalculateOriginalStructure(spring);

            // The spring's angle in the current unit system is converted to radians.
            double angle = UomSystem.ConvertAngleToRadian(new ParatiePlusModel.Model.PhysicalQuantities.PhysicalAngle(spring.Angle.Value.Value), ParatiePlusModel.Model.Environment.CurrentUomSystem);
            // Rotates the zig-zag end (index 6) about the anchor in model space to find the
            // direction the spring points.
            PointXZ rotatedTangXZ = new PointXZ(GeometryUtil.RotatePointXZ(OriginalStructureXZ[6], angle, center: new PointXZ(OriginalStructureXZ[0])));

            // Point XZ transform to coordinates
            var standardP = GeometryInfo.PointXZPtoPointS(OriginalStructureXZ[0]);
            var rotatedTangP = GeometryInfo.PointXZPtoPointS(rotatedTangXZ);

            // Screen vector from the anchor to the rotated end, with Y flipped so that positive
            // means upward on screen.
            var rotatedTangY = standardP.Y - rotatedTangP.Y;
            var rotatedTangX = -standardP.X + rotatedTangP.X;
            double newAngle;

            // Calculate the correct angle
            if (rotatedTangX == 0 && rotatedTangY < 0)
            {
                // Vertical vectors are handled apart to avoid dividing by zero in Atan: Y below 0
                // gives π/2 and Y above 0 gives -π/2.
                newAngle = Math.PI * (1.0 / 2.0);
            }
            else if (rotatedTangX == 0 && rotatedTangY > 0)
            {
                newAngle = -Math.PI * (1.0 / 2.0);
            }
            else if (rotatedTangX > 0)
            {
                // A positive X adds π to the arctangent. For example, (10,0) gives π, while
                // (-10,0) falls through to the else branch and gives 0.
                newAngle = Math.Atan(rotatedTangY / rotatedTangX) + Math.PI;
            }
            else
            {
                newAngle = Math.Atan(rotatedTangY / rotatedTangX);
            }


            List<Point> PointList = new List<Point>();
            // Screen anchor used as the pivot; the unrotated points are mapped and then turned by
            // -newAngle on screen.
            Point a = GeometryInfo.PointXZPtoPointS(OriginalStructureXZ[0]);
            foreach (PointXZ p in OriginalStructureXZ)
            {
                PointList.Add(GeometryUtil.RotatePoint(GeometryInfo.PointXZPtoPointS(p), -newAngle, a));
            }

            (ShapeList[0] as Polyline).Points = new PointCollection();
            foreach (Point p in PointList)
            {
                (ShapeList[0] as Polyline).Points.Add(p);
            }

            //Substitute MouseEventShape because of a bug with thickness impact on End calculation polyline
            (MouseEventShape as Polyline).Points = new PointCollection();
            (MouseEventShape as Polyline).Points.Add(PointList[0]);
            (MouseEventShape as Polyline).Points.Add(PointList[6]);

            // The hit area runs from the anchor to the zig-zag end. Its thickness equals the
            // screen distance between the cap ends, so caps at (100,40) and (100,60) make it 20
            // wide.
            MouseEventShape.StrokeThickness = Math.Sqrt(Math.Pow(PointList[7].X - PointList[8].X, 2) + Math.Pow(PointList[7].Y - PointList[8].Y, 2));
            // When there is no waler the waler shape is emptied; it is only
            // refreshed when a waler is present.
            if (spring.HasWaler && spring.Waler != null)
            {
                (ShapeList[1] as Polyline).Points = WalerPoints.
                    getWalerShape(spring.Waler, new PointXZ(spring.X, spring.Z), this);
                // The waler outline is built from the spring's waler around its X and Z.
                ShapeList[1].Fill = new SolidColorBrush(Colors.Gray);
                WalerPoints.addBarShapes(this, shapeCount);
            }
            else
            {
                (ShapeList[1] as Polyline).Points = new PointCollection();
            }

        }

        /// <summary>
        /// Both length and height are one metre expressed in the current unit. With both equal to 1
        /// and the anchor at (0,0), the points are (0,0), (0.125,0), (0.25,0.5), (0.5,-0.5),
        /// (0.75,0.5), (0.875,0), (1,0), (1,0.5), (1,-0.5), (1,0.5): the zig-zag ends one length
        /// away, and point 9 repeats point 7.
        /// </summary>
        public void CalculateOriginalStructure(Spring spring)
        {
            ParatiePlusModel.Model.PhysicalQuantities.PhysicalBase sizeUom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            double length = sizeUom.Value.Value;
            double height = sizeUom.Value.Value;

            // Clearing first stops repeated calls from adding points on top of the old ones, which
            // would shift the indices used by Recalculate.
            OriginalStructureXZ.Clear();

            OriginalStructureXZ.Add(new PointXZ(spring.X, spring.Z));                                                                                                                                           //Start punt (spring.ZP, spring.XP)
            OriginalStructureXZ.Add(new PointXZ(OriginalStructureXZ[0].X.Value.Value + (length / 8), OriginalStructureXZ[0].Z.Value.Value));                                                                   //Rect left

            OriginalStructureXZ.Add(new PointXZ(OriginalStructureXZ[1].X.Value.Value + (length / 8), OriginalStructureXZ[1].Z.Value.Value + (height / 2)));                                                    //Rect middle up

            OriginalStructureXZ.Add(new PointXZ(OriginalStructureXZ[2].X.Value.Value + (length / 4), OriginalStructureXZ[2].Z.Value.Value - height));                                                            //Line up
            OriginalStructureXZ.Add(new PointXZ(OriginalStructureXZ[3].X.Value.Value + (length / 4), OriginalStructureXZ[3].Z.Value.Value + height));                                                            //Line down

            OriginalStructureXZ.Add(new PointXZ(OriginalStructureXZ[4].X.Value.Value + (length / 8), OriginalStructureXZ[4].Z.Value.Value - height / 2));                                                    //Rect middle down
            OriginalStructureXZ.Add(new PointXZ(OriginalStructureXZ[5].X.Value.Value + (length / 8), OriginalStructureXZ[5].Z.Value.Value));                                                                   //Rect right

            OriginalStructureXZ.Add(new PointXZ(OriginalStructureXZ[6].X.Value.Value, OriginalStructureXZ[6].Z.Value.Value + (height / 2)));                                                                    //Cap up
            OriginalStructureXZ.Add(new PointXZ(OriginalStructureXZ[6].X.Value.Value, OriginalStructureXZ[6].Z.Value.Value - (height / 2)));                                                                    //Cap down

            OriginalStructureXZ.Add(new PointXZ(OriginalStructureXZ[6].X.Value.Value, OriginalStructureXZ[6].Z.Value.Value + height / 2));                                                                      // A punto iniziale ancoraggio
        }


        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        /// <summary>
        /// Maps a screen point back to model XZ using the figure's GeometryInfo.
        /// </summary>
        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }
    }
}
