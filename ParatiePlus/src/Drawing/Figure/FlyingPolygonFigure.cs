/*
 * A polygon that is drawn interactively and ends in a movable "flying" point. PhysicalPoints
 * starts with three slots: index 0 mirrors BottomRightPoint, index 1 mirrors BottomLeftPoint, and
 * the last index always mirrors FlyingPoint. Moving the flying point also slides the bottom-right
 * corner to the flying point's X while keeping its Z. ConsolidateFlyingToFixedPoint appends a copy
 * of the flying point, so the slot that held it becomes a fixed vertex and later moves write into
 * the new last slot.
 */
using log4net;
using ParatiePlus.Drawing.Component;
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows.Controls;
using ParatiePlus.Drawing.DrawingObject;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Util;
using ParatiePlus.UI.View;

namespace ParatiePlus.Drawing.Figure
{
    public class FlyingPolygonFigure : PolygonFigure
    {
        protected PointXZ _bottomRightPoint;
        protected PointXZ _bottomLeftPoint;
        protected PointXZ _flyingPoint;

        public FlyingPolygonFigure(GeometryInfo geometryInfo, Canvas canvas, BaseModelObject modelObject, PhysicalLength xMin, PhysicalLength xMax, PhysicalLength zMin, PhysicalLength zMax, PointXZ point)
                                : base(geometryInfo, canvas, modelObject, new List<PointXZ>())
        {
            XMin = xMin;
            XMax = xMax;
            ZMin = zMin;
            ZMax = zMax;
            // The list is rebuilt with three placeholders because the property setters below only
            // write into slots that already exist, as their Count checks show.
            PhysicalPoints = new List<PointXZ>();
            PhysicalPoints.Add(new PointXZ());
            PhysicalPoints.Add(new PointXZ());
            PhysicalPoints.Add(new PointXZ());
            // BottomRightPoint must be set before FlyingPoint, because the FlyingPoint setter
            // reads _bottomRightPoint.Z.
            BottomRightPoint = new PointXZ(XMax, ZMin);
            BottomLeftPoint = new PointXZ(XMin, ZMin);
            FlyingPoint = point;
            // The polygon's own mouse enter and leave handlers are detached, so hovering the shape
            // while it is being drawn does not run them.
            ShapeList[0].MouseEnter -= MouseEnter;
            ShapeList[0].MouseLeave -= MouseLeave;
        }

        public PhysicalLength XMin { get; set; }
        public PhysicalLength XMax { get; set; }
        public PhysicalLength ZMin { get; set; }
        public PhysicalLength ZMax { get; set; }
        public double Bottom { get; set; }

        public PointXZ BottomRightPoint 
        { 
            get 
            { 
                return _bottomRightPoint; 
            }
            set
            {
                _bottomRightPoint = value;
                // Before the constructor fills the list, the Count checks leave PhysicalPoints
                // untouched and only the backing field changes.
                if (PhysicalPoints.Count > 0)
                    PhysicalPoints[0] = _bottomRightPoint;
            }
        }
        public PointXZ BottomLeftPoint
        {
            get
            {
                return _bottomLeftPoint;
            }
            set
            {
                _bottomLeftPoint = value;
                if (PhysicalPoints.Count > 1)
                    PhysicalPoints[1] = _bottomLeftPoint;
            }
        }
        public PointXZ FlyingPoint 
        { 
            get 
            { 
                return _flyingPoint; 
            }
            set
            {
                _flyingPoint = value;
                if (PhysicalPoints.Count > 2)
                {
                    // For example, with bottom-right at (10, 0), moving the flying point to (6, 3)
                    // writes (6, 3) into the last slot, and the BottomRightPoint setter puts (6,
                    // 0) into slot 0.
                    PhysicalPoints[PhysicalPoints.Count - 1] = _flyingPoint;
                    BottomRightPoint = new PointXZ(_flyingPoint.X, _bottomRightPoint.Z);
                }
            }
        }

        public void MoveFlyingPointTo(PointXZ point)
        {
            FlyingPoint = point;
        }

        /// <summary>
        /// Starting from [BR, BL, F], this gives [BR, BL, F, F']. The next move overwrites F' and
        /// leaves F as a fixed vertex.
        /// </summary>
        public void ConsolidateFlyingToFixedPoint()
        {
            PointXZ newPoint = new(FlyingPoint.X, FlyingPoint.Z);
            PhysicalPoints.Add(newPoint);
        }

        public void StartFlyingPoint(PointXZ p)
        {
            FlyingPoint = p;
        }
    }
}
