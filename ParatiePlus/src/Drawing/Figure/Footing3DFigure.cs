/*
 * Draws the cross-section of a 3D footing as a base slab with a central stem. The outline is a
 * closed Polyline, and a separate Line marks the joint between stem and slab. Recalculate reads
 * the dimensions from either a Footing3DTO or a Footing3D held in ModelObject. When the footing is
 * placed at the surface and a current stage exists, Recalculate first writes the surface elevation
 * into the footing's Z. Clicking and unselecting refresh the drawing object, and double-clicking
 * opens a property dialog for the footing fetched by Id from the service.
 */
using CommunityToolkit.Mvvm.DependencyInjection;
using log4net;
using netDxf;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlus.UI.View;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;


namespace ParatiePlus.Drawing.Figure
{
    public class Footing3DFigure : BaseFigure
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Footing3DFigure));
        public Footing3DDO DrawingObject;
        public Footing3DFigure() : base()
        {
        }

        public Footing3DFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, Footing3DDO drawingObject, BaseModelObject modelObject,
            bool active) : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            // Shape 0 is the outline and shape 1 is the joint line. Recalculate reads them by
            // these indexes and casts them to these types.
            Shape shape1 = new Polyline();
            Shape shape2 = new Line();
            StrokeBrush = new SolidColorBrush(Colors.Black);
            StrokeThicknessOriginal = 1;
            Brush = new SolidColorBrush(Colors.LightGray);
            ShapeList = new List<Shape>();
            ShapeList.Add(shape1);
            ShapeList.Add(shape2);
            AddShapeListToCanvas();
            // Active is set before RepaintWithBrushes so that the first paint already reflects it.
            Active = active;
            RepaintWithBrushes();
            EnableMouseEventHandler();
        }

        protected override void SingleClick()
        {
            base.SingleClick();
            DrawingObject?.Recalculate();
        }

        protected override void Unselect()
        {
            base.Unselect();
            DrawingObject?.Recalculate();
        }

        protected override void DoubleClick()
        {
           // The dialog is built from the footing returned by the service for this Id, not from
           // ModelObject itself.
           Footing3DPropertyView window = new(ServiceLocator.Footing3DService.GetFooting3DById(ModelObject.Id));
           window.ShowDialog();
        }

        public override void Recalculate()
        {
            // Both branches produce a Footing3D, so the code below reads a transfer object and a
            // model object in the same way.
            Footing3D footing3D = (ModelObject is ITransferObject) ?
                                    ModelObject as Footing3DTO : (ModelObject as Footing3D);
            double b = footing3D.WidthOnX_Bx.Value.Value;
            double t = footing3D.Thickness_T.Value.Value;
            double h = footing3D.Height_L.Value.Value;
            // The stem width is fixed at 20% of the base width along X.
            double bw = 0.2 * b;
            // The surface elevation is written into the footing object itself, so the new Z stays
            // on it after drawing. Without a current stage, the stored Z is used unchanged.
            if (footing3D.PlacedAtSurface)
            {
                Stage stage = (ServiceLocator.ApplicationService.CurrentStage == null) ? null : ServiceLocator.ApplicationService.CurrentStage;
                if (stage != null)
                    footing3D.Z = ServiceLocator.Footing3DService.GetZSurface(footing3D, stage);
            }
            // X and Z locate the centre of the slab's underside. The slab rises by t and the stem
            // by a further h.
            PointXZ point0 = new(footing3D.X.Value.Value, footing3D.Z.Value.Value);
            PointXZ bottomLeft = new(point0.X.Value.Value - (b / 2), point0.Z.Value.Value);
            (ShapeList[0] as Polyline).Points = new PointCollection();
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(bottomLeft));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(bottomLeft.X.Value.Value, bottomLeft.Z.Value.Value + t)));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new(point0.X.Value.Value - (bw / 2), bottomLeft.Z.Value.Value + t)));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new(point0.X.Value.Value - (bw / 2), bottomLeft.Z.Value.Value + t + h)));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new(point0.X.Value.Value + (bw / 2), bottomLeft.Z.Value.Value + t + h)));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new(point0.X.Value.Value + (bw / 2), bottomLeft.Z.Value.Value + t)));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new(bottomLeft.X.Value.Value + b, bottomLeft.Z.Value.Value + t)));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(new(bottomLeft.X.Value.Value + b, bottomLeft.Z.Value.Value)));
            (ShapeList[0] as Polyline).Points.Add(GeometryInfo.PointXZPtoPointS(bottomLeft));
            (ShapeList[1] as Line).X1 = (ShapeList[0] as Polyline).Points[2].X;
            (ShapeList[1] as Line).Y1 = (ShapeList[0] as Polyline).Points[2].Y;
            (ShapeList[1] as Line).X2 = (ShapeList[0] as Polyline).Points[5].X;
            (ShapeList[1] as Line).Y2 = (ShapeList[0] as Polyline).Points[5].Y;
        }

        /// <summary>
        /// The result is in screen units relative to Canvas. ConvertToXZ turns such a point back
        /// into physical X/Z.
        /// </summary>
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }

        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }
    }
}
