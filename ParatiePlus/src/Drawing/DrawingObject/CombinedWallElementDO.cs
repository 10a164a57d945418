/*
 * Draws one combined wall element in two forms: a view figure taken from the model object, and an
 * edit figure taken from an editable transfer-object copy. Each form sits on its own child canvas,
 * and those canvases are hosted in layer canvases supplied from outside. Recalculate shows the
 * view canvas while the view figure is unselected, and switches to the edit canvas with two
 * vertical resize handles once it is selected. The drag handlers share the Edit* fields and the
 * current source object, and they are written for the sequence StartDragInit, DragOver, Drop,
 * DragAndDropFinished. A drop registers a modify action with the command manager; a drag with no
 * drop is rolled back to the level saved at its start.
 */
using log4net;
using log4net.Core;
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
using System.Windows.Shapes;
using CommandManager = ParatiePlus.Command.CommandManager;

namespace ParatiePlus.Drawing.DrawingObject
{
    /// <summary>
    /// Draws nothing itself; everything it shows lives in the four private child canvases that the
    /// constructor attaches to the external layers.
    /// </summary>
    public class CombinedWallElementDO : Canvas
    {
        private GeometryInfo GeometryInfo;
        /// <summary>
        /// The external view canvas; only its Parent is used, as the area over which handle
        /// drag-and-drop runs.
        /// </summary>
        private Canvas Canvas;

        private CombinedWallElement CombinedWallElement;
        private Wall Wall;
        private DesignSection DesignSection;
        /// <summary>
        /// Editable copy of CombinedWallElement. Drags change only this copy and the edit figure;
        /// the model object is not written here, only passed on through the action registered on
        /// drop.
        /// </summary>
        private CombinedWallElementTO CombinedWallElementTO;

        private CombinedWallElementFigure ViewCombinedWallElementFigure;
        private CombinedWallElementFigure EditCombinedWallElementFigure;

        private Canvas ViewCanvas;
        private Canvas SensitiveCanvas;
        private Canvas EditCanvas;
        private Canvas OverlayedInfoCanvas;

        /// <summary>
        /// Index 0 is the top handle at Z and index 1 the bottom handle at ZMin, matching the
        /// SegmentIndex given to each drag source object.
        /// </summary>
        private List<CombinedWallElementSegmentHandle> SegmentHandleList;
        private CombinedWallElementSegmentSourceObject CombinedWallElementSegmentSourceObject;

        /// <summary>
        /// Drag state shared by the handlers: the clamped current Z, the allowed Z range of the
        /// handle being dragged, and the level to restore if the drag ends without a drop.
        /// </summary>
        private double EditNewZ;
        private double EditMinZ;
        private double EditMaxZ;
        private double EditStartMouseZ;
        private double EditStartPointZ;
        private double EditStartLevelZ;
        /// <summary>
        /// Cleared at drag start and set by SegmentHandle_Drop; if it is still false in
        /// DragAndDropFinished, the edit is undone.
        /// </summary>
        private bool EditDropped;

