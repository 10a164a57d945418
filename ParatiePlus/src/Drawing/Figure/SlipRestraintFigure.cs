/*
 * Draws a slip restraint as a light-grey rectangle with a black outline centred on the restraint's
 * (X, Z), plus a transparent polygon of the same outline that receives mouse events. Hover and
 * selection are mirrored onto the companion SlipRestraintExtraInfoFigure label, and selection
 * changes make the drawing object recalculate. A double click opens the property dialog for the
 * restraint loaded by id. Recalculate sizes the rectangle from the largest equivalent section area
 * among the wall's elements and combined elements, so restraints on the same wall are drawn the
 * same size.
 */
using log4net;
using ParatiePlus.Drawing.ContextMenu;
using ParatiePlus.Drawing.DrawingObject;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.UI;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlus.UI.View;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DrawingPoint = System.Windows.Point;

namespace ParatiePlus.Drawing.Figure
{
    public class SlipRestraintFigure : BaseFigure
    {
        #region Property
        public SlipRestraintDO DrawingObject;
        /// <summary>
        /// Label figure whose Over and Selected flags follow this figure's hover and selection; may
        /// be null.
        /// </summary>
        public SlipRestraintExtraInfoFigure ExtraInfo;
        #endregion

        #region Constructor
        public SlipRestraintFigure() : base() { }
        public SlipRestraintFigure(GeometryInfo geometryInfo, Canvas canvas, Canvas sensitiveCanvas, SlipRestraintDO drawingObject, BaseModelObject modelObject, bool active, SlipRestraintExtraInfoFigure extraInfo) : this()
        {
            ModelObject = modelObject;
            GeometryInfo = geometryInfo;
            Canvas = canvas;
            SensitiveCanvas = sensitiveCanvas;
            DrawingObject = drawingObject;
            ExtraInfo = extraInfo;

            // The only visible shape; it has no points until Recalculate, and ShapeList[0] must
            // stay a Polygon for the casts there.
            Shape pointMain = new Polygon();

            this.StrokeBrush = new SolidColorBrush(Colors.Black);
            this.StrokeThicknessOriginal = 2;
            this.Brush = new SolidColorBrush(Colors.LightGray);

            //Mouse over figure
            MouseEventShape = new Polygon();
            // Alpha 0 makes the outline invisible while it still takes part in hit testing at the
            // configured thickness.
            MouseEventShape.Stroke = new SolidColorBrush(Color.FromArgb(0, 255, 0, 0));
            MouseEventShape.StrokeThickness = ServiceLocator.ApplicationService.Setting.ViewSetting.MouseOverThickness;
            

            ShapeList = new List<Shape>();

            ShapeList.Add(pointMain);

            // Shapes go onto the canvas before Active and the brushes are set, and they stay empty
            // until Recalculate runs.
            AddShapeListToCanvas();

            Active = active;

            RepaintWithBrushes();

            EnableMouseEventHandler();

            // The result is not stored; the menu is given this figure and the hit shape to work
            // with.
            new CslipContextMenu(this, MouseEventShape);
        }
        #endregion

        #region Method
        protected override void MouseEnter(object sender, MouseEventArgs e)
        {
            base.MouseEnter(sender, e);

            if(ExtraInfo != null)
                ExtraInfo.Over = true;
        }
        protected override void MouseLeave(object sender, MouseEventArgs e)
        {
            base.MouseLeave(sender, e);

            if(ExtraInfo != null)
                ExtraInfo.Over = false;
        }
        protected override void SingleClick()
        {
            base.SingleClick();

            // The drawing object is recalculated on both select and unselect, and the label's
            // Selected flag follows each change.
            if(DrawingObject != null)
                DrawingObject.Recalculate();

            if(ExtraInfo != null)
                ExtraInfo.Selected = true;
        }
        protected override void Unselect()
        {
            base.Unselect();

            if(DrawingObject != null)
                DrawingObject.Recalculate();

            if(ExtraInfo != null)
                ExtraInfo.Selected = false;
        }
        protected override void DoubleClick()
        {
            // The restraint is fetched from the service by the figure's model id rather than by
            // passing ModelObject to the dialog.
            SlipRestraintPropertyView view = new SlipRestraintPropertyView(ServiceLocator.SlipRestraintService.GetSlipRestraintById(ModelObject.Id));

            view.ShowDialog();
        }

