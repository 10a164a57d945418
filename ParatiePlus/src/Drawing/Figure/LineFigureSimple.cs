/*
 * Draws one semi-transparent line between two model points on a canvas, without the BaseFigure
 * machinery. The constructors create the Line, style it and add it to the canvas at once.
 * Recalculate then maps the X-Z model points to screen coordinates through GeometryInfo each time
 * it is called.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlus.Drawing.Util;

namespace ParatiePlus.Drawing.Figure
{
    public class LineFigureSimple
    {
        public GeometryInfo GeometryInfo;
        public Canvas Canvas;

        public PointXZ StartPointXZ;
        public PointXZ EndPointXZ;

        /// <summary>
        /// The ends of this Line stay at their defaults until Recalculate runs with both points
        /// set.
        /// </summary>
        public Line Shape;

        public LineFigureSimple()
        {

        }


        //*********************************************************************************************************
        public LineFigureSimple(GeometryInfo geometryInfo, Canvas canvas)
            : this()
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            // The shared style is black, thickness 2 and opacity 0.4. This overload leaves both
            // points null, so they must be assigned before Recalculate draws anything.
            this.Shape = new Line();
            this.Shape.Stroke = new SolidColorBrush(Colors.Black);
            this.Shape.StrokeThickness = 2;
            this.Shape.Opacity = 0.4;
            this.Canvas.Children.Add(this.Shape);
        }


        //*********************************************************************************************************
        public LineFigureSimple(GeometryInfo geometryInfo, Canvas canvas, PointXZ startPointXZ, PointXZ endPointXZ)
            : this()
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = canvas;
            this.StartPointXZ = startPointXZ;
            this.EndPointXZ = endPointXZ;

            this.Shape = new Line();
            this.Shape.Stroke = new SolidColorBrush(Colors.Black);
            this.Shape.StrokeThickness = 2;
            this.Shape.Opacity = 0.4;

            this.Canvas.Children.Add(this.Shape);
        }

        //***********************************************************
        public void SetColor(System.Windows.Media.Color color)
        {
            // Only the stroke brush is replaced; the thickness and opacity set in the constructor
            // are kept.
            this.Shape.Stroke = new SolidColorBrush(color);
        }

        //*********************************************************************************************************
        public virtual void Recalculate()
        {
            // If either point is null, the line stays where it was. Otherwise X values go through
            // XPtoXS and Z values through ZPtoYS.
            if (StartPointXZ != null && EndPointXZ != null)
            {
                this.Shape.X1 = this.GeometryInfo.XPtoXS(this.StartPointXZ.X.Value.Value);
                this.Shape.Y1 = this.GeometryInfo.ZPtoYS(this.StartPointXZ.Z.Value.Value);
                this.Shape.X2 = this.GeometryInfo.XPtoXS(this.EndPointXZ.X.Value.Value);
                this.Shape.Y2 = this.GeometryInfo.ZPtoYS(this.EndPointXZ.Z.Value.Value);
            }
        }



    }//end class
} //end namespace