        public CombinedWallElementDO(GeometryInfo geometryInfo, 
                                     Canvas externalViewCanvas, 
                                     Canvas externalSensitiveCanvas, 
                                     Canvas externalEditCanvas,
                                     Canvas externalOverlayedInfoCanvas,
                                     CombinedWallElement combinedWallElement, 
                                     bool active)
        {
            this.GeometryInfo = geometryInfo;
            this.Canvas = externalViewCanvas;

            this.CombinedWallElement = combinedWallElement;
            this.Wall = combinedWallElement.Wall;
            // The design section supplies the outer ZMin and ZMax limits used when dragging the
            // handles.
            this.DesignSection = ServiceLocator.MainModelService.GetDesignSectionByStructuralElementId(combinedWallElement.Id);

            ViewCanvas = new Canvas();
            SensitiveCanvas = new Canvas();
            EditCanvas = new Canvas() ;
            OverlayedInfoCanvas = new Canvas();

            CombinedWallElementTO = CombinedWallElementTO.CreateTO(CombinedWallElement);

            ViewCombinedWallElementFigure = new CombinedWallElementFigure(this.GeometryInfo, 
                                                                    this.ViewCanvas, 
                                                                    this.SensitiveCanvas, 
                                                                    this, 
                                                                    this.CombinedWallElement,
                                                                    active);
            // The edit canvas is passed as both the drawing canvas and the sensitive canvas, so
            // the edit figure has no separate hit layer.
            EditCombinedWallElementFigure = new CombinedWallElementFigure(this.GeometryInfo,
                                                                    this.EditCanvas, 
                                                                    this.EditCanvas, 
                                                                    this, 
                                                                    this.CombinedWallElementTO, 
                                                                    active);

            // Must run after Wall and Canvas are assigned, because the handles are placed at the
            // wall X and drag over Canvas.Parent.
            CreateEditHandler(this.GeometryInfo, this.EditCanvas, this.OverlayedInfoCanvas, CombinedWallElementTO);

            // The private canvases only appear once they are attached to the external layers;
            // after that, Recalculate toggles the visibility of ViewCanvas and EditCanvas.
            externalViewCanvas.Children.Add(ViewCanvas);
            externalSensitiveCanvas.Children.Add(SensitiveCanvas);
            externalEditCanvas.Children.Add(EditCanvas);
            externalOverlayedInfoCanvas.Children.Add(OverlayedInfoCanvas);

            ViewCombinedWallElementFigure.CheckSelected();
            EditCombinedWallElementFigure.CheckSelected();
        }
        /// <summary>
        /// Builds the top and bottom resize handles on the edit canvas and wires each one to a
        /// DragAndDrop that calls the four SegmentHandle_ methods. With a null transfer object the
        /// handle list stays empty.
        /// </summary>
        private void CreateEditHandler(GeometryInfo geometryInfo, Canvas canvas, Canvas overlayedInfoCanvas, CombinedWallElementTO combinedWallElementTO)
        {
            this.SegmentHandleList = new List<CombinedWallElementSegmentHandle>();

            if (combinedWallElementTO is not null)
            {
                Cursor cursor = Cursors.SizeNS;

                // The top handle is placed at the wall X and the element's top level Z.
                PointXZ topP = new PointXZ(this.Wall.X, combinedWallElementTO.Z);
                CombinedWallElementSegmentHandle topHandle = new CombinedWallElementSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, topP, 10.0, 8.0, combinedWallElementTO);
                this.SegmentHandleList.Add(topHandle);

                DragAndDrop topDragAndDrop = new DragAndDrop();
                // SegmentIndex 0 tells the handlers that this source moves Z; the handle's Shape
                // is the element the user drags.
                topDragAndDrop.Init(new CombinedWallElementSegmentSourceObject(combinedWallElementTO, 0, topHandle), topHandle.Shape,
                                    (Canvas.Parent as Canvas), SegmentHandle_StartDragInit, SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, cursor);



                PointXZ bottomP = new PointXZ(this.Wall.X, combinedWallElementTO.ZMin);
                CombinedWallElementSegmentHandle bottomHandle = new CombinedWallElementSegmentHandle(geometryInfo, canvas, overlayedInfoCanvas, bottomP, 10.0, 8.0, combinedWallElementTO);
                this.SegmentHandleList.Add(bottomHandle);

                DragAndDrop bottomDragAndDrop = new DragAndDrop();
                // SegmentIndex 1 makes the handlers move ZMin instead of Z.
                bottomDragAndDrop.Init(new CombinedWallElementSegmentSourceObject(combinedWallElementTO, 1, bottomHandle), bottomHandle.Shape,
                                    (Canvas.Parent as Canvas), SegmentHandle_StartDragInit, SegmentHandle_DragOver, SegmentHandle_Drop, SegmentHandle_DragAndDropFinished, cursor);
            }
        }
        /// <summary>
        /// Picks the visible figure from the view figure's selection. When unselected, only the
        /// view figure is shown and redrawn. When selected, the edit figure and every handle are
        /// redrawn, so they follow the current transfer-object values.
        /// </summary>
        public void Recalculate()
        {
            if (ViewCombinedWallElementFigure.Selected is false)
            {
                this.ViewCanvas.Visibility = Visibility.Visible;
                this.EditCanvas.Visibility = Visibility.Hidden;

                if (ViewCombinedWallElementFigure is not null)
                {

                    ViewCombinedWallElementFigure.Recalculate();

                }
            }
            else
            {
                this.ViewCanvas.Visibility = Visibility.Hidden;
                this.EditCanvas.Visibility = Visibility.Visible;

                if (EditCombinedWallElementFigure is not null)
                {
                    EditCombinedWallElementFigure.Recalculate();
                }

                if (this.SegmentHandleList is not null)
                {
                    foreach (CombinedWallElementSegmentHandle handle in this.SegmentHandleList)
                    {
                        handle.Recalculate();
                    }
                }
            }
        }
        public void Destroy()
        {
            if (ViewCombinedWallElementFigure is not null)
            {
                ViewCombinedWallElementFigure.Destroy();
            }

            if (EditCombinedWallElementFigure is not null)
            {
                EditCombinedWallElementFigure.Destroy();
            }
        }

