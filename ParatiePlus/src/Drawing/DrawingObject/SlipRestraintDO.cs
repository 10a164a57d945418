/*
 * Draws one slip restraint and lets the user drag its point vertically along its wall. The
 * constructor builds five private sub-canvases, attaches them to the caller's layers, and keeps
 * those layers so that Destroy can detach them again. A view figure draws the model SlipRestraint
 * and an edit figure draws a SlipRestraintTO built from it. Recalculate shows either the view and
 * sensitive canvases or the edit canvas, depending on selection. A drag runs
 * PointHandle_StartDragInit, then PointHandle_DragOver on each move, then PointHandle_Drop and
 * PointHandle_DragAndDropFinished, sharing the bounds set at its start; the drop submits the
 * edited TO as a ModifySlipRestraintTOAction.
 */
using log4net;
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using ParatiePlus.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static ParatiePlus.Util.ServiceLocator;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using ParatiePlusModel.Model.PhysicalQuantities;
using CommandManager = ParatiePlus.Command.CommandManager;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// The instance is passed as the owner to each figure, while the drawing lives in the
    /// sub-canvases.
    /// </summary>
    public class SlipRestraintDO : Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlipRestraintDO));

        private GeometryInfo GeometryInfo;

        /// <summary>
        /// The external view canvas; its parent is used as the drag-and-drop area.
        /// </summary>
        private Canvas Canvas;

        private SlipRestraint SlipRestraint;

        private SlipRestraintTO SlipRestraintTO;
        private SlipRestraintFigure ViewSlipRestraintFigure;
        private SlipRestraintFigure EditSlipRestraintFigure;
        private SlipRestraintExtraInfoFigure ExtraInfoSlipRestraintFigure;
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;
        /// <summary>
        /// Caller layers kept for Destroy, which removes each sub-canvas from the same layer it was
        /// added to.
        /// </summary>
        private Canvas ExternalViewCanvas;
        private Canvas ExternalSensitiveCanvas;
        private Canvas ExternalEditCanvas;
        private Canvas ExternalOverlayedInfoCanvas;
        private Canvas ExternalExtraInfoCanvas;

        /// <summary>
        /// Drag state set in PointHandle_StartDragInit and read by the later drag callbacks.
        /// </summary>
        private SlipRestraintPointHandle PointHandle;
        private SlipRestraintPointSourceObject SlipRestraintPointSourceObject;
        private double EditNewZ;
        private double EditNewX;
        private double EditMinZ;
        private double EditMinX;
        private double EditMaxX;
        private double EditMaxZ;

        public SlipRestraintDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas,
            Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, SlipRestraint slipRestraint, bool active)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            SlipRestraint = slipRestraint;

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

            // Transfer object built from the model restraint; the edit figure, the extra-info
            // figure and the handle draw from it, and drags change its Z.
            SlipRestraintTO = SlipRestraintTO.CreateTO(SlipRestraint);

            // Here the extra-info figure draws from the TO, and since it is recalculated on every
            // drag move, it follows the point as it is dragged.
            if (active)
            {
                ExtraInfoSlipRestraintFigure = new SlipRestraintExtraInfoFigure(GeometryInfo, ExtraInfoCanvas, this, SlipRestraintTO, active);
            }

            // Both figures share the extra-info figure, which is null when not active.
            ViewSlipRestraintFigure = new SlipRestraintFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, SlipRestraint, active, ExtraInfoSlipRestraintFigure);
            // The edit canvas is both the drawing and the sensitive canvas of the edit figure.
            EditSlipRestraintFigure = new SlipRestraintFigure(GeometryInfo, EditCanvas, EditCanvas, this, SlipRestraintTO, active, ExtraInfoSlipRestraintFigure);
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, SlipRestraintTO);

            ExternalViewCanvas.Children.Add(ViewCanvas);
            ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
            ExternalEditCanvas.Children.Add(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            ViewSlipRestraintFigure.CheckSelected();
            EditSlipRestraintFigure.CheckSelected();
        }

        /// <summary>
        /// A handle is made only when the TO and its Z are non-null; otherwise the restraint cannot
        /// be dragged. The handle is centered on the restraint point (X, Z), and the SizeNS cursor
        /// marks vertical movement.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, SlipRestraintTO slipRestraintTO)
        {
            if (slipRestraintTO != null && slipRestraintTO.Z != null)
            {
                Cursor cursor = null;
                cursor = Cursors.SizeNS;
                PointXZ centerP = new(slipRestraintTO.X, slipRestraintTO.Z);
                PointHandle = new SlipRestraintPointHandle(geometryInfo, canvas, overlayedInfoCanvas,
                    false, centerP, slipRestraintTO);
                DragAndDrop segmentDragDrop = new();
                // The source object rides with the drag and is recovered in
                // PointHandle_StartDragInit.
                segmentDragDrop.Init(new SlipRestraintPointSourceObject(slipRestraintTO, PointHandle), PointHandle.Shape,
                    (Canvas.Parent as Canvas), PointHandle_StartDragInit, PointHandle_DragOver, PointHandle_Drop,
                    PointHandle_DragAndDropFinished, cursor);
            }
        }

        /// <summary>
        /// The extra-info figure is redrawn in both states. When unselected, the view and sensitive
        /// canvases are visible and the edit canvas is hidden. When selected it is the reverse, and
        /// the edit figure and the handle are recalculated; a Hidden element takes no input, so the
        /// view figure's sensitive area is out of play while editing.
        /// </summary>
        public void Recalculate()
        {
            if (ExtraInfoSlipRestraintFigure != null)
            {
                ExtraInfoSlipRestraintFigure.Recalculate();
            }

            if (!ViewSlipRestraintFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Hidden;
                if (ViewSlipRestraintFigure != null)
                {
                    ViewSlipRestraintFigure.Recalculate();
                }
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Hidden;
                SensitiveCanvas.Visibility = Visibility.Hidden;
                EditCanvas.Visibility = Visibility.Visible;
                if (EditSlipRestraintFigure != null)
                {
                    EditSlipRestraintFigure.Recalculate();
                }
                if (PointHandle != null)
                {
                    PointHandle.Recalculate();
                }
            }
        }

        /// <summary>
        /// Both slip-restraint figures are destroyed without a null check, and the extra-info
        /// figure only if it exists. Each sub-canvas is then removed from the caller layer stored
        /// in the constructor.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas)
        {
            ViewSlipRestraintFigure.Destroy();
            EditSlipRestraintFigure.Destroy();
            if (ExtraInfoSlipRestraintFigure != null)
            {
                ExtraInfoSlipRestraintFigure.Destroy();
            }

            ExternalViewCanvas.Children.Remove(ViewCanvas);
            ExternalSensitiveCanvas.Children.Remove(SensitiveCanvas);
            ExternalEditCanvas.Children.Remove(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Remove(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Remove(ExtraInfoCanvas);
        }

        #region point

        /// <summary>
        /// X is frozen: its minimum and maximum both equal the current X, so only Z can change. The
        /// Z range is the full extent of the restraint's own wall; a wall from -12 to 0 allows Z
        /// from -12 to 0.
        /// </summary>
        public bool PointHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            SlipRestraintPointSourceObject = dragSourceObject as SlipRestraintPointSourceObject;

            EditMinX = EditMaxX = SlipRestraintPointSourceObject.SlipRestraintTO.X.Value.Value;
            (PhysicalLength wallMinZ, PhysicalLength wallMaxZ) = MainModelService.GetWallExtension(SlipRestraintPointSourceObject.SlipRestraintTO.Wall);
            EditMinZ = wallMinZ.Value.Value;
            EditMaxZ = wallMaxZ.Value.Value;
            SlipRestraintPointSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Turns the pointer's screen position into model X and Z, and snaps both unless Control is
        /// the only modifier held. X is then clamped to its fixed value and Z to the wall range, so
        /// a pointer at Z -15 on a wall from -12 to 0 gives -12.
        /// </summary>
        public bool PointHandle_DragOver(object sender, DragEventArgs e)
        {
            double mousePX = e.GetPosition(EditCanvas).X;
            double mousePY = e.GetPosition(EditCanvas).Y;
            double newX = GeometryInfo.XStoXP(mousePX);
            double newZ = GeometryInfo.YStoZP(mousePY);
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newX = GeometryInfo.SnapX(newX);
                newZ = GeometryInfo.SnapZ(newZ);
            }

            EditNewX = newX;
            EditNewZ = newZ;

            if (EditNewX < EditMinX)
            {
                EditNewX = EditMinX;
            }
            else if (EditNewX > EditMaxX)
            {
                EditNewX = EditMaxX;
            }

            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            // Only Z is written back, set in place on the TO's existing Z, and the handle center
            // follows; the clamped X is not stored. Recalculate then redraws the edit figure, the
            // handle and the extra info.
            SlipRestraintPointSourceObject.SlipRestraintTO.Z.Value = EditNewZ;
            SlipRestraintPointSourceObject.Handle.CenterP.Z.Value = EditNewZ;

            Recalculate();
            return true;
        }

        /// <summary>
        /// Commits the drag: stage-dependent data is built from the edited TO, and the data and the
        /// TO go to the command manager together as a ModifySlipRestraintTOAction.
        /// </summary>
        public bool PointHandle_Drop(object sender, DragEventArgs e)
        {
            StageSlipRestraintDependentDataTO stageData = StageSlipRestraintDependentDataTO.CreateTO(SlipRestraintPointSourceObject.SlipRestraintTO);
            CommandManager.RegisterActionRequest(new ModifySlipRestraintTOAction(SlipRestraintPointSourceObject.SlipRestraintTO, stageData));
            return true;
        }

        /// <summary>
        /// Puts the handle back to its normal brush and redraws once more after the drag ends.
        /// </summary>
        public bool PointHandle_DragAndDropFinished()
        {
            SlipRestraintPointSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        #endregion
    }

    /// <summary>
    /// Drag payload that pairs the edited TO with its handle; it is made in CreateEditHandler and
    /// cast back in PointHandle_StartDragInit.
    /// </summary>
    public class SlipRestraintPointSourceObject
    {
        public SlipRestraintPointSourceObject(SlipRestraintTO slipRestraintTO, SlipRestraintPointHandle handle)
        {
            SlipRestraintTO = slipRestraintTO;
            Handle = handle;
        }

        public SlipRestraintTO SlipRestraintTO { get; set; }
        public SlipRestraintPointHandle Handle { get; set; }
    }
}
