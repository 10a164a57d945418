/*
 * Draws the water lining of one water line part on four layered canvases, with a view figure bound
 * to the model part and an edit figure plus a vertical drag handle bound to a transfer-object
 * copy. Recalculate switches between the view layers and the edit layer from the view figure's
 * Selected flag, and while selected it places the handle again from a figure's center. A drag runs
 * StartDragInit, then DragOver for each pointer move, then Drop and DragAndDropFinished. DragOver
 * snaps and clamps the pointer elevation into the copy, and Drop registers one command that
 * applies the copy to the model.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Draws the water lining of one water line part. The handle has no fixed position and is
    /// placed again on each Recalculate from the figure's center.
    /// </summary>
    public class WaterLiningDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WaterLiningDO));

        /// <summary>
        /// Converts between canvas Y and model elevation (YStoZP) and snaps elevations (SnapZ) for
        /// every drag step.
        /// </summary>
        private GeometryInfo GeometryInfo;
        /// <summary>
        /// Null when the view layer's parent is not a Canvas, because of the as cast; the drag and
        /// drop is hosted on this parent.
        /// </summary>
        private Canvas ExternalParentCanvas;
        private WaterLinePart WaterLinePart;
        /// <summary>
        /// Copy that the edit figure, handle and drag steps write to, so the model part changes
        /// only through the command registered on drop.
        /// </summary>
        private WaterLinePartTO WaterLinePartTO;

        /// <summary>
        /// Public so other code can read the figures; CalculateDragAndDropPoint reads their center
        /// values to place the handle.
        /// </summary>
        public WaterLiningFigure ViewWaterLiningFigure;
        public WaterLiningFigure EditWaterLiningFigure;

        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;

        private WaterLiningSegmentHandle SegmentHandle;

        public PhysicalLength StartX;
        public PhysicalLength EndX;

        public bool isDragging;

        /// <summary>
        /// Set at the first drag start and never cleared, so after one drag
        /// CalculateDragAndDropPoint always takes the elevation from this transfer object.
        /// </summary>
        public WaterLiningSegmentSourceObject WaterLiningSegmentSourceObject;

        private double EditNewZ;
        /// <summary>
        /// Elevation limits for the running drag, read from the design section at drag start.
        /// </summary>
        private double EditMinZ;
        private double EditMaxZ;
        private double EditStartMouseZ;
        private double EditStartPointZ;

        /// <summary>
        /// The transfer object is created before the edit figure and handle that bind to it, and
        /// both figures exist before CheckSelected runs on them.
        /// </summary>
        public WaterLiningDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, WaterLinePart waterLinePart)
        {
            GeometryInfo = geometryInfo;
            ExternalParentCanvas = externalViewCanvas.Parent as Canvas;
            WaterLinePart = waterLinePart;
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();

            WaterLinePartTO = WaterLinePartTO.CreateTO(WaterLinePart);

            // The view figure draws on the view and sensitive layers from the model part, while
            // the edit figure draws both its parts on EditCanvas from the copy.
            ViewWaterLiningFigure = new WaterLiningFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, WaterLinePart, this);
            EditWaterLiningFigure = new WaterLiningFigure(GeometryInfo, EditCanvas, EditCanvas, WaterLinePartTO, this);

            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, WaterLinePartTO);

            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);

            ViewWaterLiningFigure.CheckSelected();
            EditWaterLiningFigure.CheckSelected();

            isDragging = false;

        }
        /// <summary>
        /// Needs only an elevation value; no horizontal span is checked, because the handle's X
        /// comes from a figure center later.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, WaterLinePartTO waterLinePartTO)
        {
            if (waterLinePartTO != null && waterLinePartTO.Elevation != null)
            {
                if (waterLinePartTO.Elevation.Value.HasValue)
                {
                    // The handle is created with no center point, and CalculateDragAndDropPoint
                    // gives it one when the part is first shown selected.
                    SegmentHandle = new WaterLiningSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, null, 10, 8, waterLinePartTO);

                    DragAndDrop dragAndDrop = new DragAndDrop();
                    dragAndDrop.Init(new WaterLiningSegmentSourceObject(waterLinePartTO, SegmentHandle), SegmentHandle.Shape, ExternalParentCanvas, SegmentHandle_StartDragInit, SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, Cursors.SizeNS);
                }
            }
        }
        /// <summary>
        /// Builds no canvases; it only shows, hides and redraws the ones made in the constructor,
        /// so it can run on every drag step.
        /// </summary>
        public void Recalculate()
        {
            if (!ViewWaterLiningFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;
                if (ViewWaterLiningFigure != null)
                {
                    ViewWaterLiningFigure.Recalculate();
                }
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Hidden;
                SensitiveCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;
                if (EditWaterLiningFigure != null)
                {
                    EditWaterLiningFigure.Recalculate();
                }
                if (SegmentHandle != null)
                {
                    // The center point is rebuilt on every selected Recalculate, so the handle
                    // follows both the figure's center and the current elevation.
                    SegmentHandle.CenterP = CalculateDragAndDropPoint();
                    SegmentHandle.Recalculate();
                }
            }
        }
        /// <summary>
        /// Only the sensitive and edit layers are passed in, so the view and overlay canvases stay
        /// attached to their external layers; each removal happens only when its figure exists.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
        {
            if (ViewWaterLiningFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewWaterLiningFigure.Destroy();
            }
            if (EditWaterLiningFigure != null)
            {
                editCanvas.Children.Remove(EditCanvas);
                EditWaterLiningFigure.Destroy();
            }
        }

        #region segment handle
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            WaterLiningSegmentSourceObject = (dragSourceObject as WaterLiningSegmentSourceObject);

            // Both start values are stored but not read again; DragOver works from the absolute
            // pointer position.
            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            EditStartPointZ = WaterLiningSegmentSourceObject.WaterLinePartTO.Elevation.Value.Value;

            // The design section is looked up twice, once per limit, and the limits stay fixed for
            // the whole drag.
            EditMinZ = ServiceLocator.MainModelService.GetDesignSectionByWaterLinePartId(WaterLiningSegmentSourceObject.WaterLinePartTO.Id).ZMin.Value.Value;
            EditMaxZ = ServiceLocator.MainModelService.GetDesignSectionByWaterLinePartId(WaterLiningSegmentSourceObject.WaterLinePartTO.Id).ZMax.Value.Value;

            WaterLiningSegmentSourceObject.Handle.SetDragBrush();

            // Public flag that is true from drag start until the drag finishes, whether or not
            // anything was dropped.
            isDragging = true;
            return true;
        }

        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            // The pointer Y is taken relative to EditCanvas, the same canvas the figures are drawn
            // on, before it is turned into a model elevation.
            double p = e.GetPosition(EditCanvas).Y;

            double newZ = GeometryInfo.YStoZP(p);

            // Snapping applies unless exactly Control is held, as in the water line part.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newZ = GeometryInfo.SnapZ(newZ);
            }

            EditNewZ = newZ;

            // Clamping comes after snapping, e.g. with ZMin -10 and ZMax 0 a value snapped to 0.5
            // ends at exactly 0.
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            // Only the transfer object changes while dragging, and the model part is updated when
            // the action registered on drop runs.
            WaterLiningSegmentSourceObject.WaterLinePartTO.Elevation = new PhysicalLength(EditNewZ);
            // The source object's handle is the same instance as SegmentHandle, so these two lines
            // write the same point.
            WaterLiningSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            SegmentHandle.CenterP.Z.Value = EditNewZ;

            // Redraws the edit figure from the updated copy and rebuilds the handle center from
            // the copy's new elevation.
            Recalculate();

            return true;
        }

        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            // One action per drag, built from the copy, so a single undo restores the elevation
            // from before the drag.
            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyWaterLinePartTOAction(WaterLiningSegmentSourceObject.WaterLinePartTO, null));
            return true;
        }

        public bool SegmentHandle_DragAndDropFinished()
        {
            // Cleared before the redraw, so anything reading the flag during this Recalculate sees
            // the drag as over.
            isDragging = false;
            WaterLiningSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        /// <summary>
        /// For example, an edit figure center at X 5 and a dragged elevation of -3 give the point
        /// (5, -3).
        /// </summary>
        private PointXZ CalculateDragAndDropPoint()
        {
            // The unit scale and wall values read here are not used in the result.
            double unitScale = ServiceLocator.ApplicationService.MeterUnitToCurrentUom;

            Stage stage = ServiceLocator.WaterLineService.GetStageByWaterLinePartId(WaterLinePart.Id);
            var wallLeft = stage.Parent.WallLeft;
            var wallRight = stage.Parent.WallRight;

            // The edit figure's center is used first and the view figure's center second. When
            // there is a drag source, its transfer-object elevation wins over the model elevation,
            // so the handle shows the value being dragged.
            if (EditWaterLiningFigure.center != null)
            {
                if (WaterLiningSegmentSourceObject != null && WaterLiningSegmentSourceObject.WaterLinePartTO != null)
                {
                    return new PointXZ(EditWaterLiningFigure.center.Value.Value, WaterLiningSegmentSourceObject.WaterLinePartTO.Elevation.Value.Value);
                }
                else
                {
                    return new PointXZ(EditWaterLiningFigure.center.Value.Value, WaterLinePart.Elevation.Value.Value);
                }
            }
            else if (ViewWaterLiningFigure.center != null)
            {
                if (WaterLiningSegmentSourceObject != null && WaterLiningSegmentSourceObject.WaterLinePartTO != null)
                {
                    return new PointXZ(ViewWaterLiningFigure.center.Value.Value, WaterLiningSegmentSourceObject.WaterLinePartTO.Elevation.Value.Value);

                }
                else
                {
                    return new PointXZ(ViewWaterLiningFigure.center.Value.Value, WaterLinePart.Elevation.Value.Value);

                }
            }
            // Returns null when neither figure has a center, which leaves the handle without a
            // position.
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Drag payload that pairs the transfer object with the handle; DragAndDrop hands it back to
    /// SegmentHandle_StartDragInit, where it is cast and stored.
    /// </summary>
    public class WaterLiningSegmentSourceObject
    {
        public WaterLiningSegmentSourceObject(WaterLinePartTO waterLinePartTO, WaterLiningSegmentHandle handle)
        {
            WaterLinePartTO = waterLinePartTO;
            Handle = handle;
        }

        /// <summary>
        /// Both properties have public setters, so the pair can be changed after the payload is
        /// built.
        /// </summary>
        public WaterLinePartTO WaterLinePartTO { get; set; }
        public WaterLiningSegmentHandle Handle { get; set; }
    }
}
