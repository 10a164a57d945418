/*
 * Holds one point as a figure backed by a single PointShape. Setting Point, X or Y stores the
 * coordinate and forwards it to that shape, and MoveTo goes through the Point setter. Recalculate
 * is not supported and throws.
 */
using ParatiePlus.UI.Component;
using ParatiePlus.Util;
using log4net;
using ParatiePlusModel.Model;
using System;
using System.Windows;
using System.Windows.Media;

namespace ParatiePlus.Drawing.Figure
{
    public class PointFigure : BaseFigure
    {
        protected Point _point;
        protected double _x;
        public double _y;

        public PointFigure()
        {
            // ShapeList holds exactly one PointShape, and the X and Y setters cast ShapeList[0] to
            // that type.
            ShapeList = new System.Collections.Generic.List<System.Windows.Shapes.Shape> { new PointShape() };
            AddShapeListToCanvas();
        }
        public PointFigure(Point p) : this()
        {
            MoveTo(p);
        }

        public Point Point
        {
            get
            {
                return _point;
            }
            // The setter assigns X and then Y, so the shape's X is updated before its Y.
            set
            {
                _point = value;
                X = _point.X;
                Y = _point.Y;
            }
        }
        public double X
        {
            get
            {

                return _x;
            }
            set
            {
                _x = value;
                (ShapeList[0] as PointShape).X = _x;
            }
        }

        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
                (ShapeList[0] as PointShape).Y = _y;
            }
        }



        public void MoveTo(Point p)
        {
            Point = p;
        }
        /// <summary>
        /// Calling Recalculate on this type always throws NotSupportedException naming the runtime
        /// class.
        /// </summary>
        public override void Recalculate()
        {
            throw new NotSupportedException("Recalculate not implemented in " + GetType().Name + " class.");
        }



    }
}
