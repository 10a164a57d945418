/*
 * Uses the same drawing logic as LineFigureSimple: a black line between two model X-Z points,
 * mapped to the screen by Recalculate, but drawn at opacity 0.9 so it appears nearly opaque. It
 * stands alone rather than deriving from BaseFigure and adds its Line to the canvas in the
 * constructor.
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
    public class LineFigureSimple2D
    {
        public GeometryInfo GeometryInfo;
        public Canvas Canvas;

        public PointXZ StartPointXZ;
        public PointXZ EndPointXZ;

        public Line Shape;

        public LineFigureSimple2D()
        {

        }


        //*********************************************************************************************************
        public LineFigureSimple2D(GeometryInfo geometryInfo, Canvas canvas)
            : this()
        {
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            // This overload leaves StartPointXZ and EndPointXZ null, so the line stays undrawn
            // until both are assigned and Recalculate runs.
            Shape = new Line();
            Shape.Stroke = new SolidColorBrush(Colors.Black);
            Shape.StrokeThickness = 2;
            Shape.Opacity = 0.9;
            Canvas.Children.Add(Shape);
        }


        //*********************************************************************************************************
        public LineFigureSimple2D(GeometryInfo geometryInfo, Canvas canvas, PointXZ startPointXZ, PointXZ endPointXZ)
            : this()
        {
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            StartPointXZ = startPointXZ;
            EndPointXZ = endPointXZ;

            Shape = new Line();
            Shape.Stroke = new SolidColorBrush(Colors.Black);
            Shape.StrokeThickness = 2;
            Shape.Opacity = 0.9;

            Canvas.Children.Add(Shape);
        }

        //***********************************************************
        public void SetColor(System.Windows.Media.Color color)
        {
            // Only the stroke brush changes; thickness 2 and opacity 0.9 remain.
            Shape.Stroke = new SolidColorBrush(color);
        }

        //*********************************************************************************************************
        public virtual void Recalculate()
        {
            // Nothing changes while either point is null. Otherwise X values are converted through
            // XPtoXS and Z values through ZPtoYS, the same mapping the polygon figures use.
            if (StartPointXZ != null && EndPointXZ != null)
            {
                Shape.X1 = GeometryInfo.XPtoXS(StartPointXZ.X.Value.Value);
                Shape.Y1 = GeometryInfo.ZPtoYS(StartPointXZ.Z.Value.Value);
                Shape.X2 = GeometryInfo.XPtoXS(EndPointXZ.X.Value.Value);
                Shape.Y2 = GeometryInfo.ZPtoYS(EndPointXZ.Z.Value.Value);
            }
        }



    }//end class
} //end namespace