        /// <summary>
        /// Starts a drag: keeps the source object for the later handlers, clears EditDropped, and
        /// sets the Z range and the restore level according to which handle is being dragged.
        /// </summary>
        public bool SegmentHandle_StartDragInit(object dragSourceObject, MouseEventArgs e)
        {
            this.CombinedWallElementSegmentSourceObject = dragSourceObject as CombinedWallElementSegmentSourceObject;

            this.EditStartMouseZ = GeometryInfo.YStoZP(e.GetPosition(this.EditCanvas).Y);
            this.EditStartPointZ = this.EditStartMouseZ;
            this.EditDropped = false;

            // The top handle moves between the element's own ZMin and the section ZMax, so it
            // cannot cross the bottom edge. The bottom handle moves between the section ZMin and
            // the element Z. Example: ZMin -12, Z -2 and section ZMax 0 give the top handle the
            // range [-12, 0].
            if (this.CombinedWallElementSegmentSourceObject.SegmentIndex == 0)
            {
                this.EditMinZ = this.CombinedWallElementSegmentSourceObject.CombinedWallElementTO.ZMin.Value.Value;
                this.EditMaxZ = this.DesignSection.ZMax.Value.Value;
                this.EditStartLevelZ = this.CombinedWallElementSegmentSourceObject.CombinedWallElementTO.Z.Value.Value;
            }
            else
            {
                this.EditMinZ = this.DesignSection.ZMin.Value.Value;
                this.EditMaxZ = this.CombinedWallElementSegmentSourceObject.CombinedWallElementTO.Z.Value.Value;
                this.EditStartLevelZ = this.CombinedWallElementSegmentSourceObject.CombinedWallElementTO.ZMin.Value.Value;
            }

            // Highlights the handle while it is dragged; DragAndDropFinished puts back the normal
            // brush.
            this.CombinedWallElementSegmentSourceObject.Handle.SetDragBrush();
            return true;
        }

        /// <summary>
        /// Converts the pointer Y on the edit canvas to a physical Z, snaps and clamps it, writes
        /// it into the transfer object and the handle, then redraws.
        /// </summary>
        public bool SegmentHandle_DragOver(object sender, DragEventArgs e)
        {
            double yP = e.GetPosition(this.EditCanvas).Y;
            double newZ = GeometryInfo.YStoZP(yP);

            // Snapping applies unless Control alone is held; Control combined with another
            // modifier still snaps, because the test is for equality.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                newZ = GeometryInfo.SnapZ(newZ);
            }
            this.EditNewZ = newZ;

            // Clamps to the range set at drag start. With range [-12, 0], a pointer at 2.5 gives 0
            // and a pointer at -15 gives -12.
            if (this.EditNewZ > this.EditMaxZ)
            {
                this.EditNewZ = this.EditMaxZ;
            }
            else if (EditNewZ < this.EditMinZ)
            {
                this.EditNewZ = this.EditMinZ;
            }

