/*
 * Draws a raker in two modes and lets the user edit it by dragging. A read-only figure is drawn
 * from the Raker model into a view canvas and a sensitive canvas. An edit figure is drawn from a
 * RakerTO into an edit canvas, and when the raker has a length, three drag handles are drawn there
 * too: start point, end point and middle. Recalculate shows either the view set or the edit set,
 * depending on whether the view figure is selected. Each drag runs StartDragInit, which fixes
 * clamping bounds in the Edit* fields; then DragOver, which rewrites the RakerTO and moves the
 * handles; then Drop, which submits the TO as a ModifyRakerTOAction; then DragAndDropFinished.
 * Raker geometry is a start point (X, Z) plus Length and Angle, and the end lies at the start
 * minus Length times (cos, sin) of the angle.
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
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommandManager = ParatiePlus.Command.CommandManager;
using Environment = ParatiePlusModel.Model.Environment;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// This class is the drawing object of the raker
    /// </summary>
    public class RakerDO : Canvas
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(RakerDO));
        private GeometryInfo GeometryInfo;
        /// <summary>
        /// External view canvas; its Parent is the container every handle's DragAndDrop tracks, so
        /// this field must be set before CreateEditHandler runs.
        /// </summary>
        private Canvas Canvas;
        private Raker Raker;
        /// <summary>
        /// Editable transfer object built from Raker; the edit figure, the extra info figure and
        /// all handles read it, and the drag callbacks write to it.
        /// </summary>
        private RakerTO RakerTO;
        /// <summary>
        /// Draws the model; EditRakerFigure draws the TO, and Recalculate keeps only one of the two
        /// visible.
        /// </summary>
        private RakerFigure ViewRakerFigure;
        private RakerFigure EditRakerFigure;
        /// <summary>
        /// Null unless the constructor was called with active set to true.
        /// </summary>
        private RakerExtraInfoFigure ExtraInfoRakerFigure;
        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;
        private Canvas ExtraInfoCanvas;
        /// <summary>
        /// Index 0 is the start-point handle and index 1 the end-point handle; the list is empty
        /// when the raker has no length, and the drag code reads both indices.
        /// </summary>
        private List<RakerPointHandle> PointHandleList;
        /// <summary>
        /// Handle at the raker middle; null when the raker has no length.
        /// </summary>
        private RakerSegmentHandle SegmentHandle;
        /// <summary>
        /// Source of the point drag in progress, set by PointHandle_StartDragInit and read by the
        /// later point callbacks.
        /// </summary>
        private RakerPointSourceObject RakerPointSourceObject;
        /// <summary>
        /// Source of the middle-handle drag in progress, set by SegmentHandle_StartDragInit and
        /// read by the later segment callbacks.
        /// </summary>
        private RakerSegmentSourceObject RakerSegmentSourceObject;
        /// <summary>
        /// Clamping bounds in model coordinates, set at drag start and applied on each DragOver.
        /// </summary>
        private double EditMinX;
        private double EditMaxX;
        /// <summary>
        /// Last clamped, and possibly snapped, position computed by a DragOver call.
        /// </summary>
        private double EditNewX;
        private double EditNewZ;
        private double EditMinZ;
        private double EditMaxZ;
        /// <summary>
        /// Mouse Z and middle-point Z captured when a segment drag starts.
        /// </summary>
        private double EditStartMouseZ;
        private double EditStartPointZ;

        /// <summary>
        /// RakerDO constructor
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="externalViewCanvas"></param>
        /// <param name="externalSensitiveCanvas"></param>
        /// <param name="externalEditCanvas"></param>
        /// <param name="externalOverlayedInfoCanvas"></param>
        /// <param name="externalExtraInfoCanvas"></param>
        /// <param name="raker"></param>
        /// <param name="active"></param>
        public RakerDO(GeometryInfo geometryInfo, Canvas externalViewCanvas, Canvas externalSensitiveCanvas, Canvas externalEditCanvas, Canvas externalOverlayedInfoCanvas, Canvas externalExtraInfoCanvas, Raker raker, bool active)
        {
            GeometryInfo = geometryInfo;
            Canvas = externalViewCanvas;
            Raker = raker;

            // Private child canvases, one per layer, so this raker's shapes can be shown, hidden
            // and removed as a group inside the shared layer canvases.
            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas();
            OverlayedInfoCanvas = new Canvas();
            ExtraInfoCanvas = new Canvas();

            RakerTO = RakerTO.CreateTO(Raker);

            //Creo l'oggetto ExtraInfoRakerFigure se richiesto dal flag "active"
            if (active)
            {
                // The extra info figure is drawn from the TO, not from the model.
                ExtraInfoRakerFigure = new RakerExtraInfoFigure(GeometryInfo, ExtraInfoCanvas, this, RakerTO, active);
            }
            // Both figures receive this object and the same extra info figure, which may be null.
            ViewRakerFigure = new RakerFigure(GeometryInfo, ViewCanvas, SensitiveCanvas, this, Raker, active, ExtraInfoRakerFigure);
            // The edit figure uses EditCanvas as both its drawing canvas and its sensitive canvas.
            EditRakerFigure = new RakerFigure(GeometryInfo, EditCanvas, EditCanvas, this, RakerTO, active, ExtraInfoRakerFigure);

            //Creo gli handler di edit
            CreateEditHandler(GeometryInfo, EditCanvas, OverlayedInfoCanvas, RakerTO);

            // The private layers are attached to the shared ones only after all figures and
            // handles have been created in them.
            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);
            externalExtraInfoCanvas.Children.Add(ExtraInfoCanvas);

            ViewRakerFigure.CheckSelected();
            EditRakerFigure.CheckSelected();
        }

        /// <summary>
        /// Create edit handlers
        /// </summary>
        /// <param name="geometryInfo"></param>
        /// <param name="canvas"></param>
        /// <param name="overlayedInfoCanvas"></param>
        /// <param name="rakerTO"></param>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, RakerTO rakerTO)
        {
            PointHandleList = new List<RakerPointHandle>();

            // Handles need the end and middle points, which GetEndPoint and GetMiddlePoint compute
            // from Length, so none are made when Length or its value is missing; the list then
            // stays empty and SegmentHandle stays null.
            if (rakerTO != null && rakerTO.Length != null && rakerTO.Length.Value.HasValue)
            {
                // Crea la maniglia sul punto iniziale
                Cursor handleCursor = Cursors.SizeNS;
                // The start handle moves only vertically (SizeNS), matching
                // PointHandle_StartDragInit, which pins its X.
                PointXZ startPointModel = new PointXZ(rakerTO.X, rakerTO.Z);
                RakerPointHandle pointHandle = new RakerPointHandle(geometryInfo, canvas, overlayedInfoCanvas, false, startPointModel, rakerTO);
                PointHandleList.Add(pointHandle);
                DragAndDrop pointDragAndDrop = new DragAndDrop();
                // Point index 0 tells the shared point callbacks that the start point is being
                // dragged.
                RakerPointSourceObject rakerPointSourceObject = new RakerPointSourceObject(rakerTO, 0, pointHandle);
                // Drags are tracked over the parent of the external view canvas, and the same four
                // callbacks serve both point handles.
                pointDragAndDrop.Init(rakerPointSourceObject,
                    pointHandle.Shape,
                    Canvas.Parent as Canvas,
                    PointHandle_StartDragInit,
                    PointHandle_DragOver,
                    PointHandle_Drop,
                    PointHandle_DragAndDropFinished,
                    handleCursor
                );

                // Crea la maniglia sul punto finale
                handleCursor = Cursors.SizeAll;
                // The end handle can move in both X and Z (SizeAll).
                PointXZ endPointModel = GetEndPoint(rakerTO);
                pointHandle = new RakerPointHandle(geometryInfo, canvas, overlayedInfoCanvas, true, endPointModel, rakerTO);
                PointHandleList.Add(pointHandle);
                DragAndDrop endPointDragAndDrop = new DragAndDrop();
                // Point index 1 marks the end point for the shared callbacks.
                rakerPointSourceObject = new RakerPointSourceObject(rakerTO, 1, pointHandle);
                endPointDragAndDrop.Init(rakerPointSourceObject,
                    pointHandle.Shape,
                    Canvas.Parent as Canvas,
                    PointHandle_StartDragInit,
                    PointHandle_DragOver,
                    PointHandle_Drop,
                    PointHandle_DragAndDropFinished,
                    handleCursor
                );

                // Crea la maniglia sul punto centrale
                PointXZ middlePointP = GetMiddlePoint(rakerTO);
                SegmentHandle = new RakerSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, middlePointP, 10, 8, rakerTO);
                DragAndDrop middlePointDragAndDrop = new DragAndDrop();
                RakerSegmentSourceObject rakerSegmentSourceObject = new RakerSegmentSourceObject(rakerTO, SegmentHandle);
                // The middle handle moves the whole raker vertically, hence the SizeNS cursor.
                middlePointDragAndDrop.Init(rakerSegmentSourceObject,
                    SegmentHandle.Shape,
                    Canvas.Parent as Canvas,
                    SegmentHandle_StartDragInit,
                    SegmentHandle_DragOver,
                    SegmentHandle_Drop,
                    SegmentHandle_DragAndDropFinished,
                    Cursors.SizeNS
                );
            }
        }

        /// <summary>
        /// Recalculate raker
        /// </summary>
        public void Recalculate()
        {
            //Ricalcolo le info
            if (ExtraInfoRakerFigure != null)
            {
                // The extra info is redrawn in both modes.
                ExtraInfoRakerFigure.Recalculate();
            }

            // When not selected, the model figure and its hit-test canvas are shown and the edit
            // layer with its handles is hidden; when selected, the reverse, and the handles are
            // redrawn from their CenterP values.
            if (true != ViewRakerFigure.Selected)
            {
                ViewCanvas.Visibility = Visibility.Visible;
                SensitiveCanvas.Visibility = Visibility.Visible;
                EditCanvas.Visibility = Visibility.Collapsed;

                if (ViewRakerFigure != null)
                {
                    ViewRakerFigure.Recalculate();
                }

            }
            else
            {
                ViewCanvas.Visibility = Visibility.Collapsed;
                SensitiveCanvas.Visibility = Visibility.Collapsed;
                EditCanvas.Visibility = Visibility.Visible;
                if (EditRakerFigure != null)
                {
                    EditRakerFigure.Recalculate();
                }

                if (PointHandleList != null)
                {
                    foreach (RakerPointHandle pointHandle in PointHandleList)
                    {
                        pointHandle.Recalculate();
                    }
                }
                if (SegmentHandle != null)
                {
                    SegmentHandle.Recalculate();
                }
            }
        }

        /// <summary>
        /// Destoy raker
        /// </summary>
        /// <param name="sensitiveCanvas"></param>
        public void Destroy(Canvas sensitiveCanvas)
        {
            if (ViewRakerFigure != null)
            {
                // Only the private sensitive canvas is detached from the given canvas, and only
                // when a view figure exists; the figures clean up through their own Destroy.
                sensitiveCanvas.Children.Remove(SensitiveCanvas);
                ViewRakerFigure.Destroy();
            }
            if (EditRakerFigure != null)
            {
                EditRakerFigure.Destroy();
            }
            if (ExtraInfoRakerFigure != null)
            {
                ExtraInfoRakerFigure.Destroy();
            }
        }

        /// <summary>
        /// Gestione start drag and drop variazione quote punti
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            // Remembers the drag source for DragOver, Drop and DragAndDropFinished.
            RakerPointSourceObject = dragSourceObject as RakerPointSourceObject;
            if (0 == RakerPointSourceObject.PointIndex)
            {
                // Start point: X is pinned by making both X bounds its current X, and Z may range
                // over the wall extension from the model service, with Item1 as the lower bound
                // and Item2 as the upper.
                EditMinX = EditMaxX = RakerPointSourceObject.RakerTO.X.Value.Value;
                Tuple<PhysicalLength, PhysicalLength> heights = ServiceLocator.MainModelService.GetWallExtension(RakerPointSourceObject.RakerTO.Wall);
                EditMinZ = heights.Item1.Value.Value;
                EditMaxZ = heights.Item2.Value.Value;
            }
            else
            {
                // End point: the X bounds and lower Z bound come from the design section found by
                // the raker Id, and the upper Z bound is the start Z, so the end never rises above
                // the start, which the Acos in DragOver depends on.
                EditMinX = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(RakerPointSourceObject.RakerTO.Id).XMin.Value.Value;
                EditMaxX = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(RakerPointSourceObject.RakerTO.Id).XMax.Value.Value;
                EditMinZ = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(RakerPointSourceObject.RakerTO.Id).ZMin.Value.Value;
                EditMaxZ = RakerPointSourceObject.RakerTO.Z.Value.Value;
            }

            // Highlights the handle until DragAndDropFinished restores it.
            RakerPointSourceObject.Handle.SetDragBrush();

            return true;
        }


        /// <summary>
        /// Handle drag event over
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandle_DragOver(object sender, DragEventArgs e)
        {
            // Mouse position on the edit canvas in screen units, converted to model coordinates
            // below.
            Point p = e.GetPosition(EditCanvas);
            double newX = p.X;
            double newY = p.Y;

            // get x and z coord
            double newXp = GeometryInfo.XStoXP(newX);
            double newZp = GeometryInfo.YStoZP(newY);

            // perform snap if specific control key is not pressed
            if (ModifierKeys.Control != Keyboard.Modifiers)
            {
                // Snapping is skipped only when Control is the sole modifier held; Control
                // together with Shift still snaps.
                newXp = GeometryInfo.SnapX(newXp);
                newZp = GeometryInfo.SnapZ(newZp);
            }

            EditNewX = newXp;
            EditNewZ = newZp;

            // check limits
            if (EditNewX < EditMinX)
            {
                // X and Z are clamped separately to the bounds from StartDragInit; for the start
                // handle EditMinX equals EditMaxX, so X always returns to its original value.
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

            // startPoint is built from the TO's current X and Z, and endPoint from its current
            // Length and Angle.
            PointXZ startPoint = new PointXZ(RakerPointSourceObject.RakerTO.X, RakerPointSourceObject.RakerTO.Z);
            PointXZ endPoint = GetEndPoint(RakerPointSourceObject.RakerTO);

            // modify raker to, handle and figure start and length
            if (0 == RakerPointSourceObject.PointIndex)
            {
                // Start drag writes only the start Z and leaves Length and Angle alone, so the end
                // handle is shifted vertically with it; e.g. end Z -5, startPoint Z -2 and new Z
                // -3 give an end handle Z of -6.
                RakerPointSourceObject.RakerTO.Z.Value = EditNewZ;
                PointHandleList[1].CenterP.Z = new PhysicalLength(endPoint.Z.Value.Value - (startPoint.Z.Value.Value - EditNewZ));
            }
            else
            {
                // An end drag changes the TO only for a raker with positive length.
                if (RakerPointSourceObject.RakerTO.Length.Value.Value > 0)
                {
                    // compute new position
                    PointXZ newPositionP = new PointXZ(EditNewX, EditNewZ);
                    // compute length between handles
                    double dist = GeometryUtil.PointXZDistance(startPoint, newPositionP);
                    // dist is 0 when zoom is very close
                    if (dist > 0)
                    {
                        // The new end sets Length to the start-to-end distance and Angle to
                        // Acos((startX - endX) / distance) in the current angle unit; e.g. start
                        // (0, 0) and end (-3, -4) give Length 5 and Acos(0.6), about 53.13
                        // degrees, which GetEndPoint maps back to (-3, -4). Acos returns only 0 to
                        // 180 degrees, which covers ends at or below the start, the range
                        // StartDragInit allows.
                        RakerPointSourceObject.RakerTO.Length = new PhysicalLength(dist);
                        RakerPointSourceObject.RakerTO.Angle = new PhysicalAngle(UomSystem.ConvertAngleFromRadian(Math.Acos((startPoint.X.Value.Value - EditNewX) / dist), Environment.CurrentUomSystem));
                    }
                    else
                    {
                        // When the end lands on the start, the raker keeps its old geometry and
                        // the handle goes back to the current end point.
                        EditNewX = GetEndPoint(RakerPointSourceObject.RakerTO).X.Value.Value;
                        EditNewZ = GetEndPoint(RakerPointSourceObject.RakerTO).Z.Value.Value;
                    }
                }
            }
            if (0 == RakerPointSourceObject.PointIndex)
            {
                // The dragged handle follows the clamped position; for the start handle this X is
                // its pinned original value.
                RakerPointSourceObject.Handle.CenterP.X.Value = EditNewX;
            }
            else
            {
                RakerPointSourceObject.Handle.CenterP.X.Value = EditNewX;
            }
            RakerPointSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            // The middle handle is recomputed from the updated TO.
            PointXZ middlePoint = GetMiddlePoint(RakerPointSourceObject.RakerTO);
            SegmentHandle.CenterP = middlePoint;

            // Redraws the edit figure and all handles with the new values.
            Recalculate();

            return true;
        }

        /// <summary>
        /// Drop modifica punti
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool PointHandle_Drop(object sender, DragEventArgs e)
        {
            // The drag has changed RakerTO and the handles; here the TO and a
            // StageRakerDependentDataTO built from it are passed to the command manager as a
            // ModifyRakerTOAction.
            StageRakerDependentDataTO afterTO = StageRakerDependentDataTO.CreateTO(RakerPointSourceObject.RakerTO);
            CommandManager.RegisterActionRequest(new ModifyRakerTOAction(RakerPointSourceObject.RakerTO, afterTO));
            return true;
        }

        /// <summary>
        /// End drag and drop variazione quote punti
        /// </summary>
        /// <returns></returns>
        public bool PointHandle_DragAndDropFinished()
        {
            // Restores the normal handle look and redraws once more.
            RakerPointSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        /// <summary>
        /// Gestione start drag and drop traslazione di Z
        /// </summary>
        /// <param name="dragSourceObject"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            RakerSegmentSourceObject = dragSourceObject as RakerSegmentSourceObject;

            // Mouse Z and middle Z are recorded at drag start.
            EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(EditCanvas).Y);
            PointXZ middlePoint = GetMiddlePoint(RakerSegmentSourceObject.RakerTO);
            EditStartPointZ = middlePoint.Z.Value.Value;
            // The middle's Z range is the wall extension shifted by the start-to-middle drop,
            // which keeps the start Z within the wall; e.g. start Z -2, middle Z -3 and a wall
            // from -10 to 0 give minZ 8 and maxZ -2, so EditMinZ is -11 and EditMaxZ is -1.
            Tuple<PhysicalLength, PhysicalLength> heights = ServiceLocator.MainModelService.GetWallExtension(RakerSegmentSourceObject.RakerTO.Wall);
            double minW = heights.Item1.Value.Value;
            double maxW = heights.Item2.Value.Value;
            double minZ = RakerSegmentSourceObject.RakerTO.Z.Value.Value - minW;
            double maxZ = RakerSegmentSourceObject.RakerTO.Z.Value.Value - maxW;
            middlePoint = GetMiddlePoint(RakerSegmentSourceObject.RakerTO);

            EditMinZ = EditStartPointZ - minZ;
            EditMaxZ = EditStartPointZ - maxZ;

            RakerSegmentSourceObject.Handle.SetDragBrush();

            return true;
        }

        /// <summary>
        /// Handle drag event over
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            Point p = e.GetPosition(EditCanvas);

            // Only the vertical mouse position is used; X is ignored.
            double newZp = GeometryInfo.YStoZP(p.Y);

            // perform snap if specific control key is not pressed
            if (ModifierKeys.Control != Keyboard.Modifiers)
            {
                newZp = GeometryInfo.SnapZ(newZp);
            }

            EditNewZ = newZp;

            // Clamped to the range set in SegmentHandle_StartDragInit.
            if (EditNewZ > EditMaxZ)
            {
                EditNewZ = EditMaxZ;
            }
            else if (EditNewZ < EditMinZ)
            {
                EditNewZ = EditMinZ;
            }

            PointXZ startPoint = GetMiddlePoint(RakerSegmentSourceObject.RakerTO);
            // deltaZ is the current start-minus-middle offset, which a vertical move keeps; e.g.
            // start -2, middle -3 and new middle -5 give a new start of -4.
            double deltaZ = RakerSegmentSourceObject.RakerTO.Z.Value.Value - startPoint.Z.Value.Value;



            // set raker points
            RakerSegmentSourceObject.RakerTO.Z = new PhysicalLength(EditNewZ + deltaZ);

            // set new position of handles
            PointHandleList[0].CenterP.Z = new PhysicalLength(EditNewZ + PointHandleList[0].CenterP.Z.Value.Value
                    - startPoint.Z.Value.Value);
            // Both point handles move by the same amount as the middle, the new Z minus the old
            // middle Z; indices 0 and 1 exist whenever the segment handle exists, since
            // CreateEditHandler makes all three together.
            PointHandleList[1].CenterP.Z = new PhysicalLength(EditNewZ + PointHandleList[1].CenterP.Z.Value.Value
                                        - startPoint.Z.Value.Value);
            RakerSegmentSourceObject.Handle.CenterP.Z.Value = EditNewZ;
            SegmentHandle.CenterP.Z.Value = EditNewZ;

            Recalculate();

            return true;
        }

        /// <summary>
        /// Drop modifica punti
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            // Submits the moved TO the same way PointHandle_Drop does.
            StageRakerDependentDataTO afterTO = StageRakerDependentDataTO.CreateTO(RakerSegmentSourceObject.RakerTO);
            CommandManager.RegisterActionRequest(new ModifyRakerTOAction(RakerSegmentSourceObject.RakerTO, afterTO));
            return true;
        }

        /// <summary>
        /// End drag and drop variazione quote punti
        /// </summary>
        /// <returns></returns>
        public bool SegmentHandle_DragAndDropFinished()
        {
            // Restores the normal handle look and redraws once more.
            RakerSegmentSourceObject.Handle.SetNormalBrush();
            Recalculate();
            return true;
        }

        /// <summary>
        /// Get middle point
        /// </summary>
        /// <param name="raker"></param>
        /// <returns></returns>
        public static PointXZ GetMiddlePoint(Raker raker)
        {
            // Length must have a value; the angle is read in the current unit system and converted
            // to radians. The middle lies half the length from the start along minus (cos, sin);
            // e.g. Length 4 at 90 degrees gives (X, Z - 2).
            double length = raker.Length.Value.Value;
            double angleRad = UomSystem.ConvertAngleToRadian(raker.Angle, Environment.CurrentUomSystem);
            return new PointXZ(raker.X.Value.Value - length * Math.Cos(angleRad) * 0.5, raker.Z.Value.Value - length * Math.Sin(angleRad) * 0.5);
        }


        /// <summary>
        /// Get end point
        /// </summary>
        /// <param name="raker"></param>
        /// <returns></returns>
        public static PointXZ GetEndPoint(Raker raker)
        {
            // Same direction as GetMiddlePoint at full length: at angle 0 the end lies Length
            // units toward smaller X, and at 90 degrees it lies Length units below the start.
            double length = raker.Length.Value.Value;
            double angleRad = UomSystem.ConvertAngleToRadian(raker.Angle, Environment.CurrentUomSystem);
            return new PointXZ(raker.X.Value.Value - length * Math.Cos(angleRad), raker.Z.Value.Value - length * Math.Sin(angleRad));
        }
    }
}
