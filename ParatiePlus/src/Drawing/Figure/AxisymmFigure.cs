/*
 * Draws a dash-dot vertical axis line at physical X = 0 over the current stage parent's Z range,
 * with a small six-stroke symbol just inside its ZMax end, and opens a DesignSectionPropertyView
 * on double-click. The constructor builds seven Line shapes in a fixed order and puts them on the
 * drawing canvas. It puts a transparent hit line on the figure's own child of the sensitive
 * canvas, then paints everything through BaseFigure. Recalculate maps the physical coordinates to
 * screen coordinates through GeometryInfo; until it runs, every line sits at zero.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlus.UI.View;
using ParatiePlus.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class AxisymmFigure : BaseFigure
    {

        public PhysicalLength PhysicalX { get; set; }
        public PhysicalLength PhysicalZMin { get; set; }
        public PhysicalLength PhysicalZMax { get; set; }

        public AxisymmFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, BaseModelObject modelObject)
        {

            ModelObject = modelObject;

            GeometryInfo = geometryInfo;


            Canvas = canvas;


            // The figure gets its own child canvas inside the shared sensitive canvas, so
            // Destroy(Canvas) can take out the hit line by removing this one child.
            SensitiveCanvas = new Canvas();
            sensitiveCanvas.Children.Add(SensitiveCanvas);


            // Axis line, kept at ShapeList[0]; because it has a dash array, RepaintWithBrushes
            // does not add the extra thickness it gives undashed shapes when selected or hovered.
            Line line = new Line();

            StrokeBrush = Brushes.DarkBlue;

            line.StrokeDashArray = new DoubleCollection
            {
                4,
                2,
                1,
                2
            };

            StrokeThicknessOriginal = 1;


            // Fully transparent line used only for hit testing, drawn with the mouse-over
            // thickness from the view settings, so the pointer reacts across that width rather
            // than only on the 1-unit visible stroke.
            MouseEventShape = new Line
            {
                Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0)),
                StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness
            };



            // Punto
            PhysicalX = new PhysicalLength(0);
            // Built once from the stage parent's values, so later changes to ZMin or ZMax there
            // show only if these properties are reassigned before Recalculate.
            PhysicalZMin = new PhysicalLength(ServiceLocator.ApplicationService.CurrentStage.Parent.ZMin.Value);
            PhysicalZMax = new PhysicalLength(ServiceLocator.ApplicationService.CurrentStage.Parent.ZMax.Value);


            // Recalculate addresses entries by index (0 is the axis, 1 to 6 are the symbol
            // strokes), so this insertion order must stay.
            ShapeList = new List<Shape>();

            ShapeList.Add(line);


            Shape shape1, shape2, shape3, shape4, shape5, shape6;

            shape1 = new Line();
            shape2 = new Line();
            shape3 = new Line();
            shape4 = new Line();
            shape5 = new Line();
            shape6 = new Line();

            ShapeList.Add(shape1);
            ShapeList.Add(shape2);

            ShapeList.Add(shape3);
            ShapeList.Add(shape4);
            ShapeList.Add(shape5);
            ShapeList.Add(shape6);

            AddShapeListToCanvas();


            RepaintWithBrushes();


            // Because MouseEventShape is set, only the transparent hit line gets the mouse
            // handlers, not the seven visible lines.
            EnableMouseEventHandler();
        }


        /// <summary>
        /// Removes the figure's child canvas from the sensitive canvas passed in, which must be the
        /// one given to the constructor, then unregisters from selection messages through
        /// BaseFigure.Destroy.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            // esegui Destroy di BaseFigure
            sensitiveCanvas.Children.Remove(SensitiveCanvas);
            base.Destroy();
        }


        public override void Recalculate()
        {

            double unit;
            unit = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

            // Refreshed on every recalculation so a changed mouse-over thickness setting applies
            // without rebuilding; the hit line then gets the same end points as the axis line.
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;


            // la lina in asse

            ((Line)ShapeList[0]).X1 = GeometryInfo.XPtoXS(PhysicalX.Value.Value);
            ((Line)MouseEventShape).X1 = GeometryInfo.XPtoXS(PhysicalX.Value.Value);

            ((Line)ShapeList[0]).X2 = GeometryInfo.XPtoXS(PhysicalX.Value.Value);
            ((Line)MouseEventShape).X2 = GeometryInfo.XPtoXS(PhysicalX.Value.Value);

            ((Line)ShapeList[0]).Y1 = GeometryInfo.ZPtoYS(PhysicalZMin.Value.Value);
            ((Line)MouseEventShape).Y1 = GeometryInfo.ZPtoYS(PhysicalZMin.Value.Value);

            ((Line)ShapeList[0]).Y2 = GeometryInfo.ZPtoYS(PhysicalZMax.Value.Value);
            ((Line)MouseEventShape).Y2 = GeometryInfo.ZPtoYS(PhysicalZMax.Value.Value);


            // il simbolo di blocco all'asse

            double dy = (Math.Abs(PhysicalZMax.Value.Value) + Math.Abs(PhysicalZMin.Value.Value)) / 50;
            // The symbol scales with the Z span: dy serves as the horizontal half-width and dx =
            // 2·dy as the vertical step. For ZMin = -20 and ZMax = 0, dy = 0.4 and dx = 0.8.
            // Shapes 1 and 2 cross between X = ±0.4 from Z = -0.8 to Z = -1.6. Shapes 3 and 5 drop
            // from the cross's Z = -0.8 ends to Z = -1.0, and shapes 4 and 6 run inward from there
            // to X = ±0.2.
            double dx = dy * 2;


            ((Line)ShapeList[1]).X1 = GeometryInfo.XPtoXS(PhysicalX.Value.Value - dy);
            ((Line)ShapeList[1]).Y1 = GeometryInfo.ZPtoYS(PhysicalZMax.Value.Value - dx);

            ((Line)ShapeList[1]).X2 = GeometryInfo.XPtoXS(PhysicalX.Value.Value + dy);
            ((Line)ShapeList[1]).Y2 = GeometryInfo.ZPtoYS(PhysicalZMax.Value.Value - 2 * dx);

            ((Line)ShapeList[2]).X1 = GeometryInfo.XPtoXS(PhysicalX.Value.Value + dy);
            ((Line)ShapeList[2]).Y1 = GeometryInfo.ZPtoYS(PhysicalZMax.Value.Value - dx);

            ((Line)ShapeList[2]).X2 = GeometryInfo.XPtoXS(PhysicalX.Value.Value - dy);
            ((Line)ShapeList[2]).Y2 = GeometryInfo.ZPtoYS(PhysicalZMax.Value.Value - 2 * dx);



            ((Line)ShapeList[3]).X1 = ((Line)ShapeList[2]).X1;
            ((Line)ShapeList[3]).Y1 = ((Line)ShapeList[2]).Y1;

            ((Line)ShapeList[3]).X2 = ((Line)ShapeList[2]).X1;
            ((Line)ShapeList[3]).Y2 = GeometryInfo.ZPtoYS(PhysicalZMax.Value.Value - dx - dx / 4);


            ((Line)ShapeList[4]).X1 = ((Line)ShapeList[3]).X2;
            ((Line)ShapeList[4]).Y1 = ((Line)ShapeList[3]).Y2;

            ((Line)ShapeList[4]).X2 = GeometryInfo.XPtoXS(PhysicalX.Value.Value + dy / 2);
            ((Line)ShapeList[4]).Y2 = ((Line)ShapeList[3]).Y2;


            ((Line)ShapeList[5]).X1 = ((Line)ShapeList[1]).X1;
            ((Line)ShapeList[5]).Y1 = ((Line)ShapeList[1]).Y1;

            ((Line)ShapeList[5]).X2 = ((Line)ShapeList[1]).X1;
            ((Line)ShapeList[5]).Y2 = ((Line)ShapeList[3]).Y2;


            ((Line)ShapeList[6]).X1 = ((Line)ShapeList[5]).X2;
            ((Line)ShapeList[6]).Y1 = ((Line)ShapeList[5]).Y2;

            ((Line)ShapeList[6]).X2 = GeometryInfo.XPtoXS(PhysicalX.Value.Value - dy / 2);
            ((Line)ShapeList[6]).Y2 = ((Line)ShapeList[5]).Y2;
        }





        protected override void DoubleClick()
        {

            // The cast requires ModelObject to be a DesignSection; any other type throws
            // InvalidCastException here. ShowDialog blocks until the dialog closes.
            var designSectionPropertyView = new DesignSectionPropertyView((DesignSection)ModelObject);
            designSectionPropertyView.ShowDialog();


        }






    }
}