            if (this.CombinedWallElementSegmentSourceObject.SegmentIndex == 0)
            {
                this.CombinedWallElementSegmentSourceObject.CombinedWallElementTO.Z = new PhysicalLength(this.EditNewZ);
            }
            else
            {
                this.CombinedWallElementSegmentSourceObject.CombinedWallElementTO.ZMin = new PhysicalLength(this.EditNewZ);
            }

            // Both lines reach the dragged handle, because SegmentIndex equals that handle's
            // position in SegmentHandleList.
            this.CombinedWallElementSegmentSourceObject.Handle.CenterP.Z.Value = this.EditNewZ;
            this.SegmentHandleList[this.CombinedWallElementSegmentSourceObject.SegmentIndex].CenterP.Z.Value = this.EditNewZ;

            // Redraws the edit figure and the handles, provided the view figure is still selected.
            Recalculate();

            return true;
        }

        /// <summary>
        /// Commits the edit. It snapshots the stage-dependent data from the edited transfer object,
        /// registers a modify action for both, and marks the drag as dropped so that
        /// DragAndDropFinished keeps the new level.
        /// </summary>
        public bool SegmentHandle_Drop(object sender, DragEventArgs e)
        {
            var stageCombinedWallElementDependentDataTO = StageCombinedWallElementDependentDataTO.CreateTO(this.CombinedWallElementSegmentSourceObject.CombinedWallElementTO);
            CommandManager.RegisterActionRequest(new ModifyCombinedWallElementTOAction(this.CombinedWallElementSegmentSourceObject.CombinedWallElementTO, stageCombinedWallElementDependentDataTO));
            this.EditDropped = true;

            return true;
        }

        public bool SegmentHandle_DragAndDropFinished()
        {
            // No drop took place, so the level saved at drag start is written back into the
            // transfer object and the handle, returning the drawing to where the drag began.
            if (!this.EditDropped)
            {
                if (this.CombinedWallElementSegmentSourceObject.SegmentIndex == 0)
                {
                    this.CombinedWallElementSegmentSourceObject.CombinedWallElementTO.Z = new PhysicalLength(this.EditStartLevelZ);
                }
                else
                {
                    this.CombinedWallElementSegmentSourceObject.CombinedWallElementTO.ZMin = new PhysicalLength(this.EditStartLevelZ);
                }
                this.CombinedWallElementSegmentSourceObject.Handle.CenterP.Z.Value = this.EditStartLevelZ;
            }
            // Runs whether or not the drag was dropped.
            this.CombinedWallElementSegmentSourceObject.Handle.SetNormalBrush();
            this.Recalculate();

            return true;
        }

        private static readonly ILog logger = LogManager.GetLogger(typeof(CombinedWallElementDO));
    }

    /// <summary>
    /// Holds a transfer object, a point index and a top-line point handle together.
    /// </summary>
    public class CombinedWallElementPointSourceObject
    {
        public CombinedWallElementPointSourceObject(CombinedWallElementTO combinedWallElementTO, int pointIndex, TopLinePartPointHandle handle)
        {
            CombinedWallElementTO = combinedWallElementTO;
            PointIndex = pointIndex;
            Handle = handle;
        }

        public CombinedWallElementTO CombinedWallElementTO { get; set; }
        public int PointIndex { get; set; }
        public TopLinePartPointHandle Handle { get; set; }
    }

    /// <summary>
    /// Drag payload built in CreateEditHandler, with SegmentIndex 0 for the top handle and 1 for
    /// the bottom; StartDragInit reads it back from the drag source object.
    /// </summary>
    public class CombinedWallElementSegmentSourceObject
    {
        public CombinedWallElementSegmentSourceObject(CombinedWallElementTO combinedWallElementTO, int segmentIndex, CombinedWallElementSegmentHandle handle)
        {
            CombinedWallElementTO = combinedWallElementTO;
            SegmentIndex = segmentIndex;
            Handle = handle;
        }

        public CombinedWallElementTO CombinedWallElementTO { get; set; }
        public int SegmentIndex { get; set; }
        public CombinedWallElementSegmentHandle Handle { get; set; }
    }
}
