/*
 * Draws the lining and water-level symbol for one WaterLinePart as WPF shapes. The constructor
 * creates nine shapes at fixed indices, and Recalculate rebuilds their geometry each time it runs.
 * Recalculate first calls SetLiningGeometry, which nulls and refills the public model lengths from
 * the stage's walls, top line and water, and hands the balance elevations to one
 * SetZBalanceGeometryFor... helper; GeometryInfo then maps those lengths to screen points. LEFT,
 * RIGHT, MIDDLE_LEFT and MIDDLE_RIGHT parts draw one lining, while a MIDDLE part may draw one per
 * wall, the second held in the _2 fields, and the isLiningMiddle flags keep that choice fixed
 * while the drawing object is dragging. Clicks and unselection ask the drawing object to
 * recalculate, and a double click opens the water property dialog.
 */
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.Analysis;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModelAnalyzer;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Path = System.Windows.Shapes.Path;

namespace ParatiePlus.Drawing.Figure
{
    /// <summary>
    /// Every position is first computed as a model length, converted with GeometryInfo.XPtoXS or
    /// ZPtoYS, and only then shifted by fixed screen offsets such as 3, 5, 8, 10 or 20, so those
    /// offsets keep their size whatever the drawing scale.
    /// </summary>
    public class WaterLiningFigure : BaseFigure
    {
        #region Attributes

        /// <summary>
        /// Recalculate requests on click and unselect go through it, and the MIDDLE path of
        /// SetLiningGeometry reads its isDragging state directly. The click handlers check it for
        /// null before use; that read does not.
        /// </summary>
        private WaterLiningDO DrawingObject;
        /// <summary>
        /// The same object is also stored as ModelObject. Its Id is the key for finding the stage
        /// and the water through WaterLineService, and its Elevation and WaterLinePartType drive
        /// the vertical placement and the choice of layout.
        /// </summary>
        private WaterLinePart WaterLinePart;

        #endregion Attributes

        /// <summary>
        /// Model lengths filled by SetLiningGeometry and read by Recalculate. StartX and EndX lie
        /// on opposite sides of a wall, StartZ and EndZ bound the lining outline vertically, and
        /// the ZBalance fields give the levels of the balance path. center is the X of the water
        /// symbol, and the _2 set is the right-wall lining of a MIDDLE part. Any of them can be
        /// null after SetLiningGeometry when the part type or the lining choice leaves them unset.
        /// </summary>
        public PhysicalLength StartX, EndX, StartZ, EndZ, StartX_2, EndX_2, StartZ_2, EndZ_2, center, StartZBalance, EndZBalance, EndXZbalance, StartZBalance_2, EndZBalance_2, EndXZbalance_2;

        /// <summary>
        /// The sign selects the drawing variant. It is -1 for RIGHT, MIDDLE_LEFT and the left
        /// lining of a MIDDLE part, and +1 for LEFT and MIDDLE_RIGHT. Recalculate takes its first
        /// branch only when the value is negative, and multiplies it by 5 to skew the bottom of the
        /// outline by 5 screen units toward one side.
        /// </summary>
        private int directionCoeff=0;

        /// <summary>
        /// Plays the role of directionCoeff for polyline 1. SetLiningGeometry only ever assigns it
        /// +1, so the second outline always skews its bottom by +5 screen units.
        /// </summary>
        private int directionCoeff_2 = 0;

        /// <summary>
        /// Records whether the left-wall lining of a MIDDLE part was chosen on the last
        /// recalculation made while not dragging. During a drag the same choice is kept and the
        /// excavation type is not re-checked.
        /// </summary>
        private bool isLiningMiddleLeft = false;

        /// <summary>
        /// Right-wall counterpart of isLiningMiddleLeft. It decides whether StartX_2 and the second
        /// lining are filled during a drag.
        /// </summary>
        private bool isLiningMiddleRight = false;



        #region Constructors

        /// <summary>
        /// Used as the base of the main constructor, so every figure starts with its geometry
        /// fields unset until the first Recalculate.
        /// </summary>
        public WaterLiningFigure()
        {
            // center and the three _2 balance fields are not in this chain; as reference fields
            // they are already null by default.
            StartX = EndX = StartZ = EndZ = EndXZbalance = StartX_2 = EndX_2 = StartZ_2 = EndZ_2 = StartZBalance = EndZBalance = null;
        }

        /// <summary>
        /// Binds the figure to its model part and drawing object, builds the nine shapes, puts them
        /// on the canvas and enables mouse handling. No geometry is computed here, so the shapes
        /// stay empty until Recalculate runs.
        /// </summary>
        public WaterLiningFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, WaterLinePart waterLinePart, WaterLiningDO drawingObject) : this()
        {
            // ModelObject and WaterLinePart receive the same part; this class reads the typed
            // WaterLinePart field throughout.
            ModelObject = waterLinePart;
            DrawingObject = drawingObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            WaterLinePart = waterLinePart;
            // The order of the Add calls below fixes the indices that Recalculate uses: 0 and 1
            // are the first and second lining outlines, 2 the horizontal water line, 3 to 5 the
            // three ticks, 6 the triangle marker (a Polyline despite its local name), and 7 and 8
            // the first and second balance paths. Reordering them makes the as-casts in
            // Recalculate yield the wrong type or null.
            ShapeList = new List<Shape>();
            Shape polyline1 = new Polyline();
            Shape polyline2 = new Polyline();
            Shape line1 = new Line();
            Shape line2 = new Line();
            Shape line3 = new Line();
            Shape line4 = new Line();
            Shape line5 = new Polyline();
            Shape path = new Path();
            Shape path2 = new Path();
            // The stroke is dark blue with thickness 1 and the brush light blue. Recalculate sets
            // the paths' Fill to null, so only their strokes appear.
            StrokeBrush = new SolidColorBrush(Colors.DarkBlue);
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Colors.LightBlue);
            ShapeList.Add(polyline1);
            ShapeList.Add(polyline2);
            ShapeList.Add(line1);
            ShapeList.Add(line2);
            ShapeList.Add(line3);
            ShapeList.Add(line4);
            ShapeList.Add(line5);
            ShapeList.Add(path);
            ShapeList.Add(path2);

