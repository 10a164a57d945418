/*
 * Draws one measure in two modes and lets the user edit it by dragging. A view figure is drawn on
 * private view and sensitive canvases, and an edit figure on a private edit canvas. In edit mode
 * the figure also carries a segment handle on the offset line and one handle on each measured
 * point. Recalculate shows one set of canvases or the other, depending on whether the view figure
 * is selected. During a drag, the start callback sets clamp limits, each drag-over converts the
 * pointer to model coordinates, snaps and clamps it, writes it into the shared MeasureTO and
 * redraws, and the drop callback registers a ModifyMeasureAction. The EditNew/Min/Max fields and
 * the current source-object fields carry state from one callback of a drag to the next.
 */
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlus.Command;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using OxyPlot.Annotations;

using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using ParatiePlusModel.Model;

using Colors = System.Windows.Media.Colors;
using TextBox = System.Windows.Controls.TextBox;
using CommandManager = ParatiePlus.Command.CommandManager;
using static System.Net.Mime.MediaTypeNames;
using OxyPlot.Wpf;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class MeasuringDO : Canvas
    {
        /// <summary>
        /// Converts between screen and model coordinates and provides grid snapping.
        /// </summary>
        private readonly GeometryInfo GeometryInfo;
        /// <summary>
        /// This is the external view canvas; only its parent is used, as the drag-and-drop surface.
        /// </summary>
        private readonly Canvas Canvas;
        private readonly Measure MeasureReference;


        public Stage Stage;
        /// <summary>
        /// Built once from the model measure and shared by both figures and all handles. Drag edits
        /// go into this object, not into MeasureReference.
        /// </summary>
        private readonly MeasureTO MeasureTO;
        private readonly MeasuringFigure ViewMeasureFigure;
        private readonly MeasuringFigure EditMeasureFigure;
        /// <summary>
        /// These four private canvases are nested inside the external canvases passed to the
        /// constructor, so the whole measure can be shown, hidden or detached as a unit.
        /// </summary>
        private readonly Canvas ViewCanvas;
        private readonly Canvas SensitiveCanvas;
        private readonly Canvas EditCanvas;
        private readonly Canvas OverlayedInfoCanvas;
        private MeasureSegmentHandle SegmentHandle;
        private List<MeasurePointHandle> PointHandleList;
        /// <summary>
        /// Drag state in model units, reset at the start of every drag. A min of Double.MinValue
        /// and a max of Double.MaxValue leave that axis unbounded, while equal min and max lock it.
        /// </summary>
        private double EditNewX, EditMinX, EditMaxX;
        private double EditNewZ, EditMinZ, EditMaxZ;
        private MeasureSegmentSourceObject MeasureSegmentSourceObject;
        private MeasurePointSourceObject MeasurePointSourceObject;
        /// <summary>
        /// Reloaded at the start of each point drag and used only for Shift snapping.
        /// </summary>
        private List<PointXZ> SignificantPoints = new List<PointXZ>();

        public MeasuringDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Measure measure, Stage stage, bool active)
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = externalViewCanvas;
            this.MeasureReference = measure;
            this.Stage = stage;

            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();

            MeasureTO = MeasureTO.CreateTO(MeasureReference);
            ViewMeasureFigure = new MeasuringFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, MeasureTO, Stage, active);
            // The edit figure uses EditCanvas as both its drawing and its sensitive canvas, so in
            // edit mode hit-testing happens on the edit layer.
            EditMeasureFigure = new MeasuringFigure(GeometryInfo, EditCanvas, EditCanvas, this, MeasureTO, Stage, active);
            // The handles need MeasureTO, so they are built after it.
            this.CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, MeasureTO);

            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            // The view figure goes into the extra-info canvas, not into the canvas passed as
            // externalViewCanvas.
            externalExtraInfoCanvas.Children.Add(ViewCanvas);

            ViewMeasureFigure.CheckSelected();
            EditMeasureFigure.CheckSelected();
        }

        /// <summary>
        /// Builds the segment handle at the middle of the offset dimension line and one point
        /// handle per measured point, and wires each handle to its own DragAndDrop callbacks.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, MeasureTO measureTO)
        {
            PointHandleList = new List<MeasurePointHandle>();

            // Without a height no handles are created. SegmentHandle stays null and
            // PointHandleList stays empty, which Recalculate and Destroy tolerate.
            if (measureTO != null && measureTO.Height != null && measureTO.Height.Value != null)
            {
                PointXZ pointStart = measureTO.FirstPoint;
                PointXZ pointEnd = measureTO.SecondPoint;
                Point pointStartS = geometryInfo.PointXZPtoPointS(measureTO.FirstPoint);
                Point pointEndS = geometryInfo.PointXZPtoPointS(measureTO.SecondPoint);
                PhysicalLength length = measureTO.Height;
                PointXZ psl = null;
                PointXZ psr = null;
                double alfa = 0;

                // Horizontal: the offset line lies Height above the first point, and both ends
                // share its Z. For example, points (0,0) and (5,1) with Height 2 give psl (0,2)
                // and psr (5,2).
                if (measureTO.MeasureType == MeasuringEnum.Horizontal)
                {
                    psl = new PointXZ(pointStart);
                    psl.Z.Value = psl.Z.Value + measureTO.Height.Value;
                    psr = new PointXZ(pointEnd);
                    psr.Z.Value = psl.Z.Value;
                }
                else if (measureTO.MeasureType == MeasuringEnum.Vertical)
                {
                    // Vertical: the offset line lies Height toward smaller X than the first point,
                    // and both ends share its X. For example, points (3,0) and (4,6) with Height 1
                    // give psl (2,0) and psr (2,6).
                    psl = new PointXZ(pointStart);
                    psl.X.Value = psl.X.Value - measureTO.Height.Value;
                    psr = new PointXZ(pointEnd);
                    psr.X.Value = psl.X.Value;
                    alfa = -90;
                }
                else
                {
                    // Free measure: sense is true when the screen differences in X and Y have
                    // opposite signs, which picks the side the offset is applied toward.
                    double dX = pointStartS.X - pointEndS.X;
                    double dY = pointStartS.Y - pointEndS.Y;
                    bool sense = Math.Sign(dX) != Math.Sign(dY);

                    alfa = GeometryUtil.calcAlfa(pointStart, pointEnd);
                    // Each endpoint is shifted by length along the angle from calcAlfa. With sense
                    // true the shift is X−length·cos and Z+length·sin; otherwise it is
                    // X+length·cos and Z+length·sin.
                    psl = new PointXZ(pointStart.X - (sense ? 1 : -1) * length * (sense ? Math.Cos(alfa) : Math.Cos(alfa)), pointStart.Z + (sense ? 1 : -1) * length * (sense ? Math.Sin(alfa) : -Math.Sin(alfa)));
                    psr = new PointXZ(pointEnd.X - (sense ? 1 : -1) * length * (sense ? Math.Cos(alfa) : Math.Cos(alfa)), pointEnd.Z + (sense ? 1 : -1) * length * (sense ? Math.Sin(alfa) : -Math.Sin(alfa)));

                    alfa = (90 * (Math.PI / 180) - GeometryUtil.calcAlfa(pointStart, pointEnd)) * (180 / Math.PI);
                    if (sense)
                    {
                        alfa *= -1;
                    }
                }

                // Midpoint of the offset line. For example, psl (0,2) and psr (5,2) give gap
                // (5,0), psm_gap (2.5,0) and psm (2.5,2).
                PointXZ gap = psr - psl;
                PointXZ psm_gap = new PointXZ(gap.X.Value / 2, gap.Z.Value / 2);
                PointXZ psm = psl + psm_gap;

                // The segment handle moves across the line: left-right for a vertical measure,
                // up-down otherwise. The point handles below use the opposite cursor.
                Cursor cursor0 = (measureTO.MeasureType == MeasuringEnum.Vertical) ? System.Windows.Input.Cursors.SizeWE : System.Windows.Input.Cursors.SizeNS;

                // Vertical and horizontal measures place the handle at the midpoint of the offset
                // line; a free measure uses calcProjection of that midpoint onto psl–psr. The type
                // is read from the model measure.
                PointXZ ppSegmentHandle = (this.MeasureReference.MeasureType == MeasuringEnum.Vertical)
                    ? new PointXZ(psl.X, psl.Z + psm_gap.Z)
                    : (this.MeasureReference.MeasureType == MeasuringEnum.Horizontal)
                    ? new PointXZ(psl.X + psm_gap.X, psl.Z)
                    : GeometryUtil.calcProjection(psl, psr, psm);

                SegmentHandle = new MeasureSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, ppSegmentHandle,
                    10, 8, MeasureTO, Stage.Parent.AnalysisProperty.StageAnalysisPropertyDependentData, Stage);

                DragAndDrop dragAndDrop1 = new DragAndDrop();
                // The drop surface is the parent of the external view canvas, so dragging works
                // over the whole drawing.
                dragAndDrop1.Init(
                    new MeasureSegmentSourceObject(measureTO, SegmentHandle),
                    SegmentHandle.Shape,
                    (Canvas.Parent as Canvas),
                    SegmentHandle_StartDragInit,
                    SegmentHandle_DragOver,
                    SegmentHandle_Drop,
                    SegmentHandle_DragAndDropFinished,
                    cursor0
                );

                Cursor cursor1 = (measureTO.MeasureType == MeasuringEnum.Vertical) ? System.Windows.Input.Cursors.SizeNS : System.Windows.Input.Cursors.SizeWE;

                // i becomes PointIndex: 0 for the first point and 1 for the second. The point drag
                // callbacks use it to choose which point to update and which limit to apply.
                int i = 0;
                var pointList = new List<PointXZ>();
                pointList.Add(measureTO.FirstPoint);
                pointList.Add(measureTO.SecondPoint);

                foreach (PointXZ point in pointList)
                {
                    MeasurePointHandle handle = new MeasurePointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, point, this.MeasureTO);
                    PointHandleList.Add(handle);

                    DragAndDrop dragAndDrop = new DragAndDrop();
                    dragAndDrop.Init(
                        new MeasurePointSourceObject(this.MeasureTO, i, handle),
                        handle.Shape,
                        (Canvas.Parent as Canvas),
                        PointHandle_StartDragInit,
                        PointHandle_DragOver,
                        PointHandle_Drop,
                        PointHandle_DragAndDropFinished,
                        cursor1
                    );
                    i++;
                }
            }
        }

        /// <summary>
        /// Mode is decided by the view figure's Selected flag. Unselected shows the view and
        /// sensitive layers and redraws only the view figure. Selected shows the edit layer and
        /// redraws the edit figure and every handle.
        /// </summary>
        public void Recalculate()
        {
            if (!ViewMeasureFigure.Selected)
            {
                ViewMeasureFigure.Selected = false;
                EditMeasureFigure.Selected = false;
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;

                if (this.ViewMeasureFigure != null)
                {
                    this.ViewMeasureFigure.Recalculate();
                }
            }
            else
            {
                ViewMeasureFigure.Selected = true;
                EditMeasureFigure.Selected = true;
                ViewCanvas.Visibility = Visibility.Hidden;
                SensitiveCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;

                if (this.EditMeasureFigure != null)
                {
                    this.EditMeasureFigure.Recalculate();
                }

                if (this.SegmentHandle != null)
                {
                    this.SegmentHandle.Recalculate();
                }

                if (this.PointHandleList != null)
                {
                    foreach (var item in PointHandleList)
                    {
                        item.Recalculate();
                    }
                }
            }
        }

        /// <summary>
        /// Detaches the private sensitive and view canvases from the given parents, then destroys
        /// both figures and the segment handle.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas extraInfoCanvas)
        {
            if (this.ViewMeasureFigure != null)
            {
                sensitiveCanvas.Children.Remove(this.SensitiveCanvas);
                extraInfoCanvas.Children.Remove(this.ViewCanvas);
                this.ViewMeasureFigure.Destroy();
            }

            if (this.EditMeasureFigure != null)
            {
                this.EditMeasureFigure.Destroy();
            }

            if (this.SegmentHandle != null)
            {
                this.SegmentHandle.Destroy();
            }
        }

        /// <summary>
        /// Starts a segment drag. Limits are reset to unbounded, and then one axis is locked at the
        /// handle's current centre, so a horizontal measure's handle moves only in Z and a vertical
        /// one only in X. A free measure's handle can move in both axes.
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            // If the drag source is not a MeasureSegmentSourceObject, the cast gives null and the
            // following dereference throws.
            MeasureSegmentSourceObject = dragSourceObject as MeasureSegmentSourceObject;
            EditNewX = Double.MinValue;
            EditMinX = Double.MinValue;
            EditMaxX = Double.MaxValue;
            EditNewZ = Double.MinValue;
            EditMinZ = Double.MinValue;
            EditMaxZ = Double.MaxValue;
            PointXZ p = MeasureSegmentSourceObject.Handle.CenterP;

            if (MeasureSegmentSourceObject.MeasureTO.MeasureType == MeasuringEnum.Horizontal)
            {
                EditMinX = p.X;
                EditMaxX = p.X;
            }
            else if (MeasureSegmentSourceObject.MeasureTO.MeasureType == MeasuringEnum.Vertical)
            {
                EditMinZ = p.Z;
                EditMaxZ = p.Z;
            }

            MeasureSegmentSourceObject.Handle.SetDragBrush();
            return true;
        }

        /// <summary>
        /// Called repeatedly while dragging the segment handle. The new handle position becomes the
        /// measure's height, and the redraw shows the offset line at that height.
        /// </summary>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            var x = e.GetPosition(EditCanvas).X;
            var xP = GeometryInfo.XStoXP(x);
            var y = e.GetPosition(EditCanvas).Y;
            var zP = GeometryInfo.YStoZP(y);

            // Holding Control skips grid snapping, so the raw pointer position is used.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                xP = GeometryInfo.SnapX(xP);
                zP = GeometryInfo.SnapZ(zP);
            }
            EditNewX = xP;
            EditNewZ = zP;

            // Clamping against equal min and max pins the locked axis to the value captured at
            // drag start.
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }
            else if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }

            // The sign keeps a free measure's height on a consistent side. It comes from
            // DistanceSign, not from the side of the line the pointer is on.
            int sign = 1;
            if (MeasureSegmentSourceObject.MeasureTO.MeasureType == MeasuringEnum.Free)
            {
                sign = DistanceSign(MeasureSegmentSourceObject.MeasureTO.FirstPoint, MeasureSegmentSourceObject.MeasureTO.SecondPoint, MeasureSegmentSourceObject.Handle.CenterP);
            }

            PointXZ p = new PointXZ(EditNewX, EditNewZ);

            // For a horizontal measure the height is new Z minus first-point Z. For a vertical one
            // it is first-point X minus new X, which matches the constructor's psl.X = X − Height:
            // first X 3 with the handle at X 2 gives Height 1. A free measure uses the signed
            // perpendicular distance to the line through both points.
            MeasureSegmentSourceObject.MeasureTO.Height.Value = MeasureReference.MeasureType == MeasuringEnum.Horizontal
                ? EditNewZ - MeasureSegmentSourceObject.MeasureTO.FirstPoint.Z
                : MeasureReference.MeasureType == MeasuringEnum.Vertical
                ? MeasureSegmentSourceObject.MeasureTO.FirstPoint.X - EditNewX
                : (sign * (GeometryUtil.distPRetta(MeasureSegmentSourceObject.MeasureTO.FirstPoint, MeasureSegmentSourceObject.MeasureTO.SecondPoint, p)));

            MeasureSegmentSourceObject.Handle.CenterP.X.Value = EditNewX;
            MeasureSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            Recalculate();

            return true;
        }

        /// <summary>
        /// Registers a ModifyMeasureAction with the edited transfer object through CommandManager;
        /// the model measure isn't written here.
        /// </summary>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            CommandManager.RegisterActionRequest(new ModifyMeasureAction(MeasureSegmentSourceObject.MeasureTO));
            return true;
        }

        /// <summary>
        /// Restores the normal brush and redraws with the final state.
        /// </summary>
        public bool SegmentHandle_DragAndDropFinished()
        {
            MeasureSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        /// <summary>
        /// Starts a point drag. SignificantPoints is refreshed for this stage first, so Shift
        /// snapping uses current geometry.
        /// </summary>
        public bool PointHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            MeasurePointSourceObject = dragSourceObject as MeasurePointSourceObject;
            SignificantPoints = ServiceLocator.MainModelService.GetSignificantPoints(this.Stage);
            EditNewX = Double.MinValue;
            EditMinX = Double.MinValue;
            EditMaxX = Double.MaxValue;
            EditNewZ = Double.MinValue;
            EditMinZ = Double.MinValue;
            EditMaxZ = Double.MaxValue;

            // The dragged point cannot pass the other one along the measure axis. For a horizontal
            // measure the first X stays at or below the second X, and for a vertical one the first
            // Z stays at or below the second Z; index 1 gets the mirror limit. A free measure
            // stays unbounded.
            if (MeasurePointSourceObject.PointIndex == 0)
            {
                if (MeasureReference.MeasureType == MeasuringEnum.Horizontal)
                {
                    EditMaxX = (double)MeasureTO.SecondPoint.X;
                }
                else if (MeasureReference.MeasureType == MeasuringEnum.Vertical)
                {
                    EditMaxZ = (double)MeasureTO.SecondPoint.Z;
                }
            }
            else
            {
                if (MeasureReference.MeasureType == MeasuringEnum.Horizontal)
                {
                    EditMinX = (double)MeasureTO.FirstPoint.X;
                }
                else if (MeasureReference.MeasureType == MeasuringEnum.Vertical)
                {
                    EditMinZ = (double)MeasureTO.FirstPoint.Z;
                }
            }

            MeasurePointSourceObject.Handle.SetDragBrush();
            return true;
        }

        /// <summary>
        /// Moves one measured point to the snapped, clamped pointer position and keeps the offset
        /// line where the segment handle already sits.
        /// </summary>
        public bool PointHandle_DragOver(object sender, DragEventArgs e)
        {
            double x;
            x = e.GetPosition(EditCanvas).X;
            double y;
            y = e.GetPosition(EditCanvas).Y;
            double xP = GeometryInfo.XStoXP(x);
            double zP = GeometryInfo.YStoZP(y);
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                // Shift snaps to the nearest significant point. If SnapPointToList returns null,
                // the raw position is kept with no grid snap.
                if (Keyboard.Modifiers == ModifierKeys.Shift)
                {
                    PointXZ p = ParatiePlus.Drawing.Util.GeometryInfo.SnapPointToList(new PointXZ(xP, zP), SignificantPoints);
                    if (p != null)
                    {
                        xP = (double)p.X;
                        zP = (double)p.Z;
                    }
                }
                else
                {
                    xP = GeometryInfo.SnapX(xP);
                    zP = GeometryInfo.SnapZ(zP);
                }
            }
            EditNewX = xP;
            EditNewZ = zP;

            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }
            else if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }

            // Writes into the transfer object's own point, so both figures see the change on the
            // next Recalculate.
            if (MeasurePointSourceObject.PointIndex == 0) //first point modification
            {
                MeasurePointSourceObject.MeasureTO.FirstPoint.X.Value = EditNewX;
                MeasurePointSourceObject.MeasureTO.FirstPoint.Z.Value = EditNewZ;
            }
            else//second point modification
            {
                MeasurePointSourceObject.MeasureTO.SecondPoint.X.Value = EditNewX;
                MeasurePointSourceObject.MeasureTO.SecondPoint.Z.Value = EditNewZ;
            }

            MeasurePointSourceObject.Handle.CenterP.X.Value = EditNewX;
            MeasurePointSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            // The height is recomputed from the unchanged segment handle, so the dimension line
            // stays put while the point moves. For example, handle Z 5 and first point dragged to
            // Z 2 give Height 3. A free measure's height is left unchanged.
            if (MeasureTO.MeasureType == MeasuringEnum.Horizontal)
            {
                MeasureTO.Height.Value = SegmentHandle.CenterP.Z.Value - (double?)MeasureTO.FirstPoint.Z;
            }
            else if (MeasureTO.MeasureType == MeasuringEnum.Vertical)
            {
                MeasureTO.Height.Value = (double?)MeasureTO.FirstPoint.X - SegmentHandle.CenterP.X.Value;
            }

            Recalculate();
            return true;
        }

        /// <summary>
        /// Same registration as the segment drop, using the point source object's transfer object.
        /// </summary>
        public bool PointHandle_Drop(object sender, DragEventArgs e)
        {
            CommandManager.RegisterActionRequest(new ModifyMeasureAction(MeasurePointSourceObject.MeasureTO));
            return true;
        }

        public bool PointHandle_DragAndDropFinished()
        {
            MeasurePointSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        /// <summary>
        /// Compares only the X of the two points. It returns 1 when stop lies at a larger X than
        /// start and −1 otherwise, including equal X. For example, start X 0 and stop X 4 give 1.
        /// </summary>
        private int DistanceSign(PointXZ start, PointXZ stop, PointXZ handlePoint)
        {
            var startX = (double)start.X.Value;
            var stopX = (double)stop.X.Value;
            return stopX > startX ? 1 : -1;
        }
    }

    /// <summary>
    /// Drag payload for a point handle: the shared transfer object, the index of the point (0
    /// first, 1 second) and the handle being dragged.
    /// </summary>
    public class MeasurePointSourceObject
    {
        public MeasurePointSourceObject(MeasureTO measureTO, int pointIndex, MeasurePointHandle handle)
        {
            MeasureTO = measureTO;
            PointIndex = pointIndex;
            Handle = handle;
        }

        public MeasureTO MeasureTO { get; set; }
        public int PointIndex { get; set; }
        public MeasurePointHandle Handle { get; set; }
    }


    /// <summary>
    /// Drag payload for the segment handle. The drag callbacks read the measure type from MeasureTO
    /// and the centre position from Handle.
    /// </summary>
    public class MeasureSegmentSourceObject
    {
        public MeasureSegmentSourceObject(MeasureTO measureTO, MeasureSegmentHandle handle)
        {
            MeasureTO = measureTO;
            Handle = handle;
        }

        public MeasureTO MeasureTO { get; set; }
        public MeasureSegmentHandle Handle { get; set; }
    }

}
