/*
 * Draws a plain white, black-outlined rectangle on a canvas in one of two modes, chosen by which
 * constructor is used. Given a centre point, it is a marker of fixed screen size (4 by 4 by
 * default) centred on that point. Otherwise its position comes from a PhysicalRect, optionally
 * nudged by screen offsets, and each side is either a fixed screen length or derived from the
 * rectangle's physical size. Either constructor adds the shape to the canvas at once, but the
 * shape is placed and sized only when Recalculate runs.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class RectangleFigureSimple
    {

        /// <summary>
        /// Screen-unit defaults used when the centre-point constructor gets null for widthS or
        /// heightS.
        /// </summary>
        private static readonly double DEFAULT_WIDTH_S = 4;
        private static readonly double DEFAULT_HEIGHT_S = 4;


        public PointXZ CenterP;


        public double WidthS;


        public double HeightS;


        public PhysicalRect PhysicalRect;


        /// <summary>
        /// FixedWidthScreen, FixedHeightScreen, DeltaXScreen and DeltaYScreen are read only in
        /// PhysicalRect mode; WidthS and HeightS are read only in centre-point mode.
        /// </summary>
        public double? FixedWidthScreen;


        public double? FixedHeightScreen;


        public double? DeltaXScreen;


        public double? DeltaYScreen;


        public GeometryInfo GeometryInfo;


        public Canvas Canvas;


        public Rectangle Shape;

        /// <summary>
        /// Usato per i riquadri fissi
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="canvas"></param>
        /// <param name="physicalRect"></param>
        /// <param name="deltaXScreen"></param>
        /// <param name="deltaYScreen"></param>
        /// <param name="fixedWidthScreen"></param>
        /// <param name="fixedHeightScreen"></param>
        public RectangleFigureSimple(GeometryInfo geometryInfo,
            Canvas canvas,
            PhysicalRect physicalRect,
            double? deltaXScreen, double? deltaYScreen,
            double? fixedWidthScreen, double? fixedHeightScreen
            )
        {
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            // CenterP stays null here, which is what makes Recalculate take the PhysicalRect
            // branch.
            PhysicalRect = physicalRect;
            FixedWidthScreen = fixedWidthScreen;
            FixedHeightScreen = fixedHeightScreen;
            DeltaXScreen = deltaXScreen;
            DeltaYScreen = deltaYScreen;

            var shape = new Rectangle();
            shape.Fill = new SolidColorBrush(Colors.White);
            shape.Stroke = new SolidColorBrush(Colors.Black);
            canvas.Children.Add(shape);
            this.Shape = shape;
        }

        /// <summary>
        /// Usato per i riquadri fissi
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="canvas"></param>
        /// <param name="centerP"></param>
        /// <param name="widthS"></param>
        /// <param name="heightS"></param>
        public RectangleFigureSimple(GeometryInfo geometryInfo,
            Canvas canvas,
            PointXZ centerP,
            double? widthS, double? heightS)
        {
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            // PhysicalRect stays null here, so centerP must be non-null or Recalculate fails when
            // it reads PhysicalRect.
            CenterP = centerP;
            WidthS = widthS.HasValue ? widthS.Value : DEFAULT_WIDTH_S;
            HeightS = heightS.HasValue ? heightS.Value : DEFAULT_HEIGHT_S;


            var shape = new Rectangle();
            shape.Fill = new SolidColorBrush(Colors.White);
            shape.Stroke = new SolidColorBrush(Colors.Black);
            canvas.Children.Add(shape);
            this.Shape = shape;
        }





        public virtual void Recalculate()
        {
            // Centre mode subtracts half the size to centre the shape: if CenterP maps to (100,
            // 50) with the default 4 by 4 size, the shape gets left 98 and top 48.
            if (CenterP != null)
            {
                Canvas.SetLeft(Shape, GeometryInfo.XPtoXS(CenterP.X.Value.Value) - (WidthS / 2));
                Canvas.SetTop(Shape, GeometryInfo.ZPtoYS(CenterP.Z.Value.Value) - (HeightS / 2));
                Shape.Width = WidthS;
                Shape.Height = HeightS;
            }
            else
            {
                if (DeltaXScreen.HasValue)
                {
                    // Example: an X that maps to 200 with DeltaXScreen 5 gives left 205; a null
                    // delta uses the mapped value unchanged.
                    Canvas.SetLeft(Shape, GeometryInfo.XPtoXS(PhysicalRect.X.Value.Value) + DeltaXScreen.Value);
                }
                else
                {
                    Canvas.SetLeft(Shape, GeometryInfo.XPtoXS(PhysicalRect.X.Value.Value));
                }
                if (DeltaYScreen.HasValue)
                {
                    Canvas.SetTop(Shape, GeometryInfo.ZPtoYS(PhysicalRect.Z.Value.Value) + DeltaYScreen.Value);
                }
                else
                {
                    Canvas.SetTop(Shape, GeometryInfo.ZPtoYS(PhysicalRect.Z.Value.Value));
                }

                if (FixedWidthScreen.HasValue)
                {
                    Shape.Width = FixedWidthScreen.Value;
                }
                else
                {
                    // Without a fixed size, the width is the physical width mapped as an X
                    // coordinate minus POXS, and the height below is POZS minus the mapped height.
                    Shape.Width = GeometryInfo.XPtoXS(PhysicalRect.Width.Value.Value) - GeometryInfo.POXS;
                }

                if (FixedHeightScreen.HasValue)
                {
                    Shape.Height = FixedHeightScreen.Value;
                }
                else
                {
                    Shape.Height = (GeometryInfo.POZS) - (GeometryInfo.ZPtoYS(PhysicalRect.Height.Value.Value));
                }
            }
        }
    }
}