        /// <summary>
        /// metodo che ricalcola il Cslip, rappresentato a video 
        /// </summary>
        public override void Recalculate()
        {
            PhysicalLength d1;

            // ModelObject may be a transfer object or a model object; the ITransferObject test
            // decides which type is cast to for reading the wall id.
            int idCurrentWall = this.ModelObject is ParatiePlus.TransferObject.ITransferObject ? ((SlipRestraintTO)this.ModelObject).Wall.Id : ((SlipRestraint)this.ModelObject).Wall.Id;

            List<WallElement> wallElementList = ServiceLocator.WallElementService.GetWallElementsByWallId(idCurrentWall);
            List<CombinedWallElement> combinedWallElements = ServiceLocator.CombinedWallElementService.GetCombinedWallElementsByWallId(idCurrentWall);

            // Starts from 1 in the M_KN_S_K system converted into the project's units, and d1 only
            // ever grows from here, so a wall with no elements still gets this size.
            d1 = new PhysicalLength(UomSystem.Convert(new PhysicalLength(1), UomSystemEnum.M_KN_S_K, ServiceLocator.MainModelService.GetProject().ProjectUom));
            
            // Keeps the largest equivalent area per unit among the wall elements, replacing d1
            // only when strictly larger; the area value is then used directly as a length.
            foreach (WallElement wEl in wallElementList) 
            {
                double area = (double)FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(wEl.Section);

                if (area > (double)d1) { d1 = new PhysicalLength(area); }
            }

            // Same running maximum over the combined elements, so d1 ends as the largest of the
            // starting value and every section area.
            foreach (CombinedWallElement combineEl in combinedWallElements) 
            {
                double area = (double)FormulasLibrary.FormulasLibrary.CalculateSectionEquivalentAreaPerUnit(combineEl.Section);

                if (area > (double)d1) { d1 = new PhysicalLength(area); }
            }

            double z = ((SlipRestraint)this.ModelObject).Z.Value.Value;
            double x = ((SlipRestraint)this.ModelObject).X.Value.Value;
            // Width is 10% larger than d1 and height is half the width. Example: d1 = 2 gives
            // baseLength 2.2 and height 1.1, so the rectangle spans x ± 1.1 and z ± 0.55.
            double baseLength = 1.1 * d1;
            // The five points below go top-left, top-right, bottom-right, bottom-left and back to
            // the start in model coordinates, each mapped to screen by PointXZPtoPointS; the hit
            // polygon receives the same points.
            double height = baseLength / 2;

            //Point Main
            (ShapeList[0] as Polygon).Points.Clear();

            (ShapeList[0] as Polygon).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(x - 0.5 * baseLength, z + 0.5 * height)));
            (ShapeList[0] as Polygon).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(x + 0.5 * baseLength, z + 0.5 * height)));
            (ShapeList[0] as Polygon).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(x + 0.5 * baseLength, z - 0.5 * height)));
            (ShapeList[0] as Polygon).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(x - 0.5 * baseLength, z - 0.5 * height)));
            (ShapeList[0] as Polygon).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(x - 0.5 * baseLength, z + 0.5 * height)));

            //Mouse over figure
            (MouseEventShape as Polygon).Points.Clear();

            (MouseEventShape as Polygon).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(x - 0.5 * baseLength, z + 0.5 * height)));
            (MouseEventShape as Polygon).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(x + 0.5 * baseLength, z + 0.5 * height)));
            (MouseEventShape as Polygon).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(x + 0.5 * baseLength, z - 0.5 * height)));
            (MouseEventShape as Polygon).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(x - 0.5 * baseLength, z - 0.5 * height)));
            (MouseEventShape as Polygon).Points.Add(GeometryInfo.PointXZPtoPointS(new PointXZ(x - 0.5 * baseLength, z + 0.5 * height)));
        }
        /// <summary>
        /// Mouse position relative to Canvas, in screen units.
        /// </summary>
        public Point GetMouseXY()
        {
            return Mouse.GetPosition(Canvas);
        }
        /// <summary>
        /// Maps a screen point to model X, Z through GeometryInfo.
        /// </summary>
        public PointXZ ConvertToXZ(Point point)
        {
            return GeometryInfo.PointStoPointXZP(point);
        }
        #endregion

        #region Log
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlipRestraintFigure));
        #endregion
    }
}
