/*
 * Draws one fixed support on a canvas and lets the user drag it up and down in edit mode. It keeps
 * five layer canvases of its own, each hosted in an external canvas. The view figure draws the
 * model object, while the edit figure and the drag handle draw from a transfer object built from
 * it. Recalculate shows one set of layers or the other, depending on whether the view figure is
 * selected. The drag callbacks must run in order: start, then over, then drop, then finished.
 * StartDragInit sets the shared edit fields that DragOver reads; Drop turns the edited transfer
 * object into a modify action.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;

namespace ParatiePlus.Drawing.DrawingObject
{
    public class FixedSupportDO : Canvas
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(FixedSupportDO));

        /// <summary>
        /// Passed to every figure and the handle; it converts between screen and model coordinates
        /// and does the snapping.
        /// </summary>
        GeometryInfo GeometryInfo;

        /// <summary>
        /// Holds the external view canvas; its parent is used as the drag-and-drop container in
        /// CreateEditHandler.
        /// </summary>
        private Canvas Canvas;

        private FixedSupport FixedSupport;

        private FixedSupportTO FixedSupportTO;



        /// <summary>
        /// There are two figures of the same type: the view figure draws FixedSupport, and the edit
        /// figure draws FixedSupportTO, which is what dragging changes.
        /// </summary>
        private FixedSupportFigure ViewFixedSupportFigure;
        private FixedSupportFigure EditFixedSupportFigure;

        private FixedSupportExtraInfoFigure ExtraInfoFixedSupportFigure;

        /// <summary>
        /// Private layers, each added as a child of the matching external canvas below, so Destroy
        /// can detach each one with a single Remove.
        /// </summary>
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;

        private Canvas ExternalViewCanvas;
        private Canvas ExternalSensitiveCanvas;
        private Canvas ExternalEditCanvas;
        private Canvas ExternalOverlayedInfoCanvas;
        private Canvas ExternalExtraInfoCanvas;

        private FixedSupportPointHandle PointHandle;

        public FixedSupportDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, FixedSupport fixedSupport, bool active)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            FixedSupport = fixedSupport;

            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();

            ExternalViewCanvas = externalViewCanvas;
            ExternalSensitiveCanvas = externalSensitiveCanvas;
            ExternalEditCanvas = externalEditCanvas;
            ExternalOverlayedInfoCanvas = externalOverlayedInfoCanvas;
            ExternalExtraInfoCanvas = externalExtraInfoCanvas;

            // From here on, the edit figure and the handle read and write this transfer object,
            // not FixedSupport.
            FixedSupportTO = FixedSupportTO.CreateTO(FixedSupport);

            if (active)
            {
                // When not active, this stays null and null is passed to both figures; Recalculate
                // and Destroy check for that.
                ExtraInfoFixedSupportFigure = new FixedSupportExtraInfoFigure(this.GeometryInfo, this.ExtraInfoCanvas, this, FixedSupportTO, active);
            }

            ViewFixedSupportFigure = new FixedSupportFigure(this.GeometryInfo, this.ViewCanvas, this.SensitiveCanvas, this, this.FixedSupport, active, this.ExtraInfoFixedSupportFigure);
            EditFixedSupportFigure = new FixedSupportFigure(this.GeometryInfo, this.EditCanvas, this.EditCanvas, this, this.FixedSupportTO, active, this.ExtraInfoFixedSupportFigure);

            CreateEditHandler(this.GeometryInfo, this.EditCanvas, this.OverlayedInfoCanvas, this.FixedSupportTO);

            this.ExternalViewCanvas.Children.Add(this.ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Add(this.SensitiveCanvas);
            this.ExternalEditCanvas.Children.Add(this.EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Add(this.OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Add(this.ExtraInfoCanvas);

            this.ViewFixedSupportFigure.CheckSelected();
            this.EditFixedSupportFigure.CheckSelected();
        }

        /// <summary>
        /// A support with no Z, or with no transfer object, gets no handle, so it cannot be
        /// dragged.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, FixedSupportTO fixedSupportTO)
        {
            if (fixedSupportTO != null && fixedSupportTO.Z != null)
            {
                Cursor cursor = Cursors.SizeNS;

                var handlePoint = new PointXZ(fixedSupportTO.X, fixedSupportTO.Z); //sempre in vista 
                this.PointHandle = new FixedSupportPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, handlePoint, fixedSupportTO);

                DragAndDrop pointHandledragAndDrop = new DragAndDrop();
                // The SizeNS cursor matches the drag behaviour: DragOver pins X, so only Z can
                // change.
                pointHandledragAndDrop.Init(new FixedSupportPointSourceObject(fixedSupportTO, PointHandle), PointHandle.Shape, this.Canvas.Parent as Canvas, PointHandle_StartDragInit, PointHandle_DragOver, PointHandle_Drop, PointHandle_DragAndDropFinished, cursor);
            }
        }

        public void Recalculate()
        {
            if (ExtraInfoFixedSupportFigure != null)
            {
                ExtraInfoFixedSupportFigure.Recalculate();
            }

            // When not selected, the plain view and its hit-test layer are shown and the edit
            // layer is hidden. When selected, it is the other way round, and the handle is redrawn
            // as well.
            if (!ViewFixedSupportFigure.Selected)
            {

                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;

                if (ViewFixedSupportFigure != null)
                {
                    ViewFixedSupportFigure.Recalculate();
                }
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Hidden;
                SensitiveCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;

                if (EditFixedSupportFigure != null)
                {
                    EditFixedSupportFigure.Recalculate();
                }

                if (PointHandle != null)
                {
                    PointHandle.Recalculate();
                }
            }
        }

        /// <summary>
        /// The figures are destroyed first, then the five layers are detached from their external
        /// canvases.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            ViewFixedSupportFigure.Destroy();
            EditFixedSupportFigure.Destroy();

            if (ExtraInfoFixedSupportFigure != null)
            {
                ExtraInfoFixedSupportFigure.Destroy();
            }

            ExternalViewCanvas.Children.Remove(ViewCanvas);
            ExternalSensitiveCanvas.Children.Remove(SensitiveCanvas);
            ExternalEditCanvas.Children.Remove(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Remove(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Remove(ExtraInfoCanvas);
        }

        /// <summary>
        /// State shared by the drag callbacks. It is filled in by PointHandle_StartDragInit and
        /// read by PointHandle_DragOver, so a drag must start before it moves.
        /// </summary>
        private FixedSupportPointSourceObject FixedSupportPointSourceObject;
        private double EditNewZ;
        private double EditNewX;
        private double EditMinZ;
        private double EditMinX;
        private double EditMaxX;
        private double EditMaxZ;
        public bool PointHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.FixedSupportPointSourceObject = dragSourceObject as FixedSupportPointSourceObject;

            // Min and max X are both the current X, so the clamp in DragOver always puts X back to
            // where it started.
            EditMinX = EditMaxX = this.FixedSupportPointSourceObject.FixedSupportTO.X.Value.Value;

            // The Z limits come from the wall's extension, with the first item as the minimum and
            // the second as the maximum.
            var wallRange = ServiceLocator.MainModelService.GetWallExtension(this.FixedSupportPointSourceObject.FixedSupportTO.Wall);
            EditMinZ = wallRange.Item1.Value.Value;
            EditMaxZ = wallRange.Item2.Value.Value;

            this.FixedSupportPointSourceObject.Handle.SetDragBrush();

            return true;
        }

        public bool PointHandle_DragOver(object sender, DragEventArgs e)
        {
            // The mouse position is taken relative to EditCanvas, the layer the handle lives on,
            // and then turned into model X and Z.
            Double x = e.GetPosition(EditCanvas).X;
            Double y = e.GetPosition(EditCanvas).Y;

            Double newX = this.GeometryInfo.XStoXP(x);

            Double newZ = this.GeometryInfo.YStoZP(y);

            // Snapping is skipped only when Control is the only modifier held; Ctrl+Shift still
            // snaps.
            if (Keyboard.Modifiers != ModifierKeys.Control) //snapping abilitato se non è premuto CTRL
            {
                newX = GeometryInfo.SnapX(newX);
                newZ = GeometryInfo.SnapZ(newZ);
            }

            // Worked example: with a wall range of Z from -10 to 0, a mouse Z of 2.3 becomes 0
            // after the clamp, and a mouse Z of -4.2 stays -4.2 unless snapping changes it.
            this.EditNewX = newX;
            this.EditNewZ = newZ;

            //controlla che il movimento della quota sia consentito
            if (this.EditNewX < this.EditMinX)
                this.EditNewX = this.EditMinX;
            else
                if (this.EditNewX > this.EditMaxX)
                this.EditNewX = this.EditMaxX;

            // Only the clamped Z is written back below; EditNewX is computed but never stored.
            if (this.EditNewZ > this.EditMaxZ)
                this.EditNewZ = this.EditMaxZ;
            else
                if (this.EditNewZ < this.EditMinZ)
                this.EditNewZ = this.EditMinZ;

            //muovi definitivamente l'oggetto
            this.FixedSupportPointSourceObject.FixedSupportTO.Z.Value = this.EditNewZ;

            //muovi l'handle di modifica
            this.FixedSupportPointSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;

            // Redraws at once, so the edit figure and the handle follow the mouse while it is
            // dragged.
            this.Recalculate();

            return true;
        }

        public bool PointHandle_Drop(object sender, DragEventArgs e)
        {
            // The dependent data is built from the edited transfer object, and both are handed to
            // the command manager as one modify action.
            StageFixedSupportDependentDataTO actionData = StageFixedSupportDependentDataTO.CreateTO(this.FixedSupportPointSourceObject.FixedSupportTO);

            ParatiePlus.Command.CommandManager.RegisterActionRequest(new ModifyFixedSupportTOAction(this.FixedSupportPointSourceObject.FixedSupportTO, actionData));

            return true;
        }

        public bool PointHandle_DragAndDropFinished()
        {
            // Undoes the brush change made in PointHandle_StartDragInit and redraws.
            this.FixedSupportPointSourceObject.Handle.SetNormalBrush();

            this.Recalculate();

            return true;
        }
    }

    /// <summary>
    /// Pairs the transfer object with its handle. DragAndDrop.Init receives it and hands it back to
    /// PointHandle_StartDragInit as dragSourceObject.
    /// </summary>
    public class FixedSupportPointSourceObject
    {
        public FixedSupportPointSourceObject(FixedSupportTO fixedSupportTO, FixedSupportPointHandle handle)
        {
            FixedSupportTO = fixedSupportTO;
            Handle = handle;
        }

        public FixedSupportTO FixedSupportTO { get; set; }
        public FixedSupportPointHandle Handle { get; set; }
    }
}
