/*
 * Wraps a single WPF Line that can be placed by screen points or by individual coordinates. Every
 * position setter writes straight through to the Line in ShapeList[0], and the Move methods are
 * thin wrappers over the StartPoint and EndPoint setters. Recalculate is unsupported, so the line
 * moves only when a caller sets its ends.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class LineFigure : BaseFigure
    {

        /// <summary>
        /// These are the backing fields for StartX, EndX, StartY and EndY, and only those
        /// properties write them.
        /// </summary>
        protected double _startX;
        protected double _endX;


        /// <summary>
        /// These fields are public, so assigning them directly bypasses the setters and leaves the
        /// drawn Line unchanged.
        /// </summary>
        public double _startY;
        public double _endY;

        /// <summary>
        /// These are kept separate from the per-coordinate fields. Setting StartPoint moves the
        /// line's X1 and Y1 but leaves _startX and _startY, and so StartX and StartY, as they were.
        /// </summary>
        private System.Windows.Point _startPoint;
        private System.Windows.Point _endPoint;

        public LineFigure()
        {
            // The default look is black with thickness 1, and the line is the only entry of
            // ShapeList.
            Shape line = new Line();
            line.Stroke = Brushes.Black;
            line.StrokeThickness = 1;

            //SHAPE LIST----------------
            ShapeList = new List<Shape> { line };

            AddShapeListToCanvas();
        }


        //*********************************************************************************************************
        public LineFigure(Point startPoint, Point endPoint)
            : this()
        {
            MoveTo(startPoint, endPoint);
        }

        //*********************************************************************************************************
        public LineFigure(Canvas canvas, Point startPoint, Point endPoint)
            : this(startPoint, endPoint)
        {
            // Only this overload puts the line on a canvas passed in by the caller, after the
            // constructor chain has set both ends.
            canvas.Children.Add(ShapeList[0]);
        }


        //*********************************************************************************************************
        public double StartX
        {
            get { return _startX; }
            set
            {
                _startX = value;
                (ShapeList[0] as Line).X1 = _startX;
            }
        }

        //*********************************************************************************************************
        public double EndX
        {
            get { return _endX; }
            set
            {
                _endX = value;
                (ShapeList[0] as Line).X2 = _endX;
            }
        }

        //*********************************************************************************************************
        public double StartY
        {
            get { return _startY; }
            set
            {
                _startY = value;
                (ShapeList[0] as Line).Y1 = _startY;
            }
        }

        //*********************************************************************************************************
        public double EndY
        {
            get { return _endY; }
            set
            {
                _endY = value;
                (ShapeList[0] as Line).Y2 = _endY;
            }
        }

        //*********************************************************************************************************
        public Point StartPoint
        {
            get { return _startPoint; }
            set
            {
                _startPoint = value;

                (ShapeList[0] as Line).X1 = _startPoint.X;
                (ShapeList[0] as Line).Y1 = _startPoint.Y;
            }
        }

        //*********************************************************************************************************
        public Point EndPoint
        {
            get { return _endPoint; }
            set
            {
                _endPoint = value;

                (ShapeList[0] as Line).X2 = _endPoint.X;
                (ShapeList[0] as Line).Y2 = _endPoint.Y;
            }
        }


        //*********************************************************************************************************
        public void MoveStartTo(Point startPoint)
        {
            StartPoint = startPoint;
        }

        //*********************************************************************************************************
        public void MoveEndTo(Point endPoint)
        {
            EndPoint = endPoint;
        }

        //*********************************************************************************************************
        public void MoveTo(Point startPoint, Point endPoint)
        {
            // The start is moved before the end, each through its property setter.
            MoveStartTo(startPoint);
            MoveEndTo(endPoint);
        }

        //*********************************************************************************************************
        public override void Recalculate()
        {
            // Throws on every call, so any code that recalculates figures in general will get
            // NotSupportedException for this type.
            throw new System.NotSupportedException("Recalculate not implemented in " + GetType().Name + " class.");
        }



    }//end class
} //end namespace
