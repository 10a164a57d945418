/*
 * Draws a model object as one WPF rectangle placed from physical coordinates, with optional corner
 * coordinate labels. The constructor stores the physical values and builds the single-shape
 * ShapeList before the base class adds, paints and wires it. Recalculate then maps those values
 * through GeometryInfo to screen position and size. PhysicalZ is the top edge, and the rectangle
 * reaches down to PhysicalZ minus PhysicalHeight, as the corner labels show.
 */
using ParatiePlus.Drawing.Util;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ParatiePlus.Drawing.Figure
{
    public class RectangleFigure : BaseFigure
    {
        public PhysicalLength PhysicalWidth;

        public PhysicalLength PhysicalHeight;

        public PhysicalLength PhysicalX;

        public PhysicalLength PhysicalZ;


        /// <summary>
        /// Holds the corner labels; it is emptied and refilled on every Recalculate, so labels
        /// never pile up.
        /// </summary>
        public Canvas PointCanvas { get; set; }

        /// <summary>
        /// Leaves every field unset; ShapeList, GeometryInfo and PointCanvas must be assigned
        /// before Recalculate is called.
        /// </summary>
        public RectangleFigure()
        {
        }

        public RectangleFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas,
            BaseModelObject modelObject,
            PhysicalLength physicalX,
            PhysicalLength physicalZ,
            PhysicalLength physicalWidth,
            PhysicalLength physicalHeight,
            bool active, double distance) : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;

            var base_ = new Rectangle();
            base_.StrokeThickness = 1;

            Active = active;

            // The distance offset is applied once here and kept in PhysicalX, so every later
            // Recalculate keeps the shift; the cast requires physicalX to hold a value.
            PhysicalX = new PhysicalLength((double)physicalX.Value + distance);
            PhysicalZ = physicalZ;
            PhysicalWidth = physicalWidth;
            PhysicalHeight = physicalHeight;

            ShapeList = new List<Shape>();
            ShapeList.Add(base_);

            AddShapeListToCanvas();
            RepaintWithBrushes();

            EnableMouseEventHandler();

            PointCanvas = new Canvas();
            // WPF draws later children of a Canvas above earlier ones with equal ZIndex, so labels
            // appear over shapes already on canvas.
            canvas.Children.Add(PointCanvas);
        }


        public override void Recalculate()
        {
            PointCanvas.Children.RemoveRange(0, PointCanvas.Children.Count);

            // The top-left corner comes from PhysicalX and PhysicalZ. The width is mapped like an
            // X coordinate with POXS subtracted. The height is an absolute difference from POZS,
            // so it stays non-negative whichever way ZPtoYS runs.
            Canvas.SetLeft(ShapeList[0], GeometryInfo.XPtoXS(PhysicalX.Value.Value));
            Canvas.SetTop(ShapeList[0], GeometryInfo.ZPtoYS(PhysicalZ.Value.Value));
            (ShapeList[0] as Rectangle).Width = GeometryInfo.XPtoXS(PhysicalWidth.Value.Value) - GeometryInfo.POXS;
            (ShapeList[0] as Rectangle).Height = System.Math.Abs(GeometryInfo.POZS - GeometryInfo.ZPtoYS(PhysicalHeight.Value.Value));

            if (ParatiePlus.Util.ServiceLocator.ApplicationService.ShowPoint)
            {
                // X,Z
                PointCanvas.Children.Add(new UI.Component.View.EfgDrawableTextBlock(GeometryInfo,
                    new ParatiePlusModel.Model.PointXZ(PhysicalX, PhysicalZ)));
                // X+DX,Z
                PointCanvas.Children.Add(new UI.Component.View.EfgDrawableTextBlock(GeometryInfo,
                    new ParatiePlusModel.Model.PointXZ(new PhysicalLength(PhysicalX.Value.Value + PhysicalWidth.Value.Value), PhysicalZ)));
                // X,Z-DZ
                PointCanvas.Children.Add(new UI.Component.View.EfgDrawableTextBlock(GeometryInfo,
                    new ParatiePlusModel.Model.PointXZ(PhysicalX, new PhysicalLength(PhysicalZ.Value.Value - PhysicalHeight.Value.Value))));
                // X+DX,Z-DZ
                PointCanvas.Children.Add(new UI.Component.View.EfgDrawableTextBlock(GeometryInfo,
                    new ParatiePlusModel.Model.PointXZ(new PhysicalLength(PhysicalX.Value.Value + PhysicalWidth.Value.Value), new PhysicalLength(PhysicalZ.Value.Value - PhysicalHeight.Value.Value))));
            }
        }
    }
}