            // Activation, repainting and mouse handling follow only once all nine shapes are in
            // ShapeList and on the canvas.
            AddShapeListToCanvas();
            Active = true;
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }

        /// <summary>
        /// Lets the base class handle the click, then recomputes the drawing through the drawing
        /// object.
        /// </summary>
        protected override void SingleClick()
        {
            base.SingleClick();
            // The null check covers a figure built without a drawing object, in which case only
            // the base handling runs.
            if (DrawingObject != null)
                DrawingObject.Recalculate();
        }

        /// <summary>
        /// Same sequence as SingleClick: base unselection first, then a recalculation through the
        /// drawing object when there is one.
        /// </summary>
        protected override void Unselect()
        {
            base.Unselect();
            if (DrawingObject != null)
                DrawingObject.Recalculate();
        }



        #endregion Constructors
        /// <summary>
        /// Rebuilds the geometry of every shape from the model. Non-MIDDLE parts draw one lining
        /// whose side and offsets follow the sign of directionCoeff. MIDDLE parts draw up to two
        /// linings and fall back to the wall positions for the water line when a lining is absent.
        /// In both cases the water line, ticks and triangle are placed at the part's Elevation
        /// around center.
        /// </summary>
        public override void Recalculate()
        {
            // uom scales every model offset below (0.5, 0.9, 2.5, 2.1 and 0.4 times uom). The
            // screen offsets added after conversion do not scale with it.
            PhysicalLength uom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            // Must run first: it nulls and refills the length fields read below, so values left
            // from an earlier part type or lining choice are not drawn.
            SetLiningGeometry();
            // For LEFT, RIGHT, MIDDLE_LEFT and MIDDLE_RIGHT, SetLiningGeometry has filled StartX,
            // EndX, StartZ, EndZ and the balance fields that this branch reads. After either side
            // branch the shared code puts the water line at Elevation, places ticks 30, 20 and 10
            // units wide at 3, 6 and 9 units below it on screen, and draws a triangle 20 units
            // wide whose top edge is 12 units above the line and whose apex is 3 units above it.
            if (WaterLinePart.WaterLinePartType != WaterLinePartTypeEnum.MIDDLE)
            {
                // Negative coefficient (RIGHT, MIDDLE_LEFT): a fresh PointCollection replaces the
                // old points. The outline is a strip from 10 to 20 screen units right of StartX -
                // 0.5*uom, running from StartZ down to EndZ. Its bottom edge is shifted 5 units
                // left (directionCoeff * 5) and 8 units down, and the outline then returns to its
                // first point.
                if (directionCoeff < 0)
                {
                    (ShapeList[0] as Polyline).Points = new PointCollection();
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 10, GeometryInfo.ZPtoYS(StartZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 20, GeometryInfo.ZPtoYS(StartZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 20, GeometryInfo.ZPtoYS(EndZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 20 + directionCoeff * 5, GeometryInfo.ZPtoYS(EndZ.Value.Value) + 8));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 10 + directionCoeff * 5, GeometryInfo.ZPtoYS(EndZ.Value.Value) + 8));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 10, GeometryInfo.ZPtoYS(EndZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 10, GeometryInfo.ZPtoYS(StartZ.Value.Value)));

                    // The symbol centre is the midpoint of StartX and StartX + 2.5*uom, which is
                    // StartX + 1.25*uom; with StartX = 11.1 and uom = 1 it is 12.35. The water
                    // line then spans from the outline's inner edge to StartX + 2.5*uom.
                    center = new PhysicalLength((StartX.Value.Value + (StartX.Value.Value + uom.Value.Value * 2.5)) / 2);

                    (ShapeList[2] as Line).X1 = GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 10;
                    (ShapeList[2] as Line).X2 = GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 2.5);

                    // Balance path: from the lining side it runs from StartZBalance to
                    // EndZBalance, arcs across the wall to EndX + 0.5*uom, makes a short stub
                    // toward EndXZbalance and back, then retraces the arc and the first line to
                    // its start. Because it goes out and back along the same segments, the
                    // unfilled stroke shows a single line with a stub.
                    PathGeometry group = new PathGeometry();
                    PathFigureCollection pathFigureCollection = new PathFigureCollection();
                    PathFigure pathFigure = new PathFigure();
                    // Left open so that WPF adds no implicit segment from the last point back to
                    // StartPoint; lineSegment4 returns there explicitly.
                    pathFigure.IsClosed = false;
                    pathFigure.StartPoint = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(StartZBalance.Value.Value)
                    );
                    PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
                    LineSegment lineSegment1 = new LineSegment();
                    lineSegment1.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );

                    // Size 1 x 1 is only a minimum. When the endpoints are further apart than that
                    // ellipse can span, WPF scales it up until it fits, which gives a half-circle
                    // whose diameter is the gap between the two x positions, and the rotation
                    // angle has no visible effect on a circle.
                    ArcSegment arcSegment1 = new ArcSegment();
                    arcSegment1.Point = new Point
                    (
                        GeometryInfo.XPtoXS(EndX.Value.Value + uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );
                    arcSegment1.RotationAngle = -90;
                    arcSegment1.Size = new Size(1, 1);
                    arcSegment1.SweepDirection = SweepDirection.Clockwise;

                    // The stub ends 5 screen units off EndXZbalance. The offset is added when
                    // EndXZbalance is at or above EndZBalance and subtracted otherwise.
                    LineSegment lineSegment2 = new LineSegment();
                    if (EndXZbalance.Value >= EndZBalance.Value)
                    {
                        lineSegment2.Point = new Point(
                        GeometryInfo.XPtoXS(EndX.Value.Value + uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndXZbalance.Value.Value) + 5
                        );
                    }
                    else
                    {
                        lineSegment2.Point = new Point(
                        GeometryInfo.XPtoXS(EndX.Value.Value + uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndXZbalance.Value.Value) - 5
                        );
                    }



                    // Returns from the stub to EndZBalance, so that the reverse arc starts exactly
                    // where arcSegment1 ended.
                    LineSegment lineSegment3 = new LineSegment();
                    lineSegment3.Point = new Point
                    (
                        GeometryInfo.XPtoXS(EndX.Value.Value + uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );


                    // Swapping the endpoints and reversing the sweep describes the same arc as
                    // arcSegment1 traversed backwards, so the figure retraces it and does not draw
                    // a full circle.
                    ArcSegment arcSegment2 = new ArcSegment();
                    arcSegment2.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );
                    arcSegment2.RotationAngle = -90;
                    arcSegment2.Size = new Size(1, 1);
                    arcSegment2.SweepDirection = SweepDirection.Counterclockwise;

                    // Ends back at StartPoint, completing the out-and-back trace.
                    LineSegment lineSegment4 = new LineSegment();
                    lineSegment4.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(StartZBalance.Value.Value)
                    );

                    // Each segment starts where the previous one ended, so this order defines the
                    // shape; swapping any two entries changes what is drawn.
                    pathSegmentCollection.Add(lineSegment1);
                    pathSegmentCollection.Add(arcSegment1);
                    pathSegmentCollection.Add(lineSegment2);
                    pathSegmentCollection.Add(lineSegment3);
                    pathSegmentCollection.Add(arcSegment2);
                    pathSegmentCollection.Add(lineSegment4);
                    pathFigure.Segments = pathSegmentCollection;
                    pathFigureCollection.Add(pathFigure);
                    // A new PathGeometry replaces the Data of path 7 on every call; nothing from
                    // the previous geometry is reused.
                    group.Figures = pathFigureCollection;
                    (ShapeList[7] as Path).Fill = null;
                    (ShapeList[7] as Path).Data = group;

                }
                else
                {
                    (ShapeList[0] as Polyline).Points = new PointCollection();
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 0.9) - 20, GeometryInfo.ZPtoYS(StartZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 0.9) - 10, GeometryInfo.ZPtoYS(StartZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 0.9) - 10, GeometryInfo.ZPtoYS(EndZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 0.9) - 10 + directionCoeff * 5, GeometryInfo.ZPtoYS(EndZ.Value.Value) + 8));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 0.9) - 20 + directionCoeff * 5, GeometryInfo.ZPtoYS(EndZ.Value.Value) + 8));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 0.9) - 20, GeometryInfo.ZPtoYS(EndZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 0.9) - 20, GeometryInfo.ZPtoYS(StartZ.Value.Value)));

                    // Positive coefficient (LEFT, MIDDLE_RIGHT): the outline above mirrors the
                    // negative case, with the strip 10 to 20 units left of StartX + 0.9*uom and
                    // its bottom shifted 5 units right. center is the midpoint of StartX - 2.1*uom
                    // and StartX + 0.4*uom, which is StartX - 0.85*uom; with StartX = 8.5 and uom
                    // = 1 it is 7.65. The water line ends at point 1 of polyline 0, the outline's
                    // inner edge.
                    center = new PhysicalLength(((StartX.Value.Value - uom.Value.Value * 2.1) + (StartX.Value.Value + uom.Value.Value * 0.4)) / 2);

                    (ShapeList[2] as Line).X1 = GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 2.1);
                    (ShapeList[2] as Line).X2 = ((ShapeList[0] as Polyline).Points[1]).X;

                    // Same out-and-back balance path, but the x positions are StartX + 0.9*uom and
                    // EndX - 0.9*uom. In the positive-coefficient types StartX lies below EndX,
                    // the reverse of the other branch, so both sweep directions are swapped as
                    // well.
                    PathGeometry group = new PathGeometry();
                    PathFigureCollection pathFigureCollection = new PathFigureCollection();
                    PathFigure pathFigure = new PathFigure();
                    pathFigure.IsClosed = false;
                    pathFigure.StartPoint = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(StartZBalance.Value.Value)
                    );
                    PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
                    LineSegment lineSegment1 = new LineSegment();
                    lineSegment1.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );

                    ArcSegment arcSegment1 = new ArcSegment();
                    arcSegment1.Point = new Point
                    (
                        GeometryInfo.XPtoXS(EndX.Value.Value - uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );
                    arcSegment1.RotationAngle = -90;
                    arcSegment1.Size = new Size(1, 1);
                    // Counterclockwise here pairs with the Clockwise of arcSegment2 below, so the
                    // return arc again retraces this one.
                    arcSegment1.SweepDirection = SweepDirection.Counterclockwise;

                    LineSegment lineSegment2 = new LineSegment();
                    // Same stub rule as the other branch: plus 5 screen units when EndXZbalance is
                    // at or above EndZBalance, minus 5 otherwise.
                    if (EndXZbalance.Value >= EndZBalance.Value)
                    {
                        lineSegment2.Point = new Point(
                        GeometryInfo.XPtoXS(EndX.Value.Value - uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndXZbalance.Value.Value) + 5
                        );
                    }
                    else
                    {
                        lineSegment2.Point = new Point(
                        GeometryInfo.XPtoXS(EndX.Value.Value - uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndXZbalance.Value.Value) - 5
                        );
                    }



                    LineSegment lineSegment3 = new LineSegment();
                    lineSegment3.Point = new Point
                    (
                        GeometryInfo.XPtoXS(EndX.Value.Value - uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );


                    ArcSegment arcSegment2 = new ArcSegment();
                    arcSegment2.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );
                    arcSegment2.RotationAngle = -90;
                    arcSegment2.Size = new Size(1, 1);
                    // Reverse sweep of arcSegment1 with swapped endpoints, so the figure retraces
                    // the same half-circle.
                    arcSegment2.SweepDirection = SweepDirection.Clockwise;

                    LineSegment lineSegment4 = new LineSegment();
                    lineSegment4.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value + uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(StartZBalance.Value.Value)
                    );

                    pathSegmentCollection.Add(lineSegment1);
                    pathSegmentCollection.Add(arcSegment1);
                    pathSegmentCollection.Add(lineSegment2);
                    pathSegmentCollection.Add(lineSegment3);
                    pathSegmentCollection.Add(arcSegment2);
                    pathSegmentCollection.Add(lineSegment4);
                    pathFigure.Segments = pathSegmentCollection;
                    pathFigureCollection.Add(pathFigure);
                    // As in the other branch, path 7 gets a brand-new geometry with Fill cleared.
                    group.Figures = pathFigureCollection;
                    (ShapeList[7] as Path).Fill = null;
                    (ShapeList[7] as Path).Data = group;
                }
                (ShapeList[2] as Line).Y1 = (ShapeList[2] as Line).Y2 = GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value));

                (ShapeList[3] as Line).X1 = GeometryInfo.XPtoXS((center.Value.Value)) - 15;
                (ShapeList[3] as Line).X2 = GeometryInfo.XPtoXS((center.Value.Value)) + 15;
                (ShapeList[3] as Line).Y1 = (ShapeList[3] as Line).Y2 = GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) + 3;

                (ShapeList[4] as Line).X1 = GeometryInfo.XPtoXS((center.Value.Value)) - 10;
                (ShapeList[4] as Line).X2 = GeometryInfo.XPtoXS((center.Value.Value)) + 10;
                (ShapeList[4] as Line).Y1 = (ShapeList[4] as Line).Y2 = GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) + 6;

                (ShapeList[5] as Line).X1 = GeometryInfo.XPtoXS((center.Value.Value)) - 5;
                (ShapeList[5] as Line).X2 = GeometryInfo.XPtoXS((center.Value.Value)) + 5;
                (ShapeList[5] as Line).Y1 = (ShapeList[5] as Line).Y2 = GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) + 9;


                (ShapeList[6] as Polyline).Points = new PointCollection();
                (ShapeList[6] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS((center.Value.Value)), GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) - 3));
                (ShapeList[6] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS((center.Value.Value)) - 10, GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) - 12));
                (ShapeList[6] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS((center.Value.Value)) + 10, GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) - 12));
                (ShapeList[6] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS((center.Value.Value)), GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) - 3));
            }
            else
            {
                // MIDDLE part, lining 1: it exists only when SetLiningGeometry set StartX for the
                // left wall. It is drawn with the negative-coefficient geometry, and
                // directionCoeff has been set to -1 alongside StartX. When absent, its outline and
                // path are emptied so that no earlier drawing stays visible.
                if (StartX != null)
                {
                    (ShapeList[0] as Polyline).Points = new PointCollection();
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 10, GeometryInfo.ZPtoYS(StartZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 20, GeometryInfo.ZPtoYS(StartZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 20, GeometryInfo.ZPtoYS(EndZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 20 + directionCoeff * 5, GeometryInfo.ZPtoYS(EndZ.Value.Value) + 8));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 10 + directionCoeff * 5, GeometryInfo.ZPtoYS(EndZ.Value.Value) + 8));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 10, GeometryInfo.ZPtoYS(EndZ.Value.Value)));
                    (ShapeList[0] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 10, GeometryInfo.ZPtoYS(StartZ.Value.Value)));

                    // The balance levels come from SetZBalanceGeometryForMiddleLeft. The shape is
                    // the same out-and-back path as in the RIGHT case, bound to path 7.
                    PathGeometry group = new PathGeometry();
                    PathFigureCollection pathFigureCollection = new PathFigureCollection();
                    PathFigure pathFigure = new PathFigure();
                    pathFigure.IsClosed = false;
                    pathFigure.StartPoint = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(StartZBalance.Value.Value)
                    );
                    PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
                    LineSegment lineSegment1 = new LineSegment();
                    lineSegment1.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );

                    ArcSegment arcSegment1 = new ArcSegment();
                    arcSegment1.Point = new Point
                    (
                        GeometryInfo.XPtoXS(EndX.Value.Value + uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );
                    arcSegment1.RotationAngle = -90;
                    arcSegment1.Size = new Size(1, 1);
                    // Clockwise, paired with the Counterclockwise return arc below, as in the
                    // negative-coefficient branch.
                    arcSegment1.SweepDirection = SweepDirection.Clockwise;

                    LineSegment lineSegment2 = new LineSegment();
                    if (EndXZbalance.Value >= EndZBalance.Value)
                    {
                        lineSegment2.Point = new Point(
                        GeometryInfo.XPtoXS(EndX.Value.Value + uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndXZbalance.Value.Value) + 5
                        );
                    }
                    else
                    {
                        lineSegment2.Point = new Point(
                        GeometryInfo.XPtoXS(EndX.Value.Value + uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndXZbalance.Value.Value) - 5
                        );
                    }

                    LineSegment lineSegment3 = new LineSegment();
                    lineSegment3.Point = new Point
                    (
                        GeometryInfo.XPtoXS(EndX.Value.Value + uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );


                    // Retraces arcSegment1 in reverse.
                    ArcSegment arcSegment2 = new ArcSegment();
                    arcSegment2.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(EndZBalance.Value.Value)
                    );
                    arcSegment2.RotationAngle = -90;
                    arcSegment2.Size = new Size(1, 1);
                    arcSegment2.SweepDirection = SweepDirection.Counterclockwise;

                    LineSegment lineSegment4 = new LineSegment();
                    lineSegment4.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5),
                        GeometryInfo.ZPtoYS(StartZBalance.Value.Value)
                    );

                    pathSegmentCollection.Add(lineSegment1);
                    pathSegmentCollection.Add(arcSegment1);
                    pathSegmentCollection.Add(lineSegment2);
                    pathSegmentCollection.Add(lineSegment3);
                    pathSegmentCollection.Add(arcSegment2);
                    pathSegmentCollection.Add(lineSegment4);
                    pathFigure.Segments = pathSegmentCollection;
                    pathFigureCollection.Add(pathFigure);
                    // Path 7 receives a new geometry with Fill cleared.
                    group.Figures = pathFigureCollection;
                    (ShapeList[7] as Path).Fill = null;
                    (ShapeList[7] as Path).Data = group;
                }



                else
                {
                    (ShapeList[0] as Polyline).Points = new PointCollection();
                    (ShapeList[7] as Path).Data = null;
                }

                // Lining 2 belongs to the right wall. It uses the positive-coefficient geometry,
                // with offsets from StartX_2 + 0.9*uom and the bottom skewed by directionCoeff_2 *
                // 5, in polyline 1 and path 8. SetLiningGeometry does not clear the _2 balance
                // fields, but it fills them every time it sets StartX_2, so they are current
                // whenever this block runs.
                if (StartX_2 != null)
                {
                    (ShapeList[1] as Polyline).Points = new PointCollection();
                    (ShapeList[1] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9) - 20, GeometryInfo.ZPtoYS(StartZ_2.Value.Value)));
                    (ShapeList[1] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9) - 10, GeometryInfo.ZPtoYS(StartZ_2.Value.Value)));
                    (ShapeList[1] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9) - 10, GeometryInfo.ZPtoYS(EndZ_2.Value.Value)));
                    (ShapeList[1] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9) - 10 + directionCoeff_2 * 5, GeometryInfo.ZPtoYS(EndZ_2.Value.Value) + 8));
                    (ShapeList[1] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9) - 20 + directionCoeff_2 * 5, GeometryInfo.ZPtoYS(EndZ_2.Value.Value) + 8));
                    (ShapeList[1] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9) - 20, GeometryInfo.ZPtoYS(EndZ_2.Value.Value)));
                    (ShapeList[1] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9) - 20, GeometryInfo.ZPtoYS(StartZ_2.Value.Value)));

                    PathGeometry group = new PathGeometry();
                    PathFigureCollection pathFigureCollection = new PathFigureCollection();
                    PathFigure pathFigure = new PathFigure();
                    pathFigure.IsClosed = false;
                    // Start, stub and return use StartZBalance_2, EndZBalance_2 and EndXZbalance_2
                    // from SetZBalanceGeometryForMiddleRight_2, never the first lining's values.
                    pathFigure.StartPoint = new Point
                    (
                        GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(StartZBalance_2.Value.Value)
                    );
                    PathSegmentCollection pathSegmentCollection = new PathSegmentCollection();
                    LineSegment lineSegment1 = new LineSegment();
                    lineSegment1.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndZBalance_2.Value.Value)
                    );

                    ArcSegment arcSegment1 = new ArcSegment();
                    arcSegment1.Point = new Point
                    (
                        GeometryInfo.XPtoXS(EndX_2.Value.Value - uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndZBalance_2.Value.Value)
                    );
                    arcSegment1.RotationAngle = -90;
                    arcSegment1.Size = new Size(1, 1);
                    // Counterclockwise outward and Clockwise back, as in the positive-coefficient
                    // branch above.
                    arcSegment1.SweepDirection = SweepDirection.Counterclockwise;

                    LineSegment lineSegment2 = new LineSegment();
                    // The stub is offset by plus or minus 5 screen units on the same rule, but
                    // compares the _2 levels.
                    if (EndXZbalance_2.Value >= EndZBalance_2.Value)
                    {
                        lineSegment2.Point = new Point(
                        GeometryInfo.XPtoXS(EndX_2.Value.Value - uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndXZbalance_2.Value.Value) + 5
                        );
                    }
                    else
                    {
                        lineSegment2.Point = new Point(
                        GeometryInfo.XPtoXS(EndX_2.Value.Value - uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndXZbalance_2.Value.Value) - 5
                        );
                    }

                    LineSegment lineSegment3 = new LineSegment();
                    lineSegment3.Point = new Point
                    (
                        GeometryInfo.XPtoXS(EndX_2.Value.Value - uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndZBalance_2.Value.Value)
                    );


                    ArcSegment arcSegment2 = new ArcSegment();
                    arcSegment2.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(EndZBalance_2.Value.Value)
                    );
                    arcSegment2.RotationAngle = -90;
                    arcSegment2.Size = new Size(1, 1);
                    arcSegment2.SweepDirection = SweepDirection.Clockwise;

                    LineSegment lineSegment4 = new LineSegment();
                    lineSegment4.Point = new Point
                    (
                        GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9),
                        GeometryInfo.ZPtoYS(StartZBalance_2.Value.Value)
                    );

                    pathSegmentCollection.Add(lineSegment1);
                    pathSegmentCollection.Add(arcSegment1);
                    pathSegmentCollection.Add(lineSegment2);
                    pathSegmentCollection.Add(lineSegment3);
                    pathSegmentCollection.Add(arcSegment2);
                    pathSegmentCollection.Add(lineSegment4);
                    pathFigure.Segments = pathSegmentCollection;
                    pathFigureCollection.Add(pathFigure);
                    // The second path gets its own new geometry with Fill cleared.
                    group.Figures = pathFigureCollection;
                    (ShapeList[8] as Path).Fill = null;
                    (ShapeList[8] as Path).Data = group;
                }

                else
                {
                    (ShapeList[1] as Polyline).Points = new PointCollection();
                    (ShapeList[8] as Path).Data = null;
                }

                #region Ok
                // These fallbacks must come after both lining blocks, because those blocks test
                // StartX and StartX_2 for null to decide whether to draw. With no left lining the
                // water line starts at the left wall's X; with one it starts at point 0 of
                // polyline 0.
                if (StartX == null)
                {
                    // The StartX assigned here lasts only until the next SetLiningGeometry call
                    // nulls it again.
                    Stage stage = ServiceLocator.WaterLineService.GetStageByWaterLinePartId(WaterLinePart.Id);
                    Wall wall = stage.Parent.WallLeft;
                    StartX = new PhysicalLength(wall.X.Value.Value);
                    (ShapeList[2] as Line).X1 = GeometryInfo.XPtoXS(StartX.Value.Value);
                }
                else
                {
                    (ShapeList[2] as Line).X1 = GeometryInfo.XPtoXS(StartX.Value.Value - uom.Value.Value * 0.5) + 10;
                }

                // With no right lining, StartX_2 is set 0.4*uom left of the right wall, so the
                // StartX_2 + 0.4*uom used for the line end and for center lands on the wall's X.
                // With a lining, the line ends at point 1 of polyline 1.
                if (StartX_2 == null)
                {
                    Stage stage = ServiceLocator.WaterLineService.GetStageByWaterLinePartId(WaterLinePart.Id);
                    Wall wall = stage.Parent.WallRight;
                    StartX_2 = new PhysicalLength(wall.X.Value.Value - uom.Value.Value * 0.4);
                    (ShapeList[2] as Line).X2 = GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.4);
                }
                else
                {
                    (ShapeList[2] as Line).X2 = GeometryInfo.XPtoXS(StartX_2.Value.Value + uom.Value.Value * 0.9) - 10;
                }
                #endregion
                // center is the midpoint of StartX and StartX_2 + 0.4*uom. With no linings and
                // walls at 0 and 10 it is 5, the middle of the excavation. The tick and triangle
                // shapes that follow are laid out exactly as for the non-MIDDLE parts.
                center = new PhysicalLength((StartX.Value.Value + (StartX_2.Value.Value + uom.Value.Value * 0.4)) / 2);
                (ShapeList[2] as Line).Y1 = (ShapeList[2] as Line).Y2 = GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value));

                (ShapeList[3] as Line).X1 = GeometryInfo.XPtoXS((center.Value.Value)) - 15;
                (ShapeList[3] as Line).X2 = GeometryInfo.XPtoXS((center.Value.Value)) + 15;
                (ShapeList[3] as Line).Y1 = (ShapeList[3] as Line).Y2 = GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) + 3;

                (ShapeList[4] as Line).X1 = GeometryInfo.XPtoXS((center.Value.Value)) - 10;
                (ShapeList[4] as Line).X2 = GeometryInfo.XPtoXS((center.Value.Value)) + 10;
                (ShapeList[4] as Line).Y1 = (ShapeList[4] as Line).Y2 = GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) + 6;

                (ShapeList[5] as Line).X1 = GeometryInfo.XPtoXS((center.Value.Value)) - 5;
                (ShapeList[5] as Line).X2 = GeometryInfo.XPtoXS((center.Value.Value)) + 5;
                (ShapeList[5] as Line).Y1 = (ShapeList[5] as Line).Y2 = GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) + 9;


                (ShapeList[6] as Polyline).Points = new PointCollection();
                (ShapeList[6] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS((center.Value.Value)), GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) - 3));
                (ShapeList[6] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS((center.Value.Value)) - 10, GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) - 12));
                (ShapeList[6] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS((center.Value.Value)) + 10, GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) - 12));
                (ShapeList[6] as Polyline).Points.Add(new Point(GeometryInfo.XPtoXS((center.Value.Value)), GeometryInfo.ZPtoYS((WaterLinePart.Elevation.Value.Value)) - 3));
            }
        }




        /// <summary>
        /// Fills the length fields for the current part type. For each lining it picks a wall and
        /// takes its section width, using 0.5 when the wall has no element or a zero width. It
        /// places StartX and EndX on either side of the wall, sets StartZ to the higher of the
        /// water elevation and the adjacent top-line end and EndZ to the lower one minus 2*uom,
        /// then sets the direction coefficient and calls the matching balance helper. The if blocks
        /// test distinct enum values, so at most one runs.
        /// </summary>
        private void SetLiningGeometry()
        {
            Stage stage = ServiceLocator.WaterLineService.GetStageByWaterLinePartId(WaterLinePart.Id);
            Wall wall = null;
            TopLinePart topLinePart = null;
            PhysicalLength uom = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;
            // A part type that sets none of these fields, or a MIDDLE part without a lining,
            // leaves them null, and Recalculate's MIDDLE branch relies on that. directionCoeff,
            // directionCoeff_2, the isLiningMiddle flags, center and the _2 balance fields are not
            // reset here.
            StartX = EndX = StartZ = EndZ = EndXZbalance = StartX_2 = EndX_2 = StartZ_2 = EndZ_2 = StartZBalance = EndZBalance = null;
            ProblemTypeEnum ExcavationType;
            // The excavation type is read only by the MIDDLE case, to decide which walls receive a
            // lining.
            ExcavationType = ModelAnalyzer.GetExcavationType(stage.Parent);

            // LEFT works against the last point of the left top-line part.
            if (WaterLinePart.WaterLinePartType == WaterLinePartTypeEnum.LEFT)
            {
                //Linea freatica a valle
                topLinePart = ServiceLocator.TopLineService.GetTopLinePartLeftByTopLine(stage.TopLine);
                // The left wall is used when it exists and is enabled. Otherwise the right wall is
                // used, and SetZBalanceGeometryForLeft makes the same switch for the balance
                // level.
                if (stage.Parent.WallLeft != null && stage.Parent.WallLeft.IsEnabled)
                {
                    wall = stage.Parent.WallLeft;
                }
                else
                {
                    wall = stage.Parent.WallRight;
                }
                // A missing wall element or a zero computed width falls back to a plain 0.5, which
                // is not multiplied by uom.
                WallElement rightWallElement = ServiceLocator.WallElementService.GetWallElementByWallId(wall.Id);
                PhysicalLength rightWallSectionWidth;
                if (rightWallElement != null)
                {
                    rightWallSectionWidth = ModelAnalyzer.CalculateWallSectionWidth(rightWallElement.Section);
                    if (rightWallSectionWidth.Value.Value == 0)
                        rightWallSectionWidth = new PhysicalLength(0.5);
                }
                else
                {
                    rightWallSectionWidth = new PhysicalLength(0.5);
                }
                // StartX lies 1.2*uom beyond the wall face toward lower X, and EndX the same
                // distance beyond the other face. A wall at X = 10 with width 0.6 and uom = 1
                // gives 8.5 and 11.5.
                StartX = new PhysicalLength(wall.X.Value.Value - rightWallSectionWidth.Value.Value / 2 - 1.2 * uom.Value.Value);
                EndX = new PhysicalLength(wall.X.Value.Value + rightWallSectionWidth.Value.Value / 2 + 1.2 * uom.Value.Value);
                // StartZ takes the higher of the elevation and the top line's last Z, and EndZ the
                // lower minus 2*uom. Elevation 5 over a top line at 3 gives StartZ 5 and EndZ 1;
                // elevation 2 gives StartZ 3 and EndZ 0.
                if (WaterLinePart.Elevation.Value.Value > topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value)
                {
                    StartZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value);
                    EndZ = new PhysicalLength(topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value - 2 * uom.Value.Value);
                }
                else
                {
                    StartZ = new PhysicalLength(topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value);
                    EndZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value - 2 * uom.Value.Value);
                }
                // +1 sends Recalculate to its positive branch, which offsets from StartX +
                // 0.9*uom.
                directionCoeff = 1;
                SetZBalanceGeometryForLeft(stage);
            }

            // RIGHT works against the first point of the right top-line part and prefers the right
            // wall, falling back to the left one when the right wall is missing or disabled.
            if (WaterLinePart.WaterLinePartType == WaterLinePartTypeEnum.RIGHT)
            {
                //Linea freatica a monte
                topLinePart = ServiceLocator.TopLineService.GetTopLinePartRightByTopLine(stage.TopLine);
                if (stage.Parent.WallRight != null && stage.Parent.WallRight.IsEnabled)
                {
                    wall = stage.Parent.WallRight;
                }
                else
                {
                    wall = stage.Parent.WallLeft;
                }
                WallElement leftWallElement = ServiceLocator.WallElementService.GetWallElementByWallId(wall.Id);
                PhysicalLength leftWallSectionWidth;
                if (leftWallElement != null)
                {
                    leftWallSectionWidth = ModelAnalyzer.CalculateWallSectionWidth(leftWallElement.Section);
                    if (leftWallSectionWidth.Value.Value == 0)
                        leftWallSectionWidth = new PhysicalLength(0.5);
                }
                else
                {
                    leftWallSectionWidth = new PhysicalLength(0.5);
                }
                // Here StartX is on the higher-X side, 0.8*uom beyond the face, and EndX on the
                // lower side. A wall at 10 with width 0.6 and uom = 1 gives 11.1 and 8.9.
                // Recalculate's -0.5*uom and +0.5*uom shifts then put the arc from 10.6 to 9.4,
                // the same span the LEFT case reaches from 8.5 + 0.9 and 11.5 - 0.9.
                StartX = new PhysicalLength(wall.X.Value.Value + leftWallSectionWidth.Value.Value / 2 + 0.8 * uom.Value.Value);
                EndX = new PhysicalLength(wall.X.Value.Value - leftWallSectionWidth.Value.Value / 2 - 0.8 * uom.Value.Value);
                // Same higher-and-lower rule as LEFT, measured against the first point of the
                // right top-line part.
                if (WaterLinePart.Elevation.Value.Value > topLinePart.Points[0].Z.Value.Value)
                {
                    StartZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value);
                    EndZ = new PhysicalLength(topLinePart.Points[0].Z.Value.Value - 2 * uom.Value.Value);
                }
                else
                {
                    StartZ = new PhysicalLength(topLinePart.Points[0].Z.Value.Value);
                    EndZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value - 2 * uom.Value.Value);
                }
                // -1 selects Recalculate's first branch, whose -0.5*uom and +0.5*uom shifts suit
                // this StartX-above-EndX layout.
                directionCoeff = -1;
                SetZBalanceGeometryForRight(stage);
            }
            // MIDDLE_LEFT always uses the left wall, without an enabled check, with the
            // RIGHT-style placement against the first point of the middle top-line part.
            if (WaterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_LEFT) //PER DRAWING
            {
                topLinePart = ServiceLocator.TopLineService.GetTopLinePartMiddleByTopLine(stage.TopLine);

                //Trasferimento su destra
                wall = stage.Parent.WallLeft;
                WallElement leftWallElement = ServiceLocator.WallElementService.GetWallElementByWallId(wall.Id);
                PhysicalLength leftWallSectionWidth;
                if (leftWallElement != null)
                {
                    leftWallSectionWidth = ModelAnalyzer.CalculateWallSectionWidth(leftWallElement.Section);
                    if (leftWallSectionWidth.Value.Value == 0)
                        leftWallSectionWidth = new PhysicalLength(0.5);
                }
                else
                {
                    leftWallSectionWidth = new PhysicalLength(0.5);
                }
                StartX = new PhysicalLength(wall.X.Value.Value + leftWallSectionWidth.Value.Value / 2 + 0.8 * uom.Value.Value);
                EndX = new PhysicalLength(wall.X.Value.Value - leftWallSectionWidth.Value.Value / 2 - 0.8 * uom.Value.Value);
                // The middle top-line part's first point is compared here, as it is in
                // SetZBalanceGeometryForMiddleLeft.
                if (WaterLinePart.Elevation.Value.Value > topLinePart.Points[0].Z.Value.Value)
                {
                    StartZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value);
                    EndZ = new PhysicalLength(topLinePart.Points[0].Z.Value.Value - 2 * uom.Value.Value);
                }
                else
                {
                    StartZ = new PhysicalLength(topLinePart.Points[0].Z.Value.Value);
                    EndZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value - 2 * uom.Value.Value);
                }
                directionCoeff = -1;
                SetZBalanceGeometryForMiddleLeft(stage);
            }
            // MIDDLE_RIGHT always uses the right wall with the LEFT-style placement, against the
            // last point of the middle top-line part.
            if (WaterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE_RIGHT) //PER DRAWING
            {
                topLinePart = ServiceLocator.TopLineService.GetTopLinePartMiddleByTopLine(stage.TopLine);

                //Trasferimento su sinistra
                wall = stage.Parent.WallRight;

                WallElement rightWallElement = ServiceLocator.WallElementService.GetWallElementByWallId(wall.Id);
                PhysicalLength rightWallSectionWidth;

                if (rightWallElement != null)
                {
                    rightWallSectionWidth = ModelAnalyzer.CalculateWallSectionWidth(rightWallElement.Section);
                    if (rightWallSectionWidth.Value.Value == 0)
                        rightWallSectionWidth = new PhysicalLength(0.5);
                }
                else
                {
                    rightWallSectionWidth = new PhysicalLength(0.5);
                }
                StartX = new PhysicalLength(wall.X.Value.Value - rightWallSectionWidth.Value.Value / 2 - 1.2 * uom.Value.Value);
                EndX = new PhysicalLength(wall.X.Value.Value + rightWallSectionWidth.Value.Value / 2 + 1.2 * uom.Value.Value);
                if (WaterLinePart.Elevation.Value.Value > topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value)
                {
                    StartZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value);
                    EndZ = new PhysicalLength(topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value - 2 * uom.Value.Value);
                }
                else
                {
                    StartZ = new PhysicalLength(topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value);
                    EndZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value - 2 * uom.Value.Value);
                }
                // +1 matches the LEFT-style placement just computed, where StartX is below EndX.
                directionCoeff = 1;
                SetZBalanceGeometryForMiddleRight(stage);
            }


            // MIDDLE computes both wall widths up front because either lining, both or neither may
            // be set. The left lining fills the plain fields and the right lining fills the _2
            // fields.
            if (WaterLinePart.WaterLinePartType == WaterLinePartTypeEnum.MIDDLE)
            {

                topLinePart = ServiceLocator.TopLineService.GetTopLinePartMiddleByTopLine(stage.TopLine);

                // water supplies the LiningLeftWall and LiningRightWall switches read below.
                Water water = ServiceLocator.WaterLineService.GetWaterByWaterLinePartId(WaterLinePart.Id);
                WaterLinePart leftWaterLinePart = ServiceLocator.WaterLineService.GetWaterLinePartLeftByWater(water);
                WaterLinePart rightWaterLinePart = ServiceLocator.WaterLineService.GetWaterLinePartRightByWater(water);

                Wall leftWall = stage.Parent.WallLeft;
                Wall rightWall = stage.Parent.WallRight;

                WallElement leftWallElement = ServiceLocator.WallElementService.GetWallElementByWallId(leftWall.Id);
                PhysicalLength leftWallSectionWidth;

                if (leftWallElement != null)
                {
                    leftWallSectionWidth = ModelAnalyzer.CalculateWallSectionWidth(leftWallElement.Section);
                    if (leftWallSectionWidth.Value.Value == 0)
                        leftWallSectionWidth = new PhysicalLength(0.5);
                }
                else
                {
                    leftWallSectionWidth = new PhysicalLength(0.5);
                }

                WallElement rightWallElement = ServiceLocator.WallElementService.GetWallElementByWallId(rightWall.Id);
                PhysicalLength rightWallSectionWidth;

                if (rightWallElement != null)
                {
                    rightWallSectionWidth = ModelAnalyzer.CalculateWallSectionWidth(rightWallElement.Section);
                    if (rightWallSectionWidth.Value.Value == 0)
                        rightWallSectionWidth = new PhysicalLength(0.5);
                }
                else
                {
                    rightWallSectionWidth = new PhysicalLength(0.5);
                }


                // The left lining requires LiningLeftWall. When not dragging, it is drawn only for
                // RightSideExcavation or FacingWalls, and that outcome is stored in
                // isLiningMiddleLeft. While dragging, the excavation type is not consulted and the
                // stored flag decides. Every other case clears the flag and leaves StartX null, so
                // Recalculate draws no left lining. When LiningLeftWall is false the flag keeps
                // its previous value.
                if (water.LiningLeftWall)
                {
                    if (!this.DrawingObject.isDragging && (ExcavationType == ProblemTypeEnum.RightSideExcavation || ExcavationType == ProblemTypeEnum.FacingWalls))
                    {
                        isLiningMiddleLeft = true;
                        //Trasferimento su destra

                        StartX = new PhysicalLength(leftWall.X.Value.Value + leftWallSectionWidth.Value.Value / 2 + 0.8 * uom.Value.Value);
                        EndX = new PhysicalLength(leftWall.X.Value.Value - leftWallSectionWidth.Value.Value / 2 - 0.8 * uom.Value.Value);
                        if (WaterLinePart.Elevation.Value.Value > topLinePart.Points[0].Z.Value.Value)
                        {
                            StartZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value);
                            EndZ = new PhysicalLength(topLinePart.Points[0].Z.Value.Value - 2 * uom.Value.Value);
                        }
                        else
                        {
                            StartZ = new PhysicalLength(topLinePart.Points[0].Z.Value.Value);
                            EndZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value - 2 * uom.Value.Value);
                        }
                        // -1 together with StartX being non-null makes Recalculate draw polyline 0
                        // and path 7 with the negative-coefficient offsets.
                        directionCoeff = -1;
                        SetZBalanceGeometryForMiddleLeft(stage);
                    }
                    else if(this.DrawingObject.isDragging && isLiningMiddleLeft)
                    {
                        //Trasferimento su destra

                        StartX = new PhysicalLength(leftWall.X.Value.Value + leftWallSectionWidth.Value.Value / 2 + 0.8 * uom.Value.Value);
                        EndX = new PhysicalLength(leftWall.X.Value.Value - leftWallSectionWidth.Value.Value / 2 - 0.8 * uom.Value.Value);
                        if (WaterLinePart.Elevation.Value.Value > topLinePart.Points[0].Z.Value.Value)
                        {
                            StartZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value);
                            EndZ = new PhysicalLength(topLinePart.Points[0].Z.Value.Value - 2 * uom.Value.Value);
                        }
                        else
                        {
                            StartZ = new PhysicalLength(topLinePart.Points[0].Z.Value.Value);
                            EndZ = new PhysicalLength(WaterLinePart.Elevation.Value.Value - 2 * uom.Value.Value);
                        }
                        directionCoeff = -1;
                        // Same geometry as the non-dragging case, so the lining follows the moved
                        // elevation during the drag without changing sides.
                        SetZBalanceGeometryForMiddleLeft(stage);
                    }
                    else
                    {
                        // Reached when not dragging with another excavation type, or when dragging
                        // after the last non-drag pass chose no left lining.
                        isLiningMiddleLeft = false;
                    }
                }


                // Right-wall counterpart, for LeftSideExcavation or FacingWalls. It fills the _2
                // fields and isLiningMiddleRight, so FacingWalls can give a MIDDLE part both
                // linings at once.
                if (water.LiningRightWall)
                {
                    if(!this.DrawingObject.isDragging && (ExcavationType == ProblemTypeEnum.LeftSideExcavation || ExcavationType == ProblemTypeEnum.FacingWalls))
                    {
                        isLiningMiddleRight = true;
                        //Trasferimento su sinistra
                        StartX_2 = new PhysicalLength(rightWall.X.Value.Value - rightWallSectionWidth.Value.Value / 2 - 1.2 * uom.Value.Value);
                        EndX_2 = new PhysicalLength(rightWall.X.Value.Value + rightWallSectionWidth.Value.Value / 2 + 1.2 * uom.Value.Value);
                        // Measured against the last point of the middle top-line part, on the same
                        // higher-and-lower rule as the other cases.
                        if (WaterLinePart.Elevation.Value.Value > topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value)
                        {
                            StartZ_2 = new PhysicalLength(WaterLinePart.Elevation.Value.Value);
                            EndZ_2 = new PhysicalLength(topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value - 2 * uom.Value.Value);
                        }
                        else
                        {
                            StartZ_2 = new PhysicalLength(topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value);
                            EndZ_2 = new PhysicalLength(WaterLinePart.Elevation.Value.Value - 2 * uom.Value.Value);
                        }
                        directionCoeff_2 = 1;
                        // This is the only helper that writes the _2 balance fields, so polyline 1
                        // and path 8 never share values with the left lining.
                        SetZBalanceGeometryForMiddleRight_2(stage);
                    }
                    else if(this.DrawingObject.isDragging && isLiningMiddleRight)
                    {
                        //Trasferimento su sinistra
                        StartX_2 = new PhysicalLength(rightWall.X.Value.Value - rightWallSectionWidth.Value.Value / 2 - 1.2 * uom.Value.Value);
                        EndX_2 = new PhysicalLength(rightWall.X.Value.Value + rightWallSectionWidth.Value.Value / 2 + 1.2 * uom.Value.Value);
                        if (WaterLinePart.Elevation.Value.Value > topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value)
                        {
                            StartZ_2 = new PhysicalLength(WaterLinePart.Elevation.Value.Value);
                            EndZ_2 = new PhysicalLength(topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value - 2 * uom.Value.Value);
                        }
                        else
                        {
                            StartZ_2 = new PhysicalLength(topLinePart.Points[topLinePart.Points.Count - 1].Z.Value.Value);
                            EndZ_2 = new PhysicalLength(WaterLinePart.Elevation.Value.Value - 2 * uom.Value.Value);
                        }
                        directionCoeff_2 = 1;
                        SetZBalanceGeometryForMiddleRight_2(stage);
                    }
                    else
                    {
                        // Reached when not dragging with another excavation type, or when dragging
                        // after no right lining was chosen; StartX_2 stays null.
                        isLiningMiddleRight = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the balance levels for a LEFT part. StartZBalance is the lower of the part's
        /// elevation and the left top line's last Z. EndXZbalance is the elevation of the
        /// middle-left water part, falling back to the middle part and then to the right part.
        /// EndZBalance is the water's left balance level, or its right one when the left wall is
        /// missing or disabled.
        /// </summary>
        private void SetZBalanceGeometryForLeft(Stage stage)
        {
            WaterLinePart waterLinePartMiddleLeft = ServiceLocator.WaterLineService.GetWaterLinePartMiddleLeftByWater(stage.Water);
            TopLinePart topLinePartLeft = ServiceLocator.TopLineService.GetTopLinePartLeftByTopLine(stage.TopLine);
            Water water = ServiceLocator.WaterLineService.GetWaterByWaterLinePartId(WaterLinePart.Id);
            Wall wall = stage.Parent.WallLeft;
            //ZBalanceLeft
            if (WaterLinePart.Elevation.Value.Value <= topLinePartLeft.Points[topLinePartLeft.Points.Count - 1].Z.Value.Value)
            {
                StartZBalance = WaterLinePart.Elevation;
            }
            else
            {
                StartZBalance = topLinePartLeft.Points[topLinePartLeft.Points.Count - 1].Z;
            }
            // Fallback order: middle-left part, then middle part, then right part.
            if (waterLinePartMiddleLeft == null)
            {
                waterLinePartMiddleLeft = ServiceLocator.WaterLineService.GetWaterLinePartMiddleByWater(stage.Water);
                if (waterLinePartMiddleLeft == null)
                    waterLinePartMiddleLeft = ServiceLocator.WaterLineService.GetWaterLinePartRightByWater(stage.Water);
            }
            EndXZbalance = waterLinePartMiddleLeft.Elevation;

            // This matches the wall choice in SetLiningGeometry: a missing or disabled left wall
            // means the lining was drawn at the right wall, so the right-side level is used.
            if (wall == null || !wall.IsEnabled)
            {
                // When the bottom flag is set, the level comes from the service's bottom
                // computation for the stage instead of the stored ZBalanceRight.
                if (water.ZBalanceRightBottomFlag)
                {
                    EndZBalance = ServiceLocator.WaterLineService.GetZBalanceRightBottom(stage);
                }

                else
                {
                    EndZBalance = water.ZBalanceRight;
                }
            }
            else
            {
                // The same bottom-flag choice applies on the left side.
                if (water.ZBalanceLeftBottomFlag)
                {
                    EndZBalance = ServiceLocator.WaterLineService.GetZBalanceLeftBottom(stage);
                }

                else
                {
                    EndZBalance = water.ZBalanceLeft;
                }
            }

        }

        /// <summary>
        /// Mirror of SetZBalanceGeometryForLeft for a RIGHT part. It uses the first point of the
        /// right top line and falls back from the middle-right part to the middle part and then to
        /// the left part. It takes the right balance level unless the right wall is missing or
        /// disabled.
        /// </summary>
        private void SetZBalanceGeometryForRight(Stage stage)
        {
            WaterLinePart waterLinePartMiddleRight = ServiceLocator.WaterLineService.GetWaterLinePartMiddleRightByWater(stage.Water);
            TopLinePart topLinePartRight = ServiceLocator.TopLineService.GetTopLinePartRightByTopLine(stage.TopLine);
            Water water = ServiceLocator.WaterLineService.GetWaterByWaterLinePartId(WaterLinePart.Id);
            Wall wall = stage.Parent.WallRight;
            // StartZBalance is the lower of the elevation and the right top line's first Z.
            if (WaterLinePart.Elevation.Value.Value <= topLinePartRight.Points[0].Z.Value.Value)
            {
                StartZBalance = WaterLinePart.Elevation;
            }
            else
            {
                StartZBalance = topLinePartRight.Points[0].Z;
            }
            if (waterLinePartMiddleRight == null)
            {
                waterLinePartMiddleRight = ServiceLocator.WaterLineService.GetWaterLinePartMiddleByWater(stage.Water);
                if (waterLinePartMiddleRight == null)
                    waterLinePartMiddleRight = ServiceLocator.WaterLineService.GetWaterLinePartLeftByWater(stage.Water);
            }
            EndXZbalance = waterLinePartMiddleRight.Elevation;

            // Same wall-switch rule as SetLiningGeometry's RIGHT case, so the level comes from the
            // side where the lining is drawn.
            if (wall == null || !wall.IsEnabled)
            {
                if (water.ZBalanceLeftBottomFlag)
                {
                    EndZBalance = ServiceLocator.WaterLineService.GetZBalanceLeftBottom(stage);
                }

                else
                {
                    EndZBalance = water.ZBalanceLeft;
                }
            }
            else
            {
                if (water.ZBalanceRightBottomFlag)
                {
                    EndZBalance = ServiceLocator.WaterLineService.GetZBalanceRightBottom(stage);
                }

                else
                {
                    EndZBalance = water.ZBalanceRight;
                }
            }

        }



        /// <summary>
        /// Used for MIDDLE_LEFT and for the left lining of a MIDDLE part. StartZBalance is the
        /// lower of the elevation and the middle top line's first Z. EndXZbalance is the left water
        /// part's elevation, with no fallback. EndZBalance always comes from the left side.
        /// </summary>
        private void SetZBalanceGeometryForMiddleLeft(Stage stage)
        {
            WaterLinePart waterLinePartLeft = ServiceLocator.WaterLineService.GetWaterLinePartLeftByWater(stage.Water);
            TopLinePart topLinePartMiddle = ServiceLocator.TopLineService.GetTopLinePartMiddleByTopLine(stage.TopLine);
            Water water = ServiceLocator.WaterLineService.GetWaterByWaterLinePartId(WaterLinePart.Id);
            //ZBalanceLeft
            if (WaterLinePart.Elevation.Value.Value <= topLinePartMiddle.Points[0].Z.Value.Value)
            {
                StartZBalance = WaterLinePart.Elevation;
            }
            else
            {
                StartZBalance = topLinePartMiddle.Points[0].Z;
            }
            EndXZbalance = waterLinePartLeft.Elevation;
            // The bottom flag selects the service's computed left bottom level over the stored
            // ZBalanceLeft.
            if (water.ZBalanceLeftBottomFlag)
            {
                EndZBalance = ServiceLocator.WaterLineService.GetZBalanceLeftBottom(stage);
            }

            else
            {
                EndZBalance = water.ZBalanceLeft;
            }
        }

        /// <summary>
        /// Used for MIDDLE_RIGHT. It works like the middle-left helper but uses the middle top
        /// line's last Z, the right water part's elevation and the right balance level.
        /// </summary>
        private void SetZBalanceGeometryForMiddleRight(Stage stage)
        {
            WaterLinePart waterLinePartRight = ServiceLocator.WaterLineService.GetWaterLinePartRightByWater(stage.Water);
            TopLinePart topLinePartMiddle = ServiceLocator.TopLineService.GetTopLinePartMiddleByTopLine(stage.TopLine);
            Water water = ServiceLocator.WaterLineService.GetWaterByWaterLinePartId(WaterLinePart.Id);
            if (WaterLinePart.Elevation.Value.Value <= topLinePartMiddle.Points[topLinePartMiddle.Points.Count - 1].Z.Value.Value)
            {
                StartZBalance = WaterLinePart.Elevation;
            }
            else
            {
                StartZBalance = topLinePartMiddle.Points[topLinePartMiddle.Points.Count - 1].Z;
            }
            EndXZbalance = waterLinePartRight.Elevation;
            if (water.ZBalanceRightBottomFlag)
            {
                EndZBalance = ServiceLocator.WaterLineService.GetZBalanceRightBottom(stage);
            }

            else
            {
                EndZBalance = water.ZBalanceRight;
            }
        }

        /// <summary>
        /// Same computation as SetZBalanceGeometryForMiddleRight, but it writes only the _2 fields.
        /// The right lining of a MIDDLE part therefore coexists with the left lining's values in
        /// the plain fields.
        /// </summary>
        private void SetZBalanceGeometryForMiddleRight_2(Stage stage)
        {
            WaterLinePart waterLinePartRight = ServiceLocator.WaterLineService.GetWaterLinePartRightByWater(stage.Water);
            TopLinePart topLinePartMiddle = ServiceLocator.TopLineService.GetTopLinePartMiddleByTopLine(stage.TopLine);
            Water water = ServiceLocator.WaterLineService.GetWaterByWaterLinePartId(WaterLinePart.Id);
            if (WaterLinePart.Elevation.Value.Value <= topLinePartMiddle.Points[topLinePartMiddle.Points.Count - 1].Z.Value.Value)
            {
                StartZBalance_2 = WaterLinePart.Elevation;
            }
            else
            {
                StartZBalance_2 = topLinePartMiddle.Points[topLinePartMiddle.Points.Count - 1].Z;
            }
            // No fallback is applied to the right water part here, unlike the LEFT and RIGHT
            // helpers.
            EndXZbalance_2 = waterLinePartRight.Elevation;
            if (water.ZBalanceRightBottomFlag)
            {
                EndZBalance_2 = ServiceLocator.WaterLineService.GetZBalanceRightBottom(stage);
            }

            else
            {
                EndZBalance_2 = water.ZBalanceRight;
            }
        }

        /// <summary>
        /// Opens the water property dialog for the stage that owns this part.
        /// </summary>
        protected override void DoubleClick()
        {
            // The stage is looked up again from the part's Id, and its Water is what the dialog
            // edits.
            UI.View.WaterPropertyView view = new UI.View.WaterPropertyView(ServiceLocator.WaterLineService.GetStageByWaterLinePartId(WaterLinePart.Id).Water);
            // ShowDialog is modal, so the handler returns only after the dialog closes; no
            // recalculation follows here.
            view.ShowDialog();
        }

    }
}
