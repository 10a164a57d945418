/*
 * Lets the user view and drag-edit the circle search parameters of a slope stability analysis: a
 * centre point (X, Z) and a minimum and maximum radius MinR and MaxR. One figure draws the stage's
 * live property while it is not selected. A second figure and three drag handles work on an
 * editable copy (TO) while it is selected. Dragging writes clamped values into that copy and
 * redraws on every move. The drop hands the copy to the command manager as a modify action. The
 * drag callbacks share the EditMin/EditMax bounds set when each drag starts.
 */
using ParatiePlus.Command;
using ParatiePlus.Drawing.Figure;
using ParatiePlus.Drawing.Util;
using ParatiePlus.TransferObject;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using log4net;
using ParatiePlusModel.Model;
using ParatiePlusModel.Model.ModelObject;
using CommandManager = ParatiePlus.Command.CommandManager;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// A WPF Canvas that creates its own child canvases and inserts them into layer canvases
    /// supplied by its owner, so its drawing appears in the owner's view, hit-test, edit and info
    /// layers.
    /// </summary>
    public class SlopeStabilityCircleConditionsDO : Canvas, ISlopeConditionsDO
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(SlopeStabilityCircleConditionsDO));

        private GeometryInfo GeometryInfo;
        /// <summary>
        /// Holds the external view canvas; its parent, cast to Canvas, is the surface each
        /// drag-and-drop is attached to.
        /// </summary>
        private Canvas Canvas;
        private Stage Stage;
        /// <summary>
        /// Editable copy of the stage's slope stability property; every handle and the edit figure
        /// read and write this copy, not the stage's own property.
        /// </summary>
        private SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO;

        /// <summary>
        /// Private child canvases, each added to the matching external layer in the constructor and
        /// removed from it in Destroy.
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
        /// <summary>
        /// Draws the stage's own property on ViewCanvas, with SensitiveCanvas as its hit-test
        /// layer.
        /// </summary>
        private CriticalSurfaceCircleFigure ViewFigure;
        /// <summary>
        /// Draws the editable copy on EditCanvas, which also serves as its hit-test layer, so it
        /// reflects drag changes before they are committed.
        /// </summary>
        private CriticalSurfaceCircleFigure EditFigure;

        /// <summary>
        /// Index 0 is the minimum-radius handle and index 1 the maximum-radius handle;
        /// SegmentHandle_DragOver relies on this order.
        /// </summary>
        private List<SlopeStabilityPointPointHandle> PointHandleList;
        private SlopeStabilitySegmentHandle SegmentHandle;
        /// <summary>
        /// Source object of the current centre drag, captured in SegmentHandle_StartDragInit and
        /// read by the later callbacks of that drag.
        /// </summary>
        private SlopeStabilitySegmentSourceObject SlopeStabilitySegmentSourceObject;

        /// <summary>
        /// Source object of the current minimum-radius drag, captured when that drag starts.
        /// </summary>
        private SlopeStabilityPointSourceObject SlopeStabilityPointSourceObjectMinRadius;

        /// <summary>
        /// Source object of the current maximum-radius drag, captured when that drag starts.
        /// </summary>
        private SlopeStabilityPointSourceObject SlopeStabilityPointSourceObjectMaxRadius;

        /// <summary>
        /// Lower X bound for the active drag; the start callback of the handle being dragged sets
        /// it.
        /// </summary>
        private double EditMinX;

        /// <summary>
        /// Upper X bound; for the radius handles it equals the lower bound, which locks the handle
        /// to the centre's X.
        /// </summary>
        private double EditMaxX;

        /// <summary>
        /// Clamped, possibly snapped X computed on the latest drag-over event.
        /// </summary>
        private double EditNewX;

        private double EditNewZ;

        /// <summary>
        /// Lower Z bound for the active drag; Double.MinValue means no lower limit.
        /// </summary>
        private double EditMinZ;

        /// <summary>
        /// Upper Z bound for the active drag; Double.MaxValue means no upper limit.
        /// </summary>
        private double EditMaxZ;

        /// <summary>
        /// Builds both figures and the edit handles, then attaches the child canvases to the
        /// external layers. The stage must carry a SlopeStabilityAnalysisProperty, because the copy
        /// is made from it here.
        /// </summary>
        public SlopeStabilityCircleConditionsDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Stage stage)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Stage = stage;
            // The copy is taken once, at construction, so later edits to the stage's property do
            // not reach the edit figure or the handles.
            SlopeStabilityAnalysisPropertyTO = SlopeStabilityAnalysisPropertyTO.CreateTO(stage.SlopeStabilityAnalysisProperty);

            this.ViewCanvas = new Canvas();
            this.SensitiveCanvas = new Canvas();
            this.EditCanvas = new Canvas();
            this.OverlayedInfoCanvas = new Canvas();
            this.ExtraInfoCanvas = new Canvas();
            this.ExternalViewCanvas = externalViewCanvas;
            this.ExternalSensitiveCanvas = externalSensitiveCanvas;
            this.ExternalEditCanvas = externalEditCanvas;
            this.ExternalOverlayedInfoCanvas = externalOverlayedInfoCanvas;
            this.ExternalExtraInfoCanvas = externalExtraInfoCanvas;

            this.ViewFigure = new CriticalSurfaceCircleFigure(GeometryInfo,
                                                              ViewCanvas,
                                                              SensitiveCanvas,
                                                              OverlayedInfoCanvas,
                                                              this,
                                                              stage.SlopeStabilityAnalysisProperty);

            this.EditFigure = new CriticalSurfaceCircleFigure(GeometryInfo,
                                                              EditCanvas,
                                                              EditCanvas,
                                                              OverlayedInfoCanvas,
                                                              this,
                                                              SlopeStabilityAnalysisPropertyTO);

            // Handles are placed on EditCanvas, so they show and hide together with the edit
            // figure in Recalculate.
            this.CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, SlopeStabilityAnalysisPropertyTO);

            this.ExternalViewCanvas.Children.Add(ViewCanvas);
            this.ExternalSensitiveCanvas.Children.Add(SensitiveCanvas);
            this.ExternalEditCanvas.Children.Add(EditCanvas);
            this.ExternalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            this.ExternalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            // Lets each figure pick up its initial selection state before the first Recalculate.
            this.ViewFigure.CheckSelected();
            this.EditFigure.CheckSelected();

        }

        /// <summary>
        /// Chooses the layer from the view figure's selection flag. Unselected shows the read-only
        /// view; selected shows the edit figure plus its handles. Only the visible side is
        /// recalculated, so handles are not refreshed while unselected.
        /// </summary>
        public void Recalculate()
        {
            if (!this.ViewFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Collapsed;

                if (ViewFigure != null)
                {
                    ViewFigure.Recalculate();
                }
            }
            else
            {
                ViewCanvas.Visibility = Visibility.Collapsed;
                EditCanvas.Visibility = Visibility.Visible;

                if (EditFigure != null)
                {
                    EditFigure.Recalculate();
                }

                if (PointHandleList != null)
                {
                    foreach (SlopeStabilityPointPointHandle psh in PointHandleList)
                    {
                        psh.Recalculate();
                    }
                }

                if (SegmentHandle != null)
                {
                    SegmentHandle.Recalculate();
                }

            }
        }

        /// <summary>
        /// Detaches the child canvases from the canvases passed in and from every external layer,
        /// and destroys both figures. Removing a child that is not present does nothing in WPF, so
        /// overlapping removals are harmless.
        /// </summary>
        public void Destroy(Canvas sensitiveCanvas, Canvas editCanvas)
        {
            if (ViewFigure != null)
            {
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewFigure.Destroy();
            }

            if (EditFigure != null)
            {
                editCanvas.Children.Remove(EditCanvas);
                EditFigure.Destroy();
            }

            ExternalViewCanvas.Children.Remove(ViewCanvas);
            ExternalSensitiveCanvas.Children.Remove(SensitiveCanvas);
            ExternalEditCanvas.Children.Remove(EditCanvas);
            ExternalOverlayedInfoCanvas.Children.Remove(OverlayedInfoCanvas);
            ExternalExtraInfoCanvas.Children.Remove(ExtraInfoCanvas);
        }

        #region Edit Handles
        /// <summary>
        /// Creates the centre handle and the two radius handles, and wires each to its own
        /// drag-and-drop callbacks. The radius handles sit straight below the centre at Z - MinR
        /// and Z - MaxR. For example, with X=10, Z=5, MinR=2 and MaxR=6, the handles are at (10,3)
        /// and (10,-1). The X, Z, MinR and MaxR values of the copy must all be set, since their
        /// inner values are read directly.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO)
        {
            this.PointHandleList = new List<SlopeStabilityPointPointHandle>();

            // With no copy, no handles are created and PointHandleList stays empty.
            if (slopeStabilityAnalysisPropertyTO != null)
            {
                // Create Segment Handle
                Cursor segmentHandleDragAndDropCursor = Cursors.SizeAll;
                PointXZ pointXZSegment = new PointXZ(slopeStabilityAnalysisPropertyTO.X, slopeStabilityAnalysisPropertyTO.Z);
                SlopeStabilitySegmentHandle segmentHandle = new SlopeStabilitySegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, pointXZSegment, 10, 8, slopeStabilityAnalysisPropertyTO);

                this.SegmentHandle = segmentHandle;

                DragAndDrop segmentHandleDragAndDrop = new DragAndDrop();
                // The source object ties the copy to the handle so the start callback can get both
                // from the drag payload.
                segmentHandleDragAndDrop.Init(new SlopeStabilitySegmentSourceObject(slopeStabilityAnalysisPropertyTO, segmentHandle),
                                              segmentHandle.Shape,
                                              Canvas.Parent as Canvas,
                                              this.SegmentHandle_StartDragInit,
                                              this.SegmentHandle_DragOver,
                                              this.SegmentHandle_Drop,
                                              this.SegmentHandle_DragAndDropFinished,
                                              segmentHandleDragAndDropCursor);

                // Create radius min point handle
                Cursor pointMinRadiusHandleDragAndDropCursor = Cursors.SizeNS;
                PointXZ pointMinRadiusXZ = new PointXZ(slopeStabilityAnalysisPropertyTO.X.Value.Value,
                                                       slopeStabilityAnalysisPropertyTO.Z.Value.Value - slopeStabilityAnalysisPropertyTO.MinR.Value.Value);
                SlopeStabilityPointPointHandle pointMinRadiusHandle = new SlopeStabilityPointPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, pointMinRadiusXZ, slopeStabilityAnalysisPropertyTO);
                // Added first, so this handle is PointHandleList[0].
                PointHandleList.Add(pointMinRadiusHandle);

                DragAndDrop pointMinRadiusDragAndDrop = new DragAndDrop();
                pointMinRadiusDragAndDrop.Init(new SlopeStabilityPointSourceObject(slopeStabilityAnalysisPropertyTO, 0, pointMinRadiusHandle), 
                                               pointMinRadiusHandle.Shape, 
                                               Canvas.Parent as Canvas,
                                               this.PointHandleMinRadius_StartDragInit,
                                               this.PointHandleMinRadius_DragOver,
                                               this.PointHandleMinRadius_Drop,
                                               this.PointHandleMinRadius_DragAndDropFinished,
                                               pointMinRadiusHandleDragAndDropCursor);


                // Create radius max point handle
                Cursor pointMaxRadiusHandleDragAndDropCursor = Cursors.SizeNS;
                PointXZ pointMaxRadiusXZ = new PointXZ(slopeStabilityAnalysisPropertyTO.X.Value.Value,
                                                       slopeStabilityAnalysisPropertyTO.Z.Value.Value - slopeStabilityAnalysisPropertyTO.MaxR.Value.Value);
                SlopeStabilityPointPointHandle pointMaxRadiusHandle = new SlopeStabilityPointPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, pointMaxRadiusXZ, slopeStabilityAnalysisPropertyTO);
                // Added second, so this handle is PointHandleList[1].
                PointHandleList.Add(pointMaxRadiusHandle);

                DragAndDrop pointMaxRadiusDragAndDrop = new DragAndDrop();
                pointMaxRadiusDragAndDrop.Init(new SlopeStabilityPointSourceObject(slopeStabilityAnalysisPropertyTO, 0, pointMaxRadiusHandle), 
                                               pointMaxRadiusHandle.Shape, 
                                               Canvas.Parent as Canvas,
                                               this.PointHandleMaxRadius_StartDragInit,
                                               this.PointHandleMaxRadius_DragOver,
                                               this.PointHandleMaxRadius_Drop,
                                               this.PointHandleMaxRadius_DragAndDropFinished,
                                               pointMaxRadiusHandleDragAndDropCursor);

            }
        }

        /// <summary>
        /// Starts a centre drag with no bounds in X or Z, and switches the handle to its drag
        /// brush.
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.SlopeStabilitySegmentSourceObject = dragSourceObject as SlopeStabilitySegmentSourceObject;

            this.EditMinX = Double.MinValue;
            this.EditMaxX = Double.MaxValue;

            this.EditMinZ = Double.MinValue;
            this.EditMaxZ = Double.MaxValue;

            this.SlopeStabilitySegmentSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Starts a minimum-radius drag. X is pinned to the centre. Z may run from Z - MaxR up to
        /// Z, so MinR stays between 0 and MaxR. With Z=5 and MaxR=6 the allowed Z range is [-1, 5].
        /// </summary>
        public bool PointHandleMinRadius_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.SlopeStabilityPointSourceObjectMinRadius = dragSourceObject as SlopeStabilityPointSourceObject;

            this.EditMinX = this.SlopeStabilityPointSourceObjectMinRadius.SlopeStabilityAnalysisPropertyTO.X.Value.Value;
            this.EditMaxX = this.SlopeStabilityPointSourceObjectMinRadius.SlopeStabilityAnalysisPropertyTO.X.Value.Value;

            this.EditMaxZ = this.SlopeStabilityPointSourceObjectMinRadius.SlopeStabilityAnalysisPropertyTO.Z.Value.Value;
            this.EditMinZ = this.SlopeStabilityPointSourceObjectMinRadius.SlopeStabilityAnalysisPropertyTO.Z.Value.Value - this.SlopeStabilityPointSourceObjectMinRadius.SlopeStabilityAnalysisPropertyTO.MaxR.Value.Value;

            this.SlopeStabilityPointSourceObjectMinRadius.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Starts a maximum-radius drag. X is pinned to the centre. Z has no lower limit but can
        /// rise only to Z - MinR, so MaxR never drops below MinR.
        /// </summary>
        public bool PointHandleMaxRadius_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.SlopeStabilityPointSourceObjectMaxRadius = dragSourceObject as SlopeStabilityPointSourceObject;

            this.EditMinX = this.SlopeStabilityPointSourceObjectMaxRadius.SlopeStabilityAnalysisPropertyTO.X.Value.Value;
            this.EditMaxX = this.SlopeStabilityPointSourceObjectMaxRadius.SlopeStabilityAnalysisPropertyTO.X.Value.Value;

            this.EditMinZ = Double.MinValue;
            this.EditMaxZ = this.SlopeStabilityPointSourceObjectMaxRadius.SlopeStabilityAnalysisPropertyTO.Z.Value.Value - this.SlopeStabilityPointSourceObjectMaxRadius.SlopeStabilityAnalysisPropertyTO.MinR.Value.Value;

            this.SlopeStabilityPointSourceObjectMaxRadius.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Turns the mouse position into model coordinates, snaps and clamps it, then moves the
        /// centre of the copy to it. Both radius handles keep their offsets below the new centre,
        /// so the radii are unchanged.
        /// </summary>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            double px = e.GetPosition(this.EditCanvas).X;
            double py = e.GetPosition(this.EditCanvas).Y;

            double x = GeometryInfo.XStoXP(px);
            double z = GeometryInfo.YStoZP(py);

            // Holding Control alone skips snapping and allows free placement; any other modifier
            // state snaps to the grid.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                x = GeometryInfo.SnapX(x);
                z = GeometryInfo.SnapZ(z);
            }

            this.EditNewX = x;
            this.EditNewZ = z;

            // The centre drag's bounds are infinite, so this clamping has effect only when a
            // radius drag set finite limits.
            if (this.EditNewX < this.EditMinX)
            {
                this.EditNewX = this.EditMinX;
            }
            else if (this.EditNewX > this.EditMaxX)
            {
                this.EditNewX = this.EditMaxX;
            }

            if (this.EditNewZ > this.EditMaxZ)
            {
                this.EditNewZ = this.EditMaxZ;
            }
            else if (this.EditNewZ < this.EditMinZ)
            {
                this.EditNewZ = this.EditMinZ;
            }

            this.SlopeStabilitySegmentSourceObject.SlopeStabilityAnalysisPropertyTO.X.Value = this.EditNewX;
            this.SlopeStabilitySegmentSourceObject.SlopeStabilityAnalysisPropertyTO.Z.Value = this.EditNewZ;

            this.SlopeStabilitySegmentSourceObject.Handle.CenterP.X.Value = this.EditNewX;
            this.SlopeStabilitySegmentSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;

            // Both radius handles follow the centre: with the centre at (12,7) and MinR=2, MaxR=6,
            // they move to (12,5) and (12,1).
            this.PointHandleList[0].CenterP = new PointXZ(this.EditNewX, this.EditNewZ - this.SlopeStabilitySegmentSourceObject.SlopeStabilityAnalysisPropertyTO.MinR.Value.Value);
            this.PointHandleList[1].CenterP = new PointXZ(this.EditNewX, this.EditNewZ - this.SlopeStabilitySegmentSourceObject.SlopeStabilityAnalysisPropertyTO.MaxR.Value.Value);

            // Redraws the edit figure and handles from the updated copy; this happens on each
            // drag-over event.
            this.Recalculate();

            return true;
        }

        /// <summary>
        /// Same mapping and clamping as the centre drag, then the new radius is the centre Z minus
        /// the handle Z. With Z=5 and the handle dropped to 0, MinR becomes 5. A handle dragged
        /// above Z stops at Z, giving MinR 0.
        /// </summary>
        public bool PointHandleMinRadius_DragOver(object sender, DragEventArgs e)
        {
            double px = e.GetPosition(this.EditCanvas).X;
            double py = e.GetPosition(this.EditCanvas).Y;

            double x = GeometryInfo.XStoXP(px);
            double z = GeometryInfo.YStoZP(py);

            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                x = GeometryInfo.SnapX(x);
                z = GeometryInfo.SnapZ(z);
            }

            this.EditNewX = x;
            this.EditNewZ = z;

            if (this.EditNewX < this.EditMinX)
            {
                this.EditNewX = this.EditMinX;
            }
            else if (this.EditNewX > this.EditMaxX)
            {
                this.EditNewX = this.EditMaxX;
            }

            if (this.EditNewZ > this.EditMaxZ)
            {
                this.EditNewZ = this.EditMaxZ;
            }
            else if (this.EditNewZ < this.EditMinZ)
            {
                this.EditNewZ = this.EditMinZ;
            }

            // The radius is taken from the clamped Z, so it stays within the bounds set when the
            // drag started.
            this.SlopeStabilityPointSourceObjectMinRadius.SlopeStabilityAnalysisPropertyTO.MinR.Value = this.SlopeStabilityPointSourceObjectMinRadius.SlopeStabilityAnalysisPropertyTO.Z.Value.Value - this.EditNewZ;

            this.SlopeStabilityPointSourceObjectMinRadius.Handle.CenterP.X.Value = this.EditNewX;
            this.SlopeStabilityPointSourceObjectMinRadius.Handle.CenterP.Z.Value = this.EditNewZ;

            this.Recalculate();

            return true;
        }

        /// <summary>
        /// Sets MaxR as the centre Z minus the handle Z. With Z=5, MinR=2 and the handle dragged to
        /// 4, the Z is clamped to 3, so MaxR becomes 2, equal to MinR.
        /// </summary>
        public bool PointHandleMaxRadius_DragOver(object sender, DragEventArgs e)
        {
            double px = e.GetPosition(this.EditCanvas).X;
            double py = e.GetPosition(this.EditCanvas).Y;

            double x = GeometryInfo.XStoXP(px);
            double z = GeometryInfo.YStoZP(py);

            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                x = GeometryInfo.SnapX(x);
                z = GeometryInfo.SnapZ(z);
            }

            this.EditNewX = x;
            this.EditNewZ = z;

            if (this.EditNewX < this.EditMinX)
            {
                this.EditNewX = this.EditMinX;
            }
            else if (this.EditNewX > this.EditMaxX)
            {
                this.EditNewX = this.EditMaxX;
            }

            if (this.EditNewZ > this.EditMaxZ)
            {
                this.EditNewZ = this.EditMaxZ;
            }
            else if (this.EditNewZ < this.EditMinZ)
            {
                this.EditNewZ = this.EditMinZ;
            }

            this.SlopeStabilityPointSourceObjectMaxRadius.SlopeStabilityAnalysisPropertyTO.MaxR.Value = this.SlopeStabilityPointSourceObjectMaxRadius.SlopeStabilityAnalysisPropertyTO.Z.Value.Value - this.EditNewZ;

            this.SlopeStabilityPointSourceObjectMaxRadius.Handle.CenterP.X.Value = this.EditNewX;
            this.SlopeStabilityPointSourceObjectMaxRadius.Handle.CenterP.Z.Value = this.EditNewZ;

            this.Recalculate();

            return true;
        }

        /// <summary>
        /// On drop, the edited copy is passed to the command manager as a modify action. Until
        /// then, the stage's own property and the view figure are untouched.
        /// </summary>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(this.SlopeStabilitySegmentSourceObject.SlopeStabilityAnalysisPropertyTO));

            return true;
        }

        public bool PointHandleMinRadius_Drop(object sender, DragEventArgs e)
        {
            CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(this.SlopeStabilityPointSourceObjectMinRadius.SlopeStabilityAnalysisPropertyTO));

            return true;
        }

        public bool PointHandleMaxRadius_Drop(object sender, DragEventArgs e)
        {
            CommandManager.RegisterActionRequest(new ModifySlopeStabilityAnalysisPropertyTOAction(this.SlopeStabilityPointSourceObjectMaxRadius.SlopeStabilityAnalysisPropertyTO));

            return true;
        }

        /// <summary>
        /// Runs when the drag ends, and restores the handle's normal brush and redraws.
        /// </summary>
        public bool SegmentHandle_DragAndDropFinished()
        {
            this.SlopeStabilitySegmentSourceObject.Handle.SetNormalBrush();
            this.Recalculate();

            return true;
        }

        public bool PointHandleMinRadius_DragAndDropFinished()
        {
            this.SlopeStabilityPointSourceObjectMinRadius.Handle.SetNormalBrush();
            this.Recalculate();

            return true;
        }

        public bool PointHandleMaxRadius_DragAndDropFinished()
        {
            this.SlopeStabilityPointSourceObjectMaxRadius.Handle.SetNormalBrush();
            this.Recalculate();

            return true;
        }

        #endregion

    }

    /// <summary>
    /// Drag payload for a radius handle, carrying the shared copy and the handle being dragged.
    /// </summary>
    public class SlopeStabilityPointSourceObject
    {
        public SlopeStabilityPointSourceObject(SlopeStabilityAnalysisPropertyTO slopeStabilityTO, int pointIndex, BasePointHandle handle)
        {
            SlopeStabilityAnalysisPropertyTO = slopeStabilityTO;
            PointIndex = pointIndex;
            Handle = handle;
        }

        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }

        /// <summary>
        /// Stored for callers; both radius handles in this file are created with 0.
        /// </summary>
        public int PointIndex { get; set; }

        public BasePointHandle Handle { get; set; }

    }

    /// <summary>
    /// Drag payload for the centre handle, carrying the shared copy and the centre handle.
    /// </summary>
    public class SlopeStabilitySegmentSourceObject
    {
        public SlopeStabilitySegmentSourceObject(SlopeStabilityAnalysisPropertyTO slopeStabilityAnalysisPropertyTO, SlopeStabilitySegmentHandle handle)
        {
            SlopeStabilityAnalysisPropertyTO = slopeStabilityAnalysisPropertyTO;
            Handle = handle;
        }

        public SlopeStabilityAnalysisPropertyTO SlopeStabilityAnalysisPropertyTO { get; set; }

        public SlopeStabilitySegmentHandle Handle { get; set; }
    }

}
